namespace FarPoint.Win.Spread.DrawingSpace
{
    using FarPoint.Win.Spread.DrawingSpace.Internal;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Xml;

    /// <summary>
    /// Represents the custom-defined Gradient object for PrintSetup.
    /// </summary>
    [Serializable, TypeConverter(typeof(PSGradientConverter))]
    public class PSGradient : ISerializeSupport
    {
        string name;
        GradientStyle style;
        GradientSection[] sections;

        /// <summary>
        /// PSGradient Constructor.
        /// </summary>
        public PSGradient()
        {
            Reset();
        }

        /// <summary>
        /// PSGradient Constructor.
        /// </summary>
        /// <param name="cloneFrom">Specified object to be cloned for new PSGradient instance.</param>
        public PSGradient(object cloneFrom)
            : this()
        {
            if ((cloneFrom != null) && (cloneFrom is PSGradient))
            {
                PSGradient gradient = (PSGradient)cloneFrom;
                this.name = gradient.Name;
                this.style = gradient.Style;
                if (gradient.Sections != null)
                {
                    // Array.Clone copies only the references, so the clone and the source share
                    // the same GradientSection objects.
                    this.sections = (GradientSection[])gradient.Sections.Clone();
                }
            }
        }

        /// <summary>
        /// Clones a PSGradient instance.
        /// </summary>
        /// <returns>PSGradient instance cloned from current PSGradient instance.</returns>
        public virtual object Clone()
        {
            return new PSGradient(this);
        }

        /// <summary>
        /// Reset the PSGradient instance to the factory defaults.
        /// </summary>
        public virtual void Reset()
        {
            this.ResetName();
            this.ResetStyle();
            this.ResetSections();
        }

        /// <summary>
        /// Reset name of current gradient to the factory default.
        /// </summary>
        public virtual void ResetName()
        {
            this.name = null;
        }

        /// <summary>
        /// Gets or sets the name of this gradient.
        /// </summary>
        [DefaultValue(null)]
        public virtual string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// Reset gradient style to the factory default.
        /// </summary>
        public virtual void ResetStyle()
        {
            this.style = GradientStyle.None;
        }

        /// <summary>
        /// Gets or sets the gradient style.
        /// </summary>
        [NotifyParentProperty(true), DefaultValue(GradientStyle.None)]
        public virtual GradientStyle Style
        {
            get
            {
                return this.style;
            }
            set
            {
                this.style = value;
            }
        }

        /// <summary>
        /// Reset gradient sections to the factory defaults.
        /// </summary>
        public virtual void ResetSections()
        {
            // Two sections are the default, so a new gradient has both a start and an end colour.
            this.sections = new GradientSection[] { new GradientSection(Color.Transparent), new GradientSection(Color.Transparent) };
        }

        /// <summary>
        /// Gets or sets the gradient sections.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), NotifyParentProperty(true)]
        public virtual GradientSection[] Sections
        {
            get
            {
                return this.sections;
            }
            set
            {
                this.sections = value;
            }
        }

        /// <summary>
        /// Serializes to XML.
        /// </summary>
        /// <param name="w">The writer.</param>
        /// <returns>
        /// True if successful.
        /// </returns>
        public bool Serialize(XmlTextWriter w)
        {
            // A null or empty name writes no element, so it reads back as null.
            if ((this.name != null) && (this.name.Length > 0))
            {
                Serializer.SerializeString(this.name, "Name", w);
            }
            Serializer.SerializeEnum(this.style, "GradientStyle", w);
            // A null or empty section array writes no GradientSections element; loading then
            // gives an empty array.
            if ((this.sections != null) && (this.sections.Length > 0))
            {
                w.WriteStartElement("GradientSections");
                foreach (GradientSection section in this.sections)
                {
                    Serializer.SerializeObject(section, "GradientSection", w);
                }
                w.WriteEndElement();
            }
            return true;
        }

        /// <summary>
        /// Deserializes XML into this instance.
        /// </summary>
        /// <param name="r">The reader.</param>
        /// <returns>
        /// True if successful.
        /// </returns>
        public bool Deserialize(XmlNodeReader r)
        {
            // flag makes the first pass read the node the reader is already on, and is cleared
            // after a nested section is read so the node it stopped on is examined too. flag3
            // marks being inside GradientStyle, and flag4 marks being inside GradientSections.
            bool flag = false;
            bool flag3 = false;
            bool flag4 = false;
            int depth = -1;
            object obj2;
            ArrayList list = new ArrayList();
            while (true)
            {
                if (flag)
                {
                    if (!r.Read())
                    {
                        return true;
                    }
                }
                else
                {
                    flag = true;
                }
                switch (r.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        if (r.Name.Equals("Name"))
                        {
                            depth = r.Depth;
                            this.Name = Serializer.DeserializeString(r);
                        }
                        else if (r.Name.Equals("GradientStyle"))
                        {
                            depth = r.Depth;
                            flag3 = true;
                        }
                        else if (r.Name.Equals("GradientSections"))
                        {
                            flag4 = true;
                        }
                        else if (r.Name.Equals("GradientSection"))
                        {
                            // Only results that are GradientSection are kept; anything else is
                            // dropped without error.
                            obj2 = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(GradientSection));
                            if (obj2 is GradientSection)
                            {
                                list.Add(obj2);
                            }
                            flag = false;
                        }
                        break;

                    case System.Xml.XmlNodeType.Text:
                        if (flag3)
                        {
                            this.Style = (GradientStyle)Serializer.DeserializeEnumValue(r.Value, typeof(GradientStyle));
                        }
                        break;

                    case System.Xml.XmlNodeType.EndElement:
                        if (flag3 && r.Name.Equals("GradientStyle"))
                        {
                            flag3 = false;
                        }
                        else if ((flag4 && r.Name.Equals("GradientSections")) || (depth >= 0 && r.Depth < depth))
                        {
                            // Sections are replaced when the closing GradientSections element is
                            // reached, or by none when the gradient ends without that element (it
                            // was saved with none). If input ends earlier, the defaults remain and
                            // true is still returned.
                            this.sections = new GradientSection[list.Count];
                            list.CopyTo(this.sections);
                            return true;
                        }
                        break;
                }
            }
        }
    }
}
