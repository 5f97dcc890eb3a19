/*
 * Declares imm32 entry points and enums mirroring the IME sentence and conversion flag values,
 * several of which share the value 1 or 0. The static helpers each take a window's context, read
 * or write its conversion status, and release the context against the same window. The helpers do
 * not check the context for zero before using it.
 */
using System;
using System.Runtime.InteropServices;

internal class ImmNative
{
    [DllImport("imm32.dll", EntryPoint = "ImmGetContext", CharSet = CharSet.Auto)]
    public static extern IntPtr GetContext(HandleRef hwnd);
    [DllImport("imm32.dll", EntryPoint = "ImmGetConversionStatus", CharSet = CharSet.Auto)]
    public static extern bool GetConversionStatus(HandleRef context, ref int conv, ref int sentence);
    [DllImport("imm32.dll", EntryPoint = "ImmReleaseContext", CharSet = CharSet.Auto)]
    public static extern bool ReleaseContext(HandleRef hwnd, HandleRef context);
    [DllImport("imm32.dll", EntryPoint = "ImmSetConversionStatus", CharSet = CharSet.Auto)]
    public static extern bool SetConversionStatus(HandleRef context, int conv, int sentence);
    [DllImport("imm32.dll", EntryPoint = "ImmAssociateContext", CharSet = CharSet.Auto)]
    public static extern IntPtr AssociateContext(HandleRef hwnd, HandleRef context);
    [DllImport("imm32.dll", EntryPoint = "ImmGetOpenStatus", CharSet = CharSet.Auto)]
    public static extern bool GetOpenStatus(HandleRef context);
    [DllImport("imm32.dll", EntryPoint = "ImmSetOpenStatus", CharSet = CharSet.Auto)]
    public static extern bool SetOpenStatus(HandleRef context, bool open);
    [DllImport("imm32.dll", EntryPoint = "ImmCreateContext", CharSet = CharSet.Auto)]
    public static extern IntPtr CreateContext();

    /// <summary>
    /// The values are single flags. Direct2 is the zero value, meaning no sentence flags are set.
    /// </summary>
    internal enum SentenceMode
    {
        BiasForSpeech = 16,
        Reserved4 = 4,
        BiasForNames = 1,
        Direct2 = 0,
        Normal = 8,
        Reserved2 = 2,
    }
    internal enum ConversionMode
    {
        Combined = 3,
        Fixed = 128,
        Roman = 16,
        CharCode = 32,
        Eudc = 512,
        NativeEudc = 1,
        NativeCharCode = 1,
        Symbol = 64,
        NoConversion = 256,
        SoftKeyboard = 1024,
        FullShape = 8,
        Native = 1,
        Katakana = 2,
        NativeSymbol = 1,
        Alphanumeric = 0,
        NativeRoman = 1,

    }

    /// <summary>
    /// Returns the raw conversion word cast to the enum, so the result can combine several flags.
    /// </summary>
    internal static ConversionMode GetConversionMode(IntPtr hwnd)
    {
        int conv = 0;
        int sentence = 0;
        IntPtr context = GetContext(new HandleRef(null, hwnd));
        GetConversionStatus(new HandleRef(null, context), ref conv, ref sentence);
        ReleaseContext(new HandleRef(null, hwnd), new HandleRef(null, context));
        return (ConversionMode)conv;
    }
    public static SentenceMode GetSentenceMode(IntPtr hwnd)
    {
        int conv = 0;
        int sentence = 0;
        IntPtr context = GetContext(new HandleRef(null, hwnd));
        GetConversionStatus(new HandleRef(null, context), ref conv, ref sentence);
        ReleaseContext(new HandleRef(null, hwnd), new HandleRef(null, context));
        return (SentenceMode)sentence;
    }
    /// <summary>
    /// Reads the current status first so the conversion word is written back unchanged, then
    /// replaces the sentence word completely with bitFlags.
    /// </summary>
    public static void SetSentenceMode(IntPtr hwnd, SentenceMode bitFlags)
    {
        IntPtr context = GetContext(new HandleRef(null, hwnd));
        int conv = 0;
        int sentence = 0;
        GetConversionStatus(new HandleRef(null, context), ref conv, ref sentence);
        sentence = (int)bitFlags;
        SetConversionStatus(new HandleRef(null, context), conv, sentence);
        ReleaseContext(new HandleRef(null, hwnd), new HandleRef(null, context));
    }
}
