using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The font of a cell.</summary>
    [Serializable]
    public sealed class Font
    {
        public Font()
        {
            Name = "Calibri";
            Size = 11;
        }

        public string Name { get; set; }

        public double Size { get; set; }

        public bool Bold { get; set; }

        public bool Italic { get; set; }

        public bool Strikethrough { get; set; }

        public UnderlineStyle Underline { get; set; }

        public Color Color { get; set; }

        public Font Clone() => (Font)MemberwiseClone();
    }
}
