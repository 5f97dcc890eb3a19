/*
 * Edits a list of custom document properties. LoadProperties fills a three-column list view (name,
 * display text, localized type) from an IDocumentProperties collection. Each row keeps its typed
 * value in the value cell's Tag and its DocumentPropertyType in the type cell's Tag. One entry is
 * edited at a time through the name box, the suggested-name list, the type combo box, and either a
 * value text box or a Yes/No pair that swap into the same layout cell. Add/Modify validates and
 * converts the input, then inserts a row or replaces one matched by case-insensitive name, and
 * Delete removes the selected row. ApplyProperties writes the list back to the collection only
 * when _isChanged was set, while _settingValue keeps the change handlers quiet during programmatic
 * updates.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Core;
using FarPoint;
using FarPoint.Win.Spread;
using System.Drawing;
using ColumnHeader = System.Windows.Forms.ColumnHeader;

internal partial class CustomDocumentPropertiesTab : UserControl
{
  /// <summary>
  /// The list row last chosen in the view. Delete removes it, and GotFocus reselects the row that
  /// has the same name.
  /// </summary>
  private ListViewItem _selectedItem;
  /// <summary>
  /// Set by nearly every handler, including selecting a row or pressing any key in the name box.
  /// ApplyProperties rewrites the collection only when it is true.
  /// </summary>
  private bool _isChanged;
  /// <summary>
  /// Created in LoadResources. FormatValue, SetControl, ClearControls and the type-caption lookups
  /// all read it, so LoadProperties must run before any of them.
  /// </summary>
  private MultilingualResourcesManager _resManager;
  /// <summary>
  /// True while _lvwProperties_SelectedIndexChanged copies a row into the editors. During that time
  /// the text, radio and combo handlers neither recompute the button state nor record a change.
  /// </summary>
  private bool _settingValue;
  private System.ComponentModel.IContainer components;
  private TableLayoutPanel tblMain;
  private ListView _lvwProperties;
  private RadioButton _rdoYes;
  private RadioButton _rdoNo;
  private TextBox _txtName;
  private TextBox _txtValue;
  private ListBox _lbxName;
  private ComboBox _cbbType;
  private Button _btnDelete;
  private Button _btnAdd;
  private Label _lblProperties;
  private Label _lblValue;
  private Label _lblType;
  private Label _lblName;
  private ColumnHeader _hdrName;
  private ColumnHeader _hdrValue;
  private ColumnHeader _hdrType;
  private TableLayoutPanel tblButtons;
  private TableLayoutPanel _tblYesNo;
  private GroupBox _grpYesNo;

  public CustomDocumentPropertiesTab()
  {
    InitializeComponent();
  }

  internal void FocusNameBox()
  {
      this.ActiveControl = this._txtName;
  }

  /// <summary>
  /// Returns whether anything changed. When something did, the collection is emptied and refilled
  /// in list order from each row's name and the two Tags, so the displayed text is never parsed
  /// back.
  /// </summary>
  public bool ApplyProperties(IDocumentProperties customProps)
  {
    if (this._isChanged)
    {
      ((CustomDocumentProperties)customProps).Clear();
      var count = this._lvwProperties.Items.Count;
      for (var i = 0; i < count; i++)
      {
        customProps.Add(this._lvwProperties.Items[i].SubItems[0].Text, (DocumentPropertyType)this._lvwProperties.Items[i].SubItems[2].Tag,
          this._lvwProperties.Items[i].SubItems[1].Tag);
      }
    }

    return this._isChanged;
  }

  /// <summary>
  /// Reads the accessor that matches the property's type, so the Tag holds the value in its own
  /// form rather than as text. Any other type falls back to Text.
  /// </summary>
  private object GetDocumentObject(DocumentProperty docProp)
  {
    object value;
    switch(docProp.Type)
    {
      case DocumentPropertyType.DateTime:
        value = docProp.Date;
        break;
      case DocumentPropertyType.Float:
        value = docProp.FloatNumber;
        break;
      case DocumentPropertyType.Long:
        value = docProp.Number;
        break;
      case DocumentPropertyType.Boolean:
        value = docProp.Boolean;
        break;
      default:
        value = docProp.Text;
        break;
    }
    return value;
  }

  /// <summary>
  /// Captions are loaded first because the type column text comes from the resource manager created
  /// there. Handlers are attached only after every row exists.
  /// </summary>
  internal void LoadProperties(IDocumentProperties customProps)
  {
    LoadResources();

    int count = customProps.Count;
    if (count > 0)
    {
      for(int i = 0; i < count;i++)
      {
        GrapeCity.Core.DocumentProperty customDocProp = customProps[i];
        System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem(new string[] { customDocProp.Name, (customDocProp as DocumentProperty).ToString(),
            didlgCtrlInfo(customDocProp.Type)});
        // ApplyProperties reads these two Tags back, not the cell text.
        item.SubItems[1].Tag = GetDocumentObject(customDocProp);
        item.SubItems[2].Tag = customDocProp.Type;
        this._lvwProperties.Items.Add(item);
      }
    }
    SetEvents();
  }

  /// <summary>
  /// Passing false detaches the same handlers. _btnAdd_Click does this while it rewrites rows, so
  /// the list's selection and focus handlers don't run during the rewrite.
  /// </summary>
  private void SetEvents(bool e = true)
  {
      if (e)
      {
          _btnAdd.Click += _btnAdd_Click;
          _btnDelete.Click += _btnDelete_Click;
          _rdoNo.CheckedChanged += _rdoYes_CheckedChanged;
          _rdoNo.CheckedChanged += _rdoYes_CheckedChanged;
          _cbbType.SelectedIndexChanged += _cbbType_SelectedIndexChanged;
          _lvwProperties.SelectedIndexChanged += _lvwProperties_SelectedIndexChanged;
          _lvwProperties.GotFocus += _lvwProperties_GotFocus;
      }
      else
      {
          _btnAdd.Click -= _btnAdd_Click;
          _btnDelete.Click -= _btnDelete_Click;
          _rdoNo.CheckedChanged -= _rdoYes_CheckedChanged;
          _rdoNo.CheckedChanged -= _rdoYes_CheckedChanged;
          _cbbType.SelectedIndexChanged -= _cbbType_SelectedIndexChanged;
          _lvwProperties.SelectedIndexChanged -= _lvwProperties_SelectedIndexChanged;
          _lvwProperties.GotFocus -= _lvwProperties_GotFocus;
      }
  }

  /// <summary>
  /// Reselects and scrolls to the row whose name matches the last selected row. The lookup is by
  /// case-insensitive name, so it still works after Modify has replaced that row with a new item.
  /// </summary>
  private void _lvwProperties_GotFocus(object sender, System.EventArgs e)
  {
    if (this._selectedItem != null)
    {
      int index = ControlIndex(this._selectedItem.Text);
      if (index >= 0)
      {
        this._lvwProperties.Items[index].Focused = true;
        this._lvwProperties.Items[index].Selected = true;
        this._lvwProperties.Items[index].EnsureVisible();
        this._lvwProperties.Select();
      }
    }
  }

  /// <summary>
  /// Ignored while _settingValue is set. Otherwise the button state is recomputed and the edit
  /// recorded.
  /// </summary>
  private void _rdoYes_CheckedChanged(object sender, System.EventArgs e)
  {
    if (this._settingValue == false)
    {
      SetControl();
      this._isChanged = true;
    }
  }

  /// <summary>
  /// Index 3 is Boolean in the order LoadResources adds the items. For it, the Yes/No group
  /// replaces the value text box in cell (1,3) of tblMain and the text is cleared; any other type
  /// puts the text box back. Layout is suspended so the table reflows only once.
  /// </summary>
  private void _cbbType_SelectedIndexChanged(object sender, System.EventArgs e)
  {
      tblMain.SuspendLayout();
      SuspendLayout();

      if (_cbbType.SelectedIndex == 3)
      {
          _txtValue.Text = null;
          if (tblMain.Controls.Contains(_txtValue))
              tblMain.Controls.Remove(_txtValue);
          if (!tblMain.Controls.Contains(this._grpYesNo))
              tblMain.Controls.Add(this._grpYesNo, 1, 3);
      }
      else
      {
          if (tblMain.Controls.Contains(this._grpYesNo))
              tblMain.Controls.Remove(this._grpYesNo);
          if (!tblMain.Controls.Contains(_txtValue))
              tblMain.Controls.Add(_txtValue, 1, 3);
      }

      tblMain.ResumeLayout(false);
      tblMain.PerformLayout();
      ResumeLayout(false);
      PerformLayout();

      // When a selected row is being loaded, the swap still happens but no change is recorded.
      if (this._settingValue == true)
          return;
      SetControl();
      this._isChanged = true;
  }

  private void LoadResources()
  {
    this._resManager = new MultilingualResourcesManager(typeof(CustomDocumentPropertiesTab));

    this._btnAdd.Text = this._resManager.GetString("btnAdd");
    this._btnDelete.Text = this._resManager.GetString("btnDelete");
    this._lblName.Text = this._resManager.GetString("lblName");
    this._lblType.Text = this._resManager.GetString("lblType");
    this._lblValue.Text = this._resManager.GetString("lblValue");
    this._rdoYes.Text = this._resManager.GetString("rdoYes");
    this._rdoNo.Text = this._resManager.GetString("rdoNo");
    this._lblProperties.Text = this._resManager.GetString("lblProperties");
    this._hdrName.Text = this._resManager.GetString("_name");
    this._hdrValue.Text = this._resManager.GetString("_value");
    this._hdrType.Text = this._resManager.GetString("_type");

    // Fills the suggested-name list from 27 numbered resource strings, listBoxName.Items0 through
    // listBoxName.Items26.
    for(int i = 0; i < 27; i++)
        _lbxName.Items.Add(this._resManager.GetString("listBoxName.Items" + i.ToString()));

    // Each item pairs a DocumentPropertyType with its caption. The order Text, DateTime, Long,
    // Boolean must match ParseTypetoIndex and the cbbType.ItemsN keys used by didlgCtrlInfo and
    // ParseTexttoType. There is no Float entry, so Float values are shown and edited under Long.
    this._cbbType.Items.Add(new Tuple<DocumentPropertyType, string>(DocumentPropertyType.Text, this._resManager.GetString("cbbType.Items0")));
    this._cbbType.Items.Add(new Tuple<DocumentPropertyType, string>(DocumentPropertyType.DateTime, this._resManager.GetString("cbbType.Items1")));
    this._cbbType.Items.Add(new Tuple<DocumentPropertyType, string>(DocumentPropertyType.Long, this._resManager.GetString("cbbType.Items2")));
    this._cbbType.Items.Add(new Tuple<DocumentPropertyType, string>(DocumentPropertyType.Boolean, this._resManager.GetString("cbbType.Items3")));

    // The combo shows Item2, the caption, while _btnAdd_Click casts SelectedItem back to the tuple
    // to read Item1.
    this._cbbType.DisplayMember = "Item2";
    this._cbbType.ValueMember = "Item1";
    // No handler runs here, because LoadProperties attaches the combo's handler only afterwards.
    this._cbbType.SelectedIndex = 0;
  }

  /// <summary>
  /// Copies the single selected row into the editors under _settingValue. The type is recovered by
  /// matching the type cell's text against the localized captions. Afterwards the button reads
  /// Modify and stays disabled until an editor changes, and Delete is enabled.
  /// </summary>
  private void _lvwProperties_SelectedIndexChanged(object sender, System.EventArgs e)
  {
      this._isChanged = true;
      this._settingValue = true;

    if (this._lvwProperties.SelectedItems.Count == 1)
    {
        ListViewItem item = this._lvwProperties.SelectedItems[0];
        if (item != null)
        {
            this._selectedItem = item;

            _txtName.Text = item.SubItems[0].Text;

            DocumentPropertyType typeIndex = ParseTexttoType(item.SubItems[2].Text);

            _cbbType.SelectedIndex = ParseTypetoIndex(typeIndex);
          
            switch (typeIndex)
            {
                case DocumentPropertyType.Long:
                case DocumentPropertyType.DateTime:
                case DocumentPropertyType.Text:
                    _txtValue.Text = item.SubItems[1].Text;
                    break;
                case DocumentPropertyType.Boolean:
                    _txtValue.Text = string.Empty;
                    // The yes/no state is recovered by comparing the displayed text with the
                    // localized yes_value that FormatValue wrote for Boolean rows.
                    this._rdoYes.Checked = item.SubItems[1].Text == this._resManager.GetString("yes_value") ? true : false;
                    this._rdoNo.Checked = !this._rdoYes.Checked;
                    break;
            }

            this._btnAdd.Text = this._resManager.GetString("btnModify");
            this._btnAdd.Enabled = false;
            this._btnDelete.Enabled = true;
        }
    }

    this._settingValue = false;
  }

    /// <summary>
    /// Maps a type to its combo index: DateTime gives 1, Long and Float give 2, Boolean gives 3,
    /// and anything else gives 0 (Text). For example, Float maps to 2, so a Float property shows
    /// the Long caption.
    /// </summary>
    private int ParseTypetoIndex(DocumentPropertyType type)
    {
        switch (type)
        {
            case DocumentPropertyType.DateTime:
                return 1;
            case DocumentPropertyType.Long:
            case DocumentPropertyType.Float:
                return 2;
            case DocumentPropertyType.Boolean:
                return 3;
        }
        return 0;
    }

  /// <summary>
  /// Builds a value's display text, and null yields null. A DateTime uses the current culture's
  /// short date pattern, so its time is not shown. A Boolean shows the localized yes or no text.
  /// The default branch casts to string.
  /// </summary>
  internal string FormatValue(DocumentPropertyType type, object value)
  {
    if (value == null) return null;
    switch(type)
    {
      case DocumentPropertyType.Long:
        return value.ToString();
      case DocumentPropertyType.Float:
        return value.ToString();
      case DocumentPropertyType.DateTime:
        return ((DateTime)value).ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
      case DocumentPropertyType.Boolean:
        return !(bool)value ? this._resManager.GetString("no_value") : this._resManager.GetString("yes_value");
      default:
        return (string)value;
    }
  }

  /// <summary>
  /// Runs the Add/Modify handler as a click would, but only when the button is enabled, so the same
  /// validation applies.
  /// </summary>
  internal void SubmitIfEnabled()
  {
      if (_btnAdd.Enabled)
          _btnAdd_Click(null,null);
  }

  /// <summary>
  /// After validation, a row with the same name (ignoring case) is replaced in place with a new
  /// item; otherwise a new row is appended. The affected row is scrolled into view, the editors are
  /// reset and focus returns to the name box. If the warning is cancelled, nothing changes.
  /// </summary>
  private void _btnAdd_Click(object sender, System.EventArgs e)
  {
      SetEvents(false);
      DocumentPropertyType value = ((Tuple<DocumentPropertyType, string>)_cbbType.SelectedItem).Item1;
      bool doWork = ValidInput(this._txtName.Text, value, this._txtValue.Text);

      if (doWork)
      {
          value = ((Tuple<DocumentPropertyType, string>)_cbbType.SelectedItem).Item1;
          int totalitems = this._lvwProperties.Items.Count;
          int found = -1;
          if (totalitems > 0)
          {
              for (int i = 0; i < totalitems; i++)
              {
                  // Entering "author" when "Author" exists modifies that row, and the row takes
                  // the newly typed spelling.
                  if (string.Equals(this._lvwProperties.Items[i].SubItems[0].Text, this._txtName.Text, StringComparison.OrdinalIgnoreCase))
                  {
                      object documentValue;
                      DocumentPropertyType documentType;
                      SetEditedValue(this._txtValue.Text, value, out documentValue, out documentType);

                      // SetEditedValue returns null for Boolean, so the Yes button's state becomes
                      // the stored value.
                      if (documentType == DocumentPropertyType.Boolean)
                          documentValue = this._rdoYes.Checked;

                      ListViewItem item = new System.Windows.Forms.ListViewItem(
                          new string[] { this._txtName.Text, FormatValue(documentType, documentValue),
                              didlgCtrlInfo(documentType)});
                      item.SubItems[1].Tag = documentValue;
                      item.SubItems[2].Tag = documentType;
                      this._lvwProperties.Items[i] = item;
                      found = i;
                      break;
                  }
              }
          }
          if (found == -1)
          {
              object userValue;
              DocumentPropertyType docType;
              SetEditedValue(this._txtValue.Text, value, out userValue, out docType);

              if (docType == DocumentPropertyType.Boolean)
                  userValue = this._rdoYes.Checked;

              ListViewItem item = new System.Windows.Forms.ListViewItem(
                  new string[] { this._txtName.Text, FormatValue(docType, userValue),
                          didlgCtrlInfo(docType)});
              item.SubItems[1].Tag = userValue;
              item.SubItems[2].Tag = docType;

              this._lvwProperties.Items.Add(item);
          }

          // The replaced index, or the last row after an append.
          int foundpos = (found == -1 ? this._lvwProperties.Items.Count - 1 : found);
          this._lvwProperties.Items[foundpos].EnsureVisible();

          ClearControls();

          this.ActiveControl = this._txtName;
          this._isChanged = true;
      }
      SetEvents();
  }

  /// <summary>
  /// Resets the editors after Add/Modify, but the type combo keeps its selection.
  /// </summary>
  private void ClearControls()
  {
    this._txtName.Text = string.Empty;
    this._txtValue.Text = string.Empty;
    this._rdoYes.Checked = true;
    this._btnAdd.Enabled = false;
    this._btnAdd.Text = this._resManager.GetString("btnAdd");
  }

  /// <summary>
  /// Returns whether Add should proceed. Text and Boolean always pass, and the name is not checked.
  /// A Long or DateTime value that fails to parse shows a warning. OK accepts the value anyway, and
  /// SetEditedValue then stores it as Text. Cancel returns false and selects the value text for
  /// correction.
  /// </summary>
  private bool ValidInput(string text, DocumentPropertyType value, string textfromValue)
  {
    switch(value)
    {
      case DocumentPropertyType.Text:
        return true;
      case DocumentPropertyType.Long:
        if (IsParseLong(textfromValue))
          return true;
          
        DialogResult showresult = MessageBox.Show(this._resManager.GetString("Error.Content.Text"),
            this.Spread.MessageBoxCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
        if (showresult == DialogResult.OK)
          return true;

        this._txtValue.Focus();
        this._txtValue.SelectAll();
        break;
      case DocumentPropertyType.DateTime:
        if (IsParseDateTime(textfromValue))
          return true;
        DialogResult showresult3 = MessageBox.Show(this._resManager.GetString("Error.Content.Text"),
            this.Spread.MessageBoxCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
        if (showresult3 == DialogResult.OK)
          return true;

        this._txtValue.Focus();
        this._txtValue.SelectAll();
        break;
      case DocumentPropertyType.Boolean:
        return true;
    }
    return false;
  }


    /// <summary>
    /// The hosting form must be a DocumentPropertiesForm for this cast to succeed. The result
    /// supplies the warning box caption.
    /// </summary>
    private RalraNo Spread
    {
        get { return ((DocumentPropertiesForm)this.FindForm()).Spread; }
    }

    private bool IsParseDateTime(string text)
  {
    DateTime p;
    if (!(DateTime.TryParse(text, out p))) return false;
    return true;
  }

  /// <summary>
  /// The typed value of the text entered for a property of the chosen type: a whole number is a
  /// Long, another number a Float, a date a DateTime; text that does not parse as the chosen
  /// type (accepted after the warning of ValidInput) is kept as Text.
  /// </summary>
  private void SetEditedValue(string text, DocumentPropertyType type, out object value, out DocumentPropertyType valueType)
  {
    switch (type)
    {
      case DocumentPropertyType.Long:
        double number;
        if (!string.IsNullOrWhiteSpace(text) && double.TryParse(text, out number))
        {
          // "42" becomes int 42 as Long, and "4.5" becomes a Float. "3e10" is whole but exceeds
          // int.MaxValue, so it also stays a Float double.
          if (number == Math.Floor(number) && number >= int.MinValue && number <= int.MaxValue)
          {
            value = (int)number;
            valueType = DocumentPropertyType.Long;
          }
          else
          {
            value = number;
            valueType = DocumentPropertyType.Float;
          }
          return;
        }
        break;
      case DocumentPropertyType.DateTime:
        DateTime date;
        if (DateTime.TryParse(text, out date))
        {
          value = date;
          valueType = DocumentPropertyType.DateTime;
          return;
        }
        break;
      case DocumentPropertyType.Boolean:
        // The caller reads a Boolean from the Yes/No buttons.
        value = null;
        valueType = DocumentPropertyType.Boolean;
        return;
    }
    // Reached for Text, for types without a case, and for Long or DateTime text that failed to
    // parse.
    value = text;
    valueType = DocumentPropertyType.Text;
  }

  /// <summary>
  /// True only for non-blank text that double.TryParse accepts. Decimals such as "2.5" therefore
  /// pass the Long check and are later stored as Float.
  /// </summary>
  private bool IsParseLong(string text)
  {
    double res;
    if (!(double.TryParse(text, out res)) || string.IsNullOrWhiteSpace(text)) return false;
    return true;
  }

  /// <summary>
  /// Returns the index of the first row whose name matches ignoring case, or -1 when none does.
  /// </summary>
  private int ControlIndex(string sItemName)
  {
    int totalItems = this._lvwProperties.Items.Count;
    for (int i = 0; i < totalItems; i++)
    {
      ListViewItem item = this._lvwProperties.Items[i];
      if (string.Equals(item.SubItems[0].Text, sItemName, StringComparison.OrdinalIgnoreCase))
      {
        return i;
      }
    }
    return -1;
  }

  /// <summary>
  /// Enables Add once a name is entered and, unless Boolean (index 3) is chosen, a value as well.
  /// The caption reads Modify when the name already exists in the list, and Add otherwise.
  /// </summary>
  private void SetControl()
  {
    if((string.IsNullOrEmpty(this._txtValue.Text) && this._cbbType.SelectedIndex != 3) ||
        string.IsNullOrEmpty(this._txtName.Text))
    {
        this._btnAdd.Enabled = false;
    }
    else
    {
        this._btnAdd.Enabled = true;
    }
    bool found = ControlIndex(this._txtName.Text) != -1;
    if (!found)
    {
        this._btnAdd.Text = this._resManager.GetString("btnAdd");
        return;
    }
    this._btnAdd.Text = this._resManager.GetString("btnModify");
  }

  private void _txtValue_TextChanged(object sender, System.EventArgs e)
  {
      if (this._settingValue == false)
      {
          SetControl();
          this._isChanged = true;
      }
  }

  //validate KeyCode event argument for txtName_KeyDown event.
  private void _txtName_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
  {
    // Up and Down move through the suggestion list instead of the caret. Down past the last entry
    // wraps to the first, and Up at the top stays at 0. Changing the selection runs
    // _lbxNameValue_SelectedValueChanged, which copies the entry into the name box.
    if (e.KeyCode == Keys.Up)
    {
      e.SuppressKeyPress = true;
      if (this._lbxName.SelectedIndex > 0)
        this._lbxName.SelectedIndex--;
      else
        this._lbxName.SelectedIndex = 0;
    }
    else if (e.KeyCode == Keys.Down)
    {
      e.SuppressKeyPress = true;
      if (this._lbxName.SelectedIndex < (this._lbxName.Items.Count - 1))
        this._lbxName.SelectedIndex++;
      else
        this._lbxName.SelectedIndex = 0;
    }
    else
    {
      e.SuppressKeyPress = false;
    }

    // Any key press counts as a change, even one that edits nothing.
    this._isChanged = true;
  }

  /// <summary>
  /// Removes the last selected row and resets the editors. It then reruns the type handler so the
  /// layout matches the reset Text type even when the combo index did not change.
  /// </summary>
  private void _btnDelete_Click(object sender, System.EventArgs e)
  {
    if (this._selectedItem != null)
    {
      this._lvwProperties.Items.Remove(this._selectedItem);
      ClearControlNDisable();

      this._txtName.Focus();
      _cbbType_SelectedIndexChanged(null, EventArgs.Empty);
      this._isChanged = true;
    }
  }

  /// <summary>
  /// Typing a name disables Delete, since the editors no longer show the selected row.
  /// </summary>
  private void _txtName_TextChanged(object sender, EventArgs e)
  {
      if (this._settingValue == false)
      {
          SetControl();
          this._btnDelete.Enabled = false;
          this._isChanged = true;
      }
  }

  /// <summary>
  /// Writing the name here also raises _txtName_TextChanged.
  /// </summary>
  private void _lbxNameValue_SelectedValueChanged(object sender, EventArgs e)
  {
    this._txtName.Text = this._lbxName.SelectedItem.ToString();
    SetControl();
    this._btnDelete.Enabled = false;
    this._txtName.Focus();
    this._txtName.SelectAll();
    this._isChanged = true;
  }

  /// <summary>
  /// Looks up a type's localized caption through its combo index, so Float gets the Long caption.
  /// </summary>
  private string didlgCtrlInfo(DocumentPropertyType docprop)
  {
    return this._resManager.GetString(string.Format("cbbType.Items{0}", ParseTypetoIndex(docprop)));
  }
  /// <summary>
  /// Reverses didlgCtrlInfo. A Float row shows the Long caption and is therefore read as Long, and
  /// text matching no caption yields Text.
  /// </summary>
  private DocumentPropertyType ParseTexttoType(string text)
  {
    if (text == this._resManager.GetString(string.Format("cbbType.Items{0}", 0)))
      return DocumentPropertyType.Text;
    if (text == this._resManager.GetString(string.Format("cbbType.Items{0}", 1)))
      return DocumentPropertyType.DateTime;
    if (text == this._resManager.GetString(string.Format("cbbType.Items{0}", 2)))
      return DocumentPropertyType.Long;
    if (text == this._resManager.GetString(string.Format("cbbType.Items{0}", 3)))
      return DocumentPropertyType.Boolean;
    else return DocumentPropertyType.Text;
  }
  /// <summary>
  /// Unlike ClearControls, also resets the type to Text and disables Delete.
  /// </summary>
  private void ClearControlNDisable()
  {
      this._txtName.Text = "";
      this._txtValue.Text = "";
      this._cbbType.SelectedIndex = 0;
      this._rdoYes.Checked = true;
      this._rdoNo.Checked = false;
      this._btnAdd.Enabled = false;
      this._btnDelete.Enabled = false;
  }

  protected override void Dispose(bool disposing)
  {
      if (disposing && this.components != null)
          this.components.Dispose();
      base.Dispose(disposing);
  }

  /// <summary>
  /// Builds a five-row, three-column table. Row 0 holds the name label, the name box and the button
  /// column. Row 1 holds the suggestions, row 2 the type and row 3 the value. Row 4 holds the list,
  /// which spans two columns and takes the remaining height. The Yes/No group is created but not
  /// placed; _cbbType_SelectedIndexChanged swaps it into the value cell.
  /// </summary>
  private void InitializeComponent()
  {
      this._grpYesNo = new GroupBox();
      this._lblProperties = new Label();
      this._lvwProperties = new ListView();
      this._hdrName = new ColumnHeader();
      this._hdrValue = new ColumnHeader();
      this._hdrType = new ColumnHeader();
      this._txtName = new TextBox();
      this._txtValue = new TextBox();
      this._lbxName = new ListBox();
      this._cbbType = new ComboBox();
      this._btnDelete = new Button();
      this._btnAdd = new Button();
      this._lblValue = new Label();
      this._lblType = new Label();
      this._lblName = new Label();
      this._rdoNo = new RadioButton();
      this._rdoYes = new RadioButton();
      this.tblButtons = new TableLayoutPanel();
      this.tblMain = new TableLayoutPanel();
      this._tblYesNo = new TableLayoutPanel();
      this.tblButtons.SuspendLayout();
      this.tblMain.SuspendLayout();
      this._tblYesNo.SuspendLayout();
      this._lvwProperties.SuspendLayout();
      this._grpYesNo.SuspendLayout();
      this.SuspendLayout();

      this._rdoYes.Font = this.Font;
      this._rdoYes.Name = "rdoYes";
      this._rdoYes.AutoSize = true;
      this._rdoYes.Checked = true;
      this._rdoYes.Anchor = AnchorStyles.Right;
      this._rdoYes.Margin = new Padding(0, 3, 0, 3);

      this._rdoNo.Font = this.Font;
      this._rdoNo.Name = "rdoNo";
      this._rdoNo.Checked = false;
      this._rdoNo.AutoSize = true;
      this._rdoNo.Margin = new Padding(0, 3, 0, 3);
      this._rdoNo.Anchor = AnchorStyles.Left;

      this._lblProperties.AutoSize = true;
      this._lblProperties.Dock = DockStyle.Left;
      this._lblProperties.Margin = new Padding(3, 6, 3, 3);
      this._lblProperties.Name = "lblProperties";
      this._lblProperties.TabIndex = 8;
      this._lblProperties.Text = "Properties:";

      this._lvwProperties.Columns.AddRange(new ColumnHeader[] { this._hdrName, this._hdrValue, this._hdrType });
      this._lvwProperties.Size = new Size(200, 159);
      this._lvwProperties.Dock = DockStyle.Fill;
      this._lvwProperties.View = View.Details;
      this._lvwProperties.MultiSelect = false;
      this._lvwProperties.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.HeaderSize);
      this._lvwProperties.AutoResizeColumn(1, ColumnHeaderAutoResizeStyle.HeaderSize);
      this._lvwProperties.AutoResizeColumn(2, ColumnHeaderAutoResizeStyle.HeaderSize);
      this.tblMain.SetColumnSpan(this._lvwProperties, 2);

      this._hdrName.Name = "_name";
      this._hdrName.Text = "Name";
      this._hdrValue.Name = "_value";
      this._hdrValue.Text = "Value";
      this._hdrType.Name = "_type";
      this._hdrType.Text = "Type";

      this._txtName.Margin = new Padding(3, 3, 3, 1);
      this._txtName.Name = "txtName";
      this._txtName.Size = new Size(150, 20);
      this._txtName.TabIndex = 1;
      this._txtName.TextChanged += new EventHandler(this._txtName_TextChanged);
      this._txtName.KeyDown += new KeyEventHandler(this._txtName_KeyDown);

      this._txtValue.Name = "txtValue";
      this._txtValue.Size = new Size(150, 20);
      this._txtValue.TabIndex = 7;
      this._txtValue.TextChanged += new EventHandler(this._txtValue_TextChanged);

      this._lbxName.FormattingEnabled = true;
      this._lbxName.Margin = new Padding(3, 0, 3, 3);
      this._lbxName.Name = "listBoxName";
      this._lbxName.Size = new Size(150, 95);
      this._lbxName.TabIndex = 3;
      this._lbxName.TabStop = false;
      this._lbxName.SelectedIndexChanged += new EventHandler(this._lbxNameValue_SelectedValueChanged);

      this._cbbType.DropDownStyle = ComboBoxStyle.DropDownList;
      this._cbbType.Name = "cbbType";
      this._cbbType.Size = new Size(150, 21);
      this._cbbType.TabIndex = 5;

      this._btnDelete.Anchor = AnchorStyles.None;
      this._btnDelete.Enabled = false;
      this._btnDelete.Name = "btnDelete";
      this._btnDelete.MinimumSize = new Size(80, 0);
      this._btnDelete.Size = new Size(80, 23);
      this._btnDelete.TabIndex = 1;
      this._btnDelete.Text = "Delete";
      this._btnDelete.UseVisualStyleBackColor = true;

      this._btnAdd.Anchor = AnchorStyles.None;
      this._btnAdd.Enabled = false;
      this._btnAdd.Name = "btnAdd";
      this._btnAdd.MinimumSize = new Size(80, 0);
      this._btnAdd.Size = new Size(80, 23);
      this._btnAdd.TabIndex = 0;
      this._btnAdd.Text = "Add";
      this._btnAdd.UseVisualStyleBackColor = true;

      this._lblValue.AutoSize = true;
      this._lblValue.Dock = DockStyle.Left;
      this._lblValue.Name = "lblValue";
      this._lblValue.TabIndex = 6;
      this._lblValue.Text = "Value";
      this._lblValue.TextAlign = ContentAlignment.MiddleLeft;

      this._lblType.AutoSize = true;
      this._lblType.Dock = DockStyle.Left;
      this._lblType.Name = "lblType";
      this._lblType.TabIndex = 4;
      this._lblType.Text = "Typ&e:";
      this._lblType.TextAlign = ContentAlignment.MiddleLeft;

      this._lblName.AutoSize = true;
      this._lblName.Dock = DockStyle.Left;
      this._lblName.Name = "lblName";
      this._lblName.TabIndex = 0;
      this._lblName.Text = "&Name:";
      this._lblName.TextAlign = ContentAlignment.MiddleLeft;

      this.tblButtons.AutoSize = true;
      this.tblButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      this.tblButtons.Dock = DockStyle.Top;
      this.tblButtons.ColumnCount = 1;
      this.tblButtons.ColumnStyles.Add(new ColumnStyle());
      this.tblButtons.Controls.Add(this._btnAdd, 0, 0);
      this.tblButtons.Controls.Add(this._btnDelete, 0, 1);
      this.tblButtons.Name = "tblButtons";
      this.tblButtons.RowCount = 2;
      this.tblMain.SetRowSpan(this.tblButtons, 3);
      this.tblButtons.RowStyles.Add(new RowStyle());
      this.tblButtons.RowStyles.Add(new RowStyle());
      this.tblButtons.TabIndex = 2;

      this._grpYesNo.AutoSize = true;
      this._grpYesNo.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      this._grpYesNo.Dock = DockStyle.Fill;
      this._grpYesNo.Controls.Add(this._tblYesNo);
      this._grpYesNo.Font = new Font("", 0.1f);
      this._grpYesNo.TabStop = false;

      this._tblYesNo.AutoSize = true;
      this._tblYesNo.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      this._tblYesNo.ColumnCount = 2;
      this._tblYesNo.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
      this._tblYesNo.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
      this._tblYesNo.Controls.Add(this._rdoYes, 0, 0);
      this._tblYesNo.Controls.Add(this._rdoNo, 1, 0);
      this._tblYesNo.Dock = DockStyle.Fill;
      this._tblYesNo.Name = "tblYesNo";
      this._tblYesNo.RowCount = 1;
      this._tblYesNo.RowStyles.Add(new RowStyle());
      this._tblYesNo.Margin = new Padding(0);
      this._tblYesNo.TabIndex = 2;

      this.tblMain.AutoSize = true;
      this.tblMain.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      this.tblMain.Dock = DockStyle.Fill;
      this.tblMain.ColumnCount = 3;
      this.tblMain.ColumnStyles.Add(new ColumnStyle());
      this.tblMain.ColumnStyles.Add(new ColumnStyle());
      this.tblMain.ColumnStyles.Add(new ColumnStyle());
      this.tblMain.Controls.Add(this._lblName, 0, 0);
      this.tblMain.Controls.Add(this._txtName, 1, 0);
      this.tblMain.Controls.Add(this.tblButtons, 2, 0);
      this.tblMain.Controls.Add(this._lbxName, 1, 1);
      this.tblMain.Controls.Add(this._lblType, 0, 2);
      this.tblMain.Controls.Add(this._cbbType, 1, 2);
      this.tblMain.Controls.Add(this._lblValue, 0, 3);
      this.tblMain.Controls.Add(this._txtValue, 1, 3);
      this.tblMain.Controls.Add(this._lblProperties, 0, 4);
      this.tblMain.Controls.Add(this._lvwProperties, 1, 4);
      this.tblMain.Name = "tblMain";
      this.tblMain.RowCount = 5;
      this.tblMain.RowStyles.Add(new RowStyle());
      this.tblMain.RowStyles.Add(new RowStyle());
      this.tblMain.RowStyles.Add(new RowStyle());
      this.tblMain.RowStyles.Add(new RowStyle());
      this.tblMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
      this.tblMain.TabIndex = 0;

      this._lblName.TabIndex = 1;
      this._txtName.TabIndex = 2;
      this._lblType.TabIndex = 3;
      this._cbbType.TabIndex = 4;
      this._lblValue.TabIndex = 5;
      this._tblYesNo.TabIndex = 6;
      this._rdoYes.TabIndex = 7;
      this._rdoNo.TabIndex = 8;
      this.tblButtons.TabIndex = 9;
      this._btnAdd.TabIndex = 10;
      this._btnDelete.TabIndex = 11;
      this._lvwProperties.TabIndex = 12;

      this.AutoScaleDimensions = new SizeF(96f, 96f);
      this.AutoScaleMode = AutoScaleMode.Dpi;
      this.AutoSize = true;
      this.Dock = DockStyle.Fill;
      this.Controls.Add(this.tblMain);
      this.Name = "CustomDocumentPropertiesTabControl";
      this.tblButtons.ResumeLayout(false);
      this.tblButtons.PerformLayout();
      this._tblYesNo.ResumeLayout(false);
      this._tblYesNo.PerformLayout();
      this._lvwProperties.ResumeLayout(false);
      this._lvwProperties.PerformLayout();
      this._grpYesNo.ResumeLayout(false);
      this._grpYesNo.PerformLayout();
      this.tblMain.ResumeLayout(false);
      this.tblMain.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
  }
}
