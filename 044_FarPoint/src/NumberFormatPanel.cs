/*
 * Builds a number format code in a text box from a category list (none, number, currency,
 * percentage, scientific) and from plug-in editors whose panels share that list. A caller first
 * hands over state through LoadFormatCode, SetLabelFormatter or SetCellType; each rebuilds the
 * lists through Initilize and marks the panel initialized. After that, changes to category,
 * decimal places, separator or currency make FormatTypeSwitch regenerate the text through the
 * nested FormatBuilder. Plug-ins are cloned once by CalcMaxSize, their panels parked hidden, and
 * their LabelChanged events copy text back. FormatValue returns the caller's object until an edit
 * clears formatterAssigned, then a plug-in formatter, a GeneralCellType wrapping one, or the raw
 * text.
 */
#region using ディレクティブ

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using System.Globalization;
#endregion

/// <summary>
///		表示書式編集クラス
///</summary>
internal class NumberFormatPanel : UserControl
{
    /// <summary>
    /// Member order fixes the category order in lbFormatType; PlugIn is never listed and stands for
    /// whichever plug-in item is selected.
    /// </summary>
    private enum NumberFormatType
    {
        None = 0,
        Number = 1,
        Currency = 2,
        Percentage = 3,
        Scientific = 4,
        PlugIn = 5
    }

    /// <summary>
    /// Joins small tokens into format strings; separators and the percent symbol come from Culture,
    /// which falls back to the first default culture name when unset.
    /// </summary>
    private class FormatBuilder
    {
        private System.Globalization.CultureInfo cultureInfo;
        private string decimalFormat = "0";
        private string ignorableFormat = "#";// 数値OR空白ペアのフォーマット
        private string percentSymbol = "%";
        private string decimalSeparator = ".";
        private string scientificFormat = "E+00";
        private string formatIncludingCode = "{0}{1}";

        private string[] defaultCultureName;
        internal FormatBuilder(string[] defaultCultureName, CultureInfo info)
        {
            this.defaultCultureName = defaultCultureName;
            this.Culture = info;
        }
        internal CultureInfo Culture
        {
            get
            {
                if (this.cultureInfo != null)
                    return this.cultureInfo;

                // return default
                return System.Globalization.CultureInfo.GetCultureInfo(this.defaultCultureName[0]);
            }
            // A different culture refreshes the cached decimal separator and percent symbol used
            // by FormatPercentage and FormatScientific; the same instance returns early.
            set
            {
                if (object.ReferenceEquals(this.cultureInfo, value))
                    return;
                this.cultureInfo = value;
                this.decimalSeparator = this.cultureInfo.NumberFormat.NumberDecimalSeparator;
                this.percentSymbol = this.cultureInfo.NumberFormat.PercentSymbol;
            }
        }

        internal string FormatNumber(int decimalPlaces, bool useThousandSeparator)
        {
            return GetNumberFormat(this.Culture, decimalPlaces, useThousandSeparator);
        }

        /// <summary>
        /// Example with en-US, two places and grouping: tokens #, comma, #, #, 0, period, 0, 0 join
        /// to #,##0.00; without grouping it is 0.00. Separators are read from Culture.
        /// </summary>
        private string GetNumberFormat(CultureInfo currentCulture, int decimalPlaces, bool useThousandSeparator)
        {
            List<string> prefixes = new List<string>();
            if (useThousandSeparator)
            {
                prefixes.AddRange(new string[] { this.ignorableFormat, this.Culture.NumberFormat.NumberGroupSeparator, this.ignorableFormat, this.ignorableFormat });
            }
            prefixes.Add(this.decimalFormat);
            this.AppendDecimalPlacesString(prefixes, this.Culture.NumberFormat.NumberDecimalSeparator, decimalPlaces);
            return String.Join("", prefixes.ToArray());
        }

        private void AppendDecimalPlacesString(List<string> prefixes, string decimalSeparator, int decimalPlaces)
        {
            // Zero or negative places add nothing, not even the separator, so FormatNumber(0,
            // false) is just 0.
            if (decimalPlaces > 0)
            {
                prefixes.Add(decimalSeparator);
                for (int i = 0; i < decimalPlaces; i++)
                {
                    prefixes.Add(this.decimalFormat);
                }
            }
        }

        /// <summary>
        /// With a period separator and percent sign, two places give 0.00% and zero places give 0%.
        /// </summary>
        internal string FormatPercentage(int decimalPlaces)
        {
            List<string> prefixes = new List<string>();
            prefixes.Add(this.decimalFormat);
            this.AppendDecimalPlacesString(prefixes, this.decimalSeparator, decimalPlaces);
            prefixes.Add(this.percentSymbol);

            return String.Join("", prefixes.ToArray());
        }

        /// <summary>Excelの'StandardE'に対応したフォーマットを返します</summary>
        /// <example>StandardE7.MaxDecimalPlaces = 0 -> 0.E+00 </example>
        internal string FormatScientific(int decimalPlaces)
        {
            List<string> prefixes = new List<string>();
            prefixes.Add(this.decimalFormat);
            // Unlike the other formats, zero places keep a bare separator, giving 0.E+00; three
            // places give 0.000E+00.
            if (decimalPlaces > 0)
            {
                this.AppendDecimalPlacesString(prefixes, this.decimalSeparator, decimalPlaces);
            }
            else
            {
                prefixes.Add(this.decimalSeparator);
            }
            return String.Join("", prefixes.ToArray()) + this.scientificFormat;
        }

