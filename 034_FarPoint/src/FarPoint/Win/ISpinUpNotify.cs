namespace FarPoint.Win
{
    using System.ComponentModel;

    /// <summary>
    /// Support enum spinup notify and select tab
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ISpinUpNotify
    {
        /// <summary>
        /// SpinUp notification
        /// </summary>
        /// <param name="o"></param>
        void SpinUpNotify(object o);


    }
}
