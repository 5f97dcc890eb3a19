/*
 * Presents the column footer area of a SheetView as an object for the property grid. Every setting
 * is read from or written to the owning sheet, which holds the footer's data model, style model,
 * visibility and grid lines. Cells, Columns, Rows and AlternatingRows are built on first use
 * against that sheet and then cached. The ShouldSerialize methods decide which properties the
 * designer writes out, and most of them hold back while the sheet's isRowDirty flag is set. The
 * clipboard text methods check and clamp a cell range against the footer data model, then pass it
 * to SpreadSerializer to read or paste, and the aggregation methods forward to whichever footer
 * data model type is present.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using FarPoint.Win.Spread.Model;
using GrapeCity.CalcEngine;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Apart from the four cached collections this object keeps no state: every property reads or
    /// writes ownerSheet, so all changes show up on the sheet at once.
    /// </summary>
    [
        TypeConverter(
            typeof(System.ComponentModel.ExpandableObjectConverter))
    ]
    public class ColumnFooter
    {
        /// <summary>
        /// The sheet that every member reads and writes through, assigned by the constructor.
        /// </summary>
        internal SheetView ownerSheet;
        private Cells _cells;
        private Columns _cols;
        private Rows _rows;
        private AlternatingRows _altrows;

        internal ColumnFooter(SheetView sheetView)
        {
            ownerSheet = sheetView;
        }

        [Browsable(false)]
        public Cells Cells
        {
            get 
			{
                // Built on first access and cached, so later reads return the same instance;
                // Columns, Rows and AlternatingRows follow the same pattern with the same flag
                // arguments.
                if (_cells == null)
                {
                    _cells = new Cells(ownerSheet, false, false, false, true);
                }
                return _cells;
            }

        }

        [Browsable(false)]
        public Columns Columns
        {
            get 
			{
                if (_cols == null)
                {
                    _cols = new Columns(ownerSheet, false, false, false, true);
                }
                return _cols;
            }
        }

        [
            Browsable(false)
        ]
        public Rows Rows
        {
            get
            {
                if (_rows == null)
                {
                    _rows = new Rows(ownerSheet, false, false, false, true);
                }
                return _rows;
            }
        }

        [
            Browsable(false)
        ]
        public AlternatingRows AlternatingRows
        {
            get
            {
                if (_altrows == null)
                {
                    _altrows = new AlternatingRows(ownerSheet, false, false, false, true);
                }
                return _altrows;
            }
        }


        [Category("Appearance"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.Repaint),
        FpDescription("ColumnFooter.DefaultStyle")]
        public StyleInfo DefaultStyle
        {
            get 
			{
                return ownerSheet.ColumnFooterDefault;
            }
			// The public setter passes false to SetColumnFooterStyle, while DefaultStyleRaw passes
			// true; both getters return the same sheet value.
			set
			{
				ownerSheet.SetColumnFooterStyle(value, false);
			}
        }



        /// <summary>
        /// Internal twin of DefaultStyle whose setter passes true instead of false to
        /// SetColumnFooterStyle.
        /// </summary>
        internal StyleInfo DefaultStyleRaw
        {
            get { return ownerSheet.ColumnFooterDefault; }
            set { ownerSheet.SetColumnFooterStyle(value, true); }
        }

        [
        DefaultValue(""),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.Repaint),
        FpDescription("ColumnFooter.DefaultStyleName"),
        TypeConverter(typeof(StyleNameConverter))
        ]
        public string DefaultStyleName
        {
            get
            {
                // When the style model lacks INamedStyleSupport, the getter yields an empty string
                // and the setter keeps no name but still refreshes the footer style.
                if (ownerSheet.ColumnFooterStyleModel is INamedStyleSupport)
                    return ((INamedStyleSupport)ownerSheet.ColumnFooterStyleModel).GetDirectName(-1, -1);
                return string.Empty;
            }
            set
            {
                if (ownerSheet.ColumnFooterStyleModel is INamedStyleSupport)
                    ((INamedStyleSupport)ownerSheet.ColumnFooterStyleModel).SetDirectName(-1, -1, value);
                ownerSheet.RefreshColumnFooterStyle();
            }
        }








        [DefaultValue(false),
        FpDescription("ColumnFooter.Visible")
        ]
        public bool Visible
        {
            get
			{
                return ownerSheet.ColumnFooterVisible;
            }
            set
            {
				ownerSheet.ColumnFooterVisible = value;
            }
        }

		[FpDescription("ColumnFooter.Name")]
        public string Name
        {
            get
            {
                // Only data models that implement INameSupport carry a name; for any other model
                // the getter returns empty and the setter does nothing.
                if (ownerSheet.ColumnFooterDataModel is INameSupport)
                    return (ownerSheet.ColumnFooterDataModel as INameSupport).Name;
                return string.Empty;
            }
            set
            {
                if (ownerSheet.ColumnFooterDataModel is INameSupport)
                {
                  (ownerSheet.ColumnFooterDataModel as INameSupport).Name = value;
                }
            }
        }

        private bool ShouldSerializeName()
        {
            // Name is not written for a SubDefaultSheetDataModel, nor for an AggregationDataModel
            // whose name was assigned automatically; every other model writes it.
            if (ownerSheet.ColumnFooterDataModel is SubDefaultSheetDataModel) return false;
            
            if (ownerSheet.ColumnFooterDataModel is AggregationDataModel)
            {
                AggregationDataModel model = (AggregationDataModel)SheetView.ColumnFooterDataModel;
                if (model.nameIsAutomatic) return false;
            }
            
            return true;
        }

		[
		Category("Appearance"),
		FpDescription("ColumnHeader.HorizontalGridLine"),
		TypeConverter(typeof(GridLineTypeConverter))
		]
		public GridLine HorizontalGridLine
		{
			get
			{
				return ownerSheet.ColumnFooterHorizontalGridLine;
			}
			set
			{
                ownerSheet.ColumnFooterHorizontalGridLine = value;
			}
		}

		[
		Category("Appearance"),
		FpDescription("ColumnHeader.VerticalGridLine"),
		TypeConverter(typeof(GridLineTypeConverter))
		]
		public GridLine VerticalGridLine
		{
			get
			{
				return ownerSheet.ColumnFooterVerticalGridLine;
			}
			set
			{
                ownerSheet.ColumnFooterVerticalGridLine = value;
			}
		}








        #region ShouldSerialize

        private bool ShouldSerializeVisible()
        {
            if (ownerSheet.sheetSkin != null)
            {
                // With a skin, Visible is written only when it differs from the skin's
                // ShowColumnHeader flag. Without a skin, it is written only when true, matching
                // the DefaultValue attribute of false.
                return (Visible != ownerSheet.sheetSkin.ShowColumnHeader);
            }
            return Visible;
        }




        /// <summary>
        /// Cells, Columns and Rows are not written while the sheet's isRowDirty flag is set.
        /// </summary>
        private bool ShouldSerializeCells()
        {
            return (!ownerSheet.isRowDirty);
        }
        private bool ShouldSerializeColumns()
        {
            return (!ownerSheet.isRowDirty);
        }

        private bool ShouldSerializeRows()
        {
            return (!ownerSheet.isRowDirty);
        }

        private bool ShouldSerializeAlternatingRows()
        {
            // AlternatingRows is also skipped when the footer style model is a
            // SubDefaultSheetStyleModel.
            if (ownerSheet.ColumnFooterStyleModel is SubDefaultSheetStyleModel) return false;
            return (!ownerSheet.isRowDirty);
        }

		private bool ShouldSerializeDefaultStyle()
		{
            // Nothing is written while rows are dirty or when a named style is set, since the
            // non-empty DefaultStyleName is then the property that differs from its default.
            if (ownerSheet.isRowDirty ||  DefaultStyleName != string.Empty) return false;
			// The style is copied before Parent is cleared so the live footer default is left
			// unchanged; the copy is written if it has settings of its own or if its parent is not
			// the skin column-footer style.
			StyleInfo si = new StyleInfo(DefaultStyle);
			string parentName = si.Parent;
			si.Parent = null;
			return (!si.IsEmpty || !parentName.Equals(FarPoint.Win.Spread.DefaultStyleCollection.SkinColumnFooterStyle.Name));
		}



        internal bool ShouldSerializeHorizontalGridLine()
        {
            // Written only when the line differs from the default raised LightGray line with a
            // ControlLightLight highlight, a ControlDark shadow and width -1, and a null line is
            // never written; a raised line whose Color alone is changed to Black, for example, is
            // written.
            GridLine gl = ownerSheet.ColumnFooterHorizontalGridLine;
            return gl != null &&
                (gl.Type != GridLineType.Raised ||
                   gl.Color != Color.LightGray ||
                   gl.HighlightColor != SystemColors.ControlLightLight ||
                   gl.ShadowColor != SystemColors.ControlDark ||
                   gl.Width != -1);
        }


        internal bool ShouldSerializeVerticalGridLine()
        {
            // Same default comparison as the horizontal line, applied to the vertical footer grid
            // line.
            GridLine gl = ownerSheet.ColumnFooterVerticalGridLine;
            return gl != null &&
                (gl.Type != GridLineType.Raised ||
                   gl.Color != Color.LightGray ||
                   gl.HighlightColor != SystemColors.ControlLightLight ||
                   gl.ShadowColor != SystemColors.ControlDark ||
                   gl.Width != -1);
        }

        #endregion

        [DefaultValue(1),
        FpDescription("ColumnFooter.RowCount")
        ]
        public int RowCount
        {
            get 
			{
                // Returns 0 when the sheet has no footer data model.
                if (ownerSheet.ColumnFooterDataModel != null)
                {
                    return ownerSheet.ColumnFooterDataModel.RowCount;
                }
                return 0;
            }
            set 
			{
                // Setting the current count does nothing; any other value must lie in 0 to 256
                // inclusive, so 257 or -1 throws ArgumentOutOfRangeException.
                if (ownerSheet.ColumnFooterDataModel.RowCount != value)
                {
                    if (0 <= value && value <= 256)
                    {
                        ownerSheet.ColumnFooterDataModel.RowCount = value;
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("value", SpreadResources.Strings.GetString("RalraNo.ValueOutOfRangeFrom0To256"));
                    }
                }
            }
        }

        public string GetClip(int row, int column, int rowCount, int columnCount)
        {
            ISheetDataModel model = ownerSheet.ColumnFooterDataModel;
            // An index may be -1 for the whole dimension or 0 to count-1; any other value throws
            // before clamping.
            if (row < -1 || model.RowCount <= row)
            {
                throw new ArgumentOutOfRangeException("row", row, String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex2"), (model.RowCount - 1).ToString()));
            }
            if (column < -1 || model.ColumnCount <= column)
            {
                throw new ArgumentOutOfRangeException("column", column, String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex4"), (model.ColumnCount - 1).ToString()));
            }

            // A -1 index selects the whole dimension from 0 and ignores the passed count.
            // Otherwise a negative or oversized count is cut to what remains: with 4 footer rows,
            // row 1 with rowCount 10 or -1 becomes rowCount 3.
            if (row == -1)
            {
                row = 0;
                rowCount = model.RowCount;
            }
            else if (rowCount <= -1 || rowCount > model.RowCount - row)
            {
                rowCount = model.RowCount - row;
            }
            if (column == -1)
            {
                column = 0;
                columnCount = model.ColumnCount;
            }
            else if (columnCount <= -1 || columnCount > model.ColumnCount - column)
            {
                columnCount = model.ColumnCount - column;
            }

            // Passes "\r\n" and "\t" as the separators; GetClipValue differs only in passing true
            // as the sixth argument.
            return FarPoint.Win.Spread.Model.SpreadSerializer.GetRangeText(ownerSheet, row, column, rowCount, columnCount, false,
                false, false, true, "\r\n", "\t", null,false);
        }

        public void SetAggregationType(int row, int column, AggregationType aggType)
        {
            // Aggregation-capable models store the type per cell, a SubDefaultSheetDataModel turns
            // it into an aggregate formula, and any other model ignores the call.
            if (ownerSheet.ColumnFooterDataModel is IAggregationSupport)
                (ownerSheet.ColumnFooterDataModel as AggregationDataModel).SetCellAggregationType(row, column, aggType);
            else if (ownerSheet.ColumnFooterDataModel is SubDefaultSheetDataModel)
                ((SubDefaultSheetDataModel)ownerSheet.ColumnFooterDataModel).SetAggregateFormula(row, column, aggType);
        }

        public void SetAggregationFormat(int row, int column, string aggFormat)
        {
            if (ownerSheet.ColumnFooterDataModel is IAggregationSupport)
                (ownerSheet.ColumnFooterDataModel as AggregationDataModel).SetCellAggregationFormat(row, column, aggFormat);

            else
            {
                // For models without aggregation support, the format is applied only when the
                // sheet has a Worksheet whose workbook flattens styles, by setting that footer
                // cell's NumberFormat; otherwise the call has no effect.
                var sheet = SheetView;
                var ws = sheet?.Worksheet;
                if (ws != null && ws.Workbook.Styles.IsFlattenStyles)
                    ws.ColumnFooter.Cells[row, column].NumberFormat = aggFormat;
            }
        }

        /// <summary>
        /// Checks and clamps the range exactly as GetClip does, and reads with true as the sixth
        /// GetRangeText argument.
        /// </summary>
        public string GetClipValue(int row, int column, int rowCount, int columnCount)
        {
            ISheetDataModel model = ownerSheet.ColumnFooterDataModel;
            if (row < -1 || model.RowCount <= row)
            {
                throw new ArgumentOutOfRangeException("row", row, String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex2"), (model.RowCount - 1).ToString()));
            }
            if (column < -1 || model.ColumnCount <= column)
            {
                throw new ArgumentOutOfRangeException("column", column, String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex4"), (model.ColumnCount - 1).ToString()));
            }

            if (row == -1)
            {
                row = 0;
                rowCount = model.RowCount;
            }
            else if (rowCount <= -1 || rowCount > model.RowCount - row)
            {
                rowCount = model.RowCount - row;
            }
            if (column == -1)
            {
                column = 0;
                columnCount = model.ColumnCount;
            }
            else if (columnCount <= -1 || columnCount > model.ColumnCount - column)
            {
                columnCount = model.ColumnCount - column;
            }
 
            return FarPoint.Win.Spread.Model.SpreadSerializer.GetRangeText(ownerSheet, row, column, rowCount, columnCount, true,
                false, false, true, "\r\n", "\t", null, false);
        }

        public void SetClip(int row, int column, int rowCount, int columnCount, string value)
        {
            bool bRestData = false;
            ISheetDataModel model = ownerSheet.ColumnFooterDataModel;
            // A null value returns before the index checks, so bad indices go unreported when the
            // text is null.
            if (value == null)
                return;
            if (row < -1 || model.RowCount <= row)
            {
                throw new ArgumentOutOfRangeException("row", row, String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex2"), (model.RowCount - 1).ToString()));
            }
            if (column < -1 || model.ColumnCount <= column)
            {
                throw new ArgumentOutOfRangeException("column", column, String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex4"), (model.ColumnCount - 1).ToString()));
            }
            // bRestData comes from the caller's rowCount before clamping, so -1 still sets it even
            // though rowCount is then replaced by the rows that remain.
            if (rowCount == -1)
            {
                bRestData = true;
            }
            if (row == -1)
            {
                row = 0;
                rowCount = model.RowCount;
            }
            else if (rowCount <= -1 || rowCount > model.RowCount - row)
            {
                rowCount = model.RowCount - row;
            }
            if (column == -1)
            {
                column = 0;
                columnCount = model.ColumnCount;
            }
            else if (columnCount <= -1 || columnCount > model.ColumnCount - column)
            {
                columnCount = model.ColumnCount - column;
            }
            // Newlines are normalized so the text splits on the "\r\n" separator passed to
            // PasteTextToCells.
            value = SpreadSerializer.NormalizeNewLines(value);

            SpreadSerializer.PasteTextToCells(ownerSheet, row, column, rowCount, columnCount, false,
                false, false, true, (string)value, "\r\n", "\t", null, bRestData, false,
                true, false, false, false);
        }

        /// <summary>
        /// Same null return, checks, clamping and bRestData rule as SetClip; only the sixth
        /// PasteTextToCells argument differs, true here.
        /// </summary>
        public void SetClipValue(int row, int column, int rowCount, int columnCount, string value)
        {
            bool bRestData = false;
            ISheetDataModel model = ownerSheet.ColumnFooterDataModel;
            if (value == null)
                return;
            if (row < -1 || model.RowCount <= row)
            {
                throw new ArgumentOutOfRangeException("row", row, String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex2"), (model.RowCount - 1).ToString()));
            }
            if (column < -1 || model.ColumnCount <= column)
            {
                throw new ArgumentOutOfRangeException("column", column, String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex4"), (model.ColumnCount - 1).ToString()));
            }
            if (rowCount == -1)
            {
                bRestData = true;
            }
            if (row == -1)
            {
                row = 0;
                rowCount = model.RowCount;
            }
            else if (rowCount <= -1 || rowCount > model.RowCount - row)
            {
                rowCount = model.RowCount - row;
            }
            if (column == -1)
            {
                column = 0;
                columnCount = model.ColumnCount;
            }
            else if (columnCount <= -1 || columnCount > model.ColumnCount - column)
            {
                columnCount = model.ColumnCount - column;
            }
            value = SpreadSerializer.NormalizeNewLines(value);
            SpreadSerializer.PasteTextToCells(ownerSheet, row, column, rowCount, columnCount, true,
                false, false, true, (string)value, "\r\n", "\t", null, bRestData, false,
                true, false, false, false);
        }

		public override string ToString()
		{
			return null;
		}


        internal NamedStyleCollection NamedStyles
        {
            get { return ownerSheet.NamedStyles; }
        }

        [Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public SheetView SheetView
        {
            get { return ownerSheet; }
        }

        /// <summary>
        /// Returns all ArrayFormulas in the current WorksheetData.
        /// </summary>
        /// <param name="length">The length of the returned array</param>
        /// <returns>Returns all ArrayFormulas in the current ColumnFooter.</returns>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public RangeReference[] GetAllArrayFormula(out int length)
        {
            // Only an AggregationDataModel footer has a footer sheet to search; any other model
            // yields null with length set to 0.
            ISheetDataModel model = ownerSheet.ColumnFooterDataModel;
            if (model is AggregationDataModel)
                return ((AggregationDataModel)model).footerSheet.GetAllArrayFormulaInSheet(out length);
            length = 0;
            return null;
        }
    }
}
