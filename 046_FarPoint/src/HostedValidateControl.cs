/*
 * Two small controls used with Spread validation and drop-downs. ValidationPopup paints whatever
 * an IValidateActionRenderer draws for a validation context, takes its size and position from that
 * renderer, and shows the context's ValidateInfo as a tooltip. DropDownListBox closes the spread's
 * visible drop-down when Alt+Up or Alt+Down is pressed.
 */
using System.Windows.Forms;
using System.Drawing;
using FarPoint.Win.Spread;

class ValidationPopup : Control
{
    ValidateActionContext context;
    internal IValidateActionRenderer renderer;
    ToolTip toolTip;


    public ValidationPopup()
    {
        this.BackColor = Color.White;
        this.TabStop = false;
    }

    public void ShowValidation(IValidateActionRenderer actionRenderer, ValidateActionContext validateContext)
    {
        this.renderer = actionRenderer;
        this.context = validateContext;
        // The tooltip is created only once there is info text to show.
        if (!string.IsNullOrEmpty(validateContext.ValidateInfo))
        {
            if (this.toolTip == null)
            {
                this.toolTip = new ToolTip();
            }
            this.toolTip.SetToolTip(this, validateContext.ValidateInfo);
        }
        this.Invalidate();
    }

    public void ClearValidation()
    {
        // With the renderer cleared, OnPaint stops rendering and ApplyZoomBounds stops resizing.
        this.renderer = null;
        this.context = null;
        if (toolTip != null)
        {
            toolTip.Dispose();
        }
        this.toolTip = null;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        if (this.renderer != null)
        {
            // The context is read without a null check; ShowValidation sets it together with the
            // renderer, and both methods that clear them clear both.
            this.renderer.Render(e.Graphics, this.ClientRectangle, this.context.sheetView.ZoomFactor, this.context);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            this.renderer = null;
            this.context = null;
            if (toolTip != null)
            {
                toolTip.Dispose();
            }
            this.toolTip = null;
        }
        base.Dispose(disposing);
    }

    internal void ApplyZoomBounds(Rectangle bounds, float zoom)
    {
        if (this.renderer == null || this.context == null)
        {
            return;
        }
        // The renderer maps the cell bounds and zoom to a rectangle, and the popup takes that
        // rectangle as its bounds.
        Rectangle c = this.renderer.GetRenderBounds(bounds, zoom, this.context);
        this.SetBounds(c.X, c.Y, c.Width, c.Height);
    }
}

class DropDownListBox : ListBox
{
    SheetView sheetView;
    internal DropDownListBox(SheetView sheetView)
    {
        this.sheetView = sheetView;
    }

    protected override bool ProcessDialogKey(Keys keyData)
    {
        if (this.sheetView != null)
        {
            if (keyData == (Keys.Down | Keys.Alt)
                        || keyData == (Keys.Up | Keys.Alt))
            {
                RalraNo spread = this.sheetView.RalraNo;
                if (spread != null
                    && spread.toolStripDropDown != null
                    && spread.toolStripDropDown.Visible)
                {
                    spread.toolStripDropDown.Hide();
                    spread.ActiveView2.dropDownCancelPending = false;
                    // Returning true consumes the key. Other keys, or these keys when no drop-down
                    // is visible, fall through to the base handling.
                    return true;
                }
            }

        }
        return base.ProcessDialogKey(keyData);
    }
}
