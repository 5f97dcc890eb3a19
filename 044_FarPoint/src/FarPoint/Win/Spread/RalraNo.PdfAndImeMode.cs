/*
 * Prints a sheet's custom background into PDF output, keeps the in-cell editor's IME mode and
 * Japanese sentence mode in step with focus, and routes touch manipulation and a delayed touch
 * strip to the spread view. It also covers table styles, workbook structure protection, custom
 * calculation functions, volatile recalculation, skins, and attaching an external workbook. The
 * IME members share several fields: imeSentenceState holds a pending sentence mode while the
 * control lacks focus, and CurrentImeMode holds a mode saved for later restoring. effectiveImeMode
 * caches the IME mode while focus is outside the control, and isImeActive gates the ImeModeChanged
 * event. Each time the IME settings change, the spread view is asked to recompute its automatic
 * IME mode.
 */
namespace FarPoint.Win.Spread
{
    using System;
    using System.Data;
    using System.Drawing;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Drawing.Design;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Xml.XPath;
    using System.Drawing.Imaging;

    using FarPoint.Win.Spread.CellType;
    using System.ComponentModel.Design;
    using System.Security.Permissions;
    using FarPoint.Win.Spread.Design;
    using FarPoint.PDF;
    using FarPoint.Win.Drawing;
    using FarPoint.Win.Spread.DrawingSpace;
    using FarPoint.Win.Touch;
    using FarPoint.Win.Spread.Model;
    using GrapeCity.Common;
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.Win;

    public partial class RalraNo : Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, IInternalCommunication, ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, IHostChildControls, FarPoint.Win.Touch.IManipulationEvents, FarPoint.Win.Touch.ITouchEvents, ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor
    {
        // Methods
        private void PrintSheetToPdf(SheetView view, PdfGraphics g, Rectangle rc)
        {
            // Creating a bitmap with a zero width or height throws, so an empty print rectangle
            // draws nothing and returns early.
            if (rc.Width < 1 || rc.Height < 1)
            {
                return;
            }

            using (Bitmap bitmap = new Bitmap(rc.Width, rc.Height))
            {
                using (Graphics gScreen = Graphics.FromImage(bitmap))
                {
                    // Background handlers draw in page coordinates, so this shift moves the print
                    // rectangle onto the bitmap's origin. For example, with rc at (50, 80), a
                    // handler drawing at (50, 80) lands on pixel (0, 0).
                    gScreen.TranslateTransform(-rc.X, -rc.Y);
                    // Handlers receive a one-based page number, so PageIndex 0 is reported as page
                    // 1.
                    RaisePrintBackground(ActiveView, gScreen, rc, view.PrintInfo.PageIndex + 1);
                }

                // The blend and the DrawImage call both sit inside this branch, so an opacity of
                // 255 or more leaves the PDF page without the background image.
                if (view.PrintInfo.Opacity < 255)
                {
                    // Locking as 32bpp ARGB gives four bytes per pixel in blue, green, red, alpha
                    // order, which the loop below relies on when it reads index i + 3 as alpha.
                    BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                    IntPtr ptr = data.Scan0;
                    // The buffer covers Stride * Height bytes, so any row padding is copied too;
                    // it is processed like pixel data and written back unchanged in meaning.
                    byte[] buffer = new byte[data.Stride * data.Height];
                    Marshal.Copy(ptr, buffer, 0, buffer.Length);

                    // Stays false when every pixel is fully transparent, so a handler that painted
                    // nothing adds no image to the PDF.
                    bool any = false;
                    for (int i = 0; i < buffer.Length; i += 4)
                    {
                        if (buffer[i + 3] != 0)
                        {
                            if (!any)
                            {
                                any = true;
                            }
                            // Each colour channel is blended toward white: c * (255 - o) / 255 +
                            // o. With o = 128, black (0) becomes 128 and 200 becomes 200 * 127 /
                            // 255 = 99, plus 128, giving 227. A channel of 255 stays 255, so the
                            // result always fits in a byte. At opacity 0 the colours are left as
                            // drawn.
                            if (view.PrintInfo.Opacity > 0)
                            {
                                buffer[i] = Convert.ToByte(buffer[i] * (255 - view.PrintInfo.Opacity) / 255 + view.PrintInfo.Opacity);
                                buffer[i + 1] = Convert.ToByte(buffer[i + 1] * (255 - view.PrintInfo.Opacity) / 255 + view.PrintInfo.Opacity);
                                buffer[i + 2] = Convert.ToByte(buffer[i + 2] * (255 - view.PrintInfo.Opacity) / 255 + view.PrintInfo.Opacity);
                            }
                        }
                        else if (buffer[i + 3] == 0)
                        {
                            // Fully transparent pixels get white colour channels while their alpha
                            // stays 0.
                            buffer[i] = 255;
                            buffer[i + 1] = 255;
                            buffer[i + 2] = 255;
                        }
                    }

                    // The edited bytes must be copied back before UnlockBits, or the bitmap keeps
                    // its original pixels.
                    Marshal.Copy(buffer, 0, ptr, buffer.Length);
                    bitmap.UnlockBits(data);

                    data = null;
                    if (any)
                    {
                        g.DrawImage(bitmap, rc.X, rc.Y);
                    }
                }
            }
        }
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            base.OnHelpRequested(hevent);
        }

