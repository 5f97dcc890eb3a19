/*
 * Part of a WinForms dialog for picking and configuring a spreadsheet cell type, with much of its
 * logic aimed at barcode options. ItemList fills the type combo with plugin display names,
 * PluginSetting stores one plugin setting, and CellType writes the localized name of the chosen
 * slot into that combo. InitializeComponent builds a single options tab page. The event handlers
 * normalize user input (barcode unit and sizes, a snapped size value, 0–255 text fields, a pair of
 * details dialogs) and most finish by calling TryApplySettings, so every edit is pushed on at
 * once.
 */
using System;
using System.Windows.Forms;

partial class CellTypeEditorForm : Form
{
    /// <summary>
    /// Wraps the list of available plugin cell types; setting it also loads their names into
    /// ItemAlignCombo.
    /// </summary>
    public System.Collections.ArrayList ItemList
	{
		get
		{
			return this.items;
		}
		set
		{
			// Stored before the null check, so null is accepted and simply adds nothing to the
			// combo.
			this.items = value;
			if (this.items != null)
			{
				// Each element is cast to IPluginCellTypeSetting, so any other element type throws
				// InvalidCastException. Existing combo items are not cleared, so assigning the
				// list twice lists every name twice.
				for (int i = 0; i <= this.items.Count - 1; i++)
				{
					FarPoint.Win.Spread.CellType.IPluginCellTypeSetting pluginCellTypeSetting = (FarPoint.Win.Spread.CellType.IPluginCellTypeSetting)this.items[i];
					this.ItemAlignCombo.Items.Add(pluginCellTypeSetting.GetProperty("DisplayName"));
				}
			}
			// Runs even when the list is null, so the combo is always left alphabetically sorted.
			this.ItemAlignCombo.Sorted = true;
		}
	}
	/// <summary>
	/// Holds the plugin setting whose DisplayName the CellType setter shows for Slot21; it must be
	/// assigned before CellType is set to Slot21.
	/// </summary>
	public FarPoint.Win.Spread.CellType.IPluginCellTypeSetting PluginSetting
	{
		get
		{
			return this.pluginSetting;
		}
		set
		{
			this.pluginSetting = value;
		}
	}
	/// <summary>
	/// Stores the slot and shows its name in ItemAlignCombo: each known slot maps to one localized
	/// resource string, and the first match returns early. Slot21 reads DisplayName from
	/// PluginSetting and throws if that property is still null. A slot with no branch keeps its
	/// value but leaves the combo text as it was. The font is reset to 9-point Meiryo UI on every
	/// assignment, before any branch is taken.
	/// </summary>
	public SlotIndex CellType
    {
        get
        {
            return this.slotIndex;
        }
        set
        {
            this.slotIndex = value;
            this.Font = new System.Drawing.Font("Meiryo UI", 9f);
            if (this.slotIndex == SlotIndex.Slot22)
            {
                this.ItemAlignCombo.Text = Resources.GetString("ct_CellTypesBarcode");
                return;
            }
            if (this.slotIndex == SlotIndex.Slot23)
            {
                this.ItemAlignCombo.Text = Resources.GetString("ct_CellTypesColorPicker");
                return;
            }
            if (this.slotIndex == SlotIndex.Slot00)
            {
                this.ItemAlignCombo.Text = Resources.GetString("ct_CellTypesButton");
                return;
            }
            if (this.slotIndex == SlotIndex.Slot01)
            {
                this.ItemAlignCombo.Text = Resources.GetString("ct_CellTypesCheckbox");
                return;
            }
            if (this.slotIndex == SlotIndex.Slot02)
            {
                this.ItemAlignCombo.Text = Resources.GetString("ct_CellTypesComboBox");
                return;
            }
            if (this.slotIndex == SlotIndex.Slot03)
            {
                this.ItemAlignCombo.Text = Resources.GetString("ct_CellTypesCurrency");
                return;
            }
            if (this.slotIndex == SlotIndex.Slot04)
            {
                this.ItemAlignCombo.Text = Resources.GetString("ct_CellTypesDateTime");
                return;
            }
            if (this.slotIndex == SlotIndex.Slot05)
            {
                this.ItemAlignCombo.Text = Resources.GetString("ct_CellTypesGeneral");
                return;
            }
            if (this.slotIndex == SlotIndex.Slot07)
            {
                this.ItemAlignCombo.Text = Resources.GetString("ct_CellTypesImage");
                return;
            }
            if (this.slotIndex == SlotIndex.Slot08)
            {
                this.ItemAlignCombo.Text = Resources.GetString("ct_CellTypesLabel");
                return;
            }
            if (this.slotIndex == SlotIndex.Slot06)
            {
                this.ItemAlignCombo.Text = Resources.GetString("ct_CellTypesHyperLink");
                return;
            }
            if (this.slotIndex == SlotIndex.Slot19)
            {
                this.ItemAlignCombo.Text = Resources.GetString("ct_CellTypesListBox");
                return;
            }
            if (this.slotIndex == SlotIndex.Slot20)
            {
                this.ItemAlignCombo.Text = Resources.GetString("ct_CellTypesMultiColumnComboBox");
                return;
            }
            if (this.slotIndex == SlotIndex.Slot09)
            {
                this.ItemAlignCombo.Text = Resources.GetString("ct_CellTypesMask");
                return;
            }
            if (this.slotIndex == SlotIndex.Slot10)
            {
                this.ItemAlignCombo.Text = Resources.GetString("ct_CellTypesMultiOption");
                return;
            }
            if (this.slotIndex == SlotIndex.Slot11)
            {
                this.ItemAlignCombo.Text = Resources.GetString("ct_CellTypesNumber");
                return;
            }
            if (this.slotIndex == SlotIndex.Slot12)
            {
                this.ItemAlignCombo.Text = Resources.GetString("ct_CellTypesPercent");
                return;
            }
            if (this.slotIndex == SlotIndex.Slot13)
            {
                this.ItemAlignCombo.Text = Resources.GetString("ct_CellTypesProgress");
                return;
            }
            if (this.slotIndex == SlotIndex.Slot14)
            {
                this.ItemAlignCombo.Text = Resources.GetString("ct_CellTypesRegEx");
                return;
            }
            if (this.slotIndex == SlotIndex.Slot15)
            {
                this.ItemAlignCombo.Text = Resources.GetString("ct_CellTypesRichText");
                return;
            }
            if (this.slotIndex == SlotIndex.Slot16)
            {
                this.ItemAlignCombo.Text = Resources.GetString("ct_CellTypesSlider");
                return;
            }
            if (this.slotIndex == SlotIndex.Slot17)
            {
                this.ItemAlignCombo.Text = Resources.GetString("ct_CellTypesText");
                return;
            }
            if (this.slotIndex == SlotIndex.Slot21)
            {
                this.ItemAlignCombo.Text = this.PluginSetting.GetProperty("DisplayName").ToString();
            }
        }
    }

