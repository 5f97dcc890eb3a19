/*
 * Lets the user pick, preview, edit, save and delete sheet skins, and apply the chosen one to a
 * target SheetView. OnLoad builds one array, m_Skins, with the built-in skins first and then every
 * skin file read from a versioned skins folder. listBox1 and listBox2 show the two halves of that
 * array, and the property grid edits a SkinDraft that mirrors one skin. Every draft edit raises
 * Changed, which redraws the preview RalraNo and marks the custom skin dirty. Leaving the Custom
 * tab while dirty offers a save. UpdateButtons compares the current choice with the target's
 * ActiveSkin to enable Apply, and OK applies any pending choice before the dialog closes.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Resources;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.Win32;
using FarPoint.Win;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The SheetSkinsForm dialog allows user to add custom skins.
    /// </summary>
	public class SheetSkinsForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Picks the Program Files root to search. A pointer size of 8 means the process itself is
        /// 64-bit. A 32-bit process on 64-bit Windows sees PROCESSOR_ARCHITEW6432 set, so either
        /// case counts as a 64-bit system and gets the "ProgramFiles(x86)" folder. Only a 32-bit
        /// process on a 32-bit system gets plain "ProgramFiles". For example, a 32-bit process
        /// under WOW64 has IntPtr.Size 4 but the variable set, so it takes the x86 folder.
        /// </summary>
        private static string GetPFilesCMfr()
        {
            // Program Files may differ by platform, by language, and on 64-bit Windows

            var is64BitProcess = 8 == System.IntPtr.Size;

            // The || short-circuits, so the environment variable is only read when the process is
            // 32-bit.
            var is64BitOperatingSystem = is64BitProcess || !String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"));

            if (is64BitOperatingSystem)
            {
                return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }

            return Environment.GetEnvironmentVariable("ProgramFiles");
        }

        /// <summary>
        /// Builds the folder that holds saved .skn files, keyed to this assembly's full four-part
        /// version. A registered install directory wins; otherwise the path falls back to a fixed
        /// layout under the Program Files root from GetPFilesCMfr. OnLoad calls this once and
        /// stores the result in m_skinsDir, and the save and delete code reuse that value.
        /// </summary>
        internal static string GetSkinsFolder()
        {
            string strDefaultPath = null;

            System.Version audit = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            string version = audit.Major.ToString() + "." + audit.Minor.ToString() + "." + audit.Build.ToString();
            string vFull = version + "." + audit.Revision.ToString();

            // Opens a key under HKEY_CLASSES_ROOT whose path contains "v" plus the full version.
            // It is read-only and yields null when the key is absent, which sends the code to the
            // fallback below.
            var regClassesRoot = Registry.ClassesRoot.OpenSubKey("FarPoint.Win.Spread\\v" + vFull + "\\InstallDir");
            if (regClassesRoot != null)
            {
                // Reads the key's default (unnamed) value. If the key exists but has no default
                // value, this is null and the fallback path is still used.
                strDefaultPath = (string)(regClassesRoot.GetValue(null));
            }

            // Null here means either no registry key or no default value in it.
            if (strDefaultPath == null)
            {
                // Fall back to the default install folder under Program Files
                var programFilesFolder = GetPFilesCMfr();

                // The Program Files root from GetPFilesCMfr is followed by a fixed vendor folder,
                // a product folder carrying the major version, and then "Windows Forms\v" plus the
                // full version and "\Skins".
                strDefaultPath = programFilesFolder
                    + "\\SOLDENIX\\Spread.NET " + audit.Major.ToString() + "\\Windows Forms\\v" + vFull + "\\Skins";
            }
            else
            {
                // No separator is inserted between the registered directory and "Windows Forms",
                // so the result is only a well-formed path when the stored value already ends in a
                // backslash.
                strDefaultPath = strDefaultPath + "Windows Forms\\v" + vFull + "\\Skins";
            }

            return strDefaultPath;
        }

        private Panel panel1;
        private Panel panel2;
        private System.Windows.Forms.Splitter splitter1;
        private Panel panel3;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private ListBox listBox1;
        private TabPage tabPage2;
        private Button buttonDeleteSkin;
        private TabPage tabPage3;
        private Button buttonSaveSkin;
        private Label labelPreview;
        private Button buttonHelp;
        private Button buttonCancel;
        private Button buttonOK;
        /// <summary>
        /// Built-in skins come first, at indices 0 to DefaultSkins.Count-1, in the same order as
        /// listBox1. After them come the saved skins in load order, plus any skins appended by
        /// later saves. listBox2 is sorted, so its indices do not line up with this array, and
        /// every saved-skin lookup matches by Name instead.
        /// </summary>
        private SheetSkin[] m_Skins;
        /// <summary>
        /// Set in OnLoad from GetSkinsFolder. Save and delete build file paths as this folder plus
        /// the skin name plus ".skn".
        /// </summary>
        private string m_skinsDir;
        /// <summary>
        /// The sheet that Apply changes. It may be null (parameterless constructor, or a RalraNo
        /// with no ActiveSheet), and then UpdateButtons always keeps Apply disabled.
        /// </summary>
        private SheetView m_target;
        /// <summary>
        /// Set true by every SkinDraft change, cleared on a successful save, on entering the Custom
        /// tab and after a delete. Leaving the Custom tab while it is true prompts the user to
        /// save.
        /// </summary>
        private bool m_fCustomDirty;
        /// <summary>
        /// Returns whether a custom skin has been modified without being applied or changed.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool CustomDirty { get { return m_fCustomDirty; } }
        /// <summary>
        /// The tab index seen before the current change, so tabControl1_SelectedIndexChanged can
        /// tell when the user is leaving the Custom tab (index 2). It starts at -1, so the first
        /// tab change never prompts.
        /// </summary>
        private int m_nOldTab = -1;

        private ListBox listBox2;
        private PropertyGrid propertyGrid1;
        private RalraNo ralraNo1;
        private SheetView ralraNo1_Sheet1;
        private SheetView Sheet2;
        private System.Windows.Forms.Button buttonApply;

        /// <summary>
        /// Stays null because nothing in InitializeComponent adds to it; Dispose checks for that.
        /// </summary>
        private System.ComponentModel.Container components = null;

        // Used in the skin's property grid.  This is a class to enable saving skins
        // with localized property values.
        private SkinDraft m_SkinSettings = new SkinDraft();

        // Localization
        private string LCOverwriteConfirmMsg = "Overwrite existing file?";
        /// <summary>
        /// These English texts are only defaults. OnLoad overwrites every one from the localized
        /// resources before the user can trigger any message box.
        /// </summary>
        private string LCOverwriteConfirmCaption = "Confirm Overwrite SheetSkin";
        private string LCSkinSavedMsg = "SheetSkin \"{0}\" has been saved.";
        private string LCEditorTitle = "SheetSkin Editor";
        private string LCDeleteConfirmMsg = "Are you sure you want to delete the SheetSkin {0}?";
        private string LCDeleteConfirmCaption = "Confirm Delete SheetSkin";
        private string LCDirtyMsg = "Custom skin has changed, do you want to save it?";
        private string LCDirtyCaption = "Save Custom Skin";
        private string LCNoNameMsg = "Custom skin must have a name.";
        private string LCNoNameCaption = "Invalid SheetSkin Name";

		/// <summary>
        /// Initializes a new instance of the SheetSkinsForm class.	
        /// </summary>
		public SheetSkinsForm()
		{
			// With no target, InitializeComponent falls back to LegacyBehaviors.All for the
			// preview and skips the scale-mode copy. The unprotected/protected flags set by the
			// other constructor are not set here.
			InitializeComponent();

		}

        /// <summary>
        /// Initializes a new instance of the SheetSkinsForm class with the specified <see cref="RalraNo"/>.
        /// </summary>
        /// <param name="target">RalraNo</param>
        public SheetSkinsForm(RalraNo target) : this(target != null ? target.ActiveSheet : null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the SheetSkinsForm class with the specified <see cref="SheetView"/>.
        /// </summary>
        /// <param name="target">SheetView</param>
        public SheetSkinsForm(SheetView target)
        {
            // Must be assigned before InitializeComponent, which reads m_target to choose the
            // preview's legacy behaviors and scale mode.
            m_target = target;
            InitializeComponent();

            // ralraNo1_Sheet1 is the unprotected sheet, so set its Protect property
            // to false so that the cells become white when they are unlocked
            ralraNo1_Sheet1.Protect = false;
            // The second preview sheet shows how the skin looks on a protected sheet. OnLoad also
            // locks its default style when the Style legacy flag is set.
            Sheet2.Protect = true;

        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components are released when disposing; base.Dispose then disposes the
			// child controls.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
            base.Dispose( disposing );
		}

        /// <summary>
        /// Processes key up events from the keyboard.
        /// </summary>
        /// <param name="e">
        /// The event data for the key up event. 
        /// </param>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            // KeyPreview is set on the form, so Escape reaches this override even when a child
            // control has focus. Closing a modal form this way leaves its DialogResult as Cancel.
            if (e.KeyCode == Keys.Escape)
                Close();

            // Runs for every key, including Escape after Close, so other KeyUp handlers still
            // receive the event.
            base.OnKeyUp(e);
        }

        #region InitializeComponent

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
            var resources = new System.Resources.ResourceManager(typeof(SheetSkinsForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.listBox2 = new System.Windows.Forms.ListBox();
            this.buttonDeleteSkin = new System.Windows.Forms.Button();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.buttonSaveSkin = new System.Windows.Forms.Button();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.panel3 = new System.Windows.Forms.Panel();
            var legacy = (m_target != null && m_target.RalraNo != null) ? m_target.RalraNo.LegacyBehaviors : LegacyBehaviors.All;
            this.ralraNo1 = new FarPoint.Win.Spread.RalraNo(legacy);
            this.ralraNo1_Sheet1 = new FarPoint.Win.Spread.SheetView();
            this.Sheet2 = new FarPoint.Win.Spread.SheetView();
            this.labelPreview = new System.Windows.Forms.Label();
            this.buttonApply = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.buttonApply,
            this.buttonHelp,
            this.buttonCancel,
            this.buttonOK});
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(8, 266);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(464, 40);
            this.panel1.TabIndex = 3;
            // 
            // buttonHelp
            // 
            this.buttonHelp.Anchor = AnchorStyles.Right;
            this.buttonHelp.Location = new System.Drawing.Point(384, 8);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new System.Drawing.Size(80, 24);
            this.buttonHelp.TabIndex = 16;
            this.buttonHelp.Text = "Help";
            this.buttonHelp.Click += new System.EventHandler(buttonHelp_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(200, 8);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 24);
            this.buttonCancel.TabIndex = 14;
            this.buttonCancel.Text = "Cancel";
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(112, 8);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.TabIndex = 13;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(OKButton_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.tabControl1});
            this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel2.Location = new System.Drawing.Point(8, 8);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(232, 258);
            this.panel2.TabIndex = 0;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.tabPage1,
            this.tabPage2,
            this.tabPage3});
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(232, 258);
            this.tabControl1.TabIndex = 12;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(tabControl1_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.listBox1});
            this.tabPage1.DockPadding.All = 8;
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(224, 232);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Pre-Defined";
            this.tabPage1.BackColor = Color.WhiteSmoke;
            // 
            // listBox1
            // 
            this.listBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox1.Location = new System.Drawing.Point(8, 8);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(208, 212);
            this.listBox1.TabIndex = 0;
            this.listBox1.SelectedIndexChanged += new System.EventHandler(this.lstSkins_SelectionChanged);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.listBox2,
            this.buttonDeleteSkin});
            this.tabPage2.DockPadding.All = 8;
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(224, 240);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Saved";
            this.tabPage2.Visible = false;
            this.tabPage2.BackColor = Color.WhiteSmoke;
            // 
            // listBox2
            // 
            this.listBox2.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.listBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox2.Location = new System.Drawing.Point(8, 8);
            this.listBox2.Name = "listBox2";
            this.listBox2.Size = new System.Drawing.Size(208, 200);
            this.listBox2.TabIndex = 2;
            this.listBox2.SelectedIndexChanged += new System.EventHandler(this.lstSavedSkins_SelectionChanged);
            this.listBox2.Sorted = true;
            // 
            // buttonDeleteSkin
            // 
            this.buttonDeleteSkin.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.buttonDeleteSkin.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonDeleteSkin.Location = new System.Drawing.Point(8, 210);
            this.buttonDeleteSkin.Name = "buttonDeleteSkin";
            this.buttonDeleteSkin.Size = new System.Drawing.Size(208, 22);
            this.buttonDeleteSkin.TabIndex = 3;
            this.buttonDeleteSkin.Text = "Delete Skin...";
            this.buttonDeleteSkin.Click += new System.EventHandler(this.buttonDeleteSkin_Click);
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.propertyGrid1,
            this.buttonSaveSkin});
            this.tabPage3.DockPadding.All = 8;
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(224, 240);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Custom";
            this.tabPage3.Visible = false;
            this.tabPage3.BackColor = Color.WhiteSmoke;
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.propertyGrid1.CommandsVisibleIfAvailable = true;
            this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid1.HelpVisible = true;
            this.propertyGrid1.LargeButtons = false;
            this.propertyGrid1.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.propertyGrid1.Location = new System.Drawing.Point(8, 8);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Size = new System.Drawing.Size(208, 200);
            this.propertyGrid1.TabIndex = 3;
            this.propertyGrid1.Text = "propertyGrid1";
            this.propertyGrid1.ToolbarVisible = false;
            this.propertyGrid1.ViewBackColor = System.Drawing.SystemColors.Window;
            this.propertyGrid1.ViewForeColor = System.Drawing.SystemColors.WindowText;
            // 
            // buttonSaveSkin
            // 
            this.buttonSaveSkin.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.buttonSaveSkin.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonSaveSkin.Location = new System.Drawing.Point(8, 210);
            this.buttonSaveSkin.Name = "buttonSaveSkin";
            this.buttonSaveSkin.Size = new System.Drawing.Size(208, 22);
            this.buttonSaveSkin.TabIndex = 4;
            this.buttonSaveSkin.Text = "&Save Skin...";
            this.buttonSaveSkin.Click += new System.EventHandler(this.btnSaveSkin_Click);
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(240, 8);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(6, 258);
            this.splitter1.TabIndex = 1;
            this.splitter1.TabStop = false;
            // 
            // panel3
            // 
            this.panel3.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.ralraNo1,
            this.labelPreview});
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(246, 8);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(226, 258);
            this.panel3.TabIndex = 2;
            // 
            // ralraNo1
            // 
            this.ralraNo1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ralraNo1.Location = new System.Drawing.Point(0, 23);
            this.ralraNo1.ActiveView.Sheets.Add(this.ralraNo1_Sheet1);
            this.ralraNo1.ActiveView.Sheets.Add(this.Sheet2);
            this.ralraNo1.Name = "ralraNo1";
            this.ralraNo1.Size = new System.Drawing.Size(226, 235);
            this.ralraNo1.TabIndex = 14;
            this.ralraNo1.TabStop = false;
            this.ralraNo1.InterfaceRenderer = null;
            this.ralraNo1.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Never;
            this.ralraNo1.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Never;
            if (m_target != null && m_target.RalraNo != null && m_target.RalraNo.SpreadScaleMode == ScaleMode.None)
            {
                this.ralraNo1.SpreadScaleMode = ScaleMode.ZoomDpiSupport;
            }
            // 
            // Sheet1
            // 
            this.ralraNo1_Sheet1.SheetName = "Unprotected";
            this.ralraNo1_Sheet1.ApplyLegacyBehaviors(legacy, true);
            // 
            // Sheet2
            // 
            this.Sheet2.SheetName = "Protected";
            this.Sheet2.ApplyLegacyBehaviors(legacy, true);
            // 
            // labelPreview
            // 
            this.labelPreview.Dock = System.Windows.Forms.DockStyle.Top;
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
            this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
            // 
            // SheetSkinsForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ShowIcon = false;
            this.ClientSize = new System.Drawing.Size(810, 558);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.panel3,
            this.splitter1,
            this.panel2,
            this.panel1});
            this.DockPadding.All = 8;
            this.KeyPreview = true;
            this.Name = "SheetSkinsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SheetSkin Editor";
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);

			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
		}

        /// <summary>
        /// Gives callers the Help button as a plain Control, so a host can hide or re-handle it
        /// without reaching into the form's private fields.
        /// </summary>
        public Control HelpBtn
        {
            get
            {
                // Always the same instance that InitializeComponent created and wired to
                // buttonHelp_Click.
                return this.buttonHelp;
            }
        }

        #endregion

        #region Events

        // Fills the controls on form load for listing skins
        /// <summary>
        /// Occurs when the form is first displayed.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            // Holds the built-ins first and then each skin file that loads. It is copied into
            // m_Skins once both sources are read, which fixes the built-ins-first ordering the
            // rest of the form depends on.
            ArrayList arrSkins = new ArrayList();
            // Get working directory
            m_skinsDir = SheetSkinsForm.GetSkinsFolder();

            // If the folder cannot be created because access is denied, saving is switched off for
            // the whole session. Loading still goes on with the built-in skins only.
            if (!Directory.Exists(m_skinsDir))
            {
                try
                {
                    Directory.CreateDirectory(m_skinsDir);
                }
                catch (UnauthorizedAccessException)
                {
                    buttonSaveSkin.Enabled = false;

                }
            }

            // Load the defaults
            foreach (SheetSkin skn in DefaultSkins.Skins)
            {
                // Each built-in skin is added to both the array and listBox1 in the same pass, so
                // listBox1.SelectedIndex can index m_Skins directly.
                arrSkins.Add(skn);
                // listBox1 holds plain name strings, not SheetSkin objects.
                listBox1.Items.Add(skn.Name);
            }

            // Starts empty so that a missing folder or a failed GetFiles simply results in no
            // saved skins.
            string[] strSkins = new string[0];
            // Any exception from listing the folder is swallowed, and the dialog opens with the
            // built-ins only.
            try
            {
                if (Directory.Exists(m_skinsDir))
                    strSkins = Directory.GetFiles(m_skinsDir);
            }
            catch (System.Exception)
            { }

            // Every file in the folder is visited, but only names ending in the exact lowercase
            // ".skn" are tried. A name such as "A.SKN" is skipped because Equals is
            // case-sensitive.
            foreach (string str in strSkins)
            {
                // Length > 4 keeps Substring from throwing on very short names. Files that pass
                // are handed to SheetSkin.Load with their full path.
                if (str.Length > 4 && str.Substring(str.Length - 4, 4).Equals(".skn"))
                {
                    // The inner catch turns any failure from SheetSkin.Load into an
                    // ArgumentException, and this outer catch discards it. The net effect is that
                    // an unreadable or corrupt skin file is skipped without a message.
                    try
                    {
                        try
                        {
                            arrSkins.Add(SheetSkin.Load(str));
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

            // Snapshot of built-ins plus loaded files. Save and delete later replace this array
            // rather than resizing it.
            m_Skins = new SheetSkin[arrSkins.Count];
            arrSkins.CopyTo(m_Skins, 0);

            // Starts past the built-ins, so only loaded skins reach listBox2. Its Sorted flag
            // orders them by name, whatever order the files were read in.
            for (int i = DefaultSkins.Count; i < m_Skins.Length; i++)
            {
                listBox2.Items.Add(m_Skins[i].Name);
            }

            // Delete stays off until lstSavedSkins_SelectionChanged sees a real selection in
            // listBox2.
            buttonDeleteSkin.Enabled = false;

            // Set current item
            SheetSkin skin = (m_target == null) ? null : m_target.ActiveSkin;
            // CopyFrom runs here before the Changed handler is attached further down, so loading
            // the target's current skin neither marks the draft dirty nor triggers a second
            // preview refresh.
            if (skin != null)
            {
                m_SkinSettings.CopyFrom(skin);
                // Applies a freshly built SheetSkin to both preview sheets at once, so the
                // unprotected and protected previews always match.
                m_SkinSettings.SheetSkin.Apply(this.ralraNo1.Sheets);

                // If the skin was found in the default skins list, set the listbox1 selection
                // else, set the listbox2 selection
                if (Array.IndexOf(m_Skins, skin) != -1)
                {
                    // Array.IndexOf uses SheetSkin.Equals, so the target's active skin can match a
                    // built-in or loaded skin it merely equals. Below DefaultSkins.Count it
                    // selects in listBox1, otherwise in listBox2.
                    int nIndex = Array.IndexOf(m_Skins, skin);
                    // Setting listBox1.SelectedIndex fires lstSkins_SelectionChanged. That handler
                    // copies the skin into the draft again and gives the draft a fresh
                    // "CustomSkinN" name.
                    if (nIndex < DefaultSkins.Count)
                    {
                        listBox1.SelectedIndex = nIndex;
                    }
                    else
                    {
                        // listBox2 is Sorted, so the entry is found by the skin's name.
                        listBox2.SelectedIndex = listBox2.Items.IndexOf(m_Skins[nIndex].Name);
                        // Moving to tab 1 raises tabControl1_SelectedIndexChanged. m_nOldTab is
                        // still -1, so no save prompt can appear.
                        tabControl1.SelectedIndex = 1;
                    }
                }
                else
                    tabControl1.SelectedIndex = 2;
            }
            else
            {
                // With no active skin nothing is selected in either list, and the draft starts
                // from DefaultSkins.Default.
                listBox1.SelectedIndex = -1;
                // Computed after listBox2 is filled, so the name cannot clash with a loaded skin's
                // name.
                string strNewName = FindNewCustomSkinName();
                m_SkinSettings.CopyFrom(DefaultSkins.Default);
                m_SkinSettings.SheetSkin.Apply(this.ralraNo1.Sheets);
                // The name is set after CopyFrom because CopyFrom would otherwise overwrite it
                // with the default skin's own name.
                m_SkinSettings.Name = strNewName;
            }
            // Mirrors the target control's right-to-left layout, taken from the owner of its first
            // view, so the preview reads the same way.
            if (m_target != null && m_target.SpreadViews.Count > 0)
                this.ralraNo1.RightToLeft = ((SpreadView)m_target.SpreadViews[0]).Owner.RightToLeft;

            // The grid shows SkinDraft's public properties. SheetSkin is marked Browsable(false),
            // so it stays hidden.
            propertyGrid1.SelectedObject = m_SkinSettings;

            // Attached only after the initial CopyFrom calls above. From now on any draft change,
            // from the grid or from a later CopyFrom, sets the dirty flag and refreshes the
            // preview.
            m_SkinSettings.Changed += new System.EventHandler(m_SkinSettings_Changed);

            // Update buttons
            UpdateButtons();

            // Moves focus off the grid so the dialog opens on the tab strip.
            tabControl1.Focus();

            // Only under the Style legacy behavior is the Protected preview sheet's default style
            // locked explicitly.
            if ((this.ralraNo1.LegacyBehaviors & LegacyBehaviors.Style) != 0)
            {
                // A protected sheet renders locked cells in its locked appearance, so the second
                // preview shows the skin as it looks on protected data.
                Sheet2.DefaultStyle.Locked = true;
            }

            // Copies visual styles from the target's control and the target sheet, so the preview
            // is drawn the same way as the sheet the skin will be applied to.
            if (m_target != null)
            {
                if (m_target.SpreadViews.Count > 0)
                    this.ralraNo1.VisualStyles = ((SpreadView)m_target.SpreadViews[0]).Owner.VisualStyles;
                this.ralraNo1.ActiveSheet.VisualStyles = m_target.VisualStyles;
            }

            // Selection style affects how the skin's selection colors appear, so it is copied for
            // a faithful preview.
            if (m_target != null)
                this.ralraNo1.ActiveSheet.SelectionStyle = m_target.SelectionStyle;

            // Captions are swapped for localized resource strings here rather than in
            // InitializeComponent, so the designer texts only appear if a resource lookup returns
            // them unchanged.
            this.Text = SpreadResources.ResourceStrings2.GetString("SheetSkinEditor.Title");
            tabPage1.Text = SpreadResources.ResourceStrings2.GetString("SheetSkinEditor.PreDefined");
            tabPage2.Text = SpreadResources.ResourceStrings2.GetString("SheetSkinEditor.Saved");
            tabPage3.Text = SpreadResources.ResourceStrings2.GetString("SheetSkinEditor.Custom");
            labelPreview.Text = SpreadResources.ResourceStrings2.GetString("SheetSkinEditor.Preview");
            buttonOK.Text = SpreadResources.ResourceStrings2.GetString("SheetSkinEditor.OK");
            buttonCancel.Text = SpreadResources.ResourceStrings2.GetString("SheetSkinEditor.Cancel");
            buttonApply.Text = SpreadResources.ResourceStrings2.GetString("SheetSkinEditor.Apply");
            buttonHelp.Text = SpreadResources.ResourceStrings2.GetString("SheetSkinEditor.Help");
            buttonSaveSkin.Text = SpreadResources.ResourceStrings2.GetString("SheetSkinEditor.Save");
            buttonDeleteSkin.Text = SpreadResources.ResourceStrings2.GetString("SheetSkinEditor.Delete");
            // Localize the message strings
            LCNoNameMsg = SpreadResources.ResourceStrings2.GetString("SheetSkinEditor.noCustomSkinName");
            LCNoNameCaption = SpreadResources.ResourceStrings2.GetString("SheetSkinEditor.invalidName");
            LCOverwriteConfirmMsg = SpreadResources.ResourceStrings2.GetString("SheetSkinEditor.overwriteFile");
            LCOverwriteConfirmCaption = SpreadResources.ResourceStrings2.GetString("SheetSkinEditor.confirmOverwrite");
            LCSkinSavedMsg = SpreadResources.ResourceStrings2.GetString("SheetSkinEditor.savedSkin");
            LCEditorTitle = SpreadResources.ResourceStrings2.GetString("SheetSkinEditor.sheetSkinEditor");
            LCDeleteConfirmMsg = SpreadResources.ResourceStrings2.GetString("SheetSkinEditor.deleteSkin");
            LCDeleteConfirmCaption = SpreadResources.ResourceStrings2.GetString("SheetSkinEditor.confirmDelete");
            LCDirtyMsg = SpreadResources.ResourceStrings2.GetString("SheetSkinEditor.customModified");
            LCDirtyCaption = SpreadResources.ResourceStrings2.GetString("SheetSkinEditor.saveCustom");
        
            // Called last, so any Load event handlers see the lists, the draft and the localized
            // captions already in place.
            base.OnLoad(e);
		}

        // Sets a custom skin dirty whenever
        // one of the properties change.
        private void m_SkinSettings_Changed(object sender, System.EventArgs e)
        {
            // Any property edit counts as a change, even setting a value equal to the current one.
            // CopyFrom and Name assignments made by the list handlers also mark the draft dirty.
            m_fCustomDirty = true;
            // Each call builds a new SheetSkin from the draft fields, so the preview always
            // reflects the latest edit.
            this.m_SkinSettings.SheetSkin.Apply(this.ralraNo1.Sheets);
            // Apply is re-evaluated because the draft now may or may not equal the target's
            // ActiveSkin.
            UpdateButtons();
        }

        // Finds an unused custom skin name
        private string FindNewCustomSkinName()
        {
            // Tries "CustomSkin1", "CustomSkin2" and so on until a name is missing from listBox2.
            // For example, if listBox2 holds CustomSkin1 and CustomSkin2, the result is
            // "CustomSkin3"; with an empty list it is "CustomSkin1".
            string strBaseName = "CustomSkin";
            int i = 1;
            string strAttempt = "CustomSkin1";
            // Items.Contains compares the stored strings with Equals, so the check is
            // case-sensitive. Built-in names in listBox1 are not checked.
            while (listBox2.Items.Contains(strAttempt))
            {
                i++;
                strAttempt = strBaseName + i.ToString();
            }
            // The loop always ends, because the list holds a finite number of names.
            return strAttempt;
        }

        // Saves a custom skin
        private void btnSaveSkin_Click(object sender, System.EventArgs e)
        {
            // You can't have a custom skin without a name...
            if (m_SkinSettings.Name == null 
                || m_SkinSettings.Name.Length == 0
                || m_SkinSettings.Name.Trim().Length == 0)
            {
                // Display a message and return
                MessageBoxHelper.Show(this, LCNoNameMsg, LCNoNameCaption);
                // Focus goes back to the grid so the user can type a name right away.
                propertyGrid1.Focus();
                // Nothing is written and the dirty flag stays set.
                return;
            }

            // Create directory if need be
            if (!Directory.Exists(m_skinsDir))
            {
                // The folder may not exist if creation failed or was skipped in OnLoad, so it is
                // tried again here.
                try
                {
                    Directory.CreateDirectory(m_skinsDir);

                }
                catch (UnauthorizedAccessException)
                {
                    // The localized message template receives the folder path as its {0} argument.
                    ResourceManager localizationManager = SpreadResources.ResourceStrings2;
                    string exceptionString = localizationManager.GetString("SheetSkinsForm.CreateSkinsFolderException");
                    string formattedMessage = System.String.Format(exceptionString, m_skinsDir);
                    MessageBoxHelper.Show(this, formattedMessage, localizationManager.GetString("SheetSkinEditor.Title"));
                
                    // Aborts the save; m_Skins and listBox2 are left as they were.
                    return;
                }
            }

            // Grab current custom skin
            SheetSkin skin = m_SkinSettings.SheetSkin;

            // Create finalized filename format of active skin
            string strFinal = m_skinsDir + "\\" + m_SkinSettings.Name + ".skn";

            // Create bool to see if save will overwrite an existing file
            bool bExists = false;
            // Only UnauthorizedAccessException is caught; other I/O errors from the existence
            // check or the write propagate to the caller.
            try
            {
                // Return if file already exists
                if (File.Exists(strFinal))
                {
                    // The file on disk is what triggers the overwrite prompt. The skin may or may
                    // not also be in m_Skins, which the next block checks.
                    bExists = true;
                    // Confirm overwrite
                    if (MessageBoxHelper.Show(this, LCOverwriteConfirmMsg, LCOverwriteConfirmCaption, MessageBoxButtons.YesNo) == DialogResult.No)
                        return;
                }

                //Update buttons accordingly
                if (bExists)
                {
                    // Reused to mean "found in m_Skins". If the file existed but no in-memory
                    // entry matches, the skin is appended below.
                    bExists = false;
                    // Scans from index 0, built-ins included, and replaces every entry whose Name
                    // equals the draft's name with the new snapshot.
                    for (int i = 0; i < m_Skins.Length; i++)
                    {
                        if (m_Skins[i].Name.Equals(skin.Name))
                        {
                            m_Skins[i] = skin;
                            // Changing the selection fires lstSavedSkins_SelectionChanged, which
                            // copies the skin back into the draft. That raises Changed and marks
                            // it dirty, which is why the flag is cleared only at the end of this
                            // method.
                            listBox2.SelectedIndex = listBox2.Items.IndexOf(skin.Name);
                            bExists = true;
                        }
                    }
                }

                // For a new name the array is rebuilt one element longer, with the skin at the
                // end. This keeps built-ins first, as the rest of the form expects.
                if (bExists == false)
                {
                    SheetSkin[] strSkins = new SheetSkin[m_Skins.Length + 1];
                    // Copies the old entries so their indices stay the same, keeping listBox1
                    // indices valid.
                    m_Skins.CopyTo(strSkins, 0);
                    strSkins[strSkins.Length - 1] = skin;
                    // From here on the array holds the snapshot taken from
                    // m_SkinSettings.SheetSkin, not the live draft, so later edits do not change
                    // it.
                    m_Skins = strSkins;
                    // listBox2 is sorted, so the new name is inserted in order and its index has
                    // to be looked up rather than assumed to be last.
                    listBox2.Items.Add(skin.Name);
                    // Selecting the new entry enables Delete and shows the saved skin on tab 1's
                    // list.
                    listBox2.SelectedIndex = listBox2.Items.IndexOf(skin.Name);
                }

                // Save skin
                SheetSkin.WriteToFile(skin, m_skinsDir + "\\" + skin.Name + ".skn");

                // Alert user of successful save
                // Must reset caption to new
                ResourceManager localizationManager = SpreadResources.ResourceStrings2;
                // The caption is taken from SpreadResources.ResourceStrings2 here, so it
                // overrides the value loaded in OnLoad.
                this.LCEditorTitle = localizationManager.GetString("SheetSkinEditor.Title");
                // The localized template receives the skin's name as {0}.
                MessageBoxHelper.Show(this, String.Format(LCSkinSavedMsg, skin.Name), LCEditorTitle);
                
                // Must reset because was just saved
                m_fCustomDirty = false;

            }
            catch (UnauthorizedAccessException)
            {
                // The message names the folder rather than the file, because saving is then
                // disabled for the rest of the session.
                string exceptionMessage = String.Format(SpreadResources.ResourceStrings2.GetString("SheetSkinsForm.SaveSkinsException"), m_skinsDir);
                // Saving stays disabled until the dialog is reopened.
                buttonSaveSkin.Enabled = false;
                MessageBoxHelper.Show(this, exceptionMessage, SpreadResources.ResourceStrings2.GetString("SheetSkinEditor.Title"));
                
            }

            }


        // Updates preview
        private void lstSkins_SelectionChanged(Object sender, System.EventArgs e)
        {
            // -1 occurs when code clears the selection, for example from
            // lstSavedSkins_SelectionChanged, and is ignored so the preview and draft stay as they
            // were.
            if (listBox1.SelectedIndex > -1)
            {
                // Valid because the built-ins occupy the first DefaultSkins.Count slots of m_Skins
                // in listBox1 order.
                SheetSkin skin = m_Skins[listBox1.SelectedIndex];

                // Applied straight from the stored skin; the draft's Changed event below applies
                // it again with the draft's copy.
                skin.Apply(this.ralraNo1.Sheets);

                // Once the Changed handler is attached, CopyFrom marks the draft dirty, but
                // entering the Custom tab clears that flag.
                m_SkinSettings.CopyFrom(skin);
                // The draft gets a fresh name so that saving an edited built-in creates a new file
                // instead of reusing the built-in's name.
                m_SkinSettings.Name = FindNewCustomSkinName();

                // The draft was changed in code, so the grid must be refreshed to show the new
                // values.
                propertyGrid1.Refresh();

                // Clearing listBox2 fires its handler with -1, which disables Delete. Only one
                // list has a selection at a time.
                listBox2.SelectedIndex = -1;
                // Apply depends on both the tab and the list selection, so it is recomputed after
                // they change.
                UpdateButtons();
            }
        }

        // Exits
        private void OKButton_Click(object sender, System.EventArgs e)
        {
            // buttonOK has DialogResult.OK, so the form closes after this handler. A pending
            // choice (Apply enabled) is applied first; otherwise nothing changes on the target.
            if (buttonApply.Enabled)
                buttonApply_Click(buttonApply, EventArgs.Empty);
        }

        // Opens the help window
        private void buttonHelp_Click(object sender, System.EventArgs e)
        {
            // The help topic key is looked up in the localized resources; the two trailing
            // arguments are passed as null.
            RalraNo.DisplayHelp(this, SpreadResources.ResourceStrings2.GetString("Help_Url_Suffix.SDSheetSkinEditor"), null, null);
        }

        // Deletes skin
        private void buttonDeleteSkin_Click(object sender, System.EventArgs e)
        {
            // Grab selected skin
            int iSelected = listBox2.SelectedIndex;
            // Doubles as the loop cursor and, after the loop, as the index of the skin in m_Skins.
            // It equals m_Skins.Length when no name matches.
            int iStop;
            SheetSkin skin = null;
            // Starts after the built-ins, so a saved skin sharing a built-in's name is found here
            // instead of the built-in entry.
            iStop = DefaultSkins.Count;
            // The loop reads listBox2.Items[iSelected], so it relies on a real selection. The
            // button is only enabled while listBox2 has one.
            for (; iStop < m_Skins.Length; iStop++)
            {
                if (m_Skins[iStop].Name.Equals(listBox2.Items[iSelected]))
                {
                    // Stops at the first match, and iStop keeps that index for the array
                    // compaction below.
                    skin = m_Skins[iStop];
                    break;
                }
            }

            // Shouldn't be null, but just in case
            if (skin == null)
            {
                // With no match in m_Skins, the button is disabled and nothing is deleted.
                buttonDeleteSkin.Enabled = false;
                return;
            }

            // The localized confirm text receives the skin name as {0}. Any answer other than Yes
            // leaves the file and lists untouched.
            if (DialogResult.Yes != MessageBoxHelper.Show(this, String.Format(LCDeleteConfirmMsg, skin.Name), LCDeleteConfirmCaption, MessageBoxButtons.YesNo))
            {
                return;
            }

            // Grab file name
            string strFileName = m_skinsDir + "\\" + skin.Name + ".skn";
            // Stays true unless access is denied. Any other exception from File.Delete propagates
            // before the lists are touched.
            bool fDelete = true;

            // Erase the file
            try
            {
                // The file path is rebuilt from the skin's name, the same way btnSaveSkin_Click
                // builds it.
                File.Delete(strFileName);
            }
            catch (UnauthorizedAccessException)
            {
                string warningString = SpreadResources.ResourceStrings2.GetString("SheetSkinsForm.DeleteSkinException");
                string formattedMessage = String.Format(warningString, strFileName);
                fDelete = false;
                // The skin stays in m_Skins and listBox2 when the file could not be removed, so
                // the lists still match the disk.
                MessageBoxHelper.Show(this, formattedMessage, SpreadResources.ResourceStrings2.GetString("SheetSkinEditor.Title"));
            }

            // The array shrinks by one, and every entry after iStop moves down. For example, with
            // 5 entries and iStop = 3, slots 0 to 2 are copied as they are and slot 3 receives the
            // old slot 4.
            if (fDelete)
            {
                // Remove from listbox
                SheetSkin[] strSkins = new SheetSkin[m_Skins.Length - 1];
                for (int i = 0; i < m_Skins.Length - 1; i++)
                {
                    if (i < iStop)
                        strSkins[i] = m_Skins[i];
                    else
                        strSkins[i] = m_Skins[i + 1];
                }
                // Because the removed index is never below DefaultSkins.Count, the built-in prefix
                // stays intact.
                m_Skins = strSkins;

                // The list uses its own sorted position, iSelected, which generally differs from
                // iStop.
                listBox2.Items.RemoveAt(iSelected);
                // The draft goes back to the default skin with a fresh name. CopyFrom and the Name
                // setter both raise Changed, so the preview updates and the flag is then cleared
                // on purpose.
                m_SkinSettings.CopyFrom(DefaultSkins.Default);
                m_SkinSettings.Name = FindNewCustomSkinName();

                // Reset custom flag
                m_fCustomDirty = false;

                // Highlight next item
                if (iSelected > 0 && iSelected == listBox2.Items.Count)
                {
                    // The last item was removed, so the one before it is selected. For example,
                    // deleting index 2 of 3 leaves 2 items and selects index 1.
                    listBox2.SelectedIndex = iSelected - 1;
                    listBox2.Focus();
                }
                else if (listBox2.Items.Count > 0)
                {
                    // The item after the deleted one has moved up into iSelected. For example,
                    // deleting index 0 of 3 selects the new index 0.
                    listBox2.SelectedIndex = iSelected;
                    listBox2.Focus();
                }
                else
                {
                    // The list is empty, so there is nothing to delete and focus goes to the tab
                    // strip.
                    tabControl1.Focus();
                    buttonDeleteSkin.Enabled = false;
                }
            }
            else
            {
                // The delete failed, so the button is disabled until the user selects again.
                tabControl1.Focus();
                buttonDeleteSkin.Enabled = false;
            }
        }

        // Fires when the user selects a skin to edit
        private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // If selecting the Custom tab, reset dirty flag
            if (tabControl1.SelectedIndex == 2)
            {
                // Entering Custom clears the flag, because the list handlers mark the draft dirty
                // just by loading a skin into it; only edits made on this tab count.
                m_fCustomDirty = false;
            }
            // Verify that the user wants to replace the current skin
            // if he or she has chosen a new pre-defined skin
            else if (m_nOldTab == 2)
            {
                // Only when leaving tab 2 with a dirty draft. Answering Yes runs the full save,
                // which may still be cancelled by its own name or overwrite checks.
                if (m_fCustomDirty && DialogResult.Yes == MessageBoxHelper.Show(this, LCDirtyMsg, LCDirtyCaption, MessageBoxButtons.YesNo))
                {
                    // The tab switch has already happened, so a failed or cancelled save does not
                    // return the user to Custom.
                    btnSaveSkin_Click(null, EventArgs.Empty);
                }
            }

            // Recorded after the prompt, so the next change sees where the user came from.
            m_nOldTab = tabControl1.SelectedIndex;

            // Apply depends on the tab, so switching tabs alone can enable or disable it.
            UpdateButtons();
        }

        // Updates preview
        private void lstSavedSkins_SelectionChanged(object sender, System.EventArgs e)
        {
            // Check to see if something is actually selected
            if (listBox2.SelectedIndex > -1)
            {
                // Stays null if the selected name has no entry in m_Skins, and the method then
                // returns without touching the preview.
                SheetSkin skin = null;

                // Matches by name because listBox2 is sorted independently of m_Skins. The loop
                // does not stop early, so the last matching entry wins.
                for (int i = DefaultSkins.Count; i < m_Skins.Length; i++)
                {
                    if (m_Skins[i].Name.Equals(listBox2.Items[listBox2.SelectedIndex]))
                                  skin = m_Skins[i];
                }

                if (skin == null) return;

                // Applies the stored skin directly to both preview sheets.
                skin.Apply(this.ralraNo1.Sheets);

                // Unlike the built-in handler, the draft keeps the saved skin's name here, so
                // saving from Custom afterwards targets the same file and asks before overwriting.
                m_SkinSettings.CopyFrom(skin);

                // Delete needs a real listBox2 selection, which buttonDeleteSkin_Click reads by
                // index.
                buttonDeleteSkin.Enabled = true;

                propertyGrid1.Refresh();

                // Clearing listBox1 fires its handler with -1, which it ignores, so the draft just
                // set here is kept.
                listBox1.SelectedIndex = -1;
                UpdateButtons();
            }
            else
            {
                // Reached when code clears listBox2, for example from the built-in list handler or
                // a removal.
                buttonDeleteSkin.Enabled = false;
            }
        }

        /// <summary>
        /// Applies whatever the current tab represents: the selected built-in, the selected saved
        /// skin, or the draft. With no target it does nothing, not even disable itself.
        /// </summary>
        private void buttonApply_Click(object sender, EventArgs e)
        {
            // Only a constructor with a target sets this; otherwise UpdateButtons keeps Apply
            // disabled anyway.
            if (m_target != null)
            {
                // Tab 0 without a listBox1 selection applies nothing but still falls through to
                // the refresh and disables Apply.
                if (tabControl1.SelectedIndex == 0)
                {
                    if (listBox1.SelectedIndex > -1)
                    {
                        // ActiveSkin is cleared before the new skin is applied to the target.
                        m_target.ActiveSkin = null;
                        // DefaultSkins.Skins is indexed directly; it holds the same skins as the
                        // start of m_Skins in the same order.
                        SheetSkin skin = DefaultSkins.Skins[listBox1.SelectedIndex];

                        // Applies to the real target sheet, not the preview sheets.
                        skin.Apply(m_target);
                    }
                }
                else if (tabControl1.SelectedIndex == 1)
                {
                    // Matches by name again, because listBox2's sorted positions do not correspond
                    // to m_Skins indices.
                    if (listBox2.SelectedIndex > -1)
                    {
                        // Cleared here too, before the matching saved skin is applied.
                        m_target.ActiveSkin = null;
                        // Every entry with the selected name is applied in turn; normally there is
                        // one.
                        for (int i = DefaultSkins.Count; i < m_Skins.Length; i++)
                        {
                            if (m_Skins[i].Name.Equals(listBox2.Items[listBox2.SelectedIndex]))
                                m_Skins[i].Apply(m_target);
                        }
                    }
                }
                else
                {
                    // Tab 2 applies a new SheetSkin built from the draft's current values, whether
                    // or not it has been saved.
                    m_target.ActiveSkin = null;
                    m_SkinSettings.SheetSkin.Apply(m_target);
                }

                // Tells the target that its appearance changed so it redraws; all four arguments
                // are -1.
                m_target.NotifyVisualChanged(-1, -1, -1, -1);
                // Disabled until the next selection, tab or draft change calls UpdateButtons
                // again.
                buttonApply.Enabled = false;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Enables Apply only when there is a target and the current choice differs from what the
        /// target already shows. It is called after every selection, tab or draft change.
        /// </summary>
        private void UpdateButtons()
        {
            // Resolved from the current tab: the listBox1 entry on tab 0, the name-matched saved
            // skin on tab 1, and a fresh draft snapshot on tab 2.
            SheetSkin skin = null;

            // Without a target there is nothing to apply, so the button stays off.
            if (m_target != null)
            {
                // listBox1's index maps straight into m_Skins because the built-ins are stored
                // first.
                if (tabControl1.SelectedIndex == 0 && listBox1.SelectedIndex >= 0)
                    skin = m_Skins[listBox1.SelectedIndex];
                else if (tabControl1.SelectedIndex == 1 && listBox2.SelectedIndex >= 0)
                {
                    // Same name-based lookup as in lstSavedSkins_SelectionChanged; it leaves skin
                    // null if nothing matches.
                    for (int i = DefaultSkins.Count; i < m_Skins.Length; i++)
                    {
                        if (m_Skins[i].Name.Equals(listBox2.Items[listBox2.SelectedIndex]))
                            skin = m_Skins[i];
                    }
                }
                else if (tabControl1.SelectedIndex == 2)
                    skin = m_SkinSettings.SheetSkin;

                // When the target has no ActiveSkin, any built-in selection enables Apply,
                // whichever tab is showing.
                if (m_target.ActiveSkin == null && listBox1.SelectedIndex >= 0)
                    this.buttonApply.Enabled = true;
                else if (skin != null && !skin.Equals(m_target.ActiveSkin))
                {
                    // Otherwise Apply is enabled whenever the chosen skin is not Equal to the
                    // target's ActiveSkin. For example, on tab 2 a draft equal to the current
                    // ActiveSkin leaves Apply off until a property is edited.
                    if (tabControl1.SelectedIndex != 0 || m_target.ActiveSkin != null || listBox1.SelectedIndex != 0)
                        this.buttonApply.Enabled = true;
                    else
                        this.buttonApply.Enabled = false;
                }
                else
                    this.buttonApply.Enabled = false;
            }
            else
                this.buttonApply.Enabled = false;
        }

        #endregion
        #region Inner Classes

        /// <summary>
        /// A mutable mirror of one SheetSkin that the PropertyGrid can edit field by field. Each
        /// setter stores its value and raises Changed, which the form turns into a preview refresh
        /// and the dirty flag. The SheetSkin property builds a new immutable skin from all fields
        /// on each read, and CopyFrom loads every field from an existing skin. The form binds the
        /// grid only after one CopyFrom, so the field initializers never reach the grid directly.
        /// </summary>
        private class SkinDraft
        {
            /// <summary>
            /// The description attribute supplies the grid's help text through a resource key of
            /// the same name.
            /// </summary>
            [FpDescriptionAttribute("SheetSkin.FilterBarForeColor")]
            public Color FilterBarForeColor
            {
                get
                {
                    return m_FilterBarForeColor;
                }
                set
                {
                    this.m_FilterBarForeColor = value;
                    // Raised on every set, even if the value did not change, so the dirty flag
                    // means "edited", not "different".
                    RaiseChanged(EventArgs.Empty);
                }
            }
            [FpDescriptionAttribute("SheetSkin.FilterBarBackColor")]
            public Color FilterBarBackColor
            {
                get
                {
                    return m_FilterBarBackColor;
                }
                set
                {
                    this.m_FilterBarBackColor = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }
            [FpDescriptionAttribute("SheetSkin.FilterBarHeaderForeColor")]
            public Color FilterBarHeaderForeColor
            {
                get
                {
                    return m_FilterBarHeaderForeColor;
                }
                set
                {
                    this.m_FilterBarHeaderForeColor = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }
            [FpDescriptionAttribute("SheetSkin.FilterBarHeaderBackColor")]
            public Color FilterBarHeaderBackColor
            {
                get
                {
                    return m_FilterBarHeaderBackColor;
                }
                set
                {
                    this.m_FilterBarHeaderBackColor = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }
            /// <summary>
            /// The converter offers named parent styles in the grid, while the value is kept and
            /// saved as a plain string.
            /// </summary>
            [FpDescriptionAttribute("SheetSkin.FilterBarParent")]
            [DefaultValueAttribute("FilterBarEnhanced")]
            [TypeConverterAttribute(typeof(ParentStyleNameConverter))]
            public string FilterBarParent
            {
                get
                {
                    return m_FilterBarParent;
                }
                set
                {
                    this.m_FilterBarParent = value;
                    // A name that matches no style is still stored here and passed on to SheetSkin
                    // as it is.
                    RaiseChanged(EventArgs.Empty);
                }
            }
            [FpDescriptionAttribute("SheetSkin.FilterBarHeaderParent")]
            [DefaultValueAttribute("RowHeaderEnhanced")]
            [TypeConverterAttribute(typeof(ParentStyleNameConverter))]
            public string FilterBarHeaderParent
            {
                get
                {
                    return m_FilterBarHeaderParent;
                }
                set
                {
                    this.m_FilterBarHeaderParent = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }
            /// <summary>
            /// The enum field starts at its default value until CopyFrom sets it. OnLoad always
            /// calls CopyFrom first.
            /// </summary>
            [FpDescriptionAttribute("SheetSkin.AutoFilterMode")]
            [DefaultValueAttribute(typeof(AutoFilterMode), "FilterGadget")]
            public AutoFilterMode AutoFilterMode
            {
                get
                {
                    return m_AutoFilterMode;
                }
                set
                {
                    this.m_AutoFilterMode = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }
            /// <summary>
            /// This name also becomes the file name: btnSaveSkin_Click writes it to the skins
            /// folder plus the name plus ".skn", and refuses null, empty or all-blank names.
            /// </summary>
            [FpDescriptionAttribute("SheetSkin.Name")]
            public string Name
            {
                get
                {
                    return m_name;
                }
                set
                {
                    // Renaming raises Changed like any edit, so the lists assign fresh names
                    // through this setter and still mark the draft dirty.
                    m_name = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }
            /// <summary>
            /// DefaultValue only controls how the grid marks a value and what Reset restores; the
            /// field's starting value is set separately below.
            /// </summary>
            [DefaultValueAttribute(typeof(System.Drawing.Color), "Control")]
            [FpDescriptionAttribute("SheetSkin.BackColor")]
            public Color BackColor
            {
                get
                {
                    return m_BackColor;
                }
                set
                {
                    this.m_BackColor = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }
            [FpDescriptionAttribute("SheetSkin.CellBackColor")]
            public Color CellBackColor
            {
                get
                {
                    return m_CellBackColor;
                }
                set
                {
                    this.m_CellBackColor = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }

            [FpDescriptionAttribute("SheetSkin.CellForeColor")]
            public Color CellForeColor
            {
                get
                {
                    return m_CellForeColor;
                }
                set
                {
                    this.m_CellForeColor = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }

            /// <summary>
            /// GridLines chooses which lines are drawn, and GridLineColor below sets their color.
            /// </summary>
            [DefaultValueAttribute(FarPoint.Win.Spread.GridLines.Both)]
            [FpDescriptionAttribute("SheetSkin.GridLines")]
            public GridLines GridLines
            {
                get
                {
                    return m_GridLines;
                }
                set
                {
                    this.m_GridLines = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }

            [DefaultValueAttribute(typeof(System.Drawing.Color), "LightGray")]
            [FpDescriptionAttribute("SheetSkin.GridLineColor")]
            public Color GridLineColor
            {
                get
                {
                    return m_gridLineColor;
                }
                set
                {
                    m_gridLineColor = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }
            [DefaultValueAttribute(typeof(System.Drawing.Color), "Control")]
            [FpDescriptionAttribute("SheetSkin.HeaderBackColor")]
            public Color HeaderBackColor
            {
                get
                {
                    return m_headerBackColor;
                }
                set
                {
                    m_headerBackColor = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }

            [DefaultValueAttribute(typeof(System.Drawing.Color), "Control")]
            [FpDescriptionAttribute("SheetSkin.FooterBackColor")]
            public Color FooterBackColor
            {
                get
                {
                    return m_footerBackColor;
                }
                set
                {
                    m_footerBackColor = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }
            [FpDescriptionAttribute("SheetSkin.FooterForeColor")]
            public Color FooterForeColor
            {
                get
                {
                    return m_footerForeColor;
                }
                set
                {
                    m_footerForeColor = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }
            [FpDescriptionAttribute("SheetSkin.HeaderForeColor")]
            public Color HeaderForeColor
            {
                get
                {
                    return m_headerForeColor;
                }
                set
                {
                    m_headerForeColor = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }
            /// <summary>
            /// The three Flat flags are separate for column header, column footer and row header,
            /// so each area can be styled on its own.
            /// </summary>
            [DefaultValueAttribute(false)]
            [FpDescriptionAttribute("SheetSkin.FlatColumnHeader")]
            public bool FlatColumnHeader
            {
                get
                {
                    return m_flatColumnHeader;
                }
                set
                {
                    m_flatColumnHeader = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }
            [DefaultValueAttribute(false)]
            [FpDescriptionAttribute("SheetSkin.FlatColumnFooter")]
            public bool FlatColumnFooter
            {
                get
                {
                    return m_flatColumnFooter;
                }
                set
                {
                    m_flatColumnFooter = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }
            [DefaultValueAttribute(false)]
            [FpDescriptionAttribute("SheetSkin.FlatRowHeader")]
            public bool FlatRowHeader
            {
                get
                {
                    return m_flatRowHeader;
                }
                set
                {
                    m_flatRowHeader = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }
            /// <summary>
            /// HeaderFontBold applies to headers and FooterFontBold to footers, and CopyFrom reads
            /// each from the matching SheetSkin property.
            /// </summary>
            [DefaultValueAttribute(false)]
            [FpDescriptionAttribute("SheetSkin.HeaderFontBold")]
            public bool HeaderFontBold
            {
                get
                {
                    return m_headerFontBold;
                }
                set
                {
                    m_headerFontBold = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }
            [DefaultValueAttribute(false)]
            [FpDescriptionAttribute("SheetSkin.FooterFontBold")]
            public bool FooterFontBold
            {
                get
                {
                    return m_footerFontBold;
                }
                set
                {
                    m_footerFontBold = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }
            [FpDescriptionAttribute("SheetSkin.SelectionBackColor")]
            public Color SelectionBackColor
            {
                get
                {
                    return m_selectionBackColor;
                }
                set
                {
                    m_selectionBackColor = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }
            [FpDescriptionAttribute("SheetSkin.SelectionForeColor")]
            public Color SelectionForeColor
            {
                get
                {
                    return m_selectionForeColor;
                }
                set
                {
                    m_selectionForeColor = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }
            /// <summary>
            /// Even and odd row colors are kept apart so the skin can alternate row shading.
            /// </summary>
            [FpDescriptionAttribute("SheetSkin.EvenRowBackColor")]
            public Color EvenRowBackColor
            {
                get
                {
                    return m_evenRowBackColor;
                }
                set
                {
                    m_evenRowBackColor = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }
            [FpDescriptionAttribute("SheetSkin.OddRowBackColor")]
            public Color OddRowBackColor
            {
                get
                {
                    return m_oddRowBackColor;
                }
                set
                {
                    m_oddRowBackColor = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }
            /// <summary>
            /// The three Show flags default to true, so a new skin shows all headers and the footer
            /// unless they are turned off.
            /// </summary>
            [DefaultValueAttribute(true)]
            [FpDescriptionAttribute("SheetSkin.ShowColumnHeader")]
            public bool ShowColumnHeader
            {
                get
                {
                    return m_showColumnHeader;
                }
                set
                {
                    m_showColumnHeader = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }
            [DefaultValueAttribute(true)]
            [FpDescriptionAttribute("SheetSkin.ShowColumnFooter")]
            public bool ShowColumnFooter
            {
                get
                {
                    return m_showColumnFooter;
                }
                set
                {
                    m_showColumnFooter = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }
            [DefaultValueAttribute(true)]
            [FpDescriptionAttribute("SheetSkin.ShowRowHeader")]
            public bool ShowRowHeader
            {
                get
                {
                    return m_showRowHeader;
                }
                set
                {
                    m_showRowHeader = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }
            /// <summary>
            /// The five parent-name properties share the converter, so their grid drop-downs offer
            /// the same list of style names.
            /// </summary>
            [DefaultValueAttribute("HeaderDefault")]
            [FpDescriptionAttribute("SheetSkin.ColumnHeaderParent")]
            [TypeConverterAttribute(typeof(ParentStyleNameConverter))]
            public string ColumnHeaderParent
            {
                get
                {
                    return m_columnHeaderParent;
                }
                set
                {
                    m_columnHeaderParent = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }

            [DefaultValueAttribute("FooterDefault")]
            [FpDescriptionAttribute("SheetSkin.ColumnFooterParent")]
            [TypeConverterAttribute(typeof(ParentStyleNameConverter))]
            public string ColumnFooterParent
            {
                get
                {
                    return m_columnFooterParent;
                }
                set
                {
                    m_columnFooterParent = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }

            [DefaultValueAttribute("HeaderDefault")]
            [FpDescriptionAttribute("SheetSkin.RowHeaderParent")]
            [TypeConverterAttribute(typeof(ParentStyleNameConverter))]
            public string RowHeaderParent
            {
                get
                {
                    return m_rowHeaderParent;
                }
                set
                {
                    m_rowHeaderParent = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }

            [DefaultValueAttribute("DataAreaDefault")]
            [FpDescriptionAttribute("SheetSkin.DataAreaParent")]
            [TypeConverterAttribute(typeof(ParentStyleNameConverter))]
            public string DataAreaParent
            {
                get
                {
                    return m_dataAreaParent;
                }
                set
                {
                    m_dataAreaParent = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }

            [DefaultValueAttribute("HeaderDefault")]
            [FpDescriptionAttribute("SheetSkin.CornerParent")]
            [TypeConverterAttribute(typeof(ParentStyleNameConverter))]
            public string CornerParent
            {
                get
                {
                    return m_cornerParent;
                }
                set
                {
                    m_cornerParent = value;
                    RaiseChanged(EventArgs.Empty);
                }
            }

            /// <summary>
            /// Hidden from the grid so that reading it does not show a nested skin. Each get builds
            /// a new SheetSkin, so two reads return separate objects holding the same values.
            /// </summary>
            [BrowsableAttribute(false)]
            public SheetSkin SheetSkin
            {
                get
                {
                    // The argument order must follow SheetSkin's constructor exactly. A swapped
                    // pair of Color or bool values would still compile but put a value in the
                    // wrong slot.
                    return new SheetSkin(
                        m_name,
                        m_BackColor,
                        m_CellBackColor,
                        m_CellForeColor,
                        m_gridLineColor,
                        m_GridLines,
                        m_headerBackColor,
                        m_footerBackColor,
                        m_headerForeColor,
                        m_footerForeColor,
                        m_selectionBackColor,
                        m_selectionForeColor,
                        m_evenRowBackColor,
                        m_oddRowBackColor,
                        m_flatColumnHeader,
                        m_flatColumnFooter,
                        m_flatRowHeader,
                        m_headerFontBold,
                        m_footerFontBold,
                        m_showColumnHeader,
                        m_showColumnFooter,
                        m_showRowHeader,
                        m_columnHeaderParent,
                        m_columnFooterParent,
                        m_rowHeaderParent,
                        m_dataAreaParent,
                        m_cornerParent,
                        m_FilterBarParent,
                        m_FilterBarHeaderParent,
                        m_FilterBarBackColor,
                        m_FilterBarForeColor,
                        m_FilterBarHeaderBackColor,
                        m_FilterBarHeaderForeColor,
                        m_AutoFilterMode
                        );
                }
            }

            /// <summary>
            /// Assigns the backing fields directly rather than through the setters, so a full copy
            /// raises Changed only once, at the end.
            /// </summary>
            public void CopyFrom(SheetSkin skin)
            {
                // A built-in skin's name is copied too; the list handlers overwrite it afterwards
                // where a fresh name is needed.
                m_name = skin.Name;
                m_BackColor = skin.BackColor;
                m_CellBackColor = skin.CellBackColor;
                m_CellForeColor = skin.CellForeColor;
                m_GridLines = skin.GridLines;
                m_gridLineColor = skin.GridLineColor;

                m_headerBackColor = skin.HeaderBackColor;
                m_headerForeColor = skin.HeaderForeColor;
                m_flatColumnHeader = skin.FlatColumnHeader;

                m_footerBackColor = skin.FooterBackColor;
                m_footerForeColor = skin.FooterForeColor;
                m_flatColumnFooter = skin.FlatColumnFooter;
                m_footerFontBold = skin.FooterFontBold;
                m_showColumnFooter = skin.ShowColumnFooter;
                m_columnFooterParent = skin.ColumnFooterParent;

                m_flatRowHeader = skin.FlatRowHeader;
                m_headerFontBold = skin.HeaderFontBold;

                m_selectionBackColor = skin.SelectionBackColor;
                m_selectionForeColor = skin.SelectionForeColor;
                m_evenRowBackColor = skin.EvenRowBackColor;
                m_oddRowBackColor = skin.OddRowBackColor;

                m_showColumnHeader = skin.ShowColumnHeader;
                m_showRowHeader = skin.ShowRowHeader;

                m_columnHeaderParent = skin.ColumnHeaderParent;
                m_rowHeaderParent = skin.RowHeaderParent;
                m_dataAreaParent = skin.DataAreaParent;
                m_cornerParent = skin.CornerParent;

                m_FilterBarBackColor = skin.FilterBarBackColor;
                m_FilterBarForeColor = skin.FilterBarForeColor;
                m_FilterBarHeaderBackColor = skin.FilterBarHeaderBackColor;
                m_FilterBarHeaderForeColor = skin.FilterBarHeaderForeColor;
                m_AutoFilterMode = skin.AutoFilterMode;
                m_FilterBarParent = skin.FilterBarParent;
                m_FilterBarHeaderParent = skin.FilterBarHeaderParent;

                // One event after all fields are set, so the preview and Apply state are updated
                // from a consistent draft.
                RaiseChanged(EventArgs.Empty);
            }

            /// <summary>
            /// Null until CopyFrom or the Name setter runs; saving refuses a null name.
            /// </summary>
            private string m_name;
            /// <summary>
            /// These initial values only matter for a SkinDraft that is never loaded. OnLoad calls
            /// CopyFrom with either the active skin or DefaultSkins.Default before the grid is
            /// bound.
            /// </summary>
            private Color m_BackColor = System.Drawing.SystemColors.AppWorkspace;
            private Color m_CellBackColor = System.Drawing.Color.Empty;
            private Color m_CellForeColor = System.Drawing.Color.Empty;
            private GridLines m_GridLines = FarPoint.Win.Spread.GridLines.Both;
            /// <summary>
            /// Stored as an explicit ARGB value of 192 for red, green and blue.
            /// </summary>
            private Color m_gridLineColor = System.Drawing.Color.FromArgb(192, 192, 192);
            private Color m_headerBackColor = System.Drawing.SystemColors.Control;
            private Color m_headerForeColor = System.Drawing.Color.Empty;
            private Color m_footerBackColor = System.Drawing.SystemColors.Control;
            private Color m_footerForeColor = System.Drawing.Color.Empty;
            private bool m_showColumnFooter = true;
            private string m_columnFooterParent = "HeaderDefault";
            private Color m_selectionBackColor = System.Drawing.Color.Empty;
            private Color m_selectionForeColor = System.Drawing.Color.Empty;
            private Color m_evenRowBackColor = System.Drawing.Color.Empty;
            private Color m_oddRowBackColor = System.Drawing.Color.Empty;
            private bool m_showColumnHeader = true;
            private bool m_showRowHeader = true;
            private string m_columnHeaderParent = "HeaderDefault";
            private string m_rowHeaderParent = "HeaderDefault";
            private string m_dataAreaParent = "DataAreaDefault";
            private string m_cornerParent = "HeaderDefault";
            /// <summary>
            /// The filter-bar parents start as plain style-name strings, like the other parent
            /// fields above.
            /// </summary>
            private string m_FilterBarParent = "FilterBarEnhanced";
            private string m_FilterBarHeaderParent = "RowHeaderEnhanced";
            private Color m_FilterBarBackColor = System.Drawing.SystemColors.Control;
            private Color m_FilterBarForeColor = System.Drawing.Color.Empty;
            private Color m_FilterBarHeaderBackColor = System.Drawing.SystemColors.Control;
            private Color m_FilterBarHeaderForeColor = System.Drawing.Color.Empty;

            /// <summary>
            /// These bool fields start false until CopyFrom sets them.
            /// </summary>
            private bool m_flatColumnHeader;

            private bool m_flatColumnFooter;
            private bool m_headerFontBold;
            private bool m_footerFontBold;
            private AutoFilterMode m_AutoFilterMode;
            /// <summary>
            /// The form subscribes in OnLoad, after its initial CopyFrom, so earlier raises have no
            /// listener.
            /// </summary>
            public event EventHandler Changed;

            /// <summary>
            /// Does nothing while Changed has no subscriber, so the initial CopyFrom in OnLoad runs
            /// without a handler.
            /// </summary>
            protected virtual void RaiseChanged(EventArgs e)
            {
                if (this.Changed != null)
                    this.Changed(this, e);
            }

            /// <summary>
            /// Backing field for FlatRowHeader; it starts false and is set by CopyFrom like the
            /// other flat flags.
            /// </summary>
            private bool m_flatRowHeader;

        }
        #endregion

    }
}
