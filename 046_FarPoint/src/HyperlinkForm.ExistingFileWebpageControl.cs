/*
 * Implements the hyperlink dialog page for linking to an existing file or folder: a look-in folder
 * tree combo, a folder contents list, a recent-files list, an address box and a bookmark button.
 * FolderTreeComboBox builds a Desktop, This PC and drive tree on demand, and FolderListView lists
 * the chosen folder. Both fill their icon ImageLists on a BackgroundWorker and must cancel and
 * drain that worker before rebuilding. The localized Desktop and ThisPC strings act as path keys
 * for virtual locations in both views. User actions pass through the outer control's handlers,
 * which keep tree, list and address box in step and push each address change to the owning
 * HyperlinkForm.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FarPoint;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Dialogs;

/// <summary>
/// Hosts the whole page. The constructor builds the controls, OnLoad applies DPI-scaled images and
/// localized text, and InitData fills the views with data.
/// </summary>
internal class FileLinkPickerControl : UserControl
{
    #region definition function zone
    /// <summary>
    /// InitUI must run before InitRegEvent, because the handlers are attached to controls that
    /// InitUI creates. The resource manager is assigned after both, and neither of them reads it.
    /// </summary>
    public FileLinkPickerControl(HyperlinkForm hyperlinkForm)
    {
        this._hyperlinkForm = hyperlinkForm;
        this._dpiScale = 1;
        InitUI();
        InitRegEvent();
        this._resM = new MultilingualResourcesManager(typeof(HyperlinkForm));
    }

    /// <summary>
    /// Captures the horizontal scale factor before the base call. With AutoScaleMode.Dpi and a 96
    /// DPI basis, a 144 DPI screen gives 1.5. OnLoad uses it for bitmap sizes and padding.
    /// </summary>
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        _dpiScale = factor.Width;
        base.ScaleControl(factor, specified);
    }

    private float _dpiScale;
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);

        // The start folder is only set here, so InitData, which loads it into both views, has to
        // run after the control has loaded.
        this._defaultStartSavePath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        this._btnUpOneFolder.Image = DPIUtils.GetBitmap(typeof(HyperlinkForm).Assembly, "FarPoint.Win.Spread.SpreadResources.HyperLink.upone.png", _dpiScale);
        this._btnUpOneFolder.TextImageRelation = TextImageRelation.Overlay;
        // Six design pixels are scaled and rounded away from zero. At scale 1.25 this is 7.5,
        // which gives 8; at 1.5 it gives 9.
        int paddingSpace = (int)System.Math.Round(6 * _dpiScale, MidpointRounding.AwayFromZero);
        // For an owner-drawn fixed combo the height follows ItemHeight. This is set first so the
        // next line can size both buttons as squares matching the combo's resulting height.
        _cmbFileFolder.ItemHeight = this._btnUpOneFolder.Height - paddingSpace;
        this._btnUpOneFolder.Size = this._btnBrow4File.Size = new Size(this._cmbFileFolder.Height, this._cmbFileFolder.Height);
        this._btnBrow4File.Image = DPIUtils.GetBitmap(typeof(HyperlinkForm).Assembly, "FarPoint.Win.Spread.SpreadResources.HyperLink.brow.png", _dpiScale);
        this._btnBrow4File.TextImageRelation = TextImageRelation.Overlay;
        // One ToolTip instance serves both icon-only buttons.
        ToolTip tooltip = new ToolTip();
        tooltip.SetToolTip(this._btnUpOneFolder, this._resM.GetString("btnUpOneFolderToolTip"));
        tooltip.SetToolTip(this._btnBrow4File, this._resM.GetString("btnBrowse4FileToolTip"));
        // Replaces the two placeholder entries added in InitUI with localized captions at the same
        // positions. InitUI adds exactly two items, so indices 0 and 1 exist.
        this._tsLookIn.Items[0] = this._btnItem0 = new Tuple<string, Image>(this._resM.GetString("btnCurrentFolder"), null);
        this._tsLookIn.Items[1] = this._btnItem1 = new Tuple<string, Image>(this._resM.GetString("btnRecentFiles"), null);
        this._lblAddress.Text = this._resM.GetString("lblAddress");
        this._lblLookIn.Text = this._resM.GetString("lblLookIn");
        this._btnAddRemvoeBookmark.Text = this._resM.GetString("btnBookmark");
        this._cmbAddress.Focus();

        // Makes each look-in item nearly as tall as the strip is wide. For a 64-pixel strip at
        // scale 1, each item gets 58 pixels.
        this._tsLookIn.ItemHeight = this._tsLookIn.Width - paddingSpace;
    }

    /// <summary>
    /// Supplies localized strings, including the Desktop and ThisPC labels that also serve as keys
    /// for the virtual locations.
    /// </summary>
    private MultilingualResourcesManager _resM;
    private HyperlinkForm _hyperlinkForm;
    /// <summary>
    /// CmbAddress_TextChanged overwrites both of these with the address text on every change.
    /// </summary>
    private string _initAddressStr;
    private string _initUriStr;
    /// <summary>
    /// Folder both views start in; it stays null until OnLoad runs.
    /// </summary>
    private string _defaultStartSavePath;
    /// <summary>
    /// Set when the address came from the bookmark dialog, and cleared when the user picks an entry
    /// in either list.
    /// </summary>
    internal bool isBookmarkLink;

    private IContainer components;
    private TableLayoutPanel _tblOutMain;
    private TableLayoutPanel _tblpView;
    private TableLayoutPanel _tblpViewTmp;
    private TableLayoutPanel _tblAddress;
    private Label _lblAddress;
    private ComboBox _cmbAddress;
    private TableLayoutPanel _tblpTabStirp;
    private Button _btnAddRemvoeBookmark;
    private TableLayoutPanel _pnlLookIn;
    private Label _lblLookIn;
    private Button _btnUpOneFolder;
    private Button _btnBrow4File;
    private FolderTreeComboBox _cmbFileFolder;
    private FolderListView _tabStripView;
    private ListView _fileListView;
    private Panel _pnlViewBorder;
    private TableLayoutPanel _tblAddRemoveBookmark;
    private Panel _pnlMainBorder;
    private ImageListBox2 _tsLookIn;
    private Tuple<string, Image> _btnItem0;
    private Tuple<string, Image> _btnItem1;

    /// <summary>
    /// Resets both views to the start folder, fills the recent-files list from the host Spread and
    /// binds the address box to recent addresses. The control must already sit inside a
    /// HyperlinkForm so that FindForm returns it.
    /// </summary>
    internal void InitData(string initAddressStr = null, string initUriStr = null)
    {
        _initAddressStr = initAddressStr;
        _initUriStr = initUriStr;
        _UpdatePageView(this._defaultStartSavePath);
        // The node passed here has the path as Text and an empty ImageKey, so ExpandToFolder takes
        // its Text as the target path.
        _UpdateTreeView(new TreeNode(this._defaultStartSavePath));
        var hyperlinkForm = (FindForm() as HyperlinkForm);

        string[] fileHistory = hyperlinkForm.Spread.GetRecentItems(RecentItemType.Files);
        // A null history leaves the list empty instead of adding anything.
        this._fileListView.Items.Clear();
        if (fileHistory != null)
        {
            for (int index = 0; index < fileHistory.Length; index++)
            {
                this._fileListView.Items.Add(fileHistory[index]);
            }
        }

        // Binding the data source can select its first entry and replace the text, so the initial
        // address is applied afterwards. Each text change runs CmbAddress_TextChanged, which
        // copies the text into both stored strings.
        this._cmbAddress.DataSource = hyperlinkForm.Spread.GetRecentItems(RecentItemType.Addresses);
        this._cmbAddress.Text = initAddressStr;
    }

    /// <summary>
    /// Paints the folder combo's one visible item from the drop tree's selected node, not from
    /// e.Index. It draws the node's icon, looked up by ImageKey in the tree's ImageList, and then
    /// the node's text. With no selected node, only the background and the focus rectangle are
    /// drawn.
    /// </summary>
    private void DrawItemHandle(object sender, DrawItemEventArgs e)
    {
        e.DrawBackground();
        Brush myBrush = new SolidBrush(e.ForeColor);
        if (_cmbFileFolder.DropTree.SelectedNode != null)
        {
            Rectangle textRect = e.Bounds;

            var image = (_cmbFileFolder.DropTree.SelectedNode != null) && (_cmbFileFolder.DropTree.SelectedNode.ImageKey != null) ? _cmbFileFolder.DropTree.ImageList.Images[_cmbFileFolder.DropTree.SelectedNode.ImageKey] : null;

            if (image != null)
            {
                // Centres the icon vertically. With bounds at Y 0, a height of 20 and a 16-pixel
                // icon, the icon is drawn at Y 2; the drawn height is capped at the bounds height.
                float imageY = e.Bounds.Y + ((e.Bounds.Height - image.Height) / 2f);
                float height = Math.Min(e.Bounds.Height, image.Height);
                e.Graphics.DrawImage(image, e.Bounds.X, imageY, image.Width, height);
                textRect.X += textRect.X + image.Width;
                var selectedTextSize = e.Graphics.MeasureString(_cmbFileFolder.DropTree.SelectedNode.Text, e.Font);
                // When an icon is drawn, the text is centred vertically the same way, using its
                // measured height.
                textRect.Y = (int)System.Math.Round(e.Bounds.Y + ((e.Bounds.Height - selectedTextSize.Height) / 2), MidpointRounding.AwayFromZero);
            }

            e.Graphics.DrawString(_cmbFileFolder.DropTree.SelectedNode.Text, e.Font, myBrush, textRect);
        }
        // The brush is created on each paint and released here.
        myBrush.Dispose();
        e.DrawFocusRectangle();
    }

    /// <summary>
    /// Paint handler for the folder combo. It fills with this page control's BackColor over the
    /// page's client rectangle and outlines it in DimGray; width and height minus one keep the
    /// right and bottom edges inside.
    /// </summary>
    private void DrawBorder(object sender, PaintEventArgs e)
    {
        using (var b = new SolidBrush(BackColor))
        {
            e.Graphics.FillRectangle(b, ClientRectangle);
            e.Graphics.DrawRectangle(Pens.DimGray, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
        }
    }

    /// <summary>
    /// Each time the page becomes visible, focus goes back to the address box.
    /// </summary>
    protected override void OnVisibleChanged(EventArgs e)
    {
        base.OnVisibleChanged(e);
        if (Visible)
        {
            this._cmbAddress.Focus();
        }
    }

    /// <summary>
    /// Exposes the address combo itself. Changing its Text from outside also runs
    /// CmbAddress_TextChanged.
    /// </summary>
    internal ComboBox AddressBox
    {
        get
        {
            return this._cmbAddress;
        }
    }

    /// <summary>
    /// Handles the page's Alt mnemonics. Alt+U and Alt+C select the look-in entries whose default
    /// captions in InitUI carry those access keys, and Alt+L opens the folder tree popup. Returning
    /// true tells the caller the key was consumed; any other key returns false.
    /// </summary>
    internal bool HandleShortcutKey(Keys keyData)
    {
        if (keyData == (Keys.U | Keys.Alt))
        {
            this._tsLookIn.SelectedIndex = 0;
            return true;
        }

        if (keyData == (Keys.C | Keys.Alt))
        {
            this._tsLookIn.SelectedIndex = 1;
            return true;
        }

        if (keyData == (Keys.L | Keys.Alt))
        {
            this._cmbFileFolder.ShowDropDown();
            return true;
        }

        return false;
    }
    /// <summary>
    /// Backed by the same field that CmbAddress_TextChanged rewrites. After any address edit this
    /// returns the address text, unless it is set again afterwards.
    /// </summary>
    public string CurrentText
    {
        get
        {
            return this._initUriStr;
        }
        set
        {
            this._initUriStr = value;
        }
    }

    /// <summary>
    /// Read-only view of the stored address, which both address edits and the bookmark handler
    /// write.
    /// </summary>
    public string LinkAddress
    {
        get
        {
            return this._initAddressStr;
        }
    }

    /// <summary>
    /// Brings the look-in tree combo to the node's folder. FolderTreeComboBox.ExpandToFolder
    /// rebuilds the tree when the node is not already in it.
    /// </summary>
    private void _UpdateTreeView(TreeNode node)
    {
        this._cmbFileFolder.ExpandToFolder(node);
    }

    /// <summary>
    /// Loads the folder list for a path, switching to the containing folder when the path names an
    /// existing file: C:\docs\a.txt loads C:\docs. File.Exists is false for directories and for the
    /// virtual Desktop and ThisPC labels, so those pass to LoadPath unchanged.
    /// </summary>
    private void _UpdatePageView(string folderPath)
    {
        if (!string.IsNullOrEmpty(folderPath) && File.Exists(folderPath))
        {
            FileAttributes attributes = File.GetAttributes(folderPath);
            if ((attributes & FileAttributes.Directory) != FileAttributes.Directory)
            {
                folderPath = Directory.GetParent(folderPath).FullName;
            }
        }
        this._tabStripView.LoadPath(folderPath);
    }

    /// <summary>
    /// Disposes the component container when there is one; the base call disposes the child
    /// controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }
    #endregion

    #region change UI zone
    /// <summary>
    /// Creates and lays out all child controls. The outer table has four rows: the look-in bar, the
    /// list area, the address row and a one-pixel gray rule. The bookmark button panel sits in the
    /// third column and spans the list and address rows. Layout is suspended on each panel while it
    /// is built, and the outer table and the control itself resume last.
    /// </summary>
    private void InitUI()
    {
        this._tsLookIn = new ImageListBox2();
        // Placeholder captions, which OnLoad swaps for localized text.
        _btnItem0 = new Tuple<string, Image>(@"C&urrent Folder", null);
        _btnItem1 = new Tuple<string, Image>(@"Re&cent Files", null);
        this._tblAddRemoveBookmark = new TableLayoutPanel();
        _pnlViewBorder = new Panel();
        _pnlMainBorder = new Panel();
        this._tblOutMain = new TableLayoutPanel();
        _tblAddress = new TableLayoutPanel();
        _lblAddress = new Label();
        this._cmbAddress = new ComboBox();
        this._tblpView = new TableLayoutPanel();
        _tblpViewTmp = new TableLayoutPanel();
        this._tblpTabStirp = new TableLayoutPanel();
        this._btnAddRemvoeBookmark = new Button();
        this._tabStripView = new FolderListView(null);
        _fileListView = new ListView();
        this._pnlLookIn = new TableLayoutPanel();
        this._lblLookIn = new Label();
        _btnUpOneFolder = new Button();
        this._btnBrow4File = new Button();
        this._cmbFileFolder = new FolderTreeComboBox();
        this._tblOutMain.SuspendLayout();
        _tblAddress.SuspendLayout();
        this._tblpView.SuspendLayout();
        _tblpViewTmp.SuspendLayout();
        this._tblpTabStirp.SuspendLayout();
        this._pnlLookIn.SuspendLayout();
        this._tblAddRemoveBookmark.SuspendLayout();
        this.SuspendLayout();

        // 
        // _tblOutMain
        // 
        this._tblOutMain.ColumnCount = 3;
        // The 64-pixel first column lines up with the label columns of the look-in and address
        // rows and with the look-in strip.
        this._tblOutMain.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 64F));
        this._tblOutMain.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        this._tblOutMain.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        this._tblOutMain.Controls.Add(this._pnlLookIn, 0, 0);
        this._tblOutMain.Controls.Add(this._tblpView, 0, 1);
        this._tblOutMain.Controls.Add(_tblAddress, 0, 2);
        this._tblOutMain.Controls.Add(this._tblAddRemoveBookmark, 2, 1);
        this._tblOutMain.Controls.Add(_pnlMainBorder, 0, 3);
        this._tblOutMain.Dock = DockStyle.Fill;
        this._tblOutMain.Location = new Point(0, 0);
        this._tblOutMain.Name = "tableLayoutPanel1";
        this._tblOutMain.RowCount = 4;
        this._tblOutMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));
        this._tblOutMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 156F));
        this._tblOutMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
        // The last row is one pixel tall and holds the gray rule panel, which spans all three
        // columns.
        this._tblOutMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 1F));
        this._tblOutMain.AutoSize = true;
        this._tblOutMain.Padding = new Padding(0);
        this._tblOutMain.Margin = new Padding(0);
        this._tblOutMain.TabIndex = 0;

        //
        // _pnlMainBorder
        // 
        this._tblOutMain.SetColumnSpan(_pnlMainBorder, 3);
        _pnlMainBorder.BackColor = System.Drawing.Color.Gainsboro;
        _pnlMainBorder.Location = new System.Drawing.Point(200, 0);
        _pnlMainBorder.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
        _pnlMainBorder.Name = "pnlMainBorder";
        _pnlMainBorder.Dock = DockStyle.Bottom;
        _pnlMainBorder.Size = new System.Drawing.Size(538, 1);

        //
        // _tblAddRemoveBookmark
        // 
        this._tblOutMain.SetRowSpan(this._tblAddRemoveBookmark, 2);
        this._tblAddRemoveBookmark.ColumnCount = 1;
        this._tblAddRemoveBookmark.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this._tblAddRemoveBookmark.Controls.Add(this._btnAddRemvoeBookmark, 0, 0);
        this._tblAddRemoveBookmark.Dock = DockStyle.Fill;
        this._tblAddRemoveBookmark.Location = new Point(0, 0);
        this._tblAddRemoveBookmark.Name = "tblAddRemoveBookmark";
        this._tblAddRemoveBookmark.RowCount = 2;
        this._tblAddRemoveBookmark.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
        this._tblAddRemoveBookmark.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
        this._tblAddRemoveBookmark.Size = new Size(100, 100);
        this._tblAddRemoveBookmark.Padding = new Padding(0);
        this._tblAddRemoveBookmark.Margin = new Padding(6, 0, 1, 0);
        this._tblAddRemoveBookmark.TabIndex = 2;
        // 
        // btn_AddBookmark
        // 
        this._btnAddRemvoeBookmark.Dock = DockStyle.Top;
        this._btnAddRemvoeBookmark.Location = new System.Drawing.Point(0, 0);
        this._btnAddRemvoeBookmark.Name = "btnBookmark";
        this._btnAddRemvoeBookmark.Size = new System.Drawing.Size(120, 26);
        this._btnAddRemvoeBookmark.TabIndex = 2;
        this._btnAddRemvoeBookmark.Text = @"B&ookmark...";
        this._btnAddRemvoeBookmark.UseVisualStyleBackColor = true;
        this._btnAddRemvoeBookmark.Margin = new Padding(0, 0, 0, 0);
        this._btnAddRemvoeBookmark.TextAlign = ContentAlignment.MiddleCenter;
        this._btnAddRemvoeBookmark.Click += new System.EventHandler(this.BtnAddRemvoeBookmark_Click);

        _tblAddress.ColumnCount = 2;
        this._tblOutMain.SetColumnSpan(_tblAddress, 2);
        _tblAddress.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 64F));
        _tblAddress.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 368F));
        _tblAddress.Controls.Add(_lblAddress, 0, 0);
        _tblAddress.Controls.Add(this._cmbAddress, 1, 0);
        _tblAddress.Controls.Add(new Label(), 0, 1);
        _tblAddress.Dock = DockStyle.Fill;
        _tblAddress.Location = new System.Drawing.Point(0, 0);
        _tblAddress.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
        _tblAddress.Padding = new System.Windows.Forms.Padding(0);
        _tblAddress.Name = "tableLayoutPanel6";
        _tblAddress.RowCount = 1;
        _tblAddress.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        _tblAddress.Size = new System.Drawing.Size(432, 26);
        _tblAddress.TabIndex = 3;
        // 
        // lblAddress
        // 
        _lblAddress.AutoSize = true;
        _lblAddress.Dock = DockStyle.Fill;
        _lblAddress.Location = new System.Drawing.Point(0, 0);
        _lblAddress.Name = "lblAddress";
        _lblAddress.Size = new System.Drawing.Size(65, 26);
        _lblAddress.TabIndex = 0;
        _lblAddress.Text = @"Addr&ess:";
        _lblAddress.TextAlign = ContentAlignment.MiddleLeft;
        _lblAddress.Margin = new Padding(0, 0, 0, 0);
        // 
        // cmbAddress
        // 
        this._cmbAddress.Dock = DockStyle.Fill;
        this._cmbAddress.FormattingEnabled = true;
        this._cmbAddress.Location = new System.Drawing.Point(106, 0);
        this._cmbAddress.Name = "cmbAddress";
        this._cmbAddress.Size = new System.Drawing.Size(65, 26);
        this._cmbAddress.TabIndex = 1;
        this._cmbAddress.Margin = new Padding(0, 3, 0, 0);
        this._cmbAddress.Focus();

        // Single cell borders draw the frame between the look-in strip and the list area.
        this._tblpView.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
        this._tblpView.ColumnCount = 2;
        this._tblOutMain.SetColumnSpan(this._tblpView, 2);
        this._tblpView.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 64F));
        this._tblpView.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 368F));
        this._tblpView.Controls.Add(this._tblpTabStirp, 0, 0);
        this._tblpView.Controls.Add(_tblpViewTmp, 1, 0);
        this._tblpView.Dock = DockStyle.Fill;
        this._tblpView.Location = new Point(0, 30);
        this._tblpView.Margin = new Padding(0);
        this._tblpView.Padding = new Padding(0);
        this._tblpView.Name = "tableLayoutPanel2";
        this._tblpView.RowCount = 1;
        this._tblpView.AutoSize = true;
        this._tblpView.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        this._tblpView.Size = new Size(432, 160);
        this._tblpView.TabIndex = 1;
        // 
        // _tblpViewTmp
        // 
        _tblpViewTmp.BackColor = Color.White;
        _tblpViewTmp.CellBorderStyle = TableLayoutPanelCellBorderStyle.None;
        _tblpViewTmp.ColumnCount = 1;
        _tblpViewTmp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        // TsLookIn_SelectedIndexChanged switches which of these two lists is visible; the
        // recent-files list starts hidden.
        _tblpViewTmp.Controls.Add(this._tabStripView, 0, 0);
        _tblpViewTmp.Controls.Add(_fileListView, 0, 0);
        _tblpViewTmp.Dock = DockStyle.Fill;
        _tblpViewTmp.Location = new Point(0, 30);
        _tblpViewTmp.Margin = new Padding(0, 0, 0, 0);
        _tblpViewTmp.Padding = new Padding(0, 1, 0, 0);
        _tblpViewTmp.Name = "tblpViewTmp";
        _tblpViewTmp.RowCount = 1;
        _tblpViewTmp.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        _tblpViewTmp.Size = new Size(432, 160);
        _tblpViewTmp.TabIndex = 4;
        // 
        // _tblpTabStirp
        // 
        this._tblpTabStirp.ColumnCount = 2;
        // The narrow second column holds the one-pixel border panel beside the look-in strip.
        this._tblpTabStirp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 99.8F));
        this._tblpTabStirp.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 1F));
        this._tblpTabStirp.Controls.Add(this._tsLookIn, 0, 0);
        this._tblpTabStirp.Controls.Add(_pnlViewBorder, 1, 0);
        this._tblpTabStirp.Dock = DockStyle.Fill;
        this._tblpTabStirp.Location = new Point(0, 0);
        this._tblpTabStirp.Margin = new Padding(0);
        this._tblpTabStirp.Padding = new Padding(0);
        this._tblpTabStirp.Name = "tableLayoutPanel3";
        this._tblpTabStirp.RowCount = 3;
        this._tblpTabStirp.RowStyles.Add(new RowStyle(SizeType.Percent, 35F));
        this._tblpTabStirp.RowStyles.Add(new RowStyle(SizeType.Percent, 35F));
        this._tblpTabStirp.RowStyles.Add(new RowStyle(SizeType.Percent, 30F));
        this._tblpTabStirp.Size = new Size(64, 159);
        this._tblpTabStirp.TabIndex = 0;

        // 
        // _tsLookIn
        // 
        this._tblpTabStirp.SetRowSpan(this._tsLookIn, 3);
        this._tsLookIn.Items.AddRange(new object[] { _btnItem0, _btnItem1 });
        this._tsLookIn.Dock = DockStyle.Fill;
        this._tsLookIn.Margin = new Padding(0, 0, 0, 0);
        this._tsLookIn.ItemHeight = 60;
        // The initial selection is set before the handler is attached, so
        // TsLookIn_SelectedIndexChanged does not run during construction.
        this._tsLookIn.SelectedIndex = 0;
        this._tsLookIn.SelectedIndexChanged += new EventHandler(this.TsLookIn_SelectedIndexChanged);
        // 
        // _pnlViewBorder
        // 
        this._tblpTabStirp.SetRowSpan(this._pnlViewBorder, 3);
        this._pnlViewBorder.BorderStyle = BorderStyle.FixedSingle;
        this._pnlViewBorder.Location = new Point(0, 0);
        this._pnlViewBorder.Margin = new Padding(0, 0, 0, 0);
        this._pnlViewBorder.Name = "pnlMainBorder";
        this._pnlViewBorder.Size = new System.Drawing.Size(1, 268);
        this._pnlViewBorder.TabIndex = 4;
        // 
        // _tabStripView
        // 
        this._tabStripView.Dock = DockStyle.Fill;
        this._tabStripView.Location = new Point(109, 4);
        this._tabStripView.Name = "listView1";
        this._tabStripView.Size = new Size(268, 159);
        this._tabStripView.TabIndex = 1;
        this._tabStripView.UseCompatibleStateImageBehavior = false;
        this._tabStripView.Margin = new Padding(0);
        this._tabStripView.BorderStyle = BorderStyle.None;

        // 
        // listView1
        // 
        _fileListView.Dock = DockStyle.Fill;
        _fileListView.Location = new Point(109, 0);
        _fileListView.Name = "listView1";
        _fileListView.Size = new Size(268, 159);
        _fileListView.TabIndex = 1;
        _fileListView.Visible = false;
        _fileListView.Margin = new Padding(0);
        _fileListView.BorderStyle = BorderStyle.None;
        // A details view with one headerless column acts as a single-column list.
        // FileListView_SelectedIndexChanged refits the column to the client width.
        _fileListView.View = View.Details;
        _fileListView.FullRowSelect = true;
        _fileListView.HeaderStyle = ColumnHeaderStyle.None;
        _fileListView.MultiSelect = false;
        _fileListView.Columns.Add("tmpColumn");
        _fileListView.Columns[0].Width = 352;

        // Look-in row: a label, the folder tree combo and two square icon buttons, in that column
        // order.
        this._pnlLookIn.ColumnCount = 4;
        this._tblOutMain.SetColumnSpan(this._pnlLookIn, 2);
        this._pnlLookIn.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 64F));
        this._pnlLookIn.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 300F));
        this._pnlLookIn.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 35F));
        this._pnlLookIn.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 35F));
        this._pnlLookIn.Controls.Add(this._lblLookIn, 0, 0);
        this._pnlLookIn.Controls.Add(_btnUpOneFolder, 2, 0);
        this._pnlLookIn.Controls.Add(this._btnBrow4File, 3, 0);
        this._pnlLookIn.Controls.Add(this._cmbFileFolder, 1, 0);
        this._pnlLookIn.Dock = DockStyle.Fill;
        this._pnlLookIn.Location = new Point(0, 0);
        this._pnlLookIn.Margin = new Padding(0);
        this._pnlLookIn.Padding = new Padding(0);
        this._pnlLookIn.Name = "tableLayoutPanel5";
        this._pnlLookIn.RowCount = 1;
        this._pnlLookIn.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        this._pnlLookIn.Size = new Size(432, 30);
        this._pnlLookIn.TabIndex = 0;
        // 
        // lblLookIn
        // 
        this._lblLookIn.AutoSize = true;
        this._lblLookIn.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
        this._lblLookIn.Location = new Point(3, 3);
        this._lblLookIn.Name = "lblLookIn";
        this._lblLookIn.Size = new Size(98, 21);
        this._lblLookIn.TabIndex = 0;
        this._lblLookIn.Text = @"&Look in:";
        this._lblLookIn.TextAlign = ContentAlignment.MiddleLeft;
        this._lblLookIn.Margin = new Padding(0);
        // 
        // btn_AddOneFolderUp
        // 
        _btnUpOneFolder.Name = "btnUpOne";
        _btnUpOneFolder.Size = new Size(26, 26);
        _btnUpOneFolder.BackgroundImageLayout = ImageLayout.Tile;
        _btnUpOneFolder.TabIndex = 1;
        _btnUpOneFolder.UseVisualStyleBackColor = true;
        _btnUpOneFolder.Click += new System.EventHandler(this.BtnAddOneFolderUp_Click);
        _btnUpOneFolder.Margin = new System.Windows.Forms.Padding(3, 2, 0, 0);
        _btnUpOneFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left;
        // 
        // btn_AddBrow4File
        // 
        this._btnBrow4File.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this._btnBrow4File.BackgroundImageLayout = ImageLayout.Tile;
        this._btnBrow4File.Name = "btnBrow";
        this._btnBrow4File.Size = new Size(26, 26);
        this._btnBrow4File.TabIndex = 2;
        this._btnBrow4File.UseVisualStyleBackColor = true;
        this._btnBrow4File.Margin = new Padding(0, 2, 0, 0);
        this._btnBrow4File.Click += new System.EventHandler(this.BtnAddBrow4File_Click);

        this._cmbFileFolder.Anchor = AnchorStyles.Top | AnchorStyles.Bottom;
        this._cmbFileFolder.Dock = DockStyle.Fill;
        this._cmbFileFolder.FormattingEnabled = true;
        this._cmbFileFolder.Name = "cmbFilleFolder";
        this._cmbFileFolder.Size = new Size(268, 32);
        this._cmbFileFolder.TabIndex = 0;
        // Height of the tree popup that TreeComboBox.ShowDropDown opens below the combo.
        this._cmbFileFolder.DropDownPixelHeight = 160;
        this._cmbFileFolder.FixedDropDownStyle = ComboBoxStyle.DropDownList;
        // Owner drawing sends item painting to DrawItemHandle, which shows the selected tree node
        // with its icon.
        this._cmbFileFolder.DrawMode = DrawMode.OwnerDrawFixed;
        this._cmbFileFolder.DrawItem += DrawItemHandle;
        this._cmbFileFolder.Margin = new Padding(2, 2, 0, 0);
        this._cmbFileFolder.FormattingEnabled = true;
        this._cmbFileFolder.Paint += DrawBorder;
        // 
        // FileLinkPickerControl
        // 
        this.AutoScaleMode = AutoScaleMode.Dpi;
        this.AutoScaleDimensions = new SizeF(96, 96);
        this.Margin = new Padding(0);
        this.Padding = new Padding(0);
        this.Controls.Add(this._tblOutMain);
        this.Name = "ExistingFileWebpageControl";
        this.AutoSize = true;
        _tblAddress.ResumeLayout(false);
        _tblAddress.PerformLayout();
        _tblpViewTmp.ResumeLayout(false);
        _tblpViewTmp.PerformLayout();
        this._tblpView.ResumeLayout(false);
        this._tblpView.PerformLayout();
        this._tblpTabStirp.ResumeLayout(false);
        this._tblpTabStirp.PerformLayout();
        this._pnlLookIn.ResumeLayout(false);
        this._pnlLookIn.PerformLayout();
        this._tblAddRemoveBookmark.ResumeLayout(false);
        this._tblAddRemoveBookmark.PerformLayout();
        this._tblOutMain.ResumeLayout(false);
        this._tblOutMain.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    /// <summary>
    /// Lists one folder's subfolders and files, or the virtual Desktop and This PC locations, and
    /// drills down on activation. Each item's ImageKey is its full path. These paths are collected
    /// in _resPathCollection, bgWorker loads their shell icons, and the ImageList is then attached.
    /// CurrentPath reports the last selected or loaded path.
    /// </summary>
    internal class FolderListView : ListView
    {
        /// <summary>
        /// Backs CurrentPath. LoadPath sets it to the loaded location, and selecting an item sets
        /// it to that item's full path.
        /// </summary>
        private string _selectedItemName = string.Empty;
        private string _currentFolderPath;
        /// <summary>
        /// Paths whose icons the worker must fetch; each path is stored once.
        /// </summary>
        private List<string> _resPathCollection;
        private ImageList _imageList;
        private BackgroundWorker bgWorker;
        private MultilingualResourcesManager _resM;
        private float _dpiScale;
        /// <summary>
        /// Setting this moves both the folder path and CurrentPath to the value but loads nothing;
        /// LoadPath does the loading.
        /// </summary>
        public string RootFolder
        {
            get
            {
                return this._currentFolderPath;
            }
            set
            {
                _selectedItemName = _currentFolderPath = value;
            }
        }

        /// <summary>
        /// Seeds an ImageList with the This PC, Desktop and drive-root icons, keyed by the
        /// localized labels and by drive names such as C:\, which are the same keys the views use
        /// as ImageKey. Icon size is 16 scaled and truncated, so 1.25 gives 20 and 1.5 gives 24.
        /// Small shell icons are requested only at a scale of exactly 1.
        /// </summary>
        internal static void InitImageList(ImageList pImageList, MultilingualResourcesManager resM, float scale = 1)
        {
            int imageSize =(int) (16 * scale);
            pImageList.ImageSize = new Size(imageSize, imageSize);
            string dataKey = resM.GetString("ThisPC");
            bool isSmall = (scale == 1);

            Icon thisPCIcon = NativeMethods2.GetComputerIcon(NativeMethods2.ComputerIconType.ThisPC, isSmall ? NativeMethods2.IconSize.Small : NativeMethods2.IconSize.Large);

            if (thisPCIcon != null)
            {
                // The This PC icon is optional; when none is returned, that key is absent from the
                // list.
                pImageList.Images.Add(dataKey, thisPCIcon);
            }

            dataKey = resM.GetString("Desktop");
            string desktopKey = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            pImageList.Images.Add(dataKey, NativeMethods2.GetIcon(desktopKey, isSmall));
            foreach (var drive in System.IO.DriveInfo.GetDrives())
            {
                // A drive name that is already a key is not added again.
                if (!pImageList.Images.ContainsKey(drive.Name))
                {
                    pImageList.Images.Add(drive.Name, NativeMethods2.GetIcon(drive.Name, isSmall));
                }
            }
        }

        public string CurrentPath
        {
            get
            {
                return this._selectedItemName;
            }

        }
        /// <summary>
        /// Rebuilds the image list at the scaled icon size. It becomes the visible SmallImageList
        /// only after the next worker run completes.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            this._dpiScale = factor.Width;
            this._imageList = new ImageList();
            this._imageList.ColorDepth = ColorDepth.Depth32Bit;
            FolderListView.InitImageList(this._imageList, this._resM,this._dpiScale);
        }
        /// <summary>
        /// A null or empty folderPath falls back to My Documents. The worker supports cancellation
        /// so that LoadPath can stop an icon load in progress.
        /// </summary>
        public FolderListView(string folderPath = null)
        {
            this._resPathCollection = new List<string>();
            this._dpiScale = 1;
            this.bgWorker = new BackgroundWorker();
            this._currentFolderPath = string.IsNullOrEmpty(folderPath) ? Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) : folderPath;
            this._resM = new MultilingualResourcesManager(typeof(HyperlinkForm));
            this._imageList = new ImageList();
            this._imageList.ColorDepth = ColorDepth.Depth32Bit;
            FolderListView.InitImageList(this._imageList, this._resM);
            this.Activation = ItemActivation.TwoClick;
            this.View = View.Details;
            this.FullRowSelect = true;
            this.HeaderStyle = ColumnHeaderStyle.None;
            this.Columns.Add("colName", "");
            // The column width comes from the client width at construction minus six;
            // ListView_ColumnWidthChanged refits it after each icon load.
            this.Columns[0].Width = ClientRectangle.Width - 6;
            this.MultiSelect = false;
            this.bgWorker.WorkerReportsProgress = true;
            this.bgWorker.WorkerSupportsCancellation = true;
            this.bgWorker.DoWork += bgWorker_DoWork;
            this.bgWorker.RunWorkerCompleted += bgWorker_RunWorkerCompleted;
            // These handlers are attached in the constructor, so they run before the handlers the
            // page adds to the same events in InitRegEvent. By the time the page's activation
            // handler reads CurrentPath, LoadPath has already updated it.
            this.ItemActivate += TabStripView_ItemActivate;
            this.ItemSelectionChanged += TabStripView_ItemSelectionChanged;
        }

        /// <summary>
        /// Returns an item for an existing directory, named by its last segment or by
        /// setItemDisplayName when one is given. It returns null when the directory does not exist
        /// or has an empty Name. The Tag is the DirectoryInfo, which the selection and activation
        /// handlers test for.
        /// </summary>
        private ListViewItem _CreateListViewItem(string folderPath,string setItemDisplayName=null)
        {
            if (Directory.Exists(folderPath))
            {
                DirectoryInfo folderInfo = new DirectoryInfo(folderPath);
                if ((folderInfo != null) && !string.IsNullOrEmpty(folderInfo.Name))
                {
                    var item = _Create(folderInfo.Name, folderPath, folderInfo);
                    if (setItemDisplayName!=null)
                    {
                        item.Text = setItemDisplayName;
                    }
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds an item whose ImageKey is its path, so it picks up the icon the worker later adds
        /// under that key, and records the path once for loading.
        /// </summary>
        private ListViewItem _Create(string pTestStr, string resPath,object tagInfo)
        {
            ListViewItem _listTmpItem = (new ListViewItem(pTestStr)
            {
                ImageKey = resPath,
                Tag = tagInfo
            });
            if (!this._resPathCollection.Contains(resPath))
            {
                this._resPathCollection.Add(resPath);
            }
            return _listTmpItem;
        }

        /// <summary>
        /// Replaces the list with a location's contents. A running icon load is cancelled and
        /// drained first, because the worker enumerates _resPathCollection and uses Invoke onto
        /// this thread, so this thread keeps pumping messages until it stops. The image list is
        /// detached during the rebuild and reattached when the new load completes. The localized
        /// Desktop and ThisPC labels select virtual views; any other string is listed as a folder.
        /// </summary>
        public void LoadPath(string folderPath)
        {
            this._selectedItemName = folderPath;
            this.bgWorker.CancelAsync();
            while (this.bgWorker.IsBusy)
            {
                Application.DoEvents();
            }
            this._resPathCollection.Clear();
            this.Items.Clear();
            this.SmallImageList = null;
            this.BeginUpdate();

            // Desktop view: a This PC entry whose Tag and ImageKey are the ThisPC label, so
            // activating it loads that view. It is followed by the user profile folder, the
            // Libraries folder and the desktop's own folders and files, hidden ones included.
            if (folderPath == this._resM.GetString("Desktop"))
            {
                string folderKey = this._resM.GetString("ThisPC");
                ListViewItem computerNode = new ListViewItem(folderKey);
                computerNode.Tag =
                    computerNode.ImageKey = folderKey;
                this._resPathCollection.Add(folderKey);
                this.Items.Add(computerNode);
                // Profile folder: the parent of the roaming application data folder. On OS major
                // version 6 and later that folder sits one level deeper under AppData, so one more
                // parent is taken.
                folderKey = Directory.GetParent(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData)).FullName;
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    folderKey = Directory.GetParent(folderKey).ToString();
                }
                this.Items.Add(_CreateListViewItem(folderKey));
                folderKey = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Microsoft\Windows\Libraries");
                this.Items.Add(_CreateListViewItem(folderKey));
                folderKey = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                _UpdateTablPath(this.Items, folderKey, true, true, false);
            }
            else if (folderPath == this._resM.GetString("ThisPC"))
            {
                // This PC view: the read-only subfolders of the profile folder, without files,
                // then one entry per drive shown as its label followed by the drive in
                // parentheses.
                string directoryPath = Directory.GetParent(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData)).FullName;

                if (Environment.OSVersion.Version.Major >= 6)
                {
                    if (!string.IsNullOrEmpty(directoryPath))
                    {
                        directoryPath = Directory.GetParent(directoryPath).ToString();
                    }
                }
                _UpdateTablPath(this.Items, directoryPath, false, false, true);

                foreach (var d in System.IO.DriveInfo.GetDrives())
                {
                    // A drive whose details cannot be read, such as one that is not ready, is left
                    // out instead of ending the listing.
                    try
                    {
                        var item = this._CreateListViewItem(d.Name, __UpdateSelectedPathFormat(d.Name, d.VolumeLabel));
                        if (item != null)
                        {
                            this.Items.Add(item);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                // An ordinary folder lists its subfolders, hidden ones included, and then its
                // files.
                _UpdateTablPath(this.Items, folderPath, true, true, false);
            }
            // The list is painted and pending messages are processed before the icon load starts.
            this.EndUpdate();
            this.Refresh();
            Application.DoEvents();
            this.bgWorker.RunWorkerAsync();

        }

        /// <summary>
        /// Adds a folder's subfolders, then optionally its files, to the collection. System folders
        /// are always skipped, and hidden folders pass only when isHiddenListed is set. When
        /// isReadOnlyListed is set only read-only folders pass; otherwise the read-only flag does
        /// not matter. Files are filtered only for System. A null, empty or missing folder adds
        /// nothing. The checks look for flag names in the attributes' string form.
        /// </summary>
        private void _UpdateTablPath(ListView.ListViewItemCollection pTagNodeCollection, string folderPath, bool isFileListed = true, bool isHiddenListed = true, bool isReadOnlyListed = false)
        {
            if (string.IsNullOrEmpty(folderPath))
            {
                return;
            }
            if (Directory.Exists(folderPath))
            {
                string[] allFolders = Directory.GetDirectories(folderPath);
                foreach (string path1 in allFolders)
                {
                    DirectoryInfo dirInfo = new DirectoryInfo(path1);
                    string dirAttributes = dirInfo.Attributes.ToString();
                    ListViewItem tmpList;
                    if (!dirAttributes.Contains("System"))
                    {
                        if (dirAttributes.Contains("Hidden") ? isHiddenListed : true)
                        {
                            if (dirAttributes.Contains("ReadOnly") || !isReadOnlyListed)
                            {
                                tmpList = this._CreateListViewItem(dirInfo.FullName);
                                if (tmpList != null)
                                {
                                    pTagNodeCollection.Add(tmpList);
                                }
                            }
                        }
                    }
                }
                if (isFileListed)
                {
                    allFolders = Directory.GetFiles(folderPath);
                    foreach (string fileFolder in allFolders)
                    {
                        FileInfo fileDirInfo = new FileInfo(fileFolder);
                        if (!fileDirInfo.Attributes.ToString().Contains("System"))
                        {
                            pTagNodeCollection.Add(this._Create(fileDirInfo.Name, fileFolder, fileDirInfo));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Also runs after a cancelled load. Refits the column and attaches the filled image list.
        /// It then assigns every ImageKey to itself so each item looks up its icon again in the
        /// attached list.
        /// </summary>
        void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.Invoke(new MethodInvoker(ListView_ColumnWidthChanged));
            this.SmallImageList = this._imageList;
            foreach (var listItem in this.Items)
            {
                (listItem as ListViewItem).ImageKey = (listItem as ListViewItem).ImageKey;
            }
        }
        void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Read once, so every icon in this run uses the same size choice.
            var isSmall = (this._dpiScale == 1);
            foreach (var resStr in this._resPathCollection)
            {
                // Checked for each path, so the wait in LoadPath ends soon after it requests
                // cancellation.
                if (bgWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                if (string.IsNullOrEmpty(resStr))
                {
                    continue;
                }
                if (this._imageList.Images.ContainsKey(resStr))
                {
                    continue;
                }
                // When called off the UI thread, fetching and adding each icon goes through
                // Invoke, because the image list belongs to the UI thread.
                if (this.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        var icon = NativeMethods2.GetIcon(resStr, isSmall);
                        if (icon != null)
                        {
                            this._imageList.Images.Add(resStr, icon);
                        }
                    }));
                }
                else
                {
                    var icon = NativeMethods2.GetIcon(resStr, isSmall);
                    if (icon != null)
                    {
                        this._imageList.Images.Add(resStr, icon);
                    }
                }
            }
        }

        /// <summary>
        /// Turns the selected item's Tag into CurrentPath: a DriveInfo gives the drive name, and a
        /// DirectoryInfo or FileInfo gives its full path. Items with a string Tag, such as the This
        /// PC entry, and an empty selection leave CurrentPath unchanged.
        /// </summary>
        private void TabStripView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {

            if (this.SelectedItems.Count <= 0)
            {
                return;
            }
            var selecteItem = SelectedItems[0];
            System.IO.DriveInfo selectDriver = selecteItem.Tag as System.IO.DriveInfo;
            if (selectDriver != null)
            {
                this._selectedItemName = selectDriver.Name;
                return;
            }
            System.IO.DirectoryInfo DirInfo = selecteItem.Tag as DirectoryInfo;
            if (DirInfo != null)
            {
                this._selectedItemName = DirInfo.FullName;
                return;
            }
            System.IO.FileInfo FileInfo = selecteItem.Tag as System.IO.FileInfo;
            if (FileInfo != null)
            {
                this._selectedItemName = FileInfo.FullName;
                return;
            }

        }
        /// <summary>
        /// Drills into the activated entry. Drives and folders load their path, and a string Tag,
        /// as on the This PC entry, loads the virtual view named by that string. File items are not
        /// handled here; the page's TabStripView_tvItemActive accepts them.
        /// </summary>
        private void TabStripView_ItemActivate(object sender, EventArgs e)
        {
            if (this.SelectedItems.Count <= 0)
            {
                return;
            }
            var selecteItem = SelectedItems[0];
            System.IO.DriveInfo selectDriver = selecteItem.Tag as System.IO.DriveInfo;
            if (selectDriver != null)
            {
                this.LoadPath(selectDriver.Name);
                return;
            }
            System.IO.DirectoryInfo DirInfo = selecteItem.Tag as DirectoryInfo;
            if (DirInfo != null)
            {
                this.LoadPath(DirInfo.FullName);
                return;
            }
            string tagStr = selecteItem.Tag as string;
            if (tagStr != null)
            {
                this.LoadPath(tagStr);
                return;
            }

        }

        /// <summary>
        /// Fits the single column to the client width minus one pixel.
        /// </summary>
        private void ListView_ColumnWidthChanged()
        {
            this.Columns[0].Width = this.ClientRectangle.Width - 1;
        }

    }

    /// <summary>
    /// ComboBox that opens a TreeView inside a ToolStripDropDown instead of its native list.
    /// DropDownHeight is kept at 1 so the native list never shows, and SetDisplayItem builds the
    /// displayed value as a one-item data source. Three nodes are tracked: selectedNode is the
    /// committed choice, pendingNode is a choice committed when the popup closes, and hoverNode is
    /// the node highlighted under the mouse.
    /// </summary>
    public abstract class TreeComboBox<T> : ComboBox where T : class
    {
        protected const int LButtonDownMessage = 513;
        protected const int LButtonDoubleClickMessage = 515;
        protected TreeView dropTree;
        protected ToolStripControlHost treeHost;
        protected ToolStripDropDown dropDown;
        private bool _dropDownActive;
        protected TreeNode selectedNode;
        protected TreeNode pendingNode;
        protected TreeNode hoverNode;
        /// <summary>
        /// Set when the popup closed because the user clicked on this combo, so that same click
        /// closes the popup instead of reopening it.
        /// </summary>
        private bool _ignoreNextMouseDown;
        /// <summary>
        /// Popup height in pixels used by ShowDropDown; it is 100 until set.
        /// </summary>
        private int _dropDownPixelHeight = 100;
        private int _lastWidth = 100;

        public event NodeChangedHandler SelectedNodeChanged;

        protected abstract bool IsSameItem(T first, T second);
        public abstract T ToItem(TreeNode node);

        /// <summary>
        /// Clearing this returns focus to the combo and closes any native list, so each path that
        /// hides the popup leaves the combo focused.
        /// </summary>
        protected bool DropDownActive
        {
            get
            {
                return this._dropDownActive;
            }
            set
            {
                this._dropDownActive = value;
                if (!value)
                {
                    Focus();
                    DroppedDown = false;
                }
            }
        }

        public TreeComboBox(TreeView tree)
        {
            InitializeTree(tree);
        }

        /// <summary>
        /// Up and Down open the tree popup instead of stepping through the combo's items.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)
            {
                ShowDropDown();
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Configures the tree and wraps it in a non-autosizing ToolStripControlHost inside the
        /// popup. The tree must be a KeyAwareTreeView, because it is cast to one to receive Alt+Up
        /// and Alt+Down; any other TreeView throws InvalidCastException here.
        /// </summary>
        protected virtual void InitializeTree(TreeView tree)
        {
            dropTree = tree;
            dropTree.ShowLines = false;
            dropTree.ShowPlusMinus = false;
            dropTree.ShowRootLines = false;
            dropTree.BorderStyle = BorderStyle.FixedSingle;
            dropTree.Margin = new Padding(0);
            dropTree.Padding = new Padding(0);
            dropTree.AfterExpand += OnTreeAfterExpand;
            dropTree.AfterSelect += OnTreeAfterSelect;
            KeyAwareTreeView keyTree = (KeyAwareTreeView)dropTree;
            keyTree.KeyPressed += OnTreeKeyPressed;
            treeHost = new ToolStripControlHost(dropTree) { Margin = new Padding(0), Padding = new Padding(0), AutoSize = false };
            dropDown = new ToolStripDropDown();
            dropDown.Margin = new Padding(0);
            dropDown.Padding = new Padding(0);
            dropDown.AutoSize = false;
            dropDown.DropShadowEnabled = true;
            dropDown.Items.Add(treeHost);
            dropDown.Closed += OnDropDownClosed;
            LastWidth = Width;
            AllowDrop = false;
            // A one-pixel native drop-down height keeps the combo's own list from showing;
            // ShowDropDown sets it again after opening the popup.
            DropDownHeight = 1;
            DropDownStyle = ComboBoxStyle.DropDownList;
            SizeChanged += OnWidthChanged;
        }

        private void OnTreeKeyPressed(object sender, Keys keyData)
        {
            ToggleDropDown();
        }

        /// <summary>
        /// Keyboard moves inside the popup only record pendingNode and clear the committed node's
        /// highlight. OnDropDownClosed commits the choice. Mouse clicks are handled by the
        /// subclass.
        /// </summary>
        private void OnTreeAfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Action == TreeViewAction.ByKeyboard)
            {
                if (selectedNode != null)
                {
                    SetNodeHighlight(selectedNode, false);
                }
                dropTree.SelectedNode.EnsureVisible();
                pendingNode = e.Node;
            }
        }

        /// <summary>
        /// Any assigned value results in DropDownList.
        /// </summary>
        public ComboBoxStyle FixedDropDownStyle
        {
            get
            {
                return DropDownStyle;
            }
            set
            {
                DropDownStyle = ComboBoxStyle.DropDownList;
            }
        }

        public virtual TreeNode SelectedNode
        {
            get
            {
                return selectedNode;
            }
            private set
            {
                selectedNode = value;
            }
        }

        /// <summary>
        /// Reads the combo's selected item cast to T; setting a value shows it through
        /// SetDisplayItem.
        /// </summary>
        public virtual T CurrentItem
        {
            get
            {
                return (T)SelectedItem;
            }
            set
            {
                SetDisplayItem(value);
            }
        }

        protected int SelectedItemIndex
        {
            get
            {
                return SelectedIndex;
            }
            set
            {
                SelectedIndex = value;
            }
        }

        protected object SelectedItemObject
        {
            get
            {
                return SelectedItem;
            }
            set
            {
                SelectedItem = value;
            }
        }

        public virtual TreeView DropTree
        {
            get
            {
                return dropTree;
            }
        }

        public virtual TreeNodeCollection RootNodes
        {
            get
            {
                return dropTree.Nodes;
            }
        }

        public int DropDownPixelHeight
        {
            get
            {
                return _dropDownPixelHeight;
            }
            set
            {
                _dropDownPixelHeight = value;
            }
        }

        public int LastWidth
        {
            get
            {
                return _lastWidth;
            }
            set
            {
                _lastWidth = value;
            }
        }

        /// <summary>
        /// Colours a node with the system highlight colours, or back with window colours.
        /// Highlighting is done through node colours rather than tree selection, so hover, keyboard
        /// and committed highlights are each cleared explicitly.
        /// </summary>
        internal void SetNodeHighlight(TreeNode node, bool highlighted)
        {
            if (highlighted)
            {
                node.ForeColor = SystemColors.HighlightText;
                node.BackColor = SystemColors.Highlight;
                return;
            }
            node.BackColor = SystemColors.Window;
            node.ForeColor = SystemColors.WindowText;
        }

        /// <summary>
        /// Sizes the popup and its host to the combo's width and DropDownPixelHeight, and opens the
        /// popup directly below the combo. It highlights and scrolls to the tree's selected node
        /// before giving the tree focus.
        /// </summary>
        public virtual void ShowDropDown()
        {
            dropTree.Enabled = true;
            dropDown.Width = Width;
            dropDown.Height = DropDownPixelHeight;
            treeHost.Width = Width;
            treeHost.Height = DropDownPixelHeight;
            dropTree.Font = Font;
            DropDownActive = true;
            dropDown.Show(this, 0, Height);
            DropDownHeight = 1;
            if (dropTree.SelectedNode != null)
            {
                SetNodeHighlight(dropTree.SelectedNode, true);
                dropTree.SelectedNode.EnsureVisible();
            }
            dropTree.Focus();
        }

        /// <summary>
        /// Disables the tree so it takes no more input, hides the popup and, through
        /// DropDownActive, refocuses the combo. Hiding raises the popup's Closed event, so
        /// OnDropDownClosed commits any pending node.
        /// </summary>
        protected virtual void HideDropDown()
        {
            dropTree.Enabled = false;
            dropDown.Hide();
            DropDownActive = false;
        }

        protected virtual void ToggleDropDown()
        {
            if (!DropDownActive)
            {
                ShowDropDown();
                return;
            }
            HideDropDown();
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                HideDropDown();
                return;
            }
            base.OnMouseDoubleClick(e);
        }

        /// <summary>
        /// Left clicks toggle the popup. When the popup was just closed by a click on this combo,
        /// that click is used up as the close, so one click does not close and reopen it.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (_ignoreNextMouseDown)
            {
                _ignoreNextMouseDown = false;
                HideDropDown();
                return;
            }
            if (e.Button == MouseButtons.Left)
            {
                ToggleDropDown();
                return;
            }
            base.OnMouseDown(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && dropDown != null)
            {
                dropDown.Dispose();
                dropDown = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Commits a node as the selection. Nothing happens when old and new are both null or when
        /// their hash codes match. Otherwise SelectedNodeChanged is raised before selectedNode
        /// changes, so handlers get the previous node as OldNode and still see it in SelectedNode.
        /// After that the old highlight is cleared and the display shows ToItem(node).
        /// </summary>
        protected virtual void SelectNode(TreeNode node)
        {
            if (selectedNode != null || node != null)
            {
                bool changed = selectedNode == null || node == null || selectedNode.GetHashCode() != node.GetHashCode();
                if (changed)
                {
                    var handler = SelectedNodeChanged;
                    if (handler != null)
                    {
                        handler(this, new NodeChangedEventArgs(selectedNode, node));
                    }
                    if (selectedNode != null)
                    {
                        SetNodeHighlight(selectedNode, false);
                    }
                    selectedNode = node;
                    SetDisplayItem(ToItem(node));
                }
            }
        }

        /// <summary>
        /// Commits pendingNode and clears the hover highlight. When a click that closed the popup
        /// lies over this combo, it sets _ignoreNextMouseDown for that same click.
        /// </summary>
        protected virtual void OnDropDownClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            if (pendingNode != null)
            {
                SetNodeHighlight(pendingNode, false);
                SelectNode(pendingNode);
                pendingNode = null;
            }
            if (hoverNode != null)
            {
                SetNodeHighlight(hoverNode, false);
                hoverNode = null;
            }
            if (e.CloseReason == ToolStripDropDownCloseReason.AppClicked)
            {
                if (ClientRectangle.Contains(PointToClient(Cursor.Position)))
                {
                    _ignoreNextMouseDown = true;
                }
            }
            DropDownActive = false;
            Focus();
        }

        /// <summary>
        /// Shows an item by binding a one-element list and selecting it; null unbinds the data
        /// source and clears the display.
        /// </summary>
        protected virtual void SetDisplayItem(T item)
        {
            if (item != null)
            {
                DataSource = new List<T> { item };
                SelectedItemIndex = 0;
                return;
            }
            DataSource = null;
        }

        /// <summary>
        /// Expanding a node discards a keyboard choice, so closing the popup afterwards commits
        /// nothing.
        /// </summary>
        protected virtual void OnTreeAfterExpand(object sender, TreeViewEventArgs e)
        {
            pendingNode = null;
        }

        protected virtual void OnWidthChanged(object sender, EventArgs e)
        {
            LastWidth = Width;
        }

        /// <summary>
        /// Finds the node for an item and expands its ancestors so it can be seen; it returns false
        /// without changes when no node matches.
        /// </summary>
        public virtual bool SelectItem(TreeNodeCollection nodes, T item)
        {
            TreeNode node = FindNode(nodes, item);
            if (node != null)
            {
                RevealNode(node);
                return true;
            }
            return false;
        }

        protected virtual void RevealNode(TreeNode node)
        {
            ExpandAncestors(node.Parent);
        }

        /// <summary>
        /// Compares every node of the given collection with IsSameItem before searching any child
        /// collection, so a match at that level wins over a deeper one. Child collections are then
        /// searched in order, each one completely before the next.
        /// </summary>
        public virtual TreeNode FindNode(TreeNodeCollection nodes, T item)
        {
            var childCollections = new List<TreeNodeCollection>();
            foreach (TreeNode node in nodes)
            {
                if (IsSameItem(ToItem(node), item))
                {
                    return node;
                }
                if (node.Nodes.Count > 0)
                {
                    childCollections.Add(node.Nodes);
                }
            }
            foreach (TreeNodeCollection childNodes in childCollections)
            {
                TreeNode found = FindNode(childNodes, item);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Expands the node and each ancestor up to the root; null ends the recursion.
        /// </summary>
        public virtual void ExpandAncestors(TreeNode node)
        {
            if (node != null)
            {
                node.Expand();
                ExpandAncestors(node.Parent);
            }
        }
    }

    /// <summary>
    /// Carries the committed node before and after a SelectNode change; either one may be null.
    /// </summary>
    public class NodeChangedEventArgs : EventArgs
    {
        private readonly TreeNode _oldNode;
        private readonly TreeNode _newNode;

        public NodeChangedEventArgs(TreeNode oldNode, TreeNode newNode)
        {
            this._oldNode = oldNode;
            this._newNode = newNode;
        }

        public TreeNode OldNode
        {
            get
            {
                return this._oldNode;
            }
        }

        public TreeNode NewNode
        {
            get
            {
                return this._newNode;
            }
        }
    }

    /// <summary>
    /// Look-in tree combo whose items are the TreeNodes themselves, compared by ImageKey, which
    /// holds a folder path or a localized virtual-location label. ExpandToFolder reuses or rebuilds
    /// the tree for a target. Folder icons then load on _iconWorker, and OnIconsLoaded attaches the
    /// image list and selects the target node.
    /// </summary>
    [ToolboxItem(false)]
    internal class FolderTreeComboBox : TreeComboBox<object>
    {
        private MultilingualResourcesManager _resM;
        private BackgroundWorker _iconWorker;
        private ImageList _imageList;
        private List<string> _iconPaths;
        private float _dpiScale;
        /// <summary>
        /// Node to select once the current icon load finishes; it is null when the target was
        /// already in the tree.
        /// </summary>
        private TreeNode _targetNode;
        /// <summary>
        /// Node recorded as the branch for the last rebuilt target; ExpandToFolder prunes it when a
        /// later target lies outside it.
        /// </summary>
        private TreeNode _lastBranchNode;

        /// <summary>
        /// Only TreeNode values are accepted; anything else, null included, is ignored. The node
        /// becomes pendingNode, its text is shown in the combo and it becomes the tree's selection.
        /// Because selectedNode is set directly here, a later SelectNode for the same node raises
        /// no SelectedNodeChanged.
        /// </summary>
        public override object CurrentItem
        {
            get
            {
                return base.CurrentItem;
            }
            set
            {
                TreeNode node = value as TreeNode;
                if (node != null)
                {
                    this.pendingNode = node;
                    base.CurrentItem = node.Text;
                    selectedNode = dropTree.SelectedNode = node;
                }
            }
        }

        /// <summary>
        /// Builds on a KeyAwareTreeView, as the base class requires, and seeds the tree's image
        /// list at scale 1; ScaleControl rebuilds it at the real scale.
        /// </summary>
        public FolderTreeComboBox() : base(new KeyAwareTreeView())
        {
            this._resM = new MultilingualResourcesManager(typeof(HyperlinkForm));
            this._iconPaths = new List<string>();
            this._iconWorker = new BackgroundWorker();
            _dpiScale = 1;
            this._iconWorker.WorkerReportsProgress = true;
            this._iconWorker.WorkerSupportsCancellation = true;
            this._iconWorker.DoWork += IconWorker_DoWork;
            this._iconWorker.RunWorkerCompleted += IconWorker_RunWorkerCompleted;
            DropTree.NodeMouseClick += DropTree_NodeMouseClick;
            DropTree.MouseMove += DropTree_MouseMove;
            DropTree.KeyDown += DropTree_KeyDown;
            this._imageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit, TransparentColor = Color.Transparent };
            FolderListView.InitImageList(this._imageList, this._resM, _dpiScale);
            DropTree.ImageList = this._imageList;
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            _dpiScale = factor.Width;
            this._imageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit, TransparentColor = Color.Transparent };
            FolderListView.InitImageList(this._imageList, this._resM, _dpiScale);
            DropTree.ImageList = this._imageList;
        }

        /// <summary>
        /// Enter commits the node under the mouse, not the keyboard selection. With no hovered
        /// node, only the highlight is cleared.
        /// </summary>
        private void DropTree_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                if (DropTree.SelectedNode != null)
                {
                    SetNodeHighlight(DropTree.SelectedNode, false);
                }
                if (this.hoverNode != null)
                {
                    DropTree.SelectedNode = this.hoverNode;
                    SelectNode(this.hoverNode);
                    CurrentItem = this.hoverNode;
                }
            }
        }

        /// <summary>
        /// Moves the hover highlight to the node under the pointer and clears the committed node's
        /// highlight. Moving over empty space keeps the last hover node.
        /// </summary>
        private void DropTree_MouseMove(object sender, MouseEventArgs e)
        {
            if (SelectedNode != null)
            {
                SetNodeHighlight(SelectedNode, false);
            }
            TreeNode node = DropTree.GetNodeAt(e.Location);
            if (node != null)
            {
                if (this.hoverNode != null)
                {
                    SetNodeHighlight(this.hoverNode, false);
                }
                SetNodeHighlight(node, true);
                this.hoverNode = node;
            }
        }

        /// <summary>
        /// A click commits the node. SelectNode raises SelectedNodeChanged when the tree already
        /// had a selection, CurrentItem shows the node, and the popup is hidden.
        /// </summary>
        private void DropTree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (DropTree.SelectedNode != null)
            {
                SetNodeHighlight(DropTree.SelectedNode, false);
            }
            if (DropTree.SelectedNode != null)
            {
                SelectNode(e.Node);
            }
            CurrentItem = e.Node;
            HideDropDown();
        }

        /// <summary>
        /// Adds one node per qualifying subfolder, with its full path as ImageKey, and queues that
        /// path for an icon. System folders are skipped, hidden ones need includeHidden, and
        /// readOnlyOnly keeps only read-only folders. A missing folder adds nothing. Each node's
        /// Tag is the node itself, so GetNodePath falls back to the node's Text.
        /// </summary>
        internal void AddSubfolders(TreeNode parent, string folderPath, bool includeHidden = true, bool readOnlyOnly = false)
        {
            if (!Directory.Exists(folderPath))
            {
                return;
            }
            foreach (string subFolder in Directory.GetDirectories(folderPath))
            {
                DirectoryInfo info = new DirectoryInfo(subFolder);
                FileAttributes attributes = info.Attributes;
                if ((attributes & FileAttributes.System) == 0)
                {
                    if (includeHidden || (attributes & FileAttributes.Hidden) == 0)
                    {
                        if (!readOnlyOnly || (attributes & FileAttributes.ReadOnly) != 0)
                        {
                            TreeNode node = new TreeNode(info.Name) { ImageKey = info.FullName, SelectedImageKey = info.FullName };
                            node.Tag = node;
                            parent.Nodes.Add(node);
                            this._iconPaths.Add(info.FullName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a node keyed by folderPath. An existing drive root such as D:\ with a volume
        /// label Data gets the text Data (D:), and its Tag keeps the root path. Other existing
        /// folders show their last segment, and anything else, such as a virtual-location label,
        /// shows the string unchanged with no Tag. The path is queued for its icon.
        /// </summary>
        private TreeNode CreateNode(string folderPath, string volumeLabel = null)
        {
            string displayText = folderPath;
            string tagPath = null;
            if (Directory.Exists(folderPath))
            {
                if (folderPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    if (volumeLabel != null)
                    {
                        tagPath = folderPath;
                        displayText = __UpdateSelectedPathFormat(folderPath, volumeLabel);
                    }
                }
                else
                {
                    displayText = Path.GetFileName(folderPath);
                }
            }
            TreeNode node = new TreeNode(displayText) { ImageKey = folderPath, SelectedImageKey = folderPath, Tag = tagPath };
            this._iconPaths.Add(folderPath);
            return node;
        }

        /// <summary>
        /// Returns the path stored in Tag on drive nodes; otherwise returns the node text.
        /// </summary>
        private string GetNodePath(TreeNode node)
        {
            string tagPath = node.Tag as string;
            if (tagPath == null)
            {
                return node.Text;
            }
            return tagPath;
        }

        /// <summary>
        /// Shows a target in the tree. A target already present, matched by ImageKey, is selected
        /// in place, after pruning the previous target's branch when the new node lies outside it.
        /// Otherwise the tree is rebuilt from the Desktop root and a branch is created down to the
        /// target folder. The node to select waits in _targetNode until the icon load finishes, and
        /// the icon worker is restarted in both cases.
        /// </summary>
        internal void ExpandToFolder(TreeNode target)
        {
            this._targetNode = null;
            TreeNode found = FindNode(dropTree.Nodes, target);
            this._iconWorker.CancelAsync();
            // Waits for the cancelled icon worker to finish before the tree or _iconPaths is
            // changed and the worker is started again below. DoWork enumerates _iconPaths, and its
            // Invoke calls need this thread to keep pumping messages.
            while (this._iconWorker.IsBusy)
            {
                Application.DoEvents();
            }
            if (found != null)
            {
                if (this._lastBranchNode != null && !IsWithinBranch(found, this._lastBranchNode))
                {
                    // Level 2 is the depth of the drive nodes under Desktop and This PC. A
                    // recorded branch deeper than that is passed to the root collection's Remove;
                    // a drive-level branch is kept but loses its children.
                    if (this._lastBranchNode.Level > 2)
                    {
                        dropTree.Nodes.Remove(this._lastBranchNode);
                    }
                    else if (this._lastBranchNode.Level == 2)
                    {
                        this._lastBranchNode.Nodes.Clear();
                    }
                }
                // The CurrentItem setter selects the node in place without raising
                // SelectedNodeChanged.
                CurrentItem = found;
                dropTree.ExpandAll();
            }
            else
            {
                // The path comes from ImageKey when present, otherwise from Text, because nodes
                // made from a bare path have only Text. A file path is reduced to its folder
                // before it is split on backslashes.
                string targetPath = string.IsNullOrEmpty(target.ImageKey) ? target.Text : target.ImageKey;
                this._iconPaths.Clear();
                RootNodes.Clear();
                string[] pathParts = null;
                if (!string.IsNullOrEmpty(targetPath))
                {
                    if (File.Exists(targetPath))
                    {
                        FileAttributes attributes = File.GetAttributes(targetPath);
                        if ((attributes & FileAttributes.Directory) != FileAttributes.Directory)
                        {
                            targetPath = Directory.GetParent(targetPath).FullName;
                        }
                    }
                    pathParts = targetPath.Split('\\');
                }
                string folderKey = this._resM.GetString("Desktop");
                TreeNode desktopNode = CreateNode(folderKey);
                RootNodes.Add(desktopNode);
                // When the target names a virtual location, its ImageKey is set to that label so
                // the ImageKey comparison in FindNode can match the node just created.
                if (folderKey == target.Text)
                {
                    target.ImageKey = target.Text;
                }
                folderKey = this._resM.GetString("ThisPC");
                TreeNode thisPcNode = CreateNode(folderKey);
                desktopNode.Nodes.Add(thisPcNode);
                if (folderKey == target.Text)
                {
                    target.ImageKey = target.Text;
                }
                folderKey = Directory.GetParent(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)).FullName;
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    folderKey = Directory.GetParent(folderKey).ToString();
                }
                // This PC lists only the read-only folders of the profile folder, then the drive
                // roots; a drive whose label cannot be read is skipped.
                AddSubfolders(thisPcNode, folderKey, false, true);
                foreach (DriveInfo drive in DriveInfo.GetDrives())
                {
                    try
                    {
                        thisPcNode.Nodes.Add(CreateNode(drive.Name, drive.VolumeLabel));
                    }
                    catch
                    {
                    }
                }
                desktopNode.Nodes.Add(CreateNode(folderKey));
                folderKey = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Microsoft\Windows\Libraries");
                desktopNode.Nodes.Add(CreateNode(folderKey));
                folderKey = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                AddSubfolders(desktopNode, folderKey, true, false);

                // The Desktop root stays the choice when no target path was given.
                TreeNode nodeToSelect = desktopNode;
                if (pathParts != null)
                {
                    bool foundInTree = true;
                    found = FindNode(desktopNode.Nodes, target);
                    if (found == null && !string.IsNullOrEmpty(GetNodePath(target)))
                    {
                        // When the target is not in the base tree, the drive root is found by its
                        // ImageKey. A first part such as D: gets its separator back so it matches
                        // D:\.
                        found = FindNodeByKey(desktopNode, pathParts[0].EndsWith(":") ? pathParts[0] + "\\" : pathParts[0]);
                        foundInTree = false;
                    }
                    this._lastBranchNode = found;
                    if (foundInTree)
                    {
                        nodeToSelect = found;
                    }
                    else if (found != null)
                    {
                        string currentPath = GetNodePath(found);
                        // A drive-root target splits into D: and an empty part, so the drive node
                        // itself is selected.
                        if (pathParts.Length == 2 && string.IsNullOrEmpty(pathParts[1]))
                        {
                            nodeToSelect = found;
                        }
                        else
                        {
                            // Otherwise one node is created for each remaining part under the
                            // drive node. For D:\work\links the loop adds D:\work and then
                            // D:\work\links, which is selected.
                            for (int index = 1; index < pathParts.Length; index++)
                            {
                                if (currentPath.EndsWith("\\"))
                                {
                                    currentPath += pathParts[index];
                                }
                                else
                                {
                                    currentPath = currentPath + "\\" + pathParts[index];
                                }
                                TreeNode child = CreateNode(currentPath);
                                found.Nodes.Add(child);
                                if (index == pathParts.Length - 1)
                                {
                                    nodeToSelect = child;
                                    break;
                                }
                                found = child;
                            }
                        }
                    }
                }
                this._targetNode = nodeToSelect;
            }
            this.Refresh();
            Application.DoEvents();
            // The finished worker leads to OnIconsLoaded, which applies _targetNode.
            this._iconWorker.RunWorkerAsync();
        }

        private void IconWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Invoke(new MethodInvoker(OnIconsLoaded));
        }

        /// <summary>
        /// True when branch is the node itself or one of its ancestors.
        /// </summary>
        private static bool IsWithinBranch(TreeNode node, TreeNode branch)
        {
            for (TreeNode current = node; current != null; current = current.Parent)
            {
                if (current == branch)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Looks for a node under parent whose ImageKey equals key, using a case-sensitive
        /// current-culture comparison. Each level is checked before the search goes down into its
        /// branches in order.
        /// </summary>
        private TreeNode FindNodeByKey(TreeNode parent, string key)
        {
            var branches = new List<TreeNode>();
            foreach (TreeNode node in parent.Nodes)
            {
                if (node.ImageKey.Equals(key, StringComparison.CurrentCulture))
                {
                    return node;
                }
                if (node.Nodes.Count > 0)
                {
                    branches.Add(node);
                }
            }
            foreach (TreeNode branch in branches)
            {
                TreeNode found = FindNodeByKey(branch, key);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Fetches missing icons on the worker thread and adds each one to the image list through
        /// Invoke. A cancellation request stops the loop before the next path.
        /// </summary>
        private void IconWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            bool isSmall = _dpiScale == 1;
            foreach (string iconPath in this._iconPaths)
            {
                if (this._iconWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                if (!this._imageList.Images.ContainsKey(iconPath))
                {
                    Icon icon = NativeMethods2.GetIcon(iconPath, isSmall);
                    if (icon != null)
                    {
                        if (InvokeRequired)
                        {
                            Invoke(new MethodInvoker(() => this._imageList.Images.Add(iconPath, icon)));
                        }
                        else
                        {
                            this._imageList.Images.Add(iconPath, icon);
                        }
                    }
                }
            }
        }

        public override object ToItem(TreeNode node)
        {
            return node;
        }

        /// <summary>
        /// Two nulls match and a single null does not. Otherwise TreeNodes match on equal ImageKey,
        /// so a node matches any tree node keyed with the same path or label, whatever its text.
        /// </summary>
        protected override bool IsSameItem(object first, object second)
        {
            if (first != null && second != null)
            {
                TreeNode firstNode = first as TreeNode;
                return firstNode != null && firstNode.ImageKey == ((TreeNode)second).ImageKey;
            }
            if (first == null && second == null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Attaches the filled image list, expands the tree and selects the node chosen by
        /// ExpandToFolder. When _targetNode is null the CurrentItem setter ignores it, and the
        /// current selection stays.
        /// </summary>
        private void OnIconsLoaded()
        {
            DropTree.ImageList = this._imageList;
            DropTree.ExpandAll();
            CurrentItem = this._targetNode;
            this.Refresh();
            this._targetNode = null;
        }
    }

    /// <summary>
    /// Tree used inside the popup. WS_EX_COMPOSITED double-buffers painting of the window and its
    /// children, and WS_EX_NOACTIVATE keeps clicks on it from activating its window.
    /// </summary>
    internal class KeyAwareTreeView : TreeView
    {
        private const int WS_EX_COMPOSITED = 0x02000000;
        private const int WS_EX_NOACTIVATE = 0x08000000;

        public event EventHandler<Keys> KeyPressed;

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                createParams.ExStyle |= WS_EX_COMPOSITED;
                createParams.ExStyle |= WS_EX_NOACTIVATE;
                return createParams;
            }
        }

        public void RaiseKeyPressed(Keys keyData)
        {
            var handler = KeyPressed;
            if (handler != null)
            {
                handler(this, keyData);
            }
        }

        /// <summary>
        /// Alt+Up and Alt+Down are reported through KeyPressed and consumed, which lets the combo
        /// toggle the popup from inside the tree; other keys get normal dialog-key handling.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == (Keys.Alt | Keys.Up) || keyData == (Keys.Alt | Keys.Down))
            {
                RaiseKeyPressed(keyData);
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }
    }

    public delegate void NodeChangedHandler(object sender, NodeChangedEventArgs e);

    #endregion
    #region handle event zone
    /// <summary>
    /// Connects the views to the address box. The handlers on _tabStripView run after the list's
    /// own handlers for the same events, which its constructor attached.
    /// </summary>
    private void InitRegEvent()
    {
        this._tabStripView.SelectedIndexChanged += new System.EventHandler(this.TabStripView_SelectedIndexChanged);
        this._fileListView.SelectedIndexChanged += new System.EventHandler(this.FileListView_SelectedIndexChanged);
        this._tabStripView.ItemActivate += new System.EventHandler(this.TabStripView_tvItemActive);
        this._cmbFileFolder.SelectedNodeChanged += new NodeChangedHandler(this.CmbFileFolder_ItemSelected);
        this._cmbAddress.TextChanged += new System.EventHandler(this.CmbAddress_TextChanged);
        this._fileListView.ItemActivate += new System.EventHandler(this.FileListView_ItemActivate);
    }

    /// <summary>
    /// Copies a picked recent file into the address box and clears the bookmark flag. The localized
    /// This PC and Desktop labels clear the address instead.
    /// </summary>
    private void FileListView_SelectedIndexChanged(object sender, EventArgs e)
    {
        this.isBookmarkLink = false;
        this._fileListView.Columns[0].Width = this._fileListView.ClientRectangle.Width - 1;
        ListViewItem selectedItem = null;
        if (this._fileListView.SelectedItems != null && this._fileListView.SelectedItems.Count > 0)
        {
            selectedItem = this._fileListView.SelectedItems[0];
        }
        if (selectedItem != null)
        {
            this._cmbAddress.Text = selectedItem.Text == this._resM.GetString("ThisPC") || selectedItem.Text == this._resM.GetString("Desktop") ? null : selectedItem.Text;
        }
    }

    /// <summary>
    /// Every change to the address text, whether typed or set by a handler here, updates both
    /// stored strings, enables OK only for non-empty text, and passes the text to the form as
    /// display text.
    /// </summary>
    private void CmbAddress_TextChanged(object sender, EventArgs e)
    {
        this._initAddressStr = this._initUriStr = this._cmbAddress.Text;
        this._hyperlinkForm.SetOkEnabled(!string.IsNullOrEmpty(this._cmbAddress.Text));
        this._hyperlinkForm.SetDisplayText(this._cmbAddress.Text, true);
    }

    /// <summary>
    /// Activating a recent file puts its text in the address box and clicks the form's accept
    /// button.
    /// </summary>
    private void FileListView_ItemActivate(object sender, EventArgs e)
    {
        if (this._fileListView.SelectedItems != null)
        {
            this._cmbAddress.Text = this._fileListView.SelectedItems[0].Text;
            this._hyperlinkForm.AcceptButton.PerformClick();
        }
    }

    /// <summary>
    /// Runs when the tree commits a new node. The up button is disabled at the root, the folder
    /// list loads the node's ImageKey path or label, and the tree is brought to the node.
    /// </summary>
    private void CmbFileFolder_ItemSelected(object sender, NodeChangedEventArgs e)
    {
        this._btnUpOneFolder.Enabled = !(e.NewNode == this._cmbFileFolder.DropTree.Nodes[0]);
        this._UpdatePageView(e.NewNode.ImageKey);
        this._UpdateTreeView(e.NewNode);
    }

    /// <summary>
    /// Mirrors the list's CurrentPath into the address box, leaving it empty for the This PC and
    /// Desktop labels.
    /// </summary>
    private void TabStripView_SelectedIndexChanged(object sender, EventArgs e)
    {
        this.isBookmarkLink = false;
        var test = this._tabStripView.CurrentPath;

        this._cmbAddress.Text = test == _resM.GetString("ThisPC") || test == _resM.GetString("Desktop") ? null : test;
    }

    /// <summary>
    /// Moves to the parent of the tree's selected node, or to the root when there is none; reaching
    /// the root disables the button.
    /// </summary>
    private void BtnAddOneFolderUp_Click(object sender, EventArgs e)
    {
        TreeNode parentNode = null;
        if (this._cmbFileFolder.DropTree.SelectedNode != null && this._cmbFileFolder.DropTree.SelectedNode.Parent != null)
        {
            parentNode = this._cmbFileFolder.DropTree.SelectedNode.Parent;
        }
        else
        {
            parentNode = this._cmbFileFolder.DropTree.Nodes[0];
        }
        this._btnUpOneFolder.Enabled = !(parentNode == this._cmbFileFolder.DropTree.Nodes[0]);

        this._UpdatePageView(parentNode.ImageKey);
        this._UpdateTreeView(parentNode);

    }
    /// <summary>
    /// An activated file goes into the address box and is accepted at once. For a folder or virtual
    /// label, which the list has already loaded, the tree is brought to it, the up button is
    /// enabled and the tree's committed node gets a fixed back colour.
    /// </summary>
    private void TabStripView_tvItemActive(object sender, EventArgs e)
    {
        var test = this._tabStripView.CurrentPath;
        if (!string.IsNullOrEmpty(test) && File.Exists(test))
        {
            FileAttributes attributes = File.GetAttributes(test);
            if ((attributes & FileAttributes.Directory) != FileAttributes.Directory)
            {
                this._cmbAddress.Text = test;
                this._hyperlinkForm.AcceptButton.PerformClick();
                return;
            }
        }
        this._UpdateTreeView(new TreeNode(test));
        this._btnUpOneFolder.Enabled = true;
        if (this._cmbFileFolder.SelectedNode != null)
        {
            this._cmbFileFolder.SelectedNode.BackColor = Color.FromArgb(0, 120, 215);
        }
        this._cmbAddress.Text = test == this._resM.GetString("ThisPC") || test == this._resM.GetString("Desktop") ? null : test;
    }
    /// <summary>
    /// Index 0 shows the folder browser and its look-in controls; index 1 shows the recent-files
    /// list and hides them. Focus returns to the address box in either case.
    /// </summary>
    private void TsLookIn_SelectedIndexChanged(object sender, EventArgs e)
    {
        switch (this._tsLookIn.SelectedIndex)
        {
            case 0:
                this._tabStripView.Visible = true;
                this._fileListView.Visible = false;
                this._lblLookIn.Visible = true;
                this._cmbFileFolder.Visible = true;
                this._btnUpOneFolder.Visible = true;
                break;
            case 1:
                this._tabStripView.Visible = false;
                this._fileListView.Visible = true;
                this._lblLookIn.Visible = false;
                this._cmbFileFolder.Visible = false;
                this._btnUpOneFolder.Visible = false;
                break;
        }
        this._cmbAddress.Focus();
    }

    /// <summary>
    /// Opens a file dialog at the list's current path. FilterIndex is one-based, so 2 selects the
    /// second filter in the localized filter string. On OK the chosen file's folder becomes the
    /// list's root, both views move there, and the address box gets the full file path.
    /// </summary>
    private void BtnAddBrow4File_Click(object sender, EventArgs e)
    {
        using (var dialog = new System.Windows.Forms.OpenFileDialog())
        {
            dialog.InitialDirectory = this._tabStripView.CurrentPath;
            dialog.Filter = this._resM.GetString("OpenFileDlgFilter");
            dialog.FilterIndex = 2;
            dialog.RestoreDirectory = true;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                DirectoryInfo pathInfo = Directory.GetParent(dialog.FileName);
                if(pathInfo!=null)
                {
                    this._tabStripView.RootFolder = pathInfo.FullName;
                    this._UpdatePageView(pathInfo.FullName);
                    this._UpdateTreeView(new TreeNode(pathInfo.FullName));
                    this._cmbAddress.Text = dialog.FileName;
                }
            }
        }
    }
    /// <summary>
    /// Formats a drive entry from its label and root by dropping the trailing separator: D:\ with
    /// the label Data gives Data (D:).
    /// </summary>
    private static string __UpdateSelectedPathFormat(string filename, string fixStr)
    {
        return fixStr + @" (" + filename.Substring(0,filename.Length-1) + @")";
    }
    /// <summary>
    /// Sets the address to a place inside a workbook, and refuses URI addresses with an error
    /// message. When the dialog succeeds, an external place becomes # plus the place. A place in
    /// this workbook becomes # plus a reference that LinkDocumentControl.NormalizeReference builds
    /// from the host sheet, its active cell and the chosen place.
    /// </summary>
    private void BtnAddRemvoeBookmark_Click(object sender, System.EventArgs e)
    {
        SpreadWorksheet2 sheet = this._hyperlinkForm.HostSheet;
        if (HyperlinkForm.IsUriAddress(this._initAddressStr))
        {
            MessageBox.Show(this._resM.GetString("HyperLinkForm_LinkDocumentControl_ErrorNoBookmark"), this._hyperlinkForm.Spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }
        using (var _dlg = new SelectPlaceInDocument(sheet, true))
        {
            _dlg.StartPosition = FormStartPosition.CenterParent;
            _dlg.Tag = this;
            if (_dlg.ShowDialog(this) == DialogResult.OK)
            {
                int _row1, _col1;

                this.isBookmarkLink = true;

                sheet.View.GetActiveCell(out _row1, out _col1);
                if (_dlg.IsExternalLink)
                {
                    this._cmbAddress.Text = @"#" + _dlg.SelectedPlace;
                    return;
                }
                string currentWorksheetName = LinkDocumentControl.NormalizeReference(sheet, _row1, _col1, _dlg.SelectedPlace);
                // Assigning the text runs CmbAddress_TextChanged first, and then the same value is
                // stored in _initAddressStr.
                this._initAddressStr = this._cmbAddress.Text = @"#" + currentWorksheetName;
            }
        }
    }
    #endregion
}
