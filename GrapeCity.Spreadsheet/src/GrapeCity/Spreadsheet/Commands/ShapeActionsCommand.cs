using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Actions on shapes that can be undone: putting a picture on the sheet, deleting, duplicating, grouping,
    /// bringing to front or sending back, nudging and sizing by the keyboard, moving, cropping, renaming and
    /// setting the text of a shape. Undo puts the sheet's objects back as they were.
    /// </summary>
    public class ShapeActionsCommand : Command
    {
        [Flags]
        public enum Actions
        {
            Unknown = 0,
            InsertPicture = 1 << 0,
            Delete = 1 << 1,
            BringToFront = 1 << 2,
            SendToBack = 1 << 3,
            FormatControl = 1 << 4,
            Move = 1 << 5,
            Resize = 1 << 6,
            Rotate = 1 << 7,
            DuplicateShape = 1 << 8,
            Group = 1 << 9,
            Ungroup = 1 << 10,
            Regroup = 1 << 11,
            /// <summary>The shape's look becomes the look of new shapes.</summary>
            SetDefaultShape = 1 << 12,
            ShapeText = 1 << 13,
            SetNameAttribute = 1 << 14,
            /// <summary>Nudges by one pixel (arrow keys).</summary>
            MoveUpSmall = 1 << 15,
            MoveDownSmall = 1 << 16,
            MoveLeftSmall = 1 << 17,
            MoveRightSmall = 1 << 18,
            /// <summary>Height smaller (MoveUp) or larger (MoveDown), width smaller (ResizeLeft) or larger (ResizeRight) by a step; the *Bottom forms by one pixel.</summary>
            MoveUp = 1 << 19,
            MoveDown = 1 << 20,
            ResizeLeft = 1 << 21,
            ResizeRight = 1 << 22,
            MoveUpBottom = 1 << 23,
            MoveDownBottom = 1 << 24,
            ResizeLeftBottom = 1 << 25,
            ResizeRightBottom = 1 << 26,
            /// <summary>Shapes moved (or copied) by an offset.</summary>
            MoveBy = 1 << 27,
            Crop = 1 << 28,
            /// <summary>The points of a free-form changed (a node added, removed, moved or retyped, a path opened or closed).</summary>
            EditPoints = 1 << 29,
            /// <summary>An end of a connector joined to a shape.</summary>
            Connect = 1 << 30,
        }

        /// <summary>The pixels a keyboard step sizes a shape by.</summary>
        private const double SizeStep = 10;

        private readonly byte[] picture;
        private readonly Shape[] shapes;
        private readonly string text;
        private readonly double dx, dy;
        private readonly bool duplicate;
        private readonly Rectangle cropRectangle, sourceRectangle;
        private readonly Action<WorksheetDrawing, Shape> edit;
        private bool adding, removeHyperlinks;
        private DrawingObject chartFrame;
        private readonly Dictionary<Shape, Hyperlink> links = new Dictionary<Shape, Hyperlink>();
        private List<Shape> before;
        private Dictionary<Shape, ShapeState> states;

        /// <summary>Puts a picture (its bytes read from <paramref name="stream"/>) at the active cell.</summary>
        public ShapeActionsCommand(Worksheet worksheet, Stream stream)
            : base(worksheet)
        {
            Action = Actions.InsertPicture;
            shapes = new Shape[0];
            using (var ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                picture = ms.ToArray();
            }
        }

        public ShapeActionsCommand(Worksheet worksheet, Shape[] shapes, Actions action)
            : base(worksheet)
        {
            this.shapes = shapes ?? new Shape[0];
            Action = action;
        }

        /// <summary>An action on shapes of one sheet (the sheet of the first shape).</summary>
        public ShapeActionsCommand(Shape[] shapes, Actions action)
            : this(SheetOf(shapes), shapes, action)
        {
        }

        /// <summary>An action on shapes; <paramref name="rightToLeft"/> and <paramref name="offset"/> (the shift keeping a group's other shapes in place) come from the view.</summary>
        public ShapeActionsCommand(Shape[] shapes, Actions action, bool rightToLeft, Size offset, object state)
            : this(shapes, action)
        {
            RightToLeft = rightToLeft;
            dx = offset.Width;
            dy = offset.Height;
        }

        /// <summary>Renames a shape (<see cref="Actions.SetNameAttribute"/>) or sets its text (<see cref="Actions.ShapeText"/>).</summary>
        public ShapeActionsCommand(Shape shape, string value, Actions action)
            : this(new[] { shape }, action)
        {
            text = value;
        }

        /// <summary>Moves shapes by an offset (sheet pixels at zoom 1); with <paramref name="duplicate"/> moves copies instead.</summary>
        public ShapeActionsCommand(Shape[] shapes, double offsetX, double offsetY, bool duplicate, bool rightToLeft, double scale)
            : this(shapes, Actions.MoveBy)
        {
            dx = offsetX;
            dy = offsetY;
            this.duplicate = duplicate;
            RightToLeft = rightToLeft;
        }

        /// <summary>Sets the text of a shape from rich text (<see cref="Actions.ShapeText"/>).</summary>
        public ShapeActionsCommand(Shape shape, RichText richText, Actions action)
            : this(shape, richText?.Text, action)
        {
        }

        /// <summary>
        /// Gives a shape (a note box) the place, size and format of <paramref name="settings"/> (a changed copy of it, as the format
        /// dialog fills it) and, for a note, its comment the rich text <paramref name="richText"/>; undone as a whole.
        /// </summary>
        public ShapeActionsCommand(Shape shape, Shape settings, RichText richText)
            : this(new[] { shape }, Actions.Unknown)
        {
            edit = (d, s) =>
            {
                if (settings != null)
                {
                    s.StartAnchorPoint = settings.StartAnchorPoint;
                    s.EndAnchorPoint = settings.EndAnchorPoint;
                    ShapeFormat.Capture(settings).ApplyTo(s);
                }
                if (richText != null && s is CellNote note && note.Comment != null) note.Comment.RichText = richText;
            };
        }

        /// <summary>Turns shapes by <paramref name="angle"/> degrees.</summary>
        public ShapeActionsCommand(Shape[] shapes, double angle, bool rightToLeft)
            : this(shapes, Actions.Rotate)
        {
            RightToLeft = rightToLeft;
            edit = (d, s) => s.SetRotation(s.Rotation + angle, false, false, rightToLeft, false);
        }

        /// <summary>
        /// Resizes <paramref name="target"/> (and <paramref name="shapes"/>, when given, alike) from a handle by a width
        /// and height change (pixels at <paramref name="scale"/>).
        /// </summary>
        public ShapeActionsCommand(Shape target, Shape[] shapes, ResizeAnchor anchor, double width, double height, bool preserveAspect, bool allowFlip, bool fromCenter, double scale)
            : this(shapes != null && shapes.Length > 0 ? shapes : new[] { target }, Actions.Resize)
        {
            edit = (d, s) =>
            {
                var a = anchor;
                double w = width / (scale > 0 ? scale : 1), h = height / (scale > 0 ? scale : 1);
                var rect = d.GetResizeRectangle(s, s.Bounds, ref a, ref w, ref h, preserveAspect, allowFlip, true, fromCenter, false, 1.0, false);
                d.UpdateDrawingObjectAnchorPoints(s, ref rect);
            };
        }

        /// <summary>Sets the values an adjust handle (<paramref name="handleIndex"/> of the shape's handles) gives the shape's geometry.</summary>
        public ShapeActionsCommand(Shape shape, int handleIndex, double firstValue, double secondValue)
            : this(new[] { shape }, Actions.Resize)
        {
            edit = (d, s) =>
            {
                var handles = s.AdjustHandles;
                if (handleIndex < 0 || handleIndex >= handles.Count) return;
                handles[handleIndex].SetFirstValue(firstValue);
                handles[handleIndex].SetSecondValue(secondValue);
            };
        }

        /// <summary>Joins an end of a connector (<see cref="ConnectorDirection.Begin"/> or End) to a site of a shape.</summary>
        public ShapeActionsCommand(ConnectionShape connector, Shape target, int site, ConnectorDirection direction)
            : this(new Shape[] { connector }, Actions.Connect)
        {
            edit = (d, s) =>
            {
                bool begin = direction == ConnectorDirection.Begin || direction == ConnectorDirection.MidToBegin;
                if (target == null) { if (begin) connector.BeginDisconnect(); else connector.EndDisconnect(); }
                else if (begin) connector.BeginConnect(target, site, true);
                else connector.EndConnect(target, site, true);
            };
        }

        /// <summary>Adds a node to a free-form between the nodes <paramref name="previousIndex"/> and <paramref name="nextIndex"/> (-1: none) of a path.</summary>
        public ShapeActionsCommand(Shape shape, API.Drawing.FreeFormNode node, int pathIndex, int previousIndex, int nextIndex, Size size)
            : this(shape, b => b.AddNode(node, previousIndex >= 0 ? b.GetNode(pathIndex, previousIndex) : (API.Drawing.FreeFormNode?)null,
                nextIndex >= 0 ? b.GetNode(pathIndex, nextIndex) : (API.Drawing.FreeFormNode?)null))
        {
        }

        /// <summary>Removes a node of a free-form.</summary>
        public ShapeActionsCommand(Shape shape, int pathIndex, int nodeIndex, Size size)
            : this(shape, b => b.RemoveNode(pathIndex, nodeIndex))
        {
        }

        /// <summary>Opens (<see cref="AdjustEditingShapeTypes.OpenPath"/>) or closes (ClosePath) a path of a free-form at a node.</summary>
        public ShapeActionsCommand(Shape shape, int pathIndex, int nodeIndex, AdjustEditingShapeTypes type, Size size)
            : this(shape, b => { if ((type & AdjustEditingShapeTypes.ClosePath) != 0) b.ClosePath(pathIndex); else b.OpenPath(pathIndex, nodeIndex); })
        {
        }

        /// <summary>Gives a node of a free-form another editing type (smooth, corner, straight).</summary>
        public ShapeActionsCommand(Shape shape, int pathIndex, int nodeIndex, AdjustEditingShapeTypes type, EditingType editingType, Size size)
            : this(shape, b => b.SetEditingType(pathIndex, nodeIndex, editingType))
        {
        }

        /// <summary>Makes the segment between two nodes of a free-form a line or a curve.</summary>
        public ShapeActionsCommand(Shape shape, int pathIndex, int nodeIndex, int nodeIndex2, AdjustEditingShapeTypes type, SegmentType segmentType, Size size)
            : this(shape, b => b.SetSegmentType(pathIndex, Math.Abs(nodeIndex - nodeIndex2) == 1 ? Math.Max(nodeIndex, nodeIndex2) : Math.Min(nodeIndex, nodeIndex2), segmentType))
        {
        }

        /// <summary>Moves a node (or one of its handles, per <paramref name="type"/>) of a free-form by <paramref name="offset"/>.</summary>
        public ShapeActionsCommand(Shape shape, int pathIndex, int nodeIndex, Size offset, Size size, AdjustEditingShapeTypes type, double scale)
            : this(shape, b => b.MoveNode(pathIndex, nodeIndex, offset, type))
        {
        }

        private ShapeActionsCommand(Shape shape, Action<API.Drawing.FreeFormBuilder> change)
            : this(new[] { shape }, Actions.EditPoints)
        {
            edit = (d, s) =>
            {
                var builder = API.Drawing.FreeFormBuilder.FromShape(s, s.Bounds, false, false);
                change(builder);
                builder.ConvertToShape(s, false, false, false);
            };
        }

        private ShapeActionsCommand(Picture picture, Rectangle pictureRectangle, Rectangle sourceRectangle, bool duplicate)
            : this(new Shape[] { picture }, Actions.Crop)
        {
            cropRectangle = pictureRectangle;
            this.sourceRectangle = sourceRectangle;
            this.duplicate = duplicate;
        }

        /// <summary>Puts a new shape (drawn by the user) on its sheet.</summary>
        public static ShapeActionsCommand AddShape(Worksheet worksheet, Shape shape)
            => new ShapeActionsCommand(worksheet, new[] { shape }, Actions.Unknown) { adding = true };

        /// <summary>Puts a new shape (drawn by the user) on a chart: the shape goes with the chart's frame.</summary>
        public static ShapeActionsCommand AddShape(Charts.ChartObject chart, Shape shape)
            => new ShapeActionsCommand(chart.Parent?.Root.WorksheetDrawing?.Worksheet ?? shape.WorksheetDrawing?.Worksheet, new[] { shape }, Actions.Unknown) { adding = true, chartFrame = chart.Parent };

        /// <summary>Takes the hyperlink off a shape.</summary>
        public static ShapeActionsCommand RemoveHyperlinks(Shape shape)
            => new ShapeActionsCommand(new[] { shape }, Actions.Unknown) { removeHyperlinks = true };

        /// <summary>Deletes a shape (a note's box, a picture...).</summary>
        public static ShapeActionsCommand Delete(Shape shape) => new ShapeActionsCommand(new[] { shape }, Actions.Delete);

        public static ShapeActionsCommand Create(Shape[] shapes, Actions action, bool rightToLeft, Size offset, object state = null)
            => new ShapeActionsCommand(shapes, action, rightToLeft, offset, state);

        /// <summary>Brings shapes to the front or sends them to the back.</summary>
        public static ShapeActionsCommand ZOrder(Shape[] shapes, ZOrderCommand command)
        {
            bool front = command == ZOrderCommand.BringToFront || command == ZOrderCommand.BringForward;
            return new ShapeActionsCommand(shapes, front ? Actions.BringToFront : Actions.SendToBack) { ZOrderCommand = command };
        }

        /// <summary>
        /// Crops a picture: it goes to <paramref name="newPictureRectangle"/> and its whole image covers
        /// <paramref name="newSourceRectangle"/> (zoom 1), so that what lies outside the picture is cut away.
        /// </summary>
        public static ShapeActionsCommand Crop(Picture picture, Rectangle oldPictureRectangle, Rectangle oldSourceRectangle, Rectangle newPictureRectangle, Rectangle newSourceRectangle, bool duplicate)
            => new ShapeActionsCommand(picture, newPictureRectangle, newSourceRectangle, duplicate);

        public Actions Action { get; }

        public bool RightToLeft { get; }

        public ZOrderCommand ZOrderCommand { get; private set; }

        private static Worksheet SheetOf(Shape[] shapes) => shapes?.FirstOrDefault(s => s != null)?.Root.WorksheetDrawing?.Worksheet;

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            var drawing = Worksheet.Drawing;
            before = drawing.Cast<IShape>().OfType<Shape>().ToList();
            states = new Dictionary<Shape, ShapeState>();
            foreach (var s in before.Concat(shapes).Where(s => s != null).Distinct()) states[s] = new ShapeState(s);
            var targets = shapes.Where(s => s != null).ToArray();
            if (adding)
            {
                foreach (var s in targets)
                {
                    if (!drawing.Contains(s)) drawing.Add(s);
                    if (chartFrame != null) s.Parent = chartFrame;
                    result.ActiveObject = s;
                }
                result.ActionCategory = UI.ActionCategory.Drawing;
                return;
            }
            if (removeHyperlinks)
            {
                foreach (var s in targets) { links[s] = s.Hyperlink; s.Hyperlink = null; }
                result.ActionCategory = UI.ActionCategory.Drawing;
                return;
            }
            if (edit != null)
            {
                foreach (var s in targets) edit(drawing, s);
                result.ActionCategory = UI.ActionCategory.Drawing;
                return;
            }
            switch (Action)
            {
                case Actions.InsertPicture:
                    {
                        var pic = new Picture(drawing) { Picture = picture };
                        pic.Graphic.Import(new Media(picture));
                        int w = pic.Graphic.Width > 0 ? pic.Graphic.Width : 100, h = pic.Graphic.Height > 0 ? pic.Graphic.Height : 100;
                        var start = new AnchorPoint(Worksheet.View.ActiveRow, 0, Worksheet.View.ActiveColumn, 0);
                        var rect = drawing.GetRectangle(start, start);
                        pic.StartAnchorPoint = start;
                        pic.EndAnchorPoint = drawing.GetAnchorPoint(rect.X + w, rect.Y + h);
                        drawing.Add(pic);
                        result.ActiveObject = pic;
                        break;
                    }
                case Actions.Delete:
                    foreach (var s in targets) s.Delete();
                    break;
                case Actions.BringToFront:
                case Actions.SendToBack:
                    foreach (var s in targets)
                    {
                        if (ZOrderCommand == ZOrderCommand.BringForward || ZOrderCommand == ZOrderCommand.SendBackward)
                            drawing.ZOrderStep((Shape)s.Root, ZOrderCommand == ZOrderCommand.BringForward);
                        else
                            drawing.ZOrder((Shape)s.Root, Action == Actions.BringToFront);
                    }
                    break;
                case Actions.DuplicateShape:
                    foreach (var s in targets)
                    {
                        var copy = s.Clone();
                        copy.Name = null;
                        copy.Parent = null;
                        Offset(drawing, copy, SizeStep, SizeStep);
                        drawing.Add(copy);
                        result.ActiveObject = copy;
                    }
                    break;
                case Actions.Group:
                case Actions.Regroup:
                    {
                        var tops = targets.Select(s => (Shape)s.Root).Distinct().ToList();
                        if (tops.Count < 2) break;
                        var group = new GroupShape(drawing);
                        WorksheetDrawing.UnionAnchorPoints(tops.Cast<DrawingObject>().ToList(), out var min, out var max);
                        group.StartAnchorPoint = min;
                        group.EndAnchorPoint = max;
                        foreach (var s in tops) { drawing.Detach(s); group.Add(s); }
                        drawing.Add(group);
                        result.ActiveObject = group;
                        break;
                    }
                case Actions.Ungroup:
                    foreach (var g in targets.OfType<GroupShape>().Where(g => g.Parent == null).ToArray())
                    {
                        drawing.Detach(g);
                        foreach (var s in g.Items.ToArray()) { s.Parent = null; drawing.Add(s); }
                        g.Items.Clear();
                    }
                    break;
                case Actions.SetDefaultShape:
                    drawing.DefaultShape = targets.FirstOrDefault()?.Clone();
                    break;
                case Actions.ShapeText:
                    foreach (var s in targets) s.Text = text ?? string.Empty;
                    break;
                case Actions.SetNameAttribute:
                    foreach (var s in targets) s.Name = text;
                    break;
                case Actions.MoveUpSmall: Nudge(drawing, targets, 0, -1); break;
                case Actions.MoveDownSmall: Nudge(drawing, targets, 0, 1); break;
                case Actions.MoveLeftSmall: Nudge(drawing, targets, RightToLeft ? 1 : -1, 0); break;
                case Actions.MoveRightSmall: Nudge(drawing, targets, RightToLeft ? -1 : 1, 0); break;
                case Actions.MoveUp: SizeBy(drawing, targets, 0, -SizeStep); break;
                case Actions.MoveDown: SizeBy(drawing, targets, 0, SizeStep); break;
                case Actions.ResizeLeft: SizeBy(drawing, targets, -SizeStep, 0); break;
                case Actions.ResizeRight: SizeBy(drawing, targets, SizeStep, 0); break;
                case Actions.MoveUpBottom: SizeBy(drawing, targets, 0, -1); break;
                case Actions.MoveDownBottom: SizeBy(drawing, targets, 0, 1); break;
                case Actions.ResizeLeftBottom: SizeBy(drawing, targets, -1, 0); break;
                case Actions.ResizeRightBottom: SizeBy(drawing, targets, 1, 0); break;
                case Actions.MoveBy:
                    foreach (var s in targets)
                    {
                        var moved = s;
                        if (duplicate)
                        {
                            moved = s.Clone();
                            moved.Name = null;
                            moved.Parent = null;
                            drawing.Add(moved);
                        }
                        Offset(drawing, moved, dx, dy);
                        result.ActiveObject = moved;
                    }
                    break;
                case Actions.Crop:
                    if (targets.FirstOrDefault() is Picture pictureShape) ApplyCrop(drawing, pictureShape);
                    break;
            }
            result.ActionCategory = UI.ActionCategory.Drawing;
        }

        private void ApplyCrop(WorksheetDrawing drawing, Picture target)
        {
            if (duplicate)
            {
                target = (Picture)target.Clone();
                target.Name = null;
                target.Parent = null;
                drawing.Add(target);
            }
            var rect = cropRectangle;
            drawing.UpdateDrawingObjectAnchorPoints(target, ref rect);
            var g = target.Graphic;
            if (sourceRectangle.Width > 0 && sourceRectangle.Height > 0 && g.Width > 0 && g.Height > 0)
            {
                double sx = g.Width / sourceRectangle.Width, sy = g.Height / sourceRectangle.Height;
                g.CropLeft = (int)Math.Round((cropRectangle.Left - sourceRectangle.Left) * sx);
                g.CropRight = (int)Math.Round((sourceRectangle.Right - cropRectangle.Right) * sx);
                g.CropTop = (int)Math.Round((cropRectangle.Top - sourceRectangle.Top) * sy);
                g.CropBottom = (int)Math.Round((sourceRectangle.Bottom - cropRectangle.Bottom) * sy);
            }
        }

        private static void Nudge(WorksheetDrawing drawing, Shape[] targets, double x, double y)
        {
            foreach (var s in targets) Offset(drawing, s, x, y);
        }

        private static void Offset(WorksheetDrawing drawing, Shape s, double x, double y)
        {
            var start = s.StartAnchorPoint;
            var end = s.EndAnchorPoint;
            drawing.MoveBy(ref start, x, y, 1, false);
            drawing.MoveBy(ref end, x, y, 1, false);
            s.StartAnchorPoint = start;
            s.EndAnchorPoint = end;
            if (s is GroupShape g)
                foreach (var c in g.Items) Offset(drawing, c, x, y);
        }

        /// <summary>Widens (or narrows) shapes from their bottom-right corner, keeping a size of one pixel at least.</summary>
        private static void SizeBy(WorksheetDrawing drawing, Shape[] targets, double width, double height)
        {
            foreach (var s in targets)
            {
                var r = s.Bounds;
                var rect = new Rectangle(r.Left, r.Top, r.Left + Math.Max(1, r.Width + width), r.Top + Math.Max(1, r.Height + height));
                drawing.UpdateDrawingObjectAnchorPoints(s, ref rect);
            }
        }

        public override CommandResult Undo(bool notify = true)
        {
            if (before == null) return CommandResult.Succeed;
            foreach (var kv in links) kv.Key.Hyperlink = kv.Value;
            Worksheet.Drawing.Restore(before);
            foreach (var kv in states) kv.Value.Restore(kv.Key);
            return CommandResult.Succeed;
        }

        /// <summary>What an action may change on a shape, kept for its undo.</summary>
        private sealed class ShapeState
        {
            private readonly AnchorPoint start, end;
            private readonly string name, text;
            private readonly DrawingObject parent;
            private readonly List<Shape> items;
            private readonly bool visible, horizontalFlip, verticalFlip;
            private readonly double rotation;
            private readonly API.Drawing.FreeFormBuilder geometry;
            private readonly double[] adjust;
            private readonly int cropLeft, cropTop, cropRight, cropBottom;
            private readonly ShapeFormat format;

            internal ShapeState(Shape s)
            {
                format = ShapeFormat.Capture(s);
                start = s.StartAnchorPoint;
                end = s.EndAnchorPoint;
                name = s.Name;
                text = s.Text;
                parent = s.Parent;
                visible = s.Visible;
                horizontalFlip = s.HorizontalFlip;
                verticalFlip = s.VerticalFlip;
                rotation = s.Rotation;
                geometry = s.Geometry;
                adjust = new[] { s.GetAdjustValue(0), s.GetAdjustValue(1) };
                items = (s as GroupShape)?.Items.ToList();
                if (s is Picture p)
                {
                    cropLeft = p.Graphic.CropLeft;
                    cropTop = p.Graphic.CropTop;
                    cropRight = p.Graphic.CropRight;
                    cropBottom = p.Graphic.CropBottom;
                }
            }

            internal void Restore(Shape s)
            {
                format.ApplyTo(s);
                s.StartAnchorPoint = start;
                s.EndAnchorPoint = end;
                s.Name = name;
                s.Text = text;
                s.Parent = parent;
                s.Visible = visible;
                s.HorizontalFlip = horizontalFlip;
                s.VerticalFlip = verticalFlip;
                s.Rotation = rotation;
                s.Geometry = geometry;
                s.SetAdjustValue(0, adjust[0]);
                s.SetAdjustValue(1, adjust[1]);
                if (items != null && s is GroupShape g)
                {
                    g.Items.Clear();
                    foreach (var c in items) g.Add(c);
                }
                if (s is Picture p)
                {
                    p.Graphic.CropLeft = cropLeft;
                    p.Graphic.CropTop = cropTop;
                    p.Graphic.CropRight = cropRight;
                    p.Graphic.CropBottom = cropBottom;
                }
            }
        }

        /// <summary>The bytes of an inserted picture as the graphic reads them.</summary>
        private sealed class Media : IMedia
        {
            internal Media(byte[] data) { Data = new MemoryStream(data ?? new byte[0]); }

            public Stream Data { get; }

            public string ContentType => null;
        }
    }
}
