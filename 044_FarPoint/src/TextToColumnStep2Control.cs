/*
 * Builds the delimiter step of a text-to-columns wizard with a live preview. The constructor
 * copies the caller's settings into the checkboxes, the other-delimiter box and the qualifier
 * combo, fills the preview, and only then attaches handlers. After that, each change calls
 * ApplyData, which writes the raw lines into column 1 of a preview sheet and splits them with the
 * worksheet's own text-to-columns routine. The public properties read the current choices back
 * from the controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Linq;
using GrapeCity.Spreadsheet;
using FarPoint.Win.DPISupporting;

using Tuple = System.Tuple;
using CheckBox = System.Windows.Forms.CheckBox;
using System.Drawing;

internal class TextToColumnStep2Control : UserControl
{
    /// <summary>
    /// Raw source lines, one per preview row; they are rewritten into the sheet on every ApplyData.
    /// </summary>
    string[] _previewRows;

    /// <summary>
    /// Number of columns produced by the previous split, used to clear that output before the next
    /// split.
    /// </summary>
    private int _columnCount;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label lblTitle;
    private System.Windows.Forms.GroupBox grbDelimiter;
    private System.Windows.Forms.CheckBox ckbOther;
    private System.Windows.Forms.CheckBox ckbSpace;
    private System.Windows.Forms.CheckBox ckbComma;
    private System.Windows.Forms.CheckBox ckbSemicolon;
    private System.Windows.Forms.CheckBox ckbTab;
    private System.Windows.Forms.CheckBox ckbTreat;
    private System.Windows.Forms.Label lblTextQualifier;
    private System.Windows.Forms.ComboBox cbbTextQualifier;
    private System.Windows.Forms.GroupBox grbDataPreview;

    private BorderlessTextBox txtOther;

    internal LockedSpread previewSpread;
    internal TextToColumnStep2Control(string[] previewRows, bool isTabDelimiter, bool isSemicolonDelimiter, bool isCommaDelimiter, bool isSpaceDelimiter, bool isOtherDelimiter, bool isTreatConsecutiveDelimiterAsOne, char otherDelimiter, TextQualifier textQualifier)
    {
        InitializeComponent();
        FarPoint.MultilingualResourcesManager resource = new FarPoint.MultilingualResourcesManager(typeof(TextToColumnStep2Control));
        // The item order sets the index mapping below: 0 is double quote, 1 is single quote, 2 is
        // none.
        cbbTextQualifier.Items.AddRange(new object[] {
        "\"",
        "'",
        "{" + resource.GetString("TextToColumnStep2.QualifierNone") + "}"});
        ckbTab.Checked = isTabDelimiter;
        ckbSemicolon.Checked = isSemicolonDelimiter;
        ckbComma.Checked = isCommaDelimiter;
        ckbSpace.Checked = isSpaceDelimiter;
        ckbOther.Checked = isOtherDelimiter;
        ckbTreat.Checked = isTreatConsecutiveDelimiterAsOne;
        txtOther.Text = otherDelimiter.ToString();
        int index = 0;
        // DoubleQuote and any other value not listed keep index 0.
        switch (textQualifier)
        {
            case TextQualifier.None:
                index = 2;
                break;
            case TextQualifier.SingleQuote:
                index = 1;
                break;
        }

        cbbTextQualifier.SelectedIndex = index;

        // The preview must be configured and _previewRows stored before ApplyData reads them.
        TextToColumnsPanel.ConfigurePreview(previewSpread, previewRows.Length, 1, false);
        _previewRows = previewRows;
        InitializeResource();
        // Run after InitializeResource because the localized label text changes the label's width.
        cbbTextQualifier.Left = lblTextQualifier.Right + 5;

        ApplyData();

        // Attached last so the Checked and SelectedIndex assignments above do not each trigger
        // ApplyData.
        this.AttachEvents();
    }

    private void AttachEvents()
    {
        txtOther.TextChanged += TxtOther_TextChanged;
        txtOther.KeyDown += TxtOther_KeyDown;
        ckbOther.CheckedChanged += ckbOther_CheckedChanged;
        ckbSpace.CheckedChanged += ckbSpace_CheckedChanged;
        ckbComma.CheckedChanged += ckbComma_CheckedChanged;
        ckbSemicolon.CheckedChanged += ckbSemicolon_CheckedChanged;
        ckbTab.CheckedChanged += ckbTab_CheckedChanged;
        ckbTreat.CheckedChanged += ckbTreat_CheckedChanged;
        cbbTextQualifier.SelectedIndexChanged += CbbTextQualifier_SelectedIndexChanged;
    }

    private void InitializeResource()
    {
        FarPoint.MultilingualResourcesManager resource = new FarPoint.MultilingualResourcesManager(typeof(TextToColumnStep2Control));
        grbDelimiter.Text = resource.GetString("TextToColumnStep2.GroupDelimiterTitle");
        ckbTab.Text = resource.GetString("TextToColumnStep2.CheckboxTab");
        ckbSemicolon.Text = resource.GetString("TextToColumnStep2.CheckboxSemicolon");
        ckbComma.Text = resource.GetString("TextToColumnStep2.CheckboxComma");
        ckbSpace.Text = resource.GetString("TextToColumnStep2.CheckboxSpace");
        ckbOther.Text = resource.GetString("TextToColumnStep2.CheckboxOther");
        ckbTreat.Text = resource.GetString("TextToColumnStep2.CheckboxTreat");
        lblTextQualifier.Text = resource.GetString("TextToColumnStep2.TextQualifier");
        grbDataPreview.Text = resource.GetString("TextToColumnStep2.GroupDataPreviewTitle");
        lblTitle.Text = resource.GetString("TextToColumnStep2.Title");
    }

    void CbbTextQualifier_SelectedIndexChanged(object sender, EventArgs e)
    {
        ApplyData();
    }

    void TxtOther_KeyDown(object sender, KeyEventArgs e)
    {
        BorderlessTextBox tb = txtOther;
        // Setting Text from code skips MaxLength, which is how the two-character
        // Environment.NewLine fits; OtherDelimiter turns that string into '\n'. When text exists
        // and nothing is selected, Ctrl+J does nothing.
        if (e.KeyCode == Keys.J && e.Modifiers == Keys.Control)
        {
            // Enter line feed character (similar to normal textbox behavior)
            if (tb.Text.Length == 0 || tb.SelectionLength != 0)
            {
                // If there is nothing in the textbox or there is a selection,
                // enter the line feed
                string val = Environment.NewLine;
                tb.Text = val;
                tb.Select(val.Length, 0);
            }
        }
    }

    void TxtOther_TextChanged(object sender, EventArgs e)
    {
        // Checking the box raises its CheckedChanged, which already runs ApplyData, so returning
        // here avoids a second refresh.
        if (!ckbOther.Checked)
        {
            ckbOther.Checked = true;
            return;
        }

        ApplyData();
    }

    private void ApplyData()
    {
        // Column 0 is left unused; the source text is in column 1 and the split output starts
        // there and spreads right.
        Worksheet worksheet = previewSpread.ActiveSheet.Worksheet;
        int i;
        int rowCount = _previewRows.Length;
        for (i = 0; i < rowCount; i++)
        {
            worksheet.SetValue(i, 1, _previewRows[i]);
        }

        // Clears what the previous split wrote to the right of column 1; column 1 itself was just
        // overwritten above. For example, after a 3-column split, columns 2 and 3 are cleared.
        if (this._columnCount > 1)
            worksheet.Clear(0, 2, rowCount, this._columnCount - 1, ManipulationOptions.Data);
        char delimiter = OtherDelimiter;
        var columnCount = worksheet.GetTextToColumnsCount(0, 1, rowCount, 1, TextParsingType.Delimited, null, ckbTreat.Checked, ckbTab.Checked, ckbSemicolon.Checked, ckbComma.Checked, ckbSpace.Checked, ckbOther.Checked, delimiter, TextQualifier);
        // One extra column for the unused column 0: "a,b,c" split on comma gives 3, so the sheet
        // gets 4 columns.
        int spreadColumnCount = columnCount + 1;
        worksheet.ColumnCount = spreadColumnCount;
        // Every output column is parsed as General.
        Tuple<int, ColumnDataType>[] columnDataTypes = new Tuple<int, ColumnDataType>[columnCount];
        for (i = 0; i < columnCount; i++)
        {
            columnDataTypes[i] = new Tuple<int, ColumnDataType>(i, ColumnDataType.General);
        }
        // Splits only when at least one output column was counted.
        if (spreadColumnCount > 1)
            worksheet.Cells[0, 1, rowCount - 1, 1].TextToColumns(0, 1, TextParsingType.Delimited, TextQualifier, ckbTreat.Checked,
                    ckbTab.Checked, ckbSemicolon.Checked, ckbComma.Checked, ckbSpace.Checked, ckbOther.Checked, delimiter, columnDataTypes, '.', ',', false);
        this._columnCount = columnCount;
        // Removes the right edge border from the last column before ApplyColumnBorders draws the
        // shared borders.
        worksheet.Columns[spreadColumnCount - 1].Borders[BordersIndex.EdgeRight].LineStyle = BorderLineStyle.None;
        TextToColumnsPanel.ApplyColumnBorders(worksheet);
        if (spreadColumnCount > 1)
            worksheet.Columns[1, spreadColumnCount - 1].AutoFit(true, true);
        worksheet.Rows.AutoFit(true, true);
    }

    private void grbData_SizeChanged(object sender, EventArgs e)
    {
        // Hooked to tlpMain.SizeChanged; row 3 of the table holds the preview group, and the
        // method returns early before the table has rows.
        int[] sizes = this.tlpMain.GetRowHeights();
        if (sizes.Length == 0)
        {
            return;
        }
        int dataPreviewHeight = sizes[3];
        grbDataPreview.Width = this.tlpMain.ClientSize.Width - this.tlpMain.Margin.Vertical;
        grbDataPreview.Height = dataPreviewHeight - this.tlpMain.Margin.Horizontal;
        // The spread is inset 20 px in width and 40 px in height, scaled for DPI; at a 1.5 scale
        // factor the insets are 30 and 60 px.
        previewSpread.Width = grbDataPreview.ClientSize.Width - (int)(20 * DPIUtils.ScaleFactor);
        previewSpread.Height = grbDataPreview.ClientSize.Height - (int)(40 * DPIUtils.ScaleFactor);
    }
    private void txtOther_Enter(object sender, EventArgs e)
    {
        cbbTextQualifier.SelectedIndex = 0;
    }

    private void ckbTab_CheckedChanged(object sender, EventArgs e)
    {
        ApplyData();
    }

    private void ckbSemicolon_CheckedChanged(object sender, EventArgs e)
    {
        ApplyData();
    }

    private void ckbSpace_CheckedChanged(object sender, EventArgs e)
    {
        ApplyData();
    }

    private void ckbComma_CheckedChanged(object sender, EventArgs e)
    {
        ApplyData();
    }

    private void ckbOther_CheckedChanged(object sender, EventArgs e)
    {
        ApplyData();
    }

    private void ckbTreat_CheckedChanged(object sender, EventArgs e)
    {
        ApplyData();
    }

    public bool IsTabDelimited
    {
        get
        {
            return ckbTab.Checked;
        }
    }

    public bool IsSemicolonDelimited
    {
        get
        {
            return ckbSemicolon.Checked;
        }
    }

    public bool IsCommaDelimited
    {
        get
        {
            return ckbComma.Checked;
        }
    }

    public bool IsSpaceDelimited
    {
        get
        {
            return ckbSpace.Checked;
        }
    }

    public bool IsOtherDelimited
    {
        get
        {
            return ckbOther.Checked;
        }
    }

    /// <summary>
    /// Only the first character counts, except that the newline string from Ctrl+J becomes '\n'; an
    /// empty box yields '\0'.
    /// </summary>
    public char OtherDelimiter {
        get {
            if (!String.IsNullOrEmpty(txtOther.Text))
            {
                return (txtOther.Text == Environment.NewLine) ? '\n' : txtOther.Text[0];
            }
            return '\0';
        }
    }

    public bool TreatConsecutiveDelimiters
    {
        get
        {
            return ckbTreat.Checked;
        }
    }

    /// <summary>
    /// The localized none entry, or no selection at all, maps to TextQualifier.None.
    /// </summary>
    public TextQualifier TextQualifier
    {
        get
        {
            object selectedItem = cbbTextQualifier.SelectedItem;
            if (selectedItem is string)
            {
                switch ((string)selectedItem)
                {
                    case "'":
                        return TextQualifier.SingleQuote;
                    case "\"":
                        return TextQualifier.DoubleQuote;
                }
            }

            return TextQualifier.None;
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Component Designer generated code

    private void InitializeComponent()
    {
        this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
        this.tlpRight = new System.Windows.Forms.TableLayoutPanel();
        this.tlpLeft = new System.Windows.Forms.TableLayoutPanel();
        this.lblTitle = new System.Windows.Forms.Label();
        this.grbDelimiter = new System.Windows.Forms.GroupBox();
        this.txtOther = new BorderlessTextBox();
        this.ckbOther = new System.Windows.Forms.CheckBox();
        this.ckbSpace = new System.Windows.Forms.CheckBox();
        this.ckbComma = new System.Windows.Forms.CheckBox();
        this.ckbSemicolon = new System.Windows.Forms.CheckBox();
        this.ckbTab = new System.Windows.Forms.CheckBox();
        this.ckbTreat = new System.Windows.Forms.CheckBox();
        this.lblTextQualifier = new System.Windows.Forms.Label();
        this.cbbTextQualifier = new System.Windows.Forms.ComboBox();
        this.grbDataPreview = new System.Windows.Forms.GroupBox();
        this.previewSpread = new LockedSpread(null, false);
        this.tlpMain.SuspendLayout();
        this.tlpRight.SuspendLayout();
        this.tlpLeft.SuspendLayout();
        this.grbDelimiter.SuspendLayout();
        this.grbDataPreview.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.previewSpread)).BeginInit();
        this.SuspendLayout();
        // 
        // lblTitle
        // 
        this.lblTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.lblTitle.Name = "lblTitle";
        this.lblTitle.MaximumSize = new System.Drawing.Size(500, 0);
        this.lblTitle.AutoSize = true;
        this.lblTitle.TabIndex = 0;
        this.lblTitle.Text = "This screen lets you set the delimiters your data contains.  You can see how your " +
            "text is affected in the preview below.";
        // 
        // grbDelimiter
        // 
        this.grbDelimiter.Controls.Add(this.tlpLeft);
        this.grbDelimiter.Name = "grbDelimiter";
        this.grbDelimiter.AutoSize = true;
        this.grbDelimiter.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.grbDelimiter.TabIndex = 0;
        this.grbDelimiter.TabStop = false;
        this.grbDelimiter.Text = "Delimiters";
        // 
        // tlpLeft
        // 
        this.tlpLeft.AutoSize = true;
        this.tlpLeft.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tlpLeft.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tlpLeft.ColumnCount = 2;
        this.tlpLeft.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tlpLeft.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tlpLeft.Controls.Add(this.ckbTab, 0, 0);
        this.tlpLeft.Controls.Add(this.ckbSemicolon, 0, 1);
        this.tlpLeft.Controls.Add(this.ckbComma, 0, 2);
        this.tlpLeft.Controls.Add(this.ckbSpace, 0, 3);
        this.tlpLeft.Controls.Add(this.ckbOther, 0, 4);
        this.tlpLeft.Controls.Add(this.txtOther, 1, 4);
        this.tlpLeft.SetColumnSpan(this.ckbTab, 2);
        this.tlpLeft.SetColumnSpan(this.ckbComma, 2);
        this.tlpLeft.SetColumnSpan(this.ckbSemicolon, 2);
        this.tlpLeft.SetColumnSpan(this.ckbSpace, 2);
        this.tlpLeft.RowCount = 5;
        this.tlpLeft.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tlpLeft.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tlpLeft.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tlpLeft.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tlpLeft.RowStyles.Add(new System.Windows.Forms.RowStyle());
        // 
        // txtOther
        // 
        this.txtOther.Dock = System.Windows.Forms.DockStyle.Fill;
        this.txtOther.Margin = new System.Windows.Forms.Padding(3, 1, 3, 3);
        this.txtOther.Name = "txtOther";
        this.txtOther.Size = new System.Drawing.Size(30, 20);
        this.txtOther.Multiline = true;
        this.txtOther.MaxLength = 1;
        this.txtOther.TabIndex = 6;
        // 
        // ckbOther
        // 
        this.ckbOther.AutoSize = true;
        this.ckbOther.Margin = new System.Windows.Forms.Padding(3, 1, 3, 3);
        this.ckbOther.Name = "ckbOther";
        this.ckbOther.TabIndex = 5;
        this.ckbOther.Text = "&Other:";
        this.ckbOther.UseVisualStyleBackColor = true;
        // 
        // ckbSpace
        // 
        this.ckbSpace.AutoSize = true;
        this.ckbSpace.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
        this.ckbSpace.Name = "ckbSpace";
        this.ckbSpace.TabIndex = 4;
        this.ckbSpace.Text = "&Space";
        this.ckbSpace.UseVisualStyleBackColor = true;
        // 
        // ckbComma
        // 
        this.ckbComma.AutoSize = true;
        this.ckbComma.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
        this.ckbComma.Name = "ckbComma";
        this.ckbComma.TabIndex = 3;
        this.ckbComma.Text = "&Comma";
        this.ckbComma.UseVisualStyleBackColor = true;
        // 
        // ckbSemicolon
        // 
        this.ckbSemicolon.AutoSize = true;
        this.ckbSemicolon.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
        this.ckbSemicolon.Name = "ckbSemicolon";
        this.ckbSemicolon.TabIndex = 2;
        this.ckbSemicolon.Text = "Se&micolon";
        this.ckbSemicolon.UseVisualStyleBackColor = true;
        // 
        // ckbTab
        // 
        this.ckbTab.AutoSize = true;
        this.ckbTab.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
        this.ckbTab.Name = "ckbTab";
        this.ckbTab.TabIndex = 1;
        this.ckbTab.Text = "&Tab";
        this.ckbTab.UseVisualStyleBackColor = true;
        // 
        // tlpRight
        // 
        this.tlpRight.AutoSize = true;
        this.tlpRight.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tlpRight.Anchor = (System.Windows.Forms.AnchorStyles)
                               (((System.Windows.Forms.AnchorStyles.Left)
                               | (System.Windows.Forms.AnchorStyles.Right)));
        this.tlpRight.ColumnCount = 2;
        this.tlpRight.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tlpRight.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tlpRight.Controls.Add(this.ckbTreat, 0, 0);
        this.tlpRight.Controls.Add(this.lblTextQualifier, 0, 1);
        this.tlpRight.Controls.Add(this.cbbTextQualifier, 1, 1);
        this.tlpRight.SetColumnSpan(this.ckbTreat, 2);
        this.tlpRight.RowCount = 2;
        this.tlpRight.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tlpRight.RowStyles.Add(new System.Windows.Forms.RowStyle());
        // 
        // ckbTreat
        // 
        this.ckbTreat.AutoSize = true;
        this.ckbTreat.Name = "ckbTreat";
        this.ckbTreat.TabIndex = 7;
        this.ckbTreat.Text = "T&reat consecutive delimiters as one";
        this.ckbTreat.UseVisualStyleBackColor = true;
        // 
        // lblTextQualifier
        // 
        this.lblTextQualifier.AutoSize = true;
        this.lblTextQualifier.Name = "lblTextQualifier";
        this.lblTextQualifier.Text = "Text &qualifier:";
        this.lblTextQualifier.TabIndex = 8;
        this.lblTextQualifier.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblTextQualifier.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // cbbTextQualifier
        // 
        this.cbbTextQualifier.FormattingEnabled = true;
        this.cbbTextQualifier.Name = "cbbTextQualifier";
        this.cbbTextQualifier.Size = new System.Drawing.Size(121, 21);
        this.cbbTextQualifier.TabIndex = 9;
        // 
        // grbDataPreview
        // 
        this.grbDataPreview.Controls.Add(this.previewSpread);
        this.grbDataPreview.Name = "grbDataPreview";
        this.grbDataPreview.TabIndex = 10;
        this.grbDataPreview.TabStop = false;
        this.grbDataPreview.Text = "Data preview";
        //
        // previewSpread
        //
        this.previewSpread.AccessibleDescription = "";
        this.previewSpread.AutoClipboard = false;
        this.previewSpread.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.previewSpread.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Never;
        this.previewSpread.MoveActiveOnFocus = false;
        this.previewSpread.Name = "previewRalraNo1";
        this.previewSpread.RetainSelectionBlock = false;
        this.previewSpread.SelectionBlockOptions = FarPoint.Win.Spread.SelectionBlockOptions.None;
        this.previewSpread.TabIndex = 10;
        this.previewSpread.TabStop = false;
        this.previewSpread.TabStripPolicy = FarPoint.Win.Spread.TabStripPolicy.Never;
        this.previewSpread.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Never;
        this.previewSpread.IsDirty = false;
        this.previewSpread.SpreadScaleMode = FarPoint.Win.Spread.ScaleMode.ZoomDpiSupport;
        this.previewSpread.Location = new Point(10, 30);
        this.previewSpread.Size = new System.Drawing.Size(100,130);
        this.previewSpread.Margin = new System.Windows.Forms.Padding(9);

        // 
        // tlpMain
        // 
        this.tlpMain.AutoSize = true;
        this.tlpMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tlpMain.ColumnCount = 2;
        this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tlpMain.Controls.Add(this.lblTitle, 0, 0);
        this.tlpMain.Controls.Add(this.grbDelimiter, 0, 1);
        this.tlpMain.Controls.Add(this.tlpRight, 1, 1);
        this.tlpMain.Controls.Add(this.grbDataPreview, 0, 3);
        this.tlpMain.SetColumnSpan(this.lblTitle, 2);
        this.tlpMain.SetColumnSpan(this.grbDataPreview, 2);
        this.tlpMain.RowCount = 4;
        this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
        this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tlpMain.SizeChanged += grbData_SizeChanged;
        // 
        // TextToColumnStep2Control
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.Controls.Add(this.tlpMain);
        this.Name = "TextToColumnStep2Control";
        this.AutoSize = true;
        this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.grbDelimiter.ResumeLayout(false);
        this.grbDelimiter.PerformLayout();
        this.grbDataPreview.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.previewSpread)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
        this.tlpMain.ResumeLayout(false);
        this.tlpLeft.ResumeLayout(false);
        this.tlpRight.ResumeLayout(false);

    }
    #endregion

    private System.Windows.Forms.TableLayoutPanel tlpMain;
    private System.Windows.Forms.TableLayoutPanel tlpRight;
    private System.Windows.Forms.TableLayoutPanel tlpLeft;

    ///<summary>
    ///A TextBox whose window style has no automatic vertical scrolling.
    ///</summary>
    private class BorderlessTextBox : TextBox
    {
        private const int EsAutoVScroll = 0x40;
        protected override CreateParams CreateParams
        {
            get
            {
                var createParams = base.CreateParams;
                // Clearing this bit keeps the one-character multiline box from scrolling
                // vertically when a newline is entered.
                createParams.Style &= ~EsAutoVScroll;
                return createParams;
            }
        }
    }
}
