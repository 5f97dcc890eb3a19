/*
 * Stores extra border settings for a spreadsheet style: a line-style toggle, a thickness, an
 * arbitrary Payload (often a TableBorder or ComplexBorder) and a separate IBorder held in Border.
 * Thickness -1 and line style 255 mean "unset", and IsEmptyInternal treats the data as empty only
 * when those two and Payload are all unset. CompositeInternal lets set values from another
 * instance overwrite this one, while MergeInternal only fills in what this instance still lacks.
 * Both pick TableBorder sides according to the BorderSides flags. ImportExtensionData and
 * ExportExtensionData read and write these values as a "border" XML element.
 */
using System;
using System.Globalization;
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Win;
using ComplexBorder = FarPoint.Win.ComplexBorder;
using ComplexBorderSide = FarPoint.Win.ComplexBorderSide;
using ComplexBorderSideStyle = FarPoint.Win.ComplexBorderSideStyle;
using IBorder = FarPoint.Win.IBorder;
using IEnhancedBorder = FarPoint.Win.IEnhancedBorder;
using TableBorder = FarPoint.Win.Spread.TableBorder;

internal class BorderExtensionData : GrapeCity.Spreadsheet.Win.SpreadWinBorderExtendData
{
	/// <summary>
	/// Sentinel cast to ToggleState meaning no line style was given; emptiness, composite, merge
	/// and export all compare against it.
	/// </summary>
	private const int UnsetLineStyle = 255;

	public ToggleState LineStyle = (ToggleState)UnsetLineStyle;

	/// <summary>
	/// -1 means no thickness was given.
	/// </summary>
	public int Thickness = -1;

	public object Payload;

	/// <summary>
	/// Not part of the hash, equality or emptiness checks, and not copied by CloneInternal;
	/// ClearCachedInternal sets it to null.
	/// </summary>
	internal IBorder Border;

	public override Guid Key
	{
		get
		{
			return Signatures.BorderExtension;
		}
	}

	public BorderExtensionData()
	{
	}

	public BorderExtensionData(ToggleState line, int thickness)
	{
		LineStyle = line;
		Thickness = thickness;
	}

	public BorderExtensionData(object data)
	{
		Payload = data;
	}

	public override int GetHashCode()
	{
		if (Payload == null)
		{
			// Example: unset line style (255) with thickness 3 hashes to 255 ^ 3 = 252.
			return ((short)LineStyle ^ Thickness);
		}
		return ((short)LineStyle ^ Thickness) ^ Payload.GetHashCode();
	}

	public override SpreadWinBorderExtendData CloneInternal(BorderSides borderSides)
	{
		BorderExtensionData obj = new BorderExtensionData(LineStyle, Thickness);
		// A TableBorder is rebuilt for the requested edges before the emptiness check. Each side
		// named in borderSides keeps its own value, and every other side falls back to the inner
		// HorizontalSide or VerticalSide. For example, with Top only, BottomSide becomes
		// HorizontalSide.
		if (Payload is TableBorder tableBorder)
		{
			TableBorder tableBorder2 = new TableBorder
			{
				TopSide = (((borderSides & BorderSides.Top) != 0) ? tableBorder.TopSide : tableBorder.HorizontalSide),
				BottomSide = (((borderSides & BorderSides.Bottom) != 0) ? tableBorder.BottomSide : tableBorder.HorizontalSide),
				LeftSide = (((borderSides & BorderSides.Left) != 0) ? tableBorder.LeftSide : tableBorder.VerticalSide),
				RightSide = (((borderSides & BorderSides.Right) != 0) ? tableBorder.RightSide : tableBorder.VerticalSide),
				HorizontalSide = tableBorder.HorizontalSide,
				VerticalSide = tableBorder.VerticalSide
			};
			obj.Payload = tableBorder2;
			obj.AllowReuse();
			return obj;
		}
		// An empty instance clones to null rather than to a blank object.
		if (IsEmptyInternal())
		{
			return null;
		}
		if (Payload is ICloneable cloneable)
		{
			obj.Payload = cloneable.Clone();
			obj.AllowReuse();
		}
		else
		{
			// A payload that is not ICloneable is shared by reference between the original and the
			// clone, and AllowReuse is not called.
			obj.Payload = Payload;
		}
		return obj;
	}

