/*
 * Cancelable event data holding one RectangleF, given at construction and read back through
 * Rectangle, alongside the Cancel flag from CancelEventArgs.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Win.Chart
{
	/// <include dockroot="false" file="Doc/intellise.xml" path="/doc/file[@path=&quot;Chart/doc/intellise/MoveResizeCancelEventArgs.xml&quot;]/Members/Member[@name=&quot;T:FarPoint.Win.Chart.MoveResizeCancelEventArgs&quot;]"/>
	public class MoveResizeCancelEventArgs: CancelEventArgs
	{
		/// <summary>
		/// RectangleF is a value type, so Rectangle hands out a copy. A handler that changes the
		/// returned rectangle's X or Width alters only its copy, never this stored value.
		/// </summary>
		private RectangleF m_rect;

		/// <include dockroot="false" file="Doc/intellise.xml" path="/doc/file[@path=&quot;Chart/doc/intellise/MoveResizeCancelEventArgs.xml&quot;]/Members/Member[@name=&quot;M:FarPoint.Win.Chart.MoveResizeCancelEventArgs.#ctor(System.Drawing.RectangleF)&quot;]"/>
		public MoveResizeCancelEventArgs(RectangleF rect)
		{
			m_rect = rect;
		}

		/// <include dockroot="false" file="Doc/intellise.xml" path="/doc/file[@path=&quot;Chart/doc/intellise/MoveResizeCancelEventArgs.xml&quot;]/Members/Member[@name=&quot;P:FarPoint.Win.Chart.MoveResizeCancelEventArgs.Rectangle&quot;]"/>
		public RectangleF Rectangle
		{
			get
			{
				return m_rect;
			}
		}
	}
}
