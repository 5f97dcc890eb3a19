// Stand-in for AjaxControlToolkit.StrengthIndicatorTypes.
namespace AjaxControlToolkit
{
    public enum StrengthIndicatorTypes
    {
        Text,
        BarIndicator
    }
}
