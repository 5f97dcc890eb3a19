using System;
using System.Collections;
using System.IO;

using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.Package;
using System.Collections.Generic;

/// <summary>
/// Builds and reads the relationship tables that link package parts, and maps a part name to its
/// relationship file name.
/// </summary>
class RelationshipHelper
{
    public const string RelsFolder = "_rels";

    public const string RelationIdPrefix = "rId";

    public const string WorksheetRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet";

    public const string SharedStringsRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/sharedStrings";

    public const string StylesRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles";

    public const string ThemeRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme";

    public const string OfficeDocumentRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";

    public const string CommentsRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments";

    public const string VbaProjectRelType = "http://schemas.microsoft.com/office/2006/relationships/vbaProject";

    public const string CorePropertiesRelType = "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties";

    public const string ExtendedPropertiesRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/extended-properties";

    public const string PrinterSettingsRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/printerSettings";

    public const string DialogSheetRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/dialogsheet";

    public const string DrawingRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/drawing";

    public const string ImageRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image";

    public const string RelationshipsNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

    public const string ChartNamespace = "http://schemas.openxmlformats.org/drawingml/2006/chart";

    public const string ChartSheetRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chartsheet";

    public const string ChartRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart";

    public const string ChartExRelType = "http://schemas.microsoft.com/office/2014/relationships/chartEx";

    public const string ChartExNamespace = "http://schemas.microsoft.com/office/drawing/2014/chartex";

    public const string ChartStyleRelType = "http://schemas.microsoft.com/office/2011/relationships/chartStyle";

    public const string ChartColorStyleRelType = "http://schemas.microsoft.com/office/2011/relationships/chartColorStyle";

    public const string ExternalLinkRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/externalLink";

    public const string ExternalLinkPathRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/externalLinkPath";

    /// <summary>
    /// Vml file
    /// </summary>
    public const string VmlDrawingRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/vmlDrawing";

    /// <summary>
    /// Table Type
    /// </summary>
    public const string TableRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/table";

    public const string GrapeCityMainNamespace = "http://schemas.grapecity.com/office/spreadsheet/2018/main";

    /// <summary>
    /// Converts a Hashtable of Relationships to a 
    /// CT_Relationships equivalent.
    /// </summary>
    public static CT_Relationships ToRelationships(Hashtable
        ht)
    {
        // Returns null rather than an empty set, so callers must handle a missing table.
        if (ht == null)
        {
            return null;
        }

        // create a CT_Relationships object and set the size 
        // to the number of key/value pairs in the Hashtable
        CT_Relationships relations = new CT_Relationships();
        // The array length equals ht.Count. A value that is not a CT_Relationship leaves a null
        // slot at its index, because i still advances.
        relations.Relationship = new CT_Relationship[ht.Count];

        // iterate through the keys of the Hashtable
        int i = 0;
        foreach (string id in ht.Keys)
        {
            // get the Relationship and add it to the array
            CT_Relationship rel = ht[id] as CT_Relationship;
            if (rel != null)
            {
                // A relationship with no target mode is marked External when its target is an http
                // or file URL, or when it is an externalLinkPath to an .xlsm file. This changes
                // the stored object in place.
                if (!rel.TargetModeSpecified)
                {
                    if (!string.IsNullOrEmpty(rel.Target))
                    {
                        if (rel.Target.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ||
                            rel.Target.StartsWith("https://", StringComparison.OrdinalIgnoreCase) ||
                            rel.Target.StartsWith("file:///", StringComparison.OrdinalIgnoreCase) ||
                            (rel.Target.EndsWith(".xlsm", StringComparison.OrdinalIgnoreCase) &&
                             rel.Type.EndsWith("externalLinkPath", StringComparison.OrdinalIgnoreCase)))
                        {
                            rel.TargetMode = ST_TargetMode.External;
                            rel.TargetModeSpecified = true;
                        }
                    }
                }
                relations.Relationship[i] = rel;
            }
            i++;
        }
        return relations;
    }

