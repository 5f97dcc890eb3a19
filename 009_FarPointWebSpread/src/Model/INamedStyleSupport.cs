/*
 * Assigns styles by name to cells and to alternating rows, drawing from a NamedStyleCollection.
 */
namespace FarPoint.Web.Spread.Model
{
	public interface INamedStyleSupport
	{
		NamedStyleCollection NamedStyles{get;set;}
		string GetDirectName(int row, int column);
		void SetDirectName(int row, int column, string styleName);
		string GetDirectAltRowName(int index);
		void SetDirectAltRowName(int index, string styleName);
	}
}
