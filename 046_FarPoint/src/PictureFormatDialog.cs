/*
 * Shows a three-tab dialog for size, picture and alternative text that edits a spreadsheet
 * graphic. LoadGraphic clones the incoming graphic, gives the clone to the three panels, localizes
 * captions and sizes the tabs, and has to run before the dialog is shown. On OK the crop is
 * validated, each panel applies its edits to a second clone, and Graphic takes that clone only
 * when a panel reports a change. Leaving a tab is cancelled while its panel fails validation.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Spreadsheet.UI;

using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet;

using Brush = GrapeCity.Drawing.Brush;
using Color = GrapeCity.Spreadsheet.Color;
using Pen = System.Drawing.Pen;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

using System.Drawing.Printing;

using System.Resources;

using FarPoint.Win.Spread;
using System.Runtime.Versioning;



using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Data;

using FarPoint.Win;

/// <summary>
/// picture format dialog
/// </summary>
internal class PictureFormatDialog : System.Windows.Forms.Form
{
    FarPoint.Win.Spread.RalraNo spread;

    IGraphic graphic;

    public IGraphic Graphic
    {
        get
        {
            return graphic;
        }
    }

    #region user control

    private System.ComponentModel.IContainer components;
    private TabControl tabControl;
    private Button btnCancel;
    private Button btnOK;
    private TabPage tabSize;
    private TabPage tabPicture;

    private TabPage tabAltText;

    private PictureSize pictureSize;
    private PictureFormatPanel pictureFormat;
    private AltTextControl altTextControl;
    #endregion

    #region init

    public PictureFormatDialog(FarPoint.Win.Spread.RalraNo spread)
    {
        this.spread = spread;

        InitializeComponent();
    }
    #endregion

    /// <summary>
    /// Fixed-size tabs all get the width of the widest measured caption plus twice the tab
    /// control's left margin.
    /// </summary>
    internal void AdjustTabWidth()
    {
        int count = tabControl.TabPages.Count;

        tabControl.SizeMode = TabSizeMode.Fixed;

        Graphics g = this.CreateGraphics();

        float maxWidth = float.MinValue;

        for (int i = 0; i < count; i++)
        {
            SizeF sizeText = g.MeasureString(tabControl.TabPages[i].Text, Font);

            if (sizeText.Width > maxWidth)
                maxWidth = sizeText.Width;
        }

        g.Dispose();

        //tab header
        tabControl.ItemSize = new Size((int)maxWidth + 2 * tabControl.Margin.Left, 0);
    }

    public void LoadGraphic(IGraphic source)
    {
        // The panels receive the result of Clone() rather than source; callers read the edited
        // result from Graphic.
        graphic = ((GrapeCity.CalcEngine.ICloneable<IGraphic>)source).Clone();

        pictureSize.SetGraphic(graphic);

        pictureFormat.Initialize(graphic, spread);

        altTextControl.DisplayAltText(graphic.AlternateText);

        // Tab captions fall back to each panel's Text, and AdjustTabWidth measures the final
        // captions, so it runs after localizing.
        LocalizeTexts();

        AdjustTabWidth();
    }
    TableLayoutPanel tblMain;
    #region private method

    private void OnCancelClick(object sender, EventArgs e)
    {
        Close();
    }

    private void OnOkClick(object sender, EventArgs e)
    {
        IGraphic copy = ((GrapeCity.CalcEngine.ICloneable<IGraphic>)this.graphic).Clone();

        // A failed crop check returns without closing, so the dialog stays open for correction.
        if (!pictureFormat.ValidateCrop())
            return;

        bool changed  = this.pictureSize.ApplyToGraphic(ref copy); //Size

        // The non-short-circuit |= makes every panel apply its edits even after an earlier one
        // reported a change.
        changed |= pictureFormat.ApplyChanges(ref copy);

        changed |= altTextControl.ApplyAltText(copy);

        // Without changes Graphic stays the clone made in LoadGraphic; DialogResult is OK either
        // way.
        if (changed)
            graphic = copy;

        DialogResult = DialogResult.OK;

        Close();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void LocalizeTexts()
    {
        btnOK.Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(this, "PictureFormat.Ok", SpreadResources.ResourceStrings2.GetString("RalraNo.OK"));

        btnCancel.Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(this, "PictureFormat.Cancel", SpreadResources.ResourceStrings2.GetString("RalraNo.Cancel"));

        FarPoint.MultilingualResourcesManager resources = new FarPoint.MultilingualResourcesManager(typeof (PictureFormatDialog));

        this.Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(this, "PictureFormat.Caption", resources.GetString("Text"));

        tabSize.Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(this, "PictureFormat.Tab.Size", pictureSize.Text);

        tabPicture.Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(this, "PictureFormat.Tab.Picture", pictureFormat.Text);

        tabAltText.Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(this, "PictureFormat.Tab.AltText", altTextControl.Text);

        // The Deselecting handler is attached here, so tab validation applies only after
        // LoadGraphic has run.
        tabControl.Deselecting += OnTabDeselecting;
    }

    private void OnTabDeselecting(object sender, TabControlCancelEventArgs e)
    {
        // Each tab page holds its panel as its first control, and only panels implementing
        // IDataAcceptor can block leaving the tab.
        Control page = tabControl.SelectedTab.Controls[0];

        TabControlCancelEventArgs args = e;

        args.Cancel = page is IDataAcceptor  && !((IDataAcceptor)page).ValidateData() ;
    }
    #endregion

    /// <summary>
    /// Each tab page gets one docked panel; the tab control spans all three columns of the table's
    /// first row, and OK and Cancel sit in the two auto-sized columns of the second row.
    /// AcceptButton and CancelButton bind Enter and Esc to them, and btnCancel's DialogResult
    /// closes the dialog as cancelled.
    /// </summary>
    private void InitializeComponent()
    {
        altTextControl = new AltTextControl();

        pictureSize = new PictureSize();

        tabControl = new TabControl();

        tabSize = new TabPage();

        tabPicture = new TabPage();

        pictureFormat = new PictureFormatPanel();

        btnCancel = new Button();
        btnOK = new Button();

        tabAltText = new TabPage();

        tblMain = new TableLayoutPanel();

        altTextControl.SuspendLayout();
        tabControl.SuspendLayout();
        tabSize.SuspendLayout();
        tabPicture.SuspendLayout();
        tblMain.SuspendLayout();

        SuspendLayout();
        // pictureSize
        pictureSize.AutoSize = true;
        pictureSize.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        pictureSize.Dock = DockStyle.Fill;
        pictureSize.Location = new Point(3, 9);
        pictureSize.Name = "pictureSize";
        pictureSize.Size = new Size(414, 388);
        pictureSize.TabIndex = 0;
        // tabControl
        tblMain.SetColumnSpan(tabControl, 3);
        tabControl.Controls.Add(tabSize);
        tabControl.Controls.Add(tabPicture);
        tabControl.Controls.Add(tabAltText);
        tabControl.Dock = DockStyle.Fill;
        tabControl.Location = new Point(3, 3);
        tabControl.Name = "tabControl1";
        tabControl.SelectedIndex = 0;
        tabControl.Size = new Size(428, 426);
        tabControl.TabIndex = 1;
        // tabSize
        tabSize.Controls.Add(pictureSize);
        tabSize.Location = new Point(4, 22);
        tabSize.Name = "tabSize";
        tabSize.Padding = new Padding(3, 9, 3, 3);
        tabSize.Size = new Size(420, 400);
        tabSize.TabIndex = 0;
        tabSize.Text = "Size";
        tabSize.UseVisualStyleBackColor = true;
        // tabPicture
        tabPicture.Controls.Add(pictureFormat);
        tabPicture.Location = new Point(4, 22);
        tabPicture.Name = "tabPicture";
        tabPicture.Padding = new Padding(3, 9, 3, 3);
        tabPicture.Size = new Size(420, 400);
        tabPicture.TabIndex = 1;
        tabPicture.Text = "Picture";
        tabPicture.UseVisualStyleBackColor = true;
        // pictureFormat
        pictureFormat.AutoSize = true;
        pictureFormat.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        pictureFormat.Dock = DockStyle.Fill;
        pictureFormat.Location = new Point(3, 9);
        pictureFormat.Name = "pictureFormat";
        pictureFormat.Size = new Size(414, 388);
        pictureFormat.TabIndex = 0;
        // btnCancel
        btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        btnCancel.DialogResult = DialogResult.Cancel;
        btnCancel.Location = new Point(356, 435);
        btnCancel.Name = "btnCancel";
        btnCancel.Size = new Size(75, 23);
        btnCancel.TabIndex = 3;
        btnCancel.Text = "Cancel";
        btnCancel.UseVisualStyleBackColor = true;
        btnCancel.Click += OnCancelClick;
        // btnOK
        btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        btnOK.Location = new Point(275, 435);
        btnOK.Name = "btnOK";
        btnOK.Size = new Size(75, 23);
        btnOK.TabIndex = 2;
        btnOK.Text = "OK";
        btnOK.UseVisualStyleBackColor = true;
        btnOK.Click += OnOkClick;
        // altTextControl
        altTextControl.AutoSize = true;
        altTextControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        altTextControl.Dock = DockStyle.Fill;
        altTextControl.Location = new Point(3, 9);
        altTextControl.Name = "altTextControl";
        altTextControl.Size = new Size(414, 388);
        altTextControl.TabIndex = 0;
        // tabAltText
        tabAltText.Controls.Add(altTextControl);
        tabAltText.Location = new Point(0, 0);
        tabAltText.Name = "tabAlttext";
        tabAltText.Padding = new Padding(3, 9, 3, 3);
        tabAltText.Size = new Size(420, 400);
        tabAltText.TabIndex = 0;
        tabAltText.UseVisualStyleBackColor = true;
        // tblMain
        tblMain.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        tblMain.AutoSize = true;
        tblMain.ColumnCount = 3;
        tblMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        tblMain.ColumnStyles.Add(new ColumnStyle());
        tblMain.ColumnStyles.Add(new ColumnStyle());
        tblMain.Controls.Add(tabControl, 0, 0);
        tblMain.Controls.Add(btnOK, 1, 1);
        tblMain.Controls.Add(btnCancel, 2, 1);
        tblMain.Dock = DockStyle.Fill;
        tblMain.Location = new Point(0, 0);
        tblMain.Name = "tblMain";
        tblMain.RowCount = 2;
        tblMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        tblMain.RowStyles.Add(new RowStyle());
        tblMain.Size = new Size(434, 461);
        tblMain.TabIndex = 0;
        // FormatPictureForm
        MinimizeBox = false;
        MaximizeBox = false;
        AcceptButton = btnOK;
        AutoScaleDimensions = new SizeF(96F, 96F);
        AutoScaleMode = AutoScaleMode.Dpi;
        AutoSize = true;
        FormBorderStyle = FormBorderStyle.FixedSingle;
        AutoSizeMode = AutoSizeMode.GrowAndShrink;
        CancelButton = btnCancel;
        ClientSize = new Size(434, 461);
        Controls.Add(tblMain);
        MinimumSize = new Size(450, 500);
        Name = "FormatPictureForm";
        StartPosition = FormStartPosition.CenterParent;

        altTextControl.ResumeLayout(false);
        tabControl.ResumeLayout(false);
        tabSize.ResumeLayout(false);
        tabSize.PerformLayout();
        tabPicture.ResumeLayout(false);
        tabPicture.PerformLayout();
        tblMain.ResumeLayout(false);
        ResumeLayout(false);
        PerformLayout();
    }
}