        #region ImeMode

        /// <summary>
        /// Gets or sets the Input Method Editor (IME) mode of the in-cell editor.
        /// </summary>
        [DefaultValue(ImeMode.NoControl)]
        [Category("Behavior")]
        [FpDescription("RalraNo.ImeMode")]
        public new ImeMode ImeMode
        {
            get
            {
                return base.ImeMode;
            }
            set
            {
                base.ImeMode = value;
            }
        }

        /// <summary>
        /// Resolves Inherit through the parent: if the stored mode is Inherit and a parent exists,
        /// the parent's ImeMode is returned; without a parent, Inherit itself is returned.
        /// </summary>
        protected override ImeMode ImeModeBase
        {
            get
            {
                if (imeModeValue2 == ImeMode.Inherit && Parent != null)
                {
                    return Parent.ImeMode;
                }
                return imeModeValue2;
            }

            set
            {
                // An override that is already set follows the new value; a null override stays
                // null.
                if (ImeModeOverride.HasValue)
                {
                    ImeModeOverride = value;
                }

                // While this flag is true, OnImeModeChanged passes change notifications on to the
                // base class; it is reset after the update, so changes made through other paths,
                // such as ApplyImeMode, raise no event.
                isImeActive = true;
                imeModeValue2 = value;
                if (value != base.ImeModeBase)
                {
                    ImeMode oldImeMode = base.ImeModeBase;
                    base.ImeModeBase = value;

                    // When a focused control leaves Disable, the sentence mode that was held
                    // pending while disabled is pushed to the IME. Before that, if nothing is
                    // saved in CurrentImeMode and a default sentence mode is configured, the IME's
                    // current mode is saved so it can be restored later.
                    if (Focused && oldImeMode == ImeMode.Disable)
                    {
                        if (imeSentenceState != 0 && imeSentenceState != ImeSentenceMode.None)
                        {
                            if (CurrentImeMode == ImeSentenceMode.None || CurrentImeMode == 0)
                            {
                                if (defaultImeSentenceMode != ImeSentenceMode.None && defaultImeSentenceMode != 0)
                                {
                                    CurrentImeMode = spreadImeHelper.GetImeSentenceMode(Handle);
                                }
                            }
                            spreadImeHelper.SetImeSentenceMode(Handle, imeSentenceState);
                        }
                        // Clearing the pending value after the leave-Disable path means it is
                        // applied only once.
                        imeSentenceState = 0;
                    }

                    // Without focus inside the control, the new mode is cached as the effective
                    // mode. With focus inside, the cache is cleared, so GetEffectiveImeMode reads
                    // base.ImeModeBase directly.
                    if (!ContainsFocus)
                    {
                        effectiveImeMode = value;
                    }
                    else
                    {
                        effectiveImeMode = null;
                    }
                }
                isImeActive = false;

                // The automatic IME mode is recomputed on every assignment, including one that
                // leaves the mode unchanged.
                spreadView.SetAutoImeMode();
            }
        }

        /// <summary>
        /// Reports None whenever the effective IME mode is Disable. A focused control reads the
        /// IME's live sentence mode; an unfocused one reports the pending imeSentenceState. A value
        /// of 0 means nothing is pending and is kept distinct from None.
        /// </summary>
        internal ImeSentenceMode CurrentSentenceMode
        {
            get
            {
                if (GetEffectiveImeMode() != ImeMode.Disable)
                {
                    if (Focused)
                    {
                        return spreadImeHelper.GetImeSentenceMode(Handle);
                    }

                    if (imeSentenceState != 0)
                    {
                        return imeSentenceState;
                    }
                }
                return ImeSentenceMode.None;
            }

            // Writes are ignored while the effective mode is Disable. A focused control pushes the
            // value to the IME, skipping None and 0; an unfocused one only stores it as pending.
            set
            {
                if (GetEffectiveImeMode() != ImeMode.Disable)
                {
                    if (Focused)
                    {
                        if (value != ImeSentenceMode.None && value != 0)
                        {
                            spreadImeHelper.SetImeSentenceMode(Handle, value);
                        }
                    }
                    else
                    {
                        imeSentenceState = value;
                    }
                }
            }
        }

