/*
 * A Visual Studio collection editor for a DetachmentCollection of float values that lets the user
 * undo every change by cancelling the dialog. GetItems clones the incoming collection once per
 * edit session. CancelChanges, whether the base form calls it or the closing handler does, sets a
 * flag. When the dialog returns, EditValue uses that flag to refill the returned collection from
 * the clone. EditValue then drops the clone so the next session takes a fresh snapshot.
 */
using System;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// This class defines the UI visual editor for DetachmentCollection class.
    /// </summary>
    public class DetachmentCollectionEditor : CollectionEditor
    {
        /// <summary>
        /// Snapshot of the collection as it was when editing began. It stays null between sessions,
        /// and while null the next GetItems call takes a new one.
        /// </summary>
        DetachmentCollection prevCollection;
        /// <summary>
        /// Set by CancelChanges and read and reset by EditValue, so a cancel affects only the
        /// session in which it happened.
        /// </summary>
        bool cancel = false;

        /// <summary>
        /// DetachmentCollectionEditor constructor
        /// </summary>
        /// <param name="type">Collecttion type</param>
        public DetachmentCollectionEditor(Type type)
            : base(type)
        {
        }

        /// <summary>
        /// CreateCollectionItemType
        /// </summary>
        protected override Type CreateCollectionItemType()
        {
            // Items are plain floats, so the Add button inserts a new float value.
            return typeof(float);
        }



        /// <summary>
        /// CanSelectMultipleInstances
        /// </summary>
        protected override bool CanSelectMultipleInstances()
        {
            return false;
        }
        /// <summary>
        /// Titles the form from resources and hooks FormClosing, so that closing the window without
        /// OK also restores the snapshot.
        /// </summary>
        protected override CollectionForm CreateCollectionForm()
        {
            CollectionForm collectionForm = base.CreateCollectionForm();
            collectionForm.Text = DefaultResources.DetachmentCollectionEditor_Text;
            collectionForm.FormClosing += new FormClosingEventHandler(DetachmentCollectionEditor_FormClosing);
            return collectionForm;
        }

        void DetachmentCollectionEditor_FormClosing(object sender, FormClosingEventArgs e)
        {
            Form collectionForm = sender as Form;
            // Runs only when the user closes the form and its result is not OK, for example with
            // the title-bar close button. A close with OK, or one started by the system, keeps the
            // edits.
            if(collectionForm.DialogResult != DialogResult.OK && e.CloseReason == CloseReason.UserClosing)
            {
                CancelChanges();
            }
        }
        protected override object[] GetItems(object editValue)
        {
            DetachmentCollection collection = (DetachmentCollection)editValue;            
            // The check against prevCollection means only the first GetItems call of a session
            // clones, so later calls cannot overwrite the snapshot with already-edited items.
            if (collection != null && prevCollection == null)
            {
                prevCollection = collection.Clone() as DetachmentCollection;
            }
            return base.GetItems(editValue);
        }
        /// <summary>
        /// base.EditValue shows the dialog, and GetItems and CancelChanges run during it. Only
        /// after that call returns can the cancel flag be acted on.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            DetachmentCollection val = base.EditValue(context, provider, value) as DetachmentCollection;
            if (cancel)
            {
                cancel = false;
                // On cancel with a snapshot, the returned collection is cleared and refilled with
                // the original values, or a new collection is made if none came back. Without a
                // snapshot the result becomes null.
                if(prevCollection !=null)
                {
                    if(val == null)
                    {
                        val = new DetachmentCollection();
                        
                    }
                    else
                    {
                        val.Clear();
                    }
                    foreach (float color in prevCollection)
                    {
                        val.Add(color);
                    }
                }
                else
                {
                    val = null;
                }
                

            }

            // Clearing the snapshot here ends the session, so the next edit starts from the
            // then-current values.
            prevCollection = null;
            return val;
        }
        /// <summary>
        /// The base work runs first; the flag only defers the restore until EditValue regains
        /// control.
        /// </summary>
        protected override void CancelChanges()
        {
            base.CancelChanges();
            cancel = true;
          
        }

    }
}
