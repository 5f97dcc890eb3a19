/*
 * Builds a form whose spreadsheet control shows a four-table hierarchical DataSet, and replaces
 * the Up and Down arrow keys with custom actions that move across the levels of that hierarchy. On
 * load, the actions are registered by name in the control's action map and the arrow keys are
 * mapped to those names in the focused input map. The data is then bound, every level is expanded,
 * and the same input map and new action instances are pushed into each child view. On a key press,
 * the action receives the focused SpreadView and picks the next view and row from its active row,
 * its parent view and its sibling and child views. When no hierarchy move applies, both actions
 * pass the key to the root workbook's built-in MoveToPreviousRow or MoveToNextRow action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;

namespace SpreadCustomActionsSample
{
    public partial class HierarchyNavigate : Form
    {
        public HierarchyNavigate()
        {
            // Creates the control and its sheet and hooks Load, so the setup in
            // HierarchyNavigate_Load runs after the control exists.
            InitializeComponent();
        }

        private void HierarchyNavigate_Load(object sender, EventArgs e)
        {
            // The string names tie the action map to the input map entries below. The keystrokes
            // resolve to these custom actions only if each name matches exactly.
            ralraNo1.GetActionMap().Put("HierarchyMoveToPreviousRow", new HierarchyMoveToPreviousRowAction());
            ralraNo1.GetActionMap().Put("HierarchyMoveToNextRow", new HierarchyMoveToNextRowAction());
            // This one InputMap object is later handed to every child view, so the key bindings on
            // all levels are the same object.
            InputMap map = ralraNo1.GetInputMap(InputMapMode.WhenFocused);
            map.Put(new Keystroke(Keys.Up, Keys.None), "HierarchyMoveToPreviousRow");
            map.Put(new Keystroke(Keys.Down, Keys.None), "HierarchyMoveToNextRow");
            // Binding comes before expansion so that the sheet has rows and child relations to
            // expand.
            ralraNo1.DataSource = CreateDataSource();

            // Expansion runs before the view walk below, so the walk reaches only the child
            // workbooks that exist at that point. Views created later get no maps from this code.
            ExpandChildrenRecursive(ralraNo1_Sheet1);

            SpreadView rootView = ralraNo1.GetRootWorkbook();
            // The root view itself was configured through ralraNo1 above, so the walk starts with
            // its children.
            foreach (SpreadView spreadView in rootView.GetChildWorkbooks())
                SetInputMapRecursive(map, rootView, spreadView);
        }

        /// <summary>
        /// Configures one child view and then recurses depth first into its children. Each view
        /// gets the shared input map and its own action instances under the same two names.
        /// </summary>
        void SetInputMapRecursive(InputMap inputMap, SpreadView root, SpreadView spreadView)
        {
            spreadView.SetInputMap(InputMapMode.WhenFocused, inputMap);
            spreadView.GetActionMap().Put("HierarchyMoveToPreviousRow", new HierarchyMoveToPreviousRowAction());
            spreadView.GetActionMap().Put("HierarchyMoveToNextRow", new HierarchyMoveToNextRowAction());
            System.Diagnostics.Debug.WriteLine("Setting input map to view");
            // These are the same keystroke-to-name pairs already put on the shared map, so
            // repeating them leaves the bindings unchanged.
            inputMap.Put(new Keystroke(Keys.Up, Keys.None), "HierarchyMoveToPreviousRow");
            inputMap.Put(new Keystroke(Keys.Down, Keys.None), "HierarchyMoveToNextRow");
            ArrayList childViews = spreadView.GetChildWorkbooks();
            foreach (SpreadView child in childViews)
                SetInputMapRecursive(inputMap, root, child);
        }

        /// <summary>
        /// Expands the rows of this sheet, then recurses into each child sheet. In this way the
        /// People level under Offices, and the Cars and Pets levels under People, are expanded as
        /// well.
        /// </summary>
        void ExpandChildrenRecursive(SheetView sv)
        {
            sv.ExpandRow(-1, true);
            foreach (SheetView child in sv.GetChildSheets())
                ExpandChildrenRecursive(child);
        }

        /// <summary>
        /// Returns an unbound DataSet with four tables linked by three relations: Offices to People
        /// on OfficeID, and People to both Cars and Pets on PersonID.
        /// </summary>
        DataSet CreateDataSource()
        {
            DataSet ds = new DataSet();

            DataTable tblOffices = ds.Tables.Add("Offices");
            DataTable tblPeople = ds.Tables.Add("People");
            DataTable tblCars = ds.Tables.Add("Cars");
            DataTable tblPets = ds.Tables.Add("Pets");

            tblOffices.Columns.AddRange(new DataColumn[]{
                 new DataColumn("Location"), new DataColumn("OfficeID", typeof(int))});

            // Row values are positional, in column order, so "Raleigh, NC" fills Location and 0
            // fills OfficeID.
            tblOffices.Rows.Add("Raleigh, NC", 0);
            tblOffices.Rows.Add("Pittsburgh, PA", 1);
            tblOffices.Rows.Add("Kirkland, WA", 2);

            tblPeople.Columns.AddRange(new DataColumn[]{
                 new DataColumn("FirstName"), 
                 new DataColumn("LastName"),
                new DataColumn("PersonID", typeof(int)),
                 new DataColumn("OfficeID", typeof(int))});

            // PersonID values 0 to 12 are unique, and the last value of each row picks the office.
            // For example, office 0 gets persons 0 to 4.
            tblPeople.Rows.Add("Nora", "Ashby", 0, 0);
            tblPeople.Rows.Add("Paul", "Grant", 1, 0);
            tblPeople.Rows.Add("Ivy", "Lowell", 2, 0);
            tblPeople.Rows.Add("Omar", "Pryce", 3, 0);
            tblPeople.Rows.Add("Tara", "Quinn", 4, 0);

            tblPeople.Rows.Add("Hugo", "Marsh", 5, 1);
            tblPeople.Rows.Add("Leon", "Barlow", 6, 1);
            tblPeople.Rows.Add("Maya", "Corwin", 7, 1);
            tblPeople.Rows.Add("Felix", "Dunmore", 8, 1);
            tblPeople.Rows.Add("Ruth", "Ellery", 9, 1);

            tblPeople.Rows.Add("Rohan", "Vale", 10, 2);
            tblPeople.Rows.Add("Arjun", "Stroud", 11, 2);
            tblPeople.Rows.Add("Lena", "Harlow", 12, 2);

            tblCars.Columns.AddRange(new DataColumn[]{
                 new DataColumn("Make"), 
                 new DataColumn("Model"),
                 new DataColumn("Color"),
                new DataColumn("PersonID", typeof(int))});

            // Some persons have two cars: person 0 gets a CR-V and a 97-X, and person 4 also gets
            // two.
            tblCars.Rows.Add("Honda", "CR-V", "Silver", 0);
            tblCars.Rows.Add("Saab", "97-X", "Black", 0);
            tblCars.Rows.Add("Jeep", "Cherokee", "Black", 1);
            tblCars.Rows.Add("Ford", "Mustang", "Black", 2);
            tblCars.Rows.Add("Volkswagon", "Beetle", "Black", 3);
            tblCars.Rows.Add("Honda", "CR-V", "Blue", 4);
            tblCars.Rows.Add("Ferari", "Testarosa", "Red", 4);
            tblCars.Rows.Add("Ford", "F150", "Red", 5);
            tblCars.Rows.Add("Honda", "Accord", "Silver", 6);
            tblCars.Rows.Add("Toyota", "Tundra", "Black", 7);
            tblCars.Rows.Add("Honda", "Odyssey", "Silver", 8);
            tblCars.Rows.Add("Jeep", "Wrangler", "Silver", 9);
            tblCars.Rows.Add("Mazarati", "Quatroport", "Black", 10);
            tblCars.Rows.Add("Lexus", "LX", "Black", 11);
            tblCars.Rows.Add("Honda", "Accord", "Black", 12);

            tblPets.Columns.AddRange(new DataColumn[]{
                 new DataColumn("Name"), 
                 new DataColumn("Type"),
                 new DataColumn("Color"),
                new DataColumn("Gender"), 
                new DataColumn("PersonID", typeof(int))});

            // Pets only use PersonID 0 to 9. Persons 10, 11 and 12 therefore have no pets, which
            // gives child views with zero rows that the navigation code skips.
            tblPets.Rows.Add("Putzel", "Cat", "Orange", "Male", 0);
            tblPets.Rows.Add("Hickory", "Cat", "Black", "Male", 0);
            tblPets.Rows.Add("Ginger", "Cat", "Orange", "Female", 0);
            tblPets.Rows.Add("Spice", "Cat", "Orange", "Male", 0);
            tblPets.Rows.Add("Cupcake", "Cat", "Gray", "Male", 0);
            tblPets.Rows.Add("Kitkat", "Cat", "Gray", "Male", 0);
            tblPets.Rows.Add("Sweetie", "Cat", "Black/White Tabby", "Female", 0);
            tblPets.Rows.Add("Fido", "Dog", "Black", "Male", 1);
            tblPets.Rows.Add("Herbie", "Hamster", "Brown", "", 2);
            tblPets.Rows.Add("Ricky", "Rhinoseros", "Black", "", 3);
            tblPets.Rows.Add("Freddy", "Penguin", "Black and White", "", 4);
            tblPets.Rows.Add("Kermit", "Frog", "Green", "", 5);
            tblPets.Rows.Add("Fozzy", "Bear", "Brown", "", 6);
            tblPets.Rows.Add("Tim", "Turtle", "Green", "", 7);
            tblPets.Rows.Add("Wanda", "Fish", "Rainbow", "", 8);
            tblPets.Rows.Add("Bruce", "Dog", "Brown", "", 9);

            // With this constructor, adding a relation also requires the parent key column to be
            // unique and every child key to match a parent row. A duplicate OfficeID, or a child
            // row pointing at a missing parent, makes this Add throw.
            ds.Relations.Add(new DataRelation("OfficePerson", tblOffices.Columns["OfficeID"], tblPeople.Columns["OfficeID"]));
            ds.Relations.Add(new DataRelation("PersonCar", tblPeople.Columns["PersonID"], tblCars.Columns["PersonID"]));
            ds.Relations.Add(new DataRelation("PersonPet", tblPeople.Columns["PersonID"], tblPets.Columns["PersonID"]));

            return ds;
        }

        /// <summary>
        /// Up-arrow action. It moves to the visually previous row across hierarchy levels, into the
        /// last row of the deepest expanded child above, or up to the parent row.
        /// </summary>
        private class HierarchyMoveToPreviousRowAction : FarPoint.Win.Spread.Action
        {
            /// <summary>
            /// Scans the child workbooks from last to first and descends into the last one that has
            /// rows. It returns the given view when there are no children or when every child is
            /// empty.
            /// </summary>
            SpreadView FindLastChildRecursive(SpreadView spreadView)
            {
                ArrayList list = spreadView.GetChildWorkbooks();
                if (list == null || list.Count == 0) return spreadView;

                for (int i = list.Count - 1; i >= 0; i--)
                {
                    SheetView sv = ((SpreadView)list[i]).GetSheetView();
                    if (sv.RowCount > 0) return FindLastChildRecursive((SpreadView)list[i]);
                }
                return spreadView;
            }

            public override void PerformAction(object sender)
            {
                // A sender that is not a SpreadView makes the action do nothing at all.
                SpreadView spreadView = sender as SpreadView;
                if (spreadView != null)
                {
                    SheetView sv = spreadView.GetSheetView();
                    int activeColumn = sv.ActiveColumnIndex;
                    int activeRow = sv.ActiveRowIndex;
                    // This is the row in the parent sheet that this child view hangs from, so
                    // siblings sharing this value belong to the same parent row.
                    int parentRow = sv.ParentRowIndex;

                    SpreadView parentView = spreadView.Parent;
                    if (parentView != null)
                    {
                        ArrayList siblingViews = parentView.GetChildWorkbooks();
                        ArrayList children = spreadView.GetChildWorkbooks();

                        int index = siblingViews.IndexOf(spreadView);

                        // On the first row, if the previous sibling view hangs from the same
                        // parent row, the move goes to that sibling's last row and keeps the
                        // current column.
                        if (activeRow == 0 && index > 0 && ((SpreadView)siblingViews[index - 1]).GetSheetView().ParentRowIndex == parentRow)
                        {
                            SpreadView prevSibling = (SpreadView)siblingViews[index - 1];
                            SheetView prevSiblingSheetView = prevSibling.GetSheetView();
                            // The root must switch the active workbook first, so the active cell
                            // set next belongs to the view that gets focus.
                            spreadView.GetRootWorkbook().SetActiveWorkbook(prevSibling);
                            prevSiblingSheetView.SetActiveCell(prevSiblingSheetView.RowCount - 1, activeColumn);
                            // Scrolls just enough to bring the new active cell into view.
                            prevSibling.ShowCell(prevSibling.GetActiveRowViewportIndex(), prevSibling.GetActiveColumnViewportIndex(), prevSiblingSheetView.ActiveRowIndex, prevSiblingSheetView.ActiveColumnIndex, VerticalPosition.Nearest, HorizontalPosition.Nearest);
                            return;
                        }

                        SheetView chSv = null;
                        // Off the first row, the row above may have expanded children, and the
                        // move goes into them instead of to that row.
                        if (activeRow > 0 && sv.ChildRelationCount > 0)
                        {
                            // Tries child relations from last to first, because the last non-empty
                            // child appears directly above the current row. If all are empty, chSv
                            // is left as the first relation's empty view and this case falls
                            // through.
                            for (int i = sv.ChildRelationCount - 1; i >= 0; i--)
                            {
                                chSv = sv.GetChildView(activeRow - 1, i);
                                if (chSv.RowCount > 0)
                                {
                                    break;
                                }
                            }

                            if (chSv.RowCount > 0)
                            {
                                SpreadView chView = chSv.ContainingViews[0];
                                spreadView.GetRootWorkbook().SetActiveWorkbook(chView);
                                chSv.SetActiveCell(chSv.RowCount - 1, chSv.ActiveColumnIndex);
                                chView.ShowCell(chView.GetActiveRowViewportIndex(), chView.GetActiveColumnViewportIndex(), chSv.ActiveRowIndex, chSv.ActiveColumnIndex, VerticalPosition.Nearest, HorizontalPosition.Nearest);
                                return;
                            }
                        }

                        // On the first row with no earlier sibling to enter, the move goes up to
                        // the parent row itself.
                        if (activeRow == 0)
                        {
                            spreadView.GetRootWorkbook().SetActiveWorkbook(parentView);
                            chSv = parentView.GetSheetView();
                            chSv.SetActiveCell(sv.ParentRowIndex, chSv.ActiveColumnIndex);
                            parentView.ShowCell(parentView.GetActiveRowViewportIndex(), parentView.GetActiveColumnViewportIndex(), chSv.ActiveRowIndex, chSv.ActiveColumnIndex, VerticalPosition.Nearest, HorizontalPosition.Nearest);
                            return;
                        }
                    }
                    else
                    {
                        // At the root, the child view whose ParentRowIndex equals the row above is
                        // the one displayed between the two rows. Only the first match in list
                        // order is used.
                        ArrayList arrLocal = spreadView.GetChildWorkbooks();

                        foreach (var item in arrLocal)
                        {
                            SpreadView si = (SpreadView)item;
                            if (si.GetSheetView().ParentRowIndex == activeRow - 1)
                            {
                                // Descends to the last non-empty descendant, so the cursor lands
                                // on the bottom-most visible row above the current one.
                                SpreadView d = FindLastChildRecursive(si);
                                SheetView svd = d.GetSheetView();
                                spreadView.GetRootWorkbook().SetActiveWorkbook(d);
                                svd.SetActiveCell(svd.RowCount - 1, svd.ActiveColumnIndex);
                                d.ShowCell(d.GetActiveRowViewportIndex(), d.GetActiveColumnViewportIndex(), svd.ActiveRowIndex, svd.ActiveColumnIndex, VerticalPosition.Nearest, HorizontalPosition.Nearest);
                                return;
                            }
                        }
                    }

                    // If you got this far just process the parent action
                    spreadView.GetRootWorkbook().GetActionMap().Get("MoveToPreviousRow").PerformAction(sender);
                }
            }
        }

        /// <summary>
        /// Down-arrow action. It enters a row's first non-empty child view, moves to a following
        /// sibling view, or climbs to the next row of an ancestor when a child sheet is exhausted.
        /// </summary>
        private class HierarchyMoveToNextRowAction : FarPoint.Win.Spread.Action
        {
            SpreadView FindFirstChildRecursive(SpreadView spreadView)
            {
                ArrayList list = spreadView.GetChildWorkbooks();
                if (list == null || list.Count == 0) return spreadView;

                for (int i = 0; i < list.Count - 1; i++)
                {
                    SheetView sv = ((SpreadView)list[i]).GetSheetView();
                    if (sv.RowCount > 0) return FindFirstChildRecursive((SpreadView)list[i]);
                }
                return spreadView;
            }
            public override void PerformAction(object sender)
            {
                SpreadView spreadView = sender as SpreadView;
                if (spreadView != null)
                {
                    SheetView sv = spreadView.GetSheetView();
                    int activeColumn = sv.ActiveColumnIndex;
                    int activeRow = sv.ActiveRowIndex;
                    int parentRow = sv.ParentRowIndex;

                    SpreadView parentView = spreadView.Parent;
                    if (parentView != null)
                    {
                        SpreadView nextSibling = null;
                        SheetView nextSiblingSheetView = null;
                        ArrayList siblingViews = parentView.GetChildWorkbooks();
                        ArrayList children = spreadView.GetChildWorkbooks();

                        int index = siblingViews.IndexOf(spreadView);

                        // This branch is checked before the child-relation branch. On the last
                        // row, a following sibling under the same parent row therefore wins over
                        // this row's own children.
                        if (activeRow == sv.RowCount - 1 && index < siblingViews.Count - 1 && ((SpreadView)siblingViews[index + 1]).GetSheetView().ParentRowIndex == parentRow)
                        {
                            // Walks forward only while siblings share the parent row and stops at
                            // the first with rows. The condition above ensures at least one
                            // iteration, so nextSiblingSheetView is set. If every sibling is
                            // empty, the last one scanned leaves the branch with zero rows.
                            for (int i = index + 1; i < siblingViews.Count && ((SpreadView)siblingViews[i]).GetSheetView().ParentRowIndex == parentRow; i++)
                            {
                                nextSibling = (SpreadView)siblingViews[i];
                                nextSiblingSheetView = nextSibling.GetSheetView();
                                if (nextSiblingSheetView.RowCount > 0)
                                {
                                    break;
                                }
                            }
                            if (nextSiblingSheetView.RowCount > 0)
                            {
                                spreadView.GetRootWorkbook().SetActiveWorkbook(nextSibling);
                                nextSiblingSheetView.SetActiveCell(0, activeColumn);
                                nextSibling.ShowCell(nextSibling.GetActiveRowViewportIndex(), nextSibling.GetActiveColumnViewportIndex(), nextSiblingSheetView.ActiveRowIndex, nextSiblingSheetView.ActiveColumnIndex, VerticalPosition.Nearest, HorizontalPosition.Nearest);
                                // Forces the newly active cell in the sibling view to repaint.
                                nextSiblingSheetView.Cells[nextSiblingSheetView.ActiveRowIndex, nextSiblingSheetView.ActiveColumnIndex].Invalidate();
                                return;
                            }
                        }

                        // This runs on any row, not only the last one, so Down enters the current
                        // row's first non-empty child before reaching the next row. For persons 10
                        // to 12 the Pets view is empty and is skipped.
                        if (sv.ChildRelationCount > 0)
                        {
                            for (int i = 0; i < sv.ChildRelationCount; i++)
                            {
                                nextSiblingSheetView = sv.GetChildView(activeRow, i);
                                if (nextSiblingSheetView.RowCount > 0)
                                {
                                    break;
                                }
                            }
                            if (nextSiblingSheetView.RowCount > 0)
                            {
                                nextSibling = nextSiblingSheetView.ContainingViews[0];
                                spreadView.GetRootWorkbook().SetActiveWorkbook(nextSibling);
                                nextSiblingSheetView.SetActiveCell(0, nextSiblingSheetView.ActiveColumnIndex);
                                nextSibling.ShowCell(nextSibling.GetActiveRowViewportIndex(), nextSibling.GetActiveColumnViewportIndex(), nextSiblingSheetView.ActiveRowIndex, nextSiblingSheetView.ActiveColumnIndex, VerticalPosition.Nearest, HorizontalPosition.Nearest);
                                return;
                            }
                        }

                        // Climbs while the parent row is the last row of its sheet. For example,
                        // from the last row of a view under row 2 of a three-row People sheet,
                        // which itself hangs from row 2 of the three-row Offices sheet: 3 >= 3
                        // climbs to the root, 3 >= 3 again moves past the root, and parentView
                        // ends null.
                        if (activeRow == sv.RowCount - 1)
                        {
                            nextSiblingSheetView = parentView.GetSheetView();
                            // The parentView null test comes first, so the null sheet set on the
                            // final climb is never read.
                            while (parentView != null && (parentRow + 1) >= nextSiblingSheetView.RowCount)
                            {
                                parentRow = nextSiblingSheetView.ParentRowIndex;
                                parentView = parentView.Parent;
                                nextSiblingSheetView = parentView == null ? null : parentView.GetSheetView();
                            }
                            if (parentView != null)
                            {
                                spreadView.GetRootWorkbook().SetActiveWorkbook(parentView);
                                // parentRow + 1 is known to be inside this ancestor sheet because
                                // the loop ended without reaching null.
                                nextSiblingSheetView.SetActiveCell(parentRow + 1, nextSiblingSheetView.ActiveColumnIndex);
                                parentView.ShowCell(parentView.GetActiveRowViewportIndex(), parentView.GetActiveColumnViewportIndex(), nextSiblingSheetView.ActiveRowIndex, nextSiblingSheetView.ActiveColumnIndex, VerticalPosition.Nearest, HorizontalPosition.Nearest);
                                return;
                            }
                        }
                    }
                    else
                    {
                        // At the root, the child view hanging from the current row is the one
                        // shown directly below it, so Down enters that view's first row. Only the
                        // first match is used.
                        ArrayList arrLocal = spreadView.GetChildWorkbooks();

                        foreach (var item in arrLocal)
                        {
                            SpreadView si = (SpreadView)item;
                            if (si.GetSheetView().ParentRowIndex == activeRow)
                            {
                                SheetView targetSheet = si.GetSheetView();
                                spreadView.GetRootWorkbook().SetActiveWorkbook(si);
                                targetSheet.SetActiveCell(0, targetSheet.ActiveColumnIndex);
                                si.ShowCell(si.GetActiveRowViewportIndex(), si.GetActiveColumnViewportIndex(), targetSheet.ActiveRowIndex, targetSheet.ActiveColumnIndex, VerticalPosition.Nearest, HorizontalPosition.Nearest);
                                return;
                            }
                        }
                    }

                    // No hierarchy move applied, so the root workbook's built-in next-row action
                    // handles the key for the same sender.
                    spreadView.GetRootWorkbook().GetActionMap().Get("MoveToNextRow").PerformAction(sender);
                }
            }
        }
    }
}
