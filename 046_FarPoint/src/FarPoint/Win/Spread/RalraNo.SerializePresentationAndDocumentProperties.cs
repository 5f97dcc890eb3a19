/*
 * Writes and reads the control's XML persistence for the presentation section and the document
 * properties, and drives the loading of a whole document. The presentation writer emits skin and
 * font elements, then one Sheet element per sheet holding its viewport info and presentation. The
 * document reader walks the top-level elements, hands each known section to the matching
 * interface's Deserialize, and holds a WorkbookData stream until initialization has ended, then
 * opens it as Excel content. It wraps the work in BeginInit/EndInit, the isDeserializing and
 * LocalSupport.ignoreLocalSupport flags and a UI manager suspension, and puts all of them back in
 * finally. Document properties are written as flat elements and read back by a state machine that
 * keeps one flag per element.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml;

using FarPoint.Win;
using FarPoint.Win.Touch;
using FarPoint.Excel;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;
using static FarPoint.Win.Spread.Model.Parser;

namespace FarPoint.Win.Spread
{
	public partial class RalraNo :  System.Windows.Forms.Control, 
		ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData,
		ISerializePresentation2, ISerializePresentation, IInternalCommunication,
		ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing,
		IWindowlessChildSupport, DrawingSpace.IHostChildControls,
		FarPoint.Win.Touch.IManipulationEvents, FarPoint.Win.Touch.ITouchEvents,
		ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor
	{
        #region ISerializeSupport, ISerializeSupport3 methods
        /// <summary>
        /// Writes the presentation section: a NoSkin marker, optional skin elements, the Font
        /// element, then a Sheets element with one Sheet child per sheet, in index order. Always
        /// returns true; any failure comes out as an exception from the writer or the Serializer
        /// helpers.
        /// </summary>
        bool ISerializePresentation.Serialize(XmlTextWriter writer)
        {
            int i;
            // Read once, so the loop covers the sheets present when writing starts; with zero
            // sheets an empty Sheets element is still written.
            int count = Sheets.Count;

            // serialize the SpreadSkin info.
            writer.WriteElementString("NoSkin", string.Empty);
            // The view's own skin object is written in full, and only when one is set.
            if (spreadView.skin != null)
            {
                Serializer.SerializeObject(spreadView.skin, "SpreadSkin", writer);
            }
            // Only the name of the default skin is stored, and only when it is set and is not a
            // DefaultSpreadSkin instance; a DefaultSpreadSkin writes nothing here.
            if ((defaultSkin != null) && !(defaultSkin is DefaultSpreadSkin))
            {
                writer.WriteElementString("DefaultSkin", defaultSkin.Name);
            }

            // serialize the Font info
            if (ShouldSerializeFont())
                Serializer.SerializeFont(Font, "Font", writer);
            else
                writer.WriteElementString("Font", string.Empty);
            
            // serialize the SheetView info
            writer.WriteStartElement("Sheets");
            for (i = 0; i < count; i++)
            {
                SheetView sheetView = Sheets[i];
                writer.WriteStartElement("Sheet");
                // The index attribute uses the invariant culture, so sheet 3 always comes out as
                // "3" whatever the thread's culture is.
                writer.WriteAttributeString("index", i.ToString(CultureInfo.InvariantCulture));
                // saveVersion is written as a fixed value on every Sheet element.
                writer.WriteAttributeString("saveVersion", 20.ToString());
                
                // ViewportInfo is written before the sheet's presentation, and only when the view
                // returns info for this sheet.
                SpreadViewportInfo viewportInfo = spreadView.GetViewportInfo(sheetView);
                if (viewportInfo != null)
                {
                    writer.WriteStartElement("ViewportInfo");
                    viewportInfo.Serialize(writer);
                    writer.WriteEndElement();
                }

                // Sheet presentation goes through the shared Serializer helper with a null second
                // argument, inside the Sheet element opened above.
                Serializer.SerializePresentation(sheetView, null, writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            return true;
        }

        /// <summary>
        /// Deserializes the spreadsheet from XML.
        /// </summary>
        bool ISerializeSupport.Deserialize(XmlNodeReader reader)
        {
            // When false, the next pass of the loop looks at the reader's current node without
            // calling Read, because a section handler has already moved the reader on.
            bool loopNextRead = true;
            bool result = true;

            // Local support is switched off for the whole load and put back in finally, including
            // when a section throws.
            bool localOldValue = LocalSupport.ignoreLocalSupport;
            LocalSupport.ignoreLocalSupport = true;
			                        
            // Starts as true and is cleared by any Settings, Styles, Presentation, Drawing or
            // WorkbookData section; Data or LegacyBehaviors sections alone leave it true.
            isEmptyDocument = true;
            // The previous value is kept, not forced to false later, so a load nested inside
            // another deserialization leaves the outer flag as it was.
            bool origDeserializing = isDeserializing;
            isDeserializing = true;
            // Held outside the try so that finally can open the workbook after EndInit and the
            // flag restores.
            Stream workbookStream = null;
            SpreadWinUIManager winMgr = null;
            try
            {
                ((ISupportInitialize)this).BeginInit();

				// The UI manager is suspended while sections are applied and resumed before
				// EndInit; both run in finally, so a section that throws still resumes it.
				winMgr = ((CustomWorkbookSet)((GrapeCity.Spreadsheet.WorkbookBase) this.Workbook).WorkbookSet).WinUIManager;
				winMgr?.SuspendProcessUIManager();
                // Short-circuit: with loopNextRead false, reader.Read() is not called and the
                // current node is tested again; the loop ends only when Read returns false.
                while (!loopNextRead || reader.Read())
                {
                    loopNextRead = true;
                    // Only element nodes start a section; text, whitespace and end elements fall
                    // through to the next Read.
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name.Equals("Settings"))
                        {
                            isEmptyDocument = false;
                            ((ISerializeSettings)this).Deserialize(Serializer.ExtractNode(reader));
                            loopNextRead = false;
                        }
                        else if (reader.Name.Equals("Styles"))
                        {
                            isEmptyDocument = false;
                            ((ISerializeStyles)this).Deserialize(Serializer.ExtractNode(reader));
                            loopNextRead = false;
                        }
                        else if (reader.Name.Equals("Data"))
                        {
                            ((ISerializeData)this).Deserialize(Serializer.ExtractNode(reader));
                            loopNextRead = false;
                        }
                        else if (reader.Name.Equals("Presentation"))
                        {
                            isEmptyDocument = false;
                            ((ISerializePresentation)this).Deserialize(Serializer.ExtractNode(reader));
                            loopNextRead = false;
                        }
                        else if (reader.Name.Equals("Drawing"))
                        {
                            isEmptyDocument = false;
                            ((ISerializeDrawing)this).Deserialize(Serializer.ExtractNode(reader));
                            loopNextRead = false;
                        }
                        else if(reader.Name.Equals("LegacyBehaviors"))
                        {
							// The inner XML text is converted to the LegacyBehaviors enum and
							// replaces the whole property, not just single flags.
							LegacyBehaviors = (LegacyBehaviors)Serializer.DeserializeEnumValue(Serializer.ExtractNode(reader).ReadInnerXml(), typeof(LegacyBehaviors));
                            loopNextRead = false;
                        }
                        else if (reader.Name.Equals("WorkbookData"))
                        {
                            // A WorkbookData section clears only the NewFileFormat bit and leaves
                            // the other legacy flags unchanged; a LegacyBehaviors element that
                            // comes later in the document would overwrite this.
                            LegacyBehaviors &= ~LegacyBehaviors.NewFileFormat;
                            isEmptyDocument = false;
                            // The stream is only created here; it is read later by OpenExcel in
                            // finally. If the created object is not a Stream, the as-cast leaves
                            // workbookStream null and no workbook is opened.
                            workbookStream = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(System.IO.Stream)) as System.IO.Stream;
                            loopNextRead = false;
                        }
                    }
                }
                // After all sections are read, the formula engine enters a context with a null
                // target and zero coordinates. The full-syntax flag is forced to true for the
                // EnterContext call only and then set back to its earlier value, before
                // ExitContext runs.
                var formulaEngine = Workbook.FormulaEngine;
                bool isRequiredFullSyntax = formulaEngine.GetIsRequiredFullSyntax();
                formulaEngine.SetIsRequiredFullSyntax(true);         // Change the flag temporarily.

                formulaEngine.EnterContext(null, 0, 0, false);

                formulaEngine.SetIsRequiredFullSyntax(isRequiredFullSyntax);   // Restore the setting

                formulaEngine.ExitContext();

            }
            finally
            {
				// The resume comes before EndInit, so any UI work that EndInit starts runs with
				// the UI manager active again.
				winMgr?.ResumeProcessUIManager();
				((ISupportInitialize)this).EndInit();
                isDeserializing = origDeserializing;
                LocalSupport.ignoreLocalSupport = localOldValue;
				// The status bar gets this control as its owner only when a spread view exists.
				if (spreadView != null)
				{
					StatusBar2.Owner = this;
				}
                // The workbook is opened after EndInit and after the flags are restored, so it
                // loads with isDeserializing at its outer value. Seeking to the start first means
                // the full stream is read whatever position deserialization left it at. Its
                // success value becomes the method's result.
                if (workbookStream != null)
                {
                    workbookStream.Seek(0, SeekOrigin.Begin);
                    result = OpenExcel(workbookStream, ExcelOpenFlags.WorkbookSet);
                    workbookStream.Dispose();
                }
                // Runs on every exit path, after any workbook has been opened, so states and the
                // name list show the loaded content.
                RefreshAllStates();

                NameBoxControl?.RefreshNameList();
            }
            return result;
        }

        // Serialize implementation for <DocumentProperties>
        private bool SerializeDocumentProperties(XmlTextWriter writer)
        {
            var pr = this.DocumentProperties;
            if (!string.IsNullOrEmpty(pr.Application))
            {
                writer.WriteElementString("Application", pr.Application);
            }
            if (!string.IsNullOrEmpty(pr.ApplicationVersion))
            {
                writer.WriteElementString("ApplicationVersion", pr.ApplicationVersion);
            }
            if (!string.IsNullOrEmpty(pr.Category))
            {
                writer.WriteElementString("Category", pr.Category);
            }
            if (!string.IsNullOrEmpty(pr.Company))
            {
                writer.WriteElementString("Company", pr.Company);
            }
            if (!string.IsNullOrEmpty(pr.ContentStatus))
            {
                writer.WriteElementString("ContentStatus", pr.ContentStatus);
            }
            // The date is converted to text by Serializer.SerializeDateValue, which
            // DeserializeDateValue reads back on load.
            writer.WriteElementString("Created", Serializer.SerializeDateValue(pr.Created));
            if (!string.IsNullOrEmpty(pr.Creator))
            {
                writer.WriteElementString("Creator", pr.Creator);
            }
            if (!string.IsNullOrEmpty(pr.Description))
            {
                writer.WriteElementString("Description", pr.Description);
            }
            if (!string.IsNullOrEmpty(pr.HyperlinkBase))
            {
                writer.WriteElementString("HyperlinkBase", pr.HyperlinkBase);
            }
            // An empty keyword list writes no Keywords element at all, so loading does not add any
            // keywords.
            if (pr.Keywords.Count > 0)
            {
                Serializer.SerializeStringArray(pr.Keywords.ToArray(), "Keywords", writer);
            }
            if (!string.IsNullOrEmpty(pr.Language))
            {
                writer.WriteElementString("Language", pr.Language);
            }
            writer.WriteElementString("LastModified", Serializer.SerializeDateValue(pr.LastModified));
            if (!string.IsNullOrEmpty(pr.LastModifiedBy))
            {
                writer.WriteElementString("LastModifiedBy", pr.LastModifiedBy);
            }
            if (!string.IsNullOrEmpty(pr.Manager))
            {
                writer.WriteElementString("Manager", pr.Manager);
            }
            // Revision is written even when it is zero; for example a revision of 7 becomes the
            // text "7".
            writer.WriteElementString("Revision", pr.Revision.ToString());
            if (!string.IsNullOrEmpty(pr.Subject))
            {
                writer.WriteElementString("Subject", pr.Subject);
            }
            if (!string.IsNullOrEmpty(pr.Title))
            {
                writer.WriteElementString("Title", pr.Title);
            }
            if (!string.IsNullOrEmpty(pr.Version))
            {
                writer.WriteElementString("Version", pr.Version);
            }
            return true;
        }

        // deserialize implementation for <DocumentProperties>
        private bool DeserializeDocumentProperties(XmlNodeReader reader)
        {
            // Never set to false in this method, so only the break on the closing tag or the end
            // of input stops the loop.
            bool loopNextRead = true;
            bool inApplication = false;
            bool inCompany = false;
            bool inApplicationVersion = false;
            bool inCategory = false;
            bool inContentStatus = false;
            bool inCreated = false;
            bool inCreator = false;
            bool inDescription = false;
            bool inHyperlinkBase = false;
            bool inKeywords = false;
            bool inLanguage = false;
            bool inLastModified = false;
            bool inLastModifiedBy = false;
            bool inManager = false;
            bool inRevision = false;
            bool inSubject = false;
            bool inTitle = false;
            bool inVersion = false;
            while (loopNextRead && reader.Read())
            {
                loopNextRead = true;
                // The closing tag of the whole block ends the read, leaving the reader on that end
                // element.
                if (reader.Name.Equals("DocumentProperties") && (reader.NodeType == XmlNodeType.EndElement))
                {
                    break;
                }
                switch (reader.NodeType)
                {
                    // Start tags only set flags; values come from the text nodes that follow.
                    // Element names not listed here are ignored.
                    case XmlNodeType.Element:
                        if (reader.Name.Equals("Application"))
                        {
                            inApplication = true;
                        }
                        else if (reader.Name.Equals("ApplicationVersion"))
                        {
                            inApplicationVersion = true;
                        }
                        else if (reader.Name.Equals("Category"))
                        {
                            inCategory = true;
                        }
                        else if (reader.Name.Equals("Company"))
                        {
                            inCompany = true;
                        }
                        else if (reader.Name.Equals("ContentStatus"))
                        {
                            inContentStatus = true;
                        }
                        else if (reader.Name.Equals("Created"))
                        {
                            inCreated = true;
                        }
                        else if (reader.Name.Equals("Creator"))
                        {
                            inCreator = true;
                        }
                        else if (reader.Name.Equals("Description"))
                        {
                            inDescription = true;
                        }
                        else if (reader.Name.Equals("HyperlinkBase"))
                        {
                            inHyperlinkBase = true;
                        }
                        else if (reader.Name.Equals("Keywords"))
                        {
                            inKeywords = true;
                        }
                        else if (reader.Name.Equals("Language"))
                        {
                            inLanguage = true;
                        }
                        else if (reader.Name.Equals("LastModified"))
                        {
                            inLastModified = true;
                        }
                        else if (reader.Name.Equals("LastModifiedBy"))
                        {
                            inLastModifiedBy = true;
                        }
                        else if (reader.Name.Equals("Manager"))
                        {
                            inManager = true;
                        }
                        else if (reader.Name.Equals("Revision"))
                        {
                            inRevision = true;
                        }
                        else if (reader.Name.Equals("Subject"))
                        {
                            inSubject = true;
                        }
                        else if (reader.Name.Equals("Title"))
                        {
                            inTitle = true;
                        }
                        else if (reader.Name.Equals("Version"))
                        {
                            inVersion = true;
                        }
                        // continue skips straight to the next Read; this has the same effect as
                        // the break used by the other cases.
                        continue;

                    // If several flags are set at once, for example when elements are nested, only
                    // the first one in this chain receives the text.
                    case XmlNodeType.Text:
                        if (inApplication)
                        {
                            DocumentProperties.Application = reader.Value;
                        }
                        else if (inApplicationVersion)
                        {
                            DocumentProperties.ApplicationVersion = reader.Value;
                        }
                        else if (inCategory)
                        {
                            DocumentProperties.Category = reader.Value;
                        }
                        else if (inCompany)
                        {
                            DocumentProperties.Company = reader.Value;
                        }
                        else if (inContentStatus)
                        {
                            DocumentProperties.ContentStatus = reader.Value;
                        }
                        else if (inCreated)
                        {
                            // Date text is parsed by the Serializer helper that matches the
                            // writer's SerializeDateValue.
                            DocumentProperties.Created = Serializer.DeserializeDateValue(reader.Value);
                        }
                        else if (inCreator)
                        {
                            DocumentProperties.Creator = reader.Value;
                        }
                        else if (inDescription)
                        {
                            DocumentProperties.Description = reader.Value;
                        }
                        else if (inHyperlinkBase)
                        {
                            DocumentProperties.HyperlinkBase = reader.Value;
                        }
                        else if (inKeywords)
                        {
                            DocumentProperties.Keywords.Add(reader.Value);
                        }
                        else if (inLanguage)
                        {
                            DocumentProperties.Language = reader.Value;
                        }
                        else if (inLastModified)
                        {
                            DocumentProperties.LastModified = Serializer.DeserializeDateValue(reader.Value);
                        }
                        else if (inLastModifiedBy)
                        {
                            DocumentProperties.LastModifiedBy = reader.Value;
                        }
                        else if (inManager)
                        {
                            DocumentProperties.Manager = reader.Value;
                        }
                        else if (inRevision)
                        {
                            // TryParse leaves revision at 0 on bad input: "12" gives 12, while
                            // "abc" or an empty value gives 0. The property is set in either case.
                            int revision = 0;
                            int.TryParse(reader.Value, out revision);
                            DocumentProperties.Revision = revision;
                        }
                        else if (inSubject)
                        {
                            DocumentProperties.Subject = reader.Value;
                        }
                        else if (inTitle)
                        {
                            DocumentProperties.Title = reader.Value;
                        }
                        else if (inVersion)
                        {
                            DocumentProperties.Version = reader.Value;
                        }
                        break;

                    // A flag is cleared only by its own element's end tag, so end tags of unknown
                    // elements change nothing.
                    case XmlNodeType.EndElement:
                        if (inApplication && reader.Name.Equals("Application"))
                        {
                            inApplication = false;
                        }
                        else if (inApplicationVersion && reader.Name.Equals("ApplicationVersion"))
                        {
                            inApplicationVersion = false;
                        }
                        else if (inCategory && reader.Name.Equals("Category"))
                        {
                            inCategory = false;
                        }
                        else if (inCompany && reader.Name.Equals("Company"))
                        {
                            inCompany = false;
                        }
                        else if (inContentStatus && reader.Name.Equals("ContentStatus"))
                        {
                            inContentStatus = false;
                        }
                        else if (inCreated && reader.Name.Equals("Created"))
                        {
                            inCreated = false;
                        }
                        else if (inCreator && reader.Name.Equals("Creator"))
                        {
                            inCreator = false;
                        }
                        else if (inDescription && reader.Name.Equals("Description"))
                        {
                            inDescription = false;
                        }
                        else if (inHyperlinkBase && reader.Name.Equals("HyperlinkBase"))
                        {
                            inHyperlinkBase = false;
                        }
                        else if (inKeywords && reader.Name.Equals("Keywords"))
                        {
                            inKeywords = false;
                        }
                        else if (inLanguage && reader.Name.Equals("Language"))
                        {
                            inLanguage = false;
                        }
                        else if (inLastModified && reader.Name.Equals("LastModified"))
                        {
                            inLastModified = false;
                        }
                        else if (inLastModifiedBy && reader.Name.Equals("LastModifiedBy"))
                        {
                            inLastModifiedBy = false;
                        }
                        else if (inManager && reader.Name.Equals("Manager"))
                        {
                            inManager = false;
                        }
                        else if (inRevision && reader.Name.Equals("Revision"))
                        {
                            inRevision = false;
                        }
                        else if (inSubject && reader.Name.Equals("Subject"))
                        {
                            inSubject = false;
                        }
                        else if (inTitle && reader.Name.Equals("Title"))
                        {
                            inTitle = false;
                        }
                        else if (inVersion && reader.Name.Equals("Version"))
                        {
                            inVersion = false;
                        }
						break;
                }
            }
            
            return true;
        }
		#endregion
	
	}   // leave class RalraNo
}       // leave namespace FarPoint.Win.Spread
