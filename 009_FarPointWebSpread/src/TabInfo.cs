/*
 * Holds the sheet-tab strip settings for the spreadsheet object it is bound to: the colours and
 * CSS classes of the tabs, the first visible tab, how many tabs show at once, the scroll step and
 * when the scroller appears. Sheet names and the tab count are read through the bound object's
 * Sheets collection, so that binding must exist before Count, the indexer or the FirstVisibleTab
 * setter is used. The property setters keep the counts positive and the scroll step no larger than
 * the visible count, while FirstVisibleTab is clamped to the sheet count. The Hashtable pair
 * (GetObjectData, SetObjectData) and the XML pair (Serialize, Deserialize) persist the settings by
 * assigning fields directly, so those clamps are not reapplied on load. Reset returns every
 * setting to its initial value.
 */
using System.ComponentModel;
using System.Collections;
using System.Web.UI.WebControls;
using System.Drawing;
using System.Web.UI;
using FarPoint.Web.Spread.Model;
using System.Xml;
using System;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// Specifies the tab strip settings.
    /// </summary>
    [Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
    public class TabInfo : ISerializeSupport 
    {
        /// <summary>
        /// the spread object
        /// </summary>
        [NonSerialized]
        private RalraNo spread;

        /// <summary>
        /// the index of the left most tab
        /// </summary>
        private int firstTab  = 0;

        /// <summary>
        /// the active css class
        /// </summary>
        private string activeCssClass;

        /// <summary>
        /// the css class
        /// </summary>
        private string cssClass;

        /// <summary>
        /// the tab text color
        /// </summary>
        private Color textColor = Color.Empty;

        /// <summary>
        /// the back color for the active tab
        /// </summary>
        private Color crBackColor = Color.White;

        /// <summary>
        /// the border color of the active tab
        /// </summary>
        private Color crBorderColor = Color.Black;

        /// <summary>
        /// the number of shown tabs
        /// </summary>
        private int visibleCount = 3;

        /// <summary>
        /// the amount to scroll the sheet tabs when clicking
        /// </summary>
        private int scrollIncrement = 3;

        /// <summary>
        /// options denoting when to display the tab scroller
        /// </summary>
        private TabControlPolicy tabPolicy = TabControlPolicy.AsNeeded;

        /// <summary>
        /// Create a new instance of the FarPoint.Web.Spread.TabInfo class object and initializes the default values.
        /// </summary>
        public TabInfo()
        {
        }

        /// <summary>
        /// Create a new instance of the FarPoint.Web.Spread.TabInfo class object
        ///  with the specified spreadsheet.
        /// </summary>
        /// <param name="spread">the sheet</param>
        internal TabInfo(RalraNo spread)
        {
            // Used when the tab strip is created for a known spreadsheet. The parameterless
            // constructor leaves spread unset until the Spread property assigns it.
            this.spread = spread;
        }

        /// <summary>
        /// Gets the object data.
        /// </summary>
        /// <returns>object data.</returns>
        internal Hashtable GetObjectData()
        {
            Hashtable state = new Hashtable();

            // A Transparent text colour is not stored, so after SetObjectData it reads back as
            // Empty.
            if (!textColor.IsEmpty && textColor != Color.Transparent)
            {
                state.Add("textColor", textColor);
            }
            // The back colour default is White, yet only Empty is skipped, so White is still
            // written. A Transparent back colour is stored like any other colour.
            if (!crBackColor.IsEmpty)
            {
                state.Add("backColor", crBackColor);
            }
            // Same rule as the back colour: only an Empty border is not stored and comes back as
            // Black.
            if (!crBorderColor.IsEmpty)
            {
                state.Add("borderColor", crBorderColor);
            }
            // Each integer is stored only when it differs from its initial value (0, 3 and 3),
            // matching the fallbacks in SetObjectData.
            if (firstTab != 0)
            {
                state.Add("first", firstTab);
            }
            if (visibleCount != 3)
            {
                state.Add("vc", visibleCount);
            }
            if (scrollIncrement != 3)
            {
                state.Add("si", scrollIncrement);
            }			
            // The policy is stored only when it is not AsNeeded, which is the fallback for a
            // missing "tp" key.
            if (tabPolicy != TabControlPolicy.AsNeeded)
            {
                state.Add("tp", tabPolicy);
            }			
            // CSS classes are stored only when non-empty, so an empty string comes back as null.
            if (activeCssClass != null && activeCssClass.Length > 0)
            {
                state.Add("acc", activeCssClass);
            }
            if (cssClass != null && cssClass.Length > 0)
            {
                state.Add("cc", cssClass);
            }
            return state;
        }

        /// <summary>
        /// Sets the object data.
        /// </summary>
        /// <param name="state">The state.</param>
        internal void SetObjectData(Hashtable state)
        {
            // Each missing key resets its field to the initial value, so a snapshot fully replaces
            // the current state. Fields are assigned directly, which means a stored firstTab
            // beyond the current sheet count is kept as is.
            if (state.ContainsKey("textColor"))
            {
                textColor = (Color)state["textColor"];
            }
            else
            {
                textColor = Color.Empty;
            }
            if (state.ContainsKey("backColor"))
            {
                crBackColor = (Color)state["backColor"];
            }
            else
            {
                crBackColor = Color.White;
            }
            if (state.ContainsKey("borderColor"))
            {
                crBorderColor = (Color)state["borderColor"];
            }
            else
            {
                crBorderColor = Color.Black;
            }
            if (state.ContainsKey("first"))
            {
                firstTab = (int)state["first"];
            }
            else
            {
                firstTab = 0;
            }
            if (state.ContainsKey("vc"))
            {
                visibleCount = (int)state["vc"];
            }
            else
            {
                visibleCount = 3;
            }
            if (state.ContainsKey("si"))
            {
                scrollIncrement = (int)state["si"];
            }
            else
            {
                scrollIncrement = 3;
            }
            if (state.ContainsKey("tp"))
            {
                tabPolicy = (TabControlPolicy)state["tp"];
            }
            else
            {
                tabPolicy = TabControlPolicy.AsNeeded;
            }
            // The Hashtable indexer yields null for a missing key, so an absent class becomes
            // null, which is the same as after Reset.
            activeCssClass = state["acc"] as string;
            cssClass = state["cc"] as string;
        }

        /// <summary>
        /// Sets or gets the spread.
        /// </summary>
        /// <value>The spread.</value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal RalraNo Spread
        {
            // The reference is marked NonSerialized and hidden from designer serialization, so
            // after either kind of persistence it must be assigned again before Count or the
            // indexer is used.
            get { return spread;}
            set { spread = value;}
        }

        #region editor properties

        [
        NotifyParentProperty(true),
        Bindable(true), 
        DefaultValue(typeof(Color), "White"),
        FpDescription("TabInfo.ActiveTabBackColor"),
        TypeConverter(typeof(WebColorConverter)),
        ]
        public Color ActiveTabBackColor
        {
            get { return crBackColor;}
            set
            {	
                // Partial alpha is dropped: ARGB(64, 0, 0, 255) is stored as (255, 0, 0, 255).
                // Empty and Transparent are kept unchanged. The border and text colour setters
                // below apply the same rule.
                if (!value.IsEmpty && (value != Color.Transparent) && value.A != 255)
                {
                    value = Color.FromArgb(value.R, value.G, value.B);
                }
                crBackColor = value;
            }
        }

        [
        NotifyParentProperty(true),
        Bindable(true), 
        DefaultValue(typeof(Color), "Black"),
        FpDescription("TabInfo.ActiveTabBorderColor"),
        TypeConverter(typeof(WebColorConverter)),
        ]
        public Color ActiveTabBorderColor
        {
            get { return crBorderColor;}
            set
            {
                if (!value.IsEmpty && (value != Color.Transparent) && value.A != 255)
                {
                    value = Color.FromArgb(value.R, value.G, value.B);
                }
                crBorderColor = value;
            }
        }

        [
        NotifyParentProperty(true),
        Bindable(true), 
        DefaultValue(typeof(Color), ""),
        FpDescription("TabInfo.TextColor"),
        TypeConverter(typeof(WebColorConverter)),
        ]
        public Color TextColor
        {
            get { return textColor;}
            set
            {	
                if (!value.IsEmpty && (value != Color.Transparent) && value.A != 255)
                {
                    value = Color.FromArgb(value.R, value.G, value.B);
                }
                textColor = value;
            }
        }

        [
        NotifyParentProperty(true),
        Bindable(true), 
        DefaultValue(0),
        FpDescription("TabInfo.FirstVisibleTab"),
        ]
        public int FirstVisibleTab
        {
            get { return firstTab;}
            
            set	
            {
                // A negative value is ignored, but the clamp below still runs on the old value.
                // For example, with 5 sheets and VisibleCount 3, setting 4 stores 2, since 4 > 5 −
                // 3. With 2 sheets, Math.Max gives 0 instead of −1.
                if (value >= 0)
                {
                    firstTab = value;
                }
                if (firstTab > Count - VisibleCount)
                {
                    firstTab = Math.Max(Count - VisibleCount, 0);
                }
            }
        }

        [
        Browsable(false), 
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Description("Gets the number of sheet name tabs in the FarPoint Spread component.")
        ]
        public int Count
        {
            get 
            {
                // When Sheets is null, the count is 0. The spread reference itself must already be
                // set.
                if (spread.Sheets != null)
                {
                    return spread.Sheets.Count;
                }
                return 0;
            }
        }

        [
        NotifyParentProperty(true),
        Bindable(true),
        RefreshProperties(RefreshProperties.Repaint),
        DefaultValue(3),
        FpDescription("TabInfo.VisibleCount"),
        ]
        public int VisibleCount
        {
            get { return visibleCount;}
            set
            {
                // Zero and negative values are ignored. The stored scroll step is then pulled down
                // to fit. For example, with scrollIncrement 3, setting VisibleCount to 2 also
                // stores scrollIncrement 2.
                if (value > 0 )
                {
                    visibleCount = value;
                }
                if (scrollIncrement > visibleCount)
                {
                    scrollIncrement = visibleCount;
                }
            }
        }

        [
        NotifyParentProperty(true),
        Bindable(true),
        RefreshProperties(RefreshProperties.Repaint),
        DefaultValue(3),
        FpDescription("TabInfo.ScrollIncrement"),
        ]
        public int ScrollIncrement
        {
            // The getter caps the result at VisibleCount even when the stored value is larger. For
            // example, after ScrollIncrement = 5 with VisibleCount 3, the getter reads 3 while the
            // field keeps 5.
            get { return Math.Min(scrollIncrement, VisibleCount); }
            
            set
            {
                // Only positive values are stored, and no upper bound is applied here. The getter
                // and the VisibleCount setter enforce that bound.
                if (value > 0)
                {
                    scrollIncrement = value;
                }
            }
        }

        [
        NotifyParentProperty(true),
        Bindable(true), 
        DefaultValue(TabControlPolicy.AsNeeded),
        FpDescription("TabInfo.TabControlPolicy"),		
        ]
        public TabControlPolicy TabControlPolicy
        {
            get { return tabPolicy;}
            set { tabPolicy = value;}
        }


        /// <summary>
        /// Gets or sets the CSS class.
        /// </summary>
        /// <value>The CSS class.</value>
        [
        NotifyParentProperty(true),
        DefaultValue(null),
        Bindable(true), 		
        FpDescription("TabInfo.ActiveCssClass"),
        ]
        public string ActiveCssClass
        {
            get { return activeCssClass; }
            set
            {
                activeCssClass = value;
            }
        }


        /// <summary>
        /// Gets or sets the CSS class.
        /// </summary>
        /// <value>The CSS class.</value>
        [
        NotifyParentProperty(true),
        DefaultValue(null),
        Bindable(true), 		
        FpDescription("TabInfo.CssClass"),
        ]
        public string CssClass
        {
            get { return cssClass; }
            set
            {
                cssClass = value;
            }
        }
        #endregion

        #region indexer

		public string this[int index]
		{
			get
			{
				// The range check runs before Sheets[index] is touched, so an out-of-range index
				// never reaches the collection. A sheet with a null or empty name falls through to
				// the generated label.
				if (index >= 0 && index < spread.Sheets.Count && spread.Sheets[index].SheetName != null && spread.Sheets[index].SheetName.Length > 0)
				{
					return spread.Sheets[index].SheetName;
				}
				else 
				{
					if (index >= 0)
					{
						// Any non-negative index without a usable name gets a one-based label. For
						// example, index 4 gives "Sheet5" even when only two sheets exist.
						return "Sheet" + (index + 1);
					}
					else 
					{
						return string.Empty;
					}
				}
			}
			set
			{
				// An out-of-range index is silently ignored. Any string, including null, is passed
				// on to the sheet.
				if (index >= 0 && index < spread.Sheets.Count)
				{
					spread.Sheets[index].SheetName = value;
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
            // Each check names the public property, which here matches the element written.
            // Deserialize reads these same element names back.
            if (!Serializer.IsDefaultValue(this, "TextColor", textColor))
            {
                w.WriteElementString("TextColor", Serializer.DefaultSerializeProp(textColor));
            }			
            if (!Serializer.IsDefaultValue(this, "ActiveTabBackColor", crBackColor))
            {
                w.WriteElementString("ActiveTabBackColor", Serializer.DefaultSerializeProp(crBackColor));
            }
            if (!Serializer.IsDefaultValue(this, "ActiveTabBorderColor", crBorderColor))
            {
                w.WriteElementString("ActiveTabBorderColor", Serializer.DefaultSerializeProp(crBorderColor));
            }			
            // Raw fields are written, so a stored scrollIncrement above VisibleCount is saved
            // unclamped.
            if (!Serializer.IsDefaultValue(this, "FirstVisibleTab", firstTab))
            {
                w.WriteElementString("FirstVisibleTab", Serializer.DefaultSerializeProp(firstTab));
            }
            if (!Serializer.IsDefaultValue(this, "VisibleCount", visibleCount))
            {
                w.WriteElementString("VisibleCount", Serializer.DefaultSerializeProp(visibleCount));
            }
            if (!Serializer.IsDefaultValue(this, "ScrollIncrement", scrollIncrement))
            {
                w.WriteElementString("ScrollIncrement", Serializer.DefaultSerializeProp(scrollIncrement));
            }			
            if (!Serializer.IsDefaultValue(this, "TabControlPolicy", tabPolicy))
            {
                Serializer.SerializeEnum(tabPolicy, "TabControlPolicy", w);
            }
            // The CSS classes bypass the default check and are written whenever they are
            // non-empty, mirroring GetObjectData.
            if (ActiveCssClass != null && ActiveCssClass.Length > 0)
			{
				w.WriteElementString("ActiveCssClass", ActiveCssClass);
			}
            if (CssClass != null && CssClass.Length > 0)
			{
				w.WriteElementString("CssClass", CssClass);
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
            // Each flag marks the simple element whose text node is next. Unlike CommandBarInfo,
            // there are no nested objects, so the loop always calls Read.
            bool writeTextColor = false;
            bool WriteActiveTabBackColor = false;
            bool writeActiveTabBorderColor = false;
            bool writeFirstVisibleTab = false;
            bool writeVisibleCount = false;
            bool writeScrollIncrement = false;
            bool writeTabControlPolicy = false;
            bool writeActiveCssClass = false;
            bool writeCssClass = false;
 
            // An empty TabInfo element returns at once and leaves all fields unchanged.
            if (r.IsEmptyElement)
            {
                return true;
            }


            while (r.Read())
            {
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:                        
                        // This test stands apart from the else-if chain that follows. For a
                        // TextColor element, none of the later names match, so only this flag is
                        // set.
                        if (r.Name.Equals("TextColor"))
                        {
                            writeTextColor = true;
                        }                        
                        if (r.Name.Equals("ActiveTabBackColor"))
                        {
                            WriteActiveTabBackColor = true;
                        }
                        else if (r.Name.Equals("ActiveTabBorderColor"))
                        {
                            writeActiveTabBorderColor = true;
                        }
                        else if (r.Name.Equals("FirstVisibleTab"))
                        {
                            writeFirstVisibleTab = true;
                        }
                        else if (r.Name.Equals("VisibleCount"))
                        {
                            writeVisibleCount = true;
                        }
                        else if (r.Name.Equals("ScrollIncrement"))
                        {
                            writeScrollIncrement = true;
                        }
                        else if (r.Name.Equals("TabControlPolicy"))
                        {
                            writeTabControlPolicy = true;
                        }
                        else if (r.Name.Equals("ActiveCssClass"))
                        {
                            writeActiveCssClass = true;
                        }
                        else if (r.Name.Equals("CssClass"))
                        {
                            writeCssClass = true;
                        }
                        break;
                    case XmlNodeType.EndElement:                        
                        // The closing TabInfo tag ends reading, and so does any end tag not listed
                        // below. Known end tags only clear their flag.
                        if (r.Name.Equals("TabInfo"))
                        {
                            return true;
                        }
                        else if (r.Name.Equals("TextColor"))
                        {
                            writeTextColor = false;
                        }
                        else if (r.Name.Equals("ActiveTabBackColor"))
                        {
                            WriteActiveTabBackColor = false;
                        }
                        else if (r.Name.Equals("ActiveTabBorderColor"))
                        {
                            writeActiveTabBorderColor = false;
                        }
                        else if (r.Name.Equals("FirstVisibleTab"))
                        {
                            writeFirstVisibleTab = false;
                        }
                        else if (r.Name.Equals("VisibleCount"))
                        {
                            writeVisibleCount = false;
                        }
                        else if (r.Name.Equals("ScrollIncrement"))
                        {
                            writeScrollIncrement = false;
                        }
                        else if (r.Name.Equals("TabControlPolicy"))
                        {
                            writeTabControlPolicy = false;
                        }
                        else if (r.Name.Equals("ActiveCssClass"))
                        {
                            writeActiveCssClass = false;
                        }
                        else if (r.Name.Equals("CssClass"))
                        {
                            writeCssClass = false;
                        }
                        else
                        {
                            return true;
                        }
                        break;
                    case XmlNodeType.Text:
                        // Text goes to whichever flag is set, and text outside the listed elements
                        // is ignored.
                        if (writeTextColor)
                        {
                            textColor = (Color)Serializer.DefaultDeserializeProp(textColor, r.Value);
                        }
                        else if (WriteActiveTabBackColor)
                        {
                            crBackColor = (Color)Serializer.DefaultDeserializeProp(crBackColor, r.Value);
                        }
                        else if (writeActiveTabBorderColor)
                        {
                            crBorderColor = (Color)Serializer.DefaultDeserializeProp(crBorderColor, r.Value);
                        }
                        else if (writeFirstVisibleTab)
                        {
                            // The field is assigned directly, so the range checks in the
                            // FirstVisibleTab, VisibleCount and ScrollIncrement setters do not run
                            // on loaded values.
                            firstTab = (int)Serializer.DefaultDeserializeProp(FirstVisibleTab, r.Value);
                        }
                        else if (writeVisibleCount)
                        {
                            visibleCount = (int)Serializer.DefaultDeserializeProp(VisibleCount, r.Value);
                        }
                        else if (writeScrollIncrement)
                        {
                            scrollIncrement = (int)Serializer.DefaultDeserializeProp(ScrollIncrement, r.Value);
                        }
                        else if (writeTabControlPolicy)
                        {
                            tabPolicy = (TabControlPolicy)Serializer.DeserializeEnumValue(r.Value, typeof(TabControlPolicy));
                        }
                        else if (writeActiveCssClass)
                        {
                            // The CSS class setters store the value unchanged, so this is
                            // equivalent to assigning the field.
                            this.ActiveCssClass = r.Value;
                        }
                        else if (writeCssClass)
                        {
                            this.CssClass = r.Value;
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
			// Restores the same values the field initializers give, without touching the spread
			// reference.
			textColor = Color.Empty;
			crBackColor = Color.White;
			crBorderColor = Color.Black;
			firstTab = 0;
			visibleCount = 3;
			scrollIncrement = 3;
			tabPolicy = TabControlPolicy.AsNeeded;
            activeCssClass = null;
            cssClass = null;
		}
    }
}
