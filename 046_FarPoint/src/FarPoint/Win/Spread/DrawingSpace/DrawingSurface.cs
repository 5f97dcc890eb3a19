using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// The transparent surface laid over the viewport of a spread in annotation mode: the user
    /// draws freehand strokes on it with the mouse, and the strokes can be taken as one path
    /// (closed into figures when asked) when the mode ends.
    /// </summary>
    [ToolboxItem(false)]
    internal class DrawingSurface : Control
    {
        private readonly List<Figure> figures = new List<Figure>();
        private MouseTool tool;
        private Control owner;
        private bool closeFigures;

        public DrawingSurface()
        {
            this.SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.BackColor = Color.Transparent;
        }

        /// <summary>Binds the surface to the spread it covers and takes the freehand tool.</summary>
        public void Initialize(RalraNo spread)
        {
            this.owner = spread;
            this.tool = new FreehandTool();
        }

        /// <summary>Gets the spread the surface covers.</summary>
        public Control Owner
        {
            get { return this.owner; }
        }

        /// <summary>Gets or sets whether each stroke is closed (its end joined to its start).</summary>
        public bool CloseFigures
        {
            get { return this.closeFigures; }
            set { this.closeFigures = value; }
        }

        /// <summary>Gets the strokes drawn on the surface.</summary>
        public List<Figure> Figures
        {
            get { return this.figures; }
        }

        /// <summary>Gets the strokes as one path, a figure each (closed when <see cref="CloseFigures"/> is set); null when nothing was drawn.</summary>
        public GraphicsPath Path
        {
            get
            {
                if (this.figures.Count == 0)
                {
                    return null;
                }
                GraphicsPath path = new GraphicsPath();
                foreach (Figure figure in this.figures)
                {
                    Point[] points = figure.GetPoints();
                    if (points == null || points.Length < 2)
                    {
                        continue;
                    }
                    path.StartFigure();
                    path.AddLines(points);
                    if (this.closeFigures)
                    {
                        path.CloseFigure();
                    }
                }
                return path;
            }
        }

        /// <summary>Fits the surface to the client area of the spread again after its viewports changed.</summary>
        public void RefreshLayout(bool keepSize)
        {
            if (!keepSize && this.owner != null)
            {
                Size client = this.owner.ClientSize;
                this.Size = new Size(Math.Max(0, client.Width - this.Left), Math.Max(0, client.Height - this.Top));
            }
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (Figure figure in this.figures)
            {
                figure.DrawFigure(e.Graphics);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (this.tool != null && e.Button == MouseButtons.Left)
            {
                this.tool.MouseDown(this, e);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (this.tool != null)
            {
                this.tool.MouseMove(this, e);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (this.tool != null)
            {
                this.tool.MouseUp(this, e);
            }
        }
    }
}
