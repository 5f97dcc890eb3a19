namespace FarPoint.Web.Spread.Design4.Editor {
    partial class StyleAlignment {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox hAlignComboBox;
        private System.Windows.Forms.ComboBox vAlignComboBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.RadioButton rbTopLeft;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rbBottomRight;
        private System.Windows.Forms.RadioButton rbBottomCenter;
        private System.Windows.Forms.RadioButton rbBottomLeft;
        private System.Windows.Forms.RadioButton rbMiddleRight;
        private System.Windows.Forms.RadioButton rbMiddleCenter;
        private System.Windows.Forms.RadioButton rbMiddleLeft;
        private System.Windows.Forms.RadioButton rbTopRight;
        private System.Windows.Forms.RadioButton rbTopCenter;

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StyleAlignment));
            this.hAlignComboBox = new System.Windows.Forms.ComboBox();
            this.vAlignComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.rbTopLeft = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbBottomRight = new System.Windows.Forms.RadioButton();
            this.rbBottomCenter = new System.Windows.Forms.RadioButton();
            this.rbBottomLeft = new System.Windows.Forms.RadioButton();
            this.rbMiddleRight = new System.Windows.Forms.RadioButton();
            this.rbMiddleCenter = new System.Windows.Forms.RadioButton();
            this.rbMiddleLeft = new System.Windows.Forms.RadioButton();
            this.rbTopRight = new System.Windows.Forms.RadioButton();
            this.rbTopCenter = new System.Windows.Forms.RadioButton();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // hAlignComboBox
            // 
            this.hAlignComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.hAlignComboBox.FormattingEnabled = true;
            this.hAlignComboBox.Location = new System.Drawing.Point(18, 75);
            this.hAlignComboBox.Name = "hAlignComboBox";
            this.hAlignComboBox.Size = new System.Drawing.Size(121, 21);
            this.hAlignComboBox.TabIndex = 0;
            // 
            // vAlignComboBox
            // 
            this.vAlignComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.vAlignComboBox.FormattingEnabled = true;
            this.vAlignComboBox.Location = new System.Drawing.Point(18, 138);
            this.vAlignComboBox.Name = "vAlignComboBox";
            this.vAlignComboBox.Size = new System.Drawing.Size(121, 21);
            this.vAlignComboBox.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(15, 59);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(57, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "&Horizontal:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(15, 122);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(45, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "&Vertical:";
            // 
            // rbTopLeft
            // 
            this.rbTopLeft.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbTopLeft.Image = ((System.Drawing.Image)(resources.GetObject("rbTopLeft.Image")));
            this.rbTopLeft.Location = new System.Drawing.Point(21, 21);
            this.rbTopLeft.Name = "rbTopLeft";
            this.rbTopLeft.Size = new System.Drawing.Size(23, 23);
            this.rbTopLeft.TabIndex = 0;
            this.rbTopLeft.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbBottomRight);
            this.groupBox1.Controls.Add(this.rbBottomCenter);
            this.groupBox1.Controls.Add(this.rbBottomLeft);
            this.groupBox1.Controls.Add(this.rbMiddleRight);
            this.groupBox1.Controls.Add(this.rbMiddleCenter);
            this.groupBox1.Controls.Add(this.rbMiddleLeft);
            this.groupBox1.Controls.Add(this.rbTopRight);
            this.groupBox1.Controls.Add(this.rbTopCenter);
            this.groupBox1.Controls.Add(this.rbTopLeft);
            this.groupBox1.Location = new System.Drawing.Point(181, 59);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(7);
            this.groupBox1.Size = new System.Drawing.Size(145, 145);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Presets";
            // 
            // rbBottomRight
            // 
            this.rbBottomRight.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbBottomRight.Image = ((System.Drawing.Image)(resources.GetObject("rbBottomRight.Image")));
            this.rbBottomRight.Location = new System.Drawing.Point(101, 101);
            this.rbBottomRight.Name = "rbBottomRight";
            this.rbBottomRight.Size = new System.Drawing.Size(23, 23);
            this.rbBottomRight.TabIndex = 8;
            this.rbBottomRight.UseVisualStyleBackColor = true;
            // 
            // rbBottomCenter
            // 
            this.rbBottomCenter.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbBottomCenter.Image = ((System.Drawing.Image)(resources.GetObject("rbBottomCenter.Image")));
            this.rbBottomCenter.Location = new System.Drawing.Point(61, 101);
            this.rbBottomCenter.Name = "rbBottomCenter";
            this.rbBottomCenter.Size = new System.Drawing.Size(23, 23);
            this.rbBottomCenter.TabIndex = 7;
            this.rbBottomCenter.UseVisualStyleBackColor = true;
            // 
            // rbBottomLeft
            // 
            this.rbBottomLeft.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbBottomLeft.Image = ((System.Drawing.Image)(resources.GetObject("rbBottomLeft.Image")));
            this.rbBottomLeft.Location = new System.Drawing.Point(21, 101);
            this.rbBottomLeft.Name = "rbBottomLeft";
            this.rbBottomLeft.Size = new System.Drawing.Size(23, 23);
            this.rbBottomLeft.TabIndex = 6;
            this.rbBottomLeft.UseVisualStyleBackColor = true;
            // 
            // rbMiddleRight
            // 
            this.rbMiddleRight.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbMiddleRight.Image = ((System.Drawing.Image)(resources.GetObject("rbMiddleRight.Image")));
            this.rbMiddleRight.Location = new System.Drawing.Point(101, 61);
            this.rbMiddleRight.Name = "rbMiddleRight";
            this.rbMiddleRight.Size = new System.Drawing.Size(23, 23);
            this.rbMiddleRight.TabIndex = 5;
            this.rbMiddleRight.UseVisualStyleBackColor = true;
            // 
            // rbMiddleCenter
            // 
            this.rbMiddleCenter.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbMiddleCenter.Image = ((System.Drawing.Image)(resources.GetObject("rbMiddleCenter.Image")));
            this.rbMiddleCenter.Location = new System.Drawing.Point(61, 61);
            this.rbMiddleCenter.Name = "rbMiddleCenter";
            this.rbMiddleCenter.Size = new System.Drawing.Size(23, 23);
            this.rbMiddleCenter.TabIndex = 4;
            this.rbMiddleCenter.UseVisualStyleBackColor = true;
            // 
            // rbMiddleLeft
            // 
            this.rbMiddleLeft.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbMiddleLeft.Image = ((System.Drawing.Image)(resources.GetObject("rbMiddleLeft.Image")));
            this.rbMiddleLeft.Location = new System.Drawing.Point(21, 61);
            this.rbMiddleLeft.Name = "rbMiddleLeft";
            this.rbMiddleLeft.Size = new System.Drawing.Size(23, 23);
            this.rbMiddleLeft.TabIndex = 3;
            this.rbMiddleLeft.UseVisualStyleBackColor = true;
            // 
            // rbTopRight
            // 
            this.rbTopRight.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbTopRight.Image = ((System.Drawing.Image)(resources.GetObject("rbTopRight.Image")));
            this.rbTopRight.Location = new System.Drawing.Point(101, 21);
            this.rbTopRight.Name = "rbTopRight";
            this.rbTopRight.Size = new System.Drawing.Size(23, 23);
            this.rbTopRight.TabIndex = 2;
            this.rbTopRight.UseVisualStyleBackColor = true;
            // 
            // rbTopCenter
            // 
            this.rbTopCenter.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbTopCenter.Image = ((System.Drawing.Image)(resources.GetObject("rbTopCenter.Image")));
            this.rbTopCenter.Location = new System.Drawing.Point(61, 21);
            this.rbTopCenter.Name = "rbTopCenter";
            this.rbTopCenter.Size = new System.Drawing.Size(23, 23);
            this.rbTopCenter.TabIndex = 1;
            this.rbTopCenter.UseVisualStyleBackColor = true;
            // 
            // StyleAlignment
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.vAlignComboBox);
            this.Controls.Add(this.hAlignComboBox);
            this.Name = "StyleAlignment";
            this.Size = new System.Drawing.Size(432, 365);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
