 /*
  * Holds the background settings of a grid control and turns them into HTML output: a normal image
  * URL, a selected-state image URL, an on/off flag, and the CSS attachment, position and repeat
  * values. Apply writes them onto a WebControl as inline CSS entries plus bgImg/bgSelImg
  * attributes. GetAttributesString gives the same data as a "name:value;" string. Both go through
  * GetBackgroundValue, which resolves each URL with GetClientUrl and wraps it in url('...'). Every
  * public setter bumps the static style-info version in NamedStyleCollection. State round-trips
  * through XML (Serialize/Deserialize), ISerializable and a Hashtable, each pair using matching
  * keys.
  */
 #region using
using System; 
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Runtime.Serialization;
using System.Resources;
using FarPoint.Web.Spread.Model;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;

using System.Text;
using System.Xml;
#endregion

namespace FarPoint.Web.Spread 
{
	/// <summary>
	/// Background information for a RalraNo control.
	/// </summary>
	[ 
		Serializable(), 
		TypeConverter(typeof(ExpandableObjectConverter))
	]
	public class Background : ISerializeSupport, ISerializable
	{
		#region	FIelds

		#region	string *
		/// <summary>
		/// Marker token that GetClientUrl looks for in an image URL and ReplaceClientPath swaps for
		/// a real image location; DEFAULT_GRADIENT_MASK_IMAGE is built on it.
		/// </summary>
		internal static readonly string SPREAD_CLIENT_PATH = "SPREADCLIENTPATH:";//[Obsolute]スキンのバックグラウンド・イメージが保存される仮想パス
		/// <summary>
		/// Second marker, in braces, checked by GetClientUrl after the first one and replaced the
		/// same way.
		/// </summary>
		internal static readonly string SPREAD_CLIENT_PATH2 = "{SPREADCLIENTPATH}";//スキンのバックグラウンド・イメージが保存される仮想パス

		
		/// <summary>
		/// HTML attribute name for the selected-state image, written by Apply and, as a
		/// "name:value;" entry, by GetAttributesString.
		/// </summary>
		private static readonly string _SELECTED_BACKGROUND_ATTRIBUTE = "bgSelImg";
		/// <summary>
		/// HTML attribute name for the normal image; only Apply writes it.
		/// </summary>
		private static readonly string _BACKGROUND_ATTRIBUTE = "bgImg";
		#endregion

		/// <summary>
		/// All five strings start as empty rather than null and enable starts true, so a new
		/// instance reports IsEmpty.
		/// </summary>
		private string backgroundImageUrl = string.Empty;
		private string selectedBackgroundImageUrl = string.Empty;
		private bool enable = true;
		private string backgroundRepeat = string.Empty;
		private string backgroundAttachment = string.Empty;
		private string backgroundPosition = string.Empty;

		/// <summary>
		/// Expands to "SPREADCLIENTPATH:/img/chm.png"; when ReplaceClientPath receives this, it
		/// cuts the token and the following slash and passes "img/chm.png" on.
		/// </summary>
		public static readonly string DEFAULT_GRADIENT_MASK_IMAGE = SPREAD_CLIENT_PATH +"/img/chm.png";
		#endregion

		/// <summary>
		/// Background:Constructor
		/// </summary>
		#region Constructors
		public Background()
		{
		}

		/// <summary>
		/// Background:Constructor
		/// </summary>
		/// <param name="enable"></param>
		public Background(bool enable)
		{
			// Only the flag changes; with false the instance is no longer IsEmpty even though
			// every string is empty, so Serialize writes an Enable element for it.
			this.enable = enable;
		}

		/// <summary>
		/// Background:Constructor
		/// </summary>
		/// <param name="backgroundImageUrl"></param>
		public Background(string backgroundImageUrl) : this()
		{
			this.backgroundImageUrl = backgroundImageUrl;
		}

		/// <summary>
		/// Background:Constructor
		/// </summary>
		/// <param name="backgroundImageUrl"></param>
		/// <param name="selectedBackgroundImageUrl"></param>
		public Background(string backgroundImageUrl, string selectedBackgroundImageUrl) : this(backgroundImageUrl)
		{
			this.selectedBackgroundImageUrl = selectedBackgroundImageUrl;
		}

