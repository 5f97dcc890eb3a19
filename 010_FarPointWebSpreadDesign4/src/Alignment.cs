using System.ComponentModel;
using System.Web.UI.WebControls;

namespace FarPoint.Web.Spread.Design4
{
    /// <summary>
    /// Specifies the alignment of an object.
    /// </summary>
    [
    TypeConverter(typeof(ExpandableObjectConverter)),
    ]
	internal class Alignment
    {
        /// <summary>
        /// Alignments are held as ints and cast back on read, so any int value set is returned
        /// unchanged as the enum type, named member or not.
        /// </summary>
        int m_HAlign = (int)HorizontalAlign.NotSet;
        int m_VAlign = (int)VerticalAlign.NotSet;

		/// <summary>
		/// Shows the type name rather than the values, giving the expandable node in the property
		/// grid a fixed label.
		/// </summary>
		public override string ToString()
		{
			return GetType().Name;
		}

        /// <summary>
        /// Gets or sets the horizontal alignment of the contents of a Web server control.
        /// </summary>
        [
        FpDescription("Appearance.HorizontalAlign"),
        Category("Alignment"),
        DefaultValue(HorizontalAlign.NotSet),
        ]
        public HorizontalAlign HorizontalAlign
        {
            get
            {
                return (HorizontalAlign)m_HAlign;
            }
            set
            {
                m_HAlign = (int)value;
            }
        }

        /// <summary>
        /// Gets or sets the vertical alignment of the contents of a Web server control.
        /// </summary>
        [
            FpDescription("Appearance.VerticalAlign"), DefaultValue(VerticalAlign.NotSet), Category("Alignment"),
        ]
        public VerticalAlign VerticalAlign
        {
            get
            {
                return (VerticalAlign)m_VAlign;
            }
            set
            {
                m_VAlign = (int)value;
            }
        }
    }
}
