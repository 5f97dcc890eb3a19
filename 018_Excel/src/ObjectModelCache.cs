/*
 * Hands out one SerializablePart per type from a process-wide Hashtable keyed by the type's full
 * name, so every caller asking for a type shares the same instance and the serializer it builds.
 * Each factory looks up the key without locking and returns a hit at once; on a miss it locks the
 * table, checks again, then creates, stores and returns the part. CreateWithContext chooses
 * between FilePart and PartSerializer by type and by whether the reader reports SpreadWin, while
 * CreateForProduct passes the given product to whatever it creates.
 */
using System;
using System.Collections;
using System.Threading;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.Package;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using System.Xml.Serialization;
using FarPoint.Excel.EntityClassLibrary.DrawingVML;


internal class ObjectModelCache
{
    private static Hashtable cache = new Hashtable();

    public static SerializablePart Create(Type type)
    {
        // No reader is given, so a CT_Worksheet is created as a plain FilePart without read
        // context, with sheet index -1, the same value ReadXml resets to.
        return CreateWithContext(type, null, -1, null, ExcelOpenFlags.NoFlagsSet, null, false);
    }

    public static SerializablePart CreateWithContext(
      Type type,
      JalneFenRead reader,
      short sheetIndex,
      CT_Sst sharedStrings,
      ExcelOpenFlags openFlags,
      object context,
      bool option)
    {
        bool lockTaken = false;
        if (type == null)
            return null;
        try
        {
            // True only when the reader implements ISupportedProduct and reports SpreadWin; it
            // decides how a new CT_Worksheet part is built.
            bool flag = reader is ISupportedProduct && ((ISupportedProduct)reader).Product == SupportedProduct.SpreadWin;
            if (ObjectModelCache.cache.ContainsKey(type.FullName))
            {
                SerializablePart obj = (SerializablePart)ObjectModelCache.cache[type.FullName];
                // A cached worksheet part is shared, so each call overwrites its reader, sheet
                // index, strings, flags and context; the latest caller's values are the ones the
                // next worksheet read sees.
                if (type == typeof(CT_Worksheet) && obj is PartSerializer)
                {
                    PartSerializer partSerializer = (PartSerializer)obj;
                    partSerializer.sharedStrings = sharedStrings;
                    partSerializer.context = context;
                    partSerializer.openFlags = openFlags;
                    partSerializer.sheetIndex = sheetIndex;
                    partSerializer.excelReader = reader;
                    partSerializer.partType = type;
                }
                return obj;
            }
            lockTaken = true;
            Monitor.Enter(ObjectModelCache.cache);
            SerializablePart obj1 = null;
            // Another thread may have added the key between the unlocked check and taking the
            // lock, so the key is checked again; Hashtable.Add would throw on a duplicate.
            if (ObjectModelCache.cache.ContainsKey(type.FullName))
            {
                obj1 = (SerializablePart)ObjectModelCache.cache[type.FullName];
            }
            else
            {
                if (type == typeof(CT_Sst) || type == typeof(CT_Workbook) || (type == typeof(CT_Stylesheet) || !flag && type == typeof(CT_Worksheet)) || (type == typeof(CT_OfficeStyleSheet) || type == typeof(CT_Types) || (type == typeof(CT_Relationships) || type == typeof(CT_PivotCacheDefinition))) || (type == typeof(CT_PivotCacheRecords) || type == typeof(CT_pivotTableDefinition)))
                    obj1 = new FilePart(type);
                else if (flag && type == typeof(CT_Worksheet))
                    obj1 = new FilePart(type, reader, sheetIndex, sharedStrings, openFlags, context);
                else if (type == typeof(CT_VMLDrawing))
                    obj1 = new FilePart(type);
                else
                    obj1 = new PartSerializer(type);
                if (obj1 != null)
                    ObjectModelCache.cache.Add(type.FullName, obj1);
            }
            // The first request fixes the cached part for a type: if a non-SpreadWin call first
            // caches a plain FilePart for CT_Worksheet, a later SpreadWin call gets that same part
            // with only its fields updated.
            return obj1;
        }
        finally
        {
            if (lockTaken)
                Monitor.Exit(ObjectModelCache.cache);
        }
    }

    public static SerializablePart CreateForProduct(Type type, ISupportedProduct product, bool option)
    {
        bool lockTaken = false;
        if (type == null)
            return null;
        try
        {
            bool flag = product != null && product.Product == SupportedProduct.SpreadWin;
            // A hit is returned unchanged; the product is set only when the part is first created,
            // so later callers with another product get the first caller's part.
            if (ObjectModelCache.cache.ContainsKey(type.FullName))
                return (SerializablePart)ObjectModelCache.cache[type.FullName];
            lockTaken = true;
            Monitor.Enter(ObjectModelCache.cache);
            SerializablePart obj1 = null;
            if (ObjectModelCache.cache.ContainsKey(type.FullName))
            {
                obj1 = (SerializablePart)ObjectModelCache.cache[type.FullName];
            }
            else
            {
                // Unlike CreateWithContext, CT_Worksheet here always gets a plain FilePart,
                // carrying only the product.
                if (type == typeof(CT_Sst) || type == typeof(CT_Workbook) || (type == typeof(CT_Stylesheet) || type == typeof(CT_Worksheet)) || (type == typeof(CT_OfficeStyleSheet) || type == typeof(CT_Types) || (type == typeof(CT_Relationships) || type == typeof(CT_PivotCacheDefinition))) || (type == typeof(CT_PivotCacheRecords) || type == typeof(CT_pivotTableDefinition)))
                    obj1 = new FilePart(type, product);
                else if (type == typeof(CT_VMLDrawing))
                    obj1 = new FilePart(type, product);
                else
                    obj1 = new PartSerializer(type, product);
                if (obj1 != null)
                    ObjectModelCache.cache.Add(type.FullName, obj1);
            }
            return obj1;
        }
        finally
        {
            if (lockTaken)
                Monitor.Exit(ObjectModelCache.cache);
        }
    }
}
