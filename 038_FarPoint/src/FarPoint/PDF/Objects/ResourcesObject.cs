/*
 * Builds one PDF Resources dictionary with a fixed ProcSet. It adds Font, XObject and Pattern
 * sub-dictionaries only when a font, image or pattern is first registered. The objects themselves
 * come from the shared ResourceManager, so each dictionary holds only references, and several
 * dictionaries may point to the same object. Registering a font also tells the manager to move
 * that font's objects into the document.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security;
using System.ComponentModel;

namespace FarPoint.PDF.Objects {
	/// <summary>
	/// PDF リソース オブジェクトを表します。
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ResourcesObject : PDFObject {

		#region フィールド
		// 外部フォントを使用するかを指定するフィールド
		private bool m_ExternalUse;
		// リソースを管理するオブジェクト
		public ResourceManager ResourceManager;
		// プロパティ宣言
		protected Hashtable m_UseFont;
		/// <summary>
		/// These sub-dictionaries stay null until first use and, once created, are also stored in
		/// Dictionary under Font, XObject and Pattern.
		/// </summary>
		protected DictionaryObject m_FontDic;
		protected DictionaryObject m_ImageDic;
		protected DictionaryObject m_PatternDic;
		#endregion
		
		#region コンストラクタ
		/// <summary>
		/// ResourcesObject クラスの初期化を行います。
		/// </summary>
		internal ResourcesObject(ResourceManager manager) {
			m_UseFont = new Hashtable();
			ResourceManager = manager;
			Dictionary = new DictionaryObject();
			Dictionary["ProcSet"] = new ArrayObject(
				new object[] { "/PDF", "/Text", "/ImageC", "/ImageB", "/ImageI" });
			// デフォルト外部利用なし
			m_ExternalUse = false;
		}
		#endregion

		#region メソッド（Private＆オーバーライド）
		// PDFに記録されるResourcesオブジェクトに追加情報としてResourcesを記録。
		public override string ToString() {
			return base.ToString() + "(Resources)";
		}
		#endregion
	
		#region プロパティ
		/// <summary>
		/// 外部設定フォントをPDF生成に利用するかを取得・設定します。
		/// </summary>
		[DefaultValue(false)]
		public bool AllowEmbedExternalFont {
			get { return m_ExternalUse; }
			set { m_ExternalUse = value; }
		}
		#endregion

		#region メソッド
		// フォントオブジェクトを取得
		internal FontObject GetFontObject(System.Drawing.Font font) {
			// Fonts are looked up by name only; embedding is on if external fonts are allowed or
			// the manager's embed list covers the name.
			return ResourceManager.GetFont(font.Name,
				AllowEmbedExternalFont || ResourceManager.IsFontEmbedded(font.Name));
		}

		// 利用したフォントを登録
		internal void RegisterFont(FontObject font) {
			// Keyed by font number, so repeated registration is a no-op; the first one activates
			// the font and lists it under its Name.
			if (!m_UseFont.Contains(font.Number)) {
				// 該当するフォントオブジェクトを強制的に含めるように
				ResourceManager.ActivateFont(font);
			
				// 使用フォントを追加
				m_UseFont.Add(font.Number, font);

				// フォントの辞書を作成(なかったら)
				if (m_FontDic == null) {
					m_FontDic = new DictionaryObject();
					Dictionary["Font"] = m_FontDic;
				}
				// 辞書にフォントを登録
				m_FontDic[font.Name] = new ReferenceObject(font);
			}
		}
		
		// イメージを登録
		[SecurityCritical]
		internal ImageObject AddImage(Image img) {
			return AddImage(img, false);
		}
		
		// イメージを登録（SMask指定を追加）
		[SecurityCritical]
		internal ImageObject AddImage(Image img, bool useSMask) {
			// イメージの辞書を作成(なかったら)
			if (m_ImageDic == null) {
				m_ImageDic = new DictionaryObject();
				Dictionary["XObject"] = m_ImageDic;
			}

			// リソース管理からイメージオブジェクトを取得
			ImageObject imgObj = ResourceManager.GetOrCreateImage(img, useSMask);

			// 取得したイメージを辞書に登録
			m_ImageDic[imgObj.Name] = new ReferenceObject(imgObj);

			// SMaskがある場合は、そちらもリソースに追加
			if (imgObj.pixelBuffer != null) {
				// The soft-mask image is registered with the manager once and linked from the
				// image's SMask entry, but is not listed in this XObject dictionary.
				if (!ResourceManager.ContainsImage(imgObj.pixelBuffer)) {
					ResourceManager.RegisterImage(imgObj.pixelBuffer);
				}
				imgObj.Dictionary["SMask"] = new ReferenceObject(imgObj.pixelBuffer);
			}
			return imgObj;
		}

		// パターンブラシを登録
		internal PatternObject AddPattern(TextureBrush brush) {
			// パターンの辞書を作成(なかったら)
			if (m_PatternDic == null) {
				m_PatternDic = new DictionaryObject();
				Dictionary["Pattern"] = m_PatternDic;
			}

			// リソース管理からオブジェクトを取得
			PatternObject o = ResourceManager.GetOrCreatePattern(brush);

			// 取得したパターンブラシを辞書に登録
			if (!m_PatternDic.ContainsKey(o.Name)) {
				// A pattern already listed keeps its existing reference.
				m_PatternDic[o.Name] = new ReferenceObject(o);
			}
			return o;
		}

		// グラデーションブラシを登録
		internal GradientPattern AddGradientPattern(
			Color foreColor, Color backColor, LinearGradientMode mode,
			RectangleF drawRange) {

			// パターンの辞書を作成(なかったら)
			if (m_PatternDic == null) {
				m_PatternDic = new DictionaryObject();
				Dictionary["Pattern"] = m_PatternDic;
			}

			// リソース管理からオブジェクトを取得
			GradientPattern o = ResourceManager.GetOrCreateGradientPattern(
				foreColor, backColor, mode, drawRange);

			// 取得したパターンブラシを辞書に登録
			if (!m_PatternDic.ContainsKey(o.Pattern)) {
				// Same rule as for texture patterns, keyed by the gradient's Pattern name.
				m_PatternDic[o.Pattern] = new ReferenceObject(o);
			}
			return o;
		}
		#endregion
	}
}
