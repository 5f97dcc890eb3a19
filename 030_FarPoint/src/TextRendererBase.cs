/// <summary>
/// Base of the renderers that draw chart text.
/// </summary>
internal abstract class TextRendererBase
{
}
