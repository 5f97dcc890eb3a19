// Stand-in for the vendor's DevExpress.XtraEditors.LabelAutoSizeMode: whether a label sizes itself to its text.
namespace DevExpress.XtraEditors
{
    public enum LabelAutoSizeMode
    {
        None,
    }
}
