using System.ComponentModel;

/// <summary>
/// Shows the cell note indicator renderer of the control in the property grid as an object whose
/// settings are edited in place.
/// </summary>
internal class NoteIndicatorRendererConverter : ExpandableObjectConverter
{
}
