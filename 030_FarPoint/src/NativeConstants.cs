/*
 * Groups integer and unsigned constants plus four nested flag and code enums; nothing here has
 * behaviour, and the values are meant to be combined with bitwise OR and tested with AND or
 * equality. Many members repeat a value under another name, and several ordinal names do not match
 * the bit they hold, so go by the number rather than the name. Values above int.MaxValue force the
 * uint type on their group.
 */
using System;

/// <summary>
/// Static, so it cannot be instantiated and serves only as a container for the constants and enums.
/// </summary>
internal static class NativeConstants
{
    /// <summary>
    /// Bits 0 and 1, so the two can be combined as 3 and tested separately with AND.
    /// </summary>
    public const uint UnicodeFlag = 1u;
    public const uint ForcedFlag = 2u;
    public const int NullOffset = 0;
    public const int OneOffset = 1;
    /// <summary>
    /// Signed values; cast to uint, -1 becomes 4294967295 (all bits set) and -2 becomes 4294967294
    /// (all but the lowest bit).
    /// </summary>
    public const int MinusOneValue = -1;
    public const int MinusTwoValue = -2;
    public const uint NoneFlag = 0u;
    /// <summary>
    /// 1 shifted left by 31, the top bit of a uint; it exceeds int.MaxValue, which is why this
    /// group is typed uint. Each following member down to EighthBitFlag halves the previous one,
    /// ending at 1 shifted left by 24.
    /// </summary>
    public const uint HighBitFlag = 2147483648u;
    public const uint SecondHighBitFlag = 1073741824u;
    public const uint ThirdBitFlag = 536870912u;
    public const uint FourthBitFlag = 268435456u;
    public const uint FifthBitFlag = 134217728u;
    public const uint SixthBitFlag = 67108864u;
    public const uint SeventhBitFlag = 33554432u;
    public const uint EighthBitFlag = 16777216u;
    /// <summary>
    /// Equals NinthBitFlag 8388608 plus TenthBitFlag 4194304 (bits 23 and 22); (x &amp;
    /// MaskFlagsCombined) == MaskFlagsCombined needs both bits, while a != 0 test is satisfied by
    /// either one.
    /// </summary>
    public const uint MaskFlagsCombined = 12582912u;
    /// <summary>
    /// Continues the halving at bit 23 and runs down to SixteenthBitFlag at bit 16, so the ordinal
    /// in each name does not count from the top bit.
    /// </summary>
    public const uint NinthBitFlag = 8388608u;
    public const uint TenthBitFlag = 4194304u;
    public const uint EleventhBitFlag = 2097152u;
    public const uint TwelfthBitFlag = 1048576u;
    public const uint ThirteenthBitFlag = 524288u;
    public const uint FourteenthBitFlag = 262144u;
    public const uint FifteenthBitFlag = 131072u;
    public const uint SixteenthBitFlag = 65536u;
    /// <summary>
    /// Repeat 131072 and 65536, the values of FifteenthBitFlag and SixteenthBitFlag, so OR-ing them
    /// with those members adds no new bits.
    /// </summary>
    public const uint SeventeenthBitFlag = 131072u;
    public const uint EighteenthBitFlag = 65536u;
    public const uint ZeroFlag = 0u;
    /// <summary>
    /// FlagGroupBase equals ThirdBitFlag (bit 29) and FlagGroupExtra equals FourteenthBitFlag (bit
    /// 18).
    /// </summary>
    public const uint FlagGroupBase = 536870912u;
    public const uint FlagGroupExtra = 262144u;
    /// <summary>
    /// 13565952 is 0xCF0000, the OR of bits 23, 22, 19, 18, 17 and 16; StyleMaskA and StyleMaskB
    /// are interchangeable.
    /// </summary>
    public const uint StyleMaskA = 13565952u;
    public const uint StyleMaskB = 13565952u;
    /// <summary>
    /// 2156396544 is 0x80880000, the OR of bits 31, 23 and 19; it lies beyond int range, so it must
    /// stay uint.
    /// </summary>
    public const uint StyleMaskC = 2156396544u;
    /// <summary>
    /// Same value as SecondHighBitFlag, bit 30.
    /// </summary>
    public const uint StyleFlagD = 1073741824u;
    public const uint FlagOne = 1u;
    public const uint FlagFour = 4u;
    public const uint FlagEight = 8u;
    public const uint FlagSixteen = 16u;
    public const uint FlagThirtyTwo = 32u;
    public const uint FlagSixtyFour = 64u;
    public const uint Flag128 = 128u;
    public const uint Flag256 = 256u;
    public const uint Flag512 = 512u;
    public const uint Flag1024 = 1024u;
    public const uint Flag4096 = 4096u;
    /// <summary>
    /// FlagNoneA, FlagNoneB and FlagNoneC are zero; x &amp; 0 is always zero, so a zero member can
    /// be tested only by comparing the whole value for equality.
    /// </summary>
    public const uint FlagNoneA = 0u;
    public const uint Flag8192 = 8192u;
    public const uint FlagNoneB = 0u;
    public const uint Flag16384 = 16384u;
    public const uint FlagNoneC = 0u;
    public const uint Flag65536 = 65536u;
    public const uint Flag131072 = 131072u;
    public const uint Flag262144 = 262144u;
    /// <summary>
    /// 768 is 512 | 256 (bits 9 and 8); FlagMaskGroupAlt, 392, is 256 | 128 | 8.
    /// </summary>
    public const uint FlagMaskGroup = 768u;
    public const uint FlagMaskGroupAlt = 392u;
    public const uint Flag524288 = 524288u;
    public const uint Flag1048576 = 1048576u;
    public const uint Flag4194304 = 4194304u;
    public const uint Flag33554432 = 33554432u;
    public const uint Flag134217728 = 134217728u;
    /// <summary>
    /// Sequential codes rather than bits; ModeOneAlt, ModeThreeAlt and ModeElevenAlt repeat 1, 3
    /// and 11, and C# rejects two case labels with the same constant in one switch, so only one
    /// name of each pair can appear there.
    /// </summary>
    public const int ModeNone = 0;
    public const int ModeOne = 1;
    public const int ModeOneAlt = 1;
    public const int ModeTwo = 2;
    public const int ModeThree = 3;
    public const int ModeThreeAlt = 3;
    public const int ModeFour = 4;
    public const int ModeFive = 5;
    public const int ModeSix = 6;
    public const int ModeSeven = 7;
    public const int ModeEight = 8;
    public const int ModeNine = 9;
    public const int ModeTen = 10;
    public const int ModeEleven = 11;
    public const int ModeElevenAlt = 11;
    public const int StateNone = 0;
    public const int StateOne = 1;
    public const int StateTwo = 2;
    public const int StateThree = 3;
    public const int StateFour = 4;
    public const uint FlagOneU = 1u;
    public const uint FlagTwoU = 2u;
    public const uint FlagFourU = 4u;
    public const uint FlagEightU = 8u;
    public const uint FlagSixteenU = 16u;
    public const uint Flag65536U = 65536u;
    public const uint Flag131072U = 131072u;
    public const uint Flag262144U = 262144u;
    public const uint Flag524288U = 524288u;
    /// <summary>
    /// Numbering starts at 1, so no Kind member equals a zero default int.
    /// </summary>
    public const int KindOne = 1;
    public const int KindTwo = 2;
    public const int KindThree = 3;
    public const int KindFour = 4;
    public const uint FlagOneB = 1u;
    public const uint FlagTwoB = 2u;
    public const uint FlagFourB = 4u;
    public const uint FlagSixteenB = 16u;
    public const int LevelNone = 0;
    public const int LevelOne = 1;
    public const int LevelTwo = 2;
    public const int LevelThree = 3;
    /// <summary>
    /// Each A/B pair holds the same number and can be used interchangeably.
    /// </summary>
    public const int ZeroA = 0;
    public const int ZeroB = 0;
    public const int OneA = 1;
    public const int OneB = 1;
    public const int TwoA = 2;
    public const int TwoB = 2;
    public const int ThreeA = 3;
    public const int ThreeB = 3;
    public const int Four = 4;
    public const int Five = 5;
    public const int SixA = 6;
    public const int SixB = 6;
    public const int SevenA = 7;
    public const int SevenB = 7;
    public const int Eight = 8;
    public const int ZeroC = 0;
    public const int OneC = 1;
    public const int ZeroD = 0;
    public const uint FlagZeroU = 0u;
    public const uint FlagOneUAlt = 1u;
    public const uint FlagZeroV = 0u;
    public const uint FlagOneV = 1u;
    /// <summary>
    /// Keeps only the low eight bits: 4660 (0x1234) &amp; 255 gives 52 (0x34).
    /// </summary>
    public const uint ByteMask = 255u;
    public const uint FlagOneW = 1u;
    public const uint FlagTwoW = 2u;
    public const uint FlagFourW = 4u;
    public const uint FlagEightW = 8u;
    public const uint FlagSixteenW = 16u;
    public const uint FlagThirtyTwoW = 32u;
    public const uint FlagSixtyFourW = 64u;
    public const uint Flag128W = 128u;
    public const uint Flag256W = 256u;
    public const uint Flag512W = 512u;
    public const uint Flag1024W = 1024u;
    public const uint Flag2048W = 2048u;
    public const uint Flag4096W = 4096u;
    public const uint Flag8192W = 8192u;
    /// <summary>
    /// Bits 29, 30 and 31, the three highest of a uint.
    /// </summary>
    public const uint Flag536870912W = 536870912u;
    public const uint Flag1073741824W = 1073741824u;
    public const uint Flag2147483648W = 2147483648u;
    /// <summary>
    /// All powers of two except ShiftSevenSixtyEight, which is 768, the sum 512 + 256.
    /// </summary>
    public const int ShiftSixteen = 16;
    public const int ShiftThirtyTwo = 32;
    public const int ShiftSixtyFour = 64;
    public const int ShiftOneTwentyEight = 128;
    public const int ShiftTwoFiftySix = 256;
    public const int ShiftFiveTwelve = 512;
    public const int ShiftSevenSixtyEight = 768;
    public const int ShiftTenTwentyFour = 1024;
    public const int BitOne = 1;
    public const int BitTwo = 2;
    public const int BitEight = 8;
    public const int BitThirtyTwo = 32;
    public const int BitSixtyFour = 64;
    public const int BitOneTwentyEight = 128;
    public const int BitFiveTwelve = 512;
    public const int BitTwoThousandFortyEight = 2048;
    public const int BitFourThousandNinetySix = 4096;
    public const int BitEightThousandOneHundredNinetyTwo = 8192;
    public const int BitSixteenThousandThreeHundredEightyFour = 16384;
    public const int BitSixtyFiveThousandFiveHundredThirtySix = 65536;
    /// <summary>
    /// Holds 131072, which is 1 shifted left by 17.
    /// </summary>
    public const int BitOneTwentyEightThousand = 131072;
    /// <summary>
    /// Repeat MinusTwoValue and MinusOneValue.
    /// </summary>
    public const int MinusTwoFlag = -2;
    public const int MinusOneFlag = -1;
    /// <summary>
    /// Codes 0 to 21 with Alt duplicates of 4, 8, 9, 10 and 17; the same switch limit as the Mode
    /// group applies.
    /// </summary>
    public const int CodeZero = 0;
    public const int CodeOne = 1;
    public const int CodeTwo = 2;
    public const int CodeThree = 3;
    public const int CodeFour = 4;
    public const int CodeFourAlt = 4;
    public const int CodeFive = 5;
    public const int CodeSix = 6;
    public const int CodeSeven = 7;
    public const int CodeEight = 8;
    public const int CodeNine = 9;
    public const int CodeTen = 10;
    public const int CodeEleven = 11;
    public const int CodeTwelve = 12;
    public const int CodeThirteen = 13;
    public const int CodeFourteen = 14;
    public const int CodeFifteen = 15;
    public const int CodeSixteen = 16;
    public const int CodeSeventeen = 17;
    public const int CodeEighteen = 18;
    public const int CodeEightAlt = 8;
    public const int CodeNineAlt = 9;
    public const int CodeTenAlt = 10;
    public const int CodeSeventeenAlt = 17;
    public const int CodeNineteen = 19;
    public const int CodeTwenty = 20;
    public const int CodeTwentyOne = 21;
    /// <summary>
    /// 61440 is 0xF000; B through J step by 16 up to 0xF090, K through S run from 0xF100 to 0xF180,
    /// and CommandMaskT is 0xF00F. Masking a value with 0xFFF0 leaves B through S unchanged and
    /// turns T into A.
    /// </summary>
    public const int CommandMaskA = 61440;
    public const int CommandMaskB = 61456;
    public const int CommandMaskC = 61472;
    public const int CommandMaskD = 61488;
    public const int CommandMaskE = 61504;
    public const int CommandMaskF = 61520;
    public const int CommandMaskG = 61536;
    public const int CommandMaskH = 61552;
    public const int CommandMaskI = 61568;
    public const int CommandMaskJ = 61584;
    public const int CommandMaskK = 61696;
    public const int CommandMaskL = 61712;
    public const int CommandMaskM = 61728;
    public const int CommandMaskN = 61744;
    public const int CommandMaskO = 61760;
    public const int CommandMaskP = 61776;
    public const int CommandMaskQ = 61792;
    public const int CommandMaskR = 61808;
    public const int CommandMaskS = 61824;
    public const int CommandMaskT = 61455;
    public const int FlagBitOne = 1;
    public const int FlagBitTwo = 2;
    public const int FlagBitFour = 4;
    public const int FlagBitEight = 8;
    public const int FlagBitSixteen = 16;
    public const int FlagBitThirtyTwo = 32;
    public const int FlagBitSixtyFour = 64;
    public const int FlagBitOneTwentyEight = 128;
    public const int FlagBitTwoFiftySix = 256;
    /// <summary>
    /// Follows FlagBitTwoFiftySix with 1024, so 512 has no member in this group.
    /// </summary>
    public const int FlagBitOneThousand = 1024;
    /// <summary>
    /// Nested masks: 6 is 4 | 2, 1031 is 1024 | 7, 1215 is 1024 | 191 and 1279 is 1024 | 255, so
    /// each mask's bits are contained in the next larger one.
    /// </summary>
    public const int MaskSix = 6;
    public const int MaskOneThousandThirtyOne = 1031;
    public const int MaskOneThousandTwoHundredFifteen = 1215;
    public const int MaskOneThousandTwoHundredSeventyNine = 1279;
    public const int ValueZero = 0;
    public const int ValueOne = 1;
    public const int ValueTwo = 2;
    /// <summary>
    /// 67567616 is 0x4070000 (bits 26, 18, 17 and 16); MaskLargeAlt, 9961472, is 0x980000 (bits 23,
    /// 20 and 19).
    /// </summary>
    public const int MaskLarge = 67567616;
    public const int MaskLargeAlt = 9961472;
    /// <summary>
    /// Typed int, unlike the uint members with the same values, so mixing them in one expression
    /// needs a cast.
    /// </summary>
    public const int Flag2097152 = 2097152;
    public const int Flag4194304B = 4194304;

