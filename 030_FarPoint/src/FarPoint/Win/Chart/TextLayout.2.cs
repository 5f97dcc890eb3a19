namespace FarPoint.Win.Chart
{
    /// <summary>
    /// Combines layout and rotation as needed for various modes
    /// </summary>
    [System.Serializable]
    class TextLayout
    {
        /// <summary>
        /// Rotation
        /// </summary>
        private int rotation;

        /// <summary>
        /// Only Horizontal text keeps its stored rotation; every vertical, stacked or fixed 90/270
        /// direction reports 0.
        /// </summary>
        public int CWRotation
        {
            get
            {
                int result = rotation;

                switch (direction)
                {
                    case TextDirection.Vertical:
                    case TextDirection.VerticalRTL:
                        result = 0;
                        break;
                    case TextDirection.Rotate90Degree:
                        result = 0;
                        break;
                    case TextDirection.Rotate270Degree:
                        result = 0;
                        break;
                    case TextDirection.Stacked:
                    case TextDirection.StackedRTL:
                        result = 0;
                        break;
                    case TextDirection.Horizontal:
                        break;
                    default: 
                        break;
                }
                return result;
            }
            set
            {
                // 90 and -90 are turned into the matching direction instead of being stored as a
                // rotation. Any other angle is ignored unless the direction is Horizontal.
                if (value == 90) { this.Direction = TextDirection.Rotate90Degree; return; }
                else if (value == -90) { this.Direction = TextDirection.Rotate270Degree; return; }
                else if (this.Direction != TextDirection.Horizontal) return;

                // Angles outside -90..90 throw only when they would change the stored rotation.
                if (rotation != value) {
                    // Switching between Horisontal and Vertical text direction may also resets 
                    // rotation to 0, but there would still be a redundant set rotation = 0, which is 
                    // "captuered" by this if-statement.
                    if (value > 90 || value < -90) {
                        throw new System.ArgumentException();
                    } else {
                        rotation = value;
                    }
                }
            }
        }
        
        /// <summary>
        /// Layout
        /// </summary>
        private TextDirection direction;
        
        public TextDirection Direction
        {
            get
            {
                return direction;
            }
            // Any non-horizontal direction clears the rotation, so changing back to Horizontal
            // starts again from 0.
            set
            {
                this.direction = value;
                // On setting vertical / RTL layout, we switch rotation off:
                if (direction != TextDirection.Horizontal) {
                    rotation = 0;
                }
            }
        }
        
        /// <summary>
        /// Rotation is set before direction, so a non-horizontal layout clears the rotation just
        /// set, and a 90 or -90 angle is replaced by the given layout.
        /// </summary>
        public TextLayout(int cwRotation, TextDirection layout)
        {
            this.CWRotation = cwRotation;
            this.Direction = layout;
        }
    }
}
