namespace SpreadASP_Ribbon
{
    public partial class SpreadASP_Ribbon
    {
        protected global::FarPoint.Web.Spread.RalraNo RalraNo1;
    }
}
