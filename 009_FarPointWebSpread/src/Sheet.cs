#pragma warning disable 1591

using System;
using System.ComponentModel;
using System.Xml.XPath;
using System.Web.UI;
using System.Web.UI.WebControls;
using FarPoint.Excel;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread {
    /// <summary>
    /// A view of the sheet's corner area. All state lives in the owning SheetView; the collections
    /// are created lazily and cached.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class SheetCorner 
    {
        internal SheetView sheetView;
        Cells cells;
        Columns columns;
        Rows rows;
        AlternatingRows alternating;

        internal SheetCorner(SheetView sheet) {
            sheetView = sheet;
        }

        /// <summary>
        /// Returns a collection representing all the cells in the header.
        /// </summary>
        /// <remarks>This collection provides access to features specific to the header.</remarks>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Cells Cells {
            get {
                if (cells == null) {
                    // The fourth flag set to true is what separates these corner collections from
                    // the other areas; Columns, Rows and AlternatingRows use the same flags.
                    cells = new Cells(sheetView, false, false, true, false);
                }
                return cells;
            }
        }

        /// <summary>
        /// Returns a collection representing all the columns in the header.
        /// </summary>
        /// <remarks>This collection provides access to features specific to the header.</remarks>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Columns Columns {
            get {
                if (columns == null) {
                    columns = new Columns(sheetView, false, false, true, false);
                }
                return columns;
            }
        }

        /// <summary>
        /// Returns a collection representing all the rows in the header.
        /// </summary>
        /// <remarks>This collection provides access to features specific to the header.</remarks>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Rows Rows {
            get {
                if (rows == null) {
                    rows = new Rows(sheetView, false, false, true, false);
                }
                return rows;
            }
        }

        /// <summary>
        /// Returns a collection representing all the alternating rows in the header.
        /// </summary>
        /// <remarks>This collection provides access to features specific to the header.</remarks>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AlternatingRows AlternatingRows {
            get {
                if (alternating == null) {
                    alternating = new AlternatingRows(sheetView, false, false, true, false);
                }
                return alternating;
            }
        }

        /// <summary>
        /// Gets or sets the default style for the cell.
        /// </summary>
        /// <exception cref="System.ArgumentNullException"></exception>
        /// <remarks>If you set this property to a null reference in Visual Studio .NET Design mode, it will be reset to the default value.</remarks>
        [FpDescription("SheetCorner.DefaultStyle"), Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.Repaint), NotifyParentProperty(true)]
        public StyleInfo DefaultStyle {
            get {
                return sheetView.SheetCornerStyle;
            }
            set {
                sheetView.SheetCornerStyle = value;
            }
        }

        /// <summary>
        /// Gets or sets the named style for the default cell.
        /// </summary>
        [FpDescription("SheetCorner.DefaultStyleName")]
        [DefaultValue("")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [TypeConverter(typeof(StyleNameConverter))]
        [RefreshProperties(RefreshProperties.Repaint), NotifyParentProperty(true)]
        public string DefaultStyleName {
            get {
                // The name is read and written at -1,-1, which is the corner's default slot. It
                // reads as empty when the style model does not support named styles.
                if (this.sheetView.SheetCornerStyleModel is INamedStyleSupport) {
                    return ((INamedStyleSupport)this.sheetView.SheetCornerStyleModel).GetDirectName(-1, -1);
                }
                return String.Empty;
            }
            set {
                if (this.sheetView.SheetCornerStyleModel is INamedStyleSupport) {
                    ((INamedStyleSupport)this.sheetView.SheetCornerStyleModel).SetDirectName(-1, -1, value);
                }
                // The corner style is re-initialized even when the model cannot store the name.
                this.sheetView.InitSheetCornerStyle();
            }
        }


        /// <summary>
        /// Gets or sets the number of rows in the header.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        [FpDescription("ColumnHeader.RowCount"), DefaultValue(1)]
        public int RowCount {
            get {
                return sheetView.SheetCornerDataModel.RowCount;
            }
            set {
                // Setting the current count again is a no-op and skips the range check. Any other
                // value must be between 0 and 256 inclusive, or ArgumentOutOfRangeException is
                // thrown.
                if (sheetView.SheetCornerDataModel.RowCount != value) {
                    if (0 <= value && value <= 256) {
                        sheetView.SheetCornerDataModel.RowCount = value;
                    }
                    else {
                        throw new ArgumentOutOfRangeException("value", "Value was out of the range: 0 to 256.");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of columns in the header.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        [FpDescription("RowHeader.ColumnCount"), DefaultValue(1)]
        public int ColumnCount {
            get {
                return sheetView.SheetCornerDataModel.ColumnCount;
            }
            set {
                // This follows the same rule as RowCount: an unchanged value is ignored, and a new
                // value must be between 0 and 256.
                if (sheetView.SheetCornerDataModel.ColumnCount != value) {
                    if (0 <= value && value <= 256) {
                        sheetView.SheetCornerDataModel.ColumnCount = value;
                    }
                    else {
                        throw new ArgumentOutOfRangeException("value", "Value was out of the range: 0 to 256.");
                    }
                }
            }
        }

        internal NamedStyleCollection NamedStyles {
            get {
                return sheetView.NamedStyles;
            }
        }
    }

}
namespace FarPoint.Web.Spread.Model {
    /// <summary>
    /// An object that performs calculations for a SheetDataModel.
    /// </summary>
    [Serializable]
    internal class RowCalc {

        private DefaultSheetDataModel dataModel;
        private int row;

        RowCalc nextAdjust;
        RowCalc previousAdjust;

        //
        // Dependency graph
        //

        RowCalc nextDirty;
        RowCalc previousDirty;

        HashSet cellListeners;
            internal HashSet CellListeners {
                get { return cellListeners; }
            }
        HashSet rowListeners;

        HashSet rowSliceListeners;

        HashSet columnListeners;

        /// <summary>
        /// RowSlice is a value type kept in a HashSet. Remove works by building an equal slice, so
        /// equality depends on the row, the offset and the count. The hash combines them with the
        /// factor 31.
        /// </summary>
        private struct RowSlice {
            private RowCalc row;
            private int columnOffset;
            private int columnCount;

            public RowSlice(RowCalc row, int columnOffset, int columnCount) {
                this.row = row;
                this.columnOffset = columnOffset;
                this.columnCount = columnCount;
            }

            public RowCalc Row {
                get { return row; }
            }

            public int ColumnOffset {
                get { return columnOffset; }
            }

            public int ColumnCount {
                get { return columnCount; }
            }

            public override int GetHashCode() {
                int hash = row.GetHashCode();
                hash = 31 * hash + columnOffset;
                hash = 31 * hash + columnCount;
                return hash;
            }
        }

        /// <summary>
        /// Creates instance of RowCalc with a specified owning data model and row index.
        /// </summary>
        public RowCalc(DefaultSheetDataModel dataModel, int row) {
            this.dataModel = dataModel;
            this.row = row;
        }

        public DefaultSheetDataModel DataModel {
            get { return dataModel; }
        }

        public int Row {
            get { return row; }
        }

        public RowCalc NextAdjust {
            get { return nextAdjust; }
            set { nextAdjust = value; }
        }

        public RowCalc PreviousAdjust {
            get { return previousAdjust; }
            set { previousAdjust = value; }
        }

        public RowCalc NextDirty {
            get { return nextDirty; }
            set { nextDirty = value; }
        }

        public RowCalc PreviousDirty {
            get { return previousDirty; }
            set { previousDirty = value; }
        }

        public bool HasListeners {
            get {
                // Empty sets that were created and then drained still count as having no
                // listeners.
                return (cellListeners != null && cellListeners.Count > 0) ||
                    (rowListeners != null && rowListeners.Count > 0) ||
                    (rowSliceListeners != null && rowSliceListeners.Count > 0) ||
                    (columnListeners != null && columnListeners.Count > 0);
            }
        }

        //
        // Delaying
        //

        /// <summary>
        /// Increment the dirty delay count for the cells in this row.
        /// </summary>    
        public void IncrementDelay() {
            // -1 is passed for the column and the column count, so the whole row is covered.
            dataModel.IncrementDelay(row, -1, 1, -1);
        }

        /// <summary>
        /// Increment the dirty delay count for the cells in this row.
        /// </summary>        
        public void IncrementDelay(int column, int columnCount) {
            dataModel.IncrementDelay(row, column, 1, columnCount);
        }

        /// <summary>
        /// Decrement the dirty delay count for the cells in this row..
        /// </summary>
        public void DecrementDelay() {
            dataModel.DecrementDelay(row, -1, 1, -1);
        }

        /// <summary>
        /// Decrement the dirty delay count for the cells in this row..
        /// </summary>
        public void DecrementDelay(int column, int columnCount) {
            dataModel.DecrementDelay(row, column, 1, columnCount);
        }

        //
        // Listening
        //

        /// <summary>
        /// Have the calculation engine start listening for changes to this row.
        /// </summary>
        public void StartListening(bool includeNames) {
            dataModel.LinkRowExpressions(row, 1, includeNames);
        }

        /// <summary>
        /// Have the calculation engine stop listening for changes to this row.
        /// </summary>
        public void StopListening(bool includeNames) {
            dataModel.UnlinkRowExpressions(row, 1, includeNames);
        }

        /// <summary>
        /// Adds a cell listener.
        /// </summary>
        public void AddCellListener(CellCalc cell) {
            if (cellListeners == null) {
                cellListeners = new HashSet();
            }
            cellListeners.Add(cell);
        }
        /// <summary>
        /// Removes a cell listener.
        /// </summary>
        public void RemoveCellListener(CellCalc cell) {
            if (cellListeners != null) {
                cellListeners.Remove(cell);
            }
        }

        /// <summary>
        /// Adds a row listener.
        /// </summary>
        public void AddRowListener(RowCalc row) {
            if (rowListeners == null) {
                rowListeners = new HashSet();
            }
            rowListeners.Add(row);
        }
        /// <summary>
        /// Removes a row listener.
        /// </summary>
        public void RemoveRowListener(RowCalc row) {
            if (rowListeners != null) {
                rowListeners.Remove(row);
            }
        }

        /// <summary>
        /// Adds a horizontal row range listener.
        /// </summary>
        public void AddRowListener(RowCalc row, int columnOffset) {
            if (rowSliceListeners == null) {
                rowSliceListeners = new HashSet();
            }
            // Slices are always created one column wide, so ColumnCount is 1 in the shown code.
            rowSliceListeners.Add(new RowSlice(row, columnOffset, 1));
        }

        /// <summary>
        /// Removes horizontal row range listener.
        /// </summary>
        public void RemoveRowListener(RowCalc row, int columnOffset) {
            if (rowSliceListeners != null) {
                rowSliceListeners.Remove(new RowSlice(row, columnOffset, 1));
            }
        }

        /// <summary>
        /// Adds a column listener.
        /// </summary>
        public void AddColumnListener(ColumnCalc column) {
            if (columnListeners == null) {
                columnListeners = new HashSet();
            }
            columnListeners.Add(column);
        }

        /// <summary>
        /// Removes a column listener.
        /// </summary>
        public void RemoveColumnListener(ColumnCalc column) {
            if (columnListeners != null) {
                columnListeners.Remove(column);
            }
        }

        //
        // Membership
        //

        /// <summary>
        /// Adds this row to the set of rows to be recomputed because their
        /// calculation engines have changed.
        /// </summary>
        public void AddToAdjust() {
            dataModel.CalcController.AddAdjustRow(this);
        }

        //
        // Dirtying
        //

        /// <summary>
        /// Adds this row to the set of rows to be recomputed because the cells
        /// they depend on have changed.
        /// </summary>
        public void AddToDirty() {
            dataModel.CalcController.AddDirtyRow(this);
        }

        /// <summary>
        /// Adds the cells of this row to the set of rows to be recomputed
        /// because the cells they depend on have changed.
        /// </summary>
        public void AddToDirty(int column, int columnCount) {
            dataModel.AddCellsToDirty(row, column, 1, columnCount);
        }

        // 
        // Adjusting/dirtying listeners
        // 

        /// <summary>
        /// Adjusts each cell, column, and row that depends on this row.
        /// </summary>
        public void AddListenersToAdjust(int column) {
            // The column argument is ignored here; every slice listener adjusts its whole row.
            if (cellListeners != null) {
                foreach (CellCalc cell in cellListeners) {
                    cell.AddToAdjust();
                }
            }
            if (rowListeners != null) {
                foreach (RowCalc row in rowListeners) {
                    row.AddToAdjust();
                }
            }
            if (rowSliceListeners != null) {
                foreach (RowSlice slice in rowSliceListeners) {
                    slice.Row.AddToAdjust();
                }
            }
            if (columnListeners != null) {
                foreach (ColumnCalc c in columnListeners) {
                    c.AddToAdjust();
                }
            }
        }

        //
        // Dependencies
        //

        /// <summary>
        /// Marks dirty all cells dependent on this row.
        /// </summary>
        public void AddListenersToDirty(int column) {
            if (cellListeners != null) {
                foreach (CellCalc cell in cellListeners) {
                    cell.AddToDirty();
                }
            }
            if (rowListeners != null) {
                foreach (RowCalc row in rowListeners) {
                    row.AddToDirty();
                }
            }
            if (rowSliceListeners != null) {
                foreach (RowSlice slice in rowSliceListeners) {
                    // A column of -1 means the whole row changed, so the dependent rows are
                    // dirtied entirely. Otherwise, the slice is shifted by its offset, and any
                    // shift that lands below column 0 is dropped.
                    if (column == -1) {
                        slice.Row.AddToDirty();
                    }
                    else {
                        if (column + slice.ColumnOffset >= 0) {
                            slice.Row.AddToDirty(column + slice.ColumnOffset, slice.ColumnCount);
                        }
                    }
                }
            }
            if (columnListeners != null) {
                foreach (ColumnCalc c in columnListeners) {
                    c.AddToDirty();
                }
            }
        }


        /// <summary>
        /// Increment the dirty delay count for the listeners of this row.
        /// </summary>        
        public void IncrementDelayOfListeners(int column) {
            if (cellListeners != null) {
                foreach (CellCalc cell in cellListeners) {
                    cell.IncrementDelay();
                }
            }
            if (rowListeners != null) {
                foreach (RowCalc row in rowListeners) {
                    row.IncrementDelay();
                }
            }
            if (rowSliceListeners != null) {
                foreach (RowSlice slice in rowSliceListeners) {
                    // Unlike AddListenersToDirty, -1 is not treated specially here: column plus
                    // the offset must be at least 0. Increment and decrement filter the same way,
                    // so the delay counts stay balanced.
                    if (column + slice.ColumnOffset >= 0) {
                        slice.Row.IncrementDelay(column + slice.ColumnOffset, slice.ColumnCount);
                    }
                }
            }
            if (columnListeners != null) {
                foreach (ColumnCalc c in columnListeners) {
                    c.IncrementDelay();
                }
            }
        }

        /// <summary>
        /// Decrement the dirty delay count for the listeners of this row.
        /// </summary>
        public void DecrementDelayOfListeners(int column) {
            if (cellListeners != null) {
                foreach (CellCalc cell in cellListeners) {
                    cell.DecrementDelay();
                }
            }
            if (rowListeners != null) {
                foreach (RowCalc row in rowListeners) {
                    row.DecrementDelay();
                }
            }
            if (rowSliceListeners != null) {
                foreach (RowSlice slice in rowSliceListeners) {
                    if (column + slice.ColumnOffset >= 0) {
                        slice.Row.DecrementDelay(column + slice.ColumnOffset, slice.ColumnCount);
                    }
                }
            }
            if (columnListeners != null) {
                foreach (ColumnCalc c in columnListeners) {
                    c.DecrementDelay();
                }
            }
        }

        public override string ToString() {
            return "{RowCalc}";
        }
    }

}
