namespace GrapeCity.Spreadsheet
{
    /// <summary>How the criteria of an auto filter column combine, or what they filter by (the worksheet's operator numbers).</summary>
    public enum AutoFilterOperator
    {
        /// <summary>Both criteria must hold.</summary>
        And = 1,

        /// <summary>The cells whose text is one of the values.</summary>
        Value = 7,

        /// <summary>The cells of a fill.</summary>
        FillColor = 8,

        /// <summary>The cells of a font colour.</summary>
        FontColor = 9,

        /// <summary>The cells showing a conditional format icon.</summary>
        IconFilter = 10,
    }
}
