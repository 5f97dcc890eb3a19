/// <summary>Table of group footers by column that re-links their data models after deserialization.</summary>
[System.Serializable]
internal class GroupFooterTable:System.Collections.Hashtable
{
    /// <summary>
    /// Not serialized; the owning collection assigns it after each restore so that
    /// OnDeserialization can relink the footers.
    /// </summary>
    [System.NonSerialized]
    private FarPoint.Win.Spread.Model.ISheetDataModel _swmodel;

    public GroupFooterTable()
    {
    }

    protected GroupFooterTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
    }

    public FarPoint.Win.Spread.Model.ISheetDataModel DataModel
    {
        get
        {
            return _swmodel;
        }
        set
        {
            _swmodel = value;
        }
    }

    public override void OnDeserialization(object sender)
    {
        // The base call rebuilds the hashtable first, so Values can be enumerated. Each footer's
        // aggregation model is then pointed at the shared model and, if that model is a
        // WorksheetDataModel, attached to its worksheet.
        base.OnDeserialization(sender);
     
        foreach (object o in base.Values)
        {
            FarPoint.Win.Spread.DefaultGroupFooter fo = o as FarPoint.Win.Spread.DefaultGroupFooter;
            if (fo != null)
            {
                FarPoint.Win.Spread.Model.AggregationDataModel amodel = fo.DataModel as FarPoint.Win.Spread.Model.AggregationDataModel;
                if (amodel != null)
                {
                    amodel.SetSourceModel(_swmodel);
                    if (_swmodel is FarPoint.Win.Spread.Model.WorksheetDataModel)
                        amodel.AttachFooterSheet(((FarPoint.Win.Spread.Model.WorksheetDataModel)_swmodel)._worksheet, Enablement.Disabled, true);
                }
            }
        }
    }

}
