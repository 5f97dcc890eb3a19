namespace FarPoint.Win
{
    using System.ComponentModel;

    /// <summary>
    /// An editor whose input scope (the kind of input the touch keyboard offers) can be set.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IInputScopeSupport
    {
        void InputScope(InputScopeNameValue scope);
    }
}
