using System;
using System.ComponentModel;
using System.Drawing.Design;
using FarPoint.Win.Spread.Model;
namespace FarPoint.Win.Spread
{
    #region SheetCorner class

    /// <summary>
    /// Represents the sheet corner area of a spreadsheet.
    /// </summary>
    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class SheetCorner
    {
        /// <summary>
        /// Like the row header, the sheet corner only forwards to the owning sheet and holds no
        /// state apart from lazily created collections.
        /// </summary>
        internal SheetCorner(SheetView sheetView)
        {
            this.OwnerSheet = sheetView;
        }

        // Internal members
        internal SheetView OwnerSheet;


        // Private members
        private Cells cells;
        private Columns columns;
        private Rows rows;
        private AlternatingRows alternatingRows;


        /// <summary>
        /// Gets the Cells object that contains all the cell set information for the cells in the sheet corner.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Cells Cells
        {
            get
            {
                if (this.cells == null)
                {
                    // The flag pattern (false, false, true, false) selects the sheet corner area.
                    cells = new Cells(OwnerSheet, false, false, true, false);
                }
                return cells;

            }
        }

        /// <summary>
        /// Gets the Columns object that is used to get or set the column information of the columns 
        /// in the sheet corner.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Columns Columns
        {
            get
            {
                if (this.columns == null)
                {
                    columns = new Columns(OwnerSheet, false, false, true, false);
                }
                return columns;

            }
        }

        /// <summary>
        /// Gets the Rows object that is used to get or set information on the rows in the sheet corner.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Rows Rows
        {
            get
            {
                if (this.rows == null)
                {
                    rows = new Rows(OwnerSheet, false, false, true, false);
                }
                return rows;

            }
        }

        /// <summary>
        /// Gets the AlternatingRows object that defines the alternating rows in the sheetcorner.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AlternatingRows AlternatingRows
        {
            get
            {
                if (this.alternatingRows == null)
                {
                    alternatingRows = new AlternatingRows(OwnerSheet, false, false, true, false);
                }
                return alternatingRows;

            }
        }

        /// <summary>
        /// Gets or sets the default style of the sheet corner area.
        /// </summary>
        /// <value>A <see cref="FarPoint.Win.Spread.StyleInfo"/> object that indicates the default style.</value>
        [
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		NotifyParentProperty(true),
		RefreshProperties(RefreshProperties.Repaint)
        ]
        public StyleInfo DefaultStyle
        {
            // Unlike the row header, the style is assigned straight to the sheet, with no apply
            // step or internal variant.
            get { return OwnerSheet.SheetCornerStyle; }
            set { OwnerSheet.SheetCornerStyle = value; }
        }

        /// <summary>
        /// Gets or sets the default named style of the SheetCorner.
        /// </summary>
        /// <remarks>
        /// <para>The Style Name refers to styles in the NamedStyles collection.</para>
        /// </remarks>
        [
		DefaultValue(""),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		NotifyParentProperty(true),
		RefreshProperties(RefreshProperties.Repaint),
		TypeConverter(typeof(FarPoint.Win.Spread.StyleNameConverter))
        ]
        public string DefaultStyleName
        {
            get
            {
                if (OwnerSheet.SheetCornerStyleModel is INamedStyleSupport)
                {
                    return ((INamedStyleSupport)OwnerSheet.SheetCornerStyleModel).GetDirectName(-1, -1);
                }
                return string.Empty;
            }
            set
            {
                if (OwnerSheet.SheetCornerStyleModel is INamedStyleSupport)
                {
                    ((INamedStyleSupport)OwnerSheet.SheetCornerStyleModel).SetDirectName(-1, -1, value);
                }
                // Rebinding runs whether or not the name could be stored.
                OwnerSheet.BindCornerStyle();
            }
        }

        /// <summary>
        /// Gets or sets the horizontal line information for the sheet corners.
        /// </summary>
        [
        FpDescription("SheetView.SheetCornerHorizontalGridLine"),
		TypeConverter(typeof(GridLineConverter))
        ]
        public GridLine HorizontalGridLine
        {
            get { return OwnerSheet.SheetCornerHorizontalGridLine; }
            set { OwnerSheet.SheetCornerHorizontalGridLine = value; }
        }

        /// <summary>
        /// Gets or sets the vertical line information for the sheet corners.
        /// </summary>
        [FpDescription("SheetView.SheetCornerVerticalGridLine"),
		TypeConverterAttribute(typeof(GridLineConverter))]
        public GridLine VerticalGridLine
        {
            get { return OwnerSheet.SheetCornerVerticalGridLine; }
            set { OwnerSheet.SheetCornerVerticalGridLine = value; }
        }

        /// <summary>
        /// Gets or sets the number of rows in the sheet corner.
        /// </summary>
        /// <value>An integer value that specifies the number of rows in the sheet corner.</value>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DefaultValue(1)
        ]
        public int RowCount
        {
            // Unlike RowHeader.ColumnCount, this reads the corner data model with no null check.
            get { return this.OwnerSheet.SheetCornerDataModel.RowCount; }
            set
            {
                if (this.OwnerSheet.SheetCornerDataModel.RowCount != value)
                {
                    // Allowed range is 0 to 256 inclusive; an equal value skips the check
                    // entirely.
                    if ((0 <= value) && (value <= 256))
                    {
                        this.OwnerSheet.SheetCornerDataModel.RowCount = value;
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("value", SpreadResources.ResourceStrings2.GetString("RalraNo.ValueOutOfRangeFrom0To256"));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of columns in the sheet corner.
        /// </summary>
        /// <value>An integer value that specifies the number of columns in the sheet corner.</value>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DefaultValue(1)
        ]
        public int ColumnCount
        {
            get { return this.OwnerSheet.SheetCornerDataModel.ColumnCount; }
            set
            {
                if (this.OwnerSheet.SheetCornerDataModel.ColumnCount != value)
                {
                    // Uses the same 0 to 256 inclusive limit as RowCount.
                    if ((0 <= value) && (value <= 256))
                    {
                        this.OwnerSheet.SheetCornerDataModel.ColumnCount = value;
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("value", SpreadResources.ResourceStrings2.GetString("RalraNo.ValueOutOfRangeFrom0To256"));
                    }
                }
            }
        }
        private bool ShouldSerializeCells()
        {
            return !OwnerSheet.filterBarStyleLocked;
        }
        private bool ShouldSerializeColumns()
        {
            return !OwnerSheet.filterBarStyleLocked;
        }
        private bool ShouldSerializeRows()
        {
            return !OwnerSheet.filterBarStyleLocked;
        }
        private bool ShouldSerializeAlternatingRows()
        {
            return !OwnerSheet.filterBarStyleLocked;
        }

        /// <overloads>Determines whether to serialize the <see cref="DefaultStyle"/> property.</overloads>
        /// <summary>
        /// Determines whether to serialize the <see cref="DefaultStyle"/> property.
        /// </summary>
        /// <returns>
        /// <b>True</b> if the <see cref="DefaultStyle"/> property should be persisted; otherwise, <b>false</b>.
        /// </returns>
        protected bool ShouldSerializeDefaultStyle()
        {
            if (OwnerSheet.filterBarStyleLocked || this.DefaultStyleName != string.Empty) return false;
            // The parent is removed on a copy so that only the locally set attributes decide
            // whether the style is saved.
            StyleInfo info = new StyleInfo(this.DefaultStyle);
            string savedParent = info.Parent;
            info.Parent = null;
            // Saved when local attributes exist or the parent is not the standard sheet corner
            // default.
            return (!info.IsEmpty ||
                !savedParent.Equals(DefaultStyleCollection.CornerDefault.Name));
        }


        /// <summary>
        /// Gets the sheet view.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public SheetView SheetView
        {
            get { return OwnerSheet; }
        }
    }

    #endregion
}
