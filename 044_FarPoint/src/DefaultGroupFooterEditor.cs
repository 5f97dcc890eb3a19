/*
 * A Windows Forms dialog that edits a private copy of a sheet's default group footer collection
 * and writes it back only when applied. The constructor copies the source collection by a binary
 * serialize/deserialize round trip, and Apply copies it back the same way, so the sheet and the
 * dialog never share one collection. The group spinner picks which footer entry's data model is
 * attached to the embedded preview sheet, and the row spinner resizes that sheet. Clicks,
 * navigation and edits put a wrapper for the current cell into the property grid. Any edit enables
 * Apply, and closing with Apply still enabled asks whether to save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

/// <summary>
/// Modal editor; callers hook Applying and Applied to learn when the sheet's footer collection is
/// replaced.
/// </summary>
internal class DefaultGroupFooterEditor : Form
{
    /// <summary>
    /// Footer entry now shown in the preview, taken by index from groupFooterCollection in Load.
    /// </summary>
    private DefaultGroupFooter sheetViewForGroupFooter;
    /// <summary>
    /// Working copy that all edits go to; the sheet is untouched until Apply.
    /// </summary>
    private DefaultGroupFooterCollection groupFooterCollection;
    /// <summary>
    /// Set by a left click so that the next LeaveCell is ignored once, keeping the property grid as
    /// the click handler left it; that LeaveCell clears it again.
    /// </summary>
    private bool CellClick;
    /// <summary>
    /// Column count of the source sheet; stays 0 when the sheet has no columns, which disables both
    /// spinners.
    /// </summary>
    private int totalColumnCount;
    /// <summary>
    /// Sheet whose DefaultGroupFooter Apply replaces.
    /// </summary>
    private SheetView sheetViewRef;
    private EventHandler eventFootersChanged;
    private EventHandler eventUpdate;

    private System.ComponentModel.IContainer components;
    private SpreadControl ralraNo1;
    private System.Windows.Forms.Button buttonApply;
    private System.Windows.Forms.Button buttonOkay;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.SplitContainer splitContainer1;
    private System.Windows.Forms.Panel panel1;
    private SheetView ralraNo1_Sheet1;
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
    private System.Windows.Forms.Label labelProCell;
    private System.Windows.Forms.Label SpaceLblCellPropertiesUp;
    private System.Windows.Forms.NumericUpDown numericUpDownRowCount;
    private System.Windows.Forms.Label SpaceLblRowsUp;

    /// <summary>
    /// Raised during Apply after the working copy is serialized but before the sheet's collection
    /// is replaced.
    /// </summary>
    public event EventHandler Applying
    {
        add { eventFootersChanged += value; }
        remove { eventFootersChanged -= value; }
    }

    /// <summary>
    /// Raised after the sheet's collection is replaced and before LoadFormulas runs on it.
    /// </summary>
    public event EventHandler Applied
    {
        add { eventUpdate += value; }
        remove { eventUpdate -= value; }
    }

    protected virtual void OnApplying(EventArgs e)
    {
        if (eventFootersChanged != null) eventFootersChanged(this, e);
    }

    protected virtual void OnApplied(EventArgs e)
    {
        if (eventUpdate != null) eventUpdate(this, e);
    }
    
    /// <summary>
    /// Throws on a null sheet; otherwise sizes the preview, copies the collection and shows footer
    /// 0 when there are columns.
    /// </summary>
    public DefaultGroupFooterEditor(SheetView sheetview)
        : this()
    {
        if (sheetview != null)
        {
            this.numericUpDownGroup.Minimum = 0;
            
            if (sheetview.ColumnCount > 0)
            {
                this.totalColumnCount = sheetview.ColumnCount;
            }
            if (this.totalColumnCount > 0)
            {
                // Keeps the spinner a valid zero-based index: 5 columns give a range of 0 to 4.
                this.numericUpDownGroup.Maximum = this.totalColumnCount -1;
            }
            // The preview gets the source's columns but no rows until Load attaches a footer's
            // data model.
            this.ralraNo1_Sheet1.ColumnCount = this.totalColumnCount;
            this.ralraNo1_Sheet1.RowCount = 0;

            // The round trip builds a separate object graph, so edits here do not reach the sheet
            // until Apply.
            Stream stream = new MemoryStream();
            DefaultGroupFooterCollection sourceLocal = sheetview.DefaultGroupFooter;
            bool isSourceNull = false;
            if (!isSourceNull)
            {
                BinaryFormatter formatter = new BinaryFormatter();
                try
                {
                    formatter.Serialize(stream, sourceLocal);
                }
                catch (Exception)
                {
                    throw;
                }
                stream.Seek(0, SeekOrigin.Begin);
                this.groupFooterCollection = (DefaultGroupFooterCollection)formatter.Deserialize(stream);
            }
            // Run on the deserialized copy; Apply runs it again on the copy it gives the sheet.
            this.groupFooterCollection.LoadFormulas();
            stream.Close();

            // The null arguments format as empty text, giving the label with no cell position.
            this.labelProCell.Text = string.Format(labelProCellText, null, null);
            this.buttonApply.Enabled = false;
            this.numericUpDownRowCount.Minimum = 0;
            // One below int.MaxValue, so the (int) casts in num_RowCount_ValueChanged stay in
            // range.
            this.numericUpDownRowCount.Maximum = 2147483646;
            this.numericUpDownRowCount.Value = 0;
            this.numericUpDownRowCount.Enabled = false;
           
            this.sheetViewRef = sheetview;

            // These handlers are removed again in Dispose.
            this.ralraNo1.Change += new ChangeEventHandler(ralraNo1_Change);
            this.propertyGridCell.PropertyValueChanged += new PropertyValueChangedEventHandler(propertyGridCell_PropertyValueChanged);
            this.ralraNo1.LeaveCell += new LeaveCellEventHandler(ralraNo1_LeaveCell);
            if (this.totalColumnCount > 0)
            {
                // The spinner already holds 0, so no ValueChanged fires and Load(0) must be called
                // directly.
                this.numericUpDownGroup.Value = 0;
                Load(0);
            }
            else
            {
                this.numericUpDownRowCount.Enabled = false;
                this.numericUpDownGroup.Enabled = false;
            }
        }
        else
        {
            throw new Exception(SpreadResources.Strings.GetString("RalraNo.NullSheetView2"));
        }
    }

    /// <summary>
    /// Hooked to whichever data model Load attached; any change to it counts as unsaved.
    /// </summary>
    void DataModel_Changed(object sender, SheetDataModelEventArgs e)
    {
        this.buttonApply.Enabled = true;
    }

    /// <summary>
    /// Format string with two placeholders, filled with row and column or with nulls for no cell.
    /// </summary>
    private string labelProCellText = ResourceHolder.ResourceStrings2.GetString("GroupFooterEditor.CellProperties");
    private string messageTitle = SpreadResources.p_ab.GetString("RalraNo.ApplyChangeTitle");
    string messageDesign = SpreadResources.p_ab.GetString("RalraNo.ApplyChanges");

    /// <summary>
    /// Builds the controls, then replaces their designer texts with localized strings; the public
    /// constructor runs this first.
    /// </summary>
    DefaultGroupFooterEditor()
    {
        InitializeComponent();
        InitializeResources();
    }

    void InitializeResources()
    {
        System.Resources.ResourceManager res = null;
        res = SpreadResources.p_q;
        Text = res.GetString("DefaultGroupFooterEditorForm.Title");
        this.labelSheetView.Text = res.GetString("Label.SelectCell");
        labelGroupColumn.Text = res.GetString("Label.ColumnGroup");
        this.labelRowCount.Text = res.GetString("Label.RowCount");
        buttonOkay.Text = res.GetString("Button.OK");
        buttonCancel.Text = res.GetString("Button.Cancel");
        this.buttonApply.Text = res.GetString("Button.Apply");
    }

    /// <summary>
    /// A cell value was edited: show that cell in the grid and mark the dialog as changed.
    /// </summary>
    void ralraNo1_Change(object sender, ChangeEventArgs e)
    {
        CellFooterWrapper cell = new CellFooterWrapper(this.ralraNo1.ActiveSheet, e.Row, e.Column);

        this.propertyGridCell.SelectedObject = cell;
        buttonApply.Enabled = true;
    }

    /// <summary>
    /// When the changed item is a sub-property of a cell type or picture, that object was altered
    /// in place rather than replaced, so each selected object is refreshed: wrappers through
    /// Invalidate, anything else by raising a change for the whole preview sheet.
    /// </summary>
    void propertyGridCell_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
    {
        GridItem parent = null;
        this.buttonApply.Enabled = true;
        parent = e.ChangedItem.Parent;
        if(parent != null && parent.PropertyDescriptor != null)
        {
            if(parent.PropertyDescriptor.PropertyType.Equals(typeof(ICellType)) || 
               parent.PropertyDescriptor.PropertyType.Equals(typeof(FarPoint.Win.Picture)))
            {
                foreach(object o in this.propertyGridCell.SelectedObjects)
                {
                    if(o is CellFooterWrapper)
                    {
                        ((CellFooterWrapper)o).Invalidate();
                    }
                    else
                    {
                        this.ralraNo1_Sheet1.RaiseCellChanged(-1, -1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only left clicks count; the grid is cleared first, so clicks on headers or footers, or on an
    /// empty sheet, leave it empty.
    /// </summary>
    void ralraNo1_CellClick(object sender, CellClickEventArgs e)
    {
        if (e.Button != MouseButtons.Left)
        {
            return;
        }
        this.propertyGridCell.SelectedObject = null;
        this.labelProCell.Text = string.Format(labelProCellText, null, null);

        if (this.ralraNo1_Sheet1.RowCount > 0 && this.ralraNo1_Sheet1.ColumnCount > 0 && !e.ColumnFooter && !e.ColumnHeader && !e.RowHeader)
        {
            CellFooterWrapper cell = new CellFooterWrapper(this.ralraNo1_Sheet1, e.Row, e.Column);
            this.propertyGridCell.SelectedObject = cell;
            this.labelProCell.Text = string.Format(labelProCellText, e.Row, e.Column);
        }
        // Set even when no cell was chosen, so the following LeaveCell is still skipped.
        CellClick = true;
    }

    /// <summary>
    /// Follows keyboard moves between cells, except the one right after a click.
    /// </summary>
    void ralraNo1_LeaveCell(object sender, LeaveCellEventArgs e)
    {
        if (CellClick)
        {
            CellClick = false;
            return;
        }
        this.labelProCell.Text = string.Format(labelProCellText, e.NewRow, e.NewColumn);
        CellFooterWrapper cell = new CellFooterWrapper(this.ralraNo1_Sheet1, e.NewRow, e.NewColumn);
        this.propertyGridCell.SelectedObject = cell;
    }

    /// <summary>
    /// Swaps the preview onto footer i's data model; edits to the previously shown footer stay in
    /// the working copy.
    /// </summary>
    void Load(int i)
    {
        this.numericUpDownRowCount.Enabled = true;
        this.ralraNo1_Sheet1.Reset();
        this.sheetViewForGroupFooter = this.groupFooterCollection[i];

        // The old model is unhooked before it is replaced, so it no longer enables Apply and the
        // handler is never attached twice.
        this.ralraNo1_Sheet1.DataModel.Changed -= new SheetDataModelEventHandler(this.DataModel_Changed);
        this.ralraNo1_Sheet1.DataModel = this.sheetViewForGroupFooter.DataModel;

        this.ralraNo1_Sheet1.DataModel.Changed += new SheetDataModelEventHandler(DataModel_Changed);

        // With a 3-row model this sets the spinner to 3; its handler then finds 3 equal to 3 and
        // neither resizes nor enables Apply.
        this.numericUpDownRowCount.Value = this.ralraNo1_Sheet1.RowCount;
        UpdatePropertyGrid();
    }

    /// <summary>
    /// Shows the active cell, or clears the grid and label when the preview has no rows or columns.
    /// </summary>
    void UpdatePropertyGrid()
    {
        if (this.ralraNo1.ActiveSheet.RowCount > 0 && this.ralraNo1.ActiveSheet.ColumnCount > 0)
        {
            CellFooterWrapper cell = new CellFooterWrapper(this.ralraNo1_Sheet1, this.ralraNo1.ActiveSheet.ActiveRowIndex, this.ralraNo1.ActiveSheet.ActiveColumnIndex);
            this.propertyGridCell.SelectedObject = cell;
            this.labelProCell.Text = string.Format(this.labelProCellText, this.ralraNo1.ActiveSheet.ActiveRowIndex, this.ralraNo1.ActiveSheet.ActiveColumnIndex);
        }
        else
        {
            this.propertyGridCell.SelectedObject = null;
            this.labelProCell.Text = string.Format(this.labelProCellText, null, null);
        }
    }

    /// <summary>
    /// Acts only on a real difference, so Load syncing the spinner to the sheet marks nothing as
    /// changed.
    /// </summary>
    void num_RowCount_ValueChanged(object sender, EventArgs e)
    {
        if (this.ralraNo1_Sheet1.RowCount != (int)this.numericUpDownRowCount.Value)
        {
            this.ralraNo1_Sheet1.RowCount = (int)this.numericUpDownRowCount.Value;
            UpdatePropertyGrid();
            buttonApply.Enabled = true;
        }
    }

    /// <summary>
    /// Copies the working collection back the same way, so the sheet gets its own copy and the
    /// dialog can keep editing.
    /// </summary>
    void buttonApply_Click(object sender, EventArgs e)
    {
        // With a null or empty collection nothing is copied, but Apply is still disabled below.
        if (this.groupFooterCollection != null && this.groupFooterCollection.Count > 0)
        {
            Stream stream = new MemoryStream();
            bool isSourceNull = false;
            if (!isSourceNull)
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, this.groupFooterCollection);

                stream.Seek(0, SeekOrigin.Begin);

                OnApplying(EventArgs.Empty);

                this.sheetViewRef.DefaultGroupFooter = (DefaultGroupFooterCollection)formatter.Deserialize(stream);
            }
            OnApplied(EventArgs.Empty);
            this.sheetViewRef.DefaultGroupFooter.LoadFormulas();
            stream.Close();
        }
        this.buttonApply.Enabled = false;
    }

    /// <summary>
    /// Ends any cell edit in progress first, then applies pending changes; the button's
    /// DialogResult then closes the form with Apply disabled, so OnClosing does not prompt.
    /// </summary>
    void buttonOkay_Click(object sender, EventArgs e)
    {
        this.ralraNo1.EditMode = false;
        if (this.buttonApply.Enabled)
        {
            buttonApply_Click(this.buttonApply, EventArgs.Empty);
        }
    }
    /// <summary>
    /// Asks only when unapplied changes exist: Yes applies and returns OK, Cancel keeps the form
    /// open, No closes and drops the working copy.
    /// </summary>
    protected override void OnClosing(CancelEventArgs e)
    {
        DialogResult isSave = DialogResult.No;
        if (this.buttonApply.Enabled)
        {
            isSave = MessageBox.Show(this, this.messageDesign, this.messageTitle, MessageBoxButtons.YesNoCancel);
        }
        if (isSave == DialogResult.Yes)
        {
            buttonApply_Click(this.buttonApply, EventArgs.Empty);
            this.DialogResult = DialogResult.OK;
            return;
        }
        else if (isSave == DialogResult.Cancel)
        {
            e.Cancel = true;
        }
    }
    /// <summary>
    /// Close goes through OnClosing, so unapplied changes still prompt.
    /// </summary>
    void buttonCancel_Click(object sender, EventArgs e)
    {
        this.Close();
    }

    /// <summary>
    /// KeyPreview lets the form see Alt+N, G, S and P before the focused control and move focus to
    /// rows, group, sheet or grid.
    /// </summary>
    void FormKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Modifiers == Keys.Alt)
        {
            switch (e.KeyCode)
            {
                case Keys.N:
                    numericUpDownRowCount.Focus();
                    break;
                case Keys.G:
                    numericUpDownGroup.Focus();
                    break;
                case Keys.S:
                    ralraNo1.Focus();
                    break;
                case Keys.P:
                    propertyGridCell.Focus();
                    break;
            }
        }
    }

    /// <summary>
    /// Each spinner step shows another entry of the same working copy; nothing is re-copied from
    /// the sheet.
    /// </summary>
    void numericUpDownGroup_ValueChanged(object sender, EventArgs e)
    {
        int value = (int)this.numericUpDownGroup.Value;
        Load(value);
    }

    /// <summary>
    /// Unhooks the handlers attached outside the designer before disposing the components.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            this.ralraNo1.Change -= new ChangeEventHandler(ralraNo1_Change);
            this.ralraNo1_Sheet1.Models.Data.Changed -= new SheetDataModelEventHandler(this.DataModel_Changed);
            this.propertyGridCell.PropertyValueChanged -= new PropertyValueChangedEventHandler(propertyGridCell_PropertyValueChanged);
            this.ralraNo1.LeaveCell -= new LeaveCellEventHandler(ralraNo1_LeaveCell);
        }
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout; the Apply, OK and Cancel buttons, CellClick, both spinners and KeyDown are
    /// wired here, the rest in the public constructor.
    /// </summary>
    private void InitializeComponent()
    {
        this.buttonApply = new System.Windows.Forms.Button();
        this.buttonOkay = new System.Windows.Forms.Button();
        this.buttonCancel = new System.Windows.Forms.Button();
        this.splitContainer1 = new System.Windows.Forms.SplitContainer();
        this.ralraNo1 = new SpreadControl(this);
        this.ralraNo1_Sheet1 = new SheetView();
        this.SpaceLblSpreadDown = new System.Windows.Forms.Label();
        this.labelSheetView = new System.Windows.Forms.Label();
        this.SpaceLblSpreadUp = new System.Windows.Forms.Label();
        this.propertyGridCell = new System.Windows.Forms.PropertyGrid();
        this.SpaceLblPropertyGridUp = new System.Windows.Forms.Label();
        this.labelProCell = new System.Windows.Forms.Label();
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
        ((System.ComponentModel.ISupportInitialize)(this.ralraNo1_Sheet1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRowCount)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGroup)).BeginInit();
        this.panel1.SuspendLayout();
        this.SuspendLayout();
        // 
        // buttonApply
        // 
        this.buttonApply.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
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
        this.buttonOkay.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        this.buttonOkay.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.buttonOkay.Location = new System.Drawing.Point(300, 17);
        this.buttonOkay.Name = "buttonOkay";
        this.buttonOkay.Size = new System.Drawing.Size(75, 25);
        this.buttonOkay.TabIndex = 11;
        this.buttonOkay.Text = "&OK";
        this.buttonOkay.UseVisualStyleBackColor = true;
        this.buttonOkay.Click += new System.EventHandler(this.buttonOkay_Click);
        // 
        // buttonCancel
        // 
        this.buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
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
        this.splitContainer1.Panel1.Controls.Add(this.ralraNo1);
        this.splitContainer1.Panel1.Controls.Add(this.SpaceLblSpreadDown);
        this.splitContainer1.Panel1.Controls.Add(this.labelSheetView);
        this.splitContainer1.Panel1.Controls.Add(this.SpaceLblSpreadUp);
        this.splitContainer1.Panel2.Controls.Add(this.propertyGridCell);
        this.splitContainer1.Panel2.Controls.Add(this.SpaceLblPropertyGridUp);
        this.splitContainer1.Panel2.Controls.Add(this.labelProCell);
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
        this.ralraNo1.SpreadScaleMode = ScaleMode.ZoomDpiSupport;
        this.ralraNo1.Location = new System.Drawing.Point(0, 23);
        this.ralraNo1.Name = "ralraNo1";
        this.ralraNo1.Sheets.AddRange(new SheetView[] { this.ralraNo1_Sheet1 });
        this.ralraNo1.Size = new System.Drawing.Size(292, 388);
        this.ralraNo1.TabIndex = 6;
        this.ralraNo1.CellClick += new CellClickEventHandler(this.ralraNo1_CellClick);
        // 
        // ralraNo1_Sheet1
        // 
        this.ralraNo1_Sheet1.Reset();
        this.ralraNo1_Sheet1.SheetName = "Sheet1";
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
        // labelProCell
        // 
        this.labelProCell.AutoSize = true;
        this.labelProCell.Dock = System.Windows.Forms.DockStyle.Top;
        this.labelProCell.Location = new System.Drawing.Point(0, 91);
        this.labelProCell.Name = "labelProCell";
        this.labelProCell.Size = new System.Drawing.Size(73, 13);
        this.labelProCell.TabIndex = 27;
        this.labelProCell.Text = "Cell properties";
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
        this.numericUpDownRowCount.ValueChanged += new System.EventHandler(this.num_RowCount_ValueChanged);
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
        this.labelRowCount.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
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
        // DefaultGroupFooterEditor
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
        this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormKeyDown);
        this.splitContainer1.Panel1.ResumeLayout(false);
        this.splitContainer1.Panel1.PerformLayout();
        this.splitContainer1.Panel2.ResumeLayout(false);
        this.splitContainer1.Panel2.PerformLayout();
        this.splitContainer1.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.ralraNo1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.ralraNo1_Sheet1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRowCount)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGroup)).EndInit();
        this.panel1.ResumeLayout(false);
        this.ResumeLayout(false);
    }
}
