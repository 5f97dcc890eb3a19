/*
 * Offers a default-font lookup that always returns null, so any caller gets no font from it.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Diagnostics.Contracts;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Security;
using Microsoft.Win32.SafeHandles;
internal static class FontDefaults {
	public static Font GetDefaultFont() {
		return null;
	}
}
