/*
 * Event data that pairs one object, passed in by whoever raises the event, with the Cancel flag
 * inherited from CancelEventArgs. A handler reads the object through Object and may set Cancel for
 * the raiser to check afterwards.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Win.Chart
{
	/// <include dockroot="false" file="Doc/intellise.xml" path="/doc/file[@path=&quot;Chart/doc/intellise/ClipboardCutCancelEventArgs.xml&quot;]/Members/Member[@name=&quot;T:FarPoint.Win.Chart.ClipboardCutCancelEventArgs&quot;]"/>
	public class ClipboardCutCancelEventArgs: CancelEventArgs
	{
		/// <summary>
		/// Assigned only in the constructor and exposed without a setter, so handlers cannot swap
		/// it. A null argument is stored as given.
		/// </summary>
		private object m_obj;

		/// <include dockroot="false" file="Doc/intellise.xml" path="/doc/file[@path=&quot;Chart/doc/intellise/ClipboardCutCancelEventArgs.xml&quot;]/Members/Member[@name=&quot;M:FarPoint.Win.Chart.ClipboardCutCancelEventArgs.#ctor(System.Object)&quot;]"/>
		public ClipboardCutCancelEventArgs(object obj)
		{
			m_obj = obj;
		}

		/// <include dockroot="false" file="Doc/intellise.xml" path="/doc/file[@path=&quot;Chart/doc/intellise/ClipboardCutCancelEventArgs.xml&quot;]/Members/Member[@name=&quot;P:FarPoint.Win.Chart.ClipboardCutCancelEventArgs.Object&quot;]"/>
		public object Object
		{
			get
			{
				return m_obj;
			}
		}
	}
}