    /// <summary>
    /// Creates the controls, places them with fixed pixel coordinates on one tab page inside
    /// MainTabControl, and takes localized text from Resources. SuspendLayout is called on each
    /// container before its children are set up and ResumeLayout afterwards, so layout runs once
    /// rather than after every property change. AutoScaleMode is None, so the fixed positions are
    /// not rescaled for other DPI or font settings.
    /// </summary>
    private void InitializeComponent()
    {
        this.TitleLabel = new Label();
        this.TitleTextBox = new TextBox();
        this.ShowGridLinesCheckBox = new CheckBox();
        this.AllowSortCheckBox = new CheckBox();
        this.AllowDragCheckBox = new CheckBox();
        this.AllowResizeCheckBox = new CheckBox();
        this.ShowHeadersCheckBox = new CheckBox();
        this.ReadOnlyCheckBox = new CheckBox();
        this.AlignmentGroupBox = new GroupBox();
        this.AlignJustifyRadio = new RadioButton();
        this.AlignRightRadio = new RadioButton();
        this.AlignCenterRadio = new RadioButton();
        this.AlignLeftRadio = new RadioButton();
        this.CaptionTextBox = new TextBox();
        this.CaptionLabel = new Label();
        ButtonLayoutPanel = new TableLayoutPanel();
        this.BorderGroupBox = new GroupBox();
        this.BorderNoneRadio = new RadioButton();
        this.BorderSolidRadio = new RadioButton();
        this.BorderDashedRadio = new RadioButton();
        
        this.BorderWidthLabel = new Label();
        this.BorderWidthUpDown = new NumericUpDown();
        this.MainTabControl = new TabControl();
        FormatTabPage = new TabPage();

        this.AlignmentGroupBox.SuspendLayout();
        this.BorderGroupBox.SuspendLayout();
        ButtonLayoutPanel.SuspendLayout();
        this.MainTabControl.SuspendLayout();
        FormatTabPage.SuspendLayout();
        
        this.TitleLabel.AutoSize = true;
		this.TitleLabel.Location = new System.Drawing.Point(6, 16);
		this.TitleLabel.Name = "lbCaption";
		this.TitleLabel.Size = new System.Drawing.Size(46, 13);
		this.TitleLabel.TabIndex = 0;
		this.TitleLabel.Text = Resources.GetString("ct_cp_lbCaption");

		this.TitleTextBox.Location = new System.Drawing.Point(83, 13);
		this.TitleTextBox.Name = "tbCaption";
		this.TitleTextBox.Size = new System.Drawing.Size(386, Margin);
		this.TitleTextBox.TabIndex = 1;

		this.ShowGridLinesCheckBox.AutoSize = true;
		this.ShowGridLinesCheckBox.Location = new System.Drawing.Point(230, 39);
		this.ShowGridLinesCheckBox.Name = "cbAnyColor";
		this.ShowGridLinesCheckBox.Size = new System.Drawing.Size(68, 17);
		this.ShowGridLinesCheckBox.TabIndex = 3;
		this.ShowGridLinesCheckBox.Text = Resources.GetString("ct_cp_cbAnyColor");
		this.ShowGridLinesCheckBox.UseVisualStyleBackColor = true;

		this.AllowSortCheckBox.AutoSize = true;
		this.AllowSortCheckBox.Location = new System.Drawing.Point(63, 39);
		this.AllowSortCheckBox.Name = "cbAllowFullOpen";
		this.AllowSortCheckBox.Size = new System.Drawing.Size(93, 17);
		this.AllowSortCheckBox.TabIndex = 2;
		this.AllowSortCheckBox.Text = Resources.GetString("ct_cp_cbAllowFullOpen");
		this.AllowSortCheckBox.UseVisualStyleBackColor = true;

		this.AllowDragCheckBox.AutoSize = true;
		this.AllowDragCheckBox.Location = new System.Drawing.Point(268, 39);
		this.AllowDragCheckBox.Name = "cbDialogShowing";
		this.AllowDragCheckBox.Size = new System.Drawing.Size(97, 17);
		this.AllowDragCheckBox.TabIndex = 3;
		this.AllowDragCheckBox.Text = Resources.GetString("ct_cp_cbDialogShowing");
		this.AllowDragCheckBox.UseVisualStyleBackColor = true;
		this.AllowDragCheckBox.Visible = false;

		this.AllowResizeCheckBox.AutoSize = true;
		this.AllowResizeCheckBox.Location = new System.Drawing.Point(230, 62);
		this.AllowResizeCheckBox.Name = "cbDropDown";
		this.AllowResizeCheckBox.Size = new System.Drawing.Size(77, 17);
		this.AllowResizeCheckBox.TabIndex = 5;
		this.AllowResizeCheckBox.Text = Resources.GetString("ct_cp_cbDropDown");
		this.AllowResizeCheckBox.UseVisualStyleBackColor = true;

		this.ShowHeadersCheckBox.AutoSize = true;
		this.ShowHeadersCheckBox.Location = new System.Drawing.Point(380, 62);
		this.ShowHeadersCheckBox.Name = "cbFullOpen";
		this.ShowHeadersCheckBox.Size = new System.Drawing.Size(68, 17);
		this.ShowHeadersCheckBox.TabIndex = 6;
		this.ShowHeadersCheckBox.Text = Resources.GetString("ct_cp_cbFullOpen");
		this.ShowHeadersCheckBox.UseVisualStyleBackColor = true;
		
		this.ReadOnlyCheckBox.AutoSize = true;
		this.ReadOnlyCheckBox.Location = new System.Drawing.Point(63, 62);
		this.ReadOnlyCheckBox.Name = "cbSolidColorOnly";
		this.ReadOnlyCheckBox.Size = new System.Drawing.Size(94, 17);
		this.ReadOnlyCheckBox.TabIndex = 4;
		this.ReadOnlyCheckBox.Text = Resources.GetString("ct_cp_cbSolidColorOnly");
		this.ReadOnlyCheckBox.UseVisualStyleBackColor = true;
		
		this.AlignmentGroupBox.Controls.Add(this.AlignLeftRadio);
		this.AlignmentGroupBox.Controls.Add(this.AlignCenterRadio);
		this.AlignmentGroupBox.Controls.Add(this.AlignRightRadio);
		this.AlignmentGroupBox.Controls.Add(this.AlignJustifyRadio);
		this.AlignmentGroupBox.Location = new System.Drawing.Point(63, 85);
		this.AlignmentGroupBox.Name = "gpStyle";
		this.AlignmentGroupBox.Size = new System.Drawing.Size(500, 52);
		this.AlignmentGroupBox.TabIndex = 7;
		this.AlignmentGroupBox.TabStop = false;
		this.AlignmentGroupBox.Text = Resources.GetString("ct_cp_rbStyleFill");
		
		this.AlignJustifyRadio.AutoSize = true;
		this.AlignJustifyRadio.Location = new System.Drawing.Point(22, 19);
		this.AlignJustifyRadio.Name = "rbStyleFill";
		this.AlignJustifyRadio.Size = new System.Drawing.Size(37, 17);
		this.AlignJustifyRadio.TabIndex = 0;
		this.AlignJustifyRadio.TabStop = true;
		this.AlignJustifyRadio.Text = Resources.GetString("ct_cp_rbStyleFill");
		this.AlignJustifyRadio.UseVisualStyleBackColor = true;

		this.AlignRightRadio.AutoSize = true;
		this.AlignRightRadio.Location = new System.Drawing.Point(110, 19);
		this.AlignRightRadio.Name = "rbStyleFillWithText";
		this.AlignRightRadio.Size = new System.Drawing.Size(80, 17);
		this.AlignRightRadio.TabIndex = 1;
		this.AlignRightRadio.TabStop = true;
		this.AlignRightRadio.Text = Resources.GetString("ct_cp_rbStyleFillWithText");
		this.AlignRightRadio.UseVisualStyleBackColor = true;

		this.AlignCenterRadio.AutoSize = true;
		this.AlignCenterRadio.Location = new System.Drawing.Point(250, 19);
		this.AlignCenterRadio.Name = "rbStyleBoxed";
		this.AlignCenterRadio.Size = new System.Drawing.Size(55, 17);
		this.AlignCenterRadio.TabIndex = 2;
		this.AlignCenterRadio.TabStop = true;
		this.AlignCenterRadio.Text = Resources.GetString("ct_cp_rbStyleBoxed");
		this.AlignCenterRadio.UseVisualStyleBackColor = true;

		this.AlignLeftRadio.AutoSize = true;
		this.AlignLeftRadio.Location = new System.Drawing.Point(335, 19);
		this.AlignLeftRadio.Name = "rbStyleBoxedWithText";
		this.AlignLeftRadio.Size = new System.Drawing.Size(98, 17);
		this.AlignLeftRadio.TabIndex = 3;
		this.AlignLeftRadio.TabStop = true;
		this.AlignLeftRadio.Text = Resources.GetString("ct_cp_rbStyleBoxedWithText");
		this.AlignLeftRadio.UseVisualStyleBackColor = true;

		ButtonLayoutPanel.Name = "tblUnknown";
		ButtonLayoutPanel.Location = new System.Drawing.Point(2, 142);
		ButtonLayoutPanel.Size = new System.Drawing.Size(540, 30);
		ButtonLayoutPanel.TabIndex = 8;
        ButtonLayoutPanel.ColumnCount = 2;
        ButtonLayoutPanel.RowCount = 1;
        
        ((System.Collections.IList)ButtonLayoutPanel.RowStyles).Add(new ColumnStyle(SizeType.Percent, 100F));
        ButtonLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        ButtonLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        ButtonLayoutPanel.Controls.Add(this.CaptionLabel, 0, 0);
        ButtonLayoutPanel.Controls.Add(this.CaptionTextBox, 1, 0);
        
		this.CaptionTextBox.Size = new System.Drawing.Size(349, Margin);
		this.CaptionTextBox.Name = "tbUnknownText";
		this.CaptionTextBox.Anchor = AnchorStyles.Left;
		this.CaptionTextBox.TabIndex = 1;

		this.CaptionLabel.AutoSize = true;
		this.CaptionLabel.Anchor = AnchorStyles.Left;
		this.CaptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.CaptionLabel.Name = "lbUnknownText";
		this.CaptionLabel.TabIndex = 0;
		this.CaptionLabel.Text = Resources.GetString("ct_cp_lbUnknownText");
		
		this.BorderGroupBox.Controls.Add(this.BorderNoneRadio);
		this.BorderGroupBox.Controls.Add(this.BorderSolidRadio);
		this.BorderGroupBox.Controls.Add(this.BorderDashedRadio);
		this.BorderGroupBox.Location = new System.Drawing.Point(63, 178);
		this.BorderGroupBox.Name = "gpUnknownTextStyle";
		this.BorderGroupBox.Size = new System.Drawing.Size(500, 50);
		this.BorderGroupBox.TabIndex = 10;
		this.BorderGroupBox.TabStop = false;
		this.BorderGroupBox.Text = Resources.GetString("ct_cp_gpUnknownTextStyle");

		this.BorderNoneRadio.AutoSize = true;
		this.BorderNoneRadio.Location = new System.Drawing.Point(230, 19);
		this.BorderNoneRadio.Name = "rbUnknowStyleCustom";
		this.BorderNoneRadio.Size = new System.Drawing.Size(60, 17);
		this.BorderNoneRadio.TabIndex = 2;
		this.BorderNoneRadio.TabStop = true;
		this.BorderNoneRadio.Text = Resources.GetString("ct_cp_rbUnknowStyleCustom");
		this.BorderNoneRadio.UseVisualStyleBackColor = true;

		this.BorderSolidRadio.AutoSize = true;
		this.BorderSolidRadio.Location = new System.Drawing.Point(130, 19);
		this.BorderSolidRadio.Name = "rbUnknowStyleName";
		this.BorderSolidRadio.Size = new System.Drawing.Size(53, 17);
		this.BorderSolidRadio.TabIndex = 1;
		this.BorderSolidRadio.TabStop = true;
		this.BorderSolidRadio.Text = Resources.GetString("ct_cp_rbUnknowStyleName");
		this.BorderSolidRadio.UseVisualStyleBackColor = true;

		this.BorderDashedRadio.AutoSize = true;
		this.BorderDashedRadio.Location = new System.Drawing.Point(22, 19);
		this.BorderDashedRadio.Name = "rbUnknowStyleBlank";
		this.BorderDashedRadio.Size = new System.Drawing.Size(52, 17);
		this.BorderDashedRadio.TabIndex = 0;
		this.BorderDashedRadio.TabStop = true;
		this.BorderDashedRadio.Text = Resources.GetString("ct_cp_rbUnknowStyleBlank");
		this.BorderDashedRadio.UseVisualStyleBackColor = true;

		this.BorderWidthLabel.AutoSize = true;
		this.BorderWidthLabel.Location = new System.Drawing.Point(6, 242);
		this.BorderWidthLabel.Name = "lbBoxWidth";
		this.BorderWidthLabel.Size = new System.Drawing.Size(46, 13);
		this.BorderWidthLabel.TabIndex = 16;
		this.BorderWidthLabel.Text = Resources.GetString("ct_cp_lbBoxWidth");

		this.BorderWidthUpDown.Location = new System.Drawing.Point(110, 238);
		this.BorderWidthUpDown.Name = "nudBoxWidth";
		this.BorderWidthUpDown.Size = new System.Drawing.Size(68, Margin);
		this.BorderWidthUpDown.Maximum = new decimal(new int[]
		{
			32767,
			0,
			0,
			0
		});
		this.BorderWidthUpDown.Minimum = new decimal(new int[]
		{
			1,
			0,
			0,
			-2147483648
		});
		this.BorderWidthUpDown.TabIndex = 17;

		this.MainTabControl.Controls.Add(FormatTabPage);
		this.MainTabControl.Location = new System.Drawing.Point(466, 183);
		this.MainTabControl.Name = "TabControlColorPicker";
		this.MainTabControl.SelectedIndex = 0;
		this.MainTabControl.Size = new System.Drawing.Size(489, 372);
		this.MainTabControl.TabIndex = 8;
		
		FormatTabPage.Controls.Add(this.TitleLabel);
		FormatTabPage.Controls.Add(this.BorderGroupBox);
		FormatTabPage.Controls.Add(this.TitleTextBox);
		FormatTabPage.Controls.Add(this.AllowDragCheckBox);
		FormatTabPage.Controls.Add(this.AlignmentGroupBox);
		FormatTabPage.Controls.Add(this.AllowResizeCheckBox);
		FormatTabPage.Controls.Add(this.ReadOnlyCheckBox);
		FormatTabPage.Controls.Add(this.ShowGridLinesCheckBox);
		FormatTabPage.Controls.Add(this.AllowSortCheckBox);
		FormatTabPage.Controls.Add(ButtonLayoutPanel);
		FormatTabPage.Controls.Add(this.ShowHeadersCheckBox);
		FormatTabPage.Controls.Add(this.BorderWidthLabel);
		FormatTabPage.Controls.Add(this.BorderWidthUpDown);
		FormatTabPage.Location = new System.Drawing.Point(4, 22);
		FormatTabPage.Name = "TabPageColorPicker";
		FormatTabPage.Padding = new System.Windows.Forms.Padding(3);
		FormatTabPage.Size = new System.Drawing.Size(481, 346);
		FormatTabPage.TabIndex = 1;
		FormatTabPage.Text = Resources.GetString("ct_cp_TabPageColorPicker");
		FormatTabPage.BackColor = System.Drawing.Color.WhiteSmoke;
        
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        this.AlignmentGroupBox.ResumeLayout(false);
        this.AlignmentGroupBox.PerformLayout();
        this.BorderGroupBox.ResumeLayout(false);
        this.BorderGroupBox.PerformLayout();
        ButtonLayoutPanel.ResumeLayout(false);
        this.MainTabControl.ResumeLayout(false);
        FormatTabPage.ResumeLayout(false);
		FormatTabPage.PerformLayout();
    }

