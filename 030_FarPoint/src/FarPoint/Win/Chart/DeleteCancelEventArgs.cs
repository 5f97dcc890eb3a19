/*
 * A CancelEventArgs whose single extra datum is an object fixed at construction, read through
 * Object while the handler decides whether to set Cancel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Win.Chart
{
	/// <include dockroot="false" file="Doc/intellise.xml" path="/doc/file[@path=&quot;Chart/doc/intellise/DeleteCancelEventArgs.xml&quot;]/Members/Member[@name=&quot;T:FarPoint.Win.Chart.DeleteCancelEventArgs&quot;]"/>
	public class DeleteCancelEventArgs: CancelEventArgs
	{
		/// <summary>
		/// No validation happens here, so Object returns exactly what the caller passed, null
		/// included.
		/// </summary>
		private object m_obj;

		/// <include dockroot="false" file="Doc/intellise.xml" path="/doc/file[@path=&quot;Chart/doc/intellise/DeleteCancelEventArgs.xml&quot;]/Members/Member[@name=&quot;M:FarPoint.Win.Chart.DeleteCancelEventArgs.#ctor(System.Object)&quot;]"/>
		public DeleteCancelEventArgs(object obj)
		{
			m_obj = obj;
		}

		/// <include dockroot="false" file="Doc/intellise.xml" path="/doc/file[@path=&quot;Chart/doc/intellise/DeleteCancelEventArgs.xml&quot;]/Members/Member[@name=&quot;P:FarPoint.Win.Chart.DeleteCancelEventArgs.Object&quot;]"/>
		public object Object
		{
			get
			{
				return m_obj;
			}
		}
	}
}