        /// <summary>Excelの'CurrencyN'に対応したフォーマットを返します</summary>
        internal string FormatCurrency(NumberFormatPanel.CurrencyEntry currencyInfo, int decimalPlaces)
        {
            var culture = System.Globalization.CultureInfo.GetCultureInfo(currencyInfo.CultureName);
            if (culture == null)
                culture = this.Culture;

            // The digit pattern always uses grouping, whatever the thousand-separator checkbox
            // says.
            var numberFormat = GetNumberFormat(culture, decimalPlaces, true);
            // US$の場合はCustomFormatを流用して特殊処理
            if (currencyInfo.DisplayName == "US" + culture.NumberFormat.CurrencySymbol)
            {
                // The extra entry built in InitializeCmbCurrencySymbols has display name US plus
                // the en-US symbol, so it normally matches here and is prefixed with that name,
                // e.g. US$#,##0.00 with an en-US builder and two places.
                return string.Format(this.formatIncludingCode, currencyInfo.DisplayName, numberFormat);
            }
            // Other entries are prefixed with their culture's currency symbol, e.g. $#,##0.00 for
            // the en-US entry under an en-US builder.
            return string.Format(this.formatIncludingCode, culture.NumberFormat.CurrencySymbol, numberFormat);
        }

        /// <summary>
        /// Resolves each default culture name, in order, into an array.
        /// </summary>
        internal CultureInfo[] GetAvailableCultures()
        {
            List<CultureInfo> cultureInfoList = new List<CultureInfo>();
            for (int i = 0; i < this.defaultCultureName.Length; i++)
            {
                var culture = System.Globalization.CultureInfo.GetCultureInfo(this.defaultCultureName[i]);
                if (culture != null)
                {
                    cultureInfoList.Add(culture);
                }
            }
            return cultureInfoList.ToArray();
        }
    }
    /// <summary>
    /// One row of the currency combo: DisplayName is shown and CultureName is the value member that
    /// FormatCurrency looks up again.
    /// </summary>
    private class CurrencyEntry
    {
        #region Members

        private string displayName;
        private string cultureName;
        private string currencySymbol = "$";
        private string editCultureName = "en-US";

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CurrencyEntry"/> class.
        /// </summary>
        public CurrencyEntry()
        {
            displayName = this.currencySymbol;
            cultureName = this.editCultureName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CurrencyEntry"/> class.
        /// </summary>
        /// <param name="ci">The CultureInfo class</param>
        public CurrencyEntry(System.Globalization.CultureInfo ci)
        {
            // DisplayNameを設定している。アルゴリズムがわからないので、ハードコーディング
            var availableCultures = "en-USja-JPeu-ESen-GB";
            // Names are matched as substrings of the joined literal, so the four cultures in it
            // show only their symbol; ko-KR adds its English name and any other culture its
            // display name.
            if (availableCultures.IndexOf(ci.Name) != -1)
            {
                displayName = string.Format("{0}", ci.NumberFormat.CurrencySymbol);
            }
            else if ("ko-KR".Equals(ci.Name))
            {
                displayName = string.Format("{0} - {1}", ci.NumberFormat.CurrencySymbol, ci.EnglishName);
            }
            else
            {
                displayName = string.Format("{0} - {1}", ci.NumberFormat.CurrencySymbol, ci.DisplayName);
            }
            cultureName = ci.Name;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Display Name
        /// </summary>
        public string DisplayName
        {
            get { return displayName; }
            set { this.displayName = value; }
        }

        /// <summary>
        /// Culture information
        /// </summary>
        public string CultureName
        {
            get { return cultureName; }
            set { this.cultureName = value; }
        }

        /// <summary>
        /// Currency symbol
        /// </summary>
        public string CurrencySymbol
        {
            // Returns the field, which no constructor changes from $, not the culture's symbol.
            get { return this.currencySymbol; }
        }

        #endregion
    }

    #region Members

    private FormatBuilder nums;
    /// <summary>
    /// The first name is FormatBuilder's fallback culture, and the order sets the order of currency
    /// entries.
    /// </summary>
    private string[] _strArry = new string[] { "ja-JP", "en-US", "eu-ES", "en-GB", "ko-KR", "zh-HK" };
    /// <summary>
    /// Vertical factor from the latest ScaleControl call; it multiplies the 390 and 150 pixel sizes
    /// in InitializePlugIn, e.g. 1.25 gives 487 by 187.
    /// </summary>
    private float scaleFactor = 1.0f;
    /// <summary>
    /// While true, FormatValue returns holder untouched; text, category and negative-red edits
    /// clear it, and the setters raise it again after their own edits.
    /// </summary>
    private bool formatterAssigned = true;
    /// <summary>
    /// Gates ApplyToTextbox; false until LoadFormatCode or SetLabelFormatter completes.
    /// </summary>
    private bool initialized = false;
    private object holder;

    /// <summary>
    /// Null until the first CalcMaxSize call; then holds every cloned plug-in, including
    /// control-less ones that FormatValue tries against the text.
    /// </summary>
    private List<ILabelEditor> plugins;
    private bool negativeRed;
    /// <summary>
    /// Set while OnApplyToItems writes plug-in text, so txtFormatCode_TextChanged does not push
    /// that text back into the plug-in.
    /// </summary>
    private bool applyingPlugin;
    private bool invalidFormat;
    /// <summary>
    /// Lets lbFormatType_SelectedIndexChanged skip repeats of the same index; reset to -1 whenever
    /// the list is rebuilt.
    /// </summary>
    private int lastSelectedIndex = -1;

    #endregion

    #region Constructor

    /// <summary>
    /// Class constructor.
    /// </summary>
    public NumberFormatPanel()
    {
        InitializeComponent();

        // Attached after InitializeComponent, so assigning the initial text does not clear
        // formatterAssigned.
        txtFormatCode.TextChanged += new EventHandler(this.txtFormatCode_TextChanged);
        this.InitializeStrings();
        nums = new FormatBuilder(this._strArry, CultureInfo.CurrentCulture);
        initialized = false;
    }

    #endregion

    /// <remarks>
    /// Overrides <see cref="Control.ScaleControl(SizeF, BoundsSpecified)"/>.
    /// </remarks>
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        base.ScaleControl(factor, specified);
        this.scaleFactor = factor.Height;
    }

