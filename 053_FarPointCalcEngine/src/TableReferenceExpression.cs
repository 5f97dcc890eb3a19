using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// A structured reference to a table, as Table1[Sales] or Table1[[#Headers],[Qty]:[Price]].
    /// The table is kept as the object the caller gave; a column index of -1 means no column part.
    /// </summary>
    [Serializable]
    public class TableReferenceExpression : Expression
    {
        private object tableData;
        private StructuredTableReferenceKeywordType keyword;
        private bool hasSpaceAfterFirstKeyword;
        private bool hasSpaceBefore;
        private int firstColumnIndex;
        private int lastColumnIndex;

        /// <summary>
        /// The whole table, as Table1[].
        /// </summary>
        public TableReferenceExpression(object tableData)
            : this(tableData, StructuredTableReferenceKeywordType.None)
        {
        }

        public TableReferenceExpression(object tableData, StructuredTableReferenceKeywordType keyword)
            : this(tableData, keyword, false, false, -1, -1)
        {
        }

        public TableReferenceExpression(object tableData, StructuredTableReferenceKeywordType keyword, bool hasSpaceAfterFirstKeyword, bool hasSpaceBefore, int firstColumnIndex, int lastColumnIndex)
        {
            this.tableData = tableData;
            this.keyword = keyword;
            this.hasSpaceAfterFirstKeyword = hasSpaceAfterFirstKeyword;
            this.hasSpaceBefore = hasSpaceBefore;
            this.firstColumnIndex = firstColumnIndex;
            this.lastColumnIndex = lastColumnIndex;
        }

        public object TableData
        {
            get
            {
                return tableData;
            }
        }

        public StructuredTableReferenceKeywordType Keyword
        {
            get
            {
                return keyword;
            }
        }

        /// <summary>
        /// Whether the text had a space after the first item's separator, kept for round trips.
        /// </summary>
        public bool HasSpaceAfterFirstKeyword
        {
            get
            {
                return hasSpaceAfterFirstKeyword;
            }
        }

        /// <summary>
        /// Whether the text had a space before the closing bracket, kept for round trips.
        /// </summary>
        public bool HasSpaceBefore
        {
            get
            {
                return hasSpaceBefore;
            }
        }

        public int FirstColumnIndex
        {
            get
            {
                return firstColumnIndex;
            }
        }

        public int LastColumnIndex
        {
            get
            {
                return lastColumnIndex;
            }
        }
    }
}
