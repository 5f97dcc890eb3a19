/*
 * Declares the public events of the RalraNo control for cells, editors, errors, grouping,
 * scrolling, expansion, sub-editors, child workbooks and context menus, and raises three of them.
 * Each event keeps its subscribers in its own delegate field. Every add and remove accessor
 * updates that field with a lock-free compare-and-swap loop on Interlocked.CompareExchange, so
 * concurrent subscriptions cannot overwrite each other. RaiseSheetAutoScrolling and
 * NotifyChildWorkbookCreated build argument objects and pass them to subscribers, the latter
 * through the overridable OnChildWorkbookCreated. ShouldShowContextMenu runs two handler stages
 * that may cancel or swap the menu, then decides from the final menu whether anything is shown.
 */
namespace FarPoint.Win.Spread {
    public partial class RalraNo : System.Windows.Forms.Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, IInternalCommunication, System.ComponentModel.ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, FarPoint.Win.Spread.DrawingSpace.IHostChildControls, FarPoint.Win.Touch.IManipulationEvents, FarPoint.Win.Touch.ITouchEvents, ITouchStatusProvider, ISheetViewInitializer, System.ComponentModel.ICustomTypeDescriptor {
        /// <summary>
        /// CellClick keeps its subscribers in cellClickHandler through explicit accessors rather
        /// than a field-like event. The same accessor shape is repeated, with only the field and
        /// delegate type changed, by every other event in this class.
        /// </summary>
        [FpDescriptionAttribute("RalraNo.CellClick")]
        public event CellClickEventHandler CellClick {
            add {
                // Read the current invocation list without a lock. The loop treats this snapshot
                // only as a guess, and the guess is checked at the moment the new list is
                // published.
                CellClickEventHandler current = this.cellClickHandler;
                CellClickEventHandler previous;
                do {
                    // previous is both the list the new value is built from and the value
                    // CompareExchange must still find in the field for the write to take effect.
                    previous = current;
                    // Delegate.Combine returns a new list with value appended and leaves previous
                    // untouched. With a null previous it yields value itself, and with a null
                    // value it yields previous, so adding null changes nothing.
                    CellClickEventHandler combined = (CellClickEventHandler)System.Delegate.Combine(previous, value);
                    // CompareExchange stores combined only if the field still equals previous, and
                    // it returns whatever the field held. Example: threads X and Y both read null
                    // and build lists A and B. X stores A, gets null back and leaves the loop. Y
                    // gets A back, loops again and stores A+B, so neither handler is lost.
                    current = System.Threading.Interlocked.CompareExchange<CellClickEventHandler>(ref this.cellClickHandler, combined, previous);
                }
                while (current != previous);
            }
            remove {
                // Removal uses the same snapshot-and-retry shape as adding, so a remove racing
                // with an add on another thread cannot drop that add.
                CellClickEventHandler current = this.cellClickHandler;
                CellClickEventHandler previous;
                do {
                    previous = current;
                    // Delegate.Remove drops the last occurrence of value from the list. Removing
                    // the only subscriber yields null. Removing a handler that is not subscribed
                    // yields the same list, so the exchange succeeds on the first pass and nothing
                    // changes.
                    CellClickEventHandler combined = (CellClickEventHandler)System.Delegate.Remove(previous, value);
                    // If another thread changed the field after the snapshot, the returned list
                    // differs from previous, and the removal is recomputed from that newer list on
                    // the next pass.
                    current = System.Threading.Interlocked.CompareExchange<CellClickEventHandler>(ref this.cellClickHandler, combined, previous);
                }
                while (current != previous);
            }
        }
        
