/*
 * Event data that carries either an IntelliSense entry or an integer index; each constructor sets
 * only one, leaving the other at its default.
 */
using System;
class ItemChangedEventArgs : EventArgs {
	GrapeCity.Spreadsheet.UI.IntelliSenseItems.Entry entry;
	readonly int index;
	public GrapeCity.Spreadsheet.UI.IntelliSenseItems.Entry Entry { get => this.entry; private set => this.entry = value; }
	public int Index { get => this.index; }
	public ItemChangedEventArgs(GrapeCity.Spreadsheet.UI.IntelliSenseItems.Entry entry) {
		Entry = entry;
	}
	public ItemChangedEventArgs(int index) {
		this.index = index;
	}
}
