using System.Drawing;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        /// <summary>
        /// Paints a chart sheet: the viewport in the gray of the area outside the paper, then the
        /// drawing objects of the sheet (the chart on its paper) as the shape engine lays them out
        /// in the view's single pane.
        /// </summary>
        private void PaintChartSheet(SpreadCellPainter painter)
        {
            SheetView sheet = GetSheetView();
            Graphics graphics = painter.Graphics;
            if (sheet == null || graphics == null)
                return;
            GridLayout2 layout = GetViewportLayout(true);
            PaintGrayArea(graphics, layout.ViewportX, layout.ViewportY, layout.ViewportWidth, layout.ViewportHeight);
            ShapeEditor shapeEditor = spreadControl.AnnotationHandler;
            ShapeEditState[] editStates = shapeEditor.GetShapeAnchors(this, 0, 0, sheet);
            if (editStates == null)
                return;
            Rectangle clip = Rectangle.Truncate(graphics.ClipBounds);
            for (int i = 0; i < editStates.Length; i++)
            {
                ShapeEditState editState = editStates[i];
                editState.ClipRectangle = clip;
                // Panes with no size paint nothing, as in the cell panes.
                if (editState.Height > 0 && editState.Layer > 0)
                    shapeEditor.History.PaintShapes(painter, ref editState);
            }
        }
    }
}
