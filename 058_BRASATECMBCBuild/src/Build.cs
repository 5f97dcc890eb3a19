/*
 * Turns choice-task data into design matrices for a model build and checks the model first. Open
 * opens the data file, reads demographics when they are available, and rejects model specs whose
 * codings or dependencies break the rules. After that, repeated GetNextRespondent calls read one
 * respondent at a time. Each one gets a filter, a weight and covariates, and each included task
 * becomes an X matrix with one row per dependent category plus a one-hot Y. The static helpers
 * walk the model specs in the same order, skipping unmodelled and Continuous specs, to give column
 * labels, block widths and constraint column pairs; Code builds X for a single task vector;
 * Dispose closes the data file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Application;
using BRASATEC.Application.Licensing;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.HB;
using BRASATEC.Data.MBC;

namespace BRASATEC.MBC.Build
{
  /// <summary>
  /// Holds the open data file and the providers passed to Open, plus dependent-variable facts
  /// cached there, so each GetNextRespondent call can code tasks without looking them up again.
  /// </summary>
  public class Build : IDisposable
  {
    /// <summary>
    /// Opened in Open, read forward by GetNextRespondent, and closed by Dispose.
    /// </summary>
    private IDataFile Data;
    private IDemographicData Demographics;
    private ITaskListInfo TaskList;
  	private IRespondentFilterInfo RespFilters;
  	private IRespondentWeightInfo RespWeights;
  	private IAlphaMatrixInfo AlphaMatrix;
  	private IVariableInfo VariableInfo;
  	private IBuildModelInfoProvider Model;

  	/// <summary>
  	/// Stays -1 until Open copies it from the model; it indexes each task's Variables array for the
  	/// Y value.
  	/// </summary>
  	private int iDependentVariable = -1;
  	/// <summary>
  	/// Sets the row count of every X block and the length of every Y vector.
  	/// </summary>
  	private int iNumDependentCategories = -1;
  	/// <summary>
  	/// Index of the dependent category flagged as offstate, or -1 if none is flagged;
  	/// GetNextRespondent passes it to AlternativeSpecificConstant.Code.
  	/// </summary>
  	private int iOffstate = -1;

  	/// <summary>
  	/// Returns a ready Build or throws an exception whose message names the first rule the model
  	/// breaks; progress is used only while the demographic file is read.
  	/// </summary>
  	public static Build Open(IData data, IDemographicData demographics, ITaskListInfo tasklist, IRespondentFilterInfo respfilters, IRespondentWeightInfo respweights, IAlphaMatrixInfo alphamatrix, IVariableInfo varinfo, IBuildModelInfoProvider model, IProgressMeter progress)
		{
			try
			{
  			Build build = new Build();
	  		build.Data = data.OpenDataFile();
        build.Demographics = demographics;
        // Demographics must be read before the filter check below, because that check counts
        // DemographicLabels.
        if (demographics.IsDemographicDataAvailable)
		  	  demographics.ReadDemographicFile(progress);
		  	build.TaskList = tasklist;
        build.RespFilters = respfilters;

        if (demographics.IsDemographicDataAvailable && build.RespFilters != null && build.RespFilters.Enabled)
        {
          // A filter variable is rejected only when it is greater than the label count, so with 5
          // labels a filter on 6 throws while one on 5 passes.
          if (build.RespFilters.FilterVariables.Where(f => f > demographics.DemographicLabels.Count()).Count() > 0)
            throw new Exception("A respondent filter is defined for a demographic variable that does not exist in the file.");
        }
        
        build.RespWeights = respweights;
        build.AlphaMatrix = alphamatrix;
		  	build.VariableInfo = varinfo;
				build.Model = model;

  			// get the dependent variable
        build.iDependentVariable = model.DependentVariable;
        build.iNumDependentCategories = varinfo.GetVariableCategoryCount(build.iDependentVariable);

        // get the offstate
        for (int i = 0; i < build.iNumDependentCategories; i++)
        {
          if (varinfo.GetVariableCategoryOffstate(build.iDependentVariable, i) == true)
            build.iOffstate = i;
        }

				//check to make sure everything fits the rules
				for ( int s = 0 ; s < model.NumVariableSpecs ; s++ )
				{
					// A non-group spec names one variable id; a group spec names a label and
					// several ids.
					if ( !model.IsGroup(s) )
					{
						int iID = -1;
						AttributeCodingMethod iCoding = AttributeCodingMethod.Linear;
						int[] aintColAssociations = null;

						// GetVariableSpec fills the id, the coding and the column associations
						// through ref parameters.
						model.GetVariableSpec(s, ref iID , ref iCoding , ref aintColAssociations);

						//skip variables not in the model
			  		if ( iID != -1 )
			  		{
			        switch (iCoding)
			    		{
			    			case AttributeCodingMethod.Linear:
			    			case AttributeCodingMethod.Logarithmic:
				          // Linear and Logarithmic codings use the category values, so a variable
				          // whose values are all zero is refused here rather than coded into
				          // meaningless columns.
				          if (varinfo.GetVariableCategoryValues(iID).Where(d => d != 0).Count() == 0)
				            throw new Exception(string.Format("The category values for {0} are uninitialized.  Values can be set on the Variables tab.", varinfo.GetVariableLabel(iID)));
				          break;
			    		}

				  		// The dependent variable may not depend on a variable that also appears as
				  		// a predictor in the model.
				  		if ( varinfo.DoesDependencyExist(build.iDependentVariable) && varinfo.GetDependencyVariable(build.iDependentVariable) == iID )
				  			throw new Exception("The model specifies an independent variable upon which the dependent variable is conditional.");
			  		}
					}
		  		else
		  		{
		    		string strLabel = string.Empty;
		    		int[] aiID = null;
		    		AttributeCodingMethod coding = AttributeCodingMethod.Linear;
		    		int[] aintColAssociations = null;

		        // The group overload returns the group label and member ids instead of a single
		        // id.
		        model.GetVariableSpec(s , ref strLabel , ref aiID , ref coding , ref aintColAssociations);

		        switch (coding)
		      	{
		      		case AttributeCodingMethod.Linear:
		      		case AttributeCodingMethod.Logarithmic:
		            // Every member of the group must have at least one nonzero category value, not
		            // just some of them.
		            foreach(int i in aiID)
		            {
		              if (varinfo.GetVariableCategoryValues(i).Where(d => d != 0).Count() == 0)
		                throw new Exception(string.Format("The category values for {0} are uninitialized.  Values can be set on the Variables tab.", varinfo.GetVariableLabel(i)));
		            }
		            break;
		      	}
		      
	  		  // The group fails if any one of its members is the variable the dependent variable
	  		  // depends on.
	  		  if (varinfo.DoesDependencyExist(build.iDependentVariable) && aiID.Contains(varinfo.GetDependencyVariable(build.iDependentVariable)))
	  				throw new Exception("The model specifies an independent variable upon which the dependent variable is conditional.");
		  		}
		  	}
		
			  return build;
			}
			catch (Exception)
			{
			  throw;
			}
		}

		/// <summary>
		/// Flattens one respondent into a single matrix. Each task's X gets Y appended as its last
		/// column, and the task blocks are stacked vertically. With 3 categories and a 3x4 X, each
		/// task gives 3x5, so two tasks give 6x5. When no respondent is left, null is returned and
		/// strRespID is not changed.
		/// </summary>
		public BuildRespondentResponse GetNextRespondent(ref string strRespID, ref double[,] aadBuild)
		{
      BuildRespondentResponse response = BuildRespondentResponse.OK;
      
		  BuildRespondent buildrespondent = GetNextRespondent(ref response);
		  if (buildrespondent == null)
		  	return response;
      
      strRespID = buildrespondent.ID;

      // Reset so that a rejected respondent, or one with no tasks, comes back with a null matrix.
      aadBuild = null;
    
      if (buildrespondent.Tasks != null && buildrespondent.Tasks.Length > 0)
      {
      	foreach (BuildRespondent.Task task in buildrespondent.Tasks)
      	{
  		    if (aadBuild == null)
  		      aadBuild = task.X.ConcatColumn(task.Y);
  		    else
  		      aadBuild = aadBuild.ConcatRows(task.X.ConcatColumn(task.Y));
  		  }
      }

      return response;
    }

		/// <summary>
		/// Calls the main overload and drops the status. A rejected respondent still comes back as
		/// a non-null object with no tasks, and only the end of the data gives null.
		/// </summary>
		public BuildRespondent GetNextRespondent()
		{
BuildRespondentResponse response = BuildRespondentResponse.OK;
		return GetNextRespondent(ref response);
	}
	
		/// <summary>
		/// Reads the next respondent, applies the demographic filter, weight and covariates, and
		/// codes each included task. It returns null only at the end of the data, and the result is
		/// reported through response.
		/// </summary>
		public BuildRespondent GetNextRespondent(ref BuildRespondentResponse response)
    {
      Respondent respondent = new Respondent();
      
      // End of data is the only path that returns null, and it sets NoneLeft.
      if (!Data.ReadNextRespondent(out respondent))
      {
      	response = BuildRespondentResponse.NoneLeft;
				return null;
			}
			
      try
      {
      	BuildRespondent respondentInfo = new BuildRespondent();
        respondentInfo.ID = respondent.RespondentID;
				// The default weight of 1 stays unless a weighting variable is configured and
				// demographics are found.
				respondentInfo.Weight = 1;
			
			  if (Demographics.IsDemographicDataAvailable)
				{
  			  double[] demo = null;
  				// Demographic rows are matched by respondent ID.
  				if (Demographics.GetRespondent(respondentInfo.ID, out demo))
  				{
  			    //first check to see if the respondent qualifies according to respondent filters
             if (RespFilters != null && RespFilters.Enabled && RespFilters.IsQualified(demo) == false)
             {
              response = BuildRespondentResponse.RejectedByRespFilter;
              // A filtered-out respondent is returned with ID and weight 1 only: weighting and
              // covariates are not applied and no tasks are coded.
              return respondentInfo; //don't return dependent variables for fails
             }

						// A weighting variable of 0 means weighting is off.
						if (RespWeights != null && RespWeights.GetRespondentWeightingVariable() != 0)
							respondentInfo.Weight = RespWeights.GetRespondentWeight(demo);

            // update the code if the alpha matrix is of the covariate type
            if(AlphaMatrix != null && AlphaMatrix.Type == AlphaMatrixType.Covariates)
              respondentInfo.Demographics = AlphaMatrix.CodeCovariates(demo);
  				}
  				else
  				{
            // A respondent missing from the demographics file is fatal only if filters, weights or
            // covariates need the demographics. Otherwise the respondent is built with weight 1.
            bool bException = false;
            if (RespFilters != null && RespFilters.Enabled)
              bException = true;
            if (RespWeights != null && RespWeights.GetRespondentWeightingVariable() != 0)
              bException = true;
            if (AlphaMatrix != null && AlphaMatrix.Type == AlphaMatrixType.Covariates)
              bException = true;
              
            if (bException == true)
              throw new Exception(string.Format("A respondent ({0}) could not be found in the demographics file.", respondent.RespondentID));
  				}
	      }
        
        List<BuildRespondent.Task> tasks = new List<BuildRespondent.Task>();
			
				// A null TaskList includes every task.
				for (int iTask=0; iTask < respondent.Tasks.Length; iTask++)
				{
					//is this task to be built?
					if (TaskList == null || TaskList.GetIncludeTask(iTask) == true)
					{
				  	BRASATEC.Data.MBC.Respondent.Task currentTask = respondent.Tasks[iTask];

				  	// For a conditional dependent variable, the task is kept only if the
				  	// independent variable's category is in the allowed list. Data values are
				  	// 1-based, so a value of 3 is checked as category 2.
				  	if (VariableInfo.DoesDependencyExist(iDependentVariable))
				  	{
				  	  int iIndependentVariable = -1;
				  	  int[] aiCategories = null;
				  	  
				  	  VariableInfo.GetDependency(iDependentVariable, ref iIndependentVariable, ref aiCategories);
				  	  
				  	  //if the dependency value does not exists, don't create a model
				  	  if (!aiCategories.Contains(Convert.ToInt32(currentTask.Variables[iIndependentVariable]) - 1))
				  	    continue; //skip this task
				  	}

					// X starts with one row per dependent category and no columns; the constant
					// and each modelled spec then append their columns from left to right.
					var xdata = new double[iNumDependentCategories,0];
				  	
				  	//check to see if an alternative specific constant is to be included
  				  if (Model.IncludeAlternativeSpecificConstant)
            xdata = xdata.ConcatColumns(AlternativeSpecificConstant.Code(iNumDependentCategories, iOffstate));

					//now build the xdata
					for ( int s = 0 ; s < Model.NumVariableSpecs ; s++ )
					{
												
						if ( !Model.IsGroup(s) )
						{
							int iID = -1;
							AttributeCodingMethod iCoding = AttributeCodingMethod.Linear;
							int[] aintColAssociations = null;
							
							Model.GetVariableSpec(s , ref iID , ref iCoding , ref aintColAssociations);
							
							//skip variables not in the model
							if ( iID == -1 )
								continue;

							switch ( iCoding )
							{
								// This continue moves on to the next spec, so Continuous specs add
								// no columns.
								case AttributeCodingMethod.Continuous:
									continue;
								
								case AttributeCodingMethod.PartWorth:
									// double.Epsilon marks a missing value in the task data.
									if (currentTask.Variables[iID] != double.Epsilon)
									{
										// The part-worth code is written only into the rows listed
										// in aintColAssociations, and other rows stay zero. With 3
										// categories and associations {0,2}, rows 0 and 2 get the
										// code and row 1 is zeros.
										int[] aintTemp = IndependentVariableCoder.PartWorth(VariableInfo , iID , Convert.ToInt32(currentTask.Variables[iID]) - 1);
		  							var adTemp = new double[iNumDependentCategories,aintTemp.Length];
			  			  			for ( int iDepend = 0 ; iDepend < aintColAssociations.Length ; iDepend++ )
											{
		  									for ( int i = 0 ; i < aintTemp.Length ; i++ )
		  										adTemp[aintColAssociations[iDepend],i] = aintTemp[i];
		  								}
		  								xdata = xdata.ConcatColumns(adTemp);
          						}
									else
									{
										
  	  								// A missing value still takes up a zero block of category
  	  								// count minus one columns, so the column layout stays the same
  	  								// across tasks.
  	  								var adTemp = new double[iNumDependentCategories,VariableInfo.GetVariableCategoryCount(iID) - 1];
  	  								xdata = xdata.ConcatColumns(adTemp);
		  	  					}
									break;
								case AttributeCodingMethod.Linear:
  								// A linear spec adds one column. It stays zero in all rows when
  								// the value is missing and in rows that are not associated.
  								var adTempLinear = new double[iNumDependentCategories,1];
  								if (currentTask.Variables[iID] != double.Epsilon)
  								{
  									double dTemp = IndependentVariableCoder.Linear(VariableInfo , iID , Convert.ToInt32(currentTask.Variables[iID]) - 1);
		  							for (int iDepend = 0; iDepend < aintColAssociations.Length; iDepend++)
										adTempLinear[aintColAssociations[iDepend], 0] = dTemp;
  								}

  								xdata = xdata.ConcatColumns(adTempLinear);
		  						break;

								case AttributeCodingMethod.Logarithmic:
  								var adTempLogLinear = new double[iNumDependentCategories,1];
  								if (currentTask.Variables[iID] != double.Epsilon)
  								{
  									double dTemp = IndependentVariableCoder.LogLinear(VariableInfo , iID , Convert.ToInt32(currentTask.Variables[iID]) - 1);
		  							for (int iDepend = 0; iDepend < aintColAssociations.Length; iDepend++)
										  adTempLogLinear[aintColAssociations[iDepend], 0] = dTemp;
  								}

  								xdata = xdata.ConcatColumns(adTempLogLinear);
		  						break;

								// CategoryValue copies the raw data value into the column rather
								// than treating it as a category index.
								case AttributeCodingMethod.CategoryValue:
  								var adTempValue = new double[iNumDependentCategories,1];
  								if (currentTask.Variables[iID] != double.Epsilon)
  								{
  									for (int iDepend = 0; iDepend < aintColAssociations.Length; iDepend++)
										  adTempValue[aintColAssociations[iDepend], 0] = currentTask.Variables[iID];
  								}

  								xdata = xdata.ConcatColumns(adTempValue);
		  						break;
								
								default:
									// Any other coding value stops the build.
									throw new Exception("Invalid coding");
							}
						}
						else
						{
							string strLabel = string.Empty;
							int[] aiID = null;
							AttributeCodingMethod i_coding = AttributeCodingMethod.Linear;
							int[] aintColAssociations = null;
							
							Model.GetVariableSpec(s , ref strLabel , ref aiID , ref i_coding , ref aintColAssociations);
							
		  				switch (i_coding)
							{
								case AttributeCodingMethod.Continuous:
									continue;
								
								case AttributeCodingMethod.PartWorth:
								  // Each member is coded separately, and member i's code goes into
								  // row aintColAssociations[i]. The block width comes from the
								  // first member's code, so no member's code may be longer than
								  // that.
								  List<int[]> temps = new List<int[]>();
									foreach (int iID in aiID)
									{
										if (currentTask.Variables[iID] != double.Epsilon)
  									  temps.Add(IndependentVariableCoder.PartWorth(VariableInfo , iID , Convert.ToInt32(currentTask.Variables[iID]) - 1));
  									else
  									  temps.Add(new int[VariableInfo.GetVariableCategoryCount(iID) - 1]);
  								}

								  var adTemp = new double[iNumDependentCategories, temps[0].Length];
  							  for (int i = 0; i < temps.Count; i++)
  							  {
  							    int iColAssoc = aintColAssociations[i];
  							    for (int j = 0; j < temps[i].Length; j++)
  							      adTemp[iColAssoc,j] = temps[i][j];
  							  }
  							  
  							  xdata = xdata.ConcatColumns(adTemp);
		  						break;

		  						//for continuous coding, consider all of the levels associated with the attributes in this variable
								case AttributeCodingMethod.Linear:
                  // A linear group pools the category values of all members, then centres each
                  // value on the pooled mean and scales it by the pooled range. With members
                  // valued {1,2} and {3,4}, the mean is 2.5 and the range is 3, so a value of 4
                  // codes as 0.5.
                  List<double> linearvalues = new List<double>();
                  foreach (int iVarID in aiID)
                    linearvalues.AddRange(VariableInfo.GetVariableCategoryValues(iVarID));
                  
                  double min = linearvalues.Min();
                  double max = linearvalues.Max();
  								var adTempLinear = new double[iNumDependentCategories,1];
                  
								  for (int i = 0; i < aiID.Length; i++)
								  {
								    int iVarID = aiID[i];
								    if (currentTask.Variables[iVarID] != double.Epsilon)
								    {
								      // Data values are 1-based, and GetVariableCategoryValue
								      // takes a 0-based category.
								      int iCategory = Convert.ToInt32(currentTask.Variables[iVarID]) - 1;
								      int iColAssoc = aintColAssociations[i];
								      adTempLinear[iColAssoc, 0] = (VariableInfo.GetVariableCategoryValue(iVarID, iCategory) - linearvalues.Average()) / (max - min);
								    }
								  }
  								
  								xdata = xdata.ConcatColumns(adTempLinear);
		  						break;

		  						//for continuous coding, consider all of the levels associated with the attributes in this variable
								case AttributeCodingMethod.Logarithmic:
                  // Same scheme as the linear group, but on natural logs of the category values,
                  // so the pooled mean, max and min are all taken on the log scale.
                  List<double> loglinearvalues = new List<double>();
                  foreach (int iVarID in aiID)
                    loglinearvalues.AddRange(VariableInfo.GetVariableCategoryValues(iVarID).Select(d => Math.Log(d)));
  								
  								var adTempLogLinear = new double[iNumDependentCategories,1];
								  for (int i = 0; i < aiID.Length; i++)
								  {
								    int iVarID = aiID[i];
								    if (currentTask.Variables[iVarID] != double.Epsilon)
								    {
								      int iCategory = Convert.ToInt32(currentTask.Variables[iVarID]) - 1;
								      int iColAssoc = aintColAssociations[i];
								      adTempLogLinear[iColAssoc, 0] = (Math.Log(VariableInfo.GetVariableCategoryValue(iVarID, iCategory)) - loglinearvalues.Average()) / (loglinearvalues.Max() - loglinearvalues.Min());
								    }
								  }
								  
  								xdata = xdata.ConcatColumns(adTempLogLinear);
		  						break;

								case AttributeCodingMethod.CategoryValue:
  								// Each member writes its raw value into its associated row of one
  								// shared column.
  								var adTempValue = new double[iNumDependentCategories,1];
								  for (int i = 0; i < aiID.Length; i++)
								  {
								    int iVarID = aiID[i];
								    if (currentTask.Variables[iVarID] != double.Epsilon)
								    {
								      int iColAssoc = aintColAssociations[i];
								      adTempValue[iColAssoc, 0] = currentTask.Variables[iVarID];
								    }
								  }
								  
  								xdata = xdata.ConcatColumns(adTempValue);
		  						break;
								
								default:
									throw new Exception("Invalid coding");
							}
						}
						
					}
					
				  //create a new task
				  var task = new BuildRespondent.Task();
				
				  //assign the independent variable matrix to the task
				  task.X = xdata;
				  
				  //create the dependent variable matrix
				  task.Y = new double[iNumDependentCategories];
				  // Y is one-hot over dependent categories, and a missing dependent value fails
				  // the whole build. A data value of 2 sets Y[1].
				  if (currentTask.Variables[iDependentVariable] == double.Epsilon)
				    throw new Exception("A dependent variable value in the data file is missing and there is no applicable conditional dependency on another variable.");
				  task.Y[Convert.ToInt32(currentTask.Variables[iDependentVariable]) - 1] = 1;

				  tasks.Add(task);
				
				}
				}
				
				// Tasks stays null when every task was excluded or skipped, and callers check for
				// that.
				if (tasks.Count > 0)
				  respondentInfo.Tasks = tasks.ToArray();
				
				response = BuildRespondentResponse.OK;
				return respondentInfo;
				
      }
      catch (Exception)
      {
        throw;
      }
      
    }

		/// <summary>
		/// Builds one label per X column, in the same spec order GetNextRespondent uses: constant
		/// labels first, then each non-Continuous modelled spec. Each label passes through the same
		/// UniqueLabelManager before it is added.
		/// </summary>
		public static string[] CreateVariableLabelList(IVariableInfo varinfo , IBuildModelInfoProvider model)
		{
			List<string> labels = new List<string>();

      UniqueLabelManager lm = new UniqueLabelManager();
			
			int DependentID = model.DependentVariable;
			int NumDependentCategories = varinfo.GetVariableCategoryCount(DependentID);
			
  		//check to see if an alternative specific constant is to be included
      if (model.IncludeAlternativeSpecificConstant)
      {
        // Here the first flagged offstate category is used, because the loop breaks on the first
        // match.
        string[] cats = (string[])varinfo.GetVariableCategoryLabels(DependentID).ToArray();
        int iOffstate = -1;
        for (int i = 0; i < NumDependentCategories; i++)
        {
          if (varinfo.GetVariableCategoryOffstate(model.DependentVariable, i) == true)
          {
            iOffstate = i;
            break;
          }
        }
        labels.AddRange(AlternativeSpecificConstant.CreateVariableList(NumDependentCategories, iOffstate, cats));
      }

			for ( int s = 0 ; s < model.NumVariableSpecs ; s++ )
			{
				if ( !model.IsGroup(s) )
				{
					int iID = -1;

					AttributeCodingMethod coding = AttributeCodingMethod.Linear;
					int[] aintColAssociations = null;

					model.GetVariableSpec(s , ref iID , ref coding , ref aintColAssociations);

		  	if ( iID == -1 )
		  		continue;
					
					switch ( coding )
					{
						case AttributeCodingMethod.Continuous:
							continue;
						
						case AttributeCodingMethod.PartWorth:
		  					// Part-worth labels are numbered from 2: a variable with 4 categories
		  					// gets name_2, name_3 and name_4, each followed by the coding
		  					// description.
		  					int iNumCategories = varinfo.GetVariableCategoryCount(iID) - 1;
							for ( int i = 0 ; i < iNumCategories ; i++ )
							{
	  				  				labels.Add(lm.Uniqueify(string.Format("{0}_{1} [{2}]", varinfo.GetVariableLabel(iID), i + 2 , coding.ToDescription()), true));
							}
							break;
						case AttributeCodingMethod.Linear:
						case AttributeCodingMethod.Logarithmic:
						  labels.Add(lm.Uniqueify(string.Format("{0} [{1}]", varinfo.GetVariableLabel(iID), coding.ToDescription()), true));
						  break;
						case AttributeCodingMethod.CategoryValue:
						  labels.Add(lm.Uniqueify(string.Format("{0} [{1}]", varinfo.GetVariableLabel(iID), coding.ToDescription()), true));
						  break;
						default:
							throw new Exception("Invalid coding");
					}
				}
				else
				{
					
		  			string strLabel = string.Empty;
		  			int[] aiID = null;
		  			AttributeCodingMethod coding = AttributeCodingMethod.Linear;
		  			int[] aintColAssociations = null;
		  			
		  			model.GetVariableSpec(s , ref strLabel , ref aiID , ref coding , ref aintColAssociations);
		  			
						switch ( coding )
						{
							case AttributeCodingMethod.Continuous:
								continue;
							
							case AttributeCodingMethod.PartWorth:
		  					// A group's part-worth labels count categories from its first member
		  					// only.
		  					int iNumCategories = varinfo.GetVariableCategoryCount(aiID[0]) - 1;
							  for ( int i = 0 ; i < iNumCategories ; i++ )
							  {
	  				  	 		labels.Add(lm.Uniqueify(string.Format("{0}_{1} [{2}]", strLabel, i + 2 , coding.ToDescription()), true));
							  }
							  break;
							case AttributeCodingMethod.Linear:
							case AttributeCodingMethod.CategoryValue:
							case AttributeCodingMethod.Logarithmic:
							  labels.Add(lm.Uniqueify(string.Format("{0} [{1}]", strLabel, coding.ToDescription()), true));
							  break;
							default:
								throw new Exception("Invalid coding");
						}
				}
			}
			
			return labels.ToArray();
		}

		/// <summary>
		/// Gives the width of each column block in X order; the constraint indexing below relies on
		/// this.
		/// </summary>
		public static int[] CreateVariableGroupList(IVariableInfo varinfo , IBuildModelInfoProvider model)
		{
			List<int> groups = new List<int>();
			
			int DependentID = model.DependentVariable;
			int NumDependentCategories = varinfo.GetVariableCategoryCount(DependentID);
			
			//check to see if an alternative specific constant is to be included
      if (model.IncludeAlternativeSpecificConstant)
        groups.Add(NumDependentCategories - 1);
			
			for ( int s = 0 ; s < model.NumVariableSpecs ; s++ )
			{
				if ( !model.IsGroup(s) )
				{
					int iID = -1;

					AttributeCodingMethod coding = AttributeCodingMethod.Linear;
					int[] aintColAssociations = null;

					model.GetVariableSpec(s , ref iID , ref coding , ref aintColAssociations);

		  		if ( iID == -1 )
		  			continue;

					switch ( coding )
					{
						case AttributeCodingMethod.Continuous:
							continue;
						
						case AttributeCodingMethod.PartWorth:
		  					int iNumCategories = varinfo.GetVariableCategoryCount(iID) - 1;
							// A part-worth block has category count minus one columns; every
							// single-column coding counts as 1.
							groups.Add(iNumCategories);
							break;
						case AttributeCodingMethod.Linear:
						case AttributeCodingMethod.CategoryValue:
						case AttributeCodingMethod.Logarithmic:
							groups.Add(1);
							break;
						default:
							throw new Exception("Invalid coding");
					}
				}
				else
				{
					
		  		string strLabel = string.Empty;
		  		int[] aiID = null;
		  		AttributeCodingMethod coding = AttributeCodingMethod.Linear;
		  		int[] aintColAssociations = null;
		  			
		  		model.GetVariableSpec(s , ref strLabel , ref aiID , ref coding , ref aintColAssociations);
		  			
					switch ( coding )
					{
						case AttributeCodingMethod.Continuous:
							continue;
						
						case AttributeCodingMethod.PartWorth:
		  					// A group's part-worth width also comes from its first member.
		  					int iNumCategories = varinfo.GetVariableCategoryCount(aiID[0]) - 1;
							groups.Add(iNumCategories);
							break;
						case AttributeCodingMethod.Linear:
						case AttributeCodingMethod.CategoryValue:
						case AttributeCodingMethod.Logarithmic:
							groups.Add(1);
							break;
						default:
							throw new Exception("Invalid coding");
					}
				}
			}
			
			return groups.ToArray();
		}
		
		/// <summary>
		/// Turns the enabled constraints into pairs of X column indices. When constraints are
		/// disabled or none apply, it returns null rather than an empty array.
		/// </summary>
		public static int[][] CreateConstraintList(IVariableInfo varinfo , IBuildModelInfoProvider model , IConstraintInfo constraints)
		{
			List<int[]> constraintCouples = new List<int[]>();

			if ( constraints.Enabled )
			{
				int[] mg = CreateVariableGroupList(varinfo , model);

				// index holds the start column of each block, built as a running sum of widths:
				// widths {3,2,1} give starts {0,3,5}.
				int[] index = new int[mg.Length];
				
				for ( int i = 1 ; i < mg.Length ; i++ )
					index[i] = index[i-1] + mg[i-1];
					
			  //create label list
        List<string> labels = new List<string>();
        // An empty placeholder keeps label positions in line with mg when the constant block is
        // present.
        if (model.IncludeAlternativeSpecificConstant)
          labels.Add(string.Empty);
        
				for ( int s = 0 ; s < model.NumVariableSpecs ; s++ )
				{
    		  // This starting value is replaced by GetVariableSpec in both branches below.
    		  AttributeCodingMethod coding = AttributeCodingMethod.PartWorth;

					if ( model.IsGroup(s) )
					{
		  				string strLabel = string.Empty;
		  				int[] aiID = null;
		  				int[] aintColAssociations = null;

						model.GetVariableSpec(s , ref strLabel , ref aiID , ref coding , ref aintColAssociations);
					}
					else
					{
						int iID = -1;
  	  				int[] aintColAssociations = null;

						model.GetVariableSpec(s , ref iID , ref coding , ref aintColAssociations);

						// Only non-group specs can be unmodelled; group specs are always listed
						// unless they are Continuous.
						if ( iID == -1 )
							continue;
					}

  		  // Continuous specs are left out, just as in CreateVariableGroupList, so labels[k]
  		  // describes block k.
  		  if (coding != AttributeCodingMethod.Continuous)
  		    labels.Add(model.GetVariableSpecID(s));
				}
				
				for ( int i = 0 ; i < constraints.ConstraintCount; i++ )
				{
					Constraint constraint = constraints.GetConstraint(i);

					switch ( constraint.Type )
					{
						case ConstraintType.PartWorth:
							PartWorthConstraint partworth = constraint as PartWorthConstraint;

							// A constraint on a variable that is not in the modelled list is
							// ignored.
							int partworthindex = labels.IndexOf(partworth.Variable);
							if ( partworthindex == -1 )
								continue;
							
							// Category 0 is encoded as the block width with a minus sign; other
							// categories map to block start plus category minus 1. For a block
							// starting at 3 with width 3, categories 0 and 2 give {-3, 4}.
							if ( partworth.Category1 == 0 )
							{
								constraintCouples.Add(new int[]{-1 * mg[partworthindex], index[partworthindex] + partworth.Category2 - 1});
							}
							else if ( partworth.Category2 == 0 )
							{
								constraintCouples.Add(new int[]{index[partworthindex] + partworth.Category1 - 1 , -1 * mg[partworthindex]});
							}
							else
							{
								constraintCouples.Add(new int[]{index[partworthindex] + partworth.Category1 - 1 , index[partworthindex] + partworth.Category2 - 1});
							}
							break;

						case ConstraintType.Linear:
							LinearZeroConstraint linear = constraint as LinearZeroConstraint;
							int linearindex = labels.IndexOf(linear.Variable);
							if ( linearindex == -1 )
								continue;

							// A constraint against zero pairs the variable's column with
							// int.MaxValue for Greater or int.MinValue otherwise.
							int linearOtherID = linear.Comparator == ConstraintComparator.Greater ? int.MaxValue : int.MinValue;
							constraintCouples.Add(new int[]{index[linearindex] , linearOtherID});
							break;

						case ConstraintType.TwoLinears:
							TwoLinearsConstraint twolinears = constraint as TwoLinearsConstraint;
							int twolinearOneindex = labels.IndexOf(twolinears.Variable1);
							int twolinearTwoindex = labels.IndexOf(twolinears.Variable2);

							if ( twolinearOneindex == -1 || twolinearTwoindex == -1 )
								continue;

							// The pair always puts the column that should be larger first, so for
							// Less the two columns are swapped.
							if ( twolinears.Comparator == ConstraintComparator.Greater )
								constraintCouples.Add(new int[]{index[twolinearOneindex] , index[twolinearTwoindex]});
							else
								constraintCouples.Add(new int[]{index[twolinearTwoindex] , index[twolinearOneindex]});

							break;
					}
        }
      }
		
			if ( constraintCouples.Count > 0 )
				return constraintCouples.ToArray();
			else
				return null;
		}

    /// <summary>
    /// Errors from closing the file are swallowed, so Dispose does not throw from a using block.
    /// </summary>
    public void Dispose()
    {
      try { if (Data != null) Data.Close(); } catch {}
    }
    
    /// <summary>
    /// Runs a full build to total the serialized size of respondents that have tasks. It stops at
    /// the licence's MaxRespondents. iNumVariables is filled only when it comes in as 0, from the
    /// first built respondent's X width. Any exception, including a failed Open check, makes it
    /// return 0.
    /// </summary>
    public static long EstimateBuildSize(IData data, IDemographicData demographics , ITaskListInfo tasklist, IRespondentFilterInfo respfilters, IRespondentWeightInfo respweights, IAlphaMatrixInfo alphamatrix, IVariableInfo varinfo , IBuildModelInfoProvider model, ILicense license , IProgressMeter progress, ref int iNumVariables, ref int iNumBuiltRespondents)
		{
      long limit = 0;

			try
      {
			  using (Build build = Build.Open(data, demographics, tasklist, respfilters, respweights, alphamatrix, varinfo, model, progress))
			  {
		      BuildRespondent respondent = build.GetNextRespondent();
		      iNumBuiltRespondents = 0;
		      // With a limit of 100, the loop ends right after the 100th respondent that has
		      // tasks.
		      int maxRespondents = license.GetLimit("MaxRespondents");
		      while (respondent != null)
          {
        		// Rejected respondents and those with no tasks are neither counted nor sized.
        		if (respondent.Tasks != null && respondent.Tasks.Length > 0)
			      {
                if (iNumVariables == 0)
                  iNumVariables = respondent.Tasks[0].X.GetLength(1);

				  	  limit += respondent.SerializedSize;
                iNumBuiltRespondents++;

                if (iNumBuiltRespondents >= maxRespondents)
                  break;
			      }
            respondent = build.GetNextRespondent();
          }
			  }
		  }
		  catch (Exception)
		  {
        return 0;
		  }

      return limit;
		}
		
		/// <summary>
		/// Codes one task vector, indexed by variable id, into an X matrix with the same spec order
		/// as GetNextRespondent but without a data file. Missing values are passed to the coders as
		/// double.Epsilon rather than skipped.
		/// </summary>
		public static double[,] Code(double[] adTask, IVariableInfo varinfo , IBuildModelInfoProvider model)
    {
      int iDependentVariable = model.DependentVariable;
      int iNumDependentCategories = varinfo.GetVariableCategoryCount(iDependentVariable);

      // get the offstate
      int iOffstate = -1;
      // As in Open, the last flagged offstate category wins.
      for (int i = 0; i < iNumDependentCategories; i++)
      {
        if (varinfo.GetVariableCategoryOffstate(iDependentVariable, i) == true)
          iOffstate = i;
      }
      
      double[,] xdata = new double[iNumDependentCategories, 0];
      
		  //check to see if an alternative specific constant is to be included
      if (model.IncludeAlternativeSpecificConstant)
        xdata = xdata.ConcatColumns(AlternativeSpecificConstant.Code(iNumDependentCategories, iOffstate));

      //now build the xdata
		for ( int s = 0 ; s < model.NumVariableSpecs ; s++ )
		{
			if ( !model.IsGroup(s) )
			{
				int iID = -1;
				AttributeCodingMethod iCoding = AttributeCodingMethod.Linear;
				int[] aintColAssociations = null;
				
				model.GetVariableSpec(s, ref iID, ref iCoding, ref aintColAssociations);
				
				//skip variables not in the model
				if (iID == -1)
					continue;
				
				switch ( iCoding )
				{
		  		case AttributeCodingMethod.Continuous:
						continue;
						
		  		case AttributeCodingMethod.PartWorth:
            // Values are turned from 1-based to 0-based as doubles, and double.Epsilon is passed
            // through unchanged so the coder sees the missing marker.
            double[] aintTemp = IndependentVariableCoder.PartWorth(varinfo, iID, adTask[iID] == double.Epsilon ? double.Epsilon : adTask[iID] - 1);
  							double[,] adTemp = new double[iNumDependentCategories, aintTemp.Length];
	  			  		for ( int iDepend = 0 ; iDepend < aintColAssociations.Length ; iDepend++ )
							{
  									for ( int i = 0 ; i < aintTemp.Length ; i++ )
  										adTemp[aintColAssociations[iDepend],i] = aintTemp[i];
  								}
  								xdata = xdata.ConcatColumns(adTemp);
						
						break;
						
		  		case AttributeCodingMethod.Linear:
            // Unlike GetNextRespondent, the coder's result is written even for a missing value.
            double dLinear = IndependentVariableCoder.Linear(varinfo, iID, adTask[iID] == double.Epsilon ? double.Epsilon : adTask[iID] - 1);
		  		  adTemp = new double[iNumDependentCategories, 1];
		  		  for (int iDepend = 0; iDepend < aintColAssociations.Length; iDepend++)
  		  			adTemp[aintColAssociations[iDepend], 0] = dLinear;
		  		  xdata = xdata.ConcatColumns(adTemp);
		  		  break;

		  		case AttributeCodingMethod.Logarithmic:
            double dLogLinear = IndependentVariableCoder.LogLinear(varinfo, iID, adTask[iID] == double.Epsilon ? double.Epsilon : adTask[iID] - 1);
		  		  adTemp = new double[iNumDependentCategories, 1];
		  		  for (int iDepend = 0; iDepend < aintColAssociations.Length; iDepend++)
		  			  adTemp[aintColAssociations[iDepend], 0] = dLogLinear;
		  		  xdata = xdata.ConcatColumns(adTemp);
		  		  break;

		  		case AttributeCodingMethod.CategoryValue:
  		  		adTemp = new double[iNumDependentCategories, 1];
  		  		// CategoryValue alone checks for a missing value here and leaves the column zero
  		  		// in that case.
  		  		if (adTask[iID] != double.Epsilon)
  		  		{
		  		    for (int iDepend = 0; iDepend < aintColAssociations.Length; iDepend++)
  			  		  adTemp[aintColAssociations[iDepend], 0] = adTask[iID];
  			  	}
  			  	xdata = xdata.ConcatColumns(adTemp);
  			  	break;
				
  				default:
		  			throw new Exception("Invalid coding");
				}
			}
			else
			{
				
				string strLabel = string.Empty;
				int[] aiID = null;
				AttributeCodingMethod i_coding = AttributeCodingMethod.Linear;
				int[] aintColAssociations = null;
				
				model.GetVariableSpec(s , ref strLabel , ref aiID , ref i_coding , ref aintColAssociations);
				
		  			switch ( i_coding )
				{
		    			case AttributeCodingMethod.Continuous:
						continue;
						
		    			case AttributeCodingMethod.PartWorth:
				  			List<double[]> temps = new List<double[]>();
		  					foreach (int iID in aiID)
  							  temps.Add(IndependentVariableCoder.PartWorth(varinfo, iID, adTask[iID] == double.Epsilon ? double.Epsilon : adTask[iID] - 1));
				  			
  				  		// The block width comes from the first member's code, as in
  				  		// GetNextRespondent.
  				  		double[,] adTemp = new double[iNumDependentCategories, temps[0].Length];
	  			  		for (int i = 0; i < temps.Count; i++)
		  				{
  				    			int iColAssoc = aintColAssociations[i];
  				    			for (int j = 0; j < temps[i].Length; j++)
	  			      			adTemp[iColAssoc,j] = temps[i][j];
  				  		}
	  			  		
  				  		xdata = xdata.ConcatColumns(adTemp);
  				  		break;

		    			//for Linear coding, consider all of the levels associated with the attributes in this variable
        			case AttributeCodingMethod.Linear:
          				// Pools all members' category values for the mean and range, as in the
          				// linear group branch of GetNextRespondent.
          				List<double> linearvalues = new List<double>();
          				foreach (int iVarID in aiID)
            					linearvalues.AddRange(varinfo.GetVariableCategoryValues(iVarID));
  				  		
          				double min = linearvalues.Min();
		  				double max = linearvalues.Max();
  				  		adTemp = new double[iNumDependentCategories, 1];
          				
				  		for (int i = 0; i < aiID.Length; i++)
				  		{
  				    			int iVarID = aiID[i];
  				    			if (adTask[iVarID] != double.Epsilon)
  				    			{
			  			      		int iColAssoc = aintColAssociations[i];
           							// Instead of looking up a category value by index, the raw
           							// task value and the variable's category values go to
           							// LevelValues.ToLevelValue. The result is then centred and
           							// scaled by the pooled statistics.
           							adTemp[iColAssoc, 0] = (LevelValues.ToLevelValue(adTask[iVarID], varinfo.GetVariableCategoryValues(iVarID).ToArray()) - linearvalues.Average()) / (max - min);
  			    			}
  			  		}
  				  		
  				  		xdata = xdata.ConcatColumns(adTemp);
  				  		break;

		    			//for Logarithmic coding, consider all of the levels associated with the attributes in this variable
        			case AttributeCodingMethod.Logarithmic:
          				List<double> loglinearvalues = new List<double>();
          				foreach (int iVarID in aiID)
                  			loglinearvalues.AddRange(varinfo.GetVariableCategoryValues(iVarID).Select(d => Math.Log(d)));
  				  		
  				  		adTemp = new double[iNumDependentCategories, 1];
				  		for (int i = 0; i < aiID.Length; i++)
				  		{
  				    			int iVarID = aiID[i];
  				    			if (adTask[iVarID] != double.Epsilon)
  				    			{
  			      				int iColAssoc = aintColAssociations[i];
           						// The same conversion is used for the log group, and the log of
           						// the result is centred and scaled on the pooled log values.
           						adTemp[iColAssoc, 0] = (Math.Log(LevelValues.ToLevelValue(adTask[iVarID], varinfo.GetVariableCategoryValues(iVarID).ToArray())) - loglinearvalues.Average()) / (loglinearvalues.Max() - loglinearvalues.Min());
  			    			}
  						}
  				  		
  				  		xdata = xdata.ConcatColumns(adTemp);
  				  		break;

  					case AttributeCodingMethod.CategoryValue:
  						adTemp = new double[iNumDependentCategories, 1];
  					  for (int i = 0; i < aiID.Length; i++)
  					  {
  					    int iVarID = aiID[i];
  					    if (adTask[iVarID] != double.Epsilon)
  					    {
  					      int iColAssoc = aintColAssociations[i];
  					      // Raw values are copied into the associated rows of one shared column.
  					      adTemp[iColAssoc, 0] = adTask[iVarID];
  					    }
  					  }
  					  
  				  		xdata = xdata.ConcatColumns(adTemp);
  				  		break;
				
  					default:
		  					throw new Exception("Invalid coding");
  				}
			}
			
		}

		  return xdata;
		}
  }
}
