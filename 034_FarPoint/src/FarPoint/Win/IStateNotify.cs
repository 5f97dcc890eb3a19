namespace FarPoint.Win
{
    using System.ComponentModel;

    /// <summary>
    /// Support enum state notify
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IStateNotify
    {
        /// <summary>
        /// State notification type function 
        /// </summary>
        /// <param name="o"></param>
        void StateNotify(object o);


    }
}
