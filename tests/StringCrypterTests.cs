/*
 * Checks the round trip through StringCrypter: Encrypt returns the cipher text paired with the
 * version that produced it, and Decrypt takes that version back, as an int or as a string, to
 * choose how to decode.
 */
using System;
using Xunit;

namespace TriggerAction.CommonHelpers.Tests
{
    /// <summary>
    /// StringCrypter の暗号化と復号化
    /// </summary>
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

        [Fact]
        public void VersionZeroAndNullPassThrough()
        {
            // Version 0 returns the text unchanged, and null passes through both ways, with
            // Encrypt reporting version 0.
            Assert.Equal("plain", StringCrypter.Decrypt("plain", 0));
            Assert.Null(StringCrypter.Decrypt(null, 1));
            Assert.Equal(Tuple.Create<string, int>(null, 0), StringCrypter.Encrypt(null));
        }

        [Fact]
        public void UnknownVersionThrows()
        {
            string cipher = StringCrypter.Encrypt("text").Item1;

            // A version Decrypt has no scheme for throws NotImplementedException.
            Assert.Throws<NotImplementedException>(() => StringCrypter.Decrypt(cipher, 2));
        }
    }
}
