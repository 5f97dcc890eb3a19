/*
 * A generic dialog for editing a working copy of a collection of cloneable items. Setting Items
 * clones each non-null item twice, into items and originalItems, fills the list box with one row
 * per item, then attaches the items to Spread. The combo box offers the names from the provider's
 * type map; Add creates an item for the chosen name, and Up, Down and Delete reorder or remove
 * rows, changing items and list rows together so that row i always shows items[i]. Selecting rows
 * shows them in the property grid. OK detaches the items and passes both collections to
 * ApplyChanges, while Cancel only detaches.
 */
using ResourceStrings;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

internal abstract class CollectionEditorBaseForm<T> : Form, ICollectionHost<T> where T : ICloneable
{
    internal RalraNo Spread;
    private IImageProvider<T> provider;
    /// <summary>
    /// Shown above the property grid instead of an item name when more than one row is selected.
    /// </summary>
    private static string itemLabelText = _ai.GetString("DropDownItemCollectionEditorPanel:ItemLabel");
    /// <summary>
    /// Starts at 1 and is changed only by ScaleControl; the constructor reads it after
    /// InitializeComponent to size icons and rows.
    /// </summary>
    private float dpiFactor = 1;
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        // Keeps the horizontal factor before the base class rescales the controls.
        this.dpiFactor = factor.Width;
        base.ScaleControl(factor, specified);
    }
    /// <summary>
    /// The working copies that the property grid edits; list row i belongs to items[i].
    /// </summary>
    private Collection<T> items = new Collection<T>();
    /// <summary>
    /// Separate clones of the input, untouched by editing, handed to ApplyChanges as the before
    /// state.
    /// </summary>
    private Collection<T> originalItems = new Collection<T>();

    public CollectionEditorBaseForm(RalraNo spread, IImageProvider<T> manager, IServiceProvider provider)
    {
        this.Spread = spread;
        this.InitializeComponent();
        this.provider = manager;
        this.deleteButton.Image = (Image)DPIUtils.GetBitmap(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.ValidationIcons.Delete.ico", dpiFactor);
        this.moveDownButton.Image = (Image)DPIUtils.GetBitmap(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.ValidationIcons.MoveDown.ico", dpiFactor);
        this.moveUpButton.Image = (Image)DPIUtils.GetBitmap(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.ValidationIcons.MoveUp.ico", dpiFactor);
        // Only non-default scaling resizes the image and row metrics: at 1.5 the image becomes
        // 24×24 and each row 26 pixels high.
        if (dpiFactor != 1)
        {
            this.itemsListBox._e = new Size((int)(16 * dpiFactor), (int)(16 * dpiFactor));
            this.itemsListBox.ItemHeight = (int)(16 * dpiFactor) + 2;
            this.itemsComboBox._e = new Size((int)(16 * dpiFactor), (int)(16 * dpiFactor));
            this.itemsComboBox.ItemHeight = (int)(16 * dpiFactor) + 2;
        }

        this.selectItemLabel.Text = _ai.GetString("DropDownItemCollectionEditorPanel:SelectItemLabel");
        this.memberLabel.Text = _ai.GetString("DropDownItemCollectionEditorPanel:MemberLabel");
        this.addButton.Text = _ai.GetString("Editor:AddButton");
        // The localized format string takes the item type's short name as its one argument.
        this.Text = string.Format(_ai.GetString("CollectionEditorForm:Text", CultureInfo.CurrentUICulture), typeof(T).Name);

        bool flag = this.IsMultiSelect();
        // IsMultiSelect returns false in this class, which overrides the MultiExtended mode set by
        // InitializeComponent.
        this.itemsListBox.SelectionMode = flag ? SelectionMode.MultiExtended : SelectionMode.One;

        var availableItems = this.GetImages();
        // GetImages returns null when there is no provider, and then no images are registered.
        if (availableItems != null)
        {
            foreach (var item in availableItems)
            {
                this.itemsListBox._d.Add(item.Key, item.Value);
                this.itemsComboBox._d.Add(item.Key, item.Value);
            }
        }

        List<string> availablTypeNames = GetItemNames();
        if (availablTypeNames != null)
        {
            foreach (string typeName in availablTypeNames)
            {
                this.itemsComboBox.Items.Add(typeName);
            }
            // Preselecting the first name gives the combo box non-empty Text, which
            // AddButton_Click needs before it creates anything.
            if (availablTypeNames.Count > 0)
            {
                this.itemsComboBox.SelectedIndex = 0;
            }
        }

        this.okButton.Text = _ai.GetString("Form:OkButton");
        this.cancelButton.Text = _ai.GetString("Form:CancelButton");

        // A virtual hook whose result replaces the CenterScreen set in InitializeComponent.
        this.StartPosition = this.GetStartPosition();
    }

    public IImageProvider<T> Provider
    {
        get { return this.provider; }
    }

    public Collection<T> Items
    {
        get
        {
            return this.items;
        }
        set
        {
            // CopyItems appends clones; the list box is rebuilt from items only afterwards so its
            // rows match, and attaching comes last.
            this.CopyItems(value);
            this.RefreshListBox();
            this.AttachItems();
        }
    }
    public Collection<T> OriginalItems
    {
        get { return this.originalItems; }
    }

    public System.ComponentModel.ISite EditorSite
    {
        get { return this.propertyGrid1.Site; }
        set { this.propertyGrid1.Site = value; }
    }

    private void ItemsListBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Add, Delete, Up and Down change items and the list rows one after the other, so the
        // counts differ in between; skipping then avoids reading items with an index that does not
        // match.
        if (this.items.Count == this.itemsListBox.Items.Count)
        {
            int index = this.itemsListBox.SelectedIndex;
            if (index != -1)
            {
                if (this.itemsListBox.SelectedIndices.Count > 1)
                {
                    object[] os = new object[this.itemsListBox.SelectedIndices.Count];
                    int i = 0;
                    foreach (int d in this.itemsListBox.SelectedIndices)
                    {
                        os[i++] = this.items[d];
                    }
                    this.propertyGrid1.SelectedObjects = os;
                    this.itemNameLabel.Text = itemLabelText;
                }
                else
                {
                    this.propertyGrid1.SelectedObject = this.items[index];
                    // The leading '&' makes the label's first character a keyboard mnemonic.
                    this.itemNameLabel.Text = '&' + this.itemsListBox.Items[index]?.ToString();
                }
            }
        }
        this.UpdateButtonStates();
        // Runs after the button update so an empty selection also clears the grid and the label.
        if (this.itemsListBox.SelectedIndex == -1)
        {
            this.propertyGrid1.SelectedObject = null;
            this.itemNameLabel.Text = string.Empty;
        }
    }

    internal void UpdateButtonStates()
    {
        int index = this.itemsListBox.SelectedIndex;

        // Moving needs at least two rows and a single selection; the first row can only move down
        // and the last only up, so with three rows and index 2 only Up is enabled.
        if (this.itemsListBox.Items.Count == 0 || this.itemsListBox.Items.Count == 1 || this.itemsListBox.SelectedIndices.Count > 1)
        {
            this.moveDownButton.Enabled = false;
            this.moveUpButton.Enabled = false;
        }
        else if (index == 0)
        {
            this.moveUpButton.Enabled = false;
            this.moveDownButton.Enabled = true;
        }
        else if (index == (this.itemsListBox.Items.Count - 1))
        {
            this.moveDownButton.Enabled = false;
            this.moveUpButton.Enabled = true;
        }
        else
        {
            this.moveDownButton.Enabled = true;
            this.moveUpButton.Enabled = true;
        }

        // With rows present but none selected, the Delete button keeps its previous state.
        if (index != -1)
        {
            this.deleteButton.Enabled = true;
        }
        else if ((this.itemsListBox.Items.Count == 0))
        {
            this.deleteButton.Enabled = false;
        }
    }

    private void cancelButton_Click(object sender, EventArgs e)
    {
        // Cancel drops the working copies without calling ApplyChanges.
        this.DetachItems();
        this.Close();
    }

    private void okButton_Click(object sender, EventArgs e)
    {
        // Items are detached before ApplyChanges sees them.
        this.DetachItems();
        this.ApplyChanges(this.originalItems, this.items);
        this.Close();
    }

    /// <summary>
    /// Does nothing here; a subclass gets the untouched clones and the edited list and decides what
    /// to write back.
    /// </summary>
    internal virtual void ApplyChanges(Collection<T> original, Collection<T> collection)
    {
    }
    internal void AttachItems()
    {
        if (this.items != null)
        {
            int count;
            if ((count = this.items.Count) > 0)
            {
                SpreadBoundItem first;
                // Only items[0] is type-tested; if it is a SpreadBoundItem every later item is
                // cast directly, so the collection must hold all SpreadBoundItem or none, or the
                // cast throws. The (object) step is needed because T is only constrained to
                // ICloneable.
                if ((first = (object)this.items[0] as SpreadBoundItem) == null)
                {
                    return;
                }
                first._a = this.Spread;
                for (int i = 1; i < count; i++)
                {
                    ((SpreadBoundItem)(object)this.items[i])._a = this.Spread;
                }
            }
        }
    }

    /// <summary>
    /// Mirrors AttachItems, clearing `_a` on every item, with the same rule that only the first
    /// item is type-tested.
    /// </summary>
    internal void DetachItems()
    {
        if (this.items != null)
        {
            int count;
            if ((count = this.items.Count) > 0)
            {
                SpreadBoundItem first;
                if ((first = (object)this.items[0] as SpreadBoundItem) == null)
                {
                    return;
                }
                first._a = null;
                for (int i = 1; i < count; i++)
                {
                    ((SpreadBoundItem)(object)this.items[i])._a = null;
                }
            }
        }
    }

    private void DeleteButton_Click(object sender, EventArgs e)
    {
        int index = this.itemsListBox.SelectedIndex;

        if (index != -1)
        {
            this.itemsListBox.SuspendLayout();
            // Removing index 0 of SelectedIndices each time shrinks that collection until it is
            // empty; the same index is removed from items to keep rows aligned.
            while (this.itemsListBox.SelectedIndices.Count != 0)
            {
                int i = this.itemsListBox.SelectedIndices[0];
                this.itemsListBox.Items.RemoveAt(i);
                this.items.RemoveAt(i);
            }
            this.itemsListBox.ResumeLayout(true);
            // The row now at the old index, or the new last row, gets the selection: deleting
            // index 4 of five rows leaves four, so index 3 is selected; if the old index is past
            // the end, nothing is selected.
            if (index < this.itemsListBox.Items.Count)
            {
                this.itemsListBox.SelectedIndex = index;
            }
            else if (index == this.itemsListBox.Items.Count)
            {
                this.itemsListBox.SelectedIndex = index - 1;
            }
        }
        this.propertyGrid1.Focus();
    }

    private void AddButton_Click(object sender, EventArgs e)
    {
        if (!string.IsNullOrEmpty(this.itemsComboBox.Text))
        {
            try
            {
                T item = default(T);
                // CreateItem may throw LicenseException, which shows a message box and adds
                // nothing.
                item = this.CreateItem(this.itemsComboBox.Text);
                if ((object)item is SpreadBoundItem)
                {
                    ((SpreadBoundItem)(object)item)._a = this.Spread;
                }
                // items gets the new item before the list row, which is why
                // ItemsListBox_SelectedIndexChanged checks the counts.
                this.items.Add(item);
                this.itemsListBox.Items.Add(this.itemsComboBox.Text);
                // Clearing first means that, under multi-select, only the new last row ends up
                // selected.
                this.itemsListBox.SelectedItems.Clear();
                this.itemsListBox.SelectedIndex = this.itemsListBox.Items.Count - 1;
                // Shrinking the grid by one pixel and restoring it puts it through a resize after
                // the new selection.
                int h = this.propertyGrid1.Height;
                this.propertyGrid1.Height = h - 1;
                this.propertyGrid1.Height = h;
            }
            catch (LicenseException exception)
            {
                MessageBox.Show(exception.Message, _ai.GetString("License_InvalidLicence"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        this.UpdateButtonStates();
        this.itemsListBox.Focus();
    }

    private void UpButton_Click(object sender, EventArgs e)
    {
        int index = this.itemsListBox.SelectedIndex;
        if (index > 0)
        {
            object item = this.itemsListBox.Items[index];
            if (item == null)
            {
                item = "";
            }
            // Rows A,B,C with index 2: inserting C at 1 gives A,C,B,C, and removing at 3 leaves
            // A,C,B.
            this.itemsListBox.Items.Insert(index - 1, item);
            this.itemsListBox.Items.RemoveAt(index + 1);

            // The moved slot gets a Clone of the item, and the old instance is removed, so the
            // object at the new position is a new instance.
            T copy = (T)this.items[index].Clone();
            this.items.Insert(index - 1, copy);
            this.items.RemoveAt(index + 1);

            this.itemsListBox.SelectedIndex = index - 1;
        }
        this.UpdateButtonStates();
        this.propertyGrid1.Focus();
    }

    private void DownButton_Click(object sender, EventArgs e)
    {
        int index = this.itemsListBox.SelectedIndex;
        // The last row cannot move down; index -1 means no row is selected.
        if (index != -1 && index < (this.itemsListBox.Items.Count - 1))
        {
            object item = this.itemsListBox.Items[index];
            if (item == null)
            {
                item = "";
            }
            // Rows A,B,C with index 0: inserting A at 2 gives A,B,A,C, and removing at 0 leaves
            // B,A,C.
            this.itemsListBox.Items.Insert(index + 2, item);
            this.itemsListBox.Items.RemoveAt(index);

            T copy = (T)this.items[index].Clone();
            this.items.Insert(index + 2, copy);
            this.items.RemoveAt(index);

            this.itemsListBox.SelectedIndex = index + 1;
        }
        this.UpdateButtonStates();
        this.propertyGrid1.Focus();
    }

    private void RefreshListBox()
    {
        this.itemsListBox.Items.Clear();
        foreach (T item in this.items)
        {
            // A null name from GetItemName becomes an empty row so row counts still match items.
            this.itemsListBox.Items.Add(this.GetItemName(item) ?? "");
        }
        if (this.itemsListBox.Items.Count > 0)
        {
            this.itemsListBox.SelectedIndex = 0;
        }
        this.UpdateButtonStates();
    }

    protected virtual T CreateItem(string value)
    {
        if (this.provider != null)
        {
            // With a provider, the combo-box name is looked up; otherwise Activator needs a public
            // parameterless constructor on T and throws without one.
            return this.provider.Lookup(value);
        }
        return System.Activator.CreateInstance<T>();
    }

    protected virtual string GetItemName(T value)
    {
        if (this.provider != null)
        {
            foreach (KeyValuePair<string, System.Type> kvpair in this.provider.GetTypeMap())
            {
                // Types are compared by assembly-qualified name; the first matching key wins, and
                // null means no provider or no match.
                if (kvpair.Value.AssemblyQualifiedName == value.GetType().AssemblyQualifiedName)
                {
                    return kvpair.Key;
                }
            }
        }
        return null;
    }

    protected virtual void CopyItems(Collection<T> collection)
    {
        foreach (T item in collection)
        {
            // Null entries are skipped; each kept item is cloned separately for originalItems and
            // items, so edits to one collection never reach the other.
            if ((object)item != null)
            {
                this.originalItems.Add((T)item.Clone());
                this.items.Add((T)item.Clone());
            }
        }
    }

    protected virtual bool IsMultiSelect()
    {
        return false;
    }

    protected virtual Dictionary<string, System.Drawing.Image> GetImages()
    {
        if (this.provider != null)
        {
            Dictionary<string, System.Drawing.Image> images = new Dictionary<string, System.Drawing.Image>();
            foreach (KeyValuePair<string, System.Type> kvpair in this.provider.GetTypeMap())
            {
                string text = kvpair.Key;
                // Each type-map name gets the provider's image for that name's type.
                images.Add(text, this.provider.GetImage(kvpair.Value));
            }
            return images;
        }
        return null;
    }

    protected virtual List<string> GetItemNames()
    {
        if (this.provider != null)
        {
            // The type map's key order becomes the combo-box order, and the first key is
            // preselected by the constructor.
            var names = new List<string>(this.provider.GetTypeMap().Keys);
            return names;
        }
        return null;
    }

    protected virtual FormStartPosition GetStartPosition()
    {
        return FormStartPosition.CenterScreen;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TableLayoutPanel buttonLayout;
    private System.Windows.Forms.TableLayoutPanel upDownDeleteLayout;
    private System.Windows.Forms.TableLayoutPanel rangeLayout;
    private System.Windows.Forms.Button okButton;
    private System.Windows.Forms.Button cancelButton;
    private ItemsListBox itemsListBox;
    private System.Windows.Forms.Button deleteButton;
    private System.Windows.Forms.Button moveDownButton;
    private System.Windows.Forms.Button moveUpButton;
    private System.Windows.Forms.PropertyGrid propertyGrid1;
    private System.Windows.Forms.Label itemNameLabel;
    private System.Windows.Forms.Label memberLabel;
    private System.Windows.Forms.Button addButton;
    private ItemsComboBox itemsComboBox;
    private System.Windows.Forms.Label selectItemLabel;
    private System.Windows.Forms.TableLayoutPanel mainLayout;

    /// <summary>
    /// Builds a five-row table: labels in row 0; the combo box and Add in row 1; the members label
    /// in row 2; the list box with the Up/Down/Delete column in row 3, the only row that stretches;
    /// and OK/Cancel across all three columns in row 4. The property grid sits in column 2 spanning
    /// rows 1 to 3.
    /// </summary>
    private void InitializeComponent()
    {

        this.buttonLayout = new System.Windows.Forms.TableLayoutPanel();
        this.upDownDeleteLayout = new System.Windows.Forms.TableLayoutPanel();
        this.rangeLayout = new System.Windows.Forms.TableLayoutPanel();
        this.okButton = new System.Windows.Forms.Button();
        this.cancelButton = new System.Windows.Forms.Button();
        this.itemsListBox = new ItemsListBox();
        this.deleteButton = new System.Windows.Forms.Button();
        this.moveDownButton = new System.Windows.Forms.Button();
        this.moveUpButton = new System.Windows.Forms.Button();
        this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
        this.itemNameLabel = new System.Windows.Forms.Label();
        this.memberLabel = new System.Windows.Forms.Label();
        this.addButton = new System.Windows.Forms.Button();
        this.itemsComboBox = new ItemsComboBox();
        this.selectItemLabel = new System.Windows.Forms.Label();
        this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
        this.mainLayout.SuspendLayout();
        this.buttonLayout.SuspendLayout();
        this.rangeLayout.SuspendLayout();
        this.upDownDeleteLayout.SuspendLayout();
        this.SuspendLayout();
        // 
        // buttonLayout
        // 
        this.buttonLayout.ColumnCount = 3;
        this.buttonLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.buttonLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.buttonLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.buttonLayout.Name = "tblMainlayout";
        this.buttonLayout.Controls.Add(this.okButton, 0, 0);
        this.buttonLayout.Controls.Add(this.cancelButton, 1, 0);
        this.buttonLayout.RowCount = 1;
        this.buttonLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.buttonLayout.AutoSize = true;
        this.buttonLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.buttonLayout.Dock = System.Windows.Forms.DockStyle.Fill;
        this.buttonLayout.TabStop = false;
        this.buttonLayout.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
        // 
        // okButton
        // 
        this.okButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
        this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.okButton.Name = "okButton";
        this.okButton.TabIndex = 10;
        this.okButton.Text = "OK";
        this.okButton.UseVisualStyleBackColor = true;
        this.okButton.Click += new System.EventHandler(this.okButton_Click);
        // 
        // cancelButton
        // 
        this.cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
        this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cancelButton.Name = "cancelButton";
        this.cancelButton.TabIndex = 11;
        this.cancelButton.Text = "Cancel";
        this.cancelButton.UseVisualStyleBackColor = true;
        this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
        // 
        // rangeLayout
        // 
        this.rangeLayout.ColumnCount = 2;
        this.rangeLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.rangeLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.rangeLayout.Name = "tblRange";
        this.rangeLayout.Controls.Add(this.itemsComboBox, 0, 0);
        this.rangeLayout.Controls.Add(this.addButton, 1, 0);
        this.rangeLayout.RowCount = 1;
        this.rangeLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.rangeLayout.AutoSize = true;
        this.rangeLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.rangeLayout.Dock = System.Windows.Forms.DockStyle.Fill;
        this.rangeLayout.TabStop = false;
        // 
        // itemsListBox
        //
        this.itemsListBox.Dock = System.Windows.Forms.DockStyle.Fill;
        this.itemsListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
        this.itemsListBox.FormattingEnabled = true;
        this.itemsListBox._e = new System.Drawing.Size(16, 16);
        this.itemsListBox.IntegralHeight = false;
        this.itemsListBox.ItemHeight = 18;
        this.itemsListBox.Name = "itemsListBox";
        this.itemsListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
        this.itemsListBox.TabIndex = 4;
        this.itemsListBox.SelectedIndexChanged += new System.EventHandler(this.ItemsListBox_SelectedIndexChanged);
        // 
        // upDownDeleteLayout
        // 
        this.upDownDeleteLayout.ColumnCount = 3;
        this.upDownDeleteLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.upDownDeleteLayout.Name = "tblUpDownDelete";
        this.upDownDeleteLayout.Controls.Add(this.moveUpButton, 0, 0);
        this.upDownDeleteLayout.Controls.Add(this.moveDownButton, 0, 1);
        this.upDownDeleteLayout.Controls.Add(this.deleteButton, 0, 2);
        this.upDownDeleteLayout.RowCount = 3;
        this.upDownDeleteLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.upDownDeleteLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.upDownDeleteLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.upDownDeleteLayout.AutoSize = true;
        this.upDownDeleteLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.upDownDeleteLayout.Dock = System.Windows.Forms.DockStyle.Fill;
        this.upDownDeleteLayout.TabStop = false;
        this.upDownDeleteLayout.Margin = new Padding(3, 0, 3, 3);
        // 
        // deleteButton
        // 
        this.deleteButton.Name = "deleteButton";
        this.deleteButton.Size = new System.Drawing.Size(25, 20);
        this.deleteButton.TabIndex = 7;
        this.deleteButton.UseVisualStyleBackColor = true;
        this.deleteButton.Click += new System.EventHandler(this.DeleteButton_Click);
        // 
        // moveDownButton
        // 
        this.moveDownButton.Name = "moveDownButton";
        this.moveDownButton.Size = new System.Drawing.Size(25, 20);
        this.moveDownButton.TabIndex = 6;
        this.moveDownButton.UseVisualStyleBackColor = true;
        this.moveDownButton.Click += new System.EventHandler(this.DownButton_Click);
        // 
        // moveUpButton
        // 
        this.moveUpButton.Name = "moveUpButton";
        this.moveUpButton.Size = new System.Drawing.Size(25, 20);
        this.moveUpButton.TabIndex = 5;
        this.moveUpButton.UseVisualStyleBackColor = true;
        this.moveUpButton.Click += new System.EventHandler(this.UpButton_Click);
        // 
        // itemPropertyGrid
        // 
        this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.propertyGrid1.Name = "itemPropertyGrid";
        this.propertyGrid1.TabIndex = 9;
        // 
        // itemNameLabel
        // 
        this.itemNameLabel.Name = "itemNameLabel";
        this.itemNameLabel.AutoSize = true;
        this.itemNameLabel.Dock = System.Windows.Forms.DockStyle.Left;
        this.itemNameLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
        this.itemNameLabel.TabIndex = 8;
        // 
        // memberLabel
        // 
        this.memberLabel.AutoSize = true;
        this.memberLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
        this.memberLabel.Dock = System.Windows.Forms.DockStyle.Left;
        this.memberLabel.Name = "memberLabel";
        this.memberLabel.TabIndex = 3;
        this.memberLabel.Text = "&Members:";
        // 
        // addButton
        // 
        this.addButton.Name = "addButton";
        this.addButton.TabIndex = 2;
        this.addButton.Text = "&Add";
        this.addButton.UseVisualStyleBackColor = true;
        this.addButton.Click += new System.EventHandler(this.AddButton_Click);
        // 
        // itemsComboBox
        // 
        this.itemsComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
        this.itemsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.itemsComboBox.FormattingEnabled = true;
        this.itemsComboBox._e = new System.Drawing.Size(16, 16);
        this.itemsComboBox.ItemHeight = 16;
        this.itemsComboBox.MaxDropDownItems = 100;
        this.itemsComboBox.Name = "itemsComboBox";
        this.itemsComboBox.Width = 205;
        this.itemsComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
        this.itemsComboBox.TabIndex = 1;
        //  
        // selectItemLabel
        //  
        this.selectItemLabel.Name = "selectItemLabel";
        this.selectItemLabel.TabIndex = 0;
        this.selectItemLabel.Text = "&Select item and add to list below:";
        this.selectItemLabel.AutoSize = true;
        this.selectItemLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
        this.selectItemLabel.Dock = System.Windows.Forms.DockStyle.Left;
        //  
        // mainLayout
        //  
        this.mainLayout.ColumnCount = 3;
        this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.mainLayout.Name = "tblMainlayout";
        this.mainLayout.Controls.Add(this.selectItemLabel, 0, 0);
        this.mainLayout.Controls.Add(this.itemNameLabel, 2, 0);
        this.mainLayout.Controls.Add(this.rangeLayout, 0, 1);
        this.mainLayout.Controls.Add(this.memberLabel, 0, 2);
        this.mainLayout.Controls.Add(this.itemsListBox, 0, 3);
        this.mainLayout.Controls.Add(this.upDownDeleteLayout, 1, 3);
        this.mainLayout.Controls.Add(this.buttonLayout, 0, 4);
        this.mainLayout.Controls.Add(this.propertyGrid1, 2, 1);
        this.mainLayout.SetColumnSpan(this.buttonLayout, 3);
        this.mainLayout.SetRowSpan(this.propertyGrid1, 3);
        this.mainLayout.RowCount = 5;
        this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.mainLayout.AutoSize = true;
        this.mainLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.mainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
        this.mainLayout.TabStop = false;
        // 
        // CollectionBaseEditorFormImpl
        //
        this.AcceptButton = this.okButton;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.CancelButton = this.cancelButton;
        this.Controls.Add(this.mainLayout);
        this.ClientSize = new System.Drawing.Size(592, 371);
        this.MinimumSize = new System.Drawing.Size(600, 372);
        this.Name = "CollectionBaseEditorFormImpl";
        this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Padding = new System.Windows.Forms.Padding(6, 6, 6, 6);
        this.buttonLayout.ResumeLayout(false);
        this.rangeLayout.ResumeLayout(false);
        this.upDownDeleteLayout.ResumeLayout(false);
        this.mainLayout.ResumeLayout(false);
        this.ResumeLayout(false);
    }
}
