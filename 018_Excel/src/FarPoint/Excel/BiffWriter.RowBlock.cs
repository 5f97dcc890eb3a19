namespace FarPoint.Excel
{
    internal partial class BiffWriter
    {
        /// <summary>
        /// The information of one row (a ROW record) or of a run of columns (a COLINFO record):
        /// the row or first column, the last column (exclusive for a row), the height in twips or
        /// the width in pixels, visibility, outline and cell format.
        /// </summary>
        internal class RowBlock
        {
            internal ushort _first;
            internal ushort _colFirst;
            internal ushort _last;
            internal ushort _size;
            internal bool _isZeroSize;
            internal bool _isHidden;
            internal byte _level;
            internal bool _isCollapsed;
            internal bool _isDefaultStyle;
            internal bool _isNonDefaultDyZero;

            /// <summary>The host's format index, or -1 for the default format.</summary>
            internal short StyleIndex = -1;

            /// <summary>True for the block that stands for every column at the default width.</summary>
            internal bool IsDefaultWidthCol;
        }
    }
}
