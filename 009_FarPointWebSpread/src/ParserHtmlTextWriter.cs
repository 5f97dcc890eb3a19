using System.IO;
using System.Web.UI;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// The HTML writer the form is rendered into when only its hidden fields are wanted.
	/// </summary>
	internal class ParserHtmlTextWriter : HtmlTextWriter
	{
		public ParserHtmlTextWriter(TextWriter writer) : base(writer)
		{
		}
	}
}
