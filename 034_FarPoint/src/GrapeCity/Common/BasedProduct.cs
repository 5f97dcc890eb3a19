using System.ComponentModel;

namespace GrapeCity.Common
{
	/// <summary>
	/// Base of the products of this library family; a product is identified by its Guid.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class BasedProduct : Product
	{
	}
}
