/*
 * Filters rows through DefaultRowFilter and saves itself to XML under a HideRowFilter element.
 * Serialize writes any non-default label strings and a SaveVersion as attributes, then the column
 * definitions, then the base filter's content. Deserialize walks that element back, rebuilds the
 * column definitions, reapplies the filter and, once the end tag is reached, makes itself the
 * SheetView's RowFilter. The constructors hand their view to DefaultRowFilter and then pass two
 * flags to init.
 */
using System;
using System.Xml;
using System.Runtime.Serialization;
using GrapeCity.Spreadsheet.Win.XmlSerialization;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread
{
    [Serializable]
    public class HideRowFilter : DefaultRowFilter
    {
        private const int kSaveVersion = 1;

        internal HideRowFilter(HideRowFilter r)
            : base(r)
        {
        }

        protected HideRowFilter(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        internal HideRowFilter()
        {
        }

        /// <summary>
        /// Both the base and init receive false here, and only ocdUpdateSheet reaches init's second
        /// flag.
        /// </summary>
        internal HideRowFilter(TableView sheetView, bool updateSheet, bool ocdUpdateSheet)
            : base(sheetView, false)
        {
            this.init(false, ocdUpdateSheet);
        }

        internal HideRowFilter(ViewBoundTable table, bool updateSheet)
            : base(table.View, true)
        {
            this.init(false, false);
        }

        /// <summary>
        /// Only this overload passes the caller's updateSheet on to init, with true as the second
        /// flag; the public constructor routes here with updateSheet set to true.
        /// </summary>
        internal HideRowFilter(SheetView sv, bool updateSheet)
            : base(sv)
        {
            this.init(updateSheet, true);
        }

        public HideRowFilter(SheetView sheetView)
            : this(sheetView, true)
        {
        }

        /// <summary>
        /// Attributes are written before any child element, because an XmlWriter accepts them only
        /// there. Label strings equal to (All), (Blanks) or (NonBlanks) are left out, so on
        /// reading, any absent attribute keeps the value the instance already holds.
        /// </summary>
        public override bool Serialize(XmlTextWriter w)
        {
            w.WriteStartElement("HideRowFilter");
            if (!this._AllString.Equals("(All)"))
            {
                w.WriteAttributeString("AllString", this._AllString);
            }
            if (!this._BlanksString.Equals("(Blanks)"))
            {
                w.WriteAttributeString("BlanksString", this._BlanksString);
            }
            if (!this._NonBlanksString.Equals("(NonBlanks)"))
            {
                w.WriteAttributeString("NonBlanksString", this._NonBlanksString);
            }
            w.WriteAttributeString("SaveVersion", 1.ToString());
            this.ColumnDefinitions.Serialize(w);
            base.Serialize(w);
            w.WriteEndElement();
            return true;
        }

        /// <summary>
        /// The reader must start on the HideRowFilter start element: the first pass examines the
        /// current node without reading, and later passes advance one node at a time. Returns false
        /// if input ends before the matching end tag, which skips the version check and the
        /// SheetView attachment.
        /// </summary>
        public override bool Deserialize(XmlNodeReader r)
        {
            bool flag = false;
            int num = -1;
            while (true)
            {
                if (flag)
                {
                    if (!r.Read())
                    {
                        return false;
                    }
                }
                else
                {
                    flag = true;
                }
                XmlNodeType nodeType = r.NodeType;
                if (nodeType != XmlNodeType.Element)
                {
                    if (nodeType != XmlNodeType.Text)
                    {
                        if (nodeType == XmlNodeType.EndElement)
                        {
                            if (r.Name.Equals("HideRowFilter"))
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    if (r.Name.Equals("HideRowFilter"))
                    {
                        if (!r.HasAttributes)
                        {
                            continue;
                        }
                        if (r.MoveToAttribute("AllString"))
                        {
                            this._AllString = r.GetAttribute("AllString");
                        }
                        if (r.MoveToAttribute("BlanksString"))
                        {
                            this._BlanksString = r.GetAttribute("BlanksString");
                        }
                        if (r.MoveToAttribute("NonBlanksString"))
                        {
                            this._NonBlanksString = r.GetAttribute("NonBlanksString");
                        }
                        if (!r.MoveToAttribute("SaveVersion"))
                        {
                            continue;
                        }
                        num = Convert.ToInt32(r.GetAttribute("SaveVersion"));
                        continue;
                    }
                    if (r.Name.Equals("FilterColumnDefinitions"))
                    {
                        // A new collection replaces any earlier definitions, and an existing
                        // common auto filter is deleted, so only the loaded definitions drive
                        // filtering; an empty collection is not applied.
                        this._ColumnDefinitions = new FilterColumnDefinitionCollection();
                        this._ColumnDefinitions.Deserialize(r, this.SheetView);
                        RangeAutoFilter autoFilter = this.SpreadCommonAutoFilter;
                        if (autoFilter != null)
                        {
                            autoFilter.Delete();
                        }
                        if (this._ColumnDefinitions.Count != 0)
                        {
                            this.ApplyFilter(true, false);
                        }
                        // The common auto filter is restored only if the nested read leaves the
                        // reader on a FilterColumnDefinitions node.
                        if (!r.Name.Equals("FilterColumnDefinitions"))
                        {
                            continue;
                        }
                        base.RestoreCommonAutoFilter();
                        continue;
                    }
                    else
                    {
                        if (!r.Name.Equals("FilterByStrings"))
                        {
                            continue;
                        }
                        base.Deserialize(r);
                        continue;
                    }
                }
            }
            // A missing SaveVersion leaves num at -1, and Serialize writes 1, so both cases run
            // NewConversion.
            if (num <= 1)
            {
                this.NewConversion();
            }
            // The filter becomes the sheet's RowFilter only after the whole element has been read.
            if (this.SheetView != null)
            {
                this.SheetView.RowFilter = this;
            }
            return true;
        }
    }
}
