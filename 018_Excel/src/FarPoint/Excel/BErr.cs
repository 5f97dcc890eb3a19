namespace FarPoint.Excel
{
    /// <summary>
    /// The BIFF8 codes of cell error values.
    /// </summary>
    public enum BErr : byte
    {
        /// <summary>#NULL!</summary>
        Null = 0x00,
        /// <summary>#DIV/0!</summary>
        Div0 = 0x07,
        /// <summary>#VALUE!</summary>
        Value = 0x0F,
        /// <summary>#REF!</summary>
        Ref = 0x17,
        /// <summary>#NAME?</summary>
        Name = 0x1D,
        /// <summary>#NUM!</summary>
        Num = 0x24,
        /// <summary>#N/A</summary>
        NA = 0x2A,
    }
}
