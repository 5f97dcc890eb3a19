/*
 * Captures a spreadsheet data validation in a form that .NET binary serialization can store and
 * restore. The constructor that takes a validation copies its range references, then either the
 * rule settings of a BuiltInDataValidation or, for any other kind, its validator items.
 * GetObjectData writes the references as one XML fragment string, then a flag, then either the
 * rule fields or a counted list of validators. The private serialization constructor reads the
 * same keys back along the same two branches, so key names must stay identical on both sides.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

using FarPoint.Win.Spread.Model;

/// <summary>
/// Holds the serializable state of a data validation object.
/// </summary>
[Serializable]
internal class DataValidationSnapshot : ISerializable
{
    /// <summary>
    /// Written under "saveVersion"; the deserializing constructor reads it but no branch depends on
    /// it.
    /// </summary>
    private const int SaveVersion = 1;

    internal Reference[] RangeRefs;

    internal DataValidator[] Validators;

    internal string Formula1;
    internal string Formula2;

    internal DataValidationOperator Operator;

    /// <summary>
    /// -1 marks a snapshot with no built-in rule, and GetObjectData uses it to choose which fields
    /// to write.
    /// </summary>
    internal int ValidationType = -1;

    internal DataValidationErrorStyle AlertStyle;

    internal bool IgnoreBlank;
    internal bool InCellDropdown;
    internal string InputMessage;
    internal string InputTitle;
    internal string ErrorTitle;
    internal string ErrorMessage;
    internal bool ShowError;
    internal bool ShowInput;

    internal ImeMode ImeModeSetting;

    internal DataValidationSnapshot()
    {
    }

    internal DataValidationSnapshot(GrapeCity.Spreadsheet.DataValidation validation, string scopeSheet, string scopeBook)
    {
        BuiltInDataValidation bdv = (validation as BuiltInDataValidation);

        RangeRefs = validation.GetRangeRefs();

        // For a non-built-in validation, only the references and validator items are kept, and
        // ValidationType stays -1, so serialization takes the validator-list branch.
        if (bdv == null)
        {
            Validators = validation.GetItems();
            return;
        }

        // store scope
        this.Formula1 = scopeSheet;
        // On the built-in path, Formula1 holds the scope sheet name and Formula2 holds the scope
        // book name, not formula text.
        this.Formula2 = scopeBook;

        // convert DataValidation rule object to legacy cell item object
        Operator   = bdv.Operator;
        // The type is kept as an int so that the -1 marker can share the field.
        ValidationType = (int)bdv.Type;
        AlertStyle = bdv.AlertStyle;
        IgnoreBlank = bdv.IgnoreBlank;
        InCellDropdown = bdv.InCellDropdown;
        InputMessage = bdv.InputMessage;
        InputTitle = bdv.InputTitle;
        ErrorTitle = bdv.ErrorTitle;
        ErrorMessage = bdv.ErrorMessage;
        ShowError = bdv.ShowError;
        ShowInput = bdv.ShowInput;
        ImeModeSetting = bdv.IMEMode;
    }

    /// <summary>
    /// Returns null, not an empty array, for null or empty input; otherwise it returns one
    /// CellRange per reference, in the same order.
    /// </summary>
    private CellRange[] ToCellRanges(GrapeCity.CalcEngine.RangeReference[] refs)
    {
        if((refs == null) || (refs.Length == 0))
        {
            return null;
        }

        CellRange[] cellrange = new CellRange[refs.Length];

        for(int i = 0, c = refs.Length; i < c; i++)
        {
            cellrange[i] = new CellRange(refs[i]);
        }

        return cellrange;
    }

    private DataValidationSnapshot(SerializationInfo info, StreamingContext context)
    {
        // The version is read to consume the key; the rest of the fields are read the same way
        // whatever its value.
        int version = (int)info.GetValue("saveVersion", typeof(int));

        string str = info.GetString("refs");

        // Splits on spaces, the separator produced by WriteSequenceReferences in GetObjectData.
        RangeRefs = DataValidationExtensions.ParseSequenceReferences(str, ' ');

        // This key, including its mixed casing, must match the one written in GetObjectData
        // exactly.
        bool builtIn = (bool)info.GetValue("IsBuiltInDataValiDation", typeof(bool));
        if( builtIn )
        {
            Formula1 = info.GetString("Formula1");
            Formula2 = info.GetString("Formula2");
            Operator = (DataValidationOperator)info.GetValue("Operator", typeof(DataValidationOperator));
            ValidationType = info.GetInt32("Type");
            AlertStyle = (DataValidationErrorStyle)info.GetValue("AlertStyle", typeof(DataValidationErrorStyle));
            IgnoreBlank = info.GetBoolean("IgnoreBlank");
            InCellDropdown = info.GetBoolean("InCellDropdown");
            InputMessage = info.GetString("InputMessage");
            InputTitle = info.GetString("InputTitle");
            ErrorTitle = info.GetString("ErrorTitle");
            ErrorMessage = info.GetString("ErrorMessage");
            ShowError = info.GetBoolean("ShowError");
            ShowInput = info.GetBoolean("ShowInput");
            ImeModeSetting = (ImeMode)info.GetValue("imeMode", typeof(ImeMode));
        }
        else
        {
            int count = info.GetInt32("DataValidatorCount");
            Validators = new DataValidator[count];

            for (int i = 0; i < count; i++)
            {
                // Keys are numbered from zero; for example, a count of 2 reads "DataValidator_0_"
                // and "DataValidator_1_".
                DataValidator item = (DataValidator)info.GetValue("DataValidator_" + i.ToString() + "_", typeof(DataValidator));
                Validators[i] = item;
            }
        }
    }

    /// <summary>
    /// Serializes the current instance.
    /// </summary>
    /// <param name="info">The serialization object that implement the <see cref="ISerializable"/> interface to store data. </param>
    /// <param name="context">The streaming context object describing source or destination of serialized data. </param>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("saveVersion", SaveVersion);

        bool builtIn;
        using (System.IO.StringWriter stringWriter = new System.IO.StringWriter())
        {
            // Fragment conformance lets the writer emit several reference elements without a
            // single root element.
            XmlWriterSettings settings = new XmlWriterSettings
            {
                ConformanceLevel = ConformanceLevel.Fragment
            };
            using (XmlWriter writer = XmlWriter.Create(stringWriter, settings))
            {
                // RangeRefs.Length is dereferenced here, so RangeRefs must be non-null before
                // serializing.
                DataValidationExtensions.WriteSequenceReferences(writer, RangeRefs, RangeRefs.Length, 0, 0);
                // Flushing pushes the buffered XML into the StringWriter before its text is taken
                // below.
                writer.Flush();
            }
            info.AddValue("refs", stringWriter.ToString());
        }

        // The flag follows the -1 marker, so a snapshot built from a BuiltInDataValidation always
        // writes the rule fields.
        builtIn = (ValidationType != -1);
        info.AddValue("IsBuiltInDataValiDation", builtIn);
        if( builtIn )
        {
            info.AddValue("Formula1", Formula1);
            info.AddValue("Formula2", Formula2);
            info.AddValue("Operator", Operator);
            info.AddValue("Type", ValidationType);
            info.AddValue("AlertStyle", AlertStyle);
            info.AddValue("IgnoreBlank", IgnoreBlank);
            info.AddValue("InCellDropdown", InCellDropdown);
            info.AddValue("InputMessage", InputMessage);
            info.AddValue("InputTitle", InputTitle);
            info.AddValue("ErrorTitle", ErrorTitle);
            info.AddValue("ErrorMessage", ErrorMessage);
            info.AddValue("ShowError", ShowError);
            info.AddValue("ShowInput", ShowInput);
            info.AddValue("imeMode", ImeModeSetting);
        }
        else
        {
            // A null Validators array is written as a count of 0, so it is restored as an empty
            // array rather than null.
            int count = this.Validators == null ? 0 : this.Validators.Length;
            info.AddValue("DataValidatorCount", count);

            for (int i = 0; i < count; i++)
            {
                info.AddValue("DataValidator_" + i.ToString() + "_", Validators[i]);
            }
        }
    }
}
