/*
 * Holds an ordered list of constraints and translates between the zero-based attribute and level
 * indices that callers use and the one-based values stored in each Constraint. Get methods
 * validate the index and the entry's kind before copying values out. Set methods update an entry
 * in place only when its values differ, and replace it outright when it holds another kind. Every
 * Add, Remove and Set method that alters the list calls SetDirty, which raises DirtyChanged. XML
 * serialization writes the Constraints array and Enabled, while the indexer, Count and IsDirty are
 * ignored.
 */
using System;
using System.Collections.Generic;

using BRASATEC.Application;
using System.Xml.Serialization;

namespace BRASATEC.Data.CBC
{
    public class ConstraintInfo : ICBCConstraintInfo, ISupportDirtyEvents, ISupportErrorQueries
    {
        #region ICBCConstraintInfo Members

        public bool Enabled { get; set; }

        /// <summary>
        /// Entries are stored with one-based attribute and level numbers; the public methods add or
        /// subtract 1 at the boundary.
        /// </summary>
        private List<Constraint> lstConstraints = new List<Constraint>();
        /// <summary>
        /// The getter returns a fresh array, so editing it leaves the list unchanged. The setter
        /// copies the array into a new list and does not mark the object dirty.
        /// </summary>
        public Constraint[] Constraints { get { return lstConstraints.ToArray(); } set { lstConstraints = new List<Constraint>(value); } }

        /// <summary>
        /// Writes through the indexer bypass SetDirty and raise no event.
        /// </summary>
        [XmlIgnore]
        public Constraint this[int iIdx] { get { return lstConstraints[iIdx]; } set { lstConstraints[iIdx] = value; } }
        [XmlIgnore]
        public int Count { get { return lstConstraints.Count; } }

        public ConstraintInfo() { }

        public int GetConstraintCount()
        {
            return lstConstraints.Count;
        }

        /// <summary>
        /// Out-of-range indices raise ArgumentException, as in the other index-checked methods
        /// below.
        /// </summary>
        public ConstraintType GetConstraintType(int iIdx)
        {
            if (iIdx < 0 || iIdx >= lstConstraints.Count)
            {
                throw new ArgumentException();
            }
            return lstConstraints[iIdx].Type;
        }

        /// <summary>
        /// Converts back to zero-based: a stored Attribute 3, Level1 1, Level2 2 comes out as iAtt
        /// 2, iLev1 0, iLev2 1. An entry of another kind raises ArgumentException.
        /// </summary>
        public void GetLevelConstraint(int iIdx, ref int iAtt, ref int iLev1, ref int iLev2)
        {
            if (iIdx < 0 || iIdx >= lstConstraints.Count)
            {
                throw new ArgumentException();
            }
            if (!(lstConstraints[iIdx] is LevelConstraint))
            {
                throw new ArgumentException();
            }
            LevelConstraint lc = lstConstraints[iIdx] as LevelConstraint;
            iAtt = lc.Attribute - 1;
            iLev1 = lc.Level1 - 1;
            iLev2 = lc.Level2 - 1;
        }

        /// <summary>
        /// Returns the object's dirty flag, not whether this call changed anything: passing the
        /// values already stored leaves the entry alone and returns whatever the flag was. Example:
        /// iAtt 0, iLev1 2, iLev2 3 is stored as 1, 3, 4.
        /// </summary>
        public bool SetLevelConstraint(int iIdx, int iAtt, int iLev1, int iLev2)
        {
            if (iIdx < 0 || iIdx >= lstConstraints.Count)
            {
                throw new ArgumentException();
            }
            if (lstConstraints[iIdx] is LevelConstraint)
            {
                LevelConstraint lc = lstConstraints[iIdx] as LevelConstraint;
                if (iAtt + 1 != lc.Attribute || iLev1 + 1 != lc.Level1 || iLev2 + 1 != lc.Level2)
                {
                    lc.Attribute = iAtt + 1;
                    lc.Level1 = iLev1 + 1;
                    lc.Level2 = iLev2 + 1;
                    SetDirty();
                }
            }
            else
            {
                // An entry of a different kind at this index is replaced by a new LevelConstraint,
                // keeping the list order.
                lstConstraints[iIdx] = new LevelConstraint(iAtt + 1, iLev1 + 1, iLev2 + 1);
                SetDirty();
            }
            return bIsDirty;
        }

        /// <summary>
        /// Appends at the end; the values are shifted to one-based but not range-checked.
        /// </summary>
        public bool AddLevelConstraint(int iAtt, int iLev1, int iLev2)
        {
            lstConstraints.Add(new LevelConstraint(iAtt + 1, iLev1 + 1, iLev2 + 1));
            SetDirty();
            return bIsDirty;
        }

        public void GetLinearZeroConstraint(int iIdx, ref int iAtt, ref ConstraintComparator comparator)
        {
            if (iIdx < 0 || iIdx >= lstConstraints.Count)
            {
                throw new ArgumentException();
            }
            if (!(lstConstraints[iIdx] is LinearZeroConstraint))
            {
                throw new ArgumentException();
            }
            LinearZeroConstraint lnzc = lstConstraints[iIdx] as LinearZeroConstraint;
            iAtt = lnzc.Attribute - 1;
            comparator = lnzc.Comparator;
        }

