/*
 * Extends SortInfo with what a sort key sorts on (cell values, cell colour, font colour or a
 * conditional-formatting icon) and the colour or icon involved. Instances come from a spreadsheet
 * sort field, from explicit index, colour or icon arguments, or from copying another instance.
 * Binary serialization writes a version number and the extra fields; when reading, version 2 keys
 * are used, and a missing version key falls back to short member names. The XML path writes index
 * and direction, plus SortBy and an icon set or ARGB colour for non-value sorts, and reads them
 * back with a flag-driven node loop.
 */
using System;
using System.Runtime.Serialization;
using System.Drawing;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Win.AutoFilter;
using Color = System.Drawing.Color;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The ComplexSortInfo class is used internally by the sort dialog and is not intended for public use.
    /// </summary>
    [Serializable]
    public class ComplexSortInfo : SortInfo, ISerializeSupport
    {
        /// <summary>
        /// What this key sorts on; constructors that don't set it leave it at the enum's default
        /// value.
        /// </summary>
        SortBy _sortBy;
        /// <summary>
        /// Stored under ComplexSortInfo_saveVersion; the serialization constructor reads the
        /// readable keys only when the stored version is at least 2.
        /// </summary>
        const int SaveFormatVersion = 2;

        internal ComplexSortInfo()
        {
        }

        internal ComplexSortInfo(GrapeCity.Spreadsheet.Sort sort, GrapeCity.Spreadsheet.ISortField sortField)
        {
            // The SheetView is found only when the worksheet is a SpreadWorksheet2; for any other
            // worksheet sheet stays null and the key index is stored without column mapping.
            GrapeCity.Spreadsheet.Worksheet worksheet = sort.GetWorksheet();
            global::SpreadWorksheet2 spreadSheet = worksheet as global::SpreadWorksheet2;
            SheetView sheet = spreadSheet != null ? spreadSheet.SheetView : null;
            // The field keeps its key as an offset in the sorted range; the entry keeps the sheet's
            // column (or row), as a view index when the sheet maps its columns.
            int key = global::SortApplier.GetKeyIndex(sort, sortField);
            Index = (sheet != null && sheet.HasColumnMapping) ? sheet.GetViewColumnFromModelColumn(key) : key;
            // Any order other than Ascending, descending included, leaves Ascending false.
            Ascending = sortField.Order == GrapeCity.Spreadsheet.SortOrder.Ascending;
            if (sortField.SortOn == GrapeCity.Spreadsheet.SortOn.Background || sortField.SortOn == GrapeCity.Spreadsheet.SortOn.Foreground)
            {
                // A font-colour field holds the colour; a cell-colour field holds a fill, whose
                // pattern colour is the colour sorted on.
                object value = sortField.SortOnValue;
                // A value that is neither a Fill nor a Color falls back to the default colour,
                // which is then converted with the workbook like any other.
                GrapeCity.Spreadsheet.Color color = value is GrapeCity.Spreadsheet.Fill
                    ? ((GrapeCity.Spreadsheet.Fill)value).PatternColor
                    : (value is GrapeCity.Spreadsheet.Color ? (GrapeCity.Spreadsheet.Color)value : default(GrapeCity.Spreadsheet.Color));
                Color = color.ToDrawingColor(worksheet.Workbook);
            }
            // An icon field whose value isn't a CfIcon leaves IconSetIndex null, while SortBy
            // below still becomes the icon kind.
            if (sortField.SortOn == GrapeCity.Spreadsheet.SortOn.Icon && sortField.SortOnValue is GrapeCity.Spreadsheet.CfIcon)
            {
                IconSetIndex = new ConditionalFormattingIconSetIndex((GrapeCity.Spreadsheet.CfIcon)sortField.SortOnValue);
            }
            // SortOn and SortBy share their numeric values (value, cell colour, font colour, icon).
            this.SortBy = (SortBy)sortField.SortOn;
        }

        /// <summary>
        /// Gets or sets the comparer to compare cell values.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override System.Collections.IComparer Comparer
        {
            // The getter returns null and the setter discards its value, so a complex sort carries
            // no custom comparer and assigning one, as the copy constructor does, changes nothing.
            get => null;
            set { }
        }

        /// <summary>
        /// Plain value sort on one column or row; colour, icon set and SortBy keep their defaults.
        /// </summary>
        public ComplexSortInfo(int index, bool ascending)
            : base(index, ascending)
        {
        }

        /// <summary>
        /// This is a copy constructor.
        /// </summary>
        /// <param name="source"></param>
        public ComplexSortInfo(ComplexSortInfo source)
        {
            // Properties are copied by assignment, so the IconSetIndex object is shared with the
            // source rather than cloned.
            Ascending = source.Ascending;
            Color = source.Color;
            Comparer = source.Comparer;
            IconSetIndex = source.IconSetIndex;
            Index = source.Index;
            SortBy = source.SortBy;
        }

        Color _color;

        /// <summary>
        /// Colour sorted on by cell-colour or font-colour keys; only internal code can change it
        /// after construction.
        /// </summary>
        public Color Color
        {
            get
            {
                return _color;
            }
            internal set
            {
                _color = value;
            }
        }

        /// <summary>
        /// isForeColor chooses between the text colour (FontColor) and the fill colour (CellColor)
        /// as the sort basis.
        /// </summary>
        public ComplexSortInfo(int index, Color color, bool isForeColor, bool ascending)
            : base(index, ascending)
        {
            this._color = color;
            this._sortBy = isForeColor ? FarPoint.Win.Spread.SortBy.FontColor : FarPoint.Win.Spread.SortBy.CellColor;
        }

        ConditionalFormattingIconSetIndex _iconSetIndex;

        public ConditionalFormattingIconSetIndex IconSetIndex
        {
            get { return _iconSetIndex; }
            internal set { _iconSetIndex = value; }
        }

        /// <summary>
        /// Icon sort: keeps the icon-set index and marks the key as CellIcon.
        /// </summary>
        public ComplexSortInfo(int index, ConditionalFormattingIconSetIndex icon, bool ascending)
            : base(index, ascending)
        {
            this._iconSetIndex = icon;
            this._sortBy = FarPoint.Win.Spread.SortBy.CellIcon;
        }

        [Obsolete("This constructor has been deprecated.Use constructor ComplexSortInfo(int, ConditionalFormattingIconSetIndex, bool) instead.")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public ComplexSortInfo(int index, ConditionalFormattingIcon icon, bool ascending)
            : base(index, ascending)
        {
            // The single icon is wrapped in an icon-set index, so the instance ends up in the same
            // state as one built with the newer constructor.
            this._iconSetIndex = new ConditionalFormattingIconSetIndex(icon);
            this._sortBy = FarPoint.Win.Spread.SortBy.CellIcon;
        }

        protected ComplexSortInfo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // support version 1-2
            try
            {
                // SerializationInfo.GetInt32 throws SerializationException when the key is absent,
                // which sends data without a version key into the catch block below.
                int ii = info.GetInt32("ComplexSortInfo_saveVersion");

                // A stored version below 2 leaves colour, icon set and SortBy at their defaults.
                if (ii >= 2)
                {
                    _color = (Color)info.GetValue("color", typeof(Color));
                    _iconSetIndex = (ConditionalFormattingIconSetIndex)info.GetValue("icon", typeof(ConditionalFormattingIconSetIndex));
                    _sortBy = (FarPoint.Win.Spread.SortBy)info.GetValue("sortBy", typeof(SortBy));
                }
            }
            catch (SerializationException)
            {
                FarPoint.Win.Spread.ConditionalFormattingIcon icon;

                // Without a version key the three fields are read from short member names:
                // unprefixed when the stored type is exactly ComplexSortInfo, and otherwise
                // prefixed with the declaring class name, tried first with the namespace and then
                // without it.
                if (info.ObjectType == typeof(ComplexSortInfo))
                {
                    _color = (Color)info.GetValue("b", typeof(Color));
                    icon = (FarPoint.Win.Spread.ConditionalFormattingIcon)info.GetValue("c", typeof(FarPoint.Win.Spread.ConditionalFormattingIcon));
                    _sortBy = (FarPoint.Win.Spread.SortBy)info.GetValue("a", typeof(FarPoint.Win.Spread.SortBy));
                }
                else
                {
                    try
                    {
                        _color = (Color)info.GetValue("FarPoint.Win.Spread.ComplexSortInfo+b", typeof(Color));
                        icon = (FarPoint.Win.Spread.ConditionalFormattingIcon)info.GetValue("FarPoint.Win.Spread.ComplexSortInfo+c", typeof(FarPoint.Win.Spread.ConditionalFormattingIcon));
                        _sortBy = (FarPoint.Win.Spread.SortBy)info.GetValue("FarPoint.Win.Spread.ComplexSortInfo+a", typeof(FarPoint.Win.Spread.SortBy));
                    }
                    catch (SerializationException)
                    {
                        _color = (Color)info.GetValue("ComplexSortInfo+b", typeof(Color));
                        icon = (FarPoint.Win.Spread.ConditionalFormattingIcon)info.GetValue("ComplexSortInfo+c", typeof(FarPoint.Win.Spread.ConditionalFormattingIcon));
                        _sortBy = (FarPoint.Win.Spread.SortBy)info.GetValue("ComplexSortInfo+a", typeof(FarPoint.Win.Spread.SortBy));
                    }
                }

                // These formats hold one icon value, which is wrapped into an icon-set index to
                // match the current field.
                _iconSetIndex = new ConditionalFormattingIconSetIndex(icon);
            }
        }

        #region ISerializable Members

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base fields go first, then the version and the three fields under the keys the
            // serialization constructor reads for version 2 and later.
            base.GetObjectData(info, context);
            info.AddValue("ComplexSortInfo_saveVersion", SaveFormatVersion);
            info.AddValue("color", _color);
            info.AddValue("icon", _iconSetIndex);
            info.AddValue("sortBy", _sortBy);
        }

        #endregion ISerializable Members

        public SortBy SortBy
        {
            get
            {
                return _sortBy;
            }
            internal set { _sortBy = value; }
        }

        /// <summary>
        /// This property has been deprecated.Use IconSetIndex to get icon information instead.
        /// </summary>
        [Obsolete("This property has been deprecated.Use IconSetIndex to get icon information instead.")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public ConditionalFormattingIcon Icon
        {
            // Reports the icon held by the icon-set index, or None when no icon set is stored, as
            // for value and colour sorts.
            get
            {
                if (_iconSetIndex != null)
                {
                    return _iconSetIndex.Icon;
                }
                else
                {
                    return ConditionalFormattingIcon.None;
                }
            }
        }

        bool ISerializeSupport.Serialize(System.Xml.XmlTextWriter writer)
        {
            // Numbers and booleans are written with the invariant culture so Deserialize can parse
            // them with XmlConvert on any machine.
            writer.WriteElementString("Index", this.Index.ToString(System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteElementString("Ascending", this.Ascending.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // A value sort writes only index and direction; icon sorts write the icon set, others
            // write the colour as ARGB.
            if(this._sortBy!=FarPoint.Win.Spread.SortBy.Values)
            {
                Serializer.SerializeEnum(this._sortBy, "SortBy", writer);
                if(this._sortBy==FarPoint.Win.Spread.SortBy.CellIcon)
                {
                    Serializer.SerializeObject(_iconSetIndex, "IconSetIndex", writer);
                }
                else
                {
                    int argb = _color.ToArgb();
                    writer.WriteElementString("Color", argb.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    // ToArgb alone can't tell Color.Empty from a real colour with the same ARGB
                    // value, so an extra IsEmpty element lets Deserialize restore the empty
                    // colour.
                    if(_color.IsEmpty)
                    {
                        writer.WriteElementString("IsEmpty", bool.TrueString);
                    }
                }
            }
            // Reports success in every case; nothing above returns early.
            return true;
        }
        bool ISerializeSupport.Deserialize(System.Xml.XmlNodeReader reader)
        {
            // When flag is false the loop skips Read and handles the reader's current node again;
            // it is cleared after the nested IconSetIndex read so the node that read stops on is
            // not skipped.
            bool flag = true;

            // Each read_ flag means the reader is inside that element, so the next text node is
            // parsed as its value; the matching end element clears the flag.
            bool read_index = false;
            bool read_asc = false;
            bool read_sortBy = false;
            bool read_color = false;
            bool read_icon = false;
            bool read_isempty = false;

            // The loop ends only when Read returns false.
            while (true)
            {
                if (flag)
                {
                    if (!reader.Read())
                    {
                        break;
                    }
                }
                else
                {
                    flag = true;
                }
                switch (reader.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        {
                            if (reader.Name.Equals("Index"))
                            {
                                read_index = true;
                            }
                            else if (reader.Name.Equals("Ascending"))
                            {
                                read_asc = true;
                            }
                            else if (reader.Name.Equals("SortBy"))
                            {
                                read_sortBy = true;
                            }
                            else if (reader.Name.Equals("IconSetIndex"))
                            {
                                _iconSetIndex = (ConditionalFormattingIconSetIndex)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ConditionalFormattingIconSetIndex));
                                flag = false;
                            }
                            else if (reader.Name.Equals("Icon"))
                            {
                                read_icon = true;
                            }
                            else if (reader.Name.Equals("Color"))
                            {
                                read_color = true;
                            }
                            else if (reader.Name.Equals("IsEmpty"))
                            {
                                read_isempty = true;
                            }
                            break;
                        }
                    case System.Xml.XmlNodeType.Text:
                        {
                            if (read_index)
                            {
                                Index = System.Xml.XmlConvert.ToInt32(reader.Value);
                            }
                            else if (read_asc)
                            {
                                // Lower-cased first because Serialize writes True or False, while
                                // XmlConvert.ToBoolean accepts only the lower-case forms (or 1 and
                                // 0).
                                Ascending = System.Xml.XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                            }
                            else if (read_sortBy)
                            {
                                _sortBy = (SortBy)Serializer.DeserializeEnumValue(reader.Value, typeof(SortBy));
                            }
                            else if (read_icon)
                            {
                                FarPoint.Win.Spread.ConditionalFormattingIcon icon = (FarPoint.Win.Spread.ConditionalFormattingIcon)Serializer.DeserializeEnumValue(reader.Value, typeof(FarPoint.Win.Spread.ConditionalFormattingIcon));
                                _iconSetIndex = new ConditionalFormattingIconSetIndex(icon);
                            }
                            else if (read_color)
                            {
                                // Rebuilds the colour from the ARGB integer; an IsEmpty element
                                // written after it then replaces the colour with Color.Empty.
                                int argb = System.Xml.XmlConvert.ToInt32(reader.Value);
                                _color = Color.FromArgb(argb);
                            }
                            else if(read_isempty)
                            {
                                _color = Color.Empty;
                            }
                            break;
                        }
                    case System.Xml.XmlNodeType.EndElement:
                        {
                            // Each flag is cleared only on the end tag with its own name, so text
                            // from any other element inside is still read as that element's value.
                            if (read_index && reader.Name.Equals("Index"))
                            {
                                read_index = false;
                            }
                            else if (read_asc && reader.Name.Equals("Ascending"))
                            {
                                read_asc = false;
                            }
                            else if (read_sortBy && reader.Name.Equals("SortBy"))
                            {
                                read_sortBy = false;
                            }
                            else if (read_icon && reader.Name.Equals("Icon"))
                            {
                                read_icon = false;
                            }
                            else if (read_color && reader.Name.Equals("Color"))
                            {
                                read_color = false;
                            }
                            else if (read_isempty)
                            {
                                if(reader.Name.Equals("IsEmpty"))
                                    read_isempty=false;
                            }
                            break;
                        }
                }
            }
            return true;
        }
    }
}
