using System;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization.Formatters;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using WForm = System.Windows.Forms;
using DForm = System.Drawing;
namespace FarPoint.Win.Spread
{
	public partial class RalraNo : Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, IInternalCommunication, ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing, FarPoint.Win.Spread.DrawingSpace.IHostChildControls, IWindowlessChildSupport, FarPoint.Win.Touch.IManipulationEvents, FarPoint.Win.Touch.ITouchEvents, ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor
	{
		#region ISerializeStyles Members

		/// <summary>
		/// Restores table styles, named styles and per-sheet styles. The flag b is false when a
		/// nested deserializer has already moved the reader past the node it consumed, so the loop
		/// must not call Read again or it would skip a node.
		/// </summary>
		bool ISerializeStyles.Deserialize(XmlNodeReader reader)
		{
			bool b = true;
			bool sheets = false;
			int index;
			int len = Sheets.Count;
			// Detach the change handler while the collection is replaced, so the load does not
			// raise table-style change notifications. It is reattached at the end on whichever
			// collection survives.
			if (tableStyles != null)
			{
				tableStyles.CollectionChanged -= new TableStyleCollectionChangedEventHandler(OnTableStylesChanged);
				tableStyles = null;
			}
			while (true)
			{
				if (b)
				{
					if (!reader.Read())
						break;
				}
				else
				{
					b = true;
				}
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.Name.Equals("TableStyleCollection"))
						{
							// Assigning through the property and then using the field relies on
							// the setter storing the new collection in tableStyles.
							TableStyleCollection = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(TableStyleCollection), typeof(ISerializeSupport), Assembly.GetCallingAssembly(), null, new TableStyleCollection.TableStyleInjector(Workbook)) as TableStyleCollection;
							tableStyles.AttachWorkbook(Workbook);
							b = false;
						}
						else if (reader.Name.Equals("NamedStyles"))
						{
							NamedStyles = (NamedStyleCollection)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(NamedStyleCollection), typeof(ISerializeSupport), Assembly.GetCallingAssembly(), null, new NamedStyleCollection.NamedStyleCollectionInjector(Workbook));
							b = false;
						}
						else if (reader.Name.Equals("Sheets"))
                        {
                            sheets = true;
						}
						else if (sheets)
						{
							if (reader.Name.Equals("Sheet"))
							{
								if (reader.MoveToAttribute("index"))
								{
									index = XmlConvert.ToInt32(reader.Value);
									// Indexes outside the sheets that already exist are ignored
									// and never add sheets here. Only the data section grows the
									// sheet collection.
									if (0 > index || index >= len)
										continue;
									ISerializeStyles ss = Sheets[index];
									if (reader.MoveToAttribute("saveVersion"))
									    ((SheetView)ss).serializedVersion = XmlConvert.ToInt32(reader.Value);
									ss.Deserialize(Serializer.ExtractNode(reader));	
									b = false;
								}
								else
									return false;
							}
						}
						break;
					case XmlNodeType.EndElement:
						if (sheets && reader.Name.Equals("Sheets"))
                        {
                            sheets = false;
						}
						break;
				}
			}
			// The collection is never left null, even when the XML has no TableStyleCollection
			// element.
			if (tableStyles == null)
				TableStyleCollection = new TableStyleCollection(Workbook);
            
			tableStyles.CollectionChanged += new TableStyleCollectionChangedEventHandler(OnTableStylesChanged);
			return true;
		}
		#endregion
		#region ISerializeData Members
		/// <summary>
		/// Restores cell data per sheet. Cross-sheet references stay off during the load and are
		/// restored in the finally block, using the value read from the XML if one was present.
		/// </summary>
		bool ISerializeData.Deserialize(XmlNodeReader reader)
		{
			bool b = true;
			ISerializeData s;
			int index;
			int len = Sheets.Count;
			bool sheets = false;
			// The variable starts with the clear-on-load setting. When that setting is true,
			// custom names are cleared once through sheet 0. Otherwise they are cleared sheet by
			// sheet as each sheet is read.
			bool crossSheetReference = clearCustomNamesOnLoad;
            
			if (crossSheetReference && len > 0)
				Sheets[0].ClearCustomNames();
			EnableCrossSheetReference = false;
			try
			{
				bool crossRef = false;
				while (true)
				{
					if (b)
					{
						if (!reader.Read())
							break;
					}
					else
					{
						b = true;
					}
					switch (reader.NodeType)
					{
						case XmlNodeType.Element:
							if (reader.Name.Equals("Sheets"))
							{
								sheets = true;
							}
							else if (reader.Name.Equals("EnableCrossSheetReference"))
							{
								crossRef = true;
							}
							else if (sheets)
							{
								if (reader.Name.Equals("Sheet"))
								{
									if (reader.MoveToAttribute("index"))
									{
										index = XmlConvert.ToInt32(reader.Value);
										// Unlike the other sections, this one accepts index ==
										// Count and grows the collection by one sheet. For
										// example, with 3 sheets, index 3 makes 4 sheets, while
										// index 5 is skipped.
										if (0 > index || index > Sheets.Count)
											continue;
										if (index >= Sheets.Count)
											Sheets.Count =index + 1;
										s = Sheets[index];
										((SheetView)s).isDeserializingSection = isEmptyDocument;
										if (!crossSheetReference)
											((SheetView)s).ClearCustomNames();
										if (reader.MoveToAttribute("saveVersion"))
										    ((SheetView)s).serializedVersion = XmlConvert.ToInt32(reader.Value);
										s.Deserialize(Serializer.ExtractNode(reader));	
										((SheetView)s).isDeserializingSection = false;
										b = false;
									}
									else
										return false;
								}
							}
							break;
						case XmlNodeType.Text:
							if (crossRef)
							{
								// The element text is parsed with Boolean.Parse, so anything other
								// than true or false throws. The finally block still restores the
								// setting.
								crossSheetReference = Boolean.Parse(reader.Value);
							}
							break;
						case XmlNodeType.EndElement:
							if (sheets && reader.Name.Equals("Sheets"))
							{
								sheets = false;
							}
							else
							{
								if (crossRef)
								{
									if (reader.Name.Equals("EnableCrossSheetReference"))
									{
										crossRef = false;
									}
								}
							}
							break;
					}
				}
			}
			finally
			{
				EnableCrossSheetReference = crossSheetReference;
			}
			return true;
		}
		#endregion
		#region private ISerializeData
		internal void InitializeSheets()
		{
			foreach (SheetView sv in Sheets)
				sv.LoadValidationsAfterImport();
		}

		/// <summary>
		/// The formula engine context is entered for each sheet before its model is attached, and
		/// exited after. Clearing the field first and then assigning through the property makes the
		/// setter treat the model as newly assigned.
		/// </summary>
		internal void LoadConditionalFormatting()
		{
			GrapeCity.CalcEngine.FormulaEngine cp = ((GrapeCity.Spreadsheet.WorkbookBase)Workbook).FormulaEngine;
			foreach (SheetView sv in Sheets)
			{
				cp.EnterContext(sv.Worksheet, 0, 0, false);
				SheetConditionalFormattingModel x = sv.conditionalFormattingModel as SheetConditionalFormattingModel;
				if (x == null)
				{
					IConditionalFormattingModel m = sv.conditionalFormattingModel;
					if (m != null)
					{
						sv.conditionalFormattingModel = null;
						sv.ConditionalFormatting = m;
					}
				}
				else
				{
					x.AttachView(sv, true, false);
					sv.conditionalFormattingModel = null;
					sv.ConditionalFormatting = x;
				}
				cp.ExitContext();
			}
		}

		internal void LoadCustomFilters()
		{
			foreach (SheetView sv in Sheets)
			{
				if (sv.ChartList != null && sv.ChartList.Count > 0)
					sv.UpdateChartProperties();
			}
		}
		#region SortFormula handling
        internal void LoadSheetLayouts()
		{
			foreach (SheetView sv in this.Sheets)
				sv.RefreshDataModel();
		}

        /// <summary>
        /// The engine's reference style is switched only while the stored expressions are loaded,
        /// and the previous style is always restored, even on an exception.
        /// </summary>
        internal void LoadFormulasInStyle(GrapeCity.Spreadsheet.ReferenceStyle referenceStyle)
		{
            GrapeCity.Spreadsheet.ReferenceStyle rs = ((GrapeCity.Spreadsheet.WorkbookBase)Workbook).WorkbookSet.CalculationEngine.ReferenceStyle;
            try
            {
                ((GrapeCity.Spreadsheet.WorkbookBase)Workbook).WorkbookSet.CalculationEngine.ReferenceStyle = referenceStyle;

                foreach (SheetView sv in this.Sheets)
                    sv.LoadExpressionECF();
            }
            finally
            {
                ((GrapeCity.Spreadsheet.WorkbookBase)Workbook).WorkbookSet.CalculationEngine.ReferenceStyle = rs;
            }
		}
		#endregion
		
		/// <summary>
		/// Skipped while deserializing. Drawing containers are refreshed once loading completes.
		/// </summary>
		internal void RebuildSheetCaches()
		{
            if (this.isDeserializing) return;
			foreach (SheetView sv in this.Sheets)
				sv.RefreshDrawingContainer();
		}


		/// <summary>
		/// Update the formulas of Cells in all SheetViews and take the new results.
		/// </summary>
		/// <param name="recalculate">Set to True if the control should recalculate formula results</param>
		public void LoadFormulas(bool recalculate)
		{


			int c = this.Sheets.Count;
			// With no sheets, the workbook-level step after the loop is skipped too.
			if (c > 0)
			{
				// don't load chart sheets
				foreach (SheetView sheet in this.Sheets)
					if (!sheet.IsChartsheet) sheet.LoadFormulasCore(recalculate, false);

				this.GetRootWorkbook().ResetAllLayouts(false);
			}

		}
		#endregion
		#region ISerializeDrawing Members

		bool ISerializeDrawing.Serialize(System.Xml.XmlTextWriter writer)
		{
			int i;
			int count = Sheets.Count;
			writer.WriteStartElement("Sheets");
			for (i = 0; i < count; i++)
			{
				SheetView sheet = Sheets[i];
				writer.WriteStartElement("Sheet");
				writer.WriteAttributeString("index", i.ToString(CultureInfo.InvariantCulture));
				// Every sheet is written with the same saveVersion. The deserializers copy it back
				// onto each sheet before reading that sheet's content.
				writer.WriteAttributeString("saveVersion", 20.ToString());

				Serializer.SerializeDrawing( sheet, null, writer);

				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			return true;
		}

		/// <summary>
		/// Each sheet's extracted subtree is advanced to its first node before it is handed to the
		/// sheet, so the sheet starts at its own element rather than at the Sheet wrapper.
		/// </summary>
		bool ISerializeDrawing.Deserialize(XmlNodeReader reader)
		{
			bool b = true;
			bool sheets = false;
			int index;
			int len = Sheets.Count;
			while (true)
			{
				if (b)
				{
					if (!reader.Read())
						break;
				}
				else
				{
					b = true;
				}
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.Name.Equals("Sheets"))
						{
							sheets = true;
						}
						else if (sheets)
						{
							if (reader.Name.Equals("Sheet"))
							{
								if (reader.MoveToAttribute("index"))
								{
									index = XmlConvert.ToInt32(reader.Value);
									if (0 > index || index >= len)
										continue;
									ISerializeDrawing ss = Sheets[index];
									if (reader.MoveToAttribute("saveVersion"))
									    ((SheetView)ss).serializedVersion = XmlConvert.ToInt32(reader.Value);
									XmlNodeReader rr = Serializer.ExtractNode(reader);
									rr.Read();
									ss.Deserialize(rr);
									b = false;
								}
								else
									return false;
							}
						}
						break;
					case XmlNodeType.EndElement:
						if (sheets && reader.Name.Equals("Sheets"))
						{
							sheets = false;
						}
						break;
				}
			}
			return true;
		}

		#endregion
		#region ISerializePresentation Members

		/// <summary>
		/// Restores font, skin and per-sheet view settings. Any current skin is detached and
		/// cleared first, so a document without skin elements falls back to the default skin at the
		/// end.
		/// </summary>
		bool ISerializePresentation.Deserialize(XmlNodeReader reader)
		{
			bool b = true;
			bool sheets = false;
			int index;
			int len = Sheets.Count;
            SkinOverride = null;
            if (spreadView.skin != null)
                spreadView.skin.RemoveView(spreadView);
            spreadView.skin = null;			SheetView currentSheet;
			SpreadViewportInfo viewportInfo;
			XmlNodeReader r;
            bool noSkin = false;
			while (true)
			{
				if (b)
				{
					if (!reader.Read())
						break;
				}
				else
				{
					b = true;
				}
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.Name.Equals("Font"))
						{
							// An empty Font element resets the font to null.
							if (reader.IsEmptyElement)
								Font = null;
							else
							{
								Font = Serializer.DeserializeFont(Serializer.ExtractNode(reader));
								b = false;
							}
                        }
                        else if (reader.Name.Equals("NoSkin"))
                        {
                            noSkin = true;
                        }
                        else if (reader.Name.Equals("SpreadSkin"))
                        {
                            SkinOverride = (SpreadSkin)Serializer.CreateObjectInstanceAndDeserialize( reader, typeof(SpreadSkin));
                            b = false;
                        }
                        else if (reader.Name.Equals("DefaultSkin"))
						{
                            // Reads the text child that holds the skin name, then reads again to
                            // move past it.
                            reader.Read();
                            defaultSkin = DefaultSpreadSkins.Find(reader.Value);
                            reader.Read();
                        }
						else if (reader.Name.Equals("Sheets"))
						{
							sheets = true;
						}
						else if (sheets)
						{
							if (reader.Name.Equals("Sheet"))
							{
								if (reader.MoveToAttribute("index"))
								{
									index = XmlConvert.ToInt32(reader.Value);
									if (0 > index || index >= len)
										continue;
									currentSheet = Sheets[index];
									if (reader.MoveToAttribute("saveVersion"))
									    currentSheet.serializedVersion = XmlConvert.ToInt32(reader.Value);
									r = Serializer.ExtractNode(reader);
									r.Read();
									// ViewportInfo is recognized only as the first child of Sheet.
									// If it appears later, it is passed to the sheet's own
									// deserializer instead.
									if (r.NodeType == XmlNodeType.Element && r.Name.Equals("ViewportInfo"))
									{
										viewportInfo = new SpreadViewportInfo();
										viewportInfo.Deserialize(r);
										currentSheet.ViewportInfo = viewportInfo;
										r.Read();
									}
									((ISerializePresentation)currentSheet).Deserialize(r);
									b = false;
								}
								else
									return false;
							}
						}
						break;
					case XmlNodeType.EndElement:
						if (sheets && reader.Name.Equals("Sheets"))
						{
							sheets = false;
						}
						break;
				}
			}

            // A NoSkin element suppresses the default skin. A deserialized SpreadSkin is kept in
            // SkinOverride and applied later in EndInit.
            if (SkinOverride == null && !noSkin)
            {
                Skin = DefaultSpreadSkins.Default;
            }
			return true;
		}

		#endregion
		#region property overrides

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false)]
		public override Cursor Cursor
		{
			get { return base.Cursor; }
			set { base.Cursor = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false)]
		public override string Text
		{
			// Text always reads as null, and assignments are ignored.
			get { return null; }
			set { }
		}

		internal bool ShouldSerializeFont()
		{
			return spreadFont != null;
		}

		[FpDescription("RalraNo.Font")]
		
