/*
 * A Windows Forms window shows a hierarchical spreadsheet bound to a DataSet of offices, people,
 * cars and pets, and replaces the Up and Down arrow keys with custom row actions. On Load, the two
 * actions are registered on the top control and bound to the arrow keys. The data is then bound
 * and every row expanded, and the same input map plus fresh action instances are pushed down into
 * every nested child spread view. Each action works out where the cursor should go across
 * hierarchy levels: into a child sheet, to a sibling view, or back to a parent row. It activates
 * that view through the root workbook, sets the active cell and scrolls it into view. When no
 * hierarchy move applies, it hands off to the built-in MoveToPreviousRow or MoveToNextRow action
 * from the root's action map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using System.Data;
using Microsoft.VisualBasic.CompilerServices;

namespace SpreadCustomActionsSampleVB
{
	[DesignerGenerated()]
	public class HierarchyNavigate1 : Form
	{
		private IContainer components;
		public HierarchyNavigate1() : base()
		{
			// The handler only runs on Load, after InitializeComponent has created RalraNo1.
			base.Load += new System.EventHandler(HierarchyNavigate1_Load);
			InitializeComponent();
		}

		/// <summary>
		/// Gives spreadView the shared input map and its own action instances, binds Up/Down on
		/// that shared map again, and recurses depth-first so every nested level, including
		/// children of children, gets the same keys. It only reaches views that GetChildWorkbooks
		/// returns at call time, which is why the Load handler expands all rows before walking.
		/// </summary>
		private void SetInputMapRecursive(InputMap inputMap, SpreadView root, SpreadView spreadView)
		{
			spreadView.SetInputMap(InputMapMode.WhenFocused, inputMap);
			spreadView.GetActionMap().Put("HierarchyMoveToPreviousRow",new HierarchyMoveToPreviousRowAction());
			spreadView.GetActionMap().Put("HierarchyMoveToNextRow",new HierarchyMoveToNextRowAction());
			Debug.WriteLine("Setting input map to view");
			inputMap.Put(new Keystroke(System.Windows.Forms.Keys.Up, System.Windows.Forms.Keys.None), "HierarchyMoveToPreviousRow");
			inputMap.Put(new Keystroke(System.Windows.Forms.Keys.Down, System.Windows.Forms.Keys.None), "HierarchyMoveToNextRow");
			var arr = spreadView.GetChildWorkbooks();
			foreach (SpreadView child in arr)
				SetInputMapRecursive(inputMap, root, child);
		}

		private class HierarchyMoveToPreviousRowAction : FarPoint.Win.Spread.Action
		{
			public HierarchyMoveToPreviousRowAction() : base()
			{
			}

			/// <summary>
			/// Scans child views from last to first and descends into the last one whose sheet has
			/// rows, returning spreadView when it has no children or all are empty. Example:
			/// children [A with 3 rows, B with 0 rows] skips B and recurses into A.
			/// </summary>
			private SpreadView FindLastChildRecursive(SpreadView spreadView)
			{
				int i;
				var arr = spreadView.GetChildWorkbooks();
				if (arr == null || arr.Count == 0)
					return spreadView;
				for (i = arr.Count - 1; i >= 0; i += -1)
				{
					var sv = ((SpreadView) arr[i]).GetSheetView();
					if (sv.RowCount > 0)
						return FindLastChildRecursive((SpreadView) arr[i]);
				}
				return spreadView;
			}

			/// <summary>
			/// Up arrow. Checks, in order: the previous sibling view under the same parent row,
			/// then the child views of the row above, then the parent row, and for the top view the
			/// expanded children of the row above. A sender that is not a SpreadView does nothing,
			/// not even the fallback.
			/// </summary>
			public override void PerformAction(object sender)
			{
				SpreadView sv = sender as SpreadView;
				if (sv != null)
				{
					SheetView view = sv.GetSheetView();
					int column = view.ActiveColumnIndex;
					int row = view.ActiveRowIndex;
					int parentRow = view.ParentRowIndex;
					// A null parent means this is the top-level view, handled in the else branch.
					SpreadView parent = sv.Parent;
					if (parent != null)
					{
						var svs = parent.GetChildWorkbooks();
						ArrayList childs = sv.GetChildWorkbooks();
						// Position of this view among the parent's child views, so idx - 1 is the
						// sibling displayed just above it.
						int idx = svs.IndexOf(sv);
						// On the first row with an earlier sibling under the same parent row, such
						// as two relation views of one person, jump to that sibling's last row and
						// keep the column.
						if (row == 0 && idx > 0 && ((SpreadView) svs[idx - 1]).GetSheetView().ParentRowIndex == parentRow)
						{
							// Go to last child of previous sibling parent
							var prevParent = (SpreadView) svs[idx - 1];
							var prevView = prevParent.GetSheetView();
							// The target view must be made active through the root before its cell
							// is set and shown, or focus stays in the old view.
							sv.GetRootWorkbook().SetActiveWorkbook(prevParent);
							prevView.SetActiveCell(prevView.RowCount - 1, column);
							prevParent.ShowCell(prevParent.GetActiveRowViewportIndex(), prevParent.GetActiveColumnViewportIndex(),
								prevView.ActiveRowIndex, prevView.ActiveColumnIndex, VerticalPosition.Nearest, HorizontalPosition.Nearest);
							return;
						}
						// Find last row in existing lower children
						//        -1
						//        user
						//     0   1   2
						//      *   dog cat
						//
						// Go to: *
						SheetView v = null;
						// Looks into the child views of the row above. The loop runs at least
						// once, so v is set; if every relation is empty, v is relation 0 with no
						// rows and the test below fails through.
						if (row > 0 && view.ChildRelationCount > 0)
						{
							for (int i = view.ChildRelationCount - 1; i >= 0; i += -1)
							{
								// Find last non-empty child relation
								v = view.GetChildView(row - 1, i);
								if (v.RowCount > 0)
								{
									break;
								}
							}
							if (v.RowCount > 0)
							{
								// The first containing view is the SpreadView that displays sheet
								// v, which is what the root must activate.
								var childParent = v.ContainingViews[0];
								sv.GetRootWorkbook().SetActiveWorkbook(childParent);
								// Goes only one level down, to the last row of that child view,
								// not into its own children.
								v.SetActiveCell(v.RowCount - 1, v.ActiveColumnIndex);
								childParent.ShowCell(childParent.GetActiveRowViewportIndex(), childParent.GetActiveColumnViewportIndex(),
									v.ActiveRowIndex, v.ActiveColumnIndex, VerticalPosition.Nearest, HorizontalPosition.Nearest);
								return;
							}
						}
						// parent.Y <= 0
						//        user
						//      dog cat
						//
						// Go to: dog
						if (row == 0)
						{
							// On row 0 with no earlier sibling, select the parent row that owns
							// this view, keeping the parent's active column.
							sv.GetRootWorkbook().SetActiveWorkbook(parent);
							v = parent.GetSheetView();
							v.SetActiveCell(view.ParentRowIndex, v.ActiveColumnIndex);
							parent.ShowCell(parent.GetActiveRowViewportIndex(), parent.GetActiveColumnViewportIndex(),
								v.ActiveRowIndex, v.ActiveColumnIndex, VerticalPosition.Nearest, HorizontalPosition.Nearest);
							return;
						}
					}
					else
					{
						// Attempt to move up there
						ArrayList arr = sv.GetChildWorkbooks();
						// Top view: look for the child view expanded under the row above
						// (ParentRowIndex == row - 1) and land on the deepest last row found by
						// FindLastChildRecursive. On row 0, row - 1 is -1, so normally no child
						// matches and the fallback runs.
						foreach (SpreadView child in arr)
						{
							// Parent here is self
							if (child.GetSheetView().ParentRowIndex == row - 1)
							{
								SpreadView searchRes = FindLastChildRecursive(child);
								var resView = searchRes.GetSheetView();
								sv.GetRootWorkbook().SetActiveWorkbook(searchRes);
								resView.SetActiveCell(resView.RowCount - 1, resView.ActiveColumnIndex);
								searchRes.ShowCell(searchRes.GetActiveRowViewportIndex(),
									searchRes.GetActiveColumnViewportIndex(),
									resView.ActiveRowIndex, resView.ActiveColumnIndex, VerticalPosition.Nearest, HorizontalPosition.Nearest);
								return;
							}
						}
					}

					// Else base call
					sv.GetRootWorkbook().GetActionMap().Get("MoveToPreviousRow").PerformAction(sender);
				}
			}
		}

		private class HierarchyMoveToNextRowAction : FarPoint.Win.Spread.Action
		{
			public HierarchyMoveToNextRowAction() : base()
			{
			}

			/// <summary>
			/// Scans children from the first up to, but not including, the last, and descends into
			/// the first one with rows. Example: [A with 0 rows, B with 2, C with 5] gives B, while
			/// [A with 0 rows, C with 5] returns spreadView itself.
			/// </summary>
			private SpreadView FindFirstChildRecursive(SpreadView spreadView)
			{
				int i;
				var arr = spreadView.GetChildWorkbooks();
				if (arr == null || arr.Count == 0)
					return spreadView;
				for (i = 0; i <= arr.Count - 2; i++)
				{
					var sv = ((SpreadView) arr[i]).GetSheetView();
					if (sv.RowCount > 0)
						return FindFirstChildRecursive((SpreadView) arr[i]);
				}
				return spreadView;
			}

			/// <summary>
			/// Down arrow. Checks, in order: the next non-empty sibling under the same parent row
			/// when on the last row, then the current row's own child views, then climbing to the
			/// next row of some ancestor. For the top view it checks the children expanded under
			/// the current row. Otherwise it falls back to MoveToNextRow.
			/// </summary>
			public override void PerformAction(object sender)
			{
				SpreadView srcSpreadView = sender as SpreadView; // Should be 'self'
				if (srcSpreadView != null)
				{
					SheetView srcView = srcSpreadView.GetSheetView(); // Should be 'self'
					int srcColumn = srcView.ActiveColumnIndex;
					int srcRow = srcView.ActiveRowIndex;
					int srcParentRow = srcView.ParentRowIndex;
					SpreadView srcParent = srcSpreadView.Parent;
					// Are we a child of someone, i.e. parentSpreadview != null?
					if (srcParent != null)
					{
						// Find ourself, then move to sibling or parent
						SpreadView spreadView = null;
						SheetView view = null;
						var svs = srcParent.GetChildWorkbooks();
						ArrayList childs = srcSpreadView.GetChildWorkbooks();
						int idx = svs.IndexOf(srcSpreadView);
						//        1        
						//      dog* [cat]
						//
						// Go to: [cat]
						if (srcRow == srcView.RowCount - 1 // Last row?
							&& idx < svs.Count - 1 // Not on last?
							&& ((SpreadView) svs[idx + 1]).GetSheetView().ParentRowIndex == srcParentRow)
						{
							// Search forward to the next sibbling with the same parent
							// with a None Empty looking child
							for (int i = idx + 1; i < svs.Count && ((SpreadView) svs[i]).GetSheetView().ParentRowIndex == srcParentRow; i++)
							{
								// Walks forward only while siblings share srcParentRow and stops
								// at the first with rows. If all are empty, view is left as the
								// last empty one and the check below fails.
								spreadView = (SpreadView) svs[i];
								view = spreadView.GetSheetView();
								if (view.RowCount > 0)
								{
									break;
								}
							}
							if (view.RowCount > 0)
							{
								// Found appopriate child, move to it
								srcSpreadView.GetRootWorkbook().SetActiveWorkbook(spreadView);
								// Lands on the first row of the sibling, keeping the source
								// column.
								view.SetActiveCell(0, srcColumn);
								spreadView.ShowCell(spreadView.GetActiveRowViewportIndex(), spreadView.GetActiveColumnViewportIndex(),
									view.ActiveRowIndex, view.ActiveColumnIndex, VerticalPosition.Nearest, HorizontalPosition.Nearest);
								// Repaints the newly active cell.
								view.Cells[view.ActiveRowIndex, view.ActiveColumnIndex].Invalidate();
								return;
							}
						}
						// Search for first child and move to it
						//    0 *  1     
						//      [dogs]  
						//
						//    0   1    
						//  *  dogs
						//     cat
						//
						// Go to: *, dogs, cats
						if (srcView.ChildRelationCount > 0)
						{
							// Takes the first non-empty relation under the current row. Each
							// person row has cars and pets relations, and people 10 to 12 have no
							// pets, so an empty relation can come first or last.
							for (int i = 0; i < srcView.ChildRelationCount; i++)
							{
								// Find first None Empty Child
								view = srcView.GetChildView(srcRow, i);
								if (view.RowCount > 0)
								{
									break;
								}
							}
							if (view.RowCount > 0)
							{
								// Found apropriate child
								spreadView = view.ContainingViews[0];
								srcSpreadView.GetRootWorkbook().SetActiveWorkbook(spreadView);
								// Row 0 of the child, keeping that child's own active column.
								view.SetActiveCell(0, view.ActiveColumnIndex);
								spreadView.ShowCell(spreadView.GetActiveRowViewportIndex(), spreadView.GetActiveColumnViewportIndex(),
									view.ActiveRowIndex, view.ActiveColumnIndex, VerticalPosition.Nearest, HorizontalPosition.Nearest);
								return;
							}
						}
						// Attempt to find next sibbling parent
						//     0   1   2
						//      *   dog cat
						//
						// Go to: cat
						if (srcRow == srcView.RowCount - 1)
						{
							// On the last row, climb while the parent level has no row after
							// nextParentRow. Example: on the last pet of person 4, the people
							// sheet under office 0 has 5 rows, so 4 + 1 >= 5 climbs to the offices
							// sheet with nextParentRow 0. Since 0 + 1 < 3, the loop stops and
							// selects office row 1.
							view = srcParent.GetSheetView();
							var nextParent = srcParent;
							int nextParentRow = srcParentRow;
							while (nextParent != null && nextParentRow + 1 >= view.RowCount)
							{
								nextParentRow = view.ParentRowIndex;
								nextParent = nextParent.Parent;
								view = nextParent == null ? null : nextParent.GetSheetView();
							}
							// A null nextParent means every level up to the top was on its last
							// row, so the fallback action runs instead.
							if (nextParent != null)
							{
								// Next sibbling parent found. Move to it
								srcSpreadView.GetRootWorkbook().SetActiveWorkbook(nextParent);
								view.SetActiveCell(nextParentRow + 1, view.ActiveColumnIndex);
								nextParent.ShowCell(nextParent.GetActiveRowViewportIndex(), nextParent.GetActiveColumnViewportIndex(),
									view.ActiveRowIndex, view.ActiveColumnIndex, VerticalPosition.Nearest, HorizontalPosition.Nearest);
								return;
							}
						}
					}
					else
					{
						// No parent, we're rooted
						ArrayList arr = srcSpreadView.GetChildWorkbooks();
						// Top view: the first child view expanded under the current row gets the
						// cursor at its row 0.
						foreach (SpreadView child in arr)
						{
							//Parent is self here
							if (child.GetSheetView().ParentRowIndex == srcRow)
							{
								SheetView resultView = child.GetSheetView(); // Should be None empty
								srcSpreadView.GetRootWorkbook().SetActiveWorkbook(child);
								resultView.SetActiveCell(0, resultView.ActiveColumnIndex);
								child.ShowCell(child.GetActiveRowViewportIndex(), child.GetActiveColumnViewportIndex(),
									resultView.ActiveRowIndex, resultView.ActiveColumnIndex, VerticalPosition.Nearest, HorizontalPosition.Nearest);
								return;
							}
						}
					}

					// Base call
					srcSpreadView.GetRootWorkbook().GetActionMap().Get("MoveToNextRow").PerformAction(sender);
				}
			}
		}

		/// <summary>
		/// The order matters: the root's actions and keys are set up first, then binding and
		/// expansion create the child views, and only then are those views given the same input
		/// map.
		/// </summary>
		private void HierarchyNavigate1_Load(object sender, EventArgs e)
		{
			RalraNo1.GetActionMap().Put("HierarchyMoveToPreviousRow", new HierarchyMoveToPreviousRowAction());
			RalraNo1.GetActionMap().Put("HierarchyMoveToNextRow", new HierarchyMoveToNextRowAction());

			// This one InputMap object is the map SetInputMapRecursive assigns to every child
			// view.
			var inputMap = RalraNo1.GetInputMap(InputMapMode.WhenFocused);
			inputMap.Put(new Keystroke(System.Windows.Forms.Keys.Up, System.Windows.Forms.Keys.None), "HierarchyMoveToPreviousRow");
			inputMap.Put(new Keystroke(System.Windows.Forms.Keys.Down, System.Windows.Forms.Keys.None), "HierarchyMoveToNextRow");

			// Set up Hierarchical Data Source
			RalraNo1.DataSource = CreateDataSource();
			ExpandChildrenRecursive(RalraNo1_Sheet1); // Expand all the data

			// Set input handler for all connected spread views
			SpreadView root = RalraNo1.GetRootWorkbook();
			// Starts at the root's children because the root itself was set up above.
			foreach (SpreadView spreadView in root.GetChildWorkbooks())
				SetInputMapRecursive(inputMap, root, spreadView);
		}

		/// <summary>
		/// Expands rows of sv, then recurses into each of its child sheets so every level is open.
		/// </summary>
		private void ExpandChildrenRecursive(SheetView sv)
		{
			sv.ExpandRow(-1, true);
			foreach (SheetView childSheet in sv.GetChildSheets())
			{
				ExpandChildrenRecursive(childSheet);
			}
		}

		/// <summary>
		/// Builds four tables joined by three relations: OfficeID links offices to people, and
		/// PersonID links people to both cars and pets. Each person row therefore has two child
		/// relations, which the actions iterate through ChildRelationCount.
		/// </summary>
		private DataSet CreateDataSource()
		{
			// Create new DataSet.			
			DataSet aDataSet = new DataSet();

			// Create new DataTables.			
			DataTable offices = aDataSet.Tables.Add("Offices");
			DataTable people = aDataSet.Tables.Add("People");
			DataTable cars = aDataSet.Tables.Add("Cars");
			DataTable pets = aDataSet.Tables.Add("Pets");

			// Create Columns and Rows for the Offices table.
			offices.Columns.AddRange(new DataColumn[] {
				new DataColumn("Location"),
				new DataColumn("OfficeID", typeof(int))});
			// OfficeID values 0 to 2 are the keys that People.OfficeID refers to.
			offices.Rows.Add(new object[] { "Raleigh, NC", 0 });
			offices.Rows.Add(new object[] { "Pittsburgh, PA", 1 });
			offices.Rows.Add(new object[] { "Kirkland, WA", 2 });

			// Create Columns and Rows for the People table.
			people.Columns.AddRange(new DataColumn[] {
				new DataColumn("FirstName"),
				new DataColumn("LastName"),
				new DataColumn("PersonID", typeof(int)),
				new DataColumn("OfficeID", typeof(int))});
			// The fourth value is OfficeID: people 0 to 4 belong to office 0, people 5 to 9 to
			// office 1, and people 10 to 12 to office 2.
			people.Rows.Add(new object[] { "Sam", "Porter", 0, 0 });
			people.Rows.Add(new object[] { "Dan", "Smith", 1, 0 });
			people.Rows.Add(new object[] { "Bo", "Jones", 2, 0 });
			people.Rows.Add(new object[] { "Kevin", "Hill", 3, 0 });
			people.Rows.Add(new object[] { "Gina", "West", 4, 0 });
			people.Rows.Add(new object[] { "John", "Young", 5, 1 });
			people.Rows.Add(new object[] { "Andrew", "Perkins", 6, 1 });
			people.Rows.Add(new object[] { "Chris", "Davis", 7, 1 });
			people.Rows.Add(new object[] { "Eric", "Johnson", 8, 1 });
			people.Rows.Add(new object[] { "Justin", "Thomas", 9, 1 });
			people.Rows.Add(new object[] { "Devinder", "Lee", 10, 2 });
			people.Rows.Add(new object[] { "Sanjeev", "Clark", 11, 2 });
			people.Rows.Add(new object[] { "Alex", "Walker", 12, 2 });

			// Create Columns and Rows for the Car table.
			cars.Columns.AddRange(new DataColumn[] {
				new DataColumn("Make"),
				new DataColumn("Model"),
				new DataColumn("Color", typeof(string)),
				new DataColumn("PersonID", typeof(int))});
			// Every person 0 to 12 has at least one car, so every car relation view has rows.
			cars.Rows.Add(new object[] { "Honda", "CR-V", "Silver", 0 });
			cars.Rows.Add(new object[] { "Saab", "97-X", "Black", 0 });
			cars.Rows.Add(new object[] { "Jeep", "Cherokee", "Black", 1 });
			cars.Rows.Add(new object[] { "Ford", "Mustang", "Black", 2 });
			cars.Rows.Add(new object[] { "Volkswagon", "Beetle", "Black", 3 });
			cars.Rows.Add(new object[] { "Honda", "CR-V", "Blue", 4 });
			cars.Rows.Add(new object[] { "Ferari", "Testarosa", "Red", 4 });
			cars.Rows.Add(new object[] { "Ford", "F150", "Red", 5 });
			cars.Rows.Add(new object[] { "Honda", "Accord", "Silver", 6 });
			cars.Rows.Add(new object[] { "Toyota", "Tundra", "Black", 7 });
			cars.Rows.Add(new object[] { "Honda", "Odyssey", "Silver", 8 });
			cars.Rows.Add(new object[] { "Jeep", "Wrangler", "Silver", 9 });
			cars.Rows.Add(new object[] { "Mazarati", "Quatroport", "Black", 10 });
			cars.Rows.Add(new object[] { "Lexus", "LX", "Black", 11 });
			cars.Rows.Add(new object[] { "Honda", "Accord", "Black", 12 });

			// Create Columns and Rows for the Pet table.
			pets.Columns.AddRange(new DataColumn[] {
				new DataColumn("Name"),
				new DataColumn("Type"),
				new DataColumn("Color"),
				new DataColumn("Gender"),
				new DataColumn("PersonID", typeof(int))});

			// Only people 0 to 9 have pets, and person 0 has seven, so pet views range from empty
			// to several rows.
			pets.Rows.Add(new object[] { "Putzel", "Cat", "Orange", "Male", 0 });
			pets.Rows.Add(new object[] { "Hickory", "Cat", "Black", "Male", 0 });
			pets.Rows.Add(new object[] { "Ginger", "Cat", "Orange", "Female", 0 });
			pets.Rows.Add(new object[] { "Spice", "Cat", "Orange", "Male", 0 });
			pets.Rows.Add(new object[] { "Cupcake", "Cat", "Gray", "Male", 0 });
			pets.Rows.Add(new object[] { "Kitkat", "Cat", "Gray", "Male", 0 });
			pets.Rows.Add(new object[] { "Sweetie", "Cat", "Black/White Tabby", "Female", 0 });
			pets.Rows.Add(new object[] { "Fido", "Dog", "Black", "Male", 1 });
			pets.Rows.Add(new object[] { "Herbie", "Hamster", "Brown", null, 2 });
			pets.Rows.Add(new object[] { "Ricky", "Rhinoseros", "Black", null, 3 });
			pets.Rows.Add(new object[] { "Freddy", "Penguin", "Black and White", null, 4 });
			pets.Rows.Add(new object[] { "Kermit", "Frog", "Green", null, 5 });
			pets.Rows.Add(new object[] { "Fozzy", "Bear", "Brown", null, 6 });
			pets.Rows.Add(new object[] { "Tim", "Turtle", "Green", null, 7 });
			pets.Rows.Add(new object[] { "Wanda", "Fish", "Rainbow", null, 8 });
			pets.Rows.Add(new object[] { "Bruce", "Dog", "Brown", null, 9 });

			// Create DataRelations.			
			aDataSet.Relations.Add(new DataRelation("OfficePerson",
				offices.Columns["OfficeID"], people.Columns["OfficeID"]));
			// PersonCar and PersonPet share the parent column PersonID. By default a DataRelation
			// adds constraints, so a child key with no matching parent row makes Add throw.
			aDataSet.Relations.Add(new DataRelation("PersonCar",
				people.Columns["PersonID"], cars.Columns["PersonID"]));
			aDataSet.Relations.Add(new DataRelation("PersonPet",
				people.Columns["PersonID"], pets.Columns["PersonID"]));

			return aDataSet;
		}

		#region Windows Form Designer generated code

		//Form overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			// The finally block makes sure base.Dispose still runs if disposing the component
			// container throws.
			try
			{
				if (disposing && components != null)
				{
					components.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
            this.RalraNo1 = new FarPoint.Win.Spread.RalraNo();
            this.RalraNo1_Sheet1 = new FarPoint.Win.Spread.SheetView();
            ((System.ComponentModel.ISupportInitialize)(this.RalraNo1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RalraNo1_Sheet1)).BeginInit();
            this.SuspendLayout();
            // 
            // RalraNo1
            // 
            this.RalraNo1.AccessibleDescription = "";
            this.RalraNo1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RalraNo1.Location = new System.Drawing.Point(0, 0);
            this.RalraNo1.Name = "RalraNo1";
            this.RalraNo1.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.RalraNo1_Sheet1});
            this.RalraNo1.Size = new System.Drawing.Size(693, 535);
            this.RalraNo1.TabIndex = 0;
            // 
            // RalraNo1_Sheet1
            // 
            this.RalraNo1_Sheet1.Reset();
            this.RalraNo1_Sheet1.SheetName = "Sheet1";
            // 
            // HierarchyNavigate1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(693, 535);
            this.Controls.Add(this.RalraNo1);
            this.Name = "HierarchyNavigate1";
            this.Text = "HierarchyNavigate1";
            ((System.ComponentModel.ISupportInitialize)(this.RalraNo1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RalraNo1_Sheet1)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Assigned once in InitializeComponent; the Load handler reads it to get action maps,
        /// input maps and the root workbook.
        /// </summary>
        internal virtual FarPoint.Win.Spread.RalraNo RalraNo1 { get; private set; }

        /// <summary>
        /// The only sheet of the control, and the starting point for ExpandChildrenRecursive.
        /// </summary>
        internal virtual FarPoint.Win.Spread.SheetView RalraNo1_Sheet1 { get; private set; }
		#endregion
	}
}
