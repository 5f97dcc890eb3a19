/*
 * Turns formula text into a CalcEngine Expression tree with an operator-precedence parser: the
 * text is tokenized, and each token is checked against three flags (operandRequired,
 * operatorRequired, functionMayFollow) that say what may come next. Operand expressions collect on
 * stackTwo. godStack holds pending operators, FunctionInfo objects, the calcLock,
 * argumentSeparator and rangeOperator markers, and, while an array constant is being read, its raw
 * element values. ReduceOperators folds the two stacks together before closing parentheses,
 * separators and higher-precedence operators, and again at the end; a successful parse leaves
 * exactly one expression. All Parse overloads funnel into one worker, ParseChartDataSource turns
 * on the chart mode, and CorrectFormulaExpresstion separately appends one missing closing bracket.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FarPoint.CalcEngine;
using System.Text;
using System.Data;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.Model
{
	/// <summary>
	/// This class represents the parser class for parsing the formulas in the Spread.
	/// </summary>
	public partial class Parser
	{
        #region methods
        /// <summary>
        /// Returns the expression that can act as a reference, or null. Any number of
        /// ParenthesesExpression wrappers are peeled off first, so ((A1)) yields the inner
        /// ReferenceExpression. Accepted kinds are ranges, references, names, table references,
        /// #REF-style reference errors, and functions whose FunctionInfo reports
        /// AcceptsReferenceReturn. Every other kind, such as a number or a plain function, gives
        /// null.
        /// </summary>
        private Expression GetReferenceOperand(Expression expression)
		{
			while (expression is ParenthesesExpression)
			{
				ParenthesesExpression parenthesesExpression = (ParenthesesExpression)expression;
				expression = parenthesesExpression.Arg;
			}
			// An ErrorExpression counts only when it carries CalcError.Reference. A
			// FunctionExpression counts only when its Function is non-null, so calls built by name
			// from an UndefinedFunctionInfo are rejected here.
			if (expression is MultiRangeExpression || expression is ReferenceExpression || expression is ExternalReferenceExpression || (expression is ErrorExpression && ((ErrorExpression)expression).ErrorValue == CalcError.Reference ) || expression is NameExpression || expression is ExternalNameExpression || (expression is FunctionExpression && ((FunctionExpression)expression).Function != null && ((FunctionExpression)expression).Function.AcceptsReferenceReturn() ) || expression is TableReferenceExpression )
			{
				return expression;
			}
			
			return null;
		}

		/// <summary>
		/// Parses the formula to chart data source format.
		/// </summary>
		/// <param name="text">The formula text to be parsed.</param>
		/// <param name="baseRow">The row index of the cell that owns this formula.</param>
		/// <param name="baseColumn">The column index of the cell that owns this formula.</param>
		/// <param name="useR1C1">The flag which identifies whether reference is A1 or R1C1.</param>
		/// <param name="customFunctions">The user defined customized functions which can be used in parsing.</param>
		/// <param name="customNames">The user defined customized names which can be used in parsing.</param>
		/// <param name="dataModels">The user defined datamodels which can be used in parsing.</param>
		/// <returns>Returns the parsed expression.</returns>
		public Expression ParseChartDataSource(string text, int baseRow, int baseColumn, bool useR1C1, Hashtable customFunctions, Hashtable customNames, System.Collections.ArrayList dataModels)
		{
			bool isChanged;
			// Runs the worker in chart mode with no table list. In this mode top-level
			// comma-separated operands are joined into a union, and an unresolved external name is
			// rejected rather than kept. The isChanged result is discarded.
			return this.Parse( text, baseRow, baseColumn, useR1C1, customFunctions, customNames, dataModels, true, null, out isChanged);
		}


		#endregion

		/// <summary>
		/// Corrects the syntax errors of the function.
		/// </summary>
		/// <param name="formula">Formula to be corrected.</param>
		/// <returns>Corrected formula</returns>
		public string CorrectFormulaExpresstion(string formula)
		{
			// Null and empty input are returned as they are, with no tokenizing.
			if (formula == null || formula == string.Empty)
			{
				return formula;
			}

			FormulaTokenizer lexer = new FormulaTokenizer(formula);
			
			// Only bracket tokens are counted. Brackets inside other tokens, such as string
			// literals, are skipped as long as the tokenizer returns them as single tokens.
			int numberOpenBracket = 0;
			int numberCloseBracket = 0;

			// A formula that starts with "(" is returned unchanged without any bracket check, so
			// "(A1" passes through as is.
			if (!formula.StartsWith("(",false,System.Globalization.CultureInfo.InvariantCulture))
			{
				while (lexer.ReadToken())
				{
					string str = lexer.Token;
					if (string.Compare(str,"(",false,System.Globalization.CultureInfo.InvariantCulture) == 0)
					{
						numberOpenBracket ++;
					}
					else if (string.Compare(str,")",false,System.Globalization.CultureInfo.InvariantCulture) == 0)
					{
						numberCloseBracket ++;
					}
				}
		
				// Exactly one "(" and no ")" is taken as a call missing its closing bracket:
				// "SUM(A1" becomes "SUM(A1)". Two or more unclosed brackets are not repaired.
				if ((numberOpenBracket == 1) && (numberCloseBracket == 0))
				{
					StringBuilder formulaMinCloseBracket =  new StringBuilder(); 
					formulaMinCloseBracket.Append(")");
					return formula + formulaMinCloseBracket.ToString();
				}
				else if ((numberOpenBracket != 0) || (numberCloseBracket != 0))
				{
					// Any other imbalance throws. For example, two "(" and one ")" raise
					// FormulaParenthesisMissing. Balanced counts, or no brackets at all, fall
					// through to the unchanged return.
					if (numberOpenBracket != numberCloseBracket)
					{
						throw new ParseException("FormulaParenthesisMissing"); 
					}
				}
			}
			return formula;
		}
		
		/// <summary>
		/// Gets or sets the base table.
		/// </summary>
		public ITableRange baseTable
		{
			// The table set here becomes the context table of every TableReferenceFormatter
			// created during Parse. Structured references without an explicit table name may
			// resolve against it.
			get
			{
				return currentTable;
			}
			set
			{
				currentTable=value; 
			}

		}

		/// <summary>
		/// Parses the specified formula.
		/// </summary>
		/// <param name="text">The formula text to be parsed.</param>
		/// <param name="baseRow">The row index of the cell that owns this formula.</param>
		/// <param name="baseColumn">The column index of the cell that owns this formula.</param>
		/// <param name="useR1C1">The flag which identifies whether reference is A1 or R1C1.</param>
		/// <param name="customFunctions">The user defined customized functions which can be used in parsing.</param>
		/// <param name="customNames">The user defined customized names which can be used in parsing.</param>
		/// <param name="dataModels">The user defined datamodels which can be used in parsing.</param>
		/// <param name="tableList">The User defined tables which can be used in parsing.</param>
		/// <returns>Returns the parsed expression.</returns>
		public Expression Parse(string text, int baseRow, int baseColumn, bool useR1C1, Hashtable customFunctions, Hashtable customNames, System.Collections.ArrayList dataModels, Hashtable tableList)
		{
			// Normal, non-chart parse with a table list. isChanged is dropped.
			return Parse(text, baseRow, baseColumn, useR1C1, customFunctions, customNames, dataModels, false, tableList);
		}
		
		/// <summary>
		/// Parses the specified formula.
		/// </summary>
		/// <param name="text">The formula text to be parsed.</param>
		/// <param name="baseRow">The row index of the cell that owns this formula.</param>
		/// <param name="baseColumn">The column index of the cell that owns this formula.</param>
		/// <param name="useR1C1">The flag which identifies whether reference is A1 or R1C1.</param>
		/// <param name="customFunctions">The user defined customized functions which can be used in parsing.</param>
		/// <param name="customNames">The user defined customized names which can be used in parsing.</param>
		/// <param name="dataModels">The user defined datamodels which can be used in parsing.</param>
		/// <returns>Returns the parsed expression.</returns>
		public Expression Parse(string text, int baseRow, int baseColumn, bool useR1C1, Hashtable customFunctions, Hashtable customNames, System.Collections.ArrayList dataModels)
		{
			// Normal parse with no table list, so only defined names, cell references and the base
			// table can resolve operands.
			return Parse(text, baseRow, baseColumn, useR1C1, customFunctions, customNames, dataModels, false, null );
		}

		/// <summary>
		/// Lets the caller pick chart mode and the table list while ignoring isChanged.
		/// </summary>
		public Expression Parse(string text, int baseRow, int baseColumn, bool useR1C1, Hashtable customFunctions, Hashtable customNames, System.Collections.ArrayList dataModels, bool isChartDataSource, Hashtable tables)
		{
			bool isChanged;
			return Parse(text, baseRow, baseColumn, useR1C1, customFunctions, customNames, dataModels, isChartDataSource, tables, out isChanged );
		}

		/// <summary>
		/// Non-chart parse without tables that still reports isChanged to the caller.
		/// </summary>
		public Expression Parse(string text, int baseRow, int baseColumn, bool useR1C1, Hashtable customFunctions, Hashtable customNames, System.Collections.ArrayList dataModels, out bool isChanged )
		{
			return Parse( text, baseRow, baseColumn, useR1C1, customFunctions, customNames, dataModels, false, null, out isChanged );
		}

		/// <summary>
		/// Non-chart parse with tables that reports isChanged.
		/// </summary>
		public Expression Parse(string text, int baseRow, int baseColumn, bool useR1C1, Hashtable customFunctions, Hashtable customNames, System.Collections.ArrayList dataModels, Hashtable tables, out bool isChanged )
		{
			return Parse(text , baseRow,baseColumn,useR1C1,customFunctions,customNames,dataModels,false,tables, out isChanged );
		}

		/// <summary>
		/// The worker behind every overload. isChanged is set to true only when a sheet-qualified
		/// name is replaced by a local custom name found by FindCustomName. The returned tree then
		/// holds a name that differs from the text.
		/// </summary>
		public Expression Parse(string text, int baseRow, int baseColumn, bool useR1C1, Hashtable customFunctions, Hashtable customNames, System.Collections.ArrayList dataModels, bool isChartDataSource, Hashtable tables, out bool isChanged )
		{		
			System.Globalization.CultureInfo culture;
			isChanged = false;
			
			// Null or empty text returns null without tokenizing, and isChanged stays false.
			if( null == text || 0 == text.Length )
			{
				return null;
			}
		
			// The invariant culture is used unless UseLocalCulture is on and ignoreLocalSupport is
			// off. Plain numeric operands are parsed with this culture, but array-constant numbers
			// below always use the invariant culture.
			culture = System.Globalization.CultureInfo.InvariantCulture;
			if( true == this.UseLocalCulture && false == this.ignoreLocalSupport)
			{
				culture = System.Globalization.CultureInfo.CurrentCulture;
			}
			// Runs before Tokenize, so the separator fields it sets match the culture chosen for
			// this call.
			this.SetCulture( culture);

			TokenList lexer = this.Tokenize( text );
			// Holds operators, FunctionInfo objects and markers (calcLock, argumentSeparator,
			// rangeOperator) until they are reduced. While an array constant is read it also holds
			// the raw element values.
			Stack godStack =  new Stack();
			// Operand stack of Expression objects. Reductions pop operands from here and push back
			// the combined expression.
			Stack stackTwo = new Stack();
			
			Token token1 = null;
			Token token2 = null;
			Token token3 = null;
			string lexToken;
			int lexPosition;
			CalcError calcError;
			
			UnaryOperatorInfo unaryOperatorInfo;
			BinaryOperatorInfo binaryOperatorInfo;


			// operandRequired means a value must come next. operatorRequired means an operator,
			// separator or closing bracket must come next. functionMayFollow means an argument may
			// be empty at this point, for example right after a function name or a separator.
			bool operandRequired = false;
			bool operatorRequired = false;
			bool functionMayFollow = false;

			// token3 looks one token ahead. The loop shifts the window (token1 previous, token2
			// current, token3 next) so a token can see whether its neighbours are range tokens.
			if( true == lexer.MoveNext() )
			{
				token3 = lexer.Current;
			}

#region Process tokens
			while( null != token3 )
			{
				//Get next token
				token1 = token2;
				token2 = token3;
				
				// After this MoveNext, lexer.Current equals token3. The array-constant branch
				// relies on this when it reads lexer.Current directly.
				token3 = lexer.MoveNext() ? lexer.Current : null;
				lexToken = token2.Name;
				lexPosition = token2.Position;
				ReferenceExpression _referenceExpression;
				ExternalReferenceExpression externalReference;
				bool unkownToken = false;
				// Token kinds are dispatched by the parser role each one plays here, not by its
				// name. For example, an Error-kind token is handled as the range operator and an
				// Operator-kind token as the argument separator.
				switch( token2.Kind )
				{
					case TokenKind.Error:
						
						// A range token is valid only after a complete operand. It pushes
						// rangeOperator, which the check after the switch reduces as soon as its
						// right operand is complete.
						if( false == operatorRequired )
						{
							throw new ParseException( global::SpreadResources.ResourceStrings2.GetString( "RalraNo.InvalidTokenEncountered2" ), lexPosition  );
						}
						godStack.Push( rangeOperator );
						
						operatorRequired = false;
						operandRequired = true;
						functionMayFollow = false;
						break;
					
					case TokenKind.Unset:
						unkownToken = false;
						// Unset tokens are operands. The Comma role is a number, CloseGroup a
						// string, Colon an error literal and Value a boolean, name or reference.
						// Each of these fails when an operator was expected, for example "1 2".
						if( TokenSubKind.Comma == token2.Role )
						{
							if( operatorRequired )
							{
								throw new ParseException( global::SpreadResources.ResourceStrings2.GetString( "RalraNo.UnexpectedOperandEncountered" ), lexPosition );
							}
							// Parsed with the culture chosen above, so the decimal separator
							// follows that culture.
							stackTwo.Push( new FarPoint.CalcEngine.DoubleExpression( Double.Parse( lexToken, culture ) ) );
							
							operandRequired = false;
							operatorRequired = true;
							functionMayFollow = false;
						}
						else if( TokenSubKind.CloseGroup == token2.Role )
						{
							if( operatorRequired )
							{
								throw new ParseException( global::SpreadResources.ResourceStrings2.GetString( "RalraNo.UnexpectedOperandEncountered" ), lexPosition );
							}
							stackTwo.Push( new FarPoint.CalcEngine.StringExpression( lexToken ) );
							operandRequired = false;
							operatorRequired = true;
							functionMayFollow = false;
						}
						else if( TokenSubKind.Colon == token2.Role )
						{
							if( operatorRequired )
							{
								throw new ParseException( global::SpreadResources.ResourceStrings2.GetString( "RalraNo.UnexpectedOperandEncountered" ), lexPosition );
							}
							// FindCalcError maps the error text to a CalcError, and the result is
							// pushed as an ErrorExpression operand.
							calcError = FindCalcError(token2.Name);
							stackTwo.Push( new FarPoint.CalcEngine.ErrorExpression( calcError ) );
							operandRequired = false;
							operatorRequired = true;
							functionMayFollow = false;
						}
						else if( TokenSubKind.Value == token2.Role )
						{
							if( operatorRequired )
							{
								throw new ParseException( global::SpreadResources.ResourceStrings2.GetString( "RalraNo.UnexpectedOperandEncountered" ), lexPosition );
							}
							// Both boolean literals are matched without regard to case, so "true"
							// and "TRUE" give the same BooleanExpression.
							if( 0 == String.Compare( lexToken, "FALSE", true, System.Globalization.CultureInfo.InvariantCulture  ) )
							{
								stackTwo.Push( new FarPoint.CalcEngine.BooleanExpression( false ) );
								operandRequired = false;
								operatorRequired = true;
								functionMayFollow = false;
								break;
							}
							if( 0 == String.Compare( lexToken, "TRUE", true, System.Globalization.CultureInfo.InvariantCulture  ) )
							{
								stackTwo.Push( new FarPoint.CalcEngine.BooleanExpression( true ) );
								operandRequired = false;
								operatorRequired = true;
								functionMayFollow = false;
								break;
							}
							MarkerSlots referencePrefixInfo = token2.Scope;
							// With no prefix information (neither Begin nor Anchor), the token is
							// resolved as a local operand. Otherwise it carries a sheet or source
							// prefix and goes to the external branch below.
							if( null == referencePrefixInfo || null == referencePrefixInfo.Begin && null == referencePrefixInfo.Anchor )
							{
								// Tokens that do not start like an operand skip local resolution
								// and go to the table fallback after the role checks.
								if( StartsOperand( token2) )
								{

									bool isNameToken = false;

									// Next to a range token, ParseReference is tried first. This
									// lets a part of a range resolve as a reference before name
									// lookup is tried. If it fails, resolution continues with the
									// normal order.
									if( (( token1 != null ) && (TokenKind.Error == token1.Kind))
										||( ( token3 != null ) && (TokenKind.Error == token3.Kind)) )
									{
										_referenceExpression = this.ParseReference( lexToken, baseRow, baseColumn, useR1C1 );

										if( null != _referenceExpression )
										{
											stackTwo.Push( _referenceExpression );
											operandRequired = false;
											operatorRequired = true;
											functionMayFollow = false;
											break;
										}
									}

									// Resolution order: defined name (nameSource and customNames),
									// then an entry in tables by exact key, then a cell reference.
									// After that, an unresolved name is kept as a plain
									// NameExpression, and any other token is tried as a structured
									// table reference. Reordering these steps changes which
									// meaning wins.
									if (isNameToken = IsName( lexToken ))
									{
										NameExpression nameExpression = this.ParseNameExpression( lexToken, this.nameSource, customNames );
										if( null != nameExpression )
										{
											stackTwo.Push(nameExpression);
											operandRequired = false;
											operatorRequired = true;
											functionMayFollow = false;
											break;
										}
									}
									// Reached only when the name did not resolve through
									// ParseNameExpression. The table list is searched by the exact
									// token text.
									if( isNameToken && tables != null && tables[ lexToken ] != null )
									{
										Expression nameRef = new TableReferenceExpression( tables[ lexToken ] );
										stackTwo.Push( nameRef );
										operandRequired = false;
										operatorRequired = true;
										functionMayFollow = false;
										break;
									}

									ReferenceExpression referenceExpression = this.ParseCellReference( lexToken, baseRow, baseColumn, useR1C1 );
									_referenceExpression = referenceExpression;
									if( null != referenceExpression )
									{
										stackTwo.Push( _referenceExpression );
										operandRequired = false;
										operatorRequired = true;
										functionMayFollow = false;
										break;
									}

									// A name-shaped token that nothing resolved is still accepted
									// as a NameExpression, so it can be resolved or reported
									// later.
									if (isNameToken)
									{
										stackTwo.Push( new NameExpression( lexToken ));
										operandRequired = false;
										operatorRequired = true;
										functionMayFollow = false;
										break;
									}
									else
									{
										// A token that is not name-shaped and not a cell reference
										// gets one last try as a structured table reference,
										// resolved against tables and baseTable. If that also
										// fails, the token is rejected.
										TableReferenceFormatter lexerTable = new TableReferenceFormatter( this.excel12Mode, this.cachedCulture );
										lexerTable.SetText( lexToken );
										lexerTable.Table = baseTable;
										TableReferenceExpression tableRef = lexerTable.ResolveTable( tables );
										if (null != tableRef)
										{
											stackTwo.Push( tableRef );
											operandRequired = false;
											operatorRequired = true;
											functionMayFollow = false;
											break;
										}
									}
									throw new ParseException( global::SpreadResources.ResourceStrings2.GetString( "RalraNo.InvalidTokenEncountered2" ), lexPosition );
								}
								else
								{
									unkownToken = true;
								}
							}
							else // reference has prefix (sheet name present with '!' )
							{
								// Begin is set when the token carries a source prefix. Anchor
								// without Begin is handled in the else branch further down.
								if( null != referencePrefixInfo.Begin )
								{
									string externalItemName = null;
									string referenceString = null;
									// Splits the token into the source part and the reference
									// part. Both must come back non-null, otherwise the token is
									// rejected.
									this.SplitSheetName( lexToken, referencePrefixInfo, ref externalItemName, ref referenceString );

									if (( externalItemName != null ) && ( referenceString !=  null ))
									{
										bool isName = IsName( referenceString );
										// The source part must name a provider found through
										// FindNameSupport among dataModels. An unknown source
										// raises InvalidExternalReferenceParseException instead of
										// the usual token error.
										object internalReferenceProvider = this.FindNameSupport( externalItemName, dataModels );
										if( null != internalReferenceProvider )
										{
											// As with local tokens, being next to a range token
											// makes a cell reference on the provider the first
											// choice.
											if( (( token1 != null ) && (TokenKind.Error == token1.Kind))
												||( ( token3 != null ) && (TokenKind.Error == token3.Kind)) )
											{
												externalReference = this.CreateExternalReference( internalReferenceProvider, referenceString, baseRow, baseColumn, useR1C1, dataModels );
												if( null != externalReference )
												{
													stackTwo.Push( externalReference );
													operandRequired = false;
													operatorRequired = true;
													functionMayFollow = false;
													break;
												}
											}

											// External names are tried before axis references. A
											// match is rebuilt as a fresh ExternalNameExpression
											// from its Source and Name.
											ExternalNameExpression nameProxy = this.CreateExternalName(internalReferenceProvider, referenceString, isName );
											if( null != nameProxy )
											{
												stackTwo.Push( new ExternalNameExpression( nameProxy.Source, nameProxy.Name));
												operandRequired = false;
												operatorRequired = true;
												functionMayFollow = false;
											}
											else
											{
												externalReference = this.CreateExternalAxisReference( internalReferenceProvider, referenceString, baseRow, baseColumn, useR1C1, dataModels );
												if( null != externalReference )
												{
													stackTwo.Push( externalReference );
													operandRequired = false;
													operatorRequired = true;
													functionMayFollow = false;
												}
												else if( isName )
												{
													// When the source is the parser's own nameSource, a
													// qualified name may be rewritten to a local custom
													// name. isChanged tells the caller that the formula
													// now differs from its text.
													IEnhancedCustomNameSupport customNameSupport = this.nameSource as IEnhancedCustomNameSupport;
													if( ( null != customNameSupport ) && ( customNameSupport == internalReferenceProvider ))
													{
														string newName = FindCustomName( this.nameSource, referenceString);
														if( newName != null)
														{
															isChanged = true;
															stackTwo.Push( new NameExpression(newName));
															operandRequired = false;
															operatorRequired = true;
															functionMayFollow = false;
															break;
														}
													}

													// Chart mode does not accept an unresolved external
													// name. In normal mode it is kept as an
													// ExternalNameExpression on the provider.
													if (isChartDataSource)
													{
														throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.InvalidTokenEncountered2" ), lexPosition );
													}
													stackTwo.Push( new ExternalNameExpression( internalReferenceProvider, referenceString ));

													operandRequired = false;
													operatorRequired = true;
													functionMayFollow = false;
												}
												else if (IsExcel12)
												{
													// In Excel 12 mode the text after the first "!" gets
													// one more try as a local custom name. For
													// "Sheet!Total" that text is "Total". On success
													// isChanged is set, otherwise the token is rejected.
													string refer = lexToken.Substring(lexToken.IndexOf("!") + 1);
													if (refer.Length > 0 && IsName(refer))
													{
														string newName = FindCustomName(this.nameSource, refer);
														if (newName != null)
														{
															isChanged = true;
															stackTwo.Push(new NameExpression(newName));
															operandRequired = false;
															operatorRequired = true;
															functionMayFollow = false;
															break;
														}
													}
													throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.InvalidTokenEncountered2" ), lexPosition );
												}
												else
												{
													throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.InvalidTokenEncountered2" ), lexPosition );
												}
											}
										}
										else
										{
											throw new InvalidExternalReferenceParseException( global::SpreadResources.ResourceStrings2.GetString( "RalraNo.InvalidSourceName" ));
										}
									}
									else
									{
										throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.InvalidTokenEncountered2" ), lexPosition );
									}
								}
								else if( !StartsOperand( token2 ) )
								{
									// A token with an Anchor prefix but no Begin is accepted only
									// through the table fallback, and only if it does not start
									// like an operand.
									unkownToken = true;
								}
								else
								{
									throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.InvalidTokenEncountered2" ), lexPosition );
								}
							}
						}
						else
						{
							unkownToken = true;
						}
						// Shared fallback for tokens that nothing else matched: resolve as a
						// structured table reference or throw.
						if( unkownToken )
						{
							TableReferenceFormatter lexerTable = new TableReferenceFormatter( this.excel12Mode, this.cachedCulture );
							lexerTable.SetText( lexToken );
							lexerTable.Table = baseTable;
							TableReferenceExpression tableRef = lexerTable.ResolveTable( tables );
							if (null != tableRef)
							{
								stackTwo.Push( tableRef );
								operandRequired = false;
								operatorRequired = true;
								functionMayFollow = false;
								break;
							}
							throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.InvalidTokenEncountered2" ), lexPosition );
						}
						break;
					
					// Array constant. The elements are read here in an inner loop. Each one is a
					// literal (number, string, error or boolean), optionally preceded by "-". Raw
					// values go onto godStack, and a single ArrayExpression is pushed when the
					// constant ends.
					case TokenKind.Reference2:
					{
						if( TokenSubKind.Operand != token2.Role )
						{
							throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.InvalidTokenEncountered2" ), lexPosition);
						}
						// num counts rows, num2 counts items in the current row, and num3 counts
						// all items. At each row end num3 must equal num * num2, which forces
						// every row to have as many items as the first.
						int num = 0;
						int num2 = 0;
						int num3 = 0;
						if( operatorRequired )
						{
							throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.UnexpectedOperandEncountered" ), lexPosition );
						}
						// Each pass reads one element, then one separator. The loop exits when the
						// separator is a Reference2 token without the OpenGroup role; that token
						// must be the Sequence end marker.
						while( true )
						{
							if( null == token3 )
							{
								throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.ClosingBracketMissing" ), text.Length );
							}
							// lexer.Current is the token just after the opening token, because the
							// outer loop has already advanced to token3.
							token2 = lexer.Current;
							token3 = lexer.MoveNext() ? lexer.Current : null;
							lexToken = token2.Name;
							lexPosition = token2.Position;
							// A leading "-" is consumed here. It is applied after the value is
							// pushed and is accepted only for numbers, so {-2} gives -2.0 while
							// -"a" throws.
							bool isBothFirstAndLast = "-" == lexToken;
							if( isBothFirstAndLast )
							{
								if( null == token3 )
								{
									throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.ClosingBracketMissing" ), text.Length );
								}
								token2 = lexer.Current;
								token3 = lexer.MoveNext() ? lexer.Current : null;
								lexToken = token2.Name;
								lexPosition = token2.Position;
							}
							if( TokenKind.Unset != token2.Kind )
							{
								throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.InvalidTokenEncountered" ), lexPosition );
							}
							switch( token2.Role )
							{
								case TokenSubKind.Comma:
									// Array numbers always use the invariant culture, unlike plain
									// numeric operands.
									godStack.Push( Double.Parse( lexToken, System.Globalization.CultureInfo.InvariantCulture ) );
									break;
								case TokenSubKind.CloseGroup:
									// Doubled quotes inside a string element are collapsed to one
									// quote.
									godStack.Push( lexToken.Replace( "\"\"", "\"" ) );
									break;
								case TokenSubKind.Colon:
									calcError = FindCalcError(lexToken);
									godStack.Push( calcError );
									break;	
								default:
									// Any other element must be TRUE or FALSE in any case. Names
									// and references are rejected inside array constants.
									if( 0 == String.Compare( lexToken, "FALSE", true, System.Globalization.CultureInfo.InvariantCulture  ) )
									{
										godStack.Push(false);
									}
									else
									{
										if( 0 != String.Compare(lexToken, "TRUE", true, System.Globalization.CultureInfo.InvariantCulture ) )
										{
											throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.InvalidTokenEncountered" ), lexPosition );
										}
										godStack.Push( true );
									}
									break;
							}
							if( isBothFirstAndLast)
							{
								if( !( godStack.Peek() is double ) )
								{
									throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.InvalidTokenEncountered" ), lexPosition );
								}
								godStack.Push( -1.0 * (double)godStack.Pop() );
							}
							if( null == token3 )
							{
								throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.ClosingBracketMissing" ), text.Length );
							}
							token2 = lexer.Current;
							token3 = lexer.MoveNext() ? lexer.Current : null;
							lexToken = token2.Name;
							lexPosition = token2.Position;
							// An Operator-kind token between elements ends an item within the
							// current row.
							if( TokenKind.Operator == token2.Kind )
							{
								num3++;
								num2++;
							}
							else
							{
								if( TokenKind.Reference2 != token2.Kind )
								{
									throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.InvalidTokenEncountered" ), lexPosition );
								}
								// A Reference2 token with the OpenGroup role ends a row. Any other
								// Reference2 role leaves the loop.
								if( TokenSubKind.OpenGroup != token2.Role )
								{
									break;
								}
								num3++;
								num2++;
								num++;
								// Trace for {1,2;3}: after the first row num3=2, num=1, num2=2, so
								// 2 = 1*2 passes. At the end num3=3, num=2, num2=1, and 3 is not
								// 2*1, so the row-count error is raised.
								if( num3 != num *num2  )
								{
									throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.InconsistentNumberOfItemsInArrayRows" ), lexPosition );
								}
								num2 = 0;
							}
						}
						// For {1,2;3,4} the final step gives num3=4, num=2, num2=2, and the check
						// 4 = 2*2 passes, so a 2 by 2 array is built.
						if( TokenSubKind.Sequence != token2.Role )
						{
							throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.InvalidTokenEncountered" ), lexPosition );
						}
						num3++;
						num2++;
						num++;
						if( num3 != num * num2 )
						{
							throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.InconsistentNumberOfItemsInArrayRows" ), lexPosition );
						}
						object[,] values = new object[ num, num2 ];
						// Values come off godStack last first, so filling from the bottom-right
						// cell backwards restores the written order.
						for( int i = num - 1; i >= 0; i-- )
						{
							for( int j = num2 - 1; j >= 0; j-- )
							{
								values[ i, j ] = godStack.Pop();
							}
						}
						stackTwo.Push( new FarPoint.CalcEngine.ArrayExpression( values ));
						operandRequired = false;
						operatorRequired = true;
						functionMayFollow = false;
						break;
					}	
					// The Operand role marks a function name. Any other role closes that
					// function's argument list.
					case TokenKind.Literal:
						if( TokenSubKind.Operand == token2.Role )
						{
							if( !( StartsOperand( token2) ) )
							{
								throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.InvalidTokenEncountered2" ), lexPosition );
							}
							if( operatorRequired )
							{
								throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.UnexpectedOperandEncountered" ), lexPosition );
							}
							// An unknown function with a name-shaped token becomes an
							// UndefinedFunctionInfo, so the call is kept by name. A token that is
							// not name-shaped is rejected.
							FarPoint.CalcEngine.FunctionInfo functionInfo = this.ResolveFunction( lexToken, customFunctions );
							if( null == functionInfo )
							{
								if( false == IsName( lexToken ) )
								{
									throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.UnrecognizedFunctionEncountered" ), lexPosition );
								}
								functionInfo = new UndefinedFunctionInfo(lexToken);
							}
							// functionMayFollow is set here so that an immediate close or
							// separator is handled as an empty argument, not as a syntax error.
							godStack.Push(functionInfo);
							operandRequired = false;
							operatorRequired = false;
							functionMayFollow = true;
							break;
						}
						else // closed bracket
						{
							// A close right after a separator means the last argument is empty.
							// For "F(1,)" a MissingArgumentExpression is pushed as the second
							// argument.
							if( operandRequired && functionMayFollow)
							{
								stackTwo.Push( new FarPoint.CalcEngine.MissingArgumentExpression() );
								operandRequired = false;
								operatorRequired = true;
								functionMayFollow = false;
							}
							if( operandRequired )
							{
								throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.UnexpectedClosingParenthesesEncountered" ), lexPosition );
							}
							int numArgs = 0;
							// After reducing at precedence 0, the code expects argumentSeparator
							// markers and then the FunctionInfo on top of godStack. If anything
							// else is there, the close is unexpected.
							if( !this.ReduceOperators( stackTwo, godStack, 0, customNames) )
							{
								this.ThrowUnexpectedToken( lexer );
							}
							while( godStack.Count > 0 && godStack.Peek() == argumentSeparator )
							{
								godStack.Pop();
								numArgs++;
							}
							
							if( godStack.Count > 0 && godStack.Peek() is FarPoint.CalcEngine.FunctionInfo )
							{
								// The argument count is separators plus one when an operand ends
								// the list. "F()" gives 0, "F(1)" gives 1, and "F(1,)" gives 2
								// because a missing argument was pushed.
								int numParams = numArgs + (operatorRequired?1:0);
								FarPoint.CalcEngine.FunctionInfo functionInfo = (FarPoint.CalcEngine.FunctionInfo)godStack.Pop();
								FarPoint.CalcEngine.Expression[] arguments = new FarPoint.CalcEngine.Expression[ numParams ];
								
								// Counts outside the function's MinArgs..MaxArgs range are
								// rejected before any operand is popped.
								if( numParams < functionInfo.MinArgs || functionInfo.MaxArgs < numParams )
								{
									throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.InvalidNumberOfParameter" ), lexPosition );
								}
								
								// Operands are popped in reverse to keep argument order.
								for( int i = numParams - 1; i >= 0; i-- )
								{
									arguments[i] = (FarPoint.CalcEngine.Expression)stackTwo.Pop();
								}
								// Undefined functions are stored by name only, without the
								// placeholder FunctionInfo.
								if( functionInfo is FarPoint.CalcEngine.UndefinedFunctionInfo )
								{
									stackTwo.Push( new FarPoint.CalcEngine.FunctionExpression( functionInfo.Name, arguments ));
								}
								else
								{
									stackTwo.Push( new FarPoint.CalcEngine.FunctionExpression( functionInfo, arguments ));
								}
							}
							else
							{
								throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.UnexpectedClosingParentheses" ), lexPosition );
							}
							operandRequired = false;
							operatorRequired = true;
							functionMayFollow = false;
						}
						break;
						
					// An Array-kind token is accepted only where an operand is expected, and only
					// as a prefix operator. It is pushed and waits for its operand.
					case TokenKind.Array:
						if( !operatorRequired )
						{
							unaryOperatorInfo = this.FindPrefixOperator( lexToken );
							if( null != unaryOperatorInfo )
							{
								godStack.Push( unaryOperatorInfo );
								operandRequired = true;
								operatorRequired = false;
								functionMayFollow = false;
								break;
							}
						}
						throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.InvalidTokenEncountered2" ), lexPosition );
					
					// Name-kind tokens are binary operators. Operators already on godStack are
					// reduced against this operator's precedence before it is pushed, which is
					// what gives the usual precedence order.
					case TokenKind.Name:
						if( operatorRequired )
						{
							binaryOperatorInfo = this.FindBinaryOperator( lexToken );
							if( null != binaryOperatorInfo )
							{
								if( !this.ReduceOperators( stackTwo, godStack, GetOperatorPrecedence( binaryOperatorInfo ), customNames) )
								{
									this.ThrowUnexpectedToken( lexer );
								}
								godStack.Push( binaryOperatorInfo );
								operandRequired = true;
								operatorRequired = false;
								functionMayFollow = false;
								break;
							}
						}
						throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.InvalidTokenEncountered2" ), lexPosition );
					
					// Group-kind tokens are postfix operators. After reducing against its
					// precedence, the operator wraps the top operand at once.
					case TokenKind.Group:
						if( operatorRequired )
						{
							unaryOperatorInfo = this.FindPostfixOperator( lexToken );
							if( null != unaryOperatorInfo )
							{
								if( !this.ReduceOperators( stackTwo, godStack, GetOperatorPrecedence( unaryOperatorInfo ), customNames) )
								{
									this.ThrowUnexpectedToken( lexer);
								}
								stackTwo.Push( new FarPoint.CalcEngine.UnaryOperatorExpression( unaryOperatorInfo, (FarPoint.CalcEngine.Expression)stackTwo.Pop() ));
								operandRequired = false;
								operatorRequired = true;
								functionMayFollow = false;
								break;
							}
						}
						throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.InvalidTokenEncountered2" ), lexPosition );
					
					// The Operand role opens a plain parenthesis group by pushing calcLock. Any
					// other role closes that group.
					case TokenKind.Function:
						if( TokenSubKind.Operand == token2.Role )
						{
							if( operatorRequired )
							{
								throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.UnexpectedOperandEncountered" ), lexPosition );
							}
							godStack.Push( calcLock );
							operandRequired = true;
							operatorRequired = false;
							functionMayFollow = false;
						}
						else
						{
							if( operandRequired && functionMayFollow)
							{
								stackTwo.Push( new FarPoint.CalcEngine.MissingArgumentExpression());
								operandRequired = false;
								operatorRequired = true;
								functionMayFollow = false;
							}
							if( operandRequired )
							{
								throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.UnexpectedClosingParenthesesEncountered" ), lexPosition );
							}
							int numArgs = 0;
							if( !this.ReduceOperators( stackTwo, godStack, 0, customNames) )
							{
								this.ThrowUnexpectedToken( lexer);
							}
							while( godStack.Count > 0 && godStack.Peek() == argumentSeparator )
							{
								godStack.Pop();
								numArgs++;
							}
							// A plain group must hold exactly one expression, so "(1,2)" raises
							// the comma error. The group is kept as a ParenthesesExpression, which
							// GetReferenceOperand can unwrap.
							if( godStack.Count > 0 && godStack.Peek() == calcLock )
							{
								if( 0 < numArgs )
								{
									throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.UnexpectedCommaBeforeClosingParentheses" ), lexPosition );
								}
								godStack.Pop();
								FarPoint.CalcEngine.Expression arg = (FarPoint.CalcEngine.Expression)stackTwo.Pop();
								stackTwo.Push( new FarPoint.CalcEngine.ParenthesesExpression( arg) );
							}
							else
							{
								throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.UnexpectedClosingParentheses" ), lexPosition );
							}
							operandRequired = false;
							operatorRequired = true;
							functionMayFollow = false;
						}
						break;
					
					// Operator-kind tokens separate arguments. An empty argument before it, as in
					// "F(,1)", becomes a MissingArgumentExpression.
					case TokenKind.Operator:
						if( !operatorRequired && functionMayFollow)
						{
							stackTwo.Push( new FarPoint.CalcEngine.MissingArgumentExpression() );
							operandRequired = false;
							operatorRequired = true;
							functionMayFollow = false;
						}
						if( !operatorRequired )
						{
							throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.UnexpectedCommaEncountered" ), lexPosition );
						}
						// Everything since the previous separator is reduced first, so each
						// argument is a single operand on stackTwo before the marker is pushed.
						if(  !this.ReduceOperators( stackTwo, godStack, 0, customNames) )
						{
							this.ThrowUnexpectedToken( lexer);
						}
						godStack.Push( argumentSeparator );
						operandRequired = true;
						operatorRequired = false;
						// functionMayFollow stays on, so another separator or a close right after
						// this one counts as an empty argument.
						functionMayFollow = true;
						break;
					
					default:
						throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.InvalidTokenEncountered2" ), lexPosition );
				}
				// Once an operand is complete, a pending rangeOperator on top of godStack is
				// reduced at once. This makes the range bind tighter than the operators around it.
				if( !operatorRequired )
				{
					continue;
				}
				if( operandRequired )
				{
					continue;
				}
				if( null == godStack )
				{
					continue;
				}
				if( 0 >= godStack.Count )
				{
					continue;
				}
				if( godStack.Peek() != rangeOperator )
				{
					continue;
				}
				if( !this.ReduceOperators( stackTwo, godStack, GetOperatorPrecedence( rangeOperator), customNames))
				{
					this.ThrowUnexpectedToken( lexer );
				}
			}
#endregion
			// A trailing operator or prefix, as in "1+", leaves operandRequired set and fails
			// here.
			if( operandRequired )
			{
				throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.MissingOperand" ), text.Length);
			}
			if( !this.ReduceOperators( stackTwo, godStack, 0, customNames))
			{
				this.ThrowUnexpectedToken( lexer );
			}
			// In chart mode, a top level of the form "A1,B1,C1" leaves only argumentSeparator
			// markers on godStack and one more operand than markers on stackTwo. That list is
			// turned into a union.
			if( isChartDataSource )
			{
				if( godStack.Count > 0
					&& stackTwo.Count > 1
					&& godStack.Count +1 == stackTwo.Count )
				{
					while( godStack.Count != 0 && godStack.Peek() == argumentSeparator )
					{
						godStack.Pop();
					}
					if (godStack.Count == 0)
					{
						// Stack.ToArray returns items top first, so the last array slot holds the
						// first operand.
						object[] array = stackTwo.ToArray();
						stackTwo.Clear();
						int newCount = array.Length;

						Expression unionItem = (Expression)array[ newCount - 1 ];
						
						if (unionItem is FunctionExpression)
						{
							throw new ParseException( global::SpreadResources.ResourceStrings2.GetString( "RalraNo.InvalidExpression" ),text.Length );
						}

						BinaryOperatorExpression binaryOperatorExpression = null;

						// Builds a chain that nests to the left. For "A1,B1,C1" the array is
						// [C1,B1,A1] and the result is ((A1 union B1) union C1). Any function
						// operand aborts with InvalidExpression.
						for (int j = newCount - 2; j >= 0; j--)
						{
							Expression toBeUnionItem =  (Expression)array[ j ];
							if (toBeUnionItem is FunctionExpression)
							{
								throw new ParseException( global::SpreadResources.ResourceStrings2.GetString( "RalraNo.InvalidExpression" ),text.Length );
							}

							UnionOperatorInfo info = new UnionOperatorInfo();
							binaryOperatorExpression = new BinaryOperatorExpression( info, unionItem, toBeUnionItem );
							unionItem = binaryOperatorExpression;
						}

						stackTwo.Push( binaryOperatorExpression );
						operandRequired = false;
					}
				}
			}
			else
			{
				// In normal mode ReduceUnion handles any union left over at the top level.
				this.ReduceUnion(stackTwo, godStack);
			}
			// Any marker still on godStack, such as an unclosed calcLock or FunctionInfo, means a
			// closing parenthesis is missing.
			if( godStack.Count != 0 )
			{
				throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.ClosingParenthesesMissing" ), text.Length);
			}
			// More or fewer than one operand left means the tokens did not form one expression.
			if( stackTwo.Count != 1 )
			{
				throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.InvalidExpression" ), text.Length);
			}
	
			return (Expression)stackTwo.Pop();
		}
		
		/// <summary>
		/// Reports a position up to two tokens before the current token, falling back to the nearer
		/// one when the lexer cannot step back. When Current is null, nothing is thrown and control
		/// returns to the caller.
		/// </summary>
		void ThrowUnexpectedToken( TokenList lexer )
		{
			if( null != lexer.Current )
			{
				int num = lexer.Current.Position;
				if( lexer.MovePrevious() && null != lexer.Current )
				{
					num = lexer.Current.Position;
					if( lexer.MovePrevious() && null != lexer.Current )
					{
						num = lexer.Current.Position;
					}
				}
				throw new ParseException(global::SpreadResources.ResourceStrings2.GetString( "RalraNo.InvalidTokenEncountered2" ), num );
			}
		}
		
		/// <summary>
		/// Decides whether a token may begin a name, reference or function from its first
		/// character: a quote, "$", "_", a letter or a digit.
		/// </summary>
		bool StartsOperand( Token token )
		{
			switch( token.Name[ 0 ])
			{
				case '\'':
				case '$':
				case '_':
					return true;
			}
			if( Char.IsLetter( token.Name[0]) )
			{
				return true;
			}

			if( Char.IsNumber( token.Name[0] ) )
			{
                return true;
            }
			return false;
		}
		
		/// <summary>
		/// Caches the culture and derives the separators from it. The work is skipped when the same
		/// culture is set again.
		/// </summary>
		void SetCulture( System.Globalization.CultureInfo ci)
		{
			if( this.cachedCulture == ci)
			{
				return;
			}
			this.cachedCulture = ci;
			// Only the first character of the list and decimal separators is kept.
			this.listSeparator =  ci.TextInfo.ListSeparator[0];
			this.decimalSeparator = ci.NumberFormat.NumberDecimalSeparator[0];
			this.rowSeparator = ';';
			// The row separator is always ';'. For a culture whose list separator is also ';', the
			// column separator becomes a backslash so that columns and rows stay distinct.
			// Otherwise the list separator is used.
			this.columnSeparator = this.listSeparator == this.rowSeparator ? '\\' : this.listSeparator;
		}
	}
}
