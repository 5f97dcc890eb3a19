/*
 * Designer support for the name box. A new instance gets empty Text and, unless its creation
 * supplied a Size, a height that fits its font plus its vertical margin. The smart-tag panel
 * exposes one Spread property that attaches the box to a RalraNo or detaches it, with
 * component-change notifications raised around the change.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread.Design
{
    internal class NameTextBoxDesigner : System.Windows.Forms.Design.ControlDesigner
    {
        public NameTextBoxDesigner()
        {
            this.AutoResizeHandles = true;
        }

        public override void InitializeNewComponent(IDictionary defaultValues)
        {
            base.InitializeNewComponent(defaultValues);

            PropertyDescriptor prop = TypeDescriptor.GetProperties(this.Component)["Text"];
            if (prop != null && (prop.PropertyType == typeof(string) && (!prop.IsReadOnly && prop.IsBrowsable)))
            {
                prop.SetValue(this.Component, "");
            }

            // This is the fallback height, used when the Font property cannot be read.
            int newHeight = Control.DefaultFont.Height;
            prop = TypeDescriptor.GetProperties(this.Component)["Font"];
            if (prop != null && (prop.PropertyType == typeof(System.Drawing.Font) && (!prop.IsReadOnly && prop.IsBrowsable)))
            {
                Font fnt = (Font)prop.GetValue(this.Component);
                newHeight = fnt.Height;
                NameBox txt = (NameBox)this.Component;
                // Margin.Vertical adds the top and bottom margins: a font height of 15 with
                // margins of 3 and 3 gives 21.
                newHeight += txt.Margin.Vertical;
            }
            prop = TypeDescriptor.GetProperties(this.Component)["Height"];
            if (prop != null && (prop.PropertyType == typeof(int) && !prop.IsReadOnly))
            {
                // A Size entry in the creation defaults takes precedence, so the computed height
                // is applied only when that entry is absent or no defaults were given.
                if (defaultValues == null || !defaultValues.Contains("Size"))
                {
                    prop.SetValue(this.Component, newHeight);
                }
            }
        }

        public override DesignerActionListCollection ActionLists
        {
            get
            {
                DesignerActionListCollection actionLists = new DesignerActionListCollection();
                actionLists.Add(new NameBoxDesignerActionList(this.Component));
                return actionLists;
            }
        }
    }
}

internal class NameBoxDesignerActionList : DesignerActionList
{
    public RalraNo Spread
    {
        get
        {
            return this.Owner.Spread;
        }
        set
        {
            // This follows the same sequence as the formula text box action list: the change
            // service must be present, and any existing attachment is dropped before a new one is
            // made.
            IComponentChangeService changeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
            changeService.OnComponentChanging(this.Component, null);
            if (value == null)
            {
                Owner.Detach();
            }
            else
            {
                if (Owner.Spread != null)
                {
                    Owner.Detach();
                }
                Owner.Attach(value);
            }

            changeService.OnComponentChanged(this.Component, null, null, null);
        }
    }

    private NameBox Owner
    {
        get
        {
            return (NameBox)this.Component;
        }
    }

    public NameBoxDesignerActionList(IComponent component)
        : base(component)
    {
    }

    public override DesignerActionItemCollection GetSortedActionItems()
    {
        DesignerActionItemCollection items = new DesignerActionItemCollection();
        // The label resource is shared with the formula text box action list, and "Spread" must
        // name this class's property.
        string label = FarPoint.Win.Spread.DesignTime.Description.FormulaTextBoxDesignerActionList_AttachTo;
        items.Add(new DesignerActionPropertyItem("Spread", label));
        return items;
    }
}