#pragma warning disable 109
		public override Font Font
		{
			get { return base.Font; }
			// The font is also kept in spreadFont, which is what makes ShouldSerializeFont return
			// true after an explicit assignment.
			set 
			{
				// remember to use localized default font on subsequent designer sessions
				base.Font = spreadFont = value;
				// apply this font to the workbook's default base style
				if ((legacyBehaviors & LegacyBehaviors.Style) != 0)
					GrapeCity.Spreadsheet.Win.SCStyleExtensions.SetDefaultSpreadFont(Workbook, value);
				spreadView.InvalidateSheetLayout();
			}
		}

		internal void SetFontSilently(Font font)
		{
			// Same storage as the Font setter, but without the workbook style update or the layout
			// invalidation.
			base.Font = spreadFont = font;
		}

		/// <summary>
		/// Gets the sheet at the specified index.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public SheetView GetSheet(int index)
		{
			return Sheets[index];
		}

		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false)]
		public override Color ForeColor {
			// ForeColor always reads as Color.Empty, and its changed event accepts no handlers.
			get { return Color.Empty; }
			set {}
		}
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        new public event EventHandler ForeColorChanged {
            add {}
            remove {}
        }
		[Bindable(false), Browsable(false), FpDescription("RalraNo.Tag")]
 		   new public object Tag
		{
			get { return base.Tag; }
			set { base.Tag = value; }
		}
