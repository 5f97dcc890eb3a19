/*
 * Defines a regular polygon that adds one piece of state to PSShape: its vertex count, kept
 * between 5 and 255 with a default of 5. SetInitialShape finds the vertices by rotating a point
 * about the centre of a 100 by 100 box. The count is carried by the copy constructor, CopyTo,
 * binary serialization under "sides", and XML, where a Sides element follows the base properties
 * and Deserialize replays one captured element through PSObject, PSShape and then this class. An
 * out-of-range count is dropped silently and the previous value stays.
 */
using System;
using System.Runtime.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Globalization;
using System.Xml;
using GrapeCity.Spreadsheet.Data;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// MultiSideShape
    /// </summary>
	[Serializable]
	public class MultiSideShape : PSShape, ISerializable
	{
		private int _sides = 5;

		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		public MultiSideShape() : base()
		{
		}

        /// <summary>
        /// CopyTo
        /// </summary>
        /// <param name="target"></param>
        public override void CopyTo(object target)
        {
            base.CopyTo(target);
            if (target != null && target is MultiSideShape)
            {
                MultiSideShape ms = (MultiSideShape)target;
                // Assigned only when different, since the setter rebuilds the geometry and raises
                // change events.
                if (ms.Sides != this.Sides)
                {
                    ms.Sides = this.Sides;
                }
                // Applied after Sides so the target ends with the source rectangle, whatever the
                // setter's rebuild did to its bounds.
                ms.SetBounds(this.Rectangle);
            }
        }

		/// <summary>
		/// Deserializing constructor
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public MultiSideShape(SerializationInfo info, StreamingContext context) : base(info, context) 
		{
			int sides = info.GetInt32("sides");
			// A stored count outside 5 to 255 leaves the default of 5 instead of failing.
			if (sides > 4 && sides < 256)
			{
				_sides = sides;
			}
		}

		/// <summary>
		/// GetObjectData
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("sides", Sides);
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="shape"></param>
		public MultiSideShape(MultiSideShape shape) : base(shape)
		{
			_sides = shape.Sides;
		}

		/// <summary>
		/// Clone
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			return new MultiSideShape(this);
		}
		#endregion

		#region Props

		/// <summary>
		/// Gets or sets the number of sides for this shape.
		/// </summary>
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[FpDescription ("MultiSideShape.Sides")]
		public virtual int Sides
		{
			get
			{
				return _sides;
			}
			set
			{
				// Values outside 5 to 255 are ignored with no exception and no events; an accepted
				// value is rebuilt through Initialize before listeners are told.
				if (value > 4 && value < 256)
				{
					_sides = value;
					Initialize();
					OnChanged(this, EventArgs.Empty);
					OnPropertyChanged(this, new PropertyChangedEventArgs("Sides"));
				}
			}
		}

		#endregion

		#region Implementation

		/// <summary>
		/// SetInitialShape
		/// </summary>
		protected override void SetInitialShape()
		{
			PointF[] points = new PointF[_sides];
			// The polygon is laid out in a 100 by 100 box centred at (50,50), so each vertex lies
			// 50 from the centre.
			SetBounds(0, 0, 100, 100);
			int i = 0;
			GraphicsPath line = new GraphicsPath();
			// The first point of this short segment, (50,0), is the vertex each pass rotates;
			// line2 keeps an unrotated copy so rotations never pile up.
			line.AddLine(Rectangle.Width/2, 0, Rectangle.Width/2, 1);
			GraphicsPath line2 = (GraphicsPath)line.Clone();//temp redrawing line

			Matrix markTransform = new Matrix(1.0f, 0, 0, 1.0f, 0, 0);//rotating transform
			Matrix trans = new Matrix(1.0f, 0, 0, 1.0f, 0, 0);//moving transform
            PointF center = new PointF(Rectangle.Width / 2, Rectangle.Height / 2);
            // One vertex per step of 360/_sides degrees; the 359 bound stops after exactly _sides
            // passes, e.g. 0, 72, 144, 216 and 288 for 5 sides, and about 358.6 as the last angle
            // for 255 sides.
            for (float angle = 0.0f; angle < 359d; angle += (float)(360f/_sides))
			{
				line.Transform(trans);//move it where rotated
				// A fresh matrix and a fresh copy each pass mean each angle is applied once; at
				// 180 degrees (50,0) becomes (50,100).
				markTransform.RotateAt(angle, center);//rotate next one
				line.Transform(markTransform);//rotate current one
				points[i] = line.PathPoints[0];
				markTransform.Dispose();
				markTransform = new Matrix(1.0f, 0, 0, 1.0f, 0, 0);
				line.Dispose();
				line = (GraphicsPath)line2.Clone();
				i++;
			}
			line2.Dispose();
			// The last clone is emptied and reused as the closed polygon through all computed
			// vertices, which becomes the stored geometry.
			line.Reset();
			line.StartFigure();
            line.AddLines(points);
			line.CloseFigure();
			theShape = line;
		}
		#endregion

		#region Serialization
            /// <summary>
        /// Seriailize object
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="w"></param>
        public static void Serialize(object obj, XmlTextWriter w)
        {
            if (obj is MultiSideShape)
            {
                MultiSideShape ms = (MultiSideShape)obj;
                ms.SerializeProps(w);
            }
        }

        /// <summary>
        /// SerializeProps
        /// </summary>
        /// <param name="w"></param>
        public override void SerializeProps(XmlTextWriter w)
        {
            // Position and size go first, then base properties, then Sides in invariant digits so
            // the value reads back under any culture.
            base.SerializePositionAndSize(w);
            base.SerializeProps(w);
            w.WriteElementString("Sides", this.Sides.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Serialize
        /// </summary>
        /// <param name="w"></param>
        public override bool Serialize(XmlTextWriter w)
        {
            w.WriteStartElement("PSShape");
            w.WriteAttributeString("class", base.GetType().FullName);
            // The assembly is recorded only when the runtime type is defined outside this
            // assembly.
            if (base.GetType().Assembly != Assembly.GetExecutingAssembly())
                w.WriteAttributeString("assembly", base.GetType().Assembly.FullName);
            Serialize(this, w);
            w.WriteEndElement();
            return true;
        }

        /// <summary>
        /// Deserialize object
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="r"></param>
        public static void Deserialize(object obj, XmlNodeReader r)
        {
            if (obj is MultiSideShape)
            {
                MultiSideShape ms = (MultiSideShape)obj;
                ms.DeserializeMultiSideProps(r);
            }
        }

        /// <summary>
        /// DeserializeMultiSideProps
        /// </summary>
        /// <param name="r"></param>
        public virtual void DeserializeMultiSideProps(XmlNodeReader r)
        {
            // Scans every remaining node: text inside a Sides element sets the count, and a later
            // Sides element overrides an earlier one.
            bool fRead = true;
            bool fMode = false;
            while (true)
            {
                if (fRead)
                {
                    if (! r.Read()) return;
                }
                else
                {
                    fRead = true;
                }
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("Sides"))
                        {
                            fMode = true;
                        }
                        break;
                    case XmlNodeType.Text:
                        if (! fMode)
                        {
                            break;
                        }
                        // Non-integer text makes XmlConvert throw. The field is set directly, so
                        // no geometry rebuild or change event happens here.
                        int sides = XmlConvert.ToInt32(r.Value);
                        if (sides > 4 && sides < 256)
                        {
                            this._sides = sides;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (fMode)
                        {
                            if (r.Name.Equals("Sides"))
                            {
                                fMode = false;
                            }
                        }
                        break;
                    default:
                        break;
                }

            }
        }

        /// <summary>
        /// Deserialize
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public override bool Deserialize(XmlNodeReader r)
        {
            XmlDocument doc = new XmlDocument();
            r.MoveToElement();
            // The element is captured once so three separate readers can each walk it from the
            // start, base levels first and Sides last.
            XmlNode parentNode = doc.ReadNode(r);
            XmlNodeReader shapeReader = new XmlNodeReader(parentNode);
            XmlNodeReader psShapeReader = new XmlNodeReader(parentNode);
            XmlNodeReader multiShapeReader = new XmlNodeReader(parentNode);
            PSObject.Deserialize(this, shapeReader);
            PSShape.Deserialize(this, psShapeReader);
            MultiSideShape.Deserialize(this, multiShapeReader);
            return true;
        }

        /// <summary>
        /// ShouldSerializeShape
        /// </summary>
        /// <returns></returns>
        public override bool ShouldSerializeShape()
        {
            // The default of 5 sides needs serializing only when the base says so; any other count
            // forces it.
            if (_sides == 5 && ! base.ShouldSerializeShape())
            {
                return false;
            }
            return true;
        }
		#endregion

	}



}
