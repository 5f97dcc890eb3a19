/*
 * A modal WinForms dialog that gathers barcode options on six tabs (Code39, Code49, ITF, PDF417,
 * QRCode, UPC) and records whether the user confirmed. The constructor builds and wires the
 * controls, then loads a culture-specific resource set and replaces the designer captions with
 * localized strings. OK stores the accepted flag and the current tab in selectedTab, and
 * OnFormLoad selects that tab when the form next loads. The PDF417 row and column fields and the
 * QR version field use the nested up-down, which accepts -1 plus one real range. Their validation
 * handlers reset out-of-range typed values to -1.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Threading;
using System.Resources;
using System.Windows.Forms;
using System.Drawing;
using FarPoint.Win.Spread.Dialogs;
internal class BarcodeDetailsDialog : Form
{
    /// <summary>
    /// Stays null until LoadResourceSet assigns it, and can stay null afterwards.
    /// ApplyLocalizedText skips all work while it is null.
    /// </summary>
    private ResourceSet resourceSet = null;
	/// <summary>
	/// Written by OnOkClick and read by OnFormLoad through plain casts to and from the tab index,
	/// so the enum values must follow the order in which the tabs are added.
	/// </summary>
	internal DetailsTabControlSelectedIndex selectedTab;
	internal TabControl tabs;
	internal TabPage code39Tab;
	internal CheckBox fullAsciiCheckBox;
	internal TabPage code49Tab;
	internal CheckBox groupingCheckBox;
	internal NumericUpDown groupNoUpDown;
	internal Label groupNoLabel;
	internal TabPage itfTab;
	internal CheckBox bearerBarCheckBox;
	internal TabPage pdf417Tab;
	internal GroupBox pdfTypeGroup;
	internal RadioButton pdfSimpleRadio;
	internal RadioButton pdfNormalRadio;
	internal NumericUpDown errorLevelUpDown;
	internal Label errorLevelLabel;
	internal NumericUpDown rowUpDown;
	internal Label rowLabel;
	internal NumericUpDown columnUpDown;
	internal Label columnLabel;
	internal TabPage qrCodeTab;
	internal GroupBox maskPatternGroup;
	internal RadioButton mask111Radio;
	internal RadioButton mask110Radio;
	internal RadioButton mask101Radio;
	internal RadioButton mask100Radio;
	internal RadioButton mask010Radio;
	internal RadioButton mask001Radio;
	internal RadioButton mask000Radio;
	internal RadioButton maskAutoRadio;
	internal GroupBox errorLevelGroup;
	internal RadioButton errorHighRadio;
	internal RadioButton errorQualityRadio;
	internal RadioButton errorMediumRadio;
	internal RadioButton errorLowRadio;
	internal GroupBox modelGroup;
	internal RadioButton model2Radio;
	internal RadioButton model1Radio;
	internal NumericUpDown connectionNoUpDown;
	internal Label connectionNoLabel;
	internal NumericUpDown versionUpDown;
	internal Label versionLabel;
	internal TabPage upcTab;
	internal Label addValueLabel;
	internal TextBox addValueTextBox;
	internal GroupBox upcTypeGroup;
	internal RadioButton upcAdd5Radio;
	internal RadioButton upcAdd2Radio;
	internal RadioButton upcERadio;
	internal RadioButton upcARadio;
	internal Button okButton;
	internal Button cancelButton;
	internal CheckBox connectionCheckBox;
	internal RadioButton mask011Radio;
	/// <summary>
	/// Set to true only by OK and to false by Cancel, which Esc also triggers through CancelButton.
	/// Closing from the title bar leaves the previous value, which starts as false.
	/// </summary>
	private bool accepted;

	/// <summary>
	/// Each ranged up-down is built as (-1, -1, lo, hi), so its primary range holds only -1 and its
	/// secondary range holds the real values. For example, rows allow -1 or 3..90, columns -1 or
	/// 1..30, and version -1 or 1..40. The base Minimum is -1 and Maximum is int.MaxValue, so
	/// typing is barely limited, and only stepping and the Validating handlers enforce the ranges.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	private void InitializeComponent()
	{
		this.tabs = new TabControl();
		this.code39Tab = new TabPage();
		this.fullAsciiCheckBox = new CheckBox();
		this.code49Tab = new TabPage();
		this.groupingCheckBox = new CheckBox();
		this.groupingCheckBox.CheckedChanged += this.OnGroupingCheckedChanged;
		this.groupNoUpDown = new NumericUpDown();
		this.groupNoLabel = new Label();
		this.itfTab = new TabPage();
		this.bearerBarCheckBox = new CheckBox();
		this.pdf417Tab = new TabPage();
		this.pdf417Tab.Click += this.OnPdf417TabClick;
		this.pdfTypeGroup = new GroupBox();
		this.pdfSimpleRadio = new RadioButton();
		this.pdfNormalRadio = new RadioButton();
		this.errorLevelUpDown = new NumericUpDown();
		this.errorLevelLabel = new Label();
		this.rowUpDown = new RangedNumericUpDown(-1, -1, 3, 90);
		this.rowUpDown.Validating += this.OnRowValidating;
		this.rowLabel = new Label();
		this.columnUpDown = new RangedNumericUpDown(-1, -1, 1, 30);
		this.columnUpDown.Validating += this.OnColumnValidating;
		this.columnLabel = new Label();
		this.qrCodeTab = new TabPage();
		this.connectionCheckBox = new CheckBox();
		this.connectionCheckBox.CheckedChanged += this.OnConnectionCheckedChanged;
		this.maskPatternGroup = new GroupBox();
		this.mask011Radio = new RadioButton();
		this.mask111Radio = new RadioButton();
		this.mask110Radio = new RadioButton();
		this.mask101Radio = new RadioButton();
		this.mask100Radio = new RadioButton();
		this.mask010Radio = new RadioButton();
		this.mask001Radio = new RadioButton();
		this.mask000Radio = new RadioButton();
		this.maskAutoRadio = new RadioButton();
		this.errorLevelGroup = new GroupBox();
		this.errorHighRadio = new RadioButton();
		this.errorQualityRadio = new RadioButton();
		this.errorMediumRadio = new RadioButton();
		this.errorLowRadio = new RadioButton();
		this.modelGroup = new GroupBox();
		this.model2Radio = new RadioButton();
		this.model2Radio.CheckedChanged += this.OnModel2CheckedChanged;
		this.model1Radio = new RadioButton();
		this.model1Radio.CheckedChanged += this.OnModel1CheckedChanged;
		this.connectionNoUpDown = new NumericUpDown();
		this.connectionNoLabel = new Label();
		this.versionUpDown = new RangedNumericUpDown(-1, -1, 1, 40);
		this.versionUpDown.Validating += this.OnVersionValidating;
		this.versionLabel = new Label();
		this.upcTab = new TabPage();
		this.addValueLabel = new Label();
		this.addValueTextBox = new TextBox();
		this.upcTypeGroup = new GroupBox();
		this.upcAdd5Radio = new RadioButton();
		this.upcAdd2Radio = new RadioButton();
		this.upcERadio = new RadioButton();
		this.upcARadio = new RadioButton();
		this.okButton = new Button();
		this.okButton.Click += this.OnOkClick;
		this.cancelButton = new Button();
		this.cancelButton.Click += this.OnCancelClick;
		this.tabs.SuspendLayout();
		this.code39Tab.SuspendLayout();
		this.code49Tab.SuspendLayout();
		((System.ComponentModel.ISupportInitialize) this.groupNoUpDown).BeginInit();
		this.itfTab.SuspendLayout();
		this.pdf417Tab.SuspendLayout();
		this.pdfTypeGroup.SuspendLayout();
		((System.ComponentModel.ISupportInitialize) this.errorLevelUpDown).BeginInit();
		((System.ComponentModel.ISupportInitialize) this.rowUpDown).BeginInit();
		((System.ComponentModel.ISupportInitialize) this.columnUpDown).BeginInit();
		this.qrCodeTab.SuspendLayout();
		this.maskPatternGroup.SuspendLayout();
		this.errorLevelGroup.SuspendLayout();
		this.modelGroup.SuspendLayout();
		((System.ComponentModel.ISupportInitialize) this.connectionNoUpDown).BeginInit();
		((System.ComponentModel.ISupportInitialize) this.versionUpDown).BeginInit();
		this.upcTab.SuspendLayout();
		this.upcTypeGroup.SuspendLayout();
		this.SuspendLayout();
		//
		//ct_barcode_DetailsTabControl
		//
		this.tabs.Controls.Add(this.code39Tab);
		this.tabs.Controls.Add(this.code49Tab);
		this.tabs.Controls.Add(this.itfTab);
		this.tabs.Controls.Add(this.pdf417Tab);
		this.tabs.Controls.Add(this.qrCodeTab);
		this.tabs.Controls.Add(this.upcTab);
		this.tabs.Location = new Point(12, 10);
		this.tabs.Name = "ct_barcode_DetailsTabControl";
		this.tabs.SelectedIndex = 0;
		this.tabs.Size = new Size(358, 288);
		this.tabs.TabIndex = 0;
		//
		//ct_barcode_DetailsTabCode39
		//
		this.code39Tab.Controls.Add(this.fullAsciiCheckBox);
		this.code39Tab.Location = new Point(4, 22);
		this.code39Tab.Name = "ct_barcode_DetailsTabCode39";
		this.code39Tab.Size = new Size(350, 262);
		this.code39Tab.TabIndex = 0;
		this.code39Tab.Text = "Code39";
		//
		//ct_barcode_DetailsFullAsciiCheckBox
		//
		this.fullAsciiCheckBox.AutoSize = true;
		this.fullAsciiCheckBox.Location = new Point(16, 16);
		this.fullAsciiCheckBox.Name = "ct_barcode_DetailsFullAsciiCheckBox";
		this.fullAsciiCheckBox.Size = new Size(79, 17);
		this.fullAsciiCheckBox.TabIndex = 5;
		this.fullAsciiCheckBox.Text = "&Full ASCII";
		//
		//ct_barcode_DetailsTabCode49
		//
		this.code49Tab.Controls.Add(this.groupingCheckBox);
		this.code49Tab.Controls.Add(this.groupNoUpDown);
		this.code49Tab.Controls.Add(this.groupNoLabel);
		this.code49Tab.Location = new Point(4, 22);
		this.code49Tab.Name = "ct_barcode_DetailsTabCode49";
		this.code49Tab.Size = new Size(350, 262);
		this.code49Tab.TabIndex = 1;
		this.code49Tab.Text = "Code49";
		//
		//ct_barcode_DetailsGroupingCheckBox
		//
		this.groupingCheckBox.AutoSize = true;
		this.groupingCheckBox.Location = new Point(16, 16);
		this.groupingCheckBox.Name = "ct_barcode_DetailsGroupingCheckBox";
		this.groupingCheckBox.Size = new Size(69, 17);
		this.groupingCheckBox.TabIndex = 0;
		this.groupingCheckBox.Text = "&Grouping";
		//
		//ct_barcode_DetailsGroupNoNumericUpDown
		//
		this.groupNoUpDown.Enabled = false;
		this.groupNoUpDown.Location = new Point(102, 39);
		this.groupNoUpDown.Maximum = 8;
		this.groupNoUpDown.Name = "ct_barcode_DetailsGroupNoNumericUpDown";
		this.groupNoUpDown.Size = new Size(43, 20);
		this.groupNoUpDown.TabIndex = 2;
		//
		//ct_barcode_DetailsGroupNoLabel
		//
		this.groupNoLabel.AutoSize = true;
		this.groupNoLabel.Location = new Point(23, 43);
		this.groupNoLabel.Name = "ct_barcode_DetailsGroupNoLabel";
		this.groupNoLabel.Size = new Size(56, 13);
		this.groupNoLabel.TabIndex = 1;
		this.groupNoLabel.Text = "Group &No:";
		//
		//ct_barcode_DetailsTabITF
		//
		this.itfTab.Controls.Add(this.bearerBarCheckBox);
		this.itfTab.Location = new Point(4, 22);
		this.itfTab.Name = "ct_barcode_DetailsTabITF";
		this.itfTab.Size = new Size(350, 262);
		this.itfTab.TabIndex = 2;
		this.itfTab.Text = "ITF";
		//
		//ct_barcode_DetailsBearerBarCheckBox
		//
		this.bearerBarCheckBox.AutoSize = true;
		this.bearerBarCheckBox.Checked = true;
		this.bearerBarCheckBox.CheckState = CheckState.Checked;
		this.bearerBarCheckBox.Location = new Point(16, 16);
		this.bearerBarCheckBox.Name = "ct_barcode_DetailsBearerBarCheckBox";
		this.bearerBarCheckBox.Size = new Size(80, 17);
		this.bearerBarCheckBox.TabIndex = 8;
		this.bearerBarCheckBox.Text = "&BearerBar";
		//
		//ct_barcode_DetailsTabPDF417
		//
		this.pdf417Tab.Controls.Add(this.pdfTypeGroup);
		this.pdf417Tab.Controls.Add(this.errorLevelUpDown);
		this.pdf417Tab.Controls.Add(this.errorLevelLabel);
		this.pdf417Tab.Controls.Add(this.rowUpDown);
		this.pdf417Tab.Controls.Add(this.rowLabel);
		this.pdf417Tab.Controls.Add(this.columnUpDown);
		this.pdf417Tab.Controls.Add(this.columnLabel);
		this.pdf417Tab.Location = new Point(4, 22);
		this.pdf417Tab.Name = "ct_barcode_DetailsTabPDF417";
		this.pdf417Tab.Size = new Size(350, 262);
		this.pdf417Tab.TabIndex = 3;
		this.pdf417Tab.Text = "PDF417";
		//
		//ct_barcode_DetailsTypeGroupBox
		//
		this.pdfTypeGroup.Controls.Add(this.pdfSimpleRadio);
		this.pdfTypeGroup.Controls.Add(this.pdfNormalRadio);
		this.pdfTypeGroup.Location = new Point(19, 109);
		this.pdfTypeGroup.Name = "ct_barcode_DetailsTypeGroupBox";
		this.pdfTypeGroup.Size = new Size(313, 52);
		this.pdfTypeGroup.TabIndex = 6;
		this.pdfTypeGroup.TabStop = false;
		this.pdfTypeGroup.Text = "Type";
		//
		//ct_barcode_DetailsTypeSimpleRadioButton
		//
		this.pdfSimpleRadio.AutoSize = true;
		this.pdfSimpleRadio.Location = new Point(98, 19);
		this.pdfSimpleRadio.Name = "ct_barcode_DetailsTypeSimpleRadioButton";
		this.pdfSimpleRadio.Size = new Size(62, 17);
		this.pdfSimpleRadio.TabIndex = 1;
		this.pdfSimpleRadio.Text = "&Simple";
		//
		//ct_barcode_DetailsTypeNormalRadioButton
		//
		this.pdfNormalRadio.AutoSize = true;
		this.pdfNormalRadio.Checked = true;
		this.pdfNormalRadio.Location = new Point(25, 19);
		this.pdfNormalRadio.Name = "ct_barcode_DetailsTypeNormalRadioButton";
		this.pdfNormalRadio.Size = new Size(64, 17);
		this.pdfNormalRadio.TabIndex = 0;
		this.pdfNormalRadio.TabStop = true;
		this.pdfNormalRadio.Text = "&Normal";
		//
		//ct_barcode_DetailsErrorLevelNumericUpDown
		//
		this.errorLevelUpDown.Location = new Point(117, 74);
		this.errorLevelUpDown.Maximum = 8;
		this.errorLevelUpDown.Minimum = -1;
		this.errorLevelUpDown.Name = "ct_barcode_DetailsErrorLevelNumericUpDown";
		this.errorLevelUpDown.Size = new Size(38, 20);
		this.errorLevelUpDown.TabIndex = 5;
		this.errorLevelUpDown.Value = -1;
		//
		//ct_barcode_DetailsErrorLevelLabel
		//
		this.errorLevelLabel.AutoSize = true;
		this.errorLevelLabel.Location = new Point(41, 76);
		this.errorLevelLabel.Name = "ct_barcode_DetailsErrorLevelLabel";
		this.errorLevelLabel.Size = new Size(61, 13);
		this.errorLevelLabel.TabIndex = 4;
		this.errorLevelLabel.Text = "&Error Level:";
		//
		//ct_barcode_DetailsRowNumericUpDown
		//
		this.rowUpDown.Location = new Point(67, 43);
		this.rowUpDown.Minimum = -1;
		this.rowUpDown.Maximum = int.MaxValue;
		this.rowUpDown.Name = "ct_barcode_DetailsRowNumericUpDown";
		this.rowUpDown.Size = new Size(39, 20);
		this.rowUpDown.TabIndex = 3;
		this.rowUpDown.Value = -1;
		//
		//ct_barcode_DetailsRowLabel
		//
		this.rowLabel.AutoSize = true;
		this.rowLabel.Location = new Point(16, 43);
		this.rowLabel.Name = "ct_barcode_DetailsRowLabel";
		this.rowLabel.Size = new Size(32, 13);
		this.rowLabel.TabIndex = 2;
		this.rowLabel.Text = "&Row:";
		//
		//ct_barcode_DetailsColumnNumericUpDown
		//
		this.columnUpDown.Location = new Point(69, 16);
		this.columnUpDown.Minimum = -1;
		this.columnUpDown.Maximum = int.MaxValue;
		this.columnUpDown.Name = "ct_barcode_DetailsColumnNumericUpDown";
		this.columnUpDown.Size = new Size(37, 20);
		this.columnUpDown.TabIndex = 1;
		this.columnUpDown.Value = -1;
		//
		//ct_barcode_DetailsColumnLabel
		//
		this.columnLabel.AutoSize = true;
		this.columnLabel.Location = new Point(16, 16);
		this.columnLabel.Name = "ct_barcode_DetailsColumnLabel";
		this.columnLabel.Size = new Size(45, 13);
		this.columnLabel.TabIndex = 0;
		this.columnLabel.Text = "&Column:";
		//
		//ct_barcode_DetailsTabQRCode
		//
		this.qrCodeTab.Controls.Add(this.connectionCheckBox);
		this.qrCodeTab.Controls.Add(this.maskPatternGroup);
		this.qrCodeTab.Controls.Add(this.errorLevelGroup);
		this.qrCodeTab.Controls.Add(this.modelGroup);
		this.qrCodeTab.Controls.Add(this.connectionNoUpDown);
		this.qrCodeTab.Controls.Add(this.connectionNoLabel);
		this.qrCodeTab.Controls.Add(this.versionUpDown);
		this.qrCodeTab.Controls.Add(this.versionLabel);
		this.qrCodeTab.Location = new Point(4, 22);
		this.qrCodeTab.Name = "ct_barcode_DetailsTabQRCode";
		this.qrCodeTab.Size = new Size(350, 262);
		this.qrCodeTab.TabIndex = 4;
		this.qrCodeTab.Text = "QRCode";
		//
		//ct_barcode_DetailsConnectionCheckBox
		//
		this.connectionCheckBox.AutoSize = true;
		this.connectionCheckBox.Location = new Point(19, 40);
		this.connectionCheckBox.Name = "ct_barcode_DetailsConnectionCheckBox";
		this.connectionCheckBox.Size = new Size(80, 17);
		this.connectionCheckBox.TabIndex = 2;
		this.connectionCheckBox.Text = "&Connection";
		//
		//ct_barcode_DetailsMaskPatternGroupBox
		//
		this.maskPatternGroup.Controls.Add(this.mask011Radio);
		this.maskPatternGroup.Controls.Add(this.mask111Radio);
		this.maskPatternGroup.Controls.Add(this.mask110Radio);
		this.maskPatternGroup.Controls.Add(this.mask101Radio);
		this.maskPatternGroup.Controls.Add(this.mask100Radio);
		this.maskPatternGroup.Controls.Add(this.mask010Radio);
		this.maskPatternGroup.Controls.Add(this.mask001Radio);
		this.maskPatternGroup.Controls.Add(this.mask000Radio);
		this.maskPatternGroup.Controls.Add(this.maskAutoRadio);
		this.maskPatternGroup.Location = new Point(19, 196);
		this.maskPatternGroup.Name = "ct_barcode_DetailsMaskPatternGroupBox";
		this.maskPatternGroup.Size = new Size(310, 58);
		this.maskPatternGroup.TabIndex = 7;
		this.maskPatternGroup.TabStop = false;
		this.maskPatternGroup.Text = "Mask Pattern";
		//
		//ct_barcode_DetailsMaskPattern011RadioButton
		//
		this.mask011Radio.Location = new Point(262, 14);
		this.mask011Radio.Name = "ct_barcode_DetailsMaskPattern011RadioButton";
		this.mask011Radio.Size = new Size(43, 17);
		this.mask011Radio.TabIndex = 4;
		this.mask011Radio.TabStop = true;
		this.mask011Radio.Text = "011";
		this.mask011Radio.AutoSize = true;
		//
		//ct_barcode_DetailsMaskPatter111RadioButton
		//
		this.mask111Radio.Location = new Point(262, 35);
		this.mask111Radio.Name = "ct_barcode_DetailsMaskPatter111RadioButton";
		this.mask111Radio.Size = new Size(43, 17);
		this.mask111Radio.TabIndex = 8;
		this.mask111Radio.TabStop = true;
		this.mask111Radio.Text = "111";
		this.mask111Radio.AutoSize = true;
		//
		//ct_barcode_DetailsMaskPatter110RadioButton
		//
		this.mask110Radio.Location = new Point(200, 37);
		this.mask110Radio.Name = "ct_barcode_DetailsMaskPatter110RadioButton";
		this.mask110Radio.Size = new Size(43, 17);
		this.mask110Radio.TabIndex = 7;
		this.mask110Radio.TabStop = true;
		this.mask110Radio.Text = "110";
		this.mask110Radio.AutoSize = true;
		//
		//ct_barcode_DetailsMaskPatter101RadioButton
		//
		this.mask101Radio.Location = new Point(139, 37);
		this.mask101Radio.Name = "ct_barcode_DetailsMaskPatter101RadioButton";
		this.mask101Radio.Size = new Size(43, 17);
		this.mask101Radio.TabIndex = 6;
		this.mask101Radio.TabStop = true;
		this.mask101Radio.Text = "101";
		this.mask101Radio.AutoSize = true;
		//
		//ct_barcode_DetailsMaskPatter100RadioButton
		//
		this.mask100Radio.Location = new Point(85, 36);
		this.mask100Radio.Name = "ct_barcode_DetailsMaskPatter100RadioButton";
		this.mask100Radio.Size = new Size(43, 17);
		this.mask100Radio.TabIndex = 5;
		this.mask100Radio.TabStop = true;
		this.mask100Radio.Text = "100";
		this.mask100Radio.AutoSize = true;
		//
		//ct_barcode_DetailsMaskPatter010RadioButton
		//
		this.mask010Radio.Location = new Point(200, 14);
		this.mask010Radio.Name = "ct_barcode_DetailsMaskPatter010RadioButton";
		this.mask010Radio.Size = new Size(47, 17);
		this.mask010Radio.TabIndex = 3;
		this.mask010Radio.TabStop = true;
		this.mask010Radio.Text = "010";
		this.mask010Radio.AutoSize = true;
		//
		//ct_barcode_DetailsMaskPattern001RadioButton
		//
		this.mask001Radio.Location = new Point(139, 14);
		this.mask001Radio.Name = "ct_barcode_DetailsMaskPattern001RadioButton";
		this.mask001Radio.Size = new Size(47, 17);
		this.mask001Radio.TabIndex = 2;
		this.mask001Radio.TabStop = true;
		this.mask001Radio.Text = "001";
		this.mask001Radio.AutoSize = true;
		//
		//ct_barcode_DetailsMaskPattern000RadioButton
		//
		this.mask000Radio.Location = new Point(85, 14);
		this.mask000Radio.Name = "ct_barcode_DetailsMaskPattern000RadioButton";
		this.mask000Radio.Size = new Size(47, 17);
		this.mask000Radio.TabIndex = 1;
		this.mask000Radio.TabStop = true;
		this.mask000Radio.Text = "000";
		this.mask000Radio.AutoSize = true;
		//
		//ct_barcode_DetailsMaskPatternAutoRadioButton
		//
		this.maskAutoRadio.AutoSize = true;
		this.maskAutoRadio.Checked = true;
		this.maskAutoRadio.Location = new Point(21, 14);
		this.maskAutoRadio.Name = "ct_barcode_DetailsMaskPatternAutoRadioButton";
		this.maskAutoRadio.Size = new Size(51, 17);
		this.maskAutoRadio.TabIndex = 0;
		this.maskAutoRadio.TabStop = true;
		this.maskAutoRadio.Text = "&Auto";
		//
		//ct_barcode_DetailsErrorLevelGroupBox
		//
		this.errorLevelGroup.Controls.Add(this.errorHighRadio);
		this.errorLevelGroup.Controls.Add(this.errorQualityRadio);
		this.errorLevelGroup.Controls.Add(this.errorMediumRadio);
		this.errorLevelGroup.Controls.Add(this.errorLowRadio);
		this.errorLevelGroup.Location = new Point(19, 144);
		this.errorLevelGroup.Name = "ct_barcode_DetailsErrorLevelGroupBox";
		this.errorLevelGroup.Size = new Size(310, 46);
		this.errorLevelGroup.TabIndex = 6;
		this.errorLevelGroup.TabStop = false;
		this.errorLevelGroup.Text = "Error Level";
		//
		//ct_barcode_DetailsErrorLevelHightRadioButton
		//
		this.errorHighRadio.AutoSize = true;
		this.errorHighRadio.Location = new Point(227, 17);
		this.errorHighRadio.Name = "ct_barcode_DetailsErrorLevelHightRadioButton";
		this.errorHighRadio.Size = new Size(54, 17);
		this.errorHighRadio.TabIndex = 3;
		this.errorHighRadio.TabStop = true;
		this.errorHighRadio.Text = "&High";
		//
		//ct_barcode_DetailsErrorLevelQualityRadioButton
		//
		this.errorQualityRadio.AutoSize = true;
		this.errorQualityRadio.Location = new Point(150, 17);
		this.errorQualityRadio.Name = "ct_barcode_DetailsErrorLevelQualityRadioButton";
		this.errorQualityRadio.Size = new Size(65, 17);
		this.errorQualityRadio.TabIndex = 2;
		this.errorQualityRadio.TabStop = true;
		this.errorQualityRadio.Text = "&Quality";
		//
		//ct_barcode_DetailsErrorLevelMediumRadioButton
		//
		this.errorMediumRadio.AutoSize = true;
		this.errorMediumRadio.Location = new Point(82, 17);
		this.errorMediumRadio.Name = "ct_barcode_DetailsErrorLevelMediumRadioButton";
		this.errorMediumRadio.Size = new Size(66, 17);
		this.errorMediumRadio.TabIndex = 1;
		this.errorMediumRadio.TabStop = true;
		this.errorMediumRadio.Text = "&Medium";
		//
		//ct_barcode_DetailsErrorLevelLowRadioButton
		//
		this.errorLowRadio.AutoSize = true;
		this.errorLowRadio.Checked = true;
		this.errorLowRadio.Location = new Point(21, 17);
		this.errorLowRadio.Name = "ct_barcode_DetailsErrorLevelLowRadioButton";
		this.errorLowRadio.Size = new Size(49, 17);
		this.errorLowRadio.TabIndex = 0;
		this.errorLowRadio.TabStop = true;
		this.errorLowRadio.Text = "&Low";
		//
		//ct_barcode_DetailsModelGroupBox
		//
		this.modelGroup.Controls.Add(this.model2Radio);
		this.modelGroup.Controls.Add(this.model1Radio);
		this.modelGroup.Location = new Point(19, 92);
		this.modelGroup.Name = "ct_barcode_DetailsModelGroupBox";
		this.modelGroup.Size = new Size(310, 46);
		this.modelGroup.TabIndex = 5;
		this.modelGroup.TabStop = false;
		this.modelGroup.Text = "Model";
		//
		//ct_barcode_DetailsModel2RadioButton
		//
		this.model2Radio.AutoSize = true;
		this.model2Radio.Checked = true;
		this.model2Radio.Location = new Point(127, 19);
		this.model2Radio.Name = "ct_barcode_DetailsModel2RadioButton";
		this.model2Radio.Size = new Size(64, 17);
		this.model2Radio.TabIndex = 1;
		this.model2Radio.TabStop = true;
		this.model2Radio.Text = "Model&2";
		//
		//ct_barcode_DetailsModel1RadioButton
		//
		this.model1Radio.AutoSize = true;
		this.model1Radio.Location = new Point(21, 19);
		this.model1Radio.Name = "ct_barcode_DetailsModel1RadioButton";
		this.model1Radio.Size = new Size(64, 17);
		this.model1Radio.TabIndex = 0;
		this.model1Radio.TabStop = true;
		this.model1Radio.Text = "Model&1";
		//
		//ct_barcode_DetailsConnectionNoNumericUpDown
		//
		this.connectionNoUpDown.Enabled = false;
		this.connectionNoUpDown.Location = new Point(103, 63);
		this.connectionNoUpDown.Maximum = 15;
		this.connectionNoUpDown.Name = "ct_barcode_DetailsConnectionNoNumericUpDown";
		this.connectionNoUpDown.Size = new Size(41, 20);
		this.connectionNoUpDown.TabIndex = 4;
		//
		//ct_barcode_DetailsConnectionNoLabel
		//
		this.connectionNoLabel.AutoSize = true;
		this.connectionNoLabel.Location = new Point(16, 65);
		this.connectionNoLabel.Name = "ct_barcode_DetailsConnectionNoLabel";
		this.connectionNoLabel.Size = new Size(81, 13);
		this.connectionNoLabel.TabIndex = 3;
		this.connectionNoLabel.Text = "Connection &No:";
		//
		//ct_barcode_DetailsVersionNumericUpDown
		//
		this.versionUpDown.Location = new Point(72, 14);
		this.versionUpDown.Maximum = 2147483647;
		this.versionUpDown.Minimum = -1;
		this.versionUpDown.Name = "ct_barcode_DetailsVersionNumericUpDown";
		this.versionUpDown.Size = new Size(38, 20);
		this.versionUpDown.TabIndex = 1;
		this.versionUpDown.Value = -1;
		//
		//ct_barcode_DetailsVersionLabel
		//
		this.versionLabel.AutoSize = true;
		this.versionLabel.Location = new Point(16, 16);
		this.versionLabel.Name = "ct_barcode_DetailsVersionLabel";
		this.versionLabel.Size = new Size(45, 13);
		this.versionLabel.TabIndex = 0;
		this.versionLabel.Text = "&Version:";
		//
		//ct_barcode_DetailsTabUPC
		//
		this.upcTab.Controls.Add(this.addValueLabel);
		this.upcTab.Controls.Add(this.addValueTextBox);
		this.upcTab.Controls.Add(this.upcTypeGroup);
		this.upcTab.Location = new Point(4, 22);
		this.upcTab.Name = "ct_barcode_DetailsTabUPC";
		this.upcTab.Size = new Size(350, 262);
		this.upcTab.TabIndex = 5;
		this.upcTab.Text = "UPC";
		//
		//ct_barcode_DetailsUPCAddValueLabel
		//
		this.addValueLabel.AutoSize = true;
		this.addValueLabel.Location = new Point(17, 147);
		this.addValueLabel.Name = "ct_barcode_DetailsUPCAddValueLabel";
		this.addValueLabel.Size = new Size(147, 13);
		this.addValueLabel.TabIndex = 1;
		this.addValueLabel.Text = "Add &value for Add-on version:";
		//
		//ct_barcode_DetailsUPCAddValueTextBox
		//
		this.addValueTextBox.Location = new Point(20, 175);
		this.addValueTextBox.Name = "ct_barcode_DetailsUPCAddValueTextBox";
		this.addValueTextBox.Size = new Size(307, 20);
		this.addValueTextBox.TabIndex = 2;
		this.addValueTextBox.Text = "0";
		//
		//ct_barcode_DetailsUPCTypeGroupBox
		//
		this.upcTypeGroup.Controls.Add(this.upcAdd5Radio);
		this.upcTypeGroup.Controls.Add(this.upcAdd2Radio);
		this.upcTypeGroup.Controls.Add(this.upcERadio);
		this.upcTypeGroup.Controls.Add(this.upcARadio);
		this.upcTypeGroup.Location = new Point(20, 18);
		this.upcTypeGroup.Name = "ct_barcode_DetailsUPCTypeGroupBox";
		this.upcTypeGroup.Size = new Size(307, 113);
		this.upcTypeGroup.TabIndex = 0;
		this.upcTypeGroup.TabStop = false;
		this.upcTypeGroup.Text = "Type";
		//
		//ct_barcode_DetailsTypeUPCAdd5DigitsRadioButton
		//
		this.upcAdd5Radio.AccessibleRole = AccessibleRole.Default;
		this.upcAdd5Radio.AutoSize = true;
		this.upcAdd5Radio.Location = new Point(25, 78);
		this.upcAdd5Radio.Name = "ct_barcode_DetailsTypeUPCAdd5DigitsRadioButton";
		this.upcAdd5Radio.Size = new Size(167, 17);
		this.upcAdd5Radio.TabIndex = 3;
		this.upcAdd5Radio.TabStop = true;
		this.upcAdd5Radio.Text = "UPC Add-on version (&5-digits)";
		//
		//ct_barcode_DetailsTypeUPCAdd2DigitsRadioButton
		//
		this.upcAdd2Radio.AutoSize = true;
		this.upcAdd2Radio.Location = new Point(25, 57);
		this.upcAdd2Radio.Name = "ct_barcode_DetailsTypeUPCAdd2DigitsRadioButton";
		this.upcAdd2Radio.Size = new Size(167, 17);
		this.upcAdd2Radio.TabIndex = 2;
		this.upcAdd2Radio.TabStop = true;
		this.upcAdd2Radio.Text = "UPC Add-on version (&2-digits)";
		//
		//ct_barcode_DetailsTypeUPCERadioButton
		//
		this.upcERadio.AutoSize = true;
		this.upcERadio.Location = new Point(25, 37);
		this.upcERadio.Name = "ct_barcode_DetailsTypeUPCERadioButton";
		this.upcERadio.Size = new Size(61, 17);
		this.upcERadio.TabIndex = 1;
		this.upcERadio.TabStop = true;
		this.upcERadio.Text = "UPC-&E";
		//
		//ct_barcode_DetailsTypeUPCARadioButton
		//
		this.upcARadio.AutoSize = true;
		this.upcARadio.Checked = true;
		this.upcARadio.Location = new Point(25, 19);
		this.upcARadio.Name = "ct_barcode_DetailsTypeUPCARadioButton";
		this.upcARadio.Size = new Size(61, 17);
		this.upcARadio.TabIndex = 0;
		this.upcARadio.TabStop = true;
		this.upcARadio.Text = "UPC-&A";
		//
		//ct_barcode_DetailsOK
		//
		this.okButton.Location = new Point(201, 302);
		this.okButton.Name = "ct_barcode_DetailsOK";
		this.okButton.Size = new Size(75, 23);
		this.okButton.TabIndex = 3;
		this.okButton.Text = "OK";
		//
		//ct_barcode_DetailsCancel
		//
		this.cancelButton.Location = new Point(292, 302);
		this.cancelButton.Name = "ct_barcode_DetailsCancel";
		this.cancelButton.Size = new Size(75, 23);
		this.cancelButton.TabIndex = 4;
		this.cancelButton.Text = "Cancel";
		//
		//BarcodeDetailsDlg
		//
		this.AutoScaleDimensions = new SizeF(96.0f, 96.0f);
		this.AutoScaleMode = AutoScaleMode.Dpi;
		this.AcceptButton = this.okButton;
		this.CancelButton = this.cancelButton;
		this.ClientSize = new Size(383, 333);
		this.Controls.Add(this.cancelButton);
		this.Controls.Add(this.okButton);
		this.Controls.Add(this.tabs);
		this.FormBorderStyle = FormBorderStyle.FixedSingle;
		this.HelpButton = true;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "BarcodeDetailsDlg";
		this.StartPosition = FormStartPosition.CenterScreen;
		this.Text = "Details";
		this.ShowIcon = false;
		this.tabs.ResumeLayout(false);
		this.code39Tab.ResumeLayout(false);
		this.code39Tab.PerformLayout();
		this.code49Tab.ResumeLayout(false);
		this.code49Tab.PerformLayout();
		((System.ComponentModel.ISupportInitialize) this.groupNoUpDown).EndInit();
		this.itfTab.ResumeLayout(false);
		this.itfTab.PerformLayout();
		this.pdf417Tab.ResumeLayout(false);
		this.pdf417Tab.PerformLayout();
		this.pdfTypeGroup.ResumeLayout(false);
		this.pdfTypeGroup.PerformLayout();
		((System.ComponentModel.ISupportInitialize) this.errorLevelUpDown).EndInit();
		((System.ComponentModel.ISupportInitialize) this.rowUpDown).EndInit();
		((System.ComponentModel.ISupportInitialize) this.columnUpDown).EndInit();
		this.qrCodeTab.ResumeLayout(false);
		this.qrCodeTab.PerformLayout();
		this.maskPatternGroup.ResumeLayout(false);
		this.maskPatternGroup.PerformLayout();
		this.errorLevelGroup.ResumeLayout(false);
		this.errorLevelGroup.PerformLayout();
		this.modelGroup.ResumeLayout(false);
		this.modelGroup.PerformLayout();
		((System.ComponentModel.ISupportInitialize) this.connectionNoUpDown).EndInit();
		((System.ComponentModel.ISupportInitialize) this.versionUpDown).EndInit();
		this.upcTab.ResumeLayout(false);
		this.upcTab.PerformLayout();
		this.upcTypeGroup.ResumeLayout(false);
		this.upcTypeGroup.PerformLayout();
		this.ResumeLayout(false);
	}

	/// <summary>
	/// Loads the shared resources on first use, then asks for the current UI culture's set with
	/// createIfNotExists true and tryParents false. With no parent fallback the call can return
	/// null, and in that case the English designer captions stay.
	/// </summary>
	private void LoadResourceSet()
	{
        if (CellTypeEditorForm.Resources == null)
        {
            CellTypeEditorForm.LoadResources();
		}

        this.resourceSet = CellTypeEditorForm.Resources.GetResourceSet(Thread.CurrentThread.CurrentUICulture, true, false);
	}

	/// <summary>
	/// Read by the caller after the dialog closes to decide whether to apply the control values.
	/// </summary>
	public bool DialogAccepted
    {
        get
        {
            return accepted;
        }
    }

	/// <summary>
	/// Horizontal scale factor captured in ScaleControl. The constructor sets it to 1.0, so the
	/// font division in OnLoad leaves the size unchanged when no scaling has run.
	/// </summary>
	private double scaleFactor;
	private void OnOkClick(object a, EventArgs b)
	{
		this.accepted = true;
		this.selectedTab = (DetailsTabControlSelectedIndex) this.tabs.SelectedIndex;
		this.Close();
	}

	private void OnCancelClick(object a, EventArgs b)
	{
		this.accepted = false;
		this.Close();
	}

	private void OnPdf417TabClick(object a, EventArgs b)
	{
	}

	/// <summary>
	/// Flips Enabled instead of reading Checked, so the two stay in step only because the up-down
	/// starts disabled while the checkbox starts unchecked.
	/// </summary>
	private void OnGroupingCheckedChanged(object a, EventArgs b)
	{
		if (this.groupNoUpDown.Enabled)
        {
            this.groupNoUpDown.Enabled = false;
		}
		else
        {
            this.groupNoUpDown.Enabled = true;
		}
	}

	/// <summary>
	/// Uses the same toggle pattern as grouping and relies on the same pairing of initial states,
	/// disabled with unchecked.
	/// </summary>
	private void OnConnectionCheckedChanged(object a, EventArgs b)
	{
		if (this.connectionNoUpDown.Enabled)
        {
            this.connectionNoUpDown.Enabled = false;
		}
		else
        {
            this.connectionNoUpDown.Enabled = true;
		}
	}

	/// <summary>
	/// Each key is the Name given to the control in InitializeComponent, so a renamed control needs
	/// a matching resource entry.
	/// </summary>
	private void ApplyLocalizedText()
    {
        if (this.resourceSet == null)
        {
            return;
        }
        this.code39Tab.Text = this.resourceSet.GetString("ct_barcode_DetailsTabCode39");
        this.fullAsciiCheckBox.Text = this.resourceSet.GetString("ct_barcode_DetailsFullAsciiCheckBox");
        this.code49Tab.Text = this.resourceSet.GetString("ct_barcode_DetailsTabCode49");
        this.groupingCheckBox.Text = this.resourceSet.GetString("ct_barcode_DetailsGroupingCheckBox");
        this.groupNoLabel.Text = this.resourceSet.GetString("ct_barcode_DetailsGroupNoLabel");
        this.itfTab.Text = this.resourceSet.GetString("ct_barcode_DetailsTabITF");
        this.bearerBarCheckBox.Text = this.resourceSet.GetString("ct_barcode_DetailsBearerBarCheckBox");
        this.pdf417Tab.Text = this.resourceSet.GetString("ct_barcode_DetailsTabPDF417");
        this.pdfTypeGroup.Text = this.resourceSet.GetString("ct_barcode_DetailsTypeGroupBox");
        this.pdfSimpleRadio.Text = this.resourceSet.GetString("ct_barcode_DetailsTypeSimpleRadioButton");
        this.pdfNormalRadio.Text = this.resourceSet.GetString("ct_barcode_DetailsTypeNormalRadioButton");
        this.errorLevelLabel.Text = this.resourceSet.GetString("ct_barcode_DetailsErrorLevelLabel");
        this.rowLabel.Text = this.resourceSet.GetString("ct_barcode_DetailsRowLabel");
        this.columnLabel.Text = this.resourceSet.GetString("ct_barcode_DetailsColumnLabel");
        this.qrCodeTab.Text = this.resourceSet.GetString("ct_barcode_DetailsTabQRCode");
        this.maskPatternGroup.Text = this.resourceSet.GetString("ct_barcode_DetailsMaskPatternGroupBox");
        this.mask111Radio.Text = this.resourceSet.GetString("ct_barcode_DetailsMaskPatter111RadioButton");
        this.mask110Radio.Text = this.resourceSet.GetString("ct_barcode_DetailsMaskPatter110RadioButton");
        this.mask101Radio.Text = this.resourceSet.GetString("ct_barcode_DetailsMaskPatter101RadioButton");
        this.mask100Radio.Text = this.resourceSet.GetString("ct_barcode_DetailsMaskPatter100RadioButton");
        this.mask010Radio.Text = this.resourceSet.GetString("ct_barcode_DetailsMaskPatter010RadioButton");
        this.mask001Radio.Text = this.resourceSet.GetString("ct_barcode_DetailsMaskPattern001RadioButton");
        this.mask000Radio.Text = this.resourceSet.GetString("ct_barcode_DetailsMaskPattern000RadioButton");
        this.mask011Radio.Text = this.resourceSet.GetString("ct_barcode_DetailsMaskPattern011RadioButton");
        this.maskAutoRadio.Text = this.resourceSet.GetString("ct_barcode_DetailsMaskPatternAutoRadioButton");
        this.errorLevelGroup.Text = this.resourceSet.GetString("ct_barcode_DetailsErrorLevelGroupBox");
        this.errorHighRadio.Text = this.resourceSet.GetString("ct_barcode_DetailsErrorLevelHightRadioButton");
        this.errorQualityRadio.Text = this.resourceSet.GetString("ct_barcode_DetailsErrorLevelQualityRadioButton");
        this.errorMediumRadio.Text = this.resourceSet.GetString("ct_barcode_DetailsErrorLevelMediumRadioButton");
        this.errorLowRadio.Text = this.resourceSet.GetString("ct_barcode_DetailsErrorLevelLowRadioButton");
        this.modelGroup.Text = this.resourceSet.GetString("ct_barcode_DetailsModelGroupBox");
        this.model2Radio.Text = this.resourceSet.GetString("ct_barcode_DetailsModel2RadioButton");
        this.model1Radio.Text = this.resourceSet.GetString("ct_barcode_DetailsModel1RadioButton");
        this.connectionNoLabel.Text = this.resourceSet.GetString("ct_barcode_DetailsConnectionNoLabel");
        this.versionLabel.Text = this.resourceSet.GetString("ct_barcode_DetailsVersionLabel");
        this.upcTab.Text = this.resourceSet.GetString("ct_barcode_DetailsTabUPC");
        this.addValueLabel.Text = this.resourceSet.GetString("ct_barcode_DetailsUPCAddValueLabel");
        this.upcTypeGroup.Text = this.resourceSet.GetString("ct_barcode_DetailsUPCTypeGroupBox");
        this.upcAdd5Radio.Text = this.resourceSet.GetString("ct_barcode_DetailsTypeUPCAdd5DigitsRadioButton");
        this.upcAdd2Radio.Text = this.resourceSet.GetString("ct_barcode_DetailsTypeUPCAdd2DigitsRadioButton");
        this.upcERadio.Text = this.resourceSet.GetString("ct_barcode_DetailsTypeUPCERadioButton");
        this.upcARadio.Text = this.resourceSet.GetString("ct_barcode_DetailsTypeUPCARadioButton");
        this.okButton.Text = this.resourceSet.GetString("ct_barcode_DetailsOK");
        this.cancelButton.Text = this.resourceSet.GetString("ct_barcode_DetailsCancel");
        this.connectionCheckBox.Text = this.resourceSet.GetString("ct_barcode_DetailsConnectionCheckBox");
        this.mask011Radio.Text = this.resourceSet.GetString("ct_barcode_DetailsMaskPattern011RadioButton");
    }

	/// <summary>
	/// Records a.Width before delegating. For example, scaling from the 96 DPI design to 144 DPI
	/// passes a width factor of 1.5.
	/// </summary>
	protected override void ScaleControl(SizeF a, BoundsSpecified b)
	{
		this.scaleFactor = Convert.ToDouble(a.Width);
		base.ScaleControl(a, b);
	}

	protected override void OnLoad(EventArgs a)
	{
		// Divides the point size by the recorded factor. With a factor of 1.5, an 8.25pt font
		// becomes 5.5pt.
		this.Font = new Font(this.Font.FontFamily, this.Font.SizeInPoints * 1.0f / (float)this.scaleFactor, this.Font.Style);

		// Takes the owner's icon only when the dialog was shown with an owner.
		if (base.Owner != null)
		{
            base.Icon = base.Owner.Icon;
		}

		base.OnLoad(a);
	}

	/// <summary>
	/// InitializeComponent must run before ApplyLocalizedText because the latter writes into the
	/// controls it creates.
	/// </summary>
	public BarcodeDetailsDialog() :  base()
	{
        this.scaleFactor = 1.0;
        InitializeComponent();
        this.Load += this.OnFormLoad;
        LoadResourceSet();
        ApplyLocalizedText();
        this.ShowIcon = true;
		if (CellTypeEditorForm.Resources == null)
		{
            CellTypeEditorForm.LoadResources();
		}

		if (base.Owner != null)
		{
            base.Icon = base.Owner.Icon;
		}
	}

	/// <summary>
	/// Restores the tab stored in selectedTab, so a caller can preset that field before showing the
	/// dialog.
	/// </summary>
	private void OnFormLoad(object sender, EventArgs e)
	{
        this.tabs.SelectedIndex = (int)selectedTab;
	}

	/// <summary>
	/// Allowed values are -1 or 1..30: 0 or 31 becomes -1, and 5 is kept. b.Cancel is never set, so
	/// focus still moves on after a reset.
	/// </summary>
	private void OnColumnValidating(object a, CancelEventArgs b)
	{
		if (this.columnUpDown.Value > new decimal(30) || this.columnUpDown.Value < -1 || this.columnUpDown.Value == 0)
        {
            this.columnUpDown.Value = -1;
		}
	}

	/// <summary>
	/// Allowed values are -1 or 3..90, so 0, 1, 2 and 91 all become -1.
	/// </summary>
	private void OnRowValidating(object a, CancelEventArgs b)
	{
		if ((this.rowUpDown.Value > new decimal(90)) || (this.rowUpDown.Value < -1) || (this.rowUpDown.Value >= 0 && this.rowUpDown.Value < 3))
        {
            this.rowUpDown.Value = -1;
		}
	}

	/// <summary>
	/// The limit depends on the model: Model1 allows -1 or 1..14 and Model2 allows -1 or 1..40. For
	/// example, 20 under Model1 becomes -1.
	/// </summary>
	private void OnVersionValidating(object a, CancelEventArgs b)
	{
		if (this.model1Radio.Checked)
		{
			if ((this.versionUpDown.Value > 14) | (this.versionUpDown.Value < -1) | (this.versionUpDown.Value == 0))
            {
                this.versionUpDown.Value = -1;
			}
		}

		if (this.model2Radio.Checked)
		{
			if ((this.versionUpDown.Value > 40) | (this.versionUpDown.Value < -1) | (this.versionUpDown.Value == 0))
            {
                this.versionUpDown.Value = -1;
			}
		}
	}

	/// <summary>
	/// Runs when Model1 is checked and also when it is unchecked. The value clamp is needed because
	/// setting SecondaryMaximum does not change the current Value.
	/// </summary>
	private void OnModel1CheckedChanged(object a, EventArgs b)
	{
		if ((this.model1Radio.Checked == true) && this.versionUpDown is RangedNumericUpDown)
		{
            ((RangedNumericUpDown)this.versionUpDown).SecondaryMaximum = 14;
		}

		if (this.versionUpDown.Value > 14)
        {
            this.versionUpDown.Value = 14;
		}
	}

	/// <summary>
	/// Only raises the stepping cap and leaves the current value alone. A value clamped to 14 under
	/// Model1 stays 14.
	/// </summary>
	private void OnModel2CheckedChanged(object a, EventArgs b)
	{
		if ((this.model2Radio.Checked == true) && this.versionUpDown is RangedNumericUpDown)
		{
            ((RangedNumericUpDown)this.versionUpDown).SecondaryMaximum = 40;
		}
	}

    /// <summary>
    /// A NumericUpDown whose arrow steps stay inside two inclusive integer ranges and skip the gap
    /// between them. With (-1, -1, 1, 40), stepping up from -1 gives 0, which is in neither range,
    /// so it snaps to 1; stepping down from 1 gives 0 and snaps back to -1.
    /// </summary>
    private class RangedNumericUpDown : NumericUpDown
    {
        private int primaryMin;
        private int secondaryMin;
        private int primaryMax;
        private int secondaryMax;
        private bool hasSecondaryRange;
        /// <summary>
        /// Sets only the primary range, and hasSecondaryRange stays false.
        /// </summary>
        public RangedNumericUpDown(int a, int b)
        {
            this.primaryMin = a;
            this.primaryMax = b;
        }

        public RangedNumericUpDown(int a, int b, int c, int d)
        {
            this.primaryMin = a;
            this.primaryMax = b;
            this.secondaryMin = c;
            this.secondaryMax = d;
            this.hasSecondaryRange = true;
        }

        /// <summary>
        /// &amp;&amp; binds looser than &amp;, so the second test reads hasSecondaryRange
        /// &amp;&amp; (secondaryMin &lt;= a &amp; a &lt;= secondaryMax).
        /// </summary>
        private bool IsInRange(int a)
        {
            if (this.primaryMin <= a & a <= this.primaryMax)
            {
                return true;
            }

            if (this.hasSecondaryRange && this.secondaryMin <= a & a <= this.secondaryMax)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Lets the base step first and then corrects the result. Above primaryMax with a higher
        /// secondary range, it clamps into [secondaryMin, secondaryMax], so 41 becomes 40 and 0
        /// becomes 1. Without a higher secondary range it falls back to primaryMax.
        /// </summary>
        public override void UpButton()
        {
            base.UpButton();
            if (IsInRange(Convert.ToInt32(base.Value)))
            {
                return;
            }

            if (base.Value > this.primaryMax)
            {
                if (this.hasSecondaryRange && this.secondaryMin > this.primaryMax)
                {
                    if (base.Value > this.secondaryMax)
                    {
                        base.Value = this.secondaryMax;
                    }

                    if (base.Value < this.secondaryMin)
                    {
                        base.Value = this.secondaryMin;
                    }
                }
                else
                {
                    base.Value = this.primaryMax;
                }
            }
        }

        /// <summary>
        /// Clamps values below primaryMin up to it, and drops values in the gap between the ranges
        /// to primaryMax. For example, with (-1, -1, 3, 90), stepping down from 3 gives 2, which
        /// becomes -1.
        /// </summary>
        public override void DownButton()
        {
            base.DownButton();
            if (IsInRange(Convert.ToInt32(base.Value)))
            {
                return;
            }

            if (base.Value < this.primaryMin)
            {
                base.Value = this.primaryMin;
            }

            if (this.hasSecondaryRange && base.Value > this.primaryMax && base.Value < this.secondaryMin)
            {
                base.Value = this.primaryMax;
            }
        }

        public int PrimaryMaximum
        {
            get
            {
                return this.primaryMax;
            }
            set
            {
                this.primaryMax = value;
            }
        }

        /// <summary>
        /// Setting this does not re-check Value and only affects later arrow steps.
        /// </summary>
        public int SecondaryMaximum
        {
            get
            {
                return this.secondaryMax;
            }
            set
            {
                this.secondaryMax = value;
            }
        }

        public int PrimaryMinimum
        {
            get
            {
                return this.primaryMin;
            }
            set
            {
                this.primaryMin = value;
            }
        }

        public int SecondaryMinimum
        {
            get
            {
                return this.secondaryMin;
            }
            set
            {
                this.secondaryMin = value;
            }
        }
    }
}
