// Stand-in for the vendor's GrapeCity.Win.Common.EllipsisMode: how a tab's text too long for it is cut.
namespace GrapeCity.Win.Common
{
    public enum EllipsisMode
    {
        None,
        EndEllipsis
    }
}
