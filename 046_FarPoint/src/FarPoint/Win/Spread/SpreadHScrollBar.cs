using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.ComponentModel.Design.Serialization;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    [ToolboxItem(false), Serializable]
    [DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [System.ComponentModel.TypeConverter(typeof(ScrollBarTypeConverter))]
    public class SpreadHScrollBar : FpHorizontalScrollBar
    {
        /// <summary>
        /// StandardClick is turned off so the control does not raise its own Click events, and a
        /// fresh clone of the default button set is used so that editing one bar's buttons never
        /// changes the shared default set.
        /// </summary>
        public SpreadHScrollBar()
        {
            SetStyle(ControlStyles.StandardClick, false);
            Buttons = (FpScrollBarButtonCollection)FpScrollBarButtonCollection.DefaultSet.Clone();
        }

        /// <summary>
        /// Deserialization constructor is declared if GetObjectData overrides Serialization or SecurityPermission demand is set
        /// </summary>
        protected SpreadHScrollBar(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Create a horizontal scroll bar with a specified set of buttons
        /// </summary>
        /// <param name="buttons">The buttons to create this scroll bar with</param>
        public SpreadHScrollBar(FpScrollBarButtonCollection buttons)
        {
            Buttons = buttons;
        }

        /// <summary>
        /// In design mode, or when the parent RalraNo allows annotation editing, mouse messages
        /// skip this bar's own handling and go straight to DefWndProc.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (IsSpreadMouseMessage(base.Parent, ref m))
            {
                DefWndProc(ref m);
                return;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Returns true only for mouse messages (0x0200 through 0x020A) when the parent is being
        /// designed, or when it is an RalraNo whose shape interaction is under way (past None and
        /// Disabled). A null parent always gives false.
        /// </summary>
        internal static bool IsSpreadMouseMessage(Control c, ref Message m)
        {
            if (c != null)
            {
                // Outside design mode, a parent that is not an RalraNo never diverts messages.
                if (c.Site == null || !c.Site.DesignMode)
                {
                    RalraNo spread = c as RalraNo;
                    if (spread == null || (int)spread.AnnotationHandler.CurrentInteraction < 2)
                    {
                        return false;
                    }
                }
                // This range runs from WM_MOUSEMOVE to WM_MOUSEWHEEL. Messages outside it, such as
                // keyboard and paint messages, always take the normal path.
                if (m.Msg >= 0x0200 && m.Msg <= 0x020a)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
