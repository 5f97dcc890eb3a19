namespace SpreadASP_CRUD
{
	public partial class SaveToDataTable
	{
		protected global::System.Web.UI.HtmlControls.HtmlForm form1;

		protected global::FarPoint.Web.Spread.RalraNo RalraNo1;
	}
}
