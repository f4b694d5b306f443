using System;
using Xunit;

namespace TriggerAction.CommonHelpers.Tests
{
    public class StringCrypterTests
    {
        [Fact]
        public void EncryptThenDecryptGivesTextBack()
        {
            var encrypted = StringCrypter.Encrypt("秘密のtext");

            Assert.Equal(1, encrypted.Item2);
            Assert.NotEqual("秘密のtext", encrypted.Item1);
            Assert.Equal("秘密のtext", StringCrypter.Decrypt(encrypted.Item1, encrypted.Item2));
            Assert.Equal("秘密のtext", StringCrypter.Decrypt(encrypted.Item1, "1"));
        }
    }
}
