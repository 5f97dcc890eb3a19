using System;
using FarPoint.Win.Spread.Model;

/// <summary>
/// Represents spreadsheet column/row.
/// </summary>
[Serializable()]
internal class SheetAxisExtension : GrapeCity.Spreadsheet.Win.SpreadWinAxisExtendData, System.Runtime.Serialization.ISerializable, System.ICloneable
{
    private const bool DEF_RESIZABLE = true;
    private const bool DEF_PAGEBREAK = false;
    private const MergePolicy DEF_MERGEPOLICY = MergePolicy.None;
    private const object DEF_TAG = null;
    private const SortIndicator DEF_SORTINDICATOR = SortIndicator.None;
    private const int DEF_AUTOFILTERINDEX = -1;
    private const int DEF_AUTOSORTINDEX = -1;

    private bool modifiedResizable = false;
    private bool modifiedPageBreak = false;
    private bool modifiedMergePolicy = false;
    private bool modifiedSortIndicator = false;

    private bool resizable = true;
    private bool pageBreak = DEF_PAGEBREAK;
    private MergePolicy mergePolicy = DEF_MERGEPOLICY;
    private object tag = DEF_TAG;
    private SortIndicator sortIndicator = DEF_SORTINDICATOR;
    private int autoFilterIndex = DEF_AUTOFILTERINDEX;
    private int autoSortIndex = DEF_AUTOSORTINDEX;

    public SheetAxisExtension()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SheetAxisExtension"/> class with serialized data.
    /// </summary>
    /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> to populate with data.</param>
    /// <param name="context">The destination (see <see cref="System.Runtime.Serialization.StreamingContext"/>) for this serialization.</param>
    protected SheetAxisExtension(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        // Entries are matched by name, so absent entries keep their defaults and unknown names are
        // ignored. Values written by GetObjectData are restored through the setters, which marks
        // them modified again.
        System.Runtime.Serialization.SerializationInfoEnumerator en = info.GetEnumerator();

        // The two index fields already hold -1 from their initializers; these lines restate that
        // every stream without these entries means "no index".
        autoFilterIndex = DEF_AUTOFILTERINDEX;
        autoSortIndex = DEF_AUTOSORTINDEX;

        while (en.MoveNext())
        {
            System.Runtime.Serialization.SerializationEntry current = en.Current;

            switch (current.Name)
            {
                case "Tag":
                    Tag = current.Value;
                    break;
                case "Resizable":
                    Resizable = (bool)(current.Value);
                    break;
                case "SortIndicator":
                    SortIndicator = (SortIndicator)(current.Value);
                    break;
                case "PageBreak":
                    PageBreak = (bool)(current.Value);
                    break;
                case "MergePolicy":
                    MergePolicy = (MergePolicy)(current.Value);
                    break;
                case "AutoFilterIndex":
                    this.autoFilterIndex = (int)(current.Value);
                    break;
                case "AutoSortIndex":
                    this.autoSortIndex = (int)(current.Value);
                    break;
            }
        }
    }

    /// <summary>
    /// Holds the same entries as GetObjectData, under the same names, and only for properties that
    /// differ from their defaults or were set. Resizable and PageBreak are never included.
    /// </summary>
    internal System.Collections.Hashtable BuildPropertyTable()
    {
        System.Collections.Hashtable h = new System.Collections.Hashtable();
        if (HasTag())
        {
            h.Add("Tag", Tag);
        }
        if (IsSortIndicatorSet())
        {
            h.Add("SortIndicator", SortIndicator);
        }
        if (IsMergePolicySet())
        {
            h.Add("MergePolicy", MergePolicy);
        }
        if (HasAutoFilterIndex())
        {
            h.Add("AutoFilterIndex", AutoFilterIndex);
        }
        if (HasAutoSortIndex())
        {
            h.Add("AutoSortIndex", AutoSortIndex);
        }
        return h;
    }