        /// <summary>
        /// Pushes a sentence mode to the IME only when the control is focused, the current input
        /// language is Japanese and the IME is not disabled, and only if the mode differs from the
        /// IME's current one. Otherwise a real mode is stored as pending. None replaces only a
        /// pending value that is already set, so a pending 0 stays 0.
        /// </summary>
        internal void ApplyImeSentenceMode(ImeSentenceMode mode)
        {
            if (Focused && "jpn".Equals(InputLanguage.CurrentInputLanguage.Culture.ThreeLetterISOLanguageName) && GetEffectiveImeMode() != ImeMode.Disable)
            {
                if (mode != ImeSentenceMode.None && mode != spreadImeHelper.GetImeSentenceMode(Handle))
                {
                    spreadImeHelper.SetImeSentenceMode(Handle, mode);
                }
            }
            else if (mode != ImeSentenceMode.None)
            {
                imeSentenceState = mode;
            }
            else if (imeSentenceState != 0 && imeSentenceState != ImeSentenceMode.None)
            {
                imeSentenceState = mode;
            }
        }

        /// <summary>
        /// Gets or sets the ImeSentenceMode value specified the sentence mode of the in-cell editor.
        /// </summary>
        [DefaultValue(ImeSentenceMode.None)]
        [Category("Behavior")]
        [FpDescription("RalraNo.ImeSentenceMode")]
        public ImeSentenceMode ImeSentenceMode
        {
            get
            {
                return defaultImeSentenceMode;
            }
            // A real value with focus inside the control is applied at once; without focus it is
            // held in imeSentenceState until focus returns. A value of None or 0 turns any pending
            // value back into the saved CurrentImeMode, or into None when nothing is saved.
            set
            {
                if (value != ImeSentenceMode.None && value != 0)
                {
                    if (ContainsFocus)
                    {
                        if (GetEffectiveImeMode() != ImeMode.Disable && value != ImeSentenceMode.None && value != 0)
                        {
                            // The first time a default is set while focused, the mode to restore
                            // later is saved in CurrentImeMode, taken from LastSentenceMode if it
                            // holds one and otherwise from the IME's live mode. This compares
                            // against the old default, so it must run before
                            // defaultImeSentenceMode is overwritten below.
                            if (defaultImeSentenceMode == ImeSentenceMode.None || defaultImeSentenceMode == 0)
                            {
                                if (LastSentenceMode != 0 && LastSentenceMode != ImeSentenceMode.None)
                                {
                                    CurrentImeMode = LastSentenceMode;
                                }
                                else if (CurrentSentenceMode != ImeSentenceMode.None)
                                {
                                    CurrentImeMode = CurrentSentenceMode;
                                }
                            }
                        }
                        // The pending value is cleared before CurrentSentenceMode is set. If focus
                        // is on a child editor rather than on this control, that setter stores the
                        // value back as pending.
                        imeSentenceState = 0;
                        CurrentSentenceMode = value;
                    }
                    else
                    {
                        imeSentenceState = value;
                    }
                    // LastSentenceMode follows the new default only once it already holds a
                    // non-zero value.
                    if (LastSentenceMode != 0)
                    {
                        LastSentenceMode = value;
                    }
                }
                else if (imeSentenceState != 0)
                {
                    if (CurrentImeMode == 0)
                    {
                        imeSentenceState = ImeSentenceMode.None;
                    }
                    else
                    {
                        imeSentenceState = CurrentImeMode;
                    }
                }

                // Clearing the default while focus is inside gives the IME back the saved
                // CurrentImeMode, unless LastSentenceMode still holds a real mode.
                if (IsHandleCreated && ContainsFocus && GetEffectiveImeMode() != ImeMode.Disable && (value == ImeSentenceMode.None || value == 0) && (LastSentenceMode == 0 || LastSentenceMode == ImeSentenceMode.None))
                {
                    spreadImeHelper.SetImeSentenceMode(Handle, CurrentImeMode);
                }

                defaultImeSentenceMode = value;
                // In design mode, no automatic IME recompute is requested from the spread view.
                if (!base.DesignMode)
                {
                    spreadView.SetAutoImeMode();
                }
            }

        }

        #endregion

        /// <summary>
        /// Gets the current ImeMode.
        /// </summary>
        internal ImeMode GetEffectiveImeMode()
        {
            // A cached mode wins; with no cache, the base control's mode is used.
            if (effectiveImeMode.HasValue)
            {
                return effectiveImeMode.Value;
            }
            return base.ImeModeBase;
        }

