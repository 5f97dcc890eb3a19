/*
 * Declares an empty attribute, usable only on assemblies, in System.Drawing.
 */
namespace System.Drawing {
  using System;
  
  
  [AttributeUsage(AttributeTargets.Assembly)]
  internal class BitmapSuffixInSameAssemblyAttribute : Attribute {
  }
}
