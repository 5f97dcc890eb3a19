/*
 * Carries the object passed to the constructor together with the Cancel flag from CancelEventArgs.
 * A handler can look at that object and set Cancel, and the code that raised the event can then
 * read the answer.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Win.Chart
{
	/// <include dockroot="false" file="Doc/intellise.xml" path="/doc/file[@path=&quot;Chart/doc/intellise/ClipboardPasteCancelEventArgs.xml&quot;]/Members/Member[@name=&quot;T:FarPoint.Win.Chart.ClipboardPasteCancelEventArgs&quot;]"/>
	public class ClipboardPasteCancelEventArgs: CancelEventArgs
	{
		/// <summary>
		/// Written once by the constructor, with no setter. A null argument is kept and returned as
		/// null.
		/// </summary>
		private object m_obj;

		/// <include dockroot="false" file="Doc/intellise.xml" path="/doc/file[@path=&quot;Chart/doc/intellise/ClipboardPasteCancelEventArgs.xml&quot;]/Members/Member[@name=&quot;M:FarPoint.Win.Chart.ClipboardPasteCancelEventArgs.#ctor(System.Object)&quot;]"/>
		public ClipboardPasteCancelEventArgs(object obj)
		{
			m_obj = obj;
		}

		/// <include dockroot="false" file="Doc/intellise.xml" path="/doc/file[@path=&quot;Chart/doc/intellise/ClipboardPasteCancelEventArgs.xml&quot;]/Members/Member[@name=&quot;P:FarPoint.Win.Chart.ClipboardPasteCancelEventArgs.Object&quot;]"/>
		public object Object
		{
			get
			{
				return m_obj;
			}
		}
	}
}