    private bool IsBarCodeValid(string barcodedateValue, FarPoint.Win.Spread.CellType.BarCodeCellType barcodecelltype)
	{
		bool result;
		// Returns the library's IsValid result for the given text unchanged.
		if (!barcodecelltype.IsValid(barcodedateValue))
		{
			result = false;
		}
		else
		{
			result = true;
		}
		return result;
	}

	private void OnValueChanged(object sender, EventArgs e)
	{
		// Any value change sends the current settings on through TryApplySettings.
		this.TryApplySettings();
	}

	private void ApplyBarCodeDimensions(object sender, EventArgs e)
	{
		// A temporary cell type is used only to convert the four sizes between units. It is first
		// set to the previous unit so the current numbers are read in that unit.
		FarPoint.Win.Spread.CellType.BarCodeCellType barCodeCellType = new FarPoint.Win.Spread.CellType.BarCodeCellType();
		barCodeCellType.Unit = barCodeUnit;
		// A value of -1 means "not set" and becomes an empty string; any other value is passed
		// through CorrectParam in the previous unit.
		if (this.MarginBottomUpDown.Value == decimal.MinusOne)
		{
			barCodeCellType.BarSize.Height = "";
		}
		else
		{
			barCodeCellType.BarSize.Height = FarPoint.Win.Spread.CellType.BarCode.BarCodeHelper.CorrectParam(this.MarginBottomUpDown.Value.ToString(), barCodeUnit);
		}
		if (this.MarginRightUpDown.Value == decimal.MinusOne)
		{
			barCodeCellType.BarSize.Width = "";
		}
		else
		{
			barCodeCellType.BarSize.Width = FarPoint.Win.Spread.CellType.BarCode.BarCodeHelper.CorrectParam(this.MarginRightUpDown.Value.ToString(), barCodeUnit);
		}
		if (this.MarginLeftUpDown.Value == decimal.MinusOne)
		{
			barCodeCellType.BarCodePadding.Left = "";
		}
		else
		{
			barCodeCellType.BarCodePadding.Left = FarPoint.Win.Spread.CellType.BarCode.BarCodeHelper.CorrectParam(this.MarginLeftUpDown.Value.ToString(), barCodeUnit);
		}
		// MarginTopUpDown supplies BarCodePadding.Right here, and the read-back below keeps that
		// same pairing.
		if (this.MarginTopUpDown.Value == decimal.MinusOne)
		{
			barCodeCellType.BarCodePadding.Right = "";
		}
		else
		{
			barCodeCellType.BarCodePadding.Right = FarPoint.Win.Spread.CellType.BarCode.BarCodeHelper.CorrectParam(this.MarginTopUpDown.Value.ToString(), barCodeUnit);
		}
		// Only after all four values are captured is the unit switched to the one selected in
		// ColorComboBox. barCodeUnit then remembers it for the next change.
		barCodeCellType.Unit = (FarPoint.Win.Spread.CellType.BarCode.Unit)this.ColorComboBox.SelectedValue;
		barCodeUnit = barCodeCellType.Unit;
		// Each stored string is read back as a number for the new unit, so the up-down controls
		// show the same sizes in the newly chosen unit.
		this.MarginBottomUpDown.Value = FarPoint.Win.Spread.CellType.BarCode.BarCodeHelper.ConvertParamToNumber(barCodeCellType.BarSize.Height, barCodeCellType.Unit);
		this.MarginRightUpDown.Value = FarPoint.Win.Spread.CellType.BarCode.BarCodeHelper.ConvertParamToNumber(barCodeCellType.BarSize.Width, barCodeCellType.Unit);
		this.MarginLeftUpDown.Value = FarPoint.Win.Spread.CellType.BarCode.BarCodeHelper.ConvertParamToNumber(barCodeCellType.BarCodePadding.Left, barCodeCellType.Unit);
		this.MarginTopUpDown.Value = FarPoint.Win.Spread.CellType.BarCode.BarCodeHelper.ConvertParamToNumber(barCodeCellType.BarCodePadding.Right, barCodeCellType.Unit);
	}

