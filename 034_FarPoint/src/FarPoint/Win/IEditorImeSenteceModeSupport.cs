namespace FarPoint.Win
{
    using System.ComponentModel;

    /// <summary>
    /// An editor whose IME sentence mode can be read and set.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IEditorImeSenteceModeSupport
    {
        ImeSentenceMode ImeSentenceMode { get; set; }
    }
}
