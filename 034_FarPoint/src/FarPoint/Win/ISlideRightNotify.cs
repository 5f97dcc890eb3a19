namespace FarPoint.Win
{
    using System.ComponentModel;

    /// <summary>
    /// Support enum slide right notify and select tab
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ISlideRightNotify
    {
        /// <summary>
        /// SlideRight notification
        /// </summary>
        /// <param name="o"></param>
        void SlideRightNotify(object o);


    }
}
