/*
 * Passes the control's clipboard, zoom, shape, annotation, tip, grouping, filter-bar, cell and
 * drag notifications on to subscribers. Each public event keeps its handlers in a private delegate
 * field, and its add and remove accessors update that field with a lock-free compare-and-swap
 * loop, so concurrent subscriptions do not overwrite each other. The internal Raise and Request
 * methods build an event-args object and pass it to a protected virtual On method, which invokes
 * the field's delegate when it is non-null. Afterwards they read back what handlers set, such as
 * Cancel, ShowTip, Handled, a new zoom factor, or ref values like the next cell or the drag
 * action. A few Raise methods do extra work: cell clicks and double clicks first notify the
 * worksheet, drag moves force content moving off when the root sheet is data-bound, entering a
 * cell resyncs the formula text box, and shape events can be suppressed for charts.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Touch;

namespace FarPoint.Win.Spread
{
    public partial class RalraNo :
        Control, ISerializeSupport, ISerializeSettings, ISerializeStyles,
        ISerializeData, ISerializePresentation2, ISerializePresentation,
        IInternalCommunication, ISupportInitialize, ISerializeSupport3,
        ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport,
        IHostChildControls, IManipulationEvents, ITouchEvents, ITouchStatusProvider,
        ISheetViewInitializer, ICustomTypeDescriptor
    {
        /// <summary>
        /// Fires when the content of the ClipBoard will be overridden.
        /// </summary>
        [Category("Action")]
        [FpDescription("RalraNo.ClipboardChanging")]
        public event EventHandler ClipboardChanging
        {
            // The add accessor takes a snapshot of the handler field, builds a combined delegate
            // from it, and publishes the result with Interlocked.CompareExchange only if the field
            // still holds that snapshot. Delegates are immutable, so Combine never alters the
            // snapshot itself and a retry simply starts again from the newer value.
            add
            {
                EventHandler eventHandler = clipboardChangingHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    // CompareExchange returns the field's value as it was before the swap attempt.
                    // If another thread subscribed in between, that value differs from
                    // eventHandler2 and the loop repeats from it. Example: the snapshot holds A,
                    // another thread stores A+B, our swap to A+C fails, and the next pass builds
                    // A+B+C.
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref clipboardChangingHandler, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            // Removal mirrors add. Delegate.Remove drops the last matching occurrence from the
            // snapshot's invocation list and returns the list unchanged when value is absent. It
            // yields null when the final handler goes, and the null test in the On method relies
            // on that.
            remove
            {
                EventHandler eventHandler = clipboardChangingHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    var value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    // The loop ends only when the swap succeeded, meaning no other thread changed
                    // the field between the read and the exchange.
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref clipboardChangingHandler, value2,
                                                                                      eventHandler2);
                } while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Fires clipboard changing event.
        /// </summary>
        internal void RaiseClipboardChanging()
        {
            // EventArgs.Empty is a shared instance, so handlers receive nothing beyond the sender.
            OnClipboardChanging(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="ClipboardChanging"/>
        /// </summary>
        public virtual void OnClipboardChanging(EventArgs e)
        {
            // Unlike most On methods here it is public, so code outside the class can raise the
            // event too. Handlers run only when at least one is subscribed, because an empty field
            // is null and invoking it would throw.
            if (clipboardChangingHandler != null)
            {
                clipboardChangingHandler(this, e);
            }
        }
        /// <summary>
        /// Fires when the UserZooming event occurs.
        /// </summary>
        [Category("Action")]
        [FpDescription("RalraNo.UserZooming")]
        public event UserZoomingEventHandler UserZooming
        {
            // Same compare-and-swap subscription loop as ClipboardChanging, applied to
            // userZoomingHandler. References are compared, so a retry happens only when another
            // thread replaced the list mid-update.
            add
            {
                UserZoomingEventHandler userZoomingEventHandler = userZoomingHandler;
                UserZoomingEventHandler userZoomingEventHandler2;
                do
                {
                    userZoomingEventHandler2 = userZoomingEventHandler;
                    UserZoomingEventHandler value2 = (UserZoomingEventHandler)Delegate.Combine(userZoomingEventHandler2, value);
                    userZoomingEventHandler = System.Threading.Interlocked.CompareExchange(ref userZoomingHandler, value2, userZoomingEventHandler2);
                }
                while (userZoomingEventHandler != userZoomingEventHandler2);
            }
            // Unsubscribing a handler that was never added leaves the field as it was, and the
            // swap then succeeds on the first pass.
            remove
            {
                UserZoomingEventHandler userZoomingEventHandler = userZoomingHandler;
                UserZoomingEventHandler userZoomingEventHandler2;
                do
                {
                    userZoomingEventHandler2 = userZoomingEventHandler;
                    UserZoomingEventHandler value2 = (UserZoomingEventHandler)Delegate.Remove(userZoomingEventHandler2, value);
                    userZoomingEventHandler = System.Threading.Interlocked.CompareExchange(ref userZoomingHandler, value2, userZoomingEventHandler2);
                } while (userZoomingEventHandler != userZoomingEventHandler2);
            }
        }

        /// <summary>
        /// Fires user zooming event.
        /// </summary>
        internal float RaiseUserZooming(float scaleFactor, float newScaleFactor)
        {
            // The args carry both the current and the proposed scale factor, so a handler can
            // compare them before deciding.
            ZoomEventArgs zoomEventArgs = new ZoomEventArgs(scaleFactor, newScaleFactor);
            OnUserZooming(zoomEventArgs);
            // The caller receives NewZoomFactor as it reads after handlers ran, so a handler can
            // substitute a different zoom level. With no subscribers the args are never touched
            // after construction.
            return zoomEventArgs.NewZoomFactor;
        }
        /// <summary>
        /// Raises the <see cref="UserZooming"/>
        /// </summary>
        protected virtual void OnUserZooming(ZoomEventArgs e)
        {
            // Null while nobody listens, so OnUserZooming is a no-op and RaiseUserZooming's result
            // comes from the untouched args.
            if (userZoomingHandler != null)
            {
                userZoomingHandler(this, e);
            }
        }
        /// <summary>
        /// Fires when the ShapeActivated event occurs.
        /// </summary>
        [Category("Action")]
        [FpDescription("RalraNo.ShapeActivated")]
        public event EventHandler ShapeActivated
        {
            // Shape activation subscriptions use the same lock-free loop on shapeActivatedHandler.
            add
            {
                EventHandler eventHandler = shapeActivatedHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref shapeActivatedHandler, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = shapeActivatedHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    var value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref shapeActivatedHandler, value2, eventHandler2);
                } while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Fires the shape activated event.
        /// </summary>
        internal void RaiseShapeActivated()
        {
            // The notification is skipped only when all three hold: SuppressChartEvents is on, a
            // windowless element exists, and IsSpreadChart reports that element as a chart. The
            // null test runs first, so IsSpreadChart is not called with a null element from here.
            // Example: suppression is on but windowlessElement is null, so the event still fires.
            if ((SuppressChartEvents && windowlessElement != null) && (IsSpreadChart(windowlessElement)))
                return;

            // Reached for every non-chart element, and also for charts while SuppressChartEvents
            // is off.
            OnShapeActivated(EventArgs.Empty);
        }
        /// <summary>
        /// Fires when the SheetNameChanged event occurs.
        /// </summary>
        internal event SheetNameChangedEventHandler SheetNameChanged
        {
            // An internal event with no designer attributes, but it uses the same compare-and-swap
            // subscription as the public ones.
            add
            {
                SheetNameChangedEventHandler sheetNameChangedEventHandler = sheetNameChangedHandler;
                SheetNameChangedEventHandler sheetNameChangedEventHandler2;
                do
                {
                    sheetNameChangedEventHandler2 = sheetNameChangedEventHandler;
                    SheetNameChangedEventHandler value2 = (SheetNameChangedEventHandler)Delegate.Combine(sheetNameChangedEventHandler2, value);
                    sheetNameChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref sheetNameChangedHandler, value2, sheetNameChangedEventHandler2);
                }
                while (sheetNameChangedEventHandler != sheetNameChangedEventHandler2);
            }
            remove
            {
                SheetNameChangedEventHandler sheetNameChangedEventHandler = sheetNameChangedHandler;
                SheetNameChangedEventHandler sheetNameChangedEventHandler2;
                do
                {
                    sheetNameChangedEventHandler2 = sheetNameChangedEventHandler;
                    var value2 = (SheetNameChangedEventHandler)Delegate.Remove(sheetNameChangedEventHandler2, value);
                    sheetNameChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref sheetNameChangedHandler, value2, sheetNameChangedEventHandler2);
                } while (sheetNameChangedEventHandler != sheetNameChangedEventHandler2);
            }
        }

        /// <summary>
        /// Fires the sheet name changed event.
        /// </summary>
        internal void RaiseSheetNameChanged(SheetView sheet)
        {
            // The args object is built only when someone listens, which avoids an allocation on
            // each rename with no subscribers. No virtual On method exists for this event, so
            // subclasses cannot intercept it by overriding.
            if (sheetNameChangedHandler != null)
            {
                SheetNameChangedEventArgs e = new SheetNameChangedEventArgs(sheet);

                sheetNameChangedHandler(this, e);
            }
        }
        /// <summary>
        /// Raises the <see cref="ShapeActivated"/>
        /// </summary>
        protected virtual void OnShapeActivated(EventArgs e)
        {
            // Shared by RaiseShapeActivated, which filters chart elements before calling it.
            // Direct callers of this method bypass that filter.
            if (shapeActivatedHandler != null)
            {
                shapeActivatedHandler(this, e);
            }
        }
        /// <summary>
        /// Fires when the AnnotationModeStarting event occurs.
        /// </summary>
        [Category("Action")]
        [FpDescription("RalraNo.AnnotationModeStarting")]
        public event AnnotationModeStartingEventHandler AnnotationModeStarting
        {
            // Subscription for AnnotationModeStarting, using the same retry-until-unchanged
            // pattern.
            add
            {
                AnnotationModeStartingEventHandler annotationModeStartingEventHandler = annotationModeStartingHandler;
                AnnotationModeStartingEventHandler annotationModeStartingEventHandler2;
                do
                {
                    annotationModeStartingEventHandler2 = annotationModeStartingEventHandler;
                    AnnotationModeStartingEventHandler value2 = (AnnotationModeStartingEventHandler)Delegate.Combine(annotationModeStartingEventHandler2, value);
                    annotationModeStartingEventHandler = System.Threading.Interlocked.CompareExchange(ref annotationModeStartingHandler, value2, annotationModeStartingEventHandler2);
                }
                while (annotationModeStartingEventHandler != annotationModeStartingEventHandler2);
            }
            remove
            {
                AnnotationModeStartingEventHandler annotationModeStartingEventHandler = annotationModeStartingHandler;
                AnnotationModeStartingEventHandler annotationModeStartingEventHandler2;
                do
                {
                    annotationModeStartingEventHandler2 = annotationModeStartingEventHandler;
                    var value2 = (AnnotationModeStartingEventHandler)Delegate.Remove(annotationModeStartingEventHandler2, value);
                    annotationModeStartingEventHandler = System.Threading.Interlocked.CompareExchange(ref annotationModeStartingHandler, value2, annotationModeStartingEventHandler2);
                } while (annotationModeStartingEventHandler != annotationModeStartingEventHandler2);
            }
        }

        /// <summary>
        /// Fires the annotation mode starting event.
        /// </summary>
        internal bool RaiseAnnotationModeStarting(Control owner, AnnotationMode mode)
        {
            // The owner control and the mode both travel in the args, so handlers can tell which
            // control is entering which annotation mode.
            AnnotationModeEventArgs arg = new AnnotationModeEventArgs(owner, mode);
            OnAnnotationModeStarting(arg);

            // Returns true when the start may proceed, that is, when no handler set Cancel. The
            // filter-bar, cell-click, drag and advance Raise methods return Cancel itself, so
            // there true means the opposite.
            return !arg.Cancel;
        }
        /// <summary>
        /// Raises the <see cref="AnnotationModeStarting"/>
        /// </summary>
        protected virtual void OnAnnotationModeStarting(AnnotationModeEventArgs e)
        {
            if (annotationModeStartingHandler != null)
            {
                annotationModeStartingHandler(this, e);
            }
        }
        /// <summary>
        /// Fires when the AnnotationModeEnding event occurs.
        /// </summary>
        [Category("Action")]
        [FpDescription("RalraNo.AnnotationModeEnding")]
        public event AnnotationModeEndingEventHandler AnnotationModeEnding
        {
            // Subscription for AnnotationModeEnding, which has its own delegate field separate
            // from the starting event.
            add
            {
                AnnotationModeEndingEventHandler annotationModeEndingEventHandler = annotationModeEndingHandler;
                AnnotationModeEndingEventHandler annotationModeEndingEventHandler2;
                do
                {
                    annotationModeEndingEventHandler2 = annotationModeEndingEventHandler;
                    AnnotationModeEndingEventHandler value2 = (AnnotationModeEndingEventHandler)Delegate.Combine(annotationModeEndingEventHandler2, value);
                    annotationModeEndingEventHandler = System.Threading.Interlocked.CompareExchange(ref annotationModeEndingHandler, value2, annotationModeEndingEventHandler2);
                }
                while (annotationModeEndingEventHandler != annotationModeEndingEventHandler2);
            }
            remove
            {
                AnnotationModeEndingEventHandler annotationModeEndingEventHandler = annotationModeEndingHandler;
                AnnotationModeEndingEventHandler annotationModeEndingEventHandler2;
                do
                {
                    annotationModeEndingEventHandler2 = annotationModeEndingEventHandler;
                    var value2 = (AnnotationModeEndingEventHandler)Delegate.Remove(annotationModeEndingEventHandler2, value);
                    annotationModeEndingEventHandler = System.Threading.Interlocked.CompareExchange(ref annotationModeEndingHandler, value2, annotationModeEndingEventHandler2);
                } while (annotationModeEndingEventHandler != annotationModeEndingEventHandler2);
            }
        }

        /// <summary>
        /// Fires the annotation mode ending event.
        /// </summary>
        internal bool RaiseAnnotationModeEnding(Control owner, AnnotationMode mode)
        {
            // The same AnnotationModeEventArgs type as the starting event is used, so one handler
            // method can serve both events.
            AnnotationModeEventArgs arg = new AnnotationModeEventArgs(owner, mode);
            OnAnnotationModeEnding(arg);

            // Uses the same inverted result as RaiseAnnotationModeStarting: true lets annotation
            // mode end, and false means a handler vetoed it.
            return !arg.Cancel;
        }
        /// <summary>
        /// Raises the <see cref="AnnotationModeEnding"/>
        /// </summary>
        protected virtual void OnAnnotationModeEnding(AnnotationModeEventArgs e)
        {
            if (annotationModeEndingHandler != null)
            {
                annotationModeEndingHandler(this, e);
            }
        }
        /// <summary>
        /// Fires when the ShapeDeactivated event occurs.
        /// </summary>
        [Category("Action")]
        [FpDescription("RalraNo.ShapeDeactivated")]
        public event EventHandler ShapeDeactivated
        {
            // Subscription for ShapeDeactivated, kept in shapeDeactivatedHandler.
            add
            {
                EventHandler eventHandler = shapeDeactivatedHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref shapeDeactivatedHandler, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = shapeDeactivatedHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    var value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref shapeDeactivatedHandler, value2, eventHandler2);
                } while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Fires the shape deactivated event.
        /// </summary>
        internal void RaiseShapeDeactivated()
        {
            // Uses the same chart suppression test as RaiseShapeActivated, so activation and
            // deactivation of a chart element are suppressed or raised together.
            if ((SuppressChartEvents && windowlessElement != null) && (IsSpreadChart(windowlessElement)))
                return;

            OnShapeDeactivated(EventArgs.Empty);
        }
        /// <summary>
        /// Raises the <see cref="ShapeDeactivated"/>
        /// </summary>
        protected virtual void OnShapeDeactivated(EventArgs e)
        {
            if (shapeDeactivatedHandler != null)
            {
                shapeDeactivatedHandler(this, e);
            }
        }
        /// <summary>
        /// Fires when a sheet view is created.
        /// </summary>
        [Category("Behavior")]
        [FpDescription("RalraNo.ChildViewCreated")]
        public event ChildViewCreatedEventHandler ChildViewCreated
        {
            // Subscription for ChildViewCreated, kept in childViewCreatedHandler.
            add
            {
                ChildViewCreatedEventHandler childViewCreatedEventHandler = childViewCreatedHandler;
                ChildViewCreatedEventHandler childViewCreatedEventHandler2;
                do
                {
                    childViewCreatedEventHandler2 = childViewCreatedEventHandler;
                    ChildViewCreatedEventHandler value2 = (ChildViewCreatedEventHandler)Delegate.Combine(childViewCreatedEventHandler2, value);
                    childViewCreatedEventHandler = System.Threading.Interlocked.CompareExchange(ref childViewCreatedHandler, value2, childViewCreatedEventHandler2);
                }
                while (childViewCreatedEventHandler != childViewCreatedEventHandler2);
            }
            remove
            {
                ChildViewCreatedEventHandler childViewCreatedEventHandler = childViewCreatedHandler;
                ChildViewCreatedEventHandler childViewCreatedEventHandler2;
                do
                {
                    childViewCreatedEventHandler2 = childViewCreatedEventHandler;
                    var value2 = (ChildViewCreatedEventHandler)Delegate.Remove(childViewCreatedEventHandler2, value);
                    childViewCreatedEventHandler = System.Threading.Interlocked.CompareExchange(ref childViewCreatedHandler, value2, childViewCreatedEventHandler2);
                } while (childViewCreatedEventHandler != childViewCreatedEventHandler2);
            }
        }

        /// <summary>
        /// Subclasses can override this to observe each newly created sheet view. An override that
        /// does not call the base method stops subscribers from being notified.
        /// </summary>
        protected virtual void OnChildViewCreated(ChildViewCreatedEventArgs e)
        {
            if (childViewCreatedHandler != null)
            {
                childViewCreatedHandler(this, e);
            }
        }
        /// <summary>
        /// Fires the child view created event.
        /// </summary>
        internal bool RaiseChildViewCreated(SheetView sheet)
        {
            // The new sheet travels in the args, so handlers can configure it as it is created.
            ChildViewCreatedEventArgs e = new ChildViewCreatedEventArgs(sheet);

            OnChildViewCreated(e);
            // Always returns true, whatever handlers do, because no result is read back from the
            // args.
            return true;
        }

        /// <summary>
        /// Shared by RaiseTextTipFetch and RequestTextTip, so an override here affects both paths.
        /// </summary>
        protected virtual void OnTextTipFetch(TextTipFetchEventArgs e)
        {
            if (textTipFetchHandler != null)
            {
                textTipFetchHandler(this, e);
            }
        }
        /// <summary>
        /// Fires the text tip fetch event.
        /// </summary>
        internal bool RaiseTextTipFetch(SpreadView view, string toolTipText, int row, int column, bool visible, int delayTime, bool showTextTip, bool backColorOn, bool foreColorOn, bool multiLine)
        {
            // Every tip setting the caller knows is packed into the args: the position,
            // visibility, delay, colors and multi-line flag.
            TextTipFetchEventArgs e = new TextTipFetchEventArgs(view, toolTipText, row, column, visible, delayTime, showTextTip, backColorOn, foreColorOn, multiLine);

            OnTextTipFetch(e);
            // The args are dropped after the call, so handler changes to the tip text or flags do
            // not reach the caller, and the result is always true. Callers that need those changes
            // use RequestTextTip.
            return true;
        }

        internal bool RequestTextTip(TextTipFetchEventArgs e)
        {
            OnTextTipFetch(e);
            // RequestTextTip works on the caller's own args, so the caller sees every handler
            // change, and the return value is whatever ShowTip holds afterwards.
            return e.ShowTip;
        }
        /// <summary>
        /// Fires when the ScrollTipFetch event occurs.
        /// </summary>
        [FpDescription("RalraNo.ScrollTipFetch")]
        public event ScrollTipFetchEventHandler ScrollTipFetch
        {
            // Subscription for ScrollTipFetch. It has no Category attribute, unlike the events
            // above, but uses the same lock-free update.
            add
            {
                ScrollTipFetchEventHandler scrollTipFetchEventHandler = scrollTipFetchHandler;
                ScrollTipFetchEventHandler scrollTipFetchEventHandler2;
                do
                {
                    scrollTipFetchEventHandler2 = scrollTipFetchEventHandler;
                    ScrollTipFetchEventHandler value2 = (ScrollTipFetchEventHandler)Delegate.Combine(scrollTipFetchEventHandler2, value);
                    scrollTipFetchEventHandler = System.Threading.Interlocked.CompareExchange(ref scrollTipFetchHandler, value2, scrollTipFetchEventHandler2);
                }
                while (scrollTipFetchEventHandler != scrollTipFetchEventHandler2);
            }
            remove
            {
                ScrollTipFetchEventHandler scrollTipFetchEventHandler = scrollTipFetchHandler;
                ScrollTipFetchEventHandler scrollTipFetchEventHandler2;
                do
                {
                    scrollTipFetchEventHandler2 = scrollTipFetchEventHandler;
                    var value2 = (ScrollTipFetchEventHandler)Delegate.Remove(scrollTipFetchEventHandler2, value);
                    scrollTipFetchEventHandler = System.Threading.Interlocked.CompareExchange(ref scrollTipFetchHandler, value2, scrollTipFetchEventHandler2);
                } while (scrollTipFetchEventHandler != scrollTipFetchEventHandler2);
            }
        }

        /// <summary>
        /// Shared by RaiseScrollTipFetch and RequestScrollTip.
        /// </summary>
        protected virtual void OnScrollTipFetch(ScrollTipFetchEventArgs e)
        {
            if (scrollTipFetchHandler != null)
            {
                scrollTipFetchHandler(this, e);
            }
        }
        /// <summary>
        /// Fires the scroll tip fetch event.
        /// </summary>
        internal bool RaiseScrollTipFetch(SpreadView view, string scrollTipText, int left, int top, bool visible)
        {
            // The tip text, its left and top position, and its visibility are packed into fresh
            // args.
            ScrollTipFetchEventArgs e = new ScrollTipFetchEventArgs(view, scrollTipText, left, top, visible);

            OnScrollTipFetch(e);
            // As with RaiseTextTipFetch, the args are discarded and the result is always true.
            return true;
        }

        internal bool RequestScrollTip(ScrollTipFetchEventArgs e)
        {
            OnScrollTipFetch(e);
            // The caller supplies and keeps the args, so handler edits to the text or position
            // survive, and ShowTip decides the result.
            return e.ShowTip;
        }
        /// <summary>
        /// Fires when a preview row appears.
        /// </summary>
        [FpDescription("RalraNo.PreviewRowFetch")]
        public event PreviewRowFetchEventHandler PreviewRowFetch
        {
            // Subscription for PreviewRowFetch, kept in previewRowFetchHandler.
            add
            {
                PreviewRowFetchEventHandler previewRowFetchEventHandler = previewRowFetchHandler;
                PreviewRowFetchEventHandler previewRowFetchEventHandler2;
                do
                {
                    previewRowFetchEventHandler2 = previewRowFetchEventHandler;
                    PreviewRowFetchEventHandler value2 = (PreviewRowFetchEventHandler)Delegate.Combine(previewRowFetchEventHandler2, value);
                    previewRowFetchEventHandler = System.Threading.Interlocked.CompareExchange(ref previewRowFetchHandler, value2, previewRowFetchEventHandler2);
                }
                while (previewRowFetchEventHandler != previewRowFetchEventHandler2);
            }
            remove
            {
                PreviewRowFetchEventHandler previewRowFetchEventHandler = previewRowFetchHandler;
                PreviewRowFetchEventHandler previewRowFetchEventHandler2;
                do
                {
                    previewRowFetchEventHandler2 = previewRowFetchEventHandler;
                    var value2 = (PreviewRowFetchEventHandler)Delegate.Remove(previewRowFetchEventHandler2, value);
                    previewRowFetchEventHandler = System.Threading.Interlocked.CompareExchange(ref previewRowFetchHandler, value2, previewRowFetchEventHandler2);
                } while (previewRowFetchEventHandler != previewRowFetchEventHandler2);
            }
        }

        /// <summary>
        /// Invoked with the args the caller passed to RaisePreviewRowFetch.
        /// </summary>
        protected virtual void OnPreviewRowFetch(PreviewRowFetchEventArgs e)
        {
            if (previewRowFetchHandler != null)
            {
                previewRowFetchHandler(this, e);
            }
        }
        /// <summary>
        /// Fires the preview row fetch event.
        /// </summary>
        internal void RaisePreviewRowFetch(PreviewRowFetchEventArgs e)
        {
            // Forwards the caller's args unchanged, so anything a handler writes into them is
            // visible to the caller after this returns.
            OnPreviewRowFetch(e);
        }

        /// <summary>
        /// Handlers receive the caller's GroupingEventArgs directly, so changes they make are
        /// visible to the caller.
        /// </summary>
        protected virtual void OnGrouping(GroupingEventArgs e)
        {
            if (groupingHandler != null)
            {
                groupingHandler(this, e);
            }
        }
        /// <summary>
        /// Fires the grouping event.
        /// </summary>
        internal bool RaiseGrouping(GroupingEventArgs e)
        {
            OnGrouping(e);
            // Always returns true. The caller learns about handler decisions only through the args
            // it passed in.
            return true;
        }

        /// <summary>
        /// Subclasses overriding this skip the isGrouping bookkeeping unless they call the base
        /// method.
        /// </summary>
        protected virtual void OnGrouped(EventArgs e)
        {
            if (groupedHandler != null)
            {
                // isGrouping is true only while the grouped handlers run. With no subscribers the
                // flag is never touched.
                isGrouping = true;
                try
                {
                    groupedHandler(this, e);
                }
                finally
                {
                    // The finally block clears the flag even if a handler throws, so a failing
                    // handler cannot leave the control marked as grouping.
                    isGrouping = false;
                }
            }
        }
        /// <summary>
        /// Fires the grouped event.
        /// </summary>
        internal bool RaiseGrouped()
        {
            // Always returns true. The shared empty args carry nothing back.
            OnGrouped(EventArgs.Empty);
            return true;
        }

        protected virtual void OnUngrouped(EventArgs e)
        {
            if (ungroupedHandler != null)
            {
                ungroupedHandler(this, e);
            }
        }
        /// <summary>
        /// Fires the ungrouped event.
        /// </summary>
        internal bool RaiseUngrouped()
        {
            // Always returns true, mirroring RaiseGrouped, but without any flag around the handler
            // call.
            OnUngrouped(EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// Handlers receive the caller's paint args and may draw the group bar background
        /// themselves.
        /// </summary>
        protected virtual void OnPaintGroupBarBackground(PaintGroupBarBackgroundEventArgs e)
        {
            if (paintGroupBarBackgroundHandler != null)
            {
                paintGroupBarBackgroundHandler(this, e);
            }
        }

        internal bool RequestPaintGroupBarBackground(PaintGroupBarBackgroundEventArgs e)
        {
            OnPaintGroupBarBackground(e);
            // Handled tells the caller whether a handler took over painting, so the caller can
            // skip its own background drawing when true.
            return e.Handled;
        }
        /// <summary>
        /// Fires when the FilterBarClick event occurs.
        /// </summary>
        [FpDescription("RalraNo.FilterBarClick")]
        public event FilterBarClickEventHandler FilterBarClick
        {
            // Subscription for FilterBarClick, kept in filterBarClickHandler.
            add
            {
                FilterBarClickEventHandler filterBarClickEventHandler = filterBarClickHandler;
                FilterBarClickEventHandler filterBarClickEventHandler2;
                do
                {
                    filterBarClickEventHandler2 = filterBarClickEventHandler;
                    FilterBarClickEventHandler value2 = (FilterBarClickEventHandler)Delegate.Combine(filterBarClickEventHandler2, value);
                    filterBarClickEventHandler = System.Threading.Interlocked.CompareExchange(ref filterBarClickHandler, value2, filterBarClickEventHandler2);
                }
                while (filterBarClickEventHandler != filterBarClickEventHandler2);
            }
            remove
            {
                FilterBarClickEventHandler filterBarClickEventHandler = filterBarClickHandler;
                FilterBarClickEventHandler filterBarClickEventHandler2;
                do
                {
                    filterBarClickEventHandler2 = filterBarClickEventHandler;
                    var value2 = (FilterBarClickEventHandler)Delegate.Remove(filterBarClickEventHandler2, value);
                    filterBarClickEventHandler = System.Threading.Interlocked.CompareExchange(ref filterBarClickHandler, value2, filterBarClickEventHandler2);
                } while (filterBarClickEventHandler != filterBarClickEventHandler2);
            }
        }

        /// <summary>
        /// Fires the filter bar single clicked event.
        /// </summary>
        /// <param name="view"> Spread view for which event has occurred.</param>
        /// <param name="column">Model column for which event has occurred.</param>
        /// <param name="x">Horizontal position.</param>
        /// <param name="y">Vertical position.</param>
        /// <param name="button">Mouse button state.</param>
        internal bool RaiseFilterBarClick(SpreadView view, int column, int x, int y, MouseButtons button)
        {
            // The column is a model column, as the parameter documentation states, and x and y
            // give the mouse position.
            FilterBarEventArgs arg = new FilterBarEventArgs(view, column, x, y, button);
            OnFilterBarClick(arg);
            // Returns Cancel directly: true means a handler canceled the click.
            return arg.Cancel;
        }

        protected virtual void OnFilterBarClick(FilterBarEventArgs e)
        {
            if (filterBarClickHandler != null)
            {
                filterBarClickHandler(this, e);
            }
        }
        /// <summary>
        /// Fires when the FilterBarDoubleClick event occurs.
        /// </summary>
        [FpDescription("RalraNo.FilterBarDoubleClick")]
        public event FilterBarClickEventHandler FilterBarDoubleClick
        {
            // FilterBarDoubleClick shares the FilterBarClickEventHandler delegate type with the
            // single-click event but stores its handlers in the separate
            // filterBarDoubleClickHandler field.
            add
            {
                FilterBarClickEventHandler filterBarClickEventHandler = filterBarDoubleClickHandler;
                FilterBarClickEventHandler filterBarClickEventHandler2;
                do
                {
                    filterBarClickEventHandler2 = filterBarClickEventHandler;
                    FilterBarClickEventHandler value2 = (FilterBarClickEventHandler)Delegate.Combine(filterBarClickEventHandler2, value);
                    filterBarClickEventHandler = System.Threading.Interlocked.CompareExchange(ref filterBarDoubleClickHandler, value2, filterBarClickEventHandler2);
                }
                while (filterBarClickEventHandler != filterBarClickEventHandler2);
            }
            remove
            {
                FilterBarClickEventHandler filterBarClickEventHandler = filterBarDoubleClickHandler;
                FilterBarClickEventHandler filterBarClickEventHandler2;
                do
                {
                    filterBarClickEventHandler2 = filterBarClickEventHandler;
                    var value2 = (FilterBarClickEventHandler)Delegate.Remove(filterBarClickEventHandler2, value);
                    filterBarClickEventHandler = System.Threading.Interlocked.CompareExchange(ref filterBarDoubleClickHandler, value2, filterBarClickEventHandler2);
                } while (filterBarClickEventHandler != filterBarClickEventHandler2);
            }
        }
        /// <summary>
        /// Fires the filter bar double clicked event.
        /// </summary>
        /// <param name="view"> Spread view for which event has occurred.</param>
        /// <param name="column">Model column for which event has occurred.</param>
        /// <param name="x">Horizontal position.</param>
        /// <param name="y">Vertical position.</param>
        /// <param name="button">Mouse button state.</param>
        internal bool RaiseFilterBarDoubleClick(SpreadView view, int column, int x, int y, MouseButtons button)
        {
            FilterBarEventArgs arg = new FilterBarEventArgs(view, column, x, y, button);
            OnFilterBarDoubleClick(arg);
            // Returns Cancel with the same polarity as RaiseFilterBarClick.
            return arg.Cancel;
        }

        protected virtual void OnFilterBarDoubleClick(FilterBarEventArgs e)
        {
            if (filterBarDoubleClickHandler != null)
            {
                filterBarDoubleClickHandler(this, e);
            }
        }

        /// <summary>
        /// Invoked for every cell click, after RaiseCellClick has notified the worksheet.
        /// </summary>
        protected virtual void OnCellClick(CellClickEventArgs e)
        {
            if (cellClickHandler != null)
            {
                cellClickHandler(this, e);
            }
        }
        /// <summary>
        /// Fires the cell clicked event.
        /// </summary>
        internal bool RaiseCellClick(SpreadView view, int row, int column, int x, int y, MouseButtons button, bool columnHeader, bool rowHeader, bool footer, int spanRow, int spanColumn)
        {
            // The worksheet is notified only for a view with no parent. Views that have a Parent
            // skip straight to the control's CellClick event.
            if (view.Parent == null)
            {
                var sheet = view.GetSheetView();
                if (sheet != null)
                {
                    GrapeCity.Spreadsheet.Worksheet owner;
                    // When both header flags are set the click is on the corner cell, so owner
                    // stays null and the worksheet call below is skipped. Example: columnHeader
                    // true and rowHeader false selects the worksheet's ColumnHeader.
                    if (columnHeader && rowHeader)
                    {
                        owner = null;
                    }
                    else if (columnHeader)
                    {
                        // The header and footer sheets are read through a cast to Worksheet and
                        // narrowed with as. If the property does not hold a Worksheet, owner
                        // becomes null and no worksheet is notified.
                        owner = (((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).ColumnHeader as GrapeCity.Spreadsheet.Worksheet);
                    }
                    else if (rowHeader)
                    {
                        owner = (((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).RowHeader as GrapeCity.Spreadsheet.Worksheet);
                    }
                    else if (footer)
                    {
                        // footer is consulted only after both header flags were false, so a header
                        // flag wins over footer.
                        owner = (((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).ColumnFooter as GrapeCity.Spreadsheet.Worksheet);
                    }
                    else
                    {
                        // A plain data-area click goes to the sheet's own worksheet.
                        owner = sheet.Worksheet;
                    }

                    // The worksheet hears about the click before the control's CellClick handlers
                    // run, and the null-conditional call covers every branch that left owner null.
                    owner?.OnCellClick(row, column);
                }
            }

            // The control event fires for every view, whether or not a worksheet was notified.
            CellClickEventArgs e = new CellClickEventArgs(view, row, column, x, y, button, columnHeader, rowHeader, footer, spanRow, spanColumn);
            OnCellClick(e);
            // true means a handler asked to cancel the click's default handling.
            return e.Cancel;
        }

        protected virtual void OnCellDoubleClick(CellClickEventArgs e)
        {
            if (cellDoubleClickHandler != null)
            {
                cellDoubleClickHandler(this, e);
            }
        }
        /// <summary>
        /// Fires the cell double clicked event.
        /// </summary>
        internal bool RaiseCellDoubleClick(SpreadView view, int row, int column, int x, int y, MouseButtons button, bool columnHeader, bool rowHeader, bool footer, int spanRow, int spanColumn)
        {
            // The args are built first, because the worksheet check below reads the view through
            // e.View.
            CellClickEventArgs e = new CellClickEventArgs(view, row, column, x, y, button, columnHeader,
                                                          rowHeader, footer, spanRow, spanColumn);

            bool canceled = false;
            // Only data-area cells, with no header or footer flag, in a view without a parent
            // consult the worksheet's OnBeforeDoubleClick.
            if (!columnHeader && !rowHeader && !footer && e.View.Parent == null)
            {
                var sheet = e.View.GetSheetView();
                if (sheet != null)
                {
                    // The worksheet's answer is kept in its own flag, so a handler that resets
                    // e.Cancel cannot undo a worksheet veto.
                    canceled = ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).OnBeforeDoubleClick(row, column);
                }
            }

            // CellDoubleClick handlers still run even when the worksheet already vetoed the double
            // click.
            OnCellDoubleClick(e);
            // Either side can cancel. Example: the worksheet returns true and the handler leaves
            // Cancel false, so the result is true; only when both are false is the result false.
            return e.Cancel || canceled;
        }

        /// <summary>
        /// Handlers receive args whose Cancel was preset by the caller, and they can flip it either
        /// way.
        /// </summary>
        protected virtual void OnAdvance(AdvanceEventArgs e)
        {
            if (advanceHandler != null)
            {
                advanceHandler(this, e);
            }
        }

        /// <summary>
        /// Fires the advance event.
        /// </summary>
        internal bool RequestAdvance(SpreadView view, bool isShiftKeyDown)
        {
            // RequestAdvance presets Cancel to true, so the result stays true unless a handler
            // clears Cancel. With no subscribers it returns true.
            return RaiseAdvance(view, isShiftKeyDown, true);
        }

        /// <summary>
        /// Fires the advance event.
        /// </summary>
        internal bool RaiseAdvance(SpreadView view, bool isShiftKeyDown, bool cancelled)
        {
            // The view and whether Shift is held travel in the args, so handlers know the
            // direction of the advance.
            AdvanceEventArgs e = new AdvanceEventArgs(view, isShiftKeyDown);

            // Presetting Cancel lets the caller choose the default outcome. Example:
            // RaiseAdvance(view, false, false) with no handlers returns false.
            e.Cancel = cancelled;
            OnAdvance(e);
            return e.Cancel;
        }

        protected virtual void OnChange(ChangeEventArgs e)
        {
            if (changeHandler != null)
            {
                changeHandler(this, e);
            }
        }

        /// <summary>
        /// Fires the changed event.
        /// </summary>
        internal void RaiseChange(SpreadView view, int row, int column)
        {
            // Handlers are notified after the change; there is no cancel or result to read back.
            ChangeEventArgs e = new ChangeEventArgs(view, row, column);

            OnChange(e);
        }

        /// <summary>
        /// The getter returns the pending mode, not the active one.
        /// </summary>
        internal ImeSentenceMode CurrentImeSentenceMode
        {
            get { return pendingImeSentenceMode; }
            set
            {
                pendingImeSentenceMode = value;
                // Assigning Inherit changes only the pending mode and leaves the active mode
                // alone.
                if (value != ImeSentenceMode.Inherit)
                {
                    // The active mode is replaced when it is NoControl, or when it is not Inherit
                    // and the imeSentenceMode field is Inherit or NoControl. Example: active
                    // NoControl is always replaced; an active Inherit is never replaced here; any
                    // other active mode is replaced only while imeSentenceMode is Inherit or
                    // NoControl.
                    if (activeImeSentenceMode == ImeSentenceMode.NoControl ||
                        (activeImeSentenceMode != ImeSentenceMode.Inherit && (imeSentenceMode == ImeSentenceMode.Inherit ||
                        imeSentenceMode == ImeSentenceMode.NoControl)))
                    {
                        // This reads back through the getter, which returns
                        // pendingImeSentenceMode, that is, the value just assigned.
                        activeImeSentenceMode = CurrentImeSentenceMode;
                    }
                }
            }
        }

        /// <summary>
        /// The setter writes the field directly and skips the rules applied in
        /// CurrentImeSentenceMode.
        /// </summary>
        internal ImeSentenceMode ActiveImeSentenceMode
        {
            get { return activeImeSentenceMode; }
            set { activeImeSentenceMode = value; }
        }

        /// <summary>
        /// Fires the leave cell event.
        /// </summary>
        internal bool RaiseLeaveCell(SpreadView view, int row, int column, ref int newRow, ref int newColumn)
        {
            // newRow and newColumn carry the proposed target cell into the args, where handlers
            // can redirect it.
            LeaveCellEventArgs e = new LeaveCellEventArgs(view, row, column, newRow, newColumn);

            OnLeaveCell(e);
            // The target is copied back whether or not Cancel is set, so the ref values always
            // hold the handler's final choice.
            newRow = e.NewRow;
            newColumn = e.NewColumn;

            return e.Cancel;
        }

        protected virtual void OnLeaveCell(LeaveCellEventArgs e)
        {
            if (leaveCellHandler != null)
            {
                leaveCellHandler(this, e);
            }
        }

        /// <summary>
        /// The while loop runs at most once and serves only as a block that break can leave early.
        /// </summary>
        protected virtual void OnEnterCell(EnterCellEventArgs e)
        {
            // The formula text box is left alone while FormulaHolding is true, and the user event
            // still fires.
            while (!FormulaHolding)
            {
                SheetView sheet = e.View.GetSheetView();
                // A missing formula text box or a view without a sheet leaves nothing to sync.
                if (e.View.FormulaTextBox == null || sheet == null)
                {
                    break;
                }
                // If the entered cell already matches the sheet's active cell, the text box is not
                // resynced.
                if (e.Row == sheet.ActiveRowIndex && e.Column == sheet.ActiveColumnIndex)
                {
                    break;
                }

                // e.Row and e.Column are view indices, which are mapped to model indices through
                // the sheet before the sync.
                e.View.SyncFormulaTextBox(sheet.GetModelRowFromViewRow(e.Row), sheet.GetModelColumnFromViewColumn(e.Column), true);
                break;
            }

            // fire event to user
            if (enterCellHandler != null)
            {
                // Runs after the formula text box sync, so handlers see the text box already
                // showing the new cell.
                enterCellHandler(this, e);
            }
        }
        /// <summary>
        /// Fires the enter cell event.
        /// </summary>
        internal void RaiseEnterCell(SpreadView view, int row, int column)
        {
            // There is no result to return; handlers can only observe the cell being entered.
            EnterCellEventArgs e = new EnterCellEventArgs(view, row, column);

            OnEnterCell(e);
        }

        protected virtual void OnDragDropBlock(DragDropBlockEventArgs e)
        {
            if (dragDropBlockHandler != null)
            {
                dragDropBlockHandler(this, e);
            }
        }
        /// <summary>
        /// Fires the drag drop block event.
        /// </summary>
        internal bool RaiseDragDropBlock(SpreadView view, int fromRow, int fromColumn, int fromRowCount, int fromColumnCount, int toRow, int toColumn, int toRowCount, int toColumnCount, bool columnMoveable, ref int action, ref bool DataOnly, ref bool Cancel)
        {
            // The caller's current action, DataOnly and Cancel values seed the args, so handlers
            // start from the caller's defaults.
            DragDropBlockEventArgs e = new DragDropBlockEventArgs(view, fromRow, fromColumn, fromRowCount, fromColumnCount, toRow, toColumn, toRowCount, toColumnCount, columnMoveable, action, DataOnly, Cancel);

            OnDragDropBlock(e);
            // The ref parameters are copied back, so the caller applies the handler's chosen
            // action, data-only flag and cancel state.
            DataOnly = e.DataOnly;
            action = e.Action;
            Cancel = e.Cancel;
            // The return value always equals the Cancel value just written back.
            return e.Cancel;
        }

        protected virtual void OnDragDropBlockCompleted(DragDropBlockCompletedEventArgs e)
        {
            if (dragDropBlockCompletedHandler != null)
            {
                dragDropBlockCompletedHandler(this, e);
            }
        }
        /// <summary>
        /// Fires the drag drop block completed event.
        /// </summary>
        internal void RaiseDragDropBlockCompleted(SpreadView view, int fromRow, int fromColumn, int fromRowCount, int fromColumnCount, int toRow, int toColumn, int toRowCount, int toColumnCount, bool columnMoveable, int action, bool DataOnly)
        {
            // The completed event passes action and DataOnly by value, because the drop has
            // already happened.
            DragDropBlockCompletedEventArgs e = new DragDropBlockCompletedEventArgs(view, fromRow, fromColumn, fromRowCount, fromColumnCount, toRow, toColumn, toRowCount, toColumnCount, columnMoveable, action, DataOnly);

            OnDragDropBlockCompleted(e);
        }

        protected virtual void OnDragFillBlockCompleted(DragFillBlockCompletedEventArgs e)
        {
            if (dragFillBlockCompletedHandler != null)
            {
                dragFillBlockCompletedHandler(this, e);
            }
        }
        /// <summary>
        /// Fires the drag fill block completed event.
        /// </summary>
        internal void RaiseDragFillBlockCompleted(SpreadView view, int fromRow, int fromColumn, int fromRowCount, int fromColumnCount, int toRowCount, FillDirection fillDirection, bool DataOnly)
        {
            // The fill direction and the target row count describe how far the block was filled.
            DragFillBlockCompletedEventArgs e = new DragFillBlockCompletedEventArgs(view, fromRow, fromColumn, fromRowCount, fromColumnCount, toRowCount, fillDirection, DataOnly);

            OnDragFillBlockCompleted(e);
        }

        protected virtual void OnColumnDragMove(DragMoveEventArgs e)
        {
            if (columnDragMoveHandler != null)
            {
                columnDragMoveHandler(this, e);
            }
        }
        /// <summary>
        /// Fires the drag move event.
        /// </summary>
        internal bool RaiseColumnDragMove(SpreadView view, int fromIndex, int toIndex, ref bool moveContent, bool columnHeader)
        {
            // Data binding is checked on the root workbook's sheet view, not on the view passed
            // in.
            bool isBinding = view.GetRootWorkbook().GetSheetView().DataSource != null;
            if (isBinding)
            {
                // When bound, content moving is switched off before handlers see the args.
                moveContent = false;
            }

            DragMoveEventArgs e = new DragMoveEventArgs(view, fromIndex, toIndex, moveContent, columnHeader);

            OnColumnDragMove(e);
            // The handler's MoveContent is copied back as is, even when bound. RaiseRowDragMove
            // handles that case differently.
            moveContent = e.MoveContent;
            return e.Cancel;
        }

        protected virtual void OnRowDragMove(DragMoveEventArgs e)
        {
            if (rowDragMoveHandler != null)
            {
                rowDragMoveHandler(this, e);
            }
        }
        /// <summary>
        /// Fires the row drag move event.
        /// </summary>
        internal bool RaiseRowDragMove(SpreadView view, int fromIndex, int toIndex, ref bool moveContent, bool rowHeader)
        {
            // Same root-workbook binding check as for columns.
            bool isBinding = view.GetRootWorkbook().GetSheetView().DataSource != null;
            if (isBinding)
            {
                moveContent = false;
            }

            DragMoveEventArgs e = new DragMoveEventArgs(view, fromIndex, toIndex, moveContent, rowHeader);

            OnRowDragMove(e);
            // For rows, a bound sheet overrides any handler choice and moveContent ends false.
            // Example: the data source is set and a handler sets MoveContent true, yet the caller
            // still gets false.
            if (isBinding)
            {
                moveContent = false;
            }
            else
            {
                moveContent = e.MoveContent;
            }

            return e.Cancel;
        }

        /// <summary>
        /// Raises the column drag move completed event.
        /// </summary>
        protected virtual void OnColumnDragMoveCompleted(DragMoveCompletedEventArgs e)
        {
            if (columnDragMoveCompletedHandler != null)
            {
                columnDragMoveCompletedHandler(this, e);
            }
        }
        /// <summary>
        /// Fires the column drag move completed event.
        /// </summary>
        internal void RaiseColumnDragMoveCompleted(SpreadView view, int fromIndex, int toIndex, int newIndex)
        {
            // newIndex is reported beside the from and to indices, after the move has finished.
            DragMoveCompletedEventArgs e = new DragMoveCompletedEventArgs(view, fromIndex, toIndex, newIndex);

            OnColumnDragMoveCompleted(e);
        }

        /// <summary>
        ///  Raises the row drag move completed event.
        /// </summary>
        protected virtual void OnRowDragMoveCompleted(DragMoveCompletedEventArgs e)
        {
            if (rowDragMoveCompletedHandler != null)
            {
                rowDragMoveCompletedHandler(this, e);
            }
        }
        /// <summary>
        /// Fires the row drag move completed event.
        /// </summary>
        internal void RaiseRowDragMoveCompleted(SpreadView view, int fromIndex, int toIndex, int newIndex)
        {
            DragMoveCompletedEventArgs e = new DragMoveCompletedEventArgs(view, fromIndex, toIndex, newIndex);

            OnRowDragMoveCompleted(e);
        }

        /// <summary>
        /// The completing stage comes before the completed notification and is the last chance to
        /// cancel a column move.
        /// </summary>
        protected virtual void OnColumnDragMoveCompleting(DragMoveCompletingEventArgs e)
        {
            if (columnDragMoveCompletingHandler != null)
            {
                columnDragMoveCompletingHandler(this, e);
            }
        }
        /// <summary>
        /// Fires the column drag move completing event.
        /// </summary>
        internal bool RaiseColumnDragMoveCompleting(SpreadView view, int fromIndex, int toIndex, int newIndex)
        {
            // Only Cancel is read back; the completed variant returns nothing.
            DragMoveCompletingEventArgs e = new DragMoveCompletingEventArgs(view, fromIndex, toIndex, newIndex);

            OnColumnDragMoveCompleting(e);
            return e.Cancel;
        }

        protected virtual void OnRowDragMoveCompleting(DragMoveCompletingEventArgs e)
        {
            if (rowDragMoveCompletingHandler != null)
            {
                rowDragMoveCompletingHandler(this, e);
            }
        }
        /// <summary>
        /// Fires the row drag move completing event.
        /// </summary>
        internal bool RaiseRowDragMoveCompleting(SpreadView view, int fromIndex, int toIndex, int newIndex)
        {
            // Same cancelable completing stage for rows, using the shared
            // DragMoveCompletingEventArgs type.
            DragMoveCompletingEventArgs e = new DragMoveCompletingEventArgs(view, fromIndex, toIndex, newIndex);

            OnRowDragMoveCompleting(e);
            return e.Cancel;
        }

        protected virtual void OnDragFillBlock(DragFillBlockEventArgs e)
        {
            if (dragFillBlockHandler != null)
            {
                dragFillBlockHandler(this, e);
            }
        }
        /// <summary>
        /// Fires the drag fill block event.
        /// </summary>
        internal bool RaiseDragFillBlock(SpreadView view, int fromRow, int fromColumn, int fromRowCount, int fromColumnCount, int toRowCount, FillDirection fillDirection, ref bool DataOnly, ref bool Cancel)
        {
            // The caller's DataOnly and Cancel seed the args, as in RaiseDragDropBlock.
            DragFillBlockEventArgs e = new DragFillBlockEventArgs(view, fromRow, fromColumn, fromRowCount, fromColumnCount, toRowCount, fillDirection, DataOnly, Cancel);

            OnDragFillBlock(e);
            // Both ref values are copied back, and the return value repeats Cancel.
            DataOnly = e.DataOnly;
            Cancel = e.Cancel;
            return e.Cancel;
        }

        /// <summary>
        /// Handlers receive the print message box args directly, so whatever they set is visible to
        /// the code that passed them.
        /// </summary>
        protected virtual void OnPrintMessageBox(PrintMessageBoxEventArgs e)
        {
            if (printMessageBoxHandler != null)
            {
                printMessageBoxHandler(this, e);
            }
        }
    }
}
