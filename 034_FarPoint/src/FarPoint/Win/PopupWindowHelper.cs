using System;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win
{
	/// <summary>
	/// Shows a form as a drop-down pop-up of an owner window. The helper takes over the owner
	/// form's window handle (AssignHandle) so the owner keeps its active title bar while the pop-up
	/// has the focus. A mouse press outside the pop-up raises PopupCancel; unless a handler cancels,
	/// the pop-up closes and PopupClosed follows. Switching to another application closes it too.
	/// </summary>
	public class PopupWindowHelper : NativeWindow
	{
		private const int WM_NCACTIVATE = 0x0086;
		private const int WM_ACTIVATEAPP = 0x001C;

		private readonly Control owner;
		private Form popup;
		private PopupMessageFilter filter;
		private bool closing;

		/// <summary>
		/// Set by the owner while it closes the pop-up form itself, so that close raises no
		/// PopupClosed event.
		/// </summary>
		internal bool suppressClosedEvent;

		public event PopupClosedEventHandler PopupClosed;

		public event PopupCancelEventHandler PopupCancel;

		public PopupWindowHelper(Control owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Shows popup at location, owned by ownerForm; a location of (-32000, -32000) keeps it out
		/// of sight until the caller moves it into place.
		/// </summary>
		public void ShowPopup(Control ownerForm, Form popup, Point location)
		{
			if (this.popup != null)
			{
				ClosePopup();
			}
			this.popup = popup;
			this.closing = false;
			popup.StartPosition = FormStartPosition.Manual;
			popup.Location = location;
			popup.FormClosed += new FormClosedEventHandler(OnPopupFormClosed);
			filter = new PopupMessageFilter(this);
			Application.AddMessageFilter(filter);
			if (ownerForm != null && !ownerForm.IsDisposed)
			{
				popup.Show(ownerForm);
			}
			else
			{
				popup.Show();
			}
		}

		/// <summary>
		/// Closes the pop-up if one is shown and raises PopupClosed.
		/// </summary>
		public void ClosePopup()
		{
			Form shown = popup;
			if (shown == null || closing)
			{
				return;
			}
			closing = true;
			RemoveFilter();
			if (!shown.IsDisposed && shown.Visible)
			{
				shown.Close();
			}
			Finish(shown);
		}

		private void RemoveFilter()
		{
			if (filter != null)
			{
				Application.RemoveMessageFilter(filter);
				filter = null;
			}
		}

		private void OnPopupFormClosed(object sender, FormClosedEventArgs e)
		{
			Form shown = popup;
			if (shown == null)
			{
				return;
			}
			RemoveFilter();
			Finish(shown);
		}

		private void Finish(Form shown)
		{
			shown.FormClosed -= new FormClosedEventHandler(OnPopupFormClosed);
			popup = null;
			closing = false;
			if (!suppressClosedEvent)
			{
				OnPopupClosed(new PopupClosedEventArgs(shown));
			}
		}

		protected virtual void OnPopupClosed(PopupClosedEventArgs e)
		{
			if (PopupClosed != null)
			{
				PopupClosed(this, e);
			}
		}

		protected virtual void OnPopupCancel(PopupCancelEventArgs e)
		{
			if (PopupCancel != null)
			{
				PopupCancel(this, e);
			}
		}

		/// <summary>
		/// A press outside the pop-up: asks the handlers, and closes the pop-up unless one of them
		/// cancels.
		/// </summary>
		private void OnMouseOutside()
		{
			if (popup == null)
			{
				return;
			}
			PopupCancelEventArgs e = new PopupCancelEventArgs();
			OnPopupCancel(e);
			if (!e.Cancel)
			{
				ClosePopup();
			}
		}

		protected override void WndProc(ref Message m)
		{
			if (popup != null)
			{
				if (m.Msg == WM_NCACTIVATE && m.WParam == IntPtr.Zero)
				{
					// The owner keeps drawing itself active while its pop-up has the focus.
					m.WParam = (IntPtr)1;
				}
				else if (m.Msg == WM_ACTIVATEAPP && m.WParam == IntPtr.Zero)
				{
					ClosePopup();
				}
			}
			base.WndProc(ref m);
		}

		private sealed class PopupMessageFilter : IMessageFilter
		{
			private const int WM_LBUTTONDOWN = 0x0201;
			private const int WM_RBUTTONDOWN = 0x0204;
			private const int WM_MBUTTONDOWN = 0x0207;
			private const int WM_NCLBUTTONDOWN = 0x00A1;
			private const int WM_NCRBUTTONDOWN = 0x00A4;
			private const int WM_NCMBUTTONDOWN = 0x00A7;

			private readonly PopupWindowHelper helper;

			public PopupMessageFilter(PopupWindowHelper helper)
			{
				this.helper = helper;
			}

			public bool PreFilterMessage(ref Message m)
			{
				switch (m.Msg)
				{
					case WM_LBUTTONDOWN:
					case WM_RBUTTONDOWN:
					case WM_MBUTTONDOWN:
					case WM_NCLBUTTONDOWN:
					case WM_NCRBUTTONDOWN:
					case WM_NCMBUTTONDOWN:
						Form shown = helper.popup;
						if (shown != null && !shown.IsDisposed && !shown.Bounds.Contains(Control.MousePosition))
						{
							helper.OnMouseOutside();
						}
						break;
				}
				return false;
			}
		}
	}
}
