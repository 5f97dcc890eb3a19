/*
 * Exposes one view row, or an inclusive range of view rows, of a SheetView as a property object,
 * for the data area, the row header, the column header, the sheet corner or the column footer. The
 * region flags choose which axis, data and style model each member talks to. IsValid maps a view
 * row to a model row and stores it in the shared row field, so each model call must come right
 * after an IsValid call. Setters loop over the range and call IsValid for each index before
 * writing. Style properties go through the styleInfo buffer: read the row's direct style, change
 * one property, then write the buffer back.
 */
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
    /// This class defines the row in a spreadsheet.
    /// </summary>
    public class Row
    {
        /// <summary>
        /// Owning sheet; every model, label, reference style and named style lookup is reached
        /// through it.
        /// </summary>
        private SheetView sheetView;
        /// <summary>
        /// First view-row index of the inclusive range; equals viewrow2 for a single row and is -1
        /// for the default row.
        /// </summary>
        private int viewrow;
        private int viewrow2;
        /// <summary>
        /// Model row index written by IsValid whenever it runs and read by every model call after
        /// it; for the default row it is set to -1 in the constructor and never changed.
        /// </summary>
        private int row;
        /// <summary>
        /// Region flags tested in a fixed order by the Get*Model helpers, so where more than one is
        /// set, the earlier test in each helper decides.
        /// </summary>
        private bool rowheader;
        private bool columnheader;
        private bool sheetCorner;
        private bool columnFooter;
        /// <summary>
        /// True for the default row, which skips IsValid and addresses index -1 in the models.
        /// </summary>
        private bool isdefault;
        /// <summary>
        /// Scratch buffer shared by all style getters and setters; it holds whatever the last load
        /// put there, so a getter on an invalid row returns the previous contents.
        /// </summary>
        private StyleInfo styleInfo = new StyleInfo();

        /// <summary>
        /// Single-row form: both range ends take the same index, and -1 makes this the default row.
        /// </summary>
        internal Row(SheetView sheetView, int row, bool rowheader, bool columnheader, bool sheetCorner, bool columnFooter)
        {
            this.sheetView = sheetView;
            this.viewrow = viewrow2 = row;
            this.rowheader = rowheader;
            this.columnheader = columnheader;
            this.sheetCorner = sheetCorner;
            this.columnFooter = columnFooter;
            // For a non-default row the row field stays unset here; it is only filled in once
            // IsValid runs.
            this.isdefault = row == -1;
			if (this.isdefault)
				this.row = -1;
        }

        /// <summary>
        /// Range form; the object is the default row only when both ends are -1.
        /// </summary>
        internal Row(SheetView sheetView, int row, int row2, bool rowheader, bool columnheader, bool sheetCorner, bool columnFooter)
        {
            this.sheetView = sheetView;
            this.viewrow = row;
            this.viewrow2 = row2;
            this.rowheader = rowheader;
            this.columnheader = columnheader;
            this.sheetCorner = sheetCorner;
			this.columnFooter = columnFooter;
			this.isdefault = row == -1 && row2 == -1;
			if (this.isdefault)
				this.row = -1;
		}

		/// <summary>
		/// rowheader is not tested, so row-header rows fall through to sheetView.RowAxisModel, the
		/// same axis model the data rows use. The footer branch returns directly, but the result
		/// matches the other branches.
		/// </summary>
		private ISheetAxisModel GetAxisModel()
		{
			ISheetAxisModel sheetAxisModel;
			if (this.columnheader)
				sheetAxisModel = sheetView.ColumnHeaderRowAxisModel;
			else if (this.sheetCorner)
				sheetAxisModel = sheetView.SheetCornerRowAxisModel;
			else if (this.columnFooter)
				return sheetView.ColumnFooterRowAxisModel;
			else
				sheetAxisModel = sheetView.RowAxisModel;
			return sheetAxisModel;
		}

		/// <summary>
		/// Picks the data model for the region; the row header is tested first here, unlike in
		/// GetAxisModel.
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

		/// <summary>
		/// Picks the style model for the region in the same order as GetDataModel.
		/// </summary>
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
		/// Returns false at once for the default row, without touching the row field. Otherwise it
		/// sets row as a side effect, and callers rely on that value for the model call that
		/// follows.
		/// </summary>
		private bool IsValid(int viewrow)
		{
			if (isdefault)
				return false;
			ISheetDataModel sheetDataModel = GetDataModel();
			// Column header and footer rows use the view index unchanged as the model index; all
			// other regions go through the sheet's view-to-model mapping.
			if (columnheader || columnFooter)
				row = viewrow;
			else
				row = sheetView.GetModelRowFromViewRow(viewrow);
			// Valid only when the data model exists, has rows, and the mapped row is in range. For
			// example, with 10 model rows a mapped row of 10 or -1 gives false.
			return (sheetDataModel != null && sheetDataModel.RowCount > 0 && row >= 0 && row < sheetDataModel.RowCount);
		}

		/// <summary>
		/// Loads a fresh StyleInfo with the direct style stored at (row, -1), the row-level entry.
		/// The buffer is a new object, so later edits change only the buffer until SetStyleInfo
		/// writes it back.
		/// </summary>
		private void GetStyleInfo()
		{
			ISheetStyleModel sheetStyleModel = GetStyleModel();
			styleInfo = new StyleInfo();
			sheetStyleModel.GetDirectInfo(row, -1, styleInfo);
		}

		/// <summary>
		/// Takes the object the model returns when no target is passed. If the row has no direct
		/// style, it stores a blank StyleInfo and reads it back, so even a getter can create a
		/// style entry in the model.
		/// </summary>
		private void GetStyleInfoObject()
		{
			ISheetStyleModel sheetStyleModel = GetStyleModel();
			styleInfo = sheetStyleModel.GetDirectInfo(row, -1, null);
			if (styleInfo == null)
			{
				sheetStyleModel.SetDirectInfo(row, -1, new StyleInfo());
				styleInfo = sheetStyleModel.GetDirectInfo(row, -1, null);
			}
		}


		/// <summary>
		/// Writes the buffer to (row, -1); callers first run IsValid and GetStyleInfo so that row
		/// and the buffer belong to the same row.
		/// </summary>
		private void SetStyleInfo()
		{
			ISheetStyleModel sheetStyleModel = GetStyleModel();
			sheetStyleModel.SetDirectInfo(row, -1, styleInfo);
		}

		/// <summary>
		/// First view-row index of the range, as given to the constructor.
		/// </summary>
		[Browsable(false)]
		public int Index
        {
            get { return viewrow; }
        }

        /// <summary>
        /// Last view-row index of the range, inclusive.
        /// </summary>
        [Browsable(false)]
        public int Index2
        {
            get { return viewrow2; }
        }

        /// <summary>
        /// Gets or sets the tag for this row. Provides property storage for custom data.
        /// </summary>
        [FpDescription("Row.Tag")]
        [TypeConverter(typeof(StringConverter))]
        public object Tag
        {
            get
            {
                // The default row skips validation and reads the tag at index -1; any other row
                // must map to a valid model row, or the getter returns null.
                if (isdefault || IsValid(viewrow))
                {
					ISheetAxisModel sheetAxisModel = GetAxisModel();
					if (sheetAxisModel != null)
						return sheetAxisModel.GetTag(row);
				}
                return null;
            }
            set
            {
                ISheetAxisModel sheetAxisModel = GetAxisModel();
				if (sheetAxisModel != null)
                {
                    // Each IsValid(index) call moves row to that index's model row before SetTag,
                    // so every valid row in the range gets the tag and invalid ones are skipped
                    // silently.
                    for (int index = viewrow; index <= viewrow2; index++)
                    {
                        if (isdefault || IsValid(index))
	                        sheetAxisModel.SetTag(row, value);
					}
				}
            }
        }

        /// <summary>
        /// Gets or sets the formula for cells in this row.
        /// </summary>
        [DefaultValue("")]
        [Description("Gets or sets the formula for cells in this row.")]
        [NotifyParentProperty(true)]
        public string Formula
        {
            get
            {
                ISheetDataModel sheetDataModel = GetDataModel();
				// Returns the empty string when the model lacks expression support, the row is
				// invalid, or no formula is stored; the formula is read at (row, -1), the
				// row-level position.
				if (sheetDataModel != null && sheetDataModel is IExpressionSupport && IsValid(viewrow))
				{
					string formula = ((IExpressionSupport)sheetDataModel).GetFormula(row, -1);
					if (formula != null)
						return formula;
				}
				return string.Empty;
            }
            set
            {
                ISheetDataModel sheetDataModel = GetDataModel();
				if (sheetDataModel != null && sheetDataModel is IExpressionSupport && IsValid(viewrow) && IsValid(viewrow))
				{
					// Automatic calculation is switched off while the range is written and
					// restored in the finally block, so it comes back on even if SetFormula
					// throws.
					bool autoCalc = (sheetDataModel is ICalculationSupport) ? ((ICalculationSupport)sheetDataModel).AutoCalculation : false;
					if (autoCalc)
						((ICalculationSupport)sheetDataModel).AutoCalculation = false;

					try
					{
						((IExpressionSupport)sheetDataModel).SetFormula(row, -1, value);
						Expression exp = ((IExpressionSupport)sheetDataModel).GetExpression(row, -1);
						// The loop starts one past viewrow because the first row is already done;
						// IsValid(i) moves row to each target before SetExpression.
						for (int i = viewrow + 1; i <= viewrow2; i++)
						{
							if (IsValid(i))
								((IExpressionSupport)sheetDataModel).SetExpression(row, -1, exp);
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
        /// Gets or sets the header text for this row.
        /// </summary>
        [Description("Gets or sets the header text for this row.")]
        [DefaultValue("")]
        public string Label
        {
            get
			{
				// Labels exist only for data and row-header rows; column header, corner and footer
				// rows, and invalid rows, give null.
				if (!columnheader && IsValid(viewrow) && !sheetCorner && !columnFooter)
				{
					// An out-of-range AutoTextIndex falls back to the last row-header column. For
					// example, with 2 header columns an index of 5 or -1 becomes 1.
					int index = this.sheetView.RowHeader.AutoTextIndex;
					if (index < 0 || index >= this.sheetView.RowHeaderDataModel.ColumnCount)
						index = this.sheetView.RowHeaderDataModel.ColumnCount - 1;
					return sheetView.GetRowLabel(viewrow, index);
				}
				return null;
            }
            set
            {
                // Unlike the getter, the setter does not check viewrow first; each index is
                // validated inside the loop, and SetRowLabel receives the view index i, not the
                // model row.
                if (!columnheader && !sheetCorner && !columnFooter)
                {
					int index = this.sheetView.RowHeader.AutoTextIndex;
					if (index < 0 || index >= this.sheetView.RowHeaderDataModel.ColumnCount)
						index = this.sheetView.RowHeaderDataModel.ColumnCount - 1;
					for (int i = viewrow; i <= viewrow2; i++)
                    {
                        if (IsValid(i))
                            sheetView.SetRowLabel(i, index, (value != null && value.Length > 0) ? value : null);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the Rows collection of the region this row belongs to; data rows come last
        /// because no flag marks them.
        /// </summary>
        [Browsable(false)]
        public Rows Parent
        {
            get
            {
                if (this.rowheader)
                    return sheetView.RowHeader.Rows;
                if (this.columnheader)
                    return sheetView.ColumnHeader.Rows;
                if (this.sheetCorner)
                    return sheetView.SheetCorner.Rows;
				if (this.columnFooter)
					return sheetView.ColumnFooter.Rows;
                return sheetView.Rows;
            }
        }

        /// <summary>
        /// Gets or sets the height of this row.
        /// </summary>
        [DefaultValue(22)]
        [Description("Gets or sets the height of this row.")]
        public int Height
        {
            get
            {
                // Returns 0 when the row is invalid or no axis model exists.
                if (isdefault || IsValid(viewrow))
                {
                    ISheetAxisModel axis = GetAxisModel();
					if (axis != null)
						return axis.GetSize(row);
				}
                return 0;
            }
            set
            {
                // The axis lookup happens once, before the loop, since the region does not change
                // across the range.
                ISheetAxisModel axis = GetAxisModel();
				if (axis != null)
                {
                    for (int i = viewrow; i <= viewrow2; i++)
                    {
                        if (isdefault || IsValid(i))
                        {
                            // Only -1 and values from 0 to 32000 take effect. For example, -1
                            // resets the size to its default and 40 sets 40, while -5 or 40000 are
                            // ignored without an error.
                            if (value >= -1)
                            {
                                if (value == -1)
                                    axis.ResetProperty(row, SheetAxisProperty.Size);
                                else if (value >= 0 && value <= 32000)
                                    axis.SetSize(row, value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether this row can be resized.
        /// </summary>
        [DefaultValue(true)]
        [Description("Gets or sets whether this row can be resized.")]
        public bool Resizable
        {
            get 
            {
                // Returns false when the row is invalid or no axis model exists.
                if (isdefault || IsValid(viewrow))
                {
                    ISheetAxisModel axis = GetAxisModel();
					if (axis != null)
						return axis.GetResizable(row);
				}
                return false;
            }
            set
            {
                // Writes the flag to each valid row of the range through the axis model.
                ISheetAxisModel axis = GetAxisModel();
				if (axis != null)
				{
					for (int i = viewrow; i <= viewrow2; i++)
					{
						if (isdefault || IsValid(i))
							axis.SetResizable(row, value);
					}
				}
            }
        }

        /// <summary>
        /// Gets or sets whether this row is visible.
        /// </summary>
        [DefaultValue(true)]
        [Description("Gets or sets whether this row is visible.")]
        public bool Visible
        {
            get 
            {
                // Returns false when the row is invalid or no axis model exists, so an invalid row
                // reads as hidden.
                if (isdefault || IsValid(viewrow))
                {
                    ISheetAxisModel axis = GetAxisModel();
					if (axis != null)
						return axis.GetVisible(row);
				}
                return false;
            }
            set
            {
                // Writes the flag to each valid row of the range through the axis model.
                ISheetAxisModel axis = GetAxisModel();
				if (axis != null)
				{
					for (int i = viewrow; i <= viewrow2; i++)
					{
						if (isdefault || IsValid(i))
							axis.SetVisible(row, value);
					}
				}
            }
        }

        /// <summary>
        /// Gets or sets the name of the custom style for the cells in this row.
        /// </summary>
        [TypeConverter(typeof(StyleNameConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Description("Gets or sets the name of the custom style for the cells in this row.")]
        public string StyleName
        {
            get 
            {
				// Returns the empty string unless the style model supports named styles and the
				// row is the default row or a valid one.
				ISheetStyleModel sm = GetStyleModel();
                if (isdefault || IsValid(viewrow))
				{
					if (sm is INamedStyleSupport)
						return ((INamedStyleSupport)sm).GetDirectName(row, -1);
				}
				return string.Empty;
            }
            set
            {
				ISheetStyleModel sm = GetStyleModel();
				if (sm is INamedStyleSupport)
                {
                    for (int i = viewrow; i <= viewrow2; i++)
                    {
                        // For the default row the name goes to the sheet-wide DefaultStyleName
                        // instead of a row entry; the single-row default loop runs once, for index
                        // -1.
                        if (isdefault)
                        {
                            sheetView.DefaultStyleName = value;
						}
                        else if (IsValid(i))
							((INamedStyleSupport)sm).SetDirectName(row, -1, value);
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
                // When the row is invalid the buffer is not reloaded, so the value comes from the
                // last load or from the initial empty StyleInfo.
                if (isdefault || IsValid(viewrow))
                    GetStyleInfo();
                return styleInfo.Parent;
            }
            set
            {
                // Read-modify-write for each valid index: load the row's direct style, change
                // Parent, and store it back; other direct properties are kept.
                for (int i = viewrow; i <= viewrow2; i++)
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
        /// Gets or sets the background color for cells in this row.
        /// </summary>
        [DefaultValue(typeof(Color), "")]
        [Description("Gets or sets the background color for cells in this row.")]
        [TypeConverter(typeof(WebColorConverter))]
        public Color BackColor
        {
            get 
            {
                // Same fallback as the other style getters: an invalid row returns the buffer's
                // current color.
                if (isdefault || IsValid(viewrow))
                    GetStyleInfo();
                return styleInfo.BackColor;
            }
            set
            {
                // Each valid row is loaded, changed and stored one at a time, so rows with
                // different direct styles keep their other settings.
                for (int i = viewrow; i <= viewrow2; i++)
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
        /// Gets or sets the default text color for cells in this row.
        /// </summary>
        [DefaultValue(typeof(Color), "")]
        [Description("Gets or sets the default text color for cells in this row.")]
        [TypeConverter(typeof(WebColorConverter))]
        public Color ForeColor
        {
            get 
            {
                // Reads the text color from the freshly loaded buffer when the row is valid.
                if (isdefault || IsValid(viewrow))
                    GetStyleInfo();
                return styleInfo.ForeColor;
            }
            set
            {
                // Applies the color to each valid row through the same load-change-store steps.
                for (int i = viewrow; i <= viewrow2; i++)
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
        /// Gets or sets the border for this row.
        /// </summary>
        [FpDescription("Row.Border")]
        public Border Border
        {
            get 
            {
                // Object-valued getters use GetStyleInfoObject rather than GetStyleInfo, so
                // reading Border can create a direct style entry on a row that had none.
                if (isdefault || IsValid(viewrow))
                    GetStyleInfoObject();
                return styleInfo.Border;
            }
            set
            {
                // The setter still uses GetStyleInfo and SetStyleInfo, writing a new buffer
                // instead of editing the object the getter returned.
                for (int i = viewrow; i <= viewrow2; i++)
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
        /// Gets or sets the background style for this row.
        /// </summary>
        [FpDescription("Row.Background")]
        public Background Background
        {
            get 
            {
                // As with Border, the getter can create a style entry, while the setter loads,
                // changes and stores a buffer.
                if (isdefault || IsValid(viewrow))
                    GetStyleInfoObject();
                return styleInfo.Background;
            }
            set
            {
                for (int i = viewrow; i <= viewrow2; i++)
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
        /// Gets or sets whether cells in this row can receive focus via the tab key.
        /// </summary>
        [FpDescription("Row.TabStop")]
        [DefaultValue(true)]
        public bool TabStop
        {
            get 
            {
                // TabStop is read through GetStyleInfoObject, so reading it may add an empty
                // direct style entry to the row.
                if (isdefault || IsValid(viewrow))
                    GetStyleInfoObject();
                return styleInfo.TabStop;
            }
            set
            {
                for (int i = viewrow; i <= viewrow2; i++)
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
        /// Gets or sets the cell padding for this row.
        /// </summary>
        [FpDescription("Row.Margin")]
        public Inset Margin
        {
            get 
            {
                // Reads the margin through GetStyleInfoObject, which may create the row's style
                // entry.
                if (isdefault || IsValid(viewrow))
                    GetStyleInfoObject();
                return styleInfo.Margin;
            }
            set
            {
                for (int i = viewrow; i <= viewrow2; i++)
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
        /// Gets or sets the font for cells in this row.
        /// </summary>
        [FpDescription("Row.Font")]
        public FontInfo Font
        {
            get 
            {
                // Reads the font through GetStyleInfoObject, which may create the row's style
                // entry.
                if (isdefault || IsValid(viewrow))
                    GetStyleInfoObject();
                return styleInfo.Font;
            }
            set
            {
                for (int i = viewrow; i <= viewrow2; i++)
                {
                    if (isdefault || IsValid(i))
                    {
                        GetStyleInfo();
                        // The font setting is reset first and then filled by CopyFrom from value,
                        // instead of storing value itself.
                        styleInfo.Reset(SheetStyleProperty.Font);
                        styleInfo.Font.CopyFrom(value);
                        SetStyleInfo();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the horizontal alignment for cells in this row.
        /// </summary>
        [FpDescription("Row.HorizontalAlign")]
        [DefaultValue(typeof(HorizontalAlign), "NotSet")]
        public HorizontalAlign HorizontalAlign
        {
            get 
            {
                // Alignment is read from a freshly loaded buffer, or from the stale buffer when
                // the row is invalid.
                if (isdefault || IsValid(viewrow))
                    GetStyleInfo();
                return styleInfo.HorizontalAlign;
            }
            set
            {
                for (int i = viewrow; i <= viewrow2; i++)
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
        /// Gets or sets the vertical alignment for cells in this row.
        /// </summary>
        [FpDescription("Row.VerticalAlign")]
        [DefaultValue(typeof(VerticalAlign), "NotSet")]
        public VerticalAlign VerticalAlign
        {
            get 
            {
                // Same pattern as HorizontalAlign, for the vertical setting.
                if (isdefault || IsValid(viewrow))
                    GetStyleInfo();
                return styleInfo.VerticalAlign; 
            }
            set
            {
                for (int i = viewrow; i <= viewrow2; i++)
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
				// The editor object comes through GetStyleInfoObject; setting it goes through the
				// load-change-store loop.
				if (isdefault || IsValid(viewrow))
					GetStyleInfoObject();
				return styleInfo.Editor; 
			}
			set
			{
				for (int i = viewrow; i <= viewrow2; i++)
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
				// The renderer object comes through GetStyleInfoObject; setting it goes through
				// the load-change-store loop.
				if (isdefault || IsValid(viewrow))
					GetStyleInfoObject();
				return styleInfo.Renderer; 
			}
			set
			{
				for (int i = viewrow; i <= viewrow2; i++)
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
                // The formatter object comes through GetStyleInfoObject; setting it goes through
                // the load-change-store loop.
                if (isdefault || IsValid(viewrow))
                    GetStyleInfoObject();
                return styleInfo.Formatter;
            }
            set
            {
                for (int i = viewrow; i <= viewrow2; i++)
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
        /// Gets or sets whether cells in this row are marked as locked.
        /// </summary>
        [DefaultValue(false)]
        [Description("Gets or sets whether cells in this row are marked as locked.")]
        public bool Locked
        {
            get 
            {
                // Locked is read from the loaded buffer, not from the protection state of the
                // sheet.
                if (isdefault || IsValid(viewrow))
                    GetStyleInfo();
                return styleInfo.Locked;
            }
            set
            {
                for (int i = viewrow; i <= viewrow2; i++)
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
        /// Gets or sets the default cell type for cells in this row.
        /// </summary>
		[TypeConverter(typeof(DesignTimeCellTypeConverter))]
		[NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.All)]
        [Description("Gets or sets the default cell type for cells in this row.")]
        [DefaultValue(null)]
        public ICellType CellType
        {
            get
            {
                if (isdefault || IsValid(viewrow))
                    GetStyleInfoObject();
                return styleInfo.CellType; 
            }
            set
            {
                // A cloneable cell type is cloned once, before the loop, unless
                // RalraNo.InWebBasedDesigner is true; every row in the range then gets that same
                // clone.
                if (value is ICloneable && !RalraNo.InWebBasedDesigner)
                    value = (ICellType)((ICloneable)value).Clone();
                for (int i = viewrow; i <= viewrow2; i++)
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
        /// Two Row objects are equal when they share the sheet, both range ends and all region
        /// flags; isdefault is not compared because it follows from the range.
        /// </summary>
        public override bool Equals(object o)
        {
            if (o is Row)
            {
                Row r = (Row) o;
                return this.sheetView == r.sheetView 
                    && this.viewrow == r.viewrow 
                    && this.viewrow2 == r.viewrow2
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
		/// Adds unbound rows at the position of this row.
		/// </summary>
		public void Add()
		{
			// Inserts as many rows as the range covers at the model row of viewrow. For example,
			// range 3..5 adds 3 rows there; the default row and models without IRangeSupport do
			// nothing.
			ISheetDataModel sm = GetDataModel();
			if (!isdefault && IsValid(viewrow) 
				&& sm is IRangeSupport)
				((IRangeSupport)sm).AddRows(row, viewrow2 - viewrow + 1);	
		}

		/// <summary>
		/// Removes this row.
		/// </summary>
		public void Remove()
		{
			ISheetDataModel sm = GetDataModel();
			if (!isdefault && IsValid(viewrow) && sm is IRangeSupport)
			{
				// Removes one row at a time at the same model index, range-length times, instead
				// of removing the whole count in one call.
				for (int i = viewrow2 - viewrow + 1; i >0; i--)
					((IRangeSupport)sm).RemoveRows(row, 1);
			}
		}

		/// <summary>
		/// Formats with the owning sheet's current reference style.
		/// </summary>
		public override string ToString()
        {
            return ToString(sheetView.ReferenceStyle);
        }

        public string ToString(ReferenceStyle referenceStyle)
        {
			// Header and footer rows have no formula reference and give an empty string;
			// sheet-corner rows are not excluded here.
			if (this.rowheader || this.columnheader || this.columnFooter)
				return string.Empty;
			ISheetDataModel sheetModel = GetDataModel();
			System.Text.StringBuilder result = new System.Text.StringBuilder();
            // A data model without expression support also gives an empty string, because nothing
            // is appended.
            if (sheetModel is IExpressionSupport)
            {
                IExpressionSupport exp = (IExpressionSupport)sheetModel;
                switch (referenceStyle)
                {
                    // Absolute A1 row range with 1-based numbers. For example, view rows 3 to 5
                    // give "$4:$6".
                    case ReferenceStyle.A1:
                        result.Append("$");
                        result.Append((viewrow + 1).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        result.Append(":$");
                        result.Append((viewrow2 + 1).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        break;
                    // Absolute R1C1 form. For example, view rows 3 to 5 give "R4:R6".
                    case ReferenceStyle.R1C1:
                        result.Append("R");
                        result.Append((viewrow + 1).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        result.Append(":R");
                        result.Append((viewrow2 + 1).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        break;
                }
            }
            return result.ToString();
        }
        
        public string ToString(Row relativeTo)
        {
            return ToString(relativeTo, sheetView.ReferenceStyle);
        }

        /// <summary>
        /// Relative form: the A1 style gives plain 1-based numbers without $, while R1C1 gives
        /// offsets from relativeTo's first row.
        /// </summary>
        public string ToString(Row relativeTo, ReferenceStyle referenceStyle)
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
                        result.Append((viewrow + 1).ToString());
                        result.Append(":");
                        result.Append((viewrow2 + 1).ToString());
                        break;
                    case ReferenceStyle.R1C1:
                        // relativeTo is only required, and only checked for null, in the R1C1
                        // branch.
                        if (relativeTo == null)
                            throw new ArgumentNullException("relativeTo", "Must provide a valid Row object to convert to a relative R1C1 row reference.");
                        result.Append("R");
                        // A zero offset writes a bare "R". For example, rows 3 to 5 relative to
                        // row 2 give "R[1]:R[3]", and relative to row 3 give "R:R[2]".
                        if (viewrow - relativeTo.viewrow != 0)
                        {
                            result.Append("[");
                            result.Append((viewrow - relativeTo.viewrow).ToString());
                            result.Append("]");
                        }
                        result.Append(":R");
                        if (viewrow2 - relativeTo.viewrow != 0)
                        {
                            result.Append("[");
                            result.Append((viewrow2 - relativeTo.viewrow).ToString());
                            result.Append("]");
                        }

                        break;
                }
            }
            return result.ToString();
        }


		/// <summary>
		/// Passes the sheet's named style collection through to internal callers.
		/// </summary>
		internal NamedStyleCollection NamedStyles
		{
			get { return sheetView.NamedStyles; }
		}

		/// <summary>
		/// Each Reset method below loads the direct style of every valid row in the range, clears
		/// one property in the buffer, and stores it back.
		/// </summary>
		public void ResetBackColor()
		{
			for (int i = viewrow; i <= viewrow2; i++)
			{
				if (isdefault || IsValid(i))
				{
					GetStyleInfo();
					styleInfo.ResetBackColor();
					SetStyleInfo();
				}
			}
		}

		/// <summary>
		/// Clears only the text color in each valid row's direct style.
		/// </summary>
		public void ResetForeColor()
		{
			for (int i = viewrow; i <= viewrow2; i++)
			{
				if (isdefault || IsValid(i))
				{
					GetStyleInfo();
					styleInfo.ResetForeColor();
					SetStyleInfo();
				}
			}
		}

		/// <summary>
		/// Clears only the border in each valid row's direct style.
		/// </summary>
		public void ResetBorder()
		{
			for (int i = viewrow; i <= viewrow2; i++)
			{
				if (isdefault || IsValid(i))
				{
					GetStyleInfo();
					styleInfo.ResetBorder();
					SetStyleInfo();
				}
			}
		}

		/// <summary>
		/// Clears only the cell type in each valid row's direct style.
		/// </summary>
		public void ResetCellType()
		{
			for (int i = viewrow; i <= viewrow2; i++)
			{
				if (isdefault || IsValid(i))
				{
					GetStyleInfo();
					styleInfo.ResetCellType();
					SetStyleInfo();
				}
			}
		}

		/// <summary>
		/// Clears only the locked flag in each valid row's direct style.
		/// </summary>
		public void ResetLocked()
		{
			for (int i = viewrow; i <= viewrow2; i++)
			{
				if (isdefault || IsValid(i))
				{
					GetStyleInfo();
					styleInfo.ResetLocked();
					SetStyleInfo();
				}
			}
		}

		/// <summary>
		/// Clears only the font in each valid row's direct style.
		/// </summary>
		public void ResetFont()
		{
			for (int i = viewrow; i <= viewrow2; i++)
			{
				if (isdefault || IsValid(i))
				{
					GetStyleInfo();
					styleInfo.ResetFont();
					SetStyleInfo();
				}
			}
		}

		/// <summary>
		/// Clears only the horizontal alignment in each valid row's direct style.
		/// </summary>
		public void ResetHorizontalAlignment()
		{
			for (int i = viewrow; i <= viewrow2; i++)
			{
				if (isdefault || IsValid(i))
				{
					GetStyleInfo();
					styleInfo.ResetHorizontalAlignment();
					SetStyleInfo();
				}
			}
		}

		/// <summary>
		/// Clears only the vertical alignment in each valid row's direct style.
		/// </summary>
		public void ResetVerticalAlignment()
		{
			for (int i = viewrow; i <= viewrow2; i++)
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
		/// Resets the size on the axis model for each valid row, the same call the Height setter
		/// makes for -1.
		/// </summary>
		public void ResetHeight()
		{
			ISheetAxisModel axis = GetAxisModel();
			if (axis != null)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isdefault || IsValid(i))
						axis.ResetProperty(row, SheetAxisProperty.Size);
				}
			}
		}

		/// <summary>
		/// Clears only the background in each valid row's direct style.
		/// </summary>
		public void ResetBackground()
		{
			for (int i = viewrow; i <= viewrow2; i++)
			{
				if (isdefault || IsValid(i))
				{
					GetStyleInfo();
					styleInfo.ResetBackground();
					SetStyleInfo();
				}
			}
		}

		/// <summary>
		/// Clears only the tab stop setting in each valid row's direct style.
		/// </summary>
		public void ResetTabStop()
		{
			for (int i = viewrow; i <= viewrow2; i++)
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
