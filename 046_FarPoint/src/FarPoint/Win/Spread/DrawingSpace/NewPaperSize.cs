/*
 * Modal dialog that asks for a page width and height in inches and returns them as whole
 * hundredths. The constructor fills both boxes from the sheet's print paper size divided by 100,
 * then swaps the designer captions for resource strings. Each box's Validating handler rejects
 * text that float.TryParse can't read. The OK click turns both boxes into the PageWidth and
 * PageHeight fields before the OK dialog result closes the form, so callers read those fields
 * after ShowDialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

namespace FarPoint.Win.Spread.DrawingSpace
{
    public class NewPaperSize : System.Windows.Forms.Form
    {
        private IContainer components;
        System.Windows.Forms.Label label1;
        System.Windows.Forms.Label label2;
        System.Windows.Forms.TextBox textBoxPageHeight;
        System.Windows.Forms.TextBox textBoxPageWidth;
        System.Windows.Forms.Button buttonOK;
        System.Windows.Forms.Button buttonCancel;
        Label label3;
        Label label4;
        /// <summary>
        /// Results in hundredths of an inch, written only by the OK click. A box left empty leaves
        /// its field unchanged, which is 0 unless a caller set it.
        /// </summary>
        public int PageWidth;
        public int PageHeight;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxPageHeight = new System.Windows.Forms.TextBox();
            this.textBoxPageWidth = new System.Windows.Forms.TextBox();
            buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // label1
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Page Width";
            // label2
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 39);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(66, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Page Height";
            // textBoxPageHeight
            this.textBoxPageHeight.Location = new System.Drawing.Point(99, 36);
            this.textBoxPageHeight.Name = "textBoxPageHeight";
            this.textBoxPageHeight.Size = new System.Drawing.Size(58, 20);
            this.textBoxPageHeight.TabIndex = 2;
            this.textBoxPageHeight.Validating += new System.ComponentModel.CancelEventHandler(this.OnPageSizeValidating);
            // textBoxPageWidth
            this.textBoxPageWidth.Location = new System.Drawing.Point(99, 10);
            this.textBoxPageWidth.Name = "textBoxPageWidth";
            this.textBoxPageWidth.Size = new System.Drawing.Size(58, 20);
            this.textBoxPageWidth.TabIndex = 3;
            this.textBoxPageWidth.Validating += new System.ComponentModel.CancelEventHandler(this.OnPageSizeValidating);
            // buttonOK
            buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            buttonOK.Location = new System.Drawing.Point(27, 70);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new System.Drawing.Size(80, 24);
            buttonOK.TabIndex = 4;
            buttonOK.Text = "OK";
            buttonOK.UseVisualStyleBackColor = true;
            buttonOK.Click += new System.EventHandler(this.OnOkClick);
            // buttonCancel
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(108, 70);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(80, 24);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // label3
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(163, 13);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(44, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "inch(es)";
            // label4
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(163, 39);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(44, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "inch(es)";
            // NewPaperSize
            this.AcceptButton = buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(216, 105);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(buttonOK);
            this.Controls.Add(this.textBoxPageWidth);
            this.Controls.Add(this.textBoxPageHeight);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewPaperSize";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "New Paper Size";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        public NewPaperSize(SheetView sheet)
        {
            this.InitializeComponent();
            if (sheet.PrintInfo.PaperSize != null)
            {
                // Stored hundredths become inches for display, so a width of 850 shows as 8.5,
                // formatted with the current culture.
                this.textBoxPageWidth.Text = ((float)(sheet.PrintInfo.PaperSize.Width / 100f)).ToString();
                this.textBoxPageHeight.Text = ((float)(sheet.PrintInfo.PaperSize.Height / 100f)).ToString();
            }
            this.InitializeLanguage();
        }
        private void InitializeLanguage()
        {
            ResourceManager resources = global::SpreadResources.ResourceStrings2;
            this.label1.Text = resources.GetString("NewPaperSize.PageWidth.Text");
            this.label2.Text = resources.GetString("NewPaperSize.PageHeight.Text");
            this.buttonCancel.Text = resources.GetString("SymbolDialog.Cancel");
            this.label3.Text = resources.GetString("NewPaperSize.Inch");
            this.label4.Text = resources.GetString("NewPaperSize.Inch");
            buttonOK.Text = resources.GetString("SymbolDialog.OK");
            this.Text = resources.GetString("NewPaperSize.Title");
        }

        private void OnPageSizeValidating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            TextBox widthBox = (TextBox)sender;
            float num = 0f;
            // Cancelling the event keeps focus in the box while its text doesn't parse, and empty
            // text counts as not parsing.
            if (!float.TryParse(widthBox.Text, out num))
            {
                MessageBox.Show(global::SpreadResources.ResourceStrings2.GetString("RalraNo.FloatOnlyValue"));
                e.Cancel = true;
            }
        }
        private void OnOkClick(object sender, EventArgs e)
        {
            if (this.textBoxPageWidth.Text.Length > 0)
            {
                // The cast truncates toward zero, so "8.505" multiplies to about 850.5 and becomes
                // 850.
                this.PageWidth = (int)(float.Parse(this.textBoxPageWidth.Text) * 100f);
            }
            if (this.textBoxPageHeight.Text.Length > 0)
            {
                this.PageHeight = (int)(float.Parse(this.textBoxPageHeight.Text) * 100f);
            }
            // Negative numbers pass the parse check, so they are clamped to 0 here.
            if (this.PageWidth < 0)
            {
                this.PageWidth = 0;
            }
            if (this.PageHeight < 0)
            {
                this.PageHeight = 0;
            }
        }
    }
}
