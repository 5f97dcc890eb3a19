/// <summary>
/// What the shape editor is doing with the mouse or keyboard at the moment.
/// </summary>
internal enum ShapeInteraction
{
    /// <summary>Nothing is in progress.</summary>
    None,
    /// <summary>Interaction with shapes is not allowed (the sheet or the object is locked).</summary>
    Disabled,
    /// <summary>
    /// The pointer went down on an enabled form control (button, list, scroll bar...), which takes
    /// the mouse; dragging it past the control's edge scrolls the control.
    /// </summary>
    Interacting,
    /// <summary>A shape is selected and waits for the next gesture.</summary>
    ShapeSelected,
    /// <summary>Shapes are being moved.</summary>
    Moving,
    /// <summary>Shapes are dragged out of the sheet (drag and drop).</summary>
    Dragging,
    /// <summary>A shape is resized by a grab handle.</summary>
    Resizing,
    /// <summary>A shape is rotated by its rotate handle.</summary>
    Rotating,
    /// <summary>An adjustment handle of a shape is dragged.</summary>
    Adjusting,
    /// <summary>A new shape is being created.</summary>
    Creating,
    /// <summary>A free-form shape is being drawn.</summary>
    Drawing,
    /// <summary>Shapes are copied by dragging with the copy key.</summary>
    Copying,
    /// <summary>A picture is being cropped.</summary>
    Cropping,
    /// <summary>The points of a free-form shape are being edited.</summary>
    EditingPoints,
    /// <summary>A connector is attached to shapes.</summary>
    Connecting,
    /// <summary>An end of a connector is moved.</summary>
    MovingConnector,
    /// <summary>The text of a shape is being edited.</summary>
    TextEditing,
    /// <summary>A chart hosted by a shape is being edited.</summary>
    ChartEditing,
    /// <summary>Ink annotations are drawn over the sheet.</summary>
    Annotating,
    /// <summary>The context menu of a shape is open.</summary>
    ContextMenu
}
