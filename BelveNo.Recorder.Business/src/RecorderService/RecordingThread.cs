/*
 * Records one upcoming program on a given card into a transport stream file, as the card-specific
 * part of the RecordingThreadBase workflow. Preparation only stops timeshifting on other
 * transponders. At start, the folder comes from the card or global configuration and is mapped
 * between local and UNC form, and a free file name is chosen. The card is then checked more
 * strictly and waited on for up to 15 seconds if another recording blocks it. The stream is
 * started under a process-wide lock and the file's UNC path is returned; stop and error handling
 * stop that same stream.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

using BelveNo.Common;
using BelveNo.Common.Logging;
using BelveNo.Common.Recorders;
using BelveNo.Common.Recorders.Utility;
using BelveNo.DataContracts;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.Business.RecorderService
{
    public class RecordingThread : RecordingThreadBase
    {
        /// <summary>
        /// Static, so starts from all recording threads in the process are serialized.
        /// </summary>
        private static object _startRecordingLock = new object();

        private ArgusRecorderService _recTunerService;
        private string _suggestedBaseFileName;
        private Card _recordOnCard;
        private Service _service;
        /// <summary>
        /// Set by RecorderAdminFacade.StartRecording; while it is null, stopping does nothing and
        /// reports false.
        /// </summary>
        private CardRecordingStream _cardStream;

        /// <summary>
        /// ctor
        /// </summary>
        public RecordingThread(ArgusRecorderService recTunerService, Guid recorderTunerId, string schedulerBaseUrl, CardChannelAllocation channelAllocation, DateTime startTimeUtc, DateTime stopTimeUtc, UpcomingProgram recordingProgram, string suggestedBaseFileName, Card recordOnCard, Service service)
            : base(recorderTunerId, schedulerBaseUrl, channelAllocation, startTimeUtc, stopTimeUtc, recordingProgram, true)
        {
            _recTunerService = recTunerService;
            _suggestedBaseFileName = suggestedBaseFileName;
            _recordOnCard = recordOnCard;
            _service = service;
        }

        protected override bool OnPrepareRecording(RecorderCallbackProxy proxy, ref string errorMessage)
        {
            bool argusIsRecordingOnCard;
            // Passing true tolerates other recordings on any transponder here; only timeshifting
            // on another transponder is stopped.
            return EnsureCardFree(proxy, true, ref errorMessage, out argusIsRecordingOnCard);
        }

        protected override string OnStartRecording(RecorderCallbackProxy proxy, ref string errorMessage)
        {
            string baseFileName = _suggestedBaseFileName;
            // A non-empty suggested name wins and is flagged through UsedSuggestedBaseFileName;
            // otherwise a name is built from the program.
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
                recordingFolder = 
                    RecorderAdminFacade.GetConfigurationStringValue("RecordingFolder");
            }

            // Make sure UNC path is used.
            string recordingFolderUncPath = null;
            // A UNC folder is kept for the returned name and converted to a local path for file
            // access; a local folder needs a matching share, otherwise the start fails with a
            // message.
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

            // Extra length the UNC form adds, e.g. \\srv\rec (9 chars) against D:\rec (6) gives 3;
            // Math.Max clamps it to 0 when the local form is longer.
            int uncNameLength = Math.Max(0, recordingFolderUncPath.Length - recordingFolder.Length);
            string basePath = Path.Combine(recordingFolder, baseFileName);
            string extension = ".ts";
            string freeFileName = FileUtility.GetFreeFileName(basePath, extension, uncNameLength);
            string directoryName = Path.GetDirectoryName(freeFileName);
            // The directory is taken from the chosen file, so any folders the base name adds below
            // recordingFolder are created too.
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }

            bool argusIsRecordingOnCard;
            // This check passes false for allowOtherArgusUser, so a recording on another
            // transponder blocks, and only then does WaitCardFree poll. Any other failure, such as
            // timeshifting that could not be stopped, ends the start with the message already set.
            if (!this.EnsureCardFree(proxy, false, ref errorMessage, out argusIsRecordingOnCard)
                && !this.WaitCardFree(proxy, argusIsRecordingOnCard, ref errorMessage))
            {
                return null;
            }

            lock (_startRecordingLock)
            {
                // Recording length plus 5 seconds plus 30 minutes, e.g. a one-hour program gives 5
                // + 3600 + 1800 = 5405 seconds.
                int liveTimeoutSeconds = 5 + (int)(this.StopTimeUtc - this.StartTimeUtc).TotalSeconds + (30 * 60);
                CardError cardError = RecorderAdminFacade.StartRecording(_recordOnCard.CardId, _service.ServiceId,
                    freeFileName, liveTimeoutSeconds, false, out _cardStream);
                if (cardError == CardError.Succes)
                {
                    // Strips the local folder and its separator from the file name and joins the
                    // rest to the UNC folder: with D:\rec (6 chars, so 7) and D:\rec\Show.ts this
                    // yields \\srv\rec\Show.ts.
                    int recordingFolderLength = recordingFolder.Length;
                    if (!recordingFolder.EndsWith(@"\"))
                    {
                        recordingFolderLength++;
                    }
                    string recordingFileName = Path.Combine(recordingFolderUncPath,
                        freeFileName.Substring(recordingFolderLength));
                    return recordingFileName;
                }
                else
                {
                    errorMessage = string.Format(CultureInfo.CurrentCulture, "Card {0} returned Card error : {1}", _recordOnCard.Name, cardError);
                }
            }

            return null;
        }

        protected override bool OnStopRecording(RecorderCallbackProxy proxy, bool abort)
        {
            return StopRecording(this._cardStream);
        }

        protected override void OnError()
        {
            StopRecording(this._cardStream);
        }

        protected override void OnWriteLog(TraceEventType severity, String message)
        {
            Logger.Write(severity, message);
        }
        
        /////////////////////////////////////////////////////////////////////////////////////
        #region Private methods

        private bool StopRecording(CardStream cardStream)
        {
            if (_cardStream != null)
            {
                // The card controller comes from IoC; the result is true only when it reports
                // success for the stored stream.
                ICardController cardController = IoC.Get<ICardController>();
                return cardController.StopStream(_cardStream.CardId, _cardStream.CardStreamId) == CardError.Succes;
            }

            return false;
        }

        /// <summary>
        /// Walks the card's active streams to decide whether this recording can start. External
        /// streams are ignored. Recordings are tolerated when allowOtherArgusUser is set or when
        /// they share the transponder with this service; any other stream counts as timeshifting. A
        /// recording on another transponder fails the check with argusIsRecordingOnCard set, which
        /// lets WaitCardFree retry.
        /// </summary>
        private bool EnsureCardFree(RecorderCallbackProxy proxy, bool allowOtherArgusUser, ref string errorMessage, out bool argusIsRecordingOnCard)
        {
            argusIsRecordingOnCard = false;

            IList<CardStream> streams = RecorderAdminFacade.GetActiveStreams(_recordOnCard.CardId);
            if (streams.Count > 0)
            {
                var tuning = _service.GetTuning(_recordOnCard.CardType);
                foreach (var stream in streams)
                {
                    if (stream.Type == CardStreamType.External)
                    {
                        continue;
                    }

                    if (stream.Type == CardStreamType.RecordToFile || stream.Type == CardStreamType.RecordForLatestViewer)
                    {
                        if (allowOtherArgusUser || ArgusRecorderService.IsSameTransponder(_recordOnCard.CardType, tuning, stream.ServiceId))
                        {
                            continue;
                        }
                        errorMessage = "Card is in use by previous recording";
                        argusIsRecordingOnCard = true;
                        return false;
                    }

                    // Timeshifting, stop it so we can record.
                    if (!ArgusRecorderService.IsSameTransponder(_recordOnCard.CardType, tuning, stream.ServiceId))
                    {
                        // Timeshifting on the same transponder is left running. The live stream is
                        // looked up before it is stopped, and after a successful stop its viewer
                        // is told it was aborted for tuning; Wait blocks until that notification
                        // completes.
                        LiveStream herStream = _recTunerService.GetLiveStream(stream);
                        CardError cardError = RecorderAdminFacade.StopStream(stream);
                        if (cardError != CardError.Succes)
                        {
                            errorMessage = "Failed to stop timeshifting on service " + _service.DisplayName + ", error: " + cardError.ToString();
                            return false;
                        }
                        if (herStream != null)
                        {
                            proxy.LiveStreamAborted(herStream, LiveStreamAbortReason.Tuning, this.RecordingProgram).Wait();
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Retries only when a recording blocked the card. The strict check runs after each 500 ms
        /// sleep for up to 15 seconds, about 30 tries, and errorMessage holds the last failure if
        /// the card never frees.
        /// </summary>
        private bool WaitCardFree(RecorderCallbackProxy proxy, bool argusIsRecordingOnCard, ref string errorMessage)
        {
            bool cardFree = false;

            if (argusIsRecordingOnCard)
            {
                for (DateTime abortAfter = DateTime.Now.AddSeconds(15); !cardFree && DateTime.Now < abortAfter; cardFree = this.EnsureCardFree(proxy, false, ref errorMessage, out argusIsRecordingOnCard))
                {
                    System.Threading.Thread.Sleep(500);
                }
            }

            return cardFree;
        }

        #endregion
    }
}
