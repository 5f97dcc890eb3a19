/*
 * Runs a WinForms dialog that lists, previews, edits, saves and deletes spread skins and applies
 * the chosen one to a target. OnLoad builds one skins array: a null "(none)" slot, then the
 * built-in skins, then the .skn files read from the skins folder. It fills the predefined and
 * saved lists from that array. Choosing a row copies that skin into customSkin, which the property
 * grid edits; each edit raises Changed, re-skins the preview and calls Apply. Apply only sets
 * whether the Apply button is enabled, while apply_Clicked (also run by OK) writes the chosen skin
 * to a RalraNo target.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.IO;
using Microsoft.Win32;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    public class SpreadSkinsForm : Form
                                    {

        /// <summary>
        /// Working copy shown in the property grid. OnLoad may replace this instance before
        /// attaching the Changed handler; after that, list selections update it through CopyFrom
        /// instead of replacing it.
        /// </summary>
        SpreadSkin customSkin = new SpreadSkin();

        private Panel panelButtons;
        private Panel panelLeft;
        private Splitter splitter;
        private Panel panelPreview;
        private TabControl tabControl;
        private TabPage tabPredefined;
        private ListBox listPredefined;
        private TabPage tabSaved;
        private Button buttonDelete;
        private TabPage tabCustom;
        private Button buttonSave;
        private Label labelPreview;
        private Button buttonHelp;
        private Button buttonCancel;
        private Button buttonOK;
        /// <summary>
        /// Index 0 is null for "(none)" and indexes 1 to DefaultSpreadSkins.Count hold the built-in
        /// skins in list order, so listPredefined row n maps to skins[n]. Later entries are saved
        /// skins in load or save order, not in the sorted order of listSaved.
        /// </summary>
        private SpreadSkin[] skins;
        private string skinsFolder;
        /// <summary>
        /// Holds a RalraNo or a SheetView, depending on the constructor used, and stays null with
        /// the parameterless one. Only a RalraNo target can receive a skin in apply_Clicked or
        /// enable the Apply button.
        /// </summary>
        private object target;
        /// <summary>
        /// Set by changed and cleared by a successful save, by a delete and by entering the Custom
        /// tab. tab_Changed offers to save when the Custom tab is left while this is set.
        /// </summary>
        private bool customModified = false;
        /// <summary>
        /// Tab that was shown before the current SelectedIndexChanged event; it starts at 0, the
        /// Predefined tab.
        /// </summary>
        private int previousTabIndex;
        private ListBox listSaved;
        private PropertyGrid propertyGrid;
        private RalraNo previewSpread;
        private SheetView unprotectedSheet;
        private SheetView protectedSheet;
        private Button buttonApply;
        /// <summary>
        /// Default English texts; the end of OnLoad replaces them with resource strings.
        /// </summary>
        string msgNoCustomSkinName = "Custom skin must have a name.";
        string captionInvalidName = "Invalid SpreadSkin Name";
        string msgOverwriteFile = "Overwrite existing file?";
        string captionConfirmOverwrite = "Confirm Overwrite SpreadSkin";
        string msgSkinSaved = "SpreadSkin \"{0}\" has been saved.";
        string captionEditor = "SpreadSkin Editor";
        string msgDeleteSkin = "Are you sure you want to delete the SpreadSkin {0}?";
        string captionConfirmDelete = "Confirm Delete SpreadSkin";
        string msgCustomModified = "Custom skin has changed, do you want to save it?";
        string captionSaveCustom = "Save Custom Skin";

        /// <summary>
        /// Supporting designer
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Initializes a SpreadSkinForm
        /// </summary>
        public SpreadSkinsForm()
        {
            // With no target, InitializeComponent gives the preview LegacyBehaviors.All and leaves
            // its scale mode unchanged.
            InitializeComponent();
            ApplyLocalizedStrings();
        }
        /// <summary>
        /// Sets control captions from resource strings. OnLoad later overwrites these captions
        /// using keys under SpreadSkinEditor.
        /// </summary>
        private void ApplyLocalizedStrings()
        {
            #region Culture Specific Strings
            System.Resources.ResourceManager resources = null;
            resources = SpreadResources.ResourceStrings2;

            this.Text = resources.GetString("SpreadSkinsForm.Title");
            this.tabPredefined.Text = resources.GetString("TabPage.Predefined");
            this.tabSaved.Text = resources.GetString("TabPage.Saved");
            this.tabCustom.Text = resources.GetString("TabPage.Custom");
            this.buttonDelete.Text = resources.GetString("Button.Delete");
            this.buttonSave.Text = resources.GetString("Button.Save");
            this.buttonOK.Text = resources.GetString("Button.OK");
            this.buttonCancel.Text = resources.GetString("Button.Cancel");
            this.buttonApply.Text = resources.GetString("Button.Apply");
            this.buttonHelp.Text = resources.GetString("Button.Help");
            this.labelPreview.Text = resources.GetString("Label.Preview");
            #endregion

        }

        public SpreadSkinsForm(RalraNo target)
        {
            // target has to be set before InitializeComponent, because that method reads it to
            // choose the preview's legacy behaviours and scale mode.
            this.target = target;
            InitializeComponent();
            ApplyLocalizedStrings();
        }

        /// <summary>
        /// This constructor is for use with sheet view for internal automation tests.
        /// </summary>
        internal SpreadSkinsForm(SheetView sheet)
        {
            this.target = sheet;
            InitializeComponent();
            ApplyLocalizedStrings();
            // Only the unprotected preview sheet stays visible for a SheetView target.
            protectedSheet.Visible = false;
        }

        /// <summary>
        /// Cleans up the object.
        ///  </summary>
        ~SpreadSkinsForm()
        {
            Dispose(false);
        }
        /// <summary>
        /// 	Cleans up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Owned components and the preview control are released only on explicit disposal.
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                if (previewSpread != null)
                    previewSpread.Dispose();
                GC.SuppressFinalize(this);
            }

            base.Dispose(disposing);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            // KeyPreview is set in InitializeComponent, so Escape reaches this handler from any
            // focused control and closes the dialog.
            if (e.KeyCode == Keys.Escape)
                this.Close();
            base.OnKeyUp(e);
        }
        /// <summary>
        /// Lays out the dialog: the buttons are docked at the bottom, the tab control sits in a
        /// left panel, then a splitter, and the preview panel fills the rest. It also creates the
        /// two-sheet preview control and copies the target's scale mode onto it.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SpreadSkinsForm)); 
            this.panelButtons = new System.Windows.Forms.Panel();
            this.buttonApply = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.panelLeft = new System.Windows.Forms.Panel();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPredefined = new System.Windows.Forms.TabPage();
            this.listPredefined = new System.Windows.Forms.ListBox();
            this.tabSaved = new System.Windows.Forms.TabPage();
            this.listSaved = new System.Windows.Forms.ListBox();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.tabCustom = new System.Windows.Forms.TabPage();
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.buttonSave = new System.Windows.Forms.Button();
            this.splitter = new System.Windows.Forms.Splitter();
            this.panelPreview = new System.Windows.Forms.Panel();
            // 
            // previewSpread - sheet skin preview sheet
            // 
            LegacyBehaviors behaviors = (this.target is RalraNo) ? ((RalraNo)this.target).LegacyBehaviors : LegacyBehaviors.All;
            this.previewSpread = new RalraNo(behaviors);
            this.previewSpread.SheetCount = 2;
            this.unprotectedSheet = previewSpread.Sheets[0];
            this.protectedSheet = previewSpread.Sheets[1];
            this.labelPreview = new System.Windows.Forms.Label();
            this.CancelButton = this.buttonCancel;
            this.panelButtons.SuspendLayout();
            this.panelLeft.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPredefined.SuspendLayout();
            this.tabSaved.SuspendLayout();
            this.tabCustom.SuspendLayout();
            this.panelPreview.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelButtons - button panel
            // 
            this.panelButtons.Controls.AddRange(new System.Windows.Forms.Control[] {
																			  this.buttonApply,
																			  this.buttonHelp,
																			  this.buttonCancel,
																			  this.buttonOK});
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Location = new System.Drawing.Point(8, 266);
            this.panelButtons.Name = "panel1";
            this.panelButtons.Size = new System.Drawing.Size(464, 40);
            this.panelButtons.TabIndex = 3;
            // 
            // buttonApply - apply button
            // 
            this.buttonApply.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.buttonApply.Location = new System.Drawing.Point(288, 8);
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Size = new System.Drawing.Size(80, 24);
            this.buttonApply.TabIndex = 15;
            this.buttonApply.Text = "Apply";
            this.buttonApply.Click += new System.EventHandler(this.apply_Clicked);
            // 
            // buttonHelp - help button
            // 
            this.buttonHelp.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.buttonHelp.Location = new System.Drawing.Point(384, 8);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new System.Drawing.Size(80, 24);
            this.buttonHelp.TabIndex = 16;
            this.buttonHelp.Text = "Help";
            this.buttonHelp.Click += new System.EventHandler(help_Clicked);
            // 
            // buttonCancel - cancel button
            // 
            this.buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(200, 8);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 24);
            this.buttonCancel.TabIndex = 14;
            this.buttonCancel.Text = "Cancel";
            // 
            // buttonOK - okay button
            // 
            this.buttonOK.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(112, 8);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.TabIndex = 13;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.ok_Clicked);
            // 
            // panelLeft - left panel that contains the tab control
            // 
            this.panelLeft.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                              this.tabControl});
            this.panelLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelLeft.Location = new System.Drawing.Point(8, 8);
            this.panelLeft.Name = "panel2";
            this.panelLeft.Size = new System.Drawing.Size(292, 258);
            this.panelLeft.TabIndex = 0;
            // 
            // tabControl - tab control
            // 
            this.tabControl.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                             this.tabPredefined,
                                                                             this.tabSaved,
                                                                             this.tabCustom});
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Name = "tabControl1";
            this.tabControl.SelectedIndex = 12;
            this.tabControl.Size = new System.Drawing.Size(232, 258);
            this.tabControl.TabIndex = 0;
            this.tabControl.SelectedIndexChanged += new System.EventHandler(tab_Changed);
            // 
            // tabPredefined - predefined tab
            // 
            this.tabPredefined.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                             this.listPredefined});
            this.tabPredefined.DockPadding.All = 8;
            this.tabPredefined.Location = new System.Drawing.Point(4, 22);
            this.tabPredefined.Name = "tabPage1";
            this.tabPredefined.Size = new System.Drawing.Size(224, 232);
            this.tabPredefined.TabIndex = 0;
            this.tabPredefined.Text = "Pre-Defined";
            this.tabPredefined.BackColor = System.Drawing.Color.WhiteSmoke;
            // 
            // listPredefined - predefined list box
            // 
            this.listPredefined.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listPredefined.Location = new System.Drawing.Point(8, 8);
            this.listPredefined.Name = "listBox1";
            this.listPredefined.Size = new System.Drawing.Size(208, 212);
            this.listPredefined.TabIndex = 0;
            this.listPredefined.SelectedIndexChanged += new System.EventHandler(predef_Changed);
            // 
            // tabSaved - saved tab
            // 
            this.tabSaved.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                             this.listSaved,
                                                                             this.buttonDelete});
            this.tabSaved.DockPadding.All = 8;
            this.tabSaved.Location = new System.Drawing.Point(4, 22);
            this.tabSaved.Name = "tabPage2";
            this.tabSaved.Size = new System.Drawing.Size(224, 240);
            this.tabSaved.TabIndex = 1;
            this.tabSaved.Text = "Saved";
            this.tabSaved.Visible = false;
            this.tabSaved.BackColor = System.Drawing.Color.WhiteSmoke;
            // 
            // listSaved - list box for custom skins
            // 
            this.listSaved.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right;
            this.listSaved.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listSaved.Location = new System.Drawing.Point(8, 8);
            this.listSaved.Name = "listBox2";
            this.listSaved.Size = new System.Drawing.Size(208, 200);
            this.listSaved.TabIndex = 2;
            this.listSaved.SelectedIndexChanged += new System.EventHandler(this.indexChanged);
            this.listSaved.Sorted = true;
            // 
            // buttonDelete - delete button
            // 
            this.buttonDelete.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right;
            this.buttonDelete.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonDelete.Location = new System.Drawing.Point(8, 210);
            this.buttonDelete.Name = "buttonDeleteSkin";
            this.buttonDelete.Size = new System.Drawing.Size(208, 22);
            this.buttonDelete.TabIndex = 3;
            this.buttonDelete.Text = "Delete Skin...";
            this.buttonDelete.Click += new System.EventHandler(deleteClick);
            // 
            // tabCustom - custom tab
            // 
            this.tabCustom.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                             this.propertyGrid,
                                                                             this.buttonSave});
            this.tabCustom.DockPadding.All = 8;
            this.tabCustom.Location = new System.Drawing.Point(4, 22);
            this.tabCustom.Name = "tabPage3";
            this.tabCustom.Size = new System.Drawing.Size(224, 240);
            this.tabCustom.TabIndex = 2;
            this.tabCustom.Text = "Custom";
            this.tabCustom.Visible = false;
            this.tabCustom.BackColor = System.Drawing.Color.WhiteSmoke;
            // 
            // propertyGrid - property grid for creating custom skins
            // 
            this.propertyGrid.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right;
            this.propertyGrid.CommandsVisibleIfAvailable = true;
            this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid.HelpVisible = true;
            this.propertyGrid.LargeButtons = false;
            this.propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.propertyGrid.Location = new System.Drawing.Point(8, 8);
            this.propertyGrid.Name = "propertyGrid1";
            this.propertyGrid.Size = new System.Drawing.Size(208, 200);
            this.propertyGrid.TabIndex = 3;
            this.propertyGrid.Text = "propertyGrid1";
            this.propertyGrid.ToolbarVisible = false;
            this.propertyGrid.ViewBackColor = System.Drawing.SystemColors.Window;
            this.propertyGrid.ViewForeColor = System.Drawing.SystemColors.WindowText;
            // 
            // buttonSave - save button
            // 
            this.buttonSave.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right;
            this.buttonSave.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonSave.Location = new System.Drawing.Point(8, 210);
            this.buttonSave.Name = "buttonSaveSkin";
            this.buttonSave.Size = new System.Drawing.Size(208, 22);
            this.buttonSave.TabIndex = 4;
            this.buttonSave.Text = "Save Skin...";
            this.buttonSave.Click +=new System.EventHandler(SaveClick);
            // 
            // splitter - splitter
            // 
            this.splitter.Location = new System.Drawing.Point(240, 8);
            this.splitter.Name = "splitter1";
            this.splitter.Size = new System.Drawing.Size(6, 258);
            this.splitter.TabIndex = 1;
            this.splitter.TabStop = false;
            // 
            // panelPreview - right panel that contains the sample sheet and label
            // 
            this.panelPreview.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                              this.previewSpread,
                                                                              this.labelPreview});
            this.panelPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelPreview.Location = new System.Drawing.Point(246, 8);
            this.panelPreview.Name = "panel3";
            this.panelPreview.Size = new System.Drawing.Size(226, 258);
            this.panelPreview.TabIndex = 2;
            // 
            // previewSpread - sheet skin preview sheet
            // 
            this.previewSpread.Dock = System.Windows.Forms.DockStyle.Fill;
            this.previewSpread.Location = new System.Drawing.Point(0, 23);
            this.previewSpread.Name = "ralraNo1";
            this.previewSpread.Size = new System.Drawing.Size(226, 235);
            this.previewSpread.TabIndex = 14;
            this.previewSpread.TabStop = false;
            this.previewSpread.TabStripInsertTab = false;
            if (previewSpread.Skin == null || (this.previewSpread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
            {
                this.previewSpread.TabStripRatio = .8;
            }
            if (this.target is RalraNo && ((RalraNo)this.target).SpreadScaleMode == ScaleMode.ZoomDpiSupport)
            {
                this.previewSpread.SpreadScaleMode = ScaleMode.ZoomDpiSupport;
            }
            else if (this.target is SheetView)
            {
                SheetView s = this.target as SheetView;
                if ((s.RalraNo != null) && s.RalraNo.SpreadScaleMode == ScaleMode.ZoomDpiSupport)
                {
                    this.previewSpread.SpreadScaleMode = ScaleMode.ZoomDpiSupport;
                }
            }

            this.previewSpread.StatusBarVisible = true;
            this.unprotectedSheet.SheetName = "Unprotected";
            this.unprotectedSheet.ApplyLegacyBehaviors(this.previewSpread.LegacyBehaviors, true);
            this.protectedSheet.SheetName = "Protected";
            this.protectedSheet.ApplyLegacyBehaviors(this.previewSpread.LegacyBehaviors, true);

            // 
            // labelPreview - label
            // 
            this.labelPreview.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelPreview.Name = "labelPreview";
            this.labelPreview.Size = new System.Drawing.Size(226, 23);
            this.labelPreview.TabIndex = 13;
            this.labelPreview.Text = "Preview:";
            // 
            // SpreadSkinsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(810, 558);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.panelPreview,
                                                                          this.splitter,
                                                                          this.panelLeft,
                                                                          this.panelButtons});
            this.DockPadding.All = 8;
            this.KeyPreview = true;
            this.ShowIcon = false;
            this.Name = "SpreadSkinsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Spread Skins Editor";
            this.panelButtons.ResumeLayout(false);
            this.panelLeft.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabPredefined.ResumeLayout(false);
            this.tabSaved.ResumeLayout(false);
            this.tabCustom.ResumeLayout(false);
            this.panelPreview.ResumeLayout(false);
            this.ResumeLayout(false);
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;

        }

        #region Public Properties
        /// <summary>
        /// Returns a reference to the help button in the skins dialog box. Use this for customizing the behavior of the button.
        /// </summary>
        public Control HelpBtn
        {
            get { return buttonHelp; }
        }
        #endregion

        #region General Event Functions

        /// <summary>
        /// Loads the predefined and saved skins and selects the skin currently used by the target.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {

            string[] files;
            SpreadSkin currentSkin;
            ArrayList list = new ArrayList();

            // If the folder is missing and cannot be created for lack of rights, Save is disabled
            // for the session. Other exceptions from CreateDirectory are not caught here.
            this.skinsFolder = GetSkinsFolder();
            if (!Directory.Exists(this.skinsFolder))
            {
                try
                {
                    Directory.CreateDirectory(this.skinsFolder);
                }
                catch (UnauthorizedAccessException)
                {
                    buttonSave.Enabled = false;
                }
            }

            // Number of slots before the first saved skin: the "(none)" slot plus every built-in
            // skin.
            int noOfDefaults = DefaultSpreadSkins.Count + 1;

            // The null entry keeps skins aligned with listPredefined, so row 0 "(none)" maps to
            // skins[0].
            list.Add(null);
            listPredefined.Items.Add("(none)");
            foreach (SpreadSkin skin in DefaultSpreadSkins.Skins)
            {
                list.Add(skin);
                listPredefined.Items.Add(skin.Name);
            }

            // If the folder cannot be read, files stays empty and only the predefined skins are
            // listed.
            files = new string[0];
            try
            {
                if (Directory.Exists(this.skinsFolder))
                {
                    files = Directory.GetFiles(this.skinsFolder);
                }
            }
            catch (Exception)
            {
    		}
            foreach (string file in files)
            {
                // Only names ending exactly in lower-case ".skn" are loaded; "Blue.SKN", for
                // example, is skipped because Equals compares case-sensitively.
                if (file.Length > 4 && file.Substring(file.Length - 4, 4).Equals(".skn"))
                {
                    try
                    {
                        // Any load failure is turned into ArgumentException and swallowed by the
                        // outer catch, so an unreadable file is just left out of the list.
                        try
                        {
                            list.Add(SpreadSkin.Load(file));
                        }
                        catch
                        {
                            throw new ArgumentException();
                        }
                    }
                    catch (ArgumentException)
                    {
                    }
                }
            }

            this.skins = new SpreadSkin[list.Count];
            list.CopyTo(this.skins, 0);

            // Saved skins sit after the "(none)" slot and the built-in skins in this.skins. With 10
            // built-in skins, noOfDefaults is 11 and the first saved skin is skins[11]. listSaved
            // is sorted, so its rows are matched to skins by name, not by position.
            for (int index = noOfDefaults; index < this.skins.Length; index++)
            {
                this.listSaved.Items.Add(this.skins[index].Name);
            }

            // Delete stays off until indexChanged sees a saved row selected.
            this.buttonDelete.Enabled = false;
            currentSkin = null;

            // A SheetView or null target never supplies a current skin, so it takes the else
            // branch with "(none)" selected.
            if (this.target is RalraNo && ((RalraNo)this.target).Skin != null)
            {
                currentSkin = ((RalraNo)this.target).Skin;
            }

            if (currentSkin != null)
            {
                // customSkin starts from the target's skin through CloneWithRenderers, and the
                // preview shows it.
                this.customSkin = currentSkin.CloneWithRenderers(true) as SpreadSkin;
                this.customSkin.Apply(this.previewSpread);

                bool found = false;
                // First looks for the very same instance. Setting SelectedIndex fires
                // predef_Changed or indexChanged, which copy that skin into customSkin and refresh
                // the preview.
                if (((IList)this.skins).Contains(currentSkin))
                {
                    found = true;
                    int index = ((IList)this.skins).IndexOf(currentSkin);
                    // Below noOfDefaults the skin is the built-in one at the same listPredefined
                    // row. Otherwise its saved row is found by name and the Saved tab is shown.
                    if (index < noOfDefaults)
                    {
                        this.listPredefined.SelectedIndex = index;
                    }
                    else
                    {
                        this.listSaved.SelectedIndex = this.listSaved.Items.IndexOf(this.skins[index].Name);
                        this.tabControl.SelectedIndex = 1;
                    }
                }

                if (!found)
                {
                    // Falls back to matching by name. The loop does not stop at a match, so if
                    // several skins share the name, the last one decides the selection and tab.
                    for (int index = 0; index < this.skins.Length; index++)
                    {
                        SpreadSkin s = this.skins[index];
                        if (s != null && s.Name.Equals(currentSkin.Name))
                        {
                            found = true;
                            if (index < noOfDefaults)
                            {
                                this.listPredefined.SelectedIndex = index;
                            }
                            else
                            {
                                this.listSaved.SelectedIndex = this.listSaved.Items.IndexOf(s.Name);
                                this.tabControl.SelectedIndex = 1;
                            }
                        }
                    }
                }

                if (!found)
                {
                    // A skin that matches nothing by instance or name opens the Custom tab, where
                    // customSkin holds its copy.
                    this.tabControl.SelectedIndex = 2;
                }
            }
            else
            {
                // Selecting row 0 runs predef_Changed, which clears the preview's skin. The
                // working copy then starts from the default skin under a name not yet in
                // listSaved, such as CustomSkin1.
                this.listPredefined.SelectedIndex = 0;
                string name = GetUniqueCustomSkinName();

                this.customSkin = DefaultSpreadSkins.Default.CloneWithRenderers(true) as SpreadSkin;
                this.customSkin.Name = name;
            }
            if (this.target is RalraNo)
            {
                // The preview copies the target's right-to-left setting. For a SheetView, the
                // owner of its first view is used, and only when a view exists.
                previewSpread.RightToLeft = ((RalraNo)target).RightToLeft;
            }
            else if (this.target is SheetView)
            {
                if (((SheetView)target).SpreadViews.Count > 0)
                    previewSpread.RightToLeft = ((SpreadView)((SheetView)target).SpreadViews[0]).Owner.RightToLeft;
            }
            // The Changed handler is attached only now, so the selection changes made above do not
            // set customModified through changed.
            this.propertyGrid.SelectedObject = this.customSkin;
            this.customSkin.Changed += new EventHandler(this.changed);

            // Sets the Apply button state for the initial selection.
            Apply();
            this.tabControl.Focus();

            // The preview's active sheet takes the selection style of the target's active sheet,
            // or of the SheetView itself.
            if (this.target is RalraNo)
            {
                if (((RalraNo)this.target).ActiveSheet != null)
                {
                    previewSpread.ActiveSheet.SelectionStyle = ((RalraNo)this.target).ActiveSheet.SelectionStyle;
                }
            }
            else if (this.target is SheetView)
            {
                previewSpread.ActiveSheet.SelectionStyle = ((SheetView)this.target).SelectionStyle;
            }

            #region  localization

            // Replaces the captions set in the constructor and the default message texts each time
            // the form loads.
            this.Text = SpreadResources.ResourceStrings2.GetString("SpreadSkinEditor.Title");
            tabPredefined.Text = SpreadResources.ResourceStrings2.GetString("SpreadSkinEditor.PreDefined");
            tabSaved.Text = SpreadResources.ResourceStrings2.GetString("SpreadSkinEditor.Saved");
            tabCustom.Text = SpreadResources.ResourceStrings2.GetString("SpreadSkinEditor.Custom");
            labelPreview.Text = SpreadResources.ResourceStrings2.GetString("SpreadSkinEditor.Preview");
            buttonOK.Text = SpreadResources.ResourceStrings2.GetString("SpreadSkinEditor.OK");
            buttonCancel.Text = SpreadResources.ResourceStrings2.GetString("SpreadSkinEditor.Cancel");
            buttonApply.Text = SpreadResources.ResourceStrings2.GetString("SpreadSkinEditor.Apply");
            buttonHelp.Text = SpreadResources.ResourceStrings2.GetString("SpreadSkinEditor.Help");
            buttonSave.Text = SpreadResources.ResourceStrings2.GetString("SpreadSkinEditor.Save");
            buttonDelete.Text = SpreadResources.ResourceStrings2.GetString("SpreadSkinEditor.Delete");
            this.msgNoCustomSkinName = SpreadResources.ResourceStrings2.GetString("SpreadSkinEditor.noCustomSkinName");
            this.captionInvalidName = SpreadResources.ResourceStrings2.GetString("SpreadSkinEditor.invalidName");
            this.msgOverwriteFile = SpreadResources.ResourceStrings2.GetString("SpreadSkinEditor.overwriteFile");
            this.captionConfirmOverwrite = SpreadResources.ResourceStrings2.GetString("SpreadSkinEditor.confirmOverwrite");
            msgSkinSaved = SpreadResources.ResourceStrings2.GetString("SpreadSkinEditor.savedSkin");
            this.captionEditor = SpreadResources.ResourceStrings2.GetString("SpreadSkinEditor.sheetSkinEditor");
            this.msgDeleteSkin = SpreadResources.ResourceStrings2.GetString("SpreadSkinEditor.deleteSkin");
            this.captionConfirmDelete = SpreadResources.ResourceStrings2.GetString("SpreadSkinEditor.confirmDelete");
            this.msgCustomModified = SpreadResources.ResourceStrings2.GetString("SpreadSkinEditor.customModified");
            this.captionSaveCustom = SpreadResources.ResourceStrings2.GetString("SpreadSkinEditor.saveCustom");
 
            #endregion  localization
                
            // Copy the target's scrollbar buttons so the preview matches the target.
            if (this.target != null)
            {
           
                RalraNo ralraNo = this.target as RalraNo;
                if (ralraNo != null)
                {
                    if (ralraNo.HorizontalScrollBar != null)
                        this.previewSpread.HorizontalScrollBar.Buttons = ralraNo.HorizontalScrollBar.Buttons;
                    if (ralraNo.VerticalScrollBar != null)
                        this.previewSpread.VerticalScrollBar.Buttons = ralraNo.VerticalScrollBar.Buttons;
                }
            }
            base.OnLoad(e);

            // this must be done after base.OnLoad because something on the base class will override the locked setting
            LockProtectedSheet();
        }

        /// <summary>
        /// Makes sheet 0 editable and sheet 1 protected with locked cells and headers, so the
        /// preview shows the skin in both states. The list handlers call this again after each
        /// preview update.
        /// </summary>
        private void LockProtectedSheet()
        {
            unprotectedSheet.Protect = false;
            protectedSheet.Protect = true;
            protectedSheet.DefaultStyle.Locked = true;
            protectedSheet.RowHeader.DefaultStyle.Locked = true;
            protectedSheet.ColumnHeader.DefaultStyle.Locked = true;

        }

        #endregion

        /// <summary>
        /// Returns the 32-bit Program Files folder when the process is 64-bit, or when it is 32-bit
        /// on a 64-bit OS, where PROCESSOR_ARCHITEW6432 is set. Otherwise it returns the
        /// ProgramFiles variable.
        /// </summary>
        private static string GetProgramFilesFolder()
        {
            if (8 == IntPtr.Size
                || (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
            {
                return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }
            return Environment.GetEnvironmentVariable("ProgramFiles");
        }
        /// <summary>
        /// Handles customSkin.Changed from property grid edits: marks the skin modified, redraws
        /// the preview with it and re-evaluates the Apply button.
        /// </summary>
        private void changed(object sender, EventArgs e)
        {
            this.customModified = true;

            this.customSkin.Apply(this.previewSpread);

            Apply();
        }
        
        /// <summary>
        /// Returns the first of CustomSkin1, CustomSkin2, and so on that is not already a listSaved
        /// row; with CustomSkin1 and CustomSkin2 saved it returns CustomSkin3. Only listSaved is
        /// checked, not files on disk or built-in names.
        /// </summary>
        private string GetUniqueCustomSkinName()
        {
            string prefix = "CustomSkin";
            int i = 1;
            string name = "CustomSkin1";

            while (this.listSaved.Items.Contains(name))
            {
                i++;
                name = prefix + i.ToString();
            }

            return name;
        }

        /// <summary>
        /// Saves the custom skin to the skins folder.
        /// </summary>
        private void SaveClick(object sender, EventArgs e)
        {
            // Rejects a null, empty or all-whitespace name such as "   " before any file work, and
            // puts focus back on the grid.
            if (this.customSkin.Name == null || this.customSkin.Name.Length == 0 || this.customSkin.Name.Trim().Length == 0)
            {
                MessageBoxHelper.Show(this, this.msgNoCustomSkinName, this.captionInvalidName);
                this.propertyGrid.Focus();
                return;
            }

            // The folder can still be missing here, because OnLoad only tries once to create it.
            if (!Directory.Exists(this.skinsFolder))
            {
                try
                {
                    Directory.CreateDirectory(this.skinsFolder);
                }
                catch (UnauthorizedAccessException)
                {
                    System.Resources.ResourceManager resources = SpreadResources.ResourceStrings2;
                    string exc = resources.GetString("SpreadSkinsForm.CreateSkinsFolderException");
                    string excMes = string.Format(exc, this.skinsFolder);
                    MessageBoxHelper.Show(this, excMes, this.Text);
                    return;
                }
            }

            // s is the object that gets stored in skins and written to disk.
            SpreadSkin s = this.customSkin.Clone() as SpreadSkin;

            try
            {
                // The file is the skin name plus ".skn" in the skins folder; a skin named "Ocean"
                // gives skinsFolder\Ocean.skn.
                string filePath = this.skinsFolder + "\\" + this.customSkin.Name + ".skn";
                bool fileExists = false;
                if (File.Exists(filePath))
                {
                    fileExists = true;
                    // Declining the overwrite returns before anything in memory or on disk
                    // changes.
                    if (DialogResult.No == MessageBoxHelper.Show(this, this.msgOverwriteFile, this.captionConfirmOverwrite, MessageBoxButtons.YesNo))
                        return;
                }

                // On overwrite, every entry in skins whose name matches, built-in or saved, is
                // replaced by s and its saved row selected. The flag is then reset, so the append
                // below runs only if no entry had that name.
                if (fileExists)
                {
                    fileExists = false;
                    for (int i = 0; i < this.skins.Length; i++)
                    {
                        if (this.skins[i] != null && this.skins[i].Name.Equals(s.Name))
                        {
                            this.skins[i] = s;
                            this.listSaved.SelectedIndex = this.listSaved.Items.IndexOf(s.Name);
                            fileExists = true;
                        }
                    }
                }

                // A new name grows skins by one at the end and adds a listSaved row. The list is
                // sorted, so the new row is found by name; selecting it runs indexChanged.
                if (!fileExists)
                {
                    SpreadSkin[] newSkins = new SpreadSkin[this.skins.Length + 1];
                    this.skins.CopyTo(newSkins, 0);
                    newSkins[newSkins.Length - 1] = s;
                    this.skins = newSkins;
                    this.listSaved.Items.Add(s.Name);
                    this.listSaved.SelectedIndex = this.listSaved.Items.IndexOf(s.Name);
                }


                SpreadSkin.Save(s, this.skinsFolder + "\\" + s.Name + ".skn");
                MessageBoxHelper.Show(this, string.Format(msgSkinSaved, s.Name), this.captionEditor);
                // The modified flag is cleared only once the write has succeeded.
                this.customModified = false;
            }
            catch (Exception ex) when (ex is UnauthorizedAccessException || ex is DirectoryNotFoundException)
            {
                // An access or missing-folder failure disables Save for the rest of the dialog.
                // Other exceptions are not caught here.
                string exc = string.Format(SpreadResources.ResourceStrings2.GetString("SpreadSkinsForm.SaveSkinsException"), (this.skinsFolder + "\\" + s.Name + ".skn"));
                this.buttonSave.Enabled = false;
                MessageBoxHelper.Show(this, exc, this.Text);
            }
        }

        /// <summary>
        /// Rows map straight onto skins. Row 0 gives the null slot and clears the preview's skin
        /// while customSkin is left as it was. Any other row copies the built-in skin into
        /// customSkin under a fresh CustomSkinN name.
        /// </summary>
        private void predef_Changed(object sender, EventArgs e)
        {
            if (this.listPredefined.SelectedIndex > -1)
            {
                SpreadSkin selected = this.skins[this.listPredefined.SelectedIndex];
                if (selected != null)
                {
                    this.customSkin.CopyFrom(selected);
                    this.customSkin.Name = GetUniqueCustomSkinName();
                    selected.Apply(this.previewSpread);
                }
                else
                {
                    this.previewSpread.Skin = selected;
                }

                this.propertyGrid.Refresh();
                // Clearing listSaved's selection runs indexChanged, which disables Delete.
                this.listSaved.SelectedIndex = -1;

                Apply();
            }

            // Locking is redone after every preview update, including when the selection is -1.
            LockProtectedSheet();
        }

        /// <summary>
        /// Executes a click on the OK button.
        /// </summary>
        private void ok_Clicked(object sender, EventArgs e)
        {
            // OK writes the selection only while Apply is enabled, that is, while it differs from
            // the target's skin. The dialog then closes through buttonOK's DialogResult.
            if (this.buttonApply.Enabled)
            {
                apply_Clicked(this.buttonApply, EventArgs.Empty);
            }
        }

        private void help_Clicked(object sender, EventArgs e)
        {
            RalraNo.DisplayHelp(this, SpreadResources.ResourceStrings2.GetString("Help_Url_Suffix.SDSpreadSkinEditor"), null, null);
        }

        /// <summary>
        /// Deletes the selected saved skin and its file.
        /// </summary>
        private void deleteClick(object sender, EventArgs e)
        {
            // selected is a row of the sorted listSaved. The skin is looked up by name starting at
            // DefaultSpreadSkins.Count, and index keeps the position of the first match for the
            // removal below.
            int selected = this.listSaved.SelectedIndex;
            int index;
            SpreadSkin skin = null;

            // find the skin in the array
            index = DefaultSpreadSkins.Count;
            for (; index < this.skins.Length; index++)
            {
                if (this.skins[index].Name.Equals(this.listSaved.Items[selected]))
                {
                    skin = this.skins[index];
                    break;
                }
            }
            // With no match, Delete is disabled and nothing else changes.
            if (skin == null)
            {
                this.buttonDelete.Enabled = false;
                return;
            }

            if (DialogResult.Yes != MessageBoxHelper.Show(this, string.Format(this.msgDeleteSkin, skin.Name), this.captionConfirmDelete, MessageBoxButtons.YesNo))
                return;

            string filePath = this.skinsFolder + "\\" + skin.Name + ".skn";
            // Only an access failure is caught. deleted stays true when File.Delete succeeds and
            // also when the file no longer exists, since File.Delete does not throw for a missing
            // file.
            bool deleted = true;
            try
            {
                File.Delete(filePath);
            }
            catch (UnauthorizedAccessException)
            {
                string exc = SpreadResources.ResourceStrings2.GetString("SpreadSkinsForm.DeleteSkinException");
                string excMes = string.Format(exc, filePath);
                deleted = false;
                MessageBoxHelper.Show(this, excMes, this.Text);
            }
            if (deleted)
            {
                // Rebuilds skins without entry index by shifting later entries down. With 14
                // entries and index 12, entry 13 moves to 12 and the new array holds 13.
                SpreadSkin[] newSkins = new SpreadSkin[this.skins.Length - 1];
                for (int i = 0; i < this.skins.Length - 1; i++)
                {
                    if (i < index)
                    {
                        newSkins[i] = this.skins[i];
                    }
                    else
                    {
                        newSkins[i] = this.skins[i + 1];
                    }
                }
                this.skins = newSkins;

                this.listSaved.Items.RemoveAt(selected);
                // The working copy goes back to the default skin under a new unique name and
                // counts as unmodified.
                this.customSkin.CopyFrom(DefaultSpreadSkins.Default);
                this.customSkin.Name = GetUniqueCustomSkinName();

                this.customModified = false;
                // Keeps a selection near the deleted row, and each new selection runs
                // indexChanged. Deleting row 2 of 3 leaves 2 rows and selects row 1; deleting row
                // 0 of 3 selects the new row 0; an empty list disables Delete.
                if (selected > 0 && selected == this.listSaved.Items.Count)
                {
                    this.listSaved.SelectedIndex = selected - 1;
                    this.listSaved.Focus();
                }
                else if (this.listSaved.Items.Count > 0)
                {
                    this.listSaved.SelectedIndex = selected;
                    this.listSaved.Focus();
                }
                else
                {
                    this.tabControl.Focus();
                    this.buttonDelete.Enabled = false;
                }
                return;
            }

            this.tabControl.Focus();
            this.buttonDelete.Enabled = false;
        }

        /// <summary>
        /// Leaving the Custom tab with unsaved edits offers a save through SaveClick. Entering the
        /// tab clears the flag, so only edits made while on it count.
        /// </summary>
        private void tab_Changed(object sender, EventArgs e)
        {
            if (this.tabControl.SelectedIndex == 2)
            {
                // Entering the custom tab resets the modified flag
                this.customModified = false;
            }
            else if (this.previousTabIndex == 2 && this.customModified && DialogResult.Yes == MessageBoxHelper.Show(this, this.msgCustomModified, this.captionSaveCustom, MessageBoxButtons.YesNo))
            {
                SaveClick(null, EventArgs.Empty);
            }

            // Recorded after the prompt, so the next tab change can tell whether it is leaving the
            // Custom tab.
            this.previousTabIndex = this.tabControl.SelectedIndex;
            Apply();
        }

        /// <summary>
        /// Finds the saved skin of the selected listSaved row, the last one of that name. The lookup
        /// is by name rather than by position, because listSaved is sorted and skins is in
        /// load/save order.
        /// </summary>
        private SpreadSkin FindSelectedSavedSkin()
        {
            // Callers must ensure a row is selected, because Items is indexed with SelectedIndex.
            SpreadSkin found = null;
            for (int i = DefaultSpreadSkins.Count; i < this.skins.Length; i++)
            {
                if (this.skins[i].Name.Equals(this.listSaved.Items[this.listSaved.SelectedIndex]))
                {
                    found = this.skins[i];
                }
            }
            return found;
        }

        private void indexChanged(object sender, EventArgs e)
        {
            // A selected saved skin is shown on the preview, copied into customSkin and makes
            // Delete available. Clearing listPredefined's selection runs predef_Changed, which at
            // -1 only relocks the protected sheet.
            if (this.listSaved.SelectedIndex > -1)
            {
                SpreadSkin s = FindSelectedSavedSkin();

                // If no skin matches the name, the preview, grid and buttons stay as they were.
                if (s == null)
                {
                    return;
                }

                s.Apply(this.previewSpread);

                this.customSkin.CopyFrom(s);

                this.buttonDelete.Enabled = true;
                this.propertyGrid.Refresh();
                this.listPredefined.SelectedIndex = -1;

                Apply();
            }
            else
            {
                this.buttonDelete.Enabled = false;
            }
            LockProtectedSheet();
        }

        private void apply_Clicked(object sender, EventArgs e)
        {
            // Only a RalraNo target is changed. Its skin is cleared before each new one is
            // applied, so "(none)" leaves the target unskinned.
            RalraNo s = this.target as RalraNo;
            if (s != null)
            {
                if (this.tabControl.SelectedIndex == 0)
                {
                    if (this.listPredefined.SelectedIndex == 0)
                    {
                        s.Skin = null;
                    }
                    else if (this.listPredefined.SelectedIndex > 0)
                    {
                        s.Skin = null;
                        // Row n of listPredefined is DefaultSpreadSkins.Skins[n - 1] because row 0
                        // is "(none)"; row 3, for example, applies Skins[2].
                        DefaultSpreadSkins.Skins[this.listPredefined.SelectedIndex - 1].Apply(s);
                    }
                }
                else if (this.tabControl.SelectedIndex == 1)
                {
                    if (this.listSaved.SelectedIndex > -1)
                    {
                        s.Skin = null;
                        // Every saved skin with the selected name is applied in turn, so the last
                        // match ends up on the target.
                        for (int i = DefaultSpreadSkins.Count; i < this.skins.Length; i++)
                        {
                            if (this.skins[i].Name.Equals(this.listSaved.Items[this.listSaved.SelectedIndex]))
                            {
                                this.skins[i].Apply(s);
                            }
                        }
                    }
                }
                else
                {
                    s.Skin = null;
                    // The Custom tab applies a new SpreadSkin constructed from customSkin, not the
                    // customSkin instance itself.
                    SpreadSkin skin = new SpreadSkin(this.customSkin, true);
                    skin.Apply(s);
                }

                // Notifies the workbook's calculation engine of a visual change after the skin is
                // replaced.
                IWorkbook wb = s.AsWorkbook();
                wb.WorkbookSet.CalculationEngine.NotifyVisualChanged(wb);

                // Stays disabled until the next selection or edit calls Apply.
                this.buttonApply.Enabled = false;
            }
        }

        /// <summary>
        /// Apply enables the Apply button only when the selection differs from the target's current
        /// skin. Selecting "(none)" while the target has a skin also counts as a difference. Only
        /// an RalraNo target can enable it.
        /// </summary>
        private void Apply()
        {
            SpreadSkin ss_custom_skin = null;
            SpreadSkin ss_spread_skin = null;

            // Picks the skin shown by the current tab: the predefined row (null for "(none)"), the
            // saved skin matched by name, or a clone of customSkin.
            if (this.tabControl.SelectedIndex == 0 && this.listPredefined.SelectedIndex >= 0)
            {
                ss_custom_skin = this.skins[this.listPredefined.SelectedIndex];
            }
            else if (this.tabControl.SelectedIndex == 1 && this.listSaved.SelectedIndex >= 0)
            {
                ss_custom_skin = FindSelectedSavedSkin();
            }
            else if (this.tabControl.SelectedIndex == 2)
            {
                ss_custom_skin = this.customSkin.Clone() as SpreadSkin;
            }

            // Enabled when a skin is picked and the target has no skin or one that is not Equal to
            // it, for example a built-in skin while the target is unskinned.
            if (ss_custom_skin != null && this.target is RalraNo
                && ((ss_spread_skin = ((RalraNo)this.target).Skin) == null || !ss_spread_skin.Equals(ss_custom_skin)))
            {
                this.buttonApply.Enabled = true;
            }
            else if (ss_custom_skin == null && this.target is RalraNo && (ss_spread_skin = ((RalraNo)this.target).Skin) != null)
            {
                this.buttonApply.Enabled = true;

            }
            else
            {
                this.buttonApply.Enabled = false;
            }
        }

        /// <summary>
        /// Builds the skins folder from the executing assembly's four-part version. It uses the
        /// InstallDir registry value for that version under HKEY_CLASSES_ROOT when present,
        /// followed by Windows Forms\v&lt;version&gt;\SpreadSkins. Otherwise it uses a fixed path
        /// under GetProgramFilesFolder.
        /// </summary>
        internal static string GetSkinsFolder()
        {
            string folder = null;
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            string shortVersion = version.Major.ToString() + "." + version.Minor.ToString() + "." + version.Build.ToString();
            string fullVersion = shortVersion + "." + version.Revision.ToString();
            RegistryKey key = Registry.ClassesRoot.OpenSubKey("FarPoint.Win.Spread\\v" + fullVersion + "\\InstallDir");
            string programFiles = GetProgramFilesFolder();
            if (key != null)
            {
                // The key's default value is used as a prefix, and the remaining path is appended
                // to it with no separator added.
                folder = (string)key.GetValue(null);
            }
            if (folder == null)
            {
                folder =
                    programFiles +
                    "\\SOLDENIX\\Spread.NET " + version.Major.ToString() +
                    "\\Windows Forms\\v" + fullVersion +
                    "\\SpreadSkins";
            }
            else
            {
                folder = folder + "Windows Forms\\v" + fullVersion + "\\SpreadSkins";
            }
            return folder;
        }
    }
}
