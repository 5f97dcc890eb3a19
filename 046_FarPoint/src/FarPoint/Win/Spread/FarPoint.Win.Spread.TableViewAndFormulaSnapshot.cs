/*
 * Collects helpers for Spread tables. A design-time converter offers and rebuilds header
 * renderers. An owner-drawn list box shows table style elements in bold when the style sets them.
 * FormulaSnapshot stores formula text for each sheet so it can be written back later:
 * CreateFromFormulas or CreateFromCells read cell, row, column and custom-name formulas into
 * snapshots keyed by sheet name, CollectColumnFormulas adds table column formulas and can clear
 * them, and ApplyToSpread or ApplyToSheet restore everything. The remaining types are thin column
 * wrappers and event argument holders over TableView.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using FontStyle = System.Drawing.FontStyle;
using Font = System.Drawing.Font;

/// <summary>
/// Converts between renderer objects and the strings or InstanceDescriptors used by the property
/// grid and designer serialization, and supplies a fixed drop-down list of renderer choices.
/// </summary>
internal class RendererTypeConverter : System.ComponentModel.TypeConverter {
   public override bool GetCreateInstanceSupported(System.ComponentModel.ITypeDescriptorContext context) {
      return true;
   }
   
   /// <summary>
   /// Rebuilds a renderer from edited property values. This applies only when the edited object is
   /// a NamedStyle that already has a renderer: a new instance of that renderer's runtime type is
   /// made with its parameterless constructor, and each named, writable property is copied onto it.
   /// Names with no matching property, or read-only properties, are skipped. Every other case goes
   /// to the base converter.
   /// </summary>
   public override object CreateInstance(System.ComponentModel.ITypeDescriptorContext context, System.Collections.IDictionary propertyValues) {
      if (context != null && context.PropertyDescriptor != null && (propertyValues != null)) {
         global::FarPoint.Win.Spread.NamedStyle style = context.Instance as global::FarPoint.Win.Spread.NamedStyle;
         if (style != null&& (style.Renderer != null)) {
            Type rendererType = style.Renderer.GetType();
            object renderer = Activator.CreateInstance(rendererType);
            foreach (string propertyName in propertyValues.Keys) {
               if (propertyName != null&& (propertyName != string.Empty)) {
                  PropertyInfo property = rendererType.GetProperty(propertyName);
                  if (property != null&& (property.CanWrite)) {
                     property.SetValue(renderer, propertyValues[propertyName], null);
                  }
               }
            }
            
            return renderer;
         }
      }
      
      return base.CreateInstance(context, propertyValues);
   }
   
   public override bool GetPropertiesSupported(System.ComponentModel.ITypeDescriptorContext context) {
      return true;
}
   
   /// <summary>
   /// Returns the value's properties minus those declared on Control and a fixed list of names, so
   /// the grid shows only the renderer settings kept here.
   /// </summary>
   public override PropertyDescriptorCollection GetProperties(System.ComponentModel.ITypeDescriptorContext context, object value, Attribute[] attributes) {
      PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value, attributes);
      System.Collections.ArrayList filtered = new System.Collections.ArrayList();
      foreach (PropertyDescriptor property in properties) {
         if (property.ComponentType != typeof(System.Windows.Forms.Control) && (property.Name != "VisualStyles")&& (property.Name != "Value")&& (property.Name != "TwoState")&& (property.Name != "TextDown")&& (property.Name != "Images")&& (property.Name != "VerticalAlignment")&& (property.Name != "HorizontalAlignment")&& (property.Name != "TextIndent")&& (property.Name != "DialogResult")&& (property.Name != "BackColor2")&& (property.Name != "BackgroundStyle")&& (property.Name != "GradientMode")) {
            filtered.Add(property);
         }
      }
      // ToArray(Type) returns a plain Array, so it is cast to PropertyDescriptor[] for the
      // collection constructor.
      return new PropertyDescriptorCollection(filtered.ToArray(typeof(PropertyDescriptor)) as PropertyDescriptor[]);
   }
   
   public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context) {
      return true;
   }
   
   /// <summary>
   /// Each call builds new renderer instances. The leading null is the "(none)" choice, which
   /// ConvertTo shows as "(none)".
   /// </summary>
   public override TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context) {
      return new TypeConverter.StandardValuesCollection(new object[]{null, new FarPoint.Win.Spread.CellType.ColumnHeaderRenderer(), new FarPoint.Win.Spread.CellType.EnhancedColumnHeaderRenderer(), new FarPoint.Win.Spread.CellType.FlatColumnHeaderRenderer(), new FarPoint.Win.Spread.CellType.FlatColumnFooterRenderer(), new FarPoint.Win.Spread.CellType.RowHeaderRenderer(), new FarPoint.Win.Spread.CellType.EnhancedRowHeaderRenderer(), new FarPoint.Win.Spread.CellType.FlatRowHeaderRenderer(), new FarPoint.Win.Spread.CellType.CornerRenderer(), new FarPoint.Win.Spread.CellType.EnhancedCornerRenderer(), new FarPoint.Win.Spread.CellType.FlatCornerHeaderRenderer(), new FarPoint.Win.Spread.CellType.FlatCornerFooterRenderer(), new FarPoint.Win.Spread.CellType.GeneralCellType()});
   }
   
   public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType) {
      if (sourceType == typeof(string)) {
         return true;
      }
      
      return base.CanConvertFrom(context, sourceType);
   }
   
   public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destinationType) {
      if (destinationType.Equals(typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))) {
         return true;
      }
      
      return base.CanConvertTo(context, destinationType);
   }

	/// <summary>
	/// Matches the string exactly and case-sensitively against known type names and returns a new
	/// instance. Unmatched strings and non-string values return null rather than going to the base
	/// converter.
	/// </summary>
	public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) {
      if (value is string) {
         if ((value.Equals("ColumnHeaderRenderer"))) {
            return new FarPoint.Win.Spread.CellType.ColumnHeaderRenderer();
         }
         
         if ((value.Equals("EnhancedColumnHeaderRenderer"))) {
            return new FarPoint.Win.Spread.CellType.EnhancedColumnHeaderRenderer();
         }
         
         if ((value.Equals("FlatColumnHeaderRenderer"))) {
            return new FarPoint.Win.Spread.CellType.FlatColumnHeaderRenderer();
         }
         
         if ((value.Equals("FlatColumnFooterRenderer"))) {
            return new FarPoint.Win.Spread.CellType.FlatColumnFooterRenderer();
         }
         
         if ((value.Equals("RowHeaderRenderer"))) {
            return new FarPoint.Win.Spread.CellType.RowHeaderRenderer();
         }
         
         if ((value.Equals("EnhancedRowHeaderRenderer"))) {
            return new FarPoint.Win.Spread.CellType.EnhancedRowHeaderRenderer();
         }
         
         if ((value.Equals("FlatRowHeaderRenderer"))) {
            return new FarPoint.Win.Spread.CellType.FlatRowHeaderRenderer();
         }
         
         if ((value.Equals("CornerRenderer"))) {
            return new FarPoint.Win.Spread.CellType.CornerRenderer();
         }
         
         if ((value.Equals("EnhancedCornerRenderer"))) {
            return new FarPoint.Win.Spread.CellType.EnhancedCornerRenderer();
         }
         
         if ((value.Equals("FlatCornerHeaderRenderer"))) {
            return new FarPoint.Win.Spread.CellType.FlatCornerHeaderRenderer();
         }
         
         if ((value.Equals("FlatCornerFooterRenderer"))) {
            return new FarPoint.Win.Spread.CellType.FlatCornerFooterRenderer();
         }
         
         if ((value.Equals("GeneralCellType"))) {
            return new FarPoint.Win.Spread.CellType.GeneralCellType();
         }
         
         // "(none)" gives null, the same value ConvertTo turns back into "(none)".
         if ((value.Equals("(none)"))) {
            return null;
         }
      }
      
      return null;
   }
   
   /// <summary>
   /// For designer code, the InstanceDescriptor points at the value's public parameterless
   /// constructor with no arguments. isComplete is false, so the serializer also writes the
   /// renderer's properties after constructing it.
   /// </summary>
   public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) {
      if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) {
         return new System.ComponentModel.Design.Serialization.InstanceDescriptor(value.GetType().GetConstructor(new Type[0] ), new object[0], false);
      }
      
      // A null renderer is shown as "(none)", which ConvertFrom maps back to null.
      if (destinationType == typeof(string)) {
         if (value == null) {
            return "(none)";
         }
         
         return value.ToString();
      }
      
      return base.ConvertTo(context, culture, value, destinationType);
   }
}

/// <summary>
/// List box that draws its own items. When a table style is attached, an item's text is bold if the
/// style element for that item's position is set. Which element each index stands for depends on
/// ApplyTableStyleFonts.
/// </summary>
[ToolboxItemAttribute(false)]
internal class TableStyleListBox : ListBox {
   /// <summary>
   /// True selects a 13-item layout (indexes 0 to 12). False selects a 25-item layout (indexes 0 to
   /// 24) that also covers report filter, subtotal, blank row and subheading elements.
   /// </summary>
   private bool applyTableStyleFonts;
   private FarPoint.Win.Spread.TableStyle styleSource = null;
   private IContainer components;
   
   internal bool ApplyTableStyleFonts {
      get {
         return this.applyTableStyleFonts;
      }
      set {
         this.applyTableStyleFonts = value;
      }
   }
   
   /// <summary>
   /// The setter invalidates the control, so items are redrawn with the bolding of the new style.
   /// </summary>
   public FarPoint.Win.Spread.TableStyle StyleSource {
      get {
         return this.styleSource;
      }
      set {
         this.styleSource = value;
         Invalidate();
      }
   }
   
   public TableStyleListBox() {
      InitializeComponent();
   }
   public TableStyleListBox(FarPoint.Win.Spread.TableStyle style) {
      this.styleSource = style;
      InitializeComponent();
   }

	/// <summary>
	/// With no style attached, drawing falls back to ListBox. Otherwise the background is filled,
	/// the font is chosen from the style, and then the text and focus rectangle are drawn.
	/// </summary>
	protected override void OnDrawItem(DrawItemEventArgs e) {
      if (this.styleSource == null) {
         base.OnDrawItem(e);
         return;
      }

      Font font;
      // DrawItemEventArgs.BackColor already reports the highlight color for a selected item, so
      // both branches fill with the right color.
      if ((e.State & DrawItemState.Selected) == DrawItemState.Selected) {
         SolidBrush selectedBrush = new SolidBrush(e.BackColor);
         e.Graphics.FillRectangle(selectedBrush, e.Bounds);
         selectedBrush.Dispose();
      }
      else {
         SolidBrush backBrush = new SolidBrush(e.BackColor);
         e.Graphics.FillRectangle(backBrush, e.Bounds);
         backBrush.Dispose();
      }
      
      // Starts from a copy of the item font in its current style. A bold copy replaces it when the
      // element for this index is set, and the font in use is disposed after drawing.
      font = new Font(e.Font, e.Font.Style);
      // In this layout the first matching branch wins: 0 whole table, 1 to 4 the column and row
      // stripes, 5 last column, 6 first column, 7 header row, 8 total row, and 9 to 12 the first
      // and last header and total cells.
      if (this.applyTableStyleFonts) {
         if (this.styleSource.WholeTable != null&& (e.Index == 0)) {
            font = new Font(e.Font, FontStyle.Bold);
         }
         else if ((e.Index == 1) && (this.styleSource.FirstColumnStripe != null&& (!this.styleSource.FirstColumnStripe.IsEmpty)|| (this.styleSource.FirstColumnStripSize != 1))) {
            font = new Font(e.Font, FontStyle.Bold);
         }
         else if ((e.Index == 2) && (this.styleSource.SecondColumnStripe != null&& (!this.styleSource.SecondColumnStripe.IsEmpty)|| (this.styleSource.SecondColumnStripSize != 1))) {
            font = new Font(e.Font, FontStyle.Bold);
         }
         else if ((e.Index == 3) && (this.styleSource.FirstRowStripe != null&& (!this.styleSource.FirstRowStripe.IsEmpty)|| (this.styleSource.FirstRowStripSize != 1))) {
            font = new Font(e.Font, FontStyle.Bold);
         }
         else if ((e.Index == 4) && (this.styleSource.SecondRowStripe != null&& (!this.styleSource.SecondRowStripe.IsEmpty)|| (this.styleSource.SecondRowStripSize != 1))) {
            font = new Font(e.Font, FontStyle.Bold);
         }
         else if (this.styleSource.LastColumn != null&& (e.Index == 5)) {
            font = new Font(e.Font, FontStyle.Bold);
         }
         else if (this.styleSource.FirstColumn != null&& (e.Index == 6)) {
            font = new Font(e.Font, FontStyle.Bold);
         }
         else if (this.styleSource.HeaderRow != null&& (e.Index == 7)) {
            font = new Font(e.Font, FontStyle.Bold);
         }
         else if (this.styleSource.TotalRow != null&& (e.Index == 8)) {
            font = new Font(e.Font, FontStyle.Bold);
         }
         else if (this.styleSource.FirstHeaderCell != null&& (e.Index == 9)) {
            font = new Font(e.Font, FontStyle.Bold);
         }
         else if (this.styleSource.LastHeaderCell != null&& (e.Index == 10)) {
            font = new Font(e.Font, FontStyle.Bold);
         }
         else if (this.styleSource.FirstTotalCell != null&& (e.Index == 11)) {
            font = new Font(e.Font, FontStyle.Bold);
         }
         else if (this.styleSource.LastTotalCell != null && e.Index == 12) {
            font = new Font(e.Font, FontStyle.Bold);
         }
      }
      else {
         // In this layout each index 0 to 24 checks one element. A stripe counts as set when its
         // object exists or its strip size is not 1, and any index outside 0 to 24 keeps the
         // regular font.
         bool isSet = false;
         switch (e.Index) {
            case 0:
               isSet = this.styleSource.WholeTable != null;
               break;
            case 1:
               isSet = this.styleSource.ReportFilterLabels != null;
               break;
            case 2:
               isSet = this.styleSource.ReportFilterValues != null;
               break;
            case 3:
               isSet = this.styleSource.FirstColumnStripe != null || (this.styleSource.FirstColumnStripSize != 1) ? true : false;
               break;
            case 4:
               isSet = this.styleSource.SecondColumnStripe != null || (this.styleSource.SecondColumnStripSize != 1) ? true : false;
               break;
            case 5:
               isSet = this.styleSource.FirstRowStripe != null || (this.styleSource.FirstRowStripSize != 1) ? true : false;
               break;
            case 6:
               isSet = this.styleSource.SecondRowStripe != null || (this.styleSource.SecondRowStripSize != 1) ? true : false;
               break;
            case 7:
               isSet = this.styleSource.FirstColumn != null;
               break;
            case 8:
               isSet = this.styleSource.HeaderRow != null;
               break;
            case 9:
               isSet = this.styleSource.FirstHeaderCell != null;
               break;
            case 10:
               isSet = this.styleSource.SubtotalColumn1 != null;
               break;
            case 11:
               isSet = this.styleSource.SubtotalColumn2 != null;
               break;
            case 12:
               isSet = this.styleSource.SubtotalColumn3 != null;
               break;
            case 13:
               isSet = this.styleSource.BlankRow != null;
               break;
            case 14:
               isSet = this.styleSource.SubtotalRow1 != null;
               break;
            case 15:
               isSet = this.styleSource.SubtotalRow2 != null;
               break;
            case 16:
               isSet = this.styleSource.SubtotalRow3 != null;
               break;
            case 17:
               isSet = this.styleSource.ColumnSubheading1 != null;
               break;
            case 18:
               isSet = this.styleSource.ColumnSubheading2 != null;
               break;
            case 19:
               isSet = this.styleSource.ColumnSubheading3 != null;
               break;
            case 20:
               isSet = this.styleSource.RowSubheading1 != null;
               break;
            case 21:
               isSet = this.styleSource.RowSubheading2 != null;
               break;
            case 22:
               isSet = this.styleSource.RowSubheading3 != null;
               break;
            case 23:
               isSet = this.styleSource.LastColumn != null;
               break;
            case 24:
               isSet = this.styleSource.TotalRow != null;
               break;
         }
         
         if (isSet) {
            font = new Font(e.Font, FontStyle.Bold);
         }
      }
      
      // Text is always drawn in black at the top-left corner of the item bounds, whatever the
      // selection state.
      e.Graphics.DrawString(Items[e.Index].ToString(), font, Brushes.Black, e.Bounds.Location.X, e.Bounds.Location.Y);
      e.DrawFocusRectangle();
      font.Dispose();
   }
   /// <summary>
   /// Disposes the components container made in InitializeComponent before the base ListBox
   /// cleanup.
   /// </summary>
   protected override void Dispose(bool disposing) {
      if (disposing && (this.components != null)) {
         this.components.Dispose();
      }
      
      base.Dispose(disposing);
   }
   
   private void InitializeComponent() {
      this.components = new Container();
   }
}

/// <summary>
/// Formula text captured from one sheet. Its lists only grow and keep the order entries were added;
/// duplicates are not merged. Snapshots are grouped in dictionaries keyed by sheet name, and
/// ApplyToSheet writes a snapshot back only to the sheet with the same name.
/// </summary>
internal class FormulaSnapshot {
   private string sheetName;

   /// <summary>
   /// Returns null when either argument is null. For each non-null sheet entry, it reads the
   /// current formula of every dependent cell, row and column. Custom names are captured only when
   /// the sheet's data model implements ITableModelSupport. The result has one snapshot per
   /// captured sheet.
   /// </summary>
   internal static Dictionary<string, FormulaSnapshot> CreateFromFormulas(RalraNo spread, Dictionary<string, FormulaDependentInfos> dependents) {
      if (spread == null || (dependents == null)) {
         return null;
      }
      
      Dictionary<string, FormulaSnapshot> result = new Dictionary<string, FormulaSnapshot>();
      foreach (KeyValuePair<string, FormulaDependentInfos> entry in dependents) {
         string name = entry.Key;
         global::FarPoint.Win.Spread.Model.FormulaDependentInfos infos = entry.Value;
         if (name != null && (infos != null)) {
            SheetView sheet = spread.Sheets[name];
            FormulaSnapshot snapshot = new FormulaSnapshot(name);
            foreach (global::FarPoint.Win.Spread.Model.FormulaDependentInfos.Cell cell in infos.DependentCells) {
               snapshot.AddCellFormula(cell.Row, cell.Column, sheet.GetFormula(cell.Row, cell.Column));
            }
            
            foreach (int row in infos.DependentRows) {
               // A column index of -1 addresses the row-level formula. ApplyToSheet uses the same
               // convention when writing it back.
               snapshot.AddRowFormula(row, sheet.GetFormula(row, -1));
            }
            
            foreach (int column in infos.DependentColumns) {
               // A row index of -1 addresses the column-level formula.
               snapshot.AddColumnFormula(column, sheet.GetFormula(-1, column));
            }
            
            ITableModelSupport tableSupport;
            tableSupport = sheet.DataModel as ITableModelSupport;
            if (tableSupport != null) {
               foreach (string commonName in infos.DependentCommonNames) {
                  global::FarPoint.CalcEngine.Expression expression = sheet.GetCustomName(commonName);
                  if (expression != null) {
                     // Names are unparsed relative to row 0, column 0, matching the 0, 0 base that
                     // ApplyToSheet passes to AddCustomName when it re-adds them.
                     global::FarPoint.Win.Spread.Model.Parser parser = global::FarPoint.Win.Spread.Model.Parser.LocalSupport;
                     string formula = null;
                     formula = parser.Unparse(expression, 0, 0, true);
                     snapshot.AddNameFormula(commonName, formula);
                  }
               }
               
               foreach (string scopeName in infos.DependentScopeNames) {
                  // The second argument true looks up the sheet-scoped definition. These are kept
                  // apart from common names so they are re-added with the same scope flag.
                  global::FarPoint.CalcEngine.Expression scopeExpression = sheet.GetCustomName(scopeName, true);
                  if (scopeExpression != null) {
                     global::FarPoint.Win.Spread.Model.Parser scopeParser = global::FarPoint.Win.Spread.Model.Parser.LocalSupport;
                     string scopeFormula = null;
                     scopeFormula = scopeParser.Unparse(scopeExpression, 0, 0, true);
                     snapshot.AddScopeNameFormula(scopeName, scopeFormula);
                  }
               }
            }
            
            result.Add(name, snapshot);
         }
      }
      
      return result;
   }
   
   /// <summary>
   /// spread and cells must be non-null; scopeNames and commonNames may be null. Each point is read
   /// as X = row and Y = column. For example, (-1, 3) stores the column formula of column 3, (5,
   /// -1) the row formula of row 5, and (5, 3) the formula of the cell at row 5, column 3.
   /// </summary>
   internal static Dictionary<string, FormulaSnapshot> CreateFromCells(RalraNo spread, Dictionary<string, HashSet<Point>> cells, HashSet<string> scopeNames, HashSet<string> commonNames) {
      Dictionary<string, FormulaSnapshot> result = new Dictionary<string, FormulaSnapshot>();
      foreach (KeyValuePair<string, HashSet<Point>> entry in cells) {
         string name = entry.Key;
         HashSet<Point> points = entry.Value;
         if (name != null) {
            SheetView sheet = spread.Sheets[name];
            if (points != null && points.Count > 0) {
               FormulaSnapshot snapshot = new FormulaSnapshot(name);
               foreach (Point point in points) {
                  if (point.X == -1) {
                     snapshot.AddColumnFormula(point.Y, sheet.GetFormula(-1, point.Y));
                  }
                  else if (point.Y == -1) {
                     snapshot.AddRowFormula(point.X, sheet.GetFormula(point.X, -1));
                  }
                  else {
                     snapshot.AddCellFormula(point.X, point.Y, sheet.GetFormula(point.X, point.Y));
                  }
               }
               
               result.Add(name, snapshot);
            }
            else {
               // A sheet with no points still gets an empty snapshot, so names can be attached
               // below and ApplyToSheet still processes that sheet.
               result.Add(name, new FormulaSnapshot(name));
            }

				// The same commonNames and scopeNames sets are tried on every sheet in cells; only
				// names that resolve on a given sheet are recorded for it.
				ITableModelSupport tableSupport = sheet.DataModel as ITableModelSupport;
            if (tableSupport != null) {
               FormulaSnapshot current = result[name];
               if (commonNames != null) {
                  foreach (string commonName in commonNames) {
                     global::FarPoint.CalcEngine.Expression expression = sheet.GetCustomName(commonName);
                     if (expression != null) {
                        global::FarPoint.Win.Spread.Model.Parser parser = global::FarPoint.Win.Spread.Model.Parser.LocalSupport;
                        string formula = null;
                        formula = parser.Unparse(expression, 0, 0, true);
                        current.AddNameFormula(commonName, formula);
                     }
                  }
               }
               
               if (scopeNames != null) {
                  foreach (string scopeName in scopeNames) {
                     global::FarPoint.CalcEngine.Expression scopeExpression = sheet.GetCustomName(scopeName, true);
                     if (scopeExpression != null) {
                        global::FarPoint.Win.Spread.Model.Parser scopeParser = global::FarPoint.Win.Spread.Model.Parser.LocalSupport;
                        string scopeFormula = null;
                        scopeFormula = scopeParser.Unparse(scopeExpression, 0, 0, true);
                        current.AddScopeNameFormula(scopeName, scopeFormula);
                     }
                  }
               }
            }
         }
      }
      
      return result;
   }
  /// <summary>
  /// Writes each snapshot back to the sheet of the same name. The optional range is passed through
  /// unchanged to ApplyToSheet.
  /// </summary>
  internal static void ApplyToSpread(RalraNo spread, Dictionary<string, FormulaSnapshot> snapshots, global::FarPoint.Win.Spread.Model.CellRange range = null) {
	if (spread == null || snapshots == null) {
		return;
	}

	foreach (var keyValue in snapshots) {
		string sheetName = keyValue.Key;
		FormulaSnapshot deferredInfo = keyValue.Value;
		if (sheetName != null && deferredInfo != null) {
			ApplyToSheet(spread.Sheets[sheetName], deferredInfo, range);
		}
	}
}
   
   /// <summary>
   /// Does nothing unless the sheet's name equals the snapshot's. When range is null, everything is
   /// restored. When range is given, cell formulas inside it are skipped, row and column formulas
   /// are still restored, and table column formulas are not restored. For example, with range rows
   /// 0 to 1 and columns 0 to 1, a stored cell (0,0) is skipped and (3,0) is restored.
   /// </summary>
   internal static void ApplyToSheet(SheetView sheet, FormulaSnapshot snapshot, global::FarPoint.Win.Spread.Model.CellRange range = null) {
      if (sheet == null || (snapshot == null) || sheet.SheetName != snapshot.SheetName) {
         return;
      }
      
      bool applyAll = range == null;
      IExpressionSupport expressionSupport;
      expressionSupport = sheet.DataModel as IExpressionSupport;
      // Cell, row and column formulas are written only through IExpressionSupport; a data model
      // without it gets none of them.
      if (expressionSupport != null) {
         foreach (CellFormula cell in snapshot.CellFormulas) {
            if (applyAll || !range.Contains(cell.Row, cell.Column)) {
               expressionSupport.SetFormula(cell.Row, cell.Column, cell.Formula);
            }
         }
         
         foreach (IndexFormula row in snapshot.RowFormulas) {
            expressionSupport.SetFormula(row.Index, -1, row.Formula);
         }
         
         foreach (IndexFormula column in snapshot.ColumnFormulas) {
            expressionSupport.SetFormula(-1, column.Index, column.Formula);
         }
      }
      
      if (applyAll && (snapshot.TableColumnFormulas != null) && snapshot.TableColumnFormulas.Count > 0) {
         foreach (KeyValuePair<string, List<ColumnFormula>> entry in snapshot.TableColumnFormulas) {
            string tableName = entry.Key;
            List<ColumnFormula> formulas = entry.Value;
            if (formulas != null && formulas.Count > 0) {
               // ColumnFormula.Index is a table-relative column. IsDataFormula chooses whether the
               // text goes to the column's data formula or its total formula.
               ITableRange table = sheet.GetTableRange(tableName);
               foreach (ColumnFormula formula in formulas) {
                  if (formula.IsDataFormula) {
                     table.Columns[formula.Index].Source.DataFormula = formula.Formula;
                  }
                  else {
                     table.Columns[formula.Index].Source.TotalFormula = formula.Formula;
                  }
               }
            }
         }
      }
      
      // Names are re-added while the sheet uses R1C1 references, and then the sheet's previous
      // reference style is put back.
      global::FarPoint.Win.Spread.Model.ReferenceStyle previousStyle = sheet.ReferenceStyle;
      sheet.ReferenceStyle = global::FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
      foreach (NameFormula name in snapshot.NameFormulas) {
         // The name's current comment is read and passed along, so it is carried into the re-added
         // definition.
         sheet.AddCustomName(name.Name, name.Formula, 0, 0, false, sheet.GetCustomNameComment(name.Name, false));
      }
      
      foreach (NameFormula scopeName in snapshot.ScopeNameFormulas) {
         sheet.AddCustomName(scopeName.Name, scopeName.Formula, 0, 0, true, sheet.GetCustomNameComment(scopeName.Name, true));
      }
      
      sheet.ReferenceStyle = previousStyle;
   }
   
   /// <summary>
   /// For each table column, a non-empty data formula is recorded as a data entry. A non-empty
   /// total formula is recorded only while the table's total row is hidden. With clear set, both
   /// formulas are set to null on every column after it is read.
   /// </summary>
   internal static void CollectColumnFormulas(IEnumerable<TableView> tables, bool clear, FormulaSnapshot snapshot) {
      if (tables != null&& (snapshot != null)) {
         foreach (TableView table in tables) {
            int columnCount = table.ColumnCount;
            for (int column = 0; column < columnCount; column++) {
               ITableDataColumn dataColumn = table.TableColumns[column].DataColumn;
               if (!string.IsNullOrEmpty(dataColumn.DataFormula)) {
                  snapshot.AddTableColumnFormula(table.Name, column, true, dataColumn.DataFormula);
               }
               
               if (!table.TotalRowVisible && !string.IsNullOrEmpty(dataColumn.TotalFormula)) {
                  snapshot.AddTableColumnFormula(table.Name, column, false, dataColumn.TotalFormula);
               }
               
               if (clear) {
                  dataColumn.TotalFormula = null;
                  dataColumn.DataFormula = null;
               }
            }
         }
      }
   }
   
   /// <summary>
   /// Append-only lists; the Add methods below are their only writers here, and entries are never
   /// removed.
   /// </summary>
   private List<CellFormula> cellFormulas = new List<CellFormula>();
   private List<IndexFormula> rowFormulas = new List<IndexFormula>();
   private List<IndexFormula> columnFormulas = new List<IndexFormula>();
   private List<NameFormula> nameFormulas = new List<NameFormula>();
   private List<NameFormula> scopeNameFormulas = new List<NameFormula>();
   /// <summary>
   /// Maps table name to its column formulas. Lists are created on demand by GetTableColumnList.
   /// </summary>
   private Dictionary<string, List<ColumnFormula>> tableColumnFormulas = new Dictionary<string, List<ColumnFormula>>();
   
   public FormulaSnapshot(string sheetName) {
      this.sheetName = sheetName;
   }
   public string SheetName {
      get {
         return this.sheetName;
      }
   }
   
   /// <summary>
   /// Returns the live list, not a copy, so later Add calls show up in any open enumeration target.
   /// </summary>
   public IEnumerable<CellFormula> CellFormulas {
      get {
         return this.cellFormulas;
      }
   }
   
   public void AddCellFormula(int row, int column, string formula) {
      this.cellFormulas.Add(new CellFormula(row, column, formula));
   }
   
   public IEnumerable<IndexFormula> RowFormulas {
      get {
         return this.rowFormulas;
      }
   }
   
   public void AddRowFormula(int row, string formula) {
      this.rowFormulas.Add(new IndexFormula(row, formula));
   }
   
   public void AddNameFormula(string name, string formula) {
      this.nameFormulas.Add(new NameFormula(name, formula));
   }
   
   public void AddScopeNameFormula(string name, string formula) {
      this.scopeNameFormulas.Add(new NameFormula(name, formula));
   }
   
   public IEnumerable<NameFormula> NameFormulas {
      get {
         return this.nameFormulas;
      }
   }
   
   public IEnumerable<NameFormula> ScopeNameFormulas {
      get {
         return this.scopeNameFormulas;
      }
   }
   
   public IEnumerable<IndexFormula> ColumnFormulas {
      get {
         return this.columnFormulas;
      }
   }
   
   public void AddColumnFormula(int column, string formula) {
      this.columnFormulas.Add(new IndexFormula(column, formula));
   }
   
   /// <summary>
   /// Exposes the dictionary itself; callers can change it directly.
   /// </summary>
   public Dictionary<string, List<ColumnFormula>> TableColumnFormulas {
      get {
         return this.tableColumnFormulas;
      }
   }
   
   /// <summary>
   /// tableName must be non-empty, because GetTableColumnList returns null for a null or empty
   /// name.
   /// </summary>
   public void AddTableColumnFormula(string tableName, int column, bool isData, string formula) {
      List<ColumnFormula> list = GetTableColumnList(tableName, true);
      list.Add(new ColumnFormula(column, isData, formula));
   }
   
   /// <summary>
   /// Returns the existing list for the table. With create set, a missing list is made and stored.
   /// Returns null for a null or empty name, or for a missing table when create is false.
   /// </summary>
   internal List<ColumnFormula> GetTableColumnList(string tableName, bool create) {
      List<ColumnFormula> list = null;
      if (!string.IsNullOrEmpty(tableName)) {
         this.tableColumnFormulas.TryGetValue(tableName, out list);
         if (list == null && create) {
            list = new List<ColumnFormula>();
            this.tableColumnFormulas.Add(tableName, list);
         }
      }
      
      return list;
   }
   
   /// <summary>
   /// Looks up the snapshot for a sheet and, if create is set, adds a new empty one when none
   /// exists. Returns null for a null or empty sheet name, or when the sheet is missing and create
   /// is false.
   /// </summary>
   internal static FormulaSnapshot GetOrAddSnapshot(Dictionary<string, FormulaSnapshot> snapshots, string sheetName, bool create) {
      FormulaSnapshot snapshot = null;
      if (!string.IsNullOrEmpty(sheetName)) {
         snapshots.TryGetValue(sheetName, out snapshot);
         if (snapshot == null && create) {
            snapshot = new FormulaSnapshot(sheetName);
            snapshots.Add(sheetName, snapshot);
         }
      }

      return snapshot;
   }

   /// <summary>
   /// Value type, so entries read from CellFormulas are copies; changing one does not change the
   /// stored entry.
   /// </summary>
   public struct CellFormula {
      public int Row;
      public int Column;
      public string Formula;
      public CellFormula(int row, int column, string formula) {
			Row = row;
			Column = column;
			Formula = formula;
      }
   }

   /// <summary>
   /// Index is a row or a column depending on which list holds it: RowFormulas or ColumnFormulas.
   /// </summary>
   public struct IndexFormula {
		public int Index;
		public string Formula;
      public IndexFormula(int index, string formula) {
			Index = index;
         Formula = formula;
      }
   }
   public class NameFormula {
		public string Formula;
		public string Name;
		public NameFormula(string name, string formula) {
			Name = name;
         Formula = formula;
      }
   }
   /// <summary>
   /// Index is the column position inside the table, not on the sheet. IsDataFormula tells a data
   /// formula from a total formula.
   /// </summary>
   public struct ColumnFormula {
		public int Index;
		public bool IsDataFormula;
		public string Formula;
      public ColumnFormula(int column, bool isData, string formula) {
			Index = column;
			IsDataFormula = isData;
			Formula = formula;
      }
   }
}

/// <summary>
/// Holds three untyped values. [Serializable] lets instances go through runtime serialization,
/// provided the stored objects are serializable too.
/// </summary>
[Serializable]
internal class StateBase {
   public object First = null;
   public object Second = null;
   public object Third = null;
}

/// <summary>
/// Adds no members of its own and differs from StateBase only in its type.
/// </summary>
[Serializable]
internal class StateDerived : StateBase {
}

namespace FarPoint.Win.Spread {
   /// <summary>
   /// Column access for a TableView. Every indexer call builds a new TableViewColumn wrapper, so
   /// two lookups of the same column give different objects that read and write the same table
   /// data.
   /// </summary>
   public class TableViewColumnCollection : ITableColumnCollection {
      private TableView table;
      internal TableViewColumnCollection(TableView table) {
         this.table = table;
      }
      /// <summary>
      /// Valid indexes run from 0 to ColumnCount - 1. For example, with 4 columns, index 4 or -1
      /// throws ArgumentOutOfRangeException with a localized message.
      /// </summary>
      public TableViewColumn this[int column] {
         get {
            if (column >= 0 && column < this.table.ColumnCount) {
               return new TableViewColumn(this.table, column);
            }
            
            throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.ColumnOutOfRangeIndex1"));
         }
      }
      
      /// <summary>
      /// Resolves the name through GetColumnIndex. A negative result throws, and a valid one goes
      /// through the integer indexer's bounds check.
      /// </summary>
      public TableViewColumn this[string name] {
         get {
            int index;
            index = this.table.GetColumnIndex(name);
            if (index >= 0) {
               return this[index];
            }
            
            throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.ColumnOutOfRangeName"));
         }
      }
      
      /// <summary>
      /// Counted from the table's data range, not from TableView.ColumnCount, which the integer
      /// indexer checks against.
      /// </summary>
      public int Count {
         get {
            return this.table.DataRange.ColumnCount;
         }
      }
      /// <summary>
      /// The explicit interface members forward to the typed indexers, so interface callers get the
      /// same checks and exceptions.
      /// </summary>
      ITableColumn ITableColumnCollection.this[int column] {
         get {
            return this[column];
         }
      }
      
      ITableColumn ITableColumnCollection.this[string name] {
         get {
            return this[name];
         }
      }
   }
   

   /// <summary>
   /// Live view of one table column. It stores only the table and a table-relative index, and every
   /// property reads or writes through the table each time. If columns are inserted or removed
   /// later, a kept wrapper refers to whatever column is now at that position.
   /// </summary>
   public class TableViewColumn : ITableColumn {
      private TableView table;
      private int column;
      internal TableViewColumn(TableView table, int column) {
         this.table = table;
         this.column = column;
      }

		ITableDataColumn Model.ITableColumn.Source {
         get {
            return DataColumn;
         }
      }
      
      /// <summary>
      /// Reads through the table's GetDataColumnFormula but writes straight to the underlying data
      /// column.
      /// </summary>
      public string DataFormula {
         get {
            return this.table.GetDataColumnFormula(this.column);
         }
         set {
            this.DataColumn.DataFormula = value;
         }
      }
      
      internal Model.TableColumn DataColumn {
         get {
            return this.table.GetColumn(this.column);
         }
      }
      
      /// <summary>
      /// Converts the table-relative index to a sheet column. For example, a table starting at
      /// sheet column 2 with this column at index 1 gives sheet column 3.
      /// </summary>
      private int SheetColumnIndex {
         get {
            return this.column + this.table.FirstColumnIndex;
         }
      }
      
      public string TotalFormula {
         get {
            return this.DataColumn.TotalFormula;
         }
         set {
            this.DataColumn.TotalFormula = value;
         }
      }
      
      /// <summary>
      /// Unless the table's IgnoreCheckColumnName is set, the requested name is replaced by
      /// whatever GetUniqueColumnName returns for this column before it is stored.
      /// </summary>
      public string Name {
         get {
            return this.DataColumn.Name;
         }
         set {
            if (!this.table.IgnoreCheckColumnName) {
               value = this.table.GetUniqueColumnName(value, this.column);
            }
            
            this.DataColumn.Name = value;
         }
      }
      
      /// <summary>
      /// Stores the name as given, skipping the GetUniqueColumnName step that the Name setter
      /// applies.
      /// </summary>
      internal void SetColumnName(string columnName) {
         this.DataColumn.Name = columnName;
      }
      
      public string TotalLabel {
         get {
            return this.DataColumn.TotalLabel;
         }
         set {
            // Writes only when the label actually changes, so assigning the current label leaves
            // the data column untouched.
            if (this.TotalLabel != value) {
               this.DataColumn.TotalLabel = value;
            }
         }
      }
      
      /// <summary>
      /// This and the other style setters pass null as the third argument to the table's setter.
      /// </summary>
      public StyleInfo HeaderCellStyle {
         get {
            return this.table.GetHeaderRowStyleInfo(this.column);
         }
         set {
            this.table.SetHeaderRowStyle(this.column, value, null);
         }
      }
      
      public StyleInfo DataCellStyle {
         get {
            return this.table.GetDataRowStyleInfo(this.column);
         }
         set {
            this.table.SetDataRowStyle(this.column, value, null);
         }
      }
      
      public StyleInfo TotalCellStyle {
         get {
            return this.table.GetTotalRowStyleInfo(this.column);
         }
         set {
            this.table.SetTotalRowStyle(this.column, value, null);
         }
      }
      
      public string HeaderCellStyleName {
         get {
            return this.table.GetHeaderRowStyleName(this.column);
         }
         set {
            this.table.SetHeaderRowStyleName(this.column, value);
         }
      }
      
      public string DataCellStyleName {
         get {
            return this.table.GetDataRowStyleName(this.column);
         }
         set {
            this.table.SetDataRowStyleName(this.column, value);
         }
      }
      
      public string TotalCellStyleName {
         get {
            return this.table.GetTotalRowStyleName(this.column);
         }
         set {
            this.table.SetTotalRowStyleName(this.column, value);
         }
      }
   }
}
/// <summary>
/// Immutable: the table view and the column name are fixed at construction.
/// </summary>
internal class TableViewEventArgs : EventArgs {
   private string columnName;
   private TableView view;
   public TableViewEventArgs(TableView view, string columnName) {
      this.columnName = columnName;
      this.view = view;
   }
   
   public string ColumnName {
      get {
         return this.columnName;
      }
   }
   
   public TableView View {
      get {
         return this.view;
      }
   }
}
namespace FarPoint.Win.Spread {
   /// <summary>
   /// Carries only the name of the changed property, fixed at construction.
   /// </summary>
   public class TablePropertyChangedEventArgs : System.EventArgs {
      private string propertyName;
      public TablePropertyChangedEventArgs(string propertyName) {
         this.propertyName = propertyName;
      }
      
      public string PropertyName {
         get {
            return this.propertyName;
         }
      }
   }
   

   /// <summary>
   /// Carries the property name and the proposed new value, both fixed at construction.
   /// </summary>
   public class TablePropertyChangingEventArgs : System.EventArgs {
      private string propertyName;
      private object newValue;
      public TablePropertyChangingEventArgs(string propertyName, object newValue) {
         this.propertyName = propertyName;
         this.newValue = newValue;
      }

		public string PropertyName {
         get {
            return this.propertyName;
         }
      }
      
      public object NewValue {
         get {
            return this.newValue;
         }
      }
   }
}
