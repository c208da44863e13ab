/*
 * Exposes recording-history, import, file-change, processing, thumbnail, streaming and
 * upcoming-recording calls on a partial REST module by forwarding each call to the shared _service
 * field. Incoming REST data contracts are converted to business entities by the translator classes
 * before the call, and ISO date strings are parsed first. Results come back as plain values, as
 * wrapper objects whose Result holds the service's bool, or as a Nancy Response for thumbnails.
 * The Obsolete variants call the same service methods but return the bare bool or take raw strings
 * instead of argument objects.
 */
using System;
using System.Collections.Generic;
using Nancy;
using BelveNo.Common;
using BelveNo.DataContracts.Rest;
using BelveNo.DataContracts.RestTranslators;
using BelveNo.ServiceContracts;

namespace BelveNo.ServiceImplementation.Rest
{
    public partial class ControlModule : RestModuleBase
    {
        public void AddToPreviouslyRecordedHistory(UpcomingProgram upcomingProgram)
        {
            _service.AddToPreviouslyRecordedHistory(UpcomingProgramTranslators.ToBusinessEntity(upcomingProgram));
        }

        public void RemoveFromPreviouslyRecordedHistory(UpcomingProgram upcomingProgram)
        {
            _service.RemoveFromPreviouslyRecordedHistory(UpcomingProgramTranslators.ToBusinessEntity(upcomingProgram));
        }

        public void ImportPreviouslyRecordedHistory(Guid scheduleId, List<ScheduleRecordedProgram> history)
        {
            // The translated list is turned into an array with ToArray before being handed to the
            // service.
            _service.ImportPreviouslyRecordedHistory(scheduleId, ScheduleRecordedProgramTranslators.ToBusinessEntities(history).ToArray());
        }

        public void DeleteFromPreviouslyRecordedHistory(int scheduleRecordedProgramId)
        {
            _service.DeleteFromPreviouslyRecordedHistory(scheduleRecordedProgramId);
        }

        public void ClearPreviouslyRecordedHistory(Guid scheduleId)
        {
            _service.ClearPreviouslyRecordedHistory(scheduleId);
        }

        public ImportNewRecordingResult ImportNewRecording(Recording recording)
        {
            // Wraps the service's bool in ImportNewRecordingResult; ImportRecordingDeprecated
            // returns the same value unwrapped.
            return new ImportNewRecordingResult { Result = _service.ImportRecording(RecordingTranslators.ToBusinessEntity(recording)) };
        }

        [Obsolete]
        public bool ImportRecordingDeprecated(Recording recording)
        {
            return _service.ImportRecording(RecordingTranslators.ToBusinessEntity(recording));
        }

        public ModifyRecordingFileResult ChangeRecordingFile(ChangeRecordingFileArguments args)
        {
            // Unpacks the argument object into the old file name, the new file name and the new
            // start and stop times, then wraps the bool outcome.
            return new ModifyRecordingFileResult { Result = _service.ChangeRecordingFile(args.RecordingFileName, args.NewRecordingFileName, 
                                                                                         args.NewRecordingStartTime, args.NewRecordingStopTime) };
        }

        [Obsolete]
        public bool ChangeRecordingFileDeprecated(ChangeRecordingFileArguments args)
        {
            return _service.ChangeRecordingFile(args.RecordingFileName, args.NewRecordingFileName, args.NewRecordingStartTime, args.NewRecordingStopTime);
        }

        public void RunProcessingCommandOnRecording(Guid recordingId, Guid processingCommandId, string runAtTime)
        {
            // runAtTime arrives as ISO text and is converted with ParseIsoDate before the call.
            _service.RunProcessingCommandOnRecording(recordingId, processingCommandId, runAtTime.ParseIsoDate());
        }

        public Response GetRecordingThumbnail(Guid recordingId, int width, int height, int? argbBackground, string modifiedAfterTime)
        {
            // The service's answer takes one of three forms that choose the HTTP reply: null, an
            // empty array, or image bytes.
            byte[] image = _service.GetRecordingThumbnail(recordingId, width, height, argbBackground, modifiedAfterTime.ParseIsoDate());
            if (image == null)
            {
                // A null result is answered with 204 No Content and no content type.
                return new Response() { StatusCode = HttpStatusCode.NoContent, ContentType = null };
            }
            else if (image.Length == 0)
            {
                // An empty array is answered with 304 Not Modified, matching the modifiedAfterTime
                // argument passed to the service.
                return new Response() { StatusCode = HttpStatusCode.NotModified, ContentType = null };
            }
            else
            {
                // The bytes are wrapped in a stream that is copied only when Nancy runs the
                // Contents delegate against the response stream.
                System.IO.MemoryStream imageData = new System.IO.MemoryStream(image);
                return new Response()
                {
                    ContentType = "image/jpg",
                    Contents = s =>
                    {
                        try
                        {
                            imageData.CopyTo(s);
                            s.Flush();
                        }
                        finally
                        {
                            // Closing in finally releases the memory stream even if copying or
                            // flushing throws.
                            imageData.Close();
                        }
                    }
                };
            }
        }

        public string StartRecordingStream(RecordingFileNameArgument arg)
        {
            return _service.StartRecordingStream(arg.RecordingFileName);
        }

        public void StopRecordingStream(RtspUrlArgument arg)
        {
            _service.StopRecordingStream(arg.RtspUrl);
        }

        [Obsolete]
        public string StartRecordingStreamDeprecated(string recordingFileName)
        {
            return _service.StartRecordingStream(recordingFileName);
        }

        [Obsolete]
        public void StopRecordingStreamDeprecated(string rtspUrl)
        {
            _service.StopRecordingStream(rtspUrl);
        }

        public List<UpcomingRecording> GetUpcomingRecordings(string filter, bool includeActive)
        {
            // The filter text is converted to UpcomingRecordingsFilter with ParseEnum, and the
            // service result is translated back to REST contracts.
            return UpcomingRecordingTranslators.ToDataContracts(_service.GetAllUpcomingRecordings(filter.ParseEnum<BelveNo.DataContracts.UpcomingRecordingsFilter>(), includeActive));
        }
    }
}
