/*
 * Builds a live barcode preview from the editor's controls and keeps related controls in step with
 * the user's choices. Each symbology radio button runs OnBarCodeTypeChanged, which sets a default
 * fixed length, refreshes the ResetButton and calls TryApplySettings. Other setting changes go
 * straight to TryApplySettings. TryApplySettings builds a new FarPoint BarCodeCellType from every
 * control and from the optional StartDateRange options, checks the fixed length against the
 * preview text, and hands the result to UpdatePreview, which replaces the image in
 * PreviewImageBox. OnOrientationChanged enables or resets one text-orientation style object for
 * each combo box, and CreateErrorImage draws a crossed-out box with an error message.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;

internal partial class CellTypeEditorForm : System.Windows.Forms.Form
{
	#region Method

	private void HandleCellSelected(FarPoint.Win.Spread.Cell cell)
	{
	}

    /// <summary>
    /// Shared handler for the symbology radio buttons. The sender picks the default value of
    /// PreviewValueUpDown, while the Checked states pick the new barCodeType. Both feed
    /// TryApplySettings at the end.
    /// </summary>
    private void OnBarCodeTypeChanged(object sender, System.EventArgs e)
    {
        // Enabled is set first so that only the fallback branch below has to turn the control off.
        this.PreviewValueUpDown.Enabled = true;
        if (sender == ButtonAlignBottomRadio)
        {
            // TryApplySettings treats -1 as "no fixed length" and skips the length check for the
            // Code39 and ITF buttons when it sees it.
            PreviewValueUpDown.Value = -1;
        }
        else if (sender == ButtonAlignMiddleRadio)
        {
            // Twelve is one of the three lengths (5, 10 and 12) that TryApplySettings accepts for
            // PostNet. Any other value makes the preview invalid.
            PreviewValueUpDown.Value = 12;
        }
        else if (sender == ButtonAlignCenterRadio)
        {
            PreviewValueUpDown.Value = -1;
        }
        else
        {
            // Buttons with no specific default get -1 and a disabled control. TryApplySettings
            // still copies this -1 into FixedLength for non-PostNet types.
            PreviewValueUpDown.Value = -1;
            this.PreviewValueUpDown.Enabled = false;
        }
        // The button-to-symbology mapping here must match the chain in TryApplySettings, or
        // barCodeType and the preview will disagree. If no button is checked, barCodeType keeps
        // its previous value.
        if (ButtonStyleSunkenRadio.Checked)
        {
            this.barCodeType = new FarPoint.Win.Spread.CellType.BarCode.Code128();
        }
        else if (ButtonAlignBottomRadio.Checked)
        {
            this.barCodeType = new FarPoint.Win.Spread.CellType.BarCode.Code39();
        }
        else if (ButtonAlignTopRadio.Checked)
        {
            this.barCodeType = new FarPoint.Win.Spread.CellType.BarCode.Code49();
        }
        else if (ButtonPositionBottomRadio.Checked)
        {
            this.barCodeType = new FarPoint.Win.Spread.CellType.BarCode.Code93();
        }
        else if (ButtonAlignRightRadio.Checked)
        {
            this.barCodeType = new FarPoint.Win.Spread.CellType.BarCode.EAN128();
        }
        else if (ButtonAlignCenterRadio.Checked)
        {
            this.barCodeType = new FarPoint.Win.Spread.CellType.BarCode.ITF();
        }
        else if (ButtonPositionFrontRadio.Checked)
        {
            this.barCodeType = new FarPoint.Win.Spread.CellType.BarCode.JAN13();
        }
        else if (this.ButtonSizeLargeRadio.Checked)
        {
            this.barCodeType = new FarPoint.Win.Spread.CellType.BarCode.JAN8();
        }
        else if (this.ButtonAlignLeftRadio.Checked)
        {
            this.barCodeType = new FarPoint.Win.Spread.CellType.BarCode.JapanesePostal();
        }
        else if (ButtonStyleRaisedRadio.Checked)
        {
            this.barCodeType = new FarPoint.Win.Spread.CellType.BarCode.NW7();
        }
        else if (ButtonPositionBackRadio.Checked)
        {
            this.barCodeType = new FarPoint.Win.Spread.CellType.BarCode.PDF417();
        }
        else if (ButtonAlignMiddleRadio.Checked)
        {
            this.barCodeType = new FarPoint.Win.Spread.CellType.BarCode.PostNet();
        }
        else if (ButtonStyleFlatRadio.Checked)
        {
            this.barCodeType = new FarPoint.Win.Spread.CellType.BarCode.QRCode();
        }
        else if (ButtonPositionTopRadio.Checked)
        {
            this.barCodeType = new FarPoint.Win.Spread.CellType.BarCode.UPC();
        }
        // The ResetButton state is updated before the preview is rebuilt, so both reflect the same
        // radio selection.
        this.UpdateEditButtonState();
        this.TryApplySettings();
    }

    /// <summary>
    /// Generic handler for any control whose change only needs the preview rebuilt. The bool result
    /// of TryApplySettings is ignored here.
    /// </summary>
    private void OnSettingChanged(object sender, System.EventArgs e)
    {
        this.TryApplySettings();
    }

    /// <summary>
    /// Each combo box controls one style object. When the combo text matches the resource string,
    /// that style is enabled. Otherwise its Degrees is set to 0 and it is disabled. The first two
    /// combos need an exact match. The rest pass when the resource string ends with the combo text,
    /// so a trailing part of that string also enables the style.
    /// </summary>
    private void OnOrientationChanged(object sender, System.EventArgs e)
    {
        // The resource text is fetched on every call and compared against the combo box that
        // raised the event.
        string str = Convert.ToString(CellTypeEditorForm.Resources.GetString("ct_TextOrientation7"));
        if (sender == this.ListExtraSecondCombo)
        {
            if (str.Equals(this.ListExtraSecondCombo.Text))
            {
                this.bodyStyle.Enabled = true;
            }
            else
            {
                // Degrees is reset before the style is disabled, so a disabled style never keeps a
                // rotation angle.
                this.bodyStyle.Degrees = 0;
                this.bodyStyle.Enabled = false;
            }
        }
        else if (sender == this.FilterRangeFourthCombo)
        {
            if (str.Equals(this.FilterRangeFourthCombo.Text))
            {
                this.headerStyle.Enabled = true;
            }
            else
            {
                this.headerStyle.Degrees = 0;
                this.headerStyle.Enabled = false;
            }
        }
        else if (sender == this.SortInnerFifthCombo)
        {
            // This is a suffix match, not equality: any combo text that forms the end of str
            // counts as a match.
            if (str.EndsWith(Convert.ToString(this.SortInnerFifthCombo.Text)))
            {
                this.footerStyle.Enabled = true;
            }
            else
            {
                this.footerStyle.Degrees = 0;
                this.footerStyle.Enabled = false;
            }
        }
        else if (sender == this.ListFilterCombo)
        {
            if (str.EndsWith(Convert.ToString(this.ListFilterCombo.Text)))
            {
                this.borderStyle.Enabled = true;
            }
            else
            {
                this.borderStyle.Degrees = 0;
                this.borderStyle.Enabled = false;
            }
        }
        else if (sender == this.FilterCombo)
        {
            if (str.EndsWith(Convert.ToString(this.FilterCombo.Text)))
            {
                this.fifthDependentPanel.Enabled = true;
            }
            else
            {
                this.fifthDependentPanel.Degrees = 0;
                this.fifthDependentPanel.Enabled = false;
            }
        }
        else if (sender == this.DeepModeCombo)
        {
            if (str.EndsWith(Convert.ToString(this.DeepModeCombo.Text)))
            {
                this.selectedStyle.Enabled = true;
            }
            else
            {
                this.selectedStyle.Degrees = 0;
                this.selectedStyle.Enabled = false;
            }
        }
        else if (sender == this.ExtraThirdCombo)
        {
            if (str.EndsWith(Convert.ToString(this.ExtraThirdCombo.Text)))
            {
                this.disabledStyle.Enabled = true;
            }
            else
            {
                this.disabledStyle.Degrees = 0;
                this.disabledStyle.Enabled = false;
            }
        }
        else if (sender == this.ListLastSecondCombo)
        {
            if (str.EndsWith(Convert.ToString(this.ListLastSecondCombo.Text)))
            {
                this.activeStyle.Enabled = true;
            }
            else
            {
                this.activeStyle.Degrees = 0;
                this.activeStyle.Enabled = false;
            }
        }
    }

    /// <summary>
    /// Enables ResetButton only for the six buttons that TryApplySettings maps to Code39, Code49,
    /// ITF, PDF417, QRCode and UPC. These are exactly the types whose extra options
    /// TryApplySettings reads from StartDateRange.
    /// </summary>
    private void UpdateEditButtonState()
    {
        if (this.ButtonAlignBottomRadio.Checked || this.ButtonAlignTopRadio.Checked || this.ButtonAlignCenterRadio.Checked || this.ButtonPositionBackRadio.Checked || this.ButtonStyleFlatRadio.Checked || this.ButtonPositionTopRadio.Checked)
        {
            this.ResetButton.Enabled = true;
        }
        else
        {
            this.ResetButton.Enabled = false;
        }
    }

    /// <summary>
    /// Returns a new bitmap the size of PreviewImageBox. The caller owns it and must dispose it.
    /// </summary>
    private System.Drawing.Image CreateErrorImage()
    {
        // The Graphics object is disposed explicitly at the end rather than in a using block, so
        // an exception in the drawing steps would skip that Dispose.
        Bitmap image = new Bitmap(this.PreviewImageBox.Width, this.PreviewImageBox.Height);
        Graphics g = Graphics.FromImage(image);
        // The 2-pixel inset keeps the right and bottom border lines inside the bitmap. For a
        // 166-pixel-wide box the rectangle is 164 wide, so its right edge is drawn at x = 164,
        // still within the bitmap.
        Rectangle rectangle = new Rectangle(0, 0, this.PreviewImageBox.Width - 2, this.PreviewImageBox.Height - 2);
        // Only the pen is created here and disposed. Brushes.Red is a shared system brush used
        // just for its colour.
        using (Pen pen = new Pen(Brushes.Red, 1f))
        {
            // The background is filled first, then the diagonal cross and the border are drawn
            // over it in red.
            g.FillRectangle(Brushes.White, rectangle);
            g.DrawLine(pen, new Point(rectangle.X, rectangle.Y), new Point(rectangle.Right, rectangle.Bottom));
            g.DrawLine(pen, new Point(rectangle.Left, rectangle.Bottom), new Point(rectangle.Right, rectangle.Top));
            g.DrawRectangle(pen, rectangle);
        }
        Font font = this.Font;
        string s = Convert.ToString(Resources.GetString("BarCodeCellType_ValueErrorMsg"));
        SizeF textSize = g.MeasureString(s, font);
        // Centres the text inside the rectangle: each offset is rounded to an int and then halved
        // with integer division. For a 164x101 rectangle and 80x14 text, x = (164 - 80) / 2 = 42
        // and y = (101 - 14) / 2 = 43. Text wider than the rectangle gets a negative offset and is
        // clipped.
        RectangleF layoutRectangle = new RectangleF((float)(rectangle.X + (Convert.ToInt32((float)(rectangle.Width - textSize.Width)) / 2)), (float)(rectangle.Y + (Convert.ToInt32((float)(rectangle.Height - textSize.Height)) / 2)), textSize.Width, textSize.Height);
        using (Brush brush = new SolidBrush(Color.Black))
        {
            g.DrawString(s, font, brush, layoutRectangle);
        }
        // The bitmap is returned after the Graphics object is released.
        g.Dispose();
        return image;
    }

    /// <summary>
    /// Replaces the preview image. When valid is false, or rendering throws, the box is left empty
    /// rather than showing an error image.
    /// </summary>
    private void UpdatePreview(bool valid, FarPoint.Win.Spread.CellType.BarCodeCellType cellType)
    {
        // The old image is disposed before it is dropped, so repeated previews do not pile up
        // undisposed images.
        if (this.PreviewImageBox.Image != null)
        {
            this.PreviewImageBox.Image.Dispose();
            this.PreviewImageBox.Image = null;
        }
        // Resets the box to 166 by 103 pixels before the new image is assigned.
        this.PreviewImageBox.Size = new Size(0xa6, 0x67);
        if (valid)
        {
            try
            {
                // Renders the current PreviewTextBox text with the prepared cell type. Any
                // exception from rendering is caught below and leaves the box empty.
                this.PreviewImageBox.Image = cellType.CreateMetafile(this.PreviewTextBox.Text);
            }
            catch
            {
                this.PreviewImageBox.Image = null;
            }
        }
        else
        {
            this.PreviewImageBox.Image = null;
        }
    }

    private void GetBarCodeTypeName()
    {
        string str = string.Empty;
        if (this.ButtonStyleSunkenRadio.Checked)
        {
            str = "Code128";
        }
        else if (this.ButtonAlignBottomRadio.Checked)
        {
            str = "Code39";
        }
        else if (this.ButtonAlignTopRadio.Checked)
        {
            str = "Code49";
        }
        else if (this.ButtonPositionBottomRadio.Checked)
        {
            str = "Code93";
        }
        else if (this.ButtonAlignRightRadio.Checked)
        {
            str = "EAN128";
        }
        else if (this.ButtonAlignCenterRadio.Checked)
        {
            str = "ITF";
        }
        else if (this.ButtonPositionFrontRadio.Checked)
        {
            str = "JAN13";
        }
        else if (this.ButtonSizeLargeRadio.Checked)
        {
            str = "JAN8";
        }
        else if (this.ButtonAlignLeftRadio.Checked)
        {
            str = "JapanesePostal";
        }
        else if (this.ButtonStyleRaisedRadio.Checked)
        {
            str = "NW7";
        }
        else if (this.ButtonPositionBackRadio.Checked)
        {
            str = "PDF417";
        }
        else if (this.ButtonAlignMiddleRadio.Checked)
        {
            str = "PostNet";
        }
        else if (this.ButtonStyleFlatRadio.Checked)
        {
            str = "QRCode";
        }
        else if (this.ButtonPositionTopRadio.Checked)
        {
            str = "UPC";
        }
    }

    private FarPoint.Win.Spread.CellType.BarCode.BarCodeType CreateBarCodeTypeByName()
    {
        string str = "";
        if (str.Equals("Code128"))
        {
            return new FarPoint.Win.Spread.CellType.BarCode.Code128();
        }
        if (str.Equals("Code39"))
        {
            return new FarPoint.Win.Spread.CellType.BarCode.Code39();
        }
        if (str.Equals("Code49"))
        {
            return new FarPoint.Win.Spread.CellType.BarCode.Code49();
        }
        if (str.Equals("Code93"))
        {
            return new FarPoint.Win.Spread.CellType.BarCode.Code93();
        }
        if (str.Equals("EAN128"))
        {
            return new FarPoint.Win.Spread.CellType.BarCode.EAN128();
        }
        if (str.Equals("ITF"))
        {
            return new FarPoint.Win.Spread.CellType.BarCode.ITF();
        }
        if (str.Equals("JAN13"))
        {
            return new FarPoint.Win.Spread.CellType.BarCode.JAN13();
        }
        if (str.Equals("JAN8"))
        {
            return new FarPoint.Win.Spread.CellType.BarCode.JAN8();
        }
        if (str.Equals("JapanesePostal"))
        {
            return new FarPoint.Win.Spread.CellType.BarCode.JapanesePostal();
        }
        if (str.Equals("NW7"))
        {
            return new FarPoint.Win.Spread.CellType.BarCode.NW7();
        }
        if (str.Equals("PDF417"))
        {
            return new FarPoint.Win.Spread.CellType.BarCode.PDF417();
        }
        if (str.Equals("PostNet"))
        {
            return new FarPoint.Win.Spread.CellType.BarCode.PostNet();
        }
        if (str.Equals("QRCode"))
        {
            return new FarPoint.Win.Spread.CellType.BarCode.QRCode();
        }
        return new FarPoint.Win.Spread.CellType.BarCode.UPC();
    }

    /// <summary>
    /// Rebuilds the preview from the current control state. It returns true only when the
    /// fixed-length rules pass and IsBarCodeValid accepts the text for the assembled cell type. It
    /// draws a new preview or clears it in every case.
    /// </summary>
    private bool TryApplySettings()
    {
        // UpdateMaxLength runs before any control value is read for the new cell type.
        UpdateMaxLength();
        // A fresh cell type is built on every call, so nothing from an earlier preview carries
        // over.
        FarPoint.Win.Spread.CellType.BarCodeCellType cellType = new FarPoint.Win.Spread.CellType.BarCodeCellType();
        // flag records whether the fixed length fits the chosen symbology. It is set to false
        // further down when the length rules fail.
        bool flag = true;
        // Same button-to-symbology mapping as OnBarCodeTypeChanged. If no button is checked, Type
        // keeps whatever the new BarCodeCellType starts with.
        if (this.ButtonStyleSunkenRadio.Checked)
        {
            cellType.Type = new FarPoint.Win.Spread.CellType.BarCode.Code128();
        }
        else if (this.ButtonAlignBottomRadio.Checked)
        {
            cellType.Type = new FarPoint.Win.Spread.CellType.BarCode.Code39();
        }
        else if (this.ButtonAlignTopRadio.Checked)
        {
            cellType.Type = new FarPoint.Win.Spread.CellType.BarCode.Code49();
        }
        else if (this.ButtonPositionBottomRadio.Checked)
        {
            cellType.Type = new FarPoint.Win.Spread.CellType.BarCode.Code93();
        }
        else if (this.ButtonAlignRightRadio.Checked)
        {
            cellType.Type = new FarPoint.Win.Spread.CellType.BarCode.EAN128();
        }
        else if (this.ButtonAlignCenterRadio.Checked)
        {
            cellType.Type = new FarPoint.Win.Spread.CellType.BarCode.ITF();
        }
        else if (this.ButtonPositionFrontRadio.Checked)
        {
            cellType.Type = new FarPoint.Win.Spread.CellType.BarCode.JAN13();
        }
        else if (this.ButtonSizeLargeRadio.Checked)
        {
            cellType.Type = new FarPoint.Win.Spread.CellType.BarCode.JAN8();
        }
        else if (this.ButtonAlignLeftRadio.Checked)
        {
            cellType.Type = new FarPoint.Win.Spread.CellType.BarCode.JapanesePostal();
        }
        else if (this.ButtonStyleRaisedRadio.Checked)
        {
            cellType.Type = new FarPoint.Win.Spread.CellType.BarCode.NW7();
        }
        else if (this.ButtonPositionBackRadio.Checked)
        {
            cellType.Type = new FarPoint.Win.Spread.CellType.BarCode.PDF417();
        }
        else if (this.ButtonAlignMiddleRadio.Checked)
        {
            cellType.Type = new FarPoint.Win.Spread.CellType.BarCode.PostNet();
        }
        else if (this.ButtonStyleFlatRadio.Checked)
        {
            cellType.Type = new FarPoint.Win.Spread.CellType.BarCode.QRCode();
        }
        else if (this.ButtonPositionTopRadio.Checked)
        {
            cellType.Type = new FarPoint.Win.Spread.CellType.BarCode.UPC();
        }
        // For PostNet only 5, 10 or 12 are copied into FixedLength, and any other value leaves the
        // default in place. Every other type takes the up-down value as is, including -1.
        if (cellType.Type is FarPoint.Win.Spread.CellType.BarCode.PostNet)
        {
            if ((this.PreviewValueUpDown.Value == 5M) || (this.PreviewValueUpDown.Value == 10M) || (this.PreviewValueUpDown.Value == 12M))
            {
                cellType.FixedLength = (int)this.PreviewValueUpDown.Value;
            }
        }
        else
        {
            cellType.FixedLength = (int)this.PreviewValueUpDown.Value;
        }
        // If no rotation radio is checked, Rotation keeps its default.
        if (this.DecimalFloatingRadio.Checked)
        {
            cellType.Rotation = FarPoint.Win.Spread.CellType.BarCode.Rotation.Rotation0;
        }
        else if (this.DecimalFixedRadio.Checked)
        {
            cellType.Rotation = FarPoint.Win.Spread.CellType.BarCode.Rotation.Rotation180;
        }
        else if (this.DecimalNoneRadio.Checked)
        {
            cellType.Rotation = FarPoint.Win.Spread.CellType.BarCode.Rotation.Rotation270;
        }
        else if (this.DecimalScientificRadio.Checked)
        {
            cellType.Rotation = FarPoint.Win.Spread.CellType.BarCode.Rotation.Rotation90;
        }
        // The cast requires ColorComboBox.SelectedValue to hold a boxed Unit value. With no
        // selection, unboxing null throws.
        cellType.AdjustSize = this.ColorEnabledCheckBox.Checked;
        cellType.Unit = (FarPoint.Win.Spread.CellType.BarCode.Unit)this.ColorComboBox.SelectedValue;
        // Heights are passed as text in millimetres, so a BarHeight of 10 becomes "10mm".
        cellType.BarSize.Height = Convert.ToString(BarHeight) + "mm";
        // Width grows with the preview text: 42.75 mm covers up to five characters, plus 5 mm for
        // each extra one. An 8-character text gives 42.75 + 3 * 5 = 57.75, so the width is
        // "57.75mm".
        if (this.PreviewTextBox.Text.Length > "12345".Length)
        {
            cellType.BarSize.Width = Convert.ToString((double)(42.75 + ((Convert.ToInt32(this.PreviewTextBox.Text.Length - "12345".Length) * 5)))) + "mm";
        }
        else
        {
            cellType.BarSize.Width = Convert.ToString((double)42.75) + "mm";
        }
        // Left and right padding are forced to zero, so the width computed above is all bar area.
        cellType.BarCodePadding.Left = Convert.ToString(0);
        cellType.BarCodePadding.Right = Convert.ToString(0);
        // The caption is switched on by FontWordWrapCheckBox, and its text comes from
        // FontSampleTextBox.
        cellType.Message = this.FontWordWrapCheckBox.Checked;
        cellType.MessageValue = this.FontSampleTextBox.Text;
        // If none of the five radios is checked, MessagePosition keeps its default.
        if (this.FontItalicRadio.Checked)
        {
            cellType.MessagePosition = FarPoint.Win.Spread.CellType.BarCode.MessagePosition.Center;
        }
        else if (this.FontStrikeRadio.Checked)
        {
            cellType.MessagePosition = FarPoint.Win.Spread.CellType.BarCode.MessagePosition.Default;
        }
        else if (this.FontRegularRadio.Checked)
        {
            cellType.MessagePosition = FarPoint.Win.Spread.CellType.BarCode.MessagePosition.Even;
        }
        else if (this.FontUnderlineRadio.Checked)
        {
            cellType.MessagePosition = FarPoint.Win.Spread.CellType.BarCode.MessagePosition.Left;
        }
        else if (this.FontBoldRadio.Checked)
        {
            cellType.MessagePosition = FarPoint.Win.Spread.CellType.BarCode.MessagePosition.Right;
        }
        // The symbology-specific options are read only when the StartDateRange dialog object
        // exists. If it does not, the extra properties below stay at the defaults of each new
        // type.
        if (this.StartDateRange != null)
        {
            // When StartDateRange was not accepted and EndDateRange exists, CopySettings runs on
            // the two before anything is read. The values used below are the ones present after
            // that call.
            if (!this.StartDateRange.DialogAccepted && (this.EndDateRange != null))
            {
                CopySettings(this.StartDateRange, this.EndDateRange);
            }
            // Exactly one branch applies, chosen by the concrete type set above. Types without a
            // branch, such as Code128, get no extra options.
            if (cellType.Type is FarPoint.Win.Spread.CellType.BarCode.Code39)
            {
                (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.Code39).FullAscii = this.StartDateRange.fullAsciiCheckBox.Checked;
            }
            else if (cellType.Type is FarPoint.Win.Spread.CellType.BarCode.Code49)
            {
                (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.Code49).Grouping = this.StartDateRange.groupingCheckBox.Checked;
                (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.Code49).GroupNo = (int)this.StartDateRange.groupNoUpDown.Value;
            }
            else if (cellType.Type is FarPoint.Win.Spread.CellType.BarCode.ITF)
            {
                (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.ITF).BearerBar = this.StartDateRange.bearerBarCheckBox.Checked;
            }
            else if (cellType.Type is FarPoint.Win.Spread.CellType.BarCode.PDF417)
            {
                // Row is copied only when it lies from 3 to 90 inclusive. For example, 2 or 91
                // leave the PDF417 default unchanged.
                if ((this.StartDateRange.rowUpDown.Value != -1M) && ((this.StartDateRange.rowUpDown.Value >= 3M) && (this.StartDateRange.rowUpDown.Value <= 90M)))
                {
                    (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.PDF417).Row = (int)this.StartDateRange.rowUpDown.Value;
                }
                // Column is copied only from 1 to 30 inclusive. Out-of-range values keep the
                // default, while ErrorLevel below is copied without any range check.
                if ((this.StartDateRange.columnUpDown.Value >= 1M) && (this.StartDateRange.columnUpDown.Value <= 30M))
                {
                    (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.PDF417).Column = (int)this.StartDateRange.columnUpDown.Value;
                }
                (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.PDF417).ErrorLevel = (int)this.StartDateRange.errorLevelUpDown.Value;
                // Anything other than the Normal radio yields Simple, so this choice always ends
                // up set.
                if (this.StartDateRange.pdfNormalRadio.Checked)
                {
                    (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.PDF417).Type = FarPoint.Win.Spread.CellType.BarCode.PDF417.PDF417Type.Normal;
                }
                else
                {
                    (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.PDF417).Type = FarPoint.Win.Spread.CellType.BarCode.PDF417.PDF417Type.Simple;
                }
            }
            else if (cellType.Type is FarPoint.Win.Spread.CellType.BarCode.QRCode)
            {
                (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.QRCode).Version = (int)this.StartDateRange.versionUpDown.Value;
                (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.QRCode).Connection = this.StartDateRange.connectionCheckBox.Checked;
                (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.QRCode).ConnectionNumber = (int)this.StartDateRange.connectionNoUpDown.Value;
                // If neither model radio is checked, Model keeps its default.
                if (this.StartDateRange.model1Radio.Checked)
                {
                    (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.QRCode).Model = FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeModel.Model1;
                }
                else if (this.StartDateRange.model2Radio.Checked)
                {
                    (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.QRCode).Model = FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeModel.Model2;
                }
                // Four radios map to the H, L, M and Q levels. If none is checked, the default
                // level stays.
                if (this.StartDateRange.errorHighRadio.Checked)
                {
                    (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.QRCode).ErrorLevel = FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeErrorLevel.H;
                }
                else if (this.StartDateRange.errorLowRadio.Checked)
                {
                    (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.QRCode).ErrorLevel = FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeErrorLevel.L;
                }
                else if (this.StartDateRange.errorMediumRadio.Checked)
                {
                    (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.QRCode).ErrorLevel = FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeErrorLevel.M;
                }
                else if (this.StartDateRange.errorQualityRadio.Checked)
                {
                    (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.QRCode).ErrorLevel = FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeErrorLevel.Q;
                }
                // Auto or one of the eight fixed mask patterns. If no radio is checked, Mask keeps
                // its default.
                if (this.StartDateRange.maskAutoRadio.Checked)
                {
                    (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.QRCode).Mask = FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeMask.Auto;
                }
                else if (this.StartDateRange.mask000Radio.Checked)
                {
                    (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.QRCode).Mask = FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeMask.Mask000;
                }
                else if (this.StartDateRange.mask001Radio.Checked)
                {
                    (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.QRCode).Mask = FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeMask.Mask001;
                }
                else if (this.StartDateRange.mask010Radio.Checked)
                {
                    (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.QRCode).Mask = FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeMask.Mask010;
                }
                else if (this.StartDateRange.mask011Radio.Checked)
                {
                    (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.QRCode).Mask = FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeMask.Mask011;
                }
                else if (this.StartDateRange.mask100Radio.Checked)
                {
                    (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.QRCode).Mask = FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeMask.Mask100;
                }
                else if (this.StartDateRange.mask101Radio.Checked)
                {
                    (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.QRCode).Mask = FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeMask.Mask101;
                }
                else if (this.StartDateRange.mask110Radio.Checked)
                {
                    (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.QRCode).Mask = FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeMask.Mask110;
                }
                else if (this.StartDateRange.mask111Radio.Checked)
                {
                    (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.QRCode).Mask = FarPoint.Win.Spread.CellType.BarCode.QRCode.QRCodeMask.Mask111;
                }
            }
            else if (cellType.Type is FarPoint.Win.Spread.CellType.BarCode.UPC)
            {
                // If none of the four UPC radios is checked, the UPC Type keeps its default.
                if (this.StartDateRange.upcARadio.Checked)
                {
                    (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.UPC).Type = FarPoint.Win.Spread.CellType.BarCode.UPC.UPCType.UPC_A;
                }
                else if (this.StartDateRange.upcAdd2Radio.Checked)
                {
                    (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.UPC).Type = FarPoint.Win.Spread.CellType.BarCode.UPC.UPCType.UPC_Add2;
                }
                else if (this.StartDateRange.upcAdd5Radio.Checked)
                {
                    (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.UPC).Type = FarPoint.Win.Spread.CellType.BarCode.UPC.UPCType.UPC_Add5;
                }
                else if (this.StartDateRange.upcERadio.Checked)
                {
                    (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.UPC).Type = FarPoint.Win.Spread.CellType.BarCode.UPC.UPCType.UPC_E;
                }
                // Text that is not a whole number in Int32 range makes Convert.ToInt32 throw. The
                // exception is swallowed, so AddValue keeps its default and the preview still
                // proceeds.
                try
                {
                    (cellType.Type as FarPoint.Win.Spread.CellType.BarCode.UPC).AddValue = Convert.ToInt32(this.StartDateRange.addValueTextBox.Text);
                }
                catch (Exception)
                {
                }
            }
        }
        // Length rule for the Code39 and ITF buttons: a fixed length other than -1 must be at
        // least the text length. With the text "12345678", a fixed length of 6 fails and 10
        // passes. For the PostNet button, only 5, 10 or 12 pass.
        if (this.ButtonAlignBottomRadio.Checked || this.ButtonAlignCenterRadio.Checked)
        {
            if ((this.PreviewValueUpDown.Value != -1M) && (this.PreviewValueUpDown.Value < this.PreviewTextBox.Text.Length))
            {
                flag = false;
            }
        }
        else if (this.ButtonAlignMiddleRadio.Checked && (((this.PreviewValueUpDown.Value != 5M) && (this.PreviewValueUpDown.Value != 10M)) && (this.PreviewValueUpDown.Value != 12M)))
        {
            flag = false;
        }
        // DisplayCheckDigit is set after the length checks but before validation, so
        // IsBarCodeValid sees it.
        cellType.DisplayCheckDigit = this.PreviewEnabledCheckBox.Checked;
        if (flag)
        {
            // This line is reached only when the length rules passed, so for PostNet the value is
            // already 5, 10 or 12. The earlier conditional assignment and this one then agree.
            cellType.FixedLength = (int)this.PreviewValueUpDown.Value;
            // The text and the fully configured cell type go to IsBarCodeValid, and its answer
            // decides both the preview and the return value.
            if (this.IsBarCodeValid(Convert.ToString(this.PreviewTextBox.Text), cellType))
            {
                this.UpdatePreview(true, cellType);
                return true;
            }
            this.UpdatePreview(false, cellType);
            return false;
        }
        // A failed length rule skips IsBarCodeValid entirely, clears the preview and returns
        // false.
        this.UpdatePreview(false, cellType);
        return false;
    }
	#endregion
}
