namespace FarPoint.Win
{
    using System.ComponentModel;

    /// <summary>
    /// Support enum spindown notify and select tab
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ISpinDownNotify
    {
        /// <summary>
        /// SpinDown notification
        /// </summary>
        /// <param name="o"></param>
        void SpinDownNotify(object o);


    }
}
