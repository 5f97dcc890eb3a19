/*
 * Chooses how a collection is written to designer code by reading its DataSource property through
 * reflection: without a data source the items are serialized as an ordinary collection, and with
 * one the serializer for the base type is used instead.
 */
using System.ComponentModel.Design.Serialization;

namespace FarPoint.Win.Chart.Design {
    /// <summary>
    /// Serializer for the DataColumnCollection for the Label and Actual values
    /// </summary>
    public class CustomizedCollectionCodeDomSerializer : CollectionCodeDomSerializer {
        private const string DATAMEMBER = "DataSource";

        public override object Serialize(IDesignerSerializationManager manager, object value) {
            object obj=value.GetType().GetProperty(DATAMEMBER).GetValue(value, null);

            if (obj == null){
              return base.Serialize(manager, value);
            }
            else if (value is DoubleCollection){
              // Any DoubleCollection, subclasses included, goes to the serializer for
              // DoubleCollection's own base type.
              CodeDomSerializer baseSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(DoubleCollection).BaseType, typeof(CodeDomSerializer));
              return baseSerializer.Serialize(manager, value);
            }
            else{ 
              CodeDomSerializer baseSerializer = (CodeDomSerializer)manager.GetSerializer(value.GetType().BaseType, typeof(CodeDomSerializer));
              return baseSerializer.Serialize(manager, value); 
            }
        }
    }
}
