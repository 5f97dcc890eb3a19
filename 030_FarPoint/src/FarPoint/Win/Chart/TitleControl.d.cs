/*
 * Builds the designer layout of the title editor: the header, the visibility checkbox, the offset
 * box, the title box and the appearance tab panel. It places them and wires the checkbox, title
 * text and offset events to handlers in the other part of the class. Dispose releases the
 * components container.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.ComponentModel;

namespace FarPoint.Win.Chart
{
    partial class TitleControl
    {

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            // The components container is released only on an explicit dispose, not when disposing
            // is false.
            if (disposing && (this.components != null)) {
				this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.labelHeader = new System.Windows.Forms.Label();
            this.labelTitleOffSet = new System.Windows.Forms.Label();
            this.checkBoxTitleVisible = new System.Windows.Forms.CheckBox();
            this.textBoxTitle = new System.Windows.Forms.TextBox();
            this.labelTitle = new System.Windows.Forms.Label();
            this.txtTitleOffset = new BoundedMaskedTextBox();
            this.fpTabUserControl = new AppearanceTabPanel();
            this.SuspendLayout();

            this.labelHeader.AutoSize = true;
            this.labelHeader.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.labelHeader.Location = new System.Drawing.Point(2, 1);
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.Size = new System.Drawing.Size(42, 18);
            this.labelHeader.TabIndex = 81;
            this.labelHeader.Text = "Title";
            // 
            // labelTitleOffSet
            // 
            this.labelTitleOffSet.AutoSize = true;
            this.labelTitleOffSet.Location = new System.Drawing.Point(3, 46);
            this.labelTitleOffSet.Name = "labelTitleOffSet";
            this.labelTitleOffSet.Size = new System.Drawing.Size(65, 13);
            this.labelTitleOffSet.TabIndex = 78;
            this.labelTitleOffSet.Text = "Title &Offset:";
            this.labelTitleOffSet.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            // 
            // checkBoxTitleVisible
            // 
            this.checkBoxTitleVisible.AutoSize = true;
            this.checkBoxTitleVisible.Location = new System.Drawing.Point(7, 22);
            this.checkBoxTitleVisible.Name = "checkBoxTitleVisible";
            this.checkBoxTitleVisible.Size = new System.Drawing.Size(79, 17);
            this.checkBoxTitleVisible.TabIndex = 77;
            this.checkBoxTitleVisible.Text = "&Title Visible";
            this.checkBoxTitleVisible.UseVisualStyleBackColor = true;
            this.checkBoxTitleVisible.CheckedChanged += new System.EventHandler(this.checkBoxTitleVisible_CheckedChanged);
            // 
            // textBoxTitle
            // 
            this.textBoxTitle.Location = new System.Drawing.Point(106, 68);
            this.textBoxTitle.Name = "textBoxTitle";
            this.textBoxTitle.Size = new System.Drawing.Size(164, 20);
            this.textBoxTitle.TabIndex = 81;
            this.textBoxTitle.TextChanged += new System.EventHandler(this.OnContentChanged);
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Location = new System.Drawing.Point(4, 72);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(31, 13);
            this.labelTitle.TabIndex = 80;
            this.labelTitle.Text = "Titl&e:";
            this.txtTitleOffset.StoredText = null;
            this.txtTitleOffset.Location = new System.Drawing.Point(110, 43);
            this.txtTitleOffset.Name = "txtTitleOffset";
            this.txtTitleOffset.Size = new System.Drawing.Size(100, 20);
            this.txtTitleOffset.TabIndex = 79;
            this.txtTitleOffset.ValidatingType = typeof(double);
            this.txtTitleOffset.StoredTextChanged += new EventHandler(this.txtTitleOffset_StoredTextChanged);
            // 
            // fpTabUserControl
            // 
            this.fpTabUserControl.Location = new System.Drawing.Point(0, 94);
            this.fpTabUserControl.Name = "fpTabUserControl";
            this.fpTabUserControl.Size = new System.Drawing.Size(346, 408);
            this.fpTabUserControl.TabIndex = 94;
            // 
            // TitleControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.txtTitleOffset);
            this.Controls.Add(this.fpTabUserControl);
            this.Controls.Add(this.textBoxTitle);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.labelHeader);
            this.Controls.Add(this.labelTitleOffSet);
            this.Controls.Add(this.checkBoxTitleVisible);
            this.Name = "TitleControl";
            this.Size = new System.Drawing.Size(340, 499);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

		/// <summary>
		/// Required designer variable.
		/// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelHeader;
        private System.Windows.Forms.Label labelTitleOffSet;
        private System.Windows.Forms.CheckBox checkBoxTitleVisible;
        private System.Windows.Forms.TextBox textBoxTitle;
        private System.Windows.Forms.Label labelTitle;
        private BoundedMaskedTextBox txtTitleOffset;
        private AppearanceTabPanel fpTabUserControl;
    }
}
