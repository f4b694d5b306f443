/*
 * Writes CSV files into a temporary folder with CSVSerializer, or reads them back, and checks the
 * exact text or the parsed values. This covers object rows written in a chosen column order,
 * string grids, header-matched reading into Row, and the single-line quoting helpers. Any change
 * to quoting, trimming, line endings or header matching shows up as a string mismatch.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace TriggerAction.CommonHelpers.Tests
{
    /// <summary>
    /// CSVSerializer のシリアライズ＆デシリアライズ
    /// </summary>
    public class CSVSerializerTests
    {
        /// <summary>
        /// Only properties that carry CSVColumn count as columns, so NotAColumn never appears in
        /// any output or column list. Note's ShowSelectionList = false is what removes it from the
        /// display-only list in the last test.
        /// </summary>
        public class Row
        {
            [CSVColumn("Name")]
            public string Name { get; set; }
            [CSVColumn("Note", ShowSelectionList = false)]
            public string Note { get; set; }
            [CSVColumn("Code")]
            public string Code { get; set; }
            public string NotAColumn { get; set; }
        }

        /// <summary>
        /// UTF-8 without a byte order mark is passed to every serializer call. This matches the
        /// default encoding that File.WriteAllText uses for the input files.
        /// </summary>
        private static readonly Encoding Utf8 = new UTF8Encoding(false);
        private static readonly string[] Comma = { "," };

        /// <summary>
        /// Each record, including the last, ends with Environment.NewLine, so Lines("a", "b") gives
        /// "a", newline, "b", newline.
        /// </summary>
        private static string Lines(params string[] lines)
        {
            return string.Join(Environment.NewLine, lines) + Environment.NewLine;
        }

        [Fact]
        public void SerializeWritesHeaderOrderQuotingAndEmptyNulls()
        {
            using (var tmp = new TempFolder())
            {
                var rows = new[] {
                    new Row { Name = "a\"b", Note = "x,y", Code = "1" },
                    new Row { Name = null, Note = "l1\nl2", Code = "2" },
                };
                // The header follows the requested order (Note, then Name), not the property
                // order, and Code is dropped because it is not listed. "x,y" is quoted for its
                // comma, and a"b is quoted with the inner quote doubled. A null Name becomes an
                // empty field, and the \n inside "l1\nl2" stays raw within its quotes.
                string expected = Lines("Note,Name", "\"x,y\",\"a\"\"b\"", "\"l1\nl2\",");

                CSVSerializer.Serialize(tmp.PathOf("t.csv"), Utf8, rows, new[] { "Note", "Name" });
                // The object overload, given typeof(Row) explicitly, must produce text identical
                // to the generic overload.
                CSVSerializer.Serialize(tmp.PathOf("o.csv"), Utf8, rows.Cast<object>(), new[] { "Note", "Name" }, typeof(Row));

                Assert.Equal(expected, File.ReadAllText(tmp.PathOf("t.csv")));
                Assert.Equal(expected, File.ReadAllText(tmp.PathOf("o.csv")));
            }
        }

        [Fact]
        public void SerializeGridWritesColumnsAcrossEachRow()
        {
            using (var tmp = new TempFolder())
            {
                // The first index is the column and the second is the row, so grid[1, 0] is the
                // second field of the first line. The null at [0, 1] is written as an empty field,
                // just like "" in the jagged form.
                var grid = new string[2, 2];
                grid[0, 0] = "a"; grid[1, 0] = "b,c";
                grid[0, 1] = null; grid[1, 1] = "d";
                var rows = new[] { new[] { "a", "b,c" }, new[] { "", "d" } };

                CSVSerializer.Serialize(tmp.PathOf("g.csv"), Utf8, grid);
                CSVSerializer.Serialize(tmp.PathOf("e.csv"), Utf8, rows);

                Assert.Equal(Lines("a,\"b,c\"", ",d"), File.ReadAllText(tmp.PathOf("g.csv")));
                Assert.Equal(Lines("a,\"b,c\"", ",d"), File.ReadAllText(tmp.PathOf("e.csv")));
            }
        }

        [Fact]
        public void DeserializeGridGivesTrimmedColumnsAndRows()
        {
            using (var tmp = new TempFolder())
            {
                File.WriteAllText(tmp.PathOf("g.csv"), " a , \"b,c\" \nd,e\nf,g\n");

                // The grid has 2 columns and 3 rows. " a " is trimmed to "a", and the padded
                // quoted field becomes b,c with its comma kept. The final newline adds no empty
                // row.
                string[,] grid = CSVSerializer.Deserialize(tmp.PathOf("g.csv"), Utf8, Comma);

                Assert.Equal(2, grid.GetLength(0));
                Assert.Equal(3, grid.GetLength(1));
                Assert.Equal("a", grid[0, 0]);
                Assert.Equal("b,c", grid[1, 0]);
                Assert.Equal("f", grid[0, 2]);
            }
        }

        [Fact]
        public void DeserializeMatchesColumnsByHeaderName()
        {
            using (var tmp = new TempFolder())
            {
                File.WriteAllText(tmp.PathOf("r.csv"), "Code,Other,Name\n 7 ,x,\"Sato, T\"\n8,y\n");

                // With true, values are trimmed, so " 7 " reads as "7"; the next test passes false
                // and keeps " t ". The Other column has no property and is ignored.
                var rows = CSVSerializer.Deserialize(tmp.PathOf("r.csv"), Utf8, Comma, true, typeof(Row)).Cast<Row>().ToList();

                Assert.Equal(2, rows.Count);
                Assert.Equal("7", rows[0].Code);
                Assert.Equal("Sato, T", rows[0].Name);
                // Note is absent from the header and stays null. The short second record leaves
                // Name null instead of failing.
                Assert.Null(rows[0].Note);
                Assert.Equal("8", rows[1].Code);
                Assert.Null(rows[1].Name);
            }
        }

        [Fact]
        public void DeserializeWithTargetColsSetsOnlyListedColumns()
        {
            using (var tmp = new TempFolder())
            {
                File.WriteAllText(tmp.PathOf("r.csv"), "Name,Note,Code\nn, t ,c\n");

                // The header line is still skipped. The target list limits writing to Note and
                // Code, so Name stays null even though the file has it.
                var rows = CSVSerializer.Deserialize(tmp.PathOf("r.csv"), Utf8, Comma, false, typeof(Row), new[] { "Note", "Code" });

                var row = Assert.IsType<Row>(Assert.Single(rows));
                Assert.Null(row.Name);
                Assert.Equal(" t ", row.Note);
                Assert.Equal("c", row.Code);
            }
        }

        [Fact]
        public void LineConversionsQuoteOnlyWhereNeeded()
        {
            // A single line is parsed: quotes are removed, "" becomes one quote, and the trailing
            // comma yields a fourth, empty field.
            Assert.Equal(new[] { "a", "b,c", "d\"e", "" }, CSVSerializer.CSVStringToStringArray("a,\"b,c\",\"d\"\"e\","));
            Assert.Equal("a,\"b,c\",,\"q\"\"\"", CSVSerializer.StringListToCSVString(new[] { "a", "b,c", null, "q\"" }));
            // The bool argument forces quotes even when the text needs none.
            Assert.Equal("plain", CSVSerializer.StringToCSVString("plain", false));
            Assert.Equal("\"plain\"", CSVSerializer.StringToCSVString("plain", true));
            Assert.Equal("\"l1\r\nl2\"", CSVSerializer.StringToCSVString("l1\r\nl2", false));
            // This overload quotes on the given separator ";" only, so a comma no longer forces
            // quotes.
            Assert.Equal("\"a;b\"", CSVSerializer.StringToCSVString("a;b", ";", false));
            Assert.Equal("a,b", CSVSerializer.StringToCSVString("a,b", ";", false));
            Assert.Equal("\"x\"", CSVSerializer.StringToCSVString("x", ";", true));
            Assert.Equal("\"x,y\"", CSVSerializer.StringToCSVStringBuilder("x,y", false).ToString());
            Assert.Equal("\"x\"", CSVSerializer.StringToCSVStringBuilder("x", true).ToString());
        }

        [Fact]
        public void CountRowsCountsAQuotedMultiLineFieldOnce()
        {
            using (var tmp = new TempFolder())
            {
                File.WriteAllText(tmp.PathOf("c.csv"), "h1,h2\n\"a\nb\",c\nd,e\n");

                // The four physical lines form 3 records: the header plus two data records. The
                // newline inside quotes is not a record break.
                Assert.Equal(3, CSVSerializer.CountRows(tmp.PathOf("c.csv"), Utf8, ","));
            }
        }

        [Fact]
        public void ColumnNameListLeavesOutHiddenColumnsOnlyForDisplay()
        {
            // OrderBy makes the check independent of the order the list is returned in.
            Assert.Equal(new[] { "Code", "Name", "Note" }, CSVSerializer.GetCSVColumnNameList(typeof(Row)).OrderBy(x => x));
            Assert.Equal(new[] { "Code", "Name" }, CSVSerializer.GetCSVColumnNameList(typeof(Row), true).OrderBy(x => x));
        }
    }
}
