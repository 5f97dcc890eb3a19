/*
 * Links a child data model to its parent row and relation, and looks up child models by row and
 * relation name.
 */
namespace FarPoint.Web.Spread.Model
{
    public interface IChildModelSupport
    {
        int ParentRowIndex { get; }
        string ParentRelationName { get; }
        int ChildRelationCount { get; }

        IChildModelSupport Parent { get; set; }
        string GetChildRelation(int index);
        ISheetDataModel GetChildDataModel(int row, string relation); 
    }
}
