namespace FarPoint.Win.Spread
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.ComponentModel;
    using global::System.Drawing;
    using global::System.Drawing.Design;
    using global::System.Threading;
    using global::System.Windows.Forms;
    using FarPoint.Win;
    using FarPoint.Win.Spread.Design;
    using FarPoint.Win.Spread.Model;
    using FarPoint.Win.Spread.DrawingSpace;
    using FarPoint.Win.Touch;

    public partial class RalraNo : Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation,
                            IInternalCommunication, ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, IHostChildControls,
                            IManipulationEvents, ITouchEvents, ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor
    {
        /// <summary>
        /// Gets or sets the color of the panel that opens when the end of a touch selection is touched.
        /// </summary>
        /// <returns>The background color of the panel that contains the fill position value and formula mode button that Spread displays when the end of a selection is touched.</returns>
        /// <remarks>The <see cref="P:FarPoint.Win.Spread.RalraNo.TouchSelectionGripperBackColor" /> property does not apply if the application targets the .NET Framework 4 Client Profile.</remarks>
        [DefaultValue(typeof(Color), "")]
        [Category("Appearance")]
        [FpDescription("RalraNo.TouchSelectionGripperBackColor")]
        public Color TouchSelectionGripperBackColor
        {
            get
            {
                return this.gripperBackColorValue;
            }
            set
            {
                // Equal colours short-circuit, so setting the same value raises no event and
                // causes no repaint.
                if (this.gripperBackColorValue != value)
                {
                    this.gripperBackColorValue = value;
                    SpreadView activeSpreadView = GetActiveSpreadView();
                    // The selection paint is refreshed immediately only while a cell is being
                    // edited and a view exists. In every other case the new colour appears on the
                    // next normal paint. The change event fires either way.
                    if (this.isEditing && activeSpreadView != null)
                    {
                        activeSpreadView.RefreshSelectionPaint();
                    }
                    RaiseTouchSelectionGripperBackColorChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to automatically scroll when the touch keyboard is shown.
        /// </summary>
        /// <returns>**true** if the display scrolls automatically when the touch keyboard is shown; otherwise, **false**.</returns>
        /// <remarks>
        /// <para>Set this property to specify whether Spread scrolls the display automatically when the touch keyboard is shown.
        /// If the active cell will be covered by the keyboard, 
        /// the display scrolls to the top left corner in automatic mode. 
        /// In manual mode, the user must scroll to see covered data and the keyboard may hide part of the spreadsheet.</para>
        /// </remarks>
        [DefaultValue(true)]
        [Category("Behavior")]
        [FpDescription("RalraNo.AutoScrollWhenKeyboardShowing")]
        public bool AutoScrollWhenKeyboardShowing
        {
            get
            {
                return this.allowZoom;
            }
            set
            {
                // The event is raised only on an actual change. Nothing is repainted or rescrolled
                // here; the new value is read when the keyboard next shows.
                if (this.allowZoom != value)
                {
                    this.allowZoom = value;
                    RaiseAutoScrollWhenKeyboardShowingChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a touch selection can be made by tapping outside an existing selection.
        /// </summary>
        /// <returns>**true** to allow the user to tap outside an existing selection and start a new selection; otherwise, **false**.</returns>
        /// <remarks>
        /// <para>Set the <see cref="P:FarPoint.Win.Spread.RalraNo.TapToAddSelection" /> property to configure whether a new touch selection can be made by tapping outside an existing selection.
        /// The sample below shows how to use touch selection at run-time.</para>
        /// <code>VB
        /// RalraNo1_Sheet1.SelectionPolicy= FarPoint.Win.Spread.SelectionPolicy.Range
        ///           RalraNo1_Sheet1.SelectionType = FarPoint.Win.Spread.SelectionType.Normal
        ///           RalraNo1.UseOptimizedSelectionForTouch = true
        ///           RalraNo1.TapToAddSelection = true
        /// </code>
        /// <code>C#
        /// RalraNo1_Sheet1.SelectionPolicy= SelectionPolicy.Range;
        /// RalraNo1_Sheet1.SelectionType = SelectionType.Normal;
        /// RalraNo1.UseOptimizedSelectionForTouch = true;
        /// RalraNo1.TapToAddSelection = true;
        /// </code>
        /// </remarks>
        [DefaultValue(false)]
        [Category("Behavior")]
        [FpDescription("RalraNo.TapToAddSelection")]
        public bool TapToAddSelection
        {
            get
            {
                return this.showHorizGrid;
            }
            set
            {
                if (this.showHorizGrid != value)
                {
                    this.showHorizGrid = value;
                    RaiseTapToAddSelectionChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether grippers show when editing a cell.
        /// </summary>
        /// <returns>**true** if grippers show when editing a cell; otherwise, **false**.</returns>
        [DefaultValue(true)]
        [Category("Behavior")]
        [FpDescription("RalraNo.ShowGrippersInEditingStatus")]
        public bool ShowGrippersInEditingStatus
        {
            get
            {
                return this.showGrippersFlag;
            }
            set
            {
                // The new setting is only stored and announced. Grippers already on screen are not
                // redrawn by this setter.
                if (value != this.showGrippersFlag)
                {
                    this.showGrippersFlag = value;
                    RaiseShowGrippersInEditingStatusChanged(EventArgs.Empty);
                }
            }
        }


        /// <summary>
        /// Occurs when the <see cref="P:FarPoint.Win.Spread.RalraNo.UseOptimizedSelectionForTouch" /> property changes.
        /// </summary>
        /// <remarks>Setting the <see cref="P:FarPoint.Win.Spread.RalraNo.UseOptimizedSelectionForTouch" /> property triggers the default action of the <see cref="E:FarPoint.Win.Spread.RalraNo.UseOptimizedSelectionForTouchChanged" /> event. This allows you to specify how Spread changes properties that work with a touch selection.
        /// <code> VB
        /// Private Sub Ralrano1_UseOptimizedSelectionForTouchChanged(ByVal sender As System.Object, ByVal e As System.EventArgs) Handles Ralrano1.UseOptimizedSelectionForTouchChanged
        /// 
        ///     ' Set the legacy behavior.
        /// 
        ///     Dim lb As LegacyBehaviors = Ralrano1.LegacyBehaviors
        /// 
        ///     If RalraNo1.UseOptimizedSelectionForTouch Then
        ///         lb = lb Or LegacyBehaviors.SelectBlockOptimization
        ///     Else
        ///         lb = lb And (Not LegacyBehaviors.SelectBlockOptimization)
        ///     End If
        /// 
        ///     Ralrano1.LegacyBehaviors = lb
        /// End Sub
        /// </code>
        /// <code>C#
        /// private void Ralrano1_UseOptimizedSelectionForTouchChanged(object sender, System.EventArgs e)
        /// {
        /// RalraNo1.LegacyBehaviors ^= LegacyBehaviors.SelectBlockOptimization;
        /// RalraNo1.TapToAddSelection = RalraNo1.UseTouchLayout;
        /// }
        /// </code>
        /// </remarks>
        [FpDescription("RalraNo.UseOptimizedSelectionForTouchChanged")]
        public event EventHandler? UseOptimizedSelectionForTouchChanged
        {
            add
            {
                // Take one snapshot of the field. Each retry compares against this snapshot, not
                // against a fresh read of the field.
                EventHandler eventHandler = this.optimizedTouchSelectionHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    // Lock-free add: Delegate.Combine builds a new delegate, and CompareExchange
                    // stores it only if the field still holds the snapshot read before the
                    // combine. If another thread swapped the field in between, the returned value
                    // differs from the snapshot and the loop retries with the fresh value, so no
                    // concurrent subscription is lost. Every add and remove accessor in this class
                    // follows the same pattern.
                    eventHandler = Interlocked.CompareExchange(ref this.optimizedTouchSelectionHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = this.optimizedTouchSelectionHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    // Delegate.Remove returns the snapshot unchanged when the handler was never
                    // subscribed, so the exchange succeeds and the loop ends after one pass.
                    // Removing the last handler stores null.
                    eventHandler = Interlocked.CompareExchange(ref this.optimizedTouchSelectionHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Occurs when the <see cref="P:FarPoint.Win.Spread.RalraNo.TouchSelectionGripperThickness" /> property value changes.
        /// </summary>
        [FpDescription("RalraNo.TouchSelectionGripperThicknessChanged")]
        public event EventHandler? TouchSelectionGripperThicknessChanged
        {
            add
            {
                EventHandler eventHandler = this.gripperThicknessHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref this.gripperThicknessHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = this.gripperThicknessHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref this.gripperThicknessHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Occurs when the <see cref="P:FarPoint.Win.Spread.RalraNo.TouchSelectionGripperLineColor" /> property value changes.
        /// </summary>
        [FpDescription("RalraNo.TouchSelectionGripperLineColorChanged")]
        public event EventHandler? TouchSelectionGripperLineColorChanged
        {
            add
            {
                EventHandler eventHandler = this.gripperLineColorHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref this.gripperLineColorHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = this.gripperLineColorHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref this.gripperLineColorHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Occurs when the <see cref="P:FarPoint.Win.Spread.RalraNo.TouchSelectionGripperBackColor" /> property value changes.
        /// </summary>
        [FpDescription("RalraNo.TouchSelectionGripperBackColorChanged")]
        public event EventHandler? TouchSelectionGripperBackColorChanged
        {
            add
            {
                EventHandler eventHandler = this.gripperBackColorHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref this.gripperBackColorHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = this.gripperBackColorHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref this.gripperBackColorHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Occurs when the <see cref="P:FarPoint.Win.Spread.RalraNo.TapToAddSelection" /> property value changes.
        /// </summary>
        [FpDescription("RalraNo.TapToAddSelectionChanged")]
        public event EventHandler? TapToAddSelectionChanged
        {
            add
            {
                EventHandler eventHandler = this.tapToAddSelectionHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref this.tapToAddSelectionHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = this.tapToAddSelectionHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref this.tapToAddSelectionHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Occurs when the <see cref="P:FarPoint.Win.Spread.RalraNo.ShowGrippersInEditingStatus" /> value value changes.
        /// </summary>
        [FpDescription("RalraNo.ShowGrippersInEditingStatusChanged")]
        public event EventHandler? ShowGrippersInEditingStatusChanged
        {
            add
            {
                EventHandler eventHandler = this.showGrippersHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref this.showGrippersHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = this.showGrippersHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref this.showGrippersHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Occurs after the property AutoScrollWhenKeyboardShowing has changed.
        /// </summary>
        [FpDescription("RalraNo.AutoScrollWhenKeyboardShowingChanged")]
        public event EventHandler? AutoScrollWhenKeyboardShowingChanged
        {
            add
            {
                EventHandler eventHandler = this.autoScrollHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref this.autoScrollHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = this.autoScrollHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref this.autoScrollHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Occurs when the <see cref="P:FarPoint.Win.Spread.RalraNo.InputScope" /> property changes.
        /// </summary>
        [FpDescription("RalraNo.InputScopeChanged")]
        public event EventHandler? InputScopeChanged
        {
            add
            {
                EventHandler eventHandler = this.inputScopeHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref this.inputScopeHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = this.inputScopeHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref this.inputScopeHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:FarPoint.Win.Spread.RalraNo.ShowGrippersInEditingStatusChanged" /> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> object that contains the event data.</param>
        protected virtual void OnShowGrippersInEditingStatusChanged(EventArgs e)
        {
            // The null-conditional invoke reads the field once. A handler removed on another
            // thread between the null check and the call therefore cannot cause a
            // NullReferenceException. Handlers run synchronously on the caller's thread.
            this.showGrippersHandler?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="E:FarPoint.Win.Spread.RalraNo.UseOptimizedSelectionForTouchChanged" /> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> object that contains the event data.</param>
        protected virtual void OnUseOptimizedSelectionForTouchChanged(EventArgs e)
        {
            this.optimizedTouchSelectionHandler?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="E:FarPoint.Win.Spread.RalraNo.TouchSelectionGripperThicknessChanged" /> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> object that contains the event data.</param>
        protected virtual void OnTouchSelectionGripperThicknessChanged(EventArgs e)
        {
            this.gripperThicknessHandler?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="E:FarPoint.Win.Spread.RalraNo.TouchSelectionGripperLineColorChanged" /> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> object that contains the event data.</param>
        protected virtual void OnTouchSelectionGripperLineColorChanged(EventArgs e)
        {
            this.gripperLineColorHandler?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="E:FarPoint.Win.Spread.RalraNo.TouchSelectionGripperBackColorChanged" /> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> object that contains the event data.</param>
        protected virtual void OnTouchSelectionGripperBackColorChanged(EventArgs e)
        {
            this.gripperBackColorHandler?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="E:FarPoint.Win.Spread.RalraNo.TapToAddSelectionChanged" /> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> object that contains the event data.</param>
        protected virtual void OnTapToAddSelectionChanged(EventArgs e)
        {
            this.tapToAddSelectionHandler?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="E:FarPoint.Win.Spread.RalraNo.InputScopeChanged" /> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> object that contains the event data.</param>
        protected virtual void OnInputScopeChanged(EventArgs e)
        {
            this.inputScopeHandler?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="E:FarPoint.Win.Spread.RalraNo.AutoScrollWhenKeyboardShowingChanged" /> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> object that contains the event data.</param>
        protected virtual void OnAutoScrollWhenKeyboardShowingChanged(EventArgs e)
        {
            autoScrollHandler?.Invoke(this, e);
        }

        internal void RaiseAutoScrollWhenKeyboardShowingChanged(EventArgs e)
        {
            OnAutoScrollWhenKeyboardShowingChanged(e);
        }

        internal void RaiseInputScopeChangedAndRefresh(EventArgs e)
        {
            // Subscribers are notified before the IME mode is reapplied to the active workbook, so
            // handlers run while the old mode is still in effect. spreadView must be non-null
            // here.
            OnInputScopeChanged(e);
            spreadView.GetActiveWorkbook().ApplyImeMode();
        }

        internal void RaiseShowGrippersInEditingStatusChanged(EventArgs e)
        {
            OnShowGrippersInEditingStatusChanged(e);
        }

        internal void RaiseUseOptimizedSelectionForTouchChanged(EventArgs e)
        {
            OnUseOptimizedSelectionForTouchChanged(e);
        }

        internal void RaiseTouchSelectionGripperThicknessChanged(EventArgs e)
        {
            OnTouchSelectionGripperThicknessChanged(e);
        }

        internal void RaiseTouchSelectionGripperLineColorChanged(EventArgs e)
        {
            OnTouchSelectionGripperLineColorChanged(e);
        }

        internal void RaiseTouchSelectionGripperBackColorChanged(EventArgs e)
        {
            OnTouchSelectionGripperBackColorChanged(e);
        }

        internal void RaiseTapToAddSelectionChanged(EventArgs e)
        {
            OnTapToAddSelectionChanged(e);
        }

        /// <summary>
        /// Displays the touch keyboard.
        /// </summary>
        public void ShowTouchKeyboard()
        {
            // BeginInvoke posts the call to this control's message loop instead of running it
            // inline. It therefore needs the window handle to exist, and the keyboard appears only
            // after the current message finishes. The hide call below runs synchronously on the
            // caller's thread.
            BeginInvoke(new MethodInvoker(NativeMessages.ShowTouchKeyboard));
        }

        /// <summary>
        /// Hides the touch keyboard.
        /// </summary>
        public void HideTouchKeyboard()
        {
            NativeMessages.HideTouchKeyboard();
        }

        /// <summary>
        /// Gets or sets a value that indicates which direction Spread can be panned when the user manipulates the spreadsheet or scrolls using the touch keyboard.
        /// </summary>
        /// <returns>A <see cref="T:FarPoint.Win.Spread.SpreadPanningMode" /> value. The default value is <b>Both</b>.</returns>
        /// <remarks>The <see cref="P:FarPoint.Win.Spread.RalraNo.PanningMode" /> property does not apply if the application targets the .NET Framework 4 Client Profile.</remarks>
        /// <example>
        /// The following example demonstrates how to set <see cref="P:FarPoint.Win.Spread.RalraNo.PanningMode" /> to the most commonly used method. For additional methods use IntelliSense from the auto-complete drop-down.
        /// <code> VB
        /// Ralrano1.PanningMode = SpreadPanningMode.Both
        /// </code>
        /// <code>C#
        /// Ralrano1.PanningMode = SpreadPanningMode.Both;
        /// </code>
        /// </example>
        [DefaultValue(SpreadPanningMode.Both)]
        [Category("Behavior")]
        [FpDescription("RalraNo.PanningMode")]
        public SpreadPanningMode PanningMode
        {
            get
            {
                return this.panningMode;
            }
            set
            {
                // Equal values return early, so subscribers see only real changes.
                // AllowUserToTouchZoom and BoundaryFeedbackMode use the same guard.
                if (this.panningMode == value)
                {
                    return;
                }
                this.panningMode = value;
                RaisePanningModeChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:FarPoint.Win.Spread.RalraNo.PanningModeChanged" /> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> object that contains the event data.</param>
        protected virtual void OnPanningModeChanged(EventArgs e)
        {
            panningModeHandler?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs after the <see cref="P:FarPoint.Win.Spread.RalraNo.PanningMode" /> property has changed.
        /// </summary>
        [FpDescription("RalraNo.PanningModeChanged")]
        public event EventHandler? PanningModeChanged
        {
            add
            {
                EventHandler eventHandler = this.panningModeHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref this.panningModeHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = this.panningModeHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref this.panningModeHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
        }

        internal void RaisePanningModeChanged(EventArgs e)
        {
            OnPanningModeChanged(e);
        }

        /// <summary>
        /// Gets or sets the indicator used to show the location of a column or row that has been resized to zero.
        /// </summary>
        /// <returns>A<see cref="T:FarPoint.Win.Spread.ResizeZeroIndicator" /> value. The default value is <b>Enhanced</b>.</returns>
        [Category("Behavior")]
        [FpDescription("RalraNo.ResizeZeroIndicator")]
        public ResizeZeroIndicator ResizeZeroIndicator
        {
            get
            {
                return this.resizeIndicatorValue;
            }
            set
            {
                if (this.resizeIndicatorValue == value)
                {
                    return;
                }
                this.resizeIndicatorValue = value;
                // A zero-size indicator changes how hidden columns and rows are laid out and
                // drawn. Both layouts are invalidated, and so are the column header, column footer
                // and row header cells. With no active view, only the field changes and the event
                // still fires.
                SpreadView activeSpreadView = GetActiveSpreadView();
                if (activeSpreadView != null)
                {
                    activeSpreadView.InvalidateColumnLayout();
                    activeSpreadView.InvalidateRowLayout();
                    activeSpreadView.InvalidateColumnHeaderCells(-1, -1, -1, -1);
                    activeSpreadView.InvalidateColumnFooterCells(-1, -1, -1, -1);
                    activeSpreadView.InvalidateRowHeaderCells(-1, -1, -1, -1);
                }
                // The event is raised after the view has been invalidated, so handlers see the new
                // value with repainting already queued.
                RaiseResizeZeroIndicatorChanged(EventArgs.Empty);
            }
        }

        private bool ShouldSerializeResizeZeroIndicator()
        {
            // The designer default depends on LegacyBehaviors. With PropertyDefaults set, Basic is
            // the default and is not serialized; otherwise Enhanced is. That is why the property
            // carries no DefaultValue attribute. Changing either default here also changes which
            // stored forms and designer files omit the value.
            if ((LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.PropertyDefaults) != 0)
            {
                return ResizeZeroIndicator != ResizeZeroIndicator.Default;
            }
            return ResizeZeroIndicator != ResizeZeroIndicator.Enhanced;
        }

        /// <summary>
        /// Raises the <see cref="E:FarPoint.Win.Spread.RalraNo.ResizeZeroIndicatorChanged" /> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> object that contains the event data.</param>
        protected virtual void OnResizeZeroIndicatorChanged(EventArgs e)
        {
            resizeZeroIndicatorHandler?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs after the indicator used to show the location of a column that has been resized to zero has changed.
        /// </summary>
        [FpDescription("RalraNo.ResizeZeroIndicatorChanged")]
        public event EventHandler? ResizeZeroIndicatorChanged
        {
            add
            {
                EventHandler eventHandler = this.resizeZeroIndicatorHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref this.resizeZeroIndicatorHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = this.resizeZeroIndicatorHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref this.resizeZeroIndicatorHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
        }

        internal void RaiseResizeZeroIndicatorChanged(EventArgs e)
        {
            OnResizeZeroIndicatorChanged(e);
        }

        /// <summary>
        /// Gets or sets the method used to provide feedback when resizing an object to its limits.
        /// </summary>
        /// <returns>A <see cref="T:FarPoint.Win.Spread.BoundaryFeedbackMode" /> value. The default value is <b>Split</b>.</returns>
        [DefaultValue(BoundaryFeedbackMode.Split)]
        [Category("Behavior")]
        [FpDescription("RalraNo.BoundaryFeedbackMode")]
        public BoundaryFeedbackMode BoundaryFeedbackMode
        {
            get
            {
                return this.boundaryMode;
            }
            set
            {
                if (this.boundaryMode == value)
                {
                    return;
                }
                this.boundaryMode = value;
                RaiseBoundaryFeedbackModeChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:FarPoint.Win.Spread.RalraNo.BoundaryFeedbackModeChanged" /> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> object that contains the event data.</param>
        protected virtual void OnBoundaryFeedbackModeChanged(EventArgs e)
        {
            boundaryFeedbackHandler?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs after the method of providing feedback when resizing an object to its limits has changed.
        /// </summary>
        [FpDescription("RalraNo.BoundaryFeedbackModeChanged")]
        public event EventHandler? BoundaryFeedbackModeChanged
        {
            add
            {
                EventHandler eventHandler = boundaryFeedbackHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref boundaryFeedbackHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = boundaryFeedbackHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref boundaryFeedbackHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
        }

        internal void RaiseBoundaryFeedbackModeChanged(EventArgs e)
        {
            OnBoundaryFeedbackModeChanged(e);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user is allowed to zoom using a pinch gesture on a touch-enabled display.
        /// </summary>
        /// <returns>**true** if a zoom gesture zooms the spreadsheet by the specified zoom factor; otherwise, **false**. The default value is **true**.</returns>
        [DefaultValue(true)]
        [Category("Behavior")]
        [FpDescription("RalraNo.AllowUserToTouchZoom")]
        public bool AllowUserToTouchZoom
        {
            get
            {
                return this.touchFeedback;
            }
            set
            {
                if (this.touchFeedback == value)
                {
                    return;
                }
                this.touchFeedback = value;
                RaiseAllowUserToTouchZoomChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:FarPoint.Win.Spread.RalraNo.AllowUserToTouchZoomChanged" /> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> object that contains the event data.</param>
        protected virtual void OnAllowUserToTouchZoomChanged(EventArgs e)
        {
            allowTouchZoomHandler?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs after the <see cref="P:FarPoint.Win.Spread.RalraNo.AllowUserToTouchZoom" /> property value changes.
        /// </summary>
        [FpDescription("RalraNo.AllowUserToTouchZoomChanged")]
        public event EventHandler? AllowUserToTouchZoomChanged
        {
            add
            {
                EventHandler eventHandler = this.allowTouchZoomHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref this.allowTouchZoomHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = this.allowTouchZoomHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref this.allowTouchZoomHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
        }

        internal void RaiseAllowUserToTouchZoomChanged(EventArgs e)
        {
            OnAllowUserToTouchZoomChanged(e);
        }

        /// <summary>
        /// Gets or sets a value indicating the maximum height or width of each cell in the row header of the sheet when the <see cref="P:FarPoint.Win.Spread.HeaderLayoutPolicy.UseWidestString" /> property is set and the <see cref="P:FarPoint.Win.Spread.Model.GeneralSheetSetting.RowHeaderAutoFitMode" /> property is set to <b>FitToCells</b>.
        /// </summary>
        /// <returns>The maximum height or width of each cell in the row header of the sheet when the <see cref="P:FarPoint.Win.Spread.HeaderLayoutPolicy.UseWidestString" /> and <see cref="P:FarPoint.Win.Spread.Model.GeneralSheetSetting.RowHeaderAutoFitMode" /> properties are set. The default value is 0.</returns>
        [FpDescription("RalraNo.RowHeaderAutoWithMax")]
        [DefaultValue(0)]
        public int RowHeaderAutoWidthMax
        {
            get
            {
                return this.ScrollOffset;
            }
            set
            {
                if (this.ScrollOffset != value)
                {
                    // Changing this width limit resets the active view's layout at once, so row
                    // header widths are recomputed. No change event is raised, and ActiveView must
                    // be non-null when the value changes.
                    this.ScrollOffset = value;
                    ActiveView.ResetLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets the minimum zoom factor that Spread can zoom out to when the user makes a zoom gesture.
        /// </summary>
        /// <returns>A single-precision floating-point number that is the minimum zoom factor. The default value is .25.</returns>
        /// <remarks>
        /// <para>Set the <see cref="P:FarPoint.Win.Spread.RalraNo.MinZoomFactor" /> property to limit the amount Spread can be zoomed out to via user interaction. The value can be from 0.25 to 4.  However, the value must be less than or equal to the <see cref="P:FarPoint.Win.Spread.RalraNo.MaxZoomFactor" />. The default value is 0.25.  It cannot be changed in design mode.</para>
        /// </remarks>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [FpDescription("RalraNo.MinZoomFactor")]
        public float MinZoomFactor
        {
            get
            {
                return spreadView.MinZoomFactor;
            }
            set
            {
                // Reads and writes go straight to spreadView. Any range check against
                // MaxZoomFactor happens there, not in this setter. The property is hidden from the
                // designer and is not serialized.
                spreadView.MinZoomFactor = value;
            }
        }

        /// <summary>
        /// Gets or sets a collection of zoom factors that represent snap points.
        /// </summary>
        /// <returns>A collection of single-precision floating-point numbers that represent zoom factors. The default value contains the zoom factors 0.5, 0.75, 1, and 2.</returns>
        [Editor(typeof(TouchZoomSnapPointsEditor), typeof(UITypeEditor))]
        [MergableProperty(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [FpDescription("RalraNo.TouchZoomSnapPoints")]
        [Category("Behavior")]
        public List<float> TouchZoomSnapPoints
        {
            get
            {
                // This returns the live list, not a copy. Adding or removing snap points takes
                // effect directly and raises no change event. The property has no setter; designer
                // serialization writes the list contents.
                return this.columnWidths;
            }
        }

        /// <summary>
        /// Gets or sets the maximum distance (inside or outside) a snap point that Spread can snap to when zooming in or out.
        /// </summary>
        /// <returns>A single-precision floating-point number that is the maximum distance from a snap point. The default value is .05.</returns>
        /// <remarks>
        /// <para>Set the <see cref="P:FarPoint.Win.Spread.RalraNo.TouchZoomSnapDistance" /> property to specify how close the zoom needs to be to a snap point before it will snap to that value. The value can be from any positive number. The distance is percentage for the zoom factor,so ".05" is 5% or results in a snap between .95 and 1.05 when targeting 1 as the snap point.</para>
        /// </remarks>
        [DefaultValue(0.05f)]
        [Category("Behavior")]
        [FpDescription("RalraNo.TouchZoomSnapDistance")]
        public float TouchZoomSnapDistance
        {
            get
            {
                return this.snapDistanceValue;
            }
            set
            {
                // This is an exact float comparison. A value that differs only by rounding counts
                // as a change and raises the event. The value is a fraction of the zoom factor:
                // 0.05 around a snap point of 1 covers the range 0.95 to 1.05.
                if (this.snapDistanceValue == value)
                {
                    return;
                }
                this.snapDistanceValue = value;
                RaiseTouchZoomSnapDistanceChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:FarPoint.Win.Spread.RalraNo.TouchZoomSnapDistanceChanged" /> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> object that contains the event data.</param>
        protected virtual void OnTouchZoomSnapDistanceChanged(EventArgs e)
        {
            touchZoomSnapDistanceHandler?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs after the <see cref="P:FarPoint.Win.Spread.RalraNo.TouchZoomSnapDistance" /> property has changed.
        /// </summary>
        [FpDescription("RalraNo.TouchZoomSnapDistanceChanged")]
        public event EventHandler? TouchZoomSnapDistanceChanged
        {
            add
            {
                EventHandler eventHandler = this.touchZoomSnapDistanceHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref this.touchZoomSnapDistanceHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = this.touchZoomSnapDistanceHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref this.touchZoomSnapDistanceHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
        }

        internal void RaiseTouchZoomSnapDistanceChanged(EventArgs e)
        {
            OnTouchZoomSnapDistanceChanged(e);
        }

        /// <summary>
        /// Gets or sets a value indicating whether a border displays around the selections.
        /// </summary>
        /// <returns>**true** if the border displays around the selections; otherwise, **false**.</returns>
        [DefaultValue(true)]
        [Category("Behavior")]
        [FpDescription("RalraNo.PaintSelectionBorder")]
        public bool PaintSelectionBorder
        {
            get
            {
                return this.allowResizing;
            }
            set
            {
                // Only a real change triggers a repaint of the whole control. No change event
                // exists for this property. PaintSelectionHeader and PaintActiveCellInSelection
                // below behave the same way.
                if (this.allowResizing != value)
                {
                    this.allowResizing = value;
                    base.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the row and column headers of selected cells are highlighted.
        /// </summary>
        /// <returns>**true** if the headers of selected cells are highlighted; otherwise, **false**.</returns>
        [DefaultValue(true)]
        [Category("Behavior")]
        [FpDescription("RalraNo.paintSelectionHeader")]
        public bool PaintSelectionHeader
        {
            get
            {
                return this.allowMoving;
            }
            set
            {
                if (this.allowMoving != value)
                {
                    this.allowMoving = value;
                    base.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the active cell can be selected.
        /// </summary>
        /// <returns>**true** if the active cell can be selected; otherwise, **false**.</returns>
        [DefaultValue(false)]
        [Category("Behavior")]
        [FpDescription("RalraNo.paintActiveCellInSelection")]
        public bool PaintActiveCellInSelection
        {
            get
            {
                return this.activeCellPaintFlag;
            }
            set
            {
                if (this.activeCellPaintFlag != value)
                {
                    this.activeCellPaintFlag = value;
                    base.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that changes the position that the spreadsheet indicator displays.
        /// </summary>
        /// <returns>The number of pixels to adjust the position of the spreadsheet indicator. The default value is 0.</returns>
        /// <exception cref="T:System.ArgumentOutOfRangeException">The value must be greater than or equal to zero.</exception>
        [DefaultValue(0)]
        [Category("Appearance")]
        [FpDescription("RalraNo.HeaderIndicatorPositionAdjusting")]
        public int HeaderIndicatorPositionAdjusting
        {
            get
            {
                return this.headerAdjustValue;
            }
            set
            {
                // Validation runs before the equality check, so a negative value always throws,
                // even when nothing would change. The stored value is therefore never negative.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("HeaderIndicatorPositionAdjusting", value, global::SpreadResources.ResourceStrings2.GetString("RalraNo.HeaderIndicatorPositionAdjustingOutOfRange"));
                }
                if (this.headerAdjustValue == value)
                {
                    return;
                }
                this.headerAdjustValue = value;
                // The change event fires before Invalidate. Handlers that read layout see the new
                // value, but the control has not yet repainted.
                RaiseHeaderIndicatorPositionAdjustingChanged(EventArgs.Empty);
                base.Invalidate();
            }
        }

        /// <summary>
        /// Raises the <see cref="E:FarPoint.Win.Spread.RalraNo.HeaderIndicatorPositionAdjustingChanged" /> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> object that contains the event data.</param>
        protected virtual void OnHeaderIndicatorPositionAdjustingChanged(EventArgs e)
        {
            headerIndicatorAdjustHandler?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs after the property HeaderIndicatorPositionAdjusting has changed.
        /// </summary>
        [FpDescription("RalraNo.HeaderIndicatorPositionAdjustingChanged")]
        public event EventHandler? HeaderIndicatorPositionAdjustingChanged
        {
            add
            {
                EventHandler eventHandler = this.headerIndicatorAdjustHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref this.headerIndicatorAdjustHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = this.headerIndicatorAdjustHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref this.headerIndicatorAdjustHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
        }

        internal void RaiseHeaderIndicatorPositionAdjustingChanged(EventArgs e)
        {
            OnHeaderIndicatorPositionAdjustingChanged(e);
        }

        /// <summary>
        /// Occurs after the height of one or more rows has changed.
        /// </summary>
        [FpDescription("RalraNo.RowHeightChanged")]
        public event RowHeightChangedEventHandler? RowHeightChanged
        {
            add
            {
                RowHeightChangedEventHandler rowHeightChangedEventHandler = this.rowHeightChangedHandler;
                RowHeightChangedEventHandler rowHeightChangedEventHandler2;
                do
                {
                    rowHeightChangedEventHandler2 = rowHeightChangedEventHandler;
                    RowHeightChangedEventHandler value2 = (RowHeightChangedEventHandler)Delegate.Combine(rowHeightChangedEventHandler2, value);
                    rowHeightChangedEventHandler = Interlocked.CompareExchange(ref this.rowHeightChangedHandler, value2, rowHeightChangedEventHandler2);
                }
                while ((object)rowHeightChangedEventHandler != rowHeightChangedEventHandler2);
            }
            remove
            {
                RowHeightChangedEventHandler rowHeightChangedEventHandler = this.rowHeightChangedHandler;
                RowHeightChangedEventHandler rowHeightChangedEventHandler2;
                do
                {
                    rowHeightChangedEventHandler2 = rowHeightChangedEventHandler;
                    RowHeightChangedEventHandler value2 = (RowHeightChangedEventHandler)Delegate.Remove(rowHeightChangedEventHandler2, value);
                    rowHeightChangedEventHandler = Interlocked.CompareExchange(ref this.rowHeightChangedHandler, value2, rowHeightChangedEventHandler2);
                }
                while ((object)rowHeightChangedEventHandler != rowHeightChangedEventHandler2);
            }
        }
        /// <summary>
        /// Raises the <see cref="E:FarPoint.Win.Spread.RalraNo.RowHeightChanged" /> event.
        /// </summary>
        /// <param name="e">The <see cref="T:FarPoint.Win.Spread.RowHeightChangedEventArgs" /> object that contains event data.</param>
        protected virtual void OnRowHeightChanged(RowHeightChangedEventArgs e)
        {
            // OnRowHeightChanged calls handlers directly in subscription order. An exception in
            // one handler stops the handlers after it.
            if (this.rowHeightChangedHandler != null)
            {
                this.rowHeightChangedHandler(this, e);
            }
        }
        /// <summary>
        /// This packs the view, the affected rows list and the two flags into the event args in the
        /// order given, then raises RowHeightChanged through the overridable On method so that
        /// derived controls can intercept it.
        /// </summary>
        internal void RaiseRowHeightChanged(SpreadView view, ArrayList rowList, bool header, bool footer)
        {
            RowHeightChangedEventArgs e = new RowHeightChangedEventArgs(view, rowList, header, footer);
            OnRowHeightChanged(e);
        }
    }
}
