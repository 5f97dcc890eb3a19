/*
 * Edits the display settings of the spread found under a designer node and shows them live on a
 * preview spread. The constructor builds the preview spread and registers it as a page on the
 * embedded web designer's server. On load, Init copies the designed spread's settings into the
 * controls, and the same values are applied to the preview, which the browser then opens. Each
 * control change calls UpdatePreview, which writes every control value to the preview only. Apply,
 * OK and Cancel decide what reaches the designed spread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Web.Spread;
using FarPoint.Web.Spread.Design4.Editor;

namespace FarPoint.Web.Spread.Design4
{
    internal class SpreadSettings : Form
    {
        /// <summary>
        /// Node whose spread is edited; Util.GetSpread resolves it on every Init and Apply, so the
        /// spread is never cached.
        /// </summary>
        private Node _root;
        /// <summary>
        /// Preview spread shown in the embedded browser; it receives control values on every
        /// change, while the designed spread receives them only on Apply or OK.
        /// </summary>
        private RalraNo _preSpread;
        /// <summary>
        /// True while Init fills the controls, so the change events those assignments raise do not
        /// push half-loaded values into the preview.
        /// </summary>
        private bool _init = false;

        private IContainer components = null;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private Button btnApply;
        private Button btnOK;
        private Button btnCancel;
        private TabPage tabPage3;
        private TabPage tabPage4;
        private ColorPicker1 cpFocusRectangeBorderColor;
        private Label label1;
        private CheckBox chbShowFocusRectange;
        private CheckBox chbEnableAjaxCall;
        private CheckBox chbAllowHeaderResize;
        private CheckBox chbClientAutoCaculation;
        private CheckBox chbEditModeReplace;
        private CheckBox chbScrollingContent;
        private GroupBox groupBox2;
        private RadioButton rbVAsNeed;
        private RadioButton rbVNever;
        private RadioButton rbVAlways;
        private GroupBox groupBox1;
        private RadioButton rbHAsNeed;
        private RadioButton rbHNever;
        private RadioButton rbHAlways;
        private GroupBox gbSubtitle;
        private TextBox txtSubtitleText;
        private Label label3;
        private CheckBox chbShowSubtitle;
        private GroupBox groupBox3;
        private TextBox txtTitleText;
        private Label label2;
        private CheckBox chbShowTitle;
        private GroupBox groupBox4;
        private Panel panel1;
        private FpWebBrowser fpWebBrowser1;
        private WebBasedDesigner webBasedDesigner1;
        private TabPage tabPage5;
        private TabPage tabPage6;
        private Label label4;
        private Label label7;
        private ColorPicker1 cpPageColor;
        private ComboBox ccbPageMode;
        private Label label5;
        private ComboBox ccbPagePosition;
        private CheckBox chbCmdbarBottom;
        private CheckBox chbCmdbarVisible;
        private ComboBox ccbCmdbarButtonType;
        private Label label6;
        private TabPage tabPage7;
        private NumericUpDown nudTabScroll;
        private NumericUpDown nudTabCount;
        private Label label10;
        private Label label9;
        private ComboBox ccbTabPolicy;
        private Label label8;

        /// <summary>
        /// Setting a new node after Load changes which spread Apply writes to, but the controls
        /// keep the values Init read from the old one.
        /// </summary>
        internal Node Root
        {
            get { return _root; }
            set { _root = value; }
        }
        
        public SpreadSettings(Node root)
        {
            InitializeComponent();
            _root = root;

            // The preview is created before InitPreview because the page factory is given this
            // instance.
            _preSpread = new RalraNo(4);
            _preSpread.Style.Add("position", "relative");
            InitPreview();
        }

        private void SpreadSettings_Load(object sender, EventArgs e)
        {
            Init();

            // The preview is reset and given four sheets, and then Apply copies the dialog's
            // values into it, so its first render already matches the controls.
            _preSpread.Reset();
            _preSpread.Sheets.Count = 4;
            Apply(_preSpread);

            fpWebBrowser1.Navigate("fpdesign:page:SpreadSettingsPreview.htm");
        }

        private void InitPreview()
        {
            webBasedDesigner1.Initialize();

            // The factory is registered under the same page name that Load later navigates to,
            // tying the preview spread to what the browser renders.
            SpreadPageFactory factory = new SpreadPageFactory(webBasedDesigner1.Root, _preSpread);
            ((FpDesignWebServer)(object)webBasedDesigner1.Server).RegisterPageFactory("SpreadSettingsPreview.htm", factory);
        
            // The server starts only after the page is registered, so the page exists before any
            // request can reach it.
            webBasedDesigner1.Server.Start();
        }

        private void Init()
        {
            _init = true;

            // With no spread under the node, the preview supplies the values, so every list still
            // gets a selection, which Apply needs.
            RalraNo spread = Util.GetSpread(_root) ?? _preSpread;
            if (spread != null)
            {
                chbAllowHeaderResize.Checked = spread.AllowHeaderResize;
                chbEnableAjaxCall.Checked = (bool)TypeDescriptor.GetProperties(spread)["EnableAjaxCall"].GetValue(spread);
                chbShowFocusRectange.Checked = spread.ShowFocusRectangle;
                cpFocusRectangeBorderColor.Color = spread.FocusRectangleBorderColor;
                chbEditModeReplace.Checked = spread.EditModeReplace;
                chbClientAutoCaculation.Checked = spread.ClientAutoCalculation;

                // Values outside the three handled cases check no radio button; Apply then leaves
                // that scroll bar policy unchanged.
                ScrollBarPolicy policy = (ScrollBarPolicy)TypeDescriptor.GetProperties(spread)["HorizontalScrollBarPolicy"].GetValue(spread);
                switch (policy)
                {
                    case ScrollBarPolicy.Always:
                        rbHAlways.Checked = true;
                        break;
                    case ScrollBarPolicy.Never:
                        rbHNever.Checked = true;
                        break;
                    case ScrollBarPolicy.AsNeeded:
                        rbHAsNeed.Checked = true;
                        break;
                }
                policy = (ScrollBarPolicy)TypeDescriptor.GetProperties(spread)["VerticalScrollBarPolicy"].GetValue(spread);
                switch (policy)
                {
                    case ScrollBarPolicy.Always:
                        rbVAlways.Checked = true;
                        break;
                    case ScrollBarPolicy.Never:
                        rbVNever.Checked = true;
                        break;
                    case ScrollBarPolicy.AsNeeded:
                        rbVAsNeed.Checked = true;
                        break;
                }
                // Without an active sheet the checkbox is disabled, and Apply skips this setting
                // on every spread while it stays disabled.
                if (spread.ActiveSheetView != null)
                {
                    chbScrollingContent.Enabled = true;
                    chbScrollingContent.Checked = spread.ActiveSheetView.ScrollingContentVisible;
                }
                else
                {
                    chbScrollingContent.Enabled = false;
                }

                chbShowTitle.Checked = spread.TitleInfo.Visible;
                txtTitleText.Text = spread.TitleInfo.Text;
                if (spread.ActiveSheetView != null)
                {
                    gbSubtitle.Enabled = true;
                    chbShowSubtitle.Checked = spread.ActiveSheetView.TitleInfo.Visible;
                    txtSubtitleText.Text = spread.ActiveSheetView.TitleInfo.Text;
                }
                else
                {
                    gbSubtitle.Enabled = false;
                }

                // Lists are cleared before filling so a repeated Init does not duplicate entries;
                // each item is an enum name, so selecting by ToString matches exactly.
                ccbPageMode.Items.Clear();
                ccbPagePosition.Items.Clear();
                ccbPageMode.Items.AddRange(Enum.GetNames(typeof(PagerMode)));
                ccbPagePosition.Items.AddRange(Enum.GetNames(typeof(PagerPosition)));
                ccbPageMode.SelectedItem = spread.Pager.Mode.ToString();
                ccbPagePosition.SelectedItem = spread.Pager.Position.ToString();
                cpPageColor.Color = spread.Pager.ForeColor;

                chbCmdbarVisible.Checked = spread.CommandBar.Visible;
                chbCmdbarBottom.Checked = spread.CommandBarOnBottom;
                ccbCmdbarButtonType.Items.Clear();
                ccbCmdbarButtonType.Items.AddRange(Enum.GetNames(typeof(ButtonType)));
                ccbCmdbarButtonType.SelectedItem = spread.CommandBar.ButtonType.ToString();

                ccbTabPolicy.Items.Clear();
                ccbTabPolicy.Items.AddRange(Enum.GetNames(typeof(TabControlPolicy)));
                ccbTabPolicy.SelectedItem = spread.Tab.TabControlPolicy.ToString();
                // Setting the count first runs nud_ValueChanged, which raises the scroll control's
                // Maximum to the count before the scroll value is assigned.
                nudTabCount.Value = spread.Tab.VisibleCount;
                nudTabScroll.Value = spread.Tab.ScrollIncrement;
            }

            _init = false;
        }

        /// <summary>
        /// Ignored during Init; otherwise all control values go to the preview, and the designer
        /// root is refreshed so the browser shows them.
        /// </summary>
        private void UpdatePreview()
        {
            if (!_init)
            {
                Apply(_preSpread);
                Util.UpdateSpread(webBasedDesigner1.Root);

                tabControl1.Focus();
            }
        }

        /// <summary>
        /// Does nothing when no spread is found under the node; otherwise the spread is written and
        /// then the node is refreshed.
        /// </summary>
        private void Apply()
        {
            RalraNo spread = Util.GetSpread(_root);
            if (spread != null)
            {
                Apply(spread);
                Util.UpdateSpread(_root);
            }
        }

        /// <summary>
        /// Writes every control value into the given spread; it serves both the preview and the
        /// designed spread.
        /// </summary>
        private void Apply(RalraNo spread)
        {
            if (spread != null)
            {
                spread.AllowHeaderResize = chbAllowHeaderResize.Checked;
                // This property is always read and written through its descriptor, never through a
                // typed member.
                PropertyDescriptor pd = TypeDescriptor.GetProperties(spread)["EnableAjaxCall"];
                pd.SetValue(spread, chbEnableAjaxCall.Checked);
                spread.ShowFocusRectangle = chbShowFocusRectange.Checked;
                spread.FocusRectangleBorderColor = cpFocusRectangeBorderColor.Color;
                spread.EditModeReplace = chbEditModeReplace.Checked;
                spread.ClientAutoCalculation = chbClientAutoCaculation.Checked;

                // The preview gets direct assignments, while the designed spread's scroll bar
                // policies go through TypeDescriptor property descriptors.
                if (spread == _preSpread)
                {
                    if (rbHAlways.Checked)
                    {
                        spread.HorizontalScrollBarPolicy = ScrollBarPolicy.Always;
                    }
                    else if (rbHAsNeed.Checked)
                    {
                        spread.HorizontalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
                    }
                    else if (rbHNever.Checked)
                    {
                        spread.HorizontalScrollBarPolicy = ScrollBarPolicy.Never;
                    }

                    if (rbVAlways.Checked)
                    {
                        spread.VerticalScrollBarPolicy = ScrollBarPolicy.Always;
                    }
                    else if (rbVAsNeed.Checked)
                    {
                        spread.VerticalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
                    }
                    else if (rbVNever.Checked)
                    {
                        spread.VerticalScrollBarPolicy = ScrollBarPolicy.Never;
                    }
                }
                else
                {
                    pd = TypeDescriptor.GetProperties(spread)["HorizontalScrollBarPolicy"];
                    if (rbHAlways.Checked)
                    {
                        pd.SetValue(spread, ScrollBarPolicy.Always);
                    }
                    else if (rbHAsNeed.Checked)
                    {
                        pd.SetValue(spread, ScrollBarPolicy.AsNeeded);
                    }
                    else if (rbHNever.Checked)
                    {
                        pd.SetValue(spread, ScrollBarPolicy.Never);
                    }
                    pd = TypeDescriptor.GetProperties(spread)["VerticalScrollBarPolicy"];
                    if (rbVAlways.Checked)
                    {
                        pd.SetValue(spread, ScrollBarPolicy.Always);
                    }
                    else if (rbVAsNeed.Checked)
                    {
                        pd.SetValue(spread, ScrollBarPolicy.AsNeeded);
                    }
                    else if (rbVNever.Checked)
                    {
                        pd.SetValue(spread, ScrollBarPolicy.Never);
                    }

                }
                // Both the active sheet and the enabled state from Init must hold, so a spread
                // without an active sheet is not touched.
                if (spread.ActiveSheetView != null && chbScrollingContent.Enabled)
                {
                    spread.ActiveSheetView.ScrollingContentVisible = chbScrollingContent.Checked;
                }

                spread.TitleInfo.Visible = chbShowTitle.Checked;
                spread.TitleInfo.Text = txtTitleText.Text;
                // The subtitle belongs to the active sheet, unlike the title, which belongs to the
                // spread itself.
                if (spread.ActiveSheetView != null && gbSubtitle.Enabled)
                {
                    spread.ActiveSheetView.TitleInfo.Visible = chbShowSubtitle.Checked;
                    spread.ActiveSheetView.TitleInfo.Text = txtSubtitleText.Text;
                }

                // This expects a selected item in each list. Init sets one from the designed spread,
                // or from the preview spread when none was found.
                spread.Pager.Mode = (PagerMode)Enum.Parse(typeof(PagerMode), ccbPageMode.SelectedItem.ToString());
                spread.Pager.Position = (PagerPosition)Enum.Parse(typeof(PagerPosition), ccbPagePosition.SelectedItem.ToString());
                spread.Pager.ForeColor = cpPageColor.Color;

                spread.CommandBar.ButtonType = (ButtonType)Enum.Parse(typeof(ButtonType), ccbCmdbarButtonType.SelectedItem.ToString());
                spread.CommandBar.Visible = chbCmdbarVisible.Checked;
                spread.CommandBarOnBottom = chbCmdbarBottom.Checked;

                spread.Tab.TabControlPolicy = (TabControlPolicy)Enum.Parse(typeof(TabControlPolicy), ccbTabPolicy.SelectedItem.ToString());
                // The count's Maximum is int.MaxValue, so the decimal-to-int cast always fits.
                spread.Tab.VisibleCount = (int)nudTabCount.Value;
                spread.Tab.ScrollIncrement = (int)nudTabScroll.Value;
            }
        }

        /// <summary>
        /// OK writes to the designed spread and only hides the form; it is neither closed nor
        /// disposed here, and no DialogResult is set.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            Apply();
            this.Visible = false;
        }

        /// <summary>
        /// Applies without closing; Cancel afterwards does not undo what was already applied.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            Apply();
        }

        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdatePreview();
        }

        private void cp_ColorChanged(object sender, EventArgs e)
        {
            UpdatePreview();
        }

        private void ccb_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdatePreview();
        }

        private void rb_CheckedChanged(object sender, EventArgs e)
        {
            UpdatePreview();
        }

        /// <summary>
        /// The scroll increment can never exceed the visible count: lowering the count from 5 to 2
        /// lowers the scroll Maximum to 2, and the scroll control clamps a value of 3 down to 2.
        /// </summary>
        private void nud_ValueChanged(object sender, EventArgs e)
        {
            nudTabScroll.Maximum = nudTabCount.Value;
            UpdatePreview();
        }

        /// <summary>
        /// Text boxes refresh the preview when focus leaves them, not on every keystroke.
        /// </summary>
        private void txt_Leave(object sender, EventArgs e)
        {
            UpdatePreview();
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the components container only when called from Dispose, then lets the base
            // form release its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds seven tabs of controls plus the preview browser and wires each change event to
        /// the matching handler. Two checkboxes use CheckStateChanged and the rest use
        /// CheckedChanged, but all of them reach the same handler. The browser and designer
        /// reference each other, and Cancel closes the form only through its DialogResult.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl1 = new TabControl();
            this.tabPage1 = new TabPage();
            this.cpFocusRectangeBorderColor = new ColorPicker1();
            this.label1 = new Label();
            this.chbShowFocusRectange = new CheckBox();
            this.chbEnableAjaxCall = new CheckBox();
            this.chbAllowHeaderResize = new CheckBox();
            this.tabPage2 = new TabPage();
            this.chbClientAutoCaculation = new CheckBox();
            this.chbEditModeReplace = new CheckBox();
            this.tabPage5 = new TabPage();
            this.label7 = new Label();
            this.cpPageColor = new ColorPicker1();
            this.ccbPageMode = new ComboBox();
            this.label5 = new Label();
            this.ccbPagePosition = new ComboBox();
            this.label4 = new Label();
            this.tabPage6 = new TabPage();
            this.ccbCmdbarButtonType = new ComboBox();
            this.label6 = new Label();
            this.chbCmdbarBottom = new CheckBox();
            this.chbCmdbarVisible = new CheckBox();
            this.tabPage3 = new TabPage();
            this.chbScrollingContent = new CheckBox();
            this.groupBox2 = new GroupBox();
            this.rbVAsNeed = new RadioButton();
            this.rbVNever = new RadioButton();
            this.rbVAlways = new RadioButton();
            this.groupBox1 = new GroupBox();
            this.rbHAsNeed = new RadioButton();
            this.rbHNever = new RadioButton();
            this.rbHAlways = new RadioButton();
            this.tabPage4 = new TabPage();
            this.gbSubtitle = new GroupBox();
            this.txtSubtitleText = new TextBox();
            this.label3 = new Label();
            this.chbShowSubtitle = new CheckBox();
            this.groupBox3 = new GroupBox();
            this.txtTitleText = new TextBox();
            this.label2 = new Label();
            this.chbShowTitle = new CheckBox();
            this.tabPage7 = new TabPage();
            this.nudTabScroll = new NumericUpDown();
            this.nudTabCount = new NumericUpDown();
            this.label10 = new Label();
            this.label9 = new Label();
            this.ccbTabPolicy = new ComboBox();
            this.label8 = new Label();
            this.btnApply = new Button();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.groupBox4 = new GroupBox();
            this.panel1 = new Panel();
            this.fpWebBrowser1 = new FpWebBrowser();
            this.webBasedDesigner1 = new WebBasedDesigner();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.tabPage6.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.gbSubtitle.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.tabPage7.SuspendLayout();
            ((ISupportInitialize)(this.nudTabScroll)).BeginInit();
            ((ISupportInitialize)(this.nudTabCount)).BeginInit();
            this.groupBox4.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage5);
            this.tabControl1.Controls.Add(this.tabPage6);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Controls.Add(this.tabPage7);
            this.tabControl1.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.tabControl1.Location = new Point(12, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(430, 230);
            this.tabControl1.TabIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.cpFocusRectangeBorderColor);
            this.tabPage1.Controls.Add(this.label1);
            this.tabPage1.Controls.Add(this.chbShowFocusRectange);
            this.tabPage1.Controls.Add(this.chbEnableAjaxCall);
            this.tabPage1.Controls.Add(this.chbAllowHeaderResize);
            this.tabPage1.Location = new Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new Padding(10);
            this.tabPage1.Size = new Size(422, 204);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "General";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // cpFocusRectangeBorderColor
            // 
            this.cpFocusRectangeBorderColor.Color = Color.Empty;
            this.cpFocusRectangeBorderColor.HasValue = true;
            this.cpFocusRectangeBorderColor.Location = new Point(187, 101);
            this.cpFocusRectangeBorderColor.Name = "cpFocusRectangeBorderColor";
            this.cpFocusRectangeBorderColor.Padding = new Padding(2);
            this.cpFocusRectangeBorderColor.Size = new Size(220, 35);
            this.cpFocusRectangeBorderColor.TabIndex = 4;
            this.cpFocusRectangeBorderColor.ColorChanged += new EventHandler(this.cp_ColorChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(14, 112);
            this.label1.Name = "label1";
            this.label1.Size = new Size(153, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Focus Rectangle Border Color:";
            // 
            // chbShowFocusRectange
            // 
            this.chbShowFocusRectange.AutoSize = true;
            this.chbShowFocusRectange.Location = new Point(14, 77);
            this.chbShowFocusRectange.Name = "chbShowFocusRectange";
            this.chbShowFocusRectange.Size = new Size(134, 17);
            this.chbShowFocusRectange.TabIndex = 2;
            this.chbShowFocusRectange.Text = "Show Focus Rectangle";
            this.chbShowFocusRectange.UseVisualStyleBackColor = true;
            this.chbShowFocusRectange.CheckStateChanged += new EventHandler(this.CheckBox_CheckedChanged);
            // 
            // chbEnableAjaxCall
            // 
            this.chbEnableAjaxCall.AutoSize = true;
            this.chbEnableAjaxCall.Location = new Point(14, 38);
            this.chbEnableAjaxCall.Name = "chbEnableAjaxCall";
            this.chbEnableAjaxCall.Size = new Size(106, 17);
            this.chbEnableAjaxCall.TabIndex = 1;
            this.chbEnableAjaxCall.Text = "Enable AJAX Call";
            this.chbEnableAjaxCall.UseVisualStyleBackColor = true;
            this.chbEnableAjaxCall.CheckStateChanged += new EventHandler(this.CheckBox_CheckedChanged);
            // 
            // chbAllowHeaderResize
            // 
            this.chbAllowHeaderResize.AutoSize = true;
            this.chbAllowHeaderResize.Location = new Point(14, 14);
            this.chbAllowHeaderResize.Name = "chbAllowHeaderResize";
            this.chbAllowHeaderResize.Size = new Size(161, 17);
            this.chbAllowHeaderResize.TabIndex = 0;
            this.chbAllowHeaderResize.Text = "Allow Header Vertical Resize";
            this.chbAllowHeaderResize.UseVisualStyleBackColor = true;
            this.chbAllowHeaderResize.CheckedChanged += new EventHandler(this.CheckBox_CheckedChanged);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.chbClientAutoCaculation);
            this.tabPage2.Controls.Add(this.chbEditModeReplace);
            this.tabPage2.Location = new Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new Padding(10);
            this.tabPage2.Size = new Size(422, 204);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Edit";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // chbClientAutoCaculation
            // 
            this.chbClientAutoCaculation.AutoSize = true;
            this.chbClientAutoCaculation.Location = new Point(14, 38);
            this.chbClientAutoCaculation.Name = "chbClientAutoCaculation";
            this.chbClientAutoCaculation.Size = new Size(134, 17);
            this.chbClientAutoCaculation.TabIndex = 1;
            this.chbClientAutoCaculation.Text = "Client Auto Calculation";
            this.chbClientAutoCaculation.UseVisualStyleBackColor = true;
            this.chbClientAutoCaculation.CheckedChanged += new EventHandler(this.CheckBox_CheckedChanged);
            // 
            // chbEditModeReplace
            // 
            this.chbEditModeReplace.AutoSize = true;
            this.chbEditModeReplace.Location = new Point(14, 14);
            this.chbEditModeReplace.Name = "chbEditModeReplace";
            this.chbEditModeReplace.Size = new Size(114, 17);
            this.chbEditModeReplace.TabIndex = 0;
            this.chbEditModeReplace.Text = "Edit Mode Replace";
            this.chbEditModeReplace.UseVisualStyleBackColor = true;
            this.chbEditModeReplace.CheckedChanged += new EventHandler(this.CheckBox_CheckedChanged);
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.label7);
            this.tabPage5.Controls.Add(this.cpPageColor);
            this.tabPage5.Controls.Add(this.ccbPageMode);
            this.tabPage5.Controls.Add(this.label5);
            this.tabPage5.Controls.Add(this.ccbPagePosition);
            this.tabPage5.Controls.Add(this.label4);
            this.tabPage5.Location = new Point(4, 22);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Padding = new Padding(10);
            this.tabPage5.Size = new Size(422, 204);
            this.tabPage5.TabIndex = 4;
            this.tabPage5.Text = "Paging";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(15, 102);
            this.label7.Name = "label7";
            this.label7.Size = new Size(61, 13);
            this.label7.TabIndex = 7;
            this.label7.Text = "Fore Color:";
            // 
            // cpPageColor
            // 
            this.cpPageColor.Color = Color.Empty;
            this.cpPageColor.HasValue = true;
            this.cpPageColor.Location = new Point(79, 88);
            this.cpPageColor.Name = "cpPageColor";
            this.cpPageColor.Padding = new Padding(2);
            this.cpPageColor.Size = new Size(285, 43);
            this.cpPageColor.TabIndex = 6;
            this.cpPageColor.ColorChanged += new EventHandler(this.cp_ColorChanged);
            // 
            // ccbPageMode
            // 
            this.ccbPageMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ccbPageMode.FormattingEnabled = true;
            this.ccbPageMode.Location = new Point(79, 38);
            this.ccbPageMode.Name = "ccbPageMode";
            this.ccbPageMode.Size = new Size(130, 21);
            this.ccbPageMode.TabIndex = 3;
            this.ccbPageMode.SelectedIndexChanged += new EventHandler(this.ccb_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(14, 41);
            this.label5.Name = "label5";
            this.label5.Size = new Size(37, 13);
            this.label5.TabIndex = 2;
            this.label5.Text = "Mode:";
            // 
            // ccbPagePosition
            // 
            this.ccbPagePosition.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ccbPagePosition.FormattingEnabled = true;
            this.ccbPagePosition.Location = new Point(79, 11);
            this.ccbPagePosition.Name = "ccbPagePosition";
            this.ccbPagePosition.Size = new Size(185, 21);
            this.ccbPagePosition.TabIndex = 1;
            this.ccbPagePosition.SelectedIndexChanged += new EventHandler(this.ccb_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(14, 14);
            this.label4.Name = "label4";
            this.label4.Size = new Size(48, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Position:";
            // 
            // tabPage6
            // 
            this.tabPage6.Controls.Add(this.ccbCmdbarButtonType);
            this.tabPage6.Controls.Add(this.label6);
            this.tabPage6.Controls.Add(this.chbCmdbarBottom);
            this.tabPage6.Controls.Add(this.chbCmdbarVisible);
            this.tabPage6.Location = new Point(4, 22);
            this.tabPage6.Name = "tabPage6";
            this.tabPage6.Padding = new Padding(10);
            this.tabPage6.Size = new Size(422, 204);
            this.tabPage6.TabIndex = 5;
            this.tabPage6.Text = "Command Bar";
            this.tabPage6.UseVisualStyleBackColor = true;
            // 
            // ccbCmdbarButtonType
            // 
            this.ccbCmdbarButtonType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ccbCmdbarButtonType.FormattingEnabled = true;
            this.ccbCmdbarButtonType.Location = new Point(89, 78);
            this.ccbCmdbarButtonType.Name = "ccbCmdbarButtonType";
            this.ccbCmdbarButtonType.Size = new Size(188, 21);
            this.ccbCmdbarButtonType.TabIndex = 3;
            this.ccbCmdbarButtonType.SelectedIndexChanged += new EventHandler(this.ccb_SelectedIndexChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(13, 81);
            this.label6.Name = "label6";
            this.label6.Size = new Size(70, 13);
            this.label6.TabIndex = 2;
            this.label6.Text = "Button Type:";
            // 
            // chbCmdbarBottom
            // 
            this.chbCmdbarBottom.AutoSize = true;
            this.chbCmdbarBottom.Location = new Point(14, 38);
            this.chbCmdbarBottom.Name = "chbCmdbarBottom";
            this.chbCmdbarBottom.Size = new Size(144, 17);
            this.chbCmdbarBottom.TabIndex = 1;
            this.chbCmdbarBottom.Text = "Command bar on bottom";
            this.chbCmdbarBottom.UseVisualStyleBackColor = true;
            this.chbCmdbarBottom.CheckedChanged += new EventHandler(this.CheckBox_CheckedChanged);
            // 
            // chbCmdbarVisible
            // 
            this.chbCmdbarVisible.AutoSize = true;
            this.chbCmdbarVisible.Location = new Point(14, 14);
            this.chbCmdbarVisible.Name = "chbCmdbarVisible";
            this.chbCmdbarVisible.Size = new Size(55, 17);
            this.chbCmdbarVisible.TabIndex = 0;
            this.chbCmdbarVisible.Text = "Visible";
            this.chbCmdbarVisible.UseVisualStyleBackColor = true;
            this.chbCmdbarVisible.CheckedChanged += new EventHandler(this.CheckBox_CheckedChanged);
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.chbScrollingContent);
            this.tabPage3.Controls.Add(this.groupBox2);
            this.tabPage3.Controls.Add(this.groupBox1);
            this.tabPage3.Location = new Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new Padding(10);
            this.tabPage3.Size = new Size(422, 204);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Scroll Bar";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // chbScrollingContent
            // 
            this.chbScrollingContent.AutoSize = true;
            this.chbScrollingContent.Location = new Point(14, 130);
            this.chbScrollingContent.Name = "chbScrollingContent";
            this.chbScrollingContent.Size = new Size(136, 17);
            this.chbScrollingContent.TabIndex = 2;
            this.chbScrollingContent.Text = "Show Scrolling Content";
            this.chbScrollingContent.UseVisualStyleBackColor = true;
            this.chbScrollingContent.CheckedChanged += new EventHandler(this.CheckBox_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.rbVAsNeed);
            this.groupBox2.Controls.Add(this.rbVNever);
            this.groupBox2.Controls.Add(this.rbVAlways);
            this.groupBox2.Location = new Point(13, 71);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(394, 52);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Vertical Scroll Bar Display";
            // 
            // rbVAsNeed
            // 
            this.rbVAsNeed.AutoSize = true;
            this.rbVAsNeed.Location = new Point(207, 19);
            this.rbVAsNeed.Name = "rbVAsNeed";
            this.rbVAsNeed.Size = new Size(77, 17);
            this.rbVAsNeed.TabIndex = 2;
            this.rbVAsNeed.TabStop = true;
            this.rbVAsNeed.Text = "As Needed";
            this.rbVAsNeed.UseVisualStyleBackColor = true;
            this.rbVAsNeed.CheckedChanged += new EventHandler(this.rb_CheckedChanged);
            // 
            // rbVNever
            // 
            this.rbVNever.AutoSize = true;
            this.rbVNever.Location = new Point(116, 19);
            this.rbVNever.Name = "rbVNever";
            this.rbVNever.Size = new Size(54, 17);
            this.rbVNever.TabIndex = 1;
            this.rbVNever.TabStop = true;
            this.rbVNever.Text = "Never";
            this.rbVNever.UseVisualStyleBackColor = true;
            this.rbVNever.CheckedChanged += new EventHandler(this.rb_CheckedChanged);
            // 
            // rbVAlways
            // 
            this.rbVAlways.AutoSize = true;
            this.rbVAlways.Location = new Point(25, 20);
            this.rbVAlways.Name = "rbVAlways";
            this.rbVAlways.Size = new Size(59, 17);
            this.rbVAlways.TabIndex = 0;
            this.rbVAlways.TabStop = true;
            this.rbVAlways.Text = "Always";
            this.rbVAlways.UseVisualStyleBackColor = true;
            this.rbVAlways.CheckedChanged += new EventHandler(this.rb_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbHAsNeed);
            this.groupBox1.Controls.Add(this.rbHNever);
            this.groupBox1.Controls.Add(this.rbHAlways);
            this.groupBox1.Location = new Point(13, 13);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(394, 52);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Horizontal Scroll Bar Display";
            // 
            // rbHAsNeed
            // 
            this.rbHAsNeed.AutoSize = true;
            this.rbHAsNeed.Location = new Point(207, 19);
            this.rbHAsNeed.Name = "rbHAsNeed";
            this.rbHAsNeed.Size = new Size(77, 17);
            this.rbHAsNeed.TabIndex = 2;
            this.rbHAsNeed.TabStop = true;
            this.rbHAsNeed.Text = "As Needed";
            this.rbHAsNeed.UseVisualStyleBackColor = true;
            this.rbHAsNeed.CheckedChanged += new EventHandler(this.rb_CheckedChanged);
            // 
            // rbHNever
            // 
            this.rbHNever.AutoSize = true;
            this.rbHNever.Location = new Point(116, 19);
            this.rbHNever.Name = "rbHNever";
            this.rbHNever.Size = new Size(54, 17);
            this.rbHNever.TabIndex = 1;
            this.rbHNever.TabStop = true;
            this.rbHNever.Text = "Never";
            this.rbHNever.UseVisualStyleBackColor = true;
            this.rbHNever.CheckedChanged += new EventHandler(this.rb_CheckedChanged);
            // 
            // rbHAlways
            // 
            this.rbHAlways.AutoSize = true;
            this.rbHAlways.Location = new Point(25, 20);
            this.rbHAlways.Name = "rbHAlways";
            this.rbHAlways.Size = new Size(59, 17);
            this.rbHAlways.TabIndex = 0;
            this.rbHAlways.TabStop = true;
            this.rbHAlways.Text = "Always";
            this.rbHAlways.UseVisualStyleBackColor = true;
            this.rbHAlways.CheckedChanged += new EventHandler(this.rb_CheckedChanged);
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.gbSubtitle);
            this.tabPage4.Controls.Add(this.groupBox3);
            this.tabPage4.Location = new Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new Padding(10);
            this.tabPage4.Size = new Size(422, 204);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.Text = "Titles";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // gbSubtitle
            // 
            this.gbSubtitle.Controls.Add(this.txtSubtitleText);
            this.gbSubtitle.Controls.Add(this.label3);
            this.gbSubtitle.Controls.Add(this.chbShowSubtitle);
            this.gbSubtitle.Location = new Point(14, 103);
            this.gbSubtitle.Name = "gbSubtitle";
            this.gbSubtitle.Padding = new Padding(10);
            this.gbSubtitle.Size = new Size(393, 83);
            this.gbSubtitle.TabIndex = 1;
            this.gbSubtitle.TabStop = false;
            this.gbSubtitle.Text = "Subtitle";
            // 
            // txtSubtitleText
            // 
            this.txtSubtitleText.Location = new Point(48, 47);
            this.txtSubtitleText.Name = "txtSubtitleText";
            this.txtSubtitleText.Size = new Size(332, 21);
            this.txtSubtitleText.TabIndex = 1;
            this.txtSubtitleText.Leave += new EventHandler(this.txt_Leave);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(13, 50);
            this.label3.Name = "label3";
            this.label3.Size = new Size(29, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "Text";
            // 
            // chbShowSubtitle
            // 
            this.chbShowSubtitle.AutoSize = true;
            this.chbShowSubtitle.Location = new Point(13, 26);
            this.chbShowSubtitle.Name = "chbShowSubtitle";
            this.chbShowSubtitle.Size = new Size(91, 17);
            this.chbShowSubtitle.TabIndex = 0;
            this.chbShowSubtitle.Text = "Show Subtitle";
            this.chbShowSubtitle.UseVisualStyleBackColor = true;
            this.chbShowSubtitle.CheckedChanged += new EventHandler(this.CheckBox_CheckedChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.txtTitleText);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Controls.Add(this.chbShowTitle);
            this.groupBox3.Location = new Point(14, 14);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new Padding(10);
            this.groupBox3.Size = new Size(393, 83);
            this.groupBox3.TabIndex = 0;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Title";
            // 
            // txtTitleText
            // 
            this.txtTitleText.Location = new Point(48, 47);
            this.txtTitleText.Name = "txtTitleText";
            this.txtTitleText.Size = new Size(333, 21);
            this.txtTitleText.TabIndex = 1;
            this.txtTitleText.Leave += new EventHandler(this.txt_Leave);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(13, 50);
            this.label2.Name = "label2";
            this.label2.Size = new Size(29, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Text";
            // 
            // chbShowTitle
            // 
            this.chbShowTitle.AutoSize = true;
            this.chbShowTitle.Location = new Point(13, 26);
            this.chbShowTitle.Name = "chbShowTitle";
            this.chbShowTitle.Size = new Size(75, 17);
            this.chbShowTitle.TabIndex = 0;
            this.chbShowTitle.Text = "Show Title";
            this.chbShowTitle.UseVisualStyleBackColor = true;
            this.chbShowTitle.CheckedChanged += new EventHandler(this.CheckBox_CheckedChanged);
            // 
            // tabPage7
            // 
            this.tabPage7.Controls.Add(this.nudTabScroll);
            this.tabPage7.Controls.Add(this.nudTabCount);
            this.tabPage7.Controls.Add(this.label10);
            this.tabPage7.Controls.Add(this.label9);
            this.tabPage7.Controls.Add(this.ccbTabPolicy);
            this.tabPage7.Controls.Add(this.label8);
            this.tabPage7.Location = new Point(4, 22);
            this.tabPage7.Name = "tabPage7";
            this.tabPage7.Padding = new Padding(10);
            this.tabPage7.Size = new Size(422, 204);
            this.tabPage7.TabIndex = 6;
            this.tabPage7.Text = "Tab";
            this.tabPage7.UseVisualStyleBackColor = true;
            // 
            // nudTabScroll
            // 
            this.nudTabScroll.Location = new Point(117, 82);
            this.nudTabScroll.Name = "nudTabScroll";
            this.nudTabScroll.Size = new Size(147, 21);
            this.nudTabScroll.TabIndex = 7;
            this.nudTabScroll.ValueChanged += new EventHandler(this.nud_ValueChanged);
            // 
            // nudTabCount
            // 
            this.nudTabCount.Location = new Point(117, 55);
            this.nudTabCount.Maximum = new decimal(new int[] { int.MaxValue, 0, 0, 0 });
            this.nudTabCount.Name = "nudTabCount";
            this.nudTabCount.Size = new Size(147, 21);
            this.nudTabCount.TabIndex = 6;
            this.nudTabCount.ValueChanged += new EventHandler(this.nud_ValueChanged);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new Point(13, 57);
            this.label10.Name = "label10";
            this.label10.Size = new Size(72, 13);
            this.label10.TabIndex = 5;
            this.label10.Text = "Visible Count:";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new Point(13, 84);
            this.label9.Name = "label9";
            this.label9.Size = new Size(88, 13);
            this.label9.TabIndex = 4;
            this.label9.Text = "Scroll Increment:";
            // 
            // ccbTabPolicy
            // 
            this.ccbTabPolicy.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ccbTabPolicy.FormattingEnabled = true;
            this.ccbTabPolicy.Location = new Point(117, 13);
            this.ccbTabPolicy.Name = "ccbTabPolicy";
            this.ccbTabPolicy.Size = new Size(228, 21);
            this.ccbTabPolicy.TabIndex = 3;
            this.ccbTabPolicy.SelectedIndexChanged += new EventHandler(this.ccb_SelectedIndexChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new Point(14, 16);
            this.label8.Name = "label8";
            this.label8.Size = new Size(97, 13);
            this.label8.TabIndex = 2;
            this.label8.Text = "Tab Control Policy:";
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnApply.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnApply.Location = new Point(367, 515);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new Size(75, 23);
            this.btnApply.TabIndex = 3;
            this.btnApply.Text = "&Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new EventHandler(this.btnApply_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnOK.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnOK.Location = new Point(205, 515);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new Point(286, 515);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.panel1);
            this.groupBox4.Location = new Point(12, 249);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new Size(430, 260);
            this.groupBox4.TabIndex = 4;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Preview";
            // 
            // panel1
            // 
            this.panel1.BorderStyle = BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.fpWebBrowser1);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(3, 16);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(424, 241);
            this.panel1.TabIndex = 0;
            // 
            // fpWebBrowser1
            // 
            this.fpWebBrowser1.Designer = this.webBasedDesigner1;
            this.fpWebBrowser1.Dock = DockStyle.Fill;
            this.fpWebBrowser1.Location = new Point(0, 0);
            this.fpWebBrowser1.MinimumSize = new Size(20, 20);
            this.fpWebBrowser1.Name = "fpWebBrowser1";
            this.fpWebBrowser1.Size = new Size(420, 237);
            this.fpWebBrowser1.TabIndex = 0;
            // 
            // webBasedDesigner1
            // 
            this.webBasedDesigner1.Browser = this.fpWebBrowser1;
            // 
            // SpreadSettings
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(454, 550);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SpreadSettings";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Spread Settings";
            this.Load += new EventHandler(this.SpreadSettings_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.tabPage5.ResumeLayout(false);
            this.tabPage5.PerformLayout();
            this.tabPage6.ResumeLayout(false);
            this.tabPage6.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabPage4.ResumeLayout(false);
            this.gbSubtitle.ResumeLayout(false);
            this.gbSubtitle.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.tabPage7.ResumeLayout(false);
            this.tabPage7.PerformLayout();
            ((ISupportInitialize)(this.nudTabScroll)).EndInit();
            ((ISupportInitialize)(this.nudTabCount)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
