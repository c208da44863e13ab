using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

using BelveNo.Common;
using BelveNo.Common.Logging;
using BelveNo.DataContracts;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;
using BelveNo.Recorders.Common;

namespace BelveNo.Recorder.Business.RecorderTuner
{
    /// <summary>
    /// Records one scheduled programme from a given card and service into a .ts file (the other
    /// line's RecordingThread, ported to this line's facades and entities).
    /// </summary>
    internal class RecordingThread : RecordingThreadBase
    {
        private static object _startRecordingLock = new object();

        private ArgusRecorderService _recTunerService;
        private string _suggestedBaseFileName;
        private Card _recordOnCard;
        private Service _service;
        private CardRecordingStream _cardStream;

        public RecordingThread(ArgusRecorderService recTunerService, Guid recorderTunerId, string serverHostName, int tcpPort, CardChannelAllocation channelAllocation, DateTime startTimeUtc, DateTime stopTimeUtc, UpcomingProgram recordingProgram, string suggestedBaseFileName, Card recordOnCard, Service service)
            : base(recorderTunerId, serverHostName, tcpPort, channelAllocation, startTimeUtc, stopTimeUtc, recordingProgram, true)
        {
            _recTunerService = recTunerService;
            _suggestedBaseFileName = suggestedBaseFileName;
            _recordOnCard = recordOnCard;
            _service = service;
        }

        protected override bool OnPrepareRecording(ref string errorMessage)
        {
            bool argusIsRecordingOnCard;
            return EnsureCardFree(true, ref errorMessage, out argusIsRecordingOnCard);
        }

        protected override string OnStartRecording(ref string errorMessage)
        {
            string baseFileName = _suggestedBaseFileName;
            if (String.IsNullOrEmpty(baseFileName))
            {
                baseFileName = FileUtility.BuildRecordingBaseFileName(this.RecordingProgram);
            }
            else
            {
                this.UsedSuggestedBaseFileName = true;
            }

            string recordingFolder;
            var recordingFolderSetting = _recordOnCard.CardSettings.FirstOrDefault(cs => cs.Name == "RecordingFolder");
            if (recordingFolderSetting != null && !String.IsNullOrEmpty(recordingFolderSetting.Value))
            {
                recordingFolder = recordingFolderSetting.Value;
            }
            else
            {
                recordingFolder = ConfigurationFacade.GetStringValue("RecordingFolder");
            }

            // Make sure UNC path is used.
            string recordingFolderUncPath = null;
            if (recordingFolder.StartsWith(@"\\"))
            {
                recordingFolderUncPath = recordingFolder;
                recordingFolder = ShareExplorer.TryConvertUncToLocal(recordingFolder);
            }
            else
            {
                recordingFolderUncPath = ShareExplorer.GetUncPathForLocalPath(recordingFolder);
                if (String.IsNullOrEmpty(recordingFolderUncPath))
                {
                    errorMessage = "Failed to convert '" + recordingFolder + "' to UNC path, please add required share";
                    return null;
                }
            }

            int uncNameLength = Math.Max(0, recordingFolderUncPath.Length - recordingFolder.Length);
            string basePath = Path.Combine(recordingFolder, baseFileName);
            string extension = ".ts";
            string freeFileName = FileUtility.GetFreeFileName(basePath, extension, uncNameLength);
            string directoryName = Path.GetDirectoryName(freeFileName);
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }

            bool argusIsRecordingOnCard;
            if (!this.EnsureCardFree(false, ref errorMessage, out argusIsRecordingOnCard)
                && !this.WaitCardFree(argusIsRecordingOnCard, ref errorMessage))
            {
                return null;
            }

            lock (_startRecordingLock)
            {
                int liveTimeoutSeconds = 5 + (int)(this.StopTimeUtc - this.StartTimeUtc).TotalSeconds + (30 * 60);
                CardError cardError = CardsFacade.StartRecording(_recordOnCard.CardId, _service.ServiceId,
                    freeFileName, liveTimeoutSeconds, false, out _cardStream);
                if (cardError == CardError.Success)
                {
                    int recordingFolderLength = recordingFolder.Length;
                    if (!recordingFolder.EndsWith(@"\"))
                    {
                        recordingFolderLength++;
                    }
                    return Path.Combine(recordingFolderUncPath, freeFileName.Substring(recordingFolderLength));
                }
                errorMessage = string.Format(CultureInfo.CurrentCulture, "Card {0} returned Card error : {1}", _recordOnCard.Name, cardError);
            }
            return null;
        }

        protected override bool OnStopRecording(bool abort)
        {
            return StopRecording();
        }

        protected override void OnError()
        {
            StopRecording();
        }

        protected override void OnWriteLog(TraceEventType severity, String message)
        {
            Logger.Write(severity, message);
        }

        private bool StopRecording()
        {
            if (_cardStream != null)
            {
                ICardController cardController = IoC.Get<ICardController>();
                return cardController.StopStream(_cardStream.CardId, _cardStream.CardStreamId) == CardError.Success;
            }
            return false;
        }

        /// <summary>
        /// A recording on another transponder keeps the card (unless allowOtherArgusUser); a live
        /// stream on another transponder is stopped.
        /// </summary>
        private bool EnsureCardFree(bool allowOtherArgusUser, ref string errorMessage, out bool argusIsRecordingOnCard)
        {
            argusIsRecordingOnCard = false;

            IList<CardStream> streams = CardsFacade.GetActiveStreams(_recordOnCard.CardId);
            if (streams.Count > 0)
            {
                var tuning = _service.GetTuning(_recordOnCard.CardType);
                foreach (var stream in streams)
                {
                    if (stream.Type == CardStreamType.Recording)
                    {
                        if (allowOtherArgusUser || ArgusRecorderService.IsSameTransponder(_recordOnCard.CardType, tuning, stream.ServiceId))
                        {
                            continue;
                        }
                        errorMessage = "Card is in use by previous recording";
                        argusIsRecordingOnCard = true;
                        return false;
                    }

                    if (!ArgusRecorderService.IsSameTransponder(_recordOnCard.CardType, tuning, stream.ServiceId))
                    {
                        CardError cardError = CardsFacade.StopStream(stream);
                        if (cardError != CardError.Success)
                        {
                            errorMessage = "Failed to stop timeshifting on service " + _service.DisplayName + ", error: " + cardError.ToString();
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        private bool WaitCardFree(bool argusIsRecordingOnCard, ref string errorMessage)
        {
            bool cardFree = false;
            if (argusIsRecordingOnCard)
            {
                for (DateTime abortAfter = DateTime.Now.AddSeconds(15); !cardFree && DateTime.Now < abortAfter; cardFree = this.EnsureCardFree(false, ref errorMessage, out argusIsRecordingOnCard))
                {
                    System.Threading.Thread.Sleep(500);
                }
            }
            return cardFree;
        }
    }
}
