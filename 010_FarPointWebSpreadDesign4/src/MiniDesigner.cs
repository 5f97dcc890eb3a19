/*
 * Edits the cells, columns and rows of one SheetView in a browser-hosted preview beside a property
 * grid, then pushes the result back to the spread that owns the sheet. RunMiniDesigner builds the
 * form either from a Node tree or from a SheetView plus an IComponentChangeService.
 * InitMiniDesigner snapshots the sheet, saves eight of its settings and overrides them with fixed
 * values, then moves the sheet into a private RalraNo preview. OnLoad starts the designer's web
 * server and opens the mini page; client selection events fill the grid, and toolbar clicks change
 * rows and columns. OK and Apply restore the saved settings and call UpdateMain, while Cancel
 * first restores the snapshot.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FarPoint.Web.Spread.Design4 
{
	/// <summary>
	/// Summary description for MiniDesigner.
	/// </summary>
	/// 
	internal partial class MiniDesigner : System.Windows.Forms.Form
	{
        /// <summary>
        /// Appended to the selection label, giving text such as "Cell(2,3) Properties".
        /// </summary>
        private const string LabelName = " Properties";
        /// <summary>
        /// Set only by the Node constructor; when it is null, OnLoad, UpdateMain, OK, Apply,
        /// FormClosing and Dispose all take the component-change-service path instead.
        /// </summary>
        private readonly Node _mainRoot;
        /// <summary>
        /// Preview control built in InitMiniDesigner; it hosts _sheet while the dialog is open.
        /// </summary>
        private RalraNo _spread;
        /// <summary>
        /// The spread that owned the sheet before editing; UpdateMain and the closing paths attach
        /// the sheet back to it.
        /// </summary>
        private readonly RalraNo _mainSpread;
        private readonly SheetView _sheet;
        /// <summary>
        /// Set only by the SheetView constructor, so it is null on the Node path.
        /// </summary>
        private readonly IComponentChangeService _ccs;
        /// <summary>
        /// Snapshot from Util.CreateBackup, restored in FormClosing on Cancel; Apply retakes it, so
        /// a Cancel after Apply returns the sheet to its applied state.
        /// </summary>
        private StringBuilder _backup;

        /// <summary>
        /// True while a grid-driven SheetUpdate runs, so that selection events raised during that
        /// update do not replace what the grid is showing.
        /// </summary>
        private bool _propertyGridChanging;
        /// <summary>
        /// Top-left of the current selection, taken from client ranges; -2,-2 marks a child-view
        /// hit, and the remove handlers treat -1 as index 0 when they reselect.
        /// </summary>
        private int rowIndex = 0;
        private int colIndex = 0;
        /// <summary>
        /// Last Panel2 width above minablePanel1.MinSize; used to restore the grid's width when the
        /// panel is expanded again.
        /// </summary>
        private int _propertyGridWidth;

        private bool IsDataBinding;
        /// <summary>
        /// Set in InitMiniDesigner when the saved layout mode is RowTemplateLayoutMode;
        /// CheckRemoveState then keeps every column button disabled.
        /// </summary>
        private bool IsRowTemplateMode;

        /// <summary>
        /// Values saved by BackupPropery and written back by RestoreProperty; they stand for the
        /// sheet's own settings while SetProperty's overrides are in force.
        /// </summary>
        private SheetView.LayoutModeType _layoutMode;
        private bool _previewRowVisible;
        private bool _allowGroup;
        private bool _allowSort;
        private bool _allowColumnMove;
        private bool _loadOnDemand;

        private bool _autoPostBack;
        private bool _autoCalc;
        #region Internal Properties

        internal int RowIndex
        {
            get
            {
                return rowIndex;
            }
            set
            {
                rowIndex = value;
            }
        }

        internal int ColIndex
        {
            get
            {
                return colIndex;
            }
            set
            {
                colIndex = value;
            }
        }

        /// <summary>
        /// Number of selected rows after clipping to the sheet, set by the selection handler;
        /// RemoveRow_Click raises it to at least 1 before using it.
        /// </summary>
        internal int RowCount
        {
            get { return rowCount; }
            set { rowCount = value; }
        }

        internal int ColCount
        {
            get { return colCount; }
            set { colCount = value; }
        }

        #endregion
        /// <summary>
        /// Returns null when root is neither a Node nor a SheetView paired with a change service;
        /// on the Node path ccs is ignored.
        /// </summary>
        public static MiniDesigner RunMiniDesigner(object root, object ccs)
        {
            MiniDesigner dialog = null;
            Node node = root as Node;
            SheetView sv = root as SheetView;
            IComponentChangeService service = ccs as IComponentChangeService;
            if (node != null)
            {
                dialog = new MiniDesigner(node);
            }
            else if (sv != null && service != null)
            {
                dialog = new MiniDesigner(sv, service);
            }
            return dialog;
        }

        /// <summary>
        /// Both start at 1, so a remove click made before any selection event removes a single row
        /// or column.
        /// </summary>
        private int rowCount = 1;
        private int colCount = 1;
        /// <summary>
        /// Rebuilt on every selection event; its items become propertyGrid1.SelectedObjects.
        /// </summary>
        private List<object> _selection = new List<object>();
        /// <summary>
        /// On the Node path, a main spread without an active sheet marks the dialog Cancel and
        /// returns before _sheet is set, and OnLoad then closes the form because _sheet is null.
        /// </summary>
        public MiniDesigner(Node root)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            _mainRoot = root;
            _mainSpread = Util.GetSpread(_mainRoot);

            if (_mainSpread.ActiveSheetView == null)
            {
                this.Visible = false;
                this.DialogResult = DialogResult.Cancel;
                return;
            }

            _sheet = Util.GetActiveSheetView(_mainSpread); 

            // Runs before InitMiniDesigner, so the backup taken there is of the sheet after this
            // update of the main tree.
            Util.UpdateSpread(root, new object[]{UpdateFlag.OnlyPostData});

            // Copies the main tree's "SpreadDesigner" value into the designer's own root.
            Util.CreateNode(webBasedDesigner1.Root, "SpreadDesigner", Util.GetValue<object>(_mainRoot, "SpreadDesigner"));

            InitMiniDesigner();
        }

        /// <summary>
        /// Design-time path: the sheet's current RalraNo becomes the main spread, and a
        /// "SpreadDesigner" node is added only when that spread is sited and its host has a
        /// designer.
        /// </summary>
        public MiniDesigner(SheetView sheet, IComponentChangeService css)
        {
            InitializeComponent();

            _mainSpread = sheet.RalraNo;
            _sheet = sheet;
            _ccs = css;

            if (_mainSpread != null && _mainSpread.Site != null)
            {
                IDesignerHost dh = _mainSpread.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
                if (dh != null)
                {
                    Util.CreateNode(webBasedDesigner1.Root, "SpreadDesigner", dh.GetDesigner(_mainSpread));
                }
            }

            // The filter is loaded for the dialog's lifetime; OK, Apply and FormClosing unload it
            // again on this path.
            Util.SetPropertyFilter(null);
            PropertyFilter.Load();

            InitMiniDesigner();
        }

        /// <summary>
        /// The snapshot is taken before SetProperty runs, so it holds the sheet's own settings
        /// rather than the overrides.
        /// </summary>
        private void InitMiniDesigner()
        {
            _backup = Util.CreateBackup(_sheet);
            BackupPropery();
            SetProperty();
            // Read while the sheet is still attached to its owning spread, before the preview
            // takes it over.
            RowIndex = _sheet.ActiveRow;
            ColIndex = _sheet.ActiveColumn;

            // SetProperty has already set LayoutMode to CellLayoutMode, so this reads the
            // layout mode that BackupPropery saved in _layoutMode.
            if (_layoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode)
            {
                IsRowTemplateMode = true;
            }

            // Disables the whole toolbar when neither the active row nor the active column is
            // non-negative.
            ResetToolStrip();
            lbselcetItem.Text = string.Format("Cell({0},{1})", RowIndex, ColIndex);

            _spread = new RalraNo();
            _spread.CommandBar.Visible = false;
            _spread.Pager.Position = PagerPosition.Bottom;
            _spread.Pager.Mode = PagerMode.Number;
            _spread.Pager.BackColor = SystemColors.Control;
            _spread.Pager.ForeColor = SystemColors.ControlText;
            // The edited sheet is the caller's own SheetView, hosted in a private preview control.
            // UpdateMain swaps its RalraNo back to _mainSpread while pushing changes.
            _spread.Sheets.Add(_sheet);
            _spread.HierarchicalView = true;

            // Seeds the remembered grid width from the layout, 207 pixels with the form's starting
            // sizes.
            _propertyGridWidth = splitContainer1.Panel2.Width;
        }

        /// <summary>
        /// Forces eight sheet settings to fixed values while editing; called after each backup, at
        /// start-up and after Apply, so RestoreProperty must run before changes reach the main
        /// spread.
        /// </summary>
        private void SetProperty()
        {
            _sheet.LayoutMode = SheetView.LayoutModeType.CellLayoutMode;
            _sheet.PreviewRowVisible = false;
            _sheet.AllowColumnMove = false;
            _sheet.AllowGroup = false;
            _sheet.AllowLoadOnDemand = false;
            _sheet.AllowSort = false;
            _sheet.AutoCalculation = false;
            _sheet.AutoPostBack = false;
        }

        /// <summary>
        /// Must run before SetProperty, otherwise it would save the overrides instead of the
        /// sheet's own values.
        /// </summary>
        private void BackupPropery()
        {
            _layoutMode = _sheet.LayoutMode;
            _previewRowVisible = _sheet.PreviewRowVisible;
            _allowColumnMove = _sheet.AllowColumnMove;
            _allowGroup = _sheet.AllowGroup;
            _loadOnDemand = _sheet.AllowLoadOnDemand;
            _allowSort = _sheet.AllowSort;
            _autoCalc = _sheet.AutoCalculation;
            _autoPostBack = _sheet.AutoPostBack;
        }

        private void RestoreProperty()
        {
            _sheet.LayoutMode = _layoutMode;
            _sheet.PreviewRowVisible = _previewRowVisible;
            _sheet.AllowColumnMove =  _allowColumnMove ;
            _sheet.AllowGroup = _allowGroup;
            _sheet.AllowLoadOnDemand = _loadOnDemand;
            _sheet.AllowSort = _allowSort;
            _sheet.AutoCalculation = _autoCalc;
            _sheet.AutoPostBack = _autoPostBack;
        }

        /// <summary>
        /// Closes and disposes the form, without calling base.OnLoad, when the sheet is missing or
        /// webBasedDesigner1.Initialize returns false.
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            if (_sheet == null || !webBasedDesigner1.Initialize())
            {
                Close();
                Dispose();
                return;
            }

            // On the Node path, ExternalSpread is registered and the service loaded only if the
            // main tree has one; the design path always registers _mainSpread.
            if (_mainRoot != null)
            {
                RalraNo es = Util.GetValue<RalraNo>(_mainRoot, "ExternalSpread");
                if (es != null)
                {
                    Util.CreateNode(webBasedDesigner1.Root, "ExternalSpread", es);
                    webBasedDesigner1.LoadService();
                }
            }
            else
            {
                Util.CreateNode(webBasedDesigner1.Root, "ExternalSpread", _mainSpread);

                webBasedDesigner1.LoadService();

                if (_mainSpread != null && _mainSpread.Site != null)
                {
                    FpDesignProtocolHandler.BaseUrl = Util.GetProjectPath(_mainSpread);
                }
            }

            // webBasedDesigner1 acts as the grid's site; grid edits are then pushed to the preview
            // through SheetUpdate.
            propertyGrid1.Site = webBasedDesigner1;
            propertyGrid1.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(propertyGrid1_PropertyValueChanged);

            // Client edit and selection events drive the toolbar and grid state; ClientUpdate
            // resyncs the selection after every client round-trip.
            webBasedDesigner1.ScriptManager.WindowExternal.ClientEditStart += WindowExternal_ClientEditStart;
            webBasedDesigner1.ScriptManager.WindowExternal.ClientEditStopped += WindowExternal_ClientEditStopped;
            webBasedDesigner1.ScriptManager.WindowExternal.ClientSelectionChanged += WindowExternal_ClientSelectionChanged;
            webBasedDesigner1.ClientUpdate += webBasedDesigner1_ClientUpdate;

            // The factory serves "mini.htm" from the preview spread; it is registered before
            // Server.Start and before the browser navigates, so the fpdesign URL can be resolved.
            SpreadPageFactory pf = new SpreadPageFactory(webBasedDesigner1.Root, _spread);
            Util.CreateNode(webBasedDesigner1.Root, "PageFactory", pf);
            ((FpDesignWebServer)(object)webBasedDesigner1.Server).RegisterPageFactory("mini.htm", pf);

            webBasedDesigner1.Server.Start();

            // Navigate....................................
            RalraNo mainSpread = _mainRoot == null ? _mainSpread : Util.GetValue<RalraNo>(_mainRoot, "ExternalSpread");
            // On the Node path BaseUrl is set here from ExternalSpread; on the design path this
            // sets the same value again from _mainSpread.
            if (mainSpread != null && mainSpread.Site != null)
            {
                FpDesignProtocolHandler.BaseUrl = Util.GetProjectPath(mainSpread);
            }

            fpWebBrowser1.Navigate("fpdesign:page:mini.htm");

            base.OnLoad(e);
        }

        /// <summary>
        /// Replays the current client range through the selection handler with a null sender, which
        /// bypasses its Updating check, so the grid follows the range after each update; the client
        /// spread gets focus except on postback.
        /// </summary>
        private void webBasedDesigner1_ClientUpdate(object sender, ClientUpdateEventArgs e)
        {
            WindowExternal_ClientSelectionChanged(null, (ClientSelectionChangedEventArgs)Util.GetRange(webBasedDesigner1.Root).Value);

            if (!e.IsPostBack)
            {
                Util.GetClientSpread(webBasedDesigner1.Root).Focus();
            }
        }

        private void SheetUpdate()
        {
            Util.UpdateSpread(webBasedDesigner1.Root);
        }

        private void propertyGrid1_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
        {
            // Reset in finally, so a failing update cannot leave selection events ignored.
            _propertyGridChanging = true;

            try
            {
                SheetUpdate();
            }
            finally
            {
                _propertyGridChanging = false;
            }
        }

        /// <summary>
        /// A cell editor with a validator locks the toolbar and grid;
        /// WindowExternal_ClientEditStopped unlocks both on any edit stop.
        /// </summary>
        private void WindowExternal_ClientEditStart(object sender, ClientEditStartEventArgs e)
        {
            if (e.HasValidator)
            {
                toolStrip1.Enabled = false;
                propertyGrid1.Enabled = false;
            }
        }

        private void WindowExternal_ClientEditStopped(object sender, ClientEditStoppedEventArgs e)
        {
            toolStrip1.Enabled = true;
            propertyGrid1.Enabled = true;
        }

        /// <summary>
        /// Ignored while the "InSheetsEditor" node is true, while a grid edit is in progress, or
        /// for client-raised events while the designer is updating.
        /// </summary>
        private void WindowExternal_ClientSelectionChanged(object sender, ClientSelectionChangedEventArgs e)
        {
            Node n = webBasedDesigner1.Root["InSheetsEditor"];
            if (n != null && (bool)n.Value)
            {
                return;
            }

            if (_propertyGridChanging || sender != null && webBasedDesigner1.Updating)
            {
                return;
            }
            object p = null;
            _selection.Clear();
            Range r = e.Range;
            this.RowIndex = r.Row;
            this.ColIndex = r.Col;
            // Clips the range to the sheet: Row 3 with RowCount 5 on a 6-row sheet gives lastrow =
            // min(8,6) - 1 = 5 and RowCount = 3.
            int lastrow = Math.Min(r.Row + r.RowCount, _sheet.Rows.Count) - 1;
            int lastcol = Math.Min(r.Col + r.ColCount, _sheet.Columns.Count) - 1;
            this.RowCount = lastrow - r.Row + 1;
            this.ColCount = lastcol - r.Col + 1;
            if (r.Type == "Cell")
            {
                if (RowIndex >= 0 && ColIndex >= 0 && RowCount > 0 && ColCount > 0)
                {
                    for (int i = RowIndex; i <= lastrow; i++)
                    {
                        for (int j = ColIndex; j <= lastcol; j++)
                        {
                            _selection.Add(_sheet.Cells[i, j]);
                        }
                    }
                    lbselcetItem.Text = "Cell(" + RowIndex + "," + ColIndex + ")";
                    if (lastrow > RowIndex || lastcol > ColIndex)
                    {
                        lbselcetItem.Text += "-Cell(" + lastrow + "," + lastcol + ")";
                    }

                    lbselcetItem.Text += LabelName;
                }
                else if (this.RowIndex == -2 && this.ColIndex == -2)
                {
                    SheetView hitsheet = _spread.ActiveSheetView;
                    if (hitsheet.Parent != null)
                    {
                        hitsheet = hitsheet.Parent;
                    }

                    lbselcetItem.Text = string.Format("ChildView : {0}, {1}", r.RowCount, hitsheet.GetChildRelation(r.ColCount));
                    // The empty string marks "show nothing" so the DefaultStyle fallback below is
                    // skipped and the grid is cleared.
                    p = string.Empty;
                }   
            }
            else if (r.Type == "Column")
            {
                if (ColIndex >= 0 && ColCount > 0)
                {
                    for (int j = ColIndex; j <= lastcol; j++)
                    {
                        _selection.Add(_sheet.Columns[j]);
                    }
                }
                lbselcetItem.Text = "Column(" + ColIndex + ")";
                if (lastcol > ColIndex)
                {
                    lbselcetItem.Text += "-Column(" + lastcol + ")";
                }

                lbselcetItem.Text += LabelName;
            }
            else if (r.Type == "Row")
            {
                if (RowIndex >= 0 && RowCount > 0)
                {
                    for (int i = RowIndex; i <= lastrow; i++)
                    {
                       _selection.Add(_sheet.Rows[i]);
                    }
                }
                lbselcetItem.Text = "Row(" + RowIndex + ")";
                if (lastrow > RowIndex)
                {
                    lbselcetItem.Text += "-Row(" + lastrow + ")";
                }
                lbselcetItem.Text += LabelName;

            }
            else if (r.Type == "Table")
            {
                // A whole-table selection edits the sheet's DefaultStyle.
                p = _sheet.DefaultStyle;

                lbselcetItem.Text = "SheetView.DefaultStyle Properties";
            }
            else
            {
                p = null;
            }

            // Any selection that yields no objects and no explicit value, such as an unknown type
            // or an out-of-range cell, falls back to DefaultStyle.
            if (_selection.Count == 0 && p == null)
            {
                p = _sheet.DefaultStyle;

                lbselcetItem.Text = "SheetView.DefaultStyle Properties";
            }

            // CheckRemoveState sets the buttons from the sheet's counts, then CheckRemoveState2
            // narrows them: a row selection disables column insert and remove, a column selection
            // disables row insert and remove.
            CheckRemoveState();
            CheckRemoveState2(r.Type);

            ResetToolStrip();

            if (_selection.Count > 0)
            {
                // Several objects are edited together; the grid shows the properties they share.
                propertyGrid1.SelectedObjects = _selection.ToArray();
            }
            else if (object.Equals(p, string.Empty))
            {
                propertyGrid1.SelectedObject = null;
            }
            else
            {
                propertyGrid1.SelectedObject = p;
            }
        }

        private void ResetToolStrip()
        {
            toolStrip1.Enabled = RowIndex  >= 0 || ColIndex >= 0;
        }

        /// <summary>
        /// Appends after the last row; counts of zero or less are ignored. Each edit handler posts
        /// client data before changing the sheet and refreshes the preview with DisablePostData
        /// afterwards.
        /// </summary>
        private void AddRow_Click(object sender, System.EventArgs e)
        {
            using (Editor.MiniForm mf = new Editor.MiniForm())
            {
                mf.Title = "Add Rows";
                mf.Prompt = "Add RowCount:";
                if (DialogResult.OK == mf.ShowDialog())
                {
                    int count = mf.Value;
                    if (count > 0)
                    {
                        Util.UpdateSpread(webBasedDesigner1.Root, new object[]{UpdateFlag.OnlyPostData});
                        _sheet.Rows.Add(_sheet.RowCount, count);
                        CheckRemoveState();
                        Util.UpdateSpread(webBasedDesigner1.Root, UpdateFlag.DisablePostData);
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when RowIndex lies inside the sheet; the new rows go in at RowIndex, pushing
        /// the current row down.
        /// </summary>
        private void InsertRow_Click(object sender, System.EventArgs e)
        {
            if (RowIndex >= 0 && RowIndex < _sheet.RowCount)
            {
                using (Editor.MiniForm mf = new Editor.MiniForm())
                {
                    mf.Title = "Inssert Rows";
                    mf.Prompt = "Insert RowCount:";
                    if (DialogResult.OK == mf.ShowDialog())
                    {
                        int count = mf.Value;
                        if (count > 0)
                        {
                            Util.UpdateSpread(webBasedDesigner1.Root, new object[]{UpdateFlag.OnlyPostData});
                            _sheet.Rows.Add(RowIndex, count);
                            CheckRemoveState();
                            Util.UpdateSpread(webBasedDesigner1.Root, UpdateFlag.DisablePostData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// "last" is computed before removal: with 10 rows, RowIndex 8 and RowCount 2, 8 + 2 == 10,
        /// so after removal the selection moves to row 7 of the remaining 8.
        /// </summary>
        private void RemoveRow_Click(object sender, System.EventArgs e)
        {
            bool checkyes = false;
            this.RowCount = this.RowCount > 0 ? this.RowCount : 1;
            if (RowIndex >= 0 && RowIndex < _sheet.RowCount)
            {
                bool last = RowIndex == _sheet.RowCount - 1 || RowIndex + RowCount == _sheet.RowCount;
                if (this.RowCount > 1)
                {
                    checkyes = MessageBox.Show(string.Format("Do you want to Remove the Row({0})-Row({1})", RowIndex, RowIndex + RowCount - 1), "Remove Rows", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
                }
                else
                {
                    checkyes = MessageBox.Show(string.Format("Do you want to Remove the Row({0})", RowIndex), "Remove Row", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
                }

                if (checkyes)
                {
                    Util.UpdateSpread(webBasedDesigner1.Root, new object[]{UpdateFlag.OnlyPostData});
                    _sheet.Rows.Remove(RowIndex, this.RowCount);
                    _sheet.SelectionModel.ClearSelection();

                    // -1 is replaced by 0 so AddSelection gets a real column index.
                    int col = ColIndex == -1 ? 0 : ColIndex;
                    if (last && _sheet.RowCount > 0)
                    {
                        _sheet.SelectionModel.AddSelection(_sheet.RowCount - 1, col, 1, 1);
                    }
                    else
                    {
                        // Otherwise the row that now sits at RowIndex is selected.
                        _sheet.SelectionModel.AddSelection(RowIndex, col, 1, 1);
                    }

                    CheckRemoveState();
                    Util.UpdateSpread(webBasedDesigner1.Root, new object[] { UpdateFlag.DisablePostData});
                }
            }
        }

        private void AddColumn_Click(object sender, System.EventArgs e)
        {
            using (Editor.MiniForm mf = new Editor.MiniForm())
            {
                mf.Title = "Add Columns";
                mf.Prompt = "Add ColCount:";
                if (DialogResult.OK == mf.ShowDialog())
                {
                    int count = mf.Value;
                    if (count > 0)
                    {
                        Util.UpdateSpread(webBasedDesigner1.Root, new object[] { UpdateFlag.OnlyPostData});
                        _sheet.Columns.Add(_sheet.ColumnCount, count);
                        CheckRemoveState();
                        Util.UpdateSpread(webBasedDesigner1.Root, UpdateFlag.DisablePostData);
                    }
                }
            }
        }

        private void InsertColumn_Click(object sender, System.EventArgs e)
        {
            if (ColIndex >= 0 && ColIndex < _sheet.ColumnCount)
            {
                using (Editor.MiniForm mf = new Editor.MiniForm())
                {
                    mf.Title = "Insert Columns";
                    mf.Prompt = "Insert ColCount:";
                    if (DialogResult.OK == mf.ShowDialog())
                    {
                        int count = mf.Value;
                        if (count > 0)
                        {
                            Util.UpdateSpread(webBasedDesigner1.Root, new object[]{UpdateFlag.OnlyPostData});
                            _sheet.Columns.Add(ColIndex, count);
                            CheckRemoveState();
                            Util.UpdateSpread(webBasedDesigner1.Root, new object[]{UpdateFlag.DisablePostData});
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors RemoveRow_Click for columns: the count is raised to at least 1, the user
        /// confirms, and the selection moves to the last column or stays at ColIndex.
        /// </summary>
        private void RemoveColumn_Click(object sender, System.EventArgs e)
        {
            bool checkyes = false;
            this.ColCount = this.ColCount > 0 ? this.ColCount : 1;
            if (ColIndex >= 0 && ColIndex < _sheet.ColumnCount)
            {
                bool last = ColIndex == _sheet.ColumnCount - 1 || ColIndex + ColCount == _sheet.ColumnCount;

                if (this.ColCount > 1)
                {
                    checkyes = MessageBox.Show(string.Format("Do you want to Remove the Column({0})-Column({1})", ColIndex, ColIndex + ColCount - 1), "Remove Columns", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
                }
                else
                {
                    checkyes = MessageBox.Show(string.Format("Do you want to Remove the Column({0})", ColIndex), "Remove Column", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
                }

                if (checkyes)
                {
                    Util.UpdateSpread(webBasedDesigner1.Root, new object[] { UpdateFlag.OnlyPostData});
                    _sheet.Columns.Remove(ColIndex, this.ColCount);
                    _sheet.SelectionModel.ClearSelection();

                    int row = RowIndex == -1 ? 0 : RowIndex;
                    if (last && _sheet.ColumnCount > 0)
                    {
                        _sheet.SelectionModel.AddSelection(row, _sheet.ColumnCount - 1, 1, 1);
                    }
                    else
                    {
                        _sheet.SelectionModel.AddSelection(row, ColIndex, 1, 1);
                    }

                    CheckRemoveState();
                    Util.UpdateSpread(webBasedDesigner1.Root, new object[] { UpdateFlag.DisablePostData});
                }
            }
        }

        /// <summary>
        /// Row insert and remove are enabled when the sheet has rows and IsDataBinding is false;
        /// column insert and remove when it has columns and IsRowTemplateMode is false.
        /// </summary>
        private void CheckRemoveState()
        {
            if (_sheet.RowCount > 0 && !IsDataBinding)
            {
                removeRowButton.Enabled = true;
                insertRowButton.Enabled = true;
            }
            else
            {
                removeRowButton.Enabled = false;
                insertRowButton.Enabled = false;
                addRowButton.Enabled = !IsDataBinding;
            }

            if (_sheet.ColumnCount > 0 && !IsRowTemplateMode)
            {
                removeColumnButton.Enabled = true;
                insertColumnButton.Enabled = true;
            }
            else
            {
                removeColumnButton.Enabled = false;
                insertColumnButton.Enabled = false;
                addColumnButton.Enabled = !IsRowTemplateMode;
            }
        }
        /// <summary>
        /// Applied after CheckRemoveState, so it can only disable buttons, never enable them.
        /// </summary>
        private void CheckRemoveState2 (string rgtype)
        {
            if (rgtype == "Row")
            {
                removeColumnButton.Enabled = false;
                insertColumnButton.Enabled = false;
            }
            else if (rgtype == "Column")
            {
                removeRowButton.Enabled = false;
                insertRowButton.Enabled = false;
            }
        }
        /// <summary>
        /// Attaches the sheet to its owner for the push, then back to the preview. On the Node path
        /// the main tree is refreshed; otherwise change events are raised for the sheet and its
        /// spread, and the host's SpreadDesigner is refreshed.
        /// </summary>
        private void UpdateMain()
        {
            _sheet.RalraNo = _mainSpread; 
            if (_mainRoot != null)
            {
                Util.UpdateSpread(_mainRoot, UpdateFlag.DisablePostData);
            }
            else if (_ccs != null)
            {
                _ccs.OnComponentChanged(_sheet, null, null, null);
                _ccs.OnComponentChanged(_sheet.RalraNo, null, null, null);

                if (_sheet.RalraNo.Site != null)
                {
                    IDesignerHost dh = _sheet.RalraNo.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
                    if (dh != null)
                    {
                        FarPoint.Web.Spread.Design.SpreadDesigner od = dh.GetDesigner(_sheet.RalraNo) as FarPoint.Web.Spread.Design.SpreadDesigner;
                        if (od != null)
                        {
                            od.Refresh();
                        }
                    }
                }
            }
            _sheet.RalraNo = _spread;
        }

        /// <summary>
        /// Grid and client values reach the preview first, then the saved settings are restored
        /// before UpdateMain pushes them; btnOk's DialogResult OK closes the form without the
        /// Cancel branch in FormClosing.
        /// </summary>
        private void btnOk_Click(object sender, System.EventArgs e)
        {
            SheetUpdate();

            RestoreProperty();

            if (_mainRoot == null)
            {
                PropertyFilter.Unload();
            }

            UpdateMain();

            // Leaves the sheet attached to its owning spread after the dialog closes.
            _sheet.RalraNo = _mainSpread;
        }

        /// <summary>
        /// Pushes like OK but keeps the dialog open: the filter is reloaded, a new backup is taken
        /// from the restored settings, the overrides are applied again, and the preview is
        /// refreshed.
        /// </summary>
        private void btnapp_Click(object sender, System.EventArgs e)
        {
            Util.UpdateSpread(webBasedDesigner1.Root, new object[]{UpdateFlag.OnlyPostData});

            RestoreProperty();

            if (_mainRoot == null)
            {
                PropertyFilter.Unload();
            }

            UpdateMain();

            if (_mainRoot == null)
            {
                PropertyFilter.Load();
            }
            _backup = Util.CreateBackup(_sheet);
            SetProperty();

            Util.UpdateSpread(webBasedDesigner1.Root, new object[]{UpdateFlag.DisablePostData});
        }

        /// <summary>
        /// Minimised, Panel2 shrinks to Panel2MinSize; otherwise it returns to the remembered
        /// width, e.g. 544 - 4 - 207 = 333 with the starting sizes and the default splitter width.
        /// </summary>
        private void minablePanel1_MinimumChanged(object sender, EventArgs e)
        {
            if (minablePanel1.Minimum)
            {
                splitContainer1.SplitterDistance = splitContainer1.Width - splitContainer1.SplitterWidth - splitContainer1.Panel2MinSize;
            }
            else
            {
                splitContainer1.SplitterDistance = splitContainer1.Width - splitContainer1.SplitterWidth - _propertyGridWidth;
            }
        }

        /// <summary>
        /// The width is recorded only above MinSize, so a minimised width never replaces the
        /// restore width; when the grid panel got narrower, the client spread is asked to run
        /// "sizeSpread".
        /// </summary>
        private void splitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            bool smaller = _propertyGridWidth > splitContainer1.Panel2.Width;
            if (splitContainer1.Panel2.Width > minablePanel1.MinSize)
            {
                _propertyGridWidth = splitContainer1.Panel2.Width;
            }

            if (smaller)
            {
                Util.GetClientSpread(webBasedDesigner1.Root).InvokeMember("sizeSpread");
            }
        }

        /// <summary>
        /// A modal dialog closed by Cancel, Esc or the close box has DialogResult Cancel; the
        /// snapshot and settings are then restored and pushed before the sheet goes back to its
        /// owner.
        /// </summary>
        private void MiniDesigner_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.Cancel && _sheet != null)
            {
                Util.RestoreBackup(_sheet, _backup);
                RestoreProperty();
                UpdateMain();
                _sheet.RalraNo = _mainSpread;
            }
            if (_mainRoot == null)
            {
                PropertyFilter.Unload();
            }
        }

        /// <summary>
        /// The web server is stopped here only on the design-time path.
        /// </summary>
        protected override void Dispose(bool disposing)
		{			
			if( disposing)
			{
                if (components != null)
                {
                    components.Dispose();
				}
				if (_mainRoot == null)
				{
					webBasedDesigner1.Server.Stop();
				}
			}

			base.Dispose(disposing);
		}
	}
}
