/*
 * Describes a font style as three independent parts, regular/bold/italic, underline and strikeout,
 * each of which may be NotSet, meaning the style says nothing about that part. Its fields have no
 * setters and are assigned only by the constructors and the two deserialization paths. Static
 * helpers convert to and from System.Drawing.FontStyle and merge two styles part by part, the
 * first style winning and its NotSet parts filled from the second. Binary and XML serialization
 * both write only the parts that are set, and a nested type converter lets a designer recreate an
 * instance through the three-argument constructor.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Runtime.Serialization;
using System.Xml;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Specifies the spread font style.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(SpreadFontStyleTypeConverter))]
    public sealed class SpreadFontStyle : ISerializable, ICanSerializeXml, ISerializeSupport
    {
        #region contents

        #region member prperties
        /// <summary>
        /// Gets the <see cref="RegularBoldItalicFontStyle"/>.
        /// </summary>
        public RegularBoldItalicFontStyle RegularBoldItalic
        {
            get { return this.regularBoldItalic; }
        }

        /// <summary>
        /// Gets the <see cref="UnderlineFontStyle"/>.
        /// </summary>
        public UnderlineFontStyle Underline
        {
            get { return this.underline; }
        }

        /// <summary>
        /// Gets the <see cref="StrikeoutFontStyle"/>.
        /// </summary>
        public StrikeoutFontStyle Strikeout
        {
            get { return this.strikeout; }
        }
        #endregion

        #region member methods
        /// <summary>
        /// Determines whether any of the <see cref="RegularBoldItalicFontStyle"/>, <see cref="UnderlineFontStyle"/>, and <see cref="StrikeoutFontStyle"/> is set.
        /// </summary> 
        /// <returns>True if any of the <see cref="RegularBoldItalicFontStyle"/>, <see cref="UnderlineFontStyle"/>, and <see cref="StrikeoutFontStyle"/> is set; otherwise, false.</returns>
        public bool IsFontStyleSet()
        {
            // True when at least one part is not NotSet; Regular and an explicit None count as
            // set, so a style holding only Regular returns true.
            return (this.regularBoldItalic != RegularBoldItalicFontStyle.NotSet)
                || (this.underline != UnderlineFontStyle.NotSet)
                || (this.strikeout != StrikeoutFontStyle.NotSet);
        }

        /// <summary> 
        /// Determines whether the specified object is equal to the current object.
        /// </summary> 
        /// <param name="obj">The object to compare with the current object. </param> 
        /// <returns>True if the specified object equals the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            // Equal when all three parts match, and the type test also rejects null.
            // HighlightConditionalFormattingStyle.FontStyle compares by reference instead, so an
            // equal but distinct instance still goes through its setter.
            if (obj != null && obj is SpreadFontStyle)
            {
                SpreadFontStyle item = (SpreadFontStyle)obj;
                return (this.regularBoldItalic == item.regularBoldItalic)
                    && (this.strikeout == item.strikeout)
                    && (this.underline == item.underline);
            }
            return false;
        }
        #endregion

        #region Menbers
        // members
        private RegularBoldItalicFontStyle regularBoldItalic;
        private UnderlineFontStyle underline;
        private StrikeoutFontStyle strikeout;
        #endregion

        #region Constructors
        /// <summary>
        /// Leaves each part at its enum type's default value until something assigns the fields.
        /// </summary>
        internal SpreadFontStyle()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SpreadFontStyle"/> class with the specified regular, bold or italic font style.
        /// </summary>
        /// <param name="regularBoldItalic">The <see cref="RegularBoldItalicFontStyle"/> of the font style.</param>
        public SpreadFontStyle(RegularBoldItalicFontStyle regularBoldItalic)
            : this(regularBoldItalic, StrikeoutFontStyle.NotSet, UnderlineFontStyle.NotSet)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SpreadFontStyle"/> class with the specified strikeout font style.
        /// </summary>
        /// <param name="strikeout">The <see cref="StrikeoutFontStyle"/> of the font style.</param>
        public SpreadFontStyle(StrikeoutFontStyle strikeout)
            : this(RegularBoldItalicFontStyle.NotSet, strikeout, UnderlineFontStyle.NotSet)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SpreadFontStyle"/> class with the specified undeline font style.
        /// </summary>
        /// <param name="underline">The <see cref="UnderlineFontStyle"/> of the font style.</param>
        public SpreadFontStyle(UnderlineFontStyle underline)
            : this(RegularBoldItalicFontStyle.NotSet, StrikeoutFontStyle.NotSet, underline)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SpreadFontStyle"/> class with the specified regular, bold or italic, strikeout and underline font style.
        /// </summary>
        /// <param name="regularBoldItalic">The <see cref="RegularBoldItalicFontStyle"/> of the font style.</param>
        /// <param name="strikeout">The <see cref="StrikeoutFontStyle"/> of the font style.</param>
        /// <param name="underline">The <see cref="UnderlineFontStyle"/> of the font style.</param>
        public SpreadFontStyle(RegularBoldItalicFontStyle regularBoldItalic, StrikeoutFontStyle strikeout, UnderlineFontStyle underline)
        {
            // Parameters come in the order bold/italic, strikeout, underline, which differs from
            // the property order; the type converter below passes its arguments in this same
            // order.
            this.regularBoldItalic = regularBoldItalic;
            this.strikeout = strikeout;
            this.underline = underline;
        }
        #endregion

        #region ISerializable members
        /// <summary>
        /// Populates a <see cref="System.Runtime.Serialization.SerializationInfo"/> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The destination <see cref="System.Runtime.Serialization.StreamingContext"/> for this serialization.</param>
        void ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Only parts other than NotSet are written, so a style with nothing set produces no
            // entries at all.
            if (this.regularBoldItalic != RegularBoldItalicFontStyle.NotSet)
            {
                info.AddValue("RegularBoldItalic", this.regularBoldItalic, typeof(RegularBoldItalicFontStyle));
            }
            if (this.strikeout != StrikeoutFontStyle.NotSet)
            {
                info.AddValue("Strikeout", this.strikeout, typeof(StrikeoutFontStyle));
            }
            if (this.underline != UnderlineFontStyle.NotSet)
            {
                info.AddValue("Underline", this.underline, typeof(UnderlineFontStyle));
            }
        }

        /// <summary>
        /// Walks whatever entries exist and assigns the known ones; a part with no entry keeps its
        /// enum type's default value, and unknown names are ignored.
        /// </summary>
        private SpreadFontStyle(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            SerializationInfoEnumerator ie = info.GetEnumerator();
            while (ie.MoveNext())
            {
                SerializationEntry se = ie.Current;
                switch (se.Name)
                {
                    case "RegularBoldItalic":
                        this.regularBoldItalic = (RegularBoldItalicFontStyle)se.Value;
                        break;
                    case "Strikeout":
                        this.strikeout = (StrikeoutFontStyle)se.Value;
                        break;
                    case "Underline":
                        this.underline = (UnderlineFontStyle)se.Value;
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion

        #region ICanSerializeXml members
        bool ICanSerializeXml.CanSerializeXml { get { return true; } }

        /// <summary>
        /// Writes each set part as an attribute holding its enum name, for example
        /// RegularBoldItalic="Bold"; writes nothing when no part is set and returns true in every
        /// case.
        /// </summary>
        bool ISerializeSupport.Serialize(XmlTextWriter writer)
        {
            if (IsFontStyleSet())
            {
                if (this.regularBoldItalic != RegularBoldItalicFontStyle.NotSet)
                {
                    writer.WriteAttributeString("RegularBoldItalic", this.regularBoldItalic.ToString());
                }
                if (this.strikeout != StrikeoutFontStyle.NotSet)
                {
                    writer.WriteAttributeString("Strikeout", this.strikeout.ToString());
                }
                if (this.underline != UnderlineFontStyle.NotSet)
                {
                    writer.WriteAttributeString("Underline", this.underline.ToString());
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the current element's attributes by name; an unknown attribute is skipped, but an
        /// unknown enum name makes Enum.Parse throw ArgumentException. Parts without an attribute
        /// keep their current values.
        /// </summary>
        bool ISerializeSupport.Deserialize(XmlNodeReader reader)
        {
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.Name)
                    {
                        case "RegularBoldItalic":
                            this.regularBoldItalic = (RegularBoldItalicFontStyle)Enum.Parse(typeof(RegularBoldItalicFontStyle), reader.Value);
                            break;
                        case "Strikeout":
                            this.strikeout = (StrikeoutFontStyle)Enum.Parse(typeof(StrikeoutFontStyle), reader.Value);
                            break;
                        case "Underline":
                            this.underline = (UnderlineFontStyle)Enum.Parse(typeof(UnderlineFontStyle), reader.Value);
                            break;
                        default:
                            break;
                    }
                } while (reader.MoveToNextAttribute());
                // Moves the reader from the last attribute back to its element, so the caller
                // continues from the element node.
                reader.MoveToElement();
            }
            return true;
        }
        #endregion
        #endregion

        /// <summary>
        /// Gets the <see cref="System.Drawing.FontStyle"/> that corresponds to this font style.
        /// </summary>
        /// <returns>The corresponding <see cref="System.Drawing.FontStyle"/>.</returns>
        public FontStyle GetWindowFontSyle()
        {
            // With no part set this returns 0, the same value as FontStyle.Regular.
            if (IsFontStyleSet())
            {
                return ToDrawingFontStyle(this);
            }

            return 0;
        }

        /// <summary>
        /// Combines flags from each part: Bold, Italic, or both for BoldItalic, plus Underline and
        /// Strikeout only when those parts hold exactly those values. Regular, None and NotSet add
        /// nothing, so BoldItalic with Underline gives Bold | Italic | Underline, and a null or
        /// fully NotSet style gives 0.
        /// </summary>
        static internal FontStyle ToDrawingFontStyle(SpreadFontStyle item)
        {
            if (item != null && item.IsFontStyleSet())
            {
                FontStyle style = 0;

                switch (item.RegularBoldItalic)
                {
                    case RegularBoldItalicFontStyle.Bold:
                        style |= FontStyle.Bold;

                        break;
                    case RegularBoldItalicFontStyle.Italic:
                        style |= FontStyle.Italic;

                        break;
                    case RegularBoldItalicFontStyle.BoldItalic:
                        style |= FontStyle.Bold;
                        style |= FontStyle.Italic;

                        break;
                    default:
                        break;
                }

                if (item.Underline == UnderlineFontStyle.Underline)
                {
                    style |= FontStyle.Underline;
                }

                if (item.Strikeout == StrikeoutFontStyle.Strikeout)
                {
                    style |= FontStyle.Strikeout;
                }

                return style;
            }

            return 0;
        }

        /// <summary>
        /// Reverses the conversion, but an absent flag becomes NotSet, never Regular or None; for
        /// example Bold | Strikeout gives bold, strikeout and a NotSet underline, and 0 gives a
        /// style with every part NotSet. Converting a Regular style to a drawing style and back
        /// therefore loses the Regular part.
        /// </summary>
        static internal SpreadFontStyle FromDrawingFontStyle(FontStyle style)
        {
            RegularBoldItalicFontStyle rbi = RegularBoldItalicFontStyle.NotSet;
            UnderlineFontStyle underline = UnderlineFontStyle.NotSet;
            StrikeoutFontStyle strikeout = StrikeoutFontStyle.NotSet;

            if ((style & FontStyle.Bold) == FontStyle.Bold)
            {
                if ((style & FontStyle.Italic) == FontStyle.Italic)
                {
                    rbi = RegularBoldItalicFontStyle.BoldItalic;
                }
                else
                {
                    rbi = RegularBoldItalicFontStyle.Bold;
                }
            }
            else if ((style & FontStyle.Italic) == FontStyle.Italic)
            {
                rbi = RegularBoldItalicFontStyle.Italic;
            }
            else
            {
                rbi = RegularBoldItalicFontStyle.NotSet;
            }

            if ((style & FontStyle.Underline) == FontStyle.Underline)
            {
                underline = UnderlineFontStyle.Underline;
            }

            if ((style & FontStyle.Strikeout) == FontStyle.Strikeout)
            {
                strikeout = StrikeoutFontStyle.Strikeout;
            }

            return new SpreadFontStyle(rbi, strikeout, underline);
        }

        /// <summary>
        /// Merge without summing: a set bold/italic part of the first style is kept as is.
        /// </summary>
        static internal SpreadFontStyle Merge(SpreadFontStyle style, SpreadFontStyle conditionLowFontStyle)
        {
            return MergeWith(style, conditionLowFontStyle, false);
        }

        /// <summary>
        /// Starts from style's parts, or all NotSet when style is null, then fills each part still
        /// NotSet from conditionLowFontStyle. With sum true, a set bold/italic part is instead
        /// combined with the other's through GetFontStyle; underline and strikeout are never
        /// combined. Example: Bold alone merged with Italic, underline None and Strikeout gives
        /// Bold, strikeout and no underline, or BoldItalic with the same others when sum is true.
        /// </summary>
        static internal SpreadFontStyle MergeWith(SpreadFontStyle style, SpreadFontStyle conditionLowFontStyle, bool sum)
        {
            RegularBoldItalicFontStyle rbi = RegularBoldItalicFontStyle.NotSet;
            StrikeoutFontStyle strikeout = StrikeoutFontStyle.NotSet;
            UnderlineFontStyle underline = UnderlineFontStyle.NotSet;

            #region Mustmerge
            if (style != null)
            {
                rbi = style.RegularBoldItalic;
                strikeout = style.Strikeout;
                underline = style.Underline;
            }
            #endregion Mustmerge

            #region optional merge

            if (conditionLowFontStyle != null)
            {
                if (rbi == RegularBoldItalicFontStyle.NotSet)
                {
                    rbi = conditionLowFontStyle.RegularBoldItalic;
                }
                else if (sum)
                {
                    // rbi is not NotSet here, so GetFontStyle's first check never fires on this
                    // path.
                    rbi = GetFontStyle(rbi, conditionLowFontStyle.RegularBoldItalic);
                }

                if (underline == UnderlineFontStyle.NotSet)
                {
                    underline = conditionLowFontStyle.Underline;
                }

                if (strikeout == StrikeoutFontStyle.NotSet)
                {
                    strikeout = conditionLowFontStyle.Strikeout;
                }
            }

            #endregion optional merge

            SpreadFontStyle tmp = new SpreadFontStyle(rbi, strikeout, underline);
            // An all-NotSet result is returned as null, so callers can test for null to learn that
            // nothing is set.
            if (!tmp.IsFontStyleSet())
            {
                tmp = null;
            }
            return tmp;
        }

        #region FontStyle sum by Type
        //FontStyle sum means that highlighter1.Bold and highlighter2.Italic leads BoldItalic.
        private static RegularBoldItalicFontStyle GetFontStyle(RegularBoldItalicFontStyle val1, RegularBoldItalicFontStyle val2)
        {
            // Order matters: NotSet yields to the other value, BoldItalic absorbs anything, and
            // Bold with Italic in either order gives BoldItalic. Otherwise a first Bold or Italic
            // is kept, so Bold with Regular gives Bold, while a first Regular yields val2, so
            // Regular with Bold also gives Bold and Regular with Regular stays Regular.
            if (val1 == RegularBoldItalicFontStyle.NotSet) return val2;
            if (val2 == RegularBoldItalicFontStyle.NotSet) return val1;
            if (val1 == RegularBoldItalicFontStyle.BoldItalic || val2 == RegularBoldItalicFontStyle.BoldItalic)
            {
                return RegularBoldItalicFontStyle.BoldItalic;
            }
            else if (val1 == RegularBoldItalicFontStyle.Bold && val2 == RegularBoldItalicFontStyle.Italic)
            {
                {
                    return RegularBoldItalicFontStyle.BoldItalic;
                }
            }
            else if (val1 == RegularBoldItalicFontStyle.Italic && val2 == RegularBoldItalicFontStyle.Bold)
            {
                {
                    return RegularBoldItalicFontStyle.BoldItalic;
                }
            }
            else if (val1 == RegularBoldItalicFontStyle.Bold)
            {
                return RegularBoldItalicFontStyle.Bold;
            }
            else if (val1 == RegularBoldItalicFontStyle.Italic)
            {
                return RegularBoldItalicFontStyle.Italic;
            }
            else return val2;
        }
        #endregion FontStyle sum by Type

        #region nested classes
        /// <summary>
        /// Lets a designer emit code that recreates the style by calling the three-argument public
        /// constructor with the private field values; the descriptor is marked complete, so no
        /// property assignments follow it.
        /// </summary>
        class SpreadFontStyleTypeConverter : InstanceDescriptorTypeConverter
        {
            public override object
                ConvertTo(ITypeDescriptorContext context,
                System.Globalization.CultureInfo culture,
                object value,
                Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    SpreadFontStyle style = (SpreadFontStyle)value;
                    var ctor = style.GetType().GetConstructor(new Type[] { typeof(RegularBoldItalicFontStyle), typeof(StrikeoutFontStyle), typeof(UnderlineFontStyle) });

                    return new InstanceDescriptor(ctor, new object[] { style.regularBoldItalic, style.strikeout, style.underline }, true);
                }
                else
                {
                    // Other destination types go to the base converter unchanged.
                    return base.ConvertTo(context, culture, value, destinationType);
                }
            }
        }
        #endregion nested classes
    }//end of class SpreadFontStyle
}//end of namespace FarPoint.Win.Spread
