// Stand-in for the vendor's DevExpress.Utils.HorzAlignment: horizontal placement of a label's text.
namespace DevExpress.Utils
{
    public enum HorzAlignment
    {
        Center,
    }
}
