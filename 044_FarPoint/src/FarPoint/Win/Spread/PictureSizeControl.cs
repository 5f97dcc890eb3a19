/*
 * A WinForms panel that edits a picture's size as pixel height and width and as percent scale, for
 * one bound IGraphic. BindGraphic reads the graphic's size, treats it as units of 96 per inch and
 * converts it to pixels with the image's DPI, fills the boxes, then attaches the change handlers.
 * An edit to a pixel box recomputes the scale boxes through SetScaleHeightScaleWidth, and an edit
 * to a scale box recomputes the pixel boxes through SetWidthHeight; both detach the value handlers
 * while they write, so their own updates don't fire back. Image pixel size and DPI are loaded
 * lazily and cached, and ApplyTo writes the edited size back only after _hasChanged has been set.
 */
using System;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using FarPoint;
using FarPoint.Win;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;

/// <summary>
/// Represents the picture size options.
/// </summary>
internal class PictureSizeControl : UserControl
{
    /// <summary>
    /// Set by Initialize; the lazy image-info getters and the non-relative size math read its Width
    /// and Height, so a graphic must be bound before any of them run.
    /// </summary>
    private IGraphic _picture = null;
    /// <summary>
    /// Set by every edit handler, checkbox change and reset; while it is false, ApplyTo leaves the
    /// graphic untouched.
    /// </summary>
    private bool _hasChanged = false;
    /// <summary>
    /// Null until LoadImageInfo runs, which the DpiX and DpiY getters trigger on first read; it
    /// fills both DPI fields and both pixel sizes at once.
    /// </summary>
    private double? _dpiX = null;
    private double? _dpiY = null;
    /// <summary>
    /// Cached bitmap conversion of the graphic; once non-null, LoadImageInfo reuses it instead of
    /// converting again.
    /// </summary>
    private BitmapSource _bitmapSource = null;
    private int? _imageHeight = null;
    private int? _imageWidth = null;
    private decimal _sizeFactor;
    private double _widthHeightRatio = 1.0;

    #region Meta Data

    private const string strScale = "%";

    #endregion

    private decimal _horizontalDpiReferenceFactor = 2348;

    private decimal _verticalDpiDividend = 10675;

    /// <summary>
    /// While true, both value-changed handlers return at once; the reset path sets it around its
    /// own assignments.
    /// </summary>
    private bool _isInitializing;

    private decimal _global100Percent = 1;

    private System.ComponentModel.IContainer _components;

    /// <summary>
    /// Initializes a new instance of the <see cref="PictureSizeControl"/> class.
    /// </summary>
    public PictureSizeControl()
    {
        // Only builds the layout and sets ranges; handlers are attached later in BindGraphic, so
        // the values set here trigger no recalculation.
        InitializeControls();
    }

    #region Initialization

