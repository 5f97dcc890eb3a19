/*
 * Intercepts window messages for registered controls and turns Windows pointer messages into calls
 * on a TouchManipulationProcessor. It then routes the manipulation events that processor reports
 * back to listeners found on the control's parent chain. PreProcessWndProc handles pointer down,
 * update, up and cancel, and then FilterMouseMessage swallows mouse messages that arrive while a
 * manipulation runs or shortly after one completes. A nested registry maps controls to handlers,
 * and when a gesture attaches a window handle it finds the nearest registered ancestor and its
 * manipulation listeners. The processor calls back through RaiseManipulationStage, and
 * RouteManipulationEvent filters each event by the listener's mode before raising it.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using FarPoint.Win.Touch;

internal class TouchInputHandler : TouchHandlerBase, ITouchMessageFilter, ITouchEventsProcessor
{
	#region NestedType
	/// <summary>
	/// Maps each registered control to its touch handlers. For the currently attached window handle
	/// it also caches the controls and manipulation listeners that a gesture is routed to. Modes
	/// that listeners choose during Starting are kept until the next handle change.
	/// </summary>
	private class TouchTargetRegistry
	{
		#region class variable

		/// <summary>
		/// A control is dropped from this map once Unregister empties its list.
		/// </summary>
		private Dictionary<Control, List<ITouchEvents>> handlers = new Dictionary<Control, List<ITouchEvents>>();
		/// <summary>
		/// Filled by SetManipulationMode during Starting and cleared on every AttachedHandle
		/// assignment.
		/// </summary>
		private Dictionary<IManipulationEvents, ManipulationModes> modes = new Dictionary<IManipulationEvents, ManipulationModes>();
		private IntPtr attachedHandle;
		private Control handleControl;
		private Control registeredControl;
		private Control manipulationControl;
		/// <summary>
		/// This flag and IsPending are set to true on each handle change, and PreProcessWndProc
		/// reads both to decide which tablet gestures to disable.
		/// </summary>
		private bool isSearchOpen;
		private bool isPending;
		private List<IManipulationEvents> manipulationListeners;

		#endregion

		#region property

		public IntPtr AttachedHandle
		{
			get
			{
				return this.attachedHandle;
			}
			set
			{
				// Resets every cached result first, so a zero or unregistered handle leaves
				// nothing behind from the previous gesture.
				this.ManipulationListeners = null;
				this.ManipulationControl = null;
				this.RegisteredControl = null;
				this.HandleControl = null;
				this.IsSearchOpen = true;
				this.IsPending = true;
				this.modes.Clear();

				this.attachedHandle = value;
				if (value == IntPtr.Zero) return;

				// FromChildHandle returns the control associated with the handle or with one of
				// its parent windows, or null when there is none.
				this.HandleControl = Control.FromChildHandle(this.attachedHandle);

				// Walks up to the nearest control that has handlers; for example, a TextBox inside
				// a registered Panel resolves to the Panel.
				this.RegisteredControl = this.HandleControl;
				while (this.RegisteredControl != null && !this.handlers.ContainsKey(this.RegisteredControl)) this.RegisteredControl = this.RegisteredControl.Parent;
				// No registered ancestor exists, so the handle is zeroed; a null RegisteredControl
				// makes AttachHandle report that the pointer is ignored.
				if (this.RegisteredControl == null)
				{
					this.HandleControl = null;
					this.attachedHandle = IntPtr.Zero;
					return;
				}

				Control current = this.RegisteredControl;
				// IsSearchOpen was just set true, so the walk continues to the top-level control,
				// but only the nearest control holding manipulation handlers supplies listeners.
				while (current != null && (this.ManipulationListeners == null || this.IsSearchOpen))
				{
					List<ITouchEvents> list;
					if (this.handlers.TryGetValue(current, out list))
					{
						// Decided once per control, so every manipulation handler of that one
						// control is added, not just the first.
						bool collect = (this.ManipulationListeners == null);
						foreach (ITouchEvents handler in list)
						{
							if (collect && (handler is IManipulationEvents))
							{
								if (this.ManipulationListeners == null)
								{
									this.ManipulationListeners = new List<IManipulationEvents>();
									this.ManipulationControl = current;
								}
								this.ManipulationListeners.Add((handler as IManipulationEvents));
							}
						}
					}
					current = current.Parent;
				}
			}
		}


		public Control HandleControl
		{
			get
			{
				return this.handleControl;
			}
			private set
			{
				this.handleControl = value;
			}
		}

		public Control RegisteredControl
		{
			get
			{
				return this.registeredControl;
			}
			private set
			{
				this.registeredControl = value;
			}
		}

		public Control ManipulationControl
		{
			get
			{
				return this.manipulationControl;
			}
			private set
			{
				this.manipulationControl = value;
			}
		}

		public bool IsSearchOpen
		{
			get
			{
				return this.isSearchOpen;
			}
			private set
			{
				this.isSearchOpen = value;
			}
		}

		public bool IsPending
		{
			get
			{
				return this.isPending;
			}
			private set
			{
				this.isPending = value;
			}
		}

		public List<IManipulationEvents> ManipulationListeners
		{
			get
			{
				return this.manipulationListeners;
			}
			private set
			{
				this.manipulationListeners = value;
			}
		}

		#endregion

		#region CallBack=False

		public void Register(Control control, ITouchEvents handler)
		{
			List<ITouchEvents> list;
			if (!this.handlers.TryGetValue(control, out list))
			{
				list = new List<ITouchEvents>();
				this.handlers[control] = list;
			}
			// Registering the same handler twice adds it twice.
			list.Add(handler);
		}

		/// <summary>
		/// Throws for a control that was never registered. Returns true only when that control
		/// hosted the attached handle, which is then detached.
		/// </summary>
		public bool Unregister(Control control, ITouchEvents handler)
		{
			List<ITouchEvents> list;
			if (this.handlers.TryGetValue(control, out list))
			{
				list.Remove(handler);
				if (list.Count == 0)
				{
					this.handlers.Remove(control);
				}
			}
			else
			{
				throw new ArgumentException("control do not attached.", "control");
			}

			// This check runs even if the control still has other handlers left.
			if (control == HandleControl)
			{
				AttachedHandle = IntPtr.Zero;
				return true;
			}
			else if (control == ManipulationControl)
			{
				// Reassigning the same handle reruns the search, so the cached listeners reflect
				// the removal.
				AttachedHandle = AttachedHandle;
			}
			return false;
		}

		public bool IsRegistered(Control control)
		{
			return handlers.ContainsKey(control);
		}

		/// <summary>
		/// Walks up from start and stops at the first control with at least one handler of
		/// listenerType, returning those handlers and that control. If none match up to the root,
		/// found is empty and owner is null; a null start gives null for both.
		/// </summary>
		private void CollectListeners(Control start, out Control owner, out List<ITouchEvents> found, Type listenerType)
		{
			if (start == null)
			{
				owner = null;
				found = null;
				return;
			}
			found = new List<ITouchEvents>();
			Control current = start;
			owner = null;
			while (current != null)
			{
				List<ITouchEvents> list;
				if (this.handlers.TryGetValue(current, out list))
				{
					foreach (ITouchEvents handler in list)
					{
						if (listenerType.IsAssignableFrom(handler.GetType())) found.Add(handler);
					}
					if (found.Count > 0)
					{
						owner = current;
						return;
					}
				}
				current = current.Parent;
			}
		}
		public void FindManipulationListeners(Control start, out Control owner, out List<IManipulationEvents> listeners)
		{
			// A null start falls back to the listeners cached when the handle was attached.
			if (start == null)
			{
				owner = this.ManipulationControl;
				listeners = this.ManipulationListeners;
				return;
			}
			List<ITouchEvents> found;
			// The search begins at the parent and skips start's own handlers, which lets each
			// repeated RouteManipulationEvent call bubble one level higher.
			CollectListeners(start.Parent, out owner, out found, typeof(IManipulationEvents));

			if (found == null || found.Count == 0)
			{
				listeners = null;
				return;
			}
			listeners = new List<IManipulationEvents>();
			foreach (ITouchEvents handler in found)
			{
				listeners.Add(handler as IManipulationEvents);
			}
		}

		/// <summary>
		/// A mode stored by SetManipulationMode wins over the listener's own GetManipulationMode. A
		/// listener implementing IManipulationModeProvider gets the stored mode, or null when none
		/// was stored, passed to vqg, and vqg's result is used.
		/// </summary>
		public ManipulationModes ResolveManipulationMode(IManipulationEvents listener, Control source)
		{
			ManipulationModes mode;
			if (modes.TryGetValue(listener, out mode))
			{
				if (listener is IManipulationModeProvider)
				{
					return (listener as IManipulationModeProvider).vqg(source, mode);
				}
				return mode;
			}
			if (listener is IManipulationModeProvider)
			{
				return (listener as IManipulationModeProvider).vqg(source, null);
			}
			return listener.GetManipulationMode(source);
		}

		public void SetManipulationMode(IManipulationEvents listener, ManipulationModes mode)
		{
			this.modes[listener] = mode;
		}
		#endregion
	}
	#endregion NestedType

	#region enum

	private enum PointerPhase
	{
		Idle = 0,
		Pressed = 1,
		Released = 2,
	}

	#endregion

	#region constants

	private const int WM_NCMOUSEMOVE = 0x00A0;
	private const int WM_NCLBUTTONDOWN = 0x00A1;
	private const int WM_NCLBUTTONUP = 0x00A2;
	private const int WM_NCLBUTTONDBLCLK = 0x00A3;
	private const int WM_NCRBUTTONDOWN = 0x00A4;
	private const int WM_NCRBUTTONUP = 0x00A5;
	private const int WM_NCXBUTTONDBLCLK = 0x00AD;
	private const int WM_MOUSEMOVE = 0x0200;
	private const int WM_LBUTTONDOWN = 0x0201;
	private const int WM_LBUTTONUP = 0x0202;
	private const int WM_LBUTTONDBLCLK = 0x0203;
	private const int WM_RBUTTONDOWN = 0x0204;
	private const int WM_RBUTTONUP = 0x0205;
	private const int WM_MOUSEHWHEEL = 0x020E;
	private const int WM_CAPTURECHANGED = 0x0215;
	private const int WM_POINTERDEVICECHANGE = 0x0238;
	private const int WM_NCPOINTERUPDATE = 0x0241;
	private const int WM_NCPOINTERDOWN = 0x0242;
	private const int WM_NCPOINTERUP = 0x0243;
	private const int WM_POINTERUPDATE = 0x0245;
	private const int WM_POINTERDOWN = 0x0246;
	private const int WM_POINTERUP = 0x0247;
	private const int WM_POINTERCAPTURECHANGED = 0x024C;
	private const int WM_TABLET_QUERYSYSTEMGESTURESTATUS = 0x02CC;
	private const int PointerCancelMessage = 0x04FA;

	/// <summary>
	/// Bits returned in m.Result for WM_TABLET_QUERYSYSTEMGESTURESTATUS to turn off system tablet
	/// gestures.
	/// </summary>
	private const uint TABLET_DISABLE_PRESSANDHOLD = 0x00000001;
	private const uint TABLET_DISABLE_PENTAPFEEDBACK = 0x00000008;
	private const uint TABLET_DISABLE_PENBARRELFEEDBACK = 0x00000010;
	private const uint TABLET_DISABLE_FLICKS = 0x00010000;

	/// <summary>
	/// Milliseconds, compared with Environment.TickCount differences. A completion at 1000 with a
	/// click at 1030 gives 30, so that click is still treated as part of the manipulation.
	/// </summary>
	private const long SuppressInterval = 50;

	#endregion

	#region class varible

	private PointerPhase phase;
	private long downTicks;
	private Point startPoint;  //记录起始点
	/// <summary>
	/// Set when a mouse button-down was eaten, so the matching button-up is eaten too.
	/// </summary>
	private bool mouseSwallowed;
	/// <summary>
	/// Set by Started and by swallowed clicks, and cleared by button-ups, capture changes or expiry
	/// of the suppression interval.
	/// </summary>
	private bool manipulating;
	/// <summary>
	/// Environment.TickCount of the gesture's first routed Completed; it is reset to null when a
	/// new gesture starts with no pointers down.
	/// </summary>
	private long? completedTick;
	private TouchManipulationProcessor processor;
	/// <summary>
	/// True while UpdateCapture holds mouse capture on ManipulationControl; routing Completed
	/// releases it.
	/// </summary>
	private bool isCapturing;

	private TouchTargetRegistry registry = new TouchTargetRegistry();
	private PointerEventList pointers = new PointerEventList();

	#endregion class varible

	#region CallBack=False

	public TouchInputHandler(Control control, ITouchEvents handler)
	{
		// The processor receives this instance and reports manipulation stages back through
		// ITouchEventsProcessor.
		this.processor = new TouchManipulationProcessor(this);
		this.registry.Register(control, handler);
	}

	private InteractionResult CurrentInteraction
	{
		get
		{
			// Without a processor this reports Up, so the filters never see an active move.
			if (this.processor != null) return this.processor.CurrentInteraction;
			return InteractionResult.Up;
		}
	}


	/// <summary>
	/// Ends a pointer that Windows cancelled, or whose capture or device changed, as if it were
	/// lifted. IDs that are not tracked are ignored.
	/// </summary>
	private void CancelPointer(uint id)
	{
		PointerEventArgs pointer = this.pointers[id];
		if (pointer == null) return;

		if (!this.registry.HandleControl.IsDisposed && this.processor != null)
		{
			this.processor.OnTouchUp(pointer.ID, PointerDeviceType.Touch);
			this.processor.ReleasePendingCompletion(pointer.ID, PointerDeviceType.Touch);
		}

		this.pointers.RemoveById(pointer.ID);
	}

	/// <summary>
	/// Only the first pointer of a gesture reattaches, so later fingers that land on other windows
	/// still route to the first control.
	/// </summary>
	private bool AttachHandle(IntPtr handle)
	{
		if (this.pointers.Count == 0) this.registry.AttachedHandle = handle;
		return this.registry.RegisteredControl != null;
	}

	public bool PreProcessWndProc(ref Message m)
	{
		if (TouchSupport.IsPointerInputSupported)
		{
			switch (m.Msg)
			{
				case WM_NCPOINTERDOWN:
				case WM_POINTERDOWN:
					// A new contact during inertia stops the glide before the contact is
					// processed.
					if (this.processor != null && this.processor.IsInertiaActive) this.processor.StopManipulation(true);

					// The first pointer of a new gesture clears the previous completion time and
					// manipulating flag, so old suppression does not carry over.
					if (this.pointers.Count == 0)
					{
						this.completedTick = null;
						this.manipulating = false;
					}
					if (AttachHandle(m.HWnd))
					{
						HandlePointerDown(new PointerEventArgs(m));
					}

					break;

				case WM_NCPOINTERUP:
				case WM_POINTERUP:
					HandlePointerUp(new PointerEventArgs(m));
					break;

				case WM_NCPOINTERUPDATE:
				case WM_POINTERUPDATE:
					PointerEventArgs updateArgs = new PointerEventArgs(m);
					HandlePointerUpdate(updateArgs);
					// Consumes the update while a move is in progress or the pointer is captured,
					// so the control does not also handle it.
					if (this.CurrentInteraction == InteractionResult.Move || updateArgs.IsCaptured) return true;
					break;

				case PointerCancelMessage:
					// For pointer messages, the pointer ID is the low word of wParam.
					CancelPointer((uint)NativeTouchMethods.LOWORD(m.WParam));
					break;

				case WM_TABLET_QUERYSYSTEMGESTURESTATUS:

					// IsSearchOpen false disables press-and-hold and flicks, and IsPending false
					// adds the pen feedback flags. Any nonzero result is returned as handled.
					UInt32 gestureStatus = 0;

					if (!this.registry.IsSearchOpen)
					{
						gestureStatus = TABLET_DISABLE_PRESSANDHOLD | TABLET_DISABLE_FLICKS;
					}

					if (!this.registry.IsPending)
					{
						gestureStatus = gestureStatus | TABLET_DISABLE_PENBARRELFEEDBACK | TABLET_DISABLE_PENTAPFEEDBACK | TABLET_DISABLE_FLICKS;
					}

					if (gestureStatus != 0)
					{
						m.Result = (IntPtr)gestureStatus;
						return true;
					}

					// With no flags set, the message is still consumed when the processor's
					// starting modes include horizontal or vertical translation.
					if (HasMode(this.processor.StartingModes, ManipulationModes.TranslateX) || HasMode(this.processor.StartingModes, ManipulationModes.TranslateY)) return true;
					break;
				case WM_POINTERDEVICECHANGE:
				case WM_POINTERCAPTURECHANGED:
					CancelPointer((uint)NativeTouchMethods.LOWORD(m.WParam));
					break;
			}
			// Pointer messages handled above without returning also pass through the mouse filter.
			return FilterMouseMessage(ref m);
		}
		else
		{
			return false;
		}
	}

	public void ObserveMessage(Message message, bool handled)
	{
	}

	/// <summary>
	/// Returns true to swallow the message. Down and double-click messages decide whether a new
	/// click starts, and later mouse traffic follows the manipulating and mouseSwallowed flags.
	/// </summary>
	private bool FilterMouseMessage(ref Message m)
	{
		if (m.Msg == WM_LBUTTONDOWN || m.Msg == WM_LBUTTONDBLCLK || m.Msg == WM_RBUTTONDOWN || m.Msg == WM_NCLBUTTONDOWN || m.Msg == WM_NCRBUTTONDOWN || m.Msg == WM_NCLBUTTONDBLCLK)
		{
			// Once the interval since completion has passed, the down starts fresh and goes
			// through; a completion at 1000 with a click at 1060 gives 60 >= 50.
			if (this.completedTick != null && (Environment.TickCount - this.completedTick) >= SuppressInterval)
			{
				this.manipulating = false;
				this.mouseSwallowed = false;
				return false;
			}
			// During a move, or while a manipulation is marked, the down is eaten and its matching
			// up will be too.
			if (this.manipulating || this.CurrentInteraction == InteractionResult.Move)
			{
				this.mouseSwallowed = true;
				this.manipulating = true;
				return true;
			}

			// A plain click outside any manipulation also stops whatever the processor is
			// tracking.
			this.mouseSwallowed = false;
			this.manipulating = false;
			this.processor.StopManipulation(false);
		}
		else if (m.Msg == WM_CAPTURECHANGED)
		{
			if (this.manipulating) this.manipulating = false;
			if (this.mouseSwallowed) this.mouseSwallowed = false;
		}
		else if (WM_MOUSEMOVE <= m.Msg && m.Msg <= WM_MOUSEHWHEEL || WM_NCMOUSEMOVE <= m.Msg && m.Msg <= WM_NCXBUTTONDBLCLK)
		{

			if (this.manipulating)
			{
				//outer manipulation, need to avoid control original event
				//such as button's Click event when released pointer
				if (m.Msg == WM_LBUTTONUP || m.Msg == WM_RBUTTONUP || m.Msg == WM_NCLBUTTONUP || m.Msg == WM_NCRBUTTONUP)
				{
					this.manipulating = false;
					this.mouseSwallowed = false;
				}
				//only for non lbuttondown
				else if (!this.mouseSwallowed && (this.completedTick != null && (Environment.TickCount - this.completedTick) >= SuppressInterval))
				{
					this.manipulating = false;
					return false;
				}
				return true;
			}

			// Outside a marked manipulation, input is eaten during a move or after a swallowed
			// down; the button-up ends the swallowed state.
			if (this.CurrentInteraction == InteractionResult.Move || this.mouseSwallowed)
			{
				if (m.Msg == WM_LBUTTONUP || m.Msg == WM_RBUTTONUP || m.Msg == WM_NCLBUTTONUP || m.Msg == WM_NCRBUTTONUP)
				{
					this.mouseSwallowed = false;
				}
				return true;
			}
		}
		return false;
	}

	internal void SetTouchActive(bool active)
	{
		this.processor.StopManipulation(active);
	}

	private void HandlePointerDown(PointerEventArgs e)
	{
		// The pointer is stored before RecordTap runs, so the count passed to OnTap includes this
		// contact; the first finger gives 1.
		this.pointers[e.ID] = e;
		BeginTouch(e.TargetControl, e.ID, e.DeviceType);
		RecordTap(e.TargetControl, e.ID, e.DeviceType);
	}

	private void HandlePointerUpdate(PointerEventArgs e)
	{
		MoveTouch(e.TargetControl, e.ID, e.DeviceType);
	}

	/// <summary>
	/// EndTouch runs before ReleaseTouch. The pointer is removed last, so the next down that sees a
	/// count of zero can reattach the handle.
	/// </summary>
	private void HandlePointerUp(PointerEventArgs e)
	{
		PointerDeviceType deviceType = e.DeviceType;
		uint id = e.ID;
		Point position = this.GetClientPoint(e.TargetControl);
		EndTouch(deviceType, id, position);
		ReleaseTouch(deviceType, id, position);
	}

	private Point GetClientPoint(Message m)
	{
		//only get the position of message bits
		int x = NativeTouchMethods.GET_X_LPARAM(MessageParamReader.ToInt32(m.LParam));
		int y = NativeTouchMethods.GET_Y_LPARAM(MessageParamReader.ToInt32(m.LParam));
		// lParam holds screen coordinates, which are converted into RegisteredControl's client
		// space.
		return NativeTouchMethods.ScreenToClient(this.registry.RegisteredControl, new Point(x, y));
	}


	#endregion CallBack=False

	#region CallBack=Private

	private void BeginTouch(Message m, uint id, PointerDeviceType deviceType)
	{
		// The processor is fed only when attaching the handle found manipulation listeners.
		if (this.processor != null && this.registry.ManipulationListeners != null)
		{
			this.processor.OnTouchDown(id, this.GetClientPoint(m), DateTime.UtcNow.Ticks, deviceType);
		}
	}

	/// <summary>
	/// Records the press phase, time in DateTime ticks and start position, then reports the tap
	/// along with the current pointer count.
	/// </summary>
	private void RecordTap(Message m, uint id, PointerDeviceType deviceType)
	{
		phase = PointerPhase.Pressed;
		downTicks = DateTime.UtcNow.Ticks;
		startPoint = this.GetClientPoint(m);

		if (this.processor != null && this.registry.ManipulationListeners != null)
		{
			this.processor.OnTap(id, this.GetClientPoint(m), this.pointers.Count, DateTime.UtcNow.Ticks, deviceType);
		}
	}
	private void MoveTouch(Message m, uint id, PointerDeviceType deviceType)
	{
		// Updates that arrive with no tracked pointer are ignored.
		if (this.pointers.Count == 0) return;
		if (this.processor != null && this.registry.ManipulationControl != null)
		{
			this.processor.OnTouchMove(id, this.GetClientPoint(m), DateTime.UtcNow.Ticks, deviceType);
		}
	}

	private void EndTouch(PointerDeviceType deviceType, uint id, Point position)
	{
		if (this.processor != null && this.registry.ManipulationControl != null)
		{
			this.processor.OnTouchUp(id, deviceType);
		}
	}
	private void ReleaseTouch(PointerDeviceType deviceType, uint id, Point position)
	{
		if (this.processor != null && this.registry.ManipulationControl != null)
		{
			this.processor.ReleasePendingCompletion(id, deviceType);
		}
		// Removal happens even without a processor or ManipulationControl, so the pointer count
		// always drops.
		this.pointers.RemoveById(id);
	}

	private long CurrentTicks
	{
		get
		{
			return DateTime.UtcNow.Ticks;
		}
	}

	public void ReleaseMouseCapture()
	{
		NativeTouchMethods.ReleaseMouseCapture(this.registry.ManipulationControl.Handle, true);
	}

	/// <summary>
	/// Takes mouse capture on ManipulationControl once per gesture, then posts a mouse move at the
	/// point on every call.
	/// </summary>
	private void UpdateCapture(Point point)
	{
		if (!this.isCapturing)
		{
			NativeTouchMethods.SetMouseCapture(this.registry.ManipulationControl.Handle);
			this.isCapturing = true;
		}
		NativeTouchMethods.PostMouseMove(this.registry.ManipulationControl.Handle, point.X, point.Y, false);
	}

	/// <summary>
	/// Of all the stages, only Started changes state: it marks manipulating so that clicks that
	/// follow are swallowed. Every stage is then routed.
	/// </summary>
	public void RaiseManipulationStage(ManipulationEventKind kind, TouchRoutedEventArgs e)
	{
		switch (kind)
		{
			case ManipulationEventKind.Started:
				manipulating = true;
				break;
			case ManipulationEventKind.Completed:
				break;
			case ManipulationEventKind.Delta:
				break;
			case ManipulationEventKind.InertiaStarting:
				break;
			case ManipulationEventKind.Starting:
				break;
		}
		RouteManipulationEvent(kind, e);
	}
	/// <summary>
	/// Finds the listeners above e.TargetControl, or the cached ones when it is null. It rewrites
	/// the target and source, then raises a per-listener copy filtered by that listener's mode. If
	/// none handled it, the method calls itself, and because the target is now the owner, the next
	/// search starts one level higher. This continues until the event is handled or no listeners
	/// remain.
	/// </summary>
	public void RouteManipulationEvent(ManipulationEventKind kind, TouchRoutedEventArgs e)
	{
		Control target;
		List<IManipulationEvents> listeners;
		this.registry.FindManipulationListeners(e.TargetControl, out target, out listeners);
		if (target == null || listeners == null) return;
		e.TargetControl = target;
		// ResolveManipulationMode receives this handle control as the source.
		e.OriginalSource = this.registry.HandleControl;

		bool handled = false;
		switch (kind)
		{
			case ManipulationEventKind.Completed:
				if (this.isCapturing)
				{
					this.ReleaseMouseCapture();
					this.isCapturing = false;
				}

				// Keeps the first completion time, so bubbled calls do not move it later.
				if (!this.completedTick.HasValue) this.completedTick = Environment.TickCount;
				ManipulationCompletedEventArgs completedArgs = (e as ManipulationCompletedEventArgs);
				foreach (IManipulationEvents listener in listeners)
				{
					ManipulationModes mode = this.registry.ResolveManipulationMode(listener, e.OriginalSource); if (mode == ManipulationModes.None) continue;
					ManipulationDelta cumulative, delta; ManipulationVelocities velocities;
					// Completed passes the cumulative values as both cumulative and delta, with
					// isInertia false, so inertia flags do not filter them.
					FilterManipulation(this.processor, mode, false, completedArgs.Cumulative, completedArgs.Cumulative, completedArgs.Velocities, out cumulative, out delta, out velocities);
					ManipulationCompletedEventArgs raised = new ManipulationCompletedEventArgs(cumulative, completedArgs.IsInertial, target.PointToClient(completedArgs.Position), completedArgs.PointerDeviceType, velocities);
					raised.TargetControl = target;
					raised.OriginalSource = completedArgs.OriginalSource;
					listener.OnManipulationCompleted(raised);
					handled |= raised.Handled;
				}
				break;
			case ManipulationEventKind.Delta:
				ManipulationDeltaEventArgs deltaArgs = (e as ManipulationDeltaEventArgs);
				Point? capturePoint = null;
				foreach (IManipulationEvents listener in listeners)
				{
					ManipulationModes mode = this.registry.ResolveManipulationMode(listener, e.OriginalSource);
					if (mode == ManipulationModes.None) continue;
					// Each listener may supply a capture point; the last one wins, and capture is
					// updated once after the loop.
					RaiseDelta(ref handled, deltaArgs, ref capturePoint, listener, mode, this.processor);
				}
				if (capturePoint.HasValue) this.UpdateCapture(capturePoint.Value);
				break;
			case ManipulationEventKind.InertiaStarting:
				ManipulationInertiaStartingEventArgs inertiaArgs = (e as ManipulationInertiaStartingEventArgs);
				foreach (IManipulationEvents listener in listeners)
				{
					ManipulationModes mode = this.registry.ResolveManipulationMode(listener, e.OriginalSource);
					// Only listeners whose mode includes TranslateInertia receive this event, even
					// if they scale or rotate.
					if (!HasMode(mode, ManipulationModes.TranslateInertia)) continue;
					ManipulationDelta cumulative, delta; ManipulationVelocities velocities;
					FilterManipulation(this.processor, mode, false, inertiaArgs.Cumulative, inertiaArgs.Delta, inertiaArgs.Velocities, out cumulative, out delta, out velocities);
					ManipulationInertiaStartingEventArgs raised = new ManipulationInertiaStartingEventArgs(cumulative, delta, inertiaArgs.PointerDeviceType, velocities, inertiaArgs.ExpansionBehavior.Clone(), inertiaArgs.RotationBehavior.Clone(), inertiaArgs.TranslationBehavior.Clone());
					raised.TargetControl = target;
					raised.OriginalSource = inertiaArgs.OriginalSource;
					listener.OnManipulationInertiaStarting(raised);
					// A constraint is copied back only while the shared behavior is still
					// unconstrained, so the first listener to constrain it wins.
					if (inertiaArgs.ExpansionBehavior.IsUnconstrained && !raised.ExpansionBehavior.IsUnconstrained) inertiaArgs.ExpansionBehavior = raised.ExpansionBehavior;
					if (inertiaArgs.RotationBehavior.IsUnconstrained && !raised.RotationBehavior.IsUnconstrained) inertiaArgs.RotationBehavior = raised.RotationBehavior;
					if (inertiaArgs.TranslationBehavior.IsUnconstrained && !raised.TranslationBehavior.IsUnconstrained) inertiaArgs.TranslationBehavior = raised.TranslationBehavior;
					handled |= raised.Handled;
				}
				break;
			case ManipulationEventKind.Started:
				ManipulationStartedEventArgs startedArgs = (e as ManipulationStartedEventArgs);
				foreach (IManipulationEvents listener in listeners)
				{
					ManipulationModes mode = this.registry.ResolveManipulationMode(listener, e.OriginalSource); if (mode == ManipulationModes.None) continue;
					ManipulationStartedEventArgs raised = new ManipulationStartedEventArgs(startedArgs.PointerCount, startedArgs.Cumulative, target.PointToClient(startedArgs.Position), startedArgs.PointerDeviceType);
					((TouchRoutedEventArgs)raised).TargetControl = target;
					raised.OriginalSource = startedArgs.OriginalSource;
					listener.OnManipulationStarted(raised);
					if (raised.TargetControl)
					{
						this.processor.CompleteManipulation();
						handled = true;
					}
					handled |= raised.Handled;
				}
				break;
			case ManipulationEventKind.Starting:
				ManipulationStartingEventArgs startingArgs = (e as ManipulationStartingEventArgs);
				ManipulationModes startingMode = startingArgs.Mode;
				foreach (IManipulationEvents listener in listeners)
				{
					// Starting asks the listener directly, because the stored modes are being
					// recorded here.
					if (listener.GetManipulationMode(e.OriginalSource) == ManipulationModes.None) continue;
					Point position = target.PointToClient(startingArgs.Position);
					ManipulationStartingEventArgs raised = new ManipulationStartingEventArgs(listener.GetManipulationMode(e.OriginalSource), startingArgs.Pivot, position, startingArgs.PointerDeviceType);
					raised.TargetControl = target;
					raised.OriginalSource = startingArgs.OriginalSource;
					listener.OnManipulationStarting(raised);
					// Takes the pivot from the first listener that supplies one and converts it
					// from the target's client coordinates to screen coordinates.
					if (startingArgs.Pivot == null && raised.Pivot != null)
					{
						ManipulationPivot pivot = new ManipulationPivot();
						pivot.Center = target.PointToScreen(raised.Pivot.Center);
						pivot.Radius = raised.Pivot.Radius;
						startingArgs.Pivot = pivot;
					}
					this.registry.SetManipulationMode(listener, raised.Mode);
					handled |= raised.Handled;
					// The shared mode ORs the incoming mode with every listener's choice;
					// TranslateX from one listener and Scale from another yields both.
					startingMode |= raised.Mode;
				}
				startingArgs.Mode = startingMode;
				break;
		}
		if (!handled) this.RouteManipulationEvent(kind, e);
	}
	#endregion CallBack=Private

	#region CallBack=Static

	private static bool HasMode(ManipulationModes modes, ManipulationModes flag)
	{
		// True when any bit of flag is set, so a multi-bit flag matches on partial overlap.
		return (modes & flag) != 0;
	}
	/// <summary>
	/// Raises one listener's filtered delta. If the listener marks it complete, the manipulation is
	/// finished and counted as handled; otherwise a point it supplies becomes the capture point.
	/// </summary>
	private static void RaiseDelta(ref bool handled, ManipulationDeltaEventArgs source, ref Point? capturePoint, IManipulationEvents listener, ManipulationModes mode, TouchManipulationProcessor processor)
	{
		if (mode == ManipulationModes.None) return;

		ManipulationDelta cumulative, delta; ManipulationVelocities velocities;
		FilterManipulation(processor, mode, source.IsInertial, source.Cumulative, source.Delta, source.Velocities, out cumulative, out delta, out velocities);
		ManipulationDeltaEventArgs raised = new ManipulationDeltaEventArgs(cumulative, delta, source.IsInertial, ((TouchRoutedEventArgs)source).TargetControl.PointToClient(source.Position), source.PointerDeviceType, velocities);
		raised.OriginalSource = source.OriginalSource;
		((TouchRoutedEventArgs)raised).TargetControl = ((TouchRoutedEventArgs)source).TargetControl;
		// Starts from the incoming event's Handled value.
		raised.Handled = source.Handled;
		listener.OnManipulationDelta(raised);
		if (raised.IsComplete)
		{
			processor.CompleteManipulation();
			handled = true;
		}
		else if (raised.TargetControl.HasValue)
		{
			capturePoint = new Nullable<Point>(raised.TargetControl.Value);
		}
		handled |= raised.Handled;
	}
	/// <summary>
	/// Copies only the components the mode allows and leaves the rest at their defaults. During
	/// inertia, each component also needs its own inertia flag.
	/// </summary>
	private static void FilterManipulation(TouchManipulationProcessor processor, ManipulationModes manipulationMode,
		bool isInertia,
		ManipulationDelta legacyCumulative,
		ManipulationDelta legacyDelta,
		ManipulationVelocities baseVelocity,
		out ManipulationDelta calculatedCumulative,
		out ManipulationDelta calculatedDelta,
		out ManipulationVelocities calculatedVelocity)
	{
		calculatedCumulative = new ManipulationDelta();
		calculatedDelta = new ManipulationDelta();

		double linearX = 0;
		double linearY = 0;
		double angular = 0;
		double expansion = 0;

		// railsX blocks Y translation and railsY blocks X. TranslateX, TranslateY and
		// TranslateRailsX with an X lock pass only X values.
		bool railsX = HasMode(manipulationMode, ManipulationModes.TranslateRailsX) & processor.IsXLocked;
		bool railsY = HasMode(manipulationMode, ManipulationModes.TranslateRailsY) & processor.IsYLocked;

		if (HasMode(manipulationMode, ManipulationModes.TranslateX) && !railsY)
		{
			if (!isInertia || HasMode(manipulationMode, ManipulationModes.TranslateInertia))
			{
				calculatedCumulative.Translation.X = legacyCumulative.Translation.X;
				calculatedDelta.Translation.X = legacyDelta.Translation.X;
				linearX = baseVelocity.Linear.X;
			}
		}
		if (HasMode(manipulationMode, ManipulationModes.TranslateY) && !railsX)
		{
			if (!isInertia || HasMode(manipulationMode, ManipulationModes.TranslateInertia))
			{
				calculatedCumulative.Translation.Y = legacyCumulative.Translation.Y;
				calculatedDelta.Translation.Y = legacyDelta.Translation.Y;
				linearY = baseVelocity.Linear.Y;
			}
		}
		if (HasMode(manipulationMode, ManipulationModes.Scale) && (!isInertia || HasMode(manipulationMode, ManipulationModes.ScaleInertia)))
		{
			calculatedCumulative.Scale = legacyCumulative.Scale;
			calculatedCumulative.Expansion = legacyCumulative.Expansion;
			calculatedDelta.Scale = legacyDelta.Scale;
			calculatedDelta.Expansion = legacyDelta.Expansion;
			expansion = baseVelocity.Expansion;
		}
		else
		{
			// Without scale permission, cumulative scale still passes through but delta scale is
			// fixed at 1, and expansion and its velocity stay at their defaults.
			calculatedCumulative.Scale = legacyCumulative.Scale;
			calculatedDelta.Scale = 1;
		}
		if (HasMode(manipulationMode, ManipulationModes.Rotate))
		{
			if (!isInertia || HasMode(manipulationMode, ManipulationModes.RotateInertia))
			{
				calculatedCumulative.Rotation = legacyCumulative.Rotation;
				calculatedDelta.Rotation = legacyDelta.Rotation;
				angular = baseVelocity.Angular;
			}
		}
		// Velocities carry only the components that passed the filters above.
		calculatedVelocity = new ManipulationVelocities(linearX, linearY, angular, expansion);
	}
	#endregion CallBack=Static
}