    private void InitializeStrings()
    {
        cbThousandSeparator.Text = LocalizedText.Localize("NumberFormatPanel_CbThousandSeparator_Text");
        cmbCurrencySymbol.Text = LocalizedText.Localize("NumberFormatPanel_CmbCurrencySymbol_Text");
        this.label1.Text = LocalizedText.Localize("NumberFormatPanel_Label1_Text");
        this.label2.Text = LocalizedText.Localize("NumberFormatPanel_Label2_Text");
        this.label3.Text = LocalizedText.Localize("NumberFormatPanel_Label3_Text");
        lbCurrencySymbol.Text = LocalizedText.Localize("NumberFormatPanel_LbCurrencySymbol_Text");
        cbNegativeRed.Text = LocalizedText.Localize("NumberFormatPanel_CbNegativeRedNegative_Text");
    }

    /// <summary>
    /// Format string.
    /// </summary>
    public string FormatCode
    {
        get { return this.txtFormatCode.Text.Trim(); }
        set { this.txtFormatCode.Text = value; }
    }

    /// <summary>
    /// Sets the number format string.
    /// </summary>
    /// <param name="formatstring">Format string.</param>
    public void LoadFormatCode(string formatstring)
    {
        // Text is set before Initilize; on a first load initialized is still false, so change
        // events raised while Initilize fills the controls reach ApplyToTextbox while it returns
        // early.
        this.FormatCode = formatstring;
        Initilize();
        initialized = true;
    }

    /// <summary>
    /// Sets the cell type.
    /// </summary>
    /// <param name="formatter">Cell type.</param>
    public void SetCellType(GeneralCellType formatter)
    {
        this.SetLabelFormatter(formatter.InnerFormatter);
        cbNegativeRed.Checked = formatter.NegativeRed;
        // Setting Checked can fire cbNegativeRed_CheckedChanged, which clears formatterAssigned,
        // so it is raised afterwards; holder then replaces the inner formatter SetLabelFormatter
        // stored with the whole cell type.
        formatterAssigned = true;
        holder = formatter;
    }

    /// <summary>
    /// Label formatter.
    /// </summary>
    /// <param name="formatter">Label formatter.</param>
    public void SetLabelFormatter(ILabelFormatter formatter)
    {
        Initilize();
        // A null formatter empties the text, and FormatValue returns null through holder until the
        // user edits something.
        if (formatter == null)
        {
            this.txtFormatCode.Text = string.Empty;
        }
        else
        {
            bool flag = false;
            // The first plug-in that has a control and accepts the formatter is selected;
            // DateTimeFormatPlugin accepts a GeneralFormatter whose IsDateFormat is true.
            foreach (var item in lbFormatType.Items)
            {
                if (item is ILabelEditor)
                {
                    ILabelEditor plugIn = (ILabelEditor)item;
                    if (plugIn.LabelControl != null && plugIn.TryApplyFormatter(formatter))
                    {
                        lbFormatType.SelectedItem = item;
                        flag = true;
                        break;
                    }
                }
            }
            if (flag)
            {
                // Shows the plug-in panel, passes it the formatter's date settings, then
                // overwrites the text that the selection handler copied from the plug-in with the
                // formatter's own string.
                InitializePlugIn(NumberFormatType.PlugIn);
                var lf = formatter;
                ((ILabelEditor)lbFormatType.SelectedItem).SetFormatter(lf);
                this.txtFormatCode.Text = lf.FormatString;
            }
            else
            {
                this.txtFormatCode.Text = formatter.FormatString;
            }
        }
        // Restored after the text writes above, which clear it through txtFormatCode_TextChanged.
        formatterAssigned = true;
        holder = formatter;
        initialized = true;
    }

