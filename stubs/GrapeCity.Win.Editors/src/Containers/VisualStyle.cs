// Stand-in for the vendor's GrapeCity.Win.Containers.VisualStyle: the visual style of the tab navigator.
namespace GrapeCity.Win.Containers
{
    public enum VisualStyle
    {
        System
    }
}
