using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Dialogs;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;

/// <summary>
/// The insert/edit hyperlink dialog of the grid. It edits the hyperlink of the selected drawing
/// object or, without one, of the active cell of the selection. The link goes to an existing file
/// or web page, a place in this workbook or an e-mail address, each chosen on its own page; the
/// text to display and the screen tip are common to all three. OK writes the link (and shows the
/// text to display in an empty cell), Remove Link takes it away.
/// </summary>
internal class HyperlinkForm : Form, IShapeSource
{
    private readonly SpreadWorksheet2 hostSheet;
    private readonly IRange targetRange;
    private readonly Shape targetShape;
    private readonly Hyperlink hyperlink;
    private readonly FarPoint.MultilingualResourcesManager resources;

    private FileLinkPickerControl filePage;
    private LinkDocumentControl placePage;
    private LinkEmailAddressControl mailPage;
    private Control currentPage;

    private TableLayoutPanel mainLayout;
    private FlowLayoutPanel linkKinds;
    private RadioButton rbFile;
    private RadioButton rbPlace;
    private RadioButton rbMail;
    private Label lblDisplay;
    private TextBox txtDisplay;
    private Label lblScreenTip;
    private TextBox txtScreenTip;
    private Panel pagePanel;
    private FlowLayoutPanel buttons;
    private Button btnOk;
    private Button btnCancel;
    private Button btnRemove;

    // True while the display text follows the link the page shows; typing in the box stops it.
    private bool displayFollowsLink = true;
    private bool settingDisplay;

    public HyperlinkForm(Worksheet sheet)
    {
        hostSheet = (SpreadWorksheet2)sheet;
        resources = new FarPoint.MultilingualResourcesManager(typeof(HyperlinkForm));
        // A selected drawing object takes precedence over the cell selection, as in the place
        // picker; only the first selected object is edited.
        if (hostSheet.Drawing.ContainsSelectedDrawingObjects)
        {
            targetShape = hostSheet.Drawing.SelectedDrawingObjects[0];
            hyperlink = targetShape.GetHyperlink();
        }
        else
        {
            targetRange = hostSheet.Selection;
            int row, column;
            hostSheet.View.GetActiveCell(out row, out column);
            hyperlink = hostSheet.GetHyperlink(row, column);
        }

        InitializeComponent();
        LocalizeComponent();
        btnRemove.Visible = hyperlink != null;
        if (hyperlink != null)
        {
            txtDisplay.Text = hyperlink.TextToDisplay ?? string.Empty;
            txtScreenTip.Text = hyperlink.ScreenTip ?? string.Empty;
            displayFollowsLink = string.IsNullOrEmpty(txtDisplay.Text);
        }
        else if (targetRange != null && !string.IsNullOrEmpty(targetRange.Text))
        {
            // An existing cell text is what the link shows until the user changes it.
            txtDisplay.Text = targetRange.Text;
            displayFollowsLink = false;
        }

        if (targetShape != null)
        {
            // A shape shows no text of the link.
            txtDisplay.Enabled = false;
        }
    }

    SpreadWorksheet2 IShapeSource.ShapeAnchor => hostSheet;

    IRange IShapeSource.TargetRange => targetRange;

    Shape IShapeSource.Shape => targetShape;

    Hyperlink IShapeSource.Hyperlink => hyperlink;

    /// <summary>
    /// The sheet the link is placed on.
    /// </summary>
    internal SpreadWorksheet2 HostSheet => hostSheet;

    /// <summary>
    /// The grid the sheet belongs to.
    /// </summary>
    internal RalraNo Spread => hostSheet.WorkbookImpl.spreadControl;

    /// <summary>
    /// The text to display. Null empties it.
    /// </summary>
    internal string LinkText
    {
        get
        {
            return txtDisplay.Text;
        }
        set
        {
            SetDisplayText(value ?? string.Empty, false);
        }
    }

    internal bool OkEnabled
    {
        get { return btnOk.Enabled; }
        set { btnOk.Enabled = value; }
    }

    internal void SetOkEnabled(bool enabled)
    {
        OkEnabled = enabled;
    }

