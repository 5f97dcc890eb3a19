/*
 * Base for chart-series renderers: it keeps one series, runs the subclass's Initialize during
 * construction, and leaves drawing to Draw.
 */
namespace FarPoint.Win.Chart
{
    abstract class SeriesRendererBase
    {
        private FarPoint.Win.Chart.Series series;

        internal abstract void Initialize();
        internal abstract void Draw();

        protected FarPoint.Win.Chart.Series Series => series;

        public SeriesRendererBase(FarPoint.Win.Chart.Series series)
        {
            this.series = series;
            // Runs after series is stored but before the derived constructor body, so Initialize
            // can use Series but not fields the subclass constructor sets.
            this.Initialize();
        }
    }
}
