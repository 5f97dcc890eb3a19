using System.ComponentModel;

namespace FarPoint.Excel
{
    /// <summary>
    /// The label option.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public enum LabelOption : int
    {
        // specifies for no label is displayed
        None = 0,

        // specifies labels that overlap. 
        Overlapping = 1,
        /// <summary>
        /// Values are explicit, so adding members cannot shift None or Overlapping.
        /// </summary>
        Banner = 2,
    }
}
