/*
 * Helpers for drawing records: a pair of angle conversions, and two checks that peek at the type
 * of the next record header without consuming it.
 */
using System;
using System.IO;
using FarPoint.Excel;

internal static class OfficeArtRecordProbe
{
    /// <summary>
    /// Angles above 90 become angle - 90 and others are negated, so 120 gives 30 and 45 gives -45.
    /// ConvertRotationToAngle maps these back.
    /// </summary>
    public static int ConvertRotationAngle(int angle)
    {
        return -1 * (angle > 90 ? 90 - angle : angle);
    }

    /// <summary>
    /// Non-positive rotations are negated and positive ones get 90 added, so -45 gives 45 and 30
    /// gives 120.
    /// </summary>
    public static ushort ConvertRotationToAngle(int rotation)
    {
        return (ushort)(rotation <= 0 ? -1 * rotation : 90 + rotation);
    }

    /// <summary>
    /// Throws when the stream cannot seek, and returns false when fewer than 8 bytes remain.
    /// Otherwise it reads a header and seeks back 8 bytes, so the stream position is unchanged.
    /// </summary>
    public static bool IsNextRecordOfType(OfficeArtRecordType recordType, BinaryReader reader)
    {
        if (!reader.BaseStream.CanSeek)
        {
            throw new Exception(PriraLioResource.resourceManager.GetString("PriraLio.StreamSeekNotSupported"));
        }
        if (reader.BaseStream.Position + 8L > reader.BaseStream.Length)
        {
            return false;
        }
        OfficeArtRecordHeader header = new OfficeArtRecordHeader();
        header.Read(reader);
        reader.BaseStream.Seek(-8L, SeekOrigin.Current);
        return header.recType == recordType;
    }

    /// <summary>
    /// Returns false when fewer than 8 bytes remain after offset. The offset is passed by value, so
    /// the caller's position does not move.
    /// </summary>
    public static bool IsRecordOfTypeAt(OfficeArtRecordType recordType, byte[] buffer, int offset)
    {
        if (offset + 8 > buffer.Length)
        {
            return false;
        }
        OfficeArtRecordHeader header = new OfficeArtRecordHeader();
        header.Read(buffer, offset);
        return header.recType == recordType;
    }
}
