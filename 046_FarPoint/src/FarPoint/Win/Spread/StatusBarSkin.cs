using System;
using System.Xml;
using System.Drawing;
using System.Drawing.Design;

namespace FarPoint.Win.Spread
{
	/// <summary> A class that defines statusbar skin.</summary>
	public class StatusBarSkin : ISerializeSupport, IDisposable
	{
		/// <summary>Initializes a new instance of the <see cref="StatusBarSkin"/> class.</summary>
		public StatusBarSkin() 
		{
		}

		/// <summary>Initializes a new instance of the <see cref="StatusBarSkin"/> class.</summary>
		/// <param name="name">The name of skin.</param>
        /// <param name="backColor">The background color of the Statusbar </param>
        /// <param name="foreColor">The foreground color of the Statusbar</param>
        /// <param name="zoomButtonHoverColor">The hover color of zoom buttons</param>
        /// <param name="zoomSliderColor">The color of zoom slider in Statusbar</param>
        /// <param name="zoomSliderHoverColor">The hover color of zoom slider</param>
        /// <param name="zoomSliderTrackColor">The color of the track of the zoom slider</param>
		/// <param name="font">The font that is used in Statusbar</param>
        public StatusBarSkin(string name, Color backColor, Color foreColor, Color zoomButtonHoverColor, Color zoomSliderColor, Color zoomSliderHoverColor, Color zoomSliderTrackColor, Font font)
		{
			// Values are stored as given, without validation, and the font may be null. No change
			// event is raised during construction.
			_name = name;
            _backColor = backColor;
            _foreColor = foreColor;
            _zoomButtonHoverColor = zoomButtonHoverColor;
            _zoomSliderColor = zoomSliderColor;
            _zoomSliderHoverColor = zoomSliderHoverColor;
            _zoomSliderTrackColor = zoomSliderTrackColor;
            _font = font;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="StatusBarSkin"/> with the same properties as another StatusBarSkin.
        /// </summary>
        /// <param name="skin">Statusbarskin object</param>
        public StatusBarSkin(StatusBarSkin skin)
        {
            _name = skin._name;
            _backColor = skin._backColor;
            _foreColor = skin._foreColor;
            _zoomButtonHoverColor = skin._zoomButtonHoverColor;
            _zoomSliderColor = skin._zoomSliderColor;
            _zoomSliderHoverColor = skin._zoomSliderHoverColor;
            _zoomSliderTrackColor = skin._zoomSliderTrackColor;
            // The font is shared by reference, not copied, so this skin and the source refer to
            // the same Font object. When the source font is null, the field keeps its null
            // default.
            if (skin._font != null)
            {
                _font = skin._font;
            }
        }

        /// <summary>   
        /// Indicates the background color of the Statusbar.
        /// </summary>
        [FpDescription("StatusbarSkin.BackColor")]
        public Color BackColor
        {
            get
            {
                return _backColor;
            }
            set
            {
                // The change event is raised only when the stored value actually differs.
                // Assigning an equal colour again raises no event.
                if (_backColor != value)
                {
                    _backColor = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// Indicates the foreground color of the Statusbar.
        /// </summary>
        [FpDescription("StatusbarSkin.ForeColor")]
        public Color ForeColor
        {
            get
            {
                return _foreColor;
            }
            set
            {
                if (_foreColor != value)
                {
                    _foreColor = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// Indicates the hover color of zoom buttons.
        /// </summary>
        [FpDescription("StatusbarSkin.ZoomButtonHoverColor")]
        public Color ZoomButtonHoverColor
        {
            get
            {
                return _zoomButtonHoverColor;
            }
            set
            {
                if (_zoomButtonHoverColor != value)
                {
                    _zoomButtonHoverColor = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// Indicates the zoom slider color of the Statusbar.
        /// </summary>
        [FpDescription("StatusbarSkin.ZoomSliderColor")]
        public Color ZoomSliderColor
        {
            get
            {
                return _zoomSliderColor;
            }
            set
            {
                if (_zoomSliderColor != value)
                {
                    _zoomSliderColor = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// Indicates the zoom slider hover color of the Statusbar.
        /// </summary>
        [FpDescription("StatusbarSkin.ZoomSliderHoverColor")]
        public Color ZoomSliderHoverColor
        {
            get
            {
                return _zoomSliderHoverColor;
            }
            set
            {
                if (_zoomSliderHoverColor != value)
                {
                    _zoomSliderHoverColor = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// Indicates the zoom slider track color of the Statusbar.
        /// </summary>
        [FpDescription("StatusbarSkin.ZoomSliderTrackColor")]
        public Color ZoomSliderTrackColor
        {
            get
            {
                return _zoomSliderTrackColor;
            }
            set
            {
                if (_zoomSliderTrackColor != value)
                {
                    _zoomSliderTrackColor = value;
                    NotifyChanged();
                }
            }
        }

		/// <summary>
		/// Indicates the font that is used to display text in the StatusBar.
		/// </summary>
		[FpDescription("StatusbarSkin.Font")]
        public Font Font
		{
			get
			{
				return _font;
			}
            set
            {
                // Assigning the font instance that is already held raises no event.
                if (_font != value)
                {
                    _font = value;
                    NotifyChanged();
                }
            }
		}

		/// <summary>
		/// Indicates the name of skin.
		/// </summary>
		[FpDescription("StatusbarSkin.Name")]
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				// Unlike the other properties, a name change never raises OnStatusBarSkinChanged.
				_name = value;
			}
		}

        /// <summary>
        /// Occurs when a statusbar skin property is changed.
        /// </summary>
        public event EventHandler OnStatusBarSkinChanged;

        internal void NotifyChanged()
        {
            if (OnStatusBarSkinChanged != null)
            {
                // Handlers run synchronously on the thread that set the property, with this skin
                // as sender.
                OnStatusBarSkinChanged(this, new EventArgs());
            }
        }
    
        /// <summary>
        /// Clone this StatusBarSkin object.
        /// </summary>
        /// <returns>The cloned StatusBarSkin object.</returns>
        internal object Clone()
        {
            // The clone shares the Font instance with this skin, while the colours, being structs,
            // are copied by value.
            return new StatusBarSkin(this);
        }

        /// <summary>   
        /// Serializes this skin to a stream using XMLTextWriter.
        /// </summary>
        /// <param name="w">The XMLTextWriter stream to serialize to.</param>
        /// <returns>True if the skin is serialized successfully, false otherwise.</returns>
        public bool Serialize(XmlTextWriter w)
        {
            Serializer.SerializeString(Name, "name", w);
            // These element names are the ones Deserialize matches on. Renaming one here without
            // also renaming it there makes that colour load as its default.
            Serializer.SerializeColor(_backColor, "backcolor", w);
            Serializer.SerializeColor(_foreColor, "forecolor", w);
            Serializer.SerializeColor(_zoomButtonHoverColor, "zoomButtonHoverColor", w);
            Serializer.SerializeColor(_zoomSliderColor, "zoomslidercolor", w);
            Serializer.SerializeColor(_zoomSliderHoverColor, "zoomsliderhovercolor", w);
            Serializer.SerializeColor(_zoomSliderTrackColor, "zoomslidertrackcolor", w);
            // No font element is written when the font is null. The font is written last because
            // Deserialize stops reading as soon as it meets it.
            if (_font != null)
            {
                Serializer.SerializeFont(_font, "font", w);
            }
            return true;
        }

        /// <summary>
        /// Deserializes from XmlNodeReader.
        /// </summary>
        /// <param name="r">XmlNodeReader.</param>
        /// <returns>True if the skin is deserialized successfully, false otherwise.</returns>
        public bool Deserialize(XmlNodeReader r)
        {
            bool read = true;
            bool value1BackColor = false;
            bool value1ForeColor = false;
            bool value1ButtonHoverColor = false;
            bool value1ZoomSliderColor = false;
            bool value1ZoomSliderHoverColor = false;
            bool value1ZoomSliderTrackColor = false;
            // The read flag is set back to true on every pass, so each iteration advances the
            // reader by exactly one node, and the loop ends only when the reader runs out of nodes
            // or a font element is met.
            while (read == false || r.Read())
            {
                read = true;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        // Element names are matched case-sensitively and must equal those written
                        // by Serialize, including the mixed-case zoomButtonHoverColor.
                        if (r.Name.Equals("name"))
                        {
                            _name = Serializer.DeserializeString(r);
                        }
            
                        if (r.Name.Equals("backcolor"))
                        {
                            value1BackColor = true;
                        }
                        else if (r.Name.Equals("forecolor"))
                        {
                            value1ForeColor = true;
                        }

                        if (r.Name.Equals("zoomButtonHoverColor"))
                        {
                            value1ButtonHoverColor = true;
                        }
                        else if (r.Name.Equals("zoomslidercolor"))
                        {
                            value1ZoomSliderColor = true;
                        }

                        if (r.Name.Equals("zoomsliderhovercolor"))
                        {
                            value1ZoomSliderHoverColor = true;
                        }

                        if (r.Name.Equals("zoomslidertrackcolor"))
                        {
                            value1ZoomSliderTrackColor = true;
                        }

                        if (r.Name.Equals("font"))
                        {
                            // Serialize writes the font last, so reading it ends the skin and the
                            // method returns at once. Any elements after the font are left unread.
                            // A skin saved without a font has no such element, so the loop keeps
                            // reading to the end of the reader.
                            _font = Serializer.DeserializeFont(Serializer.ExtractNode(r));
                            return true;
                        }
                        break;

                    // A colour is taken from a text node only while its element's flag is set. The
                    // flags are cleared at the matching end element, so in well-formed input only
                    // one colour receives the text.
                    case XmlNodeType.Text:
                        if (value1BackColor)
                        {
                            _backColor = Serializer.DeserializeColorValue(r.Value);
                        }
                
                        if (value1ForeColor)
                        {
                            _foreColor = Serializer.DeserializeColorValue(r.Value);
                        }

                        if (value1ButtonHoverColor)
                        {
                            _zoomButtonHoverColor = Serializer.DeserializeColorValue(r.Value);
                        }

                        if (value1ZoomSliderColor)
                        {
                            _zoomSliderColor = Serializer.DeserializeColorValue(r.Value);
                        }

                        if (value1ZoomSliderHoverColor)
                        {
                            _zoomSliderHoverColor = Serializer.DeserializeColorValue(r.Value);
                        }

                        if (value1ZoomSliderTrackColor)
                        {
                            _zoomSliderTrackColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        break;

                    case XmlNodeType.EndElement:
                        // A flag is cleared only at the end element with the same name. A text
                        // node that follows is then not assigned to that colour again.
                        if (value1BackColor && r.Name.Equals("backcolor"))
                        {
                            value1BackColor = false;
                        }
            
                        if (value1ForeColor && r.Name.Equals("forecolor"))
                        {
                            value1ForeColor = false;
                        }

                        if (value1ButtonHoverColor && r.Name.Equals("zoomButtonHoverColor"))
                        {
                            value1ButtonHoverColor = false;
                        }

                        if (value1ZoomSliderColor && r.Name.Equals("zoomslidercolor"))
                        {
                            value1ZoomSliderColor = false;
                        }

                        if (value1ZoomSliderHoverColor && r.Name.Equals("zoomsliderhovercolor"))
                        {
                            value1ZoomSliderHoverColor = false;
                        }

                        if (value1ZoomSliderTrackColor)
                        {
                            if (r.Name.Equals("zoomslidertrackcolor"))
                                value1ZoomSliderTrackColor = false;
                        }

                        continue;
                        
                    default :
                        continue;
                }
            }
            // Reaching the end of the reader still counts as success. Colours whose elements were
            // absent keep their current values, which are the field defaults on a new skin.
            return true;
        }

		#region Implementation
        /// <summary>
        /// These defaults apply to a skin created with the parameterless constructor, and they
        /// remain when deserialization lacks the matching element.
        /// </summary>
        private Color _backColor = SystemColors.Control;
        private Color _foreColor = SystemColors.ControlText;
        private Color _zoomButtonHoverColor = SystemColors.Highlight;
        private Color _zoomSliderColor = SystemColors.ButtonFace;
        private Color _zoomSliderHoverColor = SystemColors.ButtonHighlight;
        private Color _zoomSliderTrackColor = SystemColors.ControlDark;
        private Font _font;
        /// <summary>
        /// The name defaults to an empty string rather than null, so Serialize always has a string
        /// to write for a skin made with the parameterless constructor.
        /// </summary>
        private string _name = "";
		#endregion

        #region IDisposable Members

        /// <summary>
        /// Releases the font reference held by the StatusBarSkin object.
        /// </summary>
        public void Dispose()
        {
            // Only the reference is dropped; Dispose is never called on the Font. A font shared
            // with a copy made by the copy constructor or Clone therefore stays usable by that
            // copy.
            if (_font != null)
            {
                _font = null;
            }
        }

        #endregion
    }

}
