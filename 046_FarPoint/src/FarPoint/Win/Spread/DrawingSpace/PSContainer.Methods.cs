using System;
using System.Xml;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.Serialization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DrawingSpace;

namespace FarPoint.Win.Spread.DrawingSpace
{
	/// <summary>
    /// Specifies a group of MarshalByRef object that contains another MarhalByRef objects.
	/// </summary>
	/// <remarks>Marshal by reference objects are created within the application domain where the server, or remote, object was instantiated.</remarks>
    [Serializable]
    [TypeConverter(typeof(System.ComponentModel.TypeConverter))]
    public class PSContainer : PSObject, IElementNotify, IElementDeletedNotify, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback
    {
        /// <summary>
        /// Specifies a group of MarshalByRef object that contains another MarshalByRef objects.
        /// </summary>
        public PSContainer()
			: base()
		{
			this.ContainedObjects.AddNotify(this);
			this.ContainedObjects.AddDeletedNotify(this);
            this.ContainedObjects.ElementAddNotify += new Elements.ElementAddNotifyEventHandler(this.HandleElementAdded);
		}

        /// <summary>
        /// Subclasses override this to react to elements being added; the base version does
        /// nothing.
        /// </summary>
        internal virtual void HandleElementAdded(object a, Elements.ElementAddNotifyEventArgs e)
		{
			// notifies when adding new element
		}

