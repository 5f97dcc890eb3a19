using System;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// replaces form boug.  Forms have many bugs around them in Mozilla 1.0.x ver, when frames exist.
	/// the submit hangs browser, weird javascript errors.
	/// </summary>
	internal class SSPanel : WebControl {
		public SSPanel(): base() {}
		public SSPanel(string tagName): base(tagName) {}

		/// <summary>
		/// Builds the start tag by hand from the control's style properties instead of using the
		/// base rendering. Each set property becomes an inline style or attribute.
		/// </summary>
		public override void RenderBeginTag(HtmlTextWriter writer)
		{
            writer.Write("<" + this.TagName);
			string textDecoration;

            if (!BackColor.IsEmpty) {
                // style="background-color:lightgrey;"
                Attributes.CssStyle.Add("background-color", RalraNo.GetColorValue(BackColor));
            }
            if (!ForeColor.IsEmpty) {
                // style="color:red;"
                Attributes.CssStyle.Add("color", RalraNo.GetColorValue(ForeColor));
            }

			// ok, font is created even when design mode does not set it.
			if (Font != null) {
				// style="font-family:MS Sans Serif,Arial,Arial Narrow Special;"
				if ((Font.Name != null) && (Font.Name.Length > 0)) {
					// The font family and size values carry a trailing semicolon, and the style
					// renderer adds its own separator after it.
					Attributes.CssStyle.Add("font-family", Font.Name + ";");
				}

				// style="font-size:12pt;"
				if (!Font.Size.IsEmpty) {
					Attributes.CssStyle.Add("font-size", Font.Size.ToString() + ";");
				}

				// style="font-weight:bold;"
				if (Font.Bold) {
					Attributes.CssStyle.Add("font-weight", "bold;");
				}

				// style="font-style:italic;"
				if (Font.Italic) {
					Attributes.CssStyle.Add("font-style", "italic;");
				}

				// style="text-decoration:underline;"
				// can only have one text-decoration item for a Font, set it now.
				if (Font.Overline || Font.Strikeout || Font.Underline) {
					// CSS allows one text-decoration declaration, so overline, strikeout and
					// underline are joined into a single space-separated value.
					textDecoration = string.Empty;
					if (Font.Overline) {
						textDecoration = "overline ";
					}
					if (Font.Strikeout) {
						textDecoration += "line-through ";
					}
					if (Font.Underline) {
						textDecoration += "underline";
					}

					Attributes.CssStyle.Add("text-decoration", textDecoration);
				}
			}
			
			// border style="color:cadetblue;border-style:solid;border-width:4pt;"
			if (!BorderColor.IsEmpty) {
				Attributes.CssStyle.Add("border-color", RalraNo.GetColorValue(BorderColor));
			}

			if (!BorderStyle.Equals(BorderStyle.NotSet)) {
				Attributes.CssStyle.Add("border-style", BorderStyle.ToString());
			}

			if (!BorderWidth.IsEmpty) {
				Attributes.CssStyle.Add("border-width", BorderWidth.ToString());
			}

			// set ID element
			if ((ClientID != null) && (ClientID.Length > 0)) {
				Attributes.Add("id", ClientID);
			}

			// A control that is not visible is still written out, hidden with display:none, so its
			// element stays in the page.
			if (!Visible) {
				Attributes.CssStyle.Add("display", "none");
			}

			// css CssClass
			if ((CssClass != null) && (CssClass.Length > 0)) {
				Attributes.Add("class", CssClass);
			}

			// height style="height:7pt;"
			if (!Height.IsEmpty) {
				Attributes.CssStyle.Add("height", Height.ToString());
			}

			// Tooltips
			if ((ToolTip != null) && (ToolTip.Length > 0)) {
				Attributes.Add("title", ToolTip);
			}

			// style="width:4pt;"
			if (!Width.IsEmpty) {
				Attributes.CssStyle.Add("width", Width.ToString());
			}

			// The style gathered above is emitted here through Attributes. CssStyle.Add is called
			// on every render, so values are set again each time.
			Attributes.Render(writer);
			writer.Write(">");
		}

		public override void RenderEndTag(HtmlTextWriter writer) {
			writer.WriteEndTag(TagName);
		}
	}
}
