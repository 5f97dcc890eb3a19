/*
 * Event handlers for a cell-type settings dialog. They open a color dialog or an image dialog and
 * write the result into the matching swatch label or picture box, keep an integer box
 * non-negative, show number format data in a property grid, position date drop-downs and send F1
 * to help. ApplyAndClose and ConfirmClose share the closePending flag: ApplyAndClose sets it when
 * ApplyCellTypeSettings returns false, and ConfirmClose then cancels that one close and clears the
 * flag. The picker handlers choose their target control by comparing the sender button's Name with
 * fixed strings, so a renamed button no longer matches any branch. The context-menu handlers act
 * on whichever control the menu was opened over.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

internal partial class CellTypeEditorForm : Form
{
    /// <summary>
    /// Applies the settings and then closes, unless applying fails.
    /// </summary>
    private void ApplyAndClose(object sender, EventArgs e)
    {
        try
        {
            // A false result from ApplyCellTypeSettings marks the close as pending, so
            // ConfirmClose cancels the Close below and the dialog stays open; a true result lets
            // it close normally.
            if (!this.ApplyCellTypeSettings())
            {
                this.closePending = true;
            }
            base.Close();
        }
        catch (Exception ex)
        {
            // An exception while applying skips Close, so the dialog stays open and the message is
            // shown with the spread's caption as the title.
            MessageBox.Show(ex.Message, this.spread.MessageBoxCaption);
        }
    }

    /// <summary>
    /// Closes without applying anything. ConfirmClose still runs and, with no close pending, clears
    /// BgImagePicture's image.
    /// </summary>
    private void CancelClick(object sender, EventArgs e)
    {
        base.Close();
    }

    /// <summary>
    /// Applies without closing. The boolean result is discarded, so success and a false result look
    /// the same here; only an exception produces a message.
    /// </summary>
    private void ApplyClick(object sender, EventArgs e)
    {
        try
        {
            this.ApplyCellTypeSettings();
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, this.spread.MessageBoxCaption);
        }
    }

    /// <summary>
    /// The sender must be a Button, or the first cast throws InvalidCastException. The dialog is
    /// seeded from the paired control's BackColor, so reopening it shows the color currently chosen
    /// for that setting.
    /// </summary>
    private void SelectColor(object sender, EventArgs e)
    {
        // Opens the custom-color pane at once and limits the choice to solid colors.
        this.ColorPickDialog.AllowFullOpen = true;
        this.ColorPickDialog.SolidColorOnly = true;
        this.ColorPickDialog.FullOpen = true;
        if (((Button)sender).Name == "ct_btn_ButtonColorSelect")
        {
            this.ColorPickDialog.Color = this.ButtonColorSwatch.BackColor;
        }
        else if (((Button)sender).Name == "ct_btn_ButtonColor2Select")
        {
            this.ColorPickDialog.Color = this.ButtonColor2Swatch.BackColor;
        }
        else if (((Button)sender).Name == "ct_btn_TextColorSelect")
        {
            // The button named ct_btn_TextColorSelect pairs with NestedFooterTextLabel both here
            // and in the write-back chain below; each button must map to the same control in both
            // chains.
            this.ColorPickDialog.Color = this.NestedFooterTextLabel.BackColor;
        }
        else if (((Button)sender).Name == "ct_btn_DarkColorSelect")
        {
            this.ColorPickDialog.Color = this.DarkColorSwatch.BackColor;
        }
        else if (((Button)sender).Name == "ct_btn_LightColorSelect")
        {
            this.ColorPickDialog.Color = this.LightColorSwatch.BackColor;
        }
        else if (((Button)sender).Name == "ct_bg_TransparencyColorSelect")
        {
            this.ColorPickDialog.Color = this.BgTransparencyColorSwatch.BackColor;
        }
        else if (((Button)sender).Name == "ct_img_TransparencyColorSelect")
        {
            this.ColorPickDialog.Color = this.ImageFileLabel.BackColor;
        }
        else if (((Button)sender).Name == "ct_hlk_LinkColorSelect")
        {
            this.ColorPickDialog.Color = this.ImageNoteLabel.BackColor;
        }
        else if (((Button)sender).Name == "ct_hlk_VisitedColorSelect")
        {
            this.ColorPickDialog.Color = this.ImageInfoLabel.BackColor;
        }
        else if (((Button)sender).Name == "ct_prg_FillColorSelect")
        {
            this.ColorPickDialog.Color = this.LowerThirdLabel.BackColor;
        }
        else if (((Button)sender).Name == "ct_prg_FillColor2Select")
        {
            this.ColorPickDialog.Color = this.FilterRangeInnerButtonLabel.BackColor;
        }
        else if (((Button)sender).Name == "ct_prg_FillTextColorSelect")
        {
            this.ColorPickDialog.Color = this.LowerFirstLabel.BackColor;
        }
        else if (((Button)sender).Name == "ct_sld_TrackColorSelect")
        {
            this.ColorPickDialog.Color = this.FilterSeventhLabel2.BackColor;
        }
        else if (((Button)sender).Name == "ct_sld_TrackTransparencyColorSelect")
        {
            this.ColorPickDialog.Color = this.FilterThirdButtonLabel.BackColor;
        }
        else if (((Button)sender).Name == "ct_sld_KnobColorSelect")
        {
            this.ColorPickDialog.Color = this.FilterFifthButtonLabel.BackColor;
        }
        else if (((Button)sender).Name == "ct_sld_TickColorSelect")
        {
            this.ColorPickDialog.Color = this.DeepRangeTenthButtonLabel.BackColor;
        }
        else if (((Button)sender).Name == "ct_sld_KnobTransparencyColorSelect")
        {
            this.ColorPickDialog.Color = this.FilterButtonLabel.BackColor;
        }
        else if (((Button)sender).Name == "ct_dtm_CalDayForeColor_Select")
        {
            this.ColorPickDialog.Color = this.CalDayForeColorSwatch.BackColor;
        }
        else if (((Button)sender).Name == "ct_dtm_CalDayBackColor_Select")
        {
            this.ColorPickDialog.Color = this.CalDayBackColorSwatch.BackColor;
        }
        else if (((Button)sender).Name == "ct_dtm_CalWeekdayForeColor_Select")
        {
            this.ColorPickDialog.Color = this.CalWeekdayForeColorSwatch.BackColor;
        }
        else if (((Button)sender).Name == "ct_dtm_CalWeekdayBackColor_Select")
        {
            this.ColorPickDialog.Color = this.CalWeekdayBackColorSwatch.BackColor;
        }
        else if (((Button)sender).Name == "ct_dtm_CalMonthForeColor_Select")
        {
            this.ColorPickDialog.Color = this.CalMonthForeColorSwatch.BackColor;
        }
        else if (((Button)sender).Name == "ct_dtm_CalMonthBackColor_Select")
        {
            this.ColorPickDialog.Color = this.CalMonthBackColorSwatch.BackColor;
        }
        else if (((Button)sender).Name == "ct_dtm_CalYearForeColor_Select")
        {
            this.ColorPickDialog.Color = this.CalYearForeColorSwatch.BackColor;
        }
        else if (((Button)sender).Name == "ct_dtm_CalYearBackColor_Select")
        {
            this.ColorPickDialog.Color = this.CalYearBackColorSwatch.BackColor;
        }
        else if (((Button)sender).Name == "ct_dtm_CalSurroundColor_Select")
        {
            this.ColorPickDialog.Color = this.CalSurroundColorSwatch.BackColor;
        }
        // Cancel leaves every swatch as it was. If the Name matched no branch above, the dialog
        // opens with the color it last held, and nothing below is written either.
        if (this.ColorPickDialog.ShowDialog(this) != DialogResult.OK)
        {
            return;
        }
        if (((Button)sender).Name == "ct_btn_ButtonColorSelect")
        {
            // Clearing Text removes any caption, such as the not-set text that ResetColorSwatch
            // writes, so the swatch shows only its color.
            this.ButtonColorSwatch.BackColor = this.ColorPickDialog.Color;
            this.ButtonColorSwatch.Text = null;
            return;
        }
        if (((Button)sender).Name == "ct_btn_ButtonColor2Select")
        {
            this.ButtonColor2Swatch.BackColor = this.ColorPickDialog.Color;
            this.ButtonColor2Swatch.Text = null;
            return;
        }
        if (((Button)sender).Name == "ct_btn_TextColorSelect")
        {
            // Same control as the seeding branch for this button, so the next open starts from
            // this chosen color.
            this.NestedFooterTextLabel.BackColor = this.ColorPickDialog.Color;
            this.NestedFooterTextLabel.Text = null;
            return;
        }
        if (((Button)sender).Name == "ct_btn_DarkColorSelect")
        {
            this.DarkColorSwatch.BackColor = this.ColorPickDialog.Color;
            this.DarkColorSwatch.Text = null;
            return;
        }
        if (((Button)sender).Name == "ct_btn_LightColorSelect")
        {
            this.LightColorSwatch.BackColor = this.ColorPickDialog.Color;
            this.LightColorSwatch.Text = null;
            return;
        }
        if (((Button)sender).Name == "ct_bg_TransparencyColorSelect")
        {
            this.BgTransparencyColorSwatch.BackColor = this.ColorPickDialog.Color;
            this.BgTransparencyColorSwatch.Text = null;
            return;
        }
        if (((Button)sender).Name == "ct_img_TransparencyColorSelect")
        {
            this.ImageFileLabel.BackColor = this.ColorPickDialog.Color;
            this.ImageFileLabel.Text = null;
            return;
        }
        if (((Button)sender).Name == "ct_hlk_LinkColorSelect")
        {
            this.ImageNoteLabel.BackColor = this.ColorPickDialog.Color;
            this.ImageNoteLabel.Text = null;
            return;
        }
        if (((Button)sender).Name == "ct_hlk_VisitedColorSelect")
        {
            this.ImageInfoLabel.BackColor = this.ColorPickDialog.Color;
            this.ImageInfoLabel.Text = null;
            return;
        }
        if (((Button)sender).Name == "ct_prg_FillColorSelect")
        {
            this.LowerThirdLabel.BackColor = this.ColorPickDialog.Color;
            this.LowerThirdLabel.Text = null;
            return;
        }
        if (((Button)sender).Name == "ct_prg_FillColor2Select")
        {
            this.FilterRangeInnerButtonLabel.BackColor = this.ColorPickDialog.Color;
            this.FilterRangeInnerButtonLabel.Text = null;
            return;
        }
        if (((Button)sender).Name == "ct_prg_FillTextColorSelect")
        {
            this.LowerFirstLabel.BackColor = this.ColorPickDialog.Color;
            this.LowerFirstLabel.Text = null;
            return;
        }
        if (((Button)sender).Name == "ct_sld_TrackColorSelect")
        {
            this.FilterSeventhLabel2.BackColor = this.ColorPickDialog.Color;
            this.FilterSeventhLabel2.Text = null;
            return;
        }
        if (((Button)sender).Name == "ct_sld_TrackTransparencyColorSelect")
        {
            this.FilterThirdButtonLabel.BackColor = this.ColorPickDialog.Color;
            this.FilterThirdButtonLabel.Text = null;
            return;
        }
        if (((Button)sender).Name == "ct_sld_KnobColorSelect")
        {
            this.FilterFifthButtonLabel.BackColor = this.ColorPickDialog.Color;
            this.FilterFifthButtonLabel.Text = null;
            return;
        }
        if (((Button)sender).Name == "ct_sld_TickColorSelect")
        {
            this.DeepRangeTenthButtonLabel.BackColor = this.ColorPickDialog.Color;
            this.DeepRangeTenthButtonLabel.Text = null;
            return;
        }
        if (((Button)sender).Name == "ct_sld_KnobTransparencyColorSelect")
        {
            this.FilterButtonLabel.BackColor = this.ColorPickDialog.Color;
            this.FilterButtonLabel.Text = null;
            return;
        }
        if (((Button)sender).Name == "ct_dtm_CalDayForeColor_Select")
        {
            this.CalDayForeColorSwatch.BackColor = this.ColorPickDialog.Color;
            this.CalDayForeColorSwatch.Text = null;
            return;
        }
        if (((Button)sender).Name == "ct_dtm_CalDayBackColor_Select")
        {
            this.CalDayBackColorSwatch.BackColor = this.ColorPickDialog.Color;
            this.CalDayBackColorSwatch.Text = null;
            return;
        }
        if (((Button)sender).Name == "ct_dtm_CalWeekdayForeColor_Select")
        {
            this.CalWeekdayForeColorSwatch.BackColor = this.ColorPickDialog.Color;
            this.CalWeekdayForeColorSwatch.Text = null;
            return;
        }
        if (((Button)sender).Name == "ct_dtm_CalWeekdayBackColor_Select")
        {
            this.CalWeekdayBackColorSwatch.BackColor = this.ColorPickDialog.Color;
            this.CalWeekdayBackColorSwatch.Text = null;
            return;
        }
        if (((Button)sender).Name == "ct_dtm_CalMonthForeColor_Select")
        {
            this.CalMonthForeColorSwatch.BackColor = this.ColorPickDialog.Color;
            this.CalMonthForeColorSwatch.Text = null;
            return;
        }
        if (((Button)sender).Name == "ct_dtm_CalMonthBackColor_Select")
        {
            this.CalMonthBackColorSwatch.BackColor = this.ColorPickDialog.Color;
            this.CalMonthBackColorSwatch.Text = null;
            return;
        }
        if (((Button)sender).Name == "ct_dtm_CalYearForeColor_Select")
        {
            this.CalYearForeColorSwatch.BackColor = this.ColorPickDialog.Color;
            this.CalYearForeColorSwatch.Text = null;
            return;
        }
        if (((Button)sender).Name == "ct_dtm_CalYearBackColor_Select")
        {
            this.CalYearBackColorSwatch.BackColor = this.ColorPickDialog.Color;
            this.CalYearBackColorSwatch.Text = null;
            return;
        }
        // The last branch needs no return because the method ends here.
        if (((Button)sender).Name == "ct_dtm_CalSurroundColor_Select")
        {
            this.CalSurroundColorSwatch.BackColor = this.ColorPickDialog.Color;
            this.CalSurroundColorSwatch.Text = null;
        }
    }

    /// <summary>
    /// Painting is delegated to PaintDividerLine with the same sender and event arguments.
    /// </summary>
    private void PaintPreview(object sender, PaintEventArgs e)
    {
        PaintDividerLine(sender, e);
    }

    /// <summary>
    /// Loads an image file into the picture box that matches the clicked button's Name. The sender
    /// must be a Button.
    /// </summary>
    private void SelectImage(object sender, EventArgs e)
    {
        // The filter comes from resources. Only one file may be picked, and the dialog rejects
        // names of files or folders that do not exist.
        this.ImageOpenDialog.Filter = Resources.GetString("CellTypeV3.OpenFileDlgFilter");
        this.ImageOpenDialog.FilterIndex = 0;
        this.ImageOpenDialog.Multiselect = false;
        this.ImageOpenDialog.CheckFileExists = true;
        this.ImageOpenDialog.CheckPathExists = true;
        // Cancel, or OK with an empty file name, leaves every picture unchanged.
        if (this.ImageOpenDialog.ShowDialog(this) == DialogResult.OK && this.ImageOpenDialog.FileName != null && this.ImageOpenDialog.FileName.Length > 0)
        {
            try
            {
                // Image.FromFile throws for unreadable or non-image files. The throw happens
                // before the assignment, so the target keeps its previous image and the catch
                // shows a single resource message.
                if (((Button)sender).Name == "ct_chk_PictureFalseDisabledSelect")
                {
                    this.CheckFalseDisabledPicture.Image = Image.FromFile(this.ImageOpenDialog.FileName);
                }
                else if (((Button)sender).Name == "ct_chk_PictureFalsePressedSelect")
                {
                    this.CheckFalsePressedPicture.Image = Image.FromFile(this.ImageOpenDialog.FileName);
                }
                else if (((Button)sender).Name == "ct_chk_PictureFalseSelect")
                {
                    this.CheckFalsePicture.Image = Image.FromFile(this.ImageOpenDialog.FileName);
                }
                else if (((Button)sender).Name == "ct_chk_PictureTrueDisabledSelect")
                {
                    this.CheckTrueDisabledPicture.Image = Image.FromFile(this.ImageOpenDialog.FileName);
                }
                else if (((Button)sender).Name == "ct_chk_PictureTruePressedSelect")
                {
                    this.CheckTruePressedPicture.Image = Image.FromFile(this.ImageOpenDialog.FileName);
                }
                else if (((Button)sender).Name == "ct_chk_PictureTrueSelect")
                {
                    this.CheckTruePicture.Image = Image.FromFile(this.ImageOpenDialog.FileName);
                }
                else if (((Button)sender).Name == "ct_chk_PictureIndeterminateDisabledSelect")
                {
                    this.CheckIndeterminateDisabledPicture.Image = Image.FromFile(this.ImageOpenDialog.FileName);
                }
                else if (((Button)sender).Name == "ct_chk_PictureIndeterminatePressedSelect")
                {
                    this.CheckIndeterminatePressedPicture.Image = Image.FromFile(this.ImageOpenDialog.FileName);
                }
                else if (((Button)sender).Name == "ct_chk_PictureIndeterminateSelect")
                {
                    this.CheckIndeterminatePicture.Image = Image.FromFile(this.ImageOpenDialog.FileName);
                }
                else if (((Button)sender).Name == "ct_btn_PictureSelect")
                {
                    this.ButtonPicture.Image = Image.FromFile(this.ImageOpenDialog.FileName);
                }
                else if (((Button)sender).Name == "ct_btn_PictureDownSelect")
                {
                    this.ButtonDownPicture.Image = Image.FromFile(this.ImageOpenDialog.FileName);
                }
                else if (((Button)sender).Name == "ct_bg_ImageSelect")
                {
                    this.BgImagePicture.Image = Image.FromFile(this.ImageOpenDialog.FileName);
                }
                else if (((Button)sender).Name == "ct_img_ImageSelect")
                {
                    this.ButtonIconBox.Image = Image.FromFile(this.ImageOpenDialog.FileName);
                }
                else if (((Button)sender).Name == "ct_mul_PictureFalseSelect")
                {
                    this.MultiFalsePicture.Image = Image.FromFile(this.ImageOpenDialog.FileName);
                }
                else if (((Button)sender).Name == "ct_mul_PictureFalsePressedSelect")
                {
                    this.MultiFalsePressedPicture.Image = Image.FromFile(this.ImageOpenDialog.FileName);
                }
                else if (((Button)sender).Name == "ct_mul_PictureTrueSelect")
                {
                    this.MultiTruePicture.Image = Image.FromFile(this.ImageOpenDialog.FileName);
                }
                else if (((Button)sender).Name == "ct_mul_PictureTruePressedSelect")
                {
                    this.MultiTruePressedPicture.Image = Image.FromFile(this.ImageOpenDialog.FileName);
                }
                else if (((Button)sender).Name == "ct_sld_KnobImageSelect")
                {
                    this.FilterPictureBox.Image = Image.FromFile(this.ImageOpenDialog.FileName);
                }
                else if (((Button)sender).Name == "ct_sld_TrackImageSelect")
                {
                    this.FilterSecondPictureBox.Image = Image.FromFile(this.ImageOpenDialog.FileName);
                }
                else if (((Button)sender).Name == "ct_prg_ImageSelect")
                {
                    this.LowerPreviewBox.Image = Image.FromFile(this.ImageOpenDialog.FileName);
                }
            }
            catch
            {
                // A name that matched no branch loads nothing and shows no message; only a failed
                // load reaches this message.
                MessageBox.Show(Resources.GetString("ImageLoadError"), this.spread.MessageBoxCaption);
                return;
            }
        }
    }

    /// <summary>
    /// Rewrites IntegerInput as a non-negative whole number. For example, "-5" becomes "5", "12"
    /// stays "12", and "abc", an empty box or "99999999999" (too large for Int32) fall back to "1".
    /// </summary>
    private void NormalizeIntegerInput(object sender, EventArgs e)
    {
        int num = 0;
        try
        {
            num = Convert.ToInt32(this.IntegerInput.Text);
        }
        catch
        {
            // Any parse failure, whether bad format or overflow, is replaced by 1 rather than 0.
            num = 1;
        }
        this.IntegerInput.Text = Math.Abs(num).ToString();
    }

    /// <summary>
    /// Fills FormatPropertyGrid according to the combo selection: index 0 clears it, 1 shows
    /// invariant-culture number formats and 2 shows the current culture's. Any other index leaves
    /// the grid as it was.
    /// </summary>
    private void ShowFormatInfo(object sender, EventArgs e)
    {
        NumberFormatInfo numberFormatInfo = null;
        if (this.ListLastSixthCombo.SelectedIndex == 0)
        {
            this.FormatPropertyGrid.SelectedObject = null;
            return;
        }
        if (this.ListLastSixthCombo.SelectedIndex == 1)
        {
            // NumberFormatInfo.InvariantInfo is read-only. Clone returns a writable copy, so edits
            // in the grid do not touch the shared instance.
            numberFormatInfo = (NumberFormatInfo)NumberFormatInfo.InvariantInfo.Clone();
            this.FormatPropertyGrid.SelectedObject = numberFormatInfo;
            return;
        }
        if (this.ListLastSixthCombo.SelectedIndex == 2)
        {
            // CurrentInfo is cloned for the same reason, so grid edits do not change the thread's
            // culture settings.
            numberFormatInfo = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
            this.FormatPropertyGrid.SelectedObject = numberFormatInfo;
        }
    }

    /// <summary>
    /// Runs as the dialog closes. It vetoes exactly one close after a failed ApplyAndClose, then
    /// resets the flag so the next close attempt goes through.
    /// </summary>
    private void ConfirmClose(object sender, CancelEventArgs e)
    {
        if (this.closePending)
        {
            e.Cancel = true;
            // Resetting the flag here means only the close that ApplyAndClose started is
            // cancelled; Cancel or the window's close box still work afterwards.
            this.closePending = false;
            return;
        }
        // On a close that goes ahead, the background picture's image is released from the picture
        // box.
        this.BgImagePicture.Image = null;
    }

    private void OpenCellTypeEditors(object sender, EventArgs e)
    {
        // Each anchor sits below its spread view, offset by the tab control's position, before
        // conversion to screen coordinates. Example: Left 10 with tab X 5 gives 15; Top 20, Height
        // 30 and tab Y 40 give 20 + 60 + 40 = 120.
        Point point = new Point(this.FilterSecondSpreadView.Left + this.SettingsTabControl.Location.X, this.FilterSecondSpreadView.Top + 2 * this.FilterSecondSpreadView.Height + this.SettingsTabControl.Location.Y);
        Point point2 = new Point(this.FilterSpreadView.Left + this.SettingsTabControl.Location.X, this.FilterSpreadView.Top + 2 * this.FilterSpreadView.Height + this.SettingsTabControl.Location.Y);
        // Only cell (0, 1) is adjusted, and only when it has a cell type. The cast through object
        // assumes that type is a DateDropDownCellType; any other type throws InvalidCastException.
        if (this.FilterSecondSpreadView.ActiveSheet.Cells[0, 1].CellType != null)
        {
            ((DateDropDownCellType)(object)this.FilterSecondSpreadView.ActiveSheet.Cells[0, 1].CellType).SetDropDownSize(Convert.ToInt32(base.PointToScreen(point).X), Convert.ToInt32(base.PointToScreen(point).Y));
        }
        // The same step is repeated for the second view, using its own anchor point2.
        if (this.FilterSpreadView.ActiveSheet.Cells[0, 1].CellType != null)
        {
            ((DateDropDownCellType)(object)this.FilterSpreadView.ActiveSheet.Cells[0, 1].CellType).SetDropDownSize(Convert.ToInt32(base.PointToScreen(point2).X), Convert.ToInt32(base.PointToScreen(point2).Y));
        }
    }

    /// <summary>
    /// Handles the context-menu reset for whichever control opened the menu. A PictureBox loses its
    /// image and gets a white background; any other control is treated as a Label.
    /// </summary>
    private void ResetColorSwatch(object sender, EventArgs e)
    {
        if (this.CellContextMenu.SourceControl is PictureBox)
        {
            ((PictureBox)this.CellContextMenu.SourceControl).Image = null;
            ((PictureBox)this.CellContextMenu.SourceControl).BackColor = Color.White;
            return;
        }
        // A non-null Tag must hold a Color, or the unboxing cast throws. A non-empty Tag color
        // acts as the label's default and is restored with no caption.
        if (((System.Windows.Forms.Label)this.CellContextMenu.SourceControl).Tag != null && !((Color)((System.Windows.Forms.Label)this.CellContextMenu.SourceControl).Tag).IsEmpty)
        {
            ((System.Windows.Forms.Label)this.CellContextMenu.SourceControl).Text = null;
            ((System.Windows.Forms.Label)this.CellContextMenu.SourceControl).BackColor = (Color)((System.Windows.Forms.Label)this.CellContextMenu.SourceControl).Tag;
            return;
        }
        ((System.Windows.Forms.Label)this.CellContextMenu.SourceControl).Text = Resources.GetString("Color_NotSet");
        ((System.Windows.Forms.Label)this.CellContextMenu.SourceControl).BackColor = SystemColors.Control;
    }

    /// <summary>
    /// Matches the reset item's caption to the control under the menu: "clear" for picture boxes
    /// and "reset" for labels, in line with what ResetColorSwatch does to each.
    /// </summary>
    private void UpdateResetText(object sender, EventArgs e)
    {
        if (this.CellContextMenu.SourceControl is PictureBox)
        {
            this.ResetMenuItem.Text = Resources.GetString("ct_Context_Clear");
            return;
        }
        this.ResetMenuItem.Text = Resources.GetString("ct_Context_Reset");
    }

    private void ShowHelp(object sender, EventArgs e)
    {
        // Opens help for this dialog, with the page suffix taken from the spread resource strings.
        FarPoint.Win.Spread.RalraNo.DisplayHelp(this, SpreadResources.ResourceStrings2.GetString("Help_Url_Suffix.SDCellTypesDialog"), null, null);
    }

    private void HandleHelpKey(object sender, KeyEventArgs e)
    {
        // Marking F1 as handled stops further key processing before the help call, so the key is
        // not also processed as ordinary input.
        if (e.KeyCode == Keys.F1)
        {
            e.Handled = true;
            this.ShowHelp(sender, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Loads the given cell type into the dialog's controls through LoadCellType, then hands it to
    /// the static overload along with the spread, the apply flag and the preview text.
    /// </summary>
    public void ApplyCellType(FarPoint.Win.Spread.CellType.ICellType cellType, bool apply)
    {
        this.LoadCellType(cellType);
        // This call comes after LoadCellType, so the PreviewTextBox.Text it passes is read once
        // the cell type has been loaded.
        CellTypeEditorForm.ApplyCellType(this.spread, cellType, apply, this.PreviewTextBox.Text);
    }
}
