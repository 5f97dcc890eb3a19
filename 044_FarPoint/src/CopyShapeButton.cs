/*
 * A touch-strip button labelled with the localized "TouchStrip.Copy" text and the copy image; each
 * click passes SpreadActions.ClipboardCopyShape to its owning strip's uou method.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;

internal class CopyShapeButton : TouchStripButton
{
    private SpreadTouchStrip touchStrip;

    public CopyShapeButton(SpreadTouchStrip touchStrip) : base()
    {
        this.touchStrip = touchStrip;
        this.Name = "Copy";
        this.Text = TouchStripResources.GetLocalizedText("TouchStrip.Copy");
        this.Image = TouchStripResources.copyImage;
        this.Click += new EventHandler(HandleClick);
    }

    void HandleClick(object sender, EventArgs e)
    {
        // The owning strip is fixed at construction, so a null strip only fails here, on click.
        touchStrip.uou(SpreadActions.ClipboardCopyShape);
    }
}
