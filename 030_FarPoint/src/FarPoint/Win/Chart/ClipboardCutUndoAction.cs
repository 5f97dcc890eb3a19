/*
 * Undoes a clipboard cut by emptying the Windows clipboard and then putting the removed chart
 * element back at its saved position through the inherited delete-undo logic.
 */
#region Using Directives

using System.Windows.Forms;


#endregion



namespace FarPoint.Win.Chart
{
    public class ClipboardCutUndoAction : DeleteUndoAction
    {
        #region Constructor

        public ClipboardCutUndoAction(ChartModel model, object selectedObject) : base(model, selectedObject)
        {
        }

        #endregion

        #region Methods

        public override bool Undo(object sender)
        {
            Clipboard.Clear();

            return base.Undo(sender);
        }

        #endregion
    }
}