	public override bool EqualsInternal(SpreadWinBorderExtendData obj)
	{
		// Payloads compare with Payload.Equals, and two null payloads count as equal.
		return obj is BorderExtensionData other && other.LineStyle == LineStyle && other.Thickness == Thickness && ((Payload != null && Payload.Equals(other.Payload)) || (Payload == null && other.Payload == null));
	}

	public override bool IsEmptyInternal()
	{
		return Thickness == -1 && Payload == null && LineStyle == (ToggleState)UnsetLineStyle;
	}

	public override void CompositeInternal(SpreadWinBorderExtendData partial, BorderSides borderSides)
	{
		if (!(partial is BorderExtensionData other))
		{
			return;
		}
		if (other.Payload is TableBorder tableBorder)
		{
			// When this instance has no TableBorder, the sides are written into a new TableBorder,
			// which becomes the Payload.
			TableBorder tableBorder2 = Payload as TableBorder;
			if (tableBorder2 == null)
			{
				tableBorder2 = new TableBorder();
				Payload = tableBorder2;
			}
			// For each edge, the flag chooses the partial's outer side or its inner side. A null
			// choice leaves this side unchanged. For example, with Left only, TopSide comes from
			// the partial's HorizontalSide.
			ComplexBorderSide complexBorderSide = (((borderSides & BorderSides.Top) != 0) ? tableBorder.TopSide : tableBorder.HorizontalSide);
			if (complexBorderSide != null)
			{
				tableBorder2.TopSide = complexBorderSide;
			}
			complexBorderSide = (((borderSides & BorderSides.Bottom) != 0) ? tableBorder.BottomSide : tableBorder.HorizontalSide);
			if (complexBorderSide != null)
			{
				tableBorder2.BottomSide = complexBorderSide;
			}
			complexBorderSide = (((borderSides & BorderSides.Left) != 0) ? tableBorder.LeftSide : tableBorder.VerticalSide);
			if (complexBorderSide != null)
			{
				tableBorder2.LeftSide = complexBorderSide;
			}
			complexBorderSide = (((borderSides & BorderSides.Right) != 0) ? tableBorder.RightSide : tableBorder.VerticalSide);
			if (complexBorderSide != null)
			{
				tableBorder2.RightSide = complexBorderSide;
			}
			if (tableBorder.HorizontalSide != null)
			{
				tableBorder2.HorizontalSide = tableBorder.HorizontalSide;
			}
			if (tableBorder.VerticalSide != null)
			{
				tableBorder2.VerticalSide = tableBorder.VerticalSide;
			}
		}
		else
		{
			// The partial's Border wins over its Payload. Copying a Payload also clears Border, so
			// no earlier Border stays beside the new Payload. Taking a Border leaves Payload as it
			// was.
			bool flag = other.Border != null;
			object obj = ((!flag) ? other.Payload : other.Border);
			if (obj is ICloneable cloneable)
			{
				if (flag)
				{
					Border = cloneable.Clone() as IBorder;
				}
				else
				{
					Payload = cloneable.Clone();
					Border = null;
				}
				AllowReuse();
			}
			else if (flag)
			{
				Border = obj as IBorder;
			}
			else
			{
				Payload = obj;
				Border = null;
			}
		}
		// Only set values overwrite, so a partial with thickness -1 keeps this instance's
		// thickness.
		if (other.Thickness != -1)
		{
			Thickness = other.Thickness;
		}
		if (other.LineStyle != (ToggleState)UnsetLineStyle)
		{
			LineStyle = other.LineStyle;
		}
	}

