/*
 * Pairs a group footer with an integer depth. The parameterless constructor leaves footer null and
 * depth 0.
 */
using System;

[Serializable]
internal class GroupFooterEntry
{
    internal FarPoint.Win.Spread.Model.GroupFooter footer;
    internal int depth;

    public GroupFooterEntry()
    {
    }

    public GroupFooterEntry(FarPoint.Win.Spread.Model.GroupFooter groupFooter, int depth)
    {
        footer = groupFooter;
        this.depth = depth;
    }
}
