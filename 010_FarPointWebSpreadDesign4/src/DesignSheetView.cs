/*
 * Extends SheetView so that inserting or removing rows and columns also shifts the header, footer
 * and span models that implement IRangeSupport. Each override first calls a SyncIndexOn helper
 * with the same arguments, then passes the position and count to each model in turn. The sheet's
 * StyleModel is shifted only while ChangeStyleModel is true, so that flag has to be set before the
 * row or column change for cell styles to move with it.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using FarPoint.Web.Spread;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread.Design4
{
    internal class DesignSheetView : SheetView
    {
        bool _changeStyleModel;
        /// <summary>
        /// When true, the four add and remove overrides also shift StyleModel; when false,
        /// StyleModel is left as is while the header, footer and span models still shift.
        /// </summary>
        public bool ChangeStyleModel
        {
            get { return this._changeStyleModel; }
            set { this._changeStyleModel = value; }
        }

        /// <summary>
        /// Runs after columns are inserted at column: every column header and column footer model
        /// that implements IRangeSupport receives the same column and count, and a model that does
        /// not is skipped without error.
        /// </summary>
        protected override void OnAddColumns(int column, int count)
        {
            // Called before any model is shifted, with the same arguments.
            SyncIndexOnAddColumns(column, count);

            if (ColumnHeaderDataModel is IRangeSupport)
            {
                ((IRangeSupport)ColumnHeaderDataModel).AddColumns(column, count);
            }

            if (ColumnHeaderStyleModel is IRangeSupport)
            {
                ((IRangeSupport)ColumnHeaderStyleModel).AddColumns(column, count);
            }

            if (ColumnHeaderSpanModel is IRangeSupport)
            {
                ((IRangeSupport)ColumnHeaderSpanModel).AddColumns(column, count);
            }

            // Unlike the other steps, this one depends on the ChangeStyleModel flag as well as on
            // IRangeSupport.
            if (ChangeStyleModel && StyleModel is IRangeSupport)
            {
                ((IRangeSupport)StyleModel).AddColumns(column, count);
            }

            if (ColumnFooterDataModel is IRangeSupport)
            {
                ((IRangeSupport)ColumnFooterDataModel).AddColumns(column, count);
            }

            if (ColumnFooterStyleModel is IRangeSupport)
            {
                ((IRangeSupport)ColumnFooterStyleModel).AddColumns(column, count);
            }

            if (ColumnFooterSpanModel is IRangeSupport)
            {
                ((IRangeSupport)ColumnFooterSpanModel).AddColumns(column, count);
            }
        }

        /// <summary>
        /// Row counterpart of OnAddColumns: only the row header data, style and span models and, if
        /// the flag is set, StyleModel are shifted; column footer models are not touched.
        /// </summary>
        protected override void OnAddRows(int row, int count)
        {
            SyncIndexOnAddRows(row, count);

            if (RowHeaderDataModel is IRangeSupport)
            {
                ((IRangeSupport)RowHeaderDataModel).AddRows(row, count);
            }

            if (RowHeaderStyleModel is IRangeSupport)
            {
                ((IRangeSupport)RowHeaderStyleModel).AddRows(row, count);
            }

            if (RowHeaderSpanModel is IRangeSupport)
            {
                ((IRangeSupport)RowHeaderSpanModel).AddRows(row, count);
            }

            if (ChangeStyleModel && StyleModel is IRangeSupport)
            {
                ((IRangeSupport)StyleModel).AddRows(row, count);
            }
        }

        /// <summary>
        /// Mirrors OnAddColumns step for step with RemoveColumns, so a model kept in sync on insert
        /// is also kept in sync on removal.
        /// </summary>
        protected override void OnRemoveColumns(int column, int count)
        {
            SyncIndexOnRemoveColumns(column, count);

            if (ColumnHeaderDataModel is IRangeSupport)
            {
                ((IRangeSupport)ColumnHeaderDataModel).RemoveColumns(column, count);
            }

            if (ColumnHeaderStyleModel is IRangeSupport)
            {
                ((IRangeSupport)ColumnHeaderStyleModel).RemoveColumns(column, count);
            }

            if (ColumnHeaderSpanModel is IRangeSupport)
            {
                ((IRangeSupport)ColumnHeaderSpanModel).RemoveColumns(column, count);
            }

            if (ChangeStyleModel && StyleModel is IRangeSupport)
            {
                ((IRangeSupport)StyleModel).RemoveColumns(column, count);
            }

            if (ColumnFooterDataModel is IRangeSupport)
            {
                ((IRangeSupport)ColumnFooterDataModel).RemoveColumns(column, count);
            }

            if (ColumnFooterStyleModel is IRangeSupport)
            {
                ((IRangeSupport)ColumnFooterStyleModel).RemoveColumns(column, count);
            }

            if (ColumnFooterSpanModel is IRangeSupport)
            {
                ((IRangeSupport)ColumnFooterSpanModel).RemoveColumns(column, count);
            }
        }

        /// <summary>
        /// Mirrors OnAddRows with RemoveRows, over the same row header models and the flag-guarded
        /// StyleModel.
        /// </summary>
        protected override void OnRemoveRows(int row, int count)
        {
            SyncIndexOnRemoveRows(row, count);

            if (RowHeaderDataModel is IRangeSupport)
            {
                ((IRangeSupport)RowHeaderDataModel).RemoveRows(row, count);
            }

            if (RowHeaderStyleModel is IRangeSupport)
            {
                ((IRangeSupport)RowHeaderStyleModel).RemoveRows(row, count);
            }

            if (RowHeaderSpanModel is IRangeSupport)
            {
                ((IRangeSupport)RowHeaderSpanModel).RemoveRows(row, count);
            }

            if (ChangeStyleModel && StyleModel is IRangeSupport)
            {
                ((IRangeSupport)StyleModel).RemoveRows(row, count);
            }

        }

    }
}
