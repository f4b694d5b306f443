/*
 * Covers CommonUtils path, file and folder helpers, plugin loading and error codes. Path tests use
 * forward-slash strings only, so they pin string-level splitting and relative-path rules. File
 * tests build a small tree inside a TempFolder, then copy, move and rename it, so each step
 * depends on the state the previous one left. The plugin types are declared in this test assembly
 * so the loader can be pointed at its own file.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Xunit;

namespace TriggerAction.CommonHelpers.Tests {
    /// <summary>
    /// Exactly one type here implements ITestPlugin and exactly one derives from PluginBase, which
    /// the Assert.Single checks in the load test depend on.
    /// </summary>
    public interface ITestPlugin {
        string Name { get; }
    }

    public class TestPlugin : ITestPlugin {
        public string Name { get { return "plugin"; } }
    }

    public abstract class PluginBase {
    }

    public class DerivedPlugin : PluginBase {
    }

    /// <summary>
    /// CommonUtils のパス・ファイル・フォルダ操作、プラグイン読み込み、ID、エラーコード
    /// </summary>
    public class CommonUtilsFileTests {
        [Fact]
        public void PathSplittingAndExtensions() {
            string dir, file;
            // The path is split at the last separator; the out-parameter form and the tuple form
            // must agree.
            CommonUtils.SplitDirAndFile("/a/b/c.txt", out dir, out file);

            Assert.Equal("/a/b", dir);
            Assert.Equal("c.txt", file);
            Assert.Equal(Tuple.Create("/a/b", "c.txt"), CommonUtils.SplitDirAndFile("/a/b/c.txt"));
            // A null path gives the supplied default for the directory and null for the file.
            Assert.Equal(Tuple.Create<string, string>("-", null), CommonUtils.SplitDirAndFile(null, "-"));
            // Only the last dot starts the extension, so a.tar.gz splits into a.tar and .gz, and a
            // name without a dot gets an empty extension.
            Assert.Equal(Tuple.Create("a.tar", ".gz"), CommonUtils.SplitFileBodyAndExtension("a.tar.gz"));
            Assert.Equal(Tuple.Create("readme", ""), CommonUtils.SplitFileBodyAndExtension("readme"));
            Assert.Equal("c.txt", CommonUtils.GetFileName("/a/b/c.txt"));
            Assert.Equal("/a/b", CommonUtils.GetDirName("/a/b/c.txt"));
            Assert.Equal("/a/b", CommonUtils.GetDirFromFullPath("/a/b/c.txt"));
            Assert.Equal("a.bak", CommonUtils.ChangeExtension("a.txt", ".bak"));
            // The dot in the folder name d.v1 is not an extension, so .bak is appended to f.
            Assert.Equal("d.v1/f.bak", CommonUtils.ChangeExtension("d.v1/f", ".bak"));
            // A path with no drive letter gives "".
            Assert.Equal("", CommonUtils.GetDriveLetter("/x/y.txt"));
        }

        [Fact]
        public void RelativeAndRootedPaths() {
            // A trailing slash on the parent is allowed. /a/bc is not inside /a/b even though it
            // shares the prefix, so matching stops at a segment boundary. An empty parent is never
            // a match.
            Assert.True(CommonUtils.IsSubDir("/a/b", "/a/b/c"));
            Assert.True(CommonUtils.IsSubDir("/a/b/", "/a/b/c"));
            Assert.False(CommonUtils.IsSubDir("/a/b/", "/a/bc"));
            Assert.False(CommonUtils.IsSubDir("/a/b", "/a/c"));
            Assert.False(CommonUtils.IsSubDir("/a/b", "/a/bc"));
            Assert.False(CommonUtils.IsSubDir("", "/a"));
            // The root and its separator are stripped only for paths inside the root. /other and
            // /root2 come back unchanged, the latter despite sharing the /root prefix.
            Assert.Equal("sub/f.txt", CommonUtils.GetPathFromRootPath("/root/sub/f.txt", "/root"));
            Assert.Equal("/other/f.txt", CommonUtils.GetPathFromRootPath("/other/f.txt", "/root"));
            Assert.Equal("/root2/f.txt", CommonUtils.GetPathFromRootPath("/root2/f.txt", "/root"));
            // Spaces stay unescaped, and ../ is added when the target lies outside the base
            // folder.
            Assert.Equal("b/c d.txt", CommonUtils.MakeRelativePath("/a/b/c d.txt", "/a"));
            Assert.Equal("../e/f.txt", CommonUtils.MakeRelativePath("/a/e/f.txt", "/a/b/"));
            // A relative path is combined with the base folder; an absolute path is returned as it
            // is.
            Assert.Equal("/r/f.txt", CommonUtils.GetFullPath("f.txt", "/r"));
            Assert.Equal("/x/f.txt", CommonUtils.GetFullPath("/x/f.txt", "/r"));
        }

        [Fact]
        public void FileAndFolderOperations() {
            using (var tmp = new TempFolder()) {
                string src = tmp.PathOf("src");
                Directory.CreateDirectory(Path.Combine(src, "sub"));
                File.WriteAllText(Path.Combine(src, "a.txt"), "12345");
                File.WriteAllText(Path.Combine(src, "sub", "b.txt"), "123");

                // Touch creates a missing file, and the second call on an existing file must leave
                // its contents intact.
                CommonUtils.Touch(tmp.PathOf("t.txt"));
                File.WriteAllText(tmp.PathOf("t.txt"), "kept");
                CommonUtils.Touch(tmp.PathOf("t.txt"));
                Assert.Equal("kept", File.ReadAllText(tmp.PathOf("t.txt")));
                Assert.True(CommonUtils.SafeDeleteFile(tmp.PathOf("t.txt")));
                Assert.False(File.Exists(tmp.PathOf("t.txt")));

                // With false only top-level files are copied; with true subfolders are copied too.
                CommonUtils.CopyDirectory(src, tmp.PathOf("top"), false);
                CommonUtils.CopyDirectory(src, tmp.PathOf("all"), true);
                Assert.True(File.Exists(tmp.PathOf("top/a.txt")));
                Assert.False(Directory.Exists(tmp.PathOf("top/sub")));
                Assert.Equal("123", File.ReadAllText(tmp.PathOf("all/sub/b.txt")));
                // 8 = 5 bytes of a.txt + 3 bytes of sub/b.txt, so the size includes subfolders. A
                // missing folder gives -1.
                Assert.Equal(8, CommonUtils.GetDirSize(src));
                Assert.Equal(-1, CommonUtils.GetDirSize(tmp.PathOf("none")));

                CommonUtils.MoveDirectory(tmp.PathOf("all"), tmp.PathOf("moved"));
                Assert.False(Directory.Exists(tmp.PathOf("all")));
                Assert.Equal("123", File.ReadAllText(tmp.PathOf("moved/sub/b.txt")));

                // The second rename changes only letter case. The listing must then hold just
                // B.txt, so case-only renames must also work on case-insensitive file systems.
                CommonUtils.RenameFile(tmp.PathOf("top/a.txt"), tmp.PathOf("top/b.txt"));
                CommonUtils.RenameFile(tmp.PathOf("top/b.txt"), tmp.PathOf("top/B.txt"));
                Assert.Equal(new[] { tmp.PathOf("top/B.txt") }, Directory.GetFiles(tmp.PathOf("top")));
                Assert.Equal("12345", File.ReadAllText(tmp.PathOf("top/B.txt")));
            }
            // Units are powers of 1024: 10KB = 10 × 1024 = 10240, and 5GB = 5 × 1073741824 =
            // 5368709120, which needs a long. A space before the unit gives 0.
            Assert.Equal(7, CommonUtils.GetSizeFromSizeFormat("7B"));
            Assert.Equal(10240, CommonUtils.GetSizeFromSizeFormat("10KB"));
            Assert.Equal(3145728, CommonUtils.GetSizeFromSizeFormat("3MB"));
            Assert.Equal(5368709120, CommonUtils.GetSizeFromSizeFormat("5GB"));
            Assert.Equal(0, CommonUtils.GetSizeFromSizeFormat("10 KB"));
        }

        [Fact]
        public void RenameFolderMovesFilesAndSubfolders() {
            using (var tmp = new TempFolder()) {
                string fold = tmp.PathOf("fold");
                Directory.CreateDirectory(Path.Combine(fold, "in"));
                File.WriteAllText(Path.Combine(fold, "g.txt"), "g");
                File.WriteAllText(Path.Combine(fold, "in", "f.txt"), "f");

                // Nested files move along with the folder, and the source folder is gone
                // afterwards.
                CommonUtils.RenameFolder(fold, tmp.PathOf("fold2"));

                Assert.False(Directory.Exists(fold));
                Assert.Equal("g", File.ReadAllText(tmp.PathOf("fold2/g.txt")));
                Assert.Equal("f", File.ReadAllText(tmp.PathOf("fold2/in/f.txt")));

                Directory.CreateDirectory(tmp.PathOf("dir"));
                File.WriteAllText(tmp.PathOf("dir/h.txt"), "h");
                // A case-only rename of a folder. The listing is sorted before comparing because
                // GetDirectories order is not fixed.
                CommonUtils.RenameFolder(tmp.PathOf("dir"), tmp.PathOf("DIR"));

                Assert.Equal(new[] { tmp.PathOf("DIR"), tmp.PathOf("fold2") }, Directory.GetDirectories(tmp.Root).OrderBy(x => x));
                Assert.Equal("h", File.ReadAllText(tmp.PathOf("DIR/h.txt")));

                File.WriteAllText(tmp.PathOf("file"), "");
                // A destination under an existing file must throw IOException, and the source
                // folder and its file must survive.
                Assert.Throws<IOException>(() => CommonUtils.RenameFolder(tmp.PathOf("fold2"), tmp.PathOf("file/sub")));
                Assert.Equal("g", File.ReadAllText(tmp.PathOf("fold2/g.txt")));
            }
        }

        [Fact]
        public void LoadModuleCreatesImplementingAndDerivedTypes() {
            // The loader is pointed at this test assembly's own file.
            string dll = typeof(TestPlugin).Assembly.Location;

            var plugins = CommonUtils.LoadModuleWithInterface<ITestPlugin>(dll);
            var derived = CommonUtils.LoadModuleWithMasterClass<PluginBase>(dll);

            Assert.Equal("plugin", Assert.Single(plugins).Name);
            Assert.IsType<DerivedPlugin>(Assert.Single(derived));
            // A null path gives an empty result rather than an exception.
            Assert.Empty(CommonUtils.LoadModuleWithInterface<ITestPlugin>(null));
        }

        [Fact]
        public void CreateIDGivesDistinctBase36IDs() {
            // Each of 100 IDs must be distinct and exactly 26 characters from 0-9 and A-Z.
            var ids = Enumerable.Range(0, 100).Select(x => CommonUtils.CreateID()).ToList();

            Assert.Equal(100, ids.Distinct().Count());
            Assert.All(ids, id => Assert.Matches("^[0-9A-Z]{26}$", id));
        }

        [Fact]
        public void ErrorCodesComeFromWin32ExceptionOrTheFixedCode() {
            var w32 = new Win32Exception(5);

            Assert.Equal(5, CommonUtils.GetErrorCode(w32));
            // The error code is found through InnerException when the outer exception is not a
            // Win32Exception.
            Assert.Equal(5, CommonUtils.GetErrorCode(new Exception("outer", w32)));
            // Hex codes are eight upper-case digits, zero-padded.
            Assert.Equal("00000005", CommonUtils.GetErrorCodeHex(w32));
            // Other exceptions map to the fixed code 0x80881001; the unchecked cast keeps its bits
            // as a negative int.
            Assert.Equal(unchecked((int)0x80881001), CommonUtils.GetErrorCode(new IOException()));
            Assert.Equal("80881001", CommonUtils.GetErrorCodeHex(new IOException()));
            // The uint overload formats the value directly: 0x1A gives "0000001A".
            Assert.Equal("0000001A", CommonUtils.GetErrorCodeHex(0x1Au));
        }
    }
}
