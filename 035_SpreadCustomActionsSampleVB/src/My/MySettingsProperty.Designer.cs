#pragma warning disable 1591

namespace SpreadCustomActionsSampleVB.My {
    
    [global::Microsoft.VisualBasic.HideModuleNameAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed class MySettingsProperty {
        
        [global::System.ComponentModel.Design.HelpKeywordAttribute("My.Settings")]
        internal static global::SpreadCustomActionsSampleVB.My.MySettings Settings {
            get {
                return global::SpreadCustomActionsSampleVB.My.MySettings.Default;
            }
        }
    }
}
#pragma warning restore 1591
