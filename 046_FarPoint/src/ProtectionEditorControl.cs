using MultilingualResourcesManager = FarPoint.MultilingualResourcesManager;
using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;

/// <summary>
/// The Protection page of the format dialogs. For cells it edits the protection of the cell style
/// (locked, formula hidden); for a note or a form control it edits the object's locks (locked, lock
/// text). Either takes effect only while the sheet is protected, which the page's note says.
/// </summary>
internal class ProtectionEditorControl : UserControl
{
    private readonly Shape shape;
    private CheckBox chkLocked;
    private CheckBox chkHidden;
    private Label lblNote;
    private bool lockedChanged;
    private bool hiddenChanged;
    private bool loading;

    /// <summary>
    /// The page of the Format Cells dialog (cell protection).
    /// </summary>
    public ProtectionEditorControl()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The page of a note's or a form control's format dialog (object locks), filled from the shape.
    /// </summary>
    public ProtectionEditorControl(Shape shape)
    {
        this.shape = shape;
        InitializeComponent();
        MultilingualResourcesManager resources = new MultilingualResourcesManager(typeof(FormatCells));
        this.chkHidden.Text = "Lock &text";
        resources.ApplyResources(this.chkHidden, "chkLockText");
        loading = true;
        chkLocked.Checked = shape.Locked;
        chkHidden.Checked = shape.LockedText;
        loading = false;
    }

    /// <summary>
    /// Shows the protection of the selected cells. A state the cells don't share (not set in the
    /// common style) shows as indeterminate.
    /// </summary>
    internal void LoadInfo(Worksheet worksheet, CellProtection protection)
    {
        loading = true;
        chkLocked.ThreeState = !protection.IsLockedSet;
        chkLocked.CheckState = protection.IsLockedSet ? (protection.Locked ? CheckState.Checked : CheckState.Unchecked) : CheckState.Indeterminate;
        chkHidden.ThreeState = !protection.IsFormulaHiddenSet;
        chkHidden.CheckState = protection.IsFormulaHiddenSet ? (protection.FormulaHidden ? CheckState.Checked : CheckState.Unchecked) : CheckState.Indeterminate;
        lockedChanged = hiddenChanged = false;
        loading = false;
    }

    internal void AttachEvent()
    {
        chkLocked.CheckedChanged -= OnLockedChanged;
        chkHidden.CheckedChanged -= OnHiddenChanged;
        chkLocked.CheckedChanged += OnLockedChanged;
        chkHidden.CheckedChanged += OnHiddenChanged;
    }

    internal bool IsChanged()
    {
        return lockedChanged || hiddenChanged;
    }

    /// <summary>
    /// Writes the changed protection states into the style applied to the range; unchanged ones
    /// stay as the cells have them.
    /// </summary>
    internal bool AcceptionChanged(IRange range, ref StyleFormat style)
    {
        if (lockedChanged && chkLocked.CheckState != CheckState.Indeterminate)
            style.Protection.Locked = chkLocked.Checked;
        if (hiddenChanged && chkHidden.CheckState != CheckState.Indeterminate)
            style.Protection.FormulaHidden = chkHidden.Checked;
        return true;
    }

    /// <summary>
    /// Writes the object locks into the copy of the note or control the dialog applies.
    /// </summary>
    internal void AcceptData(Shape target)
    {
        target.Locked = chkLocked.Checked;
        target.LockedText = chkHidden.Checked;
    }

    private void OnLockedChanged(object sender, EventArgs e)
    {
        if (!loading)
            lockedChanged = true;
    }

    private void OnHiddenChanged(object sender, EventArgs e)
    {
        if (!loading)
            hiddenChanged = true;
    }

    private void InitializeComponent()
    {
        MultilingualResourcesManager resources = new MultilingualResourcesManager(typeof(FormatCells));
        this.chkLocked = new CheckBox();
        this.chkHidden = new CheckBox();
        this.lblNote = new Label();
        this.SuspendLayout();
        this.chkLocked.AutoSize = true;
        this.chkLocked.Location = new System.Drawing.Point(12, 16);
        this.chkLocked.Name = "chkLocked";
        this.chkLocked.Text = "&Locked";
        resources.ApplyResources(this.chkLocked, "chkLocked");
        this.chkHidden.AutoSize = true;
        this.chkHidden.Location = new System.Drawing.Point(12, 44);
        this.chkHidden.Name = "chkHidden";
        this.chkHidden.Text = "H&idden";
        resources.ApplyResources(this.chkHidden, "chkHidden");
        this.lblNote.Location = new System.Drawing.Point(12, 80);
        this.lblNote.Size = new System.Drawing.Size(480, 48);
        this.lblNote.Name = "lblNote";
        this.lblNote.Text = "Locking or hiding has no effect until the sheet is protected.";
        resources.ApplyResources(this.lblNote, "lblProtectionNote");
        this.Controls.Add(this.chkLocked);
        this.Controls.Add(this.chkHidden);
        this.Controls.Add(this.lblNote);
        this.Name = "ProtectionEditorControl";
        this.Size = new System.Drawing.Size(524, 376);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
