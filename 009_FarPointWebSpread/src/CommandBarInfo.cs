/*
 * Holds the settings for a command bar: three button colours, the button type, visibility, a
 * shared Appearance that carries the text colour, back colour and font, and a background image.
 * The settings persist in two ways. GetObjectData and SetObjectData exchange a Hashtable snapshot,
 * and Serialize and Deserialize read and write XML child elements. Both paths mostly store only
 * values that differ from a default, and the reading side puts the matching default back when a
 * key or element is absent. Every colour setter drops partial alpha before storing.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Drawing;
using System.Collections;
using FarPoint.Web.Spread.Model;
using System.ComponentModel;
using System.Xml;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Represents the CommandBar element of the FarPoint Spread component.
	/// </summary>
	[Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
	public class CommandBarInfo : ISerializeSupport
	{
		/// <summary>
		/// the style
		/// </summary>
		private Appearance style = new Appearance();

	    /// <summary>
	    /// the face color
	    /// </summary>
	    private Color faceColor = SystemColors.Control;
		
		/// <summary>
		/// the highlight color
		/// </summary>
		private Color highlightColor = SystemColors.ControlLightLight;
	    
	    /// <summary>
	    /// the 3D shadow color
	    /// </summary>
	    private Color shadowColor = SystemColors.ControlDark;
	    
		/// <summary>
		/// the button type
		/// </summary>
		private ButtonType cmdBtnType = ButtonType.ImageButton;
		
	    /// <summary>
	    /// true to show the command bar
	    /// </summary>
	    private bool cmdVisible = true;
		
        /// <summary>
		/// the background
		/// </summary>
		private Background background = new Background();

        /// <summary>
        /// Create a new instance of the FarPoint.Web.Spread.CommandBarInfo class object and initializes the default values.
        /// </summary>
        public CommandBarInfo()
		{			
			// The shared Appearance starts with a transparent back colour. BackColor,
			// ButtonTextColor and Font all read and write this one style object rather than fields
			// of their own.
			style.BackColor = Color.Transparent;
            
            // Replaces the empty Background from the field initializer with one that points at the
            // command bar image under the client path. Reset builds the same object, so a reset
            // bar matches a new one.
            background = new Background(Background.SPREAD_CLIENT_PATH + "/img/cbbg.gif");
		}

		/// <summary>
		/// Gets the object data.
		/// </summary>
		/// <returns>object data.</returns>
		internal Hashtable GetObjectData()
		{
			// The style entry is always added. Each colour is added only when it is neither Empty
			// nor its system default, so a default colour round-trips as an absent key that
			// SetObjectData turns back into that same default.
			Hashtable state = new Hashtable();
			state.Add("style", style.GetObjectDataInternal());
			if (!faceColor.IsEmpty && faceColor != SystemColors.Control)
			{
				state.Add("face", faceColor);
			}
			if (!highlightColor.IsEmpty && highlightColor != SystemColors.ControlLightLight)
			{
				state.Add("highlight", highlightColor);
			}
			if (!shadowColor.IsEmpty && shadowColor != SystemColors.ControlDark)
			{
				state.Add("shadow", shadowColor);
			}
			// Visible is stored only when false, because SetObjectData reads a missing key as
			// true.
			if (!cmdVisible)
			{
				state.Add("visible", cmdVisible);
			}
			// The button type is omitted only for PushButton, and SetObjectData reads a missing
			// "type" as PushButton, so the pair round-trips. For example, ImageButton is stored
			// under "type", while PushButton leaves no key.
			if (cmdBtnType != ButtonType.PushButton)
			{
				state.Add("type", cmdBtnType);
			}
			// The background is nested as its own Hashtable. The Background setter never assigns
			// null, so this entry is normally present.
			if (background != null)
			{
				state.Add("bg", background.GetObjectData());
			}
			return state;
		}

		/// <summary>
		/// Sets the object data.
		/// </summary>
		/// <param name="state">The state.</param>
		internal void SetObjectData(Hashtable state)
		{
			if (state.ContainsKey("style"))
			{
				style.SetObjectData((Hashtable)state["style"], true);
			}
			// Each missing colour, visibility or type key resets its field to the value that
			// GetObjectData leaves out, so applying a snapshot restores the exact state instead of
			// keeping stale values.
			if (state.ContainsKey("face"))
			{
				faceColor = (Color)state["face"];
			}
			else
			{
				faceColor =  SystemColors.Control;
			}
			if (state.ContainsKey("highlight"))
			{
				highlightColor = (Color)state["highlight"];
			}
			else
			{
				highlightColor = SystemColors.ControlLightLight;
			}
			if (state.ContainsKey("shadow"))
			{
				shadowColor = (Color)state["shadow"];
			}
			else
			{
				shadowColor = SystemColors.ControlDark;
			}
			if (state.ContainsKey("visible"))
			{
				cmdVisible = (bool)state["visible"];
			}
			else
			{
				cmdVisible = true;
			}
			if (state.ContainsKey("type"))
			{
				cmdBtnType = (ButtonType)state["type"];
			}
			else
			{
				cmdBtnType = ButtonType.PushButton;
			}
			// The "bg" table is applied to the existing Background object rather than creating a
			// new one. Without the key, the current background stays as it is.
			if (state.ContainsKey("bg"))
			{
                background.SetObjectData((Hashtable)state["bg"]);
				
			}
		}

		#region editor properties

		[
		TypeConverter(typeof(WebColorConverter)),
		Bindable(true), 
		NotifyParentProperty(true),
		FpDescription("CommandBarInfo.ButtonTextColor"),
		DefaultValue(typeof(Color), "")
		]
		public Color ButtonTextColor
		{
			// The text colour is the style's fore colour, so resetting the style also clears it.
			get { return style.ForeColor; }
			set
			{	
				// A partially transparent colour loses its alpha: ARGB(128, 255, 0, 0) is stored
				// as (255, 255, 0, 0). Empty and Transparent pass through unchanged, so the
				// property can still be cleared. Each colour setter here applies the same rule.
				if (!value.IsEmpty && (value != Color.Transparent) && value.A != 255)
				{
					value = Color.FromArgb(value.R, value.G, value.B);
				}
				style.ForeColor = value;
			}
		}
	    
		[
	    TypeConverter(typeof(WebColorConverter)),
		Bindable(true), 
		NotifyParentProperty(true),
	    DefaultValue(typeof(Color), "Control"),
	    FpDescription("CommandBarInfo.ButtonFaceColor"),
		]
        public Color ButtonFaceColor
		{
		    get { return faceColor;}
		    set
			{
				if (!value.IsEmpty && (value != Color.Transparent) && value.A != 255)
				{
					value = Color.FromArgb(value.R, value.G, value.B);
				}
				faceColor = value;
			}
		}
	    
		[
	    TypeConverter(typeof(WebColorConverter)),
		NotifyParentProperty(true),
		Bindable(true), 
	    DefaultValue(typeof(Color), "ControlLightLight"),
	    FpDescription("CommandBarInfo.ButtonHighlightColor"),
		]
        public Color ButtonHighlightColor
		{
		    get { return highlightColor;}
		    set
			{
				if (!value.IsEmpty && (value != Color.Transparent) && value.A != 255)
				{
					value = Color.FromArgb(value.R, value.G, value.B);
				}
				highlightColor = value;
			}
		}
		
		[
		TypeConverter(typeof(WebColorConverter)),
		FpDescription("CommandBarInfo.ButtonShadowColor"),
		NotifyParentProperty(true),
	    Bindable(true), 
		DefaultValue(typeof(Color), "ControlDark"),
		]
        public Color ButtonShadowColor
		{
		    get { return shadowColor;}
		    set
			{
				if (!value.IsEmpty && (value != Color.Transparent) && value.A != 255)
				{
					value = Color.FromArgb(value.R, value.G, value.B);
				}
				shadowColor = value;
			}
		}

		[
		TypeConverter(typeof(WebColorConverter)),
		Bindable(true),
		FpDescription("CommandBarInfo.BackColor"),
		NotifyParentProperty(true),
		DefaultValue(typeof(Color), "Control"),
		]
		public Color BackColor
		{
			get
			{
				return this.style.BackColor;
			}
			set
			{
				if (!value.IsEmpty && (value != Color.Transparent) && value.A != 255)
				{
					value = Color.FromArgb(value.R, value.G, value.B);
				}
				this.style.BackColor = value;
			}
		}

		[
		FpDescription("CommandBarInfo.Font"),
		NotifyParentProperty(true),
		PersistenceMode(System.Web.UI.PersistenceMode.Attribute),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public FontInfo Font
		{
			get
			{
				return this.style.Font;
			}
			set
			{
				// The style's font is reset first, and then the settings of value are copied into
				// the existing FontInfo. The object the getter returns is therefore never swapped,
				// and settings left unset in value do not survive from before.
				style.Reset(AppearanceProperty.Font);
				style.Font.CopyFrom(value);
			}
		}
	    
		[
	    Bindable(true), 
		FpDescription("CommandBarInfo.ButtonType"),
	    DefaultValue(ButtonType.ImageButton),
		NotifyParentProperty(true)
		]
        public ButtonType ButtonType
		{
		    get { return cmdBtnType;}
		    set { cmdBtnType = value;}
		}
	    
		[
	    FpDescription("CommandBarInfo.Visible"),
	    NotifyParentProperty(true),
	    Bindable(true), 
	    DefaultValue(true),
		]
        public bool Visible
		{
		    get { return cmdVisible;}
		    set { cmdVisible = value;}
		}

		[
		FpDescription("CommandBarInfo.Background"),
		NotifyParentProperty(true),
		PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		RefreshProperties(RefreshProperties.Repaint),		
		]
		public Background Background
        {
			get { return background; }
			set 
            {
                // A null assignment becomes a new Background with no image path, unlike the
                // constructor and Reset, which point at the command bar image.
                if (value == null)
                {
                    background = new Background();
                }
                else
                {
                    background = value;
                }
			}
		}
		#endregion   

        #region ISerializeSupport Members

        /// <summary>
        /// Serializes the specified OBJ.
        /// </summary>
        /// <param name="w">The OBJ.</param>
        /// <returns></returns>
        public bool Serialize(XmlTextWriter w)
        {
            // The string checked is the public property name, such as ButtonFaceColor, while the
            // element written is shorter, such as FaceColor. Deserialize matches on the element
            // names, so the two lists must stay in step.
            if (!Serializer.IsDefaultValue(this, "ButtonFaceColor", faceColor))
            {
                w.WriteElementString("FaceColor", Serializer.DefaultSerializeProp(faceColor));
            }
            if (!Serializer.IsDefaultValue(this, "ButtonHighlightColor", highlightColor))
            {
                w.WriteElementString("HighlightColor", Serializer.DefaultSerializeProp(highlightColor));
            }
            if (!Serializer.IsDefaultValue(this, "ButtonShadowColor", shadowColor))
            {
                w.WriteElementString("ShadowColor", Serializer.DefaultSerializeProp(shadowColor));
            }
            if (!Serializer.IsDefaultValue(this, "ButtonType", cmdBtnType))
            {
                Serializer.SerializeEnum(cmdBtnType, "ButtonType", w);
            }
            if (!Serializer.IsDefaultValue(this, "Visible", cmdVisible))
            {
                w.WriteElementString("Visible", Serializer.DefaultSerializeProp(cmdVisible));
            }
            // The style and background are written as nested objects only when they are not empty,
            // and a null background is skipped.
            if (!style.IsEmpty)
            {
                Serializer.SerializeObject(style, "Appearance", w);
            }
            if (background != null && !background.IsEmpty)
            {
                Serializer.SerializeObject(background, "Background", w);
            }
            return true;
        }

        /// <summary>
        /// Deserializes the specified r.
        /// </summary>
        /// <param name="r">The r.</param>
        /// <returns></returns>
        public bool Deserialize(XmlNodeReader r)
        {
            // doRead decides whether the loop advances the reader before switching on its node.
            // Each write flag marks which simple element's text node is being read.
            bool doRead = true;
            bool writeFaceColor = false;
            bool writeHighlightColor = false;
            bool writeShadowColor = false;
            bool writeButtonType = false;
            bool writeVisible = false;

            // An empty CommandBarInfo element returns at once and leaves every field as it was.
            if (r.IsEmptyElement)
            {
                return true;
            }

            // When doRead is false, the short-circuit skips Read, so the next pass examines the
            // node the reader is on now.
            while (!doRead || r.Read())
            {
                doRead = true;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("FaceColor"))
                        {
                            writeFaceColor = true;
                        }
                        else if (r.Name.Equals("HighlightColor"))
                        {
                            writeHighlightColor = true;
                        }
                        else if (r.Name.Equals("ShadowColor"))
                        {
                            writeShadowColor = true;
                        }
                        else if (r.Name.Equals("ButtonType"))
                        {
                            writeButtonType = true;
                        }
                        else if (r.Name.Equals("Visible"))
                        {
                            writeVisible = true;
                        }
                        else if (r.Name.Equals("Appearance"))
                        {
                            // A non-null result replaces the style object as a whole. On null, the
                            // previous style is kept.
                            object dp = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Appearance));
                            if (dp != null)
                            {
                                style = (Appearance)dp;
                            }
                            // The next pass handles the reader's current node without calling Read
                            // first.
                            doRead = false;
                        }
                        else if (r.Name.Equals("Background"))
                        {
                            object dp = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Background));
                            if (dp != null)
                            {
                                background = (Background)dp;
                            }
                            doRead = false;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // The closing CommandBarInfo tag ends reading. The other end tags clear
                        // their flag, so later text is not assigned to the wrong field.
                        if (r.Name.Equals("CommandBarInfo"))
                        {
                            return true;
                        }
                        else if (r.Name.Equals("FaceColor"))
                        {
                            writeFaceColor = false;
                        }
                        else if (r.Name.Equals("HighlightColor"))
                        {
                            writeHighlightColor = false;
                        }
                        else if (r.Name.Equals("ShadowColor"))
                        {
                            writeShadowColor = false;
                        }
                        else if (r.Name.Equals("ButtonType"))
                        {
                            writeButtonType = false;
                        }
                        else if (r.Name.Equals("Visible"))
                        {
                            writeVisible = false;
                        }
                        break;
                    case XmlNodeType.Text:
                        // Text goes to whichever flag is set. Text outside the five simple
                        // elements is ignored.
                        if (writeFaceColor)
                        {
                            faceColor = (Color)Serializer.DefaultDeserializeProp(faceColor, r.Value);
                        }
                        else if (writeHighlightColor)
                        {
                            highlightColor = (Color)Serializer.DefaultDeserializeProp(highlightColor, r.Value);
                        }
                        else if (writeShadowColor)
                        {
                            shadowColor = (Color)Serializer.DefaultDeserializeProp(shadowColor, r.Value);
                        }
                        else if (writeButtonType)
                        {
                            cmdBtnType = (ButtonType)Serializer.DeserializeEnumValue(r.Value, typeof(ButtonType));
                        }
                        else if (writeVisible)
                        {
                            cmdVisible = (bool)Serializer.DefaultDeserializeProp(cmdVisible, r.Value);
                        }
                        break;
                }
            }
            return true;
        }

        #endregion

		/// <summary>
		/// Resets the instance of the object to its default state. 
		/// </summary>
		public void Reset()
		{
			// ResetAll runs before BackColor is set because BackColor lives in the same style
			// object. The remaining fields return to their field-initializer values, and the
			// background is rebuilt with the image path, as in the constructor.
			style.ResetAll();
			faceColor 			= SystemColors.Control;
			highlightColor		= SystemColors.ControlLightLight;
			shadowColor 		= SystemColors.ControlDark;
			cmdBtnType 			= ButtonType.ImageButton;
			cmdVisible 			= true;
            background = new Background(Background.SPREAD_CLIENT_PATH + "/img/cbbg.gif");
            BackColor = Color.Transparent;
		}
	}
}
