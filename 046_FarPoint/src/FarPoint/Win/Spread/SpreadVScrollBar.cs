using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.ComponentModel.Design.Serialization;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    [ToolboxItem(false), Serializable]
    [DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, version=19.1.20264.0,Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [System.ComponentModel.TypeConverter(typeof(ScrollBarTypeConverter))]
    public class SpreadVScrollBar : FpVerticalScrollBar
    {
        /// <summary>
        /// StandardClick is turned off, and the default buttons are cloned so that this bar owns
        /// its own collection.
        /// </summary>
        public SpreadVScrollBar()
        {
            SetStyle(ControlStyles.StandardClick, false);
            Buttons = (FpScrollBarButtonCollection)FpScrollBarButtonCollection.DefaultSet.Clone();
        }

        /// <summary>
        /// Deserialization constructor is declared if GetObjectData overrides Serialization or SecurityPermission demand is set
        /// </summary>
        protected SpreadVScrollBar(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Create a vertical scroll bar with a specified set of buttons
        /// </summary>
        /// <param name="buttons">The buttons to create this scroll bar with</param>
        public SpreadVScrollBar(FpScrollBarButtonCollection buttons)
        {
            Buttons = buttons;
        }

        /// <summary>
        /// Uses the same rule as the horizontal bar, so both bars treat mouse input the same way in
        /// design or edit mode.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (SpreadHScrollBar.IsSpreadMouseMessage(base.Parent, ref m))
            {
                DefWndProc(ref m);
                return;
            }
            base.WndProc(ref m);
        }

    }
}
