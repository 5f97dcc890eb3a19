namespace GrapeCity.Spreadsheet
{
    /// <summary>The font of a range or a style as programs change it; setting a part sets it on every cell.</summary>
    public interface IFont
    {
        string Name { get; set; }

        double Size { get; set; }

        bool Bold { get; set; }

        bool Italic { get; set; }

        bool Strikethrough { get; set; }

        UnderlineStyle Underline { get; set; }

        Color Color { get; set; }

        FontStyle FontStyle { get; set; }

        bool Superscript { get; set; }

        bool Subscript { get; set; }

        ThemeFont ThemeFont { get; set; }

        /// <summary>Sets every part <paramref name="font"/> sets.</summary>
        void ApplyFont(Font font);
    }
}