		/// <summary>
		/// Background:Constructor
		/// </summary>
		/// <param name="info"></param>
		public Background(Background info) : this()
		{
			// Copies all six fields directly, so building the copy does not bump the style-info
			// version the way the setters do.
			this.backgroundImageUrl = info.backgroundImageUrl;
			this.selectedBackgroundImageUrl = info.selectedBackgroundImageUrl;
			this.enable = info.enable;
			this.backgroundAttachment = info.backgroundAttachment;
			this.backgroundPosition = info.backgroundPosition;
			this.backgroundRepeat = info.backgroundRepeat;
		}

		/// <summary>
		/// Background:Constructor
		/// </summary>
		/// <param name="backgroundImageUrl"></param>
		/// <param name="selectedBackgroundImageUrl"></param>
		/// <param name="backgroundAttachment"></param>
		/// <param name="backgroundPosition"></param>
		/// <param name="backgroundRepeat"></param>
		public Background(string backgroundImageUrl, string selectedBackgroundImageUrl, string backgroundAttachment, string backgroundPosition, string backgroundRepeat) : this(backgroundImageUrl, selectedBackgroundImageUrl)
		{
			this.backgroundRepeat = backgroundRepeat;
			this.backgroundPosition = backgroundPosition;
			this.backgroundAttachment = backgroundAttachment;
		}

		#endregion

		#region	propaties

		/// <summary>
		/// [en]Gets or sets the default background image for the RalraNo control.[/en]
		/// [ja]RalraNo コントロールのデフォルトのバックグラウンド イメージを取得または設定します。[/ja]
		/// </summary>
		/// <value>
		/// The desired background image for the RalraNo control.
		/// </value>
		[
			DefaultValue(""), 
			NotifyParentProperty(true), 
			FpDescription("Background.BackgroundImageUrl"),
			Editor(typeof(System.Web.UI.Design.ImageUrlEditor), typeof(System.Drawing.Design.UITypeEditor)), 
			UrlProperty()
		]
		public string BackgroundImageUrl 
		{ 
			get { return backgroundImageUrl; }
			set 
			{ 
				// string.Equals accepts null on either side; the version is bumped only when the
				// value really changes.
				if (!string.Equals(backgroundImageUrl, value))	
				{ 
					backgroundImageUrl = value; 
					NamedStyleCollection.IncreaseStyleInfoVersion();
				}
			}
		}

		/// <summary>
		/// [en]Gets or sets the background image used for the selection for the RalraNo control.[/en]
		/// [ja]RalraNo コントロールに選択を行うために使用されているバックグラウンド イメージを取得または設定します。[/ja]
		/// </summary>
		/// <value>
		/// The background image used for the selection for the RalraNo control. 
		/// </value>
		[
			DefaultValue(""), 
			NotifyParentProperty(true), 
			FpDescription("Background.SelectedBackgroundImageUrl"),
			Editor(typeof(System.Web.UI.Design.ImageUrlEditor), typeof(System.Drawing.Design.UITypeEditor))
		]
		public string SelectedBackgroundImageUrl 
		{ 
			get { return selectedBackgroundImageUrl; }
			set 
			{ 
				// An equal value leaves the field and the version untouched.
				if (!selectedBackgroundImageUrl.Equals(value)) 
				{ 
					selectedBackgroundImageUrl = value; 
					NamedStyleCollection.IncreaseStyleInfoVersion();
				}
			}
		}

		/// <summary>
		/// [en]Gets or sets a value indicating whether the Background information for RalraNo control is active.[/en]
		/// [ja]Background情報を取得または設定します。[/ja]
		/// </summary>
		/// <value>
		/// trueはバッククラウンド情報がアクティブになります。falseはバックグラウンド情報を削除します。
		/// </value>
		[
			DefaultValue(true), 
			NotifyParentProperty(true), 
			FpDescription("Background.Enable")
		]
		public bool Enable 
		{ 
			get { return enable; }
			set 
			{ 
				if (enable != value) 
				{ 
					enable = value; 
					NamedStyleCollection.IncreaseStyleInfoVersion();
				}
			}
		}

