using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// A camera shape: a live picture of a range of cells. The picture drawn last is kept (<see cref="Image"/>) until the
    /// range changes; <see cref="OfflineImage"/> is the picture shown when the range cannot be drawn (kept from a file).
    /// </summary>
    public class Camera : Shape, ICamera
    {
        private WorksheetReference reference;

        public Camera(WorksheetDrawing drawing)
            : base(drawing, ShapeType.ShapeTypeCamera)
        {
        }

        /// <summary>The cells pictured (empty: none).</summary>
        public WorksheetReference Reference
        {
            get => reference;
            set
            {
                reference = value;
                Image = null;
            }
        }

        /// <summary>The picture of the cells drawn last, or null (drawn again when asked).</summary>
        public ImageBrush Image { get; set; }

        /// <summary>The picture shown when the cells cannot be drawn, or null.</summary>
        public ImageBrush OfflineImage { get; set; }

        /// <summary>The cells as an address ("Sheet1!A1:B2"), read for the camera's own sheet.</summary>
        string ICamera.Reference
        {
            get => reference.ToString();
            set => Reference = UI.UIHelper.GetWorksheetPlace(value, WorksheetDrawing?.Worksheet, 0, 0, true, null);
        }
    }
}
