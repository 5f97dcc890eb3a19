using System;
using FarPoint.Win.Spread;

/// <summary>Touch-strip button that asks the owning strip to run the clipboard paste action.</summary>
internal class PasteButton : TouchStripButton
{
    private SpreadTouchStrip touchStrip;

    public PasteButton(SpreadTouchStrip touchStrip)
    {
        this.touchStrip = touchStrip;
        base.Name = "Paste";
        this.Text = TouchStripResources.GetLocalizedText("TouchStrip.Paste");
        this.Image = TouchStripResources.PasteImage;
        base.Click += new EventHandler(OnButtonClick);
    }

    private void OnButtonClick(object sender, EventArgs e)
    {
        this.touchStrip.PerformAction(SpreadActions.ClipboardPaste);
    }
}
