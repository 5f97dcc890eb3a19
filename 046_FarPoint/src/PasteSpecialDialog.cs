/*
 * Shows a paste-special dialog that lists the clipboard formats the given worksheet can paste and
 * reports which one the user picked. The constructor builds the controls, applies localized text
 * and the result image, then opens the clipboard, walks its formats and keeps those the paste
 * command accepts. Each kept format gets a list entry, with a localized or registered name. Its id
 * and description go into arrays parallel to the list items, so one list index selects both
 * SelectedFormatId and the description label's text.
 */
using GrapeCity.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;

internal class PasteSpecialDialog : Form
{
    /// <summary>
    /// Standard Windows clipboard format ids; only these four get localized names and descriptions
    /// through GetResourceKey.
    /// </summary>
    private const uint CF_TEXT = 1;
    private const uint CF_UNICODETEXT = 13;
    private const uint CF_ENHMETAFILE = 14;
    private const uint CF_DIBV5 = 17;

    /// <summary>
    /// Order matters: InitializeComponent must create the controls before LoadResources and
    /// LoadClipboardFormats write into them.
    /// </summary>
    public PasteSpecialDialog(IWorksheet worksheet)
    {
        this.worksheet = worksheet;
        InitializeComponent();
        LoadResources();
        pbResult.Image = new System.Drawing.Bitmap(typeof(RalraNo).Assembly.GetManifestResourceStream("FarPoint.Win.Spread.SpreadResources.Touch_Paste.2x.png"));
        LoadClipboardFormats();
    }

