/*
 * Controls the Windows input method editor (IME) attached to a window handle. The current keyboard
 * layout picks a language table, and layouts outside the listed ones make most methods do nothing.
 * SetImeStatus is the main path: it detaches or reattaches the input context through Disable and
 * Enable, turns the generic On, Off and Close modes into a language-specific mode, then ORs in and
 * masks out conversion bits taken from a per-mode profile. GetImeMode works the other way: it
 * reads the open status and conversion bits and looks up the answer in the language table. Disable
 * and Enable share one static saved context. The file also defines two small event argument
 * classes for tab strip selection and navigation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Drawing.Text;
using System.Windows.Forms;

namespace FarPoint.Win
{
    /// <summary>
    /// EditorBrowsable(Never) hides this helper from IntelliSense. All of its members are static
    /// and take the target window handle on each call.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class spreadImeHelper
    {
        private const int CompositionStringFlag = 0x8;

        /// <summary>
        /// Uses the Unicode entry point. When called with a null buffer and a length of 0, it
        /// returns the size of the requested string in bytes and copies nothing.
        /// </summary>
        [DllImport("Imm32.dll", EntryPoint = "ImmGetCompositionStringW", CharSet = CharSet.Unicode)]
        private static extern int ImmGetCompositionString(IntPtr context, int index, byte[] buffer, int length);

        #region Constants
        /// <summary>
        /// Holds one pair of bit masks per ImeMode, plus the per-language tables. Each table has
        /// ten slots, addressed by the ModeIndex constants, that say what a given IME state means
        /// in that language.
        /// </summary>
        private class ConversionProfile
        {
            public const int ModeIndexZero = 0;
            public const int ModeIndexOne = 1;
            public const int ModeIndexTwo = 2;
            public const int ModeIndexThree = 3;
            public const int ModeIndexFour = 4;
            public const int ModeIndexFourAlt = 4;
            public const int ModeIndexFive = 5;
            public const int ModeIndexSix = 6;
            public const int ModeIndexSeven = 7;
            public const int ModeIndexEight = 8;
            public const int ModeIndexNine = 9;

            /// <summary>
            /// SetBits are ORed into the conversion word first and ClearBits are masked out
            /// afterwards, so a bit named in both ends up cleared.
            /// </summary>
            internal int SetBits;
            internal int ClearBits;

            private static Dictionary<ImeMode, ConversionProfile> profiles;

            public static ImeMode[] ModeTable
            {
                get
                {
                    // The low 16 bits of the layout handle are the language identifier. Any
                    // identifier not listed returns the shared EmptyModeTable instance, which
                    // callers compare by reference to detect an unsupported layout.
                    switch ((int)InputLanguage.CurrentInputLanguage.Handle & 0xFFFF)
                    {
                        case 1028:
                        case 2052:
                        case 3076:
                        case 4100:
                        case 5124:
                            return ChineseModeTable;
                        case 1042:
                        case 2066:
                            return KoreanModeTable;
                        case 1041:
                            return JapaneseModeTable;
                        default:
                            return EmptyModeTable;
                    }
                }
            }

            public static Dictionary<ImeMode, ConversionProfile> ProfileTable
            {
                get
                {
                    // Built on first access and reused afterwards.
                    if (profiles == null)
                    {
                        profiles = new Dictionary<ImeMode, ConversionProfile>(7);
                        // The bits match GetImeMode's constants: 1 native, 2 katakana, 8 full
                        // shape. For example, Hiragana (set 9, clear 2) turns a conversion word of
                        // 2 into (2|9)&~2 = 9.
                        profiles.Add(ImeMode.Hiragana, new ConversionProfile { SetBits = 9, ClearBits = 2 });
                        profiles.Add(ImeMode.Katakana, new ConversionProfile { SetBits = 11, ClearBits = 0 });
                        profiles.Add(ImeMode.KatakanaHalf, new ConversionProfile { SetBits = 3, ClearBits = 8 });
                        profiles.Add(ImeMode.AlphaFull, new ConversionProfile { SetBits = 8, ClearBits = 3 });
                        profiles.Add(ImeMode.Alpha, new ConversionProfile { SetBits = 0, ClearBits = 11 });
                        profiles.Add(ImeMode.HangulFull, new ConversionProfile { SetBits = 9, ClearBits = 0 });
                        profiles.Add(ImeMode.Hangul, new ConversionProfile { SetBits = 1, ClearBits = 8 });
                        profiles.Add(ImeMode.OnHalf, new ConversionProfile { SetBits = 1, ClearBits = 10 });
                    }
                    return profiles;
                }
            }

            /// <summary>
            /// Slot 3 is reported when the IME is closed. Slots 4 to 9 cover the native, katakana
            /// and full-shape combinations that GetImeMode reads.
            /// </summary>
            public static readonly ImeMode[] JapaneseModeTable = new ImeMode[]{
                ImeMode.Inherit,
                ImeMode.Disable,
                ImeMode.Off,
                ImeMode.Off,
                ImeMode.Hiragana,
                ImeMode.Hiragana,
                ImeMode.Katakana,
                ImeMode.KatakanaHalf,
                ImeMode.AlphaFull,
                ImeMode.Alpha,
            };

            public static readonly ImeMode[] KoreanModeTable = new ImeMode[]{
                ImeMode.Inherit,
                ImeMode.Disable,
                ImeMode.Alpha,
                ImeMode.Alpha,
                ImeMode.HangulFull,
                ImeMode.Hangul,
                ImeMode.HangulFull,
                ImeMode.Hangul,
                ImeMode.AlphaFull,
                ImeMode.Alpha,
            };

            public static readonly ImeMode[] ChineseModeTable = new ImeMode[]{
                ImeMode.Inherit,
                ImeMode.Disable,
                ImeMode.Off,
                ImeMode.Close,
                ImeMode.On,
                ImeMode.OnHalf,
                ImeMode.On,
                ImeMode.OnHalf,
                ImeMode.Off,
                ImeMode.Off,
            };

            /// <summary>
            /// Zero-length sentinel that is compared by reference, never by contents.
            /// </summary>
            public static readonly ImeMode[] EmptyModeTable = new ImeMode[0];
        }

        #endregion

        /// <summary>
        /// Context detached by the most recent Disable call, for any handle. Enable reattaches it
        /// when a window has no context.
        /// </summary>
        private static IntPtr prevContext;
        #region Methods
        /// <summary>
        /// Reports whether composition text is currently pending, meaning the composition string
        /// has a positive length. The finally block releases the context even if the query throws.
        /// </summary>
        public static bool IsImeCompositionStarting(IntPtr handle)
        {
            const int GCS_COMPSTR = 0x8;
            IntPtr context = ImmNative.GetContext(new HandleRef(null, handle));
            try
            {
                int size = ImmGetCompositionString(context, GCS_COMPSTR, null, 0);
                return (size > 0);
            }
            finally
            {
                ImmNative.ReleaseContext(new HandleRef(null, handle), new HandleRef(null, context));
            }
        }

        /// <summary>
        /// Does nothing on an unsupported layout or when the window has no input context.
        /// </summary>
        public static void SetOpenStatus(bool open, IntPtr handle)
        {
            if (ConversionProfile.ModeTable == ConversionProfile.EmptyModeTable)
                return;
            IntPtr context = ImmNative.GetContext(new HandleRef(null, handle));
            if (context != IntPtr.Zero && ImmNative.SetOpenStatus(new HandleRef(null, context), open))
            {
                ImmNative.ReleaseContext(new HandleRef(null, handle), new HandleRef(null, context));
            }
        }

        /// <summary>
        /// Closes the IME before detaching it, then remembers the detached context so Enable can
        /// restore it.
        /// </summary>
        public static void Disable(IntPtr handle)
        {
            if (ConversionProfile.ModeTable == ConversionProfile.EmptyModeTable)
                return;
            if (IsOpen(handle))
            {
                SetOpenStatus(false, handle);
            }
            // Associating a zero context detaches the window's context and returns the old one.
            // The result is saved only when it is nonzero, so a second Disable on an already
            // detached window keeps the earlier saved context.
            IntPtr ptr = ImmNative.AssociateContext(new HandleRef(null, handle), new HandleRef(null, IntPtr.Zero));
            if (!ptr.Equals(IntPtr.Zero))
            {
                prevContext = ptr;
            }
        }

        /// <summary>
        /// Makes sure the window has a context and that it is open. A window with no context gets
        /// the saved one back, or a newly created context if nothing was saved.
        /// </summary>
        public static void Enable(IntPtr handle)
        {
            if (ConversionProfile.ModeTable == ConversionProfile.EmptyModeTable)
                return;
            IntPtr ptr = ImmNative.GetContext(new HandleRef(null, handle));
            if (ptr == IntPtr.Zero)
            {
                if (prevContext == IntPtr.Zero)
                {
                    ptr = ImmNative.CreateContext();
                    if (ptr != IntPtr.Zero)
                    {
                        ImmNative.AssociateContext(new HandleRef(null, handle), new HandleRef(null, ptr));
                    }
                }
                else
                {
                    ImmNative.AssociateContext(new HandleRef(null, handle), new HandleRef(null, prevContext));
                }
            }
            else
            {
                // A context is already attached, so only the reference taken by GetContext needs
                // releasing.
                ImmNative.ReleaseContext(new HandleRef(null, handle), new HandleRef(null, ptr));
            }
            if (!IsOpen(handle))
            {
                SetOpenStatus(true, handle);
            }
        }

        /// <summary>
        /// Inherit, NoControl and unsupported layouts return before anything changes. Every other
        /// mode first runs Disable or Enable, so the window's context state matches the request
        /// before any conversion bits are touched.
        /// </summary>
        public static void SetImeStatus(ImeMode imeMode, IntPtr handle)
        {
            if (imeMode == ImeMode.Inherit) return;
            if (imeMode == ImeMode.NoControl) return;
            ImeMode[] lsMode = ConversionProfile.ModeTable;
            if (lsMode == ConversionProfile.EmptyModeTable)
                return;
            int dwConvMode = 0;
            // The sentence mode is read and written back unchanged, so only the conversion word is
            // edited.
            int dwSentMode = 0;
            if (imeMode == ImeMode.Disable)
            {
                Disable(handle);
            }
            else
            {
                Enable(handle);
            }
            // Turns generic modes into profile keys. On becomes Hiragana in every language.
            switch (imeMode)
            {
                case ImeMode.NoControl:
                case ImeMode.Disable:
                    return;
                case ImeMode.On:
                    imeMode = ImeMode.Hiragana;
                    break;
                case ImeMode.Off:
                    // With the Japanese table Off means closed. With the other tables it means
                    // open in Alpha.
                    if (lsMode == ConversionProfile.JapaneseModeTable)
                    {
                        SetOpenStatus(false, handle);
                        return;
                    }
                    imeMode = ImeMode.Alpha;
                    break;
                case ImeMode.Close:
                    // With the Korean table Close becomes Alpha. With the other tables it closes
                    // the IME.
                    if (lsMode == ConversionProfile.KoreanModeTable)
                    {
                        imeMode = ImeMode.Alpha;
                    }
                    else
                    {
                        SetOpenStatus(false, handle);
                        return;
                    }
                    break;
            }
            // A mode with no profile entry stops here after the enable step, and the existing
            // conversion bits stay as they were.
            if (ConversionProfile.ProfileTable.ContainsKey(imeMode))
            {
                ConversionProfile profile = ConversionProfile.ProfileTable[imeMode];
                IntPtr context = ImmNative.GetContext(new HandleRef(null, handle));

                ImmNative.GetConversionStatus(new HandleRef(null, context), ref dwConvMode, ref dwSentMode);
                dwConvMode |= profile.SetBits;
                dwConvMode &= ~profile.ClearBits;

                ImmNative.SetConversionStatus(new HandleRef(null, context), dwConvMode, dwSentMode);
                ImmNative.ReleaseContext(new HandleRef(null, handle), new HandleRef(null, context));
            }
        }

        /// <summary>
        /// Returns false when the window has no context.
        /// </summary>
        public static bool IsOpen(IntPtr handle)
        {
            IntPtr context = ImmNative.GetContext(new HandleRef(null, handle));
            bool result = false;
            if (context != IntPtr.Zero)
            {
                result = ImmNative.GetOpenStatus(new HandleRef(null, context));
                ImmNative.ReleaseContext(new HandleRef(null, handle), new HandleRef(null, context));
            }
            return result;
        }

        /// <summary>
        /// Returns Inherit on an unsupported layout and Disable when there is no context. Otherwise
        /// it indexes the language table from the open state and conversion bits.
        /// </summary>
        public static ImeMode GetImeMode(IntPtr handle)
        {
            const int IME_CMODE_NATIVE = 0x1;
            const int IME_CMODE_KATAKANA = 0x2;
            const int IME_CMODE_FULLSHAPE = 0x8;

            ImeMode result = ImeMode.NoControl;
            IntPtr context = IntPtr.Zero;
            int flags = 0,
                sentence = 0;

            ImeMode[] modeTable = ConversionProfile.ModeTable;
            if (modeTable == ConversionProfile.EmptyModeTable)
            {
                result = ImeMode.Inherit;
            }
            else
            {
                context = ImmNative.GetContext(new HandleRef(null, handle));
                if (context == IntPtr.Zero)
                {
                    result = ImeMode.Disable;
                }
                else
                {
                    // IsOpen takes and releases its own second reference to the context.
                    if (!IsOpen(handle))
                    {
                        result = modeTable[ConversionProfile.ModeIndexThree];
                    }
                    else
                    {
                        ImmNative.GetConversionStatus(new HandleRef(null, context), ref flags, ref sentence);
                        if ((flags & IME_CMODE_NATIVE) != 0)
                        {
                            if ((flags & IME_CMODE_KATAKANA) != 0)
                            {
                                // For example, with the Japanese table, flags 3 (native and
                                // katakana, no full shape) select slot 7, which is KatakanaHalf.
                                result = 8 == (flags & IME_CMODE_FULLSHAPE) ? modeTable[ConversionProfile.ModeIndexSix] : modeTable[ConversionProfile.ModeIndexSeven];
                            }
                            else
                            {
                                // Flags 9 (native and full shape) select slot 4, which is Hiragana
                                // in the Japanese table and HangulFull in the Korean table.
                                result = 8 == (flags & IME_CMODE_FULLSHAPE) ? modeTable[ConversionProfile.ModeIndexFour] : modeTable[ConversionProfile.ModeIndexFive];
                            }
                        }
                        else
                        {
                            result = 8 == (flags & IME_CMODE_FULLSHAPE) ? modeTable[ConversionProfile.ModeIndexEight] : modeTable[ConversionProfile.ModeIndexNine];
                        }
                    }
                }
            }
            // A single release here covers every branch that obtained a context.
            if (context != IntPtr.Zero)
            {
                ImmNative.ReleaseContext(new HandleRef(null, handle), new HandleRef(null, context));
            }
            return result;
        }

        /// <summary>
        /// Reports a sentence mode only for the ja-JP culture. Other cultures and a zero handle
        /// give NoControl.
        /// </summary>
        public static ImeSentenceMode GetImeSentenceMode(IntPtr handle)
        {
            if (handle != IntPtr.Zero)
            {
                ImmNative.SentenceMode bitFlags = ImmNative.GetSentenceMode(handle);

                if (InputLanguage.CurrentInputLanguage.Culture.Name != "ja-JP")
                {
                    return ImeSentenceMode.NoControl;
                }
                // Only exact single values are mapped. Combined or reserved bits fall through to
                // NoControl.
                switch (bitFlags)
                {
                    case ImmNative.SentenceMode.Normal:
                        return ImeSentenceMode.Normal;
                    case ImmNative.SentenceMode.BiasForNames:
                        return ImeSentenceMode.BiasForNames;
                    case ImmNative.SentenceMode.BiasForSpeech:
                        return ImeSentenceMode.BiasForSpeech;
                    case ImmNative.SentenceMode.Direct2:
                        return ImeSentenceMode.Direct;
                }
            }
            return ImeSentenceMode.NoControl;
        }

        public static void SetImeSentenceMode(IntPtr handle, ImeSentenceMode sentenceMode)
        {
            // Inherit and NoControl leave the current sentence mode unchanged. A zero handle is also
            // a no-op.
            if (sentenceMode == ImeSentenceMode.Inherit || sentenceMode == ImeSentenceMode.NoControl)
            {
                return;
            }
            // Direct2 is the zero value and is used for any mode value that the switch does not
            // list.
            ImmNative.SentenceMode bitFlags = ImmNative.SentenceMode.Direct2;
            if (handle != IntPtr.Zero)
            {
                if (InputLanguage.CurrentInputLanguage.Culture.Name != "ja-JP")
                {
                    return;
                }

                switch (sentenceMode)
                {
                    case ImeSentenceMode.Normal:
                        bitFlags = ImmNative.SentenceMode.Normal;
                        break;
                    case ImeSentenceMode.BiasForNames:
                        bitFlags = ImmNative.SentenceMode.BiasForNames;
                        break;
                    case ImeSentenceMode.BiasForSpeech:
                        bitFlags = ImmNative.SentenceMode.BiasForSpeech;
                        break;
                    case ImeSentenceMode.Direct:
                        bitFlags = ImmNative.SentenceMode.Direct2;
                        break;
                }
                // Replaces the whole sentence word with the single chosen flag, leaving the
                // conversion mode untouched.
                ImmNative.SetSentenceMode(handle, bitFlags);
            }
        }
        #endregion
    }

    /// <summary>
    /// Carries the selected tab index to the handler and returns its Cancel decision to the code
    /// that raised the event.
    /// </summary>
    public class TabStripSelectEventArgs : System.EventArgs
    {

        /// <summary>
        /// The index passed as new_sel_tab is what SelectedTab returns.
        /// </summary>
        internal TabStripSelectEventArgs(int new_sel_tab, bool web_tab, bool auto_post_back)
        {
            this._previousSelTab = new_sel_tab;
            this._web_tab = web_tab;
            this._auto_post_back = auto_post_back;
        }

        public int SelectedTab
        {
            get
            {
                return _previousSelTab;
            }
        }

        /// <summary>
        /// Indicates if the action that triggered a SelectedTabChanged event should be cancelled. This is used to prevent a selected tab change from being processed
        /// </summary>
        /// <remarks>
        /// Should be set to true only from within the event handler
        /// </remarks>
        public bool Cancel
        {
            get
            {
                return this._cancel;
            }
            set
            {
                this._cancel = value;
            }
        }

        private int _previousSelTab;
        private bool _web_tab;
        private bool _auto_post_back;
        private bool _cancel;
    }

    /// <summary>
    /// Carries the previous and new left tab indices for a navigation event. Both are fixed when
    /// the object is constructed.
    /// </summary>
    public class TabStripNavigateEventArgs : System.EventArgs
    {
        internal TabStripNavigateEventArgs(int prev_left, int new_left)
        {
            this._previousLeftTab = prev_left;
            this._newLeftTab = new_left;
        }

        public int PreviousLeftTab
        {
            get
            {
                return _previousLeftTab;
            }
        }

        public int NewLeftTab
        {
            get
            {
                return this._newLeftTab;
            }
        }

        private int _previousLeftTab;
        private int _newLeftTab;
    }
}
