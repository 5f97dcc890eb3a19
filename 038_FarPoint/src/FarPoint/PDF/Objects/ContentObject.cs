using System;
using System.ComponentModel;
using System.IO;
using System.Text;

namespace FarPoint.PDF.Objects {
	/// <summary>
	/// PDF コンテンツ オブジェクトを表します。
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ContentObject : StreamObject {

		#region フィールド
		// テキストライタ（PDFの描画命令に変換するために必要）
		protected TextWriter m_Writer;
		// コンテンツが含まれるページのオブジェクト
		protected PageObject m_Page;
		#endregion

		#region コンストラクタ
		/// <summary>
		/// ContentObject クラスの新しいインスタンスを初期化します。
		/// </summary>
		internal ContentObject() { }

		/// <summary>
		/// 指定したページ オブジェクトを持つ、ContentObject クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="page">コンテンツを所有するページ オブジェクト</param>
		internal ContentObject(PageObject page) {
			m_Page = page;
			Dictionary = new DictionaryObject();
			m_MemoryStream = new MemoryStream();
			// Drawing operators are written as ASCII text into the memory stream that the base
			// stream object holds.
			m_Writer = new StreamWriter(m_MemoryStream, Encoding.ASCII);
		}
		#endregion

		#region メソッド（Private＆オーバーライド）
		// PDFに記録されるContentオブジェクトに追加情報としてContentを記録。
		public override string ToString() {
			return base.ToString() + "(Content)";
		}
		/// <summary>
		/// 保留中のデータをすべて StreamObject にコミットし、データ ストリームをメモリにコミットします
		/// このメソッドは TextWriter.Flush と同様に機能します。
		/// </summary>
		public override void Commit() {
			// The writer buffers its text, so it must be flushed before the base commit reads the
			// memory stream.
			m_Writer.Flush();
			base.Commit();
		}

		/// <summary>
		/// Textwriter オブジェクトが使用するすべてのリソースを解放します。
		/// このメソッドは TextWriter.Dispose と同様に機能します。
		/// </summary>
		public override void Dispose() {
			if (m_Writer != null) {
				m_Writer.Close();
			}
			// A null writer marks the object as disposed; Writer throws after this instead of
			// writing to a closed stream.
			m_Writer = null;
			base.Dispose();
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// StreamWriter を取得します。
		/// </summary>
		public TextWriter Writer {
			get {
				if (m_Writer == null) {
					throw new Exception.ErrAlreadyProcess();
				}
				return m_Writer;
			}
		}
		#endregion

	}
}
