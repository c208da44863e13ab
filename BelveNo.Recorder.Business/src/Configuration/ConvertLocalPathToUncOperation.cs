/*
 * Looks up the UNC path for a local path through the share explorer and returns it, or null when
 * the lookup gives null or an empty string.
 */
using System;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;
using BelveNo.Common;

namespace BelveNo.Recorder.Business.Configuration
{
    internal class ConvertLocalPathToUncOperation : Operation
    {
        public String Execute(string localPath)
        {
            var uncPath = ShareExplorer.GetUncPathForLocalPath(localPath);
            if (!String.IsNullOrEmpty(uncPath))
            {
                return uncPath;
            }

            return null;
        }
    }
}
