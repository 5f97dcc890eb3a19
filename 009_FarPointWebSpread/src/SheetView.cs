/*
 * Holds the state of one sheet in a RalraNo control. It keeps separate data, style, span and axis
 * models for the data area, row header, column header, column footer and sheet corner, along with
 * selection, paging, grouping and display settings. The constructor builds every model through
 * InitModels and subscribes OnDataModelChanged to the data models, and Dispose detaches those
 * handlers again. Row expansion state lives in rowState, keyed by model row, and the expand
 * methods read and write it. Child sheets for hierarchical data are created on first request by
 * GetChildView from a data model implementing IChildModelSupport, kept in childViews and found
 * again by FindChildView. DesignString writes data, presentation and settings to one XML document
 * and reads them back.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using System.Xml;
using System.Collections;

using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Represents a spread sheet content in RalraNo control.
	/// </summary>
    public partial class SheetView : ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation {

        internal const int sizeLimit = 32000;
        /// <summary>
        /// Same value as the initial groupBarHeight field below.
        /// </summary>
        internal const int groupBarDefaultHeight = 40;
        #region Private Members

        /// <summary>
        /// Comes from the constructor argument and is null when the parameterless constructor is
        /// used; GetChildView passes the parent's collection to each child it creates.
        /// </summary>
        private NamedStyleCollection namedStyles;
        /// <summary>
        /// Model behind the data area. Child-sheet support is detected by testing DataModel for
        /// IChildModelSupport, and the row, column header and corner data models below all report
        /// changes to OnDataModelChanged.
        /// </summary>
        private ISheetDataModel dataModel;
        private ISheetDataModel rowHeaderDataModel;
        private ISheetDataModel columnHeaderDataModel;
        private ISheetDataModel sheetCornerDataModel;

        private ISheetStyleModel styleModel;
        private ISheetStyleModel rowHeaderStyleModel;
        private ISheetStyleModel columnHeaderStyleModel;
        private ISheetStyleModel sheetCornerStyleModel;

        private ISheetSpanModel spanModel;
        private ISheetSpanModel rowHeaderSpanModel;
        private ISheetSpanModel columnHeaderSpanModel;
        private ISheetSpanModel sheetCornerSpanModel;

        /// <summary>
        /// Per-column and per-row property models. GetChildView reads sizes from ColumnAxisModel so
        /// that child sheets of the same relation share column widths.
        /// </summary>
        private ISheetAxisModel columnAxisModel;
        private ISheetAxisModel rowAxisModel;
        private ISheetAxisModel rowHeaderColumnAxisModel;
        private ISheetAxisModel columnHeaderRowAxisModel;

        /// <summary>
        /// The column footer gets its own full set of models, built with the same one-row shape as
        /// the column header.
        /// </summary>
        private ISheetDataModel columnFooterDataModel;
        private ISheetStyleModel columnFooterStyleModel;
        private ISheetSpanModel columnFooterSpanModel;
        private ISheetAxisModel columnFooterRowAxisModel;

        private ISheetSelectionModel selectionModel;

        private int startPage;
        private bool allowDelete;
        private bool allowInsert;
        private bool allowSort;
        private int topRow;

        private OperationMode operationMode;
        private bool autoPostBack;

        private SparseArray rowIndexes;
        private SparseArray columnIndexes;


        private bool renderEditors;
        private bool columnFooterVisible;

        internal int firstCol;
        internal int firstRow;

        private SheetSkin activeSkin;

        private PropInfo[] Props;

        private PrintInfo printInfo;

        private SortImp sortImp;

        /// <summary>
        /// Excluded from runtime serialization. It is set by the ChildView setter and by
        /// GetChildView, and Parent exposes it.
        /// </summary>
        [NonSerialized]
        protected SheetView parentView;
        private SheetView activeChild;
        private String dataID;
        private bool loadOnDemand;
        private int lastLoadedRow;
        private bool resetDataKey;
        private bool incrememtLoad;//indicates whether increment loading ocurred.
        private int cellSpacing;

        private int pageIndex;
        private bool allowGroup;
        private bool groupBarVisible;
        private bool allowColumnMove;
        private bool allowRowMove;
        private ITemplate rowEditTemplate;
        private bool enableRowEditTemplate;
        private int frozRows;
        private int frozCols;
        internal bool loadingDataOnly;
        private bool cornerDataModelRowsAdded;
        private bool columnHeaderDataModelRowsAdded;
        private bool cornerDataModelColumnsAdded;
        private bool rowHeaderDataModelColumnsAdded;
        private bool cornerDataModelColumnsRemoved;
        private bool rowHeaderDataModelColumnsRemoved;
        private bool cornerDataModelRowsRemoved;
        private bool columnHeaderDataModelRowsRemoved;

        private bool groupFooterVisible;
        private bool clickHeaderCellToExpand;

        private RalraNo theSpread;
        private ImageCellType headerRender;
        private ImageCellType footerRender;
        private bool saveStateCalled;    //indicates whether SaveControlState has been called.
        private bool sortedAscending;
        private Cells cells;
        private FarPoint.Web.Spread.Columns columns;
        private Rows rows;
        private AlternatingRows alternating;
        private ColumnHeader columnHeader;
        private RowHeader rowHeader;
        private SheetCorner sheetCorner;
        private ColumnFooter columnFooter;
        private FarPoint.Web.Spread.NamedStyle sheetCornerStyle;
        private FarPoint.Web.Spread.NamedStyle rowHeaderDefault;
        private FarPoint.Web.Spread.NamedStyle columnHeaderDefault;
        private FarPoint.Web.Spread.NamedStyle columnFooterDefault;
        private FarPoint.Web.Spread.NamedStyle dataAreaDefault;
        /// <summary>
        /// True only while the DesignString setter is applying XML; it is cleared on both the
        /// success and the failure path.
        /// </summary>
        internal bool deserializing;
        private IRowFilter rowFilter;
        internal bool loadingSelf;

        private TitleInfo title;
        private LayoutTemplate _rowTemplate;
        private LayoutModeType layoutMode;
        private bool scrollingContentVisible;
        private bool previewRowVisible;
        private int previewRowColumnIndex;
        private PreviewRowInfo previewRowStyle;
        private ITemplate previewRowTemplate;

        private Color selectionForeColor = Color.Empty;
        private Color selectionBackColor = DefaultSelectionBackColor;
        private Color headerGrayAreaColor = DefaultHeaderGrayAreaColor;
        private Border selectionBorder = new Border();
        private string name = "";
        private int pageSize = 10;
        private bool allowPage = true;
        private bool trackingViewState = true;
        private GridLines gridLines = GridLines.Both;
        private Color gridLineColor = DefaultGridLineColor;
        private int activeRow = -1;
        private int activeColumn = -1;
        private int editRow = -1;
        private bool dataAutoCellTypes = true;
        private FarPoint.Web.Spread.Editor.IEditor defaultEditor = new FarPoint.Web.Spread.Editor.GeneralEditor();
        private FarPoint.Web.Spread.Renderer.IRenderer defaultRenderer = new FarPoint.Web.Spread.Renderer.DefaultRenderer();
        private Appearance messageRowAppearance = new Appearance();
        private ArrayList dataKeys = new ArrayList();
        private int startingRowNumber = 1;
        private int startingColumnNumber = 1;
        private HeaderAutoText rowHeaderAutoText = HeaderAutoText.Numbers;
        private HeaderAutoText columnHeaderAutoText = HeaderAutoText.Letters;
        private int rowHeaderAutoTextIndex = -1;
        private int columnHeaderAutoTextIndex = -1;
        private int rowHeaderWidth = 40;
        private int columnHeaderHeight = 22;
        private int columnFooterHeight = 22;
        private bool rowHeaderVisible = true;
        private bool columnHeaderVisible = true;
        private FarPoint.Web.Spread.Renderer.IRenderer defaultCellType = new GeneralCellType();
        private CursorType grayAreaCursorType = CursorType.Default;
        /// <summary>
        /// Expansion state per model row: null means no entry, 0 collapsed, 1 expanded, -1 not
        /// expandable. ExpandRow never overwrites a -1; only SetRowExpandable(row, true) clears it.
        /// </summary>
        private SparseArray rowState = new SparseArray();
        private bool visible = true;
        /// <summary>
        /// Child sheets created by GetChildView, at most one per parent model row and relation as
        /// long as lookups go through FindChildView, which searches this list in order.
        /// </summary>
        protected ArrayList childViews = new ArrayList();
        /// <summary>
        /// Cache of relation names filled by GetChildRelation, rebuilt whenever its count differs
        /// from the model's relation count.
        /// </summary>
        private ArrayList relationNames = new ArrayList();
        private bool protect = true;
        private Color lockForeColor = Color.Empty;
        private Color lockBackColor = Color.Empty;
        private int initRowCount = 30;
        private int rowIncrement = 10;
        private Color backColor = DefaultBackColor;
        private bool pageMaxAlign = true;
        private bool allowUserFormulas = true;
        private int totalRowCount = -1;
        private int groupBarHeight = 40;
        private Color groupBarBackColor = Color.LightGray;
        private int maxGroupingLevel = 4;
        private int editRowHeight = -1;
        private bool allowTableCorner = true;
        private GroupInfoCollection giList = new GroupInfoCollection();
        private GroupInfo defaultGroupInfo = new GroupInfo();
        private GroupInfoCollection giFooterList = new GroupInfoCollection();
        private GroupInfo defaultGroupFooterInfo = new GroupInfo();
        private string grayAreaCursorImageUrl = string.Empty;
        private int activeSheetID = -1;
        private int sortedColumn = -1;
        private int columnHeaderAutoFilterIndex = -1;
        private int scrollingContentHiddenDelay = 500;
        private int scrollingContentMaxHeight = 50;
        private string scrollingContentColumns = "";
        /// <summary>
        /// Matches one or more digit groups separated by single commas, such as "0,3,12"; spaces,
        /// signs or a trailing comma make the match fail.
        /// </summary>
        private Regex sccRegex = new Regex("^(\\d)+(\\,(\\d)+)*$", RegexOptions.Compiled);

        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="SheetView"/> class.
        /// </summary>
        public SheetView()
            : this(null) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SheetView"/> class.
        /// </summary>
        /// <param name="namedStyles">The named styles.</param>
        public SheetView(NamedStyleCollection namedStyles) {
            // The header, footer and print objects are created before InitModels, and InitStyle
            // runs only after every model exists.
            this.namedStyles = namedStyles;
            columnHeader = new ColumnHeader(this);
            rowHeader = new RowHeader(this);
            printInfo = new PrintInfo();
            columnFooter = new ColumnFooter(this);
            InitModels();
            InitStyle();
        }

        internal void Dispose() {
            // Removes each handler that InitModels attached. A new delegate over the same target
            // and method compares equal to the stored one, so the removal works even though the
            // delegate instance differs.
            dataModel.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
            rowHeaderDataModel.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
            columnHeaderDataModel.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
            // The filter's handler is detached only when a filter has been set.
            if (rowFilter != null) {
                dataModel.Changed -= new SheetDataModelEventHandler(rowFilter.OnDataModelChanged);
            }
            sheetCornerDataModel.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
            columnFooterDataModel.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
            if (dataModel is IAggregationSupport) {
                ((IAggregationSupport)dataModel).Aggregate -= new AggregateEventHandler(OnAggregate);
            }
        }

        private void InitModels() {
            // Every new sheet starts with 3 rows by 4 columns; the header, footer and corner
            // models reuse these counts with 1 for the other dimension.
            int modelRows = 3;
            int modelColumns = 4;

            dataModel = CreateDataModel(modelRows, modelColumns);
            styleModel = CreateStyleModel(modelRows, modelColumns);
            columnAxisModel = CreateColumnAxisModel(modelColumns);
            rowAxisModel = CreateRowAxisModel(modelRows);
            spanModel = CreateSpanModel(modelRows, modelColumns);
            selectionModel = CreateSelectionModel(modelRows, modelColumns);


            int modelHeaderRows = 1;

            // The column header is 1 row by the same 4 columns as the data area, so its columns
            // line up with data columns.
            columnHeaderDataModel = CreateDataModel(modelHeaderRows, modelColumns);
            columnHeaderStyleModel = CreateStyleModel(modelHeaderRows, modelColumns);
            columnHeaderSpanModel = CreateSpanModel(modelHeaderRows, modelColumns);
            columnHeaderRowAxisModel = CreateRowAxisModel(modelHeaderRows);
            columnHeaderRowAxisModel.SetSize(-1, ColumnHeaderHeight);

            // The footer copies the header's shape of 1 row by 4 columns.
            columnFooterDataModel = CreateDataModel(modelHeaderRows, modelColumns);
            columnFooterStyleModel = CreateStyleModel(modelHeaderRows, modelColumns);
            columnFooterSpanModel = CreateSpanModel(modelHeaderRows, modelColumns);
            columnFooterRowAxisModel = CreateRowAxisModel(modelHeaderRows);
            columnFooterRowAxisModel.SetSize(-1, ColumnFooterHeight);

            // The footer model is subscribed here, apart from the other four, and Dispose detaches
            // it like the rest.
            columnFooterDataModel.Changed += new SheetDataModelEventHandler(OnDataModelChanged);
            // Aggregation is wired only when the data model implements IAggregationSupport;
            // Dispose makes the same type test before removing the handler.
            if (dataModel is IAggregationSupport) {
                ((IAggregationSupport)dataModel).Aggregate += new AggregateEventHandler(OnAggregate);
            }

            int modelRowHeaderColumns = 1;
            // The row header is 3 rows by 1 column, matching the data area's row count.
            rowHeaderDataModel = CreateDataModel(modelRows, modelRowHeaderColumns);
            rowHeaderStyleModel = CreateStyleModel(modelRows, modelRowHeaderColumns);
            rowHeaderSpanModel = CreateSpanModel(modelRows, modelRowHeaderColumns);
            rowHeaderColumnAxisModel = CreateColumnAxisModel(modelRowHeaderColumns);
            rowHeaderColumnAxisModel.SetSize(-1, RowHeaderWidth);

            // The corner is 1 row by 1 column, since both counts passed here are 1.
            sheetCornerDataModel = CreateDataModel(modelRowHeaderColumns, modelHeaderRows);
            sheetCornerStyleModel = CreateStyleModel(modelRowHeaderColumns, modelHeaderRows);
            sheetCornerSpanModel = CreateSpanModel(modelRowHeaderColumns, modelHeaderRows);

            // sets the ability to listen for changes on the data model
            dataModel.Changed += new SheetDataModelEventHandler(OnDataModelChanged);
            rowHeaderDataModel.Changed += new SheetDataModelEventHandler(OnDataModelChanged);
            columnHeaderDataModel.Changed += new SheetDataModelEventHandler(OnDataModelChanged);
            sheetCornerDataModel.Changed += new SheetDataModelEventHandler(OnDataModelChanged);

            // These arrays are sized from RowCount and ColumnCount and are created after the
            // models. rowState replaces the empty array from its field initializer.
            rowIndexes = new SparseArray(RowCount);
            rowState = new SparseArray(RowCount);
            columnIndexes = new SparseArray(ColumnCount);
            // The sort helper is built last and is given this sheet, so it can reach every model
            // set up above.
            sortImp = new SortImp(this);
        }

        /// <summary>
        /// Expands the row at the specified index.
        /// </summary>
        /// <param name="row">The index of the row to expand.</param>
        /// <param name="expand">true if the row is to be expanded; otherwise false.</param>
        public void ExpandRow(int row, bool expand) {
            // Accepts -1 as well as any view row from 0 to RowCount - 1; -1 applies the change to
            // every row instead of one.
            if (row < -1 || row >= RowCount) {
                throw new ArgumentOutOfRangeException("row", row, "Invalid row index specified (must be between 0 and " + (RowCount - 1).ToString() + ").");
            }
            if (row == -1) {
                //collapse or expand all
                int count = RowCount;
                int j = 0;
                int modelRow = 0;
                int newStateInfo = 0;
                // Each view row is mapped to its model row because rowState is keyed by model row.
                // For example, with three rows whose states are null, -1 and 0, expanding all
                // gives 1, -1 and 1.
                for (; j < count; ++j) {
                    modelRow = GetModelRowFromViewRow(j);
                    // The row is already set to be disabled, it can never be expandable or collapsible.
                    if (rowState[modelRow] != null && ((int)rowState[modelRow] == -1)) {
                        continue;
                    }
                    newStateInfo = expand ? 1 : 0;
                    // Writes only when the stored value is missing or different.
                    if (rowState[modelRow] == null || ((int)rowState[modelRow] != newStateInfo)) {
                        rowState[modelRow] = newStateInfo;
                    }
                }
                return;
            }

            // Single-row path: it follows the same rules as the loop, and a disabled row returns
            // silently instead of throwing.
            int modelRow2 = GetModelRowFromViewRow(row);
            // The row is already set to be disabled, it can never be expandable or collapsible.
            if (rowState[modelRow2] != null && ((int)rowState[modelRow2] == -1)) {
                return;
            }

            int newStateInfo2 = expand ? 1 : 0;
            if (rowState[modelRow2] == null || ((int)rowState[modelRow2] != newStateInfo2)) {
                rowState[modelRow2] = newStateInfo2;
            }
        }

        /// <summary>
        /// Determines if the specified row is expanded.
        /// </summary>
        /// <param name="row">The index of the row to check.</param>
        /// <returns>true if the row is expanded; otherwise false.</returns>
        public virtual bool IsRowExpanded(int row) {
            if (row < 0 || row >= RowCount) {
                throw new ArgumentOutOfRangeException("row", row, "Invalid row index specified (must be between 0 and " + (RowCount - 1).ToString() + ").");
            }

            // Only a stored 1 counts as expanded; null, 0 and -1 all return false. A model row
            // outside rowState's length also returns false instead of indexing past the array.
            int modelRow = GetModelRowFromViewRow(row);
            return modelRow >= 0 && modelRow < rowState.Length && rowState[modelRow] != null && ((int)rowState[modelRow] == 1);
        }

        /// <summary>
        /// Determines if the specified row is expandable.
        /// </summary>
        /// <param name="row">The index of the row to set.</param>
        /// <param name="expandable">true to set the row to expandable; false to set the row to non expandable.</param>
        public void SetRowExpandable(int row, bool expandable) {
            if (row < 0 || row >= RowCount) {
                throw new ArgumentOutOfRangeException("row", row, "Invalid row index specified (must be between 0 and " + (RowCount - 1).ToString() + ").");
            }
            int modelRow = GetModelRowFromViewRow(row);
            // Making a row expandable only turns a -1 back into null, so a row stored as 1 stays
            // expanded. Making it non-expandable overwrites any state with -1, which ExpandRow
            // will then leave alone. For example, state 1 becomes -1 here, and
            // SetRowExpandable(row, true) afterwards leaves null, not 1.
            if (expandable) {
                if (rowState[modelRow] != null && ((int)rowState[modelRow] == -1)) {
                    this.rowState[modelRow] = null;
                }
            } else {
                rowState[modelRow] = -1;
            }
        }

        /// <summary>
        /// Determines if the specified row is expandable.
        /// </summary>
        /// <param name="row">The index of the row to check.</param>
        /// <returns>true if the row is expandable; otherwise false.</returns>
        public virtual bool GetRowExpandable(int row) {
            if (row < 0 || row >= RowCount) {
                throw new ArgumentOutOfRangeException("row", row, "Invalid row index specified (must be between 0 and " + (RowCount - 1).ToString() + ").");
            }
            int modelRow = GetModelRowFromViewRow(row);
            // Rows with no entry are expandable by default; only a stored -1 makes this return
            // false.
            return rowState[modelRow] == null || ((int)rowState[modelRow] != -1);
        }

        #region Properties

        /// <summary>
        /// Gets the reference to the parent sheet.
        /// </summary>
        [
        Browsable(false),
        Description("Gets the reference to the parent sheet (SheetView object).")
        ]
        public SheetView Parent {
            get { return parentView; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the SheetView is visible.
        /// </summary>
        [
        FpDescription("SheetView.Visible"),
        DefaultValue(true)
        ]
        public bool Visible {
            get { return visible; }
            set { visible = value; }
        }

        /// <summary>
        /// Sets the visible of given child view. Visible is true means this child sheet view displays directly under the sheet.
        /// </summary>
        /// <param name="child">The sheet view to be changed.</param>
        /// <param name="visible">if set to <c>true</c> the child view is shown.</param>
        public void SetChildVisible(SheetView child, bool visible) {
            // Writes the field of whatever view is passed, without checking that it is in
            // childViews; a null view is ignored.
            if (child != null) {
                child.visible = visible;
            }
        }

        /// <summary>
        /// Gets the visible of given child view.
        /// </summary>
        /// <param name="child">The child sheet view.</param>
        /// <returns>If this child view should displays directly under the parent sheet, true; otherwise, false;</returns>
        public bool GetChildVisible(SheetView child) {
            // A null child reports false instead of throwing.
            if (child == null) {
                return false;
            }
            return child.visible;
        }

        #endregion

        #region Child View

        /// <summary>
        /// Returns the live list rather than a copy, so any change a caller makes affects what
        /// FindChildView and GetChildView search.
        /// </summary>
        internal ArrayList GetChildViews() {
            return childViews;
        }

        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Description("Gets or sets the reference to the child sheet (SheetView object).")
        ]
        internal SheetView ChildView {
            get { return activeChild; }
            set {
                // The outgoing child is detached from the control before it is replaced.
                if (activeChild != null) {
                    activeChild.RalraNo = null;
                }
                activeChild = value;
                //make sure that this child view is a child of this view
                if (value != null && value.Parent != (object)this) {
                    value.parentView = this;
                }
                // The new child shares this sheet's RalraNo; assigning null just clears the active
                // child.
                if (activeChild != null) {
                    activeChild.RalraNo = RalraNo;
                }
            }
        }

        /// <summary>
        /// Gets the index of the data model row that is the parent of this sheet.
        /// </summary>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Description("Gets the index of the parent row.")
        ]
        public virtual int ParentRowIndex {
            get {
                // Returns -1 when the data model cannot report a parent row, which is the case for
                // a top-level sheet with a plain model.
                if (DataModel is IChildModelSupport) {
                    IChildModelSupport childModel = (IChildModelSupport)DataModel;
                    return childModel.ParentRowIndex;
                }
                return -1;
            }
        }

        /// <summary>
        /// Gets the name of the data relation.
        /// </summary>
        [
        Browsable(false),
        Description("Gets the name of the data relation.")
        ]
        public virtual String RelationName {
            get {
                // Returns null when the model has no relation support; GetChildView compares this
                // value with sibling relations to copy column widths.
                if (DataModel is IChildModelSupport) {
                    IChildModelSupport childModel = (IChildModelSupport)DataModel;
                    return childModel.ParentRelationName;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the child view that is found for the specified parent row and relation index if there is no child view one is created.
        /// </summary>
        /// <param name="row">The index of the parent row.</param>
        /// <param name="relationIndex">The zero based index of the relation name.</param>
        /// <returns>A SheetView object if a child view is found; otherwise null.</returns>
        public virtual SheetView GetChildView(int row, int relationIndex) {
            // The checks run in order: relation support first, then the view row against RowCount,
            // then the relation index against ChildRelationCount. Each failure throws instead of
            // returning null.
            if (!(DataModel is IChildModelSupport)) {
                throw new InvalidOperationException("This sheet does not support a child view!");
            }
            if (row < 0 || row >= RowCount) {
                throw new ArgumentException("Invalid row index!");
            }
            if (relationIndex < 0 || relationIndex >= ChildRelationCount) {
                throw new ArgumentException("Invalid relation index!");
            }

            // An existing child for this row and relation is reused, so repeated calls return the
            // same instance.
            SheetView childView = FindChildView(row, relationIndex);
            if (childView == null) {
                IChildModelSupport childModel = (IChildModelSupport)DataModel;
                String relation = GetChildRelation(relationIndex);

                // The child model is requested by model row, not view row, so sorting or
                // reordering the view does not change which child data is fetched.
                ISheetDataModel childDataModel = childModel.GetChildDataModel(GetModelRowFromViewRow(row), relation);
                // When the model has no child data, nothing is cached, so the next call asks the
                // model again.
                if (childDataModel == null) {
                    return null;
                }
                childView = new SheetView(NamedStyles);
                childView.parentView = this;
                childView.CellSpacing = CellSpacing;
                //make sure the width of the child sheet is the same as those from the parent.
                if (childViews.Count > 0) {
                    foreach (SheetView theChildSheet in childViews) {
                        if (theChildSheet.RelationName == relation) {
                            for (int col = 0; col < theChildSheet.ColumnCount; col++) {
                                if (theChildSheet.ColumnAxisModel.IsPropertySet(col, SheetAxisProperty.Size)) {
                                    childView.ColumnAxisModel.SetSize(col, (theChildSheet.GetVisible(theChildSheet.ColumnAxisModel, col) ? theChildSheet.ColumnAxisModel.GetSize(col) : 0));
                                }
                            }
                            break;//found the same relation child sheet, quit
                        }
                    }
                }
                // The child is added to the list before its data model is assigned, and
                // CopyParentSetting then applies this sheet's paging, permission, style and grid
                // settings to it.
                childViews.Add(childView);
                childView.DataModel = childDataModel;

                // Copy setting from parent to child
                CopyParentSetting(childView, this);
            }
            return childView;
        }

        /// <summary>
        /// Copies paging, insert and delete permissions, default styles, row header width, gray
        /// area color and grid lines onto a new child. Styles go into the child's own style objects
        /// through CopyFrom, while NamedStyles is assigned through the property.
        /// </summary>
        private void CopyParentSetting(SheetView child, SheetView parent) {
            child.AllowPage = parent.AllowPage;
            child.AllowInsert = parent.AllowInsert;
            child.AllowDelete = parent.AllowDelete;

            child.ColumnHeader.DefaultStyle.CopyFrom(parent.ColumnHeader.DefaultStyle);
            child.ColumnFooter.DefaultStyle.CopyFrom(parent.ColumnFooter.DefaultStyle);
            child.RowHeader.DefaultStyle.CopyFrom(parent.RowHeader.DefaultStyle);
            child.DefaultStyle.CopyFrom(parent.DefaultStyle);
            child.SheetCornerStyle.CopyFrom(parent.SheetCornerStyle);
            child.RowHeader.Width = parent.RowHeader.Width;

            child.HeaderGrayAreaColor = parent.HeaderGrayAreaColor;

            child.GridLineColor = parent.GridLineColor;
            child.GridLines = parent.GridLines;

            child.NamedStyles = parent.NamedStyles;
        }

        /// <summary>
        /// Finds the child view at the specified parent row and relation index; if not found returns null.
        /// </summary>
        public virtual SheetView FindChildView(int row, int relationIndex) {
            // Returns the first child whose parent model row matches and whose relation name
            // matches. A null or empty relation name matches any child of that row. relationIndex
            // is not range-checked here and goes straight to GetChildRelation.
            int modelRow = GetModelRowFromViewRow(row);
            String relation = GetChildRelation(relationIndex);
            foreach (SheetView childView in childViews) {
                if (childView.ParentRowIndex == modelRow) {
                    if (relation == null || relation.Length == 0 || childView.RelationName == relation) {
                        return childView;
                    }
                }
            }
            return null;
        }

        protected String GetChildViewName(int row, int relationIndex) {
            // Joins the model row and the relation index with an underscore; for example, view row
            // 3 mapped to model row 7 with relation index 1 gives "7_1".
            return GetModelRowFromViewRow(row) + "_" + relationIndex;
        }
        #endregion

        #region Designer Serialization
        /// <summary>
        /// Gets or sets an XML string containing the serialization of the data and presentation for the sheet
        /// </summary>
        [
        Browsable(false),
        Description("Gets or sets an XML string containing the serialization of the data and presentation for the sheet")
        ]
        public string DesignString {
            get {
                // Produces a Sheet root with Data, Presentation and Settings child elements in
                // that order; the setter looks for the same three element names.
                System.IO.StringWriter retStrWriter = new Model.Serializer.StringWriter();
                XmlTextWriter writer = new XmlTextWriter(retStrWriter);
                writer.WriteStartDocument();
                writer.WriteStartElement("Sheet");//start sheet
                writer.WriteStartElement("Data");
                ((ISerializeData)this).Serialize(writer, false);
                writer.WriteEndElement();
                writer.WriteStartElement("Presentation");
                ((ISerializePresentation)this).Serialize(writer);
                writer.WriteEndElement();
                writer.WriteStartElement("Settings");
                ((ISerializeSettings)this).Serialize(writer);
                writer.WriteEndElement();
                writer.WriteEndElement();//end sheet
                writer.WriteEndDocument();
                // Closing the writer flushes any buffered output before the string is read.
                writer.Close();
                return retStrWriter.ToString();
            }
            set {
                // A null or empty string is ignored and leaves the sheet unchanged.
                if (value != null && value.Length > 0) {
                    try {
                        StringReader stringReader = new StringReader(value);
                        XmlTextReader reader = new XmlTextReader(stringReader);
                        // Clearing XmlResolver on both the reader and the document keeps external
                        // entities and DTDs from being fetched while loading.
                        reader.XmlResolver = null;
                        XmlDocument doc = new XmlDocument();
                        doc.XmlResolver = null;
                        doc.Load(reader);
                        reader.Close();
                        // The descendant search finds the first Sheet element at any depth, so the
                        // Sheet element does not have to be the document root.
                        XmlNode sheet = doc.SelectSingleNode(".//Sheet");
                        XmlNodeReader d = new XmlNodeReader(sheet);

                        //Read data, presentation, and settings.
                        bool readThisTime = true;
                        deserializing = true;
                        // After each extraction readThisTime is false, so the next pass examines
                        // the node the reader is left on instead of reading past it; elements
                        // other than the three known names are skipped.
                        while (!readThisTime || d.Read()) {
                            readThisTime = true;
                            if (d.NodeType == XmlNodeType.Element) {
                                if (d.Name.Equals("Data")) {
                                    ((ISerializeData)this).Deserialize(Model.Serializer.ExtractNode(d));
                                    readThisTime = false;
                                } else if (d.Name.Equals("Presentation")) {
                                    ((ISerializePresentation)this).Deserialize(Model.Serializer.ExtractNode(d));
                                    readThisTime = false;
                                } else if (d.Name.Equals("Settings")) {
                                    ((ISerializeSettings)this).Deserialize(Model.Serializer.ExtractNode(d));
                                    readThisTime = false;
                                }
                            }
                        }

                        // Alert the paging support if it is supported that our first page is 0 and the page size was set
                        MethodInfo pagingSupport = DataModel.GetType().GetMethod("GetPagingSupport", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod);
                        if (pagingSupport != null) {
                            FarPoint.Web.Spread.Model.DefaultSheetDataModel.IPagingSupport p = pagingSupport.Invoke(DataModel, new object[] { }) as FarPoint.Web.Spread.Model.DefaultSheetDataModel.IPagingSupport;
                            if (p != null) {
                                p.StartRowIndex = 0;
                                p.MaximumRows = PageSize;
                            }
                        }
                    } catch {
                        deserializing = false;
                        throw new ArgumentException("Invalid XML DesignString.", "value");
                    }
                    deserializing = false;
                }
            }
        }

        #endregion



        /// <summary>
        /// Gets the number of child views for this sheet.
        /// </summary>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Description("Gets the number of child views for this sheet.")
        ]
        public virtual int ChildRelationCount {
            get {
                // Returns 0 when the model has no relation support, which also makes every
                // relationIndex invalid in GetChildView.
                if (DataModel is IChildModelSupport) {
                    IChildModelSupport childModel = (IChildModelSupport)DataModel;
                    return childModel.ChildRelationCount;
                }
                return 0;
            }
        }

        /// <summary>
        /// Gets the name of the child relation found at the specified index.
        /// </summary>
        /// <param name="index">The zero based index of the relation name.</param>
        /// <returns>The name of the relation.</returns>
        public virtual String GetChildRelation(int index) {
            if (DataModel is IChildModelSupport) {
                IChildModelSupport childModel = (IChildModelSupport)DataModel;
                int relCount = ChildRelationCount;

                //1. first we need to get relation names from datasource
                if (relCount > 0) {
                    // The name cache is rebuilt only when its count differs from the model's
                    // count. For example, a cache of 3 names against 2 relations is cleared and
                    // refilled with 2, while a change of names with an unchanged count keeps the
                    // cached names.
                    if (relationNames.Count != relCount) {
                        relationNames.Clear();
                        for (int i = 0; i < relCount; i++) {
                            relationNames.Add(childModel.GetChildRelation(i));
                        }
                    }
                } else {
                    // With no relations the cache is emptied, so lookups fall through to the
                    // model.
                    relationNames.Clear();
                }

                //2. select one relation
                if (index >= 0 && index < relationNames.Count) {
                    return (String)relationNames[index];
                }

                return childModel.GetChildRelation(index);
            }
            // Sheets without relation support have no relation names, so null is returned for
            // every index.
            return null;
        }
    }
}