        /// <summary>
        /// CellDoubleClick uses the same CellClickEventHandler delegate type as CellClick but keeps
        /// its own field, cellDoubleClickHandler, so a subscription to one event never lands in the
        /// other's list.
        /// </summary>
        [FpDescriptionAttribute("RalraNo.CellDoubleClick")]
        public event CellClickEventHandler CellDoubleClick {
            add {
                CellClickEventHandler current = this.cellDoubleClickHandler;
                CellClickEventHandler previous;
                do {
                    previous = current;
                    // Adding the same handler twice stores it twice, so it runs twice each time
                    // the list is invoked. A single removal then takes away only one of the
                    // copies.
                    CellClickEventHandler combined = (CellClickEventHandler)System.Delegate.Combine(previous, value);
                    // The exchange must target the same field the snapshot was read from. If it
                    // targeted another field, a list built from one event's subscribers would be
                    // published into another event.
                    current = System.Threading.Interlocked.CompareExchange<CellClickEventHandler>(ref this.cellDoubleClickHandler, combined, previous);
                }
                while (current != previous);
            }
            remove {
                CellClickEventHandler current = this.cellDoubleClickHandler;
                CellClickEventHandler previous;
                do {
                    previous = current;
                    CellClickEventHandler combined = (CellClickEventHandler)System.Delegate.Remove(previous, value);
                    // The loop condition compares references, not list contents. An equal but
                    // separately built list in the field still forces another pass.
                    current = System.Threading.Interlocked.CompareExchange<CellClickEventHandler>(ref this.cellDoubleClickHandler, combined, previous);
                }
                while (current != previous);
            }
        }
        
