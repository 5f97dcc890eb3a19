/*
 * Gives a regular polygon shape whose side count stays between 5 and 255. The count travels
 * through binary serialization under "sides", through XML as a Sides element, and through the copy
 * constructor and CopyTo. Any count outside that range is ignored, and the previous one is kept.
 * Setting Sides calls Initialize and raises change events. SetInitialShape places each vertex by
 * rotating the top-centre point of a 100 by 100 box about its centre. XML deserialization reads
 * the same element three times: once for PSObject, once for PSShape and once for this class's
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.Serialization;
using System.Drawing.Imaging;
using System.Xml;
using System.Reflection;
using System.Runtime.Versioning;
using System.Runtime.Serialization.Formatters;


namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// The MultiSideShape class
    /// </summary>
    [Serializable]
    public class MultiSideShape : PSShape, ISerializable
    {
        #region Ivars

        /// <summary>
        /// ShouldSerializeShape treats 5 as the default.
        /// </summary>
        private int m_sides = 5;

        #endregion


        #region Constructor 
        public MultiSideShape() : base()
        {
      
        }

        /// <summary>
        /// Copies the MultiSide-specific properties to the target.
        /// </summary>
        /// <param name="target">Object to copy to</param>
        public override void CopyTo(object target)
        {
            // The base state is copied first. Sides is assigned only when it differs, since the
            // setter rebuilds the outline and raises events. SetBounds comes last, so the target
            // ends with this shape's rectangle after any rebuild.
            base.CopyTo(target);

            MultiSideShape t = target as MultiSideShape;
            if (t != null)
            {
                if (t.Sides != this.Sides)
                    t.Sides = this.Sides;
                t.SetBounds(this.Rectangle);
            }
        }

        public MultiSideShape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // GetInt32 throws if the stream has no "sides" entry. An out-of-range value keeps the
            // default of 5.
            int sides = info.GetInt32("sides");
            if (sides > 4 && sides < 256)
            {
                m_sides = sides;
            }

        }

        #endregion


        #region Methods

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Written under the same "sides" key that the deserialization constructor reads.
            info.AddValue("sides",this.Sides);
        }

        public MultiSideShape(MultiSideShape shape)
            : base(shape)
        {
            // Copies the count straight into the field, so the setter's rebuild and events are
            // skipped.
            this.m_sides = shape.Sides;
        }

        public override object Clone()//cloned object copy too
        {
            return new MultiSideShape(this);
        }

        #region Public properties

        /// <summary>
        /// Gets or sets the number of sides that the MultiSide shape has.
        /// </summary>
        [
            Category("Appearance"),                        
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            FpDescription("MultiSideShape.Sides")
        ]
        public virtual int Sides
        {
            get { return m_sides; }
            set
            {
                // Example: 4 or 256 is dropped silently, while 6 is stored, Initialize is called
                // and both events are raised.
                if (value > 4 && value < 256)
                {
                    m_sides = value;
                    this.Initialize();
                    this.OnChanged(this, EventArgs.Empty);
                    OnPropertyChanged(this, new PropertyChangedEventArgs("Sides"));
                }
            }
        }
        #endregion


        #endregion


        protected override void SetInitialShape()
        {
            
            // One slot per side; each loop step fills the next slot.
            PointF[] pointList = new PointF[m_sides];
            SetBounds(0, 0, 100, 100);

            //first point
            int i = 0;
           
            GraphicsPath shape = new GraphicsPath();
            // A one-unit line starting at the top centre, (50,0) for the 100 by 100 bounds; only
            // its first point becomes a vertex.
            shape.AddLine(Rectangle.Width / 2, 0, Rectangle.Width / 2, 1);

            // Each step rotates a fresh copy of this point, so rotations never build up.
            GraphicsPath originalPoint = (GraphicsPath)shape.Clone();
            
            //Matrix to rotate the points
            Matrix trans = new Matrix(1, 0, 0, 1, 0, 0);
            // trans1 stays the identity, so transforming by it leaves the path unchanged.
            Matrix trans1 = new Matrix(1, 0, 0, 1, 0, 0);
            PointF point = new PointF(Rectangle.Width / 2, Rectangle.Height / 2);
            
            //Moving the points to create outside of path
            for (float k=0; k < 359; k += (360f / m_sides))
            {
                     shape.Transform(trans1);
                     // Rotates the top point by k degrees about the centre (50,50), which keeps
                     // every vertex the same distance from the centre.
                     trans.RotateAt(k, point);
                                            
                     shape.Transform(trans);
                     pointList[i] = shape.PathPoints[0];                     
                     
                     // The matrix and the path are replaced at every step, so each rotation starts
                     // from the identity and from the original top point.
                     trans.Dispose();
                     trans = new Matrix(1, 0, 0, 1, 0, 0);
                     shape.Dispose();
                     shape = (GraphicsPath)originalPoint.Clone();
                     
                     i++; 
                
            }      

            // After the loop, shape holds a leftover clone of the top line; it is reset and reused
            // for the outline.
            originalPoint.Dispose();
                           
             //outside of path
            shape.Reset();
            shape.StartFigure();
            // Joins the vertices in order of angle; CloseFigure then adds the edge from the last
            // vertex back to the first.
            shape.AddLines(pointList);
            shape.CloseFigure();

            theShape = shape;          
        }

        /// <summary>
        /// Serializes the MultiSideShape-specific properties.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="w"></param>
        public static void Serialize(object obj, XmlTextWriter w)
        {
            // Objects of any other type are ignored.
            MultiSideShape s = obj as MultiSideShape;
            if (s != null)            
                s.SerializeProps(w);
        }

        /// <summary>
        /// Serializes the MultiSideShape-specific properties.
        /// </summary>
        /// <param name="w"></param>
        public override void SerializeProps(XmlTextWriter w)
        {
            // Position and size are written first, then the base properties, with Sides written
            // last.
            base.SerializePositionAndSize(w);            
            base.SerializeProps(w);
            w.WriteElementString("Sides", this.Sides.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Serializes the MultiSideShape.
        /// </summary>
        /// <param name="w"></param>
        public override bool Serialize(XmlTextWriter w)
        {
            w.WriteStartElement("PSShape");
            w.WriteAttributeString("class", this.GetType().FullName);
            // The assembly attribute is written only when the runtime type comes from a different
            // assembly than this code, such as a subclass defined elsewhere.
            if (this.GetType().Assembly != System.Reflection.Assembly.GetExecutingAssembly())
            {
                w.WriteAttributeString("assembly", this.GetType().Assembly.FullName);
            }
            // Routes through the static helper to the virtual SerializeProps, so a subclass
            // override is used.
            Serialize(this, w);            
            w.WriteEndElement();

            return true;
        }


        /// <summary>
        /// Deserializes the MultiSideShape-specific properties.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="r"></param>
        public static void Deserialize(object obj, XmlNodeReader r)
        {
            MultiSideShape s = obj as MultiSideShape;
            if (s != null)            
                s.DeserializeMultiSideProps(r);
        }

        /// <summary>
        /// Deserializes the MultiSideShape-specific properties.
        /// </summary>
        /// <param name="r"></param>
        public virtual void DeserializeMultiSideProps(XmlNodeReader r)
        {
            // advanceReader is set back to true before every switch, so each pass reads exactly
            // one node. foundSubElement marks being inside a Sides element, so only its text is
            // parsed and other text is ignored.
            bool advanceReader = true;
            bool foundSubElement = false;
            while (true)
            {
                if (advanceReader == true)
                {
                    if (!r.Read())
                    {
                        break;
                    }
                }
                advanceReader = true;

                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("Sides"))
                        {
                            foundSubElement = true;
                        }                       
                        break;
                    case XmlNodeType.Text:
                        if (foundSubElement)
                        {
                            //tag not looking for sub-element name, get value
                            int sides = System.Xml.XmlConvert.ToInt32(r.Value);
                            if (sides > 4 && sides < 256)
                            {
                                this.m_sides = sides;
                            }
                        }
                        break;
                    case XmlNodeType.EndElement:                        
                        if (foundSubElement)
                        {
                            if (r.Name.Equals("Sides"))
                            {
                                foundSubElement = false;                                
                            }
                        }                       
                        break;

                    default:
                        break;
                }
            }

          
        }

        /// <summary>
        /// Deserializes the MultiSideShape using an XML reader.
        /// </summary>
        /// <param name="r"></param>
        public override bool Deserialize(XmlNodeReader r)
        {
            // The current element is read whole into an XmlNode. Three separate readers are made
            // over it, so each level's deserializer scans the full subtree from its start.
            XmlDocument doc = new XmlDocument();
            // MoveToElement moves from an attribute back to the element that owns it, so ReadNode
            // takes the whole element.
            r.MoveToElement();
            XmlNode root = doc.ReadNode(r);
            XmlNodeReader subR = new XmlNodeReader(root);
            XmlNodeReader subR2 = new XmlNodeReader(root);
            XmlNodeReader subR3 = new XmlNodeReader(root);

            PSObject.Deserialize(this, subR);
            PSShape.Deserialize(this, subR2);
            MultiSideShape.Deserialize(this, subR3);

            
            return true;
        }   


        /// <summary>
        /// Gets a value indicating whether to serialize the shape property.
        /// </summary>
        /// <returns></returns>
        public override bool ShouldSerializeShape()
        {
            // The shape is skipped only when the count is the default 5 and the base class also
            // declines. Example: with 7 sides it is always serialized.
            if (m_sides == 5 && !base.ShouldSerializeShape())
                return false;
            return true;
        }

    
    }
}