        /// <summary>
        /// Applies an IME mode coming from the spread view. With focus inside, the IME window
        /// status is updated and sentence modes are saved or restored around any switch to or from
        /// Disable. Without focus, the mode is only recorded in both the base property and the
        /// effective-mode cache.
        /// </summary>
        internal void ApplyImeMode(ImeMode mode)
        {
            if (ContainsFocus)
            {
                // The effective mode is captured before base.ImeModeBase changes, so the
                // leave-Disable test below compares against the old mode.
                ImeMode imeMode = GetEffectiveImeMode();

                // On a switch into Disable, the saved CurrentImeMode sentence mode is written to
                // the IME first, while the IME can still accept it.
                if ((GetEffectiveImeMode() != ImeMode.Disable) && (mode == ImeMode.Disable) && (CurrentImeMode != 0 && CurrentImeMode != ImeSentenceMode.None))
                {
                    spreadImeHelper.SetImeSentenceMode(Handle, CurrentImeMode);
                }

                base.ImeModeBase = mode;
                // NoControl leaves the IME status alone, so nothing is sent to the IME window for
                // it.
                if (mode != ImeMode.NoControl)
                {
                    spreadImeHelper.SetImeStatus(mode, Handle);
                }

                // On a switch out of Disable, the IME's live sentence mode is saved into
                // CurrentImeMode when needed, a pending mode is reapplied, and imeModeSaved is
                // refreshed from the IME when no default sentence mode is set.
                if (mode != ImeMode.Disable && imeMode == ImeMode.Disable)
                {
                    if ((CurrentImeMode == 0 && defaultImeSentenceMode != 0 && defaultImeSentenceMode != ImeSentenceMode.None) ||
                        (LastSentenceMode != 0 && imeSentenceState != 0))
                    {
                        CurrentImeMode = spreadImeHelper.GetImeSentenceMode(Handle);
                    }

                    if (imeSentenceState != 0 && imeSentenceState != ImeSentenceMode.None)
                    {
                        spreadImeHelper.SetImeSentenceMode(Handle, imeSentenceState);
                    }

                    if (imeModeSaved != 0 && imeModeSaved != ImeSentenceMode.None)
                    {
                        if (defaultImeSentenceMode == ImeSentenceMode.None || defaultImeSentenceMode == 0)
                        {
                            imeModeSaved = spreadImeHelper.GetImeSentenceMode(Handle);
                        }
                    }
                }
                // The cache is updated only if it already holds a value; a cleared cache stays
                // cleared, so reads keep following base.ImeModeBase.
                if (effectiveImeMode.HasValue)
                {
                    effectiveImeMode = mode;
                }
            }
            else
            {
                base.ImeModeBase = mode;
                effectiveImeMode = mode;
            }
        }

        protected override void OnImeModeChanged(EventArgs e)
        {
            // Change notifications go to the base class only while the ImeModeBase setter is
            // running.
            if (isImeActive)
            {
                base.OnImeModeChanged(e);
            }
        }
        private bool ShouldSerializeAccessibleDescription()
        {
            // Follows the designer's ShouldSerialize convention: the description is persisted only
            // when it is non-null and non-empty.
            return ((AccessibleDescription != null) && (AccessibleDescription.Length > 0));
        }
        /// <summary>
        /// Determines whether or not a user can select cell areas reserved for spanning cells when working in protected mode.
        /// </summary>
        [DefaultValue(true)]
        [Category("Behavior")]
        [FpDescription("RalraNo.AllowEditorReservedLocations")]
        public bool AllowEditorReservedLocations
        {
            get
            {
                // The value is stored on spreadView, not on this control.
                return spreadView.AllowEditorReservedLocations;
            }
            set
            {
                spreadView.AllowEditorReservedLocations = value;
            }
        }

        /// <summary>
        /// Enables automatically changing the IME mode when the user clicks on a cell in the spread in different cell types.
        /// </summary>
        [DefaultValue(true)]
        [Category("Behavior")]
        [FpDescription("RalraNo.AutoImeMode")]
        public bool AutoImeMode
        {
            get
            {
                // Stored on spreadView, which reads it when SetAutoImeMode runs.
                return spreadView.AutoImeMode;
            }
            set
            {
                spreadView.AutoImeMode = value;
            }
        }

        // Events
        [FpDescription("RalraNo.FilterBarDropDownSelectionChanging")]
        public event FilterBarDropDownSelectionChangingEventHandler FilterBarDropDownSelectionChanging
        {
            add
            {
                filterBarDropDownSelectionChangingHandler += value;
            }
            remove
            {
                filterBarDropDownSelectionChangingHandler -= value;
            }
        }

        /// <summary>
        /// With no subscribers nothing is raised. The caller's sender is passed through unchanged
        /// rather than replaced with this control.
        /// </summary>
        internal void RaiseFilterBarDropDownSelectionChanging(object sender, FilterBarDropDownSelectionChangingEventArgs e)
        {
            if (filterBarDropDownSelectionChangingHandler != null)
            {
                filterBarDropDownSelectionChangingHandler(sender, e);
            }
        }

        ManipulationModes IManipulationEvents.GetManipulationMode(Control source)
        {
            // The same fixed set of manipulation modes is returned for every source control; the
            // source argument is not used.
            ManipulationModes modes = (ManipulationModes)0x6F;
            return modes;
        }

        void IManipulationEvents.OnManipulationStarting(ManipulationStartingEventArgs eventArgs)
        {
            // A manipulation marks the input as touch unless it starts on the sheet tab strip; a
            // missed hit test also counts as touch. The spread view is told about the manipulation
            // in every case.
            var hitInfo = this.HitTest((int)eventArgs.Position.X, (int)eventArgs.Position.Y);
            if (hitInfo == null || hitInfo.TabStripInfo == null)
            {
                IsTouchDevice = true;
            }

            spreadView.BeginManipulation(eventArgs);
        }

