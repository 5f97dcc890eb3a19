/// <summary>
/// Tree node that keeps a three-way check state beside the base Checked flag; setting it makes
/// Checked true only for Checked, so Indeterminate and Unchecked both clear it.
/// </summary>
class CheckTreeNode : System.Windows.Forms.TreeNode
{
    private System.Windows.Forms.CheckState _state;


    public System.Windows.Forms.CheckState NodeCheckState
    {
        get { return _state; }
        set
        {
            _state = value;

            if (value == System.Windows.Forms.CheckState.Checked)
            {
                Checked = true;
            }
            else
            {
                Checked = false;
            }
        }
    }

    public CheckTreeNode(string name, string text)
        : base(text)
    {
        Name = name;
    }
}
