/*
 * Loads strings and objects from the designer's Description resource table through one lazily
 * created SR instance. The first call to Resources, GetObject or GetString builds that instance
 * under a lock, and every later call reuses it. The Designer_* constants are the resource keys
 * that callers pass in. The formatting overload shortens long string arguments before inserting
 * them.
 */
namespace FarPoint.Web.Spread.Design4 {
    using System.Reflection;
    using System.Threading;
    using System.Resources;
    using System.Globalization;
    
    internal sealed class SR {
        
        private static object s_InternalSyncObject;
        /// <summary>
        /// CompareExchange stores a new lock object only if the field is still null, so even when
        /// two threads race here, both end up locking on the same object.
        /// </summary>
        private static object InternalSyncObject {
            get {
                if (s_InternalSyncObject == null) {
                    object o = new object();
                    Interlocked.CompareExchange(ref s_InternalSyncObject, o, null);
                }
                return s_InternalSyncObject;
            }
        }
        /// <summary>
        /// The shared instance, created once by GetLoader and never replaced.
        /// </summary>
        private static SR loader;
        
        private ResourceManager resources;

        internal SR() {
            resources = new ResourceManager("FarPoint.Web.Spread.Design4.Description", this.GetType().Assembly);
        }


        internal const string Designer_ClosingSavePrompt = "Designer.ClosingSavePrompt";
   
        internal const string Designer_ClosingApplyPrompt = "Designer.ClosingApplyPrompt";
   
        internal const string Designer_OpenPrompt = "Designer.OpenPrompt";
   
        internal const string Designer_RemoveSheetPrompt = "Designer.RemoveSheetPrompt";
   
        internal const string Designer_ResetPrompt = "Designer.ResetPrompt";
   
        internal const string Designer_RowSpanInHierPrompt = "Designer.RowSpanInHierPrompt";
   
        internal const string Designer_CrashPrompt = "Designer.CrashPrompt";
   
        internal const string Designer_CrashSaved = "Designer.CrashSaved";
   
        internal const string Designer_CrashNotSaved = "Designer.CrashNotSaved";
   
        public static ResourceManager Resources {
            get {
                return SR.GetLoader().resources;
            }
        }
        
        private static CultureInfo Culture {
            get {
                // A null culture makes ResourceManager use the current UI culture for lookups.
                return null;
            }
        }

        private static SR GetLoader() {
            // Double-checked locking: the outer test skips the lock once the loader exists, and
            // the inner test stops a second thread that was waiting on the lock from building
            // another instance.
            if (loader == null) {
                lock (InternalSyncObject) {
                    if (loader == null) {
                        loader = new SR();
                    }
                }
            }
            return loader;
        }
        
        public static object GetObject(string name) {
            SR sys = SR.GetLoader();
            if (sys == null) {
                return null;
            }
            return sys.resources.GetObject(name, SR.Culture);
        }
        
        public static string GetString(string name) {
            SR sys = SR.GetLoader();
            if (sys == null) {
                return null;
            }
            return sys.resources.GetString(name, SR.Culture);
        }
        
        public static string GetString(string name, params object[] args) {
            SR sys = SR.GetLoader();
            if (sys == null) {
                return null;
            }
            string res = sys.resources.GetString(name, SR.Culture);
            // Without arguments, the raw resource string is returned and no formatting is done.
            if (args != null && args.Length > 0) {
                for (int i = 0; i < args.Length; i ++) {
                    string str = args[i] as string;
                    // Shortening happens in place inside the caller's args array. Example: a
                    // 2000-character string becomes its first 1021 characters plus "...", exactly
                    // 1024 characters.
                    if (str != null && str.Length > 1024) {
                        args[i] = str.Substring(0, 1021) + "...";
                    }
                }
                // Formatting uses CurrentCulture even though the lookup used the UI culture.
                return string.Format(CultureInfo.CurrentCulture, res, args);
            }
            else {
                return res;
            }
        }
    }
}
