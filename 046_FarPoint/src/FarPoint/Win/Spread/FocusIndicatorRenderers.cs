/*
 * Draws a focus indicator from an image and supplies the designer-time type conversion for the
 * focus indicator renderers. ImageFocusIndicatorRenderer holds an image and a key color. When
 * painted, it stretches the image over the focus rectangle, and it writes and reads both values as
 * XML. FocusIndicatorRendererConverter turns renderer names shown in a property grid into fresh
 * instances and lists one default instance of each renderer as standard values. It also copies
 * edited sub-property values onto the renderer a SpreadSkin already holds, and builds
 * InstanceDescriptors that name the parameterless constructor when a renderer's values match the
 * checked defaults and a value-carrying constructor otherwise.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Xml;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using FarPoint.Win;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
	#region Image
    /// <summary>
    /// Indicator that displays an image instead of the default focus indicator.
    /// </summary>
    [Serializable]
    [DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, version=19.1.20264.0,Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [TypeConverter(typeof(ImageFocusIndicatorRendererConverter))]
    public class ImageFocusIndicatorRenderer : IFocusIndicatorRenderer, ISerializeSupport
    {
        /// <summary>
        /// Null means Paint draws nothing; the constructor and setter store the reference given, so
        /// the renderer shares the caller's Image object.
        /// </summary>
        private Image image;
        /// <summary>
        /// Color.Empty turns color keying off; any other color is made transparent when painting
        /// images that have no alpha channel.
        /// </summary>
        private Color transparencyColor;

        /// <summary>
        /// Creates an instance of the ImageFocusIndicatorRenderer class.
        /// </summary>
        public ImageFocusIndicatorRenderer()
            : this(null, Color.Empty)
        {
        }

        /// <summary>
        /// Creates an instance of the ImageFocusIndicatorRenderer class and sets the Image and TransparencyColor.
        /// </summary>
        /// <param name="img">The desired Image.</param>
        /// <param name="transparencyColor">The desired TransparencyColor.</param>
        public ImageFocusIndicatorRenderer(Image img, Color transparencyColor)
        {
            // The parameterless constructor passes null and Color.Empty, which match the
            // DefaultValue attributes on the two properties, so a default instance shows nothing
            // as changed in the designer.
            this.image = img;
            this.transparencyColor = transparencyColor;
        }

        /// <summary>
        /// Gets or sets the Image displayed instead of the focus indicator.
        /// </summary>
        [DefaultValue(null)]
        [EditorAttribute("System.Drawing.Design.ImageEditor, System.Drawing.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public Image Image
        {
            get
            {
                return this.image;
            }
            set
            {
                this.image = value;
            }
        }

        /// <summary>
        /// Gets or sets the TransparencyColor displayed instead of the focus indicator.
        /// </summary>
        [DefaultValue(typeof(Color), "Empty")]
        public Color TransparencyColor
        {
            get
            {
                return this.transparencyColor;
            }
            set
            {
                // A new value is only read on the next Paint call; nothing here requests a
                // repaint.
                this.transparencyColor = value;
            }
        }

        // ISerializeSupport Members

        #region Serialization

        /// <summary>
        /// Called to serialize the indicator to an XmlTextWriter.
        /// </summary>
        /// <param name="w">The XmlTextWriter that will be written to.</param>
        /// <returns>True if the object has been serialized, false otherwise</returns>
        bool ISerializeSupport.Serialize(XmlTextWriter w)
        {
            // The color element is written on every call and the Image element only when an image
            // is set, so on reading, a missing Image element leaves the current image unchanged.
            Serializer.SerializeColor(transparencyColor, "TransparencyColor", w);

            if (this.image != null)
                Serializer.SerializeObject(this.image, "Image", w);
            return true;
        }

        /// <summary>
        /// Called to deserialize the object from an XmlNodeReader.
        /// </summary>
        /// <param name="r">The XmlNodeReader that contains the serialized object.</param>
        /// <returns>True if the object has been deserialized, false otherwise</returns>
        bool ISerializeSupport.Deserialize(XmlNodeReader r)
        {
            // readnext is cleared after the nested deserializer has consumed the Image element, so
            // the next pass skips Read and examines the node the reader already stands on instead
            // of stepping past it.
            bool readnext = true;
            // Set while the reader is inside a TransparencyColor element, so only text nodes
            // within it are parsed as a color.
            bool isTranspColor = false;

            // The loop ends only when Read reports no more nodes; it does not stop at the
            // renderer's own end element, so every node left in the reader is walked.
            while (!readnext || (r.Read()))
            {
                readnext = true;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element: // The node is an element.
                        if (r.Name.Equals("TransparencyColor"))
                        {
                            isTranspColor = true;
                        }
                        else if (r.Name.Equals("Image"))
                        {
                            // The nested call creates the Image and reads its element subtree
                            // itself, leaving the reader past it.
                            this.image = (Image)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Image));
                            readnext = false;
                        }
                        break;

                    case XmlNodeType.Text: //The text in each element.
                        if (isTranspColor)
                        {
                            // Text outside a TransparencyColor element is ignored; if several text
                            // nodes appear inside it, the last one wins.
                            this.transparencyColor = Serializer.DeserializeColorValue (r.Value);
                        }
                        break;

                    case XmlNodeType.EndElement: //Display the end of the element.
                        if (isTranspColor)
                        {
                            // Only the matching end tag clears the flag, so end tags of other
                            // elements met inside leave it set.
                            if (r.Name.Equals("TransparencyColor"))
                            {
                                isTranspColor = false;
                            }
                        }
                        break;
                }
            }
            // Returns true in every case, including when neither known element was found.
            return true;
        }
        #endregion // Serialize support

        /// <summary>
        /// Paints the rectangle.
        /// </summary>
        /// <param name="g">The Graphics object.</param>
        /// <param name="x">The x location.</param>
        /// <param name="y">The y location.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="left">A value indicating whether the left side of the rectangle is part of the selection.</param>
        /// <param name="top">A value indicating whether the top of the rectangle is part of the selection.</param>
        /// <param name="right">A value indicating whether the right side of the rectangle is part of the selection.</param>
        /// <param name="bottom">A value indicating whether the bottom of the rectangle is part of the selection.</param>
        public void Paint (Graphics g, int x, int y, int width, int height, bool left, bool top, bool right, bool bottom)
        {
            // Without an image nothing is painted, so the cell shows no focus mark at all.
            if (image != null)
            {
                // A new ImageAttributes is created on each paint call and carries the optional
                // color key.
                ImageAttributes m_disabled = new ImageAttributes();

                // Images with an alpha pixel format keep their own transparency, so the key color
                // is applied only to formats without alpha, and only when a color is set.
                if (TransparencyColor != Color.Empty && !Image.IsAlphaPixelFormat(image.PixelFormat))
                    m_disabled.SetColorKey(TransparencyColor, TransparencyColor);

                // Drawing locks the Image object so that callers sharing one image through this
                // lock do not draw it at the same time; GDI+ Image objects do not support use from
                // several threads at once.
                lock(image)
                {
                    // The whole image, measured in pixels, is stretched to one pixel less than the
                    // given size in each direction: for a 100 by 20 cell at (x, y) it fills 99 by
                    // 19 pixels starting at (x, y). The left, top, right and bottom flags are not
                    // used.
                    g.DrawImage(image, new Rectangle(x, y, width - 1, height - 1), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, m_disabled);
                }
            }
        }

        /// <summary>
        /// Returns a string.
        /// </summary>
        /// <returns>"ImageFocusIndicatorRenderer"</returns>	
        public override string ToString()
        {
            // ConvertFrom in FocusIndicatorRendererConverter matches this exact text, so the
            // grid's string turns back into a new default image renderer.
            return "ImageFocusIndicatorRenderer";
        }
    }
	#endregion
}

/// <summary>
/// Produces code-generation descriptors for an ImageFocusIndicatorRenderer through its Image and
/// Color constructor.
/// </summary>
internal class ImageFocusIndicatorRendererConverter : TypeConverter
{
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        // Only InstanceDescriptor is added; any other target type falls back to the base
        // TypeConverter.
        if (destinationType.Equals(typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)))
            return true;

        return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
        // Any other value or target type goes to the base conversion.
        if ((destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) && (value is ImageFocusIndicatorRenderer))
        {
            ImageFocusIndicatorRenderer renderer = (ImageFocusIndicatorRenderer)value;
            Type[] arguments = { typeof(Image), typeof(Color) };
            Object[] initArgs = { renderer.Image, renderer.TransparencyColor };
            // GetConstructor looks up the public Image and Color constructor on the value's
            // runtime type; passing true marks the descriptor as complete, so the serializer need
            // not set further properties after the constructor call.
            ConstructorInfo descriptor = value.GetType().GetConstructor(arguments);
            return new System.ComponentModel.Design.Serialization.InstanceDescriptor(descriptor, initArgs, true);
        }
        else
            return base.ConvertTo(context, culture, value, destinationType);
    }
}

/// <summary>
/// Designer-time converter for the focus and sparkline group renderers: it maps display names to
/// instances, supplies a drop-down list, edits sub-properties and creates constructor descriptors.
/// </summary>
internal class FocusIndicatorRendererConverter : TypeConverter
{
    // provides the ability to serialize common renderers (like the DefaultFocusIndicatorRenderer and
    // the EnhancedFocusIndicatorRenderer) and renderers that use System.Color or System.Image types.
    // for any custom renderers that take other types than these, you will need to derive your
    // own TypeConverter.

    #region TypeConverter members

    public override bool GetCreateInstanceSupported (ITypeDescriptorContext context)
    {
        // Returning true lets a property grid rebuild the value from its edited sub-properties
        // through CreateInstance.
        return true;
    }

    public override object CreateInstance (ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
    {									   
        // Without a context, a property descriptor or a value dictionary, the base implementation
        // is used.
        if (context != null && context.PropertyDescriptor != null && propertyValues != null)
        {
            IFocusIndicatorRenderer obj;
            // The property name selects which SpreadSkin renderer is edited. context.Instance must
            // then be a SpreadSkin, or the cast throws InvalidCastException, and a null instance
            // yields a null renderer.
            switch (context.PropertyDescriptor.Name)
            {
                case "FocusRenderer":
                    {
                        SpreadSkin skin = (SpreadSkin)context.Instance;
                        // The skin's existing renderer is edited in place and returned, rather
                        // than a new one being built.
                        obj = skin == null ? null : skin.FocusRenderer;
                    }
                    break;
                case "SparklineGroupRenderer":
                    {
                        SpreadSkin skin = (SpreadSkin)context.Instance;
                        obj = skin == null ? null : skin.SparklineGroupRenderer;
                    }
                    break;
                default:
                    // Any other property name uses the base implementation.
                    return base.CreateInstance(context, propertyValues);
            }
        
            // Each branch copies edited values by key. A missing int or Color key makes the
            // unboxing throw, while a missing Image, Bitmap or Border key sets null. Setting an
            // EnhancedFocusIndicatorRenderer Thickness outside 1 to 16 throws
            // ArgumentOutOfRangeException. The first matching is test wins, so a renderer deriving
            // from a listed type is handled by the earliest listed type it matches. A null
            // renderer matches none of the tests and goes to the base implementation.
            if (obj is AnimatedDefaultFocusIndicatorRenderer)
                ((AnimatedDefaultFocusIndicatorRenderer)obj).Thickness = (int)propertyValues["Thickness"];
            else if (obj is CustomFocusIndicatorRenderer)
            {
                ((CustomFocusIndicatorRenderer)obj).Bitmap = (Bitmap)propertyValues["Bitmap"];
                ((CustomFocusIndicatorRenderer)obj).Thickness = (int)propertyValues["Thickness"];
            }
            else if (obj is DefaultFocusIndicatorRenderer)
                ((DefaultFocusIndicatorRenderer)obj).Thickness = (int)propertyValues["Thickness"];
            else if (obj is EditingFocusIndicatorRenderer)
                ((EditingFocusIndicatorRenderer)obj).Border = (IBorder)propertyValues["Border"];
            else if (obj is EnhancedFocusIndicatorRenderer)
                ((EnhancedFocusIndicatorRenderer)obj).Thickness = (int)propertyValues["Thickness"];
            else if (obj is ImageFocusIndicatorRenderer)
            {
                ((ImageFocusIndicatorRenderer)obj).Image = (Image)propertyValues["Image"];
                ((ImageFocusIndicatorRenderer)obj).TransparencyColor = (Color)propertyValues["TransparencyColor"];
            }
            else if (obj is MarqueeFocusIndicatorRenderer)
            {
                ((MarqueeFocusIndicatorRenderer)obj).Color = (Color)propertyValues["Color"];
                ((MarqueeFocusIndicatorRenderer)obj).Thickness = (int)propertyValues["Thickness"];
            }
            else if (obj is SolidFocusIndicatorRenderer)
            {
                ((SolidFocusIndicatorRenderer)obj).Thickness = (int)propertyValues["Thickness"];
                ((SolidFocusIndicatorRenderer)obj).Color = (Color)propertyValues["Color"];
            }
            else if (obj is FlatFocusIndicatorRenderer)
            {
                ((FlatFocusIndicatorRenderer)obj).Thickness = (int)propertyValues["Thickness"];
                ((FlatFocusIndicatorRenderer)obj).Color = (Color)propertyValues["Color"];
                ((FlatFocusIndicatorRenderer)obj).BackColor = (Color)propertyValues["BackColor"];
            }
            else
                return base.CreateInstance(context, propertyValues);
            // The returned object is the same instance the skin already holds, now carrying the
            // edited values.
            return obj;
        }
											
        return base.CreateInstance(context, propertyValues);
    }

    public override bool GetPropertiesSupported(ITypeDescriptorContext context)
    {
        // Exposing sub-properties lets the grid expand a renderer and edit values such as
        // Thickness or Color.
        return true;
    }

    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
    {
        // A renderer lists its own properties filtered by the given attributes; any other value
        // uses the base list, without that filter.
        if (value is IFocusIndicatorRenderer)
            return TypeDescriptor.GetProperties(value, attributes);

        return base.GetProperties(value);
    }
	
	
    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
        // Enables the drop-down of renderer choices built by GetStandardValues.
        return true;
    }

    public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
        // Null comes first as the no-renderer choice, followed by one default instance of each of
        // the nine renderer types. New objects are created on each call, so a choice never shares
        // an instance with an earlier selection.
        object[] values = { null, new AnimatedDefaultFocusIndicatorRenderer(), new CustomFocusIndicatorRenderer(),
                                  new DefaultFocusIndicatorRenderer(), new EditingFocusIndicatorRenderer(),
                                  new EnhancedFocusIndicatorRenderer(), new ImageFocusIndicatorRenderer(), 
                                  new MarqueeFocusIndicatorRenderer(), new SolidFocusIndicatorRenderer(), 
                                  new FlatFocusIndicatorRenderer()};
        return new TypeConverter.StandardValuesCollection(values);
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type srcType)
    {
        // Only strings are accepted, whether typed in or picked from the drop-down list.
        if (srcType == typeof(string))
            return true;
        else
            return base.CanConvertFrom(context, srcType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
    {
        if (value is string)
        {
            // Names must match exactly, including case; "(none)" gives null, and so does any
            // string that matches no name.
            if (((string)value).Equals("(none)"))
                return null;
            else if (((string)value).Equals("AnimatedDefaultFocusIndicatorRenderer"))
                return new AnimatedDefaultFocusIndicatorRenderer();
            else if (((string)value).Equals("CustomFocusIndicatorRenderer"))
                return new CustomFocusIndicatorRenderer();
            else if (((string)value).Equals("DefaultFocusIndicatorRenderer"))
                return new DefaultFocusIndicatorRenderer();
            else if (((string)value).Equals("EditingFocusIndicatorRenderer"))
                return new EditingFocusIndicatorRenderer();
            else if (((string)value).Equals("EnhancedFocusIndicatorRenderer"))
                return new EnhancedFocusIndicatorRenderer();
            else if (((string)value).Equals("ImageFocusIndicatorRenderer"))
                return new ImageFocusIndicatorRenderer();
            else if (((string)value).Equals("MarqueeFocusIndicatorRenderer"))
                return new MarqueeFocusIndicatorRenderer();
            else if (((string)value).Equals("SolidFocusIndicatorRenderer"))
                return new SolidFocusIndicatorRenderer();
            else if (((string)value).Equals("FlatFocusIndicatorRenderer"))
                return new FlatFocusIndicatorRenderer();
        }

        // Non-string values and unmatched strings both end here as null rather than going to the
        // base conversion.
        return null;
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        // The InstanceDescriptor target is added here; ConvertTo answers string targets through
        // ToString.
        if (destinationType.Equals(typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)))
            return true;
		
        return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
        // For each known renderer, the parameterless constructor is named when the checked values
        // equal the listed defaults, and otherwise a constructor carrying the values. Passing
        // false for isComplete leaves the serializer free to set further properties afterwards.
        if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
        {
            if (value is AnimatedDefaultFocusIndicatorRenderer)
            {
                AnimatedDefaultFocusIndicatorRenderer renderer = (AnimatedDefaultFocusIndicatorRenderer)value;
                // A thickness of 1 is treated as the default; any other value goes to the int
                // constructor, so for example 2 produces new
                // AnimatedDefaultFocusIndicatorRenderer(2).
                if (renderer.Thickness == 1)
                {
                    Type[] arguments = {};
                    Object[] initArgs = {};
                    ConstructorInfo descriptor = value.GetType().GetConstructor(arguments);
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(descriptor, initArgs, false);
                }
                else
                {
                    Type[] arguments = { typeof(int) };
                    Object[] initArgs = { renderer.Thickness };
                    ConstructorInfo descriptor = renderer.GetType().GetConstructor(arguments);
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(descriptor, initArgs, false);
                }
            }
            else if (value is CustomFocusIndicatorRenderer)
            {
                CustomFocusIndicatorRenderer renderer = (CustomFocusIndicatorRenderer)value;
                // There are three cases: no bitmap with thickness 1 uses no arguments, no bitmap
                // with another thickness uses the int constructor, and any bitmap uses the Bitmap
                // and int constructor whatever the thickness.
                if (renderer.Bitmap == null)
                {
                    if (renderer.Thickness == 1)
                    {
                        Type[] arguments = {};
                        Object[] initArgs = {};
                        ConstructorInfo descriptor = value.GetType().GetConstructor(arguments);
                        return new System.ComponentModel.Design.Serialization.InstanceDescriptor(descriptor, initArgs, false);
                    }
                    else
                    {
                        Type[] arguments = { typeof(int) };
                        Object[] initArgs = { renderer.Thickness };
                        ConstructorInfo descriptor = renderer.GetType().GetConstructor(arguments);
                        return new System.ComponentModel.Design.Serialization.InstanceDescriptor(descriptor, initArgs, false);
                    }
                }
                else
                {
                    Type[] arguments = { typeof(Bitmap), typeof(int) };
                    Object[] initArgs = { renderer.Bitmap, renderer.Thickness };
                    ConstructorInfo descriptor = renderer.GetType().GetConstructor(arguments);
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(descriptor, initArgs, false);
                }
            }
            else if (value is DefaultFocusIndicatorRenderer)
            {
                DefaultFocusIndicatorRenderer renderer = (DefaultFocusIndicatorRenderer)value;
                // A thickness of 1 gives the parameterless form; any other value is passed to the
                // int constructor.
                if (renderer.Thickness == 1)
                {
                    Type[] arguments = {};
                    Object[] initArgs = {};
                    ConstructorInfo descriptor = value.GetType().GetConstructor(arguments);
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(descriptor, initArgs, false);
                }
                else
                {
                    Type[] arguments = { typeof(int) };
                    Object[] initArgs = { renderer.Thickness };
                    ConstructorInfo descriptor = renderer.GetType().GetConstructor(arguments);
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(descriptor, initArgs, false);
                }
            }
            else if (value is EditingFocusIndicatorRenderer)
            {
                EditingFocusIndicatorRenderer renderer = (EditingFocusIndicatorRenderer)value;
                // A null border means the parameterless constructor.
                if (renderer.Border == null)
                {
                    Type[] arguments = {};
                    Object[] initArgs = {};
                    ConstructorInfo descriptor = value.GetType().GetConstructor(arguments);
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(descriptor, initArgs, false);
                }
                else
                {
                    // The constructor is looked up by the border's runtime type, so the renderer
                    // must have a public constructor that accepts that type.
                    Type[] arguments = { renderer.Border.GetType() };
                    Object[] initArgs = { renderer.Border };
                    ConstructorInfo descriptor = renderer.GetType().GetConstructor(arguments);
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(descriptor, initArgs, false);
                }
            }
            else if (value is EnhancedFocusIndicatorRenderer)
            {
                EnhancedFocusIndicatorRenderer renderer = (EnhancedFocusIndicatorRenderer)value;
                // 3 is the thickness the parameterless EnhancedFocusIndicatorRenderer constructor
                // passes on, so only other values, such as 5, are written as new
                // EnhancedFocusIndicatorRenderer(5). Among the int cases, this descriptor alone is
                // marked complete.
                if (renderer.Thickness == 3)
                {
                    Type[] arguments = {};
                    Object[] initArgs = {};
                    ConstructorInfo descriptor = value.GetType().GetConstructor(arguments);
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(descriptor, initArgs, false);
                }
                else
                {
                    Type[] arguments = { typeof(int) };
                    Object[] initArgs = { renderer.Thickness };
                    ConstructorInfo descriptor = value.GetType().GetConstructor(arguments);
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(descriptor, initArgs, true);
                }
            }
            else if (value is ImageFocusIndicatorRenderer)
            {
                ImageFocusIndicatorRenderer renderer = (ImageFocusIndicatorRenderer)value;
                // The parameterless form is used only when the image is null and the color is
                // empty together; a set image or a set color alone sends the value to
                // ImageFocusIndicatorRendererConverter for the two-argument form.
                if ((null == renderer.Image) && renderer.TransparencyColor.IsEmpty)
                {
                    Type[] arguments = { };
                    Object[] initArgs = {};
                    ConstructorInfo descriptor = value.GetType().GetConstructor(arguments);
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(descriptor, initArgs, false);
                }
                else
                {
                    return new ImageFocusIndicatorRendererConverter().ConvertTo(context, culture, value, destinationType);
                }
            }
            else if (value is MarqueeFocusIndicatorRenderer)
            {
                MarqueeFocusIndicatorRenderer renderer = (MarqueeFocusIndicatorRenderer)value;
                // Black and thickness 1 must both hold for the short form; if either differs, as
                // with Red and 1, the Color and int constructor is produced.
                if (renderer.Color == Color.Black && renderer.Thickness == 1)
                {
                    Type[] arguments = {};
                    Object[] initArgs = {};
                    ConstructorInfo descriptor = value.GetType().GetConstructor(arguments);
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(descriptor, initArgs, false);
                }
                else
                {
                    Type[] arguments = { typeof(Color), typeof(int) };
                    Object[] initArgs = { renderer.Color, renderer.Thickness };
                    ConstructorInfo descriptor = renderer.GetType().GetConstructor(arguments);
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(descriptor, initArgs, false);
                }
            }
            else if (value is SolidFocusIndicatorRenderer)
            {
                SolidFocusIndicatorRenderer renderer = (SolidFocusIndicatorRenderer)value;
                // The same Black and 1 test applies; other values are turned into a descriptor by
                // SolidFocusIndicatorRendererConverter.
                if (renderer.Color == Color.Black && renderer.Thickness == 1)
                {
                    Type[] arguments = {};
                    Object[] initArgs = {};
                    ConstructorInfo descriptor = value.GetType().GetConstructor(arguments);
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(descriptor, initArgs, false);
                }
                else
                {
                    SolidFocusIndicatorRendererConverter converter = new SolidFocusIndicatorRendererConverter();
                    return converter.ConvertTo(context, culture, value, destinationType);
                }
            }
            else if (value is FlatFocusIndicatorRenderer)
            {
                FlatFocusIndicatorRenderer renderer = (FlatFocusIndicatorRenderer)value;
                // All three values must equal the class defaults, with a thickness of 2, for the
                // parameterless form; otherwise the int, Color, Color constructor receives
                // Thickness, Color and BackColor in that order.
                if (renderer.Color == FlatFocusIndicatorRenderer.DefaultColor
                    && renderer.Thickness == 2
                    && renderer.BackColor == FlatFocusIndicatorRenderer.DefaultBackColor)
                {
                    Type[] arguments = {};
                    Object[] initArgs = {};
                    ConstructorInfo descriptor = value.GetType().GetConstructor(arguments);
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(descriptor, initArgs, false);
                }
                else
                {
                    Type[] arguments = { typeof(int), typeof(Color), typeof(Color) };
                    Object[] initArgs = { renderer.Thickness, renderer.Color, renderer.BackColor };
                    ConstructorInfo descriptor = renderer.GetType().GetConstructor(arguments);
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(descriptor, initArgs, false);
                }
            }

        }
		
        // Reached for targets other than descriptors, and for descriptor requests on a value none
        // of the tests matched. Null becomes "(none)" and any other value its ToString text, which
        // ConvertFrom turns back into an instance when that text is a known class name, as with
        // ImageFocusIndicatorRenderer and EnhancedFocusIndicatorRenderer.
        if (null == value)
            return "(none)";
        else
            return value.ToString();
    }
    #endregion // TypeConverter members
}
