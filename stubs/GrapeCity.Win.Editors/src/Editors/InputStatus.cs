// Stand-in for the vendor's GrapeCity.Win.Editors.InputStatus: whether an editor holds a complete value.
namespace GrapeCity.Win.Editors
{
    public enum InputStatus
    {
        None,
        Full
    }
}
