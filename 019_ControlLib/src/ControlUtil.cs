/*
 * Configures and checks GrapeCity input controls and lays out rows of search controls in Windows
 * Forms. InitGcDate sets a GcDate's allowed range from the DateMinValue and DateMaxValue text. It
 * also sets the edit and display field layouts. ValidateRequired checks one control for input,
 * warns, and moves focus to it when empty. SearchLabelLeft and SearchControlLeft compute gaps,
 * which PositioningRightOK uses to test whether a group fits beside the previous control.
 * PositioningSearchControls uses that test to place a group either beside the previous control or
 * on a new row below it. OpenImageFileDialogShow and CreateImage pick an image path and load it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using AppLib;
using GrapeCity.Win.Editors;
using GrapeCity.Win.Editors.Fields;

namespace ControlLib
{
    public class ControlUtil
    {
        /// <summary>
        /// Kept as "yyyy/MM/dd" text and turned into dates by Conversions.ToDate in InitGcDate, so
        /// any new value must still parse as a date there.
        /// </summary>
        private static object _DateMinValue = "1900/01/01";
        private static object _DateMaxValue = "2999/12/31";
        /// <summary>
        /// Exposed only through getters, so nothing outside this class can change these colors or
        /// the indent.
        /// </summary>
        private static System.Drawing.Color _ColorWeekSunday = Color.Red;
        private static System.Drawing.Color _ColorWeekSaturday = Color.Blue;
        private static int _SpreadNumberIndent = 4;

        /// <summary>
        /// Pixel gaps: CONTROL_RIGHT_MARGIN goes after each label or control in a row, and
        /// CONTROL_BOTTOM_MARGIN goes between a control and the row placed below it.
        /// </summary>
        private const int CONTROL_RIGHT_MARGIN = 6;
        private const int CONTROL_BOTTOM_MARGIN = 6;

        public static object DateMinValue
        {
            get
            {
                return _DateMinValue;
            }
        }

        public static object DateMaxValue
        {
            get
            {
                return _DateMaxValue;
            }
        }

        public static System.Drawing.Color ColorWeekSunday
        {
            get
            {
                return _ColorWeekSunday;
            }
        }

        public static System.Drawing.Color ColorWeekSaturday
        {
            get
            {
                return _ColorWeekSaturday;
            }
        }

        public static int SpreadNumberIndent
        {
            get
            {
                return _SpreadNumberIndent;
            }
        }

        /// <summary>
        /// FontSetting holds [0] family, [1] point size as text, and [2] FontStyle as integer text;
        /// {"Yu Gothic UI", "9", "0"} gives a 9-point Regular font. The caller's variable gets a
        /// new Font, and a non-numeric size or style throws to the caller because nothing here
        /// catches it.
        /// </summary>
        public static void SetFont(ref Font f, string[] FontSetting)
        {
            System.Drawing.FontStyle Style = System.Drawing.FontStyle.Regular;

            Style = (System.Drawing.FontStyle)Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(FontSetting[2]);
            f = new System.Drawing.Font(FontSetting[0], Microsoft.VisualBasic.CompilerServices.Conversions.ToSingle(FontSetting[1]), Style);
        }

        /// <summary>
        /// Any exception is logged and shown but not rethrown, and assignments made before it stay
        /// in place.
        /// </summary>
        public static void InitGcDate(ref GrapeCity.Win.Editors.GcDate dt)
        {
            try
            {
                dt.MinValue = Microsoft.VisualBasic.CompilerServices.Conversions.ToDate(DateMinValue);
                dt.MaxValue = Microsoft.VisualBasic.CompilerServices.Conversions.ToDate(DateMaxValue);

                //DateField
                DateYearField FYear = new DateYearField(YearDigitType.FourDigit);
                DateLiteralField FSeparator1 = new DateLiteralField("/");
                DateMonthField FMonth = new DateMonthField(MonthPattern.NumberTwoDigit);
                DateLiteralField FSeparator2 = new DateLiteralField("/");
                DateDayField FDay = new DateDayField();

                //DateDisplayField
                DateYearDisplayField FYear2 = new DateYearDisplayField(true);
                DateLiteralDisplayField FNengetsubi = new DateLiteralDisplayField("年");
                DateMonthDisplayField FMonth2 = new DateMonthDisplayField(true);
                DateLiteralDisplayField FTsukihi = new DateLiteralDisplayField("月");
                DateDayDisplayField FDay2 = new DateDayDisplayField(true);
                DateLiteralDisplayField FNichi = new DateLiteralDisplayField("日");
                DateLiteralDisplayField FHi1 = new DateLiteralDisplayField("（");
                DateWeekdayDisplayField FWeekday = new DateWeekdayDisplayField(WeekdayPattern.Short);
                DateLiteralDisplayField FHi2 = new DateLiteralDisplayField("）");

                //表示フィールドもクリアしてから、セットすること
                dt.Fields.Clear();
                dt.Fields.AddRange(new DateField[] { FYear, FSeparator1, FMonth, FSeparator2, FDay });
                dt.DisplayFields.Clear();
                dt.DisplayFields.AddRange(new DateDisplayField[] { FYear2, FNengetsubi, FMonth2, FTsukihi, FDay2, FNichi, FHi1, FWeekday, FHi2 });
            }
            catch (Exception ex)
            {
                Logger.WriteLog("{0}に失敗しました。", "日付設定");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "日付設定");
            }
        }

        /// <summary>
        /// Returns true when the control has input, or when it is a kind this method cannot check.
        /// On failure it warns with Name filled into the message and focuses the control.
        /// </summary>
        public static bool ValidateRequired(Control Ctrl, string Name)
        {
            try
            {
                bool ret = true;

                // Text made only of whitespace counts as empty.
                if (Ctrl is GrapeCity.Win.Editors.GcTextBox)
                {
                    //* 未入力
                    if (Ctrl.Text.Trim() == "")
                    {
                        MessageBx.ShowWarning("{0}を入力して下さい。", Name);
                        ret = false;
                    }
                }
                else if (Ctrl is GrapeCity.Win.Editors.GcComboBox)
                {
                    System.Windows.Forms.ComboBoxStyle ddlStyle = ((GrapeCity.Win.Editors.GcComboBox)Ctrl).DropDownStyle;
                    // A DropDownList only allows picking from the list, so SelectedIndex -1 means
                    // nothing chosen. Other styles accept typed text, so their text is checked
                    // instead.
                    if (ddlStyle == ComboBoxStyle.DropDownList)
                    {
                        //* 未入力
                        if (((GrapeCity.Win.Editors.GcComboBox)Ctrl).SelectedIndex < 0)
                        {
                            MessageBx.ShowWarning("{0}を選択して下さい。", Name);
                            ret = false;
                        }
                    }
                    else
                    {
                        //* 未入力
                        if (Ctrl.Text.Trim() == "")
                        {
                            MessageBx.ShowWarning("{0}を入力して下さい。", Name);
                            ret = false;
                        }
                    }
                }
                else if (Ctrl.GetType().GetProperty("InputStatus") != null
                        && !object.Equals(Ctrl.GetType().GetProperty("InputStatus").GetValue(Ctrl, null), InputStatus.Full))
                {
                    //* 未入力チェック
                    MessageBx.ShowWarning("{0}を入力して下さい。", Name);
                    ret = false;
                }

                if (!ret)
                {
                    Ctrl.Focus();
                }
                return ret;
            }
            catch (Exception ex)
            {
                // Errors during the check are reported and treated as a failed check, so callers
                // stop as they would for missing input.
                Logger.WriteLog("{0}に失敗しました。", "必須入力チェック");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "必須入力チェック");
                return false;
            }
        }

        /// <summary>
        /// Returns the chosen full path, or "" when the dialog is closed without OK.
        /// </summary>
        public static string OpenImageFileDialogShow()
        {
            string S = "";

            OpenFileDialog Dlg = new OpenFileDialog();
            Dlg.Filter = "すべてのファイル(*.*)|*.*|イメージファイル(*.bmp,*.jpg,*.png)|*.bmp;*.jpg;*.png";
            // FilterIndex is 1-based, so 2 preselects the image filter rather than all files.
            Dlg.FilterIndex = 2;
            Dlg.Title = "画像ファイルを選択してください";
            Dlg.RestoreDirectory = true;

            if (Dlg.ShowDialog() == DialogResult.OK)
            {
                S = Dlg.FileName;
            }

            return S;
        }

        /// <summary>
        /// FileMode.Open throws when the file does not exist. Nothing here catches it, so a bad
        /// path reaches the caller. The file is closed before the Image is returned.
        /// </summary>
        public static Image CreateImage(string Filename)
        {
            Image img = null;

            using (FileStream fs = new FileStream(Filename, FileMode.Open, FileAccess.Read))
            {
                // The file is copied into memory because GDI+ may need the stream for the image's
                // whole lifetime, and the file stream is closed when the using block ends.
                MemoryStream ms = new MemoryStream();
                fs.CopyTo(ms);
                // CopyTo leaves the stream at its end, so it must be rewound before
                // Image.FromStream can read the data.
                ms.Position = 0;
                img = Image.FromStream(ms);
            }
            return img;
        }

        #region 検索条件グループコントロール名、タイトル位置計算
        //* タイトル位置計算ロジック：
        //*   前のコントロールの位置から右側にタイトルを置く
        //*   ラベルから右側にコントロールを置く
        //*   コントロールの右側にラベルかコントロールを置く余裕がない場合は、Bottomで、前のコントロールの下に縦に置く
        //*   ラベルから右側にコントロールを置く
        public static int SearchLabelLeft(int CtlLeft, int CtlWidth)
        {
            // A 16-pixel gap after the previous control; for example, Left 100 and Width 80 give
            // 196.
            return CtlLeft + CtlWidth + 16;
        }

        public static int SearchControlLeft(int LabelLeft, int LabelWidth)
        {
            // A 6-pixel gap after the label; for example, label Left 196 and Width 60 give 262.
            return LabelLeft + LabelWidth + CONTROL_RIGHT_MARGIN;
        }

        /// <summary>
        /// Adds up the width the group would need to the right of LeftControl. Example: LeftControl
        /// Left 100 and Width 80, a label 60 wide, and one control 120 wide give 196, then 262,
        /// then 388. That fits when RightMax is 400 and fails when it is 388.
        /// </summary>
        public static bool PositioningRightOK(int RightMax, Control LeftControl, Label lblTitle, params Control[] ctls)
        {
            bool ret;

            int Pos = ControlUtil.SearchLabelLeft(LeftControl.Left, LeftControl.Width);
            if (lblTitle != null)
            {
                Pos = ControlUtil.SearchControlLeft(Pos, lblTitle.Width);
            }
            for (int i = 0; i <= ctls.Count() - 1; i++)
            {
                Pos = Pos + ctls[i].Width + CONTROL_RIGHT_MARGIN;
            }

            // The test is strict, so a group ending exactly at RightMax does not fit.
            if (Pos < RightMax)
            {
                ret = true;
            }
            else
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Places lblTitle (optional) and ctls in one row, either beside LeftControl or at LeftPos
        /// on a new row below it. RightControl sets the right-hand limit for the same-row case.
        /// </summary>
        public static void PositioningSearchControls(int LeftPos, Control RightControl, bool NewRow, Control LeftControl, Label lblTitle, params Control[] ctls)
        {
            int Pos, Top;
            Pos = 0;

            int RightMax = RightControl.Left;
            // If LeftControl sits entirely below RightControl (with the margin), RightControl no
            // longer blocks this row. The parent's width then becomes the limit.
            if (LeftControl.Top >= RightControl.Top + RightControl.Height + CONTROL_BOTTOM_MARGIN)
            {
                if (LeftControl.Parent != null)
                {
                    RightMax = LeftControl.Parent.Width;
                }
            }

            Top = 0;
            // The non-short-circuit & always calls PositioningRightOK. When NewRow is true, its
            // result cannot change the outcome.
            if (!NewRow & PositioningRightOK(RightMax, LeftControl, lblTitle, ctls))
            {
                //* 右側に置く
                if (lblTitle != null)
                {
                    // A label starts 16 pixels after LeftControl. Without a label, the first
                    // control starts 6 pixels after it.
                    Pos = ControlUtil.SearchLabelLeft(LeftControl.Left, LeftControl.Width);
                }
                else
                {
                    Pos = ControlUtil.SearchControlLeft(LeftControl.Left, LeftControl.Width);
                }
                Top = LeftControl.Top;
            }
            else
            {
                //* 下側に置く
                Pos = LeftPos;
                // The new row starts at LeftPos and 6 pixels below LeftControl's bottom; for
                // example, Top 40 and Height 20 give 66.
                Top = LeftControl.Top + LeftControl.Height + CONTROL_BOTTOM_MARGIN;
            }

            // The label goes first and moves Pos to 6 pixels past its right edge, so the controls
            // start after it.
            if (lblTitle != null)
            {
                lblTitle.Left = Pos;
                lblTitle.Top = Top;
                Pos = ControlUtil.SearchControlLeft(lblTitle.Left, lblTitle.Width);
            }

            // Controls are placed left to right in array order, each 6 pixels after the previous
            // one, all on the same Top.
            for (int i = 0; i <= ctls.Count() - 1; i++)
            {
                ctls[i].Left = Pos;
                ctls[i].Top = Top;
                Pos = Pos + ctls[i].Width + CONTROL_RIGHT_MARGIN;
            }
        }

        #endregion
    }
}
