/*
 * Declares how a data source exposes its file path, a summary and an opened IDataFile.
 */
using BRASATEC.Desktop.Legacy.Progress;

namespace BRASATEC.Desktop.Data.Mbc.Core;

public interface IData
{
    string FileFilter { get; }
    string GetDataFile();
    bool SetDataFile(string strDataFile);
    string GetSummary(IStatus status);
    string GetDataFileString();
    IDataFile OpenDataFile();
}
