/*
 * Extends DefaultRowFilter with two NamedStyle objects, inStyle and outStyle, and keeps them in
 * step with the sheet. Binary serialization stores them under the keys inStyle and outStyle, and
 * XML serialization writes them inside FilteredInStyle and FilteredOutStyle elements. Init
 * subscribes to each style's Changed event, so an edit to a style invalidates the sheet's row
 * filter unless the filter is manual. After each ApplyFilter that leaves a common auto filter in
 * place, _tryApplyNS registers the styles with the worksheet's cell data.
 */
using System;
using System.Xml;
using System.Runtime.Serialization;
using GrapeCity.Spreadsheet.Win.XmlSerialization;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread
{
    [Serializable]
    public class StyleRowFilter : DefaultRowFilter, ISerializable
    {
        private NamedStyle inStyle;

        private NamedStyle outStyle;

        private const int kSaveVersion = 1;

        /// <summary>
        /// Copies references, so both filters share the same NamedStyle objects; no Changed
        /// handlers are attached here.
        /// </summary>
        internal StyleRowFilter(StyleRowFilter r)
            : base(r)
        {
            this.inStyle = r.inStyle;
            this.outStyle = r.outStyle;
        }

        /// <summary>
        /// Reads the keys that GetObjectData writes, and attaches no Changed handlers.
        /// </summary>
        protected StyleRowFilter(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
            this.inStyle = (NamedStyle)info.GetValue("inStyle", typeof(NamedStyle));
            this.outStyle = (NamedStyle)info.GetValue("outStyle", typeof(NamedStyle));
        }

        /// <summary>
        /// Base data goes first, and the two key names must match those read by the protected
        /// constructor.
        /// </summary>
        internal override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("inStyle", this.inStyle);
            info.AddValue("outStyle", this.outStyle);
        }

        internal StyleRowFilter()
        {
        }

        public StyleRowFilter(SheetView sheetView)
            : base(sheetView)
        {
            this.Init();
        }

        /// <summary>
        /// The styles are stored before Init so that it can attach their Changed handlers; they are
        /// pushed into the worksheet only when a sheetView is given.
        /// </summary>
        public StyleRowFilter(SheetView sheetView, NamedStyle inStyle, NamedStyle outStyle)
            : base(sheetView)
        {
            this.inStyle = inStyle;
            this.outStyle = outStyle;
            this.Init();
            if (sheetView != null)
            {
                this._tryApplyNS(sheetView);
            }
        }

        /// <summary>
        /// Only calls _fix_Parent on each non-null style and leaves the cell data untouched;
        /// RefreshFilterStyles uses this overload.
        /// </summary>
        private void _tryApplyNS()
        {
            if (this.inStyle != null)
            {
                this.inStyle._fix_Parent();
            }
            if (this.outStyle != null)
            {
                this.outStyle._fix_Parent();
            }
        }

        /// <summary>
        /// For each non-null style, SetStyleInfo stores it in the worksheet's cell data and returns
        /// an index. Name and Parent are captured before Reset and written back after it, so the
        /// style keeps them while its other settings are reset. _set_css_wb then binds the style to
        /// the index returned by SetStyleInfo.
        /// </summary>
        private void _tryApplyNS(SheetView sv)
        {
            RalraNoWorkbook cellData = sv.Worksheet._CellData;

            if (this.inStyle != null)
            {
                this.inStyle._fix_Parent();
                int rsi = cellData.SetStyleInfo(this.inStyle, 1);
                string oldstringParent = this.inStyle.Parent;
                string oldName = this.inStyle.Name;
                this.inStyle.Reset();
                this.inStyle.Name = oldName;
                this.inStyle.Parent = oldstringParent;
                this.inStyle._set_css_wb(cellData, rsi, false);
            }
            if (this.outStyle != null)
            {
                this.outStyle._fix_Parent();
                int rso = cellData.SetStyleInfo(this.outStyle, 1);
                string oldstringParent = this.outStyle.Parent;
                string oldName = this.outStyle.Name;
                this.outStyle.Reset();
                this.outStyle.Name = oldName;
                this.outStyle.Parent = oldstringParent;
                this.outStyle._set_css_wb(cellData, rso, false);
            }
        }

        internal override void RefreshFilterStyles()
        {
            base.RefreshFilterStyles();
            this._tryApplyNS();
        }

        /// <summary>
        /// The styles are registered again after every application, but only while a common auto
        /// filter exists.
        /// </summary>
        internal override void ApplyFilter(bool isFilterCheck, bool logic = false)
        {
            base.ApplyFilter(isFilterCheck, logic);
            if (this.SpreadCommonAutoFilter != null)
            {
                this._tryApplyNS(this.SheetView);
            }
        }

        /// <summary>
        /// Removing each handler before adding it leaves one subscription per style, even when Init
        /// runs again, as it does after Deserialize reads the column definitions.
        /// </summary>
        protected void Init()
        {
            this.RestoreCommonAutoFilter();
            if (this.inStyle != null)
            {
                this.inStyle.Changed -= new EventHandler(this.OnNamedStyleChanged);
                this.inStyle.Changed += new EventHandler(this.OnNamedStyleChanged);
            }
            if (this.outStyle != null)
            {
                this.outStyle.Changed -= new EventHandler(this.OnNamedStyleChanged);
                this.outStyle.Changed += new EventHandler(this.OnNamedStyleChanged);
            }
        }

        /// <summary>
        /// Does nothing without a SheetView; when the filter is manual, no invalidation happens.
        /// </summary>
        public void OnNamedStyleChanged(object o, EventArgs e)
        {
            if (this.SheetView == null)
            {
                return;
            }
            if (!((IManualRowFilterSupport)this).IsManual)
            {
                this.SheetView.InvalidateRowFilter(false, false);
            }
        }

        /// <summary>
        /// Returns the stored NamedStyle as a StyleInfo, or null when none was set.
        /// </summary>
        public StyleInfo InStyle
        {
            get
            {
                return this.inStyle;
            }
        }

        public StyleInfo OutStyle
        {
            get
            {
                return this.outStyle;
            }
        }

        /// <summary>
        /// Same attribute rules as HideRowFilter.Serialize. Each non-null style is written as a
        /// clone inside its own wrapper element, and the wrapper names must match the names
        /// Deserialize tests for.
        /// </summary>
        public override bool Serialize(XmlTextWriter w)
        {
            w.WriteStartElement("StyleRowFilter");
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
            if (this.inStyle != null)
            {
                w.WriteStartElement("FilteredInStyle");
                NamedStyle namedStyle = (NamedStyle)this.inStyle.Clone();
                namedStyle.Serialize(w);
                w.WriteEndElement();
            }
            if (this.outStyle != null)
            {
                w.WriteStartElement("FilteredOutStyle");
                NamedStyle namedStyle = (NamedStyle)this.outStyle.Clone();
                namedStyle.Serialize(w);
                w.WriteEndElement();
            }
            this.ColumnDefinitions.Serialize(w);
            base.Serialize(w);
            w.WriteEndElement();

            return true;
        }

        /// <summary>
        /// Walks the element the same way as HideRowFilter.Deserialize. After a nested reader
        /// consumes a style or a FilterByStrings element, flag is cleared, so the next pass
        /// examines the node where that reader stopped instead of skipping past it with another
        /// Read.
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
                            if (r.Name.Equals("StyleRowFilter"))
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    if (r.Name.Equals("StyleRowFilter"))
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
                    if (r.Name.Equals("FilteredInStyle"))
                    {
                        // A new NamedStyle replaces the old one and gets its handler directly; if
                        // Init runs later, its remove-then-add still leaves a single handler.
                        this.inStyle = new NamedStyle();
                        this.inStyle.Deserialize(Serializer.ExtractNode(r));
                        this.inStyle.Changed += new EventHandler(this.OnNamedStyleChanged);
                        flag = false;
                        continue;
                    }
                    if (r.Name.Equals("FilteredOutStyle"))
                    {
                        this.outStyle = new NamedStyle();
                        this.outStyle.Deserialize(Serializer.ExtractNode(r));
                        this.outStyle.Changed += new EventHandler(this.OnNamedStyleChanged);
                        flag = false;
                        continue;
                    }
                    if (r.Name.Equals("FilterByStrings"))
                    {
                        base.Deserialize(r);
                        flag = false;
                        continue;
                    }
                    if (r.Name.Equals("FilterColumnDefinitions"))
                    {
                        // Unlike HideRowFilter, the filter is not reapplied here. Init, which
                        // restores the common auto filter and re-attaches the style handlers, runs
                        // only if the reader is left on a FilterColumnDefinitions node.
                        this._ColumnDefinitions = new FilterColumnDefinitionCollection();
                        this._ColumnDefinitions.Deserialize(r, this.SheetView);
                        if (!r.Name.Equals("FilterColumnDefinitions"))
                        {
                            continue;
                        }
                        this.Init();
                        continue;
                    }
                }
            }
            // A missing version (-1) and version 1 both convert; unlike HideRowFilter, this filter
            // does not assign itself to SheetView.RowFilter.
            if (num <= 1)
            {
                base.NewConversion();
            }
            return true;
        }
    }
}
