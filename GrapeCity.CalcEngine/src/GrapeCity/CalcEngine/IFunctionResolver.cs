namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Gives the function for a name (null when unknown), and the functions whose names start with some text
    /// (for the formula editor's completion list).
    /// </summary>
    public interface IFunctionResolver
    {
        Function Resolve(string name);

        Function[] Find(string name);
    }
}