    /// <summary>
    /// Populates a <see cref="System.Runtime.Serialization.SerializationInfo"/> with the data needed to serialize the target object.
    /// </summary>
    /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> to populate with data.</param>
    /// <param name="context">The destination (see <see cref="System.Runtime.Serialization.StreamingContext"/>) for this serialization.</param>
    public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        // Only set or non-default values are written, so a default instance produces an empty
        // SerializationInfo and the deserializing constructor leaves every field at its default.
        if (HasTag())
        {
            info.AddValue("Tag", Tag);
        }

        if (IsSortIndicatorSet())
        {
            info.AddValue("SortIndicator", SortIndicator);
        }

        if (IsMergePolicySet())
        {
            info.AddValue("MergePolicy", MergePolicy);
        }

        if (HasAutoFilterIndex())
        {
            info.AddValue("AutoFilterIndex", AutoFilterIndex);
        }
        if (HasAutoSortIndex())
        {
            info.AddValue("AutoSortIndex", AutoSortIndex);
        }

    }

    /// <summary>
    /// Resets all the default properties of this instance.
    /// </summary>
    public void ResetAll()
    {
        this.mergePolicy = DEF_MERGEPOLICY;
        this.tag = DEF_TAG;
        this.sortIndicator = DEF_SORTINDICATOR;
        // Only these three modified flags are cleared. Resizable, PageBreak and modifiedPageBreak
        // keep their current values; ExecuteResetPageBreakAndResizable resets those two.
        this.modifiedResizable = modifiedMergePolicy = modifiedSortIndicator = false;
        autoFilterIndex = DEF_AUTOFILTERINDEX;
        autoSortIndex = DEF_AUTOSORTINDEX;
    }

    /// <summary>
    /// Creates a shallow copy of this entity.
    /// </summary>
    /// <returns>A shallow copy of this entity.</returns>
    public object Clone()
    {
        // The copy carries only set or non-default values; Resizable and PageBreak are not copied.
        // The returned object's type is AxisInfo2, not SheetAxisExtension.
        AxisInfo2 col = new AxisInfo2();
        if (this.modifiedSortIndicator) col.SortIndicator = this.SortIndicator;
        col.Tag = this.Tag;
        if (this.modifiedMergePolicy) col.MergePolicy = this.MergePolicy;
        if (this.autoFilterIndex != DEF_AUTOFILTERINDEX) col.AutoFilterIndex = this.autoFilterIndex;
        if (this.autoSortIndex != DEF_AUTOSORTINDEX) col.AutoSortIndex = this.autoSortIndex;

        return col;
    }

    /// <summary>
    /// Gets or sets whether this column/row is resizable by user operation.
    /// </summary>
    public bool Resizable
    {
        get
        {
            return this.resizable;
        }

        set
        {
            this.resizable = value;
            // Any assignment counts as a modification, including assigning the default value true;
            // only ResetResizable clears the flag.
            this.modifiedResizable = true;
        }
    }

    /// <summary>
    /// Returns whether <see cref="Resizable"/> property is modified.
    /// </summary>
    /// <returns><c>true</c> if the <see cref="Resizable"/> property is modified; <c>false</c> otherwise.</returns>
    public bool IsResizableSet()
    {
        return this.modifiedResizable;
    }

    /// <summary>
    /// Resets the <see cref="Resizable"/> property to its default value.
    /// </summary>
    public void ResetResizable()
    {
        this.resizable = DEF_RESIZABLE;
        this.modifiedResizable = false;
    }

    /// <summary>
    /// Gets or sets whether a page break is used after this column/row.
    /// </summary>
    public bool PageBreak
    {
        set
        {
            pageBreak = value;
            // Any assignment marks the value as modified, even false; GetPageBreak then returns a
            // value instead of null.
            modifiedPageBreak = true;
        }
        get
        {
            return pageBreak;
        }
    }

    /// <summary>
    /// Resets the <see cref="PageBreak"/> property to its default value.
    /// </summary>
    public void ResetPageBreak()
    {
        pageBreak = DEF_PAGEBREAK;
        modifiedPageBreak = false;
    }

    /// <summary>
    /// Gets or sets whether the cells in this column should be merged with the cells in the column to the right
    /// according to the value in each cell.
    /// </summary>
    public MergePolicy MergePolicy
    {
        get
        {
            return this.mergePolicy;
        }

        set
        {
            this.mergePolicy = value;
            this.modifiedMergePolicy = true;
        }
    }

    /// <summary>
    /// Returns whether <see cref="MergePolicy"/> property is modified.
    /// </summary>
    /// <returns><c>true</c> if the <see cref="MergePolicy"/> property is modified; <c>false</c> otherwise.</returns>
    public bool IsMergePolicySet()
    {
        return this.modifiedMergePolicy;
    }

    /// <summary>
    /// Resets the <see cref="MergePolicy"/> property to its default value.
    /// </summary>
    public void ResetMergePolicy()
    {
        this.mergePolicy = DEF_MERGEPOLICY;
        this.modifiedMergePolicy = false;
    }

    /// <summary>
    /// Gets or sets an <see cref="System.Object"/> that contains data to associate with the object.
    /// </summary>
    public object Tag
    {
        get
        {
            return this.tag;
        }

        set
        {
            // Tag has no modified flag: null means "not set", so assigning null is the same as
            // ClearTag.
            this.tag = value;
        }
    }

    /// <summary>
    /// Returns whether the <see cref="Tag"/> object contains a value.
    /// </summary>
    /// <returns><c>true</c> if the <see cref="Tag"/> object contains a value; <c>false</c> otherwise.</returns>
    public bool HasTag()
    {
        return this.tag != null;
    }

    /// <summary>
    /// Resets the <see cref="Tag"/> property to its default value.
    /// </summary>
    public void ClearTag()
    {
        this.tag = DEF_TAG;
    }

    /// <summary>
    /// Gets or sets the ordered state indicator for this column/row.
    /// </summary>
    public SortIndicator SortIndicator
    {
        get
        {
            return this.sortIndicator;
        }

        set
        {
            this.sortIndicator = value;
            this.modifiedSortIndicator = true;
        }
    }

    /// <summary>
    /// Returns whether <see cref="SortIndicator"/> property is modified.
    /// </summary>
    /// <returns><c>true</c> if the <see cref="SortIndicator"/> property is modified; <c>false</c> otherwise.</returns>
    public bool IsSortIndicatorSet()
    {
        return this.modifiedSortIndicator;
    }

    /// <summary>
    /// Resets the <see cref="SortIndicator"/> property to its default value.
    /// </summary>
    public void ResetSortIndicator()
    {
        this.sortIndicator = DEF_SORTINDICATOR;
        this.modifiedSortIndicator = false;
    }

    /// <summary>
    /// Returns whether the <see cref="AutoFilterIndex"/> property has been set.
    /// </summary>
    /// <returns><c>true</c> if the <see cref="AutoFilterIndex"/> property has been set; <c>false</c> otherwise.</returns>
    public bool HasAutoFilterIndex()
    {
        // -1 is the "not set" marker; any other value, including other negatives, counts as set.
        return this.autoFilterIndex != -1;
    }

    /// <summary>
    /// Gets or sets the column index the AutoFilter settings of this column depends on.
    /// </summary>
    public int AutoFilterIndex
    {
        get { return this.autoFilterIndex; }
        set { this.autoFilterIndex = value; }
    }

    /// <summary>
    /// Resets <see cref="AutoFilterIndex"/> of this column to its default value.
    /// </summary>
    public void ClearAutoFilterIndex()
    {
        this.autoFilterIndex = -1;
    }

    /// <summary>
    /// Returns whether the <see cref="AutoSortIndex"/> property has been set.
    /// </summary>
    /// <returns><c>true</c> if the <see cref="AutoSortIndex"/> property has been set; <c>false</c> otherwise.</returns>
    public bool HasAutoSortIndex()
    {
        return this.autoSortIndex != -1;
    }

    /// <summary>
    /// Gets or sets the column index the AutoSort settings of this column depends on.
    /// </summary>
    public int AutoSortIndex
    {
        get { return this.autoSortIndex; }
        set { this.autoSortIndex = value; }
    }

    /// <summary>
    /// Resets <see cref="AutoSortIndex"/> of this column to its default value.
    /// </summary>
    public void ClearAutoSortIndex()
    {
        this.autoSortIndex = -1;
    }

    /// <summary>
    /// Gets whether the specified axis property is modified.
    /// </summary>
    /// <param name="p">
    /// A <see cref="FarPoint.Win.Spread.Model.SheetAxisProperty" /> one that specifies the axis property to check.
    /// Specify <see cref="FarPoint.Win.Spread.Model.SheetAxisProperty.Any">Any</see> to check if all the axis properties are default value.
    /// </param>
    /// <returns>
    ///  <c>true</c> if the specified axis property is modified; <c>false</c> otherwise.
    /// </returns>
    public bool IsPropertySet(SheetAxisProperty p)
    {
        // Properties not listed here, such as Resizable and PageBreak, fall through and report
        // false.
        bool flag = false;
        if (p == SheetAxisProperty.Any)
        {
            // Any means "is anything set", the opposite of IsEmpty.
            return !IsEmpty();
        }
        else if (p == SheetAxisProperty.MergePolicy)
        {
            flag = this.IsMergePolicySet();
        }
        else if (p == SheetAxisProperty.Tag)
        {
            flag = this.HasTag();
        }
        else if (p == SheetAxisProperty.SortIndicator)
        {
            flag = this.IsSortIndicatorSet();
        }
        else if (p == SheetAxisProperty.AutoFilterIndex)
        {
            flag = this.HasAutoFilterIndex();
        }
        else if (p == SheetAxisProperty.AutoSortIndex)
        {
            flag = this.HasAutoSortIndex();
        }
        return flag;
    }

    /// <summary>
    /// Resets the specified axis property to its default value.
    /// </summary>
    /// <param name="p">
    /// A <see cref="FarPoint.Win.Spread.Model.SheetAxisProperty" /> one that specifies the axis property to reset.
    /// </param>
    public void ResetProperty(SheetAxisProperty p)
    {
        if (p == SheetAxisProperty.MergePolicy)
        {
            this.ResetMergePolicy();
        }
        else if (p == SheetAxisProperty.Tag)
        {
            this.ClearTag();
        }
        else if (p == SheetAxisProperty.SortIndicator)
        {
            this.ResetSortIndicator();
        }
        else if (p == SheetAxisProperty.AutoFilterIndex)
        {
            this.ClearAutoFilterIndex();
        }
        else if (p == SheetAxisProperty.AutoSortIndex)
        {
            this.ClearAutoSortIndex();
        }
    }

    /// <summary>
    /// Gets whether all the axis properties are their default value.
    /// </summary>
    /// <returns><c>true</c> if all the axis properties are their default value; <c>false</c> otherwise.</returns>
    public bool IsEmpty()
    {
        return IsEmptyInternal();
    }

    internal override bool IsEmptyInternal()
    {

        // PageBreak goes through IsPropertySet, which always reports false for it, so a changed
        // page break alone never makes the instance non-empty; Resizable is not checked at all.
        if (
            IsPropertySet(SheetAxisProperty.SortIndicator)
            || IsPropertySet(SheetAxisProperty.Tag)
            || IsPropertySet(SheetAxisProperty.MergePolicy)
            || IsPropertySet(SheetAxisProperty.PageBreak)
            || IsPropertySet(SheetAxisProperty.AutoFilterIndex)
            || IsPropertySet(SheetAxisProperty.AutoSortIndex)
            )
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Determines whether the properties of this instance are the same as the properties of the specified object.
    /// </summary>
    /// <param name="other">The object to compare to this instance.</param>
    /// <returns><c>true</c> if the properties of the specified object is the same as this instance; <c>false</c> otherwise.</returns>
    public bool IsEqualTo(GrapeCity.Spreadsheet.Win.SpreadWinAxisExtendData other)
    {
        return EqualsInternal(other);
    }

    internal override bool EqualsInternal(GrapeCity.Spreadsheet.Win.SpreadWinAxisExtendData other)
    {
        if (other is SheetAxisExtension)
        {
            SheetAxisExtension c = (SheetAxisExtension)other;
            bool retValue = true;
            if (retValue)
            {
                // Each property counts as equal when it is unset on both sides, or set on both
                // with the same value; a value set to its default on one side differs from an
                // unset one.
                retValue = (!IsMergePolicySet() && !c.IsMergePolicySet()) ||
                            (IsMergePolicySet() && c.IsMergePolicySet() && this.MergePolicy == c.MergePolicy);

                if (retValue)
                {
                    retValue = (!IsSortIndicatorSet() && !c.IsSortIndicatorSet()) ||
                                (IsSortIndicatorSet() && c.IsSortIndicatorSet() && this.SortIndicator == c.SortIndicator);

                    if (retValue)
                    {
                        // Tags are compared by reference because both are typed object, so two
                        // equal boxed values or strings in separate instances compare unequal.
                        retValue = (!HasTag() && !c.HasTag()) ||
                                    (HasTag() && c.HasTag() && this.Tag == c.Tag);
                        if (retValue)
                        {
                            retValue = (!HasAutoFilterIndex() && !c.HasAutoFilterIndex()) ||
                                    (HasAutoFilterIndex() && c.HasAutoFilterIndex() && this.AutoFilterIndex == c.AutoFilterIndex);
                            if (retValue)
                            {
                                retValue = (!HasAutoSortIndex() && !c.HasAutoSortIndex()) ||
                                    (HasAutoSortIndex() && c.HasAutoSortIndex() && this.AutoSortIndex == c.AutoSortIndex);
                            }
                        }
                    }
                }
            }
            return retValue;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Assigns the specified entity to this instance.
    /// </summary>
    /// <param name="c">The entity to assign.</param>
    public void MergeFrom(SheetAxisExtension c)
    {
        // Only set values on the source overwrite this instance; unset values on the source never
        // clear values here. An empty or null source changes nothing.
        if (c != null && !c.IsEmpty())
        {
            if (c.modifiedMergePolicy)
            {
                this.mergePolicy = c.mergePolicy;
                this.modifiedMergePolicy = true;
            }
            if (c.tag != null)
            {
                this.tag = c.tag;
            }
            if (c.modifiedSortIndicator)
            {
                this.sortIndicator = c.sortIndicator;
                this.modifiedSortIndicator = true;
            }
            if (c.autoFilterIndex != -1)
            {
                this.autoFilterIndex = c.AutoFilterIndex;
            }
            if (c.autoSortIndex != -1)
            {
                this.autoSortIndex = c.AutoSortIndex;
            }
        }
    }

    internal override void Serialize(System.Xml.XmlTextWriter writer)
    {
        // Element order here is the order a reader of this XML sees; MergePolicy is not written in
        // this format.
        if (!IsEmpty())
        {
            if (HasAutoFilterIndex())
            {
                writer.WriteElementString("AutoFilterIndex", this.AutoFilterIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            if (HasAutoSortIndex())
            {
                writer.WriteElementString("AutoSortIndex", this.AutoSortIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            if (IsSortIndicatorSet())
            {
                // The enum is written by name here, whereas ExportExtensionData writes it as its
                // integer value.
                writer.WriteElementString("SortIndicator", this.SortIndicator.ToString());
            }
            if (HasTag())
            {
                FarPoint.Win.Serializer.SerializeObject(this.tag, "Tag", writer);
            }
        }
    }


    /// <summary>
    /// null means "never set"; callers can then tell an explicit false from the default.
    /// </summary>
    internal override bool? GetPageBreak()
    {
        if (!this.modifiedPageBreak)
        {
            return null;
        }
        return this.pageBreak;
    }
    internal override GrapeCity.Spreadsheet.MergePolicy? GetMergePolicy()
    {
        if (IsMergePolicySet())
        {
            // The cast relies on both MergePolicy enums having the same underlying numbers.
            return (GrapeCity.Spreadsheet.MergePolicy)mergePolicy;
        }
        return null;
    }

    internal override bool? GetResizable()
    {
        if (!this.modifiedResizable)
        {
            return null;
        }
        return this.resizable;
    }

    internal override void ExecuteResetPageBreakAndResizable()
    {
        this.ResetPageBreak();
        this.ResetResizable();
    }

    public override bool IsRequiredExport(GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context)
    {
        // Always exported, even when empty; ExportExtensionData then writes an empty "data"
        // element.
        return true;
    }

    public override void ExportExtensionData(System.Xml.XmlWriter writer, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context)
    {
        // MergePolicy is not written here, although ImportExtensionData can read it.
        writer.WriteStartElement("data");

        if (this.HasAutoFilterIndex())
        {
            writer.WriteAttributeString("autoFilterIndex", this.autoFilterIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        if (this.HasAutoSortIndex())
        {
            writer.WriteAttributeString("autoSortIndex", this.AutoSortIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        if (this.IsSortIndicatorSet())
        {
            // Written as the enum's integer value, matching the int.Parse on import.
            writer.WriteAttributeString("sortIndicator", ((int)this.sortIndicator).ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        // Unlike the binary and XML paths, this checks the tag directly, which has the same effect
        // as HasTag; a null tag is never written, so an import leaves Tag at null.
        if (this.Tag != null)
        {
            GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.WriteObject(writer, "tag", this.Tag, null);
        }
        writer.WriteEndElement();
    }

    public override void ImportExtensionData(System.Xml.XmlReader reader, GrapeCity.Spreadsheet.IO.OpenXml.ImportContext context)
    {
        // IsEmptyElement must be captured before moving to the attributes, because on an attribute
        // node it no longer describes the element.
        var isEmptyElement = reader.IsEmptyElement;

        // The reader sits on the "data" element written by ExportExtensionData; attributes are
        // read in any order and unknown names are skipped. "mergePolicy" is accepted here although
        // the export side never writes it.
        if (reader.MoveToFirstAttribute())
        {
            do
            {
                switch (reader.Name)
                {
                    case "mergePolicy":
                        // Going through the property setters marks MergePolicy and SortIndicator
                        // as modified, so IsMergePolicySet and IsSortIndicatorSet report true
                        // after import even when the value equals the default.
                        this.MergePolicy = (MergePolicy)int.Parse(reader.Value);
                        break;
                    case "autoFilterIndex":
                        // The index fields are assigned directly; "-1" in the file stays
                        // indistinguishable from "not set".
                        this.autoFilterIndex = int.Parse(reader.Value);
                        break;
                    case "autoSortIndex":
                        this.autoSortIndex = int.Parse(reader.Value);
                        break;
                    case "sortIndicator":
                        this.SortIndicator = (FarPoint.Win.Spread.Model.SortIndicator)int.Parse(reader.Value);
                        break;
                }
            }
            while (reader.MoveToNextAttribute());
        }

        if (!isEmptyElement)
        {
            // Child elements are read until the first non-element node, normally the end tag; an
            // unrecognised child is skipped whole so the loop stays aligned.
            while (reader.Read() && reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case "tag":
                        this.Tag = GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.ReadObject(reader);
                        break;
                    default:
                        GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.IgnoreReadingElement(reader);
                        break;
                }
            }
            // Consumes the rest of the "data" element so the caller's reader ends up past it.
            GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.IgnoreReadingElement(reader);
        }
    }


}
