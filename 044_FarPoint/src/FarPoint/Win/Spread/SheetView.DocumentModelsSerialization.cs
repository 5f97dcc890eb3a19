/*
 * Saves a sheet's models to XML and rebuilds them from it. The models cover data, style, axis,
 * span and selection for the data area, headers, footer and corner, plus the filter bar,
 * conditional formatting, notes, sparklines, range groups and viewport. Serialize writes each
 * model under a fixed element name in a fixed order. Around each write it briefly detaches
 * sheet-owned parent links and sets suppress flags, then puts them back. Deserialize matches child
 * elements by those same names in whatever order they appear, binds each model to the owner's
 * worksheet through an injector, and skips unknown elements. It then creates defaults for any
 * models the XML did not contain, choosing the kind from the main data model type and the
 * saveVersion attribute.
 */
using System; 
using System.Reflection; 
using System.Runtime.Serialization; 
using System.Runtime.Serialization.Formatters.Binary; 
using System.Security; 
using System.Security.Permissions; 
using System.Xml; 
using global::GrapeCity.Spreadsheet; 
using global::System.CodeDom.Compiler; 
using global::System.ComponentModel; 
using global::System.ComponentModel.Design.Serialization; 
using global::System.Drawing; 
using global::System.Drawing.Design; 
using global::System.Runtime.Versioning; 
using global::System.Windows.Forms; 
using global::System.Windows.Forms.Design; 
using global::System.Windows.Forms.Layout; 
namespace FarPoint.Win.Spread
{
	public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, global::IImportState, ICustomTypeDescriptor
	{
		public sealed partial class DocumentModels : ISerializable, ISerializeSupport
		{
			/// <summary>
			/// Leaves owner unset; Deserialize creates a SheetView when owner is still null, while
			/// Serialize reads owner's styles and so needs it assigned beforehand.
			/// </summary>
			public DocumentModels()
			{
			}

			/// <summary>
			/// Writes every model in one pass and returns true; errors from Serializer are not
			/// caught here. Each parent link or flag changed for a write is put back right after
			/// that model is written, so the live models end up as they started.
			/// </summary>
			public bool Serialize(XmlTextWriter w)
			{
				// Shared by every detach/reattach block below; each block assigns it, either to
				// the detached parent or to null, before reading it, so a value left by an earlier
				// block never leaks into the next.
				object parent = null;
				// Becomes true only when the row header column axis had no default size and one
				// was set just for writing, so that size can be reset afterwards.
				bool flag = false;
				bool flag2 = this.owner != null;
				if (flag2)
				{
					// Layout on every view of the owner stays suspended for the whole write, while
					// parents are detached and flags are set, and is turned back on just before
					// returning.
					foreach (global::FarPoint.Win.Spread.SpreadView spreadView in this.owner.SpreadViews)
					{
						spreadView.LayoutSuspended = true;
					}
				}
				// The main data model is written through its ISerializeData implementation found
				// in this assembly, with the writer and false handed over as the call's arguments.
				Serializer.SerializeObject(this.MainDataModel, typeof(ISerializeData), "DataModel", w, Assembly.GetExecutingAssembly(), new object[]
				{
					w,
					false
				});
				// Header, footer and corner data models are written as they are, with no parent or
				// flag handling.
				Serializer.SerializeObject(this.RowHeaderDataModel2, "RowHeaderDataModel", w);
				Serializer.SerializeObject(this.ColumnHeaderDataModel2, "ColumnHeaderDataModel", w);
				Serializer.SerializeObject(this.ColumnFooterDataModel2, "ColumnFooterDataModel", w);
				Serializer.SerializeObject(this.SheetCornerDataModel2, "SheetCornerDataModel", w);
				// If the row header style model's parent is the sheet's own RowHeaderStyleParent,
				// that parent is unhooked so it is not written with the model, then hooked back. A
				// parent of any other type stays attached and goes out with the model.
				global::FarPoint.Win.Spread.Model.IParentStyleModelSupport rowHeaderStyleSupport = this.RowHeaderStyleModel2 as global::FarPoint.Win.Spread.Model.IParentStyleModelSupport;
				bool flag3 = rowHeaderStyleSupport != null && rowHeaderStyleSupport.Parent is global::FarPoint.Win.Spread.SheetView.RowHeaderStyleParent;
				if (flag3)
				{
					parent = rowHeaderStyleSupport.Parent;
					rowHeaderStyleSupport.Parent = null;
				}
				else
				{
					parent = null;
				}
				Serializer.SerializeObject(this.RowHeaderStyleModel2, "RowHeaderStyleModel", w);
				// Non-null only when the branch above detached a parent, so the reattach happens
				// exactly when a detach did.
				if (parent != null)
				{
					rowHeaderStyleSupport.Parent = (parent as global::FarPoint.Win.Spread.Model.ISheetStyleModel);
				}
				// Same detach, write and reattach sequence, keyed on the sheet's
				// ColumnHeaderStyleParent.
				global::FarPoint.Win.Spread.Model.IParentStyleModelSupport columnHeaderStyleSupport = this.ColumnHeaderStyleModel2 as global::FarPoint.Win.Spread.Model.IParentStyleModelSupport;
				bool flag4 = columnHeaderStyleSupport != null && columnHeaderStyleSupport.Parent is global::FarPoint.Win.Spread.SheetView.ColumnHeaderStyleParent;
				if (flag4)
				{
					parent = columnHeaderStyleSupport.Parent;
					columnHeaderStyleSupport.Parent = null;
				}
				else
				{
					parent = null;
				}
				Serializer.SerializeObject(this.ColumnHeaderStyleModel2, "ColumnHeaderStyleModel", w);
				if (parent != null)
				{
					columnHeaderStyleSupport.Parent = (parent as global::FarPoint.Win.Spread.Model.ISheetStyleModel);
				}
				// Filter bar goes between the header styles and conditional formatting;
				// Deserialize finds it by name, so this order matters only to the XML layout.
				Serializer.SerializeObject(this.ColumnFilterBar, "FilterBar", w);
				global::ConditionalFormattingHost conditionalHost = null;
				// When conditional formatting is a ConditionalFormattingHost, its _m field is true
				// only for the length of this write. Afterwards it is set to false whatever it
				// held before.
				global::ConditionalFormattingHost expr_291 = this.ConditionalFormattingModel as global::ConditionalFormattingHost;
				bool flag5 = expr_291 != null;
				if (flag5)
				{
					conditionalHost = expr_291;
					expr_291._m = true;
				}
				Serializer.SerializeObject(this.ConditionalFormattingModel, "conditionalFormattingModel", w);
				bool flag6 = conditionalHost != null;
				if (flag6)
				{
					conditionalHost._m = false;
				}
				// Column footer style model: parent detached only when it is the sheet's
				// ColumnFooterStyleParent.
				global::FarPoint.Win.Spread.Model.IParentStyleModelSupport columnFooterStyleSupport = this.ColumnFooterStyleModel2 as global::FarPoint.Win.Spread.Model.IParentStyleModelSupport;
				bool flag7 = columnFooterStyleSupport != null && columnFooterStyleSupport.Parent is global::FarPoint.Win.Spread.SheetView.ColumnFooterStyleParent;
				if (flag7)
				{
					parent = columnFooterStyleSupport.Parent;
					columnFooterStyleSupport.Parent = null;
				}
				else
				{
					parent = null;
				}
				Serializer.SerializeObject(this.ColumnFooterStyleModel2, "ColumnFooterStyleModel", w);
				if (parent != null)
				{
					columnFooterStyleSupport.Parent = (parent as global::FarPoint.Win.Spread.Model.ISheetStyleModel);
				}
				// Sheet corner style model: parent detached only when it is the sheet's
				// SheetCornerStyleParent.
				global::FarPoint.Win.Spread.Model.IParentStyleModelSupport sheetCornerStyleSupport = this.SheetCornerStyleModel2 as global::FarPoint.Win.Spread.Model.IParentStyleModelSupport;
				bool flag8 = sheetCornerStyleSupport != null && sheetCornerStyleSupport.Parent is global::FarPoint.Win.Spread.SheetView.SheetCornerStyleParent;
				if (flag8)
				{
					parent = sheetCornerStyleSupport.Parent;
					sheetCornerStyleSupport.Parent = null;
				}
				else
				{
					parent = null;
				}
				Serializer.SerializeObject(this.SheetCornerStyleModel2, "SheetCornerStyleModel", w);
				if (parent != null)
				{
					sheetCornerStyleSupport.Parent = (parent as global::FarPoint.Win.Spread.Model.ISheetStyleModel);
				}
				global::FarPoint.Win.Spread.Model.WorksheetStyleModel worksheetStyleModel = null;
				// The main style model can get two separate treatments for the write. If it is a
				// WorksheetStyleModel, ignoreCreateWorksheet is true. If its parent is the sheet's
				// DataAreaStyleModel, that parent is detached. Both are undone after the write.
				global::FarPoint.Win.Spread.Model.WorksheetStyleModel expr_4AE = this.StyleModel2 as global::FarPoint.Win.Spread.Model.WorksheetStyleModel;
				bool flag9 = expr_4AE != null;
				if (flag9)
				{
					worksheetStyleModel = expr_4AE;
					worksheetStyleModel.ignoreCreateWorksheet = true;
				}
				global::FarPoint.Win.Spread.Model.IParentStyleModelSupport styleSupport = this.StyleModel2 as global::FarPoint.Win.Spread.Model.IParentStyleModelSupport;
				bool flag10 = styleSupport != null && styleSupport.Parent is global::FarPoint.Win.Spread.SheetView.DataAreaStyleModel;
				if (flag10)
				{
					parent = styleSupport.Parent;
					styleSupport.Parent = null;
				}
				else
				{
					parent = null;
				}
				// Written while the flag and the detach from the two checks above are in effect.
				Serializer.SerializeObject(this.StyleModel2, "StyleModel", w);
				bool flag11 = worksheetStyleModel != null;
				if (flag11)
				{
					worksheetStyleModel.ignoreCreateWorksheet = false;
				}
				bool flag12 = parent != null;
				if (flag12)
				{
					styleSupport.Parent = (parent as global::FarPoint.Win.Spread.Model.ISheetStyleModel);
				}
				// For a worksheet-backed row axis, ignoreCreateWorksheet stays true from here
				// until after the parent is reattached below.
				bool flag13 = this.RowAxisModel2 is global::FarPoint.Win.Spread.Model.WorksheetAxisModel;
				if (flag13)
				{
					(this.RowAxisModel2 as global::FarPoint.Win.Spread.Model.WorksheetAxisModel).ignoreCreateWorksheet = true;
				}
				// Detaches the parent only for a DefaultSheetAxisModel whose parent is the sheet's
				// RowAxisParent.
				global::FarPoint.Win.Spread.Model.DefaultSheetAxisModel rowAxisModel = this.RowAxisModel2 as global::FarPoint.Win.Spread.Model.DefaultSheetAxisModel;
				bool flag14 = rowAxisModel != null && rowAxisModel.Parent is global::FarPoint.Win.Spread.SheetView.RowAxisParent;
				if (flag14)
				{
					parent = rowAxisModel.Parent;
					rowAxisModel.Parent = null;
				}
				else
				{
					parent = null;
				}
				Serializer.SerializeObject(this.RowAxisModel2, "RowAxisModel", w);
				bool flag15 = parent != null;
				if (flag15)
				{
					rowAxisModel.Parent = (parent as global::FarPoint.Win.Spread.Model.ISheetAxisModel);
				}
				// The flag is cleared only after the parent is reattached, so both changes are in
				// effect for the whole write.
				bool flag16 = this.RowAxisModel2 is global::FarPoint.Win.Spread.Model.WorksheetAxisModel;
				if (flag16)
				{
					(this.RowAxisModel2 as global::FarPoint.Win.Spread.Model.WorksheetAxisModel).ignoreCreateWorksheet = false;
				}
				// Column axis follows the same sequence as the row axis: flag on, detach a
				// ColumnAxisParent, write, reattach, flag off.
				bool flag17 = this.ColumnAxisModel2 is global::FarPoint.Win.Spread.Model.WorksheetAxisModel;
				if (flag17)
				{
					(this.ColumnAxisModel2 as global::FarPoint.Win.Spread.Model.WorksheetAxisModel).ignoreCreateWorksheet = true;
				}
				global::FarPoint.Win.Spread.Model.DefaultSheetAxisModel columnAxisModel = this.ColumnAxisModel2 as global::FarPoint.Win.Spread.Model.DefaultSheetAxisModel;
				bool flag18 = columnAxisModel != null && columnAxisModel.Parent is global::FarPoint.Win.Spread.SheetView.ColumnAxisParent;
				if (flag18)
				{
					parent = columnAxisModel.Parent;
					columnAxisModel.Parent = null;
				}
				else
				{
					parent = null;
				}
				Serializer.SerializeObject(this.ColumnAxisModel2, "ColumnAxisModel", w);
				bool flag19 = parent != null;
				if (flag19)
				{
					columnAxisModel.Parent = (parent as global::FarPoint.Win.Spread.Model.ISheetAxisModel);
				}
				bool flag20 = this.ColumnAxisModel2 is global::FarPoint.Win.Spread.Model.WorksheetAxisModel;
				if (flag20)
				{
					(this.ColumnAxisModel2 as global::FarPoint.Win.Spread.Model.WorksheetAxisModel).ignoreCreateWorksheet = false;
				}
				// Row header column axis with the sheet's RowHeaderColumnAxisParent: if the
				// default size (index -1) is not set, it is set to 35 so the written XML carries
				// an explicit default size. Example: unset, then SetSize(-1, 35), then written,
				// then ResetProperty returns it to unset. An already set size is written
				// unchanged, and with any other parent the size is left alone.
				global::FarPoint.Win.Spread.Model.DefaultSheetAxisModel rowHeaderColumnAxisModel = this.RowHeaderColumnAxisModel2 as global::FarPoint.Win.Spread.Model.DefaultSheetAxisModel;
				bool flag21 = rowHeaderColumnAxisModel != null && rowHeaderColumnAxisModel.Parent is global::FarPoint.Win.Spread.SheetView.RowHeaderColumnAxisParent;
				if (flag21)
				{
					bool flag22 = !this.RowHeaderColumnAxisModel2.IsPropertySet(-1, global::FarPoint.Win.Spread.Model.SheetAxisProperty.Size);
					if (flag22)
					{
						this.RowHeaderColumnAxisModel2.SetSize(-1, 35);
						flag = true;
					}
					parent = rowHeaderColumnAxisModel.Parent;
					rowHeaderColumnAxisModel.Parent = null;
				}
				else
				{
					parent = null;
				}
				Serializer.SerializeObject(this.RowHeaderColumnAxisModel2, "RowHeaderColumnAxisModel", w);
				bool flag23 = parent != null;
				if (flag23)
				{
					// flag can only be true inside the same branch that detached the parent, so
					// checking it under parent != null covers every case where the size was set.
					bool flag24 = flag;
					if (flag24)
					{
						this.RowHeaderColumnAxisModel2.ResetProperty(-1, global::FarPoint.Win.Spread.Model.SheetAxisProperty.Size);
					}
					rowHeaderColumnAxisModel.Parent = (parent as global::FarPoint.Win.Spread.Model.ISheetAxisModel);
				}
				// Column header row axis: parent detached only when it is the sheet's
				// ColumnHeaderRowAxisParent.
				global::FarPoint.Win.Spread.Model.DefaultSheetAxisModel columnHeaderRowAxisModel = this.ColumnHeaderRowAxisModel2 as global::FarPoint.Win.Spread.Model.DefaultSheetAxisModel;
				bool flag25 = columnHeaderRowAxisModel != null && columnHeaderRowAxisModel.Parent is global::FarPoint.Win.Spread.SheetView.ColumnHeaderRowAxisParent;
				if (flag25)
				{
					parent = columnHeaderRowAxisModel.Parent;
					columnHeaderRowAxisModel.Parent = null;
				}
				else
				{
					parent = null;
				}
				Serializer.SerializeObject(this.ColumnHeaderRowAxisModel2, "ColumnHeaderRowAxisModel", w);
				bool flag26 = parent != null;
				if (flag26)
				{
					columnHeaderRowAxisModel.Parent = (parent as global::FarPoint.Win.Spread.Model.ISheetAxisModel);
				}
				// Column footer row axis: parent detached only when it is the sheet's
				// ColumnFooterRowAxisParent.
				global::FarPoint.Win.Spread.Model.DefaultSheetAxisModel columnFooterRowAxisModel = this.ColumnFooterRowAxisModel2 as global::FarPoint.Win.Spread.Model.DefaultSheetAxisModel;
				bool flag27 = columnFooterRowAxisModel != null && columnFooterRowAxisModel.Parent is global::FarPoint.Win.Spread.SheetView.ColumnFooterRowAxisParent;
				if (flag27)
				{
					parent = columnFooterRowAxisModel.Parent;
					columnFooterRowAxisModel.Parent = null;
				}
				else
				{
					parent = null;
				}
				Serializer.SerializeObject(this.ColumnFooterRowAxisModel2, "ColumnFooterRowAxisModel", w);
				bool flag28 = parent != null;
				if (flag28)
				{
					columnFooterRowAxisModel.Parent = (parent as global::FarPoint.Win.Spread.Model.ISheetAxisModel);
				}
				// Span and selection models are written directly, with no parent or flag handling.
				Serializer.SerializeObject(this.RowHeaderSpanModel2, "RowHeaderSpanModel", w);
				Serializer.SerializeObject(this.ColumnHeaderSpanModel2, "ColumnHeaderSpanModel", w);
				Serializer.SerializeObject(this.ColumnFooterSpanModel2, "ColumnFooterSpanModel", w);
				Serializer.SerializeObject(this.SheetCornerSpanModel2, "SheetCornerSpanModel", w);
				Serializer.SerializeObject(this.SpanModel2, "SpanModel", w);
				Serializer.SerializeObject(this.SelectionModel2, "SelectionModel", w);
				// footerCellStyle is written under the SheetCornerStyle element and read back into
				// SheetCornerStyleInfo. It is wrapped in a NamedStyle built from its name, its
				// parent and itself, and an empty name is written as null.
				bool flag29 = this.owner.footerCellStyle != null && this.owner.footerCellStyle.Name != string.Empty;
				string name;
				if (flag29)
				{
					name = this.owner.footerCellStyle.Name;
				}
				else
				{
					name = null;
				}
				Serializer.SerializeObject(new NamedStyle(name, this.owner.footerCellStyle.Parent, this.owner.footerCellStyle), "SheetCornerStyle", w);
				// The filter bar header style keeps its name only when it is a NamedStyle with a
				// non-empty name. A plain StyleInfo is wrapped with a null name.
				global::FarPoint.Win.Spread.StyleInfo filterBarHeaderStyle = this.owner.FilterBarHeaderStyle;
				global::FarPoint.Win.Spread.NamedStyle namedFilterBarHeaderStyle = filterBarHeaderStyle as global::FarPoint.Win.Spread.NamedStyle;
				bool flag30 = namedFilterBarHeaderStyle != null && namedFilterBarHeaderStyle.Name != string.Empty;
				string name2;
				if (flag30)
				{
					name2 = namedFilterBarHeaderStyle.Name;
				}
				else
				{
					name2 = null;
				}
				Serializer.SerializeObject(new NamedStyle(name2, filterBarHeaderStyle.Parent, filterBarHeaderStyle), "FilterBarHeaderStyle", w);
				// cachedCellStyle is written under ColumnFooterSheetCornerStyle, the element
				// Deserialize reads into ColumnFooterSheetCornerStyle2; an empty name again
				// becomes null.
				bool flag31 = this.owner.cachedCellStyle != null && this.owner.cachedCellStyle.Name != string.Empty;
				string name3;
				if (flag31)
				{
					name3 = this.owner.cachedCellStyle.Name;
				}
				else
				{
					name3 = null;
				}
				Serializer.SerializeObject(new NamedStyle(name3, this.owner.cachedCellStyle.Parent, this.owner.cachedCellStyle), "ColumnFooterSheetCornerStyle", w);
				// Viewport, notes and sparklines are written directly; Deserialize rebuilds the
				// viewport through its own Deserialize method rather than through Serializer.
				Serializer.SerializeObject(this.ViewportInfo2, "ViewportInfo", w);
				Serializer.SerializeObject(this.NotesContainer2, "NotesContainer", w);
				Serializer.SerializeObject(this.SparklineContainer2, "SparklineContainer", w);
				// ignoreCreateWorksheet is true only while a worksheet-backed range group model is
				// being written.
				bool flag32 = this.RangeGroups is WorkSheetRangeGroupModel;
				if (flag32)
				{
					(this.RangeGroups as WorkSheetRangeGroupModel).ignoreCreateWorksheet = true;
				}
				Serializer.SerializeObject(this.RangeGroups, "RangeGroupModel", w);
				bool flag33 = this.RangeGroups is WorkSheetRangeGroupModel;
				if (flag33)
				{
					(this.RangeGroups as WorkSheetRangeGroupModel).ignoreCreateWorksheet = false;
				}
				// Resumes the layout suspended at the start.
				bool flag34 = this.owner != null;
				if (flag34)
				{
					foreach (global::FarPoint.Win.Spread.SpreadView spreadView2 in this.owner.SpreadViews)
					{
						spreadView2.LayoutSuspended = false;
					}
				}
				// Always returns true.
				return true;
			}

			/// <summary>
			/// Returns true once every element up to the end of the stream has been handled or
			/// skipped and missing models have been given defaults.
			/// </summary>
			public bool Deserialize(XmlNodeReader r)
			{
				// Advances one node, then looks for saveVersion on whatever node that lands on.
				r.Read();
				// The injectors below all need owner.worksheet, so an owner is created before any
				// model is read.
				bool flag = this.owner == null;
				if (flag)
				{
					this.owner = new global::FarPoint.Win.Spread.SheetView();
				}
				// Stays -1 when saveVersion is absent. Every default gated on a version of at
				// least 6 then takes its older kind: saveVersion="6" gives 6 and the newer kinds,
				// while a missing attribute gives -1 and the older ones.
				int num = -1;
				bool flag2 = r.MoveToAttribute("saveVersion");
				if (flag2)
				{
					num = XmlConvert.ToInt32(r.Value);
				}
				// Calls Read only when the reader is not already on an element, so an element the
				// reader already sits on, for example after Skip, is handled and not stepped over.
				// The loop ends when Read returns false.
				while (r.NodeType == XmlNodeType.Element || r.Read())
				{
					// Text, whitespace and end tags fail this test and are passed over.
					bool flag3 = r.NodeType == XmlNodeType.Element;
					if (flag3)
					{
						// Element names are compared ordinally and case-sensitively and match the
						// names Serialize writes; the data area data model is built with an
						// injector bound to the owner's worksheet.
						bool flag4 = r.Name.Equals("DataModel");
						if (flag4)
						{
							this.MainDataModel = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(global::FarPoint.Win.Spread.Model.ISheetDataModel), typeof(ISerializeSupport), Assembly.GetExecutingAssembly(), null, new global::DataModelDeserializeInjector(this.owner.worksheet)) as global::FarPoint.Win.Spread.Model.ISheetDataModel);
						}
						else
						{
							bool flag5 = r.Name.Equals("RowHeaderDataModel");
							if (flag5)
							{
								// Header models carry a selection mode through their injectors,
								// and the choice is the same across data, style, axis and span:
								// row header Multiple, column header None, column footer Single.
								this.RowHeaderDataModel2 = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(global::FarPoint.Win.Spread.Model.ISheetDataModel), typeof(ISerializeSupport), Assembly.GetExecutingAssembly(), null, new global::DataModelDeserializeInjector(this.owner.worksheet, global::SelectionMode2.Multiple)) as global::FarPoint.Win.Spread.Model.ISheetDataModel);
							}
							else
							{
								bool flag6 = r.Name.Equals("ColumnHeaderDataModel");
								if (flag6)
								{
									this.ColumnHeaderDataModel2 = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(global::FarPoint.Win.Spread.Model.ISheetDataModel), typeof(ISerializeSupport), Assembly.GetExecutingAssembly(), null, new global::DataModelDeserializeInjector(this.owner.worksheet, global::SelectionMode2.None)) as global::FarPoint.Win.Spread.Model.ISheetDataModel);
								}
								else
								{
									bool flag7 = r.Name.Equals("ColumnFooterDataModel");
									if (flag7)
									{
										// The column footer data model is built with the owner's
										// worksheet and the owner's ColumnFooter passed into its
										// injector, together with false.
										this.ColumnFooterDataModel2 = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(global::FarPoint.Win.Spread.Model.ISheetDataModel), typeof(ISerializeSupport), Assembly.GetExecutingAssembly(), null, new global::SheetDeserializeInjector((this.owner != null) ? this.owner.worksheet : null, (this.owner != null) ? this.owner.ColumnFooter : null, false)) as global::FarPoint.Win.Spread.Model.ISheetDataModel);
									}
									else
									{
										bool flag8 = r.Name.Equals("SheetCornerDataModel");
										if (flag8)
										{
											// Corner data, style and span models are created
											// without an injector, so they are not bound to the
											// worksheet.
											this.SheetCornerDataModel2 = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(global::FarPoint.Win.Spread.Model.ISheetDataModel)) as global::FarPoint.Win.Spread.Model.ISheetDataModel);
										}
										else
										{
											bool flag9 = r.Name.Equals("SheetCornerStyleModel");
											if (flag9)
											{
												this.SheetCornerStyleModel2 = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(global::FarPoint.Win.Spread.Model.ISheetStyleModel)) as global::FarPoint.Win.Spread.Model.ISheetStyleModel);
											}
											else
											{
												bool flag10 = r.Name.Equals("SheetCornerSpanModel");
												if (flag10)
												{
													this.SheetCornerSpanModel2 = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(global::FarPoint.Win.Spread.Model.ISheetSpanModel)) as global::FarPoint.Win.Spread.Model.ISheetSpanModel);
												}
												else
												{
													bool flag11 = r.Name.Equals("RowHeaderStyleModel");
													if (flag11)
													{
														this.RowHeaderStyleModel2 = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(global::FarPoint.Win.Spread.Model.ISheetStyleModel), typeof(ISerializeSupport), Assembly.GetExecutingAssembly(), null, new global::StyleModelInjector(this.owner.worksheet, global::SelectionMode2.Multiple)) as global::FarPoint.Win.Spread.Model.ISheetStyleModel);
													}
													else
													{
														bool flag12 = r.Name.Equals("ColumnHeaderStyleModel");
														if (flag12)
														{
															this.ColumnHeaderStyleModel2 = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(global::FarPoint.Win.Spread.Model.ISheetStyleModel), typeof(ISerializeSupport), Assembly.GetExecutingAssembly(), null, new global::StyleModelInjector(this.owner.worksheet, global::SelectionMode2.None)) as global::FarPoint.Win.Spread.Model.ISheetStyleModel);
														}
														else
														{
															bool flag13 = r.Name.Equals("FilterBar");
															if (flag13)
															{
																// Filter bar and conditional formatting models are
																// created with no injector.
																this.ColumnFilterBar = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(global::FarPoint.Win.Spread.FilterBar)) as global::FarPoint.Win.Spread.FilterBar);
															}
															else
															{
																bool flag14 = r.Name.Equals("conditionalFormattingModel");
																if (flag14)
																{
																	this.ConditionalFormattingModel = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(global::FarPoint.Win.Spread.IConditionalFormattingModel)) as global::FarPoint.Win.Spread.IConditionalFormattingModel);
																}
																else
																{
																	bool flag15 = r.Name.Equals("FilterBarHeaderStyle");
																	if (flag15)
																	{
																		// The style read is wrapped in a SheetNamedStyle
																		// owned by the sheet, keeping its name only if it
																		// came in as a NamedStyle. When nothing usable is
																		// read, the current filter bar header style is left
																		// as it was.
																		global::FarPoint.Win.Spread.StyleInfo styleInfo = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(global::FarPoint.Win.Spread.StyleInfo)) as global::FarPoint.Win.Spread.StyleInfo;
																		bool flag16 = styleInfo != null;
																		if (flag16)
																		{
																			this.FilterBarHeaderStyle2 = new global::SheetNamedStyle(this.owner, (styleInfo is global::FarPoint.Win.Spread.NamedStyle) ? (styleInfo as global::FarPoint.Win.Spread.NamedStyle).Name : null, styleInfo.Parent, styleInfo);
																		}
																	}
																	else
																	{
																		bool flag17 = r.Name.Equals("ColumnFooterStyleModel");
																		if (flag17)
																		{
																			// The column footer style model uses Single mode,
																			// matching the column footer data, axis and span
																			// models.
																			this.ColumnFooterStyleModel2 = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(global::FarPoint.Win.Spread.Model.ISheetStyleModel), typeof(ISerializeSupport), Assembly.GetExecutingAssembly(), null, new global::StyleModelInjector(this.owner.worksheet, global::SelectionMode2.Single)) as global::FarPoint.Win.Spread.Model.ISheetStyleModel);
																		}
																		else
																		{
																			bool flag18 = r.Name.Equals("RowAxisModel");
																			if (flag18)
																			{
																				// Data area row and column axes get a worksheet
																				// injector with no selection mode.
																				this.RowAxisModel2 = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(global::FarPoint.Win.Spread.Model.ISheetAxisModel), typeof(ISerializeSupport), Assembly.GetExecutingAssembly(), null, new global::WorksheetAxisDeserializeInjector(this.owner.worksheet)) as global::FarPoint.Win.Spread.Model.ISheetAxisModel);
																			}
																			else
																			{
																				bool flag19 = r.Name.Equals("ColumnAxisModel");
																				if (flag19)
																				{
																					this.ColumnAxisModel2 = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(global::FarPoint.Win.Spread.Model.ISheetAxisModel), typeof(ISerializeSupport), Assembly.GetExecutingAssembly(), null, new global::WorksheetAxisDeserializeInjector(this.owner.worksheet)) as global::FarPoint.Win.Spread.Model.ISheetAxisModel);
																				}
																				else
																				{
																					bool flag20 = r.Name.Equals("RowHeaderColumnAxisModel");
																					if (flag20)
																					{
																						// Header and footer axes get the same worksheet
																						// injector with Multiple, None or Single, following
																						// the header pattern above.
																						this.RowHeaderColumnAxisModel2 = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(global::FarPoint.Win.Spread.Model.ISheetAxisModel), typeof(ISerializeSupport), Assembly.GetExecutingAssembly(), null, new global::WorksheetAxisDeserializeInjector(this.owner.worksheet, global::SelectionMode2.Multiple)) as global::FarPoint.Win.Spread.Model.ISheetAxisModel);
																					}
																					else
																					{
																						bool flag21 = r.Name.Equals("ColumnHeaderRowAxisModel");
																						if (flag21)
																						{
																							this.ColumnHeaderRowAxisModel2 = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(global::FarPoint.Win.Spread.Model.ISheetAxisModel), typeof(ISerializeSupport), Assembly.GetExecutingAssembly(), null, new global::WorksheetAxisDeserializeInjector(this.owner.worksheet, global::SelectionMode2.None)) as global::FarPoint.Win.Spread.Model.ISheetAxisModel);
																						}
																						else
																						{
																							bool flag22 = r.Name.Equals("ColumnFooterRowAxisModel");
																							if (flag22)
																							{
																								this.ColumnFooterRowAxisModel2 = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(global::FarPoint.Win.Spread.Model.ISheetAxisModel), typeof(ISerializeSupport), Assembly.GetExecutingAssembly(), null, new global::WorksheetAxisDeserializeInjector(this.owner.worksheet, global::SelectionMode2.Single)) as global::FarPoint.Win.Spread.Model.ISheetAxisModel);
																							}
																							else
																							{
																								bool flag23 = r.Name.Equals("StyleModel");
																								if (flag23)
																								{
																									// The data area style model is bound to the
																									// worksheet with no selection mode.
																									this.StyleModel2 = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(global::FarPoint.Win.Spread.Model.ISheetStyleModel), typeof(ISerializeSupport), Assembly.GetExecutingAssembly(), null, new global::StyleModelInjector(this.owner.worksheet)) as global::FarPoint.Win.Spread.Model.ISheetStyleModel);
																								}
																								else
																								{
																									bool flag24 = r.Name.Equals("SelectionModel");
																									if (flag24)
																									{
																										// The selection model is read with no injector.
																										this.SelectionModel2 = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(global::FarPoint.Win.Spread.Model.ISheetSelectionModel)) as global::FarPoint.Win.Spread.Model.ISheetSelectionModel);
																									}
																									else
																									{
																										bool flag25 = r.Name.Equals("SpanModel");
																										if (flag25)
																										{
																											// The data area span model is bound to the
																											// worksheet; the header and footer span models below
																											// add their selection modes.
																											this.SpanModel2 = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(global::FarPoint.Win.Spread.Model.ISheetSpanModel), typeof(ISerializeSupport), Assembly.GetExecutingAssembly(), null, new global::SpanDeserializeInjector(this.owner.worksheet)) as global::FarPoint.Win.Spread.Model.ISheetSpanModel);
																										}
																										else
																										{
																											bool flag26 = r.Name.Equals("RowHeaderSpanModel");
																											if (flag26)
																											{
																												this.RowHeaderSpanModel2 = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(global::FarPoint.Win.Spread.Model.ISheetSpanModel), typeof(ISerializeSupport), Assembly.GetExecutingAssembly(), null, new global::SpanDeserializeInjector(this.owner.worksheet, global::SelectionMode2.Multiple)) as global::FarPoint.Win.Spread.Model.ISheetSpanModel);
																											}
																											else
																											{
																												bool flag27 = r.Name.Equals("ColumnHeaderSpanModel");
																												if (flag27)
																												{
																													this.ColumnHeaderSpanModel2 = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(global::FarPoint.Win.Spread.Model.ISheetSpanModel), typeof(ISerializeSupport), Assembly.GetExecutingAssembly(), null, new global::SpanDeserializeInjector(this.owner.worksheet, global::SelectionMode2.None)) as global::FarPoint.Win.Spread.Model.ISheetSpanModel);
																												}
																												else
																												{
																													bool flag28 = r.Name.Equals("ColumnFooterSpanModel");
																													if (flag28)
																													{
																														this.ColumnFooterSpanModel2 = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(global::FarPoint.Win.Spread.Model.ISheetSpanModel), typeof(ISerializeSupport), Assembly.GetExecutingAssembly(), null, new global::SpanDeserializeInjector(this.owner.worksheet, global::SelectionMode2.Single)) as global::FarPoint.Win.Spread.Model.ISheetSpanModel);
																													}
																													else
																													{
																														bool flag29 = r.Name.Equals("ColumnFooterSheetCornerStyle");
																														if (flag29)
																														{
																															// Same wrapping as for the filter bar header style;
																															// a null read leaves ColumnFooterSheetCornerStyle2
																															// unchanged.
																															global::FarPoint.Win.Spread.StyleInfo styleInfo2 = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(global::FarPoint.Win.Spread.StyleInfo)) as global::FarPoint.Win.Spread.StyleInfo;
																															bool flag30 = styleInfo2 != null;
																															if (flag30)
																															{
																																this.ColumnFooterSheetCornerStyle2 = new global::SheetNamedStyle(this.owner, (styleInfo2 is global::FarPoint.Win.Spread.NamedStyle) ? (styleInfo2 as global::FarPoint.Win.Spread.NamedStyle).Name : null, styleInfo2.Parent, styleInfo2);
																															}
																														}
																														else
																														{
																															bool flag31 = r.Name.Equals("SheetCornerStyle");
																															if (flag31)
																															{
																																// Reads the element Serialize fills from
																																// footerCellStyle and stores it in
																																// SheetCornerStyleInfo, wrapped in the same way.
																																global::FarPoint.Win.Spread.StyleInfo styleInfo3 = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(global::FarPoint.Win.Spread.StyleInfo)) as global::FarPoint.Win.Spread.StyleInfo;
																																bool flag32 = styleInfo3 != null;
																																if (flag32)
																																{
																																	this.SheetCornerStyleInfo = new global::SheetNamedStyle(this.owner, (styleInfo3 is global::FarPoint.Win.Spread.NamedStyle) ? (styleInfo3 as global::FarPoint.Win.Spread.NamedStyle).Name : null, styleInfo3.Parent, styleInfo3);
																																}
																															}
																															else
																															{
																																bool flag33 = r.Name.Equals("ViewportInfo");
																																if (flag33)
																																{
																																	// A fresh viewport info object reads its own content
																																	// from the reader, not through Serializer.
																																	this.ViewportInfo2 = new global::FarPoint.Win.Spread.SpreadViewportInfo();
																																	this.ViewportInfo2.Deserialize(r);
																																}
																																else
																																{
																																	bool flag34 = r.Name.Equals("NotesContainer");
																																	if (flag34)
																																	{
																																		this.NotesContainer2 = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(global::FarPoint.Win.Spread.DrawingSpace.SpreadNotesContainer)) as global::FarPoint.Win.Spread.DrawingSpace.SpreadNotesContainer);
																																	}
																																	else
																																	{
																																		bool flag35 = r.Name.Equals("SparklineContainer");
																																		if (flag35)
																																		{
																																			this.SparklineContainer2 = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(global::FarPoint.Win.Spread.ISparklineContainer)) as global::FarPoint.Win.Spread.ISparklineContainer);
																																		}
																																		else
																																		{
																																			bool flag36 = r.Name.Equals("RangeGroupModel");
																																			if (flag36)
																																			{
																																				// A worksheet-backed range group model is rebound to
																																				// the owner's worksheet right after it is read, with
																																				// false passed to ChangeWorksheet.
																																				this.RangeGroups = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(global::FarPoint.Win.Spread.IRangeGroupModel)) as global::FarPoint.Win.Spread.IRangeGroupModel);
																																				bool flag37 = this.RangeGroups is WorkSheetRangeGroupModel;
																																				if (flag37)
																																				{
																																					(this.RangeGroups as WorkSheetRangeGroupModel).ChangeWorksheet(this.owner.worksheet, false);
																																				}
																																			}
																																			else
																																			{
																																				// Unknown elements are skipped with all their
																																				// children, which leaves the reader on the next node
																																				// without Read being called.
																																				r.Skip();
																																			}
																																		}
																																	}
																																}
																															}
																														}
																													}
																												}
																											}
																										}
																									}
																								}
																							}
																						}
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
				// From here on, models the XML did not supply get defaults. Worksheet-backed
				// defaults are used only when the main data model is a WorksheetDataModel.
				bool flag38 = this.MainDataModel is global::FarPoint.Win.Spread.Model.WorksheetDataModel;
				// Range groups default to a worksheet-backed model when the main data model is
				// worksheet-based, and to DefaultRangeGroupModel otherwise.
				bool flag39 = this.RangeGroups == null;
				if (flag39)
				{
					if (flag38)
					{
						this.RangeGroups = new WorkSheetRangeGroupModel(this.owner.worksheet);
					}
					else
					{
						this.RangeGroups = new DefaultRangeGroupModel();
					}
				}
				// Missing corner models default to a single cell: 1 by 1 data and style, and an
				// empty span model.
				bool flag40 = this.SheetCornerDataModel2 == null;
				if (flag40)
				{
					this.SheetCornerDataModel2 = new global::FarPoint.Win.Spread.Model.DefaultSheetDataModel(1, 1);
				}
				bool flag41 = this.SheetCornerStyleModel2 == null;
				if (flag41)
				{
					this.SheetCornerStyleModel2 = new global::FarPoint.Win.Spread.Model.DefaultSheetStyleModel(1, 1, null, null);
				}
				bool flag42 = this.SheetCornerSpanModel2 == null;
				if (flag42)
				{
					this.SheetCornerSpanModel2 = new global::FarPoint.Win.Spread.Model.DefaultSheetSpanModel();
				}
				// The footer aggregation below works on the model under a grouping layer, so an
				// IGroupSupport main model is unwrapped to its TargetModel.
				global::FarPoint.Win.Spread.Model.ISheetDataModel sheetDataModel = this.MainDataModel;
				bool flag43 = this.MainDataModel is global::FarPoint.Win.Spread.Model.IGroupSupport;
				if (flag43)
				{
					sheetDataModel = (this.MainDataModel as global::FarPoint.Win.Spread.Model.IGroupSupport).TargetModel;
				}
				// A worksheet data model with saveVersion at least 6 gets a footer sized from the
				// owner's footer row count and the worksheet's column count. Anything else, for
				// example version 5 or a missing attribute (-1), gets an AggregationDataModel over
				// the unwrapped main model, with ColumnFooter as its holder.
				bool flag44 = this.ColumnFooterDataModel2 == null;
				if (flag44)
				{
					bool flag45 = flag38 && num >= 6;
					if (flag45)
					{
						this.ColumnFooterDataModel2 = new global::FarPoint.Win.Spread.Model.SubDefaultSheetDataModel(this.owner.ColumnFooterRowCount, this.owner.worksheet.ColumnCount, this.owner.worksheet, global::SelectionMode2.Single);
					}
					else
					{
						this.ColumnFooterDataModel2 = new global::FarPoint.Win.Spread.Model.AggregationDataModel(sheetDataModel);
						(this.ColumnFooterDataModel2 as global::FarPoint.Win.Spread.Model.AggregationDataModel).Holder = this.SheetView.ColumnFooter;
					}
				}
				// The footer row axis follows the same version rule: a worksheet axis sized by the
				// owner's footer row count, or else a one-row vertical axis whose parent is a new
				// ColumnFooterRowAxisParent.
				bool flag46 = this.ColumnFooterRowAxisModel2 == null;
				if (flag46)
				{
					bool flag47 = flag38 && num >= 6;
					if (flag47)
					{
						this.ColumnFooterRowAxisModel2 = new global::FarPoint.Win.Spread.Model.SubWorksheetAxisModel(this.owner.ColumnFooterRowCount, null, this.owner.worksheet, global::SelectionMode2.Single);
					}
					else
					{
						this.ColumnFooterRowAxisModel2 = new global::FarPoint.Win.Spread.Model.DefaultSheetAxisModel(1, global::FarPoint.Win.Spread.Model.SheetAxisOrientation.Vertical, new global::FarPoint.Win.Spread.SheetView.ColumnFooterRowAxisParent());
					}
				}
				// On the newer path the span model receives the worksheet's p_c cast with as, so
				// the model gets null if p_c is not a Worksheet.
				bool flag48 = this.ColumnFooterSpanModel2 == null;
				if (flag48)
				{
					bool flag49 = flag38 && num >= 6;
					if (flag49)
					{
						object worksheet = this.owner.worksheet.p_c;
						this.ColumnFooterSpanModel2 = new global::FarPoint.Win.Spread.Model.DefaultSheetSpanModel(worksheet as global::GrapeCity.Spreadsheet.Worksheet);
					}
					else
					{
						this.ColumnFooterSpanModel2 = new global::FarPoint.Win.Spread.Model.DefaultSheetSpanModel();
					}
				}
				// The older path sizes the style model from ColumnFooterDataModel2's row and
				// column counts, which the earlier footer data default guarantees is set, so that
				// default must run first.
				bool flag50 = this.ColumnFooterStyleModel2 == null;
				if (flag50)
				{
					bool flag51 = flag38 && num >= 6;
					if (flag51)
					{
						this.ColumnFooterStyleModel2 = new global::FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel(this.owner.worksheet, global::SelectionMode2.Single);
					}
					else
					{
						this.ColumnFooterStyleModel2 = new global::FarPoint.Win.Spread.Model.DefaultSheetStyleModel(this.ColumnFooterDataModel2.RowCount, this.ColumnFooterDataModel2.ColumnCount, new global::FarPoint.Win.Spread.SheetView.ColumnFooterStyleParent(), null);
					}
				}
				// Conditional formatting defaults to a new model for the owner when the XML held
				// none.
				bool flag52 = this.ConditionalFormattingModel == null;
				if (flag52)
				{
					this.ConditionalFormattingModel = new global::FarPoint.Win.Spread.ConditionalFormattingModel(this.owner);
				}
				// Always returns true.
				return true;
			}
		}
	}
}
