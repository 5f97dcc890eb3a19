using System;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// The saved view state of one sheet: its type (and the assembly, when the type comes from
	/// another assembly) and its own state.
	/// </summary>
	[Serializable]
	internal class SheetState
	{
		public string sheet;
		public string assembly;
		public object state;
	}
}
