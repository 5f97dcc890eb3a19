using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet
{
    public partial class Workbook : IExtensibleObject<Workbook>
    {
        private readonly List<IExtension<Workbook>> extensions = new List<IExtension<Workbook>>();

        ICollection<IExtension<Workbook>> IExtensibleObject<Workbook>.Extensions => extensions;

        /// <summary>
        /// Reads the extension data of <paramref name="key"/> through the attached extension of that key (other than
        /// <paramref name="obj"/> itself); data no extension takes is passed over.
        /// </summary>
        protected virtual void ImportExtensionData(XmlReader reader, PackagePart part, ImportContext context, IExtensibleObject<Workbook> obj, Guid key)
        {
            foreach (var e in extensions)
                if (e.Key == key && !ReferenceEquals(e, obj))
                {
                    e.ImportExtensionData(reader, part, context, obj, key);
                    return;
                }
            OpenXmlHelper.IgnoreReadingElement(reader);
        }

        /// <summary>Writes the extension data of <paramref name="key"/> through the attached extension of that key (other than <paramref name="obj"/>).</summary>
        protected virtual void ExportExtensionData(XmlWriter writer, ExportContext context, IExtensibleObject<Workbook> obj, Guid key)
        {
            foreach (var e in extensions)
                if (e.Key == key && !ReferenceEquals(e, obj))
                {
                    e.ExportExtensionData(writer, context, obj, key);
                    return;
                }
        }

        internal void RaiseWorksheetCreated(Worksheet worksheet, bool initializeStyles, bool createChartData)
            => OnWorksheetCreated(worksheet, initializeStyles, createChartData);

        internal void RaiseWorksheetMoved(Worksheet worksheet, int oldIndex) => OnWorksheetMoved(worksheet, oldIndex);

        /// <summary>Called after a sheet was made in this workbook and put in its sheets (<see cref="Worksheets.Insert(int, string, WorksheetType, bool, bool)"/>).</summary>
        protected virtual void OnWorksheetCreated(Worksheet worksheet, bool initializeStyles = true, bool createChartData = true)
        {
        }

        /// <summary>Called after a sheet left this workbook.</summary>
        internal virtual void OnWorksheetRemoved(Worksheet worksheet)
        {
            Invalidate();
        }

        /// <summary>Called after a sheet moved in the tab order from <paramref name="oldIndex"/>.</summary>
        protected virtual void OnWorksheetMoved(Worksheet worksheet, int oldIndex)
        {
        }

        /// <summary>Called after <paramref name="worksheet"/> was copied; the copy is at <paramref name="index"/>.</summary>
        internal virtual void OnWorksheetCopied(Worksheet worksheet, int index)
        {
        }
    }
}
