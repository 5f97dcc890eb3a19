/// <summary>
/// Data of a drawing object that is switched on while the shape editor edits the object (a form
/// control that takes the mouse while it is edited).
/// </summary>
internal interface IToggleSetting
{
    bool IsEnabled { get; set; }
}