        void IManipulationEvents.OnManipulationStarted(ManipulationStartedEventArgs eventArgs)
        {
            // Unlike the starting handler, this sets touch input without any hit test.
            IsTouchDevice = true;
            spreadView.StartManipulation(eventArgs);
        }

        void IManipulationEvents.OnManipulationDelta(ManipulationDeltaEventArgs eventArgs)
        {
            spreadView.HandleManipulationDelta(eventArgs);
        }

        void IManipulationEvents.OnManipulationInertiaStarting(ManipulationInertiaStartingEventArgs eventArgs)
        {
            spreadView.HandleInertiaStarting(eventArgs);
        }

        void IManipulationEvents.OnManipulationCompleted(ManipulationCompletedEventArgs eventArgs)
        {
            spreadView.HandleManipulationCompleted(eventArgs);
        }

        [FpDescription("RalraNo.TouchStripOpening")]
        public event EventHandler<TouchStripOpeningEventArgs> TouchStripOpening
        {
            add
            {
                touchStripOpening += value;
            }
            remove
            {
                touchStripOpening -= value;
            }
        }

        /// <summary>
        /// Calls to the <see cref="TouchStripOpening" /> event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnTouchStripOpening(TouchStripOpeningEventArgs e)
        {
            // Copying the delegate to a local first keeps an unsubscribe between the null check
            // and the call from causing a null invocation.
            var eventHandler = touchStripOpening;
            if (eventHandler != null)
            {
                eventHandler(this, e);
            }
        }

        internal void RaiseTouchStripOpening(TouchStripOpeningEventArgs e)
        {
            OnTouchStripOpening(e);
        }

        [DefaultValue(1.5f)]
        [Category("Behavior")]
        [FpDescription("RalraNo.TouchDropDownScale")]
        public float TouchDropDownScale
        {
            get
            {
                return dropDownScale;
            }

            // Accepts 0 or any value from 1 through 4 inclusive. For example, 0.5 and 4.5 throw,
            // while 0, 1 and 4 are stored. The changed event fires only when the stored value
            // actually changes.
            set
            {
                if ((value < 1.0f && value != 0) || value > 4)
                {
                    throw new ArgumentOutOfRangeException("TouchDropDownScale", value, SpreadResources.Strings.GetString("RalraNo.TouchDropDownScaleOutOfRange"));
                }

                if (dropDownScale != value)
                {
                    dropDownScale = value;
                    RaiseTouchDropDownScaleChanged(EventArgs.Empty);
                }
            }
        }

        [FpDescription("RalraNo.TouchDropDownScaleChanged")]
        public event EventHandler<System.EventArgs> TouchDropDownScaleChanged
        {
            // Subscribers are kept in loadedHandler, which OnTouchDropDownScaleChanged invokes.
            add
            {
                loadedHandler += value;
            }
            remove
            {
                loadedHandler -= value;
            }
        }
        protected virtual void OnTouchDropDownScaleChanged(EventArgs e)
        {
            var eventHandler = loadedHandler;
            if (eventHandler != null)
            {
                eventHandler(this, e);
            }
        }

        internal void RaiseTouchDropDownScaleChanged(EventArgs e)
        {
            OnTouchDropDownScaleChanged(e);
        }

        [Browsable(false)]
        public InputDeviceType InputDeviceType
        {
            get
            {
                // Before touch tracking exists, input is reported as Mouse.
                if (touchTracker == null)
                {
                    return InputDeviceType.Mouse;
                }

                switch (touchTracker.DeviceType)
                {
                    // A stylus message counts as touch input, and any type not listed falls back
                    // to Mouse.
                    case FarPoint.Win.Touch.MessageDeviceType.Stylus:
                        return InputDeviceType.Touch;
                    case FarPoint.Win.Touch.MessageDeviceType.Keyboard:
                        return InputDeviceType.Keyboard;
                    case FarPoint.Win.Touch.MessageDeviceType.Mouse:
                    default:
                        return InputDeviceType.Mouse;
                }
            }
        }

        /// <summary>
        /// Indicates if the current input is a touch input
        /// </summary>
        bool ITouchStatusProvider.IsTouchStatus
        {
            // Reflects the IsTouchDevice flag that the manipulation handlers set.
            get { return IsTouchDevice; }
        }

        /// <summary>
        /// Defers a selection action: the request is stored in the timer's Tag and the timer is
        /// started. A second call before the tick replaces the stored request, so only the latest
        /// request runs.
        /// </summary>
        internal void ScheduleTouchStrip(Point location, int row, int column, TouchStripShowingArea showingArea, bool flag, int index, bool option)
        {
            touchStripTimer.Tag = new TouchStripRequest
            {
                ShowingArea = showingArea,
                Column = column,
                Flag = flag,
                Location = location,
                Row = row,
                Index = index,
                Option = option
            };
            touchStripTimer.Start();
        }

