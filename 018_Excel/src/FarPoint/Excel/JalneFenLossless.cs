namespace FarPoint.Excel
{
    /// <summary>
    /// To support lossless import and export, using this interface to specify whether the anchor is supported.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)] 
    public interface JalneFenLossless
    {
        /// <summary>
        /// Returns whether an anchor item of the given kind can be kept through import and export.
        /// </summary>
        bool IsSupportedAnchorItem(object item);

        /// <summary>
        /// Gives the default chart bounds as four doubles, with no offsets inside the cells.
        /// </summary>
        void GetDefaultPositonAndSizeOfChart(out double left, out double right, out double top, out double bottom);
    }

    /// <summary>
    /// The interface inherits from the JalneFenLossless and add the position and size of the chart.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public interface JalneFenLossless2 : JalneFenLossless
    {
        /// <summary>
        /// Gives the default bounds as whole cell indices plus offsets within those cells, matching
        /// the reader's position setter.
        /// </summary>
        void GetDefaultPositonAndSizeOfChart(out int left, out int right, out int top, out int bottom, 
                                               out double leftOffset, out double rightOffset, out double topOffset, out double bottomOffset);
       
        
    }
}
