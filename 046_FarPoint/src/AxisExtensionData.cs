/*
 * Holds the settings of one row or column header (resizability, page break, merge policy, tag,
 * sort indicator, and auto-filter and auto-sort indices) and tracks whether each one was set
 * explicitly. Setters record that state through a has-flag, or, for the tag and the two indices,
 * through a non-null or non -1 value. The Has, Reset, IsEmpty, equality and merge methods read
 * that set-state rather than the values alone. The same state is written and read back through
 * binary serialization, an XML writer and OpenXml export/import of a "data" element. The Get
 * overrides pass set values to the base spreadsheet layer as nullables, where null means unset.
 */
using System;
using FarPoint.Win.Spread.Model;
using System.Runtime.Serialization;
using System.Collections;

/// <summary>
/// 行、列ヘッダーエクステンションデータ
/// </summary>
[Serializable()]
internal class AxisExtensionData : GrapeCity.Spreadsheet.Win.SpreadWinAxisExtendData, ISerializable, ICloneable
{
    private const bool DefaultResizable = true;
    private const bool DefaultPageBreak = false;
    private const FarPoint.Win.Spread.Model.MergePolicy DefaultMergePolicy = FarPoint.Win.Spread.Model.MergePolicy.None;
    private const object DefaultTag = null;
    private const FarPoint.Win.Spread.Model.SortIndicator DefaultSortIndicator = FarPoint.Win.Spread.Model.SortIndicator.None;
    private const int DefaultAutoFilterIndex = -1;
    private const int DefaultAutoSortIndex = -1;

    /// <summary>
    /// The has-flags record an explicit assignment. A value equal to its default, such as
    /// MergePolicy.None set through the property, therefore still counts as set.
    /// </summary>
    private bool hasResizable;
    private bool hasPageBreak;
    private bool hasMergePolicy;
    private bool hasSortIndicator;
    private bool pageBreak;
    private MergePolicy mergePolicy = FarPoint.Win.Spread.Model.MergePolicy.None;
    private object tag=null;
    private FarPoint.Win.Spread.Model.SortIndicator sortIndicator = FarPoint.Win.Spread.Model.SortIndicator.None;

    private bool resizable = true;
    /// <summary>
    /// Uses -1 as the unset marker instead of a flag, so assigning -1 through AutoFilterIndex is
    /// the same as resetting it; the same holds for autoSortIndex.
    /// </summary>
    private int autoFilterIndex = -1; //Autofilter index of the column
    private int autoSortIndex = -1; //auto-sort indicator
			
    #region CreateExportImport
    /// <summary>
    /// 行、列ヘッダーエクステンションデータを初期化します。
    /// </summary>
    public AxisExtensionData()
    {
    }

    protected AxisExtensionData(SerializationInfo info, StreamingContext context)
    {
		autoFilterIndex = -1;
		autoSortIndex = -1;

        // Walks the stored entries instead of asking for each name. Entries absent from the stream
        // leave fields at their initial values, and unknown names are ignored.
        SerializationInfoEnumerator objlStore = info.GetEnumerator();
		while (objlStore.MoveNext())
		{
			SerializationEntry entry = objlStore.Current;
			// Each case goes through the property setter, which also raises the matching has-flag,
			// so a restored object reports the same Has state it was saved with. A stored value of
			// another type makes the cast throw InvalidCastException.
			switch (entry.Name)
			{
				case "Tag":
					this.Tag = entry.Value;
					break;
                case "Resizable":
                    this.Resizable = (bool)entry.Value;
                    break;
                case "SortIndicator":
                    this.SortIndicator = (SortIndicator)entry.Value;
                    break;
                case "PageBreak":
                    this.PageBreak = (bool)entry.Value;
                    break;
				case "MergePolicy":
					this.MergePolicy = (MergePolicy) entry.Value;
					break;
				case "AutoFilterIndex":
					this.AutoFilterIndex = (int)entry.Value;
					break;
				case "AutoSortIndex":
					this.AutoSortIndex = (int)entry.Value;
					break;
			}
		}
    }

