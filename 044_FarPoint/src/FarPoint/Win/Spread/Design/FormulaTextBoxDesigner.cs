/*
 * Designer support for the formula text box. A newly dropped box starts with empty Text. The
 * smart-tag panel offers one Spread property that attaches the box to a RalraNo, detaches it, or
 * moves it from one RalraNo to another, with component-change notifications raised around each
 * change.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Collections;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

namespace FarPoint.Win.Spread.Design
{
	internal class FormulaTextBoxDesigner : ControlDesigner
	{
		public FormulaTextBoxDesigner()
		{
			this.AutoResizeHandles = true;
		}

		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			base.InitializeNewComponent(defaultValues);
			PropertyDescriptor textProperty = TypeDescriptor.GetProperties(this.Component)["Text"];
			// Text is cleared only when it is a writable, browsable string property; otherwise the
			// value left by base initialization is kept.
			if ((textProperty != null) && (textProperty.PropertyType == typeof(string))
				&& !textProperty.IsReadOnly && textProperty.IsBrowsable)
			{
				textProperty.SetValue(this.Component, "");
			}
		}

		public override DesignerActionListCollection ActionLists
		{
			get {
				DesignerActionListCollection actionLists = new DesignerActionListCollection();
                actionLists.Add(new FormulaTextBoxDesignerActionList(this.Component));
				return actionLists;
			}
		}
	}

    internal class FormulaTextBoxDesignerActionList : DesignerActionList
    {
        public RalraNo Spread
        {
            get
            {
                return Owner.Spread;
            }
            set
            {
                // The change service must be available. OnComponentChanging and OnComponentChanged
                // bracket the attach or detach so the host records the edit.
                IComponentChangeService changeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
                changeService.OnComponentChanging(Component, null);
                if (value == null)
                {
                    Owner.Detach();
                }
                else
                {
                    // An attached box is detached before it is attached to the new spread, so this
                    // setter never leaves it attached to two.
                    if (Owner.Spread != null)
                    {
                        Owner.Detach();
                    }
                    Owner.Attach(value);
                }

                changeService.OnComponentChanged(Component, null, null, null);
            }
        }

        private FormulaTextBox Owner
        {
            get
            {
                return (FormulaTextBox)Component;
            }
        }

        public FormulaTextBoxDesignerActionList(IComponent component)
            : base(component)
        {
        }

        public override DesignerActionItemCollection GetSortedActionItems()
        {
            DesignerActionItemCollection items = new DesignerActionItemCollection();
            string label = FarPoint.Win.Spread.DesignTime.Description.FormulaTextBoxDesignerActionList_AttachTo;
            // The name "Spread" must match this class's public property, which the action panel
            // reads and writes by name.
            items.Add(new DesignerActionPropertyItem("Spread", label));
            return items;
        }
    }


    
}
