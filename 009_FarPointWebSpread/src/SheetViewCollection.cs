using System;
using System.Xml.Serialization;
using System.Collections;
using FarPoint.Web.Spread.Model;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Collection of <see cref="FarPoint.Web.Spread.SheetView"/> objects.
	/// </summary>
    public class SheetViewCollection : CollectionBase
	{
		internal RalraNo spread;
		/// <summary>
		/// Reset to 1 on every naming, so each default name takes the lowest free number.
		/// </summary>
		private int defaultNameNum = 1;

		/// <summary>
		/// Constructor.
		/// </summary>
        internal SheetViewCollection(RalraNo spread)
		{
			this.spread = spread;
        }

		/// <summary>
		/// Get/Set the count.
		/// </summary>
        public int Count
        {
            get { return this.List.Count; }
            // Growing appends new sheets; shrinking removes from the end. For example, going from
            // 5 to 2 removes indexes 4, 3 and 2.
            set
            {
				if (value < 0)
				{
					throw new ArgumentException("The count should be equals or greater than zero.");
				}
				if (List.Count < value)
				{
					for (int i = List.Count; i < value; i++)
					{
						SheetView sheet = new SheetView();
						List.Add(sheet);
					}
				}
				else if (List.Count > value)
				{
					for (int i = List.Count, j = value; j < i; j++)
					{
						List.RemoveAt(List.Count - 1);
					}
				}
            }
        }

		/// <summary>
		/// Get/Set the <see cref="FarPoint.Web.Spread.SheetView"/> with the specified index.
		/// </summary>
        public SheetView this[int index]
        {
            get
            {
				if (index < 0 || List.Count <= index)
				{
					throw new ArgumentException("The index " + index + " is not between 0 and " + List.Count + ".");
				}
				// A null slot is filled lazily with a new sheet on read.
				if (List[index] == null) List[index] = new SheetView();
                return (SheetView)List[index];
            }
			set
			{
				if (index < 0 || List.Count <= index)
				{
					throw new ArgumentException("The index " + index + " is not between 0 and " + InnerList.Count + ".");
				}
				List[index] = value;
			}
        }

		/// <summary>
		/// Add the <see cref="FarPoint.Web.Spread.SheetView"/> to sheet collection.
		/// </summary>
        public void Add(SheetView sheetView)
        {
            this.List.Add(sheetView);
		}

		/// <summary>
		/// Add the specified collection of <see cref="FarPoint.Web.Spread.SheetView"/> to sheet collection.
		/// </summary>
		public void AddRange(ICollection c)
		{
			foreach (object o in c)
			{
				this.List.Add(o);
			}
		}

		/// <summary>
		/// Returns if the sheet collection contains the spcified <see cref="FarPoint.Web.Spread.SheetView"/>.
		/// </summary>
        public bool Contains(SheetView sheetView)
        {
            return this.List.Contains(sheetView);
        }

		/// <summary>
		/// Copy to the specified array.
		/// </summary>
        public void CopyTo(SheetView[] array, int arrayIndex)
        {
            this.List.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Get the specified <see cref="FarPoint.Web.Spread.SheetView"/> index.
		/// </summary>
		public int IndexOf(SheetView sheetView)
        {
            return List.IndexOf(sheetView);
        }

		/// <summary>
		/// Inserts the specified <see cref="FarPoint.Web.Spread.SheetView"/> at given index.
		/// </summary>
		public void Insert(int index, SheetView sheetView)
		{
			List.Insert(index, sheetView);
		}

		/// <summary>
		/// Remove the specified <see cref="FarPoint.Web.Spread.SheetView"/> in the sheet collection.
		/// </summary>
        public void Remove(SheetView sheetView)
        {
            List.Remove(sheetView);
        }

		/// <summary>
		/// Gets the <see cref="FarPoint.Web.Spread.SheetView"/> with the specified sheet name.
		/// </summary>
		public SheetView GetSheetView(string name)
		{
			if (name == null || name.Length == 0)
				return null;
			foreach (SheetView sheet in this) if (sheet != null && sheet.SheetName == name) return sheet;
			return null;
		}

		#region override
		protected override void OnClear()
		{
			// Each sheet is detached from the control before the list is emptied.
			foreach (SheetView sheet in this)
			{
				RemoveInner(sheet);
			}
		}

		protected override void OnInsertComplete(int index, object value)
		{
			InsertInner((SheetView)value);
		}

		protected override void OnRemove(int index, object value)
		{
			RemoveInner((SheetView)value);
		}

		/// <summary>
		/// The old sheet is detached before the set, and the new one is attached after it.
		/// </summary>
		protected override void OnSet(int index, object oldValue, object newValue)
		{
			RemoveInner((SheetView)oldValue);
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			InsertInner((SheetView)newValue);
		}

		protected override void OnValidate(object value)
		{
			// Nulls and non-SheetView values are both rejected with ArgumentNullException.
			if (value != null && value is SheetView) return;
			else throw new ArgumentNullException();
		}
		#endregion

		#region private

		private void InsertInner(SheetView sheetView)
		{
			// When cross-sheet references are on, a new sheet shares calculations with an existing
			// sheet's model; the first sheet has nothing to share with.
			if (List.Count > 0 && spread.EnableCrossSheetReference)
			{
				// cross sheet reference should use the same DefaultSheetDataModel
				DefaultSheetDataModel model = RalraNo.FindDefaultSheetDataModel(this);
				if (model != null)
					RalraNo.ShareCalculations(model, sheetView.DataModel);
			}
			// A sheet without named styles takes the control's styles and default styles; a sheet
			// that already has them keeps its own.
			if (sheetView.NamedStyles == null)
			{
				sheetView.NamedStyles = spread.NamedStyles;
				sheetView.InitDefaultStyles();
			}
			sheetView.RalraNo = spread;
			GetDefaultName(sheetView);
		}

		private void RemoveInner(SheetView sheetView)
		{
			// unshare when remove
			if (spread.EnableCrossSheetReference && sheetView != null && List.Count > 1)
				RalraNo.UnshareCalculations(sheetView.DataModel);
			// The link is cleared only if it points to this control, so a sheet that has moved to
			// another control keeps its link.
			if (Object.Equals(sheetView.RalraNo, spread))
				sheetView.RalraNo = null;
        }

		private void GetDefaultName(SheetView sheet)
		{
			// An empty name gets the lowest free "SheetN". For example, with Sheet1 and Sheet3
			// taken, it gets Sheet2.
			if (sheet.SheetName == null || sheet.SheetName.Length == 0)
			{
				defaultNameNum = 1;
				string s = "Sheet" + defaultNameNum;
				while (GetSheetView(s) != null)
				{
					defaultNameNum++;
					s = "Sheet" + defaultNameNum;
				}
				sheet.SheetName = s;
			}
		}

		#endregion


	}
}
