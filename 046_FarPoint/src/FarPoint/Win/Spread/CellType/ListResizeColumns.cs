namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// How the columns of the drop-down list of a multiple-column combo box are sized.
    /// </summary>
    public enum ListResizeColumns
    {
        /// <summary>Each column gets the width of the kind of data it holds.</summary>
        ByDataType,
        /// <summary>Each column fits its widest item.</summary>
        FitWidestItem,
        /// <summary>Each column fits its widest item or its header, whichever is wider.</summary>
        FitWidestItemAndHeader,
    }
}
