/*
 * Keeps an ordered list of constraints plus an enabled flag, and tracks whether either has changed
 * since the last ClearDirty. Every add, replace or remove and every real change of Enabled goes
 * through SetDirty, which raises DirtyChanged to listeners. The Constraints array exists for XML
 * serialization and bypasses the dirty tracking.
 */
using BRASATEC.Desktop.Application.Abstractions;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BRASATEC.Desktop.Data.Mbc.Core
{
    public class ConstraintInfo : IConstraintInfo, ISupportDirtyEvents
    {
        private bool bEnabled = false;

        private List<Constraint> lstConstraints = new List<Constraint>();

		// Used to track dirty state
        private bool bIsDirty = false;

		public ConstraintInfo()
		{
		}

        /// <summary>
        /// This property is used by the XmlSerializer, but shouldn't be used
        /// directly.
        /// </summary>
        [XmlElement("Constraint")]
        public Constraint[] Constraints
        {
            // Returns a new array on each call, so editing its elements' slots does not change the
            // list; use SetConstraint instead.
            get { return lstConstraints.ToArray(); }
            set
            {
                // Clearing first makes deserialization replace the contents rather than append; a
                // null value leaves an empty list, and no dirty event is raised.
                lstConstraints.Clear();
                if (value != null)
                    lstConstraints.AddRange(value);
            }
        }


        #region IConstraintInfo Members

        public bool Enabled
        {
            get
            {
                return bEnabled;
            }
            set
            {
                // Assigning the current value again neither marks the object dirty nor raises
                // DirtyChanged.
                if (bEnabled != value)
                {
                    bEnabled = value;
                    SetDirty();
                }
            }
        }

        public int ConstraintCount
        {
            get
            {
                return lstConstraints.Count;
            }
        }

        public Constraint GetConstraint(int idx)
        {
            // Valid indexes run from 0 to Count-1; with three constraints, idx 3 throws.
            if (idx < 0 || idx >= lstConstraints.Count)
                throw new System.ArgumentException();
            return lstConstraints[idx];
        }

        public bool SetConstraint(int idx, Constraint con)
        {
            if (idx < 0 || idx >= lstConstraints.Count)
                throw new System.ArgumentException();
            lstConstraints[idx] = con;
            SetDirty();
            // Returns the flag as it stands after SetDirty and any DirtyChanged handlers have run.
            return bIsDirty;
        }

        public bool AddConstraint(Constraint con)
        {
            // Accepts null and duplicate constraints without checking.
            lstConstraints.Add(con);
            SetDirty();
            return bIsDirty;
        }

        public bool RemoveConstraint(int idx)
        {
            if (idx < 0 || idx >= lstConstraints.Count)
                throw new System.ArgumentException();
            lstConstraints.RemoveAt(idx);
            SetDirty();
            return bIsDirty;
        }
        #endregion

        #region ISupportDirtyEvents Members

        public event DirtyEventHandler DirtyChanged;

		/// <summary>
		/// Gets a value indicating whether this instance is dirty.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is dirty; otherwise, <c>false</c>.
		/// </value>
        [XmlIgnore]
        public bool IsDirty
        {
            get
            {
                return bIsDirty;
            }
        }

		/// <summary>
		/// Sets this instance to a dirty state.
		/// </summary>
        public void SetDirty()
        {
            // ORing with true always leaves the flag set, and the event fires on every call even
            // if the object was already dirty.
            bIsDirty |= true;
            if (DirtyChanged != null)
                DirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }

		/// <summary>
		/// Clears the dirty state of this instance.
		/// </summary>
        public void ClearDirty()
        {
            // The event fires even when the object was already clean.
            bIsDirty = false;
            if (DirtyChanged != null)
                DirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }

        #endregion
    }
}
