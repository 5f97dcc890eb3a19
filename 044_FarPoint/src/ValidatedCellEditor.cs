/*
 * Draws a validation indicator for a cell by handing painting and sizing to an IValidationRenderer
 * and a ValidateActionContext supplied through Attach. It shows the context's ValidateInfo as a
 * tooltip. Detach and Dispose drop both references and dispose the tooltip.
 */
using FarPoint.Win.Spread;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Drawing;

class ValidatedCellEditor : Control
{
	ValidateActionContext context;
	internal IValidationRenderer painter;
	ToolTip toolTip;
	string toolTipText;
	public ValidatedCellEditor()
	{
        this.BackColor = System.Drawing.Color.White;
        this.TabStop = false;
    }

	public void Attach(IValidationRenderer renderer, ValidateActionContext validateContext)
	{
		painter = renderer;
		context = validateContext;

		// The tooltip is created lazily and set only when there is message text.
		if (!string.IsNullOrEmpty(validateContext.ValidateInfo))
		{
			if (toolTip == null)
				toolTip = new ToolTip();
			toolTip.SetToolTip(this, validateContext.ValidateInfo);
		}
		this.Invalidate();
	}

	public void Detach()
	{
		painter = null;
		context = null;
		if (toolTip != null)
			toolTip.Dispose();
		toolTip = null;
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		if (painter != null)
		{
			// Paints nothing until a renderer is attached; the zoom factor passed comes from the
			// context's sheet view.
			painter.PaintValidation(e.Graphics, ClientRectangle, context.sheetView.ZoomFactor, context);
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			painter = null;
			context = null;
			if (toolTip != null)
				toolTip.Dispose();
			toolTip = null;
		}
		base.Dispose(disposing);
	}

    internal void ApplyBounds(Rectangle cellRect, float zoomFactor)
    {
        // Does nothing until Attach has supplied both a renderer and a context; the renderer works
        // out the bounds from the cell rectangle and the zoom.
        if (painter == null || context == null)
            return;
        Rectangle bounds = painter.GetValidationBounds(cellRect, zoomFactor, context);
        this.SetBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
    }
}