	private void UpdateFirstListEnabled(object sender, EventArgs e)
	{
		// ImageOpacityUpDown is enabled only while the entry at index 6 is selected.
		if (this.FirstComboBox.SelectedIndex == 6)
		{
			this.ImageOpacityUpDown.Enabled = true;
		}
		else
		{
			this.ImageOpacityUpDown.Enabled = false;
		}
	}

	private void UpdateSecondListEnabled(object sender, EventArgs e)
	{
		// Same rule for the nested combo: NestedCountUpDown is enabled only at index 6.
		if (this.NestedFirstCombo.SelectedIndex == 6)
		{
			this.NestedCountUpDown.Enabled = true;
		}
		else
		{
			this.NestedCountUpDown.Enabled = false;
		}
	}

	private void OnBoxWidthChanged(object sender, EventArgs e)
	{
		// Convert.ToInt32 rounds to the nearest integer, with ties going to the even one.
		// Comparing the raw value with this rounded value tells which way a fractional value
		// leans.
		int num = Convert.ToInt32(this.PreviewValueUpDown.Value);
		// In this mode the value snaps to 5, 10 or 12. Values above 12 or below 5 are clamped
		// first.
		if (this.ButtonAlignMiddleRadio.Checked)
		{
			if (this.PreviewValueUpDown.Value > 12M)
			{
				this.PreviewValueUpDown.Value = 12M;
			}
			else if (this.PreviewValueUpDown.Value < 5M)
			{
				this.PreviewValueUpDown.Value = 5M;
			}
			else if (this.PreviewValueUpDown.Value > num)
			{
				if (this.PreviewValueUpDown.Value > 5M && this.PreviewValueUpDown.Value < 10M)
				{
					this.PreviewValueUpDown.Value = 10M;
				}
				else if (this.PreviewValueUpDown.Value > 10M && this.PreviewValueUpDown.Value < 12M)
				{
					this.PreviewValueUpDown.Value = 12M;
				}
			}
			else if (this.PreviewValueUpDown.Value < 12M && this.PreviewValueUpDown.Value > 10M)
			{
				this.PreviewValueUpDown.Value = 10M;
			}
			else if (this.PreviewValueUpDown.Value < 10M && this.PreviewValueUpDown.Value > 5M)
			{
				this.PreviewValueUpDown.Value = 5M;
			}
		}
		// Runs whether or not the value was snapped or the middle option is checked.
		this.TryApplySettings();
	}

