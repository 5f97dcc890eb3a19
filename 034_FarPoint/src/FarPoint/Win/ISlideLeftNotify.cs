namespace FarPoint.Win
{
    using System.ComponentModel;

    /// <summary>
    /// Support enum slide left notify and select tab
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ISlideLeftNotify
    {
        /// <summary>
        /// SlideLeft notification
        /// </summary>
        /// <param name="o"></param>
        void SlideLeftNotify(object o);


    }
}
