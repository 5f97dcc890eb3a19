/*
 * Kinds of range group info change; StateChange is 0 and so is the default.
 */
namespace FarPoint.Win.Spread
{
    public enum RangeGroupInfoEventType
    {
        StateChange,
        ChildGroupAdd,
        ChildGroupRemove
    }
}
