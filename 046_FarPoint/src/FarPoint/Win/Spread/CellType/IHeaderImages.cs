using System.Drawing;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A header renderer that draws the view's header images (sort, filter, expand and collapse
    /// glyphs); the view hands it the images before painting.
    /// </summary>
    public interface IHeaderImages
    {
        Image[] Images { set; }
    }
}
