namespace SpreadASP_CRUD
{
	public partial class SpreadDataSource_Binding
	{
		protected global::System.Web.UI.HtmlControls.HtmlForm form1;

		protected global::FarPoint.Web.Spread.RalraNo RalraNo1;

		protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;

		protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource2;
	}
}
