/*
 * Drops carriage returns and replaces each line feed with character 8192 before Gs1128Barcode
 * encodes, in both Validate and TryEncode.
 */
using System;
using FarPoint.Win.Spread.CellType.BarCode;

internal class NewlineSafeBarcode : Gs1128Barcode
{
    protected override void Validate()
    {
        char newlineReplacement = (char)8192;// 0x2000
        // Value is rebuilt from RawValue's text before base.Validate runs.
        Value = this.RawValue.ToString().Replace("\r", "").Replace('\n', newlineReplacement);

        base.Validate();
    }

    public override bool TryEncode(object data)
    {
        if (data == null)
            return false;
        char newlineReplacement = (char)8192;// 0x2000
        data = data.ToString().Replace("\r", "").Replace('\n', newlineReplacement);
        return base.TryEncode(data);
    }
}