    /// <summary>
    /// Shows text as the text to display. With fromLink, the text is the link a page shows, and
    /// replaces the display text only while the user has not typed one of their own.
    /// </summary>
    internal void SetDisplayText(string text, bool fromLink)
    {
        if (fromLink && !displayFollowsLink)
        {
            return;
        }

        settingDisplay = true;
        txtDisplay.Text = text ?? string.Empty;
        settingDisplay = false;
    }

    /// <summary>
    /// Whether an address is an internet address with a scheme (http://..., ftp://..., mailto:...)
    /// and not a file on this machine or a network share.
    /// </summary>
    internal static bool IsUriAddress(string address)
    {
        if (string.IsNullOrEmpty(address))
        {
            return false;
        }

        Uri uri;
        if (!Uri.TryCreate(address.Trim(), UriKind.Absolute, out uri))
        {
            return false;
        }

        return !uri.IsFile && !uri.IsUnc;
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        // The page of the existing link opens: a mailto address, a place in this workbook (no
        // address, only a sub-address), else a file or web page.
        string address = hyperlink != null ? hyperlink.Address : null;
        if (address != null && address.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase))
        {
            rbMail.Checked = true;
        }
        else if (hyperlink != null && string.IsNullOrEmpty(address) && !string.IsNullOrEmpty(hyperlink.SubAddress))
        {
            rbPlace.Checked = true;
        }
        else
        {
            rbFile.Checked = true;
        }
    }

    private void ShowPage(Control page)
    {
        if (currentPage == page)
        {
            return;
        }

        pagePanel.SuspendLayout();
        if (currentPage != null)
        {
            currentPage.Visible = false;
        }

        if (page.Parent != pagePanel)
        {
            page.Dock = DockStyle.Fill;
            pagePanel.Controls.Add(page);
        }

        page.Visible = true;
        currentPage = page;
        pagePanel.ResumeLayout(true);
    }

    private void OnKindChanged(object sender, EventArgs e)
    {
        RadioButton rb = sender as RadioButton;
        if (rb == null || !rb.Checked)
        {
            return;
        }

        string address = hyperlink != null ? hyperlink.Address : null;
        if (rb == rbFile)
        {
            bool first = filePage == null;
            if (first)
            {
                filePage = new FileLinkPickerControl(this);
            }

            ShowPage(filePage);
            if (first)
            {
                string link = hyperlink != null && (address == null || !address.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase)) ? hyperlink.NavigationAddress : null;
                filePage.InitData(link, link);
            }

            SetOkEnabled(!string.IsNullOrEmpty(filePage.LinkAddress));
        }
        else if (rb == rbPlace)
        {
            if (placePage == null)
            {
                placePage = new LinkDocumentControl(this, false);
            }

            ShowPage(placePage);
        }
        else
        {
            bool first = mailPage == null;
            if (first)
            {
                mailPage = new LinkEmailAddressControl(this);
            }

            ShowPage(mailPage);
            if (first && address != null && address.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase))
            {
                string mail = address.Substring("mailto:".Length);
                string subject = string.Empty;
                int query = mail.IndexOf("?subject=", StringComparison.OrdinalIgnoreCase);
                if (query >= 0)
                {
                    subject = Uri.UnescapeDataString(mail.Substring(query + "?subject=".Length));
                    mail = mail.Substring(0, query);
                }

                mailPage.LoadAddress(mail, subject, address);
            }

            SetOkEnabled(!string.IsNullOrEmpty(mailPage.EmailAddress));
        }
    }

    private void OnDisplayTextChanged(object sender, EventArgs e)
    {
        if (!settingDisplay)
        {
            // Text typed by the user is kept; an emptied box follows the link again.
            displayFollowsLink = string.IsNullOrEmpty(txtDisplay.Text);
        }
    }

    /// <summary>
    /// Builds the link of the current page; false when the page holds no usable link (the
    /// reasons are shown to the user).
    /// </summary>
    private bool TryBuildLink(out Hyperlink link)
    {
        link = new Hyperlink(targetShape != null ? HyperlinkType.Shape : HyperlinkType.Range);
        if (currentPage == filePage)
        {
            string address = filePage.LinkAddress;
            if (string.IsNullOrEmpty(address))
            {
                return false;
            }

            // "file#place" links a place in another file; "#place" one in this workbook.
            int hash = address.IndexOf('#');
            if (hash >= 0)
            {
                link.Address = hash > 0 ? address.Substring(0, hash) : null;
                link.SubAddress = address.Substring(hash + 1);
            }
            else
            {
                link.Address = address;
            }
        }
        else if (currentPage == placePage)
        {
            string url = null;
            string place;
            bool isName;
            if (!placePage.ValidateInput(ref url, out place, out isName))
            {
                MessageBox.Show(resources.GetString("HyperLinkForm_LinkDocumentControl_WarningReferenceNotValid"), Spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            link.SubAddress = place;
        }
        else if (currentPage == mailPage)
        {
            string mail = mailPage.BuildLink();
            if (string.IsNullOrEmpty(mail))
            {
                return false;
            }

            link.Address = mail;
        }
        else
        {
            return false;
        }

        link.ScreenTip = string.IsNullOrEmpty(txtScreenTip.Text) ? null : txtScreenTip.Text;
        string display = txtDisplay.Text;
        if (string.IsNullOrEmpty(display))
        {
            display = link.NavigationAddress;
        }

        link.TextToDisplay = display;
        return true;
    }

    private void OnOkClick(object sender, EventArgs e)
    {
        Hyperlink link;
        if (!TryBuildLink(out link))
        {
            DialogResult = DialogResult.None;
            return;
        }

        if (targetShape != null)
        {
            targetShape.Hyperlink = link;
        }
        else
        {
            int row, column;
            hostSheet.View.GetActiveCell(out row, out column);
            object value = hostSheet.GetValue(row, column);
            string oldText = hyperlink != null ? hyperlink.TextToDisplay : null;
            hostSheet.SetHyperlink(row, column, link);
            // The cell shows the text to display when it is empty or still shows the old link's
            // text; other contents stay.
            if (value == null || (value is string && (string)value == oldText) || (value is string && ((string)value).Length == 0))
            {
                hostSheet.SetValue(row, column, link.TextToDisplay);
            }
        }

        DialogResult = DialogResult.OK;
        Close();
    }

    private void OnRemoveClick(object sender, EventArgs e)
    {
        if (targetShape != null)
        {
            targetShape.Hyperlink = null;
        }
        else
        {
            int row, column;
            hostSheet.View.GetActiveCell(out row, out column);
            hostSheet.SetHyperlink(row, column, null);
        }

        DialogResult = DialogResult.OK;
        Close();
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // The pages' own shortcuts (Alt+letter) go to the page on show.
        if (currentPage == filePage && filePage != null && filePage.HandleShortcutKey(keyData))
        {
            return true;
        }

        if (currentPage == mailPage && mailPage != null && mailPage.HandleFocusKey(keyData))
        {
            return true;
        }

        return base.ProcessCmdKey(ref msg, keyData);
    }

    private void LocalizeComponent()
    {
        Text = resources.GetString("HyperLinkForm_Title");
        rbFile.Text = resources.GetString("HyperLinkForm_ExistingFileWebPage");
        rbPlace.Text = resources.GetString("HyperLinkForm_PlaceInThisDocument");
        rbMail.Text = resources.GetString("HyperLinkForm_EmailAddress");
        lblDisplay.Text = resources.GetString("HyperLinkForm_TextToDisplay");
        lblScreenTip.Text = resources.GetString("HyperLinkForm_ScreenTip");
        btnRemove.Text = resources.GetString("HyperLinkForm_RemoveLink");
        btnOk.Text = resources.GetString("OK");
        btnCancel.Text = resources.GetString("Cancel");
    }

    private void InitializeComponent()
    {
        mainLayout = new TableLayoutPanel();
        linkKinds = new FlowLayoutPanel();
        rbFile = new RadioButton();
        rbPlace = new RadioButton();
        rbMail = new RadioButton();
        lblDisplay = new Label();
        txtDisplay = new TextBox();
        lblScreenTip = new Label();
        txtScreenTip = new TextBox();
        pagePanel = new Panel();
        buttons = new FlowLayoutPanel();
        btnOk = new Button();
        btnCancel = new Button();
        btnRemove = new Button();
        mainLayout.SuspendLayout();
        linkKinds.SuspendLayout();
        buttons.SuspendLayout();
        SuspendLayout();

        mainLayout.ColumnCount = 3;
        mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120F));
        mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        mainLayout.RowCount = 4;
        mainLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        mainLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        mainLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        mainLayout.Controls.Add(lblDisplay, 1, 0);
        mainLayout.Controls.Add(txtDisplay, 2, 0);
        mainLayout.Controls.Add(lblScreenTip, 1, 1);
        mainLayout.Controls.Add(txtScreenTip, 2, 1);
        mainLayout.Controls.Add(linkKinds, 0, 0);
        mainLayout.SetRowSpan(linkKinds, 3);
        mainLayout.Controls.Add(pagePanel, 1, 2);
        mainLayout.SetColumnSpan(pagePanel, 2);
        mainLayout.Controls.Add(buttons, 0, 3);
        mainLayout.SetColumnSpan(buttons, 3);
        mainLayout.Dock = DockStyle.Fill;
        mainLayout.Padding = new Padding(6);
        mainLayout.Name = "mainLayout";

        linkKinds.FlowDirection = FlowDirection.TopDown;
        linkKinds.WrapContents = false;
        linkKinds.Dock = DockStyle.Fill;
        linkKinds.Controls.Add(rbFile);
        linkKinds.Controls.Add(rbPlace);
        linkKinds.Controls.Add(rbMail);
        linkKinds.Name = "linkKinds";
        RadioButton[] kinds = { rbFile, rbPlace, rbMail };
        string[] kindNames = { "rbFile", "rbPlace", "rbMail" };
        for (int i = 0; i < kinds.Length; i++)
        {
            kinds[i].Appearance = System.Windows.Forms.Appearance.Button;
            kinds[i].TextAlign = ContentAlignment.MiddleCenter;
            kinds[i].Size = new Size(108, 64);
            kinds[i].Name = kindNames[i];
            kinds[i].TabIndex = i;
            kinds[i].UseVisualStyleBackColor = true;
            kinds[i].CheckedChanged += OnKindChanged;
        }

        lblDisplay.Anchor = AnchorStyles.Left;
        lblDisplay.AutoSize = true;
        lblDisplay.Name = "lblDisplay";
        txtDisplay.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        txtDisplay.Name = "txtDisplay";
        txtDisplay.TabIndex = 3;
        txtDisplay.TextChanged += OnDisplayTextChanged;
        lblScreenTip.Anchor = AnchorStyles.Left;
        lblScreenTip.AutoSize = true;
        lblScreenTip.Name = "lblScreenTip";
        txtScreenTip.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        txtScreenTip.Name = "txtScreenTip";
        txtScreenTip.TabIndex = 4;

        pagePanel.Dock = DockStyle.Fill;
        pagePanel.Name = "pagePanel";
        pagePanel.TabIndex = 5;

        buttons.FlowDirection = FlowDirection.RightToLeft;
        buttons.AutoSize = true;
        buttons.Dock = DockStyle.Fill;
        buttons.Controls.Add(btnCancel);
        buttons.Controls.Add(btnOk);
        buttons.Controls.Add(btnRemove);
        buttons.Name = "buttons";
        btnOk.Name = "btnOk";
        btnOk.Size = new Size(80, 24);
        btnOk.TabIndex = 6;
        btnOk.UseVisualStyleBackColor = true;
        btnOk.Click += OnOkClick;
        btnCancel.DialogResult = DialogResult.Cancel;
        btnCancel.Name = "btnCancel";
        btnCancel.Size = new Size(80, 24);
        btnCancel.TabIndex = 7;
        btnCancel.UseVisualStyleBackColor = true;
        btnRemove.Name = "btnRemove";
        btnRemove.Size = new Size(100, 24);
        btnRemove.TabIndex = 8;
        btnRemove.UseVisualStyleBackColor = true;
        btnRemove.Click += OnRemoveClick;

        AcceptButton = btnOk;
        CancelButton = btnCancel;
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(680, 440);
        Controls.Add(mainLayout);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "HyperlinkForm";
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        buttons.ResumeLayout(false);
        linkKinds.ResumeLayout(false);
        mainLayout.ResumeLayout(false);
        mainLayout.PerformLayout();
        ResumeLayout(false);
    }
}
