/*
 * Builds and refreshes the right-click menus for drawing objects in the spreadsheet editor: one
 * for a single chart, and one for other shapes and multi-selections. Each menu is created once,
 * cached in a field and wired to the shared closing and item-click handlers. Later calls only
 * toggle Visible and Enabled on items found by their Name keys. BuildShapeContextMenu finds the
 * selected shape and hands a lone chart selection to BuildChartContextMenu, which may return a
 * menu the chart supplies instead. CreateGroupingMenuItems makes the Group, Order, BringToFront
 * and SendToBack entries that both menus look up by name, so those names must match the lookups.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;

using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Controls;

internal sealed partial class ShapeEditor
{
    /// <summary>
    /// These typed constants are compared against sheet types, lock flags and shape types below.
    /// NoShapeType is the type recorded when no shape is found, so it matches none of the switch
    /// cases.
    /// </summary>
    private const WorksheetType ChartSheetType = (WorksheetType)4;
    private const WorksheetLocks ObjectsLock = (WorksheetLocks)1;
    private const ShapeType ChartShapeType = (ShapeType)3;
    private const ShapeType CommentShapeType = (ShapeType)4;
    private const ShapeType FormControlShapeType = (ShapeType)8;
    private const ShapeType NonDefaultableShapeTypeA = (ShapeType)11;
    private const ShapeType NonDefaultableShapeTypeB = (ShapeType)13;
    private const ShapeType SlicerShapeType = (ShapeType)25;
    private const ShapeType NoShapeType = unchecked((ShapeType)(-2));

    /// <summary>
    /// Returns the chart's own ContextMenuStrip when the chart has replaced the default one.
    /// Otherwise it builds the shared chart menu once and updates it for the given shape. shape
    /// supplies the group state, and chartObj supplies the SpreadChart, which may be null.
    /// </summary>
    private ContextMenuStrip BuildChartContextMenu(IShape shape, ChartObject chartObj)
    {
        SpreadChart spreadChart = chartObj.AssociatedObject as SpreadChart;
        if (spreadChart != null && !spreadChart.HasDefaultContextMenu() && spreadChart.ContextMenuStrip != null)
        {
            return spreadChart.ContextMenuStrip;
        }
        // The chart menu is built on the first call and then reused, so its item list is fixed by
        // that first call. The chart-specific items are added only if that first chart was a
        // SpreadChart.
        ContextMenuStripEx contextMenuStripEx = this.chartContextMenu;
        if (contextMenuStripEx == null)
        {
            this.chartContextMenu = (contextMenuStripEx = new ContextMenuStripEx());
            contextMenuStripEx.Renderer = this.spread.ActiveSkin.ContextMenuRenderer;
            ToolStripItemCollection items = contextMenuStripEx.Items;
            items.AddRange(SpreadChartContextMenuStrip.CreateCutCopyPasteItems(true));
            items.Add(new ToolStripSeparator());
            items.AddRange(SpreadChartContextMenuStrip.CreateSeriesMenuItems());
            items.Add(new ToolStripSeparator());
            // Passing false leaves out the Order submenu, so the grouping items added here are
            // Group, BringToFront and SendToBack.
            items.AddRange(this.CreateGroupingMenuItems(false));
            if (spreadChart != null)
            {
                items.Add(new ToolStripSeparator());
                items.AddRange(SpreadChartContextMenuStrip.CreateChartMenuItems(spreadChart, true));
            }
            // Closing and ItemClicked are subscribed only when the menu is created, so reusing the
            // cached menu attaches no duplicate handlers.
            contextMenuStripEx.Closing += this.OnShapeMenuClosing;
            contextMenuStripEx.ItemClicked += this.OnShapeMenuItemClicked;
        }
        // This lookup depends on CreateGroupingMenuItems having added a ToolStripMenuItem named
        // Group; the cast would throw on any other item type.
        ToolStripMenuItem toolStripMenuItem = (ToolStripMenuItem)contextMenuStripEx.Items["Group"];
        ToolStripItemCollection dropDownItems = toolStripMenuItem.DropDownItems;
        bool flag = shape.ParentGroup != null;
        bool regroupable = shape.Regroupable;
        // For a chart the Group subitem always stays disabled. Ungroup needs a parent group and
        // Regroup needs shape.Regroupable, and the parent item is enabled when either of them
        // holds.
        toolStripMenuItem.Enabled = (flag || regroupable);
        dropDownItems["Group"].Enabled = false;
        dropDownItems["Ungroup"].Enabled = flag;
        dropDownItems["Regroup"].Enabled = regroupable;
        // On a chart sheet, Cut, Delete and both restacking items are hidden rather than disabled,
        // while Copy and paste remain.
        bool flag2 = ((ISheet)this.spread.ActiveSheet.Worksheet).Type == ChartSheetType;
        contextMenuStripEx.Items["Cut"].Visible = !flag2;
        contextMenuStripEx.Items["Delete"].Visible = !flag2;
        contextMenuStripEx.Items["BringToFront"].Visible = !flag2;
        contextMenuStripEx.Items["SendToBack"].Visible = !flag2;
        if (spreadChart != null)
        {
            // The chart-specific entries are refreshed for the current chart on every call,
            // because the cached menu may have been built for a different chart.
            SpreadChartContextMenuStrip.UpdateChartMenuItems(spreadChart, contextMenuStripEx.Items);
        }
        return contextMenuStripEx;
    }

    /// <summary>
    /// Builds the grouping and stacking items shared by both menus. The array holds 3 items, or 4
    /// when includeOrder is true: Group at index 0, Order at index 1 when present, then
    /// BringToFront and SendToBack in the last two slots.
    /// </summary>
    private ToolStripItem[] CreateGroupingMenuItems(bool includeOrder)
    {
        Assembly assembly = typeof(SpreadChartContextMenuStrip).Assembly;
        // Icon edge in pixels is 16 times the DPI scale, rounded away from zero; a scale of 1.5
        // gives 24 and a scale of 1.25 gives 20.
        int num = (int)Math.Round(16f * DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero);
        ToolStripItem[] array = new ToolStripItem[includeOrder ? 4 : 3];
        ResourceManager r = SpreadResources.ResourceStrings2;
        Image image = DPIUtils.GetIcon(assembly, "FarPoint.Win.Spread.SpreadResources.Group.ico", num).ToBitmap();
        ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(r.GetString("ShapeContextMenu.Group"), image, null, "Group");
        // Submenu clicks raise DropDownItemClicked on the parent item rather than ItemClicked on
        // the menu, so each parent with a dropdown is hooked to the same handler.
        toolStripMenuItem.DropDownItemClicked += this.OnShapeMenuItemClicked;
        array[0] = toolStripMenuItem;
        ToolStripItemCollection dropDownItems = toolStripMenuItem.DropDownItems;
        // This child shares the Name Group with its parent: a lookup on the menu's Items finds the
        // parent, and a lookup on DropDownItems finds this child.
        dropDownItems.Add(new DropDownMenuItemEx(r.GetString("ShapeContextMenu.Group"), image, null, "Group"));
        dropDownItems.Add(new ToolStripMenuItem(r.GetString("ShapeContextMenu.Regroup"), DPIUtils.GetIcon(assembly, "FarPoint.Win.Spread.SpreadResources.Regroup.ico", num).ToBitmap(), null, "Regroup"));
        dropDownItems.Add(new ToolStripSeparator());
        dropDownItems.Add(new ToolStripMenuItem(r.GetString("ShapeContextMenu.Ungroup"), DPIUtils.GetIcon(assembly, "FarPoint.Win.Spread.SpreadResources.Ungroup.ico", num).ToBitmap(), null, "Ungroup"));
        if (includeOrder)
        {
            ToolStripMenuItem toolStripMenuItem2 = new ToolStripMenuItem(r.GetString("ShapeContextMenu.Order"), null, null, "Order");
            toolStripMenuItem2.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.OnShapeMenuItemClicked);
            array[1] = toolStripMenuItem2;
            ToolStripItemCollection dropDownItems2 = toolStripMenuItem2.DropDownItems;
            // The Order submenu reuses the names BringToFrontSub, SendToBackSub, BringForward and
            // SendBackward, so the click handler receives the same names whichever submenu raised
            // the click.
            dropDownItems2.Add(new DropDownMenuItemEx(r.GetString("ShapeContextMenu.BringToFront"), DPIUtils.GetIcon(assembly, "FarPoint.Win.Spread.SpreadResources.BringToFront.ico", num).ToBitmap(), null, "BringToFrontSub"));
            dropDownItems2.Add(new DropDownMenuItemEx(r.GetString("ShapeContextMenu.SendToBack"), DPIUtils.GetIcon(assembly, "FarPoint.Win.Spread.SpreadResources.SendToBack.ico", num).ToBitmap(), null, "SendToBackSub"));
            dropDownItems2.Add(new DropDownMenuItemEx(r.GetString("ShapeContextMenu.Order.BringForward"), DPIUtils.GetIcon(assembly, "FarPoint.Win.Spread.SpreadResources.BringForward.ico", num).ToBitmap(), null, "BringForward"));
            dropDownItems2.Add(new DropDownMenuItemEx(r.GetString("ShapeContextMenu.Order.SendBackward"), DPIUtils.GetIcon(assembly, "FarPoint.Win.Spread.SpreadResources.SendBackward.ico", num).ToBitmap(), null, "SendBackward"));
        }
        DropDownMenuItemEx imageToolStripMenuItem = new DropDownMenuItemEx(r.GetString("ShapeContextMenu.BringToFrontCategory"), null, null, "BringToFront");
        imageToolStripMenuItem.DropDownItemClicked += this.OnShapeMenuItemClicked;
        // Placing this item at Length - 2 puts it after Order when Order exists and after Group
        // otherwise: index 1 for 3 items, index 2 for 4.
        array[array.Length - 2] = imageToolStripMenuItem;
        ToolStripItemCollection dropDownItems3 = imageToolStripMenuItem.DropDownItems;
        DropDownMenuItemEx imageToolStripMenuItem2 = new DropDownMenuItemEx(r.GetString("ShapeContextMenu.BringToFront"), DPIUtils.GetIcon(assembly, "FarPoint.Win.Spread.SpreadResources.BringToFront.ico", num).ToBitmap(), null, "BringToFrontSub");
        // ClickTargetItem links the category item to its BringToFrontSub child; the SendToBack
        // category is linked the same way below.
        imageToolStripMenuItem.ClickTargetItem = imageToolStripMenuItem2;
        dropDownItems3.Add(imageToolStripMenuItem2);
        dropDownItems3.Add(new DropDownMenuItemEx(r.GetString("ShapeContextMenu.BringForward"), DPIUtils.GetIcon(assembly, "FarPoint.Win.Spread.SpreadResources.BringForward.ico", num).ToBitmap(), null, "BringForward"));
        DropDownMenuItemEx imageToolStripMenuItem3 = new DropDownMenuItemEx(r.GetString("ShapeContextMenu.SendToBackCategory"), null, null, "SendToBack");
        imageToolStripMenuItem3.DropDownItemClicked += this.OnShapeMenuItemClicked;
        array[array.Length - 1] = imageToolStripMenuItem3;
        ToolStripItemCollection dropDownItems4 = imageToolStripMenuItem3.DropDownItems;
        DropDownMenuItemEx imageToolStripMenuItem4 = new DropDownMenuItemEx(r.GetString("ShapeContextMenu.SendToBack"), DPIUtils.GetIcon(assembly, "FarPoint.Win.Spread.SpreadResources.SendToBack.ico", num).ToBitmap(), null, "SendToBackSub");
        imageToolStripMenuItem3.ClickTargetItem = imageToolStripMenuItem4;
        dropDownItems4.Add(imageToolStripMenuItem4);
        dropDownItems4.Add(new DropDownMenuItemEx(r.GetString("ShapeContextMenu.SendBackward"), DPIUtils.GetIcon(assembly, "FarPoint.Win.Spread.SpreadResources.SendBackward.ico", num).ToBitmap(), null, "SendBackward"));
        return array;
    }

    /// <summary>
    /// Returns true only for a non-null frame of the chart shape type whose graphic object is a
    /// ChartObject backed by a SpreadChart.
    /// </summary>
    private bool IsChartFrame(GraphicFrame frame)
    {
        if (frame != null && frame.Type == ChartShapeType)
        {
            ChartObject chartObject = frame.GraphicObject as ChartObject;
            if (chartObject != null && chartObject.AssociatedObject is SpreadChart)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the menu for the current drawing selection. It returns null when a lone chart frame
    /// is not a SpreadChart, or when the selection resolves to a chart hit-test result. Otherwise
    /// it creates or reuses the cached shape menu and sets each item's state from the selection.
    /// </summary>
    private ContextMenuStrip BuildShapeContextMenu(DrawingObject drobj)
    {
        bool showEditText;
        bool canFormat;
        bool showFormat;
        int selectedCount;
        // The out flags from FindSelectedShape seed the Edit Text and Format decisions, and
        // selectedCount drives every single-selection check below.
        Shape shape = this.FindSelectedShape(drobj, out showEditText, out canFormat, out showFormat, out selectedCount);
        if (shape != null)
        {
            GraphicFrame graphicFrame = shape as GraphicFrame;
            // Only a lone chart selection switches to the chart menu; a chart inside a
            // multi-selection falls through to the general shape menu.
            if (graphicFrame != null && graphicFrame.Type == ChartShapeType && selectedCount == 1)
            {
                if (!this.IsChartFrame(graphicFrame))
                {
                    return null;
                }
                return this.BuildChartContextMenu(graphicFrame, (ChartObject)graphicFrame.GraphicObject);
            }
        }
        // This check also runs when shape is null. A non-null result means the selection resolves
        // to a chart element, so no shape menu is returned.
        ChartHitTestResult chartHitTestResult = ChartHitTestResult.FromElement(shape);
        if (chartHitTestResult != null)
        {
            return null;
        }
        RalraNo spreadView = this.spread;
        ContextMenuStripEx contextMenuStripEx = this.shapeContextMenu;
        Assembly assemblyByFileVersion = typeof(SpreadChartContextMenuStrip).Assembly;
        Image image;
        float scaleFactor = DPIUtils.ScaleFactor;
        // Here the icon edge is 16 times the scale, truncated rather than rounded; a scale of 1.3
        // gives 20.8, which becomes 20.
        int num2 = (int)(16f * scaleFactor);
        ToolStripSeparator toolStripSeparator3;
        ToolStripMenuItem toolStripMenuItem3;
        ToolStripMenuItem toolStripMenuItem4;
        ToolStripSeparator toolStripSeparator4;
        ToolStripItemCollection items2;
        // The first call builds the fixed items. Later calls recover the same items by Name, so
        // the names set here must match the lookups in the else branch.
        if (contextMenuStripEx == null)
        {
            this.shapeContextMenu = (contextMenuStripEx = new ContextMenuStripEx());
            contextMenuStripEx.Renderer = spreadView.ActiveSkin.ContextMenuRenderer;
            items2 = contextMenuStripEx.Items;
            items2.AddRange(SpreadChartContextMenuStrip.CreateCutCopyPasteItems(true));
            items2.Add(new ToolStripSeparator());
            image = DPIUtils.GetIcon(assemblyByFileVersion, "FarPoint.Win.Spread.SpreadResources.EditText.ico", num2).ToBitmap();
            toolStripMenuItem3 = new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("ShapeContextMenu.EditText"), image, null, "EditText");
            items2.Add(toolStripMenuItem3);
            image = DPIUtils.GetIcon(assemblyByFileVersion, "FarPoint.Win.Spread.SpreadResources.EditPoints.ico", num2).ToBitmap();
            toolStripMenuItem4 = new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("ShapeContextMenu.EditPoint"), image, null, "EditPoints");
            items2.Add(toolStripMenuItem4);
            toolStripSeparator4 = new ToolStripSeparator();
            toolStripSeparator4.Name = "editingToolStripSeparator";
            items2.Add(toolStripSeparator4);
            items2.AddRange(this.CreateGroupingMenuItems(true));
            toolStripSeparator3 = new ToolStripSeparator();
            toolStripSeparator3.Name = "SettingsSeparator";
            items2.Add(toolStripSeparator3);
            contextMenuStripEx.Closing += this.OnShapeMenuClosing;
            contextMenuStripEx.ItemClicked += this.OnShapeMenuItemClicked;
        }
        else
        {
            toolStripSeparator3 = (ToolStripSeparator)contextMenuStripEx.Items["SettingsSeparator"];
            toolStripMenuItem3 = (ToolStripMenuItem)contextMenuStripEx.Items["EditText"];
            toolStripMenuItem4 = (ToolStripMenuItem)contextMenuStripEx.Items["EditPoints"];
            toolStripSeparator4 = (ToolStripSeparator)contextMenuStripEx.Items["editingToolStripSeparator"];
            items2 = contextMenuStripEx.Items;
        }
        // The slicer, default-shape and format items are created only when first needed and
        // appended to the end. Once created they persist, so each call first hides the slicer
        // entry and resets the other two below.
        ToolStripMenuItem toolStripMenuItem5 = (ToolStripMenuItem)contextMenuStripEx.Items["SlicerSettings"];
        if (toolStripMenuItem5 != null)
        {
            toolStripMenuItem5.Visible = false;
        }
        ToolStripMenuItem toolStripMenuItem6 = (ToolStripMenuItem)contextMenuStripEx.Items["SetAsDefaultShape"];
        ToolStripMenuItem toolStripMenuItem7 = (ToolStripMenuItem)contextMenuStripEx.Items["FormatComment"];
        bool flag4 = false;
        bool flag5 = false;
        bool flag2;
        bool flag3;
        ShapeType type;
        // flag6 marks a single selection; text editing and point editing are offered only then.
        bool flag6 = selectedCount == 1;
        if (shape != null)
        {
            type = shape.Type;
            showEditText = (showEditText && flag6);
            if (flag6)
            {
                flag2 = spreadView.ActiveView.CanEditShapeText(shape);
                // Point editing needs a shape that supports it and that is either unlocked or on a
                // sheet that IsSheetUnlockedFor accepts for the objects lock.
                flag3 = (shape.CanEditPoints && (!shape.Locked || SpreadView.IsSheetUnlockedFor(shape.WorksheetDrawing.Worksheet, ObjectsLock)));
            }
            else
            {
                flag2 = (flag3 = false);
            }
            // With canFormat set, the shape type decides the extra items. Comments and form
            // controls show Format, and the two non-defaultable types add nothing. A slicer shows
            // Slicer Settings and turns off text and point editing. Any other type allows Set As
            // Default Shape unless it is a connector.
            if (canFormat)
            {
                switch (type)
                {
                    case CommentShapeType:
                        showFormat = true;
                        flag4 = (!shape.Connector && shape.Type != FormControlShapeType);
                        break;
                    case FormControlShapeType:
                        showFormat = true;
                        break;
                    case NonDefaultableShapeTypeA:
                    case NonDefaultableShapeTypeB:
                        break;
                    case SlicerShapeType:
                        if (toolStripMenuItem5 == null)
                        {
                            image = DPIUtils.GetIcon(assemblyByFileVersion, "FarPoint.Win.Spread.SpreadResources.SlicerSettings.ico", num2).ToBitmap();
                            toolStripMenuItem5 = new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("ShapeContextMenu.SlicerSettings"), image, null, "SlicerSettings");
                            items2.Add(toolStripMenuItem5);
                        }
                        // flag5 records that the slicer entry is shown, for the separator check
                        // below.
                        toolStripMenuItem5.Visible = (flag5 = true);
                        flag3 = (flag2 = false);
                        break;
                    default:
                        flag4 = (!shape.Connector && shape.Type != FormControlShapeType);
                        break;
                }
            }
        }
        else
        {
            flag2 = (flag3 = false);
            // With no shape, the sentinel type keeps the comment-specific checks below false.
            type = NoShapeType;
        }
        // flag4 controls Set As Default Shape. The item is created on first need and hidden
        // otherwise, so its state from an earlier call does not carry over.
        if (flag4)
        {
            if (toolStripMenuItem6 == null)
            {
                toolStripMenuItem6 = new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("ShapeContextMenu.SetAsDefaultShape"), null, null, "SetAsDefaultShape");
                items2.Add(toolStripMenuItem6);
            }
            toolStripMenuItem6.Visible = true;
        }
        else if (toolStripMenuItem6 != null)
        {
            toolStripMenuItem6.Visible = false;
        }
        if (toolStripMenuItem7 == null)
        {
            image = DPIUtils.GetIcon(assemblyByFileVersion, "FarPoint.Win.Spread.SpreadResources.FormatControl.ico", num2).ToBitmap();
            // The item is created without text because its caption is chosen on each call below:
            // Format Comment for comments and Format Control for everything else.
            toolStripMenuItem7 = new ToolStripMenuItem(null, image, null, "FormatComment");
            items2.Add(toolStripMenuItem7);
        }
        toolStripMenuItem7.Visible = showFormat;
        toolStripMenuItem7.Text = ((type == CommentShapeType) ? SpreadResources.ResourceStrings2.GetString("ShapeContextMenu.FormatComment") : SpreadResources.ResourceStrings2.GetString("ShapeContextMenu.FormatControl"));
        // The settings separator shows only when at least one of the items after it is visible.
        toolStripSeparator3.Visible = (flag4 || flag5 || showFormat);
        Workbook workbook = (Workbook)this.spread.Workbook;
        Worksheet activeSheet = workbook.ActiveSheet;
        WorksheetDrawing drawing = activeSheet.Drawing;
        // From here on, the menu state is computed from the sheet's selected drawing objects,
        // separately from the single shape found earlier.
        Shape[] shapes = GetSelectedShapes(drawing.SelectedDrawingObjects, true);
        bool flag7 = false;
        int num3 = shapes.Length;
        Shape[] array = shapes;
        // flag7 becomes true when any selected shape is regroupable; the loop stops at the first
        // match.
        for (int i = 0; i < num3; i++)
        {
            if (array[i].Regroupable)
            {
                flag7 = true;
                break;
            }
        }
        ToolStripMenuItem toolStripMenuItem8 = (ToolStripMenuItem)items2["Group"];
        bool flag8 = false;
        bool flag9;
        bool flag10;
        // flag9 chooses the Order submenu over the separate front and back items; this happens for
        // a single comment or form control. flag10 shows Group, which is hidden only for a single
        // comment. A multi-selection shows Group and the front and back items.
        if (flag6)
        {
            switch (shape.Type)
            {
                case CommentShapeType:
                    flag9 = true;
                    flag10 = false;
                    break;
                case FormControlShapeType:
                    flag10 = (flag9 = true);
                    break;
                default:
                    flag9 = false;
                    flag10 = true;
                    break;
            }
        }
        else
        {
            flag9 = false;
            flag10 = true;
        }
        // flag8 becomes true when any selected shape is a group or has a group as its parent,
        // which enables Ungroup.
        for (int j = 0; j < num3; j++)
        {
            if ((shapes[j] is GroupShape) || shapes[j].Parent is GroupShape)
            {
                flag8 = true;
                break;
            }
        }
        // Exactly one of two sets is visible: the Order submenu, or the separate BringToFront and
        // SendToBack items.
        if (!flag9)
        {
            items2["BringToFront"].Visible = true;
            items2["SendToBack"].Visible = true;
            items2["Order"].Visible = false;
        }
        else
        {
            items2["BringToFront"].Visible = false;
            items2["SendToBack"].Visible = false;
            items2["Order"].Visible = true;
        }
        IShapeRange selectedShapes = ((IWorksheet)activeSheet).Shapes.SelectedShapes;
        if (flag10)
        {
            items2["Group"].Visible = true;
            // Grouping is allowed for several selected shapes whose first shape has no parent
            // group, or for one chart with more than one selected child whose first child has no
            // parent group. For example, two loose shapes give true, while a chart with one
            // selected child gives false.
            bool flag11 = selectedShapes.Count > 1;
            if (flag11)
            {
                flag11 = (selectedShapes[0].ParentGroup == null);
            }
            else if (selectedShapes.Count == 1)
            {
                IShape shape2 = selectedShapes[0];
                if (shape2.Type == ChartShapeType)
                {
                    IShape[] selectedChilds = ((ICompositeShape)shape2).GetSelectedChilds();
                    flag11 = (selectedChilds != null && selectedChilds.Length > 1 && selectedChilds[0].ParentGroup == null);
                }
            }
            // The parent Group item is enabled when any of its subactions applies, or when flag9
            // is set.
            toolStripMenuItem8.Enabled = (flag9 || flag7 || flag8 || flag11);
            ToolStripItemCollection dropDownItems = toolStripMenuItem8.DropDownItems;
            dropDownItems["Regroup"].Enabled = flag7;
            dropDownItems["Ungroup"].Enabled = flag8;
            dropDownItems["Group"].Enabled = flag11;
        }
        else
        {
            items2["Group"].Visible = false;
        }
        if (toolStripMenuItem6 != null && flag4)
        {
            // Set As Default Shape is enabled only when IsSingleEditableShapeRange accepts the
            // current selection.
            toolStripMenuItem6.Enabled = this.IsSingleEditableShapeRange(selectedShapes);
        }
        // With no selected shapes there is no chart to check. Inside a chart,
        // restacking is enabled when the chart holds more than one child or when the target shape
        // has a selected child.
        Shape shape3 = (num3 > 0) ? shapes[0].FindChartShape(false) : null;
        if (shape3 != null)
        {
            ICompositeShape compositeShape = shape3 as ICompositeShape;
            if (compositeShape.Count > 1)
            {
                if (flag9)
                {
                    items2["Order"].Enabled = true;
                }
                else
                {
                    items2["BringToFront"].Enabled = true;
                    items2["SendToBack"].Enabled = true;
                }
            }
            else
            {
                Shape shape4 = drawing.FindTargetSelectedShape(shapes[0]);
                ICompositeShape compositeShape2 = shape4 as ICompositeShape;
                if (compositeShape2 != null && compositeShape2.ContainsSelectedChild())
                {
                    items2["BringToFront"].Enabled = true;
                    items2["SendToBack"].Enabled = true;
                }
                else
                {
                    items2["BringToFront"].Enabled = false;
                    items2["SendToBack"].Enabled = false;
                }
            }
        }
        else if (((IWorksheet)activeSheet).Shapes.Count == 1 && num3 > 0)
        {
            ICompositeShape compositeShape3 = shapes[0].Root as ICompositeShape;
            if (compositeShape3 != null && compositeShape3.ContainsSelectedChild())
            {
                items2["BringToFront"].Enabled = true;
                items2["SendToBack"].Enabled = true;
            }
            else
            {
                items2["BringToFront"].Enabled = false;
                items2["SendToBack"].Enabled = false;
            }
        }
        else if (flag9)
        {
            items2["Order"].Enabled = true;
        }
        else
        {
            items2["BringToFront"].Enabled = true;
            items2["SendToBack"].Enabled = true;
        }
        // Edit Text can be visible but disabled when text editing is not allowed. The editing
        // separator appears when either text or point editing is allowed.
        toolStripMenuItem3.Enabled = flag2;
        toolStripMenuItem3.Visible = showEditText;
        toolStripMenuItem4.Visible = flag3;
        toolStripSeparator4.Visible = (flag2 || flag3);
        // The type local holds the sentinel when no shape is found. Comments cannot be cut, copied or deleted
        // from this menu.
        bool flag12 = type != CommentShapeType;
        items2["Cut"].Enabled = flag12;
        items2["Copy"].Enabled = flag12;
        items2["Delete"].Visible = flag12;
        return contextMenuStripEx;
    }
}
