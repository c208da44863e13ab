/*
 * Nested data contracts give the module's REST endpoints their request and reply shapes. Each
 * class either carries the arguments a call reads from the request body or wraps one value sent
 * back. Only members marked DataMember take part in data-contract serialization, so a new property
 * stays off the wire until it gets the attribute. The types hold no logic and share no state, and
 * Channel and LiveStream resolve through the using aliases to the Rest contract namespace.
 */
using NHibernate.Linq;
using System;
using System.Collections.Generic;
using Nancy;
using BelveNo.ServiceContracts;
using BelveNo.DataContracts;
using BelveNo.Common;
using BelveNo.Common.Logging;
using BusinessEntities = BelveNo.BusinessEntities;
using BelveNo.EntityTranslators;
using BelveNo.Business;
using BelveNo.DataContracts.Rest;
using Channel = BelveNo.DataContracts.Rest.Channel;
using LiveStream = BelveNo.DataContracts.Rest.LiveStream;

namespace BelveNo.ServiceImplementation.Rest
{
    public partial class ControlModule : RestModuleBase
    {
        /// <summary>
        /// Code outside the module names these nested classes through ControlModule, such as
        /// ControlModule.ProgramTitleArgument. The default data-contract name comes from the type
        /// name, so renaming a class changes the contract name unless DataContract is given an
        /// explicit Name.
        /// </summary>
        [System.Runtime.Serialization.DataContract()]
        public class ProgramTitleArgument
        {
            [System.Runtime.Serialization.DataMember]
            public string ProgramTitle { get; set; }
        }

        [System.Runtime.Serialization.DataContract()]
        public class CategoryArgument
        {
            [System.Runtime.Serialization.DataMember]
            public string Category { get; set; }
        }

        [System.Runtime.Serialization.DataContract()]
        public class RtspUrlArgument
        {
            [System.Runtime.Serialization.DataMember]
            public string RtspUrl { get; set; }
        }

        /// <summary>
        /// RecordingFileName picks the existing recording and the other three members carry its
        /// replacement values.
        /// </summary>
        [System.Runtime.Serialization.DataContract()]
        public class ChangeRecordingFileArguments
        {
            [System.Runtime.Serialization.DataMember]
            public string RecordingFileName { get; set; }
            [System.Runtime.Serialization.DataMember]
            public string NewRecordingFileName { get; set; }
            /// <summary>
            /// The start and stop times are nullable, so either one can arrive without the other,
            /// and code reading them has to check HasValue first.
            /// </summary>
            [System.Runtime.Serialization.DataMember]
            public DateTime? NewRecordingStartTime { get; set; }
            [System.Runtime.Serialization.DataMember]
            public DateTime? NewRecordingStopTime { get; set; }
        }

        /// <summary>
        /// This class and ModifyRecordingFileResult each wrap a single bool, so the reply is an
        /// object with a Result member rather than a bare true or false.
        /// </summary>
        [System.Runtime.Serialization.DataContract()]
        public class ImportNewRecordingResult
        {
            [System.Runtime.Serialization.DataMember()]
            public bool Result { get; set; }
        }

        [System.Runtime.Serialization.DataContract()]
        public class ModifyRecordingFileResult
        {
            [System.Runtime.Serialization.DataMember()]
            public bool Result { get; set; }
        }
        
        /// <summary>
        /// The reply carries one flag that covers both pending and active recordings, so a caller
        /// cannot tell the two states apart from it.
        /// </summary>
        [System.Runtime.Serialization.DataContract()]
        public class IsRecordingPendingOrActiveResult
        {
            [System.Runtime.Serialization.DataMember()]
            public bool IsPendingOrActive { get; set; }
        }

        [System.Runtime.Serialization.DataContract()]
        public class KeepStreamAliveResult
        {
            [System.Runtime.Serialization.DataMember()]
            public bool IsAlive { get; set; }
        }

        [System.Runtime.Serialization.DataContract()]
        public class GetChannelsLiveStateArguments
        {
            /// <summary>
            /// Channel and LiveStream resolve through the file's using aliases to the Rest contract
            /// types, not to the same-named types elsewhere in BelveNo.DataContracts.
            /// </summary>
            [System.Runtime.Serialization.DataMember()]
            public List<Channel> Channels { get; set; }
            [System.Runtime.Serialization.DataMember()]
            public LiveStream LiveStream { get; set; }
        }

