using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO;


namespace FarPoint.Win.Spread
{   
    /// <summary>
    /// Represents the table style.
    /// </summary>
    [Serializable, TypeConverter(typeof(TableStyleConverter))]
    public class TableStyle: IDisposable, ISerializeSupport ,ISerializable
    {
        /// <summary>
        /// The native style that backs this instance while isBound is true. It is null when the
        /// instance is standalone, and after Detach.
        /// </summary>
        internal GrapeCity.Spreadsheet.TableStyle nativeStyle;
        /// <summary>
        /// The workbook that owns nativeStyle. Setters use it to invalidate cells that use this
        /// style, and the Name setter uses it to replace the native style.
        /// </summary>
        internal SpreadWorkbookImpl styleOwner;
        /// <summary>
        /// Selects the storage. When true, every element, stripe size and the name are read from
        /// and written to nativeStyle. When false, the private fields below are used.
        /// </summary>
        internal bool isBound;
        /// <summary>
        /// When true, setters on a bound style still change the native data and still raise the
        /// change notification, but they skip invalidating the host cells. This lets a caller batch
        /// several changes and refresh once.
        /// </summary>
        internal bool suppressHostUpdate;

        private TableElementStyle _firstColumn;
        private TableElementStyle _lastColumn;
        private TableElementStyle _firstRowStripeStyle;
        private TableElementStyle _secondRowStripeStyle;
        private TableElementStyle _firstColumnStripeStyle;
        private TableElementStyle _secondColumnStripeStyle;
        private TableElementStyle _firstHeaderCell;
        private TableElementStyle _lastHeaderCell;
        private TableElementStyle _firstTotalCell;
        private TableElementStyle _lastTotalCell;
     
        /// <summary>
        /// Specifies no table style.
        /// </summary>
        public const string None = "";
        /// <summary>
        /// Specifies the table with TableStyleLight1.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleLight1 = "TableStyleLight1";
        /// <summary>
        /// Specifies the table with TableStyleLight2.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleLight2 = "TableStyleLight2";
        /// <summary>
        /// Specifies the table with TableStyleLight3.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleLight3 = "TableStyleLight3";
        /// <summary>
        /// Specifies the table with TableStyleLight4.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleLight4 = "TableStyleLight4";
        /// <summary>
        /// Specifies the table with TableStyleLight5.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleLight5 = "TableStyleLight5";
        /// <summary>
        /// Specifies the table with TableStyleLight6.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleLight6 = "TableStyleLight6";
        /// <summary>
        /// Specifies the table with TableStyleLight7.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleLight7 = "TableStyleLight7";
        /// <summary>
        /// Specifies the table with TableStyleLight8.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleLight8 = "TableStyleLight8";
        /// <summary>
        /// Specifies the table with TableStyleLight9.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleLight9 = "TableStyleLight9";
        /// <summary>
        /// Specifies the table with TableStyleLight10.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleLight10 = "TableStyleLight10";
        /// <summary>
        /// Specifies the table with TableStyleLight11.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleLight11 = "TableStyleLight11";
        /// <summary>
        /// Specifies the table with TableStyleLight12.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleLight12 = "TableStyleLight12";
        /// <summary>
        /// Specifies the table with TableStyleLight13.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleLight13 = "TableStyleLight13";
        /// <summary>
        /// Specifies the table with TableStyleLight14.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleLight14 = "TableStyleLight14";
        /// <summary>
        /// Specifies the table with TableStyleLight15.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleLight15 = "TableStyleLight15";
        /// <summary>
        /// Specifies the table with TableStyleLight16.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleLight16 = "TableStyleLight16";
        /// <summary>
        /// Specifies the table with TableStyleLight17.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleLight17 = "TableStyleLight17";
        /// <summary>
        /// Specifies the table with TableStyleLight18.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleLight18 = "TableStyleLight18";
        /// <summary>
        /// Specifies the table with TableStyleLight19.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleLight19 = "TableStyleLight19";
        /// <summary>
        /// Specifies the table with TableStyleLight20.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleLight20 = "TableStyleLight20";
        /// <summary>
        /// Specifies the table with TableStyleLight21.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleLight21 = "TableStyleLight21";
        /// <summary>
        /// Specifies the table with TableStyleMedium1.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleMedium1 = "TableStyleMedium1";
        /// <summary>
        /// Specifies the table with TableStyleMedium2.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleMedium2 = "TableStyleMedium2";
        /// <summary>
        /// Specifies the table with TableStyleMedium3.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleMedium3 = "TableStyleMedium3";
        /// <summary>
        /// Specifies the table with TableStyleMedium4.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleMedium4 = "TableStyleMedium4";
        /// <summary>
        /// Specifies the table with TableStyleMedium5.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleMedium5 = "TableStyleMedium5";
        /// <summary>
        /// Specifies the table with TableStyleMedium6.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleMedium6 = "TableStyleMedium6";
        /// <summary>
        /// Specifies the table with TableStyleMedium7.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleMedium7 = "TableStyleMedium7";
        /// <summary>
        /// Specifies the table with TableStyleMedium8.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleMedium8 = "TableStyleMedium8";
        /// <summary>
        /// Specifies the table with TableStyleMedium9.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleMedium9 = "TableStyleMedium9";
        /// <summary>
        /// Specifies the table with TableStyleMedium10.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleMedium10 = "TableStyleMedium10";
        /// <summary>
        /// Specifies the table with TableStyleMedium11.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleMedium11 = "TableStyleMedium11";
        /// <summary>
        /// Specifies the table with TableStyleMedium12.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleMedium12 = "TableStyleMedium12";
        /// <summary>
        /// Specifies the table with TableStyleMedium13.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleMedium13 = "TableStyleMedium13";
        /// <summary>
        /// Specifies the table with TableStyleMedium14.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleMedium14 = "TableStyleMedium14";
        /// <summary>
        /// Specifies the table with TableStyleMedium15.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleMedium15 = "TableStyleMedium15";
        /// <summary>
        /// Specifies the table with TableStyleMedium16.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleMedium16 = "TableStyleMedium16";
        /// <summary>
        /// Specifies the table with TableStyleMedium17.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleMedium17 = "TableStyleMedium17";
        /// <summary>
        /// Specifies the table with TableStyleMedium18.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleMedium18 = "TableStyleMedium18";
        /// <summary>
        /// Specifies the table with TableStyleMedium19.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleMedium19 = "TableStyleMedium19";
        /// <summary>
        /// Specifies the table with TableStyleMedium20.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleMedium20 = "TableStyleMedium20";
        /// <summary>
        /// Specifies the table with TableStyleMedium21.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleMedium21 = "TableStyleMedium21";
        /// <summary>
        /// Specifies the table with TableStyleMedium22.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleMedium22 = "TableStyleMedium22";
        /// <summary>
        /// Specifies the table with TableStyleMedium23.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleMedium23 = "TableStyleMedium23";
        /// <summary>
        /// Specifies the table with TableStyleMedium24.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleMedium24 = "TableStyleMedium24";
        /// <summary>
        /// Specifies the table with TableStyleMedium25.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleMedium25 = "TableStyleMedium25";
        /// <summary>
        /// Specifies the table with TableStyleMedium26.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleMedium26 = "TableStyleMedium26";
        /// <summary>
        /// Specifies the table with TableStyleMedium27.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleMedium27 = "TableStyleMedium27";
        /// <summary>
        /// Specifies the table with TableStyleMedium28.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleMedium28 = "TableStyleMedium28";
        /// <summary>
        /// Specifies the table with TableStyleDark1.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleDark1 = "TableStyleDark1";
        /// <summary>
        /// Specifies the table with TableStyleDark2.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleDark2 = "TableStyleDark2";
        /// <summary>
        /// Specifies the table with TableStyleDark3.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleDark3 = "TableStyleDark3";
        /// <summary>
        /// Specifies the table with TableStyleDark4.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleDark4 = "TableStyleDark4";
        /// <summary>
        /// Specifies the table with TableStyleDark5.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleDark5 = "TableStyleDark5";
        /// <summary>
        /// Specifies the table with TableStyleDark6.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleDark6 = "TableStyleDark6";
        /// <summary>
        /// Specifies the table with TableStyleDark7.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleDark7 = "TableStyleDark7";
        /// <summary>
        /// Specifies the table with TableStyleDark8.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleDark8 = "TableStyleDark8";
        /// <summary>
        /// Specifies the table with TableStyleDark9.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleDark9 = "TableStyleDark9";
        /// <summary>
        /// Specifies the table with TableStyleDark10.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleDark10 = "TableStyleDark10";
        /// <summary>
        /// Specifies the table with TableStyleDark11.
        /// </summary>
        /// <remarks>
        /// For more information about table styles, refer to the Designer topic, Predefined Table Styles.
        /// </remarks>
        public const string TableStyleDark11 = "TableStyleDark11";

        private PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Every stripe size starts at 1. The serializers and the HasNonDefault methods treat 1 as
        /// the value to omit.
        /// </summary>
        internal const int DefaultStripeSize = 1;
        int _firstColumnStripeSize = 1;
        int _firstRowStripeSize = 1;
        int _secondColumnStripeSize = 1;
        int _secondRowStripeSize = 1;
        private const int DEFAULT_FIRSTSTRIPESIZE = 1;
        private const int DEFAULT_SECONDSTRIPESIZE = 1;
        private const int DEFAULT_STRIPESIZE = 1;
        /// <summary>
        /// These prefixes correspond to the predefined style names listed above.
        /// </summary>
        private const string STYLE = "TableStyleLight";
        private const string STYLE2 = "TableStyleMedium";
        private const string STYLE3 = "TableStyleDark";
        private string _name = String.Empty;

        private TableElementStyle _wholeTable;
        private TableElementStyle _headerRow;
        private TableElementStyle _totalRow;

        private TableElementStyle _reportfilterlabels;
        private TableElementStyle _reportfiltervalues;
        private TableElementStyle _subtotalcolumn1;
        private TableElementStyle _subtotalcolumn2;
        private TableElementStyle _subtotalcolumn3;
        private TableElementStyle _blankrow;
        private TableElementStyle _subtotalrow1;
        private TableElementStyle _subtotalrow2;
        private TableElementStyle _subtotalrow3;
        private TableElementStyle _columnsubheading1;
        private TableElementStyle _columnsubheading2;
        private TableElementStyle _columnsubheading3;
        private TableElementStyle _rowsubheading1;
        private TableElementStyle _rowsubheading2;
        private TableElementStyle _rowsubheading3;

