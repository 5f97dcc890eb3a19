using FarPoint.Win.Spread;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Encapsulates information about the currently selected printer so that objects like <see cref="PrintInfoBase"/> can set their default
    /// values.<br>This class is not intended to be constructed directly; to get information for the default printer or the user-selected
    /// printer, call either <see cref="DefaultPrintInfo"/> or <see cref="PrintDialog1.GetPrintInfo"/>.</br><br>This may not reflect the actual
    /// printer device in use for printing because in the middle of a <see cref="PrintDocument"/> the user can change the printer.</br>
    /// </summary>
    /// <seealso cref="System.Drawing.Printing.PrinterSettings"/>
    /// <seealso cref="System.Drawing.Printing.PrintDocument"/>
    /// <seealso cref="PrintDialog1.GetPrintInfo"/>
    [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
    public class NoPrinterPrintInfo
    {
        /// <summary>
        /// Represents the default printer settings.
        /// </summary>
        /// <returns>the default printer settings.</returns>
        internal static NoPrinterPrintInfo Default;

        /// <summary>
        /// Built once per AppDomain; internal code reads Default instead of constructing its own
        /// fallback instance.
        /// </summary>
        static NoPrinterPrintInfo()
        {
            Default = new NoPrinterPrintInfo();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NoPrinterPrintInfo"/>.
        /// </summary>
        public NoPrinterPrintInfo()
        {

        }

        /// <summary>
        /// Whether the printer supports color printing.
        /// </summary>
        /// <returns>True if the printer may or may not be able to print in color or False if it supports only monochrome printing.</returns>
        private bool supportColor = true;
        
        /// <summary>
        /// The clipping area of the printer.
        /// </summary>
        /// <returns>A Rectangle representing the clipping area of the printer, in hundredths of an inch.</returns>
        private System.Drawing.Rectangle bounds = new Rectangle(0, 0, 1, 1);
        
        /// <summary>
        /// The X coordinate of the soft margin size, in hundredths of an inch.
        /// </summary>
        /// <returns>The non-printable distance on the left side of the paper.</returns>
        private float hardMarginX;

        /// <summary>
        /// The Y coordinate of the soft margin size, in hundredths of an inch.
        /// </summary>
        /// <returns>The non-printable distance on the top of the paper.</returns>
        private float hardMarginY;

        /// <summary>
        /// Gets or sets whether the printer supports color printing.
        /// </summary>
        /// <value>True if the printer may or may not be able to print in color or False if it supports only monochrome printing.</value>
        public bool SupportColor
        {
            get
            {
                return this.supportColor;
            }
            set
            {
                this.supportColor = value;
            }
        }

        /// <summary>
        /// Gets or sets a Rectangle representing the clipping area of the printer, in hundredths of an inch.
        /// </summary>
        /// <value>A Rectangle representing the clipping area of the printer, in hundredths of an inch.</value>
        public System.Drawing.Rectangle Bounds
        {
            get
            {
                return this.bounds;
            }
            set
            {
                this.bounds = value;
            }
        }

        /// <summary>
        /// Gets or sets the X coordinate of the soft margin size, in hundredths of an inch.
        /// </summary>
        /// <value>The non-printable distance on the left side of the paper.</value>
        public float HardMarginX
        {
            get
            {
                return this.hardMarginX;
            }
            set
            {
                this.hardMarginX = value;
            }
        }

        /// <summary>
        /// Gets or sets the Y coordinate of the soft margin size, in hundredths of an inch.
        /// </summary>
        /// <value>The non-printable distance on the top of the paper.</value>
        public float HardMarginY
        {
            get
            {
                return this.hardMarginY;
            }
            set
            {
                this.hardMarginY = value;
            }
        }

        /// <summary>
        /// Gets the printable area of the page for a printer.
        /// </summary>
        /// <value>A Rectangle representing the printable area of the printer, in hundredths of an inch.</value>
        public System.Drawing.Rectangle PrintableArea
        {
            // The hard margins are removed from every side, so each margin is subtracted twice
            // from the size. With bounds (0, 0, 850, 1100) and margins 25 and 50 the result is
            // (25, 50, 800, 1000).
            get
            {
                System.Drawing.Rectangle area = this.bounds;
                // Convert.ToInt32 rounds to nearest with halves going to even, so 12.5 becomes 12
                // and 13.5 becomes 14. Margins larger than half the bounds give a negative width
                // or height, which Inflate does not clamp.
                area.Inflate(-Convert.ToInt32(this.hardMarginX), -Convert.ToInt32(this.hardMarginY));
                return area;
            }
        }

        /// <summary>
        /// Determines whether the specified <see cref="PrintInfo"/> object is equal to this instance.
        /// </summary>
        /// <param name="obj">An <see cref="object"/> to compare with this <see cref="NoPrinterPrintInfo"/> instance.</param>
        /// <returns><c>true</c> if the specified <see cref="PrintInfo"/> object is equal to this instance; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            NoPrinterPrintInfo info = obj as NoPrinterPrintInfo;
            return (info != null && (this.supportColor == info.supportColor && this.bounds == info.bounds && this.hardMarginX == info.hardMarginX && this.hardMarginY == info.hardMarginY));
        }
    }
}
