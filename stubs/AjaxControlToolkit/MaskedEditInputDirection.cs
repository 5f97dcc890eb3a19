// Stand-in for AjaxControlToolkit.MaskedEditInputDirection.
namespace AjaxControlToolkit
{
    public enum MaskedEditInputDirection
    {
        LeftToRight,
        RightToLeft
    }
}
