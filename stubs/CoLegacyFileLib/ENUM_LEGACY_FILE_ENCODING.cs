// Stand-in for the legacy file COM library's encoding choice for new files. The stand-in writes
// Unicode as UTF-16 text and every other choice as ASCII text.
namespace CoLegacyFileLib
{
    public enum ENUM_LEGACY_FILE_ENCODING
    {
        LEGACY_FILE_ENCODING_CATEGORICAL = 0,
        Unicode = 1
    }
}
