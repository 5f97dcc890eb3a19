/*
 * Lets a user edit the keystroke-to-action input maps of a RalraNo spread in a modal dialog,
 * working on clones held by the preview spread ralraNo1. At start the original spread's maps are
 * cloned into ralraNo1. Add, delete, reset and load then change ralraNo1's maps, and the
 * current-setting list is rebuilt from whichever map the mode radios and combos select. OK, or Yes
 * on the close prompt, writes the maps back into the original spread through SaveContentToSpread,
 * AssignInputMap and SetRelation. The StayFormOpen flags are read in OnClosing: they let Preview
 * and Edit, whose DialogResult would close the form, only switch the layout, and let OK skip the
 * unsaved-changes prompt.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DrawingSpace;

/// <summary>
/// The spread passed to the constructor is read in the constructor, InitializeForm, the Start reset
/// and the AreEqual comparisons, and is written in SaveContentToSpread and SetRelation. The editing
/// handlers work on ralraNo1's maps instead.
/// </summary>
internal class InputMapEditorForm : Form
{

    // Fields
    private RalraNo _FormSpread;
    /// <summary>
    /// These hold the selected input map mode and operation mode. Only the two combo boxes'
    /// SelectedIndexChanged handlers set them, and those handlers already fire when InitializeForm
    /// assigns SelectedItem. GetShownInputMap and RefreshActionListMode read them to pick the map
    /// and the actions to show.
    /// </summary>
    private InputMapMode _FormSpreadInputMapMode;
    private OperationMode _FormSpreadOperationMode;
    /// <summary>
    /// Extension of saved map files. GetLoadableIndex strips it to read the number, and
    /// SaveButtonClick appends it when the chosen name lacks it.
    /// </summary>
    internal const string InputMapExtension = ".imp";
    /// <summary>
    /// Prefix of generated save names: with GetLoadableIndex returning 3 the proposed name is
    /// inputmap3.imp.
    /// </summary>
    private const string ImportFileName = @"inputmap";
    private ResourceManager resources;
    private const uint WM_HELP = 0x0128;
    private const uint HELPINFO_MENUITEM = 0x0002;
    private const uint HELPINFO_WINDOW = 0x0002;
    /// <summary>
    /// Recomputed from keyData on each ProcessCmdKey call and read by ralraNo1_Advance.
    /// </summary>
    private bool Key_Tab_Down;
    /// <summary>
    /// Column last clicked in each list view; a click on the same column again flips the sort order
    /// instead of restarting at ascending.
    /// </summary>
    private int SortColumn_ActionList;
    private int SortColumn_InputMap;
    /// <summary>
    /// Set by the Preview and Edit handlers respectively. OnClosing cancels one close while either
    /// is set and then clears both.
    /// </summary>
    private bool StayFormOpen;
    private bool StayFormOpen_BrowseMode;
    private bool StayFormOpen_ReCreateNewSpread;
    /// <summary>
    /// Set by OK just before Close so that OnClosing skips the confirm-on-close prompt after the
    /// maps were already saved.
    /// </summary>
    private bool StayFormOpen_ResetInputMap;
    /// <summary>
    /// Path of the last loaded file, null after any reset. While it is set, the save dialog
    /// proposes it instead of a generated name and the load dialog does not start in _RootFolder.
    /// </summary>
    private string strFileName;
    /// <summary>
    /// Records the kind of the last reset passed to UpdateInputMapChanged.
    /// </summary>
    private Placement2 _InputMapChanged;
    // Components
    private IContainer components;
    private Button buttonCancel;
    private Button buttonHelp;
    private Button buttonOK;
    private GroupBox gbInputMap;
    private ComboBox comboBoxInputMapMode;
    private Label labelInputMapMode;
    private ComboBox comboBoxOperationMode;
    private Label labelOperationMode;
    private RadioButton radioButtonWhenShapeHasFocus;
    private RadioButton radioUseMode;
    private RalraNo ralraNo1;
    private SheetView ralraNo1_Sheet1;
    private GroupBox groupBoxKeyCode;
    private TableLayoutPanel panelSelectByList;
    private ComboBox comboBoxKeyList;
    private CheckBox checkBoxAlt;
    private CheckBox checkBoxCtrl;
    private CheckBox checkBoxShift;
    private KeystrokeTextBox textBoxKeyboard;
    private RadioButton radioButtonSelectByList;
    private RadioButton radioButtonSelectByKeyboard;
    private GroupBox groupBoxAction;
    private ListView listViewAction;
    private Button buttonDelete;
    private Button buttonAdd;
    private GroupBox grpCurrentSetting;
    private ListView listViewCurrentSetting;
    private Label labelPreview;
    private Button btnEdit;
    private Button buttonSave;
    private Button buttonPreview;
    private Button buttonReset;
    private CheckBox checkBoxShowAllAction;
    private Button buttonLoadInputMap;
    private TableLayoutPanel tableLayoutPanel2;
    private TableLayoutPanel tableLayoutPanel6;
    private TableLayoutPanel tableLayoutPanel5;
    private TableLayoutPanel tableLayoutPanelFunction;
    private TableLayoutPanel tableLayoutPanel4;
    private TableLayoutPanel tableLayoutPanel8;
    private TableLayoutPanel tableLayoutPanel11;
    private TableLayoutPanel tableLayoutPanel10;
    private TableLayoutPanel panelFunction;

    /// <summary>
    /// Win32 SendMessage, used only by HandleHelpTouch to post a message to this form's own window
    /// handle.
    /// </summary>
    [DllImport("User32", EntryPoint = "SendMessage", SetLastError = true)]
    private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, UIntPtr wParam, IntPtr lParam);

    // Methods
    internal static string InputMapFolder
    {
        get
        {
            // May be null, when the install folder lookup threw or InitializeForm could not create
            // the directory.
            return _RootFolder;
        }
    }

    /// <summary>
    /// InitializeComponent must run first because it creates ralraNo1, whose LegacyBehaviors and
    /// skins are copied next. resources must be assigned before InitializeForm, since
    /// InitializeResource and RefreshActionListMode read it.
    /// </summary>
    public InputMapEditorForm(RalraNo spreadView)
    {
        InitializeComponent();
        _FormSpread = spreadView;
        ralraNo1.LegacyBehaviors = _FormSpread.LegacyBehaviors;

        // Copying the original spread's skin and its active sheet's skin makes the preview look
        // like the spread being edited.
        if (_FormSpread.Skin != null)
            _FormSpread.Skin.Apply(ralraNo1);

        var sheetSkin =
            _FormSpread.ActiveSheet != null ?
            _FormSpread.ActiveSheet.ActiveSkin :
            null;

        if (sheetSkin != null)
            sheetSkin.Apply(ralraNo1.ActiveSheet);

        resources = SpreadResources.InputMapEditorResources;
        InitializeForm();
    }

    /// <summary>
    /// Returns true when every mode and operation-mode map, plus the child-focus and shape-focus
    /// maps, equals the built-in maps for the Default option, and stops at the first difference.
    /// The result drives buttonReset.Enabled, so Reset is greyed out when there is nothing to
    /// restore.
    /// </summary>
    private bool AreEqual(RalraNo spread)
    {
        foreach (InputMapMode iMapMode in Enum.GetValues(typeof(InputMapMode)))
            foreach (OperationMode oMode in Enum.GetValues(typeof(OperationMode)))
                if (!InputMapPersistence.AreInputMapsEqual(spread.GetInputMap(iMapMode, oMode), spread.GetBuildInInputMap(SpreadView.SetInputMapOption.Default, iMapMode, oMode)))
                    return false;

        if (!InputMapPersistence.AreInputMapsEqual(spread.GetInputMapWhenChildHasFocus(), spread.GetBuildInInputMapWhenChildHasFocus()))
            return false;

        if (!InputMapPersistence.AreInputMapsEqual(spread.GetInputMapWhenShapeHasFocus(), spread.GetBuildInInputMapWhenShapeHasFocus()))
            return false;

        return true;
    }

    /// <summary>
    /// Order matters here. Captions and tab order come first; the mode combos are filled and
    /// selected before the maps are cloned, and the clone (UpdateInputMapChanged with Start) runs
    /// before the lists are refreshed so that later edits act on the copies.
    /// </summary>
    private void InitializeForm()
    {
        KeyPreview = true;
        InitializeResource();
        SetAccessibility();

        try
        {
            // If the folder lookup gave null, or creation fails for any reason, the exception is
            // swallowed and _RootFolder becomes null. GetLoadableIndex then returns -1 and the
            // save and load dialogs no longer default to that folder.
            if (!Directory.Exists(_RootFolder))
                Directory.CreateDirectory(_RootFolder);
        }
        catch
        {
            _RootFolder = null;
        }

        // With DialogResult set, clicking OK or Cancel ends the modal dialog after its Click
        // handler runs. AcceptButton and CancelButton map Enter and Esc to them.
        buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
        buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        AcceptButton = buttonOK;
        CancelButton = buttonCancel;

        ralraNo1.AllowUserFormulas = true;
        buttonDelete.Enabled = false;

        // Setting Checked here fires the CheckedChanged handlers wired in InitializeComponent,
        // which update Add's enabled state and refresh the shown map.
        radioButtonSelectByList.Checked = true;
        radioUseMode.Checked = true;

        listViewAction.SelectedIndexChanged += new EventHandler(listViewAction_SelectedIndexChanged);
        listViewAction.ColumnClick += new ColumnClickEventHandler(listViewAction_ColumClick);
        listViewCurrentSetting.ColumnClick += new ColumnClickEventHandler(listViewCurrentSetting_ColumClick);
        listViewCurrentSetting.SelectedIndexChanged += new EventHandler(listViewCurrentSetting_SelectedIndexChanged);
        listViewCurrentSetting.KeyDown += new KeyEventHandler(listViewCurrentSetting_KeyDown);
        listViewCurrentSetting.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(listViewCurrentSetting_ItemSelectionChanged);
        buttonPreview.Click += new EventHandler(buttonPreview_Click);
        btnEdit.Click += new EventHandler(btnEdit_Click);
        ralraNo1.Advance += new AdvanceEventHandler(ralraNo1_Advance);
        comboBoxKeyList.DropDownStyle = ComboBoxStyle.DropDownList;
        comboBoxOperationMode.DropDownStyle = ComboBoxStyle.DropDownList;

        // The preview gets three sheets. RefreshSheet and the shape-focus handler loop over all of
        // them, removing controls named TextBox0 to TextBox5 (two per sheet, 2*i and 2*i+1).
        ralraNo1.Sheets.Count = 3;
        var sheetSkin =
            _FormSpread.ActiveSheet != null ?
            _FormSpread.ActiveSheet.ActiveSkin :
            null;

        if (sheetSkin != null)
            sheetSkin.Apply(ralraNo1.ActiveSheet);

        foreach (OperationMode oMode in Enum.GetValues(typeof(OperationMode)))
            comboBoxOperationMode.Items.Add(oMode);

        // Assigning SelectedItem fires comboBoxOperationMode_SelectedIndexChanged, which sets
        // _FormSpreadOperationMode. Without an active sheet the enum value 0 is selected.
        comboBoxOperationMode.SelectedItem = (OperationMode)(_FormSpread.ActiveSheet != null ? (int)_FormSpread.ActiveSheet.OperationModeInternal : 0);

        foreach (InputMapMode iMapMode in Enum.GetValues(typeof(InputMapMode)))
            comboBoxInputMapMode.Items.Add(iMapMode);

        // The input map mode always starts at WhenFocused, whatever mode the original spread's
        // sheet uses.
        comboBoxInputMapMode.SelectedItem = InputMapMode.WhenFocused;

        // Enum.GetValues returns values sorted, so names that share a value come out adjacent.
        // flag drops an entry equal to the previous one, and the four modifier values are left out
        // because modifiers come from the check boxes.
        foreach (Keys key in Enum.GetValues(typeof(Keys)))
        {
            bool flag = comboBoxKeyList.Items.Count == 0 || ((Keys)comboBoxKeyList.Items[comboBoxKeyList.Items.Count - 1] != key);
            if ((((key != Keys.Control) && (key != Keys.Shift)) && ((key != Keys.Alt) && (key != Keys.Modifiers))) && flag)
                comboBoxKeyList.Items.Add(key);
        }

        // Starts the key list on its second entry.
        comboBoxKeyList.SelectedIndex = 1;
        // Lists every public static member of SpreadActions with its FpDescriptionAttribute text,
        // or an empty string when it has none. RefreshActionListMode, called below, clears and
        // rebuilds these rows.
        var allMember = typeof(SpreadActions).GetMembers((BindingFlags.Public | BindingFlags.Static));
        var actionMap = _FormSpread.GetActionMap();
        // The preview spread shares the original's action map, so RefreshActionListMode can list
        // user-defined actions through ralraNo1.GetActionMap().
        ralraNo1.SetActionMap(actionMap);

        for (int i = 0; i < allMember.Length; i++)
        {
            var member = allMember[i];
            var action = actionMap.Get(member);
            var cas = (allMember[i].GetCustomAttributes(typeof(FpDescriptionAttribute), false));
            FpDescriptionAttribute description = null;
            if (cas.Length != 0)
                description = cas[0] as FpDescriptionAttribute;

            listViewAction.Items.Add(new ListViewItem(new string[] { member.Name, ((description == null) ? "" : description.Description) }));
        }

        listViewCurrentSetting.FullRowSelect = true;
        listViewCurrentSetting.HideSelection = false;
        listViewAction.MultiSelect = false;
        listViewAction.FullRowSelect = true;
        listViewAction.ShowItemToolTips = true;
        // Clones the original spread's maps into ralraNo1 and clears strFileName.
        UpdateInputMapChanged(true, Placement2.Start, null);
        RefreshActionListMode(false);
        // Shows the original spread's map for the selected modes; right after the clone its
        // content matches ralraNo1's copy.
        RefreshCurrentSetting(_FormSpread.GetInputMap(_FormSpreadInputMapMode, _FormSpreadOperationMode));
        listViewAction.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
        // Reset starts enabled only when the original spread's maps differ from the built-in
        // defaults.
        buttonReset.Enabled = !AreEqual(_FormSpread);
    }

    /// <summary>
    /// An 8-byte IntPtr means a 64-bit process, and PROCESSOR_ARCHITEW6432 is set for a 32-bit
    /// process on 64-bit Windows. In either case the x86 Program Files folder is returned,
    /// otherwise ProgramFiles. The result is null if the variable is missing.
    /// </summary>
    internal static string GetProgramFilesFolder()
    {
        if (8 == IntPtr.Size || (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
            return Environment.GetEnvironmentVariable("ProgramFiles(x86)");

        return Environment.GetEnvironmentVariable("ProgramFiles");
    }

    /// <summary>
    /// Builds the InputMaps folder path for the running assembly's version, first from an install
    /// directory recorded in the registry and otherwise under Program Files. Any exception yields
    /// null.
    /// </summary>
    internal static string GetInputMapInstallFolder()
    {
        try
        {
            string installPath = null;
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            
            // fullBuild is Major.Minor.Build and buildInfo adds .Revision. Only buildInfo is used
            // below, in the registry key and in the folder name.
            string fullBuild = version.Major + "." + version.Minor + "." + version.Build;
            string buildInfo = fullBuild + "." + version.Revision;

            // The registry key's default value (null name) holds the install directory. A missing
            // key leaves installPath null.
            var key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"FarPoint.Win.Spread\v" + buildInfo + @"\InstallDir");
            
            if (key != null)
                installPath = (string)key.GetValue(null);

            if (installPath == null)
            {
                string ps = GetProgramFilesFolder();
                // The fallback uses only the major version in the product folder name.
                installPath = ps + "\\SOLDENIX\\Spread.NET " + version.Major;
            }
            else
                installPath = installPath.TrimEnd('\\');

            // The result always ends in a backslash, which GetLoadableIndex relies on when it
            // strips _RootFolder plus the name prefix.
            installPath = installPath + "\\Windows Forms\\v" + buildInfo + "\\InputMaps\\";
            return installPath;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Replaces the designer captions with strings from the resource manager, so it needs resources
    /// assigned first.
    /// </summary>
    private void InitializeResource()
    {
        Text = resources.GetString("title");
        buttonReset.Text = resources.GetString("buttonReset.Text");
        buttonSave.Text = resources.GetString("buttonSave.Text");
        btnEdit.Text = resources.GetString("btnEdit.Text");
        buttonCancel.Text = resources.GetString("buttonCancel.Text");
        buttonOK.Text = resources.GetString("buttonOK.Text");
        labelPreview.Text = resources.GetString("labelPreview.Text");
        buttonPreview.Text = resources.GetString("buttonPreview.Text");
        grpCurrentSetting.Text = resources.GetString("grpCurrentSetting.Text");
        buttonDelete.Text = resources.GetString("buttonDelete.Text");
        buttonAdd.Text = resources.GetString("buttonAdd.Text");
        groupBoxAction.Text = resources.GetString("groupBoxAction.Text");
        groupBoxKeyCode.Text = resources.GetString("groupBoxKeyCode.Text");
        checkBoxAlt.Text = resources.GetString("checkBoxAlt.Text");
        checkBoxCtrl.Text = resources.GetString("checkBoxCtrl.Text");
        checkBoxShift.Text = resources.GetString("checkBoxShift.Text");
        radioButtonSelectByList.Text = resources.GetString("radioButtonSelectByList.Text");
        radioButtonSelectByKeyboard.Text = resources.GetString("radioButtonSelectByKeyboard.Text");
        gbInputMap.Text = resources.GetString("groupBoxInputMap.Text");
        labelInputMapMode.Text = resources.GetString("labelInputMapMode.Text");
        labelOperationMode.Text = resources.GetString("labelOperationMode.Text");
        radioButtonWhenShapeHasFocus.Text = resources.GetString("radioButtonWhenShapeHasFocus.Text");
        radioUseMode.Text = resources.GetString("radioUseMode.Text");
        checkBoxShowAllAction.Text = resources.GetString("checkBoxShowAllAction.Text");
        buttonLoadInputMap.Text = resources.GetString("buttonLoadInputMap.Text");
        buttonHelp.Text = resources.GetString("Button.Help");
    }

    /// <summary>
    /// Sends WM_HELP, with the fixed wParam and a zero lParam, synchronously to the form's own
    /// window. OnShown calls it before the base handler raises Shown.
    /// </summary>
    private void HandleHelpTouch()
    {
        UIntPtr wParam = (UIntPtr)0x20002u;
        SendMessage(Handle, WM_HELP, wParam, IntPtr.Zero);
    }

    protected override void OnShown(EventArgs e)
    {
        HandleHelpTouch();
        base.OnShown(e);
    }

    /// <summary>
    /// KeyPreview is true, so the form sees keys before the focused control. Keys pressed without
    /// Ctrl act as focus shortcuts: V jumps to the preview spread, and the letters below move focus
    /// only while the preview is hidden. SuppressKeyPress stops the letter from being typed into
    /// the newly focused control.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        if (!e.Control)
        {
            if (e.KeyCode == Keys.V)
            {
                if (ActiveControl != ralraNo1)
                {
                    ActiveControl = ralraNo1;
                    ralraNo1.Focus();
                    e.SuppressKeyPress = true;
                }
            }
            else if (!ralraNo1.Visible)
            {
                switch (e.KeyCode)
                {
                    case Keys.M:
                        break;

                    case Keys.O:
                        ActiveControl = comboBoxOperationMode;
                        comboBoxOperationMode.Focus();
                        e.SuppressKeyPress = true;
                        break;

                    case Keys.U:
                        ActiveControl = comboBoxInputMapMode;
                        comboBoxInputMapMode.Focus();
                        e.SuppressKeyPress = true;
                        break;

                    case Keys.C:
                        ActiveControl = listViewCurrentSetting;
                        listViewCurrentSetting.Focus();
                        e.SuppressKeyPress = true;
                        break;

                    case Keys.N:
                        ActiveControl = listViewAction;
                        listViewAction.Focus();
                        e.SuppressKeyPress = true;
                        break;

                    // K and L also switch the key-entry radio, so the control that gets focus is
                    // the active input source.
                    case Keys.K:
                        ActiveControl = textBoxKeyboard;
                        textBoxKeyboard.Focus();
                        this.radioButtonSelectByKeyboard.Checked = true;
                        e.SuppressKeyPress = true;
                        break;

                    case Keys.L:
                        ActiveControl = comboBoxKeyList;
                        comboBoxKeyList.Focus();
                        this.radioButtonSelectByList.Checked = true;
                        e.SuppressKeyPress = true;
                        break;

                    default:
                        return;
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the action list. Show-all lists every action; the shape-focus radio lists
    /// GetFpActions; otherwise it lists the actions effective for the selected modes. User-mapped
    /// actions from ralraNo1's action map are appended after them, and the previous selection is
    /// restored by name.
    /// </summary>
    private void RefreshActionListMode(bool SelIndexChanged)
    {
        string[] actionNames = null;
        if (checkBoxShowAllAction.Checked)
        {
            // When show-all is on, a mode change (SelIndexChanged true) cannot change the list, so
            // the rows and selection are kept as they are.
            if (SelIndexChanged)
                return;
            actionNames = InputMapActions.GetAllActions();
        }
        else if (radioButtonWhenShapeHasFocus.Checked)
            actionNames = InputMapActions.GetFpActions().ToArray();
        else
            actionNames = InputMapActions.GetEffectiveActions(_FormSpreadInputMapMode, _FormSpreadOperationMode).ToArray();
        // The selected action's name is remembered before Items.Clear so the same action can be
        // reselected in the rebuilt list.
        ListViewItem selectedAction = ((listViewAction.SelectedItems.Count > 0) ? listViewAction.SelectedItems[0] : null);

        var selectedActionName = ((selectedAction != null) ? selectedAction.SubItems[0].Text : null);

        listViewAction.Items.Clear();
        listViewAction.Columns.Clear();

        // The action column gets 40% of the list width and the description column the rest: a
        // 300-pixel list gives 120 and 180.
        int ActionColumnWidth = (int)(listViewAction.Width * 0.4);
        listViewAction.Columns.Add(resources.GetString("listViewAction.Columns.Action"), ActionColumnWidth);
        listViewAction.Columns.Add(resources.GetString("listViewAction.Columns.Description"), (listViewAction.Width - ActionColumnWidth));

        if ((actionNames != null) && (actionNames.Length != 0))
        {
            int length = actionNames.Length;

            var actionsType = typeof(SpreadActions);
            {
                for (int i = 0; i < length; i++)
                {
                    // Names with no public static field on SpreadActions are skipped, so the list
                    // holds only names that resolve.
                    var field2 = actionsType.GetField(actionNames[i], (BindingFlags.Public | BindingFlags.Static));
                    if (field2 != null)
                    {
                        var actionName = field2.Name;
                        string Description = InputMapActions.GetDescriptionString(actionName);
                        var actionItem = new ListViewItem(new string[] { actionName, Description });
                        actionItem.ToolTipText = Description;

                        if (selectedActionName == actionName)
                        {
                            actionItem.Selected = true;
                        }

                        listViewAction.Items.Add(actionItem);
                    }
                }
            }
        }

        // User actions get an empty description and are reselected by name in the same way.
        var userFormulaNames = InputMapActions.GetMappedUserSpreadActions(ralraNo1.GetActionMap());
        if ((userFormulaNames != null) && (userFormulaNames.Count > 0))
        {
            int count = userFormulaNames.Count;
            {
                for (int i = 0; i < count; i++)
                {
                    var name = userFormulaNames[i];
                    var item = new ListViewItem(new string[] { name, string.Empty });

                    if (selectedActionName == name)
                    {
                        item.Selected = true;
                    }

                    listViewAction.Items.Add(item);
                }
            }
        }
    }

    /// <summary>
    /// Only an advance that leaves the preview spread by Tab is redirected: forward goes to
    /// btnEdit, backward to the current-setting list. Other advances leave focus to the spread.
    /// </summary>
    private void ralraNo1_Advance(object sender, AdvanceEventArgs e)
    {
        if (this.Key_Tab_Down)
        {
            Control advanceControl;
            if (!e.AdvanceNext)
                advanceControl = listViewCurrentSetting;
            else
                advanceControl = btnEdit;

            ActiveControl = advanceControl;
        }
    }

    /// <summary>
    /// Remembers whether the current command key includes the Tab bit, so that ralraNo1_Advance
    /// can tell a Tab advance from other advances.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        this.Key_Tab_Down = (((int)keyData) & (int)Keys.Tab) == (int)Keys.Tab;
        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Walks GetNextControl past panels, group boxes, labels and unchecked radio buttons to find
    /// the real next stop. It then points ActiveControl at a substitute when that stop belongs to
    /// an input source whose radio is off, and base.ProcessTabKey moves on from the new
    /// ActiveControl.
    /// </summary>
    protected override bool ProcessTabKey(bool forward)
    {
        Control control = GetNextControl(ActiveControl, forward);
        while ((control is Panel) || (control is GroupBox) || ((control is RadioButton) && !((RadioButton)control).Checked) || (control is Label))
        {
            control = GetNextControl(control, forward);
        }

        // Tabbing into the mode combos while the shape-focus radio is checked lands on the edge
        // combo for the direction of travel, so the step that follows leaves the pair.
        if (!radioUseMode.Checked && ((control == comboBoxInputMapMode) || (control == comboBoxOperationMode)))
        {
            ActiveControl = forward ? comboBoxInputMapMode : comboBoxOperationMode;
        }

        // The same redirect is applied to the key list and its modifier boxes when the keyboard
        // radio is checked: forward uses checkBoxAlt as the starting point, backward uses
        // comboBoxKeyList.
        if (!radioButtonSelectByList.Checked && ((((control == comboBoxKeyList) || (control == checkBoxAlt))
            || (control == checkBoxCtrl)) || (control == checkBoxShift)))
        {
            Control control2;
            if (!forward)
                control2 = comboBoxKeyList;
            else
                control2 = checkBoxAlt;

            ActiveControl = control2;
        }

        if (!radioButtonSelectByKeyboard.Checked && (control == textBoxKeyboard))
        {
            ActiveControl = textBoxKeyboard;
        }

        return base.ProcessTabKey(forward);
    }

    /// <summary>
    /// A close started by Preview or Edit is cancelled once and both flags are cleared. After OK
    /// the flag skips the prompt. Every other close goes through ProcessClosing, which may cancel
    /// it.
    /// </summary>
    protected override void OnClosing(CancelEventArgs e)
    {
        if (StayFormOpen || StayFormOpen_BrowseMode)
        {
            e.Cancel = true;
            StayFormOpen = false;
            StayFormOpen_BrowseMode = false;
        }
        else if (!StayFormOpen_ResetInputMap)
        {
            if (!ProcessClosing())
            {
                e.Cancel = true;
            }
        }
        base.OnClosing(e);
    }

    /// <summary>
    /// Compares the two spreads map by map (each mode pair, then child-focus and shape-focus) and
    /// returns false at the first difference. ProcessClosing uses it to decide whether anything is
    /// unsaved.
    /// </summary>
    private bool AreEqual(RalraNo spread0, RalraNo spread1)
    {
        foreach (InputMapMode iMapMode in Enum.GetValues(typeof(InputMapMode)))
            foreach (OperationMode oMode in Enum.GetValues(typeof(OperationMode)))
                if (!InputMapPersistence.AreInputMapsEqual(spread0.GetInputMap(iMapMode, oMode), spread1.GetInputMap(iMapMode, oMode)))
                    return false;

        if (!InputMapPersistence.AreInputMapsEqual(spread0.GetInputMapWhenChildHasFocus(), spread1.GetInputMapWhenChildHasFocus()))
            return false;

        if (!InputMapPersistence.AreInputMapsEqual(spread0.GetInputMapWhenShapeHasFocus(), spread1.GetInputMapWhenShapeHasFocus()))
            return false;

        return true;
    }

    /// <summary>
    /// With no differences the form closes silently. Otherwise Yes saves into the original spread
    /// and closes, No closes without saving, and Cancel returns false so OnClosing keeps the form
    /// open.
    /// </summary>
    private bool ProcessClosing()
    {
        if (AreEqual(_FormSpread, ralraNo1))
            return true;

        DialogResult result = MessageBox.Show(resources.GetString("message.ConfirmClosing"), Text, MessageBoxButtons.YesNoCancel);
        if (result == DialogResult.Yes)
        {
            SaveContentToSpread();
        }
        else if (result == DialogResult.Cancel)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Replaces the designer TabIndex values. TabIndex orders only controls within the same parent
    /// container, so these numbers matter only among siblings.
    /// </summary>
    private void SetAccessibility()
    {
        gbInputMap.TabIndex = 1;
        radioUseMode.TabIndex = 2;
        radioButtonWhenShapeHasFocus.TabIndex = 3;
        comboBoxOperationMode.TabIndex = 5;
        comboBoxInputMapMode.TabIndex = 6;
        groupBoxKeyCode.TabIndex = 7;
        radioButtonSelectByKeyboard.TabIndex = 8;
        radioButtonSelectByList.TabIndex = 9;
        textBoxKeyboard.TabIndex = 10;
        panelSelectByList.TabIndex = 11;
        comboBoxKeyList.TabIndex = 12;
        checkBoxCtrl.TabIndex = 13;
        checkBoxShift.TabIndex = 14;
        checkBoxAlt.TabIndex = 15;
        groupBoxAction.TabIndex = 16;
        listViewAction.TabIndex = 17;
        checkBoxShowAllAction.TabIndex = 18;
        buttonAdd.TabIndex = 19;
        buttonDelete.TabIndex = 20;
        grpCurrentSetting.TabIndex = 25;
        listViewCurrentSetting.TabIndex = 26;
        buttonPreview.TabIndex = 27;
        ralraNo1.TabIndex = 29;
        buttonReset.TabIndex = 31;
        buttonLoadInputMap.TabIndex = 32;
        buttonSave.TabIndex = 33;
        buttonOK.TabIndex = 34;
        buttonCancel.TabIndex = 35;
        labelInputMapMode.TabIndex = 37;
        labelOperationMode.TabIndex = 38;
        labelPreview.TabIndex = 40;
    }

    /// <summary>
    /// Delete in the current-setting list does the same as the Delete button.
    /// </summary>
    private void listViewCurrentSetting_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Delete)
        {
            this.buttonDelete_Click();
        }
    }

    /// <summary>
    /// Clicking a new column sorts ascending; clicking the same column again flips between
    /// ascending and descending. A new comparer for the column and order is then installed on the
    /// list.
    /// </summary>
    private void listViewAction_ColumClick(object sender, ColumnClickEventArgs e)
    {
        if (e.Column != SortColumn_ActionList)
        {
            SortColumn_ActionList = e.Column;
            listViewAction.Sorting = System.Windows.Forms.SortOrder.Ascending;
        }
        else if (listViewAction.Sorting == System.Windows.Forms.SortOrder.Ascending)
        {
            listViewAction.Sorting = System.Windows.Forms.SortOrder.Descending;
        }
        else
        {
            listViewAction.Sorting = System.Windows.Forms.SortOrder.Ascending;
        }
        listViewAction.Sort();
        listViewAction.ListViewItemSorter = new ListViewItemComparer2(e.Column, listViewAction.Sorting, SpreadActions.None.ToString(), 0);
    }

    private void listViewCurrentSetting_ColumClick(object sender, ColumnClickEventArgs e)
    {
        if (e.Column != SortColumn_InputMap)
        {
            SortColumn_InputMap = e.Column;
            listViewCurrentSetting.Sorting = System.Windows.Forms.SortOrder.Ascending;
        }
        else if (listViewCurrentSetting.Sorting == System.Windows.Forms.SortOrder.Ascending)
        {
            listViewCurrentSetting.Sorting = System.Windows.Forms.SortOrder.Descending;
        }
        else
        {
            listViewCurrentSetting.Sorting = System.Windows.Forms.SortOrder.Ascending;
        }
        listViewCurrentSetting.Sort();
        listViewCurrentSetting.ListViewItemSorter = new ListViewItemComparer2(e.Column, listViewCurrentSetting.Sorting);
    }

    /// <summary>
    /// Delete is available only while at least one row is selected.
    /// </summary>
    private void listViewCurrentSetting_SelectedIndexChanged(object sender, EventArgs e)
    {
        buttonDelete.Enabled = listViewCurrentSetting.SelectedIndices.Count > 0;
    }

    /// <summary>
    /// Loads the selected row's keystroke back into the key-list controls. It uses the row just
    /// selected, or the last remaining selection when a row was deselected. The masks 131072, 65536
    /// and 262144 are the Keys.Control, Keys.Shift and Keys.Alt bits. Setting the check boxes and
    /// the combo also fires their handlers, which switch the key-entry radio to list mode.
    /// </summary>
    private void listViewCurrentSetting_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
    {
        if (listViewCurrentSetting.SelectedIndices.Count > 0)
        {
            int count = listViewCurrentSetting.SelectedIndices.Count;
            int index = e.IsSelected ? e.ItemIndex : listViewCurrentSetting.SelectedIndices[count - 1];
            ListViewItem item = listViewCurrentSetting.Items[index];
            string keystrokeString = item.SubItems[0].Text;
            Keystroke keystroke = GetKeystroke(keystrokeString);
            bool flag = ((int)keystroke.Modifiers & 131072) == 131072;
            bool flag2 = ((int)keystroke.Modifiers & 65536) == 65536;
            bool flag3 = ((int)keystroke.Modifiers & 262144) == 262144;
            checkBoxCtrl.Checked = flag;
            checkBoxShift.Checked = flag2;
            checkBoxAlt.Checked = flag3;
            comboBoxKeyList.SelectedItem = keystroke.KeyCode;
            string spreadActionName = item.SubItems[1].Text;
            // The loop does not break, but listViewAction has MultiSelect false, so the last
            // matching row stays selected and scrolled into view.
            for (int i = 0; i < listViewAction.Items.Count; i++)
            {
                if (listViewAction.Items[i].SubItems[0].Text == spreadActionName)
                {
                    listViewAction.SelectedItems.Clear();
                    listViewAction.EnsureVisible(i);
                    listViewAction.Items[i].Selected = true;
                    listViewAction.Items[i].Focused = true;
                }
            }
        }
        else
        {
            // With no row selected, the first action is selected and the modifiers and key are
            // cleared to Keys.None.
            listViewAction.Items[0].Selected = true;

            checkBoxCtrl.Checked = false;
            checkBoxShift.Checked = false;
            checkBoxAlt.Checked = false;

            comboBoxKeyList.SelectedItem = Keys.None;

            buttonDelete.Enabled = false;
        }
    }

    private void listViewAction_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Add needs a selected action and, in keyboard mode, a captured keystroke with a nonzero
        // KeyCode. List mode needs only the action.
        bool flag = ((!radioButtonSelectByKeyboard.Checked || (textBoxKeyboard.LastKeystroke.KeyCode != 0)) ? 1 : 0) != 0;
        buttonAdd.Enabled = flag && (listViewAction.SelectedIndices.Count > 0);
    }

    /// <summary>
    /// Rebuilds the current-setting list from a map and its parent chain. A null map leaves the
    /// list untouched but still disables Delete, because any previous selection is dropped.
    /// </summary>
    private void RefreshCurrentSetting(InputMap inputMap)
    {
        if (inputMap != null)
        {
            listViewCurrentSetting.Clear();
            int KeyColumnWidth = (int)(listViewCurrentSetting.Width * 0.4);
            listViewCurrentSetting.Columns.Add(resources.GetString("listViewCurrentSetting.Columns.Key"), KeyColumnWidth);
            listViewCurrentSetting.Columns.Add(resources.GetString("listViewCurrentSetting.Columns.Action"), (listViewCurrentSetting.Width - KeyColumnWidth));
            listViewCurrentSetting.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.None);
            listViewCurrentSetting.Columns[1].AutoResize(ColumnHeaderAutoResizeStyle.None);
            Keystroke[] keys = inputMap.Keys();
            if ((keys != null) && (keys.Length != 0))
            {
                foreach (Keystroke keystroke in keys)
                {
                    AddItemInCurrentSetting(inputMap, keystroke);
                }
            }
            // Inherited entries: each parent's keystrokes are listed only if neither the shown map
            // nor an ancestor nearer to it defines the same keystroke. Example: the child maps
            // Ctrl+C, and the parent maps Ctrl+C and Ctrl+V. The list shows the child's Ctrl+C and
            // then only Ctrl+V from the parent.
            var parent = inputMap.Parent;
            var seperators = new List<InputMap>();
            seperators.Add(inputMap);
            while (parent != null)
            {
                var parentKeys = parent.Keys();
                if ((parentKeys != null) && (parentKeys.Length != 0))
                {
                    foreach (Keystroke keystroke in parentKeys)
                    {
                        bool flag = false;
                        for (int i = 0; i < seperators.Count; i++)
                        {
                            var seperatorsKeys = seperators[i].Keys();
                            if (IsExistKeyInKeystrokes(keystroke, seperatorsKeys))
                            {
                                flag = true;
                                break;
                            }
                        }
                        if (!flag)
                        {
                            // Inherited rows take their action text from FindMatchingAction on the
                            // shown map, not on the parent where the key was found.
                            AddItemInCurrentSetting(inputMap, keystroke);
                        }
                    }
                }
                seperators.Add(parent);
                parent = parent.Parent;
            }
        }
        buttonDelete.Enabled = false;
    }

    /// <summary>
    /// Linear search using Keystroke equality; a null or empty array returns false.
    /// </summary>
    private bool IsExistKeyInKeystrokes(Keystroke keystroke, Keystroke[] keystrokes)
    {
        if ((keystrokes == null) || (keystrokes.Length == 0))
        {
            return false;
        }
        int length = keystrokes.Length;
        {
            for (int i = 0; i < length; i++)
            {
                if (keystrokes[i] == keystroke)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Formats a row as key text plus action. A keystroke with KeyCode 0 is a character keystroke,
    /// turned into Keys through GetKeysFromChar. KeysConverter output such as Ctrl+C becomes Ctrl +
    /// C, the spaced form GetKeystroke looks for when parsing the row back.
    /// </summary>
    private void AddItemInCurrentSetting(InputMap inputMap, Keystroke keystroke)
    {
        string keystrokeString = string.Empty;
        var kc = new KeysConverter();
        if (keystroke.KeyCode == 0)
        {
            Keys keys = InputMapPersistence.GetKeysFromChar(keystroke.KeyChar);
            keystrokeString = kc.ConvertToString(keys).Replace("+", " + ");
        }
        else
        {
            keystrokeString = kc.ConvertToString(keystroke.KeyCode | keystroke.Modifiers).Replace("+", " + ");
        }
        this.listViewCurrentSetting.Items.Add(new ListViewItem(new string[] { keystrokeString, inputMap.FindMatchingAction(keystroke).ToString() }));
    }

    /// <summary>
    /// Expects a name of the form Mode_OperationMode, such as WhenFocused_ReadOnly. Any other
    /// number of underscore-separated parts is ignored.
    /// </summary>
    private void LoadInputMap(string file, InputMap inputMap)
    {
        string[] strArray = file.Split(new char[] { '_' });
        if (strArray.Length == 2)
        {
            InputMapMode iMapMode = Str2IMapMode(strArray[0]);
            OperationMode oMode = Str2OpMode(strArray[1]);
            AddInputMapInSuitableMap(iMapMode, oMode, inputMap);
        }
    }

    /// <summary>
    /// An unrecognized text falls back to WhenAncestorOfFocused, just as Str2OpMode falls back to
    /// Normal.
    /// </summary>
    private InputMapMode Str2IMapMode(string strIMapMode)
    {
        switch (strIMapMode)
        {
            case "WhenAncestorOfFocused":
                return InputMapMode.WhenAncestorOfFocused;

            case "WhenFocused":
                return InputMapMode.WhenFocused;
        }
        return InputMapMode.WhenAncestorOfFocused;
    }

    private OperationMode Str2OpMode(string strOpMode)
    {
        switch (strOpMode)
        {
            case "ExtendedSelect":
                return OperationMode.ExtendedSelect;

            case "MultiSelect":
                return OperationMode.MultiSelect;

            case "Normal":
                return OperationMode.Normal;

            case "ReadOnly":
                return OperationMode.ReadOnly;

            case "RowMode":
                return OperationMode.RowMode;

            case "SingleSelect":
                return OperationMode.SingleSelect;
        }
        return OperationMode.Normal;
    }

    private void AddInputMapInSuitableMap(InputMapMode iMapMode, OperationMode opMode, InputMap inputMap)
    {
        this.ralraNo1.SetInputMap(iMapMode, opMode, inputMap);
    }

    /// <summary>
    /// The mode radio selects the map for the current mode pair; otherwise the shape-focus map is
    /// shown. Both come from ralraNo1, never from the original spread.
    /// </summary>
    private InputMap GetShownInputMap()
    {
        if (radioUseMode.Checked)
        {
            return GetShownInputMap(_FormSpreadInputMapMode, _FormSpreadOperationMode);
        }
        return this.ralraNo1.GetInputMapWhenShapeHasFocus();
    }

    private InputMap GetShownInputMap(InputMapMode iMapMode, OperationMode opMode)
    {
        return ralraNo1.GetInputMap(iMapMode, opMode);
    }

    /// <summary>
    /// Trim is needed because splitting Ctrl + Shift + A on '+' leaves spaces around each token.
    /// Unknown text adds no modifier.
    /// </summary>
    private Keys GetControlKey(string strKey)
    {
        switch (strKey.Trim())
        {
            case "Ctrl":
                return Keys.Control;

            case "Shift":
                return Keys.Shift;

            case "Alt":
                return Keys.Alt;
        }
        return Keys.None;
    }

    /// <summary>
    /// Rebuilds an InputMap from the list rows, parsing each key text with GetKeystroke. Returns
    /// null unless both columns exist and there is at least one row.
    /// </summary>
    private InputMap CreateInputMap()
    {
        if ((this.listViewCurrentSetting.Columns.Count == 2) && (this.listViewCurrentSetting.Items.Count > 0))
        {
            var inputMap = new InputMap();
            foreach (ListViewItem item in this.listViewCurrentSetting.Items)
            {
                string str = item.SubItems[0].Text;
                string str2 = item.SubItems[1].Text;
                var keystroke = GetKeystroke(str);
                inputMap.PutMatching(keystroke, str2);
            }
            return inputMap;
        }
        return null;
    }

    /// <summary>
    /// Parses row text back into a Keystroke, the reverse of AddItemInCurrentSetting. Ctrl + Shift
    /// + Delete splits into three tokens: the last becomes the key code through KeysConverter, and
    /// the others are ORed as Control and Shift. Empty text gives a default Keystroke.
    /// </summary>
    private Keystroke GetKeystroke(string strTextbox)
    {
        if (string.IsNullOrEmpty(strTextbox))
        {
            return new Keystroke();
        }
        var kc = new KeysConverter();
        Keystroke keystroke;
        Keys kyCode = Keys.None;
        Keys kyModifiers = Keys.None;
        char chKeyChar = '\0';
        if (strTextbox.Contains(" + "))
        {
            string[] strKeys = strTextbox.Split('+');
            kyCode = (Keys)kc.ConvertFromString(strKeys[strKeys.Length - 1]);
            for (int i = 0; i < (strKeys.Length - 1); i++)
            {
                kyModifiers |= this.GetControlKey(strKeys[i]);
            }
        }
        else
        {
            // Text with no spaced plus is a single key. If KeysConverter rejects it and it is one
            // character long, it becomes a character keystroke with no modifiers.
            try
            {
                kyCode = (Keys)kc.ConvertFromString(strTextbox);
            }
            catch
            {
                if (strTextbox.Length == 1)
                {
                    chKeyChar = strTextbox[0];
                }
            }
            kyModifiers = Keys.None;
        }
        if (chKeyChar == '\0')
            keystroke = new Keystroke(kyCode, kyModifiers);
        else
            keystroke = new Keystroke(chKeyChar);

        return keystroke;
    }

    /// <summary>
    /// Loads every map in the file into ralraNo1's active view and refreshes the list. Any
    /// exception shows the load-error message instead.
    /// </summary>
    private void LoadKeyFromFile(string strFileName)
    {
        try
        {
            InputMapPersistence.LoadAllInputMapsFromFile(strFileName, ralraNo1.ActiveView);
            RefreshCurrentSetting(GetShownInputMap());
        }
        catch
        {
            LoadKeyFromFile_Error(strFileName);
        }
    }

    private void LoadKeyFromFile_Error(string strFileName)
    {
        var messageBoxText = resources.GetString("message.NotifyLoadFileError");
        MessageBox.Show(messageBoxText, Text);
    }

    /// <summary>
    /// The form always opens in the edit layout with Cancel focused.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        ChangeFormSize(false);
    }

    /// <summary>
    /// buttonPreview has DialogResult Cancel from the designer, so without StayFormOpen the click
    /// would close the modal form. OnClosing uses the flag to cancel that close.
    /// </summary>
    private void buttonPreview_Click(object sender, EventArgs e)
    {
        this.StayFormOpen = true;
        ChangeFormSize(true);
    }

    /// <summary>
    /// Shows the preview column and Edit button in preview mode, and hides the editing panels and
    /// the Load, Reset, Preview and Save buttons. The 100% column style moves from column 0 to
    /// column 3 and back, so the visible column takes the free width.
    /// </summary>
    private void ChangeFormSize(bool previewMode)
    {
        tableLayoutPanel10.Visible = btnEdit.Visible = previewMode;
        buttonLoadInputMap.Visible = buttonReset.Visible = buttonPreview.Visible = tableLayoutPanel8.Visible = tableLayoutPanel4.Visible = buttonSave.Visible = !previewMode;
        if (previewMode)
        {
            tableLayoutPanelFunction.ColumnStyles[0] = new ColumnStyle();
            tableLayoutPanelFunction.ColumnStyles[3] = new ColumnStyle(SizeType.Percent, 100f);
            ActiveControl = listViewCurrentSetting;
        }
        else
        {
            ActiveControl = buttonCancel;
            tableLayoutPanelFunction.ColumnStyles[3] = new ColumnStyle();
            tableLayoutPanelFunction.ColumnStyles[0] = new ColumnStyle(SizeType.Percent,100f);
        }
        tableLayoutPanelFunction.Size = ClientSize;
    }

    /// <summary>
    /// Writes every map of ralraNo1's active view; false means the persistence call reported
    /// failure.
    /// </summary>
    private bool SaveInputMapToFile(string strFileName)
    {
        return InputMapPersistence.SaveAllInputMaps(strFileName, this.ralraNo1.ActiveView);
    }

    /// <summary>
    /// btnEdit also carries DialogResult Cancel, so StayFormOpen_BrowseMode keeps the form open
    /// while the layout returns to editing.
    /// </summary>
    private void btnEdit_Click(object sender, EventArgs e)
    {
        StayFormOpen_BrowseMode = true;
        ChangeFormSize(false);
    }

    /// <summary>
    /// Shows the shape-focus map. On each sheet it adds two RectangleShape objects at (5,1) and
    /// (5,3) and removes that sheet's two named text box controls; RefreshSheet clears the shapes
    /// again when the mode radio is chosen.
    /// </summary>
    private void radioButtonWhenShapeHasFocus_CheckedChanged(object sender, EventArgs e)
    {
        if (radioButtonWhenShapeHasFocus.Checked)
        {
            RefreshCurrentSetting(ralraNo1.GetInputMapWhenShapeHasFocus());
            RefreshActionListMode(true);
            for (int i = 0; i < ralraNo1.Sheets.Count; i++)
            {
                SheetView sheetView = ralraNo1.Sheets[i];
                sheetView.AddShape(new RectangleShape(), 5, 1);
                sheetView.AddShape(new RectangleShape(), 5, 3);
                sheetView.RemoveControl("TextBox" + (2 * i).ToString());
                sheetView.RemoveControl("TextBox" + ((2 * i) + 1).ToString());
            }
        }
    }

    /// <summary>
    /// StayFormOpen_ResetInputMap stays false, so the close still passes through ProcessClosing and
    /// its unsaved-changes prompt.
    /// </summary>
    private void buttonCancel_Click(object sender, EventArgs e)
    {
        StayFormOpen_ReCreateNewSpread = true;
        Close();
    }

    private void buttonHelp_Click(object sender, EventArgs e)
    {
        RalraNo.DisplayHelp(this, SpreadResources.ResourceStrings2.GetString("Help_Url_Suffix.SDimeditor"), null, null);
    }

    /// <summary>
    /// The flag must be set before Close so that OnClosing does not prompt about the changes
    /// SaveContentToSpread has just written.
    /// </summary>
    private void buttonOK_Click(object sender, EventArgs e)
    {
        StayFormOpen_ResetInputMap = true;
        SaveContentToSpread();
        Close();
    }

    /// <summary>
    /// Flattens a map and its parents into one new map without a parent. Null input returns null.
    /// </summary>
    private InputMap CopyInputMap(InputMap inputmap)
    {
        if (inputmap == null) return null;

        var newInputMap = new InputMap();
        var parent = inputmap.Parent;
        var seperators = new List<InputMap>();
        seperators.Add(inputmap);
        while (parent != null)
        {
            seperators.Add(parent);
            parent = parent.Parent;
        }
        int count = seperators.Count;
        // Maps are copied root first, so entries of nearer maps are put later. If the parent maps
        // Ctrl+C to Copy and the child maps it to X, X is put after Copy for Ctrl+C.
        for (int i = count - 1; i >= 0; i--)
        {
            var map = seperators[i];
            var keystrokes = map.Keys();
            for (int index = keystrokes.Length, j = 0; j < index; j++)
            {
                var keystroke = keystrokes[j];
                newInputMap.PutMatching(keystroke, map.FindMatchingAction(keystroke));
            }
        }
        return newInputMap;
    }

    /// <summary>
    /// Writes each mode and operation-mode pair, then the child-focus and shape-focus maps, from
    /// ralraNo1 into the original spread. The mode arguments in the last two calls are not used,
    /// because the flags select the focus maps.
    /// </summary>
    private void SaveContentToSpread()
    {
        foreach (OperationMode operationMode in Enum.GetValues(typeof(OperationMode)))
        {
            foreach (InputMapMode inputMapMode in Enum.GetValues(typeof(InputMapMode)))
                AssignInputMap(false, false, inputMapMode, operationMode);
        }
        AssignInputMap(true, false, InputMapMode.WhenFocused, OperationMode.Normal);
        AssignInputMap(false, true, InputMapMode.WhenFocused, OperationMode.Normal);
    }

    /// <summary>
    /// Pairs the editor's map with the original spread's map of the same kind and hands both to
    /// SetRelation.
    /// </summary>
    private void AssignInputMap(bool forChildHasFocus, bool forShapeHasFocus, InputMapMode iMapMode, OperationMode opMode)
    {
        InputMap inputMap = null;
        InputMap map2 = null;
        if (forChildHasFocus)
        {
            inputMap = ralraNo1.GetInputMapWhenChildHasFocus();
            map2 = _FormSpread.GetInputMapWhenChildHasFocus();
        }
        else if (forShapeHasFocus)
        {
            inputMap = ralraNo1.GetInputMapWhenShapeHasFocus();
            map2 = _FormSpread.GetInputMapWhenShapeHasFocus();
        }
        else
        {
            inputMap = GetShownInputMap(iMapMode, opMode);
            map2 = _FormSpread.GetInputMap(iMapMode, opMode);
        }
        SetRelation(inputMap, map2, forChildHasFocus, forShapeHasFocus, iMapMode, opMode);
    }

    /// <summary>
    /// Copies one edited map into the original spread in three ways, depending on the destination's
    /// parent. Returns at once when both maps are null.
    /// </summary>
    private void SetRelation(InputMap Src_InputMap, InputMap Dest_InputMap, bool forChildHasFocus, bool forShapeHasFocus, InputMapMode iMapMode, OperationMode opMode)
    {
        if ((Src_InputMap == null) && (Dest_InputMap == null)) return;

        // With no destination, or a destination without a parent, the editor's map object itself
        // is assigned, so afterwards both spreads hold the same instance. A map with no keys
        // through AllKeys is assigned as null.
        if ((Dest_InputMap == null) || (Dest_InputMap.Parent == null))
        {
            var keystrokes = Src_InputMap.AllKeys();
            bool bIsNull = (keystrokes == null) || (keystrokes.Length == 0);
            if (forChildHasFocus)
            {
                this._FormSpread.SetInputMapWhenChildHasFocus(bIsNull ? null : Src_InputMap);
                return;
            }

            if (forShapeHasFocus)
            {
                this._FormSpread.SetInputMapWhenShapeHasFocus(bIsNull ? null : Src_InputMap);
                return;
            }

            this._FormSpread.SetInputMap(iMapMode, opMode, bIsNull ? null : Src_InputMap);
            return;
        }

        // With equal parents the destination object is kept: it is cleared, its parent link stays,
        // and only the source's own keys are copied in. An empty source leaves it cleared.
        if (InputMapPersistence.AreInputMapsEqual(Src_InputMap.Parent, Dest_InputMap.Parent))
        {
            Dest_InputMap.Clear();
            var keystrokes = Src_InputMap.Keys();
            if ((keystrokes != null) && (keystrokes.Length != 0))
            {
                for (int i = keystrokes.Length, j = 0; j < i; j++)
                {
                    Keystroke keystroke3 = keystrokes[j];
                    Dest_InputMap.PutMatching(keystroke3, Src_InputMap.FindMatchingAction(keystroke3));
                }
                return;
            }
        }
        else
        {
            // With different parents the flattened copy replaces the destination, so the parent
            // chain is not carried over.
            var inputMap = CopyInputMap(Src_InputMap);
            if (forChildHasFocus)
            {
                _FormSpread.SetInputMapWhenChildHasFocus(inputMap);
                return;
            }
            if (forShapeHasFocus)
            {
                _FormSpread.SetInputMapWhenShapeHasFocus(inputMap);
                return;
            }

            _FormSpread.SetInputMap(iMapMode, opMode, inputMap);
        }
    }

    /// <summary>
    /// Finds the smallest positive number not used by an inputmapN.imp file in _RootFolder, or -1
    /// without a folder. Files whose remaining text is not a positive integer are ignored.
    /// </summary>
    private int GetLoadableIndex()
    {
        if (string.IsNullOrEmpty(_RootFolder)) return -1;

        int loadAbleIndex = 0;
        var arrFiles = Directory.GetFiles(_RootFolder, "*.imp");
        List<int> saveIndex = new List<int>();
        for (int i = 0; i < arrFiles.Length; i++)
        {
            string fileName = arrFiles[i];

            if (fileName.EndsWith(InputMapExtension))
            {
                fileName = arrFiles[i].Replace(_RootFolder + ImportFileName, "");
                fileName = fileName.Replace(InputMapExtension, "");

                int index = 0;
                if (int.TryParse(fileName, out index) && index > 0)
                {
                    saveIndex.Add(index);
                }
            }
        }

        if (saveIndex.Count > 0)
        {
            // Exchange sort into ascending order.
            for (int i = 0; i < saveIndex.Count - 1; i++)
            {
                for (int j = i + 1; j < saveIndex.Count; j++)
                {
                    if (saveIndex[i] > saveIndex[j])
                    {
                        int temp = saveIndex[i];
                        saveIndex[i] = saveIndex[j];
                        saveIndex[j] = temp;
                    }
                }
            }

            // Looks for the first gap. For files 1, 2 and 4, prev goes 1 and then 2, and 4 is not
            // 3, so 3 is returned. If the lowest number is above 1, as in 2 and 3, the answer is
            // 1.
            int prevIndex = saveIndex[0];
            if (prevIndex > 1)
            {
                loadAbleIndex = 1;
            }
            else
            {
                for (int i = 1; i < saveIndex.Count; i++)
                {
                    if (prevIndex != saveIndex[i] - 1)
                    {
                        loadAbleIndex = prevIndex + 1;
                        break;
                    }
                    prevIndex = saveIndex[i];
                }
            }
        }

        // With no gap the next number after the largest is used: 1 and 2 give 3, and no files give
        // 1.
        if (loadAbleIndex == 0)
        {
            loadAbleIndex = (saveIndex.Count > 0) ? saveIndex[saveIndex.Count - 1] + 1 : 1;
        }
        return loadAbleIndex;
    }

    private void buttonSave_Click(object sender, EventArgs e)
    {
        SaveButtonClick();
    }

    /// <summary>
    /// Proposes a generated name in _RootFolder when nothing was loaded, otherwise the loaded path.
    /// It appends the extension if missing and shows an error box when saving reports failure or
    /// throws.
    /// </summary>
    private void SaveButtonClick()
    {
        try
        {
            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.Filter = resources.GetString("DialogueInputMapFileFilter.Text");
            saveFileDialog.Title = resources.GetString("saveDialog.Title");
            saveFileDialog.DefaultExt = InputMapExtension;

            if (string.IsNullOrEmpty(strFileName) && !string.IsNullOrEmpty(_RootFolder))
            {
                saveFileDialog.FileName = ImportFileName + GetLoadableIndex().ToString() + InputMapExtension;
                saveFileDialog.InitialDirectory = _RootFolder;
            }
            else
            {
                saveFileDialog.FileName = strFileName;
            }

            if ((saveFileDialog.ShowDialog() == DialogResult.OK) && (saveFileDialog.FileName != ""))
            {
                string fileName = saveFileDialog.FileName;
                if (!fileName.EndsWith(InputMapExtension))
                {
                    fileName = fileName + InputMapExtension;
                }
                if (!SaveInputMapToFile(fileName))
                {
                    MessageBox.Show(resources.GetString("message.SaveError"), resources.GetString("message.SaveErrorTitle"));
                }
            }
        }
        catch (Exception exception)
        {
            MessageBox.Show(exception.Message);
        }
    }

    private void buttonReset_Click(object sender, EventArgs e)
    {
        buttonReset_Inner();
    }

    /// <summary>
    /// Center resets ralraNo1's maps to the Default set; End would use the ExcelCompatibility set,
    /// and Start re-clones the original spread.
    /// </summary>
    private void buttonReset_Inner()
    {
        UpdateInputMapChanged(true, Placement2.Center, null);
    }

    /// <summary>
    /// With isReset true the maps are replaced according to the Placement2 value and the loaded
    /// file name is forgotten. Otherwise a non-empty path is loaded and remembered. Either way the
    /// list is refreshed and Reset is re-enabled only if the maps differ from the defaults.
    /// </summary>
    private void UpdateInputMapChanged(bool isReset, Placement2 inputMapChanged, string strFullPath)
    {
        if (isReset)
        {
            switch (inputMapChanged)
            {
                case Placement2.Center:
                    ralraNo1.ActiveView.ResetInputMapsWithLegacy(SpreadView.SetInputMapOption.Default);
                    break;
                case Placement2.End:
                    ralraNo1.ActiveView.ResetInputMapsWithLegacy(SpreadView.SetInputMapOption.ExcelCompatibility);
                    break;
                case Placement2.Start:
                    SetInputMapModeIsEqualToSpreadInputMapMode();
                    break;
            }
            _InputMapChanged = inputMapChanged;
            this.strFileName = null;
        }
        else if (!string.IsNullOrEmpty(strFullPath))
        {
            LoadKeyFromFile(strFullPath);
            this.strFileName = strFullPath;
        }
        RefreshCurrentSetting(GetShownInputMap());
        buttonReset.Enabled = !AreEqual(ralraNo1);
    }

    /// <summary>
    /// Builds the keystroke from the keyboard box, or from the key list and modifier boxes in list
    /// mode, and maps it to the selected action in the shown map of ralraNo1.
    /// </summary>
    private void buttonAdd_Click(object sender, EventArgs e)
    {
        var actionMap = listViewAction.SelectedItems[0].SubItems[0].Text;
        var lvSetting = listViewCurrentSetting.Items;
        int count = lvSetting.Count;
        string strKeyboard = string.Empty;
        Keystroke keystroke;
        keystroke = new Keystroke();
        Keys kyModifiers = Keys.None;
        Keys kyCode = Keys.None;
        if (radioButtonSelectByKeyboard.Checked)
        {
            keystroke = textBoxKeyboard.LastKeystroke;
            strKeyboard = textBoxKeyboard.Text;
        }
        else
        {
            strKeyboard = (checkBoxCtrl.Checked ? "Ctrl + " : string.Empty) + (checkBoxShift.Checked ? "Shift + " : string.Empty) + (checkBoxAlt.Checked ? "Alt + " : string.Empty) + comboBoxKeyList.SelectedItem.ToString();
            kyModifiers |= (checkBoxCtrl.Checked ? Keys.Control : Keys.None);
            kyModifiers |= (checkBoxAlt.Checked ? Keys.Alt : Keys.None);
            kyModifiers |= (checkBoxShift.Checked ? Keys.Shift : Keys.None);
            var selectedWithKeyList = comboBoxKeyList.SelectedItem;
            kyCode = selectedWithKeyList == null ? Keys.None : (Keys)selectedWithKeyList;
            keystroke = new Keystroke(kyCode, kyModifiers);
        }

        // A zero KeyCode is rejected with the add-key error, for example keyboard mode with no
        // captured key.
        if ((keystroke.KeyCode) != 0)
        {
            InputMap inputMap = GetShownInputMap();
            inputMap.PutMatching(keystroke, actionMap);

            RefreshCurrentSetting(inputMap);
            buttonReset.Enabled = !AreEqual(ralraNo1);
            return;
        }
        MessageBox.Show(resources.GetString("message.AddKeyError"), Text);
    }

    /// <summary>
    /// Removes the mapping of each selected row from the shown map.
    /// </summary>
    private void buttonDelete_Click()
    {
        if (this.listViewCurrentSetting.SelectedIndices.Count > 0)
        {
            int count = 0;
            var inputMap = GetShownInputMap();
            // Indices are visited from last to first so RemoveAt does not shift rows not yet
            // visited: with rows 1 and 3 selected, 3 is removed before 1.
            for (int i = listViewCurrentSetting.SelectedIndices.Count - 1; i >= 0; i--)
            {
                int index = listViewCurrentSetting.SelectedIndices[i];
                ListViewItem item = listViewCurrentSetting.Items[index];
                string str = item.SubItems[0].Text;
                Keystroke keystroke = GetKeystroke(str);
                bool bFound = false;
                if (inputMap.RemoveAction(keystroke, inputMap.FindMatchingAction(keystroke), true, ref bFound))
                {
                    listViewCurrentSetting.Items.RemoveAt(index);
                    count++;
                }
                else if (str.Length == 1)
                {
                    keystroke = new Keystroke(str[0]);
                    if (inputMap.RemoveAction(keystroke, inputMap.FindMatchingAction(keystroke), true, ref bFound))
                    {
                        count++;
                    }
                    else
                    {
                        MessageBox.Show(resources.GetString("message.DeleteError"), Text);
                    }
                }
                else
                {
                    MessageBox.Show(resources.GetString("message.DeleteError"), Text);
                }
            }
            if (count > 0)
            {
                this.buttonReset.Enabled = !this.AreEqual(this.ralraNo1);
                RefreshCurrentSetting(inputMap);
            }
        }
    }

    private void buttonDelete_Click(object sender, EventArgs e)
    {
        buttonDelete_Click();
    }

    /// <summary>
    /// Switching the operation mode forces the mode radio on, refreshes the shown map, applies the
    /// mode to every preview sheet and updates the action list. Any exception is shown in a message
    /// box.
    /// </summary>
    private void comboBoxOperationMode_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            radioUseMode.Checked = true;
            _FormSpreadOperationMode = (OperationMode)(comboBoxOperationMode.SelectedItem);
            RefreshCurrentSetting(this.GetShownInputMap());
            this.RefreshSheet();
            RefreshActionListMode(true);
        }
        catch (Exception err)
        {
            MessageBox.Show(err.Message, Text);
        }
    }

    /// <summary>
    /// Like the operation-mode handler, but the preview sheets are left alone because their
    /// operation mode does not change.
    /// </summary>
    private void comboBoxInputMapMode_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            radioUseMode.Checked = true;
            _FormSpreadInputMapMode = ((InputMapMode)comboBoxInputMapMode.SelectedItem);
            this.RefreshCurrentSetting(this.GetShownInputMap());
            RefreshActionListMode(true);
        }
        catch (Exception err)
        {
            MessageBox.Show(err.Message, Text);
        }
    }

    private void comboBoxKeyList_SelectedIndexChanged(object sender, EventArgs e)
    {
        this.radioButtonSelectByList.Checked = true;
    }

    /// <summary>
    /// Applies the selected operation mode to each preview sheet, clears the shapes added in
    /// shape-focus mode and removes the two named text box controls per sheet.
    /// </summary>
    private void RefreshSheet()
    {
        for (int i = 0; i < ralraNo1.Sheets.Count; i++)
        {
            SheetView sheetView = this.ralraNo1.Sheets[i];
            sheetView.OperationMode = this._FormSpreadOperationMode;
            sheetView.DrawingContainer.ClearShapes();
            sheetView.RemoveControl("TextBox" + (2 * i).ToString());
            sheetView.RemoveControl("TextBox" + ((2 * i) + 1).ToString());
        }
    }

    private void radioUseMode_CheckedChanged(object sender, EventArgs e)
    {
        if (radioUseMode.Checked)
        {
            RefreshCurrentSetting(this.GetShownInputMap());
            this.RefreshSheet();
        }
    }

    /// <summary>
    /// Entering keyboard mode enables Add only when an action is selected and a keystroke with a
    /// nonzero KeyCode has been captured.
    /// </summary>
    private void radio_key_by_keyboard_CheckedChanged(object sender, EventArgs e)
    {
        if (radioButtonSelectByKeyboard.Checked)
        {
            this.buttonAdd.Enabled = (listViewAction.SelectedIndices.Count > 0) && (this.textBoxKeyboard.LastKeystroke.KeyCode != 0);
        }
    }

    private void radio_key_by_list_CheckedChanged(object sender, EventArgs e)
    {
        if (radioButtonSelectByList.Checked)
        {
            this.buttonAdd.Enabled = listViewAction.SelectedIndices.Count > 0;
        }
    }

    /// <summary>
    /// Also wired to the three modifier check boxes, so changing a modifier switches key entry to
    /// list mode.
    /// </summary>
    private void comboBoxKeyList_Click(object sender, EventArgs e)
    {
        radioButtonSelectByList.Checked = true;
    }

    /// <summary>
    /// Clones every map of the original spread into ralraNo1 so edits stay local until saved. A
    /// null mode map becomes an empty InputMap, while null child-focus and shape-focus maps stay
    /// null.
    /// </summary>
    private void SetInputMapModeIsEqualToSpreadInputMapMode()
    {
        InputMap inputMap;
        foreach (InputMapMode iMapMode in Enum.GetValues(typeof(InputMapMode)))
        {
            foreach (OperationMode oMode in Enum.GetValues(typeof(OperationMode)))
            {
                inputMap = _FormSpread.GetInputMap(iMapMode, oMode);
                ralraNo1.SetInputMap(iMapMode, oMode, inputMap == null ? new InputMap() : inputMap.CloneMap());
            }
        }
        inputMap = _FormSpread.GetInputMapWhenChildHasFocus();
        ralraNo1.SetInputMapWhenChildHasFocus(inputMap == null ? null : inputMap.CloneMap());
        inputMap = _FormSpread.GetInputMapWhenShapeHasFocus();
        ralraNo1.SetInputMapWhenShapeHasFocus(inputMap == null ? null : inputMap.CloneMap());
    }

    /// <summary>
    /// Typing in the keystroke box switches to keyboard mode and re-checks whether Add can be
    /// enabled.
    /// </summary>
    private void textBoxKeyboard_TextChanged(object sender, EventArgs e)
    {
        radioButtonSelectByKeyboard.Checked = true;
        buttonAdd.Enabled = (listViewAction.SelectedIndices.Count > 0) && (textBoxKeyboard.LastKeystroke.KeyCode != 0);
    }

    private void checkBoxShowAllAction_CheckedChanged(object sender, EventArgs e)
    {
        RefreshActionListMode(false);
    }

    /// <summary>
    /// The load dialog opens in _RootFolder only when nothing was loaded yet. A chosen file goes
    /// through UpdateInputMapChanged, which loads it and records the path.
    /// </summary>
    private void buttonLoad_Click_1(object sender, EventArgs e)
    {
        var openFileDialog = new OpenFileDialog();
        openFileDialog.Filter = resources.GetString("DialogueInputMapFileFilter.Text");
        openFileDialog.Title = resources.GetString("loadInputMapForm.Title");
        openFileDialog.DefaultExt = InputMapExtension;
        if (string.IsNullOrEmpty(strFileName) && !string.IsNullOrEmpty(_RootFolder))
        {
            openFileDialog.InitialDirectory = _RootFolder;
        }
        DialogResult result = openFileDialog.ShowDialog();
        if (result == System.Windows.Forms.DialogResult.OK)
        {
            UpdateInputMapChanged(false, Placement2.Center, openFileDialog.FileName);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout. SetAccessibility and InitializeResource later replace the TabIndex and Text
    /// values set here. The four columns of tableLayoutPanelFunction hold the editing panel, the
    /// Add/Delete buttons, the current-setting list and the preview, with columns 0 and 3 sized by
    /// percent for ChangeFormSize to swap.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputMapEditorForm));
            this.tableLayoutPanelFunction = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.gbInputMap = new System.Windows.Forms.GroupBox();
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
            this.panelSelectByList = new System.Windows.Forms.TableLayoutPanel();
            this.checkBoxShift = new System.Windows.Forms.CheckBox();
            this.checkBoxCtrl = new System.Windows.Forms.CheckBox();
            this.checkBoxAlt = new System.Windows.Forms.CheckBox();
            this.groupBoxAction = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.listViewAction = new System.Windows.Forms.ListView();
            this.checkBoxShowAllAction = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.tableLayoutPanel11 = new System.Windows.Forms.TableLayoutPanel();
            this.grpCurrentSetting = new System.Windows.Forms.GroupBox();
            this.listViewCurrentSetting = new System.Windows.Forms.ListView();
            this.buttonPreview = new System.Windows.Forms.Button();
            this.tableLayoutPanel10 = new System.Windows.Forms.TableLayoutPanel();
            this.labelPreview = new System.Windows.Forms.Label();
            this.ralraNo1 = new FarPoint.Win.Spread.RalraNo();
            this.ralraNo1_Sheet1 = new FarPoint.Win.Spread.SheetView();
            this.panelFunction = new System.Windows.Forms.TableLayoutPanel();
            this.buttonReset = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.buttonLoadInputMap = new System.Windows.Forms.Button();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.tableLayoutPanelFunction.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.gbInputMap.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.groupBoxKeyCode.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.panelSelectByList.SuspendLayout();
            this.groupBoxAction.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.tableLayoutPanel8.SuspendLayout();
            this.tableLayoutPanel11.SuspendLayout();
            this.grpCurrentSetting.SuspendLayout();
            this.tableLayoutPanel10.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ralraNo1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ralraNo1_Sheet1)).BeginInit();
            this.panelFunction.SuspendLayout();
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
            this.buttonLoadInputMap.Click += new System.EventHandler(this.buttonLoad_Click_1);
            // 
            // buttonReset
            // 
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.Size = new System.Drawing.Size(80, 24);
            this.buttonReset.TabIndex = 29;
            this.buttonReset.Text = "Reset";
            this.buttonReset.AutoSize = true;
            this.buttonReset.UseVisualStyleBackColor = true;
            this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
            // 
            // buttonSave
            // 
            this.buttonSave.Size = new System.Drawing.Size(80, 24);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.TabIndex = 28;
            this.buttonSave.Text = "Save";
            this.buttonSave.AutoSize = true;
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Size = new System.Drawing.Size(80, 24);
            this.btnEdit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.TabIndex = 20;
            this.btnEdit.Text = "<< Edit";
            this.btnEdit.AutoSize = true;
            this.btnEdit.UseVisualStyleBackColor = true;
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
            // ralraNo1
            // 
            this.ralraNo1.AccessibleDescription = "ralraNo1, Sheet1, Row 0, Column 0, ";
            this.ralraNo1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ralraNo1.Location = new System.Drawing.Point(0, 0);
            this.ralraNo1.Name = "ralraNo1";
            this.ralraNo1.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.ralraNo1_Sheet1});
            this.ralraNo1.Size = new System.Drawing.Size(420, 515);
            this.ralraNo1.TabIndex = 2;
            this.ralraNo1.SpreadScaleMode = FarPoint.Win.Spread.ScaleMode.ZoomDpiSupport;
            this.ralraNo1_Sheet1.Reset();
            this.ralraNo1_Sheet1.SheetName = "Sheet1";
            this.ralraNo1_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.ralraNo1_Sheet1.ColumnFooter.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.ralraNo1_Sheet1.ColumnFooter.DefaultStyle.Parent = "ColumnFooterEnhanced";
            this.ralraNo1_Sheet1.ColumnHeader.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.ralraNo1_Sheet1.ColumnHeader.DefaultStyle.Parent = "ColumnHeaderEnhanced";
            this.ralraNo1_Sheet1.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.ralraNo1_Sheet1.RowHeader.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.ralraNo1_Sheet1.RowHeader.DefaultStyle.Parent = "RowHeaderEnhanced";
            this.ralraNo1_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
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
            this.buttonPreview.Anchor = (AnchorStyles.Right | AnchorStyles.Bottom);
            this.buttonPreview.Size = new System.Drawing.Size(100, 23);
            this.buttonPreview.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonPreview.Name = "buttonPreview";
            this.buttonPreview.TabIndex = 12;
            this.buttonPreview.Text = "Preview >>";
            this.buttonPreview.AutoSize = true;
            this.buttonPreview.UseVisualStyleBackColor = true;
            // 
            // grpCurrentSetting
            // 
            this.grpCurrentSetting.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpCurrentSetting.Controls.Add(this.listViewCurrentSetting);
            this.grpCurrentSetting.Name = "grpCurrentSetting";
            this.grpCurrentSetting.Size = new System.Drawing.Size(360, 615);
            this.grpCurrentSetting.TabIndex = 43;
            this.grpCurrentSetting.TabStop = false;
            this.grpCurrentSetting.Text = "Current Setting";
            this.grpCurrentSetting.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // listViewCurrentSetting
            // 
            this.listViewCurrentSetting.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewCurrentSetting.FullRowSelect = true;
            this.listViewCurrentSetting.Name = "listViewCurrentSetting";
            this.listViewCurrentSetting.TabIndex = 7;
            this.listViewCurrentSetting.UseCompatibleStateImageBehavior = false;
            this.listViewCurrentSetting.View = System.Windows.Forms.View.Details;
            this.listViewCurrentSetting.Margin = new Padding(12);
            // 
            // buttonDelete
            // 
            this.buttonDelete.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(80, 24);
            this.buttonDelete.TabIndex = 24;
            this.buttonDelete.Text = "Delete";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // buttonAdd
            // 
            this.buttonAdd.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(80, 24);
            this.buttonAdd.TabIndex = 23;
            this.buttonAdd.Text = "Add >>";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.AutoSize = true;
            this.tableLayoutPanel5.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel5.ColumnCount = 1;
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel5.Controls.Add(this.listViewAction, 0, 0);
            this.tableLayoutPanel5.Controls.Add(this.checkBoxShowAllAction, 0, 1);
            this.tableLayoutPanel5.RowCount = 2;
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle());
            // 
            // groupBoxAction
            // 
            this.groupBoxAction.AutoSize = true;
            this.groupBoxAction.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupBoxAction.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxAction.Controls.Add(this.tableLayoutPanel5);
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
            this.tableLayoutPanel6.Controls.Add(this.panelSelectByList, 0, 4);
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
            // panelSelectByList
            // 
            this.panelSelectByList.AutoSize = true;
            this.panelSelectByList.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelSelectByList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelSelectByList.ColumnCount = 4;
            this.panelSelectByList.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.panelSelectByList.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.panelSelectByList.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.panelSelectByList.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.panelSelectByList.Controls.Add(this.checkBoxShift, 0, 0);
            this.panelSelectByList.Controls.Add(this.checkBoxCtrl, 1, 0);
            this.panelSelectByList.Controls.Add(this.checkBoxAlt, 2, 0);
            this.panelSelectByList.Margin = new System.Windows.Forms.Padding(12, 0, 0, 0);
            this.panelSelectByList.Name = "panelSelectByList";
            this.panelSelectByList.TabIndex = 40;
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
            this.checkBoxAlt.CheckedChanged += new System.EventHandler(this.comboBoxKeyList_Click);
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
            this.checkBoxCtrl.CheckedChanged += new System.EventHandler(this.comboBoxKeyList_Click);
            // 
            // checkBoxShift
            // 
            this.checkBoxShift.Margin = new System.Windows.Forms.Padding(0, 1, 3, 1);
            this.checkBoxShift.AutoSize = true;
            this.checkBoxShift.Name = "checkBoxShift";
            this.checkBoxShift.TabIndex = 6;
            this.checkBoxShift.Text = "Shift";
            this.checkBoxShift.UseVisualStyleBackColor = true;
            this.checkBoxShift.CheckedChanged += new System.EventHandler(this.comboBoxKeyList_Click);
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
            this.radioButtonSelectByList.CheckedChanged += new System.EventHandler(this.radio_key_by_list_CheckedChanged);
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
            this.radioButtonSelectByKeyboard.CheckedChanged += new System.EventHandler(this.radio_key_by_keyboard_CheckedChanged);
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
            // gbInputMap
            // 
            this.gbInputMap.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbInputMap.AutoSize = true;
            this.gbInputMap.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.gbInputMap.Controls.Add(this.tableLayoutPanel2);
            this.gbInputMap.Name = "groupBoxInputMap";
            this.gbInputMap.TabIndex = 103;
            this.gbInputMap.TabStop = false;
            this.gbInputMap.Text = "InputMap";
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
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.AutoSize = true;
            this.tableLayoutPanel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel4.ColumnCount = 1;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel4.Controls.Add(this.gbInputMap, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.groupBoxKeyCode, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.groupBoxAction, 0, 2);
            this.tableLayoutPanel4.RowCount = 3;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            // 
            // tableLayoutPanel8
            // 
            this.tableLayoutPanel8.AutoSize = true;
            this.tableLayoutPanel8.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel8.ColumnCount = 1;
            this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel8.Controls.Add(this.buttonAdd, 0, 1);
            this.tableLayoutPanel8.Controls.Add(this.buttonDelete, 0, 2);
            this.tableLayoutPanel8.RowCount = 4;
            this.tableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            // 
            // tableLayoutPanel11
            // 
            this.tableLayoutPanel11.AutoSize = true;
            this.tableLayoutPanel11.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel11.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel11.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            this.tableLayoutPanel11.ColumnCount = 1;
            this.tableLayoutPanel11.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel11.Controls.Add(this.grpCurrentSetting, 0, 0);
            this.tableLayoutPanel11.Controls.Add(this.buttonPreview, 0, 1);
            this.tableLayoutPanel11.RowCount = 2;
            this.tableLayoutPanel11.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel11.RowStyles.Add(new System.Windows.Forms.RowStyle());
            // 
            // tableLayoutPanel10
            // 
            this.tableLayoutPanel10.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel10.ColumnCount = 1;
            this.tableLayoutPanel10.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel10.Controls.Add(this.labelPreview, 0, 0);
            this.tableLayoutPanel10.Controls.Add(this.ralraNo1, 0, 1);
            this.tableLayoutPanel10.RowCount = 2;
            this.tableLayoutPanel10.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel10.RowStyles.Add(new System.Windows.Forms.RowStyle());
            // 
            // panelFunction
            // 
            this.panelFunction.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelFunction.AutoSize = true;
            this.panelFunction.ColumnCount = 7;
            this.panelFunction.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.panelFunction.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.panelFunction.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.panelFunction.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.panelFunction.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.panelFunction.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.panelFunction.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.panelFunction.Controls.Add(this.buttonReset, 0, 0);
            this.panelFunction.Controls.Add(this.btnEdit, 0, 0);
            this.panelFunction.Controls.Add(this.buttonLoadInputMap, 1, 0);
            this.panelFunction.Controls.Add(this.buttonSave, 3, 0);
            this.panelFunction.Controls.Add(this.buttonOK, 4, 0);
            this.panelFunction.Controls.Add(this.buttonCancel, 5, 0);
            this.panelFunction.Controls.Add(this.buttonHelp, 6, 0);
            this.panelFunction.RowCount = 1;
            this.panelFunction.RowStyles.Add(new System.Windows.Forms.RowStyle());
            // 
            // tableLayoutPanelFunction
            // 
            this.tableLayoutPanelFunction.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelFunction.ColumnCount = 4;
            this.tableLayoutPanelFunction.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelFunction.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelFunction.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelFunction.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelFunction.Controls.Add(this.tableLayoutPanel4, 0, 0);
            this.tableLayoutPanelFunction.Controls.Add(this.tableLayoutPanel8, 1, 0);
            this.tableLayoutPanelFunction.Controls.Add(this.tableLayoutPanel11, 2, 0);
            this.tableLayoutPanelFunction.Controls.Add(this.tableLayoutPanel10, 3, 0);
            this.tableLayoutPanelFunction.Controls.Add(this.panelFunction, 0, 1);
            this.tableLayoutPanelFunction.RowCount = 2;
            this.tableLayoutPanelFunction.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelFunction.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelFunction.SetColumnSpan(this.panelFunction, 4);
            this.tableLayoutPanelFunction.Padding = new System.Windows.Forms.Padding(6);
            // 
            // InputMapEditorForm
            // 
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.MinimumSize = new System.Drawing.Size(1036, 786);
            this.Controls.Add(this.tableLayoutPanelFunction);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SpreadInputMapForm";
            this.Text = "InputMap Editor";
            this.tableLayoutPanelFunction.ResumeLayout(false);
            this.tableLayoutPanelFunction.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.gbInputMap.ResumeLayout(false);
            this.gbInputMap.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.groupBoxKeyCode.ResumeLayout(false);
            this.groupBoxKeyCode.PerformLayout();
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel6.PerformLayout();
            this.panelSelectByList.ResumeLayout(false);
            this.panelSelectByList.PerformLayout();
            this.groupBoxAction.ResumeLayout(false);
            this.groupBoxAction.PerformLayout();
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            this.tableLayoutPanel8.ResumeLayout(false);
            this.tableLayoutPanel8.PerformLayout();
            this.tableLayoutPanel11.ResumeLayout(false);
            this.tableLayoutPanel11.PerformLayout();
            this.grpCurrentSetting.ResumeLayout(false);
            this.tableLayoutPanel10.ResumeLayout(false);
            this.tableLayoutPanel10.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ralraNo1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ralraNo1_Sheet1)).EndInit();
            this.panelFunction.ResumeLayout(false);
            this.panelFunction.PerformLayout();
            this.ResumeLayout(false);
    }

    /// <summary>
    /// Computed once when the type is first used and shared by every instance. It is null when the
    /// lookup failed, and InitializeForm sets it to null when the directory cannot be created.
    /// </summary>
    private static string _RootFolder = GetInputMapInstallFolder();
}
