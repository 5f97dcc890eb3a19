using System;
using FarPoint.Win.Spread;

/// <summary>Touch-strip button that asks the owning strip to run the clipboard cut action.</summary>
internal class CutButton : TouchStripButton
{
    private SpreadTouchStrip touchStrip;

    public CutButton(SpreadTouchStrip touchStrip)
    {
        this.touchStrip = touchStrip;
        base.Name = "Cut";
        this.Text = TouchStripResources.GetLocalizedText("TouchStrip.Cut");
        this.Image = TouchStripResources.CutImage;
        base.Click += new EventHandler(OnButtonClick);
    }

    private void OnButtonClick(object sender, EventArgs e)
    {
        this.touchStrip.PerformAction(SpreadActions.ClipboardCut);
    }
}
