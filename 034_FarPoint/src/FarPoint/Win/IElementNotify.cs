namespace FarPoint.Win
{
	using System.ComponentModel;

	/// <summary>
	/// Told when an element is added to an Elements collection it watches.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IElementNotify
	{
		/// <param name="o">The collection.</param>
		/// <param name="element">The element added.</param>
		void ElementNotify(object o, object element);
	}
}
