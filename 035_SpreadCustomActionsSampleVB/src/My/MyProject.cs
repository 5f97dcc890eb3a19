#pragma warning disable 1591

namespace SpreadCustomActionsSampleVB.My {
    /// <summary>
    /// The My module of the program: its application object and the default instances of its forms.
    /// </summary>
    [global::Microsoft.VisualBasic.HideModuleNameAttribute()]
    internal static class MyProject {
        private static MyApplication application;

        private static MyForms forms;

        internal static MyApplication Application {
            get {
                if (application == null) {
                    application = new MyApplication();
                }
                return application;
            }
        }

        internal static MyForms Forms {
            get {
                if (forms == null) {
                    forms = new MyForms();
                }
                return forms;
            }
        }

        /// <summary>
        /// One default instance per form, created on first use and again once it is disposed.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        internal sealed class MyForms {
            private HierarchyNavigate1 hierarchyNavigate1;

            public HierarchyNavigate1 HierarchyNavigate1 {
                get {
                    if (hierarchyNavigate1 == null || hierarchyNavigate1.IsDisposed) {
                        hierarchyNavigate1 = new HierarchyNavigate1();
                    }
                    return hierarchyNavigate1;
                }
                set {
                    hierarchyNavigate1 = value;
                }
            }
        }
    }
}
#pragma warning restore 1591
