/*
 * Builds and refreshes two cached context menus for worksheet drawings: one for selected shapes
 * and one for editing the points of a free-form path. Each menu is created once on first use and
 * stored in a field (cellContextMenu or sheetContextMenu). Later calls find its items again by
 * their Name and only reset visibility, enabled state, text and check marks for the current
 * selection. CreateGroupingItems supplies the grouping and ordering submenus that the shape menu
 * then looks up by name. A single selected chart frame is handed to ShowChartContextMenu instead,
 * and the point menu passes the clicked nodes to its click handler through its Tag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Controls;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.API.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;

internal sealed partial class SheetDrawingController
{
    /// <summary>
    /// Returns 4 items (Group, Order, BringToFront category, SendToBack category) when includeOrder
    /// is true, or 3 without Order. The two category items are placed at Length - 2 and Length - 1,
    /// so they land in slots 2 and 3, or slots 1 and 2. CreateShapeContextMenu calls this with true
    /// and then looks up "Group", "Order", "BringToFront" and "SendToBack" by name, so these names
    /// must not change.
    /// </summary>
    private ToolStripItem[] CreateGroupingItems(bool includeOrder)
    {
        Assembly assembly = typeof(SpreadChartContextMenuStrip).Assembly;
        // Icon edge length is 16 pixels scaled by DPI and rounded away from zero. For example,
        // scale 1.25 gives 20, 1.5 gives 24, and 1.03125 gives 16.5, which rounds to 17.
        int i = (int)Math.Round(16f * DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero);
        ToolStripItem[] items = new ToolStripItem[includeOrder ? 4 : 3];
        System.Resources.ResourceManager resource = SpreadResources.FolderErrorStrings;
        // The same Group bitmap is used for the top-level item and for the first entry of its
        // dropdown.
        var img = DPIUtils.GetIcon(assembly, "FarPoint.Win.Spread.SpreadResources.Group.ico", i).ToBitmap();
        var groupMenuItem = new ToolStripMenuItem(resource.GetString("ShapeContextMenu.Group"), img, null, "Group");
        // Clicks inside a dropdown are raised on its owning item's DropDownItemClicked, not on the
        // strip's ItemClicked. Each parent therefore routes them to OnContextMenuItemClicked2,
        // which receives them by item name.
        groupMenuItem.DropDownItemClicked += OnContextMenuItemClicked2;
        items[0] = groupMenuItem;
        var dropDownItems = groupMenuItem.DropDownItems;
        // This child shares the name "Group" with its parent. items["Group"] on the top collection
        // finds the parent, and groupItem.DropDownItems["Group"] finds this child.
        dropDownItems.Add(new ChartContextMenuItem(resource.GetString("ShapeContextMenu.Group"), img, null, "Group"));
        dropDownItems.Add(new ToolStripMenuItem(resource.GetString("ShapeContextMenu.Regroup"), DPIUtils.GetIcon(assembly, "FarPoint.Win.Spread.SpreadResources.Regroup.ico", i).ToBitmap(), null, "Regroup"));
        dropDownItems.Add(new ToolStripSeparator());
        dropDownItems.Add(new ToolStripMenuItem(resource.GetString("ShapeContextMenu.Ungroup"), DPIUtils.GetIcon(assembly, "FarPoint.Win.Spread.SpreadResources.Ungroup.ico", i).ToBitmap(), null, "Ungroup"));
        if (includeOrder)
        {
            var orderMenuItem = new ToolStripMenuItem(resource.GetString("ShapeContextMenu.Order"), null, null, "Order");
            orderMenuItem.DropDownItemClicked += OnContextMenuItemClicked2;
            items[1] = orderMenuItem;
            var orderDropDownItems = orderMenuItem.DropDownItems;
            // The Order submenu reuses the names BringToFrontSub, SendToBackSub, BringForward and
            // SendBackward that the category submenus also use. The click handler therefore sees
            // the same name whichever path the user takes.
            orderDropDownItems.Add(new ChartContextMenuItem(resource.GetString("ShapeContextMenu.BringToFront"), DPIUtils.GetIcon(assembly, "FarPoint.Win.Spread.SpreadResources.BringToFront.ico", i).ToBitmap(), null, "BringToFrontSub"));
            orderDropDownItems.Add(new ChartContextMenuItem(resource.GetString("ShapeContextMenu.SendToBack"), DPIUtils.GetIcon(assembly, "FarPoint.Win.Spread.SpreadResources.SendToBack.ico", i).ToBitmap(), null, "SendToBackSub"));
            orderDropDownItems.Add(new ChartContextMenuItem(resource.GetString("ShapeContextMenu.Order.BringForward"), DPIUtils.GetIcon(assembly, "FarPoint.Win.Spread.SpreadResources.BringForward.ico", i).ToBitmap(), null, "BringForward"));
            orderDropDownItems.Add(new ChartContextMenuItem(resource.GetString("ShapeContextMenu.Order.SendBackward"), DPIUtils.GetIcon(assembly, "FarPoint.Win.Spread.SpreadResources.SendBackward.ico", i).ToBitmap(), null, "SendBackward"));
        }
        // The category items are built after Order so that the index arithmetic puts them in the
        // last two slots whether or not Order exists.
        var pMenu = new ChartContextMenuItem(resource.GetString("ShapeContextMenu.BringToFrontCategory"), null, null, "BringToFront");
        pMenu.DropDownItemClicked += OnContextMenuItemClicked2;
        items[items.Length - 2] = pMenu;
        var pDropDownItems = pMenu.DropDownItems;
        var Item = new ChartContextMenuItem(resource.GetString("ShapeContextMenu.BringToFront"), DPIUtils.GetIcon(assembly, "FarPoint.Win.Spread.SpreadResources.BringToFront.ico", i).ToBitmap(), null, "BringToFrontSub");
        // pMenu.p_b is given the same BringToFrontSub item that is added as the first entry of its
        // dropdown.
        pMenu.p_b = Item;
        pDropDownItems.Add(Item);
        pDropDownItems.Add(new ChartContextMenuItem(resource.GetString("ShapeContextMenu.BringForward"), DPIUtils.GetIcon(assembly, "FarPoint.Win.Spread.SpreadResources.BringForward.ico", i).ToBitmap(), null, "BringForward"));
        var pMenu2 = new ChartContextMenuItem(resource.GetString("ShapeContextMenu.SendToBackCategory"), null, null, "SendToBack");
        pMenu2.DropDownItemClicked += OnContextMenuItemClicked2;
        items[items.Length - 1] = pMenu2;
        var pDropDownItems2 = pMenu2.DropDownItems;
        var Item2 = new ChartContextMenuItem(resource.GetString("ShapeContextMenu.SendToBack"), DPIUtils.GetIcon(assembly, "FarPoint.Win.Spread.SpreadResources.SendToBack.ico", i).ToBitmap(), null, "SendToBackSub");
        // As with pMenu, pMenu2.p_b gets the same item that becomes the first entry of its own
        // dropdown.
        pMenu2.p_b = Item2;
        pDropDownItems2.Add(Item2);
        pDropDownItems2.Add(new ChartContextMenuItem(resource.GetString("ShapeContextMenu.SendBackward"), DPIUtils.GetIcon(assembly, "FarPoint.Win.Spread.SpreadResources.SendBackward.ico", i).ToBitmap(), null, "SendBackward"));
        return items;
    }

    /// <summary>
    /// Returns true only when the frame is non-null, has type Chart, and holds a ChartObject whose
    /// AssociatedObject is a SpreadChart. Every other case returns false.
    /// </summary>
    private bool IsChartFrame(GraphicFrame frame)
    {
        if (frame != null && frame.Type == ShapeType.Chart && frame.GraphicObject is ChartObject chartObject && chartObject.AssociatedObject is FarPoint.Win.Spread.Chart.SpreadChart)
            return true;
        return false;
    }

    /// <summary>
    /// Returns null when no menu should be shown. For a single selected chart it returns the chart
    /// menu. Otherwise it returns the cached cellContextMenu, reconfigured for the current
    /// selection.
    /// </summary>
    private ContextMenuStrip CreateShapeContextMenu(DrawingObject drawingObject)
    {
        // The out flags from FindSelectedShape set the starting visibility of Edit Text, the
        // settings group and the format item, and selectionCount decides single versus multiple
        // selection.
        Shape result = FindSelectedShape(drawingObject, out var showEditText, out var showSettings, out var showFormatItem, out var selectionCount);
        GraphicFrame chartFrame;
        // Only a single selected chart frame takes the chart route. A chart frame without an
        // associated SpreadChart returns null, so no menu is shown.
        if (result != null && (chartFrame = (object)result as GraphicFrame) != null && chartFrame.Type == ShapeType.Chart && selectionCount == 1)
        {
            if (!IsChartFrame(chartFrame))
                return null;
            return ShowChartContextMenu(chartFrame, chartFrame.GraphicObject as ChartObject);
        }
        // A result that resolves to a chart hit-test element gets no shape menu.
        if (ChartHitTestResult.FromElement(result) != null)
            return null;
        var ralraNo = spreadControl;
        var contextMenuStripEx = cellContextMenu;
        ToolStripItemCollection items;
        ToolStripMenuItem editTextItem;
        ToolStripMenuItem editPointsItem;
        ToolStripSeparator separator;
        ToolStripSeparator separator2;
        // On first use the items are added in this order: the edit items, a separator, EditText,
        // EditPoints, editingToolStripSeparator, the grouping items, then SettingsSeparator.
        // SlicerSettings, SetAsDefaultShape and FormatComment are appended after it later, only
        // when first needed.
        if (contextMenuStripEx == null)
        {
            cellContextMenu = contextMenuStripEx = new ContextMenuStripEx();
            contextMenuStripEx.Renderer = ralraNo.ActiveSkin.ContextMenuRenderer;
            items = contextMenuStripEx.Items;
            items.AddRange(SpreadChartContextMenuStrip.CreateEditItems(true));
            items.Add(new ToolStripSeparator());
            Image img = DPIUtils.GetIcon(typeof(SpreadChartContextMenuStrip).Assembly, "FarPoint.Win.Spread.SpreadResources.EditText.ico", (int)(16f * DPIUtils.ScaleFactor)).ToBitmap();
            editTextItem = new ToolStripMenuItem(SpreadResources.FolderErrorStrings.GetString("ShapeContextMenu.EditText"), img, null, "EditText");
            items.Add(editTextItem);
            img = DPIUtils.GetIcon(typeof(SpreadChartContextMenuStrip).Assembly, "FarPoint.Win.Spread.SpreadResources.EditPoints.ico", (int)(16f * DPIUtils.ScaleFactor)).ToBitmap();
            editPointsItem = new ToolStripMenuItem(SpreadResources.FolderErrorStrings.GetString("ShapeContextMenu.EditPoint"), img, null, "EditPoints");
            items.Add(editPointsItem);
            separator = new ToolStripSeparator();
            separator.Name = "editingToolStripSeparator";
            items.Add(separator);
            items.AddRange(CreateGroupingItems(true));
            separator2 = new ToolStripSeparator
            {
                Name = "SettingsSeparator"
            };
            items.Add(separator2);
            // Handlers are attached only in the creation branch, so reusing the cached menu does
            // not add them a second time.
            contextMenuStripEx.Closing += OnContextMenuClosingCheckTarget;
            contextMenuStripEx.ItemClicked += OnContextMenuItemClicked2;
        }
        else
        {
            // Later calls recover items by the Names given at creation, and the casts depend on
            // those names mapping to the same item kinds.
            separator2 = (ToolStripSeparator)contextMenuStripEx.Items["SettingsSeparator"];
            editTextItem = (ToolStripMenuItem)contextMenuStripEx.Items["EditText"];
            editPointsItem = (ToolStripMenuItem)contextMenuStripEx.Items["EditPoints"];
            separator = (ToolStripSeparator)contextMenuStripEx.Items["editingToolStripSeparator"];
            items = contextMenuStripEx.Items;
        }
        // The slicer item is hidden at the start of every call and shown again only in the Slicer
        // case below.
        var slicerSettingsItem = (ToolStripMenuItem)contextMenuStripEx.Items["SlicerSettings"];
        if (slicerSettingsItem != null)
            slicerSettingsItem.Visible = false;
        var setDefaultItem = (ToolStripMenuItem)contextMenuStripEx.Items["SetAsDefaultShape"];
        var formatCommentItem = (ToolStripMenuItem)contextMenuStripEx.Items["FormatComment"];
        bool setDefaultShapeVisible = false;
        bool slicerSettingsVisible = false;
        bool enableEditText;
        bool enableEditPoints;
        ShapeType type;
        bool isSingleSelection = selectionCount == 1;
        if (result != null)
        {
            type = result.Type;
            // Edit Text is offered only when exactly one shape is selected.
            showEditText &= isSingleSelection;
            if (isSingleSelection)
            {
                enableEditText = ralraNo.ActiveView.CanEditShapeText(result);
                // Points can be edited when the shape supports it and either it is unlocked or the
                // worksheet's locks allow EditObjects.
                enableEditPoints = result.CanEditPoints && (!result.Locked || SpreadView.IsEditAllowed(result.WorksheetDrawing.Worksheet, WorksheetLocks.EditObjects));
            }
            else
            {
                enableEditText = enableEditPoints = false;
            }
            if (showSettings)
            {
                // Comment: show the format item and possibly Set As Default. FormControl: show the
                // format item only. Pictures: add nothing. Slicer: add the settings item if needed
                // and disable text and point editing. Any other type: offer Set As Default unless
                // the shape is a connector.
                switch (type)
                {
                    case ShapeType.Comment:
                        showFormatItem = true;
                        setDefaultShapeVisible = !result.Connector && result.Type != ShapeType.FormControl;
                        break;
                    case ShapeType.FormControl:
                        showFormatItem = true;
                        break;
                    case ShapeType.LinkedPicture:
                    case ShapeType.Picture:
                        break;
                    case ShapeType.Slicer:
                        if (slicerSettingsItem == null)
                        {
                            Image img = DPIUtils.GetIcon(typeof(SpreadChartContextMenuStrip).Assembly, "FarPoint.Win.Spread.SpreadResources.SlicerSettings.ico", (int)(16f * DPIUtils.ScaleFactor)).ToBitmap();
                            slicerSettingsItem = new ToolStripMenuItem(SpreadResources.FolderErrorStrings.GetString("ShapeContextMenu.SlicerSettings"), img, null, "SlicerSettings");
                            contextMenuStripEx.Items.Add(slicerSettingsItem);
                        }
                        slicerSettingsItem.Visible = slicerSettingsVisible = true;
                        enableEditPoints = enableEditText = false;
                        break;
                    default:
                        setDefaultShapeVisible = !result.Connector && result.Type != ShapeType.FormControl;
                        break;
                }
            }
            else
            {
                // showFormatItem is not cleared here, so it keeps the value that came from
                // FindSelectedShape.
                setDefaultShapeVisible = slicerSettingsVisible = false;
            }
        }
        else
        {
            enableEditText = enableEditPoints = false;
            // With no result, type becomes Mixed. The format item then uses the control caption,
            // and Cut, Copy and Delete stay enabled.
            type = ShapeType.Mixed;
        }
        if (setDefaultShapeVisible)
        {
            // SetAsDefaultShape is created the first time it is needed. Afterwards it is only
            // hidden, never removed.
            if (setDefaultItem == null)
            {
                setDefaultItem = new ToolStripMenuItem(SpreadResources.FolderErrorStrings.GetString("ShapeContextMenu.SetAsDefaultShape"), null, null, "SetAsDefaultShape");
                contextMenuStripEx.Items.Add(setDefaultItem);
            }
            setDefaultItem.Visible = true;
        }
        else if (setDefaultItem != null)
        {
            setDefaultItem.Visible = false;
        }
        // FormatComment exists after the first call. Its caption is chosen on every call: the
        // comment string for Comment shapes and the control string otherwise.
        if (formatCommentItem == null)
        {
            Image img = DPIUtils.GetIcon(typeof(SpreadChartContextMenuStrip).Assembly, "FarPoint.Win.Spread.SpreadResources.FormatControl.ico", (int)(16f * DPIUtils.ScaleFactor)).ToBitmap();
            formatCommentItem = new ToolStripMenuItem(null, img, null, "FormatComment");
            contextMenuStripEx.Items.Add(formatCommentItem);
        }
        formatCommentItem.Visible = showFormatItem;
        formatCommentItem.Text = type == ShapeType.Comment ? SpreadResources.FolderErrorStrings.GetString("ShapeContextMenu.FormatComment") : SpreadResources.FolderErrorStrings.GetString("ShapeContextMenu.FormatControl");
        // SettingsSeparator is shown only if at least one of the three items that can follow it is
        // shown.
        separator2.Visible = setDefaultShapeVisible | slicerSettingsVisible | showFormatItem;
        Worksheet worksheet = ((GrapeCity.Spreadsheet.Workbook)spreadControl.Workbook).ActiveSheet;
        WorksheetDrawing worksheetDrawing = worksheet.Drawing;
        // hasRegroupShapes becomes true as soon as any selected shape reports Regroupable.
        Shape[] selectedShapes = GetSelectedShapes(worksheetDrawing.SelectedDrawingObjects, true);
        bool hasRegroupShapes = false;
        int shapesCount = selectedShapes.Length;
        for (int i = 0; i < shapesCount; i++)
        {
            if (selectedShapes[i].Regroupable)
            {
                hasRegroupShapes = true;
                break;
            }
        }
        ToolStripMenuItem groupItem = (ToolStripMenuItem)items["Group"];
        bool enableGroup;
        bool enableUngroup = false;
        bool isOrder;
        // Comment uses the Order menu and hides Group. FormControl uses Order and shows Group.
        // Every other single type, and any multiple selection, uses the two category menus and
        // shows Group.
        if (isSingleSelection)
        {
            switch (result.Type)
            {
                case ShapeType.Comment:
                    isOrder = true;
                    enableGroup = false;
                    break;
                case ShapeType.FormControl:
                    isOrder = enableGroup = true;
                    break;
                default:
                    isOrder = false;
                    enableGroup = true;
                    break;
            }
        }
        else
        {
            isOrder = false;
            enableGroup = true;
        }
        // Ungroup is enabled if any selected shape is a group or sits inside one.
        for (int i = 0; i < shapesCount; i++)
        {
            if (selectedShapes[i] is GroupShape || selectedShapes[i].Parent is GroupShape)
            {
                enableUngroup = true;
                break;
            }
        }
        // Exactly one of two layouts is visible: the Order submenu, or the BringToFront and
        // SendToBack categories.
        if (!isOrder)
        {
            items["BringToFront"].Visible = true;
            items["SendToBack"].Visible = true;
            items["Order"].Visible = false;
        }
        else
        {
            items["BringToFront"].Visible = false;
            items["SendToBack"].Visible = false;
            items["Order"].Visible = true;
        }
        // This selection comes from the IWorksheet shape collection and is the one used for the
        // grouping checks below.
        var selectedShapes2 = ((IWorksheet)worksheet).Shapes.SelectedShapes;
        if (enableGroup)
        {
            items["Group"].Visible = true;
            // Grouping needs more than one selected shape, and the first one must have no parent
            // group. With a single chart selected, the chart's selected children are checked
            // instead. For example, two selected children with no parent group enable Group.
            bool enableGroupShape = selectedShapes2.Count > 1;
            if (enableGroupShape)
            {
                enableGroupShape = selectedShapes2[0].ParentGroup == null;
            }
            else
            {
                var shape = selectedShapes2[0];
                if (shape.Type == ShapeType.Chart)
                {
                    IShape[] shapes;
                    IShape[] childShapes = ((ICompositeShape)shape).GetSelectedChilds();
                    shapes = childShapes;
                    enableGroupShape = shapes != null && shapes.Length > 1 && shapes[0].ParentGroup == null;
                }
            }
            // The top-level Group item stays enabled if any of its subitems can act, or if isOrder
            // is true.
            items["Group"].Enabled = isOrder | hasRegroupShapes | enableUngroup | enableGroupShape;
            var dropDownItems2 = groupItem.DropDownItems;
            dropDownItems2["Regroup"].Enabled = hasRegroupShapes;
            dropDownItems2["Ungroup"].Enabled = enableUngroup;
            dropDownItems2["Group"].Enabled = enableGroupShape;
        }
        else
        {
            items["Group"].Visible = false;
        }
        if (setDefaultItem != null & setDefaultShapeVisible)
        {
            // Set As Default is enabled only when IsSingleSelectedShape accepts the current
            // selection.
            setDefaultItem.Enabled = IsSingleSelectedShape(selectedShapes2);
        }
        // If the first selected shape belongs to a chart, the ordering items depend on that
        // chart's composite contents.
        Shape chartShape = selectedShapes[0].FindChartShape(false);
        if (chartShape != null)
        {
            var compositeShape = (object)chartShape as ICompositeShape;
            // With more than one child in the chart, ordering is always enabled. Otherwise it
            // depends on whether the target shape has a selected child.
            if (compositeShape.Count > 1)
            {
                if (isOrder)
                {
                    items["Order"].Enabled = true;
                }
                else
                {
                    items["BringToFront"].Enabled = true;
                    items["SendToBack"].Enabled = true;
                }
            }
            else
            {
                Shape targetShape = worksheetDrawing.FindTargetSelectedShape(selectedShapes[0]);
                ICompositeShape model = (object)targetShape as ICompositeShape;
                if (model != null && model.ContainsSelectedChild())
                {
                    items["BringToFront"].Enabled = true;
                    items["SendToBack"].Enabled = true;
                }
                else
                {
                    items["BringToFront"].Enabled = false;
                    items["SendToBack"].Enabled = false;
                }
            }
        }
        else if (((IWorksheet)worksheet).Shapes.Count == 1 && shapesCount > 0)
        {
            var compositeShape = (object)selectedShapes[0].Root as ICompositeShape;
            if (compositeShape != null && compositeShape.ContainsSelectedChild())
            {
                items["BringToFront"].Enabled = true;
                items["SendToBack"].Enabled = true;
            }
            else
            {
                items["BringToFront"].Enabled = false;
                items["SendToBack"].Enabled = false;
            }
        }
        else if (isOrder)
        {
            items["Order"].Enabled = true;
        }
        else
        {
            items["BringToFront"].Enabled = true;
            items["SendToBack"].Enabled = true;
        }
        // Edit Text can be visible but disabled. Edit Points is hidden rather than disabled, and
        // the separator appears only if either editing item is enabled.
        editTextItem.Enabled = enableEditText;
        editTextItem.Visible = showEditText;
        editPointsItem.Visible = enableEditPoints;
        separator.Visible = enableEditText | enableEditPoints;
        // For comments, Cut and Copy are disabled and Delete is hidden. These names come from the
        // items added by CreateEditItems.
        bool visible = type != ShapeType.Comment;
        items["Cut"].Enabled = visible;
        items["Copy"].Enabled = visible;
        items["Delete"].Visible = visible;
        return contextMenuStripEx;
    }

    /// <summary>
    /// Configures the point-editing menu. isSegment chooses between segment items and vertex items.
    /// A negative nodeIndex or nextNodeIndex yields a null node, and the clicked nodes are passed
    /// to the click handler through Tag.
    /// </summary>
    private ContextMenuStrip CreatePointContextMenu(Worksheet worksheet, Shape shape, SpreadView view, int left, int top, double zoomFactor, FreeFormNode node, int pathIndex, int nodeIndex, int nextNodeIndex, bool isSegment)
    {
        var spread = spreadControl;
        var worksheetDrawing = worksheet.Drawing;
        var freeFormPointContextMenuStripEx = sheetContextMenu;
        ToolStripMenuItem addPointItem;
        ToolStripMenuItem deletePointItem;
        ToolStripMenuItem deleteSegmentItem;
        ToolStripMenuItem openFigureItem;
        ToolStripMenuItem closeFigureItem;
        ToolStripMenuItem smoothPointItem;
        ToolStripMenuItem straightPointItem;
        ToolStripMenuItem cornerPointItem;
        ToolStripMenuItem straightSegmentItem;
        ToolStripMenuItem curvedSegmentItem;
        ToolStripMenuItem exitEditItem;
        FreeFormBuilder freeFormBuilder;
        bool isClosedPath;
        FreeFormNode? node1;
        FreeFormNode? node2;
        // The first call builds the full menu in this order: path commands, separator, segment and
        // point types, separator, then ExitEditPoint. AddPoint and ExitEditPoint are not fetched
        // again later because their state never changes after creation.
        if (freeFormPointContextMenuStripEx == null)
        {
            sheetContextMenu = freeFormPointContextMenuStripEx = new ContextMenuStripEx();
            freeFormPointContextMenuStripEx.Renderer = spread.ActiveSkin.ContextMenuRenderer;
            addPointItem = new ChartContextMenuItem(SpreadResources.FolderErrorStrings.GetString("ShapePointContextMenu.AddPoint"), null, null, "AddPoint");
            deletePointItem = new ToolStripMenuItem(SpreadResources.FolderErrorStrings.GetString("ShapePointContextMenu.DeletePoint"), null, null, "DeletePoint");
            deleteSegmentItem = new ToolStripMenuItem(SpreadResources.FolderErrorStrings.GetString("ShapePointContextMenu.DeleteSegment"), null, null, "DeleteSegment");
            openFigureItem = new ToolStripMenuItem(SpreadResources.FolderErrorStrings.GetString("ShapePointContextMenu.OpenPath"), null, null, "OpenPath");
            closeFigureItem = new ToolStripMenuItem(SpreadResources.FolderErrorStrings.GetString("ShapePointContextMenu.ClosePath"), null, null, "ClosePath");
            smoothPointItem = new ToolStripMenuItem(SpreadResources.FolderErrorStrings.GetString("ShapePointContextMenu.SmoothPoint"), null, null, "SmoothPoint");
            straightPointItem = new ToolStripMenuItem(SpreadResources.FolderErrorStrings.GetString("ShapePointContextMenu.StraightPoint"), null, null, "StraightPoint");
            cornerPointItem = new ToolStripMenuItem(SpreadResources.FolderErrorStrings.GetString("ShapePointContextMenu.CornerPoint"), null, null, "CornerPoint");
            straightSegmentItem = new ToolStripMenuItem(SpreadResources.FolderErrorStrings.GetString("ShapePointContextMenu.StraightSegment"), null, null, "StraightSegment");
            curvedSegmentItem = new ToolStripMenuItem(SpreadResources.FolderErrorStrings.GetString("ShapePointContextMenu.CurvedSegment"), null, null, "CurvedSegment");
            exitEditItem = new ToolStripMenuItem(SpreadResources.FolderErrorStrings.GetString("ShapePointContextMenu.ExitEditPoint"), null, null, "ExitEditPoint");
            freeFormPointContextMenuStripEx.Items.Add(addPointItem);
            freeFormPointContextMenuStripEx.Items.Add(deleteSegmentItem);
            freeFormPointContextMenuStripEx.Items.Add(deletePointItem);
            freeFormPointContextMenuStripEx.Items.Add(openFigureItem);
            freeFormPointContextMenuStripEx.Items.Add(closeFigureItem);
            var separator = new ToolStripSeparator
            {
                Name = "SettingsSeparator1"
            };
            freeFormPointContextMenuStripEx.Items.Add(separator);
            freeFormPointContextMenuStripEx.Items.Add(straightSegmentItem);
            freeFormPointContextMenuStripEx.Items.Add(curvedSegmentItem);
            freeFormPointContextMenuStripEx.Items.Add(smoothPointItem);
            freeFormPointContextMenuStripEx.Items.Add(straightPointItem);
            freeFormPointContextMenuStripEx.Items.Add(cornerPointItem);
            separator = new ToolStripSeparator
            {
                Name = "SettingsSeparator2"
            };
            freeFormPointContextMenuStripEx.Items.Add(separator);
            freeFormPointContextMenuStripEx.Items.Add(exitEditItem);
            // ItemClicked is attached only once, when the menu is built.
            freeFormPointContextMenuStripEx.ItemClicked += new ToolStripItemClickedEventHandler(OnContextMenuItemClicked);
        }
        else
        {
            deletePointItem = (ToolStripMenuItem)freeFormPointContextMenuStripEx.Items["DeletePoint"];
            deleteSegmentItem = (ToolStripMenuItem)freeFormPointContextMenuStripEx.Items["DeleteSegment"];
            smoothPointItem = (ToolStripMenuItem)freeFormPointContextMenuStripEx.Items["SmoothPoint"];
            straightPointItem = (ToolStripMenuItem)freeFormPointContextMenuStripEx.Items["StraightPoint"];
            cornerPointItem = (ToolStripMenuItem)freeFormPointContextMenuStripEx.Items["CornerPoint"];
            straightSegmentItem = (ToolStripMenuItem)freeFormPointContextMenuStripEx.Items["StraightSegment"];
            curvedSegmentItem = (ToolStripMenuItem)freeFormPointContextMenuStripEx.Items["CurvedSegment"];
            openFigureItem = (ToolStripMenuItem)freeFormPointContextMenuStripEx.Items["OpenPath"];
            closeFigureItem = (ToolStripMenuItem)freeFormPointContextMenuStripEx.Items["ClosePath"];
        }
        var deletePointItem2 = deletePointItem;
        var smoothPointItem2 = smoothPointItem;
        // A vertex shows DeletePoint, SmoothPoint, StraightPoint and CornerPoint. A segment shows
        // DeleteSegment, StraightSegment and CurvedSegment. AddPoint, OpenPath, ClosePath and
        // ExitEditPoint are always shown.
        var visible = straightPointItem.Visible = cornerPointItem.Visible = !isSegment;
        bool v;
        smoothPointItem2.Visible = v = visible;
        deletePointItem2.Visible = v;
        var deleteSegmentItem2 = deleteSegmentItem;
        var straightSegmentItem2 = straightSegmentItem;
        curvedSegmentItem.Visible = visible = isSegment;
        bool flag2;
        straightSegmentItem2.Visible = flag2 = visible;
        deleteSegmentItem2.Visible = flag2;
        // The builder is recreated on every call from the current shape, view, offset and zoom, so
        // the path state it reports is up to date.
        freeFormBuilder = CreateFreeFormBuilder(worksheetDrawing.Worksheet, shape, view, left, top, zoomFactor);
        isClosedPath = freeFormBuilder.IsClosedPath(pathIndex);
        // For a closed path, OpenPath and DeleteSegment are enabled. For an open path, only
        // ClosePath is enabled.
        openFigureItem.Enabled = isClosedPath;
        closeFigureItem.Enabled = !isClosedPath;
        deleteSegmentItem.Enabled = isClosedPath;
        if (nodeIndex >= 0)
        {
            node1 = freeFormBuilder.GetNode(pathIndex, nodeIndex);
        }
        else
        {
            FreeFormNode? nullable = null;
            node1 = nullable;
        }
        if (nextNodeIndex >= 0)
        {
            node2 = freeFormBuilder.GetNode(pathIndex, nextNodeIndex);
        }
        else
        {
            FreeFormNode? nullable = null;
            node2 = nullable;
        }
        if (isSegment)
        {
            // Segment type is read from node2, the next node. If it is Line, StraightSegment is
            // checked and disabled while CurvedSegment is enabled. If it is Bezier, CurvedSegment
            // is checked and disabled while StraightSegment is enabled. If node2 is null, both are
            // unchecked, StraightSegment is enabled and CurvedSegment is disabled.
            straightSegmentItem.CheckState = (node2.HasValue ? node2.GetValueOrDefault().SegmentType == SegmentType.Line : false) ? CheckState.Checked : CheckState.Unchecked;
            straightSegmentItem.Enabled = node2.HasValue ? (node2.GetValueOrDefault().SegmentType != SegmentType.Line) : true;
            curvedSegmentItem.CheckState = (node2.HasValue ? node2.GetValueOrDefault().SegmentType == SegmentType.Bezier : false) ? CheckState.Checked : CheckState.Unchecked;
            curvedSegmentItem.Enabled = node2.HasValue ? node2.GetValueOrDefault().SegmentType == SegmentType.Line : false;
        }
        else
        {
            // Smooth maps to SmoothPoint, Symmetric to StraightPoint and Corner to CornerPoint.
            // Any other EditingType leaves the check states from the previous use.
            switch (node.EditingType)
            {
                case EditingType.Smooth:
                    smoothPointItem.CheckState = CheckState.Checked;
                    straightPointItem.CheckState = cornerPointItem.CheckState = CheckState.Unchecked;
                    break;
                case EditingType.Symmetric:
                    straightPointItem.CheckState = CheckState.Checked;
                    smoothPointItem.CheckState = cornerPointItem.CheckState = CheckState.Unchecked;
                    break;
                case EditingType.Corner:
                    cornerPointItem.CheckState = CheckState.Checked;
                    smoothPointItem.CheckState = straightPointItem.CheckState = CheckState.Unchecked;
                    break;
            }
        }
        // The Tag carries the clicked node plus the nullable current and next nodes for the click
        // handler to read.
        freeFormPointContextMenuStripEx.Tag = new Tuple<FreeFormNode, FreeFormNode?, FreeFormNode?>(node, node1, node2);
        freeFormPointContextMenuStripEx.Closing += new ToolStripDropDownClosingEventHandler(OnContextMenuClosingSelectTarget);
        return freeFormPointContextMenuStripEx;
    }
}
