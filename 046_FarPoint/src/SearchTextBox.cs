/*
 * Combines a borderless text box showing a cue banner, a search icon and a clear button in a
 * one-row table, and mirrors the typed text into this control's Text. Typing any text shows the
 * clear button, and its visibility change hides the icon. Emptying the text reverses both. The
 * clear button and Escape both empty the text, and Focused reports the focus of the inner text
 * box.
 */
using FarPoint.Win.Spread;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

internal class SearchTextBox : Control
{
    private PictureBox pictureBox1;
    private Button searchClose;
    private TextBox textBoxSearch;

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, uint wParam, [MarshalAs(UnmanagedType.LPWStr)] string lParam);
    /// <summary>
    /// Edit-control message that sets the grey hint shown while the box is empty. The constructor
    /// sends it through searchBoxTextCue.
    /// </summary>
    private const uint EM_SETCUEBANNER = 0x1501;

    internal TextBox InnerTextBox
    {
        get
        {
            return this.textBoxSearch;
        }
    }

    private uint searchBoxTextCue = EM_SETCUEBANNER;

    public SearchTextBox()
    {
        TableLayoutPanel tableLayoutPanelSearch = new TableLayoutPanel();
        this.searchClose = new Button();
        this.pictureBox1 = new PictureBox();
        this.textBoxSearch = new TextBox();
        // Layout is suspended while the children are set up, then resumed from inner to outer
        // before the handle-based call below.
        this.SuspendLayout();
        tableLayoutPanelSearch.SuspendLayout();
        //
        // PivotSheetSearchbox
        //
        this.pictureBox1.Size = new Size(18, 18);
        this.pictureBox1.Margin = new Padding(1);
        this.pictureBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
        this.pictureBox1.BackgroundImageLayout = ImageLayout.Zoom;
        this.pictureBox1.BackgroundImage = new Bitmap((typeof(RalraNo)).Assembly.GetManifestResourceStream("FarPoint.Win.Spread.SpreadResources.Search.ico"));
        this.searchClose.Size = new Size(18, 18);
        this.searchClose.Margin = new Padding(1);
        this.searchClose.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
        this.searchClose.BackgroundImageLayout = ImageLayout.Zoom;
        this.searchClose.Visible = false;
        this.searchClose.FlatStyle = FlatStyle.Flat;
        this.searchClose.FlatAppearance.BorderSize = 0;
        this.searchClose.UseVisualStyleBackColor = true;
        this.searchClose.BackgroundImage = new Bitmap((typeof(RalraNo)).Assembly.GetManifestResourceStream("FarPoint.Win.Spread.SpreadResources.Close.ico"));
        //
        // textBoxSearch
        //
        this.textBoxSearch.Dock = DockStyle.Fill;
        //
        // tableLayoutPanelSearch
        //
        tableLayoutPanelSearch.Dock = DockStyle.Fill;
        tableLayoutPanelSearch.BorderStyle = BorderStyle.FixedSingle;
        tableLayoutPanelSearch.AutoSize = true;
        tableLayoutPanelSearch.ColumnCount = 2;
        tableLayoutPanelSearch.RowCount = 1;
        // Column 0 takes all the width left over after column 1, which is a fixed 20 pixels. That
        // fits the 18-pixel icon or button plus a 1-pixel margin on each side.
        tableLayoutPanelSearch.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        tableLayoutPanelSearch.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
        tableLayoutPanelSearch.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        tableLayoutPanelSearch.Controls.Add(this.textBoxSearch, 0, 0);
        tableLayoutPanelSearch.Controls.Add(this.pictureBox1, 1, 0);
        // The icon and the clear button are both added at column 1, row 0. Their Visible flags are
        // kept opposite, so only one shows at a time.
        tableLayoutPanelSearch.Controls.Add(this.searchClose, 1, 0);
        //Change the base control properties to make sure that its look like text box only.
        this.TabStop = false;
        this.textBoxSearch.BorderStyle = BorderStyle.None;
        this.Controls.Add(tableLayoutPanelSearch);
        tableLayoutPanelSearch.ResumeLayout(false);
        tableLayoutPanelSearch.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
        // Reading Handle creates the native text box if it does not exist yet, so the cue banner
        // can be sent here. The string is marshalled as UTF-16.
        SendMessage(this.textBoxSearch.Handle, this.searchBoxTextCue, 0, ResourceStrings3.GetString("ContextMenuTree.Search"));

        //Landscape color set
        this.BackColor = SystemColors.Window;
        //Searchbox events
        this.textBoxSearch.TextChanged += TextBoxSearch_TextChanged;
        this.searchClose.Click += SearchClose_Click;
        this.searchClose.VisibleChanged += SearchClose_VisibleChange;
    }
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            //Searchbox events
            this.textBoxSearch.TextChanged -= TextBoxSearch_TextChanged;
            this.searchClose.Click -= SearchClose_Click;
            this.searchClose.VisibleChanged -= SearchClose_VisibleChange;
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Any non-empty text shows the clear button. The text is also copied into Text, so anything
    /// reading this control's Text or handling its TextChanged sees the search string.
    /// </summary>
    private void TextBoxSearch_TextChanged(object sender, EventArgs e)
    {
        this.searchClose.Visible = !string.IsNullOrEmpty(textBoxSearch.Text);
        Text = this.textBoxSearch.Text;
    }
    private void SearchClose_VisibleChange(object sender, EventArgs e)
    {
        this.pictureBox1.Visible = !searchClose.Visible;
    }
    /// <summary>
    /// Emptying the text raises TextChanged, which hides this button and so shows the icon again.
    /// Focus then returns to the box for further typing.
    /// </summary>
    private void SearchClose_Click(object sender, EventArgs e)
    {
        textBoxSearch.Text = string.Empty;
        this.textBoxSearch.Focus();
    }
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Escape empties the text the same way and is consumed, so it is not passed on.
        if (keyData == Keys.Escape)
        {
            this.textBoxSearch.ResetText();
            return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Reports the inner text box, because typing happens there and the outer control is not a tab
    /// stop.
    /// </summary>
    public override bool Focused
    {
        get
        {
            return this.textBoxSearch.Focused;
        }
    }
}
