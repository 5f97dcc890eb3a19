using System.Drawing;

namespace FarPoint.Win
{
	/// <summary>
	/// The drawing calls a border makes, so it can paint on a Graphics or on another target.
	/// </summary>
	public interface IBorderGraphics
	{
		void DrawLine(Pen p, float x1, float y1, float x2, float y2);

		void DrawArc(Pen p, float x, float y, int width, int height, int startAngle, int sweepAngle);

		void IntersectClip(Region r);

		/// <summary>
		/// Saves the clip and transform; the returned state is passed to Restore.
		/// </summary>
		object Save();

		void Restore(object gs);
	}
}
