/*
 * Serializes SpreadChart components for the designer. When the chart's sheet belongs to a RalraNo
 * that serializes as a resource, the standard component serializer runs with a temporary
 * type-descriptor filter that hides properties declared by SpreadChart itself. The chart's
 * creation statement is then rewritten to fetch the existing chart from the spread by sheet and
 * chart index, instead of constructing a new one. In every other case, or when that path yields
 * null, the standard component serializer or the base class does the work. Deserialization always
 * goes to the component serializer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.DesignTime;
using System.Diagnostics.CodeAnalysis;

namespace FarPoint.Win.Spread.Design
{

    internal class SpreadChartCodeDomSerializer : CodeDomSerializer
    {
        /// <summary>
        /// Wraps the previously registered filter service: that service runs first, then properties
        /// are stripped from the result, while attributes and events pass through unchanged.
        /// </summary>
        private class ChartFilterService : ITypeDescriptorFilterService
        {
            public ITypeDescriptorFilterService oldService;

            public ChartFilterService(ITypeDescriptorFilterService oldService_)
            {
                oldService = oldService_;
            }

            public bool FilterAttributes(IComponent component, IDictionary attributes)
            {
                if (oldService != null)
                {
                    oldService.FilterAttributes(component, attributes);
                }
                // Returning true lets TypeDescriptor cache the filtered result.
                return true;
            }

            public bool FilterEvents(IComponent component, IDictionary events)
            {
                if (oldService != null)
                {
                    oldService.FilterEvents(component, events);
                }
                return true;
            }

            public bool FilterProperties(IComponent component, IDictionary properties)
            {
                if (oldService != null)
                {
                    oldService.FilterProperties(component, properties);
                }

                // Keys are gathered first because removing entries from the dictionary while
                // enumerating it would throw.
                List<object> propkeys = new List<object>();
                Type itemType = typeof(SpreadChart);
                foreach (DictionaryEntry de in properties)
                {
                    PropertyDescriptor pd = (PropertyDescriptor)de.Value;
                    // ComponentType is the declaring type, so only members declared on SpreadChart
                    // itself are removed; inherited members and ContextMenuStrip stay.
                    if (pd.ComponentType == itemType && !pd.Name.Equals("ContextMenuStrip"))
                    {
                        propkeys.Add(de.Key);
                    }
                }
                if (propkeys.Count > 0)
                {
                    foreach (string propName in propkeys)
                    {
                        properties.Remove(propName);
                    }
                }

                return true;
            }
        }



        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }
            // Any value that is not a SpreadChart, null included, raises ArgumentNullException.
            if (!(value is SpreadChart))
            {
                throw new ArgumentNullException("value");
            }
            SpreadChart chart = (SpreadChart)value;
            // A chart not on a sheet, or on a sheet without a RalraNo, goes straight to the
            // default serializers below.
            SheetView sheetView = chart.GetSheetView();
            if (sheetView != null)
            {
                RalraNo spread = sheetView.RalraNo;
                if (spread != null)
                {
                    // Only this route uses the filtered, rewritten output; a null result falls
                    // through to the default serializers.
                    if (spread.ShouldSerializeAsResource())
                    {
                        object result = SerializeChart(manager, sheetView, chart);
                        if (result != null)
                        {
                            return result;
                        }
                    }
                }

            }
            // The manager's component serializer is used first, with the base implementation as
            // the last resort.
            CodeDomSerializer serializer = (CodeDomSerializer)manager.GetSerializer(typeof(Component), typeof(CodeDomSerializer));
            if (serializer != null)
            {
                return serializer.Serialize(manager, value);
            }

            return base.Serialize(manager, value);
        }

        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            object obj = null;

            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }
            if (!(codeObject is CodeStatementCollection))
            {
                throw new ArgumentException(ExceptionStrings.RalraNo_CodeStatementCollectionExpected, "codeObject");
            }

            // There is no chart-specific handling here; null is returned when the manager offers
            // no component serializer.
            CodeDomSerializer serializer = (CodeDomSerializer)manager.GetSerializer(typeof(Component), typeof(CodeDomSerializer));
            if (serializer != null)
            {
                obj = serializer.Deserialize(manager, codeObject);
            }
            return obj;
        }

        private object SerializeChart(IDesignerSerializationManager manager, SheetView sheetView, SpreadChart chart)
        {
            CodeStatementCollection statements = null;
            CodeDomSerializer objSerialized;
            object result = null;

            objSerialized = (CodeDomSerializer)manager.GetSerializer(typeof(Component), typeof(CodeDomSerializer));

            if (objSerialized != null)
            {
                bool filterAdded = false;
                ITypeDescriptorFilterService oldService = null;
                Type t = typeof(ITypeDescriptorFilterService);
                // The filter is installed only when the manager offers an IServiceContainer;
                // without one the chart is serialized unfiltered.
                IServiceContainer container = manager.GetService(typeof(IServiceContainer)) as IServiceContainer;
                if (container != null)
                {
                    oldService = container.GetService(t) as ITypeDescriptorFilterService;
                    // The existing registration is removed first because AddService refuses a type
                    // that is already registered.
                    container.RemoveService(t);
                    container.AddService(t, new ChartFilterService(oldService));
                    filterAdded = true;
                }

                result = objSerialized.Serialize(manager, chart);

                // The previous filter service is put back once the chart's statements have been
                // produced.
                if (filterAdded)
                {
                    container.RemoveService(t);
                    container.AddService(t, oldService);
                }

                string objName = manager.GetName(chart);
                // Rewriting needs the chart's name and a statement collection; any other result is
                // returned as produced.
                if (!String.IsNullOrEmpty(objName) && result is CodeStatementCollection)
                {
                    int stCount;
                    if ((stCount = ((CodeStatementCollection)result).Count) > 0)
                    {
                        RalraNo spread = sheetView.RalraNo;
                        string sheetName = manager.GetName(sheetView);
                        string spreadName = manager.GetName(spread);
                        statements = (CodeStatementCollection)result;
                        // Each replacement is a RemoveAt followed by an Insert at the same index,
                        // so the cached count and the positions stay valid during the loop.
                        for (int stIdx = 0; stIdx < stCount; stIdx++)
                        {
                            CodeStatement statement = statements[stIdx];
                            if (statement is CodeAssignStatement)
                            {
                                CodeAssignStatement assign = (CodeAssignStatement)statement;
                                // Only assignments to the chart's own name whose right side
                                // constructs an object are replaced; assignments that set
                                // properties on the chart are kept.
                                if (assign.Left is CodeFieldReferenceExpression && objName.Equals(((CodeFieldReferenceExpression)assign.Left).FieldName))
                                {
                                    if (assign.Right is CodeObjectCreateExpression)
                                    {
                                        CodeFieldReferenceExpression fRef = assign.Left as CodeFieldReferenceExpression;
                                        statements.RemoveAt(stIdx);
                                        CodeExpression spreadRef =
                                            new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), spreadName);
                                        // For a field, chart 0 on sheet 1 of spread1 becomes
                                        // this.chart1 = this.spread1.GetSheet(1).GetChart(0).
                                        CodeMethodInvokeExpression sheetRef = new CodeMethodInvokeExpression(spreadRef, "GetSheet", new CodePrimitiveExpression(sheetView.RalraNo.Sheets.IndexOf(sheetView)));
                                        CodeMethodInvokeExpression chartRef = new CodeMethodInvokeExpression(sheetRef, "GetChart", new CodePrimitiveExpression(sheetView.Charts.IndexOf(chart)));
                                        statements.Insert(stIdx, new CodeAssignStatement(fRef, chartRef));
                                    }
                                }
                                else if (assign.Left is CodeVariableReferenceExpression && objName.Equals(((CodeVariableReferenceExpression)assign.Left).VariableName))
                                {
                                    if (assign.Right is CodeObjectCreateExpression)
                                    {
                                        CodeVariableReferenceExpression varRef = assign.Left as CodeVariableReferenceExpression;
                                        statements.RemoveAt(stIdx);
                                        CodeExpression spreadRef =
                                            new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), spreadName);
                                        // For a local variable the same lookup uses indexers:
                                        // chart1 = this.spread1.Sheets[1].Charts[0].
                                        CodeArrayIndexerExpression sheetRef = new CodeArrayIndexerExpression(new CodePropertyReferenceExpression(spreadRef, "Sheets"), new CodePrimitiveExpression(spread.Sheets.IndexOf(sheetView)));
                                        CodeArrayIndexerExpression chartRef = new CodeArrayIndexerExpression(new CodePropertyReferenceExpression(sheetRef, "Charts"), new CodePrimitiveExpression(sheetView.Charts.IndexOf(chart)));
                                        statements.Insert(stIdx, new CodeAssignStatement(varRef, chartRef));
                                    }
                                }
                            }
                        }
                    }
                }

            }
            // The result is null when the manager has no component serializer, and otherwise the
            // possibly rewritten output.
            return result;
        }
    }
}
