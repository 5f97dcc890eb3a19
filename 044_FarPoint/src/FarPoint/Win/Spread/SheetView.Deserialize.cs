/*
 * Reads a sheet back from its XML persistence sections and writes its presentation and drawing
 * parts. ISerializeSupport.Deserialize walks the element stream and hands each known section
 * (Settings, Styles, Data, Presentation, Drawing, Sparklines) as an extracted subtree to that
 * section's own reader. The whole load runs inside a BeginInit/EndInit pair, with the UI manager
 * suspended and the deserializing and sorting flags held. Every reader here uses the same loop:
 * after a subtree is consumed, a read flag is cleared so the next pass inspects the node the
 * reader already sits on instead of calling Read and skipping it. Sparkline formulas are reloaded
 * under R1C1 reference style on both save and load, and the caller's style is restored afterwards.
 */
namespace FarPoint.Win.Spread
{
	using FarPoint.Win.Spread.Model;
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Reflection;
	using System.Runtime.Serialization;
	using System.Xml;

	public partial class SheetView
	{
		/// <summary>
		/// Both presentation writers go through SerializeContent: this one passes true and forwards
		/// the resolver table and referenced object, while the older interface below passes false
		/// and no resolver.
		/// </summary>
		bool ISerializePresentation2.Serialize2(XmlTextWriter writer, Hashtable customResolver, object referenced)
		{
			return this.SerializeContent(writer, true, customResolver, referenced);
		}

		bool ISerializePresentation.Serialize(XmlTextWriter writer)
		{
			return this.SerializeContent(writer, false, null, null);
		}

