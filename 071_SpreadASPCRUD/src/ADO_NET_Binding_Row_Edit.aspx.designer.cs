namespace SpreadASP_CRUD
{
	public partial class ADO_NET_Binding_Row_Edit
	{
		protected global::System.Web.UI.HtmlControls.HtmlForm form1;

		protected global::FarPoint.Web.Spread.RalraNo RalraNo1;

		protected global::System.Web.UI.WebControls.Button Button1;

		protected global::System.Web.UI.WebControls.Button Button2;

		protected global::System.Web.UI.WebControls.Button Button3;
	}
}
