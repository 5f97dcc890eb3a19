using System;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Provives data for the DelegateResolve event.
	/// </summary>
	public class DelegateResolveEventArgs : EventArgs
	{
		private string _funcName;
		private Delegate _func;

		/// <summary>
		/// The name is fixed once constructed; only the delegate may be replaced by a handler.
		/// </summary>
		internal DelegateResolveEventArgs( string name , Delegate func )
		{
			this.Name = name;
			this.Delegate = func;
		}

		/// <summary>
		/// Gets the function name.
		/// </summary>
		public string Name
		{
			get { return _funcName; }
			private set { _funcName = value; }
		}

		/// <summary>
		/// Gets or sets a delegate.
		/// </summary>
		public Delegate Delegate
		{
			get { return _func; }
			// A handler sets this to supply the delegate resolved for Name.
			set { _func = value; }
		}
	}
}
