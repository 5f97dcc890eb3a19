namespace GrapeCity.Spreadsheet
{
    /// <summary>WorksheetType values as the callers name them.</summary>
    public enum WorksheetType
    {
        Default = 0,
        Chart = 1,
        Chart2 = 2,
        ChartSheet = 3,
        Chartsheet = 4,
        Custom = 5,
        DatasheetEditor = 6,
        Excel2013 = 7,
        Excel4IntlMacroSheet = 8,
        ExternalSheet = 9,
        Macro = 10,
        Normal = 11,
        OLEPictureSheet = 12,
        PDFSheet = 13,
        PrintDocument = 14,
        PrintSheet = 15,
        Root = 16,
        Sheet = 17,
        Spread = 18,
        SpreadsheetCore = 19,
        Table = 20,
        VBAModule = 21,
        Worksheet = 22,
    }
}
