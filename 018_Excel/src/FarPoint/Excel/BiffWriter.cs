/*
 * Builds the BIFF8 workbook-level records used when saving: the supporting-book (SUPBOOK) and
 * EXTERNSHEET link tables, defined NAME records and the shared string table. It also merges the
 * pictures of this writer's shapes into a caller's drawing group. WriteNameRecords gathers names
 * from Host, swaps in or adds built-in print-title names and carries over NAME records from a
 * loaded Workbook. It then builds books and XTI entries, and CollectFormulaReferences,
 * RemapFormulaTokens and RemapNameReference translate object-formula sheet references into those
 * same lists. Each XTI's iSupBook is a position in the book list and each token's ixti a position
 * in the XTI array, so these methods append books and XTIs rather than insert them. The write
 * methods replace the ref stream and emit books first, then EXTERNSHEET, then names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace FarPoint.Excel
{
    internal partial class BiffWriter
    {
        /// <summary>
        /// Copies the pictures used by this writer's shapes from its own drawing group into drawingGroup,
        /// renumbering each shape's blip reference to the picture's new position in drawingGroup's blip store.
        /// If either container is null, the other is returned unchanged.
        /// </summary>
        private OfficeArtDggContainer MergeBlipStores(OfficeArtDggContainer drawingGroup)
        {
            // Pictures are read from this writer's own drawing group. When it has none, or the
            // caller passed none, the other container is returned as is, and objectList then
            // receives none of the shapes' OBJ records because the loop below never runs.
            OfficeArtDggContainer oafDgg = GetDrawingGroup();
            if (oafDgg == null) return drawingGroup;
            else if (drawingGroup == null) return oafDgg;

            // Visits every shape of every sheet; both blip-reference properties are handled the
            // same way, and each shape's OBJ record is added to objectList whether or not it
            // references a picture.
            for (int t = 0; t < SheetCount; t++)
            {
                ShapeEntry[] pItems = GetShapeEntries((short)t);
                for (int i = 0; i < pItems.Length; i++)
                {
                    // A picture reference is a position in oafDgg's blip store; only when
                    // GetFileBlock returns exactly two structures is the entry copied, otherwise
                    // the shape's reference is left untouched.
                    if (pItems[i].ShapeContainer.shapePrimaryOptions.PropertyTable.HasProperty(OfficeArtFOPTEOPID.PIC_BLIP_ID))
                    {
                        int a1 = pItems[i].ShapeContainer.shapePrimaryOptions.PropertyTable.GetProperty((OfficeArtFOPTEOPID.PIC_BLIP_ID)).Value;
                        IOfficeDrawingStructure[] a2 = oafDgg.blipStore.GetFileBlock(a1);
                        if (a2 != null && a2.Length == 2)
                        {
                            // The target drawing group may have no blip store yet; one is created
                            // before the first copy, with a header whose type comes from the
                            // container and whose version is 15.
                            if (drawingGroup.blipStore == null)
                            {
                                drawingGroup.blipStore = new OfficeArtBStoreContainer();
                                drawingGroup.blipStore.rh = new OfficeArtRecordHeader();
                                drawingGroup.blipStore.rh.recType = drawingGroup.blipStore.OfficeDrawingType;
                                drawingGroup.blipStore.rh.recVer = 15;
                            }

                            // Both structures are appended, and no lookup is made for a picture
                            // already copied, so every reference adds its own pair to
                            // drawingGroup's store.
                            drawingGroup.blipStore.AddFileBlock(a2[0]);
                            drawingGroup.blipStore.AddFileBlock(a2[1]);

                            // The reference is rewritten to BlipCount read after the append, so it
                            // points at the entry just added rather than at its old position in
                            // oafDgg.
                            pItems[i].ShapeContainer.shapePrimaryOptions.PropertyTable.SetProperty((OfficeArtFOPTEOPID.PIC_BLIP_ID), drawingGroup.blipStore.BlipCount, true);
                            // The option record's header is recomputed after SetProperty so
                            // recInstance equals the number of property entries and recLen the
                            // record size without its 8-byte header.
                            pItems[i].ShapeContainer.shapePrimaryOptions.Header.recInstance = (ushort)pItems[i].ShapeContainer.shapePrimaryOptions.PropertyTable.rgfopte.Length;
                            pItems[i].ShapeContainer.shapePrimaryOptions.Header.recLen = (uint)(pItems[i].ShapeContainer.shapePrimaryOptions.Size - 8);

                            // The store header is kept in step after each copy: recInstance is the
                            // picture count and recLen the size less 8.
                            drawingGroup.blipStore.rh.recInstance = (ushort)drawingGroup.blipStore.BlipCount;
                            drawingGroup.blipStore.rh.recLen = (uint)(drawingGroup.blipStore.Size - 8);
                        }
                    }

                    // Same steps as above for the BLIP_ID property; a shape carrying both
                    // properties copies two entries.
                    if (pItems[i].ShapeContainer.shapePrimaryOptions.PropertyTable.HasProperty(OfficeArtFOPTEOPID.BLIP_ID))
                    {
                        int a1 = pItems[i].ShapeContainer.shapePrimaryOptions.PropertyTable.GetProperty((OfficeArtFOPTEOPID.BLIP_ID)).Value;
                        IOfficeDrawingStructure[] a2 = oafDgg.blipStore.GetFileBlock(a1);
                        if (a2 != null && a2.Length == 2)
                        {
                            if (drawingGroup.blipStore == null)
                            {
                                drawingGroup.blipStore = new OfficeArtBStoreContainer();
                                drawingGroup.blipStore.rh = new OfficeArtRecordHeader();
                                drawingGroup.blipStore.rh.recType = drawingGroup.blipStore.OfficeDrawingType;
                                drawingGroup.blipStore.rh.recVer = 15;
                            }

                            drawingGroup.blipStore.AddFileBlock(a2[0]);
                            drawingGroup.blipStore.AddFileBlock(a2[1]);

                            pItems[i].ShapeContainer.shapePrimaryOptions.PropertyTable.SetProperty((OfficeArtFOPTEOPID.BLIP_ID), drawingGroup.blipStore.BlipCount, true);
                            pItems[i].ShapeContainer.shapePrimaryOptions.Header.recInstance = (ushort)pItems[i].ShapeContainer.shapePrimaryOptions.PropertyTable.rgfopte.Length;
                            pItems[i].ShapeContainer.shapePrimaryOptions.Header.recLen = (uint)(pItems[i].ShapeContainer.shapePrimaryOptions.Size - 8);

                            drawingGroup.blipStore.rh.recInstance = (ushort)drawingGroup.blipStore.BlipCount;
                            drawingGroup.blipStore.rh.recLen = (uint)(drawingGroup.blipStore.Size - 8);
                        }
                    }
                    objectList.Add(pItems[i].ObjRecord);
                }
            }

            // The drawing group's own length is recomputed once, after all stores have grown,
            // again excluding the 8-byte header.
            drawingGroup.Header.recLen = (uint)(drawingGroup.Size - 8);
            return drawingGroup;
        }

        /// <summary>
        /// Writes only SUPBOOK and EXTERNSHEET records, with no defined names; stream is always replaced
        /// with a new stream, even when nothing is written.
        /// </summary>
        internal bool WriteExternalLinks(ref MemoryStream stream)
        {
            BiffRecordHeader recordBuffer = new BiffRecordHeader();

            ArrayList macroNames = new ArrayList();
            // Only the macro-name list is filled; its entries are read as sheet indexes by
            // GetDistinctSheetIndexes below.
            Host.ExcelGetNames(null, null, macroNames, false);

            // clear stream unconditionally
            ExternSheet externSheet = new ExternSheet(); // make a empty externSheet
            List<short> sheetIndexes = null;
            List<SupBookBiff8Structure> supBooks = new List<SupBookBiff8Structure>();

            stream = new MemoryStream();

            if (macroNames.Count > 0)
            {
                // Each distinct sheet index gets one XTI spanning just that sheet in book 0. The
                // internal book is added afterwards, but it still lands at position 0 because
                // supBooks is empty here, which matches iSupBook 0.
                sheetIndexes = GetDistinctSheetIndexes(macroNames);
                for (int i = 0; sheetIndexes != null && i < sheetIndexes.Count; i++)
                {
                    externSheet.AddXti(CreateXti(0, sheetIndexes[i], sheetIndexes[i]));
                }
                supBooks.Add(CreateInternalSupBook());
            }

            // Object formulas are translated with an empty name list. Any books or XTIs they need
            // are appended after those above, and their tokens' ixti values are set as
            // RemapFormulaTokens describes.
            CollectFormulaReferences(new List<Lbl>(), supBooks, new List<ExternName>(), externSheet);

            // 1. extern references
            if (supBooks.Count > 0)
            {
                for (int i = 0; i < supBooks.Count; i++)
                {
                    BiffWriter2.WriteStructureTo(supBooks[i], stream);
                }
            }
            // 2. extern sheet
            if (externSheet.rgXTI != null)
            {
                BiffWriter2.WriteStructureTo(externSheet, stream);
            }

            return true;
        }

        /// <summary>
        /// Builds and writes the link and name records in order: each supporting book, followed by
        /// the EXTERNNAME records when it is the add-in book, then EXTERNSHEET, then NAME records.
        /// stream is always replaced, with a BiffMemoryStream for the SpreadWin product, and true
        /// is returned.
        /// </summary>
        internal bool WriteNameRecords(ref MemoryStream stream, ExcelSaveFlags saveFlags)
        {
            BiffRecordHeader recordBuffer = new BiffRecordHeader();

            ArrayList localizedNames = new ArrayList();
            ArrayList pageNames = new ArrayList();
            ArrayList overRides = new ArrayList();
            ArrayList macroNames = new ArrayList();

            List<short> sheetIndexes = new List<short>();

            // xlnExternVBNames
            bool externVBNames = false;
            // localizedNames is a list of string lists. externNames is true when any inner list is
            // non-empty, and it decides below whether the add-in book and EXTERNNAME records are
            // produced.
            Host.ExcelGetExternNames(localizedNames);
            bool externNames = HasExternNames(localizedNames);


            List<Lbl> names;

            // The JalneFenBiffWrite2 overload also fills sheetIndexes, one per page name, which
            // CreateDefinedNames reads by position.
            if (Host is JalneFenBiffWrite2)
            {
                ((JalneFenBiffWrite2)Host).ExcelGetNames(pageNames, overRides, macroNames, externNames, sheetIndexes);
            }
            else
            {
                Host.ExcelGetNames(pageNames, overRides, macroNames, externNames);
                // Hosts without JalneFenBiffWrite2 supply no sheet indexes, so -1 is used for each
                // name and becomes itab 0 after the later +1.
                for (int i = 0; i < pageNames.Count; i++)
                {
                    sheetIndexes.Add(-1);
                }
            }
            // pageNames holds the name strings and overRides the matching formula byte lists.
            names = CreateDefinedNames(pageNames, overRides, sheetIndexes);

            List<SupBookBiff8Structure> supBooks = new List<SupBookBiff8Structure>();
            List<ExternName> extNames = new List<ExternName>();
            ExternSheet externSheet = new ExternSheet();
            if (!SkipDefinedNames)
            {
                // ExcelGetPrintTitles
                List<Lbl> printTitles;
                // In the web product the print-title names cover only the sheets listed in
                // macroNames; otherwise every sheet is considered.
                if (((ISupportedProduct)Host).Product == SupportedProduct.SpreadWeb)
                {
                    // Code for Web Version 
                    printTitles = CreatePrintTitleNames(macroNames);
                }
                else
                {
                    printTitles = CreateDefaultPrintNames();
                }

                // A name whose first name byte is 0x07 (the code CreateDefinedNames gives numbered
                // Print_Titles names) is replaced by the freshly built title with the same itab.
                // Each built title is used at most once, and unmatched titles are appended
                // afterwards.
                if (printTitles.Count > 0)
                {
                    for (int i = 0; i < names.Count; i++)
                    {
                        // Stops scanning once every built title has been placed.
                        if (printTitles.Count == 0)
                        {
                            break;
                        }
                        // Example: if names holds a 0x07 name with itab 2 and printTitles has
                        // titles for itab 1 and 2, the itab-2 title takes its place and only the
                        // itab-1 title remains to be appended.
                        if(names[i].Name.rgb[0] == 0x07)
                        {
                            for (int j = 0; j < printTitles.Count; j++)
                            {
                                if(printTitles[j].itab == names[i].itab)
                                {
                                    names[i]=printTitles[j];
                                    printTitles.RemoveAt(j);
                                    break;
                                }
                            }
                        }
                    }
                }
                if (printTitles.Count > 0)
                {
                    names.AddRange(printTitles);
                }
            }
            // Any page or macro name requires the internal book and its XTIs below.
            if ((pageNames.Count > 0) || macroNames.Count > 0)
            {
                externVBNames = true;
            }
            
            //add table cols names Lbl for round trip
            if (Workbook != null)
            {
                // NAME records from the loaded workbook whose formula is empty are carried over as
                // clones with itab translated: itab - 1 goes through MapSheetIndex and 1 is added
                // back, so itab 3 maps sheet 2.
                List<IBiff8Structure> lBLs = RecordFilter.SelectRecords(Workbook.Records, BiffRec.NAME);
                // With document caching the output follows the loaded workbook's NAME order.
                // Empty-formula names are cloned in place, a name with a formula pulls in the
                // first built name whose Name compares equal, and leftover built names follow at
                // the end.
                if (IsCachingEnabled && saveFlags.HasFlag(ExcelSaveFlags.DocumentCaching))//output documentCaching
                {
                    List<Lbl> tNames = new List<Lbl>();
                    for (int i = 0; i < lBLs.Count; i++)
                    {
                        Lbl lbl = lBLs[i] as Lbl;
                        if (lbl.rgce == null || lbl.rgce.Length == 0)
                        {
                            Lbl tmpLbl = lbl.Clone() as Lbl;
                            if (tmpLbl != null)
                            {
                                tmpLbl.itab = (ushort)(MapSheetIndex((short)(tmpLbl.itab - 1)) + 1);
                                tNames.Add(tmpLbl);
                            }
                            continue;
                        }
                        else
                        {
                            for (int j = 0, cn = names.Count; j < cn; j++)
                            {
                                Lbl nameLbl = names[j];
                                if (nameLbl.Name == lbl.Name)
                                {
                                    tNames.Add(nameLbl);
                                    // Removing the matched name stops it from being matched again
                                    // or appended twice; the break ends the scan right after the
                                    // list changes.
                                    names.Remove(nameLbl);
                                    break;
                                }
                            }
                        }
                    }
                    tNames.AddRange(names);
                    names = tNames;
                }
                else
                {
                    // Without caching the built names keep their order, and the cloned
                    // empty-formula names are appended after them.
                    foreach (IBiff8Structure temp in lBLs)
                    {
                        if (((Lbl)temp).rgce == null || ((Lbl)temp).rgce.Length == 0)
                        {
                            Lbl tmpLbl = ((Lbl)temp).Clone() as Lbl;
                            if (tmpLbl != null)
                            {
                                tmpLbl.itab = (ushort)(MapSheetIndex((short)(tmpLbl.itab - 1)) + 1);
                                names.Add(tmpLbl);
                            }
                        }
                    }
                }
            }
            if (externVBNames || externNames)
            {
                List<short> sIndex = null;
                short sheetIndex = 0;
                short bulitIndex = 0;
                // Book positions decide the XTIs. With both kinds, the internal book is 0 and the
                // add-in book 1; with external names only, the add-in book is 0 and the internal
                // book 1. Otherwise only the internal book exists, at 0, matching the default
                // sheetIndex 0.
                if (externNames && externVBNames)
                {
                    supBooks.Add(CreateInternalSupBook());
                    supBooks.Add(CreateEuroToolSupBook(localizedNames));
                    extNames.AddRange(CreateExternNames(localizedNames));
                    bulitIndex = 1;
                    sheetIndex = 0;
                }
                else if (externNames)
                {
                    supBooks.Add(CreateEuroToolSupBook(localizedNames));
                    extNames.AddRange(CreateExternNames(localizedNames));
                    supBooks.Add(CreateInternalSupBook());
                    bulitIndex = 0;
                    sheetIndex = 1;
                }
                else
                {
                    supBooks.Add(CreateInternalSupBook());
                }
                if (externVBNames)
                {
                    // Each distinct macro-name sheet index becomes an XTI for that single sheet in
                    // the internal book.
                    sIndex = GetDistinctSheetIndexes(macroNames);
                }
                if (externNames)
                {
                    externSheet.AddXti(CreateXti((ushort)(bulitIndex), -2, -2)); // xti[0] is used for external defined names
                    // When sIndex is null, one XTI for sheet 0 of the internal book still follows
                    // the external-name XTI.
                    if (sIndex == null)
                    {
                        externSheet.AddXti(CreateXti((ushort)(sheetIndex), 0, 0));
                    }
                }
                for (int i = 0; externVBNames && (sIndex != null) && (i < sIndex.Count); i++)
                {
                    externSheet.AddXti(CreateXti((ushort)(sheetIndex), sIndex[i], sIndex[i]));
                }
            }

            // CollectFormulaReferences only appends books and XTIs, so the positions fixed above
            // are kept.
            AddFilterDatabaseNames(names, supBooks, externSheet);
            CollectFormulaReferences(names, supBooks, extNames, externSheet);

            bool isSpwin = Host is ISupportedProduct && ((ISupportedProduct)Host).Product == SupportedProduct.SpreadWin;
            stream = isSpwin ? new BiffMemoryStream() : new MemoryStream();

            // 1. extern references
            if (supBooks.Count > 0)
            {
                for (int i = 0; i < supBooks.Count; i++)
                {
                    BiffWriter2.WriteStructureTo(supBooks[i], stream);
                    // write local external name
                    if (supBooks[i].cch == 0x3A01 || (supBooks[i].virtPath != null && supBooks[i].virtPath.Text == "EUROTOOL.XLA"))
                    {
                        // A book counts as the add-in book when its cch is 0x3A01 or its path is
                        // EUROTOOL.XLA, the two forms CreateEuroToolSupBook produces. All
                        // EXTERNNAME records follow it directly, in creation order.
                        for (int k = 0; k < extNames.Count; k++)
                        {
                            BiffWriter2.WriteStructureTo(extNames[k], stream);
                        }
                    }
                }
            }
            // 2. extern sheet
            if (externSheet.rgXTI != null)
            {
                BiffWriter2.WriteStructureTo(externSheet, stream);
            }

            // 3. Name.
            for (int i = 0; names != null && i < names.Count; i++)
            {
                BiffWriter2.WriteStructureTo(names[i], stream);
            }

            return true;
        }

        /// <summary>
        /// Passes every reachable object formula to RemapFormulaTokens: first the macro and
        /// list-box formulas of OBJ records in the loaded Workbook's worksheet blocks, then the
        /// macro formulas of this writer's shape entries. Nothing happens when Workbook is null,
        /// including for the shape entries.
        /// </summary>
        private void CollectFormulaReferences(List<Lbl> names, List<SupBookBiff8Structure> supBooks, List<ExternName> externNames, ExternSheet externSheet)
        {
            // Dependent objects
            if (Workbook != null)
            {
                for (int i = 0; i < Workbook.SheetBlocks.Count; i++)
                {
                    // Only sheets of kind Worksheet are scanned; SheetKinds is read with the same
                    // index as SheetBlocks.
                    if (Workbook.SheetKinds[i] == SheetKind.Worksheet)
                    {
                        for (int j = 0; Workbook.SheetBlocks[i].Structures != null && j < Workbook.SheetBlocks[i].Structures.Count; j++)
                        {
                            if (Workbook.SheetBlocks[i].Structures[j] is OBJ)
                            {
                                OBJ o = (OBJ)Workbook.SheetBlocks[i].Structures[j];
                                if (o.macro != null && o.macro.Formula != null && o.macro.Formula.fmla != null)
                                {
                                    ObjectParsedFormula originalFormula = o.macro.Formula.fmla;
                                    RemapFormulaTokens(originalFormula, names, supBooks, externNames, externSheet);
                                }
                                if (o.ListBox != null && o.ListBox.Formula != null && o.ListBox.Formula.fmla != null)
                                {
                                    ObjectParsedFormula listFormula = o.ListBox.Formula.fmla;
                                    RemapFormulaTokens(listFormula, names, supBooks, externNames, externSheet);
                                }
                            }
                        }
                    }
                }
                for (int sheet = 0; sheet < SheetCount; sheet++)
                {
                    ShapeEntry[] list = GetShapeEntries((short)sheet);
                    for (int i = 0; i < list.Length; i++)
                    {
                        if (list[i].ObjRecord.macro != null && list[i].ObjRecord.macro.Formula != null && list[i].ObjRecord.macro.Formula.fmla != null)
                        {
                            ObjectParsedFormula originalFormula = list[i].ObjRecord.macro.Formula.fmla;
                            RemapFormulaTokens(originalFormula, names, supBooks, externNames, externSheet);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the formula's first token is examined, and only name and 3-D reference tokens are
        /// translated; any other first token leaves the formula as it is.
        /// </summary>
        private void RemapFormulaTokens(ObjectParsedFormula formula, IList<Lbl> names, IList<SupBookBiff8Structure> supBooks, IList<ExternName> externNames, ExternSheet externSheet)
        {
            if (formula == null)
                return;
            if (formula.rgce[0] is PtgName)
            {
                // ushort.MaxValue makes RemapNameReference skip its lookup, so nameIndex is
                // written back unchanged.
                ushort ixti = ushort.MaxValue;
                uint nameindex = ((PtgName)formula.rgce[0]).nameIndex;
                RemapNameReference(ref ixti, ref nameindex, names, supBooks, externNames, externSheet);
                ((PtgName)formula.rgce[0]).nameIndex = nameindex;
                return;
            }
            if (formula.rgce[0] is PtgNameX)
            {
                // The lookup uses ixti_bak when it is set, so the index is always translated from
                // the source workbook's EXTERNSHEET and never from an already translated value.
                ushort ixti1 = ((PtgNameX)formula.rgce[0]).ixti_bak.HasValue ? ((PtgNameX)formula.rgce[0]).ixti_bak.Value : ((PtgNameX)formula.rgce[0]).ixti;
                uint nameindex = ((PtgNameX)formula.rgce[0]).nameIndex;
                RemapNameReference(ref ixti1, ref nameindex, names, supBooks, externNames, externSheet);
                // Only the first translation is stored: the source index is saved in ixti_bak and
                // ixti is replaced. Later calls still register the book and XTI in the current
                // externSheet but leave the token's ixti as first set.
                if (!((PtgNameX)formula.rgce[0]).ixti_bak.HasValue)
                {
                    ((PtgNameX)formula.rgce[0]).ixti_bak = ((PtgNameX)formula.rgce[0]).ixti;
                    ((PtgNameX)formula.rgce[0]).ixti = ixti1;
                    ((PtgNameX)formula.rgce[0]).nameIndex = nameindex;
                }
                return;
            }
            // The 3-D reference tokens below follow the PtgNameX pattern without a name index;
            // nameindex only fills the ref parameter and is discarded.
            if (formula.rgce[0] is PtgRef3d)
            {
                ushort ixti = ((PtgRef3d)formula.rgce[0]).ixti_bak.HasValue ? ((PtgRef3d)formula.rgce[0]).ixti_bak.Value : ((PtgRef3d)formula.rgce[0]).ixti;
                uint nameindex = 0;
                RemapNameReference(ref ixti, ref nameindex, names, supBooks, externNames, externSheet);
                if (!((PtgRef3d)formula.rgce[0]).ixti_bak.HasValue)
                {
                    ((PtgRef3d)formula.rgce[0]).ixti_bak = ((PtgRef3d)formula.rgce[0]).ixti;
                    ((PtgRef3d)formula.rgce[0]).ixti = ixti;
                }
                return;
            }

            if (formula.rgce[0] is PtgRefErr3d)
            {
                ushort ixti = ((PtgRefErr3d)formula.rgce[0]).ixti_bak.HasValue ? ((PtgRefErr3d)formula.rgce[0]).ixti_bak.Value : ((PtgRefErr3d)formula.rgce[0]).ixti;
                uint nameindex = 0;
                RemapNameReference(ref ixti, ref nameindex, names, supBooks, externNames, externSheet);
                if (!((PtgRefErr3d)formula.rgce[0]).ixti_bak.HasValue)
                {
                    ((PtgRefErr3d)formula.rgce[0]).ixti_bak = ((PtgRefErr3d)formula.rgce[0]).ixti;
                    ((PtgRefErr3d)formula.rgce[0]).ixti = ixti;
                }
                return;
            }

            if (formula.rgce[0] is PtgArea3d)
            {
                ushort ixti = ((PtgArea3d)formula.rgce[0]).ixti_bak.HasValue ? ((PtgArea3d)formula.rgce[0]).ixti_bak.Value : ((PtgArea3d)formula.rgce[0]).ixti;
                uint nameindex = 0;
                RemapNameReference(ref ixti, ref nameindex, names, supBooks, externNames, externSheet);
                if (!((PtgArea3d)formula.rgce[0]).ixti_bak.HasValue)
                {
                    ((PtgArea3d)formula.rgce[0]).ixti_bak = ((PtgArea3d)formula.rgce[0]).ixti;
                    ((PtgArea3d)formula.rgce[0]).ixti = ixti;
                }
                return;
            }

            if (formula.rgce[0] is PtgAreaErr3d)
            {
                ushort ixti = ((PtgAreaErr3d)formula.rgce[0]).ixti_bak.HasValue ? ((PtgAreaErr3d)formula.rgce[0]).ixti_bak.Value : ((PtgAreaErr3d)formula.rgce[0]).ixti;
                uint nameindex = 0;
                RemapNameReference(ref ixti, ref nameindex, names, supBooks, externNames, externSheet);
                if (!((PtgAreaErr3d)formula.rgce[0]).ixti_bak.HasValue)
                {
                    ((PtgAreaErr3d)formula.rgce[0]).ixti_bak = ((PtgAreaErr3d)formula.rgce[0]).ixti;
                    ((PtgAreaErr3d)formula.rgce[0]).ixti = ixti;
                }
                return;
            }
        }

        /// <summary>
        /// Translates XTI index ixti from the source workbook's EXTERNSHEET into externSheet, adding the
        /// supporting book and XTI when absent; nameIndex is left unchanged.
        /// </summary>
        private void RemapNameReference(ref ushort ixti, ref uint nameIndex, IList<Lbl> names, IList<SupBookBiff8Structure> supBooks, IList<ExternName> externNames, ExternSheet externSheet)
        {
            if (Workbook != null)
            {
                // ixti ushort.MaxValue, a null Workbook, or a first EXTERNSHEET record that is not
                // an ExternSheet leaves ixti unchanged.
                if (ixti != ushort.MaxValue)
                {
                    List<IBiff8Structure> extSheets = RecordFilter.SelectRecords(Workbook.Records, BiffRec.EXTERNSHEET);
                    // Only the first EXTERNSHEET record is used; its XTI's iSupBook indexes the
                    // workbook's SUPBOOK records by position.
                    ExternSheet temp = extSheets[0] as ExternSheet;
                    List<IBiff8Structure> tSupBooks = RecordFilter.SelectRecords(Workbook.Records, BiffRec.SUPBOOK);
                    if (temp != null)
                    {
                        SupBookBiff8Structure supbook = tSupBooks[temp.rgXTI[ixti].iSupBook] as SupBookBiff8Structure;
                        // Example: source XTI 2 is {iSupBook 1, itabFirst 3, itabLast 3}. If
                        // SUPBOOK 1 is not in supBooks (length 2), it is appended at 2; with no
                        // equal XTI in externSheet (one entry), a new {2, 3, 3} is added at 1, so
                        // ixti becomes 1.
                        int supBookIndex = FindSupBook(supbook, supBooks);
                        if (supBookIndex == -1)
                        {
                            supBooks.Add(supbook);
                            supBookIndex = supBooks.Count - 1;
                        }
                        // Reusing an existing equal XTI keeps each book and sheet range in externSheet only
                        // once.
                        int xtiIndex = FindXti((ushort)supBookIndex, temp.rgXTI[ixti].itabFirst, temp.rgXTI[ixti].itabLast, externSheet.rgXTI);
                        if (xtiIndex == -1)
                        {
                            XTI i = new XTI();
                            i.iSupBook = (ushort)supBookIndex;
                            i.itabFirst = temp.rgXTI[ixti].itabFirst;
                            i.itabLast = temp.rgXTI[ixti].itabLast;
                            externSheet.AddXti(i);
                            xtiIndex = externSheet.rgXTI.Length - 1;
                        }
                        ixti = (ushort)xtiIndex;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the position of the first book equal to supBook by its Equals, or -1 when none
        /// matches or supBooks is null.
        /// </summary>
        private static int FindSupBook(SupBookBiff8Structure supBook, IList<SupBookBiff8Structure> supBooks)
        {
            for (int i = 0; supBooks != null && i < supBooks.Count; i++)
            {
                if (supBook.Equals(supBooks[i]))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the first XTI matching all three fields, or -1; a null array counts as empty, as
        /// it is before any AddXti.
        /// </summary>
        private static int FindXti(ushort supBookIndex, short firstSheet, short lastSheet, XTI[] xtis)
        {
            for (int i = 0; xtis != null && i < xtis.Length; i++)
            {
                if (supBookIndex == xtis[i].iSupBook && firstSheet == xtis[i].itabFirst && lastSheet == xtis[i].itabLast)
                {
                    return i;
                }
            }
            return -1;
        }

        private static XTI CreateXti(ushort supBookIndex, short firstSheet, short lastSheet)
        {
            XTI xti = new XTI();
            xti.iSupBook = supBookIndex;
            xti.itabFirst = firstSheet;
            xti.itabLast = lastSheet;
            return xti;
        }

        /// <summary>
        /// Each element is unboxed as short, so the list must hold boxed shorts or an
        /// InvalidCastException is thrown. Duplicates are dropped keeping first-seen order, so 2,
        /// 0, 2 gives 2, 0 before NormalizeSheetIndexes runs.
        /// </summary>
        private List<short> GetDistinctSheetIndexes(IEnumerable sheetIndexes)
        {
            List<short> list = new List<short>();
            foreach (short i in sheetIndexes)
            {
                short sheet = i;
                if (list.IndexOf(sheet) == -1)
                {
                    list.Add(sheet);
                }
            }
            list = NormalizeSheetIndexes(list);
            return list;
        }

        /// <summary>
        /// Makes one EXTERNNAME per string in each non-empty inner list, in list order, with every
        /// flag cleared, ixals 0 and an empty formula (cb 0); null or empty inner lists add
        /// nothing.
        /// </summary>
        private static List<ExternName> CreateExternNames(IList localizedNames)
        {
            List<ExternName> list = new List<ExternName>();
            for (int i = 0; i < localizedNames.Count; i++)
            {
                if (localizedNames[i] != null && ((ArrayList)localizedNames[i]).Count != 0)
                {
                    ArrayList arrayList = (ArrayList)localizedNames[i];
                    for (int j = 0; j < arrayList.Count; j++)
                    {
                        ExternName name = new ExternName();
                        name.fBuiltIn = false;
                        name.fIcon = false;
                        name.fOle = false;
                        name.fOleLink = false;
                        name.fWantAdvise = false;
                        name.fWantPict = false;
                        name.cf = 0;
                        name.body = new ExternDocName();
                        name.body.ixals = 0;
                        name.body.extName = new ShortXLUnicodeString();
                        name.body.extName.Text = (string)arrayList[j];
                        name.body.nameDefinition = new ExtNameParsedFormula();
                        name.body.nameDefinition.cb = 0;
                        list.Add(name);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// The first inner list containing EUROCONVERT gives the book the path EUROTOOL.XLA, a cch
        /// from that path's length, the sixteen strings in s as rgst with ctab 16, and ends the
        /// scan. A non-empty list without it sets ctab 1 and cch 0x3A01, which a later EUROCONVERT
        /// list overwrites; with no non-empty list the book keeps its default values.
        /// </summary>
        private static SupBookBiff8Structure CreateEuroToolSupBook(IList localizedNames)
        {
            SupBookBiff8Structure b = new SupBookBiff8Structure();
            for (int i = 0; i < localizedNames.Count; i++)
            {
                if (localizedNames[i] != null && ((ArrayList)localizedNames[i]).Count != 0)
                {
                    int index = ((ArrayList)localizedNames[i]).IndexOf("EUROCONVERT");
                    if (index != -1)
                    {
                        string[] s = { "1033", "1030", "1032", "1035", "1036", "1040", "1043", "1053", "2070", "3082", "1031", "2052", "1028", "1041", "1042", "1069" };
                        b.ctab = (ushort)s.Length;
                        b.virtPath = new XLUnicodeStringNoCch();
                        b.virtPath.Text = "EUROTOOL.XLA";
                        b.cch = (ushort)b.virtPath.cch;
                        b.rgst = new XLUnicodeString[s.Length];
                        for (int j = 0; j < s.Length; j++)
                        {
                            b.rgst[j] = new XLUnicodeString();
                            b.rgst[j].Text = s[j];
                        }
                        break;
                    }
                    else if (localizedNames.Count > 0)
                    {
                        b.ctab = 1;
                        b.cch = 0x3A01;
                    }
                }
            }
            return b;
        }

        /// <summary>
        /// Sets only ctab 0 and cch 0x0401; because of this cch, WriteNameRecords does not take
        /// this book for the add-in book.
        /// </summary>
        private static SupBookBiff8Structure CreateInternalSupBook()
        {
            SupBookBiff8Structure b = new SupBookBiff8Structure();
            b.ctab = 0;
            b.cch = 0x0401; //1025
            return b;
        }

        /// <summary>
        /// Turns host name strings and formula byte lists into NAME records; names, formulas and sheetIndexes must be
        /// parallel lists of equal length.
        /// </summary>
        private List<Lbl> CreateDefinedNames(IList names, IList formulas, IList sheetIndexes)
        {
            List<Lbl> lbls = new List<Lbl>();
            ISupportedProduct supportedProduct = Host as ISupportedProduct;
            bool isWeb = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWeb;
            // Entries whose name is not a string are skipped, but formulas and sheetIndexes are
            // still read with the same i, so the three lists stay aligned.
            for (int i = 0, cnt = names.Count; i < cnt; i++)
            {
                string name = names[i] as string;
                if (name != null)
                {
                    Lbl t = new Lbl();

                    List<byte> rgce = new List<byte>();
                    // Each formula is a list of byte arrays joined in order into one rgce; a null
                    // or non-ArrayList formula gives an empty rgce and cce 0.
                    if (formulas[i] != null && formulas[i] is ArrayList)
                    {
                        ArrayList tList = (ArrayList)formulas[i];
                        for (int j = 0; j < tList.Count; j++)
                        {
                            rgce.AddRange((byte[])tList[j]);
                        }
                    }
                    // One ExcelHelper is created on first use and kept in the field for later
                    // calls.
                    if (excelHelper == null)
                    {
                        excelHelper = new ExcelHelper();  // For performance optimization 
                    }
                    //  Check for build name codes
                    int builtInIndex = excelHelper.GetBuiltInDefinedNameCode(name);

                    short sheetIndex = (short)sheetIndexes[i];

                    // fFunc starts true, but every branch except the $Excel_2007_Function_Name one
                    // clears it; built-in names keep cch 1 and the full cce.
                    bool bulitIn = false;
                    bool fFunc = true;
                    bool fHidden = false;
                    bool fProc = false;
                    byte cch = 1;
                    XLUnicodeStringNoCch xlName = new XLUnicodeStringNoCch();
                    byte[] name_rgce = rgce.ToArray();
                    ushort cce = (ushort)name_rgce.Length;

                    if (builtInIndex == -1)
                    {
                        // "Print_Area" is 10 characters, so the rest is parsed as a sheet number.
                        // Print_Area3 becomes built-in code 0x06 on MapSheetIndex(3), while a
                        // non-numeric rest keeps the whole name as ordinary text on the host's
                        // sheet index.
                        if (name.StartsWith("Print_Area", StringComparison.OrdinalIgnoreCase))
                        {
                            string sheetName = name.Substring(10);
                            short sIndex;
                            if (!short.TryParse(sheetName, out sIndex))
                            {
                                //External name
                                fFunc = false;
                                xlName.Text = name;
                                cch = (byte)xlName.cch;
                                sheetIndex = MapSheetIndex(sheetIndex);
                                cce = (ushort)rgce.Count;
                            }
                            else
                            {
                                builtInIndex = 0x06;
                                sheetIndex = MapSheetIndex(sIndex);
                                bulitIn = true;
                                fFunc = false;
                            }
                        }
                        else if (name.StartsWith("Print_Titles", StringComparison.OrdinalIgnoreCase))
                        {
                            // If it is not builtIn, save as common string.
                            string sheetName = name.Substring(DateBaseMonth);
                            short sIndex;
                            if (!short.TryParse(sheetName, out sIndex))
                            {
                                //External name
                                fFunc = false;
                                xlName.Text = name;
                                cch = (byte)xlName.cch;
                                sheetIndex = MapSheetIndex(sheetIndex);
                                cce = (ushort)rgce.Count;
                            }
                            else
                            {
                                // A numeric suffix gives built-in code 0x07, the code
                                // WriteNameRecords later matches when it swaps in freshly built
                                // print titles.
                                builtInIndex = 0x07;
                                sheetIndex = MapSheetIndex(sIndex);
                                bulitIn = true;
                                fFunc = false;
                            }
                        }
                        else if (name.StartsWith("$Excel_2007_Function_Name"))
                        {
                            // Names with this prefix are written hidden, with fFunc and fProc set,
                            // and the prefix is stripped from the stored text.
                            fHidden = true;
                            fProc = true;
                            sheetIndex = MapSheetIndex(sheetIndex);
                            xlName.Text = name.Substring("$Excel_2007_Function_Name".Length);
                            cch = (byte)xlName.cch;
                            cce = (ushort)rgce.Count;
                        }
                        else
                        {
                            // Any other name is written as an ordinary name with its full text.
                            fFunc = false;
                            xlName.Text = name;
                            cch = (byte)xlName.cch;
                            sheetIndex = MapSheetIndex(sheetIndex);
                            cce = (ushort)rgce.Count;
                        }
                    }
                    else
                    {
                        // Names the helper recognizes keep the host sheet index as is, without
                        // MapSheetIndex.
                        bulitIn = true;
                        fFunc = false;
                    }
                    // The index is shifted by one for itab, so 0 is written as 1 and -1 as 0.
                    sheetIndex += 1;
                    // Built-in names store only their one-byte code instead of text, whether that
                    // code came from the helper or from a numbered Print_Area or Print_Titles
                    // name.
                    if (builtInIndex >= 0)
                    {
                        xlName.cch = 1;
                        xlName.fHighByte = 0;
                        xlName.rgb = new byte[] { (byte)builtInIndex };
                    }
                    t.cce = cce;
                    // cch was narrowed with a (byte) cast, so for a longer name only the low 8
                    // bits of its length are kept.
                    t.cch = cch;
                    t.chKey = 0;
                    t.fBuiltin = bulitIn;
                    t.fCalcExp = false;
                    t.fFunc = fFunc;
                    t.fGrp = 0;
                    t.fHidden = fHidden;
                    t.fOB = false;
                    t.fProc = fProc;
                    t.fPublished = false;
                    t.fWorkbookParam = false;
                    t.itab = (ushort)sheetIndex;
                    t.Name = xlName;
                    t.rgce = name_rgce;

                    lbls.Add(t);
                }
            }
            return lbls;
        }

        private List<Lbl> CreateDefaultPrintNames()
        {
            return CreatePrintTitleNames(null);
        }

        /// <summary>
        /// Builds one built-in print-title name per sheet that has title rows or columns; in the
        /// web product, only sheets listed in sheets are included, and the token's sheet index is the
        /// sheet's position in that list.
        /// </summary>
        private List<Lbl> CreatePrintTitleNames(ArrayList sheets)
        {
            List<Lbl> titles = new List<Lbl>();
            for (short sheet = 0; sheet < SheetCount; sheet++)
            {
                int startColumn = -1;
                int totalColumns = -1;
                int startRow = -1;
                int totalRows = -1;
                byte[] areaData = null;
                bool flag = false;
                // The host fills the four values; -1 in startColumn or startRow means that kind of
                // title is absent.
                Host.ExcelGetPrintTitles(sheet, ref startColumn, ref startRow, ref totalColumns, ref totalRows);
                short sheetIndex;
                // In the web product the index written into the tokens is the sheet's position in
                // sheets, and unlisted sheets are skipped. The non-web path never reads sheets, so
                // CreateDefaultPrintNames can pass null.
                if (((ISupportedProduct)Host).Product == SupportedProduct.SpreadWeb)
                {
                    sheetIndex = (short)sheets.IndexOf(sheet);
                    if (sheetIndex == -1) continue;
                }
                else
                {
                    sheetIndex = sheet;
                }
                // With both titles the formula is 26 bytes: a 3-byte lead-in whose value 0x17 (23)
                // equals the 11 + 11 + 1 bytes after it, two 11-byte area tokens and one closing
                // byte.
                if (startColumn != -1 && startRow != -1)
                {
                    flag = true;
                    areaData = new byte[26];
                    //Add Title Col Area
                    MemoryStream aStream = new MemoryStream(areaData);
                    BinaryWriter aWriter = new BinaryWriter(aStream);

                    aWriter.Write((byte)0x29);
                    aWriter.Write((short)0x00017);

                    aWriter.Write((byte)0x3B); aWriter.Write(sheetIndex);
                    // The first area holds startColumn and its last index, then 0 and 0x00FF;
                    // startColumn 2 with totalColumns 3 gives 2 and 4.
                    aWriter.Write((short)startColumn);
                    aWriter.Write((short)(startColumn + totalColumns - 1));
                    aWriter.Write((short)0x0);
                    aWriter.Write((short)0x00FF);

                    aWriter.Write((byte)0x3B); aWriter.Write(sheetIndex);
                    // The second area holds 0 and 0xFFFF, then startRow and its last index;
                    // startRow 0 with totalRows 2 gives 0 and 1.
                    aWriter.Write((short)0x0000);
                    aWriter.Write((ushort)0xffff);
                    aWriter.Write((short)startRow);
                    aWriter.Write((short)(startRow + totalRows - 1));

                    aWriter.Write((byte)0x10);
                }
                else if (startColumn != -1)
                {
                    flag = true;
                    areaData = new byte[11];

                    MemoryStream aStream = new MemoryStream(areaData);
                    BinaryWriter aWriter = new BinaryWriter(aStream);
                    
                    aWriter.Write((byte)0x3B);
                    aWriter.Write(sheetIndex);
                    aWriter.Write((short)startColumn);
                    aWriter.Write((short)(startColumn + totalColumns - 1));
                    aWriter.Write((short)0x0);
                    aWriter.Write((short)0x00FF);
                }
                else if (startRow != -1)
                {
                    flag = true;
                    areaData = new byte[11];

                    MemoryStream aStream = new MemoryStream(areaData);
                    BinaryWriter aWriter = new BinaryWriter(aStream);

                    aWriter.Write((byte)0x3B);
                    aWriter.Write(sheetIndex);
                    aWriter.Write((short)0x0000);
                    aWriter.Write((ushort)0xffff);
                    aWriter.Write((short)startRow);
                    aWriter.Write((short)(startRow + totalRows - 1));
                }

                // The NAME is built-in with the one-byte code 0x07; its itab comes from
                // MapSheetIndex(sheet) + 1, not from the sheet index inside the tokens.
                if (flag)
                {
                    Lbl t = new Lbl();
                    t.cce = (ushort)areaData.Length;
                    t.cch = 1;
                    t.chKey = 0;
                    t.fBuiltin = true;
                    t.fCalcExp = false;
                    t.fFunc = false;
                    t.fGrp = 0;
                    t.fHidden = false;
                    t.fOB = false;
                    t.fProc = false;
                    t.fPublished = false;
                    t.fWorkbookParam = false;
                    short sIndex;
                    sIndex = MapSheetIndex(sheet);
                    t.itab = (ushort)(sIndex + 1);
                    t.Name = new XLUnicodeStringNoCch();
                    t.Name.cch = 1;
                    t.Name.fHighByte = 0;
                    t.Name.rgb = new byte[] { 0x07 };
                    t.rgce = areaData;

                    titles.Add(t);
                }
            }
            return titles;
        }

        /// <summary>
        /// True when any inner list is non-empty; each element is cast to ArrayList, and a null or
        /// empty outer list gives false.
        /// </summary>
        private static bool HasExternNames(ArrayList localizedNames)
        {
            if (localizedNames != null && localizedNames.Count > 0)
            {
                for (int i = 0; i < localizedNames.Count; i++)
                {
                    if (((ArrayList)localizedNames[i]).Count > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the shared string table as an SST followed by CONTINUE records as needed, then an
        /// EXTSST record; nothing is written and stream is untouched when there are no strings.
        /// </summary>
        internal bool WriteSharedStringTable(ref MemoryStream stream)
        {
            if (SharedStringData != null && SharedStringData.Count > 0)
            {
                BiffRecordHeader recordBuffer = new BiffRecordHeader();

                ArrayList pageNames = new ArrayList();
                // max bounds each record's data. initLength counts the bytes already in the
                // current record and starts at 8 for the two Int32 counts.
                int max = 8224;
                int initLength = 8;
                byte[] b = null;

                int j;
                bool flag = false;
                int length = 0;

                // The total and the unique count are both written as the number of entries.
                int labelCount = SharedStringData.Count;

                MemoryStream recordBytes = new MemoryStream();
                recordBuffer.RecordType = BiffRec.SST;
                //Count
                BiffWriter2.WriteInt32To(labelCount, recordBytes);
                //Unique Strings
                BiffWriter2.WriteInt32To(labelCount, recordBytes);

                bool isFirstString = true;
                for (int i = 0; i < labelCount; i++)
                {
                    // Each entry is a complete string structure: its first two bytes are read as
                    // the character count, and the low bit of its third byte marks two-byte
                    // characters.
                    b = (byte[])(SharedStringData[i]);
                    j = 0;
                    flag = false;
                    length = b.Length;
                    while (j < length)
                    {
                        // When the rest of the string does not fit, as much as fits goes into the
                        // current record and the remainder continues in a CONTINUE record.
                        if (initLength + length - j > max)
                        {
                            bool needCont = true;
                            int space = max - initLength;
                            int readlen = length;

                            // With 3 or fewer bytes of space, none of the string is written; the
                            // record is closed and the string restarts in a CONTINUE that has no
                            // leading flag byte.
                            if (space > 3)
                            {
                                // new record
                                int lstr;
                                MemoryStream ss = new MemoryStream(b);
                                BinaryReader sr = new BinaryReader(ss);
                                lstr = sr.ReadInt16();
                                byte optionFlags = sr.ReadByte();
                                flag = (optionFlags & 0x01) == 1;
                                sr.Close();
                                needCont = true;

                                readlen = Math.Min(length - j, space);
                                //check if there is 2 byte left over;
                                if (flag)
                                {
                                    if (isFirstString && (readlen - 3) % 2 == 1)
                                    {
                                        readlen--;
                                    }
                                    else if (!isFirstString && readlen % 2 == 1)
                                    {
                                        readlen--;
                                    }
                                }
                                BiffWriter2.WriteBytesRangeTo(b, recordBytes, j, readlen);
                                j += readlen;
                                initLength += readlen;
                            }
                            else
                            {
                                needCont = false;
                            }
                            // Add block
                            recordBuffer.Length = (ushort)initLength;
                            pageNames.Add(recordBuffer);
                            pageNames.Add(recordBytes.ToArray());
                            recordBytes.Close();

                            // 2. continue block
                            recordBytes = new MemoryStream();
                            recordBuffer = new BiffRecordHeader();
                            recordBuffer.RecordType = BiffRec.CONTINUE;

                            // A continued string starts its CONTINUE with one byte repeating the
                            // two-byte flag, and that byte is counted in initLength.
                            if (needCont)
                            {
                                initLength = 1;
                                BiffWriter2.WriteByteTo((byte)((flag) ? 1 : 0), recordBytes);
                            }
                            else
                            {
                                initLength = 0;
                            }
                        }
                        else
                        {
                            // The rest fits, so it is appended to the current record and the loop
                            // moves to the next string.
                            int canRead = length - j;
                            BiffWriter2.WriteBytesRangeTo(b, recordBytes, j, canRead);
                            j += canRead;
                            initLength += canRead;
                        }
                        isFirstString = false;
                    }
                    // isFirstString is true only for a string's first chunk and is reset for each
                    // new string.
                    isFirstString = true;
                }
                // The last open record, SST or CONTINUE, is flushed after all strings.
                recordBuffer.Length = (ushort)initLength;
                initLength = 0;
                pageNames.Add(recordBuffer);
                pageNames.Add(recordBytes.ToArray());
                recordBytes.Close();

                // stream is replaced only here, after every record has been queued.
                stream = new MemoryStream();
                foreach (object o in pageNames)
                {
                    if (o is BiffRecordHeader)
                    {
                        BiffWriter2.WriteRecordTo((BiffRecordHeader)o, stream);
                    }
                    else if (o is byte[])
                    {
                        BiffWriter2.WriteBytesTo((byte[])o, stream);
                    }
                }
                //EXTSST
                byte[] extr = new byte[1024];
                recordBuffer = new BiffRecordHeader();
                recordBuffer.RecordType = BiffRec.EXTSST;
                recordBuffer.Length = 2 + 1024;
                BiffWriter2.WriteRecordTo(recordBuffer, stream);
                BiffWriter2.WriteInt16To(1, stream);
                BiffWriter2.WriteBytesTo(extr, stream);
            }
            return true;
        }
    }
}
