/*
 * Turns typed part objects into XML and back with XmlSerializer. PartSerializer builds its
 * serializer once per instance, using a generated serializer class for known part types and a
 * reflection-based XmlSerializer otherwise. Write sends output through BooleanAttributeWriter so
 * boolean attribute values come out as 1 or 0, and Read returns an instance of the target type or
 * null, swallowing failures. For worksheets, ReadXml copies the current read context onto the
 * serializer object just before deserializing and clears it afterwards. FilePart adds loading from
 * a file path.
 */
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.Package;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;


internal class FilePart : PartSerializer
{
    public FilePart(Type type)
      : base(type)
    {
    }

    public FilePart(
      Type type,
      JalneFenRead reader,
      short sheetIndex,
      CT_Sst sharedStrings,
      ExcelOpenFlags openFlags,
      object context)
      : base(type, reader, sheetIndex, sharedStrings, openFlags, context)
    {
    }

    public FilePart(Type type, ISupportedProduct product)
      : base(type, product)
    {
    }

    public void SaveToFile(string fileName, object value)
    {
        throw new Exception(PriraLioResource.resourceManager.GetString("PriraLio.MethodNotImplemented"));
    }

    /// <summary>
    /// Returns null both when the file is missing and when Read cannot produce a target-type
    /// object, so callers cannot tell the two apart; the using block disposes the stream even if
    /// Read throws.
    /// </summary>
    public object LoadFromFile(string fileName)
    {
        object obj = null;
        if (File.Exists(fileName))
        {
            using (Stream stream = File.OpenRead(fileName))
            {
                obj = this.Read(stream);
                stream.Close();
            }
        }
        return obj;
    }
}
/// <summary>
/// Wraps XmlTextWriter so that attribute text written as exactly "true" or "false" comes out as "1"
/// or "0", while text outside attributes is unchanged. The test is on the text alone, so any
/// attribute whose value is exactly "true" is rewritten, whatever its type.
/// </summary>
internal class BooleanAttributeWriter : XmlTextWriter
{
    /// <summary>
    /// True between WriteStartAttribute and WriteEndAttribute; WriteString uses it to tell
    /// attribute values from element text.
    /// </summary>
    private bool inAttribute;

    public BooleanAttributeWriter(Stream stream, System.Text.Encoding encoding)
      : base(stream, encoding)
    {
    }

    public override void WriteStartAttribute(string prefix, string localName, string ns)
    {
        this.inAttribute = true;
        base.WriteStartAttribute(prefix, localName, ns);
    }

    public override void WriteEndAttribute()
    {
        this.inAttribute = false;
        base.WriteEndAttribute();
    }

    public override void WriteString(string text)
    {
        if (this.inAttribute)
        {
            // The comparison is exact and case-sensitive, so "True" or "1" pass through as given.
            if (text == "true")
                base.WriteString("1");
            else if (text == "false")
                base.WriteString("0");
            else
                base.WriteString(text);
        }
        else
            base.WriteString(text);
    }
}
internal class PartSerializer : SerializablePart
{
    /// <summary>
    /// These context fields are internal so ObjectModelCache can overwrite them on a cached
    /// instance before a worksheet read; ReadXml copies them onto the worksheet serializer.
    /// </summary>
    internal JalneFenRead excelReader;
    internal short sheetIndex;
    internal CT_Sst sharedStrings;
    internal ExcelOpenFlags openFlags;
    internal object context;
    private ISupportedProduct product;
    internal Type partType;
    /// <summary>
    /// Built on first access to Serializer and reused for every later Read and Write on this
    /// instance.
    /// </summary>
    private XmlSerializer serializer;

    public PartSerializer(Type type, JalneFenRead reader, short sheetIndex, CT_Sst sharedStrings, ExcelOpenFlags openFlags, object context)
      : this(type)
    {
        this.excelReader = reader;
        this.sheetIndex = sheetIndex;
        this.sharedStrings = sharedStrings;
        this.openFlags = openFlags;
        this.context = context;
        // Stays null when the reader does not implement ISupportedProduct, which keeps the
        // CT_Table branch of Serializer from choosing its generated serializer.
        this.product = reader as ISupportedProduct;
    }

