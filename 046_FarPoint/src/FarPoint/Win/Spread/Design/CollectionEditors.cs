/*
 * Design-time collection editors for the spreadsheet designer. MultipleTypeEditor extends the
 * standard collection editor in three ways: its form's property grid shows help and a toolbar, its
 * add list offers four print rule types, and edits to a PrintInfo's SmartPrintRules are reported
 * as component changes unless the dialog was cancelled. CustomLinkAreaEditor converts a LinkArea
 * array into editable wrapper objects, lets an array editor work on them, and then converts the
 * result back.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design.Serialization;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Design;

namespace FarPoint.Win.Spread.Design
{
    internal class MultipleTypeEditor : CollectionEditor
    {
        private bool isdirty;
        private bool canceled;
        public MultipleTypeEditor(Type type)
            : base(type)
        {
        }

        /// <summary>
        /// Finds the property grid inside the base form so that help and the toolbar can be shown
        /// and value edits recorded.
        /// </summary>
        protected override CollectionForm CreateCollectionForm()
        { 
            CollectionForm cf = base.CreateCollectionForm();
            PropertyGrid pg = this.GetPropertyGrid(cf);
            if (pg != null)
            {
                pg.HelpVisible = true;
                pg.ToolbarVisible = true;
                pg.PropertyValueChanged += new PropertyValueChangedEventHandler(MultipleTypeEditor_PropertyValueChanged);
            }
            return cf;
        }
                
        /// <summary>
        /// For a PrintInfo's SmartPrintRules property, a change notification is raised only when
        /// the dialog was not cancelled and the context yields a SheetView.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            this.isdirty = true;
            object retval = base.EditValue(context, provider, value);
            if (context != null && context.Instance is PrintInfo)
            {
                if (context.PropertyDescriptor.Name == "SmartPrintRules")
                {
                    // Reflection reads a public property named Component from the context object's
                    // runtime type, and the result is cast to SheetView.
                    SheetView sheet = (SheetView)context.GetType().GetProperty("Component").GetValue(context, null);

                    if (this.isdirty && !this.canceled && sheet != null)
                    {
                        context.OnComponentChanged();
                    }
                }
            }
            // Cleared after each edit so that a cancel does not suppress the notification for the
            // next edit.
            this.canceled = false;
            return retval;
        }

        private void MultipleTypeEditor_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            this.isdirty = true;
        }

        /// <summary>
        /// Depth-first search of the child controls that returns the first PropertyGrid found, or
        /// null if there is none.
        /// </summary>
        private PropertyGrid GetPropertyGrid(Control ctl)
        {
            foreach (Control innerCtl in ctl.Controls)
            {
                if (innerCtl is PropertyGrid)
                {
                    return (PropertyGrid)innerCtl;
                }
                else if (innerCtl.Controls.Count > 0)
                {
                    Control returnCtl = this.GetPropertyGrid(innerCtl);
                    if (returnCtl != null)
                    {
                        return (PropertyGrid)returnCtl;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Records the cancel so that EditValue skips OnComponentChanged.
        /// </summary>
        protected override void CancelChanges()
        {
            base.CancelChanges();
            this.canceled = true;
        }
        

        protected override object CreateInstance(Type itemType)
        {
            this.isdirty = true;
            return base.CreateInstance(itemType);
        }

        protected override void DestroyInstance(object instance)
        {
            this.isdirty = true;
            base.DestroyInstance(instance);
        }
        
        /// <summary>
        /// Help lookup uses the full name of the edited collection type.
        /// </summary>
        protected override string HelpTopic 
        {
            get
            {
                return base.CollectionType.FullName;
            }
        }

        /// <summary>
        /// These four rule types are the entries offered when adding an item.
        /// </summary>
        protected override Type[] CreateNewItemTypes()
        {
            Type[] newItemTypes = new Type[] { 
                typeof(BestFitColumnRule),
                typeof(LandscapeRule),
                typeof(ScaleRule),
                typeof(SmartPaperRule) };
            return newItemTypes;
        }
    }

    internal class SmartPrintRulesCollectionEditor : MultipleTypeEditor
    {
        public SmartPrintRulesCollectionEditor(Type type)
            : base(type)
        {
        }
    }
    internal class CustomLinkAreaEditor : ArrayEditor
    {

        /// <summary>
        /// Mutable class with settable Start and Length that stands in for LinkArea, so the array
        /// editor can create and edit its elements.
        /// </summary>
        private class innerLinkArea
        {
            private int start;
            private int length;

            [DisplayName("Start")]
            public int Start
            {
                get { return start; }
                set {start = value; }
            }

            [DisplayName("Length")]
            public int Length
            {
                get { return length; }
                set { length = value; }
            }
            
            public innerLinkArea() { }
            
            public innerLinkArea(int start, int length)
            {
                this.start = start;
                this.length = length;
            }
            
            /// <summary>
            /// Shown as the item label, so Start 3 and Length 5 display as "3,5".
            /// </summary>
            public override string ToString()
            {
                return start.ToString() + "," + length.ToString();
            }            
        }

        /// <summary>
        /// The passed type is ignored, and the base editor always edits an innerLinkArea array.
        /// </summary>
        public CustomLinkAreaEditor(Type type)
            : base(typeof(innerLinkArea[]))
        {
        }

        protected override CollectionForm CreateCollectionForm()
        {
            CollectionForm collform = base.CreateCollectionForm();
            // Replaces the title text before the first space with "LinkArea", so a title such as
            // "X Collection Editor" becomes "LinkArea Collection Editor".
            int i = collform.Text.IndexOf(' ');
            collform.Text = "LinkArea" + collform.Text.Substring(i);
            return collform;
        }

        public override object EditValue(ITypeDescriptorContext context,
           IServiceProvider provider, object value)
        {
            // A null value stays null on the way in, and a null result from the base editor comes
            // back as null.
            LinkArea[] linkarea = (LinkArea[])value;
            innerLinkArea[] inner = null;
            object retval;
            if (linkarea != null)
            {
                inner = new innerLinkArea[linkarea.Length];
                for (int i = 0; i < inner.Length; i++)
                {
                    inner[i] = new innerLinkArea(linkarea[i].Start, linkarea[i].Length);
                }
            }
            // The base editor edits wrapper copies, and the result is rebuilt as a new LinkArea
            // array, so {(2,4)} goes in as one wrapper and comes back as LinkArea(2,4).
            retval = base.EditValue(context, provider, inner);
            inner = (innerLinkArea[])retval;
            linkarea = null;
            if (inner != null)
            {
                linkarea = new LinkArea[inner.Length];
                for (int i = 0; i < inner.Length; i++)
                {
                    linkarea[i] = new LinkArea(inner[i].Start, inner[i].Length);
                }
            }
            return linkarea;
        }
    }
}
