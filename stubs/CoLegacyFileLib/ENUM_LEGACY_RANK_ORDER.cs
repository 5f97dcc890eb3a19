// Stand-in for the legacy file COM library's rank order enumeration (attribute files). The numbers
// are the ones the stand-in's attribute file stores.
namespace CoLegacyFileLib
{
    public enum ENUM_LEGACY_RANK_ORDER
    {
        LEGACY_RANK_ORDER_NONE = 0,
        LEGACY_RANK_ORDER_ASCENDING = 1,
        LEGACY_RANK_ORDER_DESCENDING = 2
    }
}