    /// <summary>
    /// Lays out a six-column table whose third and sixth columns share the spare width, and eleven
    /// rows whose tenth takes extra height so the Reset button sits at the bottom. The TabIndex
    /// values assigned a second time near the end replace the first ones and set the tab order row
    /// by row.
    /// </summary>
    private void InitializeComponent()
    {
        this.tblMain = new System.Windows.Forms.TableLayoutPanel();
        this.lblSizeRotate = new UnderlinedLabel();
        this.lblScale = new UnderlinedLabel();
        this.lblH = new System.Windows.Forms.Label();
        this.lblHv = new System.Windows.Forms.Label();
        this.lblW = new System.Windows.Forms.Label();
        this.cboR = new SuffixNumericUpDown();
        this.cboHeight = new SuffixNumericUpDown();
        this.cboWidth = new SuffixNumericUpDown();
        this.lblHe = new System.Windows.Forms.Label();
        this.lblWi = new System.Windows.Forms.Label();
        this.cboScaleHeight = new SuffixNumericUpDown();
        this.cboScaleWidth = new SuffixNumericUpDown();
        this.chkLockAspectRatio = new System.Windows.Forms.CheckBox();
        this.chkRelativeOriginalSize = new System.Windows.Forms.CheckBox();
        this.lblOriginalSize = new UnderlinedLabel();
        this.lblOriginalH = new System.Windows.Forms.Label();
        this.lblOriginalHV = new System.Windows.Forms.Label();
        this.lblOriginalW = new System.Windows.Forms.Label();
        this.lblOriginalWV = new System.Windows.Forms.Label();
        this.btnReset = new System.Windows.Forms.Button();
        this.tblMain.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.cboHeight)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.cboWidth)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.cboScaleHeight)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.cboScaleWidth)).BeginInit();
        this.SuspendLayout();

        // 
        // tblMain
        // 
        this.tblMain.AutoSize = true;
        this.tblMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tblMain.ColumnCount = 6;
        this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.tblMain.Controls.Add(this.lblSizeRotate, 0, 0);
        this.tblMain.Controls.Add(this.lblScale, 0, 3);
        this.tblMain.Controls.Add(this.lblHv, 0, 1);
        this.tblMain.Controls.Add(this.lblW, 3, 1);
        this.tblMain.Controls.Add(this.cboHeight, 1, 1);
        this.tblMain.Controls.Add(this.cboWidth, 4, 1);
        this.tblMain.Controls.Add(this.lblH, 0, 2);
        this.tblMain.Controls.Add(this.cboR, 1, 2);
        this.tblMain.Controls.Add(this.lblHe, 0, 4);
        this.tblMain.Controls.Add(this.lblWi, 3, 4);
        this.tblMain.Controls.Add(this.cboScaleHeight, 1, 4);
        this.tblMain.Controls.Add(this.cboScaleWidth, 4, 4);
        this.tblMain.Controls.Add(this.chkLockAspectRatio, 0, 5);
        this.tblMain.Controls.Add(this.chkRelativeOriginalSize, 0, 6);
        this.tblMain.Controls.Add(this.lblOriginalSize, 0, 7);
        this.tblMain.Controls.Add(this.lblOriginalH, 0, 8);
        this.tblMain.Controls.Add(this.lblOriginalHV, 1, 8);
        this.tblMain.Controls.Add(this.lblOriginalW, 3, 8);
        this.tblMain.Controls.Add(this.lblOriginalWV, 4, 8);

        this.tblMain.Controls.Add(this.btnReset, 0, 10);
        this.tblMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblMain.Location = new System.Drawing.Point(0, 0);
        this.tblMain.Name = "tblMain";
        this.tblMain.RowCount = 11;
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMain.Size = new System.Drawing.Size(281, 191);
        this.tblMain.TabIndex = 0;
        // 
        // lblSizeRotate
        // 
        this.lblSizeRotate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        this.lblSizeRotate.AutoSize = true;
        this.tblMain.SetColumnSpan(this.lblSizeRotate, 6);
        this.lblSizeRotate.Location = new System.Drawing.Point(3, 0);
        this.lblSizeRotate.Name = "lblSizeRotate";
        this.lblSizeRotate.Size = new System.Drawing.Size(275, 13);
        this.lblSizeRotate.TabIndex = 1;
        this.lblSizeRotate.Text = "Size and rotate";
        this.lblSizeRotate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // lblScale
        // 
        this.lblScale.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        this.lblScale.AutoSize = true;
        this.tblMain.SetColumnSpan(this.lblScale, 6);
        this.lblScale.Location = new System.Drawing.Point(3, 39);
        this.lblScale.Name = "lblScale";
        this.lblScale.Size = new System.Drawing.Size(275, 13);
        this.lblScale.TabIndex = 5;
        this.lblScale.Text = "Scale";
        this.lblScale.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // lblH
        // 
        this.lblH.AutoSize = true;
        this.lblH.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblH.Location = new System.Drawing.Point(15, 16);
        this.lblH.Margin = new System.Windows.Forms.Padding(15, 3, 3, 3);
        this.lblH.Name = "lblH";
        this.lblH.Size = new System.Drawing.Size(38, 20);
        this.lblH.TabIndex = 1;
        this.lblH.Text = "Ro&tation";
        this.lblH.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.lblH.Enabled = false;
        // 
        // lblHv
        // 
        this.lblHv.AutoSize = true;
        this.lblHv.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblHv.Location = new System.Drawing.Point(15, 16);
        this.lblHv.Margin = new System.Windows.Forms.Padding(15, 3, 3, 3);
        this.lblHv.Name = "lblH";
        this.lblHv.Size = new System.Drawing.Size(38, 20);
        this.lblHv.TabIndex = 1;
        this.lblHv.Text = "Height";
        this.lblHv.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // lblW
        // 
        this.lblW.AutoSize = true;
        this.lblW.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblW.Location = new System.Drawing.Point(157, 16);
        this.lblW.Margin = new System.Windows.Forms.Padding(15, 3, 3, 3);
        this.lblW.Name = "lblW";
        this.lblW.Size = new System.Drawing.Size(35, 20);
        this.lblW.TabIndex = 3;
        this.lblW.Text = "Width";
        this.lblW.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // cboR
        // 
        this.cboR.CurrencyFormat = false;
        this.cboR.Location = new System.Drawing.Point(59, 16);
        this.cboR.Name = "cboR";
        this.cboR.Size = new System.Drawing.Size(80, 20);
        this.cboR.TabIndex = 2;
        this.cboR.ResetOnInvalid = false;
        this.cboR.Suffix = null;
        this.cboR.Enabled = false;
        // 
        // cboHeight
        // 
        this.cboHeight.CurrencyFormat = false;
        this.cboHeight.Location = new System.Drawing.Point(59, 16);
        this.cboHeight.Name = "cboHeight";
        this.cboHeight.Size = new System.Drawing.Size(80, 20);
        this.cboHeight.TabIndex = 2;
        this.cboHeight.ResetOnInvalid = false;
        this.cboHeight.Suffix = null;
        // 
        // cboWidth
        // 
        this.cboWidth.CurrencyFormat = false;
        this.cboWidth.Location = new System.Drawing.Point(198, 16);
        this.cboWidth.Name = "cboWidth";
        this.cboWidth.Size = new System.Drawing.Size(80, 20);
        this.cboWidth.TabIndex = 4;
        this.cboWidth.ResetOnInvalid = false;
        this.cboWidth.Suffix = null;
        // 
        // lblHe
        // 
        this.lblHe.AutoSize = true;
        this.lblHe.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblHe.Location = new System.Drawing.Point(15, 55);
        this.lblHe.Margin = new System.Windows.Forms.Padding(15, 3, 3, 3);
        this.lblHe.Name = "lblHe";
        this.lblHe.Size = new System.Drawing.Size(38, 20);
        this.lblHe.TabIndex = 6;
        this.lblHe.Text = "Height";
        this.lblHe.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // lblWi
        // 
        this.lblWi.AutoSize = true;
        this.lblWi.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblWi.Location = new System.Drawing.Point(157, 55);
        this.lblWi.Margin = new System.Windows.Forms.Padding(15, 3, 3, 3);
        this.lblWi.Name = "lblWi";
        this.lblWi.Size = new System.Drawing.Size(35, 20);
        this.lblWi.TabIndex = 8;
        this.lblWi.Text = "Width";
        this.lblWi.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // cboScaleHeight
        // 
        this.cboScaleHeight.CurrencyFormat = false;
        this.cboScaleHeight.Location = new System.Drawing.Point(59, 55);
        this.cboScaleHeight.Name = "cboScaleHeight";
        this.cboScaleHeight.Size = new System.Drawing.Size(80, 20);
        this.cboScaleHeight.TabIndex = 7;
        this.cboScaleHeight.ResetOnInvalid = false;
        this.cboScaleHeight.Suffix = null;
        // 
        // cboScaleWidth
        // 
        this.cboScaleWidth.CurrencyFormat = false;
        this.cboScaleWidth.Location = new System.Drawing.Point(198, 55);
        this.cboScaleWidth.Name = "cboScaleWidth";
        this.cboScaleWidth.Size = new System.Drawing.Size(80, 20);
        this.cboScaleWidth.TabIndex = 9;
        this.cboScaleWidth.ResetOnInvalid = false;
        this.cboScaleWidth.Suffix = null;
        // 
        // chkLockAspectRatio
        // 
        this.chkLockAspectRatio.AutoSize = true;
        this.tblMain.SetColumnSpan(this.chkLockAspectRatio, 6);
        this.chkLockAspectRatio.Location = new System.Drawing.Point(18, 81);
        this.chkLockAspectRatio.Margin = new System.Windows.Forms.Padding(18, 3, 3, 3);
        this.chkLockAspectRatio.Name = "chkLockAspectRatio";
        this.chkLockAspectRatio.Size = new System.Drawing.Size(108, 17);
        this.chkLockAspectRatio.TabIndex = 10;
        this.chkLockAspectRatio.Text = "Lock aspect ratio";
        this.chkLockAspectRatio.UseVisualStyleBackColor = true;
        // 
        // chkRelativeOriginalSize
        // 
        this.chkRelativeOriginalSize.AutoSize = true;
        this.tblMain.SetColumnSpan(this.chkRelativeOriginalSize, 6);
        this.chkRelativeOriginalSize.Location = new System.Drawing.Point(18, 104);
        this.chkRelativeOriginalSize.Margin = new System.Windows.Forms.Padding(18, 3, 3, 3);
        this.chkRelativeOriginalSize.Name = "chkRelativeOriginalSize";
        this.chkRelativeOriginalSize.Size = new System.Drawing.Size(169, 17);
        this.chkRelativeOriginalSize.TabIndex = 10;
        this.chkRelativeOriginalSize.Text = "Relative to original picture size";
        this.chkRelativeOriginalSize.UseVisualStyleBackColor = true;
        // 
        // lblOriginalSize
        // 
        this.lblOriginalSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        this.lblOriginalSize.AutoSize = true;
        this.tblMain.SetColumnSpan(this.lblOriginalSize, 6);
        this.lblOriginalSize.Location = new System.Drawing.Point(3, 124);
        this.lblOriginalSize.Name = "lblOriginalSize";
        this.lblOriginalSize.Size = new System.Drawing.Size(275, 13);
        this.lblOriginalSize.TabIndex = 0;
        this.lblOriginalSize.Text = "Original size";
        this.lblOriginalSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // lblOriginalH
        // 
        this.lblOriginalH.AutoSize = true;
        this.lblOriginalH.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblOriginalH.Location = new System.Drawing.Point(15, 146);
        this.lblOriginalH.Margin = new System.Windows.Forms.Padding(15, 9, 3, 3);
        this.lblOriginalH.Name = "lblOriginalH";
        this.lblOriginalH.Size = new System.Drawing.Size(38, 13);
        this.lblOriginalH.TabIndex = 1;
        this.lblOriginalH.Text = "Height";
        this.lblOriginalH.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // lblOriginalHV
        // 
        this.lblOriginalHV.AutoSize = true;
        this.lblOriginalHV.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblOriginalHV.Location = new System.Drawing.Point(59, 146);
        this.lblOriginalHV.Margin = new System.Windows.Forms.Padding(3, 9, 3, 3);
        this.lblOriginalHV.Name = "lblOriginalHV";
        this.lblOriginalHV.Size = new System.Drawing.Size(0, 13);
        this.lblOriginalHV.TabIndex = 1;
        this.lblOriginalHV.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // lblOriginalW
        // 
        this.lblOriginalW.AutoSize = true;
        this.lblOriginalW.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblOriginalW.Location = new System.Drawing.Point(157, 146);
        this.lblOriginalW.Margin = new System.Windows.Forms.Padding(15, 9, 3, 3);
        this.lblOriginalW.Name = "lblOriginalW";
        this.lblOriginalW.Size = new System.Drawing.Size(35, 13);
        this.lblOriginalW.TabIndex = 1;
        this.lblOriginalW.Text = "Width";
        this.lblOriginalW.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // lblOriginalWV
        // 
        this.lblOriginalWV.AutoSize = true;
        this.lblOriginalWV.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblOriginalWV.Location = new System.Drawing.Point(198, 146);
        this.lblOriginalWV.Margin = new System.Windows.Forms.Padding(3, 9, 3, 3);
        this.lblOriginalWV.Name = "lblOriginalWV";
        this.lblOriginalWV.Size = new System.Drawing.Size(0, 13);
        this.lblOriginalWV.TabIndex = 1;
        this.lblOriginalWV.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // btnReset
        // 
        this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
        this.btnReset.AutoSize = true;
        this.btnReset.MinimumSize = new System.Drawing.Size(75, 0);
        this.tblMain.SetColumnSpan(this.btnReset, 6);
        this.btnReset.Location = new System.Drawing.Point(198, 165);
        this.btnReset.Name = "btnReset";
        this.btnReset.TabIndex = 11;
        this.btnReset.Text = "Re&set";
        // 
        // tblMain
        // 
        this.tblMain.TabIndex = 0;
        // 
        // lblSizeRotate
        // 
        this.lblSizeRotate.TabIndex = 1;
        // 
        // lblHv
        // 
        this.lblHv.TabIndex = 2;
        // 
        // cboHeight
        // 
        this.cboHeight.TabIndex = 3;
        // 
        // lblW
        // 
        this.lblW.TabIndex = 4;
        // 
        // cboWidth
        // 
        this.cboWidth.TabIndex = 5;
        // 
        // lblH
        // 
        this.lblH.TabIndex = 6;
        // 
        // cboR
        // 
        this.cboR.TabIndex = 7;
        // 
        // lblScale
        // 
        this.lblScale.TabIndex = 8;
        // 
        // lblHe
        // 
        this.lblHe.TabIndex = 9;
        // 
        // cboScaleHeight
        // 
        this.cboScaleHeight.TabIndex = 10;
        // 
        // lblWi
        // 
        this.lblWi.TabIndex = 11;
        // 
        // cboScaleWidth
        // 
        this.cboScaleWidth.TabIndex = 12;
        // 
        // chkLockAspectRatio
        // 
        this.chkLockAspectRatio.TabIndex = 13;
        // 
        // chkRelativeOriginalSize
        // 
        this.chkRelativeOriginalSize.TabIndex = 14;
        // 
        // btnReset
        // 
        this.btnReset.TabIndex = 15;
        // 
        // PictureSize
        // 
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
        this.AutoSize = true;
        this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.Controls.Add(this.tblMain);
        this.Name = "PictureSize";
        this.Size = new System.Drawing.Size(281, 191);
        this.tblMain.ResumeLayout(false);
        this.tblMain.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.cboHeight)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.cboWidth)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.cboScaleHeight)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.cboScaleWidth)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    private System.Windows.Forms.TableLayoutPanel tblMain;
    private UnderlinedLabel lblSizeRotate;
    private UnderlinedLabel lblScale;
    private UnderlinedLabel lblOriginalSize;
    private System.Windows.Forms.Label lblH;
    private System.Windows.Forms.Label lblHv;
    private System.Windows.Forms.Label lblW;
    private System.Windows.Forms.Label lblHe;
    private System.Windows.Forms.Label lblWi;
    private System.Windows.Forms.Label lblOriginalH;
    private System.Windows.Forms.Label lblOriginalHV;
    private System.Windows.Forms.Label lblOriginalW;
    private System.Windows.Forms.Label lblOriginalWV;
    private SuffixNumericUpDown cboR;
    private SuffixNumericUpDown cboHeight;
    private SuffixNumericUpDown cboWidth;
    private SuffixNumericUpDown cboScaleHeight;
    private SuffixNumericUpDown cboScaleWidth;
    private System.Windows.Forms.CheckBox chkLockAspectRatio;
    private System.Windows.Forms.CheckBox chkRelativeOriginalSize;
    private System.Windows.Forms.Button btnReset;

    /// <summary>
    /// Binds the graphic and fills the boxes. With blnReset it restores the image's own pixel size
    /// at 100% scale; otherwise it loads the graphic's current size and localizes the labels.
    /// FindForm returns null while the control isn't yet on a form.
    /// </summary>
    private void Initialize(IGraphic graphic, bool blnReset = false)
    {
        _picture = graphic;

        Form originalForm = FindForm();
        MultilingualResourcesManager res = new MultilingualResourcesManager(typeof(PictureSizeControl));

        if (blnReset)
        {
            // The handler guard stops these four assignments from recomputing each other, so the
            // two pixel values and the two 100% scales stay as set.
            _isInitializing = true;
            cboWidth.Value = PixelWidth;
            cboHeight.Value = PixelHeight;
            cboScaleHeight.Value = 100;
            cboScaleWidth.Value = 100;
            _isInitializing = false;
        }
        else
        {
            // Only the first binding localizes; a reset keeps the texts already set.
            MakeLabelsLocalizable(originalForm, res);

            // actually initializing the values
            cboWidth.Value = Convert.ToDecimal(graphic.Width / 96d * DpiX);
            // Graphic units are converted to pixels as units / 96 * DPI: a height of 192 at a DpiY
            // of 144 gives 288.
            cboHeight.Value = Convert.ToDecimal(graphic.Height / 96d * DpiY);
            // When relative, scale is the converted size over the image pixel size, times 100: 96
            // units at 96 DPI against a 192-pixel image gives 50. Math.Max(1, ...) keeps a zero
            // pixel size from dividing by zero.
            cboScaleHeight.Value = (graphic.RelativeOriginalSize) ? Convert.ToDecimal(graphic.Height / 96d * DpiX) / (decimal)Math.Max(1, PixelHeight) * 100 : 100;
            cboScaleWidth.Value = (graphic.RelativeOriginalSize) ? Convert.ToDecimal(graphic.Width / 96d * DpiY) / (decimal)Math.Max(1, PixelWidth) * 100 : 100;
            // Height-to-width ratio of the image when relative, otherwise 1.
            _widthHeightRatio = (graphic.RelativeOriginalSize) ? (double)PixelHeight / (double)PixelWidth : 1;
        }

        // text elements
        lblOriginalHV.Text = Localizer.Instance.GetLocalizedText(originalForm, "PictureFormat.Tab.Size.OriginalSize.Hight",
            string.Format(res.GetString("FormatValue"), PixelHeight.ToString()));
        // The original-size labels show the image pixel size and are refreshed on reset as well as
        // on first binding.
        lblOriginalWV.Text = Localizer.Instance.GetLocalizedText(originalForm, "PictureFormat.Tab.Size.OriginalSize.Width",
            string.Format(res.GetString("FormatValue"), PixelWidth.ToString()));
    }

    /// <summary>
    /// Lazily loaded on first read; after LoadImageInfo, both DPI fields are always non-null, so
    /// the cast holds.
    /// </summary>
    public double DpiX
    {
        get
        {
            if (_dpiX == null)
            {
                LoadImageInfo(_picture);
            }
            return (double)_dpiX;
        }
    }

    public double DpiY
    {
        get
        {
            if (_dpiY == null)
            {
                LoadImageInfo(_picture);
            }
            return (double)_dpiY;
        }
    }

    /// <summary>
    /// Takes the DPI and pixel size from the bitmap when the conversion yields one. Otherwise it
    /// assumes 96 DPI and derives the pixel size from the graphic's units, which at 96 DPI equals
    /// those units rounded.
    /// </summary>
    private void LoadImageInfo(IGraphic graphic)
    {
        if (_bitmapSource == null)
        {
            this._bitmapSource = HeaderFooterDialog.ToBitmapSource(graphic);
        }
        if (_bitmapSource != null)
        {
            this._imageHeight = _bitmapSource.PixelHeight;
            this._imageWidth = _bitmapSource.PixelWidth;
            this._dpiX = _bitmapSource.DpiX;
            this._dpiY = _bitmapSource.DpiY;
        }
        else
        {
            // Both DPI fields must be set before the size lines below, because those lines read
            // DpiY and DpiX; if the fields were still null, the getters would call back into this
            // method.
            this._dpiX = 96;
            this._dpiY = 96;
            this._imageHeight = (int)Math.Round(this._picture.Height / 96d * DpiY);
            this._imageWidth = (int)Math.Round(this._picture.Width / 96d * DpiX);
        }
    }

    /// <summary>
    /// Lazily loaded like the DPI getters; LoadImageInfo always sets both pixel sizes.
    /// </summary>
    public int PixelHeight
    {
        get
        {
            if (_imageHeight == null)
            {
                LoadImageInfo(_picture);
            }
            return (int)_imageHeight;
        }
    }

    public int PixelWidth
    {
        get
        {
            if (_imageWidth == null)
            {
                LoadImageInfo(_picture);
            }
            return (int)_imageWidth;
        }
    }

    /// <summary>
    /// Builds the layout, then sets whole-pixel steps, the ranges and the percent suffix, and
    /// starts both scales at 100.
    /// </summary>
    private void InitializeControls()
    {
        InitializeComponent();

        cboHeight.DecimalPlaces = 0;
        cboWidth.DecimalPlaces = 0;
        //
        // value ranges
        cboHeight.Minimum = 0;
        cboWidth.Minimum = 0;
        // The full decimal range in both directions means computed sizes and scales assigned later
        // fall inside Minimum and Maximum, where NumericUpDown would otherwise throw.
        cboHeight.Maximum = Decimal.MaxValue;
        cboWidth.Maximum = Decimal.MaxValue;
        cboScaleWidth.Maximum = Decimal.MaxValue;
        cboScaleHeight.Maximum = Decimal.MaxValue;
        cboHeight.Minimum = Decimal.MinValue;
        cboWidth.Minimum = Decimal.MinValue;
        cboScaleWidth.Minimum = Decimal.MinValue;
        cboScaleHeight.Minimum = Decimal.MinValue;
        cboHeight.Increment = 1;
        cboWidth.Increment = 1;
        //
        // string additions
        cboScaleWidth.Suffix = strScale;
        cboScaleHeight.Suffix = strScale;
        //
        cboScaleWidth.Value = 100;
        cboScaleHeight.Value = 100;
    }

    /// <summary>
    /// Called once, from the end of BindGraphic, after all values are loaded, so the initial fill
    /// raises no recalculation.
    /// </summary>
    private void AttachHandlers()
    {
        btnReset.Click += new EventHandler(Reset_Click);
        chkRelativeOriginalSize.CheckedChanged += new EventHandler(RelativeOriginalSize_CheckedChanged);
        chkLockAspectRatio.CheckedChanged += new EventHandler(LockAspectRatio_CheckedChanged);
        ToggleValueHandlers(true);
    }

    /// <summary>
    /// Each text comes from Localizer under a fixed key, with the resource string passed as the
    /// fallback.
    /// </summary>
    private void MakeLabelsLocalizable(Form originalForm, MultilingualResourcesManager res)
    {
        this.Text = Localizer.Instance.GetLocalizedText(originalForm, "PictureFormat.Tab.Size.Text", res.GetString("Size.Text"));
        lblSizeRotate.Text = Localizer.Instance.GetLocalizedText(originalForm, "PictureFormat.Tab.Size.SizeAndRotate", res.GetString("Sizeandrotate.Text"));
        lblHe.Text = Localizer.Instance.GetLocalizedText(originalForm, "PictureFormat.Tab.Size.SizeAndRotate.Height", res.GetString("Height.Text"));
        lblWi.Text = Localizer.Instance.GetLocalizedText(originalForm, "PictureFormat.Tab.Size.SizeAndRotate.Width", res.GetString("Width.Text"));
        lblH.Text = Localizer.Instance.GetLocalizedText(originalForm, "PictureFormat.Tab.Size.SizeAndRotate.Rotate", res.GetString("lblRotate"));
        lblScale.Text = Localizer.Instance.GetLocalizedText(originalForm, "PictureFormat.Tab.Size.Scale", res.GetString("Scale.Text"));
        lblHv.Text = Localizer.Instance.GetLocalizedText(originalForm, "PictureFormat.Tab.Size.Scale.Height", res.GetString("Height.Text2"));
        lblW.Text = Localizer.Instance.GetLocalizedText(originalForm, "PictureFormat.Tab.Size.Scale.Width", res.GetString("Width.Text2"));
        chkLockAspectRatio.Text = Localizer.Instance.GetLocalizedText(originalForm, "PictureFormat.Tab.Size.Scale.LockAspectRatio", res.GetString("Lockaspectratio.Text"));
        chkRelativeOriginalSize.Text = Localizer.Instance.GetLocalizedText(originalForm, "PictureFormat.Tab.Size.Scale.RelativeToOriginalSize", res.GetString("chkRelativeToOriginal"));
        lblOriginalSize.Text = Localizer.Instance.GetLocalizedText(originalForm, "PictureFormat.Tab.Size.OriginalSize", res.GetString("lblOriginalSize"));
        lblOriginalH.Text = Localizer.Instance.GetLocalizedText(originalForm, "PictureFormat.Tab.Size.OriginalSize.Hight", res.GetString("lblOriginalH"));
        lblOriginalW.Text = Localizer.Instance.GetLocalizedText(originalForm, "PictureFormat.Tab.Size.OriginalSize.Width", res.GetString("lblOriginalW"));
        btnReset.Text = Localizer.Instance.GetLocalizedText(originalForm, "PictureFormat.Tab.Size.Reset", res.GetString("btnReset"));
    }

    #endregion

    /// <summary>
    /// Initializes the picture size.
    /// </summary>
    /// <param name="graphic">Shape contains the picture.</param>
    public void BindGraphic(IGraphic graphic)
    {
        // Flow: load the values, set both checkboxes, enforce the lock if set, then attach
        // handlers. The checkbox assignments come before AttachHandlers, so they don't mark the
        // control as changed.
        Initialize(graphic, false);

        chkRelativeOriginalSize.Checked = graphic.RelativeOriginalSize;
        chkLockAspectRatio.Checked = graphic.LockAspectRatio;

        if (graphic.LockAspectRatio)
        {
            double? intScaleWidth = Convert.ToDouble(cboScaleWidth.Value);
            double? intScaleHeight = Convert.ToDouble(cboScaleHeight.Value);

            if (intScaleWidth != null && intScaleHeight != null)
            {
                // The larger of the two scales wins and is copied to the other side: 120% width
                // and 100% height become 120% for both. A tie uses height.
                if (intScaleWidth > intScaleHeight)
                {
                    SetWidthHeight((double)intScaleWidth, true, true, graphic.RelativeOriginalSize);
                }
                else
                {
                    SetWidthHeight((double)intScaleHeight, false, true, graphic.RelativeOriginalSize);
                }
            }

            // SetWidthHeight leaves the value handlers attached; AttachHandlers attaches them below.
            ToggleValueHandlers(false);
        }

        AttachHandlers();
    }

    /// <summary>
    /// Updates the shape according to the new settings.
    /// </summary>
    /// <param name="picture">Shape contains the picture.</param>
    /// <returns>True if any changes have been made; otherwise False.</returns>
    public bool ApplyTo(ref IGraphic picture)
    {
        // Nothing is written back unless an edit, checkbox change or reset has happened and both
        // the bound graphic and the argument are non-null.
        if (!_hasChanged || _picture == null || picture == null)
        {
            return false;
        }

        // Converts pixels back to units as pixels * 96 / DPI, rounding half to even, with a
        // minimum of 1: 288 pixels at a DpiX of 144 gives 192.
        picture.Width = Math.Max(1, (int)Math.Round(Convert.ToDouble(cboWidth.Value) * 96 / DpiX, MidpointRounding.ToEven));
        picture.Height = Math.Max(1, (int)Math.Round(Convert.ToDouble(cboHeight.Value) * 96 / DpiY, MidpointRounding.ToEven));
        picture.LockAspectRatio = chkLockAspectRatio.Checked;
        picture.RelativeOriginalSize = chkRelativeOriginalSize.Checked;
        return true;
    }

    #region Events

    /// <summary>
    /// Adding or removing with a new delegate instance works because delegates compare by target
    /// and method. Each attach must be paired with one detach, or a handler would run twice per
    /// change.
    /// </summary>
    private void ToggleValueHandlers(bool attach = true)
    {
        if (attach)
        {
            cboHeight.ValueChanged += new EventHandler(cbo_ValueChanged);
            cboWidth.ValueChanged += new EventHandler(cbo_ValueChanged);
            cboScaleHeight.ValueChanged += new EventHandler(ScaleValueChanged);
            cboScaleWidth.ValueChanged += new EventHandler(ScaleValueChanged);
            return;
        }

        cboHeight.ValueChanged -= new EventHandler(cbo_ValueChanged);
        cboWidth.ValueChanged -= new EventHandler(cbo_ValueChanged);
        cboScaleHeight.ValueChanged -= new EventHandler(ScaleValueChanged);
        cboScaleWidth.ValueChanged -= new EventHandler(ScaleValueChanged);
    }

    /// <summary>
    /// A pixel box changed: recompute the matching scale, and the other side too when the aspect
    /// ratio is locked.
    /// </summary>
    private void cbo_ValueChanged(object sender, EventArgs e)
    {
        if (_isInitializing)
            return;

        SuffixNumericUpDown cboSender = sender as SuffixNumericUpDown;
        if (cboSender == null && String.IsNullOrEmpty(cboSender.Text))
            return;

        // The sender decides the side, with the width box meaning width.
        SetScaleHeightScaleWidth(Convert.ToDouble(cboSender.Value), 
                                 (cboSender == cboWidth), 
                                 this.chkLockAspectRatio.Checked, 
                                 this.chkRelativeOriginalSize.Checked);
        this._hasChanged = true;
    }

    /// <summary>
    /// A scale box changed: recompute the matching pixel size, and the other side too when locked.
    /// </summary>
    private void ScaleValueChanged(object sender, EventArgs e)
    {
        if (_isInitializing)
            return;

        SuffixNumericUpDown cboSender = sender as SuffixNumericUpDown;
        if (cboSender == null && String.IsNullOrEmpty(cboSender.Text))
            return;

        SetWidthHeight(Convert.ToDouble(cboSender.Value), 
                       (cboSender == cboScaleWidth), 
                       this.chkLockAspectRatio.Checked, 
                       this.chkRelativeOriginalSize.Checked);
        this._hasChanged = true;
    }

    /// <summary>
    /// Re-expresses the current pixel sizes as percentages of the new reference without changing
    /// the sizes. Handlers are detached so these writes don't recompute the pixel boxes.
    /// </summary>
    private void RelativeOriginalSize_CheckedChanged(object sender, EventArgs e)
    {
        ToggleValueHandlers(false);

        if (chkRelativeOriginalSize.Checked)
        {
            // Checked: relative to the image's pixel size, so a width of 288 on a 576-pixel image
            // shows 50.
            cboScaleWidth.Value = (Convert.ToDecimal(cboWidth.Value) / (decimal)Math.Max(1, PixelWidth)) * 100;
            cboScaleHeight.Value = (Convert.ToDecimal(cboHeight.Value) / (decimal)Math.Max(1, PixelHeight)) * 100;
        }
        else
        {
            // Unchecked: relative to the graphic's current size in pixels, so 288 against 192
            // units at a DpiX of 144 (288 pixels) shows 100.
            cboScaleWidth.Value = Convert.ToDecimal(Convert.ToDouble(cboWidth.Value) / Math.Max(1, (double)_picture.Width / 96 * DpiX) * 100);
            cboScaleHeight.Value = Convert.ToDecimal(Convert.ToDouble(cboHeight.Value) / Math.Max(1, (double)_picture.Height / 96 * DpiY) * 100);
        }
        _hasChanged = true;

        ToggleValueHandlers(true);
    }

    /// <summary>
    /// Only marks a change; the lock takes effect on the next edit of a box.
    /// </summary>
    private void LockAspectRatio_CheckedChanged(object sender, EventArgs e)
    {
        _hasChanged = true;
    }

    /// <summary>
    /// Restores the image's pixel size and 100% scales, with both the detached handlers and the
    /// initializing guard keeping the boxes from recomputing.
    /// </summary>
    private void Reset_Click(object sender, EventArgs e)
    {
        ToggleValueHandlers(false);
        Initialize(_picture, true);
        _hasChanged = true;
        ToggleValueHandlers(true);
    }

    #endregion

    /// <summary>
    /// value is a percentage. The reference size is the image pixel size when relative, otherwise
    /// the graphic's current size converted to pixels.
    /// </summary>
    private void SetWidthHeight(double value, bool isWidth, bool isLockAspectRatio, bool isRelativeOriginalSize)
    {
        ToggleValueHandlers(false);

        SuffixNumericUpDown targetControl = isWidth ? cboWidth : cboHeight;

        int pictureOriginalSize = isWidth ? PixelWidth : PixelHeight;
        int originalSize = (int)Math.Round(isRelativeOriginalSize ? 
            pictureOriginalSize : 
            isWidth ? 
                this._picture.Width / 96d * DpiX : 
                this._picture.Height / 96d * DpiY);

        // The int cast truncates: a reference of 300 at 33% gives 99, and at 50% gives 150.
        targetControl.Value = (int)(originalSize * value / 100);

        // Locked: the other scale box gets the same percentage, and the other pixel box is that
        // percentage of its own reference.
        if (isLockAspectRatio)
        {
            if (isWidth)
            {
                cboScaleHeight.Value = Convert.ToDecimal(value);
                originalSize = isRelativeOriginalSize ? 
                    PixelHeight : 
                    (int)Math.Round(this._picture.Height / 96d * DpiX);
                cboHeight.Value = Convert.ToDecimal(originalSize * value / 100);
            }
            else
            {
                cboScaleWidth.Value = Convert.ToDecimal(value);
                originalSize = isRelativeOriginalSize ? 
                    PixelWidth : (int)Math.Round(this._picture.Width / 96d * DpiY);
                cboWidth.Value = Convert.ToDecimal(originalSize * value / 100);
            }
        }

        ToggleValueHandlers(true);
    }

    /// <summary>
    /// Always reports valid.
    /// </summary>
    public bool IsValid()
    {
        return true;
    }

    /// <summary>
    /// value is a pixel size. The scale is value over the reference size, times 100, where the
    /// reference is the image pixel size when relative, otherwise the graphic's current size in
    /// pixels.
    /// </summary>
    private void SetScaleHeightScaleWidth(double value, bool isWidth, bool isLockAspectRatio, bool isRelativeOriginalSize)
    {
        ToggleValueHandlers(false);

        SuffixNumericUpDown targetControl = isWidth ? cboScaleWidth : cboScaleHeight;
        int originalSize = isWidth ? PixelWidth : PixelHeight;
        int relativeSize = isRelativeOriginalSize ? originalSize : (int)Math.Round(isWidth ? this._picture.Width / 96d * DpiX : this._picture.Height / 96d * DpiY);
        int referenceSize = (isRelativeOriginalSize) ? 
            originalSize : 
            relativeSize;
        // Example: 150 pixels against a reference of 300 gives 50; the target box gets the rounded
        // value.
        double shapeScale = value / referenceSize * 100;
        targetControl.Value = (int)Math.Round(shapeScale);
        if (isLockAspectRatio)
        {
            if (isWidth)
            {
                // The other side receives the unrounded scale, and its pixel box is computed from
                // that scale and its own reference.
                cboScaleHeight.Value = Convert.ToDecimal(shapeScale);
                relativeSize = isRelativeOriginalSize ? PixelHeight : (int)Math.Round(this._picture.Height / 96d * DpiX);
                cboHeight.Value = Convert.ToDecimal(relativeSize * shapeScale / 100.0);
            }
            else
            {
                cboScaleWidth.Value = Convert.ToDecimal(shapeScale);
                relativeSize = isRelativeOriginalSize ? PixelWidth : (int)Math.Round(this._picture.Width / 96d * DpiY);
                cboWidth.Value = Convert.ToDecimal(relativeSize * shapeScale / 100.0);
            }
        }

        ToggleValueHandlers(true);
    }

    /// <summary>
    /// Releases the resources used by the control.
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
        // Disposes the component container when called from Dispose() and one exists, then lets
        // the base class release the child controls.
        if (disposing && (_components != null))
        {
            _components.Dispose();
        }

        base.Dispose(disposing);
    }
}

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Event data carrying which kind of recent items is meant and an array of those items.
    /// </summary>
    public class RecentItemsEventArgs<T> : EventArgs
    {
        private RecentItemType _Type;
        private T[] _RecentItems;

        /// <summary>
        /// Only code in the same assembly can create it; the kind is fixed here and can't be
        /// changed afterwards.
        /// </summary>
        internal RecentItemsEventArgs(RecentItemType type)
        {
            this.Type = type;
        }

        public RecentItemType Type
        {
            get { return _Type; }
            private set { _Type = value; }
        }

        /// <summary>
        /// Settable by anyone holding the event args, so the array can be supplied or replaced
        /// after construction; it stays null until it is set.
        /// </summary>
        public T[] RecentItems
        {
            get { return _RecentItems; }
            set { _RecentItems = value; }
        }
    }
}
