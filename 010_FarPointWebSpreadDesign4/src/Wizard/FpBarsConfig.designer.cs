namespace FarPoint.Web.Spread.Design4.Wizard
{
    partial class FpBarsConfig {

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FpBarsConfig));
            this.TitleBar_Note = new System.Windows.Forms.Label();
            this.Grouping_Note = new System.Windows.Forms.Label();
            this.CommandBar_Note = new System.Windows.Forms.Label();
            this.txbTitleBar_textBox1 = new System.Windows.Forms.TextBox();
            this.TitleBar_label1 = new System.Windows.Forms.Label();
            this.cbxTitleBar_Visible = new System.Windows.Forms.CheckBox();
            this.TitleBar = new System.Windows.Forms.Label();
            this.cbxGroupBar_Visible = new System.Windows.Forms.CheckBox();
            this.Grouping = new System.Windows.Forms.Label();
            this.CommandBar = new System.Windows.Forms.Label();
            this.cbxCommandBar_Visible = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // TitleBar_Note
            // 
            this.TitleBar_Note.Location = new System.Drawing.Point(3, 337);
            this.TitleBar_Note.Name = "TitleBar_Note";
            this.TitleBar_Note.Size = new System.Drawing.Size(469, 13);
            this.TitleBar_Note.TabIndex = 12;
            this.TitleBar_Note.Text = "Note: The TitleBar in the FarPoint Spread component represents the information of" +
                " the title.";
            // 
            // Grouping_Note
            // 
            this.Grouping_Note.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.Grouping_Note.Location = new System.Drawing.Point(3, 183);
            this.Grouping_Note.Name = "Grouping_Note";
            this.Grouping_Note.Size = new System.Drawing.Size(472, 57);
            this.Grouping_Note.TabIndex = 5;
            this.Grouping_Note.Text = resources.GetString("Grouping_Note.Text");
            // 
            // CommandBar_Note
            // 
            this.CommandBar_Note.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.CommandBar_Note.Location = new System.Drawing.Point(3, 65);
            this.CommandBar_Note.Name = "CommandBar_Note";
            this.CommandBar_Note.Size = new System.Drawing.Size(469, 58);
            this.CommandBar_Note.TabIndex = 2;
            this.CommandBar_Note.Text = resources.GetString("CommandBar_Note.Text");
            // 
            // txbTitleBar_textBox1
            // 
            this.txbTitleBar_textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txbTitleBar_textBox1.Enabled = false;
            this.txbTitleBar_textBox1.Location = new System.Drawing.Point(120, 314);
            this.txbTitleBar_textBox1.Name = "txbTitleBar_textBox1";
            this.txbTitleBar_textBox1.Size = new System.Drawing.Size(168, 20);
            this.txbTitleBar_textBox1.TabIndex = 9;
            this.txbTitleBar_textBox1.TextChanged += new System.EventHandler(this.txbTitleBar_textBox1_TextChanged);
            // 
            // TitleBar_label1
            // 
            this.TitleBar_label1.Location = new System.Drawing.Point(62, 317);
            this.TitleBar_label1.Name = "TitleBar_label1";
            this.TitleBar_label1.Size = new System.Drawing.Size(33, 13);
            this.TitleBar_label1.TabIndex = 8;
            this.TitleBar_label1.Text = "Title: ";
            // 
            // cbxTitleBar_Visible
            // 
            this.cbxTitleBar_Visible.AutoSize = true;
            this.cbxTitleBar_Visible.Location = new System.Drawing.Point(35, 287);
            this.cbxTitleBar_Visible.Name = "cbxTitleBar_Visible";
            this.cbxTitleBar_Visible.Size = new System.Drawing.Size(94, 17);
            this.cbxTitleBar_Visible.TabIndex = 7;
            this.cbxTitleBar_Visible.Text = "TitleInfoVisible";
            this.cbxTitleBar_Visible.UseVisualStyleBackColor = true;
            this.cbxTitleBar_Visible.CheckedChanged += new System.EventHandler(this.cbxTitleBar_Visible_CheckedChanged);
            // 
            // TitleBar
            // 
            this.TitleBar.AutoSize = true;
            this.TitleBar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.TitleBar.Location = new System.Drawing.Point(20, 265);
            this.TitleBar.Name = "TitleBar";
            this.TitleBar.Size = new System.Drawing.Size(51, 13);
            this.TitleBar.TabIndex = 6;
            this.TitleBar.Text = "TitleBar";
            // 
            // cbxGroupBar_Visible
            // 
            this.cbxGroupBar_Visible.Location = new System.Drawing.Point(35, 161);
            this.cbxGroupBar_Visible.Name = "cbxGroupBar_Visible";
            this.cbxGroupBar_Visible.Size = new System.Drawing.Size(99, 17);
            this.cbxGroupBar_Visible.TabIndex = 4;
            this.cbxGroupBar_Visible.Text = "GroupBarVisble";
            this.cbxGroupBar_Visible.UseVisualStyleBackColor = true;
            this.cbxGroupBar_Visible.CheckedChanged += new System.EventHandler(this.cbxGroupBar_Visible_CheckedChanged);
            // 
            // Grouping
            // 
            this.Grouping.AutoSize = true;
            this.Grouping.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Grouping.Location = new System.Drawing.Point(20, 140);
            this.Grouping.Name = "Grouping";
            this.Grouping.Size = new System.Drawing.Size(58, 13);
            this.Grouping.TabIndex = 3;
            this.Grouping.Text = "Grouping";
            // 
            // CommandBar
            // 
            this.CommandBar.AutoSize = true;
            this.CommandBar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.CommandBar.Location = new System.Drawing.Point(20, 21);
            this.CommandBar.Name = "CommandBar";
            this.CommandBar.Size = new System.Drawing.Size(80, 13);
            this.CommandBar.TabIndex = 0;
            this.CommandBar.Text = "CommandBar";
            // 
            // cbxCommandBar_Visible
            // 
            this.cbxCommandBar_Visible.Checked = true;
            this.cbxCommandBar_Visible.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxCommandBar_Visible.Location = new System.Drawing.Point(35, 41);
            this.cbxCommandBar_Visible.Name = "cbxCommandBar_Visible";
            this.cbxCommandBar_Visible.Size = new System.Drawing.Size(119, 17);
            this.cbxCommandBar_Visible.TabIndex = 1;
            this.cbxCommandBar_Visible.Text = "CommandBarVisible";
            this.cbxCommandBar_Visible.UseVisualStyleBackColor = true;
            this.cbxCommandBar_Visible.CheckedChanged += new System.EventHandler(this.cbxCommandBar_Visible_CheckedChanged);
            // 
            // FpBarsConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.CommandBar);
            this.Controls.Add(this.cbxCommandBar_Visible);
            this.Controls.Add(this.Grouping);
            this.Controls.Add(this.TitleBar_Note);
            this.Controls.Add(this.txbTitleBar_textBox1);
            this.Controls.Add(this.TitleBar_label1);
            this.Controls.Add(this.cbxTitleBar_Visible);
            this.Controls.Add(this.TitleBar);
            this.Controls.Add(this.cbxGroupBar_Visible);
            this.Controls.Add(this.Grouping_Note);
            this.Controls.Add(this.CommandBar_Note);
            this.DoubleBuffered = true;
            this.Name = "FpBarsConfig";
            this.Size = new System.Drawing.Size(475, 370);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.Windows.Forms.Label CommandBar;
        private System.Windows.Forms.Label TitleBar_label1;
        private System.Windows.Forms.Label TitleBar;
        private System.Windows.Forms.Label Grouping;
        private System.Windows.Forms.Label CommandBar_Note;
        private System.Windows.Forms.Label TitleBar_Note;
        private System.Windows.Forms.Label Grouping_Note;
        internal System.Windows.Forms.CheckBox cbxCommandBar_Visible;
        internal System.Windows.Forms.CheckBox cbxTitleBar_Visible;
        internal System.Windows.Forms.CheckBox cbxGroupBar_Visible;
        internal System.Windows.Forms.TextBox txbTitleBar_textBox1;
    }
}
