/*
 * Keeps a WinForms text box tall enough to show all of its lines, and paints its own frame over
 * the native control. Text, visibility and width changes call AdjustSize. AdjustSize asks the
 * native control for its line count, measures that many lines in the current font and sets Height.
 * When the box is editable, AdjustSize also hands the height change to a scrolling ancestor found
 * by FindScrollableParent. WndProc draws a one-pixel border in a focused or normal color on
 * editable boxes and a faded band on read-only underlined ones. It also passes mouse-wheel input
 * on to the scrolling ancestor when the box has no scroll bars.
 */
#nullable disable

using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A text box that grows in height with its lines of text.
/// </summary>
internal partial class AutoGrowTextBox : TextBox
{
   private const int NormalBorderColor = -10197916;
   private const int FocusedBorderColor = -5963776;
   private const int EM_GETLINECOUNT = 0xBA;
   private const int WS_EX_TRANSPARENT = 0x20;
   private const int WM_PAINT = 0x000F;
   private const int WM_MOUSEWHEEL = 0x020A;
   private const int WM_IME_NOTIFY = 0x0282;

   private int mintTextWidth = 0;
   /// <summary>
   /// Hides Control.Focused with a stored flag that only the WM_PAINT handler reads, to choose the
   /// border color; setting it neither moves input focus nor triggers a repaint.
   /// </summary>
   internal new bool Focused
   {
      get { return this.mblnFocused; }
      set
      {
         SetFocused(value);
      }
   }

   private void SetFocused(bool value)
   {
      if (this.mblnFocused != value)
      {
         this.mblnFocused = value;
      }
   }

   internal bool Underlined
   {
      get
      {
         return this.mblnUnderlined;
      }
      set
      {
         this.mblnUnderlined = value;
         // Invalidates the box and its children so that the read-only underline band is drawn or
         // dropped on the next paint.
         this.Invalidate(true);
      }
   }

   bool mblnFocused = false;
   private bool mblnUnderlined;
   public AutoGrowTextBox()
   {
      this.Focused = false;
   }

   #region Events
   //***********************************************************
   //Events

   protected override void OnReadOnlyChanged(EventArgs e)
   {
      base.OnReadOnlyChanged(e);
      // Editable boxes get a single-line border that Paint_Helper recolors; read-only boxes get
      // none, and Paint_Helper draws nothing while the style is None.
      if (!ReadOnly)
      {
         BorderStyle = BorderStyle.FixedSingle;
         return;
      }
      BorderStyle = BorderStyle.None;
   }

   protected override void OnGotFocus(EventArgs e)
   {
      base.OnGotFocus(e);
      // On entry, a read-only box drops any highlighted selection but keeps its text.
      if (ReadOnly && this.SelectionLength > 0)
      {
         DeselectAll();
      }
   }

   protected override void OnVisibleChanged(EventArgs e)
   {
      base.OnVisibleChanged(e);
      if (Visible)
      {
         AdjustSize();
      }
   }

   protected override void OnClientSizeChanged(EventArgs e)
   {
      base.OnClientSizeChanged(e);
      // Only width changes rewrap the text and change the line count, so resize events that keep
      // the last recorded width are skipped, including most of those raised when AdjustSize sets
      // Height.
      if (this.mintTextWidth != this.Width)
      {
         AdjustSize();
         this.mintTextWidth = this.Width;
      }

   }

   protected override void OnTextChanged(EventArgs e)
   {
      base.OnTextChanged(e);
      AdjustSize();
   }


   #endregion
}
internal partial class AutoGrowTextBox
{
   protected override void WndProc(ref System.Windows.Forms.Message m)
   {
      switch (m.Msg)
      {
         case WM_MOUSEWHEEL:
            // Text editor captures WM_MOUSEWHEEL and should pass it to the parent if not scrollable
            if (ScrollBars == ScrollBars.None && Parent != null)
            {
               var scrollableSpread = this.FindScrollableParent();
               if (scrollableSpread != null)
               {
                  NativeMethods2.SendMessage(scrollableSpread.Handle, NativeMethods2.WindowMessage.WM_MOUSEWHEEL, m.WParam, m.LParam);
                  m.HWnd = scrollableSpread.Handle;
               }
            }
            break;
         //Show focus
         case WM_PAINT:
            // The native control paints first, so the border drawn next lies on top of its output.
            base.WndProc(ref m);
            if (!ReadOnly)
            {
               // Editable boxes get a frame whose color depends on the stored Focused flag;
               // read-only boxes get the shaded band only when Underlined is set.
               Paint_Helper(Focused ? FocusedBorderColor : NormalBorderColor);
            }
            else if (this.mblnUnderlined)
            {
               Paint_HelperNcSize();
            }
            return;
         case WM_IME_NOTIFY:
            // Read-only underlined boxes redraw the band after an IME notification, as they do
            // after WM_PAINT.
            base.WndProc(ref m);
            if (ReadOnly && this.mblnUnderlined)
            {
               Paint_HelperNcSize();
            }
            return;
      }

      base.WndProc(ref m);
   }

