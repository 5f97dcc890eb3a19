/*
 * Forms the public and internal surface of a spreadsheet control: most properties forward either
 * to the inner spreadView object or to the sheet that spreadView.GetSheetView() returns as active,
 * and the sheet-model properties answer null or drop the assignment when there is no such sheet.
 * The other members add or remove embedded child controls per sheet, search a header area of a
 * sheet cell by cell, swap the shared named-style collection, and open designer collection editors
 * found by reflection over EditorAttribute. They also answer keyed string requests whose data
 * passes through DataCodec, and turn the border style into window-creation style bits that
 * UpdateStyles makes the control re-read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Touch;
using GrapeCity.Common;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using Microsoft.Win32;

namespace FarPoint.Win.Spread
{
	public partial class RalraNo : Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, IInternalCommunication, ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, FarPoint.Win.Spread.DrawingSpace.IHostChildControls, FarPoint.Win.Touch.IManipulationEvents, FarPoint.Win.Touch.ITouchEvents, ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor
	{
		/// <summary>
		/// Each sheet-model property below reads the active sheet afresh on every access, so
		/// switching ActiveSheetIndex changes which model it returns; with no active sheet the
		/// getter yields null and the setter silently does nothing.
		/// </summary>
		internal FarPoint.Win.Spread.Model.ISheetAxisModel RowAxisModel
		{
			get
			{
				SheetView sheetView = spreadView.GetSheetView();
				if (sheetView != null)
				{
					return sheetView.RowAxisModel;
				}
				return null;
			}
			set
			{
				SheetView sheetView = spreadView.GetSheetView();
				if (sheetView != null)
				{
					sheetView.RowAxisModel = value;
				}
			}
		}

		internal FarPoint.Win.Spread.Model.ISheetAxisModel ColumnAxisModel
		{
			get
			{
				SheetView sheetView = spreadView.GetSheetView();
				if (sheetView != null)
				{
					return sheetView.ColumnAxisModel;
				}
				return null;
			}
			set
			{
				SheetView sheetView = spreadView.GetSheetView();
				if (sheetView != null)
				{
					sheetView.ColumnAxisModel = value;
				}
			}
		}

		internal FarPoint.Win.Spread.Model.ISheetAxisModel RowHeaderColumnAxisModel
		{
			get
			{
				SheetView sheetView = spreadView.GetSheetView();
				if (sheetView != null)
				{
					return sheetView.RowHeaderColumnAxisModel;
				}
				return null;
			}
			set
			{
				SheetView sheetView = spreadView.GetSheetView();
				if (sheetView != null)
				{
					sheetView.RowHeaderColumnAxisModel = value;
				}
			}
		}

		internal FarPoint.Win.Spread.Model.ISheetAxisModel ColumnHeaderRowAxisModel
		{
			get
			{
				SheetView sheetView = spreadView.GetSheetView();
				if (sheetView != null)
				{
					return sheetView.ColumnHeaderRowAxisModel;
				}
				return null;
			}
			set
			{
				SheetView sheetView = spreadView.GetSheetView();
				if (sheetView != null)
				{
					sheetView.ColumnHeaderRowAxisModel = value;
				}
			}
		}

		/// <summary>
		/// The selection model belongs to the active sheet, so selections on other sheets are not
		/// reached through this property.
		/// </summary>
		internal FarPoint.Win.Spread.Model.ISheetSelectionModel SelectionModel
		{
			get
			{
				SheetView sheetView = spreadView.GetSheetView();
				if (sheetView != null)
				{
					return sheetView.SelectionModel;
				}
				return null;
			}
			set
			{
				SheetView sheetView = spreadView.GetSheetView();
				if (sheetView != null)
				{
					sheetView.SelectionModel = value;
				}
			}
		}

		/// <summary>
		/// Answers a request named by stringID: the id and the payload are decoded with DataCodec,
		/// one branch is chosen by exact, case-sensitive comparison, and the reply is encoded
		/// before it returns; the int is 1 for answered informational requests, the validator's
		/// result for key checks, and 0 for an unknown id.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int PassString(string stringID, ref string stringData)
		{
			int num = 0;
			// A null or empty id skips every branch, yet stringData still passes through
			// DataCodec.Encode below, so callers always get an encoded payload back.
			if ((stringID != null) && (stringID.Length != 0))
			{
				stringID = (string)DataCodec.Decode(stringID);
				stringData = (string)DataCodec.Decode(stringData);
				if (stringID.CompareTo("r1") == 0)
				{
					LicenseKeyValidator validator = new LicenseKeyValidator();
					string requestCode = validator.RequestCode;
					stringData = requestCode;
					num = 1;
				}
				else if (stringID.CompareTo("r2") == 0)
				{
					LicenseKeyValidator validator2 = new LicenseKeyValidator();
					num = validator2.ValidateKey(stringData, true);
				}
				else if (stringID.CompareTo("r3") == 0)
				{
					LicenseKeyValidator validator3 = new LicenseKeyValidator();
					// The payload must hold at least 48 characters here: the first 32 form the key
					// part and the next 16 the check part, and a shorter string makes Substring
					// throw ArgumentOutOfRangeException.
					string keyPart = stringData.Substring(0, 32);
					string checkPart = stringData.Substring(32, 16);
					num = validator3.ValidateKeyPair(keyPart, checkPart, true);
				}
				else if (stringID.CompareTo("ASPID") == 0)
				{
					stringData = "http://www.support-site.example/Modules/Download/updates.aspx";
					num = 1;
				}
				else if (stringID.CompareTo("AboutText") == 0)
				{
					// When ProductName is null, a fixed product title is returned instead, so this
					// request always yields text.
					if (ProductName == null)
					{
						stringData = "Spread for Windows Forms";
					}
					else
					{
						stringData = ProductName;
					}
					num = 1;
				}
			}
			// Encoding happens outside the id check, so the payload is re-encoded even when no
			// branch matched.
			stringData = (string)DataCodec.Encode(stringData);
			return num;
		}

		/// <summary>
		/// Byte-array form of PassString: the payload is decoded with DataCodec and read as UTF-16
		/// text, handled by the same id branches, then turned back into UTF-16 bytes and encoded.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int PassStringBytes(string stringID, ref byte[] stringBytes)
		{
			int num = 0;
			if ((stringID != null) && (stringID.Length != 0))
			{
				string text = null;
				// A null or empty byte array leaves text null, which only the requests that
				// overwrite text, rather than read it, can handle.
				if ((stringBytes != null) && (stringBytes.Length != 0))
				{
					text = Encoding.Unicode.GetString((byte[])DataCodec.Decode(stringBytes));
				}
				if (stringID.CompareTo("r1") == 0)
				{
					LicenseKeyValidator validator = new LicenseKeyValidator();
					string requestCode = validator.RequestCode;
					text = requestCode;
					num = 1;
				}
				else if (stringID.CompareTo("r2") == 0)
				{
					LicenseKeyValidator validator2 = new LicenseKeyValidator();
					num = validator2.ValidateKey(text, true);
				}
				else if (stringID.CompareTo("r3") == 0)
				{
					LicenseKeyValidator validator3 = new LicenseKeyValidator();
					// As in PassString, the decoded text needs at least 48 characters for the
					// 32-character key part and 16-character check part.
					string keyPart = text.Substring(0, 32);
					string checkPart = text.Substring(32, 16);
					num = validator3.ValidateKeyPair(keyPart, checkPart, true);
				}
				else if (stringID.CompareTo("ASPID") == 0)
				{
					text = "http://product-site.example/Downloads/Download/?productID=1";
					num = 1;
				}
				else if (stringID.CompareTo("AboutText") == 0)
				{
					if (ProductName == null)
					{
						text = "Spread for Windows Forms";
					}
					else
					{
						text = ProductName;
					}
					num = 1;
				}
				// Unlike PassString, the reply is encoded only inside the id check, so for a null
				// or empty id stringBytes comes back untouched.
				stringBytes = (byte[])DataCodec.Encode(Encoding.Unicode.GetBytes(text));
			}
			return num;
		}

		//--------------------------------------------------------------------------------
		// AddControl(), RemoveControl()

		public virtual bool AddControl(Control child, int sheetIndex, int rowIndex, int columnIndex)
		{
			// Invalid arguments give false rather than an exception: the child must implement
			// IEmbeddedControlSupport and the row and column must lie inside the target sheet's
			// RowCount and ColumnCount.
			if (child == null || !(child is IEmbeddedControlSupport) ||
				sheetIndex < 0 || sheetIndex >= Sheets.Count ||
				rowIndex < 0 || rowIndex >= Sheets[sheetIndex].RowCount ||
				columnIndex < 0 || columnIndex >= Sheets[sheetIndex].ColumnCount)
			{
				return false;
			}
			Sheets[sheetIndex].AddControl(child, rowIndex, columnIndex);
			return true;
		}

		/// <summary>
		/// Overload that adds the child to the sheet without a cell position, under the same child
		/// and sheet-index checks.
		/// </summary>
		public virtual bool AddControl(Control child, int sheetIndex)
		{
			if (child == null || !(child is IEmbeddedControlSupport) ||
				sheetIndex < 0 || sheetIndex >= Sheets.Count)
			{
				return false;
			}
			Sheets[sheetIndex].AddControl(child);
			return true;
		}

		/// <summary>
		/// Removal applies the same checks as adding, so a control lacking IEmbeddedControlSupport
		/// is refused with false.
		/// </summary>
		public virtual bool RemoveControl(Control child, int sheetIndex)
		{
			if (child == null || !(child is IEmbeddedControlSupport) ||
				sheetIndex < 0 || sheetIndex >= Sheets.Count)
			{
				return false;
			}
			Sheets[sheetIndex].RemoveControl(child);
			return true;
		}

		/// <summary>
		/// Scans a header area of one sheet for search in cell text, note and tag, stopping at the
		/// first matching cell; foundRow and foundCol receive its position and the returned flags
		/// record which of the three fields matched there.
		/// </summary>
		private SearchFoundFlags FindText(int sheetIndex, string search, bool searchHeaders, bool matchCase, bool matchExact, bool byRows, bool searchFlags, bool searchText, bool searchNote, bool searchTag, int startRow, int startCol, int endRow, int endCol, bool suppressWrapping, ref int foundRow, ref int foundCol)
		{
			int num;
			int num2;
			int num3;
			int num4;
			string text = null;
			string text2 = null;
			string text3 = null;
			SearchFoundFlags result = SearchFoundFlags.Error;
			// Both outputs start at -1, so a failed or rejected search leaves them at -1.
			foundRow = -1;
			foundCol = -1;
			// Bad input returns the initial Error value at once: an out-of-range sheet index or a
			// null or empty search string.
			if (sheetIndex < 0 || sheetIndex > this.Sheets.Count - 1 || search == null || search.Length == 0)
			{
				return result;
			}
			// Case-insensitive matching uppercases the pattern once here and each cell string
			// before it is compared.
			if (!matchCase)
			{
				search = search.ToUpper();
			}
			// With searchHeaders the area is the row header (sheet RowCount by
			// RowHeader.ColumnCount); otherwise it is the column header (ColumnHeader.RowCount by
			// sheet ColumnCount). In both, -1 picks the first or last index and too-large ends are
			// clamped.
			if (searchHeaders)
			{
				if (startRow == -1)
				{
					startRow = 0;
				}
				if (startCol == -1)
				{
					startCol = 0;
				}
				if (endRow == -1 || endRow >= this.Sheets[sheetIndex].RowCount)
				{
					endRow = this.Sheets[sheetIndex].RowCount - 1;
				}
				if (endCol == -1 || endCol >= this.Sheets[sheetIndex].RowHeader.ColumnCount)
				{
					endCol = this.Sheets[sheetIndex].RowHeader.ColumnCount - 1;
				}
				if (startRow > endRow || startCol > endCol)
				{
					return result;
				}
			}
			else
			{
				if (startRow == -1)
				{
					startRow = 0;
				}
				if (startCol == -1)
				{
					startCol = 0;
				}
				if (endRow == -1 || endRow >= this.Sheets[sheetIndex].ColumnHeader.RowCount)
				{
					endRow = this.Sheets[sheetIndex].ColumnHeader.RowCount - 1;
				}
				if (endCol == -1 || endCol >= this.Sheets[sheetIndex].ColumnCount)
				{
					endCol = this.Sheets[sheetIndex].ColumnCount - 1;
				}
				if (startRow > endRow || startCol > endCol)
				{
					return result;
				}
			}
			// With byRows the outer loop walks columns and the inner loop walks rows; otherwise
			// the outer loop walks rows and the inner loop walks columns.
			if (byRows)
			{
				num3 = startCol;
				num4 = endCol;
				num = startRow;
				num2 = endRow;
			}
			else
			{
				num3 = startRow;
				num4 = endRow;
				num = startCol;
				num2 = endCol;
			}
			if (num2 < num)
			{
				if (suppressWrapping)
				{
					if (byRows)
					{
						num = startRow;
					}
					else
					{
						num = startCol;
					}
				}
				else
				{
					num = 0;
				}
				num3++;
			}
			// Example with byRows, rows 3 to 5 and columns 0 to 2: column 0 is scanned over rows 3
			// to 5, and without suppressWrapping columns 1 and 2 are then scanned over rows 0 to
			// 5.
			for (int i = num3; i <= num4; i++)
			{
				for (int j = num; j <= num2; j++)
				{
					bool flag = false;
					if (byRows)
					{
						if (searchHeaders)
						{
							text = this.Sheets[sheetIndex].RowHeader.Cells[j, i].Text;
							text2 = this.Sheets[sheetIndex].RowHeader.Cells[j, i].Note;
							text3 = ((this.Sheets[sheetIndex].RowHeader.Cells[j, i].Tag != null) ? this.Sheets[sheetIndex].RowHeader.Cells[j, i].Tag.ToString() : null);
						}
						else
						{
							text = this.Sheets[sheetIndex].ColumnHeader.Cells[j, i].Text;
							text2 = this.Sheets[sheetIndex].ColumnHeader.Cells[j, i].Note;
							text3 = ((this.Sheets[sheetIndex].ColumnHeader.Cells[j, i].Tag != null) ? this.Sheets[sheetIndex].ColumnHeader.Cells[j, i].Tag.ToString() : null);
						}
					}
					else if (searchHeaders)
					{
						text = this.Sheets[sheetIndex].RowHeader.Cells[i, j].Text;
						text2 = this.Sheets[sheetIndex].RowHeader.Cells[i, j].Note;
						text3 = ((this.Sheets[sheetIndex].RowHeader.Cells[i, j].Tag != null) ? this.Sheets[sheetIndex].RowHeader.Cells[i, j].Tag.ToString() : null);
					}
					else
					{
						text = this.Sheets[sheetIndex].ColumnHeader.Cells[i, j].Text;
						text2 = this.Sheets[sheetIndex].ColumnHeader.Cells[i, j].Note;
						text3 = ((this.Sheets[sheetIndex].ColumnHeader.Cells[i, j].Tag != null) ? this.Sheets[sheetIndex].ColumnHeader.Cells[i, j].Tag.ToString() : null);
					}
					// Empty or null fields are skipped, so an empty search string can never match
					// an empty cell.
					if (searchText && text != null && text.Length != 0)
					{
						if (!matchCase)
						{
							text = text.ToUpper();
						}
						// Without searchFlags, matchExact needs the whole string to equal the
						// pattern and otherwise any substring occurrence counts; with searchFlags
						// the comparison goes to StringSearch, which gets the same pattern and
						// exact setting.
						if (!searchFlags)
						{
							if ((matchExact && string.Compare(text, search) == 0) || (!matchExact && text.IndexOf(search) != -1))
							{
								flag = true;
								result |= SearchFoundFlags.CellText;
							}
						}
						else
						{
							StringSearch stringSearch = new StringSearch();
							stringSearch.MatchExact = matchExact;
							stringSearch.SearchPattern = search;
							if (stringSearch.Find(text, 0))
							{
								flag = true;
								result |= SearchFoundFlags.CellText;
							}
						}
					}
					if (searchNote && text2 != null && text2.Length != 0)
					{
						if (!matchCase)
						{
							text2 = text2.ToUpper();
						}
						if (!searchFlags)
						{
							if ((matchExact && string.Compare(text2, search) == 0) || (!matchExact && text2.IndexOf(search) != -1))
							{
								flag = true;
								result |= SearchFoundFlags.CellNote;
							}
						}
						else
						{
							StringSearch stringSearch2 = new StringSearch();
							stringSearch2.MatchExact = matchExact;
							stringSearch2.SearchPattern = search;
							if (stringSearch2.Find(text2, 0))
							{
								flag = true;
								result |= SearchFoundFlags.CellNote;
							}
						}
					}
					if (searchTag && text3 != null && text3.Length != 0)
					{
						if (!matchCase)
						{
							text3 = text3.ToUpper();
						}
						if (!searchFlags)
						{
							if ((matchExact && string.Compare(text3, search) == 0) || (!matchExact && text3.IndexOf(search) != -1))
							{
								flag = true;
								result |= SearchFoundFlags.CellTag;
							}
						}
						else
						{
							StringSearch stringSearch3 = new StringSearch();
							stringSearch3.MatchExact = matchExact;
							stringSearch3.SearchPattern = search;
							if (stringSearch3.Find(text3, 0))
							{
								flag = true;
								result |= SearchFoundFlags.CellTag;
							}
						}
					}
					// Flags from every field of the same cell are combined before returning, so a
					// cell whose text and note both match reports CellText and CellNote together.
					if (flag)
					{
						// Loop indices are mapped back to row and column according to which one
						// the outer loop walked.
						if (byRows)
						{
							foundCol = i;
							foundRow = j;
						}
						else
						{
							foundRow = i;
							foundCol = j;
						}
						return result;
					}
					// Once the first inner pass ends, later passes start at index 0 instead of the
					// start position, which is what lets the search wrap; suppressWrapping keeps
					// every pass inside the given start and end.
					if (!suppressWrapping && j == num2)
					{
						num = 0;
					}
				}
			}
			// Reached only when no cell matched, so the result is still the initial Error value.
			return result;
		}

		[Editor(typeof(GrapeCity.Licenses.AboutEditor), typeof(UITypeEditor))]
		[FpDescription("RalraNo.About")]
		public virtual object About
		{
			// Reports the assembly version tag with underscores turned into dots; the setter
			// ignores assignments, so the value is read-only in practice.
			get
			{
				return GetAssemblyVersionTag().Replace("_", ".");
			}
			set
			{
			}
		}

		/// <summary>
		/// Returning false keeps the designer from writing About into generated code.
		/// </summary>
		private bool ShouldSerializeAbout()
		{
			return false;
		}

		/// <summary>
		/// Text is serialized only when it is non-empty.
		/// </summary>
		internal bool ShouldSerializeText()
		{
			return !string.IsNullOrEmpty(Text);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal int SheetCount
		{
			get
			{
				return spreadView.Sheets.Count;
			}
			set
			{
				// The count is assigned only when it differs, so setting the current count causes
				// no change on the collection.
				if (spreadView.Sheets.Count != value)
				{
					spreadView.Sheets.Count = value;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		[FpDescription("RalraNo.Sheets")]
		[Editor(typeof(SheetCollectionEditor), typeof(UITypeEditor))]
		[Category("Data")]
		public SheetViewCollection Sheets
		{
			get
			{
				return spreadView.Sheets;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public SheetView ActiveSheet
		{
			get
			{
				return spreadView.GetSheetView();
			}
			set
			{
				// The sheet is located by IndexOf, so it must already belong to Sheets; any other
				// sheet raises ArgumentException and leaves the active index unchanged.
				IList list = spreadView.Sheets;
				int num = list.IndexOf(value);
				if (num != -1)
				{
					spreadView.ActiveSheetIndex = num;
					return;
				}
				throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.SheetViewMustBeInSheetViewCollection"));
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ActiveSheetIndex
		{
			get
			{
				return spreadView.ActiveSheetIndex;
			}
			set
			{
				spreadView.ActiveSheetIndex = value;
			}
		}

		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(TypeConverter))]
		[NotifyParentProperty(true)]
		[FpDescription("RalraNo.NamedStyles")]
		public NamedStyleCollection NamedStyles
		{
			get
			{
				return namedStyles;
			}
			set
			{
				// The old collection is kept so that, after the swap, sheets still sharing it can
				// be moved to the new one.
				NamedStyleCollection oldStyles = namedStyles;
				if (value == null)
				{
					// Assigning null does not clear the property; it installs a fresh empty
					// collection bound to this workbook.
					namedStyles = new NamedStyleCollection((SpreadWorkbook)Workbook);
				}
				else
				{
					// The current collection is detached from the workbook first, even when the
					// same collection is assigned again, in which case it is re-attached just
					// below.
					namedStyles.ReplaceWorkbook(null);
					// A collection bound to no workbook or to this one is adopted as is; one bound
					// to a different workbook is left untouched and its styles are copied into a
					// new collection owned by this workbook.
					if (value.workbook == null || value.workbook == Workbook)
					{
						namedStyles = value;
						namedStyles.ReplaceWorkbook(Workbook);
					}
					else
					{
						namedStyles = new NamedStyleCollection((SpreadWorkbook)Workbook);
						namedStyles.AddRange(value.ToArray());
					}
				}
				// Only sheets that pointed at the old shared collection are moved over; sheets
				// with their own named-style collection keep it.
				foreach (SheetView item in Sheets)
				{
					if (item.NamedStyles == oldStyles)
					{
						item.NamedStyles = namedStyles;
					}
				}
			}
		}

		/// <summary>
		/// Named styles are serialized only when at least one exists, and SaveNamedStyles follows
		/// the same rule.
		/// </summary>
		protected bool ShouldSerializeNamedStyles()
		{
			return namedStyles.Count > 0;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SaveNamedStyleCollection SaveNamedStyles
		{
			// Each read wraps the current NamedStyles in a new SaveNamedStyleCollection, and
			// assigning one routes its NamedStyles through the NamedStyles setter with all the
			// workbook rules above.
			get
			{
				return new SaveNamedStyleCollection(NamedStyles);
			}
			set
			{
				NamedStyles = value.NamedStyles;
			}
		}

		protected bool ShouldSerializeSaveNamedStyles()
		{
			return ShouldSerializeNamedStyles();
		}

		/// <summary>
		/// Looks up the editor type from the EditorAttribute on the matching property and creates
		/// it with the collection type as its only constructor argument. Nothing happens when the
		/// property or the attribute is missing, or when the editor base is not UITypeEditor.
		/// collectionOwner must be an RalraNo for Sheets and NamedStyles, and a SheetView for
		/// GroupInfo and AlternatingRow.
		/// </summary>
		public virtual void ShowCollectionEditor(object collectionOwner, CollectionEditorOptions whichEditor)
		{
			// An option outside the four handled cases falls through the switch and does nothing.
			switch (whichEditor)
			{
			case CollectionEditorOptions.Sheets:
			{
				PropertyDescriptor propertyDescriptor = TypeDescriptor.GetProperties(typeof(RalraNo))["Sheets"];
				if (propertyDescriptor != null)
				{
					EditorAttribute editorAttribute = (EditorAttribute)propertyDescriptor.Attributes[typeof(EditorAttribute)];
					if (editorAttribute != null && Type.GetType(editorAttribute.EditorBaseTypeName).Equals(typeof(UITypeEditor)))
					{
						UITypeEditor uITypeEditor = (UITypeEditor)Activator.CreateInstance(Type.GetType(editorAttribute.EditorTypeName), new object[1]
						{
							typeof(SheetViewCollection)
						});
						PropertyEditorContext serviceProvider = new PropertyEditorContext(this, propertyDescriptor);
						// The same PropertyEditorContext acts as both the descriptor context and
						// the service provider handed to EditValue.
						object o4 = uITypeEditor.EditValue(serviceProvider, serviceProvider, ((RalraNo)collectionOwner).Sheets);
					}
				}
				break;
			}
			case CollectionEditorOptions.NamedStyles:
			{
				PropertyDescriptor propertyDescriptor2 = TypeDescriptor.GetProperties(typeof(RalraNo))["NamedStyles"];
				if (propertyDescriptor2 != null)
				{
					EditorAttribute editorAttribute2 = (EditorAttribute)propertyDescriptor2.Attributes[typeof(EditorAttribute)];
					if (editorAttribute2 != null && Type.GetType(editorAttribute2.EditorBaseTypeName).Equals(typeof(UITypeEditor)))
					{
						UITypeEditor uITypeEditor2 = (UITypeEditor)Activator.CreateInstance(Type.GetType(editorAttribute2.EditorTypeName), new object[1]
						{
							typeof(NamedStyleCollection)
						});
						PropertyEditorContext serviceProvider2 = new PropertyEditorContext(this, propertyDescriptor2);
						object o5 = uITypeEditor2.EditValue(serviceProvider2, serviceProvider2, ((RalraNo)collectionOwner).NamedStyles);
					}
				}
				break;
			}
			case CollectionEditorOptions.GroupInfo:
			{
				PropertyDescriptor propertyDescriptor3 = TypeDescriptor.GetProperties(typeof(SheetView))["GroupInfos"];
				if (propertyDescriptor3 != null)
				{
					EditorAttribute editorAttribute3 = (EditorAttribute)propertyDescriptor3.Attributes[typeof(EditorAttribute)];
					if (editorAttribute3 != null && Type.GetType(editorAttribute3.EditorBaseTypeName).Equals(typeof(UITypeEditor)))
					{
						UITypeEditor uITypeEditor3 = (UITypeEditor)Activator.CreateInstance(Type.GetType(editorAttribute3.EditorTypeName), new object[1]
						{
							typeof(GroupInfoCollection)
						});
						PropertyEditorContext serviceProvider3 = new PropertyEditorContext(this, propertyDescriptor3);
						object o6 = uITypeEditor3.EditValue(serviceProvider3, serviceProvider3, ((SheetView)collectionOwner).GroupInfos);
					}
				}
				break;
			}
			case CollectionEditorOptions.AlternatingRow:
			{
				PropertyDescriptor propertyDescriptor4 = TypeDescriptor.GetProperties(typeof(SheetView))["AlternatingRows"];
				if (propertyDescriptor4 != null)
				{
					EditorAttribute editorAttribute4 = (EditorAttribute)propertyDescriptor4.Attributes[typeof(EditorAttribute)];
					if (editorAttribute4 != null && Type.GetType(editorAttribute4.EditorBaseTypeName).Equals(typeof(UITypeEditor)))
					{
						UITypeEditor uITypeEditor4 = (UITypeEditor)Activator.CreateInstance(Type.GetType(editorAttribute4.EditorTypeName), new object[1]
						{
							typeof(AlternatingRows)
						});
						PropertyEditorContext serviceProvider4 = new PropertyEditorContext(this, propertyDescriptor4);
						object o7 = uITypeEditor4.EditValue(serviceProvider4, serviceProvider4, ((SheetView)collectionOwner).AlternatingRows);
					}
				}
				break;
			}
			}
		}

		[FpDescription("RalraNo.DataSource")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[AttributeProvider(typeof(IListSource))]
		[DefaultValue(null)]
		public object DataSource
		{
			get
			{
				SheetView sheetView = ActiveSheet;
				if (sheetView != null)
				{
					return sheetView.DataSource;
				}
				return null;
			}
			set
			{
				// At design time with no sheets yet, a new sheet is created and added first so the
				// data source has a sheet to bind to.
				if (Sheets.Count == 0 && Site != null && Site.DesignMode)
				{
					SheetView sheetView2 = CreateSheetViewFor(null, -1, -1, true);
					sheetView2.renameEnabled = true;
					Sheets.Add(sheetView2);
				}
				// Binding goes to the active sheet only; if there is none the value is dropped and
				// the getter then answers null.
				SheetView sheetView = ActiveSheet;
				if (sheetView != null)
				{
					sheetView.DataSource = value;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[FpDescription("RalraNo.DataMember")]
		[Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design, Version=1.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor,System.Drawing, Version=1.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[Category("Data")]
		[DefaultValue(null)]
		public string DataMember
		{
			get
			{
				// Like DataSource, DataMember lives on the active sheet, so switching sheets
				// changes the value read here.
				SheetView sheetView = ActiveSheet;
				if (sheetView != null)
				{
					return sheetView.DataMember;
				}
				return null;
			}
			set
			{
				SheetView sheetView = ActiveSheet;
				if (sheetView != null)
				{
					sheetView.DataMember = value;
				}
			}
		}

		/// <summary>
		/// Forwards to the active sheet's cell data model; the header data models that follow
		/// forward the same way.
		/// </summary>
		internal FarPoint.Win.Spread.Model.ISheetDataModel SheetDataModel
		{
			get
			{
				SheetView sheetView = spreadView.GetSheetView();
				if (sheetView != null)
				{
					return sheetView.DataModel;
				}
				return null;
			}
			set
			{
				SheetView sheetView = spreadView.GetSheetView();
				if (sheetView != null)
				{
					sheetView.DataModel = value;
				}
			}
		}

		internal FarPoint.Win.Spread.Model.ISheetDataModel RowHeaderDataModel
		{
			get
			{
				SheetView sheetView = spreadView.GetSheetView();
				if (sheetView != null)
				{
					return sheetView.RowHeaderDataModel;
				}
				return null;
			}
			set
			{
				SheetView sheetView = spreadView.GetSheetView();
				if (sheetView != null)
				{
					sheetView.RowHeaderDataModel = value;
				}
			}
		}

		internal FarPoint.Win.Spread.Model.ISheetDataModel ColumnHeaderDataModel
		{
			get
			{
				SheetView sheetView = spreadView.GetSheetView();
				if (sheetView != null)
				{
					return sheetView.ColumnHeaderDataModel;
				}
				return null;
			}
			set
			{
				SheetView sheetView = spreadView.GetSheetView();
				if (sheetView != null)
				{
					sheetView.ColumnHeaderDataModel = value;
				}
			}
		}

		/// <summary>
		/// Despite its name, this property reads and writes the active sheet's row-header style
		/// model.
		/// </summary>
		internal FarPoint.Win.Spread.Model.ISheetStyleModel SheetStyleModel
		{
			get
			{
				SheetView sheetView = spreadView.GetSheetView();
				if (sheetView != null)
				{
					return sheetView.RowHeaderStyleModel;
				}
				return null;
			}
			set
			{
				SheetView sheetView = spreadView.GetSheetView();
				if (sheetView != null)
				{
					sheetView.RowHeaderStyleModel = value;
				}
			}
		}

		internal FarPoint.Win.Spread.Model.ISheetStyleModel ColumnHeaderStyleModel
		{
			get
			{
				SheetView sheetView = spreadView.GetSheetView();
				if (sheetView != null)
				{
					return sheetView.ColumnHeaderStyleModel;
				}
				return null;
			}
			set
			{
				SheetView sheetView = spreadView.GetSheetView();
				if (sheetView != null)
				{
					sheetView.ColumnHeaderStyleModel = value;
				}
			}
		}

		internal FarPoint.Win.Spread.Model.ISheetSpanModel SpanModel
		{
			get
			{
				SheetView sheetView = spreadView.GetSheetView();
				if (sheetView != null)
				{
					return sheetView.SpanModel;
				}
				return null;
			}
			set
			{
				SheetView sheetView = spreadView.GetSheetView();
				if (sheetView != null)
				{
					sheetView.SpanModel = value;
				}
			}
		}

		internal FarPoint.Win.Spread.Model.ISheetSpanModel RowHeaderSpanModel
		{
			get
			{
				SheetView sheetView = spreadView.GetSheetView();
				if (sheetView != null)
				{
					return sheetView.RowHeaderSpanModel;
				}
				return null;
			}
			set
			{
				SheetView sheetView = spreadView.GetSheetView();
				if (sheetView != null)
				{
					sheetView.RowHeaderSpanModel = value;
				}
			}
		}

		/// <summary>
		/// Despite its name, this property reads and writes the active sheet's column-header span
		/// model.
		/// </summary>
		internal FarPoint.Win.Spread.Model.ISheetSpanModel SheetSpanModel
		{
			get
			{
				SheetView sheetView = spreadView.GetSheetView();
				if (sheetView != null)
				{
					return sheetView.ColumnHeaderSpanModel;
				}
				return null;
			}
			set
			{
				SheetView sheetView = spreadView.GetSheetView();
				if (sheetView != null)
				{
					sheetView.ColumnHeaderSpanModel = value;
				}
			}
		}

		/// <summary>
		/// Turns borderStyle into window style bits each time the creation parameters are read:
		/// None clears style bit 8388608 and extended-style bit 512, FixedSingle sets only the
		/// first, and Fixed3D sets only the second.
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams createParams = base.CreateParams;
				switch (borderStyle)
				{
				case BorderStyle.None:
					createParams.Style = (createParams.Style & ~8388608);
					// The mask -513 equals the complement of 512, so this clears just that
					// extended-style bit and keeps all others.
					createParams.ExStyle = (createParams.ExStyle & -513);
					break;
				case BorderStyle.FixedSingle:
					createParams.Style |= 8388608;
					createParams.ExStyle = (createParams.ExStyle & -513);
					break;
				case BorderStyle.Fixed3D:
					createParams.Style = (createParams.Style & ~8388608);
					createParams.ExStyle |= 512;
					break;
				}
				return createParams;
			}
		}

		/// <summary>
		/// A new control is 200 by 100 pixels unless its size is set.
		/// </summary>
		protected override Size DefaultSize => new Size(200, 100);

		[DefaultValue(false)]
		[Category("Behavior")]
		[FpDescription("RalraNo.AutoAdvance")]
		public bool AutoAdvance
		{
			get
			{
				return spreadView.AutoAdvance;
			}
			set
			{
				spreadView.AutoAdvance = value;
			}
		}

		[DefaultValue(BorderStyle.Fixed3D)]
		[FpDescription("RalraNo.BorderStyle")]
		[Category("Appearance")]
		public BorderStyle BorderStyle
		{
			get
			{
				return borderStyle;
			}
			set
			{
				// Assigning the current value is a no-op, so no style refresh happens.
				if (borderStyle != value)
				{
					// Only None, FixedSingle and Fixed3D are accepted, the three values
					// CreateParams maps to style bits; any other value throws before the field
					// changes.
					if (value != BorderStyle.Fixed3D && value != BorderStyle.FixedSingle && value != BorderStyle.None)
					{
						throw new InvalidEnumArgumentException("value", (int)value, typeof(BorderStyle));
					}
					borderStyle = value;
					// UpdateStyles makes the control re-read CreateParams, which applies the new
					// border bits.
					UpdateStyles();
				}
			}
		}

		[DefaultValue(ScrollBarPolicy.Always)]
		[Category("Layout")]
		[FpDescription("RalraNo.HorizontalScrollBarPolicy")]
		public ScrollBarPolicy HorizontalScrollBarPolicy
		{
			get
			{
				return spreadView.HorizontalScrollBarPolicy;
			}
			set
			{
				spreadView.HorizontalScrollBarPolicy = value;
			}
		}

		[Category("Behavior")]
		[DefaultValue(false)]
		[FpDescription("RalraNo.AllowCellOverflow")]
		public bool AllowCellOverflow
		{
			get
			{
				return spreadView.AllowCellOverflow;
			}
			set
			{
				spreadView.AllowCellOverflow = value;
			}
		}

		[DefaultValue(false)]
		[FpDescription("RalraNo.SuspendAnimations")]
		[Category("Behavior")]
		public bool SuspendAnimations
		{
			get
			{
				return spreadView.SuspendAnimations;
			}
			set
			{
				spreadView.SuspendAnimations = value;
			}
		}

		[Category("Behavior")]
		[DefaultValue(false)]
		[FpDescription("RalraNo.ShowCellErrors")]
		[Browsable(true)]
		public bool ShowCellErrors
		{
			get
			{
				return spreadView.ShowCellErrors;
			}
			set
			{
				spreadView.ShowCellErrors = value;
			}
		}

		[DefaultValue(RowCol.Both)]
		[FpDescription("RalraNo.ShowOutline")]
		[Category("Behavior")]
		public RowCol ShowOutline
		{
			get
			{
				return spreadView.ShowOutline;
			}
			set
			{
				spreadView.ShowOutline = value;
			}
		}

		[DefaultValue(false)]
		[FpDescription("RalraNo.ShowRowErrors")]
		[Category("Behavior")]
		[Browsable(true)]
		public bool ShowRowErrors
		{
			get
			{
				return spreadView.ShowRowErrors;
			}
			set
			{
				spreadView.ShowRowErrors = value;
			}
		}
	}
}
