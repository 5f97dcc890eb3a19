namespace FarPoint.Win
{
	/// <summary>
	/// Lets the caller of Serializer.CreateObjectInstanceAndDeserialize replace or set up the
	/// object created for an element before its content is read into it.
	/// </summary>
	public interface IDeserializeInjector
	{
		/// <summary>
		/// Called with the newly created object; the object returned (the same one, or one put
		/// in its place) receives the content and is the result of the read.
		/// </summary>
		object Preprocess(object value);
	}
}
