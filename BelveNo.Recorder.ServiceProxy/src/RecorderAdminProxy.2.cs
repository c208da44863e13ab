/*
 * Wraps the recorder's card and stream administration as REST calls. Each method builds a request
 * with NewRequest from an HTTP verb and a route, attaches any payload with AddBody, and awaits
 * ExecuteResultAsync or ExecuteAsync from the base class. Card reads return the deserialized list,
 * while saves and deletes return no data. The three stream-start methods share one shape: they
 * post their arguments, receive an InternalStreamResult and copy its stream and result into a
 * public StreamResult. None of these methods keeps state of its own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;

using BelveNo.DataContracts;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.ServiceProxy
{
    public partial class RecorderAdminProxy : RestProxyBase
    {
        private async Task<List<Card>> GetAllCardsInternal()
        {
            HttpRequestMessage request = NewRequest(HttpMethod.Get, "Cards");
            // ConfigureAwait(false) lets the rest of the method resume without returning to the
            // caller's synchronization context; every await in this class does the same.
            return await ExecuteResultAsync<List<Card>>(request).ConfigureAwait(false);
		}

		private async Task<List<Card>> GetInstalledCardsInternal()
		{
            HttpRequestMessage request = NewRequest(HttpMethod.Get, "Cards/Installed");
            return await ExecuteResultAsync<List<Card>>(request).ConfigureAwait(false);
        }

        private async Task<List<Card>> GetConfiguredCardsInternal(bool includeCardSettings)
        {
            // The flag is passed for the "{0}" placeholder of the route, so it travels in the path
            // rather than in a body.
            HttpRequestMessage request = NewRequest(HttpMethod.Get, "Cards/Configured/{0}", includeCardSettings);
            return await ExecuteResultAsync<List<Card>>(request).ConfigureAwait(false);
        }

        private async Task<List<Card>> GetCardsInternal(CardType cardTypes)
        {
            // The cast passes the enum's numeric value, not its name, for the route placeholder.
            HttpRequestMessage request = NewRequest(HttpMethod.Get, "Cards/{0}", (int)cardTypes);
            return await ExecuteResultAsync<List<Card>>(request).ConfigureAwait(false);
        }

        private async Task SaveAllCardsInternal(List<Card> cards, bool saveCardSettings)
        {
            HttpRequestMessage request = NewRequest(HttpMethod.Put, "Cards");
            // The property names of this anonymous object shape the request body, so renaming them
            // changes what the service receives.
            request.AddBody(new { cards = cards, saveCardSettings = saveCardSettings });
            await ExecuteAsync(request).ConfigureAwait(false);
        }

        private async Task SaveCardInternal(Card card)
        {
            HttpRequestMessage request = NewRequest(HttpMethod.Put, "Card");
            request.AddBody(card);
            await ExecuteAsync(request).ConfigureAwait(false);
        }

        private async Task DeleteCardsInternal(List<Guid> cardIds)
        {
            HttpRequestMessage request = NewRequest(HttpMethod.Delete, "Cards");
            // The ids go in the body of the DELETE request rather than in the route.
            request.AddBody(new { cardIds = cardIds });
            await ExecuteAsync(request).ConfigureAwait(false);
        }

        private async Task<StreamResult<CardDumpStream>> StartTransponderDumpInternal(Guid cardId, Guid serviceId, string dumpFolder, int maximumDurationSeconds)
		{
            HttpRequestMessage request = NewRequest(HttpMethod.Post, "Streams/TransponderDump/Start");
            request.AddBody(new { cardId = cardId, serviceId = serviceId, dumpFolder = dumpFolder, maximumDurationSeconds = maximumDurationSeconds });
            // The reply is read as InternalStreamResult and then copied field by field into the
            // public StreamResult below.
            InternalStreamResult<CardDumpStream> internalResult = await ExecuteAsync<InternalStreamResult<CardDumpStream>>(request).ConfigureAwait(false);
            StreamResult<CardDumpStream> result = new StreamResult<CardDumpStream>();
            result.Stream = internalResult.stream;
            // The reply's result field becomes CardError, which carries the card's outcome for the
            // start request.
            result.CardError = internalResult.result;
			return result;
		}

        private async Task<StreamResult<CardRecordingStream>> StartRecordingInternal(Guid cardId, Guid serviceId, string filePath, int maximumDurationSeconds, bool skipDecoding)
		{
            HttpRequestMessage request = NewRequest(HttpMethod.Post, "Streams/Recording/Start");
            request.AddBody(new { cardId = cardId, serviceId = serviceId, filePath = filePath, maximumDurationSeconds = maximumDurationSeconds, skipDecoding = skipDecoding });
            // This method follows the same post-then-copy sequence as the transponder dump, with
            // the file path and skipDecoding flag added to the body.
            InternalStreamResult<CardRecordingStream> internalResult = await ExecuteAsync<InternalStreamResult<CardRecordingStream>>(request).ConfigureAwait(false);
            StreamResult<CardRecordingStream> result = new StreamResult<CardRecordingStream>();
            result.Stream = internalResult.stream;
            result.CardError = internalResult.result;
			return result;
		}
		
		private async Task<StreamResult<CardLiveStream>> StartLiveInternal(Guid cardId, Guid serviceId, LiveStreamMode mode)
		{
            HttpRequestMessage request = NewRequest(HttpMethod.Post, "Streams/Live/Start");
            request.AddBody(new { cardId = cardId, serviceId = serviceId, mode = mode });
            // The live start uses the same copy sequence, sending the LiveStreamMode value in the
            // body in place of a path and duration.
            InternalStreamResult<CardLiveStream> internalResult = await ExecuteAsync<InternalStreamResult<CardLiveStream>>(request).ConfigureAwait(false);
            StreamResult<CardLiveStream> result = new StreamResult<CardLiveStream>();
            result.Stream = internalResult.stream;
            result.CardError = internalResult.result;
			return result;
		}
	}
}
