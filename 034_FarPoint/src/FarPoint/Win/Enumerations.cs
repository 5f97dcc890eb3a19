/*
 * Groups shared option enums and event handler delegate signatures for the controls in this
 * namespace. Many enums are backed by short or give explicit values, so their numbers matter
 * wherever a value is cast or stored. Where values are implicit, they count up from zero in
 * declaration order, and the first member is what an unset field holds. Inserting or reordering
 * such members renumbers everything after them.
 */
namespace FarPoint.Win
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Options for IME mode for sentence management
    /// </summary>
    [Serializable]
    public enum ImeSentenceMode
    {
        /// <summary>
        /// Implicit values run 0 to 5, so an unset ImeSentenceMode field reads as Inherit.
        /// </summary>
        Inherit,
        NoControl,
        Normal,
        BiasForNames,
        BiasForSpeech,
        Direct
    }

    /// <summary>
    /// Specifies input categories that cover basic user input scenarios.
    /// </summary>
    [Serializable]
    public enum InputScopeNameValue
    {
        /// <summary>
        /// Inherit takes 0xffff, well apart from the other values, while Default is zero; so an
        /// unset field is Default, not Inherit.
        /// </summary>
        Inherit = 0xffff,
        Default = 0x0000,
        Url = 0x0001,
        EmailSmtpAddress = 0x0005,
        Number = 0x001d,
        TelephoneNumber = 0x0020,
        NumberFullWidth = 0x0027,
        AlphanumericHalfWidth = 0x0028,
        AlphanumericFullWidth = 0x0029,
        Hiragana = 0x002c,
        KatakanaHalfWidth = 0x002d,
        KatakanaFullWidth = 0x002e,
        Hanja = 0x002f,
        HanjaHalfWidth = 0x0030,
        HanjaFullWidth = 0x0031,
        Search = 0x0032
    }

    /// <summary>
    /// Backed by short with implicit values 0 to 3, so Normal is the default.
    /// </summary>
    public enum RenderStyle : short
    {
        Normal,
        Stretch,
        StretchAndScale,
        Tile
    }

    /// <summary>
    /// Handlers receive plain System.EventArgs, so no invalid-data details reach them through the
    /// arguments.
    /// </summary>
    public delegate void InvalidDataEventHandler(object sender, System.EventArgs e);
    public enum InvalidOption
    {
        ShowData, // -- Show data
        HideData, // -- Hide data & show status bar message
        ClearData, //-- Clear data & show status bar message
    }

    public enum ListAlignment : short
    {
        Left = 0,
        Right = 1
    }



    public delegate void NameChangingEventHandler(object sender, NameChangingEventArgs e);

    public enum NavButton
    {
        Home,
        Previous,
        Next,
        End
    }

    public enum NumberNegativeFormat
    {
        /// <summary>
        /// UseRegional is set to -1, so Parentheses takes 0 and the others follow as 1 to 4; an
        /// unset field is therefore Parentheses, not UseRegional.
        /// </summary>
        UseRegional = -1,
        Parentheses,
        NegativeSignBefore,
        NegativeSignBeforeWithSpace,
        NegativeSignAfter,
        NegativeSignAfterWithSpace
    }

    public enum PictureOrientation : short
    {
        PictureRotateNone = 0,
        PictureRotate90 = 1,
        PictureRotate180 = 2,
        PictureRotate270 = 3,
        PictureRotateCustom = 4
    }

    /// <summary>
    /// Hidden from the editor's member lists; Stretch through Image take implicit short values 0 to
    /// 4.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum PictureProps : short
    {
        Stretch,
        MaintainScale,
        HorizontalAlignment,
        VerticalAlignment,
        Image
    }

    public delegate void PopUpEventHandler(object sender, PopUpEventArgs e);

    public delegate void PopupCancelEventHandler(object sender, PopupCancelEventArgs e);
    public delegate void PopupClosedEventHandler(object sender, PopupClosedEventArgs e);

    public enum ProgressOrientation : short
    {
        LeftToRight = 0,
        RightToLeft = 1,
        TopToBottom = 2,
        BottomToTop = 3,
    }

    public enum ProgressStyle : short
    {
        Default = 0,
        Bars = 1,
        Gradient = 2,
        Picture = 3
    }

    public enum ProgressTextStyle : short
    {
        Value = 0,
        Percent = 1,
        PercentRemaining = 2,
        Custom = 3
    }

    public enum RadioOrientation: short
    {
        Horizontal = 0,
        Vertical = 1
    }

    public enum RadioPictureType
    {
        PictureFalse,
        PictureFalsePressed,
        PictureTrue,
        PictureTruePressed
    }

    /// <summary>
    /// Lowercase members with explicit values give the side order left 0, top 1, right 2, bottom 3.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum Rect : short
    {
        left = 0,
        top = 1,
        right = 2,
        bottom = 3
    }

    public delegate void SlideLeftEventHandler(object sender, SlideLeftEventArgs e);
    public delegate void SlideRightEventHandler(object sender, SlideRightEventArgs e);

    public enum SliderOrientation : short
    {
        Horizontal = 0,
        Vertical = 1,
        HorizontalRightToLeft = 2,
        VerticalBottomToTop = 3,
    }

    public delegate void SpinDownEventHandler(object sender, SpinDownEventArgs e);
    public delegate void SpinUpEventHandler(object sender, SpinUpEventArgs e);
    public delegate void TabStripNavigateEventHandler(object sender, TabStripNavigateEventArgs e);
    public delegate void TabStripSelectEventHandler(object sender, TabStripSelectEventArgs e);

    /// <summary>
    /// Passed with TabManagerChangeEventHandler below; RefreshAll is value 0.
    /// </summary>
    public enum TabManagerChangeAction
    {
        RefreshAll,
        RefreshAllTabs,
        RefreshTabs,
        RefreshTab,
        SelectTab
    }
    public delegate void TabManagerChangeEventHandler(object sender, TabManagerChangeEventArgs e);

    public enum TabOrientation
    {
        Top,
        Bottom,
        Left,
        Right
    }

    public enum TextAlign : short
    {
        TextBottomPictTop = 0,
        TextTopPictBottom = 1,
        TextLeftPictRight = 2,
        TextRightPictLeft = 3
    }

    /// <summary>
    /// Explicit values 0 to 6, with TextRotateCustom last.
    /// </summary>
    public enum TextOrientation : short
    {
        TextHorizontal = 0,
        TextHorizontalFlipped = 1,
        TextVertical = 2,
        TextVerticalFlipped = 3,
        TextTopDown = 4,
        TextTopDownRTL = 5,
        TextRotateCustom = 6
    }

    /// <summary>
    /// determines Formatted/FreeFormat visual style
    /// </summary>
    public enum UserEntry
    {
        /// <summary>
        /// Formatted is 0, so it is the value of an unset field.
        /// </summary>
        Formatted,
        FreeFormat
    }

    public enum VerticalAlignment : short
    {
        Top = 0,
        Center = 1,
        Bottom = 2,
        Justify = 3,
        Distributed = 4,
    }

    /// <summary>
    /// Row is 0 and the default; the pixel modes follow as 1 to 3.
    /// </summary>
    public enum VerticalScrollMode
    {
        Row,
        Pixel,
        PixelAndRow,
        PixelEnhanced
    }

    /// <summary>
    /// Auto is 0, so an unset field means Auto rather than On or Off.
    /// </summary>
    public enum VisualStyles
    {
        Auto,
        On,
        Off
    }
}
