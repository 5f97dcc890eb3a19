using System;
using System.Xml;
using System.Drawing.Design;
using System.Web;
using System.Web.UI;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// Represents a row filter that filters rows
    /// based on specified styles.  If a row has a
    /// specified style the row will be filtered accordingly.
    /// </summary>
    [Serializable]
    public class StyleRowFilter : DefaultRowFilter
    {
        /// <summary>
        /// Either style may be null. Serialize then omits its element, and Init attaches no handler
        /// for it.
        /// </summary>
        private NamedStyle inStyle;
        private NamedStyle outStyle;

        /// <summary>
        /// Initializes a new instance of the StyleRowFilter class.
        /// </summary>
        public StyleRowFilter() : base((SheetView)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the StyleRowFilter class.
        /// </summary>
        /// <param name="sheetView">Specifies the sheet view to apply the filter to.</param>
        public StyleRowFilter(SheetView sheetView) : base(sheetView)
        {
            Init();
        }

        /// <summary>
        /// Initializes a new instance of the StyleRowFilter class.
        /// </summary>
        /// <param name="sheetView">Specifies the sheet view to apply the filter to.</param>
        /// <param name="inStyle">
        /// Gets or sets the style used to in the un-filtered row.  Only rows with 
        /// this style will remain visible in the spread control, all other rows will be filtered out.
        /// </param>
        /// <param name="outStyle">
        /// Gets or sets the style used to filtered out rows.  Rows with this style will
        /// be filtered out.
        /// </param>
        public StyleRowFilter(SheetView sheetView, NamedStyle inStyle, NamedStyle outStyle) : base(sheetView)
        {
            // The styles are stored before Init so that Init can attach the change handlers to
            // them.
            this.inStyle = inStyle;
            this.outStyle = outStyle;
            Init();
        }

        /// <summary>
        /// Initialized the row filter.
        /// </summary>
        protected void Init()
        {
            // The base state is set up first. After that, the handlers are attached to whichever
            // styles are set, and a null style is skipped.
            base.Init();
            if (inStyle != null)
            {
                // The handler is removed before it is added so that calling Init more than once
                // never attaches it twice. With a duplicate handler, one style change would
                // invalidate the row filter twice.
                inStyle.Changed -= new EventHandler(this.OnNamedStyleChanged);
                inStyle.Changed += new EventHandler(this.OnNamedStyleChanged);
            }
            if (outStyle != null)
            {
                outStyle.Changed -= new EventHandler(this.OnNamedStyleChanged);
                outStyle.Changed += new EventHandler(this.OnNamedStyleChanged);
            }
        }

        /// <summary>
        /// This method handles the NamedStyle.Changed event and
        /// forces the filtering of rows to be re-evaluated.
        /// </summary>
        /// <param name="o">Not used.</param>
        /// <param name="e">Not used.</param>
        public void OnNamedStyleChanged(object o, EventArgs e)
        {
            // when a filter style changes, force the filtering to be re-applied
            if ((SheetView == null))
            {
                // A filter built with no SheetView has no rows to re-filter, so a style change is
                // ignored.
                return;
            }
            // The filter is only marked for re-evaluation here. No rows are re-filtered inside
            // this handler.
            SheetView.InvalidateRowFilter(false, false);
        }

        /// <summary>
        /// Gets or sets the style used to in the un-filtered row.  Only rows with 
        /// this style will remain visible in the spread control, all other rows will be filtered out.
        /// </summary>
        public StyleInfo InStyle
        {
            get
            {
                return inStyle;
            }
        }

        /// <summary>
        /// Gets or sets the style used to filtered out rows.  Rows with this style will
        /// be filtered out.
        /// </summary>
        public StyleInfo OutStyle
        {
            get
            {
                return outStyle;
            }
        }

        /// <summary>
        /// Serializes the StyleRowFilter to the specified writer.
        /// </summary>
        /// <param name="w">Specifies the XmlTextWriter used to serialize the StyleRowFilter.</param>
        /// <returns>True if the serialization succeeds, false otherwise.</returns>
        public override bool Serialize(XmlTextWriter w)
        {
            w.WriteStartElement("StyleRowFilter");
            // An attribute is written only when its string differs from the default. Deserialize
            // leaves a field untouched when the attribute is absent, so a filter that uses
            // "(All)", "(Blanks)" and "(NonBlanks)" round-trips with no attributes at all.
            if (!allString.Equals("(All)"))
            {
                w.WriteAttributeString("AllString", allString);
            }
            if (!blanksString.Equals("(Blanks)"))
            {
                w.WriteAttributeString("BlanksString", blanksString);
            }
            if (!nonBlanksString.Equals("(NonBlanks)"))
            {
                w.WriteAttributeString("NonBlanksString", nonBlanksString);
            }

            if (inStyle != null)
            {
                w.WriteStartElement("FilteredInStyle");
                inStyle.Serialize(w);
                w.WriteEndElement();
            }
            if (outStyle != null)
            {
                w.WriteStartElement("FilteredOutStyle");
                outStyle.Serialize(w);
                w.WriteEndElement();
            }

            // The children are written as the style elements, then the column definitions, then
            // the base content. Deserialize picks children by element name, so a new child needs a
            // matching case there.
            ColumnDefinitions.Serialize(w);
            base.Serialize(w);
            w.WriteEndElement();

            return true;
        }

        /// <summary>
        /// Deserializes a StyleRowFilter from the specified reader.
        /// </summary>
        /// <param name="r">The XmlNodeReader used to deserialize the StyleRowFilter.</param>
        /// <returns>True if the deserialization succeeds, false otherwise.</returns>
        public override bool Deserialize(XmlNodeReader r)
        {
            bool readNext = false;
            // The readNext flag lets the loop look at the current node without first calling Read.
            // The first pass examines the node the reader is already on. After a style is
            // extracted, the reader already sits on the following node, so that node must be
            // examined before the next Read.
            while (!readNext || r.Read())
            {
                readNext = true;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("StyleRowFilter"))
                        {
                            if (r.HasAttributes)
                            {
                                if (r.MoveToAttribute("AllString"))
                                {
                                    allString = r.GetAttribute("AllString");
                                }
                                if (r.MoveToAttribute("BlanksString"))
                                {
                                    blanksString = r.GetAttribute("BlanksString");
                                }
                                if (r.MoveToAttribute("NonBlanksString"))
                                {
                                    nonBlanksString = r.GetAttribute("NonBlanksString");
                                }
                            }
                        }
                        else if (r.Name.Equals("FilteredInStyle"))
                        {
                            inStyle = new NamedStyle();
                            inStyle.Deserialize(Serializer.ExtractNode(r));
                            inStyle.Changed += new EventHandler(this.OnNamedStyleChanged);
                            // ExtractNode consumes the whole style element and leaves the reader
                            // on the node after it. Clearing readNext stops the loop from calling
                            // Read, which would skip that node, such as a FilteredOutStyle that
                            // follows directly.
                            readNext = false;
                        }
                        else if (r.Name.Equals("FilteredOutStyle"))
                        {
                            outStyle = new NamedStyle();
                            outStyle.Deserialize(Serializer.ExtractNode(r));
                            outStyle.Changed += new EventHandler(this.OnNamedStyleChanged);
                            readNext = false;
                        }
                        else if (r.Name.Equals("FilterColumnDefinitions"))
                        {
                            // Any column definitions already held are replaced, not merged, when
                            // this element is read.
                            columnDefinitionCollection = new FilterColumnDefinitionCollection();
                            columnDefinitionCollection.Deserialize(r, SheetView);
                            // After the collection reads its content, the reader may still be
                            // named FilterColumnDefinitions. In that case Init runs again, so the
                            // style handlers are attached and the new column definitions get the
                            // filter.
                            if (r.Name.Equals("FilterColumnDefinitions"))
                            {
                                // if we're at the end of FilterColumnDefinitions, this means we
                                // are dealing with an older version, so
                                // we have to call this to set the filter on the new ColumnDefinitions
                                Init();
                            }
                        }
                        else if (r.Name.Equals("FilterByStrings"))
                        {
                            base.Deserialize(r);
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (r.Name.Equals("StyleRowFilter"))
                        {
                            return true;
                        }
                        break;
                }
			}
			// False means the input ran out before the closing StyleRowFilter element was seen.
			// Any fields read up to that point keep their new values.
			return false;
        }
    }
}
