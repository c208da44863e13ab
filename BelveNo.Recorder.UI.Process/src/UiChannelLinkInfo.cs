/*
 * Wraps a ChannelLinkInfo for editing and records its GrabEpg, IncludeInEpg and ServiceId as they
 * were when wrapped. Setters write straight into the wrapped object, and the modified, created,
 * updated and deleted properties compare its current values with that snapshot, so a value changed
 * and then set back counts as unmodified. A ServiceId of Guid.Empty means no service is linked.
 */
using System;
using System.Collections.Generic;
using BelveNo.DataContracts;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.UI.Process
{
    public class UiChannelLinkInfo
    {
        /// <summary>
        /// Snapshot taken once in the constructor; nothing here refreshes it afterwards.
        /// </summary>
        private bool _originalGrabEpg;
        private bool _originalIncludeInEpg;
        private Guid _originalServiceId;

        public UiChannelLinkInfo(ChannelLinkInfo channelLinkInfo)
        {
            ChannelLinkInfo = channelLinkInfo;
            _originalGrabEpg = channelLinkInfo.GrabEpg;
            _originalIncludeInEpg = channelLinkInfo.IncludeInEpg;
            _originalServiceId = channelLinkInfo.ServiceId;
        }

        public ChannelLinkInfo ChannelLinkInfo { get; private set; }

        public Guid ServiceId
        {
            get { return ChannelLinkInfo.ServiceId; }
            set { ChannelLinkInfo.ServiceId = value; }
        }

        public Guid CoreChannelId
        {
            get { return ChannelLinkInfo.CoreChannelId; }
        }

        public int? Lcn
        {
            get { return ChannelLinkInfo.Lcn; }
        }

        public string CoreChannelName
        {
            get { return ChannelLinkInfo.CoreChannelName; }
        }

        public string ServiceName
        {
            get { return ChannelLinkInfo.ServiceName; }
            set { ChannelLinkInfo.ServiceName = value; }
        }

        public bool GrabEpg
        {
            get { return ChannelLinkInfo.GrabEpg; }
            set
            {
                ChannelLinkInfo.GrabEpg = value;
                // Grabbing implies inclusion, so turning GrabEpg on also turns IncludeInEpg on;
                // turning it off leaves IncludeInEpg as it is.
                if (ChannelLinkInfo.GrabEpg)
                {
                    IncludeInEpg = true;
                }
            }
        }

        public bool IncludeInEpg
        {
            get { return ChannelLinkInfo.IncludeInEpg; }
            set { ChannelLinkInfo.IncludeInEpg = value; }
        }

        public bool IsGrabEpgModified
        {
            get
            {
                // True when either flag differs from the snapshot; for example, original
                // false/false becomes true/true after setting GrabEpg to true.
                return _originalGrabEpg != ChannelLinkInfo.GrabEpg ||
                       _originalIncludeInEpg != ChannelLinkInfo.IncludeInEpg;
            }
        }

        public Guid OriginalServiceId
        {
            get { return _originalServiceId; }
        }

        public bool IsServiceLinked
        {
            get { return ChannelLinkInfo.ServiceId != Guid.Empty; }
        }

        public bool IsLinkedServiceIdModified
        {
            get
            {
                return ChannelLinkInfo.ServiceId != _originalServiceId;
            }
        }

        public bool IsLinkedServiceIdCreated
        {
            get
            {
                // The three cases don't overlap: empty to X is created, X to Y with both set and
                // different is updated, X to empty is deleted; X to X and empty to empty match
                // none.
                return _originalServiceId == Guid.Empty && ChannelLinkInfo.ServiceId != Guid.Empty;
            }
        }

        public bool IsLinkedServiceIdUpdated
        {
            get
            {
                return _originalServiceId != ChannelLinkInfo.ServiceId &&
                       _originalServiceId != Guid.Empty &&
                       ChannelLinkInfo.ServiceId != Guid.Empty;
            }
        }

        public bool IsLinkedServiceIdDeleted
        {
            get
            {
                return _originalServiceId != Guid.Empty && ChannelLinkInfo.ServiceId == Guid.Empty;
            }
        }

        /// <summary>
        /// Wraps each item in order; each wrapper takes its own snapshot at this moment.
        /// </summary>
        public static IList<UiChannelLinkInfo> ToUiChannelLinkInfoList(IList<ChannelLinkInfo> channelLinkInfos)
        {
            var list = new List<UiChannelLinkInfo>();

            foreach (var channelLinkInfo in channelLinkInfos)
            {
                list.Add(new UiChannelLinkInfo(channelLinkInfo));
            }
            return list;
        }

        public void DeleteServiceLink()
        {
            // With the id at Guid.Empty, IsLinkedServiceIdDeleted turns true if a service was
            // linked when wrapped.
            ChannelLinkInfo.ServiceId = Guid.Empty;
            ChannelLinkInfo.ServiceName = string.Empty;
            // Goes through the GrabEpg property, which only sets GrabEpg to false; IncludeInEpg
            // keeps its value.
            GrabEpg = false;
        }
    }
}
