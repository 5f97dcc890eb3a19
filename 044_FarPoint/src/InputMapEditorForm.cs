/*
 * Lets the user edit every keyboard input map of a host RalraNo on a private preview grid and then
 * write the result back to the host. The constructor and InitForm copy the host's skins, action
 * map and input maps into ralraNo2, fill the mode combos and the key list, and show the map for
 * the current mode pair. The fields inputMapMode and operationMode, set by the combo handlers,
 * pick the map being edited, together with radioUseMode. Add, Delete, Load and Reset change only
 * ralraNo2's maps, and each change ends with RefreshInputMap redrawing the "Current Setting" list
 * from the selected map. Closing compares host and preview maps through CheckInputMap, and
 * OriginalInputMap pushes each map kind to the host through ApplyInputMap.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread;

/// <summary>
/// Modal dialog that edits private copies of the host control's input maps in the preview grid
/// ralraNo2. The host RalraNo is written only through OriginalInputMap, which runs on OK or on
/// "Yes" in the close confirmation.
/// </summary>
internal class InputMapEditorForm : System.Windows.Forms.Form
{
    /// <summary>
    /// Host control. Its maps are read once at start-up and written back only by OriginalInputMap.
    /// </summary>
    RalraNo spread;
    /// <summary>
    /// Set by comboBoxInputMapMode_SelectedIndexChanged. Together with operationMode it chooses
    /// which ralraNo2 map GetInputMap returns while radioUseMode is checked.
    /// </summary>
    InputMapMode inputMapMode;
    /// <summary>
    /// Set by comboBoxOperationMode_SelectedIndexChanged. UpdatePreviewSheets also applies it to
    /// every preview sheet.
    /// </summary>
    OperationMode operationMode;
    /// <summary>
    /// Used as the save and open dialogs' default extension, appended to saved names that lack it,
    /// and stripped when SaveFileNumber parses existing names.
    /// </summary>
    internal const string InputMapExtension = ".imp";
    /// <summary>
    /// Prefix of suggested save names. With SaveFileNumber returning 3, the dialog proposes
    /// "inputmap3.imp".
    /// </summary>
    const string _imap = "inputmap";

    /// <summary>
    /// Assigned in the constructor before InitForm runs, because SetLocaleStrings and the list
    /// builders read it at once.
    /// </summary>
    System.Resources.ResourceManager _localizer;
    /// <summary>
    /// Rewritten by ProcessCmdKey for every command key, so it describes only the most recent key.
    /// </summary>
    bool _buttonPressed = false;
    /// <summary>
    /// Column that listViewAction was last sorted by. A second click on the same column flips the
    /// direction instead of resetting it to ascending.
    /// </summary>
    int _columnIndex = 0;
    /// <summary>
    /// Same role as _columnIndex, for ListViewCurrent.
    /// </summary>
    int _columnIndexCurrent = 0;
    /// <summary>
    /// Set by the Preview button. That button has DialogResult.Cancel, so the modal form tries to
    /// close after the click; OnClosing cancels that one close and clears the flag.
    /// </summary>
    bool _requestReturnFocus = false;
    /// <summary>
    /// Set by the Edit button, which also has DialogResult.Cancel. It is handled the same way as
    /// _requestReturnFocus.
    /// </summary>
    bool _requestCancelFocus = false;
    bool _cancelClicked = false;
    /// <summary>
    /// Set by OK before OriginalInputMap runs, so OnClosing does not ask about unsaved changes
    /// after they have just been applied.
    /// </summary>
    bool _applyChangesOnClick = false;
    /// <summary>
    /// Path of the last loaded file. When set, the save dialog offers that path instead of a new
    /// numbered name. UpdateInputMap clears it on init and reset.
    /// </summary>
    string _createdFile = null;
    /// <summary>
    /// Records the source last passed to UpdateInputMap with isInitial true. DragMode is used here
    /// as a selector: None means the host copy, Move means the Default-option defaults, and Resize
    /// means the Excel-compatible defaults.
    /// </summary>
    DragMode _inputMapSource;

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.Button buttonHelp;
    private System.Windows.Forms.Button buttonOK;
    private System.Windows.Forms.GroupBox groupBoxInputMap;
    private System.Windows.Forms.ComboBox comboBoxInputMapMode;
    private System.Windows.Forms.Label labelInputMapMode;
    private System.Windows.Forms.ComboBox comboBoxOperationMode;
    private System.Windows.Forms.Label labelOperationMode;
    private System.Windows.Forms.RadioButton radioButtonWhenShapeHasFocus;
    private System.Windows.Forms.RadioButton radioUseMode;
    private FarPoint.Win.Spread.RalraNo ralraNo2;
    private FarPoint.Win.Spread.SheetView sheetView1;
    private System.Windows.Forms.GroupBox groupBoxKeyCode;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
    private System.Windows.Forms.ComboBox comboBoxKeyList;
    private System.Windows.Forms.CheckBox checkBoxAlt;
    private System.Windows.Forms.CheckBox checkBoxCtrl;
    private System.Windows.Forms.CheckBox checkBoxShift;
    private KeystrokeTextBox textBoxKeyboard;
    private System.Windows.Forms.RadioButton radioButtonSelectByList;
    private System.Windows.Forms.RadioButton radioButtonSelectByKeyboard;
    private System.Windows.Forms.GroupBox groupBoxAction;
    private System.Windows.Forms.ListView listViewAction;
    private System.Windows.Forms.Button buttonDelete;
    private System.Windows.Forms.Button buttonAdd;
    private System.Windows.Forms.GroupBox groupBoxCurrentSetting;
    private System.Windows.Forms.ListView ListViewCurrent;
    private System.Windows.Forms.Label labelPreview;
    private System.Windows.Forms.Button buttonEdit;
    private System.Windows.Forms.Button ButtonSave;
    private System.Windows.Forms.Button buttonPreview;
    private System.Windows.Forms.Button ButtonReset;
    private System.Windows.Forms.CheckBox checkBoxShowAllAction;
    private System.Windows.Forms.Button buttonLoadInputMap;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
    private System.Windows.Forms.TableLayoutPanel TableOrange;
    private System.Windows.Forms.TableLayoutPanel outerPanel;
    private System.Windows.Forms.TableLayoutPanel mainPanel;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
    private System.Windows.Forms.TableLayoutPanel TableOrangeCol2;
    private System.Windows.Forms.TableLayoutPanel tableRedCol4;
    private System.Windows.Forms.TableLayoutPanel tableRed;

    /// <summary>
    /// Computed once for the type. InitForm sets it to null if the folder cannot be created, and
    /// then the save and open dialogs fall back to no initial folder and no numbered name.
    /// </summary>
    private static string _imapDir = GetInputMapsFolder();

    internal static string InputMapDirectory {
        get {
            return _imapDir;
        }
    }

    /// <param name="spread">RalraNo instance on which you change an InputMap.</param>
    public InputMapEditorForm(RalraNo spread)
    {
        // Must run first, because ralraNo2 and every other control used below are created here.
        InitializeComponent();
        this.spread = spread;
        // Gives the preview grid the host's legacy behaviour flags, so keys act on it as they
        // would on the host.
        ralraNo2.LegacyBehaviors = this.spread.LegacyBehaviors;
        if (this.spread.Skin != null)
        {
            this.spread.Skin.Apply(ralraNo2);
        }
        // The sheet skin is copied only when the host has an active sheet. Otherwise the preview
        // keeps its own look.
        SheetSkin sheetSkin = this.spread.ActiveSheet != null ? this.spread.ActiveSheet.ActiveSkin : null;
        if (sheetSkin != null)
        {
            sheetSkin.Apply(ralraNo2.ActiveSheet); 
        }
        // Must be set before InitForm, because SetLocaleStrings reads it.
        _localizer = SpreadResources.InputMapEditorStrings;
        InitForm();
    }

    /// <summary>
    /// Returns true only when every mode/operation map, the child-focus map and the shape-focus map
    /// of source equal the Default-option defaults. It stops at the first difference. The result
    /// decides whether Reset is enabled.
    /// </summary>
    private bool checkInputMaps(RalraNo source) 
    {
        foreach (InputMapMode imdm in Enum.GetValues(typeof(InputMapMode)))
        {
            foreach (OperationMode om in Enum.GetValues(typeof(OperationMode)))
            {

                if (!InputMapXml.InputMapsEqual(source.GetInputMap(imdm, om), source.GetDefaultInputMap(SpreadView.SetInputMapOption.Default, imdm, om)))
                {
                    return false;
                }

            }
        }
        if (!InputMapXml.InputMapsEqual(source.GetInputMapWhenChildHasFocus(), source.GetDefaultInputMapWhenChildHasFocus()))
        {
            return false;
        }
        if (!InputMapXml.InputMapsEqual(source.GetInputMapWhenShapeHasFocus(), source.GetDefaultInputMapWhenShapeHasFocus()))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The order matters: localized texts and tab order first, then the handlers, then the combo
    /// selections (which fire those handlers), then the action list and the map copy.
    /// </summary>
    private void InitForm()
    {
        // Lets OnKeyDown see keys before the focused control does, which the single-letter focus
        // shortcuts depend on.
        KeyPreview = true;
       
        SetLocaleStrings();
        InitForLocale();
        
        // Any failure to find or create the maps folder, including a null path from
        // GetInputMapsFolder, leaves _imapDir null instead of stopping the dialog.
        try
        {
            if(!System.IO.Directory.Exists(_imapDir))
            {
                System.IO.Directory.CreateDirectory(_imapDir);
            }
        }
        catch
        {
            _imapDir = null;
        }
        // Buttons with a DialogResult close the modal form after their Click handlers.
        // AcceptButton and CancelButton also map Enter and Esc to them.
        buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
        buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        AcceptButton = buttonOK;
        CancelButton = buttonCancel;

        ralraNo2.AllowUserFormulas = true;

        buttonDelete.Enabled = false;
        radioButtonSelectByList.Checked = true;
        radioUseMode.Checked = true;
        // These handlers are wired here rather than in InitializeComponent. They still have to
        // exist before RefreshInputMap and the combo selections below run.
        this.listViewAction.SelectedIndexChanged += new EventHandler(ListViewAction_ValidityChecking);
        this.listViewAction.ColumnClick += new ColumnClickEventHandler(LisetViewAction_ColumnClick);
        this.ListViewCurrent.ColumnClick += new ColumnClickEventHandler(ListViewCurrent_ColumnClick);
        this.ListViewCurrent.SelectedIndexChanged += new EventHandler(ListViewCurrent_SelectedIndexChanged);
        this.ListViewCurrent.KeyDown += new KeyEventHandler(ListViewCurrent_KeyDown);
        this.ListViewCurrent.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(ListViewCurrent_ItemSelectionChanged);
        this.buttonPreview.Click += new EventHandler(buttonPreview_Click);
        this.buttonEdit.Click += new EventHandler(buttonEdit_Click);
        ralraNo2.Advance += new AdvanceEventHandler(ralraNo2_Advance);
        comboBoxKeyList.DropDownStyle = ComboBoxStyle.DropDownList;
        comboBoxOperationMode.DropDownStyle = ComboBoxStyle.DropDownList;
        // The preview gets three sheets. UpdatePreviewSheets and the shape handler loop over all
        // of them, naming controls by sheet index.
        ralraNo2.Sheets.Count = 3;
        SheetSkin sheetSkin = this.spread.ActiveSheet != null ? this.spread.ActiveSheet.ActiveSkin : null;
        if (sheetSkin != null)
        {
            sheetSkin.Apply(ralraNo2.ActiveSheet); 
        }
        foreach (OperationMode o in Enum.GetValues(typeof(OperationMode)))
        {
            comboBoxOperationMode.Items.Add(o);
        }
        // Setting SelectedItem fires comboBoxOperationMode_SelectedIndexChanged, which stores
        // operationMode. A host without an active sheet falls back to Normal.
        comboBoxOperationMode.SelectedItem = spread.ActiveSheet != null ? (OperationMode)spread.ActiveSheet.EffectiveOperationMode : OperationMode.Normal;
        foreach (InputMapMode imm in Enum.GetValues(typeof(InputMapMode)))
        {
            comboBoxInputMapMode.Items.Add(imm);
        }
        // This fires comboBoxInputMapMode_SelectedIndexChanged, which stores inputMapMode before
        // the map is shown at the end of InitForm.
        comboBoxInputMapMode.SelectedItem = InputMapMode.WhenFocused;

        // add Keyboard
        foreach (Keys key in Enum.GetValues(typeof(Keys)))
        {
            // Enum.GetValues returns values sorted by value, and enum aliases such as Keys.Enter
            // and Keys.Return (both 13) come out next to each other. Comparing with the last added
            // item therefore keeps one entry per value.
            bool isAdd = (this.comboBoxKeyList.Items.Count == 0) || !((Keys)this.comboBoxKeyList.Items[this.comboBoxKeyList.Items.Count - 1] == key);

            // The pure modifier flags are left out because Ctrl, Shift and Alt are chosen with the
            // checkboxes.
            if (((key != Keys.Control) && (key != Keys.Shift) && (key != Keys.Alt) && (key != Keys.Modifiers)) && isAdd)
            {
                this.comboBoxKeyList.Items.Add(key);
            }
        }

        // Index 0 holds Keys.None, so the second entry is selected. This also fires
        // comboBoxKeyList_SelectedIndexChanged, which checks radioButtonSelectByList.
        this.comboBoxKeyList.SelectedIndex = 1;

        // Public static members of SpreadActions are enumerated by reflection. Each name and its
        // FpDescription text become a row.
        var actioList = typeof(SpreadActions).GetMembers(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
        
        var actionMap = spread.GetActionMap();
        // The host's action map is shared with the preview, so custom actions resolve there.
        // RichTextBoxPreview later lists them through ralraNo2.GetActionMap().
        this.ralraNo2.SetActionMap(actionMap);

        // RichTextBoxPreview(false), called below, clears and refills this list with
        // catalog-filtered names. These rows are only the first content.
        for (int i = 0; i < actioList.Length; i++)
        {
            var action = actioList[i];
            FarPoint.Win.Spread.Action actionFunc = actionMap.Get(action);
            object[] attributes = actioList[i].GetCustomAttributes(typeof(FpDescriptionAttribute), false);
            FpDescriptionAttribute fpAttribute = null;
            if (attributes.Length > 0)
            {
                fpAttribute = attributes[0] as FpDescriptionAttribute;
            }

            this.listViewAction.Items.Add(new ListViewItem(new string[]{
                action.Name,
                fpAttribute == null ? "" : fpAttribute.Description
            })); 
        }
        this.ListViewCurrent.FullRowSelect = true;
        this.ListViewCurrent.HideSelection = false;
        this.listViewAction.MultiSelect = false;
        this.listViewAction.FullRowSelect = true;
        this.listViewAction.ShowItemToolTips = true;

        // With isInitial true and DragMode.None, this deep-copies every host map into ralraNo2
        // through SetSpreadInputMapOriginal and clears _createdFile.
        UpdateInputMap(true, DragMode.None, null);
        // Passing false makes the early return for the "show all" case impossible, so the list is
        // always rebuilt here.
        RichTextBoxPreview(false);
        // Shows the host's map for the current pair. Later refreshes read ralraNo2, whose map
        // starts as a deep copy of this one.
        RefreshInputMap(spread.GetInputMap(inputMapMode, operationMode));
        listViewAction.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
        // Reset is offered only when the host's maps differ from the defaults.
        ButtonReset.Enabled = !checkInputMaps(spread);

    }

    /// <summary>
    /// A 64-bit process, or a 32-bit process under WOW64 (where PROCESSOR_ARCHITEW6432 is set),
    /// gets the x86 Program Files folder. Any other process gets the plain ProgramFiles value.
    /// </summary>
    internal static string GetProgramFilesFolder()
    {
        if (8 == IntPtr.Size || (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
        {
            return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
        }

        return Environment.GetEnvironmentVariable("ProgramFiles");
    }

    internal static string GetInputMapsFolder()
    {
        try
        {
            string path = GetProgramFilesFolder();
            path += @"\GrapeCity\Spread.Net 7\Windows Forms\v";
            System.Version ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            string ver2 = ver.Major.ToString() + "." + ver.Minor.ToString() + "." + ver.Build.ToString() + "." + ver.Revision.ToString();
            path = path + ver2;
            path += @"\InputMaps\";
            return path;
        }
        catch
        {
            return null;
        }
    }
  
    /// <summary>
    /// Replaces the designer's English texts with resource strings. It runs once, from InitForm.
    /// </summary>
    private void SetLocaleStrings()
    {
        this.Text = _localizer.GetString("title");
        this.ButtonReset.Text = _localizer.GetString("buttonReset.Text");
        this.ButtonSave.Text = _localizer.GetString("buttonSave.Text");
        this.buttonEdit.Text = _localizer.GetString("btnEdit.Text");
        this.buttonCancel.Text = _localizer.GetString("buttonCancel.Text");
        this.buttonOK.Text = _localizer.GetString("buttonOK.Text");
        this.labelPreview.Text = _localizer.GetString("labelPreview.Text");
        this.buttonPreview.Text = _localizer.GetString("buttonPreview.Text");
        this.groupBoxCurrentSetting.Text = _localizer.GetString("grpCurrentSetting.Text");
        this.buttonDelete.Text = _localizer.GetString("buttonDelete.Text");
        this.buttonAdd.Text = _localizer.GetString("buttonAdd.Text");
        this.groupBoxAction.Text = _localizer.GetString("groupBoxAction.Text");
        this.groupBoxKeyCode.Text = _localizer.GetString("groupBoxKeyCode.Text");
        this.checkBoxAlt.Text = _localizer.GetString("checkBoxAlt.Text");
        this.checkBoxCtrl.Text = _localizer.GetString("checkBoxCtrl.Text");
        this.checkBoxShift.Text = _localizer.GetString("checkBoxShift.Text");
        this.radioButtonSelectByList.Text = _localizer.GetString("radioButtonSelectByList.Text");
        this.radioButtonSelectByKeyboard.Text = _localizer.GetString("radioButtonSelectByKeyboard.Text");
        this.groupBoxInputMap.Text = _localizer.GetString("groupBoxInputMap.Text");
        this.labelInputMapMode.Text = _localizer.GetString("labelInputMapMode.Text");
        this.labelOperationMode.Text = _localizer.GetString("labelOperationMode.Text");
        this.radioButtonWhenShapeHasFocus.Text = _localizer.GetString("radioButtonWhenShapeHasFocus.Text");
        this.radioUseMode.Text = _localizer.GetString("radioUseMode.Text");
        this.checkBoxShowAllAction.Text = _localizer.GetString("checkBoxShowAllAction.Text");
        this.buttonLoadInputMap.Text = _localizer.GetString("buttonLoadInputMap.Text");
        this.buttonHelp.Text = _localizer.GetString("Button.Help");
    }

    /// <summary>
    /// Shortcuts fire only when Ctrl is not held. Q focuses the preview grid from anywhere. When
    /// the grid already has focus, Q is let through so it can be typed into a cell.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);

        if (!e.Control)
        {
            if (e.KeyCode == Keys.Q)
            {
                if (this.ActiveControl == this.ralraNo2)
                {
                    return;
                }
                this.ActiveControl = this.ralraNo2;
                this.ralraNo2.Focus();
                // SuppressKeyPress stops the letter from also being typed into the control that
                // just gained focus.
                e.SuppressKeyPress = true;
                return;
            }

            // ralraNo2 counts as visible only in preview layout, when tableRedCol4 is shown. The
            // other letters therefore act only in edit layout and never take keys the grid would
            // receive.
            if (this.ralraNo2.Visible)
            {
                return;
            }
            switch (e.KeyCode)
            {
                case Keys.V:
                    this.ActiveControl = this.comboBoxOperationMode;
                    this.comboBoxOperationMode.Focus();
                    e.SuppressKeyPress = true;
                    break;
                case Keys.X:
                    this.ActiveControl = this.comboBoxInputMapMode;
                    this.comboBoxInputMapMode.Focus();
                    e.SuppressKeyPress = true;
                    break;
                case Keys.C:
                    this.ActiveControl = this.ListViewCurrent;
                    this.ListViewCurrent.Focus();
                    e.SuppressKeyPress = true;
                    break;
                case Keys.Y:
                    this.ActiveControl = this.listViewAction;
                    this.listViewAction.Focus();
                    e.SuppressKeyPress = true;
                    break;
                case Keys.B:
                    this.ActiveControl = this.textBoxKeyboard;
                    this.textBoxKeyboard.Focus();
                    // Focusing a key input also switches the matching radio button, so Add reads
                    // the keystroke from that input.
                    this.radioButtonSelectByKeyboard.Checked = true;
                    e.SuppressKeyPress = true;
                    break;
                case Keys.L:
                    this.ActiveControl = this.comboBoxKeyList;
                    this.comboBoxKeyList.Focus();
                    this.radioButtonSelectByList.Checked = true;
                    e.SuppressKeyPress = true;
                    break;
            }
        }
    }
    
    /// <summary>
    /// Rebuilds listViewAction for the current target: all actions, the shape-focus actions, or the
    /// actions for the current mode pair. isFirst true with "show all" checked returns early,
    /// because that list does not depend on the mode and is already shown. The selected action is
    /// kept by name across the rebuild.
    /// </summary>
    private void RichTextBoxPreview(bool isFirst)
    {
        string[] actionListArray = null;
        if (checkBoxShowAllAction.Checked)
        {
            if (isFirst)
            {
                return;
            }

            actionListArray = ActionCatalog.GetActionNames();
        }
        else if (radioButtonWhenShapeHasFocus.Checked)
        {
            actionListArray = ActionCatalog.GetInputMapWhenShapeHasFocusActionNames().ToArray();
        }
        else
        {
            actionListArray = ActionCatalog.GetInputMapActionNames(inputMapMode, operationMode).ToArray();
        }

        // The selected name is captured before Items.Clear, because clearing drops the selection.
        ListViewItem listViewItem = listViewAction.SelectedItems.Count > 0 ? listViewAction.SelectedItems[0] : null;
        string selectedStr = listViewItem != null ? listViewItem.SubItems[0].Text : null;
        this.listViewAction.Items.Clear();
        this.listViewAction.Columns.Clear();
        // The columns are split 40/60. For a list 300 pixels wide this gives 120 for the action
        // name and 180 for the description.
        int col1Width = (int)(this.listViewAction.Width * 0.4);
        this.listViewAction.Columns.Add(this._localizer.GetString("listViewAction.Columns.Action"), col1Width);
        this.listViewAction.Columns.Add(this._localizer.GetString("listViewAction.Columns.Description"), this.listViewAction.Width - col1Width);

        if ((actionListArray != null) && (actionListArray.Length != 0))
        {
            int num = actionListArray.Length;
            Type type = typeof(SpreadActions);
            for (int i = 0; i < num; i++)
            {
                // Only names that resolve to a public static field of SpreadActions get a row.
                // Catalog names without such a field are left out.
                FieldInfo fieldmeber = type.GetField(actionListArray[i], System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);

                if (fieldmeber != null)
                {
                    string area = ActionCatalog.GetActionDescription(fieldmeber.Name);
                    ListViewItem item = new ListViewItem(new string[] { fieldmeber.Name, area });
                    item.ToolTipText = area;
                    if (selectedStr == fieldmeber.Name)
                    {
                        item.Selected = true;
                    }
                    this.listViewAction.Items.Add(item);
                }
            }                
        }

        // Custom actions come from the preview grid's action map and are added after the catalog
        // rows with an empty description.
        List<string> customaction = ActionCatalog.GetCustomActionMap(this.ralraNo2.GetActionMap());
        if (customaction != null && customaction.Count > 0)
        {
            int num = customaction.Count;
            for (int i = 0; i < num; i++)
            {
                string action = customaction[i];
                ListViewItem item = new ListViewItem(new string[] { action, string.Empty });
                if (selectedStr == action)
                {
                    item.Selected = true;
                }
                this.listViewAction.Items.Add(item);
            }
        }
    }

    /// <summary>
    /// When the grid raises Advance during Tab navigation, focus leaves it: forward to the Edit
    /// button, backward to the current-setting list. Other cell movement is ignored.
    /// </summary>
    private void ralraNo2_Advance(object sender, AdvanceEventArgs e)
    {
        if (this._buttonPressed)
        {
            this.ActiveControl = e.AdvanceNext ? this.buttonEdit : this.ListViewCurrent;
        }
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Records whether this key is Tab so that ralraNo2_Advance can tell Tab navigation apart
        // from other cell movement.
        _buttonPressed = (keyData & Keys.Tab) == Keys.Tab;
        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Tab skips panels, group boxes, labels and unchecked radio buttons to find the control it
    /// would reach. Only that lookup uses nextControl; base.ProcessTabKey still moves from
    /// ActiveControl.
    /// </summary>
    protected override bool ProcessTabKey(bool forward)
    {
        Control nextControl = this.GetNextControl(this.ActiveControl, forward);

        while (nextControl is Panel || nextControl is GroupBox || (nextControl is RadioButton && !((RadioButton)nextControl).Checked) || nextControl is Label)
        {
            nextControl = this.GetNextControl(nextControl, forward);
        }

        // When Tab would enter the inputs of a section whose radio button is unchecked,
        // ActiveControl is first moved to a fixed control of that section, chosen by direction.
        // base.ProcessTabKey then advances from that control.
        if (!radioUseMode.Checked)
        {
            if (nextControl == comboBoxInputMapMode || nextControl == comboBoxOperationMode)
            {
                this.ActiveControl = forward ? comboBoxInputMapMode : comboBoxOperationMode;
            }
        }            
        if (!radioButtonSelectByList.Checked)
        {
            if (nextControl == comboBoxKeyList || nextControl == checkBoxAlt || nextControl == checkBoxCtrl || nextControl == checkBoxShift)
            {
                this.ActiveControl = forward ? (Control)this.checkBoxAlt : comboBoxKeyList;
            }
        }
        if (!radioButtonSelectByKeyboard.Checked)
        {
            if (nextControl == textBoxKeyboard)
            {
                this.ActiveControl = this.textBoxKeyboard;
            }
        }

        return base.ProcessTabKey(forward);
    }

    /// <summary>
    /// Three cases. A pending Preview or Edit click cancels this close once and clears both flags.
    /// OK has already applied the maps, so it closes directly. Any other close asks
    /// IsConfirmClosing and stays open if it returns false.
    /// </summary>
    protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
    {
        if (_requestReturnFocus || _requestCancelFocus)
        {
            e.Cancel = true;
            _requestReturnFocus = false;
            _requestCancelFocus = false;
        }
        else if (!_applyChangesOnClick && !IsConfirmClosing())
        {
            e.Cancel = true;
        }
        base.OnClosing(e);
    }

    /// <summary>
    /// Same checks as checkInputMaps, but comparing two controls' maps, with no defaults involved.
    /// True means every mode/operation map, the child-focus map and the shape-focus map are equal.
    /// </summary>
    private bool CheckInputMap(RalraNo spreadA, RalraNo spreadB)
    {
        foreach (InputMapMode imdm in Enum.GetValues(typeof(InputMapMode)))
        {
            foreach (OperationMode om in Enum.GetValues(typeof(OperationMode)))
            {

                if (!InputMapXml.InputMapsEqual(spreadA.GetInputMap(imdm, om), spreadB.GetInputMap(imdm, om)))
                {
                    return false;
                }

            }
        }
        if (!InputMapXml.InputMapsEqual(spreadA.GetInputMapWhenChildHasFocus(), spreadB.GetInputMapWhenChildHasFocus()))
        {
            return false;
        }
        if (!InputMapXml.InputMapsEqual(spreadA.GetInputMapWhenShapeHasFocus(), spreadB.GetInputMapWhenShapeHasFocus()))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// With no difference between host and preview, the form closes without asking. Otherwise Yes
    /// applies the preview maps and closes, No closes and leaves the host as it was, and Cancel
    /// keeps the dialog open.
    /// </summary>
    private bool IsConfirmClosing()
    {
        DialogResult result;
        // True when host and preview maps differ.
        bool isNotNotOriginal = !this.CheckInputMap(this.spread, this.ralraNo2);
        
        if (isNotNotOriginal)
        {
            result = MessageBox.Show( _localizer.GetString("message.ConfirmClosing"), this.Text, MessageBoxButtons.YesNoCancel);
            if (result == DialogResult.Yes)
            {
                this.OriginalInputMap();
            }
            else if (result == DialogResult.Cancel)
            {
                return false;
            }
        }
        return true;
    }        

    /// <summary>
    /// Overrides the designer TabIndex values. Tab order is compared only among controls sharing a
    /// parent, so these numbers order siblings within each panel.
    /// </summary>
    private void InitForLocale()
    {
        groupBoxInputMap.TabIndex = 1;
        radioUseMode.TabIndex = 2;
        radioButtonWhenShapeHasFocus.TabIndex = 3;
        comboBoxOperationMode.TabIndex = 5;
        this.comboBoxInputMapMode.TabIndex = 6;
        groupBoxKeyCode.TabIndex = 7;
        radioButtonSelectByKeyboard.TabIndex = 8;
        radioButtonSelectByList.TabIndex = 9;
        this.textBoxKeyboard.TabIndex = 10;
        tableLayoutPanel3.TabIndex = 11;
        comboBoxKeyList.TabIndex = 12;
        checkBoxCtrl.TabIndex = 13;
        checkBoxShift.TabIndex = 14;
        checkBoxAlt.TabIndex = 15;
        groupBoxAction.TabIndex = 16;
        listViewAction.TabIndex = 17;
        checkBoxShowAllAction.TabIndex = 18;
        buttonAdd.TabIndex = 19;
        buttonDelete.TabIndex = 20;
        groupBoxCurrentSetting.TabIndex = 25;
        ListViewCurrent.TabIndex = 26;
        buttonPreview.TabIndex = 27;
        ralraNo2.TabIndex = 29;
        ButtonReset.TabIndex = 31;
        buttonLoadInputMap.TabIndex = 32;
        ButtonSave.TabIndex = 33;
        buttonOK.TabIndex = 34;
        buttonCancel.TabIndex = 35;
        labelInputMapMode.TabIndex = 37;
        labelOperationMode.TabIndex = 38;
        labelPreview.TabIndex = 40;
    }

    /// <summary>
    /// The Delete key in the current-setting list does the same as the Delete button.
    /// </summary>
    private void ListViewCurrent_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Delete)
        {
            DeleteSelectedKeys();
        }
    }
    
    /// <summary>
    /// Assigning Sorting already re-sorts with the current comparer. Assigning ListViewItemSorter
    /// afterwards also triggers a sort, so the order the user ends with comes from the new
    /// comparer.
    /// </summary>
    private void LisetViewAction_ColumnClick(Object sender, ColumnClickEventArgs columnClickEventArgs)
    {
        // If user clicks on a different column, set column to Ascending, else toggle sort order
        if (columnClickEventArgs.Column != _columnIndex)
        {
            this._columnIndex = columnClickEventArgs.Column;
            listViewAction.Sorting = SortOrder.Ascending;
        }
        else
        {
            if (listViewAction.Sorting == SortOrder.Ascending)
            {
                listViewAction.Sorting = SortOrder.Descending;
            }
            else
            {
                listViewAction.Sorting = SortOrder.Ascending;
            }
        }

        listViewAction.Sort();
        listViewAction.ListViewItemSorter = new ListViewItemComparer2(columnClickEventArgs.Column, listViewAction.Sorting, SpreadActions.None.ToString(), SortOrder.None);
    }
    /// <summary>
    /// Same toggle logic as the action list, tracked in its own field so the two lists keep
    /// separate sort states.
    /// </summary>
    private void ListViewCurrent_ColumnClick(Object sender, ColumnClickEventArgs columnClickEventArgs)
    {
        // If user clicks on a different column, set column to Ascending, else toggle sort order
        if (columnClickEventArgs.Column != this._columnIndexCurrent)
        {
            this._columnIndexCurrent = columnClickEventArgs.Column;
            ListViewCurrent.Sorting = SortOrder.Ascending;
        }
        else
        {
            if (ListViewCurrent.Sorting == SortOrder.Ascending)
            {
                ListViewCurrent.Sorting = SortOrder.Descending;
            }
            else
            {
                ListViewCurrent.Sorting = SortOrder.Ascending;
            }
        }

        ListViewCurrent.Sort();
        ListViewCurrent.ListViewItemSorter = new ListViewItemComparer2(columnClickEventArgs.Column, ListViewCurrent.Sorting);
    }

    /// <summary>
    /// Delete is usable only while at least one row is selected.
    /// </summary>
    private void ListViewCurrent_SelectedIndexChanged(object sender, EventArgs e)
    {
        this.buttonDelete.Enabled = ListViewCurrent.SelectedIndices.Count > 0;
    }

    /// <summary>
    /// Copies the clicked row into the editing controls. The key text is parsed back into modifiers
    /// and a key code, and the row's action is selected and scrolled into view in the action list.
    /// On deselection the last still-selected row is used instead.
    /// </summary>
    private void ListViewCurrent_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
    {
        if (this.ListViewCurrent.SelectedIndices.Count > 0)
        {
            int count = this.ListViewCurrent.SelectedIndices.Count;
            int num2 = e.IsSelected ? e.ItemIndex : this.ListViewCurrent.SelectedIndices[count - 1];
            ListViewItem item = this.ListViewCurrent.Items[num2];
            string text = item.SubItems[0].Text;
            Keystroke keys = this.GetKeystrokes(text);

            bool isCtrl = (keys.Modifiers & Keys.Control) == Keys.Control;
            bool isShift = (keys.Modifiers & Keys.Shift) == Keys.Shift;
            bool isAlt = (keys.Modifiers & Keys.Alt) == Keys.Alt;
            // Each checkbox change fires checkBoxCtrl_CheckedChanged, which checks
            // radioButtonSelectByList, so loading a row switches to list mode.
            this.checkBoxCtrl.Checked = isCtrl;
            this.checkBoxShift.Checked = isShift;
            this.checkBoxAlt.Checked = isAlt;
            this.comboBoxKeyList.SelectedItem = keys.KeyCode;
            var actionName = item.SubItems[1].Text;
            for (int i = 0; i < this.listViewAction.Items.Count; i++)
            {
                if (this.listViewAction.Items[i].SubItems[0].Text == actionName)
                {
                    this.listViewAction.SelectedItems.Clear();
                    this.listViewAction.EnsureVisible(i);
                    this.listViewAction.Items[i].Selected = true;
                    this.listViewAction.Items[i].Focused = true;
                }
            }
            return;
        }
        // When nothing is selected, the editors go back to a neutral state: first action selected,
        // no modifiers, Keys.None, Delete disabled.
        this.listViewAction.Items[0].Selected = true;
        this.checkBoxCtrl.Checked = false;
        this.checkBoxShift.Checked = false;
        this.checkBoxAlt.Checked = false;
        this.comboBoxKeyList.SelectedItem = Keys.None;
        this.buttonDelete.Enabled = false;
    }

    private void ListViewAction_ValidityChecking(object sender, EventArgs e)
    {
        // In keyboard mode, Add also needs a captured key. In list mode, only a selected action is
        // needed.
        bool canAdd = !this.radioButtonSelectByKeyboard.Checked || this.textBoxKeyboard.CurrentKeystroke.KeyCode != Keys.None;

        this.buttonAdd.Enabled = canAdd && listViewAction.SelectedIndices.Count > 0;
    }

    /// <summary>
    /// Lists the map's own keys first, then walks the Parent chain and adds each ancestor key not
    /// defined by the map or a nearer ancestor. A child Ctrl+C overriding a parent Ctrl+C shows
    /// once, with a parent-only Ctrl+V added below it. A null map leaves the rows as they were.
    /// </summary>
    void RefreshInputMap(InputMap inputMap)
    {
        if (inputMap != null)
        {
            // ListView.Clear removes the columns as well as the items, which is why both columns
            // are added again.
            ListViewCurrent.Clear();
            int col1Width = (int)(this.ListViewCurrent.Width * 0.4);
            this.ListViewCurrent.Columns.Add(this._localizer.GetString("listViewCurrentSetting.Columns.Key"), col1Width);
            this.ListViewCurrent.Columns.Add(this._localizer.GetString("listViewCurrentSetting.Columns.Action"), this.ListViewCurrent.Width - col1Width);
            this.ListViewCurrent.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.None);
            this.ListViewCurrent.Columns[1].AutoResize(ColumnHeaderAutoResizeStyle.None);
            Keystroke[] keystrokeArray = inputMap.Keys();
            if ((keystrokeArray != null) && (keystrokeArray.Length != 0))
            {
                foreach (Keystroke stroke in keystrokeArray)
                {
                    AddListViewItem(inputMap, stroke);
                }
            }

            InputMap parent = inputMap.Parent;
            List<InputMap> existInputMapList = new List<InputMap>();
            existInputMapList.Add(inputMap);

            while (parent != null)
            {
                keystrokeArray = parent.Keys();
                if ((keystrokeArray != null) && (keystrokeArray.Length != 0))
                {
                    foreach (Keystroke stroke in keystrokeArray)
                    {
                        bool bExist = false;
                        // existInputMapList holds the map and every ancestor already walked, so a
                        // key counts as shadowed when any nearer map defines it.
                        for (int i = 0; i < existInputMapList.Count; i++)
                        {
                            Keystroke[] keys = existInputMapList[i].Keys();
                            if (this.CheckExistKeystroke(stroke, keys))
                            {
                                bExist = true;
                                break;
                            }
                        }

                        if (!bExist)
                        {
                            // Action text for inherited rows is still looked up through the edited
                            // map, not through the ancestor that defines the key.
                            AddListViewItem(inputMap, stroke);
                        }
                     
                    }
                }
                existInputMapList.Add(parent);
                parent = parent.Parent;
            }
        }
        this.buttonDelete.Enabled = false;
    }

    /// <summary>
    /// Returns false for a null or empty array. Otherwise it returns true on the first entry equal
    /// to keystroke by Keystroke.AreEqual.
    /// </summary>
    bool CheckExistKeystroke(Keystroke keystroke, Keystroke[] existParentKeystroke)
    {
        if ((existParentKeystroke == null) || (existParentKeystroke.Length == 0))
        {
            return false;
        }
        for (int len = existParentKeystroke.Length, i = 0; i < len; i++)
        {
            if (Keystroke.AreEqual(existParentKeystroke[i], keystroke))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Builds the row text that GetKeystrokes parses back. A character keystroke (KeyCode None) is
    /// turned into a Keys value through CharToKey first. "+" is padded to " + ", so Control|C shows
    /// as "Ctrl + C" and GetKeystrokes can find the separator.
    /// </summary>
    private void AddListViewItem(InputMap inputMap, Keystroke key)
    {
        string keyStr = string.Empty;
        KeysConverter kc = new System.Windows.Forms.KeysConverter();
        if (key.KeyCode == Keys.None)
        {
            Keys charKeys = InputMapXml.CharToKey(key.KeyChar);
            keyStr = kc.ConvertToString(charKeys).Replace("+", " + ");
        }
        else
        {
            keyStr = kc.ConvertToString(key.KeyCode | key.Modifiers).Replace("+", " + ");
        }
        ListViewCurrent.Items.Add(new ListViewItem(new string[]{ keyStr, inputMap.FindMatchingAction(key).ToString() })); 
    }

    /// <summary>
    /// Expects a name of exactly two '_' parts, such as "WhenFocused_Normal", which selects
    /// WhenFocused and Normal. Any other part count is ignored.
    /// </summary>
    void SetInputMap(string filePath, InputMap inputMap)
    {
        string[] keyArray = filePath.Split(new char[] { '_' });
        if (keyArray.Length == 2)
        {
            InputMapMode inputMapMode = GetInputMapModeType(keyArray[0]);
            OperationMode operationMode = GetOperationModeType(keyArray[1]);
            SetInputMap(inputMapMode, operationMode, inputMap);
        }
    }

    /// <summary>
    /// Unknown text falls back to WhenAncestorOfFocused.
    /// </summary>
    InputMapMode GetInputMapModeType(string str)
    {
        switch (str)
        {
            case ("WhenAncestorOfFocused"):
                return InputMapMode.WhenAncestorOfFocused;
            case ("WhenFocused"):
                return InputMapMode.WhenFocused;
        }
        return InputMapMode.WhenAncestorOfFocused;
    }

    /// <summary>
    /// Unknown text falls back to Normal.
    /// </summary>
    OperationMode GetOperationModeType(string str)
    {
        switch (str)
        {
            case ("ExtendedSelect"):
                return OperationMode.ExtendedSelect;
            case ("MultiSelect"):
                return OperationMode.MultiSelect;
            case ("Normal"):
                return OperationMode.Normal;
            case ("ReadOnly"):
                return OperationMode.ReadOnly;
            case ("RowMode"):
                return OperationMode.RowMode;
            case "SingleSelect":
                return OperationMode.SingleSelect;
        }
        return OperationMode.Normal;
    }

    void SetInputMap(InputMapMode inputMapMode, OperationMode operationMode, InputMap inputMap)
    {
        ralraNo2.SetInputMap(inputMapMode, operationMode, inputMap);
    }

    /// <summary>
    /// The radio buttons choose the target: the current mode pair's map or the shape-focus map,
    /// both taken from ralraNo2.
    /// </summary>
    private InputMap GetInputMap()
    {
        if (radioUseMode.Checked)
        {
            return GetInputMap(inputMapMode, operationMode);
        }
        return ralraNo2.GetInputMapWhenShapeHasFocus();
    }

    private InputMap GetInputMap(InputMapMode inputMapMode, OperationMode operationMode)
    {
        return ralraNo2.GetInputMap(inputMapMode, operationMode);
    }

    /// <summary>
    /// Names are trimmed because splitting "Ctrl + A" on '+' leaves surrounding spaces.
    /// Unrecognised names add no modifier.
    /// </summary>
    private Keys CheckKeyStatus(string status)
    {
        switch (status.Trim())
        {
            case ("Ctrl"):
                return Keys.Control;
            case ("Shift"):
                return Keys.Shift;
            case ("Alt"):
                return Keys.Alt;
        }
        return Keys.None;
    }

    /// <summary>
    /// Rebuilds an InputMap from the displayed rows by parsing each key text. Returns null unless
    /// the list has its two columns and at least one row.
    /// </summary>
    InputMap ParseListViewToInputMap()
    {
        if (ListViewCurrent.Columns.Count == 2 && ListViewCurrent.Items.Count > 0)
        {
            InputMap list = new InputMap();
            Keystroke inputKey;
            foreach (ListViewItem item in ListViewCurrent.Items)
            {
                string keyStr = item.SubItems[0].Text;
                string action = item.SubItems[1].Text;
                inputKey = GetKeystrokes(keyStr);
                list.PutMatching(inputKey, action);
            }
            return list;
        }
        return null;
    }

    /// <summary>
    /// Reverses AddListViewItem. Text containing " + " is split on '+': the last part is converted
    /// to the key and the earlier parts to modifiers, so "Ctrl + Shift + A" gives A with Control
    /// and Shift. Other text goes to KeysConverter whole. If that throws and the text is one
    /// character, it becomes a character keystroke. Empty text gives a default Keystroke.
    /// </summary>
    Keystroke GetKeystrokes(string keys)
    {
        if (string.IsNullOrEmpty(keys))
        {
            return new Keystroke();
        }
        KeysConverter kc = new KeysConverter();
        Keystroke inputKey;
        Keys key = Keys.None;
        Keys modKeys = Keys.None;
        char c = '\0';
        if (keys.Contains(" + "))
        {
            string[] keysArray = keys.Split(new char[] { '+' });
            key = (Keys)kc.ConvertFromString(keysArray[keysArray.Length - 1]);
            for (int i = 0; i < keysArray.Length - 1; i++)
            {
                modKeys = modKeys | CheckKeyStatus(keysArray[i]);
            }
        }
        else
        {
            try
            {
                key = (Keys)kc.ConvertFromString(keys);
            }
            catch
            {
                if (keys.Length == 1)
                {
                    c = keys[0];
                }
            }
            modKeys = Keys.None;
        }
        if (c == '\0')
        {
            inputKey = new Keystroke(key, modKeys);
        }
        else
        {
            inputKey = new Keystroke(c);
        }
        return inputKey;
    }

    /// <summary>
    /// Replaces the maps of ralraNo2's active view from the file and shows the currently selected
    /// map. Any exception shows the localized load-error message instead.
    /// </summary>
    void LoadInputMap(string loadFilePath)
    {
        try
        {
            InputMapXml.LoadAllInputMapsFromFile(loadFilePath, ralraNo2.ActiveView);
            this.RefreshInputMap(this.GetInputMap());
        }
        catch
        {
            this.LoadFileErrorMessage(loadFilePath);
        }
    }

    void LoadFileErrorMessage(string loadFilePath)
    {
        MessageBox.Show(this._localizer.GetString("message.NotifyLoadFileError"), this.Text);
    }

    /// <summary>
    /// The dialog always opens in edit layout, with the preview hidden.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);

        this.CallPreview(false);   
    }

    private void buttonPreview_Click(object sender, EventArgs e)
    {
        // The flag must be set before the button's DialogResult triggers OnClosing.
        _requestReturnFocus = true;
        CallPreview(true);
    }

    /// <summary>
    /// Switches between the editor and preview layouts. Each side's controls are shown or hidden,
    /// and the 100% width moves to outerPanel column 0 (editor) or column 3 (preview) while the
    /// other becomes auto-sized.
    /// </summary>
    private void CallPreview(bool isPreview)
    {
        this.tableRedCol4.Visible = this.buttonEdit.Visible = isPreview;
        this.mainPanel.Visible = this.ButtonSave.Visible = !isPreview;
        this.tableLayoutPanel7.Visible = !isPreview;
        this.buttonPreview.Visible = !isPreview;
        this.buttonLoadInputMap.Visible = this.ButtonReset.Visible = !isPreview;
        if (isPreview)
        {
            this.outerPanel.ColumnStyles[0] = new ColumnStyle();
            this.outerPanel.ColumnStyles[3] = new ColumnStyle(SizeType.Percent, 100F);
            this.ActiveControl = this.ListViewCurrent;
        }
        else
        {
            this.ActiveControl = this.buttonCancel;
            this.outerPanel.ColumnStyles[3] = new ColumnStyle();
            this.outerPanel.ColumnStyles[0] = new ColumnStyle(SizeType.Percent, 100F);
        }
        // Resetting the panel size makes the table lay out again with the swapped column styles.
        this.outerPanel.Size = this.ClientSize;
    }

    /// <summary>
    /// Writes every map of ralraNo2's active view. The library's success flag is returned
    /// unchanged.
    /// </summary>
    bool SaveInputMap(string filePath)
    {
        return InputMapXml.SaveAllInputMapsToFile(filePath, ralraNo2.ActiveView);
    }

    private void buttonEdit_Click(object sender, EventArgs e)
    {
        _requestCancelFocus = true;
        CallPreview(false);
    }

    /// <summary>
    /// Reacts only when the radio becomes checked. It shows the shape-focus map and updates the
    /// action list. Each preview sheet gets two rectangle shapes and loses controls named
    /// TextBox{2i} and TextBox{2i+1}, so on sheet 1 those are TextBox2 and TextBox3.
    /// UpdatePreviewSheets clears the shapes again.
    /// </summary>
    private void radioButtonWhenShapeHasFocus_CheckedChanged(object sender, EventArgs e)
    {
        if (this.radioButtonWhenShapeHasFocus.Checked)
        {
            RefreshInputMap(ralraNo2.GetInputMapWhenShapeHasFocus());
            RichTextBoxPreview(true);
            for (int count = ralraNo2.Sheets.Count, i = 0; i < count; i++)
            {
                SheetView sheet = ralraNo2.Sheets[i];
                sheet.AddShape(new FarPoint.Win.Spread.DrawingSpace.RectangleShape(), 5, 1);
                sheet.AddShape(new FarPoint.Win.Spread.DrawingSpace.RectangleShape(), 5, 3);
                sheet.RemoveControl("TextBox" + (2 * i).ToString());
                sheet.RemoveControl("TextBox" + (2 * i + 1).ToString());
            }
        }
    }

    /// <summary>
    /// Closing goes through OnClosing, which asks about unapplied changes.
    /// </summary>
    private void buttonCancel_Click(object sender, EventArgs e)
    {
        _cancelClicked = true;
        Close();
    }

    private void buttonHelp_Click(object sender, EventArgs e)
    {
        RalraNo.DisplayHelp(this, SpreadResources.HelpStrings.GetString("Help_Url_Suffix.SDimeditor"), null, null);
    }

    /// <summary>
    /// The flag is set before OriginalInputMap and Close, so OnClosing skips the confirmation.
    /// </summary>
    private void buttonOK_Click(object sender, EventArgs e)
    {
        _applyChangesOnClick = true;
        OriginalInputMap();
        Close();
    }

    /// <summary>
    /// Flattens a map and all its ancestors into one new map without a parent. The maps are visited
    /// from the root ancestor down to the map itself, so entries from nearer maps are put last. A
    /// null map gives null.
    /// </summary>
    private InputMap CopyInputMap(InputMap inputMap)
    {
        if (inputMap == null)
        {
            return null;
        }
        var globialMap = new InputMap();
        var parentMap = inputMap.Parent;
        var mapList = new List<InputMap>();
        mapList.Add(inputMap);
        while (parentMap != null)
        {
            mapList.Add(parentMap);
            parentMap = parentMap.Parent;
        }
        int count = mapList.Count;
        for(int i = count - 1; i >=0 ; i--)
        {
            var map = mapList[i];
            var keys = map.Keys();
            for (int j = 0, len = keys.Length; j < len; j++)
            {
                var key = keys[j];
                globialMap.PutMatching(key, map.FindMatchingAction(key));
            }
        }
        return globialMap;
    }

    /// <summary>
    /// Applies every mode/operation map, then the child-focus map, then the shape-focus map. For
    /// the last two calls the mode arguments are not read by the bool branches.
    /// </summary>
    void OriginalInputMap()
    {
        foreach (OperationMode om in Enum.GetValues(typeof(OperationMode)))
        {
            foreach (InputMapMode imm in Enum.GetValues(typeof(InputMapMode)))
            {
                OriginalInputMap(false, false, imm, om);
            }
        }

        OriginalInputMap(true, false, InputMapMode.WhenFocused, OperationMode.Normal);
        OriginalInputMap(false, true, InputMapMode.WhenFocused, OperationMode.Normal);
    }

    /// <summary>
    /// Pairs the preview map with the host map of the same kind and hands both to ApplyInputMap.
    /// </summary>
    void OriginalInputMap(bool bChildFocus, bool bShapeFocus, InputMapMode inputMapMode, OperationMode operationMode)
    {
        InputMap inputMap = null;
        InputMap originInputMap = null;
        if (bChildFocus)
        {
            inputMap = ralraNo2.GetInputMapWhenChildHasFocus();
            originInputMap = spread.GetInputMapWhenChildHasFocus();
        }
        else if (bShapeFocus)
        {
            inputMap = ralraNo2.GetInputMapWhenShapeHasFocus();
            originInputMap = spread.GetInputMapWhenShapeHasFocus();
        }
        else
        {
            inputMap = GetInputMap(inputMapMode, operationMode);
            originInputMap = spread.GetInputMap(inputMapMode, operationMode);
        }

        ApplyInputMap(inputMap, originInputMap, bChildFocus, bShapeFocus, inputMapMode, operationMode);
    }

    /// <summary>
    /// Three cases. If the host map is missing or has no parent, the preview map itself is
    /// assigned, or null when it and its parents hold no keys. If both maps have equal parents, the
    /// host map is emptied and refilled with the preview map's own entries, keeping the host's
    /// parent chain. Otherwise a flattened copy of the preview chain is assigned.
    /// </summary>
    void ApplyInputMap(InputMap inputMap, InputMap originInputMap, bool bChildFocus, bool bShapeFocus, InputMapMode inputMapMode, OperationMode operationMode)
    {
        if (inputMap == null && originInputMap == null)
        {
            return;
        }

        if (originInputMap == null || originInputMap.Parent == null)
        {
            Keystroke[] keystrokeArray = inputMap.AllKeys();
            // AllKeys includes inherited keys, so a map counts as empty only when its whole chain
            // has none.
            bool bNull = keystrokeArray == null || keystrokeArray.Length == 0;
            if (bChildFocus)
            {
                spread.SetInputMapWhenChildHasFocus(bNull ? null : inputMap);
            }
            else if (bShapeFocus)
            {
                spread.SetInputMapWhenShapeHasFocus(bNull ? null : inputMap);
            }
            else
            {
                spread.SetInputMap(inputMapMode, operationMode, bNull ? null : inputMap);
            }
        }
        else if (InputMapXml.InputMapsEqual(inputMap.Parent, originInputMap.Parent))
        {
            originInputMap.Clear();
            Keystroke[] keystrokeArray = inputMap.Keys();
            if ((keystrokeArray != null) && (keystrokeArray.Length != 0))
            {
                for (int len = keystrokeArray.Length, i = 0; i < len; i++)
                {
                    Keystroke stroke = keystrokeArray[i];
                    originInputMap.PutMatching(stroke, inputMap.FindMatchingAction(stroke));
                }
            }
        }
        else
        {
            var globleInputMap = CopyInputMap(inputMap);
            if (bChildFocus)
            {
                spread.SetInputMapWhenChildHasFocus(globleInputMap);
            }
            else if (bShapeFocus)
            {
                spread.SetInputMapWhenShapeHasFocus(globleInputMap);
            }
            else
            {
                spread.SetInputMap(inputMapMode, operationMode, globleInputMap);
            }
        }
    }

    /// <summary>
    /// Returns the smallest positive N with no "inputmapN.imp" in the folder, or -1 without a
    /// folder. Files 1, 2 and 4 give 3. Files 2 and 3 give 1. Files 1, 2 and 3 give 4. No files
    /// give 1. Names that do not parse to a positive number are skipped.
    /// </summary>
    private int SaveFileNumber()
    {
        if(string.IsNullOrEmpty(_imapDir))
        {
            return -1;
        }
        int result = 0;
        string[] files = System.IO.Directory.GetFiles(_imapDir, "*.imp");

        List<int> numberList = new List<int>();
        for(int i=0;i<files.Length;i++)
        {
            string file = files[i];
            // A three-letter extension pattern also matches longer extensions on Windows, so names
            // are checked again for the exact ".imp" ending.
            if(file.EndsWith(InputMapExtension))
            {
                file = files[i].Replace(_imapDir + _imap, "");
                file = file.Replace(InputMapExtension, "");
                int number = 0;
                if(int.TryParse(file, out number) && number > 0)
                {
                    numberList.Add(number);
                }
            }
        }
        if (numberList.Count > 0)
        {
            // Sorts the numbers ascending in place, so the gap search below can walk them in
            // order.
            for (int i = 0; i < numberList.Count - 1; i++)
            {
                for (int j = i + 1; j < numberList.Count; j++)
                {
                    if (numberList[i] > numberList[j])
                    {
                        int temp = numberList[i];
                        numberList[i] = numberList[j];
                        numberList[j] = temp;
                    }
                }
            }
            int oldFile = numberList[0];
            // If the lowest number is above 1, then 1 is free.
            if (oldFile > 1)
            {
                result = 1;
            }
            else 
            {
                // Walks the sorted numbers and stops at the first gap. With 1, 2 and 4: 2 follows
                // 1, 4 does not follow 2, so the result is 3.
                for (int i = 1; i < numberList.Count; i++)
                {
                    if (oldFile != numberList[i] - 1)
                    {
                        result = oldFile + 1;
                        break;
                    }
                    oldFile = numberList[i];
                }

            }
        }
        // No gap was found, so the result is one past the largest number, or 1 when the list is
        // empty.
        if(result==0)
        {
            result = numberList.Count > 0 ? numberList[numberList.Count-1]+1 : 1;
        }
        return result;
    }

    private void ButtonSave_Click(object sender, EventArgs e)
    {
        ButtonSave_Click();
    }

    private void ButtonSave_Click()
    {
        try
        {
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.RestoreDirectory = true;
            saveDialog.Filter = _localizer.GetString("DialogueInputMapFileFilter.Text");
            saveDialog.Title = _localizer.GetString("saveDialog.Title");
            saveDialog.DefaultExt = InputMapExtension;
            // With nothing loaded and a folder available, a new numbered name in that folder is
            // proposed. Otherwise the last loaded path is offered.
            if (string.IsNullOrEmpty(_createdFile) && !string.IsNullOrEmpty(_imapDir))
            {
                saveDialog.FileName = _imap + SaveFileNumber().ToString() + InputMapExtension;
                saveDialog.InitialDirectory = _imapDir;
            }
            else
            {
                saveDialog.FileName = _createdFile;
            }
            if (saveDialog.ShowDialog() == DialogResult.OK && saveDialog.FileName != "")
            {
                string saveFile = saveDialog.FileName;
                // The extension is appended when the user typed a name without it, so the file
                // always ends in ".imp".
                if (!saveFile.EndsWith(InputMapExtension))
                {
                    saveFile = saveFile + InputMapExtension;
                }
                if (!SaveInputMap(saveFile))
                {
                    MessageBox.Show(_localizer.GetString("message.SaveError"), _localizer.GetString("message.SaveErrorTitle"));
                }
            }
        }
        catch(Exception ex)
        {
            // Any exception from the dialog or the save is shown as its message.
            MessageBox.Show(ex.Message);
        }
    }

    private void ButtonReset_Click(object sender, EventArgs e)
    {
        ResetInputMap();
    }

    /// <summary>
    /// Replaces all preview maps with the Default-option defaults. The host is not touched until
    /// OK.
    /// </summary>
    private void ResetInputMap()
    {
        UpdateInputMap(true, DragMode.Move, null);
    }

    /// <summary>
    /// With isInitial, the source is chosen: host copy, Default or Excel-compatible defaults, and
    /// the loaded-file path is cleared. Otherwise a non-empty filePath is loaded and remembered.
    /// Both paths redraw the list and set Reset enabled only when ralraNo2 now differs from the
    /// Default-option defaults.
    /// </summary>
    void UpdateInputMap(bool isInitial, DragMode path, string filePath)
    {
        if (isInitial)
        {
            switch (path)
            {
                case DragMode.Move:
                    ralraNo2.ActiveView.ResetInputMapsWithDefaults(SpreadView.SetInputMapOption.Default);
                    break;
                case DragMode.Resize:
                    ralraNo2.ActiveView.ResetInputMapsWithDefaults(SpreadView.SetInputMapOption.ExcelCompatibility);
                    break;
                case DragMode.None:
                    SetSpreadInputMapOriginal();
                    break;
            }
            _inputMapSource = path;
            _createdFile = null;
        }
        else if (!string.IsNullOrEmpty(filePath))
        {
            LoadInputMap(filePath);
            _createdFile = filePath;
        }
        RefreshInputMap(GetInputMap());
        this.ButtonReset.Enabled = !checkInputMaps(ralraNo2);
    }

    private void buttonAdd_Click(object sender, EventArgs e)
    {
        // Add is enabled only with a selected action, so SelectedItems[0] is present when this
        // runs from the button.
        string action = listViewAction.SelectedItems[0].SubItems[0].Text;
        int count = ListViewCurrent.Items.Count;

        string keys = string.Empty;
        Keystroke inputKey;
        inputKey = new Keystroke();
        Keys modKeys = Keys.None;
        Keys key = Keys.None;
        // Keyboard mode takes the captured keystroke. List mode builds it from the checkboxes and
        // the key combo.
        if (this.radioButtonSelectByKeyboard.Checked)
        {
            inputKey = textBoxKeyboard.CurrentKeystroke;
            keys = textBoxKeyboard.Text;
        }
        else
        {
            keys = (this.checkBoxCtrl.Checked ? "Ctrl + " : string.Empty) +
                (this.checkBoxShift.Checked ? "Shift + " : string.Empty) +
                (this.checkBoxAlt.Checked ? "Alt + " : string.Empty) +
                comboBoxKeyList.SelectedItem.ToString();

            modKeys = modKeys | (checkBoxCtrl.Checked ? Keys.Control : Keys.None);
            modKeys = modKeys | (checkBoxAlt.Checked ? Keys.Alt : Keys.None);
            modKeys = modKeys | (checkBoxShift.Checked ? Keys.Shift : Keys.None);
            object f_0 = comboBoxKeyList.SelectedItem;
            key = f_0 == null ? Keys.None : (Keys)f_0;
            inputKey = new Keystroke(key, modKeys);
        }

        // A keystroke with no key code, such as None picked in the list or a character-only
        // capture, is refused with a message.
        if (inputKey.KeyCode != Keys.None)
        {
            InputMap inputMap = GetInputMap();
            // The binding goes into ralraNo2's selected map. The host changes only on commit.
            inputMap.PutMatching(inputKey, action);
            RefreshInputMap(inputMap);
            this.ButtonReset.Enabled = !checkInputMaps(ralraNo2);
            return;
        }
        MessageBox.Show(_localizer.GetString("message.AddKeyError"), this.Text);
    }

    /// <summary>
    /// Parses each selected row back to a keystroke and removes it from the selected map under its
    /// current action. Indices are visited from last to first, so RemoveAt does not shift rows not
    /// yet visited.
    /// </summary>
    private void DeleteSelectedKeys()
    {
        if (this.ListViewCurrent.SelectedIndices.Count > 0)
        {
            int deleteCount = 0;
            InputMap inputMap = GetInputMap();
            for (int i = this.ListViewCurrent.SelectedIndices.Count - 1; i >= 0; i--)
            {
                int index = this.ListViewCurrent.SelectedIndices[i];
                ListViewItem item = this.ListViewCurrent.Items[index];
                string keyStr = item.SubItems[0].Text;
                Keystroke inputKey = GetKeystrokes(keyStr);
                bool isMatchLine = false;
                if (inputMap.RemoveMatching(inputKey, inputMap.FindMatchingAction(inputKey), true, ref isMatchLine))
                {
                    this.ListViewCurrent.Items.RemoveAt(index);
                    deleteCount++;
                }
                // Delete InputMap with character information.
                else if (keyStr.Length == 1)
                {
                    inputKey = new Keystroke(keyStr[0]);

                    if (inputMap.RemoveMatching(inputKey, inputMap.FindMatchingAction(inputKey), true, ref isMatchLine))
                    {
                        deleteCount++;
                    }
                    else
                    {
                        MessageBox.Show(_localizer.GetString("message.DeleteError"), this.Text);
                    }
                }
                else
                {
                    MessageBox.Show(_localizer.GetString("message.DeleteError"), this.Text);
                }
            }
            // Reset state and the list are updated only when at least one removal succeeded.
            if (deleteCount > 0)
            {
                this.ButtonReset.Enabled = !checkInputMaps(ralraNo2);
                RefreshInputMap(inputMap);
            }
        }
    }

    private void buttonDelete_Click(object sender, EventArgs e)
    {
        DeleteSelectedKeys();
    }

    private void comboBoxOperationMode_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            // Choosing a mode switches the target back to the mode pair. If that changes the
            // radio, its own handler refreshes the list as well.
            this.radioUseMode.Checked = true;
            operationMode = (OperationMode)comboBoxOperationMode.SelectedItem;
            RefreshInputMap(GetInputMap());
            // Preview sheets take the new operation mode, and shapes added for shape-focus editing
            // are removed.
            UpdatePreviewSheets();
            RichTextBoxPreview(true);
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, this.Text);
        }
    }

    private void comboBoxInputMapMode_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            // Unlike the operation-mode handler, this one leaves the preview sheets alone.
            this.radioUseMode.Checked = true;
            inputMapMode = (InputMapMode)comboBoxInputMapMode.SelectedItem;
            RefreshInputMap(GetInputMap());
            RichTextBoxPreview(true);
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, this.Text);
        }
    }

    /// <summary>
    /// Picking a key in the list switches Add to list mode.
    /// </summary>
    private void comboBoxKeyList_SelectedIndexChanged(object sender, EventArgs e)
    {
        this.radioButtonSelectByList.Checked = true;
    }

    /// <summary>
    /// Sets every preview sheet to operationMode and clears the shapes and the two indexed TextBox
    /// controls per sheet that the shape-focus handler works with.
    /// </summary>
    void UpdatePreviewSheets()
    {
        for (int count = ralraNo2.Sheets.Count, i = 0; i < count; i++)
        {
            SheetView sheet = ralraNo2.Sheets[i];
            sheet.OperationMode = operationMode;
            sheet.DrawingContainer.ClearShapes();
            sheet.RemoveControl("TextBox" + (2 * i).ToString());
            sheet.RemoveControl("TextBox" + (2 * i + 1).ToString());
        }
    }

    /// <summary>
    /// Reacts only when the radio becomes checked.
    /// </summary>
    private void radioUseMode_CheckedChanged(object sender, EventArgs e)
    {
        if (this.radioUseMode.Checked)
        {
            RefreshInputMap(GetInputMap());
            UpdatePreviewSheets();
        }
    }

    private void radioButtonSelectByKeyboard_CheckedChanged(object sender, EventArgs e)
    {
        if (this.radioButtonSelectByKeyboard.Checked)
        {
            // In keyboard mode, Add needs a selected action and a captured key code.
            this.buttonAdd.Enabled = this.listViewAction.SelectedIndices.Count > 0 && this.textBoxKeyboard.CurrentKeystroke.KeyCode != Keys.None;
        }
    }

    private void radioButtonSelectBylist_CheckedChanged(object sender, EventArgs e)
    {
        if (this.radioButtonSelectByList.Checked)
        {
            // In list mode, Add needs only a selected action.
            this.buttonAdd.Enabled = this.listViewAction.SelectedIndices.Count > 0;
        }
    }

    /// <summary>
    /// Shared by the Ctrl, Shift and Alt checkboxes: changing any modifier switches Add to list
    /// mode.
    /// </summary>
    private void checkBoxCtrl_CheckedChanged(object sender, EventArgs e)
    {
        this.radioButtonSelectByList.Checked = true;
    }

    /// <summary>
    /// Gives ralraNo2 deep copies of the host maps, so edits stay off the host until commit. A
    /// missing mode/operation map becomes an empty InputMap. Missing child-focus and shape-focus
    /// maps stay null.
    /// </summary>
    void SetSpreadInputMapOriginal()
    {
        InputMap inputMap;
        foreach (InputMapMode imm in Enum.GetValues(typeof(InputMapMode)))
        {
            foreach (OperationMode om in Enum.GetValues(typeof(OperationMode)))
            {
                inputMap = spread.GetInputMap(imm, om);
                ralraNo2.SetInputMap(imm, om, inputMap == null ? new InputMap() : inputMap.DeepCopy());
            }
        }
        inputMap = spread.GetInputMapWhenChildHasFocus();
        ralraNo2.SetInputMapWhenChildHasFocus(inputMap == null ? null : inputMap.DeepCopy());
        inputMap = spread.GetInputMapWhenShapeHasFocus();
        ralraNo2.SetInputMapWhenShapeHasFocus(inputMap == null ? null : inputMap.DeepCopy());
    }

    /// <summary>
    /// Typing a keystroke selects keyboard mode and re-evaluates Add.
    /// </summary>
    private void textBoxKeyboard_TextChanged(object sender, EventArgs e)
    {
        this.radioButtonSelectByKeyboard.Checked = true;
        this.buttonAdd.Enabled = this.listViewAction.SelectedIndices.Count > 0 && this.textBoxKeyboard.CurrentKeystroke.KeyCode != Keys.None;
    }

    /// <summary>
    /// false forces a full rebuild whether "show all" was just checked or unchecked.
    /// </summary>
    private void checkBoxShowAllAction_CheckedChanged(object sender, EventArgs e)
    {
        RichTextBoxPreview(false);
    }

    private void buttonLoadInputMap_Click(object sender, EventArgs e)
    {
        OpenFileDialog openDialog = new OpenFileDialog();
        openDialog.Filter = _localizer.GetString("DialogueInputMapFileFilter.Text");
        openDialog.Title = _localizer.GetString("loadInputMapForm.Title");
        openDialog.DefaultExt = InputMapExtension;
        // The maps folder is the starting folder only before any file has been loaded.
        if (string.IsNullOrEmpty(_createdFile) && !string.IsNullOrEmpty(_imapDir))
        {
            openDialog.InitialDirectory = _imapDir;
        }
        DialogResult result = openDialog.ShowDialog();

        if (result == DialogResult.OK)
        {
            // isInitial is false, so the DragMode argument is not used. The chosen file is loaded
            // and remembered as _createdFile.
            UpdateInputMap(false, DragMode.Move, openDialog.FileName);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            this.Font.Dispose();
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the control tree. outerPanel has four columns (mode, key and action editors; the
    /// Add/Delete column; the current-setting list with Preview; the preview grid) and a bottom
    /// button row spanning all four. Many texts and TabIndex values set here are later replaced by
    /// SetLocaleStrings and InitForLocale. The Preview and Edit buttons get DialogResult.Cancel,
    /// which is why OnClosing checks the focus-request flags.
    /// </summary>
    private void InitializeComponent()
    {
        this.Font = new System.Drawing.Font("Meiryo UI", 9f);

        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputMapEditorForm));
        this.outerPanel = new System.Windows.Forms.TableLayoutPanel();
        this.mainPanel = new System.Windows.Forms.TableLayoutPanel();
        this.groupBoxInputMap = new System.Windows.Forms.GroupBox();
        this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
        this.radioUseMode = new System.Windows.Forms.RadioButton();
        this.labelInputMapMode = new System.Windows.Forms.Label();
        this.comboBoxInputMapMode = new System.Windows.Forms.ComboBox();
        this.labelOperationMode = new System.Windows.Forms.Label();
        this.comboBoxOperationMode = new System.Windows.Forms.ComboBox();
        this.radioButtonWhenShapeHasFocus = new System.Windows.Forms.RadioButton();
        this.groupBoxKeyCode = new System.Windows.Forms.GroupBox();
        this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
        this.radioButtonSelectByKeyboard = new System.Windows.Forms.RadioButton();
        this.textBoxKeyboard = new KeystrokeTextBox();
        this.radioButtonSelectByList = new System.Windows.Forms.RadioButton();
        this.comboBoxKeyList = new System.Windows.Forms.ComboBox();
        this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
        this.checkBoxShift = new System.Windows.Forms.CheckBox();
        this.checkBoxCtrl = new System.Windows.Forms.CheckBox();
        this.checkBoxAlt = new System.Windows.Forms.CheckBox();
        this.groupBoxAction = new System.Windows.Forms.GroupBox();
        this.TableOrange = new System.Windows.Forms.TableLayoutPanel();
        this.listViewAction = new System.Windows.Forms.ListView();
        this.checkBoxShowAllAction = new System.Windows.Forms.CheckBox();
        this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
        this.buttonAdd = new System.Windows.Forms.Button();
        this.buttonDelete = new System.Windows.Forms.Button();
        this.TableOrangeCol2 = new System.Windows.Forms.TableLayoutPanel();
        this.groupBoxCurrentSetting = new System.Windows.Forms.GroupBox();
        this.ListViewCurrent = new System.Windows.Forms.ListView();
        this.buttonPreview = new System.Windows.Forms.Button();
        this.tableRedCol4 = new System.Windows.Forms.TableLayoutPanel();
        this.labelPreview = new System.Windows.Forms.Label();
        this.ralraNo2 = new FarPoint.Win.Spread.RalraNo();
        this.sheetView1 = new FarPoint.Win.Spread.SheetView();
        this.tableRed = new System.Windows.Forms.TableLayoutPanel();
        this.ButtonReset = new System.Windows.Forms.Button();
        this.buttonEdit = new System.Windows.Forms.Button();
        this.buttonLoadInputMap = new System.Windows.Forms.Button();
        this.ButtonSave = new System.Windows.Forms.Button();
        this.buttonOK = new System.Windows.Forms.Button();
        this.buttonCancel = new System.Windows.Forms.Button();
        this.buttonHelp = new System.Windows.Forms.Button();
        this.outerPanel.SuspendLayout();
        this.mainPanel.SuspendLayout();
        this.groupBoxInputMap.SuspendLayout();
        this.tableLayoutPanel2.SuspendLayout();
        this.groupBoxKeyCode.SuspendLayout();
        this.tableLayoutPanel6.SuspendLayout();
        this.tableLayoutPanel3.SuspendLayout();
        this.groupBoxAction.SuspendLayout();
        this.TableOrange.SuspendLayout();
        this.tableLayoutPanel7.SuspendLayout();
        this.TableOrangeCol2.SuspendLayout();
        this.groupBoxCurrentSetting.SuspendLayout();
        this.tableRedCol4.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.ralraNo2)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.sheetView1)).BeginInit();
        this.tableRed.SuspendLayout();
        this.SuspendLayout();
        // 
        // buttonLoadInputMap
        // 
        this.buttonLoadInputMap.Size = new System.Drawing.Size(130, 23);
        this.buttonLoadInputMap.Name = "buttonLoadInputMap";
        this.buttonLoadInputMap.TabIndex = 51;
        this.buttonLoadInputMap.Text = "Load Input Maps...";
        this.buttonLoadInputMap.AutoSize = true;
        this.buttonLoadInputMap.UseVisualStyleBackColor = true;
        this.buttonLoadInputMap.Click += new System.EventHandler(this.buttonLoadInputMap_Click);
        // 
        // ButtonReset
        // 
        this.ButtonReset.Name = "buttonReset";
        this.ButtonReset.Size = new System.Drawing.Size(80, 24);
        this.ButtonReset.TabIndex = 29;
        this.ButtonReset.Text = "Reset";
        this.ButtonReset.AutoSize = true;
        this.ButtonReset.UseVisualStyleBackColor = true;
        this.ButtonReset.Click += new System.EventHandler(this.ButtonReset_Click);
        // 
        // ButtonSave
        // 
        this.ButtonSave.Size = new System.Drawing.Size(80, 24);
        this.ButtonSave.Name = "buttonSave";
        this.ButtonSave.TabIndex = 28;
        this.ButtonSave.Text = "Save";
        this.ButtonSave.AutoSize = true;
        this.ButtonSave.UseVisualStyleBackColor = true;
        this.ButtonSave.Click += new System.EventHandler(this.ButtonSave_Click);
        // 
        // buttonEdit
        // 
        this.buttonEdit.Size = new System.Drawing.Size(80, 24);
        this.buttonEdit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.buttonEdit.Name = "btnEdit";
        this.buttonEdit.TabIndex = 20;
        this.buttonEdit.Text = "<< Edit";
        this.buttonEdit.AutoSize = true;
        this.buttonEdit.UseVisualStyleBackColor = true;
        // 
        // buttonCancel
        // 
        this.buttonCancel.Size = new System.Drawing.Size(80, 24);
        this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.buttonCancel.Name = "buttonCancel";
        this.buttonCancel.TabIndex = 13;
        this.buttonCancel.Text = "Cancel";
        this.buttonCancel.AutoSize = true;
        this.buttonCancel.UseVisualStyleBackColor = true;
        this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
        // 
        // buttonHelp
        // 
        this.buttonHelp.Size = new System.Drawing.Size(80, 24);
        this.buttonHelp.Name = "buttonHelp";
        this.buttonHelp.TabIndex = 13;
        this.buttonHelp.Text = "Help";
        this.buttonHelp.AutoSize = true;
        this.buttonHelp.UseVisualStyleBackColor = true;
        this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
        // 
        // buttonOK
        // 
        this.buttonOK.Size = new System.Drawing.Size(80, 24);
        this.buttonOK.Name = "buttonOK";
        this.buttonOK.TabIndex = 26;
        this.buttonOK.Text = "OK";
        this.buttonOK.AutoSize = true;
        this.buttonOK.UseVisualStyleBackColor = true;
        this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
        // 
        // ralraNo2
        // 
        this.ralraNo2.AccessibleDescription = "ralraNo1, Sheet1, Row 0, Column 0, ";
        this.ralraNo2.Dock = System.Windows.Forms.DockStyle.Fill;
        this.ralraNo2.Location = new System.Drawing.Point(0, 0);
        this.ralraNo2.Name = "ralraNo1";
        this.ralraNo2.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
        this.sheetView1});
        this.ralraNo2.Size = new System.Drawing.Size(420, 515);
        this.ralraNo2.TabIndex = 2;
        this.ralraNo2.SpreadScaleMode = FarPoint.Win.Spread.ScaleMode.ZoomDpiSupport;
        // 
        // sheetView1
        // 
        this.sheetView1.Reset();
        this.sheetView1.SheetName = "Sheet1";
        // Formulas and custom names must be loaded with R1C1 reference style
        this.sheetView1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
        this.sheetView1.ColumnFooter.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
        this.sheetView1.ColumnFooter.DefaultStyle.Parent = "ColumnFooterEnhanced";
        this.sheetView1.ColumnHeader.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
        this.sheetView1.ColumnHeader.DefaultStyle.Parent = "ColumnHeaderEnhanced";
        this.sheetView1.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
        this.sheetView1.RowHeader.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
        this.sheetView1.RowHeader.DefaultStyle.Parent = "RowHeaderEnhanced";
        this.sheetView1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
        // 
        // labelPreview
        // 
        this.labelPreview.AutoSize = true;
        this.labelPreview.Name = "labelPreview";
        this.labelPreview.TabIndex = 45;
        this.labelPreview.Text = "Preview:";
        // 
        // buttonPreview
        // 
        this.buttonPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.buttonPreview.Size = new System.Drawing.Size(100, 23);
        this.buttonPreview.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.buttonPreview.Name = "buttonPreview";
        this.buttonPreview.TabIndex = 12;
        this.buttonPreview.Text = "Preview >>";
        this.buttonPreview.AutoSize = true;
        this.buttonPreview.UseVisualStyleBackColor = true;
        // 
        // groupBoxCurrentSetting
        // 
        this.groupBoxCurrentSetting.Dock = System.Windows.Forms.DockStyle.Fill;
        this.groupBoxCurrentSetting.Controls.Add(this.ListViewCurrent);
        this.groupBoxCurrentSetting.Name = "grpCurrentSetting";
        this.groupBoxCurrentSetting.Size = new System.Drawing.Size(360, 615);
        this.groupBoxCurrentSetting.TabIndex = 43;
        this.groupBoxCurrentSetting.TabStop = false;
        this.groupBoxCurrentSetting.Text = "Current Setting";
        this.groupBoxCurrentSetting.Dock = System.Windows.Forms.DockStyle.Fill;
        // 
        // ListViewCurrent
        // 
        this.ListViewCurrent.Dock = System.Windows.Forms.DockStyle.Fill;
        this.ListViewCurrent.FullRowSelect = true;
        this.ListViewCurrent.Name = "listViewCurrentSetting";
        this.ListViewCurrent.TabIndex = 7;
        this.ListViewCurrent.UseCompatibleStateImageBehavior = false;
        this.ListViewCurrent.View = System.Windows.Forms.View.Details;
        this.ListViewCurrent.Margin = new System.Windows.Forms.Padding(12);
        // 
        // buttonDelete
        // 
        this.buttonDelete.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
        this.buttonDelete.Name = "buttonDelete";
        this.buttonDelete.Size = new System.Drawing.Size(80, 24);
        this.buttonDelete.TabIndex = 24;
        this.buttonDelete.Text = "Delete";
        this.buttonDelete.UseVisualStyleBackColor = true;
        this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
        // 
        // buttonAdd
        // 
        this.buttonAdd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
        this.buttonAdd.Name = "buttonAdd";
        this.buttonAdd.Size = new System.Drawing.Size(80, 24);
        this.buttonAdd.TabIndex = 23;
        this.buttonAdd.Text = "Add >>";
        this.buttonAdd.UseVisualStyleBackColor = true;
        this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
        // 
        // TableOrange
        // 
        this.TableOrange.AutoSize = true;
        this.TableOrange.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.TableOrange.Dock = System.Windows.Forms.DockStyle.Fill;
        this.TableOrange.ColumnCount = 1;
        this.TableOrange.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.TableOrange.Controls.Add(this.listViewAction, 0, 0);
        this.TableOrange.Controls.Add(this.checkBoxShowAllAction, 0, 1);
        this.TableOrange.RowCount = 2;
        this.TableOrange.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.TableOrange.RowStyles.Add(new System.Windows.Forms.RowStyle());
        // 
        // groupBoxAction
        // 
        this.groupBoxAction.AutoSize = true;
        this.groupBoxAction.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.groupBoxAction.Dock = System.Windows.Forms.DockStyle.Fill;
        this.groupBoxAction.Controls.Add(this.TableOrange);
        this.groupBoxAction.Name = "groupBoxAction";
        this.groupBoxAction.TabIndex = 42;
        this.groupBoxAction.TabStop = false;
        this.groupBoxAction.Text = "Action";
        // 
        // checkBoxShowAllAction
        // 
        this.checkBoxShowAllAction.AutoSize = true;
        this.checkBoxShowAllAction.Name = "checkBoxShowAllAction";
        this.checkBoxShowAllAction.Dock = System.Windows.Forms.DockStyle.Top;
        this.checkBoxShowAllAction.TabIndex = 1;
        this.checkBoxShowAllAction.Text = "Show all actions";
        this.checkBoxShowAllAction.UseVisualStyleBackColor = true;
        this.checkBoxShowAllAction.CheckedChanged += new System.EventHandler(this.checkBoxShowAllAction_CheckedChanged);
        // 
        // listViewAction
        // 
        this.listViewAction.Dock = System.Windows.Forms.DockStyle.Fill;
        this.listViewAction.HideSelection = false;
        this.listViewAction.MultiSelect = false;
        this.listViewAction.Name = "listViewAction";
        this.listViewAction.Size = new System.Drawing.Size(288, 150);
        this.listViewAction.TabIndex = 0;
        this.listViewAction.UseCompatibleStateImageBehavior = false;
        this.listViewAction.View = System.Windows.Forms.View.Details;
        // 
        // tableLayoutPanel6
        // 
        this.tableLayoutPanel6.AutoSize = true;
        this.tableLayoutPanel6.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanel6.ColumnCount = 1;
        this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanel6.Controls.Add(this.radioButtonSelectByKeyboard, 0, 0);
        this.tableLayoutPanel6.Controls.Add(this.textBoxKeyboard, 0, 1);
        this.tableLayoutPanel6.Controls.Add(this.radioButtonSelectByList, 0, 2);
        this.tableLayoutPanel6.Controls.Add(this.comboBoxKeyList, 0, 3);
        this.tableLayoutPanel6.Controls.Add(this.tableLayoutPanel3, 0, 4);
        this.tableLayoutPanel6.RowCount = 5;
        this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle());
        // 
        // groupBoxKeyCode
        // 
        this.groupBoxKeyCode.AutoSize = true;
        this.groupBoxKeyCode.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.groupBoxKeyCode.Dock = System.Windows.Forms.DockStyle.Fill;
        this.groupBoxKeyCode.Controls.Add(this.tableLayoutPanel6);
        this.groupBoxKeyCode.Name = "groupBoxKeyCode";
        this.groupBoxKeyCode.TabIndex = 41;
        this.groupBoxKeyCode.TabStop = false;
        this.groupBoxKeyCode.Text = "Shortcut Key";
        // 
        // tableLayoutPanel3
        // 
        this.tableLayoutPanel3.AutoSize = true;
        this.tableLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanel3.ColumnCount = 4;
        this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanel3.Controls.Add(this.checkBoxShift, 0, 0);
        this.tableLayoutPanel3.Controls.Add(this.checkBoxCtrl, 1, 0);
        this.tableLayoutPanel3.Controls.Add(this.checkBoxAlt, 2, 0);
        this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(12, 0, 0, 0);
        this.tableLayoutPanel3.Name = "panelSelectByList";
        this.tableLayoutPanel3.TabIndex = 40;
        // 
        // comboBoxKeyList
        // 
        this.comboBoxKeyList.Dock = System.Windows.Forms.DockStyle.Fill;
        this.comboBoxKeyList.FormattingEnabled = true;
        this.comboBoxKeyList.Margin = new System.Windows.Forms.Padding(12, 1, 3, 1);
        this.comboBoxKeyList.Name = "comboBoxKeyList";
        this.comboBoxKeyList.Size = new System.Drawing.Size(200, 21);
        this.comboBoxKeyList.TabIndex = 4;
        this.comboBoxKeyList.SelectedIndexChanged += new System.EventHandler(this.comboBoxKeyList_SelectedIndexChanged);
        // 
        // checkBoxAlt
        // 
        this.checkBoxAlt.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
        this.checkBoxAlt.AutoSize = true;
        this.checkBoxAlt.Name = "checkBoxAlt";
        this.checkBoxAlt.TabIndex = 7;
        this.checkBoxAlt.Text = "Alt";
        this.checkBoxAlt.UseVisualStyleBackColor = true;
        this.checkBoxAlt.CheckedChanged += new System.EventHandler(this.checkBoxCtrl_CheckedChanged);
        // 
        // checkBoxCtrl
        // 
        this.checkBoxCtrl.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
        this.checkBoxCtrl.AutoSize = true;
        this.checkBoxCtrl.Location = new System.Drawing.Point(16, 40);
        this.checkBoxCtrl.Name = "checkBoxCtrl";
        this.checkBoxCtrl.Size = new System.Drawing.Size(41, 17);
        this.checkBoxCtrl.TabIndex = 5;
        this.checkBoxCtrl.Text = "Ctrl";
        this.checkBoxCtrl.UseVisualStyleBackColor = true;
        this.checkBoxCtrl.CheckedChanged += new System.EventHandler(this.checkBoxCtrl_CheckedChanged);
        // 
        // checkBoxShift
        // 
        this.checkBoxShift.Margin = new System.Windows.Forms.Padding(0, 1, 3, 1);
        this.checkBoxShift.AutoSize = true;
        this.checkBoxShift.Name = "checkBoxShift";
        this.checkBoxShift.TabIndex = 6;
        this.checkBoxShift.Text = "Shift";
        this.checkBoxShift.UseVisualStyleBackColor = true;
        this.checkBoxShift.CheckedChanged += new System.EventHandler(this.checkBoxCtrl_CheckedChanged);
        // 
        // textBoxKeyboard
        // 
        this.textBoxKeyboard.Dock = System.Windows.Forms.DockStyle.Fill;
        this.textBoxKeyboard.Margin = new System.Windows.Forms.Padding(12, 1, 3, 1);
        this.textBoxKeyboard.Name = "textBoxKeyboard";
        this.textBoxKeyboard.Size = new System.Drawing.Size(400, 20);
        this.textBoxKeyboard.TabIndex = 3;
        this.textBoxKeyboard.TextChanged += new System.EventHandler(this.textBoxKeyboard_TextChanged);
        // 
        // radioButtonSelectByList
        // 
        this.radioButtonSelectByList.AutoSize = true;
        this.radioButtonSelectByList.Margin = new System.Windows.Forms.Padding(12, 1, 3, 1);
        this.radioButtonSelectByList.Name = "radioButtonSelectByList";
        this.radioButtonSelectByList.TabIndex = 2;
        this.radioButtonSelectByList.TabStop = true;
        this.radioButtonSelectByList.Text = "Select form List";
        this.radioButtonSelectByList.UseVisualStyleBackColor = true;
        this.radioButtonSelectByList.CheckedChanged += new System.EventHandler(this.radioButtonSelectBylist_CheckedChanged);
        // 
        // radioButtonSelectByKeyboard
        // 
        this.radioButtonSelectByKeyboard.AutoSize = true;
        this.radioButtonSelectByKeyboard.Margin = new System.Windows.Forms.Padding(12, 1, 3, 1);
        this.radioButtonSelectByKeyboard.Name = "radioButtonSelectByKeyboard";
        this.radioButtonSelectByKeyboard.TabIndex = 1;
        this.radioButtonSelectByKeyboard.TabStop = true;
        this.radioButtonSelectByKeyboard.Text = "Select by Keyboard";
        this.radioButtonSelectByKeyboard.UseVisualStyleBackColor = true;
        this.radioButtonSelectByKeyboard.CheckedChanged += new System.EventHandler(this.radioButtonSelectByKeyboard_CheckedChanged);
        // 
        // tableLayoutPanel2
        // 
        this.tableLayoutPanel2.AutoSize = true;
        this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanel2.ColumnCount = 2;
        this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanel2.Controls.Add(this.radioUseMode, 0, 0);
        this.tableLayoutPanel2.Controls.Add(this.labelInputMapMode, 0, 1);
        this.tableLayoutPanel2.Controls.Add(this.comboBoxInputMapMode, 1, 1);
        this.tableLayoutPanel2.Controls.Add(this.labelOperationMode, 0, 2);
        this.tableLayoutPanel2.Controls.Add(this.comboBoxOperationMode, 1, 2);
        this.tableLayoutPanel2.Controls.Add(this.radioButtonWhenShapeHasFocus, 0, 3);
        this.tableLayoutPanel2.SetColumnSpan(this.radioUseMode, 2);
        this.tableLayoutPanel2.SetColumnSpan(this.radioButtonWhenShapeHasFocus, 2);
        this.tableLayoutPanel2.RowCount = 4;
        this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
        // 
        // groupBoxInputMap
        // 
        this.groupBoxInputMap.Dock = System.Windows.Forms.DockStyle.Fill;
        this.groupBoxInputMap.AutoSize = true;
        this.groupBoxInputMap.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.groupBoxInputMap.Controls.Add(this.tableLayoutPanel2);
        this.groupBoxInputMap.Name = "groupBoxInputMap";
        this.groupBoxInputMap.TabIndex = 103;
        this.groupBoxInputMap.TabStop = false;
        this.groupBoxInputMap.Text = "InputMap";
        // 
        // comboBoxInputMapMode
        // 
        this.comboBoxInputMapMode.Dock = System.Windows.Forms.DockStyle.Fill;
        this.comboBoxInputMapMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboBoxInputMapMode.FormattingEnabled = true;
        this.comboBoxOperationMode.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
        this.comboBoxInputMapMode.Name = "comboBoxInputMapMode";
        this.comboBoxInputMapMode.Size = new System.Drawing.Size(163, 21);
        this.comboBoxInputMapMode.TabIndex = 10;
        this.comboBoxInputMapMode.SelectedIndexChanged += new System.EventHandler(this.comboBoxInputMapMode_SelectedIndexChanged);
        // 
        // labelInputMapMode
        // 
        this.labelInputMapMode.AutoSize = true;
        this.labelInputMapMode.Dock = System.Windows.Forms.DockStyle.Left;
        this.labelInputMapMode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.labelInputMapMode.Margin = new System.Windows.Forms.Padding(12, 1, 3, 1);
        this.labelInputMapMode.Name = "labelInputMapMode";
        this.labelInputMapMode.TabIndex = 39;
        this.labelInputMapMode.Text = "InputMap Mode";
        // 
        // comboBoxOperationMode
        // 
        this.comboBoxOperationMode.Dock = System.Windows.Forms.DockStyle.Fill;
        this.comboBoxOperationMode.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
        this.comboBoxOperationMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboBoxOperationMode.FormattingEnabled = true;
        this.comboBoxOperationMode.Name = "comboBoxOperationMode";
        this.comboBoxOperationMode.Size = new System.Drawing.Size(163, 21);
        this.comboBoxOperationMode.TabIndex = 7;
        this.comboBoxOperationMode.SelectedIndexChanged += new System.EventHandler(this.comboBoxOperationMode_SelectedIndexChanged);
        // 
        // labelOperationMode
        // 
        this.labelOperationMode.AutoSize = true;
        this.labelOperationMode.Dock = System.Windows.Forms.DockStyle.Left;
        this.labelOperationMode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.labelOperationMode.Margin = new System.Windows.Forms.Padding(12, 1, 3, 1);
        this.labelOperationMode.Name = "labelOperationMode";
        this.labelOperationMode.TabIndex = 38;
        this.labelOperationMode.Text = "Operation Mode";
        // 
        // radioButtonWhenShapeHasFocus
        // 
        this.radioButtonWhenShapeHasFocus.AutoSize = true;
        this.radioButtonWhenShapeHasFocus.Location = new System.Drawing.Point(9, 95);
        this.radioButtonWhenShapeHasFocus.Name = "radioButtonWhenShapeHasFocus";
        this.radioButtonWhenShapeHasFocus.Size = new System.Drawing.Size(217, 17);
        this.radioButtonWhenShapeHasFocus.TabIndex = 1;
        this.radioButtonWhenShapeHasFocus.Text = "Select Input Map WhenShapeHasFocus";
        this.radioButtonWhenShapeHasFocus.UseVisualStyleBackColor = true;
        this.radioButtonWhenShapeHasFocus.CheckedChanged += new System.EventHandler(this.radioButtonWhenShapeHasFocus_CheckedChanged);
        // 
        // radioUseMode
        // 
        this.radioUseMode.AutoSize = true;
        this.radioUseMode.Checked = true;
        this.radioUseMode.Location = new System.Drawing.Point(9, 19);
        this.radioUseMode.Name = "radioUseMode";
        this.radioUseMode.Size = new System.Drawing.Size(217, 17);
        this.radioUseMode.TabIndex = 0;
        this.radioUseMode.TabStop = true;
        this.radioUseMode.Text = "Select by Operation and InputMap Mode";
        this.radioUseMode.UseVisualStyleBackColor = true;
        this.radioUseMode.CheckedChanged += new System.EventHandler(this.radioUseMode_CheckedChanged);
        // 
        // mainPanel
        // 
        this.mainPanel.AutoSize = true;
        this.mainPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.mainPanel.ColumnCount = 1;
        this.mainPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.mainPanel.Controls.Add(this.groupBoxInputMap, 0, 0);
        this.mainPanel.Controls.Add(this.groupBoxKeyCode, 0, 1);
        this.mainPanel.Controls.Add(this.groupBoxAction, 0, 2);
        this.mainPanel.RowCount = 3;
        this.mainPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.mainPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.mainPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        // 
        // tableLayoutPanel7
        // 
        this.tableLayoutPanel7.AutoSize = true;
        this.tableLayoutPanel7.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanel7.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanel7.ColumnCount = 1;
        this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanel7.Controls.Add(this.buttonAdd, 0, 1);
        this.tableLayoutPanel7.Controls.Add(this.buttonDelete, 0, 2);
        this.tableLayoutPanel7.RowCount = 4;
        this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        // 
        // TableOrangeCol2
        // 
        this.TableOrangeCol2.AutoSize = true;
        this.TableOrangeCol2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.TableOrangeCol2.Dock = System.Windows.Forms.DockStyle.Fill;
        this.TableOrangeCol2.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top |
        System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
        this.TableOrangeCol2.ColumnCount = 1;
        this.TableOrangeCol2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.TableOrangeCol2.Controls.Add(groupBoxCurrentSetting, 0, 0);
        this.TableOrangeCol2.Controls.Add(buttonPreview, 0, 1);
        this.TableOrangeCol2.RowCount = 2;
        this.TableOrangeCol2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.TableOrangeCol2.RowStyles.Add(new System.Windows.Forms.RowStyle());
        // 
        // tableRedCol4
        // 
        this.tableRedCol4.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableRedCol4.ColumnCount = 1;
        this.tableRedCol4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableRedCol4.Controls.Add(this.labelPreview, 0, 0);
        this.tableRedCol4.Controls.Add(this.ralraNo2, 0, 1);
        this.tableRedCol4.RowCount = 2;
        this.tableRedCol4.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableRedCol4.RowStyles.Add(new System.Windows.Forms.RowStyle());
        // 
        // tableRed
        // 
        this.tableRed.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.tableRed.AutoSize = true;
        this.tableRed.ColumnCount = 7;
        this.tableRed.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableRed.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableRed.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableRed.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableRed.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableRed.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableRed.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableRed.Controls.Add(this.ButtonReset, 0, 0);
        this.tableRed.Controls.Add(this.buttonEdit, 0, 0);
        this.tableRed.Controls.Add(this.buttonLoadInputMap, 1, 0);
        this.tableRed.Controls.Add(this.ButtonSave, 3, 0);
        this.tableRed.Controls.Add(this.buttonOK, 4, 0);
        this.tableRed.Controls.Add(this.buttonCancel, 5, 0);
        this.tableRed.Controls.Add(this.buttonHelp, 6, 0);
        this.tableRed.RowCount = 1;
        this.tableRed.RowStyles.Add(new System.Windows.Forms.RowStyle());
        // 
        // outerPanel
        // 
        this.outerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.outerPanel.ColumnCount = 4;
        this.outerPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.outerPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.outerPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.outerPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.outerPanel.Controls.Add(this.mainPanel, 0, 0);
        this.outerPanel.Controls.Add(this.tableLayoutPanel7, 1, 0);
        this.outerPanel.Controls.Add(this.TableOrangeCol2, 2, 0);
        this.outerPanel.Controls.Add(this.tableRedCol4, 3, 0);
        this.outerPanel.Controls.Add(this.tableRed, 0, 1);
        this.outerPanel.RowCount = 2;
        this.outerPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.outerPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.outerPanel.SetColumnSpan(this.tableRed, 4);
        this.outerPanel.Padding = new System.Windows.Forms.Padding(6);
        // 
        // InputMapEditorForm
        // 
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96f);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.MinimumSize = new System.Drawing.Size(1036, 786);
        this.Controls.Add(this.outerPanel);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "SpreadInputMapForm";
        this.Text = "InputMap Editor";
        this.outerPanel.ResumeLayout(false);
        this.outerPanel.PerformLayout();
        this.mainPanel.ResumeLayout(false);
        this.mainPanel.PerformLayout();
        this.groupBoxInputMap.ResumeLayout(false);
        this.groupBoxInputMap.PerformLayout();
        this.tableLayoutPanel2.ResumeLayout(false);
        this.tableLayoutPanel2.PerformLayout();
        this.groupBoxKeyCode.ResumeLayout(false);
        this.groupBoxKeyCode.PerformLayout();
        this.tableLayoutPanel6.ResumeLayout(false);
        this.tableLayoutPanel6.PerformLayout();
        this.tableLayoutPanel3.ResumeLayout(false);
        this.tableLayoutPanel3.PerformLayout();
        this.groupBoxAction.ResumeLayout(false);
        this.groupBoxAction.PerformLayout();
        this.TableOrange.ResumeLayout(false);
        this.TableOrange.PerformLayout();
        this.tableLayoutPanel7.ResumeLayout(false);
        this.tableLayoutPanel7.PerformLayout();
        this.TableOrangeCol2.ResumeLayout(false);
        this.TableOrangeCol2.PerformLayout();
        this.groupBoxCurrentSetting.ResumeLayout(false);
        this.tableRedCol4.ResumeLayout(false);
        this.tableRedCol4.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.ralraNo2)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.sheetView1)).EndInit();
        this.tableRed.ResumeLayout(false);
        this.tableRed.PerformLayout();
        this.ResumeLayout(false);
    }
}
