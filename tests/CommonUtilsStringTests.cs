/*
 * Checks CommonUtils comparison, lookup, predicate-counting, string and array helpers, mostly with
 * one assertion per edge case. Most helpers tolerate null: null input gives false, null, 0 or an
 * empty result instead of an exception. Index and length arguments that fall out of range are
 * clamped rather than thrown. Many methods have both params-array and IEnumerable overloads, and
 * the casts and explicit type arguments in the calls pick which overload each assertion tests.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace TriggerAction.CommonHelpers.Tests {
    /// <summary>
    /// CommonUtils の比較、文字列判定・抽出・整形、配列
    /// </summary>
    public class CommonUtilsStringTests {
        [Fact]
        public void ComparisonsAndLookups() {
            // Both ends are inclusive (5 is within 1 to 5). Strings compare by order, so "d" falls
            // after "c", and null gives false.
            Assert.True(CommonUtils.Between(5, 1, 5));
            Assert.False(CommonUtils.Between("d", "a", "c"));
            Assert.False(CommonUtils.Between(null, "a", "c"));
            // The value is converted first, so "5" parses. Text that cannot be converted gives
            // false.
            Assert.True(CommonUtils.BetweenInt("5", 1, 10));
            Assert.False(CommonUtils.BetweenInt(11, 1, 10));
            Assert.False(CommonUtils.BetweenInt("x", 1, 10));
            // Valid indexes run from 0 to Count - 1, and a null list gives false.
            Assert.True(CommonUtils.IsListIndexValid(new[] { 1, 2 }, 1));
            Assert.False(CommonUtils.IsListIndexValid(new[] { 1, 2 }, 2));
            Assert.False(CommonUtils.IsListIndexValid<int>(null, 0));
            // Values are clamped into the range: 15 becomes 10, -1 becomes 0, and 4 stays 4.
            Assert.Equal(10, CommonUtils.FixValueRange(15, 0, 10));
            Assert.Equal(0, CommonUtils.FixValueRange(-1, 0, 10));
            Assert.Equal(4, CommonUtils.FixValueRange(4, 0, 10));
            // Order matters. Two nulls are equal, and one null against a list is not.
            Assert.True(CommonUtils.ListEquals(new List<int> { 1, 2 }, new List<int> { 1, 2 }));
            Assert.False(CommonUtils.ListEquals(new List<int> { 1, 2 }, new List<int> { 2, 1 }));
            Assert.False(CommonUtils.ListEquals(new List<int> { 1 }, null));
            Assert.True(CommonUtils.ListEquals<int>(null, null));
            // The first sequence's order and duplicates are kept, filtered by membership in the
            // second: {1,2,3,2} becomes {2,3,2}.
            Assert.Equal(new[] { 2, 3, 2 }, CommonUtils.InnerJoin(new[] { 1, 2, 3, 2 }, new[] { 3, 2 }));
            // The first tuple whose key matches gives the result, and a null key matches null
            // input. With no match the input is returned unchanged.
            Assert.Equal("B", CommonUtils.ConvertValues("b", Tuple.Create("a", "A"), Tuple.Create("b", "B")));
            Assert.Equal("none", CommonUtils.ConvertValues(null, Tuple.Create("a", "A"), Tuple.Create<string, string>(null, "none")));
            Assert.Equal("c", CommonUtils.ConvertValues("c", Tuple.Create("a", "A")));
            Assert.True(CommonUtils.In(3, 1, 2, 3));
            Assert.True(CommonUtils.In("b", new List<string> { "a", "b" }));
            Assert.False(CommonUtils.In(null, "a"));
            // This is case-insensitive equality with any candidate, not a substring test, so "ABC"
            // does not match "ab".
            Assert.True(CommonUtils.ContainsWithoutCase("ABC", "x", "abc"));
            Assert.False(CommonUtils.ContainsWithoutCase("ABC", new List<string> { "ab" }));
            Assert.True(CommonUtils.EqualsWithoutCase("aBc", "AbC"));
            Assert.False(CommonUtils.EqualsWithoutCase(null, "a"));
            // "key2" finds the entry stored as "KEY2". A missing key gives default(int), which is
            // 0.
            var dict = new Dictionary<string, int> { { "Key", 1 }, { "KEY2", 2 } };
            Assert.Equal(1, CommonUtils.GetValueIgnoreCase(dict, "Key"));
            Assert.Equal(2, CommonUtils.GetValueIgnoreCase(dict, "key2"));
            Assert.Equal(0, CommonUtils.GetValueIgnoreCase(dict, "none"));
        }

        [Fact]
        public void TimeBetweenWrapsPastMidnightWhenMinIsAfterMax() {
            TimeSpan h(int hour) => TimeSpan.FromHours(hour);

            // Normally the test is min ≤ t ≤ max. When min is after max (22 to 2), the range wraps
            // past midnight: 23 and 1 are inside, 12 is not.
            Assert.True(CommonUtils.TimeBetween(h(10), h(9), h(17)));
            Assert.False(CommonUtils.TimeBetween(h(18), h(9), h(17)));
            Assert.True(CommonUtils.TimeBetween(h(23), h(22), h(2)));
            Assert.True(CommonUtils.TimeBetween(h(1), h(22), h(2)));
            Assert.False(CommonUtils.TimeBetween(h(12), h(22), h(2)));
        }

        [Fact]
        public void CountingPredicates() {
            Func<int, bool> positive = x => x > 0;
            Func<int, bool> even = x => x % 2 == 0;

            // With a predicate, every item must pass. A null predicate gives false. The cast to
            // IEnumerable<bool> selects the sequence overload.
            Assert.True(CommonUtils.All(positive, 1, 2));
            Assert.False(CommonUtils.All(positive, new List<int> { 1, -2 }));
            Assert.False(CommonUtils.All(null, 1));
            Assert.True(CommonUtils.All(true, true));
            Assert.False(CommonUtils.All((IEnumerable<bool>)new List<bool> { true, false }));
            // Here a single value is tested against several predicates: All needs both (4 is
            // positive and even), Any needs one, and Count(3, ...) gives 1 because 3 is only
            // positive.
            Assert.True(CommonUtils.All(4, positive, even));
            // Without a predicate, the first argument is compared for equality with the rest.
            Assert.True(CommonUtils.Any(2, 1, 2));
            Assert.False(CommonUtils.Any("z", "a", "b"));
            Assert.True(CommonUtils.Any(even, 1, 2));
            Assert.False(CommonUtils.Any(even, new List<int> { 1, 3 }));
            Assert.True(CommonUtils.Any(false, true));
            Assert.True(CommonUtils.Any(3, positive, even));
            // The number of items that pass is returned, and a null array counts as 0.
            Assert.Equal(2, CommonUtils.Count(even, 1, 2, 4));
            Assert.Equal(1, CommonUtils.Count(even, new List<int> { 1, 2 }));
            Assert.Equal(2, CommonUtils.Count(true, false, true));
            Assert.Equal(1, CommonUtils.Count(3, positive, even));
            Assert.Equal(0, CommonUtils.Count(even, (int[])null));
        }

        [Fact]
        public void SubstringsTrimsAndReplacements() {
            // A start past the end gives "", a length past the end is cut at the end, and null
            // stays null.
            Assert.Equal("bc", CommonUtils.SafeSubstring("abc", 1));
            Assert.Equal("", CommonUtils.SafeSubstring("abc", 5));
            Assert.Equal("bc", CommonUtils.SafeSubstring("abc", 1, 10));
            Assert.Null(CommonUtils.SafeSubstring(null, 0, 1));
            Assert.Equal("ab", CommonUtils.Left("abc", 2));
            Assert.Equal("bc", CommonUtils.Right("abc", 2));
            // Right with a count longer than the string returns the whole string; Mid takes a
            // zero-based start.
            Assert.Equal("abc", CommonUtils.Right("abc", 9));
            Assert.Equal("b", CommonUtils.Mid("abc", 1, 1));
            Assert.Equal("a", CommonUtils.SafeTrim(" a "));
            Assert.Equal("a ", CommonUtils.SafeTrimStart(" a "));
            Assert.Equal(" a", CommonUtils.SafeTrimEnd(" a "));
            Assert.Null(CommonUtils.SafeTrim(null));
            // Any of the given characters splits the text. The count overload stops at 2 parts and
            // keeps the rest, "b,c", whole.
            Assert.Equal(new[] { "a", "b", "c" }, CommonUtils.SafeSplit("a,b;c", ',', ';'));
            Assert.Equal(new[] { "a", "b,c" }, CommonUtils.SafeSplit("a,b,c", 2, ','));
            Assert.Null(CommonUtils.SafeSplit(null, ','));
            Assert.Equal("aXc", CommonUtils.SafeReplace("abc", "b", "X"));
            Assert.Null(CommonUtils.SafeReplace("abc", "b", null));
            Assert.Equal("a-c", CommonUtils.SafeReplace("a_c", '_', '-'));
            // The index is clamped: 10 inserts at the end, and -2 inserts at the start.
            Assert.Equal("aXbc", CommonUtils.SafeInsert("abc", 1, "X"));
            Assert.Equal("abcX", CommonUtils.SafeInsert("abc", 10, "X"));
            Assert.Equal("Xabc", CommonUtils.SafeInsert("abc", -2, "X"));
            Assert.Equal("ABC", CommonUtils.SafeToUpper("abc"));
            Assert.Equal("abc", CommonUtils.SafeToLower("ABC"));
            Assert.Null(CommonUtils.SafeToUpper(null));
            // The string form skips both null and "". The nullable and object forms return the
            // first non-null value.
            Assert.Equal("b", CommonUtils.Coalesce(null, "", "b"));
            Assert.Equal(3, CommonUtils.Coalesce<int?>(null, 3));
            Assert.Equal(1, CommonUtils.Coalesce(null, (object)1));
            Assert.Equal("", CommonUtils.NullToEmpty(null));
            // The format is applied per item: 255 with X4 gives "00FF", null stays null, and a
            // string passes unchanged. A single non-array value is wrapped, and an empty format
            // gives its plain text.
            Assert.Equal(new[] { "00FF", null, "a" }, CommonUtils.FormatForAll(new object[] { 255, null, "a" }, "X4"));
            Assert.Equal(new[] { "7" }, CommonUtils.FormatForAll(7, ""));
        }

        [Fact]
        public void StringPredicates() {
            Assert.True(CommonUtils.IsNullOrEmpty(null));
            // A space is not empty, but it is whitespace.
            Assert.False(CommonUtils.IsNullOrEmpty(" "));
            Assert.True(CommonUtils.IsNullOrWhiteSpace(" "));
            // A sign is allowed only at the start, and at most one decimal point.
            Assert.True(CommonUtils.IsNumeric("-12.5"));
            Assert.False(CommonUtils.IsNumeric("1-2"));
            Assert.False(CommonUtils.IsNumeric("1.2.3"));
            Assert.True(CommonUtils.IsAllDigit("0123"));
            // Only ASCII 0 to 9 count, so full-width digits fail.
            Assert.False(CommonUtils.IsAllDigit("１２"));
            // Every character must be CR or LF; one other character makes it false.
            Assert.True(CommonUtils.IsCrOrLf("\r\n"));
            Assert.False(CommonUtils.IsCrOrLf("a\n"));
            Assert.True(CommonUtils.IsCrOrLf('\n'));
            // True if any candidate is a substring. Null candidates are skipped rather than
            // throwing.
            Assert.True(CommonUtils.ContainsAny("abc", "x", "bc"));
            Assert.False(CommonUtils.ContainsAny("abc", null, "x"));
            Assert.True(CommonUtils.ContainsAny("abc", 'c'));
            Assert.False(CommonUtils.ContainsAny("abc", new List<char> { 'x' }));
            // Digits in either case pass, but a 0x prefix fails.
            Assert.True(CommonUtils.IsHexString("1d350CE7"));
            Assert.False(CommonUtils.IsHexString("0x1D"));
            // A non-empty name may end with one "(digits)" group and nothing after it.
            Assert.True(CommonUtils.ValidItemNameFormat("item"));
            Assert.True(CommonUtils.ValidItemNameFormat("item(12)"));
            Assert.False(CommonUtils.ValidItemNameFormat("(3)"));
            Assert.False(CommonUtils.ValidItemNameFormat("a(3)b"));
            Assert.False(CommonUtils.ValidItemNameFormat("a(1)(2)"));
        }

        [Fact]
        public void TrimEndLabelTextRemovesTrailingColonsAndSpaces() {
            // Trailing colons and spaces are removed in any order, including the full-width colon.
            Assert.Equal("Name", CommonUtils.TrimEndLabelText("Name: "));
            Assert.Equal("Name", CommonUtils.TrimEndLabelText("Name :"));
            Assert.Equal("Name", CommonUtils.TrimEndLabelText("Name:"));
            Assert.Equal("名前", CommonUtils.TrimEndLabelText("名前："));
        }

        [Fact]
        public void ArrayAndListHelpers() {
            var list = new List<int> { 1, 2 };

            // A string counts as enumerable only when the second argument is true.
            Assert.True(CommonUtils.IsIEnumerable(list));
            Assert.False(CommonUtils.IsIEnumerable("ab"));
            Assert.True(CommonUtils.IsIEnumerable("ab", true));
            // A list is expanded item by item, a single string is wrapped, and null gives null or
            // a count of 0.
            Assert.Equal(new object[] { 1, 2 }, CommonUtils.ObjectToObjectList(list));
            Assert.Equal(new object[] { "ab" }, CommonUtils.ObjectToObjectArray("ab"));
            Assert.Null(CommonUtils.ObjectToObjectArray(null));
            Assert.Equal(2, CommonUtils.CountAsObjectArray(list));
            Assert.Equal(0, CommonUtils.CountAsObjectArray(null));
            Assert.Equal(1, CommonUtils.Fst<int>(list));
            // Snd gives the second item, or null when there are fewer than two.
            Assert.Equal(2, CommonUtils.Snd(list));
            Assert.Null(CommonUtils.Snd(new[] { 1 }));
            // Null items stay null, and a value that is not an array is wrapped.
            Assert.Equal(new[] { "1", null }, CommonUtils.ArrayToStringArray(new object[] { 1, null }));
            Assert.Equal(new[] { "x" }, CommonUtils.ArrayToStringArray((object)"x"));
            // The length is clamped: start 2 with length 5 gives {3}. A start equal to the array
            // length gives null.
            Assert.Equal(new object[] { 2, 3 }, CommonUtils.SubArray(new object[] { 1, 2, 3 }, 1));
            Assert.Equal(new object[] { 2 }, CommonUtils.SubArray(new object[] { 1, 2, 3 }, 1, 1));
            Assert.Equal(new object[] { 3 }, CommonUtils.SubArray(new object[] { 1, 2, 3 }, 2, 5));
            Assert.Null(CommonUtils.SubArray(new object[] { 1 }, 1));
            Assert.Equal(new[] { "a", "b" }, CommonUtils.ListCast<string>(new List<object> { "a", "b" }));
            Assert.Equal(new object[] { "a" }, CommonUtils.ListCast<object, string>(new List<string> { "a" }));
            // The jagged array is transposed into [column, row]: two rows of three become a [3, 2]
            // array, and square[2, 1] is jagged[1][2], which is 6.
            var square = CommonUtils.JaggedArrayToSquaredArray(new[] { new[] { 1, 2, 3 }, new[] { 4, 5, 6 } });
            Assert.Equal(3, square.GetLength(0));
            Assert.Equal(6, square[2, 1]);
            Assert.True(CommonUtils.IsListNullOrEmpty(new int[0]));
            Assert.False(CommonUtils.IsListNullOrEmpty(list));
            // Both a value and a Type are accepted. Nullable int? and the string "1" are not
            // number types.
            Assert.True(CommonUtils.IsNumberType(1.5m));
            Assert.True(CommonUtils.IsNumberType(typeof(ushort)));
            Assert.False(CommonUtils.IsNumberType(typeof(int?)));
            Assert.False(CommonUtils.IsNumberType("1"));
        }
    }
}
