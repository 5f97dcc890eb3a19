// Stand-in for AjaxControlToolkit.FilterModes.
namespace AjaxControlToolkit
{
    public enum FilterModes
    {
        ValidChars,
        InvalidChars
    }
}