        /// <summary>
        /// Gets a style representing the label text elements of any filters on the table.
        /// </summary>
        /// <value>The tablestyle.</value>
        [DefaultValue(null), FpDescription("TableStyle.ReportFilterLabels")]		
        public TableElementStyle ReportFilterLabels
        {
            get
            {
                // While bound, the result is built from the native element's formatting and the
                // owner workbook, with DifferentialFormatExtensions.ToTableElementStyle. An element the native style does not
                // define gives null, not an empty style.
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.ReportFilterLabels))
                    {
                        return DifferentialFormatExtensions.ToTableElementStyle(nativeStyle[TableStyleElementType.ReportFilterLabels].Formatting, styleOwner);
                    }
                    return null;
                }
                return _reportfilterlabels;                 
            }
            set
            {
                // The comparison uses the getter, so while bound the value is compared against
                // what is read from the native style. If the two are equal by the != operator,
                // nothing is written and no notification is raised.
                if (this.ReportFilterLabels != value)
                {
                    if (isBound)
                    {
                        // While bound, the value is written into the native formatting with
                        // DifferentialFormatExtensions.ApplyTableElementStyle. The TableElementStyle object itself is not kept.
                        // Setting null clears the native formatting instead of storing null.
                        if (value != null)
                        {
                            DifferentialFormatExtensions.ApplyTableElementStyle(nativeStyle[TableStyleElementType.ReportFilterLabels].Formatting, value);
                        }
                        else
                        {
                            nativeStyle[TableStyleElementType.ReportFilterLabels].Formatting.Clear();
                        }
                    }
                    else
                    {
                        // When standalone, the object is stored as given, not copied, so later
                        // changes to it show through this style.
                        _reportfilterlabels = value;
                    }                 
                    // Invalidation only happens when the style is bound and the host is not being
                    // suppressed. The notification below is raised in both modes.
                    if (!suppressHostUpdate && isBound)
                    {
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("ReportFilterLabels");
                }
            }            
        }

        /// <summary>
        /// Gets a style representing the value text elements of any filters on the table.
        /// </summary>
        /// <value>The TableStyle.</value>
        [DefaultValue(null), FpDescription("TableStyle.ReportFilterValues")]			
        public TableElementStyle ReportFilterValues
        {
            get
            {
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.ReportFilterValues))
                    {
                        return DifferentialFormatExtensions.ToTableElementStyle(nativeStyle[TableStyleElementType.ReportFilterValues].Formatting, styleOwner);
                    }
                    return null;
                }
                return _reportfiltervalues;            
            }
            set
            {
                if (this.ReportFilterValues != value)
                {
                    if (isBound)
                    {
                        if (value != null)
                        {
                            DifferentialFormatExtensions.ApplyTableElementStyle(nativeStyle[TableStyleElementType.ReportFilterValues].Formatting, value);
                        }
                        else
                        {
                            nativeStyle[TableStyleElementType.ReportFilterValues].Formatting.Clear();
                        }
                    }
                    else
                    {
                        _reportfiltervalues = value;
                    }
                    if (!suppressHostUpdate && isBound)
                    {
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("ReportFilterValues");
                }
            }
        }

         /// <summary>
         /// Gets a style representing the text and background of the first subtotal column in the table.
         /// </summary>
         /// <value>The TableStyle.</value>
         [DefaultValue(null), FpDescription("TableStyle.SubtotalColumn1")]         
         public TableElementStyle SubtotalColumn1
         {
             get
             {
                 if (isBound)
                 {
                     if (nativeStyle.IsDefined(TableStyleElementType.Column1Subtotal))
                     {
                         return DifferentialFormatExtensions.ToTableElementStyle(nativeStyle[TableStyleElementType.Column1Subtotal].Formatting, styleOwner);
                     }
                     return null;
                 }
                 return _subtotalcolumn1;
             }
             set
             {
                 if(this.SubtotalColumn1 != value)
                 {
                     if (isBound)
                     {
                         if (value != null)
                         {
                             DifferentialFormatExtensions.ApplyTableElementStyle(nativeStyle[TableStyleElementType.Column1Subtotal].Formatting, value);
                         }
                         else
                         {
                             nativeStyle[TableStyleElementType.Column1Subtotal].Formatting.Clear();
                         }
                     }
                     else
                     {
                         _subtotalcolumn1 = value;
                     }
                     if (!suppressHostUpdate && isBound)
                     {
                         styleOwner.InvalidateTableStyleCells(nativeStyle);
                     }
                     this.OnPropertyChanged("SubtotalColumn1");
                 }
             }
         }
        /// <summary>
        /// Gets a style representing the text and background of the second subtotal column in the table.
         /// </summary>
         /// <value>The TableStyle.</value>
         [DefaultValue(null), FpDescription("TableStyle.SubtotalColumn2")]         
         public TableElementStyle SubtotalColumn2
         {
             get
             {
                 if (isBound)
                 {
                     if (nativeStyle.IsDefined(TableStyleElementType.Column2Subtotal))
                     {
                         return DifferentialFormatExtensions.ToTableElementStyle(nativeStyle[TableStyleElementType.Column2Subtotal].Formatting, styleOwner);
                     }
                     return null;
                 }
                 return _subtotalcolumn2;
             }
             set
             {
                 if (this.SubtotalColumn2 != value)
                 {
                     if (isBound)
                     {
                         if (value != null)
                         {
                             DifferentialFormatExtensions.ApplyTableElementStyle(nativeStyle[TableStyleElementType.Column2Subtotal].Formatting, value);
                         }
                         else
                         {
                             nativeStyle[TableStyleElementType.Column2Subtotal].Formatting.Clear();
                         }
                     }
                     else
                     {
                         _subtotalcolumn2 = value;
                     }
                     if (!suppressHostUpdate && isBound)
                     {
                         styleOwner.InvalidateTableStyleCells(nativeStyle);
                     }
                     this.OnPropertyChanged("SubtotalColumn2");
                 }
             }
         } 
        /// <summary>
        /// Gets a style representing the text and background of the third subtotal column in the table.
        /// </summary>
        /// <value>The TableStyle.</value>
        [DefaultValue(null), FpDescription("TableStyle.SubtotalColumn3")]         
        public TableElementStyle SubtotalColumn3
        {
            get
            {
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.Column3Subtotal))
                    {
                        return DifferentialFormatExtensions.ToTableElementStyle(nativeStyle[TableStyleElementType.Column3Subtotal].Formatting, styleOwner);
                    }
                    return null;
                }
                return _subtotalcolumn3;
            }
            set
            {
                if (this.SubtotalColumn3 != value)
                {
                    if (isBound)
                    {
                        if (value != null)
                        {
                            DifferentialFormatExtensions.ApplyTableElementStyle(nativeStyle[TableStyleElementType.Column3Subtotal].Formatting, value);
                        }
                        else
                        {
                            nativeStyle[TableStyleElementType.Column3Subtotal].Formatting.Clear();
                        }
                    }
                    else
                    {
                        _subtotalcolumn3 = value;
                    }
                    if (!suppressHostUpdate && isBound)
                    {
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("SubtotalColumn3");
                }
            }
        }

        /// <summary>
        /// Gets a style representing the blank row elements of the table.
        /// </summary>
        /// <value>The TableStyle.</value>
        [DefaultValue(null), FpDescription("TableStyle.BlankRow")]			
        public TableElementStyle BlankRow
        {
            get
            {
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.BlankRow))
                    {
                        return DifferentialFormatExtensions.ToTableElementStyle(nativeStyle[TableStyleElementType.BlankRow].Formatting, styleOwner);
                    }
                    return null;
                }
                return _blankrow;                
            }
            set
            {
                if (this.BlankRow != value)
                {
                    if (isBound)
                    {
                        if (value != null)
                        {
                            DifferentialFormatExtensions.ApplyTableElementStyle(nativeStyle[TableStyleElementType.BlankRow].Formatting, value);
                        }
                        else
                        {
                            nativeStyle[TableStyleElementType.BlankRow].Formatting.Clear();
                        }
                    }
                    else
                    {
                        _blankrow = value;
                    }
                    if (!suppressHostUpdate && isBound)
                    {
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("BlankRow");
                }
            }            
        }

        /// <summary>
        /// Gets a style representing the text and background of the first subtotal row in the table.
        /// </summary>
        /// <value>The TableStyle.</value>
        [DefaultValue(null), FpDescription("TableStyle.SubtotalRow1")]			
        public TableElementStyle SubtotalRow1
        {
            get
            {
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.Row1Subtotal))
                    {
                        return DifferentialFormatExtensions.ToTableElementStyle(nativeStyle[TableStyleElementType.Row1Subtotal].Formatting, styleOwner);
                    }
                    return null;
                }
                return _subtotalrow1;
            }
            set
            {
                if (this.SubtotalRow1 != value)
                {
                    if (isBound)
                    {
                        if (value != null)
                        {
                            DifferentialFormatExtensions.ApplyTableElementStyle(nativeStyle[TableStyleElementType.Row1Subtotal].Formatting, value);
                        }
                        else
                        {
                            nativeStyle[TableStyleElementType.Row1Subtotal].Formatting.Clear();
                        }
                    }
                    else
                    {
                        _subtotalrow1 = value;
                    }
                    if (!suppressHostUpdate && isBound)
                    {
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("SubtotalRow1");
                }
            }            
        }

        /// <summary>
        /// Gets a style representing the text and background of the second subtotal row in the table.
        /// </summary>
        /// <value>The TableStyle.</value>
        [DefaultValue(null), FpDescription("TableStyle.SubtotalRow2")]			
        public TableElementStyle SubtotalRow2
        {
            get
            {
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.Row2Subtotal))
                    {
                        return DifferentialFormatExtensions.ToTableElementStyle(nativeStyle[TableStyleElementType.Row2Subtotal].Formatting, styleOwner);
                    }
                    return null;
                }
                return _subtotalrow2;
            }
            set
            {
                if (this.SubtotalRow2 != value)
                {
                    if (isBound)
                    {
                        if (value != null)
                        {
                            DifferentialFormatExtensions.ApplyTableElementStyle(nativeStyle[TableStyleElementType.Row2Subtotal].Formatting, value);
                        }
                        else
                        {
                            nativeStyle[TableStyleElementType.Row2Subtotal].Formatting.Clear();
                        }
                    }
                    else
                    {
                        _subtotalrow2 = value;
                    }
                    if (!suppressHostUpdate && isBound)
                    {
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("SubtotalRow2");
                }
            }            
        }       
    
        /// <summary>
        /// Gets a style representing the text and background of the third subtotal row in the table.
        /// </summary>
        /// <value>The TableStyle.</value>
        [DefaultValue(null), FpDescription("TableStyle.SubtotalRow3")]		
        public TableElementStyle SubtotalRow3
        {
            get
            {
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.Row3Subtotal))
                    {
                        return DifferentialFormatExtensions.ToTableElementStyle(nativeStyle[TableStyleElementType.Row3Subtotal].Formatting, styleOwner);
                    }
                    return null;
                }
                return _subtotalrow3;
            }
            set
            {
                if (this.SubtotalRow3 != value)
                {
                    if (isBound)
                    {
                        if (value != null)
                        {
                            DifferentialFormatExtensions.ApplyTableElementStyle(nativeStyle[TableStyleElementType.Row3Subtotal].Formatting, value);
                        }
                        else
                        {
                            nativeStyle[TableStyleElementType.Row3Subtotal].Formatting.Clear();
                        }
                    }
                    else
                    {
                        _subtotalrow3 = value;
                    }
                    if (!suppressHostUpdate && isBound)
                    {
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("SubtotalRow3");
                }
            }            
        }

        /// <summary>
        /// Gets the background of the first column subheading in the table.
        /// </summary>
        /// <value>The TableStyle.</value>        
        [DefaultValue(null), FpDescription("TableStyle.ColumnSubheading1")]      	
        public TableElementStyle ColumnSubheading1
        {
            get
            {
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.ColumnSubheading1))
                    {
                        return DifferentialFormatExtensions.ToTableElementStyle(nativeStyle[TableStyleElementType.ColumnSubheading1].Formatting, styleOwner);
                    }
                    return null;
                }
                return _columnsubheading1;
            }
            set
            {
                if (this.ColumnSubheading1 != value)
                {
                    if (isBound)
                    {
                        if (value != null)
                        {
                            DifferentialFormatExtensions.ApplyTableElementStyle(nativeStyle[TableStyleElementType.ColumnSubheading1].Formatting, value);
                        }
                        else
                        {
                            nativeStyle[TableStyleElementType.ColumnSubheading1].Formatting.Clear();
                        }
                    }
                    else
                    {
                        _columnsubheading1 = value;
                    }
                    if (!suppressHostUpdate && isBound)
                    {
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("ColumnSubheading1");
                }
            }
        }

        /// <summary>
        /// Gets the background of the second column subheading in the table.
        /// </summary>
        /// <value>The TableStyle.</value>
        [DefaultValue(null), FpDescription("TableStyle.ColumnSubheading2")]			
        public TableElementStyle ColumnSubheading2
        {
            get
            {
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.ColumnSubheading2))
                    {
                        return DifferentialFormatExtensions.ToTableElementStyle(nativeStyle[TableStyleElementType.ColumnSubheading2].Formatting, styleOwner);
                    }
                    return null;
                }
                return _columnsubheading2;
            }
            set
            {
                if (this.ColumnSubheading2 != value)
                {
                    if (isBound)
                    {
                        if (value != null)
                        {
                            DifferentialFormatExtensions.ApplyTableElementStyle(nativeStyle[TableStyleElementType.ColumnSubheading2].Formatting, value);
                        }
                        else
                        {
                            nativeStyle[TableStyleElementType.ColumnSubheading2].Formatting.Clear();
                        }
                    }
                    else
                    {
                        _columnsubheading2 = value;
                    }
                    if (!suppressHostUpdate && isBound)
                    {
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("ColumnSubheading2");
                }
            }
        }

        /// <summary>
        /// Gets the background of the third column subheading in the table.
        /// </summary>
        /// <value>The TableStyle.</value>
        [DefaultValue(null), FpDescription("TableStyle.ColumnSubheading3")]	
        public TableElementStyle ColumnSubheading3
        {
            get
            {
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.ColumnSubheading3))
                    {
                        return DifferentialFormatExtensions.ToTableElementStyle(nativeStyle[TableStyleElementType.ColumnSubheading3].Formatting, styleOwner);
                    }
                    return null;
                }
                return _columnsubheading3;
            }
            set
            {
                if (this.ColumnSubheading3 != value)
                {
                    if (isBound)
                    {
                        if (value != null)
                        {
                            DifferentialFormatExtensions.ApplyTableElementStyle(nativeStyle[TableStyleElementType.ColumnSubheading3].Formatting, value);
                        }
                        else
                        {
                            nativeStyle[TableStyleElementType.ColumnSubheading3].Formatting.Clear();
                        }
                    }
                    else
                    {
                        _columnsubheading3 = value;
                    }
                    if (!suppressHostUpdate && isBound)
                    {
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("ColumnSubheading3");
                }
            }
        }

        /// <summary>
        /// Gets the background of the first row subheading in the table.
        /// </summary>
        /// <value>The TableStyle.</value>
        [DefaultValue(null), FpDescription("TableStyle.RowSubheading1")]			
        public TableElementStyle RowSubheading1
        {
            get
            {
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.RowSubheading1))
                    {
                        return DifferentialFormatExtensions.ToTableElementStyle(nativeStyle[TableStyleElementType.RowSubheading1].Formatting, styleOwner);
                    }
                    return null;  
                }
                return _rowsubheading1;               
            }
            set
            {         
                if (this.RowSubheading1 != value)
                {
                    if (isBound)
                    {
                        if (value != null)
                        {
                            DifferentialFormatExtensions.ApplyTableElementStyle(nativeStyle[TableStyleElementType.RowSubheading1].Formatting, value);
                        }
                        else
                        {
                            nativeStyle[TableStyleElementType.RowSubheading1].Formatting.Clear();
                        }
                    }
                    else
                    {
                        _rowsubheading1 = value;
                    }
                    if (!suppressHostUpdate && isBound)
                    {
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("RowSubheading1");
                }
            }            
        }

        /// <summary>
        /// Gets the background of the second row subheading in the table.
        /// </summary>
        /// <value>The TableStyle.</value>
        [DefaultValue(null), FpDescription("TableStyle.RowSubheading2")]			
        public TableElementStyle RowSubheading2
        {
            get
            { 
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.RowSubheading2))
                    {
                        return DifferentialFormatExtensions.ToTableElementStyle(nativeStyle[TableStyleElementType.RowSubheading2].Formatting, styleOwner);
                    }
                    return null;
                }
                return _rowsubheading2;
            }
            set
            {               
                if (this.RowSubheading2 != value)
                {
                    if (isBound)
                    {
                        if (value != null)
                        {
                            DifferentialFormatExtensions.ApplyTableElementStyle(nativeStyle[TableStyleElementType.RowSubheading2].Formatting, value);
                        }
                        else
                        {
                            nativeStyle[TableStyleElementType.RowSubheading2].Formatting.Clear();
                        }
                    }
                    else
                    {
                        _rowsubheading2 = value;
                    }
                    if (!suppressHostUpdate && isBound)
                    {
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("RowSubheading2");
                }
            }            
        }

        /// <summary>
        /// Gets the background of the third row subheading in the table.
        /// </summary>
        /// <value>The TableStyle.</value>
        [DefaultValue(null), FpDescription("TableStyle.RowSubheading3")]			
        public TableElementStyle RowSubheading3
        {
            get
            {
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.RowSubheading3))
                    {
                        return DifferentialFormatExtensions.ToTableElementStyle(nativeStyle[TableStyleElementType.RowSubheading3].Formatting, styleOwner);
                    }
                    return null;
                }
                return _rowsubheading3;
            }
            set
            {
                if (this.RowSubheading3 != value)
                {
                    if (isBound)
                    {
                        if (value != null)
                        {
                            DifferentialFormatExtensions.ApplyTableElementStyle(nativeStyle[TableStyleElementType.RowSubheading3].Formatting, value);
                        }
                        else
                        {
                            nativeStyle[TableStyleElementType.RowSubheading3].Formatting.Clear();
                        }
                    }
                    else
                    {
                        _rowsubheading3 = value;
                    }
                    if (!suppressHostUpdate && isBound)
                    {
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("RowSubheading3");
                }
            }
        }

        /// <summary>
        /// Binds this style to a native table style owned by a workbook. All local element fields
        /// are reset to null and all stripe sizes to DefaultStripeSize, so no stale local value
        /// remains behind the native data. isBound is set last, and only then do the getters switch
        /// to the native style.
        /// </summary>
        internal void Attach(GrapeCity.Spreadsheet.ITableStyle nativeTableStyle, SpreadWorkbookImpl workbook)
        {
            styleOwner = workbook;
            // The cast fails with InvalidCastException if the ITableStyle passed in is not the
            // concrete native TableStyle type.
            nativeStyle = (GrapeCity.Spreadsheet.TableStyle)nativeTableStyle;
            _wholeTable = null;
            _firstColumnStripeStyle = null;
            _secondColumnStripeStyle = null;
            _firstRowStripeStyle = null;
            _secondRowStripeStyle = null;
            _lastColumn = null;
            _firstColumn = null;
            _headerRow = null;
            _totalRow = null;
            _firstTotalCell = null;
            _lastTotalCell = null;
            _secondColumnStripeSize = DefaultStripeSize;
            _secondRowStripeSize = DefaultStripeSize;
            _firstColumnStripeSize = DefaultStripeSize;
            _firstRowStripeSize = DefaultStripeSize;
            _reportfilterlabels = null;
            _reportfiltervalues = null;
            _subtotalcolumn1 = null;
            _subtotalcolumn2 = null;
            _subtotalcolumn3 = null;
            _blankrow = null;
            _subtotalrow1 = null;
            _subtotalrow2 = null;
            _subtotalrow3 = null;
            _columnsubheading1 = null;
            _columnsubheading2 = null;
            _columnsubheading3 = null;
            _rowsubheading1 = null;
            _rowsubheading2 = null;
            _rowsubheading3 = null;
            // Once set, every getter and setter goes through nativeStyle and styleOwner, so both
            // must be non-null from here on.
            isBound = true;
        }

        /// <summary>
        /// Turns a bound style back into a standalone one. While still bound, each defined element
        /// is read from the native style, stored in the matching local field and unbound with
        /// Unbind(true). Then the owner reference is dropped, the native style is deleted and
        /// isBound is cleared. Elements the native style does not define keep whatever the local
        /// field already holds.
        /// </summary>
        internal void Detach()
        {
            TableElementStyle element;
            // The assignment inside the condition reads the element once through the getter. The
            // same instance is stored locally and then unbound.
            if ((element = this.WholeTable) != null)
            {
                _wholeTable = element;
                element.Unbind(true);
            }
            if ((element = this.FirstColumnStripe) != null)
            {
                _firstColumnStripeStyle = element;
                // A stripe size is copied only when the matching stripe element is defined.
                // Otherwise the local size keeps its current value, which Attach reset to
                // DefaultStripeSize.
                _firstColumnStripeSize = this.FirstColumnStripSize;
                element.Unbind(true);
            }
            if ((element = this.SecondColumnStripe) != null)
            {
                _secondColumnStripeStyle = element;
                _secondColumnStripeSize = this.SecondColumnStripSize;
                element.Unbind(true);
            }
            if ((element = this.FirstRowStripe) != null)
            {
                _firstRowStripeStyle = element;
                _firstRowStripeSize = this.FirstRowStripSize;
                element.Unbind(true);
            }
            if ((element = this.SecondRowStripe) != null)
            {
                _secondRowStripeStyle = element;
                _secondRowStripeSize = this.SecondRowStripSize;
                element.Unbind(true);
            }
            if ((element = this.LastColumn) != null)
            {
                _lastColumn = element;
                element.Unbind(true);
            }
            if ((element = this.FirstColumn) != null)
            {
                _firstColumn = element;
                element.Unbind(true);
            }
            if ((element = this.HeaderRow) != null)
            {
                _headerRow = element;
                element.Unbind(true);
            }
            if ((element = this.TotalRow) != null)
            {
                _totalRow = element;
                element.Unbind(true);
            }
            if ((element = this.FirstHeaderCell) != null)
            {
                _firstHeaderCell = element;
                element.Unbind(true);
            }
            if ((element = this.LastHeaderCell) != null)
            {
                _lastHeaderCell = element;
                element.Unbind(true);
            }
            if ((element = this.FirstTotalCell) != null)
            {
                _firstTotalCell = element;
                element.Unbind(true);
            }
            if ((element = this.LastTotalCell) != null)
            {
                _lastTotalCell = element;
                element.Unbind(true);
            }
            if ((element = this.ReportFilterLabels) != null)
            {
                _reportfilterlabels = element;
                element.Unbind(true);
            }
            if ((element = this.ReportFilterValues) != null)
            {
                _reportfiltervalues = element;
                element.Unbind(true);
            }
            if ((element = this.SubtotalColumn1) != null)
            {
                _subtotalcolumn1 = element;
                element.Unbind(true);
            }
            if ((element = this.SubtotalColumn2) != null)
            {
                _subtotalcolumn2 = element;
                element.Unbind(true);
            }
            if ((element = this.SubtotalColumn3) != null)
            {
                _subtotalcolumn3 = element;
                element.Unbind(true);
            }
            if ((element = this.BlankRow) != null)
            {
                _blankrow = element;
                element.Unbind(true);
            }
            if ((element = this.SubtotalRow1) != null)
            {
                _subtotalrow1 = element;
                element.Unbind(true);
            }
            if ((element = this.SubtotalRow2) != null)
            {
                _subtotalrow2 = element;
                element.Unbind(true);
            }
            if ((element = this.SubtotalRow3) != null)
            {
                _subtotalrow3 = element;
                element.Unbind(true);
            }
            if ((element = this.ColumnSubheading1) != null)
            {
                _columnsubheading1 = element;
                element.Unbind(true);
            }
            if ((element = this.ColumnSubheading2) != null)
            {
                _columnsubheading2 = element;
                element.Unbind(true);
            }
            if ((element = this.ColumnSubheading3) != null)
            {
                _columnsubheading3 = element;
                element.Unbind(true);
            }
            if ((element = this.RowSubheading1) != null)
            {
                _rowsubheading1 = element;
                element.Unbind(true);
            }
            if ((element = this.RowSubheading2) != null)
            {
                _rowsubheading2 = element;
                element.Unbind(true);
            }
            if ((element = this.RowSubheading3) != null)
            {
                _rowsubheading3 = element;
                element.Unbind(true);
            }
            styleOwner = null;
            // The native style is deleted only after every element has been copied out and unbound
            // above. Every getter used above still reads the native style at that point because
            // isBound is still true. Clearing isBound earlier, or deleting first, would leave the
            // local fields null and the formatting lost.
            nativeStyle.Delete();
            nativeStyle = null;
            // From here on every property reads and writes the local fields, and no setter
            // invalidates host cells.
            isBound = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:TableStyle"/> class with the specified name and default values.
        /// </summary>
        /// <param name="name">The name.</param>
        public TableStyle(string name) : this (name, null)
        {
        }
        /// <summary>
        /// Used when a native style already exists. Attach leaves _name empty, so Name, which reads
        /// nativeStyle while bound, is what reports the name.
        /// </summary>
        internal TableStyle(GrapeCity.Spreadsheet.ITableStyle nativeTableStyle, SpreadWorkbookImpl workbook)
        {
            this.Attach(nativeTableStyle, workbook);
            return;        
        }
        /// <summary>
        /// Leaves the name empty and the style standalone. It is the starting point for the XML
        /// loader, which sets the name from its attribute.
        /// </summary>
        internal TableStyle():base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:TableStyle"/> class with the specified name and the TableStyle to base this TableStyle on.
        /// </summary>
        /// <param name="name">The table style name.</param>
        /// <param name="source">The source TableStyle.</param>
        public TableStyle(string name, TableStyle source)
            : base()
        {
            // The name is checked before anything is copied, so a null name throws
            // ArgumentNullException and no partial instance is built.
            if (name == null) throw new ArgumentNullException(SpreadResources.ResourceStrings2.GetString("TableStyle.NameCannotBeNull"));
            _name = name;
            // A null source leaves every element null and every stripe size at 1.
            if (source != null)
            {
                // Each element is cloned so the new style does not share element objects with the
                // source. Values are read through the source's properties, so a bound source
                // contributes its native formatting.
                _headerRow = (source.HeaderRow != null) ? (TableElementStyle)source.HeaderRow.Clone() : null;
                _totalRow = (source.TotalRow != null) ? (TableElementStyle)source.TotalRow.Clone() : null;
                _firstColumn = (source.FirstColumn != null) ? (TableElementStyle)source.FirstColumn.Clone() : null;
                _lastColumn = (source.LastColumn != null) ? (TableElementStyle)source.LastColumn.Clone() : null;
                _firstRowStripeStyle = (source.FirstRowStripe != null) ? (TableElementStyle)source.FirstRowStripe.Clone() : null;
                _secondRowStripeStyle = (source.SecondRowStripe != null) ? (TableElementStyle)source.SecondRowStripe.Clone() : null;
                _firstColumnStripeStyle = (source.FirstColumnStripe != null) ? (TableElementStyle)source.FirstColumnStripe.Clone() : null;
                _secondColumnStripeStyle = (source.SecondColumnStripe != null) ? (TableElementStyle)source.SecondColumnStripe.Clone() : null;
                _firstHeaderCell = (source.FirstHeaderCell!= null) ? (TableElementStyle)source.FirstHeaderCell.Clone() : null;
                _lastHeaderCell = (source.LastHeaderCell != null) ? (TableElementStyle)source.LastHeaderCell.Clone() : null;
                _firstTotalCell = (source.FirstTotalCell != null) ? (TableElementStyle)source.FirstTotalCell.Clone() : null;
                _lastTotalCell = (source.LastTotalCell != null) ? (TableElementStyle)source.LastTotalCell.Clone() : null;  
                _wholeTable = (source.WholeTable != null) ? (TableElementStyle)source.WholeTable.Clone() : null;

                _reportfilterlabels = (source.ReportFilterLabels != null) ? (TableElementStyle)source.ReportFilterLabels.Clone() : null;
                _reportfiltervalues = (source.ReportFilterValues != null) ? (TableElementStyle)source.ReportFilterValues.Clone() : null;
                // Stripe sizes are read through the properties, so a bound source whose stripe
                // element is undefined gives DefaultStripeSize.
                _firstColumnStripeSize = source.FirstColumnStripSize;
                _firstRowStripeSize = source.FirstRowStripSize;
                _secondColumnStripeSize = source.SecondColumnStripSize;
                _secondRowStripeSize = source.SecondRowStripSize;
                _subtotalcolumn1 = (source.SubtotalColumn1 != null) ? (TableElementStyle)source.SubtotalColumn1.Clone() : null;
                _subtotalcolumn2 = (source.SubtotalColumn2 != null) ? (TableElementStyle)source.SubtotalColumn2.Clone() : null;
                _subtotalcolumn3 = (source.SubtotalColumn3 != null) ? (TableElementStyle)source.SubtotalColumn3.Clone() : null;
                _blankrow = (source.BlankRow != null) ? (TableElementStyle)source.BlankRow.Clone() : null;
                _subtotalrow1 = (source.SubtotalRow1 != null) ? (TableElementStyle)source.SubtotalRow1.Clone() : null;
                _subtotalrow2 = (source.SubtotalRow2 != null) ? (TableElementStyle)source.SubtotalRow2.Clone() : null;
                _subtotalrow3 = (source.SubtotalRow3 != null) ? (TableElementStyle)source.SubtotalRow3.Clone() : null;
                _columnsubheading1 = (source.ColumnSubheading1 != null) ? (TableElementStyle)source.ColumnSubheading1.Clone() : null;
                _columnsubheading2 = (source.ColumnSubheading2 != null) ? (TableElementStyle)source.ColumnSubheading2.Clone() : null;
                _columnsubheading3 = (source.ColumnSubheading3 != null) ? (TableElementStyle)source.ColumnSubheading3.Clone() : null;
                _rowsubheading1 = (source.RowSubheading1 != null) ? (TableElementStyle)source.RowSubheading1.Clone() : null;
                _rowsubheading2 = (source.RowSubheading2 != null) ? (TableElementStyle)source.RowSubheading2.Clone() : null;
                _rowsubheading3 = (source.RowSubheading3 != null) ? (TableElementStyle)source.RowSubheading3.Clone() : null;
            }
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }
        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object. </param>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            bool ret = false;
            if (obj is TableStyle)
            {
                // This throws NullReferenceException if the other style's Name is null.
                ret = (((TableStyle)obj).Name.Equals(Name));
            }
            else if (obj is string)
            {
                ret = (Name.Equals(obj));
            }
            return ret;
        }
        /// <summary>
        /// Occurs when a meber of the TableStyle is changed.
        /// </summary>
        /// <description >This event has been deprecated.</description>
        [Obsolete("This event has been deprecated.")]
        [Browsable(false),EditorBrowsable(EditorBrowsableState.Never)]
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // A lock-free add. The combined delegate is published with CompareExchange only if
                // the field still holds the delegate it was built from. Otherwise the loop retries
                // with the delegate another thread stored, so no concurrent subscription is lost.
                PropertyChangedEventHandler oldHandler = _propertyChanged;
                PropertyChangedEventHandler chanedHandler;
                do
                {
                    chanedHandler = oldHandler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Combine(chanedHandler, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref _propertyChanged, newHandler, chanedHandler);
                } while (oldHandler != chanedHandler);
            }
            remove
            {
                // A lock-free remove that follows the same compare-and-retry rule as add.
                PropertyChangedEventHandler oldHandler = _propertyChanged;
                PropertyChangedEventHandler chanedHandler;
                do
                {
                    chanedHandler = oldHandler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Remove(chanedHandler, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref _propertyChanged, newHandler, chanedHandler);
                } while (oldHandler != chanedHandler);
            }
        }        
        internal void OnPropertyChanged(String id)
        {
            // If no handler is attached the call does nothing. The field is read twice, so a
            // handler removed between the check and the call can still affect this invocation.
            if (_propertyChanged != null)
                _propertyChanged(this, new PropertyChangedEventArgs(id));
        }
       /// <summary>
        /// Gets a style representing the first column stripes on the table.
        /// </summary>
        /// <value>The first column stripe size.</value>
        [DefaultValue(1), FpDescription("TableStyle.FirstColumnStripSize")]	
        public int FirstColumnStripSize
        {
            get
            {
                // While bound and the stripe element is undefined, the getter reports
                // DefaultStripeSize, which is 1. It does not report the stored field.
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.FirstColumnStripe))
                    {
                        return nativeStyle[TableStyleElementType.FirstColumnStripe].StripeSize;
                    }
                    return DefaultStripeSize;
                }
                return _firstColumnStripeSize;                
            }
            set
            {
                // The range is checked before the equality test, so a value outside 1 to 9 always
                // throws ArgumentOutOfRangeException, even if it equals the current size. For
                // example, 0 and 10 both throw, while 1 and 9 are accepted.
                if (value < 1 || value > 9)
                {
                    throw new ArgumentOutOfRangeException(SpreadResources.ResourceStrings2.GetString("Table.StripeSizeMessage"));
                }
                if (this.FirstColumnStripSize != value)
                {
                    if (isBound)
                    {
                        // Setting a size on a bound style writes to the native stripe element
                        // through its indexer, whether or not that element had formatting before.
                        TableStyleElement ele = nativeStyle[TableStyleElementType.FirstColumnStripe];
                        ele.StripeSize = value;
                    }
                    else
                    {
                        _firstColumnStripeSize = value;
                    }
                    // Cells are invalidated only for a bound style and only when
                    // suppressHostUpdate is false. The notification below is raised in every case.
                    if (!suppressHostUpdate && isBound)
                    {
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("FirstColumnStripSize");
                }
            }
        }
        /// <summary>
        /// Gets a style representing the second column stripes on the table.
        /// </summary>
        /// <value>The second column stripe size.</value>
        [DefaultValue(1), FpDescription("TableStyle.SecondColumnStripSize")]			
        public int SecondColumnStripSize
        {
            get
            {
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.SecondColumnStripe))
                    {
                        return nativeStyle[TableStyleElementType.SecondColumnStripe].StripeSize;
                    }
                    return DefaultStripeSize;
                }
                return _secondColumnStripeSize;
            }
            set
            {
                if (value < 1 || value > 9)
                {
                    throw new ArgumentOutOfRangeException(SpreadResources.ResourceStrings2.GetString("Table.StripeSizeMessage"));
                }
                if (this.SecondColumnStripSize != value)
                {
                    if (isBound)
                    {
                        TableStyleElement ele = nativeStyle[TableStyleElementType.SecondColumnStripe];
                        ele.StripeSize = value;
                    }
                    else
                    {
                        _secondColumnStripeSize = value;
                    }
                    if (!suppressHostUpdate && isBound)
                    {
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("SecondColumnStripSize");
                }
            }
        }

        /// <summary>
        /// Gets a style representing the first row stripes on the table.
        /// </summary>
        /// <value>The first row stripes size.</value>
        [DefaultValue(1), FpDescription("TableStyle.FirstRowStripSize")		]
        public int FirstRowStripSize
        {
            get
            {
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.FirstRowStripe))
                    {
                        return nativeStyle[TableStyleElementType.FirstRowStripe].StripeSize;
                    }
                    return DefaultStripeSize;
                }
                return _firstRowStripeSize;
            }
            set
            {
                if (value < 1 || value > 9)
                {
                    throw new ArgumentOutOfRangeException(SpreadResources.ResourceStrings2.GetString("Table.StripeSizeMessage"));
                }
                if (this.FirstRowStripSize != value)
                {
                    if (isBound)
                    {
                        TableStyleElement ele = nativeStyle[TableStyleElementType.FirstRowStripe];
                        ele.StripeSize = value;
                    }
                    else
                    {
                        _firstRowStripeSize = value;
                    }
                    if (!suppressHostUpdate && isBound)
                    {
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("FirstRowStripSize");
                }
            }
        }
        /// <summary>
        /// Gets a style representing the second row stripes on the table.
        /// </summary>
        /// <value>The second row stripes size.</value>
        [DefaultValue(1), FpDescription("TableStyle.SecondRowStripSize")]			
        public int SecondRowStripSize
        {
            get
            {
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.SecondRowStripe))
                    {
                        return nativeStyle[TableStyleElementType.SecondRowStripe].StripeSize;
                    }
                    return DefaultStripeSize;
                }
                return _secondRowStripeSize;
            }
            set
            {
                if (value < 1 || value > 9)
                {
                    throw new ArgumentOutOfRangeException(SpreadResources.ResourceStrings2.GetString("Table.StripeSizeMessage"));
                }
                if (this.SecondRowStripSize != value)
                {
                    if (isBound)
                    {
                        TableStyleElement ele = nativeStyle[TableStyleElementType.SecondRowStripe];
                        ele.StripeSize = value;
                    }
                    else
                    {
                        _secondRowStripeSize = value;
                    }
                    if (!suppressHostUpdate && isBound)
                    {
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("SecondRowStripSize");
                }
            }
        }
        /// <summary>
        /// Represents the table style name.
        /// </summary>
        /// <value>The table style name.</value>
        /// <remarks>
        /// <para>Type: <b>System.String</b></para>
        /// <para>Default Value: <b>None</b></para>
        /// </remarks>		
        [DefaultValue(""), FpDescription("TableStyle.Name")]    
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Name
        {
            get
            {
                if (isBound)
                {
                    return nativeStyle.Name;
                }
                return _name;                
            }
            // Only code in this assembly can rename. A null name throws before any state changes,
            // and an equal name does nothing and raises no notification.
            internal set
            {                
                if (value == null) throw new ArgumentNullException(SpreadResources.ResourceStrings2.GetString("TableStyle.NameCannotBeNull"));                
                if (this.Name != value)
                {
                    if (isBound)
                    {
                        // Renaming a bound style replaces the native style object instead of
                        // changing it in place. The returned instance must be kept, or later reads
                        // and writes would go to the replaced object.
                        nativeStyle = styleOwner.ReplaceTableStyle(nativeStyle, value);
                    }
                    else
                    {
                        _name = value;
                    }
                    // Raised in both bound and standalone modes. Unlike the element setters,
                    // renaming does not invalidate cells here.
                    this.OnPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Gets a style representing the whole table.
        /// </summary>
        /// <value>The tablestyle.</value>
        [DefaultValue(null), FpDescription("TableStyle.WholeTable")]		
        public TableElementStyle WholeTable
        {
            get
            {
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.WholeTable))
                    {
                        return DifferentialFormatExtensions.ToTableElementStyle(nativeStyle[TableStyleElementType.WholeTable].Formatting, styleOwner);
                    }
                    return null;
                }
                return _wholeTable;                
            }
            set
            {
                if (this.WholeTable != value)
                {
                    if (isBound)
                    {
                        if (value != null)
                        {
                            DifferentialFormatExtensions.ApplyTableElementStyle(nativeStyle[TableStyleElementType.WholeTable].Formatting, value);
                        }
                        else
                        {
                            nativeStyle[TableStyleElementType.WholeTable].Formatting.Clear();
                        }
                    }
                    else
                    {
                        _wholeTable = value;
                    }
                    if (!suppressHostUpdate && isBound)
                    {
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("WholeTable");
                }
            }            
        }
        /// <summary>
        /// Gets a style representing the text and background of a row used for column headings at the top of a table.
        /// </summary>
        /// <value>The tablestyle.</value>
        [DefaultValue(null), FpDescription("TableStyle.HeaderRow")]		
        public TableElementStyle HeaderRow
        {
            get
            {
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.HeaderRow))
                    {
                        return DifferentialFormatExtensions.ToTableElementStyle(nativeStyle[TableStyleElementType.HeaderRow].Formatting, styleOwner);
                    }
                    return null;
                }
                return _headerRow;                
            }
            set
            {
                if (this.HeaderRow != value)
                {
                    if (isBound)
                    {
                        if (value != null)
                        {
                            DifferentialFormatExtensions.ApplyTableElementStyle(nativeStyle[TableStyleElementType.HeaderRow].Formatting, value);
                        }
                        else
                        {
                            nativeStyle[TableStyleElementType.HeaderRow].Formatting.Clear();
                        }
                    }
                    else
                    {
                        _headerRow = value;
                    }
                    if (!suppressHostUpdate && isBound)
                    {
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("HeaderRow");
                }
            }            
        }       
        /// <summary>
        /// Gets a style representing the text and background of the last row of the table when a total row is displayed.
        /// </summary>
        /// <value>The tablestyle.</value>
        [DefaultValue(null), FpDescription("TableStyle.TotalRow")]			
        public TableElementStyle TotalRow
        {
            get
            {
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.TotalRow))
                    {
                        return DifferentialFormatExtensions.ToTableElementStyle(nativeStyle[TableStyleElementType.TotalRow].Formatting, styleOwner);
                    }
                    return null;
                }
                return _totalRow;
            }
            set
            {
                if (this.TotalRow != value)
                {
                    if (isBound)
                    {
                        if (value != null)
                        {
                            DifferentialFormatExtensions.ApplyTableElementStyle(nativeStyle[TableStyleElementType.TotalRow].Formatting, value);
                        }
                        else
                        {
                            nativeStyle[TableStyleElementType.TotalRow].Formatting.Clear();
                        }
                    }
                    else
                    {
                        _totalRow = value;
                    }
                    if (!suppressHostUpdate && isBound)
                    {
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("TotalRow");
                }
            }            
        }
        
        /// <summary>
        /// Gets a style representing the text and background of the first column of the table.
        /// </summary>
        /// <value>The tablestyle.</value>
        [DefaultValue(null), FpDescription("TableStyle.FirstColumn")]			
        public TableElementStyle FirstColumn
        {
            get
            {
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.FirstColumn))
                    {
                        return DifferentialFormatExtensions.ToTableElementStyle(nativeStyle[TableStyleElementType.FirstColumn].Formatting, styleOwner);
                    }
                    return null;
                }
                return _firstColumn;                
            }
            set
            {
                if (this.FirstColumn != value)
                {
                    if (isBound)
                    {
                        if (value != null)
                        {
                            DifferentialFormatExtensions.ApplyTableElementStyle(nativeStyle[TableStyleElementType.FirstColumn].Formatting, value);
                        }
                        else
                        {
                            nativeStyle[TableStyleElementType.FirstColumn].Formatting.Clear();
                        }
                    }
                    else
                    {
                        _firstColumn = value;
                    }
                    if (!suppressHostUpdate && isBound)
                    {
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("FirstColumn");
                }
            }            
        }

        /// <summary>
        /// Gets a style representing the text and background of the last column of the table.
        /// </summary>
        /// <value>The tablestyle.</value>
        [DefaultValue(null), FpDescription("TableStyle.LastColumn")]			
        public TableElementStyle LastColumn
        {
            get
            {
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.LastColumn))
                    {
                        return DifferentialFormatExtensions.ToTableElementStyle(nativeStyle[TableStyleElementType.LastColumn].Formatting, styleOwner);
                    }
                    return null;
                }
                return _lastColumn;
            }
            set
            {
                if (this.LastColumn != value)
                {
                    if (isBound)
                    {
                        if (value != null)
                        {
                            DifferentialFormatExtensions.ApplyTableElementStyle(nativeStyle[TableStyleElementType.LastColumn].Formatting, value);
                        }
                        else
                        {
                            nativeStyle[TableStyleElementType.LastColumn].Formatting.Clear();
                        }
                    }
                    else
                    {
                        _lastColumn = value;
                    }
                    if (!suppressHostUpdate && isBound)
                    {
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("LastColumn");
                }
            }            
        } 
        /// <summary>
        /// Gets a style representing the first row stripes on the table.
        /// </summary>
        /// <value>The tablestyle.</value>
        [DefaultValue(null), FpDescription("TableStyle.FirstRowStripe")]			
        public TableElementStyle FirstRowStripe
        {
            get
            {
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.FirstRowStripe))
                    {
                        return DifferentialFormatExtensions.ToTableElementStyle(nativeStyle[TableStyleElementType.FirstRowStripe].Formatting, styleOwner);
                     }
                    return null;
                }
                return _firstRowStripeStyle;                
            }
            set
            {
                if (this.FirstRowStripe != value)
                {
                    if (isBound)
                    {
                        if (value != null)
                        {
                            DifferentialFormatExtensions.ApplyTableElementStyle(nativeStyle[TableStyleElementType.FirstRowStripe].Formatting, value);
                        }
                        else
                        {
                            nativeStyle[TableStyleElementType.FirstRowStripe].Formatting.Clear();
                        }
                    }
                    else
                    {
                        _firstRowStripeStyle = value;
                    }
                    if (!suppressHostUpdate && isBound)
                    {
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("FirstRowStripe");
                }
            }            
        } 
        /// <summary>
        /// Gets a style representing the second row stripes on the table.
        /// </summary>
        /// <value>The tablestyle.</value>
        [DefaultValue(null), FpDescription("TableStyle.SecondRowStripe")]		
        public TableElementStyle SecondRowStripe
        {
            get
            {
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.SecondRowStripe))
                    {
                        return DifferentialFormatExtensions.ToTableElementStyle(nativeStyle[TableStyleElementType.SecondRowStripe].Formatting, styleOwner);
                    }
                    return null;
                }
                return _secondRowStripeStyle;                
            }
            set
            {
                if (this.SecondRowStripe != value)
                {
                    if (isBound)
                    {
                        if (value != null)
                        {
                            DifferentialFormatExtensions.ApplyTableElementStyle(nativeStyle[TableStyleElementType.SecondRowStripe].Formatting, value);
                        }
                        else
                        {
                            nativeStyle[TableStyleElementType.SecondRowStripe].Formatting.Clear();
                        }
                    }
                    else
                    {
                        _secondRowStripeStyle = value;
                    }
                    if (!suppressHostUpdate && isBound)
                    {
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("SecondRowStripe");
                }
            }            
        } 
        /// <summary>
        /// Gets a style representing the first column stripes on the table.
        /// </summary>
        /// <value>The tablestyle.</value>
        [DefaultValue(null), FpDescription("TableStyle.FirstColumnStripe")]		
        public TableElementStyle FirstColumnStripe
        {
            get
            {
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.FirstColumnStripe))
                    {
                        return DifferentialFormatExtensions.ToTableElementStyle(nativeStyle[TableStyleElementType.FirstColumnStripe].Formatting, styleOwner);
                    }
                    return null;
                }
                return _firstColumnStripeStyle;                
            }
            set
            {
                if (this.FirstColumnStripe != value)
                {
                    if (isBound)
                    {
                        if (value != null)
                        {
                            DifferentialFormatExtensions.ApplyTableElementStyle(nativeStyle[TableStyleElementType.FirstColumnStripe].Formatting, value);
                        }
                        else
                        {
                            nativeStyle[TableStyleElementType.FirstColumnStripe].Formatting.Clear();
                        }
                    }
                    else
                    {
                        _firstColumnStripeStyle = value;                        
                    }
                    if (!suppressHostUpdate && isBound)
                    {   
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("FirstColumnStripe");
                }
            }            
        }  
        /// <summary>
        /// Gets a style representing the second column stripes on the table.
        /// </summary>
        /// <value>The tablestyle.</value>
        [DefaultValue(null), FpDescription("TableStyle.SecondColumnStripe")]			
        public TableElementStyle SecondColumnStripe
        {
            get
            {
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.SecondColumnStripe))
                    {
                        return DifferentialFormatExtensions.ToTableElementStyle(nativeStyle[TableStyleElementType.SecondColumnStripe].Formatting, styleOwner);
                    }
                    return null;
                }
                return _secondColumnStripeStyle;                
            }
            set
            {
                if (this.SecondColumnStripe != value)
                {
                    if (isBound)
                    {
                        if (value != null)
                        {
                            DifferentialFormatExtensions.ApplyTableElementStyle(nativeStyle[TableStyleElementType.SecondColumnStripe].Formatting, value);
                        }
                        else
                        {
                            nativeStyle[TableStyleElementType.SecondColumnStripe].Formatting.Clear();
                        }
                    }
                    else
                    {
                        _secondColumnStripeStyle = value;
                    }
                    if (!suppressHostUpdate && isBound)
                    {
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("SecondColumnStripe");
                }
            }            
        } 
        /// <summary>
        /// Gets a style representing the first cell of the heading row.
        /// </summary>
        /// <remarks>
        /// This element takes priority over the <see cref="P:FarPoint.Win.Spread.TableStyle.HeaderRow"/> element and the <see cref="P:FarPoint.Win.Spread.TableStyle.FirstColumn"/> element.
        /// </remarks>
        /// <value>The tablestyle.</value>       
        [DefaultValue(null), FpDescription("TableStyle.FirstHeaderCell")]			
        public TableElementStyle FirstHeaderCell
        {
            get
            {
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.FirstHeaderCell))
                    {
                        return DifferentialFormatExtensions.ToTableElementStyle(nativeStyle[TableStyleElementType.FirstHeaderCell].Formatting, styleOwner);
                    }
                    return null;
                }
                return _firstHeaderCell;
            }
            set
            {
                if (this.FirstHeaderCell != value)
                {
                    if (isBound)
                    {
                        if (value != null)
                        {
                            DifferentialFormatExtensions.ApplyTableElementStyle(nativeStyle[TableStyleElementType.FirstHeaderCell].Formatting, value);
                        }
                        else
                        {
                            nativeStyle[TableStyleElementType.FirstHeaderCell].Formatting.Clear();
                        }
                    }
                    else
                    {
                        _firstHeaderCell = value;                        
                    }
                    if (!suppressHostUpdate && isBound)
                    {  
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("FirstHeaderCell");
                }
            }            
        } 
        /// <summary>
        /// Gets a style representing the last cell of the heading row.
        /// </summary>
        /// <remarks>
        /// This element takes priority over the <see cref="P:FarPoint.Win.Spread.TableStyle.HeaderRow"/> element and the <see cref="P:FarPoint.Win.Spread.TableStyle.LastColumn"/> element.<br />
        /// </remarks>
        /// <value>The tablestyle.</value>
        [DefaultValue(null), FpDescription("TableStyle.LastHeaderCell")]			
        public TableElementStyle LastHeaderCell
        {
            get
            {
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.LastHeaderCell))
                    {
                        return DifferentialFormatExtensions.ToTableElementStyle(nativeStyle[TableStyleElementType.LastHeaderCell].Formatting, styleOwner);
                    }
                    return null;
                }
                return _lastHeaderCell;                
            }
            set
            {
                if (this.LastHeaderCell != value)
                {
                    if (isBound)
                    {
                        if (value != null)
                        {
                            DifferentialFormatExtensions.ApplyTableElementStyle(nativeStyle[TableStyleElementType.LastHeaderCell].Formatting, value);
                        }
                        else
                        {
                            nativeStyle[TableStyleElementType.LastHeaderCell].Formatting.Clear();
                        }
                    }
                    else
                    {
                        _lastHeaderCell = value;                        
                    }
                    if (!suppressHostUpdate && isBound)
                    {  
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("LastHeaderCell");
                }
            }            
        } 
        /// <summary>
        /// Gets a style representing the first cell of the total row (or first data row if no total row exists).
        /// </summary>
        /// <remarks>
        /// This element takes priority over the <see cref="P:FarPoint.Win.Spread.TableStyle.TotalRow"/> element and the <see cref="P:FarPoint.Win.Spread.TableStyle.FirstColumn"/> element.<br />
        /// </remarks>
        /// <value>The tablestyle.</value>
        [DefaultValue(null), FpDescription("TableStyle.FirstTotalCell")]		
        public TableElementStyle FirstTotalCell
        {
            get
            {
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.FirstTotalCell))
                    {
                        return DifferentialFormatExtensions.ToTableElementStyle(nativeStyle[TableStyleElementType.FirstTotalCell].Formatting, styleOwner);
                    }
                    return null;
                }
                return _firstTotalCell;
            }
            set
            {
                if (this.FirstTotalCell != value)
                {
                    if (isBound)
                    {
                        if (value != null)
                        {
                            DifferentialFormatExtensions.ApplyTableElementStyle(nativeStyle[TableStyleElementType.FirstTotalCell].Formatting, value);
                        }
                        else
                        {
                            nativeStyle[TableStyleElementType.FirstTotalCell].Formatting.Clear();
                        }
                    }
                    else
                    {
                        _firstTotalCell = value;                        
                    }
                    if (!suppressHostUpdate && isBound)
                    {   
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("FirstTotalCell");
                }
            }            
        } 
        /// <summary>
        /// Gets a style representing the last cell of the total row (or last data row if no total row exists).
        /// </summary>
        /// <remarks>
        /// This element takes priority over the <see cref="P:FarPoint.Win.Spread.TableStyle.TotalRow"/> element and the <see cref="P:FarPoint.Win.Spread.TableStyle.LastColumn"/> element.<br />
        /// </remarks>
        /// <value>The tablestyle.</value>
        [DefaultValue(null), FpDescription("TableStyle.LastTotalCell")]	
        public TableElementStyle LastTotalCell
        {
            get
            {
                if (isBound)
                {
                    if (nativeStyle.IsDefined(TableStyleElementType.LastTotalCell))
                    {
                        return DifferentialFormatExtensions.ToTableElementStyle(nativeStyle[TableStyleElementType.LastTotalCell].Formatting, styleOwner);
                    }
                    return null;
                }
                return _lastTotalCell;
            }
            set
            {
                if (this.LastTotalCell != value)
                {
                    if (isBound)
                    {
                        if (value != null)
                        {
                            DifferentialFormatExtensions.ApplyTableElementStyle(nativeStyle[TableStyleElementType.LastTotalCell].Formatting, value);
                        }
                        else
                        {
                            nativeStyle[TableStyleElementType.LastTotalCell].Formatting.Clear();
                        }
                    }
                    else
                    {
                        _lastTotalCell = value;                        
                    }
                    if (!suppressHostUpdate && isBound)
                    {  
                        styleOwner.InvalidateTableStyleCells(nativeStyle);
                    }
                    this.OnPropertyChanged("LastTotalCell");
                }
            }            
        }

        /// <summary>
        /// This method is deprecated; calling it has no effect.
        /// </summary>        
        [Obsolete("This method has been deprecated. It has been handled automatically, calling this method will now have no effect"), EditorBrowsable(EditorBrowsableState.Never)]
        public void Dispose()        
        {
        }
        #region ISerializeSupport Member
        bool ISerializeSupport.Serialize(XmlTextWriter xmlWriter)
        {
            return this.SerializeContent(xmlWriter);
        }

        /// <summary>
        /// Reads every value through the public properties, so a bound style writes its native
        /// formatting and a standalone style writes its fields. Elements that are null and stripe
        /// sizes equal to 1 are left out. The loader then restores them as null and 1 by default.
        /// </summary>
        internal virtual bool SerializeContent(XmlTextWriter xmlWriter)
        {
            // The loader fails without this attribute, so it must always be written, even for an
            // empty name.
            xmlWriter.WriteAttributeString("StyleName", Name);
            TableElementStyle val = null;
            // Element names written here must match the names tested in Deserialize, or the
            // element would be passed over when loading.
            if ((val = this.FirstColumn) != null)
            {
                Serializer.SerializeObject(val, "FirstColumn", xmlWriter, Assembly.GetExecutingAssembly());
            }
            if ((val = this.FirstColumnStripe) != null)
            {
                Serializer.SerializeObject(val, "FirstColumnStripe", xmlWriter, Assembly.GetExecutingAssembly());
            }
            // Reused for each stripe size. The value is written with the invariant culture so that
            // XmlConvert.ToInt32 reads it back on any machine.
            int val2 = 0;
            // DEFAULT_FIRSTSTRIPESIZE, DEFAULT_SECONDSTRIPESIZE and the getters' fallback are all
            // 1. A size of 1 is therefore never written, and on loading it comes back as the field
            // default.
            if ((val2 = this.FirstColumnStripSize) != DEFAULT_FIRSTSTRIPESIZE)
            {
                xmlWriter.WriteElementString("FirstColumnStripSize", val2.ToString(CultureInfo.InvariantCulture));
            }
            if ((val = this.FirstHeaderCell) != null)
            {
                Serializer.SerializeObject(val, "FirstHeaderCell", xmlWriter, Assembly.GetExecutingAssembly());
            }
            if ((val = this.FirstRowStripe) != null)
            {
                Serializer.SerializeObject(val, "FirstRowStripe", xmlWriter, Assembly.GetExecutingAssembly());
            }
            if((val2 = this.FirstRowStripSize) != DEFAULT_FIRSTSTRIPESIZE)
            {
                xmlWriter.WriteElementString("FirstRowStripSize", val2.ToString(CultureInfo.InvariantCulture));
            }            
            if ((val = this.FirstTotalCell) != null)
            {
                Serializer.SerializeObject(val, "FirstTotalCell", xmlWriter, Assembly.GetExecutingAssembly());
            }  
            if ((val = this.HeaderRow) != null)
            {
                Serializer.SerializeObject(val, "HeaderRow", xmlWriter, Assembly.GetExecutingAssembly());
            }
            if ((val = this.LastColumn) != null)
            {
                Serializer.SerializeObject(val, "LastColumn", xmlWriter, Assembly.GetExecutingAssembly());
            }            
            if ((val = this.LastHeaderCell) != null)
            {
                Serializer.SerializeObject(val, "LastHeaderCell", xmlWriter, Assembly.GetExecutingAssembly());
            }
            if ((val = this.LastTotalCell) != null)
            {
                Serializer.SerializeObject(val, "LastTotalCell", xmlWriter, Assembly.GetExecutingAssembly());
            }  
            if ((val = this.SecondColumnStripe) != null)
            {
                Serializer.SerializeObject(val, "SecondColumnStripe", xmlWriter, Assembly.GetExecutingAssembly());
            }
            if ((val2 = this.SecondColumnStripSize) != DEFAULT_SECONDSTRIPESIZE)
            {
                xmlWriter.WriteElementString("SecondColumnStripSize", val2.ToString(CultureInfo.InvariantCulture));
            }
            if ((val = this.SecondRowStripe) != null)
            {
                Serializer.SerializeObject(val, "SecondRowStripe", xmlWriter, Assembly.GetExecutingAssembly());
            }
            if ((val2 = this.SecondRowStripSize) != DEFAULT_SECONDSTRIPESIZE)
            {
                xmlWriter.WriteElementString("SecondRowStripSize", val2.ToString(CultureInfo.InvariantCulture));
            }
            if ((val = this.TotalRow) != null)
            {
                Serializer.SerializeObject(val, "TotalRow", xmlWriter, Assembly.GetExecutingAssembly());
            }
            if ((val = this.WholeTable) != null)
            {
                Serializer.SerializeObject(val, "WholeTable", xmlWriter, Assembly.GetExecutingAssembly());
            }
            return true;
        }

        /// <summary>
        /// Loads into the private fields directly and never touches nativeStyle. It is meant for a
        /// standalone instance.
        /// </summary>
        bool ISerializeSupport.Deserialize(XmlNodeReader xmlReader)
        {           
            #region deserialize attribute

            // The StyleName attribute is required. Without it the method returns false before
            // reading any child node, and nothing else in this instance changes.
            if (xmlReader.MoveToAttribute("StyleName"))
            {
                _name = xmlReader.Value;
            }
            else
            {
                return false;
            }

            #endregion
            // When a child element has been handed to
            // Serializer.CreateObjectInstanceAndDeserialize, this flag is set to false. The reader
            // is then not advanced on the next pass, so the node where that call stopped is
            // examined instead of skipped.
            bool goReadNode = true;
            // These flags record which stripe-size element is open. The Text case uses them to
            // decide which size field receives the number. Each flag is cleared by the matching
            // end element.
            bool firstColumnStripNode = false;
            bool firstRowStripNode = false;
            bool secondColumnStripNode = false;
            bool secondRowStripNode = false;
            // The loop ends only when Read returns false, so every node to the end of the reader's
            // input is processed. Element names not listed below are passed over.
            while (true)
            {
                if (goReadNode)
                {
                    if (!xmlReader.Read())
                        break;
                }
                else
                    goReadNode = true;
                switch (xmlReader.NodeType)
                {
                    case XmlNodeType.Element:
                        #region deserialize element

                        if (xmlReader.Name.Equals("FirstColumn"))
                        {
                            _firstColumn = Serializer.CreateObjectInstanceAndDeserialize(xmlReader, typeof(TableElementStyle)) as TableElementStyle;
                            goReadNode = false;                            
                        }
                        else if (xmlReader.Name.Equals("FirstColumnStripe"))
                        {
                            _firstColumnStripeStyle = Serializer.CreateObjectInstanceAndDeserialize(xmlReader, typeof(TableElementStyle)) as TableElementStyle;
                            goReadNode = false;                            
                        }
                        else if (xmlReader.Name.Equals("FirstColumnStripSize"))
                        {
                            // Only a flag is set here. The value arrives as the following Text
                            // node and is parsed there.
                            firstColumnStripNode = true;                            
                        }
                        else if (xmlReader.Name.Equals("FirstHeaderCell"))
                        {
                            _firstHeaderCell = Serializer.CreateObjectInstanceAndDeserialize(xmlReader, typeof(TableElementStyle)) as TableElementStyle;
                            goReadNode = false;                            
                        }
                        else if (xmlReader.Name.Equals("FirstRowStripe"))
                        {
                            _firstRowStripeStyle = Serializer.CreateObjectInstanceAndDeserialize(xmlReader, typeof(TableElementStyle)) as TableElementStyle;
                            goReadNode = false;                            
                        }
                        else if (xmlReader.Name.Equals("FirstRowStripSize"))
                        {
                            firstRowStripNode = true;
                        }
                        else if (xmlReader.Name.Equals("FirstTotalCell"))
                        {
                            _firstTotalCell = Serializer.CreateObjectInstanceAndDeserialize(xmlReader, typeof(TableElementStyle)) as TableElementStyle;
                            goReadNode = false;                            
                        }                       
                        else if (xmlReader.Name.Equals("HeaderRow"))
                        {
                            _headerRow = Serializer.CreateObjectInstanceAndDeserialize(xmlReader, typeof(TableElementStyle)) as TableElementStyle;
                            goReadNode = false;                            
                        }
                        else if (xmlReader.Name.Equals("LastColumn"))
                        {
                            _lastColumn = Serializer.CreateObjectInstanceAndDeserialize(xmlReader, typeof(TableElementStyle)) as TableElementStyle;
                            goReadNode = false;                            
                        }
                        else if (xmlReader.Name.Equals("LastHeaderCell"))
                        {
                            _lastHeaderCell = Serializer.CreateObjectInstanceAndDeserialize(xmlReader, typeof(TableElementStyle)) as TableElementStyle;
                            goReadNode = false;                            
                        }
                        else if (xmlReader.Name.Equals("LastTotalCell"))
                        {
                            _lastTotalCell = Serializer.CreateObjectInstanceAndDeserialize(xmlReader, typeof(TableElementStyle)) as TableElementStyle;
                            goReadNode = false;                            
                        }
                        else if (xmlReader.Name.Equals("SecondColumnStripe"))
                        {
                            _secondColumnStripeStyle = Serializer.CreateObjectInstanceAndDeserialize(xmlReader, typeof(TableElementStyle)) as TableElementStyle;
                            goReadNode = false;                            
                        }
                        else if (xmlReader.Name.Equals("SecondColumnStripSize"))
                        {
                            secondColumnStripNode = true;                           
                        }
                        else if (xmlReader.Name.Equals("SecondRowStripe"))
                        {
                            _secondRowStripeStyle = Serializer.CreateObjectInstanceAndDeserialize(xmlReader, typeof(TableElementStyle)) as TableElementStyle;
                            goReadNode = false;                            
                        }
                        else if(xmlReader.Name.Equals("SecondRowStripSize"))
                        {
                            secondRowStripNode = true;
                        }
                        else if (xmlReader.Name.Equals("TotalRow"))
                        {
                            _totalRow = Serializer.CreateObjectInstanceAndDeserialize(xmlReader, typeof(TableElementStyle)) as TableElementStyle;
                            goReadNode = false;                            
                        }
                        else if (xmlReader.Name.Equals("WholeTable"))
                        {
                            _wholeTable = Serializer.CreateObjectInstanceAndDeserialize(xmlReader, typeof(TableElementStyle)) as TableElementStyle;
                            goReadNode = false;                            
                        }
                        break;
                       
                        #endregion
                    case XmlNodeType.Text:
                        #region deserialize text
                        // If more than one flag were set, only the first in this chain would
                        // receive the text.
                        if (firstColumnStripNode)
                        {
                            // XmlConvert.ToInt32 throws FormatException for text that is not an
                            // integer and OverflowException for values outside Int32. The parsed
                            // size is stored without the 1 to 9 check that the public setters
                            // apply.
                            _firstColumnStripeSize = XmlConvert.ToInt32(xmlReader.Value);
                        }
                        else
                        {
                            if (firstRowStripNode)
                            {
                                _firstRowStripeSize = XmlConvert.ToInt32(xmlReader.Value);
                            }
                            else
                            {
                                if (secondColumnStripNode)
                                {
                                    _secondColumnStripeSize = XmlConvert.ToInt32(xmlReader.Value);
                                }
                                else
                                {
                                    if (secondRowStripNode)
                                    {
                                        _secondRowStripeSize = XmlConvert.ToInt32(xmlReader.Value);
                                    }
                                }
                            }
                        }
                        break;
                        
                        #endregion
                    case XmlNodeType.EndElement:
                        #region deserialize end element

                        // An end element clears its flag only when the name matches, so unrelated
                        // end tags leave an open size element still open.
                        if (firstColumnStripNode && xmlReader.Name.Equals("FirstColumnStripSize"))
                        {
                            firstColumnStripNode = false;
                        }
                        else
                        {
                            if (firstRowStripNode && xmlReader.Name.Equals("FirstRowStripSize"))
                            {
                                firstRowStripNode = false;
                            }
                            else
                            {
                                if (secondColumnStripNode && xmlReader.Name.Equals("SecondColumnStripSize"))
                                {
                                    secondColumnStripNode = false;
                                }
                                else
                                {
                                    if (secondRowStripNode && xmlReader.Name.Equals("SecondRowStripSize"))
                                    {
                                        secondRowStripNode = false;
                                    }                                    
                                }
                            }
                        }
                        break;
             
                        #endregion
                }
            }
            // A size element that was opened but never closed makes the load report failure. The
            // fields already assigned in this instance keep their new values.
            if (firstColumnStripNode || firstRowStripNode || secondColumnStripNode || secondRowStripNode )
            {
                return false;
            }
            return true;
        }
        #endregion
        /// <summary>
        /// Sets the <see cref="T:System.Runtime.Serialization.SerializationInfo"/> with all of the object data.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that will contain the serialized data.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that specifies the destination.</param>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (isBound)
            {
                ((ISerializable)new TableStyle(Name, this)).GetObjectData(info, context);
                return;
            }
            // StyleName
            info.AddValue("StyleName", _name);

            // This method writes the private fields directly, not the properties. Only values
            // other than null and other than 1 are added, so a missing entry leaves the field at
            // its default when deserialized.
            if (_firstColumn != null)
            {                
                info.AddValue("FirstColumn", _firstColumn);
            }

            if (_firstColumnStripeStyle != null)
            {                
                info.AddValue("FirstColumnStripe", _firstColumnStripeStyle);
            }

            // The entry names used here are the keys DeserializeEntry switches on. Both sides have
            // to use the same spelling for a value to survive the round trip.
            if (_firstColumnStripeSize != 1)
            {                
                info.AddValue("FirstColumnStripeSize", _firstColumnStripeSize);
            }

            if (_firstHeaderCell != null)
            {                
                info.AddValue("FirstHeaderCell", _firstHeaderCell);
            }

            if (_firstRowStripeStyle != null)
            {                
                info.AddValue("FirstRowStripe", _firstRowStripeStyle);
            }

            if (_firstRowStripeSize != 1)
            {                
                info.AddValue("FirstRowStripSize", _firstRowStripeSize);
            }

            if (_firstTotalCell != null)
            {
                info.AddValue("FirstTotalCell", _firstTotalCell);
            }           

            if (_headerRow != null)
            {
                info.AddValue("HeaderRow", _headerRow);                
            }

            if (_lastColumn != null)
            {               
                info.AddValue("LastColumn", _lastColumn);                
            }

            if (_lastHeaderCell != null)
            {               
                info.AddValue("LastHeaderCell", _lastHeaderCell);                
            }

            if (_lastTotalCell != null)
            {                
                info.AddValue("LastTotalCell", _lastTotalCell);                
            }

            
            if (_secondColumnStripeStyle != null)
            {                
                info.AddValue("SecondColumnStripe", _secondColumnStripeStyle);                
            }

            if (_secondColumnStripeSize != 1)
            {
                info.AddValue("SecondColumnStripSize", _secondColumnStripeSize);
            }

            if (_secondRowStripeStyle != null)
            {
                info.AddValue("SecondRowStripe", _secondRowStripeStyle);
            }

            if (_secondRowStripeSize != 1)
            {
                info.AddValue("SecondRowStripSize", _secondRowStripeSize);
            }

            if (_totalRow != null)
            {
                info.AddValue("TotalRow", _totalRow);
            }

            if (_wholeTable != null)
            {                
                info.AddValue("WholeTable", _wholeTable);                
            }
            
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="T:TableStyle"/> class using the <see cref="T:System.Runtime.Serialization.SerializationInfo"/> and <see cref="T:System.Runtime.Serialization.StreamingContext"/> classes. 
        /// This supports the FarPoint Spread infrastructure and is not intended to be called directly from your code.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> containing all of the object information.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> of the object.</param>
        protected TableStyle(SerializationInfo info, StreamingContext context)
        {
            // Every entry in the SerializationInfo is passed to the virtual DeserializeEntry in
            // the order the enumerator yields them. No field is set here beyond the defaults in
            // its declaration.
            SerializationInfoEnumerator enumerator = info.GetEnumerator();

            while (enumerator.MoveNext())
                this.DeserializeEntry(enumerator.Current);
        }
        /// <summary>
        /// Deserializes the specified serialization info entry.
        /// </summary>
        /// <remarks>
        /// The <see cref="M:FarPoint.Win.Spread.TableStyle.Deserialize(System.Runtime.Serialization.SerializationInfo,System.Runtime.Serialization.StreamingContext)"/> constructor calls the virtual <see cref="M:FarPoint.Win.Spread.TableStyle.DeserializeEntry(System.Runtime.Serialization.SerializationEntry)"/> method to deserialize each of its properties. Override it to Deserialize the custom properties you have added in the <see cref="M:FarPoint.Win.Spread.TableStyle.GetObjectData(System.Runtime.Serialization.SerializationInfo,System.Runtime.Serialization.StreamingContext)"/> method.
        /// </remarks>
        /// <param name="entry">The entry.</param>
        protected virtual void DeserializeEntry(SerializationEntry entry)
        {
            // Names that match no case are ignored, so a derived class can add entries and read
            // them in an override.
            switch (entry.Name)
            {

                case "StyleName":
                    // This cast throws InvalidCastException if the entry value is not a string. A
                    // null value is stored as null.
                    this._name = (string)entry.Value;
                    break;
                case "FirstColumn":
                    // Element entries use as, so a value of another type becomes null instead of
                    // throwing.
                    this._firstColumn = entry.Value as TableElementStyle;
                    break;
                case "FirstColumnStripe":
                    this._firstColumnStripeStyle = entry.Value as TableElementStyle;                    
                    break;
                case "FirstColumnStripeSize":
                    // Size entries use a direct unboxing cast, which throws if the value is not a
                    // boxed int. The value is not checked against the 1 to 9 range.
                    this._firstColumnStripeSize = (int)entry.Value;
                    break;
                case "FirstHeaderCell":
                    this._firstHeaderCell = entry.Value as TableElementStyle;
                    break;
                case "FirstRowStripe":
                    this._firstRowStripeStyle = entry.Value as TableElementStyle;                    
                    break;
                case "FirstRowStripSize":
                    this._firstRowStripeSize = (int)entry.Value;
                    break;
                case "FirstTotalCell":
                    this._firstTotalCell = entry.Value as TableElementStyle;
                    break;
                
                case "HeaderRow":
                    this._headerRow = entry.Value as TableElementStyle;                    
                    break;
                case "LastColumn":
                    this._lastColumn = entry.Value as TableElementStyle;
                    break;
                case "LastHeaderCell":
                    this._lastHeaderCell = entry.Value as TableElementStyle;
                    break;
                case "LastTotalCell":
                    this._lastTotalCell = entry.Value as TableElementStyle;
                    break;
                case "SecondColumnStripe":
                    this._secondColumnStripeStyle = entry.Value as TableElementStyle;                    
                    break;
                case "SecondColumnStripSize":
                    this._secondColumnStripeSize = (int)entry.Value;
                    break;
                case "SecondRowStripe":
                    this._secondRowStripeStyle = entry.Value as TableElementStyle;                    
                    break;
                case "SecondRowStripSize":
                    this._secondRowStripeSize = (int)entry.Value;
                    break;
                
                case "TotalRow":
                    this._totalRow = entry.Value as TableElementStyle;
                    break;
                case "WholeTable":
                    this._wholeTable = entry.Value as TableElementStyle;                    
                    break;                
            }
        }

        /// <summary>
        /// The Has methods report whether an element exists. When bound they check whether the
        /// native style defines it. When standalone they check whether the local field is non-null.
        /// </summary>
        internal bool HasLastTotalCell()
        {
            if (isBound)
            {
                return nativeStyle.IsDefined(TableStyleElementType.LastTotalCell);
            }
            return _lastTotalCell != null;
        }
        internal bool HasFirstTotalCell()
        {
            if (isBound)
            {
                return nativeStyle.IsDefined(TableStyleElementType.FirstTotalCell);
            }
            return _firstTotalCell != null;
        }
        internal bool HasTotalRow()
        {
            if (isBound)
            {
                return nativeStyle.IsDefined(TableStyleElementType.TotalRow);
            }
            return _totalRow != null;
        }
        internal bool HasLastHeaderCell()
        {
            if (isBound)
            {
                return nativeStyle.IsDefined(TableStyleElementType.LastHeaderCell);
            }
            return _lastHeaderCell != null;
        }
        internal bool HasFirstHeaderCell()
        {
            if (isBound)
            {
                return nativeStyle.IsDefined(TableStyleElementType.FirstHeaderCell);
            }
            return _firstHeaderCell != null;
        }
        internal bool HasHeaderRow()
        {
            if (isBound)
            {
                return nativeStyle.IsDefined(TableStyleElementType.HeaderRow);
            }
            return _headerRow != null;
        }
        internal bool HasFirstColumn()
        {
            if (isBound)
            {
                return nativeStyle.IsDefined(TableStyleElementType.FirstColumn);
            }
            return _firstColumn != null;
        }
        internal bool HasLastColumn()
        {
            if (isBound)
            {
                return nativeStyle.IsDefined(TableStyleElementType.LastColumn);
            }
            return _lastColumn != null;
        }
        internal bool HasFirstRowStripe()
        {
            if (isBound)
            {
                return nativeStyle.IsDefined(TableStyleElementType.FirstRowStripe);
            }
            return _firstRowStripeStyle != null;
        }
        /// <summary>
        /// A stripe size counts as non-default only when it is not 1. While bound, an undefined
        /// stripe element always gives false, whatever size the local field holds.
        /// </summary>
        internal bool HasNonDefaultFirstRowStripSize()
        {
            if (isBound)
            {
                if (nativeStyle.IsDefined(TableStyleElementType.FirstRowStripe))
                {
                    return (nativeStyle[TableStyleElementType.FirstRowStripe].StripeSize != 1);
                }
                return false; 
            }
            return _firstRowStripeSize != 1;
        }
        internal bool HasSecondRowStripe()
        {
            if (isBound)
            {
                return nativeStyle.IsDefined(TableStyleElementType.SecondRowStripe);
            }
            return _secondRowStripeStyle != null;
        }
        internal bool HasNonDefaultSecondRowStripSize()
        {
            if (isBound)
            {
                if (nativeStyle.IsDefined(TableStyleElementType.SecondRowStripe))
                {
                    return (nativeStyle[TableStyleElementType.SecondRowStripe].StripeSize != 1);
                }
                return false;
            }
            return _secondRowStripeSize != 1;
        }
        internal bool HasFirstColumnStripe()
        {
            if (isBound)
            {
                return nativeStyle.IsDefined(TableStyleElementType.FirstColumnStripe);
            }
            return _firstColumnStripeStyle != null;
        }
        internal bool HasNonDefaultFirstColumnStripSize()
        {
            if (isBound)
            {
                if (nativeStyle.IsDefined(TableStyleElementType.FirstColumnStripe))
                {
                    return (nativeStyle[TableStyleElementType.FirstColumnStripe].StripeSize != 1);
                }
                return false;
            }
             return _firstColumnStripeSize != 1;
        }
        internal bool HasSecondColumnStripe()
        {
            if (isBound)
            {
                return nativeStyle.IsDefined(TableStyleElementType.SecondColumnStripe);
            }
            return _secondColumnStripeStyle != null;
        }
        internal bool HasNonDefaultSecondColumnStripSize()
        {
            if (isBound)
            {
                if (nativeStyle.IsDefined(TableStyleElementType.SecondColumnStripe))
                {
                    return (nativeStyle[TableStyleElementType.SecondColumnStripe].StripeSize != 1);
                }
                return false;
            }
            return _secondColumnStripeSize != 1;
        }
        internal bool HasWholeTable()
        {
            if (isBound)
            {
                return nativeStyle.IsDefined(TableStyleElementType.WholeTable);
            }
            return _wholeTable != null;
        }

        private class TableStyleConverter : InstanceDescriptorTypeConverter
        {
            /// <summary>
            /// For designer code generation, a style is described as a call to the public
            /// constructor that takes only a name. Element formatting and stripe sizes are not part
            /// of this descriptor.
            /// </summary>
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
            {
                if (destType == typeof(InstanceDescriptor))
                {
                    // The cast throws InvalidCastException if the value is not a TableStyle.
                    TableStyle ts = (TableStyle)value;
                    return new InstanceDescriptor(typeof(TableStyle).GetConstructor(new Type[] { typeof(string) }), new object[] { ts.Name }, false);
                }
                // Other destination types go to the base converter.
                return base.ConvertTo(context, culture, value, destType);
            }
        }

    }
}
