using FarPoint.Web.Spread.Editor;
using FarPoint.Web.Spread.Renderer;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// A cell type: the editor, renderer and formatter of a cell in one object.
	/// </summary>
	public interface ICellType : IEditor, IRenderer, IFormatter
	{
	}
}
