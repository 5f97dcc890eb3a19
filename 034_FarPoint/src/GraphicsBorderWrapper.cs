/*
 * Wraps a System.Drawing Graphics as an IBorderGraphics so border painters like DoubleLineBorder
 * can draw through it; each call forwards to the wrapped object and does nothing when it is null.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using FarPoint.Win;

internal class GraphicsBorderWrapper : IBorderGraphics
{
	#region Fields
	Graphics m_graph;
	#endregion

	#region Properties
	public Graphics WrappedGraphics {
		get {return m_graph;}
	}
	#endregion

	#region Methods
	public GraphicsBorderWrapper(Graphics g)
	{
		m_graph = g;
	}

	public void DrawLine(Pen p, float x1, float y1, float x2, float y2) {
		if (m_graph != null)
			m_graph.DrawLine (p, x1, y1, x2, y2);
	}

	public void IntersectClip(Region r) {
		if (m_graph != null)
			m_graph.IntersectClip (r);
	}

	public void Restore(object gs) {
		// Only a GraphicsState, which Save returns, is restored; null or other objects are
		// ignored.
		if (m_graph != null && gs is GraphicsState)
			m_graph.Restore ((GraphicsState) gs);
	}

	public object Save() {
		if (m_graph != null)
			return m_graph.Save ();
		return null;
	}

	public void DrawArc(Pen p, float x, float y, int width, int height, int startAngle, int sweepAngle) {
		if (m_graph != null)
			m_graph.DrawArc (p, x, y, width, height, startAngle, sweepAngle);
	}
	#endregion
}
