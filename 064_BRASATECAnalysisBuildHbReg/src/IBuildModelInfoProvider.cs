using BRASATEC.Data.Conjoint.Attributes.Abstractions;

namespace BRASATEC.Analysis.Build.HbReg
{
   /// <summary>
   /// Reports how a respondent came through the build.
   /// </summary>
   public enum BuildRespondentResultStatus
   {
      /// <summary>
      /// Nothing alarming
      /// </summary>
      OK,

      /// <summary>
      /// There are problems that are resolvable -- user filters.
      /// </summary>
      RejectedByRespFilter,

      /// <summary>
      /// There are problems that are not resolvable -- defaulted.
      /// </summary>
      NoneLeft
   }

   /// <summary>
   /// Objects that provide the model specification for a build
   /// </summary>
   public interface IBuildModelInfoProvider
   {
      /// <summary>
      /// Index of the variable the regression predicts.
      /// </summary>
      int DependentVariable { get; }
      int VariableSpecCount { get; }
      /// <summary>
      /// Fills the independent variable index and coding method for the specification at idx, which
      /// ranges up to VariableSpecCount.
      /// </summary>
      void GetVariableSpec(int idx, ref int independentVariable, ref AttributeCodingMethod codingMethod);
      string GetVariableSpecID(int idx);
      bool IncludeConstant { get;}
   }
}
