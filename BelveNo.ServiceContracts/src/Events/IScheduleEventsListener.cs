using System;
using System.ServiceModel;
using BelveNo.DataContracts;

namespace BelveNo.ServiceContracts.Events
{
    [ServiceContract(Namespace = "http://www.belveno.com")]
    public interface IScheduleEventsListener
    {
        [OperationContract(IsOneWay = true)]
        void UpcomingAlertsChanged();

        [OperationContract(IsOneWay = true)]
        void UpcomingSuggestionsChanged();

        [OperationContract(IsOneWay = true)]
        void ScheduleChanged(Guid scheduleId);

        [OperationContract(IsOneWay = true)]
        void UpcomingRecordingsChanged();
    }
}
