/*
 * Restores and saves per-user window placement and spreadsheet column widths for the forms derived
 * from it. SetForm reads the stored position, size, maximized state and column widths through
 * GetSettingData, then hooks FormClosed, whose handler writes the current values with
 * StoreSettingData and saves them once. SettingKey builds every key from a prefix, the form's Name
 * and a setting name. All instances share one Configuration that the Config property opens lazily,
 * so a save from any form also writes changes the others stored without saving.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;
using AppLib;
using FarPoint.Win.Spread;

namespace AccountManager
{
    /// <summary>
    /// 各画面の基底フォーム。SetForm で画面の位置・サイズとスプレッドの列幅を前回の状態に戻し、
    /// 閉じる時に保存します。設定値はユーザーごとの構成ファイル（appSettings）に保存します。
    /// </summary>
    public class BaseForm : Form
    {
        /// <summary>
        /// 位置・サイズ・列幅の設定名の接頭辞
        /// </summary>
        private const string FORM_SETTING = "form.";

        /// <summary>
        /// 詳細画面の起動モード（新規登録／更新）
        /// </summary>
        public enum EditModes : int
        {
            Add = 0,
            Edit = 1,
        }

        private RalraNo[] _Spreads = new RalraNo[0];

        /// <summary>
        /// Static, so every form reads and writes the same in-memory settings until Config reopens
        /// the file.
        /// </summary>
        private static Configuration _Config;
        // 開いた構成のファイルが保存済みか（削除されたら開き直す）
        private static bool _ConfigHasFile;

        /// <summary>
        /// 画面の共通設定。キー操作はフォームで受け取り、位置・サイズと列幅を前回の状態に戻します。
        /// </summary>
        /// <param name="Spreads">列幅を保存するスプレッド</param>
        public void SetForm(params RalraNo[] Spreads)
        {
            // A null array becomes empty, so the loops here and in the close handler need no null
            // check.
            _Spreads = Spreads ?? new RalraNo[0];
            this.KeyPreview = true;

            try
            {
                // 位置・サイズ
                int left, top, width, height;
                // All four values must parse; if any is missing or not a number, none are used and
                // the form is centred instead.
                if (int.TryParse(GetSettingData("Left", FORM_SETTING), out left)
                    && int.TryParse(GetSettingData("Top", FORM_SETTING), out top)
                    && int.TryParse(GetSettingData("Width", FORM_SETTING), out width)
                    && int.TryParse(GetSettingData("Height", FORM_SETTING), out height))
                {
                    // Size is restored only for resizable borders, so a fixed-size form keeps its
                    // designed size but still takes its saved position.
                    if (this.FormBorderStyle == FormBorderStyle.Sizable || this.FormBorderStyle == FormBorderStyle.SizableToolWindow)
                    {
                        this.Size = new Size(width, height);
                    }
                    this.Location = new Point(left, top);
                }
                else
                {
                    // 前回の位置がなければ画面の中央
                    Rectangle area = Screen.PrimaryScreen.WorkingArea;
                    // Math.Max pins an oversized form to the work area's top-left; e.g. a
                    // 1920-wide area and a 524-wide form give left = area.Left + 698.
                    this.Location = new Point(area.Left + Math.Max(0, (area.Width - this.Width) / 2), area.Top + Math.Max(0, (area.Height - this.Height) / 2));
                }
                // Only Maximized is restored; the close handler never stores Minimized, and Normal
                // needs no action.
                if (GetSettingData("WindowState", FORM_SETTING) == FormWindowState.Maximized.ToString())
                {
                    this.WindowState = FormWindowState.Maximized;
                }

                // スプレッドの列幅
                foreach (var spr in _Spreads)
                {
                    SheetView sheet = spr.ActiveSheet;
                    for (int c = 0; c <= sheet.Columns.Count - 1; c++)
                    {
                        float w;
                        // Keys are the spread name plus ".Column" plus the index, e.g. ending in
                        // "Column0"; a column with no stored or unparsable width keeps its current
                        // width.
                        if (float.TryParse(GetSettingData(spr.Name + ".Column" + c.ToString(), FORM_SETTING), out w))
                        {
                            sheet.Columns[c].Width = w;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("設定値の取得に失敗しました。");
                Logger.WriteLog(ex.Message);
            }

            // Removing before adding keeps a single subscription if SetForm is called more than
            // once on the same form.
            this.FormClosed -= BaseForm_FormClosed;
            this.FormClosed += BaseForm_FormClosed;
        }

        /// <summary>
        /// 設定値を取得します。ない場合は空文字を返します。
        /// </summary>
        /// <param name="Name">設定名</param>
        /// <param name="Prefix">接頭辞（"indiv." は画面ごとの設定）</param>
        public string GetSettingData(string Name, string Prefix)
        {
            KeyValueConfigurationElement element = Config.AppSettings.Settings[SettingKey(Name, Prefix)];
            return element == null ? "" : element.Value;
        }

        /// <summary>
        /// 設定値を保存します。Nothing は空文字として保存します。
        /// </summary>
        public void SetSettingData(string Name, object Value, string Prefix)
        {
            StoreSettingData(Name, Value, Prefix);
            // Saves the modified sections, including anything StoreSettingData wrote earlier
            // without saving.
            Config.Save(ConfigurationSaveMode.Modified);
            _ConfigHasFile = true;
        }

        // 保存せずに設定値を書き換え
        private void StoreSettingData(string Name, object Value, string Prefix)
        {
            string key = SettingKey(Name, Prefix);
            string text = Value == null ? "" : Value.ToString();
            KeyValueConfigurationCollection settings = Config.AppSettings.Settings;
            if (settings[key] == null)
            {
                settings.Add(key, text);
            }
            else
            {
                settings[key].Value = text;
            }
        }

        private string SettingKey(string Name, string Prefix)
        {
            // E.g. prefix "form." on a form named frmBackup with name "Left" gives
            // "form.frmBackup.Left".
            return Prefix + this.Name + "." + Name;
        }

        /// <summary>
        /// ユーザーごとの構成ファイル
        /// </summary>
        private static Configuration Config
        {
            get
            {
                // Opens on first use, or again when a file that existed at the last access has
                // since been removed.
                if (_Config == null || (_ConfigHasFile && !System.IO.File.Exists(_Config.FilePath)))
                {
                    _Config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
                }
                // Recomputed on every access, so the reopen check above reflects the file as last
                // seen.
                _ConfigHasFile = System.IO.File.Exists(_Config.FilePath);
                return _Config;
            }
        }

        // 閉じる時に位置・サイズと列幅を保存
        private void BaseForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                // When the window is maximized or minimized, RestoreBounds holds the normal-window
                // rectangle, so that rectangle is saved rather than the current bounds.
                Rectangle bounds = this.WindowState == FormWindowState.Normal ? this.Bounds : this.RestoreBounds;
                StoreSettingData("Left", bounds.Left, FORM_SETTING);
                StoreSettingData("Top", bounds.Top, FORM_SETTING);
                StoreSettingData("Width", bounds.Width, FORM_SETTING);
                StoreSettingData("Height", bounds.Height, FORM_SETTING);
                // Minimized is stored as Normal so the next open never starts minimized.
                StoreSettingData("WindowState", this.WindowState == FormWindowState.Minimized ? FormWindowState.Normal : this.WindowState, FORM_SETTING);
                foreach (var spr in _Spreads)
                {
                    SheetView sheet = spr.ActiveSheet;
                    for (int c = 0; c <= sheet.Columns.Count - 1; c++)
                    {
                        StoreSettingData(spr.Name + ".Column" + c.ToString(), sheet.Columns[c].Width, FORM_SETTING);
                    }
                }
                Config.Save(ConfigurationSaveMode.Modified);
                _ConfigHasFile = true;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("設定値の保存に失敗しました。");
                Logger.WriteLog(ex.Message);
            }
        }
    }
}
