/*
 * Checks that TagParser fills SYSDATE tags from the date given to its constructor and numbered
 * tags from its argument array.
 */
using System;
using Xunit;

namespace TriggerAction.CommonHelpers.Tests
{
    /// <summary>
    /// TagParser のタグ展開
    /// </summary>
    public class TagParserTests
    {
        private static readonly DateTime Date = new DateTime(2024, 1, 2, 3, 4, 5);

        [Fact]
        public void ReplaceTagsExpandsSysDateThenArguments()
        {
            var parser = new TagParser(Date, new object[] { "A", 7 });

            // Trace: "yyyyMMdd" gives 20240102, then {0} becomes "A" and {1} becomes 7.
            Assert.Equal("20240102-A-7", parser.ReplaceTags("{SYSDATE:yyyyMMdd}-{0}-{1}"));
        }

        [Fact]
        public void SysDateWithoutFormatUsesGeneralFormat()
        {
            var parser = new TagParser(Date, null);

            // Without a format the date is rendered by DateTime.ToString(), so the expected text
            // follows the current culture.
            Assert.Equal("[" + Date.ToString() + "]", parser.ReplaceTags("[{SYSDATE}]"));
        }
    }
}
