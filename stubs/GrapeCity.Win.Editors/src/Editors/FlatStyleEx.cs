// Stand-in for the vendor's GrapeCity.Win.Editors.FlatStyleEx: the border look of an editor.
namespace GrapeCity.Win.Editors
{
    public enum FlatStyleEx
    {
        Flat,
        Standard,
        System,
        Popup
    }
}
