using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>Sides of a cell.</summary>
    [Flags]
    public enum BorderSides
    {
        None = 0,
        Left = 1,
        Top = 2,
        Right = 4,
        Bottom = 8,
    }
}
