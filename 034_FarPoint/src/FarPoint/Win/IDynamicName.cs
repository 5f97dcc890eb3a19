namespace FarPoint.Win
{
	using System.ComponentModel;

	/// <summary>
	/// An element that names itself when added to a collection without a name: the collection
	/// numbers the prefix (prefix1, prefix2...).
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IDynamicName
	{
		string GetPrefixName();
	}
}