	private void OnRefreshClick(object sender, EventArgs e)
	{
		// The refresh button reapplies the current settings with no other change.
		this.TryApplySettings();
	}

	private void CopySettings(BarcodeDetailsDialog source, BarcodeDetailsDialog destination)
	{
		// Copies every option, one control at a time, from one details dialog to the other.
		// OnDetailsClick uses it both to save accepted edits and to restore them after a cancel.
		destination.bearerBarCheckBox.Checked = source.bearerBarCheckBox.Checked;
		destination.columnUpDown.Value = source.columnUpDown.Value;
		destination.connectionCheckBox.Checked = source.connectionCheckBox.Checked;
		destination.connectionNoUpDown.Value = source.connectionNoUpDown.Value;
		destination.errorHighRadio.Checked = source.errorHighRadio.Checked;
		destination.errorLowRadio.Checked = source.errorLowRadio.Checked;
		destination.errorMediumRadio.Checked = source.errorMediumRadio.Checked;
		destination.errorLevelUpDown.Value = source.errorLevelUpDown.Value;
		destination.errorQualityRadio.Checked = source.errorQualityRadio.Checked;
		destination.fullAsciiCheckBox.Checked = source.fullAsciiCheckBox.Checked;
		destination.groupingCheckBox.Checked = source.groupingCheckBox.Checked;
		destination.groupNoUpDown.Value = source.groupNoUpDown.Value;
		destination.mask010Radio.Checked = source.mask010Radio.Checked;
		destination.mask100Radio.Checked = source.mask100Radio.Checked;
		destination.mask101Radio.Checked = source.mask101Radio.Checked;
		destination.mask110Radio.Checked = source.mask110Radio.Checked;
		destination.mask111Radio.Checked = source.mask111Radio.Checked;
		destination.mask000Radio.Checked = source.mask000Radio.Checked;
		destination.mask001Radio.Checked = source.mask001Radio.Checked;
		destination.mask011Radio.Checked = source.mask011Radio.Checked;
		destination.maskAutoRadio.Checked = source.maskAutoRadio.Checked;
		destination.model1Radio.Checked = source.model1Radio.Checked;
		destination.model2Radio.Checked = source.model2Radio.Checked;
		destination.rowUpDown.Value = source.rowUpDown.Value;
		destination.pdfNormalRadio.Checked = source.pdfNormalRadio.Checked;
		destination.pdfSimpleRadio.Checked = source.pdfSimpleRadio.Checked;
		destination.upcAdd2Radio.Checked = source.upcAdd2Radio.Checked;
		destination.upcAdd5Radio.Checked = source.upcAdd5Radio.Checked;
		destination.upcARadio.Checked = source.upcARadio.Checked;
		destination.upcERadio.Checked = source.upcERadio.Checked;
		destination.addValueTextBox.Text = source.addValueTextBox.Text;
		destination.versionUpDown.Value = source.versionUpDown.Value;
	}