    private void Initilize()
    {
        // Resets decimal places to the culture's percent digit count, 2 for en-US, which also
        // fires nmDecimalPlaces_ValueChanged.
        nmDecimalPlaces.Value = (decimal)nums.Culture.NumberFormat.PercentDecimalDigits;
        cbThousandSeparator.Text += string.Format("( {0} )", nums.Culture.NumberFormat.NumberGroupSeparator);
        this.lblDescriptionText.Text = LocalizedText.Localize("NumberFormatHelpText");
        this.InitializeLbFormatType();
        this.InitializeCmbCurrencySymbols();
        // Option panel stays hidden until a category is chosen.
        pnlSubcontrol.Visible = false;
    }

    private void InitializeCmbCurrencySymbols()
    {
        List<CurrencyEntry> _cultureInfoList = new List<CurrencyEntry>();
        foreach (string cstr in _strArry)
        {
            System.Globalization.CultureInfo _ci = System.Globalization.CultureInfo.GetCultureInfo(cstr);
            if (_ci != null)
            {
                CurrencyEntry _dt = new CurrencyEntry(_ci);
                if (!string.IsNullOrEmpty(_dt.DisplayName) && !string.IsNullOrEmpty(_dt.CultureName))
                {
                    // Entries sharing the builder culture's symbol are inserted at the front, so
                    // the last such culture in _strArry ends at index 0 and is preselected below.
                    if (_ci.NumberFormat.CurrencySymbol == nums.Culture.NumberFormat.CurrencySymbol)
                    {
                        _cultureInfoList.Insert(0, _dt);
                    }
                    else
                    {
                        _cultureInfoList.Add(_dt);
                    }
                }
            }
        }
        // With more than two entries, an en-US culture with user overrides gets US prefixed to its
        // symbol and goes in at index 2, giving an entry such as US$ whose CultureName is still
        // en-US.
        if (_cultureInfoList.Count > 2)
        {
            // always US$ exists
            System.Globalization.CultureInfo _ci_ = new System.Globalization.CultureInfo("en-US", true);
            if (_ci_ != null)
            {
                _ci_.NumberFormat.CurrencySymbol = "US" + _ci_.NumberFormat.CurrencySymbol;
                CurrencyEntry _dt = new CurrencyEntry(_ci_);
                if (!string.IsNullOrEmpty(_dt.DisplayName) && !string.IsNullOrEmpty(_dt.CultureName))
                {
                    _cultureInfoList.Insert(2, _dt);
                }
            }
        }
        if (_cultureInfoList.Count > 0)
        {
            cmbCurrencySymbol.DisplayMember = "DisplayName";
            cmbCurrencySymbol.ValueMember = "CultureName";
            cmbCurrencySymbol.DataSource = _cultureInfoList;
            // Selecting index 0 raises cmbCurrencySymbol_SelectedIndexChanged, which changes the
            // text only once initialized is true.
            cmbCurrencySymbol.SelectedIndex = 0;
        }
    }

    /// <summary>
    /// Label formatter.
    /// </summary>
    public object FormatValue
    {
        get
        {
            // Until CalcMaxSize has filled plugins, the plugins loop below tries nothing and the
            // trimmed text is returned.
            if (formatterAssigned) // Setterで直接Formatterを設定された場合
            {
                // holder is null, a label formatter or a GeneralCellType, whichever the last
                // setter received.
                return holder;
            }
            else if (lbFormatType.SelectedItem is ILabelEditor)
            {
                ILabelEditor plugin = (ILabelEditor)lbFormatType.SelectedItem;
                // With negatives in red, a GeneralFormatter is wrapped in a new GeneralCellType
                // carrying the flag; any other formatter type is returned without it.
                if ((negativeRed && plugin.Formatter is FarPoint.Win.Spread.Model.GeneralFormatter))
                {
                    GeneralCellType _gtype = new GeneralCellType();
                    _gtype.NegativeRed = true;
                    _gtype.InnerFormatter = (GeneralFormatter)plugin.Formatter;
                    return _gtype;
                }
                return plugin.Formatter;// ユーザーが定義したPlugInフォーマッタ
            }
            else
            {
                foreach (ILabelEditor plugin in plugins ?? new List<ILabelEditor>())  // TextBox の文字列から推定
                {
                    // Only control-less plug-ins are tried, and IsMatchingText loads the text into
                    // the plug-in so its Formatter matches FormatCode; GeneralFormatPlugin rejects
                    // only empty text, which then falls to the string below.
                    if (plugin.LabelControl == null && plugin.IsMatchingText(FormatCode))
                    {
                        if ((negativeRed && plugin.Formatter is FarPoint.Win.Spread.Model.GeneralFormatter))
                        {
                            GeneralCellType _gtype = new GeneralCellType();
                            _gtype.NegativeRed = true;
                            _gtype.InnerFormatter = (GeneralFormatter)plugin.Formatter;
                            return _gtype;
                        }
                        return plugin.Formatter;
                    }
                }
                return this.FormatCode;
            }
        }
    }

