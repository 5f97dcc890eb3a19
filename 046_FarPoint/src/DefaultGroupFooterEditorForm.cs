/*
 * Lets a user edit the per-column default group footers of a SheetView on a private deep copy, and
 * writes them back only on Apply, OK or a confirmed close. The constructor copies the source
 * collection by a DataContractSerializer round trip through a stream, falling back to
 * BinaryFormatter if that throws. The group spinner picks a column index, and FillFooterSheet
 * swaps the preview sheet's data model for that footer's model. Cell clicks, cell leaves and edits
 * bind a CellFooterWrapper to the PropertyGrid. Any change enables Apply, which serializes the
 * edited copy into a fresh collection on the source sheet, raising Applying before the assignment
 * and Applied after it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

internal class DefaultGroupFooterEditorForm : Form
{
    /// <summary>
    /// Footer currently shown; its DataModel is installed live in copySpreadSheetView, so grid
    /// edits change dgfc directly.
    /// </summary>
    private DefaultGroupFooter dgf;
    /// <summary>
    /// Deep copy of the source collection; all edits land here until Apply copies it back.
    /// </summary>
    private DefaultGroupFooterCollection dgfc;
    /// <summary>
    /// Set by a left click so that the next LeaveCell is skipped once and does not replace the
    /// selection the click just made.
    /// </summary>
    private bool ignoreLeaving = false;
    /// <summary>
    /// Stays 0 when the source sheet has no columns, which leaves both spinners disabled and no
    /// footer loaded.
    /// </summary>
    private int columnCount = 0;
    /// <summary>
    /// Source sheet that Apply writes the edited collection back to.
    /// </summary>
    private SheetView copySheetView;

    /// <summary>
    /// Raised once the serialized copy is ready, just before it replaces the source sheet's
    /// collection.
    /// </summary>
    public event EventHandler Applying;
    /// <summary>
    /// Raised after the source sheet holds the new collection and before its formulas are loaded.
    /// </summary>
    public event EventHandler Applied;

    protected virtual void OnApplying(EventArgs e)
    {
        if (this.Applying != null)
        {
            this.Applying(this, e);
        }
    }
    protected virtual void OnApplied(EventArgs e)
    {
        if (this.Applied != null)
        {
            this.Applied(this, e);
        }
    }
    /// <summary>
    /// Initializes a new instance of the DefaultGroupFooterEditorForm class 
    /// and creates a clone of the default group footers for editing.
    /// </summary>
    /// <param name="CopyReport">The <see cref="SheetView"/> whose default group footers are edited.</param>
    public DefaultGroupFooterEditorForm(SheetView CopyReport)
        : this()
    {
        // A null sheet is rejected with an exception carrying a resource message.
        if (CopyReport != null)
        {
            numericUpDownGroup.Minimum = 0;
            if (CopyReport.ColumnCount > 0)
            {
                this.columnCount = CopyReport.ColumnCount;
            }
            if (this.columnCount > 0)
            {
                // Group indexes map onto column indexes, e.g. 5 columns give a range of 0 to 4.
                numericUpDownGroup.Maximum = this.columnCount - 1;
            }
            copySpreadSheetView.ColumnCount = this.columnCount;
            copySpreadSheetView.RowCount = 0;

            // A serialize-then-read round trip yields a separate object graph, so edits cannot
            // reach the source sheet before Apply.
            System.IO.Stream s = new GrapeCity.Core.ChunkedMemoryStream();
            DefaultGroupFooterCollection dgfTemp = CopyReport.DefaultGroupFooter;
            bool ser = false;

            DataContractSerializer _serializer = new DataContractSerializer(typeof(DefaultGroupFooterCollection),
                new DataContractSerializerSettings { DataContractResolver = GrapeCity.Spreadsheet.SpreadSerializerHelper.DataContractResolver });

            try
            {
                _serializer.WriteObject(s, dgfTemp);
                s.Seek(0, SeekOrigin.Begin);
                this.dgfc = (DefaultGroupFooterCollection)_serializer.ReadObject(s);
                ser = true;
            }
            catch (Exception)
            {
                // Drops any partial output so the fallback writes into an empty stream.
                s.SetLength(0);
            }

            if (ser == false)
            {
                // Fallback path; an exception here rethrows and ends construction.
                var sr = new BinaryFormatter();
                try
                {
                    sr.Serialize(s, dgfTemp);
                }
                catch (Exception )
                {
                    throw;
                }

                s.Seek(0, SeekOrigin.Begin);
                this.dgfc = (DefaultGroupFooterCollection)sr.Deserialize(s);
            }
            // Called on the copy after either path, as Apply does for the collection it writes
            // back.
            this.dgfc.LoadFormulas();
            s.Close();
            // With null arguments the placeholders format as empty, giving the label with no cell
            // coordinates.
            labelCellProperties.Text = string.Format(CellPropertiesLabelText, null, null);
            // Apply starts disabled; only user changes turn it on.
            buttonApply.Enabled = false;
            numericUpDownRowCount.Minimum = 0;
            numericUpDownRowCount.Maximum = int.MaxValue - 1;
            // RowCount was set to 0 above, so the ValueChanged handler sees no difference and does
            // not enable Apply.
            numericUpDownRowCount.Value = 0;
            numericUpDownRowCount.Enabled = false;
            this.copySheetView = CopyReport;
            // Hooked here rather than in the designer code, and unhooked again in Dispose.
            ralraNo1.Change += new ChangeEventHandler(ralraNo1_Change);
            this.propertyGridCell.PropertyValueChanged += new PropertyValueChangedEventHandler(propertyGridCell_PropertyValueChanged);
            ralraNo1.LeaveCell += new LeaveCellEventHandler(ralraNo1_LeaveCell);
            
            if( this.columnCount > 0 )
            {
                // ValueChanged does not fire if the value is already 0, so the first footer is
                // loaded explicitly.
                this.numericUpDownGroup.Value = 0;
                this.FillFooterSheet(0);
            }
            else
            {
                // With no columns there is no footer to show, so the grid stays empty and both
                // spinners are locked.
                this.numericUpDownRowCount.Enabled = false;
                this.numericUpDownGroup.Enabled = false;
            }
        }
        else
        {
            throw new Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.NullSheetView2"));
        }
    }

    /// <summary>
    /// Any change to the shown footer's data model counts as an unsaved edit.
    /// </summary>
    void copySheetViewEditor_ModelChanged(object sender, FarPoint.Win.Spread.Model.SheetDataModelEventArgs e)
    {
        this.buttonApply.Enabled = true;
    }

    /// <summary>
    /// Used as a format with row and column arguments; nulls give empty placeholders.
    /// </summary>
    string CellPropertiesLabelText = SpreadResources.ResourceStrings2.GetString("GroupFooterEditor.CellProperties");
    /// <summary>
    /// Title and message of the save prompt shown in OnClosing.
    /// </summary>
    string ChangeTitle = SpreadResources.ResourceStrings2.GetString("RalraNo.ApplyChangeTitle");
    string ChangeMessage = SpreadResources.ResourceStrings2.GetString("RalraNo.ApplyChanges");

    /// <summary>
    /// Builds the controls and localized texts; the public constructor chains here first.
    /// </summary>
    private DefaultGroupFooterEditorForm()
    {
        this.InitializeComponent();
        this.LocalizeStrings();
    }
    private void LocalizeStrings()
    {
        System.Resources.ResourceManager stringResources = null;
        stringResources = SpreadResources.ResourceStrings2;

        this.Text = stringResources.GetString("DefaultGroupFooterEditorForm.Title");
        this.labelSheetView.Text = stringResources.GetString("Label.SelectCell");
        this.labelGroupColumn.Text = stringResources.GetString("Label.ColumnGroup");
        this.labelRowCount.Text = stringResources.GetString("Label.RowCount");
        this.buttonOkay.Text = stringResources.GetString("Button.OK");
        this.buttonCancel.Text = stringResources.GetString("Button.Cancel");
        this.buttonApply.Text = stringResources.GetString("Button.Apply");
    }
    /// <summary>
    /// After a cell value changes, rebinds the PropertyGrid to that cell and marks the form dirty.
    /// </summary>
    private void ralraNo1_Change(object sender, ChangeEventArgs e)
    {
        CellFooterWrapper wrapper = new CellFooterWrapper(ralraNo1.ActiveSheet, e.Row, e.Column);
        this.propertyGridCell.SelectedObject = wrapper;
        buttonApply.Enabled = true;
    }

    /// <summary>
    /// Apply is enabled for every property change, but a refresh is only forced when the changed
    /// item sits under a property typed ICellType or Picture: wrappers are invalidated, any other
    /// selected object triggers a whole-sheet change notice with -1, -1.
    /// </summary>
    private void propertyGridCell_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
    {
        GridItem itemParent = null;
        buttonApply.Enabled = true;
        itemParent = e.ChangedItem.Parent;
        if ((itemParent != null) && (itemParent.PropertyDescriptor != null))
        {
            if (itemParent.PropertyDescriptor.PropertyType.Equals(typeof(ICellType)) || itemParent.PropertyDescriptor.PropertyType.Equals(typeof(Picture)))
            {
                foreach (Object o in propertyGridCell.SelectedObjects)
                {
                    if (o is CellFooterWrapper)
                    {
                        ((CellFooterWrapper)o).Invalidate();
                    }
                    else
                    {
                        copySpreadSheetView.RaiseCellChanged(-1, -1);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Non-left clicks are ignored and do not set ignoreLeaving. Header and footer clicks, or an
    /// empty sheet, leave the grid cleared and the label without coordinates.
    /// </summary>
    private void copySpreadSheetView_CellClick(object sender, CellClickEventArgs e)
    {
        if (e.Button != MouseButtons.Left)
        {
            return;
        }
        propertyGridCell.SelectedObject = null;
        labelCellProperties.Text = string.Format(CellPropertiesLabelText, null, null);
        if (copySpreadSheetView.RowCount > 0 && copySpreadSheetView.ColumnCount > 0)
        {
            if (!e.ColumnFooter && !e.ColumnHeader && !e.RowHeader)
            {
                CellFooterWrapper wrapper = new CellFooterWrapper(copySpreadSheetView, e.Row, e.Column);
                propertyGridCell.SelectedObject = wrapper;
                labelCellProperties.Text = string.Format(CellPropertiesLabelText, e.Row, e.Column);
            }
        }
        // Set even when the click landed on a header, so the following LeaveCell is still
        // swallowed.
        this.ignoreLeaving = true;
    }
    /// <summary>
    /// Follows keyboard navigation by binding the PropertyGrid to the cell being entered, unless a
    /// click has just handled the selection.
    /// </summary>
    private void ralraNo1_LeaveCell(object sender, LeaveCellEventArgs e)
    {
        if (this.ignoreLeaving)
        {
            this.ignoreLeaving = false;
            return;
        }
        labelCellProperties.Text = string.Format(CellPropertiesLabelText, e.NewRow, e.NewColumn);
        CellFooterWrapper wrapper = new CellFooterWrapper(copySpreadSheetView, e.NewRow, e.NewColumn);
        propertyGridCell.SelectedObject = wrapper;
    }

    /// <summary>
    /// Reset comes first; the handler is then removed from the current model before the footer's
    /// model is installed, so only one model ever reports to copySheetViewEditor_ModelChanged.
    /// Setting the row spinner to the new RowCount raises ValueChanged, but the counts match, so
    /// Apply is not enabled.
    /// </summary>
    private void FillFooterSheet(int group)
    {
        numericUpDownRowCount.Enabled = true;
        copySpreadSheetView.Reset();
        this.dgf = this.dgfc[group];
        // Add a new DataModelChanged watcher to the  new datamodel because the old datamodel was discarded
        copySpreadSheetView.DataModel.Changed -= new FarPoint.Win.Spread.Model.SheetDataModelEventHandler(copySheetViewEditor_ModelChanged);
        copySpreadSheetView.DataModel = this.dgf.DataModel;
        copySpreadSheetView.DataModel.Changed += new FarPoint.Win.Spread.Model.SheetDataModelEventHandler(copySheetViewEditor_ModelChanged);
        numericUpDownRowCount.Value = copySpreadSheetView.RowCount;
        this.ResetCellFooterProperties();
    }

    /// <summary>
    /// Binds the PropertyGrid to the active cell of the control's active sheet, or clears it when
    /// that sheet has no rows or columns.
    /// </summary>
    private void ResetCellFooterProperties()
    {
        if ((ralraNo1.ActiveSheet.RowCount > 0) && (ralraNo1.ActiveSheet.ColumnCount > 0))
        {
            CellFooterWrapper wrapper = new CellFooterWrapper(copySpreadSheetView, ralraNo1.ActiveSheet.ActiveRowIndex, ralraNo1.ActiveSheet.ActiveColumnIndex);
            propertyGridCell.SelectedObject = wrapper;
            labelCellProperties.Text = string.Format(CellPropertiesLabelText, ralraNo1.ActiveSheet.ActiveRowIndex, ralraNo1.ActiveSheet.ActiveColumnIndex);
        }
        else
        {
            propertyGridCell.SelectedObject = null;
            labelCellProperties.Text = string.Format(CellPropertiesLabelText, null, null);
        }
    }
    /// <summary>
    /// Acts only on a real difference, e.g. spinner 3 with 2 sheet rows sets RowCount to 3,
    /// refreshes the selection and enables Apply.
    /// </summary>
    private void numericUpDownRowCount_ValueChanged(object sender, EventArgs e)
    {
        if (copySpreadSheetView.RowCount != (int)this.numericUpDownRowCount.Value)
        {
            copySpreadSheetView.RowCount = (int)this.numericUpDownRowCount.Value;
            this.ResetCellFooterProperties();
            this.buttonApply.Enabled = true;
        }
    }

    /// <summary>
    /// Copies the edited collection back by a serialize-and-read round trip, so the source sheet
    /// gets a fresh object graph and later edits in the form stay separate. With a null or empty
    /// collection nothing is copied, but Apply is still disabled.
    /// </summary>
    private void buttonApply_Click(object sender, EventArgs e)
    {
        if (this.dgfc != null && this.dgfc.Count > 0)
        {

            System.IO.Stream s = new GrapeCity.Core.ChunkedMemoryStream();
            bool ser = false;

            DataContractSerializer _serializer = new DataContractSerializer(typeof(DefaultGroupFooterCollection),
                new DataContractSerializerSettings { DataContractResolver = GrapeCity.Spreadsheet.SpreadSerializerHelper.DataContractResolver });

            try
            {
                _serializer.WriteObject(s, this.dgfc);
                s.Seek(0, SeekOrigin.Begin);
                this.OnApplying(EventArgs.Empty);
                this.copySheetView.DefaultGroupFooter = (DefaultGroupFooterCollection)_serializer.ReadObject(s);
                ser = true;
            }
            catch (Exception)
            {
                // Discards partial output before the fallback writes from the start.
                s.SetLength(0);
            }

            if (ser == false)
            {
                // An exception here leaves the method before Apply is disabled.
                var sr = new BinaryFormatter();
                sr.Serialize(s, this.dgfc);
                s.Seek(0, SeekOrigin.Begin);
                this.OnApplying(EventArgs.Empty);
                this.copySheetView.DefaultGroupFooter = (DefaultGroupFooterCollection)sr.Deserialize(s);
            }
            this.OnApplied(EventArgs.Empty);
            this.copySheetView.DefaultGroupFooter.LoadFormulas();
            s.Close();
        }
        // Marks the form clean, which suppresses the save prompt in OnClosing.
        this.buttonApply.Enabled = false;
    }

    /// <summary>
    /// The button's DialogResult closes the form; applying here first leaves Apply disabled, so
    /// OnClosing does not prompt. Edit mode is ended before the Apply check.
    /// </summary>
    private void buttonOK_Click(object sender, EventArgs e)
    {
        ralraNo1.EditMode = false;
        if (this.buttonApply.Enabled)
        {
            this.buttonApply_Click(this.buttonApply, EventArgs.Empty);
        }
    }
    /// <summary>
    /// KeyPreview is on, so F1 reaches the form from any child control.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        if (e.KeyCode == Keys.F1)
        {
            e.Handled = true;
            this.ShowHelp();
        }
    }
    protected void ShowHelp()
    {
        RalraNo.DisplayHelp(this,"sddgfeditor.html",null,null);            
    }
    /// <summary>
    /// Prompts only when there are unsaved changes: Yes applies and sets DialogResult OK, No closes
    /// discarding the copy, Cancel keeps the form open.
    /// </summary>
    protected override void OnClosing(CancelEventArgs e)
    {
        DialogResult saveResult = DialogResult.No;

        if (this.buttonApply.Enabled)
        {
            saveResult = MessageBox.Show(this, this.ChangeMessage, this.ChangeTitle, MessageBoxButtons.YesNoCancel);
        }
        if (saveResult == DialogResult.Yes)
        {
            this.buttonApply_Click(this.buttonApply, EventArgs.Empty);
            this.DialogResult = DialogResult.OK;
        }
        else if (saveResult == DialogResult.Cancel)
        {
            e.Cancel = true;
        }
    }
    /// <summary>
    /// Closing goes through OnClosing, so unsaved changes still prompt.
    /// </summary>
    private void buttonCancel_Click(object sender, EventArgs e)
    {
        this.Close();
    }

    /// <summary>
    /// Alt+G, Alt+N, Alt+P and Alt+S move focus to the group spinner, row spinner, PropertyGrid and
    /// sheet control.
    /// </summary>
    private void DefaultGroupFooterEditorForm_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Modifiers == Keys.Alt)
        {
            switch (e.KeyCode)
            {
                case Keys.G:
                    this.numericUpDownGroup.Focus();
                    break;
                case Keys.N:
                    this.numericUpDownRowCount.Focus();
                    break;
                case Keys.P:
                    this.propertyGridCell.Focus();
                    break;
                case Keys.S:
                    this.ralraNo1.Focus();
                    break;
            }
        }
    }
    /// <summary>
    /// Every change of group reloads the preview sheet with that column's footer.
    /// </summary>
    private void numericUpDownGroup_ValueChanged(object sender, EventArgs e)
    {
        int i = (int)numericUpDownGroup.Value;
        this.FillFooterSheet(i);
    }

    /// <summary>
    /// Detaches the handlers that were attached in code rather than in the designer.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            ralraNo1.Change -= new ChangeEventHandler(ralraNo1_Change);
            copySpreadSheetView.Models.Data.Changed -= new FarPoint.Win.Spread.Model.SheetDataModelEventHandler(copySheetViewEditor_ModelChanged);
            this.propertyGridCell.PropertyValueChanged -= new PropertyValueChangedEventHandler(propertyGridCell_PropertyValueChanged);
            ralraNo1.LeaveCell -= new LeaveCellEventHandler(ralraNo1_LeaveCell);
        }

        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Lays out the sheet control (with copySpreadSheetView as its only sheet) beside the spinners
    /// and PropertyGrid, with OK, Cancel and Apply in a bottom panel; OK and Cancel carry dialog
    /// results that close the form.
    /// </summary>
    private void InitializeComponent()
    {
        this.buttonApply = new System.Windows.Forms.Button();
        this.buttonOkay = new System.Windows.Forms.Button();
        this.buttonCancel = new System.Windows.Forms.Button();
        this.splitContainer1 = new System.Windows.Forms.SplitContainer();
        this.ralraNo1 = new SpreadControl(this);
        this.copySpreadSheetView = new FarPoint.Win.Spread.SheetView();
        this.SpaceLblSpreadDown = new System.Windows.Forms.Label();
        this.labelSheetView = new System.Windows.Forms.Label();
        this.SpaceLblSpreadUp = new System.Windows.Forms.Label();
        this.propertyGridCell = new System.Windows.Forms.PropertyGrid();
        this.SpaceLblPropertyGridUp = new System.Windows.Forms.Label();
        this.labelCellProperties = new System.Windows.Forms.Label();
        this.SpaceLblCellPropertiesUp = new System.Windows.Forms.Label();
        this.numericUpDownRowCount = new System.Windows.Forms.NumericUpDown();
        this.SpaceLblRowsUp = new System.Windows.Forms.Label();
        this.labelRowCount = new System.Windows.Forms.Label();
        this.SpaceLblNumberOfRowsUp = new System.Windows.Forms.Label();
        this.numericUpDownGroup = new System.Windows.Forms.NumericUpDown();
        this.SpaceLblColumnUp = new System.Windows.Forms.Label();
        this.labelGroupColumn = new System.Windows.Forms.Label();
        this.SpaceLblGroupByColumnUp = new System.Windows.Forms.Label();
        this.panel1 = new System.Windows.Forms.Panel();
        this.splitContainer1.Panel1.SuspendLayout();
        this.splitContainer1.Panel2.SuspendLayout();
        this.splitContainer1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.ralraNo1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.copySpreadSheetView)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRowCount)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGroup)).BeginInit();
        this.panel1.SuspendLayout();
        this.SuspendLayout();
        // 
        // buttonApply
        // 
        this.buttonApply.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right;
        this.buttonApply.Location = new System.Drawing.Point(462, 17);
        this.buttonApply.Name = "buttonApply";
        this.buttonApply.Size = new System.Drawing.Size(75, 25);
        this.buttonApply.TabIndex = 13;
        this.buttonApply.Text = "&Apply";
        this.buttonApply.UseVisualStyleBackColor = true;
        this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
        // 
        // buttonOkay
        // 
        this.buttonOkay.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right;
        this.buttonOkay.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.buttonOkay.Location = new System.Drawing.Point(300, 17);
        this.buttonOkay.Name = "buttonOkay";
        this.buttonOkay.Size = new System.Drawing.Size(75, 25);
        this.buttonOkay.TabIndex = 11;
        this.buttonOkay.Text = "&OK";
        this.buttonOkay.UseVisualStyleBackColor = true;
        this.buttonOkay.Click += new System.EventHandler(this.buttonOK_Click);
        // 
        // buttonCancel
        // 
        this.buttonCancel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right;
        this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.buttonCancel.Location = new System.Drawing.Point(381, 17);
        this.buttonCancel.Name = "buttonCancel";
        this.buttonCancel.Size = new System.Drawing.Size(75, 25);
        this.buttonCancel.TabIndex = 12;
        this.buttonCancel.Text = "&Cancel";
        this.buttonCancel.UseVisualStyleBackColor = true;
        this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
        // 
        // splitContainer1
        // 
        this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.splitContainer1.Location = new System.Drawing.Point(0, 0);
        this.splitContainer1.Name = "splitContainer1";
        // 
        // splitContainer1.Panel1
        // 
        this.splitContainer1.Panel1.Controls.Add(this.ralraNo1);
        this.splitContainer1.Panel1.Controls.Add(this.SpaceLblSpreadDown);
        this.splitContainer1.Panel1.Controls.Add(this.labelSheetView);
        this.splitContainer1.Panel1.Controls.Add(this.SpaceLblSpreadUp);
        // 
        // splitContainer1.Panel2
        // 
        this.splitContainer1.Panel2.Controls.Add(this.propertyGridCell);
        this.splitContainer1.Panel2.Controls.Add(this.SpaceLblPropertyGridUp);
        this.splitContainer1.Panel2.Controls.Add(this.labelCellProperties);
        this.splitContainer1.Panel2.Controls.Add(this.SpaceLblCellPropertiesUp);
        this.splitContainer1.Panel2.Controls.Add(this.numericUpDownRowCount);
        this.splitContainer1.Panel2.Controls.Add(this.SpaceLblRowsUp);
        this.splitContainer1.Panel2.Controls.Add(this.labelRowCount);
        this.splitContainer1.Panel2.Controls.Add(this.SpaceLblNumberOfRowsUp);
        this.splitContainer1.Panel2.Controls.Add(this.numericUpDownGroup);
        this.splitContainer1.Panel2.Controls.Add(this.SpaceLblColumnUp);
        this.splitContainer1.Panel2.Controls.Add(this.labelGroupColumn);
        this.splitContainer1.Panel2.Controls.Add(this.SpaceLblGroupByColumnUp);
        this.splitContainer1.Size = new System.Drawing.Size(543, 411);
        this.splitContainer1.SplitterDistance = 292;
        this.splitContainer1.TabIndex = 4;
        // 
        // ralraNo1
        // 
        this.ralraNo1.AccessibleDescription = "ralraNo1, Sheet1, Row 0, Column 0, ";
        this.ralraNo1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.ralraNo1.SpreadScaleMode = FarPoint.Win.Spread.ScaleMode.ZoomDpiSupport;
        this.ralraNo1.Location = new System.Drawing.Point(0, 23);
        this.ralraNo1.Name = "ralraNo1";
        this.ralraNo1.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
        this.copySpreadSheetView});
        this.ralraNo1.Size = new System.Drawing.Size(292, 388);
        this.ralraNo1.TabIndex = 6;
        this.ralraNo1.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(this.copySpreadSheetView_CellClick);
        // 
        // copySpreadSheetView
        // 
        this.copySpreadSheetView.Reset();
        this.copySpreadSheetView.SheetName = "Sheet1";
        // 
        // SpaceLblSpreadDown
        // 
        this.SpaceLblSpreadDown.Dock = System.Windows.Forms.DockStyle.Top;
        this.SpaceLblSpreadDown.Location = new System.Drawing.Point(0, 18);
        this.SpaceLblSpreadDown.Name = "SpaceLblSpreadDown";
        this.SpaceLblSpreadDown.Size = new System.Drawing.Size(292, 5);
        this.SpaceLblSpreadDown.TabIndex = 5;
        // 
        // labelSheetView
        // 
        this.labelSheetView.AutoSize = true;
        this.labelSheetView.Dock = System.Windows.Forms.DockStyle.Top;
        this.labelSheetView.Location = new System.Drawing.Point(0, 5);
        this.labelSheetView.Name = "labelSheetView";
        this.labelSheetView.Size = new System.Drawing.Size(67, 13);
        this.labelSheetView.TabIndex = 4;
        this.labelSheetView.Text = "&Select cell(s)";
        // 
        // SpaceLblSpreadUp
        // 
        this.SpaceLblSpreadUp.Dock = System.Windows.Forms.DockStyle.Top;
        this.SpaceLblSpreadUp.Location = new System.Drawing.Point(0, 0);
        this.SpaceLblSpreadUp.Name = "SpaceLblSpreadUp";
        this.SpaceLblSpreadUp.Size = new System.Drawing.Size(292, 5);
        this.SpaceLblSpreadUp.TabIndex = 0;
        // 
        // propertyGridCell
        // 
        this.propertyGridCell.Dock = System.Windows.Forms.DockStyle.Fill;
        this.propertyGridCell.Location = new System.Drawing.Point(0, 109);
        this.propertyGridCell.Name = "propertyGridCell";
        this.propertyGridCell.Size = new System.Drawing.Size(247, 302);
        this.propertyGridCell.TabIndex = 29;
        this.propertyGridCell.ToolbarVisible = false;
        // 
        // SpaceLblPropertyGridUp
        // 
        this.SpaceLblPropertyGridUp.Dock = System.Windows.Forms.DockStyle.Top;
        this.SpaceLblPropertyGridUp.Location = new System.Drawing.Point(0, 104);
        this.SpaceLblPropertyGridUp.Name = "SpaceLblPropertyGridUp";
        this.SpaceLblPropertyGridUp.Size = new System.Drawing.Size(247, 5);
        this.SpaceLblPropertyGridUp.TabIndex = 28;
        // 
        // labelCellProperties
        // 
        this.labelCellProperties.AutoSize = true;
        this.labelCellProperties.Dock = System.Windows.Forms.DockStyle.Top;
        this.labelCellProperties.Location = new System.Drawing.Point(0, 91);
        this.labelCellProperties.Name = "labelProCell";
        this.labelCellProperties.Size = new System.Drawing.Size(73, 13);
        this.labelCellProperties.TabIndex = 27;
        this.labelCellProperties.Text = "Cell properties";
        // 
        // SpaceLblCellPropertiesUp
        // 
        this.SpaceLblCellPropertiesUp.Dock = System.Windows.Forms.DockStyle.Top;
        this.SpaceLblCellPropertiesUp.Location = new System.Drawing.Point(0, 86);
        this.SpaceLblCellPropertiesUp.Name = "SpaceLblCellPropertiesUp";
        this.SpaceLblCellPropertiesUp.Size = new System.Drawing.Size(247, 5);
        this.SpaceLblCellPropertiesUp.TabIndex = 25;
        // 
        // numericUpDownRowCount
        // 
        this.numericUpDownRowCount.Dock = System.Windows.Forms.DockStyle.Top;
        this.numericUpDownRowCount.Location = new System.Drawing.Point(0, 66);
        this.numericUpDownRowCount.Name = "numericUpDownRowCount";
        this.numericUpDownRowCount.Size = new System.Drawing.Size(247, 20);
        this.numericUpDownRowCount.TabIndex = 24;
        this.numericUpDownRowCount.ValueChanged += new System.EventHandler(this.numericUpDownRowCount_ValueChanged);
        // 
        // SpaceLblRowsUp
        // 
        this.SpaceLblRowsUp.Dock = System.Windows.Forms.DockStyle.Top;
        this.SpaceLblRowsUp.Location = new System.Drawing.Point(0, 61);
        this.SpaceLblRowsUp.Name = "SpaceLblRowsUp";
        this.SpaceLblRowsUp.Size = new System.Drawing.Size(247, 5);
        this.SpaceLblRowsUp.TabIndex = 21;
        // 
        // labelRowCount
        // 
        this.labelRowCount.AccessibleRole = System.Windows.Forms.AccessibleRole.Default;
        this.labelRowCount.AutoSize = true;
        this.labelRowCount.Dock = System.Windows.Forms.DockStyle.Top;
        this.labelRowCount.Location = new System.Drawing.Point(0, 48);
        this.labelRowCount.Name = "labelRowCount";
        this.labelRowCount.Size = new System.Drawing.Size(81, 13);
        this.labelRowCount.TabIndex = 20;
        this.labelRowCount.Text = "&Number of rows";
        // 
        // SpaceLblNumberOfRowsUp
        // 
        this.SpaceLblNumberOfRowsUp.Dock = System.Windows.Forms.DockStyle.Top;
        this.SpaceLblNumberOfRowsUp.Location = new System.Drawing.Point(0, 43);
        this.SpaceLblNumberOfRowsUp.Name = "SpaceLblNumberOfRowsUp";
        this.SpaceLblNumberOfRowsUp.Size = new System.Drawing.Size(247, 5);
        this.SpaceLblNumberOfRowsUp.TabIndex = 16;
        // 
        // numericUpDownGroup
        // 
        this.numericUpDownGroup.Dock = System.Windows.Forms.DockStyle.Top;
        this.numericUpDownGroup.Location = new System.Drawing.Point(0, 23);
        this.numericUpDownGroup.Name = "numericUpDownGroup";
        this.numericUpDownGroup.Size = new System.Drawing.Size(247, 20);
        this.numericUpDownGroup.TabIndex = 15;
        this.numericUpDownGroup.ValueChanged += new System.EventHandler(this.numericUpDownGroup_ValueChanged);
        // 
        // SpaceLblColumnUp
        // 
        this.SpaceLblColumnUp.Dock = System.Windows.Forms.DockStyle.Top;
        this.SpaceLblColumnUp.Location = new System.Drawing.Point(0, 18);
        this.SpaceLblColumnUp.Name = "SpaceLblColumnUp";
        this.SpaceLblColumnUp.Size = new System.Drawing.Size(247, 5);
        this.SpaceLblColumnUp.TabIndex = 10;
        // 
        // labelGroupColumn
        // 
        this.labelGroupColumn.AutoSize = true;
        this.labelGroupColumn.Dock = System.Windows.Forms.DockStyle.Top;
        this.labelGroupColumn.Location = new System.Drawing.Point(0, 5);
        this.labelGroupColumn.Name = "labelGroupColumn";
        this.labelGroupColumn.Size = new System.Drawing.Size(88, 13);
        this.labelGroupColumn.TabIndex = 9;
        this.labelGroupColumn.Text = "&Group by Column";
        // 
        // SpaceLblGroupByColumnUp
        // 
        this.SpaceLblGroupByColumnUp.Dock = System.Windows.Forms.DockStyle.Top;
        this.SpaceLblGroupByColumnUp.Location = new System.Drawing.Point(0, 0);
        this.SpaceLblGroupByColumnUp.Name = "SpaceLblGroupByColumnUp";
        this.SpaceLblGroupByColumnUp.Size = new System.Drawing.Size(247, 5);
        this.SpaceLblGroupByColumnUp.TabIndex = 0;
        // 
        // panel1
        // 
        this.panel1.Controls.Add(this.buttonApply);
        this.panel1.Controls.Add(this.buttonOkay);
        this.panel1.Controls.Add(this.buttonCancel);
        this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.panel1.Location = new System.Drawing.Point(0, 411);
        this.panel1.Name = "panel1";
        this.panel1.Size = new System.Drawing.Size(543, 66);
        this.panel1.TabIndex = 3;
        // 
        // DefaultGroupFooterEditorForm
        // 
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.ClientSize = new System.Drawing.Size(543, 477);
        this.Controls.Add(this.splitContainer1);
        this.Controls.Add(this.panel1);
        this.KeyPreview = true;
        this.Name = "DefaultGroupFooterEditorForm";
        this.ShowIcon = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "DefaultGroupFooter Editor";
        this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DefaultGroupFooterEditorForm_KeyDown);
        this.splitContainer1.Panel1.ResumeLayout(false);
        this.splitContainer1.Panel1.PerformLayout();
        this.splitContainer1.Panel2.ResumeLayout(false);
        this.splitContainer1.Panel2.PerformLayout();
        this.splitContainer1.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.ralraNo1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.copySpreadSheetView)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRowCount)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGroup)).EndInit();
        this.panel1.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    private System.ComponentModel.IContainer components = null;
    private SpreadControl ralraNo1;
    private System.Windows.Forms.Button buttonApply;
    private System.Windows.Forms.Button buttonOkay;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.SplitContainer splitContainer1;
    private System.Windows.Forms.Panel panel1;
    private FarPoint.Win.Spread.SheetView copySpreadSheetView;
    private System.Windows.Forms.Label SpaceLblSpreadDown;
    private System.Windows.Forms.Label labelSheetView;
    private System.Windows.Forms.Label SpaceLblSpreadUp;
    private System.Windows.Forms.Label labelGroupColumn;
    private System.Windows.Forms.Label SpaceLblGroupByColumnUp;
    private System.Windows.Forms.Label labelRowCount;
    private System.Windows.Forms.Label SpaceLblNumberOfRowsUp;
    private System.Windows.Forms.NumericUpDown numericUpDownGroup;
    private System.Windows.Forms.Label SpaceLblColumnUp;
    private System.Windows.Forms.PropertyGrid propertyGridCell;
    private System.Windows.Forms.Label SpaceLblPropertyGridUp;
    private System.Windows.Forms.Label labelCellProperties;
    private System.Windows.Forms.Label SpaceLblCellPropertiesUp;
    private System.Windows.Forms.NumericUpDown numericUpDownRowCount;
    private System.Windows.Forms.Label SpaceLblRowsUp;
}
