using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Commands;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// The editing side of the drawing layer: what a shape editor asks while the user selects, moves, resizes,
    /// rotates, flips and crops objects (their rectangles at a zoom, the anchors of a rectangle, the target of a
    /// selection inside groups, the editing state kept in <see cref="ShapeEditingData"/>).
    /// </summary>
    public partial class WorksheetDrawing
    {
        /// <summary>The smallest size (pixels) a resize leaves an object.</summary>
        private const double MinimumSize = 1.0;

        private Shape selectedConnector;

        /// <summary>True when the sheet has drawing objects to show, move or hit.</summary>
        public bool IsAvailable() => shapes.Count > 0;

        /// <summary>The object at a z-order position (0 = bottom), or null.</summary>
        public Shape GetShape(int index) => index >= 0 && index < shapes.Count ? shapes[index] : null;

        /// <summary>The object of a name; with <paramref name="includeChildren"/> the shapes inside groups are searched too.</summary>
        public Shape FindShape(string name, bool includeChildren)
        {
            var shape = Find(name);
            if (shape != null || !includeChildren) return shape;
            foreach (var group in shapes.OfType<GroupShape>())
            {
                var child = GetChildrenShapes(group, true).FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
                if (child != null) return child;
            }
            return null;
        }

        public bool Contains(Shape shape) => shapes.Contains(shape);

        public IShapeRange SelectedShapes => new ShapeList(SelectedDrawingObjects);

        public IShapeRange Range(Shape[] list) => new ShapeList(list ?? new Shape[0]);

        /// <summary>Deletes every object of the sheet.</summary>
        public void Delete()
        {
            foreach (var s in shapes.ToArray()) Remove(s);
        }

        /// <summary>The shape whose look new shapes take (set by the user), or null.</summary>
        public Shape DefaultShape { get; internal set; }

        /// <summary>Moves a shape one place up (or down) in the z-order.</summary>
        public void ZOrderStep(Shape shape, bool forward)
        {
            int i = shapes.IndexOf(shape);
            int j = forward ? i + 1 : i - 1;
            if (i < 0 || j < 0 || j >= shapes.Count) return;
            shapes[i] = shapes[j];
            shapes[j] = shape;
            Notify(shape, ShapeChangeType.ShapeUpdated);
        }

        /// <summary>Takes a shape off the sheet's list (into a group) without deleting it.</summary>
        internal void Detach(Shape shape)
        {
            if (shapes.Remove(shape)) selected.Remove(shape);
        }

        /// <summary>Puts the sheet's list of top-level objects back as it was (an undo).</summary>
        internal void Restore(List<Shape> list)
        {
            foreach (var s in shapes.Except(list).ToArray()) { selected.Remove(s); Notify(s, ShapeChangeType.Remove); }
            shapes.Clear();
            foreach (var s in list) { s.WorksheetDrawing = this; shapes.Add(s); }
            Worksheet.WorkbookSet?.UIManager?.NotifyShapeChanged(Worksheet, new ShapeEventArgs((IShape)null, ShapeChangeType.ShapeUpdated));
        }

        /// <summary>
        /// A builder for a free-form about to be drawn on the sheet (the factory's kind; the arguments tell how the
        /// drawing goes on: point by point, open or closed, at the host's scale; the builder keeps no more than its paths).
        /// </summary>
        public API.Drawing.FreeFormBuilder BuildFreeform(bool pointByPoint, bool closed, bool scaled)
        {
            return (Worksheet.WorkbookSet?.Factory ?? DefaultSpreadsheetFactory.Instance).CreateFreeFormBuilder(this);
        }

        /// <summary>The rectangle the paths of a builder cover.</summary>
        public virtual Rectangle GetGeometryBounds(API.Drawing.FreeFormBuilder builder) => builder?.ShapeBounds ?? Rectangle.Empty;

        /// <summary>The frame holding the chart of a chart sheet (the first chart frame of the sheet), or null.</summary>
        public Shape GetChartContainer() => shapes.Find(s => s is GraphicFrame g && g.GraphicObject is Charts.ChartObject);

        /// <summary>The group a shape is in, or null.</summary>
        public Shape GetParentShape(Shape shape) => shape?.Parent as Shape;

        /// <summary>
        /// The object a selection of <paramref name="shape"/> acts on: the shape itself or the nearest group around
        /// it that is selected; when none is, the outermost group (a click on a child selects its group first).
        /// </summary>
        public Shape FindTargetSelectedShape(Shape shape)
        {
            if (shape == null) return null;
            for (DrawingObject o = shape; o != null; o = o.Parent)
                if (o.Selected) return o as Shape;
            return shape.Root as Shape;
        }

        /// <summary>The shapes of a group (with <paramref name="recursive"/>, the shapes of the groups inside it instead of those groups).</summary>
        public static Shape[] GetChildrenShapes(GroupShape group, bool recursive)
        {
            var list = new List<Shape>();
            if (group != null) CollectChildren(group.Items, recursive, list);
            return list.ToArray();
        }

        /// <summary>The shapes of a composite shape (with <paramref name="recursive"/>, the shapes of the composites inside it instead).</summary>
        public static Shape[] GetChildrenShapes(ICompositeShape composite, bool recursive)
        {
            if (composite is GroupShape group) return GetChildrenShapes(group, recursive);
            var list = new List<Shape>();
            if (composite != null)
                for (int i = 0; i < composite.Count; i++)
                {
                    if (recursive && composite[i] is ICompositeShape inner) list.AddRange(GetChildrenShapes(inner, true));
                    else if (composite[i] is Shape s) list.Add(s);
                }
            return list.ToArray();
        }

        private static void CollectChildren(IEnumerable<Shape> items, bool recursive, List<Shape> list)
        {
            foreach (var s in items)
            {
                if (recursive && s is GroupShape g) CollectChildren(g.Items, true, list);
                else list.Add(s);
            }
        }

        /// <summary>The one shape a selection stands for: the selected object itself, or its group when the group is selected.</summary>
        public static Shape GetUniqueSelectedShape(Shape selected)
        {
            if (selected == null) return null;
            return selected.Parent is Shape parent && parent.Selected ? GetUniqueSelectedShape(parent) : selected;
        }

        /// <summary>The shapes an action of the user works on: the selected ones, children of groups included.</summary>
        public Shape[] GetProcessingDrawingObjects() => SelectedDrawingObjects;

        /// <summary>
        /// True when every object of <paramref name="objects"/> may take the action: there is one at least, it is on
        /// this sheet, and (with <paramref name="checkProtection"/>) the sheet's protection leaves locked objects alone.
        /// </summary>
        public bool CanProcessShape(DrawingObject[] objects, bool checkProtection = true, ShapeActionsCommand.Actions actions = ShapeActionsCommand.Actions.Unknown)
        {
            if (objects == null || objects.Length == 0) return false;
            bool objectsLocked = Worksheet.ProtectionMode != ProtectionMode.None && (Worksheet.Locks & WorksheetLocks.Objects) != 0;
            foreach (var o in objects)
            {
                if (o == null || o.Root.WorksheetDrawing != this) return false;
                if (checkProtection && objectsLocked && o.Locked) return false;
            }
            return true;
        }

        #region editing state

        /// <summary>Makes the editing state of an action; hosts keep more in their own.</summary>
        protected virtual ShapeEditingData CreateShapeEditingData(ShapeEditingData.ShapeEditingType editingType = ShapeEditingData.ShapeEditingType.Shape)
        {
            return new ShapeEditingData(editingType, null);
        }

        protected virtual void OnStartEditingText(Shape drawingObject)
        {
        }

        protected virtual void OnStopEditingText(Shape drawingObject)
        {
        }

        /// <summary>Starts an action of the mouse or the keyboard (move, resize, rotate, adjust, text...) on shapes.</summary>
        public void StartAction(Shape[] shapes, ShapeEditingData.ShapeEditingType editingType)
        {
            var data = CreateShapeEditingData(editingType);
            data.EditingType = editingType;
            data.Shape = shapes != null && shapes.Length > 0 ? shapes[0] : null;
            ShapeEditingData = data;
            if (editingType == ShapeEditingData.ShapeEditingType.ShapeText && data.Shape != null)
            {
                data.Shape.IsEditingText = true;
                OnStartEditingText(data.Shape);
            }
        }

        /// <summary>Ends an action of the mouse (move, resize, rotate, adjust, drag, rectangle selection); other editing stays.</summary>
        public void StopMouseAction()
        {
            var data = ShapeEditingData;
            if (data == null) return;
            switch (data.EditingType)
            {
                case ShapeEditingData.ShapeEditingType.Move:
                case ShapeEditingData.ShapeEditingType.Resize:
                case ShapeEditingData.ShapeEditingType.Rotate:
                case ShapeEditingData.ShapeEditingType.Adjust:
                case ShapeEditingData.ShapeEditingType.Drag:
                case ShapeEditingData.ShapeEditingType.SelectDrawingObject:
                    ShapeEditingData = null;
                    break;
            }
        }

        /// <summary>Ends the editing of a shape (its text, points, crop...): the editing state is dropped.</summary>
        public void StopEditingShape()
        {
            var data = ShapeEditingData;
            if (data == null) return;
            ShapeEditingData = null;
            var shape = data.Shape;
            if (shape != null && shape.IsEditingText)
            {
                shape.IsEditingText = false;
                OnStopEditingText(shape);
            }
            if (shape != null) Notify(shape, ShapeChangeType.ShapeUpdated);
        }

        /// <summary>Starts cropping a picture (the picture is the target; its source image shows around it).</summary>
        public void StartCropping(IPicture picture, bool immediate)
        {
            var target = picture as Picture ?? SelectedDrawingObjects.OfType<Picture>().FirstOrDefault();
            if (target == null) return;
            var data = CreateShapeEditingData(ShapeEditingData.ShapeEditingType.Crop);
            data.EditingType = ShapeEditingData.ShapeEditingType.Crop;
            data.Shape = target;
            data.TargetPicture = target;
            data.SourceImage = target;
            data.SourceImageRect = GetPictureSourceImageRectangle(target);
            ShapeEditingData = data;
            Notify(target, ShapeChangeType.ShapeUpdated);
        }

        /// <summary>Ends cropping; with <paramref name="cancel"/> the picture keeps the crop it had.</summary>
        public void StopCropping(bool cancel)
        {
            var data = ShapeEditingData;
            if (data == null || data.EditingType != ShapeEditingData.ShapeEditingType.Crop) return;
            ShapeEditingData = null;
            if (data.Shape != null) Notify(data.Shape, ShapeChangeType.ShapeUpdated);
        }

        /// <summary>The rectangle (pixels, zoom 1) the whole source image of a picture covers, its crop undone.</summary>
        public Rectangle GetPictureSourceImageRectangle(Picture picture)
        {
            var bounds = GetRectangleFromAnchorPoints(null, picture, Worksheet.View.DisplayFormulas, true, 1.0);
            if (picture == null) return bounds;
            double width = bounds.Width / Math.Max(1e-9, 1 - picture.CropLeft - picture.CropRight);
            double height = bounds.Height / Math.Max(1e-9, 1 - picture.CropTop - picture.CropBottom);
            return new Rectangle(bounds.X - picture.CropLeft * width, bounds.Y - picture.CropTop * height,
                bounds.X - picture.CropLeft * width + width, bounds.Y - picture.CropTop * height + height);
        }

        /// <summary>True when the adjust handles of the selected shape show (one shape selected, no other editing).</summary>
        public bool IsDisplayAdjustHandles()
        {
            var data = ShapeEditingData;
            return SelectedDrawingObjectCount == 1 && (data == null || data.EditingType == ShapeEditingData.ShapeEditingType.Adjust);
        }

        /// <summary>Forgets what was measured for an object's painting (its rectangle, its children, its text).</summary>
        public void ClearCachePaintingLayout(DrawingObject drawingObject, bool children, bool invalidate, bool textOnly)
        {
            if (drawingObject is Shape s)
            {
                s.VisualElement = null;
                if (children && s is GroupShape g)
                    foreach (var c in g.Items) ClearCachePaintingLayout(c, true, false, textOnly);
                if (invalidate) Notify(s, ShapeChangeType.ShapeUpdated);
            }
        }

        #endregion

        #region selection

        /// <summary>
        /// Selects (or deselects) a shape; with <paramref name="clear"/> the other objects are deselected first.
        /// Gives the shape selected, or null when nothing was.
        /// </summary>
        public virtual Shape Select(Shape drawingObject, bool isSelected, bool clear, bool showGripper = false, bool isKeyboardAction = true, bool checkSheetDrawingManager = true)
        {
            if (drawingObject == null) return null;
            if (!isSelected)
            {
                Deselect(drawingObject);
                return null;
            }
            if (checkSheetDrawingManager && drawingObject.Root.WorksheetDrawing != this) return null;
            Select(drawingObject, !clear);
            return drawingObject;
        }

        /// <summary>
        /// Selects (or deselects) any drawing object (the root of a group, a form control): a shape as the shape overload does,
        /// another object in the selection without being given back.
        /// </summary>
        public Shape Select(DrawingObject drawingObject, bool isSelected, bool clear, bool showGripper, bool isKeyboardAction, bool checkSheetDrawingManager)
        {
            if (drawingObject is Shape shape) return Select(shape, isSelected, clear, showGripper, isKeyboardAction, checkSheetDrawingManager);
            if (drawingObject == null) return null;
            if (!isSelected) Deselect(drawingObject);
            else if (!checkSheetDrawingManager || drawingObject.Root.WorksheetDrawing == this) Select(drawingObject, !clear);
            return null;
        }

        /// <summary>Deselects an object (every object when null); with <paramref name="notify"/> the sheet repaints.</summary>
        public void Deselect(DrawingObject drawingObject, bool notify, bool deselectChildren, bool clearEditing)
        {
            if (clearEditing) StopEditingShape();
            var list = drawingObject == null ? selected.ToArray() : new[] { drawingObject };
            foreach (var o in list)
            {
                if (deselectChildren) DeSelectChildren(o, true, notify);
                if (notify) Deselect(o);
                else if (selected.Remove(o)) o.SetSelected(false);
            }
        }

        /// <summary>Selects every visible top-level object (with <paramref name="includeNotes"/> the note boxes too).</summary>
        public void SelectAll(bool includeNotes, bool clear)
        {
            if (clear) DeselectAll();
            foreach (var s in shapes.ToArray())
                if (s.Visible && (includeNotes || !(s is CellNote)))
                    Select(s, true);
        }

        /// <summary>Selects the next (or previous) visible object in z-order after the selected one, wrapping round.</summary>
        public void SelectNextDrawingObject(bool forward, bool clear, bool includeNotes)
        {
            var candidates = shapes.Where(s => s.Visible && (includeNotes || !(s is CellNote))).ToList();
            if (candidates.Count == 0) return;
            var current = selected.Count > 0 ? selected[selected.Count - 1].Root as Shape : null;
            int index = current == null ? -1 : candidates.IndexOf(current);
            int next = index < 0 ? (forward ? 0 : candidates.Count - 1) : (index + (forward ? 1 : -1) + candidates.Count) % candidates.Count;
            Select(candidates[next], true, clear);
        }

        /// <summary>Deselects the children of a group (with <paramref name="recursive"/>, their children too).</summary>
        public void DeSelectChildren(DrawingObject drawingObject, bool recursive, bool notify)
        {
            if (!(drawingObject is GroupShape group)) return;
            foreach (var child in group.Items)
            {
                if (child.Selected)
                {
                    if (notify) Deselect(child);
                    else { selected.Remove(child); child.SetSelected(false); }
                }
                if (recursive) DeSelectChildren(child, true, notify);
            }
        }

        /// <summary>Marks a connector as the one being joined or moved (its ends show).</summary>
        public void SelectConnector(Shape connector)
        {
            selectedConnector = connector;
            if (connector != null) Notify(connector, ShapeChangeType.ShapeUpdated);
        }

        public void DeselectConnector()
        {
            var connector = selectedConnector;
            selectedConnector = null;
            if (connector != null && connector.IsAlive) Notify(connector, ShapeChangeType.ShapeUpdated);
        }

        /// <summary>The objects anchored (even partly) in a block of cells, bottom first.</summary>
        public Shape[] QueryObjects(int row, int column, int row2, int column2, bool includeHidden, bool includeNotes)
        {
            return shapes.Where(s => (includeHidden || s.Visible) && (includeNotes || !(s is CellNote))
                && s.StartAnchorPoint.Row <= row2 && s.EndAnchorPoint.Row >= row
                && s.StartAnchorPoint.Column <= column2 && s.EndAnchorPoint.Column >= column).ToArray();
        }

        /// <summary>
        /// The objects whose rectangle (zoom 1) meets the area [left, right] x [top, bottom], bottom first
        /// (<paramref name="topFirst"/>: top first): what a painter draws or a hit test tries, per <paramref name="type"/>.
        /// </summary>
        public DrawingObject[] QueryPaintObjects(double left, double top, double right, double bottom, bool topFirst, QueryShapeType type)
        {
            bool displayFormulas = Worksheet.View.DisplayFormulas;
            var area = new Rectangle(left, top, Math.Max(left, right) + MinimumSize, Math.Max(top, bottom) + MinimumSize);
            var found = new List<DrawingObject>();
            IEnumerable<Shape> candidates = shapes;
            if (type == QueryShapeType.GroupAny || type == QueryShapeType.ActualGroup || type == QueryShapeType.Shape)
                candidates = shapes.SelectMany(s => s is GroupShape g ? GetChildrenShapes(g, true).AsEnumerable() : (type == QueryShapeType.ActualGroup ? Enumerable.Empty<Shape>() : new[] { s }));
            foreach (var s in candidates)
            {
                if (!s.Visible) continue;
                if (s is CellNote && (type == QueryShapeType.IgnoreCellNote || type == QueryShapeType.Control)) continue;
                if (type == QueryShapeType.Control && !(s is FormControls.ControlShape)) continue;
                if (type == QueryShapeType.Invalidated && s.VisualElement != null) continue;
                var r = GetRectangleFromAnchorPoints(null, s, displayFormulas, true, 1.0);
                if (s.Rotation != 0) r = RotateBounds(r, s.Rotation);
                r.Width = Math.Max(r.Width, MinimumSize);
                r.Height = Math.Max(r.Height, MinimumSize);
                if (r.IntersectsWith(area)) found.Add(s);
            }
            if (topFirst) found.Reverse();
            return found.ToArray();
        }

        #endregion

        #region geometry

        /// <summary>
        /// The rectangle of an object from its anchors at a zoom (columns twice as wide while formulas show);
        /// with <paramref name="normalize"/>, an object whose end anchor lies before its start still gives a positive size.
        /// </summary>
        public Rectangle GetRectangleFromAnchorPoints(IDrawingContext context, DrawingObject drawingObject, bool displayFormulas, bool normalize = true, double zoom = 1.0)
        {
            if (drawingObject == null) return Rectangle.Empty;
            double sdx = displayFormulas ? zoom * 2 : zoom;
            return GetRectangle(drawingObject.StartAnchorPoint, drawingObject.EndAnchorPoint, sdx, zoom, normalize);
        }

        /// <summary>The rectangle of an object with its columns scaled by <paramref name="sdx"/> and its rows by <paramref name="sdy"/>.</summary>
        public Rectangle GetRectangle(IDrawingContext context, DrawingObject drawingObject, double sdx, double sdy, bool normalize)
        {
            if (drawingObject == null) return Rectangle.Empty;
            return GetRectangle(drawingObject.StartAnchorPoint, drawingObject.EndAnchorPoint, sdx, sdy, normalize);
        }

        /// <summary>The rectangle of an object at the zoom of <paramref name="context"/> (1 without one).</summary>
        public Rectangle GetRectangle(IDrawingContext context, DrawingObject drawingObject, bool displayFormulas)
        {
            return GetRectangleFromAnchorPoints(context, drawingObject, displayFormulas, true, context?.ZoomScale ?? 1.0);
        }

        /// <summary>The anchors of a rectangle (pixels at <paramref name="zoom"/>; columns twice as wide with <paramref name="displayFormulas"/>).</summary>
        public void GetAnchorPoint(Rectangle rectangle, out AnchorPoint start, out AnchorPoint end, bool displayFormulas, double zoom)
        {
            double sdx = displayFormulas ? zoom * 2 : zoom;
            if (sdx <= 0 || zoom <= 0) { sdx = 1; zoom = 1; }
            start = GetAnchorPoint(rectangle.Left / sdx, rectangle.Top / zoom);
            end = GetAnchorPoint(rectangle.Right / sdx, rectangle.Bottom / zoom);
        }

        /// <summary>The anchors of an object (a child of a group keeps its own).</summary>
        public void GetAnchorPoint(DrawingObject drawingObject, out AnchorPoint start, out AnchorPoint end)
        {
            start = drawingObject?.StartAnchorPoint ?? AnchorPoint.Origin;
            end = drawingObject?.EndAnchorPoint ?? AnchorPoint.Origin;
        }

        /// <summary>The rectangle between two anchors with the columns scaled by <paramref name="sdx"/> and the rows by <paramref name="sdy"/>.</summary>
        private Rectangle GetRectangle(AnchorPoint start, AnchorPoint end, double sdx, double sdy, bool normalize)
        {
            GetDistance(AnchorPoint.Origin, start, out double x1, out double y1, sdx, sdy);
            GetDistance(AnchorPoint.Origin, end, out double x2, out double y2, sdx, sdy);
            if (!normalize) return new Rectangle(x1, y1, x2, y2);
            return new Rectangle(Math.Min(x1, x2), Math.Min(y1, y2), Math.Max(x1, x2), Math.Max(y1, y2));
        }

        /// <summary>The distance (pixels) from one anchor to another, columns scaled by <paramref name="sdx"/>, rows by <paramref name="sdy"/>.</summary>
        public void GetDistance(AnchorPoint from, AnchorPoint to, out double x, out double y, double sdx = 1.0, double sdy = 1.0)
        {
            GetDistance(ref from, ref to, out x, out y, sdx, sdy);
        }

        public void GetDistance(ref AnchorPoint from, ref AnchorPoint to, out double x, out double y, double sdx, double sdy)
        {
            var layout = Worksheet.LayoutManager;
            x = Span(layout, from.Column, to.Column, false) * sdx + (to.ColumnOffset - from.ColumnOffset) * sdx;
            y = Span(layout, from.Row, to.Row, true) * sdy + (to.RowOffset - from.RowOffset) * sdy;
        }

        private static double Span(LayoutManager layout, int from, int to, bool rows)
        {
            return to >= from ? layout.GetDistance(from, to, 1, rows) : -layout.GetDistance(to, from, 1, rows);
        }

        /// <summary>Moves an anchor by a distance (pixels at <paramref name="zoom"/>; columns twice as wide with <paramref name="doubleColumns"/>).</summary>
        public void MoveBy(ref AnchorPoint anchor, double dx, double dy, double zoom, bool doubleColumns)
        {
            double sdx = doubleColumns ? zoom * 2 : zoom;
            GetDistance(AnchorPoint.Origin, anchor, out double x, out double y, sdx, zoom);
            anchor = GetAnchorPoint((x + dx) / sdx, (y + dy) / zoom);
        }

        /// <summary>Sets the anchors of an object from a rectangle (pixels, zoom 1) and gives the rectangle the anchors hold.</summary>
        public void UpdateDrawingObjectAnchorPoints(DrawingObject drawingObject, ref Rectangle rectangle)
        {
            if (drawingObject == null) return;
            drawingObject.StartAnchorPoint = GetAnchorPoint(rectangle.Left, rectangle.Top);
            drawingObject.EndAnchorPoint = GetAnchorPoint(rectangle.Right, rectangle.Bottom);
            rectangle = drawingObject.Bounds;
            if (drawingObject is Shape s) Notify(s, ShapeChangeType.Moved);
        }

        /// <summary>The smallest and the largest anchor over objects (their top-left and bottom-right corners).</summary>
        public static void UnionAnchorPoints(IList<DrawingObject> drawingObjects, out AnchorPoint min, out AnchorPoint max)
        {
            min = max = AnchorPoint.Origin;
            bool first = true;
            foreach (var o in drawingObjects)
            {
                if (o == null) continue;
                if (first) { min = o.StartAnchorPoint; max = o.EndAnchorPoint; first = false; }
                min = Min(min, Min(o.StartAnchorPoint, o.EndAnchorPoint));
                max = Max(max, Max(o.StartAnchorPoint, o.EndAnchorPoint));
            }
        }

        /// <summary>Widens <paramref name="start"/> and <paramref name="end"/> to the anchors of every object of the sheet.</summary>
        public void UnionAnchorPoints(ref AnchorPoint start, ref AnchorPoint end)
        {
            foreach (var s in shapes)
            {
                start = Min(start, Min(s.StartAnchorPoint, s.EndAnchorPoint));
                end = Max(end, Max(s.StartAnchorPoint, s.EndAnchorPoint));
            }
        }

        private static AnchorPoint Min(AnchorPoint a, AnchorPoint b)
        {
            bool rowA = a.Row < b.Row || (a.Row == b.Row && a.RowOffset <= b.RowOffset);
            bool colA = a.Column < b.Column || (a.Column == b.Column && a.ColumnOffset <= b.ColumnOffset);
            return new AnchorPoint(rowA ? a.Row : b.Row, rowA ? a.RowOffset : b.RowOffset, colA ? a.Column : b.Column, colA ? a.ColumnOffset : b.ColumnOffset);
        }

        private static AnchorPoint Max(AnchorPoint a, AnchorPoint b)
        {
            bool rowA = a.Row > b.Row || (a.Row == b.Row && a.RowOffset >= b.RowOffset);
            bool colA = a.Column > b.Column || (a.Column == b.Column && a.ColumnOffset >= b.ColumnOffset);
            return new AnchorPoint(rowA ? a.Row : b.Row, rowA ? a.RowOffset : b.RowOffset, colA ? a.Column : b.Column, colA ? a.ColumnOffset : b.ColumnOffset);
        }

        /// <summary>The rectangle covering objects (their first <paramref name="count"/>), at a scale, rotated bounds included.</summary>
        public Rectangle GetUnionRectangle(Shape[] drawingObjects, int count, bool displayFormulas, double scale, bool rightToLeft)
        {
            var union = Rectangle.Empty;
            bool first = true;
            for (int i = 0; i < Math.Min(count, drawingObjects?.Length ?? 0); i++)
            {
                var o = drawingObjects[i];
                if (o == null) continue;
                var r = GetRectangleFromAnchorPoints(null, o, displayFormulas, true, scale);
                if (o.Rotation != 0) r = RotateBounds(r, o.Rotation);
                if (first) { union = r; first = false; } else union.Union(r);
            }
            return union;
        }

        /// <summary>The rectangle an object shows in: its anchors' rectangle, turned by its rotation with <paramref name="applyGeoTransform"/>.</summary>
        public virtual Rectangle GetDisplayRectangle(DrawingObject drawingObject, Rectangle anchorPoints, bool applyZoom = true, bool applyGeoTransform = false)
        {
            if (drawingObject == null || !applyGeoTransform || drawingObject.Rotation == 0) return anchorPoints;
            return RotateBounds(anchorPoints, drawingObject.Rotation);
        }

        public virtual Rectangle GetDisplayRectangle(IDrawingContext context, DrawingObject drawingObject, Rectangle itemRect)
        {
            return GetDisplayRectangle(drawingObject, itemRect, true, false);
        }

        public virtual Rectangle GetDisplayRectangle(IDrawingContext context, DrawingObject drawingObject)
        {
            double zoom = context?.ZoomScale ?? 1.0;
            return GetDisplayRectangle(context, drawingObject, GetRectangleFromAnchorPoints(context, drawingObject, Worksheet.View.DisplayFormulas, true, zoom));
        }

        /// <summary>The rectangle an object is painted in, and the zoom it is painted at (the sheet's zoom).</summary>
        public virtual Rectangle GetPaintRect(DrawingObject drawingObject, out double zoomFactor)
        {
            zoomFactor = Worksheet.View.Zoom;
            return GetRectangleFromAnchorPoints(null, drawingObject, Worksheet.View.DisplayFormulas, true, zoomFactor);
        }

        /// <summary>Narrows a painting rectangle of a shape to what shows of it: a shape inside a chart stays inside the chart's frame.</summary>
        public void RefinePaintingRectangle(Shape shape, ref Rectangle rectangle)
        {
            var chart = shape?.FindChartShape(false);
            if (chart == null || chart == shape) return;
            var frame = GetRectangleFromAnchorPoints(null, chart, Worksheet.View.DisplayFormulas, true, 1.0);
            rectangle = Rectangle.Intersect(rectangle, frame);
        }

        /// <summary>Moves a rectangle (pixels, zoom 1) so that it does not start before the first row or column of the sheet.</summary>
        public void PullRectangleInsideLayout(ref Rectangle rectangle)
        {
            if (rectangle.X < 0) rectangle.X = 0;
            if (rectangle.Y < 0) rectangle.Y = 0;
        }

        /// <summary>The ends of a connector in a rectangle: begin at the top-left corner and end at the bottom-right, mirrored by its flips.</summary>
        public void GetConnectionLocation(ConnectionShape connector, Rectangle bounds, out Point from, out Point to)
        {
            double x1 = bounds.Left, x2 = bounds.Right, y1 = bounds.Top, y2 = bounds.Bottom;
            if (connector != null && connector.HorizontalFlip) { var t = x1; x1 = x2; x2 = t; }
            if (connector != null && connector.VerticalFlip) { var t = y1; y1 = y2; y2 = t; }
            from = new Point(x1, y1);
            to = new Point(x2, y2);
        }

        /// <summary>The bounding box of a rectangle turned by <paramref name="degrees"/> about its centre.</summary>
        private static Rectangle RotateBounds(Rectangle r, double degrees)
        {
            var corners = GeometryHelper.Rotate(r, GeometryHelper.ToRadians(degrees));
            GeometryHelper.MinMax(corners, out double minX, out double maxX, out double minY, out double maxY);
            return new Rectangle(minX, minY, maxX, maxY);
        }

        #endregion

        #region flipping, rotating and resizing

        /// <summary>Mirrors a shape (left to right with <paramref name="horizontal"/>, else top to bottom).</summary>
        public void FlipShape(Shape shape, bool horizontal)
        {
            if (shape == null) return;
            if (horizontal) shape.HorizontalFlip = !shape.HorizontalFlip;
            else shape.VerticalFlip = !shape.VerticalFlip;
            Notify(shape, ShapeChangeType.ShapeUpdated);
        }

        /// <summary>Turns a shape by <paramref name="degrees"/> (added to its rotation, kept in [0, 360)).</summary>
        public void RotateShape(Shape shape, double degrees)
        {
            if (shape == null) return;
            shape.Rotation = GeometryHelper.ToPositiveDegree(shape.Rotation + degrees);
            Notify(shape, ShapeChangeType.ShapeUpdated);
        }

        /// <summary>True when a resize from <paramref name="anchor"/> turns the object over left to right (its width went through zero).</summary>
        public bool ShouldFlipH(ResizeAnchor anchor, double oldWidth, double newWidth, bool isFlip)
        {
            if (!isFlip || !MovesHorizontally(anchor)) return false;
            return Math.Sign(oldWidth) != 0 && Math.Sign(newWidth) == -Math.Sign(oldWidth);
        }

        /// <summary>True when a resize from <paramref name="anchor"/> turns the object over top to bottom (its height went through zero).</summary>
        public bool ShouldFlipV(ResizeAnchor anchor, double oldHeight, double newHeight, bool isFlip)
        {
            if (!isFlip || !MovesVertically(anchor)) return false;
            return Math.Sign(oldHeight) != 0 && Math.Sign(newHeight) == -Math.Sign(oldHeight);
        }

        private static bool MovesHorizontally(ResizeAnchor a) => a != ResizeAnchor.Top && a != ResizeAnchor.Bottom && a != ResizeAnchor.None;

        private static bool MovesVertically(ResizeAnchor a) => a != ResizeAnchor.Left && a != ResizeAnchor.Right && a != ResizeAnchor.None;

        private static bool MovesLeft(ResizeAnchor a) => a == ResizeAnchor.Left || a == ResizeAnchor.TopLeft || a == ResizeAnchor.BottomLeft;

        private static bool MovesTop(ResizeAnchor a) => a == ResizeAnchor.Top || a == ResizeAnchor.TopLeft || a == ResizeAnchor.TopRight;

        /// <summary>
        /// The scale a resize from <paramref name="anchor"/> applies: a side handle scales one axis only; with
        /// <paramref name="lockAspectRatio"/> both axes take the larger change.
        /// </summary>
        public Size GetReSizeRatio(DrawingObject drawingObject, ResizeAnchor anchor, ref Size ratio, bool lockAspectRatio)
        {
            double w = MovesHorizontally(anchor) ? ratio.Width : 1.0;
            double h = MovesVertically(anchor) ? ratio.Height : 1.0;
            if (lockAspectRatio)
            {
                double r;
                if (!MovesHorizontally(anchor)) r = h;
                else if (!MovesVertically(anchor)) r = w;
                else r = Math.Abs(w - 1) >= Math.Abs(h - 1) ? w : h;
                w = h = r;
            }
            ratio = new Size(w, h);
            return ratio;
        }

        /// <summary>
        /// The rectangle of an object scaled by <paramref name="scale"/> from a handle: the opposite side stays
        /// (the centre stays with <paramref name="fromCenter"/>); a negative scale turns it over.
        /// </summary>
        public Rectangle GetPreviewResizeRectangle(DrawingObject origin, DrawingObject drawingObject, Rectangle rectangle, ResizeAnchor anchor, Size scale, bool fromCenter, bool normalize)
        {
            double w = rectangle.Width * scale.Width, h = rectangle.Height * scale.Height;
            double left, top;
            if (fromCenter)
            {
                left = rectangle.X + (rectangle.Width - w) / 2;
                top = rectangle.Y + (rectangle.Height - h) / 2;
            }
            else
            {
                left = MovesLeft(anchor) ? rectangle.Right - w : rectangle.X;
                top = MovesTop(anchor) ? rectangle.Bottom - h : rectangle.Y;
            }
            var r = new Rectangle(left, top, left + w, top + h);
            if (normalize)
                r = new Rectangle(Math.Min(left, left + w), Math.Min(top, top + h), Math.Max(left, left + w), Math.Max(top, top + h));
            return r;
        }

        /// <summary>
        /// The anchor and scale a resize keeps when a shape turned by <paramref name="rotation"/> degrees is resized:
        /// a quarter turn swaps the axes, a half turn mirrors the handle.
        /// </summary>
        public void NormalizeResizeAnchor(ResizeAnchor anchor, Size scale, double rotation, out ResizeAnchor normalized, out Size normalizedScale)
        {
            int quarter = (int)Math.Round(GeometryHelper.ToPositiveDegree(rotation) / 90.0) % 4;
            normalized = anchor;
            normalizedScale = scale;
            for (int i = 0; i < quarter; i++)
            {
                normalized = TurnAnchor(normalized);
                normalizedScale = new Size(normalizedScale.Height, normalizedScale.Width);
            }
        }

        private static ResizeAnchor TurnAnchor(ResizeAnchor a)
        {
            switch (a)
            {
                case ResizeAnchor.Top: return ResizeAnchor.Right;
                case ResizeAnchor.TopRight: return ResizeAnchor.BottomRight;
                case ResizeAnchor.Right: return ResizeAnchor.Bottom;
                case ResizeAnchor.BottomRight: return ResizeAnchor.BottomLeft;
                case ResizeAnchor.Bottom: return ResizeAnchor.Left;
                case ResizeAnchor.BottomLeft: return ResizeAnchor.TopLeft;
                case ResizeAnchor.Left: return ResizeAnchor.Top;
                case ResizeAnchor.TopLeft: return ResizeAnchor.TopRight;
                default: return a;
            }
        }

        /// <summary>
        /// The rectangle of an object resized by a width and height change from a handle (pixels at <paramref name="scale"/>);
        /// with <paramref name="preserveAspect"/> the height follows the width. A size through zero turns the handle over.
        /// </summary>
        public Rectangle GetResizeRectangle(DrawingObject drawingObject, Rectangle bounds, ref ResizeAnchor anchor, ref double width, ref double height,
            bool preserveAspect, bool allowFlip, bool keepMinimum, bool fromCenter, bool snapToGrid, double scale, bool displayFormulas)
        {
            double newWidth = bounds.Width + (MovesHorizontally(anchor) ? width : 0);
            double newHeight = bounds.Height + (MovesVertically(anchor) ? height : 0);
            if (preserveAspect && bounds.Width > 0 && bounds.Height > 0)
            {
                double r = MovesHorizontally(anchor) ? newWidth / bounds.Width : newHeight / bounds.Height;
                newWidth = bounds.Width * r;
                newHeight = bounds.Height * r;
            }
            if (keepMinimum)
            {
                if (Math.Abs(newWidth) < MinimumSize) newWidth = newWidth < 0 ? -MinimumSize : MinimumSize;
                if (Math.Abs(newHeight) < MinimumSize) newHeight = newHeight < 0 ? -MinimumSize : MinimumSize;
            }
            if (!allowFlip)
            {
                newWidth = Math.Max(MinimumSize, newWidth);
                newHeight = Math.Max(MinimumSize, newHeight);
            }
            var r2 = GetPreviewResizeRectangle(drawingObject, drawingObject, bounds, anchor,
                new Size(bounds.Width > 0 ? newWidth / bounds.Width : 1, bounds.Height > 0 ? newHeight / bounds.Height : 1), fromCenter, true);
            width = r2.Width - bounds.Width;
            height = r2.Height - bounds.Height;
            return r2;
        }

        /// <summary>
        /// Keeps a shape being resized inside the chart it is on: the scale is cut so that the resized shape
        /// does not cross the chart's frame.
        /// </summary>
        public void FitShapeInsideChart(Shape chart, Shape shape, Shape resized, bool fromCenter, ResizeAnchor anchor, ref Size ratio)
        {
            if (chart == null || shape == null) return;
            bool displayFormulas = Worksheet.View.DisplayFormulas;
            var frame = GetRectangleFromAnchorPoints(null, chart, displayFormulas, true, 1.0);
            var rect = GetRectangleFromAnchorPoints(null, resized ?? shape, displayFormulas, true, 1.0);
            var preview = GetPreviewResizeRectangle(shape, resized ?? shape, rect, anchor, ratio, fromCenter, true);
            double w = ratio.Width, h = ratio.Height;
            if (rect.Width > 0 && (preview.Left < frame.Left || preview.Right > frame.Right))
            {
                double room = MovesLeft(anchor) ? rect.Right - frame.Left : frame.Right - rect.Left;
                w = Math.Min(w, room / rect.Width);
            }
            if (rect.Height > 0 && (preview.Top < frame.Top || preview.Bottom > frame.Bottom))
            {
                double room = MovesTop(anchor) ? rect.Bottom - frame.Top : frame.Bottom - rect.Top;
                h = Math.Min(h, room / rect.Height);
            }
            ratio = new Size(w, h);
        }

        #endregion

        #region rectangle selection of a new shape

        /// <summary>Prepares a shape being drawn by dragging a rectangle: the theme's default look, unless the user's default shape applies.</summary>
        public static void StartSelectDrawingObjectRectangle(Shape shape, Theme theme, bool isAutoShapeDefault)
        {
            if (shape == null) return;
            var data = new ShapeEditingData(ShapeEditingData.ShapeEditingType.SelectDrawingObject, shape);
            if (shape.WorksheetDrawing != null) shape.WorksheetDrawing.ShapeEditingData = data;
        }

        /// <summary>Ends the drawing of a new shape: the rectangle selection state goes.</summary>
        public void StopSelectDrawingObjectRectangle(Shape shape)
        {
            if (ShapeEditingData != null && ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.SelectDrawingObject)
                ShapeEditingData = null;
            if (shape != null && shape.IsAlive) Notify(shape, ShapeChangeType.ShapeUpdated);
        }

        /// <summary>A new shape of a preset geometry for a sheet (put on it with <paramref name="add"/>; else a shape for a preview).</summary>
        public static Shape CreateNewShape(AutoShapeType type, Worksheet worksheet, bool add)
        {
            var drawing = worksheet.Drawing;
            var shape = drawing.CreateShape(type);
            if (add) drawing.Add(shape);
            return shape;
        }

        /// <summary>
        /// A new shape of a preset geometry belonging to no sheet yet (a shape to be drawn; the sheet it is added to
        /// takes it, <paramref name="drawing"/> gives it that sheet's default look at once).
        /// </summary>
        public static Shape CreateShape(AutoShapeType type, WorksheetDrawing drawing = null)
        {
            return drawing != null ? drawing.CreateShape(type) : new Shape(null, ShapeType.AutoShape) { AutoShapeType = type };
        }

        /// <summary>A new shape of a preset geometry, not yet on the sheet (its anchors are set when it is drawn).</summary>
        public Shape CreateShape(AutoShapeType type)
        {
            var shape = new Shape(this, ShapeType.AutoShape) { AutoShapeType = type };
            if (DefaultShape != null)
            {
                shape.Brush = DefaultShape.Brush;
                shape.Pen = DefaultShape.Pen;
                shape.TextFont = DefaultShape.TextFont;
            }
            return shape;
        }

        #endregion
    }
}
