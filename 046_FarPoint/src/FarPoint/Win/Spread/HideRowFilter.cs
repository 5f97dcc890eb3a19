using System;
using System.Xml;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Provides row filtering that hides the rows that are filtered out,
    /// with XML and binary serialization support.
    /// </summary>
    [Serializable]
    public class HideRowFilter : DefaultRowFilter
    {
        /// <summary>
        /// Written as the SaveVersion attribute; on load, any version up to this value makes the
        /// column definitions get sorted.
        /// </summary>
        private const int c_iSaveVersion = 1;
        #region Constructor / Serialize / Deserialize

        internal HideRowFilter(HideRowFilter other) : base(other) { }

        /// <summary>
        /// Constructor for binary serialization support.
        /// </summary>
        /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> object 
        /// containing the serialized data required to reconstruct a HideRowFilter.</param>
        /// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/> object
        /// containing the source and destination of the serialized stream.</param>
        protected HideRowFilter(System.Runtime.Serialization.SerializationInfo info, 
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="HideRowFilter"/> class.
        /// </summary>
        internal HideRowFilter() { }

        /// <summary>
        /// Constructs a new instance of the class with supplied TableView.
        /// </summary>
        internal HideRowFilter(TableView sheetView, bool bFireFilterRowsEvent, bool bFireGetValueEvent)
            : base(sheetView, false)
        {
            // The FilterRows flag is not passed on; the first argument is always false here.
            InitializeFilters(false, bFireGetValueEvent);
        }

        /// <summary>
        /// Constructs a new instance of the class for the supplied table handle.
        /// </summary>
        internal HideRowFilter(TableHandle wsPtr, bool bMaxXLRows) :
            base(wsPtr.TableView, true)
        {
            InitializeFilters(false, false);
        }

        /// <summary>
        /// Constructs a new instance of the class with supplied SheetView.
        /// </summary>
        internal HideRowFilter(SheetView sheetView, bool bFireGetValueEvent) : base(sheetView)
        {
           // The argument order here is the reverse of the TableView constructor: the GetValue
           // flag goes first and the second argument is always true.
           InitializeFilters(bFireGetValueEvent, true);
        }


        /// <summary>
        /// Constructs a new instance of the class with supplied SheetView.
        /// </summary>
        /// <param name="sheetView">The sheet to filter.</param>
        public HideRowFilter(SheetView sheetView)
            : this(sheetView, true)
        {

        }

        #region IDeserializable Members

        /// <summary>
        /// Serializes the object into the supplied XmlTextWriter XML format.
        /// </summary>
        /// <param name="w">The destination to be serialized.</param>
        public override bool Serialize(XmlTextWriter w)
        {
            w.WriteStartElement("HideRowFilter");
            // Each label is written only when it differs from its default text, so a saved file
            // leaves out the defaults and a load keeps whatever label the filter already has.
            if (!AllLabel.Equals("(All)"))
                w.WriteAttributeString("AllString", AllLabel);

            if (!BlanksLabel.Equals("(Blanks)"))
                w.WriteAttributeString("BlanksString", BlanksLabel);

            if (!NonBlanksLabel.Equals("(NonBlanks)"))
                w.WriteAttributeString("NonBlanksString", NonBlanksLabel);

            w.WriteAttributeString("SaveVersion", c_iSaveVersion.ToString());
            
            // Column definitions go out before the base class output; Deserialize handles both
            // elements by name, so the order is not relied on when reading.
            ColumnDefinitions.Serialize(w);
            base.Serialize(w);

            w.WriteEndElement(); // HideRowFilter
            return true;
        }

        /// <summary>
        /// Deserializes the class from the supplied XmlNodeReader.
        /// </summary>
        /// <param name="r">The source to be deserialized.</param>
        public override bool Deserialize(XmlNodeReader r)
        {
            // bFirst stays false for the first pass so that the node the reader is already
            // positioned on is handled before any Read call.
            bool bFirst = false;
            bool bEnd = false;
            int iSaveVersion = -1;

            while (!bEnd)
            {
                // If the input ends before the closing HideRowFilter element, the method returns
                // false and does not sort or register the filter.
                if (bFirst && !r.Read())
                    return false;

                bFirst = true;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("HideRowFilter"))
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
                        else if (r.Name.Equals("FilterColumnDefinitions"))
                        {
                            FilterColumns = new FilterColumnDefinitionCollection();
                            FilterColumns.Deserialize(r, SheetView);

                            // Any existing auto filter is deleted and one is built from the
                            // loaded definitions when they are not empty, so loading an empty
                            // collection leaves no auto filter.
                            GrapeCity.Spreadsheet.AutoFilter af = SpreadCommonAutoFilter;
                            if (af != null)
                            {
                                af.Delete(); 
                            }
                            if (FilterColumns.Count != 0)
                                EnsureAutoFilter(true);

                            // The nested Deserialize may move the reader; filters are
                            // reinitialized only when the reader is still on the
                            // FilterColumnDefinitions element.
                            if (r.Name.Equals("FilterColumnDefinitions"))
                                ReinitializeFilters();
                        }
                        else if (r.Name.Equals("FilterByStrings"))
                        {
                            base.Deserialize(r);
                        }
                        break;
                    case XmlNodeType.Text:
                        break;
                    case XmlNodeType.EndElement:
                        if (r.Name.Equals("HideRowFilter"))
                            bEnd = true;
                        break;
                }
            }

            // Saved versions up to the current one, including files with no SaveVersion (-1), get
            // their column definitions sorted after loading.
            if (iSaveVersion <= c_iSaveVersion)
                SortFilterColumns();

            // Assigning the filter back to the sheet makes the loaded settings take effect; with
            // no sheet the filter stays detached.
            if (SheetView != null)
                (SheetView as SheetView).RowFilter = this;

            return true;
        }
        #endregion
        #endregion
    }
}
