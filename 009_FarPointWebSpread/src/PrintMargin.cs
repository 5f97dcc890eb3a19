/*
 * Holds six integer print margins (left, top, right, bottom, header, footer) for a sheet and
 * converts them to and from XML through ISerializeSupport. The public setters reject negative
 * values, and Deserialize assigns through those setters, so the check also applies to loaded data.
 * Serialize writes one child element per margin. Deserialize walks the reader node by node and
 * keeps a flag per element name so that each text node reaches the right property.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread {
    /// <summary>
    /// 印刷用紙の余白(MARGIN) プロパティを管理します。
    /// </summary>
    [Serializable]
    [Description("Represents the margin for the printed page.")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PrintMargin : ISerializeSupport {
		/// <summary>
		/// Margin values; zero by default and kept at zero or above by the property setters.
		/// </summary>
		private int left;
		private int top;
		private int right;
		private int bottom;
		private int header;
		private int footer;

		/// <summary>
		/// シートのプリントマージンのインスタンスを初期化します。
		/// </summary>
		public PrintMargin() {
			this.left = 0;
			this.top = 0;
			this.right = 0;
			this.bottom = 0;
			this.header = 0;
			this.footer = 0;
        }

        /// <summary>
        /// シートのプリントマージンのインスタンスを初期化します。
        /// </summary>
        public PrintMargin(int left, int top, int right, int bottom,int header, int footer)
        {
                // Arguments are stored directly, so this constructor does not apply the setters'
                // negative check.
                this.left = left;
                this.top = top;
                this.right = right;
                this.bottom = bottom;
                this.header = header;
                this.footer = footer;
        }


        #region Attribute

        /// <summary>
        /// シートの左余白を取得・設定します。
        /// </summary>
        [FpDescription("PrintMargin.Left")]
        [DefaultValue(0)]
        public int Left {
			get {
				return this.left;
			}
			set {
				// Zero is accepted; only a negative value throws ArgumentException, and the stored
				// value then stays unchanged.
				if (value < 0) {
					throw new ArgumentException("Value should be greater than 0.");
				}
				this.left = value;
			}
		}

		/// <summary>
		/// シートの上余白を取得・設定します。
		/// </summary>
		[FpDescription("PrintMargin.Top")]
		[DefaultValue(0)]
		public int Top {
			get {
				return this.top;
			}
			set {
				if (value < 0) {
					throw new ArgumentException("Value should be greater than 0.");
				}
				this.top = value;
			}
		}

		/// <summary>
		/// シートの右余白を取得・設定します。
		/// </summary>
		[FpDescription("PrintMargin.Right")]
		[DefaultValue(0)]
		public int Right {
			get {
				return this.right;
			}
			set {
				if (value < 0) {
					throw new ArgumentException("Value should be greater than 0.");
				}
				this.right = value;
			}
		}

		/// <summary>
		/// シートの下余白を取得・設定します。
		/// </summary>
		[FpDescription("PrintMargin.Bottom")]
		[DefaultValue(0)]
		public int Bottom {
			get {
				return this.bottom;
			}
			set {
				if (value < 0) {
					throw new ArgumentException("Value should be greater than 0.");
				}
				this.bottom = value;
			}
		}

		/// <summary>
		/// シートの 上ヘッダーの余白を取得・設定します。
		/// </summary>
		[FpDescription("PrintMargin.Header")]
		[DefaultValue(0)]
		public int Header {
			get {
				return this.header;
			}
			set {
				if (value < 0) {
					throw new ArgumentException("Value should be greater than 0.");
				}
				this.header = value;
			}
		}

		/// <summary>
		/// シートの下フッターの余白を取得・設定します。
		/// </summary>
		[FpDescription("PrintMargin.Footer")]
		[DefaultValue(0)]
		public int Footer {
			get {
				return this.footer;
			}
			set {
				if (value < 0) {
					throw new ArgumentException("Value should be greater than 0.");
				}
				this.footer = value;
			}
		}
        #endregion


        #region ToString

        public override string ToString() {
            return null;
        }

        #endregion


        #region ISerializeSupport メンバ

        bool ISerializeSupport.Serialize(XmlTextWriter w) {
			// Values are written with the invariant culture so XmlConvert can parse them back
			// regardless of the current culture; Deserialize does not depend on this element
			// order.
			w.WriteElementString("Top", this.Top.ToString(System.Globalization.CultureInfo.InvariantCulture));
			w.WriteElementString("Left", this.Left.ToString(System.Globalization.CultureInfo.InvariantCulture));
			w.WriteElementString("Right", this.Right.ToString(System.Globalization.CultureInfo.InvariantCulture));
			w.WriteElementString("Bottom", this.Bottom.ToString(System.Globalization.CultureInfo.InvariantCulture));
			w.WriteElementString("Header", this.Header.ToString(System.Globalization.CultureInfo.InvariantCulture));
			w.WriteElementString("Footer", this.Footer.ToString(System.Globalization.CultureInfo.InvariantCulture));
			return true;
		}

		bool ISerializeSupport.Deserialize(XmlNodeReader r) {
			bool flag = true;
			// Each flag marks that the reader is inside that margin's element, so the next text
			// node is routed to that property.
			bool top = false;
			bool left = false;
			bool right = false;
			bool bottom = false;
			bool header = false;
			bool footer = false;

			// flag is never cleared, so this condition reduces to r.Read(). The loop runs until
			// the reader has no more nodes, not only to the end of this object's element.
			while (flag == true ? r.Read() : flag = true) {
				switch (r.NodeType) {
					case XmlNodeType.Element:
						if (r.Name.Equals("Top")) {
							top = true;
						} else if (r.Name.Equals("Left")) {
							left = true;
						} else if (r.Name.Equals("Right")) {
							right = true;
						} else if (r.Name.Equals("Bottom")) {
							bottom = true;
						} else if (r.Name.Equals("Header")) {
							header = true;
						} else if (r.Name.Equals("Footer")) {
							footer = true;
						}
						break;
					case XmlNodeType.Attribute:
						break;
					case XmlNodeType.Text:
						// Example: for <Left>25</Left>, the Element node sets left, this Text node
						// assigns Left = 25 through the setter, and the EndElement clears left.
						// Non-integer text makes XmlConvert.ToInt32 throw, and negative text makes
						// the setter throw.
						if (top) {
							this.Top = System.Xml.XmlConvert.ToInt32(r.Value);
						} else if (left) {
							this.Left = System.Xml.XmlConvert.ToInt32(r.Value);
						} else if (right) {
							this.Right = System.Xml.XmlConvert.ToInt32(r.Value);
						} else if (bottom) {
							this.Bottom = System.Xml.XmlConvert.ToInt32(r.Value);
						} else if (header) {
							this.Header = System.Xml.XmlConvert.ToInt32(r.Value);
						} else if (footer) {
							this.Footer = System.Xml.XmlConvert.ToInt32(r.Value);
						}
						break;
					case XmlNodeType.EndElement:
						// A flag is cleared only by a closing tag of the same name, so end tags of
						// other elements leave it set.
						if (top && r.Name.Equals("Top")) {
							top = false;
						} else if (left && r.Name.Equals("Left")) {
							left = false;
						} else if (right && r.Name.Equals("Right")) {
							right = false;
						} else if (bottom && r.Name.Equals("Bottom")) {
							bottom = false;
						} else if (header && r.Name.Equals("Header")) {
							header = false;
						} else if (footer && r.Name.Equals("Footer")) {
							if (r.Name.Equals("Footer")) {
								footer = false;
							}
						}
						break;
				}
			}
			// Always returns true; problems surface only as exceptions from parsing or the
			// setters.
			return true;
		}

        #endregion
    }
}
