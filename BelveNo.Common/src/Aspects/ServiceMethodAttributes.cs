using System;

namespace BelveNo.Aspects
{
    /// <summary>
    /// Marks a service implementation method for the shared service aspect.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ServiceMethodAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a service agent method for the shared agent aspect: Tolerant calls may fail without
    /// breaking the caller, Retries tells how often a failed call is tried again.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ServiceAgentMethodAttribute : Attribute
    {
        public bool Tolerant { get; set; }

        public int Retries { get; set; }
    }
}
