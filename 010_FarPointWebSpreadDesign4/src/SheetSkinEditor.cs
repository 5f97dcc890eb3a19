/*
 * Runs a dialog that lets the user pick, edit, save and delete sheet skins, previewing them on a
 * private copy of the spread before copying them back to the spread being designed. The preview
 * copy gets fixed sample data, and its active sheet is rendered in the embedded browser through a
 * small local page server that the web-based designer hosts. Skins come from three sources: the
 * built-in list, *.skn files in a skin folder found from the registry or Program Files, and a
 * property grid whose settings are turned into a new skin. SynchronizeSheetSkin moves skins
 * between the two spreads: mode 0 pulls from the main spread on load and page refresh, and mode 1
 * pushes back on OK or Apply. The _initing flag stops the list selection handlers while lists are
 * being filled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Web.UI;
using System.Windows.Forms;
using FarPoint.Web.Spread;
using FarPoint.Web.Spread.Design;
using Microsoft.Win32;
using System.IO;


namespace FarPoint.Web.Spread.Design4
{
    /// <summary>
    /// Implements the SheetSkinEditor.
    /// </summary>
    public partial class SheetSkinEditor : Form
    {
        /// <summary>
        /// Built-in skins in the order DefaultSkins yields them, with null entries dropped.
        /// </summary>
        private readonly List<SheetSkin> _preDefinedSkins = new List<SheetSkin>();
        /// <summary>
        /// Skins loaded from the skin folder; GetCustomSkins keeps it index-for-index parallel with
        /// _fileNames.
        /// </summary>
        private readonly List<SheetSkin> _customSkins = new List<SheetSkin>();
        /// <summary>
        /// Full path of each loaded skin file, at the same index as its skin in _customSkins.
        /// </summary>
        private readonly List<string> _fileNames = new List<string>();
        /// <summary>
        /// Skin folder, always ending in a backslash because file names are appended to it
        /// directly.
        /// </summary>
        private string _skinLoadSavePath = "";
        /// <summary>
        /// Entry used when the caller works through a node tree instead of a designer;
        /// _mainDesigner stays null on this path.
        /// </summary>
        internal SheetSkinEditor(Node root)
        {
            InitializeComponent();

            _mainRoot = root;
            _mainSpread = Util.GetSpread(_mainRoot);
            // The preview spread is given the main spread's sheet count, because
            // SynchronizeSheetSkin copies skins by sheet index.
            _spread = new RalraNo(_mainSpread.Sheets.Count);

            Init();
        }

        /// <summary>
        /// Entry used from a SpreadDesigner; _mainRoot stays null, so Init builds its own
        /// ExternalSpread node and Dispose stops the page server.
        /// </summary>
        public SheetSkinEditor(SpreadDesigner designer, RalraNo spread)
        {
            InitializeComponent();
            _mainDesigner = designer;
            _mainSpread = spread;

            // A spread with no sheets cannot hold a skin, so one sheet is added and the change is
            // reported before the preview copy is built.
            if (_mainSpread != null && _mainSpread.Sheets.Count <= 0)
            {
                string message = "You do not have any sheets defined. Sheets are required for Sheet Skins." + "\r\n" +
                                 " A new sheet will be added now.";

                DialogResult dr = MessageBox.Show(message, "Sheet Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                if (dr == DialogResult.OK)
                {
                    // Raising the count from 0 gives the main spread a single sheet to match.
                    _mainSpread.Sheets.Count += 1;
                    ApplyPropstoSpread();
                }
                else return;
            }

            _spread = new RalraNo(_mainSpread.Sheets.Count);
            Init();
        }

        //Force cancel on error when initialize spread.
        protected override void OnLoad(EventArgs e)
        {
            // Init sets _terminate when the web designer cannot initialize; the form then closes
            // and disposes itself instead of showing.
            if (_terminate)
            {
                Close(); Dispose();
                return;
            }
            base.OnLoad(e);
        }
        //
        //call componentchanged if the sheet was changed.
        //
        private void ApplyPropstoSpread()
        {
            // Reporting the change through the site's IComponentChangeService lets the design host
            // see the added sheet. This needs _mainSpread to be sited.
            IComponentChangeService changeService = (IComponentChangeService)(_mainSpread.Site.GetService(typeof(IComponentChangeService)));
            if (changeService != null)
            {
                changeService.OnComponentChanged(_mainSpread, null, null, null);
            }
        }

        #region init sheetskin editor

        /// <summary>
        /// Object shown in the Custom property grid; RefreshAutoFormatCustom fills it from the
        /// active preview sheet, and CreateSkin reads it back.
        /// </summary>
        private AutoFormatCustom _objAutoFormatCustom = new AutoFormatCustom();

        /// <summary>
        /// The order matters: sample data, then skin lists, then sync from the main spread, then
        /// the designer and page server, and last the navigation to the preview page.
        /// </summary>
        private void Init()
        {
            // Hiding the command bar and scroll bars keeps the preview to the sheet area itself.
            _spread.CommandBar.Visible = false;
            _spread.VerticalScrollBarPolicy = ScrollBarPolicy.Never;
            _spread.HorizontalScrollBarPolicy = ScrollBarPolicy.Never;

            // Stays true until the end so that filling and selecting the list boxes does not fire
            // the apply-and-preview handlers.
            _initing = true;

            foreach (SheetView sheet in _spread.Sheets)
            {
                // Every preview sheet gets the same 10 by 6 block of locked "xxxx" cells, with
                // cell 0,0 selected, so that skin colors, headers and selection show on real
                // content.
                sheet.RowCount = 10;
                sheet.ColumnCount = 6;
                sheet.DefaultStyle.Locked = true;
                for (int r = 0; r < sheet.RowCount; r++)
                    for (int c = 0; c < sheet.ColumnCount; c++) sheet.DataModel.SetValue(r, c, "xxxx");
                sheet.SelectionModel.AddSelection(0, 0, 1, 1);
            }

            foreach (SheetSkin ss in DefaultSkins.Skins)
            {
                if (ss != null) _preDefinedSkins.Add(ss);
            }

            SetSkinloadSavePath();
            // Loads the saved skins only after the folder path is set, since the path is the
            // search directory.
            GetCustomSkins(_skinLoadSavePath, _customSkins, _fileNames);

            BindSkin(lstPreDefined, _preDefinedSkins);
            BindSkin(lstSaved, _customSkins);

            // Copies the main spread's current skins and sheet names onto the preview sheets, so
            // the lists and the property grid start from what is already applied.
            SynchronizeSheetSkin(0);
            _objAutoFormatCustom = RefreshAutoFormatCustom(_objAutoFormatCustom);

            //
            //* Initialize designer *
            //
            _terminate = !webBasedDesigner1.Initialize();
            if (_terminate) return;

            //Create new root node and Load Service
            if (_mainRoot != null)
            {
                // In the node-tree path, the preview designer is wired only when the caller's tree
                // carries an ExternalSpread value.
                RalraNo ralrano = Util.GetValue<RalraNo>(_mainRoot, "ExternalSpread");
                if (ralrano != null)
                {
                    Util.CreateNode(webBasedDesigner1.Root, "ExternalSpread", ralrano);
                    webBasedDesigner1.LoadService();
                }

            }
            else
            {
                Util.CreateNode(webBasedDesigner1.Root, "ExternalSpread", _mainSpread);
                webBasedDesigner1.LoadService();
                if (_mainSpread != null && _mainSpread.Site != null)
                {
                    // The page handler's base URL is set from the project path only when the main
                    // spread has a design-time site.
                    FpDesignProtocolHandler.BaseUrl = Util.GetProjectPath(_mainSpread);
                }

            }

            // Siting the grid on the web designer gives property editors access to its services.
            pptGridCustom.Site = webBasedDesigner1;
            pptGridCustom.SelectedObject = _objAutoFormatCustom;

            // Sheet switches made inside the preview page come back through this callback; see
            // WindowExternal_ClientCallBackStopped.
            webBasedDesigner1.ScriptManager.WindowExternal.ClientCallbackStopped += WindowExternal_ClientCallBackStopped;

            //Set the webbrowser control page begin load
            ((FpDesignWebServer)webBasedDesigner1.Server).RegisterPageFactory("SkinPreview.htm", new SpreadPageFactory(webBasedDesigner1.Root, _spread));
            // The SkinPreview.htm factory must be registered before the server starts and the
            // browser navigates, or the page request has no handler.
            webBasedDesigner1.Server.Start();

            fpWebBrowser1.Navigate("fpdesign:page:SkinPreview.htm");

            // Selects the list entry that matches the active sheet's skin, or opens the Custom tab
            // when the skin is unnamed or unknown.
            SelectedCurrentSkin(0);
            _initing = false;
        }

        #endregion

        #region event handlers
        /// <summary>
        /// Deletes the selected saved skin, reloads the folder, and keeps the selection near its
        /// old position.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            int i = lstSaved.SelectedIndex;
            if (i <= -1) return;

            if (DeleteCustomSkin(lstSaved, 0, ""))
            {
                GetCustomSkins(_skinLoadSavePath, _customSkins, _fileNames);

                BindSkin(lstSaved, _customSkins);
                Refresh();
                if (_customSkins.Count > 0)
                {
                    // Clamps to the new last item. For example, deleting index 2 of 3 leaves 2
                    // items, so index 1 gets selected.
                    if (lstSaved.Items.Count <= i) i = lstSaved.Items.Count - 1;
                    lstSaved.SelectedIndex = i;
                }
                else
                {
                    // With no saved skins left, the preview sheet goes back to the default look
                    // and the lists are matched to it again.
                    DefaultSkins.Reset(_spread.ActiveSheetView);
                    PreviewSkin();
                    SelectedCurrentSkin(0);
                }

                SetButtonState(BtnIndex.SAVE);

            }
        }

        /// <summary>
        /// Asks for a name until it is new or the user agrees to overwrite. No asks again, while
        /// Cancel or an empty name abandons the save.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            DialogResult overwrite;
            string strSkinName = string.Empty;
            overwrite = DialogResult.No;
            while (overwrite == DialogResult.No)
            {
                strSkinName = GetInputSkinName();
                if (String.IsNullOrEmpty(strSkinName)) return;

                // Saved names are compared without regard to case, but built-in names only by
                // exact match.
                if (IsContainsCustomNames(strSkinName) || lstPreDefined.Items.Contains(strSkinName))
                {
                    overwrite = MessageBox.Show("This skinname already exists.  Do you want to overwrite the existing file?", "Existing File", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                    if (overwrite == DialogResult.Cancel) return;
                }
                else overwrite = DialogResult.OK;
            }
            if (strSkinName != null && strSkinName.Length > 0)
            {
                // SaveCutomSkin also applies the skin to the preview sheet, so the reload and
                // selection below find it under its new name.
                SaveCutomSkin(_objAutoFormatCustom, _skinLoadSavePath, strSkinName);
                GetCustomSkins(_skinLoadSavePath, _customSkins, _fileNames);
                BindSkin(lstSaved, _customSkins);

                SelectedCurrentSkin(0);
                SetButtonState(BtnIndex.SAVE);
            }
        }
        /// <summary>
        /// The result is trimmed, so a name made only of spaces counts as empty and cancels the
        /// save.
        /// </summary>
        private string GetInputSkinName()
        {
            string message = "Please enter a name for the skin to be saved as." + "\r\n";
            message += "NOTE: The Spread control specific information, such as borders, etc., will not be saved off";
            return Util.InputBox(message, "Skin Repository", "").Trim();
        }

        /// <summary>
        /// The button's DialogResult closes the form after the preview skins have been pushed to
        /// the main spread.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e) { SynchronizeSheetSkin(1); }

        /// <summary>
        /// Cancel closes through its DialogResult without pushing anything, so the main spread
        /// keeps its skins.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e) { }

        /// <summary>
        /// Pushes the preview skins to the main spread and refreshes it, but keeps the dialog open.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e) { SynchronizeSheetSkin(1); SetButtonState(BtnIndex.DEFAULT); }

        /// <summary>
        /// Each time the preview page finishes loading, the preview sheets are pulled back in line
        /// with the main spread.
        /// </summary>
        private void webBrowserSheetSkin_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e) { SynchronizeSheetSkin(0); }

        private void tbctlSheetSkin_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (tbctlSheetSkin.SelectedIndex)
            {
                // On the Saved tab the folder is read again with the handlers held off, and the
                // previous item is reselected if it still exists.
                case 1:
                    _initing = true;
                    object obj = lstSaved.SelectedItem;
                    GetCustomSkins(_skinLoadSavePath, _customSkins, _fileNames);
                    BindSkin(lstSaved, _customSkins);
                    if (obj != null) lstSaved.SelectedItem = obj;
                    _initing = false;
                    SetButtonState(BtnIndex.SAVE);
                    break;
                // On the Custom tab the grid is reloaded from the active preview sheet, so edits
                // start from what is shown.
                case 2:
                    _objAutoFormatCustom = RefreshAutoFormatCustom(_objAutoFormatCustom);
                    pptGridCustom.SelectedObject = _objAutoFormatCustom;
                    break;
            }
            SetButtonState(BtnIndex.DEFAULT);
        }

        /// <summary>
        /// Skips cleared selections and programmatic changes made during _initing; otherwise it
        /// applies and previews the chosen built-in skin.
        /// </summary>
        private void lstPreDefined_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lstPreDefined.SelectedIndex == -1 || _initing) return;
            SwitchSkin(0); PreviewSkin(); lstPreDefined.Focus();
            // Clearing the other list fires its handler, which returns at once because its index
            // is -1.
            lstSaved.SelectedIndex = -1;

            SetButtonState(BtnIndex.APPLY);
            SetButtonState(BtnIndex.SAVE);
        }

        /// <summary>
        /// Same flow as the built-in list, but it applies the skin from _customSkins at the
        /// selected position.
        /// </summary>
        private void lstSaved_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lstSaved.SelectedIndex == -1 || _initing) return;
            SwitchSkin(1); PreviewSkin(); lstSaved.Focus();
            SetButtonState(BtnIndex.SAVE);

            SetButtonState(BtnIndex.APPLY);
            lstPreDefined.SelectedIndex = -1;
        }

        /// <summary>
        /// Each property edit builds a temporary skin under a new CustomSkinN name, previews it,
        /// and clears both list selections.
        /// </summary>
        private void pptGridCustom_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            SkinCustomPreview();
            SelectedCurrentSkin(1);
        }
        #endregion

        #region help functions

        /// <summary>
        /// Mode 0 applies the selected built-in skin, and mode 1 the selected saved skin, to the
        /// active preview sheet. Each does so only while its own tab is open; otherwise nothing is
        /// applied.
        /// </summary>
        private void SwitchSkin(int method)
        {
            if (_spread.Sheets.Count <= 0) return;
            int selectedIndex = -1;
            switch (method)
            {
                case 0:
                    if (tbctlSheetSkin.SelectedIndex == 0)
                    {
                        selectedIndex = lstPreDefined.SelectedIndex;
                        if (selectedIndex >= 0)
                        {
                            // The built-in skin is looked up by its displayed name, not by list
                            // position.
                            DefaultSkins.Find(lstPreDefined.SelectedItem.ToString()).Apply(_spread.ActiveSheetView);
                            return;
                        }
                    }
                    break;
                case 1:
                    if (tbctlSheetSkin.SelectedIndex == 1) selectedIndex = lstSaved.SelectedIndex;
                    if (selectedIndex == -1) return;
                    // Uses the list position as an index into _customSkins, which lines up only
                    // while every loaded skin has a name for BindSkin to show.
                    _customSkins[selectedIndex].Apply(_spread.ActiveSheetView);
                    break;
            }
        }

        /// <summary>
        /// A client command starting with "SelectView" changes the active preview sheet, so the
        /// lists are moved to that sheet's skin.
        /// </summary>
        private void WindowExternal_ClientCallBackStopped(object sender, ClientCallBackEventArgs e)
        {
            if (e.Command.StartsWith("SelectView", StringComparison.Ordinal))
            {
                SelectedCurrentSkin(0);
            }
        }

        /// <summary>
        /// Rebuilds the list from skin names only, skipping skins whose name is null or empty.
        /// </summary>
        private static void BindSkin(ListBox target, IEnumerable<SheetSkin> Skins)
        {
            target.Items.Clear();
            foreach (SheetSkin skin in Skins)
            {
                if (skin.Name != null && skin.Name.Length > 0) // skin名不为空 且 长度大于0
                    target.Items.Add(skin.Name);
            }
        }

        //Preview a custom skin
        private void SkinCustomPreview()
        {
            // Condition 2 names the skin with the first free CustomSkinN, so it can never match a
            // saved list entry.
            SheetSkin skin = CreateSkin(_objAutoFormatCustom, 2, string.Empty);
            skin.Apply(_spread.ActiveSheetView);
            PreviewSkin();
            pptGridCustom.Focus();
            SetButtonState(BtnIndex.CUSTOM);
            SetButtonState(BtnIndex.APPLY);
        }

        /// <summary>
        /// Refreshes the preview page from the designer's node tree after a skin has been applied
        /// to the preview spread.
        /// </summary>
        private void PreviewSkin()
        {
            Util.UpdateSpread(webBasedDesigner1.Root);
        }

        /// <summary>
        /// Mode 0 copies each sheet's skin and name from the main spread to the preview; mode 1
        /// copies the skins back and then refreshes the main view. The active sheet index follows
        /// in the same direction. Any other mode does nothing.
        /// </summary>
        private void SynchronizeSheetSkin(int method)
        {
            if (_spread.Sheets.Count <= 0) return;
            switch (method)
            {
                case 0:
                    for (int i = 0; i < _spread.Sheets.Count; i++) { _spread.Sheets[i].ActiveSkin = _mainSpread.Sheets[i].ActiveSkin; _spread.Sheets[i].SheetName = _mainSpread.Sheets[i].SheetName; }
                    if (_mainSpread.ActiveSheetViewIndex != _spread.ActiveSheetViewIndex) _spread.ActiveSheetViewIndex = _mainSpread.ActiveSheetViewIndex;
                    break;
                case 1:
                    // Sheet names are not copied back in mode 1; only skins and the active sheet
                    // move to the main spread.
                    for (int i = 0; i < _spread.Sheets.Count; i++) _mainSpread.Sheets[i].ActiveSkin = _spread.Sheets[i].ActiveSkin;
                    if (_mainSpread.ActiveSheetViewIndex != _spread.ActiveSheetViewIndex) _mainSpread.ActiveSheetViewIndex = _spread.ActiveSheetViewIndex;
                    // A node-tree caller is updated through its tree, and a designer caller
                    // through Refresh.
                    if (_mainRoot != null)
                    {
                        Util.UpdateSpread(_mainRoot);
                    }
                    else if (_mainDesigner != null)
                        _mainDesigner.Refresh();
                    break;
            }
        }

        /// <summary>
        /// Condition 0 matches the lists to the active preview sheet's skin: a built-in name first,
        /// then a saved name (which enables Delete), otherwise the Custom tab. With no skin, the
        /// first built-in entry is used. Condition 1 clears both selections once a custom edit has
        /// made Save available.
        /// </summary>
        private void SelectedCurrentSkin(int condition)
        {
            SheetSkin skin = _spread.ActiveSheetView.ActiveSkin;
            switch (condition)
            {
                case 0:
                    if (skin != null)
                    {
                        if (lstPreDefined.Items.Contains(skin.Name))
                        {
                            lstPreDefined.SelectedItem = skin.Name;
                        }
                        else if (lstSaved.Items.Contains(skin.Name))
                        {
                            lstSaved.SelectedItem = skin.Name;
                            btnDelete.Enabled = true;
                        }
                        else
                        {
                            lstPreDefined.SelectedIndex = -1;
                            lstSaved.SelectedIndex = -1;
                            tbctlSheetSkin.SelectedIndex = 2;
                        }
                    }
                    else { tbctlSheetSkin.SelectedIndex = 0; lstPreDefined.SelectedIndex = 0; }
                    break;
                case 1:
                    if (skin != null && btnSave.Enabled)
                    {
                        lstPreDefined.SelectedIndex = -1;
                        lstSaved.SelectedIndex = -1;
                    }
                    break;
            }
        }

        /// <summary>
        /// Loads the grid object from the active preview sheet and returns the same instance it was
        /// given.
        /// </summary>
        private AutoFormatCustom RefreshAutoFormatCustom(AutoFormatCustom objAutoFormatCustom)
        {
            SheetView view = _spread.ActiveSheetView;
            objAutoFormatCustom.DisplayRowHeaders = view.RowHeader.Visible;
            objAutoFormatCustom.DisplayColHeaders = view.ColumnHeader.Visible;
            objAutoFormatCustom.BackColor = view.BackColor;
            objAutoFormatCustom.GridLines.GridLines = view.GridLines;
            objAutoFormatCustom.GridLines.LineColor = view.GridLineColor;
            objAutoFormatCustom.CellBackColor = view.DefaultStyle.BackColor;
            objAutoFormatCustom.CellForeColor = view.DefaultStyle.ForeColor;
            // AlternatingRows[1] feeds the odd-row color and [0] the even-row color.
            objAutoFormatCustom.OddRowBackColor = view.AlternatingRows[1].BackColor;
            objAutoFormatCustom.EvenRowBackColor = view.AlternatingRows[0].BackColor;
            objAutoFormatCustom.HeaderColors.BackColor = view.ColumnHeader.DefaultStyle.BackColor;
            objAutoFormatCustom.HeaderColors.ForeColor = view.ColumnHeader.DefaultStyle.ForeColor;
            // Appearance is derived: ThreeD when the sheet corner uses the default header border,
            // Flat for anything else.
            if (view.SheetCornerStyle.Border.Equals(Border.HeaderDefault))
                objAutoFormatCustom.Appearance = Appearance.ThreeD;
            else objAutoFormatCustom.Appearance = Appearance.Flat;

            objAutoFormatCustom.HeaderBold = view.ColumnHeader.DefaultStyle.Font.Bold;
            objAutoFormatCustom.SelectionBackColor = view.SelectionBackColor;
            objAutoFormatCustom.SelectionForeColor = view.SelectionForeColor;
            objAutoFormatCustom.CellSpacing = view.CellSpacing;

            objAutoFormatCustom.ColumnHeaderBackground = new Background(view.ColumnHeader.DefaultStyle.Background);
            objAutoFormatCustom.RowHeaderBackground = new Background(view.RowHeader.DefaultStyle.Background);
            objAutoFormatCustom.SheetCornerBackground = new Background(view.SheetCorner.DefaultStyle.Background);
            objAutoFormatCustom.HeaderGrayAreaColor = view.HeaderGrayAreaColor;
            return objAutoFormatCustom;
        }

        /// <summary>
        /// Condition 0 uses skinName, 1 reuses the active skin's name (empty if there is none), and
        /// 2 generates CustomSkinN; any other value leaves the name empty.
        /// </summary>
        private SheetSkin CreateSkin(AutoFormatCustom objAutoFormatCustom, int condition, string skinName)
        {
            bool print3d = false;
            // The single Appearance choice is passed for both 3-D flags of the skin.
            if (objAutoFormatCustom.Appearance == Appearance.ThreeD) print3d = true;
            string name = "";
            switch (condition)
            {
                case 0:
                    name = skinName;
                    break;
                case 1:
                    if (_spread.ActiveSheetView.ActiveSkin != null) name = _spread.ActiveSheetView.ActiveSkin.Name;
                    break;
                case 2:
                    name = GetNewCustomSkinName();
                    break;
            }
            SheetSkin skin = new SheetSkin(name,
                                           objAutoFormatCustom.BackColor,
                                           objAutoFormatCustom.CellBackColor,
                                           objAutoFormatCustom.CellForeColor,
                                           objAutoFormatCustom.CellSpacing,
                                           objAutoFormatCustom.GridLines.LineColor,
                                           objAutoFormatCustom.GridLines.GridLines,
                                           objAutoFormatCustom.HeaderColors.BackColor,
                                           objAutoFormatCustom.HeaderColors.ForeColor,
                                           objAutoFormatCustom.SelectionBackColor,
                                           objAutoFormatCustom.SelectionForeColor,
                                           objAutoFormatCustom.EvenRowBackColor,
                                           objAutoFormatCustom.OddRowBackColor,
                                           print3d,
                                           print3d,
                                           objAutoFormatCustom.HeaderBold,
                                           objAutoFormatCustom.DisplayColHeaders,
                                           objAutoFormatCustom.DisplayRowHeaders,
                                            objAutoFormatCustom.ColumnHeaderBackground,
                                            objAutoFormatCustom.RowHeaderBackground,
                                                objAutoFormatCustom.SheetCornerBackground,
                                                    objAutoFormatCustom.HeaderGrayAreaColor);
            return skin;
        }

        /// <summary>
        /// Clears both collections, then loads every *.skn file in the folder. A file is added to
        /// fileNames only after SheetSkin.Load succeeds, so both collections stay parallel.
        /// </summary>
        private static void GetCustomSkins(string skinloadsavepath, ICollection<SheetSkin> customSkins, ICollection<string> fileNames)
        {
            customSkins.Clear();
            fileNames.Clear();
            string[] files = Directory.GetFiles(skinloadsavepath, "*.skn");
            foreach (string fileName in files)
            {
                try
                {
                    // A file named only ".skn" has no name part and is skipped.
                    if (!String.IsNullOrEmpty(Path.GetFileNameWithoutExtension(fileName)))
                    {
                        customSkins.Add(SheetSkin.Load(fileName));
                        fileNames.Add(fileName);
                    }
                }
                catch
                { }
            }
        }
        /// <summary>
        /// Returns the first of CustomSkin1 through CustomSkin148 not in the Saved list, or an
        /// empty string when all of them are taken.
        /// </summary>
        private string GetNewCustomSkinName()
        {
            int i = 1;
            bool blnFound = false;
            string strSkinName = "";
            while (!blnFound)
            {
                strSkinName = "CustomSkin" + i.ToString();
                if (!lstSaved.Items.Contains(strSkinName)) blnFound = true;
                i++;
                if (i >= 150) return "";
            }
            return strSkinName;
        }
        /// <summary>
        /// Encodes where the active skin lives: its built-in index, the saved-list index plus 1000
        /// (so the third saved item gives 1002), -2 for a named skin in neither list, or -1 for no
        /// skin or an unnamed one.
        /// </summary>
        private int GetSkinStatusIndex(RalraNo spread)
        {
            int idx = -1;
            if (spread.ActiveSheetView.ActiveSkin != null)
            {
                string strName = string.Empty;
                strName = spread.ActiveSheetView.ActiveSkin.Name;
                if (DefaultSkins.Contains(spread.ActiveSheetView.ActiveSkin))
                {
                    idx = DefaultSkins.IndexOf(spread.ActiveSheetView.ActiveSkin);
                }
                else if (strName != string.Empty)
                {
                    if (lstSaved.Items.IndexOf(strName) == -1) idx = -2;
                    else idx = lstSaved.Items.IndexOf(strName) + 1000;
                }
            }
            return idx;
        }

        private enum BtnIndex
        {
            DEFAULT = 0,
            APPLY = 1,
            NOSAVE = 2,
            CUSTOM = 3,
            SAVE = 4,
            NONE = 5
        }

        /// <summary>
        /// NOSAVE and CUSTOM turn Save off and on. SAVE enables Delete only when a saved item is
        /// selected, and every other code leaves the buttons unchanged.
        /// </summary>
        private void SetButtonState(BtnIndex StateCode)
        {
            switch (StateCode)
            {
                case BtnIndex.NOSAVE:
                    btnSave.Enabled = false; break;
                case BtnIndex.CUSTOM:
                    btnSave.Enabled = true; break;
                case BtnIndex.SAVE:
                    if (lstSaved.Items.Count > 0 && lstSaved.SelectedIndex != -1) btnDelete.Enabled = true;
                    else btnDelete.Enabled = false;
                    break;
            }
        }

        private void SetSkinloadSavePath()
        {
            Version ver = _spread.GetType().Assembly.GetName().Version;
            string major_minor_build_rev = ver.Major.ToString() + "." + ver.Minor.ToString() + "." + ver.Build.ToString();
            string majorminorbuild = major_minor_build_rev + "." + ver.Revision.ToString();
            string programFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                _skinLoadSavePath = programFilesPath + @"\FarPoint Technologies\Spread.ASP.4.dotNet20\v" + major_minor_build_rev + @"\Skins\";

            // When the key exists, its default value (read with an empty name) replaces the
            // Program Files base, and the versioned Skins subfolder is added to it.
            RegistryKey key = Registry.ClassesRoot.OpenSubKey("FarPoint.Web.Spread" + @"\v" + majorminorbuild + @"\InstallDir");
            if (key != null)
            {
                _skinLoadSavePath = key.GetValue(String.Empty).ToString();
                _skinLoadSavePath = Path.Combine(_skinLoadSavePath, "v" + major_minor_build_rev + @"\Skins\");
            }

            try
            {
                // If directory does not exist, don't even try   
                if (!Directory.Exists(_skinLoadSavePath))
                {
                    Directory.CreateDirectory(_skinLoadSavePath);
                }
            }
            catch
            {
                // If the folder cannot be created, the drive root is used instead, and it also
                // ends in a backslash for concatenation.
                _skinLoadSavePath = @"C:\";
            }
        }

        /// <summary>
        /// Builds a skin named skinname from the grid settings, applies it to the preview sheet,
        /// and writes it to the folder as &lt;name&gt;.skn. Write errors are swallowed, so the
        /// reload afterwards simply does not list the skin.
        /// </summary>
        private void SaveCutomSkin(AutoFormatCustom objAutoFormatCustom, string skinloadsavepath, string skinname)
        {
            SheetSkin skin = CreateSkin(objAutoFormatCustom, 0, skinname);
            skin.Apply(_spread.ActiveSheetView);

            try
            {
                if (String.IsNullOrEmpty(skinname))
                {
                    skinname = "UnNamed";
                }
                SheetSkin.Save(skin, skinloadsavepath + skinname + ".skn");
            }
            catch
            { }
        }

        /// <summary>
        /// Condition 0 asks for confirmation and deletes the file at the selected index of
        /// _fileNames; condition 1 deletes &lt;skinname&gt;.skn from the folder. The result is
        /// false when the user cancels or the condition is unknown.
        /// </summary>
        private bool DeleteCustomSkin(ListBox lstSaved, int condition, string skinname)
        {
            bool blnDelete = false;
            string fullFileName = "";
            FileInfo fileInfo = null;
            switch (condition)
            {
                case 0:
                    DialogResult result = MessageBox.Show("Are you sure you want to permanently delete this skin?" + "\r\n" + "NOTE: This action can not be undone.", "Delete Skin", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                    if (result == DialogResult.Cancel) return blnDelete;
                    fullFileName = _fileNames[this.lstSaved.SelectedIndex];
                    fileInfo = new FileInfo(fullFileName);
                    try
                    {
                        fileInfo.Delete();
                    }
                    catch { }
                    blnDelete = true;
                    break;
                case 1:
                    fullFileName = _skinLoadSavePath + skinname + ".skn";
                    fileInfo = new FileInfo(fullFileName);
                    try
                    {
                        fileInfo.Delete();
                    }
                    catch { }
                    blnDelete = true;
                    break;
            }
            return blnDelete;
        }

        /// <summary>
        /// Compares names in lower case, so "Blue" matches a saved "blue". An empty list or empty
        /// name always gives false.
        /// </summary>
        private bool IsContainsCustomNames(string skinName)
        {
            if (lstSaved.Items.Count > 0 && !String.IsNullOrEmpty(skinName))
            {
                foreach (string item in lstSaved.Items)
                {
                    if ((item.ToLower() == skinName.ToLower()))
                        return true;
                }
            }
            return false;
        }

        #endregion

        #region fileds
        /// <summary>
        /// Non-null only on the node-tree path; Dispose stops the page server only when this is
        /// null.
        /// </summary>
        readonly Node _mainRoot;
        readonly SpreadDesigner _mainDesigner;
        /// <summary>
        /// Private preview spread; skins are tried here and reach _mainSpread only through
        /// SynchronizeSheetSkin mode 1.
        /// </summary>
        readonly RalraNo _spread;
        readonly RalraNo _mainSpread;
        /// <summary>
        /// While true, the list selection handlers return at once.
        /// </summary>
        bool _initing;
        /// <summary>
        /// Set when the web designer fails to initialize, so that OnLoad closes the form.
        /// </summary>
        bool _terminate;
        #endregion
    }
}
