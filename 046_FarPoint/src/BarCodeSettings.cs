/*
 * Keeps every option of one barcode cell, turns those options into rendered barcode images, and
 * provides the design-time editors for them. BarCodeSettings stores the options and builds a
 * renderer in GetRenderer, choosing a BarCodeRenderer subclass by barcode type and caching it.
 * Each Create method renders an image and then drops that cache. The options are saved either as a
 * numbered, Base64-wrapped settings string or as XML elements. BarCodeTypeListBox shows preview
 * images for choosing a type, BarCodeValueEditor pairs a text box with a live preview, and
 * BarCodeTypeConverter maps type objects to and from names.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Globalization;
using System.Reflection;
using System.Collections;
using System.Xml;
using System.Text;
using System.Drawing.Design;
using FarPoint.Win.Spread.CellType.BarCode;
using Appearance = FarPoint.Win.Spread.Appearance;
using BarCodeCellType = FarPoint.Win.Spread.CellType.BarCodeCellType;
using ISerializeSupport = FarPoint.Win.ISerializeSupport;
using Serializer = FarPoint.Win.Serializer;
using UserErrorCode = FarPoint.Win.SuperEdit.UserErrorCode;
using UserErrorEventArgs = FarPoint.Win.SuperEdit.UserErrorEventArgs;
using UserErrorEventHandler = FarPoint.Win.SuperEdit.UserErrorEventHandler;
using PostnetBarcode = FarPoint.Win.Spread.CellType.PostnetBarcode;

/// <summary>
/// Binary-serializable, except for the cached renderer, which is rebuilt on demand. The
/// IOptionSetter implementation here only forwards SetOptionValue calls to the owner supplied at
/// construction. ISerializeSupport supplies the XML form through Serialize and Deserialize.
/// </summary>
[Serializable]
internal class BarCodeSettings : IOptionSetter, IDisposable, ISerializeSupport
{
    public BarCodeSettings()
    {
    }

    /// <summary>
    /// Stores the owner that receives every SetOptionValue call made through this instance.
    /// Settings built with the public constructor have no owner, so those calls are dropped.
    /// </summary>
    internal BarCodeSettings(IOptionSetter owner) : this()
    {
        this.owner = owner;
    }

    #region Data Members

    /// <summary>
    /// Carried through the settings string as field 22 and through XML as m_LicValid. Parsing only
    /// ever sets it to true.
    /// </summary>
    private bool licValid;
    private IOptionSetter owner;
    /// <summary>
    /// Cache filled by GetRenderer and cleared by every Create method, by StripCheckDigitWithChar
    /// and by CloneSettings, so that a later call builds a renderer from the current options.
    /// </summary>
    [NonSerialized]
    private BarCodeRenderer renderer;
    /// <summary>
    /// Copied into the renderer's RightToLeft property on every GetRenderer call.
    /// </summary>
    protected bool needsRefresh;
    /// <summary>
    /// When non-null at the moment a renderer is created, the renderer is given these bytes instead
    /// of the string in barValue.
    /// </summary>
    protected byte[] valueBinary;
    protected Rotation rotation = Rotation.Rotation0;
    protected Font messageFont;
    protected MessagePosition messagePosition;
    /// <summary>
    /// Set to true at the end of each GetRenderer call. No code in this class resets it, so after
    /// the first render it stays true.
    /// </summary>
    private bool rendered;
    /// <summary>
    /// When false, StripCheckDigitWithChar returns its input unchanged.
    /// </summary>
    private bool acceptsCheckDigit = true;

    protected BarType barType = BarType.UPC;
    protected string barValue = "12345";
    /// <summary>
    /// -1 is passed straight through as the renderer's MaxLength. Both ToSettingsString and
    /// Serialize omit it when it is -1.
    /// </summary>
    protected int fixedLength = -1;
    protected Color backColor = Color.White;
    protected Color foreColor = Color.Black;
    protected bool checkDigit = true;
    protected ImageFormat imageFormat = ImageFormat.Png;
    protected bool adjustSize = true;
    protected Unit unit = Unit.Millimeter;
    /// <summary>
    /// The size and option objects start out built from empty strings. Serialize writes one only
    /// when it no longer equals a freshly built empty instance.
    /// </summary>
    protected Quiet quiet = new Quiet("", "");
    protected BarSize barSize = new BarSize("", "");
    protected ModuleSize moduleSize = new ModuleSize("", "");
    protected Resolution resolution = new Resolution("", "");
    protected BarAdjust barAdjust = new BarAdjust("", "");
    protected string minimumHeight = "";
    protected bool showMessage = true;
    protected string messageValue = "";
    protected PDF417 pdf417 = new PDF417("");
    protected Code49 code49 = new Code49("");
    protected ITF itf = new ITF("");
    protected UPC upc = new UPC("");
    protected QRCode qrCode = new QRCode("");
    protected Code39 code39 = new Code39("");

    #endregion

    /// <summary>
    /// Rebuilds settings from a string produced by ToSettingsString. The outer Base64 is decoded,
    /// the result is split on ';', and each field's first two characters are read as its number,
    /// with the remainder as its value. For example, "0312" sets FixedLength to 12. Field numbers
    /// not listed in the switch are ignored. Fields that are missing keep their defaults, except
    /// AdjustSize.
    /// </summary>
    internal BarCodeSettings(string value) : this()
    {
        value = DecodeValue(value);
        string[] strArray = value.Split(new char[] { ';' });
        // Splitting on ';' works because the free-text fields 02 and 09 are themselves
        // Base64-encoded, and the Base64 alphabet contains no ';'.
        foreach (string field in strArray)
        {
            // This assignment runs on every iteration, so any parsed string leaves AdjustSize
            // false whatever it contained.
            AdjustSize = false;
            int number = int.Parse(field.Substring(0, 2));
            string fieldValue = field.Substring(2);
            switch (number)
            {
                case 0:
                    ImageFormat = (ImageFormat)int.Parse(fieldValue);
                    break;
                case 1:
                    Type = (BarType)int.Parse(fieldValue);
                    break;
                case 2:
                    // Value and MessageValue are Base64 inside the outer Base64, so they must be
                    // decoded a second time.
                    Value = DecodeValue(fieldValue);
                    break;
                case 3:
                    FixedLength = int.Parse(fieldValue);
                    break;
                case 4:
                    BarSize = (BarSize)TypeDescriptor.GetConverter(typeof(BarSize)).ConvertFrom(fieldValue);
                    break;
                case 5:
                    // The color is packed as R*65536 + G*256 + B. For example, 16744448 yields
                    // R=255, G=128, B=0. Alpha is not stored, so the rebuilt color is always
                    // opaque.
                    int foreColorValue = int.Parse(fieldValue);
                    ForeColor = Color.FromArgb(foreColorValue >> 16 & 0xFF, foreColorValue >> 8 & 0xFF, foreColorValue & 0xFF);
                    break;
                case 6:
                    int backColorValue = int.Parse(fieldValue);
                    BackColor = Color.FromArgb(backColorValue >> 16 & 0xFF, backColorValue >> 8 & 0xFF, backColorValue & 0xFF);
                    break;
                case 7:
                    Rotation = (Rotation)int.Parse(fieldValue);
                    break;
                case 8:
                    MessagePosition = (MessagePosition)int.Parse(fieldValue);
                    break;
                case 9:
                    MessageValue = DecodeValue(fieldValue);
                    break;
                case 10:
                    // The font is stored as name, size and style separated by the \x01 character.
                    // The size is parsed with the current culture, the same culture
                    // ToSettingsString used to format it.
                    string[] messageFonts = fieldValue.Split(new char[] { '\x01' });
                    MessageFont = new Font(
                        messageFonts[0],
                        float.Parse(messageFonts[1]),
                        (FontStyle)int.Parse(messageFonts[2]));
                    break;
                case 11:
                    // Field 11 is written only when the message is hidden, so its mere presence
                    // means false and its value is ignored.
                    ShowMessage = false;
                    break;
                case 12:
                    Resolution = (Resolution)TypeDescriptor.GetConverter(typeof(Resolution)).ConvertFrom(fieldValue);
                    break;
                case 13:
                    MinimumHeight = fieldValue;
                    break;
                case 14:
                    ModuleSize = (ModuleSize)TypeDescriptor.GetConverter(typeof(ModuleSize)).ConvertFrom(fieldValue);
                    break;
                case 15:
                    Quiet = (Quiet)TypeDescriptor.GetConverter(typeof(Quiet)).ConvertFrom(fieldValue);
                    break;
                case 16:
                    Pdf417 = (PDF417)TypeDescriptor.GetConverter(typeof(PDF417)).ConvertFrom(fieldValue);
                    break;
                case 17:
                    Code49 = (Code49)TypeDescriptor.GetConverter(typeof(Code49)).ConvertFrom(fieldValue);
                    break;
                case 18:
                    Itf = (ITF)TypeDescriptor.GetConverter(typeof(ITF)).ConvertFrom(fieldValue);
                    break;
                case 19:
                    Upc = (UPC)TypeDescriptor.GetConverter(typeof(UPC)).ConvertFrom(fieldValue);
                    break;
                case 20:
                    QrCode = (QRCode)TypeDescriptor.GetConverter(typeof(QRCode)).ConvertFrom(fieldValue);
                    break;
                case 21:
                    Code39 = (Code39)TypeDescriptor.GetConverter(typeof(Code39)).ConvertFrom(fieldValue);
                    break;
                case 22:
                    // The writer emits ";221" and ";230". Only the field number matters; the
                    // trailing digit is not read.
                    licValid = true;
                    break;
                case 23:
                    checkDigit = false;
                    break;
            }
        }
    }

    /// <summary>
    /// Holds nothing that needs releasing here; the cached renderer and the message font are left
    /// as they are.
    /// </summary>
    void IDisposable.Dispose()
    {
    }

    /// <summary>
    /// Wraps text as Base64 over Encoding.Default bytes. Decoding must happen under the same
    /// default encoding for characters to survive.
    /// </summary>
    internal static string EncodeValue(string text)
    {
        return Convert.ToBase64String(Encoding.Default.GetBytes(text));
    }

    internal static string DecodeValue(string text)
    {
        // Turns the URL-escaped forms "%3d" and "%2f" back into '=' and '/' before Base64
        // decoding, so strings that passed through a URL still decode. Only these lowercase
        // escapes are recognized. Invalid Base64 makes Convert.FromBase64String throw a
        // FormatException.
        return Encoding.Default.GetString(Convert.FromBase64String(text.Replace("%3d", "=").Replace("%2f", "/")));
    }

    /// <summary>
    /// Returns the cached renderer, or creates one for the current barType and gives it the value.
    /// Every call then reapplies the layout, size, color and message options to the renderer,
    /// whether it was cached or new. Because the value is set only on creation, a changed Value
    /// takes effect only after the cache has been cleared. The result is cached and IsRendered
    /// becomes true.
    /// </summary>
    public BarCodeRenderer GetRenderer()
    {
        BarCodeRenderer current = renderer;
        if (current == null)
        {
            // The type-specific options objects are read only here, at creation time. For example,
            // Code39 switches to the extended renderer when FullAscii is set, and QRCode picks the
            // Model1 or Model2 renderer.
            switch (barType)
            {
                case BarType.PostNet:
                    current = new PostnetBarcode();
                    break;
                case BarType.JapanesePostal:
                    current = new AlphanumericBarCode();
                    break;
                case BarType.ITF:
                    InterleavedTwoOfFive itfRenderer = new InterleavedTwoOfFive();
                    itfRenderer.DrawFrame = itf.BearerBar;
                    current = itfRenderer;
                    break;
                case BarType.Code128:
                    current = new Code128Barcode();
                    break;
                case BarType.Code39:
                    if (code39.FullAscii)
                    {
                        current = new Code39ExtendedBarcode();
                    }
                    else
                    {
                        current = new Code39Barcode();
                    }
                    break;
                case BarType.Code49:
                    Pdf417Symbol code49Renderer = new Pdf417Symbol();
                    code49Renderer.AllowMultipleSegments = code49.Grouping;
                    code49Renderer.SegmentIndex = code49.GroupNo;
                    current = code49Renderer;
                    break;
                case BarType.Code93:
                    current = new ClusterBarcodeEncoder();
                    break;
                case BarType.JAN8:
                    current = new EightDigitBarcode();
                    break;
                case BarType.JAN13:
                    current = new ThirteenDigitBarcode();
                    break;
                case BarType.EAN128:
                    current = new Gs1128Barcode();
                    break;
                case BarType.NW7:
                    current = new Codabar();
                    break;
                case BarType.UPC:
                    // UPC is split into four renderers by upc.Type. The two add-on variants also
                    // receive upc.AddValue as their Number.
                    switch (upc.Type)
                    {
                        case UPC.UPCType.UPC_A:
                            current = new TwelveDigitBarcode();
                            break;
                        case UPC.UPCType.UPC_E:
                            current = new Ean13BarCode();
                            break;
                        case UPC.UPCType.UPC_Add2:
                            TwoDigitAddOn addOn2 = new TwoDigitAddOn();
                            addOn2.Number = upc.AddValue;
                            current = addOn2;
                            break;
                        case UPC.UPCType.UPC_Add5:
                            FiveDigitAddOn addOn5 = new FiveDigitAddOn();
                            addOn5.Number = upc.AddValue;
                            current = addOn5;
                            break;
                    }
                    break;
                case BarType.PDF417:
                    PdfBarCodeEncoder pdfRenderer = new PdfBarCodeEncoder();
                    pdfRenderer.rows = pdf417.Column;
                    pdfRenderer.columns = pdf417.Row;
                    pdfRenderer.errorLevel = pdf417.ErrorLevel;
                    pdfRenderer.Variant = pdf417.Type;
                    current = pdfRenderer;
                    break;
                case BarType.QRCode:
                    QRCodeRenderer qrRenderer;
                    if (qrCode.Model == QRCode.QRCodeModel.Model1)
                    {
                        qrRenderer = new QRCodeModel1Renderer();
                    }
                    else
                    {
                        qrRenderer = new QRCodeModel2Renderer();
                    }
                    qrRenderer.version = qrCode.Version;
                    qrRenderer.errorLevel = qrCode.ErrorLevel;
                    qrRenderer.mask = qrCode.Mask;
                    qrRenderer.connection = qrCode.Connection;
                    qrRenderer.connectionNumber = qrCode.ConnectionNumber;
                    current = qrRenderer;
                    break;
            }

            // Binary data takes precedence. A non-null valueBinary hides any string in barValue
            // from the new renderer.
            if (valueBinary != null)
            {
                current.Value = valueBinary;
            }
            else
            {
                current.Value = barValue;
            }
        }

        // The Resolution getter converts to a Point whose X and Y are the resolutions used to turn
        // size strings into device units. The width-like values below use X and the height-like
        // values use Y.
        Point resolutionPoint = (Point)Resolution;

        // ResetLayout runs before the new measurements are applied, so values left over from a
        // previous call on a cached renderer do not carry over.
        current.ResetLayout();
        current.HideText = true;
        current.MaxLength = fixedLength;
        // Quiet.Left and Quiet.Right are converted into BarWidth and BarSpacing.
        current.BarWidth = BarCodeHelper.ConvertMilliMetric(quiet.Left, resolutionPoint.X);
        current.BarSpacing = BarCodeHelper.ConvertMilliMetric(quiet.Right, resolutionPoint.X);
        // Both values are set to -1 if either conversion gives -1, so the renderer never receives
        // only one of the pair.
        if (current.BarWidth == -1 || current.BarSpacing == -1)
        {
            current.BarWidth = current.BarSpacing = -1;
        }

        // CodeSize is overwritten only when AdjustSize is on. Otherwise the size reached after
        // ResetLayout is kept. Parsing a settings string always turns AdjustSize off.
        if (adjustSize)
        {
            current.CodeSize.Width = BarCodeHelper.ConvertMilliMetric(barSize.Width, resolutionPoint.X);
            current.CodeSize.Height = BarCodeHelper.ConvertMilliMetric(barSize.Height, resolutionPoint.Y);
        }

        // QuietZone is taken from ModuleSize.Broad only when the narrow module width converted to
        // something other than -1. Otherwise it is left at its post-reset value.
        current.ModuleWidth = BarCodeHelper.ConvertMilliMetric(moduleSize.Narrow, resolutionPoint.X);
        if (current.ModuleWidth != -1)
        {
            current.QuietZone = BarCodeHelper.ConvertMilliMetric(moduleSize.Broad, resolutionPoint.X);
        }
        current.NarrowBar = BarCodeHelper.ConvertMilliMetric(minimumHeight, resolutionPoint.Y);

        Point fixedResolution = (Point)resolution;
        current.ResolutionX = fixedResolution.X;
        current.ResolutionY = fixedResolution.Y;

        // A BarAdjust whose text is "Not Specified" gives a zero adjustment on both axes. Any
        // other value is converted to a Point of width and height offsets.
        Point adjust = new Point(0, 0);
        if (barAdjust.ToString() != "Not Specified")
        {
            adjust = (Point)barAdjust;
        }
        current.WidthAdjust = adjust.X;
        current.HeightAdjust = adjust.Y;

        current.BarRotation = rotation;
        current.BackColor = backColor;
        current.ForeColor = foreColor;
        // checkDigit and showMessage feed the renderer's ShowMessage and ShowSample properties
        // respectively. The visible text itself is always hidden through HideText, set just above.
        current.ShowMessage = checkDigit;
        current.ShowSample = showMessage;
        current.MessageFont = messageFont;
        current.MessageAlignment = messagePosition;
        current.Caption = messageValue;
        current.RightToLeft = needsRefresh;

        // Caching here is what lets RenderValue and the check-digit code reach the renderer built
        // by this call.
        renderer = current;
        rendered = true;
        return current;
    }

    /// <summary>
    /// The Create methods share one pattern: build or reuse the renderer, render, then clear the
    /// cache, so the next image reflects any option or value changed in between. This one renders a
    /// metafile at the renderer's own size.
    /// </summary>
    public Image CreateImage()
    {
        Image image = GetRenderer().RenderMetafile(true);
        renderer = null;
        return image;
    }

    public Image CreateSquareImage(int size)
    {
        Image image = GetRenderer().RenderMetafileAt(size, size);
        renderer = null;
        return image;
    }

    public Image CreateSizedImage(int width, int height)
    {
        Image image = GetRenderer().RenderMetafileAt(width, height);
        renderer = null;
        return image;
    }

    /// <summary>
    /// When either resolution axis is -1, the method falls back to a square bitmap with size -1.
    /// Otherwise the bitmap is rendered at the resolution's X and Y values.
    /// </summary>
    public Image CreateResolutionImage()
    {
        Point resolutionPoint = (Point)Resolution;
        Image image;
        if (resolutionPoint.X == -1 || resolutionPoint.Y == -1)
        {
            image = CreateSquareBitmap(-1);
        }
        else
        {
            image = GetRenderer().RenderBitmap(resolutionPoint.X, resolutionPoint.Y);
        }
        renderer = null;
        return image;
    }

    public Image CreateSquareBitmap(int size)
    {
        Image image = GetRenderer().RenderBitmap(size, size);
        renderer = null;
        return image;
    }

    public Image CreateExactImage(int width, int height)
    {
        Image image = GetRenderer().RenderBitmap(width, height);
        renderer = null;
        return image;
    }

    /// <summary>
    /// Convenience overload of StripCheckDigitWithChar that discards the check character.
    /// </summary>
    public string StripCheckDigit(string text)
    {
        char checkChar;
        return StripCheckDigitWithChar(text, out checkChar);
    }

    /// <summary>
    /// Decides whether the last character of text is a check digit and returns text without it. The
    /// value without its last character is rendered, and only checksum-capable renderers are asked
    /// for their check character. The character is removed only when it equals the character at the
    /// computed index. Value, ValueBinary and the renderer cache are restored or cleared
    /// afterwards, so the method leaves no trace on the settings. text must not be null. Text of
    /// length 0 or 1, or AcceptsCheckDigit false, returns text unchanged.
    /// </summary>
    public string StripCheckDigitWithChar(string text, out char checkChar)
    {
        checkChar = ' ';
        string oldValue = Value;
        byte[] oldBinary = ValueBinary;
        string result = text;

        if (acceptsCheckDigit && text.Length > 1)
        {
            // Clearing the cache before GetRenderer is required, because a cached renderer would
            // keep its old value. The new renderer therefore computes over the candidate data
            // without the last character.
            Value = text.Substring(0, text.Length - 1);
            renderer = null;
            GetRenderer();
            // Only these renderer families report a check character. For 2D and other types, the
            // method returns text as given.
            if (renderer is NumericBarcodeBase || renderer is Code39Barcode || renderer is InterleavedTwoOfFive
                || renderer is Codabar || renderer is PostnetBarcode || renderer is Ean13BarCode)
            {
                int index = renderer.GetCheckCharacter(out checkChar);
                // A reported check character other than a space means the check sits at the end.
                // For example, text "ABC5" with a reported '5' gives index 3, text[3] is '5', and
                // the result is "ABC".
                if (checkChar != ' ')
                {
                    index = text.Length - 1;
                }
                if (index >= 0 && index < text.Length && text[index].Equals(checkChar))
                {
                    result = text.Substring(0, index) + text.Substring(index + 1);
                }
            }
        }

        // The restore also runs when nothing was stripped. Clearing renderer makes the next
        // GetRenderer rebuild from the original value.
        Value = oldValue;
        ValueBinary = oldBinary;
        renderer = null;
        return result;
    }

    /// <summary>
    /// Sets barType from a BarCodeType object. For Code39, Code49, ITF, PDF417, QRCode and UPC, the
    /// object itself also becomes the options object, by reference.
    /// </summary>
    public void SetFromBarCodeType(BarCodeType type)
    {
        // Matching compares exact runtime types, so a subclass of any listed type reaches the
        // ArgumentException at the end.
        Type actualType = type.GetType();
        if (actualType == typeof(JAN13))
        {
            barType = BarType.JAN13;
            return;
        }
        if (actualType == typeof(JAN8))
        {
            barType = BarType.JAN8;
            return;
        }
        if (actualType == typeof(Code128))
        {
            barType = BarType.Code128;
            return;
        }
        if (actualType == typeof(Code39))
        {
            barType = BarType.Code39;
            code39 = (Code39)type;
            return;
        }
        if (actualType == typeof(Code49))
        {
            barType = BarType.Code49;
            code49 = (Code49)type;
            return;
        }
        if (actualType == typeof(Code93))
        {
            barType = BarType.Code93;
            return;
        }
        if (actualType == typeof(EAN128))
        {
            barType = BarType.EAN128;
            return;
        }
        if (actualType == typeof(ITF))
        {
            barType = BarType.ITF;
            itf = (ITF)type;
            return;
        }
        if (actualType == typeof(JapanesePostal))
        {
            barType = BarType.JapanesePostal;
            return;
        }
        if (actualType == typeof(NW7))
        {
            barType = BarType.NW7;
            return;
        }
        if (actualType == typeof(PDF417))
        {
            barType = BarType.PDF417;
            pdf417 = (PDF417)type;
            return;
        }
        if (actualType == typeof(PostNet))
        {
            barType = BarType.PostNet;
            return;
        }
        if (actualType == typeof(QRCode))
        {
            barType = BarType.QRCode;
            qrCode = (QRCode)type;
            return;
        }
        if (actualType == typeof(UPC))
        {
            barType = BarType.UPC;
            upc = (UPC)type;
            return;
        }
        throw new ArgumentException("Invalid barcode type");
    }

    #region public properties

    /// <summary>
    /// When false, StripCheckDigitWithChar leaves input untouched. BarCodeValueEditor reads this
    /// flag in ApplySettings.
    /// </summary>
    [DefaultValue(true)]
    public bool AcceptsCheckDigit
    {
        get
        {
            return this.acceptsCheckDigit;
        }
        set
        {
            this.acceptsCheckDigit = value;
        }
    }

    /// <summary>
    /// Type of barcode.
    /// </summary>
    [Category("BarCode"),
     LocalizedDescription("BarCode.Type"),
     DefaultValue(BarType.JAN13)]
    public BarType Type
    {
        get { return barType; }
        set { barType = value; }
    }

    /// <summary>
    /// Barcode value.
    /// </summary>
    [
    Category("BarCode"),
    LocalizedDescription("BarCode.Value"),
    Bindable(true)
    ]
    public string Value
    {
        get { return barValue; }
        set { barValue = value; }
    }

    /// <summary>
    /// Setting this to a non-null array makes future renderers encode these bytes instead of Value.
    /// Set it back to null to use Value again.
    /// </summary>
    public byte[] ValueBinary
    {
        get { return valueBinary; }
        set { valueBinary = value; }
    }

    /// <summary>
    /// Fix length of barcode.
    /// </summary>
    [Category("BarCode"),
        LocalizedDescription("BarCode.FixedLength"),
        TypeConverterAttribute(typeof(AutomaticInt32Converter)),
        DefaultValue(-1)
    ]
    public int FixedLength
    {
        get { return fixedLength; }
        set { fixedLength = value; }
    }

    /// <summary>
    /// Rotate barcode 0, 90, 180, 270.
    /// </summary>
    [Category("BarCode"),
     LocalizedDescription("BarCode.Rotation"),
     DefaultValue(Rotation.Rotation0)
    ]
    public Rotation Rotation
    {
        get { return rotation; }
        set { rotation = value; }
    }

    /// <summary>
    /// Background color.
    /// </summary>
    [Category("BarCode"),
     LocalizedDescription("BarCode.BackColor"),
     DefaultValue(typeof(Color), "White")
    ]
    public Color BackColor
    {
        get { return backColor; }
        set { backColor = value; }
    }

    /// <summary>
    /// Foreground color.
    /// </summary>
    [
    Category("BarCode"),
    LocalizedDescription("BarCode.ForeColor"),
    DefaultValue(typeof(Color), "Black")
    ]
    public Color ForeColor
    {
        get { return foreColor; }
        set { foreColor = value; }
    }

    [Category("BarCode"),
     LocalizedDescription("BarCode.CheckDigit"),
     DefaultValue(true)]
    public bool CheckDigit
    {
        get { return checkDigit; }
        set { checkDigit = value; }
    }

    [Category("BarCode"),
     LocalizedDescription("BarCode.ImageFormat"),
     DefaultValue(ImageFormat.Png)]
    internal ImageFormat ImageFormat
    {
        get { return imageFormat; }
        set { imageFormat = value; }
    }

    [Category("BarCode.Size"),
     LocalizedDescription("BarCode.AdjustSize"),
     DefaultValue(true)]
    public bool AdjustSize
    {
        get { return adjustSize; }
        set { adjustSize = value; }
    }

    /// <summary>
    /// Changing the unit rewrites every stored length string into the new unit, using the X
    /// resolution for widths and the Y resolution for heights. Setting the same unit does nothing.
    /// </summary>
    [Category("BarCode.Size"),
     LocalizedDescription("BarCode.Unit"),
     DefaultValue(Unit.Millimeter)]
    public Unit Unit
    {
        get { return unit; }
        set
        {
            if (unit != value)
            {
                // The new unit is stored first, because the conversions below read the Unit
                // property as the target unit.
                unit = value;
                // BarSize, ModuleSize and Quiet are changed in place through their getters. Any
                // other settings object sharing these instances, such as a MemberwiseClone copy,
                // sees the change too.
                BarSize.Width = BarCodeHelper.ConvertToNewUnit(BarSize.Width, Unit, ((Point)Resolution).X);
                BarSize.Height = BarCodeHelper.ConvertToNewUnit(BarSize.Height, Unit, ((Point)Resolution).Y);
                MinimumHeight = BarCodeHelper.ConvertToNewUnit(MinimumHeight, Unit, ((Point)Resolution).Y);
                ModuleSize.Narrow = BarCodeHelper.ConvertToNewUnit(ModuleSize.Narrow, Unit, ((Point)Resolution).X);
                ModuleSize.Broad = BarCodeHelper.ConvertToNewUnit(ModuleSize.Broad, Unit, ((Point)Resolution).X);
                Quiet.Left = BarCodeHelper.ConvertToNewUnit(Quiet.Left, Unit, ((Point)Resolution).X);
                Quiet.Right = BarCodeHelper.ConvertToNewUnit(Quiet.Right, Unit, ((Point)Resolution).X);
            }
        }
    }

    [Category("BarCode.Size"),
     LocalizedDescription("BarCode.Quiet"),
     DefaultValue(typeof(Quiet), "Standard")
    ]
    public Quiet Quiet
    {
        // Every read hands this settings object and a name to the sub-object through AttachOwner.
        // The other size and option getters below follow the same pattern.
        get
        {
            quiet.AttachOwner("Quiet", this);
            return quiet;
        }
        // The caller's object is not kept. A new Quiet is built from both sides after CorrectParam
        // has checked each against the current unit. BarSize and ModuleSize setters do the same.
        set { quiet = new Quiet(BarCodeHelper.CorrectParam(value.Left, unit), BarCodeHelper.CorrectParam(value.Right, unit)); }
    }

    [
    Category("BarCode.Size"),
    LocalizedDescription("BarCode.BarSize"),
    DefaultValue(typeof(BarSize), "")
    ]
    public BarSize BarSize
    {
        get
        {
            barSize.AttachOwner("BarSize", this);
            return barSize;
        }
        set
        {
            barSize = new BarSize(
                BarCodeHelper.CorrectParam(value.Width, unit),
                BarCodeHelper.CorrectParam(value.Height, unit));
        }
    }

    [Category("BarCode.Size"),
     LocalizedDescription("BarCode.ModuleSize"),
     DefaultValue(typeof(ModuleSize), "Standard")
    ]
    public ModuleSize ModuleSize
    {
        get
        {
            moduleSize.AttachOwner("ModuleSize", this);
            return moduleSize;
        }
        set
        {
            moduleSize = new ModuleSize(
                BarCodeHelper.CorrectParam(value.Narrow, unit),
                BarCodeHelper.CorrectParam(value.Broad, unit));
        }
    }

    [Category("BarCode.Size"),
        LocalizedDescription("BarCode.Resolution"),
       DefaultValue(typeof(Resolution), "Not Specified")
    ]
    public Resolution Resolution
    {
        get
        {
            resolution.AttachOwner("Resolution", this);
            return resolution;
        }
        // Unlike the size setters, Resolution and BarAdjust store the given object itself, without
        // correction or copying.
        set { resolution = value; }
    }

    [Category("BarCode.Size"),
     LocalizedDescription("BarCode.BarAdjust"),
     DefaultValue(typeof(BarAdjust), "Not Specified")
    ]
    public BarAdjust BarAdjust
    {
        get
        {
            barAdjust.AttachOwner("BarAdjust", this);
            return barAdjust;
        }
        set { barAdjust = value; }
    }

    [
    Category("BarCode.Size"),
    LocalizedDescription("BarCode.MinimumHeight"),
    DefaultValue(""),
    TypeConverterAttribute(typeof(StandardStringConverter))
    ]
    public string MinimumHeight
    {
        get { return minimumHeight; }
        // The string is stored only after CorrectParam has processed it for the current unit.
        set { minimumHeight = BarCodeHelper.CorrectParam(value, unit); }
    }

    [
    Category("BarCode.Message"),
    LocalizedDescription("BarCode.Message"),
    DefaultValue(true)
    ]
    public bool ShowMessage
    {
        get { return showMessage; }
        set { showMessage = value; }
    }

    [
    Category("BarCode.Message"),
    LocalizedDescription("BarCode.MessageFont"),
    DefaultValue(null)]
    public Font MessageFont
    {
        get { return messageFont; }
        set
        {
            // Assigns unless the current font already equals the new one. An equal font therefore
            // keeps the existing instance, while null or a different font replaces it.
            if ((messageFont == null) ||
                (messageFont != null && !messageFont.Equals(value)))
            {
                messageFont = value;
            }
        }
    }

    [
    Category("BarCode.Message"),
    LocalizedDescription("BarCode.MessagePosition"),
    DefaultValue(MessagePosition.Default)
    ]
    public MessagePosition MessagePosition
    {
        get { return messagePosition; }
        set { messagePosition = value; }
    }

    [
    Category("BarCode.Message"),
    LocalizedDescription(""),
    DefaultValue("")
    ]
    public string MessageValue
    {
        get { return messageValue; }
        set { messageValue = value; }
    }

    [
    Category("BarCode.Option"),
    LocalizedDescription("BarCode.PDF417"),
    DefaultValue(typeof(PDF417), "")
    ]
    public PDF417 Pdf417
    {
        get
        {
            pdf417.AttachOwner("PDF417", this);
            return pdf417;
        }
        set { pdf417 = value; }
    }

    [
    Category("BarCode.Option"),
    LocalizedDescription("BarCode.Code49"),
    DefaultValue(typeof(Code49), "")
    ]
    public Code49 Code49
    {
        get
        {
            code49.AttachOwner("Code49", this);
            return code49;
        }
        set { code49 = value; }
    }

    [
    Category("BarCode.Option"),
    LocalizedDescription("BarCode.ITF"),
    DefaultValue(typeof(ITF), "")
    ]
    public ITF Itf
    {
        get
        {
            itf.AttachOwner("ITF", this);
            return itf;
        }
        set { itf = value; }
    }

    [
    Category("BarCode.Option"),
    LocalizedDescription("BarCode.UPC"),
    DefaultValue(typeof(UPC), "")
    ]
    public UPC Upc
    {
        get
        {
            upc.AttachOwner("UPC", this);
            return upc;
        }
        set { upc = value; }
    }

    [
    Category("BarCode.Option"),
    LocalizedDescription("BarCode.QRCode"),
    DefaultValue(typeof(QRCode), "")
    ]
    public QRCode QrCode
    {
        get
        {
            qrCode.AttachOwner("QRCode", this);
            return qrCode;
        }
        set { qrCode = value; }
    }

    [
    Category("BarCode.Option"),
    LocalizedDescription("BarCode.Code39"),
    DefaultValue(typeof(Code39), "")
    ]
    public Code39 Code39
    {
        get
        {
            code39.AttachOwner("Code39", this);
            return code39;
        }
        set { code39 = value; }
    }

    /// <summary>
    /// Passed to the renderer as RightToLeft on every GetRenderer call.
    /// </summary>
    public bool NeedsRefresh
    {
        get { return needsRefresh; }
        set { needsRefresh = value; }
    }

    /// <summary>
    /// True once GetRenderer has completed at least once on this instance.
    /// </summary>
    public bool IsRendered
    {
        get { return rendered; }
    }

    /// <summary>
    /// Reads or writes the value on the cached renderer directly. It requires a renderer built by
    /// GetRenderer that no Create method has since cleared; with no cached renderer, the access
    /// throws NullReferenceException.
    /// </summary>
    public object RenderValue
    {
        get { return renderer.Value; }
        set { renderer.Value = value; }
    }

    #endregion

    /// <summary>
    /// Builds the compact form read by the string constructor: ";NN" plus a value for each field,
    /// with the leading ';' removed and the whole result Base64-encoded. Fields 00 to 03 are always
    /// written. Most others appear only when they differ from their default, and type-specific
    /// options appear only for the current barType.
    /// </summary>
    internal string ToSettingsString()
    {
        string serializeString = "";

        serializeString += ";00" + ((int)imageFormat).ToString();
        serializeString += ";01" + ((int)barType).ToString();
        serializeString += ";02" + EncodeValue(barValue);
        serializeString += ";03" + fixedLength.ToString();

        // Colors are written only when they differ from the defaults, as R*65536 + G*256 + B. For
        // example, (255,128,0) becomes 16744448. The parser restores this with shifts and drops
        // alpha.
        if (foreColor != Color.Black)
        {
            serializeString += ";05" + (foreColor.R * 65536 + foreColor.G * 256 + foreColor.B).ToString();
        }

        if (backColor != Color.White)
        {
            serializeString += ";06" + (backColor.R * 65536 + backColor.G * 256 + backColor.B).ToString();
        }

        if (rotation != Rotation.Rotation0)
        {
            serializeString += ";07" + ((int)rotation).ToString();
        }

        // With the message hidden, only the flag ";11" is written and message position, text and
        // font are omitted. Otherwise those three are written when they are not at their defaults.
        if (showMessage == false)
        {
            serializeString += ";11";
        }
        else
        {
            if (messagePosition != MessagePosition.Default)
            {
                serializeString += ";08" + ((int)messagePosition).ToString();
            }

            if (messageValue != "")
            {
                serializeString += ";09" + EncodeValue(messageValue);
            }

            if (messageFont != null)
            {
                // Font fields are joined with \x01 rather than ';' so that the outer split on ';'
                // does not break them apart.
                serializeString += ";10" + messageFont.Name + '\x01' + messageFont.Size.ToString() + '\x01'
                    + ((int)messageFont.Style).ToString();
            }
        }

        // Resolution, module size and quiet zone are written through their ToString text and read
        // back through their TypeConverters. The two forms must stay compatible.
        if (resolution.ToString() != "Not Specified")
        {
            serializeString += ";12" + resolution?.ToString();
        }

        // The comparison is with "Standard", so the default empty minimumHeight still produces a
        // ";13" field with no value.
        if (minimumHeight != "Standard")
        {
            serializeString += ";13" + minimumHeight;
        }

        if (moduleSize.ToString() != "Standard")
        {
            serializeString += ";14" + moduleSize?.ToString();
        }

        if (quiet.ToString() != "Standard")
        {
            serializeString += ";15" + quiet?.ToString();
        }

        // The options of only one barcode type reach the string, so switching types after a round
        // trip brings back default options for every other type.
        if (barType == BarType.PDF417 && pdf417.ToString() != "")
        {
            serializeString += ";16" + pdf417?.ToString();
        }

        if (barType == BarType.Code49 && code49.ToString() != "")
        {
            serializeString += ";17" + code49?.ToString();
        }

        if (barType == BarType.ITF && itf.ToString() != "")
        {
            serializeString += ";18" + itf?.ToString();
        }

        if (barType == BarType.UPC && upc.ToString() != "")
        {
            serializeString += ";19" + upc?.ToString();
        }

        if (barType == BarType.QRCode && qrCode.ToString() != "")
        {
            serializeString += ";20" + qrCode?.ToString();
        }

        if (barType == BarType.Code39 && code39.ToString() != "")
        {
            serializeString += ";21" + code39?.ToString();
        }

        if (this.licValid)
        {
            serializeString += ";221";
        }

        if (!checkDigit)
        {
            serializeString += ";230";
        }

        // Substring(1) removes the ';' that precedes field 00.
        return EncodeValue(serializeString.Substring(1));
    }

    /// <summary>
    /// Forwards option changes to the owner given at construction. Without an owner, the call does
    /// nothing.
    /// </summary>
    void IOptionSetter.SetOptionValue(string name, object value)
    {
        if (this.owner != null)
        {
            this.owner.SetOptionValue(name, value);
        }
    }

    /// <summary>
    /// Makes a shallow copy. Strings, colors and values are copied, but the size and option objects
    /// and messageFont are shared with the original. Clearing renderer makes the clone build its
    /// own renderer instead of mutating the original's.
    /// </summary>
    public object CloneSettings()
    {
        BarCodeSettings clone = (BarCodeSettings)MemberwiseClone();
        clone.renderer = null;
        return clone;
    }

    /// <summary>
    /// Writes only values that differ from their defaults, one element per value. Boolean fields
    /// are written only in their non-default state, so Deserialize treats an element's presence
    /// alone as that state. Always returns true.
    /// </summary>
    public bool Serialize(XmlTextWriter writer)
    {
        if (licValid)
            Serializer.SerializeObject(licValid, "m_LicValid", writer);
        if (!backColor.Equals(Color.White))
            Serializer.SerializeColor(backColor, "m_BackColor", writer);
        if (valueBinary != null)
            Serializer.SerializeByteArray(valueBinary, "m_ValueBinary", writer);
        if (fixedLength != -1)
            Serializer.SerializeObject(fixedLength, "m_FixLength", writer);
        if (!foreColor.Equals(Color.Black))
            Serializer.SerializeColor(foreColor, "m_ForeColor", writer);
        if (!checkDigit)
            Serializer.SerializeObject(checkDigit, "m_CheckDigit", writer);
        if (!adjustSize)
            Serializer.SerializeObject(adjustSize, "m_AdjustSize", writer);
        if (!acceptsCheckDigit)
            Serializer.SerializeObject(acceptsCheckDigit, "acceptsCheckDigit", writer);
        if (minimumHeight.Length > 0)
            Serializer.SerializeString(minimumHeight, "m_MinHeight", writer);
        if (!showMessage)
            Serializer.SerializeObject(showMessage, "m_Message", writer);
        if (messageFont != null)
            Serializer.SerializeFont(messageFont, "m_MessageFont", writer);
        if (messageValue.Length > 0)
            Serializer.SerializeString(messageValue, "m_MessageVal", writer);
        if (barType != BarType.JAN13)
            Serializer.SerializeEnum(barType, "m_Type", writer);
        if (rotation != Rotation.Rotation0)
            Serializer.SerializeEnum(rotation, "m_Rotation", writer);
        if (imageFormat != ImageFormat.Png)
            Serializer.SerializeEnum(imageFormat, "m_ImageFormat", writer);
        if (unit != Unit.Millimeter)
            Serializer.SerializeEnum(unit, "m_Unit", writer);
        if (messagePosition != MessagePosition.Default)
            Serializer.SerializeEnum(messagePosition, "m_MessagePos", writer);
        // Compound values are compared with a freshly built empty instance and written as their
        // converter text, which Deserialize parses back through ConvertText.
        if (!quiet.Equals(new Quiet("", "")))
            Serializer.SerializeString(quiet.ToString(), "m_Quiet", writer);
        if (!barSize.Equals(new BarSize("", "")))
            Serializer.SerializeString(barSize.ToString(), "m_BarSize", writer);
        if (!moduleSize.Equals(new ModuleSize("", "")))
            Serializer.SerializeString(moduleSize.ToString(), "m_ModuleSize", writer);
        if (!resolution.Equals(new Resolution("", "")))
            Serializer.SerializeString(resolution.ToString(), "m_Resolution", writer);
        if (!barAdjust.Equals(new BarAdjust("", "")))
            Serializer.SerializeString(barAdjust.ToString(), "m_BarAdjust", writer);
        if (!pdf417.Equals(new PDF417("")))
            Serializer.SerializeString(pdf417.ToString(), "m_PDF417", writer);
        if (!qrCode.Equals(new QRCode("")))
            Serializer.SerializeString(qrCode.ToString(), "m_QRCode", writer);
        if (!upc.Equals(new UPC("")))
            Serializer.SerializeString(upc.ToString(), "m_UPC", writer);
        if (!itf.Equals(new ITF("")))
            Serializer.SerializeString(itf.ToString(), "m_ITF", writer);
        if (!code39.Equals(new Code39("")))
            Serializer.SerializeString(code39.ToString(), "m_Code39", writer);
        if (!code49.Equals(new Code49("")))
            Serializer.SerializeString(code49.ToString(), "m_Code49", writer);
        return true;
    }

    /// <summary>
    /// Advances the reader one node and reports whether it landed on text. When it did not, the
    /// caller sets readNext false so the node just read is examined by the main loop rather than
    /// skipped.
    /// </summary>
    private static bool ReadTextNode(XmlNodeReader reader)
    {
        return reader.Read() && reader.NodeType == XmlNodeType.Text;
    }

    /// <summary>
    /// Parses text with T's registered TypeConverter. A null result makes the caller keep its
    /// current value.
    /// </summary>
    private static T ConvertText<T>(string text) where T : class
    {
        return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFrom(text);
    }

    /// <summary>
    /// Reads the elements written by Serialize and assigns only the fields whose elements appear,
    /// so absent elements keep their current values. Unknown element names are skipped. The loop
    /// does not stop at a closing tag; it runs until the reader has no more nodes. Always returns
    /// true.
    /// </summary>
    public bool Deserialize(XmlNodeReader reader)
    {
        // An empty element holds no children, so every field keeps its current value.
        if (reader.IsEmptyElement)
            return true;

        // readNext is false when the previous branch already moved the reader onto an unprocessed
        // node. The next pass then inspects that node instead of calling Read again.
        bool readNext = true;
        while (true)
        {
            if (readNext)
            {
                if (!reader.Read())
                    break;
            }
            else
            {
                readNext = true;
            }

            // Text, whitespace and end tags are passed over. Values are read by the element
            // branches that follow.
            if (reader.NodeType != XmlNodeType.Element)
                continue;

            string name = reader.Name;
            // The boolean elements carry only their non-default state, so presence alone sets the
            // flag and their text is never read.
            if (name.Equals("m_LicValid"))
            {
                licValid = true;
            }
            else if (name.Equals("acceptsCheckDigit"))
            {
                acceptsCheckDigit = false;
            }
            else if (name.Equals("m_BackColor"))
            {
                // The color text is parsed by the Serializer helper. If the element had no text
                // node, the node that was read instead is handed back to the loop.
                if (ReadTextNode(reader))
                    backColor = Serializer.DeserializeColorValue(reader.Value);
                else
                    readNext = false;
            }
            else if (name.Equals("m_ValueBinary"))
            {
                // The Serializer helpers for bytes, fonts and strings advance past the element
                // themselves, so the loop must not read another node before checking the current
                // one.
                valueBinary = Serializer.DeserializeByteArray(reader);
                readNext = false;
            }
            else if (name.Equals("m_FixLength"))
            {
                if (ReadTextNode(reader))
                {
                    int parsed;
                    // Text that is not a valid integer is ignored and fixedLength keeps its value.
                    if (int.TryParse(reader.Value, out parsed))
                        fixedLength = parsed;
                }
                else
                {
                    readNext = false;
                }
            }
            else if (name.Equals("m_ForeColor"))
            {
                if (ReadTextNode(reader))
                    foreColor = Serializer.DeserializeColorValue(reader.Value);
                else
                    readNext = false;
            }
            else if (name.Equals("m_CheckDigit"))
            {
                checkDigit = false;
            }
            else if (name.Equals("m_AdjustSize"))
            {
                adjustSize = false;
            }
            else if (name.Equals("m_MinHeight"))
            {
                if (ReadTextNode(reader))
                    minimumHeight = reader.Value;
                else
                    readNext = false;
            }
            else if (name.Equals("m_Message"))
            {
                showMessage = false;
            }
            else if (name.Equals("m_MessageFont"))
            {
                messageFont = Serializer.DeserializeFont(Serializer.ExtractNode(reader));
                readNext = false;
            }
            else if (name.Equals("m_MessageVal"))
            {
                messageValue = Serializer.DeserializeString(reader);
                readNext = false;
            }
            else if (name.Equals("m_Type"))
            {
                if (ReadTextNode(reader))
                    barType = (BarType)Serializer.DeserializeEnumValue(reader.Value, typeof(BarType));
                else
                    readNext = false;
            }
            else if (name.Equals("m_Rotation"))
            {
                if (ReadTextNode(reader))
                    rotation = (Rotation)Serializer.DeserializeEnumValue(reader.Value, typeof(Rotation));
                else
                    readNext = false;
            }
            else if (name.Equals("m_ImageFormat"))
            {
                if (ReadTextNode(reader))
                    imageFormat = (ImageFormat)Serializer.DeserializeEnumValue(reader.Value, typeof(ImageFormat));
                else
                    readNext = false;
            }
            else if (name.Equals("m_Unit"))
            {
                if (ReadTextNode(reader))
                    unit = (Unit)Serializer.DeserializeEnumValue(reader.Value, typeof(Unit));
                else
                    readNext = false;
            }
            else if (name.Equals("m_MessagePos"))
            {
                if (ReadTextNode(reader))
                    messagePosition = (MessagePosition)Serializer.DeserializeEnumValue(reader.Value, typeof(MessagePosition));
                else
                    readNext = false;
            }
            else if (name.Equals("m_Quiet"))
            {
                if (ReadTextNode(reader))
                {
                    // Converter text that yields null leaves the current object in place. The same
                    // applies to every compound element below.
                    Quiet converted = ConvertText<Quiet>(reader.Value);
                    if (converted != null)
                        quiet = converted;
                }
                else
                {
                    readNext = false;
                }
            }
            else if (name.Equals("m_BarSize"))
            {
                if (ReadTextNode(reader))
                {
                    BarSize converted = ConvertText<BarSize>(reader.Value);
                    if (converted != null)
                        barSize = converted;
                }
                else
                {
                    readNext = false;
                }
            }
            else if (name.Equals("m_ModuleSize"))
            {
                if (ReadTextNode(reader))
                {
                    ModuleSize converted = ConvertText<ModuleSize>(reader.Value);
                    if (converted != null)
                        moduleSize = converted;
                }
                else
                {
                    readNext = false;
                }
            }
            else if (name.Equals("m_Resolution"))
            {
                if (ReadTextNode(reader))
                {
                    Resolution converted = ConvertText<Resolution>(reader.Value);
                    if (converted != null)
                        resolution = converted;
                }
                else
                {
                    readNext = false;
                }
            }
            else if (name.Equals("m_BarAdjust"))
            {
                if (ReadTextNode(reader))
                {
                    BarAdjust converted = ConvertText<BarAdjust>(reader.Value);
                    if (converted != null)
                        barAdjust = converted;
                }
                else
                {
                    readNext = false;
                }
            }
            else if (name.Equals("m_PDF417"))
            {
                if (ReadTextNode(reader))
                {
                    PDF417 converted = ConvertText<PDF417>(reader.Value);
                    if (converted != null)
                        pdf417 = converted;
                }
                else
                {
                    readNext = false;
                }
            }
            else if (name.Equals("m_QRCode"))
            {
                if (ReadTextNode(reader))
                {
                    QRCode converted = ConvertText<QRCode>(reader.Value);
                    if (converted != null)
                        qrCode = converted;
                }
                else
                {
                    readNext = false;
                }
            }
            else if (name.Equals("m_UPC"))
            {
                if (ReadTextNode(reader))
                {
                    UPC converted = ConvertText<UPC>(reader.Value);
                    if (converted != null)
                        upc = converted;
                }
                else
                {
                    readNext = false;
                }
            }
            else if (name.Equals("m_ITF"))
            {
                if (ReadTextNode(reader))
                {
                    ITF converted = ConvertText<ITF>(reader.Value);
                    if (converted != null)
                        itf = converted;
                }
                else
                {
                    readNext = false;
                }
            }
            else if (name.Equals("m_Code39"))
            {
                if (ReadTextNode(reader))
                {
                    Code39 converted = ConvertText<Code39>(reader.Value);
                    if (converted != null)
                        code39 = converted;
                }
                else
                {
                    readNext = false;
                }
            }
            else if (name.Equals("m_Code49"))
            {
                if (ReadTextNode(reader))
                {
                    Code49 converted = ConvertText<Code49>(reader.Value);
                    if (converted != null)
                        code49 = converted;
                }
                else
                {
                    readNext = false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Property-grid editor that opens BarCodeTypeListBox as a drop-down to choose the barcode type
    /// of a BarCodeCellType.
    /// </summary>
    internal class BarCodeDropDownEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Without a context instance, the base editor style is used and no drop-down is
            // offered.
            if (context == null || context.Instance == null)
                return base.GetEditStyle(context);

            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Shows the list for the cell's settings and returns the chosen type object. If no editor
        /// service or settings are available, the incoming value is returned unchanged.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService svc = null;
            BarCodeCellType cell = null;
            BarCodeSettings bc = null;

            if (context != null && context.Instance != null && provider != null)
            {
                svc = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
                cell = context.Instance as BarCodeCellType;
                // The list box gets the cell's BarCode settings, which it clones in order to draw
                // previews using the current value.
                bc = cell.BarCode;
            }

            if (svc != null && bc != null)
            {
                BarCodeTypeListBox valUI = new BarCodeTypeListBox(value, svc, bc);
                svc.DropDownControl(valUI);
                // The list box reports whichever type was selected last, or the original value if
                // the selection did not change.
                value = valUI.SelectedBarCodeType;

                // set default for PostNet
                if (value is PostNet && bc.FixedLength != 5 && bc.FixedLength != 10 && bc.FixedLength != 12)
                {
                    // After PostNet is picked, a FixedLength other than 5, 10 or 12 is replaced
                    // with 12. Those three lengths are left as they were.
                    bc.FixedLength = 12;
                }
            }

            return value;
        }
    }

    /// <summary>
    /// Owner-drawn drop-down listing the 14 barcode types, each with a rendered preview image and
    /// its name. The current type is shown in blue, and the item under the mouse is highlighted.
    /// </summary>
    internal class BarCodeTypeListBox : ListBox
    {
        #region Data Members

        /// <summary>
        /// Maps each BarType name to its preview image. Item text is used as the key while drawing,
        /// so item strings must match the enum names.
        /// </summary>
        private Hashtable _ValueTable = new Hashtable();
        /// <summary>
        /// Index of the item under the mouse, or -1 before the first move. Drawing compares against
        /// it to choose the highlighted style.
        /// </summary>
        private int _HoverIndex = -1;
        private BarCodeType _BarType;
        private IWindowsFormsEditorService _EditorService;
        private BarCodeSettings _BarCode;
        private string _OriginalValue = string.Empty;

        #endregion

        #region Construction

        /**
         * Construction.
         */
        public BarCodeTypeListBox(object value,
            IWindowsFormsEditorService editorService, BarCodeSettings barcode)
        {
            InitializeComponent();

            if (value != null && value is BarCodeType)
            {
                _BarType = (BarCodeType)value;
            }

            _EditorService = editorService;
            // Works on a copy so that building previews cannot change the caller's settings.
            _BarCode = (BarCodeSettings)barcode.CloneSettings();

            // Images are built before items are added, so every item has an image by the time it
            // is drawn.
            GenerateBarCodeTable();

            //
            // Create the items in the list box.
            //
            this.Items.AddRange(new object[] {
                "Code39",
                "Code49",
                "Code93",
                "Code128",
                "JAN8",
                "JAN13",
                "EAN128",
                "ITF",
                "PostNet",
                "UPC",
                "NW7",
                "JapanesePostal",
                "PDF417",
                "QRCode"});

            // The incoming type's ToString text is what selects the matching item and marks it as
            // original. A type whose text matches no item name leaves nothing selected.
            _OriginalValue = _BarType.ToString();
            Select(_OriginalValue);
        }

        /** Destructor. */
        ~BarCodeTypeListBox()
        {
            Dispose(false);
        }

        #endregion

        #region Initializer

        /// <summary>
        /// Selects the item whose text equals the given name. If several matched, the last match
        /// would win.
        /// </summary>
        private void Select(string barType)
        {
            for (int i = 0; i < this.Items.Count; i++)
            {
                if (barType.Equals(this.Items[i]))
                {
                    this.SelectedIndex = i;
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Starts as the type passed in, and is replaced with a new instance of the chosen type
        /// when the selection changes.
        /// </summary>
        internal BarCodeType SelectedBarCodeType
        {
            get { return _BarType; }
        }

        #endregion

        #region GenerateBarCodeTable

        /**
         * Generate the table of barcode images .
         */
        private void GenerateBarCodeTable()
        {
            // Renders one preview for each BarType value, using a fresh settings object with only
            // the value and type set.
            if (_BarCode != null)
            {
                foreach (BarType t in Enum.GetValues(typeof(BarType)))
                {
                    BarCodeSettings bc = new BarCodeSettings();
                    bc.Value = _BarCode.Value;
                    bc.Type = t;
                    // Turning AdjustSize off keeps the size fields from overriding the renderer's
                    // own layout.
                    bc.AdjustSize = false;

                    Image img = null;
                    // A render that throws, or gives a null or zero-sized image, is treated as a
                    // failure. The preview is then drawn from entirely default settings, whose
                    // default value replaces the user's value.
                    try
                    {
                        img = bc.GetRenderer().RenderMetafile(true);
                        if (img == null || img.Width <= 0 || img.Height <= 0)
                        {
                            throw new Exception();
                        }
                    }
                    catch
                    {
                        bc = new BarCodeSettings();
                        bc.Type = t;
                        img = bc.GetRenderer().RenderMetafile(true);
                    }

                    // Keys are BarType names from Enum.GetValues. Each key appears once, so
                    // Hashtable.Add does not meet a duplicate.
                    _ValueTable.Add(t.ToString(), img);
                }
            }
        }

        #endregion

        #region Event handlers

        #region Initialize

        /**
         * Component initialization. 
         * Generate the events processing method.
         */
        private void InitializeComponent()
        {
            // Add event handlers.
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(_ValueUIMouseMove);
            this.DrawItem += new System.Windows.Forms.DrawItemEventHandler(_ValueUIDrawItem);
            this.SelectedIndexChanged += new System.EventHandler(_ValueUISelectedIndexChanged);

            // Basic settings.
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Size = new System.Drawing.Size(220, 314);
            this.DrawMode = DrawMode.OwnerDrawFixed;
            this.ItemHeight = 62;
        }

        #endregion

        #region Functional Logic

        /**
         * Judge if mouse on a item in the list box. Draw a border according to it.
         */
        private void _ValueUIMouseMove(Object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Hand;

            int oldHoverIndex = _HoverIndex;
            int newHoverIndex;

            // Computes the item under the mouse from the 62-pixel item height, ignoring a 2-pixel
            // top offset, plus the scroll offset. For example, Y=130 with TopIndex 0 gives
            // floor(128/62)=2, the third item, Code93.
            newHoverIndex = (int)System.Math.Floor((double)(e.Y - 2) / 62);
            newHoverIndex += this.TopIndex;
            if (newHoverIndex != oldHoverIndex)
            {
                // Only indexes 0 to 13, the 14 items, have rectangles to repaint. Both the old and
                // the new item are invalidated so that only those two redraw.
                if (oldHoverIndex >= 0 && oldHoverIndex <= 13)
                {
                    this.Invalidate(this.GetItemRectangle(oldHoverIndex));
                }
                if (newHoverIndex >= 0 && newHoverIndex <= 13)
                {
                    this.Invalidate(this.GetItemRectangle(newHoverIndex));
                }
                _HoverIndex = newHoverIndex;
            }
        }

        /**
         * Mouse be clicked on a item, then change the value in the UI.
         */
        private void _ValueUISelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Any selection change, including one made by code, replaces the chosen type and
            // closes the drop-down.
            if (_EditorService != null)
            {
                // The case order must match the order of the item strings added in the
                // constructor.
                switch (this.SelectedIndex)
                {
                    case 0:
                        _BarType = new Code39();
                        _EditorService.CloseDropDown();
                        break;
                    case 1:
                        _BarType = new Code49();
                        _EditorService.CloseDropDown();
                        break;
                    case 2:
                        _BarType = new Code93();
                        _EditorService.CloseDropDown();
                        break;
                    case 3:
                        _BarType = new Code128();
                        _EditorService.CloseDropDown();
                        break;
                    case 4:
                        _BarType = new JAN8();
                        _EditorService.CloseDropDown();
                        break;
                    case 5:
                        _BarType = new JAN13();
                        _EditorService.CloseDropDown();
                        break;
                    case 6:
                        _BarType = new EAN128();
                        _EditorService.CloseDropDown();
                        break;
                    case 7:
                       _BarType = new ITF();
                        _EditorService.CloseDropDown();
                        break;
                    case 8:
                        _BarType = new PostNet();
                        _EditorService.CloseDropDown();
                        break;
                    case 9:
                        _BarType = new UPC();
                        _EditorService.CloseDropDown();
                        break;
                    case 10:
                        _BarType = new NW7();
                        _EditorService.CloseDropDown();
                        break;
                    case 11:
                        _BarType = new JapanesePostal();
                        _EditorService.CloseDropDown();
                        break;
                    case 12:
                        _BarType = new PDF417();
                        _EditorService.CloseDropDown();
                        break;
                    case 13:
                        _BarType = new QRCode();
                        _EditorService.CloseDropDown();
                        break;
                    default:
                        _EditorService.CloseDropDown();
                        break;
                }
            }
        }

        private void _ValueUIDrawItem(Object sender, System.Windows.Forms.DrawItemEventArgs e)
        {
            if (_ValueTable != null)
            {
                // The image is looked up by item text, which relies on the item strings matching
                // the keys built in GenerateBarCodeTable.
                String name = (String)this.Items[e.Index];
                Image image = _ValueTable[name] as Image;

                Graphics g = e.Graphics;
                int padding = 5;
                int padding2 = 4;

                // The hovered item gets a light-blue fill with a highlight border, and its image
                // is drawn slightly inset.
                if (e.Index == _HoverIndex)
                {
                    //
                    // Draw the highlight hover rectangle.
                    //
                    Rectangle r = e.Bounds;
                    r.Inflate(-1, -1);
                    using (Brush backBrush = new SolidBrush(
                             Color.FromArgb(193, 210, 238)))
                    {
                        g.FillRectangle(backBrush, r);
                    }
                    using (Pen borderPen = new Pen(SystemBrushes.Highlight))
                    {
                        g.DrawRectangle(borderPen, r);
                    }

                    // The image area is 110 pixels wide and 62 high less 5 pixels of padding on
                    // each side, giving 100 by 52. The inner area is shifted 4 pixels and shrunk
                    // by 2.
                    Rectangle imageArea = new Rectangle(e.Bounds.X + padding,
                        e.Bounds.Y + padding, 110 - 2 * padding, 62 - 2 * padding);
                    Rectangle imageArea2 = new Rectangle(
                            imageArea.X + padding2, imageArea.Y + padding2,
                            imageArea.Width - 2, imageArea.Height - 2);
                    g.DrawImage(image, imageArea2);
                }
                else
                {
                    //
                    // Draw the picture with gray rectangle.
                    //
                    Rectangle imageArea = new Rectangle(e.Bounds.X + padding,
                        e.Bounds.Y + padding, 110 - 2 * padding, 62 - 2 * padding);
                    // For items that are not hovered, a dark rectangle is drawn offset by 4 pixels
                    // and the image is drawn over it at the unshifted position, which leaves a
                    // shadow at the lower right.
                    Rectangle round = new Rectangle(imageArea.X + padding2,
                        imageArea.Y + padding2, imageArea.Width - 2, imageArea.Height - 2);
                    g.FillRectangle(SystemBrushes.ControlDark, round);
                    g.DrawImage(image, imageArea);
                }

                // The name starts 115 pixels from the item's left edge, to the right of the image.
                // The type that was current when the list opened is drawn in blue, all others in
                // black.
                if (name.Equals(_OriginalValue))
                {
                    // Draw the text message of the original type.
                    StringFormat strfmt2 = new StringFormat();
                    strfmt2.LineAlignment = StringAlignment.Center;
                    strfmt2.Alignment = StringAlignment.Near;
                    g.DrawString(name, Font, Brushes.Blue,
                        new Rectangle(e.Bounds.X + 115, e.Bounds.Y, 105, 60),
                        strfmt2);
                }
                else
                {
                    // Draw the text message of this listing.
                    StringFormat strfmt = new StringFormat();
                    strfmt.LineAlignment = StringAlignment.Center;
                    strfmt.Alignment = StringAlignment.Near;
                    g.DrawString(name, Font, Brushes.Black,
                        new Rectangle(e.Bounds.X + 115, e.Bounds.Y, 105, 60),
                        strfmt);
                }
            }
        }

        #endregion

        #region Release Resources

        // Release the resources if needed.
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The preview images were created by this list, so it disposes them together with
                // itself.
                foreach (Image img in _ValueTable.Values)
                {
                    img.Dispose();
                }
                GC.SuppressFinalize(this);
            }

            base.Dispose(disposing);
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// In-cell editor that shows a live barcode preview above a text box. Text changes are stripped
    /// of a trailing check digit into PendingValue, and the preview is re-rendered from a private,
    /// pixel-based copy of the cell's settings. Rendering failures raise UserError.
    /// </summary>
    internal class BarCodeValueEditor : UserControl
    {
        private BarCodeValueTextBox textBoxEditor;
        private PictureBox pictureBoxBarCode;
        private Image m_BarcodeImage;
        private Image m_ErrorMessage;
        private Appearance m_Appearance;
        private BarCodeSettings m_BarCode;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Scales the text box font and the error-message font when it is not 1.
        /// </summary>
        private float m_fZoomFactor = 1.0f;

        #region Release Resources

        /// <summary>
        /// Releases the designer container and both images this control created.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (m_BarcodeImage != null)
                {
                    m_BarcodeImage.Dispose();
                }
                if (m_ErrorMessage != null)
                {
                    m_ErrorMessage.Dispose();
                }
                GC.SuppressFinalize(this);
            }

            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Lays out the preview picture box above a one-line text box, and hooks text, focus and
        /// key events. ApplySettings and OnSizeChanged later re-place both controls from the
        /// control's height.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBoxEditor = new BarCodeValueTextBox();
            this.pictureBoxBarCode = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBarCode)).BeginInit();
            this.SuspendLayout();
            // 
            // textBoxEditor
            // 
            this.textBoxEditor.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxEditor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxEditor.Location = new System.Drawing.Point(1, 126);
            this.textBoxEditor.Name = "textBoxEditor";
            this.textBoxEditor.Size = new System.Drawing.Size(149, 20);
            this.textBoxEditor.TabIndex = 0;
            this.textBoxEditor.TextChanged += new System.EventHandler(textBoxEditor_TextChanged);
            this.textBoxEditor.GotFocus += new System.EventHandler(textBoxEditor_GotFocus);
            this.textBoxEditor.KeyDown += new KeyEventHandler(textBoxEditor_KeyDown);
            // 
            // pictureBoxBarCode
            // 
            this.pictureBoxBarCode.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right;
            this.pictureBoxBarCode.Location = new System.Drawing.Point(1, 2);
            this.pictureBoxBarCode.Name = "pictureBoxBarCode";
            this.pictureBoxBarCode.Size = new System.Drawing.Size(149, 120);
            this.pictureBoxBarCode.TabIndex = 1;
            this.pictureBoxBarCode.TabStop = false;
            // 
            // BarCodeValueEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.pictureBoxBarCode);
            this.Controls.Add(this.textBoxEditor);
            this.Name = "BarCodeValueEditor";
            this.Size = new System.Drawing.Size(151, 146);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBarCode)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private bool m_bAcceptsCheckDigit = true;

        /// <summary>
        /// The text box content with any check digit removed. UpdateBarCodeBitmap renders this
        /// value.
        /// </summary>
        public string PendingValue = string.Empty;
        /// <summary>
        /// The editor takes its settings and appearance at construction. ApplySettings can later
        /// apply new ones to the same control.
        /// </summary>
        internal BarCodeValueEditor(BarCodeSettings barcode, Appearance appear, float zoomFactor)
        {
            InitializeComponent();
            ApplySettings(barcode, appear, zoomFactor);
        }


        /// <summary>
        /// The finalizer only calls Dispose(false), which skips the managed image and container
        /// cleanup.
        /// </summary>
        ~BarCodeValueEditor()
        {
            Dispose(false);
        }


        /// <summary>
        /// Copies the appearance into the control and prepares a private copy of the barcode
        /// settings, in pixel units and sized to the picture box. The original settings object is
        /// never written to.
        /// </summary>
        internal void ApplySettings(BarCodeSettings barcode, Appearance appear, float zoomFactor)
        {
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // The control stays hidden until OnSizeChanged first runs.
            this.Visible = false;
            m_fZoomFactor = zoomFactor;
            m_Appearance = appear;
            this.BackColor = appear.BackColor;
            this.pictureBoxBarCode.BackColor = appear.BackColor;
            m_bAcceptsCheckDigit = barcode.AcceptsCheckDigit;
            Font font = appear.Font;
            // FontScaler produces the zoomed font. At zoom 1 the appearance font is used as is.
            if (zoomFactor != 1.0f)
                font = FontScaler.Scale(appear.Font, zoomFactor);
            this.textBoxEditor.Font = font;
            this.textBoxEditor.BackColor = appear.BackColor;
            this.textBoxEditor.ForeColor = appear.ForeColor;

            // Places the text box at the bottom and gives the picture box the space above it, less
            // 2 pixels. For example, a height of 146 with a 20-pixel text box gives h=126 and a
            // 124-pixel picture box. h never drops below 2.
            int h = ((this.Height - this.textBoxEditor.Height) >= 2) ? (this.Height - this.textBoxEditor.Height) : 2;
            this.textBoxEditor.Location = new Point(this.textBoxEditor.Location.X, h);
            this.pictureBoxBarCode.Height = h - 2;
            this.pictureBoxBarCode.BackgroundImageLayout = ImageLayout.Center;
            this.m_BarCode = (BarCodeSettings)barcode.CloneSettings();
            // Fresh size objects are required because setting Unit below rewrites BarSize,
            // ModuleSize and Quiet in place. With the shared instances from the shallow clone, the
            // original cell's settings would change too.
            this.m_BarCode.barSize = new BarSize(this.m_BarCode.barSize.Width, this.m_BarCode.barSize.Height);
            this.m_BarCode.moduleSize = new ModuleSize(this.m_BarCode.moduleSize.Narrow, this.m_BarCode.moduleSize.Broad);
            this.m_BarCode.quiet = new Quiet(this.m_BarCode.quiet.Left, this.m_BarCode.quiet.Right);
            this.m_BarCode.AdjustSize = true;
            this.m_BarCode.MessageFont = font;
            // Pixel units let BarSize be set directly from the picture box dimensions on the next
            // line.
            this.m_BarCode.Unit = Unit.Pixel;
            this.m_BarCode.BackColor = appear.BackColor;
            this.m_BarCode.ForeColor = appear.ForeColor;
            this.m_BarCode.BarSize =
                new BarSize(
                this.pictureBoxBarCode.Width,
                this.pictureBoxBarCode.Height);
            // Cloning again leaves a copy with no cached renderer, sitting on top of the objects
            // prepared above.
            this.m_BarCode = (BarCodeSettings)this.m_BarCode.CloneSettings();
        }

        internal TextBox EditBox
        {
            get { return this.textBoxEditor; }
        }

        /// <summary>
        /// Adds a one-pixel white frame around the control.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            e.Graphics.DrawRectangle(Pens.White,
                new Rectangle(0, 0, this.Width - 1, this.Height - 1));
        }

        /// <summary>
        /// Draws a bitmap of roughly the picture area: a red-bordered box crossed by two diagonals,
        /// with the localized error message centered when it fits. The previous bitmap is disposed
        /// first.
        /// </summary>
        private void GetErrorMessageBitmap()
        {
            if (m_ErrorMessage != null)
            {
                m_ErrorMessage.Dispose();
            }

            // Width and height are clamped to at least 2 and 4 pixels, so the Bitmap constructor
            // never receives zero or a negative size.
            int width = ((this.Width - 4) > 2) ? (this.Width - 4) : 2;

            int height = ((this.Height - this.textBoxEditor.Height - 3) > 4) ? 
                (this.Height - this.textBoxEditor.Height - 3) : 4;

            m_ErrorMessage = new Bitmap(width, height);
            Graphics g = Graphics.FromImage(m_ErrorMessage);

            Rectangle rc = new Rectangle(0, 0, m_ErrorMessage.Width, m_ErrorMessage.Height);

            using (Brush backBrush = new SolidBrush(m_Appearance.BackColor))
            {
                g.FillRectangle(backBrush, rc);
            }

            using (Pen borderPen = new Pen(Brushes.Red, 1.0f))
            {
                Rectangle rcOuter = new Rectangle(
                    rc.X, rc.Y, rc.Width - 1, rc.Height - 1);
                g.DrawLine(borderPen, new Point(rcOuter.X, rcOuter.Y),
                    new Point(rcOuter.Right, rcOuter.Bottom));
                g.DrawLine(borderPen, new Point(rcOuter.Left, rcOuter.Bottom),
                    new Point(rcOuter.Right, rcOuter.Top));
                g.DrawRectangle(borderPen, rcOuter);
            }

            Font font = m_Appearance.Font;
            // Scales the font by the zoom factor so the message matches the zoomed text box.
            if (m_fZoomFactor != 1.0f)
            {
                float size = font.Size * m_fZoomFactor;
                font = new Font(font.FontFamily, size, font.Style);
            }

            string errorMessage = SpreadResources.ResourceStrings2.GetString("BarCodeCellType.ValueErrorMsg");
            SizeF sz = g.MeasureString(errorMessage, font);
            // The message is drawn only when it fits strictly inside the bitmap. Otherwise only
            // the crossed box remains.
            if (rc.Width > sz.Width && rc.Height > sz.Height)
            {
                RectangleF rcf = new RectangleF(
                    rc.X + (rc.Width - sz.Width) / 2,
                    rc.Y + (rc.Height - sz.Height) / 2,
                    sz.Width,
                    sz.Height);

                using (Brush backBrush = new SolidBrush(m_Appearance.BackColor))
                {
                    g.FillRectangle(backBrush, rcf);
                }

                using (Brush foreBrush = new SolidBrush(m_Appearance.ForeColor))
                {
                    g.DrawString(errorMessage, font, foreBrush, rcf);
                }
            }

            g.Dispose();
        }

        /// <summary>
        /// Renders PendingValue at the current picture box size into m_BarcodeImage. It returns
        /// false, with m_BarcodeImage left null, when rendering fails twice. A failure with a
        /// non-empty value also raises UserError with the localized message; an empty value fails
        /// silently.
        /// </summary>
        private bool UpdateBarCodeBitmap()
        {
            bool result = true;

            if (m_BarcodeImage != null)
            {
                m_BarcodeImage.Dispose();
            }

            m_BarcodeImage = null;

            this.m_BarCode.BarSize =
                new BarSize(
                this.pictureBoxBarCode.Width,
                this.pictureBoxBarCode.Height);

            // The value and renderer are reset together, because a cached renderer would keep the
            // previous value.
            this.m_BarCode.Value = this.PendingValue;
            this.m_BarCode.renderer = null;
            try
            {
                m_BarcodeImage = this.m_BarCode.CreateImage();
            }
            catch
            {
                // The second attempt renders from a fresh clone with no cached renderer. It uses
                // the same options and value.
                try
                {
                    this.m_BarCode = (BarCodeSettings)this.m_BarCode.CloneSettings();
                    m_BarcodeImage = this.m_BarCode.CreateImage();
                }
                catch
                {
                    if (!string.IsNullOrEmpty(this.m_BarCode.Value))
                    {
                        string errorMessage = SpreadResources.ResourceStrings2.GetString("BarCodeCellType.ValueErrorMsg");
                        UserErrorEventArgs errorArgs = new UserErrorEventArgs(UserErrorCode.DataNotAllowed, errorMessage);
                        OnUserError(errorArgs);
                    }
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Rebuilds the preview only while the text box has focus, so changes made while it is not
        /// focused leave the old picture until the next focus or size change.
        /// </summary>
        private void RefreshBitmap()
        {
            if (this.textBoxEditor.Focused == false)
            {
                return;
            }

            // After a failure, m_BarcodeImage is null, so the branch below clears both images and
            // the preview goes blank.
            if (UpdateBarCodeBitmap() == false)
            {
                m_ErrorMessage = null;
            }

            // A successful image is shown as the background, which ApplySettings centers. The
            // foreground Image is cleared so the two never overlap.
            if (m_BarcodeImage != null)
            {
                this.pictureBoxBarCode.BackgroundImage = m_BarcodeImage;
                this.pictureBoxBarCode.Image = null;
            }
            else
            {
                this.pictureBoxBarCode.BackgroundImage = null;
                this.pictureBoxBarCode.Image = m_ErrorMessage;
            }

        }

        /// <summary>
        /// The control's text is the text box's text. Setting it raises TextChanged, which
        /// refreshes the preview.
        /// </summary>
        public override string Text
        {
            get { return this.textBoxEditor.Text; }
            set { this.textBoxEditor.Text = value; }
        }

        /// <summary>
        /// Goes through the nested text box's ReadOnly field, which hides TextBox.ReadOnly. It
        /// controls clipboard-key handling rather than the standard read-only behavior.
        /// </summary>
        public bool ReadOnly
        {
            get { return this.textBoxEditor.ReadOnly; }
            set { this.textBoxEditor.ReadOnly = value; }
        }

        /// <summary>
        /// Forwards to the nested text box, where disabling swaps in an empty context menu.
        /// </summary>
        public bool UseContextMenu
        {
            get { return this.textBoxEditor.ContextMenuEnabled; }
            set { this.textBoxEditor.ContextMenuEnabled = value; }
        }

        /// <summary>
        /// Updates PendingValue, refreshes the preview unless the text starts with '=', then raises
        /// this control's own TextChanged so listeners see the edit.
        /// </summary>
        private void textBoxEditor_TextChanged(object sender, EventArgs e)
        {
            // StripCheckDigit uses the private settings copy. With AcceptsCheckDigit false on that
            // copy, the text is passed through unchanged.
            this.PendingValue = this.m_BarCode.StripCheckDigit(this.textBoxEditor.Text);

            // Text beginning with '=' is not rendered as a barcode value.
            if (this.Text != null && this.Text.StartsWith("=") == false /* Formula */)
            {
                RefreshBitmap();
            }

            this.OnTextChanged(EventArgs.Empty);
        }

        private void textBoxEditor_GotFocus(object sender, EventArgs e)
        {
            if (this.Text != null && this.Text.StartsWith("=") == false /* Formula */)
            {
                RefreshBitmap();
            }
        }

        /// <summary>
        /// Ctrl+A selects all of the text.
        /// </summary>
        void textBoxEditor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.A)
            {
                this.textBoxEditor.Select(0, this.textBoxEditor.Text.Length);
            }
        }          

        /// <summary>
        /// Re-places the text box and picture box for the new height using the same formula as
        /// ApplySettings, re-renders at the new size, and makes the control visible the first time.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            int h = ((this.Height - this.textBoxEditor.Height) >= 2) ? (this.Height - this.textBoxEditor.Height) : 2;
            this.textBoxEditor.Location = new Point(this.textBoxEditor.Location.X, h);
            this.pictureBoxBarCode.Height = h - 2;

            RefreshBitmap();

            // ApplySettings hides the control, so a size change is what reveals it.
            if (this.Visible == false)
            {
                this.Visible = true;
            }
        }

        #region UserError event handling

        /// <summary>
        /// Raised by UpdateBarCodeBitmap when a non-empty value cannot be rendered.
        /// </summary>
        public event UserErrorEventHandler UserError;

        public virtual void OnUserError(UserErrorEventArgs e)
        {
            if (UserError != null)
            {
                UserError(this, e);
            }
        }

        #endregion

        /// <summary>
        /// Text box whose context menu can be suppressed and whose clipboard keys can be blocked.
        /// </summary>
        private class BarCodeValueTextBox : TextBox
        {
            public BarCodeValueTextBox()
            {
                this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            }

            private ContextMenuStrip _ContextMenu;
            /// <summary>
            /// Hides TextBox.ReadOnly with a plain field. It is read only by PreProcessMessage and
            /// does not make the base text box read-only.
            /// </summary>
            public new bool ReadOnly = true;
            private bool _AcceptsCheckDigit = true;

            /// <summary>
            /// Backed by _AcceptsCheckDigit. When disabled, the base text box gets an empty menu;
            /// when re-enabled, it gets back any menu assigned earlier.
            /// </summary>
            public bool ContextMenuEnabled
            {
                get
                {
                    return _AcceptsCheckDigit;
                }
                set
                {
                    if (_AcceptsCheckDigit != value)
                    {
                        _AcceptsCheckDigit = value;
                        if (!_AcceptsCheckDigit)
                        {
                            // An empty strip replaces the menu, which leaves the base text box
                            // showing no menu items.
                            base.ContextMenuStrip = new ContextMenuStrip();
                        }
                        else
                        {
                            if (this._ContextMenu != null)
                                base.ContextMenuStrip = this._ContextMenu;
                        }
                    }
                }
            }

            /// <summary>
            /// The getter returns the assigned menu even while the base text box shows an empty
            /// one. The setter stores the menu and applies it only when menus are enabled.
            /// </summary>
            public override System.Windows.Forms.ContextMenuStrip ContextMenuStrip
            {
                get
                {
                    return _ContextMenu;
                }
                set
                {
                    _ContextMenu = value;
                    if (!_AcceptsCheckDigit)
                    {

                        base.ContextMenuStrip = new ContextMenuStrip();
                    }
                    else
                    {
                        base.ContextMenuStrip = _ContextMenu;
                    }


                }
            }
            /// <summary>
            /// Filters keys before normal processing. Returning true marks a message as handled, so
            /// it goes no further.
            /// </summary>
            public override bool PreProcessMessage(ref Message msg)
            {
                // Blocking happens only when the ReadOnly field is false; with its default true,
                // every key passes to the base class.
                if(!this.ReadOnly)
                {
                    int key = msg.WParam.ToInt32();
                    if((ModifierKeys & Keys.Control) == Keys.Control)
                    {
                        if(key == (int)Keys.C || key == (int)Keys.X ||
                            key == (int)Keys.V || key == (int)Keys.Insert)
                        {
                            // Ctrl+C, Ctrl+X, Ctrl+V and Ctrl+Insert, then Shift+Insert and
                            // Shift+Delete below, are consumed here, which keeps the clipboard
                            // shortcuts from reaching the text box.
                            return true;
                        }
                    }
                    if((ModifierKeys & Keys.Shift) == Keys.Shift)
                    {
                        if(key == (int)Keys.Insert || key == (int)Keys.Delete)
                        {
                            return true;
                        }
                    }
                }
                return base.PreProcessMessage(ref msg);
            }
        }
    }
    /// <summary>
    /// Converts BarCodeType objects to and from their short names. It also produces an
    /// InstanceDescriptor for designer code generation, exposes the type's own properties in the
    /// property grid, and rebuilds an edited type by cloning.
    /// </summary>
    internal class BarCodeTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string) || destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                string strValue = (string)value;
                // Empty text gives the JAN13 type.
                if (strValue == null || strValue.Length == 0)
                {
                    return new JAN13();
                }
                // Each type accepts either its full type name, compared exactly, or its short
                // name, compared ignoring case under the current culture. Text matching neither
                // falls to the base converter.
                if (strValue.Equals(typeof(JAN13).ToString()) || strValue.Equals("JAN13", StringComparison.CurrentCultureIgnoreCase))
                {
                    return new JAN13();
                }
                else if (strValue.Equals(typeof(JAN8).ToString()) || strValue.Equals("JAN8", StringComparison.CurrentCultureIgnoreCase))
                {
                    return new JAN8();
                }
                else if (strValue.Equals(typeof(Code128).ToString()) || strValue.Equals("Code128", StringComparison.CurrentCultureIgnoreCase))
                {
                    return new Code128();
                }
                else if (strValue.Equals(typeof(Code39).ToString()) || strValue.Equals("Code39", StringComparison.CurrentCultureIgnoreCase))
                {
                    return new Code39();
                }
                else if (strValue.Equals(typeof(Code49).ToString()) || strValue.Equals("Code49", StringComparison.CurrentCultureIgnoreCase))
                {
                    return new Code49();
                }
                else if (strValue.Equals(typeof(Code93).ToString()) || strValue.Equals("Code93", StringComparison.CurrentCultureIgnoreCase))
                {
                    return new Code93();
                }
                else if (strValue.Equals(typeof(EAN128).ToString()) || strValue.Equals("EAN128", StringComparison.CurrentCultureIgnoreCase))
                {
                    return new EAN128();
                }
                else if (strValue.Equals(typeof(ITF).ToString()) || strValue.Equals("ITF", StringComparison.CurrentCultureIgnoreCase))
                {
                    return new ITF();
                }
                else if (strValue.Equals(typeof(JapanesePostal).ToString()) || strValue.Equals("JapanesePostal", StringComparison.CurrentCultureIgnoreCase))
                {
                    return new JapanesePostal();
                }
                else if (strValue.Equals(typeof(NW7).ToString()) || strValue.Equals("NW7", StringComparison.CurrentCultureIgnoreCase))
                {
                    return new NW7();
                }
                else if (strValue.Equals(typeof(PDF417).ToString()) || strValue.Equals("PDF417", StringComparison.CurrentCultureIgnoreCase))
                {
                    return new PDF417();
                }
                else if (strValue.Equals(typeof(PostNet).ToString()) || strValue.Equals("PostNet", StringComparison.CurrentCultureIgnoreCase))
                {
                    return new PostNet();
                }
                else if (strValue.Equals(typeof(QRCode).ToString()) || strValue.Equals("QRCode", StringComparison.CurrentCultureIgnoreCase))
                {
                    return new QRCode();
                }
                else if (strValue.Equals(typeof(UPC).ToString()) || strValue.Equals("UPC", StringComparison.CurrentCultureIgnoreCase))
                {
                    return new UPC();
                }
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // The checks use 'is', so the first listed type that the value derives from
                // supplies the name.
                if (value is Code128)
                {
                    return "Code128";
                }
                if (value is Code39)
                {
                    return "Code39";
                }
                if (value is Code49)
                {
                    return "Code49";
                }
                if (value is Code93)
                {
                    return "Code93";
                }
                if (value is EAN128)
                {
                    return "EAN128";
                }
                if (value is ITF)
                {
                    return "ITF";
                }
                if (value is JAN13)
                {
                    return "JAN13";
                }
                if (value is JAN8)
                {
                    return "JAN8";
                }
                if (value is JapanesePostal)
                {
                    return "JapanesePostal";
                }
                if (value is NW7)
                {
                    return "NW7";
                }
                if (value is PDF417)
                {
                    return "PDF417";
                }
                if (value is PostNet)
                {
                    return "PostNet";
                }
                if (value is QRCode)
                {
                    return "QRCode";
                }
                if (value is UPC)
                {
                    return "UPC";
                }
                // Any other value, including null, gets this fixed text rather than an exception.
                return "Unknown barcode type";
            }
            // Designer serialization uses the type's public parameterless constructor. A type
            // without one falls to the base converter.
            if (destinationType == typeof(InstanceDescriptor) && value is BarCodeType)
            {
                ConstructorInfo ci = value.GetType().GetConstructor(System.Type.EmptyTypes);
                if (ci != null)
                {
                    return new InstanceDescriptor(ci, null, false);
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// A BarCodeType shows its own properties, filtered by the given attributes, so it can be
        /// expanded in a property grid.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            if (value is BarCodeType)
            {
                return TypeDescriptor.GetProperties(value, attributes);
            }
            return base.GetProperties(value);
        }

        /// <summary>
        /// Builds the replacement value after a sub-property is edited in the grid. A cloneable
        /// current value is cloned and the changed entries are applied to the clone. Otherwise the
        /// current object is returned unchanged. A null context returns null.
        /// </summary>
        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            object newObject = null;

            if (context != null)
            {
                object currentObject = context.PropertyDescriptor.GetValue(context.Instance);
                // Only properties marked Browsable are looked up, and names with no matching
                // property are skipped.
                if (currentObject is ICloneable)
                {
                    newObject = ((ICloneable)currentObject).Clone();
                    PropertyDescriptorCollection props = TypeDescriptor.GetProperties(
                            currentObject, new Attribute[] { new BrowsableAttribute(true) });

                    foreach (DictionaryEntry de in propertyValues)
                    {
                        PropertyDescriptor ppd = props[(string)de.Key];
                        if (ppd != null)
                        {
                            // A value rejected with ArgumentOutOfRangeException leaves that
                            // property as it was cloned, and the other entries are still applied.
                            try
                            {
                                ppd.SetValue(newObject, de.Value);
                            }
                            catch (ArgumentOutOfRangeException)
                            {
                            }
                        }
                    }

                }
                else
                {
                    // An object that cannot be cloned is returned as is, and propertyValues is not
                    // applied to it.
                    newObject = currentObject;
                }
            }

            return newObject;
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
