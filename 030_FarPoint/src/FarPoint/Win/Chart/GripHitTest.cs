/*
 * Hit-test result for dragging: one constructor records only a drag direction and the other only
 * the series hit, so the other property keeps its default, null or the enum's zero value.
 */
namespace FarPoint.Win.Chart
{
    // Series의 drag 용도의 HitTest
  
	public class GripHitTest : HitTest
    {
        private DragDirection direction;
        private SeriesHitTest seriesHit;

        internal GripHitTest(DragDirection direction)
        {
            this.direction = direction;
        }

        internal GripHitTest(SeriesHitTest seriesHit)
        {
            this.seriesHit = seriesHit;
        }

        public SeriesHitTest SeriesHit
        {
            get
            {
                return this.seriesHit;
            }
        }

        public DragDirection Direction
        {
            get
            {
                return this.direction;
            }
        }
    }
} 
