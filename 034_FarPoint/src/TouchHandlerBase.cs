/// <summary>
/// Base of the handlers that turn a control's pointer messages into touch events.
/// </summary>
internal abstract class TouchHandlerBase
{
}
