/*
 * Customizes Windows Forms designer code generation for GeneralCellType. Deserialize and Serialize
 * both hand the work to the CodeDomSerializer registered for BaseCellType. Serialize then
 * post-processes the statements that serializer produced, in two passes over the same range:
 * date-time formatting first, then number formatting. In each pass, before the first assignment to
 * a sub-property of the cell type's format object, it inserts one statement that assigns a clone
 * of the current culture's format. It then drops sub-property assignments whose values already
 * match that culture default.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization ;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread.Design
{
    /// <summary>
    /// Designer serializer for GeneralCellType that rewrites the base cell type output so format
    /// sub-properties are set on a freshly created format object.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
	public class GeneralCellTypeCodeDomSerializer: CodeDomSerializer
    {
		/// <summary>
		/// No GeneralCellType-specific reading is done: the result is whatever the BaseCellType
		/// serializer returns, or null when the manager has none registered.
		/// </summary>
		public override object Deserialize(IDesignerSerializationManager manager, object codeObject) 
		{
			object obj = null;

			// argument checking
			if (manager == null)
				throw new ArgumentNullException("manager");

			// make sure what was passed in is really an CodeStatementCollection
			if (!(codeObject is CodeStatementCollection))
				throw new ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_CodeStatementCollectionExpected, "codeObject");			

			// delegate the rest of the serialization to the container type's default serializer.
			CodeDomSerializer baseSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(BaseCellType), typeof(CodeDomSerializer));
			if(baseSerializer != null)
				obj = baseSerializer.Deserialize(manager, codeObject);

			return obj;
		}

		/// <summary>
		/// Returns the base serializer's result, after editing the statements it refers to in
		/// place; results that are neither a statement collection starting with a declaration nor a
		/// variable reference come back untouched.
		/// </summary>
		public override object Serialize(IDesignerSerializationManager manager, object value) 
		{
			GeneralCellType generalCellType;
			CodeStatementCollection statements = null;			
			object codeObject = null;

			// argument checking
			if (manager == null)
				throw new ArgumentNullException("manager");

			if (!(value is GeneralCellType))
				throw new ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_GeneralCellTypeExpected, "value");

			// With a CodeDom assembly below major version 2, the base serializer's statements are
			// read from the manager's context collection rather than from its return value.
			if (Assembly.GetAssembly(typeof(CodeDomSerializer)).GetName().Version.Major < 2)
			{
				statements = (CodeStatementCollection)manager.Context[typeof(CodeStatementCollection)];
			}

			generalCellType = (GeneralCellType)value;			
			codeObject = null;
			int index=0;
			if (statements!=null)
			{
				// Marks where newly generated statements will begin, so the scans below skip
				// statements already in the context collection; stays 0 when no context collection
				// was found.
				index = statements.Count; 
			}
			
			// delegate the rest of the serialization to the container type's default serializer.
			CodeDomSerializer baseSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(BaseCellType), typeof(CodeDomSerializer));
			if(baseSerializer != null)
				codeObject = baseSerializer.Serialize(manager, value);

			string variableName;
			// The variable name is needed to recognise which assignments target this cell type,
			// for example cell.DateTimeFormat.ShortDatePattern = ... for a variable named cell.
			if (codeObject is CodeStatementCollection && ((CodeStatementCollection)codeObject).Count>0 &&
				((CodeStatementCollection)codeObject)[0] is CodeVariableDeclarationStatement) 
			{
				statements = (CodeStatementCollection)codeObject;	
				//codeObject is returned this CodeStatementCollection
				variableName = ((CodeVariableDeclarationStatement)((CodeStatementCollection)codeObject)[0]).Name;
			}
			else if (codeObject is CodeVariableReferenceExpression)
			{
				//codeObject is returned this CodeVariableReferenceExpression
				variableName = ((CodeVariableReferenceExpression)codeObject).VariableName;
			}
			else
			{
				// Without a variable name no statement can be matched, so the base output is
				// returned as is.
				return codeObject;
			}

			if (statements!=null && generalCellType.DateTimeFormat!=null)
			{
				// Passing false turns off user overrides, so the comparison baseline is the
				// culture's stock settings rather than the user's customized ones.
				DateTimeFormatInfo defaultDateTimeFormat = new CultureInfo(CultureInfo.CurrentCulture.Name, false).DateTimeFormat;

				// because of the compatibility issue we can not use shared field defaultDateTimeFormat.
				bool equalDateTimeFormats = DateTimeFormatEditor.EqualDateTimeFormats(generalCellType.DateTimeFormat, defaultDateTimeFormat);
				bool changed = false;
				bool createDateTimeFormat = false;
				PropertyDescriptorCollection tmp_col = TypeDescriptor.GetProperties(typeof(DateTimeFormatInfo));
				PropertyDescriptor tmp_pd;
				object tmp_value;
				// Scans from index to the end. The collection grows by one on each insertion and
				// shrinks by one on each removal, so Count is re-read on every iteration.
				for (int i=index; i<statements.Count; i++) 
				{
					CodeStatement statement = statements[i];
					if (statement is CodeAssignStatement) 
					{
						CodeAssignStatement assign = (CodeAssignStatement)statement;
						if (assign.Left is CodePropertyReferenceExpression) 
						{
							CodePropertyReferenceExpression exp = (CodePropertyReferenceExpression)assign.Left;
							// For cell.DateTimeFormat.ShortDatePattern, tmp_propertyName is
							// ShortDatePattern. The walk below stops at the node whose
							// PropertyName is DateTimeFormat and whose target is the variable
							// cell.
							string tmp_propertyName = exp.PropertyName;
							while (exp.TargetObject is CodePropertyReferenceExpression)
								exp = (CodePropertyReferenceExpression)exp.TargetObject;
							if (exp.TargetObject is CodeVariableReferenceExpression) 
							{
								// Once statements for this variable have been seen, an assignment
								// rooted at another variable ends the scan.
								if (changed && !((CodeVariableReferenceExpression)exp.TargetObject).VariableName.Equals(variableName))
									break;		//performance improvement; it's impossible to have statements about DateTimeFormat objects after this point;
								if (((CodeVariableReferenceExpression)exp.TargetObject).VariableName.Equals(variableName))
								{
									changed = true;
									// A direct assignment of a new object to DateTimeFormat means
									// the format object already exists, so no extra creation
									// statement is inserted.
									if (tmp_propertyName.Equals("DateTimeFormat") && assign.Right is CodeObjectCreateExpression)
									{
										createDateTimeFormat = true;
									}
									else
									{
										// Only assignments one level below DateTimeFormat are
										// handled; other properties of the cell type are left
										// alone.
										if (exp.PropertyName.Equals("DateTimeFormat"))
										{
											if (!createDateTimeFormat)
											{
												//add createDateTimeFormat statement
												statements.Insert(statements.IndexOf(statement), 
													new CodeAssignStatement(new CodePropertyReferenceExpression(exp.TargetObject, "DateTimeFormat"),
													new CodeCastExpression(typeof(DateTimeFormatInfo),																				
													new CodeMethodInvokeExpression(
													new CodePropertyReferenceExpression(new CodeObjectCreateExpression(typeof(CultureInfo), 
													new CodePrimitiveExpression(CultureInfo.CurrentCulture.Name), new CodePrimitiveExpression(false)),
													"DateTimeFormat"), "Clone"))));
												createDateTimeFormat = true;
												// The insertion pushes the current statement from i
												// to i+1, so i is advanced to keep pointing at it.
												i++;
											}
											// When the whole format equals the culture default,
											// every sub-property assignment is kept; pruning
											// happens only when the formats differ somewhere.
											if (!equalDateTimeFormats)
											{
												tmp_pd = tmp_col[tmp_propertyName];
												tmp_value = (Object)tmp_pd.GetValue(generalCellType.DateTimeFormat);
												Object defaultTmp_value = (Object)tmp_pd.GetValue(defaultDateTimeFormat);
												// Array-valued properties are compared element by
												// element, and arrays of different length count as
												// changed. Scalar values are compared with Equals,
												// except that a Calendar assignment is always
												// removed.
												if (tmp_value is Array)
												{
													//properties:	AbbreviatedDayNames, AbbreviatedMonthGenitiveNames, AbbreviatedMonthNames, AbbreviatedDayNames,
													//              DayNames, MonthGenitiveNames, MonthNames, ShortestDayNames  return array
													if (((Array)tmp_value).Length != ((Array)defaultTmp_value).Length)
														continue;

													bool equalValues = true;
													for (int indx=0; indx<((Array)tmp_value).Length; indx++)
													{
														if (!((Array)tmp_value).GetValue(indx).Equals(((Array)defaultTmp_value).GetValue(indx)))
														{
															equalValues = false;
															break;
														}
													}
													if (equalValues)
														goto _remove;
													else
														continue;
												}
												else
												{
													//For strings: NativeCalendarName, DateSeparator, RFC1123Pattern, SortableDateTimePattern, UniversalSortableDateTimePattern, YearMonthPattern
													if (!tmp_pd.Name.Equals("Calendar") && !tmp_value.Equals(defaultTmp_value))
														continue;
												}
// Removing the statement shifts the next one down to i, so i is stepped back to keep the loop's
// increment from skipping it.
_remove:                                                statements.Remove(statement);
												i--; 
											}
										}
									}
								}
							}
						}
					}
				}	//  for (int i=index; i<statements.Count...
			}

			// Same rewrite for NumberFormat, with two differences: matching statements are not
			// required to be contiguous, so there is no early break, and no property is always
			// removed.
			if (statements!=null && generalCellType.NumberFormat!=null)
			{
				NumberFormatInfo defaultNumberFormat = new CultureInfo(CultureInfo.CurrentCulture.Name, false).NumberFormat;
				
				bool equalNumberFormats = NumberFormatEditor.EqualNumberFormats(generalCellType.NumberFormat, defaultNumberFormat);
				bool changed = false;
				bool createNumberFormat = false;
				PropertyDescriptorCollection tmp_col = TypeDescriptor.GetProperties(typeof(NumberFormatInfo));
				PropertyDescriptor tmp_pd;
				object tmp_value;
				for (int i=index; i<statements.Count; i++) 
				{
					CodeStatement statement = statements[i];

					if (statement is CodeAssignStatement) 
					{
						CodeAssignStatement assign = (CodeAssignStatement)statement;
						if (assign.Left is CodePropertyReferenceExpression) 
						{
							CodePropertyReferenceExpression exp = (CodePropertyReferenceExpression)assign.Left;
							string tmp_propertyName = exp.PropertyName;
							while (exp.TargetObject is CodePropertyReferenceExpression)
								exp = (CodePropertyReferenceExpression)exp.TargetObject;
							// Applies only to assignments whose chain roots at this cell type's
							// variable, for example cell.NumberFormat.NumberDecimalSeparator =
							// ....
							if (exp.TargetObject is CodeVariableReferenceExpression &&
								((CodeVariableReferenceExpression)exp.TargetObject).VariableName.Equals(variableName))
							{
								if (tmp_propertyName.Equals("NumberFormat") && assign.Right is CodeObjectCreateExpression)
								{
									createNumberFormat = true;
								}
								else
								{
									if (exp.PropertyName.Equals("NumberFormat"))
									{
										if (!createNumberFormat)
										{
											//add createNumberFormat statement
											statements.Insert(statements.IndexOf(statement), 
												new CodeAssignStatement(new CodePropertyReferenceExpression(exp.TargetObject, "NumberFormat"),
												new CodeCastExpression(typeof(NumberFormatInfo),																				
												new CodeMethodInvokeExpression(
												new CodePropertyReferenceExpression(new CodeObjectCreateExpression(typeof(CultureInfo), 
												new CodePrimitiveExpression(CultureInfo.CurrentCulture.Name), new CodePrimitiveExpression(false)),
												"NumberFormat"), "Clone"))));
											createNumberFormat = true;
											// Keeps i on the current statement after the creation
											// statement is inserted ahead of it.
											i++;
										}
										if (!equalNumberFormats)
										{
											// Looks up the descriptor by the assigned
											// sub-property's name and reads that property from
											// both the cell type's format and the culture default.
											tmp_pd = tmp_col[tmp_propertyName];
											tmp_value = tmp_pd.GetValue(generalCellType.NumberFormat);
											object defaultTmp_value = tmp_pd.GetValue(defaultNumberFormat);
											if (tmp_value is Array)
											{
												//properties: CurrencyGroupSizes, NumberGroupSizes, PercentGroupSizes  return array

												if (((Array)tmp_value).Length != ((Array)defaultTmp_value).Length)
													continue;

												bool equalValues = true;
												for (int indx=0; indx<((Array)tmp_value).Length; indx++)
												{
													if (!((Array)tmp_value).GetValue(indx).Equals(((Array)defaultTmp_value).GetValue(indx)))
													{
														equalValues = false;
														break;
													}
												}
												if (equalValues)
													goto _remove;
												else
													continue;
											}
											else
											{
												// Scalar sub-properties such as separators and
												// symbols stay only when they differ from the
												// culture default.
												if (!tmp_value.Equals(defaultTmp_value))
													continue;
											}
_remove:	statements.Remove(statement);
											// Compensates for the removal so that the following
											// statement is still visited.
											i--;
										}
									}
								}
							}
						}
					}
				}
			}
			// Returns the base result; when it is a statement collection, that collection now
			// contains the inserted and removed statements.
			return codeObject;
		}

        /// <summary>
        /// Holds a single DesignOnlyAttribute set to true.
        /// </summary>
        private static Attribute[] designTimeProperties = new Attribute[] { new DesignOnlyAttribute( true)};
    }
}
