using System;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts
{
    [DataContract(Namespace = "http://www.belveno.com")]
    public class GuideProgramSummary
    {
        [DataMember] public int Id { get; set; }
        [DataMember] public Guid GuideProgramId { get; set; }
        [DataMember] public Guid GuideChannelId { get; set; }
        [DataMember] public string Title { get; set; }
        [DataMember] public string SubTitle { get; set; }
        [DataMember] public string Category { get; set; }
        [DataMember] public DateTime StartTime { get; set; }
        [DataMember] public DateTime StopTime { get; set; }
        [DataMember] public DateTime StartTimeUtc { get; set; }
        [DataMember] public string EpisodeNumberDisplay { get; set; }
        [DataMember] public int? EpisodeNumber { get; set; }
        [DataMember] public int? EpisodeNumberTotal { get; set; }
        [DataMember] public int? EpisodePart { get; set; }
        [DataMember] public int? EpisodePartTotal { get; set; }
        [DataMember] public int? SeriesNumber { get; set; }
        [DataMember] public bool IsPremiere { get; set; }
        [DataMember] public bool IsRepeat { get; set; }
        [DataMember] public string Rating { get; set; }
        [DataMember] public double? StarRating { get; set; }
        [DataMember] public int Flags { get; set; }
    }
}
