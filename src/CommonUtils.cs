/*
 * Static helpers that turn loose input into typed values, falling back to a default instead of
 * throwing when text will not parse: strings and objects become numbers, bools and dates, and hex
 * text with a 0x, &H or &h prefix is routed to the HexToX parsers. Each SafeConvertStringToX trims
 * its input and asks ContainsHexKeyword. Prefixed text then goes through RemoveHexKeyword and a
 * hex parse; anything else goes to a culture-dependent TryParse. The remaining members are
 * null-tolerant string, array and predicate helpers, file and folder utilities, plugin loading by
 * reflection and comparison by XML serialization. Case-only renames first move the item to a
 * CreateID name. The only shared state is read-only regular expressions, the hex prefix table and
 * the ID encoding constants, so no call order is required.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Serialization;

namespace TriggerAction.CommonHelpers {
    /// <summary>
    /// All members are static and no setup call is needed before any of them; the only fields are
    /// the compiled regular expressions, the hex prefix table and the constants used to encode IDs.
    /// </summary>
    public static class CommonUtils {
        #region 変換系

        /// <summary>
        /// IEnumerableの派生かを判定
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="stringAsArray"></param>
        /// <returns></returns>
        public static bool IsIEnumerable(object obj, bool stringAsArray = false) {
            // A string is itself an IEnumerable of char, so it is the one case the stringAsArray
            // switch decides: IsIEnumerable("ab") is false, IsIEnumerable("ab", true) is true, and
            // an int[] or List<T> is true either way. Null fails the is test and gives false.
            if (obj is IEnumerable) {
                if (obj is string) {
                    if (stringAsArray) {
                        return true;
                    }
                    else {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// IEnumerableのデータをListに変換する
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static List<object> ObjectToObjectList(object input) {
            // Null comes back as null rather than as an empty list, which is why
            // ObjectToObjectArray, CountAsObjectArray and Fst check for it.
            if (input == null) {
                return null;
            }
            var ret = new List<object>();
            // Only one level is flattened: new object[] { 1, new[] { 2, 3 } } gives two elements,
            // the second still an int array. A string is kept whole, so "ab" gives a single
            // element "ab", not 'a' and 'b'.
            if (!(input is string) && IsIEnumerable(input, false)) {//文字列以外の配列
                var arr = (IEnumerable)input;
                foreach (object x in arr) {
                    ret.Add(x);
                }
            }
            else {//一般オブジェクト(string含む)
                ret.Add(input);
            }
            return ret;
        }

        #region SafeConvertStringToXX
        /// <summary>
        /// 文字列からdecimalに変換する。nullなどのパース出来ない値ならdefaultValueを返す
        /// </summary>
        /// <param name="input"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static decimal SafeConvertStringToDecimal(string input, decimal defaultValue = 0) {
            // Trimming comes first because the hex pattern is anchored at both ends, so " 0x1F "
            // would fail the regex untrimmed. Null stays null, which ContainsHexKeyword rejects
            // and decimal.TryParse fails, so null yields defaultValue.
            input = SafeTrim(input);
            decimal result;
            // Prefixed hex text such as "0x1.8" goes to HexToDecimal and gives 1.5. Anything else
            // is parsed as decimal text with the current culture, so the accepted decimal
            // separator depends on the thread culture.
            if (CommonUtils.ContainsHexKeyword(input)) {
                result = HexToDecimal(input);
            }
            else if (!decimal.TryParse(input, out result)) {
                result = defaultValue;
            }
            return result;
        }

        /// <summary>
        /// 文字列からdoubleに変換する。nullなどのパース出来ない値ならdefaultValueを返す
        /// </summary>
        /// <param name="input"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static double SafeConvertStringToDouble(string input, double defaultValue = 0) {
            // Same flow as the decimal converter: trim, hex check, then double.TryParse with the
            // current culture. defaultValue is only used when that TryParse fails.
            input = SafeTrim(input);
            double result;
            if (CommonUtils.ContainsHexKeyword(input)) {
                result = HexToDouble(input, 0);
            }
            else if (!double.TryParse(input, out result)) {
                result = defaultValue;
            }
            return result;
        }

        /// <summary>
        /// 文字列からfloatに変換する。nullなどのパース出来ない値ならdefaultValueを返す
        /// </summary>
        /// <param name="input"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static float SafeConvertStringToFloat(string input, float defaultValue = 0) {
            // Same flow again for float; a hex fraction such as "&H0.4" gives 0.25.
            input = SafeTrim(input);
            float result;
            if (CommonUtils.ContainsHexKeyword(input)) {
                result = HexToFloat(input, 0);
            }
            else if (!float.TryParse(input, out result)) {
                result = defaultValue;
            }
            return result;
        }

        /// <summary>
        /// 文字列からintに変換する。nullなどのパース出来ない値ならdefaultValueを返す
        /// </summary>
        /// <param name="input"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static int SafeConvertStringToInt(string input, int defaultValue = 0) {
            input = SafeTrim(input);
            int result;
            // In the hex branch the caller's defaultValue is not passed on; HexToInt gets 0. So
            // "0x1FFFFFFFF", which does not fit in int, gives 0, while "abc" gives defaultValue.
            // "0x1F" gives 31, and "0xFFFFFFFF" gives -1 because hex digits are read as two's
            // complement.
            if (CommonUtils.ContainsHexKeyword(input)) {
                result = HexToInt(input, 0);
            }
            else if (!int.TryParse(input, out result)) {
                result = defaultValue;
            }
            return result;
        }

        /// <summary>
        /// 文字列からint64に変換する。nullなどのパース出来ない値ならdefaultValueを返す
        /// </summary>
        /// <param name="input"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static Int64 SafeConvertStringToInt64(string input, Int64 defaultValue = 0) {
            // Hex digits read as two's complement here too: "0xFFFFFFFFFFFFFFFF" gives -1. Decimal
            // text above Int64.MaxValue fails TryParse and gives defaultValue.
            input = SafeTrim(input);
            Int64 result;
            if (CommonUtils.ContainsHexKeyword(input)) {
                result = HexToInt64(input, 0);
            }
            else if (!Int64.TryParse(input, out result)) {
                result = defaultValue;
            }
            return result;
        }

        /// <summary>
        /// 文字列からuintに変換する。nullなどのパース出来ない値ならdefaultValueを返す
        /// </summary>
        /// <param name="input"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static uint SafeConvertStringToUInt(string input, uint defaultValue = 0) {
            input = SafeTrim(input);
            uint result;
            // Decimal text with a minus sign, such as "-1", fails uint.TryParse and returns
            // defaultValue; it does not wrap around to 4294967295.
            if (CommonUtils.ContainsHexKeyword(input)) {
                result = HexToUInt(input, 0);
            }
            else if (!uint.TryParse(input, out result)) {
                result = defaultValue;
            }
            return result;
        }

        /// <summary>
        /// 文字列からuint64に変換する。nullなどのパース出来ない値ならdefaultValueを返す
        /// </summary>
        /// <param name="input"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static ulong SafeConvertStringToUInt64(string input, ulong defaultValue = 0) {
            input = SafeTrim(input);
            ulong result;
            // Only the hex path can produce the full 64-bit unsigned range from digits like
            // "0xFFFFFFFFFFFFFFFF"; negative decimal text returns defaultValue.
            if (CommonUtils.ContainsHexKeyword(input)) {
                result = HexToUInt64(input, 0);
            }
            else if (!ulong.TryParse(input, out result)) {
                result = defaultValue;
            }
            return result;
        }

        /// <summary>
        /// 文字列からshortに変換する。nullなどのパース出来ない値ならdefaultValueを返す
        /// </summary>
        /// <param name="input"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static short SafeConvertStringToShort(string input, short defaultValue = 0) {
            input = SafeTrim(input);
            short result;
            // Hex strings are read as 16-bit two's complement, so "0x8000" gives -32768 and
            // "0xFFFF" gives -1, while decimal "40000" is out of range and gives defaultValue.
            if (CommonUtils.ContainsHexKeyword(input)) {
                result = HexToShort(input, 0);
            }
            else if (!Int16.TryParse(input, out result)) {
                result = defaultValue;
            }
            return result;
        }

        /// <summary>
        /// 文字列からushortに変換する。nullなどのパース出来ない値ならdefaultValueを返す
        /// </summary>
        /// <param name="input"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static ushort SafeConvertStringToUShort(string input, ushort defaultValue = 0) {
            input = SafeTrim(input);
            ushort result;
            // "0xFFFF" gives 65535; decimal "-1" fails and gives defaultValue.
            if (CommonUtils.ContainsHexKeyword(input)) {
                result = HexToUShort(input, 0);
            }
            else if (!ushort.TryParse(input, out result)) {
                result = defaultValue;
            }
            return result;
        }

        /// <summary>
        /// 文字列からByteに変換する。nullなどのパース出来ない値ならdefaultValueを返す
        /// </summary>
        /// <param name="input"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static byte SafeConvertStringToByte(string input, byte defaultValue = 0) {
            input = SafeTrim(input);
            byte result;
            // The byte range is 0 to 255: "0xFF" and "255" both give 255. "256" returns
            // defaultValue, while "0x100" returns 0 from the hex branch.
            if (CommonUtils.ContainsHexKeyword(input)) {
                result = HexToByte(input, 0);
            }
            else if (!byte.TryParse(input, out result)) {
                result = defaultValue;
            }
            return result;
        }

        /// <summary>
        /// 文字列からSbyteに変換する。nullなどのパース出来ない値ならdefaultValueを返す
        /// </summary>
        /// <param name="input"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static sbyte SafeConvertStringToSByte(string input, sbyte defaultValue = 0) {
            input = SafeTrim(input);
            sbyte result;
            // "0x80" gives -128 through the hex path, while decimal "128" is out of range and
            // returns defaultValue.
            if (CommonUtils.ContainsHexKeyword(input)) {
                result = HexToSByte(input, 0);
            }
            else if (!sbyte.TryParse(input, out result)) {
                result = defaultValue;
            }
            return result;
        }


        /// <summary>
        /// 文字列からDateTimeに変換する。うまく変換できない時defaultValueを返す
        /// </summary>
        /// <param name="input"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static DateTime SafeConvertStringToDateTime(string input, DateTime defaultValue) {
            // Unlike the numeric converters there is no trim or hex step. DateTime.TryParse uses
            // the current culture's date formats, and null simply fails and returns defaultValue.
            DateTime result;
            if (!DateTime.TryParse(input, out result)) {
                result = defaultValue;
            }
            return result;
        }

        /// <summary>
        /// objをstring型にして返す。nullならデフォルト値を返す
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static string SafeToString(object obj, string defaultValue = null) {
            // The result starts as defaultValue, so both null input and a ToString override that
            // throws produce it. A ToString that returns null passes that null through unchanged.
            string ret = defaultValue;
            if (obj != null) {
                try {
                    ret = obj.ToString();
                }
                catch {
                    ret = defaultValue;
                }
            }
            return ret;
        }

        /// <summary>
        /// objをbool型にして返す。nullならfalse、数値型は0以外ならtrueを返す
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool SafeToBool(object obj) {
            // Any type other than bool, int or string converts to false through CBool(object),
            // including a boxed long or double such as 5L.
            return CBool(obj);
        }

        /// <summary>
        /// objをint型にして返す。nullならdefaultValueを返す
        /// アンダーフローやオーバーフローが起きた場合もdefaultValueを返す
        /// ヘキサ数は10進数に変換する
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static int SafeToInt(object obj, int defaultValue = 0) {
            // The object becomes text first and is then parsed. A boxed 3.0 becomes "3" and yields
            // 3, a boxed 3.5 becomes "3.5" and fails int parsing, and a bool becomes "True", which
            // also fails; both failures yield defaultValue.
            return SafeConvertStringToInt(SafeToString(obj), defaultValue);
        }

        /// <summary>
        /// objをint?型にして返す。nullならnullを返す
        /// アンダーフローやオーバーフローが起きた場合もnullを返す
        /// ヘキサ数は10進数に変換する
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static int? SafeToIntQ(object obj) {
            // Mirrors SafeToInt but reports failure as null, so 0 parsed from "0" can be told
            // apart from a failed parse. Hex text goes through HexToIntQ, which also answers null
            // when the value does not fit in 32 bits.
            int ret;
            string iStr = SafeTrim(SafeToString(obj));
            if (CommonUtils.ContainsHexKeyword(iStr)) {
                return HexToIntQ(iStr);
            }
            else if (!int.TryParse(iStr, out ret)) {
                return null;
            }
            return ret;
        }

        /// <summary>
        /// 文字列からboolに変換する。nullや形式が不正な時はdefaultValueを返す
        /// </summary>
        /// <param name="input"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static bool SafeConvertStringToBool(string input, bool defaultValue = false) {
            bool result;
            // bool.TryParse accepts only "True" or "False" in any letter case; "1", "yes" or null
            // return defaultValue. CBool(string) is the variant that also reads numbers.
            if (!bool.TryParse(input, out result)) {
                result = defaultValue;
            }
            return result;
        }

        /// <summary>
        /// boolを文字列に変換する
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string BoolToString(bool input) {
            // The same two words bool.TryParse reads back, so the output round-trips through
            // SafeConvertStringToBool.
            if (input) {
                return "True";
            }
            return "False";
        }

        /// <summary>
        /// 数値からboolに変換する。1以外の時はfalseを返す
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool IntToBool(int input) {
            // Only 1 counts as true here, unlike CBool(int), where 2 or -1 are true as well.
            return IntToBool(input, 1);
        }

        /// <summary>
        /// 数値からboolに変換する。trueValue以外の時はfalseを返す
        /// </summary>
        /// <param name="input"></param>
        /// <param name="trueValue"></param>
        /// <returns></returns>
        public static bool IntToBool(int input, int trueValue) {
            return input == trueValue;
        }

        /// <summary>
        /// boolからintに変換する。trueならtrueValue、falseならfalseValue
        /// </summary>
        /// <param name="input"></param>
        /// <param name="trueValue"></param>
        /// <param name="falseValue"></param>
        /// <returns></returns>
        public static int BoolToInt(bool input, int trueValue, int falseValue) {
            if (input == false) {
                return falseValue;
            }
            else {
                return trueValue;
            }
        }

        /// <summary>
        /// boolからintに変換する。trueなら1、falseなら0
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static int BoolToInt(bool input) {
            return BoolToInt(input, 1, 0);
        }

        /// <summary>
        /// objからintに変換する。失敗したらdefaultValueを返す
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static int GetObjectAsInt(object input, int defaultValue = 0) {
            // Only a boxed int passes the type test and nothing is converted, so a boxed long 5, a
            // short or the string "5" all give defaultValue. SafeToInt is the converting
            // alternative.
            if (input is int) {
                return (int)input;
            }
            return defaultValue;
        }

        /// <summary>
        /// objからfloatに変換する。失敗したらdefaultValueを返す
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static float GetObjectAsFloat(object input, float defaultValue = 0) {
            // A boxed double such as 1.5 is not a float and gives defaultValue, as does null.
            if (input is float) {
                return (float)input;
            }
            return defaultValue;
        }
        #endregion
        #endregion//変換系

        #region 比較
        /// <summary>
        /// valueがminとmaxの間にあるかを判定(minとmax自体もTrue)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static bool Between<T>(T value, T min, T max) where T : IComparable {
            // The null checks only matter for reference types; for value types such as int the
            // comparisons always run. Both bounds are inclusive and min must not exceed max:
            // Between(5, 1, 10) is true, Between(5, 10, 1) is false because no value is at least
            // 10 and at most 1.
            if (value == null || min == null || max == null) {
                return false;
            }
            return min.CompareTo(value) <= 0 && value.CompareTo(max) <= 0;
        }

        /// <summary>
        /// valueがminとmaxの間にあるかを判定(minとmax自体もTrue)
        /// </summary>
        /// <param name="value"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static bool BetweenInt(object value, int min, int max) {
            if (value == null) {
                return false;
            }

            int valueInt;
            // The value is compared through its text, so a boxed int 5 and the string "5" both
            // pass. A boxed double 5.0 prints as "5" and passes as well, while 5.5 fails the int
            // parse and returns false.
            if (int.TryParse(value.ToString(), out valueInt)) {
                return min.CompareTo(valueInt) <= 0 && valueInt.CompareTo(max) <= 0;
            }
            return false;
        }

        /// <summary>
        /// 配列の添え字が間違っていないかを調べる
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static bool IsListIndexValid<T>(IEnumerable<T> list, int index) {
            if (list == null) {
                return false;
            }
            // For an empty list the range becomes 0 to -1, so every index is rejected. Count()
            // enumerates the whole sequence unless it is a collection.
            return Between<int>(index, 0, list.Count() - 1);
        }
        #endregion//比較

        #region 文字列判定・抽出・整形

        /// <summary>
        /// 文字列から指定した位置から最後まで抜き出す
        /// </summary>
        /// <param name="val"></param>
        /// <param name="index">開始位置(0スタート)</param>
        /// <returns></returns>
        public static string SafeSubstring(string val, int index) {
            // Out-of-range starts never throw, unlike String.Substring: a negative index, or one
            // at or past the end, returns an empty string, and only null input returns null.
            // Example: ("abc", 1) gives "bc" and ("abc", 3) gives "".
            if (val == null) {
                return null;
            }
            if (index < 0) {
                return "";
            }
            if (val.Length <= index) {
                return "";
            }
            return val.Substring(index);
        }

        /// <summary>
        /// 文字列から指定した位置から抜き出す
        /// </summary>
        /// <param name="val"></param>
        /// <param name="index">開始位置(0スタート)</param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static string SafeSubstring(string val, int index, int count) {
            if (val == null) {
                return null;
            }
            // A negative count is treated like an empty request and gives "" rather than throwing.
            if (index < 0 || count < 0) {
                return "";
            }
            if (val.Length <= index) {
                return "";
            }
            // A count reaching past the end is cut at the end. Example: ("abcdef", 4, 5): 6 <= 9,
            // so only the tail from 4 is taken and the result is "ef" instead of an exception.
            if (val.Length <= index + count) {
                return val.Substring(index, val.Length - index);
            }
            return val.Substring(index, count);
        }


        /// <summary>
        /// 文字列を後ろから抜き出す
        /// </summary>
        /// <param name="val"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static string Right(string val, int count) {
            // A count of zero or less gives null here, whereas Left with the same count gives an
            // empty string.
            if (val != null && count > 0) {
                int index = val.Length - count;
                // When count exceeds the length the start is clamped to 0, so Right("abc", 5)
                // returns the whole "abc".
                if (index < 0) {
                    index = 0;
                }
                return SafeSubstring(val, index, count);
            }
            return null;
        }

        /// <summary>
        /// 文字列を先頭から抜き出す
        /// </summary>
        /// <param name="val"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static string Left(string val, int count) {
            // Left("abc", 5) gives "abc" through the clamping in SafeSubstring, and a negative
            // count gives "".
            return SafeSubstring(val, 0, count);
        }

        /// <summary>
        /// 文字列を指定した位置から抜き出す
        /// </summary>
        /// <param name="val"></param>
        /// <param name="index"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static string Mid(string val, int index, int count) {
            // Zero-based start: Mid("abcdef", 2, 3) gives "cde".
            return SafeSubstring(val, index, count);
        }

        /// <summary>
        /// 文字列(数値)をboolに変換する。0以外はtrueを返す
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool CBool(object input) {
            // Checks run in a fixed order: null, bool, int, then string. The int? cast only
            // matches a boxed int, and the as string cast gives null for any other type, so a
            // boxed long, double or decimal always ends as false.
            if (input == null) {
                return false;
            }
            var bol = input as bool?;
            if (bol != null) {
                return (bol == true);
            }
            var i = input as int?;
            if (i != null) {
                return CBool(i.Value);
            }
            else {
                var st = input as string;
                // Because st is typed as string, this call binds to CBool(string), not back to
                // CBool(object), so it does not recurse.
                return CBool(st);
            }
        }

        /// <summary>
        /// 数値をboolに変換する。0以外はtrueを返す
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool CBool(int input) {
            // Any non-zero value counts as true, negatives included: CBool(-1) is true.
            return !(input == 0);
        }

        /// <summary>
        /// 文字列(数値)をboolに変換する。0以外はtrueを返す
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool CBool(string input) {
            // Integer text is tried before bool text, so "0" is false, "2" and "-5" are true,
            // "True" and "false" are read as bools, and anything else such as "yes" or "1.5" is
            // false. int.TryParse accepts surrounding spaces, so " 3 " is true.
            if (input != null) {
                int i;
                if (int.TryParse(input, out i)) {
                    return CBool(i);
                }
                else {
                    bool b;
                    if (bool.TryParse(input, out b)) {
                        return b;
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// 改行コード(\r、\n、\r\nのいずれか)かどうか判定する
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool IsCrOrLf(string input) {
            // The whole string must equal one of the three line breaks: "a\n" and "\n\n" are
            // false. Null is false, because In rejects a null exam when candidates are given.
            return In(input, "\r", "\n", "\r\n");
        }

        /// <summary>
        /// 改行コード(\r、\n
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool IsCrOrLf(char input) {
            return In(input, '\r', '\n');
        }

        /// <summary>
        /// 指定した候補のどれかと一致するか判定する
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="exam"></param>
        /// <param name="candidates"></param>
        /// <returns></returns>
        public static bool In<T>(T exam, IEnumerable<T> candidates) {
            // The sequence is materialized with ToArray, so a null sequence throws
            // ArgumentNullException here instead of reaching the null handling of the params
            // overload.
            return CommonUtils.In(exam, candidates.ToArray());
        }

        /// <summary>
        /// 指定した候補のどれかと一致するか判定する
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="exam"></param>
        /// <param name="candidates">検査対象とする候補</param>
        /// <returns></returns>
        public static bool In<T>(T exam, params T[] candidates) {
            // Only a null candidates array and a null exam count as a match here. Calling In(x)
            // with no candidates passes an empty array, not null, so it returns false.
            if (candidates == null) {
                if (exam == null) {
                    return true;
                }
                return false;
            }
            // A null exam is false even when candidates holds a null element, because this check
            // runs before Contains.
            if (exam == null) {
                return false;
            }
            // Contains uses the default equality comparer for T, so strings compare by value and
            // case-sensitively; ContainsWithoutCase is the case-blind variant.
            return candidates.Contains(exam);
        }

        /// <summary>
        /// 大文字と小文字を区別せず、指定した候補のどれかと一致するか判定する
        /// </summary>
        /// <param name="exam">検査</param>
        /// <param name="candidates">検査対象とする候補</param>
        /// <returns>いずれかと一致したらtrue</returns>
        public static bool ContainsWithoutCase(string exam, IEnumerable<string> candidates) {
            // A null sequence gives false here, while the array overload returns true for a null
            // array with a null exam.
            if (candidates != null) {
                return ContainsWithoutCase(exam, candidates.ToArray());
            }
            return false;
        }

        /// <summary>
        /// 大文字と小文字を区別せず、指定した候補のどれかと一致するか判定する
        /// </summary>
        /// <param name="exam">検査</param>
        /// <param name="candidates">検査対象とする候補</param>
        /// <returns>いずれかと一致したらtrue</returns>
        public static bool ContainsWithoutCase(string exam, params string[] candidates) {
            if (candidates == null) {
                if (exam == null) {
                    return true;
                }
                return false;
            }
            if (exam == null) {
                return false;
            }
            // Both sides are upper-cased with the current culture before comparing, so "abc"
            // matches "ABC". Every candidate must be non-null, because ToUpper is called on each
            // one.
            return Array.Exists(candidates, x => {
                return x.ToUpper() == exam.ToUpper();
            });
        }

        /// <summary>
        /// 指定したデリゲートで、値中の全ての要素が条件に一致すればTrueを返す
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="exam"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        public static bool All<T>(Func<T, bool> exam, params T[] values) {
            // A null values array or a null predicate gives false, but an empty array gives true
            // because LINQ All holds for no elements: All(x => x > 0) with no values is true.
            if (values == null) {
                return false;
            }
            if (exam == null) {
                return false;
            }
            return values.All(exam);
        }

        /// <summary>
        /// 指定したデリゲートで、値中の全ての要素が条件に一致すればTrueを返す
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="exam"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        public static bool All<T>(Func<T, bool> exam, IEnumerable<T> values) {
            // Same rules as the params overload; enumeration stops at the first element that
            // fails.
            if (values == null) {
                return false;
            }
            if (exam == null) {
                return false;
            }
            return values.All(exam);
        }

        /// <summary>
        /// 全てtrueかどうかを判定する
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static bool All(params bool[] values) {
            // All() with no arguments is true, and All(true, false) is false.
            if (values == null) {
                return false;
            }
            return values.All(x => x);
        }

        /// <summary>
        /// 全てtrueかどうかを判定する
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static bool All(IEnumerable<bool> values) {
            if (values == null) {
                return false;
            }
            return values.All(x => x);
        }

        /// <summary>
        /// 指定したデリゲートで、全ての条件に一致すればTrueを返す
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <param name="exams"></param>
        /// <returns></returns>
        public static bool All<T>(T value, params Func<T, bool>[] exams) {
            // Every predicate runs against the same value and evaluation stops at the first false.
            // A null entry in exams throws when it is reached, and no predicates at all means
            // true.
            if (exams == null) {
                return false;
            }
            return exams.All(x => x(value));
        }

        /// <summary>
        /// 値中に特定の値と一致する値があるかを調べる
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="exam"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        public static bool Any<T>(T exam, params T[] values) {
            // Equality is tested as x.Equals(exam), so a null element in values throws if it is
            // reached before a match. An empty values array gives false.
            if (values == null) {
                return false;
            }
            if (exam == null) {
                return false;
            }
            return values.Any(x => {
                return x.Equals(exam);
            });
        }

        /// <summary>
        /// 指定したデリゲートで、値中に検査対象と一致する値があるかを調べる
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="exam"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        public static bool Any<T>(Func<T, bool> exam, params T[] values) {
            // Stops at the first element for which exam returns true; empty or null values give
            // false.
            if (values == null) {
                return false;
            }
            if (exam == null) {
                return false;
            }
            return values.Any(exam);
        }

        /// <summary>
        /// 指定したデリゲートで、値中に検査対象と一致する値があるかを調べる
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="exam"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        public static bool Any<T>(Func<T, bool> exam, IEnumerable<T> values) {
            if (values == null) {
                return false;
            }
            if (exam == null) {
                return false;
            }
            return values.Any(exam);
        }

        /// <summary>
        /// trueの値を含んでいるかを判定する
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static bool Any(params bool[] values) {
            // There is no null check here: a null bool[] makes LINQ Any throw
            // ArgumentNullException. Any() with no arguments is false.
            return values.Any(x => x);
        }

        /// <summary>
        /// 値中に条件と一致する要素に1つでも含まれていたらTrueを返す
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <param name="exams"></param>
        /// <returns></returns>
        public static bool Any<T>(T value, params Func<T, bool>[] exams) {
            // Runs the predicates in order against the one value and stops at the first that
            // returns true; an empty predicate list gives false.
            if (exams == null) {
                return false;
            }
            return exams.Any(x => x(value));
        }

        /// <summary>
        /// 指定したデリゲートで、値中に条件と一致する値がいくつあるかを数える
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="exam"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        public static int Count<T>(Func<T, bool> exam, params T[] values) {
            // Each element is tested once; a null array or predicate gives 0 rather than throwing.
            // Example: Count(x => x % 2 == 0, 1, 2, 3, 4) gives 2.
            if (values == null) {
                return 0;
            }
            if (exam == null) {
                return 0;
            }
            return values.Count(x => {
                return exam(x);
            });
        }


        /// <summary>
        /// 指定したデリゲートで、値中に条件と一致する値がいくつあるかを数える
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="exam"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        public static int Count<T>(Func<T, bool> exam, IEnumerable<T> values) {
            if (values == null) {
                return 0;
            }
            if (exam == null) {
                return 0;
            }
            return values.Count(exam);
        }

        /// <summary>
        /// trueの値の数を数える
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static int Count(params bool[] values) {
            // Example: Count(true, false, true) gives 2.
            if (values == null) {
                return 0;
            }
            return values.Count(x => x);
        }

        /// <summary>
        /// 値中に条件と一致する要素がどれだけ入っているか
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <param name="exams"></param>
        /// <returns></returns>
        public static int Count<T>(T value, params Func<T, bool>[] exams) {
            // Counts how many predicates accept the one value: Count(5, x => x > 0, x => x > 10)
            // gives 1.
            if (exams == null) {
                return 0;
            }
            return exams.Count(x => x(value));
        }

        /// <summary>
        /// nullならnullを返す
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string SafeTrim(string input) {
            // Trim removes every leading and trailing white-space character, full-width spaces
            // included. Null stays null, so the result can go straight into the null-tolerant
            // parsers.
            if (input != null) {
                return input.Trim();
            }
            return null;
        }

        /// <summary>
        /// nullならnullを返す
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string SafeTrimStart(string input) {
            if (input != null) {
                return input.TrimStart();
            }
            return null;
        }

        /// <summary>
        /// nullならnullを返す
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string SafeTrimEnd(string input) {
            if (input != null) {
                return input.TrimEnd();
            }
            return null;
        }

        /// <summary>
        /// nullならnullを返す
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string[] SafeSplit(string input, params char[] c) {
            // Follows String.Split: with no separator characters it splits on white space, and
            // adjacent separators produce empty entries. Null input gives null instead of
            // throwing.
            if (input != null) {
                return input.Split(c);
            }
            return null;
        }

        /// <summary>
        /// nullならnullを返す
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string[] SafeSplit(string input, int count, params char[] c) {
            // count is the maximum number of parts and the last part keeps any remaining
            // separators, so ("a,b,c", 2, ',') gives "a" and "b,c".
            if (input != null) {
                return input.Split(c, count);
            }
            return null;
        }

        /// <summary>
        /// ListをTにキャストする
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <returns></returns>
        public static List<T> ListCast<T, U>(List<U> inputList) where U : T {
            // The constraint U : T makes each cast an upcast that cannot fail. A new list is
            // built, so later changes to it do not affect inputList.
            if (inputList == null) {
                return null;
            }
            return inputList.Select(x => (T)x).ToList();
        }

        /// <summary>
        /// ListをTにキャストする
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <returns></returns>
        public static List<T> ListCast<T>(List<object> inputList) {
            if (inputList == null) {
                return null;
            }
            // Each element is cast with (T), which throws InvalidCastException for an element of
            // another type; a boxed int does not cast to long. A null element casts to a reference
            // type as null but throws for a non-nullable value type.
            return inputList.Select(x => (T)x).ToList();
        }

        /// <summary>
        /// 数値かどうかを調べる。マイナスと少数点も判定する
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool IsNumeric(string exam) {
            // Null, empty and all-white-space input are rejected before the loop; any other space
            // then fails the character test.
            if (string.IsNullOrWhiteSpace(exam)) {
                return false;
            }

            bool IsFirst = true;
            bool IsAlreadyFloat = false;
            // One leading minus and at most one decimal point anywhere are allowed: "-12.5" and
            // ".5" pass, while "1-2", "1.2.3" and "+1" fail. char.IsNumber also accepts non-ASCII
            // numerals such as full-width digits, unlike IsAllDigit.
            foreach (char c in exam) {
                if (c == '.') {
                    if (IsAlreadyFloat) {
                        return false;
                    }
                    else {
                        IsAlreadyFloat = true;
                    }
                }
                else if (c == '-') {
                    if (!IsFirst) {
                        return false;
                    }
                }
                else if (!char.IsNumber(c)) {
                    return false;
                }
                // IsFirst is cleared after every character, including a leading '.', so a minus
                // sign is only accepted at the very first position.
                IsFirst = false;
            }
            return true;
        }

        /// <summary>
        /// すべて半角数字かどうかを調べる
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool IsAllDigit(string exam) {
            // Null or empty gives false. Only ASCII '0' to '9' pass, so signs, points, spaces and
            // full-width digits all fail: "0123" is true, "12 3" is false.
            if (IsNullOrEmpty(exam)) {
                return false;
            }

            return exam.All(x => {
                return In(x, '0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
            });
        }

        /// <summary>
        /// リストがnullか要素が空かどうかを調べる
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="exam"></param>
        /// <returns></returns>
        public static bool IsListNullOrEmpty<T>(IEnumerable<T> exam) {
            // Count() enumerates a non-collection sequence in full just to compare it with 0.
            if (exam == null || exam.Count() == 0) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// パスをフォルダ名とファイル名に分割する
        /// </summary>
        /// <param name="path"></param>
        /// <param name="dirName"></param>
        /// <param name="fileName"></param>
        /// <param name="emptyValue"></param>
        public static void SplitDirAndFile(string path, out string dirName, out string fileName, string emptyValue = null) {
            // FileInfo resolves a relative path against the process's current directory, so the
            // folder part comes back as a full path while the file part is just the last name. A
            // path FileInfo rejects, such as an empty string, lands in the catch and leaves
            // fileName as the raw input.
            try {
                if (path != null) {
                    var fi = new FileInfo(path);
                    dirName = fi.DirectoryName;
                    fileName = fi.Name;
                }
                else {
                    dirName = emptyValue;
                    // Null input gives emptyValue for the folder and null for the file.
                    fileName = path;
                }
            }
            catch {
                dirName = emptyValue;
                fileName = path;
            }
        }

        /// <summary>
        /// パスをフォルダ名とファイル名に分割する
        /// </summary>
        /// <param name="path"></param>
        /// <param name="emptyValue"></param>
        public static Tuple<string, string> SplitDirAndFile(string path, string emptyValue = null) {
            // Same results as the out-parameter overload, packed as (folder, file name);
            // GetFileName and GetDirName each read one item.
            try {
                if (path != null) {
                    var fi = new FileInfo(path);
                    return new Tuple<string, string>(fi.DirectoryName, fi.Name);
                }
                else {
                    return new Tuple<string, string>(emptyValue, path);
                }
            }
            catch {
                return new Tuple<string, string>(emptyValue, path);
            }
        }

        /// <summary>
        /// ファイル名を拡張子とファイル名の本体に分割する
        /// </summary>
        /// <param name="fileName"></param>
        public static Tuple<string, string> SplitFileBodyAndExtension(string fileName) {
            // The extension includes its dot and comes only from the last segment:
            // "data\report.tar.gz" gives ("data\report.tar", ".gz"). The body is cut from the
            // original text, so a folder part stays in it, and a name without a dot gives the
            // whole name and "".
            try {
                if (fileName != null) {
                    var fiFile = new FileInfo(fileName);
                    string ext = fiFile.Extension;
                    string body = Left(fileName, fileName.Length - ext.Length);
                    return new Tuple<string, string>(body, ext);
                }
                else {
                    return new Tuple<string, string>(fileName, null);
                }
            }
            catch {
                return new Tuple<string, string>(fileName, null);
            }
        }

        /// <summary>
        /// ファイル名だけを取り出す
        /// </summary>
        /// <param name="path"></param>
        public static string GetFileName(string path) {
            // The split goes through FileInfo, so null gives null and a rejected path returns the
            // input unchanged.
            return SplitDirAndFile(path).Item2;
        }

        /// <summary>
        /// フォルダ名だけを取り出す
        /// </summary>
        /// <param name="path"></param>
        public static string GetDirName(string path) {
            // Relative input comes back as an absolute folder resolved against the current
            // directory. Null or a rejected path gives null, since no emptyValue is passed.
            return SplitDirAndFile(path).Item1;
        }

        /// <summary>
        /// null/空白判定
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool IsNullOrWhiteSpace(object obj) {
            // Works on any object through its ToString text, so a value whose text is only spaces
            // counts as white space, and a ToString that throws counts as null.
            return string.IsNullOrWhiteSpace(SafeToString(obj));
        }

        /// <summary>
        /// null/空判定
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool IsNullOrEmpty(object obj) {
            // A boxed number is never empty, since its text holds at least one digit.
            return string.IsNullOrEmpty(SafeToString(obj));
        }

        /// <summary>
        /// nullならEmptyに変換して返す
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string NullToEmpty(string input) {
            if (input == null) {
                return "";
            }
            return input;
        }

        /// <summary>
        /// ファイルを消す
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool SafeDeleteFile(string fileName) {
            // File.Delete does not throw for an absent file, so a missing file still returns true.
            // False means the delete threw, for example for an invalid path, a missing folder or a
            // locked file.
            try {
                File.Delete(fileName);
                return true;
            }
            catch {
                return false;
            }
        }

        /// <summary>
        /// strの中にexam中のどれかが含まれているかを判定する
        /// </summary>
        /// <param name="str"></param>
        /// <param name="exam"></param>
        /// <returns></returns>
        public static bool ContainsAny(string str, params string[] exam) {
            // Null text or a null array give false, and null entries are skipped. An empty-string
            // entry matches any non-null text, because every string contains "". Matching is
            // ordinal and case-sensitive.
            return str != null && exam != null && Array.Exists(exam, x => {
                return str != null && x != null && str.Contains(x);
            });
        }

        /// <summary>
        /// strの中にexam中のどれかが含まれているかを判定する
        /// </summary>
        /// <param name="str"></param>
        /// <param name="exam"></param>
        /// <returns></returns>
        public static bool ContainsAny(string str, params char[] exam) {
            // This overload does not check exam: a null char array makes Array.Exists throw
            // ArgumentNullException, while null text just gives false.
            return Array.Exists(exam, x => {
                return str != null && str.Contains(x);
            });
        }

        /// <summary>
        /// strの中にexam中のどれかが含まれているかを判定する
        /// </summary>
        /// <param name="str"></param>
        /// <param name="exam"></param>
        /// <returns></returns>
        public static bool ContainsAny(string str, IEnumerable<char> exam) {
            // Same test as the char-array overload, but a null sequence returns false.
            if (exam != null && str != null) {
                foreach (char x in exam) {
                    if (str.Contains(x)) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 時刻がmin～maxに入っているか調べる。TimeSpanで表現できる範囲でしか実用的には意味がない
        /// min～maxを24時間越える場合(min>maxの場合)は、exam<=maxまたはmin<=examの場合Trueを返す
        /// </summary>
        /// <param name="exam"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static bool TimeBetween(TimeSpan exam, TimeSpan min, TimeSpan max) {
            // When min <= max this is a plain inclusive range, such as 09:00 to 17:00.
            if (min <= max) {
                return min <= exam && exam <= max;
            }
            else {
                // With min > max the range wraps past midnight. Since max < min here, the first
                // clause reduces to exam <= max and the second to exam >= min. Example with min
                // 22:00 and max 02:00: 23:30 and 01:00 are true, 12:00 is false, and both ends are
                // included.
                return (exam <= min && exam <= max) || (min <= exam && max <= exam);
            }
        }

        /// <summary>
        /// DateTimeをTimeSpanに変換する
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static TimeSpan ConvertDateTimeToTimeSpan(DateTime dt) {
            // Only hours, minutes and whole seconds are kept; the date and any fraction of a
            // second are dropped, so 23:59:59.900 becomes 23:59:59.
            return new TimeSpan(dt.Hour, dt.Minute, dt.Second);
        }

        /// <summary>
        /// valueの範囲をminからmaxまでに制限する
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="exam"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static T FixValueRange<T>(T exam, T min, T max) where T : IComparable {
            // Example: FixValueRange(15, 0, 10) gives 10 and FixValueRange(-3, 0, 10) gives 0. The
            // min check runs first, so if min exceeds max any value below min returns min. A null
            // exam throws when CompareTo is called.
            if (exam.CompareTo(min) < 0) //min未満の時
            {
                return min;
            }
            else if (max.CompareTo(exam) < 0) //maxより大きい時
            {
                return max;
            }
            else {
                return exam;
            }
        }

        /// <summary>
        /// 最初にNullでも空でもない文字列を返す
        /// </summary>
        /// <param name="strList"></param>
        /// <returns></returns>
        public static string Coalesce(params string[] strList) {
            // Unlike the generic overload, empty strings are skipped too: Coalesce(null, "", "x")
            // gives "x". White space counts as a value, and if nothing qualifies the result is
            // null.
            if (strList != null) {
                foreach (var str in strList) {
                    if (!string.IsNullOrEmpty(str)) {
                        return str;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 最初にNullでない値を返す
        /// </summary>
        /// <param name="objList"></param>
        /// <returns></returns>
        public static T Coalesce<T>(params T[] objList) {
            // For a non-nullable value type no element is ever null, so the first element is
            // returned; an empty or null list gives default(T), such as 0 for int.
            if (objList != null) {
                foreach (var obj in objList) {
                    if (obj != null) {
                        return obj;
                    }
                }
            }
            return default(T);
        }

        /// <summary>
        /// 最初にNullでない値を返す
        /// </summary>
        /// <param name="objList"></param>
        /// <returns></returns>
        public static object Coalesce(params object[] objList) {
            // Returns the first non-null argument, or null when every argument is null or none is
            // given.
            if (objList != null) {
                foreach (var obj in objList) {
                    if (obj != null) {
                        return obj;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Arrayを各要素に対し、ToStringを実行した値の配列に変換する
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string[] ArrayToStringArray(Array input) {
            // GetValue with one index works only on one-dimensional arrays, so a two-dimensional
            // array throws, and input must not be null. Null elements stay null in the result,
            // because SafeToString returns its null default.
            string[] ret = new string[input.Length];
            for (int i = 0; i < input.Length; i++) {
                ret[i] = CommonUtils.SafeToString(input.GetValue(i));
            }
            return ret;
        }

        /// <summary>
        /// Arrayを各要素に対し、ToStringを実行した値の配列に変換する
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string[] ArrayToStringArray(object input) { 
            // A non-array becomes a one-element array: 5 gives { "5" } and null gives { null }. A
            // List<int> is not an Array, so it becomes one entry holding the list's own ToString
            // text, not its elements.
            if (input is Array) {
                return ArrayToStringArray(input as Array);
            }
            else {
                return new string[] { CommonUtils.SafeToString(input) };
            }
        }

        /// <summary>
        /// 引数がArrayかジェネリックリストならobject[]に変換して返す
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static object[] ObjectToObjectArray(object obj) {
            // Uses the flattening rules of ObjectToObjectList, so a string or a single value gives
            // a one-element array and null gives null.
            List<object> temp = ObjectToObjectList(obj);
            if (temp != null) {
                return temp.ToArray();
            }
            return null;
        }

        /// <summary>
        /// 要素数を数える
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static int CountAsObjectArray(object obj) {
            // Null counts as 0, a string or other single value as 1, and an enumerable as its
            // element count, so "abc" counts as 1, not 3.
            List<object> temp = ObjectToObjectList(obj);
            if (temp == null) {
                return 0;
            }
            return temp.Count;
        }

        /// <summary>
        /// 配列から最初の要素を抜き出す
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T Fst<T>(object obj) {
            // A null first element or empty input gives default(T). Otherwise the cast must match
            // the element's runtime type, so Fst<long>(new object[] { 1 }) throws because the
            // element is a boxed int.
            object val = Fst(obj);
            if (val != null) {
                return (T)val;
            }
            return default(T);
        }

        /// <summary>
        /// 配列から最初の要素を抜き出す
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static object Fst(object obj) {
            // Fst("abc") returns "abc" itself, since strings are not split into characters.
            object[] temp = ObjectToObjectArray(obj);
            if (temp != null && temp.Length > 0) {
                return temp[0];
            }
            return null;
        }


        /// <summary>
        /// 配列から二番目の要素を抜き出す
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T Snd<T>(object obj) {
            // Same casting rules as Fst<T>, applied to the second element.
            object val = Snd(obj);
            if (val != null) {
                return (T)val;
            }
            return default(T);
        }

        /// <summary>
        /// 配列から二番目の要素を抜き出す
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static object Snd(object obj) {
            object[] temp = ObjectToObjectArray(obj);
            // Needs at least two elements; a single value or a one-element list gives null.
            if (temp != null && temp.Length > 1) {
                return temp[1];
            }
            return null;
        }
        #endregion//文字列判定・抽出・整形

        #region 数値判定
        /// <summary>
        /// 型が数値か調べる(nullならFalse)
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool IsNumberType(object obj) {
            // A boxed int? is stored as a plain int or as null, so nullable and non-nullable
            // numbers are detected alike, and null gives false.
            if (obj == null) {
                return false;
            }
            return IsNumberType(obj.GetType());
        }

        /// <summary>
        /// 型が数値か調べる(nullならFalse)
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsNumberType(Type type) {
            if (type == null) {
                return false;
            }
            // Exact type match against the eleven listed built-in numeric types; char, bool, enums
            // and typeof(int?) are not numeric here.
            return In(type,
                typeof(byte), typeof(sbyte),
                typeof(Int16), typeof(Int32), typeof(Int64), typeof(UInt64),
                typeof(UInt16), typeof(UInt32),
                typeof(float), typeof(double), typeof(decimal)
            );
        }

        /// <summary>
        /// リストの内容をリストAの順番の通りにリストBが存在しているか＝並びが同じかを調べる
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list1"></param>
        /// <param name="list2"></param>
        /// <returns></returns>
        public static bool ListEquals<T>(List<T> list1, List<T> list2) {
            // Two null lists are equal and one null list is not. After the count check, elements
            // are compared pairwise with Equals, so order matters: [1, 2] and [2, 1] differ. A
            // null element in list1 throws.
            if (list1 == null && list2 == null) {
                return true;
            }
            if ((list1 == null && list2 != null)
                || (list1 != null && list2 == null)) {
                return false;
            }

            if (list1.Count != list2.Count) {
                return false;
            }

            for (int i = 0; i < list1.Count; i++) {
                if (!list1[i].Equals(list2[i])) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// フォルダ名からディレクトリ名を取り出す
        /// </summary>
        /// <param name="fullPath"></param>
        /// <returns></returns>
        public static string GetDirFromFullPath(string fullPath) {
            try {
                // Same as GetDirName except that any failure, null input included, gives null;
                // relative paths are resolved against the current directory.
                var fi = new FileInfo(fullPath);
                return fi.DirectoryName;
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// オブジェクトの配列から指定した位置以降から最後までの配列を返す
        /// </summary>
        /// <param name="objArray"></param>
        /// <param name="startPos"></param>
        /// <returns></returns>
        public static object[] SubArray(object[] objArray, int startPos) {
            // Returns null, not an empty array, when startPos is at or past the end. A negative
            // startPos is not checked and makes Array.Copy throw. Example: five elements from 2
            // gives elements 2, 3 and 4.
            if (objArray == null) {
                return null;
            }
            if (objArray.Length <= startPos) {
                return null;
            }
            object[] ret = new object[objArray.Length - startPos];
            Array.Copy(objArray, startPos, ret, 0, ret.Length);
            return ret;
        }

        /// <summary>
        /// オブジェクトの配列から指定した位置から指定した長さだけの配列を返す
        /// </summary>
        /// <param name="objArray"></param>
        /// <param name="startPos"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static object[] SubArray(object[] objArray, int startPos, int length) {
            if (objArray == null) {
                return null;
            }
            // A length reaching past the end is shortened: with five elements, startPos 3 and
            // length 4, the length becomes 2 and the result holds elements 3 and 4.
            if (objArray.Length < startPos + length) {
                length = objArray.Length - startPos;
            }
            // A length of zero or less gives null, including one the clamp produced because
            // startPos was at or past the end.
            if (length <= 0) {
                return null;
            }

            object[] ret = new object[length];
            Array.Copy(objArray, startPos, ret, 0, length);
            return ret;
        }

        /// <summary>
        /// ファイルを作成する(作成日時だけは取れない)
        /// </summary>
        /// <param name="fileName"></param>
        public static void Touch(string fileName) {
            // An existing file is left alone, so its timestamps are not updated; only a missing
            // file is created, as an empty file. The folder must already exist, or File.Create
            // throws.
            if (!File.Exists(fileName)) {
                using (var fs = File.Create(fileName)) {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// ファイルの拡張子を変更して返す
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="extension"></param>
        /// <returns></returns>
        public static string ChangeExtension(string fileName, string extension) {
            // extension is appended as given, so it must carry its own dot: ("a/b.log", ".txt")
            // gives "a/b.txt".
            if (fileName == null) {
                return fileName;
            }

            // The last dot only counts if it comes after the last slash and backslash, so a dot in
            // a folder name is ignored: ("v1.2\readme", ".txt") gives "v1.2\readme.txt". A name
            // starting with its only dot, such as ".config", is replaced entirely by the new
            // extension.
            int index0 = fileName.LastIndexOf(".");
            int index1 = fileName.LastIndexOf("/");
            int index2 = fileName.LastIndexOf("\\");

            if (index1 < index0 && index2 < index0) {
                return SafeSubstring(fileName, 0, index0) + extension;
            }
            else {
                return fileName + extension;
            }
        }

        /// <summary>
        /// UIntPtrをIntPtrに変換する
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static IntPtr UIntPtrToIntPtr(UIntPtr input) {
            // Goes through 64-bit integers so the bit pattern is kept: in an unchecked context a
            // UIntPtr with every bit set becomes IntPtr -1.
            return (IntPtr)(Int64)(UInt64)input;
        }

        /// <summary>
        /// IntPtrをUIntPtrに変換する
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static UIntPtr IntPtrToUIntPtr(IntPtr input) {
            // The reverse reinterpretation: IntPtr -1 becomes a UIntPtr with every bit set.
            return (UIntPtr)(UInt64)(Int64)input;
        }

        /// <summary>
        /// Dictionalyならキーの大文字と小文字を無視してValueを返す
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="U"></typeparam>
        /// <param name="dict"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static U GetValueIgnoreCase<T, U>(Dictionary<T, U> dict, T key) {
            // An exact key match wins first. dict and key must not be null, since ContainsKey
            // throws on a null key.
            if (dict.ContainsKey(key)) {
                return dict[key];
            }
            // Otherwise every entry is scanned in enumeration order and the first match is
            // returned, so with keys "Name" and "NAME" the result depends on dictionary order. A
            // missing key gives default(U).
            foreach (var t in dict) {
                if (t.Key is string) {
                    // key as string is null when key is not a string, so such a key never matches
                    // a non-null string key here.
                    if (EqualsWithoutCase(t.Key as string, key as string)) {
                        return t.Value;
                    }
                }
                else {
                    if (t.Key.Equals(key)) {
                        return t.Value;
                    }
                }
            }
            return default(U);
        }

        /// <summary>
        /// 大文字と小文字を無視して比較する
        /// </summary>
        /// <param name="a1"></param>
        /// <param name="a2"></param>
        /// <returns></returns>
        public static bool EqualsWithoutCase(string a1, string a2) {
            // Both sides are upper-cased with the current culture; two nulls are equal, while null
            // and "" are not.
            return a1?.ToUpper() == a2?.ToUpper();
        }

        /// <summary>
        /// 2つのコレクション間で内部結合をとる
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection1"></param>
        /// <param name="collection2"></param>
        /// <returns></returns>
        public static List<T> InnerJoin<T>(ICollection<T> collection1, ICollection<T> collection2) {
            // The order and duplicates of collection1 are kept and collection2 only filters: [1,
            // 2, 2, 3] with [3, 2] gives [2, 2, 3]. A null on either side gives an empty list,
            // never null.
            var result = new List<T>();
            if (collection1 != null && collection2 != null) {
                result = collection1.Where(x => collection2.Contains(x)).ToList();
            }
            return result;
        }

        /// <summary>
        /// 文字列を置き換える。nullが入っていたらnullを返す
        /// </summary>
        /// <param name="data"></param>
        /// <param name="prevValue"></param>
        /// <param name="newValue"></param>
        /// <returns></returns>
        public static string SafeReplace(string data, string prevValue, string newValue) {
            string ret;
            // Any of the three being null gives null. prevValue must not be empty, since
            // String.Replace rejects an empty old value with ArgumentException. Every occurrence
            // is replaced, matching ordinally.
            if (All(x => x != null, data, prevValue, newValue)) {
                ret = data.Replace(prevValue, newValue);
            }
            else {
                ret = null;
            }
            return ret;
        }

        /// <summary>
        /// 文字列を置き換える。nullが入っていたらnullを返す
        /// </summary>
        /// <param name="data"></param>
        /// <param name="prevValue"></param>
        /// <param name="newValue"></param>
        /// <returns></returns>
        public static string SafeReplace(string data, char prevValue, char newValue) {
            string ret;
            // Only data needs a null check, since chars cannot be null; every occurrence of
            // prevValue is replaced.
            if (data != null) {
                ret = data.Replace(prevValue, newValue);
            }
            else {
                ret = null;
            }
            return ret;
        }

        /// <summary>
        /// C#の配列から.NETの配列に変換する
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="jagArray"></param>
        /// <returns></returns>
        public static T[,] JaggedArrayToSquaredArray<T>(IEnumerable<IEnumerable<T>> jagArray) {
            // A null or empty outer sequence gives null rather than an empty array.
            if (jagArray == null) {
                return null;
            }
            int xSize = jagArray.Count();
            if (xSize == 0) {
                return null;
            }
            // The inner length comes from the first row only; a shorter later row makes ElementAt
            // throw ArgumentOutOfRangeException, and a longer one is cut.
            int ySize = jagArray.ElementAt(0).Count();
            // The result is transposed, with the outer index becoming the second dimension.
            // Example: rows {1,2,3} and {4,5,6} give a [3,2] array with ret[0,0] = 1, ret[1,0] = 2
            // and ret[0,1] = 4.
            T[,] ret = new T[ySize, xSize];
            for (int x = 0; x < xSize; x++) {
                for (int y = 0; y < ySize; y++) {
                    // ElementAt on a lazy sequence walks from the start on each call, so the cost
                    // grows with position; arrays and lists are indexed directly.
                    ret[y, x] = jagArray.ElementAt(x).ElementAt(y);
                }
            }
            return ret;
        }

        /// <summary>
        /// 値を見て特定の値なら別の値に変換する
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="input"></param>
        /// <param name="convertList"></param>
        /// <returns></returns>
        public static T ConvertValues<T>(T input, params Tuple<T, T>[] convertList) {
            // Every pair is tested against the original input and the loop stops at the first
            // match, so mappings do not chain: input 0 with pairs (0, -1) and (-1, 5) gives -1,
            // not 5. A pair whose Item1 is null maps null input. With no match the input is
            // returned.
            var ret = input;
            if (CommonUtils.IsListNullOrEmpty(convertList) == false) {
                foreach (var conv in convertList) {
                    if (conv.Item1 == null && input == null || conv.Item1 != null && conv.Item1.Equals(input)) {
                        ret = conv.Item2;
                        break;
                    }
                }
            }
            return ret;
        }
        #endregion//数値判定



        #region Hexに関するメソッド
        /// <summary>
        /// Matches only a whole string made of the prefix 0x, &amp;H or &amp;h, at least one hex
        /// digit, then an optional single dot and more digits, such as "0x1F", "&amp;HFF" or
        /// "0x1.8". An upper-case "0X", a sign, inner spaces or bare "1F" do not match, so the
        /// converters parse those as decimal text.
        /// </summary>
        static private Regex m_hexPatternRegex = new Regex("^((0x|&H|&h)[0-9a-fA-F]+[.]?[0-9a-fA-F]*)$");
        //順番に検査される
        static private Tuple<string, Func<string, bool>>[] m_hexPatterns = new[] {
            new Tuple<string,Func<string,bool>>("0x{0}",x=>x?.StartsWith("0x")==true),
            new Tuple<string,Func<string,bool>>("&H{0}",x=>x?.StartsWith("&H")==true),
            new Tuple<string,Func<string,bool>>("&h{0}",x=>x?.StartsWith("&h")==true),
        };

        /// <summary>
        /// Hexのキーワードを含んでいるかを調べる
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool ContainsHexKeyword(string input) {
            // Nothing is trimmed here; the converters call SafeTrim first, because the anchored
            // pattern rejects surrounding white space.
            if (CommonUtils.IsNullOrWhiteSpace(input)) {
                return false;
            }
            return m_hexPatternRegex.IsMatch(input);
        }

        /// <summary>
        /// Hexからフォーマットを取得する
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string GetHexFormat(string input) {
            // Returns the format for the prefix, with {0} standing for the digits, for example
            // "&H{0}" for "&HFF"; input that is not prefixed hex gives "". The regex check ensures
            // one of the table's prefixes is present, and the table order decides which one is
            // reported.
            string value = "";
            if (CommonUtils.IsNullOrWhiteSpace(input) == false && m_hexPatternRegex.IsMatch(input)) {
                foreach (var tp in m_hexPatterns) {
                    if (tp.Item2.Invoke(input)) {
                        value = tp.Item1;
                        break;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// 16進数表記の接頭辞だけを取り除く
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private static string RemoveHexKeyword(string input) {
            string ret = input;
            // GetHexFormat returns "" unless the whole string matches the hex pattern, so only
            // well-formed prefixed input is stripped.
            if (CommonUtils.IsNullOrWhiteSpace(GetHexFormat(input)) == false) {
                // Every "0x", "&", "H" and "h" is removed, but none of them is a hex digit, so for
                // input that passed the pattern only the prefix is lost: "&H1F" becomes "1F".
                ret = input.Replace("0x", "").Replace("&", "").Replace("H", "").Replace("h", "");
            }
            return ret;
        }

        /// <summary>
        /// 16進数をsbyteに変換する。他の型で使うには基数を変換する
        /// </summary>
        /// <param name="hex">16進数（例：0x10D530EF）</param>
        /// <param name="defaultValue">エラーが出た時などに返すデフォルト値</param>
        /// <returns></returns>
        public static sbyte HexToSByte(string hex, sbyte defaultValue = 0) {
            // Unprefixed input is returned unchanged by RemoveHexKeyword, so every HexToX method
            // also reads bare digits as hex: "10" gives 16. Signed types read the digits as two's
            // complement, so "0xFF" gives -1 here. Too many digits, such as "0x100", or null give
            // defaultValue.
            hex = RemoveHexKeyword(hex);

            sbyte ret;
            if (sbyte.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ret)) {
                return ret;
            }
            return defaultValue;
        }

        /// <summary>
        /// 16進数をByteに変換する。他の型で使うには基数を変換する
        /// </summary>
        /// <param name="hex">16進数（例：0x10D530EF）</param>
        /// <param name="defaultValue">エラーが出た時などに返すデフォルト値</param>
        /// <returns></returns>
        public static byte HexToByte(string hex, byte defaultValue = 0) {
            // "0xFF" gives 255; "0x1FF" does not fit and returns defaultValue.
            hex = RemoveHexKeyword(hex);

            byte ret;
            if (byte.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ret)) {
                return ret;
            }
            return defaultValue;
        }

        /// <summary>
        /// 16進数をshortに変換する。他の型で使うには基数を変換する
        /// </summary>
        /// <param name="hex">16進数（例：0x10D530EF）</param>
        /// <param name="defaultValue">エラーが出た時などに返すデフォルト値</param>
        /// <returns></returns>
        public static short HexToShort(string hex, short defaultValue = 0) {
            // "0x7FFF" gives 32767 and "0x8000" gives -32768.
            hex = RemoveHexKeyword(hex);

            short ret;
            if (short.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ret)) {
                return ret;
            }
            return defaultValue;
        }

        /// <summary>
        /// 16進数をushortに変換する。他の型で使うには基数を変換する
        /// </summary>
        /// <param name="hex">16進数（例：0x10D530EF）</param>
        /// <param name="defaultValue">エラーが出た時などに返すデフォルト値</param>
        /// <returns></returns>
        public static ushort HexToUShort(string hex, ushort defaultValue = 0) {
            // "0xFFFF" gives 65535, the full unsigned range.
            hex = RemoveHexKeyword(hex);

            ushort ret;
            if (ushort.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ret)) {
                return ret;
            }
            return defaultValue;
        }

        /// <summary>
        /// 16進数をintに変換する。他の型で使うには基数を変換する
        /// </summary>
        /// <param name="hex">16進数（例：0x10D530EF）</param>
        /// <param name="defaultValue">エラーが出た時などに返すデフォルト値</param>
        /// <returns></returns>
        public static int HexToInt(string hex, int defaultValue = 0) {
            // "0x7FFFFFFF" gives 2147483647 and "0xFFFFFFFF" gives -1.
            hex = RemoveHexKeyword(hex);

            int ret;
            if (int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ret)) {
                return ret;
            }
            return defaultValue;
        }

        /// <summary>
        /// 16進数をint?に変換する。変換できなければnullを返す
        /// </summary>
        /// <param name="hex">16進数（例：0x10D530EF）</param>
        /// <returns></returns>
        public static int? HexToIntQ(string hex) {
            // Same parse as HexToInt, but failure, including a value too large for 32 bits, is
            // reported as null, which SafeToIntQ passes on.
            hex = RemoveHexKeyword(hex);

            int ret;
            if (int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ret)) {
                return ret;
            }
            return null;
        }

        /// <summary>
        /// 16進数をuintに変換する。他の型で使うには基数を変換する
        /// </summary>
        /// <param name="hex">16進数（例：0x10D530EF）</param>
        /// <param name="defaultValue">エラーが出た時などに返すデフォルト値</param>
        /// <returns></returns>
        public static uint HexToUInt(string hex, uint defaultValue = 0) {
            // All 32 bits are read as unsigned: "0xFFFFFFFF" gives 4294967295.
            hex = RemoveHexKeyword(hex);

            uint ret;
            if (uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ret)) {
                return ret;
            }
            return defaultValue;
        }

        /// <summary>
        /// 16進数をint64に変換する。他の型で使うには基数を変換する
        /// </summary>
        /// <param name="hex">16進数（例：0x10D530EF）</param>
        /// <param name="defaultValue">エラーが出た時などに返すデフォルト値</param>
        /// <returns></returns>
        public static Int64 HexToInt64(string hex, Int64 defaultValue = 0) {
            // The floating-point converters call this for both the whole and the fraction part. An
            // empty part, such as the text after a trailing dot, fails TryParse and yields 0.
            hex = RemoveHexKeyword(hex);

            Int64 ret;
            if (Int64.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ret)) {
                return ret;
            }
            return defaultValue;
        }

        /// <summary>
        /// 16進数をuint64に変換する。他の型で使うには基数を変換する
        /// </summary>
        /// <param name="hex">16進数（例：0x10D530EF）</param>
        /// <param name="defaultValue">エラーが出た時などに返すデフォルト値</param>
        /// <returns></returns>
        public static UInt64 HexToUInt64(string hex, UInt64 defaultValue = 0) {
            // "0xFFFFFFFFFFFFFFFF" gives 18446744073709551615.
            hex = RemoveHexKeyword(hex);

            UInt64 ret;
            if (UInt64.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ret)) {
                return ret;
            }
            return defaultValue;
        }

        /// <summary>
        /// 16進数をfloatに変換する。他の型で使うには基数を変換する
        /// </summary>
        /// <param name="hex">16進数（例：0x10D530EF）</param>
        /// <param name="defaultValue">エラーが出た時などに返すデフォルト値</param>
        /// <returns></returns>
        public static float HexToFloat(string hex, float defaultValue = 0) {
            // hex must not be null, since Split runs on it. The result is the whole part plus a
            // fraction: "0x1.8" splits into "1" and "8", giving 1 + 8 / 16 = 1.5, and "0xA.04"
            // gives 10 + 4 / 256 = 10.015625.
            hex = RemoveHexKeyword(hex);

            float ret;
            var hexArray = hex.Split('.');
            // The whole part is read as a two's complement Int64, so sixteen F digits read as -1,
            // and a part that fails to parse counts as 0.
            var num = HexToInt64(hexArray[0]);
            ret = num;
            if (hexArray.Length > 1) {
                // Dividing by 16 to the power of the digit count scales the fraction: "80" gives
                // 128 / 256 = 0.5, the same as "8".
                var buff = (float)(HexToInt64(hexArray[1]) / Math.Pow(16, hexArray[1].Length));
                ret += buff;
            }
            return ret;
        }

        /// <summary>
        /// 16進数をdoubleに変換する。他の型で使うには基数を変換する
        /// </summary>
        /// <param name="hex">16進数（例：0x10D530EF）</param>
        /// <param name="defaultValue">エラーが出た時などに返すデフォルト値</param>
        /// <returns></returns>
        public static double HexToDouble(string hex, double defaultValue = 0) {
            // Same split as HexToFloat but kept in double throughout, so "0x0.1" gives exactly
            // 0.0625.
            hex = RemoveHexKeyword(hex);

            double ret;
            var hexArray = hex.Split('.');
            var num = HexToInt64(hexArray[0]);
            ret = num;
            if (hexArray.Length > 1) {
                var buff = HexToInt64(hexArray[1]) / Math.Pow(16, hexArray[1].Length);
                ret += buff;
            }
            return ret;
        }

        /// <summary>
        /// 16進数をdecimalに変換する。他の型で使うには基数を変換する
        /// </summary>
        /// <param name="hex">16進数（例：0x10D530EF）</param>
        /// <param name="defaultValue">エラーが出た時などに返すデフォルト値</param>
        /// <returns></returns>
        public static decimal HexToDecimal(string hex, decimal defaultValue = 0) {
            hex = RemoveHexKeyword(hex);

            decimal ret;
            var hexArray = hex.Split('.');
            var num = HexToInt64(hexArray[0]);
            ret = num;
            if (hexArray.Length > 1) {
                // The fraction is computed in double and then converted to decimal, so it carries
                // double precision; the whole part is exact.
                var buff = (decimal)(HexToInt64(hexArray[1]) / Math.Pow(16, hexArray[1].Length));
                ret += buff;
            }
            return ret;
        }

        /// <summary>
        /// sbyteを16進数に変換する
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string SByteToHex(sbyte data) {
            // Format "X" writes negative values as two's complement and adds no prefix or padding:
            // -1 gives "FF", 10 gives "A".
            return data.ToString("X");
        }

        /// <summary>
        /// byteを16進数に変換する
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string ByteToHex(byte data) {
            // No padding is added: 5 gives "5", not "05".
            return data.ToString("X");
        }

        /// <summary>
        /// shortを16進数に変換する
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string ShortToHex(short data) {
            // -1 gives "FFFF".
            return data.ToString("X");
        }

        /// <summary>
        /// ushortを16進数に変換する
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string UShortToHex(ushort data) {
            return data.ToString("X");
        }

        /// <summary>
        /// intを16進数に変換する
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string IntToHex(int data) {
            // -1 gives "FFFFFFFF". The output has no 0x prefix, so SafeConvertStringToInt would
            // read "10" back as decimal ten, while HexToInt reads it directly as sixteen.
            return data.ToString("X");
        }

        /// <summary>
        /// uintを16進数に変換する
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string UIntToHex(uint data) {
            return data.ToString("X");
        }

        /// <summary>
        /// int64を16進数に変換する
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string Int64ToHex(Int64 data) {
            return data.ToString("X");
        }

        /// <summary>
        /// uint64を16進数に変換する
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string UInt64ToHex(UInt64 data) {
            // ulong.MaxValue gives sixteen F characters.
            return data.ToString("X");
        }

        /// <summary>
        /// floatを16進数に変換する
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string FloatToHex(float data) {
            // Works on the decimal text of the value: each pass takes the part before '.', writes
            // it in hex, and multiplies the remaining fraction by 16 for the next pass. Example
            // 10.5: "A", then 0.5 * 16 = 8 gives "8", then nothing is left, so the result is
            // "A.8".
            try {
                var ret = new StringBuilder();
                int i = 0;
                var isNeg = data < 0;
                do {
                    // Splitting on '.' expects the current culture to write '.' as the decimal
                    // separator. Text in exponent form, which very large or very small values
                    // produce, makes long.Parse throw, and the catch returns an empty string.
                    var temp = data.ToString().Split('.');
                    long num = long.Parse(temp[0]);
                    if (num < 0) {
                        --num;
                    }
                    else if (isNeg) {
                        num = (15 - num);
                    }

                    // The point is written only before the second digit, so the first pass yields
                    // the whole integer part and each later pass one fraction digit.
                    if (i == 1) {
                        ret.Append(".");
                    }

                    ret.Append(num.ToString("X"));
                    if (temp.Length > 1) {
                        data = float.Parse("0." + temp[1]);
                        data *= 16;
                    }
                    else {
                        data = 0;
                    }
                    // At most ten passes run, one for the integer part and up to nine fraction
                    // digits, so a fraction that never reaches zero is cut off instead of looping
                    // forever.
                    ++i;
                } while (data > 0 && i < 10);
                return ret.ToString();
            }
            catch {
                // Any parse failure inside the loop gives an empty string rather than an
                // exception.
                return "";
            }
        }

        /// <summary>
        /// Doubleを16進数に変換する
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string DoubleToHex(double data) {
            // Same digit loop as FloatToHex on double text; the ten-pass limit and the '.'
            // separator rule apply the same way.
            try {
                var ret = new StringBuilder();
                int i = 0;
                var isNeg = data < 0;
                do {
                    var temp = data.ToString().Split('.');
                    long num = long.Parse(temp[0]);
                    if (num < 0) {
                        --num;
                    }
                    else if (isNeg) {
                        num = (15 - num);
                    }

                    if (i == 1) {
                        ret.Append(".");
                    }

                    ret.Append(num.ToString("X"));
                    if (temp.Length > 1) {
                        data = double.Parse("0." + temp[1]);
                        data *= 16;
                    }
                    else {
                        data = 0;
                    }
                    ++i;
                } while (data > 0 && i < 10);
                return ret.ToString();
            }
            catch {
                return "";
            }
        }

        /// <summary>
        /// decimalを16進数に変換する
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string DecimalToHex(decimal data) {
            // Same loop on decimal text, which never uses exponent form; a whole part beyond the
            // long range still makes long.Parse throw and gives an empty string.
            try {
                var ret = new StringBuilder();
                int i = 0;
                var isNeg = data < 0;
                do {
                    var temp = data.ToString().Split('.');
                    long num = long.Parse(temp[0]);
                    if (num < 0) {
                        --num;
                    }
                    else if (isNeg) {
                        num = (15 - num);
                    }

                    if (i == 1) {
                        ret.Append(".");
                    }

                    ret.Append(num.ToString("X"));
                    if (temp.Length > 1) {
                        data = decimal.Parse("0." + temp[1]);
                        data *= 16;
                    }
                    else {
                        data = 0;
                    }
                    ++i;
                } while (data > 0 && i < 10);
                return ret.ToString();
            }
            catch {
                return "";
            }
        }

        // 文字列の16進数表記→10進数表記の文字列変換

        /// <summary>
        /// sbyteの文字列表現に変換する
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string HexToSByteString(string data) {
            // Gives the decimal text of the parsed value: "0xFF" becomes "-1". A failure shows as
            // "0", since the default of 0 is used.
            return HexToSByte(data).ToString();
        }

        /// <summary>
        /// byteの文字列表現に変換する
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string HexToByteString(string data) {
            // "0xFF" becomes "255".
            return HexToByte(data).ToString();
        }

        /// <summary>
        /// shortの文字列表現に変換する
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string HexToShortString(string data) {
            return HexToShort(data).ToString();
        }

        /// <summary>
        /// ushortの文字列表現に変換する
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string HexToUShortString(string data) {
            return HexToUShort(data).ToString();
        }

        /// <summary>
        /// intの文字列表現に変換する
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string HexToIntString(string data) {
            // A failed parse and a real zero both come back as "0", so the text cannot tell them
            // apart.
            return HexToInt(data).ToString();
        }

        /// <summary>
        /// uintの文字列表現に変換する
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string HexToUIntString(string data) {
            return HexToUInt(data).ToString();
        }

        /// <summary>
        /// int64の文字列表現に変換する
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string HexToInt64String(string data) {
            return HexToInt64(data).ToString();
        }

        /// <summary>
        /// uint64の文字列表現に変換する
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string HexToUInt64String(string data) {
            return HexToUInt64(data).ToString();
        }

        /// <summary>
        /// floatの文字列表現に変換する
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string HexToFloatString(string data) {
            // The result follows the current culture, so "0x1.8" can come back as "1.5" or "1,5".
            return HexToFloat(data).ToString();
        }

        /// <summary>
        /// 倍精度浮動小数点である Double を、指定した 16 進文字列と等価の Double 表現に変換します
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string HexToDoubleString(string data) {
            return HexToDouble(data).ToString();
        }

        /// <summary>
        /// decimalの文字列表現に変換する
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string HexToDecimalString(string data) {
            return HexToDecimal(data).ToString();
        }
        #endregion


        /// <summary>
        /// 指定したDLLファイルから指定したインターフェースを継承した型を取得し使用できるようにする
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static List<T> LoadModuleWithInterface<T>(string fileName) {
            // Assembly.LoadFrom loads the file into the process, and a missing or invalid file
            // throws rather than giving an empty list. GetTypes throws ReflectionTypeLoadException
            // if some types in it cannot be loaded.
            var ret = new List<T>();
            if (fileName != null) {
                //アセンブリを取り出す
                var asm = Assembly.LoadFrom(fileName);
                if (asm != null) {
                    //アセンブリ内の型一覧を取得
                    var types = asm.GetTypes();
                    //プラグインインターフェースを実装した型一覧を取得し、プラグインを生成する
                    var temp = types
                        .Where(y => y.GetInterfaces().Contains(typeof(T)))
                        .ToList();//必ずToListを入れる。Linqの遅延実行で起きるバグを回避する為
                    // Each matching type is created by full name through CreateInstance, which
                    // calls a public parameterless constructor, so every match needs one or the
                    // call throws.
                    ret.AddRange(temp.Select(z => (T)asm.CreateInstance(z.FullName)).ToList());//必ずToListを入れる。Linqの遅延実行で起きるバグを回避する為
                }/*asmがnull*/
            }/*fileName==null*/
            return ret;
        }


        /// <summary>
        /// 指定したDLLファイルから指定したクラスを継承した型を取得し使用できるようにする
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static List<T> LoadModuleWithMasterClass<T>(string fileName) where T : class {
            // IsSubclassOf matches classes derived from T at any depth but not T itself, so a T
            // defined in the file is not loaded, and an interface T matches nothing.
            var ret = new List<T>();
            if (fileName != null) {
                //アセンブリを取り出す
                var asm = Assembly.LoadFrom(fileName);
                if (asm != null) {
                    //アセンブリ内の型一覧を取得
                    var types = asm.GetTypes();
                    //指定したクラスを継承した型一覧を取得し、プラグインを生成する
                    var temp = types
                          .Where(y => y.IsSubclassOf(typeof(T)))
                          .ToList();//必ずToListを入れる。Linqの遅延実行で起きるバグを回避する為
                    // As with the interface loader, each matching class needs a public
                    // parameterless constructor for CreateInstance.
                    ret.AddRange(temp.Select(z => (T)asm.CreateInstance(z.FullName)).ToList());//必ずToListを入れる。Linqの遅延実行で起きるバグを回避する為
                }/*asmがnull*/
            }/*fileName==null*/
            return ret;
        }

        /// <summary>
        /// パスからドライブ名を取り出す
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetDriveLetter(string path) {
            // On Windows, "C:\data\a.txt" has the root "C:\", which becomes "C" once the colon and
            // separators are removed. A relative path is made absolute against the current
            // directory first, so it yields the current drive; a UNC root keeps its server and
            // share names with the separators removed.
            var fi = new FileInfo(path);
            string pathRoot = Path.GetPathRoot(fi.FullName);
            string driveLetter = pathRoot.Replace(":", "").Replace("/", "").Replace("\\", "");
            return driveLetter;
        }




        /// <summary>
        /// insertString を baseString の index に挿入する。
        /// baseStringがnullならnullを返す。
        /// indexが文字列の長さより長かったら文字列の後ろに追加する。
        /// indexがマイナス値ならインデックスを0に変更する。
        /// insertStringがnullならbaseStringをそのまま返す。
        /// </summary>
        /// <param name="baseString"></param>
        /// <param name="index"></param>
        /// <param name="insertString"></param>
        /// <returns></returns>
        public static string SafeInsert(string baseString, int index, string insertString) {
            // Example: ("abc", 1, "X") gives "aXbc", an index of 10 gives "abcX" and -3 gives
            // "Xabc".
            if (baseString == null) {
                return null;
            }
            if (insertString == null) {
                return baseString;
            }
            if (index < 0) {
                index = 0;
            }
            string ret;
            if (baseString.Length <= index) {
                ret = baseString + insertString;
            }
            else {
                ret = baseString.Insert(index, insertString);
            }
            return ret;
        }

        /// <summary>
        /// APPIDでの設定ファイル一箇所にまとうめる場合に使うためのIDを生成して返す
        /// </summary>
        public static string CreateID() {
            // The 16 GUID bytes are folded into two 64-bit numbers, eight bytes each, and each
            // number is written as ID_LENGTH base-36 characters, so every ID is 26 characters of
            // 0-9 and A-Z. MoveFileToTemporary and MoveFolderToTemporary use it as a temporary
            // name.
            var guid = Guid.NewGuid();
            var guidByte = guid.ToByteArray();
            var ret = new StringBuilder();

            for (int i = 0; i < guidByte.Length; i += 8) {
                ulong val = 0;
                for (int j = i; j < i + 8 && j < guidByte.Length; ++j) {
                    // Multiplying by 0x100 shifts the earlier bytes up eight bits before the next
                    // byte is added, so the first byte ends up most significant and eight bytes
                    // exactly fill the ulong.
                    val *= 0x100;
                    val += guidByte[j];
                }
                ret.Append(EncodeToIdString(val));
            }
            return ret.ToString();
        }


        /// <summary>
        /// 36 symbols, digits then upper-case letters; its length is the base EncodeToIdString
        /// counts in.
        /// </summary>
        private const string ENCODE_STRING = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        /// <summary>
        /// The smallest digit count that holds any ulong in base 36: 36^12 is below ulong.MaxValue
        /// and 36^13 above it, so the value is 13.
        /// </summary>
        private static readonly int ID_LENGTH = (int)Math.Ceiling(Math.Log(ulong.MaxValue, ENCODE_STRING.Length));

        /// <summary>
        /// Matches text ending in a parenthesized run of digits after at least one other character,
        /// such as "Item(3)".
        /// </summary>
        private static readonly Regex m_validItemNameArray = new Regex(@"^.+?\([0-9]+?\)$");

        public static bool ValidItemNameFormat(string name) {
            // name must not be null. No parentheses means valid, one balanced pair must close the
            // name as "(digits)", and any other count is invalid. Example: "Item" and "Item(12)"
            // pass; "Item(a)", "(3)", "Item(3)x" and "a(1)(2)" fail.
            int numLP = name.Count(x => x == '(');
            int numRP = name.Count(x => x == ')');

            if (numLP != numRP || numLP > 1 || numRP > 1) {
                return false;
            }
            else if (numLP == 1) {
                return m_validItemNameArray.IsMatch(name);
            }
            else {
                return true;
            }
        }

        private static string EncodeToIdString(ulong val) {
            // Digits are written least significant first and always padded to ID_LENGTH with '0':
            // 37 is 1 * 36 + 1, so it encodes as "11" followed by eleven '0' characters.
            var ret = new StringBuilder();
            var pos = val;
            for (int i = 0; i < ID_LENGTH; ++i) {
                ret.Append(ENCODE_STRING[(int)(pos % (ulong)ENCODE_STRING.Length)]);
                pos /= (ulong)ENCODE_STRING.Length;
            }
            return ret.ToString();
        }

        /// <summary>
        /// subDirがbaseDir配下にあるかを調べる
        /// </summary>
        /// <param name="baseDir"></param>
        /// <param name="subDir"></param>
        /// <returns></returns>
        public static bool IsSubDir(string baseDir, string subDir) {
            // Null or blank arguments are never treated as nested folders.
            if (IsNullOrWhiteSpace(baseDir) || IsNullOrWhiteSpace(subDir)) {
                return false;
            }
            // A trailing slash or backslash on baseDir is replaced by the platform separator
            // before the alternate separators are rewritten below.
            if (baseDir.EndsWith(Path.AltDirectorySeparatorChar.ToString()) || baseDir.EndsWith(Path.DirectorySeparatorChar.ToString())) {
                baseDir = Left(baseDir, baseDir.Length - 1);
                baseDir = baseDir + Path.DirectorySeparatorChar.ToString();
            }
            if (subDir.EndsWith(baseDir + Path.DirectorySeparatorChar) || subDir.EndsWith(baseDir + Path.AltDirectorySeparatorChar)) {
                subDir = Left(subDir, subDir.Length - 1);
                subDir = subDir + Path.DirectorySeparatorChar.ToString();
            }
            // Both paths are brought to the platform separator so mixed "/" and "\" input compares
            // alike. No ".." or relative segments are resolved, so "C:\a\..\b" is not read as
            // "C:\b".
            baseDir = baseDir.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
            // Example for the final test: base "C:\a" and sub "C:\a\b" give "C:\a\b\", which
            // starts with "C:\a\", so the result is true; the same path on both sides is also
            // true.
            subDir = subDir.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
            // This is a case-sensitive prefix test on the normalized paths that ends at a separator,
            // so "/a/bc" is not under "/a/b".
            return (subDir + Path.DirectorySeparatorChar).StartsWith(baseDir.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// 全ての要素を指定したフォーマットで文字列に変換する
        /// </summary>
        /// <param name="data"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static List<string> FormatForAll(object data, string format) {
            // Elements follow the ObjectToObjectList rules, so a single value or a string gives
            // one entry and null gives an empty list.
            var ret = new List<string>();
            object[] items = ObjectToObjectArray(data);
            if (!IsListNullOrEmpty(items)) {
                foreach (object item in items) {
                    if (item != null && !string.IsNullOrWhiteSpace(format)) {
                        // format goes inside a composite format item, so it uses the current
                        // culture and must suit the element's type: "X4" turns 255 into "00FF". A
                        // blank format falls back to ToString, and a null item adds a null entry.
                        ret.Add(string.Format("{0:" + format + "}", item));
                    }
                    else {
                        ret.Add(item?.ToString());
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// ディレクトリをコピーする。コピーできなかったファイルは飛ばす
        /// </summary>
        /// <param name="sourceDirName"></param>
        /// <param name="destDirName"></param>
        /// <param name="copySubDirs"></param>
        public static void CopyDirectory(string sourceDirName, string destDirName, bool copySubDirs) {
            // The destination is created before the source is read, so a missing source still
            // leaves an empty destination folder and then throws from GetFiles.
            var dir = new DirectoryInfo(sourceDirName);
            if (!Directory.Exists(destDirName)) {
                Directory.CreateDirectory(destDirName);
            }
            FileInfo[] files = dir.GetFiles();
            foreach (var file in files) {
                try {
                    var destPath = Path.Combine(destDirName, file.Name);
                    // Existing files are overwritten. A file that fails to copy is skipped without
                    // an exception, so the copy can be partial.
                    file.CopyTo(destPath, true);
                }
                catch {
                }
            }
            if (copySubDirs) {
                DirectoryInfo[] subDirs = dir.GetDirectories();
                foreach (var subDir in subDirs) {
                    var destPath = Path.Combine(destDirName, subDir.Name);
                    // Recursion rebuilds the folder tree; errors while listing or creating
                    // subfolders are not caught and stop the copy.
                    CopyDirectory(subDir.FullName, destPath, copySubDirs);
                }
            }
        }

        /// <summary>
        /// A whole string of digits followed by exactly B, KB, MB or GB in upper case, with no
        /// spaces or decimals, so "10kb" and "1.5MB" do not match.
        /// </summary>
        private static readonly Regex m_sizeFormat = new Regex(@"^([0-9]+)(B|KB|MB|GB)$");

        /// <summary>
        /// 文字列で指定したフォーマットのサイズからバイト数に変換する
        /// K=1024,M=1024*1024,G=1024*1024*1024
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static long GetSizeFromSizeFormat(string input) {
            // Input that does not match gives 0, the same as "0B". Units are powers of 1024:
            // "10KB" is 10240, "2MB" is 2097152 and "1GB" is 1073741824.
            long ret = 0;
            if (input != null) {
                var mc = m_sizeFormat.Matches(input);
                if (mc != null && mc.Count == 1 && mc[0].Groups.Count == 3) {
                    var number = mc[0].Groups[1];
                    var magnification = mc[0].Groups[2];
                    // The digits go through the uint converter, so a number above 4294967295
                    // becomes 0. The largest uint times 1024^3 stays below 2^62, so the long
                    // product cannot overflow.
                    ret = SafeConvertStringToUInt(number.Value);
                    // The pattern already allows only upper-case units, so ToUpper changes
                    // nothing; "B" matches no case and keeps a factor of 1.
                    switch (magnification.Value.ToUpper()) {
                        case "KB":
                            ret *= 1024;
                            break;

                        case "MB":
                            ret *= 1024 * 1024;
                            break;

                        case "GB":
                            ret *= 1024 * 1024 * 1024;
                            break;
                    }
                }
            }
            return ret;
        }





        /// <summary>
        /// pathがrootPath配下にあるならルートフォルダから始まるパスを、
        /// ルートフォルダに存在しないなら無条件でpathを返す
        /// </summary>
        /// <param name="path"></param>
        /// <param name="rootPath"></param>
        /// <returns></returns>
        public static string GetPathFromRootPath(string path, string rootPath) {
            if (path == null) {
                return null;
            }
            if (rootPath == null) {
                return path;
            }

            // The folder test ignores case, but the cut length comes from DirectoryInfo.FullName.
            // rootPath must therefore be absolute and written the same way as the start of path,
            // or the cut lands in the wrong place.
            if (IsSubDir(rootPath.ToUpper(), path.ToUpper())) {
                // Example: root "C:\base" and path "C:\base\sub\f.txt": FullName has 7 characters,
                // the text after them is "\sub\f.txt", and trimming separators gives "sub\f.txt".
                // A path equal to the root gives "".
                var di = new DirectoryInfo(rootPath);
                int rootPathLen = di.FullName.Length;
                var relativePath = CommonUtils.SafeSubstring(path, rootPathLen);
                if (relativePath != null) {
                    relativePath = relativePath.Trim(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar });
                }
                return relativePath;
            } else {
                return path;
            }
        }

        /// <summary>
        /// referencePathから見た相対パスを返す
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="referencePath"></param>
        /// <returns></returns>
        public static string MakeRelativePath(string filePath, string referencePath) {
            // A separator is appended so the reference is treated as a folder; without it the Uri
            // treats the last segment as a file and the result is one level off. referencePath
            // must not be empty, since Last throws on an empty string.
            if (referencePath.Last() != System.IO.Path.DirectorySeparatorChar && referencePath.Last() != System.IO.Path.AltDirectorySeparatorChar) {
                referencePath = referencePath + System.IO.Path.DirectorySeparatorChar;
            }
            // Both paths must be absolute, or the Uri constructor throws UriFormatException.
            Uri fileUri = new Uri(filePath, UriKind.Absolute);
            Uri referencePathUri = new Uri(referencePath, UriKind.Absolute);

            // The relative Uri uses forward slashes and escapes characters such as spaces, which
            // unescaping turns back. Example: file "C:\a\b\c.txt" seen from "C:\a" gives
            // "b/c.txt".
            return Uri.UnescapeDataString(referencePathUri.MakeRelativeUri(fileUri).ToString());
        }

        /// <summary>
        /// rootPathから見たフルパスを返す
        /// </summary>
        /// <param name="path"></param>
        /// <param name="rootPath"></param>
        /// <returns></returns>
        public static string GetFullPath(string path, string rootPath) {
            if (Path.IsPathRooted(path)) {//もともとフルパス表記なら戻さない
                return path;
            }
            // Path.Combine only joins text, so ".." segments stay unresolved, and a null rootPath
            // throws ArgumentNullException.
            return Path.Combine(rootPath, path);
        }

        /// <summary>
        /// nullならnullを返す大文字変換
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string SafeToUpper(string input) {
            // Uses the current culture's casing rules, the same ones EqualsWithoutCase and
            // ContainsWithoutCase rely on.
            if (input != null) {
                return input.ToUpper();
            }
            return input;
        }

        /// <summary>
        /// nullならnullを返す小文字変換
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string SafeToLower(string input) {
            // Lower-cases with the current culture's rules; null comes back as null.
            if (input != null) {
                return input.ToLower();
            }
            return input;
        }

        /// <summary>
        /// 2つの値の等しさをXMLに設計図に沿って保存した時と同じ状態を比較することで調べる
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a1"></param>
        /// <param name="a2"></param>
        /// <returns></returns>
        public static int CompareAfterXmlSerialized<T>(T a1, T a2) {
            // Only the state XmlSerializer writes is compared, so private fields and skipped
            // members are ignored. T must be a type XmlSerializer can handle, or its constructor
            // throws InvalidOperationException. 0 means both values serialize to the same text;
            // otherwise the sign follows culture-sensitive ordering of the two XML strings.
            var xs = new XmlSerializer(typeof(T));
            using (var ms1 = new MemoryStream()) {
                using (var ms2 = new MemoryStream()) {
                    using (var sr1 = new StreamReader(ms1)) {
                        using (var sr2 = new StreamReader(ms2)) {
                            xs.Serialize(ms1, a1);
                            xs.Serialize(ms2, a2);

                            // Both streams are rewound after writing; otherwise the readers would
                            // start at the end and read empty strings.
                            ms1.Seek(0, SeekOrigin.Begin);
                            ms2.Seek(0, SeekOrigin.Begin);

                            var read1 = sr1.ReadToEnd();
                            var read2 = sr2.ReadToEnd();

                            return read1.CompareTo(read2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 任意のオブジェクトからXMLシリアライズしたテキストファイルの内容を取り出す
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string SerializeXmlString<T>(T input) {
            using (var ms = new MemoryStream()) {
                using (var sr = new StreamReader(ms)) {
                    var xs = new XmlSerializer(typeof(T));
                    xs.Serialize(ms, input);
                    // The rewind is needed because Serialize leaves the position at the end of
                    // what it wrote, where ReadToEnd would find nothing.
                    ms.Seek(0, SeekOrigin.Begin);
                    return sr.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// 大文字と小文字を扱入れる
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        public static void RenameFile(string oldName, string newName) {
            // When the names differ only in letter case, the file is first moved to a random name
            // in the same folder, so the final move is a real rename even where the file system
            // treats both names as one file. The comparison uses ToUpper with the current culture,
            // and null names throw.
            string old = oldName;
            if (oldName.ToUpper() == newName.ToUpper()) {
                oldName = MoveFileToTemporary(oldName);
            }

            try {
                File.Move(oldName, newName);
            }
            catch {
                // The catch moves whatever is at oldName back to the original name and rethrows,
                // which returns the file from its temporary name after a case-only rename.
                File.Move(oldName, old);
                throw;
            }
        }

        /// <summary>
        /// 大文字と小文字を扱入れる
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        public static void RenameFolder(string oldName, string newName) {
            // As with RenameFile, a case-only change first moves the folder to a random name
            // beside it before it is copied to newName.
            string old = oldName;
            if (oldName.ToUpper() == newName.ToUpper()) {
                oldName = MoveFolderToTemporary(oldName);
            }

            try {
                // The folder is copied and then the source is deleted with its contents.
                // CopyDirectory skips files it cannot copy.
                CopyDirectory(oldName, newName, true);
                Directory.Delete(oldName, true);
            }
            catch {
                // On failure, a folder at the temporary path is moved back to the original path,
                // and then the exception is rethrown.
                if (oldName != old) MoveDirectory(oldName, old);
                throw;
            }
        }

        /// <summary>
        /// https://stackoverflow.com/questions/10834441/move-or-copy-directory-with-progress-indicator-in-c-sharp
        /// 高速なディレクトリの移動
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        public static void MoveDirectory(string source, string target) {
            // Only trailing backslashes and spaces are trimmed. Files at every depth are listed
            // and grouped by their folder, and each folder is recreated under the target.
            var sourcePath = source.TrimEnd('\\', ' ');
            var targetPath = target.TrimEnd('\\', ' ');
            var files = Directory.EnumerateFiles(sourcePath, "*", SearchOption.AllDirectories)
                .GroupBy(s => Path.GetDirectoryName(s));
            foreach (var folder in files) {
                // The target folder path is built by replacing sourcePath in the folder path,
                // which relies on EnumerateFiles returning paths that begin with sourcePath as it
                // was written.
                var targetFolder = folder.Key.Replace(sourcePath, targetPath);
                Directory.CreateDirectory(targetFolder);
                foreach (var file in folder) {
                    var targetFile = Path.Combine(targetFolder, Path.GetFileName(file));
                    // An existing target file is deleted first, because File.Move does not
                    // overwrite.
                    if (File.Exists(targetFile)) File.Delete(targetFile);
                    File.Move(file, targetFile);
                }
            }
            // Folders come only from the file list, so folders with no files anywhere below them
            // are not recreated at the target.
            Directory.Delete(source, true);
        }

        /// <summary>
        /// テンポラリのファイル名を生成しそこにファイルを移動する
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static string MoveFileToTemporary(string name) {
            // The temporary name sits in the same folder as name, so the move stays on the same
            // volume. A name already in use leads to a 1 ms pause and a fresh ID.
            var fis = SplitDirAndFile(name);
            while (true) {
                var tempName = CommonUtils.CreateID();
                var tempPath = Path.Combine(fis.Item1, tempName);
                if (File.Exists(tempPath) == false) {
                    File.Move(name, tempPath);
                    return tempPath;
                }
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// テンポラリのフォルダ名を生成しそこにフォルダを移動する
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static string MoveFolderToTemporary(string name) {
            // A root folder has no parent to hold a temporary folder beside it, so
            // DirectoryNotFoundException is thrown.
            var di = new DirectoryInfo(name);
            var parent = di.Parent;
            if (parent == null) {
                throw new DirectoryNotFoundException();
            }
            while (true) {
                var tempName = CommonUtils.CreateID();
                // The temporary folder goes under the same parent as the original, mirroring
                // MoveFileToTemporary.
                var tempPath = Path.Combine(parent.FullName, tempName);
                if (Directory.Exists(tempPath) == false) {
                    Directory.Move(name, tempPath);
                    return tempPath;
                }
                Thread.Sleep(1);
            }
        }


        /// <summary>
        /// 例外からエラーコードを取得する
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public static int GetErrorCode(Exception ex) {
            // Looks for a Win32Exception on the exception itself and then one level down in
            // InnerException; deeper nesting is not searched. ex must not be null.
            var w32 = ex as Win32Exception;
            if (w32 == null) {
                w32 = ex.InnerException as Win32Exception;
            }
            if (w32 != null) {
                return w32.NativeErrorCode;
            }
            // Every other exception gets this same fixed fallback code, so such failures cannot be
            // told apart by code.
            return unchecked((int)0x80881001);
        }

        /// <summary>
        /// 例外からエラーコードを16進数表記にして取得する
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public static string GetErrorCodeHex(Exception ex) {
            // "X8" pads to eight hex digits and prints negative codes as two's complement, so
            // every code comes out eight characters wide.
            return GetErrorCode(ex).ToString("X8");
        }

        /// <summary>
        /// エラーコードを16進数表記にして取得する
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string GetErrorCodeHex(uint code) {
            // Example: 5 gives "00000005".
            return code.ToString("X8");
        }

        /// <summary>
        /// 16進数の形式か調べる。1D350CE74622EA81などの形で入力された場合はTrueを返す
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool IsHexString(string input) {
            // Only bare digits are accepted, with no 0x or &H prefix, sign, point or spaces: "1F"
            // and "abc" pass, "0x1F" fails on the 'X'. ContainsHexKeyword, by contrast, requires a
            // prefix.
            if (IsNullOrWhiteSpace(input)) {
                return false;
            }
            input = input.ToUpper();

            var allowedString = "0123456789ABCDEF";

            foreach (var c in input) {
                if (!allowedString.Contains(c)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// ulongをlongに変換する
        /// </summary>
        /// <param name="src"></param>
        public static long UInt64ToInt64(UInt64 src) {
            // In an unchecked context the bits are reinterpreted: values above long.MaxValue come
            // out negative, and ulong.MaxValue becomes -1.
            return (long)src;
        }

        /// <summary>
        /// longをulongに変換する
        /// </summary>
        /// <param name="src"></param>
        public static UInt64 Int64ToUInt64(long src) {
            // Under the same unchecked rule -1 becomes ulong.MaxValue.
            return (UInt64)src;
        }

        /// <summary>
        /// 末尾のコロンやスペースを消して返す
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string TrimEndLabelText(string input) {
            string ret = input;
            // Null and empty input are returned as they came.
            if (!String.IsNullOrEmpty(ret)) {
                // Whitespace is trimmed before and after the ASCII and full-width colons, so
                // "Name: ", "Name :" and "名前：" give "Name", "Name" and "名前".
                ret = SafeTrim(ret).TrimEnd(':', '：');
                ret = SafeTrim(ret);
            }
            return ret;
        }

        /// <summary>
        /// ディレクトリのサイズ取得を行う
        /// </summary>
        /// <returns></returns>
        private static long GetDirSizeInDirInfo(DirectoryInfo dirInfo) {
            // Sums the byte length of every file at all depths; folder entries add nothing, and an
            // unreadable subfolder makes the enumeration throw.
            long ret = dirInfo.EnumerateFiles("*", SearchOption.AllDirectories).Sum(x => x.Length);
            return ret;
        }

        /// <summary>
        /// ディレクトリのサイズ取得を行う
        /// </summary>
        public static long GetDirSize(string dirName) {
            try {
                // Any failure, such as a missing folder or denied access, returns -1, which no
                // real size can be, so callers can tell it apart from an empty folder's 0.
                return GetDirSizeInDirInfo(new DirectoryInfo(dirName));
            }
            catch {
                return -1;
            }
        }
    }
}
