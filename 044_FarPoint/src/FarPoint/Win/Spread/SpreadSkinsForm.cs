/*
 * Shows a dialog that previews skins on a two-sheet spread control and can apply the chosen skin
 * to a target spread. On load it builds one skins array: a null slot for "(none)", then the
 * built-in skins, then skins loaded from .skn files in a skins folder. Pre-defined list positions
 * equal array positions, but saved skins are matched by name because that list box is sorted.
 * Selecting a skin in either list copies it into a custom skin that the property grid edits, and
 * edits to it redraw the preview. Save and delete write or remove files and keep the array and the
 * saved list in step, and the Apply button tracks whether the current choice differs from the
 * target's skin.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

using Microsoft.Win32;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Dialog for choosing, editing, saving and applying spread skins.
	/// </summary>
	public class SpreadSkinsForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// The skin bound to the property grid. List selections copy into this same instance with
        /// CopyFrom instead of replacing it, so the Changed handler attached in OnLoad stays
        /// attached.
        /// </summary>
        private SpreadSkin customSkin = new SpreadSkin();
        private Panel panelButtons;
        private Panel panelSkins;
        private Splitter splitter;
        private Panel panelPreview;
        private TabControl tabControl;
        private TabPage tabPagePredefined;
        private ListBox listBoxPredefined;
        private TabPage tabPageSaved;
        private Button buttonDeleteSkin;
        private TabPage tabPageCustom;
        private Button buttonSaveSkin;
        private Label labelPreview;
        private Button buttonHelp;
        private Button buttonCancel;
        private Button buttonOK;
        /// <summary>
        /// Layout set by OnLoad: slot 0 is null for "(none)", the next DefaultSpreadSkins.Count + 1
        /// minus one slots hold built-in skins in pre-defined list order, and the rest hold saved
        /// skins in file or save order, not list order. Save appends to it and delete shrinks it,
        /// each time by building a new array.
        /// </summary>
        private SpreadSkin[] skins;
        /// <summary>
        /// Filled in OnLoad from GetSkinsFolder. Save and delete both build paths as folder + "\" +
        /// Name + ".skn".
        /// </summary>
        private string skinsFolder;
        /// <summary>
        /// Holds a RalraNo, a SheetView, or null from the parameterless constructor. Apply, the
        /// starting skin and the scroll bar buttons only act when it is a RalraNo.
        /// </summary>
        private object target;
        /// <summary>
        /// Set by every custom skin edit and cleared by a save, a delete or entering the Custom
        /// tab. It is checked when the Custom tab is left, to offer a save.
        /// </summary>
        private bool customSkinModified;
        /// <summary>
        /// The tab that was selected before the current tab change. It starts at 0, the Pre-Defined
        /// tab.
        /// </summary>
        private int lastTabIndex;
        private ListBox listBoxSaved;
        private PropertyGrid propertyGrid;
        private RalraNo previewSpread;
        /// <summary>
        /// The first preview sheet stays editable, while ProtectPreviewSheets locks the second one.
        /// </summary>
        private SheetView unprotectedSheet;
        private SheetView protectedSheet;
        private Button buttonApply;

        /// <summary>
        /// English defaults. OnLoad overwrites each of these with a string from the
        /// SpreadSkinEditor resources before the handlers use them.
        /// </summary>
        private string noCustomSkinNameMessage = "Custom skin must have a name.";
        private string invalidNameCaption = "Invalid SpreadSkin Name";
        private string overwriteFileMessage = "Overwrite existing file?";
        private string confirmOverwriteCaption = "Confirm Overwrite SpreadSkin";
        private string savedSkinMessage = "SpreadSkin \"{0}\" has been saved.";
        private string editorCaption = "SpreadSkin Editor";
        private string deleteSkinMessage = "Are you sure you want to delete the SpreadSkin {0}?";
        private string confirmDeleteCaption = "Confirm Delete SpreadSkin";
        private string customModifiedMessage = "Custom skin has changed, do you want to save it?";
        private string saveCustomCaption = "Save Custom Skin";

        /// <summary>    
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

		/// <summary>
		/// Initializes a new instance of the SpreadSkinsForm class without an underlying control.
		/// </summary>
		public SpreadSkinsForm()
		{
			// The target stays null here, so the preview uses LegacyBehaviors.All and Apply
			// changes nothing.
			InitializeComponent();
            initResource();
		}
        private void initResource()
        {
            ResourceManager resources = null;
            resources = global::SpreadResources.FormStrings;
            this.Text = resources.GetString("SpreadSkinsForm.Title");
            this.tabPagePredefined.Text = resources.GetString("TabPage.Predefined");
            this.tabPageSaved.Text = resources.GetString("TabPage.Saved");
            this.tabPageCustom.Text = resources.GetString("TabPage.Custom");
            buttonDeleteSkin.Text = resources.GetString("Button.Delete");
            this.buttonSaveSkin.Text = resources.GetString("Button.Save");
            buttonOK.Text = resources.GetString("Button.OK");
            buttonCancel.Text = resources.GetString("Button.Cancel");
            this.buttonApply.Text = resources.GetString("Button.Apply");
            this.buttonHelp.Text = resources.GetString("Button.Help");
            this.labelPreview.Text = resources.GetString("Label.Preview");
        }
        /// <summary>    
        /// Initializes a new instance of the SpreadSkinsForm class for the specified spread.    
        /// </summary>   
        public SpreadSkinsForm(RalraNo target)
		{
            // The target must be set before InitializeComponent, which reads it to choose the
            // preview's legacy behaviors and scale mode.
            this.target = target;
            InitializeComponent();
            initResource();
        }
        internal SpreadSkinsForm(SheetView targetSheet)
        {
            this.target = targetSheet;
            InitializeComponent();
            initResource();
            // When a single sheet is the target, only the unprotected preview sheet is shown.
            protectedSheet.Visible = false;
        }
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		~SpreadSkinsForm()
		{
            // The finalizer passes false, so managed members are not touched from the finalizer
            // thread.
            Dispose( false );
		}
		/// <summary>
		/// Releases the resources used by the form.
		/// </summary>
		/// <param name="disposing">true to release managed resources as well.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// The font released here is the one InitializeComponent creates for the form.
				Font.Dispose();
				if (components != null)
				{
                    components.Dispose();
				}
                if (previewSpread != null)
                    previewSpread.Dispose();
				// After an explicit dispose, the finalizer no longer needs to run.
				GC.SuppressFinalize( this );
			}
			base.Dispose( disposing );
		}
        /// <summary>        
        /// This method manage key event for escape.        
        /// </summary>       
        /// <param name="e">The key event.</param>  
        protected override void OnKeyUp(KeyEventArgs e)
        {
            // KeyPreview is set in InitializeComponent, so Escape reaches the form even when a
            // child control has focus.
            if (e.KeyCode == Keys.Escape)
            {
                this.Close();
            }
            base.OnKeyUp(e);
        }
		/// <summary>
		/// Required method for Design Surface support.
		/// </summary>
		private void InitializeComponent()
		{
			this.Font = new Font( "Meiryo UI", 9F );
            this.panelButtons = new Panel();
            this.buttonHelp = new Button();
            this.buttonCancel = new Button();
            this.buttonOK = new Button();
            this.panelSkins = new Panel();
            this.tabControl = new TabControl();
            this.tabPagePredefined = new TabPage();
            this.listBoxPredefined = new ListBox();
            this.tabPageSaved = new TabPage();
            this.listBoxSaved = new ListBox();
            this.buttonDeleteSkin = new Button();
            this.tabPageCustom = new TabPage();
            this.propertyGrid = new PropertyGrid();
            this.buttonSaveSkin = new Button();
            this.splitter = new Splitter();
            this.panelPreview = new Panel();
            this.previewSpread = new RalraNo((this.target is RalraNo) ? (target as RalraNo).LegacyBehaviors : LegacyBehaviors.All);
            this.previewSpread.SheetCount = 2;
            this.unprotectedSheet = this.previewSpread.Sheets[0];
            this.protectedSheet = this.previewSpread.Sheets[1];
            this.labelPreview = new Label();
            this.buttonApply = new Button();
            this.CancelButton = buttonCancel;
            this.panelButtons.SuspendLayout();
            this.panelSkins.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPagePredefined.SuspendLayout();
            this.tabPageSaved.SuspendLayout();
            this.tabPageCustom.SuspendLayout();
            this.panelPreview.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panelButtons.Controls.AddRange(new Control[] { this.buttonApply, this.buttonHelp, this.buttonCancel, this.buttonOK });
            this.panelButtons.Dock = DockStyle.Bottom;
            this.panelButtons.Location = new System.Drawing.Point(8, 266);
            this.panelButtons.Name = "panel1";
            this.panelButtons.Size = new System.Drawing.Size(464, 40);
            this.panelButtons.TabIndex = 3;
            // 
            // buttonHelp
            // 
            this.buttonHelp.Anchor = AnchorStyles.Right;
            this.buttonHelp.Location = new System.Drawing.Point(384, 8);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new System.Drawing.Size(80, 24);
            this.buttonHelp.TabIndex = 16;
            this.buttonHelp.Text = "Help";
            this.buttonHelp.Click += new System.EventHandler( this.ButtonHelp_Click );
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = AnchorStyles.Right;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(200, 8);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 24);
            this.buttonCancel.TabIndex = 14;
            this.buttonCancel.Text = "Cancel";
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = AnchorStyles.Right;
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(112, 8);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.TabIndex = 13;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler( this.ButtonOK_Click );
            // 
            // panel2
            // 
            this.panelSkins.Controls.AddRange(new Control[] { this.tabControl });
            this.panelSkins.Dock = DockStyle.Left;
            this.panelSkins.Location = new System.Drawing.Point(8, 8);
            this.panelSkins.Name = "panel2";
            this.panelSkins.Size = new System.Drawing.Size(292, 258);
            this.panelSkins.TabIndex = 0;
            // 
            // tabControl1
            // 
            this.tabControl.Controls.AddRange(new Control[] { this.tabPagePredefined,
						this.tabPageSaved,
						this.tabPageCustom} );
            this.tabControl.Dock = DockStyle.Fill;
            this.tabControl.Name = "tabControl1";
            this.tabControl.SelectedIndex = 12;
            this.tabControl.Size = new System.Drawing.Size(232, 258);
            this.tabControl.TabIndex = 0;
            this.tabControl.SelectedIndexChanged += new System.EventHandler( this.TabControl_SelectedIndexChanged );
            // 
            // tabPage1
            // 
            this.tabPagePredefined.Controls.AddRange(new Control[] { this.listBoxPredefined} );
            this.tabPagePredefined.DockPadding.All = 8;
            this.tabPagePredefined.Location = new System.Drawing.Point(4, 22);
            this.tabPagePredefined.Name = "tabPage1";
            this.tabPagePredefined.Size = new System.Drawing.Size(224, 232);
            this.tabPagePredefined.TabIndex = 0;
            this.tabPagePredefined.Text = "Pre-Defined";
            this.tabPagePredefined.BackColor = System.Drawing.Color.WhiteSmoke;
            // 
            // listBox1
            // 
            this.listBoxPredefined.Dock = DockStyle.Fill;
            this.listBoxPredefined.Location = new System.Drawing.Point(8, 8);
            this.listBoxPredefined.Name = "listBox1";
            this.listBoxPredefined.Size = new System.Drawing.Size(208, 212);
            this.listBoxPredefined.TabIndex = 0;
            this.listBoxPredefined.SelectedIndexChanged += new System.EventHandler( this.ListBoxPredefined_SelectedIndexChanged );
            // 
            // tabPage2
            // 
            this.tabPageSaved.Controls.AddRange(new Control[] { this.listBoxSaved,
						this.buttonDeleteSkin} );
            this.tabPageSaved.DockPadding.All = 8;
            this.tabPageSaved.Location = new System.Drawing.Point(4, 22);
            this.tabPageSaved.Name = "tabPage2";
            this.tabPageSaved.Size = new System.Drawing.Size(224, 240);
            this.tabPageSaved.TabIndex = 1;
            this.tabPageSaved.Text = "Saved";
            this.tabPageSaved.Visible = false;
            this.tabPageSaved.BackColor = System.Drawing.Color.WhiteSmoke;
            // 
            // listBox2
            // 
            this.listBoxSaved.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.listBoxSaved.Dock = DockStyle.Fill;
            this.listBoxSaved.Location = new System.Drawing.Point(8, 8);
            this.listBoxSaved.Name = "listBox2";
            this.listBoxSaved.Size = new System.Drawing.Size(208, 200);
            this.listBoxSaved.TabIndex = 2;
            this.listBoxSaved.SelectedIndexChanged += new System.EventHandler( this.ListBoxSaved_SelectedIndexChanged );
            this.listBoxSaved.Sorted = true;
            // 
            // buttonDeleteSkin
            // 
            this.buttonDeleteSkin.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            this.buttonDeleteSkin.Dock = DockStyle.Bottom;
            this.buttonDeleteSkin.Location = new System.Drawing.Point(8, 210);
            this.buttonDeleteSkin.Name = "buttonDeleteSkin";
            this.buttonDeleteSkin.Size = new System.Drawing.Size(208, 22);
            this.buttonDeleteSkin.TabIndex = 3;
            this.buttonDeleteSkin.Text = "Delete Skin...";
            this.buttonDeleteSkin.Click += new System.EventHandler( this.ButtonDeleteSkin_Click );
            // 
            // tabPage3
            // 
            this.tabPageCustom.Controls.AddRange(new Control[] { this.propertyGrid,
						this.buttonSaveSkin} );
            this.tabPageCustom.DockPadding.All = 8;
            this.tabPageCustom.Location = new System.Drawing.Point(4, 22);
            this.tabPageCustom.Name = "tabPage3";
            this.tabPageCustom.Size = new System.Drawing.Size(224, 240);
            this.tabPageCustom.TabIndex = 2;
            this.tabPageCustom.Text = "Custom";
            this.tabPageCustom.Visible = false;
            this.tabPageCustom.BackColor = System.Drawing.Color.WhiteSmoke;
            // 
            // propertyGrid1
            // 
            this.propertyGrid.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.propertyGrid.Dock = DockStyle.Fill;
            this.propertyGrid.CommandsVisibleIfAvailable = true;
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
            // buttonSaveSkin
            // 
            this.buttonSaveSkin.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            this.buttonSaveSkin.Dock = DockStyle.Bottom;
            this.buttonSaveSkin.Location = new System.Drawing.Point(8, 210);
            this.buttonSaveSkin.Name = "buttonSaveSkin";
            this.buttonSaveSkin.Size = new System.Drawing.Size(208, 22);
            this.buttonSaveSkin.TabIndex = 4;
            this.buttonSaveSkin.Text = "Save Skin...";
            this.buttonSaveSkin.Click += new System.EventHandler( this.SaveSkin_Click );
            // 
            // splitter1
            // 
            this.splitter.Location = new System.Drawing.Point(240, 8);
            this.splitter.Name = "splitter1";
            this.splitter.Size = new System.Drawing.Size(6, 258);
            this.splitter.TabIndex = 1;
            this.splitter.TabStop = false;
            // 
            // panel3
            // 
            this.panelPreview.Controls.AddRange(new Control[] { this.previewSpread,
						this.labelPreview} );
            this.panelPreview.Dock = DockStyle.Fill;
            this.panelPreview.Location = new System.Drawing.Point(246, 8);
            this.panelPreview.Name = "panel3";
            this.panelPreview.Size = new System.Drawing.Size(226, 258);
            this.panelPreview.TabIndex = 2;
            // 
            // ralraNo1
            // 
            this.previewSpread.Dock = DockStyle.Fill;
            this.previewSpread.Location = new System.Drawing.Point(0, 23);
            this.previewSpread.Name = "ralraNo1";
            this.previewSpread.Size = new System.Drawing.Size(226, 235);
            this.previewSpread.TabIndex = 14;
            this.previewSpread.TabStop = false;
            this.previewSpread.TabStripInsertTab = false;
            if (previewSpread.Skin == null || ((previewSpread.LegacyBehaviors & LegacyBehaviors.Style) == 0))
            {
                previewSpread.TabStripRatio = 0.8;
            }

            if (this.target is RalraNo && (target as RalraNo).SpreadScaleMode == ScaleMode.Normal)
            {
                this.previewSpread.SpreadScaleMode = ScaleMode.ZoomDpiSupport;
            }
            else
            {
                if (this.target is SheetView)
                {
                    var sheet = this.target as SheetView;
                    if(sheet.RalraNo != null && sheet.RalraNo.SpreadScaleMode == ScaleMode.Normal)
                    {
                        this.previewSpread.SpreadScaleMode = ScaleMode.ZoomDpiSupport;
                    }
                }
            }

            this.previewSpread.StatusBarVisible = true;
            this.unprotectedSheet.SheetName = "Unprotected";
            unprotectedSheet.ApplyLegacyBehaviors(this.previewSpread.LegacyBehaviors, true);
            this.protectedSheet.SheetName = "Protected";
            protectedSheet.ApplyLegacyBehaviors(this.previewSpread.LegacyBehaviors, true);
            // 
            // labelPreview
            // 
            this.labelPreview.Dock = DockStyle.Top;
            this.labelPreview.Name = "labelPreview";
            this.labelPreview.Size = new System.Drawing.Size(226, 23);
            this.labelPreview.TabIndex = 13;
            this.labelPreview.Text = "Preview:";
            // 
            // buttonApply
            // 
            this.buttonApply.Anchor = AnchorStyles.Right;
            this.buttonApply.Location = new System.Drawing.Point(288, 8);
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Size = new System.Drawing.Size(80, 24);
            this.buttonApply.TabIndex = 15;
            this.buttonApply.Text = "Apply";
            this.buttonApply.Click += new System.EventHandler( this.ButtonApply_Click );
            // 
            // SpreadSkinsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(810, 558);
            this.Controls.AddRange(new Control[] { this.panelPreview,
						this.splitter,
						this.panelSkins,
						this.panelButtons} );
            this.DockPadding.All = 8;
            this.KeyPreview = true;
            this.ShowIcon = false;
            this.Name = "SpreadSkinsForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Spread Skins Editor";
            this.panelButtons.ResumeLayout(false);
            this.panelSkins.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabPagePredefined.ResumeLayout(false);
            this.tabPageSaved.ResumeLayout(false);
            this.tabPageCustom.ResumeLayout(false);
            this.panelPreview.ResumeLayout(false);
            this.ResumeLayout(false);
            this.AcceptButton = buttonOK;
            this.CancelButton = buttonCancel;
        }
        /// <summary>
        /// Exposes the help button to callers as a plain Control.
        /// </summary>
        public Control HelpBtn
        {
            get { return this.buttonHelp; }
        }

        /// <summary>        
        /// This method manages load event.        
        /// </summary>       
        /// <param name="e">The event.</param>    
        protected override void OnLoad(EventArgs e)
        {
            // Get all the skins from the predefined list and from the file system.
            ArrayList allSkins = new ArrayList();
            // If the folder cannot be created, saving is disabled, but loading goes on and the
            // saved list simply stays empty.
            skinsFolder = GetSkinsFolder();
            if (!Directory.Exists(skinsFolder))
            {
                try
                {
                    Directory.CreateDirectory(skinsFolder);
                }
                catch (UnauthorizedAccessException )
                {
                    buttonSaveSkin.Enabled = false;
                }
            }

            // This is the first skins index that holds a saved skin. For example, with 5 built-in
            // skins the saved skins start at 6, because slot 0 is taken by "(none)".
            int indexOffset = DefaultSpreadSkins.Count + 1;

            // The list box is setup originally like this:
            //  no_skin
            //  [ predefined skin names ]
            //  [ saved custom skin names ]
            //  custom skin

            // Add all predefined skins to the collection.
            allSkins.Add(null); // add a dummy for the (none) entry.

            // Item i of this list matches skins[i], so the handlers can index skins directly with
            // SelectedIndex.
            this.listBoxPredefined.Items.Add( "(none)");
            foreach(SpreadSkin skin in DefaultSpreadSkins.Skins )
            {
                allSkins.Add(skin);
                this.listBoxPredefined.Items.Add(skin.Name);
            }

            // Add all saved skins to the list.
            string[] files = new string[0];
            // A failure while listing the folder leaves files empty, so there are no saved skins.
            try
            {
                if (Directory.Exists(skinsFolder))
                    files = Directory.GetFiles(skinsFolder);
            }
            catch (System.Exception)
            {
                // this error isn't critical enough to let the program crash.
            }

            foreach (string file in files)
            {
                // Only names ending in exactly ".skn" qualify; String.Equals is case-sensitive, so
                // a file such as "a.SKN" is skipped.
                if (file.Length > 4 && file.Substring(file.Length - 4, 4).Equals(".skn"))
                {
                    // Any load failure is rethrown as an ArgumentException and then swallowed, so
                    // a bad file gets neither an array slot nor a list entry.
                    try
					{
						try
						{
                            allSkins.Add(SpreadSkin.Load(file));
						}
						catch
						{
							throw new System.ArgumentException();
						}
					}
					catch (System.ArgumentException)
					{
					}
                }
            }

            // Turn the skin list into a skins array
            skins = new SpreadSkin[allSkins.Count];
            allSkins.CopyTo(skins, 0);

            // add all saved skins to the list.

            for (int i = indexOffset; i < skins.Length; i++)
            {
                // The saved list is Sorted, so its item positions do not follow the array order.
                this.listBoxSaved.Items.Add(skins[i].Name);
            }
            // Delete stays disabled until a saved item is selected.
            buttonDeleteSkin.Enabled = false;

            // Get the skin to display in the designer.
            SpreadSkin displaySkin = null;
            // Only a RalraNo target supplies a starting skin; a SheetView target starts as if no
            // skin were applied.
            if (this.target is RalraNo && (this.target as RalraNo).Skin != null)
            {
                displaySkin = (this.target as RalraNo).Skin;
            }

            if (displaySkin != null)
            {
                // To make sure the selected skin can be modified via the display skin
                // property grid, we need to make a copy of the target skin.
                this.customSkin = displaySkin.m_g(true) as SpreadSkin;
                // The preview shows the target's current skin before any list selection is made.
                this.customSkin.Apply(this.previewSpread);

                // Find the skin in the skin array and set the list box selection.
                bool found = false;
                // The lookup uses ArrayList.Contains and IndexOf, which compare entries with
                // Equals.
                if (allSkins.Contains(displaySkin))
                {
                    found = true;
                    int index = allSkins.IndexOf(displaySkin);

                    // Indexes below indexOffset are "(none)" or predefined; the rest are found
                    // in the saved list by name, because that list is sorted.
                    if (index < indexOffset)
                    {
                        // Setting SelectedIndex raises the list's handler, which copies that skin
                        // into customSkin, gives it a fresh name and redraws the preview.
                        this.listBoxPredefined.SelectedIndex = index;
                    }
                    else
                    {
                        // The saved list is sorted, so the item position is found by name; the
                        // Saved tab change then runs the tab handler.
                        this.listBoxSaved.SelectedIndex = this.listBoxSaved.Items.IndexOf(skins[index].Name);
                        this.tabControl.SelectedIndex = 1;
                    }
                }

                // The skin is in the skins folder but has changed.
                if (!found)
                {
                    // This is a fallback match by skin name. The null slot is skipped, and the
                    // loop does not break, so the last matching name wins.
                    for (int i = 0; i < skins.Length; i++)
                    {
                        SpreadSkin current = skins[i];
                       
                        if (current != null && current.Name.Equals(displaySkin.Name))
                        {
                            found = true;
                            if (i < indexOffset)
                            {
                                this.listBoxPredefined.SelectedIndex = i;
                            }
                            else
                            {
                                this.listBoxSaved.SelectedIndex = this.listBoxSaved.Items.IndexOf(current.Name);
                                this.tabControl.SelectedIndex = 1;
                            }
                        }
                        
                    }
                }

                // The skin has been modified.
                if (!found)
                {
                    // No match by value or by name, so the Custom tab shows the copy of the
                    // target's skin.
                    this.tabControl.SelectedIndex = 2;
                }
            }
            else
            {
                // Selecting "(none)" runs the list handler, which clears the preview skin.
                this.listBoxPredefined.SelectedIndex = 0;

                // The saved list is already filled at this point, so the generated name does not
                // collide with a saved skin name.
                string name = GetNewCustomSkinName();
                this.customSkin = DefaultSpreadSkins.Default.m_g(true) as SpreadSkin;
                this.customSkin.Name = name;
            }

            // Copy the RightToLeft property of the Spread to this sheetviewer.
            if (this.target is RalraNo)
            {
                // For a sheet target, RightToLeft is taken from the owner of its first view, and
                // it is left unchanged when the sheet has no views.
                this.previewSpread.RightToLeft = (this.target as RalraNo).RightToLeft;
            }
            else if (this.target is SheetView)
            {
                if ((this.target as SheetView).SpreadViews.Count > 0)
                {
                    this.previewSpread.RightToLeft = ((this.target as SheetView).SpreadViews[0] as SpreadView).Owner.RightToLeft;
                }
            }
            // The Changed handler is attached only after the initial selections, so
            // customSkinModified starts out false.
            this.propertyGrid.SelectedObject = this.customSkin;
            this.customSkin.Changed += new EventHandler(this.OnCustomSkinChanged);
            // This must run after the tab and list selections above, because it reads both.
            UpdateApplyButton();
            this.tabControl.Focus();
            // Copy the selection style.
             if (this.target is RalraNo)
            {
                if ((this.target as RalraNo).ActiveSheet != null)
                {
                    // Copying the selection style makes the preview's selection look like the
                    // target's.
                    this.previewSpread.ActiveSheet.SelectionStyle = (this.target as RalraNo).ActiveSheet.SelectionStyle;
                }
            }
            else if (this.target is SheetView)
            {
                this.previewSpread.ActiveSheet.SelectionStyle = (this.target as SheetView).SelectionStyle;
            }

            // update for correct resources
            this.Text = global::ResourceHolder.Resources.GetString("SpreadSkinEditor.Title");
            // These resource strings replace the texts that initResource set in the constructor.
            this.tabPagePredefined.Text = global::ResourceHolder.Resources.GetString("SpreadSkinEditor.PreDefined");
            this.tabPageSaved.Text = global::ResourceHolder.Resources.GetString("SpreadSkinEditor.Saved");
            this.tabPageCustom.Text = global::ResourceHolder.Resources.GetString("SpreadSkinEditor.Custom");
            this.labelPreview.Text = global::ResourceHolder.Resources.GetString("SpreadSkinEditor.Preview");
            buttonOK.Text = global::ResourceHolder.Resources.GetString("SpreadSkinEditor.OK");
            buttonCancel.Text = global::ResourceHolder.Resources.GetString("SpreadSkinEditor.Cancel");
            this.buttonApply.Text = global::ResourceHolder.Resources.GetString("SpreadSkinEditor.Apply");
            this.buttonHelp.Text = global::ResourceHolder.Resources.GetString("SpreadSkinEditor.Help");
            this.buttonSaveSkin.Text = global::ResourceHolder.Resources.GetString("SpreadSkinEditor.Save");
            buttonDeleteSkin.Text = global::ResourceHolder.Resources.GetString("SpreadSkinEditor.Delete");

            // The handlers for save, delete and tab changes show these localized messages.
            this.noCustomSkinNameMessage = global::ResourceHolder.Resources.GetString("SpreadSkinEditor.noCustomSkinName");
            this.invalidNameCaption = global::ResourceHolder.Resources.GetString("SpreadSkinEditor.invalidName");
            this.overwriteFileMessage = global::ResourceHolder.Resources.GetString("SpreadSkinEditor.overwriteFile");
            this.confirmOverwriteCaption = global::ResourceHolder.Resources.GetString("SpreadSkinEditor.confirmOverwrite");
            this.savedSkinMessage = global::ResourceHolder.Resources.GetString("SpreadSkinEditor.savedSkin");
            this.editorCaption = global::ResourceHolder.Resources.GetString("SpreadSkinEditor.sheetSkinEditor");
            this.deleteSkinMessage = global::ResourceHolder.Resources.GetString("SpreadSkinEditor.deleteSkin");
            this.confirmDeleteCaption = global::ResourceHolder.Resources.GetString("SpreadSkinEditor.confirmDelete");
            this.customModifiedMessage = global::ResourceHolder.Resources.GetString("SpreadSkinEditor.customModified");
            this.saveCustomCaption = global::ResourceHolder.Resources.GetString("SpreadSkinEditor.saveCustom");
            // Scroll bar buttons are copied only from a RalraNo target, and only for bars that are
            // not null.
            if (this.target != null)
            {
                RalraNo fps = this.target as RalraNo;
                if (fps != null)
                {
                    if (fps.HorizontalScrollBar != null)
                    {
                        this.previewSpread.HorizontalScrollBar.Buttons = fps.HorizontalScrollBar.Buttons;
                    }
                    if (fps.VerticalScrollBar != null)
                    {
                        this.previewSpread.VerticalScrollBar.Buttons = fps.VerticalScrollBar.Buttons;
                    }
                }
            }
            base.OnLoad(e);
            // Protection is set after base.OnLoad, and the list handlers set it again after each
            // change to the preview skin.
            ProtectPreviewSheets();
        }
        /// <summary>
        /// The second preview sheet shows how the skin looks on protected, locked cells and
        /// headers, while the first stays unprotected.
        /// </summary>
        private void ProtectPreviewSheets()
        {
            this.unprotectedSheet.Protect = false;
            this.protectedSheet.Protect = true;
            this.protectedSheet.DefaultStyle.Locked = true;
            this.protectedSheet.RowHeader.DefaultStyle.Locked = true;
            this.protectedSheet.ColumnHeader.DefaultStyle.Locked = true;
        }

        /// <summary>
        /// Returns the ProgramFiles(x86) variable when the process is 64-bit (pointer size 8) or
        /// when it is a 32-bit process where PROCESSOR_ARCHITEW6432 is set. Otherwise it returns
        /// ProgramFiles.
        /// </summary>
        private static string ProgramFilesx86()
        {
            if (8 == IntPtr.Size
                || (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
            {
                return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }

            return Environment.GetEnvironmentVariable("ProgramFiles");
        }
        /// <summary>
        /// Runs on each change to the custom skin: it marks the skin as modified, redraws the
        /// preview and rechecks Apply.
        /// </summary>
        private void OnCustomSkinChanged(object sender, EventArgs e)
        {
            customSkinModified = true;
            customSkin.Apply(previewSpread);
            UpdateApplyButton();
        }
        /// <summary>
        /// Only names in the saved list are checked. For example, with CustomSkin1 and CustomSkin2
        /// saved, the loop stops at CustomSkin3.
        /// </summary>
        private string GetNewCustomSkinName()
        {
            string prefix = "CustomSkin";
            int i = 1;
            string name = "CustomSkin1";
            while (listBoxSaved.Items.Contains(name))
            {
                ++i;
                name = prefix + i.ToString();
            }
            return name;
        }
        private void SaveSkin_Click(object target, EventArgs e)
        {
            // The null test comes first, so Trim is never called on null; blank and
            // whitespace-only names are rejected.
            if (customSkin.Name == null || customSkin.Name.Length == 0 || customSkin.Name.Trim().Length == 0)
            {
                global::MessageHelper.ShowMessage(this, noCustomSkinNameMessage, invalidNameCaption);
                this.propertyGrid.Focus();
                return;
            }
            // The folder is tried again here, and when creation is denied the save stops after an
            // error message.
            if (!Directory.Exists(skinsFolder))
            {
                try
                {
                    Directory.CreateDirectory(skinsFolder);
                }
                catch (UnauthorizedAccessException )
                {
                    ResourceManager resources = global::SpreadResources.FolderErrorStrings;
                    string stringex = resources.GetString("SpreadSkinsForm.CreateSkinsFolderException");
                    string se = string.Format(stringex, skinsFolder);
                    global::MessageHelper.ShowMessage(this, se, this.Text);
                    return;
                }
            }

            // Copy the skin in case is edited after saving.
            SpreadSkin saveSkin = customSkin.Clone() as SpreadSkin;
            // The file name is the skin name as typed. For example, a skin named Blue is saved as
            // folder\Blue.skn.
            string filename = skinsFolder + @"\" + customSkin.Name + ".skn";

            // Check if the file exists, confirm overwrite.
            bool updated = false; // Indicates when designer as been updated with saved skin.
            try
            {
                // When the file exists, answering No returns before the array, the list or the
                // file is touched.
                if (System.IO.File.Exists(filename))
                {
                    updated = true;
                    if (global::MessageHelper.ShowMessageWithButtons(
                        this,
                        overwriteFileMessage,
                        confirmOverwriteCaption,
                        MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        return;
                    }
                }

                // Update the list of saved skins.
                if (updated)
                {
                    // Every array entry with the same name is replaced by the clone, and the list
                    // keeps its single entry. If the file exists but no loaded skin has that name,
                    // updated stays false and the skin is appended below.
                    updated = false;
                    for (int i = 0; i < skins.Length; i++)
                    {
                        if (skins[i] != null && skins[i].Name.Equals(saveSkin.Name))
                        {
                            skins[i] = saveSkin;
                            listBoxSaved.SelectedIndex = listBoxSaved.Items.IndexOf(saveSkin.Name);
                            updated = true;
                        }
                    }
                }

                if (!updated)
                {
                    // The array grows by one slot at the end, so saved skins keep their save order
                    // in the array.
                    SpreadSkin[] tmpSkins = new SpreadSkin[skins.Length + 1];
                    skins.CopyTo(tmpSkins, 0);
                    tmpSkins[tmpSkins.Length - 1] = saveSkin;
                    skins = tmpSkins;
                    // The item is inserted in sorted position, so it is then found by name.
                    listBoxSaved.Items.Add(saveSkin.Name);
                    listBoxSaved.SelectedIndex = listBoxSaved.Items.IndexOf(saveSkin.Name);
                }

                // Only UnauthorizedAccessException and DirectoryNotFoundException are caught
                // below; any other exception propagates out of the handler.
                SpreadSkin.Save(saveSkin, skinsFolder + @"\" + saveSkin.Name + ".skn");
                global::MessageHelper.ShowMessage(this, String.Format( savedSkinMessage, saveSkin.Name), this.editorCaption);
                customSkinModified = false; // Mark skin as unmodified.
         }
            catch (Exception err) when (err is UnauthorizedAccessException || err is DirectoryNotFoundException)
            {
                // After an access or path failure, saving stays disabled for the rest of the
                // dialog.
                string ss=global::ResourceHolder.Resources.GetString("SpreadSkinsForm.SaveSkinsException");
                string se = string.Format(ss, skinsFolder + @"\" + saveSkin.Name + ".skn");
                buttonSaveSkin.Enabled = false;
                global::MessageHelper.ShowMessage(this, se, this.Text);
            }
        }
        /// <summary>
        /// SelectedIndex is used directly as a skins index. A built-in skin is copied into
        /// customSkin under a fresh name, while "(none)" clears the preview skin. Clearing the
        /// saved selection raises that list's handler with -1, which disables Delete.
        /// </summary>
        private void ListBoxPredefined_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listBoxPredefined.SelectedIndex > -1)
            {
                SpreadSkin selected = skins[listBoxPredefined.SelectedIndex];
                if (selected != null)
                {
                    customSkin.CopyFrom(selected);
                    customSkin.Name = GetNewCustomSkinName(); // Give it a new name.
                    selected.Apply(previewSpread);
                }
                else
                {
                    previewSpread.Skin = selected;
                }
                propertyGrid.Refresh();
                listBoxSaved.SelectedIndex = -1;
                UpdateApplyButton();
            }
            ProtectPreviewSheets();
        }
        /// <summary>
        /// OK has DialogResult.OK and closes the form; it applies first only when Apply is enabled,
        /// meaning the choice differs from the target's skin.
        /// </summary>
        private void ButtonOK_Click(object sender, EventArgs e)
        {
            if (buttonApply.Enabled)
            {
                ButtonApply_Click(buttonApply, EventArgs.Empty);
            }
        }
        private void ButtonHelp_Click(object sender, EventArgs e)
        {
            RalraNo.DisplayHelp(this, global::SpreadResources.HelpStrings.GetString("Help_Url_Suffix.SDSpreadSkinEditor"), null, null);
        }
        /// <summary>
        /// Delete is only enabled while a saved item is selected, so i is a valid index. The search
        /// runs by name and stops at the first match.
        /// </summary>
        private void ButtonDeleteSkin_Click(object sender, EventArgs e)
        {
            int i = listBoxSaved.SelectedIndex;
            // Find map the skin name in the list box to a skin in the skins array
            // and check that the user wants to delete it.
            int skinIndex = DefaultSpreadSkins.Count;
            SpreadSkin skinToDelete = null;
            for (; skinIndex < skins.Length; skinIndex++)
            {
                if (skins[skinIndex].Name.Equals(listBoxSaved.Items[i]))
                {
                    skinToDelete = skins[skinIndex];
                    break;
                }
            }

            // The deleted skin could not be mapped to the skins array,
            // we shouldn't let the user delete the skin.
            if (skinToDelete == null)
            {
                // No array entry has the selected name, so deleting is refused.
                buttonDeleteSkin.Enabled = false;
                return;
            }

            // Confirm that they want to delete the file.
            if (DialogResult.Yes !=
                global::MessageHelper.ShowMessageWithButtons(this, string.Format(deleteSkinMessage, skinToDelete.Name), confirmDeleteCaption,
                MessageBoxButtons.YesNo))
            {
                return;
            }

            string filename = this.skinsFolder + @"\" + skinToDelete.Name + ".skn";
            bool deleted = true;
            // Delete the file.
            try
            {
                // Only UnauthorizedAccessException is caught. File.Delete does not throw when the
                // file is already missing, so that case counts as deleted.
                File.Delete(filename);
            }
            catch (UnauthorizedAccessException )
            {
                string stringdeleteskin = global::ResourceHolder.Resources.GetString("SpreadSkinsForm.DeleteSkinException");
                string strskin = string.Format(stringdeleteskin, filename);

                deleted = false;
                global::MessageHelper.ShowMessage(this, strskin, this.Text);
            }

            // Delete the file from the list and reload.
            if (deleted)
            {
                // Remove the skin from the skin list 
                SpreadSkin[] remaining = new SpreadSkin[skins.Length - 1];

                // This copies every entry except skinIndex. For example, with 6 entries and
                // skinIndex 4, slots 0 to 3 copy skins[0..3] and slot 4 takes skins[5].
                for (int n = 0; n < skins.Length - 1; n++)
                {
                    if (n < skinIndex)
                    {
                        remaining[n] = skins[n];
                    }
                    else
                    {
                        remaining[n] = skins[n + 1];
                    }
                }
                skins = remaining;

                // Remove from the list box
                listBoxSaved.Items.RemoveAt(i);

                // Make sure the designer is consistent
                this.customSkin.CopyFrom(DefaultSpreadSkins.Default);
                // The custom skin is reset to the default skin under a fresh name, so it no longer
                // mirrors the deleted skin.
                customSkin.Name = GetNewCustomSkinName();
                customSkinModified = false;

                // The selection moves to a neighbour. For example, deleting the last of 3 items (i
                // = 2) leaves 2 items, so index 1 is selected; deleting item 0 of 3 selects the
                // new item 0. An empty list disables Delete.
                if (i > 0 && i == listBoxSaved.Items.Count)
                {
                    listBoxSaved.SelectedIndex = i - 1;
                    listBoxSaved.Focus();
                }
                else if(listBoxSaved.Items.Count > 0)
                {
                    listBoxSaved.SelectedIndex = i;
                    listBoxSaved.Focus();
                }
                else
                {
                    this.tabControl.Focus();
                    buttonDeleteSkin.Enabled = false;
                }
            }
            else
            {
                tabControl.Focus();
                buttonDeleteSkin.Enabled = false;
            }
        }
 
        /// <summary>
        /// Entering Custom (index 2) clears the modified flag, so only edits made on that tab
        /// count. Leaving Custom with edits offers a save, and the tab has already changed by the
        /// time the save runs.
        /// </summary>
        private void TabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tabControl.SelectedIndex == 2)
            {
                customSkinModified = false;
            }
            else if (lastTabIndex == 2 && customSkinModified && DialogResult.Yes ==
                global::MessageHelper.ShowMessageWithButtons(this, customModifiedMessage, saveCustomCaption, MessageBoxButtons.YesNo))
            {
                SaveSkin_Click(null, EventArgs.Empty);
            }
            lastTabIndex = tabControl.SelectedIndex;
            UpdateApplyButton();
        }
        /// <summary>
        /// Finds the saved skin named by the selected item of the saved list; the caller checks that
        /// an item is selected. Returns null when none matches, and the last match when names repeat.
        /// </summary>
        private SpreadSkin FindSelectedSavedSkin()
        {
            SpreadSkin selected = null;
            for (int i = DefaultSpreadSkins.Count; i < skins.Length; i++)
            {
                if (skins[i].Name.Equals(listBoxSaved.Items[listBoxSaved.SelectedIndex]))
                {
                    selected = skins[i];
                }
            }
            return selected;
        }
        /// <summary>
        /// Unlike the pre-defined handler, this keeps the saved skin's name in customSkin, so a
        /// later save overwrites the same file. Clearing the pre-defined selection with -1 skips
        /// that handler's body except for ProtectPreviewSheets.
        /// </summary>
        private void ListBoxSaved_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listBoxSaved.SelectedIndex > -1)
            {
                SpreadSkin selected = FindSelectedSavedSkin();

                if (selected == null)
                {
                    return;
                }

                selected.Apply(previewSpread);
                customSkin.CopyFrom(selected);
                buttonDeleteSkin.Enabled = true;
                propertyGrid.Refresh();
                listBoxPredefined.SelectedIndex = -1;
                UpdateApplyButton();
            }
            else
            {
                buttonDeleteSkin.Enabled = false;
            }
            ProtectPreviewSheets();
        }
        /// <summary>
        /// Apply only acts on a RalraNo target. Each branch clears the current skin before applying
        /// the chosen one.
        /// </summary>
        private void ButtonApply_Click(object sender, EventArgs e)
        {
            var ralraNo = this.target as RalraNo;
            if (ralraNo != null)
            {
                if (tabControl.SelectedIndex == 0)
                {
                    if (listBoxPredefined.SelectedIndex == 0)
                    {
                        ralraNo.Skin = null;
                    }
                    else if (listBoxPredefined.SelectedIndex > 0)
                    {
                        ralraNo.Skin = null;
                        // List item 0 is "(none)", so item i maps to DefaultSpreadSkins.Skins[i -
                        // 1]. For example, item 2 applies the second built-in skin.
                        DefaultSpreadSkins.Skins[listBoxPredefined.SelectedIndex - 1].Apply(ralraNo);
                    }
                }
                else if (tabControl.SelectedIndex == 1)
                {
                    if (listBoxSaved.SelectedIndex > -1)
                    {
                        ralraNo.Skin = null;
                        for (int i = DefaultSpreadSkins.Count; i < skins.Length; i++)
                        {
                            if (skins[i].Name.Equals(listBoxSaved.Items[listBoxSaved.SelectedIndex]))
                            {
                                // Every saved entry whose name matches is applied, in array order.
                                skins[i].Apply(ralraNo);
                            }
                        }
                    }
                }
                else
                {
                    ralraNo.Skin = null;
                    // A new SpreadSkin built from customSkin is applied, rather than the instance
                    // the property grid keeps editing.
                    SpreadSkin selected = new SpreadSkin(this.customSkin, true);
                    selected.Apply(ralraNo);
                }

                var wb = ralraNo.AsWorkbook();
                // After the skin changes, the workbook's calculation engine is told of the visual
                // change.
                wb.WorkbookSet.CalculationEngine.NotifyVisualChanged(wb);

                // Apply stays disabled until a selection, edit or tab change runs
                // UpdateApplyButton again.
                this.buttonApply.Enabled = false;
            }
        }
        /// <summary>
        /// Enables Apply when the chosen skin differs from the target's skin by Equals. Predefined
        /// item 0 yields null, so choosing "(none)" enables Apply only if the target has a skin. A
        /// non-RalraNo target always leaves Apply disabled.
        /// </summary>
        private void UpdateApplyButton()
        {
            // is the selected skin the same as the applied skin?
            SpreadSkin selected = null;
            if (tabControl.SelectedIndex == 0 && listBoxPredefined.SelectedIndex >= 0)
            {
                selected = skins[listBoxPredefined.SelectedIndex];
            }
            else if (tabControl.SelectedIndex == 1 && listBoxSaved.SelectedIndex >= 0)
            {
                // Saved lookup here is by name, as in the other handlers, because the list is sorted.
                selected = FindSelectedSavedSkin();
            }
            else if (tabControl.SelectedIndex == 2)
            {
                // On the Custom tab the comparison uses a clone of the edited skin.
                selected = customSkin.Clone() as SpreadSkin;
            }

            // Some skins can be selected but they are null, so the skin
            // must be copied from the spread.
            if (selected != null && target is RalraNo)
            {
                SpreadSkin applied = (target as RalraNo).Skin;
                if (applied == null || !applied.Equals(selected))
                {
                    buttonApply.Enabled = true;
                }
                else
                {
                    buttonApply.Enabled = false;
                }
            }
            else if (selected == null && target is RalraNo && null != (target as RalraNo).Skin) // Check if the selected skin is the default.
            {
                buttonApply.Enabled = true;
            }
            else
            {
                buttonApply.Enabled = false;
            }
        }

        // Gets the folder where saved skins are stored.
        internal static string GetSkinsFolder()
        {
            string folder = null;
            // All four parts of the executing assembly's version are used in the registry key, and
            // only the major part is used in the fallback folder.
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            string path =
                Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) +
                "\\SpreadWin" + version.Major.ToString();
            // The key is opened under HKEY_CLASSES_ROOT; a missing key gives null, and the Program
            // Files fallback is then used.
            RegistryKey key =
                Registry.ClassesRoot.OpenSubKey(
                "FarPoint.Win.Spread\\v" + version.Major.ToString() + "." +
                    version.Minor.ToString() + "." + version.Build.ToString() + "." +
                    version.Revision.ToString() + "\\InstallDir");
            if (key != null)
            {
                // GetValue(null, path) reads the key's default value and falls back to path when
                // that value is absent. For example, for major version 12 the fallback is
                // ProgramFiles\SpreadWin12.
                folder = key.GetValue(null, path) as string;
            }
            else
            {
                folder = path;
            }

            // Skins always live in a SpreadSkins subfolder of the chosen directory.
            folder += @"\SpreadSkins";

            return folder;
        }
    }
}
