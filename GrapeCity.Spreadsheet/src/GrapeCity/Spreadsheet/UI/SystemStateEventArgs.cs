/*
 * Reports clipboard changes outside the workbooks. CombineCore OR-s Clipboard, so notifications
 * merged through Combine report a clipboard change if any one of them did.
 */
namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>What changed outside the workbooks (the clipboard).</summary>
    public class SystemStateEventArgs : StateEventArgs
    {
        public SystemStateEventArgs()
            : base(StateType.System)
        {
        }

        public bool Clipboard { get; set; }

        protected override void CombineCore(StateEventArgs other)
        {
            var o = (SystemStateEventArgs)other;
            Clipboard |= o.Clipboard;
        }
    }
}