	/// <summary>
	/// Builds a name-to-value table of only the properties that report set, under the same keys
	/// GetObjectData uses; an object with nothing set yields an empty table.
	/// </summary>
	internal Hashtable ToHashtable()
	{
		Hashtable objlProperty = new Hashtable();
		if (HasTag())objlProperty.Add("Tag",this.Tag);
		if (HasSortIndicator())objlProperty.Add("SortIndicator",this.SortIndicator);
		if (HasMergePolicy())objlProperty.Add("MergePolicy",this.MergePolicy);
		if (HasAutoFilterIndex())objlProperty.Add("AutoFilterIndex",this.AutoFilterIndex);
		if (HasAutoSortIndex())objlProperty.Add("AutoSortIndex",this.AutoSortIndex);
		return objlProperty;
	}

    /// <summary>
    /// シリアル化に必要なデータをセットアップします。
    /// </summary>
    /// <param name="info">System.Runtime.Serialization.SerializationInfo</param>
    /// <param name="context">System.Runtime.Serialization.StreamingContext</param>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
        // Only set properties are added, which is why the deserialization constructor must
        // tolerate missing entries.
        if (HasTag()) info.AddValue("Tag", this.Tag);
        if (HasSortIndicator()) info.AddValue("SortIndicator", this.SortIndicator);
        if (HasMergePolicy()) info.AddValue("MergePolicy", this.MergePolicy);
		if (HasAutoFilterIndex())info.AddValue("AutoFilterIndex", this.AutoFilterIndex);
		if (HasAutoSortIndex())info.AddValue("AutoSortIndex", this.AutoSortIndex);
		if (HasResizable()) info.AddValue("Resizable", this.Resizable);
		if (this.hasPageBreak) info.AddValue("PageBreak", this.PageBreak);
	}

    /// <summary>
    /// Clears every set-state at once; afterwards each Has method returns false and IsEmpty returns
    /// true.
    /// </summary>
    public void Reset()
    {
        this.mergePolicy = FarPoint.Win.Spread.Model.MergePolicy.None;
        this.tag = null;
        this.sortIndicator = FarPoint.Win.Spread.Model.SortIndicator.None;
        this.hasResizable = false;
        ResetPageBreak();
        this.hasMergePolicy = false;
        this.hasSortIndicator = false;
        this.autoFilterIndex = -1;
        this.autoSortIndex = -1;
    }

    public object Clone()
    {
        // The copy is an AxisExtensionCopy rather than another AxisExtensionData. Sort indicator,
        // merge policy and indices are assigned only when set, so the copy's own setters see only
        // set values; the tag is always assigned.
        AxisExtensionCopy copy = new AxisExtensionCopy();
        if (this.hasSortIndicator)
            copy.SortIndicator = this.sortIndicator;
        copy.Tag = this.tag;
        if (this.hasMergePolicy)
            copy.MergePolicy = this.mergePolicy;
        if (this.autoFilterIndex != -1)
            copy.AutoFilterIndex = this.autoFilterIndex;
        if (this.autoSortIndex != -1)
            copy.AutoSortIndex = this.autoSortIndex;
        return copy;
    }

    public bool Resizable
    {
        get { return this.resizable; }
        set
        {
            this.resizable = value;
            this.hasResizable = true;
        }
    }

    public bool HasResizable()
    {
        return this.hasResizable;
    }

    /// <summary>
    /// Restores the default true and clears the flag, so GetResizable returns null afterwards.
    /// </summary>
    public void ResetResizable()
    {
        this.resizable = true;
        this.hasResizable = false;
    }

    public bool PageBreak
    {
        get { return this.pageBreak; }
        set
        {
            this.pageBreak = value;
            this.hasPageBreak = true;
        }
    }
    public void ResetPageBreak()
    {
        this.pageBreak = false;
        this.hasPageBreak = false;
    }

    public FarPoint.Win.Spread.Model.MergePolicy MergePolicy
    {
        get
        {
            return this.mergePolicy;
        }
        set
        {
            this.mergePolicy = value;
            this.hasMergePolicy = true;
        }
    }

    public bool HasMergePolicy()
    {
        return this.hasMergePolicy;
    }

    public void ResetMergePolicy()
    {
        this.mergePolicy = FarPoint.Win.Spread.Model.MergePolicy.None;
        this.hasMergePolicy = false;
    }



    /// <summary>
    /// The tag has no flag: it counts as set whenever it is non-null, so assigning null is
    /// equivalent to ResetTag.
    /// </summary>
    public object Tag
    {
        get
        {
            return tag;
        }
        set
        {
                this.tag = value;
        }
    }

    public bool HasTag()
    {
        return this.tag != null;
    }

    public void ResetTag()
    {
        this.tag = null;
    }

    public FarPoint.Win.Spread.Model.SortIndicator SortIndicator
    {
        get
        {
            return this.sortIndicator;
        }
        set
        {
            this.sortIndicator = value;
            this.hasSortIndicator = true;
        }
    }

    public bool HasSortIndicator()
    {
        return this.hasSortIndicator;
    }

    public void ResetSortIndicator()
    {
        this.sortIndicator = FarPoint.Win.Spread.Model.SortIndicator.None;
        this.hasSortIndicator = false;
    }

	/// <summary>
	/// For example, AutoFilterIndex = 0 makes this true, while AutoFilterIndex = -1 makes it false.
	/// </summary>
	public bool HasAutoFilterIndex()
	{
		return autoFilterIndex != -1;
	}

	//Autofilter index of the column
	public int AutoFilterIndex
	{
		get
		{
			return autoFilterIndex;
		}
		set
		{
			autoFilterIndex = value;
		}
	}

	public void ResetAutoFilterIndex()
	{
		this.autoFilterIndex = -1;
	}

	public bool HasAutoSortIndex()
	{
		return autoSortIndex != -1;
	}

	//auto-sort indicator
	public int AutoSortIndex
	{
		get
		{
			return autoSortIndex;
		}
		set
		{
			autoSortIndex = value;
		}
	}

	public void ResetAutoSortIndex()
	{
		this.autoSortIndex = -1;
	}

	public bool HasProperty(SheetAxisProperty property)
	{
		// Any is answered as "not empty", and each named property by its own Has method; a
		// property with no branch below returns false.
		bool result = property==SheetAxisProperty.Any ? !(IsEmpty()) : false;
		if (property==SheetAxisProperty.MergePolicy)
		    result = this.HasMergePolicy();
		else if (property==SheetAxisProperty.Tag)
		    result = this.HasTag();
		else if (property==SheetAxisProperty.SortIndicator)
		    result = this.HasSortIndicator();
		else if (property==SheetAxisProperty.AutoFilterIndex)
		    result = this.HasAutoFilterIndex();
		else if (property==SheetAxisProperty.AutoSortIndex)
		    result = this.HasAutoSortIndex();
		return result;
	}

	/// <summary>
	/// A property with no branch here is left unchanged.
	/// </summary>
	public void ResetProperty(SheetAxisProperty property)
	{
		if (property==SheetAxisProperty.MergePolicy)
			ResetMergePolicy();
		else if (property==SheetAxisProperty.Tag)
			ResetTag();
		else if (property==SheetAxisProperty.SortIndicator)
			ResetSortIndicator();
		else if (property==SheetAxisProperty.AutoFilterIndex)
			ResetAutoFilterIndex();
		else if (property==SheetAxisProperty.AutoSortIndex)
			ResetAutoSortIndex();
	}

    public bool IsEmpty() { return IsEmptyInternal(); }

    /// <summary>
    /// The object is empty when none of the listed properties reports set through HasProperty.
    /// </summary>
    internal override bool IsEmptyInternal()
    {
        if (HasProperty(SheetAxisProperty.SortIndicator) 
             || HasProperty(SheetAxisProperty.Tag)
             || HasProperty(SheetAxisProperty.MergePolicy)
             || HasProperty(SheetAxisProperty.PageBreak)
             || HasProperty(SheetAxisProperty.AutoFilterIndex)
             || HasProperty(SheetAxisProperty.AutoSortIndex)
        )    
            return false;
        return true;

    }

    public bool IsEqualTo(GrapeCity.Spreadsheet.Win.SpreadWinAxisExtendData value)
    {
        return EqualsInternal(value);
    }

    /// <summary>
    /// Two objects are equal only if, for each property, both are unset or both are set with the
    /// same value. For example, MergePolicy set to None on one side and unset on the other compares
    /// unequal. Tags are compared with object ==, which is reference identity, so two separately
    /// boxed 5s differ. A value of any other type returns false.
    /// </summary>
    internal override bool EqualsInternal(GrapeCity.Spreadsheet.Win.SpreadWinAxisExtendData value)
    {
        if (value is AxisExtensionData)
        {
            AxisExtensionData objlValue = (AxisExtensionData)value;
            if ( (!HasMergePolicy() && ! objlValue.HasMergePolicy()) || (HasMergePolicy() && objlValue.HasMergePolicy() && MergePolicy == objlValue.MergePolicy))
            {
	            if ( (! HasSortIndicator() && ! objlValue.HasSortIndicator()) || (HasSortIndicator() && objlValue.HasSortIndicator() && SortIndicator == objlValue.SortIndicator))
	            {
                    if ((!HasTag() && !objlValue.HasTag()) || (HasTag() && objlValue.HasTag() && Tag == objlValue.Tag))
		            {
			            if ( (! HasAutoFilterIndex() && ! objlValue.HasAutoFilterIndex()) || (HasAutoFilterIndex() && objlValue.HasAutoFilterIndex() && AutoFilterIndex == objlValue.AutoFilterIndex))
			            {
				            return (! HasAutoSortIndex() && ! objlValue.HasAutoSortIndex()) || (HasAutoSortIndex() && objlValue.HasAutoSortIndex() && AutoSortIndex == objlValue.AutoSortIndex);
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Overlays onto this object the merge policy, tag, sort indicator and indices that are set on
    /// value. Properties unset there keep their current values here, and a null or empty value
    /// changes nothing.
    /// </summary>
    public void MergeFrom(AxisExtensionData value)
    {
        if (value != null)
        {
            if (!value.IsEmpty())
            {
                if (value.hasMergePolicy)
                {
                    this.mergePolicy = value.mergePolicy;
                    this.hasMergePolicy = true;
                }
                if (value.tag != null)
                    this.tag = value.tag;
                if (value.hasSortIndicator)
                {
                    this.sortIndicator = value.sortIndicator;
                    this.hasSortIndicator = true;
                }
                if (value.autoFilterIndex != -1)
                    this.autoFilterIndex = value.autoFilterIndex;
                if (value.autoSortIndex != -1)
                    this.autoSortIndex = value.autoSortIndex;
            }
        }
    }

    #endregion

    #region Serialize Deserialize

    /// <summary>
    /// Writes nothing for an empty object. Indices use the invariant culture, so 1234 is written as
    /// "1234" with no group separator, and the sort indicator is written by its enum name.
    /// </summary>
    internal override void Serialize(System.Xml.XmlTextWriter writer)
    {
        if (IsEmpty()) return;
        if (HasAutoFilterIndex())
        {
            writer.WriteElementString("AutoFilterIndex", AutoFilterIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        if (HasAutoSortIndex())
        {
            writer.WriteElementString("AutoSortIndex", AutoSortIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        if (HasSortIndicator())
        {
            writer.WriteElementString("SortIndicator", this.SortIndicator.ToString());
        }
        if (HasTag())
        {
            FarPoint.Win.Serializer.SerializeObject(this.Tag, "Tag", writer);
        }

    }

    #endregion

    #region RowHeader ColumnHeader Extend Method
    /// <summary>
    /// Returns null when no page break was set, and otherwise returns the stored value, which may
    /// be false.
    /// </summary>
    internal override System.Nullable<bool> GetPageBreak()
    {
        if (!this.hasPageBreak) return null;
        return this.pageBreak;
    }

    /// <summary>
    /// Converts by numeric value, through byte, to the spreadsheet's MergePolicy. It returns null
    /// when unset even though the field then holds None.
    /// </summary>
    internal override System.Nullable<GrapeCity.Spreadsheet.MergePolicy> GetMergePolicy()
    {
        if (this.HasMergePolicy())
            return (GrapeCity.Spreadsheet.MergePolicy)((byte)this.MergePolicy);
        else
            return null;
    }

    internal override System.Nullable<bool> GetResizable()
    {
        if (!hasResizable) return null;
        return resizable;
    }

    /// <summary>
    /// Clears both flags, so GetPageBreak and GetResizable return null afterwards.
    /// </summary>
    internal override void ExecuteResetPageBreakAndResizable()
    {
        ResetResizable();
        ResetPageBreak();
    }
    #endregion

    #region Export and Import

    /// <summary>
    /// Always true, so export runs even for an empty object, which then writes an empty data
    /// element.
    /// </summary>
    public override bool IsRequiredExport(GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context)
    {
        return true;
    }

    public override void ExportExtensionData(System.Xml.XmlWriter writer, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context)
    {
        writer.WriteStartElement("data");

        if (this.HasAutoFilterIndex())
        {
            // For example, AutoFilterIndex 3 becomes autoFilterIndex="3".
            writer.WriteAttributeString("autoFilterIndex", AutoFilterIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        if (this.HasAutoSortIndex())
        {
            writer.WriteAttributeString("autoSortIndex", AutoSortIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        if (this.HasSortIndicator())
        {
            // Written as the enum's integer value, not its name as in Serialize;
            // ImportExtensionData parses it back with int.Parse.
            writer.WriteAttributeString("sortIndicator", ((int)this.SortIndicator).ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

		// Uses the same non-null test as HasTag.
		if (this.Tag != null)
		{
			GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.WriteObject(writer, "tag", this.Tag);
		}

        writer.WriteEndElement();

    }

    public override void ImportExtensionData(System.Xml.XmlReader reader, GrapeCity.Spreadsheet.IO.OpenXml.ImportContext context)
    {
        // Must be read before moving to attributes, because IsEmptyElement reports false while the
        // reader sits on an attribute node.
        bool isEmpty = reader.IsEmptyElement;

        if (reader.MoveToFirstAttribute())
        {
            do
            {
                switch (reader.Name)
                {
                    case "mergePolicy":
                        // int.Parse uses the current culture and throws FormatException on
                        // non-numeric text. Each value goes through its setter, so the matching
                        // property reports set afterwards.
                        this.MergePolicy = (FarPoint.Win.Spread.Model.MergePolicy)int.Parse(reader.Value);
                        break;
                    case "autoFilterIndex":
                        this.AutoFilterIndex = int.Parse(reader.Value);
                        break;

                    case "autoSortIndex":
                        this.AutoSortIndex = int.Parse(reader.Value);
                        break;

                    case "sortIndicator":
                        this.SortIndicator = (FarPoint.Win.Spread.Model.SortIndicator)int.Parse(reader.Value);
                        break;
                }
            } while (reader.MoveToNextAttribute());

        }

        // A self-closing element such as <data autoFilterIndex="3"/> has no children, so only its
        // attributes are read.
        if (! isEmpty)
        {
            // Read moves from the attribute position to the next node. The loop stops at the first
            // node that is not an element, such as the closing data tag or text.
            while (reader.Read() && reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                if (reader.LocalName == "tag")
                {
                    this.Tag = GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.ReadObject(reader);
                }
                else
                    GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.IgnoreReadingElement(reader);
            }


            GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.IgnoreReadingElement(reader);
        }

    }

    #endregion
}
