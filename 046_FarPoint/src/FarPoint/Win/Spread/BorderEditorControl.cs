/*
 * Edits cell borders by keeping them in a spread whose active sheet holds the border being
 * changed. Setting Border or TableBorder builds a small scratch sheet when needed, writes the
 * converted borders into its cells and calls RefreshSelection. RefreshSelection reads the first
 * selection, caps the preview at two rows and two columns, then calls RefreshBorderState. The
 * constructors build the controls, image lists and DPI scale before any spread is attached.
 * AcceptBorder applies the edits and, once a setter has initialized the spread, copies cell
 * (0,0)'s border back into CurrentBorder.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Windows.Forms;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
	[ToolboxItem(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public partial class BorderEditorControl : UserControl 
	{
		private System.Windows.Forms.TableLayoutPanel LayoutRoot = new System.Windows.Forms.TableLayoutPanel();
		private System.Windows.Forms.TableLayoutPanel LayoutButtons = new System.Windows.Forms.TableLayoutPanel();
		private System.Windows.Forms.TableLayoutPanel LayoutStyles = new System.Windows.Forms.TableLayoutPanel();
		private System.Windows.Forms.TableLayoutPanel LayoutColors = new System.Windows.Forms.TableLayoutPanel();
		private System.Windows.Forms.TableLayoutPanel LayoutSides = new System.Windows.Forms.TableLayoutPanel();
		private System.Windows.Forms.TableLayoutPanel LayoutPreview = new System.Windows.Forms.TableLayoutPanel();
		private System.Windows.Forms.TableLayoutPanel LayoutWidth = new System.Windows.Forms.TableLayoutPanel();
		private System.Windows.Forms.TableLayoutPanel LayoutDash = new System.Windows.Forms.TableLayoutPanel();
		private System.Windows.Forms.TableLayoutPanel LayoutActions = new System.Windows.Forms.TableLayoutPanel();
		private Button ButtonNone;
		private PictureBox PreviewPicture;
		private Button BorderLeftButton;
		private Button BorderTopButton;
		private Button BorderRightButton;
		private Button BorderBottomButton;
		private Button BorderInsideHorizontalButton;
		private Button BorderInsideVerticalButton;
		private Button ButtonHorizontal;
		private Button ButtonVertical;
		private Button ButtonTop;
		private Button ButtonBottom;
		private ListView LineStyleList;
		private ImageList LineStyleImages;
		private ImageList PresetImages;
		private ImageList ColorImages;
		private Button ButtonColor;
		private PictureBox previewBox;
		private Label LabelColor;
		private GroupBox GroupPreview;
		private Label ColorLabel;
		private Label LabelWidth;
		private Label BorderLabel;
		private Label LabelPreview;
		private Label LabelSample;
		private Label InsideLabel;
		private Label LabelCaption;
		private Button ButtonApply;
		private Button ButtonClose;
		private RalraNo PreviewSpread;
		private SheetView SheetNoBorder;
		private SheetView SheetSingleBorder;
		private SheetView SheetDoubleBorder;
		private SheetView SheetComplexBorder;
		private ResourceManager Localizer;
		private int selectionColumnCount;
		/// <summary>
		/// Ranges read from the active sheet; only element 0 drives the preview position and size.
		/// </summary>
		private FarPoint.Win.Spread.Model.CellRange[] Selections;
		private Color ColorTop;
		private Color ColorBottom;
		private Color ColorLeft;
		private Color BottomColor;
		private Color ColorDiagonalDown;
		private Color ColorDiagonalUp;
		private Color ColorDefault;
		private System.ComponentModel.IContainer Components;
		private int SelectionColumn;
		private bool IsRightToLeft;
		private ComplexBorderSideStyle LeftStyle;
		private ComplexBorderSideStyle StyleBottom;
		private ComplexBorderSideStyle RightStyle;
		private bool IsDiagonalEnabled;
		private ComplexBorderSideStyle BottomStyle;
		private ComplexBorderSideStyle ActiveDiagonalStyle;
		private bool IsHorizontalSplit;
		private bool IsVerticalSplit;
		private ComplexBorderSideStyle InsideStyle;
		private ComplexBorderSideStyle DiagonalStyle;
		private BorderPreviewControl PreviewControl;
		private int selectionRowCount;
		private int SelectionRow;
		private ComplexBorderSideStyle selectedLineStyle;
		/// <summary>
		/// Row count shown in the preview: 1 or 2, derived from the first selection's row count.
		/// </summary>
		private int VisibleColumnCount;
		private RalraNo Spread;
		private int VisibleRowCount;
		/// <summary>
		/// True only after a Border or TableBorder setter has written into the spread; the
		/// spread-taking constructors reset it to false.
		/// </summary>
		private bool IsSpreadInitialized;
		/// <summary>
		/// Updated only by AcceptBorder, so it holds the last accepted border and not the one most
		/// recently assigned.
		/// </summary>
		private IBorder CurrentBorder;
		private FarPoint.Win.DPISupporting.MultiScalingImageListResourcesManager ButtonImageScaling;
		private FarPoint.Win.DPISupporting.MultiScalingImageListResourcesManager LabelImageScaling;
		private FarPoint.Win.DPISupporting.MultiScalingImageListResourcesManager ListImageScaling;

		private const int PaddingSmall = 4,
		PaddingMedium = 10,
		LineStyleImageCount = 14;

		private const string
		ImageList1Resource = "FarPoint.Win.Spread.SpreadResources.ConditionalFormatting.BorderEditorControl.ImageList1.image",
		ImageList2Resource = "FarPoint.Win.Spread.SpreadResources.ConditionalFormatting.BorderEditorControl.ImageList2.image",
		ImageList3Resource = "FarPoint.Win.Spread.SpreadResources.ConditionalFormatting.BorderEditorControl.ImageList3.image",
		ImageExtension = ".png";

		/// <summary>
		/// Set by the TableBorder setter and the table constructor.
		/// </summary>
		private bool IsTableBorderMode;

		/// <summary>
		/// A non-null value makes an empty selection become a 2x2 range instead of 1x1.
		/// </summary>
		private TableBorder TableBorderValue;

		/// <summary>
		/// Ratio of the current scale to 96 DPI, e.g. 144 / 96 = 1.5.
		/// </summary>
		private float DpiScale;

		/// <summary>
		/// Gets or sets the border of the selected cell.
		/// </summary>
		public IBorder Border
		{
			get
			{
				// Returns the last accepted border; assigning Border leaves this unchanged until
				// AcceptBorder runs.
				return CurrentBorder;
			}
			set
			{
				// A spread attached by a constructor has IsSpreadInitialized false, so the first
				// assignment replaces it with a one-sheet, one-cell scratch spread whose active
				// cell is (0,0).
				if (!IsSpreadInitialized || Spread == null)
				{
					RalraNo sp = new RalraNo();
					sp.SheetCount = 1;
					sp.ActiveSheetIndex = 0;
					sp.ActiveSheet.RowCount = 1;
					sp.ActiveSheet.ColumnCount = 1;
					sp.ActiveSheet.SetActiveCell(0, 0);
					Spread = sp;
				}
				// ToComplexBorder can return null, which leaves the active cell with no border.
				Spread.ActiveSheet.ActiveCell.Border = ToComplexBorder(value);
				IsSpreadInitialized = true;
				RefreshSelection();
			}
		}

		/// <summary>
		/// Gets or sets the table border.
		/// </summary>
		public TableBorder TableBorder
		{
			get
			{
				return TableBorderValue;
			}
			set
			{
				// Table mode is switched on even if the control was editing a single cell border
				// before.
				IsTableBorderMode = true;
				TableBorderValue = value;
				ComplexBorder tl, tr, bl, br;

				if (!IsSpreadInitialized || Spread == null)
				{
					RalraNo sp = new RalraNo();
					sp.SheetCount = 1;
					sp.ActiveSheetIndex = 0;
					sp.ActiveSheet.RowCount = 2;
					sp.ActiveSheet.ColumnCount = 2;
					sp.ActiveSheet.SetActiveCell(0, 0);
					Spread = sp;
				}
				// The ComplexBorder arguments run left, top, right, bottom, as in ToComplexBorder.
				// Each shared interior edge is set on only one cell: tl gets VerticalSide on its
				// right and HorizontalSide on its bottom, so tr's left and bl's top stay null. br
				// takes only the outer right and bottom sides.
				tl = new ComplexBorder(value.LeftSide, value.TopSide, value.VerticalSide, value.HorizontalSide);
				tr = new ComplexBorder(null, value.TopSide, value.RightSide, value.HorizontalSide);
				bl = new ComplexBorder(value.LeftSide, null, value.VerticalSide, value.BottomSide);
				br = new ComplexBorder(null, null, value.RightSide, value.BottomSide);

				Spread.ActiveSheet.Cells[0, 0].Border = tl;
				Spread.ActiveSheet.Cells[0, 1].Border = tr;
				Spread.ActiveSheet.Cells[1, 0].Border = bl;
				Spread.ActiveSheet.Cells[1, 1].Border = br;
				IsSpreadInitialized = true;
				RefreshSelection();
			}
		}

		/// <summary>
		/// Converts any IBorder into the ComplexBorder form the sheet cells store. The double and
		/// rounded cases are reached only for values that also pass the LineBorder test.
		/// </summary>
		private ComplexBorder ToComplexBorder(IBorder a)
		{
			if (a is LineBorder)
			{


				ComplexBorderSide left;
				ComplexBorderSide right;
				ComplexBorderSide top;
				ComplexBorderSide bottom;

				if (a is DoubleLineBorder)
				{
					DoubleLineBorder doubleBorder = (DoubleLineBorder)a;
					// All four sides share this one side object; the flags below then null out the
					// sides that are turned off.
					ComplexBorderSide side = new ComplexBorderSide(true, doubleBorder.Color, doubleBorder.Thickness, System.Drawing.Drawing2D.DashStyle.Solid, null, new[] { 0.0f, 0.33f, 0.66f, 1.0f });
					left = side;
					right = side;
					top = side;
					bottom = side;
					// Example: a double border with Bottom false and the other flags true yields
					// left, top and right set and bottom null.
					if (!doubleBorder.Bottom)
					{
						bottom = null;
					}
					if (!doubleBorder.Left)
					{
						left = null;
					}
					if (!doubleBorder.Right)
					{
						right = null;
					}
					if (!doubleBorder.Top)
					{
						top = null;
					}
					return new ComplexBorder(left, top, right, bottom);
				}
				else if (a is RoundedLineBorder)
				{
					var l = (RoundedLineBorder)a;

					// Only color and thickness are carried over; the result is an ordinary solid
					// side.
					ComplexBorderSide side = new ComplexBorderSide(l.Color, l.Thickness, System.Drawing.Drawing2D.DashStyle.Solid);
					ComplexBorderSide leftSide = side;
					ComplexBorderSide rightSide = side;
					ComplexBorderSide topSide = side;
					ComplexBorderSide bottomSide = side;
					if (!l.Bottom)
					{
						bottomSide = null;
					}
					if (!l.Left)
					{
						leftSide = null;
					}
					if (!l.Right)
					{
						rightSide = null;
					}
					if (!l.Top)
					{
						topSide = null;
					}
					return new ComplexBorder(leftSide, topSide, rightSide, bottomSide);
				}
				else
				{
					var l = ((LineBorder)a);

					ComplexBorderSide side = new ComplexBorderSide(l.Color, l.Thickness, System.Drawing.Drawing2D.DashStyle.Solid);
					ComplexBorderSide leftSide = side;
					ComplexBorderSide rightSide = side;
					ComplexBorderSide topSide = side;
					ComplexBorderSide bottomSide = side;
					if (!l.Bottom)
					{
						bottomSide = null;
					}
					if (!l.Left)
					{
						leftSide = null;
					}
					if (!l.Right)
					{
						rightSide = null;
					}
					if (!l.Top)
					{
						topSide = null;
					}
					return new ComplexBorder(leftSide, topSide, rightSide, bottomSide);
				}
			}
			else if (a is BevelBorder)
			{
				var bevel = (BevelBorder)a;
				ComplexBorderSide leftSide = null; 
				ComplexBorderSide rightSide = null;
				ComplexBorderSide bottomSide = null;
				ComplexBorderSide topSide = null;
				Color lightColor;
				Color darkColor;

				// Raised puts Highlight on top and left and Shadow on bottom and right; any other
				// type swaps the two colors.
				if (bevel.Type == BevelBorderType.Raised)
				{
					lightColor = bevel.Highlight;
					darkColor = bevel.Shadow;
				}
				else
				{
					lightColor = bevel.Shadow;
					darkColor = bevel.Highlight;
				}
				if (bevel.Bottom)
				{
					bottomSide = new ComplexBorderSide(darkColor, bevel.Thickness, System.Drawing.Drawing2D.DashStyle.Solid);
				}
				if (bevel.Left)
				{
					leftSide = new ComplexBorderSide(lightColor, bevel.Thickness, System.Drawing.Drawing2D.DashStyle.Solid);
				}
				if (bevel.Right)
				{
					rightSide = new ComplexBorderSide(darkColor, bevel.Thickness, System.Drawing.Drawing2D.DashStyle.Solid);
				}
				if (bevel.Top)
				{
					topSide = new ComplexBorderSide(lightColor, bevel.Thickness, System.Drawing.Drawing2D.DashStyle.Solid);
				}
				return new ComplexBorder(leftSide, topSide, rightSide, bottomSide);
			}
			else if (a is CompoundBorder)
			{
				// Compound borders are not converted, so the cell's border is cleared.
				return null;
			}
			else if (a is ComplexBorder)
			{
				return (ComplexBorder)a;
			}
			else
			{
				// A null input passes the cast and returns null. Any other unhandled type fails
				// the cast, and the catch returns null.
				try
				{
					return (ComplexBorder)a;
				}
				catch (Exception)
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Create a new instance of border editor dialog box
		/// </summary>
		public BorderEditorControl(bool allowDiagonal = true)
		{
			// InitializeComponent must run first because the lines below use its controls. The
			// scale comes from AutoScaleDimensions, e.g. a width of 120 gives 1.25.
			InitializeComponent();
			PreviewControl = new BorderPreviewControl();
			CreateImageLists();
			DpiScale = CurrentAutoScaleDimensions.Width / 96.0f;
			// Passing false for allowDiagonal disables both inside-line buttons.
			BorderInsideHorizontalButton.Enabled = BorderInsideVerticalButton.Enabled = allowDiagonal;

			// Images are applied after DpiScale is known so they match the current scale.
			ApplyImageLists();
			InitializeControls();
		}

		/// <summary>
		/// Create a new instance of border editor dialog box for the specified spreadsheet
		/// </summary>
		/// <param name="spread">Related Windows.Forms.Spread control</param>
		public BorderEditorControl(RalraNo spread, bool allowDiagonal = true)
			: this(allowDiagonal)
		{
			// Marking the spread as not initialized means a later Border or TableBorder assignment
			// swaps in a scratch spread.
			Spread = spread;

			IsSpreadInitialized = false;
			RefreshSelection();
		}

		/// <summary>
		/// Create a new instance of border editor dialog box for the specified spreadsheet
		/// </summary>
		/// <param name="spread">Related Windows.Forms.Spread control</param>
		public BorderEditorControl(RalraNo spread, TableBorder tbBorder, bool allowDiagonal = true)
			: this(allowDiagonal)
		{
			this.Spread = spread;

			IsSpreadInitialized = false;

			// TableBorderValue must be set before RefreshSelection so that an empty selection
			// becomes a 2x2 range.
			TableBorderValue = tbBorder;
			IsTableBorderMode = true;
			RefreshSelection();
		}

		/// <summary>
		/// Create a new instance of border editor dialog box for the specified IBorder
		/// </summary>
		/// <param name="border">Related IBorder</param>
		public BorderEditorControl(IBorder border) : this(true)
		{
			// Goes through the setter, which builds the scratch spread and refreshes the
			// selection.
			Border = border;
		}

		private void RefreshSelection()
		{
			// load current border
			if (Spread != null)
			{
				// IsRightToLeft is only ever set to true here.
				if (Spread.RightToLeft == RightToLeft.Yes) IsRightToLeft = true;
			}
			Selections = Spread.ActiveSheet.GetSelections();
			// With nothing selected, a single range is built at the active cell: 1x1 for a cell
			// border, 2x2 for a table border.
			if (Selections.Length == 0)
			{
				Selections = new FarPoint.Win.Spread.Model.CellRange[1];
				if (TableBorderValue == null)
				{
					Selections.SetValue(new FarPoint.Win.Spread.Model.CellRange(Spread.ActiveSheet.ActiveRowIndex, Spread.ActiveSheet.ActiveColumnIndex, 1, 1), 0);
				}
				else
				{
					Selections.SetValue(new FarPoint.Win.Spread.Model.CellRange(Spread.ActiveSheet.ActiveRowIndex, Spread.ActiveSheet.ActiveColumnIndex, 2, 2), 0);
				}
			}
			PreviewControl = new BorderPreviewControl();

			SelectionRow = Selections[0].Row;
			SelectionColumn = Selections[0].Column;
			selectionRowCount = Selections[0].RowCount;
			// A count of -1 is shown as one row. Otherwise the count is capped at 2, e.g. a
			// selection of 7 rows shows 2 and a single row shows 1.
			if (selectionRowCount == -1)
			{
				VisibleRowCount = 1;
			}
			else
			{
				VisibleRowCount = Math.Min(selectionRowCount, 2);
			}
			selectionColumnCount = Selections[0].ColumnCount;
			// Same mapping as for rows: -1 gives 1, otherwise min(count, 2).
			if (selectionColumnCount == -1)
			{
				VisibleColumnCount = 1;
			}
			else
			{
				VisibleColumnCount = Math.Min(selectionColumnCount, 2);
			}
			// Runs last, after the position and visible counts it may read have been set.
			RefreshBorderState();
		}

		public void AcceptBorder()
		{
			// The edits are written into the sheet first, so the read below sees the new border.
			ApplyBorder();

			if (IsSpreadInitialized)
			{
				// Only cell (0,0) is read back. In table mode that is the top-left cell, which
				// holds the left, top and both interior sides.
				CurrentBorder = Spread.ActiveSheet.Cells[0, 0].Border;
			}
		}

		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			base.ScaleControl(factor, specified);

			// Images are rebuilt only when the horizontal factor actually changes.
			if (factor.Width != DpiScale)
			{
				DpiScale = factor.Width;

				// Skips rebuilding when scaling arrives before the image lists exist.
				if (PresetImages != null)
				{
					ApplyImageLists();
				}
			}
		}
	}
}
