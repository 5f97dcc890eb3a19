/*
 * Restores a workbook control's settings and sheets from serialized XML by walking an
 * XmlNodeReader one node at a time. Inside RootWorkbook, a known element raises a local flag. The
 * next Text node is converted and written to the control, its spread view or one of its members,
 * chosen by the first raised flag in a fixed chain. The matching end tag lowers the flag again.
 * Renderers, scroll bars, the tab strip and each Sheet are handed whole to Serializer or to their
 * own Deserialize, and the loop then resumes from wherever that left the reader. The active sheet
 * and left tab are applied only after surplus sheets are removed, and only when they fall inside
 * the final sheet count.
 */
using FarPoint.Win.Spread.CellType;
using GrapeCity.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace FarPoint.Win.Spread
{
    public partial class RalraNo : System.Windows.Forms.Control,
        FarPoint.Win.ISerializeSupport,
        FarPoint.Win.Spread.ISerializeSettings,
        FarPoint.Win.Spread.ISerializeStyles,
        FarPoint.Win.Spread.ISerializeData,
        FarPoint.Win.Spread.ISerializePresentation2,
        FarPoint.Win.Spread.ISerializePresentation,
        FarPoint.Win.Spread.IInternalCommunication
    {
        #region ISerializeSettings メンバ

        /// <summary>
        /// Deserialize method for parsing spread data from xml.
        /// </summary>
        /// <param name="reader">Serialized xml text.</param>
        /// <returns>[true] if deserialization success, otherwise [false].</returns>
        bool FarPoint.Win.Spread.ISerializeSettings.Deserialize(System.Xml.XmlNodeReader reader)
        {
            // Raised by RootWorkbook and lowered by its end tag. While it is set, element names
            // are matched against the long setting list below. While it is clear, only Sheets and
            // Sheet are recognized, so sheet data is expected after RootWorkbook closes.
            bool isRootWorkbook = false;
            // Raised by the ActiveSheetIndex element so that its Text node is captured into the
            // local activeSheetIndex rather than applied at once.
            bool isActiveSheetIndex = false;
            // Decides whether the next pass of the loop calls Read. True means fetch a new node.
            // False means the branch that just ran already left the reader on a node nobody has
            // looked at, so that node is examined as it is and the flag is then set back to true.
            bool isFirstTime = true;
            // Holds the image decoded from the BackgroundImage text. If it is still null when that
            // element closes, the control's background image is cleared rather than left at its
            // earlier value.
            Image img2 = null;
            // Each flag in this block means the reader is inside the element of the same name, so
            // the next Text node is that element's value. All start false and are lowered by the
            // matching end tag.
            bool isAutoAdvance = false;
            bool isStatusBarVisible = false;
            bool isAllowDragDrop = false;
            bool isAllowDragFill = false;
            bool isEnableDragFillMenu = false;
            bool isAllowUserFormulas = false;
            bool isAllowUserZoom = false;
            bool isAutoClipboard = false;
            bool isShowCellErrors = false;
            bool isShowOutline = false;
            bool isShowRowErrors = false;
            bool isCellSpanSelectionPolicy = false;
            bool isAllowCellOverflow = false;
            bool isSuspendAnimations = false;
            bool isAllowEditorReservedLocations = false;
            bool isAllowRowMoveDataAllowAddNew = false;
            bool isAllowEditOverflow = false;
            bool isRangeDragFillMode = false;
            bool isFocusCellMode = false;
            // Outer flag for CustomFillSeriesList. isSeriesList is only raised while this one is
            // set, so a SeriesList element outside that container is not treated as a fill list.
            bool isCustomFillSeriesList = false;
            bool isSeriesList = false;
            bool isDragFillDataOnly = false;
            bool isBackColor = false;
            bool isBackgroundImage = false;
            bool isBackgroundImageLayout = false;
            bool isBorderCollapse = false;
            bool isScrollTipPolicy = false;
            bool isScrollBarTrackPolicy = false;
            bool isScrollBarShowMax = false;
            bool isScrollBarMaxAlign = false;
            bool isBorderStyle = false;
            bool isButtonDrawMode = false;
            bool isCellNoteIndicatorVisible = false;
            bool isClipboardOptions = false;
            // Raised by ClipboardPasteToFill, whose text becomes a boolean on the spread view.
            bool isClipboardPasteToFill = false;
            bool isAutofitColumnOptions = false;
            bool isAutofitRowOptions = false;
            bool isColumnSplitBoxAlignment = false;
            bool isImeMode = false;
            bool isAutoImeMode = false;
            bool isImeSentenceMode = false;
            bool isSpreadScaleMode = false;
            bool isColumnSplitBoxPolicy = false;
            bool isEditModePermanent = false;
            bool isEditModeReplace = false;
            bool isHorizontalScrollBarHeight = false;
            bool isHorizontalScrollBarPolicy = false;
            bool isLeftTab = false;
            bool isMoveActiveOnFocus = false;
            bool isRetainSelectionBlock = false;
            bool isRowSplitBoxAlignment = false;
            bool isRowSplitBoxPolicy = false;
            bool isSelectionBlockOptions = false;
            bool isSheetCount = false;
            bool isRightToLeft = false;
            bool isTabStripInsertTab = false;

            // The flags from here to isTouchDropDownScale carry touch and selection painting
            // settings, most of which are stored in members of this control rather than on the
            // spread view.
            bool isUseOptimizedSelectionForTouch = false;
            bool isTouchSelectionGripperThickness = false;
            bool isTouchSelectionGripperLineColor = false;
            bool isTouchSelectionGripperBackColor = false;
            bool isTapToAddSelection = false;
            bool isShowGrippersInEditingStatus = false;
            bool isAutoScrollWhenKeyboardShowing = false;
            bool isResizeZeroIndicator = false;
            bool isInputScope = false;
            bool isPanningMode = false;
            bool isBoundaryFeedbackMode = false;
            bool isAllowUserToTouchZoom = false;
            bool isPaintSelectionBorder = false;
            bool isPaintSelectionHeader = false;
            bool isPaintActiveCellInSelection = false;
            bool isVerticalScrollbarMode = false;
            bool isHorizontalScrollbarMode = false;
            bool isTouchZoomSnapDistance = false;
            bool isHeaderIndicatorPositionAdjusting = false;
            // Container flag for the snap point list. Entering it clears TouchZoomSnapPoints, and
            // only while it is raised does a TouchZoomSnapPoint element raise
            // isTouchZoomSnapPoint.
            bool isTouchZoomSnapPoints = false;
            bool isTouchZoomSnapPoint = false;
            bool isTouchDropDownScale = false;

            // Raised by RowHeaderAutoWidthMax, whose integer text is written to ScrollOffset.
            bool isRowHeaderAutoWidthMax = false;
            bool isVisualStyles = false;
            bool isAllowColumnMove = false;
            bool isAllowRowMove = false;
            bool isAllowScrollChaining = false;
            bool isShowDragBandOnMoving = false;
            bool isAllowColumnMoveMultiple = false;
            bool isAllowRowMoveMultiple = false;
            bool isAllowUndo = false;
            bool isAllowSheetMove = false;
            bool isGroupBarText = false;
            bool isTabStripPlacement = false;
            bool isTabStripPolicy = false;
            bool isTabStripRatio = false;
            bool isVerticalScrollBarPolicy = false;
            bool isVerticalScrollBarWidth = false;
            bool isAllowCellContentFloat = false;
            bool isVerticalScrollBarSmallChange = false;
            bool isHorizontalScrollBarSmallChange = false;
            bool isTextTipDelay = false;
            bool isTextTipPolicy= false;
            // Raised by InputMaps and never lowered in this method. After it, any element under
            // RootWorkbook whose name starts with InputMap. is read as an input map.
            bool isInputMaps = false;
            // Raised by Sheets and never lowered in this method. Once set, every Sheet element met
            // outside RootWorkbook is loaded.
            bool isSheets = false;

            // Counts the Sheet elements that carried an index attribute. After the loop, every
            // sheet at a position of this count or higher is removed. Two Sheet elements with the
            // same index still add two to the count.
            int index = 0;
            // Position taken from the index attribute of the current Sheet. A Sheet without that
            // attribute ends the whole method with false.
            int sheetIndex;
            // -1 means no ActiveSheetIndex text was read, and the range check after the loop then
            // skips it.
            int activeSheetIndex = -1;
            // Stays 0 when no LeftTab element is present. In that case the first tab is still
            // applied after the loop whenever at least one sheet exists.
            int leftTab = 0;

            // Starts from no active sheet. The ActiveSheetIndex read from the XML is held back and
            // applied only after all sheets have been loaded and trimmed.
            this.spreadView.activeSheet = -1;

            // Runs before the loop, so it comes ahead of any ReadProtectedStructure call made for
            // a wbProtection element.
            ResetProtectionData();

            // Paired with ResumeCheckProtectedStructure on each of the two return paths of this
            // method. Any new return added here needs the same resume call first.
            SuspendCheckProtectedStructure();

            // The only normal way out is Read returning false at the top of a pass, which means
            // the input has been consumed.
            while (true)
            {
                // Read is called only when the previous pass did not already move the reader.
                // Skipping it avoids passing over a node that an ExtractNode, Serializer or Import
                // call left under the reader.
                if (isFirstTime) {
                    if (!reader.Read()) {
                        break;
                    }
                }
                else {
                    // The skip is used once. Later passes go back to calling Read unless a branch
                    // clears the flag again.
                    isFirstTime = true;
                }

                // Only Element, Text and EndElement nodes are acted on. Whitespace, comments and
                // other node kinds fall through the switch and are passed over by the next Read.
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // Entering RootWorkbook switches the element matching from sheet mode to
                        // setting mode.
                        if (reader.Name.Equals("RootWorkbook")) isRootWorkbook = true;
                        else if (isRootWorkbook) {
                            // The long else-if chain matches exact element names. An unknown name
                            // raises nothing, so its text is ignored unless some other flag is
                            // still raised.
                            if (reader.Name.Equals("ActiveSheetIndex")) isActiveSheetIndex = true;
                            else if (reader.Name.Equals("InputMaps")) isInputMaps = true;
                            else if (isInputMaps && reader.Name.StartsWith("InputMap.")) {
                                // Substring(9) removes the nine characters of "InputMap.", so an
                                // element named InputMap.A_B yields A_B.
                                string inputMapName = reader.Name.Substring(9);
                                InputMap inputMap = null;
                                // An IsNull attribute marks a map stored as null. Nothing is
                                // deserialized in that case, and null is passed to the setter
                                // below.
                                if (!reader.MoveToAttribute("IsNull")) {
                                    // The reader is deserialized in place, so this call moves it
                                    // past the map's content.
                                    inputMap = (InputMap)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(InputMap));
                                }
                                // A deserialized map means the reader has already moved on, so the
                                // next pass must not call Read. For a null map the usual Read
                                // runs.
                                isFirstTime = (inputMap == null);

                                // Reused by the three branches below to hold the AreInputMapsEqual
                                // result that decides which parent a default-parented map
                                // receives.
                                bool parentChanged = false;
                                // A name containing an underscore is split into two modes.
                                // WhenChildHasFocus and WhenShapeHasFocus have their own setters.
                                // Any other name is dropped, together with its map.
                                if (inputMapName.Contains("_")) {
                                    string[] keys = inputMapName.Split('_');
                                    // Splitting never changes isFirstTime, so continue starts the
                                    // next pass with the reader correctly placed whether or not a
                                    // map was deserialized.
                                    if (keys == null) continue;
                                    // A name that splits into other than two parts, such as A_B_C,
                                    // is skipped without calling any setter, and the deserialized
                                    // map is discarded.
                                    if (keys.Length != 2) continue;

                                    string className = keys[0];
                                    string inputMapMode = keys[1];

                                    // The part before the underscore is parsed as the InputMapMode
                                    // and the part after it as the OperationMode.
                                    InputMapMode mode = global::InputMapPersistence.ParseInputMapMode(className);
                                    OperationMode operationMode = global::InputMapPersistence.ParseOperationMode(inputMapMode);

                                    // A null map skips parent resolution and is still passed to
                                    // SetInputMap.
                                    if (inputMap != null) {
                                        // A map flagged IsParentDefault gets its parent here. The
                                        // built-in default map for the same mode pair is fetched.
                                        // Its parent is kept unless that built-in map is null or
                                        // AreInputMapsEqual reports it equal to the map SpreadView
                                        // returns for the mode pair; in those cases that mode map
                                        // becomes the parent.
                                        if (inputMap.IsParentDefault) {
                                            InputMap tmpInputMap = this.spreadView.GetInputMapBuildIn(SpreadView.SetInputMapOption.Default, mode, operationMode);
                                            InputMap parent = SpreadView.GetInputMapForMode(mode, operationMode);
                                            parentChanged = global::InputMapPersistence.AreInputMapsEqual(tmpInputMap == null ? null : tmpInputMap.Parent, parent);
                                            inputMap.Parent = (parentChanged || tmpInputMap == null) ? parent : tmpInputMap.Parent;
                                        }
                                        // Cleared on every non-null map after the block above,
                                        // whether or not its parent was resolved.
                                        inputMap.IsParentDefault = false;
                                    }
                                    // The map is installed for the parsed mode pair, including
                                    // null when the element carried IsNull.
                                    this.SetInputMap(mode, operationMode, inputMap);
                                }
                                else if (inputMapName == "WhenChildHasFocus") {
                                    if (inputMap != null) {
                                        if (inputMap.IsParentDefault) {
                                            InputMap tmpInputMap = this.spreadView.GetInputMapBuildInWhenChildHasFocus();
                                            InputMap parent = SpreadView.GetChildBaseInputMap();
                                            parentChanged = global::InputMapPersistence.AreInputMapsEqual(tmpInputMap == null ? null : tmpInputMap.Parent, parent);
                                            inputMap.Parent = (parentChanged || tmpInputMap == null) ? parent : tmpInputMap.Parent;
                                        }
                                        inputMap.IsParentDefault = false;
                                    }
                                    this.SetInputMapWhenChildHasFocus(inputMap);
                                }
                                else if (inputMapName == "WhenShapeHasFocus") {
                                    if (inputMap != null) {
                                        if (inputMap.IsParentDefault) {
                                            InputMap tmpInputMap = this.spreadView.GetInputMapBuildInWhenShapeHasFocus();
                                            InputMap parent = SpreadView.GetShapeBaseInputMap();
                                            parentChanged = global::InputMapPersistence.AreInputMapsEqual(tmpInputMap == null ? null : tmpInputMap.Parent, parent);
                                            inputMap.Parent = (parentChanged || tmpInputMap == null) ? parent : tmpInputMap.Parent;
                                        }
                                        inputMap.IsParentDefault = false;
                                    }
                                    this.SetInputMapWhenShapeHasFocus(inputMap); 
                                }
                            }
                            else if (reader.Name.Equals("AutoAdvance")) {
                                // An empty element yields no Text node and no EndElement. Raising
                                // the flag here would leave it set forever and let the next
                                // unrelated Text node be taken as the AutoAdvance value. The
                                // current setting is kept instead.
                                if (reader.IsEmptyElement) continue;  // workaround <AutoAdvance/>
                                isAutoAdvance = true;
                            }
                            else if (reader.Name.Equals("StatusBarVisible")) isStatusBarVisible = true;
                            else if (reader.Name.Equals("AllowDragDrop")) isAllowDragDrop = true;
                            else if (reader.Name.Equals("AllowDragFill")) isAllowDragFill = true;
                            else if (reader.Name.Equals("EnableDragFillMenu")) isEnableDragFillMenu = true;
                            else if (reader.Name.Equals("AllowUserFormulas")) isAllowUserFormulas = true;
                            else if (reader.Name.Equals("AllowUserZoom")) isAllowUserZoom = true;
                            else if (reader.Name.Equals("AutoClipboard")) isAutoClipboard = true;
                            else if (reader.Name.Equals("ShowCellErrors")) isShowCellErrors = true;
                            else if (reader.Name.Equals("ShowOutline")) isShowOutline = true;
                            else if (reader.Name.Equals("ShowRowErrors")) isShowRowErrors = true;
                            else if (reader.Name.Equals("CellSpanSelectionPolicy")) isCellSpanSelectionPolicy = true;
                            else if (reader.Name.Equals("AllowCellOverflow")) isAllowCellOverflow = true;
                            else if (reader.Name.Equals("SuspendAnimations")) isSuspendAnimations = true;
                            else if (reader.Name.Equals("AllowEditorReservedLocations")) isAllowEditorReservedLocations = true;
                            else if (reader.Name.Equals("AllowRowMoveDataAllowAddNew")) isAllowRowMoveDataAllowAddNew = true;
                            else if (reader.Name.Equals("AllowEditOverflow")) isAllowEditOverflow = true;
                            else if (reader.Name.Equals("RangeDragFillMode")) isRangeDragFillMode = true;
                            else if (reader.Name.Equals("FocusCellMode")) isFocusCellMode = true;
                            else if (reader.Name.Equals("CustomFillSeriesList")) isCustomFillSeriesList = true;
                            else if (isCustomFillSeriesList && reader.Name.Equals("SeriesList")) isSeriesList = true;
                            else if (reader.Name.Equals("DragFillDataOnly")) isDragFillDataOnly = true;
                            else if (reader.Name.Equals("BackColor")) isBackColor = true;
                            else if (reader.Name.Equals("BackgroundImage")) {
                                // Same reason as for AutoAdvance: an empty element has no end tag
                                // to lower the flag. The current background image is left as it
                                // is. An element with an open and close tag but no text reaches
                                // the end-tag branch and clears the image.
                                if (reader.IsEmptyElement) continue; // workaround <BackgroundImage/>
                                isBackgroundImage = true;
                            }
                            else if (reader.Name.Equals("BackgroundImageLayout")) isBackgroundImageLayout = true;
                            else if (reader.Name.Equals("BorderCollapse")) isBorderCollapse = true;
                            else if (reader.Name.Equals("ScrollTipPolicy")) isScrollTipPolicy = true;
                            else if (reader.Name.Equals("ScrollBarTrackPolicy")) isScrollBarTrackPolicy = true;
                            else if (reader.Name.Equals("ScrollBarShowMax")) isScrollBarShowMax = true;
                            else if (reader.Name.Equals("ScrollBarMaxAlign")) isScrollBarMaxAlign = true;
                            else if (reader.Name.Equals("BorderStyle")) isBorderStyle = true;
                            else if (reader.Name.Equals("ButtonDrawMode")) isButtonDrawMode = true;
                            else if (reader.Name.Equals("CellNoteIndicatorVisible")) isCellNoteIndicatorVisible = true;
                            else if (reader.Name.Equals("ClipboardOptions")) isClipboardOptions = true;
                            else if (reader.Name.Equals("AutofitColumnOptions")) { if (reader.IsEmptyElement) continue; /*<AutofitColumnOptions/>*/ isAutofitColumnOptions = true; }
                            else if (reader.Name.Equals("AutofitRowOptions")) { if (reader.IsEmptyElement) continue; /*<AutofitRowOptions/>*/ isAutofitRowOptions = true; }
                            else if (reader.Name.Equals("ColumnSplitBoxAlignment")) isColumnSplitBoxAlignment = true;
                            else if (reader.Name.Equals("ImeMode")) isImeMode = true;
                            else if (reader.Name.Equals("AutoImeMode")) isAutoImeMode = true;
                            else if (reader.Name.Equals("ImeSentenceMode")) isImeSentenceMode = true;
                            else if (reader.Name.Equals("SpreadScaleMode")) isSpreadScaleMode = true;
                            else if (reader.Name.Equals("ColumnSplitBoxPolicy")) isColumnSplitBoxPolicy = true;
                            else if (reader.Name.Equals("EditModePermanent")) isEditModePermanent = true;
                            else if (reader.Name.Equals("EditModeReplace")) isEditModeReplace = true;
                            else if (reader.Name.Equals("HorizontalScrollBarHeight")) isHorizontalScrollBarHeight = true;
                            else if (reader.Name.Equals("HorizontalScrollBarPolicy")) isHorizontalScrollBarPolicy = true;
                            else if (reader.Name.Equals("LeftTab")) isLeftTab = true;
                            else if (reader.Name.Equals("MoveActiveOnFocus")) isMoveActiveOnFocus = true;
                            else if (reader.Name.Equals("RetainSelectionBlock")) isRetainSelectionBlock = true;
                            else if (reader.Name.Equals("RowSplitBoxAlignment")) isRowSplitBoxAlignment = true;
                            else if (reader.Name.Equals("RowSplitBoxPolicy")) isRowSplitBoxPolicy = true;
                            else if (reader.Name.Equals("SelectionBlockOptions")) isSelectionBlockOptions = true;
                            else if (reader.Name.Equals("SheetCount")) isSheetCount = true;
                            else if (reader.Name.Equals("TabStripInsertTabImage")) {
                                // An empty element clears the insert tab image. Otherwise the
                                // element's inner XML is decoded by Serializer.DeserializeImage.
                                if (reader.IsEmptyElement) this.spreadView.TabStripInsertTabImage = null;
                                else {
                                    this.spreadView.TabStripInsertTabImage = Serializer.DeserializeImage(Serializer.ExtractNode(reader).ReadInnerXml());
                                    // The image subtree was consumed through ExtractNode, so the
                                    // next pass looks at the current node instead of reading
                                    // first.
                                    isFirstTime = false;
                                }
                            }
                            else if (reader.Name.Equals("RightToLeft")) isRightToLeft = true;
                            else if (reader.Name.Equals("TabStripInsertTab")) isTabStripInsertTab = true;
                            else if (reader.Name.Equals("UseOptimizedSelectionForTouch")) isUseOptimizedSelectionForTouch = true;
                            else if (reader.Name.Equals("TouchSelectionGripperThickness")) isTouchSelectionGripperThickness = true;
                            else if (reader.Name.Equals("TouchSelectionGripperLineColor")) isTouchSelectionGripperLineColor = true;
                            else if (reader.Name.Equals("TouchSelectionGripperBackColor")) isTouchSelectionGripperBackColor = true;
                            else if (reader.Name.Equals("TapToAddSelection")) isTapToAddSelection = true;
                            else if (reader.Name.Equals("ShowGrippersInEditingStatus")) isShowGrippersInEditingStatus = true;
                            else if (reader.Name.Equals("AutoScrollWhenKeyboardShowing")) isAutoScrollWhenKeyboardShowing = true;
                            else if (reader.Name.Equals("ResizeZeroIndicator")) isResizeZeroIndicator = true;
                            else if (reader.Name.Equals("InputScope")) isInputScope = true;
                            else if (reader.Name.Equals("PanningMode")) isPanningMode = true;
                            else if (reader.Name.Equals("BoundaryFeedbackMode")) isBoundaryFeedbackMode = true;
                            else if (reader.Name.Equals("AllowUserToTouchZoom")) isAllowUserToTouchZoom = true;
                            else if (reader.Name.Equals("PaintSelectionBorder")) isPaintSelectionBorder = true;
                            else if (reader.Name.Equals("PaintSelectionHeader")) isPaintSelectionHeader = true;
                            else if (reader.Name.Equals("PaintActiveCellInSelection")) isPaintActiveCellInSelection = true;
                            else if (reader.Name.Equals("VerticalScrollbarMode")) isVerticalScrollbarMode = true;
                            else if (reader.Name.Equals("HorizontalScrollbarMode")) isHorizontalScrollbarMode = true;
                            else if (reader.Name.Equals("TouchZoomSnapDistance")) isTouchZoomSnapDistance = true;
                            else if (reader.Name.Equals("HeaderIndicatorPositionAdjusting")) isHeaderIndicatorPositionAdjusting = true;
                            else if (reader.Name.Equals("TouchZoomSnapPoints")) { TouchZoomSnapPoints.Clear(); isTouchZoomSnapPoints = true; }
                            else if (isTouchZoomSnapPoints && reader.Name.Equals("TouchZoomSnapPoint")) isTouchZoomSnapPoint = true;
                            else if (reader.Name.Equals("TouchDropDownScale")) isTouchDropDownScale = true;
                            else if (reader.Name.Equals("ClipboardPasteToFill")) isClipboardPasteToFill = true;
                            else if (reader.Name.Equals("InterfaceRenderer")) {
                                // An empty element removes the renderer. Otherwise the reader
                                // steps to the first child. Only a child named IInterfaceRenderer
                                // is deserialized, and an object that does not implement the
                                // interface is ignored, leaving the current renderer.
                                if (reader.IsEmptyElement) this.InterfaceRenderer = null;
                                else {
                                    // If that first child has another name, isFirstTime stays
                                    // true, so the next Read moves past it and the loop continues
                                    // with whatever follows.
                                    if (reader.Read()) {
                                        if (reader.Name.Equals("IInterfaceRenderer")) {
                                            object obj = Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(reader), typeof(FarPoint.Win.Spread.IInterfaceRenderer));
                                            if (obj is FarPoint.Win.Spread.IInterfaceRenderer) {
                                                this.InterfaceRenderer = (FarPoint.Win.Spread.IInterfaceRenderer)obj;
                                            }
                                            isFirstTime = false;
                                        }
                                    }
                                }
                            }
                            else if (reader.Name.Equals("DocumentProperties")) {
                                // The live reader is passed on. The loop then examines whatever
                                // node that call left the reader on, without reading first.
                                DeserializeDocumentProperties(reader);
                                isFirstTime = false;
                            }
                            else if (reader.Name.Equals("SelectionRenderer")) {
                                // Same pattern as InterfaceRenderer: empty clears it, a first
                                // child named ISelectionRenderer is deserialized, and a result of
                                // another type is ignored.
                                if (reader.IsEmptyElement) this.SelectionRenderer = null;
                                else {
                                    if (reader.Read()) {
                                        if (reader.Name.Equals("ISelectionRenderer")) {
                                            object obj = Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(reader), typeof(FarPoint.Win.Spread.ISelectionRenderer));
                                            if (obj is FarPoint.Win.Spread.ISelectionRenderer) {
                                                this.SelectionRenderer = (FarPoint.Win.Spread.ISelectionRenderer)obj;
                                            }
                                            isFirstTime = false;
                                        }
                                    }
                                }
                            }
                            else if (reader.Name.Equals("RowHeaderAutoWidthMax")) isRowHeaderAutoWidthMax = true;
                            else if (reader.Name.Equals("VisualStyles")) isVisualStyles = true;
                            else if (reader.Name.Equals("AllowColumnMove")) isAllowColumnMove = true;
                            else if (reader.Name.Equals("AllowRowMove")) isAllowRowMove = true;
                            else if (reader.Name.Equals("AllowScrollChaining")) isAllowScrollChaining = true;
                            else if (reader.Name.Equals("ShowDragBandOnMoving")) isShowDragBandOnMoving = true;
                            else if (reader.Name.Equals("AllowColumnMoveMultiple")) isAllowColumnMoveMultiple = true;
                            else if (reader.Name.Equals("AllowRowMoveMultiple")) isAllowRowMoveMultiple = true;
                            else if (reader.Name.Equals("AllowUndo")) isAllowUndo = true;
                            else if (reader.Name.Equals("AllowSheetMove")) isAllowSheetMove = true;
                            else if (reader.Name.Equals("GroupBarText")) isGroupBarText = true;
                            else if (reader.Name.Equals("TabStrip")) {
                                ((ISerializeSupport)this.tabStrip).Deserialize(Serializer.ExtractNode(reader));
                                // Deserialize on the tab strip works on the node returned by
                                // ExtractNode. The outer loop resumes on the reader's current node
                                // without an extra Read.
                                isFirstTime = false;
                            }
                            else if (reader.Name.Equals("FocusRenderer")) {
                                // Same pattern, with the child named IFocusRenderer and the result
                                // checked against IFocusIndicatorRenderer.
                                if (reader.IsEmptyElement) this.FocusRenderer = null;
                                else {
                                    if (reader.Read()) {
                                        if (reader.Name.Equals("IFocusRenderer")) {
                                            object obj = Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(reader), typeof(FarPoint.Win.Spread.IFocusIndicatorRenderer));
                                            if (obj is FarPoint.Win.Spread.IFocusIndicatorRenderer) {
                                                this.FocusRenderer = (FarPoint.Win.Spread.IFocusIndicatorRenderer)obj;
                                            }
                                            isFirstTime = false;
                                        }
                                    }
                                }
                            }
                            else if (reader.Name.Equals("CellNoteIndicatorRenderer")) {
                                // Same pattern, with the child named INoteIndicatorRenderer2 and a
                                // result of the same interface.
                                if (reader.IsEmptyElement) this.CellNoteIndicatorRenderer = null;
                                else {
                                    if (reader.Read()) {
                                        if (reader.Name.Equals("INoteIndicatorRenderer2")) {
                                            object obj = Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(reader), typeof(FarPoint.Win.Spread.INoteIndicatorRenderer2));
                                            if (obj is FarPoint.Win.Spread.INoteIndicatorRenderer2) {
                                                this.CellNoteIndicatorRenderer = (FarPoint.Win.Spread.INoteIndicatorRenderer2)obj;
                                            }
                                            isFirstTime = false;
                                        }
                                    }
                                }
                            }
                            else if (reader.Name.Equals("TabStripPlacement")) isTabStripPlacement = true;
                            else if (reader.Name.Equals("TabStripPolicy")) isTabStripPolicy = true;
                            else if (reader.Name.Equals("TabStripRatio")) isTabStripRatio = true;
                            else if (reader.Name.Equals("VerticalScrollBarPolicy")) isVerticalScrollBarPolicy = true;
                            else if (reader.Name.Equals("VerticalScrollBarWidth")) isVerticalScrollBarWidth = true;
                            else if (reader.Name.Equals("AllowCellContentFloat")) isAllowCellContentFloat = true;
                            else if (reader.Name.Equals("VerticalScrollBarSmallChange")) isVerticalScrollBarSmallChange = true;
                            else if (reader.Name.Equals("HorizontalScrollBarSmallChange")) isHorizontalScrollBarSmallChange = true;
                            else if (reader.Name.Equals("TextTipAppearance")) {
                                // The whole subtree is deserialized as a TipAppearance. A null
                                // result or another type leaves the spread view's
                                // TextTipAppearance unchanged.
                                object obj = Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(reader), typeof(FarPoint.Win.Spread.TipAppearance));
                                if (obj is FarPoint.Win.Spread.TipAppearance) {
                                    this.spreadView.TextTipAppearance = (FarPoint.Win.Spread.TipAppearance)obj;
                                }
                                isFirstTime = false;
                            }
                            else if (reader.Name.Equals("HorizontalScrollBar")) {
                                // Same pattern for the horizontal scroll bar object: only a
                                // SpreadHScrollBar result replaces the current one.
                                object obj = Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(reader), typeof(FarPoint.Win.Spread.SpreadHScrollBar));
                                if (obj is FarPoint.Win.Spread.SpreadHScrollBar) {
                                    this.spreadView.HorizontalScrollBar = (FarPoint.Win.Spread.SpreadHScrollBar)obj;
                                }
                                isFirstTime = false;
                            }
                            else if (reader.Name.Equals("VerticalScrollBar")) {
                                // Same pattern for the vertical scroll bar: only a
                                // SpreadVScrollBar result is assigned.
                                object obj = Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(reader), typeof(FarPoint.Win.Spread.SpreadVScrollBar));
                                if (obj is FarPoint.Win.Spread.SpreadVScrollBar) {
                                    this.spreadView.VerticalScrollBar = (FarPoint.Win.Spread.SpreadVScrollBar)obj;
                                }
                                isFirstTime = false;
                            }
                            else if (reader.Name.Equals("StatusBar")) {
                                // Only an FpStatusBar result replaces StatusBar2. Anything else
                                // keeps the current status bar.
                                object obj = Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(reader), typeof(FarPoint.Win.Spread.FpStatusBar));
                                if (obj is FarPoint.Win.Spread.FpStatusBar) {
                                    this.StatusBar2 = (FarPoint.Win.Spread.FpStatusBar)obj;
                                }
                                isFirstTime = false;
                            }
                            else if (reader.Name.Equals("focusCellColor")) {
                                // Steps into the element so that Import reads from its content. A
                                // new SchemeColor replaces DefaultSchemeColor before it is filled.
                                // The extra Read afterwards, together with isFirstTime set to
                                // false, makes the loop examine the node reached by that Read
                                // instead of reading past it.
                                reader.Read();
                                this.DefaultSchemeColor = new SchemeColor();
                                this.DefaultSchemeColor.Import(reader);
                                reader.Read();
                                isFirstTime = false;
                            }
                            else if (reader.Name.Equals("TitleInfo")) {
                                // Only a TitleInfo result replaces the spread view's title
                                // information.
                                object obj = Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(reader), typeof(FarPoint.Win.Spread.TitleInfo));
                                if (obj is FarPoint.Win.Spread.TitleInfo) {
                                    this.spreadView.TitleInfo = (FarPoint.Win.Spread.TitleInfo)obj;
                                }
                                isFirstTime = false;
                            }
                            else if (reader.Name.Equals("TextTipDelay")) isTextTipDelay = true;
                            else if (reader.Name.Equals("TextTipPolicy")) isTextTipPolicy = true;
                            else if (reader.Name.Equals("Tag")) {
                                // Deserialized as a plain object. A null result keeps the
                                // control's existing Tag instead of clearing it.
                                object o = Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(reader), typeof(object));
                                if (o != null) this.Tag = o;
                                isFirstTime = false;
                            }
                            else if (reader.Name.Equals("wbProtection")) {
                                // Protection data is read only outside design mode. In design mode
                                // the element is not consumed here, and the loop walks into its
                                // child nodes, whose names are matched against the setting list
                                // like any others.
                                if (!DesignMode)
                                {
                                    ReadProtectedStructure(reader);
                                }
                            }
                        } else {
                            // Outside RootWorkbook, only Sheets and its Sheet children are
                            // recognized. Every other element name is ignored.
                            if (reader.Name.Equals("Sheets")) isSheets = true;
                            else if (isSheets && reader.Name.Equals("Sheet")) {
                                // MoveToAttribute positions the reader on the attribute, and
                                // XmlConvert.ToInt32 reads its integer text.
                                if (reader.MoveToAttribute("index")) {
                                    sheetIndex = XmlConvert.ToInt32(reader.Value);
                                }
                                else {
                                    // Protection checks are resumed before leaving, so the suspend
                                    // made at the start is balanced even on this failure path.
                                    ResumeCheckProtectedStructure();
                                    return false;
                                }
                                // Counted before loading, so a sheet whose deserialization yields
                                // null still keeps its position from being removed after the loop.
                                index++;
                                // At design time, when a sheet already exists at this position,
                                // the same SheetView object is reset and reloaded in place instead
                                // of being replaced.
                                if (this.Site != null && this.Site.DesignMode
                                    && sheetIndex < this.Sheets.Count) {
                                    SheetView oSheetView = this.Sheets[sheetIndex];
                                    // InitializeBatching and TerminateBatching bracket the reset
                                    // and the reload on the sheet's workbook set.
                                    oSheetView.Worksheet.WorkbookSet.InitializeBatching();

                                    // clear sheet settings before apply serialized sheet settings.
                                    oSheetView.Reset(); 

                                    // Stored on the sheet before its own Deserialize runs. A Sheet
                                    // without saveVersion leaves serializedVersion as it was.
                                    if (reader.MoveToAttribute("saveVersion"))
                                    {
                                        oSheetView.serializedVersion = XmlConvert.ToInt32(reader.Value);
                                    }
                                    ((ISerializeSettings)oSheetView).Deserialize(Serializer.ExtractNode(reader));
                                    oSheetView.Worksheet.WorkbookSet.TerminateBatching();
                                }
                                else {
                                    // Runtime path, and design-time path for positions past the
                                    // current sheets. A fresh SheetView is put in place first and
                                    // then filled from the XML.
                                    SheetView tempView = null;
                                    // Raised only while the fresh sheet is created and placed. It
                                    // is lowered again before the sheet's content is deserialized.
                                    this._isWorkbookResetInProgress = true;
                                    // An existing position is replaced rather than reused, so
                                    // nothing from the old sheet carries over into the loaded one.
                                    if (sheetIndex < this.Sheets.Count)
                                    {
                                        FarPoint.Win.Spread.SheetView sheetView = this.Sheets[sheetIndex];
                                        // The collection is marked as loading only while the
                                        // fresh sheet is created and inserted, then restored even
                                        // if that throws.
                                        bool initializeSheetView = this.Sheets.isLoading;
                                        try
                                        {
                                            this.Sheets.isLoading = true;
                                            tempView = CreateSheetView();
                                            this.Sheets[sheetIndex] = tempView;
                                        }
                                        finally
                                        {
                                            this.Sheets.isLoading = initializeSheetView;
                                        }
                                        // The replaced sheet is disposed only when no spread view
                                        // still refers to it. Otherwise it is left alive for those
                                        // views.
                                        if (sheetView.SpreadViews.Count == 0)
                                        {
                                            sheetView.Dispose();
                                        }
                                    }
                                    else
                                    {
                                        // A position at or past the current count appends, so the
                                        // sheet lands at the end rather than at sheetIndex. With
                                        // two sheets and an index of 5, the new sheet becomes
                                        // position 2.
                                        tempView = CreateSheetView();
                                        this.Sheets.Add(tempView);
                                    }
                                    this._isWorkbookResetInProgress = false;
                                    // The fresh SheetView is passed in as the target, and loading
                                    // runs through its ISerializeSettings implementation. The
                                    // result replaces tempView. A null result skips the naming and
                                    // fill renderer steps.
                                    tempView = (FarPoint.Win.Spread.SheetView)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.SheetView), typeof(FarPoint.Win.Spread.ISerializeSettings), tempView);
                                    if (tempView != null) {
                                        if (this.Site != null && this.Site.DesignMode) {
                                            // At design time the sheet takes the stored name for
                                            // its position. When none is stored, renaming is
                                            // enabled instead.
                                            if (sheetIndex < this.sheetNames.Length)
                                            {
                                                tempView.sheetName = this.sheetNames[sheetIndex];
                                            }
                                            else
                                            {
                                                tempView.renameEnabled = true;
                                            }
                                        }
                                        // When the loaded sheet has an owner, the fill renderer of
                                        // that owner's root workbook has its parameters set.
                                        if (tempView.RalraNo != null) {
                                            tempView.RalraNo.GetRootWorkbook().fillRenderer.SetParameters();
                                        }
                                    }
                                }
                                // Both load paths consumed the Sheet subtree, so the next pass
                                // examines the current node without calling Read.
                                isFirstTime = false;
                            }
                        }
                        break;

                    // A Text node goes to the first raised flag in this chain. The chain order
                    // decides the winner if several are raised, and a Text node with no raised
                    // flag is ignored.
                    case XmlNodeType.Text:
                        if (isActiveSheetIndex) {
                            // Held in a local and applied after the loop, once the final number of
                            // sheets is known.
                            activeSheetIndex = XmlConvert.ToInt32(reader.Value);
                        }
                        else if (isAutoAdvance) {
#pragma warning disable BL0005
                            // XmlConvert.ToBoolean accepts only true, false, 1 and 0 in lower
                            // case. Lowering with the invariant culture first means text such as
                            // True becomes true and parses. Every boolean branch below uses the
                            // same conversion.
                            this.spreadView.AutoAdvance = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
#pragma warning restore BL0005
                        }
                        else if (isStatusBarVisible) {
                            // Set on the control itself, not on the spread view like most
                            // neighbouring settings.
                            this.StatusBarVisible = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else if (isAllowDragDrop) {
#pragma warning disable BL0005
                            this.spreadView.AllowDragDrop = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
#pragma warning restore BL0005
                        }
                        else if (isAllowDragFill) {
#pragma warning disable BL0005
                            this.spreadView.AllowDragFill = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
#pragma warning restore BL0005
                        }
                        else if (isEnableDragFillMenu) {
#pragma warning disable BL0005
                            this.spreadView.EnableDragFillMenu = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
#pragma warning restore BL0005
                        }
                        else if (isAllowUserFormulas) {
#pragma warning disable BL0005
                            this.spreadView.AllowUserFormulas = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
#pragma warning restore BL0005
                        }
                        else if (isAllowUserZoom) {
#pragma warning disable BL0005
                            this.spreadView.AllowUserZoom = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
#pragma warning restore BL0005
                        }
                        else if (isAutoClipboard) {
#pragma warning disable BL0005
                            this.spreadView.AutoClipboard = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
#pragma warning restore BL0005
                        }
                        else if (isAllowCellOverflow) {
#pragma warning disable BL0005
                            this.spreadView.AllowCellOverflow = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
#pragma warning restore BL0005
                        }
                        else if (isShowCellErrors) {
#pragma warning disable BL0005
                            this.spreadView.ShowCellErrors = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
#pragma warning restore BL0005
                        }
                        else if (isShowOutline) {
                            // Enum text is turned into a value by Serializer.DeserializeEnumValue
                            // for the named type and then cast to it.
                            this.spreadView.ShowOutline = (FarPoint.Win.Spread.RowCol)Serializer.DeserializeEnumValue(reader.Value, typeof(FarPoint.Win.Spread.RowCol));
                        }
                        else if (isShowRowErrors) {
#pragma warning disable BL0005
                            this.spreadView.ShowRowErrors = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
#pragma warning restore BL0005
                        }
                        else if (isCellSpanSelectionPolicy) {
                            this.spreadView.CellSpanSelectionPolicy = (FarPoint.Win.Spread.CellSpanSelectionPolicy)Serializer.DeserializeEnumValue(reader.Value, typeof(FarPoint.Win.Spread.CellSpanSelectionPolicy));
                        }
                        else if (isSuspendAnimations) {
#pragma warning disable BL0005
                            this.spreadView.SuspendAnimations = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
#pragma warning restore BL0005
                        }
                        else if (isAllowEditOverflow) {
#pragma warning disable BL0005
                            this.spreadView.AllowEditOverflow = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
#pragma warning restore BL0005
                        }
                        else if (isRangeDragFillMode) {
                            this.spreadView.RangeDragFillMode = (FarPoint.Win.Spread.DragFillMode)Serializer.DeserializeEnumValue(reader.Value, typeof(FarPoint.Win.Spread.DragFillMode));
                        }
                        else if (isFocusCellMode) {
                            // The FocusCellMode element is applied to the control's CellFocusMode.
                            this.CellFocusMode = (FarPoint.Win.Spread.FocusCellMode)Serializer.DeserializeEnumValue(reader.Value, typeof(FarPoint.Win.Spread.FocusCellMode));
                        }
                        else if (isDragFillDataOnly) {
#pragma warning disable BL0005
                            this.spreadView.DragFillDataOnly = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
#pragma warning restore BL0005
                        }
                        else if (isCustomFillSeriesList && isSeriesList) {
                            // Each SeriesList text is one comma-separated list. For example,
                            // "A,B,C" becomes three items added together as one list.
                            string[] series = reader.Value.Split(',');
                            // The length check stops an empty text from adding a list that holds
                            // one empty item.
                            if (reader.Value.Length > 0 && series.Length > 0) {
                                this.spreadView.CustomFillSeriesList.AddList(series);
                            }
                        }
                        else if (isAllowEditorReservedLocations) {
#pragma warning disable BL0005
                            this.spreadView.AllowEditorReservedLocations = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
#pragma warning restore BL0005
                        }
                        else if (isAllowRowMoveDataAllowAddNew) {
#pragma warning disable BL0005
                            this.spreadView.AllowRowMoveDataAllowAddNew = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
#pragma warning restore BL0005
                        }
                        else if (isBackColor) {
#pragma warning disable BL0005
                            // The color text is converted by Serializer.DeserializeColorValue and
                            // applied to the control's own BackColor.
                            this.BackColor = Serializer.DeserializeColorValue(reader.Value);
#pragma warning restore BL0005
                        }
                        else if (isBackgroundImage) {
#pragma warning disable BL0005
                            this.BackgroundImage = Serializer.DeserializeImage(reader.Value);
#pragma warning restore BL0005
                            // Remembered so that the end-tag branch can tell whether this element
                            // produced an image.
                            img2 = this.BackgroundImage;
                        }
                        else if (isBackgroundImageLayout) {
                            // Layout is applied to the control itself and does not depend on
                            // whether an image was loaded.
                            this.BackgroundImageLayout = (System.Windows.Forms.ImageLayout)Serializer.DeserializeEnumValue(reader.Value, typeof(System.Windows.Forms.ImageLayout));
                        }
                        else if (isBorderCollapse) {
                            this.BorderCollapse = (FarPoint.Win.Spread.BorderCollapse)Serializer.DeserializeEnumValue(reader.Value, typeof(FarPoint.Win.Spread.BorderCollapse));
                        }
                        else if (isScrollTipPolicy) {
                            this.spreadView.ScrollTipPolicy = (FarPoint.Win.Spread.ScrollTipPolicy)Serializer.DeserializeEnumValue(reader.Value, typeof(FarPoint.Win.Spread.ScrollTipPolicy));
                        }
                        else if (isScrollBarTrackPolicy) {
                            this.spreadView.ScrollBarTrackPolicy = (FarPoint.Win.Spread.ScrollBarTrackPolicy)Serializer.DeserializeEnumValue(reader.Value, typeof(FarPoint.Win.Spread.ScrollBarTrackPolicy));
                        }
                        else if (isScrollBarShowMax) {
#pragma warning disable BL0005
                            this.spreadView.ScrollBarShowMax = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
#pragma warning restore BL0005
                        }
                        else if (isScrollBarMaxAlign) {
#pragma warning disable BL0005
                            this.spreadView.ScrollBarMaxAlign = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
#pragma warning restore BL0005
                        }
                        else if (isRightToLeft) {
                            // The value is assigned only when it differs from the current
                            // RightToLeft, so an unchanged direction does not go through the
                            // setter.
                            RightToLeft savedRTL = (System.Windows.Forms.RightToLeft)Serializer.DeserializeEnumValue(reader.Value, typeof(System.Windows.Forms.RightToLeft));
                            if (savedRTL != RightToLeft) {
#pragma warning disable WFO5001
                                this.RightToLeft = savedRTL;
#pragma warning restore WFO5001
                            }
                        }
                        else if (isTabStripInsertTab) {
#pragma warning disable BL0005
                            this.spreadView.TabStripInsertTab = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
#pragma warning restore BL0005
                        }
                        else if (isUseOptimizedSelectionForTouch) {
                            // The UseOptimizedSelectionForTouch value is stored in
                            // selectionEnabled.
                            this.selectionEnabled = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else if (isTouchSelectionGripperThickness) {
                            // XmlConvert.ToInt32 accepts only integer text such as 3. Text like
                            // 3.5 raises FormatException.
                            this.cellPadding = XmlConvert.ToInt32(reader.Value);
                        }
                        else if (isTouchSelectionGripperLineColor) {
                            // The line color and the back color below are both converted through
                            // Serializer.DeserializeColorValue.
                            this.gridColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        else if (isTouchSelectionGripperBackColor) {
                            this.gripperBackColorValue = Serializer.DeserializeColorValue(reader.Value);
                        }
                        else if (isTapToAddSelection) {
                            this.showHorizGrid = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else if (isShowGrippersInEditingStatus) {
                            this.showGrippersFlag = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else if (isAutoScrollWhenKeyboardShowing) {
                            this.allowZoom = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else if (isResizeZeroIndicator) {
                            // The ResizeZeroIndicator enum is stored in resizeIndicatorValue.
                            this.resizeIndicatorValue = (FarPoint.Win.Spread.ResizeZeroIndicator)Serializer.DeserializeEnumValue(reader.Value, typeof(FarPoint.Win.Spread.ResizeZeroIndicator));
                        }
                        else if (isInputScope) {
                            this.inputScope = (FarPoint.Win.InputScopeNameValue)Serializer.DeserializeEnumValue(reader.Value, typeof(FarPoint.Win.InputScopeNameValue));
                        }
                        else if (isPanningMode) {
                            this.panningMode = (SpreadPanningMode)Serializer.DeserializeEnumValue(reader.Value, typeof(SpreadPanningMode));
                        }
                        else if (isBoundaryFeedbackMode) {
                            this.boundaryMode = (BoundaryFeedbackMode)Serializer.DeserializeEnumValue(reader.Value, typeof(BoundaryFeedbackMode));
                        }
                        else if (isAllowUserToTouchZoom) {
                            this.touchFeedback = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else if (isPaintSelectionBorder) {
                            this.allowResizing = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else if (isPaintSelectionHeader) {
                            this.allowMoving = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else if (isPaintActiveCellInSelection) {
                            this.activeCellPaintFlag = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else if (isVerticalScrollbarMode) {
                            this.spreadView.VerticalScrollbarMode = (VerticalScrollMode)Serializer.DeserializeEnumValue(reader.Value, typeof(VerticalScrollMode));
                        }
                        else if (isHorizontalScrollbarMode) {
                            this.spreadView.HorizontalScrollbarMode = (HorizontalScrollMode)Serializer.DeserializeEnumValue(reader.Value, typeof(HorizontalScrollMode));
                        }
                        else if (isTouchZoomSnapDistance) {
                            // XmlConvert.ToSingle reads the invariant XML number form, so text
                            // such as 1.5 parses the same whatever the current culture.
                            this.snapDistanceValue = XmlConvert.ToSingle(reader.Value);
                        }
                        else if (isHeaderIndicatorPositionAdjusting) {
                            this.headerAdjustValue = XmlConvert.ToInt32(reader.Value);
                        }
                        else if (isTouchZoomSnapPoints && isTouchZoomSnapPoint) {
                            // The list is created on first use. Each TouchZoomSnapPoint text is
                            // appended in document order, so three points give three entries.
                            if (this.columnWidths == null) {
                                this.columnWidths = new List<float>();
                            }
                            this.columnWidths.Add(XmlConvert.ToSingle(reader.Value));
                        }
                        else if (isTouchDropDownScale) {
                            // The drop-down scale is a float read in the invariant XML form.
                            this.scaleFactor = XmlConvert.ToSingle(reader.Value);
                        }
                        else if (isRowHeaderAutoWidthMax) {
                            this.ScrollOffset = XmlConvert.ToInt32(reader.Value);
                        }
                        else if (isClipboardPasteToFill) {
                            this.spreadView.ClipboardPasteToFill = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else if (isClipboardOptions) {
                            this.spreadView.ClipboardOptions = (FarPoint.Win.Spread.ClipboardOptions)Serializer.DeserializeEnumValue(reader.Value, typeof(FarPoint.Win.Spread.ClipboardOptions));
                        }
                        else if (isAutofitColumnOptions) {
                            this.spreadView.AutoFitColumnOptions = (FarPoint.Win.Spread.PreferredSizeColumnOptions)Serializer.DeserializeEnumValue(reader.Value, typeof(FarPoint.Win.Spread.PreferredSizeColumnOptions));
                        }
                        else if (isAutofitRowOptions) {
                            this.spreadView.AutoFitRowOptions = (FarPoint.Win.Spread.PreferredSizeRowOptions)Serializer.DeserializeEnumValue(reader.Value, typeof(FarPoint.Win.Spread.PreferredSizeRowOptions));
                        }
                        else if (isButtonDrawMode) {
                            this.spreadView.ButtonDrawMode = (FarPoint.Win.Spread.ButtonDrawModes)Serializer.DeserializeEnumValue(reader.Value, typeof(FarPoint.Win.Spread.ButtonDrawModes));
                        }
                        else if (isCellNoteIndicatorVisible) {
#pragma warning disable BL0005
                            this.spreadView.CellNoteIndicatorVisible = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
#pragma warning restore BL0005
                        }
                        else if (isBorderStyle) {
                            this.BorderStyle = (System.Windows.Forms.BorderStyle)Serializer.DeserializeEnumValue(reader.Value, typeof(System.Windows.Forms.BorderStyle));
                        }
                        else if (isGroupBarText) {
                            // The raw text is used as is, with no trimming or conversion.
                            this.GroupBarText = reader.Value;
                        }
                        else if (isColumnSplitBoxAlignment) {
                            this.spreadView.ColumnSplitBoxAlignment = (FarPoint.Win.Spread.SplitBoxAlignment)Serializer.DeserializeEnumValue(reader.Value, typeof(FarPoint.Win.Spread.SplitBoxAlignment));
                        }
                        else if (isImeMode) {
                            // ImeMode is applied to the control itself, as are AutoImeMode and
                            // ImeSentenceMode below.
                            this.ImeMode = (System.Windows.Forms.ImeMode)Serializer.DeserializeEnumValue(reader.Value, typeof(System.Windows.Forms.ImeMode)); ;
                        }
                        else if (isAutoImeMode) {
#pragma warning disable WFO5001
                            this.AutoImeMode = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
#pragma warning restore WFO5001
                        }
                        else if (isImeSentenceMode) {
                            this.ImeSentenceMode = (FarPoint.Win.ImeSentenceMode)Serializer.DeserializeEnumValue(reader.Value, typeof(FarPoint.Win.ImeSentenceMode));
                        }
                        else if (isSpreadScaleMode) {
                            this.spreadView.SpreadScaleMode = (ScaleMode)Serializer.DeserializeEnumValue(reader.Value, typeof(ScaleMode));
                        }
                        else if (isColumnSplitBoxPolicy) {
                            this.spreadView.ColumnSplitBoxPolicy = (FarPoint.Win.Spread.SplitBoxPolicy)Serializer.DeserializeEnumValue(reader.Value, typeof(FarPoint.Win.Spread.SplitBoxPolicy));
                        }
                        else if (isEditModePermanent) {
#pragma warning disable BL0005
                            this.spreadView.EditModePermanent = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
#pragma warning restore BL0005
                        }
                        else if (isEditModeReplace) {
#pragma warning disable BL0005
                            this.spreadView.EditModeReplace = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
#pragma warning restore BL0005
                        }
                        else if (isHorizontalScrollBarHeight) {
                            // The horizontal bar height is set through a property of the control,
                            // while the horizontal policy below goes to the spread view.
                            this.HorizontalScrollBarHeight = XmlConvert.ToInt32(reader.Value);
                        }
                        else if (isHorizontalScrollBarPolicy) {
                            this.spreadView.HorizontalScrollBarPolicy = (ScrollBarPolicy)Serializer.DeserializeEnumValue(reader.Value, typeof(ScrollBarPolicy));
                        }
                        else if (isLeftTab) {
                            // Held in a local and applied only after the loop, when it can be
                            // checked against the final sheet count.
                            leftTab = XmlConvert.ToInt32(reader.Value);
                        }
                        else if (isMoveActiveOnFocus) {
#pragma warning disable BL0005
                            this.spreadView.MoveActiveOnFocus = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
#pragma warning restore BL0005
                        }
                        else if (isRetainSelectionBlock) {
#pragma warning disable BL0005
                            this.spreadView.RetainSelectionBlock = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
#pragma warning restore BL0005
                        }
                        else if (isRowSplitBoxAlignment) {
                            this.spreadView.RowSplitBoxAlignment = (FarPoint.Win.Spread.SplitBoxAlignment)Serializer.DeserializeEnumValue(reader.Value, typeof(FarPoint.Win.Spread.SplitBoxAlignment));
                        }
                        else if (isRowSplitBoxPolicy) {
                            this.spreadView.RowSplitBoxPolicy = (FarPoint.Win.Spread.SplitBoxPolicy)Serializer.DeserializeEnumValue(reader.Value, typeof(FarPoint.Win.Spread.SplitBoxPolicy));
                        }
                        else if (isSelectionBlockOptions) {
                            this.spreadView.SelectionBlockOptions = (FarPoint.Win.Spread.SelectionBlockOptions)Serializer.DeserializeEnumValue(reader.Value, typeof(FarPoint.Win.Spread.SelectionBlockOptions));
                        }
                        else if (isSheetCount) {
                            // Assigned as soon as it is read, so its effect comes before any Sheet
                            // element that follows later in the XML.
                            this.SheetCount = XmlConvert.ToInt32(reader.Value);
                        }
                        else if (isVisualStyles) {
                            this.spreadView.VisualStyles = (FarPoint.Win.VisualStyles)Serializer.DeserializeEnumValue(reader.Value, typeof(FarPoint.Win.VisualStyles));
                        }
                        else if (isAllowColumnMove) {
                            this.AllowColumnMove = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else if (isAllowRowMove) {
                            this.AllowRowMove = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else if (isAllowScrollChaining) {
                            this.AllowScrollChaining = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else if (isShowDragBandOnMoving) {
                            this.ShowDragBandOnMoving = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else if (isAllowColumnMoveMultiple) {
                            this.AllowColumnMoveMultiple = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else if (isAllowRowMoveMultiple) {
                            this.AllowRowMoveMultiple = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else if (isAllowUndo) {
                            this.AllowUndo = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else if (isAllowSheetMove) {
                            this.AllowSheetMove = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else if (isTabStripPlacement) {
                            this.spreadView.TabStripPlacement = (FarPoint.Win.Spread.TabStripPlacement)Serializer.DeserializeEnumValue(reader.Value, typeof(FarPoint.Win.Spread.TabStripPlacement));
                        }
                        else if (isTabStripPolicy) {
                            this.spreadView.TabStripPolicy = (FarPoint.Win.Spread.TabStripPolicy)Serializer.DeserializeEnumValue(reader.Value, typeof(FarPoint.Win.Spread.TabStripPolicy));
                        }
                        else if (isTabStripRatio) {
                            // Read as a double so that both fractional and percentage forms can be
                            // handled.
                            double dValue = XmlConvert.ToDouble(reader.Value);
                            // Values of 1 or less are taken as a fraction and larger values as a
                            // percentage: 0.6 stays 0.6, and 60 becomes 0.6.
                            this.Workbook.SheetTabRatio = ((dValue <= 1) ? dValue : (dValue / 100));
                        }
                        else if (isVerticalScrollBarPolicy) {
                            this.spreadView.VerticalScrollBarPolicy = (ScrollBarPolicy)Serializer.DeserializeEnumValue(reader.Value, typeof(ScrollBarPolicy));
                        }
                        else if (isVerticalScrollBarWidth) {
                            // The vertical bar width, like the small-change values below, is an
                            // integer set on the control.
                            this.VerticalScrollBarWidth = XmlConvert.ToInt32(reader.Value);
                        }
                        else if (isAllowCellContentFloat) {
                            this.AllowCellContentFloat = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else if (isVerticalScrollBarSmallChange) {
                            this.VerticalScrollBarSmallChange = XmlConvert.ToInt32(reader.Value);
                        }
                        else if (isHorizontalScrollBarSmallChange) {
                            this.HorizontalScrollBarSmallChange = XmlConvert.ToInt32(reader.Value);
                        }
                        else if (isTextTipDelay) {
                            this.TextTipDelay = XmlConvert.ToInt32(reader.Value);
                        }
                        else if (isTextTipPolicy) {
                            // The TextTipPolicy enum completes the chain. Text arriving under any
                            // other flag falls through with no effect.
                            this.TextTipPolicy = (FarPoint.Win.Spread.TextTipPolicy)Serializer.DeserializeEnumValue(reader.Value, typeof(FarPoint.Win.Spread.TextTipPolicy));
                        }
                        break;
                        
                    // Each end tag lowers only its own flag, and only when it is raised. Where
                    // names nest, the inner one is tested first: SeriesList before
                    // CustomFillSeriesList, and TouchZoomSnapPoint before TouchZoomSnapPoints.
                    case XmlNodeType.EndElement:
                        if (isRootWorkbook && reader.Name.Equals("RootWorkbook")) {
                            // From here on, element names are matched only against Sheets and
                            // Sheet.
                            isRootWorkbook = false;
                        }
                        else if (isActiveSheetIndex && reader.Name.Equals("ActiveSheetIndex")) {
                            isActiveSheetIndex = false;
                        }
                        else if (isAutoAdvance && reader.Name.Equals("AutoAdvance")) {
                            isAutoAdvance = false;
                        }
                        else if (isStatusBarVisible && reader.Name.Equals("StatusBarVisible")) {
                            isStatusBarVisible = false;
                        }
                        else if (isAllowDragDrop && reader.Name.Equals("AllowDragDrop")) {
                            isAllowDragDrop = false;
                        }
                        else if (isAllowDragFill && reader.Name.Equals("AllowDragFill")) {
                            isAllowDragFill = false;
                        }
                        else if (isEnableDragFillMenu && reader.Name.Equals("EnableDragFillMenu")) {
                            isEnableDragFillMenu = false;
                        }
                        else if (isAllowUserFormulas && reader.Name.Equals("AllowUserFormulas")) {
                            isAllowUserFormulas = false;
                        }
                        else if (isAllowUserZoom && reader.Name.Equals("AllowUserZoom")) {
                            isAllowUserZoom = false;
                        }
                        else if (isAutoClipboard && reader.Name.Equals("AutoClipboard")) {
                            isAutoClipboard = false;
                        }
                        else if (isAllowCellOverflow && reader.Name.Equals("AllowCellOverflow")) {
                            isAllowCellOverflow = false;
                        }
                        else if (isAllowEditOverflow && reader.Name.Equals("AllowEditOverflow")) {
                            isAllowEditOverflow = false;
                        }
                        else if (isRangeDragFillMode && reader.Name.Equals("RangeDragFillMode")) {
                            isRangeDragFillMode = false;
                        }
                        else if (isFocusCellMode && reader.Name.Equals("FocusCellMode")) {
                            isFocusCellMode = false;
                        }
                        else if (isCustomFillSeriesList && isSeriesList && reader.Name.Equals("SeriesList")) {
                            // Lowered while the container flag stays up, so a following SeriesList
                            // inside the same container is read as another list.
                            isSeriesList = false;
                        }
                        else if (isCustomFillSeriesList && reader.Name.Equals("CustomFillSeriesList")) {
                            // After this, a SeriesList element no longer raises isSeriesList.
                            isCustomFillSeriesList = false;
                        }
                        else if (isDragFillDataOnly && reader.Name.Equals("DragFillDataOnly")) {
                            isDragFillDataOnly = false;
                        }
                        else if (isShowCellErrors && reader.Name.Equals("ShowCellErrors")) {
                            isShowCellErrors = false;
                        }
                        else if (isShowOutline && reader.Name.Equals("ShowOutline")) {
                            isShowOutline = false;
                        }
                        else if (isShowRowErrors && reader.Name.Equals("ShowRowErrors")) {
                            isShowRowErrors = false;
                        }
                        else if (isCellSpanSelectionPolicy && reader.Name.Equals("CellSpanSelectionPolicy")) {
                            isCellSpanSelectionPolicy = false;
                        }
                        else if (isAllowEditorReservedLocations && reader.Name.Equals("AllowEditorReservedLocations")) {
                            isAllowEditorReservedLocations = false;
                        }
                        else if (isAllowRowMoveDataAllowAddNew && reader.Name.Equals("AllowRowMoveDataAllowAddNew")) {
                            isAllowRowMoveDataAllowAddNew = false;
                        }
                        else if (isBackColor && reader.Name.Equals("BackColor")) {
                            isBackColor = false;
                        }
                        else if (isBackgroundImage && reader.Name.Equals("BackgroundImage")) {
                            // Closing the element decides the final image. If no Text node
                            // produced one, img2 is still null and the background image is
                            // cleared.
                            isBackgroundImage = false;
                            if (img2 == null) this.BackgroundImage = null;
                        }
                        else if (isBackgroundImageLayout && reader.Name.Equals("BackgroundImageLayout")) {
                            isBackgroundImageLayout = false;
                        }
                        else if (isBorderCollapse && reader.Name.Equals("BorderCollapse")) {
                            isBorderCollapse = false;
                        }
                        else if (isScrollTipPolicy && reader.Name.Equals("ScrollTipPolicy")) {
                            isScrollTipPolicy = false;
                        }
                        else if (isScrollBarTrackPolicy && reader.Name.Equals("ScrollBarTrackPolicy")) {
                            isScrollBarTrackPolicy = false;
                        }
                        else if (isScrollBarShowMax && reader.Name.Equals("ScrollBarShowMax")) {
                            isScrollBarShowMax = false;
                        }
                        else if (isScrollBarMaxAlign && reader.Name.Equals("ScrollBarMaxAlign")) {
                            isScrollBarMaxAlign = false;
                        }
                        else if (isBorderStyle && reader.Name.Equals("BorderStyle")) {
                            isBorderStyle = false;
                        }
                        else if (isRightToLeft && reader.Name.Equals("RightToLeft")) {
                            isRightToLeft = false;
                        }
                        else if (isTabStripInsertTab && reader.Name.Equals("TabStripInsertTab")) {
                            isTabStripInsertTab = false;
                        }
                        else if (isUseOptimizedSelectionForTouch && reader.Name.Equals("UseOptimizedSelectionForTouch")) {
                            isUseOptimizedSelectionForTouch = false;
                        }
                        else if (isTouchSelectionGripperThickness && reader.Name.Equals("TouchSelectionGripperThickness")) {
                            isTouchSelectionGripperThickness = false;
                        }
                        else if (isTouchSelectionGripperLineColor && reader.Name.Equals("TouchSelectionGripperLineColor")) {
                            isTouchSelectionGripperLineColor = false;
                        }
                        else if (isTouchSelectionGripperBackColor && reader.Name.Equals("TouchSelectionGripperBackColor")) {
                            isTouchSelectionGripperBackColor = false;
                        }
                        else if (isTapToAddSelection && reader.Name.Equals("TapToAddSelection")) {
                            isTapToAddSelection = false;
                        }
                        else if (isShowGrippersInEditingStatus && reader.Name.Equals("ShowGrippersInEditingStatus")) {
                            isShowGrippersInEditingStatus = false;
                        }
                        else if (isAutoScrollWhenKeyboardShowing && reader.Name.Equals("AutoScrollWhenKeyboardShowing")) {
                            isAutoScrollWhenKeyboardShowing = false;
                        }
                        else if (isResizeZeroIndicator && reader.Name.Equals("ResizeZeroIndicator")) {
                            isResizeZeroIndicator = false;
                        }
                        else if (isInputScope && reader.Name.Equals("InputScope")) {
                            isInputScope = false;
                        }
                        else if (isPanningMode && reader.Name.Equals("PanningMode")) {
                            isPanningMode = false;
                        }
                        else if (isBoundaryFeedbackMode && reader.Name.Equals("BoundaryFeedbackMode")) {
                            isBoundaryFeedbackMode = false;
                        }
                        else if (isAllowUserToTouchZoom && reader.Name.Equals("AllowUserToTouchZoom")) {
                            isAllowUserToTouchZoom = false;
                        }
                        else if (isPaintSelectionBorder && reader.Name.Equals("PaintSelectionBorder")) {
                            isPaintSelectionBorder = false;
                        }
                        else if (isPaintSelectionHeader && reader.Name.Equals("PaintSelectionHeader")) {
                            isPaintSelectionHeader = false;
                        }
                        else if (isPaintActiveCellInSelection && reader.Name.Equals("PaintActiveCellInSelection")) {
                            isPaintActiveCellInSelection = false;
                        }
                        else if (isVerticalScrollbarMode && reader.Name.Equals("VerticalScrollbarMode")) {
                            isVerticalScrollbarMode = false;
                        }
                        else if (isHorizontalScrollbarMode && reader.Name.Equals("HorizontalScrollbarMode")) {
                            isHorizontalScrollbarMode = false;
                        }
                        else if (isTouchZoomSnapDistance && reader.Name.Equals("TouchZoomSnapDistance")) {
                            isTouchZoomSnapDistance = false;
                        }
                        else if (isHeaderIndicatorPositionAdjusting && reader.Name.Equals("HeaderIndicatorPositionAdjusting")) {
                            isHeaderIndicatorPositionAdjusting = false;
                        }
                        else if (isTouchZoomSnapPoints && isTouchZoomSnapPoint && reader.Name.Equals("TouchZoomSnapPoint")) {
                            // Lowered on each point's end tag, so the next TouchZoomSnapPoint
                            // raises it again and appends its own value.
                            isTouchZoomSnapPoint = false;
                        }
                        else if (isTouchZoomSnapPoints && reader.Name.Equals("TouchZoomSnapPoints")) {
                            // After this, TouchZoomSnapPoint elements no longer add to the list.
                            isTouchZoomSnapPoints = false;
                        }
                        else if (isTouchDropDownScale && reader.Name.Equals("TouchDropDownScale")) {
                            isTouchDropDownScale = false;
                        }
                        else if (isRowHeaderAutoWidthMax && reader.Name.Equals("RowHeaderAutoWidthMax")) {
                            isRowHeaderAutoWidthMax = false;
                        }
                        else if (isClipboardPasteToFill && reader.Name.Equals("ClipboardPasteToFill")) {
                            isClipboardPasteToFill = false;
                        }
                        else if (isButtonDrawMode && reader.Name.Equals("ButtonDrawMode")) {
                            isButtonDrawMode = false;
                        }
                        else if (isGroupBarText && reader.Name.Equals("GroupBarText")) {
                            isGroupBarText = false;
                        }
                        else if (isClipboardOptions && reader.Name.Equals("ClipboardOptions")) {
                            isClipboardOptions = false;
                        }
                        else if (isAutofitColumnOptions && reader.Name.Equals("AutofitColumnOptions")) {
                            isAutofitColumnOptions = false;
                        }
                        else if (isAutofitRowOptions && reader.Name.Equals("AutofitRowOptions")) {
                            isAutofitRowOptions = false;
                        }
                        else if (isCellNoteIndicatorVisible && reader.Name.Equals("CellNoteIndicatorVisible")) {
                            isCellNoteIndicatorVisible = false;
                        }
                        else if (isColumnSplitBoxAlignment && reader.Name.Equals("ColumnSplitBoxAlignment")) {
                            isColumnSplitBoxAlignment = false;
                        }
                        else if (isImeMode && reader.Name.Equals("ImeMode")) {
                            isImeMode = false;
                        }
                        else if (isAutoImeMode && reader.Name.Equals("AutoImeMode")) {
                            isAutoImeMode = false;
                        }
                        else if (isImeSentenceMode && reader.Name.Equals("ImeSentenceMode")) {
                            isImeSentenceMode = false;
                        }
                        else if (isSpreadScaleMode && reader.Name.Equals("SpreadScaleMode")) {
                            isSpreadScaleMode = false;
                        }
                        else if (isColumnSplitBoxPolicy && reader.Name.Equals("ColumnSplitBoxPolicy")) {
                            isColumnSplitBoxPolicy = false;
                        }
                        else if (isEditModePermanent && reader.Name.Equals("EditModePermanent")) {
                            isEditModePermanent = false;
                        }
                        else if (isEditModeReplace && reader.Name.Equals("EditModeReplace")) {
                            isEditModeReplace = false;
                        }
                        else if (isHorizontalScrollBarHeight && reader.Name.Equals("HorizontalScrollBarHeight")) {
                            isHorizontalScrollBarHeight = false;
                        }
                        else if (isHorizontalScrollBarPolicy && reader.Name.Equals("HorizontalScrollBarPolicy")) {
                            isHorizontalScrollBarPolicy = false;
                        }
                        else if (isLeftTab && reader.Name.Equals("LeftTab")) {
                            isLeftTab = false;
                        }
                        else if (isMoveActiveOnFocus && reader.Name.Equals("MoveActiveOnFocus")) {
                            isMoveActiveOnFocus = false;
                        }
                        else if (isRetainSelectionBlock && reader.Name.Equals("RetainSelectionBlock")) {
                            isRetainSelectionBlock = false;
                        }
                        else if (isRowSplitBoxAlignment && reader.Name.Equals("RowSplitBoxAlignment")) {
                            isRowSplitBoxAlignment = false;
                        }
                        else if (isRowSplitBoxPolicy && reader.Name.Equals("RowSplitBoxPolicy")) {
                            isRowSplitBoxPolicy = false;
                        }
                        else if (isSelectionBlockOptions && reader.Name.Equals("SelectionBlockOptions")) {
                            isSelectionBlockOptions = false;
                        }
                        else if (isSheetCount && reader.Name.Equals("SheetCount")) {
                            isSheetCount = false;
                        }
                        else if (isTabStripPlacement && reader.Name.Equals("TabStripPlacement")) {
                            isTabStripPlacement = false;
                        }
                        else if (isTabStripPolicy && reader.Name.Equals("TabStripPolicy")) {
                            isTabStripPolicy = false;
                        }
                        else if (isTabStripRatio && reader.Name.Equals("TabStripRatio")) {
                            isTabStripRatio = false;
                        }
                        else if (isVerticalScrollBarPolicy && reader.Name.Equals("VerticalScrollBarPolicy")) {
                            isVerticalScrollBarPolicy = false;
                        }
                        else if (isAllowCellContentFloat && reader.Name.Equals("AllowCellContentFloat")) {
                            isAllowCellContentFloat = false;
                        }
                        else if (isVerticalScrollBarWidth && reader.Name.Equals("VerticalScrollBarWidth")) {
                            isVerticalScrollBarWidth = false;
                        }
                        else if (isVerticalScrollBarSmallChange && reader.Name.Equals("VerticalScrollBarSmallChange")) {
                            isVerticalScrollBarSmallChange = false;
                        }
                        else if (isHorizontalScrollBarSmallChange && reader.Name.Equals("HorizontalScrollBarSmallChange")) {
                            isHorizontalScrollBarSmallChange = false;
                        }
                        else if (isTextTipDelay && reader.Name.Equals("TextTipDelay")) {
                            isTextTipDelay = false;
                        }
                        else if (isTextTipPolicy && reader.Name.Equals("TextTipPolicy")) {
                            isTextTipPolicy = false;
                        }
                        else if (isVisualStyles && reader.Name.Equals("VisualStyles")) {
                            isVisualStyles = false;
                        }
                        else if (isAllowColumnMove && reader.Name.Equals("AllowColumnMove")) {
                            isAllowColumnMove = false;
                        }
                        else if (isAllowRowMove && reader.Name.Equals("AllowRowMove")) {
                            isAllowRowMove = false;
                        }
                        else if (isAllowScrollChaining && reader.Name.Equals("AllowScrollChaining")) {
                            isAllowScrollChaining = false;
                        }
                        else if (isShowDragBandOnMoving && reader.Name.Equals("ShowDragBandOnMoving")) {
                            isShowDragBandOnMoving = false;
                        }
                        else if (isAllowColumnMoveMultiple && reader.Name.Equals("AllowColumnMoveMultiple")) {
                            isAllowColumnMoveMultiple = false;
                        }
                        else if (isAllowRowMoveMultiple && reader.Name.Equals("AllowRowMoveMultiple")) {
                            isAllowRowMoveMultiple = false;
                        }
                        else if (isSuspendAnimations && reader.Name.Equals("SuspendAnimations")) {
                            isSuspendAnimations = false;
                        }
                        else if (isAllowUndo && reader.Name.Equals("AllowUndo")) {
                            isAllowUndo = false;
                        }
                        else if (isAllowSheetMove && reader.Name.Equals("AllowSheetMove")) {
                            isAllowSheetMove = false;
                        }
                        // Nodes of types other than the three handled above drop out of the switch
                        // and are passed over by the next Read.
                        break;
                }
            }
            // Sheets past the number of Sheet elements read are removed. With five sheets and
            // three Sheet elements, positions 4 and 3 go, in that order.
            if (this.Sheets.Count > index) {
                // Removing from the end keeps the lower positions stable while the loop runs.
                for (int i = this.Sheets.Count - 1; i >= index; i--) {
                    this.Sheets.RemoveAt(i);
                }
            }
            // Out-of-range or missing values keep whatever active sheet the loading left in place.
            if (activeSheetIndex >= 0 && activeSheetIndex < this.Sheets.Count) {
                // Forces activeSheet away from the target index before ActiveSheetIndex is
                // assigned below.
                if (this.spreadView.activeSheet == activeSheetIndex) {
                    // reset saved contextInfo.
                    this.spreadView.activeSheet = -1;
                }
                this.spreadView.ActiveSheetIndex = activeSheetIndex;
            }
            // A negative value or one past the last sheet leaves LeftTab unchanged.
            if (leftTab >= 0 && leftTab < this.Sheets.Count) {
                this.spreadView.LeftTab = leftTab;
            }

            // Balances the suspend made at the start. Protection structure checks come back only
            // after all sheets, the active sheet and the left tab are in place.
            ResumeCheckProtectedStructure();
            return true;
        }

#endregion
    }
}
