namespace HTKK {
    partial class frmHTKKPeriod {
        #region Designer generated code

        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.pbHeader = new System.Windows.Forms.PictureBox();
            this.lblTieuDe = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pnVT1 = new System.Windows.Forms.Panel();
            this.pnVT2_PhuLucKeKhai = new System.Windows.Forms.Panel();
            this.pnVT3Button = new System.Windows.Forms.Panel();
            this.pnVT1_5DanhMucNghe = new System.Windows.Forms.Panel();
            this.pnVT1_1CheckBox = new System.Windows.Forms.Panel();
            this.pnVT1_2NgayThangQuyNam = new System.Windows.Forms.Panel();
            this.pnVT1_3TuNgayDenNgay = new System.Windows.Forms.Panel();
            this.pnVT1_4LanDauBoXung = new System.Windows.Forms.Panel();
            this.pnMaHSDNHT = new System.Windows.Forms.Panel();
            this.pnThuHo = new System.Windows.Forms.Panel();
            this.lblNganhKD = new System.Windows.Forms.Label();
            this.cboNganhKD = new System.Windows.Forms.ComboBox();
            this.chkTKhaiLanXB = new System.Windows.Forms.CheckBox();
            this.chkTkhaiThang = new System.Windows.Forms.CheckBox();
            this.chkTKKy = new System.Windows.Forms.CheckBox();
            this.chkTKQuy = new System.Windows.Forms.CheckBox();
            this.ckNam = new System.Windows.Forms.CheckBox();
            this.chkTuThangDenThang = new System.Windows.Forms.CheckBox();
            this.chkTKLanPS = new System.Windows.Forms.CheckBox();
            this.chkTuQuyDenQuy = new System.Windows.Forms.CheckBox();
            this.chkToChucKhaiThay = new System.Windows.Forms.CheckBox();
            this.pnNgay = new System.Windows.Forms.Panel();
            this.lblNgay = new System.Windows.Forms.Label();
            this.mskDay = new System.Windows.Forms.MaskedTextBox();
            this.pnThang = new System.Windows.Forms.Panel();
            this.lblThang = new System.Windows.Forms.Label();
            this.mskMonth = new System.Windows.Forms.MaskedTextBox();
            this.pnKy = new System.Windows.Forms.Panel();
            this.lblKy = new System.Windows.Forms.Label();
            this.cbbKy = new System.Windows.Forms.ComboBox();
            this.pnQuy = new System.Windows.Forms.Panel();
            this.lblQuy = new System.Windows.Forms.Label();
            this.cbbQuy = new System.Windows.Forms.ComboBox();
            this.pnNam = new System.Windows.Forms.Panel();
            this.lblNam = new System.Windows.Forms.Label();
            this.mskYear = new System.Windows.Forms.MaskedTextBox();
            this.pnLanXuatBan = new System.Windows.Forms.Panel();
            this.lblLanXuatBan = new System.Windows.Forms.Label();
            this.txtLanXuatBan = new System.Windows.Forms.TextBox();
            this.pnTuNgay = new System.Windows.Forms.Panel();
            this.lblTuNgay = new System.Windows.Forms.Label();
            this.mskTuNgay = new System.Windows.Forms.MaskedTextBox();
            this.pnDenNgay = new System.Windows.Forms.Panel();
            this.lblDenNgay = new System.Windows.Forms.Label();
            this.mskDenNgay = new System.Windows.Forms.MaskedTextBox();
            this.pnTuThang = new System.Windows.Forms.Panel();
            this.lblTuThang = new System.Windows.Forms.Label();
            this.mskTuThang = new System.Windows.Forms.MaskedTextBox();
            this.pnDenThang = new System.Windows.Forms.Panel();
            this.lblDenThang = new System.Windows.Forms.Label();
            this.mskDenThang = new System.Windows.Forms.MaskedTextBox();
            this.pnQuyetToan_LienTuc = new System.Windows.Forms.Panel();
            this.chkQTTungNam_HoatDongLienTuc = new System.Windows.Forms.CheckBox();
            this.chkQTNamDau_KhongHoatDongLienTuc = new System.Windows.Forms.CheckBox();
            this.cbxCTDC = new System.Windows.Forms.CheckBox();
            this.cbxLNDC = new System.Windows.Forms.CheckBox();
            this.pnRDLanDauBoXung = new System.Windows.Forms.Panel();
            this.OptChinhthuc = new System.Windows.Forms.RadioButton();
            this.OptBosung = new System.Windows.Forms.RadioButton();
            this.pnLan = new System.Windows.Forms.Panel();
            this.lblLan = new System.Windows.Forms.Label();
            this.txtLan = new System.Windows.Forms.TextBox();
            this.pnNgayLap = new System.Windows.Forms.Panel();
            this.lblNgayLap = new System.Windows.Forms.Label();
            this.mskNgayLapKHBS = new System.Windows.Forms.MaskedTextBox();
            this.lblMaHSDNHT = new System.Windows.Forms.Label();
            this.txtMaHSDNHT_DADT = new System.Windows.Forms.TextBox();
            this.lblThuHo = new System.Windows.Forms.Label();
            this.txtThuHo = new System.Windows.Forms.TextBox();
            this.chkChonPhuLucKeKhaiAll = new System.Windows.Forms.CheckBox();
            this.axfpsPhuLuc = new FarPoint.Win.Spread.RalraNo();
            this.btnDongY = new System.Windows.Forms.Button();
            this.btnDong = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.axfpsPhuLuc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbHeader)).BeginInit();
            this.panel1.SuspendLayout();
            this.pnVT1.SuspendLayout();
            this.pnVT2_PhuLucKeKhai.SuspendLayout();
            this.pnVT3Button.SuspendLayout();
            this.pnVT1_5DanhMucNghe.SuspendLayout();
            this.pnVT1_1CheckBox.SuspendLayout();
            this.pnVT1_2NgayThangQuyNam.SuspendLayout();
            this.pnVT1_3TuNgayDenNgay.SuspendLayout();
            this.pnVT1_4LanDauBoXung.SuspendLayout();
            this.pnMaHSDNHT.SuspendLayout();
            this.pnThuHo.SuspendLayout();
            this.pnNgay.SuspendLayout();
            this.pnThang.SuspendLayout();
            this.pnKy.SuspendLayout();
            this.pnQuy.SuspendLayout();
            this.pnNam.SuspendLayout();
            this.pnLanXuatBan.SuspendLayout();
            this.pnTuNgay.SuspendLayout();
            this.pnDenNgay.SuspendLayout();
            this.pnTuThang.SuspendLayout();
            this.pnDenThang.SuspendLayout();
            this.pnQuyetToan_LienTuc.SuspendLayout();
            this.pnRDLanDauBoXung.SuspendLayout();
            this.pnLan.SuspendLayout();
            this.pnNgayLap.SuspendLayout();
            this.SuspendLayout();
            // 
            // pbHeader
            // 
            this.pbHeader.Location = new System.Drawing.Point(0, 0);
            this.pbHeader.Name = "pbHeader";
            this.pbHeader.Size = new System.Drawing.Size(372, 22);
            this.pbHeader.BackColor = System.Drawing.Color.SteelBlue;
            this.pbHeader.Controls.Add(this.lblTieuDe);
            // 
            // lblTieuDe
            // 
            this.lblTieuDe.Location = new System.Drawing.Point(4, 4);
            this.lblTieuDe.Name = "lblTieuDe";
            this.lblTieuDe.Size = new System.Drawing.Size(300, 14);
            this.lblTieuDe.Text = "Chọn kỳ tính thuế";
            this.lblTieuDe.BackColor = System.Drawing.Color.Transparent;
            this.lblTieuDe.ForeColor = System.Drawing.Color.White;
            this.lblTieuDe.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            // 
            // panel1
            // 
            this.panel1.Location = new System.Drawing.Point(0, 22);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(372, 330);
            this.panel1.Controls.Add(this.pnVT1);
            this.panel1.Controls.Add(this.pnVT2_PhuLucKeKhai);
            this.panel1.Controls.Add(this.pnVT3Button);
            // 
            // pnVT1
            // 
            this.pnVT1.Location = new System.Drawing.Point(2, 2);
            this.pnVT1.Name = "pnVT1";
            this.pnVT1.Size = new System.Drawing.Size(360, 200);
            this.pnVT1.Controls.Add(this.pnVT1_5DanhMucNghe);
            this.pnVT1.Controls.Add(this.pnVT1_1CheckBox);
            this.pnVT1.Controls.Add(this.pnVT1_2NgayThangQuyNam);
            this.pnVT1.Controls.Add(this.pnVT1_3TuNgayDenNgay);
            this.pnVT1.Controls.Add(this.pnVT1_4LanDauBoXung);
            this.pnVT1.Controls.Add(this.pnMaHSDNHT);
            this.pnVT1.Controls.Add(this.pnThuHo);
            // 
            // pnVT2_PhuLucKeKhai
            // 
            this.pnVT2_PhuLucKeKhai.Location = new System.Drawing.Point(2, 204);
            this.pnVT2_PhuLucKeKhai.Name = "pnVT2_PhuLucKeKhai";
            this.pnVT2_PhuLucKeKhai.Size = new System.Drawing.Size(360, 130);
            this.pnVT2_PhuLucKeKhai.Controls.Add(this.chkChonPhuLucKeKhaiAll);
            this.pnVT2_PhuLucKeKhai.Controls.Add(this.axfpsPhuLuc);
            // 
            // pnVT3Button
            // 
            this.pnVT3Button.Location = new System.Drawing.Point(2, 336);
            this.pnVT3Button.Name = "pnVT3Button";
            this.pnVT3Button.Size = new System.Drawing.Size(360, 32);
            this.pnVT3Button.Controls.Add(this.btnDongY);
            this.pnVT3Button.Controls.Add(this.btnDong);
            // 
            // pnVT1_5DanhMucNghe
            // 
            this.pnVT1_5DanhMucNghe.Location = new System.Drawing.Point(0, 0);
            this.pnVT1_5DanhMucNghe.Name = "pnVT1_5DanhMucNghe";
            this.pnVT1_5DanhMucNghe.Size = new System.Drawing.Size(360, 26);
            this.pnVT1_5DanhMucNghe.Controls.Add(this.lblNganhKD);
            this.pnVT1_5DanhMucNghe.Controls.Add(this.cboNganhKD);
            // 
            // pnVT1_1CheckBox
            // 
            this.pnVT1_1CheckBox.Location = new System.Drawing.Point(0, 1);
            this.pnVT1_1CheckBox.Name = "pnVT1_1CheckBox";
            this.pnVT1_1CheckBox.Size = new System.Drawing.Size(360, 24);
            this.pnVT1_1CheckBox.Controls.Add(this.chkTKhaiLanXB);
            this.pnVT1_1CheckBox.Controls.Add(this.chkTkhaiThang);
            this.pnVT1_1CheckBox.Controls.Add(this.chkTKKy);
            this.pnVT1_1CheckBox.Controls.Add(this.chkTKQuy);
            this.pnVT1_1CheckBox.Controls.Add(this.ckNam);
            this.pnVT1_1CheckBox.Controls.Add(this.chkTuThangDenThang);
            this.pnVT1_1CheckBox.Controls.Add(this.chkTKLanPS);
            this.pnVT1_1CheckBox.Controls.Add(this.chkTuQuyDenQuy);
            // 
            // pnVT1_2NgayThangQuyNam
            // 
            this.pnVT1_2NgayThangQuyNam.Location = new System.Drawing.Point(0, 2);
            this.pnVT1_2NgayThangQuyNam.Name = "pnVT1_2NgayThangQuyNam";
            this.pnVT1_2NgayThangQuyNam.Size = new System.Drawing.Size(360, 26);
            this.pnVT1_2NgayThangQuyNam.Controls.Add(this.pnNgay);
            this.pnVT1_2NgayThangQuyNam.Controls.Add(this.pnThang);
            this.pnVT1_2NgayThangQuyNam.Controls.Add(this.pnKy);
            this.pnVT1_2NgayThangQuyNam.Controls.Add(this.pnQuy);
            this.pnVT1_2NgayThangQuyNam.Controls.Add(this.pnNam);
            // 
            // pnVT1_3TuNgayDenNgay
            // 
            this.pnVT1_3TuNgayDenNgay.Location = new System.Drawing.Point(0, 3);
            this.pnVT1_3TuNgayDenNgay.Name = "pnVT1_3TuNgayDenNgay";
            this.pnVT1_3TuNgayDenNgay.Size = new System.Drawing.Size(360, 26);
            this.pnVT1_3TuNgayDenNgay.Controls.Add(this.pnLanXuatBan);
            this.pnVT1_3TuNgayDenNgay.Controls.Add(this.pnTuNgay);
            this.pnVT1_3TuNgayDenNgay.Controls.Add(this.pnDenNgay);
            this.pnVT1_3TuNgayDenNgay.Controls.Add(this.pnTuThang);
            this.pnVT1_3TuNgayDenNgay.Controls.Add(this.pnDenThang);
            // 
            // pnVT1_4LanDauBoXung
            // 
            this.pnVT1_4LanDauBoXung.Location = new System.Drawing.Point(0, 4);
            this.pnVT1_4LanDauBoXung.Name = "pnVT1_4LanDauBoXung";
            this.pnVT1_4LanDauBoXung.Size = new System.Drawing.Size(360, 80);
            this.pnVT1_4LanDauBoXung.Controls.Add(this.pnQuyetToan_LienTuc);
            this.pnVT1_4LanDauBoXung.Controls.Add(this.pnRDLanDauBoXung);
            this.pnVT1_4LanDauBoXung.Controls.Add(this.pnNgayLap);
            // 
            // pnMaHSDNHT
            // 
            this.pnMaHSDNHT.Location = new System.Drawing.Point(0, 5);
            this.pnMaHSDNHT.Name = "pnMaHSDNHT";
            this.pnMaHSDNHT.Size = new System.Drawing.Size(360, 26);
            this.pnMaHSDNHT.Controls.Add(this.lblMaHSDNHT);
            this.pnMaHSDNHT.Controls.Add(this.txtMaHSDNHT_DADT);
            // 
            // pnThuHo
            // 
            this.pnThuHo.Location = new System.Drawing.Point(0, 6);
            this.pnThuHo.Name = "pnThuHo";
            this.pnThuHo.Size = new System.Drawing.Size(360, 26);
            this.pnThuHo.Controls.Add(this.lblThuHo);
            this.pnThuHo.Controls.Add(this.txtThuHo);
            // 
            // lblNganhKD
            // 
            this.lblNganhKD.Location = new System.Drawing.Point(4, 6);
            this.lblNganhKD.Name = "lblNganhKD";
            this.lblNganhKD.Size = new System.Drawing.Size(90, 14);
            this.lblNganhKD.Text = "Ngành nghề KD";
            // 
            // cboNganhKD
            // 
            this.cboNganhKD.Location = new System.Drawing.Point(96, 2);
            this.cboNganhKD.Name = "cboNganhKD";
            this.cboNganhKD.Size = new System.Drawing.Size(260, 21);
            this.cboNganhKD.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // chkTKhaiLanXB
            // 
            this.chkTKhaiLanXB.Location = new System.Drawing.Point(10, 3);
            this.chkTKhaiLanXB.Name = "chkTKhaiLanXB";
            this.chkTKhaiLanXB.Size = new System.Drawing.Size(115, 18);
            this.chkTKhaiLanXB.Text = "Tờ khai lần xuất bản";
            this.chkTKhaiLanXB.CheckedChanged += new System.EventHandler(this.chkKyKeKhai_CheckedChanged);
            // 
            // chkTkhaiThang
            // 
            this.chkTkhaiThang.Location = new System.Drawing.Point(11, 3);
            this.chkTkhaiThang.Name = "chkTkhaiThang";
            this.chkTkhaiThang.Size = new System.Drawing.Size(115, 18);
            this.chkTkhaiThang.Text = "Tờ khai tháng";
            this.chkTkhaiThang.CheckedChanged += new System.EventHandler(this.chkKyKeKhai_CheckedChanged);
            // 
            // chkTKKy
            // 
            this.chkTKKy.Location = new System.Drawing.Point(12, 3);
            this.chkTKKy.Name = "chkTKKy";
            this.chkTKKy.Size = new System.Drawing.Size(115, 18);
            this.chkTKKy.Text = "Tờ khai kỳ";
            this.chkTKKy.CheckedChanged += new System.EventHandler(this.chkKyKeKhai_CheckedChanged);
            // 
            // chkTKQuy
            // 
            this.chkTKQuy.Location = new System.Drawing.Point(13, 3);
            this.chkTKQuy.Name = "chkTKQuy";
            this.chkTKQuy.Size = new System.Drawing.Size(115, 18);
            this.chkTKQuy.Text = "Tờ khai quý";
            this.chkTKQuy.CheckedChanged += new System.EventHandler(this.chkKyKeKhai_CheckedChanged);
            // 
            // ckNam
            // 
            this.ckNam.Location = new System.Drawing.Point(14, 3);
            this.ckNam.Name = "ckNam";
            this.ckNam.Size = new System.Drawing.Size(115, 18);
            this.ckNam.Text = "Tờ khai năm";
            this.ckNam.CheckedChanged += new System.EventHandler(this.chkKyKeKhai_CheckedChanged);
            // 
            // chkTuThangDenThang
            // 
            this.chkTuThangDenThang.Location = new System.Drawing.Point(15, 3);
            this.chkTuThangDenThang.Name = "chkTuThangDenThang";
            this.chkTuThangDenThang.Size = new System.Drawing.Size(115, 18);
            this.chkTuThangDenThang.Text = "Từ tháng đến tháng";
            this.chkTuThangDenThang.CheckedChanged += new System.EventHandler(this.chkKyKeKhai_CheckedChanged);
            // 
            // chkTKLanPS
            // 
            this.chkTKLanPS.Location = new System.Drawing.Point(16, 3);
            this.chkTKLanPS.Name = "chkTKLanPS";
            this.chkTKLanPS.Size = new System.Drawing.Size(115, 18);
            this.chkTKLanPS.Text = "Tờ khai lần phát sinh";
            this.chkTKLanPS.CheckedChanged += new System.EventHandler(this.chkKyKeKhai_CheckedChanged);
            // 
            // chkTuQuyDenQuy
            // 
            this.chkTuQuyDenQuy.Location = new System.Drawing.Point(17, 3);
            this.chkTuQuyDenQuy.Name = "chkTuQuyDenQuy";
            this.chkTuQuyDenQuy.Size = new System.Drawing.Size(115, 18);
            this.chkTuQuyDenQuy.Text = "Từ quý đến quý";
            this.chkTuQuyDenQuy.CheckedChanged += new System.EventHandler(this.chkKyKeKhai_CheckedChanged);
            // 
            // chkToChucKhaiThay
            // 
            this.chkToChucKhaiThay.Location = new System.Drawing.Point(10, 400);
            this.chkToChucKhaiThay.Name = "chkToChucKhaiThay";
            this.chkToChucKhaiThay.Size = new System.Drawing.Size(200, 18);
            this.chkToChucKhaiThay.Text = "Tổ chức khai thay";
            this.chkToChucKhaiThay.Visible = false;
            // 
            // pnNgay
            // 
            this.pnNgay.Location = new System.Drawing.Point(0, 0);
            this.pnNgay.Name = "pnNgay";
            this.pnNgay.Size = new System.Drawing.Size(70, 26);
            this.pnNgay.Controls.Add(this.lblNgay);
            this.pnNgay.Controls.Add(this.mskDay);
            // 
            // lblNgay
            // 
            this.lblNgay.Location = new System.Drawing.Point(0, 6);
            this.lblNgay.Name = "lblNgay";
            this.lblNgay.Size = new System.Drawing.Size(34, 14);
            this.lblNgay.Text = "Ngày";
            // 
            // mskDay
            // 
            this.mskDay.Location = new System.Drawing.Point(34, 2);
            this.mskDay.Name = "mskDay";
            this.mskDay.Size = new System.Drawing.Size(34, 20);
            this.mskDay.Mask = "00";
            this.mskDay.PromptChar = ' ';
            this.mskDay.Leave += new System.EventHandler(this.mskDay_Leave);
            // 
            // pnThang
            // 
            this.pnThang.Location = new System.Drawing.Point(1, 0);
            this.pnThang.Name = "pnThang";
            this.pnThang.Size = new System.Drawing.Size(70, 26);
            this.pnThang.Controls.Add(this.lblThang);
            this.pnThang.Controls.Add(this.mskMonth);
            // 
            // lblThang
            // 
            this.lblThang.Location = new System.Drawing.Point(0, 6);
            this.lblThang.Name = "lblThang";
            this.lblThang.Size = new System.Drawing.Size(34, 14);
            this.lblThang.Text = "Tháng";
            // 
            // mskMonth
            // 
            this.mskMonth.Location = new System.Drawing.Point(34, 2);
            this.mskMonth.Name = "mskMonth";
            this.mskMonth.Size = new System.Drawing.Size(34, 20);
            this.mskMonth.Mask = "00";
            this.mskMonth.PromptChar = ' ';
            this.mskMonth.Leave += new System.EventHandler(this.mskMonth_Leave);
            // 
            // pnKy
            // 
            this.pnKy.Location = new System.Drawing.Point(2, 0);
            this.pnKy.Name = "pnKy";
            this.pnKy.Size = new System.Drawing.Size(90, 26);
            this.pnKy.Controls.Add(this.lblKy);
            this.pnKy.Controls.Add(this.cbbKy);
            // 
            // lblKy
            // 
            this.lblKy.Location = new System.Drawing.Point(0, 6);
            this.lblKy.Name = "lblKy";
            this.lblKy.Size = new System.Drawing.Size(24, 14);
            this.lblKy.Text = "Kỳ";
            // 
            // cbbKy
            // 
            this.cbbKy.Location = new System.Drawing.Point(26, 2);
            this.cbbKy.Name = "cbbKy";
            this.cbbKy.Size = new System.Drawing.Size(60, 21);
            this.cbbKy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbKy.Items.AddRange(new object[] { "1", "2" });
            this.cbbKy.SelectedIndexChanged += new System.EventHandler(this.cbbKyQuy_SelectedIndexChanged);
            // 
            // pnQuy
            // 
            this.pnQuy.Location = new System.Drawing.Point(3, 0);
            this.pnQuy.Name = "pnQuy";
            this.pnQuy.Size = new System.Drawing.Size(80, 26);
            this.pnQuy.Controls.Add(this.lblQuy);
            this.pnQuy.Controls.Add(this.cbbQuy);
            // 
            // lblQuy
            // 
            this.lblQuy.Location = new System.Drawing.Point(0, 6);
            this.lblQuy.Name = "lblQuy";
            this.lblQuy.Size = new System.Drawing.Size(28, 14);
            this.lblQuy.Text = "Quý";
            // 
            // cbbQuy
            // 
            this.cbbQuy.Location = new System.Drawing.Point(30, 2);
            this.cbbQuy.Name = "cbbQuy";
            this.cbbQuy.Size = new System.Drawing.Size(44, 21);
            this.cbbQuy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbQuy.Items.AddRange(new object[] { "1", "2", "3", "4" });
            this.cbbQuy.SelectedIndexChanged += new System.EventHandler(this.cbbKyQuy_SelectedIndexChanged);
            // 
            // pnNam
            // 
            this.pnNam.Location = new System.Drawing.Point(4, 0);
            this.pnNam.Name = "pnNam";
            this.pnNam.Size = new System.Drawing.Size(80, 26);
            this.pnNam.Controls.Add(this.lblNam);
            this.pnNam.Controls.Add(this.mskYear);
            // 
            // lblNam
            // 
            this.lblNam.Location = new System.Drawing.Point(0, 6);
            this.lblNam.Name = "lblNam";
            this.lblNam.Size = new System.Drawing.Size(34, 14);
            this.lblNam.Text = "Năm";
            // 
            // mskYear
            // 
            this.mskYear.Location = new System.Drawing.Point(34, 2);
            this.mskYear.Name = "mskYear";
            this.mskYear.Size = new System.Drawing.Size(44, 20);
            this.mskYear.Mask = "0000";
            this.mskYear.PromptChar = ' ';
            this.mskYear.Leave += new System.EventHandler(this.mskYear_Leave);
            // 
            // pnLanXuatBan
            // 
            this.pnLanXuatBan.Location = new System.Drawing.Point(0, 0);
            this.pnLanXuatBan.Name = "pnLanXuatBan";
            this.pnLanXuatBan.Size = new System.Drawing.Size(150, 26);
            this.pnLanXuatBan.Controls.Add(this.lblLanXuatBan);
            this.pnLanXuatBan.Controls.Add(this.txtLanXuatBan);
            // 
            // lblLanXuatBan
            // 
            this.lblLanXuatBan.Location = new System.Drawing.Point(0, 6);
            this.lblLanXuatBan.Name = "lblLanXuatBan";
            this.lblLanXuatBan.Size = new System.Drawing.Size(80, 14);
            this.lblLanXuatBan.Text = "Lần xuất bản";
            // 
            // txtLanXuatBan
            // 
            this.txtLanXuatBan.Location = new System.Drawing.Point(82, 2);
            this.txtLanXuatBan.Name = "txtLanXuatBan";
            this.txtLanXuatBan.Size = new System.Drawing.Size(60, 20);
            // 
            // pnTuNgay
            // 
            this.pnTuNgay.Location = new System.Drawing.Point(1, 0);
            this.pnTuNgay.Name = "pnTuNgay";
            this.pnTuNgay.Size = new System.Drawing.Size(170, 26);
            this.pnTuNgay.Controls.Add(this.lblTuNgay);
            this.pnTuNgay.Controls.Add(this.mskTuNgay);
            // 
            // lblTuNgay
            // 
            this.lblTuNgay.Location = new System.Drawing.Point(0, 6);
            this.lblTuNgay.Name = "lblTuNgay";
            this.lblTuNgay.Size = new System.Drawing.Size(62, 14);
            this.lblTuNgay.Text = "Từ ngày";
            // 
            // mskTuNgay
            // 
            this.mskTuNgay.Location = new System.Drawing.Point(64, 2);
            this.mskTuNgay.Name = "mskTuNgay";
            this.mskTuNgay.Size = new System.Drawing.Size(100, 20);
            this.mskTuNgay.Mask = "00/00/0000";
            this.mskTuNgay.PromptChar = ' ';
            this.mskTuNgay.Leave += new System.EventHandler(this.mskTuNgay_Leave);
            // 
            // pnDenNgay
            // 
            this.pnDenNgay.Location = new System.Drawing.Point(2, 0);
            this.pnDenNgay.Name = "pnDenNgay";
            this.pnDenNgay.Size = new System.Drawing.Size(170, 26);
            this.pnDenNgay.Controls.Add(this.lblDenNgay);
            this.pnDenNgay.Controls.Add(this.mskDenNgay);
            // 
            // lblDenNgay
            // 
            this.lblDenNgay.Location = new System.Drawing.Point(0, 6);
            this.lblDenNgay.Name = "lblDenNgay";
            this.lblDenNgay.Size = new System.Drawing.Size(62, 14);
            this.lblDenNgay.Text = "Đến ngày";
            // 
            // mskDenNgay
            // 
            this.mskDenNgay.Location = new System.Drawing.Point(64, 2);
            this.mskDenNgay.Name = "mskDenNgay";
            this.mskDenNgay.Size = new System.Drawing.Size(100, 20);
            this.mskDenNgay.Mask = "00/00/0000";
            this.mskDenNgay.PromptChar = ' ';
            this.mskDenNgay.Leave += new System.EventHandler(this.mskDenNgay_Leave);
            // 
            // pnTuThang
            // 
            this.pnTuThang.Location = new System.Drawing.Point(3, 0);
            this.pnTuThang.Name = "pnTuThang";
            this.pnTuThang.Size = new System.Drawing.Size(150, 26);
            this.pnTuThang.Controls.Add(this.lblTuThang);
            this.pnTuThang.Controls.Add(this.mskTuThang);
            // 
            // lblTuThang
            // 
            this.lblTuThang.Location = new System.Drawing.Point(0, 6);
            this.lblTuThang.Name = "lblTuThang";
            this.lblTuThang.Size = new System.Drawing.Size(62, 14);
            this.lblTuThang.Text = "Từ tháng";
            // 
            // mskTuThang
            // 
            this.mskTuThang.Location = new System.Drawing.Point(64, 2);
            this.mskTuThang.Name = "mskTuThang";
            this.mskTuThang.Size = new System.Drawing.Size(80, 20);
            this.mskTuThang.Mask = "00/0000";
            this.mskTuThang.PromptChar = ' ';
            this.mskTuThang.Leave += new System.EventHandler(this.mskTuThang_Leave);
            // 
            // pnDenThang
            // 
            this.pnDenThang.Location = new System.Drawing.Point(4, 0);
            this.pnDenThang.Name = "pnDenThang";
            this.pnDenThang.Size = new System.Drawing.Size(150, 26);
            this.pnDenThang.Controls.Add(this.lblDenThang);
            this.pnDenThang.Controls.Add(this.mskDenThang);
            // 
            // lblDenThang
            // 
            this.lblDenThang.Location = new System.Drawing.Point(0, 6);
            this.lblDenThang.Name = "lblDenThang";
            this.lblDenThang.Size = new System.Drawing.Size(62, 14);
            this.lblDenThang.Text = "Đến tháng";
            // 
            // mskDenThang
            // 
            this.mskDenThang.Location = new System.Drawing.Point(64, 2);
            this.mskDenThang.Name = "mskDenThang";
            this.mskDenThang.Size = new System.Drawing.Size(80, 20);
            this.mskDenThang.Mask = "00/0000";
            this.mskDenThang.PromptChar = ' ';
            this.mskDenThang.Leave += new System.EventHandler(this.mskDenThang_Leave);
            // 
            // pnQuyetToan_LienTuc
            // 
            this.pnQuyetToan_LienTuc.Location = new System.Drawing.Point(0, 0);
            this.pnQuyetToan_LienTuc.Name = "pnQuyetToan_LienTuc";
            this.pnQuyetToan_LienTuc.Size = new System.Drawing.Size(360, 40);
            this.pnQuyetToan_LienTuc.Controls.Add(this.chkQTTungNam_HoatDongLienTuc);
            this.pnQuyetToan_LienTuc.Controls.Add(this.chkQTNamDau_KhongHoatDongLienTuc);
            this.pnQuyetToan_LienTuc.Controls.Add(this.cbxCTDC);
            this.pnQuyetToan_LienTuc.Controls.Add(this.cbxLNDC);
            // 
            // chkQTTungNam_HoatDongLienTuc
            // 
            this.chkQTTungNam_HoatDongLienTuc.Location = new System.Drawing.Point(10, 2);
            this.chkQTTungNam_HoatDongLienTuc.Name = "chkQTTungNam_HoatDongLienTuc";
            this.chkQTTungNam_HoatDongLienTuc.Size = new System.Drawing.Size(170, 18);
            this.chkQTTungNam_HoatDongLienTuc.Text = "Hoạt động liên tục";
            this.chkQTTungNam_HoatDongLienTuc.Checked = true;
            this.chkQTTungNam_HoatDongLienTuc.CheckedChanged += new System.EventHandler(this.CheckedQTChanged);
            // 
            // chkQTNamDau_KhongHoatDongLienTuc
            // 
            this.chkQTNamDau_KhongHoatDongLienTuc.Location = new System.Drawing.Point(185, 2);
            this.chkQTNamDau_KhongHoatDongLienTuc.Name = "chkQTNamDau_KhongHoatDongLienTuc";
            this.chkQTNamDau_KhongHoatDongLienTuc.Size = new System.Drawing.Size(170, 18);
            this.chkQTNamDau_KhongHoatDongLienTuc.Text = "Không hoạt động liên tục";
            this.chkQTNamDau_KhongHoatDongLienTuc.CheckedChanged += new System.EventHandler(this.CheckedQTChanged);
            // 
            // cbxCTDC
            // 
            this.cbxCTDC.Location = new System.Drawing.Point(10, 21);
            this.cbxCTDC.Name = "cbxCTDC";
            this.cbxCTDC.Size = new System.Drawing.Size(170, 18);
            this.cbxCTDC.Text = "Cổ tức được chia";
            this.cbxCTDC.Visible = false;
            this.cbxCTDC.CheckedChanged += new System.EventHandler(this.CheckedQTChanged);
            // 
            // cbxLNDC
            // 
            this.cbxLNDC.Location = new System.Drawing.Point(185, 21);
            this.cbxLNDC.Name = "cbxLNDC";
            this.cbxLNDC.Size = new System.Drawing.Size(170, 18);
            this.cbxLNDC.Text = "Lợi nhuận được chia";
            this.cbxLNDC.Visible = false;
            this.cbxLNDC.CheckedChanged += new System.EventHandler(this.CheckedQTChanged);
            // 
            // pnRDLanDauBoXung
            // 
            this.pnRDLanDauBoXung.Location = new System.Drawing.Point(0, 1);
            this.pnRDLanDauBoXung.Name = "pnRDLanDauBoXung";
            this.pnRDLanDauBoXung.Size = new System.Drawing.Size(360, 26);
            this.pnRDLanDauBoXung.Controls.Add(this.OptChinhthuc);
            this.pnRDLanDauBoXung.Controls.Add(this.OptBosung);
            this.pnRDLanDauBoXung.Controls.Add(this.pnLan);
            // 
            // OptChinhthuc
            // 
            this.OptChinhthuc.Location = new System.Drawing.Point(10, 4);
            this.OptChinhthuc.Name = "OptChinhthuc";
            this.OptChinhthuc.Size = new System.Drawing.Size(90, 18);
            this.OptChinhthuc.Text = "Tờ khai lần đầu";
            this.OptChinhthuc.CheckedChanged += new System.EventHandler(this.OptChinhthuc_CheckedChanged);
            // 
            // OptBosung
            // 
            this.OptBosung.Location = new System.Drawing.Point(130, 4);
            this.OptBosung.Name = "OptBosung";
            this.OptBosung.Size = new System.Drawing.Size(90, 18);
            this.OptBosung.Text = "Tờ khai bổ sung";
            this.OptBosung.CheckedChanged += new System.EventHandler(this.OptBosung_CheckedChanged);
            // 
            // pnLan
            // 
            this.pnLan.Location = new System.Drawing.Point(230, 0);
            this.pnLan.Name = "pnLan";
            this.pnLan.Size = new System.Drawing.Size(125, 26);
            this.pnLan.Controls.Add(this.lblLan);
            this.pnLan.Controls.Add(this.txtLan);
            // 
            // lblLan
            // 
            this.lblLan.Location = new System.Drawing.Point(0, 6);
            this.lblLan.Name = "lblLan";
            this.lblLan.Size = new System.Drawing.Size(50, 14);
            this.lblLan.Text = "Lần thứ";
            // 
            // txtLan
            // 
            this.txtLan.Location = new System.Drawing.Point(52, 2);
            this.txtLan.Name = "txtLan";
            this.txtLan.Size = new System.Drawing.Size(50, 20);
            this.txtLan.MaxLength = 3;
            // 
            // pnNgayLap
            // 
            this.pnNgayLap.Location = new System.Drawing.Point(0, 2);
            this.pnNgayLap.Name = "pnNgayLap";
            this.pnNgayLap.Size = new System.Drawing.Size(360, 26);
            this.pnNgayLap.Controls.Add(this.lblNgayLap);
            this.pnNgayLap.Controls.Add(this.mskNgayLapKHBS);
            // 
            // lblNgayLap
            // 
            this.lblNgayLap.Location = new System.Drawing.Point(10, 6);
            this.lblNgayLap.Name = "lblNgayLap";
            this.lblNgayLap.Size = new System.Drawing.Size(130, 14);
            this.lblNgayLap.Text = "Ngày lập tờ khai bổ sung";
            // 
            // mskNgayLapKHBS
            // 
            this.mskNgayLapKHBS.Location = new System.Drawing.Point(150, 2);
            this.mskNgayLapKHBS.Name = "mskNgayLapKHBS";
            this.mskNgayLapKHBS.Size = new System.Drawing.Size(90, 20);
            this.mskNgayLapKHBS.Mask = "00/00/0000";
            this.mskNgayLapKHBS.PromptChar = '_';
            this.mskNgayLapKHBS.Leave += new System.EventHandler(this.mskNgayLapKHBS_Leave);
            // 
            // lblMaHSDNHT
            // 
            this.lblMaHSDNHT.Location = new System.Drawing.Point(10, 6);
            this.lblMaHSDNHT.Name = "lblMaHSDNHT";
            this.lblMaHSDNHT.Size = new System.Drawing.Size(150, 14);
            this.lblMaHSDNHT.Text = "Mã hồ sơ dự án/hợp đồng";
            // 
            // txtMaHSDNHT_DADT
            // 
            this.txtMaHSDNHT_DADT.Location = new System.Drawing.Point(165, 2);
            this.txtMaHSDNHT_DADT.Name = "txtMaHSDNHT_DADT";
            this.txtMaHSDNHT_DADT.Size = new System.Drawing.Size(190, 20);
            this.txtMaHSDNHT_DADT.TextChanged += new System.EventHandler(this.txtMaHSDNHT_DADT_TextChanged);
            // 
            // lblThuHo
            // 
            this.lblThuHo.Location = new System.Drawing.Point(10, 6);
            this.lblThuHo.Name = "lblThuHo";
            this.lblThuHo.Size = new System.Drawing.Size(150, 14);
            this.lblThuHo.Text = "Thu hộ cho tổ chức";
            // 
            // txtThuHo
            // 
            this.txtThuHo.Location = new System.Drawing.Point(165, 2);
            this.txtThuHo.Name = "txtThuHo";
            this.txtThuHo.Size = new System.Drawing.Size(190, 20);
            // 
            // chkChonPhuLucKeKhaiAll
            // 
            this.chkChonPhuLucKeKhaiAll.Location = new System.Drawing.Point(4, 2);
            this.chkChonPhuLucKeKhaiAll.Name = "chkChonPhuLucKeKhaiAll";
            this.chkChonPhuLucKeKhaiAll.Size = new System.Drawing.Size(200, 18);
            this.chkChonPhuLucKeKhaiAll.Text = "Chọn phụ lục kê khai";
            this.chkChonPhuLucKeKhaiAll.CheckedChanged += new System.EventHandler(this.chkChonPhuLucKeKhaiAll_CheckedChanged);
            // 
            // axfpsPhuLuc
            // 
            this.axfpsPhuLuc.Location = new System.Drawing.Point(4, 22);
            this.axfpsPhuLuc.Name = "axfpsPhuLuc";
            this.axfpsPhuLuc.Size = new System.Drawing.Size(352, 104);
            // 
            // btnDongY
            // 
            this.btnDongY.Location = new System.Drawing.Point(190, 4);
            this.btnDongY.Name = "btnDongY";
            this.btnDongY.Size = new System.Drawing.Size(80, 25);
            this.btnDongY.Text = "&Đồng ý";
            this.btnDongY.Click += new System.EventHandler(this.btnDongY_Click);
            // 
            // btnDong
            // 
            this.btnDong.Location = new System.Drawing.Point(276, 4);
            this.btnDong.Name = "btnDong";
            this.btnDong.Size = new System.Drawing.Size(80, 25);
            this.btnDong.Text = "Đó&ng";
            this.btnDong.Click += new System.EventHandler(this.btnDong_Click);
            // 
            // frmHTKKPeriod
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(372, 372);
            this.Controls.Add(this.pbHeader);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.chkToChucKhaiThay);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmHTKKPeriod";
            this.Text = "Chọn kỳ tính thuế";
            ((System.ComponentModel.ISupportInitialize)(this.axfpsPhuLuc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbHeader)).EndInit();
            this.pnNgayLap.ResumeLayout(false);
            this.pnLan.ResumeLayout(false);
            this.pnRDLanDauBoXung.ResumeLayout(false);
            this.pnQuyetToan_LienTuc.ResumeLayout(false);
            this.pnDenThang.ResumeLayout(false);
            this.pnTuThang.ResumeLayout(false);
            this.pnDenNgay.ResumeLayout(false);
            this.pnTuNgay.ResumeLayout(false);
            this.pnLanXuatBan.ResumeLayout(false);
            this.pnNam.ResumeLayout(false);
            this.pnQuy.ResumeLayout(false);
            this.pnKy.ResumeLayout(false);
            this.pnThang.ResumeLayout(false);
            this.pnNgay.ResumeLayout(false);
            this.pnThuHo.ResumeLayout(false);
            this.pnMaHSDNHT.ResumeLayout(false);
            this.pnVT1_4LanDauBoXung.ResumeLayout(false);
            this.pnVT1_3TuNgayDenNgay.ResumeLayout(false);
            this.pnVT1_2NgayThangQuyNam.ResumeLayout(false);
            this.pnVT1_1CheckBox.ResumeLayout(false);
            this.pnVT1_5DanhMucNghe.ResumeLayout(false);
            this.pnVT3Button.ResumeLayout(false);
            this.pnVT2_PhuLucKeKhai.ResumeLayout(false);
            this.pnVT1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.PictureBox pbHeader;
        private System.Windows.Forms.Label lblTieuDe;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel pnVT1;
        private System.Windows.Forms.Panel pnVT2_PhuLucKeKhai;
        private System.Windows.Forms.Panel pnVT3Button;
        private System.Windows.Forms.Panel pnVT1_5DanhMucNghe;
        private System.Windows.Forms.Panel pnVT1_1CheckBox;
        private System.Windows.Forms.Panel pnVT1_2NgayThangQuyNam;
        private System.Windows.Forms.Panel pnVT1_3TuNgayDenNgay;
        private System.Windows.Forms.Panel pnVT1_4LanDauBoXung;
        private System.Windows.Forms.Panel pnMaHSDNHT;
        private System.Windows.Forms.Panel pnThuHo;
        private System.Windows.Forms.Label lblNganhKD;
        private System.Windows.Forms.ComboBox cboNganhKD;
        private System.Windows.Forms.CheckBox chkTKhaiLanXB;
        private System.Windows.Forms.CheckBox chkTkhaiThang;
        private System.Windows.Forms.CheckBox chkTKKy;
        private System.Windows.Forms.CheckBox chkTKQuy;
        private System.Windows.Forms.CheckBox ckNam;
        private System.Windows.Forms.CheckBox chkTuThangDenThang;
        private System.Windows.Forms.CheckBox chkTKLanPS;
        private System.Windows.Forms.CheckBox chkTuQuyDenQuy;
        private System.Windows.Forms.CheckBox chkToChucKhaiThay;
        private System.Windows.Forms.Label lblNgay;
        private System.Windows.Forms.Label lblThang;
        private System.Windows.Forms.Panel pnKy;
        private System.Windows.Forms.Label lblKy;
        private System.Windows.Forms.ComboBox cbbKy;
        private System.Windows.Forms.Panel pnQuy;
        private System.Windows.Forms.Label lblQuy;
        private System.Windows.Forms.ComboBox cbbQuy;
        private System.Windows.Forms.Label lblNam;
        private System.Windows.Forms.Panel pnLanXuatBan;
        private System.Windows.Forms.Label lblLanXuatBan;
        private System.Windows.Forms.TextBox txtLanXuatBan;
        private System.Windows.Forms.Panel pnTuNgay;
        private System.Windows.Forms.Label lblTuNgay;
        private System.Windows.Forms.MaskedTextBox mskTuNgay;
        private System.Windows.Forms.Panel pnDenNgay;
        private System.Windows.Forms.Label lblDenNgay;
        private System.Windows.Forms.MaskedTextBox mskDenNgay;
        private System.Windows.Forms.Panel pnTuThang;
        private System.Windows.Forms.Label lblTuThang;
        private System.Windows.Forms.MaskedTextBox mskTuThang;
        private System.Windows.Forms.Panel pnDenThang;
        private System.Windows.Forms.Label lblDenThang;
        private System.Windows.Forms.MaskedTextBox mskDenThang;
        private System.Windows.Forms.Panel pnQuyetToan_LienTuc;
        private System.Windows.Forms.CheckBox chkQTTungNam_HoatDongLienTuc;
        private System.Windows.Forms.CheckBox chkQTNamDau_KhongHoatDongLienTuc;
        private System.Windows.Forms.CheckBox cbxCTDC;
        private System.Windows.Forms.CheckBox cbxLNDC;
        private System.Windows.Forms.Panel pnRDLanDauBoXung;
        private System.Windows.Forms.RadioButton OptChinhthuc;
        private System.Windows.Forms.RadioButton OptBosung;
        private System.Windows.Forms.Panel pnLan;
        private System.Windows.Forms.Label lblLan;
        private System.Windows.Forms.TextBox txtLan;
        private System.Windows.Forms.Panel pnNgayLap;
        private System.Windows.Forms.Label lblNgayLap;
        private System.Windows.Forms.MaskedTextBox mskNgayLapKHBS;
        private System.Windows.Forms.Label lblMaHSDNHT;
        private System.Windows.Forms.TextBox txtMaHSDNHT_DADT;
        private System.Windows.Forms.Label lblThuHo;
        private System.Windows.Forms.TextBox txtThuHo;
        private System.Windows.Forms.CheckBox chkChonPhuLucKeKhaiAll;
        private FarPoint.Win.Spread.RalraNo axfpsPhuLuc;
        private System.Windows.Forms.Button btnDongY;
        private System.Windows.Forms.Button btnDong;


        private System.Windows.Forms.Panel pnNam;
        private System.Windows.Forms.MaskedTextBox mskYear;
        private System.Windows.Forms.Panel pnNgay;
        private System.Windows.Forms.MaskedTextBox mskDay;
        private System.Windows.Forms.Panel pnThang;
        private System.Windows.Forms.MaskedTextBox mskMonth;

        #endregion
    }
}
