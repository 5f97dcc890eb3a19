using System;
using System.Drawing;
using System.Data;
using System.Runtime.Serialization;
using System.Drawing.Design;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.Linq;
using GrapeCity.Spreadsheet;
using GI = GrapeCity.Spreadsheet;
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The <see cref="SheetView"/> class is a multi-viewed object that contains the base definition 
    /// for its views. The main uses for a <see cref="SheetView"/> is:
    /// <list type="bullet">
    /// <item><description>
    /// Defining the formatting for an individual view area
    /// </description></item> 
    /// <item><description>
    /// Defining a set of data to be shared over multiple views
    /// </description></item>
    /// </list>
    /// <para>
    /// Each <see cref="SheetView"/> object has arrays of data. These arrays are called the SheetView
    /// Data and the View Range. The <see cref="Cell"/> values of the SheetView Data are stored as
    /// <see cref="Cell"/> objects. A <see cref="View"/> is a viewport area displayed by the RalraNo. 
    /// A RalraNo control has a collection of Views, which is the result of the SheetViews being 
    /// applied on it. Some of the objects in a <see cref="SheetView"/> are duplicated in the RalraNo Control. 
    /// The RalraNo Control takes all the <see cref="SheetView"/> objects in its collection and 
    /// applies them before painting the RalraNo.
    /// </para>
    /// <para>
    /// Each <see cref="SheetView"/> object contains three <see cref="RowCollection"/> objects: one for the 
    /// rows in the sheet's row header, one for the rows in the sheet's data area and one for the rows in 
    /// the sheet's column header. A <see cref="ColumnCollection"/> object, collects all the columns in the 
    /// sheet's data area into a single object. 
    /// </para>
    /// <para>
    /// The only way to change the number of data rows and columns in a sheet is by using the RowCount and 
    /// ColumnCount properties of the <see cref="SheetView"/> object. Notice that in the RalraNo, each row 
    /// and column is a view over the <see cref="SheetView"/>, and therefore, can have specific formatting
    /// different from the rest of the sheet.
    /// </para>
    /// </summary>
	public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, global::IImportState, ICustomTypeDescriptor
    {
        #region Bindable Properties
        /// <summary>
        /// Gets or sets a value that indicates whether the <see cref="SheetView"/>
        /// discovers cell types for bound columns automatically based on the data source
        /// specified by the <see cref="DataSource"/> property.
        /// </summary>
        [
        Category("Data"),
        DefaultValue(true),
        FpDescriptionAttribute("SheetView.DataAutoCellTypes"),
        ]
        public bool DataAutoCellTypes
        {
            get { return dataAutoCellTypes; }
            set
            {
                if (dataAutoCellTypes != value)
                {
                    this.dataAutoCellTypes = value;
                    // The model-changed flag is reset before the column layout is rebuilt, so the
                    // layout reflects the new automatic cell type setting.
                    this.isModelsChanged = false;
                    this.InitializeColumnsLayout();
                    this.FirePropertyChanged("DataAutoCellTypes");
                    this.UpdatePropArray("DataAutoCellTypes", this.DataAutoCellTypes);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the property names
        /// of the data source specified by the <see cref="DataSource"/> property
        /// are displayed automatically as column headings in the <see cref="SheetView"/>.
        /// </summary>
        [
        Category("Data"),
        DefaultValue(true),
        FpDescriptionAttribute("SheetView.DataAutoHeadings"),
        ]
        public bool DataAutoHeadings
        {
            get { return this.dataAutoHeadings; }
            set
            {
                if (this.dataAutoHeadings != value)
                {
                    this.dataAutoHeadings = value;
                    this.FirePropertyChanged("DataAutoHeadings");
                    this.UpdatePropArray("DataAutoHeadings", this.DataAutoHeadings);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether bound data columns are displayed automatically
        /// based on the widths of their contents.
        /// </summary>
        [
        Category("Data"),
        DefaultValue(true),
        FpDescriptionAttribute("SheetView.DataAutoSizeColumns"),
        ]
        public bool DataAutoSizeColumns
        {
            get { return this.dataAutoSizeColumns; }
            set
            {
                if (this.dataAutoSizeColumns != value)
                {
                    this.dataAutoSizeColumns = value;
                    // As with DataAutoCellTypes, the model-changed flag is reset before the
                    // columns are laid out again with the new sizing rule.
                    this.isModelsChanged = false;
                    this.InitializeColumnsLayout();
                    this.FirePropertyChanged("DataAutoSizeColumns");
                    this.UpdatePropArray("DataAutoSizeColumns", this.DataAutoSizeColumns);
                }
            }
        }

        /// <summary>
        /// Resolves the data source by component name through the designer container. This happens
        /// only in design mode, and only when a name is set and the container holds a matching
        /// component.
        /// </summary>
        internal void BindDataSourceByName()
        {
            if (!string.IsNullOrEmpty(dataSourceName) && this.DesignMode)
            {
                IComponent component = Site.Container.Components[dataSourceName];
                if (component != null)
                {
                    this.DataSource = component;
                }
            }
        }

        /// <summary>
        /// Gets or sets the data source that is bound to this view.
        /// </summary>
        [
        Category("Data"),
        DefaultValue(null),
        FpDescriptionAttribute("SheetView.DataSource"),
        TypeConverter("System.Windows.Forms.Design.DataSourceConverter, System.Design, Version=1.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public object DataSource
        {
            get
            {
                if (this.dataModel is IDataSourceSupport)
                {
                    return ((IDataSourceSupport)this.dataModel).DataSource;
                }
                return null;
            }
            set
            {
                // During initialization the value is only stored in dataTag, for use after
                // initialization, so the model is not rebound while other properties are still
                // loading.
                if (this.isInitializing)
                {
                    this.dataTag = value;
                }
                else if (this.dataModel is IDataSourceSupport)
                {
                    if (((IDataSourceSupport)this.dataModel).DataSource != value)
                    {
                        // The undo row index is read before the source is swapped, and the busy
                        // flag is saved so it can be restored after the model reacts to the new
                        // source.
                        int tmpUndoAction = this.UnBoundNewRowIndex;
                        bool tmpInProc = this.isBusy;
                        // The model runs its rebinding with the sheet marked busy. The previous
                        // flag is restored afterwards, not cleared, so a caller that was already
                        // busy stays busy.
                        this.isBusy = true;
                        ((IDataSourceSupport)this.dataModel).DataSource = value;
                        this.isBusy = tmpInProc;

                        // Child views and per-row flags belong to the rows of the old source, so
                        // both are dropped once the source changes.
                        this.childViews.Clear();
                        this.rowFlags.Clear();
                        // An unbound new row is appended at the end only when the model can add
                        // rows and unbound new rows are allowed. If one already exists (index
                        // other than -1), it is not added again.
                        if (!IsRowBound(UnBoundNewRowIndex) || UnBoundNewRowIndex != -1)
                        {
                            if (this.CanAddNew && this.AllowsUnboundNewRow)
                            {
                                if (this.UnBoundNewRowIndex == -1)
                                    AddUnboundRow(RowCount);
                                if ((this.dataModel is IDataSourceSupport) && this.DesignMode)
                                {
                                    IComponent dataSourceComponent = ((IDataSourceSupport)this.dataModel).DataSource as IComponent;
                                    if (dataSourceComponent != null)
                                    {
                                        // In the designer, a changing/changed pair is raised for
                                        // DataSource so the host marks the form as modified and
                                        // serializes the new binding.
                                        IComponentChangeService changeService = (IComponentChangeService)Site.GetService(typeof(IComponentChangeService));
                                        changeService.OnComponentChanging(this, TypeDescriptor.GetProperties(this)["DataSource"]);
                                        changeService.OnComponentChanged(this, TypeDescriptor.GetProperties(this)["DataSource"], null, null);  // tell serialize dirty information
                                    }
                                }
                            }
                        }
                        this.FirePropertyChanged("DataSource");
                    }             
                }
                else
                {
                    // A model that supports neither data sources nor grouping cannot hold a
                    // binding, so this throws. A grouping model silently ignores the value.
                    if (!(this.dataModel is IGroupSupport))
                    {
                        throw new InvalidOperationException(SpreadResources.Strings.GetString("RalraNo.IDataSourceSupportDerivedTypeRequired"));
                    }
                }         
                // Clearing the source also clears DataMember. This runs even during initialization
                // and on the ignored path for grouping models.
                if (value == null)
                {
                    this.DataMember = null;
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the name of the list or table in the data source for which the
        /// <see cref="SheetView"/> displays data.
        /// </summary>
        [
        Category("Data"),
        DefaultValue(null),
        Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design, Version=1.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor,System.Drawing, Version=1.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"),
        FpDescriptionAttribute("SheetView.DataMember"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public string DataMember
        {
            get
            {
                if (this.dataModel is IDataSourceSupport)
                {
                    return ((IDataSourceSupport)this.dataModel).DataMember;
                }
                return null;
            }
            set
            {
                // During initialization the member name is only kept in dataKey, for use after
                // initialization, so the same deferral as DataSource applies.
                if (this.isInitializing)
                {
                    this.dataKey = value;
                    return;
                }
                if (this.dataModel is IDataSourceSupport)
                {
                    if (((IDataSourceSupport)this.dataModel).DataMember != value)
                    {
                        ((IDataSourceSupport)this.dataModel).DataMember = value;
                        // A different member means a different row set, so child views and row
                        // flags tied to the old rows are discarded.
                        this.childViews.Clear();
                        this.rowFlags.Clear();
                        this.FirePropertyChanged("DataMember");
                    }             
                }
                else
                {
                    // As with DataSource, only a grouping model may accept the value without
                    // supporting data sources. Any other model throws.
                    if (!(this.dataModel is IGroupSupport))
                    {
                        throw new InvalidOperationException(SpreadResources.Strings.GetString("RalraNo.IDataSourceSupportDerivedTypeRequired"));
                    }
                }
            }
        }
        #endregion

        #region FrozenRowCount and FrozenColumnCount
        /// <summary>
        /// Gets or sets the number of rows that are frozen at the top of the spreadsheet.
        /// </summary>
        [Category("Appearance"), DefaultValue(0),
        FpDescriptionAttribute("SheetView.FrozenRowCount")
        ]
        public int FrozenRowCount
        {
            get {
                var wView = worksheet.View;
                // When panes are not frozen, the split position is not treated as a frozen count,
                // so this reports 0.
                if (!wView.FreezePanes)
                    return 0;
                return wView.SplitRow;
               }
            set
            {
                if( value < 0 )
                    throw new ArgumentOutOfRangeException();

                // This compares against the effective count, so setting 0 while panes are unfrozen
                // does nothing. Any other value turns freezing on.
                if( value != this.FrozenRowCount )
                {
					var wView = worksheet.View;
                    // Freezing panes is switched on before the split is set. Otherwise the getter
                    // would keep returning 0 for the new split.
                    wView.FreezePanes = true;
                    wView.SplitRow = value;

					NotifyFrozenCountChanged(value, -1);
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of columns that are frozen on the left side of the sheet view.
        /// </summary>
        [Category("Appearance"), DefaultValue(0),
        FpDescriptionAttribute("SheetView.FrozenColumnCount")
        ]
        public int FrozenColumnCount
        {
            get {
			var wView = worksheet.View;
			// When panes are not frozen, the column split is not treated as a frozen count, so
			// this reports 0.
			if (!wView.FreezePanes)
					return 0;
				
				return wView.SplitColumn;
                }
            set
                {
                if( value < 0 )
                    throw new ArgumentOutOfRangeException();        			

                if( value != this.FrozenColumnCount )
                {
					var wView = worksheet.View;
					// Freezing is enabled before the split column is stored, so that the getter
					// can report the value.
					wView.FreezePanes = true;
					wView.SplitColumn = value;
					NotifyFrozenCountChanged(-1, value);
				}
            }
        }
		#endregion

		/// <summary>
		/// Exactly one axis is reported per call. The unused axis is passed as -1. A row count of 0
		/// or more takes precedence, and the column branch runs otherwise.
		/// </summary>
		internal void NotifyFrozenCountChanged(int rowCount, int columnCount)
		{
			if (rowCount >= 0)
            {
                if( this.DrawingContainer != null )
                    this.DrawingContainer.needsRefresh = true;
                this.FirePropertyChanged("FrozenRowCount");
				this.UpdatePropArray("FrozenRowCount", rowCount);				
			}
			else
			{
                if( this.DrawingContainer != null )
                    this.DrawingContainer.needsRefresh = true;

                this.FirePropertyChanged("FrozenColumnCount");
				this.UpdatePropArray("FrozenColumnCount", columnCount);
			}
		}

		/// <summary>
		/// Rows stick to the edge when the setting is Rows or Both.
		/// </summary>
		internal bool StickFrozenRowsToEdge()
		{
			return FrozenTrailingStickToEdge == RowCol.Rows || FrozenTrailingStickToEdge == RowCol.Both;
		}
		/// <summary>
		/// Columns stick to the edge when the setting is Columns or Both.
		/// </summary>
		internal bool StickFrozenColumnsToEdge()
		{
			return FrozenTrailingStickToEdge == RowCol.Columns || FrozenTrailingStickToEdge == RowCol.Both;
		}
	
		#region FrozenTrailingRowCount and FrozenTrailingColumnCount
		/// <summary>
		/// Gets or sets the number of trailing rows that are frozen at the bottom of the spreadsheet.
		/// </summary>
		[Category("Appearance"), DefaultValue(0),
		FpDescriptionAttribute("SheetView.FrozenTrailingRowCount")
		]
		public int FrozenTrailingRowCount
		{
			get {
				// A child sheet (one with a parent sheet) always reports 0 trailing frozen rows.
				// The stored value is kept and used again if the sheet has no parent.
				if (parentSheet != null) return 0;
				return this.frozenTrailingRowCount;
				}
			set
			{
				if( value < 0 )
					throw new ArgumentOutOfRangeException();
				// Unlike most setters here, this one has no equality check, so assigning the
				// current value still refreshes and raises the change.
				this.frozenTrailingRowCount = value;
				if (this.DrawingContainer != null)
					this.DrawingContainer.needsRefresh = true; 
				this.FirePropertyChanged("FrozenTrailingRowCount");
				this.UpdatePropArray("FrozenTrailingRowCount", this.FrozenTrailingRowCount);				
            }
        }
        /// <summary>
        /// Gets or sets the number of trailing columns that are frozen on the right side of the sheet view.
        /// </summary>
		[Category("Appearance"), DefaultValue(0),
        FpDescriptionAttribute("SheetView.FrozenTrailingColumnCount")
        ]
        public int FrozenTrailingColumnCount
        {
            get {
                // A child sheet always reports 0 trailing frozen columns, whatever value is
                // stored.
                if (parentSheet != null) return 0;
                return this.frozenTrailingColumnCount;
                }
            set
            {
                if( value < 0 )
                    throw new ArgumentOutOfRangeException();			
                // The value is stored and the change is raised even when it equals the current
                // one.
                this.frozenTrailingColumnCount = value;
                if (this.DrawingContainer != null)
                    this.DrawingContainer.needsRefresh = true;
                this.FirePropertyChanged("FrozenTrailingColumnCount");
                this.UpdatePropArray("FrozenTrailingColumnCount", this.FrozenTrailingColumnCount);
            }
        }
		#endregion
		
		/// <summary>
		/// The trailing frozen columns never start before the end of the leading frozen columns.
		/// For example, with 10 columns, 3 trailing and 2 leading, this gives max(7, 2) = 7. With 9
		/// trailing it gives max(1, 2) = 2. With none trailing it returns ColumnCount, past the
		/// last column.
		/// </summary>
		internal int FirstFrozenTrailingColumnIndex 
		{
			get {
				// Math.Min caps the leading frozen count at ColumnCount. For example, with 12
				// frozen columns and only 10 columns, the lower bound is 10.
				if (FrozenTrailingColumnCount > 0) 
					return Math.Max(ColumnCount - FrozenTrailingColumnCount, Math.Min(ColumnCount, FrozenColumnCount));
				else 
					return ColumnCount;
			}
		}

		/// <summary>
		/// There are no trailing frozen columns when every column is already frozen at the leading
		/// side.
		/// </summary>
		internal bool HasFrozenTrailingColumn
		{
			get {
				return FrozenTrailingColumnCount > 0 && ColumnCount > FrozenColumnCount;
			}
		}

		/// <summary>
		/// Same rule as for columns. For example, with 20 rows, 4 trailing and 3 leading, this
		/// gives max(16, 3) = 16. With no trailing rows it returns RowCount.
		/// </summary>
		internal int FirstFrozenTrailingRowIndex
		{
			get {
				if (FrozenTrailingRowCount> 0) 
					return Math.Max(RowCount - FrozenTrailingRowCount , Math.Min(RowCount, FrozenRowCount));
				else 
					return RowCount;
			}
		}

		/// <summary>
		/// True only when trailing rows are set and some rows are left beyond the leading frozen
		/// ones.
		/// </summary>
		internal bool HasFrozenTrailingRow
		{
			get {
				return FrozenTrailingRowCount > 0 && RowCount > FrozenRowCount;
			}
		}

        /// <summary>
        /// Gets or sets how frozen trailing rows and/or columns stick to the bottom or right edge.
        /// </summary>
        [Category("Appearance"),
		DefaultValue(RowCol.Both),
        FpDescriptionAttribute("SheetView.FrozenTrailingStickToEdge")
        ]
        public RowCol FrozenTrailingStickToEdge
        {
            get {
                return this.anchorCell; 
            }
            set
            {
                if( this.anchorCell != value )
                {
                    this.anchorCell = value;
                    this.FirePropertyChanged("FrozenTrailingStickToEdge");
                    this.UpdatePropArray("FrozenTrailingStickToEdge",value);
                }
            }
		}

    /// <summary>
        /// Gets or sets the background color for the area displayed when the sheet view is scrolled below bottom  right corner of the last row and column.
    /// </summary>
		[
		Category("Appearance"),
        FpDescriptionAttribute("SheetView.GrayAreaBackColor")
        ]
        public Color GrayAreaBackColor
        {
            get { 
                return this.backColor; 
            }
            set
            {
                if( this.backColor != value )
                {
                    this.backColor = value;
                    this.FirePropertyChanged("GrayAreaBackColor");
                    this.UpdatePropArray("GrayAreaBackColor", this.GrayAreaBackColor);
                }
            }
        }

		/// <summary>
		/// SystemColors.Control is the default for this color, so only other values are saved. This
		/// replaces a DefaultValue attribute, which cannot refer to a system color.
		/// </summary>
		protected bool ShouldSerializeGrayAreaBackColor()
		{
			return ! this.backColor.Equals(SystemColors.Control);
		}

		#region 
		/// <summary>
		/// Gets or sets how cells are selected.
		/// </summary>
		[
        Category("Appearance"),
        DefaultValue(SelectionStyles.SelectionRenderer),
        FpDescriptionAttribute("SheetView.SelectionStyle")
        ]
        public SelectionStyles SelectionStyle
        {
            get { 
                return selectionStyle; 
            }
            set
            {
                if( selectionStyle != value )
                {
                    selectionStyle = value;
                    this.FirePropertyChanged("SelectionStyle");
                    this.UpdatePropArray("SelectionStyle", this.SelectionStyle);
                }
            }
        }
		/// <summary>
		/// Gets or sets a value indicating whether the zero values are visible on the sheet.
		/// </summary>
		[
        Category("Appearance"),
        DefaultValue(true),
        FpDescriptionAttribute("SheetView.DisplayZero")
        ]
        public bool DisplayZero
        {
            get { return worksheet.View.DisplayZeros; }
            // There is no equality check, so every assignment raises the change and updates the
            // property array.
            set
            {
                worksheet.View.DisplayZeros = value;

                this.FirePropertyChanged("DisplayZero");
                this.UpdatePropArray("DisplayZero", this.DisplayZero);
            }
        }
        /// <summary>
        /// Gets or sets the <see cref="Font"/> for null cells in the spread control.
        /// </summary>
		[
        Category("Appearance"),
        DefaultValue(null),
        FpDescriptionAttribute("SheetView.NullFont")
        ]
        public Font NullFont
        {
            get { 
                return nullFont; 
            }
            set
            {
                if( nullFont != value )
                {
                    nullFont = value;
                    this.FirePropertyChanged("NullFont");
                    this.UpdatePropArray("NullFont", this.NullFont);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Font for locked cells.
        /// </summary>
        [
        Category("Appearance"),
        DefaultValue(null),
        FpDescriptionAttribute("SheetView.LockFont")
        ]
        public Font LockFont
        {
            get { 
                return lockFont; 
            }
            set
            {
                if( lockFont != value )
                {
                    lockFont = value;
                    this.FirePropertyChanged("LockFont");
                    this.UpdatePropArray("LockFont", this.LockFont);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Font for selection cells.
        /// </summary>
        [
        Category("Appearance"),
        DefaultValue(null),
        FpDescriptionAttribute("SheetView.SelectionFont")
        ]
        public Font SelectionFont
        {
            get { 
                return selectionFont; 
            }
            set
            {
                if( selectionFont != value )
                {
                    selectionFont = value;
                    this.FirePropertyChanged("SelectionFont");
                    this.UpdatePropArray("SelectionFont", this.SelectionFont);
                }
            }
        }
        /// <summary>
        /// A null font means no separate font is used, so only an assigned font is saved.
        /// </summary>
        protected bool ShouldSerializeNullFont()
        {
            return nullFont != null;
        }
        protected bool ShouldSerializeLockFont()
        {
            return lockFont != null;
        }
        protected bool ShouldSerializeSelectionFont()
        {
            return selectionFont != null;
        }

        /// <summary>
        /// Gets or sets the background color of the empty formatted sheet cells.
        /// </summary>
        [
        Category("Appearance"),
        DefaultValue(typeof(Color), ""),
        FpDescriptionAttribute("SheetView.NullBackColor")
        ]
        public Color NullBackColor
        {
            get { 
                return nullBackColor; 
            }
            set
            {
                if( nullBackColor != value )
                {
                    nullBackColor = value;
                    this.FirePropertyChanged("NullBackColor");
                    this.UpdatePropArray("NullBackColor", this.NullBackColor);
                }
            }
        }

		/// <summary>
		/// Color.Empty is the unset state, and only a set color is saved.
		/// </summary>
		protected bool ShouldSerializeNullBackColor()
		{
			return ! nullBackColor.Equals(Color.Empty);
		}

        /// <summary>
        /// Gets or sets the foreground color of empty formatted sheet's cells.
        /// </summary>
        [
        Category("Appearance"),
        DefaultValue(typeof(Color), ""),
        FpDescriptionAttribute("SheetView.NullForeColor")
        ]
        public Color NullForeColor
        {
            get { 
                return nullForeColor; 
            }
            set
            {
                if( nullForeColor != value )
                {
                    nullForeColor = value;
                    this.FirePropertyChanged("NullForeColor");
                    this.UpdatePropArray("NullForeColor", this.NullForeColor);
                }
            }
        }

		protected bool ShouldSerializeNullForeColor()
		{
			return ! nullForeColor.Equals(Color.Empty);
		}

		/// <summary>
		/// Gets or sets the background color of cells when they are selected.
		/// </summary>
		[
        Category("Appearance"),
        FpDescriptionAttribute("SheetView.SelectionBackColor")
        ]
        public Color SelectionBackColor
        {
            get { 
                return selectionBackColor; 
            }
            set
            {
                if( selectionBackColor != value )
                {
                    selectionBackColor = value;
                    this.FirePropertyChanged("SelectionBackColor");
                    this.UpdatePropArray("SelectionBackColor", this.SelectionBackColor);
                }
            }
        }

		/// <summary>
		/// This property has no DefaultValue attribute, so this method decides saving. Empty is
		/// treated as the default.
		/// </summary>
		protected bool ShouldSerializeSelectionBackColor()
		{
			return ! selectionBackColor.Equals(Color.Empty);
		}

		/// <summary>
		/// Gets or sets the foreground color of cells when they are selected.
		/// </summary>
		[
        Category("Appearance"),
        FpDescriptionAttribute("SheetView.SelectionForeColor")
        ]
        public Color SelectionForeColor
        {
            get { 
                return selectionForeColor; 
            }
            set
            {
                if( selectionForeColor != value )
                {
                    selectionForeColor = value;
                    this.FirePropertyChanged("SelectionForeColor");
                    this.UpdatePropArray("SelectionForeColor", this.SelectionForeColor);
                }
            }
        }

		protected bool ShouldSerializeSelectionForeColor()
		{
			return ! selectionForeColor.Equals(Color.Empty);
		}

		/// <summary>
		/// Gets or sets the background color of locked cells in the sheet.
		/// </summary>
		[
        Category("Appearance"),
        DefaultValue(typeof(Color), ""),
        FpDescriptionAttribute("SheetView.LockBackColor")
        ]
        public Color LockBackColor
        {
            get { 
                return lockBackColor; 
            }
            set
            {
                if( lockBackColor != value )
                {
                    lockBackColor = value;
                    this.FirePropertyChanged("LockBackColor");
                    this.UpdatePropArray("LockBackColor", this.LockBackColor);
                }
            }
        }

        /// <summary>
        /// Gets or sets the foreground color of locked cells in the sheet.
        /// </summary>
        [
        Category("Appearance"),
        DefaultValue(typeof(Color), ""),
        FpDescriptionAttribute("SheetView.LockForeColor")
        ]
        public Color LockForeColor
        {
            get { 
                return lockForeColor; 
            }
            set
            {
                if( lockForeColor != value )
                {
                    lockForeColor = value;
                    this.FirePropertyChanged("LockForeColor");
                    this.UpdatePropArray("LockForeColor", this.LockForeColor);
                }
            }
        }

        /// <summary>
        /// Gets or sets the horizontal gridline of the sheet corner in the column footer.
        /// </summary>
		[
		Category("Appearance"),
        FpDescriptionAttribute("SheetView.ColumnFooterSheetCornerHorizontalGridLine"),
        TypeConverter(typeof(GridLineTypeConverter))
        ]
        public GridLine ColumnFooterSheetCornerHorizontalGridLine
        {
            get { 
                return columnFooterCornerHorizontalLine; 
            }
            set
            {
                if( value == null )
                    throw new ArgumentNullException();

                columnFooterCornerHorizontalLine = value;
                this.FirePropertyChanged("ColumnFooterSheetCornerHorizontalGridLine");
            }
        }

        /// <summary>
        /// Gets or sets the vertical gridline of the sheet corner in the column footer.
        /// </summary>
		[
		Category("Appearance"),
        FpDescriptionAttribute("SheetView.ColumnFooterSheetCornerVerticalGridLine"),
        TypeConverter(typeof(GridLineTypeConverter))
        ]
        public GridLine ColumnFooterSheetCornerVerticalGridLine
        {
            get { 
                return columnFooterCornerVerticalLine; 
            }
            set
            {
                if( value == null )
                    throw new ArgumentNullException();

                columnFooterCornerVerticalLine = value;
                this.FirePropertyChanged("ColumnFooterSheetCornerVerticalGridLine");
            }
        }

        /// <summary>
        /// The corner gridline default is Raised, LightGray, with system highlight and shadow
        /// colors and width -1. It is saved only if one of these differs. A null line is never
        /// saved.
        /// </summary>
        public bool ShouldSerializeColumnFooterSheetCornerHorizontalGridLine()
        {
            return	columnFooterCornerHorizontalLine != null
                &&
                (	columnFooterCornerHorizontalLine.Type != GridLineType.Raised
                        || columnFooterCornerHorizontalLine.Color != System.Drawing.Color.LightGray
                        || columnFooterCornerHorizontalLine.HighlightColor != System.Drawing.SystemColors.ControlLightLight
                        || columnFooterCornerHorizontalLine.ShadowColor != System.Drawing.SystemColors.ControlDark
                        || columnFooterCornerHorizontalLine.Width != -1
                );	
        }

        public bool ShouldSerializeColumnFooterSheetCornerVerticalGridLine()
        {
            return	columnFooterCornerVerticalLine != null
                &&
                (	columnFooterCornerVerticalLine.Type != GridLineType.Raised
                        || columnFooterCornerVerticalLine.Color != System.Drawing.Color.LightGray
                        || columnFooterCornerVerticalLine.HighlightColor != System.Drawing.SystemColors.ControlLightLight
                        || columnFooterCornerVerticalLine.ShadowColor != System.Drawing.SystemColors.ControlDark
                        || columnFooterCornerVerticalLine.Width != -1
                );
        }

        /// <summary>
        /// Gets or sets the horizontal gridline of the sheet corner.
        /// </summary>
		[
		Category("Appearance"),
        FpDescriptionAttribute("SheetView.SheetCornerHorizontalGridLine"),
        TypeConverter(typeof(GridLineTypeConverter))
        ]
        public GridLine SheetCornerHorizontalGridLine
        {
            get { 
                return horizontalGridLine; 
            }
            set
            {
                if( value == null )
                    throw new ArgumentNullException();
                horizontalGridLine = value;
                // The change is raised as CornerHorizontalGridLine, which is not the property
                // name, so listeners must match this string.
                this.FirePropertyChanged("CornerHorizontalGridLine");
            }
        }

        /// <summary>
        /// Gets or sets the vertical gridline of the sheet corner.
        /// </summary>
		[
		Category("Appearance"),
        FpDescriptionAttribute("SheetView.SheetCornerVerticalGridLine"),
        TypeConverter(typeof(GridLineTypeConverter))
        ]
        public GridLine SheetCornerVerticalGridLine
        {
            get { 
                return cornerVerticalGridLine; 
            }
            set
            {
                if( value == null )
                    throw new ArgumentNullException();

                cornerVerticalGridLine = value;
                // The change is raised as CornerVerticalGridLine, not the property name.
                this.FirePropertyChanged("CornerVerticalGridLine");
            }
        }

        /// <summary>
        /// Same Raised default test as the column footer corner lines.
        /// </summary>
        public bool ShouldSerializeSheetCornerHorizontalGridLine()
        {
            return this.horizontalGridLine != null
                    && 
                    (	this.horizontalGridLine.Type != GridLineType.Raised
                        || this.horizontalGridLine.Color != System.Drawing.Color.LightGray
                        || this.horizontalGridLine.HighlightColor != System.Drawing.SystemColors.ControlLightLight
                        || this.horizontalGridLine.ShadowColor != System.Drawing.SystemColors.ControlDark
                        || this.horizontalGridLine.Width != -1
                    );	
        }

        public bool ShouldSerializeSheetCornerVerticalGridLine()
        {
            return cornerVerticalGridLine != null
                        && 
                        (	cornerVerticalGridLine.Type != GridLineType.Raised
                            || cornerVerticalGridLine.Color != System.Drawing.Color.LightGray
                            || cornerVerticalGridLine.HighlightColor != System.Drawing.SystemColors.ControlLightLight
                            || cornerVerticalGridLine.ShadowColor != System.Drawing.SystemColors.ControlDark
                            || cornerVerticalGridLine.Width != -1
                        );
        }

        /// <summary>
        /// Gets or sets the horizontal gridlines on the row header.
        /// </summary>
		[
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        FpDescriptionAttribute("SheetView.RowHeaderHorizontalGridLine")
        ]
        public GridLine RowHeaderHorizontalGridLine
        {
            get { 
                return frozenHorizontalGridLine; 
            }
            set
            {
                if( value == null )
                    throw new ArgumentNullException();
                frozenHorizontalGridLine = value;
                this.FirePropertyChanged("RowHeaderHorizontalGridLine");
            }
        }

        /// <summary>
        /// Gets or sets the vertical gridlines on the row header.
        /// </summary>
		[
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        FpDescriptionAttribute("SheetView.RowHeaderVerticalGridLine")
        ]
        public GridLine RowHeaderVerticalGridLine
        {
            get { 
                return this.frozenVerticalGridLine; 
            }
            set
            {
                if( value == null )
                    throw new ArgumentNullException();
                this.frozenVerticalGridLine = value;
                this.FirePropertyChanged("RowHeaderVerticalGridLine");
            }
        }

        /// <summary>
        /// Gets or sets the horizontal gridlines on the column header.
        /// </summary>
		[
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        FpDescriptionAttribute("SheetView.ColumnHeaderHorizontalGridLine")
        ]
        public GridLine ColumnHeaderHorizontalGridLine
        {
            get { 
                return columnHeaderHorizontalGridLine; 
            }
            set
            {
                if( value == null )
                    throw new ArgumentNullException();

                columnHeaderHorizontalGridLine = value;
                this.FirePropertyChanged("ColumnHeaderHorizontalGridLine");
            }
        }

        /// <summary>
        /// Gets or sets the horizontal gridlines on the column footer.
        /// </summary>
		[
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        FpDescriptionAttribute("SheetView.ColumnFooterHorizontalGridLine")
        ]
        public GridLine ColumnFooterHorizontalGridLine
        {
            get { 
                return columnFooterHorizontalGridLine; 
            }
            set
            {
                if( value == null )
                    throw new ArgumentNullException();

                columnFooterHorizontalGridLine = value;
                this.FirePropertyChanged("ColumnFooterHorizontalGridLine");
            }
        }

        /// <summary>
        /// Gets or sets the vertical gridlines on the column header.
        /// </summary>
		[
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        FpDescriptionAttribute("SheetView.ColumnHeaderVerticalGridLine")
        ]
        public GridLine ColumnHeaderVerticalGridLine
        {
            get { 
                return columnHeaderVerticalGridLine; 
            }
            set
            {
                if( value == null )
                    throw new ArgumentNullException();

                columnHeaderVerticalGridLine = value;
                this.FirePropertyChanged("ColumnHeaderVerticalGridLine");
            }
        }

        /// <summary>
        /// Gets or sets the vertical gridlines on the column footer.
        /// </summary>
		[
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        FpDescriptionAttribute("SheetView.ColumnFooterVerticalGridLine")
        ]
        public GridLine ColumnFooterVerticalGridLine
        {
            get { 
                return columnFooterVerticalGridLine; 
            }
            set
            {
                if( value == null )
                    throw new ArgumentNullException();

                columnFooterVerticalGridLine = value;
                this.FirePropertyChanged("ColumnFooterVerticalGridLine");
            }
        }

        /// <summary>
        /// Gets or sets the horizontal gridlines.
        /// </summary>
		[
		Category("Appearance"),
        FpDescriptionAttribute("SheetView.HorizontalGridLine"),
        TypeConverter(typeof(GridLineTypeConverter))
        ]
        public GridLine HorizontalGridLine
        {
            get { 
                return columnGridLine; 
            }
            set
            {
                if( value == null )
                    throw new ArgumentNullException();

                columnGridLine = value;
                // A visible line type turns sheet-level gridline display back on, so the new line
                // is actually drawn.
                if (value.Type != GridLineType.None &&
                    ! worksheet.View.DisplayGridlines &&
                    ! HasVisibleGridLine(value) )
                    worksheet.View.DisplayGridlines = true;
                this.FirePropertyChanged("HorizontalGridLine");
            }
        }

        /// <summary>
        /// Gets or sets the vertical gridlines.
        /// </summary>
		[
		Category("Appearance"),
        FpDescriptionAttribute("SheetView.VerticalGridLine"),
        TypeConverter(typeof(GridLineTypeConverter))
        ]
        public GridLine VerticalGridLine
        {
            get { 
                return gridLine; 
            }
            set
            {
                if( value == null )
                    throw new ArgumentNullException();

                gridLine = value;
                // As with HorizontalGridLine, a non-None line type turns gridline display on when
                // it is off.
                if (value.Type != GridLineType.None &&
                    !worksheet.View.DisplayGridlines &&
                    ! HasVisibleGridLine(value))
                    worksheet.View.DisplayGridlines = true;
                this.FirePropertyChanged("VerticalGridLine");
            }
        }
        /// <summary>
        /// Indicates whether gridline have changed from default
        /// </summary>
		public bool ShouldSerializeHorizontalGridLine()
		{				
            // Main grid lines default to Flat, unlike the Raised corner lines. The other defaults
            // are the same: LightGray, system highlight and shadow colors, width -1.
            return	columnGridLine != null
                        && 
                        (	columnGridLine.Type != GridLineType.Flat
                            || columnGridLine.Color != System.Drawing.Color.LightGray
                            || columnGridLine.HighlightColor != System.Drawing.SystemColors.ControlLightLight
                            || columnGridLine.ShadowColor != System.Drawing.SystemColors.ControlDark
                            || columnGridLine.Width != -1
                        );
		}

        /// <summary>
        /// Indicates whether gridline have changed from default
        /// </summary>
        public bool ShouldSerializeVerticalGridLine()
		{
            return	gridLine != null
                        && 
                        (	gridLine.Type != GridLineType.Flat
                            || gridLine.Color != System.Drawing.Color.LightGray
                            || gridLine.HighlightColor != System.Drawing.SystemColors.ControlLightLight
                            || gridLine.ShadowColor != System.Drawing.SystemColors.ControlDark
                            || gridLine.Width != -1
                        );
		}
        #endregion

        /// <summary>
        /// Whether the ZoomFactor property is not equal to default.
        /// </summary>
        public bool ShouldSerializeZoomFactor()
        {
            // A zoom of exactly 1.0 is the default and is not saved. Any other float, even one
            // very close to 1.0, is saved.
            float zoomfactorValue = worksheet.ZoomFactor;
            if (zoomfactorValue == 1.0f)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Whether the BackgroundImage property is not equal to default.
        /// </summary>
        public bool ShouldSerializeBackgroundImage()
        {
            Image backgroundimageValue = BackgroundImage;
            if (backgroundimageValue == null)
            {
                return false;
            }
            return true;
        }
		public bool ShouldSerializeIsBackgroundImageTiled()
        {
            // Tiled is the default layout, so only a non-tiled layout is saved.
            if (backgroundImageLayout == ImageLayout.Tile)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets or sets properties that control how this sheet is printed.
        /// </summary>
		[
		Category("Behavior"),
        FpDescriptionAttribute("SheetView.PrintInfo"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public  PrintInfo PrintInfo
        {
            get { 
                return printInfo; 
            }
            set
            {
                // Reassigning the same instance does nothing.
                if( printInfo != value )
                {
                    if( value == null )
                    {
                        // Null is never stored. It is replaced with a new PrintInfo carrying
                        // default settings.
                        printInfo = new PrintInfo();
                    }
                    else
                        printInfo = ( ( value.ownerSheet != null ) ? ( PrintInfo ) value.Clone() : value );
                    // The instance is attached only when a worksheet exists. Before that, it is
                    // just held.
                    if( worksheet != null )
                        printInfo.AttachSheet( worksheet, true );
                    this.FirePropertyChanged( "PrintInfo" );
                }
            }
        }

        /// <summary>
        /// This bypasses the change check and the notification. Settings are pushed into the
        /// worksheet page setup first and attached afterwards, with false instead of the setter's
        /// true. A null info is stored without being attached.
        /// </summary>
        internal void SetPrintInfoInternal(PrintInfo info)
        {
            printInfo = info;
            if (worksheet != null && info != null)
            {
                info.ApplyToSheetPageSetup(worksheet, true);
                info.AttachSheet(worksheet, false);
            }
        }

		protected bool ShouldSerializePrintInfo()
		{
			// Custom margins, smart rules and paper size are not covered by the attribute scan
			// below, so they are checked explicitly first.
			if ( this.printInfo.HasCustomMargin() || 
				 this.printInfo.HasCustomSmartRules() || 
				 this.printInfo.ShouldSerializePaperSize()
				)
				return true;

			// if anything is non-default	
			PropertyDescriptorCollection properties;
            properties = TypeDescriptor.GetProperties(typeof( PrintInfo ) );
			// Any PrintInfo property whose value differs from its DefaultValue attribute makes the
			// whole object worth saving. Properties without that attribute are ignored.
			foreach (PropertyDescriptor property in properties) 
			{
				// check equals
                DefaultValueAttribute defaultValue = (DefaultValueAttribute)property.Attributes[typeof(DefaultValueAttribute)];
				object currentValue = property.GetValue(this.printInfo);
				
				if (defaultValue != null)
				{
					// Null is checked on both sides before Equals, so a null default or a null
					// current value is compared without calling a method on null.
					if ((defaultValue.Value == null && currentValue != null)
						|| (defaultValue.Value != null && currentValue == null)
						|| (defaultValue.Value !=null && ! defaultValue.Value.Equals(currentValue))
						)
					{
						return true;					
					}
				}
			}
			return false;
		}
	}
}
