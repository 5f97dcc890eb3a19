using System;
using System.IO;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;
using GrapeCity.Win.Editors;
using FarPoint.Win.Spread;
using System.Linq;
using FarPoint.Win.Spread.CellType;
using System.Drawing;
using ControlLib;
using FarPoint.Win;
using FarPoint.Win.Spread.Model;
using System.Windows.Forms;
using GrapeCity.Win.Containers;
using AppLib;

namespace AccountManager
{

    /// <summary>
    /// Holds only static members and no per-instance state; the helpers take the controls they
    /// change as ref parameters and read folders, colours and limits from Env, Def and SpreadUtil.
    /// </summary>
    public class Common
    {
        #region コンスタント
        #endregion

        #region フィールド

        /// <summary>
        /// Backing store for DBPathName; nothing in this class assigns it, so it stays null until a
        /// caller sets the property.
        /// </summary>
        private static string _DBPathName;

        /// <summary>
        /// Backing store for DBFileName; like DBPathName it starts as null.
        /// </summary>
        private static string _DBFileName;

        /// <summary>
        /// Backing store for DBVersion, which the static constructor sets to an empty string rather
        /// than leaving it null.
        /// </summary>
        private static string _DBVersion;

        /// <summary>
        /// Backing store for CompareOption; the static constructor gives it the combined ignore
        /// flags, and any caller may replace them, which changes the rule for every later reader of
        /// the property.
        /// </summary>
        private static System.Globalization.CompareOptions _CompareOption;

        #endregion

        #region プロパティ

        // DBパス名
        public static string DBPathName
        {
            get { return _DBPathName; }
            set { _DBPathName = value; }
        }

        // DBファイル名
        public static string DBFileName
        {
            get { return _DBFileName; }
            set { _DBFileName = value; }
        }

        // DBバージョン
        public static string DBVersion
        {
            get { return _DBVersion; }
            set { _DBVersion = value; }
        }

        // 数値の比較、文字列の検索及び文字列の比較に影響する文字種の並べ替え規則
        public static System.Globalization.CompareOptions CompareOption
        {
            get { return _CompareOption; }
            set { _CompareOption = value; }
        }
        #endregion

        #region インスタンス化

        /// <summary>
        /// Runs once before Common is first used. IgnoreCase, IgnoreKanaType and IgnoreWidth
        /// together make any culture-aware comparison given these options treat full-width 'Ａ' and
        /// 'a' as equal, and treat hiragana and katakana forms of the same kana as equal.
        /// </summary>
        static Common()
        {
            DBVersion = "";
            CompareOption = System.Globalization.CompareOptions.IgnoreCase | System.Globalization.CompareOptions.IgnoreKanaType | System.Globalization.CompareOptions.IgnoreWidth;
        }
        #endregion

        #region ファイル

        // ファイルのPathを取得[SpecialFolder]
        public static string GetFileSystemPath(Environment.SpecialFolder folder)
        {
            // Builds the per-application folder under the given special folder, for example
            // CommonApplicationData joined with the assembly name, and creates it when missing so
            // callers can write into the returned path at once.
            var path = Path.Combine(Environment.GetFolderPath(folder), My.MyProject.Application.Info.AssemblyName);
            // The lock only serializes this exists-then-create check with other code that locks
            // the same Type object; CreateDirectory itself does nothing when the folder already
            // exists.
            lock (typeof(System.Windows.Forms.Application))
            {
                if (!Directory.Exists(path))
                {
                    // フォルダがなければ作る
                    Directory.CreateDirectory(path);
                }
            }
            return path;
        }

        // ファイルのPathを取得[CommonApplicationData]
        public static string CommonAppDataPath
        {
            // Each read runs GetFileSystemPath again, so the folder is re-created if it was
            // removed between reads.
            get { return GetFileSystemPath(Environment.SpecialFolder.CommonApplicationData); }
        }

        // イメージファイル名を作成する
        public static string ImageFileName(string HeaderDate, int HeaderNo, int No, int Seq)
        {
            // Builds '<date without slashes>_<header>_<detail>_<seq>.jpg' inside
            // Env.ImageDirectory. Example: HeaderDate 'ab/cd', HeaderNo 12, No 3 and Seq 2 give
            // 'abcd_0012_0003_002.jpg'. The zero padding only sets a minimum width, so HeaderNo
            // 12345 yields '12345' and is not cut. Detail number 0 is what the header-level image
            // helpers below use.
            string Path = HeaderDate.Replace("/", "");
            Path += "_" + HeaderNo.ToString("0000");
            Path += "_" + No.ToString("0000");
            Path += "_" + Seq.ToString("000") + ".jpg";
            return System.IO.Path.Combine(Env.ImageDirectory, Path);
        }
        public static string ImageFileName(string HeaderDate, int HeaderNo)
        {
            // Returns only the file-name prefix, with no directory, so it can be matched against
            // FileInfo.Name with StartsWith. The trailing underscore keeps header 1234
            // ('abcd_1234_') from matching the files of header 12345 ('abcd_12345_').
            string Path = HeaderDate.Replace("/", "");
            Path += "_" + HeaderNo.ToString("0000") + "_";
            return Path;
        }
        public static string ImageTempFileName(int No, int Seq)
        {
            // Gives the detail-and-sequence part of a name with no header prefix and no directory;
            // for example, No 3 and Seq 2 give '0003_002.jpg'.
            string Path = No.ToString("0000") + "_";
            Path += Seq.ToString("000") + ".jpg";
            return Path;
        }

        // 画像ファイルを削除する
        public static void DeleteImageFiles(string HeaderDate, int HeaderNo)
        {
            // Deletes every file in the image folder whose name starts with the header's prefix,
            // which covers the header-level images (detail 0) and all detail images of that date
            // and header number. Exceptions from listing or deleting reach the caller.
            DirectoryInfo di = new DirectoryInfo(Env.ImageDirectory);
            FileInfo[] files = di.GetFiles();

            foreach (var file in files) {
                if (file.Name.StartsWith(ImageFileName(HeaderDate, HeaderNo))) {
                    file.Delete();
                }
            }
        }
        public static void DeleteImageAllFiles()
        {
            // Deletes every file directly inside the image folder whatever its name; subfolders
            // and their contents are not touched.
            DirectoryInfo di = new DirectoryInfo(Env.ImageDirectory);
            FileInfo[] files = di.GetFiles();

            foreach (var file in files) {
                file.Delete();
            }
        }

        // 画像ファイルをリネームする
        public static void RenameImageFiles(string HeaderDate, int HeaderNo, string NewHeaderDate = "", int NewHeaderNo = 0)
        {
            // With no new date the call stashes the header's files: the temp folder is created or
            // emptied first, and the matching files are then moved into it under their unchanged
            // names.
            if (NewHeaderDate == "") {
                MakeTempDirectory();
            }
            DirectoryInfo di = new DirectoryInfo(Env.ImageDirectory);
            // GetFiles returns an array snapshot, so moving files inside the loop does not disturb
            // the iteration.
            FileInfo[] files = di.GetFiles();

            foreach (var file in files) {
                if (file.Name.StartsWith(ImageFileName(HeaderDate, HeaderNo))) {
                    if (NewHeaderDate == "") {
                        string dst = System.IO.Path.Combine(Env.TempDirectory, file.Name);
                        file.MoveTo(dst);
                    } else {
                        // Renaming in place swaps the old prefix for the new one and keeps the
                        // rest. Example: moving 'abcd_0012_' to date 'ef/gh' and number 5 turns
                        // 'abcd_0012_0003_002.jpg' into 'efgh_0005_0003_002.jpg'. NewHeaderNo
                        // defaults to 0 when only a date is given.
                        string dst = System.IO.Path.Combine(Env.ImageDirectory, ImageFileName(NewHeaderDate, NewHeaderNo));
                        dst += file.Name.Substring(ImageFileName(HeaderDate, HeaderNo).Length);
                        // FileInfo.MoveTo throws when the destination exists, so any file already
                        // holding the new name is deleted first; File.Delete does nothing when the
                        // file is missing.
                        System.IO.File.Delete(dst);
                        file.MoveTo(dst);
                    }
                }
            }
        }
        public static void MoveFromTempDirImageFiles(string HeaderDate, int HeaderNo, string NewHeaderDate, int NewHeaderNo)
        {
            // Second half of the stash-and-restore pair: it reads the files that RenameImageFiles
            // placed in Env.TempDirectory and moves those with the old prefix back into the image
            // folder under the new prefix.
            DirectoryInfo di = new DirectoryInfo(Env.TempDirectory);
            FileInfo[] files = di.GetFiles();

            foreach (var file in files) {
                if (file.Name.StartsWith(ImageFileName(HeaderDate, HeaderNo))) {
                    string dst = System.IO.Path.Combine(Env.ImageDirectory, ImageFileName(NewHeaderDate, NewHeaderNo));
                    // Unlike RenameImageFiles, this method deletes no existing destination, so an
                    // image that already uses the new name makes MoveTo throw. With no catch, that
                    // exception reaches the caller, and files moved before it stay moved.
                    dst += file.Name.Substring(ImageFileName(HeaderDate, HeaderNo).Length);
                    file.MoveTo(dst);
                }
            }
        }

