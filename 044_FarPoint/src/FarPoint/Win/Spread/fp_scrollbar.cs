/*
 * Models the buttons of a scroll bar: FpScrollBarComboThumb bundles a backward track, a thumb and
 * a forward track into one button, and FpScrollBarButtonCollection holds an ordered, validated
 * list of buttons for an owning FpScrollBar. Every insertion path on the collection (Add,
 * AddRange, Insert, the indexer) checks the value, makes the Owner the button's Parent and then
 * asks the Owner to relayout. The collection converts implicitly to and from the ScrollBarButtons
 * flags, so a flag set yields a standard button order and a button list yields the flags it
 * covers. Both types persist themselves through binary serialization and through XML elements
 * written and read with the Serializer helpers, and both support deep copies through Clone.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Collections;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.Design;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// This class is inherited from FpScrollBarButton. It contains a ScrollBarArrow which is 
    /// the backward line button of a combo type scrollbar, a thumb which is the scroll thumb,
    /// and a ScrollBarArrow which is the forwardline button.  
    /// This class defines how the thumb of a combox type scrollbar is shown and what it does.
    /// </summary>
    [Serializable()]
    public class FpScrollBarComboThumb : FpScrollBarButton, ISerializable
    {
        #region --- Constructors ---
        /// <summary>
        /// Creates a new instance of FpScrollBarComboThumb
        /// </summary>
        /// <param name="parent">Indicates the parent which this comboThumb is belong to.</param>
        /// <param name="scrollTrackBackward">The line button which is under the thumb.</param>
        /// <param name="scrollThumb">The combo thumb.</param>
        /// <param name="scrollTrackForward">The line button which is over to the thumb.</param>
        public FpScrollBarComboThumb(object parent, FpScrollBarTrackBackward scrollTrackBackward, FpScrollBarThumb scrollThumb, FpScrollBarTrackForward scrollTrackForward)
            : base(parent)
        {
            // Each part that is present gets this combo as its Parent, which the part setters, the
            // deserializers and Clone below also restore so the three parts always point back to
            // the combo that holds them.
            this.scrollTrackBackward = scrollTrackBackward;
            this.scrollThumb = scrollThumb;
            this.scrollTrackForward = scrollTrackForward;
            if(scrollTrackBackward != null)
            {
                scrollTrackBackward.Parent = this;
            }
            if(scrollThumb != null)
            {
                scrollThumb.Parent = this;
            }
            if(scrollTrackForward != null)
            {
                scrollTrackForward.Parent = this;
            }

        }
        /// <summary>
        /// Creates a new instance of FpScrollBarComboThumb with a now-parent.
        /// </summary>
        public FpScrollBarComboThumb() : this(null, new FpScrollBarTrackBackward(), new FpScrollBarThumb(), new FpScrollBarTrackForward())
        {
        }
        #endregion

        #region --- ISerializable ---
        /// <summary>
        /// Creates a new instance of FpScrollBarComboThumb using a serialuzationInfo and a streamingContext.
        /// </summary>
        /// <param name="info">The destination SerializationInfo to which the object will be populated with data.</param>
        /// <param name="context">The destination StreamingContext to which the object will be populated with data.</param>
        internal FpScrollBarComboThumb(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Each part is read back under the same key that GetObjectData writes, and its Parent
            // is re-pointed at this instance because the deserialized part does not carry that
            // link.
            scrollTrackBackward = (FpScrollBarTrackBackward)info.GetValue("scrollTrackBackward", typeof(FpScrollBarTrackBackward));
            if(scrollTrackBackward != null)
            {
                scrollTrackBackward.Parent = this;
            }
            scrollThumb = (FpScrollBarThumb)info.GetValue("scrollThumb", typeof(FpScrollBarThumb));
            if(scrollThumb != null)
            {
                scrollThumb.Parent = this;
            }
            scrollTrackForward = (FpScrollBarTrackForward)info.GetValue("scrollTrackForward", typeof(FpScrollBarTrackForward));
            if(scrollTrackForward != null)
            {
                scrollTrackForward.Parent = this;
            }
        }
        
        /// <summary>
        /// Sets the SerializationInfo which is used for serialization of this object.
        /// </summary>
        /// <param name="info">The destination SerializationInfo to which the object will be populated with data.</param>
        /// <param name="context">The destination StreamingContext to which the object will be populated with data.</param>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The three parts are stored under fixed keys that the serialization constructor
            // reads; the base data is added after them.
            info.AddValue("scrollTrackBackward", scrollTrackBackward);
            info.AddValue("scrollThumb", scrollThumb);
            info.AddValue("scrollTrackForward", scrollTrackForward);
            base.GetObjectData(info, context);
        }
        #endregion
        #region --- Properties ---
        /// <summary>
        /// Gets the scrollbar state.
        /// </summary>
        public override ScrollBarState State 
        { 
            get
            {
                return base.State;
            }
            
            internal set
            {
                // Setting the combo's state pushes the same value down to each present part, so
                // the backward track, thumb and forward track always share the combo's state.
                base.State = value;
                if(scrollTrackBackward != null)
                {
                    scrollTrackBackward.State = value;
                }
                if(scrollThumb != null)
                {
                    scrollThumb.State = value;
                }
                if(scrollTrackForward != null)
                {
                    scrollTrackForward.State = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets a value that indicates the back track of the comb thumb button.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public FpScrollBarTrackBackward ScrollTrackBackward
        {
            get
            {
                return scrollTrackBackward;
            }
            set
            {
                // The assignment only proceeds when the value really changes: the current part is
                // non-null and not equal to the new value by its Equals, or there is no current
                // part and a non-null value is given; assigning null to a null part, or an equal
                // part, does nothing.
                if(scrollTrackBackward != null && !scrollTrackBackward.Equals(value) || scrollTrackBackward == null && value != null)
                {
                    // When attached to a scroll bar, clearing the part also removes its control
                    // from the layout's Controls, and the bar is relaid out after the new part is
                    // attached.
                    if(ScrollBar != null)
                    {
                        if(value == null && scrollTrackBackward != null)
                        {
                            ScrollBar.ScrollBarLayout.Controls.Remove(scrollTrackBackward);
                        }
                        scrollTrackBackward = value;
                        if(scrollTrackBackward != null)
                        {
                            scrollTrackBackward.Parent = this;
                        }
                        ScrollBar.LayoutScrollBar();
                    }
                    else
                    {
                        // Without a scroll bar there is no layout to update, so only the field and
                        // the Parent link change.
                        scrollTrackBackward = value;
                        if(scrollTrackBackward != null)
                        {
                            scrollTrackBackward.Parent = this;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets a value that indicates the Thumb button of the combo thumb button.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public FpScrollBarThumb ScrollThumb
        {
            get
            {
                return scrollThumb;
            }
            set
            {
                // Same change test as ScrollTrackBackward: a null-to-null or equal-value
                // assignment is ignored.
                if(scrollThumb != null && !scrollThumb.Equals(value) || scrollThumb == null && value != null)
                {
                    if(ScrollBar != null)
                    {
                        if(value == null && scrollThumb != null)
                        {
                            // Clearing the thumb removes both the thumb control and its gripper
                            // control, if it has one, from the layout so neither is left on
                            // screen.
                            ScrollBar.ScrollBarLayout.Controls.Remove(scrollThumb);
                            if(scrollThumb.ScrollGripper != null)
                            {
                                ScrollBar.ScrollBarLayout.Controls.Remove(scrollThumb.ScrollGripper);
                            }
                        }
                        scrollThumb = value;
                        if(scrollThumb != null)
                        {
                            scrollThumb.Parent = this;
                        }
                        ScrollBar.LayoutScrollBar();
                    }
                    else
                    {
                        scrollThumb = value;
                        if(scrollThumb != null)
                        {
                            scrollThumb.Parent = this;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets a value that indicates the forward track of the comb thumb buttonn.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public FpScrollBarTrackForward ScrollTrackForward
        {
            get
            {
                return scrollTrackForward;
            }
            set
            {
                // Same change test as the other part setters; clearing removes the forward track's
                // control from the layout before relayout.
                if(scrollTrackForward != null && !scrollTrackForward.Equals(value) || scrollTrackForward == null && value != null)
                {
                    if(ScrollBar != null)
                    {
                        if (value == null && scrollTrackForward != null) {
                            ScrollBar.ScrollBarLayout.Controls.Remove(scrollTrackForward);
                        }
                        scrollTrackForward = value;
                        if(scrollTrackForward != null)
                        {
                            scrollTrackForward.Parent = this;
                        }
                        ScrollBar.LayoutScrollBar();
                    }
                    else
                    {
                        scrollTrackForward = value;
                        if(scrollTrackForward != null)
                        {
                            scrollTrackForward.Parent = this;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Gets the preferred size to be showe
        /// </summary>
        public override System.Drawing.Size GetPreferredSize()
        {
            // The combo reports no size of its own, so any caller measuring it gets 0 by 0.
            return Size.Empty;
        }
        #endregion

        /// <summary>
        /// Serializes this object.
        /// </summary>
        /// <param name="xmlWriter">XmlTextWriter</param>
        public override bool Serialize(XmlTextWriter xmlWriter)
        {
            // Parts are written as child elements named TrackBackward, Thumb and TrackForward, the
            // names Deserialize looks for; an absent part writes no element.
            if(scrollTrackBackward != null)
            {
                Serializer.SerializeObject(scrollTrackBackward, "TrackBackward", xmlWriter);
            }
            if(scrollThumb != null)
            {
                Serializer.SerializeObject(scrollThumb, "Thumb", xmlWriter);
            }
            if(scrollTrackForward != null)
            {
                Serializer.SerializeObject(scrollTrackForward, "TrackForward", xmlWriter);
            }
            return base.Serialize(xmlWriter);
        }
       
        /// <summary>
        /// Deseialize an object.
        /// </summary>
        /// <param name="xmlReader">XmlNodeReader.</param>
        public override bool Deserialize(XmlNodeReader xmlReader)
        {
            // All three parts are cleared first, so any part whose element is missing from the XML
            // stays null after reading.
            scrollTrackBackward = null;
            scrollThumb = null;
            scrollTrackForward = null;

            // bRead tells the loop whether to call Read; after a child element has been handed to
            // Serializer.ExtractNode it is cleared so the next pass inspects the node the reader
            // is now on instead of skipping past it.
            bool bRead = true;
            while (true)
            {
                if (bRead)
                {
                    if (!xmlReader.Read())
                        break;
                }
                else
                {
                    bRead = true;
                }
                switch (xmlReader.NodeType)
                {
                    case XmlNodeType.Element:
                        // The three tests are separate ifs, each reading xmlReader.Name afresh, so
                        // whatever node the reader sits on after an extraction is also checked
                        // against the later names in the same pass.
                        if (xmlReader.Name.Equals("TrackBackward"))
                        {
                            scrollTrackBackward = (FpScrollBarTrackBackward)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(xmlReader), typeof(FpScrollBarTrackBackward));
                            if(scrollTrackBackward != null)
                            {
                                scrollTrackBackward.Parent = this;
                            }
                            bRead = false;
                        }
                        if (xmlReader.Name.Equals("Thumb"))
                        {
                            scrollThumb = (FpScrollBarThumb)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(xmlReader), typeof(FpScrollBarThumb));
                            if(scrollThumb != null)
                            {
                                scrollThumb.Parent = this;
                            }
                            bRead = false;
                       }
                        if (xmlReader.Name.Equals("TrackForward"))
                        {
                            scrollTrackForward = (FpScrollBarTrackForward)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(xmlReader), typeof(FpScrollBarTrackForward));
                            if(scrollTrackForward != null)
                            {
                                scrollTrackForward.Parent = this;
                            }
                            bRead = false;
                        }
                        break;
                    case XmlNodeType.Text:
                        break;
                    case XmlNodeType.EndElement:
                        break;
                }
            }
            return true;
        }
	
        /// <summary>
        /// Overrides ToString.
        /// </summary>
        /// <returns>Returns a string.</returns>
        public override string ToString()
        {
            // The combo always reports the fixed text ThumbTrack, whatever its parts.
            return "ThumbTrack";
        }

        /// <summary>
        /// Inherits from base.
        /// </summary>
        /// <returns>Returns a copy of this buttons.</returns>
        public override object Clone()
        {
            // The parameterless constructor builds default parts, which are then replaced below by
            // clones of this instance's parts, or by null where this instance has none; the
            // clone's own Parent is left unset.
            FpScrollBarComboThumb cloned = new FpScrollBarComboThumb();
            cloned.ChangeType = this.ChangeType ;
            cloned.ChangeValue = this.ChangeValue;
            cloned.Visible = this.Visible;
            // Each cloned part is re-parented to the new combo, not to this one, so the copy is
            // independent of the original.
            if (scrollThumb != null)
            {
                cloned.scrollThumb = (FpScrollBarThumb)scrollThumb.Clone();
                cloned.scrollThumb.Parent = cloned;
            }
            else
            {
                cloned.scrollThumb = null;
            }
            if (scrollTrackBackward != null)
            {
                cloned.scrollTrackBackward = (FpScrollBarTrackBackward)scrollTrackBackward.Clone();
                cloned.scrollTrackBackward.Parent = cloned;
            }
            else
            {
                cloned.scrollTrackBackward = null;
            }
            if (scrollTrackForward != null)
            {
                cloned.scrollTrackForward = (FpScrollBarTrackForward)scrollTrackForward.Clone();
                cloned.scrollTrackForward.Parent = cloned;
            }
            else
            {
                cloned.scrollTrackForward = null;
            }
            return cloned;
        }

        /// <summary>
        /// Equals this object.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Equality requires the same type and, part by part, either both null or equal parts,
            // before deferring to the base comparison.
            FpScrollBarComboThumb right = obj as FpScrollBarComboThumb;
            if (right == null)
            {
                return false;
                }
            if (scrollThumb != null)
            {
                if (!scrollThumb.Equals(right.scrollThumb))
                {
                    return false;
                }
            }
            else if (right.scrollThumb != null)
            {
                return false;
            }
            if (scrollTrackBackward != null)
            {
                if (!scrollTrackBackward.Equals(right.scrollTrackBackward))
                {
                    return (false);
                }
        }
            else if (right.scrollTrackBackward != null)
            {
                return false;
    }
            if (ScrollTrackForward != null)
            {
                if (!ScrollTrackForward.Equals(right.ScrollTrackForward))
                {
                    return false;
                }
            }
            else if (right.ScrollTrackForward != null)
            {
                return false;
            }
            // Only when all three parts match does the base button comparison decide the result.
            return base.Equals(obj);
        }
        /// <summary>
        /// Inherits from base.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash comes from the base only, so it does not reflect the three parts compared
            // in Equals.
            return base.GetHashCode();
            }

        #region --- Fields ---

        /// <summary>
        /// The three parts of the combo; any of them may be null, and every method here checks for
        /// that before use.
        /// </summary>
        FpScrollBarTrackBackward scrollTrackBackward; // the line button under the thumb
        FpScrollBarThumb scrollThumb; // the combo thumb
        FpScrollBarTrackForward scrollTrackForward; // the line button over to the thumb
        #endregion
    }
    /// <summary>
    /// Summary description for FpScrollBarButtonCollection.
    /// </summary>
	[Serializable()]
    [TypeConverter(typeof(FpScrollBarButtonCollectionConverter))]
    [DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, Version=19.0.4800.2026, Culture=neutral, PublicKeyToken=a5fa960294d899e7",
        "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public sealed class FpScrollBarButtonCollection : IList, ISerializeSupport , ISerializable , ICloneable
    {
        /// <summary>
        /// Backing list, created lazily by the Items property; code that may run before any button
        /// is added reads this field directly to avoid allocating.
        /// </summary>
        private ArrayList items;
		/// <summary>
		/// Upper bound for Maximumbuttonscount and the starting limit of every new collection.
		/// </summary>
		const int DEFAULT_MAXIMUMBUTTONSCOUNT = 20;
        private int maximumbuttonscount = DEFAULT_MAXIMUMBUTTONSCOUNT;
        /// <summary>
        /// Scroll bar that owns this collection: it becomes the Parent of added buttons and is
        /// relaid out after each change; it stays null for collections built with the public
        /// constructors.
        /// </summary>
        internal FpScrollBar Owner;
        /// <summary>
        /// Cached result of DefaultButtons, built on first use and then shared.
        /// </summary>
        static FpScrollBarButtonCollection defaultButtons;

        /// <summary>
        /// Creates a new instance of FpScrollBarButtonCollection.
        /// </summary>
		public FpScrollBarButtonCollection()
		{
		}
        /// <summary>
        /// Binding to a scroll bar here makes later edits set button parents and trigger relayout
        /// on that bar.
        /// </summary>
        internal FpScrollBarButtonCollection(FpScrollBar fpBar)
        {
            this.Owner = fpBar; 
        }

        /// <summary>
        /// Only the button list is restored; Owner stays null and the limit starts at its default
        /// of 20.
        /// </summary>
        internal FpScrollBarButtonCollection(SerializationInfo info, StreamingContext context)
        {
            items = (ArrayList)info.GetValue("items", typeof(ArrayList));
        }

        /// <summary>
        /// Create an instance with an array of buttons.
        /// </summary>
        public FpScrollBarButtonCollection(FpScrollBarButton[] buttons)
        {
            // With no Owner yet, AddRange still checks each button but sets its Parent to null and
            // skips relayout; more than 20 buttons, or a second combo thumb, throws.
            if(null != buttons)
            {
                this.AddRange(buttons);
            }
        }

        /// <summary>
        /// Create an instance with a string as parameter. 
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public FpScrollBarButtonCollection(string value)
        {
            if(null == value)
            {
                return;
            }
            // The string is parsed by the type converter and its list taken over as is, without
            // the per-button checks that Add applies.
            FpScrollBarButtonCollectionConverter converter = new FpScrollBarButtonCollectionConverter();
            FpScrollBarButtonCollection newCollection = converter.ConvertFromString(value) as FpScrollBarButtonCollection; 
            items = newCollection.items;
            // Of any combo thumbs in the parsed list, only the first is kept, which restores the
            // one-combo-thumb rule.
            if(null != items)
                RemoveOtherComboThumbs(items);
        }
        internal static FpScrollBarButtonCollection DefaultButtons
        {
            get
            {
                // Built once with the backward line, combo thumb and forward line buttons; every
                // caller then gets the same instance, so changes made through one reference are
                // seen by all.
                if(defaultButtons == null)
                {
                    defaultButtons = new FpScrollBarButtonCollection(new FpScrollBarButton[] 
                        {
                            new FpScrollBarButtonBackwardLine(), 
                            new FpScrollBarComboThumb(), 
                            new FpScrollBarButtonForwardLine() 
                        });
			
                }
                return defaultButtons;

            }
        }

        /// <summary>
        /// Get an empty collection.
        /// </summary> 
        public static FpScrollBarButtonCollection Empty
        {
            get 
            {
                // A new collection is returned on each call, so callers never share it.
                return new FpScrollBarButtonCollection();
            }
        }

        internal ArrayList Items
        {
            get 
            {
                // Lazily creates the list so every caller of Items gets a usable, possibly empty,
                // list.
                if(items == null)
                {
                    items = new ArrayList();
                }
                return items;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)] 
        internal int Maximumbuttonscount
        {
            get
            {
                return maximumbuttonscount;
            }
            set 
            {
                // Setting the current value returns early without validation.
                if(this.maximumbuttonscount == value)
                {
                    return;
                }
                else
                {
                    // Allowed range is 0 to 20 inclusive; lowering the limit below the current
                    // count removes nothing but makes VerifyNumber reject every further Add or
                    // Insert.
                    if(value > DEFAULT_MAXIMUMBUTTONSCOUNT || value < 0)
                    {
                        throw new ArgumentOutOfRangeException("Maximumbuttonscount", value, ResourceHolder.ResourceStrings2.GetString("ScrollBar.Buttons.ButtonsNumberOverflow1"));
                    }
                    else
                    {
                        this.maximumbuttonscount = value;
                    }
                }
            }
        }

        internal FpScrollBarButton ComboThumb
        {
            get
            {
                // Returns the first FpScrollBarComboThumb in the list, or null; it reads the field
                // so an unused collection is not given a list.
                if(items != null)
					{
					foreach (FpScrollBarButton button in items)
					{
						if(button is FpScrollBarComboThumb)
						{
							return button;
						}
					}
				}
                return null;
            }
        }

        private void SetParent(object value)
        {
            // Anything that is not an FpScrollBarButton throws ArgumentException; otherwise the
            // button's Parent becomes Owner, which is null for an unowned collection.
            FpScrollBarButton button = value as FpScrollBarButton;
            if(button == null)
            {
                throw new ArgumentException();
            }
            else
            {
                button.Parent = Owner;
                
            }

        }
        private bool VerifyValueType(object value)
        {

            // These checks never return false: a value either passes or an exception is thrown, so
            // callers' if tests only continue on success.
            if(value == null)
            {
                throw new Exception(ResourceHolder.ResourceStrings2.GetString("ScrollBar.Buttons.NullObject"));
            }
                
            // Only one combo thumb is allowed per collection; adding a second throws.
            if(value is FpScrollBarComboThumb && ComboThumb != null)
            {
                throw new Exception(ResourceHolder.ResourceStrings2.GetString("ScrollBar.Buttons.ComboThumbExisted"));
            }

            if(value is FpScrollBarButton)
            {
                return true;
            }
				
            else
            {
                throw new Exception(ResourceHolder.ResourceStrings2.GetString("ScrollBar.Buttons.NonFpScrollBarButton"));
            }
        }
        private bool VerifyNumber()
        {
            // A full collection throws before adding; with the default limit of 20 and Count at
            // 20, the 21st Add fails.
            if(Items.Count >= maximumbuttonscount)
            {
                throw new Exception(ResourceHolder.ResourceStrings2.GetString("ScrollBar.Buttons.ButtonsNumberOverflow2"));
            }
            else
            {
                return true;
            }
        }
        private void RemoveOtherComboThumbs( ArrayList items)
        {
            if(items == null || items.Count <= 0)
                return;
            // find records that the first combo thumb has been seen; that one is kept and every
            // later one is removed.
            bool find = false;
            for(int i = 0; i < items.Count; i++)
            {
                if( items[i] is FpScrollBarComboThumb && !find)
                {
                    find = true;
                    continue;
                }
                if( items[i] is FpScrollBarComboThumb && find)
                {
                    items.Remove(items[i]);
                    // Removing shifts later elements down by one, so the index steps back to
                    // examine the element now at slot i.
                    i--;
                }
            }
        }

        private static FpScrollBarButtonCollection DefaultButtonCollection(ScrollBarButtons buttons)
        {
            // The new collection has no Owner, so the buttons added below get a null Parent and no
            // relayout happens.
            FpScrollBarButtonCollection defaultButtonCollection = new FpScrollBarButtonCollection();
            // Each flag combination maps to a fixed order: home before page before line on the
            // backward side, the combo thumb in the middle, and the mirror order on the forward
            // side; any value without a case, such as None, yields an empty collection.
            switch(buttons)
            {
                case ScrollBarButtons.Thumb:  // Thumb
                    defaultButtonCollection.Add(new FpScrollBarComboThumb());
                    break;
                case ScrollBarButtons.LineUpDown:  // LineUpDown
                    defaultButtonCollection.Add(new FpScrollBarButtonBackwardLine());
                    defaultButtonCollection.Add(new FpScrollBarButtonForwardLine());
                    break;
                case ScrollBarButtons.PageUpDown:  // PageUpDon
                    defaultButtonCollection.Add(new FpScrollBarButtonBackwardPage());
                    defaultButtonCollection.Add(new FpScrollBarButtonForwardPage());
                    break;
                case ScrollBarButtons.HomeEnd:  // HomeEnd
                    defaultButtonCollection.Add(new FpScrollBarButtonBackwardHome());
                    defaultButtonCollection.Add(new FpScrollBarButtonForwardEnd());
                    break;
                // For example, Thumb | LineUpDown gives the three buttons backward line, combo
                // thumb, forward line, the same set as DefaultButtons.
                case ScrollBarButtons.Thumb | ScrollBarButtons.LineUpDown:  // Thumb | LineUpDown
                    defaultButtonCollection.Add(new FpScrollBarButtonBackwardLine());
                    defaultButtonCollection.Add(new FpScrollBarComboThumb());
                    defaultButtonCollection.Add(new FpScrollBarButtonForwardLine());
                    break;
                case ScrollBarButtons.Thumb | ScrollBarButtons.PageUpDown:  // Thumb | PageUpDown
                    defaultButtonCollection.Add(new FpScrollBarButtonBackwardPage());
                    defaultButtonCollection.Add(new FpScrollBarComboThumb());
                    defaultButtonCollection.Add(new FpScrollBarButtonForwardPage());
                    break;
                case ScrollBarButtons.Thumb | ScrollBarButtons.HomeEnd:  // Thumb | HomeEnd
                    defaultButtonCollection.Add(new FpScrollBarButtonBackwardHome());
                    defaultButtonCollection.Add(new FpScrollBarComboThumb());
                    defaultButtonCollection.Add(new FpScrollBarButtonForwardEnd());
                    break;
                case ScrollBarButtons.LineUpDown | ScrollBarButtons.PageUpDown:  // LineUpDown | PageUpDown
                    defaultButtonCollection.Add(new FpScrollBarButtonBackwardPage());
                    defaultButtonCollection.Add(new FpScrollBarButtonBackwardLine());
                    defaultButtonCollection.Add(new FpScrollBarButtonForwardLine());
                    defaultButtonCollection.Add(new FpScrollBarButtonForwardPage());
                    break;
                case ScrollBarButtons.LineUpDown | ScrollBarButtons.HomeEnd:  // LineUpDown | HomeEnd
                    defaultButtonCollection.Add(new FpScrollBarButtonBackwardHome());
                    defaultButtonCollection.Add(new FpScrollBarButtonBackwardLine());
                    defaultButtonCollection.Add(new FpScrollBarButtonForwardLine());
                    defaultButtonCollection.Add(new FpScrollBarButtonForwardEnd());
                    break;
                case ScrollBarButtons.PageUpDown | ScrollBarButtons.HomeEnd:  // PageUpDown | HomeEnd
                    defaultButtonCollection.Add(new FpScrollBarButtonBackwardHome());
                    defaultButtonCollection.Add(new FpScrollBarButtonBackwardPage());
                    defaultButtonCollection.Add(new FpScrollBarButtonForwardPage());
                    defaultButtonCollection.Add(new FpScrollBarButtonForwardEnd());
                    break;
                case ScrollBarButtons.Thumb | ScrollBarButtons.LineUpDown | ScrollBarButtons.PageUpDown:  // Thumb | LineUpDown | PageUpDown
                    defaultButtonCollection.Add(new FpScrollBarButtonBackwardPage());
                    defaultButtonCollection.Add(new FpScrollBarButtonBackwardLine());
                    defaultButtonCollection.Add(new FpScrollBarComboThumb());
                    defaultButtonCollection.Add(new FpScrollBarButtonForwardLine());
                    defaultButtonCollection.Add(new FpScrollBarButtonForwardPage());
                    break;
                case ScrollBarButtons.Thumb | ScrollBarButtons.LineUpDown | ScrollBarButtons.HomeEnd:  // Thumb | LineUpDown | HomeEnd
                    defaultButtonCollection.Add(new FpScrollBarButtonBackwardHome());
                    defaultButtonCollection.Add(new FpScrollBarButtonBackwardLine());
                    defaultButtonCollection.Add(new FpScrollBarComboThumb());
                    defaultButtonCollection.Add(new FpScrollBarButtonForwardLine());
                    defaultButtonCollection.Add(new FpScrollBarButtonForwardEnd());
                    break;
                case ScrollBarButtons.Thumb | ScrollBarButtons.PageUpDown | ScrollBarButtons.HomeEnd: // Thumb | PageUpDown | HomeEnd
                    defaultButtonCollection.Add(new FpScrollBarButtonBackwardHome());
                    defaultButtonCollection.Add(new FpScrollBarButtonBackwardPage());
                    defaultButtonCollection.Add(new FpScrollBarComboThumb());
                    defaultButtonCollection.Add(new FpScrollBarButtonForwardPage());
                    defaultButtonCollection.Add(new FpScrollBarButtonForwardEnd());
                    break;
                case ScrollBarButtons.LineUpDown | ScrollBarButtons.PageUpDown | ScrollBarButtons.HomeEnd: // LineUpDown | PageUpDown | HomeEnd
                    defaultButtonCollection.Add(new FpScrollBarButtonBackwardHome());
                    defaultButtonCollection.Add(new FpScrollBarButtonBackwardPage());
                    defaultButtonCollection.Add(new FpScrollBarButtonBackwardLine());
                    defaultButtonCollection.Add(new FpScrollBarButtonForwardLine());
                    defaultButtonCollection.Add(new FpScrollBarButtonForwardPage());
                    defaultButtonCollection.Add(new FpScrollBarButtonForwardEnd());
                    break;
                // All four flags give the full seven-button bar, from backward home to forward
                // end.
                case ScrollBarButtons.Thumb | ScrollBarButtons.LineUpDown | ScrollBarButtons.PageUpDown | ScrollBarButtons.HomeEnd: // Thumb | LineUpDown | PageUpDown | HomeEnd
                    defaultButtonCollection.Add(new FpScrollBarButtonBackwardHome());
                    defaultButtonCollection.Add(new FpScrollBarButtonBackwardPage());
                    defaultButtonCollection.Add(new FpScrollBarButtonBackwardLine());
                    defaultButtonCollection.Add(new FpScrollBarComboThumb());
                    defaultButtonCollection.Add(new FpScrollBarButtonForwardLine());
                    defaultButtonCollection.Add(new FpScrollBarButtonForwardPage());
                    defaultButtonCollection.Add(new FpScrollBarButtonForwardEnd());
                    break;
            }
            return defaultButtonCollection;
        }

        private static ScrollBarButtons BarButtonsFromCollection(FpScrollBarButtonCollection items)
        {
            // A null collection, or one with none of the recognised button kinds, maps to None.
            ScrollBarButtons buttons = ScrollBarButtons.None;
            
            if(items == null)
            {
                return buttons;
            }
            bool hasThumb = false, 
                hasBackwardLine = false,
                hasBackwardPage = false,
                hasBackwardHome = false,
                hasForwardLine = false,
                hasForwardPage = false,
                hasForwardEnd = false;
            // Judge what type of button this item is
            foreach(FpScrollBarButton fpButton in items)
            {
                // Each button sets the flag for its kind; any other button kind is ignored.
                if (fpButton is FpScrollBarComboThumb)
                {
                    hasThumb = true;
                }
                else if(fpButton is FpScrollBarButtonBackwardHome)
                {
                    hasBackwardHome = true;
                }
                else if(fpButton is FpScrollBarButtonBackwardPage)
                {
                    hasBackwardPage = true;
                }
                else if(fpButton is FpScrollBarButtonBackwardLine)
                {
                    hasBackwardLine = true;
                }
                else if(fpButton is FpScrollBarButtonForwardEnd)
                {
                    hasForwardEnd = true;
                }
                else if(fpButton is FpScrollBarButtonForwardPage)
                {
                    hasForwardPage = true;
                }
                else if(fpButton is FpScrollBarButtonForwardLine)
                {
                    hasForwardLine = true;
                }
            }
            // Each branch requires its own kinds to be present and all others absent, and one side
            // of a pair is enough: a collection holding only a backward line button maps to
            // LineUpDown, which turns back into both line buttons when converted again.
            if (hasThumb && !(hasBackwardHome) && !(hasForwardEnd) && !(hasBackwardPage) && !(hasForwardPage) && !(hasBackwardLine) && !(hasForwardLine))
            {
                buttons = ScrollBarButtons.Thumb;
            }
            else if (!(hasThumb) && !(hasBackwardHome) && !(hasForwardEnd) && !(hasBackwardPage) && !(hasForwardPage) && (hasBackwardLine || hasForwardLine))
            {
                buttons = ScrollBarButtons.LineUpDown;
            }
            else if (!(hasThumb) && !(hasBackwardHome) && !(hasForwardEnd) && (hasBackwardPage || hasForwardPage) && !(hasBackwardLine) && !(hasForwardLine))
            {
                buttons = ScrollBarButtons.PageUpDown;
            }
            else if (!(hasThumb) && (hasBackwardHome || hasForwardEnd) && !(hasBackwardPage) && !(hasForwardPage) && !(hasBackwardLine) && !(hasForwardLine))
            {
                buttons = ScrollBarButtons.HomeEnd;
            }
            else if (hasThumb && !(hasBackwardHome) && !(hasForwardEnd) && !(hasBackwardPage) && !(hasForwardPage) && (hasBackwardLine || hasForwardLine))
            {
                buttons = (ScrollBarButtons.Thumb | ScrollBarButtons.LineUpDown);
            }
            else if (hasThumb && !(hasBackwardHome) && !(hasForwardEnd) && (hasBackwardPage || hasForwardPage) && !(hasBackwardLine) && !(hasForwardLine))
            {
                buttons = (ScrollBarButtons.Thumb | ScrollBarButtons.PageUpDown);
            }
            else if (hasThumb && (hasBackwardHome || hasForwardEnd) && !(hasBackwardPage) && !(hasForwardPage) && !(hasBackwardLine) && !(hasForwardLine))
            {
                buttons = (ScrollBarButtons.Thumb | ScrollBarButtons.HomeEnd);
            }
            else if (!(hasThumb) && !(hasBackwardHome) && !(hasForwardEnd) && (hasBackwardPage || hasForwardPage) && (hasBackwardLine || hasForwardLine))
            {
                buttons = (ScrollBarButtons.LineUpDown | ScrollBarButtons.PageUpDown);
            }
            else if (!(hasThumb) && (hasBackwardHome || hasForwardEnd) && !(hasBackwardPage) && !(hasForwardPage) && (hasBackwardLine || hasForwardLine))
            {
                buttons = (ScrollBarButtons.LineUpDown | ScrollBarButtons.HomeEnd);
            }
            else if (!(hasThumb) && (hasBackwardHome || hasForwardEnd) && (hasBackwardPage || hasForwardPage) && !(hasBackwardLine) && !(hasForwardLine))
            {
                buttons = (ScrollBarButtons.PageUpDown | ScrollBarButtons.HomeEnd);
            }
            else if (hasThumb && !(hasBackwardHome) && !(hasForwardEnd) && (hasBackwardPage || hasForwardPage) && (hasBackwardLine || hasForwardLine))
            {
                buttons = (ScrollBarButtons.Thumb | ScrollBarButtons.LineUpDown | ScrollBarButtons.PageUpDown);
            }
            else if (hasThumb && (hasBackwardHome || hasForwardEnd) && !(hasBackwardPage) && !(hasForwardPage) && (hasBackwardLine || hasForwardLine))
            {
                buttons = (ScrollBarButtons.Thumb | ScrollBarButtons.LineUpDown | ScrollBarButtons.HomeEnd);
            }
            else if (hasThumb && (hasBackwardHome || hasForwardEnd) && (hasBackwardPage || hasForwardPage) && !(hasBackwardLine) && !(hasForwardLine))
            {
                buttons = (ScrollBarButtons.Thumb | ScrollBarButtons.PageUpDown | ScrollBarButtons.HomeEnd);
            }
            else if (!(hasThumb) && (hasBackwardHome || hasForwardEnd) && (hasBackwardPage || hasForwardPage) && (hasBackwardLine || hasForwardLine))
            {
                buttons = (ScrollBarButtons.LineUpDown | ScrollBarButtons.PageUpDown | ScrollBarButtons.HomeEnd);
            }
            else if (hasThumb && (hasBackwardHome || hasForwardEnd) && (hasBackwardPage || hasForwardPage) && (hasBackwardLine || hasForwardLine))
            {
                buttons =(ScrollBarButtons.Thumb |  ScrollBarButtons.LineUpDown |  ScrollBarButtons.PageUpDown |  ScrollBarButtons.HomeEnd);
            }
            // For example, backward page, combo thumb and forward page give Thumb | PageUpDown.
            return buttons;
        }
        /// <summary>
        /// Adds the buttons in order with the same checks as Add; if one fails, the buttons already
        /// added stay in the list and the final relayout is skipped.
        /// </summary>
        public void AddRange(ICollection c)
        {
            foreach(object button in c)
            {
                if(this.VerifyValueType(button) && this.VerifyNumber())
                {
                    SetParent(button);
                    Items.Add(button);
                }
            }
            // The owner is relaid out once after the whole range rather than once per button.
            if(Owner != null)
            {
                Owner.LayoutScrollBar();
            }
        }
        /// <summary>
        /// Lets a ScrollBarButtons value be assigned where a collection is expected, producing a
        /// fresh, unowned collection in the standard order.
        /// </summary>
        public static implicit operator FpScrollBarButtonCollection(ScrollBarButtons scrollBarButtons)
        {
            FpScrollBarButtonCollection button = FpScrollBarButtonCollection.DefaultButtonCollection(scrollBarButtons);
            return button;
        }

        /// <summary>
        /// Lets a collection be read back as flags; the mapping loses order and duplicates, so
        /// converting a collection to flags and back can give a different list.
        /// </summary>
        public static implicit operator ScrollBarButtons(FpScrollBarButtonCollection buttonsCollection)
        {
            ScrollBarButtons scrollBarButtons = FpScrollBarButtonCollection.BarButtonsFromCollection(buttonsCollection) ;
            return scrollBarButtons;
        }

        // Check if a collection is equal to another one.
        public override bool Equals(object obj)
        {
            // Collections are equal only when they hold the same number of buttons and each
            // position compares equal, so the same buttons in another order are not equal.
            FpScrollBarButtonCollection comparedCollection = obj as FpScrollBarButtonCollection;
            if(comparedCollection == null)
            {
                return false;
            }
            if(this.Count != comparedCollection.Count)
            {
                return false;
            }
            for(int i = 0; i < this.Count; i++)
            {
                if(!this[i].Equals(comparedCollection[i]))
                {
                    return false;
                }
            }
            return true;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #region IList Members
        /// <summary>
        /// Returns the index from ArrayList.Add; a null, a non-button, a second combo thumb or a
        /// full collection throws instead.
        /// </summary>
        public int Add(object value)
		{
			int i = -1;
            // Validation runs before SetParent, so a rejected value never has its Parent changed.
            if(VerifyValueType(value) && VerifyNumber())
            {
                SetParent(value);
                i = Items.Add(value);
                if(Owner != null)
                {
                    Owner.LayoutScrollBar();
                }
            }
            return i;
		}
        /// <summary>
        /// All buttons are dropped and the owner is relaid out with none.
        /// </summary>
        public void Clear()
        {
            Items.Clear();
            if(Owner != null)
            {
                Owner.LayoutScrollBar();
            }
        }
        public bool Contains(object value)
        {
            return Items.Contains(value);
        }
        public int IndexOf(object value)
        {
            return Items.IndexOf(value);
        }
        /// <summary>
        /// Same checks as Add, then the button is placed at index under ArrayList's rules for
        /// Insert.
        /// </summary>
        public void Insert(int index, object value)
        {
            if(VerifyValueType(value) && VerifyNumber())
            {
                SetParent(value);
                Items.Insert(index, value);
                if(Owner != null)
                {
                    Owner.LayoutScrollBar();
                }
            }
        }
        public bool IsFixedSize
        {
            get
            {
                return Items.IsFixedSize;
            }
        }
        public bool IsReadOnly
        {
            get
            {
                return Items.IsReadOnly;
            }
        }
        /// <summary>
        /// Removing a button that is not present changes nothing but still relays out the owner.
        /// </summary>
        public void Remove(object value)
        {
            Items.Remove(value);
            if(Owner != null)
            {
                Owner.LayoutScrollBar();
            }
        }
        /// <summary>
        /// ArrayList throws for an index outside the list, before any relayout.
        /// </summary>
        public void RemoveAt(int index)
        {
            Items.RemoveAt(index);
            if(Owner != null)
            {
                Owner.LayoutScrollBar();
            }
        }

        public object this[int index]
        {
            get
            {
                return Items[index];
            }
            set
            {
                // Replacing a slot keeps the count, so only the value checks run, not the count
                // limit.
                if(VerifyValueType(value))
                {
                    SetParent(value);
                    Items[index] = value;
                    if(Owner != null)
                    {
                        Owner.LayoutScrollBar();
                    }
                }
            }
        }
        #endregion

        #region ICollection Members
        /// <summary>
        /// The remaining ICollection members forward to the backing list.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            Items.CopyTo(array, index);
        }
        public int Count
        {
            get
            {
                return Items.Count;
            }
        }
        public bool IsSynchronized
        {
            get
            {
                return Items.IsSynchronized;
            }
        }
        public object SyncRoot
        {
            get
            {
                return Items.SyncRoot;
            }
        }
        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        #endregion

        #region ISerializeSupport Members
        /// <summary>
        /// Serializes the button colection with an xml text writer.
        /// </summary>
        /// <param name="xmlWriter">XmlTextWriter.</param>
        public bool Serialize(XmlTextWriter xmlWriter)
        {
            // Each button is written as a Button element, the name Deserialize reads back.
            if(Items != null)
            {
                foreach(FpScrollBarButton item in Items)
                {
                    Serializer.SerializeObject(item,"Button", xmlWriter);
                }
            }
            return true;
        }

        #endregion

        #region ISerializeSupport Members

        /// <summary>
        /// Deserializes this button collection with an xml node reader.
        /// </summary>
        /// <param name="xmlReader">XmlNodeReader.</param>
        public bool Deserialize(XmlNodeReader xmlReader)
        {
            // Uses the same bRead pattern as the combo thumb's Deserialize, so the node left after
            // an extraction is not skipped.
            bool bRead = true;
            while (true)
            {
                if (bRead)
                {
                    if (!xmlReader.Read())
                        break;
                }
                else
                {
                    bRead = true;
                }
                switch (xmlReader.NodeType)
                {
                    case XmlNodeType.Element:
                        if(xmlReader.Name.Equals("Button"))
                        {
                            FpScrollBarButton button;
                            button = (FpScrollBarButton)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(xmlReader), typeof(FpScrollBarButton));
                            // Read buttons are appended to any already present, directly to the
                            // list, without the type, count and combo-thumb checks or the Parent
                            // and relayout steps that Add performs.
                            Items.Add(button);
                            bRead = false;
                        }
                        break;
                }
            }	 
            return true;
        }	
        #endregion

        #region ISerializable Members
        /// <summary>
        /// Serialization method for buttons in the collection.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes the raw field, which may be null if the list was never created; the Items
            // property recreates an empty list after reading it back.
            info.AddValue("items", items, typeof(ArrayList));
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a copy of this button collection.
        /// </summary>
        /// <returns>Returns an FpScrollBarButtonCollection object.</returns>
        public object Clone()
        {
            // The copy has no Owner and starts with the default limit of 20, whatever this
            // collection's limit is.
            FpScrollBarButtonCollection clone = new FpScrollBarButtonCollection();
            foreach(object obj in Items)
            {
                if(obj is FpScrollBarButton)
                {
                    // Each button is deep-copied through its own Clone and written straight to the
                    // list, bypassing the Add checks and leaving parents to whatever Clone sets.
                    clone.Items.Add(((FpScrollBarButton)obj).Clone());
                }
            }
            return clone;
        }

        #endregion
    }
}
