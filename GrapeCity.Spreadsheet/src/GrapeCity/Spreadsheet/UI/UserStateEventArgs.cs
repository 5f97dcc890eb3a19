/*
 * Flags for what the user is doing, sent as user-type state. Merging two of these ORs each flag,
 * so a flag either one set is kept.
 */
namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>What the user is doing (editing, a modeless form showing or selecting).</summary>
    public class UserStateEventArgs : StateEventArgs
    {
        public UserStateEventArgs()
            : base(StateType.User)
        {
        }

        public bool EditChange { get; set; }

        public bool ModelessFormShowing { get; set; }

        public bool ModelessSelecting { get; set; }

        protected override void CombineCore(StateEventArgs other)
        {
            // other must be a UserStateEventArgs, or this cast throws InvalidCastException.
            var o = (UserStateEventArgs)other;
            EditChange |= o.EditChange;
            ModelessFormShowing |= o.ModelessFormShowing;
            ModelessSelecting |= o.ModelessSelecting;
        }
    }
}
