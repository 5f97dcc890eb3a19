/*
 * Cell merge policy values: None, Always or Restricted.
 */
namespace FarPoint.Web.Spread.Model
{
    public enum MergePolicy
    {
        None,
        Always,
        Restricted
    }
}
