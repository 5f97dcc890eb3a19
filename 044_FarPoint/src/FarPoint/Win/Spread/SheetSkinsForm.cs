/*
 * Runs a dialog in which the user picks, edits, saves, deletes and applies sheet skins for one
 * target sheet, and previews each choice on a private spread that holds an unprotected and a
 * protected sheet. OnLoad merges the built-in skins and any .skn files in the skins folder into
 * one skins array, with built-ins first, so indices below DefaultSkins.Count match rows of the
 * pre-defined list and later entries are found by name. Picking a skin in either list copies it
 * into a SkinEditModel, which the property grid edits. Each edit raises Changed, which marks the
 * custom skin dirty and repaints the preview. Apply, and OK while Apply is enabled, push the skin
 * chosen by the active tab onto the target sheet, and UpdateApplyButton re-decides after each
 * change whether there is anything new to apply.
 */
namespace FarPoint.Win.Spread {
    public class SheetSkinsForm : System.Windows.Forms.Form {
        private System.Windows.Forms.Panel buttonPanel;
        private System.Windows.Forms.Panel listPanel;
        private System.Windows.Forms.Splitter splitter;
        private System.Windows.Forms.Panel previewPanel;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage predefinedTab;
        private System.Windows.Forms.ListBox predefinedList;
        private System.Windows.Forms.TabPage savedTab;
        private System.Windows.Forms.Button deleteSkinButton;
        private System.Windows.Forms.TabPage customTab;
        private System.Windows.Forms.Button saveSkinButton;
        private System.Windows.Forms.Label previewLabel;
        private System.Windows.Forms.Button helpButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        /// <summary>
        /// Built-in skins sit first, in DefaultSkins order, followed by every skin loaded from disk
        /// or saved in this session. The array is rebuilt, not resized, on save and delete. Because
        /// savedList is sorted, a saved list row never maps to an array index directly; code finds
        /// the entry by comparing names.
        /// </summary>
        private SheetSkin[] skins;
        /// <summary>
        /// Set once in OnLoad from GetSkinsFolder. Save and delete build file paths from it as
        /// folder, backslash, skin name and ".skn".
        /// </summary>
        private string skinsFolder;
        /// <summary>
        /// May be null when the dialog is built without a target. Then Apply changes nothing and
        /// UpdateApplyButton keeps the Apply button disabled.
        /// </summary>
        private SheetView targetSheet;
        /// <summary>
        /// Set by every Changed event of the edit model. Cleared on entering the Custom tab, after
        /// a successful save and after a delete, so in practice it means the model has changed
        /// since the Custom tab was last entered.
        /// </summary>
        private bool customDirty;
        /// <summary>
        /// Remembers which tab was active before the current tab change, so that leaving the Custom
        /// tab (index 2) can offer to save unsaved edits.
        /// </summary>
        private int previousTabIndex;
        private System.Windows.Forms.ListBox savedList;
        private System.Windows.Forms.PropertyGrid propertyGrid;
        private RalraNo previewSpread;
        /// <summary>
        /// Both preview sheets receive every previewed skin, so the user sees the skin on an
        /// unprotected and on a protected sheet side by side.
        /// </summary>
        private SheetView unprotectedSheet;
        private SheetView protectedSheet;
        private System.Windows.Forms.Button applyButton;
        private System.ComponentModel.Container components;
        /// <summary>
        /// Hidden from the designer and from code completion, but still readable by callers that
        /// want to know whether custom edits are unsaved.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool CustomDirty {
            get { return customDirty; }
        }
        /// <summary>
        /// One model is reused for every selection. Selection handlers overwrite it with CopyFrom,
        /// and the property grid edits it in place.
        /// </summary>
        SkinEditModel customSkin = new SkinEditModel();
        /// <summary>
        /// These English texts are only defaults: OnLoad replaces each of them, and the format
        /// strings with {0} slots, from resource strings.
        /// </summary>
        private string noNameMessage = "Custom skin must have a name.";
        private string invalidNameCaption = "Invalid SheetSkin Name";
        private string overwriteMessage = "Overwrite existing file?";
        private string overwriteCaption = "Confirm Overwrite SheetSkin";
        private string savedMessage = "SheetSkin \"{0}\" has been saved.";
        private string editorCaption = "SheetSkin Editor";
        private string deleteMessage = "Are you sure you want to delete the SheetSkin {0}?";
        private string deleteCaption = "Confirm Delete SheetSkin";
        private string customModifiedMessage = "Custom skin has changed, do you want to save it?";
        private string saveCustomCaption = "Save Custom Skin";
        /// <summary>
        /// With this constructor targetSheet stays null, so the dialog can preview and save skins
        /// but never applies one. Unlike the other constructors, it leaves the Protect flags of the
        /// preview sheets unset.
        /// </summary>
        public SheetSkinsForm() {
            InitializeComponent();
        }
        /// <summary>
        /// Passes the target's active sheet on, or null when no target is given.
        /// </summary>
        public SheetSkinsForm(RalraNo target)
            : this(target != null ? target.ActiveSheet : null) {
        }
        /// <summary>
        /// The target must be stored before InitializeComponent runs, because InitializeComponent
        /// reads it to copy legacy behaviors and to decide the preview's scale mode.
        /// </summary>
        public SheetSkinsForm(SheetView target) {
            this.targetSheet = target;
            InitializeComponent();
            unprotectedSheet.Protect = false;
            protectedSheet.Protect = true;
        }
        /// <summary>
        /// Besides the component container, disposes the Font that InitializeComponent created for
        /// the form.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                Font.Dispose();
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// KeyPreview is set, so Escape closes the dialog from any child control without applying
        /// anything.
        /// </summary>
        protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs e) {
            if (e.KeyCode == System.Windows.Forms.Keys.Escape) {
                Close();
            }
            base.OnKeyUp(e);
        }
        /// <summary>
        /// Builds the layout: a button bar docked at the bottom, the tabbed lists docked left, a
        /// splitter, and a preview panel that fills the rest. The preview panel goes first into the
        /// form's Controls, so it is docked last and takes the remaining space. The preview spread
        /// copies the target spread's legacy behaviors, or uses all of them when there is no target
        /// spread. It switches to ZoomDpiSupport scaling when the target spread's scale mode is
        /// None. Layout stays suspended until every control is configured.
        /// </summary>
        private void InitializeComponent() {
            Font = new System.Drawing.Font("Meiryo UI", 9F);
            buttonPanel = new System.Windows.Forms.Panel();
            helpButton = new System.Windows.Forms.Button();
            cancelButton = new System.Windows.Forms.Button();
            okButton = new System.Windows.Forms.Button();
            listPanel = new System.Windows.Forms.Panel();
            tabControl = new System.Windows.Forms.TabControl();
            predefinedTab = new System.Windows.Forms.TabPage();
            predefinedList = new System.Windows.Forms.ListBox();
            savedTab = new System.Windows.Forms.TabPage();
            savedList = new System.Windows.Forms.ListBox();
            deleteSkinButton = new System.Windows.Forms.Button();
            customTab = new System.Windows.Forms.TabPage();
            propertyGrid = new System.Windows.Forms.PropertyGrid();
            saveSkinButton = new System.Windows.Forms.Button();
            splitter = new System.Windows.Forms.Splitter();
            previewPanel = new System.Windows.Forms.Panel();
            var sheetSpreadLegacyBehavior = ((this.targetSheet != null && this.targetSheet.RalraNo != null) ? this.targetSheet.RalraNo.LegacyBehaviors : LegacyBehaviors.All);
            previewSpread = new RalraNo(sheetSpreadLegacyBehavior);
            unprotectedSheet = new SheetView();
            protectedSheet = new SheetView();
            previewLabel = new System.Windows.Forms.Label();
            applyButton = new System.Windows.Forms.Button();
            buttonPanel.SuspendLayout();
            listPanel.SuspendLayout();
            tabControl.SuspendLayout();
            predefinedTab.SuspendLayout();
            savedTab.SuspendLayout();
            customTab.SuspendLayout();
            previewPanel.SuspendLayout();
            SuspendLayout();
            buttonPanel.Controls.AddRange(new System.Windows.Forms.Control[] { applyButton, helpButton, cancelButton, okButton });
            buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            buttonPanel.Location = new System.Drawing.Point(8, 266);
            buttonPanel.Name = "panel1";
            buttonPanel.Size = new System.Drawing.Size(464, 40);
            buttonPanel.TabIndex = 3;
            helpButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            helpButton.Location = new System.Drawing.Point(384, 8);
            helpButton.Name = "buttonHelp";
            helpButton.Size = new System.Drawing.Size(80, 24);
            helpButton.TabIndex = 16;
            helpButton.Text = "Help";
            helpButton.Click += new System.EventHandler(OnHelpClick);
            cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cancelButton.Location = new System.Drawing.Point(200, 8);
            cancelButton.Name = "buttonCancel";
            cancelButton.Size = new System.Drawing.Size(75, 24);
            cancelButton.TabIndex = 14;
            cancelButton.Text = "Cancel";
            okButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            okButton.Location = new System.Drawing.Point(112, 8);
            okButton.Name = "buttonOK";
            okButton.TabIndex = 13;
            okButton.Text = "OK";
            okButton.Click += new System.EventHandler(OnOkClick);
            listPanel.Controls.AddRange(new System.Windows.Forms.Control[] { tabControl });
            listPanel.Dock = System.Windows.Forms.DockStyle.Left;
            listPanel.Location = new System.Drawing.Point(8, 8);
            listPanel.Name = "panel2";
            listPanel.Size = new System.Drawing.Size(232, 258);
            listPanel.TabIndex = 0;
            tabControl.Controls.AddRange(new System.Windows.Forms.Control[] { predefinedTab, savedTab, customTab });
            tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            tabControl.Name = "tabControl1";
            tabControl.SelectedIndex = 0;
            tabControl.Size = new System.Drawing.Size(232, 258);
            tabControl.TabIndex = 12;
            tabControl.SelectedIndexChanged += new System.EventHandler(OnTabSelectedIndexChanged);
            predefinedTab.Controls.AddRange(new System.Windows.Forms.Control[] { predefinedList });
            predefinedTab.DockPadding.All = 8;
            predefinedTab.Location = new System.Drawing.Point(4, 22);
            predefinedTab.Name = "tabPage1";
            predefinedTab.Size = new System.Drawing.Size(224, 232);
            predefinedTab.TabIndex = 0;
            predefinedTab.Text = "Pre-Defined";
            predefinedTab.BackColor = System.Drawing.Color.WhiteSmoke;
            predefinedList.Dock = System.Windows.Forms.DockStyle.Fill;
            predefinedList.Location = new System.Drawing.Point(8, 8);
            predefinedList.Name = "listBox1";
            predefinedList.Size = new System.Drawing.Size(208, 212);
            predefinedList.TabIndex = 0;
            predefinedList.SelectedIndexChanged += new System.EventHandler(OnPredefinedSelectedIndexChanged);
            savedTab.Controls.AddRange(new System.Windows.Forms.Control[] { savedList, deleteSkinButton });
            savedTab.DockPadding.All = 8;
            savedTab.Location = new System.Drawing.Point(4, 22);
            savedTab.Name = "tabPage2";
            savedTab.Size = new System.Drawing.Size(224, 240);
            savedTab.TabIndex = 1;
            savedTab.Text = "Saved";
            savedTab.Visible = false;
            savedTab.BackColor = System.Drawing.Color.WhiteSmoke;
            savedList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            savedList.Dock = System.Windows.Forms.DockStyle.Fill;
            savedList.Location = new System.Drawing.Point(8, 8);
            savedList.Name = "listBox2";
            savedList.Size = new System.Drawing.Size(208, 200);
            savedList.TabIndex = 2;
            savedList.SelectedIndexChanged += new System.EventHandler(OnSavedSelectedIndexChanged);
            savedList.Sorted = true;
            deleteSkinButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            deleteSkinButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            deleteSkinButton.Location = new System.Drawing.Point(8, 210);
            deleteSkinButton.Name = "buttonDeleteSkin";
            deleteSkinButton.Size = new System.Drawing.Size(208, 22);
            deleteSkinButton.TabIndex = 3;
            deleteSkinButton.Text = "Delete Skin...";
            deleteSkinButton.Click += new System.EventHandler(OnDeleteSkinClick);
            customTab.Controls.AddRange(new System.Windows.Forms.Control[] { propertyGrid, saveSkinButton });
            customTab.DockPadding.All = 8;
            customTab.Location = new System.Drawing.Point(4, 22);
            customTab.Name = "tabPage3";
            customTab.Size = new System.Drawing.Size(224, 240);
            customTab.TabIndex = 2;
            customTab.Text = "Custom";
            customTab.Visible = false;
            customTab.BackColor = System.Drawing.Color.WhiteSmoke;
            propertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            propertyGrid.CommandsVisibleIfAvailable = true;
            propertyGrid.HelpVisible = true;
            propertyGrid.LargeButtons = false;
            propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
            propertyGrid.Location = new System.Drawing.Point(8, 8);
            propertyGrid.Name = "propertyGrid1";
            propertyGrid.Size = new System.Drawing.Size(208, 200);
            propertyGrid.TabIndex = 3;
            propertyGrid.Text = "propertyGrid1";
            propertyGrid.ToolbarVisible = false;
            propertyGrid.ViewBackColor = System.Drawing.SystemColors.Window;
            propertyGrid.ViewForeColor = System.Drawing.SystemColors.WindowText;
            saveSkinButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            saveSkinButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            saveSkinButton.Location = new System.Drawing.Point(8, 210);
            saveSkinButton.Name = "buttonSaveSkin";
            saveSkinButton.Size = new System.Drawing.Size(208, 22);
            saveSkinButton.TabIndex = 4;
            saveSkinButton.Text = "&Save Skin...";
            saveSkinButton.Click += new System.EventHandler(OnSaveSkinClick);
            splitter.Location = new System.Drawing.Point(240, 8);
            splitter.Name = "splitter1";
            splitter.Size = new System.Drawing.Size(6, 258);
            splitter.TabIndex = 1;
            splitter.TabStop = false;
            previewPanel.Controls.AddRange(new System.Windows.Forms.Control[] { previewSpread, previewLabel });
            previewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            previewPanel.Location = new System.Drawing.Point(246, 8);
            previewPanel.Name = "panel3";
            previewPanel.Size = new System.Drawing.Size(226, 258);
            previewPanel.TabIndex = 2;
            previewSpread.Dock = System.Windows.Forms.DockStyle.Fill;
            previewSpread.Location = new System.Drawing.Point(0, 23);
            previewSpread.ActiveView.Sheets.Add(unprotectedSheet);
            previewSpread.ActiveView.Sheets.Add(protectedSheet);
            previewSpread.Name = "ralraNo1";
            previewSpread.Size = new System.Drawing.Size(226, 235);
            previewSpread.TabIndex = 14;
            previewSpread.TabStop = false;
            previewSpread.InterfaceRenderer = null;
            previewSpread.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Never;
            previewSpread.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Never;
            if (this.targetSheet != null && this.targetSheet.RalraNo != null && this.targetSheet.RalraNo.SpreadScaleMode == FarPoint.Win.ScaleMode.None) {
                previewSpread.SpreadScaleMode = FarPoint.Win.ScaleMode.ZoomDpiSupport;
            }
            unprotectedSheet.SheetName = "Unprotected";
            unprotectedSheet.ApplyLegacyBehaviors(sheetSpreadLegacyBehavior, true);
            protectedSheet.SheetName = "Protected";
            protectedSheet.ApplyLegacyBehaviors(sheetSpreadLegacyBehavior, true);
            previewLabel.Dock = System.Windows.Forms.DockStyle.Top;
            previewLabel.Name = "labelPreview";
            previewLabel.Size = new System.Drawing.Size(226, 23);
            previewLabel.TabIndex = 13;
            previewLabel.Text = "Preview:";
            applyButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            applyButton.Location = new System.Drawing.Point(288, 8);
            applyButton.Name = "buttonApply";
            applyButton.Size = new System.Drawing.Size(80, 24);
            applyButton.TabIndex = 15;
            applyButton.Text = "Apply";
            applyButton.Click += new System.EventHandler(OnApplyClick);
            AcceptButton = okButton;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            ShowIcon = false;
            ClientSize = new System.Drawing.Size(810, 558);
            Controls.AddRange(new System.Windows.Forms.Control[] { previewPanel, splitter, listPanel, buttonPanel });
            DockPadding.All = 8;
            KeyPreview = true;
            Name = "SheetSkinsForm";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "SheetSkin Editor";
            buttonPanel.ResumeLayout(false);
            listPanel.ResumeLayout(false);
            tabControl.ResumeLayout(false);
            predefinedTab.ResumeLayout(false);
            savedTab.ResumeLayout(false);
            customTab.ResumeLayout(false);
            previewPanel.ResumeLayout(false);
            ResumeLayout(false);
            AcceptButton = okButton;
            CancelButton = cancelButton;

        }
        /// <summary>
        /// Gives callers the Help button, for example to hide it or reposition it.
        /// </summary>
        public System.Windows.Forms.Control HelpBtn {
            get {
                return helpButton;
            }
        }
        /// <summary>
        /// Finds the skins folder from an install directory recorded under the classes-root
        /// registry hive, with the executing assembly's full version in the key path. For version
        /// M.m.b.r it opens the subkey "...\vM.m.b.r\InstallDir". Without that key it falls back to
        /// Program Files plus "SpreadWin" and the major version. Either way "\Skins" is appended,
        /// so major version M with no key yields &lt;Program Files&gt;\SpreadWinM\Skins.
        /// </summary>
        internal static string GetSkinsFolder() {
            string folder = null;
            System.Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            string defaultFolder = (System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles) + ("\\SpreadWin" + version.Major.ToString()));
            Microsoft.Win32.RegistryKey installKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(("FarPoint.Win.Spread\\v" + (version.Major.ToString() + ("." + (version.Minor.ToString() + ("." + (version.Build.ToString() + ("." + (version.Revision.ToString() + "\\InstallDir")))))))));
            if ((installKey != null)) {
                // A null value name reads the key's default value. If that value is absent,
                // GetValue returns defaultFolder instead.
                folder = (installKey.GetValue(null, defaultFolder) as string);
            }
            else {
                folder = defaultFolder;
            }
            folder += "\\Skins";
            return folder;
        }
        /// <summary>
        /// Fills both lists, chooses the initial tab and selection from the target's active skin,
        /// wires the edit model to the property grid, copies display settings from the target, and
        /// replaces default texts with localized ones. The order matters: the lists must be filled
        /// before any selection is made, and Changed is subscribed only after the initial CopyFrom
        /// calls.
        /// </summary>
        protected override void OnLoad(System.EventArgs e) {
            System.Collections.ArrayList skinList = new System.Collections.ArrayList();
            skinsFolder = GetSkinsFolder();
            // If the folder can't be created because access is denied, saving is disabled for the
            // session, but the pre-defined skins stay usable.
            if ((System.IO.Directory.Exists(skinsFolder) == false)) {
                try {
                    System.IO.Directory.CreateDirectory(skinsFolder);
                }
                catch (System.UnauthorizedAccessException) {
                    saveSkinButton.Enabled = false;
                }
            }
            // Built-ins go in first, which keeps their array indices equal to their pre-defined
            // list rows.
            foreach (SheetSkin plugInSkin in DefaultSkins.Skins) {
                skinList.Add(plugInSkin);
                predefinedList.Items.Add(plugInSkin.Name);
            }
            // Starts empty, so a missing or unreadable folder simply yields no saved skins.
            string[] files = (new string[0]);
            try {
                if (System.IO.Directory.Exists(skinsFolder)) {
                    files = System.IO.Directory.GetFiles(skinsFolder);
                }
            }
            catch (System.Exception) {
            }
            foreach (string file in files) {
                // Only names whose last four characters are exactly ".skn" are loaded. The
                // comparison is case-sensitive, so ".SKN" is skipped.
                if (((file.Length > 4) && file.Substring((file.Length - 4), 4).Equals(".skn"))) {
                    try {
                        // Any load failure is turned into an ArgumentException and the outer catch
                        // swallows it, so a corrupt skin file is silently left out of the list.
                        try {
                            skinList.Add(SheetSkin.Load(file));
                        }
                        catch (System.Exception) {
                            throw new System.ArgumentException();
                        }
                    }
                    catch (System.ArgumentException) {
                    }
                }
            }
            skins = new SheetSkin[skinList.Count];
            skinList.CopyTo(skins, 0);
            // Only entries after the built-ins appear in the saved list. The list sorts them
            // itself, so their rows need not follow array order.
            for (int index = DefaultSkins.Count; (index < skins.Length); index++) {
                savedList.Items.Add(skins[index].Name);
            }
            // Stays disabled until a saved skin is selected.
            deleteSkinButton.Enabled = false;
            SheetSkin activeSkin = ((targetSheet != null) ? targetSheet.ActiveSkin : null);
            if (((targetSheet != null) && (activeSkin != null))) {
                customSkin.CopyFrom(activeSkin);
                customSkin.SheetSkin.Apply(previewSpread.Sheets);
                // The lookup relies on SheetSkin.Equals through IList. When it finds a match,
                // setting the selection raises the list's SelectedIndexChanged handler, which
                // previews the skin and copies it into the model.
                if (((System.Collections.IList)(skins)).Contains(activeSkin)) {
                    int skinIndex = ((System.Collections.IList)(skins)).IndexOf(activeSkin);
                    if ((skinIndex < DefaultSkins.Count)) {
                        predefinedList.SelectedIndex = skinIndex;
                    }
                    else {
                        // Saved rows are located by name, because the sorted list order differs
                        // from array order.
                        savedList.SelectedIndex = savedList.Items.IndexOf(skins[skinIndex].Name);
                        tabControl.SelectedIndex = 1;
                    }
                }
                else {
                    // An active skin that matches no known skin can only be shown as a custom
                    // skin, so the dialog opens on the Custom tab.
                    tabControl.SelectedIndex = 2;
                }
            }
            else {
                // Without an active skin, the model starts from the default skin under a fresh
                // name such as CustomSkin1. The saved list is already filled, so the name avoids
                // every saved name.
                predefinedList.SelectedIndex = -1;
                string customName = GetUniqueCustomName();
                customSkin.CopyFrom(DefaultSkins.Default);
                customSkin.SheetSkin.Apply(previewSpread.Sheets);
                customSkin.Name = customName;
            }
            // The preview mirrors the right-to-left setting of the control that owns the target's
            // first view.
            if (((targetSheet != null) && (targetSheet.SpreadViews.Count > 0))) {
                previewSpread.RightToLeft = ((FarPoint.Win.Spread.SpreadView)(targetSheet.SpreadViews[0])).Owner.RightToLeft;
            }
            propertyGrid.SelectedObject = customSkin;
            // Subscribed only now, so the CopyFrom and Name assignments above don't mark the
            // custom skin as dirty.
            customSkin.Changed += new System.EventHandler(OnCustomSkinChanged);
            // Computed after the selection is settled, since both the chosen tab and the chosen
            // list row affect the result.
            UpdateApplyButton();
            tabControl.Focus();
            // The protected preview sheet locks its default style only when the Style legacy
            // behavior is on.
            if (((previewSpread.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Style) != 0)) {
                protectedSheet.DefaultStyle.Locked = true;
            }
            if (targetSheet != null) {
                if ((targetSheet.SpreadViews.Count > 0)) {
                    previewSpread.VisualStyles = ((FarPoint.Win.Spread.SpreadView)(targetSheet.SpreadViews[0])).Owner.VisualStyles;
                }
                previewSpread.ActiveSheet.VisualStyles = targetSheet.VisualStyles;
            }
            if (targetSheet != null) {
                previewSpread.ActiveSheet.SelectionStyle = targetSheet.SelectionStyle;
            }
            // Replaces the designer texts and message formats with localized resource strings.
            // These calls run after any selection logic, so no message shown during setup uses
            // them.
            Text = global::ResourceHolder.ResourceStrings2.GetString("SheetSkinEditor.Title");
            predefinedTab.Text = global::ResourceHolder.ResourceStrings2.GetString("SheetSkinEditor.PreDefined");
            savedTab.Text = global::ResourceHolder.ResourceStrings2.GetString("SheetSkinEditor.Saved");
            customTab.Text = global::ResourceHolder.ResourceStrings2.GetString("SheetSkinEditor.Custom");
            previewLabel.Text = global::ResourceHolder.ResourceStrings2.GetString("SheetSkinEditor.Preview");
            okButton.Text = global::ResourceHolder.ResourceStrings2.GetString("SheetSkinEditor.OK");
            cancelButton.Text = global::ResourceHolder.ResourceStrings2.GetString("SheetSkinEditor.Cancel");
            applyButton.Text = global::ResourceHolder.ResourceStrings2.GetString("SheetSkinEditor.Apply");
            helpButton.Text = global::ResourceHolder.ResourceStrings2.GetString("SheetSkinEditor.Help");
            saveSkinButton.Text = global::ResourceHolder.ResourceStrings2.GetString("SheetSkinEditor.Save");
            deleteSkinButton.Text = global::ResourceHolder.ResourceStrings2.GetString("SheetSkinEditor.Delete");
            noNameMessage = global::ResourceHolder.ResourceStrings2.GetString("SheetSkinEditor.noCustomSkinName");
            invalidNameCaption = global::ResourceHolder.ResourceStrings2.GetString("SheetSkinEditor.invalidName");
            overwriteMessage = global::ResourceHolder.ResourceStrings2.GetString("SheetSkinEditor.overwriteFile");
            overwriteCaption = global::ResourceHolder.ResourceStrings2.GetString("SheetSkinEditor.confirmOverwrite");
            savedMessage = global::ResourceHolder.ResourceStrings2.GetString("SheetSkinEditor.savedSkin");
            editorCaption = global::ResourceHolder.ResourceStrings2.GetString("SheetSkinEditor.sheetSkinEditor");
            deleteMessage = global::ResourceHolder.ResourceStrings2.GetString("SheetSkinEditor.deleteSkin");
            deleteCaption = global::ResourceHolder.ResourceStrings2.GetString("SheetSkinEditor.confirmDelete");
            customModifiedMessage = global::ResourceHolder.ResourceStrings2.GetString("SheetSkinEditor.customModified");
            saveCustomCaption = global::ResourceHolder.ResourceStrings2.GetString("SheetSkinEditor.saveCustom");
            // The base call comes last, so Load event handlers see a fully populated dialog.
            base.OnLoad(e);
        }
        /// <summary>
        /// Runs for every property edited in the grid and for every CopyFrom made by a selection
        /// change. The latter is why merely picking a skin also sets customDirty and repaints the
        /// preview.
        /// </summary>
        private void OnCustomSkinChanged(object sender, System.EventArgs e) {
            customDirty = true;
            customSkin.SheetSkin.Apply(previewSpread.Sheets);
            UpdateApplyButton();
        }
        /// <summary>
        /// Returns the first name of the form CustomSkinN, counting up from 1, that is not already
        /// an item of the saved list. For example, with CustomSkin1 and CustomSkin2 saved it
        /// returns CustomSkin3. The match is exact and case-sensitive, and pre-defined names aren't
        /// checked.
        /// </summary>
        private string GetUniqueCustomName() {
            string baseName = "CustomSkin";
            int number = 1;
            string candidate = "CustomSkin1";
            while (savedList.Items.Contains(candidate)) {
                number++;
                candidate = (baseName + number.ToString());
            }
            return candidate;
        }
        /// <summary>
        /// Writes the model to &lt;skinsFolder&gt;\&lt;Name&gt;.skn. A model named "Blue" goes to
        /// ...\Skins\Blue.skn. It also updates the skins array and the saved list, and it is called
        /// from the tab-change prompt with a null sender.
        /// </summary>
        private void OnSaveSkinClick(object sender, System.EventArgs e) {
            // A null, empty or blank name such as "   " is rejected before any file work, and
            // focus returns to the grid so the name can be fixed.
            if (((((customSkin.Name == null) || (customSkin.Name.Length == 0))) || (customSkin.Name.Trim().Length == 0))) {
                MessageHelper.ShowMessage(this, noNameMessage, invalidNameCaption);
                propertyGrid.Focus();
                return;
            }
            // The folder may still be missing if creating it in OnLoad failed for a reason other
            // than access, so it is created again here.
            if ((System.IO.Directory.Exists(skinsFolder) == false)) {
                try {
                    System.IO.Directory.CreateDirectory(skinsFolder);
                }
                catch (System.UnauthorizedAccessException) {
                    string format = global::SpreadResources.FolderErrorStrings.GetString("SheetSkinsForm.CreateSkinsFolderException");
                    string message = System.String.Format(format, skinsFolder);
                    global::MessageHelper.ShowMessage(this, message, global::SpreadResources.FolderErrorStrings.GetString("SheetSkinEditor.Title"));
                    return;
                }
            }
            // A snapshot: SheetSkin builds a new object from the model's current fields, so later
            // edits don't change what is written.
            SheetSkin skin = customSkin.SheetSkin;
            string fileName = ((skinsFolder + "\\") + (customSkin.Name + ".skn"));
            bool exists = false;
            try {
                if (System.IO.File.Exists(fileName)) {
                    exists = true;
                    // Answering No leaves the file, the lists and customDirty untouched.
                    if ((global::MessageHelper.ShowMessageWithButtons(this, overwriteMessage, overwriteCaption, System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)) {
                        return;
                    }
                }
                // When the file already existed, each array entry with the same name is replaced,
                // built-ins included. If no entry matches, for example because the file was
                // skipped at load, exists ends up false and the skin is appended instead.
                if (exists) {
                    exists = false;
                    for (int index = 0; (index < skins.Length); index++) {
                        if (skins[index].Name.Equals(skin.Name)) {
                            skins[index] = skin;
                            this.savedList.SelectedIndex = savedList.Items.IndexOf(skin.Name);
                            exists = true;
                        }
                    }
                }
                if ((exists == false)) {
                    // Grows the array by one, with the new skin last. For a 6-entry array the new
                    // skin lands at index 6.
                    SheetSkin[] newSkins = new SheetSkin[(skins.Length + 1)];
                    skins.CopyTo(newSkins, 0);
                    newSkins[(newSkins.Length - 1)] = skin;
                    skins = newSkins;
                    // The sorted list decides where the name goes, so the row is found again with
                    // IndexOf.
                    savedList.Items.Add(skin.Name);
                    savedList.SelectedIndex = savedList.Items.IndexOf(skin.Name);
                }
                // The same path as fileName, since the snapshot carries the model's name.
                SheetSkin.WriteToFile(skin, ((skinsFolder + "\\") + (skin.Name + ".skn")));
                editorCaption = global::SpreadResources.FolderErrorStrings.GetString("SheetSkinEditor.Title");
                global::MessageHelper.ShowMessage(this, System.String.Format(savedMessage, skin.Name), editorCaption);
                // Cleared last, because selecting the saved row above can run
                // OnSavedSelectedIndexChanged, whose CopyFrom raises Changed and sets the flag
                // again.
                customDirty = false;
            }
            catch (System.UnauthorizedAccessException) {
                string message = System.String.Format(global::ResourceHolder.ResourceStrings2.GetString("SheetSkinsForm.SaveSkinsException"), skinsFolder);
                saveSkinButton.Enabled = false;
                global::MessageHelper.ShowMessage(this, message, global::ResourceHolder.ResourceStrings2.GetString("SheetSkinEditor.Title"));
            }
        }
        /// <summary>
        /// A pre-defined row maps straight into skins, because built-ins occupy the first indices.
        /// </summary>
        private void OnPredefinedSelectedIndexChanged(object sender, System.EventArgs e) {
            if ((predefinedList.SelectedIndex > -1)) {
                SheetSkin skin = skins[predefinedList.SelectedIndex];
                skin.Apply(previewSpread.Sheets);
                customSkin.CopyFrom(skin);
                // Renaming gives the copy a fresh unique name, so saving it later creates a new
                // file rather than using the built-in's name. The Name setter raises Changed
                // again, which repaints the preview once more.
                customSkin.Name = GetUniqueCustomName();
                // CopyFrom sets fields directly, so the grid has to be refreshed to show the new
                // values.
                propertyGrid.Refresh();
                // Clearing the saved selection raises that list's handler with -1, which disables
                // Delete.
                savedList.SelectedIndex = -1;
                UpdateApplyButton();
            }
        }
        /// <summary>
        /// The button's DialogResult closes the dialog after this handler. Applying first only
        /// happens when UpdateApplyButton has found something new to apply.
        /// </summary>
        private void OnOkClick(object sender, System.EventArgs e) {
            if (applyButton.Enabled) {
                OnApplyClick(applyButton, System.EventArgs.Empty);
            }
        }
        private void OnHelpClick(object sender, System.EventArgs e) {
            FarPoint.Win.Spread.RalraNo.DisplayHelp(this, global::SpreadResources.HelpStrings.GetString("Help_Url_Suffix.SDSheetSkinEditor"), null, null);
        }
        /// <summary>
        /// Requires a saved row to be selected, which is the only time Delete is enabled. Finds the
        /// skin by the row's name, asks for confirmation, deletes the file, and then removes the
        /// skin from the array and from the list.
        /// </summary>
        private void OnDeleteSkinClick(object sender, System.EventArgs e) {
            int selectedIndex = savedList.SelectedIndex;
            int skinIndex = DefaultSkins.Count;
            SheetSkin skin = null;
            // skinIndex keeps the position of the match after the break, and the array rebuild
            // below uses it.
            for (; (skinIndex < skins.Length); skinIndex++) {
                if (skins[skinIndex].Name.Equals(savedList.Items[selectedIndex])) {
                    skin = skins[skinIndex];
                    break;
                }
            }
            if ((skin == null)) {
                deleteSkinButton.Enabled = false;
                return;
            }
            if ((System.Windows.Forms.DialogResult.Yes != global::MessageHelper.ShowMessageWithButtons(this, System.String.Format(deleteMessage, skin.Name), deleteCaption, System.Windows.Forms.MessageBoxButtons.YesNo))) {
                return;
            }
            string fileName = ((skinsFolder + "\\") + (skin.Name + ".skn"));
            bool deleted = true;
            try {
                // File.Delete raises no error for a file that is already gone, so only denied
                // access stops the removal.
                System.IO.File.Delete(fileName);
            }
            catch (System.UnauthorizedAccessException) {
                string format = global::ResourceHolder.ResourceStrings2.GetString("SheetSkinsForm.DeleteSkinException");
                string message = System.String.Format(format, fileName);
                deleted = false;
                global::MessageHelper.ShowMessage(this, message, global::ResourceHolder.ResourceStrings2.GetString("SheetSkinEditor.Title"));
            }
            if ((deleted == false)) {
                this.tabControl.Focus();
                deleteSkinButton.Enabled = false;
                return;
            }
            // Copies every entry except the one at skinIndex. With 5 entries and skinIndex 3,
            // new[0..2] takes old[0..2] and new[3] takes old[4].
            SheetSkin[] newSkins = new SheetSkin[(skins.Length - 1)];
            for (int index = 0; (index < (skins.Length - 1)); index++) {
                if ((index < skinIndex)) {
                    newSkins[index] = skins[index];
                }
                else {
                    newSkins[index] = skins[(index + 1)];
                }
            }
            skins = newSkins;
            savedList.Items.RemoveAt(selectedIndex);
            // The model falls back to the default skin under a new unique name. Its Changed events
            // repaint the preview and set customDirty, which is why the flag is cleared right
            // after.
            customSkin.CopyFrom(DefaultSkins.Default);
            customSkin.Name = GetUniqueCustomName();
            customDirty = false;
            // Moves the selection to a neighbouring row. In a 3-row list, deleting row 2 selects
            // row 1, while deleting row 0 selects row 0, which now holds the former row 1. An
            // emptied list leaves nothing to delete.
            if (((selectedIndex > 0) && (selectedIndex == savedList.Items.Count))) {
                savedList.SelectedIndex = (selectedIndex - 1);
                savedList.Focus();
            }
            else if ((savedList.Items.Count > 0)) {
                savedList.SelectedIndex = selectedIndex;
                savedList.Focus();
            }
            else {
                tabControl.Focus();
                deleteSkinButton.Enabled = false;
            }
        }
        private void OnTabSelectedIndexChanged(object sender, System.EventArgs e) {
            // Entering the Custom tab resets the flag, so only edits made from here on count as
            // unsaved.
            if ((tabControl.SelectedIndex == 2)) {
                customDirty = false;
            }
            else {
                // The save prompt appears only when the user leaves the Custom tab with edits. If
                // the save is then refused or fails validation, the tab change still goes ahead.
                if (((previousTabIndex == 2) && (customDirty && (System.Windows.Forms.DialogResult.Yes == global::MessageHelper.ShowMessageWithButtons(this, customModifiedMessage, saveCustomCaption, System.Windows.Forms.MessageBoxButtons.YesNo))))) {
                    OnSaveSkinClick(null, System.EventArgs.Empty);
                }
            }
            previousTabIndex = tabControl.SelectedIndex;
            UpdateApplyButton();
        }
        /// <summary>
        /// The saved skin named by the saved list's selection, or null. The selection must be set.
        /// The search does not stop at the first hit, so the last entry with that name wins.
        /// </summary>
        private SheetSkin GetSelectedSavedSkin() {
            SheetSkin skin = null;
            for (int index = DefaultSkins.Count; (index < skins.Length); index++) {
                if (skins[index].Name.Equals(savedList.Items[savedList.SelectedIndex])) {
                    skin = skins[index];
                }
            }
            return skin;
        }
        /// <summary>
        /// A cleared selection only disables Delete. A real selection previews the skin, loads it
        /// into the model under its saved name (so a later save targets the same file), and clears
        /// the pre-defined selection.
        /// </summary>
        private void OnSavedSelectedIndexChanged(object sender, System.EventArgs e) {
            if ((savedList.SelectedIndex > -1)) {
                SheetSkin skin = GetSelectedSavedSkin();
                if ((skin == null)) {
                    return;
                }
                skin.Apply(previewSpread.Sheets);
                customSkin.CopyFrom(skin);
                deleteSkinButton.Enabled = true;
                propertyGrid.Refresh();
                predefinedList.SelectedIndex = -1;
                UpdateApplyButton();
            }
            else {
                deleteSkinButton.Enabled = false;
            }
        }
        /// <summary>
        /// Applies whichever skin the active tab stands for: the selected built-in, the saved
        /// entries named by the selection, or the edited model. ActiveSkin is reset to null before
        /// each of these.
        /// </summary>
        private void OnApplyClick(object sender, System.EventArgs e) {
            if ((targetSheet != null)) {
                if ((tabControl.SelectedIndex == 0)) {
                    if ((predefinedList.SelectedIndex > -1)) {
                        targetSheet.ActiveSkin = null;
                        DefaultSkins.Skins[predefinedList.SelectedIndex].Apply(targetSheet);
                    }
                }
                else {
                    if ((tabControl.SelectedIndex == 1)) {
                        if ((savedList.SelectedIndex > -1)) {
                            targetSheet.ActiveSkin = null;
                            // Every saved entry with the selected name is applied in array order,
                            // so with duplicate names the last one is applied last.
                            for (int index = DefaultSkins.Count; (index < skins.Length); index++) {
                                if (skins[index].Name.Equals(savedList.Items[savedList.SelectedIndex])) {
                                    skins[index].Apply(targetSheet);
                                }
                            }
                        }
                    }
                    else {
                        targetSheet.ActiveSkin = null;
                        customSkin.SheetSkin.Apply(targetSheet);
                    }
                }
                targetSheet.NotifyVisualChanged(-1, -1, -1, -1);
                // Stays disabled until UpdateApplyButton next finds a difference.
                applyButton.Enabled = false;
            }
        }
        /// <summary>
        /// Picks the candidate skin from the active tab: the pre-defined row, the saved entry, or
        /// the model's snapshot. Without a target the button is always disabled.
        /// </summary>
        private void UpdateApplyButton() {
            SheetSkin selectedSkin = null;
            if ((targetSheet != null)) {
                if (((tabControl.SelectedIndex == 0) && (predefinedList.SelectedIndex >= 0))) {
                    selectedSkin = skins[predefinedList.SelectedIndex];
                }
                else {
                    if (((tabControl.SelectedIndex == 1) && (savedList.SelectedIndex >= 0))) {
                        selectedSkin = GetSelectedSavedSkin();
                    }
                    else {
                        if ((tabControl.SelectedIndex == 2)) {
                            selectedSkin = customSkin.SheetSkin;
                        }
                    }
                }
                // With no active skin on the target, any pre-defined selection enables Apply,
                // whatever tab is showing.
                if (((targetSheet.ActiveSkin == null) && (predefinedList.SelectedIndex >= 0))) {
                    applyButton.Enabled = true;
                    return;
                }
                // Otherwise Apply is enabled when the candidate differs from the target's
                // sheetSkin. The one exception is the Pre-Defined tab with row 0 selected while
                // sheetSkin is null, which leaves it disabled.
                if (((selectedSkin != null) && (selectedSkin.Equals(targetSheet.sheetSkin) == false))) {
                    if ((tabControl.SelectedIndex != 0) || targetSheet.sheetSkin != null || predefinedList.SelectedIndex != 0) {
                        applyButton.Enabled = true;
                        return;
                    }
                }
            }
            applyButton.Enabled = false;
        }
        /// <summary>
        /// A mutable mirror of SheetSkin that the property grid can edit. Each setter stores its
        /// value and raises Changed, and the SheetSkin property turns the current fields back into
        /// an immutable skin. The attributes supply grid descriptions, default markers and, for the
        /// parent-style names, a converter.
        /// </summary>
        private class SkinEditModel {
            private string name;
            private bool flatColumnHeader;
            private bool flatColumnFooter;
            private bool footerFontBold;
            private bool flatRowHeader;
            private bool headerFontBold;
            private FarPoint.Win.Spread.AutoFilterMode autoFilterMode;
            /// <summary>
            /// The backing delegate of Changed. The form subscribes once, in OnLoad.
            /// </summary>
            private System.EventHandler changed;
            [FpDescriptionAttribute("SheetSkin.FilterBarForeColor")]
            public System.Drawing.Color FilterBarForeColor {
                get { return filterBarForeColor; }
                set {
                    filterBarForeColor = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [FpDescriptionAttribute("SheetSkin.FilterBarBackColor")]
            public System.Drawing.Color FilterBarBackColor {
                get { return filterBarBackColor; }
                set {
                    filterBarBackColor = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [FpDescriptionAttribute("SheetSkin.FilterBarHeaderForeColor")]
            public System.Drawing.Color FilterBarHeaderForeColor {
                get { return filterBarHeaderForeColor; }
                set {
                    filterBarHeaderForeColor = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [FpDescriptionAttribute("SheetSkin.FilterBarHeaderBackColor")]
            public System.Drawing.Color FilterBarHeaderBackColor {
                get { return filterBarHeaderBackColor; }
                set {
                    filterBarHeaderBackColor = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [FpDescriptionAttribute("SheetSkin.FilterBarParent")]
            [System.ComponentModel.DefaultValue("FilterBarEnhanced")]
            [System.ComponentModel.TypeConverter(typeof(ParentStyleNameConverter))]
            public string FilterBarParent {
                get {
                    return filterBarParent;
                }
                set {
                    filterBarParent = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [FpDescriptionAttribute("SheetSkin.FilterBarHeaderParent")]
            [System.ComponentModel.DefaultValue("RowHeaderEnhanced")]
            [System.ComponentModel.TypeConverter(typeof(ParentStyleNameConverter))]
            public string FilterBarHeaderParent {
                get {
                    return filterBarHeaderParent;
                }
                set {
                    filterBarHeaderParent = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [FpDescriptionAttribute("SheetSkin.AutoFilterMode")]
            [System.ComponentModel.DefaultValue(typeof(FarPoint.Win.Spread.AutoFilterMode), "FilterGadget")]
            public FarPoint.Win.Spread.AutoFilterMode AutoFilterMode {
                get { return autoFilterMode; }
                set {
                    autoFilterMode = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            /// <summary>
            /// Also becomes the file name on save, so the form rejects null, empty or blank values
            /// there.
            /// </summary>
            [FpDescriptionAttribute("SheetSkin.Name")]
            public string Name {
                get { return name; }
                set {
                    name = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "Control")]
            [FpDescriptionAttribute("SheetSkin.BackColor")]
            public System.Drawing.Color BackColor {
                get { return backColor; }
                set {
                    backColor = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [FpDescriptionAttribute("SheetSkin.CellBackColor")]
            public System.Drawing.Color CellBackColor {
                get {
                    return cellBackColor;
                }
                set {
                    cellBackColor = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [FpDescriptionAttribute("SheetSkin.CellForeColor")]
            public System.Drawing.Color CellForeColor {
                get { return cellForeColor; }
                set {
                    cellForeColor = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [System.ComponentModel.DefaultValue(FarPoint.Win.Spread.GridLines.Both)]
            [FpDescriptionAttribute("SheetSkin.GridLines")]
            public FarPoint.Win.Spread.GridLines GridLines {
                get { return gridLines; }
                set {
                    gridLines = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "LightGray")]
            [FpDescriptionAttribute("SheetSkin.GridLineColor")]
            public System.Drawing.Color GridLineColor {
                get { return gridLineColor; }
                set {
                    gridLineColor = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "Control")]
            [FpDescriptionAttribute("SheetSkin.HeaderBackColor")]
            public System.Drawing.Color HeaderBackColor {
                get { return headerBackColor; }
                set {
                    headerBackColor = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "Control")]
            [FpDescriptionAttribute("SheetSkin.FooterBackColor")]
            public System.Drawing.Color FooterBackColor {
                get {
                    return footerBackColor;
                }
                set {
                    footerBackColor = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [FpDescriptionAttribute("SheetSkin.FooterForeColor")]
            public System.Drawing.Color FooterForeColor {
                get {
                    return footerForeColor;
                }
                set {
                    footerForeColor = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [FpDescriptionAttribute("SheetSkin.HeaderForeColor")]
            public System.Drawing.Color HeaderForeColor {
                get { return headerForeColor; }
                set {
                    headerForeColor = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [System.ComponentModel.DefaultValue(false)]
            [FpDescriptionAttribute("SheetSkin.FlatColumnHeader")]
            public bool FlatColumnHeader {
                get { return flatColumnHeader; }
                set {
                    flatColumnHeader = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [System.ComponentModel.DefaultValue(false)]
            [FpDescriptionAttribute("SheetSkin.FlatColumnFooter")]
            public bool FlatColumnFooter {
                get { return flatColumnFooter; }
                set {
                    flatColumnFooter = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [System.ComponentModel.DefaultValue(false)]
            [FpDescriptionAttribute("SheetSkin.FlatRowHeader")]
            public bool FlatRowHeader {
                get { return flatRowHeader; }
                set {
                    flatRowHeader = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [System.ComponentModel.DefaultValue(false)]
            [FpDescriptionAttribute("SheetSkin.HeaderFontBold")]
            public bool HeaderFontBold {
                get {
                    return headerFontBold;
                }
                set {
                    headerFontBold = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [System.ComponentModel.DefaultValue(false)]
            [FpDescriptionAttribute("SheetSkin.FooterFontBold")]
            public bool FooterFontBold {
                get {
                    return footerFontBold;
                }
                set {
                    footerFontBold = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [FpDescriptionAttribute("SheetSkin.SelectionBackColor")]
            public System.Drawing.Color SelectionBackColor {
                get {
                    return selectionBackColor;
                }
                set {
                    selectionBackColor = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [FpDescriptionAttribute("SheetSkin.SelectionForeColor")]
            public System.Drawing.Color SelectionForeColor {
                get {
                    return selectionForeColor;
                }
                set {
                    selectionForeColor = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [FpDescriptionAttribute("SheetSkin.EvenRowBackColor")]
            public System.Drawing.Color EvenRowBackColor {
                get {
                    return evenRowBackColor;
                }
                set {
                    evenRowBackColor = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [FpDescriptionAttribute("SheetSkin.OddRowBackColor")]
            public System.Drawing.Color OddRowBackColor {
                get {
                    return oddRowBackColor;
                }
                set {
                    oddRowBackColor = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [System.ComponentModel.DefaultValue(true)]
            [FpDescriptionAttribute("SheetSkin.ShowColumnHeader")]
            public bool ShowColumnHeader {
                get { return showColumnHeader; }
                set {
                    showColumnHeader = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [System.ComponentModel.DefaultValue(true)]
            [FpDescriptionAttribute("SheetSkin.ShowColumnFooter")]
            public bool ShowColumnFooter {
                get {
                    return showColumnFooter;
                }
                set {
                    showColumnFooter = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [System.ComponentModel.DefaultValue(true)]
            [FpDescriptionAttribute("SheetSkin.ShowRowHeader")]
            public bool ShowRowHeader {
                get { return showRowHeader; }
                set {
                    showRowHeader = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [System.ComponentModel.DefaultValue("HeaderDefault")]
            [FpDescriptionAttribute("SheetSkin.ColumnHeaderParent")]
            [System.ComponentModel.TypeConverter(typeof(ParentStyleNameConverter))]
            public string ColumnHeaderParent {
                get { return columnHeaderParent; }
                set {
                    columnHeaderParent = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [System.ComponentModel.DefaultValue("FooterDefault")]
            [FpDescriptionAttribute("SheetSkin.ColumnFooterParent")]
            [System.ComponentModel.TypeConverter(typeof(ParentStyleNameConverter))]
            public string ColumnFooterParent {
                get {
                    return columnFooterParent;
                }
                set {
                    columnFooterParent = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [System.ComponentModel.DefaultValue("HeaderDefault")]
            [FpDescriptionAttribute("SheetSkin.RowHeaderParent")]
            [System.ComponentModel.TypeConverter(typeof(ParentStyleNameConverter))]
            public string RowHeaderParent {
                get { return rowHeaderParent; }
                set {
                    rowHeaderParent = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [System.ComponentModel.DefaultValue("DataAreaDefault")]
            [FpDescriptionAttribute("SheetSkin.DataAreaParent")]
            [System.ComponentModel.TypeConverter(typeof(ParentStyleNameConverter))]
            public string DataAreaParent {
                get { return dataAreaParent; }
                set {
                    dataAreaParent = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            [System.ComponentModel.DefaultValue("HeaderDefault")]
            [FpDescriptionAttribute("SheetSkin.CornerParent")]
            [System.ComponentModel.TypeConverter(typeof(ParentStyleNameConverter))]
            public string CornerParent {
                get {
                    return cornerParent;
                }
                set {
                    cornerParent = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
            /// <summary>
            /// Hidden from the grid. Each read builds a new SheetSkin from all of the model's
            /// fields, so callers get a snapshot that later edits leave unchanged.
            /// </summary>
            [System.ComponentModel.Browsable(false)]
            public SheetSkin SheetSkin {
                get {
                    return new SheetSkin(name, backColor, cellBackColor, cellForeColor, gridLineColor, gridLines, headerBackColor, footerBackColor, headerForeColor, footerForeColor, selectionBackColor, selectionForeColor, evenRowBackColor, oddRowBackColor, flatColumnHeader, flatColumnFooter, flatRowHeader, headerFontBold, footerFontBold, showColumnHeader, showColumnFooter, showRowHeader, columnHeaderParent, columnFooterParent, rowHeaderParent, dataAreaParent, cornerParent, filterBarParent, filterBarHeaderParent, filterBarBackColor, filterBarForeColor, filterBarHeaderBackColor, filterBarHeaderForeColor, autoFilterMode);
                }
            }
            /// <summary>
            /// These initial values last only until the first CopyFrom, which OnLoad performs in
            /// every branch before the grid shows the model.
            /// </summary>
            private System.Drawing.Color backColor = System.Drawing.SystemColors.AppWorkspace;
            private System.Drawing.Color cellBackColor = System.Drawing.Color.Empty;
            private System.Drawing.Color cellForeColor = System.Drawing.Color.Empty;
            private FarPoint.Win.Spread.GridLines gridLines = FarPoint.Win.Spread.GridLines.Both;
            /// <summary>
            /// An opaque gray: FromArgb with three components sets red, green and blue to 192 each
            /// and alpha to 255.
            /// </summary>
            private System.Drawing.Color gridLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            private System.Drawing.Color headerBackColor = System.Drawing.SystemColors.Control;
            private System.Drawing.Color headerForeColor = System.Drawing.Color.Empty;
            private System.Drawing.Color footerBackColor = System.Drawing.SystemColors.Control;
            private System.Drawing.Color footerForeColor = System.Drawing.Color.Empty;
            private bool showColumnFooter = true;
            private string columnFooterParent = "HeaderDefault";
            private System.Drawing.Color selectionBackColor = System.Drawing.Color.Empty;
            private System.Drawing.Color selectionForeColor = System.Drawing.Color.Empty;
            private System.Drawing.Color evenRowBackColor = System.Drawing.Color.Empty;
            private System.Drawing.Color oddRowBackColor = System.Drawing.Color.Empty;
            private bool showColumnHeader = true;
            private bool showRowHeader = true;
            private string columnHeaderParent = "HeaderDefault";
            private string rowHeaderParent = "HeaderDefault";
            private string dataAreaParent = "DataAreaDefault";
            private string cornerParent = "HeaderDefault";
            private string filterBarParent = "FilterBarEnhanced";
            private string filterBarHeaderParent = "RowHeaderEnhanced";
            private System.Drawing.Color filterBarBackColor = System.Drawing.SystemColors.Control;
            private System.Drawing.Color filterBarForeColor = System.Drawing.Color.Empty;
            private System.Drawing.Color filterBarHeaderBackColor = System.Drawing.SystemColors.Control;
            private System.Drawing.Color filterBarHeaderForeColor = System.Drawing.Color.Empty;
            public SkinEditModel() {
            }
            /// <summary>
            /// Overwrites every field from the given skin, name included, without going through the
            /// setters. As a result, exactly one Changed event is raised, at the end, instead of
            /// one per property.
            /// </summary>
            public void CopyFrom(SheetSkin skin) {
                name = skin.Name;
                backColor = skin.BackColor;
                cellBackColor = skin.CellBackColor;
                cellForeColor = skin.CellForeColor;
                gridLines = skin.GridLines;
                gridLineColor = skin.GridLineColor;
                headerBackColor = skin.HeaderBackColor;
                headerForeColor = skin.HeaderForeColor;
                flatColumnHeader = skin.FlatColumnHeader;
                footerBackColor = skin.FooterBackColor;
                footerForeColor = skin.FooterForeColor;
                flatColumnFooter = skin.FlatColumnFooter;
                footerFontBold = skin.FooterFontBold;
                showColumnFooter = skin.ShowColumnFooter;
                columnFooterParent = skin.ColumnFooterParent;
                flatRowHeader = skin.FlatRowHeader;
                headerFontBold = skin.HeaderFontBold;
                selectionBackColor = skin.SelectionBackColor;
                selectionForeColor = skin.SelectionForeColor;
                evenRowBackColor = skin.EvenRowBackColor;
                oddRowBackColor = skin.OddRowBackColor;
                showColumnHeader = skin.ShowColumnHeader;
                showRowHeader = skin.ShowRowHeader;
                columnHeaderParent = skin.ColumnHeaderParent;
                rowHeaderParent = skin.RowHeaderParent;
                dataAreaParent = skin.DataAreaParent;
                cornerParent = skin.CornerParent;
                filterBarBackColor = skin.FilterBarBackColor;
                filterBarForeColor = skin.FilterBarForeColor;
                filterBarHeaderBackColor = skin.FilterBarHeaderBackColor;
                filterBarHeaderForeColor = skin.FilterBarHeaderForeColor;
                autoFilterMode = skin.AutoFilterMode;
                filterBarParent = skin.FilterBarParent;
                filterBarHeaderParent = skin.FilterBarHeaderParent;
                OnChanged(System.EventArgs.Empty);
            }
            /// <summary>
            /// A lock-free add and remove. Each pass combines the handler with the delegate last
            /// read, then swaps the result in only if the field still holds that delegate. If
            /// another thread changed the field meanwhile, the loop retries with the newer value.
            /// </summary>
            public event System.EventHandler Changed {
                add {
                    System.EventHandler expected;
                    System.EventHandler current = changed;
                    do {
                        expected = current;
                        var combined = ((System.EventHandler)(System.Delegate.Combine(expected, value)));
                        current = System.Threading.Interlocked.CompareExchange(ref changed, combined, expected);
                    }
                    while ((current != expected));
                }
                remove {
                    System.EventHandler expected;
                    System.EventHandler current = changed;
                    do {
                        expected = current;
                        var removed = ((System.EventHandler)(System.Delegate.Remove(expected, value)));
                        current = System.Threading.Interlocked.CompareExchange(ref changed, removed, expected);
                    }
                    while ((current != expected));
                }
            }
            /// <summary>
            /// Raises Changed synchronously on the caller's thread. With no subscriber, as before
            /// OnLoad wires the form up, setters just store their values.
            /// </summary>
            protected virtual void OnChanged(System.EventArgs e) {
                if ((changed != null)) {
                    changed(this, e);
                }
            }
        }
    }
}