    /// <summary>
    /// Converts a CT_Relationships object into a 
    /// corresponding Hashtable equivalent.
    /// </summary>
    public static bool ToHashtable(out Hashtable ht,
        CT_Relationships relations)
    {
        // set the out variable to null
        ht = null;

        // return false if the CT_Relationships or the contained 
        // relationships are null references
        if (relations == null || relations.Relationship == null)
        {
            // On failure ht stays null; callers such as LoadRelationshipTable then return null.
            return false;
        }

        // initialize the Hashtable object
        ht = new Hashtable();

        // iterate through the relationships in the CT_Relationships 
        // object, adding them each to the hashtable with their id 
        // as the key
        foreach (CT_Relationship rel in relations.Relationship)
        {
            // check for nulls
            if (rel.Id != null)
            {
                // check for duplicate ids
                if (ht.Contains(rel.Id))
                {
                    ht[rel.Id] = rel;
                }
                else
                {
                    ht.Add(rel.Id, rel);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Gets the hashtable of relationships belonging
    /// to a document part.
    /// </summary>
    public static Hashtable LoadRelationshipTable(string partname,
        ObjectsDeserializer data)
    {
        if (partname == null)
        {
            return null;
        }

        Hashtable rels = null;
        // For example, "xl\workbook.xml" maps to "xl\_rels\workbook.xml.rels".
        string fn = GetRelationshipPartName(partname);

        // get the CT_Relationships object from the data
        CT_Relationships master = data.GetObject<CT_Relationships>(fn);

        // turn the CT_Relationships into a Hashtable
        ToHashtable(out rels, master);

        // return the Hashtable
        return rels;
    }

    /// <summary>
    /// Returns the relationship file name that corresponds
    /// to a specific document.
    /// </summary>
    public static string GetRelationshipPartName(string
        documentPartName)
    {
        // test for a null reference
        if (documentPartName == null)
        {
            // A null name gives an empty string, not null. An empty name means the package root,
            // whose file is "_rels\.rels".
            return string.Empty;
        }
        // if the document name is empty, the corresponding relations file
        // is the root relations file
        if (documentPartName.Length == 0)
        {
            return @"_rels\.rels";
        }

        // separate the document from its path so the relations
        // file can be created
        string folder = Path.GetDirectoryName(documentPartName);
        // A name with no folder gives a leading separator, so "book.xml" becomes
        // "\_rels\book.xml.rels".
        string file = Path.GetFileName(documentPartName);

        // build the relationship file name by building on the
        // document path
        return folder + @"\" + RelsFolder + @"\" + file
               + ".rels";
    }

    /// <summary>
    /// Works depth first through the relation files. Children are pruned before their parent is
    /// checked, and keys are collected first so the dictionary is not changed while it is being
    /// enumerated. Each collected entry is removed from the package and passed to RemovePart. If none
    /// remain, RemovePart is also called on this package's own relationship part name.
    /// </summary>
    public static void PruneRelationFiles(XFile package, CacheContext.CacheState Compress)
    {
        var toRemove = new List<string>();
        foreach (string key in package.RelationFiles.Keys)
        {
            var file = package.RelationFiles[key] as XFile;
            PruneRelationFiles(file, Compress);
            // Only entries for which GetPart returns non-null are collected for removal.
            var curFile = Compress.GetPart(file.FileName);
            if (curFile != null)
            {
                toRemove.Add(key);
            }
        }
        foreach (var key in toRemove)
        {
            var file = package.RelationFiles[key] as XFile;
            package.RelationFiles.Remove(key);
            if (file != null)
            {
                Compress.RemovePart(file.FileName);
            }
        }
        if (package.RelationFiles.Count == 0)
        {
            Compress.RemovePart(GetRelationshipPartName(package.FileName));
        }
    }
}
