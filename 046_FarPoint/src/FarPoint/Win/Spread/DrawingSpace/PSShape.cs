/*
 * Adds a drop shadow (color, alpha, X/Y offsets, direction), optional text rendering, a cell
 * anchor and touch-strip click handling on top of PSObject for an abstract family of drawn shapes.
 * State is saved and restored in two ways. Binary serialization goes through GetObjectData and the
 * SerializationInfo constructor, which apply entries via DeserializeEntry. XML goes through
 * Serialize/SerializeProps and Deserialize/DeserializeShapeProps. Both load paths can collapse a
 * list of ShapeRangeGroupInfo records into one CellAnchor through MigrateRangeGroupInfo, and
 * painting draws the shadow in OnPaintBackground before the base background while fills and
 * foreground images are clipped to the shape's region.
 */
using System;
using System.Globalization;
using System.Xml;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Reflection;
using System.Drawing.Imaging;

using FarPoint.Excel;
using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// Base class for shapes with shadow and serialization support.
    /// </summary>
    [Serializable()]
	public abstract class PSShape : PSObject, ISerializable
	{
		#region Public Members

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="FarPoint.Win.Spread.DrawingSpace.PSShape"/> is visible.
        /// </summary>
        /// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                // Every explicit Visible assignment also copies the value into
                // canChangeVisibleProperty. A shape hidden through this setter therefore has that
                // flag false, and SetVisibleSilently ignores it until the flag is set true again.
                this.canChangeVisibleProperty = value;
                base.Visible = value;
            }
        }

        /// <summary>
        /// Processes the property changed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event args.</param>
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);
        }

        /// <summary>
        /// Cell anchor tying the shape to sheet rows and columns; null means unanchored. Other code
        /// in this class writes theShapeLocator directly (deserialization, migration,
        /// DynamicSize/DynamicMove), bypassing this setter's extra rule.
        /// </summary>
        internal virtual CellAnchor ShapeLocator
        {
            get {
                return theShapeLocator;
            }
            set 
            {
                theShapeLocator = value;
                // Clearing the anchor on a shape that is hidden while its gate is still open
                // closes the gate, so later SetVisibleSilently calls leave its visibility alone.
                if (theShapeLocator == null &&
                    Visible == false &&
                    canChangeVisibleProperty)
                {
                    canChangeVisibleProperty = false;
                }
            }
        }

        /// <summary>
        /// Moves and resizes the shape with deserializing raised, so setters that check that flag
        /// behave as they do while loading. Line shapes are fitted by scaling their path into the
        /// target rectangle instead of going through SetBounds.
        /// </summary>
        internal void SetBoundsSafely(int x, int y, int width, int height)
        {
            bool flag = deserializing;
            deserializing = true;
            try
            {
                if (this is FarPoint.Win.Spread.DrawingSpace.LineShape)
                {
                    LineShape shape = (LineShape) this;
                    Rectangle r = new Rectangle(x, y, width, height);
                    shape.ResizePathToRectangle(r);
                }
                else
                {
                    this.SetBounds(x, y, width, height);
                }
            }
            finally
            {
                // Puts back the caller's value rather than false, so a call made during a real
                // deserialization keeps the flag raised, and the finally block restores it even if
                // the resize throws.
                deserializing = flag;
            }
        }

        /// <summary>
        /// Resets the parent.
        /// </summary>
        protected override void ResetParent()
        {
        }
        /// <summary>
        /// Resets the back color.
        /// </summary>
        public override void ResetBackColor()
        {
            // White matches the value set in the constructor and the DefaultValue attribute on
            // BackColor.
            BackColor = Color.White;
        }
        /// <summary>
        /// Resets the shape.
        /// </summary>
        public override void ResetShape()
        {
        }
		#endregion

		#region Internal Members
		/// <summary>
		/// Backed by _visible, which starts true. It does not hold the visibility itself: it gates
		/// SetVisibleSilently and is overwritten by every Visible assignment.
		/// </summary>
		internal bool canChangeVisibleProperty
		{
			get
			{
				return _visible;
			}
			set
			{
				_visible = value;
			}
		}
        /// <summary>
        /// Changes Visible without raising OnChanged, and only while the gate flag is true; with
        /// the gate closed the call does nothing at all. m_skipFireEvents and deserializing are
        /// both raised around the assignment and restored afterwards. Example: gate true, visible
        /// false gives a hidden shape, no OnChanged notification, and a gate that is still true.
        /// </summary>
        internal void SetVisibleSilently(bool visible)
        {
            if (this._visible)
            {
                bool previousSkipFireEvents = this.m_skipFireEvents;
                bool previousDeserializing = this.deserializing;
                this.m_skipFireEvents = true;
                this.deserializing = true;
                this.Visible = visible;
                this.m_skipFireEvents = previousSkipFireEvents;
                // The Visible setter has just copied the new value into the gate, so it is forced
                // back open here; without this, hiding a shape silently would close its gate as a
                // side effect.
                this._visible = true;
                this.deserializing = previousDeserializing;
            }
        }
		/// <summary>
		/// On changed.
		/// </summary>
		/// <param name="sender">sender.</param>
		/// <param name="e">Event args.</param>
		protected override void OnChanged(Object sender, EventArgs  e)
		{
			// While m_skipFireEvents is set, which in this class happens only inside
			// SetVisibleSilently, change notifications are dropped. OnPropertyChanged is not
			// overridden to check this flag, so property-changed events are not suppressed by it.
			if (this.m_skipFireEvents == true)
				return;
			base.OnChanged(sender, e);
		}
		/// <summary>
		/// True when the shape is drawn in the Inverted state. Otherwise it is true only when the
		/// parent is a RalraNo whose ActiveWindowlessObject is this very shape; any other parent,
		/// or none, yields false.
		/// </summary>
		private protected virtual bool IsActiveShape
		{
				get
				{
					if (this.State != ElementState.Inverted)
					{
						RalraNo fp = this.Parent as RalraNo;
						return (fp != null) && (fp.ActiveWindowlessObject == this);
					}
					return true;
				}
		}

		#endregion

		#region Private Members
		/// <summary>
		/// Backing store for canChangeVisibleProperty, open (true) by default; field initializers
		/// run before any constructor body, so deserialization also starts from true.
		/// </summary>
		private bool _visible = true;
		/// <summary>
		/// Shadow alpha used for the solid shadow fill and the outline shadow; the setter accepts
		/// only 0–255 and the reset value is 128.
		/// </summary>
		private int theAlphaBlend;
		private Color theShadowColor;
		/// <summary>
		/// Shadow offsets in unzoomed units. InvalidateRectangle multiplies them by ZoomFactor,
		/// while PaintDropShadow translates by them as stored.
		/// </summary>
		private float theShadowOffsetX;
		private float theShadowOffsetY;
		private ShadowDirection theShadowDirection;
		/// <summary>
		/// Written under the PSShape_version key by GetObjectData.
		/// </summary>
		private const int versionNumber = 6;
		/// <summary>
		/// Current cell anchor, or null for an unanchored shape; both the binary and XML paths read
		/// and write it.
		/// </summary>
		private CellAnchor theShapeLocator;
		/// <summary>
		/// When true, OnChanged returns without notifying; only SetVisibleSilently sets it, and it
		/// restores the previous value afterwards.
		/// </summary>
		private bool m_skipFireEvents;
		/// <summary>
		/// Indicates whether the text of the shape is rendered.
		/// </summary>
		protected bool renderText;
		private bool theIsJoinedShape;
		/// <summary>
		/// Temporary buffer filled by DeserializeEntry from binary count and ShapeRangeGroupInfoN
		/// entries; the serialization constructor migrates it into an anchor and then sets it back
		/// to null.
		/// </summary>
		private ShapeRangeGroupInfo[] shapeRangeGroupInfos;
		/// <summary>
		/// Set when a ShapeLocator entry was read in binary deserialization; the constructor uses
		/// it to decide whether the anchor stays.
		/// </summary>
		private bool theHasShapeLocatorSerialized;
		/// <summary>
		/// Set on mouse down when the following mouse up should open the touch strip; OnMouseUp
		/// always clears it at the end.
		/// </summary>
		internal bool clickPending;
		/// <summary>
		/// View locked by PrepareForMovingResizing while the shape is being moved or resized;
		/// OnMouseUp unlocks it.
		/// </summary>
		internal SpreadView resizingView;
		/// <summary>
		/// Both flags default to true; the DynamicSize getter reports true only when this flag and
		/// dynamicMove are both set.
		/// </summary>
		internal bool dynamicSize = true;
		internal bool dynamicMove = true;
		/// <summary>
		/// Location of the last mouse down, compared with later pointer positions by
		/// IsWithinClickTolerance to tell a click from a drag.
		/// </summary>
		internal Point mouseDownLocation = Point.Empty;
		#endregion

		#region Constructors & Destructors
        /// <summary>
        /// Initializes a new instance of the <see cref="FarPoint.Win.Spread.DrawingSpace.PSShape"/> class.
        /// </summary>
		public PSShape()
		{
			// Back color and outline color are set before Initialize, so SetInitialShape overrides
			// already see them. m_default is held true only for the duration of Initialize.
			this.Name = ElementWindowless.DYNAMICNAME;
			this.BackColor = Color.White;
			this.ShapeOutlineColor = Color.Black;
			this.m_default = true;
			this.Initialize();
			this.m_default = false;
		}
        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="target">Target.</param>
		public override void CopyTo(object target)
		{
		    // Base state is copied first. Shadow, text and move/size settings are then copied only
		    // when the target is a PSShape; this method does not copy the cell anchor.
		    base.CopyTo(target);
			if (target != null && target is PSShape)
			{
				PSShape shape = (PSShape) target;
				shape.ShapeOutlineColor = this.ShapeOutlineColor;
				shape.ShadowColor = this.ShadowColor;
				shape.ShadowOffsetX = this.ShadowOffsetX;
				shape.ShadowOffsetY = this.ShadowOffsetY;
				shape.ShadowDirection = this.ShadowDirection;
				shape.AlphaBlendShadowColor = this.AlphaBlendShadowColor;
				shape.CanRenderText = this.CanRenderText;
				// The move and size flags are assigned as fields, so the target's anchor is not
				// cleared as the DynamicMove/DynamicSize setters would do when the value changes.
				shape.dynamicMove = this.dynamicMove;
				shape.dynamicSize = this.dynamicSize;
				shape.IsJoinedShape = this.IsJoinedShape;
			}
		}
        /// <summary>
        /// Deserializes the entry.
        /// </summary>
        /// <param name="entry">Entry.</param>
		protected override bool DeserializeEntry(SerializationEntry entry)
		{
			// Handles one binary entry. The base gets first pick, and only names it rejects are
			// matched here. Returns false only when neither the base nor this switch recognises
			// the name. Most values go through the public setters, so range checks and change
			// events apply to them.
			if (base.DeserializeEntry(entry) == false)
				switch (entry.Name)
				{
					case "shadowColor":
						this.ShadowColor = (Color) entry.Value; break;
					case "shadowOffsetX":
						this.ShadowOffsetX = (float) entry.Value; break;
					case "shadowOffsetY":
						this.ShadowOffsetY = (float) entry.Value; break;
					case "shadowDirection":
						this.ShadowDirection = (ShadowDirection) entry.Value;break;
					case "alphaBlendShadowColor" :
						this.AlphaBlendShadowColor = (int) entry.Value;break;
					case "canRenderText" :
						this.CanRenderText = (bool) entry.Value;break;
					case "dynamicMove" :
						// Move and size flags are written as fields so loading them does not
						// discard an anchor read from another entry.
						this.dynamicMove = (bool) entry.Value;break;
					case "dynamicSize" :
						this.dynamicSize = (bool) entry.Value;break;
					case "isJoinedShape" :
						this.IsJoinedShape = (bool) entry.Value; break;
					// Preallocates the buffer from the count unless an indexed entry already
					// created it. GetObjectData in this class writes 0 here, and a zero-length
					// array is skipped by the migration because its list is empty.
					case "shapeRangeGroupInfoCount":
						if (shapeRangeGroupInfos == null)
						{
							shapeRangeGroupInfos = new ShapeRangeGroupInfo[(int)entry.Value];
						}
						break;
					// The stored visibility is applied through SetVisibleSilently with the gate
					// forced open, so it always takes effect without OnChanged, and the previous
					// gate value is then put back. GetObjectData writes CanChangeVisibleProperty
					// after Visible, so that entry then sets the final gate.
					case "Visible" :
						{
							bool flag = this.canChangeVisibleProperty;
							this.canChangeVisibleProperty = true;
							this.SetVisibleSilently((bool)entry.Value);
							this.canChangeVisibleProperty = flag;
						}break;
					case "CanChangeVisibleProperty":
						this.canChangeVisibleProperty = (bool) entry.Value;break;
                    // Assigns the field directly, bypassing the ShapeLocator setter, and records
                    // that an anchor was present so the constructor keeps it.
                    case "ShapeLocator":
                        this.theShapeLocator = (CellAnchor)entry.Value;
                        this.theHasShapeLocatorSerialized = true;
                        break;
					default :
						// Names containing ShapeRangeGroupInfo are treated as ShapeRangeGroupInfo
						// plus an index, and the value lands in that array slot, growing the array
						// as needed. Example: ShapeRangeGroupInfo3 with no buffer yet creates an
						// array of length 4. A remainder that is not an integer makes int.Parse
						// throw.
						if (entry.Name.Contains("ShapeRangeGroupInfo"))
						{
							int groupIndex = int.Parse(entry.Name.Replace("ShapeRangeGroupInfo", string.Empty));
							if (shapeRangeGroupInfos == null)
							{
								shapeRangeGroupInfos = new ShapeRangeGroupInfo[groupIndex + 1];
							}
							else if (shapeRangeGroupInfos.Length <= groupIndex)
							{
								Array.Resize(ref shapeRangeGroupInfos, groupIndex + 1);
							}
							shapeRangeGroupInfos[groupIndex] = (ShapeRangeGroupInfo)entry.Value;
						}
						else
						return false;break;
				}
			return true;
		}
        /// <summary>
        /// Initializes a new instance of the <see cref="FarPoint.Win.Spread.DrawingSpace.PSShape"/> class.
        /// </summary>
        /// <param name="info">Info.</param>
        /// <param name="context">Context.</param>
		public PSShape(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Relies on the entries having been applied through DeserializeEntry during base
			// construction. Without a ShapeLocator entry the anchor is forced to null.
			if (this.theHasShapeLocatorSerialized == false)
			{
				this.theShapeLocator = null;
				this.theHasShapeLocatorSerialized = false;
			}

			// Collapses buffered range records into one anchor, overwriting any anchor read from a
			// ShapeLocator entry when the buffer is non-empty, then drops the buffer.
			if (shapeRangeGroupInfos != null)
			{
				MigrateRangeGroupInfo(new List<ShapeRangeGroupInfo>(shapeRangeGroupInfos));
				shapeRangeGroupInfos = null;
			}
		}
        /// <summary>
        /// Initializes a new instance of the <see cref="FarPoint.Win.Spread.DrawingSpace.PSShape"/> class.
        /// The new instance is copied from an existing instance.
        /// </summary>
        /// <param name="obj">PSShape instance.</param>
		public PSShape(PSShape obj) 
            : base(obj)
		{
		}
        /// <summary>
        /// Gets the object data.
        /// </summary>
        /// <param name="info">Info.</param>
        /// <param name="context">Context.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Keys written here must match the case labels in DeserializeEntry exactly. A shape
			// saved hidden with its gate open reloads hidden, because the Visible entry is applied
			// with the gate forced open.
			base.GetObjectData(info, context);
			info.AddValue("shadowColor", this.ShadowColor);
			info.AddValue("shadowOffsetX", this.ShadowOffsetX);
			info.AddValue("shadowOffsetY", this.ShadowOffsetY);
			info.AddValue("shadowDirection", this.ShadowDirection);
			info.AddValue("alphaBlendShadowColor", this.AlphaBlendShadowColor);
			info.AddValue("canRenderText", this.CanRenderText);
			info.AddValue("dynamicMove", this.dynamicMove);
			info.AddValue("dynamicSize", this.dynamicSize);
			info.AddValue("PSShape_version", versionNumber);
			info.AddValue("isJoinedShape", this.IsJoinedShape);
			// The count is always written as 0 and no indexed ShapeRangeGroupInfo entries are
			// written, so binary data produced here never carries range records to migrate.
			int count = 0;
			info.AddValue("shapeRangeGroupInfoCount", count);	
            // The key is omitted for an unanchored shape; on load, its absence makes the
            // constructor set the anchor to null.
            if (ShapeLocator != null)
            {
                info.AddValue("ShapeLocator", ShapeLocator);
            }
			info.AddValue ("Visible", this.Visible);
			info.AddValue ("CanChangeVisibleProperty", this.canChangeVisibleProperty);
			
		}
		/// <summary>
		/// Cleanups and Resets this instance.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Never)]
		public override void Reset()
		{
			// SetShape(false) rebuilds the initial path while keeping the current bounds. If a
			// path exists afterwards, SetShape(true) rebuilds it again and ends with an empty
			// rectangle as bounds.
			base.Reset();
			this.SetShape(false);
			if (this.theShape != null)
			{
				this.SetShape(true);
			}

			// Use default as necessary
			this.ResetShadowColor();
			this.ResetAlphaBlendShadowColor();
			this.ResetShadowOffsetX();
			this.ResetShadowOffsetY();
			this.ResetShadowDirection();
			this.ResetCanRenderText();
			
			this.dynamicSize = true;
			this.dynamicMove = true;
			this.IsJoinedShape = false;
		}


		/// <summary>
		/// Initializes this instance.
		/// </summary>
		protected virtual void Initialize()
		{
			// Called once by the parameterless constructor, while m_default is true, to build the
			// initial path at the current bounds.
			this.SetShape(false);
		}

		/// <summary>
		/// With reset false the current Rectangle is kept; with reset true the shape ends with
		/// empty bounds at the origin. In between, SetInitialShape lets a subclass build its path
		/// and SizeRegion fits the region to the current Width and Height.
		/// </summary>
		private void SetShape(bool reset)
		{
		    Rectangle rect;
		    if (!reset)
		    {
		        rect = this.Rectangle;
		    }
		    else
                rect = new Rectangle();

            // The subclass path is created before the region is sized, so SizeRegion works on the
            // new shape rather than the old one.
            this.SetInitialShape();
			this.SizeRegion(-1, -1, this.Width, this.Height);
            //
            // Restore bounds
            //
            this.SetBounds(rect);
		}
		/// <summary>
		/// Sets the initial shape.
		/// </summary>
		protected virtual void SetInitialShape()
		{
		}

		#endregion

		#region Events
		#region Paint
		/// <summary>
		/// Gets the client rectangle.
		/// </summary>
		/// <param name="rectInput">Retangle input.</param>
		/// <returns>Rectangle.</returns>
		public override Rectangle GetClientRectangle(Rectangle rectInput)
		{
			// The client area is the input rectangle unchanged: shapes apply no border or padding
			// inset here.
			return new Rectangle(rectInput.Location, rectInput.Size);
		}
        /// <summary>
        /// Gets the client rectangle f.
        /// </summary>
        /// <param name="rectInput">Rect input.</param>
        /// <returns></returns>
        protected override RectangleF GetClientRectangleF(RectangleF rectInput)
        {
            return new RectangleF(rectInput.Location, rectInput.Size);
        }
        /// <summary>
        /// Gets the text and picture rectangles.
        /// </summary>
        /// <param name="g">Graphical routines encapsulation.</param>
        /// <param name="r">Retangle.</param>
        /// <param name="rPict">Retangle pict.</param>
        /// <param name="rText">Retangle text.</param>
		protected override void GetTextAndPictureRectangles(Graphics g, Rectangle r, ref Rectangle rPict, ref Rectangle rText)
		{
			// Text and picture both get the whole client rectangle rather than a split layout.
			rText = this.GetClientRectangle (r);
			rPict = this.GetClientRectangle (r);
		}

		/// <summary>
		/// Fills the background with gradient.
		/// </summary>
		/// <param name="g">Graphical routines encapsulation.</param>
		/// <param name="r">Retangle.</param>
		protected override void FillBackgroundWithGradient(Graphics g, Rectangle r)
		{
			// Clips the gradient fill to the shape's region, scaled for zoom and mirrored for a
			// right-to-left parent, then restores the previous clip. Only regions created here are
			// disposed; this.region itself is never disposed.
			Region originalPaintingRgn = g.Clip;
			bool RTL = Parent == null ? false : Parent.RightToLeft == RightToLeft.Yes;
			bool flag = RTL;

			Region rgn = null;
			if (this.region != null)
			{
				// When zoomed, the scaled region stays in rgn and is disposed at the end of the
				// method, after the base fill has used the clip.
				if (this.ZoomFactor != 1)
				{
                    rgn = ZoomRegion(this.region);
                    if (flag)
                        rgn = RTLFlipRegion(rgn, g);
                    g.SetClip(rgn, CombineMode.Intersect);
				}
				else
				{
                    // At zoom 1 a mirrored copy is disposed right after it is applied to the clip,
                    // and rgn is set to null so the final check does not touch this.region.
                    if (flag)
                        rgn = RTLFlipRegion(this.region, g);
					else
                        rgn = this.region;
					g.SetClip(rgn, CombineMode.Intersect);
					if (rgn != this.region)
						rgn.Dispose();
					rgn = null;
				}
			}
			
			base.FillBackgroundWithGradient(g, r);

			// The earlier clip, captured before any change, is put back only when a region was
			// applied.
			if (this.region != null && originalPaintingRgn != null)
				g.SetClip(originalPaintingRgn, CombineMode.Replace);

			if (rgn != null)
				rgn.Dispose();
		}

		/// <summary>
		/// Method PaintText.
		/// </summary>
		/// <param name="g">Graphical routines encapsulation.</param>
		/// <param name="rText">Retangle text.</param>
		protected override void PaintText(Graphics g, Rectangle rText)
		{
			// Text is drawn only when CanRenderText is true, which is false after
			// ResetCanRenderText.
			if (this.CanRenderText == true)
				base.PaintText (g, rText);
		}
		#endregion
		#region Serialize
		#region ShadowDirection
        /// <summary>
        /// Method for serialization.
        /// </summary>
        /// <returns>false if the value(offset) is 0; otherwise, true.</returns>
		public virtual bool ShouldSerializeShadowDirection()
		{
			// None is the DefaultValue, so only other directions are persisted by the designer.
			return (this.ShadowDirection != ShadowDirection.None);
		}
		/// <summary>
		/// Method for serialization. Reset property(offset)
		/// </summary>
		public virtual void ResetShadowDirection()
		{
			// Writes the field directly, so no OnChanged or PropertyChanged is raised.
			this.theShadowDirection = ShadowDirection.None;
		}

		/// <summary>
		/// Gets or sets a value indicating the direction of the shadow.
		/// </summary>
		/// <value></value>
		/// <returns>One of the <see cref="T:FarPoint.Win.Spread.DrawingSpace.ShadowDirection"/> values. The default value is <see cref="FarPoint.Win.Spread.DrawingSpace.ShadowDirection.None"/>.</returns>
		[
		Category ("Appearance"),
		DefaultValue(ShadowDirection.None),
        FpDescription("PSShape.ShadowDirection")
		]
		public ShadowDirection ShadowDirection
		{
			get 
			{
				return this.theShadowDirection;
			}
			set 
			{
				if (this.theShadowDirection != value) 
				{
					this.theShadowDirection = value;
					OnChanged(this, EventArgs.Empty);
					OnPropertyChanged(this, new PropertyChangedEventArgs("ShadowDirection"));
				}
			}
		}

		/// <summary>
		/// Invalidates the rectangle, enlarged to include the shadow.
		/// </summary>
		/// <param name="rect">Rectangle.</param>
		internal override void InvalidateRectangle(Rectangle rect)
		{
			// Invalidates the shape's own area through the base, then raises a second invalidation
			// that also covers the shadow. The rectangle from AdjustPaintingRectangle is grown by
			// the zoomed offsets toward the shadow side, inflated one pixel each way and rounded.
			// Example: zoom 2, offsets 5 and 5, BottomRight, adjusted (10,10,100,50) becomes
			// (10,10,110,60) and then (9,9,112,62).
			base.InvalidateRectangle(rect);
			RectangleF shadowRect = AdjustPaintingRectangle((RectangleF)rect, false);
			float offsetX = this.ZoomFactor * this.theShadowOffsetX;
			float offsetY = this.ZoomFactor * this.theShadowOffsetY;
			// Left and Top directions move the origin back as well as growing the size, so the
			// invalidated area extends before the shape. None adds only the one-pixel margin.
			switch (this.theShadowDirection)
			{
				case ShadowDirection.Right:
					shadowRect.Width += offsetX;
					break;
				case ShadowDirection.BottomRight:
					shadowRect.Width += offsetX;
					shadowRect.Height += offsetY;
					break;
				case ShadowDirection.Bottom:
					shadowRect.Height += offsetY;
					break;
				case ShadowDirection.BottomLeft:
					shadowRect.Width += offsetX;
					shadowRect.X -= offsetX;
					shadowRect.Height += offsetY;
					break;
				case ShadowDirection.Left:
					shadowRect.Width += offsetX;
					shadowRect.X -= offsetX;
					break;
				case ShadowDirection.TopLeft:
					shadowRect.Width += offsetX;
					shadowRect.X -= offsetX;
					shadowRect.Height += offsetY;
					shadowRect.Y -= offsetY;
					break;
				case ShadowDirection.Top:
					shadowRect.Height += offsetY;
					shadowRect.Y -= offsetY;
					break;
				case ShadowDirection.TopRight:
					shadowRect.Width += offsetX;
					shadowRect.Height += offsetY;
					shadowRect.Y -= offsetY;
					break;
			}
			shadowRect.Inflate(1, 1);
			RaiseInvalidated(new RectangleEventArgs(Rectangle.Round(shadowRect)));
		}
		#endregion
		#region AlphaBlendShadowColor
        /// <summary>
        /// Method for serialization.
        /// </summary>
        /// <returns>false if the value(alpha) is equal 128; otherwise, true.</returns>
		public virtual bool ShouldSerializeAlphaBlendShadowColor()
		{
			// 128 is the reset value, so only other alphas are persisted.
			return (this.theAlphaBlend != 128);
		}
		/// <summary>
		/// Method for serialization. Reset property(alpha)
		/// </summary>
		public virtual void ResetAlphaBlendShadowColor()
		{
			this.theAlphaBlend = 128;
		}
        /// <summary>
        /// Gets or sets a value indicating the transparency level of the shadow.
        /// </summary>
        /// <value></value>
        /// <returns>An integer between 0 and 255. The default value is 128.</returns>
		[
		Category ("Appearance"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        FpDescription("PSShape.AlphaBlendShadowColor")
		]
		public int AlphaBlendShadowColor
		{
			get 
			{
				return this.theAlphaBlend;
			}
			set 
			{
				// Values outside 0–255 are ignored without any error. That keeps the value valid
				// as the alpha argument of Color.FromArgb in PaintDropShadow.
				if (this.theAlphaBlend != value && value >= 0 && value <= 255) 
				{
					this.theAlphaBlend = value;
					OnChanged (this, EventArgs.Empty);
					OnPropertyChanged (this, new PropertyChangedEventArgs("AlphaBlendShadowColor"));
				}
			}
		}
		#endregion
		#region CanRenderText
        /// <summary>
        /// Method for serialization.
        /// </summary>
        /// <returns>false if the value(render) is equal false; otherwise, true.</returns>
		public virtual bool ShouldSerializeCanRenderText()
		{
			// Persisted only when true, since false is the reset value.
			return this.renderText;
		}
		/// <summary>
		/// Method for serialization. Reset property(render).
		/// </summary>
		public virtual void ResetCanRenderText()
		{
			this.renderText = false;
		}
		///<summary>
		///Gets or sets the color of a <see cref="T:FarPoint.Win.Spread.DrawingSpace.Shape"></see>.
		///</summary>
		///<returns>
		///A color.This property is a shortened form of <see cref="P:FarPoint.Win.Spread.DrawingSpace.Shape.BackgroundColor">BackgroundColor</see>. <see cref="F:System.Drawing.Color.White">White</see> is the default value.
		///</returns>
		[DefaultValue(typeof(Color),"White")]
		public override Color BackColor
		{
			// Re-declared to attach the White DefaultValue; get and set only pass through to the
			// base.
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
			}
		}
		/// <summary>
		/// The flag of CanRenderText.
		/// </summary>
		/// <value></value>
		/// <returns>true if this instance can render text; otherwise, false.</returns>
		[
		Category ("Behavior"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        FpDescription("PSShape.CanRenderText")
		]
		public virtual bool CanRenderText
		{
			get 
			{
				return this.renderText;
			}
			set 
			{
				// Assigning the current value does nothing. A real change runs Update, then
				// OnChanged, then PropertyChanged.
				if (this.renderText != value) 
				{
					this.renderText = value;
					Update();
					OnChanged (this, EventArgs.Empty);
					OnPropertyChanged (this, new PropertyChangedEventArgs("CanRenderText"));
				}
			}
		}
		#endregion
		#region ShadowOffset
        /// <summary>
        /// Method for serialization.
        /// </summary>
        /// <returns>true if the value(offset) is different from -1 and 5; otherwise, false.</returns>
		public virtual bool ShouldSerializeShadowOffset()
		{
			// True when X and Y are equal and not 5. Example: 3,3 gives true; 3,4 gives false
			// because the axes differ; 5,5 gives false because that is the default.
			return (this.theShadowOffsetX == this.theShadowOffsetY && this.theShadowOffsetX != 5);
		}

		///<summary>
		///Gets or sets a value indicating the distance the shadow is offset from the shape.
		///</summary>
		///<returns>
		///The offset distance, in pixels, or -1 if the horizontal and vertical offsets differ.
		///</returns>
		[
		Browsable(false),
		Category("Appearance")
		]
		public float ShadowOffset
		{
			// -1 is a marker meaning the axes differ, not a real offset; the setter rejects
			// negative values, so it cannot be assigned back.
			get 
			{
				if (this.theShadowOffsetX != this.theShadowOffsetY) 
				{
					return -1;
				}
				return this.theShadowOffsetX;
			}
			set 
			{
				// Writes both axes at once. Negative values are ignored, and the event is named
				// ShadowOffset, not ShadowOffsetX or ShadowOffsetY.
				if (this.theShadowOffsetX != value || this.theShadowOffsetY != value) 
				{
					if (value >= 0) 
					{
						this.theShadowOffsetX = this.theShadowOffsetY = value;
						OnChanged (this, EventArgs.Empty);
						OnPropertyChanged (this, new PropertyChangedEventArgs("ShadowOffset"));
					}
				}
			}
		}
		#endregion
		#region ShadowOffsetX
        /// <summary>
        /// Method for serialization.
        /// </summary>
        /// <returns>false if the value(offsetx) is not -1 and equals 5; otherwise, true.</returns>
		public virtual bool ShouldSerializeShadowOffsetX()
		{
			// X is persisted on its own only when the combined ShadowOffset is not persisted and X
			// is not 5. Example: X 3, Y 4 gives true; X 3, Y 3 gives false because ShadowOffset
			// already covers it.
			return(!ShouldSerializeShadowOffset() && this.theShadowOffsetX != 5);
		}
		/// <summary>
		/// Method for serialization. Reset property(offsetx).
		/// </summary>
		public virtual void ResetShadowOffsetX()
		{
			// 5 is the default for both axes; the field is written directly, so no event fires.
			this.theShadowOffsetX = 5;
		}
		///<summary>
		///Gets or sets the horizontal distance the shadow is offset from the shape.
		///</summary>
		///<returns>
		///The offset distance, in pixels.
		///</returns>
		[
		Category("Appearance"),
        FpDescription("PSShape.ShadowOffsetX")
		]
		public float ShadowOffsetX
		{
			get 
			{
				return this.theShadowOffsetX;
			}
			set 
			{
				// Negative values and unchanged values are ignored, so a loaded negative offset
				// keeps the previous value.
				if (this.theShadowOffsetX != value && value >= 0) 
				{
					this.theShadowOffsetX = value;
					OnChanged (this, EventArgs.Empty);
					OnPropertyChanged (this, new PropertyChangedEventArgs("ShadowOffsetX"));
				}
			}
		}
		#endregion
		#region ShadowOffsetY

        /// <summary>
        /// Method for serialization.
        /// </summary>
        /// <returns>false if the value(offsety) is not -1 and 5; otherwise, true.</returns>
		public virtual bool ShouldSerializeShadowOffsetY()
		{
			// Mirrors the X rule. Example: X 5, Y 8 gives true, since ShadowOffset is not
			// persisted for unequal axes and 8 is not 5.
			return (!ShouldSerializeShadowOffset() && this.theShadowOffsetY != 5);
		}
		/// <summary>
		/// Method for serialization. Reset property(offsety).
		/// </summary>
		public virtual void ResetShadowOffsetY()
		{
			this.theShadowOffsetY = 5;
		}
		///<summary>
		///Gets or sets the vertical distance the shadow is offset from the shape.
		///</summary>
		///<returns>
		///The offset distance, in pixels.
		///</returns>
		[
		Category("Appearance"),
        FpDescription("PSShape.ShadowOffsetY")
		]
		public float ShadowOffsetY
		{
			get 
			{
				return this.theShadowOffsetY;
			}
			set 
			{
				if (this.theShadowOffsetY != value && value >= 0) 
				{
					this.theShadowOffsetY = value;
					OnChanged (this, EventArgs.Empty);
					OnPropertyChanged (this, new PropertyChangedEventArgs("ShadowOffsetY"));
				}
			}
		}
		#endregion
		#region ShadowColor
        /// <summary>
        /// Method for serialization.
        /// </summary>
        /// <returns>false if the value(color) is DarkGray; otherwise, true.</returns>
		public virtual bool ShouldSerializeShadowColor()
		{
			// DarkGray is the reset value, so only other colors are persisted.
			return (this.theShadowColor != Color.DarkGray);
		}
		/// <summary>
		/// Method for serialization. Reset property(color).
		/// </summary>
		public virtual void ResetShadowColor()
		{
			this.theShadowColor = Color.DarkGray;
		}
		///<summary>
		///Gets or sets the color of the shape's shadow.
		///</summary>
		///<returns>
		///A color. <see cref="F:System.Drawing.Color.DarkGray">DarkGray</see> is the default value.
		///</returns>
		[
		Category("Appearance"),
        FpDescription("PSShape.ShadowColor")
		]
		public Color ShadowColor
		{
			get 
			{
				return this.theShadowColor;
			}
			set 
			{
				if (this.theShadowColor != value) 
				{
					this.theShadowColor = value;
					OnChanged (this, EventArgs.Empty);
					OnPropertyChanged (this, new PropertyChangedEventArgs("ShadowColor"));
				}
			}
		}
		#endregion
		#region Shape
		///<summary>
		///Gets or sets the path of the shape.
		///</summary>
		///<returns>
		///A <see cref="T:System.Drawing.Drawing2D.GraphicsPath">GraphicsPath</see>.
		///</returns>
		[
		Browsable (false),
		Category ("Appearance"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
		]
		public override object Shape
		{
			// Reading returns the base path, which PaintDropShadow and HitTestTransparentShape use
			// only when it is a GraphicsPath.
			get
			{
				return base.Shape;
			}
			set 
			{
				// Assignments are accepted only while deserializing is true, as during loading.
				// Outside that the setter ignores the value, and the path comes from
				// SetInitialShape.
				if (this.deserializing)
				{
					base.Shape = value;
				}
			}
		}
		#endregion
		#region DynamicSize
        /// <summary>
        /// Resets the dynamic size.
        /// </summary>
		[EditorBrowsable (EditorBrowsableState.Never)]
		public virtual void ResetDynamicSize()
		{
			this.dynamicSize = true;
		}
        /// <summary>
        /// Method for serialization.
        /// </summary>
        /// <returns>false if the value(size) is equal true; otherwise, true.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual bool ShouldSerializeDynamicSize()
		{
			// Persisted only when false, true being the default.
			return !this.dynamicSize;
		}
        /// <summary>
        /// Gets or sets a value indicating whether [dynamic size].
        /// </summary>
        /// <value><c>true</c> if [dynamic size]; otherwise, <c>false</c>.</value>
		[
		Browsable(false)
		]
		public virtual bool DynamicSize
		{
			// Reports true only when both size and move are dynamic. The setter stores only the
			// size flag, so the value read back can differ from the value set. Example: with
			// DynamicMove false, setting DynamicSize true still reads false.
			get 
			{
				return this.dynamicSize && this.dynamicMove;
			}
			set 
			{
				// A real change discards the anchor through the field, not through ShapeLocator,
				// so the visibility gate is untouched; assigning the same value keeps the anchor.
				if (value != this.dynamicSize) 
				{
					this.theShapeLocator = null;
				}
				this.dynamicSize = value;
			}
		}
		#endregion
		#region DynamicMove
        /// <summary>
        /// Gets or sets a value indicating whether [dynamic move].
        /// </summary>
        /// <value><c>true</c> if [dynamic move]; otherwise, <c>false</c>.</value>
		[
		Browsable(false)
		]
		public virtual bool DynamicMove
		{
			get 
			{
				return this.dynamicMove;
			}
			set
			{
				if (value != this.dynamicMove) 
				{
					// Same rule as DynamicSize: changing the move flag drops the current cell
					// anchor, and setting the same value keeps it.
					this.theShapeLocator = null;
				}
				this.dynamicMove = value;
			}
		}
		/// <summary>
		/// Resets the dynamic move.
		/// </summary>
		public virtual void ResetDynamicMove()
		{
			this.dynamicMove = true;
		}
        /// <summary>
        /// Method for serialization.
        /// </summary>
        /// <returns>false if the value(move) is equal true; otherwise, true.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual bool ShouldSerializeDynamicMove()
		{
			// The DynamicMove property returns the move flag alone, so this is simply its
			// negation.
			return !this.DynamicMove;
		}
		#endregion
		#region IsJoinedShape
		/// <summary>
		/// Plain flag with no change events; it is copied, reset to false and written by both
		/// serializers with the other settings.
		/// </summary>
		internal bool IsJoinedShape
		{
			get
			{
				return this.theIsJoinedShape;
			}
			set
			{
				this.theIsJoinedShape = value;
			}
		}
		#endregion
		#endregion
		/// <summary>
		/// Uses its own hit test only for a GraphicsPath shape with nothing filled: transparent
		/// back color, no background, picture or foreground image, no gradient, and an outline with
		/// a color and positive thickness. Then only points on the outline hit, tested with a pen
		/// one unit wider than the outline. Every other combination defers to the base.
		/// </summary>
		internal override bool HitTestTransparentShape(Point pt, bool changeCursor, Graphics graphics)
		{
			bool result = false;
			if (this.Shape is GraphicsPath
				&& this.BackColor == Color.Transparent
				&& this.BackgroundImage == null
				&& this.Picture == null
				&& this.ForegroundImage == null)
			{
				if (this.Gradient == null || this.Gradient.Style == GradientStyle.None)
				{
					if (this.ShapeOutlineColor != Color.Transparent && this.ShapeOutlineThickness > (float)0.0)
					{
						Color shapeColor = IsGrayscale ? ElementWindowless.ToGrayscale(ShapeOutlineColor) : ShapeOutlineColor;
						Pen shapeOutlinePen = new Pen (shapeColor, (float)(this.ShapeOutlineThickness + 1.0));
						// The point is scaled back by ZoomFactor and rounded before being tested
						// against the path in unzoomed units. Example: zoom 2, point (40,22)
						// becomes (20,11).
						if (ZoomFactor != 1)
						{
							float scaleX = pt.X / ZoomFactor;
							float scaleY = pt.Y / ZoomFactor;
							pt = Point.Round(new PointF(scaleX, scaleY));
						}
						if (((GraphicsPath)Shape).IsOutlineVisible(pt, shapeOutlinePen))
						{
							// On a hit with changeCursor set, both the current cursor and the
							// parent's cursor become SizeAll.
							if (changeCursor == true)
							{
								Cursor.Current = Cursors.SizeAll;
								if ((this.Parent != null))
								{
									this.Parent.Cursor = Cursors.SizeAll;
								}
							}
							result = true;
						}
						else
						{
							result = false;
						}
						shapeOutlinePen.Dispose();
					}
					else
					{
						result = base.HitTestTransparentShape(pt, changeCursor, graphics);
					}
				}
				else
				{
					result = base.HitTestTransparentShape(pt, changeCursor, graphics);
				}
			}
			else
			{
				result = base.HitTestTransparentShape(pt, changeCursor, graphics);
			}
			return result;
		}

		/// <summary>
		/// Paints the drop shadow.
		/// </summary>
		/// <param name="g">Graphical routines encapsulation.</param>
		/// <param name="r">Retangle.</param>
		protected virtual void PaintDropShadow(Graphics g, Rectangle r)
		{
			// Draws the shadow by translating the graphics by the direction's offsets and filling
			// or stroking the same path again. Shapes whose path is not a GraphicsPath, and
			// direction None, draw nothing. The graphics state is saved and restored so the
			// translation does not reach later painting.
			float xOffset = 0, yOffset = 0;
			if (this.theShape is GraphicsPath)
			{
				switch (this.ShadowDirection)
				{
					// Returns before g.Save, so there is no state to restore.
					case ShadowDirection.None:
						return;
					// Y grows downward, so directions toward the top use a negative Y offset.
					// Example: TopRight with offsets 5 and 5 translates by (5,-5).
					case ShadowDirection.Top:
						xOffset = 0;
						yOffset = -this.theShadowOffsetY;
						break;
					case ShadowDirection.Bottom:
						xOffset = 0;
						yOffset = this.theShadowOffsetY;
						break;
					case ShadowDirection.TopRight:
						xOffset = this.theShadowOffsetX;
						yOffset = -this.theShadowOffsetY;
						break;
					case ShadowDirection.TopLeft:
						xOffset = -this.theShadowOffsetX;
						yOffset = -this.theShadowOffsetY;
						break;
					case ShadowDirection.Right:
						xOffset = this.theShadowOffsetX;
						yOffset = 0;
						break;
					case ShadowDirection.Left:
						xOffset = -this.theShadowOffsetX;
						yOffset = 0;
						break;
					case ShadowDirection.BottomRight:
						xOffset = this.theShadowOffsetX;
						yOffset = this.theShadowOffsetY;
						break;
					case ShadowDirection.BottomLeft:
						xOffset = -this.theShadowOffsetX;
						yOffset = this.theShadowOffsetY;
						break;
				}

				GraphicsState gs = g.Save();
				// For a right-to-left parent the X offset is mirrored here and the path is
				// mirrored below. A BottomRight shadow of 5,5 is then drawn at (-5,5).
				if ((this.Parent != null) && (Parent.RightToLeft == RightToLeft.Yes))
				{
					xOffset = -xOffset;
				}

				g.TranslateTransform(xOffset, yOffset);
				GraphicsPath path = (GraphicsPath) theShape;
				if ((Parent != null) && (Parent.RightToLeft == RightToLeft.Yes))
				{
					// RTLFlipPath yields a separate path, which is disposed near the end; the
					// shape's own theShape is never disposed.
					path = RTLFlipPath(path);
				}

				// A shape with a non-transparent back color casts a solid shadow: the path filled
				// with the shadow color's RGB at theAlphaBlend alpha, ignoring the shadow color's
				// own alpha.
				if (this.BackColor != Color.Transparent)
				{
					Color shadowColor = IsGrayscale ? ElementWindowless.ToGrayscale(ShadowColor) : ShadowColor;
					SolidBrush br = new SolidBrush(Color.FromArgb(this.theAlphaBlend, shadowColor.R, shadowColor.G, shadowColor.B));
					g.FillPath(br, path);
					br.Dispose();
				}
				else if (this.ShadowColor != Color.Empty)
				{
					if (this.BackgroundImage == null)
					{
						if (this.Gradient == null || this.Gradient.Style == GradientStyle.None)
						{
							if (this.Picture != null)
							{
								Rectangle rect = this.GetClientRectangle(r);
								ImageAttributes ia = new ImageAttributes();
								// The color key spans the transparency color plus or minus the
								// tolerance on each channel, clamped to 0–255. Example: key
								// (10,200,250) with tolerance 20 gives low (0,180,230) and high
								// (30,220,255). A color matrix is added only in this case; without
								// a key the picture is drawn with no color adjustment.
								if (this.PictureTransparencyColor != Color.Empty)
								{
									Color lowEnd = Color.FromArgb(
										Math.Max(this.PictureTransparencyColor.R - this.PictureTransparencyTolerance, 0),
										Math.Max(this.PictureTransparencyColor.G - this.PictureTransparencyTolerance, 0),
										Math.Max(this.PictureTransparencyColor.B - this.PictureTransparencyTolerance, 0));
									Color highEnd = Color.FromArgb(
										Math.Min(this.PictureTransparencyColor.R + this.PictureTransparencyTolerance, 255),
										Math.Min(this.PictureTransparencyColor.G + this.PictureTransparencyTolerance, 255),
										Math.Min(this.PictureTransparencyColor.B + this.PictureTransparencyTolerance, 255));

									Color shadowColor = IsGrayscale ? ElementWindowless.ToGrayscale(ShadowColor) : ShadowColor;
									if (IsGrayscale)
									{
										lowEnd = ElementWindowless.ToGrayscale(lowEnd);
										highEnd = ElementWindowless.ToGrayscale(highEnd);
									}

									ia.SetColorKey(lowEnd, highEnd, ColorAdjustType.Default);

									float[][] ptsArray = new float[][]{
																		  new float[] {0, shadowColor.G, shadowColor.B, 0, 0},
																		  new float[] {shadowColor.R, 0, shadowColor.B, 0, 0},
																		  new float[] {shadowColor.R, shadowColor.G, 0, 0, 0},
																		  new float[] {0, 0, 0, (this.AlphaBlendShadowColor / 255f), 0},
																		  new float[] {0, 0, 0, 0, 1}};
									ColorMatrix ptsMatrix = new ColorMatrix(ptsArray);
									ia.SetColorMatrix(ptsMatrix);
								}

                                // The picture shadow is clipped to the shape region, zoomed when
                                // needed, and the earlier clip is put back only when a region was
                                // applied.
                                Region free = g.Clip;
	                            Region scaleRegion = null;
	                            if (this.region != null)
	                            {
		                            if (ZoomFactor != 1)
		                            {
			                            scaleRegion = ZoomRegion(this.region);
			                            g.SetClip(scaleRegion, CombineMode.Intersect);
		                            }
		                            else
		                            {
			                            g.SetClip(this.region, CombineMode.Intersect);
		                            }
	                            }
                                // Uses the rotated copy when GetRotatedPicture returns one,
                                // otherwise Picture itself. The draw runs inside lock(picture), so
                                // it waits for any other holder of that image's lock.
                                Bitmap bitmap2 = this.GetRotatedPicture(this.Picture, this.PictureRotationAngle);
                                Image picture = (bitmap2 != null) ? bitmap2 : this.Picture;
                                if (IsGrayscale)
                                {
                                    picture = ElementWindowless.ToGrayscale(picture);
                                }
                                lock (picture)
                                {
									g.DrawImage(picture, rect, 0, 0, picture.Width, picture.Height, GraphicsUnit.Pixel, ia);
                                }
	                            if (this.region != null)
	                            {
		                            if (free != null)
		                            {
			                            g.SetClip(free, CombineMode.Replace);
		                            }
	                            }
	                            if (bitmap2 != null)
	                            {
                                    if (IsGrayscale)
                                    {
                                        picture.Dispose();
                                    }
		                            bitmap2.Dispose();
	                            }
	                            if (scaleRegion != null)
	                            {
		                            scaleRegion.Dispose();
	                            }
							}
						}
					}
				}
				// The outline shadow is drawn when the outline is visible and differs from the
				// back color. It is stroked in the shadow color at theAlphaBlend alpha, with the
				// outline's thickness and dash style, Custom becoming Solid. Pens thicker than 1
				// are inset so the stroke stays inside the path.
				if (this.ShapeOutlineColor != Color.Transparent && this.ShapeOutlineColor != this.BackColor && this.ShapeOutlineThickness > (float)0.0)
				{
					Color shapeColor = IsGrayscale ? ElementWindowless.ToGrayscale(ShadowColor) : ShadowColor;
					Pen shapePen = new Pen(Color.FromArgb(this.theAlphaBlend, shapeColor.R, shapeColor.G, shapeColor.B), this.ShapeOutlineThickness);
					shapePen.DashStyle = (this.ShapeOutlineStyle == DashStyle.Custom) ? DashStyle.Solid : this.ShapeOutlineStyle;
					if (this.ShapeOutlineThickness > 1)
						shapePen.Alignment = PenAlignment.Inset;
					g.DrawPath(shapePen, path);
					shapePen.Dispose();
				}
				// Only a mirrored copy is disposed; the shape's own path must survive for later
				// painting and hit tests.
				if (path != theShape)
					path.Dispose();

				g.Restore(gs);
			}
		}
		#region Drawing
        /// <summary>
        /// Does the double click.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">Event.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
		public override void DoDoubleClick(Object sender, EventArgs  e)
		{
			// Hidden shapes ignore double clicks.
			if (Visible)
				OnDoubleClick(e);
		}
        /// <summary>
        /// Method OnPaintBackground.
        /// </summary>
        /// <param name="g">Graphics.</param>
        /// <param name="rectInput">Rectangle.</param>
		public override void OnPaintBackground(Graphics g, Rectangle rectInput)
		{
			// The shadow is painted first so the base background covers it where they overlap. It
			// is skipped for an empty or non-positive rectangle, when Redraw is off, when Visible
			// is false, and unless rotating is 0 and resizeHandle is -1.
			if (this.Visible && this.Redraw && !rectInput.IsEmpty && rectInput.Width > 0 && rectInput.Height > 0 && this.rotating == 0 && this.resizeHandle == -1)
				PaintDropShadow(g, rectInput);
			base.OnPaintBackground (g, rectInput);
		}

        /// <summary>
        /// Paints the border.
        /// </summary>
        /// <param name="g">Graphical routines encapsulation.</param>
        /// <param name="r">Rectangle.</param>
        protected override void PaintBorder(Graphics g, Rectangle r)
		{
		}

		/// <summary>
		/// Paints the foreground image.
		/// </summary>
		/// <param name="g">Graphical routines encapsulation.</param>
		/// <param name="r">Retangle.</param>
		protected override void PaintForegroundImage(Graphics g, Rectangle r)
		{
			// Runs only when a foreground image is present. It is clipped to the shape region like
			// the gradient fill, but the region is not mirrored for right-to-left here.
			if (this.ForegroundImage != null && this.ForegroundImage.Image != null)
			{
				Region originalPaintingRegion = g.Clip;
				Region scaledRegion = null;
				if (this.region != null)
				{
					if (ZoomFactor != 1)
					{
						scaledRegion = ZoomRegion(region);
						g.SetClip(scaledRegion, CombineMode.Intersect);
					}
					else
					{
						g.SetClip(this.region, CombineMode.Intersect);
					}
				}

				base.PaintForegroundImage(g, r);

				if (this.region != null && originalPaintingRegion != null)
				{
					g.SetClip(originalPaintingRegion, CombineMode.Replace);
				}
				if (scaledRegion != null)
				{
					scaledRegion.Dispose();
				}
			}
		}
		#endregion

		#region Serialization and Deserialization
        /// <summary>
        /// Serialize object obj for PSShape.
        /// </summary>
        /// <param name="obj">Object</param>
        /// <param name="w">XmlTextWriter</param>
        public static void Serialize(object obj, XmlTextWriter w)
		{
			// Writes position and size first, then the property elements; objects that are not
			// PSShape write nothing.
			if (obj is PSShape)
			{
				PSShape shape = (PSShape)obj;
				shape.SerializePositionAndSize(w);
				shape.SerializeProps(w);
			}
		}
        /// <summary>
        /// Method SerializeProps.
        /// </summary>
        /// <param name="w">XmlTextWriter</param>
        public override void SerializeProps(XmlTextWriter w)
        {
            // Element names must match those DeserializeShapeProps looks for. Numbers and booleans
            // use the invariant culture, and bool.ToString writes True/False, which bool.Parse
            // accepts on reading. Visible comes before CanChangeVisibleProperty, and the anchor,
            // when present, comes last.
            base.SerializeProps(w);

            Serializer.SerializeColor(ShadowColor, "ShadowColor", w);
            w.WriteElementString("AlphaBlendShadowColor", AlphaBlendShadowColor.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("ShadowOffsetX", ShadowOffsetX.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("ShadowOffsetY", ShadowOffsetY.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(ShadowDirection, "ShadowDirection", w);
            w.WriteElementString("DynamicMove", this.dynamicMove.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("DynamicSize", this.dynamicSize.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("CanRenderText", this.CanRenderText.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("AllowBackgroundImageRotation", this.AllowBackgroundImageRotation.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("BackgroundImageRotationAngle", this.BackgroundImageRotationAngle.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("IsJoinedShape", this.IsJoinedShape.ToString(CultureInfo.InvariantCulture));
            
            w.WriteElementString("Visible", Visible.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("CanChangeVisibleProperty", this.canChangeVisibleProperty.ToString(CultureInfo.InvariantCulture));
            
            this.SerializeShapeLocator(w);
        }

        /// <summary>
        /// Writes nothing for a null anchor. Members map to element names as StartRow→Row,
        /// EndRow→Row2, StartColumn→Column, EndColumn→Column2, Order→RowOffset,
        /// RowSpanExtra→Row2Offset, Index→ColumnOffset and ColumnSpanExtra→Column2Offset.
        /// DeserializeShapeLocator uses the same mapping.
        /// </summary>
        internal void SerializeShapeLocator(XmlTextWriter w)
        {
            if (this.theShapeLocator != null)
            {
                w.WriteStartElement("ShapeLocator");
                w.WriteElementString("Row", this.theShapeLocator.StartRow.ToString(CultureInfo.InvariantCulture));
                w.WriteElementString("Row2", this.theShapeLocator.EndRow.ToString(CultureInfo.InvariantCulture));
                w.WriteElementString("Column", this.theShapeLocator.StartColumn.ToString(CultureInfo.InvariantCulture));
                w.WriteElementString("Column2", this.theShapeLocator.EndColumn.ToString(CultureInfo.InvariantCulture));
                w.WriteElementString("RowOffset", this.theShapeLocator.Order.ToString(CultureInfo.InvariantCulture));
                w.WriteElementString("Row2Offset", this.theShapeLocator.RowSpanExtra.ToString(CultureInfo.InvariantCulture));
                w.WriteElementString("ColumnOffset", this.theShapeLocator.Index.ToString(CultureInfo.InvariantCulture));
                w.WriteElementString("Column2Offset", this.theShapeLocator.ColumnSpanExtra.ToString(CultureInfo.InvariantCulture));
                w.WriteEndElement();
            }
        }

        /// <summary>
        /// Method Serialize.
        /// </summary>
        /// <param name="w">XmlTextWriter</param>
        public override bool Serialize(XmlTextWriter w)
        {	
            // Wraps everything in a PSShape element whose class attribute holds the runtime type's
            // full name. An assembly attribute is added only when that type comes from a different
            // assembly than the executing one.
            w.WriteStartElement("PSShape");
            w.WriteAttributeString("class", this.GetType().FullName);
            if (this.GetType().Assembly != Assembly.GetExecutingAssembly())
            {
                w.WriteAttributeString("assembly", this.GetType().Assembly.FullName);
            }
            Serialize(this, w);
            w.WriteEndElement();
            return true;
        }
        /// <summary>
        /// Deserializes the specified object.
        /// </summary>
        /// <param name="obj">Object.</param>
        /// <param name="r">XmlNodeReader.</param>
		public static void Deserialize(Object obj, XmlNodeReader r)
		{
			// Objects that are not PSShape are ignored.
			if (obj is PSShape)
			{
				PSShape shape = (PSShape)obj;
				shape.DeserializeShapeProps(r);
			}
		}
		/// <summary>
		/// Deserializes the shape props.
		/// </summary>
		/// <param name="r">XmlNodeReader.</param>
		public virtual void DeserializeShapeProps(XmlNodeReader r)
		{

			// Streams through the reader with one flag per known element. An Element node raises
			// its flag, the following Text node is converted and applied, and the matching
			// EndElement lowers the flag. The loop ends only when Read returns false, so it
			// consumes the reader to the end; Deserialize gives it a reader over a single node.
			// The anchor is cleared first, so input without ShapeLocator leaves the shape
			// unanchored.
			bool bRead = true;
			bool bShadowColor = false;
			bool bShadowAlpha = false;
			bool bShadowOffsetX = false;
			bool bShadowOffsetY = false;
			bool bShadowDirection = false;
			bool bDynamicMove = false;
			bool bDynamicSize = false;
			bool bCanRenderText = false;				
			bool bAllowBackgroundImageRotation = false;
			bool bBackgroundImageRotationAngle = false;
			bool bIsJoinedShape = false;
			bool bShapeRangeGroupInfo = false;
			bool bShapeLocator = false;
            bool bVisible = false;
            bool bCanChangeVisibleProperty = false;
            this.theShapeLocator = null;

			while (true)
			{
				if (bRead)
				{
					if (!r.Read())
						return;
				}
				else
					bRead = true;

				switch (r.NodeType)
				{
					case XmlNodeType.Element:
			#region Element
					#region ShadowColor
						// Each element name sets at most one flag; names not listed fall through
						// to the final break and are skipped.
						if (r.Name.Equals("ShadowColor") == true)
						{
							bShadowColor = true;
							break;
						}
					#endregion

					#region AlphaBlendShadowColor
						if (r.Name.Equals("AlphaBlendShadowColor") == true)
						{
							bShadowAlpha = true;
							break;
						}
					#endregion
					#region Shape Offset
						if (r.Name.Equals("ShadowOffsetX") == true)
						{
							bShadowOffsetX = true;
							break;
						}
						if (r.Name.Equals("ShadowOffsetY") == true)
						{
							bShadowOffsetY = true;
							break;
						}
					#endregion
					#region ShadowDirection
						if (r.Name.Equals("ShadowDirection") == true)
						{
							bShadowDirection = true;
							break;
						}
					#endregion
					#region Dynamic
						if (r.Name.Equals("DynamicMove") == true)
						{
							bDynamicMove = true;
							break;
						}
						if (r.Name.Equals("DynamicSize") == true)
						{
							bDynamicSize = true;
							break;
						}
					#endregion
					#region CanRenderText
						if (r.Name.Equals("CanRenderText") == true)
						{
							bCanRenderText = true;
							break;
						}
					#endregion
					#region AllowBackgroundImageRotation
						if (r.Name.Equals("AllowBackgroundImageRotation") == true)
						{
							bAllowBackgroundImageRotation = true;
							break;
						}						
					#endregion
					#region BackgroundImageRotationAngle
						if (r.Name.Equals("BackgroundImageRotationAngle") == true)
						{
							bBackgroundImageRotationAngle = true;
							break;
						}
					#endregion
					#region IsJoinedShape
						if (r.Name.Equals("IsJoinedShape") == true)
						{
							bIsJoinedShape = true;
							break;
						}
					#endregion
					#region Shape Range Group Info
						// The count attribute goes through int.Parse, so a missing or non-numeric
						// count throws. The group records are consumed immediately and migrated
						// into the anchor.
						if (r.Name.Equals("ShapeRangeGroupInfos") == true)
						{
							int count = int.Parse(r.GetAttribute("count"));
							bShapeRangeGroupInfo = true;
							DeserializeRangeGroupInfos(r, count);
							break;
						}
					#endregion
					#region Shape Locator
						// The anchor is read on the spot, and the reader is left on the
						// ShapeLocator end tag, which the EndElement case then matches.
						if (r.Name.Equals("ShapeLocator") == true)
						{
							bShapeLocator = true;
							DeserializeShapeLocator(r);
							break;
						}
					#endregion
						if (r.Name.Equals ("Visible"))
						{
							bVisible = true;
							break;
						}
						if (r.Name.Equals ("CanChangeVisibleProperty"))
						{
							bCanChangeVisibleProperty = true;
							break;
						}
						break;
			#endregion
					case XmlNodeType.Text :
			#region Text
						// Text handlers are tried in a fixed order, and because each flag is
						// cleared at its end tag, normally only one is set. Values go through the
						// public setters, so negative offsets and alpha outside 0–255 are dropped
						// and change events fire.
						if (bShadowColor == true)
						{
							this.ShadowColor = Serializer.DeserializeColorValue(r.Value);
							break;
						}
						if (bShadowAlpha == true)
						{
							this.AlphaBlendShadowColor = XmlConvert.ToInt32(r.Value);
							break;
						}
						if (bShadowDirection == true)
						{
							this.ShadowDirection = (ShadowDirection)Serializer.DeserializeEnumValue(r.Value, typeof(ShadowDirection));
							break;
						}
						if (bShadowOffsetX == true)
						{
							this.ShadowOffsetX = XmlConvert.ToSingle(r.Value);
							break;
						}
						if (bShadowOffsetY == true)
						{
							this.ShadowOffsetY = XmlConvert.ToSingle(r.Value);
							break;
						}
						// Move and size flags are written to fields, bypassing the setters that
						// would discard the cell anchor.
						if (bDynamicMove == true)
						{
							this.dynamicMove = bool.Parse(r.Value);
							break;
						}
						if (bDynamicSize == true)
						{
							this.dynamicSize = bool.Parse(r.Value);
							break;
						}
						if (bCanRenderText == true)
						{
							this.CanRenderText = bool.Parse(r.Value);
							break;
						}
						if (bAllowBackgroundImageRotation == true)
						{
							this.AllowBackgroundImageRotation = bool.Parse(r.Value);
							break;
						}						
						if (bBackgroundImageRotationAngle == true)
						{
							this.BackgroundImageRotationAngle = XmlConvert.ToSingle(r.Value);
							break;
						}
						if (bIsJoinedShape == true)
						{
							this.IsJoinedShape = bool.Parse(r.Value);
							break;
						}
                        // Visible is applied with deserializing raised and then restored. It goes
                        // through the Visible setter, so the gate takes the same value until
                        // CanChangeVisibleProperty, written after it, is read.
                        if (bVisible == true)
                        {
                            bool destored = deserializing;
                            deserializing = true;
                            Visible = bool.Parse(r.Value);
                            deserializing = destored;
                            break;
                        }

                        if (bCanChangeVisibleProperty == true)
                        {
                            canChangeVisibleProperty = bool.Parse(r.Value);
                            break;
                        }
						break;			
			#endregion
					case XmlNodeType.EndElement :
			#region End
						// End tags clear a flag only when the name matches, so closing tags of
						// other elements leave the current flag alone.
						if (bShadowDirection == true && r.Name.Equals("ShadowDirection"))
						{
							bShadowDirection = false;
							break;
						}
						if (bShadowColor == true && r.Name.Equals("ShadowColor"))
						{
							bShadowColor = false;
							break;
						}
						if (bShadowAlpha == true && r.Name.Equals("AlphaBlendShadowColor"))
						{
							bShadowAlpha = false;
							break;
						}
						if (bShadowOffsetX == true && r.Name.Equals("ShadowOffsetX"))
						{
							bShadowOffsetX = false;
							break;
						}
						if (bShadowOffsetY == true && r.Name.Equals("ShadowOffsetY"))
						{
							bShadowOffsetY = false;
							break;
						}
						if (bDynamicMove == true && r.Name.Equals("DynamicMove"))
						{
							bDynamicMove = false;
							break;
						}
						if (bDynamicSize == true && r.Name.Equals("DynamicSize"))
						{
							bDynamicSize = false;
							break;
						}
						if (bCanRenderText == true && r.Name.Equals("CanRenderText"))
						{
							bCanRenderText = false;
							break;
						}
						if (bAllowBackgroundImageRotation == true && r.Name.Equals("AllowBackgroundImageRotation"))
						{
							bAllowBackgroundImageRotation = false;
							break;
						}
						if (bBackgroundImageRotationAngle == true && r.Name.Equals("BackgroundImageRotationAngle"))
						{
							bBackgroundImageRotationAngle = false;
							break;
						}
						if (bIsJoinedShape == true && r.Name.Equals("IsJoinedShape"))
						{
							bIsJoinedShape = false;
							break;
						}
						if (bShapeRangeGroupInfo == true && r.Name.Equals("ShapeRangeGroupInfos"))
						{
							bShapeRangeGroupInfo = false;
							break;
						}
						if (bShapeLocator == true && r.Name.Equals("ShapeLocator"))
						{
							bShapeLocator = false;
							break;
						}
						if (bVisible == true && r.Name.Equals("Visible"))
						{
							bVisible = false;
							break;
						}
						if (bCanChangeVisibleProperty == true && r.Name.Equals ("CanChangeVisibleProperty"))
						{
							bCanChangeVisibleProperty = false;
							break;
						}
						break;
			#endregion

				}	// switch
			}	// while
		}

		/// <summary>
		/// Reads up to count ShapeRangeGroupInfo elements, each into a new record, then migrates
		/// them into one anchor. For each record the reader is moved onto the opening tag if it is
		/// not already there. It is then read node by node until the matching end tag, with text
		/// applied to the field whose element is open.
		/// </summary>
		internal void DeserializeRangeGroupInfos(XmlNodeReader r, int count)
		{
			List<ShapeRangeGroupInfo> shapeRangeGroupInfoList = new List<ShapeRangeGroupInfo>();
			bool bShapeRangeGroupInfo = false;
			for (int i = 0; i < count; i++)
			{
				// Only one Read is tried per iteration; if the reader is still not on a
				// ShapeRangeGroupInfo element, that iteration adds no record, so fewer than count
				// records can result.
				if (!r.Name.Equals("ShapeRangeGroupInfo") || r.NodeType != XmlNodeType.Element)
				{
					r.Read();
				}
				if ((r.Name == "ShapeRangeGroupInfo") && (r.NodeType == XmlNodeType.Element))
				{
					ShapeRangeGroupInfo shapeRangeGroupInfo = new ShapeRangeGroupInfo();
					bShapeRangeGroupInfo = true;
					bool rangeGroupVisibleSerialized = false;
					bool oldVisibleSerialized = false;
					bool sizedIndexSerialized = false;
					bool pixelOffsetSerialized = false;
					bool isRowSerialized = false;
					bool startIndexSerialized = false;
					bool endIndexSerialized = false;
					bool rowSerialized = false;
					bool row2Serialized = false;
					bool columnSerialized = false;
					bool column2Serialized = false;
					bool rowOffsetSerialized = false;
					bool row2OffsetSerialized = false;
					bool columnOffsetSerialized = false;
					bool column2OffsetSerialized = false;
					while (bShapeRangeGroupInfo)
					{
						r.Read();
					#region Element
						// Each child name toggles its own flag: true on the start tag and false on
						// the end tag.
						if (r.Name.Equals("RangeGroupVisible"))
						{
							if (r.NodeType == XmlNodeType.EndElement)
							{
								rangeGroupVisibleSerialized = false;
							}
							else
							{
								rangeGroupVisibleSerialized = true;
							}
						}
						else if (r.Name.Equals("OldVisible"))
						{
							if (r.NodeType == XmlNodeType.EndElement)
							{
								oldVisibleSerialized = false;
							}
							else
							{
								oldVisibleSerialized = true;
							}
						}
						else if (r.Name.Equals("PixelOffset"))
						{
							if (r.NodeType == XmlNodeType.EndElement)
							{
								pixelOffsetSerialized = false;
							}
							else
							{
								pixelOffsetSerialized = true;
							}
						}
						else if (r.Name.Equals("SizedIndex"))
						{
							if (r.NodeType == XmlNodeType.EndElement)
							{
								sizedIndexSerialized = false;
							}
							else
							{
								sizedIndexSerialized = true;
							}
						}
						else if (r.Name.Equals("IsRow"))
						{
							if (r.NodeType == XmlNodeType.EndElement)
							{
								isRowSerialized = false;
							}
							else
							{
								isRowSerialized = true;
							}
						}
						else if (r.Name.Equals("StartIndex"))
						{
							if (r.NodeType == XmlNodeType.EndElement)
							{
								startIndexSerialized = false;
							}
							else
							{
								startIndexSerialized = true;
							}
						}
						else if (r.Name.Equals("EndIndex"))
						{
							if (r.NodeType == XmlNodeType.EndElement)
							{
								endIndexSerialized = false;
							}
							else
							{
								endIndexSerialized = true;
							}
						}
						else if (r.Name.Equals("Row"))
						{
							if (r.NodeType == XmlNodeType.EndElement)
							{
								rowSerialized = false;
							}
							else
							{
								rowSerialized = true;
							}
						}
						else if (r.Name.Equals("Row2"))
						{
							if (r.NodeType == XmlNodeType.EndElement)
							{
								row2Serialized = false;
							}
							else
							{
								row2Serialized = true;
							}
						}
						else if (r.Name.Equals("Column"))
						{
							if (r.NodeType == XmlNodeType.EndElement)
							{
								columnSerialized = false;
							}
							else
							{
								columnSerialized = true;
							}
						}
						else if (r.Name.Equals("Column2"))
						{
							if (r.NodeType == XmlNodeType.EndElement)
							{
								column2Serialized = false;
							}
							else
							{
								column2Serialized = true;
							}
						}
						else if (r.Name.Equals("RowOffset"))
						{
							if (r.NodeType == XmlNodeType.EndElement)
							{
								rowOffsetSerialized = false;
							}
							else
							{
								rowOffsetSerialized = true;
							}
						}
						else if (r.Name.Equals("Row2Offset"))
						{
							if (r.NodeType == XmlNodeType.EndElement)
							{
								row2OffsetSerialized = false;
							}
							else
							{
								row2OffsetSerialized = true;
							}
						}
						else if (r.Name.Equals("ColumnOffset"))
						{
							if (r.NodeType == XmlNodeType.EndElement)
							{
								columnOffsetSerialized = false;
							}
							else
							{
								columnOffsetSerialized = true;
							}
						}
						else if (r.Name.Equals("Column2Offset"))
						{
							if (r.NodeType == XmlNodeType.EndElement)
							{
								column2OffsetSerialized = false;
							}
							else
							{
								column2OffsetSerialized = true;
							}
						}
					#endregion
					#region Text
						// Text goes to the first open field in this chain; int.Parse and
						// bool.Parse throw on malformed text.
						if ((r.NodeType == XmlNodeType.Text) && rangeGroupVisibleSerialized)
						{
							shapeRangeGroupInfo.RangeGroupVisible = bool.Parse(r.Value);
						}
						else if ((r.NodeType == XmlNodeType.Text) && oldVisibleSerialized)
						{
							shapeRangeGroupInfo.OldVisible = bool.Parse(r.Value);
						}
						else if ((r.NodeType == XmlNodeType.Text) && pixelOffsetSerialized)
						{
							shapeRangeGroupInfo.PixelOffset = int.Parse(r.Value);
						}
						else if ((r.NodeType == XmlNodeType.Text) && sizedIndexSerialized)
						{
							shapeRangeGroupInfo.SizedIndex = int.Parse(r.Value);
						}
						else if ((r.NodeType == XmlNodeType.Text) && isRowSerialized)
						{
							shapeRangeGroupInfo.IsRow = bool.Parse(r.Value);
						}
						else if ((r.NodeType == XmlNodeType.Text) && startIndexSerialized)
						{
							shapeRangeGroupInfo.StartIndex = int.Parse(r.Value);
						}
						else if ((r.NodeType == XmlNodeType.Text) && endIndexSerialized)
						{
							shapeRangeGroupInfo.EndIndex = int.Parse(r.Value);
						}
						else if ((r.NodeType == XmlNodeType.Text) && rowSerialized)
						{
							shapeRangeGroupInfo.Row = int.Parse(r.Value);
						}
						else if ((r.NodeType == XmlNodeType.Text) && row2Serialized)
						{
							shapeRangeGroupInfo.Row2 = int.Parse(r.Value);
						}
						else if ((r.NodeType == XmlNodeType.Text) && columnSerialized)
						{
							shapeRangeGroupInfo.Column = int.Parse(r.Value);
						}
						else if ((r.NodeType == XmlNodeType.Text) && column2Serialized)
						{
							shapeRangeGroupInfo.Column2 = int.Parse(r.Value);
						}
						else if ((r.NodeType == XmlNodeType.Text) && rowOffsetSerialized)
						{
							shapeRangeGroupInfo.RowOffset = int.Parse(r.Value);
						}
						else if ((r.NodeType == XmlNodeType.Text) && row2OffsetSerialized)
						{
							shapeRangeGroupInfo.Row2Offset = int.Parse(r.Value);
						}
						else if ((r.NodeType == XmlNodeType.Text) && columnOffsetSerialized)
						{
							shapeRangeGroupInfo.ColumnOffset = int.Parse(r.Value);
						}
						else if ((r.NodeType == XmlNodeType.Text) && column2OffsetSerialized)
						{
							shapeRangeGroupInfo.Column2Offset = int.Parse(r.Value);
						}
					#endregion
						// A record ends at its own closing tag, and the reader is left there for
						// the next iteration.
						if (r.NodeType == XmlNodeType.EndElement && r.Name.Equals("ShapeRangeGroupInfo"))
						{
							bShapeRangeGroupInfo = false;
						}
					}
					shapeRangeGroupInfoList.Add(shapeRangeGroupInfo);
				}
			}
			// Runs even for an empty list, where nothing changes.
			MigrateRangeGroupInfo(shapeRangeGroupInfoList);
		}

		/// <summary>
		/// Collapses range records into one anchor covering all of them: the smallest Row and
		/// Column, the largest Row2 and Column2, each with the offset from the record that supplied
		/// it. Comparisons are strict, so on ties the earlier record wins. Visibility is the AND of
		/// every RangeGroupVisible, applied through SetVisibleSilently, so it takes effect only
		/// while the gate is open. Example: (Row 2, RowOffset 7) and (Row 1, RowOffset 3) give
		/// StartRow 1 with Order 3.
		/// </summary>
		private void MigrateRangeGroupInfo(List<ShapeRangeGroupInfo> shapeRangeGroupInfoList)
		{
			int groupInfoCount = shapeRangeGroupInfoList.Count;
			if (groupInfoCount > 0)
			{
				int row = shapeRangeGroupInfoList[0].Row;
				int column = shapeRangeGroupInfoList[0].Column;
				int rowOffset = shapeRangeGroupInfoList[0].RowOffset;
				int columnOffset = shapeRangeGroupInfoList[0].ColumnOffset;
				// row2OffSet holds the Row2 value itself, while row2Offset holds Row2Offset; the
				// column pair follows the same pattern.
				int row2OffSet = shapeRangeGroupInfoList[0].Row2;
				int column2OffSet = shapeRangeGroupInfoList[0].Column2;
				int row2Offset = shapeRangeGroupInfoList[0].Row2Offset;
				int column2Offset = shapeRangeGroupInfoList[0].Column2Offset;
				bool visibile = shapeRangeGroupInfoList[0].RangeGroupVisible;
				for (int i = 1; i < groupInfoCount; i++)
				{
					ShapeRangeGroupInfo shapeRangeGroupInfo =
					shapeRangeGroupInfoList[i];
					visibile &= shapeRangeGroupInfo.RangeGroupVisible;
					if (shapeRangeGroupInfoList[i].Row < row)
					{
						row = shapeRangeGroupInfoList[i].Row;
						rowOffset = shapeRangeGroupInfoList[i].RowOffset;
					}
					if (shapeRangeGroupInfoList[i].Row2 > row2OffSet)
					{
						row2OffSet = shapeRangeGroupInfoList[i].Row2;
						row2Offset = shapeRangeGroupInfoList[i].Row2Offset;
					}
					if (shapeRangeGroupInfoList[i].Column < column)
					{
						column = shapeRangeGroupInfoList[i].Column;
						columnOffset = shapeRangeGroupInfoList[i].ColumnOffset;
					}
					if (shapeRangeGroupInfoList[i].Column2 > column2OffSet)
					{
						column2OffSet = shapeRangeGroupInfoList[i].Column2;
						column2Offset = shapeRangeGroupInfoList[i].Column2Offset;
					}
				}
				CellAnchor anchor = new CellAnchor();
				anchor.StartRow = row;
				anchor.EndRow = row2OffSet;
				anchor.StartColumn = column;
				anchor.EndColumn = column2OffSet;
				anchor.Order = rowOffset;
				anchor.RowSpanExtra = row2Offset;
				anchor.Index = columnOffset;
				anchor.ColumnSpanExtra = column2Offset;
				// Written to the field directly, bypassing the ShapeLocator setter.
				theShapeLocator = anchor;
				this.SetVisibleSilently(visibile);
			}
		}

        /// <summary>
        /// Expects the reader on the ShapeLocator start tag. On an end tag it returns at once and
        /// leaves the current anchor as it was. Otherwise it replaces the anchor with a new
        /// CellAnchor and reads until the ShapeLocator end tag, filling members by the mapping
        /// SerializeShapeLocator writes.
        /// </summary>
        internal void DeserializeShapeLocator(XmlNodeReader r)
        {
            if (r.NodeType == XmlNodeType.EndElement)
            {
                return;
            }
			this.theShapeLocator = new CellAnchor();
            bool rowSerialized = false;
            bool row2Serialized = false;
            bool columnSerialized = false;
            bool column2Serialized = false;
            bool rowOffsetSerialized = false;
            bool row2OffsetSerialized = false;
            bool columnOffsetSerialized = false;
            bool column2OffsetSerialized = false;
            do
            {
                r.Read();
                if (r.Name.Equals("Row"))
                {
                    if (r.NodeType == XmlNodeType.EndElement)
                    {
                        rowSerialized = false;
                    }
                    else
                    {
                        rowSerialized = true;
                    }
                }
                else if (r.Name.Equals("Row2"))
                {
                    if (r.NodeType == XmlNodeType.EndElement)
                    {
                        row2Serialized = false;
                    }
                    else
                    {
                        row2Serialized = true;
                    }
                }
                else if (r.Name.Equals("Column"))
                {
                    if (r.NodeType == XmlNodeType.EndElement)
                    {
                        columnSerialized = false;
                    }
                    else
                    {
                        columnSerialized = true;
                    }
                }
                else if (r.Name.Equals("Column2"))
                {
                    if (r.NodeType == XmlNodeType.EndElement)
                    {
                        column2Serialized = false;
                    }
                    else
                    {
                        column2Serialized = true;
                    }
                }
                else if (r.Name.Equals("RowOffset"))
                {
                    if (r.NodeType == XmlNodeType.EndElement)
                    {
                        rowOffsetSerialized = false;
                    }
                    else
                    {
                        rowOffsetSerialized = true;
                    }
                }
                else if (r.Name.Equals("Row2Offset"))
                {
                    if (r.NodeType == XmlNodeType.EndElement)
                    {
                        row2OffsetSerialized = false;
                    }
                    else
                    {
                        row2OffsetSerialized = true;
                    }
                }
                else if (r.Name.Equals("ColumnOffset"))
                {
                    if (r.NodeType == XmlNodeType.EndElement)
                    {
                        columnOffsetSerialized = false;
                    }
                    else
                    {
                        columnOffsetSerialized = true;
                    }
                }
                else if (r.Name.Equals("Column2Offset"))
                {
                    if (r.NodeType == XmlNodeType.EndElement)
                    {
                        column2OffsetSerialized = false;
                    }
                    else
                    {
                        column2OffsetSerialized = true;
                    }
                }

                // Text goes to the first member whose element is open; int.Parse throws on
                // malformed numbers.
                if ((r.NodeType == XmlNodeType.Text) && rowSerialized)
                {
					this.theShapeLocator.StartRow = int.Parse(r.Value);
                }
                else if ((r.NodeType == XmlNodeType.Text) && row2Serialized)
                {
					this.theShapeLocator.EndRow = int.Parse(r.Value);
                }
                else if ((r.NodeType == XmlNodeType.Text) && columnSerialized)
                {
					this.theShapeLocator.StartColumn = int.Parse(r.Value);
                }
                else if ((r.NodeType == XmlNodeType.Text) && column2Serialized)
                {
					this.theShapeLocator.EndColumn = int.Parse(r.Value);
                }
                else if ((r.NodeType == XmlNodeType.Text) && rowOffsetSerialized)
                {
					this.theShapeLocator.Order = int.Parse(r.Value);
                }
                else if ((r.NodeType == XmlNodeType.Text) && row2OffsetSerialized)
                {
					this.theShapeLocator.RowSpanExtra = int.Parse(r.Value);
                }
                else if ((r.NodeType == XmlNodeType.Text) && columnOffsetSerialized)
                {
					this.theShapeLocator.Index = int.Parse(r.Value);
                }
                else if ((r.NodeType == XmlNodeType.Text) && column2OffsetSerialized)
                {
					this.theShapeLocator.ColumnSpanExtra = int.Parse(r.Value);
                }
            }
            while (!(r.NodeType == XmlNodeType.EndElement && r.Name.Equals("ShapeLocator")));
        }
        /// <summary>
        /// Method Deserialize.
        /// </summary>
        /// <param name="r">XmlNodeReader</param>
        public override bool Deserialize(XmlNodeReader r)
        {
            // Copies the current element into a standalone XmlNode, after MoveToElement has
            // stepped back from any attribute. It then reads that node with two independent
            // readers: one for the base PSObject properties and one for this class's properties,
            // so each pass sees the whole element from the start.
            XmlDocument doc = new XmlDocument();
            r.MoveToElement();
      
            XmlNode node = doc.ReadNode(r);

            XmlNodeReader pr = new XmlNodeReader(node);
            XmlNodeReader shapeDrawReader = new XmlNodeReader(node);
            PSObject.Deserialize(this, pr);
            Deserialize(this, shapeDrawReader);
            return true;
        }	
      
		#endregion
		#endregion

		/// <summary>
		/// Occurs when a mouse is pressed.
		/// </summary>
		/// <param name="e">Event args.</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Records the press location, then decides whether the next mouse up should open the
			// touch strip. A left press qualifies only as a single click in touch mode when this
			// shape is already the active windowless object. A right single click in touch mode
			// qualifies whether or not it is active. Parents other than RalraNo get only the base
			// handling.
			RalraNo spread = this.Parent as RalraNo;
			if (spread == null)
			{
				base.OnMouseDown(e);
				return ;
			}
			this.mouseDownLocation = e.Location;
			SpreadView view = spread.ActiveView;
			IWindowlessChildSupport support = this.Parent as IWindowlessChildSupport;

			if (e.Button == MouseButtons.Left)
			{
				this.clickPending = (support.ActiveWindowlessObject == this)
                    && view.IsTouchStatus && e.Clicks == 1;
			}
			else if (e.Button == MouseButtons.Right)
			{
                this.clickPending = view.IsTouchStatus && e.Clicks == 1;
			}
			// Because of short-circuiting, ConsumeSuppressedTouchStrip is called only for left
			// presses. A false result disarms the pending click.
			if (e.Button == MouseButtons.Left && !view.ConsumeSuppressedTouchStrip())
			{
				this.clickPending = false;
			}

			base.OnMouseDown(e);
		}

		/// <summary>
		/// Occurs when a mouse is up.
		/// </summary>
		/// <param name="e">Event args.</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Opens the touch strip only if the press armed it and the shape is still the active
			// windowless object at release. A lock taken by PrepareForMovingResizing is released
			// either way.
			if (this.clickPending)
			{
				RalraNo spread = this.Parent as RalraNo;
				if (spread == null)
				{
					base.OnMouseUp(e);
					return;
				}
				SpreadView view = spread.ActiveView;
				IWindowlessChildSupport support = this.Parent as IWindowlessChildSupport;
				if (this == support.ActiveWindowlessObject)
				{
					this.NotifyTouchStrip(e, view);
				}
			}
			if (this.resizingView != null)
			{
				this.resizingView.isChartLocked = false;
			}
            base.OnMouseUp(e);
            // Cleared after the base handling runs, so every press starts from a disarmed state.
            this.clickPending = false;
		}
		/// <summary>
		/// Overridable per subclass; plain shapes report the Shape area.
		/// </summary>
		internal virtual TouchStripShowingArea GetTouchStripShowingAreaType()
		{
			return TouchStripShowingArea.Shape;
		}

		/// <summary>
		/// Converts the point through the sheet's drawing-container viewport only when this shape
		/// is one of that container's objects; otherwise the point comes back unchanged.
		/// </summary>
		internal virtual Point AdjustPointFromContainer(Point p, SpreadView spreadView)
		{
			SheetView seleSheet = spreadView.GetSheetView();
			if (seleSheet != null && seleSheet.DrawingContainer != null)
			{
				if (seleSheet.DrawingContainer.ContainedObjects != null)
				{
					if (seleSheet.DrawingContainer.ContainedObjects.Contains(this))
					{
						return seleSheet.DrawingContainer.AdjustPointFromViewport(p);
					}
				}
			}
			return p;
		}

		/// <summary>
		/// Raises TouchStripOpening on the view with the adjusted mouse-up location and this
		/// shape's area kind.
		/// </summary>
		internal void NotifyTouchStrip(MouseEventArgs e, SpreadView spreadView)
		{
			TouchStripShowingArea showingArea = this.GetTouchStripShowingAreaType();
            Point point = this.AdjustPointFromContainer(e.Location, spreadView);
			spreadView.RaiseTouchStripOpening(point, showingArea);
		}

		/// <summary>
		/// Counts as a click when both axes moved less than 3 pixels. Example: (10,10) to (12,12)
		/// is a click, while (10,10) to (13,10) is not.
		/// </summary>
		internal bool IsWithinClickTolerance(Point mouseDownLocation, Point mouseUpLocation)
		{
			int deltaXActiveWindowlessObject = Math.Abs(mouseDownLocation.X - mouseUpLocation.X);
            int deltaYActiveWindowlessObject = Math.Abs(mouseDownLocation.Y - mouseUpLocation.Y);
            return ((deltaXActiveWindowlessObject < 3) && (deltaYActiveWindowlessObject < 3));
		}

		/// <summary>
		/// Will get along with mouse up.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Mouse event args.</param>
		[EditorBrowsable (EditorBrowsableState.Never)]
		public override void DoMouseUp(Object sender, MouseEventArgs e)
		{
			// Ignored for hidden or locked shapes, and when a RalraNo parent holds a different
			// windowlessElement; a null windowlessElement lets the event through.
			if (this.Visible == true && this.IsLockObject == false)
			{
				if (Parent is RalraNo)
				{
					RalraNo fp = (RalraNo)Parent;
					if (fp.windowlessElement != null
						&& fp.windowlessElement != this)
					{
						return ;
					}					
				}
				OnMouseUp(e);
			}
		}

        /// <summary>
        /// Prepares for moving resizing.
        /// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void PrepareForMovingResizing()
		{
			// Locks ActiveView2 of a RalraNo parent and keeps a reference to it so OnMouseUp can
			// unlock it; other parents lock nothing.
			RalraNo fp = this.Parent as RalraNo;
			if (fp != null)
			{
				this.resizingView = fp.ActiveView2;
				this.resizingView.isChartLocked = true;
			}
		}

        /// <summary>
        /// Method DoMove.
        /// </summary>
        /// <param name="pt">Point</param>
		protected override void DoMove(Point pt)
		{
			// The base moves the shape first. The view is locked only once the pointer has left
			// the 3-pixel tolerance around the mouse-down point, so a plain click never locks it.
			base.DoMove (pt);
            if (this.IsWithinClickTolerance(mouseDownLocation, pt))
            {
                return;
            }
			this.PrepareForMovingResizing();
		}

        /// <summary>
        /// Method DoSize.
        /// </summary>
        /// <param name="resizeHandle">Size</param>
        /// <param name="pt">Point</param>
		protected override void DoSize(int resizeHandle, Point pt)
		{
			// Same rule as DoMove: resizing locks the view only after the pointer leaves the click
			// tolerance.
			base.DoSize (resizeHandle, pt);
            if (this.IsWithinClickTolerance(mouseDownLocation, pt))
            {
                return;
            }
			this.PrepareForMovingResizing();
		}

        /// <summary>
        /// Changing cancel.
        /// </summary>
		[Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void ChangingCancel()
		{
			// Assumes the parent is an RalraNo; any other parent makes the cast throw.
			SpreadView view = ((RalraNo)this.Parent).ActiveView;
			// Releases the chart lock on the parent's current ActiveView, matching the unlock that
			// OnMouseUp performs.
			view.isChartLocked = false;
		}

        /// <summary>
        /// Dragging is allowed by default; subclasses can override this to refuse it.
        /// </summary>
        internal virtual bool CanDragShape()
        {
            return true;
        }
    }
}
