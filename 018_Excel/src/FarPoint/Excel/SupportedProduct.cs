namespace FarPoint.Excel
{
    /// <summary>
    /// The product a callback object belongs to (see ISupportedProduct).
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public enum SupportedProduct
    {
        /// <summary>The Windows Forms grid.</summary>
        SpreadWin = 0,
        /// <summary>The ASP.NET grid.</summary>
        SpreadWeb = 1,
        /// <summary>The older Windows Forms grid.</summary>
        FarPointWin = 2,
        /// <summary>A desktop host other than the grid.</summary>
        Desktop = 3,
        /// <summary>Excel itself.</summary>
        Excel = 4,
        /// <summary>Only the workbook XML is produced.</summary>
        WorkbookXmlOnly = 5,
    }
}