	private void OnDetailsClick(object sender, EventArgs e)
	{
		// The two dialogs are created together on first use. StartDateRange is the one shown to
		// the user; EndDateRange keeps the last accepted state.
		if (this.StartDateRange == null)
		{
			this.StartDateRange = new BarcodeDetailsDialog();
			this.EndDateRange = new BarcodeDetailsDialog();
		}
		// Opens on the tab that matches the radio currently checked in this form.
		this.StartDateRange.selectedTab = (FarPoint.Win.Spread.Dialogs.DetailsTabControlSelectedIndex)this.GetSelectedDetailsTab();
		this.StartDateRange.ShowDialog(this);
		// On accept, the tab the user ended on chooses which radio to check here, which reverses
		// the mapping in GetSelectedDetailsTab.
		if (this.StartDateRange.DialogAccepted)
		{
			if (this.StartDateRange.selectedTab == FarPoint.Win.Spread.Dialogs.DetailsTabControlSelectedIndex.BarCode)
			{
				this.ButtonAlignBottomRadio.Checked = true;
			}
			else if (this.StartDateRange.selectedTab == FarPoint.Win.Spread.Dialogs.DetailsTabControlSelectedIndex.DetailsTabCode49)
			{
				this.ButtonAlignTopRadio.Checked = true;
			}
			else if (this.StartDateRange.selectedTab == FarPoint.Win.Spread.Dialogs.DetailsTabControlSelectedIndex.DetailsTabITF)
			{
				this.ButtonAlignCenterRadio.Checked = true;
			}
			else if (this.StartDateRange.selectedTab == FarPoint.Win.Spread.Dialogs.DetailsTabControlSelectedIndex.DetailsTabPDF417)
			{
				this.ButtonPositionBackRadio.Checked = true;
			}
			else if (this.StartDateRange.selectedTab == FarPoint.Win.Spread.Dialogs.DetailsTabControlSelectedIndex.DetailsTabQRCode)
			{
				this.ButtonStyleFlatRadio.Checked = true;
			}
			else if (this.StartDateRange.selectedTab == FarPoint.Win.Spread.Dialogs.DetailsTabControlSelectedIndex.DetailsTabUPC)
			{
				this.ButtonPositionTopRadio.Checked = true;
			}
			// The accepted state is saved into EndDateRange before the settings are applied.
			this.CopySettings(this.StartDateRange, this.EndDateRange);
			this.TryApplySettings();
			return;
		}
		// On cancel, StartDateRange is restored from the saved copy, so abandoned edits do not
		// appear the next time it opens.
		this.CopySettings(this.EndDateRange, this.StartDateRange);
	}

