using System.Drawing;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Configuration;
namespace Rose.Net.My  {
	
	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
	internal sealed class MySettings : global::System.Configuration.ApplicationSettingsBase {
		
		private static bool addedHandler;
		
		private static MySettings defaultInstance = ((MySettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new MySettings())));
		
		private static object addedHandlerLockObject = RuntimeHelpers.GetObjectValue(new object());
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public MySettings() {
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		private static void AutoSaveSettings(object sender, EventArgs e) {
			if ((global::Rose.Net.My.MyProject.Application.SaveMySettingsOnExit)) {
				global::Rose.Net.My.MySettingsProperty.Settings.Save();
			}
		}

		public static MySettings Default {
			get {
				object addedHandlerLockObject = RuntimeHelpers.GetObjectValue(MySettings.addedHandlerLockObject);
				ObjectFlowControl.CheckForSyncLockOnValueType(addedHandlerLockObject);
				lock (addedHandlerLockObject) {
					if ((addedHandler == false)) {
						global::Rose.Net.My.MyProject.Application.Shutdown += new global::Microsoft.VisualBasic.ApplicationServices.ShutdownEventHandler(AutoSaveSettings);
						addedHandler = true;
					}
				}
				return defaultInstance;
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("640, 480")]
		[global::System.Configuration.UserScopedSetting()]
		public global::System.Drawing.Size FormSize {
			get {
				object value = this["FormSize"];
				return value == null ? default(global::System.Drawing.Size) : ((global::System.Drawing.Size)value);
			}
			set {
				this["FormSize"] = value;
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.UserScopedSetting()]
		[global::System.Configuration.DefaultSettingValueAttribute("100, 100")]
		public global::System.Drawing.Point FormLocation {
			get {
				object value = this["FormLocation"];
				return value == null ? default(global::System.Drawing.Point) : ((global::System.Drawing.Point)value);
			}
			set {
				this["FormLocation"] = value;
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.UserScopedSetting()]
		[global::System.Configuration.DefaultSettingValueAttribute("Black")]
		public global::System.Drawing.Color CompassPenColor {
			get {
				object value = this["CompassPenColor"];
				return value == null ? default(global::System.Drawing.Color) : ((global::System.Drawing.Color)value);
			}
			set {
				this["CompassPenColor"] = value;
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.UserScopedSetting()]
		[global::System.Configuration.DefaultSettingValueAttribute("Transparent")]
		public global::System.Drawing.Color CompassColor {
			get {
				object value = this["CompassColor"];
				return value == null ? default(global::System.Drawing.Color) : ((global::System.Drawing.Color)value);
			}
			set {
				this["CompassColor"] = value;
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.UserScopedSetting()]
		[global::System.Configuration.DefaultSettingValueAttribute("2")]
		public float CompassPenWidth {
			get {
				return Conversions.ToSingle(this["CompassPenWidth"]);
			}
			set {
				this["CompassPenWidth"] = value;
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.UserScopedSetting()]
		[global::System.Configuration.DefaultSettingValueAttribute("True")]
		public bool ShowTitle {
			get {
				return Conversions.ToBoolean(this["ShowTitle"]);
			}
			set {
				this["ShowTitle"] = value;
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.UserScopedSetting()]
		[global::System.Configuration.DefaultSettingValueAttribute("True")]
		public bool ShowMean {
			get {
				return Conversions.ToBoolean(this["ShowMean"]);
			}
			set {
				this["ShowMean"] = value;
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.UserScopedSetting()]
		[global::System.Configuration.DefaultSettingValueAttribute("True")]
		public bool ShowStDev {
			get {
				return Conversions.ToBoolean(this["ShowStDev"]);
			}
			set {
				this["ShowStDev"] = value;
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.UserScopedSetting()]
		[global::System.Configuration.DefaultSettingValueAttribute("Arial, 12pt, style=Bold")]
		public global::System.Drawing.Font AxesFont {
			get {
				return ((global::System.Drawing.Font)this["AxesFont"]);
			}
			set {
				this["AxesFont"] = value;
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.UserScopedSetting()]
		[global::System.Configuration.DefaultSettingValueAttribute("Arial, 14.25pt, style=Bold")]
		public global::System.Drawing.Font TitleFont {
			get {
				return ((global::System.Drawing.Font)this["TitleFont"]);
			}
			set {
				this["TitleFont"] = value;
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.UserScopedSetting()]
		[global::System.Configuration.DefaultSettingValueAttribute("Arial, 8.25pt")]
		public global::System.Drawing.Font WedgeFont {
			get {
				return ((global::System.Drawing.Font)this["WedgeFont"]);
			}
			set {
				this["WedgeFont"] = value;
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.UserScopedSetting()]
		[global::System.Configuration.DefaultSettingValueAttribute("Black")]
		public global::System.Drawing.Color AxesPenColor {
			get {
				object value = this["AxesPenColor"];
				return value == null ? default(global::System.Drawing.Color) : ((global::System.Drawing.Color)value);
			}
			set {
				this["AxesPenColor"] = value;
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.UserScopedSetting()]
		[global::System.Configuration.DefaultSettingValueAttribute("Black")]
		public global::System.Drawing.Color WedgePenColor {
			get {
				object value = this["WedgePenColor"];
				return value == null ? default(global::System.Drawing.Color) : ((global::System.Drawing.Color)value);
			}
			set {
				this["WedgePenColor"] = value;
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.UserScopedSetting()]
		[global::System.Configuration.DefaultSettingValueAttribute("RoyalBlue")]
		public global::System.Drawing.Color WedgeColor {
			get {
				object value = this["WedgeColor"];
				return value == null ? default(global::System.Drawing.Color) : ((global::System.Drawing.Color)value);
			}
			set {
				this["WedgeColor"] = value;
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.UserScopedSetting()]
		[global::System.Configuration.DefaultSettingValueAttribute("LightGreen")]
		public global::System.Drawing.Color MeanPenColor {
			get {
				object value = this["MeanPenColor"];
				return value == null ? default(global::System.Drawing.Color) : ((global::System.Drawing.Color)value);
			}
			set {
				this["MeanPenColor"] = value;
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.UserScopedSetting()]
		[global::System.Configuration.DefaultSettingValueAttribute("LightSalmon")]
		public global::System.Drawing.Color StDevPenColor {
			get {
				object value = this["StDevPenColor"];
				return value == null ? default(global::System.Drawing.Color) : ((global::System.Drawing.Color)value);
			}
			set {
				this["StDevPenColor"] = value;
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.UserScopedSetting()]
		[global::System.Configuration.DefaultSettingValueAttribute("1")]
		public float AxesPenWidth {
			get {
				return Conversions.ToSingle(this["AxesPenWidth"]);
			}
			set {
				this["AxesPenWidth"] = value;
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.UserScopedSetting()]
		[global::System.Configuration.DefaultSettingValueAttribute("1")]
		public float WedgePenWidth {
			get {
				return Conversions.ToSingle(this["WedgePenWidth"]);
			}
			set {
				this["WedgePenWidth"] = value;
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.UserScopedSetting()]
		[global::System.Configuration.DefaultSettingValueAttribute("2")]
		public float MeanPenWidth {
			get {
				return Conversions.ToSingle(this["MeanPenWidth"]);
			}
			set {
				this["MeanPenWidth"] = value;
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.UserScopedSetting()]
		[global::System.Configuration.DefaultSettingValueAttribute("2")]
		public float StDevPenWidth {
			get {
				return Conversions.ToSingle(this["StDevPenWidth"]);
			}
			set {
				this["StDevPenWidth"] = value;
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.UserScopedSetting()]
		[global::System.Configuration.DefaultSettingValueAttribute("0")]
		public int RoseStyle {
			get {
				return Conversions.ToInteger(this["RoseStyle"]);
			}
			set {
				this["RoseStyle"] = value;
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.UserScopedSetting()]
		[global::System.Configuration.DefaultSettingValueAttribute("24")]
		public int ClassSize {
			get {
				return Conversions.ToInteger(this["ClassSize"]);
			}
			set {
				this["ClassSize"] = value;
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.UserScopedSetting()]
		[global::System.Configuration.DefaultSettingValueAttribute("0")]
		public int RoseMode {
			get {
				return Conversions.ToInteger(this["RoseMode"]);
			}
			set {
				this["RoseMode"] = value;
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.UserScopedSetting()]
		[global::System.Configuration.DefaultSettingValueAttribute("1")]
		public int RoseType {
			get {
				return Conversions.ToInteger(this["RoseType"]);
			}
			set {
				this["RoseType"] = value;
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.UserScopedSetting()]
		[global::System.Configuration.DefaultSettingValueAttribute("0")]
		public int GridStyle {
			get {
				return Conversions.ToInteger(this["GridStyle"]);
			}
			set {
				this["GridStyle"] = value;
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.UserScopedSetting()]
		[global::System.Configuration.DefaultSettingValueAttribute("2")]
		public int AxesStyle {
			get {
				return Conversions.ToInteger(this["AxesStyle"]);
			}
			set {
				this["AxesStyle"] = value;
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.UserScopedSetting()]
		[global::System.Configuration.DefaultSettingValueAttribute("5")]
		public int GridRadialInterval {
			get {
				return Conversions.ToInteger(this["GridRadialInterval"]);
			}
			set {
				this["GridRadialInterval"] = value;
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.UserScopedSetting()]
		[global::System.Configuration.DefaultSettingValueAttribute("5")]
		public int GridCircleInterval {
			get {
				return Conversions.ToInteger(this["GridCircleInterval"]);
			}
			set {
				this["GridCircleInterval"] = value;
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.UserScopedSetting()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool UseMaxPercent {
			get {
				return Conversions.ToBoolean(this["UseMaxPercent"]);
			}
			set {
				this["UseMaxPercent"] = value;
			}
		}
	}
	
	[global::Microsoft.VisualBasic.HideModuleNameAttribute()]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::Microsoft.VisualBasic.CompilerServices.StandardModuleAttribute()]
	internal sealed class MySettingsProperty {
		
		[global::System.ComponentModel.Design.HelpKeywordAttribute("My.Settings")]
		internal static global::Rose.Net.My.MySettings Settings {
			get {
				return global::Rose.Net.My.MySettings.Default;
			}
		}
	}
}
