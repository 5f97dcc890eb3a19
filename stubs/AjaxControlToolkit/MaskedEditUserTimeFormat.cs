// Stand-in for AjaxControlToolkit.MaskedEditUserTimeFormat.
namespace AjaxControlToolkit
{
    public enum MaskedEditUserTimeFormat
    {
        None,
        TwentyFourHour
    }
}
