/*
 * The abstract identity of a licensed product: two products are equal exactly when their Guids
 * match, and the hash follows the Guid, so Name and Version never affect equality.
 */
using System.ComponentModel;
namespace GrapeCity.Common
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class Product
	{
		public abstract System.Guid Guid { get; }
		public abstract string Name { get; }
		public abstract System.Version Version { get; }
		public virtual bool AllowLicenseInLibrary { get { return false; } }
		public override bool Equals(object obj)
		{
			var p = obj as Product;
			return p != null && Guid == p.Guid;
		}
		public override int GetHashCode()
		{
			return Guid.GetHashCode();
		}
	}
}
