/*
 * Represents a node in a tree of chart values, where each node holds its own Value and a list of
 * child nodes, with a parent link, point index and category text stored alongside. ResetTotalValue
 * walks the tree depth-first through CalculateTotalValue. The walk stores each subtree's sum in
 * TotalValue and renumbers ChildNodeIndex among the children it counted. The OnChanged event is
 * managed by a lock-free add/remove loop.
 */
using System;
using System.Collections.Generic;

namespace FarPoint.Win.Chart
{
    /// <summary>
    /// define a tree node for chart
    /// </summary>
    [Serializable]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class ChartTreeNode
    {
        /// <summary>
        /// Created empty by the constructor and walked in order by CalculateTotalValue, so list
        /// order decides the ChildNodeIndex numbering of the children.
        /// </summary>
        private List<ChartTreeNode> _childNodes;

        private ChartTreeNode _parentNode;

        /// <summary>
        /// Position among the parent's counted children, assigned by the parent's
        /// CalculateTotalValue; a child skipped as non-positive keeps whatever index it had before.
        /// </summary>
        private int _childNodeIndex;

        private double _value;

        /// <summary>
        /// Set by CalculateTotalValue or directly through TotalValue; changing Value or the child
        /// list does not update it until ResetTotalValue runs again.
        /// </summary>
        private double _totalValue;

        private int _pointIndex;

        private string _description;

        #region handle events
        private EventHandler _onChanged;

        public List<ChartTreeNode> ChildNodes
        {
            get
            {
                return _childNodes;
            }
            set
            {
                if (this._childNodes != value)
                {
                    _childNodes = value;
                }
            }
        }

        public ChartTreeNode Parent
        {
            get
            {
                return this._parentNode;
            }
            set
            {
                if (this._parentNode != value)
                {
                    _parentNode = value;
                }
            }
        }

        public int ChildNodeIndex
        {
            get
            {
                return this._childNodeIndex;
            }
            set
            {
                if (this._childNodeIndex != value)
                {
                    _childNodeIndex = value;
                }
            }
        }

        public double Value
        {
            get
            {
                return this._value;
            }
            set
            {
                if (this._value != value)
                {
                    _value = value;
                }
            }
        }

        public double TotalValue
        {
            get
            {
                return this._totalValue;
            }
            set
            {
                if (this._totalValue != value)
                {
                    _totalValue = value;
                }
            }
        }

        public int PointIndex
        {
            get
            {
                return this._pointIndex;
            }
            set
            {
                if (this._pointIndex != value)
                {
                    _pointIndex = value;
                }
            }
        }

        /// <summary>
        /// Category reads and writes the _description field, which the constructor initialises to
        /// an empty string.
        /// </summary>
        public string Category
        {
            get
            {
                return this._description;
            }
            set
            {
                if (this._description != value)
                {
                    _description = value;
                }
            }
        }

        /// <summary>
        /// Each add or remove builds a new delegate and installs it with CompareExchange only if
        /// _onChanged still holds the delegate it was built from. Otherwise the loop retries with
        /// the newer value, so concurrent subscriptions are not lost.
        /// </summary>
        public event EventHandler OnChanged
        {
            add
            {
                EventHandler prev;
                EventHandler csp = _onChanged;
                do
                {
                    prev = csp;
                    EventHandler next = (EventHandler)Delegate.Combine(prev, value);
                    csp = System.Threading.Interlocked.CompareExchange(ref _onChanged, next, prev);
                }
                while (!ReferenceEquals(csp, prev));
            }
            remove
            {
                EventHandler prev;
                EventHandler csp = _onChanged;
                do
                {
                    prev = csp;
                    EventHandler next = (EventHandler)Delegate.Remove(prev, value);
                    csp = System.Threading.Interlocked.CompareExchange(ref _onChanged, next, prev);
                }
                while (!ReferenceEquals(csp, prev));
            }
        }

        /// <summary>
        /// Raises OnChanged with this node as sender and a new EventArgs, and does nothing when
        /// there are no subscribers.
        /// </summary>
        private void RaiseChanged()
        {
            if (this._onChanged != null)
            {
                EventArgs e = new EventArgs();
                this._onChanged(this, e);
            }
        }

        #endregion

        internal bool isIncluded = true;

        /// <summary>
        /// constructor
        /// </summary>
        public ChartTreeNode()
        {
            _childNodes = new List<ChartTreeNode>();
            _value = 0;
            _totalValue = 0;
            _childNodeIndex = 0;
            _description = string.Empty;
        }

        /// <summary>
        /// Recursively computes the subtree total as its own Value plus each child's subtree total.
        /// With ignoreNonPositiveNode true, a child whose total is zero or negative adds nothing
        /// and is skipped in the numbering. Example: Value 1 and child totals 3, -2, 4 give 8 with
        /// indices 0, unchanged, 1. With the flag false they give 6 with indices 0, 1, 2.
        /// </summary>
        private double CalculateTotalValue(bool ignoreNonPositiveNode)
        {
            double tmpTotalValue = _value;
            int index = 0;
            for (int i = 0; i < _childNodes.Count; i++)
            {
                ChartTreeNode childNode = _childNodes[i];
                // Recursing before the test means every descendant's TotalValue is refreshed,
                // including children that this level then excludes.
                double tmpChildValue = childNode.CalculateTotalValue(ignoreNonPositiveNode);
                if (tmpChildValue > 0.0 || ignoreNonPositiveNode == false)
                {
                    tmpTotalValue += tmpChildValue;
                    childNode.ChildNodeIndex = index;
                    ++index;
                }
            }
            _totalValue = tmpTotalValue;
            return _totalValue;
        }

        #region Public interfaces

        /// <summary>
        /// Reset the total value
        /// </summary>
        /// <param name="ignoreNonPositiveNode">if true: ignore the non-positive nodes when resetTotalValue, default is true</param>
        public void ResetTotalValue(bool ignoreNonPositiveNode)
        {
            CalculateTotalValue(ignoreNonPositiveNode);
        }
        #endregion
    }
}
