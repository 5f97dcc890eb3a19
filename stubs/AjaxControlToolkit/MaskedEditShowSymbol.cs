// Stand-in for AjaxControlToolkit.MaskedEditShowSymbol.
namespace AjaxControlToolkit
{
    public enum MaskedEditShowSymbol
    {
        None,
        Left,
        Right
    }
}