		bool ISerializeDrawing.Deserialize(XmlNodeReader reader)
		{
			// The shapes container reads from the same reader first; the sparkline scan below
			// continues from wherever that call leaves the reader.
			shapesContainer.Deserialize(reader);

			// The existing default container is re-owned before the scan, so it has this sheet as
			// owner even when no SparklineContainer element follows.
			if (sparklineContainer is DefaultSparklineContainer)
			{
				((DefaultSparklineContainer)sparklineContainer).SetOwner(this);
			}
			bool read = true;
			while (true)
			{
				if (read)
				{
					if (!reader.Read()) { break; }
				}
				else
					read = true;
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.Name.Equals("SparklineContainer"))
					{
						object value = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ISparklineContainer));
						if (value != null)
						{
							this.sparklineContainer = (ISparklineContainer)value;
							FarPoint.Win.Spread.Model.ReferenceStyle refStyle = ReferenceStyle;
							// Formulas are reloaded while the sheet is temporarily in R1C1 style,
							// the same style Serialize uses when writing them, and the caller's
							// style is put back right after. The Changed handler is attached only
							// to a newly loaded container.
							ReferenceStyle = Model.ReferenceStyle.R1C1;
							this.sparklineContainer.Owner = this;
							ReloadSparklineFormulas();
							ReferenceStyle = refStyle;
							sparklineContainer.Changed += new SparklineModelEventHandler(OnSparklineModelUpdated);

						}
						// Clearing read makes the next pass examine the current node without
						// calling Read first, so the node left current after deserializing is not
						// skipped.
						read = false;
					}
				}
			}
			CloseModelessForms();
			return true;
		}

		bool ISerializeDrawing.Serialize(XmlTextWriter writer)
		{
			// The drawing container is written before the sparkline element, the same order in
			// which Deserialize reads them.
			Serializer.SerializeObject(shapesContainer, "DrawingContainer", writer, Assembly.GetExecutingAssembly());
			if (sparklineContainer != null)
			{
				// Formulas are regenerated in R1C1 before writing, so the stored text does not
				// depend on the user's reference style. The finally block restores that style and
				// reloads again, so the live formulas match it even if writing throws.
				FarPoint.Win.Spread.Model.ReferenceStyle refStyle = ReferenceStyle;
				try
				{
					ReferenceStyle = Model.ReferenceStyle.R1C1;
					ReloadSparklineFormulas();
					writer.WriteStartElement("SparklineContainer");
					writer.WriteAttributeString("class", sparklineContainer.GetType().FullName);
					sparklineContainer.Serialize(writer);
					writer.WriteEndElement();
				}
				finally
				{
					ReferenceStyle = refStyle;
					ReloadSparklineFormulas();
				}
			}
			return true;
		}

		bool ISerializeSupport.Deserialize(XmlNodeReader reader)
		{
			isDeserializing = true;
			CloseModelessForms();
			bool read = true;

			// isColumnBusy stays set until a Settings, Styles, Presentation, Drawing or Sparklines
			// element is met. A Data element alone does not clear it, and it is cleared at the end
			// only when no exception escapes.
			isColumnBusy = true;
			((ISupportInitialize)this).BeginInit();
			// The sorting flag is forced on for the duration of the load, and its previous value
			// is kept in hold_e so the finally block can restore it.
			bool hold_e = isColumnSortingOn;
			SpreadWinUIManager mgr = ((AppWorkbookSet)((GrapeCity.Spreadsheet.WorkbookBase)Worksheet.SpreadBook).WorkbookSet).WinUIManager;
			try
			{
				isColumnSortingOn = true;
				// Suspend and resume are paired through the finally block, so the UI manager is
				// resumed even when a section throws.
				if (mgr != null)
				{
					mgr.SuspendProcessUIManager();
				}
				while (true)
				{
					if (read)
					{
						if (!reader.Read()) { break; }
					}
					else
						read = true;
					if (reader.NodeType == XmlNodeType.Element)
					{
						if (reader.Name.Equals("Settings"))
						{
							isColumnBusy = false;
							((ISerializeSettings)this).Deserialize(Serializer.ExtractNode(reader));
							read = false;
						}
						else if (reader.Name.Equals("Styles"))
						{
							isColumnBusy = false;
							((ISerializeStyles)this).Deserialize(Serializer.ExtractNode(reader));
							read = false;
						}
						else if (reader.Name.Equals("Data"))
						{
							((ISerializeData)this).Deserialize(Serializer.ExtractNode(reader));
							read = false;
						}
						else if (reader.Name.Equals("Presentation"))
						{
							isColumnBusy = false;
							((ISerializePresentation)this).Deserialize(Serializer.ExtractNode(reader));
							read = false;
						}
						else if (reader.Name.Equals("Drawing"))
						{
							isColumnBusy = false;
							((ISerializeDrawing)this).Deserialize(Serializer.ExtractNode(reader));
							read = false;
						}
						else if (reader.Name.Equals("Sparklines"))
						{
							isColumnBusy = false;
							SparklineContainer.Deserialize(Serializer.ExtractNode(reader));
							read = false;
						}
					}
				}
				// The data model is refreshed once all sections are read and before EndInit, so
				// initialization completes against the loaded data.
				RefreshDataModel();


				// EndInit runs under R1C1 style, matching the style in which formulas were stored;
				// the previous style is restored afterwards.
				FarPoint.Win.Spread.Model.ReferenceStyle refStyle = ReferenceStyle;
				ReferenceStyle = Model.ReferenceStyle.R1C1;
				((ISupportInitialize)this).EndInit();
				ReferenceStyle = refStyle;

			}
			finally
			{
				isColumnSortingOn = hold_e;
				this.isDeserializing = false;
				if (mgr != null)
				{
					mgr.ResumeProcessUIManager();
				}

			}
			isColumnBusy = false;
			// Listeners are notified only after a successful load, once every flag has been reset.
			if (this.deserializedHandler != null)
			{
				this.deserializedHandler(this, EventArgs.Empty);
			}

			return true;
		}
		/// <summary>
		/// Reads the property categories. An element whose name matches a slot title marks that
		/// slot, and the next Text node supplies its value. Example: a slot titled Foo with a
		/// string Value takes the text of &lt;Foo&gt;bar&lt;/Foo&gt; through DeserializeString. A
		/// Text node with no matched slot and no pending Protect throws a SerializationException.
		/// </summary>
		private bool DeserializeProperties(XmlNodeReader reader)
		{
			bool read = true;
			bool bFound = false;
			int iProp = 0;
			object objVal;
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this);
			// bufferSlots is built on first use; its titles are the element names this reader
			// accepts.
			if (this.bufferSlots == null)
				InitPropArray();

			int iPropLen = this.bufferSlots.Length;
			PropertyDescriptor pd;
			bool bProtect = false;
			bool bProtectValue = false;
			bool bProtectFound = false;
			while (true)
			{
				if (read)
				{
					if (!reader.Read()) { break; }
				}
				else
					read = true;
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						// Appearance, Behavior and Layout are only grouping wrappers, so the loop
						// moves into their children without acting on them.
						if (reader.Name.Equals("Appearance"))
							continue;
						if (reader.Name.Equals("Behavior"))
							continue;
						if (reader.Name.Equals("Layout"))
							continue;
						if (reader.Name.Equals("Miscellaneous"))
						{
							// This reads the first child of Miscellaneous, deserializes it only if
							// it is a Tag element, then advances once more.
							reader.Read();
							if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("Tag"))
								Tag = Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(reader), typeof(object));
							reader.Read();
						}
						
						else if (reader.Name.Equals("GroupBarInfo"))
						{
							this.GroupBarInfo = (GroupBarInfo)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(reader), typeof(GroupBarInfo));
							read = false;
						}
						else if (reader.Name.Equals("ScrollingContentInfo"))
						{
							this.ScrollingContentInfo = (ScrollingContentInfo)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(reader), typeof(ScrollingContentInfo));
							read = false;
						}
						else if (reader.Name.Equals("PreviewRowInfo"))
						{
							this.PreviewRowInfo = (PreviewRowInfo)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(reader), typeof(PreviewRowInfo));
							read = false;
						}
						else if (reader.Name.Equals("LockFont"))
						{
							LockFont = Serializer.DeserializeFont(Serializer.ExtractNode(reader));
							read = false;
						}
						else if (reader.Name.Equals("NullFont"))
						{
							NullFont = Serializer.DeserializeFont(Serializer.ExtractNode(reader));
							read = false;
						}
						else if (reader.Name.Equals("SelectionFont"))
						{
							SelectionFont = Serializer.DeserializeFont(Serializer.ExtractNode(reader));
							read = false;
						}
						else if (reader.Name.Equals("Protect"))
						{
							bProtect = true;
						}
						else
						{
							// Linear scan of the slot titles; when nothing matches, bFound stays
							// false and the element's text reaches the throw below.
							iProp = 0;
							while (iProp < iPropLen)
							{
								if (reader.Name.Equals(this.bufferSlots[iProp].Title))
								{
									bFound = true;
									break;
								}
								++iProp;
							}
						}
						continue;
					// Only Text nodes reach the assignment after the switch; every other node kind
					// restarts the loop.
					case XmlNodeType.Text:
						break;
					default:
						continue;
				}
				if (bFound)
				{
					// The decoder is chosen from the slot's current value: strings use
					// DeserializeString, the BackgroundImage slot is decoded as an image, and all
					// others go through DeserializePropertyValue with the slot value passed by
					// ref.
					if (this.bufferSlots[iProp].Value is string)
						objVal = Serializer.DeserializeString(reader);
					else if (this.bufferSlots[iProp].Title == "BackgroundImage")
						objVal = Serializer.DeserializeImage(reader.Value);
					else
						objVal = DeserializePropertyValue(ref this.bufferSlots[iProp].Value, reader.Value);

					pd = pdc[this.bufferSlots[iProp].Title];
					// The property is set only when a descriptor exists and the decoded value fits
					// its type, but the decoded value is recorded in deserializedValues either
					// way.
					if (objVal != null && pd != null && pd.PropertyType.IsInstanceOfType(objVal))
						pd.SetValue(this, objVal);
					this.deserializedValues.Add(this.bufferSlots[iProp].Title, objVal);
					bFound = false;
				}
				else
				{
					// Text under an element with no matching slot is accepted only when it belongs
					// to a pending Protect element; that text is parsed as a boolean and held back
					// until the loop ends.
					if (!bProtect)
						throw new SerializationException(SpreadResources.Strings.GetString("RalraNo.UnmappedElementOrAttribute"));
					else
					{
						bProtectFound = true;
						bProtectValue = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
						bProtect = false;
						isExporting = true;
					}
				}
			}
			// Protect is applied after the loop, so it is set only after every other property in
			// the subtree has been set.
			if (bProtectFound)
			{
				isClipboardBusy = true;
				pd = pdc["Protect"];
				pd.SetValue(this, bProtectValue);
				this.deserializedValues.Add("Protect", bProtectValue);
				bProtect = false;
			}
			return true;
		}
		/// <summary>
		/// Each boolean marks an element whose Text child is awaited: it is set on the start tag
		/// and cleared on the matching end tag in the chain after the switch. deserializedValues is
		/// cleared on every call, including when the element is empty, and an empty element returns
		/// before BeginInit.
		/// </summary>
		bool ISerializeSettings.Deserialize(XmlNodeReader reader)
		{
			bool read = true;
			bool sheetName = false;
			bool tabColor = false;
			bool frozenLineColor = false;
			bool frozenLineThickness = false;
			bool autoSortColumns = false;
			bool columnHeaderAutoSortIndex = false;
			bool columnHeaderAutoFilterIndex = false;
			deserializedValues.Clear();
			if (reader.IsEmptyElement)
				return true;
			((ISupportInitialize)this).BeginInit();
			this.isFreezing = true;
			while (true)
			{
				if (read)
				{
					if (!reader.Read()) { break; }
				}
				else
					read = true;
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.Name.Equals("SheetName"))
						{
							sheetName = true;
						}
						else if (reader.Name.Equals("tabColor"))
						{
							tabColor = true;
							continue;
						}
						else if (reader.Name.Equals("frozenLineColor"))
						{
							frozenLineColor = true;
							continue;
						}
						else if (reader.Name.Equals("frozenLinethickness"))
						{
							frozenLineThickness = true;
							continue;
						}
						else if (reader.Name.Equals("PrintInfo"))
						{
							((ISerializeSupport)this.PrintInfo).Deserialize(Serializer.ExtractNode(reader));
							read = false;
						}
						else if (reader.Name.Equals("Categories"))
						{
							DeserializeProperties(Serializer.ExtractNode(reader));
							read = false;
						}
						else if (reader.Name.Equals("SelectionModel"))
						{
							object selectionModel = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ISheetSelectionModel));
							if (selectionModel != null)
							{
								// Replacing the selection model keeps the sheet's current
								// selection unit and policy, which are reapplied to the new model.
								var selUnit = this.SelectionUnit;
								var selPolicy = this.SelectionPolicy;
								this.SelectionModel = (ISheetSelectionModel)selectionModel;
								this.SelectionUnit = selUnit;
								this.SelectionPolicy = selPolicy;
							}
							read = false;
						}
						else if (reader.Name.Equals("TitleInfo"))
						{
							object value = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(TitleInfo));
							if (value != null)
							{
								titleInfo = (TitleInfo)value;
								titleInfo.Changed += new PropertyChangeHandler(this.OnModelPropertyChanged);
							}
							read = false;
						}
						else if (reader.Name.Equals("AutoSortColumns"))
						{
							autoSortColumns = true;
							continue;
						}
						else if (autoSortColumns && reader.Name.Equals("ColumnHeaderAutoSortIndex"))
						{
							columnHeaderAutoSortIndex = true;
							continue;
						}
						else if (autoSortColumns && reader.Name.Equals("Column"))
						{
							// A Column is used only inside AutoSortColumns and only when its index
							// lies in 0 to ColumnCount-1. With ColumnCount 5, index="5" or "-1" is
							// skipped. allowAutoSort is optional, and showSortIndicator goes into
							// columnIndexBackup.
							if (!reader.MoveToAttribute("index"))
								continue;
							int columnIndex = XmlConvert.ToInt32(reader.Value);
							if (columnIndex < 0)
								continue;
							if (columnIndex >= this.ColumnCount)
								continue;
							if (reader.MoveToAttribute("allowAutoSort"))
							{
								this.allowAutoSort[columnIndex] = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
							}
							if (!reader.MoveToAttribute("showSortIndicator"))
								continue;
							this.columnIndexBackup[columnIndex] = XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
							continue;
						}
						else if (reader.Name.Equals("ColumnHeaderAutoFilterIndex"))
						{
							columnHeaderAutoFilterIndex = true;
							continue;
						}
						else if (reader.Name.Equals("StyleRowFilter"))
						{
							StyleRowFilter value = new StyleRowFilter(this);
							value.Deserialize(reader);
							if (value != null)
								((IDeserializationCallback)value).OnDeserialization(this);
							// Each row filter is built against this sheet, finished through its
							// deserialization callback and installed before the loop continues
							// with read still set.
							this.SetRowFilter(value, true, false);
							value.m_b();
							continue;
						}
						else if (reader.Name.Equals("HideRowFilter"))
						{
							HideRowFilter value = new HideRowFilter(this);
							value.Deserialize(reader);
							if (value != null)
								((IDeserializationCallback)value).OnDeserialization(this);
							this.SetRowFilter(value, true, false);
							value.m_b();
							continue;
						}
						continue;
					case XmlNodeType.Text:
						// Only the first set flag in this chain receives the text, so overlapping
						// flags resolve in this order.
						if (sheetName)
						{
							SheetName = reader.Value;
							continue;
						}
						else if (tabColor)
						{
							((GrapeCity.Spreadsheet.Worksheet)this.worksheet).TabColor = GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToColorData(Serializer.DeserializeColorValue(reader.Value));
							continue;
						}
						else if (frozenLineColor)
						{
							((GrapeCity.Spreadsheet.Worksheet)this.worksheet).Options.FrozenLineColor = GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToColorData(Serializer.DeserializeColorValue(reader.Value));
							continue;
						}
						else if (frozenLineThickness)
						{
							((GrapeCity.Spreadsheet.Worksheet)this.worksheet).Options.FrozenLineThickness = XmlConvert.ToInt32(reader.Value);
							continue;
						}
						else if (columnHeaderAutoSortIndex)
						{
							this.autoSortIndex = XmlConvert.ToInt32(reader.Value);
							continue;
						}
						if (columnHeaderAutoFilterIndex)
						{
							this.autoFilterIndex = XmlConvert.ToInt32(reader.Value);
						}
						continue;
					case XmlNodeType.EndElement:
						break;
					default:
						continue;
				}
				// End tags reset the flag of the element they close. autoSortColumns clears only
				// at its own end tag, so Column elements after it are ignored.
				if (sheetName && reader.Name.Equals("SheetName"))
				{
					sheetName = false;
				}
				else if (tabColor && reader.Name.Equals("tabColor"))
				{
					tabColor = false;
				}
				else if (frozenLineColor && reader.Name.Equals("frozenLineColor"))
				{
					frozenLineColor = false;
				}
				else if (frozenLineThickness && reader.Name.Equals("frozenLinethickness"))
				{
					frozenLineThickness = false;
				}
				else if (columnHeaderAutoSortIndex && reader.Name.Equals("ColumnHeaderAutoSortIndex"))
				{
					columnHeaderAutoSortIndex = false;
				}
				else if (autoSortColumns)
				{
					if (reader.Name.Equals("AutoSortColumns"))
					{
						autoSortColumns = false;
					}
				}
			}

			((ISupportInitialize)this).EndInit();
			this.isFreezing = false;
			return true;
		}

		/// <summary>
		/// Reads named styles and sparklines and leaves other elements alone. An empty element
		/// returns without BeginInit.
		/// </summary>
		bool ISerializeStyles.Deserialize(XmlNodeReader reader)
		{
			bool read = true;
			if (reader.IsEmptyElement)
				return true;
			((ISupportInitialize)this).BeginInit();

			while (true)
			{
				if (read)
				{
					if (!reader.Read()) { break; }
				}
				else
					read = true;
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.Name.Equals("NamedStyles"))
					{
						object value = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(NamedStyleCollection));
						if (value != null)
						{
							NamedStyles = (NamedStyleCollection)value;
						}
						read = false;
					}
					else if (reader.Name.Equals("Sparklines"))
					{
						isColumnBusy = false;
						SparklineContainer.Deserialize(Serializer.ExtractNode(reader));
						read = false;
					}
				}
			}
			((ISupportInitialize)this).EndInit();
			return true;
		}


		/// <summary>
		/// Installs a new footer data model and reports the change in footer row count. Old 2 and
		/// new 5 calls OnAddColumnFooterRows(2, 3); old 5 and new 2 calls
		/// OnRemoveColumnFooterRows(2, 3).
		/// </summary>
		private void ApplyColumnFooterModel(Model.ISheetDataModel value)
		{
			int oldCount = this.ColumnFooterRowCount;
			Model.AggregationDataModel newAggModel = value as Model.AggregationDataModel;
			// On an aggregation model, base formula loading is suspended while the model is
			// assigned and the row notifications run, then resumed.
			if (newAggModel != null)
				newAggModel.SuspendBaseFormulaLoading();
			this.ColumnFooterDataModel = value;
			int delta = this.ColumnFooterRowCount - oldCount;
			if (delta != 0)
			{
				if (delta > 0)
					this.OnAddColumnFooterRows(oldCount, delta);
				else
					this.OnRemoveColumnFooterRows(this.ColumnFooterRowCount, oldCount - this.ColumnFooterRowCount);
			}
			if (newAggModel != null)
				newAggModel.ResumeBaseFormulaLoading();
		}
	}

}
