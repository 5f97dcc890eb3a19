/*
 * Narrows the extender cell type to a TextBox editor: the Editor getter creates a TextBox on first
 * read, and the setter rejects any other editor type. GetEditorControl takes the container the
 * base class builds, fills its box with the cell value and widens it.
 */
using System;
using AjaxControlToolkit;
using System.ComponentModel;

namespace FarPoint.Web.Spread.Extender
{
    [Serializable]
    public class ExtenderCellType : ExtenderCellTypeBase
    {
        public ExtenderCellType()
        {
        }

        [FpDescriptionAttribute("ExtenderCellType.Editor")]
        override public System.Web.UI.WebControls.WebControl Editor
        {
            get
            {
                if (base.Editor == null)
                {
                    // Goes through this class's own setter, so the new TextBox passes the same
                    // type check as any assigned editor.
                    this.Editor = new System.Web.UI.WebControls.TextBox();
                }

                return base.Editor;
            }
            set
            {
                this.EnsureEditorTypeValid(typeof(System.Web.UI.WebControls.TextBox), value);
                base.Editor = value;
            }
        }

        public override System.Web.UI.Control GetEditorControl(string id, System.Web.UI.WebControls.TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
        {
            ExtenderContainer container = base.GetEditorControl(id, parent, style, margin, value, upperLevel) as ExtenderContainer;
            // The base returns null in design mode, in the web designer, or when no RalraNo
            // ancestor is found, and that null is passed on unchanged.
            if (container == null)
            {
                return null;
            }

            //the default is 50px, looks too small
            System.Web.UI.WebControls.TextBox tb = container.Editor as System.Web.UI.WebControls.TextBox;
            if (tb != null)
            {
                if (value != null)
                {
                    tb.Text = value.ToString();
                }
            
                //in ajax toolkit 3504, the outer div width is specified, so do the inner, otherwise, 
                //the outerdiv width won't change
                tb.Width = System.Web.UI.WebControls.Unit.Percentage(97);
            }

            return container;
        }
    }
}
