using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Displays a FarPoint.Win.Spread.ToolTipAssistant on a validated cell.
    /// </summary>
    [ToolboxBitmap(typeof(FarPoint.Win.Spread.RalraNo), "TipNotify.png")]
    [ToolboxItem(false)]
    [DefaultProperty("ToolTipIcon")]
    [Serializable]
    [TypeConverter(typeof(TipNotify.TipNotifyConverter))]
    public class TipNotify : ValidateActionBase
    {
        /// <summary>
        /// Written as TipNotify_saveVersion by GetObjectData; the deserialization constructor reads
        /// it but does not branch on it yet.
        /// </summary>
        private const int major_version = 1;
        private ToolTipIcon _icon;
        /// <summary>
        /// 5000 ms is the default span; Serialize omits the Span element when the value equals it,
        /// so both must change together.
        /// </summary>
        private int _span = 5000;
        private string _tipText = string.Empty;
        private string _tipTitle = string.Empty;
        private ToolTipAssistant _tip;

        /// <summary>
        /// Constructs an object of TipNotify.
        /// </summary>
        public TipNotify() { }

        /// <summary>
        /// Constructs an object of TipNotify using serialization.
        /// </summary>
        /// <param name="info">Specifies the object containing the serialized data.</param>
        /// <param name="context">A StreamingContext containing the context information.</param>
        public TipNotify(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Deserialize
            int sVersion = info.GetInt32("TipNotify_saveVersion");
            // Keys must match the names written in GetObjectData exactly, or GetValue throws
            // SerializationException.
            _icon = (ToolTipIcon)info.GetValue("_icon", typeof(ToolTipIcon));
            _span = (int)info.GetValue("_span", typeof(int));
            _tipText = (string)info.GetValue("_tipText", typeof(string));
            _tipTitle = (string)info.GetValue("_tipTitle", typeof(string));
        }

        /// <summary>
        /// Gets the object data for an instance of TipNotify.
        /// </summary>
        /// <param name="info">Contains the information required to serialize the TipNotify object.</param>
        /// <param name="context">Describes the source and destination of the object serialized.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base data is written first so the base deserialization constructor can read its own
            // keys before these.
            base.GetObjectData(info, context);
            // Serialize
            info.AddValue("TipNotify_saveVersion", major_version);
            info.AddValue("_icon", _icon);
            info.AddValue("_span", _span);
            info.AddValue("_tipText", _tipText);
            info.AddValue("_tipTitle", _tipTitle);
        }

        /// <summary>
        /// Writes out the settings of an instance of TipNotify.
        /// </summary>
        /// <param name="w">The XmlTextWriter used for the output.</param>
        /// <returns>A bool indicating the success of the serialization operation.</returns>
        public override bool Serialize(XmlTextWriter w)
        {
            base.Serialize(w);
            // Only non-default values are written; Deserialize leaves missing elements at the
            // field initializers, so omitted values round-trip as defaults.
            if ((this._icon) != default(ToolTipIcon))
            {
                Serializer.SerializeEnum(this._icon, "ToolTipIcon", w);
            }
            if ((this._span) != 5000)
            {
                w.WriteElementString("Span", this._span.ToString(CultureInfo.InvariantCulture));
            }
            if (!(string.IsNullOrEmpty(this._tipText)))
            {
                w.WriteElementString("TipText", this._tipText);
            }
            if (!(string.IsNullOrEmpty(this._tipTitle)))
            {
                w.WriteElementString("TipTitle", this._tipTitle);
            }
            return true;
        }

        /// <summary>
        /// Reads in the settings for an instance of TipNotify and assigns them to the current instance.
        /// </summary>
        /// <param name="r">The XmlNodeReader used to read in the settings.</param>
        /// <returns>A bool indicating the success of the deserialization operation.</returns>
        public override bool Deserialize(XmlNodeReader r)
        {
            base.Deserialize(r);
            // bContinue is always true here, so every pass reads the next node.
            bool bContinue = true;
            bool bIcon = false;
            bool bText = false;
            bool bTitle = false;
            bool bDuration = false;
            // An empty element has no children; reading on would consume sibling nodes belonging
            // to the caller.
            if (r.IsEmptyElement)
            {
                return true;
            }
            // The loop ends only when the reader runs out of nodes, so it reads past this
            // element's end tag.
            while (true)
            {
                if (bContinue)
                {
                    if (!(r.Read()))
                    {
                        break;
                    }
                }
                else
                {
                    bContinue = true;
                }
                // Element nodes set a flag, the following Text node fills the field and the
                // matching EndElement clears the flag.
                switch (r.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        if (r.Name.Equals("ToolTipIcon"))
                        {
                            bIcon = true;
                        }
                        else if (r.Name.Equals("TipText"))
                        {
                            bText = true;
                        }
                        else if (r.Name.Equals("TipTitle"))
                        {
                            bTitle = true;
                        }
                        else if (r.Name.Equals("Span"))
                        {
                            bDuration = true;
                        }
                        break;
                    case System.Xml.XmlNodeType.Text:
                        if (bIcon)
                        {
                            this._icon = (ToolTipIcon)Serializer.DeserializeEnumValue(r.Value, typeof(ToolTipIcon));
                        }
                        else if (bText)
                        {
                            this._tipText = r.Value;
                        }
                        else if (bTitle)
                        {
                            this._tipTitle = r.Value;

                        }
                        else if (bDuration)
                        {
                            // A non-integer Span value throws FormatException, and XmlConvert
                            // bypasses the ToolTipSpan setter, so a negative value is not
                            // rejected.
                            this._span = XmlConvert.ToInt32(r.Value);

                        }
                        break;
                    case System.Xml.XmlNodeType.EndElement:
                        if (bIcon && r.Name.Equals("ToolTipIcon"))
                        {
                            bIcon = false;
                        }
                        else if (bText && r.Name.Equals("TipText"))
                        {
                            bText = false;
                        }
                        else if (bTitle && r.Name.Equals("TipTitle"))
                        {
                            bTitle = false;
                        }
                        else if ((bDuration
                                                && r.Name.Equals("Span")))
                        {
                            bDuration = false;
                        }
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Gets or sets the icon to display next to the tip text.
        /// </summary>
        /// <value>Nothing, Info, Warning or Error</value>
        /// <returns>A valid value of the System.Windows.Forms.ToolTipIcon enumeration.</returns>
        [FpDescription("pd:TipNotify_ToolTipIcon")]
        [DefaultValue(typeof(ToolTipIcon), "None")]
        public ToolTipIcon ToolTipIcon
        {
            get
            {
                return this._icon;
            }
            set
            {
                // IsDefined rejects out-of-range casts such as (ToolTipIcon)99, which the compiler
                // would otherwise accept.
                if (!(Enum.IsDefined(typeof(ToolTipIcon), value)))
                {

                    throw new System.ComponentModel.InvalidEnumArgumentException("ToolTipIcon", Convert.ToInt32(value), typeof(ToolTipIcon));
                }
                if (value != this._icon)
                {
                    this._icon = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the delay time of the tip, in milliseconds.
        /// </summary>
        /// <returns>An System.Int32 value of the elapsed time.</returns>
        [FpDescription("pd:TipNotify_ToolTipSpan")]
        [DefaultValue(5000)]
        public int ToolTipSpan
        {
            get
            {
                return this._span;
            }
            set
            {
                // Zero is allowed here; ApplyToAssistant treats 0 as the 5000 ms default.
                if ((value < 0))
                {
                    throw new ArgumentOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("Validator_ArgumentMustBeRange"), "ToolTipSpan", value, 0, int.MaxValue));
                }
                this._span = value;
            }
        }

        /// <summary>
        /// Gets or sets the text display as a tip.
        /// </summary>
        /// <returns>A string of text.</returns>
        [FpDescription("pd:TipNotify_ToolTipText")]
        [DefaultValue("")]
        public string ToolTipText
        {
            get
            {
                return this._tipText;
            }
            set
            {
                if (value != this._tipText)
                {
                    this._tipText = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the title text of the tip
        /// </summary>
        /// <returns>A System.String value for the tip's title text.</returns>
        [FpDescription("pd:TipNotify_ToolTipTitle")]
        [DefaultValue("")]
        public string ToolTipTitle
        {
            get
            {
                return _tipTitle;
            }
            set
            {
                if (value != _tipTitle)
                {
                    _tipTitle = value;
                }
            }
        }

        internal ToolTipAssistant InternalTip
        {
            get
            {
                return this._tip;
            }
            set
            {
                if ((this._tip != value))
                {
                    this._tip = value;
                }
            }
        }

        /// <summary>
        /// Queues the tip for an invalid cell, or hides the tip when the value is valid.
        /// </summary>
        /// <param name="context">The TipNotify's context.</param>
        protected override void DoAction(ValidateActionContext context)
        {
            // Only a non-null context that failed validation shows the tip; a valid result or a
            // null context hides any active tip.
            if (!((context == null))
                        && !(context.IsValid))
            {
                if (this.InternalTip == null)
                {
                    this.InternalTip = new ToolTipAssistant();
                }
                // Hiding first means a previous tip does not remain visible while the new one
                // waits in the pending queue.
                if (this.InternalTip.Active)
                {
                    this.InternalTip.Hide();
                }
                // Without a sheet that has at least one view there is nowhere to show the tip, so
                // the action is not queued.
                if (!((context.sheetView == null))
                            && !(context.sheetView.SpreadViews.Count <= 0))
                {
                    ValidateActionState delayAction = new ValidateActionState
                    {
                        Action = this,
                        ValidationContext = context,
                        Kind = Format2.Format0
                    };
                    // The tip is only queued here; ApplyToAssistant runs later with the text to
                    // show.
                    context.AddPendingAction(delayAction);
                    return;
                }
            }
            else if (!((this.InternalTip == null))
                        && this.InternalTip.Active)
            {
                this.InternalTip.Hide();
            }
        }

        /// <summary>
        /// Creates a ValidateActionBase whose attributes are equal to an existing validator.
        /// </summary>
        /// <returns>A new ValidateActionBase with identical attributes as the calling validate action.</returns>
        public override ValidateActionBase Clone()
        {
            // Relies on base.Clone producing a TipNotify; if it does not, tmp is null and the next
            // line throws. InternalTip is not copied, so the clone builds its own assistant.
            TipNotify tmp = base.Clone() as TipNotify;
            tmp._icon = this._icon;
            tmp._span = this._span;
            tmp._tipText = this._tipText;
            tmp._tipTitle = this._tipTitle;
            return tmp;
        }

        /// <summary>
        /// Expects InternalTip to be set, which DoAction does before queuing; otherwise tip is null
        /// and the next line throws.
        /// </summary>
        internal void ApplyToAssistant(TipNotify tipNotify, string tipText)
        {
            ToolTipAssistant tip = tipNotify.InternalTip;
            tip.ToolTipTitle = tipNotify.ToolTipTitle;
            tip.Icon = tipNotify.ToolTipIcon;
            // A span of 0 is replaced with 5000 ms; for example, 0 gives 5000 and 3000 stays 3000.
            tip.ToolTipSpan = (tipNotify.ToolTipSpan == 0) ? 5000 : tipNotify.ToolTipSpan;
            tip.ToolTipText = tipText;
        }

        /// <summary>
        /// Makes designer code serialization emit a call to the parameterless constructor; the
        /// property values are then written separately.
        /// </summary>
        private class TipNotifyConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(
                            ITypeDescriptorContext context,
                            System.Globalization.CultureInfo culture,
                            object value,
                            Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    TipNotify t = (TipNotify)value;
                    ConstructorInfo ctor = t.GetType().GetConstructor(Type.EmptyTypes);
                    // The false flag marks the descriptor as incomplete, so the designer also
                    // writes the remaining properties.
                    return new InstanceDescriptor(ctor, null, false);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
