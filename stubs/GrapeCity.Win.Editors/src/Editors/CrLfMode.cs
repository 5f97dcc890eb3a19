// Stand-in for the vendor's GrapeCity.Win.Editors.CrLfMode: what the Enter key does in an editor.
namespace GrapeCity.Win.Editors
{
    public enum CrLfMode
    {
        InsertWhenCtrlDown
    }
}
