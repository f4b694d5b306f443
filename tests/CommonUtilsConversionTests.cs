/*
 * Pins the CommonUtils conversion helpers to concrete values. They cover Safe* string parsers that
 * accept decimal text, 0x, &H or &h hex prefixes and a fallback, object-to-value conversions, hex
 * parsing and formatting for every integer width, and pointer and 64-bit reinterpretation. Bad,
 * null, empty or out-of-range input returns the supplied default instead of throwing. Hex text is
 * read as the raw bits of the target width, so "0xFF" as an sbyte is -1. Hex digits after the
 * point count in sixteenths, and the parsing and formatting directions must agree on this for
 * float, double and decimal.
 */
using System;
using Xunit;

namespace TriggerAction.CommonHelpers.Tests {
    /// <summary>
    /// CommonUtils の変換系とHexに関するメソッド
    /// </summary>
    public class CommonUtilsConversionTests {
        [Fact]
        public void SafeConvertStringReadsDecimalHexAndFallsBack() {
            // Surrounding spaces are accepted, "0x10" gives 16, and the unparsable "x" returns the
            // second argument, -4.
            Assert.Equal(12, CommonUtils.SafeConvertStringToInt(" 12 "));
            Assert.Equal(16, CommonUtils.SafeConvertStringToInt("0x10"));
            Assert.Equal(-4, CommonUtils.SafeConvertStringToInt("x", -4));
            // &H1F = 1×16 + 15 = 31; a null input returns the default -1.
            Assert.Equal(31L, CommonUtils.SafeConvertStringToInt64("&H1F"));
            Assert.Equal(-1L, CommonUtils.SafeConvertStringToInt64(null, -1));
            Assert.Equal(255u, CommonUtils.SafeConvertStringToUInt("&hff"));
            // "-1" is not a valid uint, so the default 7 comes back rather than a wrapped value.
            Assert.Equal(7u, CommonUtils.SafeConvertStringToUInt("-1", 7));
            Assert.Equal(ulong.MaxValue, CommonUtils.SafeConvertStringToUInt64("0xFFFFFFFFFFFFFFFF"));
            Assert.Equal((short)-2, CommonUtils.SafeConvertStringToShort("-2"));
            Assert.Equal((ushort)10, CommonUtils.SafeConvertStringToUShort("0xA"));
            Assert.Equal((byte)200, CommonUtils.SafeConvertStringToByte("200"));
            // 300 exceeds the byte range of 0 to 255, so the default 3 is returned.
            Assert.Equal((byte)3, CommonUtils.SafeConvertStringToByte("300", 3));
            // Hex is taken as bits, so 0xFF in a signed byte is -1, while the decimal "-2" parses
            // directly for short.
            Assert.Equal((sbyte)-1, CommonUtils.SafeConvertStringToSByte("0xFF"));
            Assert.Equal(2.5, CommonUtils.SafeConvertStringToDouble("2.5"));
            // 0x1.8 = 1 + 8/16 = 1.5.
            Assert.Equal(1.5, CommonUtils.SafeConvertStringToDouble("0x1.8"));
            Assert.Equal(0.25f, CommonUtils.SafeConvertStringToFloat("0.25"));
            Assert.Equal(9f, CommonUtils.SafeConvertStringToFloat("", 9f));
            // &h2.C = 2 + 12/16 = 2.75, while plain "1.1" still parses as decimal.
            Assert.Equal(2.75m, CommonUtils.SafeConvertStringToDecimal("&h2.C"));
            Assert.Equal(1.1m, CommonUtils.SafeConvertStringToDecimal("1.1"));
            Assert.Equal(new DateTime(2024, 1, 2), CommonUtils.SafeConvertStringToDateTime("2024-01-02", DateTime.MinValue));
            // An unparsable date returns the given default.
            Assert.Equal(DateTime.MaxValue, CommonUtils.SafeConvertStringToDateTime("no date", DateTime.MaxValue));
            Assert.True(CommonUtils.SafeConvertStringToBool("True"));
            Assert.True(CommonUtils.SafeConvertStringToBool("yes", true));
        }

