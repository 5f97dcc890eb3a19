using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>One border line of a cell: its style and colour.</summary>
    [Serializable]
    public sealed class Border
    {
        public BorderLineStyle LineStyle { get; set; }

        public Color Color { get; set; }

        public Border Clone() => (Border)MemberwiseClone();
    }
}
