/*
 * Holds the constant message texts for log entries and dialogs, grouped by kind: log, information,
 * exclamation warnings, fatal errors and questions. Texts containing {0} are format templates
 * whose caller supplies the subject, e.g. Fatal002 becomes "バージョンアップ処理に失敗しました。" in VersionUp.
 * Entries containing \r\n show as two lines in a message box.
 */
namespace AccountManager
{
	public class Message
	{
		// 情報 (Log)
		public const string Log001 = "処理開始";
		public const string Log002 = "処理終了";

		// 情報 (Information)
		public const string Info001 = "フォルダを選択してください。";
		public const string Info002 = "検索中です...";
		/// <summary>
		/// Same notice as Info002, with a second line for the {0} detail.
		/// </summary>
		public const string Info003 = "検索中です...\r\n{0}";
		public const string Info004 = "削除しました。";
		public const string Info005 = "保存しました。";
		public const string Info006 = "データをリセットしました。";
		public const string Info007 = "Excelを起動中です...";
		public const string Info008 = "ファイル作成中です...";
		public const string Info009 = "バックアップが完了しました。";
		public const string Info010 = "バックアップの復元が完了しました。";
		public const string Info011 = "バックアップ中です...";
		public const string Info012 = "バックアップの復元中です...";
		public const string Info013 = "出力中です...";
		public const string Info014 = "出力が完了しました。";

		// 警告 (Exclamation)
		public const string Warning001 = "既に起動しています。";
		public const string Warning002 = "{0}を入力して下さい。";
		public const string Warning003 = "{0}を選択して下さい。";
		public const string Warning004 = "対象ファイルがありません。";
		public const string Warning005 = "フォルダが存在しません。";
		public const string Warning006 = "画像ファイルではありません。";
		public const string Warning007 = "バックアップが存在しません。";

		// ファタール (fatal)
		public const string Fatal001 = "予期せぬエラーが発生した為、プログラムを終了します。";
		/// <summary>
		/// Shared by VersionUp and the version dialog's mail link, each passing its own subject.
		/// </summary>
		public const string Fatal002 = "{0}に失敗しました。";
		public const string Fatal003 = "設定値の取得に失敗しました。";
		public const string Fatal004 = "設定値の保存に失敗しました。";
		public const string Fatal005 = "リスト初期化に失敗しました。";
		public const string Fatal006 = "コンボボックスの設定に失敗しました。";
		public const string Fatal007 = "{0}の起動に失敗しました。";
		public const string Fatal008 = "{0}の保存に失敗しました。";
		public const string Fatal009 = "検索に失敗しました。";
		public const string Fatal010 = "保存に失敗しました。";
		public const string Fatal011 = "読込に失敗しました。";
		public const string Fatal012 = "削除に失敗しました。";
		public const string Fatal013 = "{0}の取得に失敗しました。";
		public const string Fatal014 = "サジェストリストの作成に失敗しました。";
		public const string Fatal015 = "フォルダを開けませんでした。";
		public const string Fatal016 = "EXCEL作成に失敗しました。";

		// 質問 (Question)
		public const string Question001 = "処理に時間がかかりますが、このまま続けますか？";
		public const string Question002 = "設定を削除しますか？";
		public const string Question003 = "選択されているデータを削除しますか？";
		public const string Question004 = "データが変更されています。終了してもよろしいですか？";
		public const string Question005 = "全データが削除されます。データリセットしますか？";
		public const string Question006 = "バックアップを復元すると、現在のデータは上書きされます。\r\n復元しますか？";
	}
}
