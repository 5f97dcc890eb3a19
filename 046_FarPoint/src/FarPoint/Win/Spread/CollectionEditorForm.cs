/*
 * Runs a generic dialog for editing a collection of cloneable items: a combo box lists the item
 * types that can be created, a list box shows the working items, and a property grid edits the
 * selected ones. Setting Items clones each source item twice, keeping one set unchanged as
 * OriginalItems and editing the other. The combo's names and images and each newly created item
 * come from the IImageTypeResolver, with Activator used when there is none. Every add, delete and
 * move keeps the list box and the working collection index-aligned, and OK passes both collections
 * to CommitItems, which subclasses override to apply the result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using FarPoint.Win.Spread;

using FarPoint.Win.DPISupporting;

namespace FarPoint.Win.Spread
{
    using System.Drawing.Design;

    /// <summary>
    /// Dialog box class with dropdown editor.
    /// </summary>
    internal abstract class CollectionEditorForm<T> : Form, ICollectionHost<T>
        where T: ICloneable
    {
        /// <summary>
        /// Working collection: entry i is the object behind list box row i, so every edit touches
        /// both at the same index.
        /// </summary>
        private Collection<T> m_collection = new Collection<T>();
        /// <summary>
        /// Second clone set made by LoadItems; add, delete and move never change it, and it is
        /// passed as the first argument to CommitItems.
        /// </summary>
        private Collection<T> m_newCollection = new Collection<T>();

        /// <summary>
        /// Provide this.RalraNo to Editor Dialogbox form.
        /// </summary>
        internal FarPoint.Win.Spread.RalraNo Spread;
        /// <summary>
        /// May be null, in which case CreateItem falls back to Activator and GetImages and
        /// GetItemNames return null.
        /// </summary>
        private IImageTypeResolver<T> m_editor;
        /// <summary>
        /// Width factor recorded by ScaleControl; it stays 1 until the form is scaled.
        /// </summary>
        private float m_formScale = 1;

        /// <summary>
        /// Shown in the item name label whenever more than one row is selected.
        /// </summary>
        private static string MULTIPLE_LABEL = SpreadResources.ResourceStrings2.GetString("DropDownItemCollectionEditorPanel:ItemLabel");

        /// <summary>
        /// Only the width factor is kept, and the constructor applies it to both image dimensions.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            m_formScale = factor.Width;
            base.ScaleControl(factor, specified);
        }

        /// <summary>
        /// InitializeComponent must run first because every later step sets properties on the
        /// controls it creates.
        /// </summary>
        public CollectionEditorForm(FarPoint.Win.Spread.RalraNo spread, IImageTypeResolver<T> editor, IServiceProvider serviceProvider)
        {
            Spread = spread;

            InitializeComponent();

            m_editor=editor;

            this.deleteButton.Image = DPIUtils.GetBitmap(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.ValidationIcons.Delete.ico", m_formScale);
            this.moveDownButton.Image = DPIUtils.GetBitmap(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.ValidationIcons.MoveDown.ico", m_formScale);
            this.moveUpButton.Image = DPIUtils.GetBitmap(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.ValidationIcons.MoveUp.ico", m_formScale);

            // Example: at scale 1.5 the images become 24x24 and each row 26 pixels high; at scale
            // 1 the designer values are kept.
            if (m_formScale != 1)
            {
                this.itemsListBox.ImageSize = new Size((int)(16 * m_formScale), (int)(16 * m_formScale));
                this.itemsListBox.ItemHeight = (int)(16 * m_formScale) + 2; // +2 to prevent cutoff.
                this.itemsComboBox.ImageSize = new Size((int)(16 * m_formScale), (int)(16 * m_formScale));
                this.itemsComboBox.ItemHeight = (int)(16 * m_formScale) + 2; // +2 to prevent cutoff.
            }

            selectItemLabel.Text = SpreadResources.ResourceStrings2.GetString( "DropDownItemCollectionEditorPanel:SelectItemLabel" );
            memberLabel.Text = SpreadResources.ResourceStrings2.GetString( "DropDownItemCollectionEditorPanel:MemberLabel" );
            addButton.Text = SpreadResources.ResourceStrings2.GetString("Editor:AddButton");
            // The title is a resource format string filled with the item type's short name.
            Text = string.Format( SpreadResources.ResourceStrings2.GetString("CollectionEditorForm:Text", CultureInfo.CurrentUICulture), typeof( T ).Name);

            // Overrides the designer's MultiExtended setting; with the default false only one row
            // can be selected.
            bool flag = IsMultiSelect();

            itemsListBox.SelectionMode = flag ? SelectionMode.MultiExtended : SelectionMode.One;

            // Both controls get the same images, keyed by the type-name strings that appear as
            // their entries.
            Dictionary<string, Image> imageDictionary = GetImages();
            if (imageDictionary != null)
            {
                foreach (KeyValuePair<string, Image> pair in imageDictionary)
                {
                    itemsListBox.ImageMap.Add(pair.Key, pair.Value);

                    itemsComboBox.ImageMap.Add(pair.Key, pair.Value);
                }
            }

            List<string> list = GetItemNames();
            if (list != null)
            {
                foreach (string str in list)
                {
                    itemsComboBox.Items.Add(str);
                }
                // Preselecting the first type gives the combo text, so Add works at once; with no
                // names the text stays empty and AddItem adds nothing.
                if (list.Count > 0)
                {
                    itemsComboBox.SelectedIndex = 0;
                }
            }

            okButton.Text = SpreadResources.ResourceStrings2.GetString("Form:OkButton");
            cancelButton.Text = SpreadResources.ResourceStrings2.GetString("Form:CancelButton");

            // Replaces the CenterScreen value set by InitializeComponent with whatever a subclass
            // chooses.
            this.StartPosition = this.GetStartPosition();
        }


        public IImageTypeResolver<T> Catalog {
            get
            {
                return this.m_editor;
            }
        }


        /// <summary>
        /// The getter returns the working copies, not the objects that were assigned. The setter's
        /// order matters: clones are loaded, then the list is rebuilt (which selects row 0 and
        /// fills the grid), then the Spread control is attached to the clones.
        /// </summary>
        public Collection<T> Items
        {
            get { return m_collection; }
            set
            {
                LoadItems(value);
                ManuplateList();
                this.AssignSpreadToItems();
            }
        }


        public Collection<T> OriginalItems
        {
            get { return m_newCollection; }
        }


        public ISite GridSite
        {
            get
            {
                return this.propertyGrid.Site;
            }
            set
            {
                this.propertyGrid.Site = value;
            }
        }

        #region Event handlers

		/// <summary>
		/// Skips grid updates while the list and collection differ in length; OnDelete removes the
		/// list row before the collection entry, so an event raised in between would index stale
		/// data.
		/// </summary>
		private void OnSelectionChanged(object sender, EventArgs e)
		{
			if (m_collection.Count == itemsListBox.Items.Count)
			{
				int selectedIndex = itemsListBox.SelectedIndex;
				if (selectedIndex != -1)
				{
					if (itemsListBox.SelectedIndices.Count > 1)
					{
						// For several selected rows the grid edits all of them at once, taking
						// objects from the collection by the same indices.
						object[] arrObjects = new object[itemsListBox.SelectedIndices.Count];
						int i = 0;
						foreach (int idx in itemsListBox.SelectedIndices)
							arrObjects[i++] = m_collection[idx];
						propertyGrid.SelectedObjects = arrObjects;
						itemNameLabel.Text = MULTIPLE_LABEL;

					}
					else
					{
						propertyGrid.SelectedObject = m_collection[selectedIndex];
						// The leading ampersand makes the label text a mnemonic; a name that
						// contains its own ampersand alters it.
						itemNameLabel.Text = "&" + itemsListBox.Items[selectedIndex];
					}
				}
			}

            UpdateButtonStates();

            // When the selection is empty, the grid and label are cleared even if the guard above
            // skipped the update.
            if (itemsListBox.SelectedIndex == -1) 
            { 
                 propertyGrid.SelectedObject = null; 
                 itemNameLabel.Text = string.Empty; 
            } 
        }


        /// <summary>
        /// Enables move buttons by position: none with zero or one row or a multi-selection, only
        /// down at the first row, only up at the last. With no selection and two or more rows,
        /// index -1 reaches the final branch and enables both.
        /// </summary>
        internal void UpdateButtonStates()
        {
            int index = itemsListBox.SelectedIndex;

            if ((itemsListBox.Items.Count == 0) || // all items are removed
                (itemsListBox.Items.Count == 1) || // only one item is in the list
                (itemsListBox.SelectedIndices.Count > 1)) // we are in multi-select mode
            {
                moveUpButton.Enabled = false;
                moveDownButton.Enabled = false;
            }
            else if (index == 0)
            {
                moveUpButton.Enabled = false;
                moveDownButton.Enabled = true;
            }
            else if (index == (itemsListBox.Items.Count - 1))
            {
                moveDownButton.Enabled = false;
                moveUpButton.Enabled = true;
            }
            else
            {
                moveDownButton.Enabled = true;
                moveUpButton.Enabled = true;
            }

            // Delete is enabled when a row is selected and disabled when the list is empty; with
            // rows but no selection it keeps its previous state.
            if (index != -1)
                deleteButton.Enabled = true;
            else
            {
                if (itemsListBox.Items.Count == 0)
                    deleteButton.Enabled = false;
            }   
        }


        private void OnClickCancel(object sender, EventArgs e)
        {
            // The Spread reference is removed from the working items before the dialog closes, on
            // Cancel as on OK.
            ClearSpreadFromItems();

            Close();
        }

        private void OnClickOK(object sender, EventArgs e)
        {
            // Runs before CommitItems, so the items it receives no longer carry the Spread
            // control.
            ClearSpreadFromItems();

            this.CommitItems(m_newCollection, m_collection);

            Close();
        }

        /// <summary>
        /// Hook for applying the edit; the base does nothing, so in this class OK only detaches and
        /// closes.
        /// </summary>
        internal virtual void CommitItems(Collection<T> originalItems, Collection<T> items) { }

        #endregion


        /// <summary>
        /// Only the first item is tested for IRalraNoHost. The rest are cast directly, so the
        /// collection is expected to be all hosts or none.
        /// </summary>
        internal void AssignSpreadToItems()
        {
            if (m_collection != null)
            {
                int nitems = m_collection.Count;
                if (nitems > 0)
                {
                    IRalraNoHost dropdown;
                    dropdown = m_collection[0] as IRalraNoHost;
                    if (null == dropdown)
                        return;
                    dropdown.SpreadControl = Spread;
                    for (int i = 1; i < nitems; i++)
                    {
                        ((IRalraNoHost)m_collection[i]).SpreadControl = Spread;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same first-item test as AssignSpreadToItems.
        /// </summary>
        internal void ClearSpreadFromItems()
        {
            if (m_collection != null)
            {
                int nitems = m_collection.Count;
                if (nitems > 0)
                {
                    IRalraNoHost dropdown;
                    dropdown = m_collection[0] as IRalraNoHost;
                    if (null == dropdown)
                        return;
                    dropdown.SpreadControl = null;
                    for (int i = 1; i < nitems; i++)
                    {
                        ((IRalraNoHost)m_collection[i]).SpreadControl = null;
                    }
                }
            }

        }


        private void OnDelete(object sender, EventArgs e)
        {
            // Remembers the first selected row so a nearby row can be reselected afterwards.
            int selectedIndex = itemsListBox.SelectedIndex;

            if (selectedIndex != -1)
            {
                itemsListBox.SuspendLayout();
                // Always takes the first remaining selected index, because each removal shifts
                // later indices down.
                while (itemsListBox.SelectedIndices.Count != 0)
                {
                    int index = itemsListBox.SelectedIndices[0];
                    itemsListBox.Items.RemoveAt(index);
                    m_collection.RemoveAt(index);
                }
                itemsListBox.ResumeLayout(true);

                // Example: rows A to E with B and D selected; deleting leaves A, C, E and
                // reselects index 1, which is C. Deleting the last of three rows reselects index
                // 1.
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


        private void AddItem(object sender, EventArgs e)
        {
            // The combo is a drop-down list, so its text is always one of the resolver's type
            // names or empty.
            if (!string.IsNullOrEmpty(itemsComboBox.Text))
            {
                try
                {
                    T item = CreateItem(itemsComboBox.Text);
                    // Only the new item is attached here; existing items were attached when Items
                    // was set.
                    if (item is IRalraNoHost)
                    {
                        ((IRalraNoHost)item).SpreadControl = Spread;
                    }
                    m_collection.Add(item);
                    itemsListBox.Items.Add(itemsComboBox.Text);
                    // In multi-select mode setting SelectedIndex adds to the selection, so
                    // clearing first leaves the new row as the only selection.
                    itemsListBox.SelectedItems.Clear();
                    itemsListBox.SelectedIndex = itemsListBox.Items.Count - 1;

                    // Shrinking by one pixel and restoring the height makes the grid resize twice
                    // without changing its final size.
                    int height = propertyGrid.Height;
                    propertyGrid.Height = height - 1;
                    propertyGrid.Height = height;
                }
                catch (LicenseException ex)
                {
                    // Only LicenseException is caught and shown; other exceptions from CreateItem
                    // reach the caller.
                    MessageBox.Show(ex.Message, SpreadResources.ResourceStrings2.GetString("License_InvalidLicence"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }

            UpdateButtonStates();
            itemsListBox.Focus();
        }


        /// <summary>
        /// Moves one row up. Example: rows A, B, C, D with C at index 2; inserting at 1 gives A, C,
        /// B, C, D, and removing index 3 drops the old C.
        /// </summary>
        private void MoveUp(object sender, EventArgs e)
        {
            int selectedIndex = itemsListBox.SelectedIndex;

            if (selectedIndex > 0)
            {
                object obj2 = itemsListBox.Items[selectedIndex];
                // ListBox item collections reject null, so an empty string stands in.
                if (obj2 == null) obj2 = "";
                itemsListBox.Items.Insert(selectedIndex - 1, obj2);
                itemsListBox.Items.RemoveAt(selectedIndex + 1);

                // The moved entry is a clone; the original instance leaves the collection.
                T item = (T)m_collection[selectedIndex].Clone();
                m_collection.Insert(selectedIndex - 1, item);
                m_collection.RemoveAt(selectedIndex + 1);

                // Selecting the new position lets OnSelectionChanged bind the grid to the clone.
                itemsListBox.SelectedIndex = selectedIndex - 1;
            }

            UpdateButtonStates();
            propertyGrid.Focus();
        }

        /// <summary>
        /// Moves one row down. Example: rows A, B, C, D with B at index 1; inserting at 3 gives A,
        /// B, C, B, D, and removing index 1 leaves A, C, B, D.
        /// </summary>
        private void MoveDown(object sender, EventArgs e)
        {
            int selectedIndex = itemsListBox.SelectedIndex;

            if (selectedIndex >= 0 && selectedIndex < (itemsListBox.Items.Count - 1))
            {
                object obj2 = itemsListBox.Items[selectedIndex];
                if (obj2 == null)
                    obj2 = "";
                itemsListBox.Items.Insert(selectedIndex + 2, obj2);
                itemsListBox.Items.RemoveAt(selectedIndex);

                T item = (T)m_collection[selectedIndex].Clone();
                m_collection.Insert(selectedIndex + 2, item);
                m_collection.RemoveAt(selectedIndex);

                itemsListBox.SelectedIndex = selectedIndex + 1;
            }

            UpdateButtonStates();
            propertyGrid.Focus();
        }


        /// <summary>
        /// Rebuilds the list from the working collection, one row per item in the same order, then
        /// selects the first row.
        /// </summary>
        private void ManuplateList()
        {
            itemsListBox.Items.Clear();
            foreach (T obj3 in m_collection)
            {
                // Items whose type is not in the resolver's map show as empty rows, because
                // ListBox rejects null.
                itemsListBox.Items.Add(this.GetItemName(obj3) ?? "");
            }
            if (itemsListBox.Items.Count > 0)
            {
                itemsListBox.SelectedIndex = 0;
            }

            UpdateButtonStates();
        }


        /// <summary>
        /// Without a resolver, T needs a public parameterless constructor or Activator throws.
        /// </summary>
        protected virtual T CreateItem(string nodeName)
        {
            if (m_editor != null)
            {
                return m_editor.ResolveValue(nodeName);
            }
            else
            {
                return Activator.CreateInstance<T>();
            }
        }


        /// <summary>
        /// Matches the item's runtime type against the map by assembly-qualified name and returns
        /// the first key found, or null when nothing matches or there is no resolver.
        /// </summary>
        protected virtual string GetItemName(T element)
        {
            if (m_editor != null)
            {
                foreach (KeyValuePair<string, System.Type> pair in m_editor.GetTypeNameMap())
                {
                    if (pair.Value.AssemblyQualifiedName == element.GetType().AssemblyQualifiedName)
                    {
                        return pair.Key;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Appends to both collections without clearing them first. Null items are skipped, and a
        /// null collection throws in the foreach.
        /// </summary>
        protected virtual void LoadItems(Collection<T> collection)
        {

            foreach (T obj2 in collection)
            {
                ICloneable cloneable = obj2;

                if (cloneable != null)
                {
                    // Added the clones to the list
                    m_newCollection.Add((T)cloneable.Clone());

                    // Added the cloned items to the UI
                    m_collection.Add((T)cloneable.Clone());
                }

            }
        }


        /// <summary>
        /// Subclasses return true to allow extended multi-selection.
        /// </summary>
        protected virtual bool IsMultiSelect()
        {
            return false;
        }


        /// <summary>
        /// Builds one image per entry of the resolver's type map, keyed by type name.
        /// </summary>
        protected virtual Dictionary<string, Image> GetImages()
        {
            if (this.m_editor != null)
            {
                Dictionary<string, Image> dictionary = new Dictionary<string,Image>();

                foreach (KeyValuePair<string, System.Type> pair in m_editor.GetTypeNameMap())
                {
                    string s = pair.Key;
                    dictionary.Add(s, m_editor.GetTypeImage(pair.Value));
                }

                return dictionary;
            }

            return null;
        }


        /// <summary>
        /// Combo entries, in the order the resolver's map yields its keys.
        /// </summary>
        protected virtual List<string> GetItemNames()
        {
            if (this.m_editor != null)
            {
                return new List<string>(m_editor.GetTypeNameMap().Keys);
            }
            return null;
        }


        /// <summary>
        /// Subclasses override this to place the dialog somewhere other than the centre of the
        /// screen.
        /// </summary>
        protected virtual FormStartPosition GetStartPosition()
        {
            return FormStartPosition.CenterScreen;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// The system components
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The OK button
        /// </summary>
        private System.Windows.Forms.Button okButton;
        /// <summary>
        /// The cancel button
        /// </summary>
        private System.Windows.Forms.Button cancelButton;
        /// <summary>
        /// The visual list box, items is the list box
        /// </summary>
        private ImageListBox itemsListBox;
        /// <summary>
        /// The delete button
        /// </summary>
        private System.Windows.Forms.Button deleteButton;
        /// <summary>
        /// The move down button
        /// </summary>
        private System.Windows.Forms.Button moveDownButton;
        /// <summary>
        /// The move up button
        /// </summary>
        private System.Windows.Forms.Button moveUpButton;
        /// <summary>
        /// The property grid
        /// </summary>
        private System.Windows.Forms.PropertyGrid propertyGrid;
        /// <summary>
        /// The item name label
        /// </summary>
        private System.Windows.Forms.Label itemNameLabel;
        /// <summary>
        /// The member label
        /// </summary>
        private System.Windows.Forms.Label memberLabel;
        /// <summary>
        /// The add button
        /// </summary>
        private System.Windows.Forms.Button addButton;
        /// <summary>
        /// The items combobox
        /// </summary>
        private ImageComboBox itemsComboBox;
        /// <summary>
        /// The select item label
        /// </summary>
        private System.Windows.Forms.Label selectItemLabel;
        /// <summary>
        /// The table layout panel
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel mainTableLayout;
        /// <summary>
        /// The OK and cancel button layout
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tblMainlayout;
        /// <summary>
        /// The range
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tblRange;
        /// <summary>
        /// The up down delete
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tblUpDownDelete;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainTableLayout = new System.Windows.Forms.TableLayoutPanel();
            this.tblMainlayout = new System.Windows.Forms.TableLayoutPanel();
            this.tblRange = new System.Windows.Forms.TableLayoutPanel();
            this.tblUpDownDelete = new System.Windows.Forms.TableLayoutPanel();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.itemsListBox = new ImageListBox();
            this.deleteButton = new System.Windows.Forms.Button();
            this.moveDownButton = new System.Windows.Forms.Button();
            this.moveUpButton = new System.Windows.Forms.Button();
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.itemNameLabel = new System.Windows.Forms.Label();
            this.memberLabel = new System.Windows.Forms.Label();
            this.addButton = new System.Windows.Forms.Button();
            this.itemsComboBox = new ImageComboBox();
            this.selectItemLabel = new System.Windows.Forms.Label();
            this.mainTableLayout.SuspendLayout();
            this.tblMainlayout.SuspendLayout();
            this.tblRange.SuspendLayout();
            this.tblUpDownDelete.SuspendLayout();
            this.SuspendLayout();
            // 
            // tblMainlayout
            // 
            this.tblMainlayout.ColumnCount = 3;
            this.tblMainlayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblMainlayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tblMainlayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tblMainlayout.Name = "tblMainlayout";
            this.tblMainlayout.Controls.Add(this.okButton, 0, 0);
            this.tblMainlayout.Controls.Add(this.cancelButton, 1, 0);
            this.tblMainlayout.RowCount = 1;
            this.tblMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tblMainlayout.AutoSize = true;
            this.tblMainlayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            this.tblMainlayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblMainlayout.TabStop = false;
			this.tblMainlayout.Margin = new Padding(3, 3, 0, 3);
            // 
            // okButton
            // 
            this.okButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Name = "okButton";
            this.okButton.TabIndex = 10;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.OnClickOK);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.TabIndex = 11;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.OnClickCancel);
            // 
            // tblRange
            // 
            this.tblRange.ColumnCount = 2;
            this.tblRange.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblRange.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tblRange.Name = "tblRange";
            this.tblRange.Controls.Add(this.itemsComboBox, 0, 0);
            this.tblRange.Controls.Add(this.addButton, 1, 0);
            this.tblRange.RowCount = 1;
            this.tblRange.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tblRange.AutoSize = true;
            this.tblRange.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            this.tblRange.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblRange.TabStop = false;
            // 
            // itemsListBox
            // 
            this.itemsListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.itemsListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.itemsListBox.FormattingEnabled = true;
            this.itemsListBox.ImageSize = new System.Drawing.Size(16, 16);
            this.itemsListBox.IntegralHeight = false;
            this.itemsListBox.ItemHeight = 18;
            this.itemsListBox.Name = "itemsListBox";
            this.itemsListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.itemsListBox.TabIndex = 4;
            this.itemsListBox.SelectedIndexChanged += new System.EventHandler(this.OnSelectionChanged);
            // 
            // deleteButton
            // 
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(25, 20);
            this.deleteButton.TabIndex = 7;
            this.deleteButton.UseVisualStyleBackColor = true;
            this.deleteButton.Click += new System.EventHandler(this.OnDelete);
            // 
            // tblUpDownDelete
            // 
            this.tblUpDownDelete.ColumnCount = 3;
            this.tblUpDownDelete.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tblUpDownDelete.Name = "tblUpDownDelete";
            this.tblUpDownDelete.Controls.Add(this.moveUpButton, 0, 0);
            this.tblUpDownDelete.Controls.Add(this.moveDownButton, 0, 1);
            this.tblUpDownDelete.Controls.Add(this.deleteButton, 0, 2);
            this.tblUpDownDelete.RowCount = 3;
            this.tblUpDownDelete.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tblUpDownDelete.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tblUpDownDelete.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tblUpDownDelete.AutoSize = true;
            this.tblUpDownDelete.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            this.tblUpDownDelete.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblUpDownDelete.TabStop = false;
			this.tblUpDownDelete.Margin = new Padding(3, 0, 3, 3);
            // 
            // moveDownButton
            // 
            this.moveDownButton.Name = "moveDownButton";
            this.moveDownButton.Size = new System.Drawing.Size(25, 20);
            this.moveDownButton.TabIndex = 6;
            this.moveDownButton.UseVisualStyleBackColor = true;
            this.moveDownButton.Click += new System.EventHandler(this.MoveDown);
            // 
            // moveUpButton
            // 
            this.moveUpButton.Name = "moveUpButton";
            this.moveUpButton.Size = new System.Drawing.Size(25, 20);
            this.moveUpButton.TabIndex = 5;
            this.moveUpButton.UseVisualStyleBackColor = true;
            this.moveUpButton.Click += new System.EventHandler(this.MoveUp);
            // 
            // propertyGrid
            // 
            this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid.Name = "itemPropertyGrid";
            this.propertyGrid.TabIndex = 9;
            // 
            // itemNameLabel
            // 
            this.itemNameLabel.Name = "itemNameLabel";
            this.itemNameLabel.AutoSize = true;
            this.itemNameLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.itemNameLabel.TextAlign = ContentAlignment.BottomLeft;
            this.itemNameLabel.TabIndex = 8;
            // 
            // memberLabel
            // 
            this.memberLabel.AutoSize = true;
            this.memberLabel.TextAlign = ContentAlignment.BottomLeft;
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
            this.addButton.Click += new System.EventHandler(this.AddItem);
            // 
            // itemsComboBox
            // 
            this.itemsComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.itemsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.itemsComboBox.FormattingEnabled = true;
            this.itemsComboBox.ImageSize = new System.Drawing.Size(16, 16);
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
            this.selectItemLabel.TextAlign = ContentAlignment.BottomLeft;
            this.selectItemLabel.Dock = System.Windows.Forms.DockStyle.Left;
            // 
            // mainTableLayout
            // 
            this.mainTableLayout.ColumnCount = 3;
            this.mainTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.mainTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.mainTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainTableLayout.Name = "tblMainlayout";
            this.mainTableLayout.Controls.Add(this.selectItemLabel, 0, 0);
            this.mainTableLayout.Controls.Add(this.itemNameLabel, 2, 0);
            this.mainTableLayout.Controls.Add(this.tblRange, 0, 1);
            this.mainTableLayout.Controls.Add(this.memberLabel, 0, 2);
            this.mainTableLayout.Controls.Add(this.itemsListBox, 0, 3);
            this.mainTableLayout.Controls.Add(this.tblUpDownDelete, 1, 3);
            this.mainTableLayout.Controls.Add(this.tblMainlayout, 0, 4);
            this.mainTableLayout.Controls.Add(this.propertyGrid, 2, 1);
            this.mainTableLayout.SetColumnSpan(this.tblMainlayout, 3);
            this.mainTableLayout.SetRowSpan(this.propertyGrid, 3);
            this.mainTableLayout.RowCount = 5;
            this.mainTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.mainTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.mainTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.mainTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.mainTableLayout.AutoSize = true;
            this.mainTableLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            this.mainTableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainTableLayout.TabStop = false;
            // 
            // CollectionEditorForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.mainTableLayout);
            this.ClientSize = new System.Drawing.Size(592, 371);
            this.MinimumSize = new System.Drawing.Size(600, 372);
            this.Name = "CollectionBaseEditorFormImpl";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Padding = new Padding(6,6,6,6);
            this.tblMainlayout.ResumeLayout(false);
            this.tblRange.ResumeLayout(false);
            this.tblUpDownDelete.ResumeLayout(false);
            this.mainTableLayout.ResumeLayout(false);
			this.ResumeLayout(false);
        }

        #endregion

    }
}
