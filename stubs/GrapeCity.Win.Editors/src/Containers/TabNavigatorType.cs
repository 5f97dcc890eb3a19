// Stand-in for the vendor's GrapeCity.Win.Containers.TabNavigatorType: the buttons of the tab navigator.
namespace GrapeCity.Win.Containers
{
    public enum TabNavigatorType
    {
        StartEndButton
    }
}
