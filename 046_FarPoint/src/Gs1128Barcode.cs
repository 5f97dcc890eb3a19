/*
 * Prepends a 240 byte to the data before Code128Barcode encodes it, so the symbol carries FNC1
 * right after its start value. Both Validate and TryEncode do this, and they raise a set MaxLength
 * by one to make room for the extra byte.
 */
using System;
using FarPoint.Win.Spread.CellType.BarCode;

internal class Gs1128Barcode : Code128Barcode
{
    protected override void Validate()
    {
        var bytes = new byte[this.dataBytes.Length + 1];
        bytes[0] = 240;
        for (int i = 0; i < this.dataBytes.Length; i++)
        {
            bytes[i + 1] = this.dataBytes[i];
        }
        this.dataBytes = bytes;
        if (this.MaxLength != -1)
        {
            this.MaxLength++;
        }
        base.Validate();
    }

    public override bool TryEncode(object data)
    {
        if (data == null)
        {
            return false;
        }

        byte[] bytes;
        if (data.GetType().Equals(typeof(byte[])))
        {
            bytes = (byte[])data;
        }
        else
        {
            bytes = EncodeToShiftJis(data);
        }

        if (bytes == null || bytes.Length == 0)
        {
            return false;
        }

        // Copies into a new array, so the caller's byte array is left unchanged.
        var bytes2 = new byte[bytes.Length + 1];
        bytes2[0] = 240;
        for (int i = 0; i < bytes.Length; i++)
        {
            bytes2[i + 1] = bytes[i];
        }

        bytes = bytes2;
        if (this.MaxLength != -1)
        {
            this.MaxLength++;
        }

        return base.TryEncode(bytes);
    }
}
