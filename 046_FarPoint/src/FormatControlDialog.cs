/*
 * Builds and runs a tabbed Format Control dialog for one spreadsheet form control. The caller
 * constructs it with the owning spread, then calls BuildTabs with the control and the tab to open.
 * BuildTabs reads the shape's form-control type, adds pages in a fixed order with one editor per
 * page, and selects the requested tab or a fallback. A page cannot be left while its editor
 * reports invalid data. OK validates the shown page, clones the shape, lets every page editor
 * write into the clone and a FormatControlCommand, and runs that command through the spread's undo
 * manager; closing stores the active tab on the owner.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;

using FarPoint;
using FarPoint.Win.Spread;

using ControlShape = GrapeCity.Spreadsheet.FormControls.ControlShape;
using FormatCellsTab = FarPoint.Win.Spread.FormatCells.FormatCellsTab;

/// <summary>
/// Dialog box used in the Format Cells feature that configures a form control.
/// </summary>
internal class FormatControlDialog : ModelessFormBase
{
    #region Constants

    /// <summary>
    /// Accessible names given to each page; the size, protection and properties names also serve as
    /// the designer Name of the reused pages.
    /// </summary>
    private const string TAB_ALIGNMENT = "tabAlignment";
    private const string TAB_FONT = "tabFont";
    private const string TAB_PROTECTION = "tabProtection";
    private const string TAB_PROPERTIES = "tabProperties";
    private const string TAB_MARGINS = "tabMargins";
    private const string TAB_SIZE = "tabSize";
    private const string TAB_COLORS_LINES = "tabColorsLine";
    private const string TAB_ALT_TEXT = "tabAltText";
    private const string TAB_CONTROL = "tabControl";

    #endregion

    #region Constructors

    /// <summary>
    /// Creates a new object.
    /// </summary>
    public FormatControlDialog(RalraNo spread) : base(spread)
    {
        // Base vertical page padding in pixels at the 96 DPI design scale; ScaleControl multiplies
        // it later, so it must hold its base value before setup runs.
        this.vpadding = 10;
        InitializeComponent();
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Overriden to scale control.
    /// </summary>
    /// <param name="factor">Scale factor.</param>
    /// <param name="specified">Specified bounds.</param>
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified) 
    {
        base.ScaleControl(factor, specified);
        // Keeps page padding in step with the form's DPI scaling: with factor.Height 1.25, 10
        // becomes 12.5 and rounds away from zero to 13; at 1.5 it becomes 15.
        this.vpadding = (int)System.Math.Round(this.vpadding * factor.Height, System.MidpointRounding.AwayFromZero);
    }
    #endregion

    #region Methods

    /// <summary>
    /// Fills the tab control for the given form control and opens the requested tab. It must run
    /// before OK is clicked, because the OK handler and the Control and Margins editors read the
    /// control stored here. Call it once per dialog: the Size, Protection, Properties and Alt Text
    /// pages are single designer pages that receive a new editor on each call.
    /// </summary>
    public void BuildTabs(GrapeCity.Spreadsheet.FormControls.Control control, FormatCellsTab tab)
    {
        this._control = control;

        // Local copy of the already scaled padding, used for the pages created inside the switch.
        int vpadding = this.vpadding;

        ControlShape shape = control.Parent as ControlShape;
        // A control whose parent is not a ControlShape gets no pages and no tab selection.
        if (shape != null)
        {
            // Page titles come from the Format Cells resources, so these tabs share their text
            // with that dialog.
            var resourceManager = new MultilingualResourcesManager(typeof(FormatCells));

            IShape shp = shape;
            // Pages are added in the order shown, which sets the left-to-right tab order. Buttons
            // get Font, Alignment and Margins pages but no Control page, labels get only the four
            // common pages, and check boxes and option buttons get a Colors and Lines page first.
            switch (shp.FormControlType)
            {
                case FormControl.Button:
                    {
                        Worksheet parent = control.WorksheetDrawing.Worksheet;
                        var tabPageFont = new TabPage();
                        tabPageFont.Tag = FormatCellsTab.Font;
                        tabPageFont.UseVisualStyleBackColor = true;
                        tabPageFont.AccessibleName = TAB_FONT;
                        tabPageFont.Padding = new Padding(3, vpadding, 3, vpadding);

                        var fu = new FontEditorControl(true, true, true);
                        fu.Dock = DockStyle.Fill;
                        Workbook workbook = parent.Workbook;
                        fu.LoadFontState(parent, shape.GetCommonFont(), false);
                        fu.SubscribeEvents();


                        tabPageFont.Text = resourceManager.GetString("tabPageFont.Text");

                        tabPageFont.Controls.Add(fu);
                        this.tabControl.Controls.Add(tabPageFont);
                    }
                    {
                        var tabPageAlignment = new TabPage();
                        tabPageAlignment.Tag = FormatCellsTab.Alignment;
                        tabPageAlignment.UseVisualStyleBackColor = true;
                        tabPageAlignment.AccessibleName = TAB_ALIGNMENT;
                        tabPageAlignment.Padding = new Padding(3, vpadding, 3, vpadding);

                        var alignEditor = new FormControlAlignmentTab(shape);
                        alignEditor.Dock = DockStyle.Fill;

                        tabPageAlignment.Text = resourceManager.GetString("tabPageAlignment.Text");

                        tabPageAlignment.Controls.Add(alignEditor);
                        this.tabControl.Controls.Add(tabPageAlignment);
                    }

                    AddPageSize(shp);
                    AddPageProtection(shape, resourceManager.GetString("tabPageProtection.Text"));
                    AddPageProperties(shape);

                    {
                        var tabPageMargins = new TabPage();
                        tabPageMargins.Tag = FormatCellsTab.Margins;
                        tabPageMargins.UseVisualStyleBackColor = true;
                        tabPageMargins.AccessibleName = TAB_MARGINS;
                        tabPageMargins.Padding = new Padding(3, vpadding, 3, vpadding);

                        var layoutpropertyeditor = new MarginsTab();
                        layoutpropertyeditor.Dock = DockStyle.Fill;
                        // The margins editor binds to the spread and the stored control rather
                        // than to the shape, and it supplies its own tab title.
                        layoutpropertyeditor.Bind(spread, this._control);

                        tabPageMargins.Text = layoutpropertyeditor.Text;
                        tabPageMargins.Controls.Add(layoutpropertyeditor);
                        this.tabControl.Controls.Add(tabPageMargins);
                    }

                    // Alt Text is the last page for buttons, so a requested Control tab falls back
                    // to the Font page in ActivateTab.
                    AddPageAltText(shape);
                    break;

                case FormControl.ComboBox:
                case FormControl.Spinner: 
                case FormControl.ListBox:
                // Group boxes share this page set; AddPageControl gives them the check-box editor.
                case FormControl.GroupBox:
                case FormControl.ScrollBar:
                    AddPageSize(shp);
                    AddPageProtection(shape, resourceManager.GetString("tabPageProtection.Text"));
                    AddPageProperties(shape);
                    AddPageAltText(shape);
                    // The Control page is added last, which ActivateTab relies on when the
                    // requested tab is absent.
                    AddPageControl(shp, resourceManager.GetString("tabControl.Text"));
                    break;

                case FormControl.Label:
                    AddPageSize(shp);
                    AddPageProtection(shape, resourceManager.GetString("tabPageProtection.Text"));
                    AddPageProperties(shape);
                    AddPageAltText(shape);
                    break;

                case FormControl.CheckBox:
                case FormControl.OptionButton:
                    { // separate page for colors and lines
                        var tabPageColorsLines = new TabPage();
                        tabPageColorsLines.Tag = FormatCellsTab.ColorsLines;
                        tabPageColorsLines.UseVisualStyleBackColor = true;
                        tabPageColorsLines.AccessibleName = TAB_COLORS_LINES;
                        tabPageColorsLines.Padding = new Padding(3, vpadding, 3, vpadding);

                        var ff = new ColorsLinesControl(shape);
                        ff.Dock = DockStyle.Fill;

                        tabPageColorsLines.Text = ff.Text;
                        tabPageColorsLines.Controls.Add(ff);
                        this.tabControl.Controls.Add(tabPageColorsLines);
                    }
                    AddPageSize(shp);
                    AddPageProtection(shape, resourceManager.GetString("tabPageProtection.Text"));
                    AddPageProperties(shape);
                    AddPageAltText(shape);
                    AddPageControl(shp, resourceManager.GetString("tabControl.Text"));
                    break;
            }
            // Runs after all pages exist, because it searches them by Tag.
            ActivateTab(tab);
        }
    }

    /// <summary>
    /// Adds the Size page by reusing the designer-created tabSize page; its title comes from the
    /// size editor.
    /// </summary>
    private void AddPageSize(GrapeCity.Spreadsheet.Drawing.IShape shape)
    {
        var sc1 = new SizeControl(this.spread, shape);
        sc1.Dock = DockStyle.Fill;
        this.tabSize.Tag = FormatCellsTab.Size;

        this.tabSize.AccessibleName = TAB_SIZE;
        this.tabSize.Padding = new Padding(3, vpadding, 3, vpadding);

        this.tabSize.Controls.Add(sc1);
        this.tabSize.Text = sc1.Text;

        this.tabControl.Controls.Add(this.tabSize);
    }

    private void AddPageProtection(ControlShape shape, string title)
    {
        // The Protection page exists only when the sheet leaves objects unlocked; otherwise a
        // requested Protection tab falls back in ActivateTab.
        if (SpreadView.IsSheetUnlockedFor(shape.WorksheetDrawing.Worksheet, WorksheetLocks.Objects))
        {
            var protection_editor = new ProtectionEditorControl(shape);
            protection_editor.Dock = DockStyle.Fill;

            this.tabpageProtection.Padding = new Padding(3, vpadding, 3, vpadding);
            this.tabpageProtection.Controls.Add(protection_editor);

            this.tabpageProtection.Text = title;
            this.tabpageProtection.Tag = FormatCellsTab.Protection;
            this.tabpageProtection.AccessibleName = TAB_PROTECTION;

            this.tabControl.Controls.Add(this.tabpageProtection);
        }
    }

    /// <summary>
    /// Fills and adds the designer Properties page, titled by its editor.
    /// </summary>
    private void AddPageProperties(ControlShape shape) 
    {
        var properties_editor = new PropertiesControl(shape);
        properties_editor.Dock = DockStyle.Fill;

        this.tabpageProperties.Padding = new Padding(3, vpadding, 3, vpadding);
        this.tabpageProperties.Controls.Add(properties_editor);
        this.tabpageProperties.Text = properties_editor.Text;
        this.tabpageProperties.Tag = FormatCellsTab.Properties;
        this.tabpageProperties.AccessibleName = TAB_PROPERTIES;

        this.tabControl.Controls.Add(this.tabpageProperties);
    }

    private void AddPageAltText(ControlShape shape) 
    {
        var altText = new AltTextControl(shape);
        altText.Dock = DockStyle.Fill;

        this.tabPageAltText.Padding = new Padding(3, vpadding, 3, vpadding);
        this.tabPageAltText.Controls.Add(altText);
        this.tabPageAltText.Text = altText.Text;
        this.tabPageAltText.Tag = FormatCellsTab.AltText;
        this.tabPageAltText.AccessibleName = TAB_ALT_TEXT;

        this.tabControl.Controls.Add(this.tabPageAltText);
    }

    /// <summary>
    /// Selects the first page whose Tag equals tab. When none matches, it selects the last page if
    /// that is the Control page, or page 0 otherwise. For a combo box asked for Font, no page
    /// matches and the last page is Control, so Control opens. For a label asked for Control, the
    /// last page is Alt Text, so Size opens.
    /// </summary>
    private void ActivateTab(FormatCellsTab tab)
    {
        int selectedIndex = 0;
        var lastIndex = -1;

        TabControl.TabPageCollection tabs = this.tabControl.TabPages;
        for (int i = 0; i < tabs.Count; i++)
        {
            var tabPage = tabs[i];
            // Every page must carry a FormatCellsTab Tag, since unboxing a null Tag here throws.
            if (tab == (FormatCellsTab)tabPage.Tag)
            {
                lastIndex = i;
                break;
            }
        }

        if (lastIndex == -1)
        {
            int control_tab = tabs.Count - 1;
            selectedIndex = ((FormatCellsTab.Control == (FormatCellsTab)tabs[control_tab].Tag) ? control_tab : 0);
        }
        else
        {
            selectedIndex = lastIndex;
        }

        this.tabControl.SelectedIndex = selectedIndex;
    }

    /// <summary>
    /// Adds the Control page, whose editor depends on the form-control type: Spinner and ScrollBar
    /// share one editor, and CheckBox, OptionButton and GroupBox share another. Each editor loads
    /// its values from the stored control.
    /// </summary>
    private void AddPageControl(GrapeCity.Spreadsheet.Drawing.IShape control, string text)
    {
        var tabPageControl = new TabPage();

        switch (control.FormControlType)
        {
            case FormControl.Spinner:
            case FormControl.ScrollBar:
                {
                    var spinnerTab = new FormatControlSpinnerTab();
                    spinnerTab.Dock = DockStyle.Fill;
                    spinnerTab.LoadControl(this._control);
                    HookRecursive(spinnerTab);
                    tabPageControl.Controls.Add(spinnerTab);
                }
                break;
            case FormControl.ListBox:
                {
                    var ctrl = new FormatControlListBoxTab(this.spread);
                    ctrl.Dock = DockStyle.Fill;
                    ctrl.LoadControl(this._control);
                    HookRecursive(ctrl);
                    tabPageControl.Controls.Add(ctrl);
                }
                break;
            case FormControl.CheckBox:
            case FormControl.OptionButton:
            case FormControl.GroupBox:
                {
                    var checkBoxTab = new FormatControlCheckBoxTab(this.spread);
                    checkBoxTab.Dock = DockStyle.Fill;
                    checkBoxTab.LoadControl(this._control);
                    HookRecursive(checkBoxTab);
                    tabPageControl.Controls.Add(checkBoxTab);
                }
                break;
            case FormControl.ComboBox:
                {
                    var dropDownTab = new FormatControlDropDownTab();
                    dropDownTab.Dock = DockStyle.Fill;
                    dropDownTab.LoadControl(this._control);
                    HookRecursive(dropDownTab);
                    tabPageControl.Controls.Add(dropDownTab);
                }
                break;
            case FormControl.Label:
            default:
                // Labels and unlisted types get no Control page.
                return;
        }

        tabPageControl.UseVisualStyleBackColor = true;
        // ActivateTab checks this Tag on the last page.
        tabPageControl.Tag = FormatCellsTab.Control;
        tabPageControl.Padding = new Padding(3, this.vpadding, 3, this.vpadding);
        tabPageControl.Text = text;
        tabPageControl.AccessibleName = TAB_CONTROL;

        this.tabControl.Controls.Add(tabPageControl);
    }

    /// <summary>
    /// Updates the dialog's strings to the culture currently in effect.
    /// </summary>
    private void UpdateCultureStrings()
    {
        this.btnOK.Text = SpreadResources.ResourceStrings2.GetString("RalraNo.OK");
        this.btnCancel.Text = SpreadResources.ResourceStrings2.GetString("RalraNo.Cancel");
        this.Text = new MultilingualResourcesManager(typeof(FormatControlDialog)).GetString("this.Text");
        // This method runs from InitializeComponent, so the Deselecting handler is attached once,
        // at construction.
        this.tabControl.Deselecting += new TabControlCancelEventHandler(OnTab_Control_Deselecting);
    }

    private FormatCellsTab ActiveTab
    {
        get 
        {
            var selectedTab = this.tabControl.SelectedTab;
            // A page must be selected when this runs, since SelectedTab is dereferenced.
            return (FormatCellsTab)selectedTab.Tag;
        }
     }
    #endregion

    #region Events

    protected override void OnClosed(System.EventArgs e)
    {
        // Saves the page that was showing so the owner can reopen the dialog on it; this happens
        // on every close, whether through OK or Cancel.
        this.OwnerSpread.LastFormatCellsTab = this.ActiveTab;
        base.OnClosed(e);
    }

    private void OnTab_Control_Deselecting(object sender, TabControlCancelEventArgs e)
    {
        // Each page holds its editor as its only child, so Controls[0] is that editor.
        var control = this.tabControl.SelectedTab.Controls[0];
        // A null from the null-conditional call is not equal to false, so pages whose editor is
        // not an IDataAcceptor never block switching; only an explicit false from ValidateData
        // keeps the user on the page.
        e.Cancel = ((control as IDataAcceptor)?.ValidateData() == false);
    }

    private void OnButtonOK_Click(object sender, System.EventArgs e)
    {
        var control = this._control;

        ControlShape shape = control.Parent as ControlShape;
        if (shape != null)
        {
            // Only the shown page is validated here; the other pages were checked by the
            // Deselecting handler when the user left them.
            IDataAcceptor editor2 = this.tabControl.SelectedTab.Controls[0] as IDataAcceptor;
            if (((editor2 != null) && !editor2.ValidateData()))
            {
                // Returning without Close keeps the dialog open, because btnOK has no DialogResult
                // and nothing else closes it.
                return;
            }

            // Editors write into a clone, so the live shape is unchanged until the command runs;
            // the command holds both the original and the clone.
            Shape shapeNew = shape.Clone();
            var formatCommand = new FormatControlCommand(shape, shapeNew);

            TabControl.TabPageCollection tabs = this.tabControl.TabPages;
            for (int i = 0, n = tabs.Count; i < n; i++)
            {
                var page = tabs[i].Controls[0];
                IDataAcceptor editor = page as IDataAcceptor;

                if (editor != null)
                {
                    // Each editor receives the clone first and then the command.
                    editor.AcceptData(shapeNew);
                    editor.AcceptData(formatCommand);
                }
            }

            // Applies the collected edits through the spread's undo manager rather than directly.
            spread.UndoManager.Execute(formatCommand);
        }
        // Also reached when the parent is not a ControlShape, in which case nothing is applied.
        this.Close();
    }

    private void OnButtonCancel_Click(object sender, System.EventArgs e)
    {
        this.Close();
    }
    #endregion

    #region IDisposable Members
    /// <summary>
    /// Overriden to dispose components.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (this.components != null)
                this.components.Dispose();
        }
        base.Dispose(disposing);
    }
    #endregion

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.tabControl = new System.Windows.Forms.TabControl();
        this.btnCancel = new System.Windows.Forms.Button();
        this.btnOK = new System.Windows.Forms.Button();
        this.tabSize = new System.Windows.Forms.TabPage();
        this.tabpageProtection = new System.Windows.Forms.TabPage();
        this.tabpageProperties = new System.Windows.Forms.TabPage();
        this.tabPageAltText = new System.Windows.Forms.TabPage();
        this.tblMain = new System.Windows.Forms.TableLayoutPanel();
        this.tabControl.SuspendLayout();
        this.tblMain.SuspendLayout();
        this.SuspendLayout();
        // tblMain
        this.tblMain.AutoSize = true;
        this.tblMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tblMain.ColumnCount = 3;
        this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tblMain.Controls.Add(this.tabControl, 0, 0);
        this.tblMain.Controls.Add(this.btnOK, 1, 1);
        this.tblMain.Controls.Add(this.btnCancel, 2, 1);
        this.tblMain.Name = "tblMain";
        this.tblMain.RowCount = 2;
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tblMain.Dock = DockStyle.Fill;
        this.tblMain.TabIndex = 0;
        // tabControl
        this.tblMain.SetColumnSpan(this.tabControl, 3);
        this.tabControl.Name = "tabMain";
        this.tabControl.SelectedIndex = 0;
        this.tabControl.Dock = DockStyle.Fill;
        this.tabControl.TabIndex = 1;
        // btnCancel
        this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
        this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.TabIndex = 3;
        this.btnCancel.Text = "Cancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnCancel.Click += new System.EventHandler(this.OnButtonCancel_Click);
        // btnOK
        this.btnOK.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
        this.btnOK.Name = "btnOK";
        this.btnOK.TabIndex = 2;
        this.btnOK.Text = "OK";
        this.btnOK.UseVisualStyleBackColor = true;
        this.btnOK.Click += new System.EventHandler(this.OnButtonOK_Click);
        // tabSize
        this.tabSize.Name = TAB_SIZE;
        this.tabSize.UseVisualStyleBackColor = true;
        // tabpageProtection
        this.tabpageProtection.Name = TAB_PROTECTION;
        this.tabpageProtection.UseVisualStyleBackColor = true;
        // tabpageProperties
        this.tabpageProperties.Name = TAB_PROPERTIES;
        this.tabpageProperties.UseVisualStyleBackColor = true;
        // tabPageAltText
        this.tabPageAltText.Name = "tabAlttext";
        this.tabPageAltText.UseVisualStyleBackColor = true;
        // FormatControlDialog
        this.UpdateCultureStrings();
        this.AcceptButton = this.btnOK;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.CancelButton = this.btnCancel;
        this.AutoSize = true;
        this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.MinimumSize = new System.Drawing.Size(450, 500);
        this.Controls.Add(this.tblMain);
        this.Name = "FormatControlDialog";
        this.StartPosition = FormStartPosition.CenterParent;
        this.tabControl.ResumeLayout(false);
        this.tblMain.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    #endregion

    #region Fields

    /// <summary>
    /// Vertical padding of every page, scaled with the form's DPI.
    /// </summary>
    private int vpadding;
    /// <summary>
    /// The form control being edited; BuildTabs sets it, and the OK handler and the Control and
    /// Margins editors read it.
    /// </summary>
    private GrapeCity.Spreadsheet.FormControls.Control _control;

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.TabControl tabControl;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Button btnOK;
    /// <summary>
    /// Designer-created pages that the AddPage methods fill and add; the other pages are created
    /// per call in BuildTabs and AddPageControl.
    /// </summary>
    private System.Windows.Forms.TabPage tabSize;
    private System.Windows.Forms.TabPage tabpageProtection;
    private System.Windows.Forms.TabPage tabpageProperties;
    private System.Windows.Forms.TabPage tabPageAltText;
    private System.Windows.Forms.TableLayoutPanel tblMain;
    #endregion
}
