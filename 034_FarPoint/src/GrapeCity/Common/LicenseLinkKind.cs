using System.ComponentModel;

namespace GrapeCity.Common
{
	/// <summary>
	/// The link a licence notice offers under its body text.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum LicenseLinkKind
	{
		None,
		FAQ,
		Activation,
		Shop
	}
}