        // 画像ファイルを保存する
        public static void SaveImageFiles(ref PictureBox[] pb, string HeaderDate, int HeaderNo)
        {
            // A null array is skipped silently. Box i maps to sequence i+1 of detail 0, so box 0
            // is written as '..._0000_001.jpg'.
            if (!(pb == null)) {
                var imgCount = pb.Count() - 1;
                for (int i = 0;i <= imgCount; i++) {
                    string FileName = ImageFileName(HeaderDate, HeaderNo, 0, i + 1);
                    // A non-null Tag marks that the box holds a real image: GetImageFiles and
                    // SetPictureBoxImage set it, and ClearPictureBox nulls it. The Image itself is
                    // what gets saved as JPEG, overwriting any earlier file.
                    if (!(pb[i].Tag == null)) {
                        pb[i].Image.Save(FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                    } else {
                        // A box without the marker means its image was removed, so the stored file
                        // is deleted; this does nothing when no file exists.
                        System.IO.File.Delete(FileName);
                    }
                }
            }
        }
        public static void SaveDetailImageFiles(ref Image[] img, string HeaderDate, int HeaderNo, int DetailNo)
        {
            // Same write-or-delete rule as SaveImageFiles, applied to one detail row: a null
            // element removes the file for that sequence, and a non-null one is saved as JPEG
            // under the given DetailNo.
            if (!(img == null)) {
                var imgCount = img.Count() - 1;
                for (int i = 0;i <= imgCount; i++) {
                    string FileName = ImageFileName(HeaderDate, HeaderNo, DetailNo, i + 1);
                    if (!(img[i] == null)) {
                        img[i].Save(FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                    } else {
                        System.IO.File.Delete(FileName);
                    }
                }
            }
        }

        // 画像ファイルを取得する
        public static void GetImageFiles(ref GcTabControl tb, ref PictureBox[] pb, string HeaderDate, int HeaderNo)
        {
            // Loads each existing header image into its picture box and highlights the tab with
            // the same index; a missing file leaves its box and tab unchanged. The tab control
            // needs at least as many pages as there are boxes, otherwise the index error lands in
            // the catch and the remaining boxes are not loaded. A null pb array also ends in the
            // catch.
            try {
                var imgCount = pb.Count() - 1;
                for (int i = 0;i <= imgCount; i++) {
                    string FileName = ImageFileName(HeaderDate, HeaderNo, 0, i + 1);
                    if (File.Exists(FileName)) {
                        // Opening or decoding errors from the file are not caught inside
                        // SetPictureBoxImageFromFile, so they end up in this method's catch and
                        // stop the loop.
                        SetPictureBoxImageFromFile(ref pb[i], FileName);
                        // Sets the Tag marker again after the load (SetPictureBoxImage already
                        // does so), so that SaveImageFiles keeps this file.
                        pb[i].Tag = pb[i].Image;
                        tb.TabPages[i].TabStyle.ForeColor = Def.COLOR_EXISTS_IMAGE;
                        // The new font is built from the tab's current font, adding underline and
                        // bold to mark tabs that have a stored image.
                        tb.TabPages[i].Font = new Font(tb.TabPages[i].Font, FontStyle.Underline | FontStyle.Bold);
                    }
                }
            } catch (Exception ex) {
                Logger.WriteLog("{0}に失敗しました。", "画像取得");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "画像取得");
            }
        }

        // 画像ファイルを取得する
        public static void GetDetailImageFiles(ref RalraNo spr, string HeaderDate, int HeaderNo)
        {
            // Fills the '画像' cell of every row with an array of that detail's images, read by
            // sequence number from the files named after the row's '明細番号' value. Any exception
            // stops the remaining rows and is logged and shown.
            try {
                SheetView sv = spr.ActiveSheet;
                var rowCnt = sv.Rows.Count - 1;
                for (int r = 0;r <= rowCnt; r++) {
                    int DetailNo = Conversions.ToInteger(sv.Cells[r, sv.Columns["明細番号"].Index].Value);

                    Image[] imgAry = null;
                    // The array always has Def.PICTURE_DETAIL_COUNT slots, and a missing file
                    // leaves its slot null. Slot positions therefore match sequence numbers minus
                    // one even when files are missing, and rows without images still receive an
                    // all-null array.
                    imgAry = new Image[Def.PICTURE_DETAIL_COUNT - 1 + 1];
                    for (int i = 0;i <= Def.PICTURE_DETAIL_COUNT - 1; i++) {
                        string FileName = ImageFileName(HeaderDate, HeaderNo, DetailNo, i + 1);
                        if (File.Exists(FileName)) {
                            using (var stream = new FileStream(FileName, FileMode.Open, FileAccess.Read)) {
                                // Copying into a new Bitmap gives an image that no longer needs
                                // the stream, which the using block closes at the end of this
                                // iteration.
                                Image img = new Bitmap(Image.FromStream(stream));
                                int orgWidth = img.Width;
                                int orgHeight = img.Height;
                                // The longer side is capped at Def.MAX_PICTURE_SIZE and the aspect
                                // ratio is kept. With a limit of 1000, a 4000x3000 image becomes
                                // 1000 wide and Math.Round(3000*1000/4000.0) = 750 high, a
                                // 3000x4000 image becomes 750x1000, and an 800x600 image is kept
                                // as it is. Math.Round sends exact halves to the even integer.
                                if (orgWidth >= orgHeight) {
                                    if (orgWidth > Def.MAX_PICTURE_SIZE) {
                                        imgAry[i] = HighQualityImage((Bitmap)img, Def.MAX_PICTURE_SIZE, (int)Math.Round(orgHeight * Def.MAX_PICTURE_SIZE / (double)orgWidth));
                                    } else {
                                        imgAry[i] = img;
                                    }
                                } else {
                                    if (orgHeight > Def.MAX_PICTURE_SIZE) {
                                        imgAry[i] = HighQualityImage((Bitmap)img, (int)Math.Round(orgWidth * Def.MAX_PICTURE_SIZE / (double)orgHeight), Def.MAX_PICTURE_SIZE);
                                    } else {
                                        imgAry[i] = img;
                                    }
                                }
                            }
                        }
                    }
                    // The whole array object becomes the cell value and replaces whatever the row
                    // held before.
                    sv.Cells[r, sv.Columns["画像"].Index].Value = imgAry;
                }
                sv = null;
            } catch (Exception ex) {
                Logger.WriteLog("{0}に失敗しました。", "画像取得");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "画像取得");
            }
        }