    /// <summary>
    /// Validating handler for fields that take byte values. Text that is not an integer, or an
    /// integer outside 0–255, cancels validation (focus stays on the box) and resets the text to
    /// "0". For example, "300" and "-1" both become "0", while "255" is accepted.
    /// </summary>
    private void ValidateByteInput(object sender, System.ComponentModel.CancelEventArgs e)
    {
        int num = 0;
        TextBox textBox = (TextBox)sender;
        if (!int.TryParse(textBox.Text, out num))
        {
            e.Cancel = true;
            textBox.Text = Convert.ToString(0);
            return;
        }
        if ((num < 0 | num > 255))
        {
            e.Cancel = true;
            textBox.Text = Convert.ToString(0);
            return;
        }
    }

	/// <summary>
	/// Maps the checked radio to 0–5, with 0 also used when none is checked. The result is cast
	/// straight to DetailsTabControlSelectedIndex in OnDetailsClick, so this order must stay in
	/// step with the radio mapping there.
	/// </summary>
	private int GetSelectedDetailsTab()
	{
		int result;
		if (this.ButtonAlignBottomRadio.Checked)
		{
			result = 0;
		}
		else if (this.ButtonAlignTopRadio.Checked)
		{
			result = 1;
		}
		else if (this.ButtonAlignCenterRadio.Checked)
		{
			result = 2;
		}
		else if (this.ButtonPositionBackRadio.Checked)
		{
			result = 3;
		}
		else if (this.ButtonStyleFlatRadio.Checked)
		{
			result = 4;
		}
		else if (this.ButtonPositionTopRadio.Checked)
		{
			result = 5;
		}
		else
		{
			result = 0;
		}
		return result;
	}
}
