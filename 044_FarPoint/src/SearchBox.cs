/*
 * Provides a search field: a borderless TextBox with a localized cue banner inside a bordered
 * two-column table. The narrow second column shows either a search icon or a clear button. Typing
 * shows the clear button whenever the text is not empty, and the button's VisibleChanged handler
 * hides the icon in turn, so only one of the two is visible at a time. The control's own Text
 * follows the textbox. The clear button and Escape both empty the box, and Focused reports the
 * textbox's focus.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FarPoint.Win.Spread;

internal class SearchBox : Control
{
    private PictureBox pictureBox1;
    private Button btnClear;
    private TextBox txtSearch;

    internal TextBox SearchText
    {
        get { return this.txtSearch; }
    }

    [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
    private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, uint wParam, [MarshalAs(UnmanagedType.LPWStr)] string lParam);

    private uint cueBannerMessage = 0x1501;//EM_SETCUEBANNER;

    public SearchBox()
    {
        TableLayoutPanel tableLayoutPanel1 = new TableLayoutPanel();

        this.btnClear = new Button();
        this.pictureBox1 = new PictureBox();
        this.txtSearch = new TextBox();
        this.SuspendLayout();
        tableLayoutPanel1.SuspendLayout();
        // 
        // pictureBox1
        // 
        this.pictureBox1.Size = new Size(18, 18);
        this.pictureBox1.Margin = new Padding(1);
        this.pictureBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
        this.pictureBox1.BackgroundImageLayout = ImageLayout.Zoom;

        this.pictureBox1.BackgroundImage =
           new System.Drawing.Bitmap(
              typeof(FarPoint.Win.Spread.RalraNo).Assembly.GetManifestResourceStream(
                 "FarPoint.Win.Spread.SpreadResources.Search.ico"));

        // 
        // btnClear
        // 
        this.btnClear.Size = new Size(18, 18);
        this.btnClear.Margin = new Padding(1);
        this.btnClear.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
        this.btnClear.BackgroundImageLayout = ImageLayout.Zoom;
        this.btnClear.Visible = false;
        this.btnClear.FlatStyle = FlatStyle.Flat;
        this.btnClear.FlatAppearance.BorderSize = 0;
        this.btnClear.UseVisualStyleBackColor = true;

        this.btnClear.BackgroundImage =
           new System.Drawing.Bitmap(
              typeof(FarPoint.Win.Spread.RalraNo).Assembly.GetManifestResourceStream(
                 "FarPoint.Win.Spread.SpreadResources.Close.ico"));

        // 
        // txtSearch
        // 
        this.txtSearch.Dock = DockStyle.Fill;

        // 
        // tableLayoutPanel1
        // 
        tableLayoutPanel1.Dock = DockStyle.Fill;
        tableLayoutPanel1.BorderStyle = BorderStyle.FixedSingle;
        tableLayoutPanel1.AutoSize = true;
        // The first column takes all remaining width; the second is a fixed 20 pixels, which fits
        // an 18-pixel icon or button plus its 1-pixel margins on each side.
        tableLayoutPanel1.ColumnCount = 2;
        tableLayoutPanel1.RowCount = 1;
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
        tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        tableLayoutPanel1.Controls.Add(this.txtSearch, 0, 0);
        tableLayoutPanel1.Controls.Add(this.pictureBox1, 1, 0);
        tableLayoutPanel1.Controls.Add(this.btnClear, 1, 0);

        this.TabStop = false;
        this.txtSearch.BorderStyle = BorderStyle.None;
        this.Controls.Add(tableLayoutPanel1);

        tableLayoutPanel1.ResumeLayout(false);
        tableLayoutPanel1.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

        // The cue banner is shown while the textbox is empty. A wParam of 0 hides it once the
        // textbox has focus, and reading Handle creates the textbox's window so the message has a
        // target.
        SendMessage(this.txtSearch.Handle, this.cueBannerMessage, 0, LocalizedStrings.m_ae("ContextMenuTree.Search"));
        this.BackColor = System.Drawing.SystemColors.Window;
        //Events
        this.txtSearch.TextChanged += new EventHandler(this.TxtSearch_TextChanged);
        this.btnClear.Click += new EventHandler(this.BtnClear_Click);
        this.btnClear.VisibleChanged += new EventHandler(this.BtnClear_VisibleChanged);
    }

    /// <summary>
    /// Cleans up resources.
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
        //Detach events
        if (disposing)
        {
            // The handlers are detached only when disposing is true, mirroring the three
            // subscriptions made in the constructor.
            this.txtSearch.TextChanged -= new EventHandler(this.TxtSearch_TextChanged);
            this.btnClear.Click -= new EventHandler(this.BtnClear_Click);
            this.btnClear.VisibleChanged -= new EventHandler(this.BtnClear_VisibleChanged);
        }
        base.Dispose(disposing);
    }

    private void TxtSearch_TextChanged(object sender, EventArgs e)
    {
        this.btnClear.Visible = !string.IsNullOrEmpty(this.txtSearch.Text);
        // The control's Text mirrors the textbox, so owners can read or watch SearchBox.Text
        // without reaching into the textbox.
        Text = this.txtSearch.Text;
    }

    private void BtnClear_VisibleChanged(object sender, EventArgs e)
    {
        // The icon and the clear button share the second column, so showing one hides the other.
        this.pictureBox1.Visible = !this.btnClear.Visible;
    }

    private void BtnClear_Click(object sender, EventArgs e)
    {
        // Emptying the text raises TextChanged, which hides the clear button and so brings the
        // search icon back.
        this.txtSearch.Text = string.Empty;

        // Focus goes back to the textbox so the user can type a new search straight away.
        this.txtSearch.Focus();
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Escape resets the text and returns true, which ends processing of the key so it does not
        // go on to the form's own key handling.
        if (keyData == Keys.Escape)
        {
            this.txtSearch.ResetText();
            return true;
        }

        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Reports the textbox's focus, because the outer control has TabStop off and input goes to the
    /// textbox.
    /// </summary>
    public override bool Focused
    {
        get
        {
            return this.txtSearch.Focused;
        }
    }

}
