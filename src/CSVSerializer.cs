/*
 * Converts between CSV text and .NET objects or string grids. Properties marked with
 * CSVColumnAttribute are collected by reflection into PropertyNamePair lists. The object Serialize
 * overloads put those properties in the order of a caller-supplied header, write that header as
 * the first line, then write one line per object. The object Deserialize overloads take the first
 * parsed record as the header and copy each later record's fields into the properties whose column
 * names match. Every field is written through StringToCSVStringBuilder, which adds quotes only
 * where needed, and files are read with TextFieldParser; each writer opens its target with
 * FileMode.Create, so an existing file is truncated first.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Microsoft.VisualBasic.FileIO;

namespace TriggerAction.CommonHelpers
{
    /// <summary>
    /// プロパティに付けられる名称・順番 etc.
    /// </summary>
    public class CSVColumnAttribute : Attribute
    {
        /// <summary>
        /// Column name used as the header text and as the key that Serialize and Deserialize
        /// compare with header entries; the comparison is exact, case-sensitive string equality.
        /// </summary>
        public string Name;
        public int Order;
        /// <summary>
        /// Read only by GetCSVColumnNameList when onlyForDisplay is true; setting it to false hides
        /// the column from that list but not from serialization.
        /// </summary>
        public bool ShowSelectionList = true;
        public bool AutoSerialize = true;

        public CSVColumnAttribute() { }
        /// <summary>
        /// Lets the column name be passed positionally in the attribute, as in
        /// [CSVColumn("Voice")].
        /// </summary>
        public CSVColumnAttribute(string name) { Name = name; }
    }

    /// <summary>
    /// CSVのシリアライズ＆デシリアライズ
    /// </summary>
    public static class CSVSerializer
    {
        /// <summary>
        /// Couples a reflected property with its column name, so a header entry can be turned into
        /// the property to read or write.
        /// </summary>
        private class PropertyNamePair
        {
            public PropertyNamePair(PropertyInfo property, string colName)
            {
                this.Property = property;
                this.ColName = colName;
            }
            public PropertyInfo Property { get; private set; }
            public string ColName { get; private set; }
        }

        /// <summary>
        /// プロパティにつけられた名前、属性などをリストにして返す
        /// </summary>
        /// <param name="type">型</param>
        /// <returns>リスト</returns>
        private static List<PropertyNamePair> CreatePropertyNamePairs(Type type)
        {
            var ret = new List<PropertyNamePair>();
            // Only public properties that have both a getter and a setter and carry
            // CSVColumnAttribute qualify; a read-only property with the attribute is skipped
            // without notice and never becomes a column.
            var query = type.GetProperties().Where(x =>
                x.CanWrite && x.CanRead && Attribute.GetCustomAttribute(x, typeof(CSVColumnAttribute)) != null);
            query.ToList().ForEach(x =>
            {
                var att = Attribute.GetCustomAttribute(x, typeof(CSVColumnAttribute))
                    as CSVColumnAttribute;
                // The list keeps the order GetProperties returns; the Serialize overloads reorder
                // it by header, and the Deserialize overloads look each entry up in the header by
                // name, so the list order does not matter there.
                ret.Add(new PropertyNamePair(x, att.Name));
            });
            return ret;
        }

        /// <summary>
        /// Applies the same property filter as CreatePropertyNamePairs and returns the attribute
        /// names. With onlyForDisplay true, columns whose ShowSelectionList is false are dropped;
        /// for example, three marked properties with one hidden yield two names.
        /// </summary>
        public static List<string> GetCSVColumnNameList(Type type, bool onlyForDisplay = false)
        {
            var ret = new List<string>();
            var query = type.GetProperties().Where(x =>
                x.CanWrite && x.CanRead && Attribute.GetCustomAttribute(x, typeof(CSVColumnAttribute)) != null);
            query.ToList().ForEach(x =>
            {
                var att = Attribute.GetCustomAttribute(x, typeof(CSVColumnAttribute))
                    as CSVColumnAttribute;
                if (att != null)
                {
                    if (!onlyForDisplay || att.ShowSelectionList)
                    {
                        ret.Add(att.Name);
                    }
                }
            });
            return ret;
        }



        /// <summary>
        /// １行あたりが音声やルート名のペアになったリストを、CSVにシリアライズする
        /// </summary>
        /// <typeparam name="T">呼び出し元が持っている雛形</typeparam>
        /// <param name="fileName">CSV出力先</param>
        /// <param name="enc">文字コード指定</param>
        /// <param name="obj">値を持つ型のリスト</param>
        /// <param name="header">出力するヘッダー・列の順番</param>
        public static void Serialize<T>(string fileName, Encoding enc, IEnumerable<T> obj, IEnumerable<string> header)
        {
            // Reorders the reflected columns to follow header. For each header entry the first
            // pair with an equal ColName is taken, so a header entry with no matching property
            // adds nothing here, and a header name given twice repeats that column in every data
            // row.
            var tmpList = CreatePropertyNamePairs(typeof(T));
            var propertyNamePair = new List<PropertyNamePair>();
            header.ToList().ForEach(colHead =>
            {
                foreach (var p in tmpList)
                {
                    if (p.ColName == colHead)
                    {
                        propertyNamePair.Add(p);
                        break;
                    }
                }
            });
            // FileMode.Create replaces any existing file; disposing the writer and the stream at
            // the end of the block flushes the text to disk.
            using (var stream = System.IO.File.Open(fileName, FileMode.Create))
            using (var writer = new System.IO.StreamWriter(stream, enc))
            {
                {
                    // The header line is built from header exactly as given, joined with commas
                    // and not escaped. Removing the last character drops the trailing comma, and
                    // the length check keeps an empty header from failing.
                    var sb = new StringBuilder();
                    header.ToList().ForEach(x =>
                    {
                        sb.Append(x).Append(",");
                    });
                    if (sb.Length > 0)
                    {
                        sb.Remove(sb.Length - 1, 1);
                    }

                    writer.WriteLine(sb.ToString());
                }
                // Each object becomes one line whose fields follow propertyNamePair; an empty obj
                // gives a file holding only the header line.
                foreach (var src in obj)
                {
                    // ヘッダーに記載されているものだけ（記載されている順で）
                    { // 出力バッファが現れるごとに、削除してリリースしたいので、為スコープを追加
                        var sb = new StringBuilder();
                        propertyNamePair.ForEach(prop =>
                        {
                            // The value is turned into text by CommonUtils.SafeToString and then
                            // escaped, so a value of 1,5 is written wrapped in quotes and does not
                            // split the line into two fields.
                            var val = prop.Property.GetValue(src, null);
                            sb.Append(StringToCSVStringBuilder(CommonUtils.SafeToString(val), false));
                            sb.Append(",");
                        });
                        // Trace: fields A and b"c build A,"b""c", with a trailing comma; removing
                        // the last character leaves A,"b""c".
                        if (sb.Length > 0)
                        {
                            // 後ろのカンマを取り除く
                            sb.Remove(sb.Length - 1, 1);
                        }
                        writer.WriteLine(sb.ToString());
                    }
                }
            }
        }


        /// <summary>
        /// 指定した任意のクラスのオブジェクトのリストをシリアライズする
        /// </summary>
        /// <param name="fileName">名前</param>
        /// <param name="enc">文字コード</param>
        /// <param name="obj">シリアライズ元リスト</param>
        /// <param name="header">ヘッダ（列の順番も固定される）</param>
        /// <param name="type">受け渡されたリストのキャスト先の型</param>
        public static void Serialize(string fileName, Encoding enc, IEnumerable<object> obj, IEnumerable<string> header, Type type)
        {
            // Same flow as Serialize<T>, but the properties are looked up on type, so every item
            // in obj must be an instance of type or of a subclass; otherwise the reflection
            // GetValue call throws.
            var tmpList = CreatePropertyNamePairs(type);
            var propertyNamePair = new List<PropertyNamePair>();
            header.ToList().ForEach(colHead =>
            {
                foreach (var p in tmpList)
                {
                    if (p.ColName == colHead)
                    {
                        propertyNamePair.Add(p);
                        break;
                    }
                }
            });
            using (var stream = System.IO.File.Open(fileName, FileMode.Create))
            using (var writer = new System.IO.StreamWriter(stream, enc))
            {
                {
                    var sb = new StringBuilder();
                    header.ToList().ForEach(x =>
                    {
                        sb.Append(x).Append(",");
                    });
                    if (sb.Length > 0)
                    {
                        sb.Remove(sb.Length - 1, 1);
                    }

                    writer.WriteLine(sb.ToString());
                }
                foreach (var src in obj)
                {
                    { // 出力バッファが現れるごとに、削除してリリースしたいので、為スコープを追加
                        var sb = new StringBuilder();
                        propertyNamePair.ForEach(prop =>
                        {
                            // The PropertyInfo comes from type and not from src.GetType(), so
                            // properties declared only on a subclass are never written.
                            var val = prop.Property.GetValue(src, null);
                            sb.Append(StringToCSVStringBuilder(CommonUtils.SafeToString(val), false));
                            sb.Append(",");
                        });
                        if (sb.Length > 0)
                        {
                            // 後ろのカンマを取り除く
                            sb.Remove(sb.Length - 1, 1);
                        }
                        writer.WriteLine(sb.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// 文字列の二次元配列の内容でCSVにシリアライズする
        /// </summary>
        /// <param name="fileName">出力先</param>
        /// <param name="enc">文字コード指定</param>
        /// <param name="data">シリアライズしたいデータが格納された配列</param>
        public static void Serialize(string fileName, Encoding enc, string[,] data)
        {
            // FileMode.Create truncates any existing file before the first line is written.
            using (var stream = System.IO.File.Open(fileName, FileMode.Create))
            using (var writer = new System.IO.StreamWriter(stream, enc))
            {
                // The second dimension gives the lines and the first gives the fields, so data[x,
                // y] is field x of line y; a string[3, 2] array produces two lines of three fields
                // each.
                for (int y = 0; y < data.GetLength(1); y++)
                {
                    var sb = new StringBuilder();
                    for (int x = 0; x < data.GetLength(0); x++)
                    {
                        // A null cell becomes an empty field, because StringToCSVStringBuilder
                        // returns an empty builder for null.
                        sb.Append(StringToCSVStringBuilder(data[x, y], false));
                        sb.Append(",");
                    }
                    // The length check matters when the first dimension is zero: every line is
                    // then empty and there is no trailing comma to remove.
                    if (sb.Length > 0)
                    {
                        // 後ろのカンマを取り除く
                        sb.Remove(sb.Length - 1, 1);
                    }
                    writer.WriteLine(sb.ToString());
                }
            }
        }

        /// <summary>
        /// 二次元列挙でCSVにシリアライズする
        /// </summary>
        /// <param name="fileName">出力先</param>
        /// <param name="enc">文字コード指定</param>
        /// <param name="data">シリアライズしたいデータが格納された配列</param>
        public static void Serialize(string fileName, Encoding enc, IEnumerable<IEnumerable<string>> data)
        {
            using (var stream = System.IO.File.Open(fileName, FileMode.Create))
            using (var writer = new System.IO.StreamWriter(stream, enc))
            {
                // Count() and ElementAt() are evaluated again on every loop step, so data and each
                // inner sequence must yield the same items every time they are enumerated.
                for (int y = 0; y < data.Count(); y++)
                {
                    IEnumerable<string> inner = data.ElementAt(y);
                    var sb = new StringBuilder();
                    for (int x = 0; x < inner.Count(); x++)
                    {
                        // As with the array overload, a null element is written as an empty field,
                        // and fields that contain commas, quotes or line breaks are quoted.
                        sb.Append(StringToCSVStringBuilder(inner.ElementAt(x), false));
                        sb.Append(",");
                    }
                    if (sb.Length > 0)
                    {
                        // 後ろのカンマを取り除く
                        sb.Remove(sb.Length - 1, 1);
                    }
                    writer.WriteLine(sb.ToString());
                }
            }
        }




        /// <summary>
        /// CSVの内容を文字列の多次元配列で返す
        /// ファイルがなかったりしたときは、TextFieldParserがそのままあげた例外
        /// </summary>
        /// <param name="fileName">名前</param>
        /// <param name="enc">文字コード</param>
        /// <param name="delimiters">区切り文字</param>
        /// <returns>シリアライズされたデータ</returns>
        public static string[,] Deserialize(string fileName, Encoding enc, string[] delimiters)
        {
            // Each record is kept as its own array, so records can differ in field count until
            // they are converted at the end.
            List<string[]> fields = new List<string[]>();
            string[] record;
            using (TextFieldParser tfp = new TextFieldParser(fileName, enc))
            {
                // 区切り文字
                tfp.Delimiters = delimiters;
                //前後に存在する空白文字を削除するかどうか指定する
                tfp.TrimWhiteSpace = true;


                // TextFieldParser handles quoted fields, doubled quotes and line breaks inside
                // quotes, so one record can span several physical lines; whitespace trimming is
                // always on in this overload.
                while (!tfp.EndOfData)
                {
                    record = tfp.ReadFields();
                    fields.Add(record);
                }
            }

            // CommonUtils.JaggedArrayToSquaredArray turns the list of records into the returned
            // two-dimensional array; a header line, if the file has one, stays an ordinary record.
            return CommonUtils.JaggedArrayToSquaredArray(fields);
        }


        /// <summary>
        /// 指定した任意のクラスのオブジェクトのリストをデシリアライズする
        /// ファイルがなかったりしたときは、TextFieldParserがそのままあげた例外
        /// ヘッダーとフィールド名の、大文字・小文字などが一致しない場合は無視される
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="enc">文字コード</param>
        /// <param name="delimiters">区切り文字</param>
        /// <param name="trimWhiteSpace">空白文字を取り除くかどうか</param>
        /// <param name="type">デシリアライズして作成するクラスの型情報</param>
        /// <returns>デシリアライズされた作成されたクラスのリスト</returns>
        public static List<object> Deserialize(
            string fileName, Encoding enc, string[] delimiters, bool trimWhiteSpace, Type type)
        {
            // The column list is built once for each call from type and reused for every record.
            var ret = new List<object>();
            var tmpList = CreatePropertyNamePairs(type);
            using (TextFieldParser tfp = new TextFieldParser(fileName, enc))
            {
                // 区切り文字
                tfp.Delimiters = delimiters;
                // 前後に存在する空白文字を削除するかどうか指定する
                tfp.TrimWhiteSpace = trimWhiteSpace;
                // The first record becomes the header; Array.IndexOf on it maps each ColName to a
                // field position in every later record.
                bool isHeaderFirst = true;
                string[] header = null;

                while (!tfp.EndOfData)
                {
                    string[] record = tfp.ReadFields();
                    if (isHeaderFirst)
                    {
                        // ヘッダーは最初の一回だけ以後は無視される
                        header = record;
                        isHeaderFirst = false;
                    }
                    else
                    {
                        // 一行分をループしながら、型情報を返す
                        object target = type.Assembly.CreateInstance(type.FullName);
                        // The instance is created from the type's assembly by its full name, which
                        // requires a public parameterless constructor; each qualifying property is
                        // then filled from the field under its column name.
                        tmpList.ForEach(prop =>
                        {
                            // IndexOf gives -1 when the header lacks the column; IsListIndexValid
                            // then decides whether position i can be read from this record, and if
                            // it cannot, the property keeps the value the constructor gave it.
                            int i = Array.IndexOf(header, prop.ColName);
                            if (CommonUtils.IsListIndexValid(record, i))
                            {
                                // The raw field string is assigned unchanged, so the property must
                                // accept a string value. With header Name,Age and record Tom,30,
                                // Name gets "Tom" and Age gets "30".
                                prop.Property.SetValue(target, record[i], null);
                            }
                        });
                        // Every data record yields one object, even when none of its columns
                        // matched a property.
                        ret.Add(target);
                    }
                }
            }
            return ret;
        }


        /// <summary>
        /// 指定した任意のクラスのオブジェクトのリストをデシリアライズする
        /// ファイルがなかったりしたときは、TextFieldParserがそのままあげた例外
        /// ヘッダーとフィールド名の、大文字・小文字などが一致しない場合は無視される
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="enc">文字コード</param>
        /// <param name="delimiters">区切り文字</param>
        /// <param name="trimWhiteSpace">空白文字を取り除くかどうか</param>
        /// <param name="type">デシリアライズして作成するクラスの型情報</param>
        /// <param name="targetCols">アクセス対象カラムの名称</param>
        /// <returns>デシリアライズされた作成されたクラスのリスト</returns>
        public static List<object> Deserialize(
            string fileName, Encoding enc, string[] delimiters, bool trimWhiteSpace, Type type
            , IEnumerable<string> targetCols)
        {
            var ret = new List<object>();
            var tmpList = CreatePropertyNamePairs(type);
            using (TextFieldParser tfp = new TextFieldParser(fileName, enc))
            {
                // 区切り文字
                tfp.Delimiters = delimiters;
                // 前後に存在する空白文字を削除するかどうか指定する
                tfp.TrimWhiteSpace = trimWhiteSpace;
                bool isHeaderFirst = true;
                string[] header = null;

                while (!tfp.EndOfData)
                {
                    string[] record = tfp.ReadFields();
                    if (isHeaderFirst)
                    {
                        // ヘッダーは最初の一回だけ以後は無視される
                        header = record;
                        isHeaderFirst = false;
                    }
                    else
                    {
                        // 一行分をループしながら、型情報を返す
                        object target = type.Assembly.CreateInstance(type.FullName);
                        tmpList.ForEach(prop =>
                        {
                            int i = Array.IndexOf(header, prop.ColName);
                            // The bounds are checked here directly, and only columns named in
                            // targetCols are filled. With targetCols {"Name"}, the record Tom,30
                            // sets only Name and leaves Age at its constructed value.
                            if (i >= 0 && i < record.Length && targetCols.Contains(prop.ColName))
                            {
                                prop.Property.SetValue(target, record[i], null);
                            }
                        });
                        ret.Add(target);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// CSVで区切り補償のある文字列を、そのCSVの行を示す文字列配列にする
        /// </summary>
        /// <param name="csvString">CSVで区切り補償のある文字列</param>
        /// <returns>CSVの行を示す文字列配列</returns>
        public static string[] CSVStringToStringArray(string csvString)
        {
            // A null input returns null, not an empty array.
            if (csvString == null)
            {
                return null;
            }
            string[] ret = null;
           // いったん、MemoryStreamを経由し、ReadFieldsだけ抜き出して使う
            var bytes = Encoding.UTF8.GetBytes(csvString);// ターゲットの文字にあった変換が必要
            // The string is encoded to UTF-8 and decoded with the same encoding, so the parser
            // sees the original text; only the comma acts as a delimiter.
            using (var ms = new MemoryStream(bytes))
            {
                var parser = new TextFieldParser(ms, Encoding.UTF8);
                parser.Delimiters = new[] { "," };
                // Only the first record is read. For a,"b,c" the result is {"a", "b,c"}; a quoted
                // line break stays inside its field, and any text after the first record is
                // ignored.
                ret = parser.ReadFields();
            }

            return ret;
        }



        /*================*/
        /*CSV出力関連メソッド */
        /*================*/

        /// <summary>
        /// StringコレクションをCSVの行の文字列に変換する
        /// </summary>
        /// <param name="dataList">CSVの1行を表すStringコレクション</param>
        /// <returns>CSVの行</returns>
        public static string StringListToCSVString(IEnumerable<string> dataList)
        {
            //1行分の文字列を作る
            var line = new StringBuilder();
            // Each item is quoted only when it contains a quote, comma, CR or LF, so {"x", "y,z"}
            // becomes x,"y,z".
            foreach (string data in dataList)
            {
                //"で囲む必要があれば"で囲む
                line.Append(StringToCSVStringBuilder(data, false));
                //最後のフィールド以外の後に,を追加
                line.Append(",");
            }
            // An empty dataList leaves the builder empty; the check skips the removal and the
            // result is an empty string.
            if (line.Length > 0)
            {
                //最後の,を削除
                line.Remove(line.Length - 1, 1);
            }
            return line.ToString();
        }

        /// <summary>
        /// 文字列をCSVのデータとして適当な形に変換する
        /// </summary>
        /// <param name="data">変換される文字列</param>
        /// <param name="separator">区切り文字（半角限定）</param>
        /// <param name="forceQuote">常に括弧（"）を付与するのなら真</param>
        /// <returns>変換後の文字列</returns>
        public static string StringToCSVString(string data, string separator, bool forceQuote)
        {
            //"で囲む必要がなければ何もしない
            if (forceQuote || CommonUtils.ContainsAny(data, new string[] { "\"", separator, "\r", "\n" }))
            {
                // Inner quotes are doubled before the value is wrapped. With separator ";", a;b
                // becomes "a;b" and say "hi" becomes "say ""hi"""; a null data with forceQuote
                // gives two quote marks, because string concatenation treats null as empty.
                return "\"" + data?.Replace("\"", "\"\"") + "\"";
            }

            return data;
        }

        /// <summary>
        /// 文字列をCSVのデータとして適当な形に変換する
        /// </summary>
        /// <param name="data">変換される文字列</param>
        /// <param name="separator">区切り文字（半角限定）</param>
        /// <param name="quotePattern">囲み記号を付ける条件</param>
        /// <returns>変換後の文字列</returns>
        private static string StringToCSVString(string data, string separator, int quotePattern)
        {
            // quotePattern 1 always quotes and 2 returns data untouched; any other value, such as
            // 0, quotes only when data contains a quote, the separator, CR or LF.
            switch (quotePattern)
            {
                default: // 必要な時のみ括弧
                    //"で囲む必要がなければ何もしない
                    if (CommonUtils.ContainsAny(data, new string[] { "\"", separator, "\r", "\n" }))
                    {
                        return "\"" + data?.Replace("\"", "\"\"") + "\"";
                    }
                    // The break leads to the final return, which gives data unchanged when it
                    // needs no quotes.
                    break;
                case 1: // 常に全体を括弧
                    return "\"" + data?.Replace("\"", "\"\"") + "\"";
                case 2: // そのままに
                    return data;
            }

            return data;
        }

        /// <summary>
        /// 文字列をCSVのデータとして適当な形に変換する
        /// </summary>
        /// <param name="data">変換される文字列</param>
        /// <param name="forceQuote">常に括弧（"）を付与するのなら真</param>
        /// <returns>変換後の文字列</returns>
        public static string StringToCSVString(string data, bool forceQuote)
        {
            //"で囲む必要がなければ何もしない
            if (forceQuote || CommonUtils.ContainsAny(data, new string[] { "\"", ",", "\r", "\n" }))
            {
                // Same rule as the separator overload, with the comma as the fixed separator.
                return "\"" + data?.Replace("\"", "\"\"") + "\"";
            }

            return data;
        }

        /// <summary>
        /// 文字列をCSVのデータとして適当な形に変換する
        /// </summary>
        /// <param name="data">変換される文字列</param>
        /// <param name="forceQuote">常に括弧（"）を付与するのなら真</param>
        /// <returns>変換後の文字列</returns>
        public static StringBuilder StringToCSVStringBuilder(string data, bool forceQuote)
        {
            var sb = new StringBuilder();
            // Null gives an empty builder, so a null field is written as nothing between two
            // commas; every serializer in this class formats its fields through this method.
            if (data == null)
            {
                return sb;
            }
            //"で囲む必要がなければ何もしない
            if (forceQuote || CommonUtils.ContainsAny(data, new string[] { "\"", ",", "\r", "\n" }))
            {
                // For example, 5" inch becomes 5"" inch wrapped in quotes. Because of the null
                // return above, data is never null at this point.
                sb.Append("\"").Append(data?.Replace("\"", "\"\"")).Append("\"");
            }
            else
            {
                sb.Append(data);
            }

            return sb;
        }

        /// <summary>
        /// ファイルの行数を数える
        /// </summary>
        /// <param name="fileName">入力ファイル名</param>
        /// <param name="enc">エンコーディング</param>
        /// <param name="delimiters">区切り文字</param>
        /// <returns>行数</returns>
        public static long CountRows(string fileName, Encoding enc, params string[] delimiters)
        {
            // Counts records as TextFieldParser reads them, so a quoted field that spans several
            // lines counts as one.
            long ret = 0;
            // If the parser throws, for example on a malformed quoted field, any partial count is
            // discarded and File.ReadLines counts physical lines instead, ignoring enc and
            // delimiters; if reading fails again there, for example on a missing file, that
            // exception leaves the method.
            try
            {
                using (TextFieldParser tfp = new TextFieldParser(fileName, enc))
                {
                    // 区切り文字
                    tfp.Delimiters = delimiters;
                    while (!tfp.EndOfData)
                    {
                        tfp.ReadFields();
                        ret++;
                    }
                }
            }
            catch
            {
                // これで数えよ
                ret = System.IO.File.ReadLines(fileName).Count();
            }
            return ret;
        }
    }
}
