namespace FarPoint.Win.Spread
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Xml;

    /// <summary>
    /// Reads and writes the XML form of the spread, its sheets and their parts. The spread and a
    /// sheet are saved in parts (settings, styles, presentation, drawing, data), each through its
    /// own interface (ISerializeSettings, ISerializeStyles, ...); a part written under a name is an
    /// element carrying the type of the object in the "class" attribute (and "assembly" when the
    /// type comes from another assembly than this one), as the base serializer writes objects,
    /// around the content the object writes. With a null name only the content is written, into
    /// the element the caller has opened. Everything else is the base serializer's work.
    /// </summary>
    public static class Serializer
    {
        private const string ClassAttribute = "class";
        private const string AssemblyAttribute = "assembly";

        private static readonly Assembly SpreadAssembly = typeof(Serializer).Assembly;

        #region Parts of the spread and its sheets

        /// <summary>
        /// Writes the settings part of value (an ISerializeSettings) under name.
        /// </summary>
        public static bool SerializeSettings(object value, string name, XmlTextWriter w)
        {
            return WritePart(value, name, w, SpreadAssembly, () => ((ISerializeSettings)value).Serialize(w));
        }

        /// <summary>
        /// Writes the styles part of value (an ISerializeStyles) under name.
        /// </summary>
        public static bool SerializeStyles(object value, string name, XmlTextWriter w)
        {
            return WritePart(value, name, w, SpreadAssembly, () => ((ISerializeStyles)value).Serialize(w));
        }

        /// <summary>
        /// Writes the styles part of value (an ISerializeStyles2) under name, with the merged styles
        /// that context carries.
        /// </summary>
        public static bool SerializeStyles2(object value, string name, XmlTextWriter w, object context)
        {
            return WritePart(value, name, w, SpreadAssembly, () => ((ISerializeStyles2)value).Serialize2(w, context));
        }

        /// <summary>
        /// Writes the presentation part of value (an ISerializePresentation) under name.
        /// </summary>
        public static bool SerializePresentation(object value, string name, XmlTextWriter w)
        {
            return WritePart(value, name, w, SpreadAssembly, () => ((ISerializePresentation)value).Serialize(w));
        }

        /// <summary>
        /// Writes the presentation part of value (an ISerializePresentation2) under name, naming the
        /// cell styles through styleNames and merging them into the list that context carries.
        /// </summary>
        public static bool SerializePresentation(object value, string name, XmlTextWriter w, Hashtable styleNames, object context)
        {
            return WritePart(value, name, w, SpreadAssembly, () => ((ISerializePresentation2)value).Serialize2(w, styleNames, context));
        }

        /// <summary>
        /// Writes the drawing part of value (an ISerializeDrawing) under name.
        /// </summary>
        public static bool SerializeDrawing(object value, string name, XmlTextWriter w)
        {
            return WritePart(value, name, w, SpreadAssembly, () => ((ISerializeDrawing)value).Serialize(w));
        }

        /// <summary>
        /// Writes the data part of value (an ISerializeData) under name.
        /// </summary>
        public static bool SerializeData(object value, string name, XmlTextWriter w)
        {
            return WritePart(value, name, w, SpreadAssembly, () => ((ISerializeData)value).Serialize(w));
        }

        /// <summary>
        /// Writes the data part of value (an ISerializeData) under name; with dataOnly, the values
        /// alone.
        /// </summary>
        public static bool SerializeData(object value, string name, XmlTextWriter w, bool dataOnly)
        {
            return WritePart(value, name, w, SpreadAssembly, () => ((ISerializeData)value).Serialize(w, dataOnly));
        }

        /// <summary>
        /// Writes value (an ISerializeSupport2) under name, leaving out the restricted styles and
        /// collecting the styles it adds.
        /// </summary>
        public static bool SerializeObject2(object value, string name, XmlTextWriter w, Assembly assembly, Hashtable restrictedStyles, object addedStyles)
        {
            return WritePart(value, name, w, assembly, () => ((ISerializeSupport2)value).Serialize2(w, restrictedStyles, addedStyles));
        }

        /// <summary>
        /// Writes value (an ISerializeSupport3) under name through its style-merging save; false
        /// when the object reports that it could not be written.
        /// </summary>
        public static bool SerializeObject3(object value, string name, XmlTextWriter w, Assembly assembly)
        {
            return WritePart(value, name, w, assembly, () => ((ISerializeSupport3)value).Serialize3(w));
        }

        /// <summary>
        /// Opens the element name with the class (and assembly) of value, lets serialize write the
        /// content and closes the element; with a null name only the content is written. Null writes
        /// nothing.
        /// </summary>
        private static bool WritePart(object value, string name, XmlTextWriter w, Assembly assembly, Func<bool> serialize)
        {
            if (value == null)
            {
                return true;
            }
            if (name != null)
            {
                Type type = value.GetType();
                w.WriteStartElement(name);
                w.WriteAttributeString(ClassAttribute, type.FullName);
                if (type.Assembly != assembly)
                {
                    w.WriteAttributeString(AssemblyAttribute, type.Assembly.GetName().Name);
                }
            }
            bool result = serialize();
            if (name != null)
            {
                w.WriteEndElement();
            }
            return result;
        }

        #endregion

        #region Objects

        public static bool CanSerializeObject(object value)
        {
            return FarPoint.Win.Serializer.CanSerializeObject(value);
        }

        public static bool SerializeObject(object value, string name, XmlTextWriter w)
        {
            return SerializeObject(value, name, w, SpreadAssembly);
        }

        /// <summary>
        /// Writes value under name as the base serializer does; an object that saves itself
        /// (ISerializeSupport) reports through the result whether it could be written.
        /// </summary>
        public static bool SerializeObject(object value, string name, XmlTextWriter w, Assembly assembly)
        {
            ISerializeSupport support = value as ISerializeSupport;
            if (support != null)
            {
                return WritePart(value, name, w, assembly, () => support.Serialize(w));
            }
            FarPoint.Win.Serializer.SerializeObject(value, name, w, assembly);
            return true;
        }

        /// <summary>
        /// Writes value under name through the Serialize method of the interface serializeType.
        /// </summary>
        public static void SerializeObject(object value, Type serializeType, string name, XmlTextWriter w)
        {
            FarPoint.Win.Serializer.SerializeObject(value, serializeType, name, w, SpreadAssembly);
        }

        public static void SerializeObject(object value, Type serializeType, string name, XmlTextWriter w, Assembly assembly)
        {
            FarPoint.Win.Serializer.SerializeObject(value, serializeType, name, w, assembly);
        }

        public static void SerializeObject(object value, Type serializeType, string name, XmlTextWriter w, Assembly assembly, object[] args)
        {
            FarPoint.Win.Serializer.SerializeObject(value, serializeType, name, w, assembly, args);
        }

        /// <summary>
        /// Writes an object of this assembly (a scroll bar, tip appearance, status bar element...)
        /// under name, for writers that are handed on as XmlWriter; the writer is the XmlTextWriter
        /// of the save.
        /// </summary>
        public static void SerializeObjectInternal(object value, string name, XmlWriter w)
        {
            SerializeObject(value, name, (XmlTextWriter)w, SpreadAssembly);
        }

        public static object CreateObjectInstanceAndDeserialize(XmlNodeReader r, Type baseType)
        {
            return FarPoint.Win.Serializer.CreateObjectInstanceAndDeserialize(r, baseType, null, SpreadAssembly, null, null);
        }

        public static object CreateObjectInstanceAndDeserialize(XmlNodeReader r, Type baseType, Type serializeType)
        {
            return FarPoint.Win.Serializer.CreateObjectInstanceAndDeserialize(r, baseType, serializeType, SpreadAssembly, null, null);
        }

        public static object CreateObjectInstanceAndDeserialize(XmlNodeReader r, Type baseType, Type serializeType, object instance)
        {
            return FarPoint.Win.Serializer.CreateObjectInstanceAndDeserialize(r, baseType, serializeType, SpreadAssembly, instance, null);
        }

        public static object CreateObjectInstanceAndDeserialize(XmlNodeReader r, Type baseType, Type serializeType, Assembly assembly, object instance, IDeserializeInjector injector)
        {
            return FarPoint.Win.Serializer.CreateObjectInstanceAndDeserialize(r, baseType, serializeType, assembly, instance, injector);
        }

        public static XmlNodeReader ExtractNode(XmlNodeReader r)
        {
            return FarPoint.Win.Serializer.ExtractNode(r);
        }

        public static XmlNodeReader CloneNodeReader(XmlNodeReader r)
        {
            return FarPoint.Win.Serializer.CloneNodeReader(r);
        }

        public static string GetObjectXml(object value, string rootName)
        {
            return FarPoint.Win.Serializer.GetObjectXml(value, rootName, SpreadAssembly);
        }

        public static string GetObjectXml(object value, string rootName, Assembly assembly)
        {
            return FarPoint.Win.Serializer.GetObjectXml(value, rootName, assembly);
        }

        public static object LoadObjectXml(Type baseType, string xml, string rootName)
        {
            return FarPoint.Win.Serializer.LoadObjectXml(baseType, xml, rootName);
        }

        public static bool SetObjectXml(object target, string xml, string rootName)
        {
            return FarPoint.Win.Serializer.SetObjectXml(target, xml, rootName);
        }

        public static void SaveObject(object value, Type serializeType, string fileName, string rootName)
        {
            FarPoint.Win.Serializer.SaveObject(value, serializeType, fileName, rootName);
        }

        public static void SaveObject(object value, Type serializeType, Stream stream, string rootName)
        {
            FarPoint.Win.Serializer.SaveObject(value, serializeType, stream, rootName);
        }

        public static object LoadObject(Type baseType, string fileName, string rootName)
        {
            return FarPoint.Win.Serializer.LoadObject(baseType, fileName, rootName);
        }

        public static object LoadObject(Type baseType, Stream stream, string rootName)
        {
            return FarPoint.Win.Serializer.LoadObject(baseType, stream, rootName);
        }

        public static object DecodeObject(string value, Type type)
        {
            return FarPoint.Win.Serializer.DecodeObject(value, type);
        }

        public static string DefaultSerializeProp(object prop)
        {
            return FarPoint.Win.Serializer.DefaultSerializeProp(prop);
        }

        public static object DefaultDeserializeProp(object prop, string value)
        {
            return FarPoint.Win.Serializer.DefaultDeserializeProp(prop, value);
        }

        public static bool IsDefaultValue(object obj, string name, object value)
        {
            return FarPoint.Win.Serializer.IsDefaultValue(obj, name, value);
        }

        #endregion

        #region Values

        public static void SerializeString(string value, string name, XmlTextWriter w)
        {
            FarPoint.Win.Serializer.SerializeString(value, name, w);
        }

        public static string DeserializeString(XmlNodeReader r)
        {
            return FarPoint.Win.Serializer.DeserializeString(r);
        }

        public static void SerializeEnum(Enum value, string name, XmlTextWriter w)
        {
            FarPoint.Win.Serializer.SerializeEnum(value, name, w);
        }

        public static object DeserializeEnumValue(string value, Type enumType)
        {
            return FarPoint.Win.Serializer.DeserializeEnumValue(value, enumType);
        }

        public static void SerializeColor(Color value, string name, XmlTextWriter w)
        {
            FarPoint.Win.Serializer.SerializeColor(value, name, w);
        }

        public static string SerializeColorValue(Color value)
        {
            return FarPoint.Win.Serializer.SerializeColorValue(value);
        }

        public static Color DeserializeColorValue(string value)
        {
            return FarPoint.Win.Serializer.DeserializeColorValue(value);
        }

        public static void SerializeIntArray(int[] values, string name, XmlTextWriter w)
        {
            FarPoint.Win.Serializer.SerializeIntArray(values, name, w);
        }

        public static int[] DeserializeIntArray(XmlNodeReader r)
        {
            return FarPoint.Win.Serializer.DeserializeIntArray(r);
        }

        public static void SerializeStringArray(string[] values, string name, XmlTextWriter w)
        {
            FarPoint.Win.Serializer.SerializeStringArray(values, name, w);
        }

        public static void SerializeByteArray(byte[] values, string name, XmlTextWriter w)
        {
            FarPoint.Win.Serializer.SerializeByteArray(values, name, w);
        }

        public static byte[] DeserializeByteArray(XmlNodeReader r)
        {
            return FarPoint.Win.Serializer.DeserializeByteArray(r);
        }

        public static string SerializeDateValue(DateTime value)
        {
            return FarPoint.Win.Serializer.SerializeDateValue(value);
        }

        public static DateTime DeserializeDateValue(string value)
        {
            return FarPoint.Win.Serializer.DeserializeDateValue(value);
        }

        /// <summary>
        /// Writes the font under name; the writer is the XmlTextWriter of the save, also when it is
        /// handed on as XmlWriter.
        /// </summary>
        public static void SerializeFont(Font font, string name, XmlWriter w)
        {
            FarPoint.Win.Serializer.SerializeFont(font, name, (XmlTextWriter)w);
        }

        public static Font DeserializeFont(XmlNodeReader r)
        {
            return FarPoint.Win.Serializer.DeserializeFont(r);
        }

        public static void SerializeImage(Image image, string name, XmlTextWriter w)
        {
            FarPoint.Win.Serializer.SerializeImage(image, name, w);
        }

        public static Image DeserializeImage(string value)
        {
            return FarPoint.Win.Serializer.DeserializeImage(value);
        }

        public static void SerializeIcon(Icon icon, string name, XmlTextWriter w)
        {
            FarPoint.Win.Serializer.SerializeIcon(icon, name, w);
        }

        public static Icon DeserializeIcon(string value)
        {
            return FarPoint.Win.Serializer.DeserializeIcon(value);
        }

        public static int GetCalendarID(Calendar calendar, ref PropertyInfo propertyInfo)
        {
            return FarPoint.Win.Serializer.GetCalendarID(calendar, ref propertyInfo);
        }

        public static void SerializeNumberFormatInfo(NumberFormatInfo info, string name, XmlTextWriter w)
        {
            FarPoint.Win.Serializer.SerializeNumberFormatInfo(info, name, w);
        }

        public static NumberFormatInfo DeserializeNumberFormatInfo(XmlNodeReader r)
        {
            return FarPoint.Win.Serializer.DeserializeNumberFormatInfo(r);
        }

        public static void SerializeDateTimeFormatInfo(DateTimeFormatInfo info, string name, XmlTextWriter w)
        {
            FarPoint.Win.Serializer.SerializeDateTimeFormatInfo(info, name, w);
        }

        public static DateTimeFormatInfo DeserializeDateTimeFormatInfo(XmlNodeReader r)
        {
            return FarPoint.Win.Serializer.DeserializeDateTimeFormatInfo(r);
        }

        #endregion
    }
}
