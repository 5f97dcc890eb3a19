/*
 * Lets the user edit a cell type, apply it to the spreadsheet selection and pick the colors,
 * images and format objects shown in its editor controls. OK, Apply and Cancel drive the dialog:
 * OK applies and then asks the form to close, and the closing handler reads the shared isDirty
 * flag to keep the form open when applying failed. The color and picture pickers use the clicked
 * button's Name to choose which swatch label or picture box to read and write.
 * ApplyCellTypeToSelection walks every selection range, turns each into sheet-wide, row, column or
 * cell assignments, and then tells the UI manager that styles changed. ApplyValueToSelection
 * writes values through undoable edit commands, and IsCellSelection reports whether the selection
 * is made of plain cell blocks.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UI;
using FarPoint.Win.Spread.CellType;

/// <summary>
/// Cell Type Editor
/// </summary>
internal partial class CellTypeDialog : System.Windows.Forms.Form
{
    #region Buttons

    /// <summary>
    /// Applies the edited cell type and then closes the form. When the parameterless ApplyCellType
    /// returns false, isDirty is set first, so the close request raised by Close() is cancelled in
    /// ClearPreviewOnClose and the user can correct the input.
    /// </summary>
    private void OkClick(object sender, System.EventArgs e)
    {
        try
        {
            if (!ApplyCellType())
            {
                // Keep the dialog open when applying failed
                isDirty = true;
            }
            // Close() is reached on both success and failure; whether the form really closes
            // depends on isDirty being seen by the closing handler.
            Close();
        }
        catch (Exception ex)
        {
            // If applying throws, Close() is skipped, so the dialog stays open and the exception
            // text is shown with the spreadsheet's message box caption.
            MessageBox.Show(ex.Message, spread.MessageBoxCaption);
        }
    }

    /// <summary>
    /// Closes without applying anything. isDirty is not set here, so the closing handler lets the
    /// form close.
    /// </summary>
    private void CancelClick(object sender, System.EventArgs e)
    {
        Close();
    }

    /// <summary>
    /// Applies the settings but leaves the dialog open. The bool result of ApplyCellType is
    /// ignored, so a failed apply does not touch isDirty.
    /// </summary>
    private void ApplyClick(object sender, System.EventArgs e)
    {
        try
        {
            ApplyCellType();
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, spread.MessageBoxCaption);
        }
    }

    #endregion

    #region Colors

    // Select color button clicked
    private void PickColor(object sender, System.EventArgs e)
    {
        // Only solid colors
        ColorDialog1.AllowFullOpen = true;
        ColorDialog1.SolidColorOnly = true;
        // With AllowFullOpen and FullOpen both true, the dialog opens with its custom color
        // section already expanded.
        ColorDialog1.FullOpen = true;

        // The sender must be a Button, because of the cast. Its Name picks the swatch label whose
        // BackColor seeds the dialog. A name that matches no branch leaves the dialog with
        // whatever color it last held, and the second chain below then ignores the result.
        if (((System.Windows.Forms.Button)sender).Name == "ct_btn_ButtonColorSelect")
        {
            ColorDialog1.Color = Label55.BackColor;
        }
        else if (((System.Windows.Forms.Button)sender).Name == "ct_btn_ButtonColor2Select")
        {
            ColorDialog1.Color = Label53.BackColor;
        }
        else if (((System.Windows.Forms.Button)sender).Name == "ct_btn_TextColorSelect")
        {
            ColorDialog1.Color = Label57.BackColor;
        }
        else if (((System.Windows.Forms.Button)sender).Name == "ct_btn_DarkColorSelect")
        {
            ColorDialog1.Color = Label51.BackColor;
        }
        else if (((System.Windows.Forms.Button)sender).Name == "ct_btn_LightColorSelect")
        {
            ColorDialog1.Color = Label49.BackColor;
        }
        else if (((System.Windows.Forms.Button)sender).Name == "ct_bg_TransparencyColorSelect")
        {
            ColorDialog1.Color = Label24.BackColor;
        }
        else if (((System.Windows.Forms.Button)sender).Name == "ct_img_TransparencyColorSelect")
        {
            ColorDialog1.Color = Label25.BackColor;
        }
        else if (((System.Windows.Forms.Button)sender).Name == "ct_hlk_LinkColorSelect")
        {
            ColorDialog1.Color = Label27.BackColor;
        }
        else if (((System.Windows.Forms.Button)sender).Name == "ct_hlk_VisitedColorSelect")
        {
            ColorDialog1.Color = Label26.BackColor;
        }
        else if (((System.Windows.Forms.Button)sender).Name == "ct_prg_FillColorSelect")
        {
            ColorDialog1.Color = Label61.BackColor;
        }
        else if (((System.Windows.Forms.Button)sender).Name == "ct_prg_FillColor2Select")
        {
            ColorDialog1.Color = Label244.BackColor;
        }
        else if (((System.Windows.Forms.Button)sender).Name == "ct_prg_FillTextColorSelect")
        {
            ColorDialog1.Color = Label59.BackColor;
        }
        else if (((System.Windows.Forms.Button)sender).Name == "ct_sld_TrackColorSelect")
        {
            ColorDialog1.Color = Label188.BackColor;
        }
        else if (((System.Windows.Forms.Button)sender).Name == "ct_sld_TrackTransparencyColorSelect")
        {
            ColorDialog1.Color = Label183.BackColor;
        }
        else if (((System.Windows.Forms.Button)sender).Name == "ct_sld_KnobColorSelect")
        {
            ColorDialog1.Color = Label186.BackColor;
        }
        else if (((System.Windows.Forms.Button)sender).Name == "ct_sld_TickColorSelect")
        {
            ColorDialog1.Color = Label286.BackColor;
        }
        else if (((System.Windows.Forms.Button)sender).Name == "ct_sld_KnobTransparencyColorSelect")
        {
            ColorDialog1.Color = Label176.BackColor;
        }
        else if (((System.Windows.Forms.Button)sender).Name == "ct_dtm_CalDayForeColor_Select")
        {
            ColorDialog1.Color = Label253.BackColor;
        }
        else if (((System.Windows.Forms.Button)sender).Name == "ct_dtm_CalDayBackColor_Select")
        {
            ColorDialog1.Color = Label255.BackColor;
        }
        else if (((System.Windows.Forms.Button)sender).Name == "ct_dtm_CalWeekdayForeColor_Select")
        {
            ColorDialog1.Color = Label261.BackColor;
        }
        else if (((System.Windows.Forms.Button)sender).Name == "ct_dtm_CalWeekdayBackColor_Select")
        {
            ColorDialog1.Color = Label263.BackColor;
        }
        else if (((System.Windows.Forms.Button)sender).Name == "ct_dtm_CalMonthForeColor_Select")
        {
            ColorDialog1.Color = Label249.BackColor;
        }
        else if (((System.Windows.Forms.Button)sender).Name == "ct_dtm_CalMonthBackColor_Select")
        {
            ColorDialog1.Color = Label251.BackColor;
        }
        else if (((System.Windows.Forms.Button)sender).Name == "ct_dtm_CalYearForeColor_Select")
        {
            ColorDialog1.Color = Label257.BackColor;
        }
        else if (((System.Windows.Forms.Button)sender).Name == "ct_dtm_CalYearBackColor_Select")
        {
            ColorDialog1.Color = Label259.BackColor;
        }
        else if (((System.Windows.Forms.Button)sender).Name == "ct_dtm_CalSurroundColor_Select")
        {
            ColorDialog1.Color = Label265.BackColor;
        }
        

        // Only an OK result is written back. Cancelling leaves the swatch label unchanged.
        if (DialogResult.OK == ColorDialog1.ShowDialog(this))
        {
            // Set the item's background color to the selected color.
            if (((System.Windows.Forms.Button)sender).Name == "ct_btn_ButtonColorSelect")
            {
                // Clearing Text removes any placeholder such as the not-set text written by
                // ClearSourceColor, so the label shows only the chosen color.
                Label55.BackColor = ColorDialog1.Color;
                Label55.Text = null;
            }
            else if (((System.Windows.Forms.Button)sender).Name == "ct_btn_ButtonColor2Select")
            {
                Label53.BackColor = ColorDialog1.Color;
                Label53.Text = null;
            }
            else if (((System.Windows.Forms.Button)sender).Name == "ct_btn_TextColorSelect")
            {
                Label57.BackColor = ColorDialog1.Color;
                Label57.Text = null;
            }
            else if (((System.Windows.Forms.Button)sender).Name == "ct_btn_DarkColorSelect")
            {
                Label51.BackColor = ColorDialog1.Color;
                Label51.Text = null;
            }
            else if (((System.Windows.Forms.Button)sender).Name == "ct_btn_LightColorSelect")
            {
                Label49.BackColor = ColorDialog1.Color;
                Label49.Text = null;
            }
            else if (((System.Windows.Forms.Button)sender).Name == "ct_bg_TransparencyColorSelect")
            {
                Label24.BackColor = ColorDialog1.Color;
                Label24.Text = null;
            }
            else if (((System.Windows.Forms.Button)sender).Name == "ct_img_TransparencyColorSelect")
            {
                Label25.BackColor = ColorDialog1.Color;
                Label25.Text = null;
            }
            else if (((System.Windows.Forms.Button)sender).Name == "ct_hlk_LinkColorSelect")
            {
                Label27.BackColor = ColorDialog1.Color;
                Label27.Text = null;
            }
            else if (((System.Windows.Forms.Button)sender).Name == "ct_hlk_VisitedColorSelect")
            {
                Label26.BackColor = ColorDialog1.Color;
                Label26.Text = null;
            }
            else if (((System.Windows.Forms.Button)sender).Name == "ct_prg_FillColorSelect")
            {
                Label61.BackColor = ColorDialog1.Color;
                Label61.Text = null;
            }
            else if (((System.Windows.Forms.Button)sender).Name == "ct_prg_FillColor2Select")
            {
                Label244.BackColor = ColorDialog1.Color;
                Label244.Text = null;
            }
            else if (((System.Windows.Forms.Button)sender).Name == "ct_prg_FillTextColorSelect")
            {
                Label59.BackColor = ColorDialog1.Color;
                Label59.Text = null;
            }
            else if (((System.Windows.Forms.Button)sender).Name == "ct_sld_TrackColorSelect")
            {
                Label188.BackColor = ColorDialog1.Color;
                Label188.Text = null;
            }
            else if (((System.Windows.Forms.Button)sender).Name == "ct_sld_TrackTransparencyColorSelect")
            {
                Label183.BackColor = ColorDialog1.Color;
                Label183.Text = null;
            }
            else if (((System.Windows.Forms.Button)sender).Name == "ct_sld_KnobColorSelect")
            {
                Label186.BackColor = ColorDialog1.Color;
                Label186.Text = null;
            }
            else if (((System.Windows.Forms.Button)sender).Name == "ct_sld_TickColorSelect")
            {
                Label286.BackColor = ColorDialog1.Color;
                Label286.Text = null;
            }
            else if (((System.Windows.Forms.Button)sender).Name == "ct_sld_KnobTransparencyColorSelect")
            {
                Label176.BackColor = ColorDialog1.Color;
                Label176.Text = null;
            }
            else if (((System.Windows.Forms.Button)sender).Name == "ct_dtm_CalDayForeColor_Select")
            {
                Label253.BackColor = ColorDialog1.Color;
                Label253.Text = null;
            }
            else if (((System.Windows.Forms.Button)sender).Name == "ct_dtm_CalDayBackColor_Select")
            {
                Label255.BackColor = ColorDialog1.Color;
                Label255.Text = null;
            }
            else if (((System.Windows.Forms.Button)sender).Name == "ct_dtm_CalWeekdayForeColor_Select")
            {
                Label261.BackColor = ColorDialog1.Color;
                Label261.Text = null;
            }
            else if (((System.Windows.Forms.Button)sender).Name == "ct_dtm_CalWeekdayBackColor_Select")
            {
                Label263.BackColor = ColorDialog1.Color;
                Label263.Text = null;
            }
            else if (((System.Windows.Forms.Button)sender).Name == "ct_dtm_CalMonthForeColor_Select")
            {
                Label249.BackColor = ColorDialog1.Color;
                Label249.Text = null;
            }
            else if (((System.Windows.Forms.Button)sender).Name == "ct_dtm_CalMonthBackColor_Select")
            {
                Label251.BackColor = ColorDialog1.Color;
                Label251.Text = null;
            }
            else if (((System.Windows.Forms.Button)sender).Name == "ct_dtm_CalYearForeColor_Select")
            {
                Label257.BackColor = ColorDialog1.Color;
                Label257.Text = null;
            }
            else if (((System.Windows.Forms.Button)sender).Name == "ct_dtm_CalYearBackColor_Select")
            {
                Label259.BackColor = ColorDialog1.Color;
                Label259.Text = null;
            }
            else if (((System.Windows.Forms.Button)sender).Name == "ct_dtm_CalSurroundColor_Select")
            {
                Label265.BackColor = ColorDialog1.Color;
                Label265.Text = null;
            }
        }
    }
    #endregion

    #region Paint
    /// <summary>
    /// Every paint request is passed on to PaintSeparator with the same sender and arguments.
    /// </summary>
    private void HandlePaint(object sender, PaintEventArgs e)
    {
        PaintSeparator(sender, e);
    }
    #endregion

    #region Pictures

    /// <summary>
    /// Lets the user pick one image file and loads it into the picture box that belongs to the
    /// clicked button. The filter string comes from the resources, and the dialog checks that the
    /// path and file exist before returning OK.
    /// </summary>
    private void PickPicture(object sender, EventArgs e)
    {
        OpenFileDialog1.Filter = Resources.GetString("CellTypeV3.OpenFileDlgFilter");
        OpenFileDialog1.FilterIndex = 0;
        OpenFileDialog1.Multiselect = false;
        OpenFileDialog1.CheckFileExists = true;
        OpenFileDialog1.CheckPathExists = true;

        if (DialogResult.OK == OpenFileDialog1.ShowDialog(this))
        {
            // Guards against an empty file name even after OK, so Image.FromFile is never called
            // with an empty path.
            if (OpenFileDialog1.FileName != null && OpenFileDialog1.FileName.Length > 0)
            {
                // Each branch assigns the picture only after Image.FromFile has returned. A file
                // that cannot be loaded therefore leaves the picture box showing its previous
                // image. Image.FromFile keeps the file open while the image is in use.
                try
                {
                    // Exceptions can be thrown here
                    if (((System.Windows.Forms.Button)sender).Name == "ct_chk_PictureFalseDisabledSelect")
                    {
                        PictureBox19.Image = System.Drawing.Image.FromFile(OpenFileDialog1.FileName);
                    }
                    else if (((System.Windows.Forms.Button)sender).Name == "ct_chk_PictureFalsePressedSelect")
                    {
                        PictureBox18.Image = System.Drawing.Image.FromFile(OpenFileDialog1.FileName);
                    }
                    else if (((System.Windows.Forms.Button)sender).Name == "ct_chk_PictureFalseSelect")
                    {
                        PictureBox20.Image = System.Drawing.Image.FromFile(OpenFileDialog1.FileName);
                    }
                    else if (((System.Windows.Forms.Button)sender).Name == "ct_chk_PictureTrueDisabledSelect")
                    {
                        PictureBox13.Image = System.Drawing.Image.FromFile(OpenFileDialog1.FileName);
                    }
                    else if (((System.Windows.Forms.Button)sender).Name == "ct_chk_PictureTruePressedSelect")
                    {
                        PictureBox12.Image = System.Drawing.Image.FromFile(OpenFileDialog1.FileName);
                    }
                    else if (((System.Windows.Forms.Button)sender).Name == "ct_chk_PictureTrueSelect")
                    {
                        PictureBox14.Image = System.Drawing.Image.FromFile(OpenFileDialog1.FileName);
                    }
                    else if (((System.Windows.Forms.Button)sender).Name == "ct_chk_PictureIndeterminateDisabledSelect")
                    {
                        PictureBox16.Image = System.Drawing.Image.FromFile(OpenFileDialog1.FileName);
                    }
                    else if (((System.Windows.Forms.Button)sender).Name == "ct_chk_PictureIndeterminatePressedSelect")
                    {
                        PictureBox15.Image = System.Drawing.Image.FromFile(OpenFileDialog1.FileName);
                    }
                    else if (((System.Windows.Forms.Button)sender).Name == "ct_chk_PictureIndeterminateSelect")
                    {
                        PictureBox17.Image = System.Drawing.Image.FromFile(OpenFileDialog1.FileName);
                    }
                    else if (((System.Windows.Forms.Button)sender).Name == "ct_btn_PictureSelect")
                    {
                        PictureBox4.Image = System.Drawing.Image.FromFile(OpenFileDialog1.FileName);
                    }
                    else if (((System.Windows.Forms.Button)sender).Name == "ct_btn_PictureDownSelect")
                    {
                        PictureBox3.Image = System.Drawing.Image.FromFile(OpenFileDialog1.FileName);
                    }
                    else if (((System.Windows.Forms.Button)sender).Name == "ct_bg_ImageSelect")
                    {
                        PictureBox1.Image = System.Drawing.Image.FromFile(OpenFileDialog1.FileName);
                    }
                    else if (((System.Windows.Forms.Button)sender).Name == "ct_img_ImageSelect")
                    {
                        PictureBox2.Image = System.Drawing.Image.FromFile(OpenFileDialog1.FileName);
                    }
                    else if (((System.Windows.Forms.Button)sender).Name == "ct_mul_PictureFalseSelect")
                    {
                        PictureBox9.Image = System.Drawing.Image.FromFile(OpenFileDialog1.FileName);
                    }
                    else if (((System.Windows.Forms.Button)sender).Name == "ct_mul_PictureFalsePressedSelect")
                    {
                        PictureBox8.Image = System.Drawing.Image.FromFile(OpenFileDialog1.FileName);
                    }
                    else if (((System.Windows.Forms.Button)sender).Name == "ct_mul_PictureTrueSelect")
                    {
                        PictureBox7.Image = System.Drawing.Image.FromFile(OpenFileDialog1.FileName);
                    }
                    else if (((System.Windows.Forms.Button)sender).Name == "ct_mul_PictureTruePressedSelect")
                    {
                        PictureBox6.Image = System.Drawing.Image.FromFile(OpenFileDialog1.FileName);
                    }
                    else if (((System.Windows.Forms.Button)sender).Name == "ct_sld_KnobImageSelect")
                    {
                        PictureBox10.Image = System.Drawing.Image.FromFile(OpenFileDialog1.FileName);
                    }
                    else if (((System.Windows.Forms.Button)sender).Name == "ct_sld_TrackImageSelect")
                    {
                        PictureBox11.Image = System.Drawing.Image.FromFile(OpenFileDialog1.FileName);
                    }
                    else if (((System.Windows.Forms.Button)sender).Name == "ct_prg_ImageSelect")
                    {
                        PictureBox5.Image = System.Drawing.Image.FromFile(OpenFileDialog1.FileName);
                    }
                }
                catch
                {
                    // Any load failure, such as a file that is not a valid image, ends here. The
                    // error text is read from the resources, and nothing is rethrown.
                    MessageBox.Show(Resources.GetString("ImageLoadError"), spread.MessageBoxCaption);
                }
            }
        }
    }
    #endregion

    #region Button
    /// <summary>
    /// Rewrites NumericUpDown7's text as a non-negative whole number. For example, "-5" becomes
    /// "5", and "abc" or "" fails to convert and becomes "1".
    /// </summary>
    private void NormalizeNumberText(object sender, System.EventArgs e)
    {
        int ConvertValue = 0;
        try
        {
            ConvertValue = Convert.ToInt32(NumericUpDown7.Text);
        }
        catch
        {
            // Any conversion failure (bad format or out of range) falls back to 1 rather than 0.
            ConvertValue = 1;
        }
        // Math.Abs turns a negative entry into its positive counterpart before the text is written
        // back.
        NumericUpDown7.Text = Math.Abs(ConvertValue).ToString();
    }
    #endregion

    #region Number
    /// <summary>
    /// Fills PropertyGrid2 according to the combo box choice: index 0 clears the grid, 1 shows the
    /// invariant number format and 2 shows the current culture's format. Any other index, including
    /// -1 when nothing is selected, leaves the grid unchanged.
    /// </summary>
    private void ApplyNumberFormatSelection(object sender, System.EventArgs e)
	{
		System.Globalization.NumberFormatInfo info = null;
		if (0==ComboBox48.SelectedIndex)
		{
			// Returning here leaves info null and never uses it. An empty grid means no custom
			// number format object is chosen.
			PropertyGrid2.SelectedObject = null;
			return;
		}			
		else if(1==ComboBox48.SelectedIndex)
		{
			// InvariantInfo is read-only, so a clone is shown. The clone can be edited in the
			// property grid without changing the shared instance.
			info = (System.Globalization.NumberFormatInfo)System.Globalization.NumberFormatInfo.InvariantInfo.Clone();
			PropertyGrid2.SelectedObject = info;
		}
		else if(2==ComboBox48.SelectedIndex)
		{
			info = (System.Globalization.NumberFormatInfo)System.Globalization.NumberFormatInfo.CurrentInfo.Clone();
			PropertyGrid2.SelectedObject = info;
		}
	}
    #endregion

    #region Image and Transparency background
    /// <summary>
    /// Runs while the form is closing. When isDirty is set by a failed OK, the close is cancelled
    /// once. Otherwise the background preview image is released.
    /// </summary>
    private void ClearPreviewOnClose(object sender, System.ComponentModel.CancelEventArgs e)
    {
        if (isDirty)
        {
            // Applying failed, so keep the dialog open
            e.Cancel = true;
            // The flag is reset right away, so the next close request (for example Cancel) goes
            // through instead of being blocked for good.
            isDirty = false;
            return;
        }
        // Only PictureBox1 is cleared here. The other picture boxes keep their images.
        PictureBox1.Image = null;
    }
    #endregion

    #region ContextMenu
    /// <summary>
    /// Moves the popups of the calendar cell types in the two preview sheets so they open two
    /// sheet-heights below each sheet's top. For example, a sheet at Left 10, Top 20, Height 30
    /// inside tabs at (5, 40) gives the form point (15, 100), which is then converted to screen
    /// coordinates. The cell type at row 0, column 1 must be a CalendarCellType for the casts below
    /// to succeed.
    /// </summary>
    private void ShowCellTypePopups(object sender, System.EventArgs e)
    {
        // Place the popups under the preview sheets
        Point loc = new Point(RalraNo2.Left +
            CellTypeTabs.Location.X,
            RalraNo2.Top + 2 * RalraNo2.Height +
            CellTypeTabs.Location.Y);
        Point loc2 = new Point(RalraNo1.Left +
            CellTypeTabs.Location.X,
            RalraNo1.Top + 2 * RalraNo1.Height +
            CellTypeTabs.Location.Y);

        // set popup
        if (RalraNo2.ActiveSheet.Cells[0, 1].CellType != null)
        {
            ((CalendarCellType)RalraNo2.ActiveSheet.Cells[0, 1].CellType).SetPosition(
                Convert.ToInt32(this.PointToScreen(loc).X),
                Convert.ToInt32(this.PointToScreen(loc).Y));
        }
        // This is the same placement as above for the second preview sheet. A null cell type there
        // is skipped.
        if (RalraNo1.ActiveSheet.Cells[0, 1].CellType != null)
        {
            ((CalendarCellType)RalraNo1.ActiveSheet.Cells[0, 1].CellType).SetPosition(
                Convert.ToInt32(this.PointToScreen(loc2).X),
                Convert.ToInt32(this.PointToScreen(loc2).Y));
        }
    }
    /// <summary>
    /// Resets the control the context menu was opened on. A picture box loses its image and gets a
    /// white background. A label returns to the Color stored in its Tag when that color is not
    /// empty. Otherwise it shows the not-set text on the system control color. For a label, Tag
    /// must be null or a Color, because of the cast.
    /// </summary>
    private void ClearSourceColor(object sender, System.EventArgs e)
    {
        // Any source control that is not a PictureBox is treated as a Label, so the menu must only
        // be attached to those two kinds of control.
        if (ContextMenuStrip1.SourceControl is PictureBox)
        {
            ((PictureBox)ContextMenuStrip1.SourceControl).Image = null;
            ((PictureBox)ContextMenuStrip1.SourceControl).BackColor = System.Drawing.Color.White;
        }
        else
        {
            // NoColor(white) should be tag value
            if (((Label)ContextMenuStrip1.SourceControl).Tag != null)
            {
                // Color.Empty in the Tag counts as having no default, so the label falls through
                // to the not-set appearance below.
                if (!((Color)((Label)ContextMenuStrip1.SourceControl).Tag).IsEmpty)
                {
                    ((Label)ContextMenuStrip1.SourceControl).Text = null;
                    ((Label)ContextMenuStrip1.SourceControl).BackColor = ((Color)((Label)ContextMenuStrip1.SourceControl).Tag);
                    return;
                }
            }
            ((Label)ContextMenuStrip1.SourceControl).Text = Resources.GetString("Color_NotSet");
            ((Label)ContextMenuStrip1.SourceControl).BackColor = System.Drawing.SystemColors.Control;
        }
    }
    /// <summary>
    /// Picks the menu item's caption before the menu opens, so it matches the reset done by
    /// ClearSourceColor: "clear" for picture boxes and "reset" for labels.
    /// </summary>
    private void UpdateContextMenuText(object sender, System.EventArgs e)
    {
        if (ContextMenuStrip1.SourceControl is PictureBox)
        {
            ToolStripMenuItem1.Text = Resources.GetString("ct_Context_Clear");
        }
        else
        {
            ToolStripMenuItem1.Text = Resources.GetString("ct_Context_Reset");
        }
    }
    #endregion

    #region General

    // Help button.
    private void ShowHelp(object sender, System.EventArgs e)
    {
        // Passes this form and the help suffix read from the spreadsheet help resources to
        // RalraNo.DisplayHelp, with no further arguments.
        FarPoint.Win.Spread.RalraNo.DisplayHelp(this, SpreadResources.HelpStrings.GetString("Help_Url_Suffix.SDCellTypesDialog"), null, null);
    }

    private void HandleHelpKey(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.F1)
        {
            // Marking the key as handled stops F1 from being processed further once help has been
            // shown.
            e.Handled = true;
            this.ShowHelp(sender, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Apply the dialog settings to the cell type and set it on the selection
    /// </summary>
    public void ApplyCellType(FarPoint.Win.Spread.CellType.ICellType CellType, bool Lock)
    {
        // The dialog's settings are first copied into CellType, and only then is that same object
        // handed to the selection, so every target receives the updated settings. No tag is
        // passed.
        this.ApplyToCellType(CellType);
        ApplyCellTypeToSelection(this.spread, CellType, Lock, null);
    }
    #endregion

    #region Global

    /// <summary>
    /// Apply cell type
    /// </summary>
    public static void ApplyCellTypeToSelection(RalraNo a_dgv, FarPoint.Win.Spread.CellType.ICellType a_cell, bool a_lock = false, string tag = null)
    {
        // Each selection range is first normalized, and then its shape decides the target. Row and
        // column both -1 set the sheet's default style, column -1 sets whole rows, and row -1 sets
        // whole columns. Anything else is handled cell by cell or through an undoable format
        // command. Locked is only written when a_lock is true, so false never clears an existing
        // lock. The same a_cell instance is shared by all targets, except on the
        // MultiColumnComboBoxCellType path, which gives each cell a clone.
        FarPoint.Win.Spread.Model.CellRange spt = null;
        int i_select = 0;
        int i_lop = 0;
        int i_cod = 0;
        int i_row = 0;

        // With no selection ranges, the active cell alone receives the cell type (the else branch
        // at the end).
        i_select = Convert.ToInt32(a_dgv.ActiveSheet.SelectionCount);
        if (i_select > 0)
        {
            for (i_lop = 0; i_lop <= i_select - 1; i_lop++)
            {
                spt = a_dgv.ActiveSheet.GetSelection(i_lop);
                if (a_dgv != null)
                {
                    // The range is normalized before its Row and Column are tested for -1, so the
                    // shape checks below see the normalized form.
                    spt = NormalizeRange(a_dgv, spt, false, false);
                }
                if (spt.Column == -1 && spt.Row == -1)
                {
                    // A range with both Row and Column at -1 is treated as the whole sheet: the
                    // cell type goes on the sheet's default style rather than on individual cells.
                    a_dgv.ActiveSheet.DefaultStyle.CellType = a_cell;
                    if (a_lock)
                    {
                        a_dgv.ActiveSheet.DefaultStyle.Locked = a_lock;
                    }
                }
                else if (spt.Column == -1)
                {
                    // Rows are addressed by offset from spt.Row. For example, Row 3 with RowCount
                    // 3 sets rows 3, 4 and 5.
                    for (i_row = 0; i_row <= spt.RowCount - 1; i_row++)
                    {
                        a_dgv.ActiveSheet.Rows[i_row + spt.Row].CellType = a_cell;
                        if (a_lock)
                        {
                            a_dgv.ActiveSheet.Rows[i_row + spt.Row].Locked = a_lock;
                        }
                    }
                }
                else if (spt.Row == -1)
                {
                    // Columns are addressed by offset from spt.Column. For example, Column 2 with
                    // ColumnCount 2 sets columns 2 and 3.
                    for (i_cod = 0; i_cod <= spt.ColumnCount - 1; i_cod++)
                    {
                        a_dgv.ActiveSheet.Columns[i_cod + spt.Column].CellType = a_cell;
                        if (a_lock)
                        {
                            a_dgv.ActiveSheet.Columns[i_cod + spt.Column].Locked = a_lock;
                        }
                    }
                }
                else
                {
                    // When useOldStyle is true, the cell type is written into each cell directly.
                    // When it is false, the cell loop below only handles locking, and the type is
                    // applied afterwards by one undoable command.
                    bool useOldStyle = (a_dgv.LegacyBehaviors & global::FarPoint.Win.Spread.LegacyBehaviors.Style) != 0
                        || a_dgv.ActiveSheet.Models.IsAnyColumnViewIndexSet()       // per column index arrays have been set directly
                        || a_dgv.ActiveSheet.Models.IsAnyRowViewIndexSet()          // per row index array has been set directly
                        || a_cell is MultiColumnComboBoxCellType;                   // undo requires storing ColumnEditName and others
                    // This nested loop covers every cell of the block, RowCount times ColumnCount.
                    // For example, Row 1, RowCount 2, Column 4, ColumnCount 3 visits (1,4) to
                    // (2,6).
                    for (i_row = 0; i_row <= spt.RowCount - 1; i_row++)
                    {
                        for (i_cod = 0; i_cod <= spt.ColumnCount - 1; i_cod++)
                        {
                            if (useOldStyle)
                            {
                                // A cell that already holds a multi-column combo keeps its own
                                // data binding and list settings, while all other settings come
                                // from a_cell.
                                if (a_cell is MultiColumnComboBoxCellType
                                    && a_dgv.ActiveSheet.Cells[i_row + spt.Row, i_cod + spt.Column].CellType is MultiColumnComboBoxCellType)
                                {
                                    // A fresh instance is used only to hold the eight values read
                                    // from the old cell type before it is replaced.
                                    MultiColumnComboBoxCellType saveCellType = new MultiColumnComboBoxCellType();
                                    saveCellType.ColumnEditName =
                                        ((MultiColumnComboBoxCellType)a_dgv.ActiveSheet.Cells[i_row + spt.Row, i_cod + spt.Column].CellType).ColumnEditName;
                                    saveCellType.DataColumnName =
                                        ((MultiColumnComboBoxCellType)a_dgv.ActiveSheet.Cells[i_row + spt.Row, i_cod + spt.Column].CellType).DataColumnName;
                                    saveCellType.ListBorderStyle =
                                        ((MultiColumnComboBoxCellType)a_dgv.ActiveSheet.Cells[i_row + spt.Row, i_cod + spt.Column].CellType).ListBorderStyle;
                                    saveCellType.ListResizeColumns =
                                        ((MultiColumnComboBoxCellType)a_dgv.ActiveSheet.Cells[i_row + spt.Row, i_cod + spt.Column].CellType).ListResizeColumns;
                                    saveCellType.ShowColumnHeaders =
                                        ((MultiColumnComboBoxCellType)a_dgv.ActiveSheet.Cells[i_row + spt.Row, i_cod + spt.Column].CellType).ShowColumnHeaders;
                                    saveCellType.ShowGridLines =
                                        ((MultiColumnComboBoxCellType)a_dgv.ActiveSheet.Cells[i_row + spt.Row, i_cod + spt.Column].CellType).ShowGridLines;
                                    saveCellType.DataSourceList =
                                        ((MultiColumnComboBoxCellType)a_dgv.ActiveSheet.Cells[i_row + spt.Row, i_cod + spt.Column].CellType).DataSourceList;
                                    saveCellType.DataMemberList =
                                        ((MultiColumnComboBoxCellType)a_dgv.ActiveSheet.Cells[i_row + spt.Row, i_cod + spt.Column].CellType).DataMemberList;

                                    // Each cell gets its own copy of a_cell, so the values written
                                    // back after this line stay with that cell.
                                    a_dgv.ActiveSheet.Cells[i_row + spt.Row, i_cod + spt.Column].CellType = (MultiColumnComboBoxCellType)((MultiColumnComboBoxCellType)a_cell).Clone();

                                    ((MultiColumnComboBoxCellType)a_dgv.ActiveSheet.Cells[i_row + spt.Row, i_cod + spt.Column].CellType).ColumnEditName = saveCellType.ColumnEditName;
                                    ((MultiColumnComboBoxCellType)a_dgv.ActiveSheet.Cells[i_row + spt.Row, i_cod + spt.Column].CellType).DataColumnName = saveCellType.DataColumnName;
                                    ((MultiColumnComboBoxCellType)a_dgv.ActiveSheet.Cells[i_row + spt.Row, i_cod + spt.Column].CellType).ListBorderStyle = saveCellType.ListBorderStyle;
                                    ((MultiColumnComboBoxCellType)a_dgv.ActiveSheet.Cells[i_row + spt.Row, i_cod + spt.Column].CellType).ListResizeColumns = saveCellType.ListResizeColumns;
                                    ((MultiColumnComboBoxCellType)a_dgv.ActiveSheet.Cells[i_row + spt.Row, i_cod + spt.Column].CellType).ShowColumnHeaders = saveCellType.ShowColumnHeaders;
                                    ((MultiColumnComboBoxCellType)a_dgv.ActiveSheet.Cells[i_row + spt.Row, i_cod + spt.Column].CellType).ShowGridLines = saveCellType.ShowGridLines;
                                    ((MultiColumnComboBoxCellType)a_dgv.ActiveSheet.Cells[i_row + spt.Row, i_cod + spt.Column].CellType).DataMemberList = saveCellType.DataMemberList;
                                    ((MultiColumnComboBoxCellType)a_dgv.ActiveSheet.Cells[i_row + spt.Row, i_cod + spt.Column].CellType).DataSourceList = saveCellType.DataSourceList;
                                }
                                else
                                {
                                    // All other cells share the single a_cell instance instead of
                                    // receiving copies.
                                    a_dgv.ActiveSheet.Cells[i_row + spt.Row, i_cod + spt.Column].CellType = a_cell;
                                }
                            }

                            // Locking is applied in both styles. On the command path it happens
                            // before the command runs.
                            if (a_lock)
                            {
                                a_dgv.ActiveSheet.Cells[i_row + spt.Row, i_cod + spt.Column].Locked = a_lock;
                            }
                        }
                    }
                    if (!useOldStyle)
                    {
                        GrapeCity.Spreadsheet.Worksheet ws = a_dgv.ActiveSheet.AsWorksheet() as GrapeCity.Spreadsheet.Worksheet;
                        // The command is built from the worksheet and a_cell with an empty style
                        // format, not from spt. It is executed once for each selection range that
                        // reaches this branch.
                        GrapeCity.Spreadsheet.Commands.FormatCellsActionCommand command = new GrapeCity.Spreadsheet.Commands.FormatCellsActionCommand(GrapeCity.Spreadsheet.StyleFormat.Empty, ws, (bool?)null, a_cell);
                        a_dgv.UndoManager.Execute(command);
                    }
                }
            }
        }
        else
        {
            // This path covers an empty selection: only the active cell changes, and it changes
            // directly rather than through the undo manager.
            a_dgv.ActiveSheet.Cells[a_dgv.ActiveSheet.ActiveRowIndex, a_dgv.ActiveSheet.ActiveColumnIndex].CellType = a_cell;
            if (a_lock)
            {
                a_dgv.ActiveSheet.Cells[a_dgv.ActiveSheet.ActiveRowIndex, a_dgv.ActiveSheet.ActiveColumnIndex].Locked = a_lock;
            }
        }

        // Runs after every path above. AsWorkbook must return a Workbook for the cast to succeed,
        // and the style-changed notification is raised only when the UI manager is a
        // SpreadWinUIManager.
        var workbookSet = ((GrapeCity.Spreadsheet.Workbook)a_dgv.AsWorkbook()).WorkbookSet;
        if (workbookSet?.UIManager is SpreadWinUIManager ui)
        {
            ui.OnStateChanged(new GrapeCity.Spreadsheet.UI.CellStateEventArgs() { Style = true });
        }
    }

    /// <summary>
    /// Set a value in the selected cells
    /// </summary>
    public void ApplyValueToSelection(object v_cell)
    {
        // Writes v_cell into every selected range as one CellEditCommand per range, so each write
        // goes through the undo manager. With no selection, only the active cell is set, directly.
        FarPoint.Win.Spread.Model.CellRange spt = null;
        int i_select = 0;
        int i_area = 0;

        i_select = Convert.ToInt32(this.spread.ActiveSheet.SelectionCount);
        if (i_select > 0)
        {
            var ws = this.spread.ActiveSheet.AsWorksheet() as GrapeCity.Spreadsheet.Worksheet;
            // A worksheet with no rows or no columns gets no commands at all, even though
            // selection ranges exist.
            if (ws.RowCount > 0 && ws.ColumnCount > 0)
            {
                for (i_area = 0; i_area <= i_select - 1; i_area++)
                {
                    spt = this.spread.ActiveSheet.GetSelection(i_area);
                    if (spread != null)
                    {
                        spt = NormalizeRange(spread, spt, false, false);
                    }

                    // The command takes inclusive end coordinates. For example, Row 2, RowCount 3,
                    // Column 1, ColumnCount 2 covers rows 2 to 4 and columns 1 to 2.
                    GrapeCity.Spreadsheet.Commands.CellEditCommand cellEditCommand =
                        new GrapeCity.Spreadsheet.Commands.CellEditCommand(
                            ws,
                            spt.Row,
                            spt.Column,
                            spt.Row + spt.RowCount - 1,
                            spt.Column + spt.ColumnCount - 1,
                            v_cell,
                            false,
                            0,
                            (bool?)null,
                            (string)null);
                    // Running the command through the undo manager makes each range's edit
                    // undoable. Several ranges give several commands.
                    this.spread.UndoManager.Execute(cellEditCommand);
                }
            }
        }
        else
        {
            // The active-cell fallback sets the value directly, so this write does not go through
            // the undo manager.
            this.spread.ActiveSheet.SetValue(this.spread.ActiveSheet.ActiveRowIndex, this.spread.ActiveSheet.ActiveColumnIndex, v_cell);
        }

        // Like the end of ApplyCellTypeToSelection, this notifies a SpreadWinUIManager that styles
        // changed, whichever path ran.
        var workbookSet = ((GrapeCity.Spreadsheet.Workbook)this.spread.AsWorkbook()).WorkbookSet;
        if (workbookSet?.UIManager is SpreadWinUIManager ui)
        {
            ui.OnStateChanged(new GrapeCity.Spreadsheet.UI.CellStateEventArgs() { Style = true });
        }
    }

    /// <summary>
    /// check enable to cell
    /// </summary>
    private bool IsCellSelection()
    {
        // Reports whether the selection is a block of cells rather than whole rows, columns or the
        // whole sheet. No selection counts as true, because the active cell is then the target.
        bool result = false;
        FarPoint.Win.Spread.Model.CellRange spt = null;
        int i_select = 0;
        int i_area = 0;

        i_select = Convert.ToInt32(this.spread.ActiveSheet.SelectionCount);
        if (i_select > 0)
        {
            // Each pass overwrites result, so the answer depends only on the last range. For
            // example, ranges [cell block, whole row] give false, and [whole row, cell block] give
            // true.
            for (i_area = 0; i_area <= i_select - 1; i_area++)
            {
                spt = this.spread.ActiveSheet.GetSelection(i_area);
                if (this.spread != null)
                {
                    spt = NormalizeRange(this.spread, spt, false, false);
                }
                if (spt.Column == -1 && spt.Row == -1)
                {
                    result = false;
                }
                else if (spt.Column == -1)
                {
                    result = false;
                }
                else if (spt.Row == -1)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
        }
        else
        {
            // An empty selection means the active cell is used, so it counts as a cell selection.
            result = true;
        }
        return result;
    }

    #endregion

    #region Ico

    /// <summary>
    /// Hides two label and combo box pairs when the form loads.
    /// </summary>
    private void HidePanelsOnLoad(object sender, System.EventArgs e)
    {
        Label5.Visible = false;
        ComboBox6.Visible = false;
        Label6.Visible = false;
        ComboBox7.Visible = false;
        if (this.Owner != null)
        {
            // An owned dialog takes its owner's icon. Without an owner, the form keeps its own
            // icon.
            this.Icon = this.Owner.Icon;
        }
    }

    #endregion

    #region DateTime
    /// <summary>
    /// An empty PropertyGrid1 means no date-time format object is chosen.
    /// </summary>
    private void ClearObjectSelection(object sender, EventArgs e)
    {
        PropertyGrid1.SelectedObject = null;
    }

    /// <summary>
    /// The invariant format is read-only, so an editable clone is placed in the grid.
    /// </summary>
    private void UseInvariantDateFormat(object sender, EventArgs e)
    {
        System.Globalization.DateTimeFormatInfo info = (System.Globalization.DateTimeFormatInfo)System.Globalization.DateTimeFormatInfo.InvariantInfo.Clone();
        PropertyGrid1.SelectedObject = info;
    }

    /// <summary>
    /// A clone of the current culture's format can be edited without changing the culture's shared
    /// instance.
    /// </summary>
    private void UseCurrentDateFormat(object sender, EventArgs e)
    {
        System.Globalization.DateTimeFormatInfo info = (System.Globalization.DateTimeFormatInfo)System.Globalization.DateTimeFormatInfo.CurrentInfo.Clone();
        PropertyGrid1.SelectedObject = info;
    }
    #endregion

    #region Number
    /// <summary>
    /// These three handlers match indices 0, 1 and 2 of ApplyNumberFormatSelection, one handler per
    /// choice.
    /// </summary>
    private void ClearNumberFormat(object sender, EventArgs e)
    {
        PropertyGrid2.SelectedObject = null;
    }

    /// <summary>
    /// The invariant format is cloned so the grid edits a writable copy.
    /// </summary>
    private void UseInvariantNumberFormat(object sender, EventArgs e)
    {
        System.Globalization.NumberFormatInfo info = (System.Globalization.NumberFormatInfo)System.Globalization.NumberFormatInfo.InvariantInfo.Clone();
        PropertyGrid2.SelectedObject = info;
    }

    /// <summary>
    /// The current culture's number format is cloned so edits do not change the shared instance.
    /// </summary>
    private void UseCurrentNumberFormat(object sender, EventArgs e)
    {
        System.Globalization.NumberFormatInfo info = (System.Globalization.NumberFormatInfo)System.Globalization.NumberFormatInfo.CurrentInfo.Clone();
        PropertyGrid2.SelectedObject = info;
    }
    #endregion

    #region CultureInfo
    private void UpdateOnSelectionChanged(object sender, EventArgs e)
    {
        // The combo box cell type is rebuilt only while TabControl17 shows its second tab (index
        // 1).
        if (TabControl17.SelectedIndex == 1)
        {
            ApplyComboBoxCellType(true);
        }
    }

    /// <summary>
    /// Every change event from the spread rebuilds the combo box cell type, with no tab check.
    /// </summary>
    private void OnSpreadChanged(object sender, ChangeEventArgs e)
    {
        ApplyComboBoxCellType(true);
    }

    #endregion

    #region Ja
    private bool IsJapanese
    {
        get
        {
            // The test is on the culture name's prefix, so "ja-JP" and "ja" give true and "en-US"
            // gives false.
            return System.Globalization.CultureInfo.CurrentCulture.Name.StartsWith("ja");
        }
    }
    #endregion
}
