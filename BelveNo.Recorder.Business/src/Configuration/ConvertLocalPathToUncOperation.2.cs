/*
 * Looks up the UNC share path for a local filesystem path through ShareExplorer and returns null
 * when no share path is found.
 */
using System.Data.Linq.SqlClient;

using BelveNo.Common;
namespace BelveNo.Recorder.Business.Configuration
{
  internal class ConvertLocalPathToUncOperation : Common.Operation
  {
    public string Execute(string localPath)
    {
      string uncPath = ShareExplorer.GetUncPathForLocalPath(localPath);
      if (!string.IsNullOrEmpty(uncPath))
      {
        return uncPath;
      }
      return null;
    }
  }
}
