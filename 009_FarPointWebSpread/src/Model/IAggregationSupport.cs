/*
 * Lets a model compute an aggregate over a block of cells, using a per-column AggregationType or a
 * formula string, and exposes an Aggregate event.
 */
using System;

namespace FarPoint.Web.Spread.Model
{
    [Serializable]
    public delegate void AggregateEventHandler(object sender, AggregateArgs e);
              
    public interface IAggregationSupport
    {
        object GetAggregationResult(int row, int column, int rowCount, int columnCount, AggregationType aggType, string aggformula);
        AggregationType GetAggregationType(int column);
        void SetAggregationType(int column, AggregationType value);
        event AggregateEventHandler Aggregate;
    }
}
