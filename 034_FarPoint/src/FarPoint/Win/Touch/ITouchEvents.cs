/*
 * Declares a public interface that has no members to implement.
 */
namespace FarPoint.Win.Touch
{
	/// <summary>
	/// Implementing it requires no methods, properties or events.
	/// </summary>
	public interface ITouchEvents
	{
	}
}
