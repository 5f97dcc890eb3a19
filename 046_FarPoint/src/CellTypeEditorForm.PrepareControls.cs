/*
 * Builds the controls for one page of the cell type editor and attaches it to SettingsTabControl.
 * The page is captioned "Barcode" and holds a nested tab control with a "General" and an
 * "Appearance" page, filled with group boxes, radio buttons, check boxes, numeric up-downs and a
 * preview area. It works in four phases: create every control, suspend layout and begin init, set
 * properties and parent each control, then end init, resume layout and call InitializeComponent.
 * All controls are fields of the partial class, so other parts of the form reach them by field
 * name. The field names, the Name strings and the captions follow different schemes, so read a
 * control's Text to learn what it shows.
 */
#region

using System;
using System.Drawing;
using System.Windows.Forms;

#endregion

internal partial class CellTypeEditorForm : Form
{
    /// <summary>
    /// Each field is assigned a new instance here, so the method is meant to run once per form;
    /// calling it again would replace the fields while the earlier controls stay in
    /// SettingsTabControl.
    /// </summary>
    private void PrepareControls()
    {
        // Every control is created before any layout call, because the suspend and configure steps
        // below touch all of them and would fail on a field that is still null.
        AppearanceTabPage = new TabPage();
        AppearanceTabControl = new TabControl();
        BehaviorTabPage = new TabPage();
        ButtonGroupBox = new GroupBox();
        ResetButton = new Button();
        ButtonAlignTopRadio = new RadioButton();
        ButtonAlignMiddleRadio = new RadioButton();
        ButtonAlignBottomRadio = new RadioButton();
        ButtonAlignLeftRadio = new RadioButton();
        ButtonAlignCenterRadio = new RadioButton();
        ButtonAlignRightRadio = new RadioButton();
        ButtonStyleFlatRadio = new RadioButton();
        ButtonStyleRaisedRadio = new RadioButton();
        ButtonStyleSunkenRadio = new RadioButton();
        ButtonPositionFrontRadio = new RadioButton();
        ButtonPositionBackRadio = new RadioButton();
        ButtonPositionTopRadio = new RadioButton();
        ButtonPositionBottomRadio = new RadioButton();
        ButtonSizeLargeRadio = new RadioButton();
        PreviewPanel = new Panel();
        PreviewImageBox = new PictureBox();
        PreviewGroupBox = new GroupBox();
        PreviewEnabledCheckBox = new CheckBox();
        PreviewValueUpDown = new NumericUpDown();
        PreviewTitleLabel = new Label();
        PreviewTextBox = new TextBox();
        PreviewHintLabel = new Label();

        // The note label above the preview panel is created with the rest of the General page
        // controls; it is parented to BehaviorTabPage, not to PreviewGroupBox.
        PreviewNoteLabel = new Label();
        FontTabPage = new TabPage();
        FontGroupBox = new GroupBox();
        FontRegularRadio = new RadioButton();
        FontSampleTextBox = new TextBox();
        FontBoldRadio = new RadioButton();
        FontItalicRadio = new RadioButton();
        FontUnderlineRadio = new RadioButton();
        FontSizeLabel = new Label();
        FontNameLabel = new Label();
        FontWordWrapCheckBox = new CheckBox();
        FontStrikeRadio = new RadioButton();
        MarginGroupBox = new GroupBox();
        MarginTopUpDown = new NumericUpDown();
        MarginTopLabel = new Label();
        MarginBottomUpDown = new NumericUpDown();
        MarginBottomLabel = new Label();
        MarginLeftUpDown = new NumericUpDown();
        MarginLeftLabel = new Label();
        MarginRightUpDown = new NumericUpDown();
        MarginRightLabel = new Label();
        ColorLabel = new Label();
        ColorComboBox = new ComboBox();
        ColorEnabledCheckBox = new CheckBox();
        DecimalGroupBox = new GroupBox();
        DecimalNoneRadio = new RadioButton();
        DecimalFixedRadio = new RadioButton();
        DecimalFloatingRadio = new RadioButton();
        DecimalScientificRadio = new RadioButton();


        // Layout is suspended on every container that gets children so that adding controls and
        // setting bounds does not trigger a layout pass per property; each call here has a
        // matching ResumeLayout further down.
        AppearanceTabPage.SuspendLayout();
        AppearanceTabControl.SuspendLayout();
        BehaviorTabPage.SuspendLayout();
        ButtonGroupBox.SuspendLayout();
        PreviewGroupBox.SuspendLayout();
        // NumericUpDown implements ISupportInitialize; between BeginInit and EndInit it defers
        // range checks, so Minimum, Maximum and Value can be set in any order without one
        // assignment rejecting another.
        PreviewValueUpDown.BeginInit();
        FontTabPage.SuspendLayout();
        FontGroupBox.SuspendLayout();
        MarginGroupBox.SuspendLayout();
        MarginTopUpDown.BeginInit();
        MarginBottomUpDown.BeginInit();
        MarginLeftUpDown.BeginInit();
        MarginRightUpDown.BeginInit();
        DecimalGroupBox.SuspendLayout();

        // The outer page sits at (4, 21) with size 563 by 417 and only holds the nested tab
        // control, which is inset at (32, 16) with size 520 by 390, leaving a margin on the right
        // and bottom.
        AppearanceTabPage.Controls.Add(AppearanceTabControl);
        AppearanceTabPage.Location = new Point(4, 21);
        AppearanceTabPage.Name = "ct_TabBarcode";
        AppearanceTabPage.Size = new Size(563, 417);
        AppearanceTabPage.TabIndex = 18;
        AppearanceTabPage.Text = "Barcode";
        AppearanceTabPage.BackColor = Color.WhiteSmoke;

        // BehaviorTabPage is added first, so it is tab 0 with caption "General", and FontTabPage
        // is tab 1 with caption "Appearance"; SelectedIndex 0 below opens the General page.
        AppearanceTabControl.Controls.Add(BehaviorTabPage);
        AppearanceTabControl.Controls.Add(FontTabPage);
        AppearanceTabControl.Location = new Point(32, 16);
        AppearanceTabControl.Name = "ct_barcode_TabControl";
        AppearanceTabControl.SelectedIndex = 0;
        AppearanceTabControl.Size = new Size(520, 390);
        AppearanceTabControl.TabIndex = 2;

        // Vertical layout of the General page: PreviewGroupBox spans y 16 to 136, ButtonGroupBox
        // spans y 146 to 348, which fits inside the page height of 364; the preview panel sits to
        // the right at x 296, past the value box's right edge at 16 + 275 = 291.
        BehaviorTabPage.Controls.Add(ButtonGroupBox);
        BehaviorTabPage.Controls.Add(PreviewGroupBox);
        BehaviorTabPage.Controls.Add(PreviewPanel);
        BehaviorTabPage.Controls.Add(PreviewNoteLabel);
        BehaviorTabPage.Location = new Point(4, 22);
        BehaviorTabPage.Name = "ct_barcode_TabGeneral";
        BehaviorTabPage.Size = new Size(520, 364);
        BehaviorTabPage.TabIndex = 0;
        BehaviorTabPage.Text = "General";
        BehaviorTabPage.BackColor = Color.WhiteSmoke;

        // All fourteen radio buttons share ButtonGroupBox as parent, so WinForms treats them as
        // one exclusive group: checking any one clears the others. Moving a radio to another
        // container would split that group.
        ButtonGroupBox.Controls.Add(ResetButton);
        ButtonGroupBox.Controls.Add(ButtonAlignTopRadio);
        ButtonGroupBox.Controls.Add(ButtonAlignMiddleRadio);
        ButtonGroupBox.Controls.Add(ButtonAlignBottomRadio);
        ButtonGroupBox.Controls.Add(ButtonAlignLeftRadio);
        ButtonGroupBox.Controls.Add(ButtonAlignCenterRadio);
        ButtonGroupBox.Controls.Add(ButtonAlignRightRadio);
        ButtonGroupBox.Controls.Add(ButtonStyleFlatRadio);
        ButtonGroupBox.Controls.Add(ButtonStyleRaisedRadio);
        ButtonGroupBox.Controls.Add(ButtonStyleSunkenRadio);
        ButtonGroupBox.Controls.Add(ButtonPositionFrontRadio);
        ButtonGroupBox.Controls.Add(ButtonPositionBackRadio);
        ButtonGroupBox.Controls.Add(ButtonPositionTopRadio);
        ButtonGroupBox.Controls.Add(ButtonPositionBottomRadio);
        ButtonGroupBox.Controls.Add(ButtonSizeLargeRadio);
        // The radios are laid out on a grid of four columns at x 37, 146, 240 and 348 and rows at
        // y 35, 62, 93 and 127, with the Details button below them at y 160.
        ButtonGroupBox.Location = new Point(16, 146);
        ButtonGroupBox.Name = "ct_barcode_TypeGroupBox";
        ButtonGroupBox.Size = new Size(480, 202);
        ButtonGroupBox.TabIndex = 1;
        ButtonGroupBox.TabStop = false;
        ButtonGroupBox.Text = "Type";

        // The Details button starts disabled and has no click handler attached in this method;
        // anything that enables or handles it lives elsewhere in the form.
        ResetButton.Location = new Point(37, 160);
        ResetButton.Name = "ct_barcode_DetailsButton";
        ResetButton.Size = new Size(75, 23);
        ResetButton.TabIndex = 14;
        ResetButton.Text = "Details";
        ResetButton.Enabled = false;
        ResetButton.AutoSize = true;

        // TabIndex runs down each column before moving right: column x 37 holds 0 Code39, 1
        // EAN128, 2 JapanesePostal, 3 QRCode; column x 146 holds 4 Code49 through 7 UPC; column x
        // 240 holds 8 to 10; column x 348 holds 11 to 13, then the button is 14.
        ButtonAlignTopRadio.Location = new Point(146, 35);
        ButtonAlignTopRadio.Name = "ct_barcode_Code49RadioButton";
        ButtonAlignTopRadio.Size = new Size(62, 17);
        ButtonAlignTopRadio.TabIndex = 4;
        ButtonAlignTopRadio.Text = "Code49";

        ButtonAlignMiddleRadio.Location = new Point(348, 93);
        ButtonAlignMiddleRadio.Name = "ct_barcode_PostNetRadioButton";
        ButtonAlignMiddleRadio.Size = new Size(63, 17);
        ButtonAlignMiddleRadio.TabIndex = 13;
        ButtonAlignMiddleRadio.Text = "PostNet";
        ButtonAlignMiddleRadio.AutoSize = true;

        ButtonAlignBottomRadio.Location = new Point(37, 35);
        ButtonAlignBottomRadio.Name = "ct_barcode_Code39RadioButton";
        ButtonAlignBottomRadio.Size = new Size(62, 17);
        ButtonAlignBottomRadio.TabIndex = 0;
        ButtonAlignBottomRadio.Text = "Code39";

        ButtonAlignLeftRadio.Location = new Point(37, 93);
        ButtonAlignLeftRadio.Name = "ct_barcode_JapanesePostalRadioButton";
        ButtonAlignLeftRadio.Size = new Size(100, 17);
        ButtonAlignLeftRadio.TabIndex = 2;
        ButtonAlignLeftRadio.Text = "JapanesePostal";
        ButtonAlignLeftRadio.AutoSize = true;

        ButtonAlignCenterRadio.Location = new Point(146, 62);
        ButtonAlignCenterRadio.Name = "ct_barcode_ITFRadioButton";
        ButtonAlignCenterRadio.Size = new Size(41, 17);
        ButtonAlignCenterRadio.TabIndex = 5;
        ButtonAlignCenterRadio.Text = "ITF";

        ButtonAlignRightRadio.Location = new Point(37, 62);
        ButtonAlignRightRadio.Name = "ct_barcode_EAN128RadioButton";
        ButtonAlignRightRadio.Size = new Size(65, 17);
        ButtonAlignRightRadio.TabIndex = 1;
        ButtonAlignRightRadio.Text = "EAN128";

        ButtonStyleFlatRadio.Location = new Point(37, 127);
        ButtonStyleFlatRadio.Name = "ct_barcode_QRCodeRadioButton";
        ButtonStyleFlatRadio.Size = new Size(66, 17);
        ButtonStyleFlatRadio.TabIndex = 3;
        ButtonStyleFlatRadio.AutoSize = true;
        ButtonStyleFlatRadio.Text = "QRCode";

        ButtonStyleRaisedRadio.Location = new Point(146, 93);
        ButtonStyleRaisedRadio.Name = "ct_barcode_NW7RadioButton";
        ButtonStyleRaisedRadio.Size = new Size(50, 17);
        ButtonStyleRaisedRadio.TabIndex = 6;
        ButtonStyleRaisedRadio.Text = "NW7";

        ButtonStyleSunkenRadio.Location = new Point(348, 35);
        ButtonStyleSunkenRadio.Name = "ct_barcode_Code128RadioButton";
        ButtonStyleSunkenRadio.Size = new Size(68, 17);
        ButtonStyleSunkenRadio.TabIndex = 11;
        ButtonStyleSunkenRadio.Text = "Code128";

        // The radio captioned "JAN13" is the only one checked in this group, so it is the initial
        // selection; TabStop true makes it the radio that Tab lands on within the group.
        ButtonPositionFrontRadio.Checked = true;
        ButtonPositionFrontRadio.Location = new Point(348, 62);
        ButtonPositionFrontRadio.Name = "ct_barcode_JAN13RadioButton";
        ButtonPositionFrontRadio.Size = new Size(57, 17);
        ButtonPositionFrontRadio.TabIndex = 12;
        ButtonPositionFrontRadio.TabStop = true;
        ButtonPositionFrontRadio.Text = "JAN13";

        ButtonPositionBackRadio.Location = new Point(240, 93);
        ButtonPositionBackRadio.Name = "ct_barcode_PDF417RadioButton";
        ButtonPositionBackRadio.Size = new Size(64, 17);
        ButtonPositionBackRadio.TabIndex = 10;
        ButtonPositionBackRadio.Text = "PDF417";

        ButtonPositionTopRadio.Location = new Point(146, 127);
        ButtonPositionTopRadio.Name = "ct_barcode_UPCRadioButton";
        ButtonPositionTopRadio.Size = new Size(47, 17);
        ButtonPositionTopRadio.TabIndex = 7;
        ButtonPositionTopRadio.AutoSize = true;
        ButtonPositionTopRadio.Text = "UPC";

        ButtonPositionBottomRadio.Location = new Point(240, 35);
        ButtonPositionBottomRadio.Name = "ct_barcode_Code93RadioButton";
        ButtonPositionBottomRadio.Size = new Size(62, 17);
        ButtonPositionBottomRadio.TabIndex = 8;
        ButtonPositionBottomRadio.Text = "Code93";

        ButtonSizeLargeRadio.Location = new Point(240, 62);
        ButtonSizeLargeRadio.Name = "ct_barcode_JAN8RadioButton";
        ButtonSizeLargeRadio.Size = new Size(51, 17);
        ButtonSizeLargeRadio.TabIndex = 9;
        ButtonSizeLargeRadio.Text = "JAN8";

        // The value group holds the text box, its label, the FixLength label and up-down, and the
        // Check Digit box; its children are positioned relative to the group box, not the tab
        // page.
        PreviewGroupBox.Controls.Add(PreviewEnabledCheckBox);
        PreviewGroupBox.Controls.Add(PreviewValueUpDown);
        PreviewGroupBox.Controls.Add(PreviewTitleLabel);
        PreviewGroupBox.Controls.Add(PreviewTextBox);
        PreviewGroupBox.Controls.Add(PreviewHintLabel);
        PreviewGroupBox.Location = new Point(16, 16);
        PreviewGroupBox.Name = "ct_barcode_ValueGroupBox";
        PreviewGroupBox.Size = new Size(275, 120);
        PreviewGroupBox.TabIndex = 0;
        PreviewGroupBox.TabStop = false;
        PreviewGroupBox.Text = "Barcode Value";

        // The caption label sits at y 10 directly above the preview panel at y 29, both starting
        // at x 296.
        PreviewNoteLabel.AutoSize = true;
        PreviewNoteLabel.Location = new Point(296, 10);
        PreviewNoteLabel.Name = "ct_barcode_PreviewLabel";
        PreviewNoteLabel.Size = new Size(33, 13);
        PreviewNoteLabel.TabIndex = 2;
        PreviewNoteLabel.Text = "Preview";

        // The panel is 170 by 107 with a Fixed3D border, which takes two pixels on each side,
        // leaving a 166 by 103 client area that matches the picture box size below; with
        // AutoScroll on, a larger image makes the panel show scroll bars instead of clipping.
        PreviewPanel.Controls.Add(PreviewImageBox);
        PreviewPanel.Location = new Point(296, 29);
        PreviewPanel.Name = "ct_barcode_PreviewPanel";
        PreviewPanel.Size = new Size(170, 107);
        PreviewPanel.TabIndex = 2;
        PreviewPanel.TabStop = false;
        PreviewPanel.AutoScroll = true;
        PreviewPanel.BorderStyle = BorderStyle.Fixed3D;

        // The box captioned "Check Digit" starts checked; Checked and CheckState are both set to
        // the same state, so either property reads consistently.
        PreviewEnabledCheckBox.Checked = true;
        PreviewEnabledCheckBox.CheckState = CheckState.Checked;
        PreviewEnabledCheckBox.Location = new Point(56, 87);
        PreviewEnabledCheckBox.Name = "ct_barcode_CheckDigitCheckBox";
        PreviewEnabledCheckBox.Size = new Size(81, 17);
        PreviewEnabledCheckBox.TabIndex = 4;
        PreviewEnabledCheckBox.Text = "Check Digit";

        // The up-down starts disabled. The decimal constructor takes the four 32-bit parts of a
        // decimal: low part 1, middle and high 0, and a flags word whose top bit is the sign, so
        // int.MinValue there makes the value -1 with scale 0.
        PreviewValueUpDown.Enabled = false;
        PreviewValueUpDown.Location = new Point(111, 55);
        PreviewValueUpDown.Maximum = int.MaxValue;
        PreviewValueUpDown.Minimum = new decimal(new[] { 1, 0, 0, int.MinValue });
        PreviewValueUpDown.Value = new decimal(new[] { 1, 0, 0, int.MinValue });
        PreviewValueUpDown.Name = "ct_barcode_FixLengthNumericUpDown";
        // Height comes from the class member Margin, the same value used as the Y offset of the
        // text box and its label, so changing Margin moves and resizes several controls together.
        PreviewValueUpDown.Size = new Size(49, Margin);
        PreviewValueUpDown.TabIndex = 3;

        // AutoSize is set here for radios not already set above, so each sizes itself to its
        // caption and the Size values given earlier act only as initial bounds.
        PreviewEnabledCheckBox.AutoSize = true;
        ButtonStyleSunkenRadio.AutoSize = true;
        ButtonAlignBottomRadio.AutoSize = true;
        ButtonAlignTopRadio.AutoSize = true;
        ButtonPositionBottomRadio.AutoSize = true;
        ButtonAlignRightRadio.AutoSize = true;
        ButtonAlignCenterRadio.AutoSize = true;
        ButtonPositionFrontRadio.AutoSize = true;
        ButtonSizeLargeRadio.AutoSize = true;
        ButtonAlignLeftRadio.AutoSize = true;
        ButtonStyleRaisedRadio.AutoSize = true;
        ButtonPositionBackRadio.AutoSize = true;

        // SizeMode AutoSize makes the picture box take the size of whatever Image is assigned, and
        // Dock None keeps it anchored at the panel's top left so the panel's AutoScroll can scroll
        // it. It starts with no image.
        PreviewImageBox.Location = new Point(0, 0);
        PreviewImageBox.Size = new Size(166, 103);
        PreviewImageBox.SizeMode = PictureBoxSizeMode.AutoSize;
        PreviewImageBox.Dock = DockStyle.None;
        PreviewImageBox.Image = null;

        PreviewTitleLabel.AutoSize = true;
        PreviewTitleLabel.Location = new Point(5, 57);
        PreviewTitleLabel.Name = "ct_barcode_FixLengthLabel";
        PreviewTitleLabel.Size = new Size(53, 13);
        PreviewTitleLabel.TabIndex = 2;
        PreviewTitleLabel.Text = "FixLength";

        // The text box uses Margin as its Y position while its label sits at X 9 on the same row.
        // MaxLength 12 limits typing to twelve characters; it does not limit text assigned from
        // code.
        PreviewTextBox.Location = new Point(56, Margin);
        PreviewTextBox.Name = "ct_barcode_ValueTextBox";
        PreviewTextBox.Size = new Size(200, Margin);
        PreviewTextBox.MaxLength = 12;
        PreviewTextBox.TabIndex = 1;

        PreviewHintLabel.AutoSize = true;
        PreviewHintLabel.Location = new Point(9, Margin);
        PreviewHintLabel.Name = "ct_barcode_ValueLabel";
        PreviewHintLabel.Size = new Size(37, 13);
        PreviewHintLabel.TabIndex = 0;
        PreviewHintLabel.Text = "Value:";

        // Vertical layout of the Appearance page: DecimalGroupBox spans y 16 to 65, MarginGroupBox
        // y 75 to 220, FontGroupBox y 229 to 346, all within the page height of 364 and all 480
        // wide at x 16.
        FontTabPage.Controls.Add(FontGroupBox);
        FontTabPage.Controls.Add(MarginGroupBox);
        FontTabPage.Controls.Add(DecimalGroupBox);
        FontTabPage.Location = new Point(4, 22);
        FontTabPage.Name = "ct_barcode_TabAppearance";
        FontTabPage.Size = new Size(520, 364);
        FontTabPage.TabIndex = 1;
        FontTabPage.Text = "Appearance";
        FontTabPage.BackColor = Color.WhiteSmoke;

        // The five radios parented here form one exclusive group, separate from the fourteen on
        // the General page and the four rotation radios, because each group box is its own
        // container.
        FontGroupBox.Controls.Add(FontRegularRadio);
        FontGroupBox.Controls.Add(FontSampleTextBox);
        FontGroupBox.Controls.Add(FontBoldRadio);
        FontGroupBox.Controls.Add(FontItalicRadio);
        FontGroupBox.Controls.Add(FontUnderlineRadio);
        FontGroupBox.Controls.Add(FontSizeLabel);
        FontGroupBox.Controls.Add(FontNameLabel);
        FontGroupBox.Controls.Add(FontWordWrapCheckBox);
        FontGroupBox.Controls.Add(FontStrikeRadio);
        FontGroupBox.Location = new Point(16, 229);
        FontGroupBox.Name = "ct_barcode_MessageGroupBox";
        FontGroupBox.Size = new Size(480, 117);
        FontGroupBox.TabIndex = 2;
        FontGroupBox.TabStop = false;
        FontGroupBox.Text = "Message";

        // The position radios sit on one row at y 94 with x 41, 123, 198, 284 and 355; their
        // TabIndex values 6, 8, 9, 10 and 12 follow that left-to-right order, with 7 taken by the
        // Position label.
        FontRegularRadio.AutoSize = true;
        FontRegularRadio.Location = new Point(355, 94);
        FontRegularRadio.Name = "ct_barcode_PositionEvenRadioButton";
        FontRegularRadio.Size = new Size(85, 17);
        FontRegularRadio.TabIndex = 12;
        FontRegularRadio.Text = "Full_Justified";

        // The message text box starts at x 122 so it lines up just right of its label at x 38, and
        // its height comes from Margin like the other text inputs.
        FontSampleTextBox.Location = new Point(122, 42);
        FontSampleTextBox.Name = "ct_barcode_MessageValueTextBox";
        FontSampleTextBox.Size = new Size(287, Margin);
        FontSampleTextBox.TabIndex = 5;

        FontBoldRadio.AutoSize = true;
        FontBoldRadio.Location = new Point(284, 94);
        FontBoldRadio.Name = "ct_barcode_PositionRightRadioButton";
        FontBoldRadio.Size = new Size(50, 17);
        FontBoldRadio.TabIndex = 10;
        FontBoldRadio.Text = "Right";
        FontBoldRadio.AutoSize = true;

        FontItalicRadio.Location = new Point(198, 94);
        FontItalicRadio.Name = "ct_barcode_PositionCenterRadioButton";
        FontItalicRadio.Size = new Size(56, 17);
        FontItalicRadio.TabIndex = 9;
        FontItalicRadio.Text = "Center";
        FontItalicRadio.AutoSize = true;

        FontUnderlineRadio.AutoSize = true;
        FontUnderlineRadio.Location = new Point(123, 94);
        FontUnderlineRadio.Name = "ct_barcode_PositionLeftRadioButton";
        FontUnderlineRadio.Size = new Size(43, 17);
        FontUnderlineRadio.TabIndex = 8;
        FontUnderlineRadio.Text = "Left";
        FontUnderlineRadio.AutoSize = true;

        FontSizeLabel.AutoSize = true;
        FontSizeLabel.Location = new Point(38, 67);
        FontSizeLabel.Name = "ct_barcode_PositionLabel";
        FontSizeLabel.Size = new Size(44, 13);
        FontSizeLabel.TabIndex = 7;
        FontSizeLabel.Text = "Position";

        FontNameLabel.AutoSize = true;
        FontNameLabel.Location = new Point(38, 42);
        FontNameLabel.Name = "ct_barcode_MessageTextLabel";
        FontNameLabel.Size = new Size(77, 13);
        FontNameLabel.TabIndex = 4;
        FontNameLabel.Text = "Message Text:";

        // The check box captioned "Show" starts checked and sits at the top of the group at y 19,
        // above the message text row at y 42.
        FontWordWrapCheckBox.Checked = true;
        FontWordWrapCheckBox.CheckState = CheckState.Checked;
        FontWordWrapCheckBox.Location = new Point(41, 19);
        FontWordWrapCheckBox.Name = "ct_barcode_ShowCheckBox";
        FontWordWrapCheckBox.Size = new Size(53, 17);
        FontWordWrapCheckBox.TabIndex = 3;
        FontWordWrapCheckBox.Text = "Show";
        FontWordWrapCheckBox.AutoSize = true;

        FontStrikeRadio.AutoSize = true;
        // The radio captioned "Default" is the initially checked one in this group; TabStop true
        // lets Tab enter the group at this radio.
        FontStrikeRadio.Checked = true;
        FontStrikeRadio.Location = new Point(41, 94);
        FontStrikeRadio.Name = "ct_barcode_PositionDefaultRadioButton";
        FontStrikeRadio.Size = new Size(59, 17);
        FontStrikeRadio.TabIndex = 6;
        FontStrikeRadio.TabStop = true;
        FontStrikeRadio.Text = "Default";

        // This group holds four up-downs with their labels in two rows, at y 76 and y 110, plus
        // the unit combo at y 43 and a check box at y 19; labels sit at x 38 or 260 and the
        // up-downs at x 128 or 351.
        MarginGroupBox.Controls.Add(MarginTopUpDown);
        MarginGroupBox.Controls.Add(MarginTopLabel);
        MarginGroupBox.Controls.Add(MarginBottomUpDown);
        MarginGroupBox.Controls.Add(MarginBottomLabel);
        MarginGroupBox.Controls.Add(MarginLeftUpDown);
        MarginGroupBox.Controls.Add(MarginLeftLabel);
        MarginGroupBox.Controls.Add(MarginRightUpDown);
        MarginGroupBox.Controls.Add(MarginRightLabel);
        MarginGroupBox.Controls.Add(ColorLabel);
        MarginGroupBox.Controls.Add(ColorComboBox);
        MarginGroupBox.Controls.Add(ColorEnabledCheckBox);
        MarginGroupBox.Location = new Point(16, 75);
        MarginGroupBox.Name = "ct_barcode_BarSizeGroupBox";
        MarginGroupBox.Size = new Size(480, 145);
        MarginGroupBox.TabIndex = 1;
        MarginGroupBox.TabStop = false;
        MarginGroupBox.Text = "Bar Size";

        // Every up-down in this group shows four decimal places, accepts values from -1 up to
        // decimal.MaxValue, and this one and the one at the lower left start at -1; the other two
        // keep the NumericUpDown default of 0.
        MarginTopUpDown.DecimalPlaces = 4;
        MarginTopUpDown.Location = new Point(351, 110);
        MarginTopUpDown.Name = "ct_barcode_QuietRightNumericUpDown";
        MarginTopUpDown.Size = new Size(72, Margin);
        MarginTopUpDown.Maximum = decimal.MaxValue;
        MarginTopUpDown.Minimum = -1;
        MarginTopUpDown.Value = -1;
        MarginTopUpDown.TabIndex = 10;

        MarginTopLabel.AutoSize = true;
        MarginTopLabel.Location = new Point(260, 110);
        MarginTopLabel.Name = "ct_barcode_QuietRightLabel";
        MarginTopLabel.Size = new Size(63, 13);
        MarginTopLabel.TabIndex = 9;
        MarginTopLabel.Text = "Quiet Right:";

        // Maximum is assigned twice on this control; the later assignment of decimal.MaxValue is
        // the one in effect once EndInit runs.
        MarginBottomUpDown.DecimalPlaces = 4;
        MarginBottomUpDown.Location = new Point(351, 76);
        MarginBottomUpDown.Maximum = int.MaxValue;
        MarginBottomUpDown.Name = "ct_barcode_BarHeightNumericUpDown";
        MarginBottomUpDown.Size = new Size(72, Margin);
        MarginBottomUpDown.Maximum = decimal.MaxValue;
        MarginBottomUpDown.Minimum = -1;
        MarginBottomUpDown.TabIndex = 6;

        MarginBottomLabel.AutoSize = true;
        MarginBottomLabel.Location = new Point(260, 76);
        MarginBottomLabel.Name = "ct_barcode_BarHeightLabel";
        MarginBottomLabel.Size = new Size(60, 13);
        MarginBottomLabel.TabIndex = 5;
        MarginBottomLabel.Text = "Bar Height:";

        MarginLeftUpDown.DecimalPlaces = 4;
        MarginLeftUpDown.Location = new Point(128, 110);
        MarginLeftUpDown.Name = "ct_barcode_QuietLeftNumericUpDown";
        MarginLeftUpDown.Size = new Size(72, Margin);
        MarginLeftUpDown.Maximum = decimal.MaxValue;
        MarginLeftUpDown.Minimum = -1;
        MarginLeftUpDown.Value = -1;
        MarginLeftUpDown.TabIndex = 8;

        MarginLeftLabel.AutoSize = true;
        MarginLeftLabel.Location = new Point(38, 110);
        MarginLeftLabel.Name = "ct_barcode_QuietLeftLabel";
        MarginLeftLabel.Size = new Size(56, 13);
        MarginLeftLabel.TabIndex = 7;
        MarginLeftLabel.Text = "Quiet Left:";

        // Only this up-down, captioned "Bar Width", shows a thousands separator, so large values
        // display grouped digits while the other three do not.
        MarginRightUpDown.DecimalPlaces = 4;
        MarginRightUpDown.Location = new Point(128, 76);
        MarginRightUpDown.Maximum = int.MaxValue;
        MarginRightUpDown.Name = "ct_barcode_BarWidthNumericUpDown";
        MarginRightUpDown.Size = new Size(72, Margin);
        MarginRightUpDown.TabIndex = 4;
        MarginRightUpDown.ThousandsSeparator = true;
        MarginRightUpDown.Maximum = decimal.MaxValue;
        MarginRightUpDown.Minimum = -1;

        MarginRightLabel.AutoSize = true;
        MarginRightLabel.Location = new Point(38, 76);
        MarginRightLabel.Name = "ct_barcode_BarWidthLabel";
        MarginRightLabel.Size = new Size(54, 13);
        MarginRightLabel.TabIndex = 3;
        MarginRightLabel.Text = "Bar Width";

        ColorLabel.AutoSize = true;
        ColorLabel.Location = new Point(38, 46);
        ColorLabel.Name = "ct_barcode_UnitLabel";
        ColorLabel.Size = new Size(29, 13);
        ColorLabel.TabIndex = 1;
        ColorLabel.Text = "Unit:";

        // DropDownList style lets the user pick only from the Items list and not type free text;
        // no items are added in this method, so the list is empty until filled elsewhere.
        ColorComboBox.Location = new Point(128, 43);
        ColorComboBox.Name = "ct_barcode_UnitComboBox";
        ColorComboBox.Size = new Size(243, 21);
        ColorComboBox.TabIndex = 2;
        ColorComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

        // The check box captioned "Adjust Barcode size to cell size" starts checked and shares the
        // top row at (41, 19) with the group's caption area.
        ColorEnabledCheckBox.Checked = true;
        ColorEnabledCheckBox.CheckState = CheckState.Checked;
        ColorEnabledCheckBox.Location = new Point(41, 19);
        ColorEnabledCheckBox.Name = "ct_barcode_AdjustSizeCheckBox";
        ColorEnabledCheckBox.Size = new Size(171, 17);
        ColorEnabledCheckBox.TabIndex = 0;
        ColorEnabledCheckBox.Text = "Adjust Barcode size to cell size";
        ColorEnabledCheckBox.AutoSize = true;

        // The rotation radios are added in the order 270, 180, 90, 0, which only affects z-order;
        // tab order comes from TabIndex, running 1 for "0", 2 for "90", 3 for "180" and 4 for
        // "270", matching their x positions 41, 149, 249 and 351.
        DecimalGroupBox.Controls.Add(DecimalNoneRadio);
        DecimalGroupBox.Controls.Add(DecimalFixedRadio);
        DecimalGroupBox.Controls.Add(DecimalScientificRadio);
        DecimalGroupBox.Controls.Add(DecimalFloatingRadio);
        DecimalGroupBox.Location = new Point(16, 16);
        DecimalGroupBox.Name = "ct_barcode_RotateGroupBox";
        DecimalGroupBox.Size = new Size(480, 49);
        DecimalGroupBox.TabIndex = 0;
        DecimalGroupBox.TabStop = false;
        DecimalGroupBox.Text = "Rotation";

        DecimalNoneRadio.Location = new Point(351, 19);
        DecimalNoneRadio.Name = "ct_barcode_Rotate270RadioButton";
        DecimalNoneRadio.Size = new Size(43, 17);
        DecimalNoneRadio.TabIndex = 4;
        DecimalNoneRadio.Text = "270";
        DecimalNoneRadio.AutoSize = true;

        DecimalFixedRadio.Location = new Point(249, 19);
        DecimalFixedRadio.Name = "ct_barcode_Rotate180RadioButton";
        DecimalFixedRadio.Size = new Size(43, 17);
        DecimalFixedRadio.TabIndex = 3;
        DecimalFixedRadio.Text = "180";
        DecimalFixedRadio.AutoSize = true;

        // The radio captioned "0" is the initially checked rotation and the group's tab stop.
        DecimalFloatingRadio.Checked = true;
        DecimalFloatingRadio.Location = new Point(41, 19);
        DecimalFloatingRadio.Name = "ct_barcode_Rotate0RadioButton";
        DecimalFloatingRadio.Size = new Size(31, 17);
        DecimalFloatingRadio.TabIndex = 1;
        DecimalFloatingRadio.TabStop = true;
        DecimalFloatingRadio.Text = "0";
        DecimalFloatingRadio.AutoSize = true;

        DecimalScientificRadio.Location = new Point(149, 19);
        DecimalScientificRadio.Name = "ct_barcode_Rotate90RadioButton";
        DecimalScientificRadio.Size = new Size(37, 17);
        DecimalScientificRadio.TabIndex = 2;
        DecimalScientificRadio.Text = "90";
        DecimalScientificRadio.AutoSize = true;
        // The result of CreateBarCodeTypeByName is kept in the barCodeType field; it runs after
        // every control has its initial properties, so any control state it reads is already set.
        barCodeType = CreateBarCodeTypeByName();

        // SettingsTabControl must already reference a control when this line runs; if it is null,
        // Controls.Add throws and the pending ResumeLayout and EndInit calls below are skipped.
        SettingsTabControl.Controls.Add(AppearanceTabPage);
        // ResumeLayout(false) ends suspension without forcing an immediate layout pass; the nested
        // order mirrors the SuspendLayout calls so every suspended container is resumed.
        AppearanceTabPage.ResumeLayout(false);
        AppearanceTabControl.ResumeLayout(false);
        BehaviorTabPage.ResumeLayout(false);
        ButtonGroupBox.ResumeLayout(false);
        // PerformLayout on the group boxes after resuming lets their AutoSize children settle
        // their final sizes in one pass.
        ButtonGroupBox.PerformLayout();
        PreviewGroupBox.ResumeLayout(false);
        PreviewGroupBox.PerformLayout();
        // EndInit applies the deferred range checks; the values set above, such as -1 between
        // Minimum -1 and Maximum int.MaxValue, are within range, so no value is clamped or
        // rejected.
        PreviewValueUpDown.EndInit();
        FontTabPage.ResumeLayout(false);
        FontGroupBox.ResumeLayout(false);
        FontGroupBox.PerformLayout();
        MarginGroupBox.ResumeLayout(false);
        MarginGroupBox.PerformLayout();
        MarginTopUpDown.EndInit();
        MarginBottomUpDown.EndInit();
        MarginLeftUpDown.EndInit();
        MarginRightUpDown.EndInit();
        DecimalGroupBox.ResumeLayout(false);
        DecimalGroupBox.PerformLayout();

        // InitializeComponent is called only after this page is built and added, so anything it
        // sets up runs with the Barcode page already present in SettingsTabControl.
        InitializeComponent();
    }
}
