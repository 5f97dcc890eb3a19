/// <summary>
/// Names integer message identifiers as constants for comparison against a received message number;
/// it has no behaviour. Several First/Last pairs bound inclusive ranges, and some names share one
/// value, so a switch over these constants can list only one name of each such pair.
/// </summary>
internal static class WindowMessages
{
    public const int EraseBackground = 20;
    public const int Paint = 15;
    public const int KeyDown = 256;
    public const int KeyUp = 257;
    public const int Size = 5;
    public const int NcPaint = 133;
    public const int Activate = 6;
    public const int ActivateApp = 28;
    /// <summary>
    /// PenFirst..PenLast covers 864 to 895, between HandheldLast 863 and PenWinFirst 896, so the
    /// Handheld, Pen and PenWin ranges touch without overlapping.
    /// </summary>
    public const int PenFirst = 864;
    public const int PenLast = 895;
    public const int AppMessage = 32768;
    public const int PenGestureFirst = 780;
    public const int PenGestureLast = 75;
    public const int PenSetup = 31;
    public const int MouseWheelRange = 533;
    public const int MouseWheelStart = 781;
    public const int ContextMenuSetup = 295;
    public const int CharRepeat = 258;
    public const int KeyCharInput = 47;
    public const int ShowWindowRequest = 34;
    public const int MouseWheelHorizontal = 771;
    public const int ButtonDownCapture = 16;
    public const int SysCommandRequest = 273;
    public const int AltKeyEvent = 65;
    public const int CommandQuery = 57;
    public const int NotifyFormat = 123;
    public const int MouseWheelAux = 769;
    public const int MouseHoverQuery = 74;
    public const int Create = 1;
    /// <summary>
    /// Seven consecutive values from 306 (CtlColorMessageBox) to 312 (CtlColorStatic), so the
    /// single test 306 &lt;= m &amp;&amp; m &lt;= 312 matches all of them.
    /// </summary>
    public const int CtlColorButton = 309;
    public const int CtlColorDialog = 310;
    public const int CtlColorEdit = 307;
    public const int CtlColorListBox = 308;
    public const int CtlColorMessageBox = 306;
    public const int CtlColorScrollBar = 311;
    public const int CtlColorStatic = 312;
    /// <summary>
    /// Cut 768, Paste 770 and Undo 772 are interleaved with MouseWheelAux 769 and
    /// MouseWheelHorizontal 771, so no range test over this block isolates the editing names.
    /// </summary>
    public const int Cut = 768;
    public const int DeadChar = 259;
    public const int DeleteItem = 45;
    public const int Destroy = 2;
    public const int DestroyClipboard = 775;
    public const int DeviceChange = 537;
    public const int DevModeChange = 27;
    public const int DisplayChange = 126;
    public const int DrawClipboard = 776;
    public const int DrawItem = 43;
    public const int DropFiles = 563;
    public const int Enable = 10;
    public const int EndSession = 22;
    public const int EnterIdle = 289;
    public const int EnterMenuLoop = 529;
    public const int EnterSizeMove = 561;
    public const int ExitMenuLoop = 530;
    public const int ExitSizeMove = 562;
    public const int FontChange = 29;
    public const int GetDialogCode = 135;
    public const int GetFont = 49;
    public const int GetHotKey = 51;
    public const int GetIcon = 127;
    public const int GetMinMaxInfo = 36;
    public const int GetObject = 61;
    public const int GetText = 13;
    public const int GetTextLength = 14;
    public const int HandheldFirst = 856;
    public const int HandheldLast = 863;
    public const int Help = 83;
    public const int HotKey = 786;
    public const int HScroll = 276;
    public const int HScrollClipboard = 782;
    public const int IconEraseBackground = 39;
    public const int ImeChar = 646;
    public const int ImeComposition = 271;
    public const int ImeCompositionFull = 644;
    public const int ImeControl = 643;
    public const int ImeEndComposition = 270;
    public const int ImeKeyDown = 656;
    /// <summary>
    /// Shares 271 with ImeComposition, so either name matches the same message; ImeStartComposition
    /// 269 and ImeEndComposition 270 come just before it.
    /// </summary>
    public const int ImeKeyLast = 271;
    public const int ImeKeyUp = 657;
    public const int ImeNotify = 642;
    public const int ImeRequest = 648;
    public const int ImeSelect = 645;
    public const int ImeSetContext = 641;
    public const int ImeStartComposition = 269;
    public const int InitDialog = 272;
    public const int InitMenu = 278;
    public const int InitMenuPopup = 279;
    public const int InputLanguageChange = 81;
    public const int InputLanguageChangeRequest = 80;
    /// <summary>
    /// KeyFirst..KeyLast (256 to 264) includes KeyDown, KeyUp, CharRepeat, DeadChar and the Sys key
    /// and char messages 260 to 263.
    /// </summary>
    public const int KeyFirst = 256;
    public const int KeyLast = 264;
    public const int KillFocus = 8;
    /// <summary>
    /// For each button, down, up and double-click are consecutive: LButton 513 to 515, RButton 516
    /// to 518, MButton 519 to 521 and XButton 523 to 525, so down + 1 is up and down + 2 is
    /// double-click.
    /// </summary>
    public const int LButtonDoubleClick = 515;
    public const int LButtonDown = 513;
    public const int LButtonUp = 514;
    public const int MButtonDoubleClick = 521;
    public const int MButtonDown = 519;
    public const int MButtonUp = 520;
    /// <summary>
    /// The Mdi names form the contiguous block 544 to 553, except MdiSetMenu at 560 and
    /// MdiRefreshMenu at 564, which fall outside it.
    /// </summary>
    public const int MdiActivate = 546;
    public const int MdiCascade = 551;
    public const int MdiCreate = 544;
    public const int MdiDestroy = 545;
    public const int MdiGetActive = 553;
    public const int MdiIconArrange = 552;
    public const int MdiMaximize = 549;
    public const int MdiNext = 548;
    public const int MdiRefreshMenu = 564;
    public const int MdiRestore = 547;
    public const int MdiSetMenu = 560;
    public const int MdiTile = 550;
    public const int MeasureItem = 44;
    public const int MenuChar = 288;
    public const int MenuCommand = 294;
    public const int MenuDrag = 291;
    public const int MenuGetObject = 292;
    public const int MenuRButtonUp = 290;
    public const int MenuSelect = 287;
    public const int MouseActivate = 33;
    /// <summary>
    /// MouseMove shares 512 with MouseFirst and XButtonDoubleClick shares 525 with MouseLast;
    /// MouseHWheel at 526 lies past MouseLast, so a MouseFirst..MouseLast range test does not
    /// include it.
    /// </summary>
    public const int MouseFirst = 512;
    public const int MouseHover = 673;
    public const int MouseLast = 525;
    public const int MouseLeave = 675;
    public const int MouseMove = 512;
    public const int MouseWheel = 522;
    public const int MouseHWheel = 526;
    public const int Move = 3;
    public const int Moving = 534;
    public const int NcActivate = 134;
    public const int NcCalcSize = 131;
    public const int NcCreate = 129;
    public const int NcDestroy = 130;
    public const int NcHitTest = 132;
    /// <summary>
    /// Each nonclient mouse value is the client one minus 352: LButtonDown 513 − 352 = 161 =
    /// NcLButtonDown, and MouseMove 512 − 352 = 160 = NcMouseMove.
    /// </summary>
    public const int NcLButtonDoubleClick = 163;
    public const int NcLButtonDown = 161;
    public const int NcLButtonUp = 162;
    public const int NcMButtonDoubleClick = 169;
    public const int NcMButtonDown = 167;
    public const int NcMButtonUp = 168;
    public const int NcMouseMove = 160;
    /// <summary>
    /// Hover and leave values alternate between nonclient and client: NcMouseHover 672, MouseHover
    /// 673, NcMouseLeave 674, MouseLeave 675.
    /// </summary>
    public const int NcMouseHover = 672;
    public const int NcMouseLeave = 674;
    public const int NcRButtonDoubleClick = 166;
    public const int NcRButtonDown = 164;
    public const int NcRButtonUp = 165;
    public const int NextDialogControl = 40;
    public const int NextMenu = 531;
    public const int Notify = 78;
    public const int NotifyFormatMessage = 85;
    public const int NullMessage = 0;
    public const int PaintClipboard = 777;
    public const int PaintIcon = 38;
    public const int PaletteChanged = 785;
    public const int PaletteIsChanging = 784;
    public const int ParentNotify = 528;
    public const int Paste = 770;
    public const int PenWinFirst = 896;
    public const int PenWinLast = 911;
    public const int Power = 72;
    public const int PowerBroadcast = 536;
    public const int Print = 791;
    public const int PrintClient = 792;
    public const int QueryDragIcon = 55;
    public const int QueryEndSession = 17;
    public const int QueryNewPalette = 783;
    public const int QueryOpen = 19;
    public const int QueueSync = 35;
    public const int Quit = 18;
    public const int RButtonDoubleClick = 518;
    public const int RButtonDown = 516;
    public const int RButtonUp = 517;
    public const int RenderAllFormats = 774;
    public const int RenderFormat = 773;
    public const int SetCursor = 32;
    public const int SetFocus = 7;
    public const int SetFont = 48;
    public const int SetHotKey = 50;
    public const int SetIcon = 128;
    public const int SetRedraw = 11;
    public const int SetText = 12;
    /// <summary>
    /// SettingChange and WinIniChange both hold 26 and match the same message.
    /// </summary>
    public const int SettingChange = 26;
    public const int ShowWindow = 24;
    public const int SizeClipboard = 779;
    public const int Sizing = 532;
    public const int SpoolerStatus = 42;
    public const int StyleChanged = 125;
    public const int StyleChanging = 124;
    public const int SyncPaint = 136;
    public const int SysChar = 262;
    public const int SysColorChange = 21;
    public const int SysCommand = 274;
    public const int SysDeadChar = 263;
    public const int SysKeyDown = 260;
    public const int SysKeyUp = 261;
    public const int TCard = 82;
    public const int TimeChange = 30;
    public const int Timer = 275;
    public const int Undo = 772;
    public const int UninitMenuPopup = 293;
    public const int User = 1024;
    public const int UserChanged = 84;
    public const int VKeyToItem = 46;
    public const int VScroll = 277;
    public const int VScrollClipboard = 778;
    public const int WindowPosChanged = 71;
    public const int WindowPosChanging = 70;
    public const int WinIniChange = 26;
    public const int XButtonDoubleClick = 525;
    public const int XButtonDown = 523;
    public const int XButtonUp = 524;
}
