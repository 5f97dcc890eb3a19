namespace FarPoint.Win
{
    /// <summary>
    /// Gives the length of the current text selection of an editor (gmn), which tells the touch
    /// caret tracker whether selection grippers or a single caret gripper are shown.
    /// </summary>
    internal interface ISelectionLengthProvider
    {
        int gmn { get; }
    }
}
