/*
 * Holds the settings shared by every chart axis, which are the label formatter and two title
 * flags, and turns each real change into a Changed event. The setters compare before they assign,
 * so only an actual change calls OnChanged. The axis also listens to the label formatter's own
 * Changed event, so edits inside the formatter surface as Changed on the axis. A second internal
 * event, FormatterChanged, fires only when RaiseFormatterChanged is called. Both events keep their
 * subscribers in non-serialized fields, which are updated with a lock-free compare-and-swap loop.
 */
using System;
using System.ComponentModel;

namespace FarPoint.Win.Chart
{
    /// <summary>
    /// Base class for <see cref="XAxis"/>, <see cref="YAxis"/> and <see cref="ZAxis"/> axes.
    /// </summary>
    /// <seealso cref="XAxis"/>
    /// <seealso cref="IndexAxis"/>
    /// <seealso cref="YAxis"/>
    /// <seealso cref="ZAxis"/>
    /// <seealso cref="ValueAxis"/>
    [Serializable()]
    public abstract class Axis
    {
        internal static readonly string ZAxisCrossingKey = "Axis_ZAxisDoesNotSupportCrossing";
        internal static readonly string XAxisLocationNearKey = "Axis_XAxisDoesNotSupportLocationDifferenceNear";
        internal static readonly string XAxisAxisTypeDifferenceTextKey = "Axis_XAxisDoesNotSupportAxisTypeDifferenceText";
        internal static readonly string XAxisTickBetweenTrueKey = "Axis_XAxisDoesNotSupportTickBettweetDifference_True";
        internal static readonly string XAxisAutoMinimumTrueKey = "Axis_XAxisDoesNotSupportAutoMinimumDifference_True";
        internal static readonly string XAxisAutoMaximumTrueKey = "Axis_XAxisDoesNotSupportAutoMaximumDifference_True";
        internal static readonly string YAxisLocationNearKey = "Axis_YAxisDoesNotSupportLocationDifferenceNear";
        internal static readonly string YAxisLocationFarKey = "Axis_YAxisDoesNotSupportLocationDifferenceFar";
        internal static readonly string YAxisPositionBetweenTicksKey = "Axis_YAxisDoesNotSupportPositionDifferenceBetweenTicks";
        internal static readonly string XAxisReverseTrueKey = "Axis_XAxisDoesNotSupportReverseDifferenceTrue";
        internal static readonly string XAxisReverseFalseKey = "Axis_XAxisDoesNotSupportReverseDifferenceFalse";
        internal static readonly string YAxisReverseFalseKey = "Axis_YAxisDoesNotSupportReverseDifferenceFalse";
        internal static readonly string YAxisLogarithmicFalseKey = "Axis_YAxisDoesNotSupportLogarithmicDifferenceFalse";
        internal static readonly string YAxisAutoMinimumTrueKey = "Axis_YAxisDoesNotSupportAutoMinimumDifference_True";
        internal static readonly string YAxisAutoMaximumTrueKey = "Axis_YAxisDoesNotSupportAutoMaximumDifference_True";
        internal static readonly string ZAxisReverseFalseKey = "Axis_ZAxisDoesNotSupportReverseDifferenceFalse";
        internal static readonly string YAxisIdNotExistedKey = "Axis_YAxisIdNotExisted";
        internal static readonly string YAxisIdCannotBeChangedKey = "Axis_YAxisIdCannotBeChanged";
        internal static readonly string ParetoYAxisIdCannotBeDuplicatedKey = "Pareto_YAxisIdCannotBeDuplicated";

        /// <summary>
        /// These defaults feed the parameterless constructor. The DefaultValue(false) attribute on
        /// TitleOverlay has to stay equal to DefaultTitleOverlay.
        /// </summary>
        private const bool DefaultTitleOverlay = false;
        private const bool DefaultTitleManualLayout = false;

        //variables
        private ILabelFormatter _labelFormatter;
        /// <summary>
        /// Indicates whether the axis title overlays the chart body (True) or reserves its own area (False).
        /// </summary>
        /// <seealso cref="TitleManualLayout"/>
        protected bool _titleOverlay;
        /// <summary>
        /// Indicates whether the title relative position is determined by <see cref="MultidimensionalChart.AxisTitleManualLayout"/>.
        /// </summary>
        /// <seealso cref="TitleOverlay"/>
        protected bool _titleManualLayout;

        /// <summary>
        /// Fires when changes occur that affect the axis.
        /// </summary>
        [NonSerialized]
        private EventHandler _changed;


