// Stand-in for the legacy file COM library's attribute coding in utility files. A utility file
// stores each coding as a number; 0 is the ordinary part-worth coding.
namespace CoLegacyFileLib
{
    public enum ENUM_LEGACY_FILE_ATT_CODING
    {
        LEGACY_FILE_ATT_CODING_DUALCON = 1,
        LEGACY_FILE_ATT_CODING_CONSTRUCTED = 2
    }
}
