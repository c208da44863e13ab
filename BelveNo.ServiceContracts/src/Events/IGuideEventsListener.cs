using System;
using System.ServiceModel;
using BelveNo.DataContracts;

namespace BelveNo.ServiceContracts.Events
{
    [ServiceContract(Namespace = "http://www.belveno.com")]
    public interface IGuideEventsListener
    {
        [OperationContract(IsOneWay = true)]
        void NewGuideData();
    }
}
