/*
 * Tracks, per UI thread, which input device last drove the application and whether the mouse
 * counts as active, by watching Windows messages before they are dispatched. One message filter
 * per thread holds weak references to the attached trackers. It installs itself in the
 * application's message loop while a live tracker remains, and removes itself once none do.
 * Button, key and pointer-down messages set the device type and mouse flag, and each change is
 * passed to every live tracker, which raises its own event.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ComponentModel = System.ComponentModel;

namespace FarPoint.Win.Touch
{
	/// <summary>
	/// Represents a class that tracks the device type that is currently using the application, and whether the mouse is the active device or not.
	/// </summary>
	[ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
	[ComponentModel.Browsable(false)]
	public class MouseTapStylusStatusTracker
	{
		/// <summary>
		/// Shared per-thread filter whose state backs every tracker attached on that thread, so a
		/// change seen through one tracker is seen through all of them.
		/// </summary>
		private class DeviceMessageFilter : System.Windows.Forms.IMessageFilter
		{
			private const int WM_KEYDOWN = 0x0100;
			private const int WM_MOUSEMOVE = 0x0200;
			private const int WM_LBUTTONDOWN = 0x0201;
			private const int WM_LBUTTONUP = 0x0202;
			private const int WM_LBUTTONDBLCLK = 0x0203;
			private const int WM_RBUTTONDOWN = 0x0204;
			private const int WM_RBUTTONDBLCLK = 0x0206;
			private const int WM_MBUTTONDOWN = 0x0207;
			private const int WM_MBUTTONDBLCLK = 0x0209;
			private const int WM_XBUTTONDOWN = 0x020B;
			private const int WM_XBUTTONDBLCLK = 0x020D;
			private const int WM_MOUSEHWHEEL = 0x020E;
			private const int WM_POINTERUPDATE = 0x0245;
			private const int WM_POINTERDOWN = 0x0246;
			private const int WM_POINTERUP = 0x0247;

			/// <summary>
			/// Weak references let trackers be collected without a call to Detach; dead entries are
			/// pruned on every status update.
			/// </summary>
			List<WeakReference> _instances = new List<WeakReference>();
			
			private bool _isMouseActive = true;
			
			/// <summary>
			/// The setter notifies trackers only when the value changes, so repeated identical
			/// messages raise no events.
			/// </summary>
			public bool IsMouseActive2
			{
				get { return _isMouseActive; }
				set
				{
					if (_isMouseActive != value)
					{
						_isMouseActive = value;
						OnIsMouseActiveChanged(EventArgs.Empty);
					}
				}
			}
			
			private MessageDeviceType _deviceType;
			
			public MessageDeviceType DeviceType2
			{
				get { return _deviceType; }
				set
				{
					if (_deviceType != value)
					{
						_deviceType = value;
						NotifyDeviceTypeChanged(EventArgs.Empty);
					}
				}
			}
			
			public void Register(MouseTapStylusStatusTracker tracker)
			{
				_instances.Add(new WeakReference(tracker));
				UpdateStatus();
			}
			
			/// <summary>
			/// Removes every entry that points at this tracker, including duplicates from repeated
			/// Register calls, and then may uninstall the filter.
			/// </summary>
			public void Unregister(MouseTapStylusStatusTracker tracker)
			{
				for (int i = _instances.Count - 1; i >= 0; i--)
				{
					if (_instances[i].IsAlive)
					{
						if (_instances[i].Target == tracker)
						{
							_instances.RemoveAt(i);
						}
					}
				}
				UpdateStatus();
			}
			
			/// <summary>
			/// Scans backwards so that RemoveAt does not shift entries still to be visited; the
			/// _hooking flag keeps the filter from being added or removed twice.
			/// </summary>
			private void UpdateStatus()
			{
				for (int i = _instances.Count - 1; i >= 0; i--)
				{
					if (_instances[i].IsAlive == false)
					{
						_instances.RemoveAt(i);
					}
				}
				if (_instances.Count > 0)
				{
					if (!_hooking)
					{
						Application.AddMessageFilter(this);
						_hooking = true;
					}
				}
				else
				{
					if (_hooking)
					{
						Application.RemoveMessageFilter(this);
						_hooking = false;
					}
				}
			}
			
			private void OnIsMouseActiveChanged(EventArgs e)
			{
                UpdateStatus();
                // Iterates over a copy because a handler may call Attach or Detach, which would
                // change the list during the loop.
                foreach ( WeakReference r in _instances.ToArray() )
                {
                    if (r.IsAlive)
					{
						MouseTapStylusStatusTracker o = r.Target as MouseTapStylusStatusTracker;
						if ( o != null )
						{
							o.OnIsMouseActiveChanged(EventArgs.Empty);
						}
					}
                }
			}
			
			protected void NotifyDeviceTypeChanged(EventArgs e)
			{
				UpdateStatus();
                foreach (WeakReference r in _instances.ToArray())
                {
                    if (r.IsAlive)
					{
						MouseTapStylusStatusTracker o = r.Target as MouseTapStylusStatusTracker;
						if ( o != null )
						{
							o.OnDeviceTypeChanged(EventArgs.Empty);
						}
					}
                }
			}
			
			private bool _hooking;
			
			/// <summary>
			/// Milliseconds of the last button or pointer activity. Starting at -1 makes the first
			/// mouse move always pass the 300 ms check.
			/// </summary>
			private long _tick = -1;
			
			public bool PreFilterMessage(ref Message m)
			{
                if (m.Msg == WM_LBUTTONDOWN || m.Msg == WM_LBUTTONUP || m.Msg == WM_LBUTTONDBLCLK ||
                    m.Msg == WM_RBUTTONDOWN || m.Msg == WM_RBUTTONDBLCLK ||
                    m.Msg == WM_MBUTTONDOWN || m.Msg == WM_MBUTTONDBLCLK ||
                    m.Msg == WM_XBUTTONDOWN || m.Msg == WM_XBUTTONDBLCLK)
				{
                    // The device type is queried for the current message rather than taken as
                    // Mouse; only a Mouse result keeps the mouse active.
                    var t = NativeTouchMethods.GetMessageDeviceType();
					IsMouseActive2 = (t == MessageDeviceType.Mouse);
					DeviceType2 = t;
					_tick = (DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond);
				}
                else if (m.Msg == WM_KEYDOWN)
				{
					// A key press marks the keyboard as the device and the mouse as inactive,
					// without touching the tick.
					IsMouseActive2 = false;
					DeviceType2 = MessageDeviceType.Keyboard;
				}
                else if (m.Msg == WM_POINTERDOWN)
				{
					_tick = (DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond);
					// The pointer id is the low word of WParam. The pointer's reported type picks
					// Touch or Pen, and any other kind counts as Mouse.
					uint id = (uint)NativeTouchMethods.LOWORD(m.WParam);
					NativeTouchMethods.PointerInfo p;
					NativeTouchMethods.GetPointerInfo(id, out p);
					MessageDeviceType t;
					switch (p.pointerType)
					{
						case NativeTouchMethods.PointerInputKind.Touch2:
							t = MessageDeviceType.Touch;
							break;
						case NativeTouchMethods.PointerInputKind.Pen2:
							t = MessageDeviceType.Pen;
							break;
						default:
							t = MessageDeviceType.Mouse;
							break;
					}
					IsMouseActive2 = (t == MessageDeviceType.Mouse);
					DeviceType2 = t;
				}
                else if (m.Msg == WM_POINTERUP || 
                    m.Msg == WM_POINTERUPDATE)
				{
					// Pointer up and update messages only refresh the tick, so mouse moves in the
					// next 300 ms change nothing.
					_tick = (DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond);
				}
                else if (m.Msg == WM_MOUSEHWHEEL || 
                    m.Msg == WM_MOUSEMOVE)
				{
					long t = (DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond);
					// Example: with the tick at 1000 ms, a move at 1200 gives 200 and is ignored,
					// while a move at 1400 gives 400 and queries the device again. Only
					// IsMouseActive2 is updated here, never DeviceType2.
					if (t - _tick > 300)
					{
                        var d = NativeTouchMethods.GetMessageDeviceType();
						IsMouseActive2 = (d == MessageDeviceType.Mouse);
					}
				}
				// Returning false lets every message go on to its control; the filter only
				// observes.
				return false;
			}
		}

		/// <summary>
		/// ThreadStatic gives each thread its own filter, matching the per-thread message loop it
		/// is added to. Detach on another thread sees that thread's filter.
		/// </summary>
		[ThreadStatic]
		private static DeviceMessageFilter _filter;
		
		/// <summary>
		/// Gets the device type that was used last.
		/// </summary>
		public MessageDeviceType DeviceType
		{
			get { return Filter.DeviceType2; }
		}
		
		/// <summary>
		/// Gets a value that indicates whether the mouse is the active input device or not.
		/// </summary>
		/// <value>If true, the mouse is the active input device; if not, false.</value>
		[ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
		[ComponentModel.Browsable(false)]
		public bool IsMouseActive
		{
			get { return Filter.IsMouseActive2; }
		}

		/// <summary>
		/// Created lazily. Reading DeviceType or IsMouseActive creates the filter but neither
		/// registers this tracker nor installs the filter.
		/// </summary>
		private DeviceMessageFilter Filter
		{
			get
			{
				if (_filter == null)
					_filter = new DeviceMessageFilter();
				return _filter;
			}
		}
		
		/// <summary>
		/// Starts tracking.
		/// </summary>
		public void Attach()
		{
			Filter.Register(this);
		}
		
		/// <summary>
		/// Ends tracking.
		/// </summary>
		public void Detach()
		{
			// Avoids creating a filter on this thread just to unregister from it.
			if (_filter != null)
				_filter.Unregister(this);
		}
		
		/// <summary>
		/// Occurs when the value of the <see cref="MouseTapStylusStatusTracker.IsMouseActive"/> property has changed.
		/// </summary>
		[ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
		[ComponentModel.Browsable(false)]
		public event EventHandler IsMouseActiveChanged;

		private void OnIsMouseActiveChanged(EventArgs e)
		{
			if (IsMouseActiveChanged != null)
				IsMouseActiveChanged(this, e);
		}

		/// <summary>
		/// Occurs when the device type has changed.
		/// </summary>
		public event EventHandler DeviceTypeChanged;
		
		/// <summary>
		/// Raises the <see cref="MouseTapStylusStatusTracker.DeviceTypeChanged"/> event.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected void OnDeviceTypeChanged(EventArgs e)
		{
			if (DeviceTypeChanged != null)
				DeviceTypeChanged(this, e);
		}
		
		/// <summary>
		/// Gets or sets the device type that the user used; touch or, not.
		/// </summary>
		public bool ByTouch
		{
			get { return (Filter.DeviceType2 == MessageDeviceType.Touch); }
			// The write goes through the shared filter, so a change raises DeviceTypeChanged on
			// every tracker attached on this thread; IsMouseActive is left unchanged.
			set
			{
				if (value)
				{
					Filter.DeviceType2 = MessageDeviceType.Touch;
				}
				else
				{
					Filter.DeviceType2 = MessageDeviceType.Mouse;
				}
			}
		}
	}
}
