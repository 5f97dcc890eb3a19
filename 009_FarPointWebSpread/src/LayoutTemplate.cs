/*
 * Holds a row template as four index-parallel models (cell data, a row axis with sizes and
 * visibility, a column axis with sizes and visibility, and spans) and exposes them through
 * LayoutTemplate plus the LayoutColumn, LayoutColumns and LayoutRow handles. The template
 * subscribes to its data model's Changed event, so rows or columns added to or removed from the
 * data model are replayed on the axis and span models to keep their indices aligned. The handles
 * store no sizes of their own: each access checks its view index against the data model's counts
 * and then reads or writes the axis model. State is saved either as a Hashtable
 * (GetObjectData/SetObjectData) or as XML (Serialize/Deserialize). Both restore paths pass a new
 * data model through LayoutDataModel, so the event subscription moves to that model.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web.UI;
using System.Globalization;
using System.Xml;

namespace FarPoint.Web.Spread
{
	[Serializable]
	public class LayoutTemplate : FarPoint.Web.Spread.Model.ISerializeSupport
	{
		/// <summary>
		/// Owning sheet, assigned only by the internal constructor; ViewColumnCount reads it, so it
		/// is null for templates built with the public constructor.
		/// </summary>
		private SheetView sheetview;
		/// <summary>
		/// Index-parallel with the data model: row i of the data model matches entry i of the row
		/// axis model, and column j matches entry j of the column axis model. OnDataModelChanged
		/// shifts the axis and span models when rows or columns are added to or removed from the
		/// data model.
		/// </summary>
		private FarPoint.Web.Spread.Model.ISheetAxisModel   layoutColumnAxisModel;
		private FarPoint.Web.Spread.Model.ISheetAxisModel   layoutRowAxisModel;
        private FarPoint.Web.Spread.Model.ISheetSpanModel layoutSpanModel;
		private FarPoint.Web.Spread.Model.ISheetDataModel layoutDataModel;
        /// <summary>
        /// Instance that the LayoutModel property fills again from the current counts and models on
        /// every read.
        /// </summary>
        private LayoutModel layoutModel;
		/// <summary>
		/// Wrapper collections are created on first access and then kept for the template's
		/// lifetime.
		/// </summary>
		private LayoutCells      layoutcells = null;
		private LayoutRows       layoutrows = null;
		private LayoutColumns    layoutcolumns = null;

        /// <summary> 
        /// Gets the layout cells in the data area of the layout template. 
        /// </summary> 
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets the layout cells in the data area of the layout template.")]
        [Browsable(false)]
		public LayoutCells LayoutCells
		{
			get
			{
				if (layoutcells == null)
				{
					layoutcells = new LayoutCells(this);
				}
				return layoutcells;
			}
		}

		/// <summary> 
		/// Gets the layout rows in the data area of the layout template. 
		/// </summary> 
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets the layout rows in the data area of the layout template.")]
        [Browsable(false)]
		public LayoutRows LayoutRows
		{
			get
			{
				if (layoutrows == null)
				{
					layoutrows = new LayoutRows(this);
				}
				return layoutrows;
			}
		}

		/// <summary> 
		/// Gets the layout columns in the data area of the layout template. 
		/// </summary> 
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets the layout columns in the data area of the layout template.")]
        [Browsable(false)]
		public LayoutColumns LayoutColumns
		{
			get
			{
				if (layoutcolumns == null)
				{
					layoutcolumns = new LayoutColumns(this);
				}
				return layoutcolumns;
			}
		}

		/// <summary> 
		/// Gets or sets the data for the layout template. 
		/// </summary> 
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Gets or sets the data for the layout template.")]
		public FarPoint.Web.Spread.Model.ISheetDataModel LayoutDataModel 
		{
			get 
			{
				return this.layoutDataModel;
			}
			// Null is rejected before any state changes. The handler moves from the old model to
			// the new one, so only the current model drives OnDataModelChanged. The new model's
			// counts become RowCount and ColumnCount at once, but the axis and span models are not
			// resized here.
			set 
			{
				if (value == null) 
				{
					throw new ArgumentNullException("DataModel cannot be null.");
				}
                layoutDataModel.Changed -= new FarPoint.Web.Spread.Model.SheetDataModelEventHandler(OnDataModelChanged);
				this.layoutDataModel = value;
                layoutDataModel.Changed += new FarPoint.Web.Spread.Model.SheetDataModelEventHandler(OnDataModelChanged);
			}
		}

		/// <summary> 
		/// Gets or sets the row information for the layout template. 
		/// </summary> 
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Gets or sets the row information for the layout template.")]
		public FarPoint.Web.Spread.Model.ISheetAxisModel LayoutRowAxisModel
		{
			get
			{
				return this.layoutRowAxisModel;
			}
			// Assigned without resizing or event wiring. VisibleRowCount and GetTotalRowHeight
			// index this model over 0..RowCount-1, so the model is expected to cover that range.
			set
			{
				this.layoutRowAxisModel = value;
			}
		}

		/// <summary> 
		/// Gets or sets the column information for the layout template. 
		/// </summary> 
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Description("Gets or sets the column information for the layout template.")]
		public FarPoint.Web.Spread.Model.ISheetAxisModel LayoutColumnAxisModel
		{
			get
			{
				return this.layoutColumnAxisModel;
			}
			set
			{
				this.layoutColumnAxisModel = value;
			}
		}

		/// <summary> 
		/// Gets or sets the spanned cells for the layout template. 
		/// </summary> 
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Description("Gets or sets the spanned cells for the layout template.")]
        public FarPoint.Web.Spread.Model.ISheetSpanModel LayoutSpanModel
		{
			get
			{
				return this.layoutSpanModel;
			}
			set
			{
				this.layoutSpanModel = value;
			}
		}

        internal LayoutModel LayoutModel
        {
            // Every read rebuilds the layout over the whole template, rows 0..RowCount-1 and
            // columns 0..ColumnCount-1, from the current span and axis models. A value given to
            // the setter is kept only as the instance to rebuild into. For a 1x4 template the
            // range passed is 0,0 to 0,3.
            get
            {
                if (layoutModel == null)
                {
                    layoutModel = new LayoutModel();
                }
                layoutModel.CreateRowTemplateLayoutModel(RowCount, ColumnCount, 0, 0, RowCount - 1, ColumnCount - 1, layoutSpanModel, layoutRowAxisModel, layoutColumnAxisModel);
                return layoutModel;
            }
            set
            {
                this.layoutModel = value;
            }
        }

		/// <summary> 
		/// Gets or sets the number of columns in the layout template. 
		/// </summary> 
		[DefaultValue(4)]
		[FpDescription("LayoutTemplate.ColumnCount")]
		[Category("Layout")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [NotifyParentProperty(true)]
		public virtual int ColumnCount
		{
			// Counts live only in the data model: with no data model the count reads as 0 and
			// writes are dropped.
			get 
			{
				if (layoutDataModel != null) 
				{
					return layoutDataModel.ColumnCount;
				}
				return 0;
			}
			set 
			{
				if (layoutDataModel != null) 
				{
					layoutDataModel.ColumnCount = value;
				}
			}
		}

		/// <summary> 
		/// Gets or sets the number of rows in the layout template.
		/// </summary> 
		[DefaultValue(1)]
		[FpDescription("LayoutTemplate.RowCount")]
		[Category("Layout")]
        [NotifyParentProperty(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int RowCount
		{
			get 
			{
				if (layoutDataModel != null) 
				{
					return layoutDataModel.RowCount;
				}
				return 0;
			}
			set 
			{
				if (layoutDataModel != null) 
				{
					layoutDataModel.RowCount = value;
				}
			}
		}

        /// <summary>
        /// Reads the owning sheet's column count, so it works only when sheetview was supplied.
        /// </summary>
        internal int ViewColumnCount
        {
            get
            {
                return sheetview.ColumnCount;
            }
        }

        internal int VisibleColumnCount
        {
            // Counts the columns that the column axis model marks visible over 0..ColumnCount-1;
            // with 4 columns and column 2 hidden, the result is 3.
            get 
            {
                int count = 0;
                for (int i = 0; i < ColumnCount; i++)
                {
                    if (layoutColumnAxisModel.GetVisible(i))
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        internal int VisibleRowCount
        {
            // Row counterpart of VisibleColumnCount, using the row axis model.
            get 
            {
                int count = 0;
                for (int i = 0; i < RowCount; i++)
                {
                    if (layoutRowAxisModel.GetVisible(i))
                    {
                        count++;
                    }
                }
                return count;
            }
        }

		/// <summary> 
		/// Initialize a new instance of the LayoutTemplate class.
		/// </summary> 
		public LayoutTemplate()
		{
			// The default models exist before any other member can run.
			InitMethods();
		}

        internal LayoutTemplate(SheetView sheet) : this()
		{
			sheetview = sheet;
		}

        /// <summary>
        /// Detaches the handler from the current data model so it no longer drives this template;
        /// the other models have no subscription to release.
        /// </summary>
        internal void Dispose()
        {
            layoutDataModel.Changed -= new FarPoint.Web.Spread.Model.SheetDataModelEventHandler(OnDataModelChanged);
        }

		/// <summary>
		/// Builds a one-row template and fills its data model with each cell's row-major position,
		/// i * colCount + j; for 4 columns, row 0 holds 0, 1, 2, 3. The axis and span models are
		/// sized to match, and the Changed handler is attached last, so the filling writes never
		/// reach OnDataModelChanged.
		/// </summary>
		private void InitMethods()
		{
			int rowCount = 1;
			int colCount = 4;
			if (sheetview != null)
			{
				colCount = sheetview.ColumnCount;
			}

			this.layoutDataModel = CreateDataModel(rowCount,colCount);
            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < colCount; j++)
                {
                    layoutDataModel.SetValue(i, j, i * colCount + j);                   
                }
            }
			this.layoutRowAxisModel = CreateRowAxisModel(rowCount);
			this.layoutColumnAxisModel = CreateColumnAxisModel(colCount);
			this.layoutSpanModel = CreateSpanModel(rowCount,colCount);
            layoutDataModel.Changed += new FarPoint.Web.Spread.Model.SheetDataModelEventHandler(OnDataModelChanged);
		}
		
        /// <summary>
        /// Factory hooks that a subclass can override to supply other model types. InitMethods
        /// calls them from the base constructor, so an override runs before the subclass
        /// constructor body.
        /// </summary>
        protected virtual FarPoint.Web.Spread.Model.ISheetDataModel CreateDataModel(int rowCount, int colCount)
		{
			return new FarPoint.Web.Spread.Model.DefaultSheetDataModel(rowCount,colCount);
		}

        protected virtual FarPoint.Web.Spread.Model.ISheetAxisModel CreateRowAxisModel(int rowCount)
		{
			return new FarPoint.Web.Spread.Model.DefaultSheetAxisModel(rowCount,FarPoint.Web.Spread.Model.SheetAxisOrientation.Vertical);
		}

		protected virtual FarPoint.Web.Spread.Model.ISheetAxisModel CreateColumnAxisModel(int colCount)
		{
            FarPoint.Web.Spread.Model.ISheetAxisModel colAxis = new FarPoint.Web.Spread.Model.DefaultSheetAxisModel(colCount, FarPoint.Web.Spread.Model.SheetAxisOrientation.Horizontal);
			colAxis.SetSortIndicator( -1, FarPoint.Web.Spread.Model.SortIndicator.Ascending );
			return colAxis;
		}

		/// <summary>
		/// The counts are not passed on to the span model.
		/// </summary>
		protected virtual FarPoint.Web.Spread.Model.ISheetSpanModel CreateSpanModel(int rowCount, int colCount)
		{
            return new FarPoint.Web.Spread.Model.DefaultSheetSpanModel();
		}
		
        /// <summary>
        /// Acts only on add and remove events raised by the current data model. Other event types,
        /// and events from a model that has since been replaced, fall through without effect. Each
        /// case replays the same index range on the matching axis model and on the span model, so
        /// sizes, visibility and spans stay attached to the same rows and columns.
        /// </summary>
        protected void OnDataModelChanged(object sender, FarPoint.Web.Spread.Model.SheetDataModelEventArgs e)
		{
            switch (e.Type)
            {
                case FarPoint.Web.Spread.Model.SheetDataModelEventType.RowsAdded:
                    if (sender == this.layoutDataModel)
                    {
                        OnAddRows(e.Row, e.RowCount);
                        return;
                    }
                    break;
                case FarPoint.Web.Spread.Model.SheetDataModelEventType.RowsRemoved:
                    if (sender == this.layoutDataModel)
                    {
                        OnRemoveRows(e.Row, e.RowCount);
                        return;
                    }
                    break;
                case FarPoint.Web.Spread.Model.SheetDataModelEventType.ColumnsAdded:
                    if (sender == this.layoutDataModel)
                    {
                        OnAddColumns(e.Column, e.ColumnCount);
                        return;
                    }
                    break;
                case FarPoint.Web.Spread.Model.SheetDataModelEventType.ColumnsRemoved:
                    if (sender == this.layoutDataModel)
                    {
                        OnRemoveColumns(e.Column, e.ColumnCount);
                        return;
                    }
                    break;
            }
		}

        /// <summary>
        /// A model that implements neither IMovable nor IRangeSupport is left as it is, and after
        /// the insert it no longer lines up with the data model's rows.
        /// </summary>
        protected virtual void OnAddRows(int row, int count)
        {
            if (layoutRowAxisModel is FarPoint.Web.Spread.Model.IMovable)
            {
                ((FarPoint.Web.Spread.Model.IMovable)layoutRowAxisModel).Add(row, count);
            }

            if (layoutSpanModel is FarPoint.Web.Spread.Model.IRangeSupport)
            {
                ((FarPoint.Web.Spread.Model.IRangeSupport)layoutSpanModel).AddRows(row, count);
            }
        }

        /// <summary>
        /// Mirrors OnAddRows: the same range is removed from the row axis and span models.
        /// </summary>
        protected virtual void OnRemoveRows(int row, int count)
        {
            if (layoutRowAxisModel is FarPoint.Web.Spread.Model.IMovable)
            {
                ((FarPoint.Web.Spread.Model.IMovable)layoutRowAxisModel).Remove(row, count);
            }

            if (layoutSpanModel is FarPoint.Web.Spread.Model.IRangeSupport)
            {
                ((FarPoint.Web.Spread.Model.IRangeSupport)layoutSpanModel).RemoveRows(row, count);
            }
        }

        /// <summary>
        /// Column counterpart of OnAddRows, acting on the column axis model and the span model's
        /// columns.
        /// </summary>
        protected virtual void OnAddColumns(int column, int count)
        {
            if (layoutColumnAxisModel is FarPoint.Web.Spread.Model.IMovable)
            {
                ((FarPoint.Web.Spread.Model.IMovable)layoutColumnAxisModel).Add(column, count);
            }

            if (layoutSpanModel is FarPoint.Web.Spread.Model.IRangeSupport)
            {
                ((FarPoint.Web.Spread.Model.IRangeSupport)layoutSpanModel).AddColumns(column, count);
            }
        }

        /// <summary>
        /// Column counterpart of OnRemoveRows.
        /// </summary>
        protected virtual void OnRemoveColumns(int column, int count)
        {
            if (this.layoutColumnAxisModel is FarPoint.Web.Spread.Model.IMovable)
            {
                ((FarPoint.Web.Spread.Model.IMovable)layoutColumnAxisModel).Remove(column, count);
            }

            if (layoutSpanModel is FarPoint.Web.Spread.Model.IRangeSupport)
            {
                ((FarPoint.Web.Spread.Model.IRangeSupport)layoutSpanModel).RemoveColumns(column, count);
            }
        }

        /// <summary>
        /// Model columns and view columns coincide inside the template; any column outside
        /// 0..ColumnCount-1 maps to -1. With 4 columns, 3 maps to 3, while 4 and -1 both map to -1.
        /// </summary>
        internal int GetModelColumnFromColumn(int column)
        {
            if (column < this.ColumnCount && column >= 0)
            {
                return column;
            }
            return -1;
        }

        internal int GetModelRowFromRow(int row)
        {
            if (row < this.RowCount && row >= 0)
            {
                return row;
            }
            return -1;
        }

        /// <summary>
        /// Folds a sheet row onto the template's repeating rows: with RowCount 2, row 5 gives 1.
        /// RowCount must be nonzero, because 0 throws DivideByZeroException, and a negative row
        /// keeps its sign under the C# remainder operator.
        /// </summary>
        internal int GetLayoutRowFromRow(int row)
        {
            return row % RowCount;
        }

        /// <summary>
        /// Reads DataIndex from the layout cell at r, c, through the lazily created LayoutCells.
        /// </summary>
        internal int FindColumnIndex(int r, int c)
        {
            return LayoutCells[r, c].DataIndex;
        }

        /// <summary>
        /// An out-of-range column is passed to the axis model as -1 rather than being rejected
        /// here.
        /// </summary>
        internal bool GetColumnVisible(int column)
        {
            int c = GetModelColumnFromColumn(column);
            return layoutColumnAxisModel.GetVisible(c);
        }

        internal bool GetRowVisible(int row)
        {
            int r = GetModelRowFromRow(row);
            return layoutRowAxisModel.GetVisible(r);
        }

        /// <summary>
        /// Counts are always stored, but each model is stored only when it is not empty. On
        /// restore, the template therefore keeps whatever model it already has for any missing key.
        /// </summary>
        internal Hashtable GetObjectData()
        {
            Hashtable state = new Hashtable();
            state.Add("cc", ColumnCount);
            state.Add("rc", RowCount);
            if (!layoutDataModel.IsEmpty())
            {
                state.Add("dm", layoutDataModel);
            }
            if (!layoutRowAxisModel.IsEmpty())
            {
                state.Add("ram", layoutRowAxisModel);
            }
            if (!layoutColumnAxisModel.IsEmpty())
            {
                state.Add("cam", layoutColumnAxisModel);
            }
            if (!layoutSpanModel.IsEmpty())
            {
                state.Add("sm", layoutSpanModel);
            }
            return state;
        }

        /// <summary>
        /// Counts are applied first, through the current data model, and any stored models then
        /// replace the fields directly. The data model is assigned through LayoutDataModel, so it
        /// is subscribed to change events.
        /// </summary>
        internal void SetObjectData(Hashtable state)
        {
            // A null state leaves the template unchanged.
            if (state == null)
            {
                return;
            }
            // Counts are written to whichever data model is in place at this moment. If a stored
            // model follows under dm, it replaces that model, and its own counts then apply.
            if (state.ContainsKey("cc"))
            {
                ColumnCount = (int)state["cc"];
            }
            if (state.ContainsKey("rc"))
            {
                RowCount = (int)state["rc"];
            }
            if (state.ContainsKey("dm"))
            {
                LayoutDataModel = (FarPoint.Web.Spread.Model.ISheetDataModel)state["dm"];
            }
            // The axis and span models are assigned to the fields directly; the template
            // subscribes only to the data model, so these need no wiring.
            if (state.ContainsKey("ram"))
            {
                this.layoutRowAxisModel = (FarPoint.Web.Spread.Model.ISheetAxisModel)state["ram"];
            }
            if (state.ContainsKey("cam"))
            {
                this.layoutColumnAxisModel = (FarPoint.Web.Spread.Model.ISheetAxisModel)state["cam"];
            }
            if (state.ContainsKey("sm"))
            {
                this.layoutSpanModel = (FarPoint.Web.Spread.Model.ISheetSpanModel)state["sm"];
            }
        }

        /// <summary>
        /// Sums the sizes of visible rows only: rows of 22 and 30 with the second hidden give 22.
        /// It reads through the public property, so a replaced row axis model takes effect at once.
        /// </summary>
        internal int GetTotalRowHeight()
        {            
            int height = 0;
            for (int i = 0; i < RowCount; i++)
            {
                if (LayoutRowAxisModel.GetVisible(i))
                {
                    height += LayoutRowAxisModel.GetSize(i);
                }
            }
            return height;
        }

        /// <summary>
        /// Writes four sibling elements, so the caller provides the enclosing element: Layout with
        /// the counts, Data, AxisModels (column model before row model) and an optional SpanModel.
        /// Counts use the invariant culture so that Deserialize can read them back with XmlConvert.
        /// The method always returns true.
        /// </summary>
        public bool Serialize(XmlTextWriter w)
        {
            w.WriteStartElement("Layout");

            w.WriteElementString("ColumnCount", ColumnCount.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("RowCount", RowCount.ToString(CultureInfo.InvariantCulture));
            w.WriteEndElement();

            w.WriteStartElement("Data");
            FarPoint.Web.Spread.Model.Serializer.SerializeObject(LayoutDataModel, "LayoutData", w);
            w.WriteEndElement();

            w.WriteStartElement("AxisModels");
            FarPoint.Web.Spread.Model.Serializer.SerializeObject(LayoutColumnAxisModel, "LayoutColumn", w);
            FarPoint.Web.Spread.Model.Serializer.SerializeObject(LayoutRowAxisModel, "LayoutRow", w);
            w.WriteEndElement();

            // The span element is omitted when there is no span model or it is empty; Deserialize
            // then keeps the span model the template already has.
            bool saveSpans = LayoutSpanModel != null && !LayoutSpanModel.IsEmpty();
            if (saveSpans)
            {
                w.WriteStartElement("SpanModel");
                FarPoint.Web.Spread.Model.Serializer.SerializeObject(LayoutSpanModel, "LayoutSpan", w);
                w.WriteEndElement();
            }
            return true;
        }

        /// <summary>
        /// Walks the reader node by node until it has no more nodes. It sets the counts from the
        /// text inside ColumnCount and RowCount, and replaces a model whenever a LayoutData,
        /// LayoutColumn, LayoutRow or LayoutSpan element appears. The wrapper elements Layout,
        /// Data, AxisModels and SpanModel are passed over, an empty start element returns at once,
        /// and the result is always true.
        /// </summary>
        public bool Deserialize(XmlNodeReader r)
        {
            bool bReadColumnCount = false;
            bool bReadRowCount = false;
            // bRead decides whether a pass advances the reader first. It is cleared after a model
            // is deserialized, so the next pass examines the reader's current node instead of
            // reading past it.
            bool bRead = true;
            if (r.IsEmptyElement)
            {
                return true;
            }
            while (true)
            {
                if (bRead)
                {
                    if (!r.Read())
                        break;
                }
                else
                {
                    bRead = true;
                }
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("ColumnCount"))
                        {
                            // Only a flag is set here; the number arrives with the Text node that
                            // follows.
                            bReadColumnCount = true;
                        }
                        else if (r.Name.Equals("RowCount"))
                        {
                            bReadRowCount = true;
                        }
                        else if (r.Name.Equals("LayoutData"))
                        {
                            object value = FarPoint.Web.Spread.Model.Serializer.CreateObjectInstanceAndDeserialize(r, typeof(FarPoint.Web.Spread.Model.ISheetDataModel));
                            if (value != null)
                            {
                                // Assigned through the property so the Changed handler moves to
                                // the new model; a null result keeps the current model.
                                LayoutDataModel = (FarPoint.Web.Spread.Model.ISheetDataModel)value;
                            }
                            bRead = false;
                        }
                        else if (r.Name.Equals("LayoutColumn"))
                        {
                            object value = FarPoint.Web.Spread.Model.Serializer.CreateObjectInstanceAndDeserialize(r, typeof(FarPoint.Web.Spread.Model.ISheetAxisModel));
                            if (value != null)
                            {
                                LayoutColumnAxisModel = (FarPoint.Web.Spread.Model.ISheetAxisModel)value;
                            }
                            bRead = false;
                        }
                        else if (r.Name.Equals("LayoutRow"))
                        {
                            object value = FarPoint.Web.Spread.Model.Serializer.CreateObjectInstanceAndDeserialize(r, typeof(FarPoint.Web.Spread.Model.ISheetAxisModel));
                            if (value != null)
                            {
                                this.LayoutRowAxisModel = (FarPoint.Web.Spread.Model.ISheetAxisModel)value;
                            }
                            bRead = false;
                        }
                        else if (r.Name.Equals("LayoutSpan"))
                        {
                            object value = FarPoint.Web.Spread.Model.Serializer.CreateObjectInstanceAndDeserialize(r, typeof(FarPoint.Web.Spread.Model.ISheetSpanModel));
                            if (value != null)
                            {
                                LayoutSpanModel = (FarPoint.Web.Spread.Model.ISheetSpanModel)value;
                            }
                            bRead = false;
                        }
                        break;
                    case XmlNodeType.Text:
                        // Text is applied to whichever count element is open, and is ignored
                        // outside both. The setters resize the current data model.
                        if (bReadColumnCount)
                        {
                            ColumnCount = XmlConvert.ToInt32(r.Value);
                        }
                        else if (bReadRowCount)
                        {
                            RowCount = XmlConvert.ToInt32(r.Value);
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // Clearing the flag at the matching end element stops later text from
                        // being taken as a count.
                        if (bReadColumnCount && r.Name.Equals("ColumnCount"))
                        {
                            bReadColumnCount = false;
                        }
                        else if (bReadRowCount)
                        {
                            if (r.Name.Equals("RowCount"))
                            {
                                bReadRowCount = false;
                            }
                        }
                        break;
                    case XmlNodeType.Attribute:
                        break;
                }
            }
            return true;
        }


    }
	
	/// <summary>
	/// Handle for one view column, or for the inclusive range viewcolumn..viewcolumn2. It stores no
	/// width or visibility itself: getters read the first column of the range, and setters apply to
	/// every valid column in it.
	/// </summary>
	public class LayoutColumn
	{
        private LayoutTemplate layoutTemplate;
        /// <summary>
        /// Scratch state written by IsValid with the model column it mapped and read by the axis
        /// call that follows, so IsValid must run right before each access it guards.
        /// </summary>
        private int column;
        private int viewcolumn;
        private int viewcolumn2;

        internal LayoutColumn(LayoutTemplate layoutTemplate, int column)
        {
            this.layoutTemplate = layoutTemplate;
            this.viewcolumn = column;
            this.viewcolumn2 = column;
        }

        /// <summary>
        /// No ordering check is made here; LayoutColumns builds a range only when column &lt;=
        /// column2.
        /// </summary>
        internal LayoutColumn(LayoutTemplate layoutTemplate, int column, int column2)
        {
            this.layoutTemplate = layoutTemplate;
            this.viewcolumn = column;
            this.viewcolumn2 = column2;
        }

        internal int Index
        {
            get
            {
                return viewcolumn;
            }
        }

        internal int Index2
        {
            get
            {
                return viewcolumn2;
            }
        }

        /// <summary> 
        /// Gets or sets a value indicating whether to display the current column in the layout template.
        /// </summary> 
        [DefaultValue(true)]
        [FpDescription("LayoutColumn.Visible")]
        public bool Visible
		{
			// Reads only the first column of the range; an invalid column reads as hidden.
			get
			{
				if (IsValid(viewcolumn))
				{
					FarPoint.Web.Spread.Model.ISheetAxisModel dm = GetAxisModel();
					if (dm != null)
					{
						return dm.GetVisible(column);
					}
				}
				return false;
			}
			// Each valid column in the range is set in turn, since IsValid updates column on every
			// pass. For the range -1..2, the -1 pass is skipped and columns 0, 1 and 2 change.
			set
			{
				FarPoint.Web.Spread.Model.ISheetAxisModel dm = GetAxisModel();
				if (dm != null)
				{
					for (int i = viewcolumn; i <= viewcolumn2; i++)
					{
						if (IsValid(i))
						{
							dm.SetVisible(column, value);
						}
					}
				}
			}
		}
		
		/// <summary> 
		/// Gets or sets the width of the current column in the layout template.
		/// </summary> 
		[DefaultValue(90)]
		[FpDescription("LayoutColumn.Width")]
		public int Width
		{
			// An invalid column reads as width 0.
			get
			{
				if ( IsValid( viewcolumn ) )
				{
					FarPoint.Web.Spread.Model.ISheetAxisModel dm = GetAxisModel();
					if ( dm != null )
					{
						return dm.GetSize( column );
					}
				}
				return 0;
			}
			// A value of -1 resets each column's size to the model default, and 0 is raised to 1.
			// Values above 32000 or below -1 leave the widths unchanged. Width = 0 on columns 1..2
			// therefore sets both to 1, while Width = 40000 changes nothing.
			set
			{
				FarPoint.Web.Spread.Model.ISheetAxisModel dm = GetAxisModel( );
				for (int i = viewcolumn; i <= viewcolumn2; i++)
				{
					if ( IsValid( i ) && -1 <= value)
					{
						if (value == -1)
						{
							dm.ResetProperty( column, FarPoint.Web.Spread.Model.SheetAxisProperty.Size );
						}
						else
						{
							if (value <= 0)
							{
								value = 1;
							}
							if (value <= 32000)
							{
								dm.SetSize( column, value );
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Maps the view column to a model column, stores it in column, and accepts it only inside
		/// the data model's column count; with no data model, no column is valid.
		/// </summary>
		private bool IsValid(int viewcolumn)
		{
            FarPoint.Web.Spread.Model.ISheetDataModel dm = layoutTemplate.LayoutDataModel;
			column = layoutTemplate.GetModelColumnFromColumn(viewcolumn);

			if (dm != null && 0 <= column && column < dm.ColumnCount)
			{
				return true;
			}

			return false;
		}

        /// <summary>
        /// Fetched from the template on each call, so a replaced column axis model takes effect at
        /// once.
        /// </summary>
        private FarPoint.Web.Spread.Model.ISheetAxisModel GetAxisModel()
        {
            return this.layoutTemplate.LayoutColumnAxisModel;
        }

	}

    
    /// <summary>
    /// Read-only IList view of the template's columns, sized by the data model's column count. The
    /// indexers create a fresh LayoutColumn on each access. Structural changes go through Add and
    /// Remove, which act on the data model, and not through the IList members.
    /// </summary>
    public class LayoutColumns : IList
    {

        private LayoutTemplate     layoutTemplate;

        internal LayoutColumns() { }

        internal LayoutColumns(LayoutTemplate layoutTemplate)
        {
            this.layoutTemplate = layoutTemplate;
        }

        private FarPoint.Web.Spread.Model.ISheetDataModel GetDataModel()
        {
            return layoutTemplate.LayoutDataModel;
        }

        /// <summary>
        /// Accepts -1 up to ColumnCount-1. A handle for -1 is created, but its IsValid rejects it,
        /// so it reads as hidden with width 0 and its setters change nothing.
        /// </summary>
        public LayoutColumn this[int column]
        {
            get
            {
                FarPoint.Web.Spread.Model.ISheetDataModel dm = GetDataModel( );
                if (dm != null && -1 <= column && column < dm.ColumnCount )
                {
                    return new LayoutColumn(layoutTemplate, column);
                }
                throw new IndexOutOfRangeException("Invalid column index: " + column);
            }
        }

        /// <summary>
        /// Requires -1 &lt;= column &lt;= column2 &lt; ColumnCount; a missing data model or any
        /// other pair throws IndexOutOfRangeException.
        /// </summary>
        public LayoutColumn this[int column, int column2]
        {
            get
            {
                FarPoint.Web.Spread.Model.ISheetDataModel dm = GetDataModel( );
                if (dm != null)
                {
                    int count = dm.ColumnCount;
                    if ( dm != null && -1 <= column && column < count && column <= column2 && column2 < count )
                    {
                        return new LayoutColumn(layoutTemplate, column, column2);
                    }
                }
                throw new IndexOutOfRangeException("Invalid column index: " + column + " or " + column2);
            }
        }

        public int Count
        {
            get
            {
                FarPoint.Web.Spread.Model.ISheetDataModel dm = GetDataModel( );
                if (dm != null)
                {
                    return dm.ColumnCount;
                }
                return 0;
            }
            // Negative values and int.MaxValue are ignored, as is any write when there is no data
            // model.
            set
            {
                FarPoint.Web.Spread.Model.ISheetDataModel dm = GetDataModel( );
                if (dm != null && value >= 0 && value < int.MaxValue)
                {
                    dm.ColumnCount = value;
                }
            }
        }

        /// <summary>
        /// Inserts into the data model only, and only when it implements IRangeSupport. If that
        /// model reports the insertion through Changed, OnDataModelChanged shifts the axis and span
        /// models to match.
        /// </summary>
        public void Add(int index, int count)
        {
            FarPoint.Web.Spread.Model.ISheetDataModel dm = GetDataModel();
            if (dm is FarPoint.Web.Spread.Model.IRangeSupport)
            {
                ((FarPoint.Web.Spread.Model.IRangeSupport) dm).AddColumns(index, count);
            }
        }

        /// <summary>
        /// Removes one column count times at the same index, since each removal shifts the next
        /// column into that slot: with columns 0..3, Remove(1, 2) deletes the original columns 1
        /// and 2. The index is remapped on each pass against the shrinking ColumnCount.
        /// </summary>
        public void Remove(int index, int count)
        {
            FarPoint.Web.Spread.Model.ISheetDataModel dm = GetDataModel();
            if (dm is FarPoint.Web.Spread.Model.IRangeSupport)
            {
                for (; count > 0; count--)
                {
                    ((FarPoint.Web.Spread.Model.IRangeSupport)dm).RemoveColumns(layoutTemplate.GetModelColumnFromColumn(index), 1);
                }
            }
        }

        /// <summary>
        /// Copies handles for columns 0..Count-1 into array, starting at index.
        /// </summary>
        void ICollection.CopyTo(Array array, int index)
		{
			int count = Count;
			for (int i = 0; i < count; i++)
			{
				array.SetValue(this[i], index + i);
			}
		}

		bool ICollection.IsSynchronized
		{
			get
			{
				return false;
			}
		}

		object ICollection.SyncRoot
		{
			get
			{
				return this;
			}
		}

		// Implementation for IEnumerable
		IEnumerator IEnumerable.GetEnumerator()
		{
			// Enumerates a snapshot of handles built now, so later count changes do not alter an
			// enumeration in progress; each handle still reads the live axis model.
			int count = Count;
			LayoutColumn[] a  = new LayoutColumn[count];
			for (int i = 0 ; i < count ; i++)
			{
				a[i] = this[i];
			}
			return a.GetEnumerator();
		}

		int IList.Add(object value)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		void IList.Clear()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		bool IList.Contains(object value)
		{
			// Compares value with a newly created handle for each column, using Equals.
			int count = Count;
			for (int i = 0; i < count; i++)
			{
				LayoutColumn cbn = this[i];
				if (cbn.Equals(value))
				{
					return true;
				}
			}
			return false;
		}

		int IList.IndexOf(object value)
		{
			int count = Count;
			for (int i = 0; i < count; i++)
			{
				LayoutColumn cbn = this[i];
				if (cbn.Equals(value))
				{
					return i;
				}
			}
			return -1;
		}
		
		void IList.Insert(int index, object value)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Reported as fixed-size and read-only; the IList members that would mutate the list
		/// throw.
		/// </summary>
		bool IList.IsFixedSize
		{
			get
			{
				return true;
			}
		}

		bool IList.IsReadOnly
		{
			get
			{
				return true;
			}
		}

		void IList.Remove(object value)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		void IList.RemoveAt(int index)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		object IList.this[int index]
		{
			get
			{
				// Reads go to the typed indexer, with its -1..ColumnCount-1 range; writes throw.
				return this[index];
			}
			set
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}

    }

    /// <summary>
    /// Row counterpart of LayoutColumn: a handle for a view row or the inclusive range
    /// viewrow..viewrow2. It reads the first row and writes every valid row, using row as scratch
    /// state that IsValid sets before each axis access.
    /// </summary>
    public class LayoutRow
    {

        private LayoutTemplate layoutTemplate;
        private int row;
        private int viewrow;
        private int viewrow2;

        internal LayoutRow(LayoutTemplate layoutTemplate, int row)
        {
            this.layoutTemplate = layoutTemplate;
            this.viewrow = this.viewrow2 = row;
        }

        internal LayoutRow(LayoutTemplate layoutTemplate, int row, int row2)
        {
            this.layoutTemplate = layoutTemplate;
            this.viewrow = row;
            this.viewrow2 = row2;
        }
        /// <summary> 
        /// Gets or set the height of the current row in the layout template. 
        /// </summary> 
        [DefaultValue(22)]
        [FpDescription("LayoutRow.Height")]
        public int Height
        {
            get
            {
                // An invalid first row reads as height 0.
                if (IsValid(viewrow))
                {
                    FarPoint.Web.Spread.Model.ISheetAxisModel dm = GetAxisModel( );
                    if (dm != null)
                    {
                        return dm.GetSize(row);
                    }
                }
                return 0;
            }
            // A value of -1 resets each row's size to the default, and 0 through 32000 is stored
            // as given, so unlike LayoutColumn.Width a height of 0 is kept. Any other value
            // changes nothing.
            set
            {
                FarPoint.Web.Spread.Model.ISheetAxisModel dm = GetAxisModel();
                if (dm != null)
                {
                    for (int i = viewrow; i <= viewrow2; i++)
                    {
                        if (IsValid(i) && -1 <= value)
                        {
							if (value == -1)
							{
								dm.ResetProperty(row,FarPoint.Web.Spread.Model.SheetAxisProperty.Size);
							}
							else if (value >= 0 && value <= 32000)
                            {
                                dm.SetSize(row, value);
                            }
                        }
                    }
                }
            }
        }

        internal int Index
        {
            get
            {
                return viewrow;
            }
        }

        internal int Index2
        {
            get
            {
                return viewrow2;
            }
        }

        /// <summary> 
        /// Gets or sets a value indicating whether to display the current row. 
        /// </summary> 
        [DefaultValue(true)]
        [FpDescription("LayoutRow.Visible")]
        public bool Visible
		{
			get
			{
				// An invalid first row reads as hidden.
				if (IsValid(viewrow))
				{
					FarPoint.Web.Spread.Model.ISheetAxisModel dm = GetAxisModel( );
					if (dm != null)
					{
						return dm.GetVisible(row);
					}
				}
				return false;
			}
			set
			{
				FarPoint.Web.Spread.Model.ISheetAxisModel dm = GetAxisModel( );
				if (dm != null)
				{
					// IsValid updates row on each pass, so every valid row of the range is set;
					// invalid view rows are skipped.
					for (int i = viewrow; i <= viewrow2; i++)
					{
						if (IsValid(i))
						{
							dm.SetVisible(row, value);
						}
					}
				}
			}
		}

        /// <summary>
        /// Fetched from the template on each call, so a replaced row axis model takes effect at
        /// once.
        /// </summary>
        private FarPoint.Web.Spread.Model.ISheetAxisModel GetAxisModel()
        {
            return this.layoutTemplate.LayoutRowAxisModel;
        }

        /// <summary>
        /// Maps the view row, stores it in row, and accepts it only inside the data model's row
        /// count; with no data model, no row is valid.
        /// </summary>
        private bool IsValid(int viewrow)
        {
            FarPoint.Web.Spread.Model.ISheetDataModel dm = layoutTemplate.LayoutDataModel;
            row = layoutTemplate.GetModelRowFromRow(viewrow);
            if (dm != null && 0 <= row && row < dm.RowCount)
            {
                return true;
            }
            return false;
        }

    }
}
