using System.Windows.Forms;

/// <summary>
/// Tab pages of the appearance settings (font, fill...) in the format dialogs.
/// </summary>
internal class AppearanceTabPanel : UserControl
{
    private readonly TabControl tabs = new TabControl();

    public AppearanceTabPanel()
    {
        this.tabs.Dock = DockStyle.Fill;
        this.Controls.Add(this.tabs);
    }

    /// <summary>
    /// Adds a page showing the control under the caption.
    /// </summary>
    public void AddTab(Control content, string caption)
    {
        TabPage page = new TabPage(caption);
        page.Controls.Add(content);
        this.tabs.TabPages.Add(page);
    }
}
