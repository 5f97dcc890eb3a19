/*
 * Serializes structures through a BinaryWriter and appends the bytes either to a given list or to
 * the Data of the last RecordBuffer in a list.
 */
using System.Collections.Generic;
using System.IO;

internal static class RecordSerializer
{
	public static void AppendSerialized(FarPoint.Excel.IBiff8Structure structure, List<byte> bytes)
	{
		MemoryStream memoryStream = new MemoryStream();
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
		structure.Write(binaryWriter);
		// ToArray copies only the written bytes, not the stream's spare capacity.
		bytes.AddRange(memoryStream.ToArray());
		binaryWriter.Close();
		memoryStream.Close();
		memoryStream.Dispose();
	}

	/// <summary>
	/// Throws ArgumentOutOfRangeException when buffers is empty, because index -1 is read.
	/// </summary>
	public static void AppendToLastBuffer(FarPoint.Excel.IBiff8Structure structure, List<RecordBuffer> buffers)
	{
		RecordSerializer.AppendSerialized(structure, buffers[buffers.Count - 1].Data);
	}
}
