using System.Collections.Generic;
using FarPoint.Win.Chart;

/// <summary>
/// Squarified layout of the root's direct children: items are grouped into strips along the shorter
/// side of the remaining box and a strip closes once adding an item worsens its aspect ratio.
/// </summary>
internal class TreemapLayout
{
    private double _totalWidth;
    private double _totalHeight;
    private double _remainingWidth;
    private double _remainingHeight;
    private double _offsetX;
    private double _offsetY;
    private List<TreemapNode> _items;
    private const int InitialWorstAspectRatio = 1000;

    public TreemapLayout( float width, float height, ChartTreeNode root )
    {
        // With a null root no items are built and GetItems returns null.
        if ( root != null )
        {
            _totalWidth = width;
            _totalHeight = height;
            BuildItems( root );
            Layout();
        }
    }

    public List<TreemapNode> GetItems()
    {
        return _items;
    }

    private void BuildItems( ChartTreeNode root )
    {
        _items = new List<TreemapNode>();

        for ( int count = root.ChildNodes.Count, i = 0; i < count; i++ )
        {
            TreemapNode node = new TreemapNode();

            node.pointIndex = root.ChildNodes[i].PointIndex;
            node.totalValue = root.ChildNodes[i].TotalValue;

            // Children with a total value of zero or less are dropped, so they get no rectangle
            // and item indices differ from child indices.
            if ( node.totalValue > 0 )
                _items.Add( node );
        }
    }
    public void Layout()
    {
        _remainingWidth = _totalWidth;
        _remainingHeight = _totalHeight;

        double areaPerc = 0;
        double totalValue = 0;

        int start = 0;
        int end = 0;

        //boolean is true if the the current rect is wider than it is high
        bool longestAxisX;

        //variable to store the worst aspect ratio
        double worstAR;

        //variable to store aspect ratio
        double tempAR;

        // Kept for reference but not used by the loop.
        int tempEnd = _items.Count;

        // Calculate total of all values
        for ( int i = 0; i < _items.Count; i++ )
        {
            totalValue += _items[i].totalValue;
        }

        // Calculates the percent that each value will occupy
        areaPerc = _totalWidth * _totalHeight / totalValue / 100;

        // Calculates the area in terms of pixels that each rectangle will occupy
        for ( int i = 0; i < _items.Count; i++ )
        {
            _items[i].scaledValue = areaPerc * _items[i].totalValue;
        }

        start = 0;
        end = 0;

        // The large starting ratio makes the first item of any strip always accepted.
        worstAR = InitialWorstAspectRatio;

        // Sets longestAxisX to true if our box is wider than it is high.
        longestAxisX = IsWiderThanHigh( _remainingWidth, _remainingHeight );

        while ( end != _items.Count )
        {
            // Find aspect ratio 
            tempAR = CalculateAspectRatio( start, end, longestAxisX );

            // A ratio below 1 is treated like a worse one and closes the strip; items up to end-1
            // are then placed and end is retried in a new strip.
            if ( tempAR > worstAR || tempAR < 1 )
            {

                // place all of the rectangles that helped make the aspect ratio.
                double xPos = 0;
                double yPos = 0;

                for ( int i = start; i < end; i++ )
                {
                    _items[i].x = _offsetX + xPos;
                    _items[i].y = _offsetY + yPos;

                    if ( longestAxisX )
                    {
                        yPos += _items[i].height;

                    }
                    else
                    {
                        xPos += _items[i].width;
                    }

                }

                // Update the box

                if ( longestAxisX )
                {
                    // Width and height of every item in a strip match along the strip axis, so the
                    // first item gives the strip's thickness.
                    _offsetX += _items[start].width;
                }
                else
                {
                    _offsetY += _items[start].height;
                }

                // check to see if we are done
                if ( _remainingWidth == _totalWidth - _offsetX && _remainingHeight == _totalHeight - _offsetY ) break;

                // the first square uses the the whole lenght of one side, but we need 
                // to update the other width and height
                _remainingWidth = _totalWidth - _offsetX;
                _remainingHeight = _totalHeight - _offsetY;
                longestAxisX = IsWiderThanHigh( _remainingWidth, _remainingHeight );

                // Go back to first item
                start = end;

                end = start;
                worstAR = InitialWorstAspectRatio;
            }
            else
            {
                // Applies the dimensions of the new item to the rectangle.
                // We can apply the dimensions because the item we are dealing
                // with in not the groups first item, so the aspect ratio
                // needs to be checked an the the aspect ratio does not need to be recalculated
                for ( int i = start; i <= end; i++ )
                {
                    _items[i].width = _items[i].stripSize;
                    _items[i].height = _items[i].stripThickness;
                }

                // update the aspect ratio.
                worstAR = tempAR;
                end++;
            }
        }

        // Places the rest of the squares.
        double xPos2 = 0;
        double yPos2 = 0;

        for ( int i = start; i < end; i++ )
        {
            _items[i].x = _offsetX + xPos2;
            _items[i].y = _offsetY + yPos2;

            if ( longestAxisX )
            {
                yPos2 += _items[i].height;
            }
            else
            {
                xPos2 += _items[i].width;
            }
        }

    }

    /// <summary>
    /// Calculates the aspect ratio for a specific group of rectangles.
    /// </summary>
    private double CalculateAspectRatio( int startIndex, int endIndex, bool longestAxisX )
    {
        // This method find the sums of items, calculates the dimensions of
        // each item, and returns the aspect ratio.

        double totalPixel = 0;
        double maxAR = 0;
        double totalSumWidthOrHeight = 0;
        double maxWidthOrHeight = 0;

        // tally up the total area of the items in this set.
        for ( int i = startIndex; i <= endIndex; i++ )
        {
            totalPixel += _items[i].scaledValue;
        }

        // An all-zero group returns a ratio of 0, which the caller's ratio-below-1 test treats as
        // closing the strip.
        if ( totalPixel != 0 )
        {

            // set what the total height or width will be.
            if ( longestAxisX )
            {
                // The strip length is area divided by the side it spans; for 12000 pixels against
                // a height of 100 the strip is 120 wide.
                totalSumWidthOrHeight = totalPixel / _remainingHeight * 100;
                maxWidthOrHeight = _remainingHeight;
            }
            else
            {
                maxWidthOrHeight = totalPixel / _remainingWidth * 100;
                totalSumWidthOrHeight = _remainingWidth;
            }

            // assign the dimensions new rectangle.
            for ( int i = startIndex; i <= endIndex; i++ )
            {
                if ( longestAxisX )
                {
                    _items[i].stripSize = totalSumWidthOrHeight;
                    _items[i].stripThickness = maxWidthOrHeight * ( _items[i].scaledValue / totalPixel );
                }
                else
                {
                    _items[i].stripSize = totalSumWidthOrHeight * ( _items[i].scaledValue / totalPixel );
                    _items[i].stripThickness = maxWidthOrHeight;
                }

                // find the aspect ratio of the item.
                maxAR = System.Math.Max( maxAR, System.Math.Max( _items[i].stripThickness / _items[i].stripSize, _items[i].stripSize / _items[i].stripThickness ) );

            }
        }

        return maxAR;
    }



    /// <summary>
    /// Determines whether width is bigger than height on the box.
    /// </summary>
    private bool IsWiderThanHigh( double width, double height )
    {
        return width > height;
    }
}
