/*
 * IsDebug returns false in every case, whatever the build configuration.
 */
namespace CommonUtils {
    public static class Pragma {
        public static bool IsDebug {
            get {
                return false;
            }
        }
    }
}
