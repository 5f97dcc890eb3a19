/*
 * Provides the designer's collection editor for a BevelCollection, with three kinds of new entry,
 * one of which stands for an empty (null) slot. GetItems wraps each Bevel in a BevelCollectionItem
 * and, on its first call in an edit session, keeps a clone of the collection. SetItems writes the
 * unwrapped values back into that same collection. CancelChanges raises a flag that EditValue
 * checks after the dialog closes; EditValue then refills the result from the clone and drops the
 * clone.
 */
using FarPoint.Win.Chart;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace FarPoint.Win.Chart.Design {

    public class BevelCollectionEditor : System.ComponentModel.Design.CollectionEditor {
        /// <summary>
        /// Marker type offered among the new-item choices; CreateInstance never builds one but
        /// turns a request for it into an item holding null.
        /// </summary>
        class Automatic : Bevel {
            public override float Height {
                get { return 0;}
            }

            public override float Width {
                get { return 0; }
            }
        }

        /// <summary>
        /// Wrapper listed in the editor so a null entry can still be selected and named; for
        /// example a collection of NoBevel and null shows items named "NoBevel" and "Automatic".
        /// </summary>
        class BevelCollectionItem {
            private Bevel itemValue;

            public BevelCollectionItem(Bevel value) {
                itemValue = value;
            }

            public Bevel Value {
                get { return itemValue; }
                set { itemValue = value; }
            }

            [System.ComponentModel.Browsable(false)]
            public string Name {
                get {
                    if (itemValue == null) {
                        return "Automatic";
                    }
                    else {
                        return itemValue.GetType().Name;
                    }
                }
            }
        }

        /// <summary>
        /// The three types offered for new items, returned in this order by CreateNewItemTypes.
        /// </summary>
        private Type[] types;
        /// <summary>
        /// Clone taken by the first GetItems of a session so a cancel can restore the entries;
        /// EditValue resets it to null.
        /// </summary>
        private BevelCollection newValue;
        /// <summary>
        /// Set by CancelChanges and cleared by EditValue; while set, EditValue rebuilds its result
        /// from newValue.
        /// </summary>
        private bool bChanged;

        public BevelCollectionEditor(Type type)
            : base(type) {
            types = new Type[] {typeof(Automatic), 
                                       typeof(NoBevel), 
                                       typeof(CircleBevel)                                       
                                      };
        }

        protected override Type[] CreateNewItemTypes() {
            return types;
        }

        protected override bool CanSelectMultipleInstances() {
            return false;
        }

        protected override object CreateInstance(Type itemType) {
            if (itemType == typeof(NoBevel)) {
                return new BevelCollectionItem(new NoBevel());
            }
            else if (itemType == typeof(CircleBevel)) {
                return new BevelCollectionItem(new CircleBevel());
            }
            else if (itemType == typeof(Automatic)) {
                return new BevelCollectionItem(null);
            }
            return base.CreateInstance(itemType);
        }

        protected override object[] GetItems(object editValue) {
            BevelCollection col = editValue as BevelCollection;
            if (col != null) {
                // Only the first call clones, so later calls in the same session keep the snapshot
                // of the original entries.
                if (newValue == null) {
                    newValue = col.Clone() as BevelCollection;
                }

                ArrayList list = new ArrayList();
                foreach (Bevel b in col) {
                    list.Add(new BevelCollectionItem(b));
                }
                object[] items = new object[list.Count];
                list.CopyTo(items, 0);
                return items;
            }
            return new object[0];
        }

        /// <summary>
        /// Clears the edited collection and adds each wrapper's Value back in order, nulls
        /// included; each element of value is taken as a BevelCollectionItem, and a
        /// non-BevelCollection edit value returns null.
        /// </summary>
        protected override object SetItems(object editValue, object[] value) {
            BevelCollection col = editValue as BevelCollection;
            if (col != null) {
                col.Clear();
                for (int i = 0; i < value.Length; i++) {
                    BevelCollectionItem item = value[i] as BevelCollectionItem;
                    col.Add(item.Value);
                }
            }
            return col;
        }

        protected override void CancelChanges() {
            base.CancelChanges();
            bChanged = true;
        }

        protected override Type CreateCollectionItemType() {
            return typeof(BevelCollectionItem);
        }

        protected override CollectionForm CreateCollectionForm() {
            CollectionForm frm = base.CreateCollectionForm();
            frm.Text = typeof(Bevel).Name + DefaultResources.CollectionEditorText;
            return frm;
        }

        /// <summary>
        /// Edits the specified object value using the editor style provided by the System.Drawing.Design.UITypeEditor.GetEditStyle() method.
        /// </summary>
        /// <param name="context">An System.ComponentModel.ITypeDescriptorContext that indicates the context in which the type editor is invoked.</param>
        /// <param name="provider">An System.IServiceProvider that indicates the service provider from which to obtain service.</param>
        /// <param name="value">The object value to edit.</param>
        /// <returns>The new value of the object. If the value of the object hasn't changed, this method returns the same object it was passed in the value field.</returns>
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value) {
            // The base runs the collection form, and the collection it returns may already have
            // been changed in place through SetItems.
            BevelCollection col = base.EditValue(context, provider, value) as BevelCollection;

            if (bChanged) {
                bChanged = false;
                if (newValue != null) {
                    // With a snapshot, the result is emptied and refilled from it, or a new
                    // BevelCollection is made when the base returned none.
                    if (col == null) {
                        col = new BevelCollection();
                    }
                    else {
                        col.Clear();
                    }
                    foreach (Bevel b in newValue) {
                        col.Add(b);
                    }
                }
                else {
                    col = null;
                }
            }
            
            // Dropping the snapshot makes the next edit session clone a fresh copy.
            newValue = null;
            return col;
        }
    }
}
