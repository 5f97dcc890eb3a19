using System;
using System.ComponentModel;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Provides the support for getting and setting blocks of values.
    /// </summary>
    public interface IArraySupport
    {
        /// <summary>
        /// Gets the values of the specified range.
        /// </summary>
        object[,] GetArray(int row, int column, int rowCount, int columnCount);

        /// <summary>
        /// Sets the values starting at the specified cell.
        /// </summary>
        void SetArray(int row, int column, object[,] value);
    }

    /// <summary>
    /// Provides the support for auto filter indexes.
    /// </summary>
    public interface IAutoFilterIndexSupport
    {
        /// <summary>
        /// Gets the auto filter index of the specified column.
        /// </summary>
        int GetAutoFilterIndex(int columnIndex);

        /// <summary>
        /// Sets the auto filter index.
        /// </summary>
        void SetAutoFilterIndex(int index, int value);
    }

    /// <summary>
    /// Provides the support for auto sort indexes.
    /// </summary>
    public interface IAutoSortIndexSupport
    {
        /// <summary>
        /// Gets the auto sort index.
        /// </summary>
        int GetAutoSortIndex(int index);

        /// <summary>
        /// Sets the auto sort index.
        /// </summary>
        void SetAutoSortIndex(int index, int value);
    }

    /// <summary>
    /// Provides the support for calculation.
    /// </summary>
    public interface ICalculationSupport
    {
        /// <summary>
        /// Gets or sets whether formulas are calculated automatically.
        /// </summary>
        bool AutoCalculation { get; set; }

        /// <summary>
        /// Recalculates the formulas that need it.
        /// </summary>
        void Recalculate();

        /// <summary>
        /// Recalculates all formulas.
        /// </summary>
        void RecalculateAll();
    }

    /// <summary>
    /// Provides the support for iterative calculation.
    /// </summary>
    public interface IIterationSupport
    {
        /// <summary>
        /// Gets or sets whether iterative calculation is enabled.
        /// </summary>
        bool Iteration { get; set; }

        /// <summary>
        /// Gets or sets the maximum number of iterations.
        /// </summary>
        int MaximumIterations { get; set; }

        /// <summary>
        /// Gets or sets the maximum change between iterations.
        /// </summary>
        double MaximumChange { get; set; }
    }

    /// <summary>
    /// Provides the support for charts.
    /// </summary>
    public interface IChartSupport
    {
        /// <summary>
        /// Occurs after the data model has changed.
        /// </summary>
        event SheetDataModelEventHandler AfterChanged;
    }

    /// <summary>
    /// Provides the support for clearing data.
    /// </summary>
    public interface IClearDataSupport
    {
        /// <summary>
        /// Clears the data of the specified range.
        /// </summary>
        void ClearData(int row, int column, int rowCount, int columnCount);
    }

    /// <summary>
    /// Provides the support for clearing formulas.
    /// </summary>
    public interface IClearFormulasSupport
    {
        /// <summary>
        /// Clears the formulas of the specified range.
        /// </summary>
        void ClearFormulas(int row, int column, int rowCount, int columnCount);
    }

    /// <summary>
    /// Maps the rows of a model to the rows of a target.
    /// </summary>
    public interface IMapper
    {
        /// <summary>
        /// Gets the target index of the specified row.
        /// </summary>
        int GetIndex(int row);

        /// <summary>
        /// Gets the model index from the target index.
        /// </summary>
        int GetModelIndexFromTargetIndex(int row);

        /// <summary>
        /// Occurs when the mapper is updating.
        /// </summary>
        event MapperUpdatingEventHandler MapperUpdating;
    }

    /// <summary>
    /// Provides the support for a mapper.
    /// </summary>
    public interface IMapperSupport
    {
        /// <summary>
        /// Gets the mapper.
        /// </summary>
        IMapper Mapper { get; }

        /// <summary>
        /// Gets the target of the mapper.
        /// </summary>
        object Target { get; }
    }

    /// <summary>
    /// Provides the support for a name.
    /// </summary>
    public interface INameSupport
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Occurs when the name has changed.
        /// </summary>
        event EventHandler NameChanged;
    }

    /// <summary>
    /// Provides the notification before the name changes.
    /// </summary>
    public interface INameSupport2 : INameSupport
    {
        /// <summary>
        /// Occurs when the name is changing.
        /// </summary>
        event PropertyChangingEventHandler NameChanging;
    }

    /// <summary>
    /// Provides the count of non-empty rows and columns.
    /// </summary>
    public interface INonEmptyCells
    {
        /// <summary>
        /// Gets the count of non-empty rows.
        /// </summary>
        int NonEmptyRowCount { get; }

        /// <summary>
        /// Gets the count of non-empty columns.
        /// </summary>
        int NonEmptyColumnCount { get; }
    }

    /// <summary>
    /// Provides the support for operations on ranges of rows, columns and cells.
    /// </summary>
    public interface IRangeSupport
    {
        /// <summary>
        /// Adds rows at the specified index.
        /// </summary>
        void AddRows(int row, int rowCount);

        /// <summary>
        /// Adds columns at the specified index.
        /// </summary>
        void AddColumns(int column, int columnCount);

        /// <summary>
        /// Removes rows at the specified index.
        /// </summary>
        void RemoveRows(int row, int rowCount);

        /// <summary>
        /// Removes columns at the specified index.
        /// </summary>
        void RemoveColumns(int column, int columnCount);

        /// <summary>
        /// Clears the specified range.
        /// </summary>
        void Clear(int row, int column, int rowCount, int columnCount);

        /// <summary>
        /// Copies the specified range.
        /// </summary>
        void Copy(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount);

        /// <summary>
        /// Moves the specified range.
        /// </summary>
        void Move(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount);

        /// <summary>
        /// Swaps the specified ranges.
        /// </summary>
        void Swap(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount);
    }
}
