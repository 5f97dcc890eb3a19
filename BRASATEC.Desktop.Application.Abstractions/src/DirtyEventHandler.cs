namespace BRASATEC.Desktop.Application.Abstractions
{
    /// <summary>
    /// Receives a change of an object's dirty state.
    /// </summary>
    public delegate void DirtyEventHandler(object sender, DirtyEventArgs e);
}