        /// <summary>
        /// ButtonClicked, ComboCloseUp, ComboDropDown, ComboSelChange, EditChange and EditorFocused
        /// share the EditorNotifyEventHandler delegate type, yet each one stores its subscribers in
        /// a separate field.
        /// </summary>
        [FpDescriptionAttribute("RalraNo.ButtonClicked")]
        public event EditorNotifyEventHandler ButtonClicked {
            add {
                EditorNotifyEventHandler current = this.buttonClickedHandler;
                EditorNotifyEventHandler previous;
                do {
                    previous = current;
                    // The cast is needed because Delegate.Combine is declared to return
                    // System.Delegate. The result has the type of its non-null operands, and when
                    // both operands are null the result is null, which the cast passes through.
                    EditorNotifyEventHandler combined = (EditorNotifyEventHandler)System.Delegate.Combine(previous, value);
                    // The loop ends once CompareExchange returns the reference it compared
                    // against, which means the write happened. Under contention it may run several
                    // times, and each pass rebuilds from the latest list.
                    current = System.Threading.Interlocked.CompareExchange<EditorNotifyEventHandler>(ref this.buttonClickedHandler, combined, previous);
                }
                while (current != previous);
            }
            remove {
                EditorNotifyEventHandler current = this.buttonClickedHandler;
                EditorNotifyEventHandler previous;
                do {
                    previous = current;
                    EditorNotifyEventHandler combined = (EditorNotifyEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<EditorNotifyEventHandler>(ref this.buttonClickedHandler, combined, previous);
                }
                while (current != previous);
            }
        }
        
        [FpDescriptionAttribute("RalraNo.ComboCloseUp")]
        public event EditorNotifyEventHandler ComboCloseUp {
            // An event with no subscribers is a null field. The first add turns null into the
            // single handler, and the accessors never store an empty list object.
            add {
                EditorNotifyEventHandler current = this.comboCloseUpHandler;
                EditorNotifyEventHandler previous;
                do {
                    previous = current;
                    EditorNotifyEventHandler combined = (EditorNotifyEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<EditorNotifyEventHandler>(ref this.comboCloseUpHandler, combined, previous);
                }
                while (current != previous);
            }
            // Removing from an event that has no subscribers gives Delegate.Remove a null source,
            // which returns null, so the field stays null and the exchange succeeds at once.
            remove {
                EditorNotifyEventHandler current = this.comboCloseUpHandler;
                EditorNotifyEventHandler previous;
                do {
                    previous = current;
                    EditorNotifyEventHandler combined = (EditorNotifyEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<EditorNotifyEventHandler>(ref this.comboCloseUpHandler, combined, previous);
                }
                while (current != previous);
            }
        }
        
        /// <summary>
        /// ComboDropDown keeps its list in comboDropDownHandler. No code in this file reads that
        /// field, so its invocation happens outside these members.
        /// </summary>
        [FpDescriptionAttribute("RalraNo.ComboDropDown")]
        public event EditorNotifyEventHandler ComboDropDown {
            add {
                EditorNotifyEventHandler current = this.comboDropDownHandler;
                EditorNotifyEventHandler previous;
                do {
                    previous = current;
                    // Combine keeps subscription order, so when the list is invoked the handlers
                    // run in the order in which they were added.
                    EditorNotifyEventHandler combined = (EditorNotifyEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<EditorNotifyEventHandler>(ref this.comboDropDownHandler, combined, previous);
                }
                while (current != previous);
            }
            remove {
                EditorNotifyEventHandler current = this.comboDropDownHandler;
                EditorNotifyEventHandler previous;
                do {
                    previous = current;
                    EditorNotifyEventHandler combined = (EditorNotifyEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<EditorNotifyEventHandler>(ref this.comboDropDownHandler, combined, previous);
                }
                while (current != previous);
            }
        }
        
        /// <summary>
        /// ComboSelChange stores its subscribers in comboSelChangeHandler, separate from the other
        /// editor notification events that share its delegate type.
        /// </summary>
        [FpDescriptionAttribute("RalraNo.ComboSelChange")]
        public event EditorNotifyEventHandler ComboSelChange {
            add {
                EditorNotifyEventHandler current = this.comboSelChangeHandler;
                EditorNotifyEventHandler previous;
                do {
                    previous = current;
                    // Delegate lists are immutable. Code that has already read the field keeps
                    // invoking its old snapshot, even while this accessor publishes a new list.
                    EditorNotifyEventHandler combined = (EditorNotifyEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<EditorNotifyEventHandler>(ref this.comboSelChangeHandler, combined, previous);
                }
                while (current != previous);
            }
            remove {
                EditorNotifyEventHandler current = this.comboSelChangeHandler;
                EditorNotifyEventHandler previous;
                do {
                    previous = current;
                    EditorNotifyEventHandler combined = (EditorNotifyEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<EditorNotifyEventHandler>(ref this.comboSelChangeHandler, combined, previous);
                }
                while (current != previous);
            }
        }
        
        /// <summary>
        /// EditChange keeps its subscribers in editChangeHandler and follows the same
        /// compare-and-swap accessors.
        /// </summary>
        [FpDescriptionAttribute("RalraNo.EditChange")]
        public event EditorNotifyEventHandler EditChange {
            add {
                EditorNotifyEventHandler current = this.editChangeHandler;
                EditorNotifyEventHandler previous;
                do {
                    previous = current;
                    EditorNotifyEventHandler combined = (EditorNotifyEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<EditorNotifyEventHandler>(ref this.editChangeHandler, combined, previous);
                }
                while (current != previous);
            }
            remove {
                EditorNotifyEventHandler current = this.editChangeHandler;
                EditorNotifyEventHandler previous;
                do {
                    previous = current;
                    EditorNotifyEventHandler combined = (EditorNotifyEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<EditorNotifyEventHandler>(ref this.editChangeHandler, combined, previous);
                }
                while (current != previous);
            }
        }
        
        /// <summary>
        /// EditError has its own delegate type, EditErrorEventHandler, so its handlers cannot be
        /// combined into the editor notification lists above.
        /// </summary>
        [FpDescriptionAttribute("RalraNo.EditError")]
        public event EditErrorEventHandler EditError {
            add {
                EditErrorEventHandler current = this.editErrorHandler;
                EditErrorEventHandler previous;
                do {
                    previous = current;
                    EditErrorEventHandler combined = (EditErrorEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<EditErrorEventHandler>(ref this.editErrorHandler, combined, previous);
                }
                while (current != previous);
            }
            remove {
                EditErrorEventHandler current = this.editErrorHandler;
                EditErrorEventHandler previous;
                do {
                    previous = current;
                    EditErrorEventHandler combined = (EditErrorEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<EditErrorEventHandler>(ref this.editErrorHandler, combined, previous);
                }
                while (current != previous);
            }
        }
        
        /// <summary>
        /// CellValueCommitError stores its subscribers in cellValueCommitErrorHandler, a field
        /// distinct from editErrorHandler, so the two events keep separate lists even though both
        /// have error-related names.
        /// </summary>
        [FpDescriptionAttribute("RalraNo.EditError")]
        public event CellValueCommitErrorEventHandler CellValueCommitError {
            add {
                CellValueCommitErrorEventHandler current = this.cellValueCommitErrorHandler;
                CellValueCommitErrorEventHandler previous;
                do {
                    previous = current;
                    CellValueCommitErrorEventHandler combined = (CellValueCommitErrorEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<CellValueCommitErrorEventHandler>(ref this.cellValueCommitErrorHandler, combined, previous);
                }
                while (current != previous);
            }
            remove {
                CellValueCommitErrorEventHandler current = this.cellValueCommitErrorHandler;
                CellValueCommitErrorEventHandler previous;
                do {
                    previous = current;
                    CellValueCommitErrorEventHandler combined = (CellValueCommitErrorEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<CellValueCommitErrorEventHandler>(ref this.cellValueCommitErrorHandler, combined, previous);
                }
                while (current != previous);
            }
        }
        
        /// <summary>
        /// EditorFocused is the last of the events typed EditorNotifyEventHandler and keeps its
        /// list in editorFocusedHandler.
        /// </summary>
        [FpDescriptionAttribute("RalraNo.EditorFocused")]
        public event EditorNotifyEventHandler EditorFocused {
            add {
                EditorNotifyEventHandler current = this.editorFocusedHandler;
                EditorNotifyEventHandler previous;
                do {
                    previous = current;
                    EditorNotifyEventHandler combined = (EditorNotifyEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<EditorNotifyEventHandler>(ref this.editorFocusedHandler, combined, previous);
                }
                while (current != previous);
            }
            remove {
                EditorNotifyEventHandler current = this.editorFocusedHandler;
                EditorNotifyEventHandler previous;
                do {
                    previous = current;
                    EditorNotifyEventHandler combined = (EditorNotifyEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<EditorNotifyEventHandler>(ref this.editorFocusedHandler, combined, previous);
                }
                while (current != previous);
            }
        }
        
        /// <summary>
        /// Error keeps its subscribers, typed ErrorEventHandler, in errorHandler.
        /// </summary>
        [FpDescriptionAttribute("RalraNo.Error")]
        public event ErrorEventHandler Error {
            add {
                ErrorEventHandler current = this.errorHandler;
                ErrorEventHandler previous;
                do {
                    previous = current;
                    ErrorEventHandler combined = (ErrorEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<ErrorEventHandler>(ref this.errorHandler, combined, previous);
                }
                while (current != previous);
            }
            remove {
                ErrorEventHandler current = this.errorHandler;
                ErrorEventHandler previous;
                do {
                    previous = current;
                    ErrorEventHandler combined = (ErrorEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<ErrorEventHandler>(ref this.errorHandler, combined, previous);
                }
                while (current != previous);
            }
        }
        
        /// <summary>
        /// Grouping has its own delegate type, GroupingEventHandler. Grouped and Ungrouped below
        /// use plain System.EventHandler and keep separate fields.
        /// </summary>
        [FpDescriptionAttribute("RalraNo.Grouping")]
        public event GroupingEventHandler Grouping {
            add {
                GroupingEventHandler current = this.groupingHandler;
                GroupingEventHandler previous;
                do {
                    previous = current;
                    GroupingEventHandler combined = (GroupingEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<GroupingEventHandler>(ref this.groupingHandler, combined, previous);
                }
                while (current != previous);
            }
            remove {
                GroupingEventHandler current = this.groupingHandler;
                GroupingEventHandler previous;
                do {
                    previous = current;
                    GroupingEventHandler combined = (GroupingEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<GroupingEventHandler>(ref this.groupingHandler, combined, previous);
                }
                while (current != previous);
            }
        }
        
        /// <summary>
        /// Grouped and Ungrouped both use System.EventHandler, so a single method can be subscribed
        /// to both. Each subscription still goes only into the field of the event it was added to.
        /// </summary>
        [FpDescriptionAttribute("RalraNo.Grouped")]
        public event System.EventHandler Grouped {
            add {
                System.EventHandler current = this.groupedHandler;
                System.EventHandler previous;
                do {
                    previous = current;
                    System.EventHandler combined = (System.EventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.groupedHandler, combined, previous);
                }
                while (current != previous);
            }
            remove {
                System.EventHandler current = this.groupedHandler;
                System.EventHandler previous;
                do {
                    previous = current;
                    System.EventHandler combined = (System.EventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.groupedHandler, combined, previous);
                }
                while (current != previous);
            }
        }
        
        /// <summary>
        /// Ungrouped keeps its list in ungroupedHandler.
        /// </summary>
        [FpDescriptionAttribute("RalraNo.Ungrouped")]
        public event System.EventHandler Ungrouped {
            add {
                System.EventHandler current = this.ungroupedHandler;
                System.EventHandler previous;
                do {
                    previous = current;
                    System.EventHandler combined = (System.EventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.ungroupedHandler, combined, previous);
                }
                while (current != previous);
            }
            remove {
                System.EventHandler current = this.ungroupedHandler;
                System.EventHandler previous;
                do {
                    previous = current;
                    System.EventHandler combined = (System.EventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.ungroupedHandler, combined, previous);
                }
                while (current != previous);
            }
        }
        
        /// <summary>
        /// These accessors name paintGroupBarBackgroundHandler without a this. prefix. That refers
        /// to the same instance field, so the behaviour matches the other events.
        /// </summary>
        [FpDescriptionAttribute("RalraNo.PaintGroupBarBackground")]
        public event PaintGroupBarBackgroundEventHandler PaintGroupBarBackground {
            add {
                PaintGroupBarBackgroundEventHandler current = paintGroupBarBackgroundHandler;
                PaintGroupBarBackgroundEventHandler previous;
                do {
                    previous = current;
                    PaintGroupBarBackgroundEventHandler combined = (PaintGroupBarBackgroundEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<PaintGroupBarBackgroundEventHandler>(ref paintGroupBarBackgroundHandler, combined, previous);
                }
                while (current != previous);
            }
            remove {
                PaintGroupBarBackgroundEventHandler current = paintGroupBarBackgroundHandler;
                PaintGroupBarBackgroundEventHandler previous;
                do {
                    previous = current;
                    PaintGroupBarBackgroundEventHandler combined = (PaintGroupBarBackgroundEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<PaintGroupBarBackgroundEventHandler>(ref paintGroupBarBackgroundHandler, combined, previous);
                }
                while (current != previous);
            }
        }
        
        /// <summary>
        /// TopChange and LeftChange have separate delegate types and separate fields,
        /// topChangeHandler and leftChangeHandler.
        /// </summary>
        [FpDescriptionAttribute("RalraNo.TopChange")]
        public event TopChangeEventHandler TopChange {
            add {
                TopChangeEventHandler current = this.topChangeHandler;
                TopChangeEventHandler previous;
                do {
                    previous = current;
                    TopChangeEventHandler combined = (TopChangeEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<TopChangeEventHandler>(ref this.topChangeHandler, combined, previous);
                }
                while (current != previous);
            }
            remove {
                TopChangeEventHandler current = this.topChangeHandler;
                TopChangeEventHandler previous;
                do {
                    previous = current;
                    TopChangeEventHandler combined = (TopChangeEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<TopChangeEventHandler>(ref this.topChangeHandler, combined, previous);
                }
                while (current != previous);
            }
        }
        
        [FpDescriptionAttribute("RalraNo.LeftChange")]
        public event LeftChangeEventHandler LeftChange {
            add {
                LeftChangeEventHandler current = this.leftChangeHandler;
                LeftChangeEventHandler previous;
                do {
                    previous = current;
                    LeftChangeEventHandler combined = (LeftChangeEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<LeftChangeEventHandler>(ref this.leftChangeHandler, combined, previous);
                }
                while (current != previous);
            }
            remove {
                LeftChangeEventHandler current = this.leftChangeHandler;
                LeftChangeEventHandler previous;
                do {
                    previous = current;
                    LeftChangeEventHandler combined = (LeftChangeEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<LeftChangeEventHandler>(ref this.leftChangeHandler, combined, previous);
                }
                while (current != previous);
            }
        }
        
        /// <summary>
        /// Expand keeps its subscribers in expandHandler, typed ExpandEventHandler.
        /// </summary>
        [FpDescriptionAttribute("RalraNo.Expand")]
        public event ExpandEventHandler Expand {
            add {
                ExpandEventHandler current = this.expandHandler;
                ExpandEventHandler previous;
                do {
                    previous = current;
                    ExpandEventHandler combined = (ExpandEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<ExpandEventHandler>(ref this.expandHandler, combined, previous);
                }
                while (current != previous);
            }
            remove {
                ExpandEventHandler current = this.expandHandler;
                ExpandEventHandler previous;
                do {
                    previous = current;
                    ExpandEventHandler combined = (ExpandEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<ExpandEventHandler>(ref this.expandHandler, combined, previous);
                }
                while (current != previous);
            }
        }
        
        /// <summary>
        /// SubEditorClosed and SubEditorOpening keep separate lists, so a handler added to one is
        /// not invoked through the other.
        /// </summary>
        [FpDescriptionAttribute("RalraNo.SubEditorClosed")]
        public event SubEditorClosedEventHandler SubEditorClosed {
            add {
                SubEditorClosedEventHandler current = subEditorClosedHandler;
                SubEditorClosedEventHandler previous;
                do {
                    previous = current;
                    SubEditorClosedEventHandler combined = (SubEditorClosedEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<SubEditorClosedEventHandler>(ref subEditorClosedHandler, combined, previous);
                }
                while (current != previous);
            }
            remove {
                SubEditorClosedEventHandler current = subEditorClosedHandler;
                SubEditorClosedEventHandler previous;
                do {
                    previous = current;
                    SubEditorClosedEventHandler combined = (SubEditorClosedEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<SubEditorClosedEventHandler>(ref subEditorClosedHandler, combined, previous);
                }
                while (current != previous);
            }
        }
        
        [FpDescriptionAttribute("RalraNo.SubEditorOpening")]
        public event SubEditorOpeningEventHandler SubEditorOpening {
            add {
                SubEditorOpeningEventHandler current = this.subEditorOpeningHandler;
                SubEditorOpeningEventHandler previous;
                do {
                    previous = current;
                    SubEditorOpeningEventHandler combined = (SubEditorOpeningEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<SubEditorOpeningEventHandler>(ref this.subEditorOpeningHandler, combined, previous);
                }
                while (current != previous);
            }
            remove {
                SubEditorOpeningEventHandler current = this.subEditorOpeningHandler;
                SubEditorOpeningEventHandler previous;
                do {
                    previous = current;
                    SubEditorOpeningEventHandler combined = (SubEditorOpeningEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<SubEditorOpeningEventHandler>(ref this.subEditorOpeningHandler, combined, previous);
                }
                while (current != previous);
            }
        }
        
        /// <summary>
        /// ChildWorkbookCreated is the only event here that also carries the Behavior category
        /// attribute. OnChildWorkbookCreated below invokes its list.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Behavior")]
        [FpDescriptionAttribute("RalraNo.ChildWorkbookCreated")]
        public event ChildWorkbookCreatedEventHandler ChildWorkbookCreated {
            add {
                ChildWorkbookCreatedEventHandler current = this.childWorkbookCreatedHandler;
                ChildWorkbookCreatedEventHandler previous;
                do {
                    previous = current;
                    ChildWorkbookCreatedEventHandler combined = (ChildWorkbookCreatedEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<ChildWorkbookCreatedEventHandler>(ref this.childWorkbookCreatedHandler, combined, previous);
                }
                while (current != previous);
            }
            remove {
                ChildWorkbookCreatedEventHandler current = this.childWorkbookCreatedHandler;
                ChildWorkbookCreatedEventHandler previous;
                do {
                    previous = current;
                    ChildWorkbookCreatedEventHandler combined = (ChildWorkbookCreatedEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<ChildWorkbookCreatedEventHandler>(ref this.childWorkbookCreatedHandler, combined, previous);
                }
                while (current != previous);
            }
        }
        
        /// <summary>
        /// SheetAutoScrolling uses the generic EventHandler with SheetAutoScrollingEventArg.
        /// RaiseSheetAutoScrolling below reads the Cancel flag that its handlers may set on that
        /// argument.
        /// </summary>
        [FpDescriptionAttribute("RalraNo.SheetAutoScrolling")]
        public event System.EventHandler<SheetAutoScrollingEventArg> SheetAutoScrolling {
            add {
                System.EventHandler<SheetAutoScrollingEventArg> current = this.sheetAutoScrollingHandler;
                System.EventHandler<SheetAutoScrollingEventArg> previous;
                do {
                    previous = current;
                    System.EventHandler<SheetAutoScrollingEventArg> combined = (System.EventHandler<SheetAutoScrollingEventArg>)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<System.EventHandler<SheetAutoScrollingEventArg>>(ref this.sheetAutoScrollingHandler, combined, previous);
                }
                while (current != previous);
            }
            remove {
                System.EventHandler<SheetAutoScrollingEventArg> current = this.sheetAutoScrollingHandler;
                System.EventHandler<SheetAutoScrollingEventArg> previous;
                do {
                    previous = current;
                    System.EventHandler<SheetAutoScrollingEventArg> combined = (System.EventHandler<SheetAutoScrollingEventArg>)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<System.EventHandler<SheetAutoScrollingEventArg>>(ref this.sheetAutoScrollingHandler, combined, previous);
                }
                while (current != previous);
            }
        }
        
        /// <summary>
        /// Raises SheetAutoScrolling and returns true only when the handlers leave Cancel set. The
        /// six integers are passed unchanged into the argument object for the handlers to inspect.
        /// </summary>
        internal bool RaiseSheetAutoScrolling(int row, int column, int rowViewport, int columnViewport, int rowDirection, int columnDirection) {
            // With no subscribers nothing can cancel, so the method returns false and allocates no
            // argument object.
            if (this.sheetAutoScrollingHandler == null) {
                return false;
            }
            SheetAutoScrollingEventArg args = new SheetAutoScrollingEventArg(row, column, rowViewport, columnViewport, rowDirection, columnDirection);
            // The whole list runs synchronously on one shared argument object. A later handler
            // sees, and can overwrite, the Cancel value left by an earlier one.
            this.sheetAutoScrollingHandler(this, args);
            // Only the final Cancel value counts. Example: the first handler sets Cancel to true
            // and the second sets it back to false, so the method returns false.
            return args.Cancel;
        }
        /// <summary>
        /// Overridable hook that invokes the ChildWorkbookCreated list. An override that does not
        /// call this base method keeps subscribers from being invoked.
        /// </summary>
        protected virtual void OnChildWorkbookCreated(ChildWorkbookCreatedEventArgs e) {
            if (this.childWorkbookCreatedHandler != null) {
                this.childWorkbookCreatedHandler(this, e);
            }
        }
        
        /// <summary>
        /// Wraps the given view in ChildWorkbookCreatedEventArgs and routes it through
        /// OnChildWorkbookCreated. The method returns true whether or not any handler is
        /// subscribed.
        /// </summary>
        internal bool NotifyChildWorkbookCreated(SpreadView view) {
            ChildWorkbookCreatedEventArgs args = new ChildWorkbookCreatedEventArgs(view);
            this.OnChildWorkbookCreated(args);
            return true;
        }
        
        /// <summary>
        /// BeforeShowContextMenu is raised by ShouldShowContextMenu below, after the
        /// BeforeRightClick stage, with the menu that stage left in place.
        /// </summary>
        [FpDescriptionAttribute("RalraNo.BeforeShowContextMenu")]
        public event System.EventHandler<BeforeShowContextMenuEventArgs> BeforeShowContextMenu {
            add {
                System.EventHandler<BeforeShowContextMenuEventArgs> current = this.beforeShowContextMenuHandler;
                System.EventHandler<BeforeShowContextMenuEventArgs> previous;
                do {
                    previous = current;
                    System.EventHandler<BeforeShowContextMenuEventArgs> combined = (System.EventHandler<BeforeShowContextMenuEventArgs>)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<System.EventHandler<BeforeShowContextMenuEventArgs>>(ref this.beforeShowContextMenuHandler, combined, previous);
                }
                while (current != previous);
            }
            remove {
                System.EventHandler<BeforeShowContextMenuEventArgs> current = this.beforeShowContextMenuHandler;
                System.EventHandler<BeforeShowContextMenuEventArgs> previous;
                do {
                    previous = current;
                    System.EventHandler<BeforeShowContextMenuEventArgs> combined = (System.EventHandler<BeforeShowContextMenuEventArgs>)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<System.EventHandler<BeforeShowContextMenuEventArgs>>(ref this.beforeShowContextMenuHandler, combined, previous);
                }
                while (current != previous);
            }
        }
        
        /// <summary>
        /// Decides whether a context menu should be shown and leaves the final menu in the ref
        /// parameter. BeforeRightClick handlers may cancel or replace the menu. Then
        /// BeforeShowContextMenu handlers may replace it again. Only a non-null menu that is a
        /// SpreadContextMenuStrip or has items leads to true.
        /// </summary>
        internal bool ShouldShowContextMenu(System.Windows.Forms.MouseEventArgs mouseArgs, ref System.Windows.Forms.ContextMenuStrip menu, object source, ContextMenuType menuType) {
            // The first stage runs only when HasBeforeRightClickHandlers reports handlers.
            // Otherwise the incoming menu goes straight to the second stage.
            if (this.HasBeforeRightClickHandlers()) {
                BeforeRightClickEventArgs rightClickArgs = this.RaiseBeforeRightClick(source, mouseArgs, menu, menuType);
                // A null result from RaiseBeforeRightClick leaves menu untouched and skips both
                // the cancel check and the replacement.
                if (rightClickArgs != null) {
                    // Cancelling returns false at once. BeforeShowContextMenu is then never
                    // raised, and the ref menu keeps its incoming value.
                    if (rightClickArgs.Cancel) {
                        return false;
                    }
                    // The strip the handlers left in the arguments. It may be the incoming menu, a
                    // different strip, or null.
                    System.Windows.Forms.ContextMenuStrip newMenu = rightClickArgs.ContextMenuStrip;
                    // The chart menu is attached to a chart only when the caller supplied no menu
                    // and the request is for a chart menu.
                    if (menu == null && menuType == ContextMenuType.Chart) {
                        // Attachment applies only when the handler's strip is a
                        // SpreadChartContextMenuStrip. Other strips pass through unchanged.
                        FarPoint.Win.Spread.Chart.SpreadChartContextMenuStrip chartMenu = newMenu as FarPoint.Win.Spread.Chart.SpreadChartContextMenuStrip;
                        if (chartMenu != null) {
                            // The source is used directly when it is a SpreadChart. Otherwise the
                            // chart is taken from a GraphicFrame's ChartObject through its
                            // AssociatedObject.
                            FarPoint.Win.Spread.Chart.SpreadChart chart = source as FarPoint.Win.Spread.Chart.SpreadChart;
                            if (chart == null) {
                                GrapeCity.Spreadsheet.Drawing.GraphicFrame frame = source as GrapeCity.Spreadsheet.Drawing.GraphicFrame;
                                if (frame != null) {
                                    GrapeCity.Spreadsheet.Charts.ChartObject chartObject = frame.GraphicObject as GrapeCity.Spreadsheet.Charts.ChartObject;
                                    if (chartObject != null) {
                                        chart = chartObject.AssociatedObject as FarPoint.Win.Spread.Chart.SpreadChart;
                                    } else {
                                        chart = null;
                                    }
                                } else {
                                    chart = null;
                                }
                            }
                            // If no chart could be resolved, the strip is still used as the menu,
                            // just without being attached.
                            if (chart != null) {
                                chartMenu.Attach(chart);
                            }
                        }
                    }
                    // The replacement happens outside the chart check. A handler that set the
                    // strip to null therefore clears the menu, which makes the method return false
                    // later unless the next stage supplies one.
                    menu = newMenu;
                }
            }
            // The second-stage argument is built even when no handler is subscribed, so the code
            // after it can read the menu back from it in every case.
            BeforeShowContextMenuEventArgs showArgs = new BeforeShowContextMenuEventArgs(menu, this);
            if (this.beforeShowContextMenuHandler != null) {
                this.beforeShowContextMenuHandler(this, showArgs);
            }
            // The ref parameter receives whatever the second stage left, so the caller sees the
            // final menu even when the method returns false.
            menu = showArgs.ContextMenu;
            if (menu != null) {
                // A SpreadContextMenuStrip is shown even with no items, while any other strip
                // needs at least one item. Example: an empty plain ContextMenuStrip returns false,
                // and an empty SpreadContextMenuStrip returns true.
                if (menu is SpreadContextMenuStrip || ((System.Windows.Forms.ToolStrip) menu).Items.Count != 0) {
                    return true;
                }
            }
            // Reached when the final menu is null or is an empty strip that is not a
            // SpreadContextMenuStrip.
            return false;
        }
    }
}
