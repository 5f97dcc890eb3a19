/*
 * Sets up and tears down a designer window that edits a working RalraNo held in _spread, and can
 * copy it to and from an external RalraNo and SpreadDesigner passed in through AttachSpread.
 * OnLoad starts the embedded web-based designer and publishes shared state as named nodes under
 * its Root, such as "Spread", "Dirty", "ResetDirty", "Error" and "CurrentFileName". It then wires
 * node and client events, binds toolbar, menu and context items to named commands, starts the
 * server and opens main.htm. The node handlers keep the title, formula bar and property grid in
 * step with client updates. OnFormClosing asks about unsaved changes, saves or applies them, and
 * releases the static filter and page-factory root. AttachSpread must run before the form loads,
 * as RunDesigner does, because OnLoad reads the fields it sets.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;
using System.Web.UI.Design;
using System.Xml.XPath;

using FarPoint.Web.Spread.Design4.Editor;


namespace FarPoint.Web.Spread.Design4
{
    public partial class DesignerForm : Form
    {

        #region Init

        /// <summary>
        /// Starts unsignalled. OnShown sets it, and the thread-pool worker that shows the startup
        /// screen waits on it, so the screen closes only once the main window is shown.
        /// </summary>
        private readonly AutoResetEvent _startupEvent = new AutoResetEvent(false);

        /// <summary>
        /// Working copy edited by the designer and published as the "Spread" node; OnLoad and
        /// OnFormClosing exchange its contents with _externalSpread through the "RalraNo.Apply"
        /// command.
        /// </summary>
        private readonly RalraNo _spread = new RalraNo(1);

        /// <summary>
        /// Read once per form; the formula box's auto-complete list is built from it in the
        /// constructor.
        /// </summary>
        private readonly IntellisenseCollection _funcList = Util.GetDefinedFunctions();

        private readonly DesignerSettings _designerSettings = new DesignerSettings();

        private List<object> _selection = new List<object>();

        public DesignerForm()
        {
            // Must run first, because every statement below uses controls that it creates.
            InitializeComponent();

            cellTypeToolStrip.ImageList = imageListCellTypes;
            // Item i takes image i, so the order of items in the strip must match the order of
            // images in imageListCellTypes.
            for (int i = 0; i < cellTypeToolStrip.Items.Count; i++)
            {
                cellTypeToolStrip.Items[i].ImageIndex = i;
            }

            // The starting width of the property-grid panel decides the menu check, which is on
            // only when the panel starts wider than the collapsible panel's minimum size.
            _propertyGridWidth = splitContainer1.Panel2.Width;
            propertyGridToolStripMenuItem.Checked = (_propertyGridWidth > minablePanel1.MinSize);

            // The formula box is built in code and added after the items from InitializeComponent,
            // so it is the last item in the formula strip.
            _formulaTextBox = new ToolStripSpringTextBox();
            _formulaTextBox.BorderStyle = BorderStyle.FixedSingle;
            formulaToolStrip.Items.Add(_formulaTextBox);

            _formulaTextBox.TextChanged += new EventHandler(_formulaTextBox_TextChanged);
            _formulaTextBox.KeyDown += new KeyEventHandler(_formulaTextBox_KeyDown);

            // SuggestAppend with a custom source both drops down matches and completes inline; the
            // list comes from GetDefinedFunctionNames, called with "=" and the function list read
            // above.
            _formulaTextBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
            _formulaTextBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            _formulaTextBox.AutoCompleteCustomSource.AddRange(Util.GetDefinedFunctionNames("=", _funcList).ToArray());

            // The grid body and its help area share the middle toolbar gradient colour.
            propertyGrid1.BackColor = ProfessionalColors.ToolStripGradientMiddle;
            propertyGrid1.HelpBackColor = ProfessionalColors.ToolStripGradientMiddle;

            statusStrip1.RenderMode = ToolStripRenderMode.ManagerRenderMode;
        }

        public void AttachSpread(ControlDesigner designer, IComponent component)
        {
            // These casts throw InvalidCastException for a component or designer of another type;
            // nothing is loaded here, because OnLoad reads both fields later.
            _externalSpread = (FarPoint.Web.Spread.RalraNo)component;
            _spreadDesigner = (FarPoint.Web.Spread.Design.SpreadDesigner)designer;
        }

        public static void RunDesigner(ControlDesigner designer, IComponent component)
        {
            // ShowDialog blocks until the form closes, so the caller resumes only after the user
            // applies, saves or cancels.
            DesignerForm designerForm = new DesignerForm();
            designerForm.AttachSpread(designer, component);
            designerForm.ShowDialog();
        }

        protected override void OnActivated(EventArgs e)
        {
            // On reactivation, focus moves to the first owned form that is live, visible, modal
            // and focusable, so an open dialog gets input instead of the main window; the break
            // keeps it to a single form.
            foreach (Form frm in OwnedForms)
            {
                if (!frm.IsDisposed && frm.Visible && frm.Modal && frm.CanFocus)
                {
                    frm.Focus();
                    break;
                }
            }
        }

        protected override void OnShown(EventArgs e)
        {
            // The form is activated before the event is set, so the startup screen closes only
            // after the main window is in front.
            Activate();
            _startupEvent.Set();

            base.OnShown(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            // If the web-based designer fails to initialize, the form closes and disposes itself,
            // and none of the setup below runs, including base.OnLoad.
            if (!webBasedDesigner1.Initialize())
            {
                Close();
                Dispose();
            }
            else
            {
                (webBasedDesigner1.CommandManager as CommandManager).OnError = delegate(string cmdName, Exception ex)
                {
                    // Each unhandled command exception is shown in a message box. Text longer than
                    // 1024 characters is cut to its first 1021 characters plus "...", so a
                    // 5000-character trace shows exactly 1024 characters.
                    string err = ex.ToString();
                    if (err.Length > 1024)
                    {
                        err = err.Substring(0, 1021) + "...";
                    }
                    MessageBox.Show(
                        string.Format("Unhandled exception occur when executing command \"{0}\".\n\nException:\n{1}\n\nThe designer may unstable now, please save your work and restart the designer.", cmdName, err),
                        "Spread Designer",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error
                        );
                    return true;
                };

                // varables or other error info node
                Node errorNode = Util.CreateNode(webBasedDesigner1.Root, "Error", false);
                // When this node changes to true, errorNode_ValueChanged aborts the dialog.
                errorNode.ValueChanged += new EventHandler(errorNode_ValueChanged);

                // Publishing the working copy under Root lets the commands and the page factory
                // reach it.
                Util.CreateNode(webBasedDesigner1.Root, "Spread", _spread);

                if (_externalSpread != null)
                {
                    // The external instance is published, and LoadService is called, only when one
                    // was attached.
                    Util.CreateNode(webBasedDesigner1.Root, "ExternalSpread", _externalSpread);

                    webBasedDesigner1.LoadService();
                }
                if (_spreadDesigner != null)
                {
                    Util.CreateNode(webBasedDesigner1.Root, "SpreadDesigner", _spreadDesigner);
                }
                else
                {
                    // With no SpreadDesigner attached, the working copy gets 6 columns and 10 rows
                    // by default.
                    _spread.Columns.Count = 6;
                    _spread.Rows.Count = 10;
                }

                // Starts true so that the first ClientUpdate leaves the document clean and then
                // clears the flag.
                Util.CreateNode(webBasedDesigner1.Root, "ResetDirty", true);
                // data dirty node
                Node dirtyNode = Util.CreateNode(webBasedDesigner1.Root, "Dirty", false);
                // Dirty changes refresh the title, where a "*" follows the file name.
                dirtyNode.ValueChanged += new EventHandler(dirtyNode_ValueChanged);

                // filter
                Util.SetPropertyFilter(webBasedDesigner1.Root);
                // Paired with PropertyFilter.Unload in OnFormClosing.
                PropertyFilter.Load();

                // baseUrl
                LoadSettings();

                // Fills the working copy from the external one; OnFormClosing runs the same
                // command with the two arguments swapped to write changes back.
                webBasedDesigner1.CommandManager.Execute("RalraNo.Apply", _externalSpread, _spread);

                // Records whether the working copy has no active sheet after the apply above.
                Util.CreateNode(webBasedDesigner1.Root, "NoSheet", _spread.ActiveSheetView == null);

                // Siting the grid on the designer gives the grid's editors access to services
                // through it.
                propertyGrid1.Site = webBasedDesigner1;

                // Must exist before SetCommandUI, which hands every registration to it.
                _uiManager = new CommandUIManager(webBasedDesigner1.Root);

                // ui files value node
                Node fileNode = Util.CreateNode(webBasedDesigner1.Root, "CurrentFileName", "");
                // Starts empty, and an empty name makes fileNode_ValueChanged show the plain
                // TITLE.
                fileNode.ValueChanged += new EventHandler(fileNode_ValueChanged);

                // A sited external instance supplies the project path as base URL; otherwise the
                // value from LoadSettings stays. Either way it is then copied into the static
                // protocol handler.
                if ((_externalSpread != null) && (_externalSpread.Site != null))
                    {
                        _designerSettings.BaseUrl = Util.GetProjectPath(_externalSpread);
                    }
                FpDesignProtocolHandler.BaseUrl = _designerSettings.BaseUrl;

                if (showStartUpScreenToolStripMenuItem.Checked)
                {
                    // The worker shows the startup form and blocks on _startupEvent until OnShown
                    // sets it, then closes the form.
                    ThreadPool.QueueUserWorkItem(
                        delegate(object state)
                        {
                            StartupForm form = new StartupForm();
                            form.Show();
                            (state as AutoResetEvent).WaitOne();
                            form.Close();
                        }, _startupEvent);
                }

                // Runs after _uiManager is created, because every binding is sent to it.
                SetCommandUI();

                // With no external instance there is nothing to apply to, so all three apply
                // entries are disabled.
                if (_externalSpread == null)
                {
                    applyButton.Enabled = false;
                    applyToolStripMenuItem.Enabled = false;
                    applyAndExitToolStripMenuItem.Enabled = false;
                }

                // Index 1 puts the active sheet in the property grid and index 0 the spread
                // itself. These values are set before SelectedIndexChanged is hooked below, so
                // they don't trigger the handler.
                if (_spread.Sheets.Count > 0)
                {
                    comboBox1.SelectedIndex = 1;
                    propertyGrid1.SelectedObject = _spread.ActiveSheetView;
                }
                else
                {
                    comboBox1.SelectedIndex = 0;
                    propertyGrid1.SelectedObject = _spread;
                }

                // Hooked only after the initial selection, so the start-up values raise no change
                // events.
                propertyGrid1.PropertyValueChanged += new PropertyValueChangedEventHandler(propertyGrid1_PropertyValueChanged);
                comboBox1.SelectedIndexChanged += new EventHandler(comboBox1_SelectedIndexChanged);

                // Events raised by the page in the browser, passed through the script manager's
                // external object.
                webBasedDesigner1.ScriptManager.WindowExternal.ClientSelectionChanged += new EventHandler<ClientSelectionChangedEventArgs>(WindowExternal_ClientSelectionChanged);
                webBasedDesigner1.ScriptManager.WindowExternal.ClientActiveCellChanged += new EventHandler<ClientActiveCellChangedEventArgs>(WindowExternal_ClientActiveCellChanged);

                // not service node, but fine to handle these events.
                webBasedDesigner1.ScriptManager.WindowExternal.ClientEditStart += new EventHandler<ClientEditStartEventArgs>(WindowExternal_ClientEditStart);
                webBasedDesigner1.ScriptManager.WindowExternal.ClientEditStopped += new EventHandler<ClientEditStoppedEventArgs>(WindowExternal_ClientEditStopped);
                webBasedDesigner1.ClientUpdate += new EventHandler<ClientUpdateEventArgs>(webBasedDesigner1_ClientUpdate);

                webBasedDesigner1.CommandManager.CommandTargetChanged += new EventHandler(CommandManager_CommandTargetChanged);

                // Static root for page factories; OnFormClosing resets it to null.
                SpreadPageFactory.SetMainRoot(webBasedDesigner1.Root);

                // The factory is published as a node and registered for main.htm, so the server
                // builds that page from Root and the working copy.
                SpreadPageFactory factory = new SpreadPageFactory(webBasedDesigner1.Root, _spread);
                Util.CreateNode(webBasedDesigner1.Root, "PageFactory", factory);

                (webBasedDesigner1.Server as FpDesignWebServer).RegisterPageFactory("main.htm", factory);


                // The server starts last, after every node and handler exists, and before
                // navigation, because the browser requests fpdesign:page:main.htm from it.
                webBasedDesigner1.Server.Start();
                fpWebBrowser1.Navigate("fpdesign:page:main.htm");

                base.OnLoad(e);
            }
        }

        #endregion

        #region WebBasedDesigner event handlers

        void webBasedDesigner1_ClientUpdate(object sender, ClientUpdateEventArgs e)
        {
            // The first update after a reset leaves Dirty false and clears ResetDirty; every later
            // update sets Dirty true. After load: ResetDirty true gives Dirty false and ResetDirty
            // false; the next update gives Dirty true.
            bool resetDirty = Util.GetValue<bool>(webBasedDesigner1.Root, "ResetDirty");

            Util.CreateNode(webBasedDesigner1.Root, "Dirty", !resetDirty);
            if (resetDirty)
            {
                Util.CreateNode(webBasedDesigner1.Root, "ResetDirty", false);
            }

            // With no active sheet, the formula bar is disabled and the combo switches back to the
            // spread entry.
            RalraNo activeSpread = Util.GetSpread(webBasedDesigner1.Root);
            if (activeSpread.ActiveSheetView == null)
            {
                formulaToolStrip.Enabled = false;
                comboBox1.SelectedIndex = 0;
            }
            else
            {
                formulaToolStrip.Enabled = true;
                Range range = Util.GetRange(webBasedDesigner1.Root).Value;

                // The current range is cast to selection event args and replayed through the
                // selection handler, so the UI follows the client's selection without a client
                // event.
                WindowExternal_ClientSelectionChanged(null,
                    (ClientSelectionChangedEventArgs)range);

                // The formula editor refreshes only on a reset update and only for a range with
                // row and column at least 0 and positive counts; a Row of -1 skips it.
                if (resetDirty && (range.Row >= 0) && (range.Col >= 0) &&
                    (range.RowCount > 0) && (range.ColCount > 0))
                {
                    UpdateFormulaEditor(range.Row, range.Col);
                }
            }

            // Postback updates leave focus where it is; other updates focus the client spread.
            if (!e.IsPostBack)
            {
                Util.GetClientSpread(webBasedDesigner1.Root).Focus();
            }
        }

        void fileNode_ValueChanged(object sender, EventArgs e)
        {
            // A null name leaves the title unchanged. An empty name shows TITLE. Otherwise the
            // title is "TITLE_SHORT - [name]", with a "*" after the name while Dirty is true.
            string fileName = Util.GetCurrentFileName(webBasedDesigner1.Root);
            bool isDirty = Util.GetValue<bool>(webBasedDesigner1.Root, "Dirty");

            if (fileName != null)
            {
                if (fileName.Length == 0)
                {
                    Text = TITLE;
                }
                else
                {
                    Text = string.Format("{0} - [{1}{2}]",
                        TITLE_SHORT,
                        fileName,
                        isDirty ? "*" : "");
                }
            }
        }

        void dirtyNode_ValueChanged(object sender, EventArgs e)
        {
            // Reuses the title logic so that the asterisk follows the Dirty node.
            fileNode_ValueChanged(null, null);
        }

        private void errorNode_ValueChanged(object sender, EventArgs e)
        {
            // Only a true value acts. Abort is neither None, Cancel nor Yes, so OnFormClosing then
            // closes without prompting, saving or applying.
            bool isError = Util.GetValue<bool>(webBasedDesigner1.Root, "Error");
            if (isError)
            {
                DialogResult = DialogResult.Abort;
                Close();
            }
        }

        #endregion

        #region Window event

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The prompt appears only when the document is dirty and the result is None or Cancel.
            // A Yes result applies without asking, and other results, such as Abort from the error
            // node, just close.
            bool isDirty = Util.GetValue<bool>(webBasedDesigner1.Root, "Dirty");

            if (isDirty && 
                ((DialogResult == DialogResult.None) || (DialogResult == DialogResult.Cancel)))
            {
                // The prompt asks to save when there is no external instance and to apply when
                // there is one.
                string message = SR.GetString(_externalSpread == null ? "Designer.ClosingSavePrompt" : "Designer.ClosingApplyPrompt");
                DialogResult tempResult = MessageBox.Show(
                    message, "Spread Designer", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                // Cancel keeps the form open and skips the teardown below, so the teardown runs on
                // a later close instead.
                if (tempResult == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                else if (tempResult == DialogResult.Yes)
                {
                    // book's style can't save
                    if (_externalSpread == null)
                    {
                        // With no external instance, Yes saves the working copy. Otherwise it is
                        // applied back and the SpreadDesigner is refreshed. A No answer goes
                        // straight to teardown.
                        webBasedDesigner1.CommandManager.Execute("RalraNo.Save");
                    }
                    else
                    {
                        webBasedDesigner1.CommandManager.Execute("RalraNo.Apply", _spread, _externalSpread);
                    }
                    if (_spreadDesigner != null)
                        _spreadDesigner.Refresh();
                }
            }
            else if (DialogResult == DialogResult.Yes)
            {
                // A Yes dialog result applies the working copy to the external one, dirty or not,
                // and refreshes the SpreadDesigner.
                webBasedDesigner1.CommandManager.Execute("RalraNo.Apply", _spread, _externalSpread);
                if (_spreadDesigner != null)
                    _spreadDesigner.Refresh();
            }

            // Teardown runs on every close that isn't cancelled.
            SaveSettings();

            PropertyFilter.Unload();

            // Undoes the SetMainRoot call made in OnLoad.
            SpreadPageFactory.SetMainRoot(null);

            base.OnFormClosing(e);
        }

        #endregion

        #region Command and UI

        /// <summary>
        /// Each inner array groups the items that trigger one action, for example a toolbar button,
        /// a menu item and a context item.
        /// </summary>
        private void SetCommandSource(string commandName, params ToolStripItem[][] uiElements)
        {
            _uiManager.SetCommandSource(commandName, uiElements);
        }

        /// <summary>
        /// A style command can take several groups, kept in the order passed; FontStyle, for
        /// instance, gets separate groups for the bold, italic and underline buttons.
        /// </summary>
        private void SetStyleCommandSource(string styleCommandName, params ToolStripItem[][] uiElements)
        {
            _uiManager.SetStyleCommandSource(styleCommandName, uiElements);
        }

        /// <summary>
        /// Called once from OnLoad after _uiManager is created; it only binds items to command
        /// names.
        /// </summary>
        private void SetCommandUI()
        {
            #region commands

            SetCommandSource("Help",
                new ToolStripItem[] { toolStripButtonHelp, getHelpToolStripMenuItem, toolStripButtonHelp }
                );

            SetCommandSource("RalraNo.Apply",
                new ToolStripItem[] { applyButton, applyToolStripMenuItem });

            SetCommandSource("RalraNo.Reset",
                new ToolStripItem[] { newButton, resetToolStripMenuItem });

            SetCommandSource("RalraNo.Open",
                new ToolStripItem[] { openButton, openToolStripMenuItem });

            SetCommandSource("RalraNo.Save",
                new ToolStripItem[] { saveButton, saveToolStripMenuItem });

            SetCommandSource("RalraNo.SaveAs",
                new ToolStripItem[] { saveAsToolStripMenuItem });

            SetCommandSource("RalraNo.Print",
                new ToolStripItem[] { toolStripButtonPrint, printToolStripMenuItem });

            SetCommandSource("RalraNo.PrintPreview",
                new ToolStripItem[] { toolStripButtonPrintPreview, printPreviewToolStripMenuItem });

            SetCommandSource("RalraNo.PrintPdf",
                new ToolStripItem[] { toolStripButtonPrintPdf, printPdfToolStripMenuItem });

            SetCommandSource("RalraNo.Update",
                new ToolStripItem[] { refreshButton, refreshToolStripMenuItem });

            SetCommandSource("RalraNo.AddSheet",
                new ToolStripItem[] { addSheetToolStripMenuItem });
            SetCommandSource("RalraNo.RemoveSheet",
                new ToolStripItem[] { deleteSheetToolStripMenuItem });
            SetCommandSource("RalraNo.NamedStyle",
                new ToolStripItem[] { namedStyleEditorToolStripMenuItem });
            SetCommandSource("RalraNo.Find",
                new ToolStripItem[] { findToolStripMenuItem });
            SetCommandSource("RalraNo.Settings",
                new ToolStripItem[] { spreadSettingsToolStripMenuItem });
            SetCommandSource("RalraNo.AdvancedSettings",
                new ToolStripItem[] { moreSettingsToolStripMenuItem });
            SetCommandSource("RalraNo.SizeMode",
                new ToolStripItem[] { sizeModeButton });

            SetCommandSource("SheetView.Settings",
                new ToolStripItem[] { sheetSettingsToolStripMenuItem, contextSheetSettings });
            SetCommandSource("SheetView.SheetSkin",
                new ToolStripItem[] { sheetSkinButton, skinToolStripMenuItem, contextSheetSkin });
            SetCommandSource("SheetView.Header",
                new ToolStripItem[] { columnHeaderButton, headerEditorToolStripMenuItem, contextHeaders });
            SetCommandSource("SheetView.AltRow",
                new ToolStripItem[] { altRowButton, contextAltRow });
            SetCommandSource("SheetView.Columns",
                new ToolStripItem[] { columnsButton, contextColumns });
            SetCommandSource("SheetView.RowTemplate",
                new ToolStripItem[] { multiRowButton, rowTemplateEditorToolStripMenuItem, contextRowTemplate });
            SetCommandSource("SheetView.Freeze",
                new ToolStripItem[] { freezeFrameToolStripMenuItem });
            SetCommandSource("SheetView.UnFreeze",
                new ToolStripItem[] { unFreezeFrameToolStripMenuItem });

            SetCommandSource("Cell.Span",
                new ToolStripItem[] { spanButton, spanToolStripMenuItem, contextSpan });

            // contextInsert and contextDelete are each bound to both the column and the row
            // command.
            SetCommandSource("Column.Insert", new ToolStripItem[] { contextInsert });
            SetCommandSource("Column.Delete", new ToolStripItem[] { contextDelete });
            SetCommandSource("Row.Insert", new ToolStripItem[] { contextInsert });
            SetCommandSource("Row.Delete", new ToolStripItem[] { contextDelete });
            #endregion

            #region common style
            SetStyleCommandSource("Font",
                new ToolStripItem[] { fontButton }
                );
            SetStyleCommandSource("BackColor",
                new ToolStripItem[] { backColorButton }
                );
            SetStyleCommandSource("ForeColor",
                new ToolStripItem[] { foreColorButton }
                );
            SetStyleCommandSource("FontStyle",
                new ToolStripItem[] { boldButton }, 
                new ToolStripItem[] { italicButton },
                new ToolStripItem[] { underlineButton }
                );
            // Seven groups: four horizontal alignment buttons followed by three vertical ones.
            SetStyleCommandSource("Alignment",
                new ToolStripItem[] { hAlignLeftButton },
                new ToolStripItem[] { hAlignCenterButton },
                new ToolStripItem[] { hAlignRightButton },
                new ToolStripItem[] { hAlignJustifyButton },
                new ToolStripItem[] { toolStripButtonVAlignTop },
                new ToolStripItem[] { toolStripButtonVAlignMiddle },
                new ToolStripItem[] { toolStripButtonVAlignBottom }
                );
            SetStyleCommandSource("Lock",
                new ToolStripItem[] { toolStripButtonLock, lockToolStripMenuItem, contextLock }
                );
            SetStyleCommandSource("ClearCellType",
                new ToolStripItem[] { toolStripButtonClearCellType, clearCellTypeToolStripMenuItem, contextClearCellType }
                );
            // The first group is the style editor menu item and the second holds the border items.
            // Each further group holds the toolbar, menu and context items for one cell type.
            SetStyleCommandSource("StyleEditor",
                new ToolStripItem[] { styleEditorToolStripMenuItem },
                new ToolStripItem[] { borderButton, bordersToolStripMenuItem, contextBorders },
                new ToolStripItem[] { toolStripButtonButtonCellType, buttonToolStripMenuItem, contextButtonCellType },
                new ToolStripItem[] { toolStripButtonCheckBoxCellType, checkBoxToolStripMenuItem, contextCheckBoxCellType },
                new ToolStripItem[] { toolStripButtonComboBoxCellType, comboBoxToolStripMenuItem, contextComboBoxCellType },
                new ToolStripItem[] { toolStripButtonCurrencyCellType, currencyToolStripMenuItem, contextCurrencyCellType },
                new ToolStripItem[] { toolStripButtonDateTimeCellType, dateTimeToolStripMenuItem, contextDateTimeCellType },
                new ToolStripItem[] { toolStripButtonDoubleCellType, doubleToolStripMenuItem, contextDoubleCellType },
                new ToolStripItem[] { toolStripButtonEmptyCellType, emptyToolStripMenuItem, contextEmptyCellType },
                new ToolStripItem[] { toolStripButtonGeneralCellType, generalToolStripMenuItem, contextGeneralCellType },
                new ToolStripItem[] { toolStripButtonHyperLinkCellType, hyperLinkToolStripMenuItem, contextHyperLinkCellType },
                new ToolStripItem[] { toolStripButtonImageCellType, imageToolStripMenuItem, contextImageCellType },
                new ToolStripItem[] { toolStripButtonIntegerCellType, integerToolStripMenuItem, contextIntegerCellType },
                new ToolStripItem[] { toolStripButtonLabelCellType, labelToolStripMenuItem, contextLabelCellType },
                new ToolStripItem[] { toolStripButtonListBoxCellType, listBoxToolStripMenuItem, contextListBoxCellType },
                new ToolStripItem[] { toolStripButtonMultiColumnComboBoxCellType, multiColumnComboBoxToolStripMenuItem, contextMultiColumnComboBoxCellType },
                new ToolStripItem[] { toolStripButtonPercentCellType, percentToolStripMenuItem, contextPercentCellType },
                new ToolStripItem[] { toolStripButtonRadioButtonListCellType, radioButtonListToolStripMenuItem, contextRadioButtonListCellType },
                new ToolStripItem[] { toolStripButtonRegExpCellType, regExpToolStripMenuItem, contextRegExpCellType },
                new ToolStripItem[] { toolStripButtonTagCloudCellType, tagCloudToolStripMenuItem, contextTagCloudCellType },
                new ToolStripItem[] { toolStripButtonTextCellType, textToolStripMenuItem, contextTextCellType }

                );

            // Cut, Copy, Paste and Clear are bound through the style-command path like the
            // formatting items, each with its toolbar, menu or context items.
            SetStyleCommandSource("Cut",
                new ToolStripItem[] { toolStripButtonCut, cutToolStripMenuItem, contextCut }
                );
            SetStyleCommandSource("Copy",
                new ToolStripItem[] { toolStripButtonCopy, copyToolStripMenuItem, contextCopy }
                );
            SetStyleCommandSource("Paste",
                new ToolStripItem[] { toolStripButtonPaste, pasteToolStripMenuItem, contextPaste }
                );
            SetStyleCommandSource("Clear",
                new ToolStripItem[] { clearToolStripMenuItem, contextClear }
                );

            #endregion
        }

        #endregion

    }

}