    /// <summary>
    /// Both arrays run parallel to the list items and stay null when no supported format is found.
    /// </summary>
    private uint[] formatIds;
    private string[] formatDescriptions;
    /// <summary>
    /// Maps a standard format id to its resource key, the name key when nameKey is true and the
    /// description key otherwise; any other id yields an empty string, which callers treat as an
    /// unknown format.
    /// </summary>
    private string GetResourceKey(uint format, bool nameKey)
    {
        switch (format)
        {
            case CF_TEXT:
                return (nameKey ? "Text.Format" : "Text.Format.Description");
            case CF_UNICODETEXT:
                return (nameKey ? "Unicode.Format" : "Unicode.Format.Description");
            case CF_ENHMETAFILE:
                return (nameKey ? "EnhancedMetafile.Format" : "EnhancedMetafile.Format.Description");
            case CF_DIBV5:
                return (nameKey ? "Bitmap.Format" : "Bitmap.Format.Description");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Yields 0 when nothing is selected, as happens when the clipboard could not be opened or held
    /// no supported format, since the list then has no items.
    /// </summary>
    public uint SelectedFormatId
    {
        get
        {
            int i = lstClipboardFmt.SelectedIndex;
            if (i < 0)
                return 0;
            else
                return formatIds[i];
        }
    }

    private void LoadClipboardFormats()
    {
        List<uint> supported = new List<uint>();
        List<string> names = new List<string>();
        List<string> tooltips = new List<string>();
        // If the clipboard cannot be opened, all three lists stay empty and the dialog shows no
        // formats.
        if (GrapeCity.Spreadsheet.UI.Clipboard.OpenClipboard(System.IntPtr.Zero))
        {
            var rm = new FarPoint.MultilingualResourcesManager(typeof(PasteSpecialDialog));
            try
            {
                uint clipFormat = 0;
                // Enumeration starts from 0, and each call passes the previous format to get the
                // next one; a return of 0 ends the walk.
                while ((clipFormat = GrapeCity.Spreadsheet.UI.Clipboard.EnumClipboardFormats(clipFormat)) != 0)
                {
                    if (GrapeCity.Spreadsheet.Commands.ClipboardPasteCommand.CanExecuteClipboardFormat(worksheet, clipFormat))
                    {
                        supported.Add(clipFormat);
                        string nameKey = GetResourceKey(clipFormat, true);
                        if (string.IsNullOrEmpty(nameKey))
                        {
                            // Unknown format; try to get its name
                            System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);
                            int nLen = GrapeCity.Spreadsheet.UI.Clipboard.GetClipboardFormatName(clipFormat, sb, 1024);
                            // A format with no registered name is shown as the decimal text of its
                            // id.
                            names.Add(nLen > 0 ? sb.ToString() : clipFormat.ToString());
                        }
                        else
                        {
                            names.Add(rm.GetString(nameKey));
                        }
                        string tooltipKey = GetResourceKey(clipFormat, false);
                        // For unknown formats the empty key itself is stored as the description,
                        // which keeps tooltips aligned index for index with supported and names.
                        tooltips.Add(string.IsNullOrEmpty(tooltipKey) ? tooltipKey : rm.GetString(tooltipKey));
                    }
                }
            }
            finally
            {
                // Runs even if a paste check or name lookup throws, so the clipboard is always
                // released once it was opened.
                GrapeCity.Spreadsheet.UI.Clipboard.CloseClipboard();
            }
        }
        if (supported.Count > 0)
        {
            formatIds = supported.ToArray();
            formatDescriptions = tooltips.ToArray();
            lstClipboardFmt.Items.AddRange(names.ToArray());
            // Setting the index raises SelectedIndexChanged, which reads formatDescriptions, so
            // that array must be assigned before this line.
            lstClipboardFmt.SelectedIndex = 0;
        }
    }

    private void OnDisplayIconCheckedChanged(object sender, EventArgs e)
    {
        pnlDisplayAsIcon.Visible = chkDisplayIcon.Checked;
    }

    private void OnOkClick(object sender, EventArgs e)
    {
        DialogResult = System.Windows.Forms.DialogResult.OK;
        Close();
    }

    private void OnCancelClick(object sender, EventArgs e)
    {
        DialogResult = System.Windows.Forms.DialogResult.Cancel;
        Close();
    }

    private void OnClipboardFormatSelected(object sender, EventArgs e)
    {
        lbClipboardFmtDesc.Text = formatDescriptions[lstClipboardFmt.SelectedIndex];
    }


    /// <summary>
    /// Centers the three icon-panel controls horizontally once the panel has its final width;
    /// Math.Max keeps a control wider than the panel at left 0. Example: panel 155 and picture box
    /// 35 give (155 - 35) / 2 = 60.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        int panelWidth = pnlDisplayAsIcon.Width;
        pbIcon.Left = Math.Max(0, (panelWidth - pbIcon.Width) / 2);
        lbIcon.Left = Math.Max(0, (panelWidth - lbIcon.Width) / 2);
        btnChangeIcon.Left = Math.Max(0, (panelWidth - btnChangeIcon.Width) / 2);
        lstClipboardFmt.Focus();
    }
    /// <summary>
    /// Reloads the result image for the height scale factor so it matches the scaled layout,
    /// replacing the image set in the constructor.
    /// </summary>
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        base.ScaleControl(factor, specified);
        pbResult.Image = DPIUtils.GetImage(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.Touch_Paste.2x.png", factor.Height);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && ((components != null)))
            components.Dispose();
        base.Dispose(disposing);
    }
    private void InitializeComponent()
    {
        this.lbSource = new System.Windows.Forms.Label();
        lbSourceValue = new System.Windows.Forms.Label();
        this.lbAs = new System.Windows.Forms.Label();
        this.lstClipboardFmt = new System.Windows.Forms.ListBox();
        this.lbResult = new System.Windows.Forms.Label();
        this.btDivider = new System.Windows.Forms.Label();
        pbResult = new System.Windows.Forms.PictureBox();
        lbClipboardFmtDesc = new System.Windows.Forms.Label();
        btnOK = new System.Windows.Forms.Button();
        this.btnCancel = new System.Windows.Forms.Button();
        this.chkDisplayIcon = new System.Windows.Forms.CheckBox();
        this.pnlDisplayAsIcon = new System.Windows.Forms.Panel();
        this.btnChangeIcon = new System.Windows.Forms.Button();
        lbIcon = new System.Windows.Forms.Label();
        pbIcon = new System.Windows.Forms.PictureBox();
        rdoPaste = new System.Windows.Forms.RadioButton();
        this.rdoPasteLink = new System.Windows.Forms.RadioButton();
        panel1 = new System.Windows.Forms.Panel();
        panel3 = new System.Windows.Forms.Panel();
        panel2 = new System.Windows.Forms.Panel();
        ((System.ComponentModel.ISupportInitialize)(pbResult)).BeginInit();
        this.pnlDisplayAsIcon.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(pbIcon)).BeginInit();
        panel1.SuspendLayout();
        panel3.SuspendLayout();
        panel2.SuspendLayout();
        SuspendLayout();
        // 
        // lbSource
        // 
        this.lbSource.AutoSize = true;
        this.lbSource.Location = new System.Drawing.Point(12, 9);
        this.lbSource.Name = "lbSource";
        this.lbSource.Size = new System.Drawing.Size(41, 13);
        this.lbSource.TabIndex = 0;
        this.lbSource.Text = "Source";
        // 
        // lbSourceValue
        // 
        lbSourceValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        lbSourceValue.AutoSize = true;
        lbSourceValue.Location = new System.Drawing.Point(59, 9);
        lbSourceValue.Name = "lbSourceValue";
        lbSourceValue.Size = new System.Drawing.Size(0, 13);
        lbSourceValue.TabIndex = 1;
        // 
        // lbAs
        // 
        this.lbAs.AutoSize = true;
        this.lbAs.Location = new System.Drawing.Point(3, 9);
        this.lbAs.Name = "lbAs";
        this.lbAs.Size = new System.Drawing.Size(19, 13);
        this.lbAs.TabIndex = 2;
        this.lbAs.Text = "As";
        // 
        // lstClipboardFmt
        // 
        this.lstClipboardFmt.FormattingEnabled = true;
        this.lstClipboardFmt.Location = new System.Drawing.Point(6, 25);
        this.lstClipboardFmt.Name = "lstClipboardFmt";
        this.lstClipboardFmt.ScrollAlwaysVisible = true;
        this.lstClipboardFmt.Size = new System.Drawing.Size(217, 186);
        this.lstClipboardFmt.TabIndex = 3;
        this.lstClipboardFmt.SelectedIndexChanged += new System.EventHandler(this.OnClipboardFormatSelected);
        // 
        // lbResult
        // 
        this.lbResult.AutoSize = true;
        this.lbResult.Location = new System.Drawing.Point(12, 280);
        this.lbResult.Name = "lbResult";
        this.lbResult.Size = new System.Drawing.Size(37, 13);
        this.lbResult.TabIndex = 4;
        this.lbResult.Text = "Result";
        // 
        // btDivider
        // 
        this.btDivider.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.btDivider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.btDivider.Location = new System.Drawing.Point(55, 286);
        this.btDivider.Name = "btDivider";
        this.btDivider.Size = new System.Drawing.Size(420, 1);
        this.btDivider.TabIndex = 5;
        // 
        // pbResult
        // 
        this.pbResult.Location = new System.Drawing.Point(15, 306);
        this.pbResult.Name = "pbResult";
        this.pbResult.Size = new System.Drawing.Size(50, 50);
        this.pbResult.TabIndex = 6;
        this.pbResult.TabStop = false;
        // 
        // lbClipboardFmtDesc
        // 
        lbClipboardFmtDesc.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        lbClipboardFmtDesc.AutoSize = true;
        lbClipboardFmtDesc.Location = new System.Drawing.Point(92, 306);
        lbClipboardFmtDesc.MaximumSize = new System.Drawing.Size(383, 0);
        lbClipboardFmtDesc.Name = "lbClipboardFmtDesc";
        lbClipboardFmtDesc.Size = new System.Drawing.Size(377, 26);
        lbClipboardFmtDesc.TabIndex = 7;
        lbClipboardFmtDesc.Text = "Inserts the contents of the Clipboard into your document so that you can edit it using Microsoft Word Document.";
        // 
        // btnOK
        // 
        btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        btnOK.Location = new System.Drawing.Point(316, 370);
        btnOK.Name = "btnOK";
        btnOK.Size = new System.Drawing.Size(75, 23);
        btnOK.TabIndex = 8;
        btnOK.Text = "OK";
        btnOK.UseVisualStyleBackColor = true;
        btnOK.Click += new System.EventHandler(this.OnOkClick);
        // 
        // btnCancel
        // 
        this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btnCancel.Location = new System.Drawing.Point(397, 370);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(75, 23);
        this.btnCancel.TabIndex = 9;
        this.btnCancel.Text = "Cancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnCancel.Click += new System.EventHandler(this.OnCancelClick);
        // 
        // chkDisplayIcon
        // 
        this.chkDisplayIcon.AutoSize = true;
        this.chkDisplayIcon.Enabled = false;
        this.chkDisplayIcon.Location = new System.Drawing.Point(228, 25);
        this.chkDisplayIcon.Name = "chkDisplayIcon";
        this.chkDisplayIcon.Size = new System.Drawing.Size(97, 17);
        this.chkDisplayIcon.TabIndex = 10;
        this.chkDisplayIcon.Text = "Display as icon";
        this.chkDisplayIcon.UseVisualStyleBackColor = true;
        this.chkDisplayIcon.CheckedChanged += new System.EventHandler(this.OnDisplayIconCheckedChanged);
        // 
        // pnlDisplayAsIcon
        // 
        this.pnlDisplayAsIcon.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.pnlDisplayAsIcon.Controls.Add(this.btnChangeIcon);
        this.pnlDisplayAsIcon.Controls.Add(lbIcon);
        this.pnlDisplayAsIcon.Controls.Add(pbIcon);
        this.pnlDisplayAsIcon.Location = new System.Drawing.Point(228, 61);
        this.pnlDisplayAsIcon.Name = "pnlDisplayAsIcon";
        this.pnlDisplayAsIcon.Size = new System.Drawing.Size(155, 169);
        this.pnlDisplayAsIcon.TabIndex = 11;
        this.pnlDisplayAsIcon.Visible = false;
        // 
        // btnChangeIcon
        // 
        this.btnChangeIcon.AutoSize = true;
        this.btnChangeIcon.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.btnChangeIcon.Location = new System.Drawing.Point(27, 135);
        this.btnChangeIcon.Name = "btnChangeIcon";
        this.btnChangeIcon.Size = new System.Drawing.Size(87, 23);
        this.btnChangeIcon.TabIndex = 2;
        this.btnChangeIcon.Text = "Change Icon...";
        this.btnChangeIcon.UseVisualStyleBackColor = true;
        // 
        // lbIcon
        // 
        lbIcon.AutoSize = true;
        lbIcon.Location = new System.Drawing.Point(37, 68);
        lbIcon.MaximumSize = new System.Drawing.Size(80, 0);
        lbIcon.MinimumSize = new System.Drawing.Size(80, 0);
        lbIcon.Name = "lbIcon";
        lbIcon.Size = new System.Drawing.Size(80, 13);
        lbIcon.TabIndex = 1;
        lbIcon.Text = "Paste Special";
        lbIcon.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // pbIcon
        // 
        pbIcon.Location = new System.Drawing.Point(60, 28);
        pbIcon.Name = "pbIcon";
        pbIcon.Size = new System.Drawing.Size(35, 35);
        pbIcon.TabIndex = 0;
        pbIcon.TabStop = false;
        // 
        // rdoPaste
        // 
        rdoPaste.AutoSize = true;
        rdoPaste.Checked = true;
        rdoPaste.Location = new System.Drawing.Point(3, 25);
        rdoPaste.Name = "rdoPaste";
        rdoPaste.Size = new System.Drawing.Size(55, 17);
        rdoPaste.TabIndex = 12;
        rdoPaste.TabStop = true;
        rdoPaste.Text = "Paste:";
        rdoPaste.UseVisualStyleBackColor = true;
        // 
        // rdoPasteLink
        // 
        this.rdoPasteLink.AutoSize = true;
        this.rdoPasteLink.Enabled = false;
        this.rdoPasteLink.Location = new System.Drawing.Point(3, 48);
        this.rdoPasteLink.Name = "rdoPasteLink";
        this.rdoPasteLink.Size = new System.Drawing.Size(74, 17);
        this.rdoPasteLink.TabIndex = 13;
        this.rdoPasteLink.Text = "Paste link:";
        this.rdoPasteLink.UseVisualStyleBackColor = true;
        // 
        // panel1
        // 
        panel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        panel1.Controls.Add(panel3);
        panel1.Controls.Add(panel2);
        panel1.Location = new System.Drawing.Point(15, 48);
        panel1.Name = "panel1";
        panel1.Size = new System.Drawing.Size(465, 229);
        panel1.TabIndex = 14;
        // 
        // panel3
        // 
        panel3.Controls.Add(this.lstClipboardFmt);
        panel3.Controls.Add(this.pnlDisplayAsIcon);
        panel3.Controls.Add(this.lbAs);
        panel3.Controls.Add(this.chkDisplayIcon);
        panel3.Dock = System.Windows.Forms.DockStyle.Fill;
        panel3.Location = new System.Drawing.Point(80, 0);
        panel3.Name = "panel3";
        panel3.Size = new System.Drawing.Size(385, 229);
        panel3.TabIndex = 1;
        // 
        // panel2
        // 
        panel2.AutoSize = true;
        panel2.Controls.Add(rdoPaste);
        panel2.Controls.Add(this.rdoPasteLink);
        panel2.Dock = System.Windows.Forms.DockStyle.Left;
        panel2.Location = new System.Drawing.Point(0, 0);
        panel2.Name = "panel2";
        panel2.Size = new System.Drawing.Size(80, 229);
        panel2.TabIndex = 0;
        // 
        // ExternalPasteSpecialDialog
        // 
        this.AcceptButton = btnOK;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.CancelButton = this.btnCancel;
        this.ClientSize = new System.Drawing.Size(484, 401);
        this.Controls.Add(panel1);
        this.Controls.Add(this.btnCancel);
        this.Controls.Add(btnOK);
        this.Controls.Add(lbClipboardFmtDesc);
        this.Controls.Add(this.pbResult);
        this.Controls.Add(this.btDivider);
        this.Controls.Add(this.lbResult);
        this.Controls.Add(lbSourceValue);
        this.Controls.Add(this.lbSource);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "ExternalPasteSpecialDialog";
        this.ShowIcon = false;
        this.Text = "ExternalPasteSpecialForm";
        ((System.ComponentModel.ISupportInitialize)(pbResult)).EndInit();
        this.pnlDisplayAsIcon.ResumeLayout(false);
        this.pnlDisplayAsIcon.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(pbIcon)).EndInit();
        panel1.ResumeLayout(false);
        panel1.PerformLayout();
        panel3.ResumeLayout(false);
        panel3.PerformLayout();
        panel2.ResumeLayout(false);
        panel2.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    /// <summary>
    /// Replaces the designer's default texts with localized strings; the check box reads key
    /// "cbDisplayIcon.Text", which differs from its control name.
    /// </summary>
    private void LoadResources()
    {
        var rm = new FarPoint.MultilingualResourcesManager(typeof(PasteSpecialDialog));
        lbSource.Text = rm.GetString("lbSource.Text");
        lbAs.Text = rm.GetString("lbAs.Text");
        lbResult.Text = rm.GetString("lbResult.Text");
        rdoPaste.Text = rm.GetString("rdoPaste.Text");
        rdoPasteLink.Text = rm.GetString("rdoPasteLink.Text");
        chkDisplayIcon.Text = rm.GetString("cbDisplayIcon.Text");
        btnChangeIcon.Text = rm.GetString("btnChangeIcon.Text");
        btnOK.Text = rm.GetString("btnOK.Text");
        this.btnCancel.Text = rm.GetString("btnCancel.Text");
        Text = rm.GetString("this.Text");
    }

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Label lbSource;
    private System.Windows.Forms.Label lbSourceValue;
    private System.Windows.Forms.Label lbAs;
    private System.Windows.Forms.ListBox lstClipboardFmt;
    private System.Windows.Forms.Label lbResult;
    private System.Windows.Forms.Label btDivider;
    private System.Windows.Forms.PictureBox pbResult;
    private System.Windows.Forms.Label lbClipboardFmtDesc;
    private System.Windows.Forms.Button btnOK;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.CheckBox chkDisplayIcon;
    private System.Windows.Forms.Panel pnlDisplayAsIcon;
    private System.Windows.Forms.Button btnChangeIcon;
    private System.Windows.Forms.Label lbIcon;
    private System.Windows.Forms.PictureBox pbIcon;
    private System.Windows.Forms.RadioButton rdoPaste;
    private System.Windows.Forms.RadioButton rdoPasteLink;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Panel panel3;
    private System.Windows.Forms.Panel panel2;

    /// <summary>
    /// Passed to the paste command to decide which clipboard formats the dialog offers.
    /// </summary>
    private IWorksheet worksheet;

}
