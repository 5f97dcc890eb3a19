using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The enhanced layout of the print preview dialog: the settings column at the left (title, print
/// button and copies, printer, print area, pages, duplex, collation, orientation, paper size,
/// margins, scaling, page setup link) and the preview with its page counter and zoom at the right.
/// Texts and images are set afterwards by SetImageAndFontAndText; the handlers of the settings are
/// wired by sets() when the dialog is shown.
/// </summary>
internal partial class SpreadPrintPreviewDialog
{
    private PrintOptionPicker cmbPrinter;
    private PrintOptionPicker cbOption;
    private PrintOptionPicker cbSupportSideOrFlip;
    private PrintOptionPicker pnCollate;
    private PrintOptionPicker pbOreintation;
    private PrintOptionPicker pnPaperSize;
    private PrintOptionPicker pnMargins;
    private PrintOptionPicker pnScale;
    private TableLayoutPanel settingsLayout;
    private Panel pnPages;

    private void InitializeComponent()
    {
        this.components = new Container();
        this.tableLayoutPanel1 = new TableLayoutPanel();
        this.panel1 = new Panel();
        this.tableLayoutPanel12 = new TableLayoutPanel();
        this.tableLayoutPanel3 = new TableLayoutPanel();
        this.panel2 = new Panel();
        this.lbTitle = new Label();
        this.btPrint = new DropDownPickerButton();
        this.pnCopies = new TableLayoutPanel();
        this.labelCopies = new Label();
        this.nbPageCopies = new NumericUpDown();
        this.pageMarginValueLayout = new Panel();
        this.panel3 = new Panel();
        this.settingsLayout = new TableLayoutPanel();
        this.labelPrinterType = new Label();
        this.cmbPrinter = new PrintOptionPicker();
        this.lbPrinterProperties = new LinkLabel();
        this.lbSettings = new Label();
        this.cbOption = new PrintOptionPicker();
        this.pnPages = new Panel();
        this.lbPages = new Label();
        this.nbFromPages = new NumericUpDown();
        this.lbTo = new Label();
        this.nbToPages = new NumericUpDown();
        this.cbSupportSideOrFlip = new PrintOptionPicker();
        this.pnCollate = new PrintOptionPicker();
        this.pbOreintation = new PrintOptionPicker();
        this.pnPaperSize = new PrintOptionPicker();
        this.pnMargins = new PrintOptionPicker();
        this.pnScale = new PrintOptionPicker();
        this.labelPageSetup = new LinkLabel();
        this.tableLayoutPanel2 = new TableLayoutPanel();
        this.pnPreviewHost = new Panel();
        this.pnPageCounter = new Panel();
        this.pageCounter = new NumericUpDown();
        this.LblOf = new Label();
        this.cbZoom = new ComboBox();
        this.tableLayoutPanel1.SuspendLayout();
        this.panel1.SuspendLayout();
        this.tableLayoutPanel12.SuspendLayout();
        this.tableLayoutPanel3.SuspendLayout();
        this.panel2.SuspendLayout();
        this.pnCopies.SuspendLayout();
        this.pageMarginValueLayout.SuspendLayout();
        this.panel3.SuspendLayout();
        this.settingsLayout.SuspendLayout();
        this.pnPages.SuspendLayout();
        this.tableLayoutPanel2.SuspendLayout();
        this.pnPageCounter.SuspendLayout();
        ((ISupportInitialize)this.nbPageCopies).BeginInit();
        ((ISupportInitialize)this.nbFromPages).BeginInit();
        ((ISupportInitialize)this.nbToPages).BeginInit();
        ((ISupportInitialize)this.pageCounter).BeginInit();
        this.SuspendLayout();
        // 
        // tableLayoutPanel1: settings column | preview
        // 
        this.tableLayoutPanel1.ColumnCount = 2;
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 320F));
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this.tableLayoutPanel1.RowCount = 1;
        this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
        this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 1, 0);
        this.tableLayoutPanel1.Dock = DockStyle.Fill;
        this.tableLayoutPanel1.Name = "tableLayoutPanel1";
        this.tableLayoutPanel1.TabIndex = 0;
        // 
        // panel1
        // 
        this.panel1.Controls.Add(this.tableLayoutPanel12);
        this.panel1.Dock = DockStyle.Fill;
        this.panel1.Margin = new Padding(0);
        this.panel1.Name = "panel1";
        this.panel1.TabIndex = 0;
        // 
        // tableLayoutPanel12: the fixed top part and the scrolling settings under it
        // 
        this.tableLayoutPanel12.ColumnCount = 1;
        this.tableLayoutPanel12.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this.tableLayoutPanel12.RowCount = 2;
        this.tableLayoutPanel12.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        this.tableLayoutPanel12.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        this.tableLayoutPanel12.Controls.Add(this.tableLayoutPanel3, 0, 0);
        this.tableLayoutPanel12.Controls.Add(this.pageMarginValueLayout, 0, 1);
        this.tableLayoutPanel12.Dock = DockStyle.Fill;
        this.tableLayoutPanel12.Name = "tableLayoutPanel12";
        this.tableLayoutPanel12.TabIndex = 0;
        // 
        // tableLayoutPanel3: title, print button and copies
        // 
        this.tableLayoutPanel3.AutoSize = true;
        this.tableLayoutPanel3.ColumnCount = 2;
        this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this.tableLayoutPanel3.RowCount = 2;
        this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        this.tableLayoutPanel3.Controls.Add(this.panel2, 0, 0);
        this.tableLayoutPanel3.SetColumnSpan(this.panel2, 2);
        this.tableLayoutPanel3.Controls.Add(this.btPrint, 0, 1);
        this.tableLayoutPanel3.Controls.Add(this.pnCopies, 1, 1);
        this.tableLayoutPanel3.Dock = DockStyle.Fill;
        this.tableLayoutPanel3.Name = "tableLayoutPanel3";
        this.tableLayoutPanel3.TabIndex = 0;
        // 
        // panel2 / lbTitle
        // 
        this.panel2.Controls.Add(this.lbTitle);
        this.panel2.Dock = DockStyle.Fill;
        this.panel2.Height = 40;
        this.panel2.Name = "panel2";
        this.lbTitle.AutoSize = true;
        this.lbTitle.Location = new Point(3, 6);
        this.lbTitle.Name = "lbTitle";
        // 
        // btPrint
        // 
        this.btPrint.Name = "btPrint";
        this.btPrint.Size = new Size(80, 80);
        this.btPrint.TextImageRelation = TextImageRelation.ImageAboveText;
        this.btPrint.ImageAlign = ContentAlignment.MiddleCenter;
        this.btPrint.TextAlign = ContentAlignment.BottomCenter;
        this.btPrint.TabIndex = 0;
        this.btPrint.UseVisualStyleBackColor = true;
        // 
        // pnCopies
        // 
        this.pnCopies.ColumnCount = 2;
        this.pnCopies.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        this.pnCopies.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this.pnCopies.RowCount = 1;
        this.pnCopies.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        this.pnCopies.Controls.Add(this.labelCopies, 0, 0);
        this.pnCopies.Controls.Add(this.nbPageCopies, 1, 0);
        this.pnCopies.Dock = DockStyle.Fill;
        this.pnCopies.Name = "pnCopies";
        this.pnCopies.TabIndex = 1;
        this.labelCopies.Anchor = AnchorStyles.Left;
        this.labelCopies.AutoSize = true;
        this.labelCopies.Name = "labelCopies";
        this.nbPageCopies.Anchor = AnchorStyles.Left;
        this.nbPageCopies.Minimum = 1;
        this.nbPageCopies.Maximum = 9999;
        this.nbPageCopies.Value = 1;
        this.nbPageCopies.Name = "nbPageCopies";
        this.nbPageCopies.Size = new Size(60, 20);
        this.nbPageCopies.TabIndex = 0;
        // 
        // pageMarginValueLayout: the scrolling settings; its height follows the margins picker
        // 
        this.pageMarginValueLayout.AutoScroll = true;
        this.pageMarginValueLayout.Controls.Add(this.panel3);
        this.pageMarginValueLayout.Dock = DockStyle.Fill;
        this.pageMarginValueLayout.Name = "pageMarginValueLayout";
        this.pageMarginValueLayout.TabIndex = 1;
        this.panel3.AutoSize = true;
        this.panel3.Controls.Add(this.settingsLayout);
        this.panel3.Dock = DockStyle.Top;
        this.panel3.Name = "panel3";
        // 
        // settingsLayout: one setting a row
        // 
        this.settingsLayout.AutoSize = true;
        this.settingsLayout.ColumnCount = 1;
        this.settingsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this.settingsLayout.Dock = DockStyle.Top;
        this.settingsLayout.Name = "settingsLayout";
        Control[] rows = new Control[]
        {
            this.labelPrinterType, this.cmbPrinter, this.lbPrinterProperties, this.lbSettings, this.cbOption, this.pnPages,
            this.cbSupportSideOrFlip, this.pnCollate, this.pbOreintation, this.pnPaperSize, this.pnMargins, this.pnScale,
            this.labelPageSetup
        };
        this.settingsLayout.RowCount = rows.Length;
        for (int i = 0; i < rows.Length; i++)
        {
            this.settingsLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.settingsLayout.Controls.Add(rows[i], 0, i);
            rows[i].TabIndex = i;
        }

        this.labelPrinterType.AutoSize = true;
        this.labelPrinterType.Margin = new Padding(3, 9, 3, 3);
        this.labelPrinterType.Name = "labelPrinterType";
        this.lbPrinterProperties.AutoSize = true;
        this.lbPrinterProperties.Anchor = AnchorStyles.Right;
        this.lbPrinterProperties.Name = "lbPrinterProperties";
        this.lbPrinterProperties.MouseEnter += new EventHandler(this.labelPrinterProperties_MouseEnter);
        this.lbPrinterProperties.MouseLeave += new EventHandler(this.labelPrinterProperties_MouseLeave);
        this.lbSettings.AutoSize = true;
        this.lbSettings.Margin = new Padding(3, 9, 3, 3);
        this.lbSettings.Name = "lbSettings";
        PrintOptionPicker[] pickers = new PrintOptionPicker[] { this.cmbPrinter, this.cbOption, this.cbSupportSideOrFlip, this.pnCollate, this.pbOreintation, this.pnPaperSize, this.pnMargins, this.pnScale };
        string[] pickerNames = new string[] { "cmbPrinter", "cbOption", "cbSupportSideOrFlip", "pnCollate", "pbOreintation", "pnPaperSize", "pnMargins", "pnScale" };
        for (int i = 0; i < pickers.Length; i++)
        {
            pickers[i].Dock = DockStyle.Fill;
            pickers[i].Height = 48;
            pickers[i].Name = pickerNames[i];
            pickers[i].UseVisualStyleBackColor = true;
        }

        this.pnMargins.Resize += new EventHandler(this.pnMargins_Resize);
        // 
        // pnPages: the page range boxes; OnShown places them after their labels
        // 
        this.pnPages.Controls.Add(this.lbPages);
        this.pnPages.Controls.Add(this.nbFromPages);
        this.pnPages.Controls.Add(this.lbTo);
        this.pnPages.Controls.Add(this.nbToPages);
        this.pnPages.Dock = DockStyle.Fill;
        this.pnPages.Height = 28;
        this.pnPages.Name = "pnPages";
        this.lbPages.AutoSize = true;
        this.lbPages.Location = new Point(0, 6);
        this.lbPages.Name = "lbPages";
        this.nbFromPages.Location = new Point(60, 3);
        this.nbFromPages.Minimum = 1;
        this.nbFromPages.Maximum = 10000;
        this.nbFromPages.Name = "nbFromPages";
        this.nbFromPages.Size = new Size(60, 20);
        this.nbFromPages.TabIndex = 0;
        this.lbTo.AutoSize = true;
        this.lbTo.Location = new Point(125, 6);
        this.lbTo.Name = "lbTo";
        this.nbToPages.Location = new Point(150, 3);
        this.nbToPages.Minimum = 1;
        this.nbToPages.Maximum = 10000;
        this.nbToPages.Name = "nbToPages";
        this.nbToPages.Size = new Size(60, 20);
        this.nbToPages.TabIndex = 1;
        this.labelPageSetup.AutoSize = true;
        this.labelPageSetup.Anchor = AnchorStyles.Right;
        this.labelPageSetup.Name = "labelPageSetup";
        this.labelPageSetup.MouseEnter += new EventHandler(this.labelPageSetup_MouseEnter);
        this.labelPageSetup.MouseLeave += new EventHandler(this.labelPageSetup_MouseLeave);
        // 
        // tableLayoutPanel2: the preview over the page counter and zoom
        // 
        this.tableLayoutPanel2.ColumnCount = 2;
        this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        this.tableLayoutPanel2.RowCount = 2;
        this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));
        this.tableLayoutPanel2.Controls.Add(this.pnPreviewHost, 0, 0);
        this.tableLayoutPanel2.SetColumnSpan(this.pnPreviewHost, 2);
        this.tableLayoutPanel2.Controls.Add(this.pnPageCounter, 0, 1);
        this.tableLayoutPanel2.Controls.Add(this.cbZoom, 1, 1);
        this.tableLayoutPanel2.Dock = DockStyle.Fill;
        this.tableLayoutPanel2.Name = "tableLayoutPanel2";
        this.tableLayoutPanel2.TabIndex = 1;
        this.pnPreviewHost.Dock = DockStyle.Fill;
        this.pnPreviewHost.Name = "pnPreviewHost";
        this.pnPreviewHost.TabIndex = 0;
        // 
        // pnPageCounter: the page box (added by InitializeEnhancedControls) and "of n"
        // 
        this.pnPageCounter.Controls.Add(this.LblOf);
        this.pnPageCounter.Dock = DockStyle.Fill;
        this.pnPageCounter.Name = "pnPageCounter";
        this.pnPageCounter.TabIndex = 1;
        this.pageCounter.Location = new Point(3, 5);
        this.pageCounter.Name = "pageCounter";
        this.pageCounter.Size = new Size(50, 20);
        this.pageCounter.TabIndex = 0;
        this.LblOf.AutoSize = true;
        this.LblOf.Location = new Point(56, 8);
        this.LblOf.Name = "LblOf";
        this.LblOf.Visible = false;
        this.cbZoom.Anchor = AnchorStyles.Right;
        this.cbZoom.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cbZoom.Name = "cbZoom";
        this.cbZoom.Size = new Size(90, 21);
        this.cbZoom.TabIndex = 2;
        // 
        // SpreadPrintPreviewDialog
        // 
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(1000, 680);
        this.Controls.Add(this.tableLayoutPanel1);
        this.Name = "SpreadPrintPreviewDialog";
        ((ISupportInitialize)this.nbPageCopies).EndInit();
        ((ISupportInitialize)this.nbFromPages).EndInit();
        ((ISupportInitialize)this.nbToPages).EndInit();
        ((ISupportInitialize)this.pageCounter).EndInit();
        this.pnPageCounter.ResumeLayout(false);
        this.pnPageCounter.PerformLayout();
        this.tableLayoutPanel2.ResumeLayout(false);
        this.pnPages.ResumeLayout(false);
        this.pnPages.PerformLayout();
        this.settingsLayout.ResumeLayout(false);
        this.settingsLayout.PerformLayout();
        this.panel3.ResumeLayout(false);
        this.panel3.PerformLayout();
        this.pageMarginValueLayout.ResumeLayout(false);
        this.pageMarginValueLayout.PerformLayout();
        this.pnCopies.ResumeLayout(false);
        this.pnCopies.PerformLayout();
        this.panel2.ResumeLayout(false);
        this.panel2.PerformLayout();
        this.tableLayoutPanel3.ResumeLayout(false);
        this.tableLayoutPanel12.ResumeLayout(false);
        this.tableLayoutPanel12.PerformLayout();
        this.panel1.ResumeLayout(false);
        this.tableLayoutPanel1.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
        InitializeEnhancedControls();
    }
}