		/// <summary>
		/// [en]Gets the additional Background attribute background-repeat for the RalraNo control.[/en]
		/// [ja]Background属性の追加情報（background-repeat）の取得.[/ja]
		/// </summary>
		[
			DefaultValue(""), 
			NotifyParentProperty(true), 
			FpDescription("Background.BackgroundRepeat")
		]
		public string BackgroundRepeat
		{
			get
			{
				return backgroundRepeat;
			}
			set
			{
				// Unlike the image and Enable setters, this bumps the version on every assignment,
				// even of the same value; BackgroundAttachment and BackgroundPosition do the same.
				backgroundRepeat = value;
				NamedStyleCollection.IncreaseStyleInfoVersion();
			}
		}

		/// <summary>
		/// [en]Gets the additional Background attribute background-attachment for the RalraNo control.[/en]
		/// [ja]Background属性の追加情報（background-attachment）の取得.[/ja]
		/// </summary>
		[
			DefaultValue(""), 
			NotifyParentProperty(true), 
			FpDescription("Background.BackgroundAttachment")
		]
		public string BackgroundAttachment
		{
			get
			{
				return backgroundAttachment;
			}
			set
			{
				backgroundAttachment = value;
				NamedStyleCollection.IncreaseStyleInfoVersion();
			}				
		}

		/// <summary>
		/// [en]Gets the additional Background attribute background-position for the RalraNo control.[/en]
		/// [ja]Background属性の追加情報（background-position）の取得.[/ja]
		/// </summary>
		[
			DefaultValue(""), 
			NotifyParentProperty(true), 
			FpDescription("Background.BackgroundPosition")
		]
		public string BackgroundPosition
		{
			get
			{
				return backgroundPosition;
			}
			set
			{
				backgroundPosition = value;
				NamedStyleCollection.IncreaseStyleInfoVersion();
			}
		}

		/// <summary>
		/// [en]Gets a value indicating whether the Background information for RalraNo control is empty.[/en]
		/// [ja]Background情報が空であるかどうかを示す値を取得します。[/ja]
		/// </summary>
		/// <value>
		/// trueの場合、　BackgroundImageUrl、SelectedBackgroundImageUrlおよびEnableはデフォールト値であります。
		/// falseの場合、設定済みです。
		/// </value>
		[
			FpDescription("Background.IsEmpty")
		]
		public bool IsEmpty 
		{
			get
			{
				// A disabled background is never empty; when enabled, all five strings must be
				// null or zero length, e.g. BackgroundRepeat "no-repeat" alone makes IsEmpty
				// false.
				if (enable)
				{
					if (backgroundImageUrl == null || backgroundImageUrl.Length <= 0) 
					{
						if (selectedBackgroundImageUrl == null || selectedBackgroundImageUrl.Length <= 0) 
						{
							if (backgroundAttachment == null || backgroundAttachment.Length <= 0)
							{
								if (backgroundPosition == null || backgroundPosition.Length <= 0)
								{
									if (backgroundRepeat == null || backgroundRepeat.Length <= 0)
									{
										return true;
									}
								}
							}
						}
					}
				}
				return false;
			}
		}

		#endregion

		#region	public method
		/// <summary>
		/// [en]Determines whether the background information for RalraNo control is the same.[/en]
		/// [ja]バックグラウンド情報が同じかどうかを決定します。[/ja]
		/// </summary>
		/// <param name="info">RalraNo コントロールのバックグラウンドの情報</param>
		/// <returns>
		///  true の場合、バックグラウンド情報が同じです。 false の場合、バックグラウンド情報が異なります。
		/// </returns>
		public bool IsEquals(Background info) 
		{
			// Uses string ==, an ordinal value comparison, so null and "" count as different here
			// although IsEmpty treats both as unset.
			return this.backgroundImageUrl == info.backgroundImageUrl && 
				this.selectedBackgroundImageUrl == info.selectedBackgroundImageUrl && 
				this.enable == info.enable &&
				this.backgroundAttachment == info.backgroundAttachment &&
				this.backgroundPosition == info.backgroundPosition &&
				this.backgroundRepeat == info.backgroundRepeat;
		}

