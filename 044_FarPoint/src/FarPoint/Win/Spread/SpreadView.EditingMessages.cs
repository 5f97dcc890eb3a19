/*
 * Forwards keyboard and mouse input from the spread to a hosted editor control, walking down to
 * whichever child actually holds focus before delivering a window message. It also finds a sheet
 * tab's on-screen rectangle, checks whether this view or any child view is stopping an edit,
 * detaches the active editors, and starts cell editing through BeginCellEdit.
 */
using System;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : System.Runtime.Serialization.ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// Returns Rectangle.Empty when the tab has no bounds or its top-left corner lies outside
        /// the control's client area. Otherwise the tab is clipped to that area. For example, a
        /// 200x100 client area and a tab at (150,80) sized 100x30 give (150,80,50,20).
        /// </summary>
        public System.Drawing.Rectangle GetSheetTabRectangle(int sheetIndex)
        {
            GridLayout layout = GetRowHeaderPane(true);
            TabStripLayout tabStrip = GetColumnHeaderPane();
            TabItemBounds tabBounds;
            if ((tabBounds = tabStrip.FindItemBounds(sheetIndex)) != null)
            {
                if (spreadControl.ClientRectangle.Contains(tabBounds.X, tabBounds.Y))
                {
                    System.Drawing.Rectangle rect = new System.Drawing.Rectangle(tabBounds.X, tabBounds.Y, tabBounds.Width, tabBounds.Height);
                    rect.Intersect(spreadControl.ClientRectangle);
                    return rect;
                }
            }
            return System.Drawing.Rectangle.Empty;
        }

        internal void SendKeyDownMessage(System.Windows.Forms.Control control, System.Windows.Forms.KeyEventArgs e)
        {
            // Only the focused control gets the message; containers pass it down to the child that
            // holds focus. If nothing in the chain has focus, no message is sent.
            if (control.Focused)
            {
                int msg;
                System.Windows.Forms.Message message;
                if (e.Alt)
                {
                    msg = 260;
                    // Alt combinations use a different message number from plain key-downs. Both
                    // carry KeyValue as wParam and 1 as lParam and go straight to the window
                    // target rather than through the message queue.
                    message = System.Windows.Forms.Message.Create(control.Handle, msg, new IntPtr(e.KeyValue), new IntPtr(1));
                    control.WindowTarget.OnMessage(ref message);
                    return;
                }
                int keyDownMsg = 256;
                System.Windows.Forms.Message keyDownMessage = System.Windows.Forms.Message.Create(control.Handle, keyDownMsg, new IntPtr(e.KeyValue), new IntPtr(1));
                control.WindowTarget.OnMessage(ref keyDownMessage);
                return;
            }

            if (control.ContainsFocus)
            {
                foreach (System.Windows.Forms.Control child in control.Controls)
                {
                    if (child.ContainsFocus)
                    {
                        SendKeyDownMessage(child, e);
                        return;
                    }
                }
            }
        }

        private void SendKeyPressMessage(System.Windows.Forms.Control control, System.Windows.Forms.KeyPressEventArgs e)
        {
            // A SuperEditBase never receives the character itself; only the focused child beneath
            // it does.
            if (control is SuperEditBase)
            {
                if (control.ContainsFocus)
                {
                    foreach (System.Windows.Forms.Control child in control.Controls)
                    {
                        if (child.ContainsFocus)
                        {
                            SendKeyPressMessage(child, e);
                            return;
                        }
                    }
                }
            }
            else
            {
                if (control.Focused)
                {
                    int charMsg = 258;
                    // Unlike the key-down path, the character goes through SendMessage instead of
                    // WindowTarget.OnMessage.
                    SendMessage(control.Handle, charMsg, new IntPtr(e.KeyChar), new IntPtr(0));
                    return;
                }

                if (control.ContainsFocus)
                {
                    foreach (System.Windows.Forms.Control child in control.Controls)
                    {
                        if (child.ContainsFocus)
                        {
                            SendKeyPressMessage(child, e);
                            return;
                        }
                    }
                }
            }
        }

        internal void SendMouseDownMessage(System.Windows.Forms.Control control, System.Windows.Forms.MouseEventArgs e)
        {
            int leftButtonDown = 513;
            int leftButtonFlag = 1;
            int rightButtonDown = 516;
            int rightButtonFlag = 2;
            // e.X and e.Y are relative to the spread control, so the point is mapped through
            // screen coordinates into the target control's client space.
            System.Drawing.Point point = control.PointToClient(spreadControl.PointToScreen(new System.Drawing.Point(e.X, e.Y)));
            // Any press without the Left flag, including middle or extra buttons, is sent as the
            // right-button message.
            bool isLeft = (System.Windows.Forms.MouseButtons.Left & e.Button) == System.Windows.Forms.MouseButtons.Left;
            // lParam packs Y into the high 16 bits and X into the low 16. For example, (10,20)
            // becomes 20<<16 | 10 = 1310730.
            System.Windows.Forms.Message message = System.Windows.Forms.Message.Create(control.Handle, isLeft ? leftButtonDown : rightButtonDown, new IntPtr(isLeft ? leftButtonFlag : rightButtonFlag), new IntPtr((point.Y << 16) | (65535 & point.X)));
            control.WindowTarget.OnMessage(ref message);
            // FpMultiOption also gets a second message with the same button flag right after the
            // first.
            if (control is FpMultiOption)
            {
                message = System.Windows.Forms.Message.Create(control.Handle, isLeft ? 514 : 517, new IntPtr(isLeft ? leftButtonFlag : rightButtonFlag), new IntPtr((point.Y << 16) | point.X));
                control.WindowTarget.OnMessage(ref message);
            }
        }

        /// <summary>
        /// Recurses through childViews, whose entries hold the view at index 0. Returns true as
        /// soon as this view or any nested view has IsStoppingEdit set.
        /// </summary>
        private bool IsAnyViewEditing()
        {
            if (IsStoppingEdit)
            {
                return true;
            }

            if (childViews != null)
            {
                foreach (object[] entry in childViews)
                {
                    SpreadView view = entry[0] as SpreadView;
                    if (view != null && view.IsAnyViewEditing())
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        private void ReleaseEditors()
        {
            if (activeEditors.Count > 0)
            {
                foreach (ValidatedCellEditor editor in activeEditors)
                {
                    // Each editor is detached and taken off the spread's controls if it is there,
                    // then invalidated so its area repaints.
                    editor.Detach();
                    if (spreadControl != null && spreadControl.Controls.Contains((System.Windows.Forms.Control)editor))
                    {
                        spreadControl.Controls.Remove((System.Windows.Forms.Control)editor);
                    }
                    editor.Invalidate();
                }
                // The list is emptied only after the loop has visited every editor.
                activeEditors.Clear();
            }
        }
        /// <summary>
        /// Public entry point that always passes false for the flag.
        /// </summary>
        public void StartCellEditing(System.EventArgs e, bool formula)
        {
            StartEditing(e, formula, false);
        }

        internal void StartEditing(System.EventArgs e, bool formula, bool flag)
        {
            System.Windows.Forms.Message message;
            // A blank message is passed because this start comes from code rather than a window
            // message, and no editor argument is given.
            message = new System.Windows.Forms.Message();
            BeginCellEdit(e, formula, ref message, null, flag, false);
        }
    }
}
