/*
 * Keeps the fonts, images and patterns of one document, so that each one is built once and added
 * once to the shared object collection, however many resource dictionaries refer to it. Fonts are
 * built in their own small collection and parked in m_FontsUnuse. ActivateFont moves them into the
 * shared collection only when a page first uses them, so fonts that are created but never drawn
 * stay out of it. Images and patterns are found again by a linear Equals scan over their tables.
 * The embed list has three states: null means embed nothing, an empty table means embed every
 * font, and any other table embeds only the names it holds.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security;
using System.ComponentModel;

namespace FarPoint.PDF.Objects {
	/// <summary>
	/// ResourcesObject のリソースを管理するクラスを表します。
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ResourceManager : IDisposable {

		#region フィールド
		// イメージ内部名につけるプレフィクス
		private const string IMG_PREFIX = "Img";

		// 埋め込みされるフォントのリスト
		protected Hashtable m_EmbedFonts;
		// フォントを格納するハッシュテーブル
		protected Hashtable m_Fonts;
		// 未使用フォントを格納するハッシュテーブル
		protected Hashtable m_FontsUnuse;
		// イメージオブジェクトを格納するハッシュテーブル
		protected Hashtable m_Images;
		// パターンブラシを格納するハッシュテーブル
		protected Hashtable m_PatternBrushes;
		// PDFのオブジェクトを保持するコレクション
		protected PDFObjectCollection m_Objects;
		#endregion

		#region コンストラクタ
		internal ResourceManager(PDFObjectCollection objs) {
			m_Objects = objs;
			m_Fonts = new Hashtable();
			m_FontsUnuse = new Hashtable();
			m_Images = new Hashtable();
			m_PatternBrushes = new Hashtable();
		}
		#endregion

		#region フォント・メソッド
		// フォントが埋め込み対象かを調べます
		internal bool IsFontEmbedded(string name) {
			// A null list gives false; an empty list gives true for any name; otherwise the result
			// is true only for listed names.
			bool result = m_EmbedFonts != null;
			if (result) {
				// フォント指定がない or 名前があれば、入っているかを調べます
				result = m_EmbedFonts.Count == 0 || m_EmbedFonts.Contains(name);
			}
			return result;
		}

		internal FontObject GetOrCreateFont(string name, bool embed, FontObject cid) {
			// Fonts are keyed by name plus the embed flag, for example "Arial:True", so one name
			// can have both an embedded and a non-embedded entry.
			FontObject font = (FontObject)m_Fonts[name + ":" + embed.ToString()];
			if (font == null) {
				// フォントがない場合は新規
				if (!embed) {
					// 埋め込み指定でない場合は埋め込みの有無を調べます
					embed = IsFontEmbedded(name);
				}

				// アクセスされたフォントオブジェクトをまとめておくコレクション
				PDFObjectCollection objs = new PDFObjectCollection();
				// The private collection carries the document's version, so the font objects that
				// ActivateFont later moves agree with the rest of the document.
				objs.Version = m_Objects.Version;

				// フォントの内部番号は、プロパティで取得する際に指定する
				font = new FontObject(m_Fonts.Count + 1, name, objs, embed, cid);

				// Fontオブジェクトは登録
				objs.Add(font);

				// フォント名を作成（フォントに使用する埋め込み情報付）
				string fontName = name + ":" + embed.ToString();

				// フォントのハッシュテーブルに格納
				m_Fonts.Add(fontName, font);
				
				// 関連フォントと、追加される予定のオブジェクトをハッシュテーブルに登録
				m_FontsUnuse.Add(fontName, objs);
			}
			return font;
		}

		internal FontObject GetFont(string name, bool embed) {
			return GetOrCreateFont(name, embed, null);
		}
		#endregion

		#region イメージ・メソッド
		public ImageObject GetImageObject(Image image) {
			return GetOrCreateImage(image, false);
		}

		/// <summary>
		/// Stored ImageObjects are compared with the given Image through Equals, so reuse depends
		/// on that comparison; when a match is found, useSMask is not looked at.
		/// </summary>
		[SecurityCritical]
		internal ImageObject GetOrCreateImage(Image image, bool useSMask) {
			// 同一オブジェクト判定
			IDictionaryEnumerator emu = m_Images.GetEnumerator();
			while (emu.MoveNext()) {
				if (emu.Value.Equals(image)) {
					// 同一のイメージがあれば、それを返して終
					return (ImageObject)emu.Value;
				}
			}
			return CreateImage(image, useSMask);
		}

		/// <summary>
		/// Always builds and registers a new ImageObject, without looking for an existing one.
		/// </summary>
		internal ImageObject CreateImage(Image image) {
			return CreateImage(image, false);
		}

		[SecurityCritical]
		internal ImageObject CreateImage(Image image, bool useSMask) {
			// ImageObjectの作成
			ImageObject imgObj = new ImageObject(image, m_Objects, useSMask);

			// 作成したイメージを追加
			RegisterImage(imgObj);

			return imgObj;
		}

		/// <summary>
		/// The name is built from Number after the object is added, for example Number 7 gives Img7
		/// and /Img7 in its dictionary; the table is keyed by Number.
		/// </summary>
		internal void RegisterImage(ImageObject obj) {
			// コレクションに格納
			m_Objects.Add(obj);

			// Name属性はここでセット
			obj.Name = IMG_PREFIX + obj.Number.ToString();
			// Name属性をDictionaryに入れる
			obj.Dictionary["Name"] = "/" + obj.Name;

			// テーブルに格納
			m_Images[obj.Number] = obj;
		}

		internal bool ContainsImage(ImageObject imgObj) {
			// 同一オブジェクト判定
			IDictionaryEnumerator emu = m_Images.GetEnumerator();
			while (emu.MoveNext()) {
				if (emu.Value.Equals(imgObj)) {
					// 同一のイメージがあれば、true
					return true;
				}
			}
			return false;
		}
		#endregion

		#region パターン・メソッド
		/// <summary>
		/// Texture patterns are matched by Equals against the brush; on a miss, a new pattern is
		/// built.
		/// </summary>
		internal PatternObject GetOrCreatePattern(TextureBrush brush) {
			// 同一オブジェクト判定
			IDictionaryEnumerator emu = m_PatternBrushes.GetEnumerator();
			while (emu.MoveNext()) {
				if (emu.Value.Equals(brush)) {
					// 同一のブラシがあれば、それを返して終
					return (PatternObject)emu.Value;
				}
			}
			return CreatePattern(brush);
		}

		/// <summary>
		/// The texture's image goes through the image cache, so a pattern and a drawn image can
		/// share one ImageObject.
		/// </summary>
		internal PatternObject CreatePattern(TextureBrush brush) {
			// ImageObjectの作成
			ImageObject imgObj = GetImageObject(brush.Image);

			// PatternObjectの作成
			PatternObject obj = new PatternObject(brush, imgObj);

			// コレクションに格納
			m_Objects.Add(obj);

			// Name属性はここでセット
			obj.Name = "PTN" + obj.Number.ToString();

			// テーブルに格納
			m_PatternBrushes[obj.Name] = obj;

			return obj;
		}

		/// <summary>
		/// The candidate is built before the search; when an equal pattern exists, the candidate is
		/// dropped and is never added to the collection.
		/// </summary>
		internal GradientPattern GetOrCreateGradientPattern(
			Color foreColor, Color backColor, LinearGradientMode mode,
			RectangleF drawRange) {

			// オブジェクトの作成
			GradientPattern newObj = new GradientPattern(
				foreColor, backColor, mode, drawRange);

			// 同一オブジェクト判定
			IDictionaryEnumerator emu = m_PatternBrushes.GetEnumerator();
			while (emu.MoveNext()) {
				if (emu.Value.Equals(newObj)) {
					// 同一のブラシがあれば、それを返して終
					return (GradientPattern)emu.Value;
				}
			}
			return RegisterGradientPattern(newObj);
		}

		/// <summary>
		/// Gradient and texture patterns share the table and the PTN plus Number naming.
		/// </summary>
		internal GradientPattern RegisterGradientPattern(GradientPattern obj) {
			// コレクションに格納
			m_Objects.Add(obj);

			// Pattern属性はここでセット
			obj.Pattern = "PTN" + obj.Number.ToString();

			// テーブルに格納
			m_PatternBrushes[obj.Pattern] = obj;

			return obj;
		}
		#endregion

		#region メソッド
		/// <summary>
		/// The key is rebuilt from FontName and Embed; after the parked objects are moved, the
		/// entry is removed, so a second call does nothing.
		/// </summary>
		internal void ActivateFont(FontObject font) {
			// 該当するフォントオブジェクトの入ったコレクションを取得
			PDFObjectCollection objs = (PDFObjectCollection)
				m_FontsUnuse[font.FontName + ":" + font.Embed.ToString()];
			if (objs != null) {
				// 該当するオブジェクトを追加し、格納から除外
				foreach (PDFObject obj in objs) {
					m_Objects.Add(obj);
				}
				// 除外リストからも削除
				m_FontsUnuse.Remove(font.FontName + ":" + font.Embed.ToString());
			}
		}

		internal void AddObjects(PDFObjectCollection objs) {
			foreach (PDFObject obj in objs) {
				m_Objects.Add(obj);
			}
		}

		// リソースオブジェクトを作成
		internal ResourcesObject CreateResources() {
			return new ResourcesObject(this);
		}

		// 破棄メソッド（保持リソースの破棄）
		public void Dispose() {
			// フォント開放
			foreach (FontObject fnt in m_Fonts.Values) {
				// Only the font objects are disposed here.
				fnt.Dispose();
			}
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// ドキュメントに埋め込みたいフォントのフォント名を指定します。
		/// 型名が String の配列です。
		/// </summary>
		public string[] EmbedFonts {
			// An empty table, meaning all fonts, is reported as a single "*".
			get {
				if (m_EmbedFonts == null) {
					return null;
				}
				if (m_EmbedFonts.Count == 0) {
					return new string[] { "*" };
				}
				return (string[])new ArrayList(m_EmbedFonts.Values).ToArray(
					typeof(string));
			}
			// For example, {"Arial", "*", "Gothic"} clears the table at "*" and stops, which
			// leaves embedding on for every font; duplicate names are skipped instead of throwing.
			set {
				if (value == null || value.Length == 0) {
					// 特に指定が無い場合は null 
					m_EmbedFonts = null;
				} else {
					m_EmbedFonts = new Hashtable();
					foreach (string aName in value) {
						// すべて埋め込みの場合は、空のハッシュテーブル
						if (aName == "*") {
							m_EmbedFonts.Clear();
							break;
						}
						// 格納していない場合（同じフォント指定あり例外防止付）
						if (!m_EmbedFonts.Contains(aName)) {
							m_EmbedFonts.Add(aName, aName);
						}
					}
				}
			}
		}
		#endregion
	}
}