        public bool SetLinearZeroConstraint(int iIdx, int iAtt, ConstraintComparator comparator)
        {
            if (iIdx < 0 || iIdx >= lstConstraints.Count)
            {
                throw new ArgumentException();
            }
            if (lstConstraints[iIdx] is LinearZeroConstraint)
            {
                LinearZeroConstraint lnzc = lstConstraints[iIdx] as LinearZeroConstraint;
                // Only an actual change of attribute or comparator marks the object dirty.
                if (iAtt + 1 != lnzc.Attribute || comparator != lnzc.Comparator)
                {
                    lnzc.Attribute = iAtt + 1;
                    lnzc.Comparator = comparator;
                    SetDirty();
                }
            }
            else
            {
                lstConstraints[iIdx] = new LinearZeroConstraint(iAtt + 1, comparator);
                SetDirty();
            }
            return bIsDirty;
        }

        public bool AddLinearZeroConstraint(int iAtt, ConstraintComparator comparator)
        {
            lstConstraints.Add(new LinearZeroConstraint(iAtt + 1, comparator));
            SetDirty();
            return bIsDirty;
        }

        public void GetTwoLinearsConstraint(int iIdx, ref int iAtt1, ref ConstraintComparator comparator, ref int iAtt2)
        {
            if (iIdx < 0 || iIdx >= lstConstraints.Count)
            {
                throw new ArgumentException();
            }
            if (!(lstConstraints[iIdx] is TwoLinearsConstraint))
            {
                throw new ArgumentException();
            }
            TwoLinearsConstraint dlc = lstConstraints[iIdx] as TwoLinearsConstraint;
            iAtt1 = dlc.Attribute1 - 1;
            comparator = dlc.Comparator;
            iAtt2 = dlc.Attribute2 - 1;
        }

        public bool SetTwoLinearsConstraint(int iIdx, int iAtt1, ConstraintComparator comparator, int iAtt2)
        {
            if (iIdx < 0 || iIdx >= lstConstraints.Count)
            {
                throw new ArgumentException();
            }
            if (lstConstraints[iIdx] is TwoLinearsConstraint)
            {
                TwoLinearsConstraint dlc = lstConstraints[iIdx] as TwoLinearsConstraint;
                if (iAtt1 + 1 != dlc.Attribute1 || comparator != dlc.Comparator || iAtt2 + 1 != dlc.Attribute2)
                {
                    dlc.Attribute1 = iAtt1 + 1;
                    dlc.Comparator = comparator;
                    dlc.Attribute2 = iAtt2 + 1;
                    SetDirty();
                }
            }
            else
            {
                lstConstraints[iIdx] = new TwoLinearsConstraint(iAtt1 + 1, comparator, iAtt2 + 1);
                SetDirty();
            }
            return bIsDirty;
        }

        public bool AddTwoLinearsConstraint(int iAtt1, ConstraintComparator comparator, int iAtt2)
        {
            lstConstraints.Add(new TwoLinearsConstraint(iAtt1 + 1, comparator, iAtt2 + 1));
            SetDirty();
            return bIsDirty;
        }

        /// <summary>
        /// The constraint is stored as given with no index shift, so its values must already be
        /// one-based, as Constraint.Import produces them.
        /// </summary>
        public bool AddConstraint(Constraint con)
        {
            lstConstraints.Add(con);
            SetDirty();
            return bIsDirty;
        }

        /// <summary>
        /// Later entries move down by one, so indices held by callers shift after a removal.
        /// </summary>
        public bool RemoveConstraint(int iIdx)
        {
            if (iIdx < 0 || iIdx >= lstConstraints.Count)
            {
                throw new ArgumentException();
            }
            lstConstraints.RemoveAt(iIdx);
            SetDirty();
            return bIsDirty;
        }

        #endregion

        #region ISupportDirtyEvents Members

        /// <summary>
        /// Delegate list behind the explicit event accessors; it stays null until a handler is
        /// added.
        /// </summary>
        DirtyEventHandler d;

        public event BRASATEC.Application.DirtyEventHandler DirtyChanged
        {
            add { d = (DirtyEventHandler)Delegate.Combine(d, value); }
            remove { d = (DirtyEventHandler)Delegate.Remove(d, value); }
        }

        private bool bIsDirty;
        [XmlIgnore]
        public bool IsDirty { get { return bIsDirty; } }

        /// <summary>
        /// Raises DirtyChanged with Dirty on every call, even when the object was already dirty.
        /// </summary>
        public void SetDirty()
        {
            bIsDirty = true;
            if (d != null)
            {
                d(this, IsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
            }
        }

        /// <summary>
        /// Raises DirtyChanged with NotDirty on every call, including when the flag was already
        /// clear.
        /// </summary>
        public void ClearDirty()
        {
            bIsDirty = false;
            if (d != null)
            {
                d(this, IsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
            }
        }

        #endregion

        #region ISupportErrorQueries Members

        public IEnumerable<BRASATEC.Application.IErrorQueryInfo> QueryErrors(object obj = null)
        {
            ErrorQueryList lst = new ErrorQueryList();

            return lst;
        }

        #endregion
    }
}