    public PartSerializer(Type type)
    {
        this.partType = type;
    }

    public PartSerializer(Type type, ISupportedProduct product)
      : this(type)
    {
        this.product = product;
    }

    public Type TargetType
    {
        get
        {
            return this.partType;
        }
    }

    protected virtual void WriteXml(
      XmlSerializer xmlSerializer,
      Stream stream,
      object value,
      string prefix = null,
      string ns = null)
    {
        XmlTextWriter xmlTextWriter = new BooleanAttributeWriter(stream, System.Text.Encoding.UTF8);
        // Formatting.None writes no indentation or line breaks between elements.
        xmlTextWriter.Formatting = Formatting.None;
        // With a prefix, a single prefix-to-namespace mapping is passed, replacing the namespace
        // declarations XmlSerializer adds by default.
        if (prefix != null)
        {
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            namespaces.Add(prefix, ns);
            xmlSerializer.Serialize(xmlTextWriter, value, namespaces);
        }
        else
            xmlSerializer.Serialize(xmlTextWriter, value);
        // Only flushed, not closed, so the caller's stream stays open and usable after the XML is
        // written.
        xmlTextWriter.Flush();
    }

    protected virtual object ReadXml(XmlSerializer xmlSerializer, Stream stream)
    {
        // The worksheet serializer object is reused, so the reader, sheet index, shared strings,
        // flags, context and stream for this read are assigned onto its fields just before
        // Deserialize.
        if (xmlSerializer is Microsoft.Xml.Serialization.GeneratedAssembly.CT_WorksheetSerializer)
        {
            Microsoft.Xml.Serialization.GeneratedAssembly.CT_WorksheetSerializer worksheetSerializer = (Microsoft.Xml.Serialization.GeneratedAssembly.CT_WorksheetSerializer)xmlSerializer;
            worksheetSerializer._e = this.context;
            worksheetSerializer._d = this.openFlags;
            worksheetSerializer._b = this.sheetIndex;
            worksheetSerializer._a = this.excelReader;
            worksheetSerializer._c = this.sharedStrings;
            worksheetSerializer._f = stream;
        }
        object obj;
        try
        {
            // Any exception thrown while deserializing becomes a null result.
            obj = xmlSerializer.Deserialize(stream);
        }
        catch (Exception)
        {
            obj = null;
        }

        // Clearing the fields afterwards, also after a failed read, keeps the next read from
        // seeing this call's reader, strings or stream; the sheet index goes back to -1.
        if (xmlSerializer is Microsoft.Xml.Serialization.GeneratedAssembly.CT_WorksheetSerializer)
        {
            Microsoft.Xml.Serialization.GeneratedAssembly.CT_WorksheetSerializer worksheetSerializer = (Microsoft.Xml.Serialization.GeneratedAssembly.CT_WorksheetSerializer)xmlSerializer;
            worksheetSerializer._e = null;
            worksheetSerializer._d = ExcelOpenFlags.NoFlagsSet;
            worksheetSerializer._b = -1;
            worksheetSerializer._a = null;
            worksheetSerializer._c = null;
            worksheetSerializer._f = null;
        }
        return obj;
    }