        /// <summary>
        /// Releases all resources used by this control. 
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources. false, to release unmanaged resources here; all managed resources must be released in the Component.Dispose of the derived class.</param>
        /// <overloads>All class that access external resources or require a Dispose method override this method.</overloads>
        /// <remarks>
        /// Dispose is called by the public Dispose and Finalize methods. It gives the class the opportunity to release managed and unmanaged resources.
        /// When disposing equals true, Dispose is invoked directly or indirectly by a user's code, and managed and unmanaged resources are released; when false, this method is called by the runtime from within the finalizer and only unmanaged resources should be released in this method. If the class has a Dispose method, all references to managed objects should be set to null.
        /// <p>This notation is used in the example below to indicate where application-specific cleanup occurs.
        /// <code>
        /// /if (disposing) {
        ///     if (components != null) {
        ///       components.Dispose();
        ///     }
        /// }
        /// </code>
        /// </p>
        /// </remarks>
        public override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribing with a new delegate instance works because delegate equality
                // compares target and method, so this removes the handler added in the constructor
                // or in OnDeserialization.
                this.ContainedObjects.ElementAddNotify -= new Elements.ElementAddNotifyEventHandler(this.HandleElementAdded);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes a new instance of the PSContainer class from serialized data.
        /// </summary>
        /// <param name="info">An object that contains the necessary information to serialize or deserialized an object.</param>
        /// <param name="context">An object that contains source and destinations of a particular.</param>
        protected PSContainer(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Populate an existing data supplier with information about serializing a System.Object.
        /// </summary>
        /// <param name="info">An object that contains the necessary informatiotn to serialize or deserialized an object.</param>
        /// <param name="context">An object that contains source and destinations of a particular.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

		/// <summary>
        /// Gets the maximum extent of the contained elements.
		/// </summary>
        public virtual Point GetMaxExtent()
		{
			Point max = new Point(0,0);
            
            // Empty containers return (0,0). The extent is measured from the origin, so elements
            // at negative positions never make it smaller than zero.
            for (int i = this.ContainedObjects.Count - 1; i >= 0; i--)
			{
				PSObject element = (PSObject)this.ContainedObjects[i];
				// Right edge is Left plus Width; for example, an element at Left 10 with Width 40
				// extends the maximum X to 50.
				if (element.Left + element.Width > max.X)
				{
					max.X = element.Left + element.Width;
				}
				if (element.Top + element.Height > max.Y)
				{
					max.Y = element.Top + element.Height;
				}
			}
			return max;
		}

		/// <summary>
        /// Gets the maximum extent of the contained elements that can be printed.
		/// </summary>
        public virtual Point GetPrintMaxExtent()
        {
            Point max = new Point(0, 0);

            for (int i = this.ContainedObjects.Count - 1; i >= 0; i--)
            {
                PSObject element = (PSObject)this.ContainedObjects[i];
                // Only elements that are both printable and visible count, so the print extent can
                // be smaller than GetMaxExtent.
                if (element.CanPrint && element.Visible)
                {
                    if (element.Left + element.Width > max.X)
                    {
                        max.X = element.Left + element.Width;
                    }
                    if (element.Top + element.Height > max.Y)
                    {
                        max.Y = element.Top + element.Height;
                    }
                }
            }
            return max;
        }

        /// <summary>
		/// Determines if the container contains an PSObject at a given point.
		/// </summary>
		/// <param name="pt">Point in element space to test against.</param>
		/// <param name="ignoreTransparency">Ignore transparent surfaces.</param>
        /// <returns>The visible contained PSObject at the point; null, otherwise.</returns>
        public virtual PSObject ChildContains(Point pt, bool ignoreTransparency)
		{
			// Hidden elements are never returned.
			return this.TestContains(pt, ignoreTransparency, false);
		}

        /// <summary>
        /// Finds element by specified identifier.
        /// </summary>
        /// <param name="uniqueIdentifier">unique identifier of PSObject.</param>
        public virtual PSObject Find(int uniqueIdentifier)
		{
            // Non-PSObject entries are skipped, and the first match wins if identifiers are
            // duplicated.
            for (int i = 0; i < this.ContainedObjects.Count; i++)
            {
                if (this.ContainedObjects[i] is PSObject)
                {
                    if (((PSObject)this.ContainedObjects[i]).UniqueIdentifier == uniqueIdentifier)
                    {
                        return (PSObject)this.ContainedObjects[i];
                    }
                }
            }
            return null;
		}

        /// <summary>
        /// Finds PSObject by unique identifier.
        /// </summary>
        /// <param name="uniqueIdentifer">unique identifier of PSObject.</param>
        /// <returns>Index of element if found in collection.</returns>
        public virtual int IndexOf(int uniqueIdentifer)
		{
            for (int i = 0; i < this.ContainedObjects.Count; i++)
            {
                if (this.ContainedObjects[i] is PSObject)
                {
                    if (((PSObject)this.ContainedObjects[i]).UniqueIdentifier == uniqueIdentifer)
                    {
                        return i;
                    }
                }
            }
			// Returns -1 when no PSObject in the collection has the identifier.
			return -1;
		}

        private PSObject TestContains(Point pt, bool ignoreTransparency, bool ignoreVisible)
		{
            PSObject rst = null;
            // Without a parent there is no Graphics for hit testing, so the result is null even
            // when elements lie under the point.
            if (this.Parent != null)
            {
                using (Graphics g = this.Parent.CreateGraphics())
                {
                    // The search runs from the last element to the first, so the element stored
                    // latest in the collection wins when elements overlap.
                    for (int i = this.ContainedObjects.Count - 1; i >= 0; i--)
                    {
                        PSObject element = (PSObject)this.ContainedObjects[i];
                        // The ignoreVisible argument is not read here; hidden elements are always
                        // skipped.
                        if (element.Visible && element.Contains(pt, ignoreTransparency, g))
                        {
                            rst = (PSObject)this.ContainedObjects[i];
                            break;
                        }
                    }
                }
            }
            return rst;
		}

		/// <summary>
		/// Indicates to notify when adding elements.
		/// </summary>
        public virtual void ElementNotify(object o, object element)
        {
        }

		/// <summary>
        /// Indicates to notify when deleting elements.
		/// </summary>
        public virtual void ElementDeletedNotify(object o, object element)
		{
		}

        /// <summary>
        /// Removes all of the elements from the collection.
        /// </summary>
        public virtual void ClearObjects()
		{
			// Children are detached from this container before the collection is cleared, then the
			// container is detached from its own parent.
			for (int i = 0; i < this.ContainedObjects.Count; i++)
			{
				((PSObject)this.ContainedObjects[i]).Parent  = null;
			}
			this.ContainedObjects.Clear();
			this.Parent = null;
        }

        /// <summary>
        /// Writes properties of PSContainer to an XmlTextWriter.
        /// </summary>
        /// <param name="w">XmlTextWriter object to use for serialization of the object.</param>
        /// <returns>true if the object is serialized; otherwise, false.</returns>
        public override bool Serialize(XmlTextWriter w)
        {
            PSObject.Serialize(this, w);
            return true;
        }

        /// <summary>
        /// Paint the elements that can be printed.
        /// </summary>
        protected virtual void PrintElements(Graphics g, Rectangle faceRect)
        {
            PrintElements(g, faceRect, 1.0f);
        }

        /// <summary>
        /// Paint the elements that can be printed with zoom factor.
        /// </summary>
        protected virtual void PrintElements(Graphics g, Rectangle faceRect, float zoomFactor)
        {
            // Printing happens only when the parent supports windowless children, since the active
            // object has to be swapped out on that parent.
            if (this.Parent != null && this.Parent is IWindowlessChildSupport)
            {
                Region saveRegion = g.Clip;
                Region zoomRegion = null;
                if (this.region != null)
                {
                    if (zoomFactor != 1.0f)
                    {
                        zoomRegion = ZoomRegion(this.region);
                        g.SetClip(zoomRegion, System.Drawing.Drawing2D.CombineMode.Intersect);
                    }
                    else
                    {
                        g.SetClip(this.region, System.Drawing.Drawing2D.CombineMode.Intersect);
                    }
                }
                // The active windowless object is cleared while printing and restored afterwards,
                // so each element paints in its normal state rather than in an active or editing
                // state.
                ElementWindowless tempWin = ((IWindowlessChildSupport)this.Parent).ActiveWindowlessObject;
                ((IWindowlessChildSupport)this.Parent).ActiveWindowlessObject = null;
                foreach (PSObject element in this.ContainedObjects)
                {
                    if (element.Visible && element.CanPrint)
                    {
                        Rectangle printRect = element.Rectangle;
                        if (zoomFactor != 1.0f)
                        {
                            // Each coordinate is scaled and then truncated toward zero. For
                            // example, with zoom 0.5 a rectangle of (3, 5, 7, 1) becomes (1, 2, 3,
                            // 0).
                            printRect.X = (int)(printRect.X * zoomFactor);
                            printRect.Y = (int)(printRect.Y * zoomFactor);
                            printRect.Width = (int)(printRect.Width * zoomFactor);
                            printRect.Height = (int)(printRect.Height * zoomFactor);
                        }
                        // An element whose scaled width or height truncates to zero is skipped, so
                        // a rectangle of height 1 at zoom 0.5 is not painted.
                        if (printRect.Width != 0 && printRect.Height != 0)
                        {
                            element.OnPaintBackground(g, printRect);
                            element.OnPaint(g, printRect);
                        }
                    }
                }
                ((IWindowlessChildSupport)this.Parent).ActiveWindowlessObject = tempWin;

                // The caller's clip is put back with Replace only when this method changed it; if
                // region is null the clip was never touched and is left as it is.
                if (this.region != null && saveRegion != null)
                {
                    g.SetClip(saveRegion, System.Drawing.Drawing2D.CombineMode.Replace);
                }
                // The zoomed region is created here and owned by this method, so it is disposed;
                // this.region itself belongs to the container and is not disposed.
                if (zoomRegion != null)
                {
                    zoomRegion.Dispose();
                }
            }
        }

        /// <summary>
        /// Draws elements in the object.
        /// </summary>
        /// <param name="g">Graphics object.</param>
        /// <param name="faceRect">Rectangle to draw within</param>
        protected override void PaintElements(Graphics g, Rectangle faceRect)
        {
            // The clip is saved before it is intersected with the container region, so children
            // can never paint outside the container and the caller's clip can be restored.
            Region saveRegion = g.Clip;
            Region zoomRegion = null;
            if (this.region != null)
            {
                if (this.ZoomFactor != 1.0f)
                {
                    zoomRegion = ZoomRegion(this.region);
                    g.SetClip(zoomRegion, System.Drawing.Drawing2D.CombineMode.Intersect);
                }
                else
                {
                    g.SetClip(this.region, System.Drawing.Drawing2D.CombineMode.Intersect);
                }
            }

            base.PaintElements(g, faceRect);

            // The clip is restored only when it was changed, mirroring the print path above.
            if (this.region != null && saveRegion != null)
            {
                g.SetClip(saveRegion, System.Drawing.Drawing2D.CombineMode.Replace);
            }
            if (zoomRegion != null)
            {
                zoomRegion.Dispose();
            }
        }

        /// <summary>
        /// Moves the contained windowless objects by the given offsets.
        /// </summary>
        /// <param name="offsetX">Horizontal offset.</param>
        /// <param name="offsetY">Vertical offset.</param>
        public virtual void MoveChildren(int offsetX, int offsetY)
        {
            // Only ElementWindowless entries are moved; width and height are kept and only the
            // position is shifted by the offsets.
            foreach (object element in this.ContainedObjects)
            {
                if (element is ElementWindowless)
                {
                    ElementWindowless wl = (ElementWindowless)element;
                    wl.SetBounds(wl.Rectangle.X + offsetX, wl.Rectangle.Y + offsetY, wl.Rectangle.Width, wl.Rectangle.Height);
                }
            }
        }

        /// <summary>
        /// Implements the OnDeserialization method of the IDeserializationCallback interface.
        /// </summary>
        /// <param name="sender">The object that raised the deserialization event.</param>
        public override void OnDeserialization(object sender)
        {
            base.OnDeserialization(sender);
            this.ContainedObjects.AddNotify(this);
            this.ContainedObjects.AddDeletedNotify(this);
            // Deserialization does not run the constructor, so the notify hooks and the add
            // handler must be attached again here, or the restored container gets no add or delete
            // notifications.
            this.ContainedObjects.ElementAddNotify += new Elements.ElementAddNotifyEventHandler(this.HandleElementAdded);
        }
    }	
}

/// <summary>
/// Carries a single rectangle in an event; the value is stored at construction and is read-only
/// afterwards.
/// </summary>
internal class RectangleEventArgs : EventArgs
{
    private Rectangle m_rect;

    public RectangleEventArgs(Rectangle rect)
    {
        this.m_rect = rect;
    }

    public Rectangle Rectangle
    {
        get { return this.m_rect;  }
    }
}
