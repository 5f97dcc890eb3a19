/*
 * Edits the negative-bar and axis settings of a data bar conditional formatting rule in a modal
 * dialog. The constructor builds the controls, wires three color pickers to the workbook and seeds
 * a default fill color. The Load handler then copies the rule's current values into the radio
 * buttons and pickers. CheckedChanged handlers enable or disable the picker tied to each choice,
 * and picking a color copies that picker's recent colors into the active sheet's palette. Only the
 * OK handler writes back, assigning values straight onto the rule object passed in; Cancel leaves
 * it untouched.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using Windows = FarPoint.Win;
using FarPoint.Win.Spread.Controls;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.DataVisualization;

namespace FarPoint.Win.Spread
{
    internal class NegativeValueAxisSettingsForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Rule edited in place with no copy: Load reads it when non-null, and OK assigns its
        /// negative-bar and axis properties directly.
        /// </summary>
        DatabarConditionalFormattingRule rule;
        /// <summary>
        /// Workbook the pickers attach to; it also converts picker colors to drawing colors on OK
        /// and supplies the active sheet whose palette receives recent colors.
        /// </summary>
        GrapeCity.Spreadsheet.Workbook workbook;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox grbFillColor;
        private System.Windows.Forms.RadioButton rbtFillColor;
        private FarPoint.Win.Spread.Controls.ColorPicker cmbFillColor;
        private System.Windows.Forms.RadioButton rbtSameFillColor;
        private System.Windows.Forms.GroupBox grbBorderColor;
        private System.Windows.Forms.RadioButton rbtSameBorder;
        private FarPoint.Win.Spread.Controls.ColorPicker cmbBorderColor;
        private System.Windows.Forms.RadioButton rbtBorderColor;
        private System.Windows.Forms.GroupBox grbAxisSettings;
        private System.Windows.Forms.RadioButton rbtCellMidpoint;
        private FarPoint.Win.Spread.Controls.ColorPicker cmbAxisColor;
        private System.Windows.Forms.RadioButton rbtAutomatic;
        private System.Windows.Forms.Label lblAxisColor;
        private System.Windows.Forms.Label lblAxisSettings;
        private System.Windows.Forms.RadioButton rbtNone;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.TableLayoutPanel tblMain;
        private System.Windows.Forms.TableLayoutPanel tblFillColor;
        private System.Windows.Forms.TableLayoutPanel tblBorderColor;
        private System.Windows.Forms.TableLayoutPanel tblAxisSettings;

        /// <summary>
        /// InitializeComponent must run first so the controls exist before resource text and picker
        /// setup touch them. All three pickers share OnColorSelected. When isAssociateToPositive is
        /// false, both border radios and the border picker are disabled.
        /// </summary>
        public NegativeValueAxisSettingsForm(GrapeCity.Spreadsheet.Workbook owner, DatabarConditionalFormattingRule dc, bool isAssociateToPositive)
        {
            InitializeComponent();
            LoadResourceStrings();
            workbook = owner;
            cmbFillColor.Attach(owner);
            cmbFillColor.GenerateStandardItems(FarPoint.Win.Spread.Controls.ColorPicker.StandardColorSet.FillEffects);
            cmbFillColor.ColorSelected += OnColorSelected;

            cmbBorderColor.Attach(owner);
            cmbBorderColor.GenerateStandardItems(FarPoint.Win.Spread.Controls.ColorPicker.StandardColorSet.FillEffects);
            cmbBorderColor.ColorSelected += OnColorSelected;

            cmbAxisColor.Attach(owner);
            cmbAxisColor.GenerateStandardItems(FarPoint.Win.Spread.Controls.ColorPicker.StandardColorSet.FillEffects);
            cmbAxisColor.ColorSelected += OnColorSelected;

            // Default shown before Load runs: the rule's negative fill color, or red when dc is
            // null. Load overwrites it from the rule, so red remains only when no rule was given.
            cmbFillColor.Color = (dc != null ? dc.NegativeFillColor : System.Drawing.Color.Red).ToColorData();

            rule = dc;

            rbtBorderColor.Enabled = isAssociateToPositive;
            cmbBorderColor.Enabled = isAssociateToPositive;
            rbtSameBorder.Enabled = isAssociateToPositive;
        }

        /// <summary>
        /// Serves all three pickers, telling them apart through sender. The chosen color goes onto
        /// that picker's recent list, and the list is then assigned to the active sheet's RalraNo
        /// palette. The active sheet must be a SpreadWorksheet2, or the cast throws
        /// InvalidCastException.
        /// </summary>
        void OnColorSelected(object sender, QueryValueEventArgs e)
        {
            FarPoint.Win.Spread.Controls.ColorPicker picker = (FarPoint.Win.Spread.Controls.ColorPicker)sender;
            picker.AddRecentSelectedColor((GrapeCity.Spreadsheet.Color)e.Result);

            var sheet = (SpreadWorksheet2)(object)workbook.ActiveSheet;
            sheet.SheetView.RalraNo.ColorPalette = picker.RecentColors;
        }

        /// <summary>
        /// Replaces the designer's literal captions with localized strings, so it must run after
        /// InitializeComponent, whose values it overwrites.
        /// </summary>
        private void LoadResourceStrings()
        {
            this.grbFillColor.Text = SpreadResources.ResourceStrings2.GetString("NegativeValueAxisSettingsForm.GroupFillColor");
            this.rbtSameFillColor.Text = SpreadResources.ResourceStrings2.GetString("NegativeValueAxisSettingsForm.RadioSameFillColor");
            this.rbtFillColor.Text = SpreadResources.ResourceStrings2.GetString("NegativeValueAxisSettingsForm.RadioFillColor");
            this.grbBorderColor.Text = SpreadResources.ResourceStrings2.GetString("NegativeValueAxisSettingsForm.GroupBorderColor");
            this.rbtSameBorder.Text = SpreadResources.ResourceStrings2.GetString("NegativeValueAxisSettingsForm.RadioSameBorder");
            this.rbtBorderColor.Text = SpreadResources.ResourceStrings2.GetString("NegativeValueAxisSettingsForm.RadioBorderColor");
            this.grbAxisSettings.Text = SpreadResources.ResourceStrings2.GetString("NegativeValueAxisSettingsForm.GroupAxisSettings");
            this.btnCancel.Text = SpreadResources.ResourceStrings2.GetString("Button.Cancel");
            this.btnOk.Text = SpreadResources.ResourceStrings2.GetString("Button.OK");
            this.lblAxisColor.Text = SpreadResources.ResourceStrings2.GetString("NegativeValueAxisSettingsForm.LabelAxisColor");
            this.lblAxisSettings.Text = SpreadResources.ResourceStrings2.GetString("NegativeValueAxisSettingsForm.LabelAxisSettings");
            this.rbtNone.Text = SpreadResources.ResourceStrings2.GetString("NegativeValueAxisSettingsForm.RadioNone");
            this.rbtCellMidpoint.Text = SpreadResources.ResourceStrings2.GetString("NegativeValueAxisSettingsForm.RadioCellMidpoint");
            this.rbtAutomatic.Text = SpreadResources.ResourceStrings2.GetString("NegativeValueAxisSettingsForm.RadioAutomatic");
            this.Text = SpreadResources.ResourceStrings2.GetString("NegativeValueAxisSettingsForm.Title");
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (InputFormulaForm.NeedProcessKey(keyData, ActiveControl))
            {
                // Masking with Keys.KeyCode strips modifier bits. For example, Alt+F (Keys.Alt |
                // Keys.F) reduces to Keys.F, which opens the fill picker; B and X open the border
                // and axis pickers.
                Keys key = (Keys)(((int)keyData) & (((int)(Keys.KeyCode)) & 65535));
                FarPoint.Win.Spread.Controls.ColorPicker picker = null;

                switch (key)
                {
                    case Keys.F:
                        picker = cmbFillColor;
                        break;
                    case Keys.B:
                        picker = cmbBorderColor;
                        break;
                    case Keys.X:
                        picker = cmbAxisColor;
                        break;
                }
                // A disabled picker is skipped, such as the border picker when
                // isAssociateToPositive is false. The key still goes to the base class afterwards
                // in every case.
                if (picker != null && picker.Enabled)
                {
                    picker.ShowDropDown();
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Copies every control into the rule, including the color of a picker whose "same as
        /// positive" radio is chosen; that color is stored with its Use flag false. The axis
        /// position falls back to None when neither Automatic nor Cell midpoint is checked.
        /// </summary>
        void btnOk_Click(object sender, EventArgs e)
        {
            rule.UseNegativeFillColor = rbtFillColor.Checked;
            rule.NegativeFillColor = cmbFillColor.Color.ToDrawingColor(workbook);

            rule.UseNegativeBorderColor = rbtBorderColor.Checked;
            rule.NegativeBorderColor = cmbBorderColor.Color.ToDrawingColor(workbook);

            if (rbtAutomatic.Checked)
                rule.AxisPosition = DataBarAxisPosition.Automatic;
            else if (rbtCellMidpoint.Checked)
                rule.AxisPosition = DataBarAxisPosition.Middle;
            else
                rule.AxisPosition = DataBarAxisPosition.None;

            rule.AxisColor = cmbAxisColor.Color.ToDrawingColor(workbook);

            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        void btnCancel_Click(object sender, EventArgs e)
        {
            // DialogResult is set explicitly here as well as through the button's
            // designer-assigned DialogResult.Cancel.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Each of these three handlers keeps one picker's Enabled state opposite to the radio that
        /// makes it irrelevant. They run on user clicks and also when Load changes a radio's
        /// Checked value.
        /// </summary>
        void rbtSameFillColor_CheckedChanged(object sender, EventArgs e)
        {
            cmbFillColor.Enabled = !rbtSameFillColor.Checked;
        }

        void rbtSameBorder_CheckedChanged(object sender, EventArgs e)
        {
            cmbBorderColor.Enabled = !rbtSameBorder.Checked;
        }

        void rbtNone_CheckedChanged(object sender, EventArgs e)
        {
            cmbAxisColor.Enabled = !rbtNone.Checked;
        }

        /// <summary>
        /// Runs after the constructor, so the rule's stored values replace the constructor's
        /// defaults. Checking one radio unchecks its siblings, which fires the CheckedChanged
        /// handlers and updates which pickers are enabled. An AxisPosition outside the three listed
        /// cases leaves the designer default, Automatic, selected.
        /// </summary>
        void NegativeValueAxisSettingsForm_Load(object sender, EventArgs e)
        {
            if (rule != null)
            {
                if (rule.UseNegativeFillColor)
                    rbtFillColor.Checked = true;
                else
                    rbtSameFillColor.Checked = true;
                cmbFillColor.Color = rule.NegativeFillColor.ToColorData();

                if (rule.UseNegativeBorderColor)
                    rbtBorderColor.Checked = true;
                else
                    rbtSameBorder.Checked = true;
                cmbBorderColor.Color = rule.NegativeBorderColor.ToColorData();

                switch (rule.AxisPosition)
                {
                    case DataBarAxisPosition.Automatic:
                        rbtAutomatic.Checked = true;
                        break;
                    case DataBarAxisPosition.Middle:
                        rbtCellMidpoint.Checked = true;
                        break;
                    case DataBarAxisPosition.None:
                        rbtNone.Checked = true;
                        break;
                }

                cmbAxisColor.Color = rule.AxisColor.ToColorData();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Three auto-sizing group boxes, each hosting its own table, are stacked in column 0 of
        /// tblMain and span its three columns. OK and Cancel sit in row 3, columns 1 and 2. The
        /// first column takes 100 percent of the width, which pushes the buttons right.
        /// AcceptButton and CancelButton map Enter and Escape to OK and Cancel. The ampersands in
        /// captions define the Alt mnemonics.
        /// </summary>
        private void InitializeComponent()
        {
            this.tblMain = new System.Windows.Forms.TableLayoutPanel();
            this.tblFillColor = new System.Windows.Forms.TableLayoutPanel();
            this.tblBorderColor = new System.Windows.Forms.TableLayoutPanel();
            this.tblAxisSettings = new System.Windows.Forms.TableLayoutPanel();
            this.grbFillColor = new System.Windows.Forms.GroupBox();
            this.rbtSameFillColor = new System.Windows.Forms.RadioButton();
            this.cmbFillColor = new FarPoint.Win.Spread.Controls.ColorPicker();
            this.rbtFillColor = new System.Windows.Forms.RadioButton();
            this.grbBorderColor = new System.Windows.Forms.GroupBox();
            this.rbtSameBorder = new System.Windows.Forms.RadioButton();
            this.cmbBorderColor = new FarPoint.Win.Spread.Controls.ColorPicker();
            this.rbtBorderColor = new System.Windows.Forms.RadioButton();
            this.grbAxisSettings = new System.Windows.Forms.GroupBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.lblAxisColor = new System.Windows.Forms.Label();
            this.lblAxisSettings = new System.Windows.Forms.Label();
            this.rbtNone = new System.Windows.Forms.RadioButton();
            this.rbtCellMidpoint = new System.Windows.Forms.RadioButton();
            this.cmbAxisColor = new FarPoint.Win.Spread.Controls.ColorPicker();
            this.rbtAutomatic = new System.Windows.Forms.RadioButton();
            this.grbFillColor.SuspendLayout();
            this.grbBorderColor.SuspendLayout();
            this.grbAxisSettings.SuspendLayout();
            this.tblMain.SuspendLayout();
            this.tblFillColor.SuspendLayout();
            this.tblBorderColor.SuspendLayout();
            this.tblAxisSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // tblFillColor
            // 
            this.tblFillColor.AutoSize = true;
            this.tblFillColor.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tblFillColor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblFillColor.Name = "tblFillColor";
            this.tblFillColor.ColumnCount = 2;
            this.tblFillColor.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblFillColor.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblFillColor.Controls.Add(this.rbtFillColor, 0, 0);
            this.tblFillColor.Controls.Add(this.cmbFillColor, 1, 0);
            this.tblFillColor.Controls.Add(this.rbtSameFillColor, 0, 1);
            this.tblFillColor.SetColumnSpan(this.rbtSameFillColor, 2);
            this.tblFillColor.RowCount = 2;
            this.tblFillColor.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblFillColor.RowStyles.Add(new System.Windows.Forms.RowStyle());
            // 
            // grbFillColor
            // 
            this.grbFillColor.Controls.Add(this.tblFillColor);
            this.grbFillColor.AutoSize = true;
            this.grbFillColor.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.grbFillColor.Name = "grbFillColor";
            this.grbFillColor.TabIndex = 0;
            this.grbFillColor.TabStop = false;
            this.grbFillColor.Text = "Negative bar fill color";
            this.grbFillColor.Dock = System.Windows.Forms.DockStyle.Top;
            // 
            // rbtSameFillColor
            // 
            this.rbtSameFillColor.AutoSize = true;
            this.rbtSameFillColor.Margin = new System.Windows.Forms.Padding(9, 3, 3, 3);
            this.rbtSameFillColor.Name = "rbtSameFillColor";
            this.rbtSameFillColor.TabIndex = 2;
            this.rbtSameFillColor.Text = "&Apply same fill color as positive bar";
            this.rbtSameFillColor.UseVisualStyleBackColor = true;
            this.rbtSameFillColor.CheckedChanged += new System.EventHandler(this.rbtSameFillColor_CheckedChanged);
            // 
            // cmbFillColor
            // 
            this.cmbFillColor.BackColor = System.Drawing.SystemColors.Window;
            this.cmbFillColor.Name = "cmbFillColor";
            this.cmbFillColor.Size = new System.Drawing.Size(60, 21);
            this.cmbFillColor.TabIndex = 1;
            // 
            // rbtFillColor
            // 
            this.rbtFillColor.AutoSize = true;
            this.rbtFillColor.Margin = new System.Windows.Forms.Padding(9, 3, 3, 3);
            this.rbtFillColor.Checked = true;
            this.rbtFillColor.Name = "rbtFillColor";
            this.rbtFillColor.TabIndex = 0;
            this.rbtFillColor.TabStop = true;
            this.rbtFillColor.Text = "&Fill color:";
            this.rbtFillColor.UseVisualStyleBackColor = true;
            // 
            // tblBorderColor
            // 
            this.tblBorderColor.AutoSize = true;
            this.tblBorderColor.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tblBorderColor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblBorderColor.Name = "tblBorderColor";
            this.tblBorderColor.ColumnCount = 2;
            this.tblBorderColor.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblBorderColor.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblBorderColor.Controls.Add(this.rbtBorderColor, 0, 0);
            this.tblBorderColor.Controls.Add(this.cmbBorderColor, 1, 0);
            this.tblBorderColor.Controls.Add(this.rbtSameBorder, 0, 1);
            this.tblBorderColor.SetColumnSpan(this.rbtSameBorder, 2);
            this.tblBorderColor.RowCount = 2;
            this.tblBorderColor.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblBorderColor.RowStyles.Add(new System.Windows.Forms.RowStyle());
            // 
            // grbBorderColor
            // 
            this.grbBorderColor.Controls.Add(this.tblBorderColor);
            this.grbBorderColor.Name = "grbBorderColor";
            this.grbBorderColor.AutoSize = true;
            this.grbBorderColor.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.grbBorderColor.TabIndex = 1;
            this.grbBorderColor.TabStop = false;
            this.grbBorderColor.Text = "Negative bar border color";
            this.grbBorderColor.Dock = System.Windows.Forms.DockStyle.Top;
            // 
            // rbtSameBorder
            // 
            this.rbtSameBorder.AutoSize = true;
            this.rbtSameBorder.Margin = new System.Windows.Forms.Padding(9, 3, 3, 3);
            this.rbtSameBorder.Checked = true;
            this.rbtSameBorder.Name = "rbtSameBorder";
            this.rbtSameBorder.TabIndex = 2;
            this.rbtSameBorder.TabStop = true;
            this.rbtSameBorder.Text = "A&pply same border color as positive bar";
            this.rbtSameBorder.UseVisualStyleBackColor = true;
            this.rbtSameBorder.CheckedChanged += new System.EventHandler(this.rbtSameBorder_CheckedChanged);
            // 
            // cmbBorderColor
            // 
            this.cmbBorderColor.BackColor = System.Drawing.SystemColors.Window;
            this.cmbBorderColor.Name = "cmbBorderColor";
            this.cmbBorderColor.Size = new System.Drawing.Size(60, 21);
            this.cmbBorderColor.TabIndex = 1;
            // 
            // rbtBorderColor
            // 
            this.rbtBorderColor.AutoSize = true;
            this.rbtBorderColor.Margin = new System.Windows.Forms.Padding(9, 3, 3, 3);
            this.rbtBorderColor.Name = "rbtBorderColor";
            this.rbtBorderColor.TabIndex = 0;
            this.rbtBorderColor.Text = "&Border color:";
            this.rbtBorderColor.UseVisualStyleBackColor = true;
            // 
            // tblAxisSettings
            // 
            this.tblAxisSettings.AutoSize = true;
            this.tblAxisSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tblAxisSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblAxisSettings.Name = "tblAxisSettings";
            this.tblAxisSettings.ColumnCount = 2;
            this.tblAxisSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblAxisSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblAxisSettings.Controls.Add(this.lblAxisSettings, 0, 0);
            this.tblAxisSettings.Controls.Add(this.rbtAutomatic, 0, 1);
            this.tblAxisSettings.Controls.Add(this.rbtCellMidpoint, 0, 2);
            this.tblAxisSettings.Controls.Add(this.rbtNone, 0, 3);
            this.tblAxisSettings.Controls.Add(this.lblAxisColor, 0, 4);
            this.tblAxisSettings.Controls.Add(this.cmbAxisColor, 1, 4);
            this.tblAxisSettings.SetColumnSpan(this.lblAxisSettings, 2);
            this.tblAxisSettings.SetColumnSpan(this.rbtAutomatic, 2);
            this.tblAxisSettings.SetColumnSpan(this.rbtCellMidpoint, 2);
            this.tblAxisSettings.SetColumnSpan(this.rbtNone, 2);
            this.tblAxisSettings.RowCount = 5;
            this.tblAxisSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblAxisSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblAxisSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblAxisSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblAxisSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            // 
            // grbAxisSettings
            // 
            this.grbAxisSettings.Controls.Add(this.tblAxisSettings);
            this.grbAxisSettings.Name = "grbAxisSettings";
            this.grbAxisSettings.AutoSize = true;
            this.grbAxisSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.grbAxisSettings.TabIndex = 2;
            this.grbAxisSettings.TabStop = false;
            this.grbAxisSettings.Text = "Axis settings";
            this.grbAxisSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 6;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // lblAxisColor
            // 
            this.lblAxisColor.Name = "lblAxisColor";
            this.lblAxisColor.Margin = new System.Windows.Forms.Padding(9, 3, 3, 3);
            this.lblAxisColor.AutoSize = true;
            this.lblAxisColor.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblAxisColor.TextAlign = ContentAlignment.MiddleLeft;
            this.lblAxisColor.TabIndex = 4;
            this.lblAxisColor.Text = "A&xis color:";
            // 
            // lblAxisSettings
            // 
            this.lblAxisSettings.Name = "lblAxisSettings";
            this.lblAxisSettings.Margin = new System.Windows.Forms.Padding(9, 3, 3, 3);
            this.lblAxisSettings.AutoSize = true;
            this.lblAxisSettings.TabIndex = 0;
            this.lblAxisSettings.Text = "Select axis position in cell to change the appearance of bars for negative values";
            // 
            // rbtNone
            // 
            this.rbtNone.AutoSize = true;
            this.rbtNone.Margin = new System.Windows.Forms.Padding(9, 3, 3, 3);
            this.rbtNone.Name = "rbtNone";
            this.rbtNone.TabIndex = 3;
            this.rbtNone.Text = "Non&e (show negative value bars in same direction as positive)";
            this.rbtNone.UseVisualStyleBackColor = true;
            this.rbtNone.CheckedChanged += new System.EventHandler(this.rbtNone_CheckedChanged);
            // 
            // rbtCellMidpoint
            // 
            this.rbtCellMidpoint.AutoSize = true;
            this.rbtCellMidpoint.Margin = new System.Windows.Forms.Padding(9, 3, 3, 3);
            this.rbtCellMidpoint.Name = "rbtCellMidpoint";
            this.rbtCellMidpoint.TabIndex = 2;
            this.rbtCellMidpoint.Text = "Cell &midpoint";
            this.rbtCellMidpoint.UseVisualStyleBackColor = true;
            // 
            // cmbAxisColor
            // 
            this.cmbAxisColor.BackColor = System.Drawing.SystemColors.Window;
            this.cmbAxisColor.Name = "cmbAxisColor";
            this.cmbAxisColor.Size = new System.Drawing.Size(60, 21);
            this.cmbAxisColor.TabIndex = 5;
            // 
            // rbtAutomatic
            // 
            this.rbtAutomatic.AutoSize = true;
            this.rbtAutomatic.Margin = new System.Windows.Forms.Padding(9, 3, 3, 3);
            this.rbtAutomatic.Checked = true;
            this.rbtAutomatic.Name = "rbtAutomatic";
            this.rbtAutomatic.TabIndex = 1;
            this.rbtAutomatic.TabStop = true;
            this.rbtAutomatic.Text = "A&utomatic (display at variable position based on negative values)";
            this.rbtAutomatic.UseVisualStyleBackColor = true;
            // 
            // tblMain
            // 
            this.tblMain.Name = "tblMain";
            this.tblMain.AutoSize = true;
            this.tblMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tblMain.ColumnCount = 3;
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblMain.Controls.Add(this.grbFillColor, 0, 0);
            this.tblMain.Controls.Add(this.grbBorderColor, 0, 1);
            this.tblMain.Controls.Add(this.grbAxisSettings, 0, 2);
            this.tblMain.Controls.Add(this.btnOk, 1, 3);
            this.tblMain.Controls.Add(this.btnCancel, 2, 3);
            this.tblMain.SetColumnSpan(this.grbFillColor, 3);
            this.tblMain.SetColumnSpan(this.grbBorderColor, 3);
            this.tblMain.SetColumnSpan(this.grbAxisSettings, 3);
            this.tblMain.RowCount = 4;
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblMain.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // NegativeValueAxisSettingsForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(450, 295);
            this.Padding = new System.Windows.Forms.Padding(5);
            this.Controls.Add(this.tblMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NegativeValueAxisSettingsForm";
            this.ShowIcon = false;
            this.Text = "Negative Value and Axis Settings";
            this.Load += new System.EventHandler(this.NegativeValueAxisSettingsForm_Load);
            this.grbFillColor.ResumeLayout(false);
            this.grbFillColor.PerformLayout();
            this.grbBorderColor.ResumeLayout(false);
            this.grbBorderColor.PerformLayout();
            this.grbAxisSettings.ResumeLayout(false);
            this.grbAxisSettings.PerformLayout();
            this.tblAxisSettings.ResumeLayout(false);
            this.tblAxisSettings.PerformLayout();
            this.tblBorderColor.ResumeLayout(false);
            this.tblBorderColor.PerformLayout();
            this.tblFillColor.ResumeLayout(false);
            this.tblFillColor.PerformLayout();
            this.tblMain.ResumeLayout(false);
            this.tblMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
