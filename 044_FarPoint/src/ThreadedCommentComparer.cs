/*
 * Sorts ThreadedCommentView items by Comment in descending order. Views that are null or have a
 * null Comment go after every view that has one, and any two such views compare as equal. In a
 * sort, views with comments therefore come first, largest first by Comment's own ordering.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Drawing.Imaging;
using GrapeCity.Spreadsheet.NumberProcessing;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Shape;
using GrapeCity.Spreadsheet.Network;
using GrapeCity.Spreadsheet.DataBinding;
using GrapeCity.Spreadsheet.WorkbookThemes;




internal class ThreadedCommentComparer : IComparer<ThreadedCommentView>
{
    public int Compare(ThreadedCommentView x, ThreadedCommentView y)
    {
        if (x == null)
        {
            if (y != null && y.Comment != null)
            {
                return 1;
            }
            return 0;
        }
        if (x.Comment == null)
        {
            if (y != null && y.Comment != null)
            {
                return 1;
            }
            return 0;
        }
        if (y == null || y.Comment == null)
        {
            return -1;
        }
        // Negating the result flips the order: if x's comment compares greater, the result is
        // negative, so x comes first.
        return 0 - x.Comment.CompareTo(y.Comment);
    }
}
