/*
 * Formats table structured references as text and parses them back, and declares the token, marker
 * and axis-reference types that the formula parser uses. On output, AppendReference builds a
 * StructuredReferenceSpec from a TableReferenceExpression, FormatTableSpecifier turns its keyword
 * and column range into bracketed text, and EscapeColumnNameCore puts an apostrophe before special
 * characters. On input, TableReferenceParser moves through the owning formatter's text and
 * position. It saves and restores that position to backtrack between alternatives, and ReadChar
 * undoes the same apostrophe escape. TokenList and NodeStack hold tokens with a cursor and a
 * stack, and MarkerSlots keeps at most one marker of each kind.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Text;
using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread.Model
{
    public partial class Parser
    {
        internal partial class TableReferenceFormatter
        {
            /// <summary>
            /// Writes the table reference to sb, and writes nothing when the expression's TableData
            /// is not an ITableRange. The specifier comes from FormatTableSpecifier and is wrapped
            /// in brackets. The table name goes in front unless the formatter's current Table is
            /// this same table and the reference names one column with no keyword or with ThisRow.
            /// For example, column Amount of table Sales gives [Amount] inside Sales itself and
            /// Sales[Amount] elsewhere, with the name as AppendQuotedName writes it.
            /// </summary>
            public void AppendReference(
                TableReferenceExpression tableRef,
                StringBuilder sb)
            {
                bool useSpaces;
                ITableRange table = tableRef.TableData as ITableRange;
                if (table == null)
                    return;
                StringBuilder tableRefBuilder = new StringBuilder();
                string stringName = table.Name;
                Parser.AppendQuotedName(stringName, tableRefBuilder);

                // The expression's space flags map onto the spec: HasSpaceAfterFirstKeyword
                // becomes HasSpaceAfterKeyword and HasSpaceBefore becomes HasTrailingSpace. No
                // second keyword is passed, so the keyword is kept as it stands.
                StructuredReferenceSpec structRef = new StructuredReferenceSpec(
                    tableRef.Keyword,
                    null,
                    tableRef.HasSpaceAfterFirstKeyword,
                    tableRef.HasSpaceBefore,
                    tableRef.FirstColumnIndex,
                    tableRef.LastColumnIndex);

                string strRef = Bracket(
                    FormatTableSpecifier(out useSpaces, structRef, table));
                // In Excel mode a reference to the whole table still needs a bracket pair, so an
                // empty specifier becomes [].
                if (excelMode && string.IsNullOrEmpty(strRef))
                    strRef = "[]";
                // Any one of these conditions forces the table name: no current table or a
                // different one, no column at all, a keyword other than None or ThisRow, or a
                // range that spans more than one column.
                if (Table == null || Table != table
                    || (tableRef.FirstColumnIndex == -1 && tableRef.LastColumnIndex == -1)
                    || (tableRef.Keyword != StructuredTableReferenceKeywordType.None && tableRef.Keyword != StructuredTableReferenceKeywordType.ThisRow)
                    || tableRef.FirstColumnIndex != tableRef.LastColumnIndex)
                {
                    // The builder holds only the table name, so the name is placed before the
                    // bracketed specifier, as in Sales[Amount].
                    strRef = tableRefBuilder.ToString() + strRef;
                }
                sb.Append(strRef);
            }

            /// <summary>
            /// Wraps s in square brackets. An empty string stays empty, so callers can bracket
            /// optional parts without producing a bare [].
            /// </summary>
            static string Bracket(string s)
            {
                if (s == string.Empty)
                    return string.Empty;
                return "[" + s + "]";
            }

            /// <summary>
            /// Escapes the special characters of a column name.
            /// </summary>
            public static string EscapeColumnNameOnly(string tableSt, bool omitSpaces)
            {
                // The flag from EscapeColumnNameCore is dropped here; callers that need it call
                // the core method directly.
                bool containsDoubleApostraphes = false;
                return EscapeColumnNameCore(tableSt, omitSpaces, out containsDoubleApostraphes);
            }

            /// <summary>
            /// Escapes the special characters of a column name and reports whether
            /// the name holds characters other than letters and digits.
            /// </summary>
            public static string EscapeColumnNameCore(string tableSt, bool omitSpaces, out bool containsDoubleApostraphes)
            {
                // The flag starts false, so a null name returns null with the flag cleared.
                containsDoubleApostraphes = false;
                if (tableSt == null)
                    return null;

				// Until the first special character, nothing is copied, so a name without special
				// characters comes back as the same string, apart from the Excel-mode step at the
				// end.
				for (int i = 0; i < tableSt.Length; i++)
				{
					char ch = tableSt[i];
					if (IsSpecialChar(ch, omitSpaces))
					{
						containsDoubleApostraphes = true;
						// From the first special character on, every special character gets an
						// apostrophe in front, and ReadChar reads an apostrophe as taking the next
						// character literally. For instance, if '#' counts as special, ab#c#d
						// becomes ab'#c'#d.
						StringBuilder sb = new StringBuilder(tableSt.Substring(0, i));
						sb.Append('\'');
						sb.Append(ch);
						for (int j = i + 1; j < tableSt.Length; j++)
						{
							ch = tableSt[j];
							if (IsSpecialChar(ch, omitSpaces))
							{
								sb.Append('\'');
							}
							sb.Append(ch);
						}
						// Returning here skips the EscapeXmlCharWithTab step, which runs only for
						// names that have no special character.
						return sb.ToString();
					}
					else
					{
						// A character that is neither special nor a letter or digit sets the flag
						// but is left unescaped. FormatTableSpecifier uses the flag to keep
						// brackets around a lone ThisRow column name.
						if (!char.IsLetterOrDigit(ch))
						{
							containsDoubleApostraphes = true;
						}
					}
				}
                // The name is passed through EscapeXmlCharWithTab only in Excel mode, and only
                // when no special character was found.
                if (omitSpaces)
                    tableSt = FarPoint.Excel.ExcelXMLHelpers.EscapeXmlCharWithTab(tableSt);
                return tableSt;
            }

            /// <summary>
            /// Returns the list separator that matches the given decimal separator.
            /// </summary>
            static internal char SelectListSeparator(string localizedDecimal)
            {
                // A comma decimal separator would clash with a comma list separator, so cultures
                // that write 1,5 get ';' between items and all other cultures get ','.
                if (localizedDecimal == ",")
                    return ';';
                return ',';
            }

            /// <summary>
            /// Builds the text that goes inside the outer brackets of a structured reference, or a
            /// bare column name that AppendReference can bracket on its own. Column indexes in
            /// structRef are relative to the table. They are shifted by table.FirstColumnIndex and
            /// shifted back before GetColumnName, so the value passed is the relative index or -1.
            /// useSpaces is always set true.
            /// </summary>
            string FormatTableSpecifier(out bool useSpaces, StructuredReferenceSpec structRef, ITableRange table)
            {
                // A negative index means no column and is kept as -1; otherwise the sheet column
                // is computed. For example, relative 2 in a table that starts at column 5 gives 7.
                int firstColumn = structRef.FirstColumnIndex > -1 ? table.FirstColumnIndex + structRef.FirstColumnIndex : -1;
                int lastColumn = structRef.LastColumnIndex > -1 ? table.FirstColumnIndex + structRef.LastColumnIndex : -1;
                useSpaces = true;

                // With no column at all, the result is just the keyword text, unbracketed and
                // without spacing, or an empty string for None. DataAndTotals and DataAndHeaders
                // still go on to the full build below even when they have no columns.
                if (structRef == null ||
                     (firstColumn == -1 &&
                      structRef.Keyword != StructuredTableReferenceKeywordType.DataAndTotals &&
                      structRef.Keyword != StructuredTableReferenceKeywordType.DataAndHeaders &&
                      lastColumn == -1))
                {
                    if (structRef != null && structRef.Keyword != StructuredTableReferenceKeywordType.None)
                    {
                        return KeywordText(structRef.Keyword, false, excelMode, argumentSeparator.ToString());
                    }
                    return String.Empty;
                }
                if (firstColumn != -1)
                    firstColumn -= table.FirstColumnIndex;
                if (lastColumn != -1)
                    lastColumn -= table.FirstColumnIndex;
                // The code below treats a null name as absent: a null first name writes no column
                // part, and a null last name means a single column.
                string firstColName = table.GetColumnName(firstColumn);
                string lastColumnName = table.GetColumnName(lastColumn);
                bool escaped = false;
                // Both names get the apostrophe escape, and Excel mode also selects the space
                // handling. Only the first name's flag is kept; it decides whether a lone ThisRow
                // column needs brackets.
                string colNameEscaped = EscapeColumnNameCore(firstColName, excelMode, out escaped);
                string lastColNameEscaped = EscapeColumnNameOnly(lastColumnName, excelMode);
                // The shortest form, a bare escaped name, is returned only for a keyword-free
                // single column whose name neither starts nor ends with a space. AppendReference
                // then adds one bracket pair and gives [Amount]. A name with a leading space
                // instead takes the full build and ends up as [[ Amt]].
                if (colNameEscaped != null &&
                    !colNameEscaped.StartsWith(" ") &&
                    !colNameEscaped.EndsWith(" "))
                {
                    if ((lastColNameEscaped == null) || (lastColNameEscaped == colNameEscaped))
                    {
                        if (structRef.Keyword == StructuredTableReferenceKeywordType.None)
                            return colNameEscaped;
                    }
                }
                // The separator follows the decimal separator. Excel mode uses the invariant
                // culture, whose '.' gives ','. Other modes follow the formatter's culture, so a
                // culture with a comma decimal gives ';'.
                char argSeperator = SelectListSeparator(excelMode ?
                    CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator :
                    culture.NumberFormat.NumberDecimalSeparator);
                string tableRefText = string.Empty;
                // HasTrailingSpace adds one space here at the start and one more at the end below.
                if (structRef.HasTrailingSpace)
                    tableRefText += " ";
                if (structRef.Keyword != StructuredTableReferenceKeywordType.None)
                {
                    string keywordString = KeywordText(structRef.Keyword, structRef.HasSpaceAfterKeyword, excelMode, argSeperator.ToString());
                    // DataAndHeaders and DataAndTotals are left exactly as KeywordText returns
                    // them, and outside Excel mode so is ThisRow. Every other keyword is wrapped
                    // in its own brackets.
                    if (structRef.Keyword != StructuredTableReferenceKeywordType.DataAndHeaders &&
                        structRef.Keyword != StructuredTableReferenceKeywordType.DataAndTotals)
                    {
                        if (excelMode || (structRef.Keyword != StructuredTableReferenceKeywordType.ThisRow))
                            keywordString = Bracket(keywordString);
                    }
                    tableRefText += keywordString;
                }
                if (colNameEscaped != null)
                {
                    // After a keyword, the column part follows the separator, except that a
                    // non-Excel ThisRow keyword is joined directly to the column.
                    // HasSpaceAfterKeyword adds one space after that point.
                    if (structRef.Keyword != StructuredTableReferenceKeywordType.None)
                    {
                        if (excelMode || (structRef.Keyword != StructuredTableReferenceKeywordType.ThisRow))
                            tableRefText += argSeperator;
                        if (structRef.HasSpaceAfterKeyword)
                            tableRefText += " ";
                    }
                    // Two different names form a range written as [first]:[last]. A single name is
                    // bracketed unless it is a non-Excel ThisRow column whose name has only
                    // letters and digits; that name is written bare after the keyword.
                    if ((lastColNameEscaped != null) && (lastColNameEscaped != colNameEscaped))
                    {
                        tableRefText += Bracket(colNameEscaped) + ":" + Bracket(lastColNameEscaped);
                    }
                    else if (escaped || excelMode || (structRef.Keyword != StructuredTableReferenceKeywordType.ThisRow))
                    {
                        tableRefText += Bracket(colNameEscaped);
                    }
                    else
                    {
                        tableRefText += colNameEscaped;
                    }
                }
                if (structRef.HasTrailingSpace)
                    tableRefText += " ";
                return tableRefText;
            }

            /// <summary>
            /// Localized keyword texts, read once when the type is first used. ParseKeyword
            /// compares them as they are, except the ThisRow text, which it prefixes with '#'.
            /// </summary>
            private static string KeywordAll = global::SpreadResources.ResourceStrings2.GetString("TableKeyWord_All");
            private static string KeywordData = global::SpreadResources.ResourceStrings2.GetString("TableKeyWord_Data");
            private static string KeywordHeaders = global::SpreadResources.ResourceStrings2.GetString("TableKeyWord_Headers");
            private static string KeywordTotals = global::SpreadResources.ResourceStrings2.GetString("TableKeyWord_Totals");
            private static string KeywordThisRow = global::SpreadResources.ResourceStrings2.GetString("TableKeyWord_ThisRow");

            /// <summary>
            /// Reads a structured reference from the owning formatter's text, starting at its
            /// current position and using the formatter's ConsumeChar, PeekChar, MatchKeyword and
            /// position methods. Every helper that fails puts the position back where it started,
            /// so callers can try one form after another. TryParseReference must run first, because
            /// it stores the table that the column lookups use.
            /// </summary>
            private class TableReferenceParser
            {
                /// <summary>
                /// The position moved here belongs to the formatter, so it stays where the parse
                /// stopped after this parser returns.
                /// </summary>
                TableReferenceFormatter Owner;
                bool useEnglishKeywords;
                ITableRange table;
                public TableReferenceParser(TableReferenceFormatter owner, bool useEnglishKeywords)
                {
                    this.useEnglishKeywords = useEnglishKeywords;
                    Owner = owner;
                }

                /// <summary>
                /// Tries three forms in order, and each must use up the rest of the text: an empty
                /// bracket pair such as [ ] for the whole table, a bracket holding a spec of
                /// keywords and columns, and a single keyword in brackets such as [#All]. On every
                /// failure the position returns to where it was on entry. refExp is assigned in the
                /// finally block and is null whenever false is returned.
                /// </summary>
                public bool TryParseReference(
                    ITableRange engineTable,
                    bool useInvariantCulture,
                    out TableReferenceExpression refExp)
                {
                    // Stored for ParseSpec and ParseColumnIndex, which look column names up in
                    // this table.
                    table = engineTable;
                    bool success = false;
                    TableReferenceExpression result = null;
                    // The entry position is saved so that each failed form can be undone before
                    // the next one is tried.
                    int pos = Owner.GetPosition();
                    try
                    {
                        // Spaces after the opening bracket and before the closing one are allowed
                        // in this form, but their flags are not kept.
                        if (ParseLeadingBracket(out success))
                        {
                            if (ParseClosingBracket(out success))
                            {
                                if (Owner.IsAtEnd())
                                {
                                    result = new TableReferenceExpression(engineTable);

                                    return true;
                                }
                            }
                            Owner.SetPosition(pos);
                        }

                        // The spec is parsed after this outer bracket.
                        if (Owner.ConsumeChar('['))
                        {
                            bool hasSpaceBeforeKw;
                            StructuredReferenceSpec columnRange = this.ParseSpec();
                            if (columnRange != null && ParseClosingBracket(out hasSpaceBeforeKw))
                            {
                                if (Owner.IsAtEnd())
                                {
                                    if (hasSpaceBeforeKw)
                                    {
                                        // Spaces before the final ']' set the trailing space flag
                                        // even when the spec had none of its own.
                                        columnRange.HasTrailingSpace = true;
                                    }
                                    result = new TableReferenceExpression(engineTable, columnRange.Keyword, columnRange.HasSpaceAfterKeyword, columnRange.HasTrailingSpace, columnRange.FirstColumnIndex, columnRange.LastColumnIndex);
                                    return true;
                                }
                            }
                            Owner.SetPosition(pos);
                        }
                        // ParseKeyword consumes its own brackets, so this form is the keyword
                        // alone, such as [#Totals], or [@] outside Excel mode.
                        StructuredTableReferenceKeywordType? keyword = ParseKeyword();
                        if (keyword != null)
                        {
                            if (Owner.IsAtEnd())
                            {
                                result = new TableReferenceExpression(engineTable, keyword.Value);
                                return true;
                            }
                        }
                        Owner.SetPosition(pos);
                        success = false;
                    }
                    finally
                    {
                        refExp = result;
                    }
                    return success;
                }

                /// <summary>
                /// Skips spaces and then requires ']'. If the bracket is missing, the spaces are
                /// given back as well. hasSpace tells whether any space came before the bracket.
                /// </summary>
                private bool ParseClosingBracket(out bool hasSpace)
                {
                    hasSpace = false;
                    int pos = Owner.GetPosition();
                    while (Owner.ConsumeChar(' '))
                        hasSpace = true;
                    if (Owner.ConsumeChar(']'))
                        return true;
                    Owner.SetPosition(pos);
                    return false;
                }

                /// <summary>
                /// Parses the contents of the outer brackets. When no form fits, it returns null
                /// with the position restored. The forms are tried in this order: @ followed by a
                /// column or range outside Excel mode, which gives ThisRow; one keyword or a
                /// keyword pair, optionally followed by the separator and columns; the whole
                /// remaining text as one column name up to a final ']'; and a column or range read
                /// without an outer keyword.
                /// </summary>
                private StructuredReferenceSpec ParseSpec()
                {
                    bool hasSpaceAfterStructRefKeyword = false;
                    StructuredTableReferenceKeywordType? firstKeyword;
                    StructuredTableReferenceKeywordType? secondKeyword;
                    bool hasSpaceEqualKeyword;
                    int left = -1;
                    int right = -1;
                    int saveBeginPos = Owner.GetPosition();
                    bool firstHasSpace = false;
                    bool secondHasSpace = false;
                    bool specialSpaceHandling = false;
                    bool lastHasSpace = false;
                    // Spaces straight after the outer bracket feed the trailing space flag of
                    // every spec built below.
                    while (Owner.ConsumeChar(' '))
                        hasSpaceAfterStructRefKeyword = true;
                    // Outside Excel mode, @ starts a ThisRow reference such as @Amount. It must
                    // name at least one column, or the whole spec fails.
                    if (!Owner.excelMode && Owner.ConsumeChar('@'))
                    {
                        while (Owner.ConsumeChar(' '))
                            hasSpaceAfterStructRefKeyword = true;
                        // These out arguments line up with ParseColumnRange's parameters by
                        // position, not by name. firstHasSpace receives whether a ':' range was
                        // read, secondHasSpace whether spaces followed the last column read,
                        // lastHasSpace whether the first column was bracketed, and
                        // specialSpaceHandling whether the second was.
                        if (ParseColumnRange(true, out left, out right, out firstHasSpace, out secondHasSpace, out lastHasSpace, out specialSpaceHandling) && left != -1)
                        {
                            return new StructuredReferenceSpec(
                                StructuredTableReferenceKeywordType.ThisRow,
                                false,
                                secondHasSpace || hasSpaceAfterStructRefKeyword,
                                left,
                                right);
                        }
                        Owner.SetPosition(saveBeginPos);
                        return null;
                    }
                    // A keyword with no separator after it makes a keyword-only spec. Once the
                    // separator has been read, a column part must follow, or the whole spec fails.
                    if (ParseKeywordPair(out firstKeyword, out secondKeyword, out hasSpaceEqualKeyword))
                    {
                        bool hasSpaceBefore;
                        if (!this.ParseColumnSeparator(out hasSpaceBefore))
                        {
                            return new StructuredReferenceSpec(firstKeyword.Value, secondKeyword, hasSpaceEqualKeyword, hasSpaceAfterStructRefKeyword, -1, -1);
                        }

                        if (ParseColumnRange(true, out left, out right, out firstHasSpace, out secondHasSpace, out lastHasSpace, out specialSpaceHandling))
                        {
                            // Spaces after the separator count as a space after the keyword.
                            hasSpaceEqualKeyword |= hasSpaceBefore;
                            return new StructuredReferenceSpec(firstKeyword.Value, secondKeyword, hasSpaceEqualKeyword, secondHasSpace || hasSpaceAfterStructRefKeyword, left, right);
                        }
                        Owner.SetPosition(saveBeginPos);
                        return null;
                    }
                    // ParseKeywordPair has restored the position, so saveEndPos is just past the
                    // leading spaces. The exact-name attempt starts back before those spaces, so a
                    // column whose name begins with spaces can still match.
                    int saveEndPos = Owner.GetPosition();
                    Owner.SetPosition(saveBeginPos);
                    bool isColumn;
                    bool csPattern;
                    // The strict read keeps spaces and ':' in the name and stops only at a special
                    // or refused character or at the end, so a column named A:B is found whole.
                    // The match counts only when a ']' follows and the text ends there. The
                    // position is then put back before that ']' so that TryParseReference consumes
                    // it.
                    string columnName = ParseColumnName(true, out isColumn, out csPattern);
                    int saveColPos = Owner.GetPosition();
                    int matchPos = table.GetColumnIndex(columnName);
                    if (matchPos != -1)
                    {
                        if (Owner.ConsumeChar(']'))
                        {
                            if (Owner.IsAtEnd())
                            {
                                Owner.SetPosition(saveColPos);
                                return new StructuredReferenceSpec(
                                    StructuredTableReferenceKeywordType.None,
                                    false,
                                    hasSpaceAfterStructRefKeyword,
                                    matchPos,
                                    matchPos);
                            }
                        }
                    }
                    // Otherwise a column or range is read starting after the leading spaces. When
                    // the spec began with spaces, the result is accepted only if at least one of
                    // its columns was bracketed.
                    Owner.SetPosition(saveEndPos);
                    if (ParseColumnRange(false, out left, out right, out firstHasSpace, out secondHasSpace, out lastHasSpace, out specialSpaceHandling) && (!hasSpaceAfterStructRefKeyword || lastHasSpace || specialSpaceHandling))
                    {
                        return new StructuredReferenceSpec(
                            StructuredTableReferenceKeywordType.None,
                            false,
                            hasSpaceAfterStructRefKeyword || secondHasSpace,
                            left,
                            right);
                    }
                    Owner.SetPosition(saveBeginPos);
                    return null;
                }

                /// <summary>
                /// Returns false only when no keyword is found. After Headers, Data or Totals, it
                /// looks past the separator for a second keyword. Headers with Data and Data with
                /// Totals, in either order, are kept as a pair, with the position after the second
                /// keyword. In any other case the position goes back before the separator, so
                /// ParseSpec can read it again ahead of the columns.
                /// </summary>
                private bool ParseKeywordPair(
                 out StructuredTableReferenceKeywordType? keyword1,
                 out StructuredTableReferenceKeywordType? keyword2,
                 out bool hasSpace)
                {
                    keyword2 = null;
                    hasSpace = false;
                    keyword1 = ParseKeyword();
                    if (keyword1 == null)
                        return false;
                    if (keyword1.Value == StructuredTableReferenceKeywordType.Headers ||
                        keyword1.Value == StructuredTableReferenceKeywordType.Data ||
                        keyword1.Value == StructuredTableReferenceKeywordType.Totals)
                    {
                        int pos = Owner.GetPosition();
                        if (!this.ParseColumnSeparator(out hasSpace))
                            return true;
                        keyword2 = this.ParseKeyword();
                        if (keyword2 != null)
                        {
                            if (keyword1.Value == StructuredTableReferenceKeywordType.Headers &&
                                keyword2.Value == StructuredTableReferenceKeywordType.Data ||
                                keyword2.Value == StructuredTableReferenceKeywordType.Headers &&
                                keyword1.Value == StructuredTableReferenceKeywordType.Data)
                            {
                                // To handle [#Data],[#Headers]
                                return true;
                            }
                            else
                            if (keyword1.Value == StructuredTableReferenceKeywordType.Data &&
                                keyword2.Value == StructuredTableReferenceKeywordType.Totals ||
                                keyword2.Value == StructuredTableReferenceKeywordType.Data &&
                                keyword1.Value == StructuredTableReferenceKeywordType.Totals)
                            {
                                // To handle [#Data],[#Totals]
                                return true;
                            }
                            // An unpaired second keyword is reported as All. The
                            // StructuredReferenceSpec constructor keeps the first keyword for any
                            // pair it does not merge, so the result equals a single keyword.
                            // hasSpace can still be true from the separator that was given back.
                            keyword2 = StructuredTableReferenceKeywordType.All;
                        }
                        Owner.SetPosition(pos);
                    }
                    return true;
                }

                /// <summary>
                /// Spaces before the separator are skipped without being recorded, and spaces after
                /// it set hasSpace. With no separator, every skipped space is given back.
                /// </summary>
                private bool ParseColumnSeparator(out bool hasSpace)
                {
                    hasSpace = false;
                    int pos = Owner.GetPosition();
                    // The empty do-while body just consumes spaces one at a time until ConsumeChar
                    // fails.
                    do
                        ;
                    while (Owner.ConsumeChar(' '));
                    if (Owner.ConsumeChar(Owner.argumentSeparator))
                    {
                        while (Owner.ConsumeChar(' '))
                            hasSpace = true;
                        return true;
                    }
                    Owner.SetPosition(pos);
                    return false;
                }

                /// <summary>
                /// Reads one bracketed keyword such as [#Headers], or [@] for ThisRow outside Excel
                /// mode. Otherwise it returns null with the position restored. The keywords are
                /// tried in the order All, Data, Headers, Totals, ThisRow.
                /// </summary>
                StructuredTableReferenceKeywordType? ParseKeyword()
                {
                    int saveBeginPos = Owner.GetPosition();
                    if (!Owner.ConsumeChar('['))
                        return null;
                    if (!Owner.excelMode && Owner.ConsumeChar('@'))
                    {
                        if (Owner.ConsumeChar(']'))
                            return StructuredTableReferenceKeywordType.ThisRow;
                    }
                    else if (Owner.PeekChar('#'))
                    {
                        StructuredTableReferenceKeywordType? key;
                        // When useEnglishKeywords is set, the fixed English texts are matched;
                        // otherwise the localized resource texts are used.
                        if (useEnglishKeywords ? Owner.MatchKeyword("#All") : Owner.MatchKeyword(KeywordAll))
                            key = StructuredTableReferenceKeywordType.All;
                        else if (useEnglishKeywords ? Owner.MatchKeyword("#Data") : Owner.MatchKeyword(KeywordData))
                            key = StructuredTableReferenceKeywordType.Data;
                        else if (useEnglishKeywords ? Owner.MatchKeyword("#Headers") : Owner.MatchKeyword(KeywordHeaders))
                            key = StructuredTableReferenceKeywordType.Headers;
                        else if (useEnglishKeywords ? Owner.MatchKeyword("#Totals") : Owner.MatchKeyword(KeywordTotals))
                            key = StructuredTableReferenceKeywordType.Totals;
                        else if (useEnglishKeywords ? Owner.MatchKeyword("#This Row") : Owner.MatchKeyword("#" + KeywordThisRow))
                            key = StructuredTableReferenceKeywordType.ThisRow;
                        else
                            key = null;
                        // A recognized keyword must be followed immediately by ']'. Anything else,
                        // a space included, makes the whole keyword fail and restores the
                        // position.
                        if (key != null && Owner.ConsumeChar(']'))
                        {
                            return key;
                        }
                    }
                    Owner.SetPosition(saveBeginPos);
                    return null;
                }

                /// <summary>
                /// Reads one column, or two joined by ':', and returns their table-relative
                /// indexes; a single column gives the same index twice. ParseSpec passes left as
                /// true after @ or a keyword and false otherwise. With left set, an unbracketed
                /// single name may hold only letters, digits and spaces. For a range, left alone is
                /// enough; without it, at least one of the two columns must be bracketed. On
                /// failure both bracket flags are cleared and the position is restored, but
                /// matchColPos can still hold the first index found.
                /// </summary>
                bool ParseColumnRange(
                    bool left,
                    out int matchColPos,
                    out int matchColPos2,
                    out bool isFirstOne,
                    out bool isSecondOne,
                    out bool firstHasSpace,
                    out bool lastHasSpace)
                {
                    isFirstOne = false;
                    isSecondOne = false;
                    bool firstHasSpaceAfterPrec = false;
                    bool secondHasSpaceAfterPrec = false;
                    firstHasSpace = false;
                    lastHasSpace = false;
                    int beginPos = Owner.GetPosition();
                    matchColPos2 = -1;
                    matchColPos = ParseColumnIndex(
                        out firstHasSpace,
                        out firstHasSpaceAfterPrec,
                        out secondHasSpaceAfterPrec);
                    if (matchColPos != -1)
                    {
                        // No ':' after the first column means a single column.
                        if (!Owner.ConsumeChar(':'))
                        {
                            if (!left || firstHasSpace || !secondHasSpaceAfterPrec)
                            {
                                isSecondOne = firstHasSpaceAfterPrec;
                                matchColPos2 = matchColPos;
                                return true;
                            }
                        }
                        else if ((!firstHasSpaceAfterPrec || !secondHasSpaceAfterPrec) || firstHasSpace)
                        {
                            // A range is tried unless the first name was unbracketed and had both
                            // trailing spaces and a character other than a letter or digit. The
                            // second name must then be bracketed or hold only letters, digits and
                            // spaces.
                            bool isHasSpaceBeforeOfLast = false;
                            bool hasSpaceAfterFollowing = false;
                            matchColPos2 = ParseColumnIndex(
                                out lastHasSpace,
                                out isHasSpaceBeforeOfLast,
                                out hasSpaceAfterFollowing);
                            if (matchColPos2 != -1 && (!hasSpaceAfterFollowing || lastHasSpace))
                            {
                                if (left || firstHasSpace || lastHasSpace)
                                {
                                    isSecondOne = isHasSpaceBeforeOfLast;
                                    isFirstOne = true;
                                    return true;
                                }
                                // A range that fails the bracket rule is dropped: the second index
                                // is cleared and the method falls through to failure.
                                matchColPos2 = -1;
                            }
                        }
                    }
                    firstHasSpace = false;
                    lastHasSpace = false;
                    Owner.SetPosition(beginPos);
                    return false;
                }

                /// <summary>
                /// Looks a column up by a name read without brackets first, then by a name in
                /// brackets, and returns its table index or -1. hasSpace is true only for the
                /// bracketed form. hasPrecSpace tells whether spaces followed the name; for the
                /// bracketed form these are spaces after ']', which are consumed. For example, with
                /// a column named Unit Price, the text Unit Price followed by spaces gives its
                /// index with hasPrecSpace true and hasSpace false.
                /// </summary>
                int ParseColumnIndex(
                    out bool hasSpace,
                    out bool hasPrecSpace,
                    out bool hasFollowSpace)
                {
                    hasSpace = false;
                    string colName = ParseColumnName(false, out hasPrecSpace, out hasFollowSpace);
                    int matchPos = -1;
                    if (colName != null)
                    {
                        if ((matchPos = table.GetColumnIndex(colName)) != -1)
                        {
                            return matchPos;
                        }
                    }

                    hasPrecSpace = false;
                    int beginPos = Owner.GetPosition();
                    if (Owner.ConsumeChar('['))
                    {
                        // Inside brackets the name is read strictly, so spaces and ':' belong to
                        // it.
                        colName = ParseColumnName(true, out hasPrecSpace, out hasFollowSpace);
                        if (colName != null && Owner.ConsumeChar(']'))
                        {
                            if ((matchPos = table.GetColumnIndex(colName)) != -1)
                            {
                                hasSpace = true;
                                while (Owner.ConsumeChar(' '))
                                    hasPrecSpace = true;
                                return matchPos;
                            }
                        }
                        Owner.SetPosition(beginPos);
                    }
                    hasFollowSpace = false;
                    return -1;
                }


                /// <summary>
                /// Collects characters while ReadChar accepts them, and returns null with the
                /// position restored when none were read. The strict form keeps every character.
                /// The other form stops at ':' and holds spaces back until a later non-space
                /// character arrives. Leading and inner spaces therefore stay in the name, while
                /// trailing spaces are consumed, dropped and reported through hasSpaceBefore. For
                /// instance, Unit Price followed by two spaces yields Unit Price with
                /// hasSpaceBefore true.
                /// </summary>
                string ParseColumnName(bool strict, out bool hasSpaceBefore, out bool hasSpaceAfter)
                {
                    char ch;
                    int pos = Owner.GetPosition();
                    hasSpaceBefore = false;
                    hasSpaceAfter = false;
                    StringBuilder colName = new StringBuilder();
                    if (strict)
                    {
                        while (ReadChar(strict, out ch))
                        {
                            // We need to check if there is a unexpected char in the column name.
                            if (ch != ' ' || !Char.IsLetterOrDigit(ch))
                            {
                                hasSpaceAfter = true;
                            }
                            colName.Append(ch);
                        }
                    }
                    else
                    {
                        int strSize = 0;
                        while (ReadChar(strict, out ch))
                        {
                            if (ch != ' ')
                            {
                                // Spaces held back so far are written out only now that a
                                // non-space character follows them.
                                if (strSize > 0)
                                {
                                    for (int i = 0; i < strSize; i++)
                                    {
                                        colName.Append(" ");
                                    }
                                    strSize = 0;
                                }
                                // We need to check if there is a unexpected char in the column name.
                                if (!Char.IsLetterOrDigit(ch))
                                {
                                    // In the non-strict form, hasSpaceAfter marks a character that
                                    // is neither a space nor a letter or digit, such as the dash
                                    // in Q1-Sales.
                                    hasSpaceAfter = true;
                                }
                                colName.Append(ch);
                            }
                            else
                            {
                                strSize++;
                            }
                        }

                        if (strSize > 0 && colName.Length > 0)
                        {
                            hasSpaceBefore = true;
                        }
                    }

                    if (colName.Length > 0)
                        return colName.ToString();

                    // back off
                    Owner.SetPosition(pos);
                    return null;
                }

                /// <summary>
                /// Reads one name character at the formatter's position and moves past it, or
                /// returns false and leaves the position unchanged. A special character, or ':' in
                /// non-strict mode, ends the name unless an apostrophe escapes it.
                /// </summary>
                bool ReadChar(bool strict, out char ch)
                {
                    ch = '\0';
                    if (Owner.position >= Owner.text.Length)
                        return false;
                    // An apostrophe escapes the next character, which is taken as is even when
                    // special. An apostrophe that is the last character of the text is not an escape.
                    if (Owner.position < (Owner.text.Length - 1) && Owner.ConsumeChar('\''))
                    {
                        ch = Owner.text[Owner.position];
                        Owner.position++;
                        return true;
                    }
                    char ch2 = Owner.text[Owner.position];
                    if (!TableReferenceFormatter.IsSpecialChar(ch2, Owner.excelMode))
                    {
                        if (!strict && ch2 == ':')
                        {
                            return false;
                        }
                        int v = ch2;
                        // Only tab, line feed, carriage return, 32 to 55295 and 57344 to 65533 are
                        // accepted. A char never exceeds 65535, so the last range never matches,
                        // and the UTF-16 surrogate halves between the first two ranges are
                        // refused.
                        if (v == 9 || v == 10 || v == 13 || (v >= 32 && v <= 55295) || (v >= 57344 && v <= 65533) || (v >= 65536 && v <= 1114111))
                        {
                            Owner.position++;
                            ch = ch2;
                            return true;
                        }
                    }
                    return false;
                }

                /// <summary>
                /// Consumes '[' and any spaces after it, and reports whether there were spaces;
                /// without '[' nothing is consumed.
                /// </summary>
                bool ParseLeadingBracket(
                    out bool hasSpaceBeforeKw)
                {
                    hasSpaceBeforeKw = false;
                    if (!Owner.ConsumeChar('['))
                        return false;
                    while (Owner.ConsumeChar(' '))
                        hasSpaceBeforeKw = true;
                    return true;
                }
            }

            /// <summary>
            /// Holds a structured reference that was parsed or is about to be formatted: a keyword,
            /// two space flags and a table-relative column range in which -1 means no column.
            /// </summary>
            internal class StructuredReferenceSpec
            {
                bool spaceAfterKeyword;
                bool trailingSpace;
                int firstColumn = -1;
                int lastColumn = -1;
                public StructuredReferenceSpec()
                { }

                /// <summary>
                /// The indexes are swapped when given in reverse, so a range from column 5 to 2 is
                /// stored as 2 to 5.
                /// </summary>
                public StructuredReferenceSpec(int firstColIndex, int lastColIndex)
                {
                    if (firstColIndex > lastColIndex)
                    {
                        int temp = firstColIndex;
                        firstColIndex = lastColIndex;
                        lastColIndex = temp;
                    }
                    firstColumn = firstColIndex;
                    lastColumn = lastColIndex;
                }
                public StructuredReferenceSpec(StructuredTableReferenceKeywordType firstKeyword, bool hasSpace, StructuredTableReferenceKeywordType? secondKeyword) :
                    this(firstKeyword, secondKeyword, hasSpace, false, -1, -1)
                {
                }

                public StructuredReferenceSpec(StructuredTableReferenceKeywordType firstKeyword,
                    bool hasSpace,
                    bool hasSpaceAfter,
                    int firstColIndex,
                    int lastColIndex) :
                    this(firstKeyword,
                        null,
                        hasSpace, hasSpaceAfter,
                        firstColIndex,
                        lastColIndex)
                {
                }

                /// <summary>
                /// Two keywords are merged: Headers with Data, in either order, becomes
                /// DataAndHeaders, and Data with Totals becomes DataAndTotals. Any other pair, such
                /// as Headers with the All that ParseKeywordPair reports, keeps the first keyword.
                /// </summary>
                public StructuredReferenceSpec(StructuredTableReferenceKeywordType firstKeyword,
                    StructuredTableReferenceKeywordType? secondKeyword,
                    bool hasSpace,
                    bool hasSpaceAfter,
                    int firstColIndex,
                    int lastColIndex) : this(firstColIndex, lastColIndex)
                {
                    trailingSpace = hasSpaceAfter;
                    spaceAfterKeyword = hasSpace;

                    if (secondKeyword != null)
                    {
                        if ((firstKeyword == StructuredTableReferenceKeywordType.Headers && secondKeyword.Value == StructuredTableReferenceKeywordType.Data) ||
                                (firstKeyword == StructuredTableReferenceKeywordType.Data && secondKeyword.Value == StructuredTableReferenceKeywordType.Headers))
                        {
                            this.keyword = StructuredTableReferenceKeywordType.DataAndHeaders;
                        }
                        else if ((firstKeyword == StructuredTableReferenceKeywordType.Data && secondKeyword.Value == StructuredTableReferenceKeywordType.Totals) ||
                                (firstKeyword == StructuredTableReferenceKeywordType.Totals && secondKeyword.Value == StructuredTableReferenceKeywordType.Data))
                        {
                            this.keyword = StructuredTableReferenceKeywordType.DataAndTotals;
                        }
                        else
                        {
                            this.keyword = firstKeyword;
                        }
                    }
                    else
                    {
                        this.keyword = firstKeyword;
                    }
                }

                public bool HasSpaceAfterKeyword
                {
                    get { return spaceAfterKeyword; }
                }

                /// <summary>
                /// The only value that can change after construction; TryParseReference sets it
                /// when spaces come before the closing bracket.
                /// </summary>
                public bool HasTrailingSpace
                {
                    get { return trailingSpace; }
                    set { trailingSpace = value; }
                }

                StructuredTableReferenceKeywordType keyword = StructuredTableReferenceKeywordType.None;
                public StructuredTableReferenceKeywordType Keyword
                {
                    get
                    {
                        return keyword;
                    }
                }

                public int FirstColumnIndex
                {
                    get
                    {
                        return firstColumn;
                    }
                }

                public bool IsThisRowKeyword
                {
                    get { return Keyword == StructuredTableReferenceKeywordType.ThisRow; }
                }

                public int LastColumnIndex
                {
                    get { return lastColumn; }
                }
            }
        }
        /// <summary>
        /// A span of positions tagged with its kind, which MarkerSlots uses to choose a slot.
        /// </summary>
        class RangeMarker
        {
            public int Start;
            public int End;
            public MarkerKind Kind;
            public RangeMarker(int start, int end, MarkerKind kind)
            {
                this.Start = start;
                this.End = end;
                this.Kind = kind;
            }
        }
        class MarkerSlots
        {
            public RangeMarker Anchor;
            public RangeMarker Finish;
            public RangeMarker Begin;
            public MarkerSlots()
            {
            }
            /// <summary>
            /// Files the marker by kind. The first Finish and the first Begin are kept and later
            /// ones are ignored, while Anchor is replaced every time. Storing a Begin also clears
            /// any Finish, so a Finish added before the Begin no longer counts, but a later one can
            /// fill the slot again.
            /// </summary>
            public void Add(RangeMarker node)
            {
                switch (node.Kind)
                {
                    case MarkerKind.Finish:
                        if (Finish == null)
                        {
                            Finish = node;
                            return;
                        }
                        break;
                    case MarkerKind.Begin:
                        if (Begin == null)
                        {
                            Begin = node;
                            Finish = null;
                            return;
                        }
                        break;
                    case MarkerKind.Anchor:
                        Anchor = node;
                        break;
                }
            }
        }
        /// <summary>
        /// A parsed formula element: its text, kind, role and position, plus an optional
        /// MarkerSlots scope and child tokens.
        /// </summary>
        class Token
        {
            public MarkerSlots Scope;
            public int Position;
            public string Name;
            public TokenKind Kind;
            public TokenSubKind Role;
            private List<Token> children;

            internal Token(string name, TokenKind kind, int position) : this(name, kind, TokenSubKind.Value, position)
            {
            }

            internal Token(string name, TokenKind kind, TokenSubKind role, int position)
            {
                Name = name;
                Kind = kind;
                Role = role;
                Position = position;
            }

            internal Token(string name, int position, MarkerSlots scope) : this(name, TokenKind.Unset, TokenSubKind.Value, position)
            {
                Scope = scope;
            }

            /// <summary>
            /// Created on first access, so a token that nobody asks for children of never allocates
            /// a list.
            /// </summary>
            public List<Token> Children
            {
                get
                {
                    if (children == null)
                        children = new List<Token>();
                    return children;
                }
            }

            /// <summary>
            /// Used for display; a token named SUM of kind Function with the default role prints as
            /// SUM: Function,Value.
            /// </summary>
            public override string ToString()
            {
                return Name + ": " + Kind.ToString() + "," + Role.ToString();
            }
        }
        /// <summary>
        /// Stands for a whole row or a whole column. The index answers only for its own axis, the
        /// other axis reports -1, and both counts report -1. Relativity also applies only to the
        /// chosen axis: for row 4 made relative, Row is 4, Column is -1, RowRelative is true and
        /// ColumnRelative is false.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        class AxisReferenceExpression : ReferenceExpression
        {
            int index;
            bool isRelative;
            public bool IsRow;
            public string Text;
            public AxisReferenceExpression(string name, int i, bool isRow) : this(name, i, isRow, false) { }

            public AxisReferenceExpression(string name, int i, bool isRow, bool isRelative)
            {
                index = i;
                IsRow = isRow;
                this.isRelative = isRelative;
                Text = name;
            }
            public override int Row { get { return IsRow ? index : -1; } }
            public override int Column { get { return IsRow ? - 1 : index; } }
            public override int RowCount { get { return -1; } }
            public override int ColumnCount { get { return -1; } }
            public override bool RowRelative { get { return IsRow ? isRelative : false; } }
            public override bool ColumnRelative { get { return !IsRow && isRelative; } }
        }

        /// <summary>
        /// The same whole row or column reference with a source object and a sheet name. The
        /// constructor's brace argument becomes the row or column index, and name is stored as
        /// SheetName.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        class ExternalAxisReferenceExpression : ExternalReferenceExpression
        {
            private object source;
            private int index;

            private bool isRelative;
            public bool IsRow;
            public string SheetName;

            public ExternalAxisReferenceExpression(string name, object source, int brace, bool isRow)
                : this(name, source, brace, isRow, false) { }

            public ExternalAxisReferenceExpression(string name, object source, int brace, bool isRow, bool isRelative)
            {
                this.source = source;
                index = brace;
                IsRow = isRow;
                this.isRelative = isRelative;
                SheetName = name;
            }
            public override int Row { get { return IsRow ? index : -1; } }
            public override int Column { get { return IsRow ? -1 : index; } }

            public override int RowCount { get { return -1; } }

            public override int ColumnCount { get { return -1; } }

            public override bool RowRelative
            {
                get
                {
                    return IsRow ? isRelative : false;
                }
            }

            public override bool ColumnRelative
            {
                get
                {
                    return !IsRow && isRelative;
                }
            }

            public override object Source { get { return source; } }
        }
        enum TokenKind
        {
            Unset = 0,
            Literal = 1,
            Reference2 = 2,
            Operator = 3,
            Function = 4,
            Array = 5,
            Name = 6,
            Group = 7,
            Separator = 8,
            Error = 9,
        }

        enum TokenSubKind
        {
            Value = 0,
            Operand = 1,
            Sequence = 2,
            OpenGroup = 3,
            CloseGroup = 4,
            Comma = 5,
            Colon = 6
        }

        enum MarkerKind
        {
            Anchor = 0,
            Begin = 1,
            Finish = 2
        }

        enum NumberState
        {
            Idle = 0,
            Lead = 1,
            Trail = 2,
            Quote = 3,
            Bracket = 4,
            Hash = 5,
            At = 6,
            Colon = 7,
            Delimiter = 8
        }

        /// <summary>
        /// A token list with a cursor. Cursor -1 means before the first token, and Reset and
        /// ResetCursor both return the cursor there.
        /// </summary>
        class TokenList
        {
            int cursor = -1;
            private List<Token> items = new List<Token>(128);

            public int Count { get { return items.Count; } }
            
            /// <summary>
            /// Returns true if this is the beginning.
            /// </summary>
            public bool AtStart { get { return cursor <= 0; } }
            /// <summary>
            /// Returns true if this is the End.
            /// </summary>
            public bool AtEnd { get { return cursor >= items.Count - 1; } }
            
            public void Reset()
            {
                cursor = -1;
                items.Clear();
            }
            /// <summary>
            /// Null before the first MoveNext; after that, the token under the cursor.
            /// </summary>
            public Token Current { get { return cursor == -1 ? null : items[cursor]; } }

            /// <summary>
            /// Gets the next token.
            /// </summary>
            /// <value>The Token.</value>
            public Token Next
            {
                // AtEnd is also true for an empty list, because -1 >= -1, so Next is null there.
                get { return AtEnd ? null : items[cursor + 1]; }
            }

            public Token Previous
            {
                get { return cursor < 1 ? null : items[cursor - 1]; }
            }

            /// <summary>
            /// Add the token.
            /// </summary>
            /// <param name="t">The Token to add.</param>
            /// <returns>The added Token.</returns>
            public Token Append(Token t)
            {
                items.Add(t);
                return t;
            }
            /// <summary>
            /// The cursor is not adjusted, so removing an item at or before it changes which token
            /// Current returns.
            /// </summary>
            public void RemoveAtIndex(int index)
            {
                this.items.RemoveAt(index);
            }
            /// <summary>
            /// Move to next 
            /// </summary>
            /// <returns></returns>
            public bool MoveNext()
            {
                // MoveNext stops on the last token, so a MoveNext loop visits each token once. On
                // an empty list it returns false at once.
                if (AtEnd)
                    return false;
                cursor++;

                return true;
            }

            /// <summary>
            /// Move to Previous 
            /// </summary>
            /// <returns></returns>
            public bool MovePrevious()
            {
                // The cursor never drops below 0 here, so MovePrevious cannot return to the
                // before-first state; only ResetCursor or Reset can.
                if (cursor < 1)
                    return false;
                cursor--;
                return true;
            }

            public void ResetCursor()
            {
                cursor = -1;
            }

            public Token this[int i]
            {
                // Out-of-range reads return null, while the setter goes straight to the list and
                // throws for an index outside it.
                get { return i < 0 || i >= items.Count ? null : items[i]; }
                set { items[i] = value; }
            }
        }

        /// <summary>
        /// Stack class to hold tokens
        /// </summary>
        class NodeStack
        {
            /// <summary>
            /// Constructor
            /// </summary>
            public NodeStack()
            {
            }

            /// <summary>
            /// Push a token onto the top of the stack
            /// </summary>
            /// <param name="t">token to push</param>
            public void Push(Token t)
            {
                pending.Push(t);
            }

            /// <summary>
            /// Pop the token off the top of the stack
            /// </summary>
            /// <returns>token</returns>
            public Token Pop()
            {
                // Popping an empty stack gives null instead of throwing.
                if (pending.Count == 0)
                {
                    return null;
                }
                Token t = pending.Pop();
                // The caller gets a new token with an empty name, the popped kind and position,
                // and the Sequence role, not the instance that was pushed. Top, by contrast,
                // returns the pushed instance itself.
                return new Token("", t.Kind, Parser.TokenSubKind.Sequence, t.Position);
            }

            /// <summary>
            /// Get the token on the top of the stack
            /// </summary>
            /// <returns>token</returns>
            public Token Top
            {
                get
                {
                    if (pending.Count <= 0)
                        return null;
                    return pending.Peek();
                }
            }
            private Stack<Token> pending = new Stack<Token>();
        }
    }    
}
