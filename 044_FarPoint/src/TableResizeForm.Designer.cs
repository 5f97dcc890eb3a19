#pragma warning disable 1591

using System.Drawing;
using System.Windows.Forms;

partial class TableResizeForm
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            this.Font.Dispose();
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.Font = new System.Drawing.Font("Meiryo UI", 9F);
        this.label1 = new System.Windows.Forms.Label();
        this.buttonOk = new System.Windows.Forms.Button();
        this.buttonCancel = new System.Windows.Forms.Button();
        this.tableDataTextBox = new FarPoint.Win.Spread.ModelessTextBox();
        this.Note = new System.Windows.Forms.Label();
        this.mtb = new System.Windows.Forms.TableLayoutPanel();
        this.SuspendLayout();
        this.mtb.SuspendLayout();
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Location = new System.Drawing.Point(12, 9);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(199, 13);
        this.label1.TabIndex = 0;
        this.label1.Text = "&Select the new data range for your table:";
        this.label1.Dock = DockStyle.Fill;
        this.label1.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // buttonOk
        // 
        this.buttonOk.Location = new System.Drawing.Point(88, 119);
        this.buttonOk.Name = "buttonOk";
        this.buttonOk.Size = new System.Drawing.Size(75, 25);
        this.buttonOk.TabIndex = 3;
        this.buttonOk.Text = "&OK";
        this.buttonOk.UseVisualStyleBackColor = true;
        this.buttonOk.Click += this.okButton_Click;
        this.buttonOk.Margin = new System.Windows.Forms.Padding(0);
        // 
        // buttonCancel
        // 
        this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.buttonCancel.Location = new System.Drawing.Point(169, 119);
        this.buttonCancel.Name = "buttonCancel";
        this.buttonCancel.Size = new System.Drawing.Size(75, 25);
        this.buttonCancel.TabIndex = 4;
        this.buttonCancel.Text = "&Cancel";
        this.buttonCancel.UseVisualStyleBackColor = true;
        this.buttonCancel.Click += this.cancelButton_Click;
        this.buttonCancel.Margin = new System.Windows.Forms.Padding(0);
        // 
        // tableDataTextBox
        // 
        this.tableDataTextBox.Dock = DockStyle.Fill;
        this.tableDataTextBox.DisableText = "";
        this.tableDataTextBox.IsCompact = false;
        this.tableDataTextBox.LastText = "";
        this.tableDataTextBox.Location = new System.Drawing.Point(21, 30);
        this.tableDataTextBox.Name = "tableDataTextBox";
        this.tableDataTextBox.Size = new System.Drawing.Size(216, 23);
        this.tableDataTextBox.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
        this.tableDataTextBox.TabIndex = 2;
        // 
        // label2
        // 
        this.Note.AutoSize = true;
        this.Note.Location = new System.Drawing.Point(12, 60);
        this.Note.Name = "label2";
        this.Note.Size = new System.Drawing.Size(33, 13);
        this.Note.TabIndex = 5;
        this.Note.Text = "Note: The headers must remain in the same row, and the resulting table range must overl" +
    "ap the original table range.";
        
        //TableLayoutPanel
        mtb.ColumnCount = 4;
        mtb.ColumnStyles.Add(new ColumnStyle(SizeType.Percent,100));
        mtb.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 75));
        mtb.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 6));
        mtb.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 75));
        mtb.RowCount = 4;
        mtb.Controls.Add(this.label1, 0, 0);
        mtb.Controls.Add(this.tableDataTextBox, 0, 1);
        mtb.Controls.Add(this.Note, 0, 2);
        mtb.Controls.Add(this.buttonOk, 1, 3);
        mtb.Controls.Add(this.buttonCancel, 3, 3);

        mtb.RowStyles.Add(new RowStyle(SizeType.Absolute, 23));
        mtb.RowStyles.Add(new RowStyle(SizeType.Absolute, 29));
        mtb.RowStyles.Add(new RowStyle(SizeType.Absolute, 50));
        mtb.RowStyles.Add(new RowStyle(SizeType.Absolute, 24));
        mtb.Location = new Point(0, 0);
        mtb.Dock = DockStyle.Fill;
        mtb.Margin = Padding.Empty;

        mtb.SetColumnSpan(label1, 4);
        mtb.SetColumnSpan(tableDataTextBox, 4);
        mtb.SetColumnSpan(Note, 4);

        // 
        // TableResizeForm
        // 
        this.AcceptButton = this.buttonOk;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.CancelButton = this.buttonCancel;
        this.ClientSize = new System.Drawing.Size(320, 147);
        this.Padding = new Padding(6);
        this.Controls.Add(this.mtb);
        this.Name = "TableResizeForm";
        this.Text = "Resize Table";
        this.mtb.ResumeLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Button buttonOk;
    private System.Windows.Forms.Button buttonCancel;
    private FarPoint.Win.Spread.ModelessTextBox tableDataTextBox;
    private System.Windows.Forms.Label Note;
    private System.Windows.Forms.TableLayoutPanel mtb;
}
