/// <summary>
/// Phases passed to ICellPainter.PaintPhase: Background, Content and Overlay, numbered 0 to 2.
/// </summary>
internal enum PaintPhase
{
    Background,
    Content,
    Overlay
}