        /// <summary>
        /// The formatter starts as null, so LabelFormatter reads null and no formatter handler is
        /// attached until a formatter is set.
        /// </summary>
        protected Axis()
        {
            _labelFormatter = null;
            _titleOverlay = DefaultTitleOverlay;
            _titleManualLayout = DefaultTitleManualLayout;
        }

        /// <summary>
        /// Indicates whether the axis title overlays the chart body (True) or reserves its own area (False).
        /// </summary>
        [FpCategory("Category_Title")]
        [System.ComponentModel.DefaultValue(false)]
        [ResourceKey("Axis_Title_Overlay")]
        [System.ComponentModel.Browsable(false)]
        public virtual bool TitleOverlay
        {
            get
            {
                return _titleOverlay;
            }
            set
            {
                // Assigning the current value returns without raising Changed.
                if (_titleOverlay != value)
                {
                    _titleOverlay = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Indicates whether the title relative position is determined by <see cref="MultidimensionalChart.AxisTitleManualLayout"/>.
        /// </summary>
        /// The default value is False.
        /// <seealso cref="TitleOverlay"/>
        /// <seealso cref="MultidimensionalChart.AxisTitleManualLayout"/>
        [FpCategory("Category_Title")]
        [ResourceKey("Axis_Title_ManualLayout_Description")]
        [System.ComponentModel.Browsable(false)]
        public virtual bool TitleManualLayout
        {
            get
            {
                return _titleManualLayout;
            }
            set
            {
                if (_titleManualLayout != value)
                {
                    _titleManualLayout = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Designer code serialization looks for a ShouldSerialize method named after the property.
        /// Returning false keeps TitleManualLayout out of generated code whatever its value.
        /// </summary>
        private bool ShouldSerializeTitleManualLayout()
        {
            return false;
        }

        /// <summary>
        /// Copy constructor. A formatter that implements ICloneable is cloned, so the two axes do
        /// not share it; any other formatter is shared by both axes. The assignment goes through
        /// the LabelFormatter property, which attaches this axis's handler to the formatter. For
        /// axes that implement ILabelNumberFormat, it also sets LabelNumberFormat to an empty
        /// string.
        /// </summary>
        protected Axis(Axis axis)
        {
            if (axis._labelFormatter != null)
            {
                if (axis._labelFormatter is ICloneable)
                    LabelFormatter = (ILabelFormatter)((ICloneable)axis._labelFormatter).Clone();
                else
                    LabelFormatter = axis._labelFormatter;
            }
            else
            {
                // The field is assigned directly because there is no handler to detach or attach.
                _labelFormatter = null;
            }
            _titleOverlay = axis._titleOverlay;
            _titleManualLayout = axis._titleManualLayout;
        }

        /// <summary>
        /// Occurs when the axis is changed.
        /// </summary>
        public event EventHandler Changed
        {
            // Lock-free subscribe. The loop reads the current delegate and builds a combined one;
            // delegates are immutable, so Combine returns a new object. It stores the result only
            // if the field still holds the value it read. If another thread changed the field
            // meanwhile, CompareExchange returns that other value and the loop retries.
            add
            {
                EventHandler Old_changed;
                EventHandler Current_changed;
                do
                {
                    Old_changed = _changed;
                    EventHandler New_changed = (EventHandler)Delegate.Combine(Old_changed, value);
                    Current_changed = System.Threading.Interlocked.CompareExchange(ref _changed, New_changed, Old_changed);
                }
                while (Current_changed != Old_changed);
            }
            // Uses the same compare-and-swap loop as add, with Delegate.Remove. Removing a handler
            // that was never subscribed leaves the list unchanged.
            remove
            {
                EventHandler Old_changed;
                EventHandler Current_changed;
                do
                {
                    Old_changed = _changed;
                    EventHandler New_changed = (EventHandler)Delegate.Remove(Old_changed, value);
                    Current_changed = System.Threading.Interlocked.CompareExchange(ref _changed, New_changed, Old_changed);
                }
                while (Current_changed != Old_changed);
            }
        }

        /// <summary>
        /// Raises the <see cref="Changed">Changed</see> event.
        /// </summary>
        /// <param name="e"> contains event data</param>
        protected virtual void OnChanged(EventArgs e)
        {
            // Null means there are no subscribers. Because _changed is NonSerialized, it is also
            // null after deserialization until handlers are added again.
            if (this._changed != null)
            {
                _changed(this, e);
            }
        }

        /// <summary>
        /// Fires when changes occur that affect the axis on internal.
        /// </summary>
        [NonSerialized]
        private EventHandler _axisChanged;

        /// <summary>
        /// Occurs when the axis is changed on internal.
        /// </summary>
        internal event EventHandler FormatterChanged
        {
            // Uses the same compare-and-swap loop as Changed on a separate delegate list.
            // OnChanged never calls FormatterChanged subscribers, and RaiseFormatterChanged never
            // calls Changed subscribers.
            add
            {
                EventHandler Old_axisChanged;
                EventHandler Current_axisChanged;
                do
                {
                    Old_axisChanged = _axisChanged;
                    EventHandler New_axisChanged = (EventHandler)Delegate.Combine(Old_axisChanged, value);
                    Current_axisChanged = System.Threading.Interlocked.CompareExchange(ref _axisChanged, New_axisChanged, Old_axisChanged);
                }
                while (Current_axisChanged != Old_axisChanged);
            }
            remove
            {
                EventHandler Old_axisChanged;
                EventHandler Current_axisChanged;
                do
                {
                    Old_axisChanged = _axisChanged;
                    EventHandler New_axisChanged = (EventHandler)Delegate.Remove(Old_axisChanged, value);
                    Current_axisChanged = System.Threading.Interlocked.CompareExchange(ref _axisChanged, New_axisChanged, Old_axisChanged);
                }
                while (Current_axisChanged != Old_axisChanged);
            }
        }

        /// <summary>
        /// Raises the <see cref="FormatterChanged">FormatterChanged</see> event on internal.
        /// </summary>
        /// <param name="e"> contains event data</param>
        internal void RaiseFormatterChanged(EventArgs e)
        {
            // This event fires only when code calls RaiseFormatterChanged. Setting LabelFormatter
            // raises Changed, not this event.
            if (this._axisChanged != null)
            {
                _axisChanged(this, e);
            }
        }

        /// <summary>
        /// Gets or sets the label formatter
        /// for formatting axis label.
        /// </summary>
        /// <seealso cref="ILabelFormatter"/>
        [FpCategory("Category_Labels")]
        [System.ComponentModel.DefaultValue(null)]
        [ResourceKey("LabelFormatter")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [System.ComponentModel.Editor(typeof(FarPoint.Win.Chart.Design.LabelNumberFormatEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public ILabelFormatter LabelFormatter
        {
            get
            {
                return this._labelFormatter;
            }
            set
            {
                // The public setter always passes an empty format string. So when the formatter
                // actually changes, this also clears LabelNumberFormat on axes that implement
                // ILabelNumberFormat.
                SetLabelFormatter(value, string.Empty);
            }
        }

        /// <summary>
        /// Sets the label formatter with parameter.
        /// </summary>
        /// <param name="value">label formatter</param>
        /// <param name="format">define number label format</param>
        internal void SetLabelFormatter(ILabelFormatter value, string format)
        {
            // This is a reference comparison. Reassigning the same formatter instance does
            // nothing, and LabelNumberFormat is left as it was.
            if (this._labelFormatter != value)
            {
                if (this._labelFormatter != null)
                {
                    // Detaching first means later changes to the outgoing formatter no longer
                    // raise Changed on this axis.
                    this._labelFormatter.Changed -= new EventHandler(ILabelFormatter_Changed);
                }

                // Only axes that implement ILabelNumberFormat store the format string; for other
                // axes the format argument has no effect.
                if (this is ILabelNumberFormat)
                {
                    ((ILabelNumberFormat)this).LabelNumberFormat = format;
                }

                this._labelFormatter = value;

                if (this._labelFormatter != null)
                {
                    // This subscription links formatter edits to the axis: formatter Changed calls
                    // ILabelFormatter_Changed, which calls OnChanged.
                    this._labelFormatter.Changed += new EventHandler(ILabelFormatter_Changed);
                }
                // A single Changed event covers both the formatter swap and the format update.
                OnChanged(EventArgs.Empty);
            }
        }

        private void ILabelFormatter_Changed(object sender, EventArgs e)
        {
            // Forwards with a new EventArgs.Empty, so axis subscribers receive the axis as sender
            // rather than the formatter.
            OnChanged(EventArgs.Empty);
        }

        private void ResetFormatter()
        {
            // Writes the field directly, so unlike SetLabelFormatter it neither detaches the
            // handler nor raises Changed.
            _labelFormatter = null;
        }
    }
}
