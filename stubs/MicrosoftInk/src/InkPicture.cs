// Stand-in for Microsoft.Ink.InkPicture of the Tablet PC ink library.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Microsoft.Ink
{
    /// <summary>
    /// A control the user draws ink strokes on with the mouse (EditingMode Ink) or erases whole
    /// strokes from (Delete). Only presses inside the window input rectangle start a stroke.
    /// Strokes are kept in the Ink object in ink space and drawn over the background.
    /// </summary>
    public class InkPicture : Control
    {
        /// <summary>
        /// Erasing in this stub only tests a fixed box of 4 pixels around each stored point, so a
        /// stroke whose points lie far apart can be crossed without being hit; the library tests
        /// the whole stroke path against the EraserWidth.
        /// </summary>
        private const int EraseTolerance = 4;
        private readonly Ink ink = new Ink();
        private readonly Renderer renderer = new Renderer();
        private InkOverlayEditingMode editingMode = InkOverlayEditingMode.Ink;
        private InkOverlayEraserMode eraserMode = InkOverlayEraserMode.StrokeErase;
        private Rectangle inputRectangle = Rectangle.Empty;
        private List<Point> current;

        public InkPicture()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }

        public Ink Ink
        {
            get { return ink; }
        }

        public Renderer Renderer
        {
            get { return renderer; }
        }

        public InkOverlayEditingMode EditingMode
        {
            get { return editingMode; }
            set { editingMode = value; }
        }

        public InkOverlayEraserMode EraserMode
        {
            get { return eraserMode; }
            set { eraserMode = value; }
        }

        /// <summary>
        /// The client area that takes ink; empty means the whole control.
        /// </summary>
        public void SetWindowInputRectangle(Rectangle rect)
        {
            inputRectangle = rect;
        }

        private bool InInput(Point p)
        {
            return inputRectangle.IsEmpty ? ClientRectangle.Contains(p) : inputRectangle.Contains(p);
        }

        private Point ToInk(Point p)
        {
            using (Graphics g = CreateGraphics())
            {
                renderer.PixelToInkSpace(g, ref p);
            }
            return p;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (!Enabled || e.Button != MouseButtons.Left || !InInput(e.Location))
            {
                return;
            }
            if (editingMode == InkOverlayEditingMode.Ink)
            {
                current = new List<Point>();
                current.Add(ToInk(e.Location));
            }
            else
            {
                EraseAt(e.Location);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            if (current != null)
            {
                current.Add(ToInk(e.Location));
                Invalidate();
            }
            else if (editingMode == InkOverlayEditingMode.Delete && Enabled)
            {
                EraseAt(e.Location);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (current != null)
            {
                // The finished stroke is only stored and repainted here; the library also raises
                // its Stroke event at this point.
                ink.Strokes.Items.Add(current.ToArray());
                current = null;
                Invalidate();
            }
        }

        /// <summary>
        /// Removes every stroke with a point within a few pixels of p.
        /// </summary>
        private void EraseAt(Point p)
        {
            using (Graphics g = CreateGraphics())
            {
                bool removed = ink.Strokes.Items.RemoveAll(stroke =>
                {
                    foreach (Point q in stroke)
                    {
                        Point px = q;
                        renderer.InkSpaceToPixel(g, ref px);
                        if (System.Math.Abs(px.X - p.X) <= EraseTolerance && System.Math.Abs(px.Y - p.Y) <= EraseTolerance)
                        {
                            return true;
                        }
                    }
                    return false;
                }) > 0;
                if (removed)
                {
                    Invalidate();
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // This stub paints every stroke with ForeColor at a fixed width of 2 pixels, while the
            // library draws each stroke with its own DrawingAttributes, which come from
            // DefaultDrawingAttributes.
            using (Pen pen = new Pen(ForeColor.IsEmpty ? Color.Black : ForeColor, 2f))
            {
                foreach (Point[] stroke in ink.Strokes.Items)
                {
                    DrawStroke(e.Graphics, pen, stroke);
                }
                if (current != null)
                {
                    DrawStroke(e.Graphics, pen, current.ToArray());
                }
            }
        }

        private void DrawStroke(Graphics g, Pen pen, Point[] stroke)
        {
            if (stroke.Length < 2)
            {
                return;
            }
            Point[] points = new Point[stroke.Length];
            for (int i = 0; i < stroke.Length; i++)
            {
                points[i] = stroke[i];
                renderer.InkSpaceToPixel(g, ref points[i]);
            }
            g.DrawLines(pen, points);
        }
    }
}
