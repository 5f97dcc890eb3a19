namespace FarPoint.Win
{
	using System.ComponentModel;

	/// <summary>
	/// Told when an element is removed from an Elements collection it watches.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IElementDeletedNotify
	{
		/// <param name="o">The collection.</param>
		/// <param name="element">The element removed.</param>
		void ElementDeletedNotify(object o, object element);
	}
}
