/*
 * Asks the user whether to replace or keep an existing header or footer picture. Replace closes
 * the form with DialogResult.OK and Keep closes it with Cancel; Enter and Esc map to the same
 * buttons through AcceptButton and CancelButton. The base constructor builds the layout and then
 * overwrites the designer texts, caption and icon with localized values. The two-argument
 * constructor chains to it and then picks the header or footer message.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;

/// <summary>
/// Represents the confirmation page to replace or keep existing header and footer images.
/// </summary>
internal class PictureChangeConfirmDialog : System.Windows.Forms.Form
{
    private RalraNo spread;
    private System.Windows.Forms.TableLayoutPanel tblMain;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.Button btnReplace;
    private System.Windows.Forms.Button btnKeep;
    private System.Windows.Forms.PictureBox pictureBox1;
    private System.Windows.Forms.Label label1;
    private FarPoint.MultilingualResourcesManager resources;
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Creates a new instance of the <see cref="PictureChangeConfirmDialog"/> class using the specified spreadsheet.
    /// </summary>
    /// <param name="ralraNo">The spreadsheet control that shows the dialog.</param>
    public PictureChangeConfirmDialog(RalraNo ralraNo)
    {
        spread = ralraNo;
        // The controls must exist before their texts are localized, so InitializeComponent runs
        // first.
        InitializeComponent();

        resources = new FarPoint.MultilingualResourcesManager(typeof(PictureChangeConfirmDialog));
        // Each text is looked up under a key ("Replace", "Keep", "Caption"), together with a
        // resource string or the RalraNo's MessageBoxCaption.
        this.btnReplace.Text = Localizer.Instance.GetLocalizedText(this, "Replace", resources.GetString("btnReplace"));
        this.btnKeep.Text = Localizer.Instance.GetLocalizedText(this, "Keep", resources.GetString("btnKeep"));
        this.Text = Localizer.Instance.GetLocalizedText(this, "Caption", ralraNo.MessageBoxCaption);
        // Loads a 48x46 warning icon embedded in RalraNo's assembly and shows it as a centered
        // background image.
        pictureBox1.BackgroundImage = FarPoint.Win.DPISupporting.DPIUtils.GetIcon(typeof(RalraNo).Assembly, @"FarPoint.Win.Spread.SpreadResources.ValidationIcons.error_warning.ico", 48, 46).ToBitmap();

        btnKeep.Click += new EventHandler(onKeepClicked);
        btnReplace.Click += new EventHandler(onReplaceClicked);
    }
    /// <summary>
    /// Creates a new instance of the <see cref="PictureChangeConfirmDialog"/> class using the specified spreadsheet and replacement picture.
    /// </summary>
    /// <param name="ralraNo">The spreadsheet control that shows the dialog.</param>
    /// <param name="replacementPicture">true to show the header message; false to show the footer message.</param>
    public PictureChangeConfirmDialog(RalraNo ralraNo, bool replacementPicture)
        : this(ralraNo)
    {
        // Runs after this(ralraNo), so resources is already set. true selects lblConfirmHeader and
        // false selects lblConfirmFooter, replacing the designer's placeholder text.
        this.label1.Text = Localizer.Instance.GetLocalizedText(this, "Messsage.Text", replacementPicture ? resources.GetString("lblConfirmHeader") : resources.GetString("lblConfirmFooter"));
    }

    private void onReplaceClicked(object sender, EventArgs e)
    {
        // OK means replace; the caller reads the choice from DialogResult.
        this.DialogResult = DialogResult.OK;
        this.Close();
    }
    private void onKeepClicked(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.Cancel;
        this.Close();

    }
    /// <summary>
    /// Releases the unmanaged resources used by the <see cref="PictureChangeConfirmDialog"/> and optionally releases the managed resources. 
    /// </summary>
    /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing)
    {
        // InitializeComponent never creates components, so the null check keeps Dispose from
        // failing here.
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// tblMain has two 50% columns. Its filling first row holds a nested table that spans both
    /// columns, with the icon on the left and the message on the right. Its auto-sized second row
    /// holds Replace, anchored right in the left column, and Keep in the right column, so the two
    /// buttons meet at the center. DPI scaling uses a 96 baseline.
    /// </summary>
    private void InitializeComponent()
    {
        this.tblMain = new System.Windows.Forms.TableLayoutPanel();
        this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        this.btnReplace = new System.Windows.Forms.Button();
        this.btnKeep = new System.Windows.Forms.Button();
        this.pictureBox1 = new System.Windows.Forms.PictureBox();
        this.label1 = new System.Windows.Forms.Label();
        this.tblMain.SuspendLayout();
        this.tableLayoutPanel1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
        this.SuspendLayout();
        // 
        // tblMain
        // 
        this.tblMain.ColumnCount = 2;
        this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.tblMain.Controls.Add(this.tableLayoutPanel1, 0, 0);
        this.tblMain.Controls.Add(this.btnReplace, 0, 1);
        this.tblMain.Controls.Add(this.btnKeep, 1, 1);
        this.tblMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblMain.Location = new System.Drawing.Point(0, 0);
        this.tblMain.Name = "tblMain";
        this.tblMain.RowCount = 2;
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMain.Size = new System.Drawing.Size(367, 119);
        this.tblMain.TabIndex = 0;
        // 
        // tableLayoutPanel1
        // 
        this.tableLayoutPanel1.ColumnCount = 2;
        this.tblMain.SetColumnSpan(this.tableLayoutPanel1, 2);
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanel1.Controls.Add(this.pictureBox1, 0, 0);
        this.tableLayoutPanel1.Controls.Add(this.label1, 1, 0);
        this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
        this.tableLayoutPanel1.Name = "tableLayoutPanel1";
        this.tableLayoutPanel1.RowCount = 1;
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanel1.Size = new System.Drawing.Size(361, 84);
        this.tableLayoutPanel1.TabIndex = 0;
        // 
        // btnReplace
        // 
        this.btnReplace.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this.btnReplace.Location = new System.Drawing.Point(105, 93);
        this.btnReplace.Name = "btnReplace";
        this.btnReplace.Size = new System.Drawing.Size(75, 23);
        this.btnReplace.TabIndex = 1;
        this.btnReplace.Text = "&Replace";
        this.btnReplace.UseVisualStyleBackColor = true;
        // 
        // btnKeep
        // 
        this.btnKeep.Location = new System.Drawing.Point(186, 93);
        this.btnKeep.Name = "btnKeep";
        this.btnKeep.Size = new System.Drawing.Size(75, 23);
        this.btnKeep.TabIndex = 2;
        this.btnKeep.Text = "&Keep";
        this.btnKeep.UseVisualStyleBackColor = true;
        // 
        // pictureBox1
        // 
        this.pictureBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom;
        this.pictureBox1.Location = new System.Drawing.Point(3, 3);
        this.pictureBox1.Name = "pictureBox1";
        this.pictureBox1.Size = new System.Drawing.Size(80, 78);
        this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
        this.pictureBox1.TabIndex = 0;
        this.pictureBox1.TabStop = false;
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.label1.Location = new System.Drawing.Point(89, 0);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(269, 84);
        this.label1.TabIndex = 1;
        this.label1.Text = "Only one picture can be inserted in each section of the header.";
        // 
        // PictureChangeConfirm
        // 
        this.AcceptButton = this.btnReplace;
        this.CancelButton = this.btnKeep;
        this.MinimizeBox = false;
        this.MaximizeBox = false;
        this.StartPosition = FormStartPosition.CenterParent;
        this.FormBorderStyle = FormBorderStyle.FixedSingle;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.ClientSize = new System.Drawing.Size(367, 119);
        this.Controls.Add(this.tblMain);
        this.Name = "PictureChangeConfirm";
        this.Text = "PictureChangeConfirm";
        this.tblMain.ResumeLayout(false);
        this.tableLayoutPanel1.ResumeLayout(false);
        this.tableLayoutPanel1.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
        this.ResumeLayout(false);

    }
}
