/*
 * Names input method editor modes with fixed values 0 to 13, given in alphabetical order of the
 * names.
 */
namespace GrapeCity.Spreadsheet
{
    /// <summary>ImeMode values as the callers name them.</summary>
    public enum ImeMode
    {
        Alpha = 0,
        AlphaFull = 1,
        Close = 2,
        Disable = 3,
        Hangul = 4,
        HangulFull = 5,
        Hiragana = 6,
        Inherit = 7,
        Katakana = 8,
        KatakanaHalf = 9,
        NoControl = 10,
        Off = 11,
        On = 12,
        OnHalf = 13,
    }
}
