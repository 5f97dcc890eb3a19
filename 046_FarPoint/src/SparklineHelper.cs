/*
 * Static helpers for XML output and named-style collections. CopyStream appends one writer's
 * buffered output to another's stream. The style helpers build a name lookup table and a combined
 * collection.
 */
using System.Collections.Generic;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.Chart;

namespace FarPoint.Win.Spread;

// The serialization helpers of the sparkline class; its painting helpers are the other part (044 SparklineHelper.cs).
public static partial class SparklineHelper
{
    /// <summary>
    /// Append source to destination
    /// </summary>
    public static void CopyStream(System.Xml.XmlTextWriter source, System.Xml.XmlTextWriter destination)
    {
        // Flushing pushes buffered text into both streams before the bytes are copied.
        source.Flush();
        destination.Flush();

        System.IO.Stream fromStr = source.BaseStream;
        System.IO.Stream toStr = destination.BaseStream;

        // The source stream must support seeking. All of it is copied, in 8 KB blocks, to the
        // destination's current position, and the source is left at its end.
        fromStr.Seek(0, System.IO.SeekOrigin.Begin);
        int iSize;
        byte[] bytes = new byte[8192];
        while ((iSize = fromStr.Read(bytes, 0, bytes.Length)) != 0)
        {
            toStr.Write(bytes, 0, iSize);
        }
    }

    /// <summary>
    /// get hash table of styles.
    /// </summary>
    public static System.Collections.Hashtable CreateStyleNameTable(NamedStyleCollection mm)
    {
        if (mm != null && mm.Count > 0)
        {
            // Each style name maps to itself; a duplicate name makes Hashtable.Add throw. The
            // method returns null for a null or empty collection.
            System.Collections.Hashtable h = new System.Collections.Hashtable();
            foreach (NamedStyle ns in mm)
            {
                h.Add(ns.Name, ns.Name);
            }
            return h;
        }

        return null;
    }
    /// <summary>
    /// Update named styles
    /// </summary>
    public static NamedStyleCollection MergeNamedStyles(System.Collections.Generic.SortedList<FarPoint.Win.Spread.StyleInfo,NamedStyle> styles, NamedStyleCollection mm)
    {
        // Styles from mm come first, then the values of styles in key order. The method returns
        // null only when both inputs are null.
        NamedStyleCollection nsc = null;


        if (mm != null)
        {
            if (nsc == null)
            {
                nsc = new NamedStyleCollection();
            }
            for (int i = 0; i < mm.Count; i++)
            {
                nsc.Add(mm[i]);
            }
        }

        SortedList<FarPoint.Win.Spread.StyleInfo, NamedStyle> sl = styles;
		if (sl != null)
		{
			if (nsc == null)
			{
				nsc = new NamedStyleCollection();
			}
			for (int i = 0; i < sl.Count; ++i)
			{
				nsc.Add(sl.Values[i]);
			}
		}

        return nsc;
    }
}
