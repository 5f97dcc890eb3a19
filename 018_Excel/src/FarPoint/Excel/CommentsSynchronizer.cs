/*
 * Turns a deserialized comments part into a Hashtable that maps each comment's ref string to its
 * plain text, which ExcelXMLHelpers.GetStringByCT_Rst flattens from rich text. A null part or a
 * null list yields null rather than an empty table, and null entries are skipped.
 */
using System;
using System.Collections;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;

namespace FarPoint.Excel
{
    internal class CommentsSynchronizer
    {
        public static Hashtable ToSpread(CT_Comments ctComments)
        {
            if (null == ctComments || null == ctComments.commentList)
            {
                return null;
            }

            Hashtable htComments = new Hashtable();

            foreach (CT_Comment ctComment in ctComments.commentList)
            {
                if (null != ctComment)
                {
                    string commentRef = ctComment.@ref;
                    string commentText = ExcelXMLHelpers.GetStringByCT_Rst(ctComment.text);

                    //add to Comments collection
                    if (htComments.Contains(commentRef))
                    {
                        // A repeated ref overwrites the earlier text, so the last entry wins.
                        htComments[commentRef] = commentText;
                    }
                    else
                    {
                        htComments.Add(commentRef, commentText);
                    }
                }
            }

            return htComments;
        }
    }
}
