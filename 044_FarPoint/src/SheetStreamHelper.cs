/*
 * Static helpers for streaming sheet XML. One copies everything written to one writer's stream
 * onto another, one builds a lookup of named-style names, and one merges two sets of named styles
 * into a new collection.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using System.ComponentModel.Design;
using System.IO;

internal sealed class SheetStreamHelper
{
    /// <summary>
    /// Both writers are flushed so that buffered XML reaches their streams. The input is then
    /// rewound and copied in full, in 8192-byte chunks, to the output's current position. The input
    /// stream must therefore support seeking.
    /// </summary>
    internal static void CopyStream(XmlTextWriter writerIn, XmlTextWriter writerOut)
    {
        writerIn.Flush();
        writerOut.Flush();
        Stream si = writerIn.BaseStream;
        Stream so = writerOut.BaseStream;
        si.Seek(0, SeekOrigin.Begin);
        int count;
        byte[] buffer = new byte[8192];
        while ((count = si.Read(buffer, 0, buffer.Length)) != 0)
        {
            so.Write(buffer, 0, count);
        }  
    }

    /// <summary>
    /// Returns null for a null or empty collection. Each name maps to itself, and Hashtable.Add
    /// throws if two styles share a name.
    /// </summary>
    internal static Hashtable CreateNameTable(NamedStyleCollection namedStyles)
    {
        if (namedStyles != null && namedStyles.Count > 0)
        {
            Hashtable hashtable = new Hashtable();

            foreach (NamedStyle style in namedStyles)
            {
                hashtable.Add(style.Name, style.Name);
            }

            return hashtable;
        }

        return null;
    }

    /// <summary>
    /// Styles from right come first, then the values of left in key order. The result is null only
    /// when both inputs are null; empty inputs give an empty collection.
    /// </summary>
    internal static NamedStyleCollection MergeStyles(SortedList<StyleInfo, NamedStyle> left, NamedStyleCollection right)
    {
        NamedStyleCollection namedStyles = null;

        if (right != null)
        {
            if (namedStyles == null)
            {
                namedStyles = new NamedStyleCollection();
            }

            for (int i = 0; i < right.Count; i++)
            {
                namedStyles.Add(right[i]);
            }
        }

        SortedList<StyleInfo, NamedStyle> list = left;
        if (list != null)
        {
            if (namedStyles == null)
            {
                namedStyles = new NamedStyleCollection();
            }

            for (int i = 0; i < list.Count; i++)
            {
                namedStyles.Add(list.Values[i]);
            }
        }

        return namedStyles;
    }
}
