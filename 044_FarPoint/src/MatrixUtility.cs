/// <summary>
/// Copies each stored cell of source into target after clearing target. It visits only the occupied
/// rows, and within each row only the occupied columns. Target keeps its own dimensions, so its
/// indexer bounds-checks each write.
/// </summary>
internal static class MatrixUtility
{
    public static void CopyInto(SparseMatrix source, SparseMatrix target)
    {
        target.Reset();
        if (source.UsedColumns > 0 || source.UsedRows > 0)
        {
            int index = -1;
            while ((index = source.FindNextRow(index)) >= 0)
            {
                int col = -1;

                while ((col = source.FindNextColumn(index, col)) >= 0)
                {
                    target[index, col] = source[index, col];
                }
            }
        }
    }
}
