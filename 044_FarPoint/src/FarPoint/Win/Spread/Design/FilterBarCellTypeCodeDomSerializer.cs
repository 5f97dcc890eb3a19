/*
 * Writes and reads designer code for filter bar cell types through the serializer registered for
 * BaseCellType, then edits its statements for the DateTimeFormatInfo and NumberFormatInfo
 * properties. In each of the two passes, the first nested assignment such as
 * `v.DateTimeFormatInfo.ShortDatePattern = ...` gets a preceding statement that assigns a clone of
 * the current culture's format. This happens unless an object-creation assignment to the property
 * came first. When the editor's equality check reports that the cell's format differs from the
 * culture's, nested assignments holding culture-default values are removed. Both passes start at
 * the statement count taken before the base serializer ran.
 */
using FarPoint.Win.Spread.CellType;
using System;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace FarPoint.Win.Spread.Design
{
	[EditorBrowsableAttribute(EditorBrowsableState.Never)]
	public class FilterBarCellTypeCodeDomSerializer : CodeDomSerializer
	{
		/// <summary>
		/// Filter array selecting properties marked DesignOnly(true).
		/// </summary>
		private static Attribute[] designTimeProperties = new Attribute[] { new System.ComponentModel.DesignOnlyAttribute(true) };
		
		/// <summary>
		/// Checks the arguments and returns what the BaseCellType serializer reads from the
		/// statements, or null when none is registered.
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
		{
			object result = null;
			if (manager == null)
			{
				throw new ArgumentNullException("manager");
			}
			if (!(codeObject is CodeStatementCollection))
			{
				throw new ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_CodeStatementCollectionExpected, "codeObject");
			}
			CodeDomSerializer serializer = (CodeDomSerializer)manager.GetSerializer(typeof(FarPoint.Win.Spread.CellType.BaseCellType), typeof(CodeDomSerializer));
			if (serializer != null)
			{
				result = serializer.Deserialize(manager, codeObject);
			}
			return result;
		}

		/// <summary>
		/// Requires a FilterBarCellType. A base result that is neither a collection starting with a
		/// variable declaration nor a variable reference, including null, is returned unedited.
		/// </summary>
		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			string variableName;
			// Passing useUserOverride false gives the culture's stock settings without the user's
			// overrides. This matches the `new CultureInfo(name, false)` emitted into the
			// generated code.
			CultureInfo currentCultureNeutral = new CultureInfo(CultureInfo.CurrentCulture.Name, false);
			DateTimeFormatInfo dateTimeFormat;
			if (manager == null)
			{
				throw new ArgumentNullException("manager");
			}
			if (!(value is FarPoint.Win.Spread.CellType.FilterBarCellType))
			{
				throw new ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_GeneralCellTypeExpected, "value");
			}
			Assembly assembly = typeof(CodeDomSerializer).Assembly;
			CodeStatementCollection statements = null;
			// Below major version 2 the statements go into the context collection, and the count
			// taken next bounds both passes to the new ones.
			if (assembly.GetName(false).Version.Major < 2)
			{
				statements = (CodeStatementCollection)manager.Context[typeof(CodeStatementCollection)];
			}
			FarPoint.Win.Spread.CellType.FilterBarCellType cellType = (FarPoint.Win.Spread.CellType.FilterBarCellType)value;
			Object result = null;
			int startIndex = 0;
			if (statements != null)
			{
				startIndex = statements.Count;
			}
			CodeDomSerializer serializer = (CodeDomSerializer)manager.GetSerializer(typeof(FarPoint.Win.Spread.CellType.BaseCellType), typeof(CodeDomSerializer));
			if (serializer != null)
			{
				result = serializer.Serialize(manager, value);
			}
			// A returned collection whose first statement declares a variable supplies both the
			// statements and the name. A variable reference supplies only the name, so any edits
			// then go into the context collection.
			if ((result is CodeStatementCollection) && (((CodeStatementCollection)result).Count > 0) && (((CodeStatementCollection)result)[0] is CodeVariableDeclarationStatement))
			{
				statements = (CodeStatementCollection)result;
				variableName = ((CodeVariableDeclarationStatement)((CodeStatementCollection)result)[0]).Name;
			}
			else
			{
				if (!(result is CodeVariableReferenceExpression))
				{
					return result;
				}
				variableName = ((CodeVariableReferenceExpression)result).VariableName;
			}
			#region Serialize DateTimeFormatInfo
			if ((statements != null) && (cellType.DateTimeFormatInfo != null))
			{
				dateTimeFormat = currentCultureNeutral.DateTimeFormat;
				bool equalDateTimeFormats = DateTimeFormatEditor.EqualDateTimeFormats(cellType.DateTimeFormatInfo, dateTimeFormat);

				PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(DateTimeFormatInfo));

				int index = startIndex;
				// isFirstVariableReference stops the scan at the first assignment rooted at
				// another variable once this cell's assignments have begun. isFirstDateTimeRef
				// records that the format object is already created, either by the base output or
				// by the insert below.
				bool isFirstVariableReference = false;
				bool isFirstDateTimeRef = false;

				for (; index < statements.Count; index++)
				{
					CodeStatement statement = statements[index];
					if (statement is CodeAssignStatement)
					{
						CodeAssignStatement assignStatement = (CodeAssignStatement)statement;
						if (assignStatement.Left is CodePropertyReferenceExpression)
						{
							CodePropertyReferenceExpression left = (CodePropertyReferenceExpression)assignStatement.Left;
							string propertyName = left.PropertyName;
							while (left.TargetObject is CodePropertyReferenceExpression)
							{
								left = (CodePropertyReferenceExpression)left.TargetObject;
							}
							if (left.TargetObject is CodeVariableReferenceExpression)
							{
								if (isFirstVariableReference && !((CodeVariableReferenceExpression)left.TargetObject).VariableName.Equals(variableName))
								{
									break;
								}
								if (((CodeVariableReferenceExpression)left.TargetObject).VariableName.Equals(variableName))
								{
									isFirstVariableReference = true;
									// propertyName is the outermost property and left.PropertyName
									// the innermost, so `v.DateTimeFormatInfo = new ...` sets the
									// flag, while `v.DateTimeFormatInfo.AMDesignator = ...` takes
									// the next branch.
									if (propertyName.Equals("DateTimeFormatInfo") && (assignStatement.Right is CodeObjectCreateExpression))
									{
										isFirstDateTimeRef = true;
									}
									else if (left.PropertyName.Equals("DateTimeFormatInfo"))
									{
										if (!isFirstDateTimeRef)
										{
											// Inserts `v.DateTimeFormatInfo =
											// (DateTimeFormatInfo)new CultureInfo(name,
											// false).DateTimeFormat.Clone()` ahead of the
											// statement. The index++ then points back at the
											// statement, which has moved one slot down.
											statements.Insert(statements.IndexOf(statement), new CodeAssignStatement(new CodePropertyReferenceExpression(left.TargetObject, "DateTimeFormatInfo"), new CodeCastExpression(typeof(DateTimeFormatInfo), new CodeMethodInvokeExpression(new CodePropertyReferenceExpression(new CodeObjectCreateExpression(typeof(CultureInfo), new CodeExpression[] { new CodePrimitiveExpression(CultureInfo.CurrentCulture.Name), new CodePrimitiveExpression(false) }), "DateTimeFormat"), "Clone", new CodeExpression[0]))));
											isFirstDateTimeRef = true;
											index++;
										}
										if (!equalDateTimeFormats)
										{
											// Compares the nested property's value on the cell
											// with the culture default. Arrays that differ in
											// length or in any element, and unequal scalars, keep
											// their statement.
											PropertyDescriptor descriptor = properties[propertyName];
											object val = descriptor.GetValue(cellType.DateTimeFormatInfo);
											object defaultValue = descriptor.GetValue(dateTimeFormat);
											if (val is Array)
											{
												if (((Array)val).Length != ((Array)defaultValue).Length)
												{
													continue;
												}
												bool differs = false;
												for (int i = 0; i < ((Array)val).Length; i++)
												{
													if (!((Array)val).GetValue(i).Equals(((Array)defaultValue).GetValue(i)))
													{
														differs = true;
														break;
													}
												}
												if (differs)
												{
													continue;
												}
											}
											else if (!propertyName.Equals("Calendar") && !val.Equals(defaultValue))
											{
												continue;
											}
											
											// Calendar falls through to removal whatever its
											// value. For example, with a changed ShortDatePattern,
											// an AMDesignator equal to the culture's is dropped
											// while the ShortDatePattern assignment stays. The
											// index-- makes the loop's increment land on the
											// following statement.
											statements.Remove(statement);
											index--;
										}
									}
								}
							}
						}
					}
				}
			}
			#endregion

			#region Serialize NumberFormatInfo
			// Runs the same pass for NumberFormatInfo, except that the scan does not stop at other
			// variables and no property name is exempt from the value check.
			if ((statements != null) && (cellType.NumberFormatInfo != null))
			{
				NumberFormatInfo numberFormat = currentCultureNeutral.NumberFormat;
				bool equalNumberFormats = NumberFormatEditor.EqualNumberFormats(cellType.NumberFormatInfo, numberFormat);

				PropertyDescriptorCollection numberProperties = TypeDescriptor.GetProperties(typeof(NumberFormatInfo));

				int numberIndex = startIndex;
				bool isFirstNumberRef = false;

				for (; numberIndex < statements.Count; numberIndex++)
				{
					CodeStatement numberStatement = statements[numberIndex];
					if (numberStatement is CodeAssignStatement)
					{
						CodeAssignStatement numberAssign = (CodeAssignStatement)numberStatement;
						if (numberAssign.Left is CodePropertyReferenceExpression)
						{
							CodePropertyReferenceExpression numberLeft = (CodePropertyReferenceExpression)numberAssign.Left;
							string numberPropertyName = numberLeft.PropertyName;
							while (numberLeft.TargetObject is CodePropertyReferenceExpression)
							{
								numberLeft = (CodePropertyReferenceExpression)numberLeft.TargetObject;
							}
							if ((numberLeft.TargetObject is CodeVariableReferenceExpression) && ((CodeVariableReferenceExpression)numberLeft.TargetObject).VariableName.Equals(variableName))
							{
								if (numberPropertyName.Equals("NumberFormatInfo") && (numberAssign.Right is CodeObjectCreateExpression))
								{
									isFirstNumberRef = true;
								}
								else if (numberLeft.PropertyName.Equals("NumberFormatInfo"))
								{
									if (!isFirstNumberRef)
									{
										// Inserts a clone of the culture's NumberFormat before the
										// first nested assignment and steps past the inserted
										// statement, as in the date-time pass.
										statements.Insert(statements.IndexOf(numberStatement), new CodeAssignStatement(new CodePropertyReferenceExpression(numberLeft.TargetObject, "NumberFormatInfo"), new CodeCastExpression(typeof(NumberFormatInfo), new CodeMethodInvokeExpression(new CodePropertyReferenceExpression(new CodeObjectCreateExpression(typeof(CultureInfo), new CodeExpression[] { new CodePrimitiveExpression(CultureInfo.CurrentCulture.Name), new CodePrimitiveExpression(false) }), "NumberFormat"), "Clone", new CodeExpression[0]))));
										isFirstNumberRef = true;
										numberIndex++;
									}

									if (!equalNumberFormats)
									{
										// For example, with a differing CurrencySymbol, a
										// NumberGroupSizes array equal to the culture's in length
										// and elements is removed, while the CurrencySymbol
										// assignment stays.
										PropertyDescriptor numberDescriptor = numberProperties[numberPropertyName];
										object numberValue = numberDescriptor.GetValue(cellType.NumberFormatInfo);
										object defaultNumberValue = numberDescriptor.GetValue(numberFormat);
										if (numberValue is Array)
										{
											if (((Array)numberValue).Length != ((Array)defaultNumberValue).Length)
											{
												continue;
											}
											bool numberDiffers = false;
											for (int j = 0; j < ((Array)numberValue).Length; j++)
											{
												if (!((Array)numberValue).GetValue(j).Equals(((Array)defaultNumberValue).GetValue(j)))
												{
													numberDiffers = true;
													break;
												}
											}
											if (numberDiffers)
											{
												continue;
											}
										}
										else if (!numberValue.Equals(defaultNumberValue))
										{
											continue;
										}

										statements.Remove(numberStatement);
										numberIndex--;
									}
								}
							}
						}
					}
				}
			}
			#endregion
			// When the base result was a statement collection, the edits above were made in that
			// same collection.
			return result;
		}

	}
}
