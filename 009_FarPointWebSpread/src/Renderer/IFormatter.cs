/*
 * Converts objects to strings and parses strings back into objects.
 */
namespace FarPoint.Web.Spread.Renderer
{
	public interface IFormatter
	{
		string Format(object o);
		object Parse(string s);
	}
}
