/*
 * Serves every text of the chart as a static string property: each getter passes a key equal to
 * its own property name to one shared ResourceManager, along with the Culture field. The manager
 * is created on the first read of any string and kept in a static field for the rest of the
 * process. Nothing is cached per string, so each read repeats the lookup and sees the Culture in
 * effect at that moment. The class holds no instance state; all members are static, so the texts
 * are read without creating an instance.
 */
using System.Globalization;
using System.Resources;

namespace FarPoint.Win.Chart
{
    /// <summary>
    /// The chart's texts (captions, editor titles, messages), read from the DefaultResources
    /// resources of this assembly in the current UI culture.
    /// </summary>
    internal class DefaultResources
    {
        /// <summary>
        /// Shared by every getter below; stays null until the ResourceManager property is first
        /// read and is never reset afterwards.
        /// </summary>
        private static ResourceManager resourceManager;
        /// <summary>
        /// Null until a caller sets it. ResourceManager.GetString treats a null culture as the
        /// calling thread's CurrentUICulture, so by default the texts follow the UI culture of
        /// whichever thread reads them.
        /// </summary>
        private static CultureInfo culture;

        /// <summary>
        /// Every string property goes through this getter rather than the field, which is what
        /// guarantees the manager exists before the first GetString call.
        /// </summary>
        internal static ResourceManager ResourceManager
        {
            get
            {
                // The check and the assignment are not locked; if two threads read this at once,
                // each may build a manager, and whichever is stored last serves later reads. Both
                // read the same resources, so the strings returned do not depend on which one
                // wins.
                if (resourceManager == null)
                {
                    // The base name must equal the manifest name of the embedded .resources data
                    // (root namespace plus file name). The constructor itself loads nothing; if
                    // the name does not match, the failure surfaces as a
                    // MissingManifestResourceException from the first GetString call, not here.
                    resourceManager = new ResourceManager("FarPoint.Win.Chart.DefaultResources", typeof(DefaultResources).Assembly);
                }
                return resourceManager;
            }
        }

        /// <summary>
        /// Overrides the culture for every string in this class at once, since all getters read the
        /// same static field.
        /// </summary>
        internal static CultureInfo Culture
        {
            get { return culture; }
            // Setting null restores the default of following the thread's UI culture. For example,
            // with de-DE set, a lookup tries the de-DE satellite resources, then de, then the
            // neutral resources of this assembly, and returns the first entry found.
            set { culture = value; }
        }

