/*
 * Converts between the deserialized CT_Relationships of a package .rels part and a Hashtable that
 * maps each relationship id to a two-item string array, with the target first and the type second.
 * GetRelationshipsByBaseName finds the .rels file for a part, deserializes it and converts it
 * through ToSpread; ToObject does the reverse for saving. The constants hold the _rels folder
 * name, the rId prefix and the relationship type URIs for common parts.
 */
using System;
using System.Collections;
using FarPoint.Excel.EntityClassLibrary.Package;
using static FarPoint.Excel.ZipHelper;

namespace FarPoint.Excel
{
    internal class RelationshipSynchronizer
    {
        #region fields
        public const string RELATIONSHIP_FILE_FOLDER = "_rels";
        public const string RELATIONSHIP_PREFIX = "rId";
        public const string RELATIONSHIP_WORKSHEET_TYPE = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet";
        public const string RELATIONSHIP_SHAREDSTRINGS_TYPE = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/sharedStrings";
        public const string RELATIONSHIP_STYLES_TYPE = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles";
        public const string RELATIONSHIP_THEME_TYPE = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme";
        public const string RELATIONSHIP_WORKBOOK_TYPE = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";
        public const string RELATIONSHIP_COMMENT_TYPE = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments";

        #endregion

        #region methods
        /// <summary>
        /// Sizes the array to the table's count and fills it in the table's key order, which a
        /// Hashtable does not fix. The index advances even for entries that lack two values, so
        /// their slots stay null.
        /// </summary>
        public static CT_Relationships ToObject(Hashtable htRelationShip)
        {
            //first check null
            if (null == htRelationShip)
            {
                return null;
            }

            //create CT_Relationships
            CT_Relationships retObj = new CT_Relationships();
            retObj.Relationship = new CT_Relationship[htRelationShip.Count];

            int index = 0;
            foreach (string key in htRelationShip.Keys)
            {
                string[] value = htRelationShip[key] as string[];
                if (null != value && value.Length >= 2)
                {
                    CT_Relationship r = new CT_Relationship();
                    r.Id = key;
                    r.Target = value[0];
                    r.Type = value[1];
                    retObj.Relationship[index] = r;
                }
                index++;
            }

            return retObj;
        }

        /// <summary>
        /// Returns false and leaves the table null when there is nothing to read. Entries with a
        /// null id are skipped, and a repeated id keeps the last target and type.
        /// </summary>
        public static bool ToSpread(out Hashtable htRelationShip, CT_Relationships ctRelationships)
        {
            //initialize return value
            htRelationShip = null;

            //null can not be sync
            if (null == ctRelationships || null == ctRelationships.Relationship)
            {
                return false;
            }

            htRelationShip = new Hashtable();
            foreach (CT_Relationship ctRelationship in ctRelationships.Relationship)
            {
                if (null != ctRelationship.Id)
                {
                    string[] value = new string[2];
                    value[0] = ctRelationship.Target;
                    value[1] = ctRelationship.Type;

                    //add to RelationShip collection
                    if (htRelationShip.Contains(ctRelationship.Id))
                    {
                        htRelationShip[ctRelationship.Id] = value;
                    }
                    else
                    {
                        htRelationShip.Add(ctRelationship.Id, value);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns null when the name or folder is null, or when the .rels file does not
        /// deserialize into CT_Relationships, because ToSpread then leaves the table null.
        /// </summary>
        public static Hashtable GetRelationshipsByBaseName(string baseName, MemoryFolder mFolder)
        {
            if (null == baseName || null == mFolder)
            {
                return null;
            }

            Hashtable htRelationShip = null;
            string relationshipFile = GetRelationshipsNameByBaseName(baseName);
            CT_Relationships ctRelationships = ExcelXMLHelpers.CreateObjectFromStream(mFolder.GetFile(relationshipFile), typeof(CT_Relationships)) as CT_Relationships;
            ToSpread(out htRelationShip, ctRelationships);
            return htRelationShip;
        }

        /// <summary>
        /// Maps a part name to its .rels path: xl\workbook.xml gives xl\_rels\workbook.xml.rels,
        /// the empty root name gives _rels\.rels, and null gives an empty string.
        /// </summary>
        public static string GetRelationshipsNameByBaseName(string baseName)
        {
            if (null == baseName)
            {
                return string.Empty;
            }

            //root file
            if (baseName.Length == 0)
            {
                return @"_rels\.rels";
            }

            return System.IO.Path.GetDirectoryName(baseName) + @"\_rels\" + System.IO.Path.GetFileName(baseName) + ".rels";
        }
        #endregion
    }
}
