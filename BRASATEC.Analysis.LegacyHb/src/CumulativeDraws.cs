/*
 * Stores one double (dRLH) and a beta vector for each respondent and draw, in either a
 * memory-mapped block or two in-memory dictionaries, chosen by total byte size. Both stores share
 * the Get/Set interface, so callers write and read back by the same index pair.
 */
using System;
using System.Collections.Generic;
using System.IO.MemoryMappedFiles;

namespace BRASATEC.Analysis.LegacyHb
{
	internal static class CumulativeDraws
	{
		private const long Threshold = 32 * 1024 * 1024; // 32MB

		public static ICumulativeDraws Create(int iNumResps, int iNumDraws, int iNumBetas)
		{
			// Each record takes 8 bytes for dRLH plus 8 per beta; for example, 1000 respondents,
			// 200 draws and 10 betas give 1000*200*88 = 17,600,000 bytes, under the threshold, so
			// MemList is used.
			long lSize = (long)iNumResps * iNumDraws * (iNumBetas * sizeof(double) + sizeof(double));
			if (lSize > Threshold)
				return new MMFList(iNumResps, iNumDraws, iNumBetas);
			else
				return new MemList();
		}

		private class MMFList : ICumulativeDraws, IDisposable
		{
			private int iNumRespondents;
			private int iNumDraws;
			private int iNumBetas;
			private int iRecordLength;
			MemoryMappedFile mmf;

			public MMFList(int iNumResps, int iNumDraws, int iNumBetas)
			{
				this.iNumRespondents = iNumResps;
				this.iNumDraws = iNumDraws;
				this.iNumBetas = iNumBetas;
				this.iRecordLength = iNumBetas * sizeof(double) + sizeof(double);
				mmf = MemoryMappedFile.CreateNew(BRASATEC.Application.UniqueIdentifier.Generate(),
					(long)iNumRespondents * iNumDraws * iRecordLength, MemoryMappedFileAccess.ReadWrite);
			}

			public void Get(int resp, int draw, ref double dRLH, ref double[] adBeta)
			{
				// Records are laid out draw-major: with 1000 respondents and 10 betas, resp 3 of
				// draw 2 starts at (2*1000+3)*88 = 176,264, with RLH at offset 0 and betas from
				// offset 8.
				using (MemoryMappedViewAccessor accessor = mmf.CreateViewAccessor(((long)draw * iNumRespondents + resp) * iRecordLength, iRecordLength))
				{
					dRLH = accessor.ReadDouble(0);
					accessor.ReadArray<double>(8, adBeta, 0, iNumBetas);
				}
			}

			public void Set(int resp, int draw, double dRLH, double[] adBeta)
			{
				using (MemoryMappedViewAccessor accessor = mmf.CreateViewAccessor(((long)draw * iNumRespondents + resp) * iRecordLength, iRecordLength))
				{
					accessor.Write(0, dRLH);
					accessor.WriteArray<double>(8, adBeta, 0, iNumBetas);
				}
			}

			public void Dispose()
			{
				if (mmf != null)
					mmf.Dispose();
			}
		}

		private class MemList : ICumulativeDraws, IDisposable
		{
			Dictionary<long, double> dicRLH = new Dictionary<long, double>();
			Dictionary<long, double[]> dicBeta = new Dictionary<long, double[]>();

			public void Get(int resp, int draw, ref double dRLH, ref double[] adBeta)
			{
				long lResp = resp;
				long lDraw = draw;
				// Respondent fills the high 32 bits and draw the low 32, so non-negative pairs map
				// to distinct keys; a pair never Set throws KeyNotFoundException.
				long lKey = (lResp << 32) | lDraw;
				dRLH = dicRLH[lKey];
				dicBeta[lKey].CopyTo(adBeta, 0);
			}

			public void Set(int resp, int draw, double dRLH, double[] adBeta)
			{
				long lResp = resp;
				long lDraw = draw;
				long lKey = (lResp << 32) | lDraw;
				dicRLH[lKey] = dRLH;
				// The clone lets the caller reuse its buffer after Set, just as Get copies into
				// the caller's array.
				dicBeta[lKey] =  adBeta.Clone() as double[];
			}

			public void Dispose()
			{
			}
		}
	}
}
