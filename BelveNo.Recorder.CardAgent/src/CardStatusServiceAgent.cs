/*
 * Client-side agent for the card status service. The constructor turns the card service URL into
 * the status endpoint, and each of the four methods forwards its call unchanged to the base
 * class's Proxy with the same ServiceAgentMethod settings.
 */
using System;
using System.Collections.Generic;
using BelveNo.Recorder.CardContract;
using BelveNo.Recorder.InternalAgents;
using BelveNo.Recorder.Entities;
using BelveNo.Aspects;

namespace BelveNo.Recorder.CardAgent
{
    public class CardStatusServiceAgent : NamedPipeServiceAgentBase<ICardStatusService>, ICardStatusService
    {
        /// <summary>
        /// Expects the main card service URL, not the status URL; the base class is given the
        /// derived one.
        /// </summary>
        public CardStatusServiceAgent(string serviceUrl)
            : base(StatusUrl(serviceUrl))
        {
        }

        // Mono's net.tcp cannot serve two hosts on one port, so the status service is on the next one.
        private static string StatusUrl(string serviceUrl)
        {
            UriBuilder statusUrl = new UriBuilder(serviceUrl + "/status");
            statusUrl.Port++;
            return statusUrl.Uri.ToString();
        }

        [ServiceAgentMethod(Tolerant=true, Retries=1)]
        public int Ping()
        {
            return this.Proxy.Ping();
        }

        [ServiceAgentMethod(Tolerant = true, Retries = 1)]
        public bool KeepStreamAlive(Guid cardStreamId)
        {
            return this.Proxy.KeepStreamAlive(cardStreamId);
        }

        [ServiceAgentMethod(Tolerant = true, Retries = 1)]
        public bool IsStreamActive(Guid cardStreamId)
        {
            return this.Proxy.IsStreamActive(cardStreamId);
        }

        [ServiceAgentMethod(Tolerant = true, Retries = 1)]
        public IList<CardStream> GetActiveStreams()
        {
            return this.Proxy.GetActiveStreams();
        }
    }
}
