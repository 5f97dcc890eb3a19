/*
 * Rebuilds axis models during deserialization so they are bound to the given worksheet; other
 * objects pass through unchanged. With no side set it creates a WorksheetAxisModel from the old
 * model's orientation and parent, and with a side it sizes a new SubWorksheetAxisModel from that
 * worksheet's headers or footer.
 */
using System;

using FarPoint.Win;
using FarPoint.Win.Spread.Model;

internal class AxisModelInjector : IDeserializeInjector
{
    /// <summary>
    /// Constructor.
    /// </summary>
    public AxisModelInjector(SpreadWorksheet2 sv)
    {
        _sv = sv;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public AxisModelInjector(SpreadWorksheet2 sv, Side pos)
    {
        _sv = sv;
        _pos = pos;
    }


    #region IDeserializeInjector Members

    /// <summary>
    /// Preprocess object for deserialization injection.
    /// </summary>
    public object Preprocess(object obj)
    {   
        if (obj is WorksheetAxisModel)
        {
            DefaultSheetAxisModel obj0 = (DefaultSheetAxisModel)obj;

            Type objType = obj.GetType();

            // _pos keeps its initial (Side)255 when the one-argument constructor is used, which
            // selects this branch.
            if (_pos == (Side)255)
            {
                obj = new WorksheetAxisModel(obj0.Orientation, obj0.Parent, _sv);
            }
            else if(objType == typeof(SubWorksheetAxisModel))
            {
                int size;
                // Any side other than Side0 and Side2 falls to the column footer's row count.
                switch (_pos)
                {
                    case Side.Side0:
                        size = _sv.ColumnHeader.RowCount;
                        break;

                    case Side.Side2:
                        size = _sv.RowHeader.ColumnCount;
                        break;

                    default:
                        size = _sv.ColumnFooter.RowCount;
                        break;
                }

                obj = new SubWorksheetAxisModel(size, null, _sv, _pos);
            }
        }
        return obj;
    }

    #endregion

    #region variables

    SpreadWorksheet2 _sv;
    /// <summary>
    /// (Side)255 marks that no side was given.
    /// </summary>
    Side _pos = (Side)255;

    #endregion
}
