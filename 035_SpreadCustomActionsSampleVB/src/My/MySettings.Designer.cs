#pragma warning disable 1591

namespace SpreadCustomActionsSampleVB.My {
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal sealed class MySettings : global::System.Configuration.ApplicationSettingsBase {
        
        private static bool addedHandler;
        
        private static object addedHandlerLockObject = new object();
        
        private static MySettings defaultInstance = ((MySettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new MySettings())));
        
        public MySettings() {
        }
        
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        private static void AutoSaveSettings(global::System.Object sender, global::System.EventArgs e) {
            if (My.MyProject.Application.SaveMySettingsOnExit) {
                global::SpreadCustomActionsSampleVB.My.MySettingsProperty.Settings.Save();
            }
        }
        
        public static MySettings Default {
            get {
                if ((MySettings.addedHandler == false)) {
                    object objApplication = MySettings.addedHandlerLockObject;
                    global::Microsoft.VisualBasic.CompilerServices.ObjectFlowControl.CheckForSyncLockOnValueType(objApplication);
                    lock (objApplication) {
                        if ((MySettings.addedHandler == false)) {
                            global::SpreadCustomActionsSampleVB.My.MyProject.Application.Shutdown += new global::Microsoft.VisualBasic.ApplicationServices.ShutdownEventHandler(MySettings.AutoSaveSettings);
                            MySettings.addedHandler = true;
                        }
                    }
                }
                return MySettings.defaultInstance;
            }
        }
    }
}

#pragma warning restore 1591
