/// <summary>
/// Drag state: None is the zero default, followed by Move and Resize.
/// </summary>
internal enum DragMode
{
    None,
    Move,
    Resize
}
