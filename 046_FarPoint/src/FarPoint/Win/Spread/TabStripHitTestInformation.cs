/*
 * Tab strip hit result whose sheet index starts at -1 and button at TabStripButton.None until code
 * in this assembly fills them.
 */
namespace FarPoint.Win.Spread;

public class TabStripHitTestInformation
{
	internal int SheetIndex;

	internal TabStripButton TabButton;

	public int Sheet => SheetIndex;

	public TabStripButton Button => TabButton;

	public TabStripHitTestInformation()
	{
		SheetIndex = -1;
		TabButton = TabStripButton.None;
	}
}
