/*
 * Exposes a settable name, with an event raised when it changes.
 */
using System;

namespace FarPoint.Web.Spread.Model
{
	public interface INameSupport
	{
		string Name{get;set;}
		event EventHandler NameChanged;
	}
}
