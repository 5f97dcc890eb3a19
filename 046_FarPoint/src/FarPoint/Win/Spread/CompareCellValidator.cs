/*
 * Validates an edited cell value against the value currently held in one other cell of the same
 * sheet, addressed by a zero-based row and column. The operator, difference and null handling come
 * from CompareValueBaseValidator; this class only supplies the second value through
 * GetComparedValue. It also carries the two indexes through binary serialization, XML
 * serialization and cloning. Each persistence path calls the base first and then adds Row and
 * Column, so the base's data precedes this class's data in both the stream and the XML.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml;
using System.Globalization;
using System.Drawing;
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Data;

namespace FarPoint.Win.Spread
{
    [Serializable]
    [ToolboxBitmap(typeof(RalraNo), "CompareCellValidator.png")]
    [TypeConverter(typeof(CompareCellValidator.CompareCellValidatorConverter))]
    [ToolboxItem(false)]
    public class CompareCellValidator : CompareValueBaseValidator
    {
        /// <summary>
        /// -1 marks an unset index. With either index unset, GetComparedValue returns null, and the
        /// base Validate then accepts any non-null edited value.
        /// </summary>
        private int _row = -1;
        private int _column = -1;
        private const int CURRENT_SAVE_VERSION = 1;

        #region Serialization & Clone

        #region Serialization

        #region ISerializable

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // The version key carries the class name, so it cannot collide with the base class's
            // own version entry in the same SerializationInfo.
            info.AddValue("CompareCellValidator_saveVersion", CURRENT_SAVE_VERSION);
            info.AddValue("_row", _row);
            info.AddValue("_column", _column);
        }

        public CompareCellValidator(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int saveVersion = info.GetInt32("CompareCellValidator_saveVersion");
            _row = (int)info.GetValue("_row", typeof(int));
            _column = (int)info.GetValue("_column", typeof(int));
        }

        #endregion

        #region Serializable
        public override bool Serialize(XmlTextWriter w)
        {
            // Indexes are written only when set. An unset -1 leaves no element, and Deserialize
            // then keeps the field at its current value, which is -1 on a new instance.
            base.Serialize(w);
            //Row
            if (_row >= 0)
            {
                // The invariant culture is used so that XmlConvert.ToInt32 in Deserialize reads
                // the number back whatever the machine's culture is.
                w.WriteElementString("Row", _row.ToString(CultureInfo.InvariantCulture));
            }
            //Column
            if (_column >= 0)
            {
                w.WriteElementString("Column", _column.ToString(CultureInfo.InvariantCulture));
            }
            return true;
        }

        public override bool Deserialize(XmlNodeReader r)
        {
            // The base reads its own elements first and stops after its NullIsValid end tag, so
            // this loop starts on the Row and Column elements that were written after them.
            base.Deserialize(r);
            bool read = true;
            bool rowNode = false;
            bool columnNode = false;

            if (r.IsEmptyElement)
            {
                return true;
            }

            // Reads to the end of the reader. The rowNode and columnNode flags record which
            // element is open, so the Text node that follows is routed to the matching field; read
            // is never cleared here, so every pass advances the reader.
            while (read ? r.Read() : true)
            {
                read = true;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("Row"))
                        {
                            rowNode = true;
                        }
                        else if (r.Name.Equals("Column"))
                        {
                            columnNode = true;
                        }

                        break;
                    case XmlNodeType.Text:

                        if (rowNode)
                        {
                            // XmlConvert.ToInt32 throws FormatException on non-numeric text, and
                            // that exception propagates out of Deserialize.
                            _row = XmlConvert.ToInt32(r.Value);
                        }
                        else if (columnNode)
                        {
                            _column = XmlConvert.ToInt32(r.Value);
                        }

                        break;
                    case XmlNodeType.EndElement:
                        if (rowNode && r.Name.Equals("Row"))
                        {
                            rowNode = false;
                        }
                        else if (columnNode)
                        {
                            if (r.Name.Equals("Column"))
                                columnNode = false;
                        }
                        break;
                }
            }
            return true;
        }

        #endregion

        #endregion

        #region TypeConverter

        /// <summary>
        /// Lets the designer emit code that builds the validator with its parameterless
        /// constructor. Because isComplete is false, the designer then writes Row, Column and the
        /// base settings as separate property assignments.
        /// </summary>
        private class CompareCellValidatorConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
            {
                if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                {
                    CompareCellValidator v = (CompareCellValidator)value!;
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(v.GetType().GetConstructor(Type.EmptyTypes)!, null, false);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }

        #endregion
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the row index for the compared data entry.
        /// </summary>
        /// <value>The row.</value>
        /// <remarks>
        /// The <see cref="Row"/> must be greater than or equal to 0.
        /// </remarks>
        [DefaultValue(-1)]
        [FpDescription("CompareCellValidator.RowIndex")]
        public int Row
        {
            get { return this._row; }
            set
            {
                // Assigning the current value does nothing and skips the range check. So setting
                // -1 on an unset index does not throw, while any other negative value does.
                if (_row != value)
                {
                    if (value < 0)
                    {
                        throw new ArgumentOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("Validator_ArgumentMustBeGreaterThanOrEqual"), "Row", value, 0));
                    }
                    this._row = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the column index for the compared data entry.
        /// </summary>
        /// <value>The column.</value>
        /// <remarks>
        /// The <see cref="Column"/> must be greater than or equal to 0.
        /// </remarks>
        [DefaultValue(-1)]
        [FpDescription("CompareCellValidator.ColumnIndex")]
        public int Column
        {
            get { return this._column; }
            set
            {
                if (_column != value)
                {
                    if (value < 0)
                    {
                        throw new ArgumentOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("Validator_ArgumentMustBeGreaterThanOrEqual"), "Column", value, 0));
                    }
                    this._column = value;
                }
            }
        }

        #endregion

        public CompareCellValidator()
        {
        }

        #region Methodds

        /// <summary>
        /// Example: with Row 2 and Column 3 on a sheet of 10 rows and 5 columns, this returns
        /// GetValue(2, 3). With Row 12, an unset index or no sheet, it returns null, and Validate
        /// then accepts any non-null edited value.
        /// </summary>
        internal override object GetComparedValue(ValidateActionContext context)
        {
            if (context.sheetView == null)
            {
                return null;
            }
            if (_row >= 0 && _row < context.sheetView.RowCount && _column >= 0 && _column < context.sheetView.ColumnCount)
            {
                return context.sheetView.GetValue(_row, _column);
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Base settings are copied through their public setters, but the indexes go straight into
        /// the fields, so an unset -1 is copied without hitting the Row and Column range checks.
        /// </summary>
        protected internal override DataValidator Clone(ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>.ConditionalObject targetConditionalObject, FormulaEngine originEngine, FormulaEngine targetEngine)
        {
            var validator = base.Clone(targetConditionalObject, originEngine, targetEngine) as CompareCellValidator;
            validator.RequiredType = RequiredType;
            validator.DifferenceValue = DifferenceValue;
            validator.ComparedOperator = ComparedOperator;
            validator._row = _row;
            validator._column = _column;
            validator.NullIsValid = NullIsValid;
            return validator;
        }
    }
}
