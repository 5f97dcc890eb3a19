/*
 * Recognizes a base character followed by one of the variation selectors it accepts, and builds
 * such pairs. The static table maps each base code point to a bit mask, and RangeStart fixes the
 * selector that bit 0 stands for. TryMatchVariation checks the text at an index against that mask
 * and reports how many UTF-16 units the pair takes. GetVariationSequence attaches the selector for
 * bit 0 to any base found in the table. Both methods read only the shared table, and neither
 * throws.
 */
using System.Collections.Generic;

internal static partial class CodeRangeTable
{
    /// <summary>
    /// Maps a base code point to a bit mask of the variation selectors it accepts, taken relative
    /// to RangeStart. A selector matches when the bit at its offset from RangeStart is set in the
    /// mask.
    /// </summary>
    private static readonly Dictionary<int, int> mappings = new Dictionary<int, int>{
    {917505,127},
    {917536,17},
    {917537,5},
    {917538,2},
    {917539,1},
    {917540,1},
    {917541,1},
    {917542,17},
    {917543,17},
    {917544,17},
    {917545,17},
    {917546,17},
    {917547,17},
    {917548,5},
    {917549,5},
    {917550,5},
    {917551,17},
    {917552,17},
    {917553,17},
    {917554,17},
    {917555,17},
    {917556,17},
    {917557,17},
    {917558,17},
    {917559,17},
    {917560,17},
    {917561,17},
    {917562,17},
    {917563,17},
    {917564,17},
    {917565,17},
    {917566,17},
    {917567,17},
    {917568,17},
    {917569,17},
    {917570,17},
    {917571,17},
    {917572,17},
    {917573,17},
    {917574,17},
    {917575,17},
    {917576,1},
    {917577,1},
    {917578,1},
    {917579,1},
    {917580,1},
    {917581,1},
    {917582,1},
    {917583,1},
    {917584,1},
    {917585,1},
    {917586,1},
    {917587,1},
    {917588,1},
    {917589,1},
    {917590,1},
    {917591,1},
    {917592,1},
    {917593,1},
    {917594,1},
    {917595,1},
    {917596,1},
    {917597,1},
    {917598,1},
    {917599,1},
    {917600,1},
    {917601,5},
    {917602,17},
    {917603,17},
    {917604,17},
    {917605,17},
    {917606,17},
    {917607,5},
    {917608,5},
    {917609,5},
    {917610,5},
    {917611,5},
    {917612,5},
    {917613,5},
    {917614,5},
    {917615,5},
    {917616,5},
    {917617,5},
    {917618,5},
    {917619,5},
    {917620,5},
    {917621,5},
    {917622,5},
    {917623,5},
    {917624,5},
    {917625,5},
    {917626,5},
    {917627,5},
    {917628,5},
    {917629,5},
    {917630,5},
    {917631,5},
    {917760,15},
    {917761,127},
    {917762,127},
    {917763,127},
    {917764,127},
    {917765,127},
    {917766,127},
    {917767,127},
    {917768,127},
    {917769,127},
    {917770,127},
    {917771,127},
    {917772,127},
    {917773,127},
    {917774,127},
    {917775,127},
    {917776,63},
    {917777,63},
    {917778,63},
    {917779,63},
    {917780,63},
    {917781,63},
    {917782,63},
    {917783,63},
    {917784,125},
    {917785,127},
    {917786,127},
    {917787,127},
    {917788,111},
    {917789,111},
    {917790,111},
    {917791,111},
    {917792,111},
    {917793,111},
    {917794,32},
    {917795,63},
    {917796,111},
    {917797,127},
    {917798,127},
    {917799,127},
    {917800,127},
    {917801,127},
    {917802,24},
    {917803,63},
    {917804,126},
    {917805,127},
    {917806,127},
    {917807,119}
    };
    /// <summary>
    /// Bit n of a mask stands for the code point RangeStart + n.
    /// </summary>
    private const int RangeStart = 0xE0100;
    /// <summary>
    /// Returns true only when a listed base at index b is directly followed by an accepted
    /// selector; c then gives the length of the pair.
    /// </summary>
    public static bool TryMatchVariation(string a, int b, out int c)
    {
        // c is reset first so that it stays 0 on every false path.
        c = 0;

        try
        {
            // Invalid surrogates or an index out of range make this throw, and the catch below
            // turns that into false.
            int index = char.ConvertToUtf32(a, b);

            if (mappings.ContainsKey(index))
            {
                int mvsCount = mappings[index];

                string base_char = char.ConvertFromUtf32(index);

                // Requires at least one UTF-16 unit after the base character before the next code
                // point is read.
                if (b + base_char.Length < a.Length)
                {
                    int mvs_char = char.ConvertToUtf32(a, b + base_char.Length);

                    // For a mask of 17, selectors U+E0100 and U+E0104 are accepted. The
                    // comparison tests the individual bits of the mask.
                    int offset = mvs_char - RangeStart;
                    // The bounds check keeps the shift count between 0 and 31. C# masks larger
                    // counts, so without the check they would wrap onto low bits. A mask of 127
                    // sets bits 0 to 6 and accepts seven selectors.
                    if (offset >= 0 && offset < 32 && ((mvsCount >> offset) & 1) != 0)
                    {
                        c = c + base_char.Length;
                        // Every selector from RangeStart to RangeStart + 31 lies above U+FFFF, so
                        // it takes a surrogate pair of two units. Table keys are also above
                        // 0xFFFF, so a match gives c = 2 + 2 = 4.
                        c = c + 2;
                        return true;
                    }
                }

                return false;
            }

            return false;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// c receives the length of the code point at b even when no sequence is built. r stays empty
    /// when b is past the end or the code point is not in the table.
    /// </summary>
    public static string GetVariationSequence(string a, int b, ref int c)
    {
        c = 0;
        string r = string.Empty;

        try
        {
            if (b < a.Length)
            {
                int char_utf32_value = char.ConvertToUtf32(a, b);
                c = char.ConvertFromUtf32(char_utf32_value).Length;//获取原始字符长度

                //判断是否包含MVS选择字符
                if(mappings.ContainsKey(char_utf32_value))
                {
                    // Appends the selector for bit 0 whatever the base's mask holds.
                    r = char.ConvertFromUtf32(char_utf32_value) + char.ConvertFromUtf32(RangeStart);
                }
            }
        }
        catch
        {
            
        }

        // If an exception interrupts the work, whatever r held at that point is returned, and c
        // may already be set.
        return r;
    }
}
