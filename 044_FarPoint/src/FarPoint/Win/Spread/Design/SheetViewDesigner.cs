/*
 * Supplies the design-time behaviour of a SheetView component. It builds the designer verbs
 * offered for the sheet and carries out each one by showing a dialog, through the host's
 * IUIService or directly, with RaiseComponentChanging and RaiseComponentChanged around the edit so
 * the designer records and persists the change. Chart edits and cell edits also run inside a
 * designer transaction, which is committed or cancelled according to the dialog result. Initialize
 * subscribes to the host's component change service: removing the sheet's data source clears it,
 * and renaming the sheet can rename its charts, sometimes only once the current transaction
 * closes. Dispose unsubscribes and destroys the sheet's charts, and the applied flag is shared
 * between the cells editor's Applied event and the commit decision in OnEditCells.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using FarPoint.Win.Spread.Chart;
using GrapeCity.Spreadsheet;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FarPoint.Win.Spread.Design;
using Model = FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.Design
{
    using FarPoint.Win.Spread.DesignTime;

    /// <summary>
    /// Designer for SheetView objects
    /// </summary>
    internal class SheetViewDesigner : ComponentDesigner
    {
        /// <summary>
        /// OnCharts
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCharts(object sender, EventArgs e)
        {
            IUIService uiSvc;
            SheetView sheetView;
            IDesignerHost designerHost;
            DesignerTransaction designerTransaction = null;
            DialogResult result = DialogResult.Cancel;
            Form form;
            List<SpreadChart> charts;

            // The command does nothing unless the designer is attached to a SheetView, because the
            // chart editor form is built from one.
            if ((Component == null) || !(Component is SheetView))
                return;

            // Without a UI service there is no way to show the editor, so the command does
            // nothing.
            uiSvc = (IUIService)GetService(typeof(IUIService));
            if (uiSvc == null)
                return;

            sheetView = (SheetView)Component;
            designerHost = (IDesignerHost)GetService(typeof(IDesignerHost));

            // The editor form is built before the transaction opens and receives the host, which
            // may be null.
            SpreadChartCollectionEditor editor = new SpreadChartCollectionEditor(typeof(SpreadChartCollection));
            form = editor.GetEditorForm(sheetView, designerHost);

            // The transaction groups every chart edit into one undoable unit named EditCharts.
            // With no host, the edits happen outside any transaction.
            if (designerHost != null)
                designerTransaction = designerHost.CreateTransaction("EditCharts");

            // This snapshot of the charts before editing is compared with the collection
            // afterwards to find the charts the dialog removed.
            charts = new List<SpreadChart>();
            charts.AddRange(sheetView.Charts);

            try
            {
                // InternalChange is set while the dialog runs and is then put back to the value it
                // had before.
                bool saveValue = sheetView.Charts.InternalChange;
                sheetView.Charts.InternalChange = true;
                result = uiSvc.ShowDialog(form);
                sheetView.Charts.InternalChange = saveValue;
            }
            finally
            {
                // This block runs even when the dialog throws, so the drawing container is brought
                // in line with whatever the chart collection holds at that point.
                List<SpreadChart> newCharts;
                newCharts = new List<SpreadChart>();
                newCharts.AddRange(sheetView.Charts);

                // Example: before the dialog the charts are A and B, afterwards B and C. A is
                // missing from the new list, so it is taken out of the drawing container and
                // disposed; B is left alone.
                foreach (SpreadChart oldChart in charts)
                {
                    if (!newCharts.Contains(oldChart))
                    {
                        sheetView.DrawingContainer.ContainedObjects.Remove(oldChart);
                        oldChart.Dispose();
                    }
                }

                // Changes to the drawing container sit between the change notifications so the
                // designer treats the sheet as modified.
                RaiseComponentChanging(null);
                // In the same example, C is added to the container. B is skipped because Contains
                // already finds it, which keeps the container free of duplicates.
                foreach (SpreadChart newChart in newCharts)
                {
                    if (!sheetView.DrawingContainer.ContainedObjects.Contains(newChart))
                        sheetView.DrawingContainer.ContainedObjects.Add(newChart);
                }
                RaiseComponentChanged(null, null, null);

                // Only OK keeps the edits. Any other result cancels the transaction, which lets
                // the host roll back what was recorded inside it.
                if (designerTransaction != null)
                {
                    if (result == DialogResult.OK)
                        designerTransaction.Commit();
                    else
                        designerTransaction.Cancel();
                }

                //If the form was cancelled, this is necessary
                foreach (SpreadView view in sheetView.ContainingViews)
                    view.Invalidate();
            }
        }

        /// <summary>
        /// Opens the cells editor for the sheet inside a transaction named after the sheet's site,
        /// and commits or cancels it when the form closes.
        /// </summary>
        private void OnEditCells(object sender, EventArgs e)
        {
            CellsEditorForm cellsEditorForm = null;
            SheetView sheetView = (SheetView)Component;
            IUIService uiSvc = (IUIService)GetService(typeof(IUIService));

            IDesignerHost designerHost = (IDesignerHost)GetService(typeof(IDesignerHost));
            DesignerTransaction designerTransaction = null;
            DialogResult result = DialogResult.Cancel;

            // The cast above already throws if Component is a different type, so this check only
            // covers a missing component or a missing UI service.
            if (sheetView == null || uiSvc == null)
                return;

            try
            {
                cellsEditorForm = new CellsEditorForm(sheetView);
            }
            catch (Exception)
            {
                throw;
            }

            // The form reports each apply step through these events: Applying raises
            // ComponentChanging, and Applied sets applied and raises ComponentChanged.
            cellsEditorForm.Applying += new EventHandler(OnApplying);
            cellsEditorForm.Applied += new EventHandler(OnApplied);


            // The transaction name uses sheetView.Site.Name, so whenever a host is present the
            // sheet must be sited.
            if (designerHost != null)
                designerTransaction = designerHost.CreateTransaction("EditCells_" + sheetView.Site.Name);

            try
            {
                result = uiSvc.ShowDialog(cellsEditorForm);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // The edit is cancelled only when the dialog was cancelled and no Apply happened.
                // A cancel that follows an Apply still commits, so the applied changes are kept.
                if (designerTransaction != null)
                    if ((result.Equals(DialogResult.Cancel)) && (!applied))
                    {
                        designerTransaction.Cancel();
                    }
                    else
                    {
                        designerTransaction.Commit();
                    }

                // Removing with a new delegate instance works because delegates compare equal when
                // their target and method match.
                cellsEditorForm.Applying -= new EventHandler(OnApplying);
                cellsEditorForm.Applied -= new EventHandler(OnApplied);
            }

        }

        /// <summary>
        /// OnApplying
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnApplying(object sender, EventArgs e)
        {
            // Raised before the cells editor writes to the sheet, so the designer can capture the
            // prior state for undo.
            RaiseComponentChanging(null);
        }

        /// <summary>
        /// OnApplied
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnApplied(object sender, EventArgs e)
        {
            // Records that at least one apply happened; OnEditCells reads this flag to choose
            // between commit and cancel.
            applied = true;
            RaiseComponentChanged(null, null, null);
        }

        /// <summary>
        /// OnResetSheet
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void OnResetSheet(object sender, System.EventArgs e)
        {
            // The prompt's caption is the sheet's site name. Answering No leaves the sheet
            // untouched.
            string query = Description.SpreadDesigner_QueryReset;
            if (DialogResult.No == MessageBox.Show(query, this.Component.Site.Name, MessageBoxButtons.YesNo))
                return;

            SheetView sheetView = (SheetView)Component;
            // Changing is raised before the reset so the earlier state can be captured. Rename is
            // set first, just as InitializeNewComponent does for a new sheet.
            RaiseComponentChanging(null);
            sheetView.Rename = true;
            sheetView.Reset();

            RaiseComponentChanged(null, null, null);
        }
        /// <summary>
        /// This method provides a handler for the Open File context menu command
        /// and opens a file that contains any delimited text or a valid excel/open office file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOpenFile(object sender, EventArgs e)
        {

            // The casts require the designer's component to be a SheetView; sheetView and obj
            // below refer to the same object.
            SheetView sheetView = (SheetView)this.Component;
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.Title = "Open File...";
            openFileDialog.Filter = "All files (*.*)|*.*|Excel 97-2003 files(*.xls)|*.xls|"
                + "Excel 2007 files(*.xlsx)|*.xlsx|Text Files (*.txt)|*.txt";
            openFileDialog.FilterIndex = 0;
            openFileDialog.Multiselect = false;
            openFileDialog.CheckFileExists = true;
            openFileDialog.CheckPathExists = true;

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // The extension test ignores case by lower-casing with the invariant culture.
                // Book.XLSX and book.xls take the Excel path, data.TXT takes the text path, and
                // any other extension loads nothing.
                if (openFileDialog.FileName.ToLower(
                        System.Globalization.CultureInfo.InvariantCulture).EndsWith(".xlsx")
                    || openFileDialog.FileName.ToLower(
                            System.Globalization.CultureInfo.InvariantCulture).EndsWith(".xls"))
                {
                    SheetView obj = Component as SheetView;
                    // Reads the workbook's sheet names so the user can pick which sheet to load.
                    string[] sheetNamesArray = obj != null ? obj.GetExcelSheetNames(openFileDialog.FileName, null) : null;
                    ArrayList sheetNames = new ArrayList(sheetNamesArray);
                    // If the list is empty, no picker is shown and nothing is loaded.
                    if (sheetNames.Count > 0)
                    {
                        OpenExcelSheets openSheetsForm = new OpenExcelSheets(sheetNames);
                        // OpenExcelSheets sets sheetName only in its OK handler, so the name stays
                        // null unless OK was pressed.
                        if (openSheetsForm.ShowDialog() == DialogResult.OK && openSheetsForm.sheetName != null)
                        {
                            if (openSheetsForm.sheetName != null)
                            {
                                this.RaiseComponentChanging(null);
                                // Loading replaces the sheet's content, so it sits between the
                                // changing and changed notifications.
                                sheetView.OpenExcel(openFileDialog.FileName, openSheetsForm.sheetName, (string)null);
                                this.RaiseComponentChanged(null, null, null);
                            }
                        }
                    }
                }
                else if (openFileDialog.FileName.ToLower(
                            System.Globalization.CultureInfo.InvariantCulture).EndsWith(".txt"))
                {
                    this.RaiseComponentChanging(null);
                    // Text files are read tab-delimited with custom headers and the footer
                    // included. OnSaveFile writes with the same settings, so a file saved there
                    // can be opened here again.
                    sheetView.LoadTextFile(openFileDialog.FileName, TextFileFlags.IncludeFooter, FarPoint.Win.Spread.Model.IncludeHeaders.BothCustomOnly, (string)null, "\t", (string)null);
                    this.RaiseComponentChanged(null, null, null);
                }
            }


        }

        /// <summary>
        /// This method provides a handler for the Save File context menu command
        /// and saves all the content of the SheetView in a delimited text format
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSaveFile(object sender, EventArgs e)
        {
            SheetView sheetView = (SheetView)Component;
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            saveFileDialog.DefaultExt = "txt";
            saveFileDialog.Title = "Save File...";
            saveFileDialog.Filter = "Text File (*.txt)|*.txt";
            saveFileDialog.FilterIndex = 0;
            // CheckFileExists is off so the user can type the name of a new file.
            saveFileDialog.CheckFileExists = false;
            saveFileDialog.CheckPathExists = true;

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Saving only reads the sheet, so no change notifications are raised.
                sheetView.SaveTextFile(saveFileDialog.FileName, TextFileFlags.IncludeFooter, FarPoint.Win.Spread.Model.IncludeHeaders.BothCustomOnly, (string)null, "\t", (string)null);
            }

        }


        private void OnSheetSkins(object sender, EventArgs e)
        {
            // The form is given the sheet's own site before it is shown.
            SheetSkinsForm form = new SheetSkinsForm((SheetView)Component);
            form.Site = this.Component.Site;

            DialogResult result;

            IUIService uiService = null;
            // The UI service comes from the component's site. If there is no site or no service,
            // the form is shown as a plain modal dialog.
            if (Component.Site != null)
                uiService = (IUIService)Component.Site.GetService(typeof(IUIService));
            if (uiService != null)
            {
                result = uiService.ShowDialog(form);
            }
            else
            {
                result = form.ShowDialog();
            }

            // Only an OK result marks the sheet as changed, so that the designer persists the
            // chosen skin.
            if (DialogResult.OK == result)
            {
                this.RaiseComponentChanged(null, null, null);
            }
        }

        /// <summary>
        /// Initializes the SheetView object with the designer's default values
        /// </summary>
        [Obsolete("This method has been deprecated. Use InitializeNewComponent instead.  http://go.microsoft.com/fwlink/?linkid=14202", false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void OnSetComponentDefaults()
        {
        }

        /// <summary>
        /// Initializes the SheetView object with the designer's default values
        /// </summary>
        public override void InitializeNewComponent(System.Collections.IDictionary defaultValues)// Subclasses should override this method to perform custom initialization of newly-created components
        {
            ((SheetView)this.Component).Rename = true;
            // Rename is set before the base initialization applies any default values.
            base.InitializeNewComponent(defaultValues);
        }

        /// <summary>
        /// Sets the dirty bit to enable persistence for clipboard actions
        /// </summary>
        internal void SetDirty()
        {
            // No member is named, so the whole component is reported as modified.
            RaiseComponentChanged(null, null, null);
        }
        /// <summary>
        /// Gives other types in the assembly access to the protected RaiseComponentChanging; it is
        /// meant to be paired with DoRaiseComponentChanged around an edit.
        /// </summary>
        internal void DoRaiseComponentChanging()
        {
            try
            {
                RaiseComponentChanging(null);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Internal counterpart of RaiseComponentChanged, used to close an edit started with
        /// DoRaiseComponentChanging.
        /// </summary>
        internal void DoRaiseComponentChanged()
        {
            RaiseComponentChanged(null, null, null);
        }
        #region IDesignerVerb

        /// <summary>
        /// Small modal picker listing Excel sheet names. sheetName holds the chosen entry after OK
        /// and is null if the dialog closed any other way.
        /// </summary>
        internal class OpenExcelSheets : System.Windows.Forms.Form
        {
            private System.ComponentModel.Container components = null;
            private System.Windows.Forms.ListBox listBox1;
            private System.Windows.Forms.Button okBtn;
            /// <summary>
            /// Public field that OnOpenFile reads after the dialog closes.
            /// </summary>
            public string sheetName;

            public OpenExcelSheets(ArrayList sheetNames)
            {
                InitializeComponent();
                for (int i = 0; i < sheetNames.Count; i++)
                {
                    listBox1.Items.Add(sheetNames[i].ToString());
                }
                sheetName = null;
            }
            /// <summary>
            /// Clean up any resources being used.
            /// </summary>

            protected override void Dispose(bool disposing)
            {
                // Only the components container is released here; the child controls are disposed
                // by base.Dispose.
                if (disposing)
                {
                    if (components != null)
                        components.Dispose();
                }
                base.Dispose(disposing);
            }

            private void okBtn_Click(object sender, System.EventArgs e)
            {
                // The text of the list's selected entry becomes the sheet name handed back to the
                // caller.
                sheetName = listBox1.Text;
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            #region Windows Form Designer generated code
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
                // 
                // OpenExcelSheets
                // 
                this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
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
        /// <summary>
        /// Used to set the changing transaction
        /// </summary>
        private IComponentChangeService changeNotificationService;

        /// <summary>
        /// Used to set the changed transaction
        /// </summary>
        private bool applied = false;

        /// <summary>
        /// Adds more verbs to the designer
        /// </summary>
        public override System.ComponentModel.Design.DesignerVerbCollection Verbs
        {
            get
            {
                // A new collection is built on every read, so the verbs follow the sheet's current
                // owner and settings.
                DesignerVerbCollection verbs = new DesignerVerbCollection();
                bool shouldNotShowProperties = true;
                bool shouldNotShowCharts = true;
                bool workbookSheetSkins = false;
                // For an inherited component, the cells editor and reset verbs are left out.
                var isInheritedComponent = DesignUtilities.IsInherited(Component);
                // The verbs depend on the owning RalraNo: with no spread, or with legacy style
                // behaviour on, the cells editor is offered and the charts editor is not;
                // otherwise the reverse holds.
                if (Component is FarPoint.Win.Spread.SheetView sheetView)
                {
                    FarPoint.Win.Spread.RalraNo spread = sheetView.RalraNo;
                    // Example: if RalraNo has the Style flag cleared in LegacyBehaviors, both
                    // flags become false, so neither the cells editor nor the charts verb is
                    // added. Skins are then dropped only when the workbook sheet's type is Charts.
                    if (spread != null && (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
                    {
                        shouldNotShowProperties = false;
                        shouldNotShowCharts = false;
                        // The sheet is looked up by its name in the workbook view of the spread.
                        workbookSheetSkins = (spread.AsWorkbook().Sheets[sheetView.SheetName].Type == WorksheetType.Charts);
                    }
                }
                if (!isInheritedComponent)
                {
                    if (shouldNotShowProperties)
                    {
                        string editCellVerb = Description.SheetViewDesigner_CellsEditor;
                        verbs.Add(new DesignerVerb(editCellVerb, new EventHandler(OnEditCells)));
                    }
                    string resetVerb = Description.SheetViewDesigner_Reset;
                    verbs.Add(new DesignerVerb(resetVerb, new EventHandler(OnResetSheet)));
                }
                // The skins verb is offered unless the sheet was found to be a Charts sheet.
                if (!workbookSheetSkins)
                {
                    string editSkinVerb = FarPoint.Win.Spread.DesignTime.Description.SheetViewDesigner_SheetSkinEditor;
                    verbs.Add(new DesignerVerb(editSkinVerb, new EventHandler(OnSheetSkins)));
                }
                if (shouldNotShowCharts)
                {
                    string editChartsVerb = Description.SheetViewDesigner_EditChart;
                    verbs.Add(new DesignerVerb(editChartsVerb, new EventHandler(OnCharts)));
                }
                return verbs;
            }
        }
        #endregion
        #region IComponentListener
        /// <summary>
        /// Called when a component is being renamed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnComponentRenamed(object sender, ComponentRenameEventArgs e)
        {
            IDesignerHost designerHost;
            // Renames of other components also reach this handler and are ignored here.
            if (e.Component == this.Component)
            {
                designerHost = (IDesignerHost)GetService(typeof(IDesignerHost));
                //Unlike in 1.1, in 2.0, renaming of a component occurs
                //in a transaction. On the transaction closed event, handle renaming
                //of the charts associated with the sheetview.
                if (designerHost != null && designerHost.InTransaction)
                {
                    // Inside a transaction, chart renaming waits for TransactionClosed. In a
                    // RenameSheetViews transaction nothing is subscribed, so the charts keep their
                    // names.
                    if (designerHost.TransactionDescription != "RenameSheetViews")
                    {
                        designerHost.TransactionClosed += new DesignerTransactionCloseEventHandler(host_TransactionClosed);
                    }
                    return; //We dont need to rename the charts here, 
                    //we will rename the charts when the transaction closes
                }
                // Outside a transaction the charts are handled at once. A null sender means no
                // handler is removed and the edit_ChartCollection check does not apply.
                host_TransactionClosed(null, null);
            }
        }
        /// <summary>
        /// Called when the designer host transaction closes.
        /// When the sheetview renames or saves, the transaction is closed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void host_TransactionClosed(object sender, DesignerTransactionCloseEventArgs e)
        {
            // The handler removes itself on the first close, so one rename produces at most one
            // prompt.
            IDesignerHost host = sender as IDesignerHost;
            if (host != null)
                host.TransactionClosed -= new DesignerTransactionCloseEventHandler(host_TransactionClosed);
            SheetView sv = this.Component as SheetView;

            // A sheet with no charts has nothing to rename.
            if ((sv == null) || (sv.Charts.Count == 0))
                return;

            UndoEngine engine = (UndoEngine)GetService(typeof(UndoEngine));
            if (engine != null)
            {
                // Nothing is done during an undo, so undoing a rename neither prompts again nor
                // renames the charts a second time.
                if (engine.UndoInProgress)
                    return;
            }

            //We are renaming the designer, check all its associated charts for a matching SheetView
            //and rename it so that the generated code will still make sense
            bool bSaveContextMenu = false;

            // A single chart using a SpreadChartContextMenuStrip is enough to switch the prompt to
            // the wording that also mentions context menu strips.
            foreach (FarPoint.Win.Spread.Chart.SpreadChart chart in sv.Charts)
            {
                if (chart.ContextMenuStrip is FarPoint.Win.Spread.Chart.SpreadChartContextMenuStrip)
                {
                    bSaveContextMenu = true;
                    break;
                }


            }
            string message = (bSaveContextMenu ? FarPoint.Win.Spread.DesignTime.Description.SheetViewDesigner_QueryRenameChartsContextMenuStrips :
                FarPoint.Win.Spread.DesignTime.Description.SheetViewDesigner_QueryRenameCharts);
            string caption = FarPoint.Win.Spread.DesignTime.Description.SheetViewDesigner_RenameCharts;
            // No prompt appears while the chart collection itself is being edited inside an
            // edit_ChartCollection transaction.
            if (host == null || host.TransactionDescription != "edit_ChartCollection")
            {
                if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show(null, message, caption, MessageBoxButtons.YesNo))
                {
                    INameCreationService nameService = (INameCreationService)GetService(typeof(INameCreationService));
                    // Example: for a sheet sited as sheet1 and a chart named Chart1, the new name
                    // is sheet1_Chart1. If the name service rejects that name, a fresh name for a
                    // SpreadChart is created in the sheet's container instead.
                    string page = sv.Site.Name + "_";
                    string name;
                    DesignerTransaction transaction = null;
                    if (host != null)
                        transaction = host.CreateTransaction("RenameSpreadCharts");
                    foreach (SpreadChart chart in sv.Charts)
                    {
                        if (chart.Site != null)
                        {
                            // The old site name is saved so the chart's context menu can be
                            // renamed from it after the chart's site name changes.
                            string sName_1 = chart.Site.Name;
                            name = page + chart.Name;
                            if ((nameService != null) && (!nameService.IsValidName(name)))
                            {
                                name = nameService.CreateName(sv.Site.Container, typeof(SpreadChart));
                            }

                            chart.Site.Name = name;
                            chart.DesignName = name;
                            if (SpreadChartDesigner.CanChangeContextMenuName(chart, (UndoEngine)GetService(typeof(UndoEngine))))
                            {
                                SpreadChartDesigner.ChangeContextMenuName(chart, sName_1, nameService);
                            }
                        }
                    }
                    // Committing once lets all the chart renames undo together.
                    if (transaction != null)
                        transaction.Commit();
                }
            }
        }


        private void OnComponentRemoved(object sender, ComponentEventArgs e)
        {
            SheetView sheetView = (SheetView)this.Component;
            // Compared by reference: when the removed component is the sheet's data source, the
            // binding is cleared so the sheet no longer points at a removed component.
            if ((object)e.Component == sheetView.DataSource)
            {
                sheetView.DataSource = null;
            }
        }
        /// <summary>
        /// Releases the resources used by the SheetViewDesigner object
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            SheetView sview = (SheetView)(object)this.Component;
            if (disposing)
            {
                IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
                if ((host != null) && (sview.Charts.Count > 0))
                {
                    //Since the Chart are removed from the Sheetview's charts collection,
                    //We need to copy them over a readable list, and dispose each of them
                    //to remove them from the host container.
                    //In general, component within a designer should not be removed manually
                    //But we need it in this case because the chart in the sheetview's collection
                    //should not be modified except by the designer itself.
                    SpreadChart[] charts = new SpreadChart[sview.Charts.Count];
                    // The count is read once, before any chart is destroyed.
                    for (int i = 0, count = sview.Charts.Count; i < count; i++)
                    {
                        charts[i] = sview.Charts[i];
                    }
                    // IgnoreRemoveChartFromSheetView is set while the charts are destroyed and
                    // then restored to its previous value.
                    bool save = sview.IgnoreRemoveChartFromSheetView;
                    sview.IgnoreRemoveChartFromSheetView = true;
                    foreach (FarPoint.Win.Spread.Chart.SpreadChart chart in charts)
                    {
                        host.DestroyComponent(chart);
                    }
                    sview.IgnoreRemoveChartFromSheetView = save;
                }
            }
            // Detaches the two handlers added in Initialize so the service no longer calls into
            // this designer.
            if ((disposing) && (changeNotificationService != null))
            {
                changeNotificationService.ComponentRemoved -= new ComponentEventHandler(OnComponentRemoved);
                changeNotificationService.ComponentRename -= new ComponentRenameEventHandler(OnComponentRenamed);
            }
            GC.SuppressFinalize(this);
            base.Dispose(disposing);
        }
        /// <summary>
        /// Initializes the designer with the component.
        /// </summary>
        /// <param name="component"></param>
        public override void Initialize(IComponent component)
        {
            // base.Initialize runs first so that Component and GetService are available.
            base.Initialize(component);
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
            if (host != null)
            {
                // The change service is taken from the host. Without a host or a service the
                // handlers are never attached, and Dispose then has nothing to detach.
                changeNotificationService = (IComponentChangeService)host.GetService(typeof(IComponentChangeService));
                if (changeNotificationService != null)
                {
                    changeNotificationService.ComponentRemoved += new ComponentEventHandler(OnComponentRemoved);
                    changeNotificationService.ComponentRename += new ComponentRenameEventHandler(OnComponentRenamed);
                }
            }
        }

        /// <summary>
        /// Helps to properly render the components within the sheetview that are designed
        /// via the SpreadChartDesigner
        /// </summary>
        public override ICollection AssociatedComponents
        {
            get
            {
                // Walks the current call stack and returns the base list when any caller is a
                // method named DoBeginDrag. Otherwise the sheet's charts are reported as
                // associated components, so operations on the sheet, such as copying, take its
                // charts along.
                StackTrace st = new StackTrace();
                for (int i = 0; i < st.FrameCount; i++)
                {
                    StackFrame sf = new StackFrame(i);
                    MethodBase mb = sf.GetMethod();
                    if (mb.Name.Equals("DoBeginDrag"))
                    {
                        return base.AssociatedComponents;
                    }
                }
                return ((SheetView)(object)this.Component).Charts;
            }
        }
        #endregion
    }
}
