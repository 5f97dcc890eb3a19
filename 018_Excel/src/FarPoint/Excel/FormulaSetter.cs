/*
 * Collects formulas read from a workbook and writes them into a spread object later. Formulas are
 * queued as FormulaInfo entries, each optionally listing the cells that share it, and Join merges
 * another setter's queue. SubmitAll takes one of two routes. If the spread implements
 * IOptimizedExcel2 and has multithreading turned on, it processes the per-sheet sheetBatches in
 * chunks through FormulaBatchWorker. Otherwise it walks the queued list in order through
 * SubmitRange.
 */
using System;
using System.Collections;
using System.ComponentModel;
using GrapeCity.CalcEngine;
namespace FarPoint.Excel
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class FormulaSetter
	{
		[EditorBrowsable(EditorBrowsableState.Never)]
		public class FormulaInfo
		{
			public short sheetIndex;
			public int rowIndex;
			public int columnIndex;
			public string formula;
			internal ArrayList sharedFormulaList;
			public FormulaInfo(short sheet, int row, int column, string formula)
			{
				sheetIndex = sheet;
				rowIndex = row;
				columnIndex = column;
				this.formula = formula;
			}
			/// <summary>
			/// The list is created on first access, so entries with no shared cells keep a null
			/// field; SubmitRange reads that field directly and skips it when it is null.
			/// </summary>
			public ArrayList SharedFormulas
			{
				get
				{
					if (sharedFormulaList == null)
						sharedFormulaList = new ArrayList();
					return sharedFormulaList;
				}
			}
		}

		private ArrayList formulaList = new ArrayList();
		internal System.Collections.Generic.List<FormulaSheetBatch> sheetBatches=new System.Collections.Generic.List<FormulaSheetBatch>();
		public void AddFormula(FormulaInfo info)
		{
			formulaList.Add(info);
		}
		/// <summary>
		/// Appends the other setter's entries by reference, so both setters then hold the same
		/// FormulaInfo objects.
		/// </summary>
		public void Join(FormulaSetter fSetter)
		{
			formulaList.AddRange(fSetter.formulaList);
		}
		public void Clear()
		{
			formulaList.Clear();
		}
		public void SubmitAll(JalneFenRead spread)
		{
			int c;
			ISupportMultiThreading multiThreadingSupport=spread as ISupportMultiThreading;
			IOptimizedExcel2 optimizeExcel= spread as IOptimizedExcel2;
			if (optimizeExcel!=null && multiThreadingSupport!=null && multiThreadingSupport.MultiThreading)
			{
				foreach(FormulaSheetBatch pi in sheetBatches)
				{
					c=pi.p_c.Count;
					if (c>0)
					{
						FormulaBatchWorker mi=new FormulaBatchWorker(pi,optimizeExcel);
						const int blockSize=128;
						// Example: 300 formulas give a blockCount of 2, so chunks (0,128) and
						// (128,128) go through m_b, and the remainder of 44 goes through m_e as
						// (256,44).
						int blockCount=c/blockSize;
						System.Collections.Generic.List<FormulaChunk> total = new System.Collections.Generic.List<FormulaChunk>();//all blocks container for exception checking.
						//tasks execute with blocks.
						for (int i=0;i<blockCount;i++)
						{
							FormulaChunk f = new FormulaChunk(i * blockSize, blockSize);
							total.Add(f);
							mi.m_b(f);
						}

						//last block execute.
						int c1=c-(blockCount*blockSize);
						if (c1>0)
						{
							mi.m_e(new FormulaChunk(blockCount*blockSize,c1));
						}


						// Only when full-size blocks were started does it call m_c and then
						// rethrow the first exception stored on any of those chunks.
						if (blockCount > 0)
						{
							mi.m_c();//wait for all thread finished.
							foreach (FormulaChunk f in total)
							{
								if (f.Exception != null)
								{
									throw f.Exception;
								}
							}

							total.Clear();
						}

						mi.p_a.p_c.Clear();
						mi.p_a.p_a=null;
					}
				}
			}
			else
			{
				if (spread==null ||formulaList==null)
				{
					return;
				}

				// This route ignores sheetBatches and submits the whole list, indexes 0 to Count-1
				// inclusive.
				c=formulaList.Count;
				if (c<=0) 
					return;
				SubmitRange(spread,0,c-1);
			}
		}

		private void SubmitRange(JalneFenRead spread, int startIndex, int endIndex)
		{
			// Without multithreading, one list is reused for every formula and cleared after use;
			// with multithreading, each formula gets a fresh list.
			ArrayList sharedArray=null;
			var mt=spread as ISupportMultiThreading;
			if (mt==null || !mt.MultiThreading)
			{
				sharedArray=new ArrayList();
			}

			for (int i=startIndex;i<=endIndex;i++)
			{
				if (mt!=null && mt.MultiThreading)
				{
					sharedArray=new ArrayList();
				}
				// The spread must cast to JalneFenBiffRead, and for shared formulas also to
				// JalneFenXml, otherwise the cast throws.
				FormulaInfo info = formulaList[i] as FormulaInfo;
				if (info != null)
				{
					((JalneFenBiffRead)spread).ExcelSetCellFormula(info.sheetIndex, info.rowIndex, info.columnIndex, info.formula);
					ArrayList sharedFormulas = info.sharedFormulaList;
					if (sharedFormulas != null)
					{
						int j = sharedFormulas.Count;
						if (j > 0)
						{
							for (int k = 0; k < j; ++k)
							{
								FormulaInfo info2 = sharedFormulas[k] as FormulaInfo;
								if (info2 != null)
								{
									// Each shared cell is passed as a {row, column} pair.
									sharedArray.Add(new object[] { info2.rowIndex, info2.columnIndex });
								}
							}
							if (sharedArray.Count > 0)
							{
								((JalneFenXml)spread).ExcelSetCellFormula(info.sheetIndex, info.rowIndex, info.columnIndex, info.formula, sharedArray);
								sharedArray.Clear();
							}
						}
					}
				}
			}
		}
	}
}
