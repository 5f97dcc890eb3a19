using System;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Drawing;
using System.Drawing.Design;
using FarPoint.Web.Spread.Model;
using FarPoint.CalcEngine;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// This class defines the column in a spreadsheet.
    /// </summary>
    public class Column
    {
        internal SheetView sheetView;
        private int viewcolumn;
        private int viewcolumn2;
        private int column;
        private bool rowheader;
        private bool columnheader;
        private bool sheetCorner;
        private bool columnFooter;
        private bool isdefault;
        private StyleInfo styleInfo = new StyleInfo();

        /// <summary>
        /// Makes a single-column object, so the first and last view columns are both column. An index of -1
        /// marks the default column, which reads and writes the sheet-level defaults instead of a real
        /// column.
        /// </summary>
        internal Column(SheetView sheetView, int column, bool rowheader, bool columnheader, bool sheetCorner, bool columnFooter)
        {
            this.sheetView = sheetView;
            this.viewcolumn = viewcolumn2 = column;
            this.rowheader = rowheader;
            this.columnheader = columnheader;
            this.sheetCorner = sheetCorner;
            this.columnFooter = columnFooter;
            this.isdefault = column == -1;
			if (this.isdefault)
				this.column = -1;
        }

        /// <summary>
        /// Makes an object for the inclusive view range column..row2. It is the default column only when
        /// both ends are -1.
        /// </summary>
        internal Column(SheetView sheetView, int column, int column2, bool rowheader, bool columnheader, bool sheetCorner, bool columnFooter)
        {
            this.sheetView = sheetView;
            this.viewcolumn = column;
            this.viewcolumn2 = column2;
            this.rowheader = rowheader;
            this.columnheader = columnheader;
            this.sheetCorner = sheetCorner;
			this.columnFooter = columnFooter;
			this.isdefault = column == -1 && column2 == -1;
			if (this.isdefault)
				this.column = -1;
		}

		/// <summary>
		/// Picks the axis model that holds sizes, visibility and tags. Column headers and footers
		/// share the main ColumnAxisModel, because their columns line up with data columns.
		/// </summary>
		private ISheetAxisModel GetAxisModel()
		{
			if (this.rowheader)
				return sheetView.RowHeaderColumnAxisModel;
			if (this.sheetCorner)
				return sheetView.SheetCornerColumnAxisModel;
			return sheetView.ColumnAxisModel;
		}

		/// <summary>
		/// Picks the data model. The column header is checked first, so the flags are expected to be
		/// mutually exclusive.
		/// </summary>
		private ISheetDataModel GetDataModel()
		{
			ISheetDataModel sheetDataModel;
			if (this.rowheader)
				sheetDataModel = sheetView.RowHeaderDataModel;
			else if (this.columnheader)
				sheetDataModel = sheetView.ColumnHeaderDataModel;
			else if (this.sheetCorner)
				sheetDataModel = sheetView.SheetCornerDataModel;
			else if (columnFooter)
				return sheetView.ColumnFooterDataModel;
			else
				sheetDataModel = sheetView.DataModel;
			return sheetDataModel;
		}

		private ISheetStyleModel GetStyleModel()
		{
			ISheetStyleModel sheetStyleModel;
			if (this.rowheader)
				sheetStyleModel = sheetView.RowHeaderStyleModel;
			else if (this.columnheader)
				sheetStyleModel = sheetView.ColumnHeaderStyleModel;
			else if (this.sheetCorner)
				sheetStyleModel = sheetView.SheetCornerStyleModel;
			else if (this.columnFooter)
				sheetStyleModel = sheetView.ColumnFooterStyleModel;
			else
				sheetStyleModel = sheetView.StyleModel;
			return sheetStyleModel;
		}

		internal SheetView SheetView
        {
            get { return sheetView; }
        }

		/// <summary>
		/// Besides checking the index, this sets the column field to the model column for
		/// viewcolumn. Every accessor calls it before using column. For the default column, column
		/// stays -1.
		/// </summary>
		private bool IsValid(int viewcolumn)
		{
			if (isdefault)
				return false;
			ISheetDataModel sheetDataModel = GetDataModel();
			// Row header and corner columns are not remapped through GetModelColumnFromViewColumn;
			// their view index is used directly as the model index.
			if (rowheader || sheetCorner)
				column = viewcolumn;
			else
				column = sheetView.GetModelColumnFromViewColumn(viewcolumn);
			// The check fails on an empty model and on any model column outside 0..ColumnCount-1.
			return (sheetDataModel != null && sheetDataModel.ColumnCount > 0 && column >= 0 && column < sheetDataModel.ColumnCount);
		}

		/// <summary>
		/// Copies this column's direct style settings into a new StyleInfo, so the model only changes
		/// when SetStyleInfo writes it back.
		/// </summary>
		private void GetStyleInfo()
		{
			ISheetStyleModel sheetStyleModel = GetStyleModel();
			styleInfo = new StyleInfo();
			sheetStyleModel.GetDirectInfo(-1, column, styleInfo);
		}

		/// <summary>
		/// Returns the StyleInfo object stored in the model, creating and storing an empty one when
		/// none exists. Object-valued getters such as Border and Font use this, so changes made to
		/// what they return act on the stored style.
		/// </summary>
		private void GetStyleInfoObject()
		{
			ISheetStyleModel sheetStyleModel = GetStyleModel();
			styleInfo = sheetStyleModel.GetDirectInfo(-1, column, null);
			if (styleInfo == null)
			{
				sheetStyleModel.SetDirectInfo(-1, column, new StyleInfo());
				styleInfo = sheetStyleModel.GetDirectInfo(-1, column, null);
			}
		}


		/// <summary>
		/// Writes the working StyleInfo back as this column's direct style. Setters call GetStyleInfo
		/// first so that only the one property they change is replaced.
		/// </summary>
		private void SetStyleInfo()
		{
			ISheetStyleModel sheetStyleModel = GetStyleModel();
			sheetStyleModel.SetDirectInfo(-1, column, styleInfo);
		}

		/// <summary>
		/// View index of the first column in the range.
		/// </summary>
		[Browsable(false)]
		public int Index
        {
            get { return viewcolumn; }
        }

        /// <summary>
        /// View index of the last column in the range, inclusive. For a single column it equals Index.
        /// </summary>
        [Browsable(false)]
        public int Index2
        {
            get { return viewcolumn2; }
        }

        /// <summary>
        /// Gets or sets the tag for this column. Provides property storage for custom data.
        /// </summary>
        [FpDescription("Column.Tag")]
        [TypeConverter(typeof(StringConverter))]
        public object Tag
        {
            get
            {
                // The getters read only the first column of the range.
                if (isdefault || IsValid(viewcolumn))
                {
					ISheetAxisModel sheetAxisModel = GetAxisModel();
					if (sheetAxisModel != null)
						return sheetAxisModel.GetTag(column);
				}
                return null;
            }
            set
            {
                ISheetAxisModel sheetAxisModel = GetAxisModel();
				if (sheetAxisModel != null)
                {
                    // Setters apply to each valid column from Index to Index2. Columns outside the model
                    // are skipped without error.
                    for (int index = viewcolumn; index <= viewcolumn2; index++)
                    {
                        if (isdefault || IsValid(index))
	                        sheetAxisModel.SetTag(column, value);
					}
				}
            }
        }

        /// <summary>
        /// Gets or sets the formula for cells in this column.
        /// </summary>
        [DefaultValue("")]
        [Description("Gets or sets the formula for cells in this column.")]
        [NotifyParentProperty(true)]
        public string Formula
        {
            get
            {
                ISheetDataModel sheetDataModel = GetDataModel();
				if (sheetDataModel != null && sheetDataModel is IExpressionSupport && IsValid(viewcolumn))
				{
					string formula = ((IExpressionSupport)sheetDataModel).GetFormula(-1, viewcolumn);
					if (formula != null)
						return formula;
				}
				return string.Empty;
            }
            set
            {
                ISheetDataModel sheetDataModel = GetDataModel();
				// Automatic calculation is turned off while the formula is stored and copied, and
				// it is restored in the finally block even if SetFormula throws.
				if (sheetDataModel != null && sheetDataModel is IExpressionSupport && IsValid(viewcolumn) && IsValid(viewcolumn))
				{
					bool autoCalc = (sheetDataModel is ICalculationSupport) ? ((ICalculationSupport)sheetDataModel).AutoCalculation : false;
					if (autoCalc)
						((ICalculationSupport)sheetDataModel).AutoCalculation = false;

					try
					{
						((IExpressionSupport)sheetDataModel).SetFormula(-1, column, value);
						// The parsed expression is reused for the remaining columns instead of
						// parsing the text again.
						Expression exp = ((IExpressionSupport)sheetDataModel).GetExpression(-1, column);
						for (int i = viewcolumn + 1; i <= viewcolumn2; i++)
						{
							if (IsValid(i))
								((IExpressionSupport)sheetDataModel).SetExpression(-1, column, exp);
						}
					}
					finally
					{
						if (autoCalc)
							((ICalculationSupport)sheetDataModel).AutoCalculation = true;
					}
				}
			}
        }

        /// <summary>
        /// Gets or sets the header text for this column.
        /// </summary>
        [Description("Gets or sets the header text for this column.")]
        [DefaultValue("")]
        public string Label
        {
            get
			{
				// Row header, sheet corner and footer columns have no column label.
				if (!rowheader && IsValid(viewcolumn) && !sheetCorner && !columnFooter)
				{
					// If AutoTextIndex is outside the column header rows, the label goes to the
					// last column header row.
					int index = this.sheetView.ColumnHeader.AutoTextIndex;
					if (index < 0 || index >= this.sheetView.ColumnHeaderDataModel.RowCount)
						index = this.sheetView.ColumnHeaderDataModel.RowCount - 1;
					return sheetView.GetColumnLabel(index, viewcolumn);
				}
				return null;
            }
            set
            {
                if (!rowheader && !sheetCorner && !columnFooter)
                {
					int index = this.sheetView.ColumnHeader.AutoTextIndex;
					if (index < 0 || index >= this.sheetView.ColumnHeaderDataModel.RowCount)
						index = this.sheetView.ColumnHeaderDataModel.RowCount - 1;
					for (int i = viewcolumn; i <= viewcolumn2; i++)
                    {
                        if (IsValid(i))
                            sheetView.SetColumnLabel(index, i, (value != null && value.Length > 0) ? value : null);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the data column this column is bound to, when the sheet's
        /// model is bound to a data source; otherwise it is empty and setting it does nothing.
        /// </summary>
        [DefaultValue("")]
        public string DataField
        {
            get
            {
                IDataSourceSupport model = GetDataModel() as IDataSourceSupport;
                if (model != null && !rowheader && !sheetCorner && !columnFooter && IsValid(viewcolumn))
                    return model.GetDataColumnName(column) ?? String.Empty;
                return String.Empty;
            }
            set
            {
                IDataSourceSupport model = GetDataModel() as IDataSourceSupport;
                if (model == null || rowheader || sheetCorner || columnFooter)
                    return;
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (IsValid(i))
                        model.SetModelDataColumn(column, value);
                }
            }
        }

        /// <summary>
        /// Returns the Columns collection of the area this column belongs to: row header, column header,
        /// sheet corner, column footer, or the sheet itself.
        /// </summary>
        [Browsable(false)]
        public Columns Parent
        {
            get
            {
                if (this.rowheader)
                    return sheetView.RowHeader.Columns;
                if (this.columnheader)
                    return sheetView.ColumnHeader.Columns;
                if (this.sheetCorner)
                    return sheetView.SheetCorner.Columns;
				if (this.columnFooter)
					return sheetView.ColumnFooter.Columns;
                return sheetView.Columns;
            }
        }

        /// <summary>
        /// Gets or sets the height of this column.
        /// </summary>
        [DefaultValue(60)]
        [Description("Gets or sets the height of this column.")]
        public int Width
        {
            get
            {
                if (isdefault || IsValid(viewcolumn))
                {
                    ISheetAxisModel axis = GetAxisModel();
					if (axis != null)
						return axis.GetSize(column);
				}
                return 0;
            }
            set
            {
                ISheetAxisModel axis = GetAxisModel();
				if (axis != null)
                {
                    for (int i = viewcolumn; i <= viewcolumn2; i++)
                    {
                        if (isdefault || IsValid(i))
                        {
                            // -1 resets the height to the inherited size, and 0 through 32000 are
                            // stored. Any other value is ignored without error.
                            if (value >= -1)
                            {
                                if (value == -1)
                                    axis.ResetProperty(column, SheetAxisProperty.Size);
                                else if (value >= 0 && value <= 32000)
                                    axis.SetSize(column, value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether this column can be resized.
        /// </summary>
        [DefaultValue(true)]
        [Description("Gets or sets whether this column can be resized.")]
        public bool Resizable
        {
            get 
            {
                if (isdefault || IsValid(viewcolumn))
                {
                    ISheetAxisModel axis = GetAxisModel();
					if (axis != null)
						return axis.GetResizable(column);
				}
                return false;
            }
            set
            {
                ISheetAxisModel axis = GetAxisModel();
				if (axis != null)
				{
					for (int i = viewcolumn; i <= viewcolumn2; i++)
					{
						if (isdefault || IsValid(i))
							axis.SetResizable(column, value);
					}
				}
            }
        }

        /// <summary>
        /// Gets or sets whether this column is visible.
        /// </summary>
        [DefaultValue(true)]
        [Description("Gets or sets whether this column is visible.")]
        public bool Visible
        {
            get 
            {
                if (isdefault || IsValid(viewcolumn))
                {
                    ISheetAxisModel axis = GetAxisModel();
					if (axis != null)
						return axis.GetVisible(column);
				}
                return false;
            }
            set
            {
                ISheetAxisModel axis = GetAxisModel();
				if (axis != null)
				{
					for (int i = viewcolumn; i <= viewcolumn2; i++)
					{
						if (isdefault || IsValid(i))
							axis.SetVisible(column, value);
					}
				}
            }
        }

        /// <summary>
        /// Gets or sets the name of the custom style for the cells in this column.
        /// </summary>
        [TypeConverter(typeof(StyleNameConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("Gets or sets the name of the custom style for the cells in this column.")]
        public string StyleName
        {
            get 
            {
				ISheetStyleModel sm = GetStyleModel();
                if (isdefault || IsValid(viewcolumn))
				{
					if (sm is INamedStyleSupport)
						return ((INamedStyleSupport)sm).GetDirectName(-1, column);
				}
				return string.Empty;
            }
            set
            {
				ISheetStyleModel sm = GetStyleModel();
				if (sm is INamedStyleSupport)
                {
                    for (int i = viewcolumn; i <= viewcolumn2; i++)
                    {
                        // For the default column, the name is set on the sheet as DefaultStyleName
                        // rather than on a model column.
                        if (isdefault)
                        {
                            sheetView.DefaultStyleName = value;
						}
                        else if (IsValid(i))
							((INamedStyleSupport)sm).SetDirectName(-1, column, value);
					}
				}
            }
        }

        /// <summary>
        /// Gets or sets the name of the parent style from which style properties are inherited.
        /// </summary>
        [DefaultValue("")]
        [TypeConverter(typeof(ParentStyleNameConverter))]
        [Description("Gets or sets the name of the parent style from which style properties are inherited.")]
        public string ParentStyleName
        {
            get 
            {
                if (isdefault || IsValid(viewcolumn))
                    GetStyleInfo();
                return styleInfo.Parent;
            }
            set
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (isdefault || IsValid(i))
                    {
                        GetStyleInfo();
                        styleInfo.Parent = value;
                        SetStyleInfo();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the background color for cells in this column.
        /// </summary>
        [DefaultValue(typeof(Color), "")]
        [Description("Gets or sets the background color for cells in this column.")]
        [TypeConverter(typeof(WebColorConverter))]
        public Color BackColor
        {
            get 
            {
                if (isdefault || IsValid(viewcolumn))
                    GetStyleInfo();
                return styleInfo.BackColor;
            }
            set
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (isdefault || IsValid(i))
                    {
                        GetStyleInfo();
                        styleInfo.BackColor = value;
                        SetStyleInfo();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the default text color for cells in this column.
        /// </summary>
        [DefaultValue(typeof(Color), "")]
        [Description("Gets or sets the default text color for cells in this column.")]
        [TypeConverter(typeof(WebColorConverter))]
        public Color ForeColor
        {
            get 
            {
                if (isdefault || IsValid(viewcolumn))
                    GetStyleInfo();
                return styleInfo.ForeColor;
            }
            set
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (isdefault || IsValid(i))
                    {
                        GetStyleInfo();
                        styleInfo.ForeColor = value;
                        SetStyleInfo();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the border for this column.
        /// </summary>
        [FpDescription("Column.Border")]
        public Border Border
        {
            get 
            {
                if (isdefault || IsValid(viewcolumn))
                    GetStyleInfoObject();
                return styleInfo.Border;
            }
            set
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (isdefault || IsValid(i))
                    {
                        GetStyleInfo();
                        styleInfo.Border = value;
                        SetStyleInfo();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the background style for this column.
        /// </summary>
        [FpDescription("Column.Background")]
        public Background Background
        {
            get 
            {
                if (isdefault || IsValid(viewcolumn))
                    GetStyleInfoObject();
                return styleInfo.Background;
            }
            set
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (isdefault || IsValid(i))
                    {
                        GetStyleInfo();
                        styleInfo.Background = value;
                        SetStyleInfo();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether cells in this column can receive focus via the tab key.
        /// </summary>
        [FpDescription("Column.TabStop")]
        [DefaultValue(true)]
        public bool TabStop
        {
            get 
            {
                if (isdefault || IsValid(viewcolumn))
                    GetStyleInfoObject();
                return styleInfo.TabStop;
            }
            set
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (isdefault || IsValid(i))
                    {
                        GetStyleInfo();
                        styleInfo.TabStop = value;
                        SetStyleInfo();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the cell padding for this column.
        /// </summary>
        [FpDescription("Column.Margin")]
        public Inset Margin
        {
            get 
            {
                if (isdefault || IsValid(viewcolumn))
                    GetStyleInfoObject();
                return styleInfo.Margin;
            }
            set
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (isdefault || IsValid(i))
                    {
                        GetStyleInfo();
                        styleInfo.Margin = value;
                        SetStyleInfo();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the font for cells in this column.
        /// </summary>
        [FpDescription("Column.Font")]
        public FontInfo Font
        {
            get 
            {
                if (isdefault || IsValid(viewcolumn))
                    GetStyleInfoObject();
                return styleInfo.Font;
            }
            set
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (isdefault || IsValid(i))
                    {
                        GetStyleInfo();
                        // The font is reset before copying, so no settings from the old font stay
                        // on the column.
                        styleInfo.Reset(SheetStyleProperty.Font);
                        styleInfo.Font.CopyFrom(value);
                        SetStyleInfo();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the horizontal alignment for cells in this column.
        /// </summary>
        [FpDescription("Column.HorizontalAlign")]
        [DefaultValue(typeof(HorizontalAlign), "NotSet")]
        public HorizontalAlign HorizontalAlign
        {
            get 
            {
                if (isdefault || IsValid(viewcolumn))
                    GetStyleInfo();
                return styleInfo.HorizontalAlign;
            }
            set
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (isdefault || IsValid(i))
                    {
                        GetStyleInfo();
                        styleInfo.HorizontalAlign = value;
                        SetStyleInfo();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the vertical alignment for cells in this column.
        /// </summary>
        [FpDescription("Column.VerticalAlign")]
        [DefaultValue(typeof(VerticalAlign), "NotSet")]
        public VerticalAlign VerticalAlign
        {
            get 
            {
                if (isdefault || IsValid(viewcolumn))
                    GetStyleInfo();
                return styleInfo.VerticalAlign; 
            }
            set
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (isdefault || IsValid(i))
                    {
                        GetStyleInfo();
                        styleInfo.VerticalAlign = value;
                        SetStyleInfo();
                    }
                }
            }
        }

		[Browsable(false)]
		public FarPoint.Web.Spread.Editor.IEditor Editor
		{
			get 
			{
				if (isdefault || IsValid(viewcolumn))
					GetStyleInfoObject();
				return styleInfo.Editor; 
			}
			set
			{
				for (int i = viewcolumn; i <= viewcolumn2; i++)
				{
					if (isdefault || IsValid(i))
					{
						GetStyleInfo();
						styleInfo.Editor = value;
						SetStyleInfo();
					}
				}
			}
		}

		[Browsable(false)]
		public FarPoint.Web.Spread.Renderer.IRenderer Renderer
		{
			get 
			{
				if (isdefault || IsValid(viewcolumn))
					GetStyleInfoObject();
				return styleInfo.Renderer; 
			}
			set
			{
				for (int i = viewcolumn; i <= viewcolumn2; i++)
				{
					if (isdefault || IsValid(i))
					{
						GetStyleInfo();
						styleInfo.Renderer = value;
						SetStyleInfo();
					}
				}
			}
		}

        [Browsable(false)]
        public FarPoint.Web.Spread.Renderer.IFormatter Formatter
        {
            get
            {
                if (isdefault || IsValid(viewcolumn))
                    GetStyleInfoObject();
                return styleInfo.Formatter;
            }
            set
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (isdefault || IsValid(i))
                    {
                        GetStyleInfo();
                        styleInfo.Formatter = value;
                        SetStyleInfo();
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets whether cells in this column are marked as locked.
        /// </summary>
        [DefaultValue(false)]
        [Description("Gets or sets whether cells in this column are marked as locked.")]
        public bool Locked
        {
            get 
            {
                if (isdefault || IsValid(viewcolumn))
                    GetStyleInfo();
                return styleInfo.Locked;
            }
            set
            {
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (isdefault || IsValid(i))
                    {
                        GetStyleInfo();
                        styleInfo.Locked = value;
                        SetStyleInfo();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the default cell type for cells in this column.
        /// </summary>
		[TypeConverter(typeof(DesignTimeCellTypeConverter))]
		[NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.All)]
        [Description("Gets or sets the default cell type for cells in this column.")]
        [DefaultValue(null)]
        public ICellType CellType
        {
            get
            {
                if (isdefault || IsValid(viewcolumn))
                    GetStyleInfoObject();
                return styleInfo.CellType; 
            }
            set
            {
                // Each setter call stores its own clone, so columns that are set later do not share
                // one cell type instance with the caller. In the web-based designer the instance
                // itself is stored.
                if (value is ICloneable && !RalraNo.InWebBasedDesigner)
                    value = (ICellType)((ICloneable)value).Clone();
                for (int i = viewcolumn; i <= viewcolumn2; i++)
                {
                    if (isdefault || IsValid(i))
                    {
                        GetStyleInfo();
                        styleInfo.CellType = value;
                        SetStyleInfo();
                    }
                }
            }
        }

        /// <summary>
        /// Two Column objects are equal when they refer to the same sheet, the same view range and the
        /// same area flags.
        /// </summary>
        public override bool Equals(object o)
        {
            if (o is Column)
            {
                Column r = (Column) o;
                return this.sheetView == r.sheetView 
                    && this.viewcolumn == r.viewcolumn 
                    && this.viewcolumn2 == r.viewcolumn2
                    && this.rowheader == r.rowheader 
                    && this.columnheader == r.columnheader
                    && this.sheetCorner == r.sheetCorner
                    && this.columnFooter == r.columnFooter;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }


		/// <summary>
		/// Adds unbound columns at the position of this column.
		/// </summary>
		public void Add()
		{
			// Inserts as many columns as the range spans, at the model position of the first column. The
			// default column and invalid columns do nothing.
			ISheetDataModel sm = GetDataModel();
			if (!isdefault && IsValid(viewcolumn) 
				&& sm is IRangeSupport)
				((IRangeSupport)sm).AddColumns(column, viewcolumn2 - viewcolumn + 1);	
		}

		/// <summary>
		/// Removes this column.
		/// </summary>
		public void Remove()
		{
			// Removes one column at a time at the same model index, once for each column in the range.
			ISheetDataModel sm = GetDataModel();
			if (!isdefault && IsValid(viewcolumn) && sm is IRangeSupport)
			{
				for (int i = viewcolumn2 - viewcolumn + 1; i >0; i--)
					((IRangeSupport)sm).RemoveColumns(column, 1);
			}
		}

		public override string ToString()
        {
            return ToString(sheetView.ReferenceStyle);
        }

        /// <summary>
        /// Returns an absolute reference for the whole range. For example, view columns 2 through 4
        /// give "$C:$E" in A1 style and "C3:C5" in R1C1 style, because view columns are zero-based and
        /// references are one-based.
        /// </summary>
        public string ToString(ReferenceStyle referenceStyle)
        {
			// Row header, column header and footer columns cannot be referenced in formulas, so they
			// give an empty string. Models without expression support also give an empty string.
			if (this.rowheader || this.columnheader || this.columnFooter)
				return string.Empty;
			ISheetDataModel sheetModel = GetDataModel();
			System.Text.StringBuilder result = new System.Text.StringBuilder();
            if (sheetModel is IExpressionSupport)
            {
                IExpressionSupport exp = (IExpressionSupport)sheetModel;
                switch (referenceStyle)
                {
                    case ReferenceStyle.A1:
                        result.Append("$");
                        result.Append(ColumnLetters(viewcolumn));
                        result.Append(":$");
                        result.Append(ColumnLetters(viewcolumn2));
                        break;
                    case ReferenceStyle.R1C1:
                        result.Append("C");
                        result.Append((viewcolumn + 1).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        result.Append(":C");
                        result.Append((viewcolumn2 + 1).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        break;
                }
            }
            return result.ToString();
        }
        
        public string ToString(Column relativeTo)
        {
            return ToString(relativeTo, sheetView.ReferenceStyle);
        }

        /// <summary>
        /// A1 style gives a relative reference with no "$" signs. R1C1 style writes offsets from
        /// relativeTo.Index. For example, columns 2 through 4 relative to column 3 give "C[-1]:C[1]", and
        /// a zero offset gives a bare "C".
        /// </summary>
        public string ToString(Column relativeTo, ReferenceStyle referenceStyle)
        {
			if (this.rowheader || this.columnheader || this.columnFooter)
				return string.Empty;
			ISheetDataModel sheetModel = GetDataModel();
			System.Text.StringBuilder result = new System.Text.StringBuilder();
            if (sheetModel is IExpressionSupport)
            {
                IExpressionSupport exp = (IExpressionSupport)sheetModel;
                switch (referenceStyle)
                {
                    case ReferenceStyle.A1:
                        result.Append(ColumnLetters(viewcolumn));
                        result.Append(":");
                        result.Append(ColumnLetters(viewcolumn2));
                        break;
                    case ReferenceStyle.R1C1:
                        // Only R1C1 style needs relativeTo, so a null value is accepted in A1
                        // style.
                        if (relativeTo == null)
                            throw new ArgumentNullException("relativeTo", "Must provide a valid Column object to convert to a relative R1C1 column reference.");
                        result.Append("C");
                        if (viewcolumn - relativeTo.viewcolumn != 0)
                        {
                            result.Append("[");
                            result.Append((viewcolumn - relativeTo.viewcolumn).ToString());
                            result.Append("]");
                        }
                        result.Append(":C");
                        if (viewcolumn2 - relativeTo.viewcolumn != 0)
                        {
                            result.Append("[");
                            result.Append((viewcolumn2 - relativeTo.viewcolumn).ToString());
                            result.Append("]");
                        }

                        break;
                }
            }
            return result.ToString();
        }


		/// <summary>
		/// The A1 letters of a view column: 0 gives A, 25 Z, 26 AA.
		/// </summary>
		private static string ColumnLetters(int column)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (column++; column > 0; column = (column - 1) / 26)
				sb.Insert(0, (char)('A' + (column - 1) % 26));
			return sb.ToString();
		}

		internal NamedStyleCollection NamedStyles
		{
			get { return sheetView.NamedStyles; }
		}

		/// <summary>
		/// The Reset methods clear one direct style property on each valid column in the range, so the
		/// value is inherited again.
		/// </summary>
		public void ResetBackColor()
		{
			for (int i = viewcolumn; i <= viewcolumn2; i++)
			{
				if (isdefault || IsValid(i))
				{
					GetStyleInfo();
					styleInfo.ResetBackColor();
					SetStyleInfo();
				}
			}
		}

		public void ResetForeColor()
		{
			for (int i = viewcolumn; i <= viewcolumn2; i++)
			{
				if (isdefault || IsValid(i))
				{
					GetStyleInfo();
					styleInfo.ResetForeColor();
					SetStyleInfo();
				}
			}
		}

		public void ResetBorder()
		{
			for (int i = viewcolumn; i <= viewcolumn2; i++)
			{
				if (isdefault || IsValid(i))
				{
					GetStyleInfo();
					styleInfo.ResetBorder();
					SetStyleInfo();
				}
			}
		}

		public void ResetCellType()
		{
			for (int i = viewcolumn; i <= viewcolumn2; i++)
			{
				if (isdefault || IsValid(i))
				{
					GetStyleInfo();
					styleInfo.ResetCellType();
					SetStyleInfo();
				}
			}
		}

		public void ResetLocked()
		{
			for (int i = viewcolumn; i <= viewcolumn2; i++)
			{
				if (isdefault || IsValid(i))
				{
					GetStyleInfo();
					styleInfo.ResetLocked();
					SetStyleInfo();
				}
			}
		}

		public void ResetFont()
		{
			for (int i = viewcolumn; i <= viewcolumn2; i++)
			{
				if (isdefault || IsValid(i))
				{
					GetStyleInfo();
					styleInfo.ResetFont();
					SetStyleInfo();
				}
			}
		}

		public void ResetHorizontalAlignment()
		{
			for (int i = viewcolumn; i <= viewcolumn2; i++)
			{
				if (isdefault || IsValid(i))
				{
					GetStyleInfo();
					styleInfo.ResetHorizontalAlignment();
					SetStyleInfo();
				}
			}
		}

		public void ResetVerticalAlignment()
		{
			for (int i = viewcolumn; i <= viewcolumn2; i++)
			{
				if (isdefault || IsValid(i))
				{
					GetStyleInfo();
					styleInfo.ResetVerticalAlignment();
					SetStyleInfo();
				}
			}
		}
		
		/// <summary>
		/// Clears the stored size, the same as setting Width to -1.
		/// </summary>
		public void ResetWidth()
		{
			ISheetAxisModel axis = GetAxisModel();
			if (axis != null)
			{
				for (int i = viewcolumn; i <= viewcolumn2; i++)
				{
					if (isdefault || IsValid(i))
						axis.ResetProperty(column, SheetAxisProperty.Size);
				}
			}
		}

		public void ResetBackground()
		{
			for (int i = viewcolumn; i <= viewcolumn2; i++)
			{
				if (isdefault || IsValid(i))
				{
					GetStyleInfo();
					styleInfo.ResetBackground();
					SetStyleInfo();
				}
			}
		}

		public void ResetTabStop()
		{
			for (int i = viewcolumn; i <= viewcolumn2; i++)
			{
				if (isdefault || IsValid(i))
				{
					GetStyleInfo();
					styleInfo.ResetTabStop();
					SetStyleInfo();
				}
			}
		}
	}
}
