using System;

using FarPoint.Win.Spread.Model;

/// <summary>
/// Pairs a group footer with its group level.
/// </summary>
[Serializable]
internal class GroupFooterRecord
{
    /// <summary>
    /// Level is the group depth the footer belongs to, matching the value from Group.GetDepth.
    /// </summary>
    internal GroupFooter Footer;
    internal int Level;

    public GroupFooterRecord()
    {
    }

    public GroupFooterRecord(GroupFooter footer, int level)
    {
        this.Footer = footer;
        this.Level = level;
    }
}
