namespace WebApplication15
{
    public partial class WebForm1
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::FarPoint.Web.Spread.RalraNo RalraNo1;

        protected global::FarPoint.Web.Spread.RalraNo RalraNo2;
    }
}
