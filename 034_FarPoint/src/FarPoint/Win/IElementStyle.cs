/*
 * An empty marker interface: it declares no members to implement.
 */
namespace FarPoint.Win
{
	public interface IElementStyle
	{
	}
}
