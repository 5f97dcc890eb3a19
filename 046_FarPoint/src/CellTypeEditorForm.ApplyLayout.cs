/*
 * Lays out the cell type editor dialog in code. If the dialog's client area is wider or taller
 * than the usable area of its screen, the form is moved to the top-left corner and shrunk to that
 * area. The main tab control and the bottom buttons are anchored so they follow the new size, and
 * each listed tab page gets scrolling. After PrepareControls, shared handlers are attached to
 * groups of combos, radios, up-downs and text boxes. Each option control then gets absolute
 * bounds, with a label column at the left and an input column beside it. Eight disabled
 * TextRotationControl previews are created, stored in fields and added to different pages.
 */
using System.Drawing;
using System.Windows.Forms;

internal partial class CellTypeEditorForm : Form
{
    /// <summary>
    /// Fits the dialog to the screen, wires option handlers, then places each option control at
    /// fixed pixel positions and adds the rotation previews. Run once, before the remaining setup
    /// done by InitializeNewControls, which comes last so it sees the controls already placed and
    /// wired.
    /// </summary>
    private void ApplyLayout()
    {
        Size workingArea;
        // Screen.GetWorkingArea returns the usable area of the display that holds the form, which
        // leaves out taskbars and docked bars. Only its size is kept here, so its origin plays no
        // part in the later placement.
        workingArea = Screen.GetWorkingArea(this).Size;
        // The test uses ClientSize, the area inside borders and title bar. Both comparisons are
        // evaluated with the non-short-circuit |, which gives the same result as || because
        // neither side has side effects. Example: a client area of 600x700 on a working area of
        // 1024x600 gives 700 > 600, so the block runs and the form becomes 1024x600. A client area
        // of 600x500 leaves the form untouched and skips the scrolling setup.
        if (ClientSize.Width > workingArea.Width | ClientSize.Height > workingArea.Height)
        {
            // Anchors are set before Width and Height change because WinForms records each
            // anchored edge's distance from the parent at that moment. Resizing afterwards then
            // stretches the tab control and keeps the four buttons at the same offset from the
            // bottom-right corner. If the anchors were set after the resize, the controls would
            // stay where they are and could fall outside the shrunk form.
            SettingsTabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            BrowseColorButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ClearColorButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ApplyColorButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            OptionsResetButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            // Top and Left are screen coordinates for a top-level form, so this pins the outer
            // frame at the screen origin. Width and Height are the outer size including borders
            // and title bar. The client area ends up smaller than the working area by the frame's
            // thickness.
            Top = 0;
            Left = 0;
            Width = workingArea.Width;
            Height = workingArea.Height;
            // A 10-pixel margin is shared by every page below. Size is a value type, so each
            // AutoScrollMargin assignment takes its own copy.
            Size loc_margin = new Size(10, 10);
            // With AutoScroll on, a page shows scrollbars once its controls reach past its visible
            // bounds, which can happen now that the tab control has shrunk. AutoScrollMargin adds
            // 10 pixels of scrollable space beyond the right-most and bottom-most control, so the
            // last row is not flush with the edge. Pages not named in this block get no scrolling.
            GeneralTabPage.AutoScroll = true;
            GeneralTabPage.AutoScrollMargin = loc_margin;
            DatePage.AutoScroll = true;
            DatePage.AutoScrollMargin = loc_margin;
            ComboPage.AutoScroll = true;
            ComboPage.AutoScrollMargin = loc_margin;
            ButtonPage.AutoScroll = true;
            ButtonPage.AutoScrollMargin = loc_margin;
            CheckPage.AutoScroll = true;
            CheckPage.AutoScrollMargin = loc_margin;
            FormatPage.AutoScroll = true;
            FormatPage.AutoScrollMargin = loc_margin;
            HyperLinkTab.AutoScroll = true;
            HyperLinkTab.AutoScrollMargin = loc_margin;
            HeaderPage.AutoScroll = true;
            HeaderPage.AutoScrollMargin = loc_margin;
            ImagePage.AutoScroll = true;
            ImagePage.AutoScrollMargin = loc_margin;
            PasswordTabPage.AutoScroll = true;
            PasswordTabPage.AutoScrollMargin = loc_margin;
            CheckTabPage.AutoScroll = true;
            CheckTabPage.AutoScrollMargin = loc_margin;
            MaskTabPage.AutoScroll = true;
            MaskTabPage.AutoScrollMargin = loc_margin;
            ComboTabPage.AutoScroll = true;
            ComboTabPage.AutoScrollMargin = loc_margin;
            HotkeyTabPage.AutoScroll = true;
            HotkeyTabPage.AutoScrollMargin = loc_margin;
            ListPage.AutoScroll = true;
            ListPage.AutoScrollMargin = loc_margin;
            ImageOptionsTabPage.AutoScroll = true;
            ImageOptionsTabPage.AutoScrollMargin = loc_margin;
            PicturePage.AutoScroll = true;
            PicturePage.AutoScrollMargin = loc_margin;
            ButtonTabPage.AutoScroll = true;
            ButtonTabPage.AutoScrollMargin = loc_margin;
            ExtraPage.AutoScroll = true;
            ExtraPage.AutoScrollMargin = loc_margin;
        }
        // PrepareControls runs whether or not the form was resized. The handlers below are
        // attached only after it returns, so events raised during that call do not reach them.
        PrepareControls();
        // The eight combos share OnOrientationChanged. It runs on a change of any of them,
        // including SelectedIndex changes made from code after this point.
        FilterRangeFourthCombo.SelectedIndexChanged += OnOrientationChanged;
        SortInnerFifthCombo.SelectedIndexChanged += OnOrientationChanged;
        ListFilterCombo.SelectedIndexChanged += OnOrientationChanged;
        FilterCombo.SelectedIndexChanged += OnOrientationChanged;
        DeepModeCombo.SelectedIndexChanged += OnOrientationChanged;
        ExtraThirdCombo.SelectedIndexChanged += OnOrientationChanged;
        ListLastSecondCombo.SelectedIndexChanged += OnOrientationChanged;
        ListExtraSecondCombo.SelectedIndexChanged += OnOrientationChanged;
        // Fourteen radios share OnBarCodeTypeChanged. Within one container, CheckedChanged fires
        // for the radio being cleared as well as the one being set, so a single click can call the
        // handler twice, once with each radio as sender.
        ButtonAlignBottomRadio.CheckedChanged += OnBarCodeTypeChanged;
        ButtonAlignMiddleRadio.CheckedChanged += OnBarCodeTypeChanged;
        ButtonAlignCenterRadio.CheckedChanged += OnBarCodeTypeChanged;
        ButtonSizeLargeRadio.CheckedChanged += OnBarCodeTypeChanged;
        ButtonPositionBottomRadio.CheckedChanged += OnBarCodeTypeChanged;
        ButtonPositionTopRadio.CheckedChanged += OnBarCodeTypeChanged;
        ButtonPositionBackRadio.CheckedChanged += OnBarCodeTypeChanged;
        ButtonPositionFrontRadio.CheckedChanged += OnBarCodeTypeChanged;
        ButtonStyleSunkenRadio.CheckedChanged += OnBarCodeTypeChanged;
        ButtonStyleRaisedRadio.CheckedChanged += OnBarCodeTypeChanged;
        ButtonStyleFlatRadio.CheckedChanged += OnBarCodeTypeChanged;
        ButtonAlignRightRadio.CheckedChanged += OnBarCodeTypeChanged;
        ButtonAlignLeftRadio.CheckedChanged += OnBarCodeTypeChanged;
        ButtonAlignTopRadio.CheckedChanged += OnBarCodeTypeChanged;
        // Validating fires when focus leaves either up-down while validation is active. Its
        // CancelEventArgs lets the handler keep focus in the control.
        LowerStepUpDown.Validating += ClampNegativeValue;
        LowerMaxUpDown.Validating += ClampNegativeValue;
        ResetButton.Click += OnDetailsClick;
        PreviewValueUpDown.ValueChanged += OnBoxWidthChanged;
        PreviewTextBox.TextChanged += OnValueChanged;
        // SelectedIndexChanged also fires when SelectedIndex is set from code, not only on a user
        // pick.
        ColorComboBox.SelectedIndexChanged += ApplyBarCodeDimensions;
        // Like the up-downs above, this text box is checked through Validating when focus leaves
        // it.
        OptionsValueTextBox.Validating += ValidateByteInput;
        PreviewEnabledCheckBox.CheckedChanged += OnRefreshClick;
        // Enter fires each time focus moves into the page or one of its children, not just the
        // first time. OnSettingChanged can therefore run many times in one session.
        BehaviorTabPage.Enter += OnSettingChanged;
        // Each row pairs a label at x = Margin with an input at x = 190 on the same y. Combos are
        // 190 wide, so this input column spans x 190 to 380. Example: ListExtraThirdCombo's row at
        // y 228 and ListExtraFourthCombo's row at y 264 are 36 pixels apart. Positions are
        // absolute, so the order of these statements has no effect on where controls end up.
        ListExtraThirdCombo.Location = new Point(190, 228);
        ListExtraThirdCombo.Size = new Size(190, 21);
        ListExtraThirdLabel.Location = new Point(Margin, 228);
        // With AutoSize on, the label sizes itself to its text, so it needs only a location.
        ListExtraThirdLabel.AutoSize = true;
        ListExtraFourthCombo.Location = new Point(190, 264);
        ListExtraFourthCombo.Size = new Size(190, 21);
        ListExtraFourthLabel.Location = new Point(Margin, 264);
        ListExtraFourthLabel.AutoSize = true;
        ListExtraLabel.Location = new Point(Margin, 196);
        ListExtraLabel.AutoSize = true;
        ListExtraCombo.Location = new Point(190, 196);
        ListExtraCombo.Size = new Size(190, 21);
        // The check box sits in the input column with no label, because it carries its own text.
        // AutoSize lets its content size replace the 177x18 set just before.
        ListExtraFourthCheckBox.Location = new Point(190, 164);
        ListExtraFourthCheckBox.Size = new Size(177, 18);
        ListExtraFourthCheckBox.AutoSize = true;
        ListExtraSecondCombo.Location = new Point(190, 132);
        ListExtraSecondCombo.Size = new Size(190, 21);
        ListExtraSecondLabel.Location = new Point(Margin, 132);
        ListExtraSecondLabel.AutoSize = true;
        // Check boxes that start a row use x = 23 rather than Margin. A row can also pair two of
        // them, as this one does with ListExtraFourthCheckBox at x 190 on y 164.
        HideCheck.Location = new Point(23, 164);
        HideCheck.Size = new Size(190, 18);
        HideCheck.AutoSize = true;
        ListExtraThirdCheckBox.Location = new Point(23, 102);
        ListExtraThirdCheckBox.Size = new Size(159, 18);
        ListExtraThirdCheckBox.AutoSize = true;
        ListExtraThirdUpDown.Location = new Point(190, 69);
        // Margin serves as the height here. Single-line up-downs and text boxes take their height
        // from their font, so the width, 87 or 299, is the part that shapes the control.
        ListExtraThirdUpDown.Size = new Size(87, Margin);
        ListExtraThirdUpDownLabel.Location = new Point(Margin, 69);
        ListExtraThirdUpDownLabel.AutoSize = true;
        ListExtraFourthUpDown.Location = new Point(190, 41);
        ListExtraFourthUpDown.Size = new Size(299, Margin);
        ListExtraFourthUpDownLabel.Location = new Point(Margin, 41);
        ListExtraFourthUpDownLabel.AutoSize = true;
        ListExtraFifthUpDown.Location = new Point(190, 11);
        ListExtraFifthUpDown.Size = new Size(299, Margin);
        ListExtraFifthUpDownLabel.Location = new Point(Margin, 11);
        ListExtraFifthUpDownLabel.AutoSize = true;
        // These two check boxes share y 298 and form the lowest row, split across the left and
        // right columns.
        ListExtraSeventhCheckBox.Location = new Point(23, 298);
        ListExtraSixthCheckBox.Location = new Point(190, 298);
        DeepRangeFifthCheckBox.Location = new Point(221, 102);
        // bodyStyle is a fresh TextRotationControl added to ListInnerFirstTabPage at x 385, just
        // right of the 190-to-380 input column. It is disabled, so it takes no input or focus.
        // Each call creates a new instance and adds it to the page, which is one reason this
        // method must run only once.
        bodyStyle = new TextRotationControl();
        bodyStyle.Location = new Point(385, 101);
        ListInnerFirstTabPage.Controls.Add(bodyStyle);
        bodyStyle.Enabled = false;
        // The inner tab control gets a fixed 520x380 size, so it does not grow with the rows
        // placed below.
        FilterInnerTabControl.Size = new Size(520, 380);
        // This group uses an input column at x 176 or 177 with combos 192 wide. Each label's y
        // differs by a few pixels from its combo's y, for example 290 against 287 for
        // FilterRangeThirdCombo.
        FilterRangeTenthLabel.Location = new Point(Margin, 290);
        FilterRangeTenthLabel.Size = new Size(125, 22);
        FilterRangeThirdCombo.Location = new Point(176, 287);
        FilterRangeThirdCombo.Size = new Size(192, 21);
        FilterRangeThirdCheckBox.Location = new Point(23, 260);
        FilterRangeThirdCheckBox.Size = new Size(150, 22);
        FilterRangeFourthCheckBox.Location = new Point(145, 180);
        FilterRangeFourthCheckBox.AutoSize = true;
        FilterRangeFourthCombo.Location = new Point(176, 144);
        FilterRangeFourthCombo.Size = new Size(192, 21);
        FilterRangeEleventhLabel.Location = new Point(Margin, 149);
        FilterRangeEleventhLabel.Size = new Size(133, 22);
        FilterRangeOptionLabel.Location = new Point(23, 180);
        FilterRangeOptionLabel.Size = new Size(141, 22);
        FilterRangeFifthCombo.Location = new Point(177, 236);
        FilterRangeFifthCombo.Size = new Size(192, 21);
        FilterRangeTwelfthLabel.Location = new Point(Margin, 237);
        FilterRangeTwelfthLabel.Size = new Size(125, 22);
        FilterRangeSixthCombo.Location = new Point(177, 206);
        FilterRangeSixthCombo.Size = new Size(192, 21);
        FilterRangeThirteenthLabel.Location = new Point(Margin, 209);
        FilterRangeThirteenthLabel.Size = new Size(141, 22);
        FilterStartPicker.Location = new Point(177, 112);
        FilterStartPicker.Size = new Size(315, Margin);
        FilterEndPicker.Location = new Point(176, 83);
        FilterEndPicker.Size = new Size(315, Margin);
        FilterStartLabel.Location = new Point(Margin, 116);
        FilterStartLabel.Size = new Size(133, 22);
        FilterEndLabel.Location = new Point(Margin, 84);
        FilterEndLabel.Size = new Size(149, 22);
        // FilterSpreadView and FilterRangePicker get identical bounds, as do
        // FilterSecondSpreadView and FilterRangeEndPicker at y 23. Which control of each pair
        // shows depends on their Visible state and z-order.
        FilterSpreadView.Location = new Point(177, 53);
        FilterSpreadView.Size = new Size(315, Margin);
        FilterRangePicker.Location = new Point(177, 53);
        FilterRangePicker.Size = new Size(315, Margin);
        FilterSecondSpreadView.Location = new Point(177, 23);
        FilterSecondSpreadView.Size = new Size(315, Margin);
        FilterRangeEndPicker.Location = new Point(177, 23);
        FilterRangeEndPicker.Size = new Size(315, Margin);
        FilterRangeStartLabel.Location = new Point(Margin, 54);
        FilterRangeStartLabel.Size = new Size(149, 22);
        FilterRangeEndLabel.Location = new Point(Margin, 23);
        FilterRangeEndLabel.Size = new Size(149, 22);
        FilterRangeSecondCheckBox.Location = new Point(23, 314);
        FilterRangeCheckBox.Location = new Point(176, 314);
        // AutoOptionBox shares y 260 with FilterRangeThirdCheckBox at x 23, so it fills the right
        // side of that row.
        AutoOptionBox.Location = new Point(177, 260);
        AutoOptionBox.Size = new Size(158, 27);
        // headerStyle is the second disabled preview, placed on ButtonTab at (380, 143), right of
        // that page's 177-to-367 input column.
        headerStyle = new TextRotationControl();
        headerStyle.Location = new Point(380, 143);
        ButtonTab.Controls.Add(headerStyle);
        headerStyle.Enabled = false;
        // The list group also puts inputs at x 177, 190 wide. ListSecondUpDown and ListThirdUpDown
        // are 315 wide and reach x 492.
        ListSortOrderCombo.Location = new Point(177, 236);
        ListSortOrderCombo.Size = new Size(190, 21);
        ListSortOrderLabel.Location = new Point(Margin, 239);
        ListSortOrderLabel.Size = new Size(190, 24);
        ListGroupCombo.Location = new Point(177, 267);
        ListGroupCombo.Size = new Size(190, 21);
        ListGroupLabel.Location = new Point(Margin, 270);
        ListGroupLabel.Size = new Size(142, 24);
        ListGroupLabel.AutoSize = true;
        ListThirdLabel.Location = new Point(Margin, 205);
        ListThirdLabel.Size = new Size(150, 24);
        ListThirdLabel.AutoSize = true;
        ListItemCombo.Location = new Point(177, 202);
        ListItemCombo.Size = new Size(190, 21);
        ListItemCheckBox.Location = new Point(177, 173);
        ListItemCheckBox.Size = new Size(142, 24);
        ListItemCheckBox.AutoSize = true;
        ListFilterCombo.Location = new Point(177, 139);
        ListFilterCombo.Size = new Size(190, 21);
        ListFilterLabel.Location = new Point(Margin, 145);
        ListFilterLabel.Size = new Size(139, 24);
        ListFilterLabel.AutoSize = true;
        ListFilterCheckBox.Location = new Point(23, 173);
        ListFilterCheckBox.Size = new Size(142, 24);
        ListFilterCheckBox.AutoSize = true;
        DeepRangeSixthCheckBox.Location = new Point(221, 109);
        DeepRangeSixthCheckBox.AutoSize = true;
        ListEnabledCheckBox.Location = new Point(23, 109);
        ListEnabledCheckBox.Size = new Size(156, 24);
        ListEnabledCheckBox.AutoSize = true;
        ListFirstUpDown.Location = new Point(177, 81);
        ListFirstUpDown.Size = new Size(87, Margin);
        ListFirstUpDownLabel.Location = new Point(Margin, 80);
        ListFirstUpDownLabel.Size = new Size(142, 24);
        ListSecondUpDown.Location = new Point(177, 49);
        ListSecondUpDown.Size = new Size(315, Margin);
        ListSecondUpDownLabel.Location = new Point(Margin, 48);
        ListSecondUpDownLabel.Size = new Size(142, 24);
        ListThirdUpDown.Location = new Point(177, 17);
        ListThirdUpDown.Size = new Size(315, Margin);
        ListThirdUpDownLabel.Location = new Point(Margin, 19);
        ListThirdUpDownLabel.Size = new Size(142, 24);
        ListMultiCheckBox.Location = new Point(23, 302);
        ListSelectCheckBox.Location = new Point(177, 302);
        // borderStyle is the third disabled preview, added to ListFirstTabPage at (379, 112).
        borderStyle = new TextRotationControl();
        borderStyle.Location = new Point(379, 112);
        ListFirstTabPage.Controls.Add(borderStyle);
        borderStyle.Enabled = false;
        // The sort group moves the input column to x 168. Labels share their combo's y exactly,
        // and their sizes are replaced by their text size through AutoSize.
        SortInnerSixthCombo.Location = new Point(168, 269);
        SortInnerSixthCombo.Size = new Size(190, 21);
        SortInnerSixthComboLabel.Location = new Point(Margin, 269);
        SortInnerSixthComboLabel.Size = new Size(142, 27);
        SortInnerSixthComboLabel.AutoSize = true;
        SortInnerThirdCheckBox.Location = new Point(23, 237);
        SortInnerThirdCheckBox.Size = new Size(190, 24);
        SortInnerFourthCheckBox.Location = new Point(168, 197);
        SortInnerFourthCheckBox.Size = new Size(153, 27);
        SortInnerFourthCheckBox.AutoSize = true;
        DeepRangeFourthCheckBox.Location = new Point(168, 86);
        DeepRangeFourthCheckBox.Size = new Size(153, 27);
        DeepRangeFourthCheckBox.AutoSize = true;
        SortInnerFifthCheckBox.Location = new Point(23, 197);
        SortInnerFifthCheckBox.Size = new Size(95, 27);
        SortInnerFifthCheckBox.AutoSize = true;
        SortInnerSeventhCombo.Location = new Point(168, 157);
        SortInnerSeventhCombo.Size = new Size(190, 21);
        SortInnerSeventhComboLabel.Location = new Point(Margin, 157);
        SortInnerSeventhComboLabel.Size = new Size(149, 26);
        SortInnerSeventhComboLabel.AutoSize = true;
        SortInnerEighthCombo.Location = new Point(168, 117);
        SortInnerEighthCombo.Size = new Size(190, 21);
        SortInnerEighthComboLabel.Location = new Point(Margin, 117);
        SortInnerEighthComboLabel.Size = new Size(182, 26);
        SortInnerEighthComboLabel.AutoSize = true;
        SortInnerFourthCombo.Location = new Point(168, 13);
        // The top combo is 324 wide, reaching x 492, while the rows below use 190.
        SortInnerFourthCombo.Size = new Size(324, 21);
        SortInnerFourthComboLabel.Location = new Point(Margin, 13);
        SortInnerFourthComboLabel.Size = new Size(149, 28);
        SortInnerFourthComboLabel.AutoSize = true;
        SortInnerFifthCombo.Location = new Point(168, 53);
        SortInnerFifthCombo.Size = new Size(190, 21);
        SortInnerFifthComboLabel.Location = new Point(Margin, 53);
        SortInnerFifthComboLabel.Size = new Size(143, 27);
        SortInnerFifthComboLabel.AutoSize = true;
        SortCheck.Location = new Point(23, 86);
        SortCheck.Size = new Size(132, 28);
        SortCheck.AutoSize = true;
        // footerStyle is disabled before being added to SortInnerFirstTabPage. The order of
        // Enabled and Controls.Add does not change the result.
        footerStyle = new TextRotationControl();
        footerStyle.Location = new Point(369, 86);
        footerStyle.Enabled = false;
        SortInnerFirstTabPage.Controls.Add(footerStyle);
        // This filter group uses x 165 for inputs. Its bottom row at y 294 pairs
        // FilterFourthCheckBox and FilterThirdCheckBox.
        FilterTitleLabel.Location = new Point(Margin, 263);
        FilterTitleLabel.Size = new Size(122, 27);
        FilterTitleLabel.AutoSize = true;
        FilterSecondCombo.Location = new Point(165, 263);
        FilterSecondCombo.Size = new Size(190, 21);
        FilterSecondCheckBox.Location = new Point(23, 216);
        FilterSecondCheckBox.Size = new Size(134, 24);
        FilterSecondCheckBox.AutoSize = true;
        FilterThirdCombo.Location = new Point(165, 180);
        FilterThirdCombo.Size = new Size(190, 21);
        FilterThirdLabel.Location = new Point(Margin, 179);
        FilterThirdLabel.Size = new Size(158, 26);
        FilterThirdLabel.AutoSize = true;
        FilterFourthCombo.Location = new Point(165, 132);
        FilterFourthCombo.Size = new Size(190, 21);
        FilterFourthLabel.Location = new Point(Margin, 132);
        FilterFourthLabel.Size = new Size(134, 26);
        FilterFourthLabel.AutoSize = true;
        // Margin gives the text box's y and height, and its label sits at (Margin, Margin), so the
        // first row's top offset equals the left offset.
        SortDeepEighthTextBox.Location = new Point(165, Margin);
        SortDeepEighthTextBox.Size = new Size(164, Margin);
        SortDeepEighthTextLabel.Location = new Point(Margin, Margin);
        SortDeepEighthTextLabel.Size = new Size(142, 27);
        SortDeepEighthTextLabel.AutoSize = true;
        FilterCombo.Location = new Point(165, 67);
        FilterCombo.Size = new Size(190, 21);
        FilterLabel.Location = new Point(Margin, 67);
        FilterLabel.Size = new Size(142, 28);
        FilterLabel.AutoSize = true;
        FilterCheckBox.Location = new Point(23, 93);
        FilterCheckBox.Size = new Size(134, 27);
        FilterFourthCheckBox.Location = new Point(23, 294);
        FilterThirdCheckBox.Location = new Point(165, 294);
        DeepRangeSeventhCheckBox.Location = new Point(165, 93);
        DeepRangeSeventhCheckBox.Size = new Size(158, 27);
        // fifthDependentPanel is another disabled TextRotationControl, placed on MaskTab at (369,
        // 60).
        fifthDependentPanel = new TextRotationControl();
        fifthDependentPanel.Location = new Point(369, 60);
        MaskTab.Controls.Add(fifthDependentPanel);
        fifthDependentPanel.Enabled = false;
        // The deep group uses inputs at x 177. DeepChoiceCombo at y 299 is set before DeepLabel at
        // 239, so statement order here is not screen order.
        DeepOptionCombo.Location = new Point(177, 266);
        DeepOptionCombo.Size = new Size(190, 21);
        DeepOptionLabel.Location = new Point(Margin, 266);
        DeepOptionLabel.Size = new Size(187, 24);
        DeepOptionLabel.AutoSize = true;
        DeepChoiceCombo.Location = new Point(177, 299);
        DeepChoiceCombo.Size = new Size(190, 21);
        DeepChoiceLabel.Location = new Point(Margin, 299);
        DeepChoiceLabel.Size = new Size(187, 24);
        DeepChoiceLabel.AutoSize = true;
        DeepLabel.Location = new Point(Margin, 239);
        DeepLabel.Size = new Size(151, 24);
        DeepLabel.AutoSize = true;
        DeepStatusCombo.Location = new Point(177, 236);
        DeepStatusCombo.Size = new Size(190, 21);
        DeepStatusCheckBox.Location = new Point(23, 206);
        DeepStatusCheckBox.Size = new Size(352, 24);
        DeepStatusCheckBox.AutoSize = true;
        DeepModeCombo.Location = new Point(177, 145);
        DeepModeCombo.Size = new Size(190, 21);
        DeepModeLabel.Location = new Point(Margin, 142);
        DeepModeLabel.Size = new Size(192, 24);
        DeepModeLabel.AutoSize = true;
        DeepOptionCheckBox.Location = new Point(23, 175);
        DeepOptionCheckBox.Size = new Size(190, 24);
        DeepOptionCheckBox.AutoSize = true;
        DeepRangeEighthCheckBox.Location = new Point(177, 175);
        DeepRangeEighthCheckBox.Size = new Size(130, 24);
        DeepRangeEighthCheckBox.AutoSize = true;
        DeepCheckBox.Location = new Point(23, 106);
        DeepCheckBox.Size = new Size(176, 24);
        DeepFirstUpDown.Location = new Point(177, 79);
        DeepFirstUpDown.Size = new Size(87, Margin);
        DeepFirstUpDownLabel.Location = new Point(Margin, 79);
        DeepFirstUpDownLabel.Size = new Size(166, 24);
        DeepFirstUpDownLabel.AutoSize = true;
        // DeepSecondUpDown and DeepThirdUpDown are 315 wide, reaching x 492. DeepFirstUpDown is 87
        // wide.
        DeepSecondUpDown.Location = new Point(177, 17);
        DeepSecondUpDown.Size = new Size(315, Margin);
        DeepSecondUpDownLabel.Location = new Point(Margin, 45);
        DeepSecondUpDownLabel.Size = new Size(151, 24);
        DeepSecondUpDownLabel.AutoSize = true;
        DeepThirdUpDown.Location = new Point(177, 49);
        DeepThirdUpDown.Size = new Size(315, Margin);
        DeepThirdUpDownLabel.Location = new Point(Margin, Margin);
        DeepThirdUpDownLabel.Size = new Size(166, 24);
        DeepThirdUpDownLabel.AutoSize = true;
        // DeepExtraCheckBox and DeepFlagCheckBox form the bottom row at y 326, split across the
        // two columns.
        DeepExtraCheckBox.Location = new Point(23, 326);
        DeepFlagCheckBox.Location = new Point(177, 326);
        // selectedStyle is added to DeepFirstTabPage at (375, 107), disabled like the others.
        selectedStyle = new TextRotationControl();
        selectedStyle.Location = new Point(375, 107);
        DeepFirstTabPage.Controls.Add(selectedStyle);
        selectedStyle.Enabled = false;
        // The extra group uses inputs at x 188. Its combos are 217 wide and span x 188 to 405, and
        // ExtraTextBox at 355 wide reaches x 543.
        ExtraFourthCheckBox.Location = new Point(23, 281);
        ExtraThirdCheckBox.Location = new Point(188, 281);
        ExtraFourthLabel.Location = new Point(23, 245);
        ExtraFourthLabel.Size = new Size(159, 27);
        ExtraFourthCombo.Location = new Point(188, 245);
        ExtraFourthCombo.Size = new Size(217, 21);
        ExtraSecondCheckBox.Location = new Point(23, 195);
        ExtraSecondCheckBox.Size = new Size(159, 24);
        // ExtraTextBox is at y 19 while ExtraTextLabel is at (Margin, Margin), so the two line up
        // only if Margin is near 19.
        ExtraTextBox.Location = new Point(188, 19);
        ExtraTextBox.Size = new Size(355, Margin);
        ExtraTextLabel.Location = new Point(Margin, Margin);
        ExtraTextLabel.Size = new Size(162, 27);
        ExtraFirstCombo.Location = new Point(188, 163);
        ExtraFirstCombo.Size = new Size(217, 21);
        ExtraFirstLabel.Location = new Point(Margin, 166);
        ExtraFirstLabel.Size = new Size(159, 26);
        ExtraSecondCombo.Location = new Point(188, 126);
        ExtraSecondCombo.Size = new Size(217, 21);
        ExtraSecondLabel.Location = new Point(Margin, 129);
        ExtraSecondLabel.Size = new Size(159, 27);
        ExtraThirdCombo.Location = new Point(188, 59);
        ExtraThirdCombo.Size = new Size(217, 21);
        ExtraThirdLabel.Location = new Point(Margin, 59);
        ExtraThirdLabel.Size = new Size(192, 26);
        ExtraFirstCheckBox.Location = new Point(23, 88);
        ExtraFirstCheckBox.Size = new Size(150, 26);
        DeepRangeNinthCheckBox.Location = new Point(188, 88);
        DeepRangeNinthCheckBox.Size = new Size(192, 26);
        // TabIndex 15 fixes this preview's place in ListPage's tab order. The control is disabled
        // and cannot take focus, so that place matters only once it is enabled.
        disabledStyle = new TextRotationControl();
        disabledStyle.TabIndex = 15;
        disabledStyle.Location = new Point(420, 100);
        ListPage.Controls.Add(disabledStyle);
        disabledStyle.Enabled = false;
        // ListLastTabControl is fixed at 536x339. The rows placed below stay within y 266, plus
        // the height of the check boxes there.
        ListLastTabControl.Size = new Size(536, 339);
        ListLastSeventhCheckBox.Location = new Point(23, 266);
        ListLastSixthCheckBox.Location = new Point(168, 266);
        DeepRangeThirdCheckBox.Location = new Point(168, 86);
        DeepRangeThirdCheckBox.Size = new Size(159, 27);
        DeepRangeThirdCheckBox.AutoSize = true;
        ListLastFourthCombo.Location = new Point(168, 162);
        ListLastFourthCombo.Size = new Size(190, 21);
        ListLastFourthLabel.Location = new Point(Margin, 162);
        ListLastFourthLabel.Size = new Size(159, 27);
        ListLastFourthLabel.AutoSize = true;
        ListLastThirdLabel.Location = new Point(Margin, 234);
        ListLastThirdLabel.Size = new Size(118, 27);
        ListLastThirdLabel.AutoSize = true;
        ListLastThirdCombo.Location = new Point(168, 234);
        ListLastThirdCombo.Size = new Size(190, 21);
        ListLastSecondCheckBox.Location = new Point(23, 197);
        ListLastSecondCheckBox.Size = new Size(352, 24);
        ListLastSecondCheckBox.AutoSize = true;
        // This check box is at x 170 rather than the group's 168, and shares y 197 with
        // ListLastSecondCheckBox.
        ListLastThirdCheckBox.Location = new Point(170, 197);
        ListLastThirdCheckBox.Size = new Size(352, 24);
        ListLastThirdCheckBox.AutoSize = true;
        ListLastFifthCombo.Location = new Point(168, 122);
        ListLastFifthCombo.Size = new Size(190, 21);
        ListLastFifthLabel.Location = new Point(Margin, 125);
        ListLastFifthLabel.Size = new Size(159, 26);
        ListLastFifthLabel.AutoSize = true;
        ListLastSecondCombo.Location = new Point(168, 53);
        ListLastSecondCombo.Size = new Size(190, 21);
        ListLastSecondLabel.Location = new Point(Margin, 53);
        ListLastSecondLabel.Size = new Size(192, 26);
        ListLastSecondLabel.AutoSize = true;
        ListLastCheckBox.Location = new Point(23, 86);
        ListLastCheckBox.Size = new Size(130, 27);
        ListLastCheckBox.AutoSize = true;
        // ListLastTextBox is 340 wide from x 168, reaching x 508, the widest input in this group.
        ListLastTextBox.Location = new Point(168, 13);
        ListLastTextBox.Size = new Size(340, Margin);
        ListLastTextLabel.Location = new Point(Margin, 13);
        ListLastTextLabel.Size = new Size(211, 26);
        // activeStyle is the last preview, added to GeneralTab at (385, 86) with TabIndex 15 and
        // disabled.
        activeStyle = new TextRotationControl();
        activeStyle.TabIndex = 15;
        activeStyle.Location = new Point(385, 86);
        GeneralTab.Controls.Add(activeStyle);
        activeStyle.Enabled = false;
        // All eight preview fields were assigned above, so none of them is null when
        // InitializeNewControls runs.
        InitializeNewControls();
    }
}
