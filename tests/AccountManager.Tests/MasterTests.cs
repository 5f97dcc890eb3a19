using Xunit;

namespace AccountManager.Tests
{
    /// <summary>
    /// The master data the entries choose from: shops, payment methods, charges and categories, each added in its
    /// list through its entry dialog and saved.
    /// </summary>
    [Collection("Ledger")]
    public class MasterTests
    {
        private readonly LedgerFixture _ledger;

        public MasterTests(LedgerFixture ledger)
        {
            _ledger = ledger;
            Ui.AnswerMessages();
        }

        [Fact]
        public void NewShopIsSaved()
        {
            var main = Ui.OpenMain();
            Ui.WhenOpen<frmMstListShop>(list =>
            {
                Ui.WhenOpen<frmMstShop>(f =>
                {
                    f.txtShop.Text = "八百屋";
                    f.btnOk.PerformClick();
                });
                list.btnAddShop.PerformClick();
                list.btnSave.PerformClick();
                list.Close();
            });

            main.tsMenuItemMstShop.PerformClick();

            Assert.Equal(1L, _ledger.Count("SELECT COUNT(*) FROM 購入先マスタ WHERE 購入先名 = '八百屋'"));
            main.Close();
        }

        [Fact]
        public void NewPaymentMethodIsSaved()
        {
            var main = Ui.OpenMain();
            Ui.WhenOpen<frmMstListPayment>(list =>
            {
                Ui.WhenOpen<frmMstPaymentMethod>(f =>
                {
                    f.txtPaymentMethod.Text = "商品券";
                    f.btnOk.PerformClick();
                });
                list.btnAddPaymentMethod.PerformClick();
                list.btnSave.PerformClick();
                list.Close();
            });

            main.tsMenuItemMstPayment.PerformClick();

            Assert.Equal(1L, _ledger.Count("SELECT COUNT(*) FROM 支払方法マスタ WHERE 支払方法名 = '商品券'"));
            main.Close();
        }

        [Fact]
        public void NewChargeIsSavedWithItsPaymentMethods()
        {
            var main = Ui.OpenMain();
            Ui.WhenOpen<frmMstListCharge>(list =>
            {
                Ui.WhenOpen<frmMstCharge>(f =>
                {
                    f.txtCharge.Text = "WAONチャージ";
                    f.cboPaymentMethodSaki.SelectedValue = 3;
                    f.cboPaymentDetailSaki.SelectedValue = 4;
                    f.cboPaymentMethodMoto.SelectedValue = 1;
                    f.btnOk.PerformClick();
                });
                list.btnAdd.PerformClick();
                list.btnSave.PerformClick();
                list.Close();
            });

            main.tsMenuItemMstCharge.PerformClick();

            Assert.Equal(4L, _ledger.Scalar("SELECT 入金支払方法詳細コード FROM チャージマスタ WHERE チャージ名 = 'WAONチャージ'"));
            Assert.Equal(1L, _ledger.Scalar("SELECT 出金支払方法コード FROM チャージマスタ WHERE チャージ名 = 'WAONチャージ'"));
            main.Close();
        }

        [Fact]
        public void NewCategoryIsSaved()
        {
            var main = Ui.OpenMain();
            Ui.WhenOpen<frmMstListBunrui>(list =>
            {
                Ui.WhenOpen<frmMstBunrui>(f =>
                {
                    f.txtBunrui.Text = "趣味";
                    f.btnOk.PerformClick();
                });
                list.btnAddDaiBunrui.PerformClick();
                list.btnSave.PerformClick();
                list.Close();
            });

            main.tsMenuItemMstBunrui.PerformClick();

            Assert.Equal(1L, _ledger.Count("SELECT COUNT(*) FROM 大分類マスタ WHERE 大分類名 = '趣味'"));
            main.Close();
        }
    }
}
