// Stand-in for the legacy file COM library's line end choice for new files: Windows writes CR LF,
// any format writes the platform's line end. The stand-in's readers accept either.
namespace CoLegacyFileLib
{
    public enum ENUM_LEGACY_FILE_LINEFEED
    {
        LEGACY_FILE_LINEFEED_ANY_FORMAT = 0,
        Windows = 1
    }
}
