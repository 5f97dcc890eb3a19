namespace FarPoint.Win
{
	/// <summary>
	/// An object that can tell whether its current content can be written as XML (for example
	/// a collection holding an item that cannot); Serializer.CanSerializeObject asks it.
	/// </summary>
	public interface ICanSerializeXml
	{
		bool CanSerializeXml { get; }
	}
}
