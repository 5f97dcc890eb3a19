using System;
using System.Xml;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Provides row filtering that applies one style to the rows that are filtered in
    /// and another style to the rows that are filtered out, with XML and binary
    /// serialization support.
    /// </summary>
	[Serializable]
    public class StyleRowFilter : DefaultRowFilter, ISerializable
    {
        #region Fields

        NamedStyle inStyle;
        NamedStyle outStyle;
        private const int c_iSaveVersion = 1;
        #endregion

        #region Constructor / Serialize / Deserialize

        internal StyleRowFilter(StyleRowFilter other)
            : base(other)
        {
            // The copy shares the same NamedStyle objects with the source and does not clone them.
            inStyle = other.inStyle;
            outStyle = other.outStyle;
        }
        /// <summary>
        /// Constructor for binary deserialization support.
        /// </summary>
        /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> object 
        /// containing the serialized data required to reconstruct a StyleRowFilter.</param>
        /// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/> object
        /// containing the source and destination of the serialized stream.</param>
        protected StyleRowFilter(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) 
        {
            // Both styles may come back null, because GetObjectDataInternal stores the fields as
            // they are, nulls included.
            this.inStyle = (NamedStyle)info.GetValue("inStyle", typeof(NamedStyle));
            this.outStyle = (NamedStyle)info.GetValue("outStyle", typeof(NamedStyle));
        }
        internal override void GetObjectDataInternal(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectDataInternal(info, context);
            info.AddValue("inStyle", inStyle);
            info.AddValue("outStyle", outStyle);
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="StyleRowFilter"/> class.
        /// </summary>
        internal StyleRowFilter() 
        {
        }

        /// <summary>
        /// Constructs a new instance of the class with supplied SheetView.
        /// </summary>
        public StyleRowFilter(SheetView sheetView) : base(sheetView)
        {
            Init();
        }

        /// <summary>
        /// Constructs a new instance of the class with supplied inStyle and outStyle.
        /// </summary>
        /// <remarks>
        /// When a sheet is supplied, the styles are reset and registered with the
        /// sheet's workbook, keeping their names and parents.</remarks>
        public StyleRowFilter(SheetView sheetView, NamedStyle inStyle, NamedStyle outStyle) 
            : base(sheetView)
        {
            this.inStyle = inStyle;
            this.outStyle = outStyle;
            Init();

            if (sheetView == null)
                return;

            AttachStyles(sheetView);
        }

        /// <summary>
        /// EnsureComposition is called on each style that is present; AttachStyles calls it too before
        /// registering a style again.
        /// </summary>
        private void DetachStyles()
        {
            if (inStyle != null)
                inStyle.EnsureComposition();
            if (outStyle != null)
                outStyle.EnsureComposition();
        }

        private void AttachStyles(SheetView sheetView)
        {
            // Both styles are registered with the workbook of the sheet's worksheet, each under
            // the index that SetStyleInfo returns.
            SpreadWorkbookImpl wsPtr = sheetView.Worksheet.WorkbookImpl;
            int index;
            string parent;
            string name;
            if (inStyle != null)
            {
                inStyle.EnsureComposition();
                // The workbook receives the style's settings before Reset clears them; only the
                // name and parent are copied back, so the local object then holds just these two
                // values and the AddRefNamedStyle link to the workbook index.
                index = wsPtr.SetStyleInfo(inStyle, 1);
                parent = inStyle.Parent;
                name = inStyle.Name;
                inStyle.Reset();
                inStyle.Name = name;
                inStyle.Parent = parent;
                inStyle.AddRefNamedStyle(wsPtr, index, false);
            }
            if (outStyle != null)
            {
                outStyle.EnsureComposition();
                index = wsPtr.SetStyleInfo(outStyle, 1);
                parent = outStyle.Parent;
                name = outStyle.Name;
                outStyle.Reset();
                outStyle.Name = name;
                outStyle.Parent = parent;
                outStyle.AddRefNamedStyle(wsPtr, index, false);
            }
        }

        /// <summary>
        /// When the owner is cleared, the styles are detached as well, to match the attach that
        /// EnsureAutoFilter performs.
        /// </summary>
        internal override void ClearColumnDefinitionsOwner()
        {
            base.ClearColumnDefinitionsOwner();
            DetachStyles();
        }

        /// <summary>
        /// Each time an auto filter exists after the base call, both styles are registered with the
        /// workbook again.
        /// </summary>
        internal override void EnsureAutoFilter(bool enable, bool refresh = false)
        {
            base.EnsureAutoFilter(enable, refresh);
            if (SpreadCommonAutoFilter != null)
            {
                AttachStyles(SheetView);
            }
        }

        #region Initialization/Maintenance

        /// <summary>
        /// Reinitializes the filters and subscribes to changes of the styles.
        /// </summary>
        protected void Init()
        {
            ReinitializeFilters();
            if (inStyle != null)
            {
                // The handler is removed before it is added, so calling Init more than once, for
                // example after deserializing column definitions, never subscribes it twice.
                inStyle.Changed -= new EventHandler(OnNamedStyleChanged);
                inStyle.Changed += new EventHandler(OnNamedStyleChanged);
            }
            if (outStyle != null)
            {
                outStyle.Changed -= new EventHandler(OnNamedStyleChanged);
                outStyle.Changed += new EventHandler(OnNamedStyleChanged);
            }
        }
        #endregion


        /// <summary>
        /// A style change updates the rows again only when the filter is attached to a sheet and is
        /// not in manual mode.
        /// </summary>
        public void OnNamedStyleChanged(object o, EventArgs e)
        {
            if (SheetView == null)
                return;
                
            if (!((IManualRowFilterSupport)this).IsManual)
                SheetView.InvalidateRowFilter(false, false);
        }

        /// <summary>
        /// Gets the style applied to the rows that are filtered in.
        /// </summary>
        public StyleInfo InStyle { get { return inStyle; } }

        /// <summary>
        /// Gets the style applied to the rows that are filtered out.
        /// </summary>
        public StyleInfo OutStyle { get { return outStyle; } }

        #region IDeserializable Members
        /// <summary>
        /// Serializes the object into the supplied XmlTextWriter XML format.
        /// </summary>
        /// <param name="w">The destination to be serialized.</param>
        public override bool Serialize(XmlTextWriter w)
        {
            w.WriteStartElement("StyleRowFilter");

            // Default labels are not written; this matches HideRowFilter, so the same attributes
            // are read back on load.
            if (!AllLabel.Equals("(All)"))
                w.WriteAttributeString("AllString", AllLabel);

            if (!BlanksLabel.Equals("(Blanks)"))
                w.WriteAttributeString("BlanksString", BlanksLabel);

            if (!NonBlanksLabel.Equals("(NonBlanks)"))
                w.WriteAttributeString("NonBlanksString", NonBlanksLabel);

            w.WriteAttributeString("SaveVersion", c_iSaveVersion.ToString());

            if (inStyle != null)
            {
                w.WriteStartElement("FilteredInStyle");
                // A clone of each style is written, so serializing does not change the live style
                // objects.
                NamedStyle ns = (NamedStyle)inStyle.Clone();
                ns.Serialize(w);
                w.WriteEndElement(); // FilteredInStyle
            }

            if( outStyle != null )
            {
                w.WriteStartElement("FilteredOutStyle");
                NamedStyle ns = (NamedStyle)outStyle.Clone();
                ns.Serialize(w);
                w.WriteEndElement(); // FilteredOutStyle
            }

            ColumnDefinitions.Serialize(w);
            base.Serialize(w);

            w.WriteEndElement(); // StyleRowFilter
            return true;
        }

        /// <summary>
        /// Deserializes the class from the supplied XmlNodeReader.
        /// </summary>
        /// <param name="r">The source to be deserialized.</param>
        public override bool Deserialize(XmlNodeReader r)
        {
            bool bFirst = false;
            bool bEnd = false;
            // -1 stands for a file with no SaveVersion attribute; it passes the version check
            // below, so the column definitions get sorted.
            int iSaveVersion = -1;

            while (!bEnd)
            {
                // A false return here means the input ended before the closing StyleRowFilter
                // element; no sorting takes place then.
                if (bFirst && !r.Read())
                    return false;

                bFirst = true;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("StyleRowFilter"))
                        {
                            if (r.HasAttributes)
                            {
                                if (r.MoveToAttribute("AllString"))
                                    AllLabel = r.GetAttribute("AllString");

                                if (r.MoveToAttribute("BlanksString"))
                                    BlanksLabel = r.GetAttribute("BlanksString");

                                if (r.MoveToAttribute("NonBlanksString"))
                                    NonBlanksLabel = r.GetAttribute("NonBlanksString");

                                if (r.MoveToAttribute("SaveVersion"))
                                    iSaveVersion = System.Convert.ToInt32(r.GetAttribute("SaveVersion"));
                            }
                        }
                        else if (r.Name.Equals("FilteredInStyle"))
                        {
                            // The loaded styles replace the current fields and get the Changed
                            // handler. The styles are not registered with the workbook here.
                            inStyle = new NamedStyle();
                            inStyle.Deserialize(Serializer.ExtractNode(r));
                            inStyle.Changed += new EventHandler(OnNamedStyleChanged);
                            // ExtractNode and the base call move the reader on by themselves, so
                            // the next pass must handle the current node without another Read, or
                            // a node would be skipped.
                            bFirst = false;
                        }
                        else if (r.Name.Equals("FilteredOutStyle"))
                        {
                            outStyle = new NamedStyle();
                            outStyle.Deserialize(Serializer.ExtractNode(r));
                            outStyle.Changed += new EventHandler(OnNamedStyleChanged);
                            bFirst = false;
                        }
                          else if( r.Name.Equals( "FilterByStrings" ) ) {
                            base.Deserialize( r );
                            bFirst = false;
                          }
                          else if (r.Name.Equals("FilterColumnDefinitions"))
                        {
                            this.FilterColumns = new FilterColumnDefinitionCollection();
                            this.FilterColumns.Deserialize(r, SheetView);

                            // The nested Deserialize may move the reader; Init runs only when the
                            // reader is still on this element.
                            if (r.Name.Equals("FilterColumnDefinitions"))
                                Init();
                        }
                        break;
                    case XmlNodeType.Text:
                        break;
                    case XmlNodeType.EndElement:
                        if (r.Name.Equals("StyleRowFilter"))
                            bEnd = true;
                        break;
                }
            }

            // Unlike HideRowFilter, this method does not assign itself as the sheet's row filter
            // after loading.
            if (iSaveVersion <= c_iSaveVersion)
                base.SortFilterColumns();

            return true;
        }
        #endregion
        #endregion
    }
}
