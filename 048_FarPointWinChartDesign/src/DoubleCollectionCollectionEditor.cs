/*
 * Collection editor for a DoubleCollectionCollection that supports cancel. GetItems clones each
 * inner collection into a snapshot once per session. CancelChanges sets a flag. EditValue then
 * empties the returned collection and refills it from the snapshot before clearing the snapshot
 * for the next session.
 */
using System;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// This class defines the UI visual editor for DoubleCollectionCollection.
    /// </summary>
    public class DoubleCollectionCollectionEditor : CollectionEditor
    {
        /// <summary>
        /// CollectionEditor constructor
        /// </summary>
        /// <param name="type">Collecttion type</param>
        public DoubleCollectionCollectionEditor(Type type)
            : base(type)
        {
        }
        /// <summary>
        /// CanSelectMultipleInstances
        /// </summary>
        protected override bool CanSelectMultipleInstances()
        {
            return false;
        }

        /// <summary>
        /// Holds the clones of the inner collections taken at the start of a session. Null means no
        /// session is in progress.
        /// </summary>
        DoubleCollectionCollection prevCollection;
        protected override object[] GetItems(object editValue)
        {
            // Only the first call in a session copies the items. Each inner collection is cloned,
            // so later edits to the originals do not change the snapshot.
            if (prevCollection == null)
            {
                prevCollection = new DoubleCollectionCollection();
                DoubleCollectionCollection val = editValue as DoubleCollectionCollection;
                foreach (DoubleCollection item in val)
                {

                    prevCollection.Add((DoubleCollection)item.Clone());
                }
            }
            return base.GetItems(editValue);
        }
        /// <summary>
        /// Raised by CancelChanges and consumed by EditValue once the dialog has returned.
        /// </summary>
        bool cancel = false;
        protected override void CancelChanges()
        {
            base.CancelChanges();
            cancel = true;
        }
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            object val = base.EditValue(context, provider, value);            
            if (cancel)
            {
                cancel = false;                
                DoubleCollectionCollection prevValue = val as DoubleCollectionCollection;                
                // The same outer instance that came back is emptied and refilled with the cloned
                // inner collections, so the cancelled edits are discarded in place.
                prevValue.Clear();
                foreach (DoubleCollection item in prevCollection)
                {
                    prevValue.Add(item);
                }
            }
            // Resetting here makes the next GetItems take a fresh snapshot.
            prevCollection = null;
            return val;
        }
    }
}