   /// <summary>
   /// Draws in window coordinates, border included, at fixed pixel offsets that are not scaled for
   /// DPI. Three 3-pixel strips start at y 48, 51 and 54, followed by a last band from y 57. Their
   /// BackColor alpha rises through 100, 122, 150 and 170, so each band covers the content
   /// underneath more strongly than the one before.
   /// </summary>
   private void Paint_HelperNcSize()
   {
      //  Get the dc for the window
      // prepare shading
      IntPtr hdc = NativeMethods2.GetWindowDC(this.Handle);
      using (System.Drawing.Graphics gr = System.Drawing.Graphics.FromHdc(hdc))
      {
         gr.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(100, BackColor)), new System.Drawing.Rectangle(0, 48, this.Width, 3));
         gr.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(122, BackColor)), new System.Drawing.Rectangle(0, 51, this.Width, 3));
         gr.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(150, BackColor)), new System.Drawing.Rectangle(0, 54, this.Width, 3));
         gr.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(170, BackColor)), new System.Drawing.Rectangle(0, 57, this.Width, this.Height - 48));

         NativeMethods2.ReleaseDC(this.Handle, hdc);
      }
   }

   /// <summary>
   /// Draws the frame on the whole window DC so that it covers the native border; edgeColor is a
   /// packed ARGB integer passed to Color.FromArgb.
   /// </summary>
   private void Paint_Helper(int edgeColor)
   {
      if (this.BorderStyle == System.Windows.Forms.BorderStyle.None)
      {
         return;
      }
      //  Get the dc for the window
      // prepare shading
      IntPtr hdc = NativeMethods2.GetWindowDC(this.Handle);
      using (System.Drawing.Graphics gr = System.Drawing.Graphics.FromHdc(hdc))
      {
         using (System.Drawing.Pen trxPen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(edgeColor)))
         {
            // DrawRectangle covers width plus one pixels, so Width - 1 and Height - 1 keep the
            // outline on the outermost row and column of the window.
            gr.DrawRectangle(trxPen, 0, 0, this.Width - 1, this.Height - 1);
         }
         NativeMethods2.ReleaseDC(this.Handle, hdc);
      }
   }
}

internal partial class AutoGrowTextBox
{
   //------------------------------------------------------------
   private void AdjustSize()
   {
      // Four system border heights at the control's DPI allow for the frame above and below the
      // text.
      int borderHeight = SystemInformation.GetBorderSizeForDpi(DeviceDpi).Height * 4;
      //the anticipated auto-size lines of the control
      string c = new string('\n', GetLineCountHandle());
      // Measuring a string of N newline characters gives the height of the lines, and the font
      // height is then subtracted. With a measured height of 60, a border allowance of 4 and a
      // FontHeight of 15, for example, the result is 60 + 4 - 15 + 4 = 53.
      int height = System.Windows.Forms.TextRenderer.MeasureText(c, this.Font).Height + borderHeight - base.FontHeight + 4;
      if ((height - this.Height != 0))
      {
         int heightDiff = height - this.Height;
         ScrollableControl sparentSpread = null;
         Point oldScrollPoint = Point.Empty;
         // The scroll position is recorded before Height changes, and only for editable boxes;
         // read-only boxes resize without touching any ancestor.
         if (!ReadOnly)
         {
            sparentSpread = this.FindScrollableParent();
            if (sparentSpread != null)
            {
               oldScrollPoint = sparentSpread.AutoScrollPosition;
            }
         }
         Height = height;
         // The cast requires the ancestor to be a ScrollablePanel. AutoScrollPosition.Y is zero or
         // negative, so with the box 15 pixels taller and the panel scrolled down 100, the value
         // passed is 15 - (-100) = 115.
         if (sparentSpread != null)
         {
            ((ScrollablePanel)sparentSpread).ApplyScrollPosition(0, heightDiff - oldScrollPoint.Y);
         }
      }
   }

   /// <summary>
   /// Walks up the Parent chain and returns the first ancestor that is a ScrollableControl with
   /// AutoScroll on and a visible vertical scroll bar. It returns null once the chain runs out,
   /// because null as ScrollableControl is null.
   /// </summary>
   private ScrollableControl FindScrollableParent()
   {
      Control parentCtrl = this;
      ScrollableControl scrollableSpread;
      do
      {
         parentCtrl = parentCtrl.Parent;
         if (parentCtrl == null)
            break;
         scrollableSpread = parentCtrl as ScrollableControl;
         if (scrollableSpread == null)
            continue;
         if (!scrollableSpread.AutoScroll)
            continue;
         if (!scrollableSpread.VerticalScroll.Visible)
            continue;
         break;
      }
      while (true);
      return parentCtrl as ScrollableControl;
   }

   protected override CreateParams CreateParams
   {
      get
      {
         var cp = base.CreateParams;
         // Adds the WS_EX_TRANSPARENT extended style to the window whenever its handle is created.
         cp.ExStyle |= WS_EX_TRANSPARENT;
         return cp;
      }
   }

   /// <summary>
   /// Reading Handle creates the native window if it does not exist yet, and EM_GETLINECOUNT then
   /// reports the lines of text, wrapped lines included.
   /// </summary>
   int GetLineCountHandle()
   {
      int lineNumber = NativeMethods2.SendMessage(
          Handle, EM_GETLINECOUNT, System.IntPtr.Zero, null);
      return lineNumber;
   }

   internal bool GetCaretLocation(out System.Drawing.Point point)
   {
      int textStartPosition = this.SelectionStart;
      // When the caret sits after the last character, the position of that last character is used
      // instead; for empty text this passes -1 to GetPositionFromCharIndex. The method always
      // returns true.
      if (textStartPosition == this.TextLength)
      {
         textStartPosition--;
      }
      point = GetPositionFromCharIndex(textStartPosition);
      return true;

   }
}
