// Stand-in for the vendor's GrapeCity.Win.Editors.ScrollBarMode: when a multi-line editor shows its scroll bars.
namespace GrapeCity.Win.Editors
{
    public enum ScrollBarMode
    {
        Dynamic
    }
}
