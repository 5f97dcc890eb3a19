// Stand-in for the legacy file COM library's none option of a choice file (stored as 0, 1 or 2 in
// the first line of the stand-in's choice files).
namespace CoLegacyFileLib
{
    public enum ENUM_LEGACY_NONE_OPTION
    {
        NotPresent = 0,
        Present = 1,
        DualResponse = 2
    }
}
