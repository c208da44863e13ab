namespace BelveNo.Recorder.BusinessEntities
{
    /// <summary>
    /// A tuning that tells whether the last scan changed it.
    /// </summary>
    public interface ITuningChangedOnScan
    {
        bool IsModifiedOnScan { get; set; }
    }
}
