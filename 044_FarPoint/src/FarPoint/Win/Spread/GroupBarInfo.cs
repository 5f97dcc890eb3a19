using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml;


namespace FarPoint.Win.Spread
{
    /// <summary>
        /// Class defines Group bar appearance.
        /// </summary>
        [Serializable]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public class GroupBarInfo : ISerializeSupport, ISerializable, INotifyPropertyChanged
        {



            #region Static Members

            private static readonly Color nBackColor = Color.AntiqueWhite;

            private static readonly Color nForeColor = Color.Gray;

            #endregion

            #region Constant Members

            /// <summary>
            /// A null font is the default. ShouldSerializeFont and ResetFont rely on null meaning
            /// "not set".
            /// </summary>
            private const Font nFont = null;
            	
            private const int nGroupVerticalIndent = 10;
            
            private const int nHeight = 40;

            private const bool nVisible = false;

            #endregion

            #region Member Variables
            /// <summary>
            /// Every field starts at its n-prefixed default, so ShouldSerialize returns false for a
            /// new instance.
            /// </summary>
            private Color m_BackColor = nBackColor;		
        
            private Font m_Font = nFont;
        
            private Color m_ForeColor = nForeColor;

            private int m_GroupVerticalIndent = nGroupVerticalIndent;
        
            private int m_Height = nHeight;
        
            private string m_Text = string.Empty;
        
            private bool m_Visible = nVisible;

            private PropertyChangedEventHandler propertyChangedEventHandler;
            #endregion

            #region constructor/destructor

            /// <summary>
            /// Constructor.
            /// </summary>
            public GroupBarInfo()
            {
            }

            /// <summary>
            /// Constructs a new instance of <see cref="FarPoint.Win.Spread.GroupBarInfo">Groupbar</see> class.
            /// </summary>
            /// <param name="info"><see cref="System.Runtime.Serialization.SerializationInfo">SerializationInfo</see></param>
            /// <param name="context"><see cref="System.Runtime.Serialization.StreamingContext">StreamingContext</see></param>
            protected GroupBarInfo(SerializationInfo info, StreamingContext context)
            {
                // Assigning through the properties applies the 0..99999 range checks and raises
                // PropertyChanged for each value read; the keys must match GetObjectData.
                BackColor = (Color)info.GetValue("BackColor", typeof(Color));
                Font = (Font)info.GetValue("Font", typeof(Font));
                ForeColor = (Color)info.GetValue("ForeColor", typeof(Color));
                GroupVerticalIndent = info.GetInt32("GroupVerticalIndent");
                Height = info.GetInt32("Height");
                Text = info.GetString("Text");
                Visible = info.GetBoolean("Visible");
            }

            #endregion

            #region Public Properties

            /// <summary>
            /// Gets or sets the background color.
            /// </summary>
            /// <value>Color - The background color.</value>
            [DefaultValue(typeof(Color), "AntiqueWhite")]
            [FpDescription("GroupBarInfo.BackColor")]
            public Color BackColor
            {
                get
                {
                    return m_BackColor;
                }
                set
                {
                    if (m_BackColor != value)
                    {
                        m_BackColor = value;
                        OnPropertyChanged(new PropertyChangedEventArgs("BackColor"));
                    }
                }
            }

            /// <summary>
            /// Gets or sets the font used to display text.
            /// </summary>
            /// <value>Font - The font used to display text in the control.</value>
            /// <remarks>The default font is the value of the <see cref="System.Drawing.SystemFonts.DefaultFont">SystemFonts.DefaultFont</see> property.</remarks>
            [FpDescription("GroupBarInfo.Font")]
            public Font Font
            {
                get
                {
                    return m_Font;
                }
                set
                {
                    if (m_Font != value)
                    {
                        m_Font = value;
                        OnPropertyChanged(new PropertyChangedEventArgs("Font"));
                    }
                }
            }

            /// <summary>
            /// Gets or sets the foreground color.
            /// </summary>
            /// <value>Color - The foreground color.</value>
            [DefaultValue(typeof(Color), "Gray")]
            [FpDescription("GroupBarInfo.ForeColor")]
            public Color ForeColor
            {
                get
                {
                    return m_ForeColor;
                }
                set
                {
                    if (m_ForeColor != value)
                    {
                        m_ForeColor = value;
                        OnPropertyChanged(new PropertyChangedEventArgs("ForeColor"));
                    }
                }
            }

            /// <summary>
            /// Gets or sets the group vertical indent.
            /// </summary>
            /// <exception cref="System.ArgumentOutOfRangeException"> if value is negative or greater than 99999.</exception>
            /// <value>Integer - The group vertical indent value.</value>
            [DefaultValue(nGroupVerticalIndent)]
            [FpDescription("GroupBarInfo.GroupVerticalIndent")]
            public int GroupVerticalIndent
            {
                get
                {
                    return m_GroupVerticalIndent;
                }
                set
                {
                    // Convert.ToInt32 on an int returns it unchanged; the accepted range is 0 to
                    // 99999 inclusive.
                    int intValue = Convert.ToInt32(value);
                    if ((intValue < 0) || (intValue > 99999))
                    {
                        throw new ArgumentOutOfRangeException("GroupVerticalIndent", value, SpreadResources.Strings.GetString("RalraNo.InvalidGroupVerticalIndent"));
                    }
                    else
                    {
                        // The event is raised only on a real change, so resetting to the current
                        // value is silent.
                        if (m_GroupVerticalIndent != value)
                        {
                            m_GroupVerticalIndent = value;
                            OnPropertyChanged(new PropertyChangedEventArgs("GroupVerticalIndent"));
                        }
                    }
                }
            }

            /// <summary>
            /// Gets or sets the height.
            /// </summary>
            /// <exception cref="System.ArgumentOutOfRangeException"> if value is negative or greater than 99999.</exception>
            /// <value>Integer - The height.</value>
            [DefaultValue(nHeight)]
            [FpDescription("GroupBarInfo.Height")]
            public int Height
            {
                get
                {
                    return m_Height;
                }
                set
                {
                    // The same 0..99999 rule as GroupVerticalIndent.
                    int intValue = Convert.ToInt32(value);
                    if ((intValue < 0) || (intValue > 99999))
                    {
                        throw new ArgumentOutOfRangeException("Height", value, SpreadResources.Strings.GetString("RalraNo.InvalidHeight"));
                    }
                    else
                    {
                        if (m_Height != value)
                        {
                            m_Height = value;
                            OnPropertyChanged(new PropertyChangedEventArgs("Height"));
                        }
                    }
                }
            }

            /// <summary>
            /// Gets or sets the text to display.
            /// </summary>
            /// <value>String - The text to display.</value>
            [DefaultValue("")]
            [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, version=2.0.0.0, culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
            [FpDescription("GroupBarInfo.Text")]
            public string Text
            {
                get
                {
                    return m_Text;
                }
                set
                {
                    if (m_Text != value)
                    {
                        m_Text = value;
                        OnPropertyChanged(new PropertyChangedEventArgs("Text"));
                    }
                }
            }

            /// <summary>
            /// Gets or sets the visibility.
            /// </summary>
            /// <value>Return <see langword="true"/> if visible;Otherwise false.</value>
            [DefaultValue(nVisible)]
            [FpDescription("GroupBarInfo.Visible")]
            public bool Visible
            {
                get
                {
                    return m_Visible;
                }
                set
                {
                    if (m_Visible != value)
                    {
                        m_Visible = value;
                        OnPropertyChanged(new PropertyChangedEventArgs("Visible"));
                    }
                }
            }

            #endregion

            #region ShouldSerialize Methods

            /// <summary>
            /// Tests whether the BackColor property should be persisted.
            /// </summary>
            /// <returns><see langword="true"/> if the backgground property should be persisted; otherwise false.</returns>
            internal bool ShouldSerializeBackColor()
            {
                return (BackColor != nBackColor);
            }

            /// <summary>
            /// Tests whether the Font object should be persisted.
            /// </summary>
            /// <returns><see langword="true"/> if the font property should be persisted; otherwise false.</returns>
            internal bool ShouldSerializeFont()
            {
                // Compares by reference against null, so any assigned font is persisted, even one
                // equal to the default.
                return (Font != nFont);
            }

            /// <summary>
            /// Tests whether the ForeColor property should be persisted.
            /// </summary>
            /// <returns><see langword="true"/> if the ForeColor property should be persisted; otherwise false.</returns>
            internal bool ShouldSerializeForeColor()
            {
                return (ForeColor != nForeColor);
            }

            /// <summary>
            /// Tests whether the GroupVerticalIndent property should be persisted.
            /// </summary>
            /// <returns><see langword="true"/> if the GroupVerticalIndent property should be persisted; otherwise false.</returns>
            internal bool ShouldSerializeGroupVerticalIndent()
            {
                return (GroupVerticalIndent != nGroupVerticalIndent);
            }

            /// <summary>
            /// Tests whether the Height property should be persisted.
            /// </summary>
            /// <returns><see langword="true"/> if the Height property should be persisted; otherwise false.</returns>
            internal bool ShouldSerializeHeight()
            {
                return (Height != nHeight);
            }

            /// <summary>
            /// Tests whether the Text property should be persisted.
            /// </summary>
            /// <returns><see langword="true"/> if the Text property should be persisted; otherwise false.</returns>
            internal bool ShouldSerializeText()
            {
                // Null and empty text are both treated as the default and are not written.
                return !string.IsNullOrEmpty(Text);
            }

            /// <summary>
            /// Tests whether the Visible property should be persisted.
            /// </summary>
            /// <returns><see langword="true"/> if the Visible property should be persisted; otherwise false.</returns>
            internal bool ShouldSerializeVisible()
            {
                // The default is false, so Visible is written only when true.
                return Visible;
            }

            #endregion

            #region Reset Methods

            /// <summary>
            /// Resets the BackColor property.
            /// </summary>
            public void ResetBackColor()
            {
                BackColor = nBackColor;
            }

            /// <summary>
            /// Resets the Font object.
            /// </summary>
            public void ResetFont()
            {
                Font = nFont;
            }

            /// <summary>
            /// Resets the ForeColor property.
            /// </summary>
            public void ResetForeColor()
            {
                ForeColor = nForeColor;
            }

            /// <summary>
            /// Resets the GroupVerticalIndent property.
            /// </summary>
            public void ResetGroupVerticalIndent()
            {
                GroupVerticalIndent = nGroupVerticalIndent;
            }

            /// <summary>
            /// Resets the Height property.
            /// </summary>
            public void ResetHeight()
            {
                Height = nHeight;
            }

            /// <summary>
            /// Resets the Text property.
            /// </summary>
            public void ResetText()
            {
                Text = "";
            }

            /// <summary>
            /// Resets the Visible property.
            /// </summary>
            /// <remarks>Sets the group bar to false.</remarks>
            private void ResetVisible()
            {
                // ResetVisible is private, unlike the other resets, but Reset still calls it.
                Visible = false;
            }

            /// <summary>
            /// Resets the properties of group bar to their default state.
            /// </summary>
            public void Reset()
            {
                // Each reset goes through its property setter, so a PropertyChanged event is
                // raised for every value that actually changes.
                ResetBackColor();
                ResetFont();
                ResetForeColor();
                ResetGroupVerticalIndent();
                ResetHeight();
                ResetText();
                ResetVisible();
            }

            #endregion
            
            /// <summary>
            /// Raises the <see cref="FarPoint.Win.Spread.GroupBarInfo.PropertyChanged">PropertyChanged</see> event.
            /// </summary>
            /// <param name="args"><see cref="System.ComponentModel.PropertyChangedEventArgs">PropertyChangedEventArgs</see>.</param>
            protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
            {
                // The handler is read once into this check; the event accessors swap it
                // atomically.
                if (propertyChangedEventHandler != null)
                {
                    propertyChangedEventHandler(this, args);
                }
            }

            #region ISerializeSupport Members

            /// <summary>
            /// Serializes settings.
            /// </summary>
            /// <param name="w">XmlTextWriter object.</param>
            /// <returns>Returns <see langword="true"/> if serialized; otherwise false.</returns>
            public bool Serialize(XmlTextWriter w)
            {
                if (ShouldSerializeBackColor())
                {
                    Serializer.SerializeColor(BackColor, "BackColor", w);
                }
                if (ShouldSerializeFont())
                {
                    Serializer.SerializeFont(Font, "Font", w);
                }
                if (ShouldSerializeForeColor())
                {
                    Serializer.SerializeColor(ForeColor, "ForeColor", w);
                }
                if (ShouldSerializeGroupVerticalIndent())
                {
                    // Numbers use the invariant culture so Deserialize's XmlConvert can parse them
                    // on any locale.
                    w.WriteElementString("GroupVerticalIndent", GroupVerticalIndent.ToString(CultureInfo.InvariantCulture));
                }
                if (ShouldSerializeHeight())
                {
                    w.WriteElementString("Height", Height.ToString(CultureInfo.InvariantCulture));
                }
                if (ShouldSerializeText())
                {
                    w.WriteElementString("Text", Text);
                }
                if (ShouldSerializeVisible())
                {
                    // Boolean.ToString writes "True", and Deserialize lower-cases the text before
                    // XmlConvert.ToBoolean reads it.
                    w.WriteElementString("Visible", Visible.ToString(CultureInfo.InvariantCulture));
                }
                return true;
            }

            /// <summary>
            /// Deserializes settings from a serialized items.
            /// </summary>
            /// <param name="r">XmlNodeReader object.</param>
            /// <returns>Returns <see langword="true"/> if deserialized; otherwise false.</returns>
            public bool Deserialize(XmlNodeReader r)
            {
                bool isRead = true;
                bool inBackColor = false, inForeColor = false, inGroupVerticalIndent = false, inHeight = false, inText = false, inVisible = false;

                // An empty element like <GroupBarInfo/> has no children, and reading on would walk
                // into sibling nodes.
                if (r.IsEmptyElement)
                {
                    return true;
                }

                // After ExtractNode, the reader already sits on the next node, so isRead false
                // skips one Read to avoid losing that node.
                while (isRead ? r.Read() : true)
                {
                    isRead = true;
                    switch (r.NodeType)
                    {
                        // Each in* flag marks which element's text node is being read; the value
                        // is applied on the Text node that follows.
                        case XmlNodeType.Element:
                            if (r.Name.Equals("BackColor"))
                            {
                                inBackColor = true;
                            }
                            else if (r.Name.Equals("Font"))
                            {
                                Font = Serializer.DeserializeFont(Serializer.ExtractNode(r));
                                isRead = false;
                            }
                            else if (r.Name.Equals("ForeColor"))
                            {
                                inForeColor = true;
                            }
                            else if (r.Name.Equals("GroupVerticalIndent"))
                            {
                                inGroupVerticalIndent = true;
                            }
                            else if (r.Name.Equals("Height"))
                            {
                                inHeight = true;
                            }
                            else if (r.Name.Equals("Text"))
                            {
                                inText = true;
                            }
                            else if (r.Name.Equals("Visible"))
                            {
                                inVisible = true;
                            }
                            break;
                        // Values go through the property setters, so an out-of-range Height or
                        // GroupVerticalIndent throws ArgumentOutOfRangeException here.
                        case XmlNodeType.Text:
                            if (inBackColor)
                            {
                                BackColor = Serializer.DeserializeColorValue(r.Value);
                            }
                            else if (inForeColor)
                            {
                                ForeColor = Serializer.DeserializeColorValue(r.Value);
                            }
                            else if (inGroupVerticalIndent)
                            {
                                GroupVerticalIndent = XmlConvert.ToInt32(r.Value);
                            }
                            else if (inHeight)
                            {
                                Height = XmlConvert.ToInt32(r.Value);
                            }
                            else if (inText)
                            {
                                Text = r.Value;
                            }
                            else if (inVisible)
                            {
                                Visible = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                            }
                            break;
                        // A flag is cleared only by its own end tag. The loop runs until the
                        // reader ends, so callers must pass a reader scoped to this element.
                        case XmlNodeType.EndElement:
                            if (inBackColor && r.Name.Equals("BackColor"))
                            {
                                inBackColor = false;
                            }
                            else if (inForeColor && r.Name.Equals("ForeColor"))
                            {
                                inForeColor = false;
                            }
                            else if (inGroupVerticalIndent && r.Name.Equals("GroupVerticalIndent"))
                            {
                                inGroupVerticalIndent = false;
                            }
                            else if (inHeight && r.Name.Equals("Height"))
                            {
                                inHeight = false;
                            }
                            else if (inText && r.Name.Equals("Text"))
                            {
                                inText = false;
                            }
                            else if (inVisible)
                            {
                                if (r.Name.Equals("Visible"))
                                {
                                    inVisible = false;
                                }
                            }
                            break;
                    }
                }
                return true;
            }

            #endregion
            #region ISerializable Members

            /// <summary>
            /// Populates a Serializationinfo with the data needed to serialize the target object.
            /// </summary>
            /// <param name="info"><see cref="System.Runtime.Serialization.SerializationInfo">SerializationInfo</see>.</param>
            /// <param name="context"><see cref="System.Runtime.Serialization.StreamingContext">StreamingContext</see>.</param>
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                // Unlike Serialize, every value is written, including defaults and a null Font;
                // the keys must match the deserialization constructor.
                info.AddValue("BackColor", BackColor);
                info.AddValue("Font", Font);
                info.AddValue("ForeColor", ForeColor);
                info.AddValue("GroupVerticalIndent", GroupVerticalIndent);
                info.AddValue("Height", Height);
                info.AddValue("Text", Text);
                info.AddValue("Visible", Visible);
            }

            #endregion           

            #region INotifyPropertyChanged Members
            /// <summary>Occurs when a property value changes.</summary>
            [FpDescription("GroupBarInfo.PropertyChanged")]
            public event PropertyChangedEventHandler PropertyChanged
            {
                // The lock-free add loop retries CompareExchange until no other thread has swapped
                // the handler between read and write.
                add
                {
                    PropertyChangedEventHandler handler2;
                    PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChangedEventHandler;
                    do
                    {
                        handler2 = propertyChangedEventHandler;
                        PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler)Delegate.Combine(handler2, value);
                        propertyChangedEventHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChangedEventHandler, handler3, handler2);
                    }
                    while (propertyChangedEventHandler != handler2);
                }
                remove
                {
                    // Same retry pattern as add, using Delegate.Remove.
                    PropertyChangedEventHandler handler2;
                    PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChangedEventHandler;
                    do
                    {
                        handler2 = propertyChangedEventHandler;
                        PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler)Delegate.Remove(handler2, value);
                        propertyChangedEventHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChangedEventHandler, handler3, handler2);
                    }
                    while (propertyChangedEventHandler != handler2);
                }
            }

            #endregion

            
        }

}