    protected XmlSerializer Serializer
    {
        get
        {
            // The choice is made once per instance: a CT_Worksheet serializer keeps the reader
            // values passed to its constructor at first access, even if the fields above change
            // later.
            if (this.serializer == null)
            {
                if (TargetType == typeof(FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Drawing1))
                {
                    this.serializer = new Microsoft.Xml.Serialization.GeneratedAssembly.CT_Drawing1Serializer();
                }
                else
                {
                    if (TargetType == typeof(FarPoint.Excel.EntityClassLibrary.DrawingML.CT_OfficeStyleSheet))
                    {
                        this.serializer = new Microsoft.Xml.Serialization.GeneratedAssembly.CT_OfficeStyleSheetSerializer();
                        return this.serializer;
                    }
                    if (TargetType == typeof(FarPoint.Excel.EntityClassLibrary.Package.CT_Relationships))
                    {
                        this.serializer = new Microsoft.Xml.Serialization.GeneratedAssembly.CT_RelationshipsSerializer();
                        return this.serializer;
                    }
                    if (TargetType == typeof(FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Sst))
                    {
                        this.serializer = new Microsoft.Xml.Serialization.GeneratedAssembly.CT_SstSerializer();
                        return this.serializer;
                    }
                    if (TargetType == typeof(FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Stylesheet))
                    {
                        this.serializer = new Microsoft.Xml.Serialization.GeneratedAssembly.CT_StylesheetSerializer();
                        return this.serializer;
                    }
                    if (TargetType == typeof(FarPoint.Excel.EntityClassLibrary.Package.CT_Types))
                    {
                        this.serializer = new Microsoft.Xml.Serialization.GeneratedAssembly.CT_TypesSerializer();
                        return this.serializer;
                    }
                    if (TargetType == typeof(FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Workbook))
                    {
                        this.serializer = new Microsoft.Xml.Serialization.GeneratedAssembly.CT_WorkbookSerializer();
                        return this.serializer;
                    }
                    if (TargetType == typeof(FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Worksheet))
                    {
                        // Only a reader that reports SpreadWin gets a worksheet serializer built
                        // with the read context; otherwise the parameterless one is used, and
                        // ReadXml supplies that context per call.
                        bool flag = this.excelReader is ISupportedProduct && ((ISupportedProduct)this.excelReader).Product == SupportedProduct.SpreadWin;
                        if (flag)
                            this.serializer = new Microsoft.Xml.Serialization.GeneratedAssembly.CT_WorksheetSerializer(this.excelReader, this.sheetIndex, this.sharedStrings, this.openFlags, this.context, false, null);
                        else
                            this.serializer = new Microsoft.Xml.Serialization.GeneratedAssembly.CT_WorksheetSerializer();
                        return this.serializer;
                    }
                    if (TargetType == typeof(FarPoint.Excel.EntityClassLibrary.DrawingVML.CT_VMLDrawing))
                    {
                        this.serializer = new Microsoft.Xml.Serialization.GeneratedAssembly.CT_VMLDrawingSerializer();
                        return this.serializer;
                    }
                    // CT_Table gets its generated serializer only when a product is known and is
                    // Excel; otherwise it drops through to the reflection-based XmlSerializer
                    // below.
                    if (TargetType == typeof(FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Table) && this.product != null && this.product.Product == SupportedProduct.Excel)
                    {
                        this.serializer = new Microsoft.Xml.Serialization.GeneratedAssembly.CT_TableSerializer();
                        return this.serializer;
                    }
                    // Any type without a generated serializer falls back to an XmlSerializer built
                    // from the target type.
                    this.serializer = new XmlSerializer(this.TargetType);
                }
            }
            return this.serializer;
        }
    }

    public void Write(Stream stream, object value, string prefix = null, string ns = null)
    {
        // Does nothing, without error, for a null value, a null or unwritable stream, or a value
        // that is not an instance of TargetType.
        if (value == null || stream == null || !stream.CanWrite)
            return;
        XmlSerializer xmlSerializer = this.Serializer;
        if (xmlSerializer == null || !this.TargetType.IsInstanceOfType(value))
            return;
        this.WriteXml(xmlSerializer, stream, value, prefix, ns);
    }

    /// <summary>
    /// Returns null for a null or unreadable stream, a failed deserialization or a result of
    /// another type; the catch also swallows exceptions from ReadXml's own setup.
    /// </summary>
    public object Read(Stream stream)
    {
        if (stream == null || !stream.CanRead)
            return null;
        XmlSerializer xmlSerializer = this.Serializer;
        if (xmlSerializer == null)
            return null;
        try
        {
            object obj = this.ReadXml(xmlSerializer, stream);
            if (obj != null && this.TargetType.IsInstanceOfType(obj))
                return obj;
        }
        catch
        {
        }
        return null;
    }
}
