/*
 * Reaches ScriptManager only through reflection by assembly-qualified name, so the code builds
 * without referencing System.Web.Extensions; each Register call asks ScriptManagerType which route
 * to take.
 */
using System;
using System.Reflection;
using System.Web.UI;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Registers scripts through the page's ScriptManager when one is on the page (so partial
	/// page updates carry them), and through the page's ClientScript otherwise.
	/// </summary>
	internal static class ScriptManagerHelper
	{
		private const string ScriptManagerTypeName = "System.Web.UI.ScriptManager, System.Web.Extensions";

		/// <summary>
		/// Returns the ScriptManager type only when it loads and its static GetCurrent finds a
		/// manager for the control's page; otherwise null.
		/// </summary>
		private static Type ScriptManagerType(Control control)
		{
			// Passing false makes a missing assembly give null instead of throwing.
			Type type = Type.GetType(ScriptManagerTypeName, false);
			if (type == null || control.Page == null)
				return null;
			MethodInfo getCurrent = type.GetMethod("GetCurrent", BindingFlags.Public | BindingFlags.Static);
			return getCurrent != null && getCurrent.Invoke(null, new object[] { control.Page }) != null ? type : null;
		}

		public static void RegisterStartupScript(Control control, Type type, string key, string script, bool addScriptTags)
		{
			Type manager = ScriptManagerType(control);
			if (manager != null)
			{
				// The parameter list selects the static overload whose first argument is the
				// registering Control; Invoke gets a null target because the method is static.
				MethodInfo m = manager.GetMethod("RegisterStartupScript", new Type[] { typeof(Control), typeof(Type), typeof(string), typeof(string), typeof(bool) });
				m.Invoke(null, new object[] { control, type, key, script, addScriptTags });
				return;
			}
			// Reached when no ScriptManager is on the page.
			control.Page.ClientScript.RegisterStartupScript(type, key, script, addScriptTags);
		}

		public static void RegisterClientScriptInclude(Control control, Type type, string key, string url)
		{
			Type manager = ScriptManagerType(control);
			if (manager != null)
			{
				MethodInfo m = manager.GetMethod("RegisterClientScriptInclude", new Type[] { typeof(Control), typeof(Type), typeof(string), typeof(string) });
				m.Invoke(null, new object[] { control, type, key, url });
				return;
			}
			control.Page.ClientScript.RegisterClientScriptInclude(type, key, url);
		}
	}
}
