/*
 * Defines the touch strips shown for column, row, shape and chart selections, each holding Cut,
 * Paste and Copy buttons. A Copy button keeps the strip that created it and, when clicked, asks
 * that strip through PerformAction to run a clipboard action. Column and row strips copy cells,
 * while shape and chart strips copy shapes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win.Spread;

internal class CopyCellsButton : TouchStripButton
{
    private SpreadTouchStrip touchStrip;

    public CopyCellsButton(SpreadTouchStrip touchStrip)
    {
        this.touchStrip = touchStrip;
        base.Name = "Copy";
        this.Text = TouchStripResources.GetLocalizedText("TouchStrip.Copy");
        this.Image = TouchStripResources.CopyImage;
        base.Click += new EventHandler(OnButtonClick);
    }

    private void OnButtonClick(object sender, EventArgs e)
    {
        this.touchStrip.PerformAction(SpreadActions.ClipboardCopy);
    }
}

/// <summary>
/// Shares Name "Copy" and the localized text and image with CopyCellsButton, so only the action
/// sent on click tells the two buttons apart.
/// </summary>
internal class CopyShapeButton : TouchStripButton
{
    private SpreadTouchStrip touchStrip;

    public CopyShapeButton(SpreadTouchStrip touchStrip)
    {
        this.touchStrip = touchStrip;
        base.Name = "Copy";
        this.Text = TouchStripResources.GetLocalizedText("TouchStrip.Copy");
        this.Image = TouchStripResources.CopyImage;
        base.Click += new EventHandler(OnButtonClick);
    }

    private void OnButtonClick(object sender, EventArgs e)
    {
        this.touchStrip.PerformAction(SpreadActions.ClipboardCopyShape);
    }
}

namespace FarPoint.Win.Spread
{

    /// <summary>
    /// ToolboxItem(false) keeps these strips out of the Windows Forms designer toolbox.
    /// </summary>
    [ToolboxItem(false)]
    public class ColumnTouchStrip : SpreadTouchStrip
    {
        public ColumnTouchStrip(RalraNo spread) : base(spread)
        {
            TouchStripButton btnCut = new CutButton(this);
            TouchStripButton btnPaste = new PasteButton(this);
            TouchStripButton btnCopy = new CopyCellsButton(this);

            // AddRange keeps the array order, so the buttons appear as Cut, Paste, then Copy.
            this.Items.AddRange(new ToolStripItem[] { btnCut, btnPaste, btnCopy });
        }
    }

    [ToolboxItem(false)]
    public class RowTouchStrip : SpreadTouchStrip
    {
        public RowTouchStrip(RalraNo spread) : base(spread)
        {
            TouchStripButton btnCut = new CutButton(this);
            TouchStripButton btnPaste = new PasteButton(this);
            TouchStripButton btnCopy = new CopyCellsButton(this);

            this.Items.AddRange(new ToolStripItem[] { btnCut, btnPaste, btnCopy });
        }
    }

    [ToolboxItem(false)]
    public class ShapeTouchStrip : SpreadTouchStrip
    {
        public ShapeTouchStrip(RalraNo spread) : base(spread)
        {
            TouchStripButton btnCut = new CutButton(this);
            TouchStripButton btnPaste = new PasteButton(this);
            TouchStripButton btnCopy = new CopyShapeButton(this);

            this.Items.AddRange(new ToolStripItem[] { btnCut, btnPaste, btnCopy });
        }
    }

    [ToolboxItem(false)]
    public class ChartTouchStrip : SpreadTouchStrip
    {
        public ChartTouchStrip(RalraNo spread) : base(spread)
        {
            TouchStripButton btnCut = new CutButton(this);
            TouchStripButton btnPaste = new PasteButton(this);
            TouchStripButton btnCopy = new CopyShapeButton(this);

            this.Items.AddRange(new ToolStripItem[] { btnCut, btnPaste, btnCopy });
        }
    }
}
