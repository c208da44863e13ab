using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel.Description;
using System.Xml;

namespace BelveNo.ServiceAgents
{
    /// <summary>
    /// Managed replacement for what Mono's WCF lacks: it hands the serializers of an operation none
    /// of the operation's known types, so a reply or argument of a derived type fails. Apply puts
    /// this behavior, which adds them, on every operation of an endpoint (service or client side).
    /// </summary>
    public class KnownTypesSerializerOperationBehavior : DataContractSerializerOperationBehavior
    {
        private readonly OperationDescription _operation;

        public KnownTypesSerializerOperationBehavior(OperationDescription operation)
            : base(operation)
        {
            _operation = operation;
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, knownTypes.Union(_operation.KnownTypes).ToList());
        }

        public override XmlObjectSerializer CreateSerializer(Type type, XmlDictionaryString name, XmlDictionaryString ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, knownTypes.Union(_operation.KnownTypes).ToList());
        }

        public static void Apply(ServiceEndpoint endpoint)
        {
            foreach (OperationDescription operation in endpoint.Contract.Operations)
            {
                DataContractSerializerOperationBehavior behavior = operation.Behaviors.Find<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new KnownTypesSerializerOperationBehavior(operation) { MaxItemsInObjectGraph = behavior == null ? Int32.MaxValue : behavior.MaxItemsInObjectGraph });
            }
        }
    }
}