		/// <summary>
		/// The cascading style sheet (CSS) style attributes as a semicolon delimited list of CSS attribute and value pairs.
		/// </summary>
		/// <param name="background"></param>
		/// <param name="spread"></param>
		/// <returns></returns>
		public static string GetAttributesString(Background background, RalraNo spread)
		{
			String preImageValue = "";
			string preSelectedImageValue = "";
			string strAttributeFormat = "{0}:{1};";

			// Both outputs come back as "" when the background is null, empty or disabled or
			// spread is null, and the result is then an empty string.
			GetBackgroundValue(background, spread, out preImageValue, out preSelectedImageValue);

			StringBuilder sb = new StringBuilder();
			// Attachment, position and repeat are written only alongside a normal image; with only
			// a selected image the result holds just the bgSelImg entry. Example: image a.png with
			// repeat no-repeat gives "background-image:url('<resolved
			// a.png>');background-repeat:no-repeat;".
			if (preImageValue.Length > 0)
			{

				sb.AppendFormat(strAttributeFormat, "background-image", preImageValue);
				if (!string.IsNullOrEmpty(background.BackgroundAttachment))
				{
					sb.AppendFormat(strAttributeFormat, "background-attachment", background.BackgroundAttachment);
				}
				if (!string.IsNullOrEmpty(background.BackgroundPosition))
				{
					sb.AppendFormat(strAttributeFormat, "background-position", background.BackgroundPosition);
				}
				if (!string.IsNullOrEmpty(background.BackgroundRepeat))
				{
					sb.AppendFormat(strAttributeFormat, "background-repeat", background.BackgroundRepeat);
				}
			}

			if (preSelectedImageValue.Length > 0)
			{
				// The selected image goes out under the bgSelImg name rather than as a CSS
				// property.
				sb.AppendFormat(strAttributeFormat, _SELECTED_BACKGROUND_ATTRIBUTE, preSelectedImageValue);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Applies the style of the specified Background relative to the specified Background.
		/// </summary>
		/// <param name="control"></param>
		/// <param name="background"></param>
		/// <param name="spread"></param>
		public static void Apply(WebControl control, Background background, RalraNo spread)
		{
			// Equivalent to the four-argument overload with inCss false, so the inline CSS entries
			// are written.
			Apply(control, background, spread, false);
		}

		/// <summary>
		/// Applies the style of the specified Background relative to the specified Background.
		/// </summary>
		/// <param name="control"></param>
		/// <param name="background"></param>
		/// <param name="spread"></param>
		/// <param name="inCss"></param>
		public static void Apply(WebControl control, Background background, RalraNo spread, bool inCss)
		{
			// With no control there is nothing to write to, so it returns before any URL is
			// resolved.
			if (control == null) return;

			String preImageValue = "";
			string preSelectedImageValue = "";
			GetBackgroundValue(background, spread, out preImageValue, out preSelectedImageValue);

			// With inCss true the normal image and its attachment, position and repeat stay out of
			// the inline style and out of the bgImg attribute.
			if (!inCss && preImageValue.Length > 0)
			{
				control.Attributes.CssStyle.Add(HtmlTextWriterStyle.BackgroundImage, preImageValue);
				if (!string.IsNullOrEmpty(background.BackgroundAttachment))
				{
					control.Attributes.CssStyle.Add("background-attachment", background.BackgroundAttachment);
				}
				if (!string.IsNullOrEmpty(background.BackgroundPosition))
				{
					control.Attributes.CssStyle.Add("background-position", background.BackgroundPosition);
				}
				if (!string.IsNullOrEmpty(background.BackgroundRepeat))
				{
					control.Attributes.CssStyle.Add("background-repeat", background.BackgroundRepeat);
				}
			}

			if (!inCss && preImageValue.Length > 0)
			{
				// The same url('...') value is also stored under bgImg, mirroring the inline
				// background-image.
				control.Attributes.Add(_BACKGROUND_ATTRIBUTE, preImageValue);
			}

			// The selected-image attribute is written whatever inCss says.
			if (preSelectedImageValue.Length > 0) 
			{
				control.Attributes.Add(_SELECTED_BACKGROUND_ATTRIBUTE, preSelectedImageValue);
			}
			// spread.firefox picks the form of the "no image" values below; a null spread counts
			// as not Firefox.
			bool isFF = spread != null ? spread.firefox : false;
			// A background that is set up but has no normal image gets an explicit "no image".
			// Examples are one with only a selected image, only a repeat value, or Enable false.
			// bgImg becomes "url(none)" or "none", and the inline background-image becomes "none"
			// or "", depending on isFF. This also runs when inCss is true.
			if (!background.IsEmpty)
			{
				if (background.BackgroundImageUrl == null || background.BackgroundImageUrl.Length <= 0)
				{
					control.Attributes.Add(_BACKGROUND_ATTRIBUTE,isFF?"url(none)":"none");
					control.Attributes.CssStyle.Add(HtmlTextWriterStyle.BackgroundImage,isFF?"none":"");
				}
			}
		}

		#endregion

		#region privater method
		/// <summary>
		/// Produces the CSS-ready url('...') values for the normal and selected images, or "" for
		/// each one that is missing.
		/// </summary>
		private static void GetBackgroundValue(Background background, RalraNo spread,
			out string value, out string selValue)
		{
			value = "";
			selValue = "";
			if (background == null || background.IsEmpty) return;
			if (!background.Enable) return;
			if (spread == null) return;

			String imageValue;
			if (background.BackgroundImageUrl != null && background.BackgroundImageUrl.Length > 0) 
			{
				imageValue = GetClientUrl(spread, background.BackgroundImageUrl);
			} 
			else 
			{
				imageValue = string.Empty;
			}

			string secValue;
			// When both URLs are equal, including both null, the already resolved normal URL is
			// reused instead of resolving again; if both are empty, both results stay "".
			if (string.Equals(background.SelectedBackgroundImageUrl, background.BackgroundImageUrl)) 
			{
				secValue = imageValue;
			} 
			else if (background.SelectedBackgroundImageUrl != null && background.SelectedBackgroundImageUrl.Length > 0) 
			{
				secValue = GetClientUrl(spread, background.SelectedBackgroundImageUrl);
			} 
			else 
			{
				secValue = string.Empty;
			}
			//compose the attribute value 
			string tempValue = "url('{0}')";
			// Only non-empty values are wrapped, e.g. a resolved "img/a.png" becomes
			// "url('img/a.png')".
			if (imageValue.Length > 0) 
			{
				value = string.Format(tempValue, imageValue);
			}
			if (secValue.Length > 0) 
			{
				selValue = string.Format(tempValue, secValue);
			}
		}

		/// <summary>
		/// Turns a stored image URL into the form written to the page. Backslashes become slashes,
		/// the page resolves the URL, any marker token is replaced, and the result is HTML-encoded.
		/// </summary>
		private static string GetClientUrl(RalraNo spread, string url)
		{
			// A Windows-style path such as images\bg.png becomes images/bg.png before resolution.
			url = url.Replace("\\", "/");
			//resolve the url
			if (spread != null && spread.Page != null) 
			{
				url = spread.Page.ResolveClientUrl(url);
			} 

			//[Obsolute]スキンのバックグラウンド・イメージを取得する
			if(url.IndexOf(SPREAD_CLIENT_PATH) >= 0)
			{
				// The tokens are checked in turn, so a URL with the old token is rewritten first
				// and the result is then checked for the braced one.
				url = ReplaceClientPath(spread, url, SPREAD_CLIENT_PATH);
			}

			//スキンのバックグラウンド・イメージを取得する(CssRef用)（新しい仕組み）
			if (url.IndexOf(SPREAD_CLIENT_PATH2) >= 0)
			{
				url = ReplaceClientPath(spread, url, SPREAD_CLIENT_PATH2);
			}

			// HtmlEncode escapes characters such as & and < so the URL can sit inside an attribute
			// or style value.
			return HttpUtility.HtmlEncode(url);
		}

		/// <summary>
		/// Replaces a marker token with a location from RalraNo.GetUsefullImgUrl, then resolves the
		/// result against the page again.
		/// </summary>
		private static string ReplaceClientPath(RalraNo spread, string url, string clientPath)
		{
			if (spread == null)
			{
				url = url.Replace(clientPath, RalraNo.GetFpClientLocation() + "/ralrano/" + spread.GetAssemblyVersion());
			}
			else if (url.Length > clientPath.Length)
			{
				// Keeps only what follows the token plus one more character, dropping anything
				// before the token. For "SPREADCLIENTPATH:/img/chm.png" the token is 17 characters
				// long, so Substring(18) gives "img/chm.png". A URL no longer than the token is
				// left unchanged.
				url = RalraNo.GetUsefullImgUrl(spread, url.Substring(url.IndexOf(clientPath) + clientPath.Length + 1));
			}
			if (spread != null && spread.Page != null)
			{
				url = spread.Page.ResolveClientUrl(url);
			}
			return url;
		}

		/// <summary>
		/// Returns the control's Page, or its designPage when Page is null or reading Page throws.
		/// </summary>
		private static Page GetDesignPage(RalraNo spread) 
		{
			Page designPage = null;
			try
			{
				if (spread.Page == null)
				{
					designPage = spread.designPage;
				}
				else
				{
					designPage = spread.Page;
				}
			}
			catch
			{
				designPage = spread.designPage;
			}

			return designPage;
		}
#endregion

		#region Xml Serialization and Deserialization

		#region Serialize
		/// <summary>
		/// [en]Generate the XMLfile of the background information.[/en]
		/// [ja]背景情報のXMLファイルを作成します。[/ja]
		/// </summary>
		public bool Serialize(XmlTextWriter w)
		{  
			// Writes nothing for an empty background and otherwise only non-default values, so
			// reading the XML into a fresh instance (empty strings, enable true) restores the same
			// state.
			if (!IsEmpty)
			{
				if (backgroundImageUrl != null && backgroundImageUrl.Length > 0)
				{
					Serializer.SerializeString(backgroundImageUrl, "BackgroundImageUrl", w);
				}
				if (selectedBackgroundImageUrl != null && selectedBackgroundImageUrl.Length > 0)
				{
					Serializer.SerializeString(selectedBackgroundImageUrl, "SelectedBackgroundImageUrl", w);
				}

				//if serializing the default value, the deserialization will be different with the default behavior.
				//don't serialize the default value.
				if (!enable)
				{
					// bool.ToString gives "False", which Deserialize lowercases because
					// XmlConvert.ToBoolean accepts only lowercase true/false or 1/0.
					w.WriteElementString("Enable", enable.ToString());
				}
				if (backgroundAttachment != null && backgroundAttachment.Length > 0) 
				{
					Serializer.SerializeString(backgroundAttachment, "BackgroundAttachment", w);
				}
				if (backgroundPosition != null && backgroundPosition.Length > 0)
				{
					Serializer.SerializeString(backgroundPosition, "BackgroundPosition", w);
				}
				if (backgroundRepeat != null && backgroundRepeat.Length > 0) 
				{
					Serializer.SerializeString(backgroundRepeat, "BackgroundRepeat", w);
				}
			}
			// Always reports success, including when nothing was written.
			return true;
		}
		#endregion
		
		#region Deserialize
		/// <summary>
		/// [en]Read the XMLfile of  background information.[/en]
		/// [ja]背景情報のXMLファイルを読み込みます。[/ja]
		/// </summary>
		public bool Deserialize(XmlNodeReader r)
		{
			bool meetEnableTag = false;

			// An empty element such as <Background/> has no children; without this return the loop
			// would go on reading the nodes that follow.
			if(r.IsEmptyElement)
			{
				return true;
			}

			// Reads nodes until the reader has no more; unknown elements are ignored and absent
			// fields keep their current values.
			while (r.Read())
			{
				switch(r.NodeType)
				{
					case XmlNodeType.Element:
						// String fields are read through Serializer.DeserializeString; Enable
						// takes two steps because its value arrives as the following Text node.
						if(r.Name.Equals("BackgroundImageUrl")) 
						{
							this.backgroundImageUrl = Serializer.DeserializeString(r);
						} 
						else if (r.Name.Equals("SelectedBackgroundImageUrl"))
						{
							this.selectedBackgroundImageUrl = Serializer.DeserializeString(r);
						} 
						else if (r.Name.Equals("Enable"))
						{
							// Marks that the next Text node holds the Enable value; the mark is
							// cleared at the closing Enable tag.
							meetEnableTag = true;
						}
						else if (r.Name.Equals("BackgroundAttachment")) 
						{
							this.backgroundAttachment = Serializer.DeserializeString(r);
						} 
						else if (r.Name.Equals("BackgroundPosition"))
						{
							this.backgroundPosition = Serializer.DeserializeString(r);
						} 
						else if (r.Name.Equals("BackgroundRepeat")) 
						{
							this.backgroundRepeat = Serializer.DeserializeString(r);
						}
						break;
					case XmlNodeType.Text:
						if (meetEnableTag) 
						{
							// Lowercasing first lets the "False" written by Serialize parse; any
							// text other than true, false, 1 or 0 makes XmlConvert throw a
							// FormatException.
							this.enable = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
						}
						break;
					case XmlNodeType.EndElement:
						if (meetEnableTag && r.Name.Equals("Enable")) 
						{
							meetEnableTag = false;
						}
						break;
				}
			}
			return true;
		}
		#endregion
		#endregion

		#region Serializable

		/// <summary>
		/// The constructor used for Deserialization
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected Background(
			SerializationInfo info, 
			StreamingContext context)
		{
			// Keys must match GetObjectData; a missing key makes SerializationInfo throw.
			this.backgroundImageUrl = info.GetString("bgiu");
			this.selectedBackgroundImageUrl =  info.GetString("sbgiu");
			this.enable = info.GetBoolean("eb");
			this.backgroundAttachment = info.GetString("ba");
			this.backgroundPosition = info.GetString("bp");
			this.backgroundRepeat = info.GetString("br");
		}

		/// <summary>
		/// Implemented for ISerializable
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Short keys, shared with the protected constructor and with the Hashtable form below.
			info.AddValue("bgiu",this.backgroundImageUrl);
			info.AddValue("sbgiu",this.selectedBackgroundImageUrl);
			info.AddValue("eb",this.enable);
			info.AddValue("ba",this.backgroundAttachment);
			info.AddValue("bp",this.backgroundPosition);
			info.AddValue("br",this.backgroundRepeat);
		}

		/// <summary>
		/// [en]Get Background object data.[/en]
		/// [ja]バックグラウンドのオブジェクトのデータを取得します。[/ja]
		/// </summary>
		/// <returns>Background object data.</returns>
		internal Hashtable GetObjectData()
		{
			// Same keys as the ISerializable form; enable is stored as a boxed bool.
			Hashtable table = new Hashtable();
			table["bgiu"] = this.backgroundImageUrl;
			table["sbgiu"] = this.selectedBackgroundImageUrl;
			table["eb"] = this.enable;
			table["ba"] = this.backgroundAttachment;
			table["bp"] = this.backgroundPosition;
			table["br"] = this.backgroundRepeat;

			return table;
		}
	
		/// <summary>
		/// [en]Set the specified objet data into this instance.[/en]
		/// [ja]指定されたバックグラウンドのオブジェクト・データを、このインスタンスに設定します。[/ja]
		/// </summary>
		/// <param name="state">バックグラウンドのオブジェクト・データ</param>
		internal void SetObjectData(Hashtable state)
		{
			// Only keys present are applied, so a partial table keeps the other current values;
			// values of another type make the casts throw. Unlike the setters, this does not bump
			// the style-info version.
			if( state.ContainsKey("bgiu") )
			{
				backgroundImageUrl = (string)state["bgiu"];
			}
			if( state.ContainsKey("sbgiu") )
			{
				selectedBackgroundImageUrl = (string)state["sbgiu"];
			}
			if( state.ContainsKey("eb") )
			{
				enable = (bool)state["eb"];
			}
			if( state.ContainsKey("ba") )
			{
				backgroundAttachment = (string)state["ba"];
			}
			if( state.ContainsKey("bp") )
			{
				backgroundPosition = (string)state["bp"];
			}
			if( state.ContainsKey("br") )
			{
				backgroundRepeat = (string)state["br"];
			}
		}

		#endregion
	}


}