    /// <summary>
    /// ExStyleA and ExStyleB share 32, and ExStyleG and ExStyleI share 512, so a value cannot tell
    /// which name was set, and Enum.ToString may show either one.
    /// </summary>
    [Flags]
    public enum WindowExStyles : uint
    {
        ExStyleA = 32u,
        ExStyleB = 32u,
        ExStyleC = 128u,
        ExStyleD = 16u,
        ExStyleE = 256u,
        ExStyleF = 2u,
        ExStyleG = 512u,
        ExStyleH = 8u,
        ExStyleI = 512u,
        ExStyleJ = 1024u,
        ExStyleK = 1u,
        ExStyleL = 4u,
        ExStyleM = 64u,
    }

    /// <summary>
    /// Bits 0 through 10, then ClassStyleL at bit 21; because of [Flags], a value of 3 prints as
    /// "ClassStyleA, ClassStyleB".
    /// </summary>
    [Flags]
    public enum ClassStyles : int
    {
        ClassStyleA = 1,
        ClassStyleB = 2,
        ClassStyleC = 4,
        ClassStyleD = 8,
        ClassStyleE = 16,
        ClassStyleF = 32,
        ClassStyleG = 64,
        ClassStyleH = 128,
        ClassStyleI = 256,
        ClassStyleJ = 512,
        ClassStyleK = 1024,
        ClassStyleL = 2097152,
    }

    /// <summary>
    /// Bits 0, 1 and 4.
    /// </summary>
    [Flags]
    public enum ProcessFlags : int
    {
        ProcessFlagA = 1,
        ProcessFlagB = 2,
        ProcessFlagC = 16,
    }

    /// <summary>
    /// The values are distinct powers of two but the enum lacks [Flags], so a combined value such
    /// as 5 prints as "5" rather than as member names.
    /// </summary>
    public enum SystemCommands : uint
    {
        SystemCommandA = 4u,
        SystemCommandB = 1024u,
        SystemCommandC = 2u,
        SystemCommandD = 1u,
        SystemCommandE = 32u,
        SystemCommandF = 2048u,
        SystemCommandG = 16u,
        SystemCommandH = 8u,
        SystemCommandI = 512u,
        SystemCommandJ = 256u,
        SystemCommandK = 128u,
        SystemCommandL = 64u,
    }
}
