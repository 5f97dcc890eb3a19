/*
 * Generates designer code for a GroupInfoCollection. When the loaded CodeDom serializer assembly
 * is older than version 2, it builds one AddRange call by hand. To do this it resolves the
 * component that owns the collection property, finds that property type's public AddRange taking
 * one array, and passes an array of every item's expression. With newer assemblies the work goes
 * to whatever serializer the manager supplies for ICollection.
 */
using System;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Collections;
namespace FarPoint.Win.Spread.Design
{
	internal class GroupInfoCollectionCodeDomSerializer : CodeDomSerializer
	{
		private void OnCancel(object sender, EventArgs e)
		{
		}
		
		public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
		{
			return null;
		}
		
		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			Assembly assembly = typeof(CodeDomSerializer).Assembly;
			// The major version of the assembly that defines CodeDomSerializer chooses between the
			// hand-built path and the ICollection serializer.
			if (assembly.GetName(false).Version.Major < 2)
			{
				object obj2 = null;
				object obj3 = this.SerializeToExpression(manager, value);
				if (obj3 is CodePropertyReferenceExpression)
				{
					CodePropertyReferenceExpression left = (CodePropertyReferenceExpression) obj3;
					// The property reference's target is turned back into the live component so
					// TypeDescriptor can report the collection property's declared type.
					object component = this.DeserializeExpression(manager, null, left.TargetObject);
					PropertyDescriptor descriptor = TypeDescriptor.GetProperties(component)[left.PropertyName];
					Type propertyType = descriptor.PropertyType;
					MethodInfo[] methods = propertyType.GetMethods(BindingFlags.Public | BindingFlags.Instance);
					MethodInfo info5 = null;
					ParameterInfo[] parameters = null;
					foreach (MethodInfo info6 in methods)
					{
						if (info6.Name == "AddRange")
						{
							parameters = info6.GetParameters();
							// Only an AddRange with exactly one array parameter qualifies, and the
							// first such match is used.
							if ((parameters.Length == 1) && parameters[0].ParameterType.IsArray)
							{
								info5 = info6;
								break;
							}
						}
					}
					// Without a property reference or a matching AddRange, null is returned and no
					// code is written.
					if ((info5 != null) && (parameters != null))
					{
						obj2 = SerializeViaAddRange(manager, left, (GroupInfoCollection)value, info5, parameters[0], component);
					}
				}
				return obj2;
			}
			CodeDomSerializer serializer = (CodeDomSerializer) manager.GetSerializer(typeof(ICollection), typeof(CodeDomSerializer));
			if (serializer != null)
			{
				return serializer.Serialize(manager, value);
			}
			return null;
		}
		
		
		private object SerializeViaAddRange(IDesignerSerializationManager manager, CodePropertyReferenceExpression propRef, GroupInfoCollection collection, MethodInfo addRangeMethod, ParameterInfo parameter, object parent)
		{
			int count = collection.Count;
			CodeStatementCollection statements = new CodeStatementCollection();
			// An empty collection yields an empty statement collection rather than null.
			if (count == 0)
			{
				return statements;
			}
			ArrayList list = new ArrayList(count);
			int num2 = 0;
			while (num2 < count)
			{
				object obj2 = collection[num2];
				CodeExpression expression = this.SerializeToExpression(manager, obj2);
				// Items that produce no expression are left out of the array, and if none produce
				// one no statement is added.
				if (expression != null)
				{
					list.Add(expression);
				}
				num2++;
			}
			if (list.Count > 0)
			{
				// The array element type comes from the AddRange parameter, so two serializable
				// items give propRef.AddRange(new T[] { e0, e1 }), where T is that element type.
				CodeTypeReference createType = new CodeTypeReference(parameter.ParameterType.GetElementType());
				CodeArrayCreateExpression expression2 = new CodeArrayCreateExpression();
				expression2.CreateType = createType;
				foreach (CodeExpression expressionToAdd in list)
				{
					expression2.Initializers.Add(expressionToAdd);
				}
				CodeMethodReferenceExpression method = new CodeMethodReferenceExpression(propRef, addRangeMethod.Name);
				CodeMethodInvokeExpression expression4 = new CodeMethodInvokeExpression();
				expression4.Method = method;
				expression4.Parameters.Add(expression2);
				statements.Add(new CodeExpressionStatement(expression4));
			}
			return statements;
		}
	}
}
