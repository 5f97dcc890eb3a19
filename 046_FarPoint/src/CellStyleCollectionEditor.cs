/*
 * Provides a control for editing an ordered list of cell appearance styles, pairing a list box of
 * kind names with the `_styles` collection at matching indexes. The Add button makes a new style
 * of the kind picked in the combo box, and the move and delete buttons change both collections at
 * the same index so they stay in step. Changing the list-box selection loads the chosen style or
 * styles into the property grid and the preview panel. Grid edits are pushed back to the preview,
 * and `SetBtnEnabled` recomputes button and panel state after each change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using FarPoint.Win.Spread;
using System.Resources;

internal class CellStyleCollectionEditor : UserControl, ICollectionHost<AppearanceStyleInfo>
{
    #region Member variables
    /// <summary>
    /// Supplied by the host; the property grid's site and the `ActiveCell` lookup both draw
    /// services from it.
    /// </summary>
    private ServiceContainer _serviceContainer;
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Runs parallel to `itemsListBox.Items`: entry i in the list box is the kind name of
    /// `_styles[i]`.
    /// </summary>
    private Collection<AppearanceStyleInfo> _styles = new Collection<AppearanceStyleInfo>();
    private CellStylePreviewPanel _previewPanel;
    private PropertyGrid cellStylePropertyGrid;
    private Label propertyLabel;
    private Button deleteBtn;
    private Button moveDownBtn;
    private Button moveUpBtn;
    private ListBox itemsListBox;
    private Button addBtn;
    private ComboBox itemsComboBox1;
    private Label cellStyleLabel;
    private Panel panel1;
    #endregion
    #region constructor
    public CellStyleCollectionEditor(ServiceContainer serviceContainer)
    {
        InitializeComponent();
        // Preselects the first combo entry, so Add works at once and `GetTempAppearanceStyle`
        // takes its first branch.
        this.itemsComboBox1.Text = "CellStyle";
        _serviceContainer = serviceContainer;

        this.cellStyleLabel.Text = SpreadResources.ResourceStrings2.GetString("ConditionalFormattingRuleEditorForm:CellStyleLabel");
        this.addBtn.Text = SpreadResources.ResourceStrings2.GetString("Editor:AddButton");
        // Formatting with the literal "{0}" keeps a placeholder token in the label text in place
        // of a style name.
        this.propertyLabel.Text = string.Format(SpreadResources.ResourceStrings2.GetString("Editor:PropertyLabel"), "{0}");
        
        // The grid is sited with the same service container, so services requested through the
        // grid's site can come from the host.
        DesignSite siteImpl = new DesignSite();
        siteImpl.Services = serviceContainer;
        this.cellStylePropertyGrid.Site = siteImpl;
    }
    #endregion
    #region Property###########################################
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Collection<AppearanceStyleInfo> Items
    {
        get
        {
            return this._styles;
        }
        set
        {
            // The existing styles are cleared and SetStyles appends clones of the caller's styles,
            // so the caller's styles are not edited in place until committed.
            this._styles.Clear();
            // A null value leaves the collection empty, because `SetStyles` skips null.
            this.SetStyles(value);
            // Rebuilds the list-box names from the new styles and selects the first one.
            this.SetItemsListBoxItems();
        }
    }
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ServiceContainer Services
    {
        get { return this._serviceContainer; }
      
    }
    #endregion
    #region Internal property##################################

    private Collection<AppearanceStyleInfo> CurrentStyles
    {
        get
        {
            return this._styles;
        }
    }

    /// <summary>
    /// Returns null when the container has no `Cell` service registered.
    /// </summary>
    private Cell ActiveCell
    {
        get
        {
            Cell serAct = this.Services.GetService(typeof(Cell)) as Cell;
            if (serAct != null)
            {
                return serAct;
            }
            return null;
        }
    }
    #endregion

    #region Event###############################################
    void OnAddClick(object sender, EventArgs e)
    {
        // The combo box is a DropDownList, so its Text is either one of its three entries or
        // empty.
        if (!string.IsNullOrEmpty(this.itemsComboBox1.Text))
        {
            AppearanceStyleInfo style = GetTempAppearanceStyle(this.itemsComboBox1.Text);
            this.cellStylePropertyGrid.SelectedObject = style;
            SetCellStyle(style);
            this.itemsListBox.Items.Add(this.itemsComboBox1.Text);
            // Added after the list-box entry and before the selection change below, so the
            // selection handler finds equal counts and a style at the new index.
            this.CurrentStyles.Add(style);
            // Clears any other selected entries, so only the new item ends up selected.
            this.itemsListBox.SelectedItems.Clear();
            this.itemsListBox.SelectedIndex = this.itemsListBox.Items.Count - 1;

        }
        SetBtnEnabled();
        this.cellStylePropertyGrid.Focus();
    }
    /// <summary>
    /// Moves the selected entry one place up in both collections by inserting a copy above it and
    /// removing the original. For example, with index 2 the copy goes to 1, the original shifts to
    /// 3, and `RemoveAt(3)` removes it. The style at the new place is a clone, not the same object.
    /// </summary>
    void OnMoveUpClick(object sender, EventArgs e)
    {
        int index = this.itemsListBox.SelectedIndex;
        if (index > 0)
        {
            object obj = this.itemsListBox.Items[index];
            // `ListBox.ObjectCollection.Insert` throws on null, so an empty string takes its
            // place.
            if (obj == null)
            {
                obj = "";
            }
            this.itemsListBox.Items.Insert(index - 1, obj);
            this.itemsListBox.Items.RemoveAt(index + 1);
            AppearanceStyleInfo newOne = CurrentStyles[index].Clone();
            this.CurrentStyles.Insert(index - 1, newOne);
            this.CurrentStyles.RemoveAt(index + 1);
            this.itemsListBox.SelectedIndex = index - 1;
        }
        SetBtnEnabled();
        this.cellStylePropertyGrid.Focus();
    }
    /// <summary>
    /// Moves the selected entry one place down. For example, with index 1 the copy is inserted at
    /// 3, just past the entry below it. Removing index 1 then leaves the copy at 2, which is index
    /// + 1.
    /// </summary>
    void OnMoveDownClick(object sender, EventArgs e)
    {
        int index = this.itemsListBox.SelectedIndex;
        if (index < this.itemsListBox.Items.Count - 1)
        {
            object obj = this.itemsListBox.Items[index];
            if (obj == null)
            {
                obj = "";
            }
            this.itemsListBox.Items.Insert(index + 2, obj);
            this.itemsListBox.Items.RemoveAt(index);
            AppearanceStyleInfo newOne = CurrentStyles[index].Clone();
            this.CurrentStyles.Insert(index + 2, newOne);
            this.CurrentStyles.RemoveAt(index);
            this.itemsListBox.SelectedIndex = index + 1;
        }
        SetBtnEnabled();
        this.cellStylePropertyGrid.Focus();
    }
    /// <summary>
    /// Deletes every selected entry, always removing the first selected index, because each removal
    /// shifts the indexes after it. Both collections lose the same index, so they stay parallel.
    /// </summary>
    void OnDeleteClick(object sender, EventArgs e)
    {

        int activeItem = this.itemsListBox.SelectedIndex;
        this.itemsListBox.SuspendLayout();
        while (this.itemsListBox.SelectedIndices.Count != 0
            && this.itemsListBox.Items.Count > 0)
        {
            int selectingItem = this.itemsListBox.SelectedIndices[0];
            this.itemsListBox.Items.RemoveAt(selectingItem);
            this.CurrentStyles.RemoveAt(selectingItem);
            
        }
        this.itemsListBox.ResumeLayout(true);
        // Reselects the same position if an entry still occupies it; otherwise it selects the new
        // last entry. For example, with three items, deleting index 2 leaves a count of 2, so
        // index 1 is selected.
        if (activeItem < this.itemsListBox.Items.Count)
        {
            this.itemsListBox.SelectedIndex = activeItem;
        }
        else if (activeItem == this.itemsListBox.Items.Count)
        {
            this.itemsListBox.SelectedIndex = activeItem - 1;
        }
        this.cellStylePropertyGrid.Focus();
    }
    void OnItemsListBoxSelectedIndexChanged(object sender, EventArgs e)
    {
        // Skips syncing while the list box and the styles differ in count, which keeps
        // `CurrentStyles[index]` from pointing at a missing or wrong style.
        if (this.itemsListBox.Items.Count == this.CurrentStyles.Count)
        {
            int index = this.itemsListBox.SelectedIndex;
            if (index != -1)
            {
                AppearanceStyleInfo style = this.CurrentStyles[index];
                SetCellStyle(style);
                // With several entries selected, the grid edits all of their styles together and
                // the label names them "Multiple".
                if (this.itemsListBox.SelectedIndices.Count > 1)
                {
                    object[] arr = new object[this.itemsListBox.SelectedIndices.Count];
                    int i = 0;
                    foreach (int ind in this.itemsListBox.SelectedIndices)
                    {
                        arr[i++] = this.CurrentStyles[ind];
                    }
                    this.cellStylePropertyGrid.SelectedObjects = arr;
                    this.propertyLabel.Text = string.Format(SpreadResources.ResourceStrings2.GetString("Editor:PropertyLabel"), "Multiple");
                }
                else
                {
                    this.cellStylePropertyGrid.SelectedObject = this.CurrentStyles[index];
                    this.propertyLabel.Text = string.Format(SpreadResources.ResourceStrings2.GetString("Editor:PropertyLabel"), this.itemsListBox.Items[index] as string);
                }
            }
        }
        SetBtnEnabled();
        // With no selection, the grid shows nothing.
        if (this.itemsListBox.SelectedIndex == -1)
        {
            this.cellStylePropertyGrid.SelectedObject = null;
        }
    }
    /// <summary>
    /// After any grid edit, the selected style is pushed to the preview again and the preview is
    /// redrawn.
    /// </summary>
    void OngridValueChanged(object s, PropertyValueChangedEventArgs e)
    {
        int index = this.itemsListBox.SelectedIndex;
        if (index != -1)
        {
            AppearanceStyleInfo style = this.CurrentStyles[index];
            SetCellStyle(style);
        }
        _previewPanel.RefreshPreview();
    }
    #endregion

    /// <summary>
    /// Maps a combo entry to a new style instance. Any text other than "CellStyle" or
    /// "NamedCellStyle", such as "ConditionalCellStyle", yields a `ConditionalStyleInfo`. A named
    /// style starts with the name "Default".
    /// </summary>
    private static AppearanceStyleInfo GetTempAppearanceStyle(string item)
    {
        if (item == "CellStyle")
        {
            return new AppearanceStyleInfo();

        }
        else if (item == "NamedCellStyle")
        {
            return new NamedAppearanceStyleInfo("Default");
        }
        return new ConditionalStyleInfo();
    }

    /// <summary>
    /// Reverse of `GetTempAppearanceStyle`: it returns the list-box text for a style, and any type
    /// that is neither named nor conditional shows as "CellStyle".
    /// </summary>
    private static string GetAppearanceItemId(AppearanceStyleInfo style)
    {
        if (style is NamedAppearanceStyleInfo)
        {
            return "NamedCellStyle";
        }
        else if (style is ConditionalStyleInfo)
        {
            return "ConditionalCellStyle";
        }
        else
        {
            return "CellStyle";
        }
    }
    /// <summary>
    /// Recomputes button, grid and preview state from the current selection. For example, with
    /// three items and index 2, Down is disabled and Up is enabled.
    /// </summary>
    private void SetBtnEnabled()
    {
        int index = this.itemsListBox.SelectedIndex;
        // Moving is off when there is nothing to swap with, or when more than one entry is
        // selected.
        if (this.itemsListBox.Items.Count == 0
           || this.itemsListBox.Items.Count == 1
           || this.itemsListBox.SelectedIndices.Count > 1)
        {
            this.moveDownBtn.Enabled = false;
            this.moveUpBtn.Enabled = false;
        }
        else if (index == 0)
        {
            this.moveUpBtn.Enabled = false;
            this.moveDownBtn.Enabled = true;
        }
        else if (index == this.itemsListBox.Items.Count - 1)
        {
            this.moveDownBtn.Enabled = false;
            this.moveUpBtn.Enabled = true;
        }
        else
        {
            this.moveDownBtn.Enabled = true;
            this.moveUpBtn.Enabled = true;
        }
        // When items exist but none is selected, Delete keeps its previous state.
        if (index != -1 && this.itemsListBox.Items.Count != 0)
        {
            this.deleteBtn.Enabled = true;
        }
        else if (this.itemsListBox.Items.Count == 0)
        {
            this.deleteBtn.Enabled = false;
        }
        // With an empty list, the grid is disabled, the label is cleared and the preview falls
        // back to the default style.
        if (this.itemsListBox.Items.Count == 0)
        {
           
            this.cellStylePropertyGrid.Enabled = false;
            this.propertyLabel.Text = string.Empty;
            this._previewPanel.DefaultStyle = AppearanceStyleInfo.DefaultStyle;
            this._previewPanel.Enabled = false;
            return;
        }
        else
        {
            this.cellStylePropertyGrid.Enabled = true;
            if (index != -1)
            {
                // Conditional styles get no preview; the panel shows the default style and is
                // disabled.
                if (this.CurrentStyles[index] is ConditionalStyleInfo)
                {
                    this._previewPanel.DefaultStyle = AppearanceStyleInfo.DefaultStyle;
                    this._previewPanel.Enabled = false;
                    return;
                }
                else
                {
                    this._previewPanel.Enabled = true;
                }
            }
        }
    }
    private void SetItemsListBoxItems()
    {
        // Rebuilds the list box from the styles so that the indexes match the styles again.
        this.itemsListBox.Items.Clear();
        foreach (AppearanceStyleInfo style in this.CurrentStyles)
        {
            this.itemsListBox.Items.Add(GetAppearanceItemId(style));
        }
        if (this.itemsListBox.Items.Count > 0)
        {
            this.itemsListBox.SelectedIndex = 0;
        }
        SetBtnEnabled();
    }
    /// <summary>
    /// Appends a clone of each incoming style; a null collection adds nothing.
    /// </summary>
    private void SetStyles(Collection<AppearanceStyleInfo> style)
    {
        if (style != null)
        {
            foreach (AppearanceStyleInfo item in style)
            {
                AppearanceStyleInfo styleInfo = item.Clone();
                this._styles.Add(styleInfo);
            }
        }
    }
    /// <summary>
    /// Named styles are previewed with the default style rather than with themselves.
    /// </summary>
    private void SetCellStyle(AppearanceStyleInfo style)
    {
        NamedAppearanceStyleInfo nameStyle = style as NamedAppearanceStyleInfo;
        if (nameStyle != null)
        {
            _previewPanel.DefaultStyle = AppearanceStyleInfo.DefaultStyle;
            return;
        }
        this._previewPanel.DefaultStyle = style;
    }
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    /// <summary>
    /// Creates and lays out the child controls and wires the grid, list-box and button handlers.
    /// The button images are loaded through a resource manager keyed to
    /// `CellStyleCollectionEditorForm`.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CellStyleCollectionEditorForm));
        this.cellStylePropertyGrid = new System.Windows.Forms.PropertyGrid();
        this.propertyLabel = new System.Windows.Forms.Label();
        this.deleteBtn = new System.Windows.Forms.Button();
        this.moveDownBtn = new System.Windows.Forms.Button();
        this.moveUpBtn = new System.Windows.Forms.Button();
        this.itemsListBox = new System.Windows.Forms.ListBox();
        this.addBtn = new System.Windows.Forms.Button();
        this.itemsComboBox1 = new System.Windows.Forms.ComboBox();
        this.cellStyleLabel = new System.Windows.Forms.Label();
        this.panel1 = new System.Windows.Forms.Panel();
        this._previewPanel = new CellStylePreviewPanel();
        this.panel1.SuspendLayout();
        this.SuspendLayout();
        // 
        // cellStylePropertyGrid
        // 
        this.cellStylePropertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right;
        this.cellStylePropertyGrid.Location = new System.Drawing.Point(419, 27);
        this.cellStylePropertyGrid.Margin = new System.Windows.Forms.Padding(4);
        this.cellStylePropertyGrid.Name = "cellStylePropertyGrid";
        this.cellStylePropertyGrid.Size = new System.Drawing.Size(388, 247);
        this.cellStylePropertyGrid.TabIndex = 8;
        this.cellStylePropertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.OngridValueChanged);
        // 
        // propertyLabel
        // 
        this.propertyLabel.AutoSize = true;
        this.propertyLabel.Location = new System.Drawing.Point(420, 0);
        this.propertyLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        this.propertyLabel.Name = "propertyLabel";
        this.propertyLabel.Size = new System.Drawing.Size(95, 17);
        this.propertyLabel.TabIndex = 7;
        this.propertyLabel.Text = "{0} Properties";
        // 
        // deleteBtn
        // 
        this.deleteBtn.Image = ((System.Drawing.Image)(resources.GetObject("deleteBtn.Image")));
        this.deleteBtn.Location = new System.Drawing.Point(361, 133);
        this.deleteBtn.Margin = new System.Windows.Forms.Padding(4);
        this.deleteBtn.Name = "deleteBtn";
        this.deleteBtn.Size = new System.Drawing.Size(33, 27);
        this.deleteBtn.TabIndex = 6;
        this.deleteBtn.UseVisualStyleBackColor = true;
        this.deleteBtn.Click += new System.EventHandler(this.OnDeleteClick);
        // 
        // moveDownBtn
        // 
        this.moveDownBtn.Image = ((System.Drawing.Image)(resources.GetObject("moveDownBtn.Image")));
        this.moveDownBtn.Location = new System.Drawing.Point(361, 97);
        this.moveDownBtn.Margin = new System.Windows.Forms.Padding(4);
        this.moveDownBtn.Name = "moveDownBtn";
        this.moveDownBtn.Size = new System.Drawing.Size(33, 27);
        this.moveDownBtn.TabIndex = 5;
        this.moveDownBtn.UseVisualStyleBackColor = true;
        this.moveDownBtn.Click += new System.EventHandler(this.OnMoveDownClick);
        // 
        // moveUpBtn
        // 
        this.moveUpBtn.Image = ((System.Drawing.Image)(resources.GetObject("moveUpBtn.Image")));
        this.moveUpBtn.Location = new System.Drawing.Point(361, 69);
        this.moveUpBtn.Margin = new System.Windows.Forms.Padding(4);
        this.moveUpBtn.Name = "moveUpBtn";
        this.moveUpBtn.Size = new System.Drawing.Size(33, 27);
        this.moveUpBtn.TabIndex = 4;
        this.moveUpBtn.UseVisualStyleBackColor = true;
        this.moveUpBtn.Click += new System.EventHandler(this.OnMoveUpClick);
        // 
        // itemsListBox
        // 
        this.itemsListBox.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left;
        this.itemsListBox.FormattingEnabled = true;
        this.itemsListBox.IntegralHeight = false;
        this.itemsListBox.ItemHeight = 16;
        this.itemsListBox.Location = new System.Drawing.Point(0, 69);
        this.itemsListBox.Margin = new System.Windows.Forms.Padding(4);
        this.itemsListBox.Name = "itemsListBox";
        this.itemsListBox.Size = new System.Drawing.Size(352, 334);
        this.itemsListBox.TabIndex = 3;
        this.itemsListBox.SelectedIndexChanged += new System.EventHandler(this.OnItemsListBoxSelectedIndexChanged);
        // 
        // addBtn
        // 
        this.addBtn.Location = new System.Drawing.Point(277, 26);
        this.addBtn.Margin = new System.Windows.Forms.Padding(4);
        this.addBtn.Name = "addBtn";
        this.addBtn.Size = new System.Drawing.Size(76, 28);
        this.addBtn.TabIndex = 2;
        this.addBtn.Text = "Add";
        this.addBtn.UseVisualStyleBackColor = true;
        this.addBtn.Click += new System.EventHandler(this.OnAddClick);
        // 
        // itemsComboBox1
        // 
        this.itemsComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.itemsComboBox1.FormattingEnabled = true;
        this.itemsComboBox1.Items.AddRange(new object[] {
        "CellStyle",
        "NamedCellStyle",
        "ConditionalCellStyle"});
        this.itemsComboBox1.Location = new System.Drawing.Point(0, 27);
        this.itemsComboBox1.Margin = new System.Windows.Forms.Padding(4);
        this.itemsComboBox1.Name = "itemsComboBox1";
        this.itemsComboBox1.Size = new System.Drawing.Size(267, 24);
        this.itemsComboBox1.TabIndex = 1;
        // 
        // cellStyleLabel
        // 
        this.cellStyleLabel.AutoSize = true;
        this.cellStyleLabel.Location = new System.Drawing.Point(-3, 0);
        this.cellStyleLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        this.cellStyleLabel.Name = "cellStyleLabel";
        this.cellStyleLabel.Size = new System.Drawing.Size(97, 17);
        this.cellStyleLabel.TabIndex = 0;
        this.cellStyleLabel.Text = "CellStyle type:";
        // 
        // panel1
        // 
        this.panel1.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right;
        this.panel1.Controls.Add(this._previewPanel);
        this.panel1.Location = new System.Drawing.Point(419, 300);
        this.panel1.Margin = new System.Windows.Forms.Padding(4);
        this.panel1.Name = "panel1";
        this.panel1.Size = new System.Drawing.Size(388, 100);
        this.panel1.TabIndex = 10;
        // 
        // previewCellStylePanel
        // 
        this._previewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this._previewPanel.Location = new System.Drawing.Point(0, 0);
        this._previewPanel.Margin = new System.Windows.Forms.Padding(5);
        this._previewPanel.Name = "previewCellStylePanel";
        this._previewPanel.Size = new System.Drawing.Size(388, 122);
        this._previewPanel.TabIndex = 9;
        this._previewPanel.TabStop = false;
        // 
        // CellStyleCollectionEditorUserControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.panel1);
        this.Controls.Add(this.cellStylePropertyGrid);
        this.Controls.Add(this.propertyLabel);
        this.Controls.Add(this.deleteBtn);
        this.Controls.Add(this.moveDownBtn);
        this.Controls.Add(this.moveUpBtn);
        this.Controls.Add(this.itemsListBox);
        this.Controls.Add(this.addBtn);
        this.Controls.Add(this.itemsComboBox1);
        this.Controls.Add(this.cellStyleLabel);
        this.Margin = new System.Windows.Forms.Padding(4);
        this.MinimumSize = new System.Drawing.Size(807, 404);
        this.Name = "CellStyleCollectionEditorUserControl";
        this.Size = new System.Drawing.Size(807, 404);
        this.panel1.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();

    }
}
