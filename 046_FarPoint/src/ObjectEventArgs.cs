/// <summary>
/// Event data that carries one Choice in a public, writable Target field.
/// </summary>
internal class ObjectEventArgs : System.EventArgs
{
    public Choice Target;

    public ObjectEventArgs(Choice target)
    {
        this.Target = target;
    }
}
