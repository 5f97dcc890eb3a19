using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// The special item of a structured table reference: Table1[#Headers], Table1[[#Data],[#Totals]]...
    /// </summary>
    public enum StructuredTableReferenceKeywordType
    {
        None = 0,
        All = 1,
        Data = 2,
        Headers = 3,
        Totals = 4,
        ThisRow = 5,
        DataAndHeaders = 6,
        DataAndTotals = 7,
    }
}
