using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.API.Drawing
{
    /// <summary>
    /// The paths of a free-form shape being drawn or edited, node by node (sheet pixels at zoom 1): lines and
    /// Bezier curves, each node keeping its handles per its editing type. Made into a shape by
    /// <see cref="ConvertToShape"/>; a free-form shape keeps its builder so that its points can be edited again.
    /// </summary>
    public class FreeFormBuilder
    {
        private List<List<FreeFormNode>> paths = new List<List<FreeFormNode>>();

        /// <summary>The scale (columns, rows) the builder's host draws at; empty = asked through <see cref="GetScaleDimension"/>.</summary>
        protected Size _scaleDimensions;

        public FreeFormBuilder(IShapes shapes)
        {
            Shapes = shapes;
        }

        /// <summary>A builder whose first path starts at (<paramref name="x"/>, <paramref name="y"/>).</summary>
        public FreeFormBuilder(IShapes shapes, EditingType editingType, double x, double y)
            : this(shapes)
        {
            AddNodes(SegmentType.Line, editingType, x, y, double.NaN, double.NaN, double.NaN, double.NaN);
        }

        /// <summary>The shapes the free-form goes to.</summary>
        public IShapes Shapes { get; }

        public virtual Size GetScaleDimension(Worksheet sheet) => _scaleDimensions.IsEmpty ? new Size(1, 1) : _scaleDimensions;

        public int PathCount => paths.Count;

        /// <summary>The nodes of every path together (closing nodes included).</summary>
        public int NodeCount => paths.Sum(p => p.Count);

        /// <summary>Starts a new path (the next node added begins it).</summary>
        public void StartPath() => paths.Add(new List<FreeFormNode>());

        /// <summary>
        /// Adds a node to the last path: for a line (or a curve whose handles are made for it) the node is at
        /// (<paramref name="x1"/>, <paramref name="y1"/>); for a curve with its handles given, (x1, y1) and (x2, y2) are
        /// the handles and (x3, y3) the node.
        /// </summary>
        public void AddNodes(SegmentType segmentType, EditingType editingType, double x1, double y1, double x2, double y2, double x3, double y3)
        {
            if (paths.Count == 0) StartPath();
            var path = paths[paths.Count - 1];
            int p = paths.Count - 1, n = path.Count;
            if (segmentType == SegmentType.Curve && !double.IsNaN(x3) && !double.IsNaN(y3))
                path.Add(new FreeFormNode(p, n, new Point(x3, y3), segmentType, editingType, new Point(x1, y1), new Point(x2, y2), false));
            else
                path.Add(new FreeFormNode(p, n, new Point(x1, y1), segmentType, editingType, null, null, false));
        }

        /// <summary>Puts a new node in place of the last node of the last path (the node being drawn follows the mouse); arguments as <see cref="AddNodes"/>.</summary>
        public void ReplaceLastNode(SegmentType segmentType, EditingType editingType, double x1, double y1, double x2, double y2, double x3, double y3)
        {
            if (paths.Count > 0 && paths[paths.Count - 1].Count > 0)
                paths[paths.Count - 1].RemoveAt(paths[paths.Count - 1].Count - 1);
            AddNodes(segmentType, editingType, x1, y1, x2, y2, x3, y3);
        }

        /// <summary>Opens the last path when it is closed (its closing node goes), so that nodes added go on from its last node.</summary>
        public void OpenPath()
        {
            if (paths.Count == 0) return;
            var path = paths[paths.Count - 1];
            if (path.Count > 0 && path[path.Count - 1].IsClosedNode) path.RemoveAt(path.Count - 1);
        }

        /// <summary>True when the path ends with the node closing it back to its first node.</summary>
        public bool IsClosedPath(int pathIndex)
        {
            var path = paths[pathIndex];
            return path.Count > 0 && path[path.Count - 1].IsClosedNode;
        }

        /// <summary>
        /// The node before (<paramref name="previous"/>) or after a node on its path; on a closed path the first and last nodes
        /// are neighbours; null at the ends of an open path.
        /// </summary>
        public FreeFormNode? GetNeighborNode(FreeFormNode node, bool previous)
        {
            if (node.PathIndex < 0 || node.PathIndex >= paths.Count) return null;
            var nodes = paths[node.PathIndex].Where(n => !n.IsClosedNode).ToList();
            int i = Math.Min(node.NodeIndex, nodes.Count - 1);
            if (nodes.Count < 2 || i < 0) return null;
            int j = previous ? i - 1 : i + 1;
            if (j < 0 || j >= nodes.Count)
            {
                if (!IsClosedPath(node.PathIndex)) return null;
                j = j < 0 ? nodes.Count - 1 : 0;
            }
            return nodes[j];
        }

        /// <summary>Closes the last path back to its first node.</summary>
        public void Close()
        {
            if (paths.Count == 0 || paths[paths.Count - 1].Count == 0) return;
            var path = paths[paths.Count - 1];
            var first = path[0];
            path.Add(new FreeFormNode(paths.Count - 1, path.Count, first.Location, SegmentType.Line, first.EditingType, null, null, true));
        }

        public FreeFormNode GetNode(int pathIndex, int nodeIndex) => paths[pathIndex][nodeIndex];

        /// <summary>The nodes of a path (without its closing node unless <paramref name="includeClosing"/>).</summary>
        public FreeFormNode[] GetNodes(int pathIndex, out int count, bool includeClosing)
        {
            var nodes = paths[pathIndex].Where(n => includeClosing || !n.IsClosedNode).ToArray();
            count = nodes.Length;
            return nodes;
        }

        public void GetIndexes(FreeFormNode node, out int pathIndex, out int nodeIndex)
        {
            pathIndex = node.PathIndex;
            nodeIndex = node.NodeIndex;
        }

        /// <summary>The path of the segment between two nodes and the index of the node it ends at.</summary>
        public void GetIndexes(FreeFormNode first, FreeFormNode second, out int pathIndex, out int segmentIndex)
        {
            pathIndex = first.PathIndex;
            int a = first.NodeIndex, b = second.NodeIndex;
            // The segment from the last node back to the first (a closed path) ends at the first node.
            segmentIndex = Math.Abs(a - b) == 1 ? Math.Max(a, b) : Math.Min(a, b);
        }

        /// <summary>Removes nodes of the last path from <paramref name="nodeIndex"/> on (<paramref name="count"/> of them; -1 = all).</summary>
        public void RemoveLastNodesFrom(int nodeIndex, int count)
        {
            if (paths.Count == 0) return;
            var path = paths[paths.Count - 1];
            if (nodeIndex < 0 || nodeIndex >= path.Count) return;
            int n = count < 0 ? path.Count - nodeIndex : Math.Min(count, path.Count - nodeIndex);
            path.RemoveRange(nodeIndex, n);
            Renumber(paths.Count - 1);
        }

        /// <summary>The rectangle covering every node and handle.</summary>
        public Rectangle ShapeBounds
        {
            get
            {
                var points = paths.SelectMany(p => p).SelectMany(n => new Point?[] { n.Location, n.Control1, n.Control2 })
                    .Where(pt => pt.HasValue && !double.IsNaN(pt.Value.X) && !double.IsNaN(pt.Value.Y)).Select(pt => pt.Value).ToArray();
                if (points.Length == 0) return Rectangle.Empty;
                GeometryHelper.MinMax(points, out double minX, out double maxX, out double minY, out double maxY);
                return new Rectangle(minX, minY, maxX, maxY);
            }
        }

        public FreeFormBuilder Clone()
        {
            var copy = (FreeFormBuilder)MemberwiseClone();
            copy.paths = new List<List<FreeFormNode>>();
            foreach (var p in paths) copy.paths.Add(new List<FreeFormNode>(p));
            return copy;
        }

        /// <summary>A node to add at (x, y) between two nodes of a path (either may be missing: at an end).</summary>
        public FreeFormNode CreateAddingNode(double x, double y, FreeFormNode? previous, FreeFormNode? next, bool curve)
        {
            var near = next ?? previous.GetValueOrDefault();
            int index = next.HasValue ? next.Value.NodeIndex : previous.HasValue ? previous.Value.NodeIndex + 1 : 0;
            var segment = curve || near.SegmentType == SegmentType.Curve ? SegmentType.Curve : SegmentType.Line;
            return new FreeFormNode(near.PathIndex, index, new Point(x, y), segment, near.EditingType, null, null, false);
        }

        /// <summary>Inserts a node between two nodes (after <paramref name="previous"/>, or before <paramref name="next"/>) and puts the new geometry in <paramref name="shape"/>.</summary>
        public void AddNode(ref Shape shape, FreeFormNode node, FreeFormNode? previous, FreeFormNode? next, bool keepBounds, bool notify)
        {
            int p = node.PathIndex;
            while (paths.Count <= p) StartPath();
            int index = previous.HasValue ? previous.Value.NodeIndex + 1 : next.HasValue ? next.Value.NodeIndex : paths[p].Count;
            index = Math.Max(0, Math.Min(index, paths[p].Count));
            paths[p].Insert(index, node);
            Renumber(p);
            Apply(ref shape, keepBounds);
        }

        /// <summary>Inserts a node between two nodes (after <paramref name="previous"/>, or before <paramref name="next"/>).</summary>
        public void AddNode(FreeFormNode node, FreeFormNode? previous, FreeFormNode? next)
        {
            Shape none = null;
            AddNode(ref none, node, previous, next, true, false);
        }

        public void RemoveNode(int pathIndex, int nodeIndex)
        {
            var path = paths[pathIndex];
            path.RemoveAt(nodeIndex);
            if (path.Count == 0 || path.All(n => n.IsClosedNode)) paths.RemoveAt(pathIndex);
            for (int p = pathIndex; p < paths.Count; p++) Renumber(p);
        }

        /// <summary>Removes a node and puts the new geometry in <paramref name="shape"/>.</summary>
        public void RemoveNode(ref Shape shape, int pathIndex, int nodeIndex, bool keepBounds, bool notify)
        {
            RemoveNode(pathIndex, nodeIndex);
            Apply(ref shape, keepBounds);
        }

        /// <summary>Opens the path of a node there and puts the new geometry in <paramref name="shape"/>.</summary>
        public void OpenPath(ref Shape shape, FreeFormNode node, bool keepBounds, bool notify)
        {
            OpenPath(node.PathIndex, node.NodeIndex);
            Apply(ref shape, keepBounds);
        }

        /// <summary>Closes a path and puts the new geometry in <paramref name="shape"/>.</summary>
        public void ClosePath(ref Shape shape, int pathIndex, bool keepBounds, bool notify)
        {
            ClosePath(pathIndex);
            Apply(ref shape, keepBounds);
        }

        /// <summary>The path two nodes are on (-1 when they are on different paths).</summary>
        public int GetPathIndex(FreeFormNode first, FreeFormNode second) => first.PathIndex == second.PathIndex ? first.PathIndex : -1;

        /// <summary>Closes a path back to its first node (nothing when it is closed).</summary>
        public void ClosePath(int pathIndex)
        {
            var path = paths[pathIndex];
            if (path.Count == 0 || path[path.Count - 1].IsClosedNode) return;
            path.Add(new FreeFormNode(pathIndex, path.Count, path[0].Location, SegmentType.Line, path[0].EditingType, null, null, true));
        }

        /// <summary>Opens a closed path at a node: the path then starts after the node and ends at it.</summary>
        public void OpenPath(int pathIndex, int nodeIndex)
        {
            var path = paths[pathIndex];
            if (path.Count == 0 || !path[path.Count - 1].IsClosedNode) return;
            path.RemoveAt(path.Count - 1);
            if (nodeIndex >= 0 && nodeIndex < path.Count - 1)
            {
                var moved = path.Skip(nodeIndex + 1).Concat(path.Take(nodeIndex + 1)).ToList();
                path.Clear();
                path.AddRange(moved);
            }
            Renumber(pathIndex);
        }

        public void SetEditingType(int pathIndex, int nodeIndex, EditingType editingType)
        {
            var n = paths[pathIndex][nodeIndex];
            paths[pathIndex][nodeIndex] = new FreeFormNode(n.PathIndex, n.NodeIndex, n.Location, n.SegmentType, editingType, n.Control1, n.Control2, n.IsClosedNode);
        }

        /// <summary>
        /// Gives a node another kind (smooth, straight, corner) and puts the new geometry in <paramref name="shape"/>: a smooth or
        /// straight node gets its two handles on one line through it (smooth: each at the same distance), a corner keeps them.
        /// </summary>
        public void ChangeEditingType(ref Shape shape, int pathIndex, int nodeIndex, EditingType editingType, bool keepBounds, bool notify)
        {
            SetEditingType(pathIndex, nodeIndex, editingType);
            var path = paths[pathIndex];
            var n = path[nodeIndex];
            int nextIndex = nodeIndex + 1 < path.Count ? nodeIndex + 1 : (IsClosedPath(pathIndex) ? 0 : -1);
            if ((editingType == EditingType.Smooth || editingType == EditingType.Straight) && n.Control2.HasValue && nextIndex >= 0 && path[nextIndex].Control1.HasValue)
            {
                var next = path[nextIndex];
                var handles = FindSmoothCurveControlPoint(GetNeighborNode(n, true)?.Location ?? n.Control2.Value, n.Location, next.Location);
                Point before = handles[0] ?? n.Control2.Value, after = handles[1] ?? next.Control1.Value;
                if (editingType == EditingType.Smooth)
                    after = new Point(2 * n.Location.X - before.X, 2 * n.Location.Y - before.Y);
                path[nodeIndex] = new FreeFormNode(n.PathIndex, n.NodeIndex, n.Location, n.SegmentType, n.EditingType, n.Control1, before, n.IsClosedNode);
                path[nextIndex] = new FreeFormNode(next.PathIndex, next.NodeIndex, next.Location, next.SegmentType, next.EditingType, after, next.Control2, next.IsClosedNode);
            }
            Apply(ref shape, keepBounds);
        }

        /// <summary>
        /// Makes the segment ending at node <paramref name="nodeIndex"/> of a path a line or a curve and puts the new geometry in
        /// <paramref name="shape"/> (<paramref name="segmentPathIndex"/>: the path as the segment's ends give it, used when the first is -1).
        /// </summary>
        public void ChangeSegment(ref Shape shape, int pathIndex, int segmentPathIndex, int nodeIndex, SegmentType segmentType, bool keepBounds, bool notify)
        {
            SetSegmentType(pathIndex >= 0 ? pathIndex : segmentPathIndex, nodeIndex, segmentType);
            Apply(ref shape, keepBounds);
        }

        /// <summary>Makes the segment ending at a node a line, or a curve (its handles at a third of the way from each end).</summary>
        public void SetSegmentType(int pathIndex, int nodeIndex, SegmentType segmentType)
        {
            var path = paths[pathIndex];
            var n = path[nodeIndex];
            Point? c1 = null, c2 = null;
            if (segmentType == SegmentType.Curve)
            {
                var from = path[nodeIndex > 0 ? nodeIndex - 1 : path.Count - 1].Location;
                c1 = new Point(from.X + (n.Location.X - from.X) / 3, from.Y + (n.Location.Y - from.Y) / 3);
                c2 = new Point(from.X + (n.Location.X - from.X) * 2 / 3, from.Y + (n.Location.Y - from.Y) * 2 / 3);
            }
            path[nodeIndex] = new FreeFormNode(n.PathIndex, n.NodeIndex, n.Location, segmentType, n.EditingType, c1, c2, n.IsClosedNode);
        }

        /// <summary>Moves a node (or one of its handles, per <paramref name="types"/>) by <paramref name="offset"/>.</summary>
        public void MoveNode(int pathIndex, int nodeIndex, Size offset, AdjustEditingShapeTypes types)
        {
            Shape none = null;
            AdjustNode(ref none, pathIndex, nodeIndex, offset, types, true, false);
        }

        /// <summary>Removes the segment between two nodes of a path: a closed path opens there, an open one splits in two.</summary>
        public void DeleteSegment(ref Shape shape, int pathIndex, int nodeIndex, int nodeIndex2, bool keepBounds, bool notify)
        {
            var path = paths[pathIndex];
            int end = Math.Abs(nodeIndex - nodeIndex2) == 1 ? Math.Max(nodeIndex, nodeIndex2) : Math.Min(nodeIndex, nodeIndex2);
            if (path.Count > 0 && path[path.Count - 1].IsClosedNode)
                OpenPath(pathIndex, end > 0 ? end - 1 : path.Count - 2);
            else if (end > 0 && end < path.Count)
            {
                var tail = path.Skip(end).ToList();
                path.RemoveRange(end, path.Count - end);
                paths.Insert(pathIndex + 1, tail);
                for (int p = pathIndex; p < paths.Count; p++) Renumber(p);
            }
            Apply(ref shape, keepBounds);
        }

        /// <summary>Moves a node (or the handle <paramref name="types"/> names) by <paramref name="offset"/> and puts the new geometry in <paramref name="shape"/>.</summary>
        public void AdjustNode(ref Shape shape, int pathIndex, int nodeIndex, Size offset, AdjustEditingShapeTypes types, bool keepBounds, bool notify)
        {
            var n = paths[pathIndex][nodeIndex];
            var location = n.Location;
            var c1 = n.Control1 ?? n.Location;
            var c2 = n.Control2 ?? n.Location;
            AdjustNode(n.EditingType, ref location, ref c1, ref c2, offset, types);
            paths[pathIndex][nodeIndex] = new FreeFormNode(n.PathIndex, n.NodeIndex, location, n.SegmentType, n.EditingType,
                n.Control1.HasValue ? c1 : (Point?)null, n.Control2.HasValue ? c2 : (Point?)null, n.IsClosedNode);
            Apply(ref shape, keepBounds);
        }

        /// <summary>
        /// Moves a node with its handles, or one handle (<see cref="AdjustEditingShapeTypes.Control1"/>: the first,
        /// <see cref="AdjustEditingShapeTypes.Control"/>: the second); a smooth node turns its other handle to stay in line.
        /// </summary>
        public static void AdjustNode(EditingType editingType, ref Point location, ref Point control1, ref Point control2, Size offset, AdjustEditingShapeTypes adjustType)
        {
            bool first = (adjustType & AdjustEditingShapeTypes.Control1) != 0;
            bool second = !first && (adjustType & AdjustEditingShapeTypes.Control) != 0;
            if (!first && !second)
            {
                location = Move(location, offset);
                control1 = Move(control1, offset);
                control2 = Move(control2, offset);
            }
            else if (first)
            {
                control1 = Move(control1, offset);
                if (editingType == EditingType.Smooth) control2 = Mirror(location, control1, control2);
            }
            else
            {
                control2 = Move(control2, offset);
                if (editingType == EditingType.Smooth) control1 = Mirror(location, control2, control1);
            }
        }

        private static Point Move(Point p, Size offset) => new Point(p.X + offset.Width, p.Y + offset.Height);

        /// <summary>The other handle of a smooth node: opposite <paramref name="moved"/> through <paramref name="center"/>, keeping its length.</summary>
        private static Point Mirror(Point center, Point moved, Point other)
        {
            double dx = moved.X - center.X, dy = moved.Y - center.Y;
            double len = Math.Sqrt(dx * dx + dy * dy);
            double otherLen = Math.Sqrt((other.X - center.X) * (other.X - center.X) + (other.Y - center.Y) * (other.Y - center.Y));
            if (len == 0) return other;
            return new Point(center.X - dx / len * otherLen, center.Y - dy / len * otherLen);
        }

        /// <summary>
        /// The two handles a smooth curve gives <paramref name="current"/> between its neighbours: along the line from
        /// the previous to the next node, a third of the distance to each neighbour. A missing neighbour (the first
        /// or the last node of an open path) stands at the node itself.
        /// </summary>
        public static Point?[] FindSmoothCurveControlPoint(Point? previousNode, Point current, Point? next)
        {
            var previous = previousNode ?? current;
            var to = next ?? current;
            double tx = to.X - previous.X, ty = to.Y - previous.Y;
            double len = Math.Sqrt(tx * tx + ty * ty);
            if (len == 0) return new Point?[] { current, current };
            double dPrev = Math.Sqrt((current.X - previous.X) * (current.X - previous.X) + (current.Y - previous.Y) * (current.Y - previous.Y)) / 3;
            double dNext = Math.Sqrt((to.X - current.X) * (to.X - current.X) + (to.Y - current.Y) * (to.Y - current.Y)) / 3;
            tx /= len;
            ty /= len;
            return new Point?[] { new Point(current.X - tx * dPrev, current.Y - ty * dPrev), new Point(current.X + tx * dNext, current.Y + ty * dNext) };
        }

        /// <summary>
        /// The builder of a shape's geometry placed in <paramref name="bounds"/>: a free-form's own paths (scaled to the
        /// bounds), or the outline of the shape's rectangle.
        /// </summary>
        public static FreeFormBuilder FromShape(Shape shape, Rectangle bounds, bool flip, bool rightToLeft)
        {
            var kept = shape?.Geometry;
            FreeFormBuilder builder;
            if (kept != null && kept.PathCount > 0)
            {
                builder = kept.Clone();
                var from = kept.ShapeBounds;
                double sx = from.Width > 0 ? bounds.Width / from.Width : 1, sy = from.Height > 0 ? bounds.Height / from.Height : 1;
                builder.Transform(p => new Point(bounds.X + (p.X - from.X) * sx, bounds.Y + (p.Y - from.Y) * sy));
            }
            else
            {
                builder = new FreeFormBuilder(shape?.WorksheetDrawing, EditingType.Corner, bounds.Left, bounds.Top);
                builder.AddNodes(SegmentType.Line, EditingType.Corner, bounds.Right, bounds.Top, double.NaN, double.NaN, double.NaN, double.NaN);
                builder.AddNodes(SegmentType.Line, EditingType.Corner, bounds.Right, bounds.Bottom, double.NaN, double.NaN, double.NaN, double.NaN);
                builder.AddNodes(SegmentType.Line, EditingType.Corner, bounds.Left, bounds.Bottom, double.NaN, double.NaN, double.NaN, double.NaN);
                builder.Close();
            }
            if (flip && shape != null)
            {
                double cx = bounds.X + bounds.Width / 2, cy = bounds.Y + bounds.Height / 2;
                bool h = shape.HorizontalFlip ^ rightToLeft, v = shape.VerticalFlip;
                builder.Transform(p => new Point(h ? 2 * cx - p.X : p.X, v ? 2 * cy - p.Y : p.Y));
            }
            return builder;
        }

        /// <summary>
        /// Makes the paths a free-form shape (or gives them to <paramref name="shape"/>): anchored over the paths'
        /// bounds, on the drawing of <see cref="Shapes"/> when it is new.
        /// </summary>
        public Shape ConvertToShape(Shape shape, bool displayFormulas, bool add, bool select)
        {
            var drawing = shape?.WorksheetDrawing ?? Shapes as WorksheetDrawing;
            if (drawing == null) return shape;
            var bounds = ShapeBounds;
            if (shape == null)
                shape = new Shape(drawing, ShapeType.FreeForm);
            if (displayFormulas) bounds = new Rectangle(bounds.Left / 2, bounds.Top, bounds.Right / 2, bounds.Bottom);
            var rect = bounds;
            shape.Geometry = Clone();
            drawing.UpdateDrawingObjectAnchorPoints(shape, ref rect);
            if (add && !drawing.Contains(shape)) drawing.Add(shape);
            if (select) shape.Select(false);
            return shape;
        }

        private void Apply(ref Shape shape, bool keepBounds)
        {
            if (shape == null) return;
            shape.Geometry = Clone();
            if (!keepBounds && shape.WorksheetDrawing != null && shape.Parent == null)
            {
                var rect = ShapeBounds;
                shape.WorksheetDrawing.UpdateDrawingObjectAnchorPoints(shape, ref rect);
            }
        }

        private void Transform(Func<Point, Point> f)
        {
            for (int p = 0; p < paths.Count; p++)
                for (int i = 0; i < paths[p].Count; i++)
                {
                    var n = paths[p][i];
                    paths[p][i] = new FreeFormNode(n.PathIndex, n.NodeIndex, f(n.Location), n.SegmentType, n.EditingType,
                        n.Control1.HasValue ? f(n.Control1.Value) : (Point?)null, n.Control2.HasValue ? f(n.Control2.Value) : (Point?)null, n.IsClosedNode);
                }
        }

        private void Renumber(int p)
        {
            var path = paths[p];
            for (int i = 0; i < path.Count; i++)
            {
                var n = path[i];
                if (n.PathIndex != p || n.NodeIndex != i)
                    path[i] = new FreeFormNode(p, i, n.Location, n.SegmentType, n.EditingType, n.Control1, n.Control2, n.IsClosedNode);
            }
        }
    }
}