        // 明細画像ファイル数を取得する
        public static int GetDetailImageCount(string HeaderDate, int HeaderNo, int DetailNo, ref string[] FileNameArray)
        {
            // Returns how many of the detail's sequence files exist and hands back their full
            // paths in a compacted array. Example: if only sequences 1 and 3 exist, the result is
            // 2 and the array holds those two paths at indexes 0 and 1, so positions do not equal
            // sequence numbers.
            int ImageCount = 0;
            try {
                string[] a = new string[0];
                for (int i = 0;i <= Def.PICTURE_DETAIL_COUNT - 1; i++) {
                    string FileName = ImageFileName(HeaderDate, HeaderNo, DetailNo, i + 1);
                    if (File.Exists(FileName)) {
                        // Utils.CopyArray copies the old elements into the new, one-larger array,
                        // so the array grows by one slot for each file found.
                        a = (string[])Utils.CopyArray(a, new string[ImageCount + 1]);
                        a[ImageCount] = FileName;
                        ImageCount += 1;
                    }
                }
                // FileNameArray is assigned only after the loop. On an exception the caller's
                // array is left unchanged, while the count found so far is still returned.
                FileNameArray = a;
                return ImageCount;
            } catch (Exception ex) {
                Logger.WriteLog("{0}に失敗しました。", "画像取得");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "画像取得");
                return ImageCount;
            }
        }

