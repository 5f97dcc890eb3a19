namespace GrapeCity.Spreadsheet
{
    /// <summary>Changes a style format in place.</summary>
    internal delegate void StyleModifier(ref StyleFormat format);

    /// <summary>What a font, fill or border accessor works on: the style it reads and the styles it changes.</summary>
    internal abstract class StyleTarget
    {
        /// <summary>The style the parts are read from (a range's first cell, combined with the styles below).</summary>
        internal abstract StyleFormat Read();

        /// <summary>Changes the style of every cell (or of the named style).</summary>
        internal abstract void Modify(StyleModifier modifier);
    }
}
