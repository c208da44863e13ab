/*
 * Holds the text names under which per-card settings are stored and read. Each constant's value
 * matches its identifier, so a setting written under one of these names is found again under the
 * same string, and names ending in Seconds imply a value in seconds.
 */
namespace BelveNo.Recorder.DataContracts
{
   /// <summary>
   /// Well-known tv card setting names.
   /// </summary>
   public static class CardSettingName
   {
       public const string RecordingFolder = "RecordingFolder";

       public const string TimeshiftFolder = "TimeshiftFolder";

       public const string PauseGraphWhenIdle = "PauseGraphWhenIdle";

       public const string ResetGraphWhenIdle = "ResetGraphWhenIdle";

       public const string TimeoutNoSignalSeconds = "TimeoutNoSignalSeconds";

       public const string TimeoutServiceDiscoverySeconds = "TimeoutServiceDiscoverySeconds";

       public const string TimeoutDescrambleSeconds = "TimeoutDescrambleSeconds";

       public const string TimeoutScanTransponderSeconds = "TimeoutScanTransponderSeconds";
   }
}
