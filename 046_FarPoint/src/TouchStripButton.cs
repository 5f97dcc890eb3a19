using System.Windows.Forms;

/// <summary>A button of a touch strip: its image above its text.</summary>
internal class TouchStripButton : ToolStripButton
{
    public TouchStripButton()
    {
        this.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
        this.TextImageRelation = TextImageRelation.ImageAboveText;
        this.ImageScaling = ToolStripItemImageScaling.None;
    }
}
