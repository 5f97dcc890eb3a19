/*
 * Orders threaded comment views so that views with a comment come first, in descending order of
 * their comments. Null views and views without a comment compare as equal to each other and sort
 * after the rest.
 */
#nullable disable

using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Collections.Generic;

class ThreadedCommentComparer : IComparer<ThreadedCommentView>
{
   public int Compare(ThreadedCommentView x, ThreadedCommentView y)
   {
      if (x == null)
      {
         if (y == null || y.Comment == null)
            return 0;
         else
            return 1;
      }
      else if (x.Comment == null)
      {
         if (y == null || y.Comment == null)
            return 0;
         else
            return 1;
      }
      else
      {
         if (y == null || y.Comment == null)
            return -1;
         else
            return -x.Comment.CompareTo(y.Comment);
      }
   }
}
