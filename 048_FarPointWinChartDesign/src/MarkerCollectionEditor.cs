using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// MarkerCollectionEditor is a helper class that allows you to modify the properties of a Series beginning in Design mode.
    /// The MarkerCollectionEditor provides a user interface (UI) that enables you to edit the MarkerCollection.
    /// </summary>
    public class MarkerCollectionEditor : CollectionEditor
    {
        /// <summary>
        /// MarkerCollectionItem is class responsible for a customized display of PlottingMarkerCollection items in the 
        /// CollectionEditor
        /// </summary>
        private class MarkerCollectionItem
        {
            /// <summary>
            /// The return value of the PlottingMarkerCollection
            /// </summary>
            FarPoint.Win.Chart.Marker itemValue;

            /// <summary>
            /// Initialize a new instance of MarkerCollectionItem
            /// </summary>
            /// <param name="value">A FarPoint.Win.Chart.Marker</param>
            public MarkerCollectionItem(FarPoint.Win.Chart.Marker value)
            {
                itemValue = value;
            }

            /// <summary>
            /// Gets/Sets the item return value
            /// </summary>
            public FarPoint.Win.Chart.Marker Value
            {
                get
                {
                    return itemValue;
                }
                set
                {
                    itemValue = value;
                }
            }

            /// <summary>
            /// Gets the name of MarkerCollectionItem
            /// </summary>
            [System.ComponentModel.Browsable(false)]
            public string Name
            {
                get
                {
                    if (itemValue == null)
                        return "Automatic";
                    return itemValue.GetType().Name;
                }
            }
        }

        /// <summary>
        /// Automatic is a special class. The user cannot create an instance of this class. Markers that only accepts an 
        /// instance of 'Automatic' can be automatically coloured.
        /// </summary>
        private class Automatic : FarPoint.Win.Chart.Marker
        {
            /// <summary>
            /// ctor
            /// </summary>
            public Automatic()
                : base()
            {

            }
        }

    	/// <summary>
        /// The types of Marker that are available.
        /// </summary>
        private System.Type[]  m_Coll;

        /// <summary>
        /// Stores all changes to PlottingMarkerCollection.
        /// </summary>
        private FarPoint.Win.Chart.MarkerCollection m_CopiedValues;

        /// <summary>
        /// A flag that indicates whether changes should be discarded
        /// </summary>
        private bool m_Cancel; 

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="MarkerCollectionEditor"/> class.
		/// </summary>
		/// <param name="type">Type of PlottingMarkerCollection</param>
        public MarkerCollectionEditor(Type type) : base(type)
        {
            // Automatic is listed first so it is the default choice. Choosing it stores a null
            // entry, not an Automatic instance.
            m_Coll = new Type[] {typeof(Automatic),typeof(FarPoint.Win.Chart.NoMarker), typeof(FarPoint.Win.Chart.BuiltinMarker)};
        }	   

        /// <summary>
        /// The type collection editor only accepts an instance of one of the types returned by 
        /// CreateNewItemTypes(). Consequently multiple selections are not supported.
        /// </summary>
        /// <returns>False, only one object at a time can be selected</returns>
        protected override bool CanSelectMultipleInstances()
        {
            return false;
        }	

        /// <summary>
        /// Gets the types of Marker
        /// </summary>
        /// <returns>An array holding the Marker types</returns>
        protected override Type[] CreateNewItemTypes()
        {
        	return m_Coll;
        }

		/// <summary>
		/// Create a new Marker
		/// </summary>
		/// <param name="itemType">The type of Marker</param>
		/// <returns>Returns an instance of Marker</returns>
		protected override Object CreateInstance(Type itemType)
		{
			// A new BuiltinMarker starts as a Triangle of size 7. Any type not listed here falls
			// through to the base, which creates it by reflection.
			if (itemType == typeof(FarPoint.Win.Chart.BuiltinMarker))
				return new MarkerCollectionItem(new FarPoint.Win.Chart.BuiltinMarker(FarPoint.Win.Chart.MarkerShape.Triangle, 7));
			else if (itemType == typeof(FarPoint.Win.Chart.NoMarker))
				return new MarkerCollectionItem(new FarPoint.Win.Chart.NoMarker());
			else if (itemType == typeof(Automatic))
				return new MarkerCollectionItem(null);

			return base.CreateInstance(itemType);
		}

        /// <summary>
        /// Return an array of objects. This array is the value in the property grid.
        /// </summary>
        /// <param name="editValue">The instance of the PlottingMarkerCollection</param>
        /// <returns>An array of PlottingMarkerCollectionItem</returns>
        protected override Object[] GetItems(Object editValue)
        {
        	FarPoint.Win.Chart.MarkerCollection coll=editValue as FarPoint.Win.Chart.MarkerCollection;
        	if (coll!=null)
            {
                // The snapshot is taken only on the first call in an editing session, so it holds
                // the state from before any edits. EditValue resets it to null when the session
                // ends.
                if (m_CopiedValues == null)
                    m_CopiedValues = coll.Clone() as FarPoint.Win.Chart.MarkerCollection;

                System.Collections.ArrayList itemValues = new System.Collections.ArrayList();
                foreach (FarPoint.Win.Chart.Marker value in coll)
                    itemValues.Add(new MarkerCollectionItem(value));

                object[] items = new Object[itemValues.Count];
                itemValues.CopyTo(items, 0);

                return items;
            }
            // An edit value that is not a MarkerCollection shows as an empty list.
            return new Object[0];
        }

        /// <summary>
        /// Receives the array set by the property grid into an PlottingMarkerCollection.
        /// </summary>
        /// <param name="editValue">The value of the PlottingMarkerCollection</param>
        /// <param name="value">The items</param>
        /// <returns>WARNING: Replaces old PlottingMarkerCollection... do not count on it to retain instances</returns>
        protected override Object SetItems(Object editValue, Object[] value)
        {
        	FarPoint.Win.Chart.MarkerCollection coll = editValue as FarPoint.Win.Chart.MarkerCollection;
            if (coll!=null)
            {
                // The same collection instance is cleared and refilled, so the caller's reference
                // stays valid but earlier contents are discarded.
                coll.Clear();
                for (int i = 0; i < value.Length; i++)
                {
                    MarkerCollectionItem markerItem = value[i] as MarkerCollectionItem;
                    // markerItem.Value can be null for Automatic entries, and it is added as null.
                    coll.Add(markerItem.Value);
                }
            }
        	return coll;
        }

        /// <summary>
        /// Called when the user cancels the UI
        /// </summary>
        protected override void CancelChanges()
        {
            base.CancelChanges();
            // The flag is read by EditValue after the dialog returns, where the snapshot is put
            // back.
            m_Cancel = true; // set the flag so that we know the changes should be discarded
        }

		/// <summary>
		/// Gets the type of an item in the collection.
		/// </summary>
		/// <returns>Type of PlottingMarkerCollection item</returns>
		protected override Type CreateCollectionItemType()
		{
			return typeof(MarkerCollectionItem);
		}

		/// <summary>
		/// Called by CreateCollectionForm.  Override this method to change the title of the collection editor dialog.
		/// </summary>
		/// <returns>Returns CollectionForm</returns>
    	protected override CollectionForm CreateCollectionForm()
    	{
    		CollectionForm form = base.CreateCollectionForm();
    		// The title is the type name Marker followed by the localised suffix from
    		// DefaultResources.
    		form.Text = typeof (FarPoint.Win.Chart.Marker).Name + FarPoint.Win.Chart.DefaultResources.CollectionEditorText;
    		return (form);
    	}

        /// <summary>
        /// The EditValue method performs cleanup chores then calls EditValue on the base class. 
        /// When the base class returns whether the user closed with an 'OK' or 'Cancel', it does one last cleanup.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="provider"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value)
        {
            // The base call runs the whole dialog and also calls SetItems, so by now the
            // collection may already hold the edited items.
            FarPoint.Win.Chart.MarkerCollection collection = base.EditValue(context, provider, value) as FarPoint.Win.Chart.MarkerCollection;
            if (m_Cancel)
            {
                m_Cancel = false;
                // On cancel, the collection is refilled from the snapshot. If the base returned no
                // collection, a new one is created to hold the restored items.
                if (m_CopiedValues != null)
                {
                    if (collection == null)
                    {
                        collection = new FarPoint.Win.Chart.MarkerCollection();
                    }
                    else
                    {
                        collection.Clear();
                    }
                    foreach (FarPoint.Win.Chart.Marker value2 in m_CopiedValues)
                    {
                        collection.Add(value2);
                    }
                }
                else
                {
                    collection = null;
                }
            }
            // Clearing the snapshot makes the next editing session take a fresh copy in GetItems.
            m_CopiedValues = null;
            return collection;
        }
    }
}
