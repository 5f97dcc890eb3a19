using System;
using System.Drawing;
using FarPoint.Win.Spread;

/// <summary>
/// A validate action that draws over the cell it validates (an icon, a line).
/// </summary>
internal interface IValidateActionRenderer
{
    /// <summary>
    /// Gets the rectangle the action draws in, for the cell bounds at the zoom scale.
    /// </summary>
    Rectangle GetRenderBounds(Rectangle bounds, float scale, ValidateActionContext context);

    /// <summary>
    /// Draws the action over the cell bounds at the zoom scale.
    /// </summary>
    void Render(Graphics g, Rectangle bounds, float scale, ValidateActionContext context);
}
