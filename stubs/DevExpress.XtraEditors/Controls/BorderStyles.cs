// Stand-in for the vendor's DevExpress.XtraEditors.Controls.BorderStyles: the border drawn round a label.
namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles
    {
        NoBorder,
        Flat,
    }
}
