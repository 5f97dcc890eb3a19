namespace AccountManager
{
    public partial class frmInputPurchase : BaseForm
    {
        /// <summary>
        /// 品名サジェストの分類コード（SuggestHinmei と同じ並び）
        /// </summary>
        private struct StrucSuggestHinmeiCode
        {
            public int DaiBunrui;
            public int ChuBunrui;
            public int ShoBunrui;
        }
    }
}
