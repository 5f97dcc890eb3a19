/*
 * Builds and handles the right-click menu used while editing the points of a freeform shape, and
 * adds checks on which shape selections can be edited. BuildShapePointMenu reuses one cached menu
 * and shows either point items or segment items, depending on whether a curve was hit. It sets
 * each item's enabled and checked state from the path, then stores the clicked node and its
 * neighbours in the menu's Tag. OnShapePointMenuItemClicked reads that Tag back, turns the chosen
 * item into a ShapeActionsCommand, and runs it through the undo manager when undo is allowed. Each
 * build subscribes a closing handler that unsubscribes itself and usually returns the drag state
 * to idle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.UI;
using FarPoint.Win.Spread.Controls;
using GrapeCity.Spreadsheet.API.Drawing;

internal sealed partial class ShapeEditor
{
	/// <summary>
	/// Returns the shared point menu set up for one hit. node is the clicked node; item and
	/// nextItem are indexes within path tag, with a negative value meaning there is no such
	/// neighbour. isCurve selects the segment items instead of the point items.
	/// </summary>
	private ContextMenuStrip BuildShapePointMenu(Worksheet worksheet, Shape shape, SpreadView spreadView, int x, int y, double zoom, FreeFormNode node, int tag, int item, int nextItem, bool isCurve)
	{
		RalraNo spread = this.spread;
		WorksheetDrawing drawing = worksheet.Drawing;
		ContextMenuStripEx menu = this.chartMenu;
		ToolStripMenuItem deletePointMenu;
		ToolStripMenuItem deleteSegmentMenu;
		ToolStripMenuItem openPathMenu;
		ToolStripMenuItem closePathMenu;
		ToolStripMenuItem smoothPointMenu;
		ToolStripMenuItem straightPointMenu;
		ToolStripMenuItem cornerPointMenu;
		ToolStripMenuItem straightSegment;
		ToolStripMenuItem curvedSegment;
		// The menu is built once and cached in chartMenu. Later calls find the items again by the
		// names given here, so a renamed item breaks those lookups and the Name switch in the
		// click handler.
		if (menu == null)
		{
			this.chartMenu = menu = new ContextMenuStripEx();
			menu.Renderer = spread.ActiveSkin.ContextMenuRenderer;
			ToolStripMenuItem addPointMenu = new DropDownMenuItemEx(SpreadResources.ResourceStrings2.GetString("ShapePointContextMenu.AddPoint"), (Image)null, (EventHandler)null, "AddPoint");
			deletePointMenu = new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("ShapePointContextMenu.DeletePoint"), (Image)null, (EventHandler)null, "DeletePoint");
			deleteSegmentMenu = new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("ShapePointContextMenu.DeleteSegment"), (Image)null, (EventHandler)null, "DeleteSegment");
			openPathMenu = new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("ShapePointContextMenu.OpenPath"), (Image)null, (EventHandler)null, "OpenPath");
			closePathMenu = new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("ShapePointContextMenu.ClosePath"), (Image)null, (EventHandler)null, "ClosePath");
			smoothPointMenu = new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("ShapePointContextMenu.SmoothPoint"), (Image)null, (EventHandler)null, "SmoothPoint");
			straightPointMenu = new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("ShapePointContextMenu.StraightPoint"), (Image)null, (EventHandler)null, "StraightPoint");
			cornerPointMenu = new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("ShapePointContextMenu.CornerPoint"), (Image)null, (EventHandler)null, "CornerPoint");
			straightSegment = new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("ShapePointContextMenu.StraightSegment"), (Image)null, (EventHandler)null, "StraightSegment");
			curvedSegment = new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("ShapePointContextMenu.CurvedSegment"), (Image)null, (EventHandler)null, "CurvedSegment");
			ToolStripMenuItem exitEditMenu = new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("ShapePointContextMenu.ExitEditPoint"), (Image)null, (EventHandler)null, "ExitEditPoint");
			menu.Items.Add(addPointMenu);
			menu.Items.Add(deleteSegmentMenu);
			menu.Items.Add(deletePointMenu);
			menu.Items.Add(openPathMenu);
			menu.Items.Add(closePathMenu);
			ToolStripSeparator separator = new ToolStripSeparator() { Name = "SettingsSeparator1" };
			menu.Items.Add(separator);
			menu.Items.Add(straightSegment);
			menu.Items.Add(curvedSegment);
			menu.Items.Add(smoothPointMenu);
			menu.Items.Add(straightPointMenu);
			menu.Items.Add(cornerPointMenu);
			separator = new ToolStripSeparator() { Name = "SettingsSeparator2" };
			menu.Items.Add(separator);
			menu.Items.Add(exitEditMenu);
			// ItemClicked is wired only on first creation, so repeated builds never add duplicate
			// click handlers.
			menu.ItemClicked += this.OnShapePointMenuItemClicked;
		}
		else
		{
			deletePointMenu = (ToolStripMenuItem)menu.Items["DeletePoint"];
			deleteSegmentMenu = (ToolStripMenuItem)menu.Items["DeleteSegment"];
			smoothPointMenu = (ToolStripMenuItem)menu.Items["SmoothPoint"];
			straightPointMenu = (ToolStripMenuItem)menu.Items["StraightPoint"];
			cornerPointMenu = (ToolStripMenuItem)menu.Items["CornerPoint"];
			straightSegment = (ToolStripMenuItem)menu.Items["StraightSegment"];
			curvedSegment = (ToolStripMenuItem)menu.Items["CurvedSegment"];
			openPathMenu = (ToolStripMenuItem)menu.Items["OpenPath"];
			closePathMenu = (ToolStripMenuItem)menu.Items["ClosePath"];
		}
		// Point items and segment items are never shown together. Open Path, Close Path, Add Point
		// and Exit stay visible in both modes.
		cornerPointMenu.Visible = straightPointMenu.Visible = deletePointMenu.Visible = (smoothPointMenu.Visible = !isCurve);
		straightSegment.Visible = deleteSegmentMenu.Visible = (curvedSegment.Visible = isCurve);
		FreeFormBuilder builder = this.CreateFreeFormBuilder(drawing.Worksheet, shape, spreadView, x, y, zoom);
		// A closed path can only be opened, and an open path can only be closed. Deleting a
		// segment is offered only on a closed path.
		bool isClosedPath = builder.IsClosedPath(tag);
		openPathMenu.Enabled = isClosedPath;
		closePathMenu.Enabled = !isClosedPath;
		deleteSegmentMenu.Enabled = isClosedPath;
		FreeFormNode? previousNode = null;
		// A negative index means the node has no neighbour on that side, and the Tuple then holds
		// null for it.
		if (item >= 0)
		{
			previousNode = builder.GetNode(tag, item);
		}
		FreeFormNode? nextNode = null;
		if (nextItem >= 0)
		{
			nextNode = builder.GetNode(tag, nextItem);
		}
		if (isCurve)
		{
			// For a curve hit, the next node's SegmentType decides the state. Straight is checked
			// and disabled when it is already Line. Curved is enabled only when a next node exists
			// and is Line, so a hit with no next node leaves Curved disabled and unchecked.
			straightSegment.CheckState = (nextNode.HasValue && nextNode.GetValueOrDefault().SegmentType == SegmentType.Line) ? CheckState.Checked : CheckState.Unchecked;
			straightSegment.Enabled = (!nextNode.HasValue || nextNode.GetValueOrDefault().SegmentType != SegmentType.Line);
			curvedSegment.CheckState = (nextNode.HasValue && nextNode.GetValueOrDefault().SegmentType == SegmentType.Curve) ? CheckState.Checked : CheckState.Unchecked;
			curvedSegment.Enabled = (nextNode.HasValue && nextNode.GetValueOrDefault().SegmentType == SegmentType.Line);
		}
		else
		{
			// Editing types other than these three leave the check marks from the previous showing
			// of the cached menu.
			EditingType editingType = node.EditingType;
			switch (editingType)
			{
			case EditingType.Smooth:
			{
				smoothPointMenu.CheckState = CheckState.Checked;
				straightPointMenu.CheckState = (cornerPointMenu.CheckState = CheckState.Unchecked);
				break;
			}
			case EditingType.Straight:
			{
				straightPointMenu.CheckState = CheckState.Checked;
				smoothPointMenu.CheckState = (cornerPointMenu.CheckState = CheckState.Unchecked);
				break;
			}
			case EditingType.Corner:
			{
				cornerPointMenu.CheckState = CheckState.Checked;
				smoothPointMenu.CheckState = (straightPointMenu.CheckState = CheckState.Unchecked);
				break;
			}
			}
		}
		// The click handler reads the Tuple back as Item1 = clicked node, Item2 = previous node
		// and Item3 = next node. Either neighbour may be null.
		menu.Tag = new Tuple<FreeFormNode, FreeFormNode?, FreeFormNode?>(node, previousNode, nextNode);
		// Subscribed on every build. This is balanced because OnShapePointMenuClosing unsubscribes
		// itself each time the menu closes.
		menu.Closing += this.OnShapePointMenuClosing;
		return menu;
	}

	/// <summary>
	/// Turns a menu choice into a shape action for the first selected shape, using the nodes stored
	/// in the menu's Tag. Exit Edit Point is the only item that runs no action.
	/// </summary>
	private void OnShapePointMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
	{
		ContextMenuStrip menu = (ContextMenuStrip)sender;
		Worksheet worksheet = ((GrapeCity.Spreadsheet.Workbook)this.spread.Workbook).ActiveSheet;
		WorksheetDrawing drawing = worksheet.Drawing;
		SpreadView view = this.spread.ActiveView;
		UndoManager manager = this.spread.UndoManager;
		FarPoint.Win.Spread.Action action = null;
		// Returns early with no selection, so a click after the shape was deselected does nothing.
		Shape[] shapes = GetSelectedShapes(worksheet.Drawing.SelectedDrawingObjects, true);
		if (shapes == null)
		{
			return;
		}
		Shape shape = shapes[0];
		Tuple<FreeFormNode, FreeFormNode?, FreeFormNode?> tag = (Tuple<FreeFormNode, FreeFormNode?, FreeFormNode?>)menu.Tag;
		double zoom = this.GetZoomScale(drawing.Worksheet, view, view.GetViewportWidth(this.ActiveColumn, true), view.GetViewportHeight(this.ActiveRow, true));
		// The real builder is stored as the drawing's editing builder. Right-to-left previews run
		// on the clone, so the builder in ShapeEditingData is not edited by the preview.
		FreeFormBuilder builder = this.CreateFreeFormBuilder(drawing.Worksheet, shape, view, this.ActiveRow, this.ActiveColumn, zoom);
		drawing.ShapeEditingData.Builder = builder;
		FreeFormBuilder clonedBuilder = builder.Clone();
		bool displayFormula = worksheet.View.DisplayFormulas;
		// When the Clicked modifier is set, several cases below read the previous node (Item2)
		// instead of the clicked node. Those cases throw if Item2 is null.
		bool isAllowedUndo = (this.AdjustModifiers & AdjustEditingShapeTypes.Clicked) != (AdjustEditingShapeTypes)0;
		// Stays at its default value unless the layout is right-to-left. In that case the edit is
		// applied to the clone first and the resulting size goes to the command.
		GrapeCity.Drawing.Size shapeSize=new GrapeCity.Drawing.Size();
		int tag2;
		int subPath2 = -1;
		int item2 = -1;
		switch (e.ClickedItem.Name)
		{
		case "AddPoint":
		{
			// This path needs both neighbours: the previous node supplies the first two indexes
			// and the next node supplies item2. Item1 itself is passed as the node to add.
			if (isAllowedUndo)
			{
				if (view.IsRightToLeftLayout())
				{
					clonedBuilder.AddNode(ref shape, tag.Item1, tag.Item2, tag.Item3, false, false);
					shapeSize = this.ComputeFreeFormSize(shape, drawing, clonedBuilder, displayFormula);
				}
				builder.GetIndexes(tag.Item2.Value, out tag2, out subPath2);
				int tag3;
				builder.GetIndexes(tag.Item3.Value, out tag3, out item2);
				action = new CommandAction(new ShapeActionsCommand(shape, tag.Item1, tag3, subPath2, item2, shapeSize));
				break;
			}
			// Without the Clicked modifier, the new node is placed relative to Item1. With no
			// previous node it goes before Item1; otherwise it goes after Item1 and before Item3,
			// if Item3 exists.
			FreeFormNode? nextNode = tag.Item3;
			FreeFormNode newNode;
			FreeFormNode? oldPath = new FreeFormNode?(tag.Item1);
			if (tag.Item2 == null)
			{
				oldPath = null;
				nextNode = new FreeFormNode?(tag.Item1);
				newNode = builder.CreateAddingNode(tag.Item1.Location.X, tag.Item1.Location.Y, null, new FreeFormNode?(tag.Item1), false);
			}
			else if (tag.Item3 == null)
			{
				newNode = builder.CreateAddingNode(tag.Item1.Location.X, tag.Item1.Location.Y, new FreeFormNode?(tag.Item1), null, false);
			}
			else
			{
				newNode = builder.CreateAddingNode(tag.Item1.Location.X, tag.Item1.Location.Y, new FreeFormNode?(tag.Item1), tag.Item3, false);
			}
			if (view.IsRightToLeftLayout())
			{
				clonedBuilder.AddNode(ref shape, newNode, new FreeFormNode?(tag.Item1), tag.Item3, false, false);
				shapeSize = this.ComputeFreeFormSize(shape, drawing, clonedBuilder, displayFormula);
			}
			// When Item1 is the previous node but there is no next node, item2 stays -1. When
			// there is no previous node, subPath2 stays -1.
			if (oldPath != null)
			{
				builder.GetIndexes(oldPath.Value, out tag2, out subPath2);
				if (nextNode != null)
				{
					builder.GetIndexes(nextNode.Value, out tag2, out item2);
				}
			}
			else
			{
				// Without a previous node the new point goes before Item1, so Item1 is the next node.
				builder.GetIndexes(nextNode.Value, out tag2, out item2);
			}
			action = new CommandAction(new ShapeActionsCommand(shape, newNode, tag2, subPath2, item2, shapeSize));
			break;
		}
		case "OpenPath":
		{
			if (isAllowedUndo)
			{
				if (view.IsRightToLeftLayout())
				{
					// shape is passed by ref to the clone's edit methods, so after a preview the
					// variable holds whatever the builder assigned. The editing-type and segment
					// cases below pass shapes[0] to the command instead.
					FreeFormNode node = tag.Item2.Value;
					clonedBuilder.OpenPath(ref shape, node, false, false);
					shapeSize = this.ComputeFreeFormSize(shape, drawing, clonedBuilder, displayFormula);
				}
				builder.GetIndexes(tag.Item2.Value, out tag2, out item2);
				action = new CommandAction(new ShapeActionsCommand(shape, tag2, item2, AdjustEditingShapeTypes.OpenPath, shapeSize));
			}
			else
			{
				if (view.IsRightToLeftLayout())
				{
					FreeFormNode node2 = tag.Item1;
					clonedBuilder.OpenPath(ref shape, node2, false, false);
					shapeSize = this.ComputeFreeFormSize(shape, drawing, clonedBuilder, displayFormula);
				}
				builder.GetIndexes(tag.Item1, out tag2, out item2);
				action = new CommandAction(new ShapeActionsCommand(shape, tag2, item2, AdjustEditingShapeTypes.OpenPath, shapeSize));
			}
			break;
		}
		case "DeletePoint":
		{
			// A point that UIHelper reports as not removable leaves action null, so nothing is
			// performed.
			if (!UIHelper.IsShapePointsRemovable(shape, tag.Item1))
			{
				break;
			}
			builder.GetIndexes(tag.Item1, out tag2, out item2);
			if (view.IsRightToLeftLayout())
			{
				clonedBuilder.RemoveNode(ref shape, tag2, item2, false, false);
				shapeSize = this.ComputeFreeFormSize(shape, drawing, clonedBuilder, displayFormula);
			}
			action = new CommandAction(new ShapeActionsCommand(shape, tag2, item2, shapeSize));
			break;
		}
		case "SmoothPoint":
		{
			// The three editing-type cases differ only in the EditingType they apply to the
			// clicked node.
			builder.GetIndexes(tag.Item1, out tag2, out item2);
			if (view.IsRightToLeftLayout())
			{
				clonedBuilder.ChangeEditingType(ref shape, tag2, item2, EditingType.Smooth, false, false);
				shapeSize = this.ComputeFreeFormSize(shape, drawing, clonedBuilder, displayFormula);
			}
			action = new CommandAction(new ShapeActionsCommand(shapes[0], tag2, item2, AdjustEditingShapeTypes.EditingType, EditingType.Smooth, shapeSize));
			break;
		}
		case "CornerPoint":
		{
			builder.GetIndexes(tag.Item1, out tag2, out item2);
			if (view.IsRightToLeftLayout())
			{
				clonedBuilder.ChangeEditingType(ref shape, tag2, item2, EditingType.Corner, false, false);
				shapeSize = this.ComputeFreeFormSize(shape, drawing, clonedBuilder, displayFormula);
			}
			action = new CommandAction(new ShapeActionsCommand(shapes[0], tag2, item2, AdjustEditingShapeTypes.EditingType, EditingType.Corner, shapeSize));
			break;
		}
		case "StraightPoint":
		{
			builder.GetIndexes(tag.Item1, out tag2, out item2);
			if (view.IsRightToLeftLayout())
			{
				clonedBuilder.ChangeEditingType(ref shape, tag2, item2, EditingType.Straight, false, false);
				shapeSize = this.ComputeFreeFormSize(shape, drawing, clonedBuilder, displayFormula);
			}
			action = new CommandAction(new ShapeActionsCommand(shapes[0], tag2, item2, AdjustEditingShapeTypes.EditingType, EditingType.Straight, shapeSize));
			break;
		}
		case "DeleteSegment":
		{
			// Needs both neighbours. The path index comes from the pair of nodes, and the subpath
			// and item indexes come from the two-node overload of GetIndexes.
			int tag4 = builder.GetPathIndex(tag.Item2.Value, tag.Item3.Value);
			builder.GetIndexes(tag.Item2.Value, tag.Item3.Value, out subPath2, out item2);
			if (view.IsRightToLeftLayout())
			{
				clonedBuilder.DeleteSegment(ref shape, tag4, subPath2, item2, false, false);
				shapeSize = this.ComputeFreeFormSize(shape, drawing, clonedBuilder, displayFormula);
			}
			// Deleting a segment is sent as a ChangSegment adjustment with SegmentType.Line.
			action = new CommandAction(new ShapeActionsCommand(shapes[0], tag4, subPath2, item2, AdjustEditingShapeTypes.ChangSegment, SegmentType.Line, shapeSize));
			break;
		}
		case "CurvedSegment":
		{
			int tag5 = builder.GetPathIndex(tag.Item2.Value, tag.Item3.Value);
			builder.GetIndexes(tag.Item2.Value, tag.Item3.Value, out subPath2, out item2);
			if (view.IsRightToLeftLayout())
			{
				clonedBuilder.ChangeSegment(ref shape, tag5, subPath2, item2, SegmentType.Curve, false, false);
				shapeSize = this.ComputeFreeFormSize(shape, drawing, clonedBuilder, displayFormula);
			}
			action = new CommandAction(new ShapeActionsCommand(shapes[0], tag5, subPath2, item2, AdjustEditingShapeTypes.SegmentType, SegmentType.Curve, shapeSize));
			break;
		}
		case "StraightSegment":
		{
			int tag6 = builder.GetPathIndex(tag.Item2.Value, tag.Item3.Value);
			builder.GetIndexes(tag.Item2.Value, tag.Item3.Value, out subPath2, out item2);
			if (view.IsRightToLeftLayout())
			{
				clonedBuilder.ChangeSegment(ref shape, tag6, subPath2, item2, SegmentType.Line, false, false);
				shapeSize = this.ComputeFreeFormSize(shape, drawing, clonedBuilder, displayFormula);
			}
			action = new CommandAction(new ShapeActionsCommand(shapes[0], tag6, subPath2, item2, AdjustEditingShapeTypes.SegmentType, SegmentType.Line, shapeSize));
			break;
		}
		case "ExitEditPoint":
		{
			// Ends point editing and reselects the shape without creating an action.
			drawing.StopEditingShape();
			shapes[0].Select(true);
			break;
		}
		case "ClosePath":
		{
			// As with Open Path, the Clicked modifier switches the reference node from the clicked
			// node to the previous one. Only the path index is used for the preview ClosePath
			// call.
			if (isAllowedUndo)
			{
				FreeFormNode node4 = tag.Item2.Value;
				builder.GetIndexes(node4, out tag2, out item2);
				if (view.IsRightToLeftLayout())
				{
					clonedBuilder.ClosePath(ref shape, tag2, false, false);
					shapeSize = this.ComputeFreeFormSize(shape, drawing, clonedBuilder, displayFormula);
				}
				action = new CommandAction(new ShapeActionsCommand(shape, tag2, item2, AdjustEditingShapeTypes.ClosePath, shapeSize));
				break;
			}
			builder.GetIndexes(tag.Item1, out tag2, out item2);
			if (view.IsRightToLeftLayout())
			{
				clonedBuilder.ClosePath(ref shape, tag2, false, false);
				shapeSize = this.ComputeFreeFormSize(shape, drawing, clonedBuilder, displayFormula);
			}
			action = new CommandAction(new ShapeActionsCommand(shape, tag2, item2, AdjustEditingShapeTypes.ClosePath, shapeSize));
			break;
		}
		}
		if (action != null)
		{
			// Undoable actions go through the undo manager, which performs them and records them.
			// Anything else is performed directly on the root workbook with no undo entry.
			if (this.spread.AllowUndo && action is FarPoint.Win.Spread.UndoRedo.UndoAction)
			{
				manager.PerformUndoAction((FarPoint.Win.Spread.UndoRedo.UndoAction)action);
				return;
			}
			action.PerformAction(this.spread.GetRootWorkbook());
		}
	}

	/// <summary>
	/// Runs when the point menu closes. It drops the Clicked modifier, and it keeps the current
	/// drag state only when a left click outside the menu lands on the shape being edited.
	/// </summary>
	private void OnShapePointMenuClosing(object sender, ToolStripDropDownClosingEventArgs e)
	{
		ContextMenuStrip menu = (ContextMenuStrip)sender;
		// Unsubscribing here pairs with the subscription made on every BuildShapePointMenu call,
		// so handlers do not pile up.
		menu.Closing -= this.OnShapePointMenuClosing;
		this.AdjustModifiers &= ~AdjustEditingShapeTypes.Clicked;
		// Only a left-button click elsewhere in the application is hit-tested. Keyboard,
		// item-click and other close reasons always go straight to Idle.
		if (e.CloseReason == ToolStripDropDownCloseReason.AppClicked && (Control.MouseButtons & MouseButtons.Left) != MouseButtons.None)
		{
			Worksheet worksheet = this.spread.ActiveSheet.Worksheet;
			System.Drawing.Point mousePos = this.spread.PointToClient(Control.MousePosition);
			// Compares by reference against the shape held in ShapeEditingData.
			if ((object)this.HitTestAt(this.spread.ActiveView, this.ActiveRow, this.ActiveColumn, worksheet, mousePos.X, mousePos.Y).Target == (object)worksheet.Drawing.ShapeEditingData.Shape)
			{
				return;
			}
		}
		this.dragHandler = CloseState.Idle;
	}

	/// <summary>
	/// Like the point-menu handler, but it keeps the drag state when the click hits any target, not
	/// only the edited shape. It neither unsubscribes itself nor clears modifiers.
	/// </summary>
	private void OnShapeMenuClosing(object sender, ToolStripDropDownClosingEventArgs e)
	{
		ContextMenuStrip menu = (ContextMenuStrip)sender;
		if (e.CloseReason == ToolStripDropDownCloseReason.AppClicked && (Control.MouseButtons & MouseButtons.Left) != MouseButtons.None)
		{
			Worksheet worksheet = this.spread.ActiveSheet.Worksheet;
			System.Drawing.Point mousePos = this.spread.PointToClient(Control.MousePosition);
			if ((object)this.HitTestAt(this.spread.ActiveView, this.ActiveRow, this.ActiveColumn, worksheet, mousePos.X, mousePos.Y).Target != null)
			{
				return;
			}
		}
		this.dragHandler = CloseState.Idle;
	}

	/// <summary>
	/// True only for a non-empty array where every shape qualifies: all FreeFormShape when
	/// isFreeForm is set, otherwise all non-connector AutoShapes. For example, [AutoShape,
	/// connector] with isFreeForm false breaks at i = 1 and returns false.
	/// </summary>
	private bool IsPointEditSelection(Shape[] shapes, bool isFreeForm)
	{
		if (shapes != null && shapes.Length > 0)
		{
			int i = 0;
			int count = shapes.Length;
			while (i < count)
			{
				IShapeBase shape = shapes[i];
				if (!isFreeForm)
				{
					if (shape.Type != ShapeType.AutoShape || shape.Connector)
					{
						break;
					}
				}
				else if (shape.Type != ShapeType.FreeFormShape)
				{
					break;
				}
				i++;
			}
			// The loop reaches count only if no shape broke out early.
			return i == count;
		}
		return false;
	}

	/// <summary>
	/// True only when the range holds one shape that resolves to a single editable, non-freeform
	/// shape. Composite shapes are descended through one selected child at a time; group shapes are
	/// checked by their selected items.
	/// </summary>
	private bool IsSingleEditableShapeRange(IShapeRange pastedShapes)
	{
		byte count = 0;
		if (pastedShapes.Count == 1)
		{
			IShape shape = pastedShapes[0];
			// Loops only for composites: each pass replaces shape with the composite's single
			// selected child and tests it again.
			while (true)
			{
				switch (shape.Type)
				{
				case ShapeType.GroupShape:
				{
					IGroupShape group = (IGroupShape)shape;
					for (int j = 0; j < group.GroupItems.Count; j++)
					{
						if (group.GroupItems[j].Selected)
						{
							if (group.GroupItems[j].Type == ShapeType.FreeFormShape)
							{
								return false;
							}
							count++;
						}
						// Stops counting at two, which already rules out a single selection, so
						// the byte counter cannot overflow.
						if (count == 2)
						{
							break;
						}
					}
					// A group passes only with exactly one selected item that is not freeform. For
					// example, selected [rectangle, freeform] returns false at the freeform, and
					// selected [rectangle, oval] stops at count 2 and returns false.
					return count == 1;
				}
				case ShapeType.FreeFormShape:
					return false;
				case ShapeType.CompositeShape:
				{
					ICompositeShape composite = (ICompositeShape)shape;
					Shape[] childShapes = composite.GetSelectedChilds();
					// A composite with no selected child, or with more than one, is not a single
					// editable shape.
					if (childShapes == null || childShapes.Length != 1)
					{
						return false;
					}
					shape = childShapes[0];
					break;
				}
				// Any other shape type counts as one editable shape.
				default:
					return true;
				}
			}
		}
		// An empty range or one with several shapes is never a single editable selection.
		return false;
	}
}