    private void CalcMaxSize(out int h, out int w)
    {
        // Plug-ins are built only on the first call; later calls report 0 by 0, so whichever of
        // OnLoad or InitializeLbFormatType runs first gets the real sizes.
        if (plugins == null)
        {
            List<ILabelEditor> _pilist = new List<ILabelEditor>();
            _pilist.Add(new DateTimeFormatPlugin());
            _pilist.Add(new GeneralFormatPlugin());
            int c = _pilist.Count;
            plugins = new List<ILabelEditor>(c);
            for (int i = 0; i < c; i++)
            {
                // Fresh clones of prototypes are kept; only those with a control are subscribed to
                // LabelChanged and listed in lbFormatType.
                var _pj = _pilist[i].Clone();
                if (_pj.LabelControl != null)
                {
                    _pj.LabelChanged += new EventHandler(this.OnApplyToItems);
                }
                plugins.Add(_pj);
                if (_pj.LabelControl != null)
                {
                    this.lbFormatType.Items.Add(_pj);
                }
            }

            w = 0;
            h = 0;
            for (int i = 0; i < plugins.Count; i++)
            {
                Control temp = plugins[i].LabelControl;
                if (temp != null)
                {
                    // Each panel is added hidden at pnlSubcontrol's position for InitializePlugIn
                    // to reveal; h and w collect the tallest and widest.
                    temp.Visible = false;
                    this.Controls.Add(temp);
                    temp.Location = this.pnlSubcontrol.Location;
                    h = Math.Max(h, temp.Height);
                    w = Math.Max(w, temp.Width);
                }
            }

        }
        else
        {
            w = 0;
            h = 0;
        }
        return;
    }

    /// <summary>
    /// Copies the selected plug-in's text when its panel reports a change; formatterAssigned is
    /// cleared here because applyingPlugin makes the text handler skip that step.
    /// </summary>
    void OnApplyToItems(object sender, EventArgs e)
    {
        applyingPlugin = true;

        formatterAssigned = false;
        this.txtFormatCode.Text = ((ILabelEditor)lbFormatType.SelectedItem).GetDisplayText();
        applyingPlugin = false;
    }

    private void InitializeLbFormatType()
    {
        // Clearing drops the selection, so lastSelectedIndex is reset to let the next pick
        // through.
        this.lbFormatType.Items.Clear();
        lastSelectedIndex = -1;
        foreach (NumberFormatType value in Enum.GetValues(typeof(NumberFormatType)))
        {
            if (value == NumberFormatType.PlugIn)
            {
                continue;
            }
            if (value == NumberFormatType.None)
            {
                // None is wrapped in parentheses; ToNumberFormatType tests that form first.
                this.lbFormatType.Items.Add(string.Format("({0})", LocalizedText.Localize("NumberFormatType." + value.ToString())));
            }
            else
            {
                this.lbFormatType.Items.Add(LocalizedText.Localize("NumberFormatType." + value.ToString()));
            }
        }
        // Plug-ins from an earlier call are re-listed after the five categories; on the first call
        // CalcMaxSize lists them itself.
        if (plugins != null)
        {
            foreach (ILabelEditor _pj in plugins)
            {
                if (_pj.LabelControl != null)
                {
                    this.lbFormatType.Items.Add(_pj);
                }
            }
        }
        int _pluginMaxHeight;   // plugin aera
        int _pluginMaxWidth;
        // CalcMaxSize fills its first out parameter with height and its second with width, so
        // _pluginMaxHeight receives the widest plug-in width; a 300 pixel panel beside an 80 pixel
        // list gives width 425.
        CalcMaxSize(out _pluginMaxWidth, out _pluginMaxHeight);

        if (_pluginMaxHeight > 0)
        {
            this.Size = new Size(this.lbFormatType.Size.Width + _pluginMaxHeight + 45, this.Size.Height);
        }

        return;
    }

    private void ApplyToTextbox()
    {
        // Before initialization, option events do nothing, so filling the controls cannot
        // overwrite loaded text.
        if (!initialized)
            return;

        string _s = lbFormatType.SelectedItem != null ? lbFormatType.SelectedItem.ToString() : string.Empty;
        if (!string.IsNullOrEmpty(_s))
        {
            NumberFormatType currentType = this.ToNumberFormatType(_s);
            FormatTypeSwitch(currentType);
        }
    }

    private void InitializePlugIn(NumberFormatType currentType)
    {
        // Every plug-in panel is hidden first so at most one shows.
        if (this.plugins != null)
        {
            foreach (ILabelEditor _d in this.plugins)
            {
                if (_d.LabelControl != null)
                {
                    _d.LabelControl.Visible = false;
                }
            }
        }
        if (currentType == NumberFormatType.None)
        {
            pnlSubcontrol.Visible = false;
            this.lblHelpText.Text = LocalizedText.Localize("NumberFormatNoneDescription");
            this.lblHelpText.Visible = true;
        }
        else if (currentType == NumberFormatType.PlugIn)
        {
            pnlSubcontrol.Visible = false;
            this.lblHelpText.Visible = false;
            ILabelEditor _pi = (ILabelEditor)this.lbFormatType.SelectedItem;
            _pi.LabelControl.Visible = true;
            _pi.LabelControl.Width = (int)(390 * this.scaleFactor);
            _pi.LabelControl.Height = (int)(150 * this.scaleFactor);
        }
        else
        {
            pnlSubcontrol.Visible = true;
            pnlSubcontrol.Width = (int)(390 * this.scaleFactor);
            this.lblHelpText.Visible = false;
            // Currency hides the separator checkbox because FormatCurrency always groups digits;
            // percentage and scientific show only decimal places.
            if (currentType == NumberFormatType.Currency)
            {
                cbThousandSeparator.Visible = false;
                cmbCurrencySymbol.Visible = true;
                lbCurrencySymbol.Visible = true;
            }
            else
            {
                cmbCurrencySymbol.Visible = false;
                lbCurrencySymbol.Visible = false;
                if (currentType == NumberFormatType.Number)
                {
                    cbThousandSeparator.Visible = true;
                    cbThousandSeparator.Width = (int)(390 * this.scaleFactor);
                }
                else
                {
                    cbThousandSeparator.Visible = false;
                }
            }
        }
    }

