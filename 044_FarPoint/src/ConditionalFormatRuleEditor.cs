/*
 * Hosts a user control that edits an ordered list of conditional style items, each pairing an
 * operator, up to two comparison values and an appearance style. The list box rows and
 * m_itemCollection are kept index for index, and nearly every handler reads the list box's
 * SelectedIndex and writes straight into the matching item, then RefreshItems rebuilds the row
 * text and restores the selection. The operator combo box decides, through each operator's Order
 * attribute, how many value editors are enabled, and the value-type menu swaps which of three
 * editor pairs (text, number, date) is shown. The property grid edits the selected item's style in
 * place, and the preview panel is fed that style unless it is a named style.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using FarPoint.Win.Spread;
using System.Globalization;
using System.Windows.Forms;
using System.Reflection;

internal partial class ConditionalFormatRuleEditor : UserControl, IItemCollectionHolder<ConditionalStyleItem>
{
  /// <summary>
  /// Edited items; handlers index this collection and the list box rows with the same
  /// SelectedIndex, so the two must stay in step.
  /// </summary>
  private ConditionalStyleItemCollection m_itemCollection;
  private ServiceContainer m_serviceContainer;

  /// <summary>
  /// Handed to the collection's constructor; the control does not read it again.
  /// </summary>
  private ConditionalStyleInfo m_template = new ConditionalStyleInfo();
  /// <summary>
  /// Set from the width factor of the most recent ScaleControl call; 1 means unscaled.
  /// </summary>
  private float m_scaleFactor = 1f;
  
  /// <summary>
  /// Order matters: InitializeComponent must run first because every later step touches
  /// designer-created controls, and the collection must exist before LoadResource reads it.
  /// </summary>
  public ConditionalFormatRuleEditor(ServiceContainer serviceContainer)
  {
    InitializeComponent();
   
    m_serviceContainer = serviceContainer;
    m_itemCollection = new ConditionalStyleItemCollection(m_template);

    // NumericUpDown defaults to the range 0 to 100; widening both boxes to the full decimal range
    // lets negative and large stored numbers be assigned to Value without an
    // ArgumentOutOfRangeException.
    m_numericUpDown1.Minimum = decimal.MinValue;
    m_numericUpDown1.Maximum = decimal.MaxValue;
    m_numericUpDown2.Minimum = decimal.MinValue;
    m_numericUpDown2.Maximum = decimal.MaxValue;

    // Runs while the list box is still empty, so both operator combo boxes start on the IsEmpty
    // display text.
    LoadResource();

    // Setting this selects the matching entry, but the change handler finds no selected row yet
    // and does nothing.
    this.m_cellStyleComboBox.Text = "CellStyle";

    // Labels are replaced with localised strings from the resources, overriding the designer's
    // text.
    this.m_conditionLabel.Text = SpreadResources.Strings.GetString("ConditionalFormattingRuleEditorForm:ConditionLabel");
    this.m_conditionGroupBox.Text = SpreadResources.Strings.GetString("ConditionalFormattingRuleEditorForm:ConditionGroupBox");
    this.m_cellValueLabel.Text = SpreadResources.Strings.GetString("ConditionalFormattingRuleEditorForm:CellValueLabel");
    this.m_cellStyleLabel.Text = SpreadResources.Strings.GetString("ConditionalFormattingRuleEditorForm:CellStyleLabel");
    m_addBtn.Text = SpreadResources.Strings.GetString("Editor:AddButton");

    // With no rows this disables the move and delete buttons, the condition group, the style
    // controls and the preview until an item is added.
    InitialControlItems();

    //add site
    DesignSite2 site = new DesignSite2();
    // Gives the property grid a site whose services are the same container passed to this control.
    site.Services = serviceContainer;
    m_cellStylePropertyGrid.Site = site;
  }

  /// <summary>
  /// The getter returns the live collection, so changes made through it act on the editor directly.
  /// </summary>
  public Collection<ConditionalStyleItem> Items
  {
    get { return m_itemCollection; }
    // Appends a clone of each incoming item to the current contents instead of replacing them, so
    // later edits never touch the caller's items; the list box is then rebuilt.
    set
    {
      foreach (ConditionalStyleItem item in value)
      {
        ConditionalStyleItem copyItem = item.Clone() as ConditionalStyleItem;
        m_itemCollection.Add(copyItem);
      }
      RefreshItems();
    }
  }

  [Browsable(false),
  DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public ServiceContainer Services
  {
    get { return m_serviceContainer; }
  }

  /// <summary>
  /// Returns the Cell registered in the service container, or null when none is registered or the
  /// service is not a Cell.
  /// </summary>
  private Cell EditingCell
  {
    get
    {
      Cell cell = Services.GetService(typeof(Cell)) as Cell;
      if (cell != null)
      {
        return cell;
      }
      return null;
    }
  }

  /// <summary>
  /// Records the width factor before the base class scales the child controls.
  /// </summary>
  protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
  {
    m_scaleFactor = factor.Width;
    base.ScaleControl(factor, specified);
  }

  /// <summary>
  /// Loads the selected item into the editors: operator text, style kind, the value editor pair
  /// chosen from the value types, and the style in the grid and preview.
  /// </summary>
  private void m_itemsListBox_SelectedIndexChanged(object sender, EventArgs e)
  {
    // Counts differ while rows are being rebuilt or removed (RefreshItems clears the rows first,
    // delete removes the row before the item), and loading is skipped then because row and item
    // indexes would not match.
    if (m_itemsListBox.Items.Count == m_itemCollection.Count)
    {
      int selectedIndex = m_itemsListBox.SelectedIndex;
      if (selectedIndex != -1)
      {
        ConditionalStyleItem item = m_itemCollection[selectedIndex];
        m_itemsComboBox2.Text = OperatorToDisplayText(item.Operator);

        AppearanceStyleInfo style = item.CellStyle;
        if (style is NamedAppearanceStyleInfo)
        {
          this.m_cellStyleComboBox.Text = "NamedCellStyle";
        }
        else
        {
          this.m_cellStyleComboBox.Text = "CellStyle";
        }

        // Numeric values win over DateTime, and anything else, including two null values, falls
        // back to the text boxes.
        if (IsNumericValueType(item.Value1, item.Value2))
        {
          ChangeParamControlByValueType(ValueKind.Number, item.Value1, item.Value2);
        }
        else if (IsDateTimeValueType(item.Value1, item.Value2))
        {
          ChangeParamControlByValueType(ValueKind.DateTime, item.Value1, item.Value2);
        }
        else
        {
          ChangeParamControlByValueType(ValueKind.Text, item.Value1, item.Value2);
        }

        m_cellStylePropertyGrid.SelectedObject = style;
        AdjustCellStylePanel(style);
      }
    }

    // Runs on every selection change, including one to -1, so button and panel states follow the
    // current selection.
    InitialControlItems();
    if (m_itemsListBox.SelectedIndex == -1)
    {
      m_cellStylePropertyGrid.SelectedObject = null;
    }
  }

  /// <summary>
  /// Writes the chosen operator into the selected item and enables the value editors by the
  /// operator's Order: 0 enables none, 1 enables the type button and the first value, and any
  /// higher Order, such as 2, also enables the second value.
  /// </summary>
  private void m_itemsComboBox2_SelectedIndexChanged(object sender, EventArgs e)
  {
    int selectedIndex = m_itemsListBox.SelectedIndex;
    if (m_itemsComboBox2.SelectedIndex > -1 && selectedIndex > -1)
    {
      OperatorItem selectedItem = m_itemsComboBox2.SelectedItem as OperatorItem;
      m_itemCollection[selectedIndex].Operator = selectedItem.Operator;

      if (selectedItem.Order == 0)
      {
        m_valueTypeButton.Enabled = false;
        m_param1Panel.Enabled = false;
        m_param2Panel.Enabled = false;
      }
      else if (selectedItem.Order == 1)
      {
        m_valueTypeButton.Enabled = true;
        m_param1Panel.Enabled = true;
        m_param2Panel.Enabled = false;
      }
      else
      {
        m_valueTypeButton.Enabled = true;
        m_param1Panel.Enabled = true;
        m_param2Panel.Enabled = true;
      }
      // Rewrites only this row so it shows the new operator together with the item's existing
      // values.
      m_itemsListBox.Items[selectedIndex] = ConditionalStyleItemToListItemText(m_itemCollection[selectedIndex]);
    }

    m_itemsListBox.Invalidate();
  }

  /// <summary>
  /// Switches the selected item's style between named and plain kinds. Choosing named keeps an
  /// existing named style or assigns a new one named "Default"; choosing plain replaces a named
  /// style with a new AppearanceStyleInfo, otherwise keeps the current style.
  /// </summary>
  private void m_cellStyleComboBox_SelectedIndexChanged(object sender, EventArgs e)
  {
    if (m_cellStyleComboBox.SelectedItem != null)
    {
      int selectedIndex = m_itemsListBox.SelectedIndex;
      if (m_cellStyleComboBox.SelectedItem.ToString() == "NamedCellStyle")
      {
        if (selectedIndex != -1)
        {
          NamedAppearanceStyleInfo namedCellStyle = m_itemCollection[selectedIndex].CellStyle as NamedAppearanceStyleInfo;
										
					if (namedCellStyle != null)
					{
						m_cellStylePropertyGrid.SelectedObject = namedCellStyle;
						AdjustCellStylePanel(namedCellStyle);
						return;
					}
					//create new style
					NamedAppearanceStyleInfo newStyle = new NamedAppearanceStyleInfo("Default");
					m_cellStylePropertyGrid.SelectedObject = newStyle;
					m_itemCollection[selectedIndex].CellStyle = newStyle;
					AdjustCellStylePanel(newStyle);
        }
      }
      else
      {
        if (selectedIndex != -1)
        {
          //convert new cell style
          NamedAppearanceStyleInfo cellStyle = m_itemCollection[selectedIndex].CellStyle as NamedAppearanceStyleInfo;
          if (cellStyle != null)
          {
            AppearanceStyleInfo newStyle = new AppearanceStyleInfo();
            m_cellStylePropertyGrid.SelectedObject = newStyle;
            m_itemCollection[selectedIndex].CellStyle = newStyle;
            AdjustCellStylePanel(newStyle);
            return;
          }

          AppearanceStyleInfo defaultCellStyle = m_itemCollection[selectedIndex].CellStyle;
          m_cellStylePropertyGrid.SelectedObject = defaultCellStyle;
          AdjustCellStylePanel(defaultCellStyle);
        }
      }
    }
  }
  
  /// <summary>
  /// Adds an item with a new empty style and the operator shown in the first combo box. The row is
  /// added before the item, and selecting the new last row afterwards loads it into the editors
  /// once both counts match. DisplayTextToOperator throws when the text matches no operator, so the
  /// empty-text check guards the common case.
  /// </summary>
  private void m_addBtn_Click(object sender, EventArgs e)
  {
    if (!string.IsNullOrEmpty(m_itemsComboBox1.Text))
    {
      AppearanceStyleInfo style = new AppearanceStyleInfo();
      m_preview.PreviewStyle = style;
      ConditionalStyleItem item = new ConditionalStyleItem(style, DisplayTextToOperator(m_itemsComboBox1.Text));
      m_itemsListBox.Items.Add(ConditionalStyleItemToListItemText(item));
      this.Items.Add(item);

      m_itemsListBox.SelectedItems.Clear();
      m_itemsListBox.SelectedIndex = m_itemsListBox.Items.Count - 1;
    }

    InitialControlItems();
    FocusNextControl();
  }

  /// <summary>
  /// Removes selected rows by always taking SelectedIndices[0], the lowest still selected; each
  /// removal shifts later rows down, so the loop ends once nothing is selected. The row and the
  /// item at the same index are removed together to keep them aligned.
  /// </summary>
  private void m_deleteBtn_Click(object sender, EventArgs e)
  {
    int selectedIndex = m_itemsListBox.SelectedIndex;
    if (selectedIndex != -1)
    {
      m_itemsListBox.SuspendLayout();
      while (m_itemsListBox.SelectedIndices.Count != 0)
      {
        int index = m_itemsListBox.SelectedIndices[0];
        m_itemsListBox.Items.RemoveAt(index);
        m_itemCollection.RemoveAt(index);
      }
      m_itemsListBox.ResumeLayout(true);
      // Reselects at the old index, or the row before it when the old index fell off the end; e.g.
      // with 3 rows and row 2 deleted, count becomes 2, equal to the old index, so row 1 is
      // selected.
      if (selectedIndex < m_itemsListBox.Items.Count)
      {
        m_itemsListBox.SelectedIndex = selectedIndex;
      }
      else if (selectedIndex == m_itemsListBox.Items.Count)
      {
        m_itemsListBox.SelectedIndex = (selectedIndex - 1);
      }
    }
    FocusNextControl();
  }

  /// <summary>
  /// Moves the selected item one place down by inserting it two places ahead and removing the
  /// original. E.g. rows A,B,C with A at 0: inserting at 2 gives A,B,A,C and removing 0 gives
  /// B,A,C. The collection receives a clone at the new place, not the same instance.
  /// </summary>
  private void m_moveDownBtn_Click(object sender, EventArgs e)
  {
    int selectedIndex = m_itemsListBox.SelectedIndex;
    if (selectedIndex != -1 && selectedIndex < m_itemsListBox.Items.Count - 1)
    {
      object selectedText = m_itemsListBox.Items[selectedIndex];
      if (selectedText == null)
      {
        selectedText = "";
      }
      m_itemsListBox.Items.Insert(selectedIndex + 2, selectedText);
      m_itemsListBox.Items.RemoveAt(selectedIndex);
      ConditionalStyleItem copyItem = m_itemCollection[selectedIndex].Clone() as ConditionalStyleItem;
      m_itemCollection.Insert(selectedIndex + 2, copyItem);
      m_itemCollection.RemoveAt(selectedIndex);
      m_itemsListBox.SelectedIndex = selectedIndex + 1;
    }

    InitialControlItems();
    FocusNextControl();
  }

  /// <summary>
  /// Moves up by inserting at index-1 and removing the original, which the insert shifted to
  /// index+1. E.g. rows A,B,C with C at 2: inserting at 1 gives A,C,B,C and removing 3 gives A,C,B.
  /// </summary>
  private void m_moveUpBtn_Click(object sender, EventArgs e)
  {
    int selectedIndex = m_itemsListBox.SelectedIndex;
    if (selectedIndex > 0)
    {
      object selectedText = m_itemsListBox.Items[selectedIndex];
      if (selectedText == null)
      {
        selectedText = "";
      }
      m_itemsListBox.Items.Insert(selectedIndex - 1, selectedText);
      m_itemsListBox.Items.RemoveAt(selectedIndex + 1);
      ConditionalStyleItem copyItem = m_itemCollection[selectedIndex].Clone() as ConditionalStyleItem;
      m_itemCollection.Insert(selectedIndex - 1, copyItem);
      m_itemCollection.RemoveAt(selectedIndex + 1);
      m_itemsListBox.SelectedIndex = selectedIndex - 1;
    }

    InitialControlItems();
    FocusNextControl();
  }

  /// <summary>
  /// Draws a small down-pointing triangle at the button's right edge to show it opens a menu, grey
  /// when disabled. For a 22-pixel-high button, bounds start 15 pixels from the right with width 9,
  /// so the tip is at (Right-10, 14) and the base runs from (Right-13, 10) to (Right-7, 10).
  /// </summary>
  private void m_valueTypeButton_Paint(object sender, PaintEventArgs e)
  {
    //Draw paint test for dropdown button

    Rectangle bounds = m_valueTypeButton.ClientRectangle;
    bounds.X = m_valueTypeButton.ClientRectangle.Right - 15;
    bounds.Width = 9;

    Brush brush = SystemBrushes.ControlText;
    if (!m_valueTypeButton.Enabled)
      brush = SystemBrushes.GrayText;

    // The vertical position is at least 13, so on short buttons the tip does not rise above that
    // line.
    Point pt = new Point(bounds.Left + (bounds.Width + 1) / 2,
                         bounds.Top + Math.Max((bounds.Height + 6) / 2, 13));

    Point ptL = new Point(pt.X - 3, pt.Y - 3 - 1);
    Point ptR = new Point(pt.X + 3, pt.Y - 3 - 1);
    Point[] points = new Point[] { ptL, ptR, pt };
    e.Graphics.FillPolygon(brush, points);

    Pen pen = SystemPens.ControlText;
    if (!m_valueTypeButton.Enabled)
      pen = SystemPens.GrayText;

    // Strokes the base edge of the filled triangle in the matching colour.
    e.Graphics.DrawLine(pen, ptL.X, ptL.Y, ptR.X, ptR.Y);
  }

  /// <summary>
  /// Opens the type menu just below the button's bottom-left corner; the button's ContextMenuStrip
  /// also opens the same menu on right-click.
  /// </summary>
  private void m_valueTypeButton_Click(object sender, EventArgs e)
  {
    m_paramTypeContextMenuStrip.Show(m_valueTypeButton.PointToScreen(new Point(0, m_valueTypeButton.ClientRectangle.Bottom)));
  }

  /// <summary>
  /// Switches to the text editors with both values cleared, then calls both text handlers so the
  /// empty strings are written into the selected item.
  /// </summary>
  private void m_stringType_Click(object sender, EventArgs e)
  {
    m_valueTypeButton.Image = m_valueTypeImageList.Images[0];
    ChangeParamControlByValueType(ValueKind.Text, string.Empty, string.Empty);
    m_textBox1_TextChanged(sender, e);
    m_textBox2_TextChanged(sender, e);
  }

  /// <summary>
  /// Switches to the number editors with both values reset to 0 and stores them through the
  /// ValueChanged handlers.
  /// </summary>
  private void m_numberType_Click(object sender, EventArgs e)
  {
    m_valueTypeButton.Image = m_valueTypeImageList.Images[1];
    ChangeParamControlByValueType(ValueKind.Number, (decimal)0, (decimal)0);
    m_numericUpDown1_ValueChanged(sender, EventArgs.Empty);
    m_numericUpDown2_ValueChanged(sender, EventArgs.Empty);
  }

  /// <summary>
  /// Switches to the date editors, both set to today's date at midnight, and stores them through
  /// the ValueChanged handlers.
  /// </summary>
  private void m_dateTimeType_Click(object sender, EventArgs e)
  {
    m_valueTypeButton.Image = m_valueTypeImageList.Images[2];
    ChangeParamControlByValueType(ValueKind.DateTime, DateTime.Now.Date, DateTime.Now.Date);
    m_dateTimePicker1_ValueChanged(sender, e);
    m_dateTimePicker2_ValueChanged(sender, e);
  }

  /// <summary>
  /// Matches DecimalPlaces to the digits after the point so the value shows at full precision:
  /// decimal keeps its scale, so 12.50 formats invariantly as "12.50" giving 2 places, while 7
  /// gives 0. The invariant culture guarantees the '.' separator being searched for.
  /// </summary>
  private void m_numericUpDown1_ValueChanged(object sender, EventArgs e)
  {
    string s = m_numericUpDown1.Value.ToString(CultureInfo.InvariantCulture);
    if (s.Contains("."))
    {
      string[] parts = s.Split('.');
      m_numericUpDown1.DecimalPlaces = parts[1].Length;
        }
          else
          {
      m_numericUpDown1.DecimalPlaces = 0;
          }

    (m_itemCollection[m_itemsListBox.SelectedIndex]).Value1 = m_numericUpDown1.Value;
    (m_itemCollection[m_itemsListBox.SelectedIndex]).Value2 = m_numericUpDown2.Value;
    // Both editor values are stored together, so Value1 and Value2 are numbers after any change,
    // and the list is rebuilt so the row shows them.
    RefreshItems();
  }

  /// <summary>
  /// Same precision rule and store as the first number box, applied to the second.
  /// </summary>
  private void m_numericUpDown2_ValueChanged(object sender, EventArgs e)
  {
    string s = m_numericUpDown2.Value.ToString(CultureInfo.InvariantCulture);
    if (s.Contains("."))
    {
      string[] parts = s.Split('.');
      m_numericUpDown2.DecimalPlaces = parts[1].Length;
          }
          else
          {
      m_numericUpDown2.DecimalPlaces = 0;
          }

    (m_itemCollection[m_itemsListBox.SelectedIndex]).Value1 = m_numericUpDown1.Value;
    (m_itemCollection[m_itemsListBox.SelectedIndex]).Value2 = m_numericUpDown2.Value;
    RefreshItems();
  }

  /// <summary>
  /// Stores both pickers' values, so Value1 and Value2 are both DateTime after any change, then
  /// rebuilds the rows.
  /// </summary>
  private void m_dateTimePicker1_ValueChanged(object sender, EventArgs e)
  {
    (m_itemCollection[m_itemsListBox.SelectedIndex]).Value1 = m_dateTimePicker1.Value;
    (m_itemCollection[m_itemsListBox.SelectedIndex]).Value2 = this.m_dateTimePicker2.Value;
    RefreshItems();
  }

  private void m_dateTimePicker2_ValueChanged(object sender, EventArgs e)
  {
    (m_itemCollection[m_itemsListBox.SelectedIndex]).Value1 = m_dateTimePicker1.Value;
    (m_itemCollection[m_itemsListBox.SelectedIndex]).Value2 = this.m_dateTimePicker2.Value;
    RefreshItems();
  }

  /// <summary>
  /// Nothing is stored without a selected row; otherwise both boxes' text is written and the rows
  /// are rebuilt.
  /// </summary>
  private void m_textBox1_TextChanged(object sender, EventArgs e)
  {
    if (m_itemsListBox.SelectedIndex == -1)
    {
      return;
    }
    (m_itemCollection[m_itemsListBox.SelectedIndex]).Value1 = m_textBox1.Text;
    (m_itemCollection[m_itemsListBox.SelectedIndex]).Value2 = m_textBox2.Text;
    RefreshItems();
  }

  private void m_textBox2_TextChanged(object sender, EventArgs e)
  {
    if (m_itemsListBox.SelectedIndex == -1)
    {
      return;
    }
    (m_itemCollection[m_itemsListBox.SelectedIndex]).Value1 = m_textBox1.Text;
    (m_itemCollection[m_itemsListBox.SelectedIndex]).Value2 = m_textBox2.Text;
    RefreshItems();
  }

  /// <summary>
  /// After a grid edit the selected item's style has already changed in place, so only the preview
  /// needs updating and repainting.
  /// </summary>
  private void m_cellStylePropertyGrid_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
  {
    int selectedIndex = m_itemsListBox.SelectedIndex;
    if (selectedIndex != -1)
    {
      AppearanceStyleInfo previewStyle = Items[selectedIndex].CellStyle;
      AdjustCellStylePanel(previewStyle);
    }

    m_preview.RefreshPreview();
  }

  /// <summary>
  /// Rebuilds every row from the collection and restores the previous selection; when nothing was
  /// selected, the first row is selected if any exist. Restoring the selection runs the selection
  /// handler again, which reloads the editors from the item.
  /// </summary>
  private void RefreshItems()
  {
    int selectedIndex = m_itemsListBox.SelectedIndex;
    m_itemsListBox.Items.Clear();
    foreach (ConditionalStyleItem item in Items)
    {
      m_itemsListBox.Items.Add(ConditionalStyleItemToListItemText(item));
    }

    if (selectedIndex == -1 && m_itemsListBox.Items.Count > 0)
    {
      m_itemsListBox.SelectedIndex = 0;
    }
    else
    {
      m_itemsListBox.SelectedIndex = selectedIndex;
    }
  }
  
  /// <summary>
  /// Builds a row's text from the operator's resource string: Between and NotBetween pass Value1
  /// and Value2 as format arguments, the comparison and text operators pass only Value1, and the
  /// null, empty and boolean checks pass none. Operators without a case give "Unknown Operator".
  /// </summary>
  private static string ConditionalStyleItemToListItemText(ConditionalStyleItem item)
  {
    switch (item.Operator)
    {
      case ConditionalStyleOperator.IsNull:
        return SpreadResources.Strings.GetString("op:IsNullDisplayText");
      case ConditionalStyleOperator.IsNotNull:
        return SpreadResources.Strings.GetString("op:IsNotNullDisplayText");
      case ConditionalStyleOperator.IsEmpty:
        return SpreadResources.Strings.GetString("op:IsEmptyDispalyText");
      case ConditionalStyleOperator.IsNotEmpty:
        return SpreadResources.Strings.GetString("op:IsNotEmptyDisplayText");
      case ConditionalStyleOperator.IsTrue:
        return SpreadResources.Strings.GetString("op:IsTrueDisplayText");
      case ConditionalStyleOperator.IsFalse:
        return SpreadResources.Strings.GetString("op:IsFalseDisplayText");
      case ConditionalStyleOperator.Between:
        return string.Format(SpreadResources.Strings.GetString("op:BetweenDisplayText"), item.Value1, item.Value2);
      case ConditionalStyleOperator.NotBetween:
        return string.Format(SpreadResources.Strings.GetString("op:NotBetweenDisplayText"), item.Value1, item.Value2);
      case ConditionalStyleOperator.Equals:
        return string.Format(SpreadResources.Strings.GetString("op:EqualsDisplayText"), item.Value1);
      case ConditionalStyleOperator.NotEquals:
        return string.Format(SpreadResources.Strings.GetString("op:NotEqualsDisplayText"), item.Value1);
      case ConditionalStyleOperator.GreaterThan:
        return string.Format(SpreadResources.Strings.GetString("op:GreaterThanDisplayText"), item.Value1);
      case ConditionalStyleOperator.LessThan:
        return string.Format(SpreadResources.Strings.GetString("op:LessThanDisplayText"), item.Value1);
      case ConditionalStyleOperator.GreaterThanOrEquals:
        return string.Format(SpreadResources.Strings.GetString("op:GreaterThanOrEqualsDisplayText"), item.Value1);
      case ConditionalStyleOperator.LessThanOrEquals:
        return string.Format(SpreadResources.Strings.GetString("op:LessThanOrEqualsDisplayText"), item.Value1);
      case ConditionalStyleOperator.Contains:
        return string.Format(SpreadResources.Strings.GetString("op:ContainsDisplayText"), item.Value1);
      case ConditionalStyleOperator.StartsWith:
        return string.Format(SpreadResources.Strings.GetString("op:StartsWithDisplayText"), item.Value1);
      case ConditionalStyleOperator.EndsWith:
        return string.Format(SpreadResources.Strings.GetString("op:EndsWithDisplayText"), item.Value1);
      case ConditionalStyleOperator.IsMatch:
        return string.Format(SpreadResources.Strings.GetString("op:IsMatchDisplayText"), item.Value1);
      case ConditionalStyleOperator.IsNotMatch:
        return string.Format(SpreadResources.Strings.GetString("op:IsNotMatchDisplayText"), item.Value1);
    }
    return "Unknown Operator";
  }

  /// <summary>
  /// Maps an operator to the short name shown in the combo boxes; DisplayTextToOperator reverses it
  /// and must use the same resource keys.
  /// </summary>
  private static string OperatorToDisplayText(ConditionalStyleOperator op)
  {
    switch (op)
    {
      case ConditionalStyleOperator.IsNull:
        return SpreadResources.Strings.GetString("op:IsNull");
      case ConditionalStyleOperator.IsNotNull:
        return SpreadResources.Strings.GetString("op:IsNotNull");
      case ConditionalStyleOperator.IsEmpty:
        return SpreadResources.Strings.GetString("op:IsEmpty");
      case ConditionalStyleOperator.IsNotEmpty:
        return SpreadResources.Strings.GetString("op:IsNotEmpty");
      case ConditionalStyleOperator.IsTrue:
        return SpreadResources.Strings.GetString("op:IsTrue");
      case ConditionalStyleOperator.IsFalse:
        return SpreadResources.Strings.GetString("op:IsFalse");
      case ConditionalStyleOperator.Between:
        return SpreadResources.Strings.GetString("op:Between");
      case ConditionalStyleOperator.NotBetween:
        return SpreadResources.Strings.GetString("op:NotBetween");
      case ConditionalStyleOperator.Equals:
        return SpreadResources.Strings.GetString("op:Equals");
      case ConditionalStyleOperator.NotEquals:
        return SpreadResources.Strings.GetString("op:NotEquals");
      case ConditionalStyleOperator.GreaterThan:
        return SpreadResources.Strings.GetString("op:GreaterThan");
      case ConditionalStyleOperator.LessThan:
        return SpreadResources.Strings.GetString("op:LessThan");
      case ConditionalStyleOperator.GreaterThanOrEquals:
        return SpreadResources.Strings.GetString("op:GreaterThanOrEquals");
      case ConditionalStyleOperator.LessThanOrEquals:
        return SpreadResources.Strings.GetString("op:LessThanOrEquals");
      case ConditionalStyleOperator.Contains:
        return SpreadResources.Strings.GetString("op:Contains");
      case ConditionalStyleOperator.StartsWith:
        return SpreadResources.Strings.GetString("op:StartsWith");
      case ConditionalStyleOperator.EndsWith:
        return SpreadResources.Strings.GetString("op:EndsWith");
      case ConditionalStyleOperator.IsMatch:
        return SpreadResources.Strings.GetString("op:IsMatch");
      case ConditionalStyleOperator.IsNotMatch:
        return SpreadResources.Strings.GetString("op:IsNotMatch");
    }
    return "Unknown Operator";
  }

  /// <summary>
  /// Compares the text against each operator's resource string in turn and returns the first match,
  /// so if two operators shared a text the earlier one would win. Text matching none throws
  /// ArgumentException.
  /// </summary>
  private static ConditionalStyleOperator DisplayTextToOperator(string displayText)
  {
    if (SpreadResources.Strings.GetString("op:IsNull") == displayText)
    {
      return ConditionalStyleOperator.IsNull;
    }
    if (SpreadResources.Strings.GetString("op:IsNotNull") == displayText)
    {
      return ConditionalStyleOperator.IsNotNull;
    }
    if (SpreadResources.Strings.GetString("op:IsEmpty") == displayText)
    {
      return ConditionalStyleOperator.IsEmpty;
    }
    if (SpreadResources.Strings.GetString("op:IsNotEmpty") == displayText)
    {
      return ConditionalStyleOperator.IsNotEmpty;
    }
    if (SpreadResources.Strings.GetString("op:IsTrue") == displayText)
    {
      return ConditionalStyleOperator.IsTrue;
    }
    if (SpreadResources.Strings.GetString("op:IsFalse") == displayText)
    {
      return ConditionalStyleOperator.IsFalse;
    }
    if (SpreadResources.Strings.GetString("op:Between") == displayText)
    {
      return ConditionalStyleOperator.Between;
    }
    if (SpreadResources.Strings.GetString("op:NotBetween") == displayText)
    {
      return ConditionalStyleOperator.NotBetween;
    }
    if (SpreadResources.Strings.GetString("op:Equals") == displayText)
    {
      return ConditionalStyleOperator.Equals;
    }
    if (SpreadResources.Strings.GetString("op:NotEquals") == displayText)
    {
      return ConditionalStyleOperator.NotEquals;
    }
    if (SpreadResources.Strings.GetString("op:GreaterThan") == displayText)
    {
      return ConditionalStyleOperator.GreaterThan;
    }
    if (SpreadResources.Strings.GetString("op:LessThan") == displayText)
    {
      return ConditionalStyleOperator.LessThan;
    }
    if (SpreadResources.Strings.GetString("op:GreaterThanOrEquals") == displayText)
    {
      return ConditionalStyleOperator.GreaterThanOrEquals;
    }
    if (SpreadResources.Strings.GetString("op:LessThanOrEquals") == displayText)
    {
      return ConditionalStyleOperator.LessThanOrEquals;
    }
    if (SpreadResources.Strings.GetString("op:Contains") == displayText)
    {
      return ConditionalStyleOperator.Contains;
    }
    if (SpreadResources.Strings.GetString("op:StartsWith") == displayText)
    {
      return ConditionalStyleOperator.StartsWith;
    }
    if (SpreadResources.Strings.GetString("op:EndsWith") == displayText)
    {
      return ConditionalStyleOperator.EndsWith;
    }
    if (SpreadResources.Strings.GetString("op:IsMatch") == displayText)
    {
      return ConditionalStyleOperator.IsMatch;
    }
    if (SpreadResources.Strings.GetString("op:IsNotMatch") == displayText)
    {
      return ConditionalStyleOperator.IsNotMatch;
    }
    throw new ArgumentException("Not exists this operator", displayText);
  }

  /// <summary>
  /// Sets control states from the list: move buttons need at least two rows and no more than one
  /// selected row, with up disabled on the first row and down on the last, e.g. 3 rows with row 2
  /// selected enables only up. Delete is enabled by a selection and disabled by an empty list; with
  /// rows but no selection it keeps its previous state.
  /// </summary>
  private void InitialControlItems()
  {
    int selectedIndex = m_itemsListBox.SelectedIndex;
    if (m_itemsListBox.Items.Count == 0 || m_itemsListBox.Items.Count == 1 || m_itemsListBox.SelectedIndices.Count > 1)
    {
      m_moveDownBtn.Enabled = false;
      m_moveUpBtn.Enabled = false;
    }
    else if (selectedIndex == 0)
    {
      m_moveUpBtn.Enabled = false;
      m_moveDownBtn.Enabled = true;
    }
    else if (selectedIndex == m_itemsListBox.Items.Count - 1)
    {
      m_moveDownBtn.Enabled = false;
      m_moveUpBtn.Enabled = true;
    }
    else
    {
      m_moveDownBtn.Enabled = true;
      m_moveUpBtn.Enabled = true;
    }

    if (selectedIndex != -1)
    {
      m_deleteBtn.Enabled = true;
    }
    else if (m_itemsListBox.Items.Count == 0)
    {
      m_deleteBtn.Enabled = false;
    }

    // With no rows the editing controls are disabled and the preview is reset to a new default
    // style.
    if (m_itemsListBox.Items.Count == 0)
    {
      m_conditionGroupBox.Enabled = false;
      m_cellStyleComboBox.Enabled = false;
      m_cellStyleLabel.Enabled = false;
      m_cellStylePropertyGrid.Enabled = false;
      m_preview.PreviewStyle = AppearanceStyleInfo.NewInstance;
      m_preview.Enabled = false;
    }
    else
    {
      m_conditionGroupBox.Enabled = true;
      m_cellStyleComboBox.Enabled = true;
      m_cellStyleLabel.Enabled = true;
      m_cellStylePropertyGrid.Enabled = true;
      m_preview.Enabled = true;
    }
  }

  /// <summary>
  /// Adds one OperatorItem per enum value to both combo boxes, which show them through ToString.
  /// Setting Text on a drop-down list selects the entry whose text matches, so the display text
  /// here must equal OperatorItem.ToString.
  /// </summary>
  private void LoadResource()
  {
    foreach (ConditionalStyleOperator op in Enum.GetValues(typeof(ConditionalStyleOperator)))
    {
      this.m_itemsComboBox1.Items.Add(new OperatorItem(op));
      this.m_itemsComboBox2.Items.Add(new OperatorItem(op));
    }

    if (m_itemsListBox.Items.Count > 0)
    {
      string value = OperatorToDisplayText(m_itemCollection[0].Operator);
      this.m_itemsComboBox1.Text = value;
      this.m_itemsComboBox2.Text = value;
    }
    else
    {
      string value = OperatorToDisplayText(ConditionalStyleOperator.IsEmpty);
      this.m_itemsComboBox1.Text = value;
      this.m_itemsComboBox2.Text = value;
    }
  }

  /// <summary>
  /// Shows the editor pair for the value kind and loads the values. Text uses a cast that yields
  /// null for non-strings, so those show as empty; numbers and dates are parsed from their ToString
  /// form with the current culture, and null becomes 0 or today's date. Assigning these values can
  /// raise the editors' change events, which write the values back into the selected item.
  /// </summary>
  private void ChangeParamControlByValueType(ValueKind valueType, object value1, object value2)
  {
    if (valueType == ValueKind.Text)
    {
      m_textBox1.Visible = true;
      m_textBox2.Visible = true;

      m_textBox1.Text = (value1 as string);
      m_textBox2.Text = (value2 as string);

      m_numericUpDown1.Visible = false;
      m_numericUpDown2.Visible = false;
      m_dateTimePicker1.Visible = false;
      m_dateTimePicker2.Visible = false;

      m_valueTypeButton.Image = m_valueTypeImageList.Images[0];
    }
    else if (valueType == ValueKind.Number)
    {
      m_numericUpDown1.Visible = true;
      m_numericUpDown2.Visible = true;

      if (value1 != null)
      {
        m_numericUpDown1.Value = decimal.Parse(value1.ToString());
      }
      else
      {
        m_numericUpDown1.Value = decimal.Zero;
      }

      if (value2 != null)
      {
        m_numericUpDown2.Value = decimal.Parse(value2.ToString());
      }
      else
      {
        m_numericUpDown2.Value = decimal.Zero;
      }

      m_textBox1.Visible = false;
      m_textBox2.Visible = false;

      m_dateTimePicker1.Visible = false;
      m_dateTimePicker2.Visible = false;

      m_valueTypeButton.Image = m_valueTypeImageList.Images[1];
    }
    else if (valueType == ValueKind.DateTime)
    {
      m_dateTimePicker1.Visible = true;
      m_dateTimePicker2.Visible = true;

      if (value1 != null)
      {
        m_dateTimePicker1.Value = DateTime.Parse(value1.ToString());
      }
      else
      {
        m_dateTimePicker1.Value = DateTime.Now.Date;
      }

      if (value2 != null)
      {
        m_dateTimePicker2.Value = DateTime.Parse(value2.ToString());
      }
      else
      {
        this.m_dateTimePicker2.Value = DateTime.Now.Date;
      }

      m_textBox1.Visible = false;
      m_textBox2.Visible = false;

      m_numericUpDown1.Visible = false;
      m_numericUpDown2.Visible = false;

      m_valueTypeButton.Image = m_valueTypeImageList.Images[2];
    }
  }

  /// <summary>
  /// Only the first value is checked when it is non-null; the second is checked only when the first
  /// is null. E.g. ("abc", 5) gives false and (null, 5) gives true. Recognised types are int,
  /// decimal, float, double and byte.
  /// </summary>
  private static bool IsNumericValueType(object item1, object item2)
  {
    bool item1IsNumericType = false;
    bool item2IsNumericType = false;
    if (item1 != null)
    {
      if (item1 is int || item1 is decimal || item1 is float || item1 is double || item1 is byte)
      {
        item1IsNumericType = true;
      }
    }
    else if (item2 != null)
    {
      if (item2 is int || item2 is decimal || item2 is float || item2 is double || item2 is byte)
      {
        item2IsNumericType = true;
      }
    }
    return (item2IsNumericType || item1IsNumericType);
  }

  /// <summary>
  /// Same rule as IsNumericValueType, testing for DateTime.
  /// </summary>
  private static bool IsDateTimeValueType(object item1, object item2)
  {
    bool item1IsDateTimeType = false;
    bool item2IsDateTimeType = false;
    if (item1 != null)
    {
      if (item1 is DateTime)
      {
        item1IsDateTimeType = true;
      }
    }
    else if (item2 != null)
    {
      if (item2 is DateTime)
      {
        item2IsDateTimeType = true;
      }
    }
    return (item1IsDateTimeType || item2IsDateTimeType);
  }

  /// <summary>
  /// Focuses the first-value editor that is visible and enabled; Enabled is false while its panel
  /// is disabled, e.g. for an operator that takes no value, in which case focus goes to the
  /// property grid.
  /// </summary>
  private void FocusNextControl()
  {
    if (m_textBox1.Visible && m_textBox1.Enabled)
    {
      m_textBox1.Focus();
      return;
    }

    if (m_numericUpDown1.Visible && m_numericUpDown1.Enabled)
    {
      m_numericUpDown1.Focus();
      return;
    }

    if (m_dateTimePicker1.Visible && m_dateTimePicker1.Enabled)
    {
      m_dateTimePicker1.Focus();
      return;
    }

    m_cellStylePropertyGrid.Focus();
  }

  /// <summary>
  /// Named styles are not previewed directly; the preview receives a new default style instead.
  /// </summary>
  private void AdjustCellStylePanel(AppearanceStyleInfo previewStyle)
  {
    NamedAppearanceStyleInfo namedStyle = previewStyle as NamedAppearanceStyleInfo;
    if (null != namedStyle)
    {
      m_preview.PreviewStyle = AppearanceStyleInfo.NewInstance;
    }
    else
    {
      m_preview.PreviewStyle = previewStyle;
    }
  }

  /// <summary>
  /// Editor pair currently shown; its order matches the image list's indexes 0, 1 and 2 set in the
  /// designer.
  /// </summary>
  private enum ValueKind
  {
    Text = 0,
    Number,
    DateTime
  }

  /// <summary>
  /// Combo box entry for one operator. Its text comes from ToString, while Order and DisplayText
  /// read attributes on the operator's enum field through reflection.
  /// </summary>
  private class OperatorItem
  {
    private ConditionalStyleOperator m_op;
    private FieldInfo m_fieldInfo;

    public OperatorItem(ConditionalStyleOperator op)
    {
      m_op = op;
    }
    
    /// <summary>
    /// Looked up on first use and cached for later reads.
    /// </summary>
    private FieldInfo FieldInfo
    {
      get
      {
        if (m_fieldInfo == null)
        {
          m_fieldInfo = GetFieldInfo(m_op);
        }
        return m_fieldInfo;
      }
    }

    public ConditionalStyleOperator Operator
    {
      get { return m_op; }
    }

    /// <summary>
    /// Returns the Order of the first OrderAttribute on the field; the editor treats it as the
    /// number of values the operator takes. Expects the field to carry that attribute.
    /// </summary>
    public int Order
    {
      get
      {
        OrderAttribute orderAttribute = null;
        object[] attrs = FieldInfo.GetCustomAttributes(false);
        foreach (object attr in attrs)
        {
          orderAttribute = attr as OrderAttribute;
          if (orderAttribute != null)
          {
            break;
          }
        }
        return orderAttribute.Order;
      }
    }

    /// <summary>
    /// Returns the text of the first DisplayTextAttribute on the field, expecting the field to
    /// carry one.
    /// </summary>
    public string DisplayText
    {
      get
      {
        DisplayTextAttribute displayTextAttribute = null;
        object[] attrs = FieldInfo.GetCustomAttributes(false);
        foreach (object attr in attrs)
        {
          displayTextAttribute = attr as DisplayTextAttribute;
          if (displayTextAttribute != null)
          {
            break;
          }
        }
        return displayTextAttribute.DisplayText;
      }
    }

    /// <summary>
    /// Scans the enum's public static fields, which are its members, comparing each underlying int
    /// with the operator's; returns null when none matches.
    /// </summary>
    private static FieldInfo GetFieldInfo(ConditionalStyleOperator op)
    {
      FieldInfo[] fieldInfos = typeof(ConditionalStyleOperator).GetFields(BindingFlags.Static | BindingFlags.Public);
      foreach (FieldInfo field in fieldInfos)
      {
        if ((int)field.GetValue(null) == (int)op)
        {
          return field;
        }
      }
      return null;
    }

    /// <summary>
    /// Uses the same resource text as OperatorToDisplayText, so assigning that text to a combo box
    /// selects this entry; a null or empty string becomes empty.
    /// </summary>
    public override string ToString()
    {
      string ret = ConditionalFormatRuleEditor.OperatorToDisplayText(Operator);
      if (!string.IsNullOrEmpty(ret))
      {
        return ret;
      }
      else
      {
        return string.Empty;
      }
    }
  }
}
