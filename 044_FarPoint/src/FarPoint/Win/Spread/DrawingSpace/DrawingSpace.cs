/*
 * Keeps child drawing objects in ContainedObjects and registers itself for their add and delete
 * notifications, both when built and again after deserialization, since the deserialization
 * constructor registers nothing. It answers layout questions about those children: bottom-right
 * extents, hit testing and lookup by unique identifier. It paints or prints the children with the
 * graphics clip narrowed to region, and restores the clip afterwards. Printing also clears the
 * parent's active windowless object while it draws and then puts it back. A small read-only
 * event-args type that carries a rectangle closes the file.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Xml;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

namespace FarPoint.Win.Spread.DrawingSpace {
    [TypeConverter(typeof(TypeConverter)), Serializable()]
    public class PSContainer : PSObject, IElementNotify, IElementDeletedNotify, ISerializable, IDeserializationCallback {

        /// <summary>
        /// The constructor registers the container for notify and deleted-notify and adds
        /// HandleElementAdd, but Dispose takes back only the HandleElementAdd subscription.
        /// </summary>
        public PSContainer() : base() {
            ContainedObjects.AddNotify(this);
            ContainedObjects.AddDeletedNotify(this);
            ContainedObjects.ElementAddNotify += new Elements.ElementAddNotifyEventHandler(HandleElementAdd);
        }

        internal virtual void HandleElementAdd(object sender, Elements.ElementAddNotifyEventArgs e) { }

        public override void Dispose(bool disposing) {
            if (disposing) {
                // A new delegate instance still removes the handler, because delegates compare
                // equal when their target and method match.
                ContainedObjects.ElementAddNotify -= new Elements.ElementAddNotifyEventHandler(HandleElementAdd);
            }
            base.Dispose(disposing);
        }

        protected PSContainer(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }

        public override void GetObjectData(
          SerializationInfo info, StreamingContext context) {
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// The result is the largest right edge (Left + Width) and bottom edge (Top + Height) over
        /// all children. It starts at (0,0), so an empty container gives (0,0) and no coordinate
        /// goes below zero. For example, children spanning 10+30 and 50+5 give X = 55.
        /// </summary>
        public virtual System.Drawing.Point GetMaxExtent() {
            Point p = new Point(0, 0);
            for (int i = ContainedObjects.Count - 1; i >= 0; i--) {
                // Every element must be a PSObject, or this cast throws InvalidCastException.
                PSObject po = (PSObject)ContainedObjects[i];
                if (po.Left + po.Width > p.X) {
                    p.X = po.Left + po.Width;
                }
                if (po.Top + po.Height > p.Y) {
                    p.Y = po.Top + po.Height;
                }
            }
            return p;
        }

        /// <summary>
        /// Works like GetMaxExtent but counts only children that are both printable and visible, so
        /// hidden shapes cannot enlarge the printed area.
        /// </summary>
        public virtual System.Drawing.Point GetPrintMaxExtent() {
            Point p = new Point(0, 0);
            for (int i = ContainedObjects.Count - 1; i >= 0; i--) {
                PSObject po = (PSObject)ContainedObjects[i];
                if (po.CanPrint && po.Visible) {
                    if (po.Left + po.Width > p.X) {
                        p.X = po.Left + po.Width;
                    }
                    if (po.Top + po.Height > p.Y) {
                        p.Y = po.Top + po.Height;
                    }
                }
            }
            return p;
        }

        public virtual PSObject ChildContains(System.Drawing.Point pt, bool ignoreTransparency) {
            return FindChildAt(pt, ignoreTransparency, false);
        }

        /// <summary>
        /// This is a linear scan that returns the first PSObject with a matching identifier and
        /// skips any other element. It returns null when nothing matches.
        /// </summary>
        public virtual PSObject Find(int uniqueIdentifier) {
            for (int i = 0; i < ContainedObjects.Count; i++) {
                if ((ContainedObjects[i] is PSObject) &&
                    (((PSObject)ContainedObjects[i]).UniqueIdentifier == uniqueIdentifier)) {
                    return (PSObject)ContainedObjects[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the position in ContainedObjects, which counts non-PSObject elements as well, or
        /// -1 when no child matches.
        /// </summary>
        public virtual int IndexOf(int uniqueIdentifer) {
            for (int i = 0; i < ContainedObjects.Count; i++) {
                if ((ContainedObjects[i] is PSObject) &&
                    (((PSObject)ContainedObjects[i]).UniqueIdentifier == uniqueIdentifer)) {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Without a Parent there is no Graphics for Contains, so the result is null. The scan runs
        /// from last to first, so the last visible child in the collection that contains the point
        /// wins. One Graphics is shared by all tests and disposed by the using block.
        /// </summary>
        private PSObject FindChildAt(System.Drawing.Point pt, bool ignoreTransparency, bool flag) {
            if (Parent != null) {
                using (Graphics g = Parent.CreateGraphics()) {
                    for (int i = ContainedObjects.Count - 1; i >= 0; i--) {
                        PSObject po = (PSObject)ContainedObjects[i];
                        if (po.Visible && po.Contains(pt, ignoreTransparency, g)) {
                            return (PSObject)ContainedObjects[i];
                        }
                    }
                }
            }
            return null;
        }

        public virtual void ElementNotify(object o, object element) {

        }

        public virtual void ElementDeletedNotify(object o, object element) {

        }

        /// <summary>
        /// Each child's Parent link is cleared before the list is emptied, and then the container
        /// detaches from its own parent.
        /// </summary>
        public virtual void ClearObjects() {
            for (int i = 0; i < ContainedObjects.Count; i++) {
                ((PSObject)ContainedObjects[i]).Parent = null;
            }
            ContainedObjects.Clear();
            Parent = null;
        }

        public override bool Serialize(XmlTextWriter w) {
            Serialize(this, w);
            return true;
        }

        protected virtual void PrintElements(Graphics g, Rectangle faceRect) {
            PrintElements(g, faceRect, 1f);
        }

        /// <summary>
        /// Draws nothing unless Parent implements IWindowlessChildSupport. When region is set, the
        /// clip is intersected with it; when zoomed, the m_l(region) result is used instead and
        /// disposed at the end.
        /// </summary>
        protected virtual void PrintElements(Graphics g, Rectangle faceRect, float zoomFactor) {
            if ((Parent != null) && Parent is IWindowlessChildSupport) {
                Region oldRegion = g.Clip;
                Region newClip = null;
                if (region != null) {
                    if (zoomFactor != 1f)
                    {
                        newClip = m_l(region);
                        g.SetClip(newClip, CombineMode.Intersect);
                    }
                    else
                    {
                        g.SetClip(region, CombineMode.Intersect);
                    }
                }

                // The active windowless object is set aside while printing and restored once all
                // children are drawn.
                PSObject activeWindowless = (PSObject)((IWindowlessChildSupport)Parent).ActiveWindowlessObject;
                ((IWindowlessChildSupport)Parent).ActiveWindowlessObject = null;
                foreach (PSObject po in ContainedObjects) {
                    if (po.Visible && po.CanPrint) {
                        Rectangle r = po.Rectangle;
                        if (zoomFactor != 1f)
                        {
                            // Each coordinate is truncated toward zero by the int cast. For
                            // example, (10,20,33,7) at zoom 0.1 becomes (1,2,3,0), and the zero
                            // height makes that child skipped.
                            r.X = (int)(r.X * zoomFactor);
                            r.Y = (int)(r.Y * zoomFactor);
                            r.Width = (int)(r.Width * zoomFactor);
                            r.Height = (int)(r.Height * zoomFactor);
                        }
                        if (r.Width != 0 && r.Height != 0)
                        {
                            po.OnPaintBackground(g, r);
                            po.OnPaint(g, r);
                        }
                    }
                }
                ((IWindowlessChildSupport)Parent).ActiveWindowlessObject = (ElementWindowless)activeWindowless;

                // The previous clip is put back only when region narrowed it.
                if (region != null && oldRegion != null) {
                    g.SetClip(oldRegion, CombineMode.Replace);
                }

                if (newClip != null) {
                    newClip.Dispose();
                }
            }
        }

        /// <summary>
        /// Uses the same clipping steps as PrintElements, but takes the zoom from ZoomFactor and
        /// lets the base class draw the children.
        /// </summary>
        protected override void PaintElements(Graphics g, Rectangle faceRect) {
            Region oldRegion = g.Clip;
            Region newClip = null;
            if (region != null) {
                if (ZoomFactor != 1f)
                {
                    newClip = m_l(region);
                    g.SetClip(newClip, CombineMode.Intersect);
                }
                else
                {
                    g.SetClip(region, CombineMode.Intersect);
                }
            }

            base.PaintElements(g, faceRect);
            if (region != null && oldRegion != null) {
                g.SetClip(oldRegion, CombineMode.Replace);
            }

            if (newClip != null) {
                newClip.Dispose();
            }
        }

        /// <summary>
        /// Only ElementWindowless children are moved. Their width and height stay the same, and
        /// other elements are left in place.
        /// </summary>
        public virtual void MoveChildren(int offsetX, int offsetY){
            foreach (object tobj in ContainedObjects){
                if (tobj is ElementWindowless){
                    ElementWindowless tc = (ElementWindowless)tobj;
                    tc.SetBounds(tc.Rectangle.X + offsetX,
                        tc.Rectangle.Y + offsetY, tc.Rectangle.Width, tc.Rectangle.Height);
                }
            }
        }

        /// <summary>
        /// Repeats the constructor's registrations, which the deserialization constructor does not
        /// make.
        /// </summary>
        public override void OnDeserialization(object sender) {
            base.OnDeserialization(sender);
            ContainedObjects.AddNotify(this);
            ContainedObjects.AddDeletedNotify(this);
            ContainedObjects.ElementAddNotify += new Elements.ElementAddNotifyEventHandler(HandleElementAdd);
        }
    }
}

internal class ShapeBoundsChangedEventArgs : System.EventArgs {
    private Rectangle bounds;
    public ShapeBoundsChangedEventArgs(Rectangle bounds) {
        this.bounds = bounds;
    }
    public Rectangle Bounds {
        get {
            return bounds;
        }
    }
}
