using System;using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Web.UI;
using System.Web;
using System.Text;
using System.Reflection;
using System.Xml.Serialization;
using System.Security.Permissions;
using FarPoint.Web.Spread.Design;
using FarPoint.Web.Spread.Model;


namespace FarPoint.Web.Spread
{	
    /// <summary>
    /// SheetView is a particular view onto a sheet. It consists of four SubSheets, 
    /// a HeaderSubSheet for row headers, a HeaderSubSheet for column headers, a FooterSubSheet for column
    /// footers, and a mainSubSheet for the main cell data.
    /// </summary>
#region Docs
#if SS_DOC
	/// <summary>
	/// A SheetView contains all of the cell data on a spreadsheet as well as data associated
	/// with the display and general layout of the spreadsheet. It contains two other objects, a 
	/// Columns object that accesses the column-related objects (such as column width info) in the
	/// sheet, and a Rows object that accesses the row-related objects (such as the row height).
	/// </summary>
	/// <remarks>
	/// <para class="CODE">	
	/// See <see cref="FarPoint.Web.Spread.RalraNo.ActiveSheetViewIndex"/> for code examples of how 
	/// to access a SheetView object.
	/// </para>
	///	</remarks>
#endif
#endregion
    public partial class SheetView : ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation
    {
        #region Data Interface

        #region Binding

