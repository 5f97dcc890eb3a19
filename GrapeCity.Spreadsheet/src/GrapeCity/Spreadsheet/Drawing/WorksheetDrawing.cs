using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>The drawing layer of a sheet: its shapes, pictures, notes and charts, their z-order and the selected ones.</summary>
    public partial class WorksheetDrawing : IShapes
    {
        private readonly List<Shape> shapes = new List<Shape>();
        private readonly List<DrawingObject> selected = new List<DrawingObject>();
        private int nextId = 1;

        public WorksheetDrawing(Worksheet worksheet)
        {
            Worksheet = worksheet;
        }

        public Worksheet Worksheet { get; }

        /// <summary>What a host keeps while the user edits a shape (its points, its crop...).</summary>
        public ShapeEditingData ShapeEditingData { get; set; }

        public int Count => shapes.Count;

        public Shape this[int index] => shapes[index];

        IShape IShapes.this[int index] => shapes[index];

        IShape IShapes.this[string name] => Find(name);

        public Shape Find(string name) => shapes.Find(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>Adds a shape on top, naming it when unnamed ("Rectangle 1").</summary>
        public T Add<T>(T shape) where T : Shape
        {
            shape.WorksheetDrawing = this;
            if (string.IsNullOrEmpty(shape.Name))
                shape.Name = shape.Type + " " + (nextId++).ToString(CultureInfo.InvariantCulture);
            shapes.Add(shape);
            Notify(shape, ShapeChangeType.Add);
            return shape;
        }

        public void Remove(DrawingObject obj)
        {
            if (obj is Shape s && shapes.Remove(s))
            {
                selected.Remove(s);
                Notify(s, ShapeChangeType.Remove);
                s.WorksheetDrawing = null;
            }
        }

        /// <summary>The note box of a comment, or null.</summary>
        public CellNote FindNote(Comment comment) => shapes.Find(s => s is CellNote n && n.Comment == comment) as CellNote;

        public bool ContainsSelectedDrawingObjects => selected.Count > 0;

        public DrawingObject[] GetSelectedDrawingObjects() => selected.ToArray();

        public int SelectedDrawingObjectCount => selected.Count;

        /// <summary>The selected shapes, in the order they were selected.</summary>
        public Shape[] SelectedDrawingObjects => selected.OfType<Shape>().ToArray();

        internal void Select(DrawingObject obj, bool add)
        {
            if (!add) DeselectAll();
            if (!selected.Contains(obj)) selected.Add(obj);
            obj.SetSelected(true);
            if (obj is Shape s) Notify(s, ShapeChangeType.Select);
        }

        public void Deselect(DrawingObject obj)
        {
            if (selected.Remove(obj))
            {
                obj.SetSelected(false);
                if (obj is Shape s) Notify(s, ShapeChangeType.Deselect);
            }
        }

        public void DeselectAll()
        {
            foreach (var o in selected.ToArray()) Deselect(o);
        }

        /// <summary>Moves a shape in the z-order (to the top when <paramref name="toFront"/>, else to the bottom).</summary>
        public void ZOrder(Shape shape, bool toFront)
        {
            if (!shapes.Remove(shape)) return;
            if (toFront) shapes.Add(shape); else shapes.Insert(0, shape);
            Notify(shape, ShapeChangeType.ShapeUpdated);
        }

        /// <summary>The rectangle (pixels from the sheet's top-left) between two anchors.</summary>
        public Rectangle GetRectangle(AnchorPoint start, AnchorPoint end)
        {
            var layout = Worksheet.LayoutManager;
            double x1 = layout.GetDistance(0, start.Column, 1, false) + start.ColumnOffset;
            double y1 = layout.GetDistance(0, start.Row, 1, true) + start.RowOffset;
            double x2 = layout.GetDistance(0, end.Column, 1, false) + end.ColumnOffset;
            double y2 = layout.GetDistance(0, end.Row, 1, true) + end.RowOffset;
            return new Rectangle(Math.Min(x1, x2), Math.Min(y1, y2), Math.Max(x1, x2), Math.Max(y1, y2));
        }

        /// <summary>The anchor of a point (pixels from the sheet's top-left).</summary>
        public AnchorPoint GetAnchorPoint(double x, double y)
        {
            var layout = Worksheet.LayoutManager;
            int row = 0, column = 0;
            double top = 0, left = 0;
            while (row < Worksheet.RowCount - 1 && top + layout.GetRowHeight(row) <= y) top += layout.GetRowHeight(row++);
            while (column < Worksheet.ColumnCount - 1 && left + layout.GetColumnWidth(column) <= x) left += layout.GetColumnWidth(column++);
            return new AnchorPoint(row, y - top, column, x - left);
        }

        /// <summary>The shapes of the sheet and the shapes in their groups.</summary>
        private IEnumerable<Shape> AllShapes()
        {
            var stack = new Stack<Shape>(shapes);
            while (stack.Count > 0)
            {
                var s = stack.Pop();
                yield return s;
                if (s is GroupShape g) foreach (var c in g.Items) stack.Push(c);
            }
        }

        /// <summary>The rectangles of every shape now, for <see cref="Move"/> once rows or columns moved.</summary>
        internal Dictionary<Shape, Rectangle> GetRectangles() => AllShapes().ToDictionary(s => s, s => GetRectangle(s.StartAnchorPoint, s.EndAnchorPoint));

        /// <summary>
        /// Anchors the shapes again after rows or columns were inserted or deleted (the layout has moved; <paramref name="before"/>
        /// holds the rectangles from before): a shape that moves and sizes with its cells keeps its cells, one that moves keeps its
        /// size, a free-floating one keeps its place; the shapes of a group keep their share of the group. Cells moving within a
        /// band of columns (rows) take only the shapes lying within it.
        /// </summary>
        internal void Move(CellMove move, Dictionary<Shape, Rectangle> before)
        {
            foreach (var s in shapes)
            {
                var old = before[s];
                AnchorPoint a = s.StartAnchorPoint, b = s.EndAnchorPoint;
                int b1 = move.Rows ? a.Column : a.Row, b2 = move.Rows ? b.Column : b.Row;
                // An end at the very start of a column (row) ends with the one before it.
                if ((move.Rows ? b.ColumnOffset : b.RowOffset) == 0 && b2 > b1) b2--;
                if (!move.InBand(b1, b2)) continue;
                if (s.Placement == Placement.MoveAndSize)
                {
                    s.StartAnchorPoint = Map(s.StartAnchorPoint, move);
                    s.EndAnchorPoint = Map(s.EndAnchorPoint, move);
                }
                else
                {
                    var start = s.Placement == Placement.Move ? GetRectangle(Map(s.StartAnchorPoint, move), Map(s.StartAnchorPoint, move)) : old;
                    Place(s, new Rectangle(start.X, start.Y, start.X + old.Width, start.Y + old.Height));
                }
                if (s is GroupShape g) PlaceItems(g, old, GetRectangle(s.StartAnchorPoint, s.EndAnchorPoint), before);
            }
        }

        private void PlaceItems(GroupShape group, Rectangle old, Rectangle now, Dictionary<Shape, Rectangle> before)
        {
            double sx = old.Width > 0 ? now.Width / old.Width : 1, sy = old.Height > 0 ? now.Height / old.Height : 1;
            foreach (var c in group.Items)
            {
                var r = before[c];
                double x = now.X + (r.X - old.X) * sx, y = now.Y + (r.Y - old.Y) * sy;
                var placed = new Rectangle(x, y, x + r.Width * sx, y + r.Height * sy);
                Place(c, placed);
                if (c is GroupShape g) PlaceItems(g, r, placed, before);
            }
        }

        private void Place(Shape s, Rectangle r)
        {
            s.StartAnchorPoint = GetAnchorPoint(r.Left, r.Top);
            s.EndAnchorPoint = GetAnchorPoint(r.Right, r.Bottom);
        }

        /// <summary>An anchor after the move: on a deleted row (column) it goes to the start of the cells that follow.</summary>
        private static AnchorPoint Map(AnchorPoint a, CellMove move)
        {
            int q = move.Map(move.Rows ? a.Row : a.Column);
            double offset = move.Rows ? a.RowOffset : a.ColumnOffset;
            if (q < 0) { q = move.Delete ? move.Index : move.Limit - 1; offset = 0; }
            return move.Rows ? new AnchorPoint(q, offset, a.Column, a.ColumnOffset) : new AnchorPoint(a.Row, a.RowOffset, q, offset);
        }

        /// <summary>The anchors of every shape, to put back with <see cref="RestoreAnchors"/>.</summary>
        internal object SaveAnchors() => AllShapes().Select(s => Tuple.Create(s, s.StartAnchorPoint, s.EndAnchorPoint)).ToList();

        internal void RestoreAnchors(object state)
        {
            foreach (var a in (List<Tuple<Shape, AnchorPoint, AnchorPoint>>)state)
            {
                a.Item1.StartAnchorPoint = a.Item2;
                a.Item1.EndAnchorPoint = a.Item3;
            }
        }

        /// <summary>Adds a shape of a kind over a rectangle (pixels).</summary>
        public Shape CreateNewShape(ShapeType type, Rectangle bounds)
        {
            var s = new Shape(this, type) { StartAnchorPoint = GetAnchorPoint(bounds.Left, bounds.Top), EndAnchorPoint = GetAnchorPoint(bounds.Right, bounds.Bottom) };
            return Add(s);
        }

        private void Notify(Shape shape, ShapeChangeType type)
        {
            Worksheet.WorkbookSet?.UIManager?.NotifyShapeChanged(Worksheet, new ShapeEventArgs(shape, type));
            if (type == ShapeChangeType.Select || type == ShapeChangeType.Deselect)
                Worksheet.WorkbookSet?.NotifyState(new UI.ShapeStateEventArgs { Selection = true });
        }

        public IEnumerator<IShape> GetEnumerator()
        {
            foreach (var s in shapes) yield return s;
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
