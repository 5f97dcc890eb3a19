/*
 * Holds the colors and font used to draw a status bar with zoom controls, and notifies listeners
 * when any of them changes. Each color setter and the Font setter compare the new value with the
 * stored one and raise OnStatusBarSkinChanged only when the value differs, while Name changes
 * without any event. Serialize writes the name, every color and any font as child elements through
 * the shared Serializer helpers. Deserialize reads the same element names back with a small
 * flag-driven loop. Clone and the copy constructor produce a new skin that shares the source's
 * Font object.
 */
namespace FarPoint.Win.Spread
{
    using System;
    using System.Drawing;
    using System.Xml;

    public class StatusBarSkin : ISerializeSupport, IDisposable
    {
        /// <summary>
        /// May stay null; Serialize then writes no font element and Dispose has nothing to clear.
        /// </summary>
        private System.Drawing.Font _font;
        /// <summary>
        /// The color defaults are taken from the system colors when the object is created, so a
        /// skin built with the parameterless constructor starts with those values.
        /// </summary>
        private Color _backColor = SystemColors.Control;
        private Color _foreColor = SystemColors.ControlText;
        private Color _zoomButtonHoverColor = SystemColors.Highlight;
        private Color _zoomSliderColor = SystemColors.ButtonFace;
        private Color _zoomSliderHoverColor = SystemColors.ButtonHighlight;
        private Color _zoomSliderTrackColor = SystemColors.ControlDark;
        /// <summary>
        /// Starts as an empty string rather than null, unless a constructor or the Name setter
        /// supplies another value.
        /// </summary>
        private string _name = "";

        /// <summary>
        /// Leaves every field at its declared default, which Deserialize or the setters can then
        /// overwrite.
        /// </summary>
        public StatusBarSkin()
        {
        }

        /// <summary>
        /// Assigns the fields directly, so no OnStatusBarSkinChanged is raised; no handler can be
        /// attached yet at this point anyway.
        /// </summary>
        public StatusBarSkin(string name, Color backColor, Color foreColor, Color zoomButtonHoverColor, Color zoomSliderColor, Color zoomSliderHoverColor, Color zoomSliderTrackColor, System.Drawing.Font font)
        {
            this._name = name;
            this._backColor = backColor;
            this._foreColor = foreColor;
            this._zoomButtonHoverColor = zoomButtonHoverColor;
            this._zoomSliderColor = zoomSliderColor;
            this._zoomSliderHoverColor = zoomSliderHoverColor;
            this._zoomSliderTrackColor = zoomSliderTrackColor;
            this._font = font;
        }

        /// <summary>
        /// Copies field by field without raising change events. Handlers attached to the source are
        /// not carried over, because the event field is not copied. A null skin throws a
        /// NullReferenceException on the first field access.
        /// </summary>
        public StatusBarSkin(StatusBarSkin skin)
        {
            this._name = skin._name;
            this._backColor = skin._backColor;
            this._foreColor = skin._foreColor;
            this._zoomButtonHoverColor = skin._zoomButtonHoverColor;
            this._zoomSliderColor = skin._zoomSliderColor;
            this._zoomSliderHoverColor = skin._zoomSliderHoverColor;
            this._zoomSliderTrackColor = skin._zoomSliderTrackColor;
            // A null source font leaves this font at its default null; otherwise both skins refer
            // to the same Font object, so changes to that object are seen through either skin.
            if (skin._font != null)
            {
                this._font = skin._font;
            }
        }