        internal void CancelTouchStrip()
        {
            // Stopping the timer drops the pending request without clearing the Tag.
            touchStripTimer.Stop();
        }

        /// <summary>
        /// Runs the stored request against the active spread view, then stops the timer, so each
        /// scheduled request runs at most once.
        /// </summary>
        private void OnTouchStripTimerTick(object sender, EventArgs e)
        {
            TouchStripRequest qd;
            qd = (TouchStripRequest)touchStripTimer.Tag;
            GetActiveSpreadView().ProcessSelectionMouse(qd.Location, qd.Row, qd.Column, qd.ShowingArea, qd.Flag, qd.Index, qd.Option);
            touchStripTimer.Stop();
        }

        internal void OnTouchStripClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // The handler is removed and the strip reference is dropped, so a closed strip does
            // not call back again.
            if (touchStrip != null)
            {
                touchStrip.Closed -= OnTouchStripClosed;
                touchStrip = null;
            }
            // The visible flag survives only when the strip was closed by a click in the
            // application, was marked visible, and the mouse is over a spread area; for example, a
            // tap on the viewport keeps it true. Any other close reason clears the flag.
            if (e.CloseReason != ToolStripDropDownCloseReason.AppClicked || !isTouchStripVisible || !IsMouseOnSpreadArea())
            {
                isTouchStripVisible = false;
            }
        }

        private bool IsMouseOnSpreadArea()
        {
            // A point outside the control's client bounds fails at once. Inside, the hit must be a
            // header, footer, corner, viewport or filter bar; a null hit result also counts as on
            // the spread area.
            Point point = PointToClient(Control.MousePosition);
            Rectangle rectangle = new Rectangle(new Point(0, 0), Size);
            bool contains = rectangle.Contains(point);
            if (!contains)
            {
                return false;
            }
            HitTestInformation information = HitTest(point.X, point.Y);
            if (information != null && information.Type != HitTestType.ColumnHeader && information.hitType != HitTestType.ColumnFooter && information.hitType != HitTestType.RowHeader && information.hitType != HitTestType.Viewport && information.hitType != HitTestType.Corner && information.hitType != HitTestType.FilterCellBar && information.hitType != HitTestType.FilterHeaderBar)
            {
                return false;
            }
            return true;
        }

        internal void SetTouchStrip(SpreadTouchStrip strip)
        {
            // Unhooks the previous strip so it can no longer clear state on this control.
            if (touchStrip != null)
            {
                touchStrip.Closed -= OnTouchStripClosed;
            }
            touchStrip = strip;
            if (touchStrip != null)
            {
                // Removing before adding keeps a single subscription when the same strip is passed
                // in twice.
                touchStrip.Closed -= OnTouchStripClosed;
                touchStrip.Closed += OnTouchStripClosed;
            }
        }

        [Browsable(false)]
        public TableStyleCollection TableStyleCollection
        {
            get
            {
                return tableStyles;
            }

            // A collection with no owning workbook is attached to this workbook first. The same
            // collection, or null, is then shared by every sheet.
            internal set
            {
                if ((value != null) && (value.OwnerWorkbook == null))
                {
                    value.AttachWorkbook(Workbook);
                }
                tableStyles = value;
                foreach (SheetView view in Sheets)
                {
                    view.TableStyleCollection = value;
                }
            }
        }

        /// <summary>
        /// Creates a new table style.
        /// </summary>
        public TableStyle CreateTableStyle(string styleName, string sourceStyleName)
        {
            // The new style copies the style named by sourceStyleName, looked up through this
            // control's table style collection.
            return new TableStyle(styleName, this.GetTableStyle(sourceStyleName));
        }

        internal TableStyle GetTableStyle(string name)
        {
            return tableStyles.GetStyle(name, this);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal void SuspendCheckProtectedStructure()
        {
            // A nesting counter: each suspend must be paired with a resume. While the counter is
            // above zero, structure protection checks are skipped.
            hitTestCode++;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal void ResumeCheckProtectedStructure()
        {
            hitTestCode--;
            // Clamping at zero keeps an unmatched resume from making a later suspend ineffective.
            if (hitTestCode < 0)
            {
                hitTestCode = 0;
            }
        }

        internal bool IsProtectionSuspended()
        {
            // Protection is also treated as suspended at design time.
            return (hitTestCode > 0 || DesignMode);
        }

        /// <summary>
        /// Specifies whether the workbook structure is protected.
        /// </summary>
        /// <value>
        /// TRUE to indicate that the workbook structure is protected; otherwise, FALSE.
        /// </value>
        [Browsable(false), FpDescription("RalraNo.IsProtectedStructure"), DefaultValue(false)]
        public bool IsProtectedStructure
        {
            get 
            {
                // True only when a workbook exists, its protection is not Disabled and its locks
                // include LockStructure.
                return Workbook != null && Workbook.Protection != ProtectionMode.Disabled && (Workbook.Locks & WorkbookLocks.LockStructure) != 0; 
            }
        }

        internal void EnsureStructureEditable()
        {
            ThrowIfStructureProtected(false);
        }

        internal void ThrowIfStructureProtected(bool reset)
        {
            // Nothing is thrown when checks are suspended, the structure is unprotected, or
            // bypassProtection is set. With reset, the message comes from the resource key ending
            // in "_Reset".
            if (!IsProtectionSuspended() && this.IsProtectedStructure && !bypassProtection)
            {
                string key = "RalraNo.ProtectedStructure";
                if (reset)
                {
                    key = key + "_Reset";
                }
                throw new Exception(SpreadResources.Strings.GetString(key));
            }
        }

        internal byte[] LegacyPassword
        {
            get
            {
                return this.Workbook.GetLegacyPassword();
            }
        }
        public bool SetProtect(bool protect, string password)
        {
            // Protecting locks the workbook structure with the given password; unprotecting needs
            // the matching password. The result is whatever the workbook reports.
            if (protect)
            {
                return Workbook.Protect(WorkbookLocks.LockStructure, password);
            }
            return Workbook.Unprotect(password);
        }

        /// <summary>
        /// Adds a custom function.
        /// </summary>
        /// <param name="function">The function instance to add.</param>
        public void AddCustomFunction(GrapeCity.CalcEngine.Function function)
        {
            // Custom functions are kept in CustomFunctionResolver; this method and the ones below
            // only forward to it.
            CustomFunctionResolver.AddFunction(function);
        }

        /// <summary>
        /// Removes a custom function.
        /// </summary>
        /// <param name="name">The name of the custom function to remove.</param>
        public void RemoveCustomFunction(string name)
        {
            CustomFunctionResolver.RemoveFunction(name);
        }

        /// <summary>
        /// Clears all custom functions.
        /// </summary>
        public void ClearCustomFunctions()
        {
            CustomFunctionResolver.ClearFunctions();
        }

        /// <summary>
        /// Gets a custom function of the specified name.
        /// </summary>
        /// <param name="name">The name of the custom function.</param>
        public GrapeCity.CalcEngine.Function GetCustomFunction(string name)
        {
            return CustomFunctionResolver.GetFunction(name);
        }

        /// <summary>
        /// Gets an enumerator that iterates through the list of custom functions.
        /// </summary>
        public IEnumerator<GrapeCity.CalcEngine.Function> GetCustomFunctionEnumerator()
        {
            return CustomFunctionResolver.GetFunctionEnumerator();
        }

        /// <summary>
        /// Evaluates all volatile cells.
        /// </summary>
        /// <returns>
        /// <c>true</c> if a volatile cell is recalculated; otherwise, <c>false</c>.
        /// </returns>
        public bool TriggerVolatileCells()
        {
            return Workbook.WorkbookSet.CalculationEngine.TriggerVolatileCells();
        }

        internal void RefreshVolatileCells()
        {
            // Volatile cells are triggered only under automatic calculation, because the && stops
            // TriggerVolatileCells from running in manual mode. The cells are repainted only when
            // something was recalculated.
            if (Workbook.WorkbookSet.CalculationEngine.Calculation == Calculation.Auto && TriggerVolatileCells())
            {
                spreadView.InvalidateCells(-1, -1, -1, -1); //update cell
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ClearCachedStyle()
        {
            Workbook.ClearCachedSheetStyles(false);
        }

        public Form ShowCellValidatorsForm(Form parent, bool autoYes, bool showForm = true)
        {
            // With showForm false, the form is created but not shown and is returned to the
            // caller, who must show or dispose it.
            var editor = new DataValidatorEditorForm(this, autoYes);
            if (showForm)
            {
                editor.Show(parent);
            }

            return editor;
        }
        public Form ShowDataValidationForm(Form parent, bool autoYes, bool showForm = true)
        {
            var editor = new DataValidationForm(this, autoYes);
            if (showForm)
            {
                editor.Show(parent);
            }

            return editor;
        }

        void ISheetViewInitializer.Initialize(SheetView view)
        {
            // A new sheet view gets a fresh worksheet created in this control's workbook. Legacy
            // behaviors are applied afterwards so that its formatting defaults match the control.
            view.SetSheet(WorksheetFactory.CreateWorksheetInBook(Workbook, null), false, null, false, true);
            view.ApplyLegacyBehaviors(this.LegacyBehaviors, true);
        }
        internal void RevalidateAllSheets()
        {
            // Only sheets that have validations rebuild their validation notes.
            foreach (SheetView view in this.Sheets)
            {
                if (view.ValidationsInternal != null)
                {
                    view.EnsureValidationNote();
                }

            }
        }

        #region Appearance

        /// <summary>
        /// Gets or sets the default skin.
        /// </summary>
        [TypeConverter(typeof(SpreadSkinConverter))]
        [FpDescription("RalraNo.DefaultSkin")]
        [Category("Appearance")]
        public SpreadSkin DefaultSkin
        {
            get
            {
                return this.skin;
            }

            set
            {
                // Assigning null installs a new DefaultSpreadSkin, so the getter returns a skin
                // after any assignment.
                skin = value;
                if (skin == null)
                {
                    skin = new DefaultSpreadSkin(this);
                }

                // The status bar takes the default skin's status bar look only under sheet-view
                // defaults, and only when the explicit Skin has no status bar skin of its own.
                if (statusBar != null && SheetViewDefaults)
                {
                    if (Skin == null || Skin.StatusBarSkin == null)
                    {
                        statusBar.ApplySkin(skin.StatusBarSkin);
                    }
                }
                spreadView.ResetLayout();
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public SpreadSkin ActiveSkin
        {
            get
            {
                // An explicit Skin takes precedence; DefaultSkin is used only when Skin is null.
                return Skin ?? DefaultSkin;
            }
        }

        #endregion


        /// <summary>
        /// Returns <see cref="GrapeCity.Spreadsheet.IWorkbook"/>
        /// </summary>
        public IWorkbook AsWorkbook()
        {
            return Workbook;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual SpreadWinUIManager GetUIManager(IWorkbookSet workbookSet)
        {
            return new SpreadWinUIManager((WorkbookSet)workbookSet);
        }

        /// <summary>
        /// Replaces the control's workbook with the given one. Only a RalraNoWorkbook that is not
        /// attached to another control is accepted; anything else returns false and leaves the
        /// control as it was.
        /// </summary>
        public bool Attach(IWorkbook workbook)
        {
            RalraNoWorkbook bookToAttach = workbook as RalraNoWorkbook;
            if (bookToAttach != null)
            {
                if (bookToAttach.SpreadControl != null)
                    return false;

                var workbookSet = (AppWorkbookSet)bookToAttach.WorkbookSet;
                // A UI manager is registered once per workbook set and reused on later attaches.
                if (workbookSet.WinUIManager == null)
                {
                    workbookSet.RegisterUIManager(GetUIManager(workbookSet));
                }

                var oldBook = Workbook;
                if (oldBook != null)
                {
                    // The old workbook is detached from the control, unhooked from the spread and
                    // closed before the new one is installed.
                    DetachWorkbook(false);
                    oldBook.AttachSpread(null, null);
                    oldBook.Close(false, null, true);
                }

                Workbook = bookToAttach;
                // The workbook is linked to the control and view before sheet views are built from
                // its worksheets.
                bookToAttach.AttachSpread(this, spreadView);

                // Named styles defined by the user are dropped, and the collection is bound to the
                // new workbook's styles.
                if (NamedStyles.Count > 0)
                {
                    NamedStyles.Clear(); //clear user-defined namedStyleCollection
                }

                NamedStyles.workbook = bookToAttach; //init styles of workbook in NamedStyleCollection

                // Flattened styles clear the Style legacy flag and render the data area with the
                // universal cell type. Otherwise the flag is set and a general cell type renders
                // it.
                if (bookToAttach.Styles.IsFlattenStyles)
                {
                    legacyBehaviors &= (~LegacyBehaviors.Style);
                    var defaultSkin = skin as DefaultSpreadSkin;
                    if (defaultSkin != null)
                    {
                        defaultSkin.DataAreaRenderer = UniversalCellType.Instance;
                    }
                }
                else
                {
                    legacyBehaviors |= LegacyBehaviors.Style;
                    var defaultSkin = skin as DefaultSpreadSkin;
                    if (defaultSkin != null)
                    {
                        defaultSkin.DataAreaRenderer = new GeneralCellType();
                    }
                }

                // Each worksheet gets a new sheet view, whose protection state and formatting
                // defaults are set from the legacy flags chosen above.
                foreach (Worksheet sheet in bookToAttach.Sheets)
                {
                    SheetView view = new SheetView(sheet);
                    this.Sheets.Add(view);

                    view.ApplyProtectionState((legacyBehaviors & LegacyBehaviors.PropertyDefaults) != 0, (legacyBehaviors & LegacyBehaviors.Style) == 0, (legacyBehaviors & LegacyBehaviors.Protect) != 0, 0);

                    view.ApplyLegacyBehaviors(legacyBehaviors, true);  //init formatting defaults
                }

                if (ActiveSheet != null)
                {
                    ActiveSheet.RefreshOwningViews();
                }

                return true;
            }

            return false;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeCalFeatures()
        {
            // The bits in mask 0x60 are ignored in the comparison, so changing only those bits
            // does not cause CalcFeatures to be serialized.
            return (((int)workbook.WorkbookSet.CalculationEngine.CalcFeatures & ~0x60) != 0x9b);
        }
    }
}
