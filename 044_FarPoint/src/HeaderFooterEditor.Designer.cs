using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;

internal partial class HeaderFooterEditor : UserControl
{
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TableLayoutPanel mainLayout;
    private System.Windows.Forms.TableLayoutPanel buttonsLayout;
    private System.Windows.Forms.TableLayoutPanel sectionsLayout;
    private System.Windows.Forms.Button timeButton;
    private System.Windows.Forms.Button dateButton;
    private System.Windows.Forms.Button pagesButton;
    private System.Windows.Forms.Button pageButton;
    private System.Windows.Forms.Button colorButton;
    private System.Windows.Forms.Button fontButton;
    private System.Windows.Forms.Button imageButton;
    private System.Windows.Forms.Button longDateButton;
    private System.Windows.Forms.Button longTimeButton;
    private System.Windows.Forms.Panel previewPanel;
    private System.Windows.Forms.ToolTip toolTip;
    private System.Windows.Forms.Label previewLabel;
    private System.Windows.Forms.GroupBox sectionsGroupBox;
    private System.Windows.Forms.ComboBox rightComboBox;
    private System.Windows.Forms.ComboBox centerComboBox;
    private System.Windows.Forms.ComboBox leftComboBox;
    private FarPoint.Win.Spread.CellType.RichTextEditor leftEditor;
    private FarPoint.Win.Spread.CellType.RichTextEditor rightEditor;
    private FarPoint.Win.Spread.CellType.RichTextEditor centerEditor;
    private System.Windows.Forms.Label rightLabel;
    private System.Windows.Forms.Label centerLabel;
    private System.Windows.Forms.Label leftLabel;