#pragma warning restore 109
		#endregion
		#region public properties

		#region scrolling
		/// <summary>
		/// Gets or sets the height (in pixels) of the horizontal scroll bar in a Spread sheet.
		/// </summary>
		/// <value>The height of the horizontal scroll bar in a Spread sheet. The height cannot be set to a value of less than 0.</value>
		/// <remarks>
		/// If this property is set to 0 or negative, the horizontal scroll bar is not displayed.
		/// </remarks>
		[FpDescription("RalraNo.HorizontalScrollBarHeight"), System.ComponentModel.Category("Layout"), System.ComponentModel.DefaultValue(-1)]
		public int HorizontalScrollBarHeight
		{
			get { return spreadView.HorizontalScrollBarHeight;}
			set { spreadView.HorizontalScrollBarHeight = value;}
		}

		/// <summary>
		/// Gets or sets the amount by which a scroll box position changes when you click on the down or right scroll arrows.
		/// </summary>
		/// <value>
		/// The amount by which a scroll box position changes when you click on the down or right scroll arrows.  Must be greater
		/// than 0.
		/// </value>
		/// <remarks>
		/// The SmallChange property value represents the number of rows or columns to scroll when you click on the down or right
		/// scroll arrows in the scroll bar.  This property is only used when you are displaying one scroll bar.  If both scroll
		/// bars are displayed, this property is disabled.  
		/// </remarks>
		[FpDescription("RalraNo.HorizontalScrollBarSmallChange"), System.ComponentModel.Category("Layout"), System.ComponentModel.DefaultValue(1)]
		public int HorizontalScrollBarSmallChange
		{
			get{ return spreadView.HorizontalScrollBarSmallChange; }
			set { spreadView.HorizontalScrollBarSmallChange = value; }
		}

		/// <summary>
		/// Gets or sets the amount by which a scroll box position changes
		/// when you click on the down or up scroll arrows.
		/// </summary>
		/// <value> The amount by which a scroll box position changes when you 
		/// click on the down or right scroll arrows. Must be greater than 0.
		/// </value>
		/// <remarks>
		/// The FarPoint.Win.Spread.VerticalScrollBarSmallChanges value 
		/// represents the number of rows or columns to scroll when you 
		/// click on the down or right scroll arrows in the scroll bar. 
		/// This property is only used when you are displaying one scroll 
		/// bar.  If both scroll bars are displayed, this property is disabled.  
		/// </remarks>
		[FpDescription("RalraNo.VerticalScrollBarSmallChange"), System.ComponentModel.Category("Layout"), System.ComponentModel.DefaultValue(1)]
		public int VerticalScrollBarSmallChange
		{
			get { return spreadView.VerticalScrollBarSmallChange; }
			set { spreadView.VerticalScrollBarSmallChange = value; }
		}

		/// <summary>
		/// Gets or sets the width (in pixels) of the vertical scroll bar in a Spread sheet.
		/// </summary>
		/// <value>The width of the vertical scroll bar in a Spread sheet. The width cannot be set to a value of less than 0.</value>
		/// <remarks>
		/// If this property is set to 0 or negative, the vertical scroll bar is not displayed.
		/// </remarks>
		[FpDescription("RalraNo.VerticalScrollBarWidth"), System.ComponentModel.Category("Layout"), System.ComponentModel.DefaultValue(-1)]
		public int VerticalScrollBarWidth
		{
			get { return spreadView.VerticalScrollBarWidth; }
			set { spreadView.VerticalScrollBarWidth = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control allows the user to zoom to different levels.
		/// </summary>
		/// <value>
		/// true if the user can zoom the control using the SpreadView context menu and the mouse wheel; otherwise, false.
		/// </value>
		/// <remarks>
		/// If this property is set to false, the user can only zoom using the ActiveSheet.ZoomFactor property.
		/// </remarks>
		[FpDescription("RalraNo.AllowUserZoom"), System.ComponentModel.Category("Behavior"), System.ComponentModel.DefaultValue(true)]
		public bool AllowUserZoom
		{
			get { return spreadView.AllowUserZoom; }
			set { spreadView.AllowUserZoom = value; }
		}
		#endregion
		#endregion
		#region ISupportInitialize
		void ISupportInitialize.BeginInit() 
		{
			// Layout stays suspended until the end of EndInit.
			initializing = true;
			SuspendLayout();
		}

		void ApplyLayoutToSheets()
		{
			foreach (SheetView sv in this.Sheets)
			{
				if (!sv.IsChartsheet)
					sv.RestoreTableStyles();
			}
		}

		/// <summary>
		/// Finishes setup after designer initialization. The order matters: the sheets are
		/// registered and laid out first, then formulas load, then validations, conditional
		/// formats, layouts, style formulas and charts, and the skin is applied last.
		/// </summary>
		void ISupportInitialize.EndInit()
		{
			if (DesignMode)
			{
				// in Initialize, the Worksheets were created with SheetName property only
				// here Site is set, and SheetName is reset but all remaining properties are defaulted.
				int iCount = Sheets.Count;
				if (iCount > 0)
				{
					for (int i = 0; i < iCount; i++)
					{
						var sv = Sheets[i] ;
						// Only sheets that have not yet been sited are registered. Sheets that
						// already have a site are left as they are.
						if (sv.Site == null)
						{
							Sheets.RegisterSheetComponent(sv, i);
							sv.ApplyDataSourceName();
							if (sv.DrawingContainer != null)
							{
								sv.DrawingContainer.EnsureChartNames();
							}
						}
					}
				};
			}
			// Table styles are restored only when BeginInit ran first.
			if (initializing)
                ApplyLayoutToSheets();
			initializing = false;
		    Sheets.ValidateAllSheetNames();
            // set up the SheetView with the correct number of frozen/etc rows
			foreach (SheetView sheetView in Sheets)
			{
				sheetView.LayoutAllColumns();
				sheetView.ApplyDefaultStyles();
                if (sheetView.Models.ViewportInfo2 != null)
                    sheetView.ViewportInfo = sheetView.Models.ViewportInfo2;
                // Assigning each frozen count to itself reapplies it now that the columns and the
                // viewport are set up.
                if (sheetView.FrozenColumnCount > 0)
                    sheetView.FrozenColumnCount = sheetView.FrozenColumnCount;
                if (sheetView.FrozenRowCount > 0)
                    sheetView.FrozenRowCount = sheetView.FrozenRowCount;

                if (this.ActiveSheet != null && sheetView.SheetName == this.ActiveSheet.SheetName)
                    sheetView.ControlContainer.SetChildrenVisible(true);
                else
                    sheetView.ControlContainer.SetChildrenVisible(false);

                // pushing formulas directly from designer will update graphs but does not set isupdatingformula on that sheetview
                // so the drawing (ie graph) will reset its formula
                bool temp = sheetView.IsLoading;
                // The previous value and the reference style are put back in the finally block, so
                // a failing formula reload does not leave the sheet altered.
                sheetView.IsLoading = true;
                var rr = sheetView.ReferenceStyle;
                try
                {
                    if (DesignMode)
                        // code gen assumes ref=R1C1
                        sheetView.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
                    sheetView.ReloadFormulas();
                    sheetView.RefreshSelectionModel();
                }
                finally
                {
                    sheetView.IsLoading = temp;
                    sheetView.ReferenceStyle = rr;
                }
			}
            var engine = ((GrapeCity.Spreadsheet.WorkbookBase)Workbook).FormulaEngine;
		    // Formulas from designer code are parsed with the invariant culture, so decimal and
		    // list separators do not depend on the machine's culture. The engine's default culture
		    // is restored even if loading throws.
		    GrapeCity.CalcEngine.FormulaEngine.SetExplicitCulture(System.Globalization.CultureInfo.InvariantCulture);
		    try
		    {
                if (((GrapeCity.Spreadsheet.Workbook)workbook).Name != Name)
					((GrapeCity.Spreadsheet.Workbook)workbook).Name = Name;
				LoadFormulas(true);

				InitializeSheets();
                LoadConditionalFormatting();

                LoadSheetLayouts();
                // The formulas stored in styles are loaded in R1C1 form. LoadFormulasInStyle then
                // restores the engine's previous reference style.
                LoadFormulasInStyle(GrapeCity.Spreadsheet.ReferenceStyle.R1C1);
                
				LoadCustomFilters();
		    }
            finally
            {
                GrapeCity.CalcEngine.FormulaEngine.RestoreDefaultCulture();
            }


            // update for each sheet
            foreach (SheetView sv in this.Sheets)
                spreadView.OnSheetViewPropertyChanged(sv, new SheetViewPropertyChangeEventArgs(String.Empty));

			// The visual styles of the control and of every sheet are saved before the skin is
			// applied and put back afterwards, so the skin does not override them. Slot 0 holds
			// the control's styles; slot i+1 holds sheet i. For example, 2 sheets give an array of
			// 3. The override is cleared so it is applied only once.
			if (SkinOverride != null)
			{
				int count = SheetCount;
				VisualStyles[] visualStyles = new VisualStyles[count + 1];
				visualStyles[0] = VisualStyles;
				for (int i = 0; i < count; i++)
				{
					visualStyles[i + 1] = Sheets[i].VisualStyles;
				}
				SkinOverride.Apply(this);
				VisualStyles = visualStyles[0];
				for (int i = 0; i < count; i++)
				{
					Sheets[i].VisualStyles = visualStyles[i + 1];
				}
				SkinOverride = null;
			}
			this.ResumeLayout();
            SheetView activeSheet = this.ActiveSheet;
            if (activeSheet != null && activeSheet.DrawingContainer != null) activeSheet.DrawingContainer.UpdateTrailingFrozenShapes(false);

            foreach (SheetView sv in Sheets)
                sv.UpdateAllNoteVisibility();

        }

		#endregion

		#region events

		/// <summary>
		/// Occurs when a sorting operation has completed.
		/// </summary>
		[FpDescription("RalraNo.Sorted")]
		 public event SortedEventHandler Sorted
		{
			// Lock-free add: the handler list is rebuilt and swapped in only if no other thread
			// changed it in the meantime. Otherwise the loop retries with the newer list. The
			// other sort events follow the same pattern.
			add
			{
				SortedEventHandler h;
				SortedEventHandler h2 = this.sortedHandler;
				do
				{
					h = h2;
					SortedEventHandler h3 = (SortedEventHandler) Delegate.Combine(h, value);
					h2 = Interlocked.CompareExchange(ref this.sortedHandler, h3, h);
				}
				while (h2 != h);
			}
			remove
			{
				SortedEventHandler h;
				SortedEventHandler h2 = this.sortedHandler;
				do
				{
					h = h2;
					SortedEventHandler h3 = (SortedEventHandler) Delegate.Remove(h, value);
					h2 = Interlocked.CompareExchange(ref this.sortedHandler, h3, h);
				}
				while (h2 != h);
			}
		}

		/// <include file='include/RalraNo.xml' path='class[@name="RalraNo"]/OnSorted/*'/>
        protected virtual void OnSorted(SortedEventArgs e)
 		{
			if (this.sortedHandler != null)
			{
				this.sortedHandler(this, e);
			}
		}

		/// <summary>
		/// Builds one SortArgs per SortInfo. Plain SortInfo entries use the Values, None and Empty
		/// defaults. A null entry leaves a null slot in the array, and a null array throws.
		/// </summary>
		internal void RaiseSorted(SheetView sheet, int row, int column, int rowCount, int columnCount, SortInfo[] sortInfo, SortingMode sortingMode, bool byRows)
		{
			SortArgs [] sa = new SortArgs[sortInfo.Length];
			for (int i = 0; i < sortInfo.Length; i++)
			{
				SortInfo si = sortInfo[i];
				SortBy sb = SortBy.Values;
				ConditionalFormattingIcon ie = ConditionalFormattingIcon.None ;
				Color cl = Color.Empty;
				if (si is ComplexSortInfo)
				{
					ComplexSortInfo ci = (ComplexSortInfo)si;
					sb = ci.SortBy;
					ie = ci.Icon;
					cl = ci.Color;
				}

				if (si != null)
					sa[i] = new SortArgs(si.Index, sb, si.Ascending, ie, cl);
			}
			SortedEventArgs arg = new SortedEventArgs(sheet, row, column, rowCount, columnCount, sa, sortingMode, byRows);
			OnSorted(arg);
			// updating correct cell keeps formula textbox from being generally unusable after sort
			if (this.ActiveSheet == sheet && !this.spreadView.IsFormulaHolding && this.spreadView.FormulaTextBox != null)
				this.spreadView.SyncFormulaTextBox(sheet.GetModelRowFromViewRow(sheet.ActiveRowIndex), sheet.GetModelColumnFromViewColumn(sheet.ActiveColumnIndex), true);

		}

		/// <summary>
		/// Occurs when sorting.
		/// </summary>
		[FpDescription("RalraNo.Sorting")]
		 public event SortingEventHandler Sorting
		{
			add
			{
				SortingEventHandler event2;
				SortingEventHandler event3 = this.sortingHandler;
				do
				{
					event2 = event3;
					SortingEventHandler handler3 = (SortingEventHandler) Delegate.Combine(event2, value);
					event3 = Interlocked.CompareExchange(ref this.sortingHandler, handler3, event2);
				}
				while (event3 != event2);
			}
			remove
			{
				SortingEventHandler event2;
				SortingEventHandler event3 = this.sortingHandler;
				do
				{
					event2 = event3;
					SortingEventHandler handler3 = (SortingEventHandler) Delegate.Remove(event2, value);
					event3 = Interlocked.CompareExchange(ref this.sortingHandler, handler3, event2);
				}
				while (event3 != event2);
			}
		}

		/// <include file='include/RalraNo.xml' path='class[@name="RalraNo"]/OnSorting/*'/>
        protected virtual void OnSorting(SortingEventArgs e)
		{
			if (this.sortingHandler != null)
			{
				this.sortingHandler(this, e);
			}
		}

		internal bool RaiseSorting(SheetView sheet, int row, int column, int rowCount, int columnCount, SortInfo[] sortInfo, SortingMode sortingMode, bool byRows)
		{
			SortArgs [] sa = new SortArgs[sortInfo.Length];
			for (int i = 0; i < sortInfo.Length; i++)
			{
				SortInfo si = sortInfo[i];
				SortBy sb = SortBy.Values;
				ConditionalFormattingIcon ie = ConditionalFormattingIcon.None ;
				Color cl = Color.Empty;
				if (si is ComplexSortInfo)
				{
					ComplexSortInfo ci = (ComplexSortInfo)si;
					sb = ci.SortBy;
					ie = ci.Icon;
					cl = ci.Color;
				}

				if (si != null)
					sa[i] = new SortArgs(si.Index, sb, si.Ascending, ie, cl);
			}
			SortingEventArgs arg = new SortingEventArgs(sheet, row, column, rowCount, columnCount, sa, sortingMode, byRows);
			OnSorting(arg);
			// True when a handler cancelled the sort.
			return arg.Cancel;
		}

		/// <summary>
		/// Occurs when autosorting a column.
		/// </summary>
		[FpDescription("RalraNo.AutoSortingColumn")]
		 public event AutoSortingColumnEventHandler AutoSortingColumn
		{
			add
			{
				AutoSortingColumnEventHandler handler;
				AutoSortingColumnEventHandler handler2 = this.autoSortingColumnHandler;
				do
				{
					handler = handler2;
					AutoSortingColumnEventHandler handler3 = (AutoSortingColumnEventHandler) Delegate.Combine(handler, value);
					handler2 = Interlocked.CompareExchange(ref this.autoSortingColumnHandler, handler3, handler);
				}
				while (handler2 != handler);
			}
			remove
			{
				AutoSortingColumnEventHandler handler;
				AutoSortingColumnEventHandler handler2 = this.autoSortingColumnHandler;
				do
				{
					handler = handler2;
					AutoSortingColumnEventHandler handler3 = (AutoSortingColumnEventHandler) Delegate.Remove(handler, value);
					handler2 = Interlocked.CompareExchange(ref this.autoSortingColumnHandler, handler3, handler);
				}
				while (handler2 != handler);
			}
		}

		/// <include file='include/RalraNo.xml' path='class[@name="RalraNo"]/OnAutoSortingColumn/*'/>
        protected virtual void OnAutoSortingColumn(AutoSortingColumnEventArgs e)
		{
			if (this.autoSortingColumnHandler != null)
			{
				this.autoSortingColumnHandler(this, e);
			}
		}

		internal bool RaiseAutoSortingColumn(SheetView sheet, int column, bool ascending, bool showIndicator, ref bool sortFrozenRows, ref bool sortTrailingFrozenRows)
		{
			// The two ref flags start as the caller's values, and any change a handler makes is
			// copied back to the caller.
			AutoSortingColumnEventArgs arg = new AutoSortingColumnEventArgs(sheet, column, ascending, showIndicator, sortFrozenRows, sortTrailingFrozenRows);
			OnAutoSortingColumn(arg);
			sortFrozenRows = arg.SortFrozenRows;
			sortTrailingFrozenRows = arg.SortTrailingFrozenRows;
			return arg.Cancel;
		}

		/// <summary>
		/// Occurs after a column has been autosorted.
		/// </summary>
		[FpDescription("RalraNo.AutoSortedColumn")]
		 public event AutoSortedColumnEventHandler AutoSortedColumn
		{
			add
			{
				AutoSortedColumnEventHandler h;
				AutoSortedColumnEventHandler h2 = this.autoSortedColumnHandler;
				do
				{
					h = h2;
					AutoSortedColumnEventHandler h3 = (AutoSortedColumnEventHandler) Delegate.Combine(h, value);
					h2 = Interlocked.CompareExchange(ref this.autoSortedColumnHandler, h3, h);
				}
				while (h2 != h);
			}
			remove
			{
				AutoSortedColumnEventHandler h;
				AutoSortedColumnEventHandler h2 = this.autoSortedColumnHandler;
				do
				{
					h = h2;
					AutoSortedColumnEventHandler h3 = (AutoSortedColumnEventHandler) Delegate.Remove(h, value);
					h2 = Interlocked.CompareExchange(ref this.autoSortedColumnHandler, h3, h);
				}
				while (h2 != h);
			}
		}

		/// <include file='include/RalraNo.xml' path='class[@name="RalraNo"]/OnAutoSortedColumn/*'/>
        protected virtual void OnAutoSortedColumn(AutoSortedColumnEventArgs e)
		{
			if (this.autoSortedColumnHandler != null)
			{
				this.autoSortedColumnHandler(this, e);
			}
		}

		#endregion
	}
}
