/*
 * Reads the control's state back from XML and writes the control out as Excel or PDF. Each of the
 * four Deserialize methods walks an XmlNodeReader the same way: a start tag raises a flag, the
 * next Text node is parsed into the property whose flag is up, and the matching end tag lowers the
 * flag. Sub-objects and Sheet elements are handed to their own deserializers, and after such a
 * hand-off the loop skips one Read. A Sheet element picks its entry in Sheets through an index
 * attribute, and if that attribute is absent the method returns false at once. Exports clear the
 * page's HttpResponse, set headers, render into a MemoryStream and end the response, with PDF work
 * going through one PdfExport that is made on first use and a SheetView from outside Sheets being
 * exported through a temporary RalraNo whose print events are relayed to this control.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Web.Spread;
using FarPoint.Web.Spread.Model;
using FarPoint.Web.Spread.Design;
using Microsoft.Win32;

namespace FarPoint.Web.Spread
{
    public partial class RalraNo : WebControl, IPostBackDataHandler, IPostBackEventHandler, INamingContainer, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation, IInternalCommunication
    {       
        #region Deserialization Methods

        #region the following methods should be used for deserializing specified data
        /// <summary>
        /// Restores general control settings, sub-object blocks and per-sheet settings. TabInfo is
        /// read only inside Workbook, while CommandBarInfo, PagerInfo, HierBarInfo, TitleInfo and
        /// ClientEvents are taken wherever they appear. A Sheet element is honored only inside
        /// Sheets, and it replaces the SheetView at its index with a newly built one. The attribute
        /// demands full trust of every caller on the stack under code access security.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, Unrestricted = true)]
        bool FarPoint.Web.Spread.Model.ISerializeSettings.Deserialize(XmlNodeReader r)
        {
            
            // When false, the next loop test skips Read and sets it back to true, so the switch
            // handles the node the reader is on after a subtree hand-off instead of stepping past
            // it with another Read. Every branch that passes a subtree on clears it.
            bool flagAdvance = true;
            // Raised by the Workbook start tag and lowered by its end tag. Only the TabInfo branch
            // depends on it.
            bool workbookFound = false;

            // Each of these flags is raised by its element's start tag and lowered by its end tag.
            // While a flag is up it tells the Text case which property the text belongs to. If two
            // flags were up at once, the earlier one in the Text case's if-chain would win.
            bool flagEnableClientScript = false;
            bool flagEncodeValue = false;
            bool flagEditModeReplace = false;
            bool flagActiveSheetViewIndex = false;
            bool flagMultiRangeSelection = false;
            bool flagClientAutoCalculation = false;
            bool flagEnableAjaxCall = false;
            bool flagExpandIconOnRight = false;
            bool flagHierarchicalView = false;
            bool flagProcessTab = false;
            bool flagAllowHeaderResize = false;
            bool flagUseClipboard = false;
            bool flagSaveViewToSession = false;
            // Raised between the Sheets start and end tags, so Sheet elements found anywhere else
            // are ignored.
            bool flagSheets = false;
            


            SheetView obsv;
            int index;
            int active = -1; // wait for end of file before setting it!

            // The loop stops when Read finds no more nodes. The right-hand branch assigns true to
            // flagAdvance and evaluates to true, so the body runs again on the same node without
            // reading.
            while (flagAdvance ? r.Read() : (false || (flagAdvance = true)))
            {
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        {
                            if (r.Name.Equals("Workbook"))
                            {
                                workbookFound = true;
                            }
                            else if (workbookFound && r.Name.Equals("TabInfo"))
                            {
                                // The TabInfo subtree is given to Tab as its own reader.
                                // flagAdvance is cleared so the loop does not Read past the node
                                // that follows.
                                Tab.Deserialize(Serializer.ExtractNode(r));
                                flagAdvance = false;
                            }
                            else if (r.Name.Equals("CommandBarInfo"))
                            {
                                CommandBar.Deserialize(Serializer.ExtractNode(r));
                                flagAdvance = false;
                            }
                            else if (r.Name.Equals("PagerInfo"))
                            {
                                Pager.Deserialize(Serializer.ExtractNode(r));
                                flagAdvance = false;
                            }
                            else if (r.Name.Equals("HierBarInfo"))
                            {
                                HierBar.Deserialize(Serializer.ExtractNode(r));
                                flagAdvance = false;
                            }
                            else if (r.Name.Equals("TitleInfo"))
                            {
                              TitleInfo.Deserialize(Serializer.ExtractNode(r));
                                flagAdvance = false;
                            }
                            else if (r.Name.Equals("EnableClientScript"))
                            {
                                flagEnableClientScript = true;
                            }
                            else if (r.Name.Equals("EncodeValue"))
                            {
                                flagEncodeValue = true;
                            }
                            else if (r.Name.Equals("EditModeReplace"))
                            {
                                flagEditModeReplace = true;
                            }
                            else if (r.Name.Equals("ActiveSheetViewIndex"))
                            {
                                flagActiveSheetViewIndex = true;
                            }
                            else if (r.Name.Equals("MultiRangeSelection")) 
                            {
                                flagMultiRangeSelection = true;
                            }
                            else if (r.Name.Equals("ClientAutoCalculation"))
                            {
                                flagClientAutoCalculation = true;
                            }
                            else if (r.Name.Equals("EnableAjaxCall"))
                            {
                                flagEnableAjaxCall = true;
                            }
                            else if (r.Name.Equals("ExpandIconOnRight"))
                            {
                                flagExpandIconOnRight = true;
                            }
                            else if (r.Name.Equals("HierarchicalView"))
                            {
                                flagHierarchicalView = true;
                            }
                            else if (r.Name.Equals("ProcessTab"))
                            {
                                flagProcessTab = true;
                            }
                            else if (r.Name.Equals("AllowHeaderResize"))
                            {
                                flagAllowHeaderResize = true;
                            }
                            else if (r.Name.Equals("UseClipboard"))
                            {
                                flagUseClipboard = true;
                            }
                            else if (r.Name.Equals("SaveViewStateToSession"))
                            {
                                flagSaveViewToSession = true;
                            }
                            else if (r.Name.Equals("Sheets"))
                            {
                                flagSheets = true;
                            }
                            else if (flagSheets && r.Name.Equals("Sheet"))
                            {
                                // The index attribute is required. Returning here keeps every
                                // property and sheet already applied, so a failed call can leave a
                                // partial load behind.
                                if (r.MoveToAttribute("index"))
                                {
                                    // XmlConvert.ToInt32 throws FormatException or
                                    // OverflowException on text that is not a valid 32-bit
                                    // integer.
                                    index = XmlConvert.ToInt32(r.Value);
                                }
                                else
                                {
                                    // idx attribute not found
                                    return false;
                                }
                                // Builds a new SheetView through its ISerializeSettings side.
                                // Unlike the other branches, this one passes r itself, still
                                // positioned on the index attribute by MoveToAttribute, rather
                                // than an extracted subtree.
                                obsv = (SheetView)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(SheetView), typeof(ISerializeSettings));
                                // A null result leaves whatever sheet is already at that index
                                // untouched.
                                if (obsv != null)
                                {
                                    // Grows the collection so the index can be addressed. For
                                    // example, with Count 2 and index 4, Count becomes 5 and
                                    // Sheets[4] receives the new sheet.
                                    if (Sheets.Count <= index)
                                    {
                                        Sheets.Count = index + 1;
                                    }
                                    Sheets[index] = obsv;
                                }
                                flagAdvance = false;
                            }
                            else if (r.Name.Equals("ClientEvents"))
                            {
                                ClientEvents.Deserialize(Serializer.ExtractNode(r));
                                flagAdvance = false;
                            }
                            break;
                        }
                    case XmlNodeType.Attribute:
                        break;
                    case XmlNodeType.Text:
                        {
                            // Text is applied only while a flag is up, so text outside any flagged
                            // element is ignored.
                            if (flagEnableClientScript)
                            {
                                // DefaultDeserializeProp receives the property's current value
                                // together with the text, and its result is cast to bool, so it
                                // has to come back as a boolean.
                                this.EnableClientScript = (bool)Serializer.DefaultDeserializeProp(EnableClientScript, r.Value);
                            }
                            else if (flagEncodeValue)   
                            {
                                EncodeValue = (bool)Serializer.DefaultDeserializeProp(EncodeValue, r.Value);
                            }
                            else if (flagEditModeReplace)   
                            {
                                EditModeReplace = (bool)Serializer.DefaultDeserializeProp(EditModeReplace, r.Value);
                            }
                            else if (flagActiveSheetViewIndex)
                            {
                                // This value is only recorded here. It is applied after the loop,
                                // once every Sheet element has been read and Sheets has reached
                                // its final size.
                                active = XmlConvert.ToInt32(r.Value);
                            }
                            else if (flagMultiRangeSelection)
                            {
                                MultiRangeSelection = (bool)Serializer.DefaultDeserializeProp(MultiRangeSelection, r.Value);
                            }
                            else if (flagClientAutoCalculation)
                            {
                                ClientAutoCalculation = (bool)Serializer.DefaultDeserializeProp(ClientAutoCalculation, r.Value);
                            }
                            else if (flagEnableAjaxCall)    
                            {
                                EnableAjaxCall = (bool)Serializer.DefaultDeserializeProp(EnableAjaxCall, r.Value);
                            }
                            else if (flagExpandIconOnRight)    
                            {
                                ExpandIconOnRight = (bool)Serializer.DefaultDeserializeProp(ExpandIconOnRight, r.Value);
                            }
                            else if (flagHierarchicalView)  
                            {
                                HierarchicalView = (bool)Serializer.DefaultDeserializeProp(HierarchicalView, r.Value);
                            }
                            else if (flagProcessTab)
                            {
                                ProcessTab = (bool)Serializer.DefaultDeserializeProp(ProcessTab, r.Value);
                            }
                            else if (flagAllowHeaderResize)
                            {
                                AllowHeaderResize = (bool)Serializer.DefaultDeserializeProp(AllowHeaderResize, r.Value);
                            }
                            else if (flagUseClipboard)
                            {
                                UseClipboard = (bool)Serializer.DefaultDeserializeProp(UseClipboard, r.Value);
                            }
                            else if (flagSaveViewToSession)
                            {
                                SaveViewStateToSession = (bool)Serializer.DefaultDeserializeProp(SaveViewStateToSession, r.Value);
                            }
                            break;
                        }
                    case XmlNodeType.EndElement:
                        {
                            // Each end tag lowers only the flag of the element it closes. A
                            // closing Workbook also ends the region in which TabInfo is accepted.
                            bool test = (flagEnableClientScript && r.Name.Equals("EnableClientScript"));
                            if (test) flagEnableClientScript = false;

                            else if (flagEncodeValue && r.Name.Equals("EncodeValue"))
                                flagEncodeValue = false;
                            else if (flagEditModeReplace && r.Name.Equals("EditModeReplace"))
                                flagEditModeReplace = false;
                            else if (flagActiveSheetViewIndex && r.Name.Equals("ActiveSheetViewIndex"))
                                flagActiveSheetViewIndex = false;
                            else if (flagMultiRangeSelection && r.Name.Equals("MultiRangeSelection"))
                                flagMultiRangeSelection = false;
                            else if (flagClientAutoCalculation && r.Name.Equals("ClientAutoCalculation"))
                                flagClientAutoCalculation = false;
                            else if (flagEnableAjaxCall && r.Name.Equals("EnableAjaxCall"))
                                flagEnableAjaxCall = false;
                            else if (flagExpandIconOnRight && r.Name.Equals("ExpandIconOnRight"))
                                flagExpandIconOnRight = false;
                            else if (flagHierarchicalView && r.Name.Equals("HierarchicalView"))
                                flagHierarchicalView = false;
                            else if (flagProcessTab && r.Name.Equals("ProcessTab"))
                                flagProcessTab = false;
                            else if (flagAllowHeaderResize && r.Name.Equals("AllowHeaderResize"))
                                flagAllowHeaderResize = false;
                            else if (flagUseClipboard && r.Name.Equals("UseClipboard"))
                                flagUseClipboard = false;
                            else if (flagSaveViewToSession && r.Name.Equals("SaveViewStateToSession"))
                                flagSaveViewToSession = false;
                            else if (flagSheets && r.Name.Equals("Sheets"))
                                flagSheets = false;
                            else if (workbookFound && r.Name.Equals("Workbook"))
                                workbookFound = false;
                          
                            break;
                        }
                }
            }
            // Missing or out-of-range values are dropped. active stays -1 when no
            // ActiveSheetViewIndex was read, and a value of 3 with two sheets is ignored, so the
            // current active index stays as it was.
            if (0 <= active && active < Sheets.Count)
                ActiveSheetViewIndex = active;
            // Reaching the end of input counts as success, whether or not any known element
            // appeared.
            return true;
        }

        #region Serialization Methods
        /// <summary>
        /// Appends named styles and applies styles to existing sheets. Unlike the settings method
        /// it never creates sheets. A Sheet whose index is out of range is not deserialized, and
        /// because flagAdvance stays set, the reader then walks through that element's children as
        /// ordinary nodes.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, Unrestricted = true)]
        bool ISerializeStyles.Deserialize(XmlNodeReader r)
        {
            bool flagAdvance = true;
            NamedStyleCollection ll;
            bool flagSheets = false;
            // count is read once before the loop, so every sheet index is checked against the
            // collection's size on entry.
            int idx, count = Sheets.Count;

            while (flagAdvance ? r.Read() : (false || (flagAdvance = true)))
            {
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        {
                            if (r.Name.Equals("NamedStyles"))
                            {
                                // The NamedStyles element is turned into a whole collection by the
                                // shared serializer helper, which also consumes the subtree.
                                ll = (NamedStyleCollection)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(NamedStyleCollection));
                                if (ll != null && ll.Count > 0)
                                {
                                    // Copying into an array lets AddRange append every style in
                                    // one call. Styles already in NamedStyles are kept, not
                                    // replaced, and an empty or null result adds nothing.
                                    NamedStyle[] array = new NamedStyle[ll.Count];
                                    ll.CopyTo(array, 0);
                                    NamedStyles.AddRange(array);
                                }
                                flagAdvance = false;
                            }
                            else if (r.Name.Equals("Sheets"))
                            {
                                flagSheets = true;
                            }
                            else if (flagSheets && r.Name.Equals("Sheet"))
                            {
                                if (r.MoveToAttribute("index"))
                                {
                                    idx = XmlConvert.ToInt32(r.Value);
                                }
                                else
                                {
                                    // idx attribute not found
                                    return false;
                                }
                                // A negative index, or for example index 5 when there are 3
                                // sheets, skips the sheet, and the method still returns true.
                                if (0 <= idx && idx < count)
                                {
                                    // Assigning the sheet to the interface type means the call
                                    // reaches the sheet's ISerializeStyles implementation of
                                    // Deserialize.
                                    ISerializeStyles ss = Sheets[idx];
                                    ss.Deserialize(Serializer.ExtractNode(r));
                                    flagAdvance = false;
                                }
                            }
                            break;
                        }
                    case XmlNodeType.Attribute:
                        break;
                    // Text is ignored here, because every value lives inside NamedStyles or inside
                    // a Sheet subtree.
                    case XmlNodeType.Text:
                        break;
                    case XmlNodeType.EndElement:
                        {
                            if (flagSheets && r.Name.Equals("Sheets"))
                            {
                                flagSheets = false;
                            }
                            break;
                        }
                }
            }
            return true;
        }
        #endregion
        #endregion

        #region the following methods should be used for deserializing sheet view collection data

        /// <summary>
        /// Loads cell data for the sheets and the EnableCrossSheetReference switch. Unlike the
        /// styles and presentation methods, it grows Sheets to fit any Sheet index it meets. It
        /// fills the existing sheet in place instead of replacing it, and it reloads formulas when
        /// Sheets closes.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, Unrestricted = true)]
        bool ISerializeData.Deserialize(XmlNodeReader r)
        {
            bool flagAdvance = true;
            bool flagSheets = false;
            int index;
            ISerializeData dt;
            bool flagEnableCrossSheetReference = false;
            while (flagAdvance ? r.Read() : (false || (flagAdvance = true)))
            {
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        {
                            if (r.Name.Equals("Sheets"))
                            {
                                flagSheets = true;
                            }
                            else if (r.Name.Equals("EnableCrossSheetReference"))
                            {
                                flagEnableCrossSheetReference = true;
                            }
                            else if (flagSheets && r.Name.Equals("Sheet"))
                            {
                                if (r.MoveToAttribute("index"))
                                {
                                    index = XmlConvert.ToInt32(r.Value);
                                }
                                else
                                {
                                    // idx attribute not found
                                    return false;
                                }
                                // For example, index 6 with 4 sheets sets Count to 7 before sheet
                                // 6 is filled.
                                if (index >= Sheets.Count)
                                {
                                    Sheets.Count = index + 1;
                                }
                                // Before its data is read, the sheet takes this control's
                                // loadingDataOnly value, so it loads in the same mode. The double
                                // cast on the next line requires the entry to be a SheetView.
                                dt = (ISerializeData)Sheets[index];
                                ((SheetView)((object)dt)).loadingDataOnly = loadingDataOnly;
                                dt.Deserialize(Serializer.ExtractNode(r));
                                flagAdvance = false;
                            }
                            break;
                        }
                    case XmlNodeType.Attribute:
                        break;
                    case XmlNodeType.Text:
                        {
                            if (flagEnableCrossSheetReference)
                            {
                                // bool.Parse accepts True or False in any letter case, with
                                // surrounding whitespace, and throws FormatException on any other
                                // text.
                                EnableCrossSheetReference = bool.Parse(r.Value);
                            }
                            break;
                        }
                    case XmlNodeType.EndElement:
                        {
                            if (flagSheets && r.Name.Equals("Sheets"))
                            {
                                // LoadFormulas(true) runs each time a Sheets end tag closes, after
                                // every Sheet inside it has been deserialized, so it runs with all
                                // of those sheets' data in place.
                                flagSheets = false;
                                this.LoadFormulas(true);
                            }
                            else if (flagEnableCrossSheetReference)
                            {
                                // This check runs only when the Sheets branch did not match, so a
                                // Sheets end tag never lowers this flag.
                                if (r.Name.Equals("EnableCrossSheetReference"))
                                {
                                    flagEnableCrossSheetReference = false;
                                }
                            }
                            break;
                        }
                }
            }
            return true;
        }
        #endregion

        #region the following methods to deserialize presentation information
        /// <summary>
        /// Restores border, scroll bar, focus rectangle, CSS class and tooltip properties, then
        /// passes each in-range Sheet subtree to that sheet's ISerializePresentation. As with
        /// styles, the sheet count is read once on entry and no sheets are created.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, Unrestricted = true)]
        bool ISerializePresentation.Deserialize(XmlNodeReader r)
        {
            bool flagAdvance = true;
            bool flagBorderStyle = false, flagBorderColor = false, flagBorderWidth = false, flagHorizontalScrollBarPolicy = false, flagVerticalScrollBarPolicy = false, flagToolTip = false;

            bool flagCommandBarOnBottom = false;
            bool flagScrollBar3DLightColor = false, flagScrollBarArrowColor = false, flagScrollBarBaseColor = false, flagScrollBarDarkShadowColor = false, flagScrollBarFaceColor = false,
                flagScrollBarHighlightColor = false, flagScrollBarShadowColor = false, flagScrollBarTrackColor = false, flagShowFocusRectangle = false, flagFocusRectangleBorderColor = false,
                flagFocusRectangleBorderStyle = false, flagGroupColumnHeaderCssClass = false, flagDragColumnCssClass = false, flagSheets = false;

            ISerializePresentation pr;
            // count is taken on entry, and Sheet elements at or beyond it are skipped without
            // being deserialized.
            int index,  count = Sheets.Count;
            while (flagAdvance ? r.Read() : (false || (flagAdvance = true)))
            {
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        {
                            if (r.Name.Equals("BorderStyle"))
                            {
                                flagBorderStyle = true;
                            }
                            else if (r.Name.Equals("BorderColor"))
                            {
                                flagBorderColor = true;
                            }
                            else if (r.Name.Equals("BorderWidth"))
                            {
                                flagBorderWidth = true;
                            }
                            else if (r.Name.Equals("HorizontalScrollBarPolicy"))
                            {
                                flagHorizontalScrollBarPolicy = true;
                            }
                            else if (r.Name.Equals("VerticalScrollBarPolicy"))
                            {
                                flagVerticalScrollBarPolicy = true;
                            }
                            else if (r.Name.Equals("ToolTip"))
                            {
                                flagToolTip = true;
                            }
                            else if (r.Name.Equals("CommandBarOnBottom"))
                            {
                                flagCommandBarOnBottom = true;
                            }
                            else if (r.Name.Equals("ScrollBar3DLightColor"))
                            {
                                flagScrollBar3DLightColor = true;
                            }
                            else if (r.Name.Equals("ScrollBarArrowColor"))
                            {
                                flagScrollBarArrowColor = true;
                            }
                            else if (r.Name.Equals("ScrollBarBaseColor"))
                            {
                                flagScrollBarBaseColor = true;
                            }
                            else if (r.Name.Equals("ScrollBarDarkShadowColor"))
                            {
                                flagScrollBarDarkShadowColor = true;
                            }
                            else if (r.Name.Equals("ScrollBarFaceColor"))
                            {
                                flagScrollBarFaceColor = true;
                            }
                            else if (r.Name.Equals("ScrollBarHighlightColor"))
                            {
                                flagScrollBarHighlightColor = true;
                            }
                            else if (r.Name.Equals("ScrollBarShadowColor"))
                            {
                                flagScrollBarShadowColor = true;
                            }
                            else if (r.Name.Equals("ScrollBarTrackColor"))
                            {
                                flagScrollBarTrackColor = true;
                            }
                            else if (r.Name.Equals("ShowFocusRectangle"))
                            {
                                flagShowFocusRectangle = true;
                            }
                            else if (r.Name.Equals("FocusRectangleBorderColor"))
                            {
                                flagFocusRectangleBorderColor = true;
                            }
                            else if (r.Name.Equals("FocusRectangleBorderStyle"))
                            {
                                flagFocusRectangleBorderStyle = true;
                            }
                            else if (r.Name.Equals("GroupColumnHeaderCssClass"))
                            {
                                flagGroupColumnHeaderCssClass = true;
                            }
                            else if (r.Name.Equals("DragColumnCssClass"))
                            {
                                flagDragColumnCssClass = true;
                            }
                            else if (r.Name.Equals("Sheets"))
                            {
                                flagSheets = true;
                            }
                            else if (flagSheets && r.Name.Equals("Sheet"))
                            {
                                if (r.MoveToAttribute("index"))
                                {
                                    index = XmlConvert.ToInt32(r.Value);
                                }
                                else
                                {
                                    // idx attribute not found
                                    return false;
                                }
                                // Only an index from 0 to count-1 is deserialized. Otherwise
                                // flagAdvance stays true and the reader moves on node by node
                                // through the skipped element.
                                if (0 <= index && index < count)
                                {
                                    pr = (ISerializePresentation)Sheets[index];
                                    pr.Deserialize(Serializer.ExtractNode(r));
                                    flagAdvance = false;
                                }
                            }
                            break;
                        }
                    case XmlNodeType.Attribute:
                        break;
                    case XmlNodeType.Text:
                        {
                            if (flagBorderStyle)
                            {
                                // DeserializeEnumValue is given the target enum type and returns
                                // object, so its result is cast back to that type.
                                this.BorderStyle = (BorderStyle)Serializer.DeserializeEnumValue(r.Value, typeof(BorderStyle));
                            }
                            else if (flagBorderColor)
                            {
                                // All color properties go through the same serializer helper, so
                                // every color in this block is read the same way.
                                this.BorderColor = Serializer.DeserializeColorValue(r.Value);
                            }
                            else if (flagBorderWidth)
                            {
                                // Unit.Parse reads text such as 2px or 10pt, and a bare number
                                // such as 2 is taken as pixels.
                                this.BorderWidth = Unit.Parse(r.Value);
                            }
                            else if (flagHorizontalScrollBarPolicy)
                            {
                                this.HorizontalScrollBarPolicy = (ScrollBarPolicy)Serializer.DeserializeEnumValue(r.Value, typeof(ScrollBarPolicy));
                            }
                            else if (flagVerticalScrollBarPolicy)
                            {
                                this.VerticalScrollBarPolicy = (ScrollBarPolicy)Serializer.DeserializeEnumValue(r.Value, typeof(ScrollBarPolicy));
                            }
                            else if (flagToolTip)
                            {
                                // ToolTip, GroupColumnHeaderCssClass and DragColumnCssClass take
                                // the text exactly as read, with no conversion.
                                this.ToolTip = r.Value;
                            }
                            else if (flagCommandBarOnBottom)
                            {
                                // XmlConvert.ToBoolean accepts only true, false, 1 and 0, so the
                                // text is lowercased first with the invariant culture. For
                                // example, True becomes true and parses to true, while yes still
                                // throws FormatException.
                                this.CommandBarOnBottom = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                            }
                            else if (flagScrollBar3DLightColor)
                            {
                                this.ScrollBar3DLightColor = Serializer.DeserializeColorValue(r.Value);
                            }
                            else if (flagScrollBarArrowColor)
                            {
                                this.ScrollBarArrowColor = Serializer.DeserializeColorValue(r.Value);
                            }
                            else if (flagScrollBarBaseColor)
                            {
                                this.ScrollBarBaseColor = Serializer.DeserializeColorValue(r.Value);
                            }
                            else if (flagScrollBarDarkShadowColor)
                            {
                                this.ScrollBarDarkShadowColor = Serializer.DeserializeColorValue(r.Value);
                            }
                            else if (flagScrollBarFaceColor)
                            {
                                this.ScrollBarFaceColor = Serializer.DeserializeColorValue(r.Value);
                            }
                            else if (flagScrollBarHighlightColor)
                            {
                                this.ScrollBarHighlightColor = Serializer.DeserializeColorValue(r.Value);
                            }
                            else if (flagScrollBarShadowColor)
                            {
                                this.ScrollBarShadowColor = Serializer.DeserializeColorValue(r.Value);
                            }
                            else if (flagScrollBarTrackColor)
                            {
                                this.ScrollBarTrackColor = Serializer.DeserializeColorValue(r.Value);
                            }
                            else if (flagShowFocusRectangle)
                            {
                                // The same lowercasing is used here, so True and TRUE are both
                                // accepted.
                                this.ShowFocusRectangle = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                            }
                            else if (flagFocusRectangleBorderColor)
                            {
                                this.FocusRectangleBorderColor = Serializer.DeserializeColorValue(r.Value);
                            }
                            else if (flagFocusRectangleBorderStyle)
                            {
                                this.FocusRectangleBorderStyle = (FocusBorderStyle)Serializer.DeserializeEnumValue(r.Value, typeof(FocusBorderStyle));
                            }
                            else if (flagGroupColumnHeaderCssClass)
                            {
                                this.GroupColumnHeaderCssClass = r.Value;
                            }
                            else if (flagDragColumnCssClass)
                            {
                                this.DragColumnCssClass = r.Value;
                            }
                            break;
                        }
                    case XmlNodeType.EndElement:
                        {
                            // Each end tag lowers only its own flag, so text after the element
                            // closes is no longer applied to that property.
                            if (flagBorderStyle && r.Name.Equals("BorderStyle"))
                            {
                                flagBorderStyle = false;
                            }
                            else if (flagBorderColor && r.Name.Equals("BorderColor"))
                            {
                                flagBorderColor = false;
                            }
                            else if (flagBorderWidth && r.Name.Equals("BorderWidth"))
                            {
                                flagBorderWidth = false;
                            }
                            else if (flagHorizontalScrollBarPolicy && r.Name.Equals("HorizontalScrollBarPolicy"))
                            {
                                flagHorizontalScrollBarPolicy = false;
                            }
                            else if (flagVerticalScrollBarPolicy && r.Name.Equals("VerticalScrollBarPolicy"))
                            {
                                flagVerticalScrollBarPolicy = false;
                            }
                            else if (flagToolTip && r.Name.Equals("ToolTip"))
                            {
                                flagToolTip = false;
                            }
                            else if (flagCommandBarOnBottom && r.Name.Equals("CommandBarOnBottom"))
                            {
                                flagCommandBarOnBottom = false;
                            }
                            else if (flagScrollBar3DLightColor && r.Name.Equals("ScrollBar3DLightColor"))
                            {
                                flagScrollBar3DLightColor = false;
                            }
                            else if (flagScrollBarArrowColor && r.Name.Equals("ScrollBarArrowColor"))
                            {
                                flagScrollBarArrowColor = false;
                            }
                            else if (flagScrollBarBaseColor && r.Name.Equals("ScrollBarBaseColor"))
                            {
                                flagScrollBarBaseColor = false;
                            }
                            else if (flagScrollBarDarkShadowColor && r.Name.Equals("ScrollBarDarkShadowColor"))
                            {
                                flagScrollBarDarkShadowColor = false;
                            }
                            else if (flagScrollBarFaceColor && r.Name.Equals("ScrollBarFaceColor"))
                            {
                                flagScrollBarFaceColor = false;
                            }
                            else if (flagScrollBarHighlightColor && r.Name.Equals("ScrollBarHighlightColor"))
                            {
                                flagScrollBarHighlightColor = false;
                            }
                            else if (flagScrollBarShadowColor && r.Name.Equals("ScrollBarShadowColor"))
                            {
                                flagScrollBarShadowColor = false;
                            }
                            else if (flagScrollBarTrackColor && r.Name.Equals("ScrollBarTrackColor"))
                            {
                                flagScrollBarTrackColor = false;
                            }
                            else if (flagShowFocusRectangle && r.Name.Equals("ShowFocusRectangle"))
                            {
                                flagShowFocusRectangle = false;
                            }
                            else if (flagFocusRectangleBorderColor && r.Name.Equals("FocusRectangleBorderColor"))
                            {
                                flagFocusRectangleBorderColor = false;
                            }
                            else if (flagFocusRectangleBorderStyle && r.Name.Equals("FocusRectangleBorderStyle"))
                            {
                                flagFocusRectangleBorderStyle = false;
                            }
                            else if (flagGroupColumnHeaderCssClass && r.Name.Equals("GroupColumnHeaderCssClass"))
                            {
                                flagGroupColumnHeaderCssClass = false;
                            }
                            else if (flagDragColumnCssClass && r.Name.Equals("DragColumnCssClass"))
                            {
                                flagDragColumnCssClass = false;
                            }
                            else if (flagSheets && r.Name.Equals("Sheets"))
                            {
                                flagSheets = false;
                            }
                            break;
                        }
                }
            }
            return true;
        }
        #endregion
        #endregion

        public int PassString(String stringID, ref string stringData)
        {
            return 0;
        }

        /// <summary>
        /// Dispatches on stringID. Input bytes, when present, are decrypted with SpreadCrypto and
        /// read as UTF-16 text, the matching branch replaces or checks that text, and the result is
        /// encrypted back into stringBytes. The return value stays 0 unless a branch sets it.
        /// </summary>
        public int PassStringBytes(String stringID, ref byte[] stringBytes)
        {
            int ret = 0;
  
            // A null or empty id leaves stringBytes unchanged and returns 0.
            if (stringID != null && stringID.Length != 0)
            {
                String sss = null;
                // sss stays null when no input bytes are supplied.
                if (stringBytes != null && stringBytes.Length > 0)
                {
                    // The input is read as UTF-16, the same encoding used to write the reply at
                    // the end.
                    sss = Encoding.Unicode.GetString(SpreadCrypto.Decrypt(stringBytes));
                }
                // The r1 branch ignores the decrypted input, replies with the Lic value of a new
                // SpreadLicenseQuery, and returns 1.
                if (stringID.CompareTo("r1") == 0)
                {
                    SpreadLicenseQuery sqlicchk = new SpreadLicenseQuery();
                    sss = sqlicchk.Lic;
                    ret = 1;
                }
                else if (stringID.CompareTo("r2") == 0)
                {
                    SpreadLicenseQuery sqlicchk = new SpreadLicenseQuery();
                    // The r2 branch passes the decrypted text to Validate and returns its result.
                    // sss is not changed, so the same text is sent back.
                    ret = sqlicchk.Validate(sss, true);
                }
                else if (stringID.CompareTo("r3") == 0)
                {
                    SpreadLicenseQuery sqlicchk = new SpreadLicenseQuery();
                    String key, salt;
                    // Expects at least 48 characters of decrypted text: the first 32 become key
                    // and the next 16 become salt, and anything beyond is ignored.
                    key = sss.Substring(0, 32);
                    salt = sss.Substring(32, 16);
                    ret = sqlicchk.Validate(key, salt, true);
                }
                /* used this for version checking */
                else if (stringID.CompareTo("ASPID") == 0)
                {
                    // Replies with a fixed text and returns 1.
                    sss = "http://www.vendor.example/SupportSite/Modules/Download/updates.aspx";
                    ret = 1;
                }
                else if (stringID.CompareTo("AboutText") == 0)
                {
                    // Builds a fixed reply from two pieces and returns 1.
                    sss = "Example Software";
                    sss += " Spread for Web Forms";
                    ret = 1;
                }
                // Every non-empty id ends up here. The current sss, changed or not, is encoded as
                // UTF-16, encrypted and written back through the ref parameter, so an unknown id
                // echoes its input and returns 0.
                stringBytes = SpreadCrypto.Encrypt(Encoding.Unicode.GetBytes(sss));
            }
            return ret;
        }

        /// <summary>
        /// Goals the seek.
        /// </summary>
        /// <param name="variableSheet">The variable sheet.</param>
        /// <param name="variableRow">The variable row.</param>
        /// <param name="variableColumn">The variable column.</param>
        /// <param name="formulaSheet">The formula sheet.</param>
        /// <param name="formulaRow">The formula row.</param>
        /// <param name="formulaColumn">The formula column.</param>
        /// <param name="desiredResult">The desired result.</param>
        /// <returns></returns>
        public bool GoalSeek(int variableSheet, int variableRow, int variableColumn, int formulaSheet, int formulaRow, int formulaColumn, double desiredResult)
        {
            // Both sheets must use DefaultSheetDataModel. Any other model type makes the method
            // return false without attempting the search.
            DefaultSheetDataModel variable = this.Sheets[variableSheet].DataModel as DefaultSheetDataModel;
            DefaultSheetDataModel formula = this.Sheets[formulaSheet].DataModel as DefaultSheetDataModel;
            if ((variable == null) || (formula == null))
            {
                return false;
            }
            // The search runs on the variable sheet's model, which receives the formula sheet's
            // model, so the variable cell and the formula cell may be on different sheets.
            return variable.GoalSeek(variableRow, variableColumn, formula, formulaRow, formulaColumn, desiredResult);
        }

        /// <summary>
        /// save the ralraNo as an excel to Response.
        /// </summary>
        /// <returns></returns>
        public bool SaveExcelToResponse()
        {
            // Passes no file name and no flags, so the download is named Unnamed.xls.
            return SaveExcelToResponse(null, ExcelSaveFlags.NoFlagsSet);
        }

        /// <summary>
        /// save the ralraNo as an excel to Response.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool SaveExcelToResponse(string fileName)
        {
            // Keeps the default flags, so a null or empty name still becomes Unnamed.xls.
            return SaveExcelToResponse(fileName, ExcelSaveFlags.NoFlagsSet);
        }
      
        /// <summary>
        /// save the ralraNo as an excel to Response.
        /// </summary>
        /// <param name="fileName">the name of the file</param>
        /// <param name="flag">The flags.</param>
        /// <returns>true if success save</returns>
        public bool SaveExcelToResponse(string fileName, ExcelSaveFlags flag)
        {
            // Without a hosting Page or a Response there is nothing to write to, and false is
            // returned before anything is cleared.
            if (Page == null)
            {
                return false;
            }
            HttpResponse response = Page.Response;
            if (response == null)
                return false;
            // Headers and body content already buffered are dropped, so the workbook is the only
            // content sent.
            response.ClearHeaders();
            response.ClearContent();
            if (fileName == null || fileName.Length <= 0)
            {
                // The default extension follows the UseOOXMLFormat flag: with the flag the name is
                // Unnamed.xlsx, and without it Unnamed.xls.
                if ((flag & ExcelSaveFlags.UseOOXMLFormat) == ExcelSaveFlags.UseOOXMLFormat)
                    fileName = "Unnamed.xlsx";
                else
                    fileName = "Unnamed.xls";
            }
            if (fileName != null && fileName.Length > 0)
            {
                // The name is placed as given in an attachment disposition, so the browser offers
                // the file as a download.
                response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
            }
            response.ContentType = "application/vnd.ms-excel";

            bool success = false;
            using (MemoryStream ss = new MemoryStream())
            {
                // The workbook is written into memory first. The method returns SaveExcel's
                // result, while whatever bytes were written are sent either way.
                success = SaveExcel(ss, flag);
                // MemoryStream.ToArray still works after Close, so the buffer can be copied out on
                // the next line.
                ss.Close();
                response.BinaryWrite(ss.ToArray());
            }
            // Response.End stops further processing of the request. Under ASP.NET on the .NET
            // Framework it does this by raising ThreadAbortException, so callers should not expect
            // control to return normally.
            response.End();
            return success;
        }


        /// <summary>
        /// save the ralraNo as a PDF to Response.
        /// </summary>
        /// <returns>whether save success</returns>
        public bool SavePdfToResponse()
        {
            // A null name means SavePdfToResponse(string) shows Unnamed.pdf in the browser.
            return SavePdfToResponse(null);
        }

        /// <summary>
        /// save the ralraNo as a PDF to Response
        /// </summary>
        /// <param name="fileName">the name of the file</param>
        /// <returns>whether save success</returns>
        public bool SavePdfToResponse(string fileName)
        {
            // showInBrowser is true only when no name is given. A null or empty name shows
            // Unnamed.pdf inline, while report.pdf would be sent as an attachment. Sheet -1 is the
            // same value that SavePdf(string) and SavePdf(Stream) pass.
            return SavePdfToResponse(-1, fileName, (fileName == null || !(fileName.Length > 0)));
        }

        /// <summary>
        /// save the ralraNo as a PDF to Response
        /// </summary>
        /// <param name="sheet">which sheet</param>
        /// <param name="fileName">The name of the file.</param>
        /// <param name="showInBrowser">whether show in brouser</param>
        /// <returns>whether save success</returns>
        public bool SavePdfToResponse(int sheet, string fileName, bool showInBrowser)
        {
            // Like the Excel path, this returns false before touching the response when there is
            // no Page or Response.
            if (Page == null)
            {
                return false;
            }
            HttpResponse response = Page.Response;
            if (response == null)
                return false;
            response.ClearHeaders();
            response.ClearContent();

            string dispositon = string.Empty;
            // Without the attachment prefix the header is only filename=..., which lets the
            // browser display the PDF inline.
            if (showInBrowser == false)
            {
                dispositon = "attachment; ";
            }
            if (fileName == null || fileName.Length <= 0)
            {
                // A null or empty name falls back to Unnamed.pdf, so the header always carries a
                // file name.
                fileName = "Unnamed.pdf";
            }
            response.AddHeader("Content-Disposition", dispositon + "filename=" + fileName);            
            response.ContentType = "application/pdf";
            bool success = false;

            using (MemoryStream ss = new MemoryStream())
            {
                // SavePdf(int, Stream) checks the stream and then exports. Its result is returned,
                // and whatever it wrote is sent regardless.
                success = SavePdf(sheet, ss);
                ss.Close();
                response.BinaryWrite(ss.ToArray());
            }

            response.End();
            return success;
        }

        /// <summary>
        /// Created on first use and then kept in pdfExporter, so every PDF export and every stream
        /// or file check on this control goes through the same PdfExport bound to it.
        /// </summary>
        internal PdfExport PdfExporter
        {
            get
            {
                if (this.pdfExporter == null)
                {
                    this.pdfExporter = new PdfExport(this);
                }
                return this.pdfExporter;
            }
        }

        /// <summary>
        /// save the sheet view with given file name
        /// </summary>
        /// <param name="fileName">The file name.</param>
        public void SavePdf(string fileName)
        {
            // Returns nothing, so the success value of SavePdf(int, string) is dropped here.
            SavePdf(-1, fileName);
        }

        /// <summary>
        /// save the sheet view to stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public void SavePdf(Stream stream)
        {
            // The success value of SavePdf(int, Stream) is likewise dropped.
            SavePdf(-1, stream);
        }

        /// <summary>
        /// Handles the PrintBackground event of the ss control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="FarPoint.Web.Spread.PrintBackgroundEventArgs"/> instance containing the event data.</param>
        private void ss_PrintBackground(object sender, PrintBackgroundEventArgs e)
        {
            // Relays the temporary control's PrintBackground to this control's subscribers. The
            // args object passes through unchanged, and the sender they see is this control.
            OnPrintBackground(e);
        }

        /// <summary>
        /// Called when [print abort].
        /// </summary>
        /// <param name="sender">The source.</param>
        /// <param name="e">The <see cref="FarPoint.Web.Spread.PrintAbortEventArgs"/> instance containing the event data.</param>
        private void ss_PrintAbort(object sender, PrintAbortEventArgs e)
        {
            // Relays PrintAbort in the same way, so a subscriber on this control learns of an
            // abort during a temporary-control export.
            OnPrintAbort(e);
        }

        /// <summary>
        /// Called when [print external image].
        /// </summary>
        /// <param name="sender">The source.</param>
        /// <param name="e">The <see cref="FarPoint.Web.Spread.PrintExternalImageEventArgs"/> instance containing the event data.</param>
        private void ss_PrintExternalImage(object sender, PrintExternalImageEventArgs e)
        {
            // Relays PrintExternalImage in the same way, passing the same args object along.
            OnPrintExternalImage(e);
        }

        /// <summary>
        /// Saves the PDF.
        /// </summary>
        /// <param name="sheet">The sheet.</param>
        /// <param name="stream">The stream.</param>
        /// <returns></returns>
        public bool SavePdf(int sheet, Stream stream)
        {
            // Export runs only if CheckStream accepts the stream, and because && short-circuits, a
            // rejected stream returns false without exporting. The file name argument is null
            // because the output goes to the stream.
            return (PdfExporter.CheckStream(stream)
                && PdfExporter.Export(sheet, null, stream));
        }

        /// <summary>
        /// Saves the PDF.
        /// </summary>
        /// <param name="sheetView">The sheet view.</param>
        /// <param name="stream">The stream.</param>
        /// <returns></returns>
        public bool SavePdf(SheetView sheetView, Stream stream)
        {
            // A sheet already in Sheets is exported by its index through this control.
            if (Sheets.Contains(sheetView))
            {
                // When the stream check fails, execution falls through to the final return false.
                if (PdfExporter.CheckStream(stream))
                {
                    return SavePdf(Sheets.IndexOf(sheetView), stream);
                }
            }
            else
            {
                // A sheet from outside is placed alone in a new RalraNo so it can be exported as
                // that control's sheet 0. Its three print events are wired to this control's relay
                // handlers, so subscribers here still receive them.
                RalraNo ss = new RalraNo();
                ss.Sheets.Add(sheetView);
                ss.PrintAbort += new PrintAbortEventHandler(this.ss_PrintAbort);
                ss.PrintBackground += new PrintBackgroundEventHandler(this.ss_PrintBackground);
                ss.PrintExternalImage += new PrintExternalImageEventHandler(this.ss_PrintExternalImage);
                return ss.SavePdf(0, stream);
            }
            return false;
        }

        /// <summary>
        /// Saves the PDF.
        /// </summary>
        /// <param name="sheet">The sheet.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        public bool SavePdf(int sheet, string fileName)
        {
            // CheckFileName gates the export, and the stream argument is null because the output
            // goes to the named file.
            return (PdfExporter.CheckFileName(fileName)
                && PdfExporter.Export(sheet, fileName, null));
        }

        /// <summary>
        /// Saves the PDF.
        /// </summary>
        /// <param name="sheetView">The sheet view.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        public bool SavePdf(SheetView sheetView, string fileName)
        {
            // Mirrors the stream overload: a member sheet is exported by index, and an outside
            // sheet goes through a temporary control.
            if (Sheets.Contains(sheetView))
            {
                // When the name is rejected, execution falls through to the final return false.
                if (PdfExporter.CheckFileName(fileName))
                {
                    return SavePdf(Sheets.IndexOf(sheetView), fileName);
                }
            }
            else
            {
                // The temporary control gets the same three event relays as in the stream overload
                // before exporting its sheet 0 to the named file.
                RalraNo ss = new RalraNo();
                ss.Sheets.Add(sheetView);
                ss.PrintAbort += new PrintAbortEventHandler(this.ss_PrintAbort);
                ss.PrintBackground += new PrintBackgroundEventHandler(this.ss_PrintBackground);
                ss.PrintExternalImage += new PrintExternalImageEventHandler(this.ss_PrintExternalImage);
                return ss.SavePdf(0, fileName);
            }
            return false;
        }
        /// <summary>
        /// Occurs when the background is printed.
        /// </summary>
        [
        FpDescription("RalraNo.PrintBackground"),
        Category("Action")
        ]
        public event PrintBackgroundEventHandler PrintBackground
        {
            // Synchronized accessors lock on this instance, so concurrent adds and removes cannot
            // lose an update to PrintBackgroundHandler.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                PrintBackgroundHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                PrintBackgroundHandler -= value;
            }
        }


        /// <summary>
        /// Raises the PrintBackground event.
        /// </summary>
        protected internal virtual void OnPrintBackground(PrintBackgroundEventArgs e)
        {
            // The event is raised only when at least one handler is attached, and this control is
            // passed as the sender.
            if (PrintBackgroundHandler != null)
            {
                PrintBackgroundHandler(this, e);
            }
        }


        /// <summary>
        /// Occurs when printing is aborted.
        /// </summary>
        [
        Category("Action"),
        FpDescription("RalraNo.PrintAbort")
        ]
        public event PrintAbortEventHandler PrintAbort {
            // Same locking as PrintBackground, applied to PrintAbortHandler.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                PrintAbortHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                PrintAbortHandler -= value;
            }
        }


        /// <summary>
        /// Raises the PrintAbort event.
        /// </summary>
        protected internal virtual void OnPrintAbort(PrintAbortEventArgs e)
        {
            // PrintAbort is raised only when handlers exist, and this control is passed as the
            // sender.
            if (PrintAbortHandler != null)
            {
                PrintAbortHandler(this, e);
            }
        }

        /// <summary>
        /// occurs when print an external image.
        /// </summary>
        [
        FpDescription("RalraNo.PrintExternalImage"),
        Category("Action")
        ]
        public event PrintExternalImageEventHandler PrintExternalImage
        {
            // Same locking again, applied to PrintExternalImageHandler.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                PrintExternalImageHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                PrintExternalImageHandler -= value;
            }
        }

    }
}
