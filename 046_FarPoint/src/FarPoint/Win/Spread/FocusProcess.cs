using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using FarPoint.Win.Spread.CellType;
using System.Runtime.Serialization;
using System.ComponentModel.Design.Serialization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// This class is classified as a PROCESS as part of the validation enhancements in version 3.0.
    /// This class represents a process that will prevent the cell from losing focus when an error occurs in a cell validator.
    /// </summary>
    [System.Serializable()]
    [DefaultProperty("PreventFocusLeave ")]
    [ToolboxBitmap(typeof(FarPoint.Win.Spread.RalraNo), "FocusProcess.png")]
    [ToolboxItem(false)]
    [TypeConverter(typeof(FocusProcessConverter))]
    public class FocusProcess : ValidateActionBase
    {
        #region Class implementation

        /// <summary>
        /// True by default, so an invalid cell keeps focus unless this is set to false.
        /// </summary>
        private bool _preventFocusLeave = true;
        private const int SaveVersion = 1;


        public FocusProcess()
        {
        }

        /// <summary>
        /// This constructor is not used by the designer converter, which always emits the
        /// parameterless constructor.
        /// </summary>
        public FocusProcess(bool preventFocusLeave)
        {
            _preventFocusLeave = preventFocusLeave;
        }

        public FocusProcess(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            int saveVersion = info.GetInt32("FocusProcess_saveVersion");

            _preventFocusLeave = (bool)info.GetValue("_preventFocusLeave", typeof(bool));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("FocusProcess_saveVersion", SaveVersion);

            info.AddValue("_preventFocusLeave", _preventFocusLeave);
        }

        public override bool Serialize(System.Xml.XmlTextWriter w)
        {
            base.Serialize(w);

            // Unlike the other actions, this always writes the element, even at the default value.
            w.WriteElementString("PreventFocusLeave", _preventFocusLeave.ToString(System.Globalization.CultureInfo.InvariantCulture));

            return true;
        }

        public override bool Deserialize(System.Xml.XmlNodeReader r)
        {
            base.Deserialize(r);
            bool more = true;
            bool future = false;

            if (r.IsEmptyElement)
                return true;

            while (more && r.Read())
            {
                switch (r.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        if (r.Name.Equals("PreventFocusLeave"))
                            future = true;
                        break;
                    case System.Xml.XmlNodeType.Text:
                        if (future == true)
                            _preventFocusLeave = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        break;
                    case System.Xml.XmlNodeType.EndElement:
                        if (future == true && r.Name.Equals("PreventFocusLeave"))
                            future = false;
                        break;
                }
            }

            return true;
        }

        #endregion

        protected override void DoAction(ValidateActionContext context)
        {
            // Do nothing if context's valid
            if (context != null && !context.IsValid)
            {
                // The context is only marked here; the calling code applies focus retention after
                // all actions have run.
                context.pending = true;
                context.focusRetained = PreventFocusLeave;
            }
        }

        /// <summary>
        /// This sets the value to prevent focus from moving away from the cell when there is a validation error. The default is true.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("pd:FocusProcess_PreventFocusLeave")]
        public bool PreventFocusLeave
        {
            get { return _preventFocusLeave; }
            set { _preventFocusLeave = value; }
        }

        public override ValidateActionBase Clone()
        {
            FocusProcess action = base.Clone() as FocusProcess;
            action._preventFocusLeave = this._preventFocusLeave;
            return action;
        }

        // This is a special type converter which will be associated with the FocusProcess class.
        private class FocusProcessConverter : InstanceDescriptorTypeConverter
        {
            // Overrides the ConvertTo method of TypeConverter.
            public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                {
                    FocusProcess item = (FocusProcess)value;
                    System.Reflection.ConstructorInfo ci = item.GetType().GetConstructor(new Type[] { });
                    return new InstanceDescriptor(ci, null, false);
                }
                // Pass unhandled cases to base class.
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
