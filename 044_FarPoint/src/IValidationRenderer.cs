/*
 * Paints validation and returns a Rectangle. Both calls take the same rectangle, zoom factor and
 * ValidateActionContext.
 */
using FarPoint.Win.Spread;
using System.Drawing;

internal interface IValidationRenderer
{
    void PaintValidation(Graphics g, Rectangle rect, float zoomFactor, ValidateActionContext context);

    Rectangle GetValidationBounds(Rectangle rect, float zoomFactor, ValidateActionContext context);
}
