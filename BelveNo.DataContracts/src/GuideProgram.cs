using System;
using System.Runtime.Serialization;

namespace BelveNo.DataContracts
{
    [Serializable]
    [DataContract(Namespace = "http://www.belveno.com")]
    public class GuideProgram
    {
        [DataMember]
        public Guid GuideProgramId { get; set; }

        [DataMember]
        public Guid GuideChannelId { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string SubTitle { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Category { get; set; }

        [DataMember]
        public string Rating { get; set; }

        [DataMember]
        public string EpisodeNumberDisplay { get; set; }

        [DataMember]
        public DateTime StartTime { get; set; }

        [DataMember]
        public DateTime StopTime { get; set; }

        [DataMember]
        public DateTime StartTimeUtc { get; set; }

        [DataMember]
        public DateTime StopTimeUtc { get; set; }

        /// <summary>
        /// The title, followed by the sub-title and the episode number when they are known.
        /// </summary>
        public static string CreateProgramTitle(string title, string subTitle, string episodeNumberDisplay)
        {
            string result = title;
            if (!String.IsNullOrEmpty(subTitle))
            {
                result += " - " + subTitle;
            }
            if (!String.IsNullOrEmpty(episodeNumberDisplay))
            {
                result += " (" + episodeNumberDisplay + ")";
            }
            return result;
        }
    }
}
