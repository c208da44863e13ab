using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate;
using NHibernate.Criterion;

internal sealed class RecordingDisksInfoReader : ProcessorBase
{
  /// <summary>
  /// The total and free space of the disks that hold the recording shares.
  /// </summary>
  public RecordingDisksInfo GetRecordingDisksInfo()
  {
    var info = new RecordingDisksInfo();
    var roots = new HashSet<string>();
    foreach (string share in new RecordingSharesReader().GetRecordingShares())
    {
      string local = BelveNo.Common.ShareExplorer.TryConvertUncToLocal(share);
      if (Directory.Exists(local) && roots.Add(Path.GetPathRoot(Path.GetFullPath(local))))
      {
        var drive = new DriveInfo(Path.GetFullPath(local));
        info.TotalSizeBytes += drive.TotalSize;
        info.FreeSpaceBytes += drive.AvailableFreeSpace;
      }
    }
    return info;
  }
}