        [System.Runtime.Serialization.DataContract()]
        public class GetTeletextPageArguments
        {
            [System.Runtime.Serialization.DataMember()]
            public LiveStream LiveStream { get; set; }
            /// <summary>
            /// These members are not marked IsRequired, so data-contract deserialization leaves an
            /// omitted PageNumber or SubPageNumber at 0 instead of rejecting the request.
            /// </summary>
            [System.Runtime.Serialization.DataMember()]
            public int PageNumber { get; set; }
            [System.Runtime.Serialization.DataMember()]
            public int SubPageNumber { get; set; }
        }

        [System.Runtime.Serialization.DataContract()]
        public class GetFullRecordingsArguments
        {
            /// <summary>
            /// Each filter is nullable or a reference type. For example, a body carrying only
            /// ProgramTitle leaves ScheduleId, Category and ChannelId null.
            /// </summary>
            [System.Runtime.Serialization.DataMember()]
            public Guid? ScheduleId { get; set; }
            [System.Runtime.Serialization.DataMember()]
            public string ProgramTitle { get; set; }
            [System.Runtime.Serialization.DataMember()]
            public string Category { get; set; }
            [System.Runtime.Serialization.DataMember()]
            public Guid? ChannelId { get; set; }
        }

        [System.Runtime.Serialization.DataContract()]
        public class SetRecordingKeepUntilArguments
        {
            [System.Runtime.Serialization.DataMember()]
            public string RecordingFileName { get; set; }
            [System.Runtime.Serialization.DataMember()]
            public KeepUntilMode KeepUntilMode { get; set; }
            /// <summary>
            /// KeepUntilValue is nullable, so a KeepUntilMode can be sent with no value at all.
            /// This class does not fix what a value means for each mode.
            /// </summary>
            [System.Runtime.Serialization.DataMember()]
            public int? KeepUntilValue { get; set; }
        }

        [System.Runtime.Serialization.DataContract()]
        public class GetRecordingLastWatchedPositionResult
        {
            /// <summary>
            /// The nullable type lets the reply report no stored position as null, which stays
            /// distinct from a position of 0 seconds.
            /// </summary>
            [System.Runtime.Serialization.DataMember()]
            public int? LastWatchedPositionSeconds { get; set; }
        }

        [System.Runtime.Serialization.DataContract()]
        public class SetRecordingLastWatchedPositionArguments
        {
            [System.Runtime.Serialization.DataMember()]
            public string RecordingFileName { get; set; }
            /// <summary>
            /// Sending null here is a different request from sending 0, because the nullable type
            /// keeps the two values apart.
            /// </summary>
            [System.Runtime.Serialization.DataMember()]
            public int? LastWatchedPositionSeconds { get; set; }
        }

        [System.Runtime.Serialization.DataContract()]
        public class SetRecordingFullyWatchedCountArguments
        {
            [System.Runtime.Serialization.DataMember()]
            public string RecordingFileName { get; set; }
            /// <summary>
            /// FullyWatchedCount is a plain int, so it can never be null, and an omitted member
            /// arrives as 0.
            /// </summary>
            [System.Runtime.Serialization.DataMember()]
            public int FullyWatchedCount { get; set; }
        }

        [System.Runtime.Serialization.DataContract()]
        public class TuneLiveStreamArguments
        {
            /// <summary>
            /// Channel and LiveStream are both the Rest alias types, and either one is null when
            /// the request body leaves it out.
            /// </summary>
            [System.Runtime.Serialization.DataMember()]
            public Channel Channel { get; set; }

            [System.Runtime.Serialization.DataMember()]
            public LiveStream LiveStream { get; set; }
        }

        [System.Runtime.Serialization.DataContract()]
        public class TuneLiveStreamResult
        {
            /// <summary>
            /// The fully qualified name keeps this result on the BelveNo.DataContracts type, while
            /// the LiveStream beside it resolves through the using alias to the Rest namespace, so
            /// the two members come from different contract namespaces.
            /// </summary>
            [System.Runtime.Serialization.DataMember()]
            public BelveNo.DataContracts.LiveStreamResult LiveStreamResult { get; set; }

            /// <summary>
            /// The reply returns a LiveStream next to the result, so a caller gets the stream state
            /// back from the same call.
            /// </summary>
            [System.Runtime.Serialization.DataMember()]
            public LiveStream LiveStream { get; set; }
        }

        [System.Runtime.Serialization.DataContract()]
        public class CanGrabTeletextResult
        {
            /// <summary>
            /// Like GrabbingTeletextResult below, this class wraps one bool so the reply keeps a
            /// named member rather than a bare value.
            /// </summary>
            [System.Runtime.Serialization.DataMember()]
            public bool HasTeletext { get; set; }
        }

        [System.Runtime.Serialization.DataContract()]
        public class GrabbingTeletextResult
        {
            [System.Runtime.Serialization.DataMember()]
            public bool IsGrabbingTeletext { get; set; }
        }
    }
}
