namespace HTKK {
    partial class frmHTKKPeriod {
        #region Designer generated code


        private System.Windows.Forms.Panel pnNam;
        private System.Windows.Forms.MaskedTextBox mskYear;
        private System.Windows.Forms.Panel pnNgay;
        private System.Windows.Forms.MaskedTextBox mskDay;
        private System.Windows.Forms.Panel pnThang;
        private System.Windows.Forms.MaskedTextBox mskMonth;

        #endregion
    }
}
