/*
 * A table cell that writes its own td markup, turning set colours and horizontal alignment into
 * attributes before output.
 */
using System.Drawing;
using System.Web.UI.WebControls;

namespace FarPoint.Web.Spread
{
    internal class SSCell : TableCell
    {
        public SSCell()
            : base()
        {
        }

        protected override void Render(System.Web.UI.HtmlTextWriter writer)
        {
            if (this.BackColor != Color.Empty)
            {
                base.Attributes.CssStyle.Add("background-color", RalraNo.GetColorValue(this.BackColor));
            }
            if (this.ForeColor != Color.Empty)
            {
                base.Attributes.CssStyle.Add("color", RalraNo.GetColorValue(this.ForeColor));
            }

            if (this.HorizontalAlign != HorizontalAlign.NotSet)
            {
                // The enum name, such as Center, becomes the align value.
                base.Attributes.Add("align", this.HorizontalAlign.ToString());
            }

            writer.Write("<td");
            base.Attributes.Render(writer);
            writer.Write(">");
            // Text is written between the tags as it stands; a null Text leaves the cell empty.
            if (Text != null)
            {
                writer.Write(Text);
            }
            writer.Write("</td>");
        }
    }
}
