/*
 * Shows a Paste Special dialog that lists the clipboard formats the given worksheet can accept and
 * exposes the one the user selects. The constructor builds the controls, applies localized
 * captions and loads the result image. It then opens the clipboard and enumerates its formats,
 * keeping only those that ClipboardPasteCommand.CanExecuteClipboardFormat accepts for the
 * worksheet. Three parallel collections are filled in step (format IDs, display names and
 * descriptions), so one list index picks the same entry in each. Selecting an item shows its
 * description, SelectedFormatId returns its ID, and OK or Cancel set DialogResult before closing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.UI;
using System.ComponentModel;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;

internal class PasteSpecialDialog : Form
{
    /// <summary>
    /// GetFormatResourceKey gives these four format IDs a localized name and description. Any other
    /// accepted ID is named through GetClipboardFormatName or shown as its number.
    /// </summary>
    private const uint CfText = 1;
    private const uint CfUnicodeText = 13;
    private const uint CfEnhMetafile = 14;
    private const uint CfDibV5 = 17;

    /// <summary>
    /// Filled by LoadClipboardFormats in the same order as the list box items, so SelectedIndex
    /// indexes both arrays. Both stay null when no acceptable format was found.
    /// </summary>
    private uint[] formatIds;
    private string[] formatDescriptions;
    /// <summary>
    /// Passed to CanExecuteClipboardFormat so the list only offers formats this worksheet can
    /// paste.
    /// </summary>
    private GrapeCity.Spreadsheet.IWorksheet worksheet;

    /// <summary>
    /// Order matters here. InitializeComponents must run first, because the caption, image and
    /// format steps all write to controls it creates. Loading formats last ends with SelectedIndex
    /// = 0, which fires the selection handler once the description array exists.
    /// </summary>
    public PasteSpecialDialog(GrapeCity.Spreadsheet.IWorksheet a)
    {
        worksheet = a;
        InitializeComponents();
        LoadLocalizedText();
        // Reads the embedded image from the assembly that contains RalraNo. ScaleControl replaces
        // it with a DPI-scaled copy whenever the form is scaled.
        resultPictureBox.Image = new Bitmap(typeof(RalraNo).Assembly.GetManifestResourceStream("FarPoint.Win.Spread.SpreadResources.Touch_Paste.2x.png"));
        LoadClipboardFormats();
    }

    /// <summary>
    /// isName true returns the key for the list entry and false the key for its description. For
    /// example, format 13 with isName false yields "Unicode.Format.Description". Unknown IDs return
    /// an empty string, which callers treat as "no key".
    /// </summary>
    private string GetFormatResourceKey(uint format, bool isName)
    {
        switch (format)
        {
            case CfText:
                if (!isName)
                    return "Text.Format.Description";
                return "Text.Format";
            case CfUnicodeText:
                if (!isName)
                    return "Unicode.Format.Description";
                return "Unicode.Format";
            case CfEnhMetafile:
                if (!isName)
                    return "EnhancedMetafile.Format.Description";
                return "EnhancedMetafile.Format";
            case CfDibV5:
                if (!isName)
                    return "Bitmap.Format.Description";
                return "Bitmap.Format";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Returns the ID at the same index in formatIds, or 0 when SelectedIndex is -1. That also
    /// covers an empty list, where formatIds was never assigned.
    /// </summary>
    public uint SelectedFormatId
    {
        get
        {
            int index = clipboardFormatList.SelectedIndex;
            if (index < 0)
                return 0;
            return formatIds[index];
        }
    }

    /// <summary>
    /// Opens the clipboard with no owner window and walks its formats in the order the clipboard
    /// reports them. It builds three parallel lists: list holds IDs, list1 display names and list2
    /// descriptions. If OpenClipboard fails, nothing is added and the list box stays empty.
    /// </summary>
    private void LoadClipboardFormats()
    {
        List<uint> list = new List<uint>();
        List<string> list1 = new List<string>();
        List<string> list2 = new List<string>();
        if (global::GrapeCity.Spreadsheet.UI.Clipboard.OpenClipboard(IntPtr.Zero))
        {
            // Created only after the clipboard opened, since it is needed only for naming formats
            // inside the loop.
            FarPoint.MultilingualResourcesManager manager = new FarPoint.MultilingualResourcesManager(typeof(PasteSpecialDialog));
            // The finally block makes CloseClipboard run even if the filter or a resource lookup
            // throws, so the clipboard is not left open.
            try
            {
                uint format = 0;
                // EnumClipboardFormats takes the previous ID and returns the next one. Starting
                // from 0 gives the first, and a 0 result ends the loop. If the clipboard returns
                // 1, then 13, then 0, the body runs twice.
                while ((format = global::GrapeCity.Spreadsheet.UI.Clipboard.EnumClipboardFormats(format)) != 0)
                {
                    // Rejected formats are skipped before anything is added, which keeps list,
                    // list1 and list2 the same length.
                    if (!ClipboardPasteCommand.CanExecuteClipboardFormat(worksheet, format)) continue;
                    list.Add(format);
                    // Known formats get a localized display name from the resource key.
                    string res = GetFormatResourceKey(format, true);
                    if (string.IsNullOrEmpty(res))
                    {
                        // For an unknown format, the registered name is requested into a
                        // 1024-character buffer. A length of 0 means no name, so the numeric ID is
                        // shown instead; for example, an unnamed format 49200 appears as "49200".
                        StringBuilder builder = new StringBuilder(1024);
                        int length = global::GrapeCity.Spreadsheet.UI.Clipboard.GetClipboardFormatName(format, builder, 1024);
                        list1.Add(length > 0 ? builder.ToString() : format.ToString());
                    }
                    else
                        list1.Add(manager.GetString(res));
                    // The description is looked up separately with isName false.
                    string res1 = GetFormatResourceKey(format, false);
                    // Known formats store their localized description. Unknown ones store the
                    // empty key itself, so the description label goes blank for them while the
                    // indexes stay aligned.
                    list2.Add(string.IsNullOrEmpty(res1) ? res1 : manager.GetString(res1));
                }
            }
            finally
            {
                // Always reached once OpenClipboard succeeded, pairing each open with one close.
                global::GrapeCity.Spreadsheet.UI.Clipboard.CloseClipboard();
            }
        }

        // The arrays and items are set only when at least one format was accepted. Otherwise
        // formatIds and formatDescriptions stay null and the list shows nothing.
        if (list.Count > 0)
        {
            formatIds = list.ToArray();
            // Assigned before the items are added and selected, because setting SelectedIndex
            // raises SelectedIndexChanged, whose handler reads this array.
            formatDescriptions = list2.ToArray();
            clipboardFormatList.Items.AddRange(list1.ToArray());
            // Preselecting the first entry makes SelectedFormatId return its ID without any user
            // action and fills in its description.
            clipboardFormatList.SelectedIndex = 0;
        }
    }

    /// <summary>
    /// Replaces the designer captions with strings from this dialog type's multilingual resources.
    /// Keys follow the controls' designer names plus "this.Text" for the title. sourceValueLabel,
    /// iconLabel and formatDescriptionLabel are not set here; the description label is rewritten on
    /// each selection instead.
    /// </summary>
    private void LoadLocalizedText()
    {
        FarPoint.MultilingualResourcesManager manager = new FarPoint.MultilingualResourcesManager(typeof(PasteSpecialDialog));
        sourceLabel.Text = manager.GetString("lbSource.Text");
        asLabel.Text = manager.GetString("lbAs.Text");
        resultLabel.Text = manager.GetString("lbResult.Text");
        pasteRadioButton.Text = manager.GetString("rdoPaste.Text");
        pasteLinkRadioButton.Text = manager.GetString("rdoPasteLink.Text");
        displayIconCheckBox.Text = manager.GetString("cbDisplayIcon.Text");
        changeIconButton.Text = manager.GetString("btnChangeIcon.Text");
        okButton.Text = manager.GetString("btnOK.Text");
        cancelButton.Text = manager.GetString("btnCancel.Text");
        Text = manager.GetString("this.Text");
    }

    /// <summary>
    /// Mirrors the checkbox onto displayAsIconPanel, which starts hidden. The checkbox itself is
    /// created disabled.
    /// </summary>
    private void OnDisplayIconCheckedChanged(object sender, EventArgs e)
    {
        displayAsIconPanel.Visible = displayIconCheckBox.Checked;
    }

    /// <summary>
    /// Sets DialogResult before Close so a ShowDialog caller sees OK. As the form's AcceptButton,
    /// this button also runs on Enter.
    /// </summary>
    private void OnOkClick(object sender, EventArgs e)
    {
        DialogResult = DialogResult.OK;
        Close();
    }

    /// <summary>
    /// As the form's CancelButton, this button is clicked by Escape, so both Escape and a mouse
    /// click end here with DialogResult.Cancel.
    /// </summary>
    private void OnCancelClick(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }

    /// <summary>
    /// Uses the new index to pick the matching description. This relies on LoadClipboardFormats
    /// having filled formatDescriptions before any item can be selected.
    /// </summary>
    private void OnFormatSelectedIndexChanged(object sender, EventArgs e)
    {
        formatDescriptionLabel.Text = formatDescriptions[clipboardFormatList.SelectedIndex];
    }

    /// <summary>
    /// Runs once the form is shown, when control sizes reflect DPI scaling and localized text. It
    /// then centres the three icon-panel children horizontally.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);

        // Each child's Left is half the spare width, clamped at 0 so a child wider than the panel
        // sits at the left edge. For example, panel width 155 and picture width 35 give (155 - 35)
        // / 2 = 60.
        int width = displayAsIconPanel.Width;
        iconPictureBox.Left = Math.Max(0, (width - iconPictureBox.Width) / 2);
        iconLabel.Left = Math.Max(0, (width - iconLabel.Width) / 2);
        changeIconButton.Left = Math.Max(0, (width - changeIconButton.Width) / 2);

        // Focusing the list lets arrow keys change the format at once.
        clipboardFormatList.Focus();
    }

    /// <summary>
    /// The base class scales the controls first. The result image is then reloaded through
    /// DPIUtils.GetImage using the vertical factor, so the picture follows the new DPI rather than
    /// keeping the constructor's bitmap.
    /// </summary>
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        base.ScaleControl(factor, specified);
        resultPictureBox.Image = DPIUtils.GetImage(typeof(FarPoint.Win.Spread.RalraNo).Assembly,
            "FarPoint.Win.Spread.SpreadResources.Touch_Paste.2x.png", factor.Height);
    }

    /// <summary>
    /// Disposes the components container when called for managed cleanup, then lets the base form
    /// dispose its controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Creates every control, suspends layout on the panels and form while setting positions,
    /// sizes, anchors and handlers, then resumes layout. Coordinates are in 96-DPI units
    /// (AutoScaleDimensions 96), and AutoScaleMode.Dpi rescales them on other screens.
    /// </summary>
    private void InitializeComponents()
    {
            this.sourceLabel = new System.Windows.Forms.Label();
            this.sourceValueLabel = new System.Windows.Forms.Label();
            this.asLabel = new System.Windows.Forms.Label();
            this.clipboardFormatList = new System.Windows.Forms.ListBox();
            this.resultLabel = new System.Windows.Forms.Label();
            this.dividerLabel = new System.Windows.Forms.Label();
            this.resultPictureBox = new System.Windows.Forms.PictureBox();
            this.formatDescriptionLabel = new System.Windows.Forms.Label();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.displayIconCheckBox = new System.Windows.Forms.CheckBox();
            this.displayAsIconPanel = new System.Windows.Forms.Panel();
            this.changeIconButton = new System.Windows.Forms.Button();
            this.iconLabel = new System.Windows.Forms.Label();
            this.iconPictureBox = new System.Windows.Forms.PictureBox();
            this.pasteRadioButton = new System.Windows.Forms.RadioButton();
            this.pasteLinkRadioButton = new System.Windows.Forms.RadioButton();
            this.mainPanel = new System.Windows.Forms.Panel();
            this.formatPanel = new System.Windows.Forms.Panel();
            this.optionPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.resultPictureBox)).BeginInit();
            // Layout is suspended on every container so the many property writes do not trigger
            // repeated layout passes.
            this.displayAsIconPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.iconPictureBox)).BeginInit();
            this.mainPanel.SuspendLayout();
            this.formatPanel.SuspendLayout();
            this.optionPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // sourceLabel
            // 
            this.sourceLabel.AutoSize = true;
            this.sourceLabel.Location = new System.Drawing.Point(12, 9);
            this.sourceLabel.Name = "lbSource";
            this.sourceLabel.Size = new System.Drawing.Size(41, 13);
            this.sourceLabel.TabIndex = 0;
            this.sourceLabel.Text = "Source";
            // 
            // sourceValueLabel
            // 
            this.sourceValueLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sourceValueLabel.AutoSize = true;
            this.sourceValueLabel.Location = new System.Drawing.Point(59, 9);
            this.sourceValueLabel.Name = "lbSourceValue";
            this.sourceValueLabel.Size = new System.Drawing.Size(0, 13);
            this.sourceValueLabel.TabIndex = 1;
            // 
            // asLabel
            // 
            this.asLabel.AutoSize = true;
            this.asLabel.Location = new System.Drawing.Point(3, 9);
            this.asLabel.Name = "lbAs";
            this.asLabel.Size = new System.Drawing.Size(19, 13);
            this.asLabel.TabIndex = 2;
            this.asLabel.Text = "As";
            // 
            // clipboardFormatList
            // 
            this.clipboardFormatList.FormattingEnabled = true;
            this.clipboardFormatList.Location = new System.Drawing.Point(6, 25);
            this.clipboardFormatList.Name = "lstClipboardFmt";
            this.clipboardFormatList.ScrollAlwaysVisible = true;
            this.clipboardFormatList.Size = new System.Drawing.Size(217, 186);
            this.clipboardFormatList.TabIndex = 3;
            // This selection handler keeps formatDescriptionLabel in step with the chosen format.
            this.clipboardFormatList.SelectedIndexChanged += new System.EventHandler(this.OnFormatSelectedIndexChanged);
            // 
            // resultLabel
            // 
            this.resultLabel.AutoSize = true;
            this.resultLabel.Location = new System.Drawing.Point(12, 280);
            this.resultLabel.Name = "lbResult";
            this.resultLabel.Size = new System.Drawing.Size(37, 13);
            this.resultLabel.TabIndex = 4;
            this.resultLabel.Text = "Result";
            // 
            // dividerLabel
            // 
            this.dividerLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dividerLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dividerLabel.Location = new System.Drawing.Point(55, 286);
            this.dividerLabel.Name = "btDivider";
            this.dividerLabel.Size = new System.Drawing.Size(420, 1);
            this.dividerLabel.TabIndex = 5;
            // 
            // resultPictureBox
            // 
            this.resultPictureBox.Location = new System.Drawing.Point(15, 306);
            this.resultPictureBox.Name = "pbResult";
            this.resultPictureBox.Size = new System.Drawing.Size(50, 50);
            this.resultPictureBox.TabIndex = 6;
            this.resultPictureBox.TabStop = false;
            // 
            // formatDescriptionLabel
            // 
            this.formatDescriptionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.formatDescriptionLabel.AutoSize = true;
            this.formatDescriptionLabel.Location = new System.Drawing.Point(92, 306);
            // A maximum width of 383 with height 0 lets AutoSize wrap long descriptions onto more
            // lines instead of widening past 383 pixels.
            this.formatDescriptionLabel.MaximumSize = new System.Drawing.Size(383, 0);
            this.formatDescriptionLabel.Name = "lbClipboardFmtDesc";
            this.formatDescriptionLabel.Size = new System.Drawing.Size(377, 26);
            this.formatDescriptionLabel.TabIndex = 7;
            this.formatDescriptionLabel.Text = "Inserts the contents of the Clipboard into your document so that you can edit it u" +
                "sing Microsoft Word Document.";
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Location = new System.Drawing.Point(316, 370);
            this.okButton.Name = "btnOK";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 8;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.OnOkClick);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            // Giving the Cancel button its own DialogResult also closes a ShowDialog form on
            // click, independently of OnCancelClick.
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(397, 370);
            this.cancelButton.Name = "btnCancel";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 9;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.OnCancelClick);
            // 
            // displayIconCheckBox
            // 
            this.displayIconCheckBox.AutoSize = true;
            // Created disabled, so displayAsIconPanel cannot be revealed through the UI as the
            // form stands.
            this.displayIconCheckBox.Enabled = false;
            this.displayIconCheckBox.Location = new System.Drawing.Point(228, 25);
            this.displayIconCheckBox.Name = "chkDisplayIcon";
            this.displayIconCheckBox.Size = new System.Drawing.Size(97, 17);
            this.displayIconCheckBox.TabIndex = 10;
            this.displayIconCheckBox.Text = "Display as icon";
            this.displayIconCheckBox.UseVisualStyleBackColor = true;
            this.displayIconCheckBox.CheckedChanged += new System.EventHandler(this.OnDisplayIconCheckedChanged);
            // 
            // displayAsIconPanel
            // 
            this.displayAsIconPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.displayAsIconPanel.Controls.Add(this.changeIconButton);
            this.displayAsIconPanel.Controls.Add(this.iconLabel);
            this.displayAsIconPanel.Controls.Add(this.iconPictureBox);
            this.displayAsIconPanel.Location = new System.Drawing.Point(228, 61);
            this.displayAsIconPanel.Name = "pnlDisplayAsIcon";
            this.displayAsIconPanel.Size = new System.Drawing.Size(155, 169);
            this.displayAsIconPanel.TabIndex = 11;
            // Hidden until OnDisplayIconCheckedChanged shows it; OnShown centres its children
            // either way.
            this.displayAsIconPanel.Visible = false;
            // 
            // changeIconButton
            // 
            this.changeIconButton.AutoSize = true;
            this.changeIconButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.changeIconButton.Location = new System.Drawing.Point(27, 135);
            this.changeIconButton.Name = "btnChangeIcon";
            this.changeIconButton.Size = new System.Drawing.Size(87, 23);
            this.changeIconButton.TabIndex = 2;
            this.changeIconButton.Text = "Change Icon...";
            this.changeIconButton.UseVisualStyleBackColor = true;
            // 
            // iconLabel
            // 
            this.iconLabel.AutoSize = true;
            this.iconLabel.Location = new System.Drawing.Point(37, 68);
            // Equal minimum and maximum widths fix the label at 80 pixels, so longer captions wrap
            // and stay centred by TextAlign.
            this.iconLabel.MaximumSize = new System.Drawing.Size(80, 0);
            this.iconLabel.MinimumSize = new System.Drawing.Size(80, 0);
            this.iconLabel.Name = "lbIcon";
            this.iconLabel.Size = new System.Drawing.Size(80, 13);
            this.iconLabel.TabIndex = 1;
            this.iconLabel.Text = "Paste Special";
            this.iconLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // iconPictureBox
            // 
            this.iconPictureBox.Location = new System.Drawing.Point(60, 28);
            this.iconPictureBox.Name = "pbIcon";
            this.iconPictureBox.Size = new System.Drawing.Size(35, 35);
            this.iconPictureBox.TabIndex = 0;
            this.iconPictureBox.TabStop = false;
            // 
            // pasteRadioButton
            // 
            this.pasteRadioButton.AutoSize = true;
            // Paste starts checked. The two radio buttons share optionPanel, which makes them
            // mutually exclusive.
            this.pasteRadioButton.Checked = true;
            this.pasteRadioButton.Location = new System.Drawing.Point(3, 25);
            this.pasteRadioButton.Name = "rdoPaste";
            this.pasteRadioButton.Size = new System.Drawing.Size(55, 17);
            this.pasteRadioButton.TabIndex = 12;
            this.pasteRadioButton.TabStop = true;
            this.pasteRadioButton.Text = "Paste:";
            this.pasteRadioButton.UseVisualStyleBackColor = true;
            // 
            // pasteLinkRadioButton
            // 
            this.pasteLinkRadioButton.AutoSize = true;
            // The paste-link option is created disabled, leaving plain Paste as the only choice.
            this.pasteLinkRadioButton.Enabled = false;
            this.pasteLinkRadioButton.Location = new System.Drawing.Point(3, 48);
            this.pasteLinkRadioButton.Name = "rdoPasteLink";
            this.pasteLinkRadioButton.Size = new System.Drawing.Size(74, 17);
            this.pasteLinkRadioButton.TabIndex = 13;
            this.pasteLinkRadioButton.Text = "Paste link:";
            this.pasteLinkRadioButton.UseVisualStyleBackColor = true;
            // 
            // mainPanel
            // 
            this.mainPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            // formatPanel is added first so that, with docking applied in reverse order, it fills
            // whatever space remains after optionPanel takes its left strip.
            this.mainPanel.Controls.Add(this.formatPanel);
            this.mainPanel.Controls.Add(this.optionPanel);
            this.mainPanel.Location = new System.Drawing.Point(15, 48);
            this.mainPanel.Name = "panel1";
            this.mainPanel.Size = new System.Drawing.Size(465, 229);
            this.mainPanel.TabIndex = 14;
            // 
            // formatPanel
            // 
            this.formatPanel.Controls.Add(this.clipboardFormatList);
            this.formatPanel.Controls.Add(this.displayAsIconPanel);
            this.formatPanel.Controls.Add(this.asLabel);
            this.formatPanel.Controls.Add(this.displayIconCheckBox);
            this.formatPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.formatPanel.Location = new System.Drawing.Point(80, 0);
            this.formatPanel.Name = "panel3";
            this.formatPanel.Size = new System.Drawing.Size(385, 229);
            this.formatPanel.TabIndex = 1;
            // 
            // optionPanel
            // 
            this.optionPanel.AutoSize = true;
            this.optionPanel.Controls.Add(this.pasteRadioButton);
            this.optionPanel.Controls.Add(this.pasteLinkRadioButton);
            this.optionPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.optionPanel.Location = new System.Drawing.Point(0, 0);
            this.optionPanel.Name = "panel2";
            this.optionPanel.Size = new System.Drawing.Size(80, 229);
            this.optionPanel.TabIndex = 0;
            // 
            // ExternalPasteSpecialDialog
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(484, 401);
            this.Controls.Add(this.mainPanel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.formatDescriptionLabel);
            this.Controls.Add(this.resultPictureBox);
            this.Controls.Add(this.dividerLabel);
            this.Controls.Add(this.resultLabel);
            this.Controls.Add(this.sourceValueLabel);
            this.Controls.Add(this.sourceLabel);
            // A fixed border with no maximize, minimize or icon keeps the window at its designed
            // size.
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExternalPasteSpecialDialog";
            this.ShowIcon = false;
            this.Text = "ExternalPasteSpecialForm";
            ((System.ComponentModel.ISupportInitialize)(this.resultPictureBox)).EndInit();
            // Layout resumes inner containers first and the form last. Each PerformLayout applies
            // one pass now that every property is set.
            this.displayAsIconPanel.ResumeLayout(false);
            this.displayAsIconPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.iconPictureBox)).EndInit();
            this.mainPanel.ResumeLayout(false);
            this.mainPanel.PerformLayout();
            this.formatPanel.ResumeLayout(false);
            this.formatPanel.PerformLayout();
            this.optionPanel.ResumeLayout(false);
            this.optionPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

    }
        /// <summary>
        /// Only read in Dispose; it is disposed there when present.
        /// </summary>
        private IContainer components;
        private global::System.Windows.Forms.Label sourceLabel;
        private global::System.Windows.Forms.Label sourceValueLabel;
        private global::System.Windows.Forms.Label asLabel;
        /// <summary>
        /// Its items line up one-to-one with formatIds and formatDescriptions.
        /// </summary>
        private global::System.Windows.Forms.ListBox clipboardFormatList;
        private global::System.Windows.Forms.Label resultLabel;
        private global::System.Windows.Forms.Label dividerLabel;
        private global::System.Windows.Forms.PictureBox resultPictureBox;
        private global::System.Windows.Forms.Label formatDescriptionLabel;
        private global::System.Windows.Forms.Button okButton;
        private global::System.Windows.Forms.Button cancelButton;
        private global::System.Windows.Forms.CheckBox displayIconCheckBox;
        private global::System.Windows.Forms.Panel displayAsIconPanel;
        private global::System.Windows.Forms.Button changeIconButton;
        private global::System.Windows.Forms.Label iconLabel;
        private global::System.Windows.Forms.PictureBox iconPictureBox;
        private global::System.Windows.Forms.RadioButton pasteRadioButton;
        private global::System.Windows.Forms.RadioButton pasteLinkRadioButton;
        private global::System.Windows.Forms.Panel mainPanel;
        private global::System.Windows.Forms.Panel formatPanel;
        private global::System.Windows.Forms.Panel optionPanel;
}
