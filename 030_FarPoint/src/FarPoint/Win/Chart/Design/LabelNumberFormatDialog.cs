/*
 * Runs a modal dialog in which the user builds or types a number format code for chart labels,
 * either from built-in categories or through formatter plugins. A caller is expected to call
 * SetFormatCode or LoadFormatter before showing it. Those calls fill the category list (built-in
 * types first, then plugin clones taken from ChartModel.m_) and the currency combo, then set
 * m_bInitiate so that later control events rebuild the code. The nested NumberFormatMaker turns
 * the chosen category, decimal places, grouping and currency into .NET custom format strings and
 * writes them to txtFormatCode. Plugin categories show their own editing control and trade format
 * codes with that text box. Formatter returns either a plugin formatter or the plain code string.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using System.Resources;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// LabelNumberFormatDialog
    /// </summary>
    internal class LabelNumberFormatDialog : Form
    {
        /// <summary>
        /// CurrencyInfo of Number format dialog
        /// </summary>
        private class CurrencyInfo
        {
            /// <summary>
            /// Field initializers run before this body, so the display name becomes "$" and the
            /// culture name "en-US".
            /// </summary>
            public CurrencyInfo()
            {
                m_dispName = m_currencySymb;
                m_cultureName = m_defaultCulture;
            }
            /// <summary>
            /// Cultures whose name occurs in the concatenated string get the bare currency symbol.
            /// ko-KR gets "symbol - English name", and every other culture gets "symbol -
            /// DisplayName". GetCurrency later cuts the text back at the " - " separator.
            /// </summary>
            public CurrencyInfo(CultureInfo cult )
            {
                m_currencySymb = "$";
                m_defaultCulture = "en-US";
                if ("en-USja-JPeu-ESen-GB".IndexOf(cult.Name) != -1)
                {
                    m_dispName = string.Format("{0}", cult.NumberFormat.CurrencySymbol);
                }
                else if ("ko-KR".Equals(cult.Name))
                {
                    m_dispName = string.Format("{0} - {1}", cult.NumberFormat.CurrencySymbol, cult.EnglishName);
                }
                else
                {
                    m_dispName = string.Format("{0} - {1}", cult.NumberFormat.CurrencySymbol, cult.DisplayName);
                }
                m_cultureName = cult.Name;
            }

            /// <summary>
            /// SetupCurrency_ binds the combo by the literal names "DisplayName" and "CultureName",
            /// so renaming either property breaks that binding without a compile error.
            /// </summary>
            public string DisplayName 
            { 
                get { return m_dispName; }
                set { m_dispName = value; }
            }
            public string CultureName 
            { 
                get { return m_cultureName; }
                set { m_cultureName = value; }
            }

            /// <summary>
            /// default currency symbol
            /// </summary>
            public string DefaultCurrencySymbol 
            {
                get { return m_currencySymb; }
            }

            private string m_dispName;
            private string m_cultureName;
            private string m_currencySymb = "$";
            private string m_defaultCulture = "en-US";
        }

        /// <summary>
        /// Get the format string of number format dialog
        /// </summary>
        private class NumberFormatMaker
        {
            /// <summary>
            /// The getter falls back to the first entry of the owner's m_cultureArray while no
            /// culture has been set. The setter refreshes the cached decimal separator and percent
            /// symbol only when the culture actually changes, and GetPercentage and GetExponential
            /// read those cached values.
            /// </summary>
            internal CultureInfo PrimaryCulture
            {
                get
                {
                    if (m_primaryCulture != null)
                    {
                        return m_primaryCulture;
                    }
                    return CultureInfo.GetCultureInfo(_owner.m_cultureArray[0]);
                }
                set 
                { 
                    if (m_primaryCulture != value)
                    {
                        m_primaryCulture = value;
                        m_decimalSep = m_primaryCulture.NumberFormat.NumberDecimalSeparator;
                        m_percentSymb = m_primaryCulture.NumberFormat.PercentSymbol;
                    }
                }
            }

            private CultureInfo m_primaryCulture = null;

            /// <summary>
            /// "0" is the .NET custom-format placeholder for a digit that is always shown. "#" is
            /// the placeholder for a digit that is shown only when significant.
            /// </summary>
            private string m_digit = "0";
            private string m_digitNonZero = "#";

            private string m_percentSymb = "%";
            private string m_decimalSep = ".";

            /// <summary>
            /// "E+00" is scientific notation with an explicit sign and at least two exponent
            /// digits.
            /// </summary>
            private string m_expSymb = "E+00";

            /// <summary>
            /// Slot 0 takes the currency symbol and slot 1 the number pattern, so the symbol
            /// becomes a prefix.
            /// </summary>
            private string m_currencyFormat = "{0}{1}";

            private LabelNumberFormatDialog _owner;

            /// <summary>
            /// The culture is assigned through PrimaryCulture rather than the field, so the
            /// separator and percent symbol are cached at the same time.
            /// </summary>
            internal NumberFormatMaker(LabelNumberFormatDialog owner, CultureInfo currencyCult)
            {
                _owner = owner;
                PrimaryCulture = currencyCult;
            }

            /// <summary>
            /// Get format string of number format 
            /// </summary>
            /// <param name="decDigit"></param>
            /// <param name="isGroup"></param>
            /// <returns></returns>
            internal string GetNumber(int decDigit, bool isGroup)
            {
                return GetNumber_(PrimaryCulture, decDigit, isGroup);
            }

            /// <summary>
            /// Gets the format string of number format
            /// </summary>
            /// <param name="ci"></param>
            /// <param name="decDigit"></param>
            /// <param name="isGroup"></param>
            /// <returns></returns>
            private string GetNumber_(CultureInfo ci, int decDigit, bool isGroup)
            {
                // Builds the code from pieces. With grouping on, an en-US primary culture and 2
                // places, the pieces are "#", ",", "#", "#", "0", ".", "0", "0", which join to
                // "#,##0.00". With grouping off and 0 places the result is "0". The separators
                // come from m_primaryCulture.
                List<string> Digit = new List<string>();

                if (isGroup)
                {
                    Digit.AddRange(new string[] { m_digitNonZero, m_primaryCulture.NumberFormat.NumberGroupSeparator, m_digitNonZero, m_digitNonZero });
                }
                Digit.Add(m_digit);
                PutDecimal_(Digit, m_primaryCulture.NumberFormat.NumberDecimalSeparator, decDigit);

                return string.Join("", Digit.ToArray());
            }

            /// <summary>
            /// Adds nothing when decimalPlaces is zero or negative, so whole-number formats get no
            /// trailing separator.
            /// </summary>
            private void PutDecimal_(List<string> listDigit, string NumberDecimalSeparator, int decimalPlaces )
            {
                if (decimalPlaces > 0)
                {
                    listDigit.Add(NumberDecimalSeparator);
                    for (int i = 0; i < decimalPlaces; ++i)
                    {
                        listDigit.Add(m_digit);
                    }
                }
            }
            
            /// <summary>
            /// Get format string of percentage format
            /// </summary>
            /// <param name="decDigit"></param>
            /// <returns></returns>
            internal string GetPercentage(int decDigit)
            {
                // Produces the shape "0" + separator + decimal zeros + percent symbol, for example
                // "0.00%" for 2 places under en-US, or "0%" for 0 places.
                List<string> Percent = new List<string>();
                Percent.Add(m_digit);
                PutDecimal_(Percent, m_decimalSep, decDigit);
                Percent.Add(m_percentSymb);
                return string.Join("", Percent.ToArray());
            }

            /// <summary>
            ///  Get format string of Exponential format
            /// </summary>
            /// <param name="decDigit"></param>
            /// <returns></returns>
            internal string GetExponential(int decDigit)
            {
                // With 2 places the result is "0.00E+00". With 0 places the else branch still
                // appends the separator, giving "0.E+00".
                List<string> Exp = new List<string>();
                Exp.Add(m_digit);
                if (decDigit > 0)
                {
                    PutDecimal_(Exp, m_decimalSep, decDigit);
                }
                else
                {
                    Exp.Add(m_decimalSep);
                }
                return string.Join("", Exp.ToArray()) + m_expSymb;
            }

            /// <summary>
            /// Get format string of Currncy  format
            /// </summary>
            internal string GetCurrency(CurrencyInfo currencyInfo, int decDigit)
            {
                // The culture comes from the CultureName of the selected combo entry, and the
                // number part always uses grouping.
                CultureInfo ci = CultureInfo.GetCultureInfo(currencyInfo.CultureName);

                if (ci == null)
                {
                    ci = PrimaryCulture;
                }
                string number = GetNumber_(ci, decDigit, true);
                string symbol = !string.IsNullOrEmpty(currencyInfo.DisplayName)
                    ? currencyInfo.DisplayName
                    : ci.NumberFormat.CurrencySymbol;
                int nameSep = symbol.IndexOf(" - ");
                if (nameSep >= 0)
                {
                    symbol = symbol.Substring(0, nameSep);
                }
                // "{0}{1}" puts the symbol directly before the number. With DisplayName "$" and 2
                // places the result is "$#,##0.00". For the other cultures only the symbol before
                // the " - name" part becomes the prefix.
                return string.Format(m_currencyFormat, symbol, number);
            }

            /// <summary>
            /// Builds the CultureInfo objects for m_cultureArray in the same order as the array.
            /// </summary>
            internal CultureInfo[] GetCultures()
            {
                List<CultureInfo> infos = new List<CultureInfo>();

                for (int i = 0; i < _owner.m_cultureArray.Length; ++i)
                {
                    CultureInfo inst =
                        CultureInfo.GetCultureInfo(_owner.m_cultureArray[i]);

                    if (inst != null)
                    {
                        infos.Add(inst);
                    }
                }
                return infos.ToArray(); 
            }
        }

        /// <summary>
        /// None and PlugIn are not ordinary categories. SetupUI_ skips PlugIn and shows None in
        /// parentheses. The remaining four names are also used as resource keys in the form
        /// "NumberFormatType.&lt;name&gt;".
        /// </summary>
        private enum NumberFormatType
        {
            None,
            Number,
            Currency,
            Percentage,
            Scientific,
            PlugIn
        }

        /// <summary>
        /// Order matters: entry 0 is PrimaryCulture's fallback, and this order sets the starting
        /// order of the currency combo.
        /// </summary>
        private string[] m_cultureArray = { "ja-JP", "en-US", "eu-ES", "en-GB", "ko-KR", "zh-HK" };

        private LabelNumberFormatDialog.NumberFormatMaker m_numFmtMaker;
        /// <summary>
        /// Stays false until SetFormatCode or LoadFormatter finishes. Until then,
        /// UpdateNumberFormatText_ ignores the control events that setup raises, so the given
        /// format code is not overwritten.
        /// </summary>
        private bool m_bInitiate;
        /// <summary>
        /// Stays null until InitializeLabelFormatter first runs. Afterwards it holds this dialog's
        /// clones of every registered plugin, including those without an editing control.
        /// </summary>
        private List<ILabelFormatterPlugin> m_labelFormatters= null;
        /// <summary>
        /// Set while a plugin pushes its code into the text box, so txtFormatCode_TextChanged does
        /// not send that same text back to the plugin.
        /// </summary>
        private bool m_bUpdating = false;
        /// <summary>
        /// Records whether the selected plugin rejected the last text typed into the format-code
        /// box.
        /// </summary>
        private bool m_formatCodeInvalid;
        /// <summary>
        /// Starts at -1 so the first real selection is always handled. A repeated event for the
        /// same index is then ignored.
        /// </summary>
        private int m_lastIndex = -1;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LabelNumberFormatDialog()
        {
            // The controls must exist before the handler is hooked and the captions are localized.
            // The maker is created last, with the current UI culture as its primary culture.
            InitializeComponent();
            this.txtFormatCode.TextChanged += new EventHandler(this.txtFormatCode_TextChanged);
            LocalizeString();
            // 値を設定しとく
            m_numFmtMaker = new LabelNumberFormatDialog.NumberFormatMaker(this, CultureInfo.CurrentCulture);
            m_bInitiate = false;
        }

        /// <summary>
        /// ビュー部を適用した文字列にする
        /// </summary>
        private void LocalizeString()
        {
            this.Text = DefaultResources.LabelNumberFormatDialog_Caption;
            this.btnCancel.Text = DefaultResources.LabelNumberFormatDialog_ButtonCancel_Text;
            this.btnOK.Text = DefaultResources.LabelNumberFormatDialog_ButtonOK_Text;
            this.cbThousandSeparator.Text= DefaultResources.LabelNumberFormatDialog_CbThousandSeparator_Text;
            this.cmbCurrencySymbol.Text = DefaultResources.LabelNumberFormatDialog_CmbCurrencySymbol_Text;
            this.label1.Text = DefaultResources.LabelNumberFormatDialog_Label1_Text;
            this.label2.Text = DefaultResources.LabelNumberFormatDialog_Label2_Text;
            this.label3.Text = DefaultResources.LabelNumberFormatDialog_Label3_Text;
            this.lbCurrencySymbol.Text = DefaultResources.LabelNumberFormatDialog_LbCurrencySymbol_Text;
        }

        /// <summary>
        /// Gets/Sets String about the number format.
        /// </summary>
        public string FormatCode
        {
            get
            {
                // Surrounding spaces are trimmed, so a code typed with stray spaces is returned
                // without them.
                return txtFormatCode.Text.Trim();
            }
            set
            {
                this.txtFormatCode.Text = value;
            }
        }

        /// <summary>
        /// setup a number format user interface
        /// </summary>
        /// <param name="numberFormat"></param>
        public void SetFormatCode(string numberFormat)
        {
            // The text is set before the controls are initialized, and m_bInitiate is raised only
            // afterwards. Combo and spinner events fired during setup therefore leave this code in
            // place.
            this.FormatCode = numberFormat;
            InitializeControls_();
            m_bInitiate = true;
        }

        /// <summary>
        /// Initializing a control from ILabelFormatter
        /// </summary>
        public void LoadFormatter(ILabelFormatter formatter)
        {
            // The controls are initialized first so that the list box already holds the plugin
            // entries that are searched below.
            InitializeControls_();
            if (formatter == null)
            {
                this.txtFormatCode.Text = string.Empty;
            }
            else
            {
                bool found = false;

                // Picks the first plugin, in list order, that has an editing control and reports
                // it can edit this formatter. Built-in category strings fail the type test and are
                // skipped.
                foreach (object item in this.lbFormatType.Items)
                {
                    if (item is ILabelFormatterPlugin)
                    {
                        ILabelFormatterPlugin plugin = (ILabelFormatterPlugin)item;
                        if (plugin.EditingControl != null 
                            && plugin.CanEdit(formatter))
                        {
                            // Selecting the item raises lbFormatType_SelectedIndexChanged, which
                            // shows the plugin control and writes the plugin's UI code. The lines
                            // below then initialize the plugin and replace that text with the
                            // formatter's own FormatString.
                            this.lbFormatType.SelectedItem = item;
                            found = true;
                            break;
                        }
                    }
                }

                if (found)
                {
                    // プラグインで対応できるものがある
                    ShowNumberForamtPanel_(NumberFormatType.PlugIn);
                    ILabelFormatter format = formatter;
                    ((ILabelFormatterPlugin)this.lbFormatType.SelectedItem).Init(format);
                    // Writing the text box raises txtFormatCode_TextChanged, which hands this code
                    // back to the selected plugin through SetFormatCode.
                    this.txtFormatCode.Text = format.FormatString;
                }
                else
                {
                    // No plugin matched, so the raw code is shown and no category is selected.
                    this.txtFormatCode.Text = formatter.FormatString;
                }
            }
            m_bInitiate = true;
        }

        private void InitializeControls_()
        {
            // The decimal spinner starts from the primary culture's PercentDecimalDigits rather
            // than from the designer default of 2.
            nmDecimalPlaces.Value =
                (decimal)m_numFmtMaker.PrimaryCulture.NumberFormat.PercentDecimalDigits;
            // Appends the culture's group separator to the checkbox caption, for example "( , )"
            // under en-US.
            this.cbThousandSeparator.Text +=
                string.Format("( {0} )", m_numFmtMaker.PrimaryCulture.NumberFormat.NumberGroupSeparator);
            this.lblDescriptionText.Text = DefaultResources.LabelNumberFormatHelpText;

            // ＵＩをセットアップ
            SetupUI_();

            // カルチャ／通貨記号をセットアップ
            SetupCurrency_();

            // The options panel stays hidden until a category is chosen, and
            // ShowNumberForamtPanel_ then decides which panel shows.
            this.pnlSubcontrol.Visible = false;
        }

        /// <summary>
        /// Fills the currency combo with one entry per culture in m_cultureArray, keeping entries
        /// whose display and culture names are both non-empty.
        /// </summary>
        private void SetupCurrency_()
        {
            // Arraylistではだめだ
            List<CurrencyInfo> list = new List<CurrencyInfo>();

            foreach (string cultInfoStr in m_cultureArray)
            {
                CultureInfo cultInfo =
                    CultureInfo.GetCultureInfo(cultInfoStr);

                if (cultInfo != null)
                {
                    LabelNumberFormatDialog.CurrencyInfo currencyInfo =
                        new CurrencyInfo(cultInfo);
                    
                    if (!string.IsNullOrEmpty(currencyInfo.DisplayName)
                        && !string.IsNullOrEmpty(currencyInfo.CultureName))
                    {
                        // An entry whose currency symbol equals the primary culture's goes to the
                        // front. Several such entries end up in reverse order, because each later
                        // one is inserted at index 0.
                        if (cultInfo.NumberFormat.CurrencySymbol == m_numFmtMaker.PrimaryCulture.NumberFormat.CurrencySymbol)
                        {
                            list.Insert(0, currencyInfo);
                            continue;
                        }
                        list.Add(currencyInfo);
                    }
                }
            }
            // When more than two entries exist, a writable en-US culture is created, its symbol is
            // changed to "US$", and the result is inserted as the third entry. The symbol can be
            // changed because the constructor returns a writable culture, whereas GetCultureInfo
            // returns a read-only one. en-US is in the CurrencyInfo short list, so that entry is
            // displayed as just "US$".
            if (list.Count > 2)
            {
                CultureInfo cultInfo = new CultureInfo("en-US", true);
                if (cultInfo != null)
                {
                    cultInfo.NumberFormat.CurrencySymbol = "US" + cultInfo.NumberFormat.CurrencySymbol;

                    LabelNumberFormatDialog.CurrencyInfo currencyInfo =
                        new CurrencyInfo(cultInfo);

                    if (!string.IsNullOrEmpty(currencyInfo.DisplayName)
                        && !string.IsNullOrEmpty(currencyInfo.CultureName))
                    {
                        list.Insert(2, currencyInfo);
                    }
                }
            }
            // 選ばれる文化が複数あるときは、選択ができるように
            if (list.Count > 0)
            {
                // Setting SelectedIndex raises cmbCurrencySymbol_SelectedIndexChanged, which
                // m_bInitiate gates during setup.
                this.cmbCurrencySymbol.DisplayMember = "DisplayName";
                this.cmbCurrencySymbol.ValueMember = "CultureName";
                this.cmbCurrencySymbol.DataSource = list;
                this.cmbCurrencySymbol.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// returns fucus object
        /// </summary>
        public object Formatter
        {
            // The result is either a plugin formatter object or the trimmed code string, so
            // callers must check its type.
            get
            {
                if (lbFormatType.SelectedItem is ILabelFormatterPlugin)
                {
                    ILabelFormatterPlugin plugin = (ILabelFormatterPlugin)lbFormatType.SelectedItem;
                    return plugin.Formatter;
                }
                else
                {
                    // Plugins without an editing control are offered the typed code in list order.
                    // The first one that accepts it through SetFormatCode supplies the formatter.
                    foreach (ILabelFormatterPlugin plugin in m_labelFormatters)
                    {
                        if (plugin.EditingControl == null 
                            && plugin.SetFormatCode(FormatCode))
                        {
                            return plugin.Formatter;
                        }
                    }
                }
                return FormatCode;
            }
        }

        /// <summary>
        /// Collect the size properties of a local control
        /// </summary>
        /// <param name="maxHeight"></param>
        /// <param name="maxWidth"></param>
        private void InitializeLabelFormatter(out int maxHeight, out int maxWidth)
        {
            // Does its work only on the first call, while m_labelFormatters is null. Each plugin
            // from ChartModel.m_ is cloned so that this dialog edits its own copies. Later calls
            // return zero sizes, so only the first caller gets the largest editing-control height
            // and width.
            if (m_labelFormatters == null)
            {
                List<ILabelFormatterPlugin> formatters
                    = ChartModel.m_;

                int count = formatters.Count;
                m_labelFormatters = new List<ILabelFormatterPlugin>(count);
                for (int i = 0; i < count; i++)
                {
                    ILabelFormatterPlugin plugin = formatters[i].Clone();
                    if (plugin.EditingControl != null)
                    {
                        // Only plugins with an editing control are listed as categories after the
                        // built-in ones, and only they get the code-changed handler.
                        plugin.FormatCodeChanged += new EventHandler(
                            InitializeLabelFormatter_Plugin_FormatCodeChanged);
                    }
                    m_labelFormatters.Add(plugin);
                    if (plugin.EditingControl != null)
                    {
                        this.lbFormatType.Items.Add(plugin);
                    }
                }


                maxHeight = 0;
                maxWidth = 0;
                for (int i = 0, c = m_labelFormatters.Count; i < c; i++)
                {
                    ILabelFormatterPlugin plugin =
                        m_labelFormatters[i];
                    Control customCollection = plugin.EditingControl;
                    if (customCollection != null)
                    {
                        customCollection.Visible = false;
                        customCollection.Dock = DockStyle.Fill;
                        // Each editing control shares column 1, row 0 with the help text and the
                        // options panel, and starts hidden until ShowNumberForamtPanel_ shows it.
                        this.tlayMain.Controls.Add(customCollection, 1, 0);
                        customCollection.Location = pnlSubcontrol.Location;

                        maxHeight = Math.Max(maxHeight, customCollection.Height);
                        maxWidth = Math.Max(maxWidth, customCollection.Width);
                    }
                }

                return;
            }
            maxHeight = 0;
            maxWidth = 0;
        }

        /// <summary>
        /// Copies the plugin's current code into the text box. m_bUpdating stops
        /// txtFormatCode_TextChanged from feeding that text back into the plugin.
        /// </summary>
        private void InitializeLabelFormatter_Plugin_FormatCodeChanged(object sender, EventArgs e)
        {
            m_bUpdating = true;
            this.txtFormatCode.Text =
                ((ILabelFormatterPlugin)this.lbFormatType.SelectedItem)
                .GetFormatCode();
            m_bUpdating = false;
        }


        /// <summary>
        /// sets up UI control.
        /// </summary>
        private void SetupUI_()
        {
            // 列挙型の数だけある
            foreach (NumberFormatType value
                in Enum.GetValues(typeof(NumberFormatType)))
            {
                // PlugIn is skipped because plugin entries are added as objects by
                // InitializeLabelFormatter. None is wrapped in parentheses, and
                // GetNumberFormatTypeString_ checks for that parenthesized form.
                if (value == NumberFormatType.PlugIn)
                {
                    continue;
                }
                if (value == NumberFormatType.None)
                {
                    lbFormatType.Items.Add(
                        string.Format("({0})",
                            DefaultResources.ResourceManager
                            .GetString("NumberFormatType." + value.ToString())));
                }
                else
                {
                    lbFormatType.Items.Add(
                        DefaultResources.ResourceManager
                        .GetString("NumberFormatType." + value.ToString()));
                }
            }


            int subHeight = 0;
            int subWidth = 0;
            InitializeLabelFormatter(out subHeight, out subWidth);

            // Widens the dialog to the list width plus the widest plugin editor plus 45 pixels.
            // For example, a list 80 wide with a 250-wide editor gives 375. The height is kept.
            this.Size = new Size(
                this.lbFormatType.Size.Width + subWidth + 45, this.Size.Height);
        }

        /// <summary>
        /// 基盤
        /// </summary>
        private void UpdateNumberFormatText_()
        {
            // Does nothing before initialization is complete. Otherwise it regenerates the code
            // for the category whose displayed text is selected.
            if (!m_bInitiate)
            {
                return;
            }

            // 選択アイテムがあるかどうか
            string str = (lbFormatType.SelectedItem != null) ? lbFormatType.SelectedItem.ToString() : string.Empty;
            if (!string.IsNullOrEmpty(str))
            {
                NumberFormatType type = GetNumberFormatTypeString_(str);
                ChangeFormatWithCtrlOption_(type);
            }
        }

        /// <summary>
        /// Shows the panel that matches the number format type.
        /// </summary>
        /// <param name="numFormatType"></param>
        private void ShowNumberForamtPanel_(NumberFormatType numFormatType)
        {
            // Every plugin editor is hidden first, so at most one of them is visible after this
            // call.
            if (m_labelFormatters != null)
            {
                foreach (ILabelFormatterPlugin plugin in
                    this.m_labelFormatters)
                {
                    if (plugin.EditingControl != null)
                    {
                        plugin.EditingControl.Visible = false;
                    }
                }
            }

            // None shows only the help text. PlugIn shows only the selected plugin's editor. The
            // built-in categories show the options panel, with the currency controls only for
            // Currency and the separator checkbox only for Number.
            if (numFormatType == NumberFormatType.None)
            {
                this.pnlSubcontrol.Visible = false;
                this.lblHelpText.Text = DefaultResources.LabelNumberFormatNoneDescription;
                this.lblHelpText.Visible = true;
            }
            else if (numFormatType == NumberFormatType.PlugIn)
            {
                this.pnlSubcontrol.Visible = false;
                this.lblHelpText.Visible = false;

                ILabelFormatterPlugin plugin =
                    (ILabelFormatterPlugin)this.lbFormatType.SelectedItem;

                plugin.EditingControl.Visible = true;
            }
            else
            {
                this.pnlSubcontrol.Visible = true;
                this.lblHelpText.Visible = false;

                if (numFormatType == NumberFormatType.Currency)
                {
                    this.cbThousandSeparator.Visible = false;
                    this.cmbCurrencySymbol.Visible = true;
                    this.lbCurrencySymbol.Visible = true;
                }
                else
                {
                    this.cmbCurrencySymbol.Visible = false;
                    this.lbCurrencySymbol.Visible = false;

                    if (numFormatType == NumberFormatType.Number)
                    {
                        this.cbThousandSeparator.Visible = true;
                    }
                    else
                    {
                        this.cbThousandSeparator.Visible = false;
                    }
            
            
                }
            }
        }

        /// <summary>
        /// Number format.
        /// This method returns the number format type with enum
        /// that matches the displayed category text.
        /// </summary>
        /// <param name="desiredNumberFormat"></param>
        /// <returns>number format</returns>
        private NumberFormatType GetNumberFormatTypeString_(string desiredNumberFormat)
        {
            // The parenthesized None caption is matched first. Any other text is compared against
            // the resource string of each enum value, and text that matches none of them maps to
            // None.
            if (desiredNumberFormat == string.Format("({0})",
                    DefaultResources.ResourceManager
                    .GetString(
                    "NumberFormatType." + 
                    NumberFormatType.None.ToString())))
            {
                return NumberFormatType.None;
            }

            NumberFormatType numfmt = NumberFormatType.None;
            foreach (NumberFormatType value 
                in Enum.GetValues(typeof(NumberFormatType)))
            {
                if (desiredNumberFormat == DefaultResources.ResourceManager
                    .GetString("NumberFormatType." + value.ToString()))
                {
                    numfmt = value;
                    break;
                }
            }
            return numfmt;
        }

        /// <summary>
        /// This method change number format into correspond to format string with control option  
        /// </summary>
        /// <param name="numFormatType"></param>
        private void ChangeFormatWithCtrlOption_(NumberFormatType numFormatType)
        {
            // 変数宣言してキャスト
            int decimalPlaces = Convert.ToInt32(nmDecimalPlaces.Value);

            // numformatter。
            switch (numFormatType)
            {
                // None clears the code. Currency with no combo selection leaves the current code
                // unchanged, and PlugIn falls through to the default case, so the text stays as it
                // is.
                case NumberFormatType.None:
                    this.FormatCode = string.Empty;
                    break;
                case NumberFormatType.Number:
                    bool bSeparator = cbThousandSeparator.Checked;
                    this.FormatCode =
                        m_numFmtMaker.GetNumber(decimalPlaces, bSeparator);
                    break;
                case NumberFormatType.Currency:
                    if (cmbCurrencySymbol.SelectedItem != null)
                    {
                        LabelNumberFormatDialog.CurrencyInfo  currencyInfo =
                            (LabelNumberFormatDialog.CurrencyInfo)cmbCurrencySymbol.SelectedItem;
                        this.FormatCode =
                            m_numFmtMaker.GetCurrency(currencyInfo, decimalPlaces);
                    }
                    break;
                case NumberFormatType.Percentage:
                    this.FormatCode = m_numFmtMaker.GetPercentage(decimalPlaces);
                    break;
                case NumberFormatType.Scientific:
                    this.FormatCode = m_numFmtMaker.GetExponential(decimalPlaces);
                    break;
                default:
                    break;
            }
        }

        #region sender events

        private void cmbCurrencySymbol_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateNumberFormatText_();
        }

        private void optionState_CheckedChanged(object sender, EventArgs e)
        {
            UpdateNumberFormatText_();
        }

        private void textChangeControl_ValueChanged(object sender, EventArgs e)
        {
            UpdateNumberFormatText_();
        }

        private void lbFormatType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores a repeat of the last handled index, which also avoids rebuilding the code
            // twice for one selection.
            if (this.lbFormatType.SelectedIndex == m_lastIndex)
            {
                return;
            }
            m_lastIndex = this.lbFormatType.SelectedIndex;

            if (this.lbFormatType.SelectedItem == null)
            {
                return;
            }

            SuspendLayout();

            if (m_labelFormatters != null)
            {
                // Plugin categories show their editor and load the plugin's UI code into the text
                // box. That text change then reaches the plugin through txtFormatCode_TextChanged.
                // The layout is resumed on this early return as well.
                if (this.lbFormatType.SelectedItem is ILabelFormatterPlugin)
                {
                    ShowNumberForamtPanel_(NumberFormatType.PlugIn);
                    this.txtFormatCode.Text =
                        ((ILabelFormatterPlugin)this.lbFormatType.SelectedItem)
                            .GetUIFormatCode();
                    ResumeLayout();
                    return;
                }
            }

            string selectdItem =
                this.lbFormatType.SelectedItem.ToString();

            NumberFormatType numberFormatType =
                GetNumberFormatTypeString_(selectdItem);

            // The code is rebuilt before the panel is shown, and this path does not check
            // m_bInitiate, so a user's category choice always replaces the text.
            ChangeFormatWithCtrlOption_(numberFormatType);
            ShowNumberForamtPanel_(numberFormatType);
            ResumeLayout();
        }

        #endregion
        
        /// <summary>
        /// When the dialog shows, add the formatter control width to 
        /// the dialog width
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // Grows the dialog only when the reported editor sizes exceed the current area. For
            // example, an editor 250 wide against the 197-wide panel adds 53 pixels. The sizes are
            // zero when setup already ran InitializeLabelFormatter, and then nothing changes.
            base.OnLoad(e);
            int dummyHegiht;
            int controlWidth;
            this.InitializeLabelFormatter(out dummyHegiht, out controlWidth);

            int pnlWidthDelta = controlWidth - this.pnlSubcontrol.Width;
            int gridHeightDelta = dummyHegiht - (lbFormatType.Bottom - label2.Top);
            if (pnlWidthDelta > 0)
            {
                this.Width += pnlWidthDelta;
            }
            if (gridHeightDelta > 0)
            {
                this.Height += gridHeightDelta;
            }

        }

        private void txtFormatCode_TextChanged(object sender, EventArgs e)
        {
            // Skipped while a plugin is itself writing the text. Otherwise the typed text is
            // offered to the selected plugin, and built-in categories ignore it.
            if (m_bUpdating)
            {
                return;
            }
            if (this.lbFormatType.SelectedItem is ILabelFormatterPlugin)
            {
                ILabelFormatterPlugin formatter=null;

                formatter = (ILabelFormatterPlugin)this.lbFormatType.SelectedItem;
                m_formatCodeInvalid = !formatter.SetFormatCode((this.txtFormatCode.Text));

            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
                if (m_labelFormatters != null)
                {
                    foreach (ILabelFormatterPlugin plugin in m_labelFormatters)
                    {
                        plugin.Dispose();
                    }
                }
            }
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// lblHelpText, pnlSubcontrol and, later, every plugin editor are all placed at column 1,
        /// row 0 of tlayMain, and ShowNumberForamtPanel_ toggles their visibility.
        /// </summary>
        private void InitializeComponent()
        {
            this.nmDecimalPlaces = new NumericUpDown();
            this.cbThousandSeparator = new CheckBox();
            this.cmbCurrencySymbol = new ComboBox();
            this.lbCurrencySymbol = new Label();
            this.lbFormatType = new ListBox();
            this.label1 = new Label();
            this.pnlSubcontrol = new Panel();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.txtFormatCode = new TextBox();
            this.label3 = new Label();
            this.lblHelpText = new TextBox();
            this.label2 = new Label();
            this.lblDescriptionText = new Label();
            this.tlayMain = new TableLayoutPanel();
            ((ISupportInitialize)this.nmDecimalPlaces).BeginInit();
            this.pnlSubcontrol.SuspendLayout();
            this.tlayMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // nmDecimalPlaces
            // 
            this.nmDecimalPlaces.Location = new Point(98, 10);
            this.nmDecimalPlaces.Name = "nmDecimalPlaces";
            this.nmDecimalPlaces.Size = new Size(43, 20);
            this.nmDecimalPlaces.TabIndex = 1;
            this.nmDecimalPlaces.TextAlign = HorizontalAlignment.Right;
            this.nmDecimalPlaces.Value = new decimal(new int[] { 2, 0, 0, 0 });
            this.nmDecimalPlaces.ValueChanged += new EventHandler(this.textChangeControl_ValueChanged);
            // 
            // cbThousandSeparator
            // 
            this.cbThousandSeparator.AutoSize = true;
            this.cbThousandSeparator.Checked = true;
            this.cbThousandSeparator.CheckState = CheckState.Checked;
            this.cbThousandSeparator.Location = new Point(11, 35);
            this.cbThousandSeparator.Name = "cbThousandSeparator";
            this.cbThousandSeparator.Size = new Size(124, 17);
            this.cbThousandSeparator.TabIndex = 2;
            this.cbThousandSeparator.Text = "Use 1000 &Separator ";
            this.cbThousandSeparator.UseVisualStyleBackColor = true;
            this.cbThousandSeparator.Visible = false;
            this.cbThousandSeparator.CheckedChanged += new EventHandler(this.optionState_CheckedChanged);
            // 
            // cmbCurrencySymbol
            // 
            this.cmbCurrencySymbol.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cmbCurrencySymbol.FormattingEnabled = true;
            this.cmbCurrencySymbol.Location = new Point(14, 55);
            this.cmbCurrencySymbol.Name = "cmbCurrencySymbol";
            this.cmbCurrencySymbol.Size = new Size(180, 21);
            this.cmbCurrencySymbol.TabIndex = 4;
            this.cmbCurrencySymbol.Text = "$";
            this.cmbCurrencySymbol.Visible = false;
            this.cmbCurrencySymbol.SelectedIndexChanged += new EventHandler(this.cmbCurrencySymbol_SelectedIndexChanged);
            // 
            // lbCurrencySymbol
            // 
            this.lbCurrencySymbol.AutoSize = true;
            this.lbCurrencySymbol.Location = new Point(11, 35);
            this.lbCurrencySymbol.Name = "lbCurrencySymbol";
            this.lbCurrencySymbol.Size = new Size(89, 13);
            this.lbCurrencySymbol.TabIndex = 3;
            this.lbCurrencySymbol.Text = "C&urrency Symbol:";
            this.lbCurrencySymbol.Visible = false;
            // 
            // lbFormatType
            // 
            this.lbFormatType.FormattingEnabled = true;
            this.lbFormatType.Location = new Point(11, 46);
            this.lbFormatType.Name = "lbFormatType";
            this.lbFormatType.Size = new Size(80, 121);
            this.lbFormatType.TabIndex = 1;
            this.lbFormatType.SelectedIndexChanged += new EventHandler(this.lbFormatType_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(9, 12);
            this.label1.Name = "label1";
            this.label1.Size = new Size(83, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "&Decimal Places:";
            // 
            // pnlSubcontrol
            // 
            this.pnlSubcontrol.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlSubcontrol.Controls.Add(this.nmDecimalPlaces);
            this.pnlSubcontrol.Controls.Add(this.cbThousandSeparator);
            this.pnlSubcontrol.Controls.Add(this.cmbCurrencySymbol);
            this.pnlSubcontrol.Controls.Add(this.lbCurrencySymbol);
            this.pnlSubcontrol.Controls.Add(this.label1);
            this.pnlSubcontrol.Location = new Point(96, 30);
            this.pnlSubcontrol.Name = "pnlSubcontrol";
            this.pnlSubcontrol.Size = new Size(197, 79);
            this.pnlSubcontrol.TabIndex = 2;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(210, 243);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(291, 243);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // txtFormatCode
            // 
            this.txtFormatCode.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.txtFormatCode.Location = new Point(11, 191);
            this.txtFormatCode.Name = "txtFormatCode";
            this.txtFormatCode.Size = new Size(368, 20);
            this.txtFormatCode.TabIndex = 4;
            this.txtFormatCode.Text = "#,##0.00";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(8, 175);
            this.label3.Name = "label3";
            this.label3.Size = new Size(70, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "&Format Code:";
            // 
            // lblHelpText
            // 
            this.lblHelpText.BorderStyle = BorderStyle.None;
            this.lblHelpText.Location = new Point(108, 40);
            this.lblHelpText.Multiline = true;
            this.lblHelpText.Name = "lblHelpText";
            this.lblHelpText.ReadOnly = true;
            this.lblHelpText.Size = new Size(185, 65);
            this.lblHelpText.TabIndex = 34;
            this.lblHelpText.TabStop = false;
            this.lblHelpText.Dock = DockStyle.Fill;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(12, 30);
            this.label2.Name = "label2";
            this.label2.Size = new Size(52, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "&Category:";
            // 
            // lblDescriptionText
            // 
            this.lblDescriptionText.AutoSize = true;
            this.lblDescriptionText.Location = new Point(8, 9);
            this.lblDescriptionText.Name = "lblDescriptionText";
            this.lblDescriptionText.Size = new Size(0, 13);
            this.lblDescriptionText.TabIndex = 35;
            // 
            // tlayMain
            // 
            this.tlayMain.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tlayMain.Location = new Point(11, 46);
            this.tlayMain.Size = new Size(372, 145);
            this.tlayMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30f));
            this.tlayMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 70f));
            this.tlayMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.lbFormatType.Dock = DockStyle.Fill;
            this.tlayMain.Controls.Add(this.lbFormatType, 0, 0);
            this.pnlSubcontrol.Dock = DockStyle.Fill;
            this.tlayMain.Controls.Add(this.lblHelpText, 1, 0);
            this.tlayMain.Controls.Add(this.pnlSubcontrol, 1, 0);
            // 
            // LabelNumberFormatDialog
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(382, 272);
            this.Controls.Add(this.lblDescriptionText);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tlayMain);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.txtFormatCode);
            this.Controls.Add(this.label3);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LabelNumberFormatDialog";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Label Number Format Dialog";
            ((ISupportInitialize)this.nmDecimalPlaces).EndInit();
            this.pnlSubcontrol.ResumeLayout(false);
            this.pnlSubcontrol.PerformLayout();
            this.tlayMain.ResumeLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private IContainer components = null;
        private NumericUpDown nmDecimalPlaces;
        private CheckBox cbThousandSeparator;
        private ComboBox cmbCurrencySymbol;
        private Label lbCurrencySymbol;
        private ListBox lbFormatType;
        private Label label1;
        private Panel pnlSubcontrol;
        private TableLayoutPanel tlayMain;
        private Button btnOK;
        private Button btnCancel;
        private TextBox txtFormatCode;
        private Label label3;
        /// <summary>
        /// A borderless, read-only, multiline TextBox that ShowNumberForamtPanel_ uses as the help
        /// label for the None category.
        /// </summary>
        private TextBox lblHelpText;
        private Label label2;
        private Label lblDescriptionText;

    }
}
