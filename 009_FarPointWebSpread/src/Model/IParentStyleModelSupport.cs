/*
 * Lets a style model point to a parent style model.
 */
namespace FarPoint.Web.Spread.Model
{
	public interface IParentStyleModelSupport
	{
        ISheetStyleModel Parent { get; set; }
	}
}
