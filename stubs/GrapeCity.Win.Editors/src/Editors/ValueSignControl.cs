// Stand-in for the vendor's GrapeCity.Win.Editors.ValueSignControl: which signs a number editor accepts.
namespace GrapeCity.Win.Editors
{
    public enum ValueSignControl
    {
        Both,
        Positive
    }
}
