using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml;

namespace FarPoint.Win.Spread
{
/// <summary>
/// Encapsulates settings for sheet tabs.
/// </summary>
[Serializable]
[ToolboxItem(false)]
[FpDescription("Class.SheetTab")]
public class SheetTab : ISerializeSupport
{
    #region constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="SheetTab"/> class.
    /// </summary>
    public SheetTab()
    {
        // Size -1 means no explicit tab size has been set. It is the default that
        // ShouldSerializeSize checks for, so a new tab writes no Size element.
        size = -1;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SheetTab"/> class.
    /// </summary>
    /// <param name="owner">Specifies the <see cref="Control"/> associated with the tab.</param>
    public SheetTab(Control owner)
    {
        // With an owner set, HoverStyle and ProtectedStyle create their styles on first read, and
        // property setters notify the owner.
        m_owner = owner;
        // Size -1 means the size is unset. The Size setter accepts it along with any positive
        // value.
        size = -1;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SheetTab"/> class.
    /// </summary>
    /// <param name="owner">Specifies the <see cref="Control"/> associated with the tab.</param>
    /// <param name="backColor">Specifies the tab's back color.</param>
    /// <param name="foreColor">Specifies the tab's fore color.</param>
    /// <param name="font">Specifies the tab's font.</param>
    public SheetTab(Control owner, Color backColor, Color foreColor, Font font) : this(owner)
    {
        // These assign the fields directly, so construction never calls Invalidate or m_ahf on the
        // owner.
        back_color = backColor;
        fore_color = foreColor;
        tab_font = font;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SheetTab"/> class.
    /// </summary>
    /// <param name="owner">Specifies the <see cref="Control"/> associated with the tab.</param>
    /// <param name="backColor">Specifies the tab's back color.</param>
    /// <param name="foreColor">Specifies the tab's fore color.</param>
    /// <param name="font">Specifies the tab's font.</param>
    /// <param name="size">Specifies the tab's size.</param>
    public SheetTab(Control owner, Color backColor, Color foreColor, Font font, int size) : this(owner,backColor,foreColor,font)
    {
        // The field is set directly, so the range check in the Size setter does not run here. A 0
        // or a value below -1 passed to this constructor is kept as given.
        this.size = size;
    }

    #endregion constructors

    internal Control Owner
    {
        get { return m_owner; }
        set { m_owner = value; }
    }

    /// <summary>
    /// Copies a's style through the public setters, so each assignment may notify this tab's owner
    /// in turn. The hover and protected styles are taken through the Existing properties, which
    /// avoids the lazy creation in a's getters. The SheetTab references are shared with a, not
    /// cloned, so a later change to a nested style shows on both tabs.
    /// </summary>
    internal void CopyStyleFrom(SheetTab a)
    {
        this.BackColor = a.BackColor;
        this.ForeColor = a.ForeColor;
        this.Size = a.Size;
        this.Font = a.Font;
        this.m_hover_style = a.ExistingHoverStyle;
        this.m_protected_style = a.ExistingProtectedStyle;
        this.Image = a.Image;
        this.ImageAlign = a.ImageAlign;
    }

    private ContentAlignment image_align = ContentAlignment.MiddleLeft;
    /// <summary>
    /// Specifies the image alignment.
    /// </summary>
    /// <example>
    /// This example uses the <see cref="BackColor"/> method of the  <see cref="SheetTab"/> class to set the tab colors and the <see cref="ImageAlign"/> method to set the tab image alignment.
    /// <code>
    /// Dim forecolor As System.Drawing.Color = System.Drawing.Color.Red
    /// Dim backcolor As System.Drawing.Color = System.Drawing.Color.SkyBlue
    /// Dim hoverback As System.Drawing.Color = System.Drawing.Color.LightBlue
    /// Dim hoverfore As System.Drawing.Color = System.Drawing.Color.Blue
    /// Dim protectback As System.Drawing.Color = System.Drawing.Color.HotPink
    /// Dim protectfore As System.Drawing.Color = System.Drawing.Color.IndianRed
    /// ralraNo1.SheetTab.BackColor = backcolor
    /// ralraNo1.SheetTab.ForeColor = forecolor
    /// ralraNo1.SheetTab.HoverStyle.ForeColor = hoverfore
    /// ralraNo1.SheetTab.HoverStyle.BackColor = hoverback
    /// ralraNo1.SheetTab.ProtectedStyle.BackColor = protectback
    /// ralraNo1.SheetTab.ProtectedStyle.ForeColor = protectfore
    /// ralraNo1.SheetTab.ImageAlign = ContentAlignment.TopLeft
    /// </code>
    /// <code>
    /// Color forecolor = Color.Red;
    /// Color backcolor = Color.SkyBlue;
    /// Color hoverback = Color.LightBlue;
    /// Color hoverfore = Color.Blue;
    /// Color protectback = Color.HotPink;
    /// Color protectfore = Color.IndianRed;
    /// ralraNo1.SheetTab.BackColor = backcolor;
    /// ralraNo1.SheetTab.ForeColor = forecolor;
    /// ralraNo1.SheetTab.HoverStyle.ForeColor = hoverfore;
    /// ralraNo1.SheetTab.HoverStyle.BackColor = hoverback;
    /// ralraNo1.SheetTab.ProtectedStyle.BackColor = protectback;
    /// ralraNo1.SheetTab.ProtectedStyle.ForeColor = protectfore;
    /// ralraNo1.SheetTab.ImageAlign = ContentAlignment.TopLeft;
    /// </code>
    /// </example>
    [DefaultValue(typeof(ContentAlignment), "MiddleLeft")]
    [FpDescription("SheetTab.ImageAlign")]
    public ContentAlignment ImageAlign
    {
        get { return image_align; }
        set
        {
            image_align = value;
            // Only an RalraNo owner gets m_ahf on its root workbook. A plain Control owner, or no
            // owner, gets no notification.
            RalraNo owner = m_owner as RalraNo;
            if (owner != null)
            {
                owner.GetRootWorkbook().InvalidateAndEnsureTabVisible();
            }
        }
    }

    private Image m_image = null;
    /// <summary>
    /// Specifies the image.
    /// </summary>
    /// <example>
    /// This example uses the <see cref="BackColor"/> method of the  <see cref="SheetTab"/> class to set the tab colors and the <see cref="Image"/> method to set the tab image and alignment.
    /// <code>
    /// Dim forecolor As System.Drawing.Color = System.Drawing.Color.Red
    /// Dim backcolor As System.Drawing.Color = System.Drawing.Color.SkyBlue
    /// Dim hoverback As System.Drawing.Color = System.Drawing.Color.LightBlue
    /// Dim hoverfore As System.Drawing.Color = System.Drawing.Color.Blue
    /// Dim protectback As System.Drawing.Color = System.Drawing.Color.HotPink
    /// Dim protectfore As System.Drawing.Color = System.Drawing.Color.IndianRed
    /// ralraNo1.SheetTab.BackColor = backcolor
    /// ralraNo1.SheetTab.ForeColor = forecolor
    /// ralraNo1.SheetTab.HoverStyle.ForeColor = hoverfore
    /// ralraNo1.SheetTab.HoverStyle.BackColor = hoverback
    /// ralraNo1.SheetTab.ProtectedStyle.BackColor = protectback
    /// ralraNo1.SheetTab.ProtectedStyle.ForeColor = protectfore
    /// ralraNo1.SheetTab.ImageAlign = ContentAlignment.TopLeft
    /// </code>
    /// <code>
    /// Color forecolor = Color.Red;
    /// Color backcolor = Color.SkyBlue;
    /// Color hoverback = Color.LightBlue;
    /// Color hoverfore = Color.Blue;
    /// Color protectback = Color.HotPink;
    /// Color protectfore = Color.IndianRed;
    /// ralraNo1.SheetTab.BackColor = backcolor;
    /// ralraNo1.SheetTab.ForeColor = forecolor;
    /// ralraNo1.SheetTab.HoverStyle.ForeColor = hoverfore;
    /// ralraNo1.SheetTab.HoverStyle.BackColor = hoverback;
    /// ralraNo1.SheetTab.ProtectedStyle.BackColor = protectback;
    /// ralraNo1.SheetTab.ProtectedStyle.ForeColor = protectfore;
    /// ralraNo1.SheetTab.ImageAlign = ContentAlignment.TopLeft;
    /// </code>
    /// </example>
    [FpDescription("SheetTab.Image")]
    [Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"), DefaultValue(null)]
    [TypeConverter(typeof(FarPoint.Win.FpImageConverter))]
    public Image Image
    {
        get { return m_image; }
        set
        {
            m_image = value;
            RalraNo owner = m_owner as RalraNo;
            if (owner != null)
            {
                owner.GetRootWorkbook().InvalidateAndEnsureTabVisible();
            }
        }
    }

    private Color back_color = Color.Empty;
    /// <summary>
    /// Specifies the back color.
    /// </summary>
    /// <example>
    /// This example uses the <see cref="BackColor"/> method of the <see cref="SheetTab"/> class to set the tab back color.
    /// <code>
    /// ' Make the tab color red.
    /// ralraNo1.SheetTab.BackColor = System.Drawing.Color.Red
    /// </code>
    /// <code>
    /// // Make the tab color red.
    /// ralraNo1.SheetTab.BackColor = System.Drawing.Color.Red;
    /// </code>
    /// </example>
    [DefaultValue(typeof(Color), "")]
    [FpDescription("SheetTab.BackColor")]
    public Color BackColor
    {
        get { return back_color; }
        set
        {
            back_color = value;
            // Colour changes only invalidate the owner. Image, alignment, font, size and the
            // nested styles call m_ahf on the root workbook instead.
            if(m_owner != null) m_owner.Invalidate();
        }
    }

    private Color fore_color = Color.Empty;
    /// <summary>
    /// Specifies the fore color.
    /// </summary>
    /// <example>
    /// This example uses the <see cref="ForeColor"/> method of the <see cref="SheetTab"/> class to set the tab fore color.
    /// <code>
    /// ' Set the tab fore color.
    /// ralraNo1.SheetTab.ForeColor = System.Drawing.SystemColors.Control
    /// </code>
    /// <code>
    /// // Set the tab fore color.
    /// ralraNo1.SheetTab.ForeColor = System.Drawing.SystemColors.Control;
    /// </code>
    /// </example>
    [DefaultValue(typeof(Color), "")]
    [FpDescription("SheetTab.ForeColor")]
    public Color ForeColor
    {
        get { return fore_color; }
        set
        {
            fore_color = value;
            if(m_owner != null) m_owner.Invalidate();
        }
    }

    private Font tab_font = null;
    /// <summary>
    /// Specifies the font.
    /// </summary>
    /// <example>
    /// This example uses the <see cref="Font"/> method of the <see cref="SheetTab"/> class to set the sheet tab font.  This code assumes the Spread object, <b>ralraNo1</b>, contains more than 8 sheets.
    /// <code>
    /// ' Set the sheet tab font.
    /// ralraNo1.SheetTab.Font = New System.Drawing.Font("Microsoft Sans Serif", 10, System.Drawing.FontStyle.Italic Or System.Drawing.FontStyle.Bold)
    /// </code>
    /// <code>
    /// // Set the sheet tab font.
    /// ralraNo1.SheetTab.Font = new System.Drawing.Font("Microsoft Sans Serif",10,(System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Bold));
    /// </code>
    /// </example>
    [DefaultValue(null)]
    [FpDescription("SheetTab.Font")]
    public Font Font
    {
        get { return tab_font; }
        set
        {
            tab_font = value;
            RalraNo owner = m_owner as RalraNo;
            if (owner != null)
            {
                owner.GetRootWorkbook().InvalidateAndEnsureTabVisible();
            }
        }
    }

    private SheetTab m_hover_style;
    /// <summary>
    /// Specifies the hover style of the sheet tab, including the back color, fore color, image, and image alignment.
    /// </summary>
    /// <example>
    /// This example uses the <see cref="BackColor"/> method of the  <see cref="SheetTab"/> class to set the tab colors and the <see cref="ImageAlign"/> method to set the tab image alignment.
    /// <code>
    /// Dim forecolor As System.Drawing.Color = System.Drawing.Color.Red
    /// Dim backcolor As System.Drawing.Color = System.Drawing.Color.SkyBlue
    /// Dim hoverback As System.Drawing.Color = System.Drawing.Color.LightBlue
    /// Dim hoverfore As System.Drawing.Color = System.Drawing.Color.Blue
    /// Dim protectback As System.Drawing.Color = System.Drawing.Color.HotPink
    /// Dim protectfore As System.Drawing.Color = System.Drawing.Color.IndianRed
    /// ralraNo1.SheetTab.BackColor = backcolor
    /// ralraNo1.SheetTab.ForeColor = forecolor
    /// ralraNo1.SheetTab.HoverStyle.ForeColor = hoverfore
    /// ralraNo1.SheetTab.HoverStyle.BackColor = hoverback
    /// ralraNo1.SheetTab.ProtectedStyle.BackColor = protectback
    /// ralraNo1.SheetTab.ProtectedStyle.ForeColor = protectfore
    /// ralraNo1.SheetTab.ImageAlign = ContentAlignment.TopLeft
    /// </code>
    /// <code>
    /// Color forecolor = Color.Red;
    /// Color backcolor = Color.SkyBlue;
    /// Color hoverback = Color.LightBlue;
    /// Color hoverfore = Color.Blue;
    /// Color protectback = Color.HotPink;
    /// Color protectfore = Color.IndianRed;
    /// ralraNo1.SheetTab.BackColor = backcolor;
    /// ralraNo1.SheetTab.ForeColor = forecolor;
    /// ralraNo1.SheetTab.HoverStyle.ForeColor = hoverfore;
    /// ralraNo1.SheetTab.HoverStyle.BackColor = hoverback;
    /// ralraNo1.SheetTab.ProtectedStyle.BackColor = protectback;
    /// ralraNo1.SheetTab.ProtectedStyle.ForeColor = protectfore;
    /// ralraNo1.SheetTab.ImageAlign = ContentAlignment.TopLeft;
    /// </code>
    /// </example>
    [TypeConverter(typeof(global::NamedStyleConverter2))]
    [FpDescription("SheetTab.HoverStyle")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public SheetTab HoverStyle
    {
        get
        {
            // A style is created lazily only when this tab has an owner. An ownerless tab, such as
            // a nested style, returns null until one is assigned. The created SheetTab has no
            // owner, so its own setters notify nothing.
            if (m_owner != null && m_hover_style == null)
            {
                m_hover_style = new SheetTab();
            }

            return m_hover_style;
        }
        set 
        { 
            // Null is accepted. The next read on an owned tab then creates a fresh, empty style.
            m_hover_style = value;
            RalraNo owner = m_owner as RalraNo;
            if (owner != null)
            {
                owner.GetRootWorkbook().InvalidateAndEnsureTabVisible();
            }

        } 
    }

    private SheetTab m_protected_style = null;
    /// <summary>
    /// Specifies the protected style of the sheet tab, including the back color and fore color.  This style applies when the sheet is protected.
    /// </summary>
    /// <example>
    /// This example uses the <see cref="BackColor"/> method of the  <see cref="SheetTab"/> class to set the tab colors and the <see cref="ImageAlign"/> method to set the tab image alignment.
    /// <code>
    /// Dim forecolor As System.Drawing.Color = System.Drawing.Color.Red
    /// Dim backcolor As System.Drawing.Color = System.Drawing.Color.SkyBlue
    /// Dim hoverback As System.Drawing.Color = System.Drawing.Color.LightBlue
    /// Dim hoverfore As System.Drawing.Color = System.Drawing.Color.Blue
    /// Dim protectback As System.Drawing.Color = System.Drawing.Color.HotPink
    /// Dim protectfore As System.Drawing.Color = System.Drawing.Color.IndianRed
    /// ralraNo1.SheetTab.BackColor = backcolor
    /// ralraNo1.SheetTab.ForeColor = forecolor
    /// ralraNo1.SheetTab.HoverStyle.ForeColor = hoverfore
    /// ralraNo1.SheetTab.HoverStyle.BackColor = hoverback
    /// ralraNo1.SheetTab.ProtectedStyle.BackColor = protectback
    /// ralraNo1.SheetTab.ProtectedStyle.ForeColor = protectfore
    /// ralraNo1.SheetTab.ImageAlign = ContentAlignment.TopLeft
    /// </code>
    /// <code>
    /// Color forecolor = Color.Red;
    /// Color backcolor = Color.SkyBlue;
    /// Color hoverback = Color.LightBlue;
    /// Color hoverfore = Color.Blue;
    /// Color protectback = Color.HotPink;
    /// Color protectfore = Color.IndianRed;
    /// ralraNo1.SheetTab.BackColor = backcolor;
    /// ralraNo1.SheetTab.ForeColor = forecolor;
    /// ralraNo1.SheetTab.HoverStyle.ForeColor = hoverfore;
    /// ralraNo1.SheetTab.HoverStyle.BackColor = hoverback;
    /// ralraNo1.SheetTab.ProtectedStyle.BackColor = protectback;
    /// ralraNo1.SheetTab.ProtectedStyle.ForeColor = protectfore;
    /// ralraNo1.SheetTab.ImageAlign = ContentAlignment.TopLeft;
    /// </code>
    /// </example>
    [FpDescription("SheetTab.ProtectedStyle")]
    [TypeConverter(typeof(global::NamedStyleConverter2))]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public SheetTab ProtectedStyle
    {
        get
        {
            // Same lazy creation as HoverStyle: only when an owner is set, and the new style is
            // ownerless.
            if (m_owner != null && m_protected_style == null)
            {
                m_protected_style = new SheetTab();
            }

            return m_protected_style;
        }
        set 
        {
            m_protected_style = value;
            RalraNo owner = m_owner as RalraNo;
            if (owner != null)
            {
                owner.GetRootWorkbook().InvalidateAndEnsureTabVisible();
            }
        }
    }

    /// <summary>
    /// Returns the field as it stands, without the lazy creation in HoverStyle. Serialization and
    /// copying use it so that reading never adds an empty style.
    /// </summary>
    internal SheetTab ExistingHoverStyle
    {
        get { return m_hover_style; }
    }

    internal SheetTab ExistingProtectedStyle
    {
        get { return m_protected_style; }
    }

    /// <summary>
    /// An existing but all-default hover style is treated as absent, so no empty HoverStyle element
    /// is written.
    /// </summary>
    private bool ShouldSerializeHoverStyle()
    {
        return m_hover_style != null && m_hover_style.ShouldSerializeSheetTab();
    }

    private bool ShouldSerializeProtectedStyle()
    {
        return m_protected_style != null && m_protected_style.ShouldSerializeSheetTab();
    }

    private bool ShouldSerializeFont()
    {
        return (tab_font != null);
    }

    private bool ShouldSerializeBackColor()
    {
        return back_color != Color.Empty;
    }

    private bool ShouldSerializeForeColor()
    {
        return fore_color != Color.Empty;
    }

    private bool ShouldSerializeSize()
    {
        return size != -1;
    }

    /// <summary>
    /// True when any setting differs from its default: a font, a non-empty colour, a size other
    /// than -1, an image, an alignment other than MiddleLeft, or a nested style that itself has
    /// settings. Parents use it to skip nested styles that carry nothing.
    /// </summary>
    internal bool ShouldSerializeSheetTab()
    {
        return (ShouldSerializeFont() ||
            ShouldSerializeBackColor() ||
            ShouldSerializeForeColor() ||
            ShouldSerializeSize() ||
            m_image != null ||
            image_align != ContentAlignment.MiddleLeft ||
            ShouldSerializeHoverStyle() ||
            ShouldSerializeProtectedStyle()
        );
    }

    private int size;
    /// <summary>
    /// Specifies the size of a sheet tab.
    /// </summary>
    /// <example>
    /// This example uses the <see cref="Size"/> method of the <see cref="SheetTab"/> class to set the sheet tab width to 60 pixels.  This code assumes the Spread object, <b>ralraNo1</b>, contains more than 8 sheets.
    /// <code>
    /// ' Set the sheet tab width to 60 pixels.
    /// ralraNo1.SheetTab.Size = 60
    /// </code>
    /// <code>
    /// // Set the sheet tab width to 60 pixels.
    /// ralraNo1.SheetTab.Size = 60;
    /// </code>
    /// </example>
    [DefaultValue(-1)]
    [FpDescription("SheetTab.Size")]
    public int Size
    {
        get { return size; }

        set
        {
            // Valid sizes are -1 (unset) or any value of 1 or more. For example, 60 is accepted,
            // while 0 and -2 throw.
            if (value < -1 || value == 0)
            {
                throw new ArgumentOutOfRangeException("Size", value, global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidTabSize"));
            }
            size = value;
            RalraNo owner = m_owner as RalraNo;
            if (owner != null)
            {
                owner.GetRootWorkbook().InvalidateAndEnsureTabVisible();
            }
        }
    }

    /// <summary>
    /// The owner is not part of binary serialization. A deserialized tab has no owner until Owner
    /// is set, so its setters notify nothing and its nested styles are not lazily created.
    /// </summary>
    [NonSerialized]
    private Control m_owner;

    #region ISerializeSupport Interface

    /// <summary>
    /// Writes only non-default settings. Nested styles are written as HoverStyle and ProtectedStyle
    /// child elements holding their own settings. Deserialize matches elements by name, so it does
    /// not depend on this order.
    /// </summary>
    bool ISerializeSupport.Serialize(XmlTextWriter writer)
    {
        if (ShouldSerializeForeColor())
        {
            Serializer.SerializeColor(fore_color, "ForeColor", writer);
        }
        if (ShouldSerializeBackColor())
        {
            Serializer.SerializeColor(back_color, "BackColor", writer);
        }
        if (ShouldSerializeSize())
        {
            // Invariant culture keeps the number readable by XmlConvert.ToInt32 in Deserialize,
            // whatever the current culture.
            writer.WriteElementString("Size", size.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        if (ShouldSerializeFont())
        {
            Serializer.SerializeFont(tab_font, "Font", writer);
        }
        if (m_image != null)
        {
            Serializer.SerializeImage(m_image, "Image", writer);
        }
        if (image_align != ContentAlignment.MiddleLeft)
        {
            Serializer.SerializeEnum(image_align,"ImageAlign",writer);
        }
        if (ShouldSerializeHoverStyle())
        {
            writer.WriteStartElement("HoverStyle");
            ((ISerializeSupport)this.m_hover_style).Serialize(writer);
            writer.WriteEndElement();
        }
        if (ShouldSerializeProtectedStyle())
        {
            writer.WriteStartElement("ProtectedStyle");
            ((ISerializeSupport)this.m_protected_style).Serialize(writer);
            writer.WriteEndElement();
        }
        return true;
    }


    bool ISerializeSupport.Deserialize(XmlNodeReader reader)
    {
        // Only these four are reset before reading. Image, alignment and the nested styles keep
        // their values unless the XML supplies them.
        fore_color = Color.Empty;
        back_color = Color.Empty;
        tab_font = null;
        size = -1;

        // bRead false means the previous step has already moved the reader. The next pass then
        // examines the current node without calling Read, so that node is not skipped.
        bool bRead = true;
        bool bFore = false;
        bool bBack = false;
        bool bReadImage = false;
        bool bSize = false;
        bool bReadImageAlign = false;

        // The loop ends only when Read returns false, so it consumes the whole reader it is given.
        // Callers pass a reader extracted for this element alone.
        while (bRead ? reader.Read() : true)
        {
            bRead = true;
            switch (reader.NodeType)
            {
            case XmlNodeType.Element:
                // The simple elements only raise a flag here. Their value is taken from the Text
                // node that follows and cleared at the matching end element.
                if (reader.Name.Equals("ForeColor"))
                {
                    bFore = true;
                }
                else if (reader.Name.Equals("BackColor"))
                {
                    bBack = true;
                }
                else if (reader.Name.Equals("Font"))
                {
                    // A font that deserializes to null leaves Font as null, as it was reset above.
                    Font fnt = Serializer.DeserializeFont(Serializer.ExtractNode(reader));
                    if (fnt != null)
                    {
                        // Assigning through the property lets an RalraNo owner get m_ahf for the
                        // loaded font.
                        Font = fnt;
                    }
                    bRead = false;
                }
                else if (reader.Name.Equals("Image"))
                {
                    bReadImage = true;
                }
                else if (reader.Name.Equals("ImageAlign"))
                {
                    bReadImageAlign = true;
                }
                else if (reader.Name.Equals("HoverStyle"))
                {
                    // Each nested style is read from its own extracted node into a new ownerless
                    // SheetTab, which replaces any existing style.
                    SheetTab ht = new SheetTab();
                    ((ISerializeSupport)ht).Deserialize(Serializer.ExtractNode(reader));
                    m_hover_style = ht;
                    bRead = false;
                }
                else if (reader.Name.Equals("ProtectedStyle"))
                {
                    SheetTab pr = new SheetTab();
                    ((ISerializeSupport)pr).Deserialize(Serializer.ExtractNode(reader));
                    m_protected_style = pr;
                    bRead = false;
                }
                else if (reader.Name.Equals("Size"))
                {
                    bSize = true;
                }
                break;
            case XmlNodeType.Text:
                // If several flags were set at once, the first in this order takes the text:
                // BackColor, ForeColor, Size, Image, ImageAlign.
                if (bBack)
                {
                    BackColor = Serializer.DeserializeColorValue(reader.Value);
                }
                else if (bFore)
                {
                    ForeColor = Serializer.DeserializeColorValue(reader.Value);
                }
                else if (bSize)
                {
                    // Written to the field, so the range check and m_ahf in the Size setter are
                    // skipped. Non-numeric text throws a FormatException from XmlConvert.
                    size = XmlConvert.ToInt32(reader.Value);
                }
                else if (bReadImage)
                {
                    Image = Serializer.DeserializeImage(reader.Value);
                }
                else if (bReadImageAlign)
                {
                    ImageAlign = (ContentAlignment)Serializer.DeserializeEnumValue(reader.Value, typeof(ContentAlignment));
                }
                break;
            case XmlNodeType.EndElement:
                // Each flag is cleared only by its own end element, so text outside that element
                // is not applied to the setting.
                if (bFore && reader.Name.Equals("ForeColor"))
                {
                    bFore = false;
                }
                else if (bBack && reader.Name.Equals("BackColor"))
                {
                    bBack = false;
                }
                else if (bSize && reader.Name.Equals("Size"))
                {
                    bSize = false;
                }
                else if (bReadImage && reader.Name.Equals("Image"))
                {
                    bReadImage = false;
                }
                else if (bReadImageAlign && reader.Name.Equals("ImageAlign"))
                {
                    bReadImageAlign = false;
                }
                break;
            }
        }
        return true;
    }
    #endregion ISerializeSupport Interface

}
}