    /// <summary>
    /// Disposes only what was added to components (the tooltip); child controls are disposed by the
    /// base class.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The editors' GotFocus hooks are set here, while TextChanged and the combo handlers are set
    /// in AttachEventHandlers after loading.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        toolTip = new System.Windows.Forms.ToolTip(this.components);
        this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
        this.buttonsLayout = new System.Windows.Forms.TableLayoutPanel();
        this.sectionsLayout = new System.Windows.Forms.TableLayoutPanel();
        this.sectionsGroupBox = new System.Windows.Forms.GroupBox();
        rightComboBox = new System.Windows.Forms.ComboBox();
        centerComboBox = new System.Windows.Forms.ComboBox();
        this.leftComboBox = new System.Windows.Forms.ComboBox();
        this.leftLabel = new System.Windows.Forms.Label();
        this.rightLabel = new System.Windows.Forms.Label();
        this.centerLabel = new System.Windows.Forms.Label();
        this.leftEditor = new FarPoint.Win.Spread.CellType.RichTextEditor();
        this.rightEditor = new FarPoint.Win.Spread.CellType.RichTextEditor();
        this.centerEditor = new FarPoint.Win.Spread.CellType.RichTextEditor();
        this.previewLabel = new System.Windows.Forms.Label();
        this.previewPanel = new System.Windows.Forms.Panel();
        this.longDateButton = new System.Windows.Forms.Button();
        this.longTimeButton = new System.Windows.Forms.Button();
        this.imageButton = new System.Windows.Forms.Button();
        this.timeButton = new System.Windows.Forms.Button();
        this.dateButton = new System.Windows.Forms.Button();
        pagesButton = new System.Windows.Forms.Button();
        pageButton = new System.Windows.Forms.Button();
        colorButton = new System.Windows.Forms.Button();
        this.fontButton = new System.Windows.Forms.Button();
        this.mainLayout.SuspendLayout();
        this.buttonsLayout.SuspendLayout();
        this.sectionsLayout.SuspendLayout();
        // 
        // tblHeaderFooterMainlayout
        // 
        this.mainLayout.AutoSize = true;
        this.mainLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.mainLayout.ColumnCount = 1;
        this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.mainLayout.Controls.Add(this.buttonsLayout, 0, 0);
        this.mainLayout.Controls.Add(this.sectionsGroupBox, 0, 1);
        this.mainLayout.Controls.Add(this.previewLabel, 0, 2);
        this.mainLayout.Controls.Add(this.previewPanel, 0, 3);
        this.mainLayout.Dock = DockStyle.Fill;
        this.mainLayout.Name = "tblHeaderFooterMainlayout";
        this.mainLayout.RowCount = 5;
        this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 6F));
        this.mainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
        // 
        // tblHeaderFooterFunctionButtons
        // 
        this.buttonsLayout.AutoSize = true;
        this.buttonsLayout.ColumnCount = 10;
        this.buttonsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.buttonsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.buttonsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.buttonsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.buttonsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.buttonsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.buttonsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.buttonsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.buttonsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.buttonsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.buttonsLayout.Controls.Add(this.fontButton, 0, 0);
        this.buttonsLayout.Controls.Add(colorButton, 1, 0);
        this.buttonsLayout.Controls.Add(pageButton, 2, 0);
        this.buttonsLayout.Controls.Add(pagesButton, 3, 0);
        this.buttonsLayout.Controls.Add(this.dateButton, 4, 0);
        this.buttonsLayout.Controls.Add(this.longDateButton, 5, 0);
        this.buttonsLayout.Controls.Add(this.timeButton, 6, 0);
        this.buttonsLayout.Controls.Add(this.longTimeButton, 7, 0);
        this.buttonsLayout.Controls.Add(this.imageButton, 8, 0);
        this.buttonsLayout.Dock = System.Windows.Forms.DockStyle.Fill;
        this.buttonsLayout.Name = "tblHeaderFooterFunctionButtons";
        this.buttonsLayout.RowCount = 1;
        this.buttonsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        // 
        // tblHeaderFooterSections
        // 
        this.sectionsLayout.AutoSize = true;
        this.sectionsLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.sectionsLayout.ColumnCount = 6;
        this.sectionsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.sectionsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.3F));
        this.sectionsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.sectionsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.3F));
        this.sectionsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.sectionsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.3F));
        this.sectionsLayout.Controls.Add(this.leftLabel, 0, 0);
        this.sectionsLayout.Controls.Add(this.leftComboBox, 1, 0);
        this.sectionsLayout.Controls.Add(this.centerLabel, 2, 0);
        this.sectionsLayout.Controls.Add(centerComboBox, 3, 0);
        this.sectionsLayout.Controls.Add(this.rightLabel, 4, 0);
        this.sectionsLayout.Controls.Add(rightComboBox, 5, 0);
        this.sectionsLayout.Controls.Add(this.leftEditor, 0, 1);
        this.sectionsLayout.Controls.Add(this.centerEditor, 2, 1);
        this.sectionsLayout.Controls.Add(this.rightEditor, 4, 1);
        this.sectionsLayout.SetColumnSpan(this.leftEditor, 2);
        this.sectionsLayout.SetColumnSpan(this.centerEditor, 2);
        this.sectionsLayout.SetColumnSpan(this.rightEditor, 2);
        this.sectionsLayout.Dock = System.Windows.Forms.DockStyle.Fill;
        this.sectionsLayout.Name = "tblHeaderFooterSections";
        this.sectionsLayout.RowCount = 2;
        this.sectionsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.sectionsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        // 
        // grbSections
        // 
        this.sectionsGroupBox.Controls.Add(this.sectionsLayout);
        this.sectionsGroupBox.Location = new System.Drawing.Point(6, 96);
        this.sectionsGroupBox.Name = "grbSections";
        this.sectionsGroupBox.Size = new System.Drawing.Size(589, 131);
        this.sectionsGroupBox.AutoSize = true;
        this.sectionsGroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.sectionsGroupBox.Dock = DockStyle.Fill;
        this.sectionsGroupBox.TabIndex = 30;
        this.sectionsGroupBox.TabStop = false;
        this.sectionsGroupBox.Text = ResourceHolder.Resources.GetString("PageSetup.Sections");
        //
        // cmbRight
        //
        rightComboBox.Location = new System.Drawing.Point(448, 21);
        rightComboBox.Name = "cmbRight";
        rightComboBox.Size = new System.Drawing.Size(153, 21);
        rightComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
        rightComboBox.TabIndex = 16;
        // 
        // cmbCenter
        // 
        centerComboBox.Location = new System.Drawing.Point(248, 21);
        centerComboBox.Name = "cmbCenter";
        centerComboBox.Size = new System.Drawing.Size(153, 21);
        centerComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
        centerComboBox.TabIndex = 14;
        // 
        // cmbLeft
        // 
        this.leftComboBox.Location = new System.Drawing.Point(51, 21);
        this.leftComboBox.Name = "cmbLeft";
        this.leftComboBox.Size = new System.Drawing.Size(153, 21);
        this.leftComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
        this.leftComboBox.TabIndex = 12;
        // 
        // lblSectionsRight
        // 
        this.rightLabel.AutoSize = true;
        this.rightLabel.Location = new System.Drawing.Point(394, 25);
        this.rightLabel.Name = "lblSectionsRight";
        this.rightLabel.Size = new System.Drawing.Size(32, 13);
        this.rightLabel.Dock = System.Windows.Forms.DockStyle.Left;
        this.rightLabel.TextAlign = ContentAlignment.MiddleLeft;
        this.rightLabel.TabIndex = 15;
        this.rightLabel.Text = ResourceHolder.Resources.GetString("PageSetup.RightSection");
        // 
        // lblSectionsCenter
        // 
        this.centerLabel.AutoSize = true;
        this.centerLabel.Location = new System.Drawing.Point(194, 25);
        this.centerLabel.Name = "lblSectionsCenter";
        this.centerLabel.Size = new System.Drawing.Size(38, 13);
        this.centerLabel.Dock = System.Windows.Forms.DockStyle.Left;
        this.centerLabel.TextAlign = ContentAlignment.MiddleLeft;
        this.centerLabel.TabIndex = 13;
        this.centerLabel.Text = ResourceHolder.Resources.GetString("PageSetup.CenterSection");
        // 
        // txtHeaderRight
        // 
        this.rightEditor.AllowClipboard = true;
        this.rightEditor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.rightEditor.HideSelection = false;
        this.rightEditor.Location = new System.Drawing.Point(399, 48);
        this.rightEditor.Name = "txtHeaderRight";
        this.rightEditor.Size = new System.Drawing.Size(190, 71);
        this.rightEditor.Dock = System.Windows.Forms.DockStyle.Fill;
        this.rightEditor.SubEditor = null;
        this.rightEditor.TabIndex = 46;
        this.rightEditor.Text = "";
        this.rightEditor.Value = null;
        this.rightEditor.GotFocus += new System.EventHandler(this.OnEditorGotFocus);
        // 
        // txtHeaderCenter
        // 
        this.centerEditor.AllowClipboard = true;
        this.centerEditor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.centerEditor.HideSelection = false;
        this.centerEditor.Location = new System.Drawing.Point(200, 48);
        this.centerEditor.Name = "txtHeaderCenter";
        this.centerEditor.Size = new System.Drawing.Size(190, 71);
        this.centerEditor.Dock = System.Windows.Forms.DockStyle.Fill;
        this.centerEditor.SubEditor = null;
        this.centerEditor.TabIndex = 45;
        this.centerEditor.Text = "";
        this.centerEditor.Value = null;
        this.centerEditor.GotFocus += new System.EventHandler(this.OnEditorGotFocus);
        // 
        // lblSectionsLeft
        // 
        this.leftLabel.AutoSize = true;
        this.leftLabel.Location = new System.Drawing.Point(5, 25);
        this.leftLabel.Name = "lblSectionsLeft";
        this.leftLabel.Size = new System.Drawing.Size(25, 13);
        this.leftLabel.Dock = System.Windows.Forms.DockStyle.Left;
        this.leftLabel.TextAlign = ContentAlignment.MiddleLeft;
        this.leftLabel.TabIndex = 11;
        this.leftLabel.Text = ResourceHolder.Resources.GetString("PageSetup.LeftSection");
        // 
        // txtHeaderLeft
        // 
        this.leftEditor.AllowClipboard = true;
        this.leftEditor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.leftEditor.HideSelection = false;
        this.leftEditor.Location = new System.Drawing.Point(3, 48);
        this.leftEditor.Name = "txtHeaderLeft";
        this.leftEditor.Size = new System.Drawing.Size(190, 71);
        this.leftEditor.Dock = System.Windows.Forms.DockStyle.Fill;
        this.leftEditor.SubEditor = null;
        this.leftEditor.TabIndex = 42;
        this.leftEditor.Text = "";
        this.leftEditor.Value = null;
        this.leftEditor.GotFocus += new System.EventHandler(this.OnEditorGotFocus);
        // 
        // lblPreview
        // 
        this.previewLabel.AutoSize = true;
        this.previewLabel.Font = new System.Drawing.Font("Meiryo UI", 9F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.previewLabel.Location = new System.Drawing.Point(12, 230);
        this.previewLabel.Name = "lblPreview";
        this.previewLabel.Size = new System.Drawing.Size(51, 13);
        this.previewLabel.TabIndex = 29;
        this.previewLabel.Text = ResourceHolder.Resources.GetString("PageSetup.PreviewArea");
        // 
        // pnPreview
        // 
        this.previewPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.previewPanel.Name = "pnPreview";
        this.previewPanel.Size = new System.Drawing.Size(590, 100);
        this.previewPanel.TabIndex = 28;
        this.previewPanel.Dock = DockStyle.Fill;
        this.previewPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPreviewPaint);
        // 
        // btnLongDate
        // 
        this.longDateButton.Location = new System.Drawing.Point(178, 55);
        this.longDateButton.Name = "longDateBtn";
        this.longDateButton.Size = new System.Drawing.Size(33, 31);
        this.longDateButton.TabIndex = 7;
        toolTip.SetToolTip(this.longDateButton, ResourceHolder.Resources.GetString("PageSetup.LongDate"));
        this.longDateButton.Click += new System.EventHandler(this.OnLongDateClick);
        // 
        // btnLongTime
        // 
        this.longTimeButton.Location = new System.Drawing.Point(246, 55);
        this.longTimeButton.Name = "longTimeBtn";
        this.longTimeButton.Size = new System.Drawing.Size(33, 31);
        this.longTimeButton.TabIndex = 9;
        toolTip.SetToolTip(this.longTimeButton, ResourceHolder.Resources.GetString("PageSetup.LongTime"));
        this.longTimeButton.Click += new System.EventHandler(this.OnLongTimeClick);
        // 
        // btnImage
        // 
        this.imageButton.Location = new System.Drawing.Point(280, 55);
        this.imageButton.Name = "imageBtn";
        this.imageButton.Size = new System.Drawing.Size(33, 31);
        this.imageButton.TabIndex = 10;
        toolTip.SetToolTip(this.imageButton, ResourceHolder.Resources.GetString("PageSetup.Image"));
        this.imageButton.Click += new System.EventHandler(this.OnImageClick);
        // 
        // btnTime
        // 
        this.timeButton.Location = new System.Drawing.Point(212, 55);
        this.timeButton.Name = "btnTime";
        this.timeButton.Size = new System.Drawing.Size(33, 31);
        this.timeButton.TabIndex = 8;
        toolTip.SetToolTip(this.timeButton, ResourceHolder.Resources.GetString("PageSetup.ShortTime"));
        this.timeButton.Click += new System.EventHandler(this.OnTimeClick);
        // 
        // btnDate
        // 
        this.dateButton.Location = new System.Drawing.Point(144, 55);
        this.dateButton.Name = "btnDate";
        this.dateButton.Size = new System.Drawing.Size(33, 31);
        this.dateButton.TabIndex = 6;
        toolTip.SetToolTip(this.dateButton, ResourceHolder.Resources.GetString("PageSetup.ShortDate"));
        this.dateButton.Click += new System.EventHandler(this.OnDateClick);
        // 
        // btnPages
        // 
        pagesButton.Location = new System.Drawing.Point(110, 55);
        pagesButton.Name = "btnPages";
        pagesButton.Size = new System.Drawing.Size(33, 31);
        pagesButton.TabIndex = 5;
        toolTip.SetToolTip(pagesButton, ResourceHolder.Resources.GetString("PageSetup.PagesTT"));
        pagesButton.Click += new System.EventHandler(this.OnPagesClick);
        // 
        // btnPage
        // 
        pageButton.Location = new System.Drawing.Point(76, 55);
        pageButton.Name = "btnPage";
        pageButton.Size = new System.Drawing.Size(33, 31);
        pageButton.TabIndex = 4;
        toolTip.SetToolTip(pageButton, ResourceHolder.Resources.GetString("PageSetup.PageNum"));
        pageButton.Click += new System.EventHandler(this.OnPageClick);
        // 
        // btnColor
        // 
        colorButton.Location = new System.Drawing.Point(42, 55);
        colorButton.Name = "btnColor";
        colorButton.Size = new System.Drawing.Size(33, 31);
        colorButton.TabIndex = 3;
        toolTip.SetToolTip(colorButton, ResourceHolder.Resources.GetString("PageSetup.Color"));
        colorButton.Click += new System.EventHandler(this.OnColorClick);
        // 
        // btnFont
        // 
        this.fontButton.Location = new System.Drawing.Point(8, 55);
        this.fontButton.Name = "btnFont";
        this.fontButton.Size = new System.Drawing.Size(33, 31);
        this.fontButton.TabIndex = 2;
        toolTip.SetToolTip(this.fontButton, ResourceHolder.Resources.GetString("PageSetup.Font"));
        this.fontButton.Click += new System.EventHandler(this.OnFontClick);
        // 
        // HeaderFooterEditor
        // 
        this.AutoScaleMode = AutoScaleMode.Inherit;
        this.AutoSize = true;
        this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.Controls.Add(mainLayout);
        this.mainLayout.ResumeLayout(false);
        this.mainLayout.PerformLayout();
        this.buttonsLayout.ResumeLayout(false);
        this.buttonsLayout.PerformLayout();
        this.sectionsLayout.ResumeLayout(false);
        this.sectionsLayout.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
