/*
 * Lets a chart's back, side and bottom Wall objects be read and replaced.
 */
using System.Runtime.CompilerServices;

namespace FarPoint.Win.Chart
{
    internal interface IChartWalls
    {
	    Wall BackWall
	    {
		    get;
		    set;
	    }
	    Wall SideWall
	    {
		    get;
		    set;
	    }
	    Wall BottomWall
	    {
		    get;
		    set;
	    }
    }
}
