// Stand-in for the vendor's GrapeCity.Win.Containers.TabAppearance: how the tabs are drawn.
namespace GrapeCity.Win.Containers
{
    public enum TabAppearance
    {
        Tabs
    }
}
