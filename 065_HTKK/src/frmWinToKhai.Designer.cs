namespace HTKK
{
    partial class frmWinToKhai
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
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.tsbTaiBangKe = new System.Windows.Forms.ToolStripButton();
            this.tsbTaiXML = new System.Windows.Forms.ToolStripButton();
            this.tsbNhapLai = new System.Windows.Forms.ToolStripButton();
            this.tsbGhi = new System.Windows.Forms.ToolStripButton();
            this.tsbXoa = new System.Windows.Forms.ToolStripButton();
            this.tsbKetXuatXML = new System.Windows.Forms.ToolStripButton();
            this.tsbKetXuatExcel = new System.Windows.Forms.ToolStripButton();
            this.tsbIn = new System.Windows.Forms.ToolStripButton();
            this.tsbMaVach = new System.Windows.Forms.ToolStripButton();
            this.tsbTongHopKHBS = new System.Windows.Forms.ToolStripButton();
            this.tsbDong = new System.Windows.Forms.ToolStripButton();
            this.winRalraNo = new FarPoint.Win.Spread.RalraNo();
            this.panelChild = new System.Windows.Forms.Panel();
            this.toolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.winRalraNo)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbTaiBangKe,
            this.tsbTaiXML,
            this.tsbNhapLai,
            this.tsbGhi,
            this.tsbXoa,
            this.tsbKetXuatXML,
            this.tsbKetXuatExcel,
            this.tsbIn,
            this.tsbMaVach,
            this.tsbTongHopKHBS,
            this.tsbDong});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(900, 25);
            this.toolStrip.TabIndex = 0;
            // 
            // tsbTaiBangKe
            // 
            this.tsbTaiBangKe.Name = "tsbTaiBangKe";
            this.tsbTaiBangKe.Text = "Tải &bảng kê";
            this.tsbTaiBangKe.Click += new System.EventHandler(this.tsbTaiBangKe_Click);
            // 
            // tsbTaiXML
            // 
            this.tsbTaiXML.Name = "tsbTaiXML";
            this.tsbTaiXML.Text = "Tải tờ khai &XML";
            this.tsbTaiXML.Click += new System.EventHandler(this.tsbTaiXML_Click);
            // 
            // tsbNhapLai
            // 
            this.tsbNhapLai.Name = "tsbNhapLai";
            this.tsbNhapLai.Text = "&Nhập lại";
            this.tsbNhapLai.Click += new System.EventHandler(this.tsbNhapLai_Click);
            // 
            // tsbGhi
            // 
            this.tsbGhi.Name = "tsbGhi";
            this.tsbGhi.Text = "&Ghi";
            this.tsbGhi.Click += new System.EventHandler(this.tsbGhi_Click);
            // 
            // tsbXoa
            // 
            this.tsbXoa.Name = "tsbXoa";
            this.tsbXoa.Text = "&Xóa";
            this.tsbXoa.Click += new System.EventHandler(this.tsbXoa_Click);
            // 
            // tsbKetXuatXML
            // 
            this.tsbKetXuatXML.Name = "tsbKetXuatXML";
            this.tsbKetXuatXML.Text = "&Kết xuất XML";
            this.tsbKetXuatXML.Click += new System.EventHandler(this.tsbKetXuatXML_Click);
            // 
            // tsbKetXuatExcel
            // 
            this.tsbKetXuatExcel.Name = "tsbKetXuatExcel";
            this.tsbKetXuatExcel.Text = "Kết xuất &Excel";
            this.tsbKetXuatExcel.Click += new System.EventHandler(this.tsbKetXuatExcel_Click);
            // 
            // tsbIn
            // 
            this.tsbIn.Name = "tsbIn";
            this.tsbIn.Text = "&In";
            this.tsbIn.Click += new System.EventHandler(this.tsbIn_Click);
            // 
            // tsbMaVach
            // 
            this.tsbMaVach.Name = "tsbMaVach";
            this.tsbMaVach.Text = "&Mã vạch";
            this.tsbMaVach.Click += new System.EventHandler(this.tsbMaVach_Click);
            // 
            // tsbTongHopKHBS
            // 
            this.tsbTongHopKHBS.Name = "tsbTongHopKHBS";
            this.tsbTongHopKHBS.Text = "Tổng hợp &KHBS";
            this.tsbTongHopKHBS.Click += new System.EventHandler(this.tsbTongHopKHBS_Click);
            // 
            // tsbDong
            // 
            this.tsbDong.Name = "tsbDong";
            this.tsbDong.Text = "Đó&ng";
            this.tsbDong.Click += new System.EventHandler(this.tsbDong_Click);
            // 
            // winRalraNo
            // 
            this.winRalraNo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.winRalraNo.Location = new System.Drawing.Point(0, 25);
            this.winRalraNo.Name = "winRalraNo";
            this.winRalraNo.Size = new System.Drawing.Size(900, 575);
            this.winRalraNo.TabIndex = 1;
            this.winRalraNo.Change += new FarPoint.Win.Spread.ChangeEventHandler(this.winRalraNo_Change);
            this.winRalraNo.ComboCloseUp += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.winRalraNo_ComboClosed);
            this.winRalraNo.ButtonClicked += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.winRalraNo_ButtonClicked);
            this.winRalraNo.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(this.winRalraNo_CellClick);
            this.winRalraNo.LeaveCell += new FarPoint.Win.Spread.LeaveCellEventHandler(this.winRalraNo_LeaveCell);
            this.winRalraNo.EditChange += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.winRalraNo_EditChange);
            this.winRalraNo.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.winRalraNo_KeyPress);
            this.winRalraNo.ActiveSheetChanged += new System.EventHandler(this.winRalraNo_ActiveSheetChanged);
            // 
            // panelChild
            // 
            this.panelChild.Location = new System.Drawing.Point(260, 180);
            this.panelChild.Name = "panelChild";
            this.panelChild.Size = new System.Drawing.Size(364, 151);
            this.panelChild.TabIndex = 2;
            this.panelChild.Visible = false;
            // 
            // frmWinToKhai
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(900, 600);
            this.Controls.Add(this.panelChild);
            this.Controls.Add(this.winRalraNo);
            this.Controls.Add(this.toolStrip);
            this.Name = "frmWinToKhai";
            this.Text = "Tờ khai";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmWinToKhai_FormClosing);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.winRalraNo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton tsbTaiBangKe;
        private System.Windows.Forms.ToolStripButton tsbTaiXML;
        private System.Windows.Forms.ToolStripButton tsbNhapLai;
        private System.Windows.Forms.ToolStripButton tsbGhi;
        private System.Windows.Forms.ToolStripButton tsbXoa;
        private System.Windows.Forms.ToolStripButton tsbKetXuatXML;
        private System.Windows.Forms.ToolStripButton tsbKetXuatExcel;
        private System.Windows.Forms.ToolStripButton tsbIn;
        private System.Windows.Forms.ToolStripButton tsbMaVach;
        private System.Windows.Forms.ToolStripButton tsbTongHopKHBS;
        private System.Windows.Forms.ToolStripButton tsbDong;
        /// <summary>The declaration's workbook, one sheet per sheet of the form.</summary>
        public FarPoint.Win.Spread.RalraNo winRalraNo;
        /// <summary>Hosts the child windows (the Excel list import) over the workbook.</summary>
        public System.Windows.Forms.Panel panelChild;
    }
}
