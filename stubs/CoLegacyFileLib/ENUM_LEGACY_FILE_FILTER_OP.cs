// Stand-in for the legacy file COM library's respondent filter comparison enumeration.
namespace CoLegacyFileLib
{
    public enum ENUM_LEGACY_FILE_FILTER_OP
    {
        FILTER_EQUAL = 0,
        FILTER_LESS_THAN = 1,
        FILTER_GREATER_THAN = 2
    }
}
