using System;
using System.ServiceModel;
using BelveNo.DataContracts;

namespace BelveNo.ServiceContracts
{
    /// <summary>
    /// The control service, with the operations its REST module calls.
    /// </summary>
    [ServiceContract(Namespace = "http://www.belveno.com")]
    public interface IControlService
    {
        [OperationContract]
        void AddToPreviouslyRecordedHistory(UpcomingProgram upcomingProgram);

        [OperationContract]
        void RemoveFromPreviouslyRecordedHistory(UpcomingProgram upcomingProgram);

        [OperationContract]
        void ImportPreviouslyRecordedHistory(Guid scheduleId, ScheduleRecordedProgram[] history);

        [OperationContract]
        void DeleteFromPreviouslyRecordedHistory(int scheduleRecordedProgramId);

        [OperationContract]
        void ClearPreviouslyRecordedHistory(Guid scheduleId);

        [OperationContract]
        bool ImportRecording(Recording recording);

        [OperationContract]
        bool ChangeRecordingFile(string recordingFileName, string newRecordingFileName, DateTime? newRecordingStartTime, DateTime? newRecordingStopTime);

        [OperationContract]
        void RunProcessingCommandOnRecording(Guid recordingId, Guid processingCommandId, DateTime runAtTime);

        [OperationContract]
        byte[] GetRecordingThumbnail(Guid recordingId, int width, int height, int? argbBackground, DateTime modifiedAfterTime);

        [OperationContract]
        string StartRecordingStream(string recordingFileName);

        [OperationContract]
        void StopRecordingStream(string rtspUrl);

        [OperationContract]
        UpcomingRecording[] GetAllUpcomingRecordings(UpcomingRecordingsFilter filter, bool includeActive);
    }
}
