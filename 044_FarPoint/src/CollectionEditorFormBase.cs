/*
 * Provides a modal Windows Forms dialog for editing a collection of cloneable items, plus a
 * UITypeEditor that opens it from a property grid. The form clones the incoming collection twice.
 * One set is the working copy shown in a list box and a property grid, and the other is kept as
 * the originals. Add, delete and move keep list box entry i and working item i in step.
 * SpreadBoundItem items are pointed at the form's Spread while the dialog is open, and released on
 * OK or Cancel. EditValue shows the form inside a designer transaction and, on OK, refills the
 * caller's collection with clones of the edited items.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Design;
using FarPoint.Win.Spread;
using FarPoint.Win.DPISupporting;
using System.Globalization;

/// <summary>
/// Abstract base for the editor dialog; subclasses fill in SyncItems and may override the virtual
/// hooks, which the constructor calls, so an override runs before the subclass's own constructor
/// body has set any of its fields.
/// </summary>
internal abstract class CollectionEditorFormBase<a> : Form, ICollectionEditorForm<a> where a : ICloneable
{
    #region members
    /// <summary>
    /// Assigned to every SpreadBoundItem in the working collection while the dialog is open, and
    /// cleared again on OK or Cancel.
    /// </summary>
    internal RalraNo Spread;
    /// <summary>
    /// Catalog of addable item types; when null, CreateItem falls back to Activator and
    /// GetItemName, GetImageMap and GetItemNames yield null.
    /// </summary>
    private IItemCatalog<a> _itemType;
    IContainer _components;
    Button _okButton;
    Button _cancelButton;
    ItemListBox _itemsListBox;
    Button _deleteButton;
    Button _moveDownButton;
    Button _moveUpButton;
    PropertyGrid _propertyGrid;
    Label _itemNameLabel;
    Label _memberLabel;
    Button _addButton;
    ItemComboBox _itemsComboBox;
    Label _selectItemLabel;
    /// <summary>
    /// Shared by all instances; shown above the grid when more than one item is selected.
    /// </summary>
    private static string _itemLabelText = SpreadResources.Resources.GetString("DropDownItemCollectionEditorPanel:ItemLabel");
    TableLayoutPanel _tblMain;
    TableLayoutPanel _tblOKCancel;
    TableLayoutPanel _tblRange;
    TableLayoutPanel _tblUpDownDelete;
    /// <summary>
    /// Read by the constructor after InitializeComponent to size the button and list images; it
    /// stays 1.0 unless ScaleControl has run by then.
    /// </summary>
    private float _scale = 1.0f;
    /// <summary>
    /// Stores the DPI scale factor used to size the images.
    /// </summary>
    /// <param name="factor"></param>
    /// <param name="specified"></param>
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        // Only the horizontal factor is kept, and it scales both image dimensions.
        _scale = factor.Width;
        base.ScaleControl(factor, specified);
    }
    #endregion

    #region private method
    /// <summary>
    /// Working clones edited by the dialog; entry i must match list box entry i, because handlers
    /// index both with the same selection index.
    /// </summary>
    private Collection<a> _items = new Collection<a>();
    /// <summary>
    /// Clones taken when Items is assigned and left unedited; OnOkClick hands them to SyncItems
    /// together with the working copy.
    /// </summary>
    private Collection<a> _originalItems = new Collection<a>();
    #endregion

    #region subClass implementation - not override
    /// <summary>
    /// InitializeComponent must run first, since every control used below is created there.
    /// </summary>
    public CollectionEditorFormBase(RalraNo spread, IItemCatalog<a> itemType, IServiceProvider serviceProvider)
    {
        Spread = spread;
        InitializeComponent();
        _itemType = itemType;

        // Button icons are loaded from the spread assembly's resources at the current scale.
        _deleteButton.Image = (Image)DPIUtils.GetBitmap(typeof(RalraNo).Assembly
             , "FarPoint.Win.Spread.SpreadResources.ValidationIcons.Delete.ico",_scale);

        _moveDownButton.Image = (Image)DPIUtils.GetBitmap(typeof(RalraNo).Assembly
            , "FarPoint.Win.Spread.SpreadResources.ValidationIcons.MoveDown.ico",_scale);

        _moveUpButton.Image = (Image)DPIUtils.GetBitmap(typeof(RalraNo).Assembly
            , "FarPoint.Win.Spread.SpreadResources.ValidationIcons.MoveUp.ico",_scale);

        if (_scale != 1.0f)
        {
            // For example, a scale of 1.5 gives 24x24 images and a row height of 26 (24 plus 2
            // pixels of spacing).
            _itemsListBox.ImageSize = new System.Drawing.Size((int)(16 * _scale), (int)(16 * _scale));
            _itemsListBox.ItemHeight = (int)(16 * _scale) + 2;
            _itemsComboBox.ImageSize = new System.Drawing.Size((int)(16 * _scale), (int)(16 * _scale));
            _itemsComboBox.ItemHeight = (int)(16 * _scale) + 2;
        }

        _selectItemLabel.Text = SpreadResources.Resources.GetString("DropDownItemCollectionEditorPanel:SelectItemLabel");
        _memberLabel.Text = SpreadResources.Resources.GetString("DropDownItemCollectionEditorPanel:MemberLabel");
        _addButton.Text = SpreadResources.Resources.GetString("Editor:AddButton");

        // The title embeds the item type's name, such as the short class name of a.
        Text = String.Format(SpreadResources.Resources.GetString("CollectionEditorForm:Text", CultureInfo.CurrentUICulture), typeof(a).Name);

        bool sm = AllowsMultiSelect();
        // Replaces the MultiExtended mode set in InitializeComponent; with the default
        // AllowsMultiSelect, only one item can be selected.
        _itemsListBox.SelectionMode = ((sm) ? SelectionMode.MultiExtended : SelectionMode.One);

        // Images are keyed by the catalog names, the same strings that the combo box and list box
        // show.
        Dictionary<string, Image> images = GetImageMap();
        if (images != null)
        {
            foreach (KeyValuePair<string, Image> image in images)
            {
                _itemsListBox.Images.Add(image.Key, image.Value);
                _itemsComboBox.Images.Add(image.Key, image.Value);
            }
        }

        List<string> sources = GetItemNames();
        if (sources != null)
        {
            foreach (string name in sources)
            {
                _itemsComboBox.Items.Add(name);
            }
            // Preselecting the first name lets Add work at once; with no names the combo text
            // stays empty, and OnAddClick then does nothing.
            if (sources.Count > 0)
            {
                _itemsComboBox.SelectedIndex = 0;
            }
        }

        _okButton.Text = SpreadResources.Resources.GetString("Form:OkButton");
        _cancelButton.Text = SpreadResources.Resources.GetString("Form:CancelButton");

        // Runs after InitializeComponent so an overridden start position replaces its
        // CenterScreen.
        StartPosition = GetStartPosition();
    }
    /// <summary>
    /// data type editor.
    /// </summary>
    public IItemCatalog<a> TypeCatalog
    {
        get { return _itemType; }
    }
    /// <summary>
    /// deep copy and set.
    /// </summary>
    public Collection<a> Items
    {
        get { return _items; }
        // Clones the given items into both collections, rebuilds the list, then binds the new
        // clones to Spread; binding must follow copying or the clones stay unbound.
        set
        {
            CopyItems(value);
            RefreshItemList();
            BindItemsToSpread();
        }
    }
    /// <summary>
    /// copies of the original items.
    /// </summary>
    public Collection<a> OriginalItems
    {
        get { return _originalItems; } 
    }
    /// <summary>
    /// property grid site.
    /// </summary>
    public ISite GridSite
    {
        // Lets the grid's property editors reach services through the supplied site.
        get { return _propertyGrid.Site; }
        set { _propertyGrid.Site = value; }
    }
    #endregion

    #region internal method
    /// <summary>
    /// show selected items in the property grid.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnItemsSelectedIndexChanged(object sender, EventArgs e)
    {
        // Counts differ briefly while OnDeleteClick removes list entries before their items, so
        // the grid is updated only when both line up.
        if (_items.Count == _itemsListBox.Items.Count)
        {
            int sel = _itemsListBox.SelectedIndex;
            if (sel != -1)
            {
                // With several rows selected, the grid edits all of them at once and the label
                // shows the generic text.
                if (_itemsListBox.SelectedIndices.Count > 1)
                {
                    object[] selectedObjects = new object[_itemsListBox.SelectedIndices.Count];
                    int i = 0;
                    foreach (int s in _itemsListBox.SelectedIndices)
                        selectedObjects[i++] = _items[s];
                    _propertyGrid.SelectedObjects = selectedObjects;
                    _itemNameLabel.Text = _itemLabelText;
                }
                else
                {
                    _propertyGrid.SelectedObject = _items[sel];
                    // The leading ampersand makes the label's first character a keyboard mnemonic.
                    _itemNameLabel.Text = "&" + _itemsListBox.Items[sel]?.ToString();
                }
            }
        }
        UpdateButtonStates();
        // Runs after the button update so that an empty selection also clears the grid and label.
        if (_itemsListBox.SelectedIndex == -1)
        {
            _propertyGrid.SelectedObject = null;
            _itemNameLabel.Text = string.Empty;
        }
    }
    /// <summary>
    /// disbled or enabled button.
    /// </summary>
    internal void UpdateButtonStates()
    {
        // Move buttons are off for zero or one item or a multi-selection; otherwise up is off on
        // the first row and down on the last. Example: three items with row 2 selected leaves down
        // disabled and up enabled.
        int sel = _itemsListBox.SelectedIndex;
        if (_itemsListBox.Items.Count == 0 || _itemsListBox.Items.Count == 1 || _itemsListBox.SelectedIndices.Count > 1)
        {
            _moveDownButton.Enabled = false;
            _moveUpButton.Enabled = false;
        }
        else if (sel == 0)
        {
            _moveUpButton.Enabled = false;
            _moveDownButton.Enabled = true;
        }
        else if (sel == _itemsListBox.Items.Count - 1)
        {
            _moveDownButton.Enabled = false;
            _moveUpButton.Enabled = true;
        }
        else
        {
            _moveDownButton.Enabled = true;
            _moveUpButton.Enabled = true;
        }
        // Delete is enabled by any selection and disabled only when the list is empty; with items
        // but no selection it keeps its previous state.
        if (sel != -1)
            _deleteButton.Enabled = true;
        else if (_itemsListBox.Items.Count == 0)
        {
            _deleteButton.Enabled = false;
        }
    }
    /// <summary>
    /// cancel button.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnCancelClick(object sender, EventArgs e)
    {
        // Releases the working items from Spread; the dialog result comes from the button's
        // DialogResult.
        DetachItemsFromSpread();
        Close();
    }
    /// <summary>
    /// ok button.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnOkClick(object sender, System.EventArgs e)
    {
        // Items are released from Spread before SyncItems compares originals with the edited copy.
        DetachItemsFromSpread();
        SyncItems(_originalItems, _items);
        Close();
    }
    /// <summary>
    /// Hook for subclasses to reconcile the originals with the edited items; the base does nothing.
    /// </summary>
    internal virtual void SyncItems(Collection<a> objs, Collection<a> retvalue)
    {
    }
    /// <summary>
    /// The first item decides for all of them: when it is a SpreadBoundItem, the rest are cast
    /// directly, so every item must then be one.
    /// </summary>
    internal void BindItemsToSpread()
    {
        if (_items != null)
        {
            int count;
            if ((count = _items.Count) > 0)
            {
                SpreadBoundItem ss = (object)_items[0] as SpreadBoundItem;
                if (ss != null)
                {
                    ss.Spread = Spread;
                    for (int i = 1; i < count; i++)
                    {
                        ((SpreadBoundItem)(object)_items[i]).Spread = Spread;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Mirrors BindItemsToSpread, setting Spread to null with the same first-item rule.
    /// </summary>
    internal void DetachItemsFromSpread()
    {
        if (_items != null)
        {
            int count;
            if ((count = _items.Count) > 0)
            {
                SpreadBoundItem ss = (object)_items[0] as SpreadBoundItem;
                if (ss != null)
                {
                    ss.Spread = null;

                    for (int i = 1; i < count; i++)
                    {
                        ((SpreadBoundItem)(object)_items[i]).Spread = null;
                    }
                }
            }
        }
    }
    /// <summary>
    /// delete button.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnDeleteClick(object sender, EventArgs e)
    {
        // Always removes the lowest selected index, because each removal shifts the later ones
        // down. Example: with rows 1 and 3 of 5 selected, row 1 goes, old row 3 becomes row 2,
        // then row 2 goes.
        int sel = _itemsListBox.SelectedIndex;
        if (sel != -1)
        {
            _itemsListBox.SuspendLayout();
            while (_itemsListBox.SelectedIndices.Count != 0)
            {
                int index = _itemsListBox.SelectedIndices[0];
                _itemsListBox.Items.RemoveAt(index);
                _items.RemoveAt(index);
            }
            _itemsListBox.ResumeLayout(true);

            // Reselects the same position, or the row before it when the removed rows reached the
            // end of the list.
            if (sel < _itemsListBox.Items.Count)
            {
                _itemsListBox.SelectedIndex = sel;

            }
            else if (sel == _itemsListBox.Items.Count)
            {
                _itemsListBox.SelectedIndex = sel - 1;
            }

        }
        _propertyGrid.Focus();
    }
    /// <summary>
    /// add.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnAddClick(object sender, EventArgs e)
    {
        // The combo is a drop-down list, so its text is one of the catalog names.
        if (!string.IsNullOrEmpty(_itemsComboBox.Text))
        {
            try
            {
                a obj;
                obj = default(a);
                obj = CreateItem(_itemsComboBox.Text);
                // New items must be bound here, because BindItemsToSpread runs only when Items is
                // assigned.
                if (obj is SpreadBoundItem)
                {
                    ((SpreadBoundItem)(object)obj).Spread = Spread;
                }
                // The item is added before its list entry, so the counts already match when the
                // selection change below fires.
                _items.Add(obj);
                _itemsListBox.Items.Add(_itemsComboBox.Text);
                // Clears any multi-selection so only the new row ends up selected.
                _itemsListBox.SelectedItems.Clear();
                _itemsListBox.SelectedIndex = _itemsListBox.Items.Count - 1;
                // Resizing the grid by one pixel and back makes it redo its layout for the new
                // selection.
                int height = _propertyGrid.Height;
                _propertyGrid.Height = height - 1;
                _propertyGrid.Height = height;
            }
            catch (LicenseException ex)
            {
                // On a license failure nothing is added, and the message is shown instead.
                MessageBox.Show(ex.Message, SpreadResources.Resources.GetString("License_InvalidLicence"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        UpdateButtonStates();
        _itemsListBox.Focus();
    }
    /// <summary>
    /// move up button.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnMoveUpClick(object sender, EventArgs e)
    {
        // Inserts a copy above, then removes the original, which has shifted to index + 1.
        // Example: index 2 is inserted at 1, and the old entry now at 3 is removed.
        int index = _itemsListBox.SelectedIndex;
        if (index > 0)
        {
            object item = _itemsListBox.Items[index];
            // ListBox items cannot be null, so an empty string stands in.
            if (item == null)
            {
                item = "";
            }
            _itemsListBox.Items.Insert(index - 1, item);
            _itemsListBox.Items.RemoveAt(index + 1);

            // The working collection receives a clone, so the moved entry becomes a new instance.
            a ss = (a)_items[index].Clone();
            _items.Insert(index - 1, ss);
            _items.RemoveAt(index + 1);

            _itemsListBox.SelectedIndex = index - 1;

        }
        UpdateButtonStates();

        _propertyGrid.Focus();
    }
    /// <summary>
    /// move down button.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnMoveDownClick(object sender, EventArgs e)
    {
        // Inserts a copy below the next row, then removes the original. Example: index 1 of 4 is
        // inserted at 3, and removing row 1 leaves it at 2.
        int index = _itemsListBox.SelectedIndex;
        if (index != -1 && index < _itemsListBox.Items.Count - 1)
        {
            object item = _itemsListBox.Items[index];
            if (item == null)
            {
                item = "";
            }
            _itemsListBox.Items.Insert(index + 2, item);
            _itemsListBox.Items.RemoveAt(index);

            a ss = (a)_items[index].Clone();
            _items.Insert(index + 2, ss);
            _items.RemoveAt(index);

            _itemsListBox.SelectedIndex = index + 1;
        }

        UpdateButtonStates();
        _propertyGrid.Focus();
    }
    /// <summary>
    /// fill the list from the items.
    /// </summary>
    private void RefreshItemList()
    {
        // Rebuilds the list from the working items; a type with no catalog name shows as an empty
        // row.
        _itemsListBox.Items.Clear();
        foreach (a obj in _items)
        {
            _itemsListBox.Items.Add(GetItemName(obj) ?? "");
        }
        if (_itemsListBox.Items.Count > 0)
        {
            _itemsListBox.SelectedIndex = 0;
        }
        UpdateButtonStates();
    }
    #endregion
    #region virtual method
    /// <summary>
    /// create a new item by name.
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    protected virtual a CreateItem(string name)
    {
        // With a catalog, the name chooses the type; without one, a needs a public parameterless
        // constructor.
        if (_itemType != null)
        {
            return _itemType.CreateItem(name);
        }
        else
        {
            return System.Activator.CreateInstance<a>();
        }
    }
    /// <summary>
    /// search for a name that matches the type
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    protected virtual string GetItemName(a type)
    {
        // Matches on the exact assembly-qualified name, so a subclass of a catalog type finds no
        // name; the first match wins.
        if (_itemType != null)
        {
            foreach (KeyValuePair<string, System.Type> pair in _itemType.GetItemTypes())
            {
                if (pair.Value.AssemblyQualifiedName == type.GetType().AssemblyQualifiedName)
                {
                    return pair.Key;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Null items are skipped, so the copies can be shorter than the input; each item is cloned
    /// twice, giving separate instances for originals and working copy.
    /// </summary>
    protected virtual void CopyItems(Collection<a> items)
    {
        foreach (a item in items)
        {
            if (item != null)
            {
                _originalItems.Add((a)item.Clone());
                _items.Add((a)item.Clone());
            }
        }
    }
    /// <summary>
    /// Subclasses return true to allow several rows to be selected and edited together.
    /// </summary>
    protected virtual bool AllowsMultiSelect()
    {
        return false;
    }
    /// <summary>
    /// need override if you use Image.
    /// </summary>
    /// <returns></returns>
    protected virtual Dictionary<string, Image> GetImageMap()
    {
        // Builds one image per catalog entry, asking the catalog for the image of each entry's
        // type.
        if (_itemType != null)
        {
            Dictionary<string, Image> inames = new Dictionary<string, Image>();
            foreach (KeyValuePair<string, System.Type> pair in _itemType.GetItemTypes())
            {
                string key = pair.Key;
                inames.Add(key, _itemType.GetImage(pair.Value));
            }
            return inames;
        }
        return null;
    }
    /// <summary>
    /// Names are returned in the catalog's key order, which becomes the combo order.
    /// </summary>
    protected virtual List<string> GetItemNames()
    {
        if (_itemType != null)
        {
            List<string> lst = new List<string>(_itemType.GetItemTypes().Keys);
            return lst;
        }
        return null;
    }
    protected virtual FormStartPosition GetStartPosition()
    {
        return FormStartPosition.CenterScreen;
    }
    protected override void Dispose(bool disposing)
    {
        if (disposing && _components != null)
            _components.Dispose();
        base.Dispose(disposing);
    }
    #endregion
    /// <summary>
    /// Lays out a 3-column, 5-row table: the label row, then combo and Add, then the member label,
    /// then the list with move/delete buttons, with the grid spanning rows 1 to 3 in the right
    /// column, and OK/Cancel across the bottom.
    /// </summary>
    private void InitializeComponent()
    {
        this._tblMain = new System.Windows.Forms.TableLayoutPanel();
        this._tblOKCancel = new System.Windows.Forms.TableLayoutPanel();
        this._tblRange = new System.Windows.Forms.TableLayoutPanel();
        this._tblUpDownDelete = new System.Windows.Forms.TableLayoutPanel();
        this._okButton = new System.Windows.Forms.Button();
        this._cancelButton = new System.Windows.Forms.Button();
        this._itemsListBox = new ItemListBox();
        this._deleteButton = new System.Windows.Forms.Button();
        this._moveDownButton = new System.Windows.Forms.Button();
        this._moveUpButton = new System.Windows.Forms.Button();
        this._propertyGrid = new System.Windows.Forms.PropertyGrid();
        this._itemNameLabel = new System.Windows.Forms.Label();
        this._memberLabel = new System.Windows.Forms.Label();
        this._addButton = new System.Windows.Forms.Button();
        this._itemsComboBox = new ItemComboBox();
        this._selectItemLabel = new System.Windows.Forms.Label();
        this._tblMain.SuspendLayout();
        this._tblOKCancel.SuspendLayout();
        this._tblRange.SuspendLayout();
        this._tblUpDownDelete.SuspendLayout();
        this.SuspendLayout();
        // 
        // _tblOKCancel
        // 
        this._tblOKCancel.ColumnCount = 3;
        this._tblOKCancel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this._tblOKCancel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this._tblOKCancel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this._tblOKCancel.Name = "tblMainlayout";
        this._tblOKCancel.Controls.Add(this._okButton, 0, 0);
        this._tblOKCancel.Controls.Add(this._cancelButton, 1, 0);
        this._tblOKCancel.RowCount = 1;
        this._tblOKCancel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
        this._tblOKCancel.AutoSize = true;
        this._tblOKCancel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this._tblOKCancel.Dock = System.Windows.Forms.DockStyle.Fill;
        this._tblOKCancel.TabStop = false;
        this._tblOKCancel.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
        // 
        // _okButton
        // 
        this._okButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
        this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
        this._okButton.Name = "okButton";
        this._okButton.TabIndex = 10;
        this._okButton.Text = "OK";
        this._okButton.UseVisualStyleBackColor = true;
        this._okButton.Click += new System.EventHandler(this.OnOkClick);
        // 
        // _cancelButton
        // 
        this._cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
        this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this._cancelButton.Name = "cancelButton";
        this._cancelButton.TabIndex = 11;
        this._cancelButton.Text = "Cancel";
        this._cancelButton.UseVisualStyleBackColor = true;
        this._cancelButton.Click += new System.EventHandler(this.OnCancelClick);
        // 
        // _tblRange
        // 
        this._tblRange.ColumnCount = 2;
        this._tblRange.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this._tblRange.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this._tblRange.Name = "tblRange";
        this._tblRange.Controls.Add(this._itemsComboBox, 0, 0);
        this._tblRange.Controls.Add(this._addButton, 1, 0);
        this._tblRange.RowCount = 1;
        this._tblRange.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
        this._tblRange.AutoSize = true;
        this._tblRange.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this._tblRange.Dock = System.Windows.Forms.DockStyle.Fill;
        this._tblRange.TabStop = false;
        // 
        // _itemsListBox
        // 
        this._itemsListBox.Dock = System.Windows.Forms.DockStyle.Fill;
        this._itemsListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
        this._itemsListBox.FormattingEnabled = true;
        this._itemsListBox.ImageSize = new System.Drawing.Size(16, 16);
        this._itemsListBox.IntegralHeight = false;
        this._itemsListBox.ItemHeight = 18;
        this._itemsListBox.Name = "itemsListBox";
        this._itemsListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
        this._itemsListBox.TabIndex = 4;
        this._itemsListBox.SelectedIndexChanged += new System.EventHandler(this.OnItemsSelectedIndexChanged);
        // 
        // _tblUpDownDelete
        // 
        this._tblUpDownDelete.ColumnCount = 3;
        this._tblUpDownDelete.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this._tblUpDownDelete.Name = "tblUpDownDelete";
        this._tblUpDownDelete.Controls.Add(this._moveUpButton, 0, 0);
        this._tblUpDownDelete.Controls.Add(this._moveDownButton, 0, 1);
        this._tblUpDownDelete.Controls.Add(this._deleteButton, 0, 2);
        this._tblUpDownDelete.RowCount = 3;
        this._tblUpDownDelete.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
        this._tblUpDownDelete.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
        this._tblUpDownDelete.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
        this._tblUpDownDelete.AutoSize = true;
        this._tblUpDownDelete.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this._tblUpDownDelete.Dock = System.Windows.Forms.DockStyle.Fill;
        this._tblUpDownDelete.TabStop = false;
        this._tblUpDownDelete.Margin = new System.Windows.Forms.Padding(3, 0, 3,3 );
        // 
        // _deleteButton
        // 
        this._deleteButton.Name = "deleteButton";
        this._deleteButton.Size = new System.Drawing.Size(25, 20);
        this._deleteButton.TabIndex = 7;
        this._deleteButton.UseVisualStyleBackColor = true;
        this._deleteButton.Click += new System.EventHandler(this.OnDeleteClick);
        // 
        // _moveDownButton
        // 
        this._moveDownButton.Name = "moveDownButton";
        this._moveDownButton.Size = new System.Drawing.Size(25, 20);
        this._moveDownButton.TabIndex = 6;
        this._moveDownButton.UseVisualStyleBackColor = true;
        this._moveDownButton.Click += new System.EventHandler(this.OnMoveDownClick);
        // 
        // _moveUpButton
        // 
        this._moveUpButton.Name = "moveUpButton";
        this._moveUpButton.Size = new System.Drawing.Size(25, 20);
        this._moveUpButton.TabIndex = 5;
        this._moveUpButton.UseVisualStyleBackColor = true;
        this._moveUpButton.Click += new System.EventHandler(this.OnMoveUpClick);
        // 
        // _propertyGrid
        // 
        this._propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
        this._propertyGrid.Name = "itemPropertyGrid";
        this._propertyGrid.TabIndex = 9;
        // 
        // _itemNameLabel
        // 
        this._itemNameLabel.Name = "itemNameLabel";
        this._itemNameLabel.AutoSize = true;
        this._itemNameLabel.Dock = System.Windows.Forms.DockStyle.Left;
        this._itemNameLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
        this._itemNameLabel.TabIndex = 8;
        // 
        // _memberLabel
        // 
        this._memberLabel.AutoSize = true;
        this._memberLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
        this._memberLabel.Dock = System.Windows.Forms.DockStyle.Left;
        this._memberLabel.Name = "memberLabel";
        this._memberLabel.TabIndex = 3;
        this._memberLabel.Text = "&Members:";
        // 
        // _addButton
        // 
        this._addButton.Name = "addButton";
        this._addButton.TabIndex = 2;
        this._addButton.Text = "&Add";
        this._addButton.UseVisualStyleBackColor = true;
        this._addButton.Click += new System.EventHandler(this.OnAddClick);
        // 
        // _itemsComboBox
        // 
        this._itemsComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
        this._itemsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this._itemsComboBox.FormattingEnabled = true;
        this._itemsComboBox.ImageSize = new System.Drawing.Size(16, 16);
        this._itemsComboBox.ItemHeight = 16;
        this._itemsComboBox.MaxDropDownItems = 100;
        this._itemsComboBox.Name = "itemsComboBox";
        this._itemsComboBox.Width = 205;
        this._itemsComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
        this._itemsComboBox.TabIndex = 1;
        // 
        // _selectItemLabel
        // 
        this._selectItemLabel.Name = "selectItemLabel";
        this._selectItemLabel.TabIndex = 0;
        this._selectItemLabel.Text = "&Select item and add to list below:";
        this._selectItemLabel.AutoSize = true;
        this._selectItemLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
        this._selectItemLabel.Dock = System.Windows.Forms.DockStyle.Left;
        // 
        // _tblMain
        // 
        this._tblMain.ColumnCount = 3;
        this._tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this._tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this._tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this._tblMain.Name = "tblMainlayout";
        this._tblMain.Controls.Add(this._selectItemLabel, 0, 0);
        this._tblMain.Controls.Add(this._itemNameLabel, 2, 0);
        this._tblMain.Controls.Add(this._tblRange, 0, 1);
        this._tblMain.Controls.Add(this._memberLabel, 0, 2);
        this._tblMain.Controls.Add(this._itemsListBox, 0, 3);
        this._tblMain.Controls.Add(this._tblUpDownDelete, 1, 3);
        this._tblMain.Controls.Add(this._tblOKCancel, 0, 4);
        this._tblMain.Controls.Add(this._propertyGrid, 2, 1);
        this._tblMain.SetColumnSpan(this._tblOKCancel, 3);
        this._tblMain.SetRowSpan(this._propertyGrid, 3);
        this._tblMain.RowCount = 5;
        this._tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
        this._tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
        this._tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
        this._tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this._tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
        this._tblMain.AutoSize = true;
        this._tblMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this._tblMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this._tblMain.TabStop = false;
        // 
        // CollectionEditorFormBase
        // 
        this.AcceptButton = this._okButton;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.CancelButton = this._cancelButton;
        this.Controls.Add(this._tblMain);
        this.ClientSize = new System.Drawing.Size(592, 371);
        this.MinimumSize = new System.Drawing.Size(600, 372);
        this.Name = "CollectionBaseEditorFormImpl";
        this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Padding = new System.Windows.Forms.Padding(6);
        this._tblOKCancel.ResumeLayout(false);
        this._tblRange.ResumeLayout(false);
        this._tblUpDownDelete.ResumeLayout(false);
        this._tblMain.ResumeLayout(false);
        this.ResumeLayout(false);
    }
}
/// <summary>
/// Modal UITypeEditor that edits a Collection&lt;a&gt; through a form supplied by subclasses.
/// </summary>
internal abstract class CollectionBaseEditor<a> : UITypeEditor where a : ICloneable
{
    protected abstract ICollectionEditorForm<a> CreateEditorForm(ITypeDescriptorContext context, IServiceProvider provider, object value);

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
        return UITypeEditorEditStyle.Modal;
    }
    /// <summary>
    /// Wraps the dialog in a designer transaction when a host is available; a missing editor
    /// service skips the dialog and returns the collection unchanged.
    /// </summary>
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
        IDesignerHost host = context.GetService(typeof(IDesignerHost)) as IDesignerHost;
        DesignerTransaction transaction = null;
        // Cleared only when the dialog is not confirmed, so the transaction also commits if an
        // exception escapes the dialog.
        bool needCommit = true;
        using (ICollectionEditorForm<a> form = CreateEditorForm(context, provider, value))
        {
            Collection<a> items = value as Collection<a>;
            form.Items = items;

            IWindowsFormsEditorService wfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            try
            {
                if (wfes != null)
                {
                    try
                    {
                        if (host != null)
                            transaction = host.CreateTransaction(String.Format(SpreadResources.Resources.GetString("CollectionBaseEditor:ModifiedDesc", System.Globalization.CultureInfo.CurrentUICulture), typeof(a).Name));
                    }
                    catch (CheckoutException coEx)
                    {
                        // A canceled checkout returns the original value untouched; any other
                        // checkout failure is rethrown.
                        if (coEx == CheckoutException.Canceled)
                        {
                            return value;
                        }
                        throw;
                    }
                    // On OK, the caller's collection instance is refilled in place with fresh
                    // clones, surrounded by change notifications.
                    if (wfes.ShowDialog(form as Form) == DialogResult.OK)
                    {
                        NotifyChanging(context);
                        items.Clear();
                        foreach (a obj in form.Items)
                        {
                            items.Add((a)obj.Clone());
                        }
                        NotifyChanged(context);
                        return items;
                    }
                    else
                        needCommit = false;
                }
            }
            finally
            {
                // The finally block ends any transaction that was opened, committing or cancelling
                // it on every exit path.
                if (transaction != null)
                {
                    if (needCommit)
                        transaction.Commit();
                    else
                        transaction.Cancel();
                }
            }
            // Reached on cancel or without an editor service; the collection is returned
            // unchanged.
            return items;
        }
    }

    protected virtual void NotifyChanging(ITypeDescriptorContext context)
    {
        context.OnComponentChanging();
    }
    protected virtual void NotifyChanged(ITypeDescriptorContext context)
    {
        context.OnComponentChanged();
    }
}