    private NumberFormatType ToNumberFormatType(string fcodeString)
    {
        // Parenthesized None is tested first; text matching no localized label also yields None.
        if (fcodeString == string.Format("({0})", LocalizedText.Localize("NumberFormatType." + NumberFormatType.None.ToString())))
        {
            return NumberFormatType.None;
        }
        foreach (NumberFormatType type in Enum.GetValues(typeof(NumberFormatType)))
        {
            if (fcodeString == LocalizedText.Localize("NumberFormatType." + type.ToString()))
            {
                return type;
            }
        }
        return NumberFormatType.None;
    }

    private void FormatTypeSwitch(NumberFormatType currentType)
    {
        int _decimalPlaces = Convert.ToInt32(this.nmDecimalPlaces.Value);
        switch (currentType)
        {
            case NumberFormatType.None:
                this.txtFormatCode.Text = string.Empty;
                break;

            case NumberFormatType.Number:
                bool _useThousandSeparator = cbThousandSeparator.Checked;
                this.txtFormatCode.Text = nums.FormatNumber(_decimalPlaces, _useThousandSeparator);
                break;

            case NumberFormatType.Currency:
                // With no currency selected the text stays as it is; PlugIn reaches the default
                // case and also leaves it.
                if (this.cmbCurrencySymbol.SelectedItem != null)
                {
                    CurrencyEntry _type = (CurrencyEntry)cmbCurrencySymbol.SelectedItem;
                    this.txtFormatCode.Text = nums.FormatCurrency(_type, _decimalPlaces);
                }
                break;

            case NumberFormatType.Percentage:
                this.txtFormatCode.Text = nums.FormatPercentage(_decimalPlaces);
                break;

            case NumberFormatType.Scientific:
                this.txtFormatCode.Text = nums.FormatScientific(_decimalPlaces);
                break;
            default:
                break;
        }
    }

    private void cbThousandSeparator_CheckedChanged(object sender, EventArgs e)
    {
        ApplyToTextbox();
    }

    private void cmbCurrencySymbol_SelectedIndexChanged(object sender, EventArgs e)
    {
        ApplyToTextbox();
    }

    private void cbNegativeRed_CheckedChanged(object sender, EventArgs e)
    {
        // Clearing formatterAssigned makes FormatValue rebuild its result with the new flag
        // instead of returning holder.
        this.negativeRed = ((CheckBox)sender).Checked;
        formatterAssigned = false;
    }

    private void lbFormatType_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Repeat events for an unchanged index are ignored, so they do not regenerate and
        // overwrite edited text.
        if (lbFormatType.SelectedIndex == lastSelectedIndex)
        {
            return;
        }
        formatterAssigned = false;
        lastSelectedIndex = lbFormatType.SelectedIndex;
        if (lbFormatType.SelectedItem != null)
        {
            this.SuspendLayout();
            if (plugins != null)
            {
                // A plug-in item shows its own panel and takes its text, skipping the built-in
                // options.
                if (this.lbFormatType.SelectedItem is ILabelEditor)
                {
                    this.InitializePlugIn(NumberFormatType.PlugIn);
                    this.txtFormatCode.Text = ((ILabelEditor)this.lbFormatType.SelectedItem).GetLabelText();
                    base.ResumeLayout();
                    return;
                }
            }

            string item = this.lbFormatType.SelectedItem.ToString();

            NumberFormatType currentType = this.ToNumberFormatType(item);
            // Text is regenerated before the option controls for the new category are shown.
            FormatTypeSwitch(currentType);
            this.InitializePlugIn(currentType);
            this.ResumeLayout();
        }
    }

    private void nmDecimalPlaces_ValueChanged(object sender, EventArgs e)
    {
        ApplyToTextbox();
    }

