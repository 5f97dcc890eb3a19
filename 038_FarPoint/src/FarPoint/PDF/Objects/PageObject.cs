/*
 * Gives a page entry of the PDF object tree a dictionary typed /Page, with MediaBox, Contents,
 * Resources and Parent entries that its properties read and write. The size falls back to the
 * parent's MediaBox when the page has none of its own. GetGraphics creates the drawing surface
 * once, stores it as the page's Contents and adds it to the shared object collection, so later
 * calls return the same object.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using FarPoint.PDF.Drawing;

namespace FarPoint.PDF.Objects {
	/// <summary>
	/// PDF ページ オブジェクトを表します。
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class PageObject : PDFObject {

		#region フィールド
		protected PDFObjectCollection m_Objects;
		#endregion

		#region コンストラクタ
		internal PageObject(PDFObjectCollection objs) {
			// コレクションをセット
			m_Objects = objs;

			// PDFのオブジェクトを生成
			Dictionary = new DictionaryObject();
			Dictionary["Type"] = "/Page";
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// ページのサイズを取得・設定します。
		/// </summary>
		public SizeF PaperSize {
			get {
				ArrayObject value = (ArrayObject)Dictionary["MediaBox"];
				if (value == null) {
					// With no MediaBox of its own, the page reads its parent's, so Parent must
					// already be set in this case.
					value = (ArrayObject)Parent.Dictionary["MediaBox"];
				}
				// The setter always writes a lower-left corner of 0,0, so elements 2 and 3 are the
				// width and height; for example, setting 595 x 842 stores [0 0 595 842] and reads
				// back as 595 x 842.
				return new SizeF((float)value.Values[2], (float)value.Values[3]);
			}
			set {
				// MediaBoxが記録される親もしくは要素を取得
				ArrayObject array = (ArrayObject)Dictionary["MediaBox"];

				// 取得していなかったら新しく要素を生成
				if (array == null) {
					Dictionary["MediaBox"] = array = new ArrayObject(
						new object[] { 0f, 0f, 0f, 0f});
				}
				// 指定したサイズをセット
				array.Values[2] = value.Width;
				array.Values[3] = value.Height;
			}
		}

		/// <summary>
		/// ページのコンテンツオブジェクトを取得・設定します。
		/// </summary>
		public ContentObject Content {
			get {
				if (Dictionary["Contents"] == null) {
					return null;
				}
				// Contents is held as a ReferenceObject wrapping the content object, matching what
				// the setter stores.
				return (ContentObject)
					((ReferenceObject)Dictionary["Contents"]).Object;
			}
			set {
				Dictionary["Contents"] = new ReferenceObject(value);
			}
		}

		/// <summary>
		/// ページのリソース オブジェクトを取得・設定します。
		/// </summary>
		public ResourcesObject Resource {
			get {
				return (ResourcesObject)Dictionary["Resources"];
			}
			set { Dictionary["Resources"] = value; }
		}

		/// <summary>
		/// ページの親維持オブジェクトを取得・設定します。
		/// </summary>
		public PagesObject Parent {
			get {
				return (PagesObject)
					((ReferenceObject)Dictionary["Parent"]).Object;
			}
			set {
				Dictionary["Parent"] = new ReferenceObject(value);
			}
		}
		#endregion

		#region メソッド
		/// <summary>
		/// ページへの描画に使用する FarPoint.PDF.Drawing.Graphics オブジェクトを返します。
		/// 描画先のページのサイズは用紙サイズになります。
		/// </summary>
		/// <returns>FarPoint.PDF.Drawing.Graphics</returns>
		public FarPoint.PDF.Drawing.Graphics GetGraphics() {
			return GetGraphics(null);
		}

		/// <summary>
		/// ページへの描画に使用する FarPoint.PDF.Drawing.Graphics オブジェクトを返します。
		/// 描画先のページのサイズは指定した Graphicsと同じになります。
		/// </summary>
		/// <param name="g">サイズの基準になるGraphicsオブジェクト</param>
		/// <returns>FarPoint.PDF.Drawing.Graphics</returns>
		public FarPoint.PDF.Drawing.Graphics GetGraphics(System.Drawing.Graphics g) {
			// The content is created only on the first call, so the sizing Graphics g matters only
			// then; later calls ignore it.
			if (Content == null) {
				Content = new FarPoint.PDF.Drawing.Graphics(this, g);
				// The new content is added to the shared collection once, here, so it is not added
				// twice on repeated calls.
				m_Objects.Add(Content);
			}
			return (FarPoint.PDF.Drawing.Graphics)Content;
		}
		#endregion

		#region メソッド（Private＆オーバーライド）
		// PDFに記録されるPageオブジェクトに追加情報としてPageを記録。
		public override string ToString() {
			return base.ToString() + "(Page)";
		}
		#endregion

	}
}
