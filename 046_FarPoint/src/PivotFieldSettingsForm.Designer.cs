partial class PivotFieldSettingsForm {
  private System.ComponentModel.IContainer components;
  private System.Windows.Forms.TableLayoutPanel tblMain;
  private System.Windows.Forms.Label lblSourceName;
  private System.Windows.Forms.Label lblSourceNameValue;
  private System.Windows.Forms.Label lblCustomName;
  private System.Windows.Forms.TextBox txtCustomName;
  private System.Windows.Forms.TabControl tabMain;
  private System.Windows.Forms.TabPage tabPageSubtotalsAndFilters;
  private System.Windows.Forms.TableLayoutPanel tblSubtotalsAndFilters;
  private System.Windows.Forms.Label lblSubtotals;
  private System.Windows.Forms.Panel pnlSubtotalsLine;
  private System.Windows.Forms.TableLayoutPanel pnlSubtotals;
  private System.Windows.Forms.RadioButton rdoAutomatic;
  private System.Windows.Forms.RadioButton rdoNone;
  private System.Windows.Forms.RadioButton rdoCustom;
  private System.Windows.Forms.TableLayoutPanel tblSelectFunction;
  private System.Windows.Forms.Label lblSelectFunctions;
  private System.Windows.Forms.ListBox lstFunctions;
  private System.Windows.Forms.Label lblFilter;
  private System.Windows.Forms.Panel pnlFilterLine;
  private System.Windows.Forms.CheckBox chkIncludeNewItems;
  private System.Windows.Forms.TabPage tabPageLayoutAndPrint;
  private System.Windows.Forms.TableLayoutPanel tblLayoutAndPrint;
  private System.Windows.Forms.Label lblLayout;
  private System.Windows.Forms.Panel pnlLayoutLine;
  private System.Windows.Forms.Panel pnlLayout;
  private System.Windows.Forms.TableLayoutPanel tblLayout;
  private System.Windows.Forms.RadioButton rdoShowInOutlineForm;
  private System.Windows.Forms.CheckBox chkDisplayLabels;
  private System.Windows.Forms.CheckBox chkDisplaySubtotals;
  private System.Windows.Forms.RadioButton rdoShowInTabularForm;
  private System.Windows.Forms.CheckBox chkShowItemsNoData;
  private System.Windows.Forms.CheckBox chkRepeatItemLabels;
  private System.Windows.Forms.CheckBox chkInsertBlankLine;
  private System.Windows.Forms.Label lblPrint;
  private System.Windows.Forms.Panel pnlPrintLine;
  private System.Windows.Forms.CheckBox chkInsertPageBreak;
  private System.Windows.Forms.TableLayoutPanel tblButtons;
  private System.Windows.Forms.Button btnNumberFormat;
  private System.Windows.Forms.Button btnOk;
  private System.Windows.Forms.Button btnCancel;

  protected override void Dispose(bool disposing) {
    if (disposing && (components != null))
      components.Dispose();
    base.Dispose(disposing);
  }

  private void InitializeComponent() {
    tblMain = new System.Windows.Forms.TableLayoutPanel();
    lblSourceNameValue = new System.Windows.Forms.Label();
    lblSourceName = new System.Windows.Forms.Label();
    lblCustomName = new System.Windows.Forms.Label();
    tabMain = new System.Windows.Forms.TabControl();
    tabPageSubtotalsAndFilters = new System.Windows.Forms.TabPage();
    tblSubtotalsAndFilters = new System.Windows.Forms.TableLayoutPanel();
    lblSubtotals = new System.Windows.Forms.Label();
    pnlSubtotalsLine = new System.Windows.Forms.Panel();
    pnlSubtotals = new System.Windows.Forms.TableLayoutPanel();
    rdoAutomatic = new System.Windows.Forms.RadioButton();
    rdoNone = new System.Windows.Forms.RadioButton();
    rdoCustom = new System.Windows.Forms.RadioButton();
    tblSelectFunction = new System.Windows.Forms.TableLayoutPanel();
    lblSelectFunctions = new System.Windows.Forms.Label();
    lstFunctions = new System.Windows.Forms.ListBox();
    lblFilter = new System.Windows.Forms.Label();
    pnlFilterLine = new System.Windows.Forms.Panel();
    chkIncludeNewItems = new System.Windows.Forms.CheckBox();
    tabPageLayoutAndPrint = new System.Windows.Forms.TabPage();
    tblLayoutAndPrint = new System.Windows.Forms.TableLayoutPanel();
    lblLayout = new System.Windows.Forms.Label();
    pnlLayoutLine = new System.Windows.Forms.Panel();
    pnlLayout = new System.Windows.Forms.Panel();
    tblLayout = new System.Windows.Forms.TableLayoutPanel();
    rdoShowInOutlineForm = new System.Windows.Forms.RadioButton();
    chkDisplayLabels = new System.Windows.Forms.CheckBox();
    chkDisplaySubtotals = new System.Windows.Forms.CheckBox();
    rdoShowInTabularForm = new System.Windows.Forms.RadioButton();
    chkRepeatItemLabels = new System.Windows.Forms.CheckBox();
    chkInsertBlankLine = new System.Windows.Forms.CheckBox();
    chkShowItemsNoData = new System.Windows.Forms.CheckBox();
    lblPrint = new System.Windows.Forms.Label();
    pnlPrintLine = new System.Windows.Forms.Panel();
    chkInsertPageBreak = new System.Windows.Forms.CheckBox();
    txtCustomName = new System.Windows.Forms.TextBox();
    tblButtons = new System.Windows.Forms.TableLayoutPanel();
    btnNumberFormat = new System.Windows.Forms.Button();
    btnOk = new System.Windows.Forms.Button();
    btnCancel = new System.Windows.Forms.Button();

    tblMain.SuspendLayout();
    tabMain.SuspendLayout();
    tabPageSubtotalsAndFilters.SuspendLayout();
    tblSubtotalsAndFilters.SuspendLayout();
    pnlSubtotals.SuspendLayout();
    tblSelectFunction.SuspendLayout();
    tabPageLayoutAndPrint.SuspendLayout();
    tblLayoutAndPrint.SuspendLayout();
    pnlLayout.SuspendLayout();
    tblLayout.SuspendLayout();
    tblButtons.SuspendLayout();
    SuspendLayout();

    // tblMain
    tblMain.ColumnCount = 2;
    tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
    tblMain.Controls.Add(lblSourceNameValue, 1, 0);
    tblMain.Controls.Add(lblSourceName, 0, 0);
    tblMain.Controls.Add(lblCustomName, 0, 1);
    tblMain.Controls.Add(txtCustomName, 1, 1);
    tblMain.Controls.Add(tabMain, 0, 2);
    tblMain.Controls.Add(tblButtons, 0, 3);
    tblMain.Dock = System.Windows.Forms.DockStyle.Fill;
    tblMain.Location = new System.Drawing.Point(3, 3);
    tblMain.Name = "tblMain";
    tblMain.Padding = new System.Windows.Forms.Padding(3);
    tblMain.RowCount = 4;
    tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
    tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
    tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
    tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
    tblMain.Size = new System.Drawing.Size(395, 374);
    tblMain.AutoSize = true;
    tblMain.TabIndex = 0;

    // lblSourceNameValue
    lblSourceNameValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
    lblSourceNameValue.AutoSize = true;
    lblSourceNameValue.Location = new System.Drawing.Point(85, 8);
    lblSourceNameValue.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
    lblSourceNameValue.Name = "lblSourceNameValue";
    lblSourceNameValue.Size = new System.Drawing.Size(41, 13);
    lblSourceNameValue.TabIndex = 2;
    lblSourceNameValue.Text = "Source";

    // lblSourceName
    lblSourceName.Anchor = System.Windows.Forms.AnchorStyles.Left;
    lblSourceName.AutoSize = true;
    lblSourceName.Location = new System.Drawing.Point(6, 8);
    lblSourceName.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
    lblSourceName.Name = "lblSourceName";
    lblSourceName.Size = new System.Drawing.Size(75, 13);
    lblSourceName.TabIndex = 0;
    lblSourceName.Text = "Source Name:";

    // lblCustomName
    lblCustomName.Anchor = System.Windows.Forms.AnchorStyles.Left;
    lblCustomName.AutoSize = true;
    lblCustomName.Location = new System.Drawing.Point(6, 32);
    lblCustomName.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
    lblCustomName.Name = "lblCustomName";
    lblCustomName.Size = new System.Drawing.Size(76, 13);
    lblCustomName.TabIndex = 3;
    lblCustomName.Text = "Custom Na&me:";

    // tabMain
    tblMain.SetColumnSpan(tabMain, 2);
    tabMain.Controls.Add(tabPageSubtotalsAndFilters);
    tabMain.Controls.Add(tabPageLayoutAndPrint);
    tabMain.Dock = System.Windows.Forms.DockStyle.Fill;
    tabMain.Location = new System.Drawing.Point(6, 55);
    tabMain.Name = "tabMain";
    tabMain.Padding = new System.Drawing.Point(6, 3);
    tabMain.SelectedIndex = 0;
    tabMain.Size = new System.Drawing.Size(383, 277);
    tabMain.TabIndex = 5;

    // tabPageSubtotalsAndFilters
    tabPageSubtotalsAndFilters.Controls.Add(tblSubtotalsAndFilters);
    tabPageSubtotalsAndFilters.Location = new System.Drawing.Point(4, 22);
    tabPageSubtotalsAndFilters.Name = "tabPageSubtotalsAndFilters";
    tabPageSubtotalsAndFilters.RightToLeft = System.Windows.Forms.RightToLeft.No;
    tabPageSubtotalsAndFilters.Size = new System.Drawing.Size(375, 251);
    tabPageSubtotalsAndFilters.TabIndex = 0;
    tabPageSubtotalsAndFilters.Text = "Subtotals & Filters ";
    tabPageSubtotalsAndFilters.UseVisualStyleBackColor = true;

    // tblSubtotalsAndFilters
    tblSubtotalsAndFilters.ColumnCount = 1;
    tblSubtotalsAndFilters.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
    tblSubtotalsAndFilters.Controls.Add(lblSubtotals, 0, 0);
    tblSubtotalsAndFilters.Controls.Add(pnlSubtotalsLine, 0, 1);
    tblSubtotalsAndFilters.Controls.Add(pnlSubtotals, 0, 2);
    tblSubtotalsAndFilters.Controls.Add(tblSelectFunction, 0, 3);
    tblSubtotalsAndFilters.Controls.Add(lblFilter, 0, 4);
    tblSubtotalsAndFilters.Controls.Add(pnlFilterLine, 0, 5);
    tblSubtotalsAndFilters.Controls.Add(chkIncludeNewItems, 0, 6);
    tblSubtotalsAndFilters.Dock = System.Windows.Forms.DockStyle.Fill;
    tblSubtotalsAndFilters.Location = new System.Drawing.Point(0, 0);
    tblSubtotalsAndFilters.Name = "tblSubtotalsAndFilters";
    tblSubtotalsAndFilters.RowCount = 7;
    tblSubtotalsAndFilters.RowStyles.Add(new System.Windows.Forms.RowStyle());
    tblSubtotalsAndFilters.RowStyles.Add(new System.Windows.Forms.RowStyle());
    tblSubtotalsAndFilters.RowStyles.Add(new System.Windows.Forms.RowStyle());
    tblSubtotalsAndFilters.RowStyles.Add(new System.Windows.Forms.RowStyle());
    tblSubtotalsAndFilters.RowStyles.Add(new System.Windows.Forms.RowStyle());
    tblSubtotalsAndFilters.RowStyles.Add(new System.Windows.Forms.RowStyle());
    tblSubtotalsAndFilters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
    tblSubtotalsAndFilters.AutoSize = true;
    tblSubtotalsAndFilters.Size = new System.Drawing.Size(375, 251);
    tblSubtotalsAndFilters.TabIndex = 0;

    // lblSubtotals
    lblSubtotals.Anchor = System.Windows.Forms.AnchorStyles.Left;
    lblSubtotals.AutoSize = true;
    lblSubtotals.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    lblSubtotals.Location = new System.Drawing.Point(0, 8);
    lblSubtotals.Margin = new System.Windows.Forms.Padding(0, 8, 3, 0);
    lblSubtotals.Name = "lblSubtotals";
    lblSubtotals.Size = new System.Drawing.Size(60, 13);
    lblSubtotals.TabIndex = 0;
    lblSubtotals.Text = "Subtotals";

    // pnlSubtotalsLine
    pnlSubtotalsLine.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
    pnlSubtotalsLine.BackColor = System.Drawing.SystemColors.ScrollBar;
    pnlSubtotalsLine.Location = new System.Drawing.Point(3, 24);
    pnlSubtotalsLine.Name = "pnlSubtotalsLine";
    pnlSubtotalsLine.Size = new System.Drawing.Size(369, 1);
    pnlSubtotalsLine.TabIndex = 1;

    // pnlSubtotals
    pnlSubtotals.Margin = new System.Windows.Forms.Padding(0);
    pnlSubtotals.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    pnlSubtotals.RowStyles.Add(new System.Windows.Forms.RowStyle());
    pnlSubtotals.AutoSize = true;
    pnlSubtotals.Controls.Add(rdoAutomatic, 0, 0);
    pnlSubtotals.Controls.Add(rdoNone, 0, 1);
    pnlSubtotals.Controls.Add(rdoCustom, 0, 2);
    pnlSubtotals.Dock = System.Windows.Forms.DockStyle.Fill;
    pnlSubtotals.Location = new System.Drawing.Point(3, 28);
    pnlSubtotals.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
    pnlSubtotals.Name = "pnlSubtotals";
    pnlSubtotals.Size = new System.Drawing.Size(369, 51);
    pnlSubtotals.TabIndex = 2;

    // rdoCustom
    rdoCustom.AutoSize = true;
    rdoCustom.Dock = System.Windows.Forms.DockStyle.Top;
    rdoCustom.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
    rdoCustom.Location = new System.Drawing.Point(0, 34);
    rdoCustom.Name = "rdoCustom";
    rdoCustom.Size = new System.Drawing.Size(369, 17);
    rdoCustom.TabIndex = 2;
    rdoCustom.Text = "&Custom";
    rdoCustom.UseVisualStyleBackColor = true;
    rdoCustom.CheckedChanged += new System.EventHandler(rdoCustom_CheckedChanged);

    // rdoNone
    rdoNone.AutoSize = true;
    rdoNone.Dock = System.Windows.Forms.DockStyle.Top;
    rdoNone.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
    rdoNone.Location = new System.Drawing.Point(0, 17);
    rdoNone.Name = "rdoNone";
    rdoNone.Size = new System.Drawing.Size(369, 17);
    rdoNone.TabIndex = 1;
    rdoNone.Text = "Non&e";
    rdoNone.UseVisualStyleBackColor = true;

    // rdoAutomatic
    rdoAutomatic.AutoSize = true;
    rdoAutomatic.Checked = true;
    rdoAutomatic.Dock = System.Windows.Forms.DockStyle.Top;
    rdoAutomatic.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
    rdoAutomatic.Location = new System.Drawing.Point(0, 0);
    rdoAutomatic.Name = "rdoAutomatic";
    rdoAutomatic.Size = new System.Drawing.Size(369, 17);
    rdoAutomatic.TabIndex = 0;
    rdoAutomatic.TabStop = true;
    rdoAutomatic.Text = "&Automatic";
    rdoAutomatic.UseVisualStyleBackColor = true;

    // tblSelectFunction
    tblSelectFunction.ColumnCount = 2;
    tblSelectFunction.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    tblSelectFunction.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
    tblSelectFunction.Controls.Add(lblSelectFunctions, 1, 0);
    tblSelectFunction.Controls.Add(lstFunctions, 1, 1);
    tblSelectFunction.Dock = System.Windows.Forms.DockStyle.Fill;
    tblSelectFunction.Location = new System.Drawing.Point(0, 82);
    tblSelectFunction.Margin = new System.Windows.Forms.Padding(0);
    tblSelectFunction.Name = "tblSelectFunction";
    tblSelectFunction.RowCount = 2;
    tblSelectFunction.RowStyles.Add(new System.Windows.Forms.RowStyle());
    tblSelectFunction.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
    tblSelectFunction.Size = new System.Drawing.Size(375, 108);
    tblSelectFunction.AutoSize = true;
    tblSelectFunction.TabIndex = 3;

    // lblSelectFunctions
    lblSelectFunctions.Anchor = System.Windows.Forms.AnchorStyles.Left;
    lblSelectFunctions.AutoSize = true;
    lblSelectFunctions.Location = new System.Drawing.Point(18, 0);
    lblSelectFunctions.Margin = new System.Windows.Forms.Padding(21, 0, 0, 3);
    lblSelectFunctions.Name = "lblSelectFunctions";
    lblSelectFunctions.Size = new System.Drawing.Size(145, 13);
    lblSelectFunctions.TabIndex = 0;
    lblSelectFunctions.Text = "Select one or more functions:";

    // lstFunctions
    lstFunctions.Dock = System.Windows.Forms.DockStyle.Left;
    lstFunctions.FormattingEnabled = true;
    lstFunctions.Location = new System.Drawing.Point(21, 16);
    lstFunctions.Margin = new System.Windows.Forms.Padding(24, 0, 0, 0);
    lstFunctions.Name = "lstFunctions";
    lstFunctions.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
    lstFunctions.Size = new System.Drawing.Size(300, 110);
    lstFunctions.TabIndex = 1;

    // lblFilter
    lblFilter.AutoSize = true;
    lblFilter.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    lblFilter.Location = new System.Drawing.Point(0, 193);
    lblFilter.Margin = new System.Windows.Forms.Padding(0, 1, 3, 1);
    lblFilter.Name = "lblFilter";
    lblFilter.Size = new System.Drawing.Size(35, 13);
    lblFilter.TabIndex = 4;
    lblFilter.Text = "Filter";

    // pnlFilterLine
    pnlFilterLine.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
    pnlFilterLine.BackColor = System.Drawing.SystemColors.ScrollBar;
    pnlFilterLine.Location = new System.Drawing.Point(3, 209);
    pnlFilterLine.Name = "pnlFilterLine";
    pnlFilterLine.Size = new System.Drawing.Size(369, 1);
    pnlFilterLine.TabIndex = 5;

    // chkIncludeNewItems
    chkIncludeNewItems.AutoSize = true;
    chkIncludeNewItems.Location = new System.Drawing.Point(3, 216);
    chkIncludeNewItems.Name = "chkIncludeNewItems";
    chkIncludeNewItems.Size = new System.Drawing.Size(181, 17);
    chkIncludeNewItems.TabIndex = 6;
    chkIncludeNewItems.Text = "&Include new items in manual filter";
    chkIncludeNewItems.UseVisualStyleBackColor = true;

    // tabPageLayoutAndPrint
    tabPageLayoutAndPrint.Controls.Add(tblLayoutAndPrint);
    tabPageLayoutAndPrint.Location = new System.Drawing.Point(4, 22);
    tabPageLayoutAndPrint.Name = "tabPageLayoutAndPrint";
    tabPageLayoutAndPrint.Size = new System.Drawing.Size(375, 251);
    tabPageLayoutAndPrint.TabIndex = 1;
    tabPageLayoutAndPrint.Text = "Layout & Print ";
    tabPageLayoutAndPrint.UseVisualStyleBackColor = true;

    // tblLayoutAndPrint
    tblLayoutAndPrint.AutoSize = true;
    tblLayoutAndPrint.ColumnCount = 1;
    tblLayoutAndPrint.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
    tblLayoutAndPrint.Controls.Add(lblLayout, 0, 0);
    tblLayoutAndPrint.Controls.Add(pnlLayoutLine, 0, 1);
    tblLayoutAndPrint.Controls.Add(pnlLayout, 0, 2);
    tblLayoutAndPrint.Controls.Add(lblPrint, 0, 3);
    tblLayoutAndPrint.Controls.Add(pnlPrintLine, 0, 4);
    tblLayoutAndPrint.Controls.Add(chkInsertPageBreak, 0, 5);
    tblLayoutAndPrint.Dock = System.Windows.Forms.DockStyle.Fill;
    tblLayoutAndPrint.Location = new System.Drawing.Point(0, 0);
    tblLayoutAndPrint.Name = "tblLayoutAndPrint";
    tblLayoutAndPrint.RowCount = 6;
    tblLayoutAndPrint.RowStyles.Add(new System.Windows.Forms.RowStyle());
    tblLayoutAndPrint.RowStyles.Add(new System.Windows.Forms.RowStyle());
    tblLayoutAndPrint.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
    tblLayoutAndPrint.RowStyles.Add(new System.Windows.Forms.RowStyle());
    tblLayoutAndPrint.RowStyles.Add(new System.Windows.Forms.RowStyle());
    tblLayoutAndPrint.RowStyles.Add(new System.Windows.Forms.RowStyle());
    tblLayoutAndPrint.Size = new System.Drawing.Size(375, 251);
    tblLayoutAndPrint.TabIndex = 0;

    // lblLayout
    lblLayout.Anchor = System.Windows.Forms.AnchorStyles.Left;
    lblLayout.AutoSize = true;
    lblLayout.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    lblLayout.Location = new System.Drawing.Point(0, 8);
    lblLayout.Margin = new System.Windows.Forms.Padding(0, 8, 3, 0);
    lblLayout.Name = "lblLayout";
    lblLayout.Size = new System.Drawing.Size(45, 13);
    lblLayout.TabIndex = 0;
    lblLayout.Text = "Layout";

    // pnlLayoutLine
    pnlLayoutLine.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
    pnlLayoutLine.BackColor = System.Drawing.SystemColors.ScrollBar;
    pnlLayoutLine.Location = new System.Drawing.Point(3, 24);
    pnlLayoutLine.Name = "pnlLayoutLine";
    pnlLayoutLine.Size = new System.Drawing.Size(369, 1);
    pnlLayoutLine.TabIndex = 1;

    // pnlLayout
    pnlLayout.Controls.Add(tblLayout);
    pnlLayout.Dock = System.Windows.Forms.DockStyle.Fill;
    pnlLayout.Location = new System.Drawing.Point(0, 28);
    pnlLayout.Margin = new System.Windows.Forms.Padding(0);
    pnlLayout.Name = "pnlLayout";
    pnlLayout.Size = new System.Drawing.Size(375, 177);
    pnlLayout.AutoSize = true;
    pnlLayout.TabIndex = 2;

    // tblLayout
    tblLayout.ColumnCount = 2;
    tblLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    tblLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
    tblLayout.Controls.Add(rdoShowInOutlineForm, 0, 0);
    tblLayout.Controls.Add(chkDisplayLabels, 1, 1);
    tblLayout.Controls.Add(chkDisplaySubtotals, 1, 2);
    tblLayout.Controls.Add(rdoShowInTabularForm, 0, 3);
    tblLayout.Controls.Add(chkRepeatItemLabels, 0, 5);
    tblLayout.Controls.Add(chkInsertBlankLine, 0, 6);
    tblLayout.Controls.Add(chkShowItemsNoData, 0, 7);
    tblLayout.Dock = System.Windows.Forms.DockStyle.Fill;
    tblLayout.Location = new System.Drawing.Point(0, 0);
    tblLayout.Margin = new System.Windows.Forms.Padding(0);
    tblLayout.Name = "tblLayout";
    tblLayout.RowCount = 9;
    tblLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
    tblLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
    tblLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
    tblLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
    tblLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 6F));
    tblLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
    tblLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
    tblLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
    tblLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
    tblLayout.AutoSize = true;
    tblLayout.TabIndex = 0;

    // rdoShowInOutlineForm
    rdoShowInOutlineForm.Anchor = System.Windows.Forms.AnchorStyles.Left;
    rdoShowInOutlineForm.AutoSize = true;
    rdoShowInOutlineForm.Checked = true;
    tblLayout.SetColumnSpan(rdoShowInOutlineForm, 2);
    rdoShowInOutlineForm.Location = new System.Drawing.Point(3, 3);
    rdoShowInOutlineForm.Name = "rdoShowInOutlineForm";
    rdoShowInOutlineForm.Size = new System.Drawing.Size(172, 17);
    rdoShowInOutlineForm.TabIndex = 0;
    rdoShowInOutlineForm.TabStop = true;
    rdoShowInOutlineForm.Text = "&Show item labels in outline form";
    rdoShowInOutlineForm.UseVisualStyleBackColor = true;
    rdoShowInOutlineForm.CheckedChanged += new System.EventHandler(rdoShowInOutlineForm_CheckedChanged);

    // chkDisplayLabels
    chkDisplayLabels.Anchor = System.Windows.Forms.AnchorStyles.Left;
    chkDisplayLabels.AutoSize = true;
    chkDisplayLabels.Checked = true;
    chkDisplayLabels.CheckState = System.Windows.Forms.CheckState.Checked;
    chkDisplayLabels.Location = new System.Drawing.Point(23, 23);
    chkDisplayLabels.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
    chkDisplayLabels.Name = "chkDisplayLabels";
    chkDisplayLabels.Size = new System.Drawing.Size(343, 17);
    chkDisplayLabels.TabIndex = 1;
    chkDisplayLabels.Text = "&Display labels from the next field in the same column (compact form)";
    chkDisplayLabels.UseVisualStyleBackColor = true;

    // chkDisplaySubtotals
    chkDisplaySubtotals.AutoSize = true;
    chkDisplaySubtotals.Checked = true;
    chkDisplaySubtotals.CheckState = System.Windows.Forms.CheckState.Checked;
    chkDisplaySubtotals.Location = new System.Drawing.Point(23, 40);
    chkDisplaySubtotals.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
    chkDisplaySubtotals.Name = "chkDisplaySubtotals";
    chkDisplaySubtotals.Size = new System.Drawing.Size(222, 17);
    chkDisplaySubtotals.TabIndex = 2;
    chkDisplaySubtotals.Text = "Display sub&totals at the top of each group";
    chkDisplaySubtotals.UseVisualStyleBackColor = true;

    // rdoShowInTabularForm
    rdoShowInTabularForm.Anchor = System.Windows.Forms.AnchorStyles.Left;
    rdoShowInTabularForm.AutoSize = true;
    tblLayout.SetColumnSpan(rdoShowInTabularForm, 2);
    rdoShowInTabularForm.Location = new System.Drawing.Point(3, 60);
    rdoShowInTabularForm.Name = "rdoShowInTabularForm";
    rdoShowInTabularForm.Size = new System.Drawing.Size(173, 17);
    rdoShowInTabularForm.TabIndex = 3;
    rdoShowInTabularForm.Text = "Show &item labels in tabular form";
    rdoShowInTabularForm.UseVisualStyleBackColor = true;

    // chkRepeatItemLabels
    chkRepeatItemLabels.AutoSize = true;
    tblLayout.SetColumnSpan(chkRepeatItemLabels, 2);
    chkRepeatItemLabels.Location = new System.Drawing.Point(3, 86);
    chkRepeatItemLabels.Name = "chkRepeatItemLabels";
    chkRepeatItemLabels.Size = new System.Drawing.Size(113, 17);
    chkRepeatItemLabels.TabIndex = 4;
    chkRepeatItemLabels.Text = "&Repeat item labels";
    chkRepeatItemLabels.UseVisualStyleBackColor = true;

    // chkInsertBlankLine
    chkInsertBlankLine.AutoSize = true;
    tblLayout.SetColumnSpan(chkInsertBlankLine, 2);
    chkInsertBlankLine.Location = new System.Drawing.Point(3, 103);
    chkInsertBlankLine.Name = "chkInsertBlankLine";
    chkInsertBlankLine.Size = new System.Drawing.Size(198, 17);
    chkInsertBlankLine.TabIndex = 5;
    chkInsertBlankLine.Text = "Insert &blank line after each item label";
    chkInsertBlankLine.UseVisualStyleBackColor = true;

    // chkShowItemsNoData
    chkShowItemsNoData.Anchor = System.Windows.Forms.AnchorStyles.Left;
    chkShowItemsNoData.AutoSize = true;
    tblLayout.SetColumnSpan(chkShowItemsNoData, 2);
    chkShowItemsNoData.Location = new System.Drawing.Point(3, 120);
    chkShowItemsNoData.Name = "chkShowItemsNoData";
    chkShowItemsNoData.Size = new System.Drawing.Size(141, 17);
    chkShowItemsNoData.TabIndex = 6;
    chkShowItemsNoData.Text = "Sho&w items with no data";
    chkShowItemsNoData.UseVisualStyleBackColor = true;

    // lblPrint
    lblPrint.Anchor = System.Windows.Forms.AnchorStyles.Left;
    lblPrint.AutoSize = true;
    lblPrint.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    lblPrint.Location = new System.Drawing.Point(0, 208);
    lblPrint.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
    lblPrint.Name = "lblPrint";
    lblPrint.Size = new System.Drawing.Size(33, 13);
    lblPrint.TabIndex = 3;
    lblPrint.Text = "Print";
    lblPrint.Visible = false;

    // pnlPrintLine
    pnlPrintLine.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
    pnlPrintLine.BackColor = System.Drawing.SystemColors.ScrollBar;
    pnlPrintLine.Location = new System.Drawing.Point(3, 224);
    pnlPrintLine.Name = "pnlPrintLine";
    pnlPrintLine.Size = new System.Drawing.Size(369, 1);
    pnlPrintLine.TabIndex = 4;
    pnlPrintLine.Visible = false;

    // chkInsertPageBreak
    chkInsertPageBreak.AutoSize = true;
    chkInsertPageBreak.Location = new System.Drawing.Point(3, 231);
    chkInsertPageBreak.Name = "chkInsertPageBreak";
    chkInsertPageBreak.Size = new System.Drawing.Size(182, 17);
    chkInsertPageBreak.TabIndex = 5;
    chkInsertPageBreak.Text = "Insert &page break after each item";
    chkInsertPageBreak.UseVisualStyleBackColor = true;
    chkInsertPageBreak.Visible = false;

    // txtCustomName
    txtCustomName.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
    txtCustomName.Location = new System.Drawing.Point(88, 29);
    txtCustomName.Name = "txtCustomName";
    txtCustomName.Size = new System.Drawing.Size(301, 20);
    txtCustomName.TabIndex = 4;

    // tblButtons
    tblButtons.ColumnCount = 3;
    tblMain.SetColumnSpan(tblButtons, 2);
    tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
    tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    tblButtons.Controls.Add(btnNumberFormat, 0, 0);
    tblButtons.Controls.Add(btnOk, 1, 0);
    tblButtons.Controls.Add(btnCancel, 2, 0);
    tblButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
    tblButtons.Location = new System.Drawing.Point(3, 335);
    tblButtons.Margin = new System.Windows.Forms.Padding(0, 6, 0, 3);
    tblButtons.Name = "tblButtons";
    tblButtons.RowCount = 1;
    tblButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
    tblButtons.AutoSize = true;
    tblButtons.TabIndex = 6;

    // btnNumberFormat
    btnNumberFormat.AutoSize = true;
    btnNumberFormat.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
    btnNumberFormat.Location = new System.Drawing.Point(3, 11);
    btnNumberFormat.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
    btnNumberFormat.MinimumSize = new System.Drawing.Size(90, 25);
    btnNumberFormat.Name = "btnNumberFormat";
    btnNumberFormat.Size = new System.Drawing.Size(90, 25);
    btnNumberFormat.TabIndex = 0;
    btnNumberFormat.Text = "&Number Format";
    btnNumberFormat.UseVisualStyleBackColor = true;
    btnNumberFormat.Visible = false;

    // btnOk
    btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
    btnOk.Location = new System.Drawing.Point(227, 11);
    btnOk.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
    btnOk.MinimumSize = new System.Drawing.Size(75, 25);
    btnOk.Name = "btnOk";
    btnOk.Size = new System.Drawing.Size(75, 25);
    btnOk.TabIndex = 1;
    btnOk.Text = "OK";
    btnOk.UseVisualStyleBackColor = true;

    // btnCancel
    btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
    btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
    btnCancel.Location = new System.Drawing.Point(308, 11);
    btnCancel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
    btnCancel.MinimumSize = new System.Drawing.Size(75, 25);
    btnCancel.Name = "btnCancel";
    btnCancel.Size = new System.Drawing.Size(75, 25);
    btnCancel.TabIndex = 2;
    btnCancel.Text = "Cancel";
    btnCancel.UseVisualStyleBackColor = true;

    // PivotFieldSettingsForm
    AcceptButton = btnOk;
    AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
    AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
    AutoSize = true;
    CancelButton = btnCancel;
    ClientSize = new System.Drawing.Size(417, 419);
    Controls.Add(tblMain);
    FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
    MaximizeBox = false;
    MinimizeBox = false;
    Name = "PivotFieldSettingsForm";
    Padding = new System.Windows.Forms.Padding(3);
    ShowIcon = false;
    Text = "Field Settings";
    Load += new System.EventHandler(PivotFieldSettings_Load);

    tblMain.ResumeLayout(false);
    tabMain.ResumeLayout(false);
    tabPageSubtotalsAndFilters.ResumeLayout(false);
    tblSubtotalsAndFilters.ResumeLayout(false);
    pnlSubtotals.ResumeLayout(false);
    tblSelectFunction.ResumeLayout(false);
    tabPageLayoutAndPrint.ResumeLayout(false);
    tblLayoutAndPrint.ResumeLayout(false);
    pnlLayout.ResumeLayout(false);
    tblLayout.ResumeLayout(false);
    tblButtons.ResumeLayout(false);
    ResumeLayout(false);
  }
}
