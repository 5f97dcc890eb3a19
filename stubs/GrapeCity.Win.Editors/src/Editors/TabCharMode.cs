// Stand-in for the vendor's GrapeCity.Win.Editors.TabCharMode: what the Tab key does in an editor.
namespace GrapeCity.Win.Editors
{
    public enum TabCharMode
    {
        Move
    }
}