	public override void MergeInternal(SpreadWinBorderExtendData from, BorderSides borderSides)
	{
		if (!(from is BorderExtensionData other))
		{
			return;
		}
		if (other.Payload is TableBorder tableBorder)
		{
			TableBorder tableBorder2 = Payload as TableBorder;
			if (tableBorder2 == null)
			{
				tableBorder2 = new TableBorder();
				// If Payload already holds a non-table object, the filled TableBorder is discarded
				// and the existing payload is kept.
				if (Payload == null)
				{
					Payload = tableBorder2;
				}
			}
			// Merge only fills null sides, so sides already set here take precedence over those of
			// the other instance.
			if (tableBorder2.TopSide == null)
			{
				tableBorder2.TopSide = (((borderSides & BorderSides.Top) != 0) ? tableBorder.TopSide : tableBorder.HorizontalSide);
			}
			if (tableBorder2.BottomSide == null)
			{
				tableBorder2.BottomSide = (((borderSides & BorderSides.Bottom) != 0) ? tableBorder.BottomSide : tableBorder.HorizontalSide);
			}
			if (tableBorder2.LeftSide == null)
			{
				tableBorder2.LeftSide = (((borderSides & BorderSides.Left) != 0) ? tableBorder.LeftSide : tableBorder.VerticalSide);
			}
			if (tableBorder2.RightSide == null)
			{
				tableBorder2.RightSide = (((borderSides & BorderSides.Right) != 0) ? tableBorder.RightSide : tableBorder.VerticalSide);
			}
			if (tableBorder2.HorizontalSide == null)
			{
				tableBorder2.HorizontalSide = tableBorder.HorizontalSide;
			}
			if (tableBorder2.VerticalSide == null)
			{
				tableBorder2.VerticalSide = tableBorder.VerticalSide;
			}
		}
		else if (Payload == null)
		{
			// Non-table data from the other instance is taken only when this instance has no
			// Payload, using the same Border-over-Payload choice as CompositeInternal.
			bool flag = other.Border != null;
			object obj = ((!flag) ? other.Payload : other.Border);
			if (obj is ICloneable cloneable)
			{
				if (flag)
				{
					Border = cloneable.Clone() as IBorder;
				}
				else
				{
					Payload = cloneable.Clone();
					Border = null;
				}
				AllowReuse();
			}
			else if (flag)
			{
				Border = obj as IBorder;
			}
			else
			{
				Payload = obj;
				Border = null;
			}
		}
		// The other value is copied only when this one is unset, and that value may itself be
		// unset.
		if (Thickness == -1)
		{
			Thickness = other.Thickness;
		}
		if (LineStyle == (ToggleState)UnsetLineStyle)
		{
			LineStyle = other.LineStyle;
		}
	}

	internal override bool ContainsComplexBorder()
	{
		return Payload != null && Payload is ComplexBorder;
	}

