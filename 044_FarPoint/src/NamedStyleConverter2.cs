/*
 * Lets designers and property grids edit and serialize NamedStyle values. ConvertFrom turns a
 * string, typed or picked from the drop-down list built by GetStandardValues, into a clone of a
 * predefined DefaultStyleCollection style. ConvertTo turns a style back into that same string by
 * comparing Name values, so the two string tables must stay paired. GetProperties exposes a
 * style's sub-properties and hides BackColor for three enhanced renderers; when one of them
 * changes, CreateInstance rebuilds a whole new NamedStyle from the dictionary of edited values.
 * ConvertTo also yields an InstanceDescriptor so code serialization can recreate a style through
 * one of its constructors.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

/// <summary>
/// Derives from TypeConverter and declares no fields, so each member works only from its arguments
/// and the static members of DefaultStyleCollection, and nothing is kept between calls.
/// </summary>
internal class NamedStyleConverter2 : System.ComponentModel.TypeConverter
{

    // Methods
    public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
    {
        // Returning true tells a property grid to apply an edited sub-property by calling
        // CreateInstance with the current values of all sub-properties, which yields a fresh
        // NamedStyle rather than a change to the existing one.
        return true;
    }

    /// <summary>
    /// Only a NamedStyle-typed property with a non-null context, descriptor, owner instance and
    /// dictionary is handled here; anything else goes to the base method. Only BackColor, ImeMode,
    /// ImeSentenceMode and InputScope are read behind a Contains check. Every other key is read
    /// with a direct cast, so it must be present with a value of the cast type, and a missing
    /// value-type entry makes the unboxing cast throw.
    /// </summary>
    public override object CreateInstance(ITypeDescriptorContext context, IDictionary dictionary)
    {
        // The non-null Instance check matters because the branches below cast it to SpreadSkin,
        // and the type test limits this path to properties declared as NamedStyle itself.
        if ((((context != null) && (context.PropertyDescriptor != null)) && ((dictionary != null) && (context.Instance != null))) && (context.PropertyDescriptor.PropertyType == typeof(NamedStyle)))
        {
            // style2 receives the skin's current value of the property being edited, chosen by the
            // descriptor's name. If the name is none of the seven listed, style2 stays null and
            // both comparisons below are skipped.
            NamedStyle style2 = null;
            // Names are compared with == on strings, an exact case-sensitive match, and a
            // SpreadSkin property not listed in these branches leaves style2 null.
            if (context.PropertyDescriptor.Name == "ColumnHeaderDefaultStyle")
            {
                // The cast assumes the edited object is a SpreadSkin whenever one of these
                // property names matches; any other owner with such a property would make the cast
                // throw InvalidCastException.
                style2 = ((SpreadSkin)context.Instance).ColumnHeaderDefaultStyle;
            }
            else if (context.PropertyDescriptor.Name == "FilterBarDefaultStyle")
            {
                style2 = ((SpreadSkin)context.Instance).FilterBarDefaultStyle;
            }
            else if (context.PropertyDescriptor.Name == "FilterBarHeaderDefaultStyle")
            {
                style2 = ((SpreadSkin)context.Instance).FilterBarHeaderDefaultStyle;
            }
            else if (context.PropertyDescriptor.Name == "ColumnFooterDefaultStyle")
            {
                style2 = ((SpreadSkin)context.Instance).ColumnFooterDefaultStyle;
            }
            else if (context.PropertyDescriptor.Name == "RowHeaderDefaultStyle")
            {
                style2 = ((SpreadSkin)context.Instance).RowHeaderDefaultStyle;
            }
            else if (context.PropertyDescriptor.Name == "CornerDefaultStyle")
            {
                style2 = ((SpreadSkin)context.Instance).CornerDefaultStyle;
            }
            else if (context.PropertyDescriptor.Name == "DefaultStyle")
            {
                style2 = ((SpreadSkin)context.Instance).DefaultStyle;
            }
            // flag will record that the skin's current Renderer is a different object from the
            // dictionary's Renderer, and flag2 the same for CellType. Both start false, which lets
            // both values through when no current style was found.
            bool flag = false;
            bool flag2 = false;
            if (style2 != null)
            {
                // != on these interface types compares references, not contents. For example, if
                // the user just picked a new CellType while Renderer was untouched, flag stays
                // false and flag2 becomes true.
                flag = style2.Renderer != (IRenderer)dictionary["Renderer"];
                flag2 = style2.CellType != (ICellType)dictionary["CellType"];
            }
            // A new object is built on every call and the existing style is never changed; the
            // property grid assigns this return value to the property.
            NamedStyle style = new NamedStyle();
            // Renderer is copied from the dictionary only when the CellType is unchanged (flag2
            // false). In the example above, the new style keeps whatever Renderer the NamedStyle
            // constructor gives it, not the old one.
            if (!flag2)
            {
                style.Renderer = (IRenderer)dictionary["Renderer"];
            }
            // BackColor may be absent, as happens when GetProperties has removed it for an
            // enhanced renderer, and the new style then keeps its constructor's back color.
            if (dictionary.Contains("BackColor"))
            {
                style.BackColor = (System.Drawing.Color)dictionary["BackColor"];
            }
            // The reads from here on assume their key is present; a missing entry such as Locked
            // or NoteStyle makes the unboxing cast throw instead of falling back to a default.
            style.NoteIndicatorColor = (System.Drawing.Color)dictionary["NoteIndicatorColor"];
            style.NoteStyle = (NoteStyle)dictionary["NoteStyle"];
            style.HorizontalAlignment = (CellHorizontalAlignment)dictionary["HorizontalAlignment"];
            style.NoteIndicatorSize = (System.Drawing.Size)dictionary["NoteIndicatorSize"];
            style.NoteIndicatorPosition = (NoteIndicatorPosition)dictionary["NoteIndicatorPosition"];
            style.Locked = (bool)dictionary["Locked"];
            style.LockBackColor = (System.Drawing.Color)dictionary["LockBackColor"];
            style.LockForeColor = (System.Drawing.Color)dictionary["LockForeColor"];
            style.LockFont = (System.Drawing.Font)dictionary["LockFont"];
            style.Border = (IBorder)dictionary["Border"];
            // ImeMode, like the other guarded keys, is copied only when the dictionary holds it
            // and otherwise keeps the constructor's value.
            if (dictionary.Contains("ImeMode"))
            {
                style.ImeMode = (System.Windows.Forms.ImeMode)dictionary["ImeMode"];
            }
#pragma warning disable 618
            // Warning 618 flags use of members marked Obsolete; it is silenced only around
            // ImeSentenceMode, so this member can still be carried over without raising that
            // warning.
            if (dictionary.Contains("ImeSentenceMode"))
            {
                style.ImeSentenceMode = (ImeSentenceMode)dictionary["ImeSentenceMode"];
            }
#pragma warning restore 618
            // InputScope is optional in the dictionary, but when present it must hold an
            // InputScopeNameValue or the cast throws.
            if (dictionary.Contains("InputScope"))
            {
                style.InputScope = (InputScopeNameValue)dictionary["InputScope"];
            }
            style.Font = (System.Drawing.Font)dictionary["Font"];
            // A negative TextIndent is clamped to 0 rather than passed on: -4 becomes 0 and 6
            // stays 6. The key is unboxed in both the test and the assignment, so it must hold an
            // int.
            if ((int)dictionary["TextIndent"] < 0)
            {
                style.TextIndent = 0;
            }
            else
            {
                style.TextIndent = (int)dictionary["TextIndent"];
            }
            style.CellPadding = (CellPadding)dictionary["CellPadding"];
            style.VerticalAlignment = (CellVerticalAlignment)dictionary["VerticalAlignment"];
            // Parent is read as a string and may be null; ConvertTo later treats a null Parent
            // differently from an empty one when building its InstanceDescriptor.
            style.Parent = (string)dictionary["Parent"];
            style.VisualStyles = (VisualStyles)dictionary["VisualStyles"];
            style.CanFocus = (bool)dictionary["CanFocus"];
            style.TabStop = (bool)dictionary["TabStop"];
            style.ForeColor = (System.Drawing.Color)dictionary["ForeColor"];
            // CellType is copied only when the Renderer is unchanged (flag false), the mirror of
            // the Renderer rule above; when the Renderer was the edited value, the new style keeps
            // its constructor's CellType.
            if (!flag)
            {
                style.CellType = (ICellType)dictionary["CellType"];
            }
            // The name is applied only when Find on a freshly created DefaultStyleCollection
            // returns null for it. A name that Find resolves is not copied, and the new style
            // keeps the name its constructor gave it.
            string name = (string)dictionary["Name"];
            DefaultStyleCollection defaults = new DefaultStyleCollection();
            if (defaults.Find(name) == null)
            {
                style.Name = (string)dictionary["Name"];
            }
            // The style is built property by property, so any NamedStyle property not read above
            // is left at its constructor default in the result.
            return style;
        }
        // Contexts that fail the checks, such as a missing descriptor or a property typed other
        // than NamedStyle, fall back to TypeConverter's default, which returns null.
        return base.CreateInstance(context, dictionary);
    }


    public override bool GetPropertiesSupported(ITypeDescriptorContext context)
    {
        // Returning true makes the property grid show a style as an expandable node whose child
        // rows come from GetProperties.
        return true;
    }


    /// <summary>
    /// Returns the descriptors of pdc whose Name is not in the given array, keeping their original
    /// order. Names match with exact, case-sensitive equality through Array.IndexOf; for example,
    /// removing {"BackColor"} from Font, BackColor, Border leaves Font, Border. A new collection is
    /// built even when nothing matched.
    /// </summary>
    private PropertyDescriptorCollection RemoveProperties(PropertyDescriptorCollection pdc, string[] propertyNamespropertyNames)
    {
        // A null or empty array returns pdc itself, not a copy, so GetProperties with nothing to
        // hide hands back TypeDescriptor's collection unchanged.
        if (propertyNamespropertyNames == null)
        {
            return pdc;
        }
        if (propertyNamespropertyNames.Length < 1)
        {
            return pdc;
        }
        // The kept descriptors are gathered into a separate list and a new collection is built
        // from it, rather than removing entries from pdc in place.
        ArrayList list = new ArrayList();
        foreach (PropertyDescriptor descriptor in pdc)
        {
            if (Array.IndexOf(propertyNamespropertyNames, descriptor.Name) < 0)
            {
                list.Add(descriptor);
            }
        }
        // ToArray with an element type returns a PropertyDescriptor[] typed as Array, and the
        // as-cast recovers the typed array the collection constructor takes.
        return new PropertyDescriptorCollection((list.ToArray(typeof(PropertyDescriptor)) as PropertyDescriptor[]));
    }


    /// <summary>
    /// Starts from the standard descriptors TypeDescriptor reports for value, filtered by
    /// attributes. BackColor is hidden when the style's Renderer is an
    /// EnhancedColumnHeaderRenderer, EnhancedRowHeaderRenderer or EnhancedCornerRenderer. A value
    /// that is not a NamedStyle, or a style with any other Renderer, leaves the removal list empty,
    /// so RemoveProperties returns pdc as is.
    /// </summary>
    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
    {
        // attributes narrows the result as TypeDescriptor normally does, for example to
        // descriptors marked Browsable when the grid passes that filter.
        PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, attributes);
        NamedStyle style = value as NamedStyle;
        // The list collects names to hide; it stays empty unless the renderer test below adds
        // BackColor.
        ArrayList list = new ArrayList();
        if (style != null)
        {
            // The is tests also match subclasses of these three renderers, and a null Renderer
            // matches none of them, so BackColor stays visible then.
            if ((style.Renderer is EnhancedColumnHeaderRenderer) || ((style.Renderer is EnhancedRowHeaderRenderer) || (style.Renderer is EnhancedCornerRenderer)))
            {
                list.Add("BackColor");
            }
        }
        return this.RemoveProperties(pdc, (list.ToArray(typeof(string)) as string[]));
    }


    /// <summary>
    /// Returning true gives the property a drop-down of the values from GetStandardValues.
    /// GetStandardValuesExclusive is not overridden, so the base answer of false leaves the field
    /// editable, and typed text goes through ConvertFrom.
    /// </summary>
    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
        return true;
    }


    /// <summary>
    /// The list starts with null, which ConvertTo shows as "(none)". Each other entry is the static
    /// DefaultStyleCollection member itself, not a clone, and ConvertTo labels it by matching its
    /// Name. An entry added here shows as its raw Name unless ConvertTo also gets a branch for it.
    /// </summary>
    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
        return new StandardValuesCollection(new object[] { null, DefaultStyleCollection.HeaderDefault, DefaultStyleCollection.FilterBarDefault, DefaultStyleCollection.FilterBarDefaultEnhanced, DefaultStyleCollection.FilterBarFlat, DefaultStyleCollection.FilterBarFlatOffice2016Colorful, DefaultStyleCollection.FilterBarFlatOffice2016DarkGray, DefaultStyleCollection.FilterBarFlatOffice2016White, DefaultStyleCollection.FilterBarHeaderFlat, DefaultStyleCollection.FilterBarHeaderFlatOffice2016Colorful, DefaultStyleCollection.FilterBarHeaderFlatOffice2016DarkGray, DefaultStyleCollection.FilterBarHeaderFlatOffice2016White, DefaultStyleCollection.FilterBarEnhanced, DefaultStyleCollection.FilterBarShamrock, DefaultStyleCollection.FilterBarSeashell, DefaultStyleCollection.FilterBarMetallic, DefaultStyleCollection.FilterBarGrayscale, DefaultStyleCollection.FilterBarPastel, DefaultStyleCollection.FilterBarArcticSea, DefaultStyleCollection.FilterBarRose, DefaultStyleCollection.FilterBarSandstorm, DefaultStyleCollection.FilterBarSunburst, DefaultStyleCollection.FilterBarNewspaper, DefaultStyleCollection.FilterBarMidnight, DefaultStyleCollection.ColumnHeaderDefaultEnhanced, DefaultStyleCollection.ColumnHeaderFlat, DefaultStyleCollection.ColumnHeaderFlatOffice2016Colorful, DefaultStyleCollection.ColumnHeaderFlatOffice2016DarkGray, DefaultStyleCollection.ColumnHeaderFlatOffice2016White, DefaultStyleCollection.ColumnHeaderEnhanced, DefaultStyleCollection.ColumnHeaderShamrock, DefaultStyleCollection.ColumnHeaderSeashell, DefaultStyleCollection.ColumnHeaderMetallic, DefaultStyleCollection.ColumnHeaderGrayscale, DefaultStyleCollection.ColumnHeaderPastel, DefaultStyleCollection.ColumnHeaderArcticSea, DefaultStyleCollection.ColumnHeaderRose, DefaultStyleCollection.ColumnHeaderSandstorm, DefaultStyleCollection.ColumnHeaderSunburst, DefaultStyleCollection.ColumnHeaderNewspaper, DefaultStyleCollection.ColumnHeaderMidnight, DefaultStyleCollection.ColumnFooterFlat, DefaultStyleCollection.ColumnFooterFlatOffice2016Colorful, DefaultStyleCollection.ColumnFooterFlatOffice2016DarkGray, DefaultStyleCollection.ColumnFooterFlatOffice2016White, DefaultStyleCollection.RowHeaderDefaultEnhanced, DefaultStyleCollection.RowHeaderFlat, DefaultStyleCollection.RowHeaderFlatOffice2016Colorful, DefaultStyleCollection.RowHeaderFlatOffice2016DarkGray, DefaultStyleCollection.RowHeaderFlatOffice2016White, DefaultStyleCollection.RowHeaderDefault, DefaultStyleCollection.RowHeaderEnhanced, DefaultStyleCollection.RowHeaderShamrock, DefaultStyleCollection.RowHeaderSeashell, DefaultStyleCollection.RowHeaderMetallic, DefaultStyleCollection.RowHeaderGrayscale, DefaultStyleCollection.RowHeaderPastel, DefaultStyleCollection.RowHeaderArcticSea, DefaultStyleCollection.RowHeaderRose, DefaultStyleCollection.RowHeaderSandstorm, DefaultStyleCollection.RowHeaderSunburst, DefaultStyleCollection.RowHeaderNewspaper, DefaultStyleCollection.RowHeaderMidnight, DefaultStyleCollection.CornerDefaultEnhanced, DefaultStyleCollection.CornerFooterDefaultEnhanced, DefaultStyleCollection.CornerHeaderFlat, DefaultStyleCollection.CornerHeaderFlatOffice2016Colorful, DefaultStyleCollection.CornerHeaderFlatOffice2016DarkGray, DefaultStyleCollection.CornerHeaderFlatOffice2016White, DefaultStyleCollection.CornerFooterFlat, DefaultStyleCollection.CornerFooterFlatOffice2016Colorful, DefaultStyleCollection.CornerFooterFlatOffice2016DarkGray, DefaultStyleCollection.CornerFooterFlatOffice2016White, DefaultStyleCollection.CornerDefault, DefaultStyleCollection.CornerEnhanced, DefaultStyleCollection.CornerShamrock, DefaultStyleCollection.CornerSeashell, DefaultStyleCollection.CornerMetallic, DefaultStyleCollection.CornerGrayscale, DefaultStyleCollection.CornerPastel, DefaultStyleCollection.CornerArcticSea, DefaultStyleCollection.CornerRose, DefaultStyleCollection.CornerSandstorm, DefaultStyleCollection.CornerNewspaper, DefaultStyleCollection.CornerSunburst, DefaultStyleCollection.CornerMidnight, DefaultStyleCollection.DataAreaDefault });
    }


    /// <summary>
    /// Strings are accepted so that typed text can be parsed by ConvertFrom. Other source types
    /// defer to the base answer, but ConvertFrom never calls the base conversion.
    /// </summary>
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        if (sourceType == typeof(string))
        {
            return true;
        }
        return base.CanConvertFrom(context, sourceType);
    }


    /// <summary>
    /// Maps an exact style string to a clone of the matching DefaultStyleCollection member,
    /// returning at the first match. Two strings differ from the member they pick:
    /// "ColumnHeaderDefault" returns HeaderDefault and "DataAreaDefaultStyle" returns
    /// DataAreaDefault, matching the strings ConvertTo produces for those styles. "(none)", any
    /// unknown string and any non-string value all give null, so a custom style name shown by
    /// ConvertTo does not convert back to a style.
    /// </summary>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        // value.Equals on a string compares contents ordinally, so a differently cased name, or
        // one with surrounding spaces, matches no branch and yields null.
        if (value is string)
        {
            if (value.Equals("ColumnHeaderDefault"))
            {
                // Each branch returns the result of Clone() on the static member, cast back to
                // NamedStyle, rather than the member itself; ConvertTo maps a style carrying
                // HeaderDefault's Name back to this same string.
                return (NamedStyle)DefaultStyleCollection.HeaderDefault.Clone();
            }
            if (value.Equals("ColumnHeaderEnhanced"))
            {
                return (NamedStyle)DefaultStyleCollection.ColumnHeaderEnhanced.Clone();
            }
            if (value.Equals("ColumnHeaderDefaultEnhanced"))
            {
                return (NamedStyle)DefaultStyleCollection.ColumnHeaderDefaultEnhanced.Clone();
            }
            if (value.Equals("RowHeaderDefaultEnhanced"))
            {
                return (NamedStyle)DefaultStyleCollection.RowHeaderDefaultEnhanced.Clone();
            }
            if (value.Equals("CornerDefaultEnhanced"))
            {
                return (NamedStyle)DefaultStyleCollection.CornerDefaultEnhanced.Clone();
            }
            if (value.Equals("CornerFooterDefaultEnhanced"))
            {
                return (NamedStyle)DefaultStyleCollection.CornerFooterDefaultEnhanced.Clone();
            }
            if (value.Equals("FilterBarDefaultEnhanced"))
            {
                return (NamedStyle)DefaultStyleCollection.FilterBarDefaultEnhanced.Clone();
            }
            // The Flat and Office2016 variants follow in groups for column headers, column
            // footers, row headers, corner headers, corner footers, filter bars and filter bar
            // headers, each group starting with its plain Flat name.
            if (value.Equals("ColumnHeaderFlat"))
            {
                return (NamedStyle)DefaultStyleCollection.ColumnHeaderFlat.Clone();
            }
            if (value.Equals("ColumnHeaderFlatOffice2016Colorful"))
            {
                return (NamedStyle)DefaultStyleCollection.ColumnHeaderFlatOffice2016Colorful.Clone();
            }
            if (value.Equals("ColumnHeaderFlatOffice2016DarkGray"))
            {
                return (NamedStyle)DefaultStyleCollection.ColumnHeaderFlatOffice2016DarkGray.Clone();
            }
            if (value.Equals("ColumnHeaderFlatOffice2016White"))
            {
                return (NamedStyle)DefaultStyleCollection.ColumnHeaderFlatOffice2016White.Clone();
            }
            if (value.Equals("ColumnFooterFlat"))
            {
                return (NamedStyle)DefaultStyleCollection.ColumnFooterFlat.Clone();
            }
            if (value.Equals("ColumnFooterFlatOffice2016Colorful"))
            {
                return (NamedStyle)DefaultStyleCollection.ColumnFooterFlatOffice2016Colorful.Clone();
            }
            if (value.Equals("ColumnFooterFlatOffice2016DarkGray"))
            {
                return (NamedStyle)DefaultStyleCollection.ColumnFooterFlatOffice2016DarkGray.Clone();
            }
            if (value.Equals("ColumnFooterFlatOffice2016White"))
            {
                return (NamedStyle)DefaultStyleCollection.ColumnFooterFlatOffice2016White.Clone();
            }
            if (value.Equals("RowHeaderFlat"))
            {
                return (NamedStyle)DefaultStyleCollection.RowHeaderFlat.Clone();
            }
            if (value.Equals("RowHeaderFlatOffice2016Colorful"))
            {
                return (NamedStyle)DefaultStyleCollection.RowHeaderFlatOffice2016Colorful.Clone();
            }
            if (value.Equals("RowHeaderFlatOffice2016DarkGray"))
            {
                return (NamedStyle)DefaultStyleCollection.RowHeaderFlatOffice2016DarkGray.Clone();
            }
            if (value.Equals("RowHeaderFlatOffice2016White"))
            {
                return (NamedStyle)DefaultStyleCollection.RowHeaderFlatOffice2016White.Clone();
            }
            if (value.Equals("CornerHeaderFlat"))
            {
                return (NamedStyle)DefaultStyleCollection.CornerHeaderFlat.Clone();
            }
            if (value.Equals("CornerHeaderFlatOffice2016Colorful"))
            {
                return (NamedStyle)DefaultStyleCollection.CornerHeaderFlatOffice2016Colorful.Clone();
            }
            if (value.Equals("CornerHeaderFlatOffice2016DarkGray"))
            {
                return (NamedStyle)DefaultStyleCollection.CornerHeaderFlatOffice2016DarkGray.Clone();
            }
            if (value.Equals("CornerHeaderFlatOffice2016White"))
            {
                return (NamedStyle)DefaultStyleCollection.CornerHeaderFlatOffice2016White.Clone();
            }
            if (value.Equals("CornerFooterFlat"))
            {
                return (NamedStyle)DefaultStyleCollection.CornerFooterFlat.Clone();
            }
            if (value.Equals("CornerFooterFlatOffice2016Colorful"))
            {
                return (NamedStyle)DefaultStyleCollection.CornerFooterFlatOffice2016Colorful.Clone();
            }
            if (value.Equals("CornerFooterFlatOffice2016DarkGray"))
            {
                return (NamedStyle)DefaultStyleCollection.CornerFooterFlatOffice2016DarkGray.Clone();
            }
            if (value.Equals("CornerFooterFlatOffice2016White"))
            {
                return (NamedStyle)DefaultStyleCollection.CornerFooterFlatOffice2016White.Clone();
            }
            if (value.Equals("FilterBarFlat"))
            {
                return (NamedStyle)DefaultStyleCollection.FilterBarFlat.Clone();
            }
            if (value.Equals("FilterBarFlatOffice2016Colorful"))
            {
                return (NamedStyle)DefaultStyleCollection.FilterBarFlatOffice2016Colorful.Clone();
            }
            if (value.Equals("FilterBarFlatOffice2016DarkGray"))
            {
                return (NamedStyle)DefaultStyleCollection.FilterBarFlatOffice2016DarkGray.Clone();
            }
            if (value.Equals("FilterBarFlatOffice2016White"))
            {
                return (NamedStyle)DefaultStyleCollection.FilterBarFlatOffice2016White.Clone();
            }
            if (value.Equals("FilterBarHeaderFlat"))
            {
                return (NamedStyle)DefaultStyleCollection.FilterBarHeaderFlat.Clone();
            }
            if (value.Equals("FilterBarHeaderFlatOffice2016Colorful"))
            {
                return (NamedStyle)DefaultStyleCollection.FilterBarHeaderFlatOffice2016Colorful.Clone();
            }
            if (value.Equals("FilterBarHeaderFlatOffice2016DarkGray"))
            {
                return (NamedStyle)DefaultStyleCollection.FilterBarHeaderFlatOffice2016DarkGray.Clone();
            }
            if (value.Equals("FilterBarHeaderFlatOffice2016White"))
            {
                return (NamedStyle)DefaultStyleCollection.FilterBarHeaderFlatOffice2016White.Clone();
            }
            // The filter bar themes come next, then the row header, corner and data area defaults.
            // Branch order does not change results, because a string equal to one literal cannot
            // equal another.
            if (value.Equals("FilterBarDefault"))
            {
                return (NamedStyle)DefaultStyleCollection.FilterBarDefault.Clone();
            }
            if (value.Equals("FilterBarEnhanced"))
            {
                return (NamedStyle)DefaultStyleCollection.FilterBarEnhanced.Clone();
            }
            if (value.Equals("FilterBarShamrock"))
            {
                return (NamedStyle)DefaultStyleCollection.FilterBarShamrock.Clone();
            }
            if (value.Equals("FilterBarSeashell"))
            {
                return (NamedStyle)DefaultStyleCollection.FilterBarSeashell.Clone();
            }
            if (value.Equals("FilterBarMetallic"))
            {
                return (NamedStyle)DefaultStyleCollection.FilterBarMetallic.Clone();
            }
            if (value.Equals("FilterBarGrayscale"))
            {
                return (NamedStyle)DefaultStyleCollection.FilterBarGrayscale.Clone();
            }
            if (value.Equals("FilterBarPastel"))
            {
                return (NamedStyle)DefaultStyleCollection.FilterBarPastel.Clone();
            }
            if (value.Equals("FilterBarArcticSea"))
            {
                return (NamedStyle)DefaultStyleCollection.FilterBarArcticSea.Clone();
            }
            if (value.Equals("FilterBarRose"))
            {
                return (NamedStyle)DefaultStyleCollection.FilterBarRose.Clone();
            }
            if (value.Equals("FilterBarSandstorm"))
            {
                return (NamedStyle)DefaultStyleCollection.FilterBarSandstorm.Clone();
            }
            if (value.Equals("FilterBarSunburst"))
            {
                return (NamedStyle)DefaultStyleCollection.FilterBarSunburst.Clone();
            }
            if (value.Equals("FilterBarNewspaper"))
            {
                return (NamedStyle)DefaultStyleCollection.FilterBarNewspaper.Clone();
            }
            if (value.Equals("FilterBarMidnight"))
            {
                return (NamedStyle)DefaultStyleCollection.FilterBarMidnight.Clone();
            }
            if (value.Equals("RowHeaderDefault"))
            {
                return (NamedStyle)DefaultStyleCollection.RowHeaderDefault.Clone();
            }
            if (value.Equals("RowHeaderEnhanced"))
            {
                return (NamedStyle)DefaultStyleCollection.RowHeaderEnhanced.Clone();
            }
            if (value.Equals("CornerDefault"))
            {
                return (NamedStyle)DefaultStyleCollection.CornerDefault.Clone();
            }
            if (value.Equals("CornerEnhanced"))
            {
                return (NamedStyle)DefaultStyleCollection.CornerEnhanced.Clone();
            }
            // "DataAreaDefaultStyle" carries a Style suffix that the member DataAreaDefault lacks;
            // ConvertTo returns the same suffixed string, so the pair round-trips.
            if (value.Equals("DataAreaDefaultStyle"))
            {
                return (NamedStyle)DefaultStyleCollection.DataAreaDefault.Clone();
            }
            // The themed corner, column header and row header styles come in threes per theme,
            // corner first, for Shamrock, Sandstorm, ArcticSea, Metallic, Grayscale, Sunburst,
            // Seashell, Pastel, Rose, Newspaper and Midnight.
            if (value.Equals("CornerShamrock"))
            {
                return (NamedStyle)DefaultStyleCollection.CornerShamrock.Clone();
            }
            if (value.Equals("ColumnHeaderShamrock"))
            {
                return (NamedStyle)DefaultStyleCollection.ColumnHeaderShamrock.Clone();
            }
            if (value.Equals("RowHeaderShamrock"))
            {
                return (NamedStyle)DefaultStyleCollection.RowHeaderShamrock.Clone();
            }
            if (value.Equals("CornerSandstorm"))
            {
                return (NamedStyle)DefaultStyleCollection.CornerSandstorm.Clone();
            }
            if (value.Equals("ColumnHeaderSandstorm"))
            {
                return (NamedStyle)DefaultStyleCollection.ColumnHeaderSandstorm.Clone();
            }
            if (value.Equals("RowHeaderSandstorm"))
            {
                return (NamedStyle)DefaultStyleCollection.RowHeaderSandstorm.Clone();
            }
            if (value.Equals("CornerArcticSea"))
            {
                return (NamedStyle)DefaultStyleCollection.CornerArcticSea.Clone();
            }
            if (value.Equals("ColumnHeaderArcticSea"))
            {
                return (NamedStyle)DefaultStyleCollection.ColumnHeaderArcticSea.Clone();
            }
            if (value.Equals("RowHeaderArcticSea"))
            {
                return (NamedStyle)DefaultStyleCollection.RowHeaderArcticSea.Clone();
            }
            if (value.Equals("CornerMetallic"))
            {
                return (NamedStyle)DefaultStyleCollection.CornerMetallic.Clone();
            }
            if (value.Equals("ColumnHeaderMetallic"))
            {
                return (NamedStyle)DefaultStyleCollection.ColumnHeaderMetallic.Clone();
            }
            if (value.Equals("RowHeaderMetallic"))
            {
                return (NamedStyle)DefaultStyleCollection.RowHeaderMetallic.Clone();
            }
            if (value.Equals("CornerGrayscale"))
            {
                return (NamedStyle)DefaultStyleCollection.CornerGrayscale.Clone();
            }
            if (value.Equals("ColumnHeaderGrayscale"))
            {
                return (NamedStyle)DefaultStyleCollection.ColumnHeaderGrayscale.Clone();
            }
            if (value.Equals("RowHeaderGrayscale"))
            {
                return (NamedStyle)DefaultStyleCollection.RowHeaderGrayscale.Clone();
            }
            if (value.Equals("CornerSunburst"))
            {
                return (NamedStyle)DefaultStyleCollection.CornerSunburst.Clone();
            }
            if (value.Equals("ColumnHeaderSunburst"))
            {
                return (NamedStyle)DefaultStyleCollection.ColumnHeaderSunburst.Clone();
            }
            if (value.Equals("RowHeaderSunburst"))
            {
                return (NamedStyle)DefaultStyleCollection.RowHeaderSunburst.Clone();
            }
            if (value.Equals("CornerSeashell"))
            {
                return (NamedStyle)DefaultStyleCollection.CornerSeashell.Clone();
            }
            if (value.Equals("ColumnHeaderSeashell"))
            {
                return (NamedStyle)DefaultStyleCollection.ColumnHeaderSeashell.Clone();
            }
            if (value.Equals("RowHeaderSeashell"))
            {
                return (NamedStyle)DefaultStyleCollection.RowHeaderSeashell.Clone();
            }
            if (value.Equals("CornerPastel"))
            {
                return (NamedStyle)DefaultStyleCollection.CornerPastel.Clone();
            }
            if (value.Equals("ColumnHeaderPastel"))
            {
                return (NamedStyle)DefaultStyleCollection.ColumnHeaderPastel.Clone();
            }
            if (value.Equals("RowHeaderPastel"))
            {
                return (NamedStyle)DefaultStyleCollection.RowHeaderPastel.Clone();
            }
            if (value.Equals("CornerRose"))
            {
                return (NamedStyle)DefaultStyleCollection.CornerRose.Clone();
            }
            if (value.Equals("ColumnHeaderRose"))
            {
                return (NamedStyle)DefaultStyleCollection.ColumnHeaderRose.Clone();
            }
            if (value.Equals("RowHeaderRose"))
            {
                return (NamedStyle)DefaultStyleCollection.RowHeaderRose.Clone();
            }
            if (value.Equals("CornerNewspaper"))
            {
                return (NamedStyle)DefaultStyleCollection.CornerNewspaper.Clone();
            }
            if (value.Equals("ColumnHeaderNewspaper"))
            {
                return (NamedStyle)DefaultStyleCollection.ColumnHeaderNewspaper.Clone();
            }
            if (value.Equals("RowHeaderNewspaper"))
            {
                return (NamedStyle)DefaultStyleCollection.RowHeaderNewspaper.Clone();
            }
            if (value.Equals("CornerMidnight"))
            {
                return (NamedStyle)DefaultStyleCollection.CornerMidnight.Clone();
            }
            if (value.Equals("ColumnHeaderMidnight"))
            {
                return (NamedStyle)DefaultStyleCollection.ColumnHeaderMidnight.Clone();
            }
            if (value.Equals("RowHeaderMidnight"))
            {
                return (NamedStyle)DefaultStyleCollection.RowHeaderMidnight.Clone();
            }
            // "(none)" is the text ConvertTo gives a null style, so typing it back clears the
            // property; its branch returns the same null as an unrecognised string.
            if (value.Equals("(none)"))
            {
                return null;
            }
            // Any other string ends here with null rather than an exception, so an unmatched entry
            // silently becomes no style.
            return null;
        }
        // Non-string input returns null here instead of reaching base.ConvertFrom, even for source
        // types the base could convert.
        return null;
    }


    /// <summary>
    /// InstanceDescriptor is added so designer code serialization can ask for a constructor call.
    /// Other targets take the base answer, which already reports true for string, the target
    /// handled by ConvertTo's string branch.
    /// </summary>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        if (destinationType.Equals(typeof(InstanceDescriptor)))
        {
            return true;
        }
        return base.CanConvertTo(context, destinationType);
    }


    /// <summary>
    /// Handles two targets: InstanceDescriptor for code serialization of a NamedStyle, and string
    /// for display. For string, null becomes "(none)", a style whose Name equals a predefined
    /// style's Name becomes that style's string, and any other style returns its own Name. Every
    /// remaining case goes to the base method.
    /// </summary>
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        if ((destinationType == typeof(InstanceDescriptor)) && (value is NamedStyle))
        {
            NamedStyle style = (NamedStyle)value;
            // Only an exactly empty Parent takes this branch. A null Parent is not equal to
            // string.Empty, so it is serialized by the two-string constructor below with a null
            // parent argument.
            if (style.Parent == string.Empty)
            {
                // isComplete is the InstanceDescriptor flag saying the constructor call alone
                // recreates the object. It is true exactly when IsEmpty is true; otherwise the
                // serializer follows the call with the remaining property settings.
                bool isComplete = style.IsEmpty;
                // An exactly empty Name uses the parameterless constructor. Any other Name, null
                // included, uses the one-string constructor; for example, Name "Header1" with an
                // empty Parent becomes new NamedStyle("Header1").
                if (style.Name == string.Empty)
                {
                    return new InstanceDescriptor(value.GetType().GetConstructor(Type.EmptyTypes), null, isComplete);
                }
                return new InstanceDescriptor(value.GetType().GetConstructor(new Type[] { typeof(string) }), new object[] { style.Name }, isComplete);
            }
            // Parent is saved, cleared to null only while IsEmpty is read, and put back at once,
            // so completeness is judged with no parent set and the caller's style is left with its
            // Parent as before.
            string parent = style.Parent;
            style.Parent = null;
            bool flag2 = style.IsEmpty;
            style.Parent = parent;
            // The parent travels as the second constructor argument instead; for example, Name
            // "Header1" with Parent "Base" becomes new NamedStyle("Header1", "Base"), complete
            // only if the style is empty once its parent is ignored.
            return new InstanceDescriptor(value.GetType().GetConstructor(new Type[] { typeof(string), typeof(string) }), new object[] { style.Name, style.Parent }, flag2);
        }
        // The string branch gives the display text used by the property grid and the drop-down
        // entries from GetStandardValues.
        if (destinationType == typeof(string))
        {
            // A null value is shown as "(none)", the text ConvertFrom maps back to null.
            if (value == null)
            {
                return "(none)";
            }
            if (value is NamedStyle)
            {
                // Matching is on Name alone, so any style carrying a predefined style's Name,
                // edited or not, is shown by that style's string; if two predefined styles shared
                // a Name, the first matching branch would win.
                if (((NamedStyle)value).Name == DefaultStyleCollection.HeaderDefault.Name)
                {
                    // HeaderDefault is shown as "ColumnHeaderDefault", the string ConvertFrom
                    // turns back into a HeaderDefault clone.
                    return "ColumnHeaderDefault";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.ColumnHeaderEnhanced.Name)
                {
                    return "ColumnHeaderEnhanced";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.ColumnHeaderDefaultEnhanced.Name)
                {
                    return "ColumnHeaderDefaultEnhanced";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.RowHeaderDefaultEnhanced.Name)
                {
                    return "RowHeaderDefaultEnhanced";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.CornerDefaultEnhanced.Name)
                {
                    return "CornerDefaultEnhanced";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.CornerFooterDefaultEnhanced.Name)
                {
                    return "CornerFooterDefaultEnhanced";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.FilterBarDefaultEnhanced.Name)
                {
                    return "FilterBarDefaultEnhanced";
                }
                // From ColumnHeaderDefault through DataAreaDefault, these branches follow the same
                // order as ConvertFrom, which lets the two tables be checked side by side.
                if (((NamedStyle)value).Name == DefaultStyleCollection.ColumnHeaderFlat.Name)
                {
                    return "ColumnHeaderFlat";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.ColumnHeaderFlatOffice2016Colorful.Name)
                {
                    return "ColumnHeaderFlatOffice2016Colorful";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.ColumnHeaderFlatOffice2016DarkGray.Name)
                {
                    return "ColumnHeaderFlatOffice2016DarkGray";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.ColumnHeaderFlatOffice2016White.Name)
                {
                    return "ColumnHeaderFlatOffice2016White";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.ColumnFooterFlat.Name)
                {
                    return "ColumnFooterFlat";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.ColumnFooterFlatOffice2016Colorful.Name)
                {
                    return "ColumnFooterFlatOffice2016Colorful";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.ColumnFooterFlatOffice2016DarkGray.Name)
                {
                    return "ColumnFooterFlatOffice2016DarkGray";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.ColumnFooterFlatOffice2016White.Name)
                {
                    return "ColumnFooterFlatOffice2016White";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.RowHeaderFlat.Name)
                {
                    return "RowHeaderFlat";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.RowHeaderFlatOffice2016Colorful.Name)
                {
                    return "RowHeaderFlatOffice2016Colorful";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.RowHeaderFlatOffice2016DarkGray.Name)
                {
                    return "RowHeaderFlatOffice2016DarkGray";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.RowHeaderFlatOffice2016White.Name)
                {
                    return "RowHeaderFlatOffice2016White";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.CornerHeaderFlat.Name)
                {
                    return "CornerHeaderFlat";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.CornerHeaderFlatOffice2016Colorful.Name)
                {
                    return "CornerHeaderFlatOffice2016Colorful";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.CornerHeaderFlatOffice2016DarkGray.Name)
                {
                    return "CornerHeaderFlatOffice2016DarkGray";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.CornerHeaderFlatOffice2016White.Name)
                {
                    return "CornerHeaderFlatOffice2016White";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.CornerFooterFlat.Name)
                {
                    return "CornerFooterFlat";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.CornerFooterFlatOffice2016Colorful.Name)
                {
                    return "CornerFooterFlatOffice2016Colorful";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.CornerFooterFlatOffice2016DarkGray.Name)
                {
                    return "CornerFooterFlatOffice2016DarkGray";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.CornerFooterFlatOffice2016White.Name)
                {
                    return "CornerFooterFlatOffice2016White";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.FilterBarFlat.Name)
                {
                    return "FilterBarFlat";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.FilterBarFlatOffice2016Colorful.Name)
                {
                    return "FilterBarFlatOffice2016Colorful";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.FilterBarFlatOffice2016DarkGray.Name)
                {
                    return "FilterBarFlatOffice2016DarkGray";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.FilterBarFlatOffice2016White.Name)
                {
                    return "FilterBarFlatOffice2016White";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.FilterBarHeaderFlat.Name)
                {
                    return "FilterBarHeaderFlat";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.FilterBarHeaderFlatOffice2016Colorful.Name)
                {
                    return "FilterBarHeaderFlatOffice2016Colorful";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.FilterBarHeaderFlatOffice2016DarkGray.Name)
                {
                    return "FilterBarHeaderFlatOffice2016DarkGray";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.FilterBarHeaderFlatOffice2016White.Name)
                {
                    return "FilterBarHeaderFlatOffice2016White";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.FilterBarDefault.Name)
                {
                    return "FilterBarDefault";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.FilterBarEnhanced.Name)
                {
                    return "FilterBarEnhanced";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.FilterBarShamrock.Name)
                {
                    return "FilterBarShamrock";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.FilterBarSeashell.Name)
                {
                    return "FilterBarSeashell";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.FilterBarMetallic.Name)
                {
                    return "FilterBarMetallic";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.FilterBarGrayscale.Name)
                {
                    return "FilterBarGrayscale";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.FilterBarPastel.Name)
                {
                    return "FilterBarPastel";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.FilterBarArcticSea.Name)
                {
                    return "FilterBarArcticSea";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.FilterBarRose.Name)
                {
                    return "FilterBarRose";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.FilterBarSandstorm.Name)
                {
                    return "FilterBarSandstorm";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.FilterBarSunburst.Name)
                {
                    return "FilterBarSunburst";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.FilterBarNewspaper.Name)
                {
                    return "FilterBarNewspaper";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.FilterBarMidnight.Name)
                {
                    return "FilterBarMidnight";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.RowHeaderDefault.Name)
                {
                    return "RowHeaderDefault";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.RowHeaderEnhanced.Name)
                {
                    return "RowHeaderEnhanced";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.CornerDefault.Name)
                {
                    return "CornerDefault";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.CornerEnhanced.Name)
                {
                    return "CornerEnhanced";
                }
                // DataAreaDefault is shown with the Style suffix, the spelling ConvertFrom expects
                // for it.
                if (((NamedStyle)value).Name == DefaultStyleCollection.DataAreaDefault.Name)
                {
                    return "DataAreaDefaultStyle";
                }
                // The themed triples list the row header first here, while ConvertFrom lists the
                // corner first; the order only matters if two predefined styles share a Name.
                if (((NamedStyle)value).Name == DefaultStyleCollection.RowHeaderShamrock.Name)
                {
                    return "RowHeaderShamrock";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.CornerShamrock.Name)
                {
                    return "CornerShamrock";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.ColumnHeaderShamrock.Name)
                {
                    return "ColumnHeaderShamrock";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.RowHeaderSandstorm.Name)
                {
                    return "RowHeaderSandstorm";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.CornerSandstorm.Name)
                {
                    return "CornerSandstorm";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.ColumnHeaderSandstorm.Name)
                {
                    return "ColumnHeaderSandstorm";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.RowHeaderArcticSea.Name)
                {
                    return "RowHeaderArcticSea";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.CornerArcticSea.Name)
                {
                    return "CornerArcticSea";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.ColumnHeaderArcticSea.Name)
                {
                    return "ColumnHeaderArcticSea";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.RowHeaderMetallic.Name)
                {
                    return "RowHeaderMetallic";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.CornerMetallic.Name)
                {
                    return "CornerMetallic";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.ColumnHeaderMetallic.Name)
                {
                    return "ColumnHeaderMetallic";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.RowHeaderGrayscale.Name)
                {
                    return "RowHeaderGrayscale";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.CornerGrayscale.Name)
                {
                    return "CornerGrayscale";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.ColumnHeaderGrayscale.Name)
                {
                    return "ColumnHeaderGrayscale";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.RowHeaderSunburst.Name)
                {
                    return "RowHeaderSunburst";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.CornerSunburst.Name)
                {
                    return "CornerSunburst";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.ColumnHeaderSunburst.Name)
                {
                    return "ColumnHeaderSunburst";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.RowHeaderSeashell.Name)
                {
                    return "RowHeaderSeashell";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.CornerSeashell.Name)
                {
                    return "CornerSeashell";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.ColumnHeaderSeashell.Name)
                {
                    return "ColumnHeaderSeashell";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.RowHeaderPastel.Name)
                {
                    return "RowHeaderPastel";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.CornerPastel.Name)
                {
                    return "CornerPastel";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.ColumnHeaderPastel.Name)
                {
                    return "ColumnHeaderPastel";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.RowHeaderRose.Name)
                {
                    return "RowHeaderRose";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.CornerRose.Name)
                {
                    return "CornerRose";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.ColumnHeaderRose.Name)
                {
                    return "ColumnHeaderRose";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.RowHeaderNewspaper.Name)
                {
                    return "RowHeaderNewspaper";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.CornerNewspaper.Name)
                {
                    return "CornerNewspaper";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.ColumnHeaderNewspaper.Name)
                {
                    return "ColumnHeaderNewspaper";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.RowHeaderMidnight.Name)
                {
                    return "RowHeaderMidnight";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.CornerMidnight.Name)
                {
                    return "CornerMidnight";
                }
                if (((NamedStyle)value).Name == DefaultStyleCollection.ColumnHeaderMidnight.Name)
                {
                    return "ColumnHeaderMidnight";
                }
                // A style whose Name matches no predefined style is shown by its own Name, which
                // may be null; ConvertFrom maps such a string to null rather than back to this
                // style.
                return ((NamedStyle)value).Name;
            }
        }
        // Reached for an InstanceDescriptor target whose value is not a NamedStyle, for a string
        // target whose value is neither null nor a NamedStyle, and for any other target type.
        return base.ConvertTo(context, culture, value, destinationType);
    }
}
