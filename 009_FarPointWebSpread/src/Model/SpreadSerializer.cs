/*
 * Saves and loads the object passed as spread as XML, and moves rectangular ranges of a SheetView
 * to and from delimited text. XML saving either hands the whole object to Serializer or writes a
 * hand-built "Spread" root holding only its data. XML loading finds the first top-level "Spread"
 * node and passes it to the object's ISerializeSupport.Deserialize. Text export runs GetRangeText,
 * which calls _GetClip for each header, data and footer line; text import runs SplitRows, then
 * SplitCells on each row, then writes each cell into the data models. Both splitters share
 * GetDelimiterIndexes and RemoveEmbeddedDelimiters, and the class keeps no state between calls.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using System.ComponentModel.Design;
using System.Resources;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread.Model
{
    /// <summary>
    /// Every member is static and there are no fields, so calls share nothing; the text loaders
    /// instead change the passed SheetView's data and style models in place, growing row and column
    /// counts as needed.
    /// </summary>
    public class SpreadSerializer
    {
        /// <summary>
        /// Save Spread object to XML file
        /// </summary>
        /// <param name="spread"></param>
        /// <param name="fileName"></param>
        /// <param name="dataOnly"></param>
        /// <returns></returns>
        public static bool SaveXml(RalraNo spread, string fileName, bool dataOnly)
        {
            bool rv = false;
            try
            {
                // FileMode.Create creates the file, or truncates an existing one, before anything
                // is written; the stream overload does the writing and this method closes the file
                // after that call returns.
                Stream s = System.IO.File.Open(fileName, System.IO.FileMode.Create);
                // The stream overload either returns true or throws, so rv is true whenever the
                // close below runs.
                rv = SaveXml(spread, s, dataOnly);
                s.Close();
                return rv;
            }
            catch (Exception e)
            {
                // Errors raised through reflection arrive wrapped in TargetInvocationException;
                // this loop unwraps layer after layer until it reaches another exception type or a
                // wrapper with no inner exception, and that exception is thrown in place of the
                // wrapper.
                while (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                throw e;
            }

        }

        /// <summary>
        /// Save Spread object to XML Stream
        /// </summary>
        /// <param name="spread"></param>
        /// <param name="stream"></param>
        /// <param name="dataOnly"></param>
        /// <returns></returns>
        public static bool SaveXml(RalraNo spread, Stream stream, bool dataOnly)
        {
            // Checked up front so a missing stream fails with an ArgumentNullException naming the
            // parameter, before any XML is started.
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            // Output is UTF-8 with two-space indentation; the writer is flushed in finally but
            // never closed, which leaves the caller's stream open and positioned after the
            // document.
            XmlTextWriter w = new XmlTextWriter(stream, Encoding.UTF8);
            w.Formatting = Formatting.Indented;
            w.Indentation = 2;
            // WriteStartDocument emits the XML declaration, so the root element that OpenXml looks
            // for is a sibling after it rather than the first node.
            w.WriteStartDocument();
            try
            {
                // With dataOnly the root is written by hand: a "Spread" element whose class
                // attribute holds the runtime type's full name, then only the sheet data under a
                // "Data" child, instead of the full property graph.
                if (dataOnly)
                {
                    w.WriteStartElement("Spread");
                    w.WriteAttributeString("class", spread.GetType().FullName);
                    // check if the class is not in this assembly
                    if (spread.GetType().Assembly != Assembly.GetExecutingAssembly())
                    {
                        // Types from this assembly are identified by class name alone; a type from
                        // any other assembly also gets that assembly's short name.
                        w.WriteAttributeString("assembly", spread.GetType().Assembly.GetName().Name);
                    }
                    w.WriteComment("Data Section - This section contains the sheet data.");
                    Serializer.SerializeData(spread, "Data", w);

                    w.WriteEndElement();
                }
                else
                {
                    // The whole object graph goes through Serializer under a root named "Spread",
                    // with this assembly passed to SerializeObject.
                    Serializer.SerializeObject(spread, "Spread", w, Assembly.GetExecutingAssembly());
                }

                // WriteEndDocument closes any elements still open, so both branches end with a
                // complete document.
                w.WriteEndDocument();

            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                throw e;
            }
            finally
            {
                // Flush runs on success and on failure, so whatever was written before an
                // exception still reaches the stream.
                w.Flush();
            }
            // Success is reported as true; every failure surfaces as an exception instead of a
            // false result.
            return true;

        }

        /// <summary>
        /// Open Spread object from XML file.
        /// </summary>
        /// <param name="spread"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool OpenXml(RalraNo spread, string fileName)
        {
            XmlDocument d = new XmlDocument();
            // With no resolver, external resources that the document refers to, such as a DTD, are
            // not fetched while loading.
            d.XmlResolver = null;
            try
            {
                // Load parses the whole file into memory; I/O and parse errors pass through the
                // bare throw below with their stack trace intact.
                d.Load(fileName);
            }
            catch (Exception)
            {
                throw;
            }

            // Only top-level siblings are scanned, and the name test is exact and case-sensitive;
            // the XML declaration (named "xml") and comments are stepped over, and n ends up null
            // when no "Spread" root exists.
            XmlNode n = d.FirstChild;
            while (n != null)
            {
                if (n.Name.Equals("Spread"))
                    break;
                n = n.NextSibling;
            }
            try
            {
                if (n != null)
                {
                    // The object must implement ISerializeSupport or the cast throws
                    // InvalidCastException; the reader is positioned on the "Spread" node, and
                    // Deserialize decides the result.
                    return ((ISerializeSupport)spread).Deserialize(new XmlNodeReader(n));
                }
                else
                {
                    // A well-formed file without a "Spread" root yields false rather than an
                    // exception, and the object is left untouched.
                    return false;
                }
            }
            catch (Exception e)
            {
                // As in the save paths, reflection wrappers are stripped so callers see the
                // innermost error.
                while (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                throw e;
            }

        }

        /// <summary>
        /// Open Spread object from XML stream
        /// </summary>
        /// <param name="spread"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static bool OpenXml(RalraNo spread, System.IO.Stream stream)
        {
            XmlDocument d = new XmlDocument();
            d.XmlResolver = null;
            try
            {
                // Load reads from the stream's current position to its end and leaves the stream
                // open for the caller.
                d.Load(stream);
            }
            catch (Exception)
            {
                throw;
            }

            // Same top-level scan for an element named exactly "Spread" as in the file overload.
            XmlNode n = d.FirstChild;
            while (n != null)
            {
                if (n.Name.Equals("Spread"))
                    break;
                n = n.NextSibling;
            }
            if (n != null)
            {
                bool retval = false;
                try
                {
                    // The result of Deserialize is returned unchanged; only exceptions are
                    // unwrapped.
                    retval = ((ISerializeSupport)spread).Deserialize(new XmlNodeReader(n));
                }
                catch (Exception e)
                {

                    while (e is TargetInvocationException && e.InnerException != null)
                    {
                        e = e.InnerException;
                    }
                    throw e;
                }
                return retval;
            }
            // No "Spread" root was found, so nothing is deserialized and false is returned.
            return false;
        }

        /// <summary>
        /// Writes one property value to w: AxisInfo and Appearance as child elements built from
        /// their property tables, SortIndicator as one named element, and any other
        /// ISerializeSupport through Serializer; values of other types write nothing. A null name
        /// writes the children straight into the element already open, which is how the recursive
        /// call below flattens nested values.
        /// </summary>
        internal static void CustomSerializeProp(XmlTextWriter w, string name, object o)
        {
            Hashtable properties = null;
            int defaultCount = 0;
            int count = 0;
            if (o is AxisInfo || o is Appearance)
            {
                if (o is AxisInfo)
                {
                    properties = ((AxisInfo)o).GetObjectData();
                }
                else if (o is Appearance)
                {
                    properties = ((Appearance)o).GetObjectDataInternal(false);
                    // For Appearance the copy loop starts at index 1, so the first entry of the
                    // copied arrays is not written, and more than one entry is needed before any
                    // output occurs.
                    defaultCount = 1;
                }

                if (properties != null)
                {
                    count = properties.Count;

                    // When the table has no entries beyond the skipped ones, not even the wrapper
                    // element is written, so such an object leaves no element at all.
                    if (count > defaultCount)
                    {
                        string[] keys = new string[count];
                        object[] values = new object[count];
                        // Keys and Values of the same unchanged Hashtable enumerate in the same
                        // order, so keys[i] is the name for values[i].
                        properties.Keys.CopyTo(keys, 0);
                        properties.Values.CopyTo(values, 0);
                        // A null name, as in the recursive call, writes the child elements into
                        // whatever element is already open.
                        if (name != null)
                        {
                            w.WriteStartElement(name);
                        }
                        for (int i = defaultCount; i < count; i++)
                        {
                            // DefaultSerializeProp returns a string for values it can write as
                            // text; a null result sends the value back through this method with no
                            // name, so the properties of a nested AxisInfo or Appearance land
                            // among their siblings without a wrapper.
                            string s = Serializer.DefaultSerializeProp(values[i]);
                            if (s == null)
                                CustomSerializeProp(w, null, values[i]);
                            else
                                w.WriteElementString(keys[i], s);

                        }
                        if (name != null)
                        {
                            w.WriteEndElement();
                        }
                    }
                }
            }
            else if (o is SortIndicator)
            {
                // Each enum member is written by its name under the fixed element "SortIndicator",
                // ignoring the name argument; a value outside the three cases writes nothing.
                switch (((SortIndicator)o))
                {
                    case SortIndicator.Ascending:
                        w.WriteElementString("SortIndicator", "Ascending");
                        break;
                    case SortIndicator.Descending:
                        w.WriteElementString("SortIndicator", "Descending");
                        break;
                    case SortIndicator.None:
                        w.WriteElementString("SortIndicator", "None");
                        break;
                }
            }
            else if (o is ISerializeSupport)
            {
                // Other ISerializeSupport objects are serialized whole under name, with this
                // assembly passed on.
                Serializer.SerializeObject(o, name, w, Assembly.GetExecutingAssembly());
            }
        }

        /// <summary>
        /// Rebuilds an Appearance from the reader by pairing each element's name with the text that
        /// follows it, until the closing "Appearance" element; for any other prop type the reader
        /// is not touched and true is returned.
        /// </summary>
        internal static bool CustomDeserializeProp(object prop, XmlNodeReader r)
        {
            String name = null;
            if (prop is Appearance)
            {
                Hashtable properties = new Hashtable();
                while (r.Read())
                {

                    switch (r.NodeType)
                    {
                        case XmlNodeType.Element:
                            // The most recent element name is remembered so that the next text
                            // node can be stored under it.
                            name = r.Name;
                            break;
                        case XmlNodeType.Text:
                            // Empty elements produce no text node and so add no entry; a repeated
                            // element name makes Hashtable.Add throw ArgumentException.
                            properties.Add(name, r.Value);
                            break;
                        case XmlNodeType.EndElement:
                            // Only the end tag named "Appearance" applies the collected values and
                            // stops the read; end tags of the property elements just continue the
                            // loop.
                            if (r.Name.Equals("Appearance"))
                            {
                                ((Appearance)prop).SetObjectData(properties, false);
                                return true;
                            }
                            break;
                    }

                }
            }
            // Reached when prop is not an Appearance, or when the reader runs out before the
            // closing tag; in that case the collected values are never applied, but true is still
            // returned.
            return true;

        }

        /// <summary>
        /// Returns the start offset of every occurrence of delimiter in data, in ascending order,
        /// or null when either string is null or empty or nothing matches. Each search resumes one
        /// character after the last hit, so overlapping matches are all reported: "a,,b" with ","
        /// gives 1 and 2, and "aaa" with "aa" gives 0 and 1.
        /// </summary>
        private static SparseArray GetDelimiterIndexes(string data, string delimiter)
        {
            SparseArray delimiterIndexes = null;
            int index = 0;
            int foundIndex = 0;
            int searchIndex = 0;
            if ((data != null) && (data.Length > 0) && (delimiter != null) && (delimiter.Length > 0))
            {
                delimiterIndexes = new SparseArray();
                int dataLength = data.Length;
                int delimiterLength = delimiter.Length;
                // The loop stops once IndexOf fails, or once searchIndex passes the last offset
                // where the whole delimiter still fits (dataLength - delimiterLength).
                while ((foundIndex >= 0) && (searchIndex <= (dataLength - delimiterLength)))
                {
                    foundIndex = data.IndexOf(delimiter, searchIndex);
                    if (foundIndex != -1)
                    {
                        // Length is raised by one before each store, which keeps it one past the
                        // last filled slot.
                        delimiterIndexes.Length += 1;
                        delimiterIndexes[index++] = foundIndex;
                        searchIndex = foundIndex + 1;
                    }
                }
            }
            // An allocated but empty array is also turned into null, so callers only need the null
            // test to detect that there are no delimiters.
            if ((delimiterIndexes != null) && (delimiterIndexes.Length > 0))
            {
                return delimiterIndexes;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Drops from indexes each delimiter hit that is really part of a longer embed string
        /// containing that delimiter, such as a row or column delimiter whose characters include
        /// the cell delimiter. Nothing happens when any argument is null or empty, or when embed
        /// does not contain delimiter.
        /// </summary>
        private static void RemoveEmbeddedDelimiters(SparseArray indexes, string delimiter, string embed, string data)
        {
            int dataLength = (data != null) ? data.Length : 0;
            int embedLength = (embed != null) ? embed.Length : 0;
            int delimiterLength = (delimiter != null) ? delimiter.Length : 0;

            if ((indexes != null) && (dataLength > 0) && (embedLength > 0) && (delimiterLength > 0))
            {
                int subIndex, index;

                // newIndex is where delimiter sits inside embed, so a hit at offset p belongs to
                // an embed starting at p - newIndex. Example: delimiter "|" and embed "||" give
                // newIndex 0, and a hit at 3 is removed when the two characters from offset 3 are
                // "||".
                int newIndex = embed.IndexOf(delimiter);
                if (newIndex >= 0)
                {
                    index = 0;
                    while (index < indexes.Length)
                    {
                        subIndex = (int)indexes[index] - newIndex;
                        // subIndex must be above 0, so an embed that would start at offset 0 never
                        // matches and that hit stays; near the end Math.Min shortens the compared
                        // text, which then cannot equal embed.
                        if (subIndex > 0 && data.Substring(subIndex, Math.Min(embedLength, dataLength - subIndex)).Equals(embed))
                        {
                            // After a removal the same slot holds the next hit, so index only
                            // advances when nothing was removed.
                            indexes.RemoveRange(index, 1);
                        }
                        else
                        {
                            index++;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Cuts data into row strings at row delimiters that lie outside quoted cells, leaving
        /// quotes and doubled quotes in place for SplitCells to handle on each row. It first
        /// collects cell-delimiter positions and prunes them into opening and closing pairs, then
        /// collects row-delimiter positions, drops those inside a pair, and slices the text between
        /// the rest. data must not be null; with no row delimiter the whole text comes back as one
        /// row.
        /// </summary>
        internal static string[] SplitRows(String data, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            int length = data.Length;
            SparseArray cellDelimiterIndexes;
            SparseArray rowDelimiterIndexes;

            int properCellIndex = 0;
            int j = 0;
            int cellDelimiterLength = 0;
            int columnDelimiterLength = 0;
            int rowDelimiterLength = 0;

            // Null or empty delimiters keep a length of 0, which turns off the comparisons that
            // use that length further down.
            if ((rowDelimiter != null) && (rowDelimiter.Length > 0))
            {
                rowDelimiterLength = rowDelimiter.Length;
            }
            if ((columnDelimiter != null) && (columnDelimiter.Length > 0))
            {
                columnDelimiterLength = columnDelimiter.Length;
            }
            if ((cellDelimiter != null) && (cellDelimiter.Length > 0))
            {
                cellDelimiterLength = cellDelimiter.Length;
            }

            //step 1 - Get embedded information
            //search embedded Cell information
            cellDelimiterIndexes = GetDelimiterIndexes(data, cellDelimiter);

            //look for embedded or not with in cell
            RemoveEmbeddedDelimiters(cellDelimiterIndexes, cellDelimiter, rowDelimiter, data);
            // Quote hits that belong to the row delimiter (previous call) or to the column
            // delimiter string are discarded before pairing begins.
            RemoveEmbeddedDelimiters(cellDelimiterIndexes, cellDelimiter, columnDelimiter, data);

            if (cellDelimiterIndexes != null)
            {

                //merge found cellDelimiterIndexes
                for (properCellIndex = 0; properCellIndex <= (cellDelimiterIndexes.Length - 4); properCellIndex += 2)
                {
                    // A closing quote directly followed by the next opening quote is a doubled,
                    // escaped quote, so both hits are removed and the pair stretches across it.
                    // Example: the six characters "a""b" give hits 0, 2, 3 and 5; 2 + 1 == 3, so 2
                    // and 3 go and the pair becomes 0 and 5. The outer loop steps by two and needs
                    // at least four hits.
                    while ((properCellIndex < (cellDelimiterIndexes.Length - 2))
                            && (((int)cellDelimiterIndexes[properCellIndex + 1]) + cellDelimiterLength)
                            == ((int)cellDelimiterIndexes[properCellIndex + 2]))
                    {
                        cellDelimiterIndexes.RemoveRange(properCellIndex + 1, 2);
                    }
                }

                // startOrEnd records which slot parity, 0 or 1, currently marks an opening quote;
                // every removal flips it, so the hits after a dropped one still alternate open,
                // close, open.
                int startOrEnd = 0;
                bool On = true;

                int m;
                for (properCellIndex = 0; properCellIndex < cellDelimiterIndexes.Length; properCellIndex++)
                {
                    if (startOrEnd == 0)
                    {
                        On = true;
                    }

                    // Each hit is tested in turn: too close to the start, an opener not preceded
                    // by a delimiter, or a closer not followed by one; after a removal
                    // properCellIndex is stepped back, so the next hit, now in the same slot, is
                    // tested too.
                    m = (int)cellDelimiterIndexes[properCellIndex];


                    // A hit past 0 but nearer the start than one column-delimiter length cannot
                    // have a full column delimiter before it, so it is dropped; with a
                    // one-character delimiter such as a tab this case never occurs.
                    if (m > 0 && m < columnDelimiterLength)
                    {
                        cellDelimiterIndexes.RemoveRange(properCellIndex--, 1);
                        startOrEnd = 1 - startOrEnd;
                    }
                    else
                        //delimiter quotes found and index position is an odd or even set number
                        if (m > 0 && properCellIndex % 2 == startOrEnd && ((m < columnDelimiterLength || !data.Substring(m - columnDelimiterLength, columnDelimiterLength).Equals(columnDelimiter)) && (m < rowDelimiterLength || !data.Substring(m - rowDelimiterLength, rowDelimiterLength).Equals(rowDelimiter)))
                        )
                    {
                        //If the delimiter found and it isn't a column or row delimiter then it is an embedded cell delimiter
                        cellDelimiterIndexes.RemoveRange(properCellIndex--, 1);
                        // The hit was dropped because, in an opening slot, it neither starts the
                        // text nor follows a column or row delimiter, so it sits inside a value:
                        // in ab"c the quote at 2 follows b and is discarded.
                        startOrEnd = 1 - startOrEnd;
                    }
                    else
                    {
                        //delimiter quotes found, but it is an unmatched quote
                        if (On && (m < length - cellDelimiterLength && properCellIndex % 2 == 1 - startOrEnd && m < length - cellDelimiterLength - columnDelimiterLength && !data.Substring(m + cellDelimiterLength, columnDelimiterLength).Equals(columnDelimiter) && m < length - cellDelimiterLength - rowDelimiterLength && !data.Substring(m + cellDelimiterLength, rowDelimiterLength).Equals(rowDelimiter)))
                        {
                            // A closing-slot quote that is not followed by a column or row
                            // delimiter lies inside a value and is dropped; a quote near the end
                            // of data fails the length tests and is kept, so a final closing quote
                            // survives.
                            cellDelimiterIndexes.RemoveRange(properCellIndex--, 1);
                            startOrEnd = 1 - startOrEnd;
                        }
                    }
                }
            }


            // Pull out the row seperators and split on those.
            rowDelimiterIndexes = GetDelimiterIndexes(data, rowDelimiter);
            // Row hits that are part of the column or cell delimiter strings are discarded, in the
            // same way as the quote hits above.
            RemoveEmbeddedDelimiters(rowDelimiterIndexes, rowDelimiter, columnDelimiter, data);
            RemoveEmbeddedDelimiters(rowDelimiterIndexes, rowDelimiter, cellDelimiter, data);
            // With no usable row delimiter the result is a single row holding all of data, quotes
            // included.
            if (rowDelimiterIndexes == null)
            {
                return new String[] { 
                    data
                };
            }

            if (cellDelimiterIndexes != null)
            {
                //Make sure we are not using row delimiters that occur in-between cell delimiters
                for (properCellIndex = 0; properCellIndex < (cellDelimiterIndexes.Length - 1); properCellIndex += 2)
                {
                    j = 0;
                    while (j < rowDelimiterIndexes.Length)
                    {
                        // A row hit inside a quote pair belongs to the value. Example: row hits 2
                        // and 5, quote hits 3, 8, 10 and 12; for j = 1, 3 < 5 < 8, j > 0, 3
                        // differs from row hit 2, another pair follows and 5 differs from 10, so
                        // the row break at 5 is removed and the one at 2 stays.
                        if ((((int)cellDelimiterIndexes[properCellIndex] < (int)rowDelimiterIndexes[j]))
                                && (j > 0)
                                && ((int)cellDelimiterIndexes[properCellIndex] != (int)rowDelimiterIndexes[j - 1])
                                && ((int)rowDelimiterIndexes[j] < (int)cellDelimiterIndexes[properCellIndex + 1])
                                && (properCellIndex < (cellDelimiterIndexes.Length - 2))
                                && ((int)rowDelimiterIndexes[j] != (int)cellDelimiterIndexes[properCellIndex + 2]))
                                
                        {
                            rowDelimiterIndexes.RemoveRange(j, 1);
                        }
                        else
                        {
                            ++j;
                        }
                    }
                }
            }

            // One slot per kept row delimiter, plus one for the text after the last delimiter.
            String[] rowStrings = new String[rowDelimiterIndexes.Length + 1];

            j = 0;
            // Each segment ends at a row hit and j jumps past the whole delimiter: with CRLF rows,
            // a CRLF b CRLF has hits 1 and 4, giving "a" then "b", and j ends at 6.
            for (properCellIndex = 0; (properCellIndex < rowDelimiterIndexes.Length) && (j < data.Length); properCellIndex++)
            {
                rowStrings[properCellIndex] = data.Substring(j, ((int)rowDelimiterIndexes[properCellIndex]) - j);
                j = ((int)rowDelimiterIndexes[properCellIndex]) + rowDelimiterLength;
            }

            // Text after the last delimiter becomes the final row; when data ended with the
            // delimiter there is none, and the array is cut by one so there is no empty trailing
            // row, which makes the example above return just "a" and "b".
            if (properCellIndex < rowStrings.Length)
            {
                if ((length - j) > 0)
                {
                    rowStrings[properCellIndex] = data.Substring(j, (length - j));
                }
                else
                {
                    String[] newRowStrings = new string[rowStrings.Length - 1];

                    System.Array.Copy(rowStrings, 0, newRowStrings, 0, rowStrings.Length - 1);

                    return newRowStrings;
                }
            }
            return rowStrings;

        }

        /// <summary>
        /// Cuts one row string into cell values at column delimiters outside quoted cells. Unlike
        /// SplitRows it rewrites data while pairing quotes, turning each doubled quote into one,
        /// and it strips one surrounding quote pair from every cell that has one. data must not be
        /// null; text with no column delimiter comes back as a single cell.
        /// </summary>
        internal static String[] SplitCells(String data, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            int length = data.Length;
            SparseArray cellDelimiterIndexes;
            SparseArray columnDelimiterIndexes;

            int cellIndex = 0;
            int columnIndex = 0;
            int cellDelimiterLength = 0;
            int columnDelimiterLength = 0;
            int rowDelimiterLength = 0;
            int index;
            int deltaIndex;
            String[] columnStrings;
            System.Text.StringBuilder buffer = new System.Text.StringBuilder();

            if ((rowDelimiter != null) && (rowDelimiter.Length > 0))
            {
                rowDelimiterLength = rowDelimiter.Length;
            }
            if ((columnDelimiter != null) && (columnDelimiter.Length > 0))
            {
                columnDelimiterLength = columnDelimiter.Length;
            }
            if ((cellDelimiter != null) && (cellDelimiter.Length > 0))
            {
                cellDelimiterLength = cellDelimiter.Length;
            }

            //step 1 - Get embedded information
            //search embedded Cell information
            cellDelimiterIndexes = GetDelimiterIndexes(data, cellDelimiter);

            //look for embedded or not with in cell
            RemoveEmbeddedDelimiters(cellDelimiterIndexes, cellDelimiter, rowDelimiter, data);
            // Quote hits inside the row or column delimiter strings are removed before pairing, as
            // in SplitRows.
            RemoveEmbeddedDelimiters(cellDelimiterIndexes, cellDelimiter, columnDelimiter, data);

            if (cellDelimiterIndexes != null)
            {
                //merge found cellDelimiterIndexes
                for (cellIndex = 0; cellIndex <= (cellDelimiterIndexes.Length - 4); cellIndex += 2)
                {
                    // A closing quote directly followed by the next opening quote marks an escaped
                    // quote; this time the text itself is changed as well as the list of hits.
                    while ((cellIndex < (cellDelimiterIndexes.Length - 2))
                            && (((int)cellDelimiterIndexes[cellIndex + 1]) + cellDelimiterLength)
                            == ((int)cellDelimiterIndexes[cellIndex + 2]))
                    {
                        deltaIndex = (int)cellDelimiterIndexes[cellIndex + 1];
                        index = (int)cellDelimiterIndexes[cellIndex + 2];

                        // data becomes everything before the closing quote plus everything from
                        // the next quote on, which deletes exactly one delimiter: the six
                        // characters "a""b" with hits 0, 2, 3 and 5 become the five characters
                        // "a"b, and length drops by one.
                        buffer.Remove(0, buffer.Length);
                        buffer.Append(data.Substring(0, deltaIndex));
                        buffer.Append(data.Substring(index, length - index));
                        data = buffer.ToString();
                        length -= cellDelimiterLength;

                        // The two merged hits are removed, and each later hit shifts left by one
                        // delimiter length to match the shorter text, so 5 becomes 4 and the pair
                        // is 0 and 4.
                        cellDelimiterIndexes.RemoveRange(cellIndex + 1, 2);
                        index = cellIndex + 1;
                        while (index < cellDelimiterIndexes.Length)
                        {
                            cellDelimiterIndexes[index] = (int)((int)cellDelimiterIndexes[index] - cellDelimiterLength);
                            index++;
                        }
                    }
                }
            }

            //step2 - Get Delimitter indexes
            columnDelimiterIndexes = GetDelimiterIndexes(data, columnDelimiter);


            //step3 - Merge found delimitter indexes
            // Make sure we are not using row delimiters that occur in-between cell delimiters
            RemoveEmbeddedDelimiters(columnDelimiterIndexes, columnDelimiter, rowDelimiter, data);
            // Column hits belonging to the row or cell delimiter strings are discarded; the search
            // ran on the rewritten data, so these offsets agree with the quote hits.
            RemoveEmbeddedDelimiters(columnDelimiterIndexes, columnDelimiter, cellDelimiter, data);

            if ((columnDelimiterIndexes != null) && (cellDelimiterIndexes != null))
            {
                // Any column delimiter strictly between a pair's opening and closing quote belongs
                // to the value. Example: quote, a, tab, b, quote, tab, c has quotes at 0 and 4 and
                // tabs at 2 and 5; the tab at 2 is removed, giving the cells a-tab-b and c.
                for (cellIndex = 0; cellIndex < (cellDelimiterIndexes.Length - 1); cellIndex += 2)
                {
                    columnIndex = 0;
                    while (columnIndex < columnDelimiterIndexes.Length)
                    {
                        if (((int)cellDelimiterIndexes[cellIndex] < (int)columnDelimiterIndexes[columnIndex])
                                && ((int)columnDelimiterIndexes[columnIndex] < (int)cellDelimiterIndexes[cellIndex + 1])
                                )
                        {
                            columnDelimiterIndexes.RemoveRange(columnIndex, 1);
                        }
                        else
                        {
                            columnIndex++;
                        }
                    }
                }
            }

            //step4 - Post process these found indexes
            int status = 0;
            int foundIndex;
            bool On = true;

            if (cellDelimiterIndexes != null)
            {
                for (cellIndex = 0; cellIndex < cellDelimiterIndexes.Length; cellIndex++)
                {
                    if (status == 0)
                    {
                        On = true;
                    }
                    foundIndex = (int)cellDelimiterIndexes[cellIndex];

                    // delimiter found but it is an invalidated column delimiter
                    if (foundIndex > 0 && foundIndex < columnDelimiterLength)
                    {
                        cellDelimiterIndexes.RemoveRange(cellIndex--, 1);
                        status = 1 - status;
                    }
                    else
                        //delimiter quotes found and index position is an odd or even set number
                        if (foundIndex > 0 && cellIndex % 2 == status && ((foundIndex < columnDelimiterLength || !data.Substring(foundIndex - columnDelimiterLength, columnDelimiterLength).Equals(columnDelimiter)) && (foundIndex < rowDelimiterLength || !data.Substring(foundIndex - rowDelimiterLength, rowDelimiterLength).Equals(rowDelimiter)))
                        )
                    {
                        //If the delimiter found and it isn't a column or row delimiter then it is an embedded cell delimiter
                        cellDelimiterIndexes.RemoveRange(cellIndex--, 1);
                        status = 1 - status;
                    }
                    else
                    {
                        //delimiter quotes found, but it is an unmatched quote
                        if (On && (foundIndex < length - cellDelimiterLength && cellIndex % 2 == 1 - status && foundIndex < length - cellDelimiterLength - columnDelimiterLength && !data.Substring(foundIndex + cellDelimiterLength, columnDelimiterLength).Equals(columnDelimiter) && foundIndex < length - cellDelimiterLength - rowDelimiterLength && !data.Substring(foundIndex + cellDelimiterLength, rowDelimiterLength).Equals(rowDelimiter)))
                        {
                            cellDelimiterIndexes.RemoveRange(cellIndex--, 1);
                            status = 1 - status;
                        }
                    }
                }
            }

            //No column dilimiters found
            if (columnDelimiterIndexes == null)
            {
                //In case the entire text string is surounded with cell delimiters strip them out and return.
                buffer.Remove(0, buffer.Length);

                // A single cell loses one surrounding quote pair only when it is longer than two
                // delimiters, so "x" becomes x, while a cell that is just two quotes is kept as
                // those two characters.
                if ((cellDelimiterLength > 0) && (data.StartsWith(cellDelimiter)) && (data.EndsWith(cellDelimiter)) && (length > (cellDelimiterLength * 2)))
                {
                    buffer.Append(data.Substring(cellDelimiterLength, (length - (cellDelimiterLength * 2))));
                }
                else
                {
                    buffer.Append(data);
                }
                return new String[] { buffer.ToString() };


            }
            else
            {
                //break the data around the delimiter indexes                
                columnStrings = new String[columnDelimiterIndexes.Length + 1];
                // One slot per kept column delimiter, plus one for the text after the last
                // delimiter.
                int columnCount = columnStrings.Length;

                cellIndex = 0;
                columnIndex = 0;
                for (; columnIndex < columnDelimiterIndexes.Length && cellIndex < data.Length; columnIndex++)
                {
                    // Each cell runs from cellIndex up to the next column hit.
                    columnStrings[columnIndex] = data.Substring(cellIndex, ((int)columnDelimiterIndexes[columnIndex]) - cellIndex);
                    //strip off from cell delimiters if necessary
                    if (cellDelimiter != null && columnStrings[columnIndex].Length > (cellDelimiterLength * 2) && columnStrings[columnIndex].StartsWith(cellDelimiter) && columnStrings[columnIndex].EndsWith(cellDelimiter)
                    )
                    {
                        // Only one outer quote pair is stripped, and only from cells longer than
                        // two delimiters; doubled quotes were already collapsed above, so no
                        // further unescaping happens here.
                        columnStrings[columnIndex] = columnStrings[columnIndex].Substring(cellDelimiterLength, columnStrings[columnIndex].Length - 2 * cellDelimiterLength);
                    }
                    // The next cell starts just past the whole column delimiter.
                    cellIndex = ((int)columnDelimiterIndexes[columnIndex]) + columnDelimiterLength;
                }
                if (columnIndex < columnCount)
                {
                    // The text after the last column hit is always a cell, and it is empty when
                    // the row ends with a delimiter: a followed by a tab gives "a" and "".
                    columnStrings[columnIndex] = data.Substring(cellIndex, (length - cellIndex));
                    //strip off from cell delimiters if necessary
                    if (cellDelimiter != null && columnStrings[columnIndex].Length > (cellDelimiterLength * 2) && columnStrings[columnIndex].StartsWith(cellDelimiter) && columnStrings[columnIndex].EndsWith(cellDelimiter)
                    )
                    {
                        columnStrings[columnIndex] = columnStrings[columnIndex].Substring(cellDelimiterLength, columnStrings[columnIndex].Length - 2 * cellDelimiterLength);
                    }
                }
                return columnStrings;
            }

        }

        /// <summary>
        /// Shorthand that exports values only, passing false for formulas.
        /// </summary>
        internal static System.String _GetClip(SheetView sheetView,
                int row, int column, int rowCount, int columnCount,
                bool unformatted, bool rowHeader, bool columnHeader, bool columnFooter,
                string rowDelimiter, string columnDelimiter, string cellDelimiter,
                bool forceCellDelimiter)
        {
            return _GetClip(sheetView, row, column, rowCount, columnCount,
                    unformatted, rowHeader, columnHeader, columnFooter,
                    rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, false);
        }

        /// <summary>
        /// Builds delimited text for the view rectangle starting at (row, column) from one area,
        /// chosen by the flags: rowHeader first, then columnHeader, then columnFooter, otherwise
        /// the data area. Each cell gives its formula as =text, its formatted or raw value, or
        /// nothing when empty; cells are separated by the column delimiter, and every row, the last
        /// included, ends with the row delimiter.
        /// </summary>
        internal static System.String _GetClip(SheetView sheetView,
                int row, int column, int rowCount, int columnCount,
                 bool unformatted, bool rowHeader, bool columnHeader, bool columnFooter,
                 string rowDelimiter, string columnDelimiter, string cellDelimiter,
                 bool forceCellDelimiter, bool formulas)
        {
            System.Text.StringBuilder @buffer = new System.Text.StringBuilder();
            StyleInfo info = new StyleInfo();
            int i, j;
            int modelRow, modelColumn;
            ISheetDataModel model;
            ISheetStyleModel styleModel;
            System.Object @value;
            String data;
            String expr = null;
            IDataSourceSupport ds = null;
            IExpressionSupport expSupport = null;
            // Column header row whose text comes from GetColumnLabel for bound columns; -1 is
            // mapped to the last header row, for example 1 when there are two header rows.
            int colTextIndex = sheetView.ColumnHeaderAutoTextIndex;

            if (colTextIndex == -1)
                colTextIndex = sheetView.ColumnHeaderRowCount - 1;

            if (rowHeader)
            {
                model = sheetView.RowHeaderDataModel;
                // When unformatted, the style model stays null; it is only read in the formatting
                // step, which the same flag skips.
                styleModel = unformatted ? null : sheetView.RowHeaderStyleModel;
            }
            else if (columnHeader)
            {
                model = sheetView.ColumnHeaderDataModel;
                styleModel = unformatted ? null : sheetView.ColumnHeaderStyleModel;
            }
            else if (columnFooter)
            {
                model = sheetView.ColumnFooterDataModel;
                styleModel = unformatted ? null : sheetView.ColumnFooterStyleModel;
            }
            else
            {
                model = sheetView.DataModel;
                styleModel = unformatted ? null : sheetView.StyleModel;
            }

            // Binding is checked on the main data model whichever area is exported, and a bound
            // model without a DataSource counts as unbound.
            if (sheetView.DataModel is IDataSourceSupport)
            {
                ds = (IDataSourceSupport)sheetView.DataModel;
            }
            if (ds != null && ds.DataSource == null)
                ds = null;
            // Formula text is fetched only when asked for and the chosen model supports
            // expressions; otherwise expr stays null for every cell.
            if (formulas)
                expSupport = model as IExpressionSupport;

            // -1 means the whole sheet in that direction: start at 0 and use the sheet's full
            // RowCount or ColumnCount, ignoring the count passed in.
            if (row == -1)
            {
                row = 0;
                rowCount = sheetView.RowCount;
            }
            if (column == -1)
            {
                column = 0;
                columnCount = sheetView.ColumnCount;
            }
            for (i = row; i < (row + rowCount); i++)
            {
                for (j = column; j < (column + columnCount); j++)
                {
                    // Row headers share the data area's rows, so only the row is mapped from view
                    // to model; header and footer rows are their own, so only the column is
                    // mapped; data cells map both.
                    if (rowHeader)
                    {
                        modelRow = sheetView.GetModelRowFromViewRow(i);
                        modelColumn = j;
                    }
                    else if (columnHeader || columnFooter)
                    {
                        modelRow = i;
                        modelColumn = sheetView.GetModelColumnFromViewColumn(j);
                    }
                    else
                    {
                        modelRow = sheetView.GetModelRowFromViewRow(i);
                        modelColumn = sheetView.GetModelColumnFromViewColumn(j);
                    }

                    if (expSupport != null)
                    {
                        expr = expSupport.GetFormula(modelRow, modelColumn);
                    }


                    // For bound columns the label row uses GetColumnLabel with view coordinates,
                    // footers take their value from SpreadColumnFooter with the view row and model
                    // column, and all other cells read the model directly.
                    if (columnHeader && ds != null && i == colTextIndex && ds.IsColumnBound(modelColumn))
                    {
                        @value = sheetView.GetColumnLabel(i, j);
                    }
                    else if (columnFooter)
                    {
                        @value = SpreadColumnFooter.GetColumnFooterValue(sheetView, i, modelColumn, unformatted);
                    }
                    else
                    {
                        @value = model.GetValue(modelRow, modelColumn);
                    }

                    // A cell with neither a value nor a formula adds no text, but it still gets
                    // its column delimiter below, so later cells keep their positions.
                    if ((@value != null) || (expr != null))
                    {

                        if (expr != null)
                        {
                            // A formula takes precedence over the value and is written with a
                            // leading =, and it skips formatting and quote wrapping.
                            data = '=' + expr;
                        }
                        else
                        {
                            data = @value.ToString();
                        }
                        // Format
                        if (!unformatted && expr == null)
                        {
                            // The view row modulo AltRowCount picks the alternating-row style;
                            // when a formatter is found, its text replaces ToString of the raw
                            // value.
                            styleModel.GetCompositeInfo(modelRow, modelColumn, i % styleModel.AltRowCount, info);
                            if (info.Formatter != null)
                            {
                                data = info.Formatter.Format(@value);
                            }
                        }
                        // Build
                        if (data != null)
                        {
                            if (cellDelimiter != null && cellDelimiter.Length > 0)
                            {
                                // Embedded quotes are escaped by doubling before any wrapping,
                                // formulas included. Example with a quote delimiter: the text 5" x
                                // becomes 5"" x, and since it now contains a quote it is wrapped
                                // as "5"" x".
                                data = data.Replace(cellDelimiter, cellDelimiter + cellDelimiter);
                                //Escape embedded quotes
                                if (expr == null)
                                {
                                    // Plain values are wrapped only when forced or when they
                                    // contain a cell, column or row delimiter, so that SplitCells
                                    // reads each one back as a single cell.
                                    if (forceCellDelimiter || data.IndexOf(cellDelimiter) != -1 ||
                                            (columnDelimiter != null && data.IndexOf(columnDelimiter) != -1) ||
                                            (rowDelimiter != null && data.IndexOf(rowDelimiter) != -1))
                                    {
                                        data = cellDelimiter + data + cellDelimiter;
                                    }
                                }

                            }
                            @buffer.Append(data);
                        }
                    }
                    // && binds tighter than ||, so data cells get a delimiter after every column
                    // but the last, while row header cells also get one after the last, letting
                    // header text run straight into the data cells that GetRangeText appends next.
                    if (rowHeader && (j <= (column + columnCount - 1)) ||
                        (j < (column + columnCount - 1)))
                    {
                        if (columnDelimiter != null && columnDelimiter.Length > 0)
                        {
                            @buffer.Append(columnDelimiter);
                        }
                    }
                }

                // Every row, the last one included, ends with the row delimiter when one is given.
                if (rowDelimiter != null && rowDelimiter.Length > 0)
                {
                    @buffer.Append(rowDelimiter);
                }
            }

            return @buffer.ToString();
        }

        /// <summary>
        /// Shorthand that pastes without formula handling, passing false for formulas.
        /// </summary>
        internal static void _SetClip(SheetView sheetView,
            int row, int column, int rowCount, int columnCount,
             bool unformatted, bool rowHeader, bool columnHeader, bool columnFooter,
            String value, string rowDelimiter, string columnDelimiter, string cellDelimiter,
            bool expandrows, bool expandcolumns, bool forceValues)
        {
            _SetClip(sheetView, row, column, rowCount, columnCount,
                 unformatted, rowHeader, columnHeader, columnFooter,
                value, rowDelimiter, columnDelimiter, cellDelimiter,
                expandrows, expandcolumns, forceValues, false);
        }

        /// <summary>
        /// Pastes delimited text into the view rectangle starting at (row, column) of one area,
        /// chosen by the same flag order as _GetClip. Text rows and cells come from SplitRows and
        /// SplitCells; each cell is parsed by its formatter unless unformatted, empty strings
        /// become null, and cells that are locked on a protected sheet are skipped. A null value
        /// changes nothing.
        /// </summary>
        internal static void _SetClip(SheetView sheetView,
                int row, int column, int rowCount, int columnCount,
                 bool unformatted, bool rowHeader, bool columnHeader, bool columnFooter,
                String value, string rowDelimiter, string columnDelimiter, string cellDelimiter,
                bool expandrows, bool expandcolumns, bool forceValues, bool formulas)
        {
            StyleInfo info = new StyleInfo();
            String[] rows, columns;
            String @string;
            String expr;
            int i, j, k, l, m, n;
            ISheetDataModel model;
            ISheetStyleModel styleModel;
            System.Object @vobject = null;
            String pattern = null;
            IFormatProvider culture = null;

            if (value == null) 
                return;

            // The style model is always taken, even when unformatted, because the lock check below
            // needs each cell's composite style.
            if (rowHeader) 
            {
                model = sheetView.RowHeaderDataModel;
                styleModel = sheetView.RowHeaderStyleModel;
            } 
            else if (columnHeader) 
            {
                model = sheetView.ColumnHeaderDataModel;
                styleModel = sheetView.ColumnHeaderStyleModel;
            }
            else if (columnFooter)
            {
                model = sheetView.ColumnFooterDataModel;
                styleModel = sheetView.ColumnFooterStyleModel;
            }
            else
            {
                model = sheetView.DataModel;
                styleModel = sheetView.StyleModel;
            }

            rows = SplitRows(value, rowDelimiter, columnDelimiter, cellDelimiter);
            // i walks the text rows and m the view rows; without expandrows the paste stops after
            // rowCount rows even when more text remains.
            for (i = 0, m = row; i < rows.Length && (expandrows || m < row + rowCount); ++i, ++m)
            {
                columns = SplitCells(rows[i], rowDelimiter, columnDelimiter, cellDelimiter);
                // j is the view column and n the text cell; without expandcolumns, cells beyond
                // columnCount are ignored.
                for (j = column, n = 0; n < columns.Length && (expandcolumns || j < column + columnCount) ; j++, n++)
                {
                    @string = columns[n];
                    
                    if (formulas)
                    {
                        // With formulas on, a cell starting with = is a formula whose text is the
                        // rest; a lone = gives an empty formula text.
                        if (@string != null && @string.StartsWith("="))
                        {
                            expr = @string.Substring(1);
                        }
                        else
                        {
                            expr = null;
                        }
                    }
                    else
                    {
                        expr = null;
                    }
                    if (rowHeader)
                    {
                        k = sheetView.GetModelRowFromViewRow(m);
                        l = j;
                    }
                    else if (columnHeader || columnFooter)
                    {
                        k = m;
                        l = sheetView.GetModelColumnFromViewColumn(j);
                    } else 
                    {
                        k = sheetView.GetModelRowFromViewRow(m);
                        l = sheetView.GetModelColumnFromViewColumn(j);
                    }

                    // adjust headers
                    if (expandcolumns)
                        if (j == model.ColumnCount) 
                        {
                            model.ColumnCount = j + 1;
                        }
                    if (expandrows)
                        if (m == model.RowCount) 
                        {
                            model.RowCount = m + 1;
                        }
                    
                    // The style lookup runs for every cell, because Locked decides whether the
                    // cell may be written.
                    styleModel.GetCompositeInfo(k, l, m % styleModel.AltRowCount, info);

                    // A cell is written when it is unlocked or when the sheet is not protected.
                    if (!info.Locked || !(sheetView.Protect))
                    {
                        if (expr == null)
                        {
                            if (!unformatted)
                            {
                                if (info.Formatter != null)
                                {
                                    // The formatter turns the text into a typed value, and without
                                    // one the raw string is stored; when both the formatter and
                                    // the style model support parse formats, the pattern and
                                    // culture are read here and put back on the cell after it is
                                    // stored.
                                    @vobject = (System.Object)(info.Formatter.Parse(@string));
                                }
                                else
                                {
                                    @vobject = (System.Object)(@string);
                                }

                                // get parse format
                                if (info.Formatter is IParseFormatSupport && styleModel is IParseFormatSupport)
                                {
                                    ((IParseFormatSupport)info.Formatter).GetParseFormat(-1, -1, ref pattern, ref culture);
                                }

                            }
                            else
                            {
                                // Unformatted pastes store the text unchanged.
                                @vobject = (System.Object)(@string);
                            }
                        }
                        else
                        {
                            // For formula cells vobject holds the full text with its =, and that
                            // text is what SetValue stores when the model lacks
                            // IExpressionSupport.
                            @vobject = (System.Object)(@string);
                        }

                        if (!formulas || expr == null)
                        {
                            // An empty string, whether raw or returned by Parse, becomes null, so
                            // pasting an empty cell clears it; formula cells are exempt.
                            if (((System.Object)"").Equals((System.Object)@vobject))
                            {
                                @vobject = (System.Object)null;
                            }
                        }
                        // Errors from storing one cell are caught and dropped, so the rest of the
                        // block is still pasted.
                        try
                        {
                            // Formulas go through SetFormula only when the model supports it;
                            // otherwise the else branch stores the text as a plain value.
                            if (expr != null && model is IExpressionSupport)
                            {
                                ((IExpressionSupport)model).SetFormula(k, l, expr);
                            }
                            else
                            {
                                // After the value is stored, the parse pattern and culture read
                                // above are set on the style model for this model cell when
                                // formatting is on.
                                model.SetValue(k, l, @vobject);

                                // set the parse format
                                if (!unformatted && info.Formatter is IParseFormatSupport && styleModel is IParseFormatSupport)
                                {
                                    ((IParseFormatSupport)styleModel).SetParseFormat(k, l, pattern, culture);
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the text from GetRangeText to fileName in the given encoding, replacing any
        /// existing file (append is false), and closes the writer afterwards. Returns true on
        /// success; any failure propagates.
        /// </summary>
        internal static bool SaveTextFileRange(SheetView sheetView,
                int row, int column, int rowCount, int columnCount,
                string fileName, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter,
                string rowDelimiter, string columnDelimiter, string cellDelimiter, bool forceCellDelimiter,
                Encoding encoding, bool formulas)
        {
            try
            {

                // An encoding with a preamble, such as Encoding.UTF8, writes its byte-order mark
                // at the start of the file.
                StreamWriter writer = new StreamWriter(fileName, false, encoding);
                writer.Write(GetRangeText(sheetView, row, column, rowCount, columnCount,
                        unformatted, includeHeaders, includeFooter,
                        rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, formulas));
                writer.Close();
                writer.Dispose();

            }
            catch (Exception)
            {
                throw;
            }
            return true;
        }

        /// <summary>
        /// Same text as the file overload, written to the caller's stream at its current position.
        /// </summary>
        internal static bool SaveTextFileRange(SheetView sheetView,
                int row, int column, int rowCount, int columnCount,
                Stream stream, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter,
                string rowDelimiter, string columnDelimiter, string cellDelimiter, bool forceCellDelimiter,
                Encoding encoding, bool formulas)
        {
            try
            {
                StreamWriter writer = new StreamWriter(stream, encoding);
                writer.Write(GetRangeText(sheetView, row, column, rowCount, columnCount,
                        unformatted, includeHeaders, includeFooter,
                        rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, formulas));
                // The writer is flushed but neither closed nor disposed, so the caller's stream
                // stays open after the text is written.
                writer.Flush();

            }
            catch (Exception)
            {
                throw;
            }
            return true;
        }

        /// <summary>
        /// Assembles the exported text for a range: optional custom column header rows first, then
        /// each data row, optionally prefixed by its row header cells, then optional footer rows.
        /// The range may first shrink to the data model's non-empty extent and then widen again
        /// where headers or footers hold content; every line comes from _GetClip.
        /// </summary>
        internal static String GetRangeText(SheetView sheetView,
            int row, int column, int rowCount, int columnCount,
            bool unformatted, IncludeHeaders includeHeaders, bool includeFooter,
            string rowDelimiter, string columnDelimiter, string cellDelimiter, bool forceCellDelimiter,
            bool formulas)
        {
            System.Text.StringBuilder @buffer = new System.Text.StringBuilder();
            // Only the three CustomOnly values turn header export on; any other IncludeHeaders
            // value exports no headers.
            bool customColumnHeaders = (includeHeaders == IncludeHeaders.ColumnHeadersCustomOnly);
            bool customRowHeaders = (includeHeaders == IncludeHeaders.RowHeadersCustomOnly);
            bool bothCustomOnly = (includeHeaders == IncludeHeaders.BothCustomOnly);
            int i, j;
            String val;
            StyleInfo si = new StyleInfo();
            int tempRowCount;
            int tempColumnCount;

            // Null delimiters default to a tab between cells, CRLF between rows and a double quote
            // around cells, the same defaults LoadTextFile applies.
            if (columnDelimiter == null)
            {
                columnDelimiter = "\t";
            }
            if (rowDelimiter == null)
            {
                rowDelimiter = "\r\n";
            }
            if (cellDelimiter == null)
            {
                cellDelimiter = "\"";
            }
            if (bothCustomOnly)
            {
                customColumnHeaders = customRowHeaders = true;
            }

            // The requested counts are kept so that header and footer content can widen the range
            // back up to them after trimming.
            tempRowCount = rowCount;
            tempColumnCount = columnCount;

            // When the data model tracks its used extent, the range shrinks to it. Example: row 2,
            // rowCount 100 and NonEmptyRowCount 10 give rowCount 8; a start past the used area
            // gives a count of zero or less and no data rows.
            if (sheetView.DataModel is INonEmptyCells)
            {
                rowCount = Math.Min(rowCount, ((INonEmptyCells)(sheetView.DataModel)).NonEmptyRowCount - row);
                columnCount = Math.Min(columnCount, ((INonEmptyCells)(sheetView.DataModel)).NonEmptyColumnCount - column);
            }

            // Header cells beyond the trimmed width widen it again, limited by the requested width
            // and the sheet's ColumnCount. Example: column 0, 10 requested, trimmed to 4, and a
            // header value in view column 6 give columnCount 7.
            if (customColumnHeaders)
            {
                for (i = 0; i < sheetView.ColumnHeaderDataModel.RowCount; i++)
                {
                    for (j = column + columnCount; j < (column + tempColumnCount) && j < sheetView.ColumnCount; j++)
                    {
                        if ((sheetView.ColumnHeaderDataModel.GetValue(i, sheetView.GetModelColumnFromViewColumn(j)) != null)
                                && (j + 1 - column > columnCount))
                        {
                            columnCount = j + 1 - column;
                        }
                        // With formulas on, a header formula widens the range just as a value
                        // does.
                        if (formulas && sheetView.ColumnHeaderDataModel is IExpressionSupport
                                && ((IExpressionSupport)(sheetView.ColumnHeaderDataModel)).GetFormula(i, sheetView.GetModelColumnFromViewColumn(j)) != null
                                && (j + 1 - column > columnCount))
                        {
                            columnCount = j + 1 - column;
                        }
                    }
                }
            }

            // Row header content below the trimmed rows lengthens the range the same way, scanning
            // every row header column.
            if (customRowHeaders)
            {
                for (j = 0; j < sheetView.RowHeaderDataModel.ColumnCount; j++)
                {

                    for (i = row + rowCount; i < (row + tempRowCount) && i < sheetView.RowCount; i++)
                    {
                        if ((sheetView.RowHeaderDataModel.GetValue(sheetView.GetModelRowFromViewRow(i), j) != null)
                                && (i + 1 - row > rowCount))
                        {
                            rowCount = i + 1 - row;
                        }
                        if (formulas && sheetView.RowHeaderDataModel is IExpressionSupport
                                && ((IExpressionSupport)(sheetView.RowHeaderDataModel)).GetFormula(sheetView.GetModelRowFromViewRow(i), j) != null
                                && (i + 1 - row > rowCount))
                        {
                            rowCount = i + 1 - row;
                        }
                    }
                }
            }

            // Footer cells with values or formulas widen the columns in the same way as the
            // headers.
            if (includeFooter)
            {
                for (i = 0; i < sheetView.ColumnFooterDataModel.RowCount; i++)
                {
                    for (j = column + columnCount; j < (column + tempColumnCount) && j < sheetView.ColumnCount; j++)
                    {
                        if ((sheetView.ColumnFooterDataModel.GetValue(i, sheetView.GetModelColumnFromViewColumn(j)) != null)
                                && (j + 1 - column > columnCount))
                        {
                            columnCount = j + 1 - column;
                        }
                        if (formulas && sheetView.ColumnFooterDataModel is IExpressionSupport
                                && ((IExpressionSupport)(sheetView.ColumnFooterDataModel)).GetFormula(i, sheetView.GetModelColumnFromViewColumn(j)) != null
                                && (j + 1 - column > columnCount))
                        {
                            columnCount = j + 1 - column;
                        }
                    }
                }
            }

            if (customColumnHeaders)
            {
                for (i = 0; i < sheetView.ColumnHeaderDataModel.RowCount; i++)
                {
                    if (customRowHeaders)
                    {
                        // The corner above the row headers gets one empty cell per row header
                        // column, so that header text lines up with the data columns below it.
                        if (columnDelimiter != null && columnDelimiter.Length > 0)
                        {
                            for (j = 0; j < sheetView.RowHeaderDataModel.ColumnCount; j++)
                            {
                                @buffer.Append(columnDelimiter);
                            }
                        }
                    }
                    // Header row i is exported from view column column across columnCount columns
                    // and ends with its own row delimiter.
                    @buffer.Append(_GetClip(sheetView, i, column, 1, columnCount,
                            unformatted, false, true, false,
                            rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, formulas));
                }
            }

            for (i = row; i < (row + rowCount); i++)
            {
                if (customRowHeaders)
                {
                    // _GetClip ends the row header text with a trailing column delimiter and a row
                    // delimiter; the row delimiter is cut off at its last occurrence so the data
                    // cells continue on the same line.
                    val = _GetClip(sheetView, i, 0, 1, sheetView.RowHeaderDataModel.ColumnCount,
                            unformatted, true, false, false,
                            rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, formulas);
                    int li = val.LastIndexOf(rowDelimiter);
                    val = val.Remove(li, (val.Length - li));
                    @buffer.Append(val);
                    //Remove any rowDelimiters inserted by _getClip for non-custom row headers and insert a columnDelimiter
                }
                // The data cells of view row i follow, with the row delimiter that ends the line.
                @buffer.Append(_GetClip(sheetView, i, column, 1, columnCount,
                        unformatted, false, false, false,
                        rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, formulas));
            }
            if (includeFooter)
            {
                for (i = 0; i < sheetView.ColumnFooterDataModel.RowCount; i++)
                {
                    // Footer lines get the same corner padding as header lines when row headers
                    // are included.
                    if (customRowHeaders)
                    {
                        if (columnDelimiter != null && columnDelimiter.Length > 0)
                        {
                            for (j = 0; j < sheetView.RowHeaderDataModel.ColumnCount; j++)
                            {
                                @buffer.Append(columnDelimiter);
                            }
                        }
                    }
                    @buffer.Append(_GetClip(sheetView, i, column, 1, columnCount,
                            unformatted, false, false, true,
                            rowDelimiter, columnDelimiter, cellDelimiter, forceCellDelimiter, formulas));
                }
            }
            return @buffer.ToString();
        }

        /// <summary>
        /// Loads from a file without footer rows by forwarding with includeFooter false.
        /// </summary>
        public static void LoadTextFile(SheetView sheetView,
            string fileName, bool unformatted, IncludeHeaders includeHeaders,
            string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
           LoadTextFile(sheetView, fileName, unformatted, includeHeaders, false,
                    rowDelimiter, columnDelimiter, cellDelimiter);
        }

        public static void LoadTextFile(SheetView sheetView,
                string fileName, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter,
                string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            // Code page 0 asks for the platform's default encoding.
            LoadTextFile(sheetView, fileName, unformatted, includeHeaders, includeFooter,
               rowDelimiter, columnDelimiter, cellDelimiter, Encoding.GetEncoding(0));
        }

        public static void LoadTextFile(SheetView sheetView,
            string fileName, bool unformatted, IncludeHeaders includeHeaders,
            string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
        {
            LoadTextFile(sheetView, fileName, unformatted, includeHeaders, false,
                   rowDelimiter, columnDelimiter, cellDelimiter, encoding);
        }

        public static void LoadTextFile(SheetView sheetView,
                string fileName, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter,
                string rowDelimiter, string columnDelimiter, string cellDelimiter, Encoding encoding)
        {

            // File loads default to loadFormulas false, so cells that start with = are stored as
            // text.
            LoadTextFile(sheetView, fileName, unformatted, includeHeaders, includeFooter,
                  rowDelimiter, columnDelimiter, cellDelimiter, encoding, false);
        }

        public static void LoadTextFile(SheetView sheetView,
            string fileName, bool unformatted, IncludeHeaders includeHeaders,
            string rowDelimiter, string columnDelimiter, string cellDelimiter,
            Encoding encoding, bool loadFormulas)
        {
            LoadTextFile(sheetView, fileName, unformatted, includeHeaders, false,
                    rowDelimiter, columnDelimiter, cellDelimiter, encoding, loadFormulas);
        }

        public static void LoadTextFile(SheetView sheetView,
                string fileName, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter,
                string rowDelimiter, string columnDelimiter, string cellDelimiter,
                Encoding encoding, bool loadFormulas)
        {
            try
            {
                // The whole file is read into one string before parsing; the reader is closed once
                // the load succeeds.
                StreamReader reader = new StreamReader(fileName, encoding);
                LoadTextFile(sheetView, unformatted, includeHeaders, includeFooter,
                        rowDelimiter, columnDelimiter, cellDelimiter, reader.ReadToEnd(), loadFormulas);
                reader.Close();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public static void LoadTextFile(SheetView sheetView,
                Stream stream, bool unformatted, IncludeHeaders includeHeaders,
                string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            LoadTextFile(sheetView, stream, unformatted, includeHeaders, false,
                     rowDelimiter, columnDelimiter, cellDelimiter);
        }

        public static void LoadTextFile(SheetView sheetView,
                Stream stream, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter,
                string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            LoadTextFile(sheetView, stream, unformatted, includeHeaders, includeFooter,
                    rowDelimiter, columnDelimiter, cellDelimiter, Encoding.GetEncoding(0));
        }

        public static void LoadTextFile(SheetView sheetView,
                Stream stream, bool unformatted,
                IncludeHeaders includeHeaders, string rowDelimiter, string columnDelimiter, string cellDelimiter,
                Encoding encoding)
        {
            LoadTextFile(sheetView, stream, unformatted, includeHeaders, false,
                   rowDelimiter, columnDelimiter, cellDelimiter, encoding);
        }

        public static void LoadTextFile(SheetView sheetView,
                Stream stream, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter,
                string rowDelimiter, string columnDelimiter, string cellDelimiter,
                Encoding encoding)
        {

            // Unlike the file overloads, this stream path passes true, so cells that start with =
            // are loaded as formulas.
            LoadTextFile(sheetView, stream, unformatted, includeHeaders, includeFooter,
                 rowDelimiter, columnDelimiter, cellDelimiter, encoding, true);
        }

        public static void LoadTextFile(SheetView sheetView,
            Stream stream, bool unformatted, IncludeHeaders includeHeaders,
            string rowDelimiter, string columnDelimiter, string cellDelimiter,
            Encoding encoding, bool loadFormulas)
        {
            LoadTextFile(sheetView, stream, unformatted, includeHeaders, false,
                   rowDelimiter, columnDelimiter, cellDelimiter, encoding, loadFormulas);
        }

        public static void LoadTextFile(SheetView sheetView,
                Stream stream, bool unformatted, IncludeHeaders includeHeaders, bool includeFooter,
                string rowDelimiter, string columnDelimiter, string cellDelimiter,
                Encoding encoding, bool loadFormulas)
        {
            try
            {
                // ReadToEnd consumes the rest of the stream, and closing the reader also closes
                // the caller's stream.
                StreamReader reader = new StreamReader(stream, encoding);
                LoadTextFile(sheetView, unformatted, includeHeaders, includeFooter,
                        rowDelimiter, columnDelimiter, cellDelimiter, reader.ReadToEnd(), loadFormulas);
                reader.Close();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static void LoadTextFile(SheetView sheetView,
            bool unformatted, IncludeHeaders includeHeaders,
            string rowDelimiter, string columnDelimiter, string cellDelimiter, System.String data)
        {
            LoadTextFile(sheetView, unformatted, includeHeaders, false,
                    rowDelimiter, columnDelimiter, cellDelimiter, data);
        }

        public static void LoadTextFile(SheetView sheetView,
                bool unformatted, IncludeHeaders includeHeaders, bool includeFooter,
                string rowDelimiter, string columnDelimiter, string cellDelimiter, System.String data)
        {
            // Loading from a string also defaults to loadFormulas true.
            LoadTextFile(sheetView, unformatted, includeHeaders, includeFooter,
                   rowDelimiter, columnDelimiter, cellDelimiter, data, true);
        }

        public static void LoadTextFile(SheetView sheetView,
            bool unformatted, IncludeHeaders includeHeaders,
            string rowDelimiter, string columnDelimiter, string cellDelimiter, System.String data,
            bool loadFormulas)
        {
            LoadTextFile(sheetView, unformatted, includeHeaders, false,
                   rowDelimiter, columnDelimiter, cellDelimiter, data, loadFormulas);
        }

        /// <summary>
        /// Parses delimited text and writes it into the sheet starting at view row 0 and view
        /// column 0. With custom column headers the first lines fill the column header, and the
        /// sheet corner too when row headers are included; with custom row headers the leading
        /// cells of each line fill the row header; with includeFooter the last lines fill the
        /// column footer. Each cell is stored as a formula, raw text or formatter-parsed value,
        /// empty cells are skipped, and data row and column counts only grow.
        /// </summary>
        public static void LoadTextFile(SheetView sheetView,
                bool unformatted, IncludeHeaders includeHeaders, bool includeFooter,
                string rowDelimiter, string columnDelimiter, string cellDelimiter, System.String data,
                bool loadFormulas)
        {
            StyleInfo info = new StyleInfo();

            bool customColumnHeaders = (includeHeaders == IncludeHeaders.ColumnHeadersCustomOnly);
            bool customRowHeaders = (includeHeaders == IncludeHeaders.RowHeadersCustomOnly);
            bool bothCustomOnly = (includeHeaders == IncludeHeaders.BothCustomOnly);
            String[] columns;
            String[] rowStrings;
            String[] colStrings = null;
            int i;
            int j;
            int k = 0;
            // Index of the text line where data rows begin; moved past the header lines when they
            // are loaded.
            int firstRowIndex = 0; // first row of spread data

            // Same delimiter defaults as GetRangeText: a tab, CRLF and a double quote.
            if (columnDelimiter == null)
            {
                columnDelimiter = "\t";
            }
            if (rowDelimiter == null)
            {
                rowDelimiter = "\r\n";
            }
            if (cellDelimiter == null)
            {
                cellDelimiter = "\"";
            }
            // One trailing row delimiter is removed first so it does not become an empty last row;
            // data must not be null.
            if (data.EndsWith(rowDelimiter))
            {
                data = data.Remove(data.Length - rowDelimiter.Length, rowDelimiter.Length);
            }

            
            rowStrings = SplitRows(data, rowDelimiter, columnDelimiter, cellDelimiter);
            if (includeFooter && rowStrings.Length > sheetView.ColumnFooterRowCount)
            {
                ArrayList rows = new ArrayList(); 
                ArrayList cols = new ArrayList(); 
                for (int f=0; f<rowStrings.Length; f++)
                {
                    if (f >= rowStrings.Length - sheetView.ColumnFooterRowCount)
                        cols.Add(rowStrings[f]);
                    else
                        rows.Add(rowStrings[f]);
                }
                rowStrings = (String[])rows.ToArray(typeof(String));
                colStrings = (String[])cols.ToArray(typeof(String));
            }
                 
            if (bothCustomOnly)
            {
                customColumnHeaders = customRowHeaders = true;
            }

            if (customColumnHeaders)
            {
                // Header lines fill header rows from 0 up to the header's RowCount; surplus header
                // rows in the model keep their content.
                for (i = 0; i < rowStrings.Length && i < sheetView.ColumnHeaderDataModel.RowCount; i++)
                {
                    columns = SplitCells(rowStrings[i], rowDelimiter, columnDelimiter, cellDelimiter);


                    // If both row headers and column headers
                    if (customRowHeaders)
                    {

                        // The data area gets at least as many columns as the line has cells beyond
                        // the row header columns.
                        if (sheetView.DataModel.ColumnCount < (columns.Length - sheetView.RowHeaderDataModel.ColumnCount))
                        {
                            sheetView.DataModel.ColumnCount = columns.Length - sheetView.RowHeaderDataModel.ColumnCount;
                        }

                        // first set the sheetcorner value
                        for (j = 0; j < columns.Length && j < sheetView.RowHeaderColumnCount; j++)
                        {
                            // Empty cells are skipped, so existing corner content in those
                            // positions is kept.
                            if (columns[j] != null && columns[j].Length > 0)
                            {
                                k = j;

                                // A leading = becomes a formula when that is enabled and
                                // supported; a formula the model rejects is ignored and the load
                                // goes on.
                                if (loadFormulas && sheetView.SheetCornerDataModel is IExpressionSupport 
                                    && columns[j].StartsWith("="))
                                {
                                    try
                                    {
                                        ((IExpressionSupport)sheetView.SheetCornerDataModel).SetFormula(i, k, columns[j].Substring(1));
                                    }
                                    catch (Exception e) { }
                                }
                                else if (unformatted)
                                {
                                    sheetView.SheetCornerDataModel.SetValue(i, k, columns[j]);
                                }
                                else
                                {
                                    // Otherwise the cell's formatter, if there is one, parses the
                                    // text, and its parse pattern and culture are copied onto the
                                    // corner style model for that cell; without a formatter the
                                    // raw text is stored.
                                    sheetView.SheetCornerStyleModel.GetCompositeInfo(
                                        i, k, i % sheetView.SheetCornerStyleModel.AltRowCount, info);
                                    if (info.Formatter != null)
                                    {
                                        sheetView.SheetCornerDataModel.SetValue(i, k, info.Formatter.Parse(columns[j]));
                                        // set the parse format
                                        if (info.Formatter is IParseFormatSupport && sheetView.SheetCornerStyleModel is IParseFormatSupport)
                                        {
                                            IParseFormatSupport src = ((IParseFormatSupport)info.Formatter);
                                            IParseFormatSupport dest = ((IParseFormatSupport)sheetView.SheetCornerStyleModel);

                                            String pattern = String.Empty;
                                            IFormatProvider culture = null;

                                            src.GetParseFormat(i, k, ref pattern, ref culture);
                                            dest.SetParseFormat(i, k, pattern, culture);
                                        }
                                    }
                                    else
                                    {
                                        sheetView.SheetCornerDataModel.SetValue(i, k, columns[j]);
                                    }
                                }
                            }
                        }

                        // next set the column header value
                        for (j = sheetView.RowHeaderDataModel.ColumnCount; j < columns.Length; j++)
                        {
                            if (columns[j] != null && columns[j].Length > 0)
                            {
                                k = sheetView.GetModelColumnFromViewColumn(j - sheetView.RowHeaderDataModel.ColumnCount);

                                if (loadFormulas && sheetView.ColumnHeaderDataModel is IExpressionSupport 
                                    && columns[j].StartsWith("="))
                                {
                                    try
                                    {
                                        ((IExpressionSupport)sheetView.ColumnHeaderDataModel).SetFormula(i, k, columns[j].Substring(1));
                                    }
                                    catch (Exception e) { }
                                }
                                else if (unformatted)
                                {
                                    sheetView.ColumnHeaderDataModel.SetValue(i, k, columns[j]);
                                }
                                else
                                {
                                    sheetView.ColumnHeaderStyleModel.GetCompositeInfo(
                                        i, k, i % sheetView.ColumnHeaderStyleModel.AltRowCount, info);
                                    if (info.Formatter != null)
                                    {
                                        sheetView.ColumnHeaderDataModel.SetValue(i, k, info.Formatter.Parse(columns[j]));
                                        // set the parse format
                                        if (info.Formatter is IParseFormatSupport && sheetView.ColumnHeaderStyleModel is IParseFormatSupport)
                                        {
                                            IParseFormatSupport src = ((IParseFormatSupport)info.Formatter);
                                            IParseFormatSupport dest = ((IParseFormatSupport)sheetView.ColumnHeaderStyleModel);

                                            String pattern = String.Empty;
                                            IFormatProvider culture = null;

                                            src.GetParseFormat(i, k, ref pattern, ref culture);
                                            dest.SetParseFormat(i, k, pattern, culture);
                                        }
                                    }
                                    else
                                    {
                                        sheetView.ColumnHeaderDataModel.SetValue(i, k, columns[j]);
                                    }
                                }
                            }
                        }

                    }
                    else
                    {
                        //only have column headers

                        if (sheetView.DataModel.ColumnCount < columns.Length)
                        {
                            sheetView.DataModel.ColumnCount = columns.Length;
                        }

                        // Without row headers, text cell j is view column j.
                        for (j = 0; j < columns.Length; j++)
                        {
                            if (columns[j] != null && columns[j].Length > 0)
                            {
                                k = sheetView.GetModelColumnFromViewColumn(j);
                                if (loadFormulas && sheetView.ColumnHeaderDataModel is IExpressionSupport 
                                    && columns[j].StartsWith("="))
                                {
                                    try
                                    {
                                        ((IExpressionSupport)sheetView.ColumnHeaderDataModel).SetFormula(i, k, columns[j].Substring(1));
                                    }
                                    catch (Exception e) { }
                                }
                                else if (unformatted)
                                {
                                    sheetView.ColumnHeaderDataModel.SetValue(i, k, columns[j]);
                                }
                                else
                                {
                                    sheetView.ColumnHeaderStyleModel.GetCompositeInfo(
                                        i, k, i % sheetView.ColumnHeaderStyleModel.AltRowCount, info);
                                    if (info.Formatter != null)
                                    {
                                        sheetView.ColumnHeaderDataModel.SetValue(i, k, info.Formatter.Parse(columns[j]));
                                        // set the parse format
                                        if (info.Formatter is IParseFormatSupport && sheetView.ColumnHeaderStyleModel is IParseFormatSupport)
                                        {
                                            IParseFormatSupport src = ((IParseFormatSupport)info.Formatter);
                                            IParseFormatSupport dest = ((IParseFormatSupport)sheetView.ColumnHeaderStyleModel);

                                            String pattern = String.Empty;
                                            IFormatProvider culture = null;

                                            src.GetParseFormat(i, k, ref pattern, ref culture);
                                            dest.SetParseFormat(i, k, pattern, culture);
                                        }
                                    }
                                    else
                                    {
                                        sheetView.ColumnHeaderDataModel.SetValue(i, k, columns[j]);
                                    }
                                }
                            }
                        }
                    }
                }
                firstRowIndex = sheetView.ColumnHeaderDataModel.RowCount;

            }

            // Now load the regular data, including the row headers in case 
            // they existed before.
            j = 0;
            // j counts data lines and is the view row written; k maps it to the model row.
            for (i = firstRowIndex; i < rowStrings.Length; i++)
            {
                columns = SplitCells(rowStrings[i], rowDelimiter, columnDelimiter, cellDelimiter);
                // Rows are added one at a time as needed; existing rows are overwritten, never
                // removed.
                if (sheetView.DataModel.RowCount <= j)
                {
                    sheetView.DataModel.RowCount = j + 1;
                }
                k = sheetView.GetModelRowFromViewRow(j);

                if (customRowHeaders)
                {
                    // The first RowHeaderDataModel.ColumnCount cells of the line go to the row
                    // header at model row k.
                    for (int m = 0; m < columns.Length && m < sheetView.RowHeaderDataModel.ColumnCount; m++)
                    {
                        if (columns[m] != null && columns[m].Length > 0)
                        {
                            if (loadFormulas && sheetView.RowHeaderDataModel is IExpressionSupport 
                                && columns[m].StartsWith("="))
                            {
                                try
                                {
                                    ((IExpressionSupport)sheetView.RowHeaderDataModel).SetFormula(k, m, columns[m].Substring(1));
                                }
                                catch (Exception e) { }
                            }
                            else if (unformatted)
                            {
                                sheetView.RowHeaderDataModel.SetValue(k, m, columns[m]);
                            }
                            else
                            {
                                // The alternating style row is taken from the view row j.
                                sheetView.RowHeaderStyleModel.GetCompositeInfo(k, m,
                                        j % sheetView.RowHeaderStyleModel.AltRowCount, info);
                                if (info.Formatter != null)
                                {
                                    sheetView.RowHeaderDataModel.SetValue(k, m, info.Formatter.Parse(columns[m]));
                                    // set the parse format
                                    if (info.Formatter is IParseFormatSupport && sheetView.RowHeaderStyleModel is IParseFormatSupport)
                                    {
                                        IParseFormatSupport src = ((IParseFormatSupport)info.Formatter);
                                        IParseFormatSupport dest = ((IParseFormatSupport)sheetView.RowHeaderStyleModel);

                                        String pattern = String.Empty;
                                        IFormatProvider culture = null;

                                        src.GetParseFormat(k, m, ref pattern, ref culture);
                                        dest.SetParseFormat(k, m, pattern, culture);
                                    }
                                }
                                else
                                {
                                    sheetView.RowHeaderDataModel.SetValue(k, m, columns[m]);
                                }

                                
                            }
                        }
                    }
                    // Add row headers that were not in the original text string.
                    if (sheetView.RowHeaderDataModel.ColumnCount < columns.Length)
                    {

                        // Cells past the row header columns are data, and the data area is widened
                        // to hold them.
                        if (sheetView.DataModel.ColumnCount < (columns.Length - sheetView.RowHeaderDataModel.ColumnCount))
                        {
                            sheetView.DataModel.ColumnCount = columns.Length - sheetView.RowHeaderDataModel.ColumnCount;
                        }

                        if (sheetView.DataModel.RowCount <= j)
                        {
                            sheetView.DataModel.RowCount = j + 1;
                            k = sheetView.GetModelRowFromViewRow(j);
                        }


                        // Text cell m lands in view column m minus the number of row header
                        // columns.
                        for (int m = (sheetView.RowHeaderDataModel.ColumnCount); m < columns.Length; m++)
                        {
                            if (columns[m] != null && columns[m].Length > 0)
                            {
                                int modelCol = sheetView.GetModelColumnFromViewColumn(m - sheetView.RowHeaderDataModel.ColumnCount);
                                if (loadFormulas && sheetView.DataModel is IExpressionSupport 
                                    && columns[m].StartsWith("="))
                                {
                                    try
                                    {
                                        ((IExpressionSupport)sheetView.DataModel).SetFormula(k, modelCol, columns[m].Substring(1));
                                    }
                                    catch (Exception e) { }
                                }
                                else if (unformatted)
                                {
                                    sheetView.DataModel.SetValue(k, modelCol, columns[m]);
                                }
                                else
                                {
                                    sheetView.StyleModel.GetCompositeInfo(k, modelCol, j % sheetView.StyleModel.AltRowCount, info);
                                    if (info.Formatter != null)
                                    {
                                        sheetView.DataModel.SetValue(k, modelCol, info.Formatter.Parse(columns[m]));
                                        // set the parse format
                                        if (info.Formatter is IParseFormatSupport && sheetView.StyleModel is IParseFormatSupport)
                                        {
                                            IParseFormatSupport src = ((IParseFormatSupport)info.Formatter);
                                            IParseFormatSupport dest = ((IParseFormatSupport)sheetView.StyleModel);

                                            String pattern = String.Empty;
                                            IFormatProvider culture = null;

                                            src.GetParseFormat(k, modelCol, ref pattern, ref culture);
                                            dest.SetParseFormat(k, modelCol, pattern, culture);
                                        }
                                    }
                                    else
                                    {
                                        sheetView.DataModel.SetValue(
                                            sheetView.GetModelRowFromViewRow(j),
                                                sheetView.GetModelColumnFromViewColumn(m - sheetView.RowHeaderDataModel.ColumnCount),
                                                columns[m]);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Without row headers, every cell of the line is data, with text cell m in
                    // view column m.
                    if (sheetView.DataModel.ColumnCount < columns.Length)
                    {
                        sheetView.DataModel.ColumnCount = columns.Length;
                    }

                    for (int m = 0; m < columns.Length; m++)
                    {
                        int modelCol = sheetView.GetModelColumnFromViewColumn(m);
                        if (columns[m] != null && columns[m].Length > 0)
                        {
                            // Data cells use the same order of choices as header cells: a formula
                            // first, then raw text when unformatted, then a formatter parse with
                            // its parse format copied.
                            if (loadFormulas && sheetView.DataModel is IExpressionSupport && columns[m].StartsWith("="))
                            {
                                try
                                {
                                    ((IExpressionSupport)sheetView.DataModel).SetFormula(k, modelCol, columns[m].Substring(1));
                                }
                                catch (Exception e) { }
                            }
                            else if (unformatted)
                            {
                                sheetView.DataModel.SetValue(k, modelCol, columns[m]);
                            }
                            else
                            {
                                sheetView.StyleModel.GetCompositeInfo(k, modelCol, j % sheetView.StyleModel.AltRowCount, info);
                                if (info.Formatter != null)
                                {
                                    sheetView.DataModel.SetValue(k, modelCol, info.Formatter.Parse(columns[m]));

                                    // set the parse format
                                    if (info.Formatter is IParseFormatSupport && sheetView.StyleModel is IParseFormatSupport)
                                    {
                                        IParseFormatSupport src = ((IParseFormatSupport)info.Formatter);
                                        IParseFormatSupport dest = ((IParseFormatSupport)sheetView.StyleModel);

                                        String pattern = String.Empty;
                                        IFormatProvider culture = null;

                                        src.GetParseFormat(j, m, ref pattern, ref culture);
                                        dest.SetParseFormat(k, sheetView.GetModelColumnFromViewColumn(m), pattern, culture);
                                    }
                                }
                                else
                                {
                                    sheetView.DataModel.SetValue(k, modelCol, columns[m]);
                                }
                            }
                        }
                    }
                }
                // j advances for every data line, including lines whose cells are all empty, so
                // blank lines still take a sheet row.
                j++;
            }
            // now set the footer data
            if (includeFooter && colStrings != null && colStrings.Length > 0)
            {
                // Footer lines fill footer rows from 0 upward; lines beyond the footer model's
                // RowCount are dropped.
                for (i = 0; i < colStrings.Length && i < sheetView.ColumnFooterDataModel.RowCount; i++)
                {
                    columns = SplitCells(colStrings[i], rowDelimiter, columnDelimiter, cellDelimiter);
                    // If both row headers and column headers
                    if (customRowHeaders)
                    {
                        // With row headers, the leading cells of a footer line are skipped and
                        // only the cells after the row header columns are stored, since no corner
                        // area is filled for footers.
                        if (sheetView.DataModel.ColumnCount < (columns.Length - sheetView.RowHeaderDataModel.ColumnCount))
                        {
                            sheetView.DataModel.ColumnCount = columns.Length - sheetView.RowHeaderDataModel.ColumnCount;
                        }

                        //set the column footer value
                        for (j = sheetView.RowHeaderDataModel.ColumnCount; j < columns.Length; j++)
                        {
                            if (columns[j] != null && columns[j].Length > 0)
                            {
                                k = sheetView.GetModelColumnFromViewColumn(j - sheetView.RowHeaderDataModel.ColumnCount);

                                if (loadFormulas && sheetView.ColumnFooterDataModel is IExpressionSupport 
                                    && columns[j].StartsWith("="))
                                {
                                    try
                                    {
                                        ((IExpressionSupport)sheetView.ColumnFooterDataModel).SetFormula(i, k, columns[j].Substring(1));
                                    }
                                    catch (Exception e) { }
                                }
                                else if (unformatted)
                                {
                                    sheetView.ColumnFooterDataModel.SetValue(i, k, columns[j]);
                                }
                                else
                                {
                                    sheetView.ColumnFooterStyleModel.GetCompositeInfo(
                                        i, k, i % sheetView.ColumnFooterStyleModel.AltRowCount, info);
                                    if (info.Formatter != null)
                                    {
                                        sheetView.ColumnFooterDataModel.SetValue(i, k, info.Formatter.Parse(columns[j]));
                                        // set the parse format
                                        if (info.Formatter is IParseFormatSupport && sheetView.ColumnFooterStyleModel is IParseFormatSupport)
                                        {
                                            IParseFormatSupport src = ((IParseFormatSupport)info.Formatter);
                                            IParseFormatSupport dest = ((IParseFormatSupport)sheetView.ColumnFooterStyleModel);

                                            String pattern = String.Empty;
                                            IFormatProvider culture = null;

                                            src.GetParseFormat(i, k, ref pattern, ref culture);
                                            dest.SetParseFormat(i, k, pattern, culture);
                                        }
                                    }
                                    else
                                    {
                                        sheetView.ColumnFooterDataModel.SetValue(i, k, columns[j]);
                                    }
                                }
                            }
                        }

                    }
                    else
                    {
                        //only have column headers

                        if (sheetView.DataModel.ColumnCount < columns.Length)
                        {
                            sheetView.DataModel.ColumnCount = columns.Length;
                        }

                        // Without row headers, text cell j is view column j, as for header lines.
                        for (j = 0; j < columns.Length; j++)
                        {
                            if (columns[j] != null && columns[j].Length > 0)
                            {
                                k = sheetView.GetModelColumnFromViewColumn(j);
                                if (loadFormulas && sheetView.ColumnFooterDataModel is IExpressionSupport && 
                                    columns[j].StartsWith("="))
                                {
                                    try
                                    {
                                        ((IExpressionSupport)sheetView.ColumnFooterDataModel).SetFormula(i, k, columns[j].Substring(1));
                                    }
                                    catch (Exception e) { }
                                }
                                else if (unformatted)
                                {
                                    sheetView.ColumnFooterDataModel.SetValue(i, k, columns[j]);
                                }
                                else
                                {
                                    sheetView.ColumnFooterStyleModel.GetCompositeInfo(
                                        i, k, i % sheetView.ColumnFooterStyleModel.AltRowCount, info);
                                    if (info.Formatter != null)
                                    {
                                        sheetView.ColumnFooterDataModel.SetValue(i, k, info.Formatter.Parse(columns[j]));

                                        // set the parse format
                                        if (info.Formatter is IParseFormatSupport && sheetView.ColumnFooterStyleModel is IParseFormatSupport)
                                        {
                                            IParseFormatSupport src = ((IParseFormatSupport)info.Formatter);
                                            IParseFormatSupport dest = ((IParseFormatSupport)sheetView.ColumnFooterStyleModel);

                                            String pattern = String.Empty;
                                            IFormatProvider culture = null;

                                            src.GetParseFormat(i, k, ref pattern, ref culture);
                                            dest.SetParseFormat(i, k, pattern, culture);
                                        }
                                    }
                                    else
                                    {
                                        sheetView.ColumnFooterDataModel.SetValue(i, k, columns[j]);
                                    }
                                }
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Reports whether fileName holds well-formed XML with a top-level element named exactly
        /// "Spread", the same test OpenXml uses to find its root.
        /// </summary>
        public static bool IsSpreadXmlFile(string fileName)
        {
            XmlDocument d = new XmlDocument();
            d.XmlResolver = null;
            try
            {
                d.Load(fileName);
            }
            catch (XmlException)
            {
                // Malformed XML gives false; other failures, such as a missing or unreadable file,
                // still throw.
                return false;
            }
            catch (Exception)
            {
                throw;
            }

            XmlNode n = d.FirstChild;
            while (n != null)
            {
                if (n.Name.Equals("Spread"))
                    break;
                n = n.NextSibling;
            }
            if (n != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check if given stream is valid Spread Xml File.
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static bool IsSpreadXmlFile(System.IO.Stream stream)
        {
            XmlDocument d = new XmlDocument();
            d.XmlResolver = null;
            try
            {
                // The same test on a stream: loading reads it to the end and leaves it open.
                d.Load(stream);
            }
            catch (XmlException)
            {
                return false;
            }
            catch (Exception)
            {
                throw;
            }

            XmlNode n = d.FirstChild;
            while (n != null)
            {
                if (n.Name.Equals("Spread"))
                    break;
                n = n.NextSibling;
            }
            if (n != null)
            {
                return true;
            }
            return false;
        }
    }
}
