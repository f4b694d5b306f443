/*
 * Exercises InifileManager on real files written into a TempFolder: each test writes INI text,
 * builds the manager on that path and checks its queries. Loading happens in the constructor, so
 * later queries and changes work on the in-memory copy until OutputFile writes it back; a second
 * manager on the same path proves what was saved.
 */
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
        public void ReadsSectionsAndKeysSkippingComments()
        {
            using (var tmp = new TempFolder())
            {
                string path = tmp.PathOf("a.ini");
                // The text covers a key before any section, comment lines, spaces around a value,
                // a blank line and a value that itself contains '='.
                File.WriteAllText(path, "top=ignored\n[App]\n# note\n#key=hidden\nName = Demo \nCount=12\n\n[Db]\nUrl=a=b\n");

                var ini = new InifileManager(path);

                Assert.True(ini.LoadOk);
                // "top=ignored" comes before any section header, so it belongs to no section and
                // only App and Db are listed.
                Assert.Equal(new[] { "App", "Db" }, ini.GetPrivateProfileSectionNames());
                Assert.Equal("Demo", ini.GetPrivateProfileString("App", "Name"));
                // Only the first '=' splits key from value, so "Url=a=b" keeps "a=b".
                Assert.Equal("a=b", ini.GetPrivateProfileString("Db", "Url"));
                // A '#' line is a comment even when shaped like a key, so "#key" is not found and
                // the default comes back.
                Assert.Equal("none", ini.GetPrivateProfileString("App", "#key", "none"));
                Assert.Equal(12, ini.GetPrivateProfileInt("App", "Count"));
            }
        }

        [Fact]
        public void MissingOrNonNumericValuesGiveDefaults()
        {
            using (var tmp = new TempFolder())
            {
                string path = tmp.PathOf("a.ini");
                File.WriteAllText(path, "[App]\nName=Demo\n");

                var ini = new InifileManager(path);

                Assert.Equal("d", ini.GetPrivateProfileString("App", "Missing", "d"));
                Assert.Equal("d", ini.GetPrivateProfileString("Other", "Name", "d"));
                // "Demo" is not an integer, so the default 5 is returned, as for an absent key.
                Assert.Equal(5, ini.GetPrivateProfileInt("App", "Name", 5));
                Assert.Equal(5, ini.GetPrivateProfileInt("App", "Missing", 5));
            }
        }

        [Fact]
        public void MissingFileFailsTheLoadWithoutThrowing()
        {
            using (var tmp = new TempFolder())
            {
                var ini = new InifileManager(tmp.PathOf("none.ini"));

                // The missing file does not throw; the failure is reported through LoadOk and
                // InitialException, and queries still work on an empty set of sections.
                Assert.False(ini.LoadOk);
                Assert.IsType<FileNotFoundException>(ini.InitialException);
                Assert.Empty(ini.GetPrivateProfileSectionNames());
            }
        }

        [Fact]
        public void ChangesAreWrittenAndReadBack()
        {
            using (var tmp = new TempFolder())
            {
                string path = tmp.PathOf("a.ini");
                File.WriteAllText(path, "[A]\nk1=1\nk2=2\n[B]\nx=y\n");
                var ini = new InifileManager(path);

                ini.WritePrivateProfileString("A", "k1", "9");
                ini.WritePrivateProfileString("A", "k3", "3");
                ini.DeletePrivateProfileString("A", "k2");
                ini.ClearSection("B");
                ini.OutputFile();

                var reread = new InifileManager(path);
                Assert.Equal(new[] { "A", "B" }, reread.GetPrivateProfileSectionNames());
                Assert.Equal("9", reread.GetPrivateProfileString("A", "k1"));
                Assert.Equal("3", reread.GetPrivateProfileString("A", "k3"));
                // A deleted key reads back as "", the result when no default is given.
                Assert.Equal("", reread.GetPrivateProfileString("A", "k2"));
                // ClearSection drops B's keys but keeps the section, so B is still listed.
                Assert.Equal("", reread.GetPrivateProfileString("B", "x"));
            }
        }

        [Fact]
        public void WriteIntoNewSectionListsItAfterExistingOnes()
        {
            using (var tmp = new TempFolder())
            {
                string path = tmp.PathOf("a.ini");
                File.WriteAllText(path, "[S]\nk=v\n");
                var ini = new InifileManager(path);

                ini.WritePrivateProfileString("New", "a", "b");

                // A new section is appended after the existing ones, both in memory and after the
                // file is reread.
                Assert.Equal(new[] { "S", "New" }, ini.GetPrivateProfileSectionNames());
                ini.OutputFile();
                var reread = new InifileManager(path);
                Assert.Equal("b", reread.GetPrivateProfileString("New", "a"));
                Assert.Equal(new[] { "S", "New" }, reread.GetPrivateProfileSectionNames());
            }
        }
    }
}
