// Stand-in for the legacy file COM library's dual-response none answer of a choice task. A task
// stores it as a number and the stand-in passes it through unchanged.
namespace CoLegacyFileLib
{
    public enum ENUM_LEGACY_DUAL_NONE_RESPONSE
    {
        No = 0
    }
}
