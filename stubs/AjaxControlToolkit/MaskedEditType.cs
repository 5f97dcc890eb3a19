// Stand-in for AjaxControlToolkit.MaskedEditType.
namespace AjaxControlToolkit
{
    public enum MaskedEditType
    {
        None,
        Date,
        Number,
        Time,
        DateTime
    }
}
