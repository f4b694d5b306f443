using System.IO;
using Xunit;

namespace TriggerAction.CommonHelpers.Tests
{
    /// <summary>
    /// InifileManager の読み込み・書き込み
    /// </summary>
    public class InifileManagerTests
    {
        [Fact]
        public void WriteIntoNewSectionListsItAfterExistingOnes()
        {
            using (var tmp = new TempFolder())
            {
                string path = tmp.PathOf("a.ini");
                File.WriteAllText(path, "[S]\nk=v\n");
                var ini = new InifileManager(path);

                ini.WritePrivateProfileString("New", "a", "b");

                Assert.Equal(new[] { "S", "New" }, ini.GetPrivateProfileSectionNames());
                ini.OutputFile();
                var reread = new InifileManager(path);
                Assert.Equal("b", reread.GetPrivateProfileString("New", "a"));
                Assert.Equal(new[] { "S", "New" }, reread.GetPrivateProfileSectionNames());
            }
        }
    }
}
