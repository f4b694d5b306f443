using System.IO;
using System.Linq;
using Xunit;

namespace TriggerAction.CommonHelpers.Tests {
    /// <summary>
    /// CommonUtils のパス・ファイル・フォルダ操作
    /// </summary>
    public class CommonUtilsFileTests {
        [Fact]
        public void RenameFolderMovesFilesAndSubfolders() {
            using (var tmp = new TempFolder()) {
                string fold = tmp.PathOf("fold");
                Directory.CreateDirectory(Path.Combine(fold, "in"));
                File.WriteAllText(Path.Combine(fold, "g.txt"), "g");
                File.WriteAllText(Path.Combine(fold, "in", "f.txt"), "f");

                CommonUtils.RenameFolder(fold, tmp.PathOf("fold2"));

                Assert.False(Directory.Exists(fold));
                Assert.Equal("g", File.ReadAllText(tmp.PathOf("fold2/g.txt")));
                Assert.Equal("f", File.ReadAllText(tmp.PathOf("fold2/in/f.txt")));

                Directory.CreateDirectory(tmp.PathOf("dir"));
                File.WriteAllText(tmp.PathOf("dir/h.txt"), "h");
                CommonUtils.RenameFolder(tmp.PathOf("dir"), tmp.PathOf("DIR"));

                Assert.Equal(new[] { tmp.PathOf("DIR"), tmp.PathOf("fold2") }, Directory.GetDirectories(tmp.Root).OrderBy(x => x));
                Assert.Equal("h", File.ReadAllText(tmp.PathOf("DIR/h.txt")));
            }
        }
    }
}