        // 高画質イメージを取得する
        public static Bitmap HighQualityImage(Bitmap Src, int Width, int Height)
        {
            try {
                // Draws the whole source scaled into a new bitmap of exactly Width x Height, so
                // callers must work out the proportional size themselves. A size of 0 makes the
                // Bitmap constructor throw; for example, a 5000x1 image with a limit of 1000 gives
                // Math.Round(1*1000/5000.0) = 0. That exception is caught and turns into a null
                // result.
                Bitmap dstImg = new Bitmap(Width, Height);
                Graphics graphic = Graphics.FromImage(dstImg);
                // HighQualityBicubic trades speed for smoother results when photos are shrunk.
                graphic.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphic.DrawImage(Src, 0, 0, Width, Height);
                return dstImg;
            } catch (Exception ex) {
                Logger.WriteLog("{0}に失敗しました。", "画像処理");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "画像処理");
                // Callers store this null as the image, so a failed resize leaves an empty picture
                // box or an empty cell slot.
                return null;
            }
        }
        public static void SetPictureBoxImage(ref PictureBox pb, Image img)
        {
            try {
                // Keeps a reference to the old image so it can be disposed only after the box
                // shows the new one; disposing it first would leave the control pointing at a
                // disposed image.
                Image org = pb.Image;
                if (!(img == null)) {
                    // Copying into a new Bitmap makes the box independent of the caller's image,
                    // so the caller may dispose its own image or close the stream it came from.
                    // Passing the box's current image also works, because the copy exists before
                    // the old image is disposed.
                    Image dst = new Bitmap(img);
                    int orgWidth = dst.Width;
                    int orgHeight = dst.Height;
                    // Same longer-side cap, with the same rounding, as in GetDetailImageFiles.
                    if (orgWidth >= orgHeight) {
                        if (orgWidth > Def.MAX_PICTURE_SIZE) {
                            pb.Image = HighQualityImage((Bitmap)dst, Def.MAX_PICTURE_SIZE, (int)Math.Round(orgHeight * Def.MAX_PICTURE_SIZE / (double)orgWidth));
                        } else {
                            pb.Image = dst;
                        }
                    } else {
                        if (orgHeight > Def.MAX_PICTURE_SIZE) {
                            pb.Image = HighQualityImage((Bitmap)dst, (int)Math.Round(orgWidth * Def.MAX_PICTURE_SIZE / (double)orgHeight), Def.MAX_PICTURE_SIZE);
                        } else {
                            pb.Image = dst;
                        }
                    }
                } else {
                    pb.Image = null;
                }
                // The Tag mirrors the image, null or not, and is the marker SaveImageFiles reads
                // to choose between saving and deleting the file.
                pb.Tag = pb.Image;
                if (!(org == null)) {
                    org.Dispose();
                    org = null;
                }
            } catch (Exception ex) {
                Logger.WriteLog("{0}に失敗しました。", "画像処理");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "画像処理");
            }
        }
        public static void SetPictureBoxImageFromFile(ref PictureBox pb, string FileName)
        {
            // The stream stays open only while SetPictureBoxImage makes its own copy; exceptions
            // from opening the file are not caught here and go to the caller.
            using (var stream = new FileStream(FileName, FileMode.Open, FileAccess.Read)) {
                SetPictureBoxImage(ref pb, Image.FromStream(stream));
            }
        }
        public static void ClearPictureBox(ref PictureBox pb)
        {
            try {
                // Disposes the image before dropping it, then nulls the Tag so that a later
                // SaveImageFiles deletes the stored file for this box, and resets the background
                // colour.
                if (!(pb.Image == null)) {
                    pb.Image.Dispose();
                    pb.Image = null;
                }
                pb.Tag = null;
                pb.BackColor = Def.COLOR_DETAIL_IMAGE_BACK1;
            } catch (Exception ex) {
                Logger.WriteLog("{0}に失敗しました。", "画像処理");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "画像処理");
            }
        }

        // 一時ディレクトリを作成する
        public static void MakeTempDirectory()
        {
            try {
                // FileSystem.MkDir is the Visual Basic runtime's folder creation; the existence
                // check keeps it from being called on a folder that is already there.
                if (!Directory.Exists(Env.TempDirectory)) {
                    FileSystem.MkDir(Env.TempDirectory);
                }
                DirectoryInfo di = new DirectoryInfo(Env.TempDirectory);
                FileInfo[] files = di.GetFiles();

                // Every file directly inside the temp folder is deleted, so whatever an earlier
                // stash left there is lost when RenameImageFiles starts a new one.
                foreach (var file in files) {
                    file.Delete();
                }
            } catch (Exception ex) {
                Logger.WriteLog("{0}に失敗しました。", "一時フォルダ処理");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "一時フォルダ処理");
            }
        }

        // ファイル名に使用できない文字列を置換する
        public static string ReplaceFileName(string FileName)
        {
            // Removes, rather than replaces, each character the platform forbids in file names. On
            // Windows 'a/b:c?' becomes 'abc', and a name made only of such characters becomes an
            // empty string.
            char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();

            foreach (char c in invalidChars) {
                FileName = FileName.Replace(c.ToString(), "");
            }
            return FileName;
        }
        #endregion

        #region 処理

        // タブコントロールの色を設定
        public static void SetTabColor(ref GrapeCity.Win.Containers.GcTabControl tc)
        {
            // Gives only the selected tab the active colour and makes all others transparent; with
            // SelectedIndex -1 every tab ends up transparent.
            int cnt = tc.TabCount - 1;
            for (int i = 0;i <= cnt; i++) {
                if (i == tc.SelectedIndex) {
                    tc.TabPages[i].TabStyle.BackColor = Def.COLOR_TAB_ACTIVE;
                } else {
                    tc.TabPages[i].TabStyle.BackColor = Color.Transparent;
                }
            }
        }

        // 件数を表示
        public static string DispKensu(int cnt)
        {
            // '#,##0' groups thousands with the current culture's separator and always shows at
            // least one digit: 1234567 gives '件数： 1,234,567件', and 0 gives '件数： 0件'.
            return String.Format("件数： {0}件", cnt.ToString("#,##0"));
        }

        // 画像の件数を表示
        public static string DispImageKensu(int cnt)
        {
            // Same number formatting as DispKensu with a different label; for example, 12 gives
            // '画像ファイル数： 12件'.
            return String.Format("画像ファイル数： {0}件", cnt.ToString("#,##0"));
        }

        // 合計を表示
        public static string DispSum(int sum)
        {
            // Negative sums keep their sign; for example, -1500 gives '合計： -1,500円' under a
            // culture that groups with commas.
            return String.Format("合計： {0}円", sum.ToString("#,##0"));
        }

        // 購入先サジェストリストを作成
        public static void SetSuggestShop(ref GcComboBox cboShop)
        {
            try {
                // The list is cleared before loading, so on a database failure the box ends with
                // an empty or partly filled suggestion list rather than the old entries.
                cboShop.AutoCompleteCustomSource.Clear();
                var db = new DatabaseAccess();
                db.GetSuggestShop();
                var cnt = db.Data_AccountHeader.Count() - 1;
                for (int i = 0;i <= cnt; i++) {
                    // GetSuggestShop fills Data_AccountHeader, and only the C04 field of each
                    // returned row is added as a suggestion.
                    cboShop.AutoCompleteCustomSource.Add(db.Data_AccountHeader[i].C04_ショップ名);
                }
            } catch (Exception ex) {
                Logger.WriteLog("サジェストリストの作成に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("サジェストリストの作成に失敗しました。");
            }
        }

        // 購入先詳細サジェストリストを作成
        public static void SetSuggestShopDetail(ref GcComboBox cboShop, ref GcComboBox cboShopDetail)
        {
            try {
                // The detail list is always cleared, so a blank shop name leaves it empty; the
                // database is queried only when the trimmed shop text is not empty.
                cboShopDetail.AutoCompleteCustomSource.Clear();
                if (cboShop.Text.Trim() != string.Empty) {
                    var db = new DatabaseAccess();

                    // The trimmed shop name goes through db.SQLColumn before it is appended to the
                    // WHERE text handed to GetSuggestShopDetail.
                    string sqlWhere = "WHERE ショップ名 = " + db.SQLColumn(cboShop.Text.Trim(), false);

                    db.GetSuggestShopDetail(sqlWhere);
                    var cnt = db.Data_AccountHeader.Count() - 1;
                    for (int i = 0;i <= cnt; i++) {
                        cboShopDetail.AutoCompleteCustomSource.Add(db.Data_AccountHeader[i].C05_店舗名);
                    }
                }
            } catch (Exception ex) {
                Logger.WriteLog("サジェストリストの作成に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("サジェストリストの作成に失敗しました。");
            }
        }
        #endregion

        #region コンボボックス

        /// <summary>
        /// Gives every combo box built below the same drop-down look. Because it clears Items, each
        /// builder calls it after defining the columns and before adding any entry; calling it
        /// later would empty the list just filled.
        /// </summary>
        private static void ComboBoxInit(ref GcComboBox cb)
        {
            cb.DropDown.AllowResize = false;
            cb.DropDown.ShowShadow = true;
            cb.ListGridLines.VerticalLines.Color = Color.Gray;
            cb.ListGridLines.VerticalLines.Style = LineStyle.Dot;
            cb.MaxDropDownItems = 20;
            cb.Items.Clear();
        }

        #region 共通

        // 消費税のコンボボックスを作成
        public static void CreateComboBoxTax(ref GcComboBox cb)
        {
            try {
                cb.ListColumns.Clear();
                // Column 0 holds a running 1-based display number, column 1 the master code,
                // column 2 the name and column 3 the rate. Columns 1 and 3 are hidden but stay on
                // each item for code that reads them.
                cb.ListColumns.AddRange(new ListColumn[] {
                    new ListColumn("No"),
                    new ListColumn("コード"),
                    new ListColumn("名称"),
                    new ListColumn("税率")
                });
                cb.ListColumns[1].Visible = false;
                cb.ListColumns[3].Visible = false;
                cb.ListColumns[0].Width = 20;
                cb.ListColumns[2].Width = cb.Width;
                // The drop-down is sized to the visible columns only: the 20-pixel number column
                // plus a name column as wide as the box.
                cb.DropDown.Width = cb.ListColumns[0].Width + cb.ListColumns[2].Width;
                // The text shows number and name, for example '2 : <name>', while
                // ValueSubItemIndex 1 makes the box's value the hidden code, so the display number
                // and the stored code can differ.
                cb.TextFormat = "[0] : [2]";
                cb.ValueSubItemIndex = 1;
                ComboBoxInit(ref cb);

                var db = new DatabaseAccess();
                db.GetMstTax();
                var cnt = db.Data_MstTax.Count() - 1;
                for (int i = 0;i <= cnt; i++) {
                    // j counts items from 1 in the order the query returned them; it serves only
                    // as a display number.
                    int j = i + 1;
                    int No = db.Data_MstTax[i].C01_消費税コード;
                    string Name = db.Data_MstTax[i].C02_消費税名;
                    float Computation = db.Data_MstTax[i].C03_税率;
                    cb.Items.Add(new ListItem(new object[] { new SubItem(j), new SubItem(No), new SubItem(Name), new SubItem(Computation) }));
                }
            } catch (Exception ex) {
                Logger.WriteLog("コンボボックスの設定に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("コンボボックスの設定に失敗しました。");
            }
        }

        // 支払方法のコンボボックスを作成
        public static void CreateComboBoxPaymentMethod(ref GcComboBox cb, string AddItemName = "")
        {
            try {
                cb.ListColumns.Clear();
                cb.ListColumns.AddRange(new ListColumn[] {
                    new ListColumn("No"),
                    new ListColumn("コード"),
                    new ListColumn("名称")
                });
                cb.ListColumns[1].Visible = false;
                cb.ListColumns[0].Width = 20;
                cb.ListColumns[2].Width = cb.Width;
                cb.DropDown.Width = cb.ListColumns[0].Width + cb.ListColumns[2].Width;
                cb.TextFormat = "[0] : [2]";
                cb.ValueSubItemIndex = 1;
                ComboBoxInit(ref cb);
                // The optional leading item uses 0 for both the display number and the code, so a
                // selected value of 0 means this extra entry rather than a master row; an empty
                // name adds nothing.
                if (AddItemName != "") {
                    cb.Items.Add(new ListItem(new object[] { new SubItem(0), new SubItem(0), new SubItem(AddItemName) }));
                }

                var db = new DatabaseAccess();
                // An empty condition string is passed, so every payment method row the query
                // returns is listed.
                db.GetMstPaymentMethod("");
                var cnt = db.Data_MstPaymentMethod.Count() - 1;
                for (int i = 0;i <= cnt; i++) {
                    int j = i + 1;
                    int No = db.Data_MstPaymentMethod[i].C01_支払方法コード;
                    string Name = db.Data_MstPaymentMethod[i].C03_支払方法名;
                    cb.Items.Add(new ListItem(new object[] { new SubItem(j), new SubItem(No), new SubItem(Name) }));
                }
            } catch (Exception ex) {
                Logger.WriteLog("コンボボックスの設定に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("コンボボックスの設定に失敗しました。");
            }
        }

        // 支払方法詳細のコンボボックスを作成
        public static void CreateComboBoxPaymentDetail(ref GcComboBox cb, int PaymentMethodCode, bool AddAllItem = false)
        {
            try {
                cb.ListColumns.Clear();
                cb.ListColumns.AddRange(new ListColumn[] {
                    new ListColumn("No"),
                    new ListColumn("コード"),
                    new ListColumn("名称")
                });
                cb.ListColumns[1].Visible = false;
                cb.ListColumns[0].Width = 20;
                cb.ListColumns[2].Width = cb.Width;
                cb.DropDown.Width = cb.ListColumns[0].Width + cb.ListColumns[2].Width;
                cb.TextFormat = "[0] : [2]";
                cb.ValueSubItemIndex = 1;
                ComboBoxInit(ref cb);
                // The 'すべて' item also carries code 0, so callers can treat value 0 as no filter;
                // the master rows after it are still numbered from 1.
                if (AddAllItem) {
                    cb.Items.Add(new ListItem(new object[] { new SubItem(0), new SubItem(0), new SubItem("すべて") }));
                }

                var db = new DatabaseAccess();

                // The parent code is an int appended as text, so the WHERE clause holds a plain
                // number.
                string sqlWhere = "WHERE 支払方法詳細マスタ.支払方法コード = " + PaymentMethodCode.ToString();

                db.GetMstPaymentDetail(sqlWhere);
                var cnt = db.Data_MstPaymentDetail.Count() - 1;
                for (int i = 0;i <= cnt; i++) {
                    int j = i + 1;
                    int No = db.Data_MstPaymentDetail[i].C02_支払方法詳細コード;
                    string Name = db.Data_MstPaymentDetail[i].C04_支払方法詳細名;
                    cb.Items.Add(new ListItem(new object[] { new SubItem(j), new SubItem(No), new SubItem(Name) }));
                }
            } catch (Exception ex) {
                Logger.WriteLog("コンボボックスの設定に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("コンボボックスの設定に失敗しました。");
            }
        }

        // 大分類のコンボボックスを作成
        public static void CreateComboBoxDaiBunrui(ref GcComboBox cb, bool AddAllItem = false)
        {
            try {
                cb.ListColumns.Clear();
                cb.ListColumns.AddRange(new ListColumn[] {
                    new ListColumn("No"),
                    new ListColumn("コード"),
                    new ListColumn("名称")
                });
                cb.ListColumns[1].Visible = false;
                cb.ListColumns[0].Width = 20;
                cb.ListColumns[2].Width = cb.Width;
                cb.DropDown.Width = cb.ListColumns[0].Width + cb.ListColumns[2].Width;
                cb.TextFormat = "[0] : [2]";
                cb.ValueSubItemIndex = 1;
                ComboBoxInit(ref cb);
                if (AddAllItem) {
                    cb.Items.Add(new ListItem(new object[] { new SubItem(0), new SubItem(0), new SubItem("すべて") }));
                }

                var db = new DatabaseAccess();
                db.GetMstDaiBunrui("");
                var cnt = db.Data_MstDaiBunrui.Count() - 1;
                for (int i = 0;i <= cnt; i++) {
                    int j = i + 1;
                    int No = db.Data_MstDaiBunrui[i].C01_大分類コード;
                    string Name = db.Data_MstDaiBunrui[i].C03_大分類名;
                    cb.Items.Add(new ListItem(new object[] { new SubItem(j), new SubItem(No), new SubItem(Name) }));
                }
            } catch (Exception ex) {
                Logger.WriteLog("コンボボックスの設定に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("コンボボックスの設定に失敗しました。");
            }
        }

        // 中分類のコンボボックスを作成
        public static void CreateComboBoxChuBunrui(ref GcComboBox cb, int DaiBunruiCode, bool AddAllItem = false)
        {
            try {
                cb.ListColumns.Clear();
                cb.ListColumns.AddRange(new ListColumn[] {
                    new ListColumn("No"),
                    new ListColumn("コード"),
                    new ListColumn("名称")
                });
                cb.ListColumns[1].Visible = false;
                cb.ListColumns[0].Width = 20;
                cb.ListColumns[2].Width = cb.Width;
                cb.DropDown.Width = cb.ListColumns[0].Width + cb.ListColumns[2].Width;
                cb.TextFormat = "[0] : [2]";
                cb.ValueSubItemIndex = 1;
                ComboBoxInit(ref cb);
                if (AddAllItem) {
                    cb.Items.Add(new ListItem(new object[] { new SubItem(0), new SubItem(0), new SubItem("すべて") }));
                }

                var db = new DatabaseAccess();
                // Only middle-level rows whose parent code matches DaiBunruiCode are loaded.
                string sqlWhere = "WHERE 中分類マスタ.大分類コード = " + DaiBunruiCode.ToString();
                db.GetMstChuBunrui(sqlWhere);
                var cnt = db.Data_MstChuBunrui.Count() - 1;
                for (int i = 0;i <= cnt; i++) {
                    int j = i + 1;
                    int No = db.Data_MstChuBunrui[i].C02_中分類コード;
                    string Name = db.Data_MstChuBunrui[i].C05_中分類名;
                    cb.Items.Add(new ListItem(new object[] { new SubItem(j), new SubItem(No), new SubItem(Name) }));
                }
            } catch (Exception ex) {
                Logger.WriteLog("コンボボックスの設定に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("コンボボックスの設定に失敗しました。");
            }
        }

        // 小分類のコンボボックスを作成
        public static void CreateComboBoxShoBunrui(ref GcComboBox cb, int DaiBunruiCode, int ChuBunruiCode, bool AddAllItem = false)
        {
            try {
                cb.ListColumns.Clear();
                cb.ListColumns.AddRange(new ListColumn[] {
                    new ListColumn("No"),
                    new ListColumn("コード"),
                    new ListColumn("名称")
                });
                cb.ListColumns[1].Visible = false;
                cb.ListColumns[0].Width = 20;
                cb.ListColumns[2].Width = cb.Width;
                cb.DropDown.Width = cb.ListColumns[0].Width + cb.ListColumns[2].Width;
                cb.TextFormat = "[0] : [2]";
                cb.ValueSubItemIndex = 1;
                ComboBoxInit(ref cb);
                if (AddAllItem) {
                    cb.Items.Add(new ListItem(new object[] { new SubItem(0), new SubItem(0), new SubItem("すべて") }));
                }

                var db = new DatabaseAccess();
                // Both parent codes must match, so the small-level list depends on the chosen top
                // level and middle level together.
                string sqlWhere = "WHERE 小分類マスタ.大分類コード = " + DaiBunruiCode.ToString();
                sqlWhere += " AND 小分類マスタ.中分類コード = " + ChuBunruiCode.ToString();

                db.GetMstShoBunrui(sqlWhere);
                var cnt = db.Data_MstShoBunrui.Count() - 1;
                for (int i = 0;i <= cnt; i++) {
                    int j = i + 1;
                    int No = db.Data_MstShoBunrui[i].C03_小分類コード;
                    string Name = db.Data_MstShoBunrui[i].C07_小分類名;
                    cb.Items.Add(new ListItem(new object[] { new SubItem(j), new SubItem(No), new SubItem(Name) }));
                }
            } catch (Exception ex) {
                Logger.WriteLog("コンボボックスの設定に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("コンボボックスの設定に失敗しました。");
            }
        }

        // 購入先のコンボボックスを作成
        public static void CreateComboBoxShop(ref GcComboBox cb)
        {
            try {
                cb.ListColumns.Clear();
                cb.ListColumns.AddRange(new ListColumn[] {
                    new ListColumn("No"),
                    new ListColumn("コード"),
                    new ListColumn("名称"),
                    new ListColumn("消費税コード")
                });
                cb.ListColumns[1].Visible = false;
                cb.ListColumns[3].Visible = false;
                cb.ListColumns[0].Width = 20;
                cb.ListColumns[2].Width = cb.Width;
                cb.DropDown.Width = cb.ListColumns[0].Width + cb.ListColumns[2].Width;
                // Unlike the tax and payment builders, the box text shows only the name; the
                // display number appears only in the drop-down list.
                cb.TextFormat = "[2]";
                cb.ValueSubItemIndex = 1;
                ComboBoxInit(ref cb);

                var db = new DatabaseAccess();
                db.GetMstShop("");
                var cnt = db.Data_MstShop.Count() - 1;
                for (int i = 0;i <= cnt; i++) {
                    int j = i + 1;
                    int No = db.Data_MstShop[i].C01_購入先コード;
                    string Name = db.Data_MstShop[i].C03_購入先名;
                    // The shop's default tax code rides along in hidden column 3, so code can read
                    // it after a shop is chosen.
                    int DefaultTax = db.Data_MstShop[i].C04_デフォルト消費税コード;
                    cb.Items.Add(new ListItem(new object[] { new SubItem(j), new SubItem(No), new SubItem(Name), new SubItem(DefaultTax) }));
                }
            } catch (Exception ex) {
                Logger.WriteLog("コンボボックスの設定に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("コンボボックスの設定に失敗しました。");
            }
        }

        // 購入先詳細のコンボボックスを作成
        public static void CreateComboBoxShopDetail(ref GcComboBox cb, int ShopCode)
        {
            try {
                cb.ListColumns.Clear();
                cb.ListColumns.AddRange(new ListColumn[] {
                    new ListColumn("No"),
                    new ListColumn("コード"),
                    new ListColumn("名称")
                });
                cb.ListColumns[1].Visible = false;
                cb.ListColumns[0].Width = 20;
                cb.ListColumns[2].Width = cb.Width;
                cb.DropDown.Width = cb.ListColumns[0].Width + cb.ListColumns[2].Width;
                cb.TextFormat = "[2]";
                cb.ValueSubItemIndex = 1;
                ComboBoxInit(ref cb);

                var db = new DatabaseAccess();
                string sqlWhere = "WHERE 購入先詳細マスタ.購入先コード = " + ShopCode.ToString();
                db.GetMstShopDetail(sqlWhere);
                var cnt = db.Data_MstShopDetail.Count() - 1;
                for (int i = 0;i <= cnt; i++) {
                    int j = i + 1;
                    int No = db.Data_MstShopDetail[i].C02_購入先詳細コード;
                    string Name = db.Data_MstShopDetail[i].C04_購入先詳細名;
                    cb.Items.Add(new ListItem(new object[] { new SubItem(j), new SubItem(No), new SubItem(Name) }));
                }
                // AllowDrop is turned off when the query returned no rows and back on as soon as a
                // later call finds some, so an empty list cannot be dropped down.
                cb.DropDown.AllowDrop = cb.Items.Count > 0;
            } catch (Exception ex) {
                Logger.WriteLog("コンボボックスの設定に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("コンボボックスの設定に失敗しました。");
            }
        }

        // チャージのコンボボックスを作成
        public static void CreateComboBoxCharge(ref GcComboBox cb)
        {
            try {
                cb.ListColumns.Clear();
                // Besides number, code and name, four hidden columns carry the incoming and
                // outgoing payment method codes and payment detail codes of each charge entry, so
                // a caller can read them from the selected item.
                cb.ListColumns.AddRange(new ListColumn[] {
                    new ListColumn("No"),
                    new ListColumn("コード"),
                    new ListColumn("名称"),
                    new ListColumn("入金支払方法コード"),
                    new ListColumn("入金支払方法詳細コード"),
                    new ListColumn("出金支払方法コード"),
                    new ListColumn("出金支払方法詳細コード")
                });
                cb.ListColumns[1].Visible = false;
                cb.ListColumns[3].Visible = false;
                cb.ListColumns[4].Visible = false;
                cb.ListColumns[5].Visible = false;
                cb.ListColumns[6].Visible = false;
                cb.ListColumns[0].Width = 20;
                cb.ListColumns[2].Width = cb.Width;
                cb.DropDown.Width = cb.ListColumns[0].Width + cb.ListColumns[2].Width;
                cb.TextFormat = "[2]";
                cb.ValueSubItemIndex = 1;
                ComboBoxInit(ref cb);

                var db = new DatabaseAccess();
                db.GetMstCharge("");
                var cnt = db.Data_MstCharge.Count() - 1;
                for (int i = 0;i <= cnt; i++) {
                    int j = i + 1;
                    int No = db.Data_MstCharge[i].C01_チャージ番号;
                    string Name = db.Data_MstCharge[i].C03_チャージ名;
                    cb.Items.Add(new ListItem(new object[] { new SubItem(j), new SubItem(No), new SubItem(Name),
                        new SubItem(db.Data_MstCharge[i].C04_入金支払方法コード), new SubItem(db.Data_MstCharge[i].C06_入金支払方法詳細コード),
                        new SubItem(db.Data_MstCharge[i].C08_出金支払方法コード), new SubItem(db.Data_MstCharge[i].C10_出金支払方法詳細コード) }));
                }
                // Same empty-list rule as the shop detail box: the drop-down is allowed only when
                // at least one charge was loaded.
                cb.DropDown.AllowDrop = cb.Items.Count > 0;
            } catch (Exception ex) {
                Logger.WriteLog("コンボボックスの設定に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("コンボボックスの設定に失敗しました。");
            }
        }
        #endregion

        #region 集計

        // 種別のコンボボックスを作成
        public static void CreateComboBoxShubetsu(ref GcComboBox cb)
        {
            try {
                cb.ListColumns.Clear();
                cb.ListColumns.AddRange(new ListColumn[] {
                    new ListColumn("コード"),
                    new ListColumn("名称")
                });
                cb.ListColumns[0].Width = 20;
                cb.ListColumns[1].Width = cb.Width;
                cb.DropDown.Width = cb.ListColumns[0].Width + cb.ListColumns[1].Width;
                cb.TextFormat = "[0] : [1]";
                // Here the value is column 0, which is the enum member's numeric value, and no
                // separate display number is added.
                cb.ValueSubItemIndex = 0;
                ComboBoxInit(ref cb);

                // 'すべて' is listed first with value 0, ahead of the enum members.
                cb.Items.Add(new ListItem(new object[] { new SubItem(0), new SubItem("すべて") }));
                var cnt = System.Enum.GetValues(typeof(Def.出納ヘッダ種別)).Length - 1;
                for (int i = 0;i <= cnt; i++) {
                    // Enum.GetValues returns the members ordered by their underlying values
                    // compared as unsigned, so items appear in that order, and each member's name,
                    // from ToString, becomes the display text.
                    int No = Conversions.ToInteger(System.Enum.GetValues(typeof(Def.出納ヘッダ種別)).GetValue(i));
                    string Name = System.Enum.GetValues(typeof(Def.出納ヘッダ種別)).GetValue(i).ToString();
                    cb.Items.Add(new ListItem(new object[] { new SubItem(No), new SubItem(Name) }));
                }
            } catch (Exception ex) {
                Logger.WriteLog("コンボボックスの設定に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("コンボボックスの設定に失敗しました。");
            }
        }

        // 集計単位のコンボボックスを作成
        public static void CreateComboBoxAggregateUnit(ref GcComboBox cb)
        {
            try {
                cb.ListColumns.Clear();
                cb.ListColumns.AddRange(new ListColumn[] {
                    new ListColumn("コード"),
                    new ListColumn("名称")
                });
                cb.ListColumns[0].Width = 20;
                cb.ListColumns[1].Width = cb.Width;
                cb.DropDown.Width = cb.ListColumns[0].Width + cb.ListColumns[1].Width;
                cb.TextFormat = "[0] : [1]";
                cb.ValueSubItemIndex = 0;
                ComboBoxInit(ref cb);

                // Lists the members of Def.集計単位 without a 'すべて' entry, so one real unit is always
                // the choice; the value is the member's numeric value.
                var cnt = System.Enum.GetValues(typeof(Def.集計単位)).Length - 1;
                for (int i = 0;i <= cnt; i++) {
                    int No = Conversions.ToInteger(System.Enum.GetValues(typeof(Def.集計単位)).GetValue(i));
                    string Name = System.Enum.GetValues(typeof(Def.集計単位)).GetValue(i).ToString();
                    cb.Items.Add(new ListItem(new object[] { new SubItem(No), new SubItem(Name) }));
                }
            } catch (Exception ex) {
                Logger.WriteLog("コンボボックスの設定に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("コンボボックスの設定に失敗しました。");
            }
        }

        // 分類レベルのコンボボックスを作成
        public static void CreateComboBoxBunruiLevel(ref GcComboBox cb)
        {
            try {
                cb.ListColumns.Clear();
                cb.ListColumns.AddRange(new ListColumn[] {
                    new ListColumn("コード"),
                    new ListColumn("名称")
                });
                cb.ListColumns[0].Width = 20;
                cb.ListColumns[1].Width = cb.Width;
                cb.DropDown.Width = cb.ListColumns[0].Width + cb.ListColumns[1].Width;
                cb.TextFormat = "[0] : [1]";
                cb.ValueSubItemIndex = 0;
                ComboBoxInit(ref cb);

                // Same pattern for Def.集計分類レベル, again without a 'すべて' entry.
                var cnt = System.Enum.GetValues(typeof(Def.集計分類レベル)).Length - 1;
                for (int i = 0;i <= cnt; i++) {
                    int No = Conversions.ToInteger(System.Enum.GetValues(typeof(Def.集計分類レベル)).GetValue(i));
                    string Name = System.Enum.GetValues(typeof(Def.集計分類レベル)).GetValue(i).ToString();
                    cb.Items.Add(new ListItem(new object[] { new SubItem(No), new SubItem(Name) }));
                }
            } catch (Exception ex) {
                Logger.WriteLog("コンボボックスの設定に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("コンボボックスの設定に失敗しました。");
            }
        }
        #endregion

        #region 画像処理

        // 画像検索条件のコンボボックスを作成
        public static void CreateComboBoxImageCondition(ref GcComboBox cb)
        {
            try {
                cb.ListColumns.Clear();
                cb.ListColumns.AddRange(new ListColumn[] {
                    new ListColumn("コード"),
                    new ListColumn("名称")
                });
                cb.ListColumns[0].Width = 20;
                cb.ListColumns[1].Width = cb.Width;
                cb.DropDown.Width = cb.ListColumns[0].Width + cb.ListColumns[1].Width;
                cb.TextFormat = "[0] : [1]";
                cb.ValueSubItemIndex = 0;
                ComboBoxInit(ref cb);

                // Image conditions do get a leading 'すべて' entry with value 0, placed before the
                // members of Def.画像検索条件.
                cb.Items.Add(new ListItem(new object[] { new SubItem(0), new SubItem("すべて") }));
                var cnt = System.Enum.GetValues(typeof(Def.画像検索条件)).Length - 1;
                for (int i = 0;i <= cnt; i++) {
                    int No = Conversions.ToInteger(System.Enum.GetValues(typeof(Def.画像検索条件)).GetValue(i));
                    string Name = System.Enum.GetValues(typeof(Def.画像検索条件)).GetValue(i).ToString();
                    cb.Items.Add(new ListItem(new object[] { new SubItem(No), new SubItem(Name) }));
                }
            } catch (Exception ex) {
                Logger.WriteLog("コンボボックスの設定に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("コンボボックスの設定に失敗しました。");
            }
        }
        #endregion
        #endregion

        #region スプレッド

        // スプレッドの列ヘッダー左上のセルを初期化
        private static void InitSheetCorner(ref RalraNo spr, Color HeaderBackColor, Color HeaderBackColorFrozen)
        {
            // Styles only the top-left corner cell of the active sheet. Its colour follows whether
            // any columns are frozen, matching the frozen header colour that InitSpreadCommon
            // gives the columns beside it.
            SheetView sv = spr.ActiveSheet;

            //セルタイプの設定
            sv.SheetCorner.DefaultStyle.Renderer = new CornerRenderer();
            if (sv.FrozenColumnCount == 0) {
                sv.SheetCorner.AlternatingRows[0].BackColor = HeaderBackColor;
            } else {
                sv.SheetCorner.AlternatingRows[0].BackColor = HeaderBackColorFrozen;
            }

            sv.SheetCorner.Cells[0, 0].Text = string.Empty;
            // Visual styles are turned off so the renderer and colours set here are used instead
            // of the system theme.
            sv.SheetCorner.DefaultStyle.VisualStyles = VisualStyles.Off;
            sv = null;
        }

        // スプレッド初期化（共通）
        public static void InitSpreadCommon(ref RalraNo spr)
        {
            // スプレッドのセルフォーカスレンダラを変更
            spr.FocusRenderer = new EnhancedFocusIndicatorRenderer(2);
            // 複数選択をしない
            spr.SelectionBlockOptions = SelectionBlockOptions.Cells;

            // Sets the look shared by every sheet layout below. The skin is applied first and the
            // header, grid, font and selection settings follow, so these later assignments are the
            // ones left on the active sheet.
            spr.PaintSelectionHeader = false;
            SpreadSkin skin = new SpreadSkin();

            var flatScrollBarRenderer = new FlatScrollBarRenderer {
                ArrowColor = Color.Black,
                BorderColor = Color.Black,
                BackColor = Color.AliceBlue,
                TrackBarBackColor = Color.Gainsboro
            };
            skin.ScrollBarRenderer = flatScrollBarRenderer;
            skin.Apply(spr);
            // Only the active sheet is styled; other sheets of the same control keep their
            // defaults.
            SheetView sv = spr.ActiveSheet;

            // グリッド線設定
            GridLine defaultGridLine = new GridLine(GridLineType.Flat, Color.Black, Color.Black, Color.Black, 1);

            // 列ヘッダー
            sv.ColumnHeader.DefaultStyle.Renderer = new ColumnHeaderRenderer();
            sv.ColumnHeader.DefaultStyle.VisualStyles = VisualStyles.Off;
            // 行ヘッダー
            sv.RowHeader.DefaultStyle.Renderer = new ColumnHeaderRenderer();
            sv.RowHeader.DefaultStyle.VisualStyles = VisualStyles.Off;
            // 列ヘッダー（グリッド線表示）
            sv.ColumnHeader.HorizontalGridLine = defaultGridLine;
            sv.ColumnHeader.VerticalGridLine = defaultGridLine;
            // 行ヘッダー（グリッド線表示）
            sv.RowHeader.HorizontalGridLine = defaultGridLine;
            sv.RowHeader.VerticalGridLine = defaultGridLine;

            // 列ヘッダー左上のセルを初期化
            InitSheetCorner(ref spr, SpreadUtil.HeaderBackColor, SpreadUtil.HeaderBackColorFrozen);
            // 列ヘッダー左上のセル（グリッド線表示）
            sv.SheetCorner.HorizontalGridLine = defaultGridLine;
            sv.SheetCorner.VerticalGridLine = defaultGridLine;

            // データセルの表示位置
            sv.ColumnHeader.Columns[0, sv.Columns.Count - 1].VerticalAlignment = CellVerticalAlignment.Center;
            // 列ヘッダーのフォント
            Column obj;
            // SetFont takes a ref Font, and C# cannot pass a property by ref. The font is
            // therefore copied to a local, adjusted from the configured setting and written back;
            // the same three steps recur for the row header and for the data cells.
            obj = sv.ColumnHeader.Columns[0, sv.Columns.Count - 1];
            Font fontIns = obj.Font;
            ControlUtil.SetFont(ref fontIns, ControlLib.Env.Setting.Font.スプレッド列ヘッダ);
            obj.Font = fontIns;

            // 列ヘッダーの背景色
            sv.ColumnHeader.Columns[0, sv.Columns.Count - 1].BackColor = SpreadUtil.HeaderBackColor;
            // 列ヘッダー（フリーズ部分）の背景色
            if (sv.FrozenColumnCount > 0) {
                sv.ColumnHeader.Columns[0, sv.FrozenColumnCount - 1].BackColor = SpreadUtil.HeaderBackColorFrozen;
            }

            // 列ヘッダーの高さ
            sv.ColumnHeader.Rows[0, sv.ColumnHeader.Rows.Count - 1].Height = 22f;

            // 行ヘッダーの背景色
            sv.RowHeader.Columns[0].BackColor = SpreadUtil.HeaderBackColorRow;

            // 行ヘッダーのフォント
            obj = sv.RowHeader.Columns[0];
            fontIns = obj.Font;
            ControlUtil.SetFont(ref fontIns, ControlLib.Env.Setting.Font.スプレッド行ヘッダ);
            obj.Font = fontIns;

            // 選択セルの背景色
            sv.SelectionStyle = SelectionStyles.SelectionColors;
            sv.SelectionBackColor = SpreadUtil.SelectionBackColor;

            // 行色付け
            sv.AlternatingRows[0].BackColor = SpreadUtil.AlternatingRowsColor;

            sv = null;
        }

        // スプレッド初期化（行セレクタ）
        public static void InitSpreadRowSelector(ref RalraNo spr, OperationMode OpeMode = OperationMode.SingleSelect)
        {
            // 共通
            InitSpreadCommon(ref spr);
            // スプレッドのセルフォーカスレンダラを変更
            spr.FocusRenderer = new EnhancedFocusIndicatorRenderer(0);

            // Runs after the common setup has replaced the focus indicator with a zero value.
            // Every column is made read-only, so the grid serves only for picking rows; OpeMode
            // defaults to single selection.
            SheetView sv = spr.ActiveSheet;
            sv.Columns[0, sv.Columns.Count - 1].Locked = true;
            Column obj;
            // データのフォント
            obj = sv.Columns[0, sv.Columns.Count - 1];
            Font fontIns = obj.Font;
            ControlUtil.SetFont(ref fontIns, ControlLib.Env.Setting.Font.スプレッドデータ);
            obj.Font = fontIns;

            // 操作モード
            sv.OperationMode = OpeMode;
            // 選択単位
            sv.SelectionUnit = SelectionUnit.Row;

            // Only two of the four side flags are true, so each data cell gets a 1-pixel line in
            // Def.COLOR_BORDER_LINE on two sides rather than a full box.
            sv.Columns[0, sv.Columns.Count - 1].Border = new LineBorder(Def.COLOR_BORDER_LINE, 1, false, false, true, true);

            sv = null;
        }

        // スプレッド初期化
        public static void InitSpreadMain(ref RalraNo spr)
        {
            // 共通
            InitSpreadCommon(ref spr);

            // スプレッドのセルフォーカスレンダラを変更
            spr.FocusRenderer = new EnhancedFocusIndicatorRenderer(0);

            // Same base as the row selector, but fixed to row mode with whole rows as the
            // selection unit.
            SheetView sv = spr.ActiveSheet;
            sv.Columns[0, sv.Columns.Count - 1].Locked = true;
            Column obj;
            // データのフォント
            obj = sv.Columns[0, sv.Columns.Count - 1];
            Font fontIns = obj.Font;
            ControlUtil.SetFont(ref fontIns, ControlLib.Env.Setting.Font.スプレッドデータ);
            obj.Font = fontIns;

            // 初期状態は行単位の選択
            sv.OperationMode = OperationMode.RowMode;
            // 選択単位
            sv.SelectionUnit = SelectionUnit.Row;

            sv.Columns[0, sv.Columns.Count - 1].Border = new LineBorder(Def.COLOR_BORDER_LINE, 1, false, false, true, true);

            // 背景色をクリア
            sv.SelectionBackColor = new Color();

            // The selection colour that InitSpreadCommon set has just been replaced with an empty
            // Color, so this layout paints no selection background.
            sv = null;

            // キー割り当て
            InputMap im = new InputMap();

            // The map for the focused state is taken from the spreadsheet and edited: F3 selects
            // the current row, and Home and End jump to the first and last row.
            im = spr.GetInputMap(InputMapMode.WhenFocused);
            im.Put(new Keystroke(Keys.F3, Keys.None), SpreadActions.SelectRow);
            im.Put(new Keystroke(Keys.Home, Keys.None), SpreadActions.MoveToFirstRow);
            im.Put(new Keystroke(Keys.End, Keys.None), SpreadActions.MoveToLastRow);
        }

        // スプレッド初期化（残高用）
        public static void InitSpreadBalance(ref RalraNo spr, OperationMode OpeMode = OperationMode.SingleSelect)
        {
            // 共通
            InitSpreadCommon(ref spr);

            // スプレッドのセルフォーカスレンダラを変更
            spr.FocusRenderer = new EnhancedFocusIndicatorRenderer(0);

            // Layout for balance sheets: after the common setup, the alternating-row colour is
            // cleared with an empty Color, header height and column width come from Def, and every
            // column is fixed in width and read-only.
            SheetView sv = spr.ActiveSheet;
            // 行色付け
            sv.AlternatingRows[0].BackColor = new Color();
            // 列ヘッダーの高さ
            sv.ColumnHeader.Rows[0, sv.ColumnHeader.Rows.Count - 1].Height = Def.SPR_AGGREGATE_HEADER_HEIGHT;
            // 列幅
            sv.Columns[0, sv.Columns.Count - 1].Width = Def.SPR_AGGREGATE_COLUMN_WIDTH;
            // 列幅変更不可
            sv.Columns[0, sv.Columns.Count - 1].Resizable = false;
            // 変更不可
            sv.Columns[0, sv.Columns.Count - 1].Locked = true;
            Column obj;
            // 残高画面用
            obj = sv.Columns[0, sv.Columns.Count - 1];
            Font fontIns = obj.Font;
            ControlUtil.SetFont(ref fontIns, ControlLib.Env.Setting.Font.スプレッドデータ);
            obj.Font = fontIns;
            // 操作モード
            sv.OperationMode = OpeMode;
            // 選択単位
            sv.SelectionUnit = SelectionUnit.Row;
            // グリッド線表示
            GridLine NoneGridLine = new GridLine(GridLineType.None);
            // A GridLine of type None replaces the flat lines InitSpreadCommon gave both headers;
            // the corner cell keeps its flat lines.
            sv.ColumnHeader.HorizontalGridLine = NoneGridLine;
            sv.ColumnHeader.VerticalGridLine = NoneGridLine;
            sv.RowHeader.HorizontalGridLine = NoneGridLine;
            sv.RowHeader.VerticalGridLine = NoneGridLine;
            sv = null;
        }

        // 選択行を削除
        public static void SpreadDeleteSelectRows(ref RalraNo spr, string NumberingName = "")
        {
            try {
                // Collects the indexes of rows for which IsSelected(r, -1) is true, in ascending
                // order, growing the array one slot per hit through Utils.CopyArray. With no such
                // row the method returns before touching the sheet.
                int[] a = new int[0];
                SheetView sv = spr.ActiveSheet;

                var rowCnt = sv.Rows.Count - 1;
                for (int r = 0;r <= rowCnt; r++) {
                    if (sv.IsSelected(r, -1)) {
                        a = (int[])Utils.CopyArray(a, new int[a.Count() + 1]);
                        a[a.Count() - 1] = r;
                    }
                }
                if (a.Count() == 0) {
                    return;
                }
                // The selection is cleared before any row is removed.
                sv.ClearSelection();

                // Rows are removed from the highest index down, because each removal shifts later
                // rows up: with rows 1 and 3 selected, removing 1 first would move the old row 3
                // to index 2, and the wrong row would go.
                for (int i = a.Count() - 1;i >= 0; i += -1) {
                    sv.Rows[a[i]].Remove();
                }

                // The remaining rows are then renumbered 1..n in the column named NumberingName.
                // This runs after the removals, so an exception here is reported when the rows are
                // already gone.
                rowCnt = sv.Rows.Count - 1;
                for (int r = 0;r <= rowCnt; r++) {
                    sv.Cells[r, sv.Columns[NumberingName].Index].Value = r + 1;
                }
                sv = null;
            } catch (Exception ex) {
                Logger.WriteLog("{0}に失敗しました。", "行削除");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "行削除");
            }
        }

        // 行番号を振り直す
        public static void ReNumbering(ref RalraNo spr, string NumberingName = "")
        {
            try {
                SheetView sv = spr.ActiveSheet;
                // Writes 1, 2, 3 and so on into the named column of every row from top to bottom,
                // regardless of earlier values; with no rows nothing is written.
                int rowCnt = sv.Rows.Count - 1;
                for (int r = 0;r <= rowCnt; r++) {
                    sv.Cells[r, sv.Columns[NumberingName].Index].Value = r + 1;
                }
                sv = null;
            } catch (Exception ex) {
                Logger.WriteLog("{0}に失敗しました。", "ナンバリング");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "ナンバリング");
            }
        }

        // 最大値を取得
        public static int GetMaxValue(ref RalraNo spr, string ColumnName)
        {
            // The maximum starts from 0, so the result is never below 0: cells 3, 7 and 5 give 7,
            // while a column of only negative values gives 0.
            int MaxValue = 0;
            try {
                SheetView sv = spr.ActiveSheet;

                var rowCnt = sv.Rows.Count - 1;
                for (int r = 0;r <= rowCnt; r++) {
                    // The Visual Basic runtime comparison works on the raw cell objects and
                    // converts them as needed, and the winning value is then converted to int. On
                    // an exception the largest value found so far is returned after the message.
                    if (Operators.ConditionalCompareObjectGreater(sv.Cells[r, sv.Columns[ColumnName].Index].Value, MaxValue, false)) {
                        MaxValue = Conversions.ToInteger(sv.Cells[r, sv.Columns[ColumnName].Index].Value);
                    }
                }
                sv = null;
                return MaxValue;
            } catch (Exception ex) {
                Logger.WriteLog("{0}に失敗しました。", "最大値の取得");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "最大値の取得");
                return MaxValue;
            }
        }

        // 上へ移動する行があるか
        public static object CanMoveUp(ref RalraNo spr)
        {
            // Returns a boxed bool that is true when the active row is not the first row.
            if (spr.ActiveSheet.ActiveRowIndex > 0) {
                return true;
            } else {
                return false;
            }
        }

        // 下へ移動する行があるか
        public static object CanMoveDown(ref RalraNo spr)
        {
            SheetView sv = spr.ActiveSheet;
            // True when the active row is above the last row; with no rows the bound Rows.Count -
            // 1 is -1, so any non-negative active index gives false.
            if (sv.ActiveRowIndex < sv.Rows.Count - 1) {
                return true;
            } else {
                sv = null;
                return false;
            }
        }
        #endregion
    }
}
