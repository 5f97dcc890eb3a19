using System;
using System.ComponentModel;

namespace FarPoint.PDF.Objects {
	/// <summary>
	/// PDF ルート オブジェクトを表します。
	/// ただし、PDF上のオブジェクトとして記録する場合はカタログオブジェクトとして記録されます。
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class RootObject : PDFObject {

		#region コンストラクタ
		/// <summary>
		/// RootObject クラスの初期化を行います。
		/// </summary>
		public RootObject() { }

		/// <summary>
		/// 指定したページ維持オブジェクトを持つ、RootObject クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="pages">ページ維持オブジェクト</param>
		public RootObject(PagesObject pages) {
			// カタログを記録するDictionaryを作成
			Dictionary = new DictionaryObject();
			Dictionary["Type"] = "/Catalog";
			// Pages is stored as a reference, so the page tree is written as its own object.
			Dictionary["Pages"] = new ReferenceObject(pages);
		}
		#endregion

		#region メソッド（Private＆オーバーライド）
		// PDFに記録されるRootオブジェクトに追加情報としてRootを記録。
		public override string ToString() {
			return base.ToString() + "(Root)";
		}
		#endregion
	}
}
