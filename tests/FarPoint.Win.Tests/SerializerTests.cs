/*
 * Round-trips values and objects through the Serializer's XML form. Write wraps whatever a
 * callback writes in a root element, and FirstChild places a node reader on the first element
 * inside that root, where the reading calls start; RoundTrip joins the two. Item takes part in two
 * saving contracts: ISerializeSupport saves its name and the local ISaveSettings saves its size.
 * The tests can therefore tell which contract a call used from which field comes back. Other tests
 * cover XML strings and files, cloned readers, number and date format settings, arrays, colors,
 * calendar ids and default-value checks.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using FarPoint.Win;
using Xunit;

public class SerializerTests
{
    /// <summary>
    /// A saving contract declared here rather than in the library. Its type is passed to the
    /// Serializer, along with the arguments for Serialize, so the Serializer calls these members
    /// instead of ISerializeSupport's.
    /// </summary>
    public interface ISaveSettings
    {
        bool Serialize(XmlTextWriter w, bool full);
        bool Deserialize(XmlNodeReader r);
    }

    /// <summary>
    /// Saves itself through ISerializeSupport (its name) and through ISaveSettings (its size).
    /// </summary>
    public class Item : ISerializeSupport, ISaveSettings
    {
        /// <summary>
        /// Starts empty, so a load that meets no Name element leaves "" rather than null.
        /// </summary>
        public string Name = "";
        public int Size;
        /// <summary>
        /// Records the flag given to the ISaveSettings save, so the test can see that the argument
        /// array reached it.
        /// </summary>
        public bool FullAsked;

        public bool Serialize(XmlTextWriter w)
        {
            Serializer.SerializeString(Name, "Name", w);
            return true;
        }

        public bool Deserialize(XmlNodeReader r)
        {
            // Reads every node the reader yields and takes the text of any Name element through
            // DeserializeString.
            while (r.Read())
            {
                if (r.NodeType == XmlNodeType.Element && r.Name == "Name")
                {
                    Name = Serializer.DeserializeString(r);
                }
            }
            return true;
        }

        bool ISaveSettings.Serialize(XmlTextWriter w, bool full)
        {
            FullAsked = full;
            w.WriteElementString("Size", Size.ToString(CultureInfo.InvariantCulture));
            return true;
        }

        bool ISaveSettings.Deserialize(XmlNodeReader r)
        {
            while (r.Read())
            {
                if (r.NodeType == XmlNodeType.Element && r.Name == "Size")
                {
                    // Steps from the Size element onto its text node, whose Value holds the number
                    // written in invariant form.
                    r.Read();
                    Size = int.Parse(r.Value, CultureInfo.InvariantCulture);
                }
            }
            return true;
        }
    }

    private class Replace : IDeserializeInjector
    {
        public object Preprocess(object value)
        {
            // Swaps any created Item for a new one with size 99. The test can then see that the
            // loaded name landed on the replacement.
            return value is Item ? new Item { Size = 99 } : value;
        }
    }

    private static string Write(Action<XmlTextWriter> write)
    {
        StringWriter sw = new StringWriter(CultureInfo.InvariantCulture);
        XmlTextWriter w = new XmlTextWriter(sw);
        w.WriteStartElement("root");
        write(w);
        w.WriteEndElement();
        // Flushes so any buffered output reaches the StringWriter before its text is taken.
        w.Flush();
        return sw.ToString();
    }

    /// <summary>
    /// A reader on the first child element of the root of xml.
    /// </summary>
    private static XmlNodeReader FirstChild(string xml)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xml);
        XmlNodeReader r = new XmlNodeReader(doc.DocumentElement);
        // The first Read lands on the root element itself. The loop then skips whitespace and
        // other nodes until the first child element, or until the input ends.
        r.Read();
        while (r.Read() && r.NodeType != XmlNodeType.Element)
        {
        }
        return r;
    }

    private static object RoundTrip(object value)
    {
        // The value is written as an element named Data and read back with object as the base
        // type, so any class is accepted.
        string xml = Write(w => Serializer.SerializeObject(value, "Data", w));
        return Serializer.CreateObjectInstanceAndDeserialize(FirstChild(xml), typeof(object));
    }

    [Fact]
    public void PlainValuesComeBackWithTheirType()
    {
        DateTime date = new DateTime(2021, 3, 4, 5, 6, 7, DateTimeKind.Unspecified);
        object[] values = { "text with  spaces ", 12, 3.25, 0.1f, 1.5m, true, 'x', (long)-7, date, TimeSpan.FromMinutes(90),
            ContentAlignment.MiddleRight, Color.FromArgb(10, 20, 30, 40), Color.Red, new Point(3, 4), new Size(5, 6), Guid.NewGuid() };
        foreach (object value in values)
        {
            object back = RoundTrip(value);
            // The type is compared as well as the value, so for example 0.1f must not come back as
            // a double, nor 12 as a long.
            Assert.Equal(value.GetType(), back.GetType());
            Assert.Equal(value, back);
        }
        using (Font font = new Font(FontFamily.GenericSansSerif, 11.5f, FontStyle.Bold))
        {
            // Only the font's size and style are checked.
            Font back = (Font)RoundTrip(font);
            Assert.Equal(font.Size, back.Size);
            Assert.Equal(font.Style, back.Style);
        }
        Assert.Null(RoundTrip(null));

        // Serializable values with no text form are written encoded.
        int[] numbers = { 4, 5, 6 };
        // An int array has no text form, so it is written with encoded="true", and it still reads
        // back as an equal array.
        Assert.Contains("encoded=\"true\"", Write(w => Serializer.SerializeObject(numbers, "Data", w)));
        Assert.Equal(numbers, (int[])RoundTrip(numbers));
        // Decoding the encoded array as a string, which it is not, returns null instead of
        // throwing.
        Assert.Null(Serializer.DecodeObject(Serializer.EncodeObject(numbers), typeof(string)));
        // CanSerializeObject is true for an int but false for null and for a Label.
        Assert.True(Serializer.CanSerializeObject(5));
        Assert.False(Serializer.CanSerializeObject(null));
        using (Label label = new Label())
        {
            Assert.False(Serializer.CanSerializeObject(label));
        }
    }

    [Fact]
    public void ObjectsAreCreatedByClassAndLoadedThroughTheNamedInterface()
    {
        Item item = new Item { Name = "first", Size = 7 };
        string xml = Write(w =>
        {
            Serializer.SerializeObject(item, "Plain", w);
            // This overload names ISaveSettings as the contract to call and passes the writer and
            // true as its arguments, which sets FullAsked.
            Serializer.SerializeObject(item, typeof(ISaveSettings), "Settings", w, typeof(SerializerTests).Assembly, new object[] { w, true });
        });
        Assert.True(item.FullAsked);
        // The class attribute uses the runtime name with '+' for the nested type, and no assembly
        // attribute is written.
        Assert.Contains("class=\"SerializerTests+Item\"", xml);
        Assert.DoesNotContain("assembly=", xml);

        XmlNodeReader r = FirstChild(xml);
        // Loading through ISerializeSupport restores only the name, so the size stays 0.
        Item plain = (Item)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISerializeSupport));
        Assert.Equal("first", plain.Name);
        Assert.Equal(0, plain.Size);
        // The reader is now on the next element.
        Assert.Equal("Settings", r.Name);
        // Loading the second element through ISaveSettings restores the size and leaves Name at
        // its empty default.
        Item settings = (Item)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Item), typeof(ISaveSettings));
        Assert.Equal(7, settings.Size);
        Assert.Equal("", settings.Name);

        // Loading into a given instance, and an injector replacing the created object.
        Item target = new Item();
        // When given a target, the loader fills that same instance and returns it instead of
        // creating a new one.
        Assert.Same(target, Serializer.CreateObjectInstanceAndDeserialize(FirstChild(xml), typeof(Item), null, target));
        Assert.Equal("first", target.Name);
        // The injector's replacement keeps its size of 99 and also receives the loaded name.
        Item injected = (Item)Serializer.CreateObjectInstanceAndDeserialize(FirstChild(xml), typeof(Item), null, typeof(SerializerTests).Assembly, null, new Replace());
        Assert.Equal(99, injected.Size);
        Assert.Equal("first", injected.Name);

        // A class that is not the base type asked for gives nothing.
        Assert.Null(Serializer.CreateObjectInstanceAndDeserialize(FirstChild(xml), typeof(IBorder)));
    }

    [Fact]
    public void ObjectXmlFilesAndClonedReaders()
    {
        Item item = new Item { Name = "in xml" };
        // GetObjectXml returns a whole XML string under the given root. LoadObjectXml with another
        // root name gives null, and SetObjectXml loads into an existing object and reports
        // success.
        string xml = Serializer.GetObjectXml(item, "root");
        Item copy = (Item)Serializer.LoadObjectXml(typeof(Item), xml, "root");
        Assert.Equal("in xml", copy.Name);
        Assert.Null(Serializer.LoadObjectXml(typeof(Item), xml, "other"));
        Item target = new Item();
        Assert.True(Serializer.SetObjectXml(target, xml, "root"));
        Assert.Equal("in xml", target.Name);

        // The temporary file is deleted in finally, even if saving or loading fails.
        string file = Path.GetTempFileName();
        try
        {
            Serializer.SaveObject(item, typeof(ISerializeSupport), file, "Saved");
            Assert.Equal("in xml", ((Item)Serializer.LoadObject(typeof(Item), file, "Saved")).Name);
        }
        finally
        {
            File.Delete(file);
        }

        XmlNodeReader r = FirstChild(Write(w => { w.WriteElementString("A", "1"); w.WriteElementString("B", "2"); }));
        // Reading through the clone must not move r, so the original still sits on A and can be
        // read again through a second clone.
        XmlNodeReader clone = Serializer.CloneNodeReader(r);
        Assert.Equal("A", r.Name);
        Assert.Equal("A", clone.Name);
        Assert.Equal("1", Serializer.DeserializeString(clone));
        // The reader itself has not moved: it can be cloned and read again.
        Assert.Equal("1", Serializer.DeserializeString(Serializer.CloneNodeReader(r)));
        Assert.Equal("A", r.Name);
    }

    [Fact]
    public void FormatSettingsArraysDatesAndDefaults()
    {
        // The format objects are cloned because the invariant culture's own are read-only. The
        // changed separator, the group sizes 3 and 2, the currency symbol and the day names show
        // that each field is carried, not only the defaults.
        NumberFormatInfo number = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
        number.NumberDecimalSeparator = ",";
        number.NumberGroupSizes = new[] { 3, 2 };
        number.CurrencySymbol = "€";
        DateTimeFormatInfo date = (DateTimeFormatInfo)CultureInfo.InvariantCulture.DateTimeFormat.Clone();
        date.ShortDatePattern = "dd.MM.yyyy";
        date.DayNames = new[] { "So", "Mo", "Di", "Mi", "Do", "Fr", "Sa" };
        string xml = Write(w =>
        {
            Serializer.SerializeNumberFormatInfo(number, "NumberFormatInfo", w);
            Serializer.SerializeDateTimeFormatInfo(date, "DateTimeFormatInfo", w);
            Serializer.SerializeStringArray(new[] { "a", "", "c" }, "Strings", w);
            Serializer.SerializeByteArray(new byte[] { 1, 2, 250 }, "Bytes", w);
        });
        XmlNodeReader r = FirstChild(xml);
        // ExtractNode hands the format reader its own element and moves r on, which the following
        // reads of the next elements rely on.
        NumberFormatInfo n = Serializer.DeserializeNumberFormatInfo(Serializer.ExtractNode(r));
        Assert.Equal(",", n.NumberDecimalSeparator);
        Assert.Equal(new[] { 3, 2 }, n.NumberGroupSizes);
        Assert.Equal("€", n.CurrencySymbol);
        DateTimeFormatInfo d = Serializer.DeserializeDateTimeFormatInfo(Serializer.ExtractNode(r));
        Assert.Equal("dd.MM.yyyy", d.ShortDatePattern);
        Assert.Equal("Di", d.DayNames[2]);
        // The empty middle string must come back as "", and the byte 250 checks a value above 127.
        Assert.Equal(new[] { "a", "", "c" }, Serializer.DeserializeStringArray(r));
        Assert.Equal(new byte[] { 1, 2, 250 }, Serializer.DeserializeByteArray(r));

        DateTime when = new DateTime(2020, 2, 29, 23, 59, 58, DateTimeKind.Utc);
        // A leap-day UTC time must read back equal after SerializeDateValue and
        // DeserializeDateValue.
        Assert.Equal(when, Serializer.DeserializeDateValue(Serializer.SerializeDateValue(when)));
        // Color text is # followed by alpha, red, green and blue as two hex digits each: 10, 20,
        // 30, 40 gives 0A 14 1E 28.
        Assert.Equal("#0A141E28", Serializer.SerializeColorValue(Color.FromArgb(10, 20, 30, 40)));

        PropertyInfo cache = null;
        // The same cache variable, starting null, is passed to every call.
        Assert.Equal(1, Serializer.GetCalendarID(new GregorianCalendar(), ref cache));
        Assert.Equal(3, Serializer.GetCalendarID(new JapaneseCalendar(), ref cache));
        Assert.Equal(7, Serializer.GetCalendarID(new ThaiBuddhistCalendar(), ref cache));

        // DefaultSerializeProp writes false as "False". DefaultDeserializeProp parses text to the
        // type of its first argument, so false with "True" gives bool true, and 1f with "2.5"
        // gives 2.5f.
        Assert.Equal("False", Serializer.DefaultSerializeProp(false));
        Assert.Equal(true, Serializer.DefaultDeserializeProp(false, "True"));
        Assert.Equal(2.5f, Serializer.DefaultDeserializeProp(1f, "2.5"));
        using (Button button = new Button())
        {
            // IsDefaultValue is true only when the value equals the property's default on that
            // object. It is false for a property the object does not have.
            Assert.True(Serializer.IsDefaultValue(button, "TabStop", true));
            Assert.False(Serializer.IsDefaultValue(button, "TabStop", false));
            Assert.False(Serializer.IsDefaultValue(button, "NoSuchProperty", 1));
        }
    }
}
