using System;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;

namespace FarPoint.Win.Chart.Design {

    /// <summary>
    /// Represents the Null item string collection code dom serializer.
    /// </summary>
    public class NullItemStringCollectionCodeDomSerializer : CollectionCodeDomSerializer {

      /// <summary>
      /// Returns a serialized version of the specified object.
      /// </summary>
      /// <param name="manager">IDesignerSerializationManager</param>
      /// <param name="value">object</param>
      /// <returns>serialized version of the specified object</returns>
        public override object Serialize(IDesignerSerializationManager manager, object value) {
          // try to serialize the string thats null to String.Empty
          StringCollection collection =value as StringCollection;
          // Nulls become empty strings before serializing, so the generated Add calls get a string
          // literal.
          if (collection!=null && collection.DataSource==null){
            for (int i=0;i<collection.Count;i++){
              if (string.IsNullOrEmpty(collection[i])) {
                collection[i]=String.Empty;
              }
            }
            return base.Serialize(manager, value);
          }
          else if (value is EnhanceStringCollection){
              CodeDomSerializer baseSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(StringCollection).BaseType, typeof(CodeDomSerializer));
              return baseSerializer.Serialize(manager, value);
          }
          else{ 
              CodeDomSerializer baseSerializer = (CodeDomSerializer)manager.GetSerializer(value.GetType().BaseType, typeof(CodeDomSerializer));
              return baseSerializer.Serialize(manager, value); 
          }
      }
   }
}
