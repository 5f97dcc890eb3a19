using System.ComponentModel;
namespace FarPoint.Web.Spread.Design4.Wizard
{
    partial class FpDataSourceConfig
    {
        private IContainer components = null;
        internal System.Windows.Forms.Button btnConfig;
        internal System.Windows.Forms.Label lblDataMember;
        internal System.Windows.Forms.ComboBox cbbDataMember;
        internal System.Windows.Forms.ComboBox cbbDataSource;
        internal System.Windows.Forms.Label lblDataSource;
        private System.Windows.Forms.Label lblNote;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FpDataSourceConfig));
            this.cbbDataSource = new System.Windows.Forms.ComboBox();
            this.cbbDataMember = new System.Windows.Forms.ComboBox();
            this.btnConfig = new System.Windows.Forms.Button();
            this.lblDataSource = new System.Windows.Forms.Label();
            this.lblDataMember = new System.Windows.Forms.Label();
            this.lblNote = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cbbDataSource
            // 
            this.cbbDataSource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbbDataSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbDataSource.FormattingEnabled = true;
            this.cbbDataSource.Location = new System.Drawing.Point(172, 18);
            this.cbbDataSource.Name = "cbbDataSource";
            this.cbbDataSource.Size = new System.Drawing.Size(198, 21);
            this.cbbDataSource.TabIndex = 1;
            this.cbbDataSource.SelectedIndexChanged += new System.EventHandler(this.cbbDataSource_SelectedIndexChanged);
            // 
            // cbbDataMember
            // 
            this.cbbDataMember.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbbDataMember.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbDataMember.FormattingEnabled = true;
            this.cbbDataMember.Location = new System.Drawing.Point(172, 52);
            this.cbbDataMember.Margin = new System.Windows.Forms.Padding(10);
            this.cbbDataMember.Name = "cbbDataMember";
            this.cbbDataMember.Size = new System.Drawing.Size(136, 21);
            this.cbbDataMember.TabIndex = 4;
            this.cbbDataMember.SelectedIndexChanged += new System.EventHandler(this.cbbDataMember_SelectedIndexChanged);
            // 
            // btnConfig
            // 
            this.btnConfig.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnConfig.Font = new System.Drawing.Font("Webdings", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.btnConfig.Image = ((System.Drawing.Image)(resources.GetObject("btnConfig.Image")));
            this.btnConfig.Location = new System.Drawing.Point(414, 15);
            this.btnConfig.Name = "btnConfig";
            this.btnConfig.Size = new System.Drawing.Size(45, 24);
            this.btnConfig.TabIndex = 2;
            this.btnConfig.UseVisualStyleBackColor = true;
            this.btnConfig.Click += new System.EventHandler(this.btnConfig_Click);
            // 
            // lblDataSource
            // 
            this.lblDataSource.AutoSize = true;
            this.lblDataSource.Location = new System.Drawing.Point(43, 21);
            this.lblDataSource.Name = "lblDataSource";
            this.lblDataSource.Size = new System.Drawing.Size(115, 13);
            this.lblDataSource.TabIndex = 0;
            this.lblDataSource.Text = "Select a Data Source: ";
            this.lblDataSource.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDataMember
            // 
            this.lblDataMember.AutoSize = true;
            this.lblDataMember.Location = new System.Drawing.Point(3, 55);
            this.lblDataMember.Name = "lblDataMember";
            this.lblDataMember.Size = new System.Drawing.Size(155, 13);
            this.lblDataMember.TabIndex = 3;
            this.lblDataMember.Text = "Select a Table (Data Member): ";
            this.lblDataMember.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblNote
            // 
            this.lblNote.AutoSize = true;
            this.lblNote.BackColor = System.Drawing.Color.Yellow;
            this.lblNote.ForeColor = System.Drawing.Color.Red;
            this.lblNote.Location = new System.Drawing.Point(17, 117);
            this.lblNote.Name = "lblNote";
            this.lblNote.Size = new System.Drawing.Size(474, 13);
            this.lblNote.TabIndex = 5;
            this.lblNote.Text = "Note:The DataModel of the ActiveSheet is GroupDataModel. Don\'t Support to change " +
                "DataSource";
            this.lblNote.Visible = false;
            // 
            // FpDataSourceConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.lblNote);
            this.Controls.Add(this.lblDataSource);
            this.Controls.Add(this.lblDataMember);
            this.Controls.Add(this.cbbDataMember);
            this.Controls.Add(this.cbbDataSource);
            this.Controls.Add(this.btnConfig);
            this.DoubleBuffered = true;
            this.Name = "FpDataSourceConfig";
            this.Size = new System.Drawing.Size(509, 370);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }

}