        [Fact]
        public void SafeObjectConversions() {
            Assert.Equal("5", CommonUtils.SafeToString(5));
            Assert.Equal("d", CommonUtils.SafeToString(null, "d"));
            // SafeToInt also reads hex text held in an object (0x1F = 31), and null gives the
            // default.
            Assert.Equal(31, CommonUtils.SafeToInt("0x1F"));
            Assert.Equal(7, CommonUtils.SafeToInt(null, 7));
            Assert.Equal(12, CommonUtils.SafeToIntQ(" 12 "));
            Assert.Equal(16, CommonUtils.SafeToIntQ("0x10"));
            // On failure SafeToIntQ returns null, not 0.
            Assert.Null(CommonUtils.SafeToIntQ("x"));
            Assert.True(CommonUtils.SafeToBool("1"));
            Assert.True(CommonUtils.CBool(true));
            // CBool treats any nonzero number (here -3) as true. "0", strings other than "true",
            // and null are false.
            Assert.True(CommonUtils.CBool((object)-3));
            Assert.False(CommonUtils.CBool("0"));
            Assert.True(CommonUtils.CBool("true"));
            Assert.False(CommonUtils.CBool("other"));
            Assert.False(CommonUtils.CBool((object)null));
            Assert.Equal("True", CommonUtils.BoolToString(true));
            Assert.Equal("False", CommonUtils.BoolToString(false));
            Assert.True(CommonUtils.IntToBool(1));
            // The second argument is the value that counts as true, so 5 matches 5.
            Assert.True(CommonUtils.IntToBool(5, 5));
            Assert.Equal(1, CommonUtils.BoolToInt(true));
            // The third argument is the value returned for false.
            Assert.Equal(9, CommonUtils.BoolToInt(false, 7, 9));
            Assert.Equal(5, CommonUtils.GetObjectAsInt(5));
            // Only an actual boxed int is accepted; a boxed long 5L falls back to -1 instead of
            // converting. Likewise the string "1.5" is not taken as a float.
            Assert.Equal(-1, CommonUtils.GetObjectAsInt(5L, -1));
            Assert.Equal(1.5f, CommonUtils.GetObjectAsFloat(1.5f));
            Assert.Equal(-1f, CommonUtils.GetObjectAsFloat("1.5", -1f));
        }

        [Fact]
        public void HexToTypesReadEveryPrefix() {
            Assert.Equal((sbyte)-1, CommonUtils.HexToSByte("0xFF"));
            Assert.Equal((byte)171, CommonUtils.HexToByte("&HAB"));
            // Hex fills the type's width, so &hFFFF as a short is -1 and as a ushort is 65535.
            Assert.Equal((short)-1, CommonUtils.HexToShort("&hFFFF"));
            Assert.Equal((ushort)65535, CommonUtils.HexToUShort("FFFF"));
            Assert.Equal(282407151, CommonUtils.HexToInt("0x10D530EF"));
            Assert.Equal(5, CommonUtils.HexToInt("0xZZ", 5));
            // Eight F digits give -1 as an int, but nine digits overflow 32 bits, so the nullable
            // form returns null.
            Assert.Equal(-1, CommonUtils.HexToIntQ("0xFFFFFFFF"));
            Assert.Null(CommonUtils.HexToIntQ("0x1FFFFFFFF"));
            Assert.Equal(4294967295u, CommonUtils.HexToUInt("0xFFFFFFFF"));
            Assert.Equal(long.MaxValue, CommonUtils.HexToInt64("0x7FFFFFFFFFFFFFFF"));
            Assert.Equal(ulong.MaxValue, CommonUtils.HexToUInt64("&HFFFFFFFFFFFFFFFF"));
            // The String variants return the decimal text of the reinterpreted value.
            Assert.Equal("-1", CommonUtils.HexToSByteString("0xFF"));
            Assert.Equal("171", CommonUtils.HexToByteString("0xAB"));
            Assert.Equal("-1", CommonUtils.HexToShortString("0xFFFF"));
            Assert.Equal("65535", CommonUtils.HexToUShortString("0xFFFF"));
            Assert.Equal("16", CommonUtils.HexToIntString("0x10"));
            Assert.Equal("4294967295", CommonUtils.HexToUIntString("0xFFFFFFFF"));
            // Sixteen F digits give "-1" as Int64 and the full 18446744073709551615 as UInt64.
            Assert.Equal("-1", CommonUtils.HexToInt64String("0xFFFFFFFFFFFFFFFF"));
            Assert.Equal("18446744073709551615", CommonUtils.HexToUInt64String("0xFFFFFFFFFFFFFFFF"));
            // The expected text comes from ToString, so the culture's decimal separator matches.
            Assert.Equal(1.5.ToString(), CommonUtils.HexToFloatString("0x1.8"));
            Assert.Equal(2.75.ToString(), CommonUtils.HexToDoubleString("0x2.C"));
            // Each digit after the point is another power of 16: 0xA.04 = 10 + 0/16 + 4/256 =
            // 10.015625.
            Assert.Equal(10.015625m.ToString(), CommonUtils.HexToDecimalString("0xA.04"));
        }

