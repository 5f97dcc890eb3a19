/*
 * Pairs a BIFF record type with a growable byte list; the list is held by reference, so
 * RecordSerializer appends into it in place.
 */
using System.Collections.Generic;
using FarPoint.Excel;

internal class RecordBuffer
{
	private BiffRec recordType;

	private List<byte> data;

	public BiffRec RecordType
	{
		get
		{
			return this.recordType;
		}
		set
		{
			this.recordType = value;
		}
	}

	public List<byte> Data
	{
		get
		{
			return this.data;
		}
		set
		{
			this.data = value;
		}
	}

	public RecordBuffer(BiffRec recordType, List<byte> data)
	{
		this.RecordType = recordType;
		this.Data = data;
	}
}
