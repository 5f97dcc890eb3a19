namespace FarPoint.Win.Spread
{
	using System;
	using System.Drawing;
	using System.Runtime.Serialization;
	using System.Xml;
	using System.ComponentModel;

	/// <summary>
	/// Defines the base class that implements the common functionalities of all validate actions.
	/// </summary>
	[Serializable]
	public abstract class ValidateActionBase: System.ICloneable, ISerializable, ISerializeSupport, INamedObject
	{
		string m_name = string.Empty;
		/// <summary>
		/// By default the action runs on cell validating, end edit and cancel edit. RunAction tests
		/// this set as a bit mask.
		/// </summary>
		ValidateReasons m_reason = ValidateReasons.CellValidating|ValidateReasons.EndEdit|ValidateReasons.CancelEdit;
		const int CURRENT_SAVE_VERSION = 1;

		/// <summary>
		/// Initializes a new instance of the ValidateActionBase class.
		/// </summary>
		public ValidateActionBase()
		{
		}

        /// <summary>
        /// Initializes a new instance of the ValidateActionBase class.
        /// </summary>
		public ValidateActionBase(SerializationInfo info, StreamingContext context)
		{
			// The version is read only to require that the entry exists. The name is not restored
			// from binary serialization, so it comes back as an empty string.
			int iVersion = info.GetInt32("ValidationActionBase_saveVersion");

			this.m_reason = (ValidateReasons) info.GetValue("_reason", typeof(ValidateReasons));
		}

		#region IValidateAction Members

        /// <summary>
        /// Maintains performance when a form is serialized.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("ValidationActionBase_saveVersion", CURRENT_SAVE_VERSION);
			info.AddValue("_reason", this.m_reason);
		}

        /// <summary>
        /// Returns whether all required elements were serialized.
        /// </summary>
		public virtual bool Serialize(XmlTextWriter w)
		{  
			Serializer.SerializeEnum(this.m_reason, "Reason", w);

			return true;
		}

        /// <summary>
        /// Returns whether all required elements were deserialized.
        /// </summary>
		public virtual bool Deserialize(XmlNodeReader r)
		{
			// On the first pass the loop reads before looking at a node, so the reader's current
			// node is always skipped.
			const bool readUnexpected = true;

			bool readintNext = readUnexpected;
			bool bREASONNext = false;
			bool bReadToEnd = false;

			// A self-closing element has no Reason child, so the default reasons are kept.
			if(r.IsEmptyElement)
				return true; 

			while(!bReadToEnd)
			{
				if(readintNext)
				{
					if(!r.Read())
						break;
				}
				else
					readintNext = true;
		
				switch (r.NodeType)
				{
						//==============

					case XmlNodeType.Element:
						if(r.Name.Equals("Reason"))
							bREASONNext = true;
						break;

						//==============
					case XmlNodeType.Text:
						if(bREASONNext)
						{
							// The setter is used instead of the field, so PropertyChanged fires
							// during loading when the value differs.
							this.DoActionReason = (ValidateReasons)Serializer.DeserializeEnumValue(r.Value, typeof(ValidateReasons)); 
						}
						break;
						//==============
					case XmlNodeType.EndElement:
						if(bREASONNext)
						{
							if(r.Name.Equals("Reason"))
							{
								bREASONNext = false;
								// The loop stops right after the Reason end element and leaves the
								// reader there, so a derived Deserialize goes on reading from that
								// point. If there is no Reason element, it reads to the end of the
								// document.
								bReadToEnd = true;
							}
						}
						break;
				} 
			}
			return true;
		}
		#endregion

		internal virtual bool ShouldSkip
		{
			get
			{
				return false;
			}
		}

        /// <summary>
        /// Perform custom action while validation reason is in DoActionReason set.
        /// </summary>
        /// <param name="context">Context data for this validate action</param>
		protected abstract void DoAction(ValidateActionContext context);

        /// <summary>
        /// Gets or sets the reason or reasons validation occurs.
        /// </summary>
        [DefaultValue(ValidateReasons.CellValidating | ValidateReasons.EndEdit | ValidateReasons.CancelEdit)]
        [FpDescription("pd:CellValidateAction_DoActionReason")]
        public ValidateReasons DoActionReason
        {
            get
            {
                return m_reason;
            }
            set
            {
                if (m_reason != value)
                {
                    m_reason = value;
                    OnPropertyChanged("DoActionReason");
                }
            }
        }

        /// <summary>
        /// Gets or sets the name associated with the ValidateActionBase object.
        /// </summary>
        [DefaultValue("")]
        [FpDescription("pd:CellValidateAction_Name")]
        public string Name
        {
            get
            {
                return this.m_name;
            }

            set
            {
                if (this.m_name != value)
                {
                    this.m_name = value;
                }
            }
        }

        /// <summary>
        /// Runs DoAction only when the context's reasons overlap DoActionReason. It returns the
        /// context's KeepFocus, which is read after DoAction, so the action can change it.
        /// </summary>
        internal bool RunAction(ValidateActionContext a)
        {
            if ((a.ValidateReasons & DoActionReason) != 0)
            {
                DoAction(a);
                return a.KeepFocus;
            }

            return false;
        }

        /// <summary>
        /// Occurs when a property of the control changes.
        /// </summary>
        [field:NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when a property changes.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Returns a copy of this IValidateAction instance.
        /// </summary>
        public virtual ValidateActionBase Clone()
        {
            // This relies on a public parameterless constructor on every concrete subclass.
            // Subclasses copy their own fields after calling this.
            ValidateActionBase a = System.Activator.CreateInstance(this.GetType()) as ValidateActionBase;
            a.m_reason = this.m_reason;
            a.m_name = this.m_name;
            return a;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }
    }

	[Serializable]
    public abstract class AppearanceActionBase : ValidateActionBase
    {
        const int CURRENT_SAVE_VERSION = 1;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the AppearanceActionBase class.
        /// </summary>
        public AppearanceActionBase()
        {
        }

        /// <summary>
        /// Initializes a new instance of the AppearanceActionBase class.
        /// </summary>
        public AppearanceActionBase(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // This reads its own version entry after the base reads its own, matching the order in
            // which GetObjectData writes them.
            int iVersion = info.GetInt32("AppearanceActionBase_saveVersion");
        }

        #endregion

        #region ISerialize Members

        /// <summary>
        /// Maintains performance when a form is serialized.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("AppearanceActionBase_saveVersion", CURRENT_SAVE_VERSION);
        }

        /// <summary>
        /// Returns whether all required elements were serialized.
        /// </summary>
        public override bool Serialize(XmlTextWriter w)
        {
            return base.Serialize(w);
        }

        /// <summary>
        /// Returns whether all required elements were deserialized.
        /// </summary>
        public override bool Deserialize(XmlNodeReader r)
        {
            return base.Deserialize(r);
        }

        #endregion

        /// <summary>
        /// Perform custom action while validation reason is in DoActionReason set.
        /// </summary>
        /// <param name="context">Context data for this validate action</param>
        protected override void DoAction(ValidateActionContext context)
        {
            // context is dereferenced here before it is null-checked below, so a null context
            // throws.
            if(context.sheetView != null)            
            {                
                if (context != null && !context.IsValid)
                {
                    // The entry for this action is removed before it is added again, so a cell
                    // never carries two states from the same action and the state reflects the
                    // latest context.
                    context.RemoveCellAction(context.RowIndex, context.ColumnIndex, this);
                    context.AddCellAction(context.RowIndex, context.ColumnIndex, this.CreateActionState(context));
                }
                else
                    context.RemoveCellAction(context.RowIndex, context.ColumnIndex, this);
            }
        }

        /// <summary>
        /// The base state uses Format0; LineNotify overrides this to choose its own Kind.
        /// </summary>
        internal virtual ValidateActionState CreateActionState(ValidateActionContext a)
        {
            return new ValidateActionState { Action = this, ValidationContext = a, Kind = Format2.Format0 };
        }
    }

    /// <summary>
    /// Represents a validation action that updates the cell's appearance to indicate errors.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(LineNotify.LineNotifyConverter))]
    [DefaultProperty("LineColor")]
    [ToolboxBitmap(typeof(RalraNo), "LineNotify.png")]
    [ToolboxItem(false)]
    public class LineNotify : AppearanceActionBase, IValidateActionRenderer
    {
        Color lineColor = Color.Red;
        const int CURRENT_SAVE_VERSION = 1;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the LineNotify class.
        /// </summary>
        public LineNotify()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the LineNotify class.
        /// </summary>
        public LineNotify(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // This must run after the base constructor has read its own entries; the keys each
            // level reads must match those GetObjectData writes.
            int iVersion = info.GetInt32("LineNotify_saveVersion");

            lineColor = (Color)info.GetValue("_lineColor", typeof(Color));
        }

        #endregion

        #region ISerialize Members

        /// <summary>
        /// Maintains performance when a form is serialized.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("LineNotify_saveVersion", CURRENT_SAVE_VERSION);
            info.AddValue("_lineColor", this.lineColor);
        }

        /// <summary>
        /// Returns whether all required elements were serialized.
        /// </summary>
        public override bool Serialize(XmlTextWriter w)
        {
            base.Serialize(w);
            Serializer.SerializeColor(this.lineColor, "LineColor", w);
            return true;
        }

        /// <summary>
        /// Returns whether all required elements were deserialized.
        /// </summary>
        public override bool Deserialize(XmlNodeReader r)
        {
            // The base method leaves the reader just after the Reason end element, and this loop
            // goes on reading from there to find LineColor.
            base.Deserialize(r);

            const bool readUnexpected = true;

            bool readintNext = readUnexpected;
            bool bREASONNext = false;
            bool bReadToEnd = false;

            if (r.IsEmptyElement)
                return true;

            // No end condition is set here, so the loop reads until Read returns false, which
            // consumes the rest of the reader.
            while (!bReadToEnd)
            {
                if (readintNext)
                {
                    if (!r.Read())
                        break;
                }
                else
                    readintNext = true;

                switch (r.NodeType)
                {
                    //==============

                    case XmlNodeType.Element:
                        if (r.Name.Equals("LineColor"))
                            bREASONNext = true;
                        break;

                    //==============
                    case XmlNodeType.Text:
                        if (bREASONNext)
                        {
                            this.lineColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        break;
                    //==============
                    case XmlNodeType.EndElement:
                        if (bREASONNext)
                        {
                            if (r.Name.Equals("LineColor"))
                            {
                                bREASONNext = false;
                            }
                        }
                        break;
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Gets or sets the color of the line.
        /// </summary>
        [DefaultValue(typeof(Color), "Red")]
        [FpDescription("pd:LineNotify_LineColor")]               
        public Color LineColor
        {
            get
            {
                return this.lineColor;
            }
            set
            {
                if (value != this.lineColor)
                {

                    // Only fully opaque colors are accepted; any alpha below 255 throws.
                    if (value.A < 255)
                    {
                        throw new ArgumentException(string.Format(global::SpreadResources.ResourceStrings2.GetString("Validator_ColorException"), "LineColor"));
                    }

                    this.lineColor = value;

                    OnPropertyChanged("LineColor");
                }
            }
        }

        /// <summary>
        /// Reserves a 3-pixel strip that ends 1 pixel above the bottom edge. For a 20-pixel-high
        /// cell at Y=0, the strip covers Y 16 to 18. Cells shorter than 5 pixels get no underline.
        /// </summary>
        Rectangle IValidateActionRenderer.GetRenderBounds(Rectangle a, float b, ValidateActionContext c)
        {
            if (a.Height < 5 || a.Width < 1)
                return Rectangle.Empty;

            Point l1 = new Point(a.Left, a.Bottom);
            Point l2 = new Point(a.Right, a.Bottom);
            l1.Offset(0, -4);
            l2.Offset(0, -4);

            return new Rectangle(l1.X, l1.Y, a.Width, 3);
            
        }
        void IValidateActionRenderer.Render(Graphics g, Rectangle a, float b, ValidateActionContext c)
        {
            if (a.IsEmpty)
                return;            

            // The drawing lines sit at Bottom-3, Bottom-2 and Bottom-1, inside the strip from
            // GetRenderBounds.
            Point l1 = new Point(a.Left, a.Bottom);
            Point l2 = new Point(a.Right, a.Bottom);
            l1.Offset(0, -2);
            l2.Offset(0, -2);           
            using(Pen p = new Pen(this.LineColor))
            {
                // The outer lines use a 1-on, 3-off dash and the middle line a 1-on, 1-off dash,
                // with the x offsets set to stagger the dots. Dash lengths are scaled by the pen
                // width, which is 1.
                p.DashPattern = new float[] { 1f, 3f };
                g.DrawLine(p, (l1.X), (l1.Y - 1), (l2.X), (l2.Y - 1));
                g.DrawLine(p, (l1.X + 2), (l1.Y + 1), (l2.X), (l2.Y + 1));
                p.DashPattern = new float[] { 1f, 1f };
                g.DrawLine(p, (l1.X + 1), (l1.Y), (l2.X), (l2.Y));
            }
        }

        internal override ValidateActionState CreateActionState(ValidateActionContext a)
        {
            return new ValidateActionState { Action = this, ValidationContext = a, Kind = Format2.Format1 };
        }

        /// <summary>
        /// Returns a copy of this action.
        /// </summary>
        public override ValidateActionBase Clone()
        {
            LineNotify a = base.Clone() as LineNotify;
            a.lineColor = this.lineColor;
            return a;
        }
        private class LineNotifyConverter : global::InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext a, System.Globalization.CultureInfo b, object c, Type d)
            {
                if (d == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                {
                    LineNotify o = (LineNotify)c;
                    // The designer emits a call to the parameterless constructor with no further
                    // arguments. LineColor has to be emitted as a separate property assignment if
                    // it differs from the default.
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(o.GetType().GetConstructor(new Type[] { }), null, false);
                }

                return base.ConvertTo(a, b, c, d);
            }
        }
    }
}
