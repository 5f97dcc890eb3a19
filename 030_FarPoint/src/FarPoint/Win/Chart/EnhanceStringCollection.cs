/*
 * Extends StringCollection so that, when its DataSource is an IMatrixData, reads come from one
 * matrix column through a MatrixRowList view: the first column when the direction is Manual, the
 * last column otherwise. The indexer and GetCount each build that view per call and pass it to
 * ChartHelpers. Any other source falls back to the base behaviour. Writes are dropped while a
 * matrix is bound.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Collections;
#endregion

namespace FarPoint.Win.Chart
{
	#region StringCollection

	/// <summary>
	/// Represents a collection of string values.
	/// </summary>
	[Serializable()]
    [Editor("FarPoint.Win.Chart.Design.StringCollectionEditor, FarPoint.Win.Chart.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[DesignerSerializer("GrapeCity.Win.Chart.Design.Surface.Core.NullItemStringCollectionCodeDomSerializer, GrapeCity.Win.Chart.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public class EnhanceStringCollection: StringCollection
	{
        /// <summary>
        /// Picks the matrix column MatrixRowList reads. Constructors called without a direction use
        /// Automatic, which reads the last column.
        /// </summary>
        private ScrollMode _direction;
        internal EnhanceStringCollection(StringCollection collection, ScrollMode direction)
            :base(collection)
        {
            _direction = direction;
        }

        internal EnhanceStringCollection(StringCollection collection)
            : this(collection, ScrollMode.Automatic)
        {
        }

        internal EnhanceStringCollection(ScrollMode direction)
        {
            this._direction = direction;
        }

        internal EnhanceStringCollection()
            : this(ScrollMode.Automatic)
        {
        }

        #region Index
        /// <summary>
		/// Gets or sets the value at the specified index.
		/// </summary>
		/// <value></value>
		[Browsable(false)]
		public override string this[int index]
		{
			get
			{
                // Only indexes above Count short-circuit to an empty string. All others go on to
                // the source lookup.
                if (index > this.Count)
				{
					return "";
				}
                else if (DataSource != null && DataSource is IMatrixData)
                {
                    IMatrixData matrixIndexerDataSource = (IMatrixData)DataSource;
                    // A new view is made on each read. It holds only the matrix and the direction,
                    // so it reflects the matrix's current rows.
                    IList indexerDataSource = new MatrixRowList(matrixIndexerDataSource, _direction);
                    return ChartHelpers.GetStringFromListItem(indexerDataSource, index, DataField);
                }
                else
                {
                    return base[index];
                }
            }
            set
			{
                // While a matrix source is bound, the assignment is ignored without error.
                if (DataSource == null || !(DataSource is IMatrixData))
                {
                    base[index] = value;
                }
            }
		}
        #endregion

        internal override int GetCount()
        {
            if (DataSource != null)
            {
                if (DataSource is IMatrixData)
                {
                    IMatrixData matrixData = (IMatrixData)DataSource;
                    IList list = new MatrixRowList(matrixData, _direction);
                    // The count is the matrix RowCount, as MatrixRowList reports it.
                    return ChartHelpers.GetListCount(list);
                }
            }
            return base.GetCount();
        }

    }
    #endregion //StringCollection
}