        /// <summary>
        /// Gets or sets the data source control an ID that the SheetView object
        /// binds to.
        /// </summary>
#if SS_DOC
        /// <seealso cref="DataMember"/>
        /// <seealso cref="DataKeyField"/> 
        /// <seealso cref="IsColumnBound"/>
        /// <seealso cref="AutoGenerateColumns"/>
        /// <example>
        /// <code lang="C#">
        /// SqlConnection myConnection = new SqlConnection("server=(local)\NetSDK;Trusted_Connection=yes;database=northwind");
        /// SqlCommand myCommand = new SqlCommand("SELECT CustomerID, CompanyName FROM Customers", myConnection);
        /// myConnection.Open();
        /// SqlDataReader dr = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        /// ralraNo1.Sheets[0].DataSource = dr;
        /// ralraNo1.Sheets[0].DataBind();
        /// myConnection.Close();
        /// </code>
        /// </example>
#endif
        [Description("Gets or sets the data source for this sheet.")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object DataSource
        {
            get
            {
                if (dataModel is IDataSourceSupport)
                {
                    return ((IDataSourceSupport)dataModel).DataSource;
                }
                return null;
            }
            set
            {
                if (dataModel is IDataSourceSupport)
                {
                    relationNames.Clear();
                    childViews.Clear();
                    ((IDataSourceSupport)dataModel).DataSource = value;

                }
            }
        }

        /// <summary>
        /// Returns or sets the data member to bind to within the
        /// <see cref="DataSource"/>.
        /// </summary>
#if SS_DOC
        /// <seealso cref="DataSource"/>
        /// <seealso cref="DataKeyField"/> 
        /// <example>
        /// <code lang="C#">
        /// SqlConnection myConnection = new SqlConnection("server=(local)\NetSDK;Trusted_Connection=yes;database=northwind");
        /// SqlCommand myCommand = new SqlCommand("SELECT CustomerID, CompanyName FROM Customers", myConnection);
        /// myConnection.Open();
        /// SqlDataReader dr = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        /// ralraNo1.Sheets[0].DataSource = dr;
        /// ralraNo1.Sheets[0].DataBind();
        /// myConnection.Close();
        /// </code>
        /// </example>
#endif
        [Browsable(false)]
        [Description("Gets or sets the data member for this sheet.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DataMember
        {
            get
            {
                if (dataModel is IDataSourceSupport)
                {
                    return ((IDataSourceSupport)dataModel).DataMember;
                }
                return null;
            }
            set
            {
                if (dataModel is IDataSourceSupport)
                {
                    relationNames.Clear();
                    childViews.Clear();
                    ((IDataSourceSupport)dataModel).DataMember = value;
                }
            }
        }

        /// <summary>
        /// Returns or sets the Key field to bind on within a the 
        /// <see cref="DataSource"/> and <see cref="DataMember"/>.
        /// </summary>
#if SS_DOC
        /// <seealso cref="DataSource"/>
        /// <seealso cref="DataMember"/> 
        /// <example>
        /// <code lang="C#">
        /// SqlConnection myConnection = new SqlConnection("server=(local)\NetSDK;Trusted_Connection=yes;database=northwind");
        /// SqlCommand myCommand = new SqlCommand("SELECT CustomerID, CompanyName FROM Customers", myConnection);
        /// myConnection.Open();
        /// SqlDataReader dr = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        /// ralraNo1.Sheets[0].DataSource = dr;
        /// ralraNo1.Sheets[0].DataBind();
        /// myConnection.Close();
        /// </code>
        /// </example>
#endif
        [Browsable(false)]
        [Description("Gets or sets the data key for this sheet.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object DataKeyField
        {
            get
            {
                if (dataModel is IDataSourceSupport)
                {
                    return ((IDataSourceSupport)dataModel).DataKeyField;
                }
                return null;
            }
            set
            {
                if (dataModel is IDataSourceSupport)
                {
                    ((IDataSourceSupport)dataModel).DataKeyField = value;
                }
            }
        }

        /// <summary>
        /// Returns or sets a value indicating whether columns will be
        /// created based on the information of available bound data when
        /// <see cref="DataBind()"/> method is called.
        /// </summary>
#if SS_DOC
        /// <seealso cref="DataSource"/>
        /// <seealso cref="DataMember"/>
        /// <seealso cref="DataKeyField"/> 
        /// <example>
        /// <code lang="C#">
        /// SqlConnection myConnection = new SqlConnection("server=(local)\NetSDK;Trusted_Connection=yes;database=northwind");
        /// SqlCommand myCommand = new SqlCommand("SELECT CustomerID, CompanyName FROM Customers", myConnection);
        /// myConnection.Open();
        /// SqlDataReader dr = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
        /// ralraNo1.Sheets[0].AutoGenerateColumns = true;
        /// ralraNo1.Sheets[0].DataSource = dr;
        /// ralraNo1.Sheets[0].DataBind();
        /// myConnection.Close();
        /// </code>
        /// </example>
#endif
        [Category("Data")]
        [FpDescription("SheetView.AutoGenerateColumns")]
        [DefaultValue(true)]
        public bool AutoGenerateColumns
        {
            get
            {
                ISheetDataModel model = this.DataModel;
                if ((model is IDataSourceSupport))
                {
                    return ((IDataSourceSupport)model).AutoGenerateColumns;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                ISheetDataModel model = this.DataModel;
                if ((model is IDataSourceSupport))
                {
                    ((IDataSourceSupport)model).AutoGenerateColumns = value;
                }

            }
        }

        /// <summary>
        /// Determines whether a column is bound to data.
        /// </summary>
        /// <param name="column">The column in question.</param>
        /// <returns><see langword="true"/>, if the column is bound to data. Otherwise
        /// <see langword="false"/>.</returns>
#if SS_DOC
        /// <seealso cref="DataSource"/>
        /// <seealso cref="DataMember"/>
        /// <seealso cref="DataKeyField"/> 
        /// <example>
        /// <code lang="C#">
        /// // get whether column 0 is bound to data
        /// if (ralraNo1.Sheets[0].IsColumnBound(0))
        /// {
        /// </code>
        /// </example>
#endif
        public bool IsColumnBound(int column)
        {
            ISheetDataModel model = this.DataModel;
            if ((model is IDataSourceSupport))
            {
                return ((IDataSourceSupport)model).IsColumnBound(column);
            }
            return false;
        }

        /// <summary>
        /// Sets the name of the column to bind to in the data model.
        /// </summary>
        /// <remarks>
        /// If this function is called on a column containing a
        /// <see cref="ComboBoxCellType">combobox cell type</see> or a 
        /// <see cref="SheetView.FindCellType(int, int)">cell
        /// with a combobox cell type </see>, the DataTextField and DataValueField for the cell type
        /// will be set as well, as long as the combobox cell type has not yet had
        /// DataTextField or DataValueField set explicitly.
        /// </remarks>
        /// <param name="column">The column in question.</param>
        /// <param name="columnName">The name to bind.</param>
#if SS_DOC
        /// <seealso cref="DataSource"/>
        /// <seealso cref="DataMember"/>
        /// <seealso cref="DataKeyField"/> 
        /// <example>
        /// <code lang="C#">
        /// // sets column 0 bind to the data column whose name is "colDouble"
        /// ralraNo1.Sheets[0].SetModelDataColumn(0, "colDouble");
        /// </code>
        /// </example>
#endif
        public void SetModelDataColumn(int column, string columnName)
        {
            ISheetDataModel model = this.DataModel;
            if ((model is IDataSourceSupport))
            {
                ((IDataSourceSupport)model).SetModelDataColumn(column, columnName);
            }

        }


        #endregion

        #region ViewGeneration

       
#if SS_DOC
		/// <summary>
		/// Gets or sets the starting number to display for the row header column.
		/// </summary>
		/// <remarks>
		/// <para class="CODE">This property lets you adjust the numbering to
		/// start at a custom value rather than 1.</para>
		/// </remarks>
		/// <seealso cref="StartingColumnNumber"/>
#endif
        [DefaultValue(1)]
        [FpDescription("SheetView.StartingRowNumber")]
        [Category("Appearance")]
        public int StartingRowNumber
        {
            get
            {
                return startingRowNumber;
            }
            set
            {
                if (startingRowNumber != value)
                {
                    startingRowNumber = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the starting number to display for the column header row.
        /// </summary>
#if SS_DOC
        /// <seealso cref="StartingRowNumber"/>
#endif
        [DefaultValue(1)]
        [Category("Appearance")]
        [FpDescription("SheetView.StartingColumnNumber")]
        public int StartingColumnNumber
        {
            get
            {
                return startingColumnNumber;
            }
            set
            {
                if (startingColumnNumber != value)
                {
                    startingColumnNumber = value;
                }
            }
        }

#if SS_DOC
		/// <summary>
		/// Sets or returns the backcolor for header and footer cells that
		/// are "locked". This configures the nth sheet.
		/// </summary>
		/// <seealso cref="LockForeColor" />
		/// <seealso cref="Cell.Locked" />
#endif
        [FpDescription("SheetView.LockBackColor")]
        [TypeConverter(typeof(WebColorConverter))]
        [DefaultValue(typeof(Color), "")]
        [Category("Appearance")]
        public Color LockBackColor
        {
            get
            {
                return lockBackColor;
            }
            set
            {
                if (!value.IsEmpty && value != Color.Transparent && value.A != 255)
                {
                    value = Color.FromArgb((int)value.R, (int)value.G, (int)value.B);
                }
                lockBackColor = value;
            }
        }

#if SS_DOC
		/// <summary>
		/// Sets or returns the forecolor for header and footer cells that
		/// are "locked". This configures the nth sheet.
		/// </summary>
		/// <seealso cref="LockBackColor" />
		/// <seealso cref="Cell.Locked" />
#endif
        [TypeConverter(typeof(WebColorConverter))]
        [FpDescription("SheetView.LockForeColor")]
        [DefaultValue(typeof(Color), "")]
        [Category("Appearance")]
        public Color LockForeColor
        {
            get
            {
                return lockForeColor;
            }
            set
            {
                if (!value.IsEmpty && value != Color.Transparent && value.A != 255)
                {
                    value = Color.FromArgb((int)value.R, (int)value.G, (int)value.B);
                }
                lockForeColor = value;
            }
        }

        #region LoadOnDemand

        /// <summary>
        /// Gets or sets whether or not load on demand is allowed.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowLoadOnDemand
        {
            get
            {
                return (parentView == null && initRowCount < pageSize && ChildRelationCount == 0 && !AllowGroup && loadOnDemand);
            }
            set
            {
                loadOnDemand = value;
            }
        }

        /// <summary>
        /// Gets or sets the last row that has been loaded.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal int LastLoadedRow
        {
            get
            {
                return lastLoadedRow;
            }
            set
            {
                lastLoadedRow = value;
                if (value == 0)
                {
                    resetDataKey = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets if load on demand is an increment load.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool IncrementLoad
        {
            get
            {
                return incrememtLoad;
            }
            set
            {
                incrememtLoad = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of rows to increment loaded data by.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int LoadRowIncrement
        {
            get
            {
                return rowIncrement;
            }
            set
            {
                if (value > 0)
                {
                    rowIncrement = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of initial rows to load on startup.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int LoadInitRowCount
        {
            get
            {
                return initRowCount;
            }
            set
            {
                if (value > 0)
                {
                    initRowCount = value;
                }
            }
        }

        #endregion

#if SS_DOC
		/// <summary>
		/// Gets or sets the appearance of a selection.
		/// </summary>
		/// <example>
		/// <code lang="C#">
		/// this.ralraNo1.Sheets[0].SelectionBorder = new Border(System.Drawing.Color.Chartreuse, 2, System.Drawing.Drawing2D.DashStyle.Solid);
		/// </code>
		/// </example>
		/// <seealso cref="Border"/>
		/// <seealso cref="SelectionForeColor" />
		/// <seealso cref="SelectionBackColor" />
#endif
        [FpDescription("SheetView.SelectionBorder")]
        [NotifyParentProperty(true)]
        [Category("Appearance")]
        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), RefreshProperties(RefreshProperties.Repaint)]

        public Border SelectionBorder
        {
            get
            {
                return selectionBorder;
            }
            set
            {
                selectionBorder = value;
            }
        }

#if SS_DOC
		/// <summary>
		/// Sets or gets the fore color used when an individual cell is selected.
		/// This configures the nth sheet. 
		/// </summary>
		/// <example>
		/// <code lang="C#">
		/// this.ralraNo1.Sheets[0].SelectionForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
		/// </code>
		/// </example>
		/// <seealso cref="SelectionBackColor"/>
#endif
        [Category("Appearance")]
        [DefaultValue(typeof(Color), "")]
        [FpDescription("SheetView.SelectionForeColor")]
        [TypeConverter(typeof(WebColorConverter))]
        public Color SelectionForeColor
        {
            get
            {
                return selectionForeColor;
            }
            set
            {
                if (!value.IsEmpty && value != Color.Transparent && value.A != 255)
                {
                    value = Color.FromArgb((int)value.R, (int)value.G, (int)value.B);
                }
                selectionForeColor = value;
            }
        }

#if SS_DOC
		/// <summary>
		/// Sets or gets the back color used when an individual cell is selected.
		/// This configures the nth sheet.
		/// </summary>
		/// <example>
		/// <code lang="C#">
		/// this.ralraNo1.Sheets[0].SelectionBackColor = System.Drawing.Color.Chocolate;
		/// </code>
		/// </example>
		/// <seealso cref="SelectionForeColor"/>
#endif
        [FpDescription("SheetView.SelectionBackColor")]
        [DefaultValue(typeof(Color), "LightBlue")]
        [Category("Appearance")]
        [TypeConverter(typeof(WebColorConverter))]
        public Color SelectionBackColor
        {
            get
            {
                return selectionBackColor;
            }
            set
            {
                if (!value.IsEmpty && value != Color.Transparent && value.A != 255)
                {
                    value = Color.FromArgb((int)value.R, (int)value.G, (int)value.B);
                }
                selectionBackColor = value;
            }
        }

#if SS_DOC
		/// <summary>
		/// Returns or sets the background color of the header gray area.
		/// </summary>
#endif
        [Category("Appearance")]
        [TypeConverter(typeof(WebColorConverter))]
        [FpDescription("SheetView.HeaderGrayAreaColor")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(typeof(Color), "Control")]
        public Color HeaderGrayAreaColor
        {
            get
            {
                return headerGrayAreaColor;
            }
            set
            {
                if (!value.IsEmpty && value != Color.Transparent && value.A != 255)
                {
                    value = Color.FromArgb((int)value.R, (int)value.G, (int)value.B);
                }
                headerGrayAreaColor = value;
            }
        }

#if SS_DOC
		/// <summary>
		/// Gets or sets the default row height for all cells in the sheet. The
		/// default row height is the sheet's <c>Units</c> value, which is normally
		/// pixels. 
		/// </summary>
		/// <example>
		/// <code lang="C#">
		/// this.ralraNo1.Sheets[0].DefaultRowHeight = 100;
		/// </code>
		/// </example>
#endif
        [Category("Layout")]
        [FpDescription("SheetView.DefaultRowHeight")]
        [DefaultValue(22)]
        public int DefaultRowHeight
        {
            get
            {
                return rowAxisModel.GetSize(-1);
            }
            set
            {
                if (value >= 0 && value <= sizeLimit)
                {
                    rowAxisModel.SetSize(-1, value);
                }
            }
        }

#if SS_DOC
		/// <summary>
		/// Gets or sets the default column width for the sheet. The
		/// default column width is the sheet's <c>Units</c> value, which is normally
		/// pixels.
		/// </summary>
#endif
        [Category("Layout")]
        [DefaultValue(90)]
        [FpDescription("SheetView.DefaultColumnWidth")]
        public int DefaultColumnWidth
        {
            get
            {
                return columnAxisModel.GetSize(-1);
            }
            set
            {
                if (value >= 0 && value <= sizeLimit)
                {
                    columnAxisModel.SetSize(-1, value);
                }
            }
        }


#if SS_DOC
		/// <summary>
		/// Returns or sets the background color of the spreadsheet when a column, row or cell
		/// hasn't been set to another background color.
		/// </summary>
#endif
        [Category("Appearance")]
        [FpDescription("SheetView.BackColor")]
        [DefaultValue(typeof(Color), "")]
        [TypeConverter(typeof(WebColorConverter))]
        public Color BackColor
        {
            get
            {
                return backColor;
            }
            set
            {
                if (!value.IsEmpty && value != Color.Transparent && value.A != 255)
                {
                    value = Color.FromArgb((int)value.R, (int)value.G, (int)value.B);
                }
                backColor = value;
            }
        }

#if SS_DOC
		/// <summary>
		/// Returns or sets the amount of spacing between cells in the sheet.
		/// </summary>
#endif
        [Category("Layout")]
        [DefaultValue(0)]
        [FpDescription("SheetView.CellSpacing")]
        public int CellSpacing
        {
            get
            {
                return cellSpacing;
            }
            set
            {
                if (value >= 0 && value <= sizeLimit)
                {
                    cellSpacing = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the row to display as the top row in the sheet.
        /// </summary>
#if SS_DOC
		/// <seealso cref="AllowPage"/>
		/// <seealso cref="PageMaxAlign"/>
		/// <seealso cref="StartPage"/>
		/// <seealso cref="PageSize"/>
		/// <example>
		/// <code lang="C#">
		/// this.ralraNo1.Sheets[0].TopRow = 100;
		/// </code>
		/// </example>
#endif
        [Description("Gets or sets the row to display as the top row in the sheet.")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TopRow
        {
            get
            {
                return topRow;
            }
            set
            {
                if (value >= firstRow)
                {
                    topRow = value;
                }
            }
        }

        [Browsable(false)]
        [DefaultValue(true)]
        public bool PageMaxAlign
        {
            get
            {
                return pageMaxAlign;
            }
            set
            {
                pageMaxAlign = value;
            }
        }


        /// <summary>
        /// Gets or sets the number of rows to display in the sheet, when the sheet is set to display pages.
        /// </summary>
#if SS_DOC
		/// <remarks>
		/// <para class="Code">The default value for PageSize is 10.</para>
		/// </remarks>
		/// <example>
		/// <code lang="C#">
		/// // sets current sheet to display 10 rows per page
		/// this.ralraNo1.Sheets[0].PageSize = 10;
		/// </code>
		/// </example>
		/// <seealso cref="AllowPage"/>
		/// <seealso cref="PageMaxAlign"/>
		/// <seealso cref="StartPage"/>
		/// <seealso cref="TopRow"/>
#endif
        [Bindable(true)]
        [FpDescription("SheetView.PageSize")]
        [Category("Behavior")]
        [DefaultValue(10)]
        public int PageSize
        {
            get
            {
                return pageSize;
            }
            set
            {
                if (value > 0)
                {
                    pageSize = value;
                    MethodInfo methodinfo = DataModel.GetType().GetMethod("GetPagingSupport", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod);
                    if (methodinfo != null)
                    {
                        FarPoint.Web.Spread.Model.DefaultSheetDataModel.IPagingSupport pagingSupport = methodinfo.Invoke(DataModel, null) as FarPoint.Web.Spread.Model.DefaultSheetDataModel.IPagingSupport;
                        if (pagingSupport != null)
                        {
                            pagingSupport.MaximumRows = PageSize;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Gets or sets the number of the first page to display in the page navigation aids.
        /// </summary>
#if SS_DOC
		/// <remarks>
		/// <para class="Code">The default value for StartPage is 0.</para>
		/// </remarks>
		/// <example>
		/// <code lang="C#">
		/// // sets current sheet to display starting on the 4th page
		/// this.ralraNo1.Sheets[0].StartPage = 3;
		/// </code>
		/// </example>
		/// <seealso cref="AllowPage"/>
		/// <seealso cref="PageMaxAlign"/>
		/// <seealso cref="PageSize"/>
		/// <seealso cref="TopRow"/>
#endif
        [Description("Gets or sets the number of the first page to display in the page navigation aids.")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int StartPage
        {
            get
            {
                return startPage;
            }
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                if (value != startPage)
                {
                    startPage = value;
                }
            }
        }

#if SS_DOC
		/// <summary>
		/// Gets or sets whether user is permitted to use formulas.
		/// </summary>
		/// <remarks>
		/// <para class="Code">The default value for AllowUserFormulas is <c>true</c>. With this
		/// value, formulas will be handled in session state by spread.</para>
		/// <para>Setting AllowUserFormulas to <c>false</c> means that formulas will not be session-state
		/// aware, but they may be much faster in some situations.</para>
		/// </remarks>
		/// <example>
		/// <code lang="C#">
		/// this.ralraNo1.Sheets[0].AllowUserFormulas = true;
		/// </code>
		/// </example>
#endif
        [Category("Behavior")]
        [FpDescription("SheetView.AllowUserFormulas")]
        [DefaultValue(true)]
        public bool AllowUserFormulas
        {
            get
            {
                return allowUserFormulas;
            }
            set
            {
                allowUserFormulas = value;
            }
        }


#if SS_DOC
		/// <summary>
		/// Determines whether the user is allowed to remove spreadsheet rows.
		/// </summary>
		/// <remarks>
		/// <para class="Code">The default value for AllowRemove is <c>false</c>. Also see
		/// <see cref="FarPoint.Web.Spread.RalraNo.EditModeEnter"/> for more information
		/// about how to remove a spreadsheet row.</para>
		/// </remarks>
		/// <example>
		/// <code lang="C#">
		/// this.ralraNo1.Sheets[0].AllowDelete = true;
		/// </code>
		/// </example>
		/// <seealso cref="AllowInsert"/>
#endif
        [Category("Behavior")]
        [DefaultValue(false)]
        [FpDescription("SheetView.AllowDelete")]
        public bool AllowDelete
        {
            get
            {
                return allowDelete;
            }
            set
            {
                allowDelete = value;
            }
        }

        /// <summary>
        /// Determines whether the user is allowed to insert rows in the spread sheet.
        /// </summary>
#if SS_DOC
		/// <remarks>
		/// <para class="Code">The default value for AllowInsert is <c>false</c>. Also see
		/// <see cref="FarPoint.Web.Spread.RalraNo.EditModeEnter"/> for more information
		/// about how to insert a spreadsheet row.</para>
		/// </remarks>
		/// <example>
		/// <code lang="C#">
		/// this.ralraNo1.Sheets[0].AllowInsert = false;
		/// </code>
		/// </example>
		/// <seealso cref="AllowDelete"/>
#endif
        [FpDescription("SheetView.AllowInsert")]
        [DefaultValue(false)]
        [Category("Behavior")]
        public bool AllowInsert
        {
            get
            {
                return allowInsert;
            }
            set
            {
                allowInsert = value;
            }
        }

#if SS_DOC
		/// <summary>
		/// Determines whether the user is allowed to page through the spreadsheet.
		/// </summary>
		/// <remarks>
		/// <para class="Code">The default value for AllowPage is <c>true</c>. 
		/// To implement this feature, configure the <c>TopRow</c>,
		/// <c>PageMaxAlign</c>, <c>StartPage</c>, and <c>PageSize</c> properties.
		/// </para>
		/// <para>Paging is supported with the default data model and in master/detail
		/// relationships with the DataSetDataModel.</para>
		/// <para>Performance Issues</para>
		/// <para>Paging has significant performance benefits when it is used with data
		/// binding. Only the rows that are to be shown on the page will be written into
		/// the session state.</para>
		/// <para>To learn how to insert new pages for master/detail relationships, see "Expanding
		/// a Hierarchical Relationship" in the online documentation.</para>
		/// </remarks>
		/// <example>
		/// <code lang="C#">
		/// this.ralraNo1.Sheets[0].AllowPage = true;
		/// </code>
		/// <code lang="VB">
		/// ' Display previous records
		/// If ViewState("topRow") > 1 Then
		///		ViewState("topRow") = ViewState("topRow") - 1
		/// End If
		/// ' Display next records
		/// If ViewState("topRow") < 8 Then
		///		ViewState("topRow") = ViewState("topRow") + 1
		/// End if
		/// ' Display first page
		/// If ViewState("currentPage") > 1 Then
		///		ViewState("currentPage") = 1
		/// End If
		/// ' Display last page
		/// If ViewState("currentPage") < Page.RecordCount - Page.Pagesize + 1 Then
		///		ViewState("currentPage") = Page.RecordCount - Page.PageSize + 1
		/// End if
		/// </code>
		/// </example>
		/// <seealso cref="PageMaxAlign"/>
		/// <seealso cref="StartPage"/>
		/// <seealso cref="PageSize"/>
		/// <seealso cref="TopRow"/>
		/// <seealso cref="FarPoint.Web.Spread.RalraNo.Page"/>
		/// <seealso cref="FarPoint.Web.Spread.RalraNo.Pager"/>
#endif
        [DefaultValue(true)]
        [FpDescription("SheetView.AllowPage")]
        [Category("Behavior")]
        public bool AllowPage
        {
            get
            {
                return allowPage;
            }
            set
            {
                allowPage = value;
            }
        }

#if SS_DOC
		/// <summary>
		/// Determines whether the user is allowed to sort the spreadsheet.
		/// </summary>
		/// <remarks>
		/// <para class="Code">The default value for AllowSort is <c>false</c>. Also see
		/// <see cref="FarPoint.Web.Spread.RalraNo.HeaderCellClick"/>, which lets
		/// you perform additional processing on the sorted spreadsheet.</para>
		/// </remarks>
		/// <example>
		/// <code lang="C#">
		/// this.ralraNo1.Sheets[0].AllowSort = true;
		/// </code>
		/// </example>
		/// <seealso cref="FarPoint.Web.Spread.RalraNo.PerformSort"/>
		/// <seealso cref="FarPoint.Web.Spread.RalraNo.ColumnSort"/>
#endif
        [Category("Behavior")]
        [DefaultValue(false)]
        [FpDescription("SheetView.AllowSort")]
        public bool AllowSort
        {
            get
            {
                return allowSort;
            }
            set
            {
                allowSort = value;
            }
        }

        internal int TotalRowCount
        {
            get
            {
                return totalRowCount;
            }
            set
            {
                totalRowCount = value;
            }
        }

        internal int PageIndex
        {
            get
            {
                return pageIndex;
            }
            set
            {
                pageIndex = value;
            }
        }

#if SS_DOC
		/// <summary>
		/// Determines whether the user is allowed to group the spreadsheet.
		/// </summary>
		/// <remarks>
		/// <para class="Code">The default value for AllowGroup is <c>false</c>. Also see
		/// <see cref="FarPoint.Web.Spread.RalraNo.HeaderCellClick"/>, which lets
		/// you perform additional processing on the sorted spreadsheet.</para>
		/// </remarks>
		/// <example>
		/// <code lang="C#">
		/// this.ralraNo1.Sheets[0].AllowGroup = true;
		/// </code>
		/// </example>
#endif
        [FpDescription("SheetView.AllowGroup")]
        [DefaultValue(false)]
        [Category("Behavior")]
        public bool AllowGroup
        {
            get
            {
                if (Parent != null)
                    return false;
                return allowGroup;
            }
            set
            {
                allowGroup = value;
            }
        }

#if SS_DOC
		/// <summary>
		/// Determines whether the group bar is visible.
		/// This configures the nth sheet.
		/// </summary>
		/// <seealso cref="GroupBarHeight"/>
		/// <seealso cref="GroupBarBackColor" />
		/// <seealso cref="GroupMaximumLevel"/>
		/// <seealso cref="AllowGroup"/>
#endif
        [DefaultValue(false)]
        [FpDescription("SheetView.GroupBarVisible")]
        [Category("Behavior")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool GroupBarVisible
        {
            get
            {
                if (Parent != null)
                    return false;
                return groupBarVisible;
            }
            set
            {
                if (groupBarVisible != value)
                {
                    groupBarVisible = value;
                }
            }
        }

        /// <summary>
        /// Returns or sets the zero-based height of the group bar that is located 
        /// at the top of the spreadsheet
        /// </summary>
#if SS_DOC
		/// <seealso cref="GroupBarVisible"/>
		/// <seealso cref="GroupBarBackColor" />
		/// <seealso cref="GroupMaximumLevel"/>
		/// <seealso cref="AllowGroup"/>
#endif
        [DefaultValue(0)]
        [FpDescription("SheetView.GroupBarHeight")]
        [Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int GroupBarHeight
        {
            get
            {
                if (GroupBarVisible)
                    return groupBarHeight;
                else
                    return 0;
            }
            set
            {
                if (groupBarHeight != value && value > 0)
                {
                    groupBarHeight = value;
                }
            }
        }

#if SS_DOC
		/// <summary>
		/// Returns or sets the maximum level to which group can reach to.
		/// This configures the nth sheet.
		/// </summary>
		/// <seealso cref="GroupBarVisible"/>
		/// <seealso cref="GroupBarHeight"/>
		/// <seealso cref="GroupBarBackColor" />
		/// <seealso cref="AllowGroup"/>
#endif
        [FpDescription("SheetView.GroupMaximumLevel")]
        [Category("Behavior")]
        [DefaultValue(4)]
        public int GroupMaximumLevel
        {
            get
            {
                return maxGroupingLevel;
            }
            set
            {
                if (value > 0)
                {
                    maxGroupingLevel = value;
                }
            }
        }

#if SS_DOC
		/// <summary>
		/// Sets or gets the color of the expanding bar color.
		/// This configures the nth sheet.
		/// </summary>
		/// <seealso cref="AllowGroup"/>
		/// <seealso cref="GroupBarVisible"/>
		/// <seealso cref="GroupBarHeight"/>
		/// <seealso cref="GroupMaximumLevel"/>
#endif
        [FpDescription("SheetView.GroupBarBackColor")]
        [DefaultValue(typeof(Color), "LightGray")]
        [Category("Appearance")]
        [TypeConverter(typeof(WebColorConverter))]
        public Color GroupBarBackColor
        {
            get
            {
                return groupBarBackColor;
            }
            set
            {
                groupBarBackColor = value;
            }
        }

#if SS_DOC
		/// <summary>
		/// Determines whether the user can move columns.
		/// </summary>
		/// <example>
		/// <code lang="C#">
		/// this.ralraNo1.Sheets[0].AllowColumnMove = true;
		/// </code>
		/// </example>
#endif
        [FpDescription("SheetView.AllowColumnMove")]
        [Category("Behavior")]
        [DefaultValue(false)]
        public bool AllowColumnMove
        {
            get
            {
                if (Parent != null || LayoutMode == LayoutModeType.RowTemplateLayoutMode)
                {
                    return false;
                }
                return allowColumnMove;
            }
            set
            {
                allowColumnMove = value;
            }
        }


        [DefaultValue(false)]
        internal bool AllowRowMove
        {
            get
            {
                return allowRowMove;
            }
            set
            {
                allowRowMove = value;
            }
        }

#if SS_DOC
		/// <summary>
		/// Finds the first column that contains a tag. The search will
		/// begin at the column immediately following the column parameter.
		/// </summary>
		/// <example>
		/// <code lang="C#">
		/// // sets tag for specific column
		/// ralraNo1.Sheets[0].Columns[2].Tag = ralraNo1.Sheets[0].Columns[3].Tag;
		/// // finds column using tag
		/// Column c = ralraNo1.Sheets[0].GetColumnFromTag(null, ralraNo1.Sheets[0].Columns[3].Tag);
		/// // gets column tag
		/// object o = c.Tag; 
		/// </code>
		/// </example>
#endif
        public Column GetColumnFromTag(Column columnToStart, object tagToFind)
        {
            int startPosition = 0;
            if (columnToStart != null)
            {
                for (int i = 0; i < Columns.Count; i++)
                {
                    if (Columns[i] != null && Columns[i].Equals(columnToStart))
                    {
                        startPosition = i + 1;
                        break;
                    }
                }
            }
            for (int i = startPosition; i < Columns.Count; i++)
            {
                if ((Columns[i] != null) && (Columns[i].Tag != null) && (Columns[i].Tag.Equals(tagToFind)))
                {
                    return Columns[i];
                }
            }
            return null;
        }


        /// <summary>
        /// Finds the first row that contains a tag. The search will
        /// begin at the row immediately following the row parameter.
        /// </summary>
        public Row GetRowFromTag(Row rowToStart, object tagToFind)
        {
            int startPosition = 0;
            if (rowToStart != null)
            {
                for (int i = 0; i < Rows.Count; i++)
                {
                    if (Rows[i] != null && Rows[i].Equals(rowToStart))
                    {
                        startPosition = i + 1;
                        break;
                    }
                }
            }
            for (int i = startPosition; i < Rows.Count; i++)
            {
                if ((Rows[i] != null) && (Rows[i].Tag != null) && (Rows[i].Tag.Equals(tagToFind)))
                {
                    return Rows[i];
                }
            }
            return null;
        }

#if SS_DOC
		/// <summary>
		/// Finds the first cell that contains a tag. The search will
		/// begin at the cell immediately following the cell parameter.
		/// </summary>
		/// <example>
		/// <code lang="C#">
		/// // sets tag for specific cell
		/// ralraNo1.Sheets[0].Cells[5, 3].Tag = ralraNo1.Sheets[0].Cells[7, 3].Tag;
		/// // finds cell using tag
		/// Cell c = ralraNo1.Sheets[0].GetCellFromTag(null, ralraNo1.Sheets[0].Cells[7, 3].Tag);
		/// // gets cell tag
		/// object o = c.Tag; 
		/// </code>
		/// </example>
#endif
        public Cell GetCellFromTag(Cell cellToStart, object tagToFind)
        {
            int rowNum = -1;
            int colNum = -1;
            if (cellToStart != null)
            {
                for (int i = 0; i < Rows.Count; i++)
                {
                    for (int j = 0; j < Columns.Count; j++)
                    {
                        if (Cells[i, j] != null && Cells[i, j].Equals(cellToStart))
                        {
                            rowNum = i;
                            colNum = j + 1;
                            break;
                        }
                    }
                    if ((rowNum != -1) && (colNum != -1))
                    {
                        break;
                    }
                }
            }
            else
            {
                rowNum = 0;
                colNum = 0;
            }
            for (int i = rowNum; i < Rows.Count; i++)
            {
                for (int j = colNum; j < Columns.Count; j++)
                {
                    if (Cells[i, j] != null && Cells[i, j].Tag != null && Cells[i, j].Tag.Equals(tagToFind))
                    {
                        return Cells[i, j];
                    }
                }
                colNum = 0;
            }
            return null;
        }

#if SS_DOC
		/// <summary>
		/// Gets the tag associated with the specific portion of the
		/// spreadsheet. 
		/// </summary>
		/// <remarks>
		/// <para class="Code">If both row and column are -1, null is returned.</para>
		/// <para>If row == -1 && column!= -1, then the tag for the column header
		/// is returned.</para>
		/// <para>If row != -1 && column == -1, then the tag for the row header is
		/// returned.</para>
		/// <para>If row != -1 && column != -1, then the tag for the cell at that 
		/// index is returned.</para>
		/// </remarks>
		/// <example>
		/// <code lang="C#">
		/// // gets column tag
		/// object o = ralraNo1.Sheets[0].GetTag(-1, 3); 
		/// </code>
		/// </example>
#endif
        public object GetTag(int row, int column)
        {
            if (row == -1 && column == -1)
                return null;
            else if (row == -1 && column >= 0 && column < ColumnCount)
                return columnAxisModel.GetTag(GetModelColumnFromViewColumn(column));
            else if ((column == -1 && row >= 0) && row < RowCount)
                return rowAxisModel.GetTag(GetModelRowFromViewRow(row));
            else if (row >= 0 && row < RowCount && column >= 0 && column < ColumnCount)
                return dataModel.GetTag(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column));
            else
                return null;
        }

#if SS_DOC
		/// <summary>
		/// Sets the tag associated with the specific portion of the
		/// spreadsheet.
		/// </summary>
		/// <remarks>
		/// <para class="Code">If both row and column are -1, nothing is set.</para>
		/// <para>If row == -1 && column!= -1, then the tag for the column header
		/// is set.</para>
		/// <para>If row != -1 && column == -1, then the tag for the row header is
		/// set.</para>
		/// <para>If row != -1 && column != -1, then the tag for the cell at that 
		/// index is set.</para>
		/// </remarks>
		/// <example>
		/// <code lang="C#">
		/// // sets column tag
		/// ralraNo1.Sheets[0].SetTag(-1, 3, "ColumnTag"); 
		/// </code>
		/// </example>
#endif
        public void SetTag(int row, int column, object value)
        {
            if (row == -1 && column >= 0 && column < ColumnCount)
            {
                columnAxisModel.SetTag(GetModelColumnFromViewColumn(column), value);
            }
            else if (column == -1 && row >= 0 && row < RowCount)
            {
                rowAxisModel.SetTag(GetModelRowFromViewRow(row), value);
            }
            else if (row >= 0 && row < RowCount && column >= 0 && column < ColumnCount)
            {
                dataModel.SetTag(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column), value);
            }

        }

        /// <summary>
        /// returns the # of rows that aren't hidden
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private int VisibleRowCount
        {
            get
            {
                int i = 0;
                for (int rowNum = 0; rowNum < RowCount; rowNum++)
                {
                    if (GetRowVisible(rowNum))
                    {
                        i++;
                    }
                }
                return i;
            }
        }

        #region EditTemplate



        /// <summary>
        /// Gets or sets the row EditTemplate for this native application.
        /// </summary>
        [FpDescription("SheetView.RowEditTemplate")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DefaultValue((string)null)]
        [TemplateContainer(typeof(RowEditTemplateContainer))]
        [Browsable(false)]
        public ITemplate RowEditTemplate
        {
            get
            {
                return rowEditTemplate;
            }
            set
            {
                rowEditTemplate = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the row EditTemplate is enabled for this native application.
        /// </summary>
        [Category("Behavior")]
        [FpDescription("SheetView.EnableRowEditTemplate")]
        [DefaultValue(false)]
        public bool EnableRowEditTemplate
        {
            get
            {
                return enableRowEditTemplate;
            }
            set
            {
                enableRowEditTemplate = value;
            }
        }

        /// <summary>
        /// Gets or sets the row edit height for this native application.
        /// </summary>
        internal int EditRowHeight
        {
            get
            {
                return editRowHeight;
            }
            set
            {
                editRowHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets whether renders editors in this native application.
        /// </summary>
        [Category("Behavior")]
        [FpDescription("SheetView.RenderEditors")]
        [DefaultValue(false)]
        public bool RenderEditors
        {
            get
            {
                return renderEditors;
            }
            set
            {
                renderEditors = value;
            }
        }

        #endregion

        #region selections

        /// <summary>
        /// Gets or sets the active row.
        /// </summary>
        [Description("Gets or sets the active row.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int ActiveRow
        {
            get
            {
                if (activeRow >= RowCount)
                {
                    activeRow = RowCount - 1;
                }
                return activeRow;
            }
            set
            {
                activeRow = value;
            }
        }

        /// <summary>
        /// Gets or sets the active column.
        /// </summary>
        [Description("Gets or sets the active column.")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ActiveColumn
        {
            get
            {
                if (activeColumn >= ColumnCount)
                {
                    activeColumn = ColumnCount - 1;
                }
                return activeColumn;
            }
            set
            {
                activeColumn = value;
            }
        }

        #endregion

#if SS_DOC
		/// <summary>
		/// Gets or sets the row containing the cells that are being edited.
		/// </summary>
		/// <remarks>
		/// Set this property to a specific value to put particular cells into edit
		/// mode for a spreadsheet in the current sheet.
		/// <para class="Code">The default value for EditRow is 0.</para>
		/// </remarks>
#endif
        [Browsable(false)]
        [Description("Gets or sets the row with the cell that is being edited.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int EditRow
        {
            get
            {
                if (AutoPostBack)
                {
                    return -1;
                }
                return editRow;
            }
            set
            {
                if (value >= -1 && value <= RowCount)
                {
                    editRow = value;
                }
            }
        }


#if SS_DOC
		/// <summary>
		/// Sets or returns a value indicating whether the page displays horizontal and

		/// vertical gridlines.
		/// </summary>
		/// <example>
		/// <code lang="C#">
		/// // sets the sheet to display horizontal and vertical lines
		/// this.ralraNo1.Sheets[0].GridLines = FarPoint.Web.Spread.GridLines.Both;
		/// </code>
		/// </example>
		/// <seealso cref="GridLineColor"/>
#endif
        [FpDescription("SheetView.GridLines")]
        [DefaultValue(GridLines.Both)]
        [Category("Appearance")]
        [NotifyParentProperty(true)]
        public GridLines GridLines
        {
            get
            {
                return gridLines;
            }
            set
            {
                gridLines = value;
            }
        }


#if SS_DOC
		/// <summary>
		/// Sets or returns the color of the grid lines displayed. This configures 
		/// the nth sheet.
		/// </summary>
		/// <seealso cref="GridLines"/>
#endif
        [DefaultValue(typeof(Color), "LightGray")]
        [NotifyParentProperty(true)]
        [Category("Appearance")]
        [FpDescription("SheetView.GridLineColor")]
        [TypeConverter(typeof(WebColorConverter))]
        public Color GridLineColor
        {
            get
            {
                return gridLineColor;
            }
            set
            {
                if (!value.IsEmpty && value != Color.Transparent && value.A != 255)
                {
                    value = Color.FromArgb((int)value.R, (int)value.G, (int)value.B);
                }
                gridLineColor = value;
            }
        }

#if SS_DOC
		/// <summary>
		/// Sets or returns the name of the sheet. This configures the nth sheet.
		/// An exception is thrown if the name is set to null.
		/// </summary>
		/// <example>
		/// <code lang="C#">
		/// // configures sheet to have the name "Sheet2"
		/// this.ralraNo1.Sheets[1].SheetName = "Sheet2";
		/// </code>
		/// </example>
#endif
        [Bindable(true)]
        [Category("Appearance")]
        [FpDescription("SheetView.SheetName")]
        [DefaultValue("")]
        public string SheetName
        {
            get
            {
                if (dataModel is FarPoint.Web.Spread.Model.INameSupport)
                {
                    return ((FarPoint.Web.Spread.Model.INameSupport)dataModel).Name;
                }
                return name;
            }
            set
            {
                if (value == null || value.Length == 0)
                    throw new System.ArgumentException(RalraNo.spreadRes.GetString("MsgSheetName"));

                if (dataModel is FarPoint.Web.Spread.Model.INameSupport)
                {
                    ((FarPoint.Web.Spread.Model.INameSupport)dataModel).Name = value;
                }
                name = value;
            }

        }

#if SS_DOC
		/// <summary>
		/// Gets or sets a value indicating the current state of sheet view.
		/// </summary>
		/// <remarks>
		/// The allowed modes are specified in the 
		/// <see cref="FarPoint.Web.Spread.OperationMode"/> enumeration.
		/// </remarks>
		/// <example>
		/// <code lang="C#">
		/// // sets sheet to pager only mode
		/// this.ralraNo1.Sheets[0].OperationMode = FarPoint.Web.Spread.OperationMode.PagerOnly;
		/// </code>
		/// </example>
#endif
        [Category("Behavior")]
        [DefaultValue(OperationMode.Normal)]
        [FpDescription("SheetView.OperationMode")]
        public OperationMode OperationMode
        {
            get
            {
                return operationMode;
            }
            set
            {
                operationMode = value;
            }
        }

#if SS_DOC
		/// <summary>
		/// Gets or sets how selection is handled. This configures the nth sheet.
		/// </summary>
		/// <remarks>
		/// The allowed modes are specified in the 
		/// <see cref="FarPoint.Web.Spread.Model.SelectionPolicy"/> enumeration.
		/// </remarks>
		/// <example>
		/// <code lang="C#">
		/// // set selection policy for range
		/// this.ralraNo1.ActiveSheetView.SelectionPolicy = FarPoint.Web.Spread.Model.SelectionPolicy.Range;
		/// </code>
		/// </example>
#endif
        [Category("Behavior")]
        [DefaultValue(SelectionPolicy.Range)]
        [FpDescription("SheetView.SelectionPolicy")]
        public SelectionPolicy SelectionPolicy
        {
            get
            {
                return selectionModel.SelectionPolicy;
            }
            set
            {
                selectionModel.SelectionPolicy = value;
            }
        }

#if SS_DOC
		/// <summary>
		/// Returns or sets a value indiciating whether commands cause a posting back to the server.
		/// </summary>
		/// <remarks>
		/// <para class="Code">The default value is <c>false</c>.</para>
		/// <para class="Code">If AutoPostBack is <c>true</c>, postbacks to the server
		/// perform an event with <see cref="FarPoint.Web.Spread.RalraNo.TopChange"/>.
		/// You can control when a postback occurs by setting EnterMode to
		/// <see cref="FarPoint.Web.Spread.EnterKeyMode.Display"/>.</para>
		/// <para>
		/// If AutoPostBack is <c>false</c> top changes will cause the scroll bar to
		/// adjust but not cause a postback to the server.
		/// </para>
		/// </remarks>
		/// <example>
		/// <code lang="C#">
		/// // sets the sheet to post back to the server when the view is changed
		/// this.ralraNo1.Sheets[0].AutoPostBack = true;
		/// </code>
		/// </example>
#endif
        [FpDescription("SheetView.AutoPostBack")]
        [DefaultValue(false)]
        [Category("Behavior")]
        public bool AutoPostBack
        {
            get
            {
                return autoPostBack;
            }
            set
            {
                autoPostBack = value;
            }
        }

#if SS_DOC
		/// <summary>
		/// A collection of style attributes applied to rows that are displayed as
		/// a message (a <see cref="RowReader" /> returns <c>null</c>).  Please note that this
		/// value is passed to the clien as CSS style values. E.g. "style.color=red".  For
		/// this reason not all properties will be useable. The Height and Width, for example, will not work.
		/// </summary>
		/// <example>
		/// <para class="Code">Set the style and add the controls:</para>
		/// <code>
		/// private void  SetMyStyles()
		///		{
		///		this.TotalRowsInDataSource = 100;
		///		Style errorStyle = new Style();
		///		errorStyle.ForeColor = Color.Red;
		///		errorStyle.ResetBackColor();
		///		errorStyle.Font.Bold = true;
		///		errorStyle.Font.Size = FontSize.Large;
		///		errorStyle.BorderWidth = 2;
		///		errorStyle.BorderStyle = BorderStyle.Inset;
		///		errorStyle.BorderColor = Color.Red;
		///		errorStyle.HorizontalAlign = HorizontalAlign.Left;
		///		SheetView sheetView = Spread1.Sheets[0];
		///		sheetView.MessageRowStyle = errorStyle;
		///		sheetView.Columns[0].Label = "Customer ID";
		///		sheetView.Columns[1].Label = "Company Name";
		///		TextBoxCellType tb = new TextBoxCellType();
		///		sheetView.Columns[0].CellType = tb;
		///		sheetView.Columns[1].CellType = tb;
		/// }
		/// </code>
		/// </example>
		/// <seealso cref="FarPoint.Web.Spread.Style"/>
#endif
        [Category("Appearance")]
        [FpDescription("SheetView.MessageRowStyle")]
        [NotifyParentProperty(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Appearance MessageRowStyle
        {
            get
            {
                return messageRowAppearance;
            }
            set
            {
                messageRowAppearance.ResetAll();
                messageRowAppearance.Merge(value);
            }
        }

        /// <summary>
        /// Returns or sets a value indicating whether sheet should keep track of view state.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("SheetView.IsTrackingViewState")]
        [Category("Behavior")]
        public bool IsTrackingViewState
        {
            get
            {
                return trackingViewState;
            }
            set
            {
                trackingViewState = value;
            }
        }

        /// <summary>
        /// This returns the number of rows in a sheet. When setting this value,
        /// rows will be removed from, *or added* to the end of a sheet. If rows
        /// are added to the end of the sheet, the rows will be empty. E.g., Cell.Value
        /// will be null; not the same as Cell.Text which will be empty string. This
        /// has enormous performance implications if used incorrectly. This method
        /// should be used only to increase the size of the sheet or set the rows to zero.
        /// If the values of the cells will have to be examined, the reader intereface should be used,
        /// and not the <see cref="RalraNo.TotalRows">RalraNo.TotalRows</see> property.
        /// <see cref="EachCell" />
        /// </summary>
#if SS_DOC
		/// <example>
		/// <code lang="C#">
		/// // sets total rows of sheet
		/// this.ralraNo1.Sheets[0].RowCount = 5;
		/// </code>
		/// </example>
		/// <seealso cref="ColumnCount"/>
#endif
        [Category("Layout")]
        [FpDescription("SheetView.RowCount")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(3)]
        [NotifyParentProperty(true)]
        public virtual int RowCount
        {
            get
            {
                if (dataModel != null)
                {
                    return dataModel.RowCount;
                }
                return 0;
            }
            set
            {
                if (dataModel != null)
                {
                    dataModel.RowCount = value;
                }
            }
        }


        /// <summary>
        /// Gets or sets the number of columns in the sheet.
        /// <see cref="EachCell" />
        /// </summary>
#if SS_DOC
		/// <example>
		/// <code lang="C#">
		/// // sets total columns of sheet
		/// this.ralraNo1.Sheets[0].ColumnCount = 5;
		/// </code>
		/// </example>
		/// <seealso cref="RowCount"/>
#endif
        [Category("Layout")]
        [FpDescription("SheetView.ColumnCount")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [NotifyParentProperty(true)]
        [DefaultValue(4)]
        public virtual int ColumnCount
        {
            get
            {
                if (dataModel != null)
                {
                    return dataModel.ColumnCount;
                }
                return 0;
            }
            set
            {
                if (dataModel != null)
                {
                    dataModel.ColumnCount = value;
                }
            }

        }

        /// <summary>
        /// Returns number of rows that are not empty
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int NonEmptyRowCount
        {
            get
            {
                if (dataModel is INonEmptyCells)
                {
                    return ((INonEmptyCells)dataModel).NonEmptyRowCount;
                }
                return -1;
            }
        }

        /// <summary>
        /// Returns number of columns that are not empty
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int NonEmptyColumnCount
        {
            get
            {
                if (dataModel is INonEmptyCells)
                {
                    return ((INonEmptyCells)dataModel).NonEmptyColumnCount;
                }
                return -1;
            }
        }

        /// <summary>
        /// This returns the number of rows in the header sub sheet of this view.
        /// </summary>
        /// <seealso cref="ColumnHeaderCellChange"/>
        /// <seealso cref="ActiveColumnHeaderRow"/>
        [DefaultValue(1)]
        internal int ColumnHeaderRowCount
        {
            get
            {
                return columnHeaderDataModel.RowCount;
            }
            set
            {
                columnHeaderDataModel.RowCount = value;
            }
        }
        /// <summary>
        /// This returns the number of rows in the footer sub sheet of this view.
        /// </summary>
        [DefaultValue(1)]
        internal int ColumnFooterRowCount
        {
            get
            {
                return columnFooterDataModel.RowCount;
            }
            set
            {
                columnFooterDataModel.RowCount = value;
            }
        }

        /// <summary>
        /// This returns the number of columns in the header sub sheet of this view.
        /// </summary>
        /// <seealso cref="RowHeaderCellChange"/>
        /// <seealso cref="ActiveRowHeaderColumn"/>
        [DefaultValue(1)]
        internal int RowHeaderColumnCount
        {
            get
            {
                return rowHeaderDataModel.ColumnCount;
            }
            set
            {
                rowHeaderDataModel.ColumnCount = value;
            }
        }

        #endregion

        #endregion
    }
}
