// Stand-in for the vendor's GrapeCity.Win.Containers.TabSizeMode: the tab width rule.
namespace GrapeCity.Win.Containers
{
    public enum TabSizeMode
    {
        Normal
    }
}