        [Fact]
        public void HexFractionsAreSixteenthsOfTheDigits() {
            Assert.Equal(1.5f, CommonUtils.HexToFloat("0x1.8"));
            Assert.Equal(10.015625, CommonUtils.HexToDouble("&HA.04"));
            Assert.Equal(2.75m, CommonUtils.HexToDecimal("&h2.C"));
            // A trailing point with no fraction digits still parses, here as 1.0.
            Assert.Equal(1.0, CommonUtils.HexToDouble("0x1."));
        }

        [Fact]
        public void ToHexAndHexFormat() {
            // Output is upper case with no prefix, and signed values are shown as two's complement
            // at the type's width.
            Assert.Equal("FF", CommonUtils.SByteToHex(-1));
            Assert.Equal("AB", CommonUtils.ByteToHex(171));
            Assert.Equal("FFFF", CommonUtils.ShortToHex(-1));
            Assert.Equal("FFFF", CommonUtils.UShortToHex(65535));
            Assert.Equal("10D530EF", CommonUtils.IntToHex(282407151));
            Assert.Equal("FFFFFFFF", CommonUtils.UIntToHex(uint.MaxValue));
            Assert.Equal("7FFFFFFFFFFFFFFF", CommonUtils.Int64ToHex(long.MaxValue));
            Assert.Equal("FFFFFFFFFFFFFFFF", CommonUtils.UInt64ToHex(ulong.MaxValue));
            // 2.5 = 2 + 8/16 gives "2.8", 0.75 = 12/16 gives "0.C", and 1.25 = 1 + 4/16 gives
            // "1.4". A whole number like 16 gives "10" with no point.
            Assert.Equal("2.8", CommonUtils.FloatToHex(2.5f));
            Assert.Equal("0.C", CommonUtils.DoubleToHex(0.75));
            Assert.Equal("1.4", CommonUtils.DecimalToHex(1.25m));
            Assert.Equal("10", CommonUtils.DoubleToHex(16));

            // The prefix must start the string: a leading space, no prefix, or null all give
            // false.
            Assert.True(CommonUtils.ContainsHexKeyword("0x1F"));
            Assert.True(CommonUtils.ContainsHexKeyword("&h1.8"));
            Assert.False(CommonUtils.ContainsHexKeyword(" 0x1F"));
            Assert.False(CommonUtils.ContainsHexKeyword("1F"));
            Assert.False(CommonUtils.ContainsHexKeyword(null));
            // The format keeps the prefix exactly as written, case included, with {0} where the
            // digits go. Text without a prefix gives "".
            Assert.Equal("0x{0}", CommonUtils.GetHexFormat("0x1F"));
            Assert.Equal("&H{0}", CommonUtils.GetHexFormat("&H1F"));
            Assert.Equal("&h{0}", CommonUtils.GetHexFormat("&h1F"));
            Assert.Equal("", CommonUtils.GetHexFormat("1F"));
        }

        [Fact]
        public void PointerAndSixtyFourBitReinterpretation() {
            // Reinterprets the bits rather than range-checking: all ones unsigned becomes -1
            // signed, and small values pass through unchanged. Passing ulong.MaxValue to UIntPtr
            // needs a 64-bit process.
            Assert.Equal(new IntPtr(-1), CommonUtils.UIntPtrToIntPtr(new UIntPtr(ulong.MaxValue)));
            Assert.Equal(new UIntPtr(ulong.MaxValue), CommonUtils.IntPtrToUIntPtr(new IntPtr(-1)));
            Assert.Equal(new IntPtr(5), CommonUtils.UIntPtrToIntPtr(new UIntPtr(5u)));
            // The 64-bit conversions follow the same bit-for-bit rule: ulong.MaxValue maps to -1
            // and back, and 42 is unchanged.
            Assert.Equal(-1L, CommonUtils.UInt64ToInt64(ulong.MaxValue));
            Assert.Equal(ulong.MaxValue, CommonUtils.Int64ToUInt64(-1L));
            Assert.Equal(42UL, CommonUtils.Int64ToUInt64(42L));
        }
    }
}
