/*
 * A disposable reader that yields respondents one at a time.
 */
namespace BRASATEC.Desktop.Data.Mbc.Core;

public interface IDataFile : IDisposable
{
    void Close();
    bool ReadNextRespondent(out Respondent respondent);
}
