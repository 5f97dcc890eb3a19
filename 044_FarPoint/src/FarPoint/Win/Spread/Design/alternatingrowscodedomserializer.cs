/*
 * Writes designer code for an AlternatingRows collection. For each entry it builds a Get(i) call
 * on the collection's own expression, links that call to the row, and has the base serializer emit
 * the row's non-design-only properties against it. A Count assignment is placed ahead of those
 * statements whenever the count is not 2. Deserialize always returns null.
 */
using System;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using FarPoint.Win.Spread.DesignTime;

namespace FarPoint.Win.Spread.Design
{
	internal class AlternatingRowsCodeDomSerializer : CodeDomSerializer
	{
		private static Attribute[] designTimeProperties = new Attribute[] { new DesignOnlyAttribute(true)};
		private static Attribute[] runTimeProperties = new Attribute[] { new DesignOnlyAttribute(false)};
        
        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
		{
			return null;
		}

		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			AlternatingRows rows;
			AlternatingRow row;
			CodeStatementCollection collection = null;
			CodeExpression expression;
			CodeExpression newExpr;
			
			Assembly serializerAssm = typeof(CodeDomSerializer).Assembly;
			object val;
			int originalLength = 0;

			if (!(value is AlternatingRows))
			{
				throw new ArgumentException(ExceptionStrings.RalraNo_AlternatingRowsExpected, "value");
			}
			rows = (AlternatingRows)value;
			object owner = rows.Parent;
			// With a CodeDomSerializer assembly below major version 2, output is appended to the
			// context's existing statement collection, and originalLength marks where this call's
			// output starts. Otherwise a new collection is built.
			if (serializerAssm.GetName(false).Version.Major < 2)
			{
				collection = (CodeStatementCollection)manager.Context[typeof(CodeStatementCollection)];
			}
			if (collection == null)
			{
				collection = new CodeStatementCollection();
			}
			else
			{
				originalLength = collection.Count;
			}
			expression = null;
			ExpressionContext context = (ExpressionContext)manager.Context[typeof(ExpressionContext)];
			if (context != null)
			{
				expression = context.Expression;
			}
			if (expression == null)
			{
				return null;
			}
			for (int i = 0; i < rows.Count; i++)
			{
				row = rows[i];
				newExpr = new CodeMethodInvokeExpression(expression, "Get", new CodePrimitiveExpression(i));
				// The row must be linked to its Get(i) expression before SerializeProperties runs,
				// so that its property statements target that call. Older serializers read a
				// pushed CodeValueExpression; newer ones use the non-public SetExpression, found
				// by reflection.
				if (serializerAssm.GetName(false).Version.Major < 2)
				{
					val = serializerAssm.CreateInstance("System.ComponentModel.Design.Serialization.CodeValueExpression", false, BindingFlags.CreateInstance, null, new object[] { newExpr, row }, null, null);
					manager.Context.Push(val);
				}
				else
				{
					var SafeSetExpression = typeof(CodeDomSerializer).GetMethod("SetExpression", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod,
					null, new Type[] { typeof(IDesignerSerializationManager), typeof(object), typeof(CodeExpression) }, null);
					if (SafeSetExpression != null)
					{
						SafeSetExpression.Invoke(this, new object[] { manager, row, newExpr });
					}
				}
				try
				{
					this.SerializeProperties(manager, collection, row, runTimeProperties);
				}
				finally
				{
					if (serializerAssm.GetName(false).Version.Major < 2)
					{
						manager.Context.Pop();
					}
				}
			}
			if (rows.Count != 2)
			{
				// Inserting at originalLength puts Count before this call's row statements. For
				// example, with 5 earlier statements and several added for rows, Count lands at
				// index 5; if the rows added nothing, it is appended.
				if (originalLength < collection.Count)
				{
					collection.Insert(originalLength, new CodeAssignStatement(new CodePropertyReferenceExpression(expression, "Count"), new CodePrimitiveExpression(rows.Count)));
				}
				else
				{
					collection.Add(new CodeAssignStatement(new CodePropertyReferenceExpression(expression, "Count"), new CodePrimitiveExpression(rows.Count)));
				}
			}
			return collection;
		}
	}
}
