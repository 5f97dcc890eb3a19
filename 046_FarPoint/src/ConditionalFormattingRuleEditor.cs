/*
 * Edits an ordered list of conditional style rules, each holding an operator, up to two comparison
 * values and an appearance style. The list box mirrors the rule collection index for index: add,
 * delete and move change both at the same positions, and RefreshItemCollection rebuilds the list
 * text from the collection. Selecting a rule loads its operator, value kind and style into the
 * right-hand editors, and edits in those editors write straight back into the selected rule.
 * Operator names shown in the combo boxes come from localized resources and are turned back into
 * operators by matching the same strings.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using FarPoint.Win.Spread;

internal partial class ConditionalFormattingRuleEditor : UserControl, ICollectionHost<ConditionalStyleItem>
{
	//--------------------------------------------------------
	#region private fields

	private ConditionalStyleItemCollection _items;
	/// <summary>
	/// Passed to the rule collection's constructor when the collection is created.
	/// </summary>
	private ConditionalStyleInfo _conditionalStyleInfo = new ConditionalStyleInfo();
	/// <summary>
	/// The container given to the constructor, exposed through Services and handed to the property
	/// grid's site.
	/// </summary>
	private ServiceContainer _serviceContainer;

	/// <summary>
	/// Holds the width factor from the most recent ScaleControl call.
	/// </summary>
	private float _scale = 1;

	#endregion

	//--------------------------------------------------------
	#region constructor

	public ConditionalFormattingRuleEditor(ServiceContainer serviceContainer)
	{
		this.InitializeComponent();
		this._serviceContainer = serviceContainer;

		// The collection must exist before InitItemCollection runs, because that method reads the
		// first rule whenever the list box has entries.
		this._items = new ConditionalStyleItemCollection(_conditionalStyleInfo);
		// A Decimal whose three 32-bit parts all have every bit set is the largest magnitude a
		// decimal can hold, so both spinners accept any decimal value, negative or positive.
		this.numericUpDown1.Minimum = new Decimal(-1, -1, -1, true, 0);
		this.numericUpDown1.Maximum = new Decimal(-1, -1, -1, false, 0);
		this.numericUpDown2.Minimum = new Decimal(-1, -1, -1, true, 0);
		this.numericUpDown2.Maximum = new Decimal(-1, -1, -1, false, 0);

		this.InitItemCollection();

		// No rule is selected yet, so the selection handler this raises finds index -1 and changes
		// no rule.
		this.cellStyleComboBox.Text = "CellStyle";

		if (this.deleteBtn.Image != null)
		{
			this.deleteBtn.Image = this.deleteBtn.Image;
		}
		if (this.moveUpBtn.Image != null)
		{
			this.moveUpBtn.Image = this.moveUpBtn.Image;
		}
		if (this.moveDownBtn.Image != null)
		{
			this.moveDownBtn.Image = this.moveDownBtn.Image;
		}
		if (this.valueTypeButton.Image != null)
		{
			this.valueTypeButton.Image = this.valueTypeButton.Image;
		}

		// Labels are replaced with localized text from the resource strings after the designer
		// sets its defaults.
		this.conditionLabel.Text = SpreadResources.ResourceStrings2.GetString("ConditionalFormattingRuleEditorForm:ConditionLabel");
		this.conditionGroupBox.Text = SpreadResources.ResourceStrings2.GetString("ConditionalFormattingRuleEditorForm:ConditionGroupBox");
		this.cellValueLabel.Text = SpreadResources.ResourceStrings2.GetString("ConditionalFormattingRuleEditorForm:CellValueLabel");
		this.cellStyleLabel.Text = SpreadResources.ResourceStrings2.GetString("ConditionalFormattingRuleEditorForm:CellStyleLabel");
		this.addBtn.Text = SpreadResources.ResourceStrings2.GetString("Editor:AddButton");

		// The list is empty at this point, so this disables the condition, style and preview
		// controls until a rule is added.
		this.ControlEnableChanged();

		// Siting the property grid on a site whose Services is the same container lets the grid
		// reach those services while it edits a style.
		DesignSite site = new DesignSite();
		site.Services = serviceContainer;
		((IComponent)this.cellStylePropertyGrid).Site = site;
	}

	#endregion

	//--------------------------------------------------------
	#region public property

	public System.Collections.ObjectModel.Collection<ConditionalStyleItem> Items
	{
		get { return this._items; }
		// Appends a clone of each incoming rule to the existing collection without clearing it
		// first, so the caller's objects are never edited in place; the list box is then rebuilt
		// to match.
		set 
		{
			foreach (ConditionalStyleItem item in value)
			{
				ConditionalStyleItem cloneItem = item.Clone() as ConditionalStyleItem;
				this._items.Add(cloneItem);
			}
			this.RefreshItemCollection();
		}
	}

	[BrowsableAttribute(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public ServiceContainer Services
	{
		get { return this._serviceContainer; }
	}

	/// <summary>
	/// Asks the container for a Cell service and returns it only when the result is a Cell; any
	/// other result or none gives null.
	/// </summary>
	private Cell Cell
	{
		get
		{
			if (Services.GetService(typeof(Cell)) is Cell)
			{
				return Services.GetService(typeof(Cell)) as Cell;
			}
			return null;
		}
	}

	#endregion

	//--------------------------------------------------------
	#region override

	/// <summary>
	/// Processes a scale event of the control.
	/// </summary>
	/// <param name="factor">Scales the width and height of the control to the specified value.</param>
	/// <param name="specified">A bitwise combination of the <see cref="T:System.Windows.Forms.BoundsSpecified"/> values.</param>
	protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
	{
		// Only the width factor is kept; the height factor is passed to the base class but not
		// stored.
		this._scale = factor.Width;
		base.ScaleControl(factor, specified);
	}

	#endregion

	//--------------------------------------------------------
	#region event handle

	private void itemListBox_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		// The list box and the collection only differ in count while one of them is being rebuilt,
		// for example during RefreshItemCollection's clear-and-refill or between the two adds in
		// addBtn_Click; loading editors then could index the wrong rule.
		if (this.itemsListBox.Items.Count == this._items.Count)
		{
			int itemSelectedIndex = this.itemsListBox.SelectedIndex;
			if (itemSelectedIndex != -1)
			{
				this.itemsComboBox2.Text = GetDisplyText(this._items[itemSelectedIndex].Operator);
				AppearanceStyleInfo styleInfo = this._items[itemSelectedIndex].CellStyle;
				if (styleInfo is NamedAppearanceStyleInfo)
				{
					this.cellStyleComboBox.Text = "NamedCellStyle";
				}
				else
				{
					this.cellStyleComboBox.Text = "CellStyle";
				}

				// Value kind is chosen from the stored values: a numeric Value1 (int, decimal,
				// float, double or byte) picks the spinners, a DateTime picks the date pickers,
				// anything else the text boxes. Value2 is only looked at when Value1 is null, so
				// Value1 "abc" with Value2 3 still shows text boxes.
				if (IsInteger(this._items[itemSelectedIndex].Value1, this._items[itemSelectedIndex].Value2))
				{
					this.ChangeValueControl(ValueKind.NumericValue, this._items[itemSelectedIndex].Value1, this._items[itemSelectedIndex].Value2);
				}
				else if (IsDateTime(this._items[itemSelectedIndex].Value1, this._items[itemSelectedIndex].Value2))
				{
					this.ChangeValueControl(ValueKind.DateTimeValue, this._items[itemSelectedIndex].Value1, this._items[itemSelectedIndex].Value2);
				}
				else
				{
					this.ChangeValueControl(ValueKind.TextValue, this._items[itemSelectedIndex].Value1, this._items[itemSelectedIndex].Value2);
				}

				// The grid edits the rule's own style object, so property changes land directly in
				// the rule.
				this.cellStylePropertyGrid.SelectedObject = styleInfo;
				this.RefreshPreviewPanel(styleInfo);
			}
		}
		this.ControlEnableChanged();
		// With no selection the grid is cleared so it does not keep editing a rule that was
		// removed or deselected.
		if(this.itemsListBox.SelectedIndex==-1)
			this.cellStylePropertyGrid.SelectedObject = null; 
	}

	private void itemComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		int itemSelectedIndex = this.itemsListBox.SelectedIndex;
	
		// Both a chosen operator and a selected rule are needed; when the combo is filled at
		// start-up no rule is selected and nothing is written.
		if (this.itemsComboBox2.SelectedIndex > -1 && itemSelectedIndex > -1)
		{
			OperatorItem item = this.itemsComboBox2.SelectedItem as OperatorItem;
		
			this._items[itemSelectedIndex].Operator = item.Operator;
			// The operator's ParameterCount attribute decides which inputs are usable: 0 disables
			// the type button and both value panels, 1 enables the first panel only, and 2 or more
			// enables both.
			if (item.ParameterCount == 0)
			{
				this.valueTypeButton.Enabled = false;
				this.param1Panel.Enabled = false;
				this.param2Panel.Enabled = false;
			}
			else if (item.ParameterCount == 1)
			{
				this.valueTypeButton.Enabled = true;
				this.param1Panel.Enabled = true;
				this.param2Panel.Enabled = false;
			}
			else
			{
				this.valueTypeButton.Enabled = true;
				this.param1Panel.Enabled = true;
				this.param2Panel.Enabled = true;
			}
			// Replacing the list entry rebuilds its text so the new operator shows at once.
			this.itemsListBox.Items[itemSelectedIndex] = GetDisplyText(this._items[itemSelectedIndex]);
		}
		this.itemsListBox.Invalidate();
	}

	private void cellStyleComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		if (this.cellStyleComboBox.SelectedItem != null)
		{
			int itemSelectedIndex = this.itemsListBox.SelectedIndex;
			// Switching type swaps the rule's style object: choosing NamedCellStyle on a plain
			// style installs a new named style called "Default", and choosing CellStyle on a named
			// style installs a fresh empty style. In both cases the earlier style settings are
			// dropped; picking the type the rule already has keeps its style.
			if (this.cellStyleComboBox.SelectedItem.ToString() == "NamedCellStyle")
			{
				if (itemSelectedIndex != -1)
				{
					NamedAppearanceStyleInfo namedStyleInfo = this._items[itemSelectedIndex].CellStyle as NamedAppearanceStyleInfo;
					if (namedStyleInfo != null)
					{
						this.cellStylePropertyGrid.SelectedObject = namedStyleInfo;
						this.RefreshPreviewPanel(namedStyleInfo);
					}
					else
					{
						NamedAppearanceStyleInfo newStyle = new NamedAppearanceStyleInfo("Default");
						this.cellStylePropertyGrid.SelectedObject = newStyle;
						this._items[itemSelectedIndex].CellStyle = newStyle;
						this.RefreshPreviewPanel(newStyle);
					}
				}
			}
			else
			{
				if (itemSelectedIndex != -1)
				{
					NamedAppearanceStyleInfo namedInfo = this._items[itemSelectedIndex].CellStyle as NamedAppearanceStyleInfo;
					if (namedInfo != null)
					{
						AppearanceStyleInfo newInfo = new AppearanceStyleInfo();
						this.cellStylePropertyGrid.SelectedObject = newInfo;
						this._items[itemSelectedIndex].CellStyle = newInfo;
						this.RefreshPreviewPanel(newInfo);
					}
					else
					{
						AppearanceStyleInfo info = this._items[itemSelectedIndex].CellStyle;
						this.cellStylePropertyGrid.SelectedObject = info;
						this.RefreshPreviewPanel(info);
					}
				}
			}
		}
	}

	private void addBtn_Click(object sender, System.EventArgs e)
	{
		// The operator comes from parsing the combo's text with GetOperator, so the text must be
		// one of the localized operator names.
		if (!string.IsNullOrEmpty(this.itemsComboBox1.Text))
		{
			AppearanceStyleInfo info = new AppearanceStyleInfo();
			// The preview shows the new rule's empty style straight away.
			this.conditionalStylePanel1.DefaultStyle = info;
			ConditionalStyleItem item = new ConditionalStyleItem(info, GetOperator(this.itemsComboBox1.Text));
			// The list entry is added before the rule, so the selection handler's count check
			// skips syncing until both exist; setting SelectedIndex afterwards loads the new rule
			// into the editors.
			this.itemsListBox.Items.Add(GetDisplyText(item));
			this.Items.Add(item);
			this.itemsListBox.SelectedItems.Clear();
			this.itemsListBox.SelectedIndex = this.itemsListBox.Items.Count - 1;
		}
		this.ControlEnableChanged();
		this.SetFocusControl();
	}

	private void deleteBtn_Click(object sender, System.EventArgs e)
	{
		int selectedIndex = this.itemsListBox.SelectedIndex;
		if (selectedIndex != -1)
		{
			this.itemsListBox.SuspendLayout();
			// Removes from the list box and the collection at the same index each pass, keeping
			// the two aligned; the loop ends when no selected entries remain.
			while (this.itemsListBox.SelectedIndices.Count != 0)
			{
				int index = this.itemsListBox.SelectedIndices[0];
				this.itemsListBox.Items.RemoveAt(index);
				this._items.RemoveAt(index);
			}
			this.itemsListBox.ResumeLayout(true);
			// Keeps the same position selected when an entry still sits there. Example: with 3
			// rules, deleting index 2 leaves 2 and selects index 1; deleting the only rule leaves
			// 0 and sets the selection to -1.
			if (selectedIndex < this.itemsListBox.Items.Count)
			{
				this.itemsListBox.SelectedIndex = selectedIndex;
			}
			else if (selectedIndex == this.itemsListBox.Items.Count)
			{
				this.itemsListBox.SelectedIndex = selectedIndex - 1;
			}
		}
		this.SetFocusControl();
	}

	private void moveDownBtn_Click(object sender, System.EventArgs e)
	{
		int selectedIndex = this.itemsListBox.SelectedIndex;
		if (selectedIndex != -1 && selectedIndex < this.itemsListBox.Items.Count - 1)
		{
			object item = this.itemsListBox.Items[selectedIndex];
			if (item == null)
			{
				item = "";
			}
			// Inserting two places ahead and then removing the original moves the entry down by
			// one. Example: [A,B,C] with A selected becomes [A,B,A,C], then [B,A,C].
			this.itemsListBox.Items.Insert(selectedIndex + 2, item);
			this.itemsListBox.Items.RemoveAt(selectedIndex);

			// The collection gets a clone of the rule, so the object at the new position is not
			// the one that was there before.
			ConditionalStyleItem objItem = this._items[selectedIndex].Clone() as ConditionalStyleItem;
			this._items.Insert(selectedIndex + 2, objItem);
			this._items.RemoveAt(selectedIndex);
			this.itemsListBox.SelectedIndex = selectedIndex + 1;
		}
		this.ControlEnableChanged();
		this.SetFocusControl();
	}

	private void moveUpBtn_Click(object sender, System.EventArgs e)
	{
		int selectedIndex = this.itemsListBox.SelectedIndex;
		// Index 0 cannot move up, and -1 means no selection, so both are skipped by this check.
		if (selectedIndex > 0)
		{
			object item = this.itemsListBox.Items[selectedIndex];
			if (item == null)
			{
				item = "";
			}
			// After inserting one place earlier the original shifts to selectedIndex + 1, which is
			// why that index is removed. Example: [A,B,C] with C selected becomes [A,C,B,C], then
			// [A,C,B].
			this.itemsListBox.Items.Insert(selectedIndex - 1, item);
			this.itemsListBox.Items.RemoveAt(selectedIndex + 1);

			ConditionalStyleItem objItem = this._items[selectedIndex].Clone() as ConditionalStyleItem;
			this._items.Insert(selectedIndex - 1, objItem);
			this._items.RemoveAt(selectedIndex + 1);
			this.itemsListBox.SelectedIndex = selectedIndex - 1;
		}
		this.ControlEnableChanged();
		this.SetFocusControl();
	}

	/// <summary>
	/// Handles the <see cref="Control.Paint"/> event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="T:System.Windows.Forms.PaintEventArgs"/> instance containing the event data.</param>
	private void itemImageButton_Paint(object sender, PaintEventArgs e)
	{
		// Draws a small drop-down arrow in a 9-pixel strip starting 15 pixels from the button's
		// right edge. For the 37 by 22 button: the strip starts at x 22, the tip is at (27,14) and
		// the base runs from (24,10) to (30,10).
		Rectangle rect = this.valueTypeButton.ClientRectangle;
		rect.X = this.valueTypeButton.ClientRectangle.Right - 15;
		rect.Width = 9;
		Brush brush = SystemBrushes.ControlText;
		if (!this.valueTypeButton.Enabled)
		{
			brush = SystemBrushes.GrayText;
		}

		// Math.Max keeps the tip at least 13 pixels down on short buttons.
		Point p = new Point(rect.Left + (rect.Width + 1) / 2, rect.Top + Math.Max((rect.Height + 6) / 2, 13));
		Point p1 = new Point(p.X - 3, p.Y - 3 - 1);
		Point p2 = new Point(p.X + 3, p.Y - 3 - 1);
		Point[] trianglePts = { p1, p2, p };
		e.Graphics.FillPolygon(brush, trianglePts);

		Pen pen = SystemPens.ControlText;
		if (!this.valueTypeButton.Enabled)
		{
			pen = SystemPens.GrayText;
		}
		// The line retraces the triangle's base so its top edge is drawn solid.
		e.Graphics.DrawLine(pen, p1.X, p1.Y, p2.X, p2.Y);
	}

	/// <summary>
	/// Handles the <see cref="Control.Click"/> event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
	private void itemTypeButton_Click(object sender, System.EventArgs e)
	{
		// Opens the type menu just below the button's bottom-left corner, in screen coordinates.
		paramTypeContextMenuStrip.Show(valueTypeButton.PointToScreen(new Point(0, valueTypeButton.ClientRectangle.Bottom)));
	}

	private void stringType_Click(object sender, EventArgs e)
	{
		// The enum value doubles as the image list index, so ValueKind's order must match the
		// image list's order.
		this.valueTypeButton.Image = valueTypeImageList.Images[(int)ValueKind.TextValue];
		ChangeValueControl(ValueKind.TextValue, string.Empty, string.Empty);
		// The change handlers are called directly because resetting the inputs may leave a value
		// unchanged and then raise no event; calling them makes sure the rule receives values of
		// the new type.
		textBox1_TextChanged(sender, e);
		textBox2_TextChanged(sender, e);
	}

	private void numberType_Click(object sender, EventArgs e)
	{
		this.valueTypeButton.Image = valueTypeImageList.Images[(int)ValueKind.NumericValue];
		ChangeValueControl(ValueKind.NumericValue, (Decimal)0, (Decimal)0);
		numericUpDown1_ValueChanged(sender, EventArgs.Empty);
		numericUpDown2_ValueChanged(sender, EventArgs.Empty);
	}

	private void dateTimeType_Click(object sender, EventArgs e)
	{
		this.valueTypeButton.Image = valueTypeImageList.Images[(int)ValueKind.DateTimeValue];
		// The date pickers start at today's date at midnight.
		ChangeValueControl(ValueKind.DateTimeValue, DateTime.Now.Date, DateTime.Now.Date);
		dateTimePicker1_ValueChanged(sender, e);
		dateTimePicker2_ValueChanged(sender, e);
	}

	private void numericUpDown1_ValueChanged(object sender, EventArgs e)
	{
		// DecimalPlaces follows the digits after the point in the invariant text, so the spinner
		// shows the value as typed. Example: 1.250 gives 3 places, 7 gives 0.
		string num = this.numericUpDown1.Value.ToString(CultureInfo.InvariantCulture);
		if (num.Contains("."))
		{
			string[] s = num.Split('.');
			this.numericUpDown1.DecimalPlaces = s[1].Length;
		}
		else
		{
			this.numericUpDown1.DecimalPlaces = 0;
		}
		// Both values are written back from both spinners so the rule stays consistent whichever
		// spinner changed; these handlers write nothing when no rule is selected.
		if (this.itemsListBox.SelectedIndex == -1)
		{
			return;
		}
		// Both values are written as decimals, so a rule edited here stores decimal values even if
		// it held ints before.
		this._items[this.itemsListBox.SelectedIndex].Value1 = this.numericUpDown1.Value;
		this._items[this.itemsListBox.SelectedIndex].Value2 = this.numericUpDown2.Value;
		this.RefreshItemCollection();
	}

	private void numericUpDown2_ValueChanged(object sender, EventArgs e)
	{
		string num = this.numericUpDown2.Value.ToString(CultureInfo.InvariantCulture);
		if (num.Contains("."))
		{
			string[] s = num.Split('.');
			this.numericUpDown2.DecimalPlaces = s[1].Length;
		}
		else
		{
			this.numericUpDown2.DecimalPlaces = 0;
		}
		if (this.itemsListBox.SelectedIndex == -1)
		{
			return;
		}
		this._items[this.itemsListBox.SelectedIndex].Value1 = this.numericUpDown1.Value;
		this._items[this.itemsListBox.SelectedIndex].Value2 = this.numericUpDown2.Value;
		this.RefreshItemCollection();
	}

	private void dateTimePicker1_ValueChanged(object sender, EventArgs e)
	{
		if (this.itemsListBox.SelectedIndex == -1)
		{
			return;
		}
		// Date pickers write DateTime values, which IsDateTime recognizes the next time the rule
		// is selected.
		this._items[this.itemsListBox.SelectedIndex].Value1 = this.dateTimePicker1.Value;
		this._items[this.itemsListBox.SelectedIndex].Value2 = this.dateTimePicker2.Value;
		this.RefreshItemCollection();
	}

	private void dateTimePicker2_ValueChanged(object sender, EventArgs e)
	{
		if (this.itemsListBox.SelectedIndex == -1)
		{
			return;
		}
		this._items[this.itemsListBox.SelectedIndex].Value1 = this.dateTimePicker1.Value;
		this._items[this.itemsListBox.SelectedIndex].Value2 = this.dateTimePicker2.Value;
		this.RefreshItemCollection();
	}

	private void textBox1_TextChanged(object sender, EventArgs e)
	{
		if (this.itemsListBox.SelectedIndex == -1)
		{
			return;
		}
		// Text boxes store strings, including an empty string when the box is cleared.
		this._items[this.itemsListBox.SelectedIndex].Value1 = this.textBox1.Text;
		this._items[this.itemsListBox.SelectedIndex].Value2 = this.textBox2.Text;
		this.RefreshItemCollection();
	}

	private void textBox2_TextChanged(object sender, EventArgs e)
	{
		if (this.itemsListBox.SelectedIndex == -1)
		{
			return;
		}
		this._items[this.itemsListBox.SelectedIndex].Value1 = this.textBox1.Text;
		this._items[this.itemsListBox.SelectedIndex].Value2 = this.textBox2.Text;
		this.RefreshItemCollection();
	}

	private void cellStylePropertyGrid_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
	{
		int itemSelectedIndex = this.itemsListBox.SelectedIndex;
		if (itemSelectedIndex != -1)
		{
			// The preview is refreshed from the rule's current style, which the grid has already
			// changed in place.
			AppearanceStyleInfo styleInfo = Items[itemSelectedIndex].CellStyle;
			this.RefreshPreviewPanel(styleInfo);
		}
		this.conditionalStylePanel1.RefreshPreview();
	}
	#endregion

	//--------------------------------------------------------
	#region private method
	
	private void RefreshItemCollection()
	{
		// Refilling the list clears its selection, so the index is saved first and restored
		// afterwards; restoring it raises the selection handler, which reloads the editors for
		// that rule.
		int lastIndex = this.itemsListBox.SelectedIndex;
		this.itemsListBox.Items.Clear();

		foreach (ConditionalStyleItem item in Items)
		{
			this.itemsListBox.Items.Add(GetDisplyText(item));
		}

		// If nothing was selected but rules exist, the first rule gets selected.
		if ((lastIndex == -1) && (this.itemsListBox.Items.Count > 0))
		{
			this.itemsListBox.SelectedIndex = 0;
		}
		else
		{
			this.itemsListBox.SelectedIndex = lastIndex;
		}
	}

	/// <summary>
	/// Builds the list entry text for a rule; operators with values pass Value1 (and Value2 for the
	/// between forms) into a localized format string.
	/// </summary>
	private static string GetDisplyText(ConditionalStyleItem item)
	{
		switch (item.Operator)
		{
			case ConditionalStyleOperator.IsNull:
				return SpreadResources.ResourceStrings2.GetString("op:IsNullDisplayText");

			case ConditionalStyleOperator.IsNotNull:
				return SpreadResources.ResourceStrings2.GetString("op:IsNotNullDisplayText");

			case ConditionalStyleOperator.IsEmpty:
				return SpreadResources.ResourceStrings2.GetString("op:IsEmptyDispalyText");

			case ConditionalStyleOperator.IsNotEmpty:
				return SpreadResources.ResourceStrings2.GetString("op:IsNotEmptyDisplayText");

			case ConditionalStyleOperator.IsTrue:
				return SpreadResources.ResourceStrings2.GetString("op:IsTrueDisplayText");

			case ConditionalStyleOperator.IsFalse:
				return SpreadResources.ResourceStrings2.GetString("op:IsFalseDisplayText");

			case ConditionalStyleOperator.Between:
				return String.Format(SpreadResources.ResourceStrings2.GetString("op:BetweenDisplayText"), item.Value1,
					item.Value2);
			case ConditionalStyleOperator.NotBetween:
				return String.Format(SpreadResources.ResourceStrings2.GetString("op:NotBetweenDisplayText"), item.Value1,
					item.Value2);
			case ConditionalStyleOperator.Equals:
				return String.Format(SpreadResources.ResourceStrings2.GetString("op:EqualsDisplayText"), item.Value1);

			case ConditionalStyleOperator.NotEquals:
				return String.Format(SpreadResources.ResourceStrings2.GetString("op:NotEqualsDisplayText"), item.Value1);

			case ConditionalStyleOperator.GreaterThan:
				return String.Format(SpreadResources.ResourceStrings2.GetString("op:GreaterThanDisplayText"),
					item.Value1);

			case ConditionalStyleOperator.LessThan:
				return String.Format(SpreadResources.ResourceStrings2.GetString("op:LessThanDisplayText"), item.Value1);

			case ConditionalStyleOperator.GreaterThanOrEquals:
				return String.Format(SpreadResources.ResourceStrings2.GetString("op:GreaterThanOrEqualsDisplayText"),
					item.Value1);

			case ConditionalStyleOperator.LessThanOrEquals:
				return String.Format(SpreadResources.ResourceStrings2.GetString("op:LessThanOrEqualsDisplayText"),
					item.Value1);

			case ConditionalStyleOperator.Contains:
				return String.Format(SpreadResources.ResourceStrings2.GetString("op:ContainsDisplayText"),
					item.Value1);

			case ConditionalStyleOperator.StartsWith:
				return String.Format(SpreadResources.ResourceStrings2.GetString("op:StartsWithDisplayText"),
					item.Value1);

			case ConditionalStyleOperator.EndsWith:
				return String.Format(SpreadResources.ResourceStrings2.GetString("op:EndsWithDisplayText"), item.Value1);

			case ConditionalStyleOperator.IsMatch:
				return String.Format(SpreadResources.ResourceStrings2.GetString("op:IsMatchDisplayText"), item.Value1);

			case ConditionalStyleOperator.IsNotMatch:
				return String.Format(SpreadResources.ResourceStrings2.GetString("op:IsNotMatchDisplayText"), item.Value1);

			// Operators not listed here show a fixed English text.
			default:
				return "Unknown Operator";
		}
	}

	/// <summary>
	/// Gives the short localized operator name used by both combo boxes through
	/// OperatorItem.ToString; GetOperator relies on the same resource keys to reverse it.
	/// </summary>
	private static string GetDisplyText(ConditionalStyleOperator op)
	{
		switch (op)
		{
			case ConditionalStyleOperator.IsNull:
				return SpreadResources.ResourceStrings2.GetString("op:IsNull");

			case ConditionalStyleOperator.IsNotNull:
				return SpreadResources.ResourceStrings2.GetString("op:IsNotNull");

			case ConditionalStyleOperator.IsEmpty:
				return SpreadResources.ResourceStrings2.GetString("op:IsEmpty");

			case ConditionalStyleOperator.IsNotEmpty:
				return SpreadResources.ResourceStrings2.GetString("op:IsNotEmpty");

			case ConditionalStyleOperator.IsTrue:
				return SpreadResources.ResourceStrings2.GetString("op:IsTrue");

			case ConditionalStyleOperator.IsFalse:
				return SpreadResources.ResourceStrings2.GetString("op:IsFalse");

			case ConditionalStyleOperator.Between:
				return SpreadResources.ResourceStrings2.GetString("op:Between");

			case ConditionalStyleOperator.NotBetween:
				return SpreadResources.ResourceStrings2.GetString("op:NotBetween");

			case ConditionalStyleOperator.Equals:
				return SpreadResources.ResourceStrings2.GetString("op:Equals");

			case ConditionalStyleOperator.NotEquals:
				return SpreadResources.ResourceStrings2.GetString("op:NotEquals");

			case ConditionalStyleOperator.GreaterThan:
				return SpreadResources.ResourceStrings2.GetString("op:GreaterThan");

			case ConditionalStyleOperator.LessThan:
				return SpreadResources.ResourceStrings2.GetString("op:LessThan");

			case ConditionalStyleOperator.GreaterThanOrEquals:
				return SpreadResources.ResourceStrings2.GetString("op:GreaterThanOrEquals");

			case ConditionalStyleOperator.LessThanOrEquals:
				return SpreadResources.ResourceStrings2.GetString("op:LessThanOrEquals");

			case ConditionalStyleOperator.Contains:
				return SpreadResources.ResourceStrings2.GetString("op:Contains");

			case ConditionalStyleOperator.StartsWith:
				return SpreadResources.ResourceStrings2.GetString("op:StartsWith");

			case ConditionalStyleOperator.EndsWith:
				return SpreadResources.ResourceStrings2.GetString("op:EndsWith");

			case ConditionalStyleOperator.IsMatch:
				return SpreadResources.ResourceStrings2.GetString("op:IsMatch");

			case ConditionalStyleOperator.IsNotMatch:
				return SpreadResources.ResourceStrings2.GetString("op:IsNotMatch");

			default:
				return "Unknown Operator";
		}
	}

	/// <summary>
	/// Compares the text with each localized operator name in turn and returns the first match. A
	/// text that matches none throws ArgumentException, with the text passed as the parameter name.
	/// </summary>
	private static ConditionalStyleOperator GetOperator(string opString)
	{
		if (SpreadResources.ResourceStrings2.GetString("op:IsNull") == opString)
		{
			return ConditionalStyleOperator.IsNull;
		}
		if (SpreadResources.ResourceStrings2.GetString("op:IsNotNull") == opString)
		{
			return ConditionalStyleOperator.IsNotNull;
		}
		if (SpreadResources.ResourceStrings2.GetString("op:IsEmpty") == opString)
		{
			return ConditionalStyleOperator.IsEmpty;
		}
		if (SpreadResources.ResourceStrings2.GetString("op:IsNotEmpty") == opString)
		{
			return ConditionalStyleOperator.IsNotEmpty;
		}
		if (SpreadResources.ResourceStrings2.GetString("op:IsTrue") == opString)
		{
			return ConditionalStyleOperator.IsTrue;
		}
		if (SpreadResources.ResourceStrings2.GetString("op:IsFalse") == opString)
		{
			return ConditionalStyleOperator.IsFalse;
		}
		if (SpreadResources.ResourceStrings2.GetString("op:Between") == opString)
		{
			return ConditionalStyleOperator.Between;
		}
		if (SpreadResources.ResourceStrings2.GetString("op:NotBetween") == opString)
		{
			return ConditionalStyleOperator.NotBetween;
		}
		if (SpreadResources.ResourceStrings2.GetString("op:Equals") == opString)
		{
			return ConditionalStyleOperator.Equals;
		}
		if (SpreadResources.ResourceStrings2.GetString("op:NotEquals") == opString)
		{
			return ConditionalStyleOperator.NotEquals;
		}
		if (SpreadResources.ResourceStrings2.GetString("op:GreaterThan") == opString)
		{
			return ConditionalStyleOperator.GreaterThan;
		}
		if (SpreadResources.ResourceStrings2.GetString("op:LessThan") == opString)
		{
			return ConditionalStyleOperator.LessThan;
		}
		if (SpreadResources.ResourceStrings2.GetString("op:GreaterThanOrEquals") == opString)
		{
			return ConditionalStyleOperator.GreaterThanOrEquals;
		}
		if (SpreadResources.ResourceStrings2.GetString("op:LessThanOrEquals") == opString)
		{
			return ConditionalStyleOperator.LessThanOrEquals;
		}
		if (SpreadResources.ResourceStrings2.GetString("op:Contains") == opString)
		{
			return ConditionalStyleOperator.Contains;
		}
		if (SpreadResources.ResourceStrings2.GetString("op:StartsWith") == opString)
		{
			return ConditionalStyleOperator.StartsWith;
		}
		if (SpreadResources.ResourceStrings2.GetString("op:EndsWith") == opString)
		{
			return ConditionalStyleOperator.EndsWith;
		}
		if (SpreadResources.ResourceStrings2.GetString("op:IsMatch") == opString)
		{
			return ConditionalStyleOperator.IsMatch;
		}
		if (SpreadResources.ResourceStrings2.GetString("op:IsNotMatch") == opString)
		{
			return ConditionalStyleOperator.IsNotMatch;
		}
		throw new ArgumentException("Not exists this operator", opString);
	}

	/// <summary>
	/// Sets enabled states from the list state. Move buttons are off with zero or one rule or when
	/// several entries are selected; at the first position only Move Down is on, and at the last
	/// only Move Up.
	/// </summary>
	private void ControlEnableChanged()
	{
		int selectedIndex = this.itemsListBox.SelectedIndex;
		if ((this.itemsListBox.Items.Count == 0) || (this.itemsListBox.Items.Count == 1) || (this.itemsListBox.SelectedIndices.Count > 1))
		{
			this.moveDownBtn.Enabled = false;
			this.moveUpBtn.Enabled = false;
		}
		else if (selectedIndex == 0)
		{
			this.moveUpBtn.Enabled = false;
			this.moveDownBtn.Enabled = true;
		}
		else if (selectedIndex == this.itemsListBox.Items.Count - 1)
		{
			this.moveDownBtn.Enabled = false;
			this.moveUpBtn.Enabled = true;
		}
		else
		{
			this.moveDownBtn.Enabled = true;
			this.moveUpBtn.Enabled = true;
		}

		// With rules present but none selected, the delete button keeps whatever state it had
		// before.
		if (selectedIndex != -1)
		{
			this.deleteBtn.Enabled = true;
		}
		else if (this.itemsListBox.Items.Count == 0)
		{
			this.deleteBtn.Enabled = false;
		}

		// An empty list disables every editor on the right and resets the preview to the default
		// style.
		if (this.itemsListBox.Items.Count == 0)
		{
			this.conditionGroupBox.Enabled = false;
			this.cellStyleComboBox.Enabled = false;
			this.cellStyleLabel.Enabled = false;
			this.cellStylePropertyGrid.Enabled = false;
			this.conditionalStylePanel1.DefaultStyle = AppearanceStyleInfo.DefaultStyle;
			this.conditionalStylePanel1.Enabled = false;
		}
		else
		{
			this.conditionGroupBox.Enabled = true;
			this.cellStyleComboBox.Enabled = true;
			this.cellStyleLabel.Enabled = true;
			this.cellStylePropertyGrid.Enabled = true;
			this.conditionalStylePanel1.Enabled = true;
		}
	}
	
	/// <summary>
	/// Both combo boxes are filled with one entry for every operator in the enum, in declaration
	/// order.
	/// </summary>
	private void InitItemCollection()
	{
		foreach (ConditionalStyleOperator op in Enum.GetValues(typeof(ConditionalStyleOperator)))
		{
			this.itemsComboBox1.Items.Add(new OperatorItem(op));
			this.itemsComboBox2.Items.Add(new OperatorItem(op));
		}
		// At construction the list box is empty, so both combos start on the IsEmpty operator;
		// assigning Text on a drop-down list selects the entry whose text matches.
		if (this.itemsListBox.Items.Count > 0)
		{
			string item = GetDisplyText(this._items[0].Operator);
			this.itemsComboBox1.Text = item;
			this.itemsComboBox2.Text = item;
		}
		else
		{
			string item = GetDisplyText(ConditionalStyleOperator.IsEmpty);
			this.itemsComboBox1.Text = item;
			this.itemsComboBox2.Text = item;
		}
	}

	private static bool IsInteger(object value1, object value2)
	{
		bool flag2 = false;
		bool flag = false;
		if (value1 != null)
		{
			if (((value1 is int) || (value1 is decimal)) || ((value1 is float) || (value1 is double)) || (value1 is byte))
			{
				flag2 = true;
			}
		}
		else if (value2 != null && ((((value2 is int) || (value2 is decimal)) || ((value2 is float) || (value2 is double))) || (value2 is byte)))
		{
			flag = true;
		}
		return (flag | flag2);
	}

	private static bool IsDateTime(object value1, object value2)
	{
		bool flag2 = false;
		bool flag = false;
		if (value1 != null)
		{
			if (value1 is DateTime)
			{
				flag2 = true;
			}
		}
		else if (value2 != null && value2 is DateTime)
		{
			flag = true;
		}
		return (flag | flag2);
	}

	/// <summary>
	/// Focus goes to the first visible, enabled first-value input, trying text box, spinner and
	/// then date picker; if none qualifies it goes to the style grid.
	/// </summary>
	private void SetFocusControl()
	{
		if (this.textBox1.Visible && this.textBox1.Enabled)
		{
			this.textBox1.Focus();
		}
		else if (this.numericUpDown1.Visible && this.numericUpDown1.Enabled)
		{
			this.numericUpDown1.Focus();
		}
		else if (this.dateTimePicker1.Visible && this.dateTimePicker1.Enabled)
		{
			this.dateTimePicker1.Focus();
		}
		else
		{
			this.cellStylePropertyGrid.Focus();
		}
	}

	/// <summary>
	/// Shows only the input pair for the chosen kind, loads the given values into it and sets the
	/// type button image. Setting these values raises the inputs' change handlers, which write both
	/// values back to the selected rule and rebuild the list.
	/// </summary>
	private void ChangeValueControl(ValueKind controlType, object value1, object value2)
	{
		if (controlType == ValueKind.TextValue)
		{
			this.textBox1.Visible = true;
			this.textBox2.Visible = true;
			// A value that is not a string, such as a number, turns into null here and the box
			// ends up empty.
			this.textBox1.Text = value1 as string;
			this.textBox2.Text = value2 as string;
			this.numericUpDown1.Visible = false;
			this.numericUpDown2.Visible = false;
			this.dateTimePicker1.Visible = false;
			this.dateTimePicker2.Visible = false;
			this.valueTypeButton.Image = this.valueTypeImageList.Images[0];
		}
		else if (controlType == ValueKind.NumericValue)
		{
			this.numericUpDown1.Visible = true;
			this.numericUpDown2.Visible = true;
			if (value1 != null)
			{
				// Numbers are turned into text and parsed back as decimal; a null value gives
				// zero.
				this.numericUpDown1.Value = Decimal.Parse(value1.ToString());
			}
			else
			{
				this.numericUpDown1.Value = decimal.Zero;
			}
			if (value2 != null)
			{
				this.numericUpDown2.Value = Decimal.Parse(value2.ToString());
			}
			else
			{
				this.numericUpDown2.Value = decimal.Zero;
			}
			this.textBox1.Visible = false;
			this.textBox2.Visible = false;
			this.dateTimePicker1.Visible = false;
			this.dateTimePicker2.Visible = false;
			this.valueTypeButton.Image = this.valueTypeImageList.Images[1];
		}
		else if (controlType == ValueKind.DateTimeValue)
		{
			this.dateTimePicker1.Visible = true;
			this.dateTimePicker2.Visible = true;
			if (value1 != null)
			{
				// Values are turned into text and parsed as DateTime; a null value gives today's
				// date at midnight.
				this.dateTimePicker1.Value = DateTime.Parse(value1.ToString());
			}
			else
			{
				this.dateTimePicker1.Value = DateTime.Now.Date;
			}
			if (value2 != null)
			{
				this.dateTimePicker2.Value = DateTime.Parse(value2.ToString());
			}
			else
			{
				this.dateTimePicker2.Value = DateTime.Now.Date;
			}
			this.textBox1.Visible = false;
			this.textBox2.Visible = false;
			this.numericUpDown1.Visible = false;
			this.numericUpDown2.Visible = false;
			this.valueTypeButton.Image = this.valueTypeImageList.Images[2];
		}
	}

	/// <summary>
	/// A named style is not shown directly: the preview falls back to the default style, while any
	/// other style is shown as it stands.
	/// </summary>
	private void RefreshPreviewPanel(AppearanceStyleInfo styleInfo)
	{
		NamedAppearanceStyleInfo namedStyleInfo = styleInfo as NamedAppearanceStyleInfo;
		if (namedStyleInfo != null)
		{
			this.conditionalStylePanel1.DefaultStyle = AppearanceStyleInfo.DefaultStyle;
		}
		else
		{
			this.conditionalStylePanel1.DefaultStyle = styleInfo;
		}
	}

	#endregion

	//--------------------------------------------------------
	#region Operators

	private class OperatorItem
	{
		private ConditionalStyleOperator _operator;
		private FieldInfo _field;

		public OperatorItem(ConditionalStyleOperator op)
		{
			_operator = op;
		}

		/// <summary>
		/// The matching enum field is looked up once and then cached.
		/// </summary>
		private FieldInfo Field
		{
			get
			{
				if (this._field == null)
				{
					this._field = GetFieldInfo(this._operator);
				}
				return this._field;
			}
		}

		public ConditionalStyleOperator Operator
		{
			get { return this._operator; }
		}

		/// <summary>
		/// Returns the Count of the first ParameterCountAttribute found on the enum field; each
		/// operator field is expected to carry one.
		/// </summary>
		public int ParameterCount
		{
			get
			{
				ParameterCountAttribute attri = null;
				object[] obj = Field.GetCustomAttributes(false);
				foreach (object obj2 in obj)
				{
					attri = obj2 as ParameterCountAttribute;
					if (attri != null)
					{
						break;
					}
				}
				return attri.Count;
			}
		}

		/// <summary>
		/// Returns the ResxName of the first DisplayTextAttribute found on the enum field.
		/// </summary>
		public string DisplayText
		{
			get
			{
				DisplayTextAttribute attri = null;
				object[] obj = Field.GetCustomAttributes(false);
				foreach (object obj2 in obj)
				{
					attri = obj2 as DisplayTextAttribute;
					if (attri != null)
					{
						break;
					}
				}
				return attri.ResxName;
			}
		}

		/// <summary>
		/// Matches by integer value across the enum's public static fields and returns null when no
		/// field has that value.
		/// </summary>
		private static FieldInfo GetFieldInfo(ConditionalStyleOperator value)
		{
			FieldInfo[] fieldInfos = typeof(ConditionalStyleOperator).GetFields(BindingFlags.Static | BindingFlags.Public);
			foreach (FieldInfo fieldInfo in fieldInfos)
			{
				if ((int)fieldInfo.GetValue(null) == (int)value)
				{
					return fieldInfo;
				}
			}
			return null;
		}

		/// <summary>
		/// The text shown in both combo boxes; GetOperator turns this text back into an operator
		/// when a rule is added.
		/// </summary>
		public override string ToString()
		{
			string dispText = GetDisplyText(this.Operator);
			if (!string.IsNullOrEmpty(dispText))
			{
				return dispText;
			}
			return string.Empty;
		}
	}
	#endregion

	/// <summary>
	/// The order must stay text, number, date, matching image list indices 0, 1 and 2 set in the
	/// designer, because the values are cast straight to image indices.
	/// </summary>
	private enum ValueKind
	{
		TextValue, NumericValue, DateTimeValue,
	} 
}
