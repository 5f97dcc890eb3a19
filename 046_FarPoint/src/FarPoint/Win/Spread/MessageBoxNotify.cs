/*
 * Holds the message, caption and icon to show when a cell fails validation, and on an invalid
 * result queues itself as a pending action on the validation context instead of acting at once.
 * The three settings persist in two ways: binary serialization through the SerializationInfo
 * constructor and GetObjectData, and XML through Serialize and Deserialize, where XML writes only
 * values that differ from their defaults. Clone copies the settings onto the base clone, and the
 * nested converter lets a designer rebuild the object from its parameterless constructor.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ComponentModel.Design.Serialization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// This class is classified as a NOTIFIER as part of the validation enhancements in version 3.0.
    /// This class displays a message box when an error occurs. MessageBoxNotify allows you
    /// to customize the message, the caption and the icon of the message box.
    /// </summary>
    [System.Serializable()]
    [ToolboxBitmap(typeof(FarPoint.Win.Spread.RalraNo), "MessageBoxNotify.png")]
    [ToolboxItem(false)]
    [TypeConverter(typeof(MessageBoxNotifyConverter))]
    public class MessageBoxNotify : ValidateActionBase
    {
        #region Class implementation

        /// <summary>
        /// An empty message, an empty caption and MessageBoxIcon.None are the defaults; Serialize
        /// skips exactly these values, so a field whose XML element is absent keeps its default
        /// after Deserialize.
        /// </summary>
        private string _msg = "";
        private string _caption = "";
        private MessageBoxIcon _icon = MessageBoxIcon.None;
        private const int SaveVersion = 1;

        public MessageBoxNotify()
        {
        }

        /// <summary>
        /// The base constructor reads the base class's entries first; the keys read here must match
        /// the ones GetObjectData writes.
        /// </summary>
        public MessageBoxNotify(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            int saveVersion = info.GetInt32("MessageBoxNotify_saveVersion"); // in message box we wirte message, caption, and type

            // read message from stream
            _msg = (string)info.GetValue("_msg", typeof(string));

            // read caption from stream
            _caption = (string)info.GetValue("_caption", typeof(string));

            // read type from stream
            _icon = (MessageBoxIcon)info.GetValue("_icon", typeof(MessageBoxIcon));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base data goes in first, then the version marker and this class's three fields,
            // under the keys the serialization constructor reads back.
            base.GetObjectData(info, context);

            info.AddValue("MessageBoxNotify_saveVersion", SaveVersion);

            // write message to stream
            info.AddValue("_msg", _msg);

            // write caption to stream
            info.AddValue("_caption", _caption);

            // write type to stream
            info.AddValue("_icon", _icon);
        }

        public override bool Serialize(System.Xml.XmlTextWriter w)
        {
            base.Serialize(w);

            // Each value is written only when it differs from its default, so a fresh instance
            // adds nothing beyond the base output.
            if (!string.IsNullOrEmpty(_msg))
                w.WriteElementString("Msg", _msg);
            if (!string.IsNullOrEmpty(_caption))
                w.WriteElementString("Caption", _caption);
            if (_icon != MessageBoxIcon.None)
                Serializer.SerializeEnum(_icon, "MessageBoxIcon", w);

            return true;
        }

        public override bool Deserialize(System.Xml.XmlNodeReader r)
        {
            base.Deserialize(r);
            // Each income flag is raised on its start element, routes the next text node into its
            // field, and is cleared on the matching end element. For example, <Msg>Bad</Msg>
            // raises incomeMsg, stores "Bad" in _msg, then lowers the flag.
            bool more = true;
            bool incomeMsg = false;
            bool incomeCaption = false;
            bool incomeIcon = false;

            // An empty element has no children to read, so every field keeps its current value
            // once the base data is read.
            if (r.IsEmptyElement)
                return true;

            while (more && r.Read())
            {
                switch (r.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        if (r.Name.Equals("Msg"))
                            incomeMsg = true;
                        else if (r.Name.Equals("Caption"))
                            incomeCaption = true;
                        else if (r.Name.Equals("MessageBoxIcon"))
                            incomeIcon = true;
                        break;
                    case System.Xml.XmlNodeType.Text:
                        if (incomeMsg == true)
                            _msg = r.Value;
                        else if (incomeCaption == true)
                            _caption = r.Value;
                        else if (incomeIcon == true)
                            _icon = (MessageBoxIcon)Serializer.DeserializeEnumValue(r.Value, typeof(MessageBoxIcon));
                        break;
                    case System.Xml.XmlNodeType.EndElement:
                        if (incomeMsg == true && r.Name.Equals("Msg"))
                            incomeMsg = false;
                        else if (incomeCaption == true && r.Name.Equals("Caption"))
                            incomeCaption = false;
                        else if (incomeIcon == true)
                            if (r.Name.Equals("MessageBoxIcon"))
                                incomeIcon = false;
                        break;
                }
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Does nothing on a valid result, a null context, a context with no sheetView, or a sheet
        /// with no SpreadViews.
        /// </summary>
        protected override void DoAction(ValidateActionContext context)
        {
            // Do nothing if context's valid
            if (context != null && !context.IsValid && context.sheetView != null && context.sheetView.SpreadViews.Count > 0)
            {
                // The box is not shown here: this action and its context are wrapped in a
                // ValidateActionState and handed to context.AddPendingAction.
                ValidateActionState state = new ValidateActionState();
                state.Action = this;
                state.ValidationContext = context;
                state.Kind = Format2.Format0;
                context.AddPendingAction(state);
            }
        }

        /// <summary>
        /// This sets a message string to display in the message box.
        /// </summary>
        [DefaultValue("")]
        [FpDescription("pd:MessageBoxNotify_Message")]
        public string Message
        {
            get { return _msg; }
            set { _msg = value; }
        }

        /// <summary>
        /// This sets a caption string of the message box.
        /// </summary>
        [DefaultValue("")]
        [FpDescription("pd:MessageBoxNotify_Caption")]
        public string Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }

        /// <summary>
        /// This sets a icon of the message box. Total 8 icons are available for the message box.
        /// </summary>
        [DefaultValue(MessageBoxIcon.None)]
        [TypeConverter(typeof(MessageBoxIconConverter))]
        [FpDescription("pd:MessageBoxNotify_Icon")]
        public MessageBoxIcon Icon
        {
            get { return _icon; }
            set
            {
                // Only named MessageBoxIcon members pass; an arbitrary cast such as
                // (MessageBoxIcon)5 raises InvalidEnumArgumentException and leaves the old icon in
                // place.
                if (!Enum.IsDefined(typeof(MessageBoxIcon), value))
                {
                    throw new InvalidEnumArgumentException("Icon", Convert.ToInt32(value), typeof(MessageBoxIcon));
                }
                _icon = value;
            }
        }

        public override ValidateActionBase Clone()
        {
            // The base clone is cast back to this type and then given the message, caption and
            // icon, so the copy matches this instance.
            MessageBoxNotify action = base.Clone() as MessageBoxNotify;
            action._caption = this._caption;
            action._icon = this._icon;
            action._msg = this._msg;
            return action;
        }

        private class MessageBoxNotifyConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                // For the designer, the object is described by its parameterless constructor with
                // no arguments; isComplete is false, so property values must be emitted
                // separately.
                if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                {
                    MessageBoxNotify item = (MessageBoxNotify)value;
                    System.Reflection.ConstructorInfo ci = item.GetType().GetConstructor(new Type[] { });
                    return new InstanceDescriptor(ci, null, false);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