	internal override SpreadWinBorderExtendData CreateComplexBorderForSpanCells(int oldTopRow, int oldLeftCol, int newTopRow, int newLeftCol, int newBottomRow, int newRightCol)
	{
		// Expects a ComplexBorder payload, as reported by ContainsComplexBorder.
		ComplexBorder complexBorder = Payload as ComplexBorder;
		ComplexBorderSide left = null;
		ComplexBorderSide top = null;
		ComplexBorderSide right = null;
		ComplexBorderSide bottom = null;
		// An outer side is kept only when the old top-left cell lies on that edge of the new span
		// and the side is drawn with a nonzero width. For example, old top row 5 and new rows 5..7
		// keep Top, but keep Bottom only if newBottomRow is 5. Diagonals are copied
		// unconditionally.
		if (oldTopRow == newTopRow && complexBorder.Top.Width != 0 && complexBorder.Top.Draw)
		{
			top = complexBorder.Top;
		}
		if (oldTopRow == newBottomRow && complexBorder.Bottom.Width != 0 && complexBorder.Bottom.Draw)
		{
			bottom = complexBorder.Bottom;
		}
		if (oldLeftCol == newLeftCol && complexBorder.Left.Width != 0 && complexBorder.Left.Draw)
		{
			left = complexBorder.Left;
		}
		if (oldLeftCol == newRightCol && complexBorder.Right.Width != 0 && complexBorder.Right.Draw)
		{
			right = complexBorder.Right;
		}
		ComplexBorder data = new ComplexBorder(left, top, right, bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
		return new BorderExtensionData(data);
	}

	internal override void ClearCachedInternal()
	{
		Border = null;
	}

	public override void Attach(Styles styles)
	{
	}

	public override void Detach(Styles styles)
	{
	}

	public override void ImportExtensionData(XmlReader reader, PackagePart part, ImportContext context, IExtensibleObject<Styles> obj, Guid key)
	{
		if (!key.Equals(Signatures.BorderExtension))
		{
			return;
		}
		ToggleState lineStyle = (ToggleState)UnsetLineStyle;
		int num = -1;
		// Read before moving to the attributes, because IsEmptyElement reports false once the
		// reader sits on an attribute node.
		bool isEmptyElement = reader.IsEmptyElement;
		if (reader.MoveToFirstAttribute())
		{
			do
			{
				string localName;
				if ((localName = reader.LocalName) != null)
				{
					// "line" maps to Off and "rounded" to On; any other type value leaves the line
					// style unset.
					if (!(localName == "type"))
					{
						if (localName == "thickness")
						{
							// int.Parse throws on a value that is not an integer.
							num = int.Parse(reader.Value);
						}
						continue;
					}
					string value;
					if ((value = reader.Value) != null)
					{
						if (value == "line")
						{
							lineStyle = ToggleState.Off;
							continue;
						}
						if (value == "rounded")
						{
							lineStyle = ToggleState.On;
							continue;
						}
					}
					continue;
				}
				continue;
			}
			while (reader.MoveToNextAttribute());
		}
		if (!isEmptyElement)
		{
			// Steps from the border element to its child. Without a type attribute, the child
			// becomes Payload; otherwise it becomes Border.
			reader.Read();
			if (lineStyle == (ToggleState)UnsetLineStyle)
			{
				Payload = OpenXmlHelper.ReadObject(reader);
			}
			else
			{
				Border = OpenXmlHelper.ReadObject(reader) as IBorder;
			}
			reader.Read();
		}
		// Assigned even for an empty element, so missing attributes reset both values to unset.
		LineStyle = lineStyle;
		Thickness = num;
	}

	public override bool IsRequiredExport(ExportContext context)
	{
		// Both overloads export only when at least one of line style, thickness or Payload is set.
		return !IsEmptyInternal();
	}

	public override bool IsRequiredExport(ExportContext context, Guid key)
	{
		return !IsEmptyInternal();
	}

	public override void ExportExtensionData(XmlWriter writer, ExportContext context, IExtensibleObject<Styles> obj, Guid key)
	{
		if (!key.Equals(Signatures.BorderExtension))
		{
			return;
		}
		writer.WriteStartElement("border");
		// With a line style, only the type and thickness attributes are written. Without one,
		// Payload is written as a "data" child with no thickness attribute. Border is not
		// exported.
		switch (LineStyle)
		{
		case ToggleState.Off:
			writer.WriteAttributeString("type", "line");
			break;
		case ToggleState.On:
			writer.WriteAttributeString("type", "rounded");
			break;
		default:
			if (Payload != null)
			{
				OpenXmlHelper.WriteObject(writer, "data", Payload, null);
			}
			writer.WriteEndElement();
			return;
		}
		// Invariant culture keeps the number text independent of the machine's culture.
		writer.WriteAttributeString("thickness", Thickness.ToString(CultureInfo.InvariantCulture));
		writer.WriteEndElement();
	}

	public override void GetBorderLine(BordersIndex borderIndex, out GrapeCity.Spreadsheet.Color color, out int thickness, out BorderLineStyle style)
	{
		if (Payload is IEnhancedBorder enhancedBorder)
		{
			enhancedBorder.GetBorderLine(borderIndex, out var color2, out thickness, out var style2);
			// The enhanced border's line is used only when both its style and thickness are set
			// (-1 means unset); otherwise the base result applies.
			if (style2 != (ComplexBorderSideStyle)(-1) && thickness != -1)
			{
				color = color2.ToColorData();
				style = style2.ToBorderLineStyle();
				return;
			}
		}
		base.GetBorderLine(borderIndex, out color, out thickness, out style);
	}
}
