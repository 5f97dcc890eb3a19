/*
 * Models a scroll bar button and its thumb subclass, each holding a change action (ChangeType and
 * ChangeValue) and a visibility flag that persist through both XML (Serialize and Deserialize) and
 * runtime serialization (ISerializable). A button finds its scroll bar by following Parent through
 * any chain of parent buttons. When Visible or the thumb's gripper changes and a scroll bar is
 * found, the scroll bar's ScrollBarLayout is set to null. The thumb owns an optional gripper and
 * points the gripper's Parent back at itself on every path that assigns one. The base Deserialize
 * loop first offers each element to the virtual DeserializeElement hook, so a subclass reads its
 * own child elements in the same pass.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    [Serializable]
    public class FpScrollBarButton : ISerializeSupport, System.Runtime.Serialization.ISerializable, ICloneable
    {
        /// <summary>
        /// Any object is accepted here, but ScrollBar only resolves an FpScrollBar or a chain of
        /// FpScrollBarButton parents ending in one; any other parent yields null.
        /// </summary>
        object _parent;
        System.Windows.Forms.VisualStyles.ScrollBarState _state = System.Windows.Forms.VisualStyles.ScrollBarState.Normal;
        ChangeType _type;
        int _value;
        bool _visible = true;
        internal FpScrollBarButton(object parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// A button built this way has no parent, so ScrollBar and ScrollOrientation report nothing
        /// until Parent is set.
        /// </summary>
        public FpScrollBarButton() : this(null)
        {
        }

		protected FpScrollBarButton(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			// Values go through the property setters, and _parent stays null, so the Visible
			// setter finds no scroll bar and touches no layout.
			ChangeValue = info.GetInt32("ChangeValue");
			ChangeType = (ChangeType)info.GetValue("ChangeType", typeof(ChangeType));
			Visible = info.GetBoolean("Visible");
		}
        /// <summary>
        /// Gets bar.
        /// </summary>
        internal FpScrollBar ScrollBar
        {
            get
            {
                // For a gripper under a thumb under a scroll bar, the lookup recurses once through
                // the thumb and returns the thumb's scroll bar.
                if (_parent is FpScrollBar)
                    return _parent as FpScrollBar;
                else if (_parent is FpScrollBarButton)
                    return (_parent as FpScrollBarButton).ScrollBar;
                else
                    return null;
            }
        }

        /// <summary>
        /// Gets orientation.
        /// </summary>
        public virtual ScrollOrientation ScrollOrientation
        {
            get
            {
                if (ScrollBar != null)
                    return ScrollBar.scrollOrientation;
                // When no scroll bar is reachable, callers get the value -1 rather than a real
                // orientation.
                return (ScrollOrientation)(-1);
            }
        }

        /// <summary>
        /// Parent.
        /// </summary>
        internal object Parent
        {
            set
            {
                _parent = value;
            }
			get
			{
				return _parent;
			}
        }

        /// <summary>
        /// Gets or sets current state.
        /// </summary>
        public virtual System.Windows.Forms.VisualStyles.ScrollBarState State
        {
            get
            {
                return _state;
            }

            // The setter is internal, so only code in this assembly moves the button between
            // visual states.
            internal set
            {
                if (_state != value)
                {
                    _state = value;
                }
            }
        }

		/// <summary>
		/// Gets or sets action type.
		/// </summary>
		public virtual ChangeType ChangeType
		{
			get
			{
                return _type;
			}
			set
			{
                if (_type != value)
                {
                    _type = value;
                }
			}
		}

		/// <summary>
		/// Gets or sets value used in action.
		/// </summary>
		public virtual int ChangeValue
		{
			get
			{
                return _value;
			}
			set
			{
                if (_value != value)
                {
                    _value = value;
                }
			}
		}

		/// <summary>
		/// Gets or sets visibility
		/// </summary>
		public virtual bool Visible
		{
			get
			{
                return _visible;
			}
			set
			{
                if (value != _visible)
                {
                    _visible = value;
                    // Only an actual change of visibility reaches this, so setting the same value
                    // again leaves the cached layout in place.
                    if (ScrollBar != null)
                        ScrollBar.ScrollBarLayout = null;
                }
			}
		}

		// design-time
		private bool ShouldSerializeChangeType()
		{
			// The ShouldSerialize and Reset pairs encode the defaults None, 0 and true; Serialize
			// reuses the same checks, so default values are left out of the XML.
			return _type != FarPoint.Win.Spread.ChangeType.None;
		}
		private bool ShouldSerializeChangeValue()
		{
			return ChangeValue != 0;
		}
		private bool ShouldSerializeVisible()
		{
			return !Visible;
		}
		private void ResetChangeType()
		{
			_type = FarPoint.Win.Spread.ChangeType.None;
		}
		private void ResetChangeValue()
		{
			ChangeValue = 0;
		}
		private void ResetVisible()
		{
			Visible = true;
		}
		public virtual System.Drawing.Size GetPreferredSize()
		{
            // Skin sizes apply only when the direct parent is an FpScrollBar whose parent is a
            // RalraNo; the width comes from the vertical bar width and the height from the
            // horizontal bar height, both scaled by EffectiveZoomFactor.
            FpScrollBar scrollBar = _parent as FpScrollBar;
            if (scrollBar != null)
            {
                RalraNo spread = scrollBar.Parent as RalraNo;
                if (spread != null)
                    return new System.Drawing.Size(spread.ActiveSkin.GetVerticalScrollBarWidth(spread.EffectiveZoomFactor), spread.ActiveSkin.GetHorizontalScrollBarHeight(spread.EffectiveZoomFactor));
            }

			// Any other case, including a button whose parent is another button, falls back to the
			// system arrow metrics.
			return new System.Drawing.Size(SystemInformation.HorizontalScrollBarArrowWidth, SystemInformation.VerticalScrollBarArrowHeight);
		}
		public virtual bool Serialize(System.Xml.XmlTextWriter w)
		{
			if (ShouldSerializeChangeType())
				Serializer.SerializeEnum(ChangeType, "ChangeType", w);
            
			if (ShouldSerializeChangeValue())
				w.WriteElementString("ChangeValue", ChangeValue.ToString(System.Globalization.CultureInfo.InvariantCulture));

			// Visible is written only when it is false, and bool formatting writes "False" in
			// every culture.
			if (ShouldSerializeVisible())
				w.WriteElementString("Visible", Visible.ToString(System.Globalization.CultureInfo.InvariantCulture));

			return true;
		}
		
        public virtual bool Deserialize(System.Xml.XmlNodeReader r)
        {
			bool bChangeType = false;
			bool bChangeValue = false;
			bool bVisible = false;
			bool skipRead = false;

			// Reads to the end of the reader, which is assumed to hold just this button's node.
			// Unknown elements are ignored, and missing elements leave the current values
			// unchanged. An element that DeserializeElement consumes leaves the reader on the
			// next node, so skipRead keeps the loop from calling Read and skipping that node.
			while (skipRead || r.Read())
			{
				skipRead = false;
				switch (r.NodeType)
				{
					case System.Xml.XmlNodeType.Element:
						// The subclass hook is tried before the known names, so a derived element
						// such as a thumb's Gripper is consumed before this loop reads past it.
						if (DeserializeElement(r))
						{
							skipRead = true;
						}
						else if (r.Name.Equals("ChangeType"))
						{
							bChangeType = true;
						}
						else if (r.Name.Equals("ChangeValue"))
						{
							bChangeValue = true;
						}
						else if (r.Name.Equals("Visible"))
						{
							bVisible = true;
						}
						break;
					case System.Xml.XmlNodeType.Text:
						// Text is applied to whichever element is open. For example, "False" from
						// Serialize is lowercased to "false", which XmlConvert.ToBoolean accepts,
						// and Visible becomes false.
						if (bChangeType)
							ChangeType = (ChangeType)Serializer.DeserializeEnumValue(r.Value, typeof(ChangeType));

						else if (bChangeValue)
							ChangeValue = System.Xml.XmlConvert.ToInt32(r.Value);

						else if (bVisible)
							Visible = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));

						break;
					// Each flag is cleared only at its own end tag, so text that follows after
					// that tag does not change the value.
					case System.Xml.XmlNodeType.EndElement:
						if (bChangeType && r.Name.Equals("ChangeType"))
							bChangeType = false;
						else if (bChangeValue && r.Name.Equals("ChangeValue"))
							bChangeValue = false;
						else if (bVisible)
							if (r.Name.Equals("Visible"))
								bVisible = false;
						break;
				}
			}
            return true;
        }

        /// <summary>
        /// Reads a derived type's own element at the reader's position. Returns true when it
        /// consumed the element and left the reader on the next node; the base reads none.
        /// </summary>
        internal virtual bool DeserializeElement(System.Xml.XmlNodeReader r)
        {
            return false;
        }

		public virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			// These keys match the ones the serialization constructor reads; ChangeType is stored
			// as an enum object and read back with GetValue.
			info.AddValue("ChangeType", _type);
            info.AddValue("ChangeValue", ChangeValue);
			info.AddValue("Visible", Visible);
		}
		public virtual object Clone()
		{
			// The copy is detached: the parent is not copied, and State is not copied either, so
			// the clone starts in the Normal state.
			FpScrollBarButton newButton = new FpScrollBarButton();
			newButton.ChangeType = ChangeType;
			newButton.ChangeValue = ChangeValue;
			newButton.Visible = Visible;
			return newButton;
		}
		public override bool Equals(object obj)
		{
            FpScrollBarButton oButton = obj as FpScrollBarButton;
            if (oButton == null)
                return false;
			// Equality ignores the parent and State but requires the exact same runtime type, so a
			// plain button never equals a thumb with the same values.
			if (this.ChangeType == oButton.ChangeType &&
				this.ChangeValue == oButton.ChangeValue &&
				this.Visible == oButton.Visible  &&
                this.GetType().Equals(oButton.GetType()))
                return true;

			return false;
		}
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
    }

    [Serializable]
    public class FpScrollBarThumb : FpScrollBarButton, System.Runtime.Serialization.ISerializable
    {
        /// <summary>
        /// Every path that assigns this field (constructors, the setter, Deserialize and Clone)
        /// sets the gripper's Parent to this thumb.
        /// </summary>
        FpScrollBarGripper _gripper;
		public FpScrollBarThumb(object parent) : base(parent)
        {
        }

		public FpScrollBarThumb(object parent, FpScrollBarGripper scrollGripper)
			: this(parent)
        {
            _gripper = scrollGripper;
            if (scrollGripper != null)
                scrollGripper.Parent = this;
        }
        /// <summary>
        /// A default thumb starts with a new gripper, while Deserialize clears the gripper, so one
        /// restored from XML without a Gripper element has none.
        /// </summary>
        public FpScrollBarThumb() : this(null, new FpScrollBarGripper())
        {
        }

		// de-serializer
        protected FpScrollBarThumb(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
		{
            // The key matches GetObjectData below; a null gripper is stored and restored as null
            // without setting a parent.
            _gripper = (FpScrollBarGripper)info.GetValue("scrollGripper", typeof(FpScrollBarGripper));
            if (_gripper != null)
                _gripper.Parent = this;
		}

		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
            info.AddValue("scrollGripper", _gripper);
			base.GetObjectData(info, context);
		}

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public FpScrollBarGripper ScrollGripper
        {
            get
            {
                return _gripper;
            }
            set
            {
				// This runs only when the gripper goes from null to an instance or changes under
				// Equals; assigning an equal but distinct instance keeps the old object.
				if (_gripper != null && !_gripper.Equals(value) || 
                    _gripper == null && value != null)
				{
					if (ScrollBar != null)
					{
						// When the gripper is removed, the old one is taken out of the layout's
						// Objects before the layout is set to null.
						if (value == null && _gripper != null)
							ScrollBar.ScrollBarLayout.Objects.Remove(_gripper);

						_gripper = value;
						if (_gripper != null)
							_gripper.Parent = this;
						ScrollBar.ScrollBarLayout = null;
					}
					else
					{
						_gripper = value;
						if (_gripper != null)
							_gripper.Parent = this;
					}
				}
            }
        }
		
		public override bool Serialize(System.Xml.XmlTextWriter w)
        {
            // The Gripper element is written before the base elements, and Deserialize accepts it
            // in any position through DeserializeElement.
            if (_gripper != null)
                Serializer.SerializeObject(_gripper, "Gripper", w);

			return base.Serialize(w);
        }

        public override bool Deserialize(System.Xml.XmlNodeReader r)
        {
            // Clears any existing gripper first, so a document without a Gripper element leaves
            // the thumb with none. Base values such as ChangeType are read in the same pass.
            _gripper = null;
            return base.Deserialize(r);
        }

        internal override bool DeserializeElement(System.Xml.XmlNodeReader r)
        {
            // Returning false hands every other element back to the base loop for the ChangeType,
            // ChangeValue and Visible checks.
            if (!r.Name.Equals("Gripper"))
                return false;
            // ExtractNode consumes the subtree and leaves the reader on the next node.
            _gripper = (FpScrollBarGripper)Serializer.CreateObjectInstanceAndDeserialize(
                Serializer.ExtractNode(r),
                typeof(FpScrollBarGripper)
                );
            if (_gripper != null)
                _gripper.Parent = this;
            return true;
        }
        public override object Clone()
        {
            // The parameterless constructor creates a gripper that is then replaced by a clone of
            // this thumb's gripper (re-parented to the new thumb) or by null.
            FpScrollBarThumb newThumb = new FpScrollBarThumb();
            newThumb.ChangeType = ChangeType;
            newThumb.ChangeValue = ChangeValue;
            newThumb.Visible = Visible;
            if (_gripper != null)
            {
                newThumb._gripper = (FpScrollBarGripper)_gripper.Clone();
                newThumb._gripper.Parent = newThumb;
            }
            else
                newThumb._gripper = null;
            return newThumb;
        }
        public override bool Equals(object obj)
        {
			FpScrollBarThumb o = obj as FpScrollBarThumb;
            if (o == null)
                return false;
			// A null gripper matches only another null gripper; after that, the base compares the
			// shared values and the exact type.
			if (_gripper != null)
			{
				if (!_gripper.Equals(o._gripper))
					return false;
			}
			else
			{
				if (o._gripper != null)
					return false;
			}
			return base.Equals(obj);
		}
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
    }
}
