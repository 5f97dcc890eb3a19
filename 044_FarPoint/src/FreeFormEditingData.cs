/*
 * Adds a cached GraphicsPath of the freeform shape to the editing data; clearing disposes and
 * drops it only while shape nodes are being edited, then runs the base clearing.
 */
using GrapeCity.Spreadsheet.Drawing;
using System.Drawing.Drawing2D;

internal sealed class FreeFormEditingData : ShapeEditingData
{
    public GraphicsPath CachedPath;

    public FreeFormEditingData(ShapeEditingData.ShapeEditingType editingType = default(ShapeEditingData.ShapeEditingType)) : base(editingType)
    {
    }

    public override void ClearCache(bool clearAll)
    {
        if ((this.CachedPath != null) && base.IsEditingShapeNodes)
        {
            this.CachedPath.Dispose();
            this.CachedPath = null;
        }
        base.ClearCache(clearAll);
    }
}