    /// <summary>
    /// Resize panel.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        int h, w;
        CalcMaxSize(out h, out w);
        // Only grows the panel, when plug-in panels are wider than the option panel or taller than
        // label2's top to the list's bottom, 137 pixels at designer coordinates (46 plus 121 minus
        // 30).
        int dw = w - pnlSubcontrol.Width;
        int dh = h - (lbFormatType.Bottom - label2.Top);
        if (dw > 0)
        {
            this.Width += dw;
        }
        if (dh > 0)
        {
            this.Height += dh;
        }
    }

    private void txtFormatCode_TextChanged(object sender, EventArgs e)
    {
        if (applyingPlugin)
        {
            return;
        }
        // Any text change invalidates holder; with a plug-in selected the text is pushed into it
        // and invalidFormat records a refusal, e.g. when DateTimeFormatPlugin's panel throws.
        formatterAssigned = false;
        if (lbFormatType.SelectedItem is ILabelEditor)
        {
            ILabelEditor plugin = null;
            plugin = (ILabelEditor)lbFormatType.SelectedItem;
            invalidFormat = !plugin.IsMatchingText(txtFormatCode.Text);
        }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            this.Font.Dispose();
            components.Dispose();
            if (plugins != null)
            {
                foreach (ILabelEditor _pi in plugins)
                {
                    _pi.Dispose();
                }
            }
        }
        base.Dispose(disposing);
    }

    #region コンポーネント デザイナで生成されたコード

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.NumericUpDown nmDecimalPlaces;
    private System.Windows.Forms.CheckBox cbThousandSeparator;
    private System.Windows.Forms.ComboBox cmbCurrencySymbol;
    private System.Windows.Forms.Label lbCurrencySymbol;
    private System.Windows.Forms.ListBox lbFormatType;
    private System.Windows.Forms.Label label1;
    /// <summary>
    /// Holds decimal places, separator and currency controls; plug-in panels sit at its location
    /// rather than inside it.
    /// </summary>
    private System.Windows.Forms.Panel pnlSubcontrol;
    /// <summary>
    /// FormatCode reads it trimmed; its initial text #,##0.00 equals FormatNumber(2, true) under
    /// en-US.
    /// </summary>
    private System.Windows.Forms.TextBox txtFormatCode;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label lblHelpText;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label lblDescriptionText;
    private System.Windows.Forms.CheckBox cbNegativeRed;

    /// <summary> 
    /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
    /// Win フォーム デザイナで変更しないでください。
    /// </summary>
    private void InitializeComponent()
    {
        this.Font = new System.Drawing.Font("Meiryo UI", 9F);
        this.nmDecimalPlaces = new System.Windows.Forms.NumericUpDown();
        this.cbThousandSeparator = new System.Windows.Forms.CheckBox();
        this.cmbCurrencySymbol = new System.Windows.Forms.ComboBox();
        this.lbCurrencySymbol = new System.Windows.Forms.Label();
        this.lbFormatType = new System.Windows.Forms.ListBox();
        this.label1 = new System.Windows.Forms.Label();
        this.pnlSubcontrol = new System.Windows.Forms.Panel();
        this.txtFormatCode = new System.Windows.Forms.TextBox();
        this.label3 = new System.Windows.Forms.Label();
        this.lblHelpText = new System.Windows.Forms.Label();
        this.label2 = new System.Windows.Forms.Label();
        this.lblDescriptionText = new System.Windows.Forms.Label();
        this.cbNegativeRed = new System.Windows.Forms.CheckBox();
        ((System.ComponentModel.ISupportInitialize)(this.nmDecimalPlaces)).BeginInit();
        this.pnlSubcontrol.SuspendLayout();
        this.SuspendLayout();
        // 
        // nmDecimalPlaces
        // 
        this.nmDecimalPlaces.Location = new System.Drawing.Point(140, 10);
        this.nmDecimalPlaces.Name = "nmDecimalPlaces";
        this.nmDecimalPlaces.Size = new System.Drawing.Size(43, 20);
        this.nmDecimalPlaces.TabIndex = 1;
        this.nmDecimalPlaces.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        this.nmDecimalPlaces.Value = new decimal(new int[] {
        2,
        0,
        0,
        0});
        this.nmDecimalPlaces.ValueChanged += new System.EventHandler(this.nmDecimalPlaces_ValueChanged);
        // 
        // cbThousandSeparator
        // 
        this.cbThousandSeparator.AutoSize = true;
        this.cbThousandSeparator.Checked = true;
        this.cbThousandSeparator.CheckState = System.Windows.Forms.CheckState.Checked;
        this.cbThousandSeparator.Location = new System.Drawing.Point(11, 35);
        this.cbThousandSeparator.Name = "cbThousandSeparator";
        this.cbThousandSeparator.Size = new System.Drawing.Size(124, 17);
        this.cbThousandSeparator.TabIndex = 2;
        this.cbThousandSeparator.Text = "Use 1000 &Separator ";
        this.cbThousandSeparator.UseVisualStyleBackColor = true;
        this.cbThousandSeparator.Visible = false;
        this.cbThousandSeparator.CheckedChanged += new System.EventHandler(this.cbThousandSeparator_CheckedChanged);
        // 
        // cmbCurrencySymbol
        // 
        this.cmbCurrencySymbol.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.cmbCurrencySymbol.FormattingEnabled = true;
        this.cmbCurrencySymbol.Location = new System.Drawing.Point(14, 55);
        this.cmbCurrencySymbol.Name = "cmbCurrencySymbol";
        this.cmbCurrencySymbol.Size = new System.Drawing.Size(180, 21);
        this.cmbCurrencySymbol.TabIndex = 4;
        this.cmbCurrencySymbol.Text = "$";
        this.cmbCurrencySymbol.Visible = false;
        this.cmbCurrencySymbol.SelectedIndexChanged += new System.EventHandler(this.cmbCurrencySymbol_SelectedIndexChanged);
        // 
        // lbCurrencySymbol
        // 
        this.lbCurrencySymbol.AutoSize = true;
        this.lbCurrencySymbol.Location = new System.Drawing.Point(11, 35);
        this.lbCurrencySymbol.Name = "lbCurrencySymbol";
        this.lbCurrencySymbol.Size = new System.Drawing.Size(89, 13);
        this.lbCurrencySymbol.TabIndex = 3;
        this.lbCurrencySymbol.Text = "C&urrency Symbol:";
        this.lbCurrencySymbol.Visible = false;
        // 
        // lbFormatType
        // 
        this.lbFormatType.FormattingEnabled = true;
        this.lbFormatType.Location = new System.Drawing.Point(11, 46);
        this.lbFormatType.Name = "lbFormatType";
        this.lbFormatType.Size = new System.Drawing.Size(80, 121);
        this.lbFormatType.TabIndex = 1;
        this.lbFormatType.SelectedIndexChanged += new System.EventHandler(this.lbFormatType_SelectedIndexChanged);
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Location = new System.Drawing.Point(9, 12);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(83, 13);
        this.label1.TabIndex = 0;
        this.label1.Text = "&Decimal Places:";
        this.label1.AutoSize = true;
        // 
        // pnlSubcontrol
        // 
        this.pnlSubcontrol.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.pnlSubcontrol.Controls.Add(this.nmDecimalPlaces);
        this.pnlSubcontrol.Controls.Add(this.cbThousandSeparator);
        this.pnlSubcontrol.Controls.Add(this.cmbCurrencySymbol);
        this.pnlSubcontrol.Controls.Add(this.lbCurrencySymbol);
        this.pnlSubcontrol.Controls.Add(this.label1);
        this.pnlSubcontrol.Location = new System.Drawing.Point(96, 30);
        this.pnlSubcontrol.Name = "pnlSubcontrol";
        this.pnlSubcontrol.Size = new System.Drawing.Size(197, 79);
        this.pnlSubcontrol.AutoSize = true;
        this.pnlSubcontrol.TabIndex = 2;
        // 
        // txtFormatCode
        // 
        this.txtFormatCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.txtFormatCode.Location = new System.Drawing.Point(11, 191);
        this.txtFormatCode.Name = "txtFormatCode";
        this.txtFormatCode.Size = new System.Drawing.Size(279, 20);
        this.txtFormatCode.TabIndex = 4;
        this.txtFormatCode.Text = "#,##0.00";
        // 
        // label3
        // 
        this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this.label3.AutoSize = true;
        this.label3.Location = new System.Drawing.Point(8, 175);
        this.label3.Name = "label3";
        this.label3.Size = new System.Drawing.Size(70, 13);
        this.label3.TabIndex = 3;
        this.label3.Text = "&Format Code:";
        this.label3.AutoSize = true;
        // 
        // cbNegativeRed
        // 
        this.cbNegativeRed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this.cbNegativeRed.AutoSize = true;
        this.cbNegativeRed.Checked = false;
        this.cbNegativeRed.CheckState = System.Windows.Forms.CheckState.Unchecked;
        this.cbNegativeRed.Location = new System.Drawing.Point(11, 215);
        this.cbNegativeRed.Name = "cbNegativeRed";
        this.cbNegativeRed.Size = new System.Drawing.Size(124, 17);
        this.cbNegativeRed.TabIndex = 5;
        this.cbNegativeRed.Text = "Negative Red";
        this.cbNegativeRed.UseVisualStyleBackColor = true;
        this.cbNegativeRed.Visible = true;
        this.cbNegativeRed.CheckedChanged += new System.EventHandler(this.cbNegativeRed_CheckedChanged);
        // 
        // lblHelpText
        // 
        this.lblHelpText.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.lblHelpText.Location = new System.Drawing.Point(108, 40);
        this.lblHelpText.Name = "lblHelpText";
        this.lblHelpText.Size = new System.Drawing.Size(185, 65);
        this.lblHelpText.AutoSize = true;
        this.lblHelpText.TabIndex = 34;
        this.lblHelpText.TabStop = false;
        this.lblHelpText.BackColor = System.Drawing.SystemColors.Window;

        // 
        // label2
        // 
        this.label2.AutoSize = true;
        this.label2.Location = new System.Drawing.Point(12, 30);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(52, 13);
        this.label2.TabIndex = 0;
        this.label2.Text = "&Category:";
        this.label2.AutoSize = true;
        // 
        // lblDescriptionText
        // 
        this.lblDescriptionText.AutoSize = true;
        this.lblDescriptionText.Location = new System.Drawing.Point(8, 9);
        this.lblDescriptionText.Name = "lblDescriptionText";
        this.lblDescriptionText.Size = new System.Drawing.Size(0, 13);
        this.lblDescriptionText.TabIndex = 35;
        this.lblDescriptionText.AutoSize = true;
        // 
        // NumberFormatPanel
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.ClientSize = new System.Drawing.Size(298, 272);
        this.Controls.Add(this.lblDescriptionText);
        this.Controls.Add(this.label2);
        this.Controls.Add(this.lbFormatType);
        this.Controls.Add(this.pnlSubcontrol);
        this.Controls.Add(this.txtFormatCode);
        this.Controls.Add(this.label3);
        this.Controls.Add(this.cbNegativeRed);
        this.Controls.Add(this.lblHelpText);
        this.Name = "NumberFormatPanel";
        ((System.ComponentModel.ISupportInitialize)(this.nmDecimalPlaces)).EndInit();
        this.pnlSubcontrol.ResumeLayout(false);
        this.pnlSubcontrol.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion コンポーネント デザイナで生成されたコード
}
