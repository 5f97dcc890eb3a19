using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Data;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Xml;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// This class represents a combination of scroll track and scroll thumb.
    /// </summary>
	[Serializable]
    public class FpScrollBarComboThumb : FpScrollBarButton, ISerializable
	{
        #region Local variables
        /// <summary>
        /// The three parts are optional, and any of them may be null. Every member below checks
        /// each one before using it.
        /// </summary>
        private FpScrollBarTrackBackward scrollTrackBackward;
        private FpScrollBarThumb scrollThumb;
        private FpScrollBarTrackForward scrollTrackForward;
        #endregion
	
        #region Constructor
        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="parent"><see cref="ScrollBar"/> to which this ComboThumb belongs</param>
        /// <param name="scrollTrackBackward">ScrollTrack to be drawn to the left (or up) of the thumb slider</param>
        /// <param name="scrollThumb">ScrollThumb that can be dragged with the mouse</param>
        /// <param name="scrollTrackForward">ScrollTrack to be drawn to the right (or down) of the thumb slider</param>
        public FpScrollBarComboThumb(object parent, 
            FpScrollBarTrackBackward scrollTrackBackward,
            FpScrollBarThumb scrollThumb, FpScrollBarTrackForward scrollTrackForward) :
            base(parent)
        {
            // The fields are set before Parent is assigned, so each part sees a fully formed
            // parent when it is reparented.
            this.scrollTrackBackward = scrollTrackBackward;
            this.scrollThumb = scrollThumb;
            this.scrollTrackForward = scrollTrackForward;
            if(scrollTrackBackward != null)
                scrollTrackBackward.Parent = this;
            if(scrollThumb != null)
                scrollThumb.Parent = this;
            if(scrollTrackForward != null)
                scrollTrackForward.Parent = this;
        }

        /// <summary>
        /// Initializes a new instance
        /// </summary>
        public FpScrollBarComboThumb()
            : this(null, new FpScrollBarTrackBackward(),new FpScrollBarThumb(), new FpScrollBarTrackForward())
        {
        }

        /// <summary>
        /// This is the deserialization constructor. The parts are read back under the same keys
        /// that GetObjectData writes. Each part is reparented here because the parent link is not
        /// restored by itself.
        /// </summary>
        internal FpScrollBarComboThumb(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            scrollTrackBackward = (FpScrollBarTrackBackward)info.GetValue("scrollTrackBackward", typeof(FpScrollBarTrackBackward));
            if (scrollTrackBackward != null) scrollTrackBackward.Parent = this;
            scrollThumb = (FpScrollBarThumb)info.GetValue("scrollThumb", typeof(FpScrollBarThumb));
            if (scrollThumb != null) scrollThumb.Parent = this;
            scrollTrackForward = (FpScrollBarTrackForward)info.GetValue("scrollTrackForward", typeof(FpScrollBarTrackForward));
            if (scrollTrackForward != null) scrollTrackForward.Parent = this;
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The part keys must match the names read in the deserialization constructor. The base
            // data is added last so that it can use its own keys.
            info.AddValue("scrollTrackBackward", scrollTrackBackward);
            info.AddValue("scrollThumb", scrollThumb);
            info.AddValue("scrollTrackForward", scrollTrackForward);
            base.GetObjectData(info, context);
        }

        #endregion

        #region Properties

        /// <summary>
        /// ScrollBarState
        /// </summary>
        public override ScrollBarState State
        {
            get
            {
                return base.State;
            }
            // Setting the state passes it down to every part that exists, so the track, thumb and
            // track all show the same state as the combined element.
            internal set
            {
                base.State = value;
                if (scrollTrackBackward != null)
                    scrollTrackBackward.State = value;
                if (scrollThumb != null)
                    scrollThumb.State = value;
                if (scrollTrackForward != null)
                    scrollTrackForward.State = value;
            }
        }

        /// <summary>
        /// Description not available.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public FpScrollBarTrackBackward ScrollTrackBackward
        {
            get { return scrollTrackBackward; }
            set
            {
                // Nothing happens unless the new value differs from the current one under Equals.
                // A null value replaces only a part that is not null.
                if ((scrollTrackBackward != null &&
                    !scrollTrackBackward.Equals(value)) ||
                    (scrollTrackBackward == null && value != null))
                {

                    // When the element is not attached to a scroll bar, there is no layout to
                    // update and nothing to redraw, so the part is simply swapped.
                    if (ScrollBar == null)
                    {
                        scrollTrackBackward = value;
                        if (scrollTrackBackward != null)
                            scrollTrackBackward.Parent = this;

                    }
                    else
                    {
                        // The removed part is taken out of the layout's object list only when it
                        // is being cleared to null. If one part replaces another, the old entry
                        // stays in the list.
                        if ((value == null) && (scrollTrackBackward != null))
                            ScrollBar.ScrollBarLayout.Objects.Remove(scrollTrackBackward);
                        scrollTrackBackward = value;
                        if (scrollTrackBackward != null)
                            scrollTrackBackward.Parent = this;
                        // The view is invalidated even when a part is only replaced, so the layout
                        // is rebuilt with the new part.
                        ScrollBar.InvalidateParentView();
                    }
                }
            }
        }

        /// <summary>
        /// Description not available.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public FpScrollBarThumb ScrollThumb
        {
            get { return scrollThumb; }
            set
            {
                if ((scrollThumb != null &&
                    !scrollThumb.Equals(value)) ||
                    (scrollThumb == null && value != null))
                {
                    if (ScrollBar == null)
                    {
                        scrollThumb = value;
                        if (scrollThumb != null)
                            scrollThumb.Parent = this;

                    }
                    else
                    {
                        if ((value == null) && (scrollThumb != null))
                        {
                            // Removing the thumb also removes its gripper from the layout.
                            // Otherwise the gripper would stay registered with no thumb to own it.
                            ScrollBar.ScrollBarLayout.Objects.Remove(scrollThumb);
                            if (scrollThumb.ScrollGripper != null)
                            {
                                ScrollBar.ScrollBarLayout.Objects.Remove(scrollThumb.ScrollGripper);
                            }
                        }
                        scrollThumb = value;
                        if (scrollThumb != null)
                            scrollThumb.Parent = this;
                        ScrollBar.InvalidateParentView();
                    }
                }
            }
        }

        /// <summary>
        /// Description not available.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public FpScrollBarTrackForward ScrollTrackForward
        {
            get { return scrollTrackForward; }
            set
            {
                if ((scrollTrackForward != null &&
                    !scrollTrackForward.Equals(value)) ||
                    (scrollTrackForward == null && value != null))
                {
                    if (ScrollBar == null)
                    {
                        scrollTrackForward = value;
                        if (scrollTrackForward != null)
                            scrollTrackForward.Parent = this;
                    }
                    else
                    {
                        if ((value == null) && (scrollTrackForward != null))
                            ScrollBar.ScrollBarLayout.Objects.Remove(scrollTrackForward);
                        scrollTrackForward = value;
                        if (scrollTrackForward != null)
                            scrollTrackForward.Parent = this;
                        ScrollBar.InvalidateParentView();
                    }
                }
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// Description not available.
        /// </summary>
        /// <returns></returns>        
        public override Size GetPreferredSize()
        {
            // Size.Empty is returned because the combined element has no fixed size of its own. It
            // fills the space the other buttons leave.
            return Size.Empty;
        }

        /// <summary>
        /// Serialize this Button object to xml. 
        /// </summary>
        /// <param name="w">XmlTextWriter of the XML document.</param>
        /// <returns>False if the serialization has been failed due to some internal reason. True if the serialization has been succeeded.</returns>
        public override bool Serialize(XmlTextWriter w)
        {
            // The parts are written as child elements named TrackBackward, Thumb and TrackForward.
            // Deserialize looks for exactly these names. A null part is left out, and it reads
            // back as null.
            if (scrollTrackBackward != null)
            {
                Serializer.SerializeObject(scrollTrackBackward, "TrackBackward", w);
            }
            if (scrollThumb != null)
            {
                Serializer.SerializeObject(scrollThumb, "Thumb", w);
            }

            if (scrollTrackForward != null)
            {
                Serializer.SerializeObject(scrollTrackForward, "TrackForward", w);
            }
            return base.Serialize(w);
        }

        /// <summary>
        /// Deserialize an xml to this Button object.
        /// </summary>
        /// <param name="r">XmlNodeReader of the reading node.</param>
        /// <returns>False if the deserialization has been failed due to some internal reason. True if the deserialization has been succeeded.</returns>
        public override bool Deserialize(XmlNodeReader r)
        {
            // All parts are cleared first, so any part missing from the XML ends up null and does
            // not keep its old value.
            scrollTrackBackward = null;
            scrollThumb = null;
            scrollTrackForward = null;
            
            // ExtractNode moves the reader past the element it consumes. Setting readNext to false
            // stops the loop from calling Read again, which would skip the next sibling.
            bool readNext = true;
            while (!readNext || r.Read())
            {
                readNext = true;
                if (r.NodeType == System.Xml.XmlNodeType.Element)
                {
                    // The three name checks are separate if statements, not else-if. After an
                    // element is extracted, the reader may already be on the next sibling, and
                    // that sibling is tested in the same pass.
                    if (r.Name.Equals("TrackBackward"))
                    {
                        scrollTrackBackward = (FpScrollBarTrackBackward)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(FpScrollBarTrackBackward));
                        if (scrollTrackBackward != null)
                            scrollTrackBackward.Parent = this;
                        readNext = false;
                    }
                    if (r.Name.Equals("Thumb"))
                    {
                        scrollThumb = (FpScrollBarThumb)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(FpScrollBarThumb));
                        if (scrollThumb != null)
                            scrollThumb.Parent = this;
                        readNext = false;
                    }
                    if (r.Name.Equals("TrackForward"))
                    {
                        scrollTrackForward = (FpScrollBarTrackForward)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(FpScrollBarTrackForward));
                        if (scrollTrackForward != null)
                            scrollTrackForward.Parent = this;
                        readNext = false;
                    }
                }

                else if (r.NodeType == System.Xml.XmlNodeType.Whitespace)
                {
                    continue;
                }
                else if (r.NodeType == System.Xml.XmlNodeType.XmlDeclaration)
                {
                    continue;
                }
            }
			// This always returns true. Elements that are not recognised are skipped without
			// causing a failure.
			return true;
		}

        /// <summary>
        /// Gets the string that reperesents this object.
        /// </summary>
        /// <returns>Returns "ThumbTrack".</returns>
        public override string ToString()
        {
            return "ThumbTrack";
        }

        /// <summary>
        /// Clone this object.
        /// </summary>
        /// <returns>The cloned object.</returns>
        public override object Clone()
        {
            // The parameterless constructor creates default parts, and each one is then replaced
            // by a clone or set to null. The clone starts with no parent scroll bar.
            FpScrollBarComboThumb thumb = new FpScrollBarComboThumb();
            thumb.ChangeType = this.ChangeType;
            thumb.ChangeValue = this.ChangeValue;
			thumb.Visible = this.Visible;
			if (scrollThumb != null)
            {
                thumb.scrollThumb = (FpScrollBarThumb)(scrollThumb.Clone());
                thumb.scrollThumb.Parent = thumb;
            }
            else
            {
                thumb.scrollThumb = null;
            }
            if (scrollTrackBackward != null)
            {
                thumb.scrollTrackBackward = (FpScrollBarTrackBackward)(scrollTrackBackward.Clone());
                thumb.scrollTrackBackward.Parent = thumb;
            }
            else
            {
                thumb.scrollTrackBackward = null;
            }


            if (scrollTrackForward != null)
            {
                thumb.scrollTrackForward = (FpScrollBarTrackForward)(scrollTrackForward.Clone());
                thumb.scrollTrackForward.Parent = thumb;
            }
            else
            {
                thumb.scrollTrackForward = null;
            }

            return thumb;
        }
        /// <summary>
        /// Provides comparison of two FpScrollBarComboThumb objects. This method should be overridden to implement object comparison.
        /// </summary>
        /// <param name="obj">The object to compare this FpScrollBarComboThumb to.</param>
        /// <returns>True if the objects are the same, False if not.</returns>
        public override bool Equals(object obj)
        {
            // Parts are compared in the order thumb, backward track, forward track. A null part
            // equals only a null part. The base comparison decides last.
            FpScrollBarComboThumb btn = obj as FpScrollBarComboThumb;
            if (btn == null)
                return false;
            
            if (scrollThumb != null)
            {
                if (!scrollThumb.Equals(btn.scrollThumb))
                    return false;
            }
            else
                if (btn.scrollThumb != null)
                    return false;
            if (scrollTrackBackward != null)
            {
                if (!scrollTrackBackward.Equals(btn.scrollTrackBackward))
                    return false;
            }
            else
                if (btn.scrollTrackBackward != null)
                    return false;
            if (ScrollTrackForward != null)
            {
                if (!ScrollTrackForward.Equals(btn.ScrollTrackForward))
                    return false;
            }
            else
                if (btn.ScrollTrackForward != null)
                    return false;

            return base.Equals(obj);
        }

        /// <summary>
        /// Provides rapid node identifcation in hash based collections. This method must be overridden to be consistent with Equals method.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            // This uses the base hash. It is consistent with Equals only if the base hash does not
            // depend on the parts.
            return base.GetHashCode();
        }

        #endregion
    }

    /// <summary>
    /// A collection class for storing buttons (both end buttons and repeat buttons).
    /// </summary>
	[
		Serializable,
		TypeConverter(typeof(ButtonCollectionConverter)),
        System.ComponentModel.Design.Serialization.DesignerSerializer(
        "FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", 
        "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")
	]
    public sealed class FpScrollBarButtonCollection : IList, ICollection, IEnumerable, ISerializeSupport, ISerializable, ICloneable
	{
		#region Constant / Static

        /// <summary>
        /// This is the upper limit that Maximumbuttonscount can be set to. It is also the default
        /// limit for how many buttons a collection can hold.
        /// </summary>
        private const int DEFAULTMAXIMUMBUTTONSCOUNT = 20;
        /// <summary>
        /// This is a lazily created, shared default set: backward line, combo thumb, forward line.
        /// Callers share one instance, so changing it affects every user.
        /// </summary>
        private static FpScrollBarButtonCollection m_allButtonsCollection;

		#endregion

		#region Local variables

        private int maximumbuttonscount = DEFAULTMAXIMUMBUTTONSCOUNT;
        /// <summary>
        /// This stays null until first used through Items. Fields that read items directly must
        /// handle null.
        /// </summary>
        private ArrayList items;
        /// <summary>
        /// The owner becomes the Parent of every button that is added. When the owner is null, no
        /// redraw is triggered.
        /// </summary>
        internal FpScrollBar owner;

		#endregion

        #region Constructor

        /// <summary>
		/// Create an instance of FpScrollBarButtonCollection.
		/// </summary>
		public FpScrollBarButtonCollection()
        {
        }

		internal FpScrollBarButtonCollection(FpScrollBar owner)
		{
            this.owner = owner;
		}

        /// <summary>
        /// Only the items list is restored. The owner and the button limit go back to their
        /// defaults after deserialization.
        /// </summary>
        internal FpScrollBarButtonCollection(SerializationInfo info, StreamingContext context)
        {
            this.items = (ArrayList)info.GetValue("items", typeof(ArrayList));

        }

        #endregion

        #region Constructor(button array)

        /// <summary>Initializes a new instance of the FpScrollBarButtonCollection class.</summary>
        /// <param name="buttons">An FpScrollBarButton array to initialize the collection with. </param>
        public FpScrollBarButtonCollection(FpScrollBarButton[] buttons)
		{
			if (buttons!= null)
				AddRange(buttons);
		}

		#endregion

        #region Constructor(string)

        /// <summary>Constructor (for internal use)</summary>
        /// <param name="value">A string of properties.</param>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public FpScrollBarButtonCollection(string value)
        {
            if (value == null)
                return;
            
            ButtonCollectionConverter converter = new ButtonCollectionConverter();
            // The converter parses the string, and any extra combo thumbs are then removed so that
            // the result keeps the rule of at most one thumb. An unparsable string gives a null
            // temp.
            FpScrollBarButtonCollection temp = converter.ConvertFromString(value) as FpScrollBarButtonCollection;
            this.items = temp.items;
            if (this.items != null)
                RemoveExtraComboThumbs(this.items);
        }

        #endregion
        
        internal static FpScrollBarButtonCollection DefaultSet
        {
            get
            {
                // The default set is built on first use with no locking.
                if (m_allButtonsCollection == null)
                {
                    m_allButtonsCollection = new FpScrollBarButtonCollection(new FpScrollBarButton[]{new FpScrollBarButtonBackwardLine(), 
                new FpScrollBarComboThumb(), new FpScrollBarButtonForwardLine()});
                
                }

                return m_allButtonsCollection;
            }

        }

        /// <summary>
        /// Gets an empty FpScrollBarButtonCollection.
        /// </summary>
		public static FpScrollBarButtonCollection Empty
		{
			get
			{
				return new FpScrollBarButtonCollection();
			}
		}

        internal ArrayList Items
        {
            get
            {
                if (this.items == null)
                {
                    this.items = new ArrayList();
                }
                return items;
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        internal int Maximumbuttonscount
        {
            get { return this.maximumbuttonscount; }
            set
            {
                if (this.maximumbuttonscount != value)
                {
                    // The allowed range is 0 to 20. A value of 0 makes CheckButtonCount reject
                    // every insertion.
                    if ((value > DEFAULTMAXIMUMBUTTONSCOUNT) || (value < 0))
                    {
                        throw new ArgumentOutOfRangeException("Maximumbuttonscount", value, SpreadResources.ResourceStrings2.GetString("ScrollBar.Buttons.ButtonsNumberOverflow1"));
                    }
                    this.maximumbuttonscount = value;
                }
            }
        }

        internal FpScrollBarButton ComboThumb
        {
            get
            {
                if (this.items != null)
                {
                    foreach (FpScrollBarButton button in this.items)
                    {
                        if (button is FpScrollBarComboThumb)
                        {
                            return button;
                        }
                    }
                }
                return null;
            }
        }

        #region Private Method

        /// <summary>
        /// The button is reparented to the owner, not to the collection. When the owner is null,
        /// the button ends up with a null Parent.
        /// </summary>
        private void SetButtonParent(object obj)
        {
            FpScrollBarButton button = obj as FpScrollBarButton;
            if (button == null)
            {
                throw new ArgumentException();
            }
            button.Parent = this.owner;
        }

        private bool ValidateButton(object value)
        {
            if (value == null)
            {
                throw new Exception(SpreadResources.ResourceStrings2.GetString("ScrollBar.Buttons.NullObject"));
            }
            // Only one combo thumb is allowed per collection. A second one raises an error instead
            // of being ignored.
            if ((value is FpScrollBarComboThumb) && (this.ComboThumb != null))
            {
                throw new Exception(SpreadResources.ResourceStrings2.GetString("ScrollBar.Buttons.ComboThumbExisted"));
            }
            if (!(value is FpScrollBarButton))
            {
                throw new Exception(SpreadResources.ResourceStrings2.GetString("ScrollBar.Buttons.NonFpScrollBarButton"));
            }
            return true;
        }

        /// <summary>
        /// This throws instead of returning false once Count reaches the limit. With the default of
        /// 20, the 21st button fails.
        /// </summary>
        private bool CheckButtonCount()
        {
            if (this.Items.Count < this.Maximumbuttonscount)
            {
                return true;
            }
            throw new Exception(SpreadResources.ResourceStrings2.GetString("ScrollBar.Buttons.ButtonsNumberOverflow2"));
        }

        /// <summary>
        /// The first combo thumb is kept and every later one is removed. The index is decreased
        /// after each removal so that the element shifted into slot i is still checked.
        /// </summary>
        private void RemoveExtraComboThumbs(ArrayList value)
        {
            if ((value == null) || (value.Count <= 0))
            {
                return;
            }
            bool flag = false;
            for (int i = 0; i < value.Count; i++)
            {
                if (((value[i] is FpScrollBarComboThumb) && flag) == true)
                {
                    value.Remove(value[i]);
                    i--;
                }
                else if ((value[i] is FpScrollBarComboThumb) && (flag == false))
                {
                    flag = true;
                }
            }
        }

        /// <summary>
        /// Each supported flag set builds buttons in visual order: the backward buttons from
        /// outermost to innermost, then the thumb, then the forward buttons mirrored. For example,
        /// Thumb|LineUpDown gives BackwardLine, ComboThumb, ForwardLine. Values not listed,
        /// including None, give an empty collection.
        /// </summary>
        private static FpScrollBarButtonCollection FromScrollBarButtons(ScrollBarButtons scrollBarButtons)
        {
            FpScrollBarButtonCollection result = new FpScrollBarButtonCollection();
            switch (scrollBarButtons)
            {
                case ScrollBarButtons.Thumb:
                    result.Add(new FpScrollBarComboThumb());
                    break;

                case ScrollBarButtons.LineUpDown:
                    result.Add(new FpScrollBarButtonBackwardLine());
                    result.Add(new FpScrollBarButtonForwardLine());
                    break;

                case ScrollBarButtons.PageUpDown:
                    result.Add(new FpScrollBarButtonBackwardPage());
                    result.Add(new FpScrollBarButtonForwardPage());
                    break;

                case ScrollBarButtons.HomeEnd:
                    result.Add(new FpScrollBarButtonBackwardHome());
                    result.Add(new FpScrollBarButtonForwardEnd());
                    break;

                case (ScrollBarButtons.Thumb | ScrollBarButtons.LineUpDown):
                    result.Add(new FpScrollBarButtonBackwardLine());
                    result.Add(new FpScrollBarComboThumb());
                    result.Add(new FpScrollBarButtonForwardLine());
                    break;

                case (ScrollBarButtons.Thumb | ScrollBarButtons.PageUpDown):
                    result.Add(new FpScrollBarButtonBackwardPage());
                    result.Add(new FpScrollBarComboThumb());
                    result.Add(new FpScrollBarButtonForwardPage());
                    break;

                case (ScrollBarButtons.Thumb | ScrollBarButtons.HomeEnd):
                    result.Add(new FpScrollBarButtonBackwardHome());
                    result.Add(new FpScrollBarComboThumb());
                    result.Add(new FpScrollBarButtonForwardEnd());
                    break;

                case (ScrollBarButtons.LineUpDown | ScrollBarButtons.PageUpDown):
                    result.Add(new FpScrollBarButtonBackwardPage());
                    result.Add(new FpScrollBarButtonBackwardLine());
                    result.Add(new FpScrollBarButtonForwardLine());
                    result.Add(new FpScrollBarButtonForwardPage());
                    break;

                case (ScrollBarButtons.LineUpDown | ScrollBarButtons.HomeEnd):
                    result.Add(new FpScrollBarButtonBackwardHome());
                    result.Add(new FpScrollBarButtonBackwardLine());
                    result.Add(new FpScrollBarButtonForwardLine());
                    result.Add(new FpScrollBarButtonForwardEnd());
                    break;

                case (ScrollBarButtons.PageUpDown | ScrollBarButtons.HomeEnd):
                    result.Add(new FpScrollBarButtonBackwardHome());
                    result.Add(new FpScrollBarButtonBackwardPage());
                    result.Add(new FpScrollBarButtonForwardPage());
                    result.Add(new FpScrollBarButtonForwardEnd());
                    break;

                case (ScrollBarButtons.Thumb | ScrollBarButtons.LineUpDown | ScrollBarButtons.PageUpDown):
                    result.Add(new FpScrollBarButtonBackwardPage());
                    result.Add(new FpScrollBarButtonBackwardLine());
                    result.Add(new FpScrollBarComboThumb());
                    result.Add(new FpScrollBarButtonForwardLine());
                    result.Add(new FpScrollBarButtonForwardPage());
                    break;

                case (ScrollBarButtons.Thumb | ScrollBarButtons.LineUpDown | ScrollBarButtons.HomeEnd):
                    result.Add(new FpScrollBarButtonBackwardHome());
                    result.Add(new FpScrollBarButtonBackwardLine());
                    result.Add(new FpScrollBarComboThumb());
                    result.Add(new FpScrollBarButtonForwardLine());
                    result.Add(new FpScrollBarButtonForwardEnd());
                    break;

                case (ScrollBarButtons.Thumb | ScrollBarButtons.PageUpDown | ScrollBarButtons.HomeEnd):
                    result.Add(new FpScrollBarButtonBackwardHome());
                    result.Add(new FpScrollBarButtonBackwardPage());
                    result.Add(new FpScrollBarComboThumb());
                    result.Add(new FpScrollBarButtonForwardPage());
                    result.Add(new FpScrollBarButtonForwardEnd());
                    break;

                case (ScrollBarButtons.LineUpDown | ScrollBarButtons.PageUpDown | ScrollBarButtons.HomeEnd):
                    result.Add(new FpScrollBarButtonBackwardHome());
                    result.Add(new FpScrollBarButtonBackwardPage());
                    result.Add(new FpScrollBarButtonBackwardLine());
                    result.Add(new FpScrollBarButtonForwardLine());
                    result.Add(new FpScrollBarButtonForwardPage());
                    result.Add(new FpScrollBarButtonForwardEnd());
                    break;

                case (ScrollBarButtons.Thumb | ScrollBarButtons.LineUpDown | ScrollBarButtons.PageUpDown | ScrollBarButtons.HomeEnd):
                    result.Add(new FpScrollBarButtonBackwardHome());
                    result.Add(new FpScrollBarButtonBackwardPage());
                    result.Add(new FpScrollBarButtonBackwardLine());
                    result.Add(new FpScrollBarComboThumb());
                    result.Add(new FpScrollBarButtonForwardLine());
                    result.Add(new FpScrollBarButtonForwardPage());
                    result.Add(new FpScrollBarButtonForwardEnd());
                    break;
            }
            return result;
        }

        /// <summary>
        /// This maps button types back to flags. One button from a pair is enough to set that pair,
        /// so a collection holding only ForwardLine still gives LineUpDown. A collection with no
        /// recognised button gives None.
        /// </summary>
        private static ScrollBarButtons ToScrollBarButtons(FpScrollBarButtonCollection value)
        {
            ScrollBarButtons none = ScrollBarButtons.None;
            if (value == null)
            {
                return none;
            }

            bool flag = false;
            bool flag2 = false;
            bool flag3 = false;
            bool flag4 = false;
            bool flag5 = false;
            bool flag6 = false;
            bool flag7 = false;

            foreach (FpScrollBarButton button in value)
            {

                // The type checks run as else-if, so each button sets only one flag.
                if (button is FpScrollBarComboThumb)
                {
                    flag = true;
                }

				else if (button is FpScrollBarButtonBackwardHome)
                {
                    flag6 = true;
                }

				else if (button is FpScrollBarButtonBackwardPage)
                {
                    flag4 = true;
                }

                else if (button is FpScrollBarButtonBackwardLine)
                {
                    flag2 = true;
                }

				else if (button is FpScrollBarButtonForwardEnd)
                {
                    flag7 = true;
                }

				else if (button is FpScrollBarButtonForwardPage)
                {
                    flag5 = true;
                }

				else if (button is FpScrollBarButtonForwardLine)
                {
                    flag3 = true;
                }
            }

            if (flag && !flag6 && !flag7 && !flag4 && !flag5 && !flag2 && !flag3)
            {
                none = ScrollBarButtons.Thumb;
            }
            else if (!flag && !flag6 && !flag7 && !flag4 && !flag5 && (flag2 || flag3))
            {
                none = ScrollBarButtons.LineUpDown;
            }
            else if (!flag && !flag6 && !flag7 && (flag4 || flag5) && !flag2 && !flag3)
            {
                none = ScrollBarButtons.PageUpDown;
            }
            else if (!flag && (flag6 || flag7) && !flag4 && !flag5 && !flag2 && !flag3)
            {
                none = ScrollBarButtons.HomeEnd;
            }
            else if (flag && !flag6 && !flag7 && !flag4 && !flag5 && (flag2 || flag3))
            {
                none = ScrollBarButtons.Thumb | ScrollBarButtons.LineUpDown;
            }
            else if (flag && !flag6 && !flag7 && (flag4 || flag5) && !flag2 && !flag3)
            {
                none = ScrollBarButtons.Thumb | ScrollBarButtons.PageUpDown;
            }
            else if (flag && (flag6 || flag7) && !flag4 && !flag5 && !flag2 && !flag3)
            {
                none = ScrollBarButtons.Thumb | ScrollBarButtons.HomeEnd;
            }
            else if (!flag && !flag6 && !flag7 && (flag4 || flag5) && (flag2 || flag3))
            {
                none = ScrollBarButtons.LineUpDown | ScrollBarButtons.PageUpDown;
            }
            else if (!flag && (flag6 || flag7) && !flag4 && !flag5 && (flag2 || flag3))
            {
                none = ScrollBarButtons.LineUpDown | ScrollBarButtons.HomeEnd;
            }
            else if (!flag && (flag6 || flag7) && (flag4 || flag5) && !flag2 && !flag3)
            {
                none = ScrollBarButtons.PageUpDown | ScrollBarButtons.HomeEnd;
            }
            else if (flag && !flag6 && !flag7 && (flag4 || flag5) && (flag2 || flag3))
            {
                none = ScrollBarButtons.Thumb | ScrollBarButtons.LineUpDown | ScrollBarButtons.PageUpDown;
            }
            else if (flag && (flag6 || flag7) && !flag4 && !flag5 && (flag2 || flag3))
            {
                none = ScrollBarButtons.Thumb | ScrollBarButtons.LineUpDown | ScrollBarButtons.HomeEnd;
            }
            else if (flag && (flag6 || flag7) && (flag4 || flag5) && !flag2 && !flag3)
            {
                none = ScrollBarButtons.Thumb | ScrollBarButtons.PageUpDown | ScrollBarButtons.HomeEnd;
            }
            else if (!flag && (flag6 || flag7) && (flag4 || flag5) && (flag2 || flag3))
            {
                none = ScrollBarButtons.LineUpDown | ScrollBarButtons.PageUpDown | ScrollBarButtons.HomeEnd;
            }
            else if (flag && (flag6 || flag7) && (flag4 || flag5) && (flag2 || flag3))
            {
                none = ScrollBarButtons.Thumb | ScrollBarButtons.LineUpDown | ScrollBarButtons.PageUpDown | ScrollBarButtons.HomeEnd;
            }
            return none;
        }

        #endregion

        /// <summary>
        /// Bulk operation of adding buttons to collection.
        /// </summary>
        /// <param name="c">An ICollection containing the buttons to add to a collection.</param>
		public void AddRange(ICollection c)
		{
			// Buttons are added one at a time, so a bad item or an overflow throws partway through
			// and leaves the earlier items already added. The view is redrawn once, at the end.
			foreach (object item in c)
			{
				if (ValidateButton(item) && CheckButtonCount())
				{
					SetButtonParent(item);
					Items.Add(item);
				}
			}
			if (owner != null)
				owner.InvalidateParentView();
		}

        /// <summary>
        /// Converts a ScrollBarButtons argument to the corresponding collection.
        /// </summary>
        /// <param name="scrollBarButtons">One of the ScrollBarButtons enumeration values.</param>
        /// <returns>The FpScrollBarButtonCollection corresponds to the specified ScrollBarButtons argument.</returns>
        public static implicit operator FpScrollBarButtonCollection(ScrollBarButtons scrollBarButtons)
        {
            return FromScrollBarButtons(scrollBarButtons);
        }

        /// <summary>
        /// Converts a collection to the corresponding ScrollBarButtons argument value.
        /// </summary>
        /// <param name="buttonsCollection">A FpScrollBarButtonCollection to convert.</param>
        /// <returns>One of the ScrollBarButtons enum values that corresponds to the specified collection.</returns>
        public static implicit operator ScrollBarButtons(FpScrollBarButtonCollection buttonsCollection)
        {
            return ToScrollBarButtons(buttonsCollection);
        }

        /// <summary>
        /// Provides comparison of two FpScrollBarButtonCollection objects. This method should be overridden to implement object comparison.
        /// </summary>
        /// <param name="obj">The object to compare this FpScrollBarButtonCollection to.</param>
        /// <returns>True if the objects are the same, False if not.</returns>
		public override bool Equals(object obj)
		{
            FpScrollBarButtonCollection col = obj as FpScrollBarButtonCollection;
            if (col == null)
                return false;
            
            // The check is order-sensitive: two collections with the same buttons in a different
            // order are not equal.
            if (Count != col.Count)
            {
                return false;
            }

            for(int i=0; i<Count; i++)
            {
                if(!this[i].Equals(col[i]))
                {
                    return false;
                }
            }
			return true;
		}

        /// <summary>
        /// Provides rapid node identifcation in hash based collections. This method must be overridden to be consistent with Equals method.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
		{
			return base.GetHashCode();
		}

        #region IList Members

        /// <summary>Adds a button to the end of the collection.</summary>
        /// <param name="value">The button to add to the collection.</param>
        /// <returns>The position index of the added button.</returns>
		public int Add(object value)
		{
			int returnValue = -1;
			// ValidateButton and CheckButtonCount throw instead of returning false, so -1 is never
			// actually returned.
			if (ValidateButton(value) && CheckButtonCount())
			{
				SetButtonParent(value);
				returnValue = Items.Add(value);
				if (owner != null)
					owner.InvalidateParentView();
			}
			return returnValue;
		}

        /// <summary>Removes all buttons.</summary>
		public void Clear()
		{
			// Cleared buttons keep their Parent reference. Only the list is emptied.
			Items.Clear();
			if (owner != null)
				owner.InvalidateParentView();
		}

        /// <summary>
        /// Determines whether a button is in the collection.
        /// </summary>
        /// <param name="value">The button to locate.</param>
        /// <returns>True if the button is found; otherwise, false.</returns>
		public bool Contains(object value)
		{
			return Items.Contains(value);
		}

        /// <summary>
        /// Determines the index of a specific button in the collection.
        /// </summary>
        /// <param name="value">The button to locate.</param>
        /// <returns>The index of value if found in the list; otherwise, -1.</returns>
		public int IndexOf(object value)
		{
			return Items.IndexOf(value);
		}

        /// <summary>
        /// Inserts a button into the array at the specified index.
        /// </summary>
        /// <param name="index">index at which to insert value.</param>
        /// <param name="value">The button to insert.</param>
		public void Insert(int index, object value)
		{
			if (ValidateButton(value) && CheckButtonCount())
			{
				SetButtonParent(value);
				Items.Insert(index, value);
				if (owner != null)
					owner.InvalidateParentView();
			}
		}

        /// <summary>
        /// Gets a value indicating if the collection has a fixed size.
        /// </summary>
        /// <value>Always returns false.</value>
		public bool IsFixedSize
		{
			get
			{
				return Items.IsFixedSize;
			}
		}

        /// <summary>
        /// Gets a value indicating if the collection is read-only.
        /// </summary>
        /// <value>Always returns false.</value>
		public bool IsReadOnly
		{
			get
			{
				return Items.IsReadOnly;
			}
		}

        /// <summary>
        /// Removes the specified button from the array.
        /// </summary>
        /// <param name="value">The button to remove.</param>
		public void Remove(object value)
		{
			Items.Remove(value);
			if (owner != null)
				owner.InvalidateParentView();
		}

        /// <summary>
        /// Removes the button at the specified index.
        /// </summary>
        /// <param name="index">The index of the button to remove.</param>
		public void RemoveAt(int index)
		{
			Items.RemoveAt(index);
			if (owner != null)
				owner.InvalidateParentView();
		}

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to get or set.</param>
        /// <returns></returns>
		public object this[int index]
		{
			get
			{
				return Items[index];
			}
			set
			{
				// Replacing an item skips the count check because the count does not change. The
				// thumb check still rejects a second thumb even when it would replace the existing
				// one.
				if (ValidateButton(value))
				{
					SetButtonParent(value);
					Items[index] = value;
					if (owner != null)
						owner.InvalidateParentView();
				}
			}
		}

        #endregion

        #region ICollection Members

        /// <summary>Copies values from this collection to the specified array.</summary>
        /// <param name="array">The array to copy values to.</param>
        /// <param name="index">The index at which to begin inserting.</param>
		public void CopyTo(Array array, int index)
		{
			Items.CopyTo(array, index);
		}

        /// <summary>
        /// Gets the number of buttons in the collection.
        /// </summary>
		public int Count
		{
			get
			{
				return Items.Count;
			}
		}

        /// <summary>
        /// Gets a value indicating whether the collection is synchronized.
        /// </summary>
        /// <value>Always returns false.</value>
		public bool IsSynchronized
		{
			get
			{
				return Items.IsSynchronized;
			}
		}

        /// <summary>
        /// Gets an object that can be used to synchronize this collection.
        /// </summary>
		public object SyncRoot
		{
			get
			{
				return Items.SyncRoot;
			}
		}

        #endregion

        #region IEnumerable Members

        /// <summary>Returns an enumerator that can iterate through the buttons in this collection.</summary>
        /// <returns>An IEnumerator for the buttons in this collection.</returns>
		public IEnumerator GetEnumerator()
		{
			return Items.GetEnumerator();
		}

        #endregion

        #region serialization

        /// <summary>
		/// Serialize this Button object to xml. 
		/// </summary>
		/// <param name="w">XmlTextWriter of the XML document.</param>
		/// <returns>False if the serialization is failed due to some reason. True if the serialization is succeeded.</returns>
        public bool Serialize(XmlTextWriter w)
        {
            // Each button is written as a Button element. Deserialize reads back only elements
            // with that name.
            if (Items != null)
            {
                foreach (FpScrollBarButton button in Items)
                {
                    Serializer.SerializeObject(button, "Button", w);
                }
            }
            return true;
        }

        /// <summary>
		/// Deserialize an xml to this Button object.
		/// </summary>
		/// <param name="r">XmlNodeReader of the reading node.</param>
		/// <returns>False if the deserialization is failed due to some reason. True if the deserialization is succeeded.</returns>
        public bool Deserialize(XmlNodeReader r)
		{
            // This adds the buttons read to the existing items without clearing them first, and
            // skips validation, count checks and parenting. The reader is not advanced after an
            // extract, for the same reason as in the combo thumb's Deserialize.
            bool readNext = true;
            while (!readNext || r.Read())
            {
                readNext = true;
                if (r.NodeType == System.Xml.XmlNodeType.Element)
                {
					if (r.Name.Equals("Button"))
					{
                        FpScrollBarButton button = (FpScrollBarButton)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(FpScrollBarButton));
                        Items.Add(button);
                        readNext = false;
                    }
                }
                else if (r.NodeType == System.Xml.XmlNodeType.Whitespace)
                {
                    continue;
                }
                else if (r.NodeType == System.Xml.XmlNodeType.XmlDeclaration)
                {
                    continue;
                }
            }
			return true;
		}
        /// <summary>
        ///Provides a helper method that can be invoked to serialize the object. 
        /// </summary>
        /// <param name="info">Serialization Info helper object.</param>
        /// <param name="context">Streaming Context helper object.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Only the raw items list is stored, and it may be null if the collection was never
            // used.
            info.AddValue("items", items, typeof(ArrayList));
        }
        /// <summary>
        ///Clone the FpScrollBarButtonCollection object. 
        /// </summary>
        /// <returns>The cloned object.</returns>
        public object Clone()
        {
            // This is a deep copy of each button. The clone has no owner, so the buttons it holds
            // are not reparented.
            FpScrollBarButtonCollection col = new FpScrollBarButtonCollection();

            foreach (object obj in Items)
            {
                if (obj is FpScrollBarButton)
                {
                   col.Items.Add(((FpScrollBarButton)obj).Clone());
                }

            }
            return col;
        }

        #endregion

    }
}
