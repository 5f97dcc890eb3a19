/*
 * Tree node that keeps a three-valued check state next to the base Checked flag, so an owning view
 * can draw the indeterminate case itself.
 */
using System.Windows.Forms;

/// <summary>
/// TreeNode with 3 State CheckBox
/// </summary>
internal class CheckableTreeNode : TreeNode
{
    #region Fields
    CheckState state;
    #endregion

    #region Property
    /// <summary> Specify Node's CheckState </summary>
    public CheckState NodeCheckState
    {
        get
        {
            return state;
        }
        set
        {
            state = value;
            // Only Checked sets the base flag; Indeterminate and Unchecked both leave it false.
            if (value == CheckState.Checked)
            {
                this.Checked = true;
            }
            else
            {
                this.Checked = false;
            }
        }
    }
    #endregion

    #region Constructor
    public CheckableTreeNode(string name, string text) : base(text)
    {
        this.Name = name;
    }
    #endregion
}
