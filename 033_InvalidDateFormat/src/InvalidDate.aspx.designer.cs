namespace InvalidDateFormat
{
    public partial class InvalidDate
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::FarPoint.Web.Spread.RalraNo RalraNo1;
    }
}
