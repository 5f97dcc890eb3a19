/*
 * A generic dialog for editing a collection of cloneable items. Assigning Items runs LoadItems to
 * make two clone sets, a working list and an original list, then fills the list box with display
 * names and gives the spreadsheet to items that implement ISpreadHost. The user adds types chosen
 * in the combo box, reorders or deletes entries, and edits the selection in the property grid;
 * list box rows and the working collection are kept index-aligned throughout. OK detaches the
 * spreadsheet and hands both lists to CopyItems, while Cancel only detaches and closes. Subclasses
 * change creation, naming, images, multi-select and start position through the virtual methods.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;

internal abstract class CollectionEditorBaseForm<T> : Form, IItemCollectionHolder<T> where T : ICloneable
{
	/// <summary>
	///   Holds the items being edited.
	/// </summary>
	private Collection<T> items = new Collection<T>();
	/// <summary>
	///   A reference to the FarPoint spreadsheet.
	/// </summary>
	internal RalraNo spread;
	/// <summary>
	///   Defines the list of items to add to list.
	/// </summary>
	private ITypeImageProvider<T> itemProvider;
	/// <summary>
	///   Holds the original items.
	/// </summary>
	private Collection<T> originalItems = new Collection<T>();
	/// <summary>
	/// Set from the horizontal factor in ScaleControl; the constructor sizes icons and images with
	/// whatever value it holds when it reaches them.
	/// </summary>
	private float scaleFactor = 1f;

	/// <summary>
	/// Static, so it is read once for each closed generic type, not once per form.
	/// </summary>
	private static string multipleItemsLabel = SpreadResources.ResourceManager.GetString("DropDownItemCollectionEditorPanel:ItemLabel");

	private IContainer components;
	private Button okButton;
	private Button cancelButton;
	private ImageListBox itemsListBox;
	private Button deleteButton;
	private Button moveDownButton;
	private Button moveUpButton;
	private PropertyGrid propertyGrid;
	private Label propertyDescLabel;
	private Label memberLabel;
	private Button addButton;
	private ImageComboBox itemsComboBox;
	private Label selectItemLabel;
	private TableLayoutPanel mainLayout;
	private TableLayoutPanel buttonLayout;
	private TableLayoutPanel rangeLayout;
	private TableLayoutPanel upDownDeleteLayout;


	/// <summary>
	///         Initializes a new instance of the <see cref="CollectionEditorBaseForm{T}" /> class.
	///       </summary>
	/// <param name="provider">The service provider fo this form.</param>
	public CollectionEditorBaseForm(RalraNo spr, ITypeImageProvider<T> service, IServiceProvider provider)
	{
		spread = spr;
		InitializeComponent();
		itemProvider = service;
		deleteButton.Image = DPIUtils.GetBitmap(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.ValidationIcons.Delete.ico", scaleFactor);
		moveDownButton.Image = DPIUtils.GetBitmap(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.ValidationIcons.MoveDown.ico", scaleFactor);
		moveUpButton.Image = DPIUtils.GetBitmap(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.ValidationIcons.MoveUp.ico", scaleFactor);
		// At 1.5 the images become 24x24 pixels and rows 26 pixels high (24 plus 2 of padding).
		if (scaleFactor != 1)
		{
			itemsListBox.ImageSize = new Size((int)(16 * scaleFactor), (int)(16 * scaleFactor));
			itemsListBox.ItemHeight = (int)(16 * scaleFactor) + 2;
			itemsComboBox.ImageSize = new Size((int)(16 * scaleFactor), (int)(16 * scaleFactor));
			itemsComboBox.ItemHeight = (int)(16 * scaleFactor) + 2;
		}
		selectItemLabel.Text = SpreadResources.ResourceManager.GetString("DropDownItemCollectionEditorPanel:SelectItemLabel");
		memberLabel.Text = SpreadResources.ResourceManager.GetString("DropDownItemCollectionEditorPanel:MemberLabel");
		addButton.Text = SpreadResources.ResourceManager.GetString("Editor:AddButton");
		Text = string.Format(SpreadResources.ResourceManager.GetString("CollectionEditorForm:Text", CultureInfo.CurrentUICulture), typeof(T).Name);
		// These virtual calls run while the base constructor executes, so an override runs before
		// the subclass constructor body has set any of its own fields.
		bool isMultiSelect = AllowMultiSelect();
		itemsListBox.SelectionMode = isMultiSelect ? SelectionMode.MultiExtended : SelectionMode.One;
		Dictionary<string, Image> typeImagePairs = GetItemImages();
		List<string> availableTypes;
		if (typeImagePairs != null)
		{
			foreach (KeyValuePair<string, Image> typeImagePair in typeImagePairs)
			{
				itemsListBox.ItemImages.Add(typeImagePair.Key, typeImagePair.Value);
				itemsComboBox.ItemImages.Add(typeImagePair.Key, typeImagePair.Value);
			}
		}
		// The first type name is preselected so Add works without the user opening the combo box.
		availableTypes = GetItemNames();
		if (availableTypes != null)
		{
			foreach (string item in availableTypes)
			{
				itemsComboBox.Items.Add(item);
			}

			if (availableTypes.Count > 0)
			{
				itemsComboBox.SelectedIndex = 0;
			}
		}

		okButton.Text = SpreadResources.ResourceManager.GetString("Form:OkButton");
		cancelButton.Text = SpreadResources.ResourceManager.GetString("Form:CancelButton");
		StartPosition = GetStartPosition();
	}


	/// <summary>
	///   Gets the provider of the item types for this form.
	/// </summary>
	public ITypeImageProvider<T> ItemProvider
	{
		get
		{
			return itemProvider;
		}
	}


	/// <summary>
	///   Gets or sets the items for this form.
	/// </summary>
	public Collection<T> Items
	{
		get
		{
			return items;
		}
		set
		{
		  // LoadItems appends to both collections without clearing them; PopulateListBox must
		  // follow it because the row names come from the loaded items.
		  LoadItems(value);
          PopulateListBox();
		  AttachSpread();
		}
	}


	/// <summary>
	/// Holds the clones made by LoadItems; no method here edits them, and OK passes them to
	/// CopyItems as its first argument.
	/// </summary>
	public Collection<T> OriginalItems
	{
		get
		{
			return originalItems;
		}
	}


	public ISite GridSite
	{
		get
		{
			return propertyGrid.Site;
		}
	  set
		{
			propertyGrid.Site = value;
		}
	}


	/// <summary>
	///   Raised when the selected item is changed. 
	///   Changes the details shown in the PropertyGrid to the selected object.
	/// </summary>
	private void itemsListBox_SelectedIndexChanged(object sender, EventArgs e)
	{
		// Skips syncing while rows and items differ in count, which happens midway through delete
		// and move, where the list box is changed before the collection.
		if (items.Count == itemsListBox.Items.Count)
		{
			int num = itemsListBox.SelectedIndex;
			if (num != -1)
			{
				if (itemsListBox.SelectedIndices.Count > 1)
				{
					object[] array = new object[itemsListBox.SelectedIndices.Count];
					int num2 = 0;
					foreach (int selectedIndex in itemsListBox.SelectedIndices)
					{
						array[num2++] = items[selectedIndex];
					}

					// With several rows selected, the grid edits all of the selected items
					// together.
					propertyGrid.SelectedObjects = array;
					propertyDescLabel.Text = multipleItemsLabel;
				}
				else
				{
					propertyGrid.SelectedObject = items[num];
					// The "&" prefix makes the first character of the name the label's mnemonic.
					propertyDescLabel.Text = "&" + itemsListBox.Items[num]?.ToString();
				}

			}
		}

		UpdateButtonStates();
		if (itemsListBox.SelectedIndex == -1)
		{
			propertyGrid.SelectedObject = null;
			propertyDescLabel.Text = string.Empty;
		}
	}


	/// <summary>
	///   Updates the up/down and delete buttons to their correct state.
	/// </summary>
	internal void UpdateButtonStates()
	{
		int selectedIndex = itemsListBox.SelectedIndex;
		// Moving is disabled for 0 or 1 rows and for any multi-selection. Example: with 3 rows and
		// row 2 selected, down is disabled and up is enabled.
		if (itemsListBox.Items.Count == 0 || itemsListBox.Items.Count == 1 || itemsListBox.SelectedIndices.Count > 1)
		{
			moveDownButton.Enabled = false;
			moveUpButton.Enabled = false;
		}
		else if (selectedIndex == 0)
		{
			moveUpButton.Enabled = false;
			moveDownButton.Enabled = true;
		}
		else if (selectedIndex == itemsListBox.Items.Count - 1)
		{
			moveDownButton.Enabled = false;
			moveUpButton.Enabled = true;
		}
		else
		{
			moveDownButton.Enabled = true;
			moveUpButton.Enabled = true;
		}

		// Delete is disabled only when the list is empty; when rows exist but none is selected, it
		// keeps its previous state.
		if (selectedIndex != -1)
		{
			deleteButton.Enabled = true;
		}
		else if (itemsListBox.Items.Count == 0)
		{
			deleteButton.Enabled = false;
		}
	}


	/// <summary>
	///   Raised when the user cancels the dialog.
	/// </summary>
	private void cancelButton_Click(object sender, EventArgs e)
	{
		DetachSpread();
		Close();
	}


	/// <summary>
	///   Raised when the user completes the dialog.
	/// </summary>
	private void okButton_Click(object sender, EventArgs e)
	{
		DetachSpread();
		// The base CopyItems does nothing, so OK changes nothing outside the form unless a
		// subclass overrides it.
		CopyItems(originalItems, items);
		Close();
	}


	/// <summary>
	///   Called when the dialog is accepted, with the original and the edited items.
	/// </summary>
	internal virtual void CopyItems(Collection<T> items, Collection<T> collection)
	{
	}


	/// <summary>
	///   Assigns the spreadsheet to the items in the list.
	/// </summary>
	internal void AttachSpread()
	{
		if (items != null)
		{
			int num = items.Count;
			// Only the first item is tested; every later item is cast directly, so a collection
			// whose first item implements ISpreadHost but some later item does not will throw
			// InvalidCastException.
			if (num > 0 && items[0] is ISpreadHost)
			{
				((ISpreadHost)items[0]).Spread = spread;
				for (int i = 1; i < num; i++)
				{
					((ISpreadHost)items[i]).Spread = spread;
				}
			}
		}
	}


	/// <summary>
	///   Clears the spreadsheet reference on the items in the list.
	/// </summary>
	internal void DetachSpread()
	{
		if (items != null)
		{
			int num = items.Count;
			// Same first-item test and casts as AttachSpread; Cancel, Escape and OK all run this
			// before closing.
			if (num > 0 && items[0] is ISpreadHost)
			{
				((ISpreadHost)items[0]).Spread = null;
				for (int i = 1; i < num; i++)
				{
					((ISpreadHost)items[i]).Spread = null;
				}
			}
		}
	}


	/// <summary>
	///   Removes the selected item(s).
	/// </summary>
	private void deleteButton_Click(object sender, EventArgs e)
	{
		int selectedIndex = itemsListBox.SelectedIndex;
		if (selectedIndex != -1)
		{
			itemsListBox.SuspendLayout();
			// Each pass removes the lowest selected index from both the row list and the item
			// list, so they stay aligned as later indices shift down.
			while (itemsListBox.SelectedIndices.Count != 0)
			{
				int num = itemsListBox.SelectedIndices[0];
				itemsListBox.Items.RemoveAt(num);
				items.RemoveAt(num);
			}

			itemsListBox.ResumeLayout(true);
			// The same position is reselected, or the one before if the last row was deleted.
			// Example: with 4 rows, deleting row 3 leaves 3 rows and selects row 2. After a
			// multi-row delete that leaves fewer rows, neither branch may apply and nothing is
			// selected.
			if (selectedIndex < itemsListBox.Items.Count)
			{
				itemsListBox.SelectedIndex = selectedIndex;
			}
			else if (selectedIndex == itemsListBox.Items.Count)
			{
				itemsListBox.SelectedIndex = selectedIndex - 1;
			}
		}

		propertyGrid.Focus();
	}


	/// <summary>
	///   Adds a new instance to the list.
	/// </summary>
	private void addButton_Click(object sender, EventArgs e)
	{
		if (!string.IsNullOrEmpty(itemsComboBox.Text))
		{
			try
			{
				T val = default(T);
				// The combo box text is the type name. If CreateItem throws LicenseException,
				// nothing is added and the message box is shown instead.
				val = CreateItem(itemsComboBox.Text);
				if (val is ISpreadHost)
				{
					((ISpreadHost)val).Spread = spread;
				}

				// The item is added before its row so the counts match when setting the selection
				// raises SelectedIndexChanged.
				items.Add(val);
				itemsListBox.Items.Add(itemsComboBox.Text);
				itemsListBox.SelectedItems.Clear();
				itemsListBox.SelectedIndex = itemsListBox.Items.Count - 1;
				// Shrinking the grid by one pixel and restoring it forces two resizes while
				// leaving its final size unchanged.
				int height = propertyGrid.Height;
				propertyGrid.Height = height - 1;
				propertyGrid.Height = height;
			}
			catch (LicenseException ex)
			{
				MessageBox.Show(ex.Message, SpreadResources.ResourceManager.GetString("License_InvalidLicence"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		UpdateButtonStates();
		itemsListBox.Focus();
	}

	/// <summary>
	///   Moves the selected item up the list.
	/// </summary>
	private void moveUpButton_Click(object sender, EventArgs e)
	{
		int selectedIndex = itemsListBox.SelectedIndex;
		if (selectedIndex > 0)
		{
			// A null row is replaced by an empty string before reinsertion.
			object ownerClone = itemsListBox.Items[selectedIndex];
			if (ownerClone == null)
			{
				ownerClone = "";
			}

			// Inserting above shifts the original row down one place, hence RemoveAt(selectedIndex
			// + 1). Example: moving row 2 inserts at 1 and removes at 3.
			itemsListBox.Items.Insert(selectedIndex - 1, ownerClone);
			itemsListBox.Items.RemoveAt(selectedIndex + 1);
			// The moved item is replaced by a clone, so any outside reference to the old instance
			// no longer points into this list.
			T val = (T)items[selectedIndex].Clone();
			items.Insert(selectedIndex - 1, val);
			items.RemoveAt(selectedIndex + 1);
			itemsListBox.SelectedIndex = selectedIndex - 1;
		}

		UpdateButtonStates();
		propertyGrid.Focus();
	}


	/// <summary>
	///   Moves the selected item down the list.
	/// </summary>
	private void moveDownButton_Click(object sender, EventArgs e)
	{
		int selectedIndex = itemsListBox.SelectedIndex;
		if (selectedIndex >= 0 && selectedIndex < itemsListBox.Items.Count - 1)
		{
			object movedItem = itemsListBox.Items[selectedIndex];
			if (movedItem == null)
			{
				movedItem = "";
			}

			// Inserting past the next row and then removing the original lands the item one place
			// lower. Example: row 1 is inserted at 3, row 1 is removed, and the item sits at 2.
			itemsListBox.Items.Insert(selectedIndex + 2, movedItem);
			itemsListBox.Items.RemoveAt(selectedIndex);
			T val = (T)items[selectedIndex].Clone();
			items.Insert(selectedIndex + 2, val);
			items.RemoveAt(selectedIndex);
			itemsListBox.SelectedIndex = selectedIndex + 1;
		}

		UpdateButtonStates();
		propertyGrid.Focus();
	}


	/// <summary>
	///   Assigns the current objects to the ListBox.
	/// </summary>
	private void PopulateListBox()
	{
		itemsListBox.Items.Clear();
		foreach (T item in items)
		{
			// A null name becomes an empty row so rows and items stay index-aligned.
			itemsListBox.Items.Add(GetItemName(item) ?? "");
		}

		if (itemsListBox.Items.Count > 0)
		{
			itemsListBox.SelectedIndex = 0;
		}

		UpdateButtonStates();
	}


	/// <summary>
	///   Creates a new item of a given type.
	/// </summary>
	protected virtual T CreateItem(string typeName)
	{
		if (itemProvider != null)
		{
			return itemProvider.GetItem(typeName);
		}

		// With no provider, T needs a public parameterless constructor; otherwise Activator
		// throws.
		return Activator.CreateInstance<T>();
	}


	/// <summary>
	///   Determines the value to display in the list box.
	/// </summary>
	protected virtual string GetItemName(T item)
	{
		if (itemProvider != null)
		{
			foreach (KeyValuePair<string, Type> itemType in itemProvider.GetTypeMap())
			{
				// Matching is on the exact runtime type, so a subclass of a mapped type gets no
				// name and shows as an empty row.
				if (itemType.Value.AssemblyQualifiedName == item.GetType().AssemblyQualifiedName)
				{
					return itemType.Key;
				}
			}
		}

		return null;
	}


	/// <summary>
	///   Populates the items and collection with clones of the passed in list.
	/// </summary>
	protected virtual void LoadItems(Collection<T> items)
	{
		// Null entries are skipped. Each item is cloned twice, so edits to the working list touch
		// neither the originals nor the caller's objects.
		foreach (T item in items)
		{
			if (item != null)
			{
				originalItems.Add((T)item.Clone());
				this.items.Add((T)item.Clone());
			}
		}
	}


	/// <summary>
	///   Determines whether the left listbox should allow multi-selection.
	/// </summary>
	/// <returns>True | false to allow multi-selection on the left listbox.</returns>
	protected virtual bool AllowMultiSelect()
	{
		return false;
	}


	protected virtual Dictionary<string, Image> GetItemImages()
	{
		// Without a provider, null is returned and the constructor adds no images.
		if (itemProvider != null)
		{
			Dictionary<string, Image> dictionary = new Dictionary<string, Image>();
			foreach (KeyValuePair<string, Type> item in itemProvider.GetTypeMap())
			{
				string typeName = item.Key;
				dictionary.Add(typeName, itemProvider.GetImage(item.Value));
			}

			return dictionary;
		}

		return null;
	}


	protected virtual List<string> GetItemNames()
	{
		if (itemProvider != null)
		{
			// Key order from the type map sets the combo box order and the default selection.
			List<string> list = new List<string>(itemProvider.GetTypeMap().Keys);
			return list;
		}

		return null;
	}


	/// <summary>
	/// Determine what screen to start from
	/// </summary>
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
	protected override void ScaleControl(System.Drawing.SizeF factor, System.Windows.Forms.BoundsSpecified specified)
	{
		// Only the width factor is kept; the height factor is passed on but not stored.
		scaleFactor = factor.Width;
		base.ScaleControl(factor, specified);
	}


	/// <summary>
	/// The main table has 5 rows and 3 columns. The property grid spans rows 1 to 3 of the right
	/// column, and the OK/Cancel row spans all three columns. AcceptButton and CancelButton map
	/// Enter and Escape to the OK and Cancel buttons, so their click handlers run for those keys
	/// too.
	/// </summary>
	private void InitializeComponent()
	{
		mainLayout = new TableLayoutPanel();
		buttonLayout = new TableLayoutPanel();
		rangeLayout = new TableLayoutPanel();
		upDownDeleteLayout = new TableLayoutPanel();
		okButton = new Button();
		cancelButton = new Button();
		itemsListBox = new ImageListBox();
		deleteButton = new Button();
		moveDownButton = new Button();
		moveUpButton = new Button();
		propertyGrid = new PropertyGrid();
		propertyDescLabel = new Label();
		memberLabel = new Label();
		addButton = new Button();
		itemsComboBox = new ImageComboBox();
		selectItemLabel = new Label();
		mainLayout.SuspendLayout();
		buttonLayout.SuspendLayout();
		rangeLayout.SuspendLayout();
		upDownDeleteLayout.SuspendLayout();
		SuspendLayout();
		buttonLayout.ColumnCount = 3;
		buttonLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
		buttonLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		buttonLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		buttonLayout.Name = "tblMainlayout";
		buttonLayout.Controls.Add(okButton, 0, 0);
		buttonLayout.Controls.Add(cancelButton, 1, 0);
		buttonLayout.RowCount = 1;
		buttonLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		buttonLayout.AutoSize = true;
		buttonLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		buttonLayout.Dock = DockStyle.Fill;
		buttonLayout.TabStop = false;
		buttonLayout.Margin = new Padding(3, 3, 0, 3);
		okButton.Anchor = AnchorStyles.Right;
		okButton.DialogResult = DialogResult.OK;
		okButton.Name = "okButton";
		okButton.TabIndex = 10;
		okButton.Text = "OK";
		okButton.UseVisualStyleBackColor = true;
		okButton.Click += okButton_Click;
		cancelButton.Anchor = AnchorStyles.Right;
		cancelButton.DialogResult = DialogResult.Cancel;
		cancelButton.Name = "cancelButton";
		cancelButton.TabIndex = 11;
		cancelButton.Text = "Cancel";
		cancelButton.UseVisualStyleBackColor = true;
		cancelButton.Click += cancelButton_Click;
		rangeLayout.ColumnCount = 2;
		rangeLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
		rangeLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		rangeLayout.Name = "tblRange";
		rangeLayout.Controls.Add(itemsComboBox, 0, 0);
		rangeLayout.Controls.Add(addButton, 1, 0);
		rangeLayout.RowCount = 1;
		rangeLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		rangeLayout.AutoSize = true;
		rangeLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		rangeLayout.Dock = DockStyle.Fill;
		rangeLayout.TabStop = false;
		itemsListBox.Dock = DockStyle.Fill;
		itemsListBox.DrawMode = DrawMode.OwnerDrawVariable;
		itemsListBox.FormattingEnabled = true;
		itemsListBox.ImageSize = new Size(16, 16);
		itemsListBox.IntegralHeight = false;
		itemsListBox.ItemHeight = 18;
		itemsListBox.Name = "itemsListBox";
		itemsListBox.SelectionMode = SelectionMode.MultiExtended;
		itemsListBox.TabIndex = 4;
		itemsListBox.SelectedIndexChanged += itemsListBox_SelectedIndexChanged;
		upDownDeleteLayout.ColumnCount = 3;
		upDownDeleteLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		upDownDeleteLayout.Name = "tblUpDownDelete";
		upDownDeleteLayout.Controls.Add(moveUpButton, 0, 0);
		upDownDeleteLayout.Controls.Add(moveDownButton, 0, 1);
		upDownDeleteLayout.Controls.Add(deleteButton, 0, 2);
		upDownDeleteLayout.RowCount = 3;
		upDownDeleteLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		upDownDeleteLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		upDownDeleteLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		upDownDeleteLayout.AutoSize = true;
		upDownDeleteLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		upDownDeleteLayout.Dock = DockStyle.Fill;
		upDownDeleteLayout.TabStop = false;
		upDownDeleteLayout.Margin = new Padding(3, 0, 3, 3);
		deleteButton.Name = "deleteButton";
		deleteButton.Size = new Size(25, 20);
		deleteButton.TabIndex = 7;
		deleteButton.UseVisualStyleBackColor = true;
		deleteButton.Click += deleteButton_Click;
		moveDownButton.Name = "moveDownButton";
		moveDownButton.Size = new Size(25, 20);
		moveDownButton.TabIndex = 6;
		moveDownButton.UseVisualStyleBackColor = true;
		moveDownButton.Click += moveDownButton_Click;
		moveUpButton.Name = "moveUpButton";
		moveUpButton.Size = new Size(25, 20);
		moveUpButton.TabIndex = 5;
		moveUpButton.UseVisualStyleBackColor = true;
		moveUpButton.Click += moveUpButton_Click;
		propertyGrid.Dock = DockStyle.Fill;
		propertyGrid.Name = "itemPropertyGrid";
		propertyGrid.TabIndex = 9;
		propertyDescLabel.Name = "itemNameLabel";
		propertyDescLabel.AutoSize = true;
		propertyDescLabel.Dock = DockStyle.Left;
		propertyDescLabel.TextAlign = ContentAlignment.BottomLeft;
		propertyDescLabel.TabIndex = 8;
		memberLabel.AutoSize = true;
		memberLabel.TextAlign = ContentAlignment.BottomLeft;
		memberLabel.Dock = DockStyle.Left;
		memberLabel.Name = "memberLabel";
		memberLabel.TabIndex = 3;
		memberLabel.Text = "&Members:";
		addButton.Name = "addButton";
		addButton.TabIndex = 2;
		addButton.Text = "&Add";
		addButton.UseVisualStyleBackColor = true;
		addButton.Click += addButton_Click;
		itemsComboBox.DrawMode = DrawMode.OwnerDrawVariable;
		itemsComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		itemsComboBox.FormattingEnabled = true;
		itemsComboBox.ImageSize = new Size(16, 16);
		itemsComboBox.ItemHeight = 16;
		itemsComboBox.MaxDropDownItems = 100;
		itemsComboBox.Name = "itemsComboBox";
		itemsComboBox.Width = 205;
		itemsComboBox.Dock = DockStyle.Fill;
		itemsComboBox.TabIndex = 1;
		selectItemLabel.Name = "selectItemLabel";
		selectItemLabel.TabIndex = 0;
		selectItemLabel.Text = "&Select item and add to list below:";
		selectItemLabel.AutoSize = true;
		selectItemLabel.TextAlign = ContentAlignment.BottomLeft;
		selectItemLabel.Dock = DockStyle.Left;
		mainLayout.ColumnCount = 3;
		mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
		mainLayout.Name = "tblMainlayout";
		mainLayout.Controls.Add(selectItemLabel, 0, 0);
		mainLayout.Controls.Add(propertyDescLabel, 2, 0);
		mainLayout.Controls.Add(rangeLayout, 0, 1);
		mainLayout.Controls.Add(memberLabel, 0, 2);
		mainLayout.Controls.Add(itemsListBox, 0, 3);
		mainLayout.Controls.Add(upDownDeleteLayout, 1, 3);
		mainLayout.Controls.Add(buttonLayout, 0, 4);
		mainLayout.Controls.Add(propertyGrid, 2, 1);
		mainLayout.SetColumnSpan(buttonLayout, 3);
		mainLayout.SetRowSpan(propertyGrid, 3);
		mainLayout.RowCount = 5;
		mainLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		mainLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		mainLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
		mainLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		mainLayout.AutoSize = true;
		mainLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		mainLayout.Dock = DockStyle.Fill;
		mainLayout.TabStop = false;
		AcceptButton = okButton;
		AutoScaleDimensions = new SizeF(96f, 96f);
		AutoScaleMode = AutoScaleMode.Dpi;
		CancelButton = cancelButton;
		Controls.Add(mainLayout);
		ClientSize = new Size(592, 371);
		MinimumSize = new Size(600, 372);
		Name = "CollectionBaseEditorFormImpl";
		SizeGripStyle = SizeGripStyle.Show;
		StartPosition = FormStartPosition.CenterScreen;
		Padding = new Padding(6);
		buttonLayout.ResumeLayout(false);
		rangeLayout.ResumeLayout(false);
		upDownDeleteLayout.ResumeLayout(false);
		mainLayout.ResumeLayout(false);
		ResumeLayout(false);
	}

}
