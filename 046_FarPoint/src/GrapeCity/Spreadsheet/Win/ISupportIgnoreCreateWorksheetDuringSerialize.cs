namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// A sheet model that can be written without the worksheet it would create on reading: the sheet
    /// collection editor sets IgnoreCreateWorksheet before taking a style snapshot, and the model
    /// clears it again once it has been written.
    /// </summary>
    internal interface ISupportIgnoreCreateWorksheetDuringSerialize
    {
        bool IgnoreCreateWorksheet { get; set; }
    }
}
