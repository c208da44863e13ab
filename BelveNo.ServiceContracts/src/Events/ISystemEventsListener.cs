using System;
using System.ServiceModel;
using BelveNo.DataContracts;

namespace BelveNo.ServiceContracts.Events
{
    [ServiceContract(Namespace = "http://www.belveno.com")]
    public interface ISystemEventsListener
    {
        [OperationContract(IsOneWay = true)]
        void EnteringStandby();

        [OperationContract(IsOneWay = true)]
        void SystemResumed();

        [OperationContract(IsOneWay = true)]
        void ConfigurationChanged(string moduleName, string key);
    }
}
