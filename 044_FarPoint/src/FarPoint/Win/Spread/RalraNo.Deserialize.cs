/*
 * Restores the control's workbook-level settings and its sheets from XML by walking an
 * XmlNodeReader one node at a time. Inside RootWorkbook, an element name raises one of many local
 * flags. The Text node that follows is parsed into the property that flag selects, and the
 * matching end tag lowers the flag again. Larger children such as renderers, scroll bars, input
 * maps and the tab strip are passed as a subtree to Serializer or to their own Deserialize. Each
 * Sheet element under Sheets resets, replaces or appends a SheetView at its index. After the
 * stream ends, sheets beyond the loaded count are removed and the buffered active sheet and left
 * tab are applied.
 */
using FarPoint.Win.Spread.DrawingSpace;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using FarPoint.Win.Touch;
using System.Xml;
namespace FarPoint.Win.Spread
{
	#region RalraNo

	public partial class RalraNo: Control
						, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2
						, IInternalCommunication, System.ComponentModel.ISupportInitialize
						, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing
						, IWindowlessChildSupport, IHostChildControls
						, IManipulationEvents, ITouchEvents
						, ITouchStatusProvider
						, ISheetViewInitializer
						, ISerializePresentation
						, ICustomTypeDescriptor
	{
		#region ISerializeSettings Members
		/// <summary>
		/// Returns true after reading the stream to its end, or false at once when a Sheet element
		/// has no index attribute. The loop calls r.Read() before it inspects anything, so the node
		/// the reader is on when the method is entered is never examined itself; processing starts
		/// with the node after it.
		/// </summary>
		bool ISerializeSettings.Deserialize(XmlNodeReader r)
		{

			// True between the RootWorkbook start and end tags. While it is set, every element is
			// matched against the settings names, so a Sheets element is only recognised outside
			// RootWorkbook.
			bool isSettingNode = false;
			// When false, the next loop pass skips r.Read(). A nested deserializer has already
			// consumed an element and left the reader on the following unread node, and reading
			// again would silently drop that node. It is set back to true at the top of every
			// pass.
			bool isBreathe = true;

			// Each of the flags below means "the reader is inside this element", so the next Text
			// node is routed to the matching property. The EndElement case clears the flag only
			// when that same element closes.
			bool isActiveSheetIndexNode = false;
			bool isStatusBarVisibleNode = false;


			bool isBackColorNode = false;
			bool isBackgroundImageNode = false;
			// Records whether the BackgroundImage text produced a non-null image; it is checked
			// when the BackgroundImage element closes.
			bool imageSet = false;
			bool isBackgroundImageLayoutNode = false;
			bool isBorderCollapseNode = false;
			bool isAllowDragDropNode = false;
			bool isAllowDragFillNode = false;
			bool isRenderBoundFloatNode = false;
			bool isAllowUserFormulasNode = false;
			bool isAllowUserZoomNode = false;
			bool isAutoClipboardNode = false;
			bool isShowCellErrorsNode = false;
			bool isShowOutlineNode = false;
			bool isShowRowErrorsNode = false;
			bool isCellSpanSelectionPolicyNode = false;
			bool isAllowCellOverflowNode = false;
			bool isAllowEditorReservedLocations = false;
			bool isAllowRowMoveDataAllowAddNew = false;
			bool isAllowEditOverflowNode = false;
			bool isRangeDragFillModeNode = false;
			// Container and item pair: SeriesList is only honoured while CustomFillSeriesList is
			// open, and the text of each SeriesList is added as one list.
			bool isCustomFillSeriesListNode = false;
			bool isDragFillDataOnlyNode = false;
			bool isSeriesListNode = false;
			bool isScrollTipPolicy = false;
			bool isScrollBarTrackPolicy = false;
			bool isScrollBarShowMax = false;
			bool isScrollBarMaxAlign = false;
			bool isBorderStyleNode = false;
			bool isButtonDrawModeNode = false;
			bool isCellNoteIndicatorVisibleNode = false;
			bool isClipboardOptionsNode = false;
			bool isAutofitColumnOptionsNode = false;
			bool isAutofitRowOptionsNode = false;
			bool isColumnSplitBoxAlignment = false;
			bool isImeModeNode = false;
			bool isAutoImeModeNode = false;
			bool isImeSentenceModeNode = false;
			bool isSpreadScaleModeNode = false;
			bool isColumnSplitBoxPolicyNode = false;
			bool isEditModePermanentNode = false;
			bool isEditModeReplaceNode = false;
			bool isHorizontalScrollBarHeightNode = false;
			bool isHorizontalScrollBarPolicyNode = false;
			bool isLeftTabNode = false;
			bool isMoveActiveOnFocusNode = false;
			bool isRetainSelectionBlockNode = false;
			bool isRowSplitBoxAlignment = false;
			bool isRowSplitBoxPolicyNode = false;
			bool isSelectionBlockOptionsNode = false;
			bool isSheetCountNode = false;
			bool isTabStripPlacementNode = false;
			bool isTabStripPolicyNode = false;
			bool isTabStripRatioNode = false;
			bool isVerticalScrollBarPolicyNode = false;
			bool isAllowCellContentFloatNode = false;
			bool isVerticalScrollBarWidthNode = false;
			bool isVerticalScrollBarSmallChangeNode = false;
			bool isHorizontalScrollBarSmallChangeNode = false;
			bool isTextTipDelayNode = false;
			bool isTextTipPolicyNode = false;
			bool isTouchZoomSnapPositionNode = false;
			// Container and item pair for the zoom snap points. A TouchZoomSnapPoint value is only
			// taken while TouchZoomSnapPoints is open.
			bool isTouchZoomSnapPositionsNode = false;
			bool isTouchZoomSnapPositionItemNode = false;
			bool isRowHeaderAutoWidthMaxNode = false;
			bool isVisualStylesNode = false;
			bool isAllowColumnMoveNode = false;
			bool isAllowRowMoveNode = false;
			bool isShowDragBandOnMovingNode = false;
			bool isAllowColumnMoveMultipleNode = false;
			bool isAllowRowMoveMultipleNode = false;
			bool isSuspendAnimationsNode = false;
			bool isAllowUndoNode = false;
			bool isAllowSheetMoveNode = false;
			bool isGroupBarTextNode = false;
			bool isAutoAdvanceNode = false;
			bool isRightToLeftNode = false;
			bool isTabStripInsertTabNode = false;
			bool isClipboardPasteToFillNode = false;
			bool isUseOptimizedSelectionForTouchNode = false;
			bool isTouchSelectionGripperThicknessNode = false;
			bool isTouchSelectionGripperLineColorNode = false;
			bool isTouchSelectionGripperBackColorNode = false;
			bool isTapToAddSelectionNode = false;
			bool isShowGrippersInEditingStatusNode = false;
			bool isAutoScrollWhenKeyboardShowing = false;
			bool isResizeZeroIndicatorNode = false;
			bool isInputScopeNameValueNode = false;
			bool isPanningModeNode = false;
			bool isBoundaryFeedbackModeNode = false;
			bool isAllowUserToTouchZoomNode = false;
			bool isPaintSelectionBorderNode = false;
			bool isPaintSelectionHeaderNode = false;
			bool isPaintActiveCellInSelectionNode = false;
			bool isVerticalScrollbarModeNode = false;
			bool isHorizontalScrollbarModeNode = false;
			bool isTouchZoomSnapDistanceNode = false;
			bool isSpreadHeaderIndicatorPositionAdjustingNode = false;
			// Set by the InputMaps element and never cleared; it enables the "InputMap."-prefixed
			// element names from then on.
			bool isSheetView = false;
			// Set by a Sheets element seen outside RootWorkbook and never cleared. After that,
			// every element outside the settings section that is not Sheet is skipped.
			bool isSheets = false;

			// Index read from the current Sheet element's index attribute; it selects which sheet
			// is reset, replaced or appended.
			int spreadSheetIndex = -1;
			// A value of -1 means no ActiveSheetIndex element was read; the range check after the
			// loop then leaves the active sheet alone.
			int activeSheetIndex = -1;
			// Counts the Sheet elements read. After the loop, any sheets at positions at or beyond
			// this count are removed.
			int currentSheetCount = 0;
			// Buffered rather than applied at once, because the sheets that LeftTab refers to may
			// not have been loaded yet when the element is read.
			int currentLeftTab = 0;

			// The raw field is cleared directly, without going through the ActiveSheetIndex
			// setter. The setter is only called after the loop, once the sheets exist.
			this.spreadView.activeSheet = -1;
			// Both calls happen before the first node is read. The suspension is lifted by
			// ResumeCheckProtectedStructure at the end of a pass that completes.
			PrepareForDeserialize();
			SuspendCheckProtectedStructure();

			// The || short-circuits, so when isBreathe is false the current node is processed
			// without calling Read. The loop ends when Read returns false at the end of the
			// stream. For example, after TabStrip sets isBreathe to false, the next pass starts on
			// whatever node followed the tab strip subtree.
			while (!isBreathe || r.Read())
			{
				// Reset each pass, so only a branch that consumes an element has to opt out of the
				// next Read.
				isBreathe = true;

				// Only Element, Text and EndElement nodes are handled. Whitespace, comments and
				// other node types match no case and are passed over.
				switch (r.NodeType)
				{
					// For elements that are handled by setting a flag, nothing happens until the
					// following Text node. Elements whose value is a subtree are deserialized here
					// instead.
					case XmlNodeType.Element:

						// Inside RootWorkbook, the name is tested against the chain below in order
						// and the first match wins. A later branch with the same name as an
						// earlier one is never reached.
						if (r.Name.Equals("RootWorkbook"))
							isSettingNode = true;
						else if (isSettingNode)
						{
							// Only flagged here; the parsed index is applied after the loop, once
							// the sheets exist.
							if (r.Name.Equals("ActiveSheetIndex"))
								isActiveSheetIndexNode = true;
							else if (r.Name.Equals("InputMaps"))
							{
								// Opens the input map section, so that InputMap.* names are
								// recognised as map entries from now on.
								isSheetView = true;
							}
							else if (isSheetView && r.Name.StartsWith("InputMap."))
							{
								// Substring(9) removes the nine-character "InputMap." prefix. For
								// example, "InputMap.A_B" becomes "A_B", and
								// "InputMap.WhenChildHasFocus" becomes "WhenChildHasFocus".
								string str = r.Name.Substring(9);
								// Stays null when the element carries an IsNull attribute. That
								// null is still passed to the setter below, which clears the map
								// rather than keeping the current one.
								InputMap value = null;
								// MoveToAttribute positions the reader on the attribute only when
								// it exists. Otherwise the reader stays on the element, which the
								// deserializer then reads.
								if (!r.MoveToAttribute("IsNull"))
								{
									// The deserializer consumes the whole InputMap element,
									// leaving the reader past it.
									value = (InputMap)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(InputMap));
								}
								// A null value means only an attribute was visited, so the loop
								// has to read on. A deserialized value means the reader already
								// moved, so the next Read is skipped.
								if (value == null)
								{
									isBreathe = true;
								}
								else
								{
									isBreathe = false;
								}
								// Records whether the built-in map's parent is the same as the
								// base map; it decides which parent a default-parent map receives.
								bool flag = false;
								// An underscore marks a mode_operation key. For example, "A_B" is
								// split into parts "A" and "B", which are parsed into an
								// InputMapMode and an OperationMode.
								if (str.Contains("_"))
								{
									string[] parts = str.Split('_');
									// Any other number of parts, such as "A_B_C" with three, skips
									// the entry. The continue keeps the isBreathe value set above,
									// so a map that was already consumed does not cause an extra
									// Read.
									if (parts.Length != 2)
										continue;
									InputMapMode mode = InputMapXml.ParseInputMapMode(parts[0]);
									OperationMode operationMode = InputMapXml.ParseOperationMode(parts[1]);
									if (value != null)
									{
										// A map marked as having the default parent is given a
										// concrete one. If there is no built-in map, or its parent
										// equals the base map, the base map is used. Otherwise the
										// built-in map's own parent is kept, so a customised chain
										// survives the load.
										if (value.IsParentDefault)
										{
											InputMap inputMapBuildIn = this.spreadView.GetInputMapBuildIn(SpreadView.SetInputMapOption.Default, mode, operationMode);
											InputMap inputMap = SpreadView.GetBaseInputMap(mode, operationMode);
											flag = InputMapXml.InputMapsEqual(inputMapBuildIn != null ? inputMapBuildIn.Parent : null, inputMap);
											value.Parent = (flag || inputMapBuildIn == null) ? inputMap : inputMapBuildIn.Parent;
										}
										// Cleared once the parent is resolved, so the stored map
										// no longer asks for default-parent handling.
										value.IsParentDefault = false;
									}
									// Called for null values as well, which clears the map for
									// that mode and operation pair.
									SetInputMap(mode, operationMode, value);
								}
								else if (str == "WhenChildHasFocus")
								{
									// Same parent resolution as the keyed maps, but using the
									// child-focus built-in map and its parent map.
									if (value != null)
									{
										if (value.IsParentDefault)
										{
											InputMap inputMapBuildIn = this.spreadView.GetInputMapBuildInWhenChildHasFocus();
											InputMap inputMap = SpreadView.GetChildFocusParentMap();
											flag = InputMapXml.InputMapsEqual(inputMapBuildIn != null ? inputMapBuildIn.Parent : null, inputMap);
											value.Parent = (flag || inputMapBuildIn == null) ? inputMap : inputMapBuildIn.Parent;
										}
										value.IsParentDefault = false;
									}
									SetInputMapWhenChildHasFocus(value);
								}
								else if (str == "WhenShapeHasFocus")
								{
									// Same parent resolution again, using the shape-focus built-in
									// map and its parent map.
									if (value != null)
									{
										if (value.IsParentDefault)
										{
											InputMap inputMapBuildIn = this.spreadView.GetInputMapBuildInWhenShapeHasFocus();
											InputMap inputMap = SpreadView.GetShapeFocusParentMap();
											flag = InputMapXml.InputMapsEqual(inputMapBuildIn != null ? inputMapBuildIn.Parent : null, inputMap);
											value.Parent = (flag || inputMapBuildIn == null) ? inputMap : inputMapBuildIn.Parent;
										}
										value.IsParentDefault = false;
									}
									SetInputMapWhenShapeHasFocus(value);
								}
							}
							else if (r.Name.Equals("AutoAdvance"))
							{
								// A self-closing element produces no EndElement node, so raising
								// the flag would leave it set and route later Text nodes into
								// AutoAdvance. The continue skips the element with isBreathe true,
								// so the next node is read.
								if (r.IsEmptyElement)
								{
									continue;
								}
								isAutoAdvanceNode = true;
							}
							else if (r.Name.Equals("StatusBarVisible"))
								isStatusBarVisibleNode = true;
							else if (r.Name.Equals("AllowDragDrop"))
								isAllowDragDropNode = true;
							else if (r.Name.Equals("AllowDragFill"))
								isAllowDragFillNode = true;
							else if (r.Name.Equals("EnableDragFillMenu"))
								isRenderBoundFloatNode = true;
							else if (r.Name.Equals("AllowUserFormulas"))
								isAllowUserFormulasNode = true;
							else if (r.Name.Equals("AllowUserZoom"))
								isAllowUserZoomNode = true;
							else if (r.Name.Equals("AutoClipboard"))
								isAutoClipboardNode = true;
							else if (r.Name.Equals("ShowCellErrors"))
								isShowCellErrorsNode = true;
							else if (r.Name.Equals("ShowOutline"))
								isShowOutlineNode = true;
							else if (r.Name.Equals("ShowRowErrors"))
								isShowRowErrorsNode = true;
							else if (r.Name.Equals("CellSpanSelectionPolicy"))
								isCellSpanSelectionPolicyNode = true;
							else if (r.Name.Equals("AllowCellOverflow"))
								isAllowCellOverflowNode = true;
							else if (r.Name.Equals("SuspendAnimations"))
								isSuspendAnimationsNode = true;
							else if (r.Name.Equals("AllowEditorReservedLocations"))
								isAllowEditorReservedLocations = true;
							else if (r.Name.Equals("AllowRowMoveDataAllowAddNew"))
								isAllowRowMoveDataAllowAddNew = true;
							else if (r.Name.Equals("AllowEditOverflow"))
								isAllowEditOverflowNode = true;
							else if (r.Name.Equals("RangeDragFillMode"))
								isRangeDragFillModeNode = true;
							else if (r.Name.Equals("CustomFillSeriesList"))
							{
								// Only opens the container; each nested SeriesList supplies the
								// actual values.
								isCustomFillSeriesListNode = true;
							}
							else if (isCustomFillSeriesListNode && r.Name.Equals("SeriesList"))
							{
								// Recognised only inside the container, so a SeriesList element
								// anywhere else does not match this branch.
								isSeriesListNode = true;
							}
							else if (r.Name.Equals("DragFillDataOnly"))
								isDragFillDataOnlyNode = true;
							else if (r.Name.Equals("BackColor"))
								isBackColorNode = true;
							else if (r.Name.Equals("BackgroundImage"))
							{
								// A self-closing BackgroundImage is skipped and leaves the current
								// image as it is. A non-empty element whose text decodes to
								// nothing clears the image when the element closes.
								if (r.IsEmptyElement)
								{
									continue;
								}
								isBackgroundImageNode = true;
							}
							else if (r.Name.Equals("BackgroundImageLayout"))
								isBackgroundImageLayoutNode = true;
							else if (r.Name.Equals("BorderCollapse"))
								isBorderCollapseNode = true;
							else if (r.Name.Equals("ScrollTipPolicy"))
								isScrollTipPolicy = true;
							else if (r.Name.Equals("ScrollBarTrackPolicy"))
								isScrollBarTrackPolicy = true;
							else if (r.Name.Equals("ScrollBarShowMax"))
								isScrollBarShowMax = true;
							else if (r.Name.Equals("ScrollBarMaxAlign"))
								isScrollBarMaxAlign = true;
							else if (r.Name.Equals("BorderStyle"))
								isBorderStyleNode = true;
							else if (r.Name.Equals("ButtonDrawMode"))
								isButtonDrawModeNode = true;
							else if (r.Name.Equals("CellNoteIndicatorVisible"))
								isCellNoteIndicatorVisibleNode = true;
							else if (r.Name.Equals("ClipboardOptions"))
								isClipboardOptionsNode = true;
							else if (r.Name.Equals("AutofitColumnOptions"))
							{
								// Same guard as for the other self-closing elements: without it,
								// the flag would never be cleared because no end tag is reported.
								if (r.IsEmptyElement)
								{
									continue;
								}
								isAutofitColumnOptionsNode = true;
							}
							else if (r.Name.Equals("AutofitRowOptions"))
							{
								// Same self-closing guard for the row options.
								if (r.IsEmptyElement)
								{
									continue;
								}
								isAutofitRowOptionsNode = true;
							}
							else if (r.Name.Equals("ColumnSplitBoxAlignment"))
								isColumnSplitBoxAlignment = true;
							else if (r.Name.Equals("ImeMode"))
								isImeModeNode = true;
							else if (r.Name.Equals("AutoImeMode"))
								isAutoImeModeNode = true;
							else if (r.Name.Equals("ImeSentenceMode"))
								isImeSentenceModeNode = true;
							else if (r.Name.Equals("SpreadScaleMode"))
								isSpreadScaleModeNode = true;
							else if (r.Name.Equals("ColumnSplitBoxPolicy"))
								isColumnSplitBoxPolicyNode = true;
							else if (r.Name.Equals("EditModePermanent"))
								isEditModePermanentNode = true;
							else if (r.Name.Equals("EditModeReplace"))
								isEditModeReplaceNode = true;
							else if (r.Name.Equals("HorizontalScrollBarHeight"))
								isHorizontalScrollBarHeightNode = true;
							else if (r.Name.Equals("HorizontalScrollBarPolicy"))
								isHorizontalScrollBarPolicyNode = true;
							else if (r.Name.Equals("LeftTab"))
								isLeftTabNode = true;
							else if (r.Name.Equals("MoveActiveOnFocus"))
								isMoveActiveOnFocusNode = true;
							else if (r.Name.Equals("RetainSelectionBlock"))
								isRetainSelectionBlockNode = true;
							else if (r.Name.Equals("RowSplitBoxAlignment"))
								isRowSplitBoxAlignment = true;
							else if (r.Name.Equals("RowSplitBoxPolicy"))
								isRowSplitBoxPolicyNode = true;
							else if (r.Name.Equals("SelectionBlockOptions"))
								isSelectionBlockOptionsNode = true;
							else if (r.Name.Equals("SheetCount"))
								isSheetCountNode = true;
							else if (r.Name.Equals("TabStripInsertTabImage"))
							{
								// Empty
								if (r.IsEmptyElement)
								{
									// A self-closing element explicitly clears the insert-tab
									// image.
									this.spreadView.TabStripInsertTabImage = null;
									continue;
								}

								// ExtractNode(r) isolates the element, and ReadInnerXml returns
								// its content as a string, which DeserializeImage turns into an
								// image. The reader has moved past the element, so the next Read
								// is skipped.
								this.spreadView.TabStripInsertTabImage = Serializer.DeserializeImage(Serializer.ExtractNode(r).ReadInnerXml());
								isBreathe = false;
							}
							else if (r.Name.Equals("RightToLeft"))
								isRightToLeftNode = true;
							else if (r.Name.Equals("TabStripInsertTab"))
								isTabStripInsertTabNode = true;
							else if (r.Name.Equals("UseOptimizedSelectionForTouch"))
								isUseOptimizedSelectionForTouchNode = true;
							else if (r.Name.Equals("TouchSelectionGripperThickness"))
								isTouchSelectionGripperThicknessNode = true;
							else if (r.Name.Equals("TouchSelectionGripperLineColor"))
								isTouchSelectionGripperLineColorNode = true;
							else if (r.Name.Equals("TouchSelectionGripperBackColor"))
								isTouchSelectionGripperBackColorNode = true;
							else if (r.Name.Equals("TapToAddSelection"))
								isTapToAddSelectionNode = true;
							else if (r.Name.Equals("ShowGrippersInEditingStatus"))
								isShowGrippersInEditingStatusNode = true;
							else if (r.Name.Equals("AutoScrollWhenKeyboardShowing"))
								isAutoScrollWhenKeyboardShowing = true;
							else if (r.Name.Equals("ResizeZeroIndicator"))
								isResizeZeroIndicatorNode = true;
							else if (r.Name.Equals("InputScope"))
								isInputScopeNameValueNode = true;
							else if (r.Name.Equals("PanningMode"))
								isPanningModeNode = true;
							else if (r.Name.Equals("BoundaryFeedbackMode"))
								isBoundaryFeedbackModeNode = true;
							else if (r.Name.Equals("AllowUserToTouchZoom"))
								isAllowUserToTouchZoomNode = true;
							else if (r.Name.Equals("PaintSelectionBorder"))
								isPaintSelectionBorderNode = true;
							else if (r.Name.Equals("PaintSelectionHeader"))
								isPaintSelectionHeaderNode = true;
							else if (r.Name.Equals("PaintActiveCellInSelection"))
								isPaintActiveCellInSelectionNode = true;
							else if (r.Name.Equals("VerticalScrollbarMode"))
								isVerticalScrollbarModeNode = true;
							else if (r.Name.Equals("HorizontalScrollbarMode"))
								isHorizontalScrollbarModeNode = true;
							else if (r.Name.Equals("TouchZoomSnapDistance"))
								isTouchZoomSnapDistanceNode = true;
							else if (r.Name.Equals("HeaderIndicatorPositionAdjusting"))
								isSpreadHeaderIndicatorPositionAdjustingNode = true;
							else if (r.Name.Equals("TouchZoomSnapPoints"))
							{
								// Cleared when the container opens, so the loaded points replace
								// the existing list instead of being added to it. The Text case
								// appends one value for each TouchZoomSnapPoint.
								TouchZoomSnapPoints.Clear();
								isTouchZoomSnapPositionsNode = true;
							}
							else if (isTouchZoomSnapPositionsNode && r.Name.Equals("TouchZoomSnapPoint"))
							{
								// Marks an item inside the container; its text is parsed as a
								// float in the Text case.
								isTouchZoomSnapPositionItemNode = true;
							}
							else if (r.Name.Equals("TouchDropDownScale"))
								isTouchZoomSnapPositionNode = true;
							else if (r.Name.Equals("ClipboardPasteToFill"))
								isClipboardPasteToFillNode = true;
							else if (r.Name.Equals("InterfaceRenderer"))
							{
								// null
								if (r.IsEmptyElement)
								{
									// A self-closing element removes the renderer.
									this.InterfaceRenderer = null;
								}
								else
								{
									// Steps to the first child node. If the stream ends, or that
									// child is not the expected wrapper element, break leaves only
									// the switch: the loop then reads on and the current renderer
									// is kept.
									if (!r.Read())
										break;
									if (!r.Name.Equals("IInterfaceRenderer"))
										break;

									// The child subtree is deserialized, and the result is
									// assigned only if it implements the renderer interface.
									// Either way, the subtree has been consumed, so the next Read
									// is skipped.
									Object o = Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(IInterfaceRenderer));
									if (o is IInterfaceRenderer)
									{
										this.InterfaceRenderer = (IInterfaceRenderer)o;
									}
									isBreathe = false;
								}
							}
							else if (r.Name.Equals("DocumentProperties"))
							{
								// LoadDocumentProperties reads the element itself. isBreathe is
								// false so that the node it leaves the reader on is not skipped.
								LoadDocumentProperties(r);
								isBreathe = false;
							}
							else if (r.Name.Equals("SelectionRenderer"))
							{
								// null
								if (r.IsEmptyElement)
								{
									// A self-closing element removes the selection renderer.
									this.SelectionRenderer = null;
								}
								else
								{
									// Same wrapper check as for InterfaceRenderer. A missing or
									// unexpected child leaves the renderer unchanged and lets the
									// loop read on.
									if (!r.Read())
										break;
									if (!r.Name.Equals("ISelectionRenderer"))
										break;

									// The result is assigned only if it implements
									// ISelectionRenderer.
									Object o = Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(ISelectionRenderer));
									if (o is ISelectionRenderer)
									{
										this.SelectionRenderer = (ISelectionRenderer)o;
									}
									isBreathe = false;
								}
							}
							else if (r.Name.Equals("RowHeaderAutoWidthMax"))
								isRowHeaderAutoWidthMaxNode = true;
							else if (r.Name.Equals("VisualStyles"))
								isVisualStylesNode = true;
							else if (r.Name.Equals("AllowColumnMove"))
								isAllowColumnMoveNode = true;
							else if (r.Name.Equals("AllowRowMove"))
								isAllowRowMoveNode = true;
							else if (r.Name.Equals("ShowDragBandOnMoving"))
								isShowDragBandOnMovingNode = true;
							else if (r.Name.Equals("AllowColumnMoveMultiple"))
								isAllowColumnMoveMultipleNode = true;
							else if (r.Name.Equals("AllowRowMoveMultiple"))
								isAllowRowMoveMultipleNode = true;
							else if (r.Name.Equals("AllowUndo"))
								isAllowUndoNode = true;
							else if (r.Name.Equals("AllowSheetMove"))
								isAllowSheetMoveNode = true;
							else if (r.Name.Equals("GroupBarText"))
								isGroupBarTextNode = true;
							else if (r.Name.Equals("TabStrip"))
							{
								((ISerializeSupport)this.tabStrip).Deserialize(Serializer.ExtractNode(r));
								// The tab strip deserializes its own extracted subtree, after
								// which the reader is already past the element.
								isBreathe = false;
							}
							else if (r.Name.Equals("FocusRenderer"))
							{
								// null
								if (r.IsEmptyElement)
								{
									// A self-closing element removes the focus renderer.
									this.FocusRenderer = null;
								}
								else
								{
									// The wrapper element is checked by name before anything is
									// deserialized.
									if (!r.Read())
										break;
									if (!r.Name.Equals("IFocusRenderer"))
										break;

									// Deserialized as IFocusIndicatorRenderer and assigned only
									// when the result implements that interface.
									Object o = Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(IFocusIndicatorRenderer));
									if (o is IFocusIndicatorRenderer)
									{
										this.FocusRenderer = (IFocusIndicatorRenderer)o;
									}
									isBreathe = false;
								}
							}
							else if (r.Name.Equals("CellNoteIndicatorRenderer"))
							{
								// null
								if (r.IsEmptyElement)
								{
									// A self-closing element removes the note indicator renderer.
									this.CellNoteIndicatorRenderer = null;
								}
								else
								{
									// Requires an INoteIndicatorRenderer2 wrapper as the first
									// child; anything else leaves the current renderer in place.
									if (!r.Read())
										break;
									if (!r.Name.Equals("INoteIndicatorRenderer2"))
										break;

									// Assigned only when the deserialized object implements
									// INoteIndicatorRenderer2.
									Object o = Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(INoteIndicatorRenderer2));
									if (o is INoteIndicatorRenderer2)
									{
										this.CellNoteIndicatorRenderer = (INoteIndicatorRenderer2)o;
									}
									isBreathe = false;
								}
							}
							else if (r.Name.Equals("TabStripPlacement"))
								isTabStripPlacementNode = true;
							else if (r.Name.Equals("TabStripPolicy"))
								isTabStripPolicyNode = true;
							else if (r.Name.Equals("TabStripRatio"))
								isTabStripRatioNode = true;
							else if (r.Name.Equals("VerticalScrollBarPolicy"))
								isVerticalScrollBarPolicyNode = true;
							else if (r.Name.Equals("VerticalScrollBarWidth"))
								isVerticalScrollBarWidthNode = true;
							else if (r.Name.Equals("AllowCellContentFloat"))
								isAllowCellContentFloatNode = true;
							else if (r.Name.Equals("VerticalScrollBarSmallChange"))
								isVerticalScrollBarSmallChangeNode = true;
							else if (r.Name.Equals("HorizontalScrollBarSmallChange"))
								isHorizontalScrollBarSmallChangeNode = true;
							else if (r.Name.Equals("TextTipAppearance"))
							{
								// The type check means a subtree that deserializes to null or to
								// another type leaves the current appearance unchanged. The
								// subtree is consumed in either case.
								Object o = Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(TipAppearance));
								if (o is TipAppearance)
								{
									spreadView.TextTipAppearance = (TipAppearance)o;
								}
								isBreathe = false;
							}
							else if (r.Name.Equals("HorizontalScrollBar"))
							{
								// Same pattern: the scroll bar is replaced only when the result is
								// a SpreadHScrollBar.
								Object o = Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(SpreadHScrollBar));
								if (o is SpreadHScrollBar)
								{
									spreadView.HorizontalScrollBar = (SpreadHScrollBar)o;
								}
								isBreathe = false;
							}
							else if (r.Name.Equals("VerticalScrollBar"))
							{
								// Replaced only when the result is a SpreadVScrollBar.
								Object o = Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(SpreadVScrollBar));
								if (o is SpreadVScrollBar)
								{
									spreadView.VerticalScrollBar = (SpreadVScrollBar)o;
								}
								isBreathe = false;
							}
							else if (r.Name.Equals("StatusBar"))
							{
								// The status bar is assigned through StatusBar2, and only when the
								// result is an FpStatusBar.
								Object o = Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(FpStatusBar));
								if (o is FpStatusBar)
								{
									this.StatusBar2 = (FpStatusBar)o;
								}
								isBreathe = false;
							}
							else if (r.Name.Equals("TitleInfo"))
							{
								// Assigned only when the result is a TitleInfo.
								Object o = Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(TitleInfo));
								if (o is TitleInfo)
								{
									spreadView.TitleInfo = (TitleInfo)o;
								}

								isBreathe = false;
							}
							else if (r.Name.Equals("TextTipDelay"))
								isTextTipDelayNode = true;
							else if (r.Name.Equals("TextTipPolicy"))
								isTextTipPolicyNode = true;
							else if (r.Name.Equals("Tag"))
							{
								// Deserialized with object as the target type. A null result
								// leaves the existing Tag unchanged rather than clearing it.
								Object o = Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(r), typeof(object));
								if (o != null)
									this.Tag = o;
								isBreathe = false;
							}
							else if (r.Name.Equals("RightToLeft"))
								isRightToLeftNode = true;
							else if (!r.Name.Equals("wbProtection"))
								continue;
							else if (DesignMode)
								continue;
							else
								LoadWbProtection(r);
						}
						else if (r.Name.Equals("Sheets"))
							isSheets = true;
						else if (isSheets)
						{
							// Within Sheets, any element that is not Sheet is skipped, and the
							// next node is read.
							if (!r.Name.Equals("Sheet"))
								continue;

							// create a sheet
							if (r.MoveToAttribute("index"))
								spreadSheetIndex = XmlConvert.ToInt32(r.Value);
							else
								return false;

							// Counted only after the index attribute was found. The count, not the
							// largest index, decides how many sheets remain after the loop.
							currentSheetCount++;

							// At design time with an existing index, the same SheetView object is
							// reset and refilled in place instead of being replaced.
							if (this.Site != null && this.Site.DesignMode && spreadSheetIndex < Sheets.Count)
							{
								SheetView sheet = Sheets[spreadSheetIndex];

								// The sheet is reset and deserialized between BeginUpdate and
								// EndUpdate on its workbook set.
								sheet.Worksheet.WorkbookSet.BeginUpdate();
								sheet.Reset();

								// The saveVersion attribute's value is stored in the sheet's
								// zoomLevel before the settings are deserialized.
								if (r.MoveToAttribute("saveVersion"))
								{
									sheet.zoomLevel = XmlConvert.ToInt32(r.Value);
								}
								((ISerializeSettings)sheet).Deserialize(Serializer.ExtractNode(r));

								sheet.Worksheet.WorkbookSet.EndUpdate();
							}
							else
							{
								// This path is used at run time, or when the index is beyond the
								// existing sheets.
								SheetView sheetView = null;

								// isTouchEnabled is true only while the SheetView is created and
								// inserted into Sheets; it is set back to false before the sheet
								// is deserialized.
								this.isTouchEnabled = true;
								// An index inside the current count replaces that sheet. Any other
								// index appends, so with 2 sheets an index of 5 still lands at
								// position 2.
								if (spreadSheetIndex < Sheets.Count)  // replace sheet
								{
									SheetView currentSheet = Sheets[spreadSheetIndex];
									// The previous suspension state is saved, and the finally
									// block restores it even if creating the sheet or assigning it
									// through the indexer throws.
									bool suspendAddRemove = Sheets.isAddRemoveSuspended;
									try
									{
										Sheets.isAddRemoveSuspended = true;
										sheetView = CreateSheetView();
										Sheets[spreadSheetIndex] = sheetView;
									}
									finally
									{
										Sheets.isAddRemoveSuspended = suspendAddRemove;
									}

									// dereference replaced sheet
									if (currentSheet.SpreadViews.Count == 0)
										currentSheet.Dispose();
								}

								else
								{
									// Appended at the end of the collection, not at
									// spreadSheetIndex.
									sheetView = CreateSheetView();

									Sheets.Add(sheetView);
								}

								this.isTouchEnabled = false;

								// Deserializes into the sheet that was just placed in the
								// collection, through its ISerializeSettings implementation. The
								// result is checked for null before it is used.
								sheetView = (SheetView)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(SheetView), typeof(ISerializeSettings), sheetView);
								if (sheetView != null)
								{
									if (this.Site != null && this.Site.DesignMode)
									{
										// At design time, the entry in sheetNames at this index
										// goes to cultureName when the index is inside that array;
										// otherwise isPrinting is set.
										if (spreadSheetIndex < this.sheetNames.Length)
											sheetView.cultureName = this.sheetNames[spreadSheetIndex];
										else
											sheetView.isPrinting = true;
									}

									// When the sheet is attached to a control, that control's root
									// workbook has its RenderContext reset after the load.
									if (sheetView.RalraNo != null)
									{
										sheetView.RalraNo.GetRootWorkbook().RenderContext.Reset();
									}
								}

							}


							// The Sheet subtree has been consumed, whichever branch ran, so the
							// next Read is skipped.
							isBreathe = false;
						}
						break;
					// Only the first set flag in this chain receives the text. Boolean values are
					// lowercased with the invariant culture because XmlConvert.ToBoolean accepts
					// only lowercase "true"/"false" or "1"/"0": "True" becomes "true" and parses
					// to true.
					case XmlNodeType.Text:

						// Only stored here; it is range-checked and applied after all sheets are
						// loaded.
						if (isActiveSheetIndexNode)
							activeSheetIndex = XmlConvert.ToInt32(r.Value);
						else if (isAutoAdvanceNode)
							this.spreadView.AutoAdvance = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isStatusBarVisibleNode)
							this.StatusBarVisible = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isAllowDragDropNode)
							this.spreadView.AllowDragDrop = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isAllowDragFillNode)
							this.spreadView.AllowDragFill = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isRenderBoundFloatNode)
							this.spreadView.EnableDragFillMenu = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isAllowUserFormulasNode)
							this.spreadView.AllowUserFormulas = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isAllowUserZoomNode)
							this.spreadView.AllowUserZoom = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isAutoClipboardNode)
							this.spreadView.AutoClipboard = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isAllowCellOverflowNode)
							this.spreadView.AllowCellOverflow = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isShowCellErrorsNode)
							this.spreadView.ShowCellErrors = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isShowOutlineNode)
							this.spreadView.ActiveRowCol = (RowCol)Serializer.DeserializeEnumValue(r.Value, typeof(RowCol));
						else if (isShowRowErrorsNode)
							this.spreadView.ShowRowErrors = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isCellSpanSelectionPolicyNode)
							this.spreadView.CellSpanSelectionPolicy = (CellSpanSelectionPolicy)Serializer.DeserializeEnumValue(r.Value, typeof(CellSpanSelectionPolicy));
						else if (isSuspendAnimationsNode)
							this.spreadView.SuspendAnimations = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isAllowEditOverflowNode)
							this.spreadView.AllowEditOverflow = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isRangeDragFillModeNode)
							this.spreadView.RangeDragFillMode = (DragFillMode)Serializer.DeserializeEnumValue(r.Value, typeof(DragFillMode));
						else if (isDragFillDataOnlyNode)
							this.spreadView.DragFillDataOnly = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isCustomFillSeriesListNode && isSeriesListNode)
						{
							// Comma-separated items form one fill list. For example, "Mon,Tue,Wed"
							// gives three strings, which are added as a single list.
							string[] strings = r.Value.Split(',');
							// Splitting an empty string still returns one empty element, so the
							// check on r.Value.Length is what keeps empty text from adding a list.
							if (r.Value.Length > 0 && strings.Length > 0)
							{
								this.spreadView.CustomFillSeriesList.AddList(strings);
							}
						}
						else if (isAllowEditorReservedLocations)
						{
							this.spreadView.AllowEditorReservedLocations = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						}
						else if (isAllowRowMoveDataAllowAddNew)
						{
							this.spreadView.AllowRowMoveDataAllowAddNew = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						}
						else if (isBackColorNode)
							this.BackColor = Serializer.DeserializeColorValue(r.Value);
						else if (isBackgroundImageNode)
						{
							// The decode result is remembered, so the end tag can clear the image
							// when no image was produced.
							this.BackgroundImage = Serializer.DeserializeImage(r.Value);
							imageSet = (this.BackgroundImage != null);
						}
						else if (isBackgroundImageLayoutNode)
							this.BackgroundImageLayout = (ImageLayout)Serializer.DeserializeEnumValue(r.Value, typeof(ImageLayout));
						else if (isBorderCollapseNode)
							this.BorderCollapse = (BorderCollapse)Serializer.DeserializeEnumValue(r.Value, typeof(BorderCollapse));
						else if (isScrollTipPolicy)
							this.spreadView.ScrollTipPolicy = (ScrollTipPolicy)Serializer.DeserializeEnumValue(r.Value, typeof(ScrollTipPolicy));
						else if (isScrollBarTrackPolicy)
							this.spreadView.ScrollBarTrackPolicy = (ScrollBarTrackPolicy)Serializer.DeserializeEnumValue(r.Value, typeof(ScrollBarTrackPolicy));
						else if (isScrollBarShowMax)
							this.spreadView.ScrollBarShowMax = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isScrollBarMaxAlign)
							this.spreadView.ScrollBarMaxAlign = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isRightToLeftNode)
						{
							// The value is assigned only when it differs from the current
							// RightToLeft, so an unchanged value does not go through the setter.
							System.Windows.Forms.RightToLeft rightToLeft = (System.Windows.Forms.RightToLeft)Serializer.DeserializeEnumValue(r.Value, typeof(System.Windows.Forms.RightToLeft));
							if (rightToLeft != this.RightToLeft)
								this.RightToLeft = rightToLeft;
						}
						else if (isTabStripInsertTabNode)
							this.spreadView.TabStripInsertTab = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isUseOptimizedSelectionForTouchNode)
							this.useOptimizedSelectionForTouch = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isTouchSelectionGripperThicknessNode)
							this.touchSelectionGripperThickness = XmlConvert.ToInt32(r.Value);
						else if (isTouchSelectionGripperLineColorNode)
							this.touchSelectionGripperLineColor = Serializer.DeserializeColorValue(r.Value);
						else if (isTouchSelectionGripperBackColorNode)
							this.touchSelectionGripperBackColor = Serializer.DeserializeColorValue(r.Value);
						else if (isTapToAddSelectionNode)
							this.tapToAddSelection = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isShowGrippersInEditingStatusNode)
							this.showGrippersInEditingStatus = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isAutoScrollWhenKeyboardShowing)
							this.autoScrollWhenKeyboardShowing = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isResizeZeroIndicatorNode)
							this.resizeZeroIndicator = (ResizeZeroIndicator)Serializer.DeserializeEnumValue(r.Value, typeof(ResizeZeroIndicator));
						else if (isInputScopeNameValueNode)
							this.inputScope = (InputScopeNameValue)Serializer.DeserializeEnumValue(r.Value, typeof(InputScopeNameValue));
						else if (isPanningModeNode)
							this.panningMode = (SpreadPanningMode)Serializer.DeserializeEnumValue(r.Value, typeof(SpreadPanningMode));
						else if (isBoundaryFeedbackModeNode)
							this.boundaryFeedbackMode = (BoundaryFeedbackMode)Serializer.DeserializeEnumValue(r.Value, typeof(BoundaryFeedbackMode));
						else if (isAllowUserToTouchZoomNode)
							this.allowUserToTouchZoom = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isPaintSelectionBorderNode)
							this.touchPaintSelectionBorder = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isPaintSelectionHeaderNode)
							this.touchPaintSelectionHeader = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isPaintActiveCellInSelectionNode)
							isUserEditAllowed = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isVerticalScrollbarModeNode)
							this.spreadView.VerticalScrollbarMode = (VerticalScrollMode)Serializer.DeserializeEnumValue(r.Value, typeof(VerticalScrollMode));
						else if (isHorizontalScrollbarModeNode)
							this.spreadView.HorizontalScrollbarMode = (HorizontalScrollMode)Serializer.DeserializeEnumValue(r.Value, typeof(HorizontalScrollMode));
						else if (isTouchZoomSnapDistanceNode)
							this.touchZoomSnapDistance = XmlConvert.ToSingle(r.Value);
						else if (isSpreadHeaderIndicatorPositionAdjustingNode)
							this.spreadHeaderIndicatorPositionAdjusting = XmlConvert.ToInt32(r.Value);
						else if (isTouchZoomSnapPositionsNode && isTouchZoomSnapPositionItemNode)
						{
							// The field is created on first use if it is still null, then each
							// TouchZoomSnapPoint text is appended as a float.
							if (touchZoomSnapPoints == null)
							{
								touchZoomSnapPoints = new List<float>();
							}
							touchZoomSnapPoints.Add(XmlConvert.ToSingle(r.Value));
						}
						else if (isTouchZoomSnapPositionNode)
							this.dropDownScale = XmlConvert.ToSingle(r.Value);
						else if (isRowHeaderAutoWidthMaxNode)
							this.pendingEventCount = XmlConvert.ToInt32(r.Value);
						else if (isClipboardPasteToFillNode)
							this.spreadView.ClipboardPasteToFill = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isBorderStyleNode)
							this.BorderStyle = (System.Windows.Forms.BorderStyle)Serializer.DeserializeEnumValue(r.Value, typeof(System.Windows.Forms.BorderStyle));
						else if (isButtonDrawModeNode)
							this.spreadView.ButtonDrawMode = (ButtonDrawModes)Serializer.DeserializeEnumValue(r.Value, typeof(ButtonDrawModes));
						else if (isCellNoteIndicatorVisibleNode)
							this.spreadView.CellNoteIndicatorVisible = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isClipboardOptionsNode)
							this.spreadView.ClipboardOptions = (ClipboardOptions)Serializer.DeserializeEnumValue(r.Value, typeof(ClipboardOptions));
						else if (isAutofitColumnOptionsNode)
							this.spreadView.AutoFitColumnOptions = (PreferredSizeColumnOptions)Serializer.DeserializeEnumValue(r.Value, typeof(PreferredSizeColumnOptions));
						else if (isAutofitRowOptionsNode)
							this.spreadView.AutoFitRowOptions = (PreferredSizeRowOptions)Serializer.DeserializeEnumValue(r.Value, typeof(PreferredSizeRowOptions));
						else if (isColumnSplitBoxAlignment)
							this.spreadView.ColumnSplitBoxAlignment = (SplitBoxAlignment)Serializer.DeserializeEnumValue(r.Value, typeof(SplitBoxAlignment));
						else if (isImeModeNode)
							this.ImeMode = (System.Windows.Forms.ImeMode)Serializer.DeserializeEnumValue(r.Value, typeof(System.Windows.Forms.ImeMode));
						else if (isAutoImeModeNode)
							this.AutoImeMode = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isImeSentenceModeNode)
							this.ImeSentenceMode = (ImeSentenceMode)Serializer.DeserializeEnumValue(r.Value, typeof(ImeSentenceMode));
						else if (isSpreadScaleModeNode)
							this.spreadView.SpreadScaleMode = (ScaleMode)Serializer.DeserializeEnumValue(r.Value, typeof(ScaleMode));
						else if (isColumnSplitBoxPolicyNode)
							this.spreadView.ColumnSplitBoxPolicy = (SplitBoxPolicy)Serializer.DeserializeEnumValue(r.Value, typeof(SplitBoxPolicy));
						else if (isEditModePermanentNode)
							this.spreadView.EditModePermanent = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isEditModeReplaceNode)
							this.spreadView.EditModeReplace = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isHorizontalScrollBarHeightNode)
							this.HorizontalScrollBarHeight = XmlConvert.ToInt32(r.Value);
						else if (isHorizontalScrollBarPolicyNode)
							this.spreadView.HorizontalScrollBarPolicy = (ScrollBarPolicy)Serializer.DeserializeEnumValue(r.Value, typeof(ScrollBarPolicy));
						else if (isLeftTabNode)
							currentLeftTab = XmlConvert.ToInt32(r.Value);
						else if (isMoveActiveOnFocusNode)
							this.spreadView.MoveActiveOnFocus = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isRetainSelectionBlockNode)
							this.spreadView.RetainSelectionBlock = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isRowSplitBoxAlignment)
							this.spreadView.RowSplitBoxAlignment = (SplitBoxAlignment)Serializer.DeserializeEnumValue(r.Value, typeof(SplitBoxAlignment));
						else if (isRowSplitBoxPolicyNode)
							this.spreadView.RowSplitBoxPolicy = (SplitBoxPolicy)Serializer.DeserializeEnumValue(r.Value, typeof(SplitBoxPolicy));
						else if (isSelectionBlockOptionsNode)
							this.spreadView.SelectionBlockOptions = (SelectionBlockOptions)Serializer.DeserializeEnumValue(r.Value, typeof(SelectionBlockOptions));
						else if (isSheetCountNode)
							this.SheetCount = XmlConvert.ToInt32(r.Value);
						else if (isVisualStylesNode)
							this.spreadView.VisualStyles = (VisualStyles)Serializer.DeserializeEnumValue(r.Value, typeof(VisualStyles));
						else if (isAllowColumnMoveNode)
							this.AllowColumnMove = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isAllowRowMoveNode)
							this.AllowRowMove = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isShowDragBandOnMovingNode)
							this.ShowDragBandOnMoving = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isAllowColumnMoveMultipleNode)
							this.AllowColumnMoveMultiple = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isAllowRowMoveMultipleNode)
							this.AllowRowMoveMultiple = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isAllowUndoNode)
							this.AllowUndo = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isAllowSheetMoveNode)
							this.AllowSheetMove = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isGroupBarTextNode)
							this.GroupBarText = r.Value;
						else if (isTabStripPlacementNode)
							this.spreadView.TabStripPlacement = (TabStripPlacement)Serializer.DeserializeEnumValue(r.Value, typeof(TabStripPlacement));
						else if (isTabStripPolicyNode)
							this.spreadView.TabStripPolicy = (TabStripPolicy)Serializer.DeserializeEnumValue(r.Value, typeof(TabStripPolicy));
						else if (isTabStripRatioNode)
						{
							// Values of 1 or less are treated as fractions, and larger ones as
							// percentages. For example, 0.6 stays 0.6, while 60 becomes 60 / 100.0
							// = 0.6.
							double ratio = XmlConvert.ToDouble(r.Value);
							this.Workbook.SheetTabRatio = ratio <= 1 ? ratio : (ratio / 100.0);
						}
						else if (isVerticalScrollBarPolicyNode)
							this.spreadView.VerticalScrollBarPolicy = (ScrollBarPolicy)Serializer.DeserializeEnumValue(r.Value, typeof(ScrollBarPolicy));
						else if (isVerticalScrollBarWidthNode)
							this.VerticalScrollBarWidth = XmlConvert.ToInt32(r.Value);
						else if (isAllowCellContentFloatNode)
							this.AllowCellContentFloat = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (isVerticalScrollBarSmallChangeNode)
							this.VerticalScrollBarSmallChange = XmlConvert.ToInt32(r.Value);
						else if (isHorizontalScrollBarSmallChangeNode)
							this.HorizontalScrollBarSmallChange = XmlConvert.ToInt32(r.Value);
						else if (isTextTipDelayNode)
							this.TextTipDelay = XmlConvert.ToInt32(r.Value);
						else if (isTextTipPolicyNode)
							this.TextTipPolicy = (TextTipPolicy)Serializer.DeserializeEnumValue(r.Value, typeof(TextTipPolicy));
						else if (isRightToLeftNode)
							this.RightToLeft = (System.Windows.Forms.RightToLeft)Serializer.DeserializeEnumValue(r.Value, typeof(System.Windows.Forms.RightToLeft));
						// Text that arrives while no flag is set, such as text inside an
						// unrecognised element, matches no branch and is ignored.
						break;
					// Each flag is cleared only when its own end tag arrives while the flag is
					// set, so a stray end tag with another name leaves it alone.
					case XmlNodeType.EndElement:

						// Closing RootWorkbook ends the settings section; from here on, Sheets and
						// Sheet elements are recognised.
						if (isSettingNode && r.Name.Equals("RootWorkbook"))
							isSettingNode = false;
						else if (isActiveSheetIndexNode && r.Name.Equals("ActiveSheetIndex"))
							isActiveSheetIndexNode = false;
						else if (isAutoAdvanceNode && r.Name.Equals("AutoAdvance"))
							isAutoAdvanceNode = false;
						else if (isStatusBarVisibleNode && r.Name.Equals("StatusBarVisible"))
							isStatusBarVisibleNode = false;
						else if (isAllowDragDropNode && r.Name.Equals("AllowDragDrop"))
							isAllowDragDropNode = false;
						else if (isAllowDragFillNode && r.Name.Equals("AllowDragFill"))
							isAllowDragFillNode = false;
						else if (isRenderBoundFloatNode && r.Name.Equals("EnableDragFillMenu"))
							isRenderBoundFloatNode = false;
						else if (isAllowUserFormulasNode && r.Name.Equals("AllowUserFormulas"))
							isAllowUserFormulasNode = false;
						else if (isAllowUserZoomNode && r.Name.Equals("AllowUserZoom"))
							isAllowUserZoomNode = false;
						else if (isAutoClipboardNode && r.Name.Equals("AutoClipboard"))
							isAutoClipboardNode = false;
						else if (isAllowCellOverflowNode && r.Name.Equals("AllowCellOverflow"))
							isAllowCellOverflowNode = false;
						else if (isAllowEditOverflowNode && r.Name.Equals("AllowEditOverflow"))
							isAllowEditOverflowNode = false;
						else if (isRangeDragFillModeNode && r.Name.Equals("RangeDragFillMode"))
							isRangeDragFillModeNode = false;
						else if (isCustomFillSeriesListNode && isSeriesListNode && r.Name.Equals("SeriesList"))
							isSeriesListNode = false;
						else if (isCustomFillSeriesListNode && r.Name.Equals("CustomFillSeriesList"))
							isCustomFillSeriesListNode = false;
						else if (isDragFillDataOnlyNode && r.Name.Equals("DragFillDataOnly"))
							isDragFillDataOnlyNode = false;
						else if (isShowCellErrorsNode && r.Name.Equals("ShowCellErrors"))
							isShowCellErrorsNode = false;
						else if (isShowOutlineNode && r.Name.Equals("ShowOutline"))
							isShowOutlineNode = false;
						else if (isShowRowErrorsNode && r.Name.Equals("ShowRowErrors"))
							isShowRowErrorsNode = false;
						else if (isCellSpanSelectionPolicyNode && r.Name.Equals("CellSpanSelectionPolicy"))
							isCellSpanSelectionPolicyNode = false;
						else if (isAllowEditorReservedLocations && r.Name.Equals("AllowEditorReservedLocations"))
						{
							isAllowEditorReservedLocations = false;
						}
						else if (isAllowRowMoveDataAllowAddNew && r.Name.Equals("AllowRowMoveDataAllowAddNew"))
						{
							isAllowRowMoveDataAllowAddNew = false;
						}
						else if (isBackColorNode && r.Name.Equals("BackColor"))
							isBackColorNode = false;
						else if (isBackgroundImageNode && r.Name.Equals("BackgroundImage"))
						{
							// If the element's text did not yield an image, or the element had no
							// text, the background image is cleared.
							isBackgroundImageNode = false;
							if (!imageSet)
								this.BackgroundImage = null;
						}
						else if (isBackgroundImageLayoutNode && r.Name.Equals("BackgroundImageLayout"))
							isBackgroundImageLayoutNode = false;
						else if (isBorderCollapseNode && r.Name.Equals("BorderCollapse"))
							isBorderCollapseNode = false;
						else if (isScrollTipPolicy && r.Name.Equals("ScrollTipPolicy"))
							isScrollTipPolicy = false;
						else if (isScrollBarTrackPolicy && r.Name.Equals("ScrollBarTrackPolicy"))
							isScrollBarTrackPolicy = false;
						else if (isScrollBarShowMax && r.Name.Equals("ScrollBarShowMax"))
							isScrollBarShowMax = false;
						else if (isScrollBarMaxAlign && r.Name.Equals("ScrollBarMaxAlign"))
							isScrollBarMaxAlign = false;

						else if (isBorderStyleNode && r.Name.Equals("BorderStyle"))
							isBorderStyleNode = false;
						else if (isRightToLeftNode && r.Name.Equals("RightToLeft"))
							isRightToLeftNode = false;
						else if (isTabStripInsertTabNode && r.Name.Equals("TabStripInsertTab"))
							isTabStripInsertTabNode = false;
						else if (isUseOptimizedSelectionForTouchNode && r.Name.Equals("UseOptimizedSelectionForTouch"))
							isUseOptimizedSelectionForTouchNode = false;
						else if (isTouchSelectionGripperThicknessNode && r.Name.Equals("TouchSelectionGripperThickness"))
							isTouchSelectionGripperThicknessNode = false;
						else if (isTouchSelectionGripperLineColorNode && r.Name.Equals("TouchSelectionGripperLineColor"))
							isTouchSelectionGripperLineColorNode = false;
						else if (isTouchSelectionGripperBackColorNode && r.Name.Equals("TouchSelectionGripperBackColor"))
							isTouchSelectionGripperBackColorNode = false;
						else if (isTapToAddSelectionNode && r.Name.Equals("TapToAddSelection"))
							isTapToAddSelectionNode = false;
						else if (isShowGrippersInEditingStatusNode && r.Name.Equals("ShowGrippersInEditingStatus"))
							isShowGrippersInEditingStatusNode = false;
						else if (isAutoScrollWhenKeyboardShowing && r.Name.Equals("AutoScrollWhenKeyboardShowing"))
							isAutoScrollWhenKeyboardShowing = false;
						else if (isResizeZeroIndicatorNode && r.Name.Equals("ResizeZeroIndicator"))
							isResizeZeroIndicatorNode = false;
						else if (isInputScopeNameValueNode && r.Name.Equals("InputScope"))
							isInputScopeNameValueNode = false;
						else if (isPanningModeNode && r.Name.Equals("PanningMode"))
							isPanningModeNode = false;
						else if (isBoundaryFeedbackModeNode && r.Name.Equals("BoundaryFeedbackMode"))
							isBoundaryFeedbackModeNode = false;
						else if (isAllowUserToTouchZoomNode && r.Name.Equals("AllowUserToTouchZoom"))
							isAllowUserToTouchZoomNode = false;
						else if (isPaintSelectionBorderNode && r.Name.Equals("PaintSelectionBorder"))
							isPaintSelectionBorderNode = false;
						else if (isPaintSelectionHeaderNode && r.Name.Equals("PaintSelectionHeader"))
							isPaintSelectionHeaderNode = false;
						else if (isPaintActiveCellInSelectionNode && r.Name.Equals("PaintActiveCellInSelection"))
							isPaintActiveCellInSelectionNode = false;
						else if (isVerticalScrollbarModeNode && r.Name.Equals("VerticalScrollbarMode"))
							isVerticalScrollbarModeNode = false;
						else if (isHorizontalScrollbarModeNode && r.Name.Equals("HorizontalScrollbarMode"))
							isHorizontalScrollbarModeNode = false;
						else if (isTouchZoomSnapDistanceNode && r.Name.Equals("TouchZoomSnapDistance"))
							isTouchZoomSnapDistanceNode = false;
						else if (isSpreadHeaderIndicatorPositionAdjustingNode && r.Name.Equals("HeaderIndicatorPositionAdjusting"))
							isSpreadHeaderIndicatorPositionAdjustingNode = false;
						else if (isTouchZoomSnapPositionsNode && isTouchZoomSnapPositionItemNode && r.Name.Equals("TouchZoomSnapPoint"))
						{
							// The item is closed before the container. The inner end tag is tested
							// first, so TouchZoomSnapPoint does not close the outer flag.
							isTouchZoomSnapPositionItemNode = false;
						}
						else if (isTouchZoomSnapPositionsNode && r.Name.Equals("TouchZoomSnapPoints"))
						{
							// Closing the container stops any further snap point text from being
							// collected.
							isTouchZoomSnapPositionsNode = false;
						}
						else if (isTouchZoomSnapPositionNode && r.Name.Equals("TouchDropDownScale"))
							isTouchZoomSnapPositionNode = false;
						else if (isRowHeaderAutoWidthMaxNode && r.Name.Equals("RowHeaderAutoWidthMax"))
							isRowHeaderAutoWidthMaxNode = false;
						else if (isClipboardPasteToFillNode && r.Name.Equals("ClipboardPasteToFill"))
							isClipboardPasteToFillNode = false;
						else if (isButtonDrawModeNode && r.Name.Equals("ButtonDrawMode"))
							isButtonDrawModeNode = false;
						else if (isCellNoteIndicatorVisibleNode && r.Name.Equals("CellNoteIndicatorVisible"))
							isCellNoteIndicatorVisibleNode = false;
						else if (isClipboardOptionsNode && r.Name.Equals("ClipboardOptions"))
							isClipboardOptionsNode = false;
						else if (isAutofitColumnOptionsNode && r.Name.Equals("AutofitColumnOptions"))
							isAutofitColumnOptionsNode = false;
						else if (isAutofitRowOptionsNode && r.Name.Equals("AutofitRowOptions"))
							isAutofitRowOptionsNode = false;
						else if (isColumnSplitBoxAlignment && r.Name.Equals("ColumnSplitBoxAlignment"))
							isColumnSplitBoxAlignment = false;
						else if (isImeModeNode && r.Name.Equals("ImeMode"))
							isImeModeNode = false;
						else if (isAutoImeModeNode && r.Name.Equals("AutoImeMode"))
							isAutoImeModeNode = false;
						else if (isImeSentenceModeNode && r.Name.Equals("ImeSentenceMode"))
							isImeSentenceModeNode = false;
						else if (isSpreadScaleModeNode && r.Name.Equals("SpreadScaleMode"))
							isSpreadScaleModeNode = false;
						else if (isColumnSplitBoxPolicyNode && r.Name.Equals("ColumnSplitBoxPolicy"))
							isColumnSplitBoxPolicyNode = false;
						else if (isEditModePermanentNode && r.Name.Equals("EditModePermanent"))
							isEditModePermanentNode = false;
						else if (isEditModeReplaceNode && r.Name.Equals("EditModeReplace"))
							isEditModeReplaceNode = false;
						else if (isHorizontalScrollBarHeightNode && r.Name.Equals("HorizontalScrollBarHeight"))
							isHorizontalScrollBarHeightNode = false;
						else if (isHorizontalScrollBarPolicyNode && r.Name.Equals("HorizontalScrollBarPolicy"))
							isHorizontalScrollBarPolicyNode = false;
						else if (isLeftTabNode && r.Name.Equals("LeftTab"))
							isLeftTabNode = false;
						else if (isMoveActiveOnFocusNode && r.Name.Equals("MoveActiveOnFocus"))
							isMoveActiveOnFocusNode = false;
						else if (isRetainSelectionBlockNode && r.Name.Equals("RetainSelectionBlock"))
							isRetainSelectionBlockNode = false;
						else if (isRowSplitBoxAlignment && r.Name.Equals("RowSplitBoxAlignment"))
							isRowSplitBoxAlignment = false;
						else if (isRowSplitBoxPolicyNode && r.Name.Equals("RowSplitBoxPolicy"))
							isRowSplitBoxPolicyNode = false;
						else if (isSelectionBlockOptionsNode && r.Name.Equals("SelectionBlockOptions"))
							isSelectionBlockOptionsNode = false;
						else if (isSheetCountNode && r.Name.Equals("SheetCount"))
							isSheetCountNode = false;
						else if (isTabStripPlacementNode && r.Name.Equals("TabStripPlacement"))
							isTabStripPlacementNode = false;
						else if (isTabStripPolicyNode && r.Name.Equals("TabStripPolicy"))
							isTabStripPolicyNode = false;
						else if (isTabStripRatioNode && r.Name.Equals("TabStripRatio"))
							isTabStripRatioNode = false;
						else if (isVerticalScrollBarPolicyNode && r.Name.Equals("VerticalScrollBarPolicy"))
							isVerticalScrollBarPolicyNode = false;
						else if (isAllowCellContentFloatNode && r.Name.Equals("AllowCellContentFloat"))
							isAllowCellContentFloatNode = false;
						else if (isVerticalScrollBarWidthNode && r.Name.Equals("VerticalScrollBarWidth"))
							isVerticalScrollBarWidthNode = false;
						else if (isVerticalScrollBarSmallChangeNode && r.Name.Equals("VerticalScrollBarSmallChange"))
							isVerticalScrollBarSmallChangeNode = false;
						else if (isHorizontalScrollBarSmallChangeNode && r.Name.Equals("HorizontalScrollBarSmallChange"))
							isHorizontalScrollBarSmallChangeNode = false;
						else if (isTextTipDelayNode && r.Name.Equals("TextTipDelay"))
							isTextTipDelayNode = false;
						else if (isTextTipPolicyNode && r.Name.Equals("TextTipPolicy"))
							isTextTipPolicyNode = false;
						else if (isVisualStylesNode && r.Name.Equals("VisualStyles"))
							isVisualStylesNode = false;
						else if (isAllowColumnMoveNode && r.Name.Equals("AllowColumnMove"))
							isAllowColumnMoveNode = false;
						else if (isAllowRowMoveNode && r.Name.Equals("AllowRowMove"))
							isAllowRowMoveNode = false;
						else if (isShowDragBandOnMovingNode && r.Name.Equals("ShowDragBandOnMoving"))
							isShowDragBandOnMovingNode = false;
						else if (isAllowColumnMoveMultipleNode && r.Name.Equals("AllowColumnMoveMultiple"))
							isAllowColumnMoveMultipleNode = false;
						else if (isAllowRowMoveMultipleNode && r.Name.Equals("AllowRowMoveMultiple"))
							isAllowRowMoveMultipleNode = false;
						else if (isSuspendAnimationsNode && r.Name.Equals("SuspendAnimations"))
							isSuspendAnimationsNode = false;
						else if (isAllowUndoNode && r.Name.Equals("AllowUndo"))
							isAllowUndoNode = false;
						else if (isAllowSheetMoveNode && r.Name.Equals("AllowSheetMove"))
							isAllowSheetMoveNode = false;
						else if (isGroupBarTextNode && r.Name.Equals("GroupBarText"))
							isGroupBarTextNode = false;
						else if (isRightToLeftNode)
						{
							// While the RightToLeft flag is set, any end tag with another name
							// reaches this branch and is ignored here.
							if (r.Name.Equals("RightToLeft"))
								isRightToLeftNode = false;
						}
						break;
				}
			}

			// Sheets beyond the number of Sheet elements read are removed. For example, with 5
			// sheets and 3 Sheet elements, indices 4 and then 3 are removed.
			if (Sheets.Count > currentSheetCount)
			{
				// Removes from the end backwards, so no removal shifts an index that is still to
				// be visited.
				for (int i = Sheets.Count - 1; i >= currentSheetCount; i--)
				{
					Sheets.RemoveAt(i);
				}
			}

			// Skipped when no ActiveSheetIndex was read (-1) or when the index is at or beyond the
			// final sheet count.
			if (0 <= activeSheetIndex && activeSheetIndex < Sheets.Count)
			{
				// The raw field is moved off the target first, so the setter below sees a real
				// change even when the index equals the current one.
				if (this.spreadView.activeSheet == activeSheetIndex)
					this.spreadView.activeSheet = -1; // set to a nonexisting sheet to force the event

				this.spreadView.ActiveSheetIndex = activeSheetIndex;
			}
			// Applied only when it is inside the final sheet range. A value that is out of range
			// leaves LeftTab as it was.
			if (0 <= currentLeftTab && currentLeftTab < Sheets.Count)
			{
				this.spreadView.LeftTab = currentLeftTab;
			}

			// Pairs with SuspendCheckProtectedStructure at the start, once every sheet and setting
			// has been applied.
			ResumeCheckProtectedStructure();
			return true;

		}
		#endregion
	}
	#endregion
}
