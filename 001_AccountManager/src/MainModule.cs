/*
 * Runs the application's startup and shutdown. It points the logger at a Log folder under the
 * common app data path and sets the visual style and spread header colors. It makes sure the DB
 * and Image folders exist there, seeding them on first run from files beside the executable. It
 * then reads the stored DB version, migrates the schema through VersionUp, shows the main form
 * modally and finally compacts the database with VACUUM. Common.DBVersion is the shared state:
 * Main loads it from the control master, and VersionUp compares it with the assembly version and
 * rewrites it after migrating.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace AccountManager
{
	static class MainModule
	{
		[STAThread()]
		public static void Main()
		{
			try
			{
				// ログ出力先を設定
				AppLib.Logger.LogPath = global::System.IO.Path.Combine(Common.CommonAppDataPath, "Log");

				// Written after LogPath is set, so the start entry lands in the Log folder.
				AppLib.Logger.WriteLog(Message.Log001);

				Application.EnableVisualStyles();

				ControlLib.SpreadUtil.HeaderBackColor = global::System.Drawing.Color.FromArgb(150, global::System.Drawing.Color.WhiteSmoke);
				ControlLib.SpreadUtil.HeaderBackColorRow = global::System.Drawing.Color.FromArgb(150, global::System.Drawing.Color.WhiteSmoke);

				string DBFolder;

				DBFolder = global::System.IO.Path.Combine(Common.CommonAppDataPath, "DB");
				// The DB name follows the executable's name, e.g. AccountManager.exe gives
				// AccountManager.db, and the same name is used for the bundled copy source beside
				// the executable.
				Common.DBFileName = global::System.IO.Path.GetFileNameWithoutExtension(Application.ExecutablePath) + ".db";
				Common.DBPathName = global::System.IO.Path.Combine(DBFolder, Common.DBFileName);

				// DBフォルダがない場合
				if (!global::System.IO.Directory.Exists(DBFolder))
				{
					// フォルダ作成
					FileSystem.MkDir(DBFolder);
				}

				// DBがない場合
				if (!global::System.IO.File.Exists(Common.DBPathName))
				{
					// ローカルからコピー
					global::System.IO.File.Copy(global::System.IO.Path.Combine(global::System.IO.Path.GetDirectoryName(Application.ExecutablePath), Common.DBFileName), Common.DBPathName);
				}


				Env.ImageDirectory = global::System.IO.Path.Combine(Common.CommonAppDataPath, "Image");
				Env.TempDirectory = global::System.IO.Path.Combine(Common.CommonAppDataPath, "Temp");

				// Imageフォルダがない場合
				if (!global::System.IO.Directory.Exists(Env.ImageDirectory))
				{
					// フォルダ作成
					FileSystem.MkDir(Env.ImageDirectory);

					// ローカルのImageフォルダをコピー
					string copyImagePath;
					copyImagePath = global::System.IO.Path.Combine(global::System.IO.Path.GetDirectoryName(Application.ExecutablePath), "Image");
					var diInfo = new global::System.IO.DirectoryInfo(copyImagePath);
					// GetFiles returns only top-level files, so subfolders of the bundled Image
					// folder are not copied; seeding runs only when the target folder is missing.
					var fis = diInfo.GetFiles();
					foreach (var fi in fis)
						fi.CopyTo(global::System.IO.Path.Combine(Env.ImageDirectory, fi.Name));
				}

				// If the control master returns no rows, Common.DBVersion is left as it was when
				// VersionUp runs.
				var cls = new DatabaseAccess();

				// 制御マスタ取得
				cls.GetMstControl();

				// 取得がある場合
				if (cls.Data_MstControl.Count() > 0)
					// DBバージョン設定
					Common.DBVersion = cls.Data_MstControl[0].C02_バージョン;

				// Version up
				VersionUp();

				// メインフォーム起動
				var frmMainInstance = new frmMain();
				frmMainInstance.SetForm(frmMainInstance.sprMain);
				// ShowDialog blocks until the main form closes, so VACUUM and the end log entry
				// run only after the user quits.
				frmMainInstance.ShowDialog();

				// VACUUM処理
				AppLib.SQLiteController sq;
				sq = new AppLib.SQLiteController(Common.DBPathName, 5);
				sq.OpenDatabase();

				string sqlstr;
				sqlstr = "VACUUM;";
				// VACUUM rebuilds the SQLite file to reclaim space freed by deletes.
				sq.Execute(sqlstr);
				sq.CloseDatabase();

				AppLib.Logger.WriteLog(Message.Log002);
			}
			catch (Exception ex)
			{
				// Any exception above skips every later step, including the main form and VACUUM,
				// and Main then returns after the fatal message.
				AppLib.Logger.WriteLog(ex.Message);
				AppLib.MessageBx.ShowExclamation(Message.Fatal001);
			}
		}

		/// <summary>
		/// DBのバージョンを最新に上げる処理
		/// </summary>
		private static void VersionUp()
		{
			// VersionUp catches its own errors, so a failed migration is logged and reported but
			// Main still opens the main form.
			try
			{
				// DBバージョンの変更がある場合
				if (My.MyProject.Application.Info.Version.ToString() != Common.DBVersion)
				{
					var sq = new AppLib.SQLiteController(Common.DBPathName, 5);
					sq.OpenDatabase();

					// 制御マスタクラスのインスタンス
					var cls = new DatabaseAccess();

					// バージョンアップ用の画像コンバーター
					var ic = new global::System.Drawing.ImageConverter();

					// Ver1.0.0.0の場合
					if (Common.DBVersion == "1.0.0.0")
					{
						// トランザクション開始
						sq.BeginTran();

						string sqlstr;

						// 支払方法詳細マスタに画像列追加
						sqlstr = "ALTER TABLE 支払方法詳細マスタ ADD COLUMN [ロゴ画像] BLOB;";
						// The column must exist before the UPDATE statements below write logos
						// into it.
						sq.Execute(sqlstr);

						// 画像登録
						sqlstr = "UPDATE 支払方法詳細マスタ SET ロゴ画像 = @Image";
						sqlstr += " WHERE 支払方法詳細名 = 'PayPay'";
						// ImageConverter turns the resource bitmap into encoded bytes stored as a
						// BLOB; only rows whose name matches exactly are changed, and none if the
						// name is absent.
						sq.dbCmd.Parameters.Add("@Image", System.Data.DbType.Binary).Value = (byte[])ic.ConvertTo(My.Resources.Resources.Logo_PayPay, typeof(byte[]));
						sq.Execute(sqlstr);

						// 画像登録
						sqlstr = "UPDATE 支払方法詳細マスタ SET ロゴ画像 = @Image";
						sqlstr += " WHERE 支払方法詳細名 = 'd払い'";
						sq.dbCmd.Parameters.Add("@Image", System.Data.DbType.Binary).Value = (byte[])ic.ConvertTo(My.Resources.Resources.Logo_d, typeof(byte[]));
						sq.Execute(sqlstr);

						// 画像登録
						sqlstr = "UPDATE 支払方法詳細マスタ SET ロゴ画像 = @Image";
						sqlstr += " WHERE 支払方法詳細名 = 'メルペイ'";
						sq.dbCmd.Parameters.Add("@Image", System.Data.DbType.Binary).Value = (byte[])ic.ConvertTo(My.Resources.Resources.Logo_Merpay, typeof(byte[]));
						sq.Execute(sqlstr);

						// 画像登録
						sqlstr = "UPDATE 支払方法詳細マスタ SET ロゴ画像 = @Image";
						sqlstr += " WHERE 支払方法詳細名 = 'WAON'";
						sq.dbCmd.Parameters.Add("@Image", System.Data.DbType.Binary).Value = (byte[])ic.ConvertTo(My.Resources.Resources.Logo_Waon, typeof(byte[]));
						sq.Execute(sqlstr);

						// 画像登録
						sqlstr = "UPDATE 支払方法詳細マスタ SET ロゴ画像 = @Image";
						sqlstr += " WHERE 支払方法詳細名 = 'トライアルカード'";
						sq.dbCmd.Parameters.Add("@Image", System.Data.DbType.Binary).Value = (byte[])ic.ConvertTo(My.Resources.Resources.Logo_Trial, typeof(byte[]));
						sq.Execute(sqlstr);

						// 支払方法詳細マスタに残高管理フラグ列追加
						sqlstr = "ALTER TABLE 支払方法詳細マスタ ADD COLUMN [残高管理フラグ] INTEGER;";
						sq.Execute(sqlstr);

						// 残高管理しないカードを設定
						sqlstr = "UPDATE 支払方法詳細マスタ SET 残高管理フラグ = 0";
						sqlstr += " WHERE 支払方法詳細名 = 'トライアルカード'";
						// Rows matched by neither UPDATE keep NULL in the new flag column.
						sq.Execute(sqlstr);

						// 残高管理するカードを設定
						sqlstr = "UPDATE 支払方法詳細マスタ SET 残高管理フラグ = 1";
						sqlstr += " WHERE 支払方法詳細名 IN('PayPay', 'd払い', 'メルペイ', 'WAON')";
						sq.Execute(sqlstr);

						// 出納金額に確認フラグ列追加
						sqlstr = "ALTER TABLE 出納金額 ADD COLUMN [確認フラグ] INTEGER;";
						sq.Execute(sqlstr);

						// 全て未確認に変更
						sqlstr = "UPDATE 出納金額 SET 確認フラグ = 0";
						sq.Execute(sqlstr);

						// コミット
						sq.CommitTran();
					}

					sq.CloseDatabase();

					// 今回起動バージョンを保存
					cls.Data_MstControl = new[] {new DatabaseAccess.制御マスタレイアウト() { C02_バージョン = My.MyProject.Application.Info.Version.ToString()}};
					cls.SetMstControl();

					// DBバージョン--更新忘れ防止
					Common.DBVersion = cls.Data_MstControl[0].C02_バージョン;
				}
			}
			catch (Exception ex)
			{
				AppLib.Logger.WriteLog(ex.Message);
				AppLib.MessageBx.ShowExclamation(Message.Fatal002, "バージョンアップ処理");
			}
		}
	}
}