        /// <summary>
        /// Passes this skin as the sender with empty event arguments; with no subscribers, the
        /// null-conditional call does nothing.
        /// </summary>
        internal void RaiseSkinChanged()
        {
            OnStatusBarSkinChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// The result is typed as object, so callers must cast it back to StatusBarSkin.
        /// </summary>
        internal object Clone()
        {
            return new StatusBarSkin(this);
        }

        [FpDescription("StatusbarSkin.BackColor")]
        public Color BackColor
        {
            get
            {
                return this._backColor;
            }
            set
            {
                // Skipping equal values means that assigning the current color again raises no
                // event. The other color setters and Font use the same compare-then-raise pattern.
                if (this._backColor != value)
                {
                    this._backColor = value;
                    this.RaiseSkinChanged();
                }
            }
        }

        [FpDescription("StatusbarSkin.Font")]
        public System.Drawing.Font Font
        {
            get
            {
                return this._font;
            }
            set
            {
                // Null is accepted here; afterwards Serialize writes no font element.
                if (this._font != value)
                {
                    this._font = value;
                    this.RaiseSkinChanged();
                }
            }
        }

        [FpDescription("StatusbarSkin.ForeColor")]
        public Color ForeColor
        {
            get
            {
                return this._foreColor;
            }
            set
            {
                if (this._foreColor != value)
                {
                    this._foreColor = value;
                    this.RaiseSkinChanged();
                }
            }
        }

        [FpDescription("StatusbarSkin.Name")]
        public string Name
        {
            get
            {
                return this._name;
            }
            // Unlike the other setters, this one raises no change event, so renaming a skin does
            // not notify listeners.
            set
            {
                this._name = value;
            }
        }

        [FpDescription("StatusbarSkin.ZoomButtonHoverColor")]
        public Color ZoomButtonHoverColor
        {
            get
            {
                return this._zoomButtonHoverColor;
            }
            set
            {
                if (this._zoomButtonHoverColor != value)
                {
                    this._zoomButtonHoverColor = value;
                    this.RaiseSkinChanged();
                }
            }
        }

        [FpDescription("StatusbarSkin.ZoomSliderColor")]
        public Color ZoomSliderColor
        {
            get
            {
                return this._zoomSliderColor;
            }
            set
            {
                if (this._zoomSliderColor != value)
                {
                    this._zoomSliderColor = value;
                    this.RaiseSkinChanged();
                }
            }
        }

        [FpDescription("StatusbarSkin.ZoomSliderHoverColor")]
        public Color ZoomSliderHoverColor
        {
            get
            {
                return this._zoomSliderHoverColor;
            }
            set
            {
                if (this._zoomSliderHoverColor != value)
                {
                    this._zoomSliderHoverColor = value;
                    this.RaiseSkinChanged();
                }
            }
        }

        [FpDescription("StatusbarSkin.ZoomSliderTrackColor")]
        public Color ZoomSliderTrackColor
        {
            get
            {
                return this._zoomSliderTrackColor;
            }
            set
            {
                if (this._zoomSliderTrackColor != value)
                {
                    this._zoomSliderTrackColor = value;
                    this.RaiseSkinChanged();
                }
            }
        }

        /// <summary>
        /// Raised through RaiseSkinChanged after a color or font setter stores a different value.
        /// </summary>
        public event EventHandler OnStatusBarSkinChanged;

        /// <summary>
        /// Writes the name first and the font last. Deserialize relies on the font coming last,
        /// because it stops reading as soon as it reaches the font element. Always returns true.
        /// </summary>
        public bool Serialize(XmlTextWriter w)
        {
            Serializer.SerializeString(this.Name, "name", w);
            Serializer.SerializeColor(this._backColor, "backcolor", w);
            Serializer.SerializeColor(this._foreColor, "forecolor", w);
            Serializer.SerializeColor(this._zoomButtonHoverColor, "zoomButtonHoverColor", w);
            Serializer.SerializeColor(this._zoomSliderColor, "zoomslidercolor", w);
            Serializer.SerializeColor(this._zoomSliderHoverColor, "zoomsliderhovercolor", w);
            Serializer.SerializeColor(this._zoomSliderTrackColor, "zoomslidertrackcolor", w);
            // With a null font nothing is written, so a later Deserialize finds no font element
            // and keeps whatever font the target skin already had.
            if (this._font != null)
            {
                Serializer.SerializeFont(this._font, "font", w);
            }
            return true;
        }

        /// <summary>
        /// Walks the reader node by node. An element start sets the flag for its color, the
        /// following text node is parsed into that color, and the matching end element clears the
        /// flag. Returns true when the reader runs out or right after the font element is read.
        /// </summary>
        public bool Deserialize(XmlNodeReader r)
        {
            // One flag per color element. They all start false, so text met before any color
            // element changes nothing.
            bool inBackColor = false;
            bool inForeColor = false;
            bool inZoomButtonHoverColor = false;
            bool inZoomSliderColor = false;
            bool inZoomSliderHoverColor = false;
            bool inZoomSliderTrackColor = false;
            XmlNodeReader reader = r;
            // Read advances until the reader is exhausted, so without a font element the loop
            // consumes all of the reader's remaining input, not only this skin's elements.
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // The name element is read at once through the Serializer helper instead
                        // of through the flag mechanism.
                        if (reader.Name.Equals("name"))
                        {
                            this._name = Serializer.DeserializeString(r);
                        }
                        // Each test compares against a different name, so at most one flag is set
                        // per element. The mix of if and else-if branches therefore behaves like
                        // separate checks.
                        if (reader.Name.Equals("backcolor"))
                        {
                            inBackColor = true;
                        }
                        else if (reader.Name.Equals("forecolor"))
                        {
                            inForeColor = true;
                        }
                        if (reader.Name.Equals("zoomButtonHoverColor"))
                        {
                            inZoomButtonHoverColor = true;
                        }
                        else if (reader.Name.Equals("zoomslidercolor"))
                        {
                            inZoomSliderColor = true;
                        }
                        if (reader.Name.Equals("zoomsliderhovercolor"))
                        {
                            inZoomSliderHoverColor = true;
                        }
                        if (reader.Name.Equals("zoomslidertrackcolor"))
                        {
                            inZoomSliderTrackColor = true;
                        }
                        // The whole font element is extracted and parsed, and then the method
                        // returns, so any element that follows it in the stream is not read.
                        if (reader.Name.Equals("font"))
                        {
                            this._font = Serializer.DeserializeFont(Serializer.ExtractNode(r));
                            return true;
                        }
                        break;
                    // A text node updates every color whose flag is set. With well-formed input
                    // only one flag is on; for example, text inside a forecolor element sets only
                    // _foreColor.
                    case XmlNodeType.Text:
                        if (inBackColor)
                        {
                            this._backColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        if (inForeColor)
                        {
                            this._foreColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        if (inZoomButtonHoverColor)
                        {
                            this._zoomButtonHoverColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        if (inZoomSliderColor)
                        {
                            this._zoomSliderColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        if (inZoomSliderHoverColor)
                        {
                            this._zoomSliderHoverColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        if (inZoomSliderTrackColor)
                        {
                            this._zoomSliderTrackColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        break;
                    // A flag is cleared only by an end tag with the same name, so other end
                    // elements leave it set.
                    case XmlNodeType.EndElement:
                        if (inBackColor && reader.Name.Equals("backcolor"))
                        {
                            inBackColor = false;
                        }
                        if (inForeColor && reader.Name.Equals("forecolor"))
                        {
                            inForeColor = false;
                        }
                        if (inZoomButtonHoverColor && reader.Name.Equals("zoomButtonHoverColor"))
                        {
                            inZoomButtonHoverColor = false;
                        }
                        if (inZoomSliderColor && reader.Name.Equals("zoomslidercolor"))
                        {
                            inZoomSliderColor = false;
                        }
                        if (inZoomSliderHoverColor && reader.Name.Equals("zoomsliderhovercolor"))
                        {
                            inZoomSliderHoverColor = false;
                        }
                        if (inZoomSliderTrackColor && reader.Name.Equals("zoomslidertrackcolor"))
                        {
                            inZoomSliderTrackColor = false;
                        }
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Only drops this skin's reference to the font. The Font object itself is not disposed
        /// here, so any copy that shares it keeps a usable font.
        /// </summary>
        public void Dispose()
        {
            if (this._font != null)
            {
                this._font = null;
            }
        }
    }
}
