/*
 * Supplies design-time behavior for a SheetView in the Windows Forms designer. Initialize
 * subscribes to the host's component-change service. The Verbs property builds context-menu
 * commands that open editors for cells, sheet skins and charts, and each edit is wrapped in a
 * designer transaction and in RaiseComponentChanging/RaiseComponentChanged pairs so the host
 * records it. The sheet's charts are reported as associated components outside drags and are
 * destroyed with the sheet when the designer is disposed. After the sheet is renamed, the user may
 * be asked whether to rename the charts' sites to match, and that work waits until any surrounding
 * transaction closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.DesignTime;

namespace FarPoint.Win.Spread.Design
{
    /// <summary>
    /// One instance serves one SheetView; Component is cast to SheetView throughout.
    /// </summary>
    internal class SheetViewDesigner : ComponentDesigner
    {
        /// <summary>
        /// Kept so Dispose can detach the same two handlers that Initialize attached.
        /// </summary>
        private IComponentChangeService changeNotificationService;
        #region AssociatedComponents
        /// <summary>
        /// Set to true by OnApplied and read by OnEditCells, so the cells transaction is committed
        /// even if the dialog is later cancelled after an Apply.
        /// </summary>
        bool applied = false;
        /// <summary>
        /// Walks the current call stack by method name: if any frame's method is named DoBeginDrag,
        /// the base result is returned, so a drag does not carry the charts along; otherwise the
        /// sheet's Charts collection is reported.
        /// </summary>
        public override ICollection AssociatedComponents
        {
            get
            {
                System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace();
                for (int i = 0; i < stackTrace.FrameCount; i++)
                {
                    System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(i);
                    System.Reflection.MethodBase methodBase = stackFrame.GetMethod();
                    if (methodBase.Name.Equals("DoBeginDrag"))
                    {
                        return base.AssociatedComponents;
                    }
                }
                return ((SheetView)Component).Charts;
            }
        }

        #endregion
        /// <summary>
        /// If the host or the change service is missing, no handlers are attached, so neither chart
        /// renaming nor DataSource clearing happens.
        /// </summary>
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
            if (host != null)
            {
                this.changeNotificationService = (IComponentChangeService)host.GetService(typeof(IComponentChangeService));
                if (this.changeNotificationService != null)
                {
                    this.changeNotificationService.ComponentRemoved += new ComponentEventHandler(OnComponentRemoved);
                    this.changeNotificationService.ComponentRename += new ComponentRenameEventHandler(OnComponentRenamed);
                }
            }
        }

        /// <summary>
        /// Reacts only to renames of this designer's own sheet.
        /// </summary>
        private void OnComponentRenamed(object sender, ComponentRenameEventArgs e)
        {
            if (e.Component == Component)
            {
                IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
                // Inside a transaction the work is deferred until it closes, unless the
                // transaction is "RenameSheetViews", in which case nothing is done; outside any
                // transaction the handler runs at once with a null sender.
                if (host != null && host.InTransaction)
                {
                    if (host.TransactionDescription != "RenameSheetViews")
                    {
                        host.TransactionClosed += new DesignerTransactionCloseEventHandler(host_TransactionClosed);
                    }
                }
                else
                {
                    host_TransactionClosed(null, null);
                }
            }
        }

        /// <summary>
        /// Runs either from a closing transaction or directly with null arguments; in the direct
        /// case host is null, so no handler is removed, no transaction is created and the
        /// "edit_ChartCollection" check is skipped.
        /// </summary>
        private void host_TransactionClosed(object sender, DesignerTransactionCloseEventArgs e)
        {
            IDesignerHost host = sender as IDesignerHost;
            if (host != null)
            {
                // Detaching here makes the deferred rename run once per attached rename.
                host.TransactionClosed -= new DesignerTransactionCloseEventHandler(host_TransactionClosed);
            }

            SheetView sheetView = (SheetView)Component;
            // Without charts there is nothing to rename and no prompt is shown.
            if (sheetView == null || sheetView.Charts.Count == 0) return;
            UndoEngine undoEngine = (UndoEngine)GetService(typeof(UndoEngine));
            // Skipped while undo is running, so undoing a rename does not prompt again.
            if (undoEngine != null && undoEngine.UndoInProgress)
            {
                return;
            }
            // The question text mentions context menus only when at least one chart uses a
            // SpreadChartContextMenuStrip.
            bool needContextMenuReponse = false;
            foreach (SpreadChart chart in sheetView.Charts)
            {
                if (chart.ContextMenuStrip is SpreadChartContextMenuStrip)
                {
                    needContextMenuReponse = true;
                    break;
                }
            }
            string question = needContextMenuReponse ? FarPoint.Win.Spread.DesignTime.Description.SheetViewDesigner_QueryRenameChartsContextMenuStrips : FarPoint.Win.Spread.DesignTime.Description.SheetViewDesigner_QueryRenameCharts;
            string title = FarPoint.Win.Spread.DesignTime.Description.SheetViewDesigner_RenameCharts;
            // No prompt appears when the closing transaction is "edit_ChartCollection"; otherwise
            // charts are renamed only on a Yes answer.
            if ((host == null || host.TransactionDescription != "edit_ChartCollection") && DialogResult.Yes == MessageBox.Show(null, question, title, MessageBoxButtons.YesNo))
            {
                INameCreationService nameCreation = (INameCreationService)GetService(typeof(INameCreationService));
                // New site names are the sheet's site name, an underscore and the chart's Name;
                // for a sheet sited as "sheet1" and a chart named "Chart1" this gives
                // "sheet1_Chart1".
                string chartSiteNamePrefix = sheetView.Site.Name + "_";
                // Groups all chart renames into one transaction when a host exists, so they form
                // one unit.
                DesignerTransaction transaction = null;
                if (host != null)
                {
                    transaction = host.CreateTransaction("RenameSpreadCharts");
                }
                foreach (SpreadChart chart in sheetView.Charts)
                {
                    // Charts without a site have no designer name to change and are skipped.
                    if (chart.Site != null)
                    {
                        // The old site name is captured before renaming so the linked context menu
                        // can be renamed from it.
                        string oldSite = chart.Site.Name;
                        string site = chartSiteNamePrefix + chart.Name;
                        // If the composed name is rejected by the name service, a generated name
                        // for a SpreadChart in the sheet's container is used instead.
                        if (nameCreation != null && !nameCreation.IsValidName(site))
                        {
                            site = nameCreation.CreateName(sheetView.Site.Container, typeof(SpreadChart));
                        }
                        chart.Site.Name = site;
                        chart.DesignName = site;
                        // the name of the context menu that is linked with the chart changes too.
                        if (SpreadChartDesigner.CanChangeContextMenuName(chart, (UndoEngine)GetService(typeof(UndoEngine))))
                        {
                            SpreadChartDesigner.ChangeContextMenuName(chart, oldSite, nameCreation);
                        }
                    }
                }
                if (transaction != null)
                {
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Any removed component is compared with the sheet's DataSource, and a match clears it so
        /// the sheet no longer refers to the deleted component.
        /// </summary>
        private void OnComponentRemoved(object sender, ComponentEventArgs e)
        {
            SheetView sheetView = (SheetView)this.Component;
            if (e.Component == sheetView.DataSource)
                sheetView.DataSource = null;
        }

        /// <summary>
        /// On disposal the sheet's charts are destroyed through the host, then the change handlers
        /// are detached before the base designer is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            SheetView sheetView = (SheetView)this.Component;
            if (disposing)
            {
                IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
                if (host != null && sheetView.Charts.Count > 0)
                {
                    // Charts are copied to an array first because destroying a chart can change
                    // the Charts collection during enumeration.
                    SpreadChart[] charts = new SpreadChart[sheetView.Charts.Count];
                    for (int i = 0, l = sheetView.Charts.Count; i < l; i++)
                    {
                        charts[i] = sheetView.Charts[i];
                    }
                    // IgnoreRemoveChartFromSheetView is held true while the charts are destroyed
                    // and then restored to its prior value.
                    bool ignore = sheetView.IgnoreRemoveChartFromSheetView;
                    sheetView.IgnoreRemoveChartFromSheetView = true;
                    foreach (SpreadChart chart in charts)
                    {
                        host.DestroyComponent(chart);
                    }
                    sheetView.IgnoreRemoveChartFromSheetView = ignore;
                }
            }
            if (disposing&&changeNotificationService!=null)
            {
                changeNotificationService.ComponentRemoved -= new ComponentEventHandler(OnComponentRemoved);
                changeNotificationService.ComponentRename -= new ComponentRenameEventHandler(OnComponentRenamed);
            }
            GC.SuppressFinalize(this);
            base.Dispose(disposing);
        }

        #region context menu
        /// <summary>
        /// Returns the verbs supported by this designer.
        /// </summary>
        public override DesignerVerbCollection Verbs
        {
            // A new verb collection is built on every read. Defaults give a non-inherited sheet
            // without RalraNo four verbs (Cells, Reset, Skins, Chart), while an inherited sheet
            // gets only Skins and Chart.
            get
            {
                DesignerVerbCollection verbs = new DesignerVerbCollection();
                bool cellsEditor = true;
                bool designChart = true;
                bool doSheetSkins = false;
                // Inherited components get neither the cells editor nor the reset verb.
                bool isManaged = global::DesignTimeHelper.IsInherited(Component);
                if (Component is SheetView sheet)
                {
                    RalraNo ralraNo = sheet.RalraNo;
                    if (null != ralraNo)
                    {
                        // When the sheet has a RalraNo whose LegacyBehaviors lacks the Style flag,
                        // the cells and chart verbs are hidden.
                        if ((ralraNo.LegacyBehaviors & LegacyBehaviors.Style) == 0)
                        {
                            cellsEditor = false;
                            designChart = false;
                            // The skins verb is hidden only when the workbook sheet with this
                            // sheet's name has type Excel4IntlMacroSheet.
                            doSheetSkins = (ralraNo.AsWorkbook().Sheets[sheet.SheetName].Type == GrapeCity.Spreadsheet.WorksheetType.Excel4IntlMacroSheet);
                        }
                    }
                }
                #region Cells
                if (!isManaged)
                {
                    if (cellsEditor)
                    {
                        string s1 = FarPoint.Win.Spread.DesignTime.Description.SheetViewDesigner_CellsEditor;
                        verbs.Add(new DesignerVerb(s1, new EventHandler(OnEditCells)));
                    }
                    string s2 = FarPoint.Win.Spread.DesignTime.Description.SheetViewDesigner_Reset;
                    verbs.Add(new DesignerVerb(s2, new EventHandler(OnResetSheet)));
                }
                #endregion
                // The skin editor verb is added only when doSheetSkins is false.
                if (!doSheetSkins)
                {
                    string s5 = FarPoint.Win.Spread.DesignTime.Description.SheetViewDesigner_SheetSkinEditor;
                    verbs.Add(new DesignerVerb(s5, new EventHandler(OnSheetSkins)));
                }
                if (designChart)
                {
                    string s4 = FarPoint.Win.Spread.DesignTime.Description.SheetViewDesigner_EditChart;
                    verbs.Add(new DesignerVerb(s4, new EventHandler(OnCharts)));
                }
                return verbs;
            }
        }

        /// <summary>
        /// Opens the chart collection editor, then makes the sheet's DrawingContainer agree with
        /// whatever chart list the dialog leaves behind.
        /// </summary>
        private void OnCharts(object sender, EventArgs e)
        {
            if (Component == null || !(Component is SheetView))
                return;
            IUIService uisvc = (IUIService)GetService(typeof(IUIService));
            if (uisvc == null)
                return;
            SheetView sheetView = (SheetView)Component;
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
            DesignerTransaction transaction = null;
            DialogResult dr = DialogResult.Cancel;
            // The editor form is built before the transaction is opened.
            Form form = new SpreadChartCollectionEditor(typeof(SpreadChartCollection)).GetEditorForm(sheetView, host);
            if (host != null)
            {
                transaction = host.CreateTransaction("EditCharts");
            }

            // Snapshot of the charts before editing, used afterwards to find charts the dialog
            // removed.
            List<SpreadChart> listChart = new List<SpreadChart>();
            listChart.AddRange(System.Linq.Enumerable.Cast<SpreadChart>(sheetView.Charts));
            try
            {
                // InternalChange is held true while the dialog is shown and then restored to its
                // earlier value.
                bool orginInternalChange = sheetView.Charts.InternalChange;
                sheetView.Charts.InternalChange = true;
                dr = uisvc.ShowDialog(form);
                sheetView.Charts.InternalChange = orginInternalChange;
            }
            finally
            {
                // Charts present before the dialog but absent afterwards are taken out of the
                // DrawingContainer and disposed.
                List<SpreadChart> destinationChart = new List<SpreadChart>();
                destinationChart.AddRange(System.Linq.Enumerable.Cast<SpreadChart>(sheetView.Charts));
                foreach (SpreadChart chart in listChart)
                {
                    if (!destinationChart.Contains(chart))
                    {
                        sheetView.DrawingContainer.ContainedObjects.Remove(chart);
                        chart.Dispose();
                    }
                }
                // Charts added in the dialog are put into the DrawingContainer between change
                // notifications so the host sees the sheet as modified.
                base.RaiseComponentChanging(null);
                foreach (SpreadChart destinationChat in destinationChart)
                {
                    if (!sheetView.DrawingContainer.ContainedObjects.Contains(destinationChat))
                    {
                        sheetView.DrawingContainer.ContainedObjects.Add(destinationChat);
                    }
                }
                base.RaiseComponentChanged(null, null, null);
                if (transaction != null)
                {
                    // OK commits the edit; any other result cancels the transaction.
                    if (dr == DialogResult.OK)
                    {
                        transaction.Commit();
                    }
                    else
                    {
                        transaction.Cancel();
                    }
                }
                // Each view showing this sheet is invalidated so chart changes are repainted.
                foreach (SpreadView spreadView in sheetView.ContainingViews)
                {
                    spreadView.Invalidate();
                }

            }
        }

        /// <summary>
        /// Method is called when the user clicks the Cells Editor verb on the context menu.
        /// </summary>
        /// <param name="sender">The designer sheet.</param>
        /// <param name="e">Event arguments.</param>
        private void OnEditCells(object sender, EventArgs e)
        {
            // Shows the cells editor; every Apply in the dialog raises change notifications, and
            // the final result decides whether the transaction is kept.
            SheetView sheetView = (SheetView)Component;
            IUIService uisvc = (IUIService)GetService(typeof(IUIService));
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
            DesignerTransaction xact = null;
            DialogResult dr = DialogResult.Cancel;

            // Returns before any transaction is created, so nothing is left open.
            if (sheetView == null || uisvc == null) return;

            CellsEditorForm dlg;
            try
            {
                dlg = new CellsEditorForm(sheetView);
            }
#pragma warning disable CS0168 // The variable 'ex' is declared but never used
            catch (Exception ex)
#pragma warning restore CS0168 // The variable 'ex' is declared but never used
            {
                throw;
            }
            // Handlers are attached before showing the dialog and detached in the finally block,
            // so this designer is notified for Applies made while the dialog is open.
            dlg.Applying += new System.EventHandler(this.OnApplying);
            dlg.Applied += new System.EventHandler(this.OnApplied);
            if (host != null)
            {
                // The transaction name includes the sheet's site name, for example
                // "EditCells_sheet1".
                xact = host.CreateTransaction("EditCells_" + sheetView.Site.Name);
            }
            try
            {
                dr = uisvc.ShowDialog(dlg);
            }
#pragma warning disable CS0168 // The variable 'ex' is declared but never used
            catch (Exception ex)
#pragma warning restore CS0168 // The variable 'ex' is declared but never used
            {
                throw;
            }
            finally
            {
                if (xact != null)
                {
                    // The transaction is cancelled only if the dialog was cancelled and no Apply
                    // has happened; otherwise it is committed so applied changes are kept.
                    if (dr.Equals(DialogResult.Cancel) && !applied)
                    {
                        xact.Cancel();
                    }
                    else
                    {
                        xact.Commit();
                    }
                }
                dlg.Applying -= new System.EventHandler(this.OnApplying);
                dlg.Applied -= new System.EventHandler(this.OnApplied);
            }
        }

        /// <summary>
        /// Opens the change notification that OnApplied closes.
        /// </summary>
        private void OnApplying(object sender, EventArgs e)
        {
            RaiseComponentChanging(null);
        }

        /// <summary>
        /// Records that an Apply happened before closing the change notification.
        /// </summary>
        private void OnApplied(object sender, EventArgs e)
        {
            applied = true;
            RaiseComponentChanged(null, null, null);
        }

        /// <summary>
        /// Asks for confirmation with the site name as title; only a No answer stops the reset, and
        /// any other result continues.
        /// </summary>
        internal void OnResetSheet(object sender, EventArgs e)
        {
            string result = FarPoint.Win.Spread.DesignTime.Description.SpreadDesigner_QueryReset;
            DialogResult dr = MessageBox.Show(result, Component.Site.Name, MessageBoxButtons.YesNo);
            if (dr == DialogResult.No) return;
            SheetView sheetView = (SheetView)this.Component;
            RaiseComponentChanging(null);
            // Rename is set before Reset, inside the change notification pair.
            sheetView.Rename = true;
            sheetView.Reset();
            RaiseComponentChanged(null, null, null);
        }

        /// <summary>
        /// Loads a file into the sheet chosen by extension, compared case-insensitively: .xls and
        /// .xlsx go through a sheet-picker dialog, .txt is loaded as tab-delimited text, and other
        /// extensions do nothing.
        /// </summary>
        private void OnOpenFile(object sender, EventArgs e)
        {
            SheetView sheetView = (SheetView)Component;
            OpenFileDialog openFileDlg = new OpenFileDialog();
            openFileDlg.Title = "Open File...";
            openFileDlg.Filter = "All files (*.*)|*.*|Excel 97-2003 files(*.xls)|*.xls|Excel 2007 files(*.xlsx)|*.xlsx|Text Files (*.txt)|*.txt";
            openFileDlg.FilterIndex = 0;
            openFileDlg.Multiselect = false;
            openFileDlg.CheckFileExists = true;
            openFileDlg.CheckPathExists = true;

            DialogResult result = openFileDlg.ShowDialog();
            if (result == DialogResult.OK)
            {
                if (openFileDlg.FileName.ToLower(System.Globalization.CultureInfo.InvariantCulture).EndsWith(".xlsx") || openFileDlg.FileName.ToLower(System.Globalization.CultureInfo.InvariantCulture).EndsWith(".xls"))
                {
                    SheetView sheet = Component as SheetView;
                    string[] sheetNames = sheet != null ? sheet.GetExcelSheetNames(openFileDlg.FileName, null) : null;
                    ArrayList list = new ArrayList(sheetNames);
                    // When the workbook lists no sheets, nothing is loaded.
                    if (list.Count > 0)
                    {
                        OpenExcelSheets dlg = new OpenExcelSheets(list);
                        // sheetName stays null unless the picker's OK button was clicked.
                        if (dlg.ShowDialog() == DialogResult.OK && dlg.sheetName != null)
                        {
                            RaiseComponentChanging(null);
                            sheetView.OpenExcel(openFileDlg.FileName, dlg.sheetName, null);
                            RaiseComponentChanged(null, null, null);
                        }
                    }
                }
                else if (openFileDlg.FileName.ToLower(System.Globalization.CultureInfo.InvariantCulture).EndsWith(".txt"))
                {
                    RaiseComponentChanging(null);
                    // Text is read with a tab delimiter, footer included and custom headers for
                    // both rows and columns.
                    sheetView.LoadTextFile(openFileDlg.FileName, TextFileFlags.IncludeFooter, IncludeHeaders.BothCustomOnly, null, "\t", null);
                    RaiseComponentChanged(null, null, null);
                }
            }
        }

        /// <summary>
        /// Writes the sheet as tab-delimited text with the same flags used for loading; no change
        /// notification is raised because the sheet is only read.
        /// </summary>
        private void OnSaveFile(object sender, EventArgs e)
        {
            SheetView sheetView = (SheetView)Component;
            SaveFileDialog saveFileDlg = new SaveFileDialog();
            saveFileDlg.DefaultExt = "txt";
            saveFileDlg.Title = "Save File...";
            saveFileDlg.Filter = "Text File (*.txt)|*.txt";
            saveFileDlg.FilterIndex = 0;
            saveFileDlg.CheckFileExists = false;
            saveFileDlg.CheckPathExists = true;

            DialogResult result = saveFileDlg.ShowDialog();
            if (result == DialogResult.OK)
            {
                sheetView.SaveTextFile(saveFileDlg.FileName, TextFileFlags.IncludeFooter, IncludeHeaders.BothCustomOnly, null, "\t", null);
            }
        }

        /// <summary>
        /// Shows the skins form through the site's IUIService when one exists, otherwise as a plain
        /// modal dialog.
        /// </summary>
        private void OnSheetSkins(object sender, EventArgs e)
        {
            SheetSkinsForm form =
                new SheetSkinsForm((SheetView)this.Component);
            form.Site = Component.Site;
            DialogResult result;
            IUIService srv = null;
            if (Component.Site != null)
                srv = (IUIService)Component.Site.GetService(typeof(IUIService));

            if (srv != null)
                result = srv.ShowDialog(form);
            else
                result = form.ShowDialog();

            // The sheet is marked changed only when the form returns OK.
            if (result == DialogResult.OK)
                base.RaiseComponentChanged(null, null, null);

        }
        #endregion

        /// <summary>
        /// Empty override, so the base defaults routine does nothing here; setup happens in
        /// InitializeNewComponent.
        /// </summary>
        [Obsolete("This method has been deprecated. Use InitializeNewComponent instead.  http://go.microsoft.com/fwlink/?linkid=14202")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void OnSetComponentDefaults()
        {
        }

        /// <summary>
        /// Set the initial variables in the Spread Sheet component.
        /// </summary>
        /// <param name="defaultValues">The Wrapper for the default values.</param>
        public override void InitializeNewComponent(System.Collections.IDictionary defaultValues)
        {
            // Rename is set on the new sheet before the base initialization runs.
            SheetView sheetView = (SheetView)Component;
            sheetView.Rename = true;

            base.InitializeNewComponent(defaultValues);
        }

        /// <summary>
        /// Lets other design-time code mark the sheet as changed without a preceding changing
        /// notification.
        /// </summary>
        internal void SetDirty()
        {
            RaiseComponentChanged(null, null, null);
        }

        /// <summary>
        /// Lets other design-time code open a change notification; any exception is rethrown
        /// unchanged.
        /// </summary>
        internal void DoRaiseComponentChanging()
        {
            try
            {
                RaiseComponentChanging(null);
            }
#pragma warning disable CS0168 // The variable 'ex' is declared but never used
            catch (Exception ex)
#pragma warning restore CS0168 // The variable 'ex' is declared but never used
            {
                throw;
            }
        }

        /// <summary>
        /// Pairs with DoRaiseComponentChanging to close the change notification.
        /// </summary>
        internal void DoRaiseComponentChanged()
        {
            RaiseComponentChanged(null, null, null);
        }

        #region Inner Class
        /// <summary>
        /// Modal sheet picker used by OnOpenFile: a list box of sheet names and an OK button that
        /// records the selected name.
        /// </summary>
        internal class OpenExcelSheets : System.Windows.Forms.Form
        {
            private System.ComponentModel.Container components = null;
            private System.Windows.Forms.ListBox listBox1;
            private System.Windows.Forms.Button okBtn;
            public string sheetName;

            /// <summary>
            /// Each entry is added as its string form, in the order given.
            /// </summary>
            public OpenExcelSheets(System.Collections.ArrayList sheetNames)
            {
                InitializeComponent();
                for (int i = 0; i < sheetNames.Count; i++)
                {
                    listBox1.Items.Add(sheetNames[i].ToString());
                }
                // Null until OK is clicked, so closing the form any other way leaves no sheet
                // chosen.
                sheetName = null;
            }

            /// <summary>
            /// Clean up any resources being used.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                // Only the components container is disposed here; the child controls are disposed
                // by the base Form.
                if (disposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                base.Dispose(disposing);
            }

            /// <summary>
            /// Takes the list box's current text as the chosen name and closes the form with OK.
            /// </summary>
            private void okBtn_Click(object sender, System.EventArgs e)
            {
                sheetName = this.listBox1.Text;
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }

            #region InitializeComponent
            /// <summary>
            /// Required method for Designer support - do not modify
            /// the contents of this method with the code editor.
            /// </summary>
            private void InitializeComponent()
            {
                this.listBox1 = new System.Windows.Forms.ListBox();
                this.okBtn = new System.Windows.Forms.Button();
                this.SuspendLayout();
                // 
                // listBox1
                // 
                this.listBox1.Location = new System.Drawing.Point(15, 10);
                this.listBox1.Name = "listBox1";
                this.listBox1.Size = new System.Drawing.Size(170, 100);
                this.listBox1.TabIndex = 1;
                // 
                // okBtn
                // 
                this.okBtn.Location = new System.Drawing.Point(77, 125);
                this.okBtn.Name = "okBtn";
                this.okBtn.Size = new System.Drawing.Size(56, 24);
                this.okBtn.TabIndex = 1;
                this.okBtn.Text = "OK";
                this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
                this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
                // 
                // OpenExcelSheets
                // 
                this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
                this.AcceptButton = this.okBtn;
                this.ClientSize = new System.Drawing.Size(200, 155);
                this.Controls.AddRange(new System.Windows.Forms.Control[] { this.okBtn, this.listBox1 });
                this.Name = "OpenExcelSheets";
                this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                this.Text = "Excel Sheets";
                this.ResumeLayout(false);
            }
            #endregion
        }
        #endregion
    }
}
