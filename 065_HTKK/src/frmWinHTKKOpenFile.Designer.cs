namespace HTKK
{
    partial class frmWinHTKKOpenFile
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmWinHTKKOpenFile));
            this.rdThemDuLieu = new System.Windows.Forms.RadioButton();
            this.rdThemXoaDuLieuDaCo = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnBrow = new System.Windows.Forms.Button();
            this.txtFileNameLoading = new System.Windows.Forms.TextBox();
            this.btnDong = new System.Windows.Forms.Button();
            this.btnTaiDuLieu = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // rdThemDuLieu
            // 
            this.rdThemDuLieu.AutoSize = true;
            this.rdThemDuLieu.Location = new System.Drawing.Point(7, 7);
            this.rdThemDuLieu.Name = "rdThemDuLieu";
            this.rdThemDuLieu.Size = new System.Drawing.Size(172, 17);
            this.rdThemDuLieu.TabIndex = 0;
            this.rdThemDuLieu.Text = "Thêm dữ liệu vào dữ liệu đã có";
            this.rdThemDuLieu.UseVisualStyleBackColor = true;
            // 
            // rdThemXoaDuLieuDaCo
            // 
            this.rdThemXoaDuLieuDaCo.AutoSize = true;
            this.rdThemXoaDuLieuDaCo.Checked = true;
            this.rdThemXoaDuLieuDaCo.Location = new System.Drawing.Point(7, 30);
            this.rdThemXoaDuLieuDaCo.Name = "rdThemXoaDuLieuDaCo";
            this.rdThemXoaDuLieuDaCo.Size = new System.Drawing.Size(193, 17);
            this.rdThemXoaDuLieuDaCo.TabIndex = 1;
            this.rdThemXoaDuLieuDaCo.TabStop = true;
            this.rdThemXoaDuLieuDaCo.Text = "Thêm dữ liệu mới, xóa dữ liệu đã có";
            this.rdThemXoaDuLieuDaCo.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.btnBrow);
            this.panel1.Controls.Add(this.txtFileNameLoading);
            this.panel1.Controls.Add(this.rdThemDuLieu);
            this.panel1.Controls.Add(this.rdThemXoaDuLieuDaCo);
            this.panel1.Location = new System.Drawing.Point(5, 27);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(354, 84);
            this.panel1.TabIndex = 2;
            // 
            // btnBrow
            // 
            this.btnBrow.Location = new System.Drawing.Point(302, 52);
            this.btnBrow.Name = "btnBrow";
            this.btnBrow.Size = new System.Drawing.Size(44, 25);
            this.btnBrow.TabIndex = 3;
            this.btnBrow.Text = "...";
            this.btnBrow.UseVisualStyleBackColor = true;
            this.btnBrow.Click += new System.EventHandler(this.btnBrow_Click);
            // 
            // txtFileNameLoading
            // 
            this.txtFileNameLoading.Location = new System.Drawing.Point(7, 53);
            this.txtFileNameLoading.Name = "txtFileNameLoading";
            this.txtFileNameLoading.Size = new System.Drawing.Size(288, 20);
            this.txtFileNameLoading.TabIndex = 2;
            // 
            // btnDong
            // 
            this.btnDong.Location = new System.Drawing.Point(272, 118);
            this.btnDong.Name = "btnDong";
            this.btnDong.Size = new System.Drawing.Size(80, 25);
            this.btnDong.TabIndex = 5;
            this.btnDong.Text = "Đó&ng";
            this.btnDong.UseVisualStyleBackColor = true;
            this.btnDong.Click += new System.EventHandler(this.btnDong_Click);
            // 
            // btnTaiDuLieu
            // 
            this.btnTaiDuLieu.Location = new System.Drawing.Point(186, 118);
            this.btnTaiDuLieu.Name = "btnTaiDuLieu";
            this.btnTaiDuLieu.Size = new System.Drawing.Size(80, 25);
            this.btnTaiDuLieu.TabIndex = 4;
            this.btnTaiDuLieu.Text = "&Tải dữ liệu";
            this.btnTaiDuLieu.UseVisualStyleBackColor = true;
            this.btnTaiDuLieu.Click += new System.EventHandler(this.btnTaiDuLieu_Click);
            // 
            // panel2
            // 
            this.panel2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel2.BackgroundImage")));
            this.panel2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel2.Controls.Add(this.label3);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(364, 21);
            this.panel2.TabIndex = 27;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(1, 3);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Thêm dữ liệu";
            // 
            // frmWinHTKKOpenFile
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(364, 151);
            this.ControlBox = false;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.btnDong);
            this.Controls.Add(this.btnTaiDuLieu);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MinimizeBox = false;
            this.Name = "frmWinHTKKOpenFile";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Thêm dữ liệu";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmWinHTKKOpenFile_FormClosed);
            this.Load += new System.EventHandler(this.frmWinHTKKOpenFile_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.RadioButton rdThemDuLieu;
        private System.Windows.Forms.RadioButton rdThemXoaDuLieuDaCo;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox txtFileNameLoading;
        private System.Windows.Forms.Button btnDong;
        private System.Windows.Forms.Button btnTaiDuLieu;
        private System.Windows.Forms.Button btnBrow;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label3;
    }
}
