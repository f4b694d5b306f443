using Xunit;

namespace TriggerAction.CommonHelpers.Tests {
    /// <summary>
    /// CommonUtils の文字列判定・抽出・整形
    /// </summary>
    public class CommonUtilsStringTests {
        [Fact]
        public void TrimEndLabelTextRemovesTrailingColonsAndSpaces() {
            Assert.Equal("Name", CommonUtils.TrimEndLabelText("Name: "));
            Assert.Equal("Name", CommonUtils.TrimEndLabelText("Name :"));
            Assert.Equal("Name", CommonUtils.TrimEndLabelText("Name:"));
            Assert.Equal("名前", CommonUtils.TrimEndLabelText("名前："));
        }
    }
}
