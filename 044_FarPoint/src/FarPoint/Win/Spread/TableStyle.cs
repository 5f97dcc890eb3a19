/*
 * Models a named table style that works in one of two modes. Detached, every element style and
 * stripe size lives in this object's own fields. Attached, each property reads and writes a native
 * table style held by a RalraNoWorkbook owner. Attach clears the local fields and sends reads and
 * writes to the native style; Detach converts each defined native element back into a field,
 * deletes the native style and switches back. Attached setters edit native formatting, ask the
 * owner to repaint unless SuppressSync is set, and in both modes raise PropertyChanged; equality
 * and hashing go by Name alone.
 */
using System;
using System.Text;

using System.Runtime.Serialization;

using System.Xml;
using System.Windows.Forms;

using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Specifies a style that can be applied to a table.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(TableStyle.TableStyleConverter))]
	public class TableStyle : IDisposable, ISerializeSupport, ISerializable
	{
		#region Standard board "colors" or values

		/// <summary>
		/// Specifies no style.
		/// </summary>
		public const string None = "";

		/// <summary>
		/// Specifies the Light1 standard table style.
		/// </summary>
		public const string TableStyleLight1 = "TableStyleLight1";
		/// <summary>
		/// Specifies the Light2 standard table style.
		/// </summary>
		public const string TableStyleLight2 = "TableStyleLight2";
		/// <summary>
		/// Specifies the Light3 standard table style.
		/// </summary>
		public const string TableStyleLight3 = "TableStyleLight3";
		/// <summary>
		/// Specifies the Light4 standard table style.
		/// </summary>
		public const string TableStyleLight4 = "TableStyleLight4";
		/// <summary>
		/// Specifies the Light5 standard table style.
		/// </summary>
		public const string TableStyleLight5 = "TableStyleLight5";
		/// <summary>
		/// Specifies the Light6 standard table style.
		/// </summary>
		public const string TableStyleLight6 = "TableStyleLight6";
		/// <summary>
		/// Specifies the Light7 standard table style.
		/// </summary>
		public const string TableStyleLight7 = "TableStyleLight7";
		/// <summary>
		/// Specifies the Light8 standard table style.
		/// </summary>
		public const string TableStyleLight8 = "TableStyleLight8";
		/// <summary>
		/// Specifies the Light9 standard table style.
		/// </summary>
		public const string TableStyleLight9 = "TableStyleLight9";
		/// <summary>
		/// Specifies the Light10 standard table style.
		/// </summary>
		public const string TableStyleLight10 = "TableStyleLight10";
		/// <summary>
		/// Specifies the Light11 standard table style.
		/// </summary>
		public const string TableStyleLight11 = "TableStyleLight11";
		/// <summary>
		/// Specifies the Light12 standard table style.
		/// </summary>
		public const string TableStyleLight12 = "TableStyleLight12";
		/// <summary>
		/// Specifies the Light13 standard table style.
		/// </summary>
		public const string TableStyleLight13 = "TableStyleLight13";
		/// <summary>
		/// Specifies the Light14 standard table style.
		/// </summary>
		public const string TableStyleLight14 = "TableStyleLight14";
		/// <summary>
		/// Specifies the Light15 standard table style.
		/// </summary>
		public const string TableStyleLight15 = "TableStyleLight15";
		/// <summary>
		/// Specifies the Light16 standard table style.
		/// </summary>
		public const string TableStyleLight16 = "TableStyleLight16";
		/// <summary>
		/// Specifies the Light17 standard table style.
		/// </summary>
		public const string TableStyleLight17 = "TableStyleLight17";
		/// <summary>
		/// Specifies the Light18 standard table style.
		/// </summary>
		public const string TableStyleLight18 = "TableStyleLight18";
		/// <summary>
		/// Specifies the Light19 standard table style.
		/// </summary>
		public const string TableStyleLight19 = "TableStyleLight19";
		/// <summary>
		/// Specifies the Light20 standard table style.
		/// </summary>
		public const string TableStyleLight20 = "TableStyleLight20";
		/// <summary>
		/// Specifies the Light21 standard table style.
		/// </summary>
		public const string TableStyleLight21 = "TableStyleLight21";

		/// <summary>
		/// Specifies the Medium1 standard table style.
		/// </summary>
		public const string TableStyleMedium1 = "TableStyleMedium1";
		/// <summary>
		/// Specifies the Medium2 standard table style.
		/// </summary>
		public const string TableStyleMedium2 = "TableStyleMedium2";
		/// <summary>
		/// Specifies the Medium3 standard table style.
		/// </summary>
		public const string TableStyleMedium3 = "TableStyleMedium3";
		/// <summary>
		/// Specifies the Medium4 standard table style.
		/// </summary>
		public const string TableStyleMedium4 = "TableStyleMedium4";
		/// <summary>
		/// Specifies the Medium5 standard table style.
		/// </summary>
		public const string TableStyleMedium5 = "TableStyleMedium5";
		/// <summary>
		/// Specifies the Medium6 standard table style.
		/// </summary>
		public const string TableStyleMedium6 = "TableStyleMedium6";
		/// <summary>
		/// Specifies the Medium7 standard table style.
		/// </summary>
		public const string TableStyleMedium7 = "TableStyleMedium7";
		/// <summary>
		/// Specifies the Medium8 standard table style.
		/// </summary>
		public const string TableStyleMedium8 = "TableStyleMedium8";
		/// <summary>
		/// Specifies the Medium9 standard table style.
		/// </summary>
		public const string TableStyleMedium9 = "TableStyleMedium9";
		/// <summary>
		/// Specifies the Medium10 standard table style.
		/// </summary>
		public const string TableStyleMedium10 = "TableStyleMedium10";
		/// <summary>
		/// Specifies the Medium11 standard table style.
		/// </summary>
		public const string TableStyleMedium11 = "TableStyleMedium11";
		/// <summary>
		/// Specifies the Medium12 standard table style.
		/// </summary>
		public const string TableStyleMedium12 = "TableStyleMedium12";
		/// <summary>
		/// Specifies the Medium13 standard table style.
		/// </summary>
		public const string TableStyleMedium13 = "TableStyleMedium13";
		/// <summary>
		/// Specifies the Medium14 standard table style.
		/// </summary>
		public const string TableStyleMedium14 = "TableStyleMedium14";
		/// <summary>
		/// Specifies the Medium15 standard table style.
		/// </summary>
		public const string TableStyleMedium15 = "TableStyleMedium15";
		/// <summary>
		/// Specifies the Medium16 standard table style.
		/// </summary>
		public const string TableStyleMedium16 = "TableStyleMedium16";
		/// <summary>
		/// Specifies the Medium17 standard table style.
		/// </summary>
		public const string TableStyleMedium17 = "TableStyleMedium17";
		/// <summary>
		/// Specifies the Medium18 standard table style.
		/// </summary>
		public const string TableStyleMedium18 = "TableStyleMedium18";
		/// <summary>
		/// Specifies the Medium19 standard table style.
		/// </summary>
		public const string TableStyleMedium19 = "TableStyleMedium19";
		/// <summary>
		/// Specifies the Medium20 standard table style.
		/// </summary>
		public const string TableStyleMedium20 = "TableStyleMedium20";
		/// <summary>
		/// Specifies the Medium21 standard table style.
		/// </summary>
		public const string TableStyleMedium21 = "TableStyleMedium21";
		/// <summary>
		/// Specifies the Medium22 standard table style.
		/// </summary>
		public const string TableStyleMedium22 = "TableStyleMedium22";
		/// <summary>
		/// Specifies the Medium23 standard table style.
		/// </summary>
		public const string TableStyleMedium23 = "TableStyleMedium23";
		/// <summary>
		/// Specifies the Medium24 standard table style.
		/// </summary>
		public const string TableStyleMedium24 = "TableStyleMedium24";
		/// <summary>
		/// Specifies the Medium25 standard table style.
		/// </summary>
		public const string TableStyleMedium25 = "TableStyleMedium25";
		/// <summary>
		/// Specifies the Medium26 standard table style.
		/// </summary>
		public const string TableStyleMedium26 = "TableStyleMedium26";
		/// <summary>
		/// Specifies the Medium27 standard table style.
		/// </summary>
		public const string TableStyleMedium27 = "TableStyleMedium27";
		/// <summary>
		/// Specifies the Medium28 standard table style.
		/// </summary>
		public const string TableStyleMedium28 = "TableStyleMedium28";

		/// <summary>
		/// Specifies the Dark1 standard table style or "color".
		/// </summary>
		public const string TableStyleDark1 = "TableStyleDark1";
		/// <summary>
		/// Specifies the Dark2 standard table style.
		/// </summary>
		public const string TableStyleDark2 = "TableStyleDark2";
		/// <summary>
		/// Specifies the Dark3 standard table style.
		/// </summary>
		public const string TableStyleDark3 = "TableStyleDark3";
		/// <summary>
		/// Specifies the Dark4 standard table style.
		/// </summary>
		public const string TableStyleDark4 = "TableStyleDark4";
		/// <summary>
		/// Specifies the Dark5 standard table style.
		/// </summary>
		public const string TableStyleDark5 = "TableStyleDark5";
		/// <summary>
		/// Specifies the Dark6 standard table style.
		/// </summary>
		public const string TableStyleDark6 = "TableStyleDark6";
		/// <summary>
		/// Specifies the Dark7 standard table style.
		/// </summary>
		public const string TableStyleDark7 = "TableStyleDark7";
		/// <summary>
		/// Specifies the Dark8 standard table style.
		/// </summary>
		public const string TableStyleDark8 = "TableStyleDark8";
		/// <summary>
		/// Specifies the Dark9 standard table style.
		/// </summary>
		public const string TableStyleDark9 = "TableStyleDark9";
		/// <summary>
		/// Specifies the Dark10 standard table style.
		/// </summary>
		public const string TableStyleDark10 = "TableStyleDark10";

		/// <summary>
		/// Specifies the Dark11 standard table style.
		/// </summary>
		public const string TableStyleDark11 = "TableStyleDark11";

		#endregion
       
		/// <summary>
		/// Every standard style name in the region above is one of these prefixes followed by a
		/// number: Light runs 1 to 21, Medium 1 to 28 and Dark 1 to 11.
		/// </summary>
		private const string BUILT_IN_LIGHT = "TableStyleLight";
		private const string BUILT_IN_MEDIUM = "TableStyleMedium";
		private const string BUILT_IN_DARK = "TableStyleDark";

		/// <summary>
		/// Stripe size 1 is the default. The field initializers, Attach, the stripe-size getters
		/// and both serializers write the literal 1 rather than this constant, so changing the
		/// constant alone would not change them.
		/// </summary>
		internal const int DefaultStripeSize = 1;

		/// <summary>
		/// Detached storage for the report filter labels element. While attached it stays null,
		/// because Attach clears it and the getter reads the native style instead. Detach fills it
		/// again.
		/// </summary>
		private TableElementStyle _reportFilterLabels;

		/// <summary>
		/// Every element property in this class follows the two-mode pattern shown here.
		/// DefaultValue(null) matches both the detached field default and the attached getter's
		/// answer for an element the native style does not define.
		/// </summary>
		[DefaultValue( null )]
		[FpDescriptionAttribute("TableStyle.ReportFilterLabels")]
		public TableElementStyle ReportFilterLabels
		{
			// Attached, the getter asks the native style whether this element type is defined. If
			// it is, the element's differential formatting is converted into a TableElementStyle
			// against the owner; an undefined element reads as null, never as an empty style.
			// Detached, the stored field is returned as it is.
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.ReportFilterLabels)
						? DifferentialFormatExtensions.ToTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.ReportFilterLabels].Formatting, Owner)
						: null;
				}
				return _reportFilterLabels;
			}
			// The new value is compared with the current getter result, so while attached it is
			// compared with the converted native formatting. When != finds no difference nothing
			// happens at all: no write, no repaint and no event.
			set
			{
				if (this.ReportFilterLabels != value)
				{
					// Attached writes go straight into the native element's formatting and never
					// touch the local field, which Attach has cleared. Detach reads them back
					// later through the getter.
					if (IsAttached)
					{
						if (value != null)
						{
							DifferentialFormatExtensions.ApplyTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.ReportFilterLabels].Formatting, value);
						}
						else
						{
							// Assigning null while attached calls Clear on the element's native
							// formatting instead of storing anything.
							this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.ReportFilterLabels].Formatting.Clear();
						}
					}
					else
					{
						_reportFilterLabels = value;
					}
					// A repaint is requested only while attached and only when SuppressSync is
					// off, by passing the native style to the owner's InvalidateTableStyleCells. A
					// detached edit requests no repaint.
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);
					}
					// The event fires in both modes, even when SuppressSync skipped the repaint.
					// The name is a plain string, so it must be kept in step with the property's
					// name by hand.
					OnPropertyChanged("ReportFilterLabels");
				}
			}
		}

		/// <summary>
		/// Detached storage for the report filter values element. Like the labels element, the copy
		/// constructor clones it and Detach captures it, but neither the XML nor the binary
		/// serializer writes it.
		/// </summary>
		private TableElementStyle _reportFilterValues;

		/// <summary>
		/// Same pattern as ReportFilterLabels, tied to the ReportFilterValues native element type.
		/// </summary>
		[DefaultValue( null )]
		[FpDescriptionAttribute("TableStyle.ReportFilterValues")]
		public TableElementStyle ReportFilterValues
		{
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.ReportFilterValues)
						? DifferentialFormatExtensions.ToTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.ReportFilterValues].Formatting, Owner)
						: null;
				}
				return _reportFilterValues;
			}
			set
			{
				// Setting the same value twice does nothing the second time, because the
				// comparison with the current getter result finds no difference.
				if (this.ReportFilterValues != value)
				{
					if (IsAttached)
					{
						if (value != null)
						{
							DifferentialFormatExtensions.ApplyTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.ReportFilterValues].Formatting, value);
						}
						else
						{
							this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.ReportFilterValues].Formatting.Clear();
						}
					}
					else
					{
						_reportFilterValues = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);
					}
					OnPropertyChanged("ReportFilterValues");
				}
			}
		}

		/// <summary>
		/// Detached storage for the first of three numbered subtotal column levels. Each level has
		/// its own field and its own native element type.
		/// </summary>
		private TableElementStyle _subtotalColumn1;

		/// <summary>
		/// Reads and writes the SubtotalColumn1 native element while attached and the field while
		/// detached. A null assignment while attached clears the native formatting.
		/// </summary>
		[DefaultValue( null )]
		[FpDescriptionAttribute("TableStyle.SubtotalColumn1")]
		public TableElementStyle SubtotalColumn1
		{
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.SubtotalColumn1)
						? DifferentialFormatExtensions.ToTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SubtotalColumn1].Formatting, Owner)
						: null;
				}
				return _subtotalColumn1;
			}
			set
			{
				// The change check, write, repaint and event follow the same order as in every
				// other element setter. A maintainer adding an element should copy that order,
				// including the SuppressSync test.
				if (this.SubtotalColumn1 != value)
				{
					if (IsAttached)
					{
						if (value != null)
						{
							DifferentialFormatExtensions.ApplyTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SubtotalColumn1].Formatting, value);
						}
						else
						{
							this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SubtotalColumn1].Formatting.Clear();
						}
					}
					else
					{
						_subtotalColumn1 = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);
					}
					OnPropertyChanged("SubtotalColumn1");
				}
			}
		}

		/// <summary>
		/// Second subtotal column level. The three levels are independent, so setting level 2
		/// leaves levels 1 and 3 unchanged.
		/// </summary>
		private TableElementStyle _subtotalColumn2;

		/// <summary>
		/// Tied to the SubtotalColumn2 native element type; the getter returns null while that
		/// element is undefined.
		/// </summary>
		[DefaultValue( null )]
		[FpDescriptionAttribute("TableStyle.SubtotalColumn2")]
		public TableElementStyle SubtotalColumn2
		{
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.SubtotalColumn2)
						? DifferentialFormatExtensions.ToTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SubtotalColumn2].Formatting, Owner)
						: null;
				}
				return _subtotalColumn2;
			}
			set
			{
				if (this.SubtotalColumn2 != value)
				{
					if (IsAttached)
					{
						if (value != null)
						{
							DifferentialFormatExtensions.ApplyTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SubtotalColumn2].Formatting, value);
						}
						else
						{
							this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SubtotalColumn2].Formatting.Clear();
						}
					}
					else
					{
						_subtotalColumn2 = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);
					}
					OnPropertyChanged("SubtotalColumn2");
				}
			}
		}

		/// <summary>
		/// Third and last subtotal column level, cleared by Attach and filled by Detach like the
		/// other two.
		/// </summary>
		private TableElementStyle _subtotalColumn3;

		/// <summary>
		/// Tied to the SubtotalColumn3 native element type. The copy constructor clones it, but the
		/// serializers do not write it.
		/// </summary>
		[DefaultValue( null )]
		[FpDescriptionAttribute("TableStyle.SubtotalColumn3")]
		public TableElementStyle SubtotalColumn3
		{
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.SubtotalColumn3)
						? DifferentialFormatExtensions.ToTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SubtotalColumn3].Formatting, Owner)
						: null;
				}
				return _subtotalColumn3;
			}
			set
			{
				if (this.SubtotalColumn3 != value)
				{
					if (IsAttached)
					{
						if (value != null)
						{
							DifferentialFormatExtensions.ApplyTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SubtotalColumn3].Formatting, value);
						}
						else
						{
							this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SubtotalColumn3].Formatting.Clear();
						}
					}
					else
					{
						_subtotalColumn3 = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);
					}
					OnPropertyChanged("SubtotalColumn3");
				}
			}
		}

		/// <summary>
		/// Detached storage for the blank row element. It has no stripe size and no Has method of
		/// its own.
		/// </summary>
		private TableElementStyle _blankRow;

		/// <summary>
		/// Tied to the BlankRow native element type, with the same null-means-undefined reading as
		/// the other elements.
		/// </summary>
		[DefaultValue( null )]
		[FpDescriptionAttribute("TableStyle.BlankRow")]
		public TableElementStyle BlankRow
		{
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.BlankRow)
						? DifferentialFormatExtensions.ToTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.BlankRow].Formatting, Owner)
						: null;
				}
				return _blankRow;
			}
			set
			{
				// Change detection uses != on TableElementStyle. Whatever that operator decides
				// for two styles decides whether a write and an event happen.
				if (this.BlankRow != value)
				{
					if (IsAttached)
					{
						if (value != null)
						{
							DifferentialFormatExtensions.ApplyTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.BlankRow].Formatting, value);
						}
						else
						{
							this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.BlankRow].Formatting.Clear();
						}
					}
					else
					{
						_blankRow = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);
					}
					OnPropertyChanged("BlankRow");
				}
			}
		}

		/// <summary>
		/// Detached storage for the first of three numbered subtotal row levels, parallel to the
		/// subtotal column levels.
		/// </summary>
		private TableElementStyle _subtotalRow1;

		/// <summary>
		/// Tied to the SubtotalRow1 native element type.
		/// </summary>
		[DefaultValue( null )]
		[FpDescriptionAttribute("TableStyle.SubtotalRow1")]
		public TableElementStyle SubtotalRow1
		{
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.SubtotalRow1)
						? DifferentialFormatExtensions.ToTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SubtotalRow1].Formatting, Owner)
						: null;
				}
				return _subtotalRow1;
			}
			set
			{
				if (this.SubtotalRow1 != value)
				{
					if (IsAttached)
					{
						if (value != null)
						{
							DifferentialFormatExtensions.ApplyTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SubtotalRow1].Formatting, value);
						}
						else
						{
							this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SubtotalRow1].Formatting.Clear();
						}
					}
					else
					{
						_subtotalRow1 = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);
					}
					OnPropertyChanged("SubtotalRow1");
				}
			}
		}

		/// <summary>
		/// Second subtotal row level, held separately from levels 1 and 3.
		/// </summary>
		private TableElementStyle _subtotalRow2;

		/// <summary>
		/// Tied to the SubtotalRow2 native element type; a null assignment while attached clears
		/// only this level's formatting.
		/// </summary>
		[DefaultValue( null )]
		[FpDescriptionAttribute("TableStyle.SubtotalRow2")]
		public TableElementStyle SubtotalRow2
		{
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.SubtotalRow2)
						? DifferentialFormatExtensions.ToTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SubtotalRow2].Formatting, Owner)
						: null;
				}
				return _subtotalRow2;
			}
			set
			{
				if (this.SubtotalRow2 != value)
				{
					if (IsAttached)
					{
						if (value != null)
						{
							DifferentialFormatExtensions.ApplyTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SubtotalRow2].Formatting, value);
						}
						else
						{
							this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SubtotalRow2].Formatting.Clear();
						}
					}
					else
					{
						_subtotalRow2 = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);
					}
					OnPropertyChanged("SubtotalRow2");
				}
			}
		}

		/// <summary>
		/// Third subtotal row level.
		/// </summary>
		private TableElementStyle _subtotalRow3;

		/// <summary>
		/// Tied to the SubtotalRow3 native element type; a detached assignment only stores the
		/// field and raises the event.
		/// </summary>
		[DefaultValue( null )]
		[FpDescriptionAttribute("TableStyle.SubtotalRow3")]
		public TableElementStyle SubtotalRow3
		{
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.SubtotalRow3)
						? DifferentialFormatExtensions.ToTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SubtotalRow3].Formatting, Owner)
						: null;
				}
				return _subtotalRow3;
			}
			set
			{
				if (this.SubtotalRow3 != value)
				{
					if (IsAttached)
					{
						if (value != null)
						{
							DifferentialFormatExtensions.ApplyTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SubtotalRow3].Formatting, value);
						}
						else
						{
							this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SubtotalRow3].Formatting.Clear();
						}
					}
					else
					{
						_subtotalRow3 = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);
					}
					OnPropertyChanged("SubtotalRow3");
				}
			}
		}

		/// <summary>
		/// Detached storage for the first of three column subheading levels.
		/// </summary>
		private TableElementStyle _columnSubheading1;

		/// <summary>
		/// Tied to the ColumnSubheading1 native element type. The copy constructor clones it and
		/// Detach captures it; the serializers leave it out.
		/// </summary>
		[DefaultValue( null )]
		[FpDescriptionAttribute("TableStyle.ColumnSubheading1")]
		public TableElementStyle ColumnSubheading1
		{
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.ColumnSubheading1)
						? DifferentialFormatExtensions.ToTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.ColumnSubheading1].Formatting, Owner)
						: null;
				}
				return _columnSubheading1;
			}
			set
			{
				if (this.ColumnSubheading1 != value)
				{
					if (IsAttached)
					{
						if (value != null)
						{
							DifferentialFormatExtensions.ApplyTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.ColumnSubheading1].Formatting, value);
						}
						else
						{
							this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.ColumnSubheading1].Formatting.Clear();
						}
					}
					else
					{
						_columnSubheading1 = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);
					}
					OnPropertyChanged("ColumnSubheading1");
				}
			}
		}

		/// <summary>
		/// Second column subheading level, kept in its own field.
		/// </summary>
		private TableElementStyle _columnSubheading2;

		/// <summary>
		/// Tied to the ColumnSubheading2 native element type.
		/// </summary>
		[DefaultValue( null )]
		[FpDescriptionAttribute("TableStyle.ColumnSubheading2")]
		public TableElementStyle ColumnSubheading2
		{
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.ColumnSubheading2)
						? DifferentialFormatExtensions.ToTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.ColumnSubheading2].Formatting, Owner)
						: null;
				}
				return _columnSubheading2;
			}
			set
			{
				if (this.ColumnSubheading2 != value)
				{
					if (IsAttached)
					{
						if (value != null)
						{
							DifferentialFormatExtensions.ApplyTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.ColumnSubheading2].Formatting, value);
						}
						else
						{
							this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.ColumnSubheading2].Formatting.Clear();
						}
					}
					else
					{
						_columnSubheading2 = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);
					}
					OnPropertyChanged("ColumnSubheading2");
				}
			}
		}

		/// <summary>
		/// Third column subheading level.
		/// </summary>
		private TableElementStyle _columnSubheading3;

		/// <summary>
		/// Tied to the ColumnSubheading3 native element type.
		/// </summary>
		[DefaultValue( null )]
		[FpDescriptionAttribute("TableStyle.ColumnSubheading3")]
		public TableElementStyle ColumnSubheading3
		{
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.ColumnSubheading3)
						? DifferentialFormatExtensions.ToTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.ColumnSubheading3].Formatting, Owner)
						: null;
				}
				return _columnSubheading3;
			}
			set
			{
				if (this.ColumnSubheading3 != value)
				{
					if (IsAttached)
					{
						if (value != null)
						{
							DifferentialFormatExtensions.ApplyTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.ColumnSubheading3].Formatting, value);
						}
						else
						{
							this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.ColumnSubheading3].Formatting.Clear();
						}
					}
					else
					{
						_columnSubheading3 = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);
					}
					OnPropertyChanged("ColumnSubheading3");
				}
			}
		}

		/// <summary>
		/// Detached storage for the first of three row subheading levels, parallel to the column
		/// subheadings.
		/// </summary>
		private TableElementStyle _rowSubheading1;

		/// <summary>
		/// Tied to the RowSubheading1 native element type.
		/// </summary>
		[DefaultValue( null )]
		[FpDescriptionAttribute("TableStyle.RowSubheading1")]
		public TableElementStyle RowSubheading1
		{
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.RowSubheading1)
						? DifferentialFormatExtensions.ToTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.RowSubheading1].Formatting, Owner)
						: null;
				}
				return _rowSubheading1;
			}
			set
			{
				if (this.RowSubheading1 != value)
				{
					if (IsAttached)
					{
						if (value != null)
						{
							DifferentialFormatExtensions.ApplyTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.RowSubheading1].Formatting, value);
						}
						else
						{
							this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.RowSubheading1].Formatting.Clear();
						}
					}
					else
					{
						_rowSubheading1 = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);
					}
					OnPropertyChanged("RowSubheading1");
				}
			}
		}

		/// <summary>
		/// Second row subheading level.
		/// </summary>
		private TableElementStyle _rowSubheading2;

		/// <summary>
		/// Tied to the RowSubheading2 native element type.
		/// </summary>
		[DefaultValue( null )]
		[FpDescriptionAttribute("TableStyle.RowSubheading2")]
		public TableElementStyle RowSubheading2
		{
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.RowSubheading2)
						? DifferentialFormatExtensions.ToTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.RowSubheading2].Formatting, Owner)
						: null;
				}
				return _rowSubheading2;
			}
			set
			{
				if (this.RowSubheading2 != value)
				{
					if (IsAttached)
					{
						if (value != null)
						{
							DifferentialFormatExtensions.ApplyTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.RowSubheading2].Formatting, value);
						}
						else
						{
							this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.RowSubheading2].Formatting.Clear();
						}
					}
					else
					{
						_rowSubheading2 = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);
					}
					OnPropertyChanged("RowSubheading2");
				}
			}
		}

		/// <summary>
		/// Third row subheading level, the last of the fifteen extra elements that follow the same
		/// pattern as the thirteen standard ones further down.
		/// </summary>
		private TableElementStyle _rowSubheading3;

		/// <summary>
		/// Tied to the RowSubheading3 native element type.
		/// </summary>
		[DefaultValue( null )]
		[FpDescriptionAttribute("TableStyle.RowSubheading3")]
		public TableElementStyle RowSubheading3
		{
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.RowSubheading3)
						? DifferentialFormatExtensions.ToTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.RowSubheading3].Formatting, Owner)
						: null;
				}
				return _rowSubheading3;
			}
			set
			{
				if (this.RowSubheading3 != value)
				{
					if (IsAttached)
					{
						if (value != null)
						{
							DifferentialFormatExtensions.ApplyTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.RowSubheading3].Formatting, value);
						}
						else
						{
							this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.RowSubheading3].Formatting.Clear();
						}
					}
					else
					{
						_rowSubheading3 = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);
					}
					OnPropertyChanged("RowSubheading3");
				}
			}
		}
        /// <summary>
        /// The native style this object mirrors while attached. It is set by Attach, replaced when
        /// Name is changed while attached, and deleted and set to null by Detach.
        /// </summary>
        internal GrapeCity.Spreadsheet.TableStyle NativeStyle;

        /// <summary>
        /// Workbook that owns NativeStyle. Element getters use it to convert native formatting,
        /// setters use it to repaint, and renaming uses it to duplicate the native style. It is
        /// null while detached.
        /// </summary>
        internal RalraNoWorkbook Owner;

        /// <summary>
        /// Chooses the mode for every property, Has method and serializer: true sends them through
        /// NativeStyle and Owner, false uses the local fields. In this class only Attach sets it
        /// and only Detach clears it.
        /// </summary>
        internal bool IsAttached;

        /// <summary>
        /// When true, attached setters still write the native style and raise PropertyChanged but
        /// skip the owner's cell invalidation.
        /// </summary>
        internal bool SuppressSync;

		/// <summary>
		/// Links this object to a native table style owned by the given workbook. Every detached
		/// element field is cleared and the four stripe sizes are reset to 1, so no old local value
		/// survives to be captured again by Detach. The name field is left alone, because Name
		/// reads the native name while attached.
		/// </summary>
		internal void Attach(GrapeCity.Spreadsheet.ITableStyle tableStyle, RalraNoWorkbook owner)
		{
			this.Owner = owner;
			// The cast to the concrete native TableStyle throws InvalidCastException for any other
			// ITableStyle implementation.
			this.NativeStyle = (GrapeCity.Spreadsheet.TableStyle)tableStyle;
			_wholeTable = null;
			_firstColumnStripe = null;
			_secondColumnStripe = null;
			_firstRowStripe = null;
			_secondRowStripe = null;
			_lastColumn = null;
			_firstColumn = null;
			_headerRow = null;
			_totalRow = null;
			_firstHeaderCell = null;
			_lastHeaderCell = null;
			_firstTotalCell = null;
			_lastTotalCell = null;
			_firstColumnStripSize = 1;
			_secondColumnStripSize = 1;
			_firstRowStripSize = 1;
			_secondRowStripSize = 1;
			_reportFilterLabels = null;
			_reportFilterValues = null;
			_subtotalColumn1 = null;
			_subtotalColumn2 = null;
			_subtotalColumn3 = null;
			_blankRow = null;
			_subtotalRow1 = null;
			_subtotalRow2 = null;
			_subtotalRow3 = null;
			_columnSubheading1 = null;
			_columnSubheading2 = null;
			_columnSubheading3 = null;
			_rowSubheading1 = null;
			_rowSubheading2 = null;
			_rowSubheading3 = null;
			// Set only after the fields are cleared; from here on every property goes to
			// NativeStyle.
			IsAttached = true;
		}

		/// <summary>
		/// Makes the style stand alone again. Each defined native element is read through its
		/// property while IsAttached is still true, stored in its field, and then detached itself
		/// with Detach(true). Only after all 28 elements are handled is the owner dropped, the
		/// native style deleted and the mode switched. A read with IsAttached true but NativeStyle
		/// null would fail, which is why the flag changes last.
		/// </summary>
		internal void Detach()
		{
			TableElementStyle tempTableElementStyle;

			// Assigning inside the condition reads the property once. An undefined native element
			// yields null, which leaves the field at the null Attach gave it.
			if((tempTableElementStyle = this.WholeTable) != null)
			{
				this._wholeTable = tempTableElementStyle;
				tempTableElementStyle.Detach(true);
			}

			if((tempTableElementStyle = this.FirstColumnStripe) != null)
			{
				this._firstColumnStripe = tempTableElementStyle;
				// A stripe size is captured only when its stripe element is defined. Otherwise the
				// field keeps the 1 set by Attach, which is also what the getter reports for an
				// undefined stripe.
				this._firstColumnStripSize = this.FirstColumnStripSize;
				tempTableElementStyle.Detach(true);
			}

			if((tempTableElementStyle = this.SecondColumnStripe) != null)
			{
				this._secondColumnStripe = tempTableElementStyle;
				this._secondColumnStripSize = this.SecondColumnStripSize;
				tempTableElementStyle.Detach(true);
			}

			if((tempTableElementStyle = this.FirstRowStripe) != null)
			{
				this._firstRowStripe = tempTableElementStyle;
				this._firstRowStripSize = this.FirstRowStripSize;
				tempTableElementStyle.Detach(true);
			}

			if((tempTableElementStyle = this.SecondRowStripe) != null)
			{
				this._secondRowStripe = tempTableElementStyle;
				this._secondRowStripSize = this.SecondRowStripSize;
				tempTableElementStyle.Detach(true);
			}

			if((tempTableElementStyle = this.LastColumn) != null)
			{
				this._lastColumn = tempTableElementStyle;
				tempTableElementStyle.Detach(true);
			}

			if((tempTableElementStyle = this.FirstColumn) != null)
			{
				this._firstColumn = tempTableElementStyle;
				tempTableElementStyle.Detach(true);
			}

			if((tempTableElementStyle = this.HeaderRow) != null)
			{
				this._headerRow = tempTableElementStyle;
				tempTableElementStyle.Detach(true);
			}

			if((tempTableElementStyle = this.TotalRow) != null)
			{
				this._totalRow = tempTableElementStyle;
				tempTableElementStyle.Detach(true);
			}

			if((tempTableElementStyle = this.FirstHeaderCell) != null)
			{
                this._firstHeaderCell = tempTableElementStyle;
				tempTableElementStyle.Detach(true);
			}

			if((tempTableElementStyle = this.LastHeaderCell) != null)
			{
				this._lastHeaderCell = tempTableElementStyle;
				tempTableElementStyle.Detach(true);
			}

			if((tempTableElementStyle = this.FirstTotalCell) != null)
			{
				this._firstTotalCell = tempTableElementStyle;
				tempTableElementStyle.Detach(true);
			}

			if((tempTableElementStyle = this.LastTotalCell) != null)
			{
				this._lastTotalCell = tempTableElementStyle;
				tempTableElementStyle.Detach(true);
			}

			// The fifteen extra elements from here on are captured the same way as the standard
			// ones above, so a detached copy keeps them even though the serializers do not write
			// them.
			if((tempTableElementStyle = this.ReportFilterLabels) != null)
			{
				this._reportFilterLabels = tempTableElementStyle;
				tempTableElementStyle.Detach(true);
			}

			if((tempTableElementStyle = this.ReportFilterValues) != null)
			{
				this._reportFilterValues = tempTableElementStyle;
				tempTableElementStyle.Detach(true);
			}

			if((tempTableElementStyle = this.SubtotalColumn1) != null)
			{
				this._subtotalColumn1 = tempTableElementStyle;
				tempTableElementStyle.Detach(true);
			}

			if((tempTableElementStyle = this.SubtotalColumn2) != null)
			{
				this._subtotalColumn2 = tempTableElementStyle;
				tempTableElementStyle.Detach(true);
			}

			if((tempTableElementStyle = this.SubtotalColumn3) != null)
			{
				this._subtotalColumn3 = tempTableElementStyle;
				tempTableElementStyle.Detach(true);
			}

			if((tempTableElementStyle = this.BlankRow) != null)
			{
				this._blankRow = tempTableElementStyle;
				tempTableElementStyle.Detach(true);
			}

			if((tempTableElementStyle = this.SubtotalRow1) != null)
			{
				this._subtotalRow1 = tempTableElementStyle;
				tempTableElementStyle.Detach(true);
			}

			if((tempTableElementStyle = this.SubtotalRow2) != null)
			{
				this._subtotalRow2 = tempTableElementStyle;
				tempTableElementStyle.Detach(true);
			}

			if((tempTableElementStyle = this.SubtotalRow3) != null)
			{
				this._subtotalRow3 = tempTableElementStyle;
				tempTableElementStyle.Detach(true);
			}

			if((tempTableElementStyle = this.ColumnSubheading1) != null)
			{
                this._columnSubheading1 = tempTableElementStyle;
				tempTableElementStyle.Detach(true);
			}

			if((tempTableElementStyle = this.ColumnSubheading2) != null)
			{
                this._columnSubheading2 = tempTableElementStyle;
				tempTableElementStyle.Detach(true);
			}

			if((tempTableElementStyle = this.ColumnSubheading3) != null)
			{
                this._columnSubheading3 = tempTableElementStyle;
				tempTableElementStyle.Detach(true);
			}

			if((tempTableElementStyle = this.RowSubheading1) != null)
			{
				this._rowSubheading1 = tempTableElementStyle;
				tempTableElementStyle.Detach(true);
			}

			if((tempTableElementStyle = this.RowSubheading2) != null)
			{
				this._rowSubheading2 = tempTableElementStyle;
				tempTableElementStyle.Detach(true);
			}

			if((tempTableElementStyle = this.RowSubheading3) != null)
			{
				this._rowSubheading3 = tempTableElementStyle;
				tempTableElementStyle.Detach(true);
			}

			// The owner is cleared before the native style is deleted; no property is read after
			// this point, so the missing owner is never used.
			this.Owner = null;

			// Delete is called on the native style itself. Afterwards the object holds only its
			// fields, and a later Attach is needed to link it to a workbook again.
			this.NativeStyle.Delete();
			this.NativeStyle = null;

			// Cleared last, so every property read above still went to the native style.
			this.IsAttached = false;
		}

		/// <summary>
		/// The hash uses Name, which reads the native name while attached, the same value Equals
		/// compares.
		/// </summary>
		public override int GetHashCode()
		{
			// The hash follows Name, so a style's name should stay unchanged while it is a key in
			// a hash-based collection.
			return this.Name.GetHashCode();
		}

		/// <summary>
		/// Two styles are equal when their names match, whatever their element styles or mode. A
		/// string also compares equal to a style with that name, compared ordinally and
		/// case-sensitively, so a style named TableStyleLight1 equals "TableStyleLight1". Null or
		/// any other type gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			bool result = false;
			if (obj is TableStyle)
			{
				result = ((TableStyle)obj).Name.Equals(this.Name);
			}
			else if (obj is string)
			{
				result = this.Name.Equals(obj);
			}
			return result;
		}

		[Obsolete("This event has been deprecated.")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises the obsolete PropertyChanged event. Every setter here calls it after a real
		/// change; with no subscribers it does nothing.
		/// </summary>
		internal void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Detached stripe sizes, 1 by default. The setters keep them within 1 to 9, but XML and
		/// binary deserialization assign them directly without that check.
		/// </summary>
		private int _firstColumnStripSize = 1;
		private int _secondColumnStripSize = 1;
		private int _firstRowStripSize = 1;
		private int _secondRowStripSize = 1;
		/// <summary>
		/// Detached name. It is empty after the parameterless constructor until deserialization or
		/// the setter fills it.
		/// </summary>
		private string _name = "";

		/// <summary>
		/// Gets or sets the relative size of the striping to apply to the first column of banded columns in a data region
		/// </summary>
		/// <seealso cref="FirstColumn"/>
		/// <seealso cref="WholeTable"/>
		/// <seealso cref="SecondRowStripSize"/>
		/// <seealso cref="FirstRowStripSize"/>
		/// <seealso cref="SecondColumnStripSize"/>
		/// <seealso cref="SecondRowStripe"/>
		/// <seealso cref="SecondColumnStripe"/>
		/// <seealso cref="LastTotalCell"/>
		/// <seealso cref="LastHeaderCell"/>
		/// <seealso cref="FirstTotalCell"/>
		/// <seealso cref="FirstHeaderCell"/>
		/// <seealso cref="FirstRowStripe"/>
		/// <seealso cref="FirstColumnStripe"/>
		/// <seealso cref="LastColumn"/>
		/// <seealso cref="TotalRow"/>
		/// <seealso cref="HeaderRow"/>
		[DefaultValue(1)]
		[FpDescriptionAttribute("TableStyle.FirstColumnStripSize")]
		public int FirstColumnStripSize
		{
			// Attached, this is the native StripeSize of the FirstColumnStripe element, or 1 when
			// that element is undefined. A size set on a style with no defined first column stripe
			// therefore may still read back as 1.
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.FirstColumnStripe) ? 
						this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.FirstColumnStripe].StripeSize : 1;
				}
				return _firstColumnStripSize;
			}
			set
			{
				// The allowed range is 1 to 9 inclusive and is checked before the change test: 0
				// and 10 throw, 1 and 9 are accepted.
				if((value < 1) || (value > 9))
				{
					throw new ArgumentOutOfRangeException(SpreadResources.Strings.GetString("Table.StripeSizeMessage"));
				}
				if(this.FirstColumnStripSize != value)
				{
					if(IsAttached)
					{
						// While attached the size is written onto the native FirstColumnStripe
						// element through the indexer without checking IsDefined first.
						var tableStyleElement = this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.FirstColumnStripe];
						tableStyleElement.StripeSize = value;
					}
					else
					{
						_firstColumnStripSize = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);

					}
					// Raised in both modes after a real change, like the element setters.
					OnPropertyChanged("FirstColumnStripSize");
				}
			}
		}

		/// <summary>
		/// Gets or sets the relative size of the striping to apply to the second column of banded columns in a data region
		/// </summary>
		/// <seealso cref="FirstColumn"/>
		/// <seealso cref="WholeTable"/>
		/// <seealso cref="SecondRowStripSize"/>
		/// <seealso cref="FirstRowStripSize"/>
		/// <seealso cref="FirstColumnStripSize"/>
		/// <seealso cref="SecondRowStripe"/>
		/// <seealso cref="SecondColumnStripe"/>
		/// <seealso cref="LastTotalCell"/>
		/// <seealso cref="LastHeaderCell"/>
		/// <seealso cref="FirstTotalCell"/>
		/// <seealso cref="FirstHeaderCell"/>
		/// <seealso cref="FirstRowStripe"/>
		/// <seealso cref="FirstColumnStripe"/>
		/// <seealso cref="LastColumn"/>
		/// <seealso cref="TotalRow"/>
		/// <seealso cref="HeaderRow"/>
		[DefaultValue(1)]
		[FpDescriptionAttribute("TableStyle.SecondColumnStripSize")]
		public int SecondColumnStripSize
		{
			// Same reading as FirstColumnStripSize but for the SecondColumnStripe element; an
			// undefined element reads as 1.
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.SecondColumnStripe) ?
						this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SecondColumnStripe].StripeSize : 1;
				}
				return _secondColumnStripSize;
			}
			set
			{
				// Same 1 to 9 limit as the other three sizes; for example 5 passes, 12 throws
				// ArgumentOutOfRangeException.
				if((value < 1) || (value > 9))
				{
					throw new ArgumentOutOfRangeException(SpreadResources.Strings.GetString("Table.StripeSizeMessage"));
				}
				if(this.SecondColumnStripSize != value)
				{
					if(IsAttached)
					{
						// Written to the SecondColumnStripe native element, so the two column
						// stripes keep separate sizes.
						var tableStyleElement = this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SecondColumnStripe];
						tableStyleElement.StripeSize = value;
					}
					else
					{
						_secondColumnStripSize = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);

					}
					OnPropertyChanged("SecondColumnStripSize");
				}
			}			
		}

		/// <summary>
		/// Gets or sets the relative size of the striping to apply to the first row of banded columns in a data region
		/// </summary>
		/// <seealso cref="FirstColumn"/>
		/// <seealso cref="WholeTable"/>
		/// <seealso cref="SecondRowStripSize"/>
		/// <seealso cref="SecondRowStripSize"/>
		/// <seealso cref="SecondColumnStripSize"/>
		/// <seealso cref="SecondRowStripe"/>
		/// <seealso cref="SecondColumnStripe"/>
		/// <seealso cref="LastTotalCell"/>
		/// <seealso cref="LastHeaderCell"/>
		/// <seealso cref="FirstTotalCell"/>
		/// <seealso cref="FirstHeaderCell"/>
		/// <seealso cref="FirstRowStripe"/>
		/// <seealso cref="FirstColumnStripe"/>
		/// <seealso cref="LastColumn"/>
		/// <seealso cref="TotalRow"/>
		/// <seealso cref="HeaderRow"/>
		[DefaultValue(1)]
		[FpDescriptionAttribute("TableStyle.FirstRowStripSize")]
		public int FirstRowStripSize
		{
			// Reads the size of the FirstRowStripe element while attached, or 1 if that element is
			// undefined.
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.FirstRowStripe) ? 
						this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.FirstRowStripe].StripeSize : 1;
				}
				return _firstRowStripSize;
			}
			set
			{
				// Range check first; an out-of-range value throws even while detached, where no
				// native element is involved.
				if((value < 1) || (value > 9))
				{
					throw new ArgumentOutOfRangeException(SpreadResources.Strings.GetString("Table.StripeSizeMessage"));
				}
				if(this.FirstRowStripSize != value)
				{
					if(IsAttached)
					{
						// While attached only the native stripe size changes; the detached field
						// keeps the 1 Attach set until Detach copies the native size into it.
						var tableStyleElement = this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.FirstRowStripe];
						tableStyleElement.StripeSize = value;
					}
					else
					{
						_firstRowStripSize = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);

					}
					OnPropertyChanged("FirstRowStripSize");
				}
			}
		}

		/// <summary>
		/// Gets or sets the relative size of the striping to apply to the second row of banded columns in a data region
		/// </summary>
		/// <seealso cref="FirstColumn"/>
		/// <seealso cref="WholeTable"/>
		/// <seealso cref="FirstRowStripSize"/>
		/// <seealso cref="FirstRowStripSize"/>
		/// <seealso cref="SecondColumnStripSize"/>
		/// <seealso cref="SecondRowStripe"/>
		/// <seealso cref="SecondColumnStripe"/>
		/// <seealso cref="LastTotalCell"/>
		/// <seealso cref="LastHeaderCell"/>
		/// <seealso cref="FirstTotalCell"/>
		/// <seealso cref="FirstHeaderCell"/>
		/// <seealso cref="FirstRowStripe"/>
		/// <seealso cref="FirstColumnStripe"/>
		/// <seealso cref="LastColumn"/>
		/// <seealso cref="TotalRow"/>
		/// <seealso cref="HeaderRow"/>
		[DefaultValue(1)]
		[FpDescriptionAttribute("TableStyle.SecondRowStripSize")]
		public int SecondRowStripSize
		{
			// Reads the size of the SecondRowStripe element while attached, with 1 for an
			// undefined element.
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.SecondRowStripe) ?
						this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SecondRowStripe].StripeSize : 1;
				}
				return _secondRowStripSize;
			}
			set
			{
				// Same 1 to 9 limit as the other sizes.
				if((value < 1) || (value > 9))
				{
					throw new ArgumentOutOfRangeException(SpreadResources.Strings.GetString("Table.StripeSizeMessage"));
				}
				if(this.SecondRowStripSize != value)
				{
					if(IsAttached)
					{
						// Written to the SecondRowStripe native element; the repaint and event
						// follow the same rules as in the element setters.
						var tableStyleElement = this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SecondRowStripe];
						tableStyleElement.StripeSize = value;
					}
					else
					{
						_secondRowStripSize = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);

					}
					OnPropertyChanged("SecondRowStripSize");
				}
			}
		}

		/// <summary>
		/// Designer code generation skips this property; the name reaches generated code through
		/// the constructor argument built by TableStyleConverter.
		/// </summary>
		[DefaultValue( "" )]
		[FpDescriptionAttribute("TableStyle.Name")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Name
		{
			// Attached, the name is the native style's name; detached, it is the local field.
			get
			{
				return IsAttached ?
					this.NativeStyle.Name : 
					this._name;
			}
			// Only code in this assembly can rename. Null throws ArgumentNullException; an
			// unchanged name does nothing and raises no event.
			internal set
			{
				if (value == null)
				{
					throw new ArgumentNullException(SpreadResources.Strings.GetString("TableStyle.NameCannotBeNull"));
				}
				if (this.Name != value)
				{
					if (IsAttached)
					{
						// While attached the native name is not edited in place. NativeStyle is
						// replaced by whatever the owner's DuplicateTableStyle returns for the
						// current native style and the new name, and no repaint is requested here.
						this.NativeStyle = Owner.DuplicateTableStyle(NativeStyle, value);
					}
					else
					{
						_name = value;
					}
					OnPropertyChanged("Name");
				}
			}
		}

		/// <summary>
		/// Detached storage for the whole table element. It is one of the thirteen standard
		/// elements that both serializers write.
		/// </summary>
		private TableElementStyle _wholeTable;

		/// <summary>
		/// Tied to the WholeTable native element type. HasWholeTable answers the same
		/// defined-or-not question without converting the formatting.
		/// </summary>
		[DefaultValue( null )]
		[FpDescriptionAttribute("TableStyle.WholeTable")]
		public TableElementStyle WholeTable
		{
			// Reads follow the shared pattern: native formatting converted against Owner while
			// attached, the field while detached.
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.WholeTable) ? 
						DifferentialFormatExtensions.ToTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.WholeTable].Formatting, Owner) :
						null;
				}
				return _wholeTable;
			}
			set
			{
				// Attached, a null value clears the WholeTable formatting; a non-null value is
				// applied onto it with ApplyTableElementStyle.
				if(this.WholeTable != value)
				{
					if(IsAttached)
					{
						if(value != null)
						{
							DifferentialFormatExtensions.ApplyTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.WholeTable].Formatting, value);
						}
						else
						{
							this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.WholeTable].Formatting.Clear();
						}
					}
					else
					{
						_wholeTable = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);

					}
					OnPropertyChanged("WholeTable");
				}
			}
		}

		/// <summary>
		/// Detached storage for the header row element, written by both serializers and cloned by
		/// the copy constructor.
		/// </summary>
		private TableElementStyle _headerRow;

		/// <summary>
		/// Tied to the HeaderRow native element type. HasHeaderRow gives the same defined-or-not
		/// test without conversion.
		/// </summary>
		[DefaultValue( null )]
		[FpDescriptionAttribute("TableStyle.HeaderRow")]
		public TableElementStyle HeaderRow
		{
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.HeaderRow) ?
						DifferentialFormatExtensions.ToTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.HeaderRow].Formatting, Owner) :
						null;
				}
				return _headerRow;
			}
			set
			{
				// Same setter order as the other elements: change test, native write or field
				// store, optional repaint, then the event.
				if(this.HeaderRow != value)
				{
					if(IsAttached)
					{
						if(value != null)
						{
							DifferentialFormatExtensions.ApplyTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.HeaderRow].Formatting, value);
						}
						else
						{
							this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.HeaderRow].Formatting.Clear();
						}
					}
					else
					{
						_headerRow = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);

					}
					OnPropertyChanged("HeaderRow");
				}
			}
		}

		/// <summary>
		/// Detached storage for the total row element.
		/// </summary>
		private TableElementStyle _totalRow;

		/// <summary>
		/// Tied to the TotalRow native element type; HasTotalRow is its cheap presence test.
		/// </summary>
		[DefaultValue( null )]
		[FpDescriptionAttribute("TableStyle.TotalRow")]
		public TableElementStyle TotalRow
		{
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.TotalRow) ?
						DifferentialFormatExtensions.ToTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.TotalRow].Formatting, Owner) :
						null;
				}
				return _totalRow;
			}
			set
			{
				if(this.TotalRow != value)
				{
					if(IsAttached)
					{
						if(value != null)
						{
							DifferentialFormatExtensions.ApplyTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.TotalRow].Formatting, value);
						}
						else
						{
							this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.TotalRow].Formatting.Clear();
						}
					}
					else
					{
						_totalRow = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);

					}
					OnPropertyChanged("TotalRow");
				}
			}
		}

		/// <summary>
		/// Detached storage for the first column element.
		/// </summary>
		private TableElementStyle _firstColumn;

		/// <summary>
		/// Tied to the FirstColumn native element type. It is the first element written by
		/// SerializeElements.
		/// </summary>
		[DefaultValue( null )]
		[FpDescriptionAttribute("TableStyle.FirstColumn")]
		public TableElementStyle FirstColumn
		{
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.FirstColumn) ?
						DifferentialFormatExtensions.ToTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.FirstColumn].Formatting, Owner) :
						null;
				}
				return _firstColumn;
			}
			set
			{
				if(this.FirstColumn != value)
				{
					if(IsAttached)
					{
						if(value != null)
						{
							DifferentialFormatExtensions.ApplyTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.FirstColumn].Formatting, value);
						}
						else
						{
							this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.FirstColumn].Formatting.Clear();
						}
					}
					else
					{
						_firstColumn = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);

					}
					OnPropertyChanged("FirstColumn");
				}
			}
		}

		/// <summary>
		/// Detached storage for the last column element.
		/// </summary>
		private TableElementStyle _lastColumn;

		/// <summary>
		/// Tied to the LastColumn native element type.
		/// </summary>
		[DefaultValue( null )]
		[FpDescriptionAttribute("TableStyle.LastColumn")]
		public TableElementStyle LastColumn
		{
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.LastColumn) ?
						DifferentialFormatExtensions.ToTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.LastColumn].Formatting, Owner) :
						null;
				}
				return _lastColumn;
			}
			set
			{
				if(this.LastColumn != value)
				{
					if(IsAttached)
					{
						if(value != null)
						{
							DifferentialFormatExtensions.ApplyTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.LastColumn].Formatting, value);
						}
						else
						{
							this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.LastColumn].Formatting.Clear();
						}
					}
					else
					{
						_lastColumn = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);

					}
					OnPropertyChanged("LastColumn");
				}
			}
		}

		/// <summary>
		/// Detached storage for the first row stripe element. Its size lives separately in
		/// FirstRowStripSize, which reads 1 while this element is undefined.
		/// </summary>
		private TableElementStyle _firstRowStripe;

		/// <summary>
		/// Tied to the FirstRowStripe native element type. Detach copies FirstRowStripSize only
		/// when this getter returns non-null.
		/// </summary>
		[DefaultValue( null )]
		[FpDescriptionAttribute("TableStyle.FirstRowStripe")]
		public TableElementStyle FirstRowStripe
		{
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.FirstRowStripe) ?
						DifferentialFormatExtensions.ToTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.FirstRowStripe].Formatting, Owner) :
						null;
				}
				return _firstRowStripe;
			}
			set
			{
				if(this.FirstRowStripe != value)
				{
					if(IsAttached)
					{
						if(value != null)
						{
							DifferentialFormatExtensions.ApplyTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.FirstRowStripe].Formatting, value);
						}
						else
						{
							this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.FirstRowStripe].Formatting.Clear();
						}
					}
					else
					{
						_firstRowStripe = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);

					}
					OnPropertyChanged("FirstRowStripe");
				}
			}
		}

		/// <summary>
		/// Detached storage for the second row stripe element, paired with SecondRowStripSize.
		/// </summary>
		private TableElementStyle _secondRowStripe;

		/// <summary>
		/// Tied to the SecondRowStripe native element type.
		/// </summary>
		[DefaultValue( null )]
		[FpDescriptionAttribute("TableStyle.SecondRowStripe")]
		public TableElementStyle SecondRowStripe
		{
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.SecondRowStripe) ?
						DifferentialFormatExtensions.ToTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SecondRowStripe].Formatting, Owner) :
						null;
				}
				return _secondRowStripe;
			}
			set
			{
				if(this.SecondRowStripe != value)
				{
					if(IsAttached)
					{
						if(value != null)
						{
							DifferentialFormatExtensions.ApplyTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SecondRowStripe].Formatting, value);
						}
						else
						{
							this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SecondRowStripe].Formatting.Clear();
						}
					}
					else
					{
						_secondRowStripe = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);

					}
					OnPropertyChanged("SecondRowStripe");
				}
			}
		}

		/// <summary>
		/// Detached storage for the first column stripe element, paired with FirstColumnStripSize.
		/// </summary>
		private TableElementStyle _firstColumnStripe;

		/// <summary>
		/// Tied to the FirstColumnStripe native element type; clearing it while attached may change
		/// what FirstColumnStripSize reports, since that getter falls back to 1 for an undefined
		/// element.
		/// </summary>
		[DefaultValue( null )]
		[FpDescriptionAttribute("TableStyle.FirstColumnStripe")]
		public TableElementStyle FirstColumnStripe
		{
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.FirstColumnStripe) ?
						DifferentialFormatExtensions.ToTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.FirstColumnStripe].Formatting, Owner) :
						null;
				}
				return this._firstColumnStripe;
			}
			set
			{
				if(this.FirstColumnStripe != value)
				{
					if(IsAttached)
					{
						if(value != null)
						{
							DifferentialFormatExtensions.ApplyTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.FirstColumnStripe].Formatting, value);
						}
						else
						{
							this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.FirstColumnStripe].Formatting.Clear();
						}
					}
					else
					{
						_firstColumnStripe = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);

					}
					OnPropertyChanged("FirstColumnStripe");
				}
			}
		}

		/// <summary>
		/// Detached storage for the second column stripe element, paired with
		/// SecondColumnStripSize.
		/// </summary>
		private TableElementStyle _secondColumnStripe;

		/// <summary>
		/// Tied to the SecondColumnStripe native element type.
		/// </summary>
		[DefaultValue( null )]
		[FpDescriptionAttribute("TableStyle.SecondColumnStripe")]
		public TableElementStyle SecondColumnStripe
		{
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.SecondColumnStripe) ?
						DifferentialFormatExtensions.ToTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SecondColumnStripe].Formatting, Owner) :
						null;
				}
				return _secondColumnStripe;
			}
			set
			{
				if(this.SecondColumnStripe != value)
				{
					if(IsAttached)
					{
						if(value != null)
						{
							DifferentialFormatExtensions.ApplyTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SecondColumnStripe].Formatting, value);
						}
						else
						{
							this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SecondColumnStripe].Formatting.Clear();
						}
					}
					else
					{
						_secondColumnStripe = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);

					}
					OnPropertyChanged("SecondColumnStripe");
				}
			}
		}

		/// <summary>
		/// Detached storage for the first header cell element.
		/// </summary>
		private TableElementStyle _firstHeaderCell;

		/// <summary>
		/// Tied to the FirstHeaderCell native element type; HasFirstHeaderCell is its presence
		/// test.
		/// </summary>
		[DefaultValue( null )]
		[FpDescriptionAttribute("TableStyle.FirstHeaderCell")]
		public TableElementStyle FirstHeaderCell
		{
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.FirstHeaderCell) ?
						DifferentialFormatExtensions.ToTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.FirstHeaderCell].Formatting, Owner) :
						null;
				}
				return _firstHeaderCell;
			}
			set
			{
				if(this.FirstHeaderCell != value)
				{
					if(IsAttached)
					{
						if(value != null)
						{
							DifferentialFormatExtensions.ApplyTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.FirstHeaderCell].Formatting, value);
						}
						else
						{
							this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.FirstHeaderCell].Formatting.Clear();
						}
					}
					else
					{
						_firstHeaderCell = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);

					}
					OnPropertyChanged("FirstHeaderCell");
				}
			}
		}

		/// <summary>
		/// Detached storage for the last header cell element.
		/// </summary>
		private TableElementStyle _lastHeaderCell;

		/// <summary>
		/// Tied to the LastHeaderCell native element type.
		/// </summary>
		[DefaultValue( null )]
		[FpDescriptionAttribute("TableStyle.LastHeaderCell")]
		public TableElementStyle LastHeaderCell
		{
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.LastHeaderCell) ?
						DifferentialFormatExtensions.ToTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.LastHeaderCell].Formatting, Owner)
						: null;
				}
				return _lastHeaderCell;
			}
			set
			{
				if(this.LastHeaderCell != value)
				{
					if(IsAttached)
					{
						if(value != null)
						{
							DifferentialFormatExtensions.ApplyTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.LastHeaderCell].Formatting, value);
						}
						else
						{
							this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.LastHeaderCell].Formatting.Clear();
						}
					}
					else
					{
						_lastHeaderCell = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);

					}
					OnPropertyChanged("LastHeaderCell");
				}
			}
		}

		/// <summary>
		/// Detached storage for the first total cell element.
		/// </summary>
		private TableElementStyle _firstTotalCell;

		/// <summary>
		/// Tied to the FirstTotalCell native element type.
		/// </summary>
		[DefaultValue( null )]
		[FpDescriptionAttribute("TableStyle.FirstTotalCell")]
		public TableElementStyle FirstTotalCell
		{
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.FirstTotalCell) ?
						DifferentialFormatExtensions.ToTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.FirstTotalCell].Formatting, Owner)
						: null;
				}
				return _firstTotalCell;
			}
			set
			{
				if(this.FirstTotalCell != value)
				{
					if(IsAttached)
					{
						if(value != null)
						{
							DifferentialFormatExtensions.ApplyTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.FirstTotalCell].Formatting, value);
						}
						else
						{
							this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.FirstTotalCell].Formatting.Clear();
						}
					}
					else
					{
						_firstTotalCell = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);

					}
					OnPropertyChanged("FirstTotalCell");
				}
			}
		}

		/// <summary>
		/// Detached storage for the last total cell element, the last of the thirteen standard
		/// elements.
		/// </summary>
		private TableElementStyle _lastTotalCell;

		/// <summary>
		/// Tied to the LastTotalCell native element type; HasLastTotalCell is its presence test.
		/// </summary>
		[DefaultValue( null )]
		[FpDescriptionAttribute("TableStyle.LastTotalCell")]
		public TableElementStyle LastTotalCell
		{
			get
			{
				if (IsAttached)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.LastTotalCell) ?
						DifferentialFormatExtensions.ToTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.LastTotalCell].Formatting, Owner) :
						null;
				}
				return _lastTotalCell;
			}
			set
			{
				if(this.LastTotalCell != value)
				{
					if(IsAttached)
					{
						if(value != null)
						{
							DifferentialFormatExtensions.ApplyTableElementStyle(this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.LastTotalCell].Formatting, value);
						}
						else
						{
							this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.LastTotalCell].Formatting.Clear();
						}
					}
					else
					{
						_lastTotalCell = value;
					}
					if (!SuppressSync && IsAttached)
					{
						Owner.InvalidateTableStyleCells(this.NativeStyle);

					}
					OnPropertyChanged("LastTotalCell");
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TableStyle"/> class with the 
		/// specified name.
		/// </summary>
		/// <param name="name">The name of the new table style.</param>
		public TableStyle( string name )
			: this( name, null )
		{
		}

		/// <summary>
		/// Wraps an existing native style. The object starts attached, and its detached fields stay
		/// at their defaults until Detach fills them.
		/// </summary>
		internal TableStyle(GrapeCity.Spreadsheet.ITableStyle tableStyle, RalraNoWorkbook owner)
		{
			Attach((GrapeCity.Spreadsheet.TableStyle)tableStyle, owner);
		}

		/// <summary>
		/// Leaves the object detached with an empty name, no elements and stripe sizes of 1, for
		/// property setters or deserialization to fill in.
		/// </summary>
		internal TableStyle()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TableStyle"/> class with the 
		/// specified name.
		/// </summary>
		/// <param name="name">The name of the new table style.</param>
		/// <param name="source">The table style to use as the basis for the cloned table.</param>
		public TableStyle( string name, TableStyle source)
		{
			// The name is checked before anything is read from source, so a null name fails
			// without touching it.
			if (name == null)
			{
				throw new ArgumentNullException(SpreadResources.Strings.GetString("TableStyle.NameCannotBeNull"));
			}
			this._name = name;
			// The new style is always detached and takes its name from the argument, not from
			// source. Source may be attached or detached because it is read through its
			// properties. Each non-null element it returns is passed through Clone and stored in
			// the matching field, covering all 28 elements.
			if (source != null)
			{
				TableElementStyle tempTableElementStyle = null;
				this._headerRow = (tempTableElementStyle = source.HeaderRow) != null ? (TableElementStyle)tempTableElementStyle.Clone() : null;
				this._totalRow = (tempTableElementStyle = source.TotalRow) != null ? (TableElementStyle)tempTableElementStyle.Clone() : null;
				this._firstColumn = (tempTableElementStyle = source.FirstColumn) != null ? (TableElementStyle)tempTableElementStyle.Clone() : null;
				this._lastColumn = (tempTableElementStyle = source.LastColumn) != null ? (TableElementStyle)tempTableElementStyle.Clone() : null;
				this._firstRowStripe = (tempTableElementStyle = source.FirstRowStripe) != null ? (TableElementStyle)tempTableElementStyle.Clone() : null;
				this._secondRowStripe = (tempTableElementStyle = source.SecondRowStripe) != null ? (TableElementStyle)tempTableElementStyle.Clone() : null;
				this._firstColumnStripe = (tempTableElementStyle = source.FirstColumnStripe) != null ? (TableElementStyle)tempTableElementStyle.Clone() : null;
				this._secondColumnStripe = (tempTableElementStyle = source.SecondColumnStripe) != null ? (TableElementStyle)tempTableElementStyle.Clone() : null;
				this._firstHeaderCell = (tempTableElementStyle = source.FirstHeaderCell) != null ? (TableElementStyle)tempTableElementStyle.Clone() : null;
				this._lastHeaderCell = (tempTableElementStyle = source.LastHeaderCell) != null ? (TableElementStyle)tempTableElementStyle.Clone() : null;
				this._firstTotalCell = (tempTableElementStyle = source.FirstTotalCell) != null ? (TableElementStyle)tempTableElementStyle.Clone() : null;
				this._lastTotalCell = (tempTableElementStyle = source.LastTotalCell) != null ? (TableElementStyle)tempTableElementStyle.Clone() : null;
				this._wholeTable = (tempTableElementStyle = source.WholeTable) != null ? (TableElementStyle)tempTableElementStyle.Clone() : null;
				this._reportFilterLabels = (tempTableElementStyle = source.ReportFilterLabels) != null ? (TableElementStyle)tempTableElementStyle.Clone() : null;
				this._reportFilterValues = (tempTableElementStyle = source.ReportFilterValues) != null ? (TableElementStyle)tempTableElementStyle.Clone() : null;
				// Stripe sizes are plain integers. For an attached source an undefined stripe
				// gives 1, the same as the default.
				this._firstColumnStripSize = source.FirstColumnStripSize;
				this._firstRowStripSize = source.FirstRowStripSize;
				this._secondColumnStripSize = source.SecondColumnStripSize;
				this._secondRowStripSize = source.SecondRowStripSize;
				this._subtotalColumn1 = (tempTableElementStyle = source.SubtotalColumn1) != null ? (TableElementStyle)tempTableElementStyle.Clone() : null;
				this._subtotalColumn2 = (tempTableElementStyle = source.SubtotalColumn2) != null ? (TableElementStyle)tempTableElementStyle.Clone() : null;
				this._subtotalColumn3 = (tempTableElementStyle = source.SubtotalColumn3) != null ? (TableElementStyle)tempTableElementStyle.Clone() : null;
				this._blankRow = (tempTableElementStyle = source.BlankRow) != null ? (TableElementStyle)tempTableElementStyle.Clone() : null;
				this._subtotalRow1 = (tempTableElementStyle = source.SubtotalRow1) != null ? (TableElementStyle)tempTableElementStyle.Clone() : null;
				this._subtotalRow2 = (tempTableElementStyle = source.SubtotalRow2) != null ? (TableElementStyle)tempTableElementStyle.Clone() : null;
				this._subtotalRow3 = (tempTableElementStyle = source.SubtotalRow3) != null ? (TableElementStyle)tempTableElementStyle.Clone() : null;
				this._columnSubheading1 = (tempTableElementStyle = source.ColumnSubheading1) != null ? (TableElementStyle)tempTableElementStyle.Clone() : null;
				this._columnSubheading2 = (tempTableElementStyle = source.ColumnSubheading2) != null ? (TableElementStyle)tempTableElementStyle.Clone() : null;
				this._columnSubheading3 = (tempTableElementStyle = source.ColumnSubheading3) != null ? (TableElementStyle)tempTableElementStyle.Clone() : null;
				this._rowSubheading1 = (tempTableElementStyle = source.RowSubheading1) != null ? (TableElementStyle)tempTableElementStyle.Clone() : null;
				this._rowSubheading2 = (tempTableElementStyle = source.RowSubheading2) !=  null ? (TableElementStyle)tempTableElementStyle.Clone() : null;
				this._rowSubheading3 = (tempTableElementStyle = source.RowSubheading3) != null ? (TableElementStyle)tempTableElementStyle.Clone() : null;
			}
		}

		/// <summary>
		/// Frees all resources used by this instance.
		/// </summary>
		/// <remarks>
		/// <para class="clsChangedText">This method has been deprecated. It has been handled automatically, calling this method will now have no effect</para>
		/// </remarks>
		[Obsolete("This method has been deprecated. It has been handled automatically, calling this method will now have no effect")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Dispose()
		{
			// NOTE: no unmanaged resources to release
		}

        #region ISerializeSupport Members

        /// <summary>
        /// Explicit interface entry for XML saving. It forwards to SerializeElements, which
        /// subclasses can override.
        /// </summary>
        bool ISerializeSupport.Serialize(XmlTextWriter writer)
        {
            return SerializeElements(writer);
        }

        /// <summary>
        /// Writes the name as a StyleName attribute, then one child element for each non-null
        /// element style and each stripe size other than 1, in a fixed order. Only the thirteen
        /// header, total, column, stripe and whole-table elements are written; the report filter,
        /// subtotal, blank row and subheading elements do not appear. Reading through the
        /// properties means an attached style is written from its native formatting. Always returns
        /// true.
        /// </summary>
        internal virtual bool SerializeElements(XmlTextWriter writer)
        {
            // The attribute must come before any child content, while the writer is still on the
            // enclosing start tag.
            writer.WriteAttributeString("StyleName", this.Name);
            TableElementStyle temp;
            if ((temp = FirstColumn) != null)
            {
                // Each element goes to the shared Serializer under its property name, and
                // Deserialize matches on exactly these names.
                Serializer.SerializeObject(temp, "FirstColumn", writer, Assembly.GetExecutingAssembly());
            }
            if ((temp = FirstColumnStripe) != null)
            {
                Serializer.SerializeObject(temp, "FirstColumnStripe", writer, Assembly.GetExecutingAssembly());
            }
            int tempSize;
            // A size of 1 is left out, and a reader that finds no size element keeps the default
            // 1. For example, size 2 is written as a FirstColumnStripSize element with text 2,
            // while size 1 writes nothing.
            if ((tempSize = FirstColumnStripSize) != 1)
            {
                // InvariantCulture keeps the digits readable by XmlConvert.ToInt32 on load,
                // whatever the current culture.
                writer.WriteElementString("FirstColumnStripSize", tempSize.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            if ((temp = FirstHeaderCell) != null)
            {
                Serializer.SerializeObject(temp, "FirstHeaderCell", writer, Assembly.GetExecutingAssembly());
            }
            if ((temp = FirstRowStripe) != null)
            {
                Serializer.SerializeObject(temp, "FirstRowStripe", writer, Assembly.GetExecutingAssembly());
            }
            if ((tempSize = FirstRowStripSize) != 1)
            {
                writer.WriteElementString("FirstRowStripSize", tempSize.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            if ((temp = FirstTotalCell) != null)
            {
                Serializer.SerializeObject(temp, "FirstTotalCell", writer, Assembly.GetExecutingAssembly());
            }
            if ((temp = HeaderRow) != null)
            {
                Serializer.SerializeObject(temp, "HeaderRow", writer, Assembly.GetExecutingAssembly());
            }
            if ((temp = LastColumn) != null)
            {
                Serializer.SerializeObject(temp, "LastColumn", writer, Assembly.GetExecutingAssembly());
            }
            if ((temp = LastHeaderCell) != null)
            {
                Serializer.SerializeObject(temp, "LastHeaderCell", writer, Assembly.GetExecutingAssembly());
            }
            if ((temp = LastTotalCell) != null)
            {
                Serializer.SerializeObject(temp, "LastTotalCell", writer, Assembly.GetExecutingAssembly());
            }
            if ((temp = SecondColumnStripe) != null)
            {
                Serializer.SerializeObject(temp, "SecondColumnStripe", writer, Assembly.GetExecutingAssembly());
            }
            if ((tempSize = SecondColumnStripSize) != 1)
            {
                writer.WriteElementString("SecondColumnStripSize", tempSize.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            if ((temp = SecondRowStripe) != null)
            {
                Serializer.SerializeObject(temp, "SecondRowStripe", writer, Assembly.GetExecutingAssembly());
            }
            if ((tempSize = SecondRowStripSize) != 1)
            {
                writer.WriteElementString("SecondRowStripSize", tempSize.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            if ((temp = TotalRow) != null)
            {
                Serializer.SerializeObject(temp, "TotalRow", writer, Assembly.GetExecutingAssembly());
            }
            if ((temp = WholeTable) != null)
            {
                Serializer.SerializeObject(temp, "WholeTable", writer, Assembly.GetExecutingAssembly());
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the detached fields from XML written by SerializeElements, and needs the
        /// StyleName attribute. Fields are assigned directly, so no range check, repaint or
        /// PropertyChanged happens, and the mode does not change.
        /// </summary>
        bool ISerializeSupport.Deserialize(XmlNodeReader reader)
        {
            if (reader.MoveToAttribute("StyleName"))
            {
                this._name = reader.Value;
            }
            else
            {
                // Without the attribute nothing else is read and the method reports failure.
                return false;
            }

            // flag means the reader must advance before the next node is examined. flag2 to flag5
            // each mark that the matching stripe size element is open and its text is still
            // expected.
            bool flag = true;
            bool flag2 = false;
            bool flag3 = false;
            bool flag4 = false;
            bool flag5 = false;

            // The loop stops only when Read returns false; no end element ends it. Element names
            // it does not know are passed over.
            while (true)
            {
                if (flag)
                {
                    if (!reader.Read())
                    {
                        break;
                    }
                }
                else
                {
                    // The nested deserialize left the reader on a node; clearing flag makes the
                    // next pass examine that node instead of reading past it.
                    flag = true;
                }

                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name.Equals("FirstColumn"))
                        {
                            // CreateObjectInstanceAndDeserialize consumes the child element. The
                            // as cast turns any other returned type into null, leaving this
                            // element unset.
                            this._firstColumn = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(TableElementStyle)) as TableElementStyle;
                            flag = false;
                        }
                        else if (reader.Name.Equals("FirstColumnStripe"))
                        {
                            this._firstColumnStripe = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(TableElementStyle)) as TableElementStyle;
                            flag = false;
                        }
                        else if (reader.Name.Equals("FirstColumnStripSize"))
                        {
                            // Only the open state is recorded here; the number arrives in the
                            // following Text node.
                            flag2 = true;
                        }
                        else if (reader.Name.Equals("FirstHeaderCell"))
                        {
                            this._firstHeaderCell = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(TableElementStyle)) as TableElementStyle;
                            flag = false;
                        }
                        else if (reader.Name.Equals("FirstRowStripe"))
                        {
                            this._firstRowStripe = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(TableElementStyle)) as TableElementStyle;
                            flag = false;
                        }
                        else if (reader.Name.Equals("FirstRowStripSize"))
                        {
                            flag3 = true;
                        }
                        else if (reader.Name.Equals("FirstTotalCell"))
                        {
                            this._firstTotalCell = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(TableElementStyle)) as TableElementStyle;
                            flag = false;
                        }
                        else if (reader.Name.Equals("HeaderRow"))
                        {
                            this._headerRow = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(TableElementStyle)) as TableElementStyle;
                            flag = false;
                        }
                        else if (reader.Name.Equals("LastColumn"))
                        {
                            this._lastColumn = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(TableElementStyle)) as TableElementStyle;
                            flag = false;
                        }
                        else if (reader.Name.Equals("LastHeaderCell"))
                        {
                            this._lastHeaderCell = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(TableElementStyle)) as TableElementStyle;
                            flag = false;
                        }
                        else if (reader.Name.Equals("LastTotalCell"))
                        {
                            this._lastTotalCell = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(TableElementStyle)) as TableElementStyle;
                            flag = false;
                        }
                        else if (reader.Name.Equals("SecondColumnStripe"))
                        {
                            this._secondColumnStripe = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(TableElementStyle)) as TableElementStyle;
                            flag = false;
                        }
                        else if (reader.Name.Equals("SecondColumnStripSize"))
                        {
                            flag4 = true;
                        }
                        else if (reader.Name.Equals("SecondRowStripe"))
                        {
                            this._secondRowStripe = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(TableElementStyle)) as TableElementStyle;
                            flag = false;
                        }
                        else if (reader.Name.Equals("SecondRowStripSize"))
                        {
                            flag5 = true;
                        }
                        else if (reader.Name.Equals("TotalRow"))
                        {
                            this._totalRow = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(TableElementStyle)) as TableElementStyle;
                            flag = false;
                        }
                        else if (reader.Name.Equals("WholeTable"))
                        {
                            this._wholeTable = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(TableElementStyle)) as TableElementStyle;
                            flag = false;
                        }

                        break;
                    case XmlNodeType.Text:
                        // Only the first set flag is used, checked in the order first column,
                        // first row, second column, second row; text outside any size element is
                        // ignored. XmlConvert.ToInt32 throws on text that is not a whole number in
                        // Int32 range, and a number outside 1 to 9 is stored as it is.
                        if (flag2)
                        {
                            this._firstColumnStripSize = XmlConvert.ToInt32(reader.Value);
                        }
                        else if (flag3)
                        {
                            this._firstRowStripSize = XmlConvert.ToInt32(reader.Value);
                        }
                        else if (flag4)
                        {
                            this._secondColumnStripSize = XmlConvert.ToInt32(reader.Value);
                        }
                        else if (flag5)
                        {
                            this._secondRowStripSize = XmlConvert.ToInt32(reader.Value);
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // Each flag is cleared only by an end element with its own name.
                        if (flag2 && reader.Name.Equals("FirstColumnStripSize"))
                        {
                            flag2 = false;
                        }
                        else if (flag3 && reader.Name.Equals("FirstRowStripSize"))
                        {
                            flag3 = false;
                        }
                        else if (flag4 && reader.Name.Equals("SecondColumnStripSize"))
                        {
                            flag4 = false;
                        }
                        else if (flag5 && reader.Name.Equals("SecondRowStripSize"))
                        {
                            flag5 = false;
                        }

                        break;
                }
            }

            // A size element left open makes the whole read report false, while the fields already
            // assigned keep their values. An empty size element counts as left open, because the
            // reader gives no EndElement node for it.
            if (flag2 || flag3 || flag4 || flag5)
            {
                return false;
            }

            return true;
        }

		#endregion

		#region ISerializable Members

		/// <summary>
		/// This saves the detached fields directly, not the properties. For an attached style, a
		/// detached copy of its current native formatting is saved instead.
		/// </summary>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The copy built from this style's own name is detached, so the call on it takes the
			// detached branch below and stores its fields. The attached object itself is not
			// changed.
			if (IsAttached)
			{
				((ISerializable)new TableStyle(this.Name, this)).GetObjectData(info, context);
				return;
			}
			// store style name
			info.AddValue("StyleName", this._name);

			// store style stuff
			if (this._firstColumn != null)
				info.AddValue("FirstColumn", this._firstColumn);
			// Null elements are left out, and the deserialization constructor leaves any missing
			// entry at its field default. Only the thirteen elements that SerializeElements writes
			// are stored here.
			if (this._firstColumnStripe != null)
				info.AddValue("FirstColumnStripe", this._firstColumnStripe);
			// Sizes of 1 are left out. The first column size uses the key FirstColumnStripeSize,
			// unlike the other three sizes, and DeserializeEntry reads that same key, so the two
			// must change together.
			if (this._firstColumnStripSize != 1)
				info.AddValue("FirstColumnStripeSize", this._firstColumnStripSize);
			if (this._firstHeaderCell != null)
				info.AddValue("FirstHeaderCell", this._firstHeaderCell);
			if (this._firstRowStripe != null)
				info.AddValue("FirstRowStripe", this._firstRowStripe);
			if (this._firstRowStripSize != 1)
				info.AddValue("FirstRowStripSize", this._firstRowStripSize);
			if (this._firstTotalCell != null)
				info.AddValue("FirstTotalCell", this._firstTotalCell);
			if (this._headerRow != null)
				info.AddValue("HeaderRow", this._headerRow);
			if (this._lastColumn != null)
				info.AddValue("LastColumn", this._lastColumn);
			if (this._lastHeaderCell != null)
				info.AddValue("LastHeaderCell", this._lastHeaderCell);
			if (this._lastTotalCell != null)
				info.AddValue("LastTotalCell", this._lastTotalCell);
			if (this._secondColumnStripe != null)
				info.AddValue("SecondColumnStripe", this._secondColumnStripe);
			if (this._secondColumnStripSize != 1)
				info.AddValue("SecondColumnStripSize", this._secondColumnStripSize);
			if (this._secondRowStripe != null)
				info.AddValue("SecondRowStripe", this._secondRowStripe);
			// The four size keys, like the element keys, are matched by exact string in
			// DeserializeEntry.
			if (this._secondRowStripSize != 1)
				info.AddValue("SecondRowStripSize", this._secondRowStripSize);
			if (this._totalRow != null)
				info.AddValue("TotalRow", this._totalRow);
			if (this._wholeTable != null)
				info.AddValue("WholeTable", this._wholeTable);
		}

		/// <summary>
		/// Rebuilds a detached style from whatever entries the formatter supplies, in any order, by
		/// handing each one to DeserializeEntry. Missing entries keep the field defaults: an empty
		/// name, null elements and sizes of 1.
		/// </summary>
		protected TableStyle(SerializationInfo info, StreamingContext context)
		{
			SerializationInfoEnumerator sie = info.GetEnumerator();
			while (sie.MoveNext())
			{
				SerializationEntry entry = sie.Current;
				this.DeserializeEntry(entry);
			}
		}

		/// <summary>
		/// Subclasses can override this to handle further entry names; names not listed here are
		/// ignored. Size entries are unboxed with (int), which throws InvalidCastException for
		/// another type, while element entries use as, so a wrong type becomes null.
		/// </summary>
		protected virtual void DeserializeEntry(SerializationEntry entry)
		{
			switch (entry.Name)
			{
				// The (string) cast accepts a null value, which would leave the name null.
				case "StyleName": this._name = (string)entry.Value; break;
				case "FirstColumn": this._firstColumn = entry.Value as TableElementStyle; break;
				case "FirstColumnStripe": this._firstColumnStripe = entry.Value as TableElementStyle; break;
				// The key here is FirstColumnStripeSize, matching what GetObjectData writes.
				case "FirstColumnStripeSize": this._firstColumnStripSize = (int)entry.Value; break;
				case "FirstHeaderCell": this._firstHeaderCell = entry.Value as TableElementStyle; break;
				case "FirstRowStripe": this._firstRowStripe = entry.Value as TableElementStyle; break;
				case "FirstRowStripSize": this._firstRowStripSize = (int)entry.Value; break;
				case "FirstTotalCell": this._firstTotalCell = entry.Value as TableElementStyle; break;
				case "HeaderRow": this._headerRow = entry.Value as TableElementStyle; break;
				case "LastColumn": this._lastColumn = entry.Value as TableElementStyle; break;
				case "LastHeaderCell": this._lastHeaderCell = entry.Value as TableElementStyle; break;
				case "LastTotalCell": this._lastTotalCell = entry.Value as TableElementStyle; break;
				case "SecondColumnStripe": this._secondColumnStripe = entry.Value as TableElementStyle; break;
				case "SecondColumnStripSize": this._secondColumnStripSize = (int)entry.Value; break;
				case "SecondRowStripe": this._secondRowStripe = entry.Value as TableElementStyle; break;
				case "SecondRowStripSize": this._secondRowStripSize = (int)entry.Value; break;
				case "TotalRow": this._totalRow = entry.Value as TableElementStyle; break;
				case "WholeTable": this._wholeTable = entry.Value as TableElementStyle; break;
			}
		}
		#endregion

		/// <summary>
		/// The Has methods report whether an element has formatting without converting it.
		/// Attached, they ask IsDefined on the native style; detached, they test the field for
		/// null.
		/// </summary>
		internal bool HasLastTotalCell()
		{
			if (IsAttached)
			{
				return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.LastTotalCell);
			}
			return this._lastTotalCell != null;
		}

		/// <summary>
		/// Presence test for the first total cell.
		/// </summary>
		internal bool HasFirstTotalCell()
		{
			if (IsAttached)
			{
				return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.FirstTotalCell);
			}
			return this._firstTotalCell != null;
		}

		/// <summary>
		/// Presence test for the total row.
		/// </summary>
		internal bool HasTotalRow()
		{
			if(IsAttached)
			{
				return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.TotalRow);
			}
			return this._totalRow != null;
		}

		/// <summary>
		/// Presence test for the last header cell.
		/// </summary>
		internal bool HasLastHeaderCell()
		{
			if (IsAttached)
			{
				return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.LastHeaderCell);
			}
			return this._lastHeaderCell != null;
		}

		/// <summary>
		/// Presence test for the first header cell.
		/// </summary>
		internal bool HasFirstHeaderCell()
		{
			if (IsAttached)
			{
				return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.FirstHeaderCell);
			}
			return this._firstHeaderCell != null;
		}

		/// <summary>
		/// Presence test for the header row.
		/// </summary>
		internal bool HasHeaderRow()
		{
			if (IsAttached)
			{
				return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.HeaderRow);
			}
			return this._headerRow != null;
		}

		/// <summary>
		/// Presence test for the first column.
		/// </summary>
		internal bool HasFirstColumn()
		{
			if (IsAttached)
			{
				return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.FirstColumn);
			}
			return this._firstColumn != null;
		}

		/// <summary>
		/// Presence test for the last column.
		/// </summary>
		internal bool HasLastColumn()
		{
			if (IsAttached)
			{
				return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.LastColumn);
			}
			return this._lastColumn != null;
		}

		/// <summary>
		/// Presence test for the first row stripe.
		/// </summary>
		internal bool HasFirstRowStripe()
		{
			if (IsAttached)
			{
				return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.FirstRowStripe);
			}
			return this._firstRowStripe != null;
		}

		/// <summary>
		/// True when the first row stripe size differs from 1. Attached, the stripe element must
		/// also be defined, so a size on an undefined element does not count. Detached, the field
		/// alone decides, even when no stripe style is set.
		/// </summary>
		internal bool HasCustomFirstRowStripSize()
		{
			if (IsAttached)
			{
				return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.FirstRowStripe) && (this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.FirstRowStripe].StripeSize != 1);
			}
			return this._firstRowStripSize != 1;
		}

		/// <summary>
		/// Presence test for the second row stripe.
		/// </summary>
		internal bool HasSecondRowStripe()
		{
			if (IsAttached)
			{
				return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.SecondRowStripe);
			}
			return this._secondRowStripe != null;
		}

		/// <summary>
		/// Same rule as HasCustomFirstRowStripSize, applied to the second row stripe.
		/// </summary>
		internal bool HasCustomSecondRowStripSize()
		{
			if (IsAttached)
			{
				return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.SecondRowStripe) && (this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SecondRowStripe].StripeSize != 1);
			}
			return this._secondRowStripSize != 1;
		}

		/// <summary>
		/// Presence test for the first column stripe.
		/// </summary>
		internal bool HasFirstColumnStripe()
		{
			if (IsAttached)
			{
				return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.FirstColumnStripe);
			}
			return this._firstColumnStripe != null;
		}

		/// <summary>
		/// Same rule as the row versions: attached needs a defined element with a size other than
		/// 1, detached needs only a field other than 1.
		/// </summary>
		internal bool HasCustomFirstColumnStripSize()
		{
			if (IsAttached)
			{
				return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.FirstColumnStripe) && (this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.FirstColumnStripe].StripeSize != 1);
			}
			return this._firstColumnStripSize != 1;
		}

		/// <summary>
		/// Presence test for the second column stripe.
		/// </summary>
		internal bool HasSecondColumnStripe()
		{
			if (IsAttached)
			{
				return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.SecondColumnStripe);
			}
			return this._secondColumnStripe != null;
		}

		/// <summary>
		/// Custom-size test for the second column stripe, following the same attached and detached
		/// rules.
		/// </summary>
		internal bool HasCustomSecondColumnStripSize()
		{
			if (IsAttached)
			{
				return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.SecondColumnStripe) && (this.NativeStyle[GrapeCity.Spreadsheet.TableStyleElementType.SecondColumnStripe].StripeSize != 1);
			}
			return this._secondColumnStripSize != 1;
		}

		/// <summary>
		/// Presence test for the whole table element.
		/// </summary>
		internal bool HasWholeTable()
		{
			if (IsAttached)
			{
				return GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsDefined(this.NativeStyle, GrapeCity.Spreadsheet.TableStyleElementType.WholeTable);
			}
			return this._wholeTable != null;
		}

		/// <summary>
		/// Lets the designer emit code for a style as a call to the public TableStyle(string)
		/// constructor with its current name.
		/// </summary>
		private class TableStyleConverter : InstanceDescriptorTypeConverter
		{
			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
			{
				// Only InstanceDescriptor targets are handled here, and the cast throws if value
				// is not a TableStyle. Passing false marks the descriptor as incomplete, so
				// designer serialization may add statements for the rest of the object's state.
				if (destinationType == typeof(InstanceDescriptor))
				{
					TableStyle style = (TableStyle)value;
					return new InstanceDescriptor(typeof(TableStyle).GetConstructor(new Type[] { typeof(string) }), new object[] { style.Name }, false);
				}
				// Every other target type goes to the base converter.
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}

    }

}