        /// <summary>
        /// Each getter returns the text of the entry whose key equals the property name, or null
        /// when no culture in the fallback chain has that key. The key is a literal, so renaming a
        /// property leaves its lookup unchanged, while renaming a resource entry needs the literal
        /// edited to match.
        /// </summary>
        internal static string ActionList_LoadXML { get { return ResourceManager.GetString("ActionList_LoadXML", culture); } }
        /// <summary>
        /// Like every getter here, this performs a fresh lookup on each read; a caller that shows
        /// the text repeatedly may keep the result, but it will then not follow a later change of
        /// Culture.
        /// </summary>
        internal static string ActionList_SaveXML { get { return ResourceManager.GetString("ActionList_SaveXML", culture); } }
        internal static string ActionList_ShowDesigner { get { return ResourceManager.GetString("ActionList_ShowDesigner", culture); } }
        internal static string ActionList_ViewType { get { return ResourceManager.GetString("ActionList_ViewType", culture); } }
        /// <summary>
        /// The Area, Bar, Pie, Point, Line, Surface and similar keys below come in Border, Fill and
        /// Stacked variants per chart kind; each variant is a separate entry and is translated on
        /// its own.
        /// </summary>
        internal static string AreaBorder { get { return ResourceManager.GetString("AreaBorder", culture); } }
        internal static string AreaFill { get { return ResourceManager.GetString("AreaFill", culture); } }
        internal static string AreaStacked { get { return ResourceManager.GetString("AreaStacked", culture); } }
        internal static string BarBorder { get { return ResourceManager.GetString("BarBorder", culture); } }
        internal static string BarClustered { get { return ResourceManager.GetString("BarClustered", culture); } }
        internal static string BarFill { get { return ResourceManager.GetString("BarFill", culture); } }
        internal static string BarStacked { get { return ResourceManager.GetString("BarStacked", culture); } }
        /// <summary>
        /// The BevelDialog_* keys are named after a dialog control plus its Text property; each is
        /// looked up independently, so a missing translation for one control falls back to the
        /// neutral text without affecting the others.
        /// </summary>
        internal static string BevelDialog_AutomaticRadioButton_Text { get { return ResourceManager.GetString("BevelDialog_AutomaticRadioButton_Text", culture); } }
        internal static string BevelDialog_CancelButton_Text { get { return ResourceManager.GetString("BevelDialog_CancelButton_Text", culture); } }
        internal static string BevelDialog_CircleBevelRadioButton_Text { get { return ResourceManager.GetString("BevelDialog_CircleBevelRadioButton_Text", culture); } }
        internal static string BevelDialog_HeightLabel_Text { get { return ResourceManager.GetString("BevelDialog_HeightLabel_Text", culture); } }
        internal static string BevelDialog_NoBevelRadioButton_Text { get { return ResourceManager.GetString("BevelDialog_NoBevelRadioButton_Text", culture); } }
        internal static string BevelDialog_OkButton_Text { get { return ResourceManager.GetString("BevelDialog_OkButton_Text", culture); } }
        internal static string BevelDialog_WidthLabel_Text { get { return ResourceManager.GetString("BevelDialog_WidthLabel_Text", culture); } }
        /// <summary>
        /// The *Title keys such as this one are separate entries from the dialog control texts,
        /// even where the wording may coincide, so each can be translated separately.
        /// </summary>
        internal static string BevelTitle { get { return ResourceManager.GetString("BevelTitle", culture); } }
        internal static string Border { get { return ResourceManager.GetString("Border", culture); } }
        internal static string BottomBevel { get { return ResourceManager.GetString("BottomBevel", culture); } }
        internal static string BoxWhisker { get { return ResourceManager.GetString("BoxWhisker", culture); } }
        internal static string BoxWhiskerClustered { get { return ResourceManager.GetString("BoxWhiskerClustered", culture); } }
        /// <summary>
        /// Editor texts such as this one and DetachmentCollectionEditor_Text are plain strings;
        /// this class inserts no values into them.
        /// </summary>
        internal static string CollectionEditorText { get { return ResourceManager.GetString("CollectionEditorText", culture); } }
        /// <summary>
        /// Returned exactly as stored; whether it holds composite-format placeholders depends on
        /// the resource entry, and any formatting with arguments is left to the code that reads it.
        /// </summary>
        internal static string DataPointIndexOutOfRange { get { return ResourceManager.GetString("DataPointIndexOutOfRange", culture); } }
        /// <summary>
        /// The entry is returned as raw text; this class does not parse it into a Font object, so
        /// any conversion happens at the caller.
        /// </summary>
        internal static string DefaultFont { get { return ResourceManager.GetString("DefaultFont", culture); } }
        internal static string DetachmentCollectionEditor_Text { get { return ResourceManager.GetString("DetachmentCollectionEditor_Text", culture); } }
        internal static string DownBorder { get { return ResourceManager.GetString("DownBorder", culture); } }
        internal static string DownFill { get { return ResourceManager.GetString("DownFill", culture); } }
        internal static string DownLine { get { return ResourceManager.GetString("DownLine", culture); } }
        internal static string DropLinesLine { get { return ResourceManager.GetString("DropLinesLine", culture); } }
        /// <summary>
        /// Short generic keys such as Fill, Border, Font and Label are distinct entries from the
        /// kind-specific ones like BarFill, so changing one does not change the other.
        /// </summary>
        internal static string Fill { get { return ResourceManager.GetString("Fill", culture); } }
        /// <summary>
        /// The FillEffectDialog_* keys cover the buttons, labels and radio buttons of one dialog;
        /// each getter is independent, so adding a control means adding both a resource entry and a
        /// getter here.
        /// </summary>
        internal static string FillEffectDialog_BtnOpenImageFileDialog_Text { get { return ResourceManager.GetString("FillEffectDialog_BtnOpenImageFileDialog_Text", culture); } }
        internal static string FillEffectDialog_ButtonCancel_Text { get { return ResourceManager.GetString("FillEffectDialog_ButtonCancel_Text", culture); } }
        internal static string FillEffectDialog_ButtonOK_Text { get { return ResourceManager.GetString("FillEffectDialog_ButtonOK_Text", culture); } }
        internal static string FillEffectDialog_LabelColor0_Text { get { return ResourceManager.GetString("FillEffectDialog_LabelColor0_Text", culture); } }
        internal static string FillEffectDialog_LabelColor1_Text { get { return ResourceManager.GetString("FillEffectDialog_LabelColor1_Text", culture); } }
        internal static string FillEffectDialog_LabelColor_Text { get { return ResourceManager.GetString("FillEffectDialog_LabelColor_Text", culture); } }
        /// <summary>
        /// ResourceManager matches keys case-sensitively by default (IgnoreCase is not set here),
        /// so every literal must agree character for character with its resource entry, including
        /// its spelling; otherwise the getter returns null.
        /// </summary>
        internal static string FillEffectDialog_LabelGradientTransparancy0_Text { get { return ResourceManager.GetString("FillEffectDialog_LabelGradientTransparancy0_Text", culture); } }
        internal static string FillEffectDialog_LabelGradientTransparency1_Text { get { return ResourceManager.GetString("FillEffectDialog_LabelGradientTransparency1_Text", culture); } }
        internal static string FillEffectDialog_LabelSolidTransparence_Text { get { return ResourceManager.GetString("FillEffectDialog_LabelSolidTransparence_Text", culture); } }
        internal static string FillEffectDialog_LabelStyle_Text { get { return ResourceManager.GetString("FillEffectDialog_LabelStyle_Text", culture); } }
        internal static string FillEffectDialog_RadioButtonAutomatic_Text { get { return ResourceManager.GetString("FillEffectDialog_RadioButtonAutomatic_Text", culture); } }
        internal static string FillEffectDialog_RadioButtonGradientFill_Text { get { return ResourceManager.GetString("FillEffectDialog_RadioButtonGradientFill_Text", culture); } }
        internal static string FillEffectDialog_RadioButtonImageFill_Text { get { return ResourceManager.GetString("FillEffectDialog_RadioButtonImageFill_Text", culture); } }
        internal static string FillEffectDialog_RadioButtonNoFill_Text { get { return ResourceManager.GetString("FillEffectDialog_RadioButtonNoFill_Text", culture); } }
        internal static string FillEffectDialog_RadioButtonSolidFill_Text { get { return ResourceManager.GetString("FillEffectDialog_RadioButtonSolidFill_Text", culture); } }
        /// <summary>
        /// Sits alongside BevelTitle and ProjectionTitle; all three are plain lookups with no
        /// shared caching.
        /// </summary>
        internal static string FillTitle { get { return ResourceManager.GetString("FillTitle", culture); } }
        internal static string Font { get { return ResourceManager.GetString("Font", culture); } }
        /// <summary>
        /// The Format* keys run one per series kind and one per data point kind, plus one per axis
        /// kind further down; adding a new chart kind means adding its own pair of entries and
        /// getters rather than reusing these.
        /// </summary>
        internal static string FormatAreaDataPoint { get { return ResourceManager.GetString("FormatAreaDataPoint", culture); } }
        internal static string FormatAreaSeries { get { return ResourceManager.GetString("FormatAreaSeries", culture); } }
        internal static string FormatAxis { get { return ResourceManager.GetString("FormatAxis", culture); } }
        internal static string FormatBarDataPoint { get { return ResourceManager.GetString("FormatBarDataPoint", culture); } }
        internal static string FormatBarSeries { get { return ResourceManager.GetString("FormatBarSeries", culture); } }
        internal static string FormatBoxWhiskerDataPoint { get { return ResourceManager.GetString("FormatBoxWhiskerDataPoint", culture); } }
        internal static string FormatBoxWhiskerSeries { get { return ResourceManager.GetString("FormatBoxWhiskerSeries", culture); } }
        internal static string FormatCandleStickDataPoint { get { return ResourceManager.GetString("FormatCandleStickDataPoint", culture); } }
        internal static string FormatCandlestickSeries { get { return ResourceManager.GetString("FormatCandlestickSeries", culture); } }
        internal static string FormatHighLowAreaDataPoint { get { return ResourceManager.GetString("FormatHighLowAreaDataPoint", culture); } }
        internal static string FormatHighLowAreaSeries { get { return ResourceManager.GetString("FormatHighLowAreaSeries", culture); } }
        internal static string FormatHighLowBarDataPoint { get { return ResourceManager.GetString("FormatHighLowBarDataPoint", culture); } }
        internal static string FormatHighLowBarSeries { get { return ResourceManager.GetString("FormatHighLowBarSeries", culture); } }
        internal static string FormatHighLowCloseDataPoint { get { return ResourceManager.GetString("FormatHighLowCloseDataPoint", culture); } }
        internal static string FormatHighLowCloseSeries { get { return ResourceManager.GetString("FormatHighLowCloseSeries", culture); } }
        internal static string FormatIndexAxis { get { return ResourceManager.GetString("FormatIndexAxis", culture); } }
        internal static string FormatLineDataPoint { get { return ResourceManager.GetString("FormatLineDataPoint", culture); } }
        internal static string FormatLineSeries { get { return ResourceManager.GetString("FormatLineSeries", culture); } }
        /// <summary>
        /// A message entry rather than a caption; like the others it is null if the key is absent
        /// from every culture.
        /// </summary>
        internal static string FormatObjectNotSupported { get { return ResourceManager.GetString("FormatObjectNotSupported", culture); } }
        internal static string FormatOpenHighLowCloseDataPoint { get { return ResourceManager.GetString("FormatOpenHighLowCloseDataPoint", culture); } }
        internal static string FormatOpenHighLowCloseSeries { get { return ResourceManager.GetString("FormatOpenHighLowCloseSeries", culture); } }
        internal static string FormatPieDataPoint { get { return ResourceManager.GetString("FormatPieDataPoint", culture); } }
        internal static string FormatPieSeries { get { return ResourceManager.GetString("FormatPieSeries", culture); } }
        internal static string FormatPointDataPoint { get { return ResourceManager.GetString("FormatPointDataPoint", culture); } }
        internal static string FormatPointSeries { get { return ResourceManager.GetString("FormatPointSeries", culture); } }
        internal static string FormatPolarAngleAxis { get { return ResourceManager.GetString("FormatPolarAngleAxis", culture); } }
        internal static string FormatPolarAreaDataPoint { get { return ResourceManager.GetString("FormatPolarAreaDataPoint", culture); } }
        internal static string FormatPolarAreaSeries { get { return ResourceManager.GetString("FormatPolarAreaSeries", culture); } }
        internal static string FormatPolarLineDataPoint { get { return ResourceManager.GetString("FormatPolarLineDataPoint", culture); } }
        internal static string FormatPolarLineSeries { get { return ResourceManager.GetString("FormatPolarLineSeries", culture); } }
        internal static string FormatPolarPointDataPoint { get { return ResourceManager.GetString("FormatPolarPointDataPoint", culture); } }
        internal static string FormatPolarPointSeries { get { return ResourceManager.GetString("FormatPolarPointSeries", culture); } }
        internal static string FormatPolarRadiusAxis { get { return ResourceManager.GetString("FormatPolarRadiusAxis", culture); } }
        internal static string FormatRadarAreaDataPoint { get { return ResourceManager.GetString("FormatRadarAreaDataPoint", culture); } }
        internal static string FormatRadarAreaSeries { get { return ResourceManager.GetString("FormatRadarAreaSeries", culture); } }
        internal static string FormatRadarIndexAxis { get { return ResourceManager.GetString("FormatRadarIndexAxis", culture); } }
        internal static string FormatRadarLineDataPoint { get { return ResourceManager.GetString("FormatRadarLineDataPoint", culture); } }
        internal static string FormatRadarLineSeries { get { return ResourceManager.GetString("FormatRadarLineSeries", culture); } }
        internal static string FormatRadarPointDataPoint { get { return ResourceManager.GetString("FormatRadarPointDataPoint", culture); } }
        internal static string FormatRadarPointSeries { get { return ResourceManager.GetString("FormatRadarPointSeries", culture); } }
        internal static string FormatRadarValueAxis { get { return ResourceManager.GetString("FormatRadarValueAxis", culture); } }
        /// <summary>
        /// Unlike most kinds in this list, stacked lines have only a series entry and no matching
        /// DataPoint entry here.
        /// </summary>
        internal static string FormatStackedLinesSeries { get { return ResourceManager.GetString("FormatStackedLinesSeries", culture); } }
        internal static string FormatSunburstDataPoint { get { return ResourceManager.GetString("FormatSunburstDataPoint", culture); } }
        internal static string FormatSunburstSeries { get { return ResourceManager.GetString("FormatSunburstSeries", culture); } }
        internal static string FormatTreemapDataPoint { get { return ResourceManager.GetString("FormatTreemapDataPoint", culture); } }
        internal static string FormatTreemapSeries { get { return ResourceManager.GetString("FormatTreemapSeries", culture); } }
        internal static string FormatValueAxis { get { return ResourceManager.GetString("FormatValueAxis", culture); } }
        internal static string FormatWaterDataPoint { get { return ResourceManager.GetString("FormatWaterDataPoint", culture); } }
        internal static string FormatWaterSeries { get { return ResourceManager.GetString("FormatWaterSeries", culture); } }
        internal static string FormatXYBubbleDataPoint { get { return ResourceManager.GetString("FormatXYBubbleDataPoint", culture); } }
        internal static string FormatXYBubbleSeries { get { return ResourceManager.GetString("FormatXYBubbleSeries", culture); } }
        internal static string FormatXYLineDataPoint { get { return ResourceManager.GetString("FormatXYLineDataPoint", culture); } }
        internal static string FormatXYLineSeries { get { return ResourceManager.GetString("FormatXYLineSeries", culture); } }
        internal static string FormatXYPointDataPoint { get { return ResourceManager.GetString("FormatXYPointDataPoint", culture); } }
        internal static string FormatXYPointSeries { get { return ResourceManager.GetString("FormatXYPointSeries", culture); } }
        internal static string FormatXYZLineDataPoint { get { return ResourceManager.GetString("FormatXYZLineDataPoint", culture); } }
        internal static string FormatXYZLineSeries { get { return ResourceManager.GetString("FormatXYZLineSeries", culture); } }
        internal static string FormatXYZPointDataPoint { get { return ResourceManager.GetString("FormatXYZPointDataPoint", culture); } }
        internal static string FormatXYZPointSeries { get { return ResourceManager.GetString("FormatXYZPointSeries", culture); } }
        /// <summary>
        /// The surface kind likewise has only a series entry in this list.
        /// </summary>
        internal static string FormatXYZSurfaceSeries { get { return ResourceManager.GetString("FormatXYZSurfaceSeries", culture); } }
        /// <summary>
        /// Generic captions such as General, Label, Line, Scale, Shape and Ticks are single entries
        /// that are reused wherever the same word is needed.
        /// </summary>
        internal static string General { get { return ResourceManager.GetString("General", culture); } }
        /// <summary>
        /// Returned as stored; the text is not validated here, so its form is entirely determined
        /// by the resource entry for the active culture.
        /// </summary>
        internal static string ImageFillFileFilter { get { return ResourceManager.GetString("ImageFillFileFilter", culture); } }
        internal static string Label { get { return ResourceManager.GetString("Label", culture); } }
        /// <summary>
        /// The LabelNumberFormatDialog_* keys follow the same control-plus-property naming as the
        /// other dialog groups, including numbered labels whose meaning is fixed only by the
        /// resource text.
        /// </summary>
        internal static string LabelNumberFormatDialog_ButtonCancel_Text { get { return ResourceManager.GetString("LabelNumberFormatDialog_ButtonCancel_Text", culture); } }
        internal static string LabelNumberFormatDialog_ButtonOK_Text { get { return ResourceManager.GetString("LabelNumberFormatDialog_ButtonOK_Text", culture); } }
        internal static string LabelNumberFormatDialog_Caption { get { return ResourceManager.GetString("LabelNumberFormatDialog_Caption", culture); } }
        internal static string LabelNumberFormatDialog_CbThousandSeparator_Text { get { return ResourceManager.GetString("LabelNumberFormatDialog_CbThousandSeparator_Text", culture); } }
        internal static string LabelNumberFormatDialog_CmbCurrencySymbol_Text { get { return ResourceManager.GetString("LabelNumberFormatDialog_CmbCurrencySymbol_Text", culture); } }
        internal static string LabelNumberFormatDialog_Label1_Text { get { return ResourceManager.GetString("LabelNumberFormatDialog_Label1_Text", culture); } }
        internal static string LabelNumberFormatDialog_Label2_Text { get { return ResourceManager.GetString("LabelNumberFormatDialog_Label2_Text", culture); } }
        internal static string LabelNumberFormatDialog_Label3_Text { get { return ResourceManager.GetString("LabelNumberFormatDialog_Label3_Text", culture); } }
        internal static string LabelNumberFormatDialog_LbCurrencySymbol_Text { get { return ResourceManager.GetString("LabelNumberFormatDialog_LbCurrencySymbol_Text", culture); } }
        /// <summary>
        /// Help and description texts are plain strings read the same way as captions, with the
        /// same culture fallback.
        /// </summary>
        internal static string LabelNumberFormatHelpText { get { return ResourceManager.GetString("LabelNumberFormatHelpText", culture); } }
        internal static string LabelNumberFormatNoneDescription { get { return ResourceManager.GetString("LabelNumberFormatNoneDescription", culture); } }
        internal static string LabelOption { get { return ResourceManager.GetString("LabelOption", culture); } }
        /// <summary>
        /// The LabelsContain* keys come in one entry per value that a data label can show (category
        /// name, percentage, value, and the X, Y, Z, size and open/high/low/close components).
        /// </summary>
        internal static string LabelsContainCategoryName { get { return ResourceManager.GetString("LabelsContainCategoryName", culture); } }
        internal static string LabelsContainPercentage { get { return ResourceManager.GetString("LabelsContainPercentage", culture); } }
        internal static string LabelsContainValue { get { return ResourceManager.GetString("LabelsContainValue", culture); } }
        internal static string LabelsContainValueClose { get { return ResourceManager.GetString("LabelsContainValueClose", culture); } }
        internal static string LabelsContainValueHigh { get { return ResourceManager.GetString("LabelsContainValueHigh", culture); } }
        internal static string LabelsContainValueLow { get { return ResourceManager.GetString("LabelsContainValueLow", culture); } }
        internal static string LabelsContainValueOpen { get { return ResourceManager.GetString("LabelsContainValueOpen", culture); } }
        internal static string LabelsContainValueSize { get { return ResourceManager.GetString("LabelsContainValueSize", culture); } }
        internal static string LabelsContainValueX { get { return ResourceManager.GetString("LabelsContainValueX", culture); } }
        internal static string LabelsContainValueY { get { return ResourceManager.GetString("LabelsContainValueY", culture); } }
        internal static string LabelsContainValueZ { get { return ResourceManager.GetString("LabelsContainValueZ", culture); } }
        /// <summary>
        /// Read on each access like the rest, so a legend built after Culture changes picks up the
        /// new text.
        /// </summary>
        internal static string LegendDefaultText { get { return ResourceManager.GetString("LegendDefaultText", culture); } }
        internal static string Line { get { return ResourceManager.GetString("Line", culture); } }
        internal static string LineBorder { get { return ResourceManager.GetString("LineBorder", culture); } }
        internal static string LineFill { get { return ResourceManager.GetString("LineFill", culture); } }
        internal static string LineStacked { get { return ResourceManager.GetString("LineStacked", culture); } }
        /// <summary>
        /// Gridline captions come in pairs: a caption for the lines and a separate title entry, for
        /// major and minor lines alike.
        /// </summary>
        internal static string MajorGridLineTitle { get { return ResourceManager.GetString("MajorGridLineTitle", culture); } }
        internal static string MajorGridLines { get { return ResourceManager.GetString("MajorGridLines", culture); } }
        internal static string MinorGridLineTitle { get { return ResourceManager.GetString("MinorGridLineTitle", culture); } }
        internal static string MinorGridLines { get { return ResourceManager.GetString("MinorGridLines", culture); } }
        internal static string NegativeBorder { get { return ResourceManager.GetString("NegativeBorder", culture); } }
        internal static string NegativeFill { get { return ResourceManager.GetString("NegativeFill", culture); } }
        /// <summary>
        /// An error message; it is returned unformatted, and the getter itself never throws for a
        /// missing key, returning null instead once the neutral resources are found.
        /// </summary>
        internal static string OpenFileErrorMessage { get { return ResourceManager.GetString("OpenFileErrorMessage", culture); } }
        internal static string OpenFileTitle { get { return ResourceManager.GetString("OpenFileTitle", culture); } }
        internal static string PieBorder { get { return ResourceManager.GetString("PieBorder", culture); } }
        internal static string PieDetachment { get { return ResourceManager.GetString("PieDetachment", culture); } }
        internal static string PieFill { get { return ResourceManager.GetString("PieFill", culture); } }
        internal static string PointBorder { get { return ResourceManager.GetString("PointBorder", culture); } }
        internal static string PointFill { get { return ResourceManager.GetString("PointFill", culture); } }
        internal static string PointMarker { get { return ResourceManager.GetString("PointMarker", culture); } }
        internal static string PointStacked { get { return ResourceManager.GetString("PointStacked", culture); } }
        /// <summary>
        /// Positive/negative and up/down fills, borders and lines are separate entries, one per
        /// direction.
        /// </summary>
        internal static string PositiveBorder { get { return ResourceManager.GetString("PositiveBorder", culture); } }
        internal static string PositiveFill { get { return ResourceManager.GetString("PositiveFill", culture); } }
        /// <summary>
        /// The ProjectionDialog_* keys are named after the dialog's buttons, angle label and
        /// projection radio buttons.
        /// </summary>
        internal static string ProjectionDialog_ButtonCancel_Text { get { return ResourceManager.GetString("ProjectionDialog_ButtonCancel_Text", culture); } }
        internal static string ProjectionDialog_ButtonOK_Text { get { return ResourceManager.GetString("ProjectionDialog_ButtonOK_Text", culture); } }
        internal static string ProjectionDialog_LabelAngle_Text { get { return ResourceManager.GetString("ProjectionDialog_LabelAngle_Text", culture); } }
        internal static string ProjectionDialog_RadioButtonOblique_Text { get { return ResourceManager.GetString("ProjectionDialog_RadioButtonOblique_Text", culture); } }
        internal static string ProjectionDialog_RadioButtonOrthogonal_Text { get { return ResourceManager.GetString("ProjectionDialog_RadioButtonOrthogonal_Text", culture); } }
        internal static string ProjectionDialog_RadioButtonPerspective_Text { get { return ResourceManager.GetString("ProjectionDialog_RadioButtonPerspective_Text", culture); } }
        /// <summary>
        /// Title entry paired with the ProjectionDialog_* control texts above.
        /// </summary>
        internal static string ProjectionTitle { get { return ResourceManager.GetString("ProjectionTitle", culture); } }
        internal static string Ruler { get { return ResourceManager.GetString("Ruler", culture); } }
        internal static string Scale { get { return ResourceManager.GetString("Scale", culture); } }
        internal static string Shape { get { return ResourceManager.GetString("Shape", culture); } }
        /// <summary>
        /// The StringCollectionForm_* keys use a Text suffix that differs from the _Text control
        /// pattern above, so each literal must match its own entry exactly.
        /// </summary>
        internal static string StringCollectionForm_CancelText { get { return ResourceManager.GetString("StringCollectionForm_CancelText", culture); } }
        internal static string StringCollectionForm_Caption { get { return ResourceManager.GetString("StringCollectionForm_Caption", culture); } }
        internal static string StringCollectionForm_InstructionText { get { return ResourceManager.GetString("StringCollectionForm_InstructionText", culture); } }
        internal static string SurfaceBorder { get { return ResourceManager.GetString("SurfaceBorder", culture); } }
        internal static string SurfaceFill { get { return ResourceManager.GetString("SurfaceFill", culture); } }
        /// <summary>
        /// Plain single-word captions; no getter in this class composes its text from another
        /// entry.
        /// </summary>
        internal static string Ticks { get { return ResourceManager.GetString("Ticks", culture); } }
        internal static string Title { get { return ResourceManager.GetString("Title", culture); } }
        internal static string ToolTip { get { return ResourceManager.GetString("ToolTip", culture); } }
        internal static string TopBevel { get { return ResourceManager.GetString("TopBevel", culture); } }
        internal static string UpBorder { get { return ResourceManager.GetString("UpBorder", culture); } }
        internal static string UpFill { get { return ResourceManager.GetString("UpFill", culture); } }
        internal static string UpLine { get { return ResourceManager.GetString("UpLine", culture); } }
        /// <summary>
        /// Properties keep lower-case names because each property name is spelled the same as its
        /// key literal, and these keys begin in lower case.
        /// </summary>
        internal static string btnCancel { get { return ResourceManager.GetString("btnCancel", culture); } }
        internal static string btnClose { get { return ResourceManager.GetString("btnClose", culture); } }
        internal static string btnOk { get { return ResourceManager.GetString("btnOk", culture); } }
        /// <summary>
        /// Last getter; the class ends on this line. A new entry goes before it as another one-line
        /// getter with a matching key literal.
        /// </summary>
        internal static string formInsertChart { get { return ResourceManager.GetString("formInsertChart", culture); } }    }
}
