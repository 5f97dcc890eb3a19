/// <summary>
/// Holds two static sbyte tables: ten rows of seven 0/1 flags labelled 0–9, and nineteen pairs
/// whose first values fall from 60 to 2. The properties return the shared arrays themselves, not
/// copies.
/// </summary>
class LookupTables
{
    static sbyte[,] vertex = {
{1,1,1,1,1,0,1},  // 0
{0,0,1,1,0,0,0},  // 1
{0,1,1,0,1,1,1}, // 2
{0,0,1,1,1,1,1}, // 3
{1,0,1,1,0,1,0}, // 4
{1,0,0,1,1,1,1}, // 5
{1,1,0,1,1,1,1}, // 6
{0,0,1,1,1,0,0}, // 7
{1,1,1,1,1,1,1}, // 8
{1,0,1,1,1,1,0} // 9
	};
    static sbyte[,] point = {
		{60,7},{55,5},{50,5}, {45,5},{40,5},{35,5},
	{30,5},{27,3},{24,3},{21,3},{18,3},{15,3},{12,2},{10,2},{8,2},{6,2},{4,1},{3,1},{2,1}
	};

    internal sbyte[,] SegmentPatterns
    {
        get { return vertex; }
    }
    internal sbyte[,] LevelThresholds
    {
        get { return point; }
    }


}
