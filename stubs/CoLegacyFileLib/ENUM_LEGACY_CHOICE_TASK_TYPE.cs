// Stand-in for the legacy file COM library's choice task type enumeration (question list of
// attribute files). The numbers are the ones the stand-in's attribute file stores.
namespace CoLegacyFileLib
{
    public enum ENUM_LEGACY_CHOICE_TASK_TYPE
    {
        LEGACY_CHOICE_TASK_TYPE_RANDOM = 0,
        LEGACY_CHOICE_TASK_TYPE_FIXED = 1
    }
}
