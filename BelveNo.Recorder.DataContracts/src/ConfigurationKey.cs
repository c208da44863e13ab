namespace BelveNo.Recorder.DataContracts
{
   /// <summary>
   /// Configuration keys used in our custom configuration API.
   /// </summary>
   public static class ConfigurationKey
   {
       /// <summary>
       /// Path where the recordings are stored.
       /// </summary>
       public const string RecordingFolder = "RecordingFolder";

       /// <summary>
       /// Path where the timeshifting recordings are stored.
       /// </summary>
       public const string TimeshiftFolder = "TimeshiftFolder";

       /// <summary>
       /// The Core Services server name.
       /// </summary>
       public const string CoreServicesServer = "CoreServicesServer";

       /// <summary>
       /// The Core Services port number.
       /// </summary>
       public const string CoreServicesPort = "CoreServicesPort";

       /// <summary>
       /// The time between two guide grab sessions (in minutes).
       /// </summary>
       public const string GrabEpgDataOnceEveryMinutes = "GrabEpgDataOnceEveryMinutes"; // [minutes]

       /// <summary>
       /// The hour of the day to start guide grab session.
       /// </summary>
       /// <remarks>0=midnight, 1=1am, 21=9pm etc.</remarks>
       public const string GrabEpgStartHour = "GrabEpgStartHour"; // [0..23] hour of the day

       /// <summary>
       /// Range is 1 to 24. With GrabEpgStartHour 21 and a duration of 4, the session runs past
       /// midnight until 1am.
       /// </summary>
       public const string GrabEpgDurationHours = "GrabEpgDurationHours"; // [1..24] time it takes to grab the guide data from all transponders + sequential time to reschedule recordings

       /// <summary>
       /// These are two-letter codes, unlike the three-letter keys of Iso639LanguageCodes, so they
       /// cannot be looked up there directly.
       /// </summary>
       public const string EpgLanguages = "EpgLanguages"; // The EPG languages, comma seperated (e.g. "NL,EN")

       /// <summary>
       /// A single two-letter country code, not a list.
       /// </summary>
       public const string EpgCountry = "EpgCountry"; // The EPG country (e.g. "NL")

       public const string DelayAfterResumeSeconds = "DelayAfterResumeSeconds";

       public const string TimeshiftFileSizeInMB = "TimeshiftFileSizeInMB";

       public const string TimeshiftFilesCount = "TimeshiftFilesCount";

       public const string GrabEpgOnLiveTvAndRecordings = "GrabEpgOnLiveTvAndRecordings";

       public const string DefaultTSTextEncoding = "DefaultTSTextEncoding";
   }
}
