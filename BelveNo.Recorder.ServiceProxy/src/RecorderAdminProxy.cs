/*
 * Wraps the recorder admin service's remote operations in async methods. Each method adds a route
 * to _RecorderAdminServiceUrl and places its arguments either in path segments or in name/value
 * pairs built by CreateQueryString. It passes these, along with any object body, to the inherited
 * GetPostSecure and returns that call's result as the method's own type. The only state the
 * methods share is the inherited base URL. TuneLiveStream reads a card id and a stream id from a
 * CardLiveStream, and KeepStreamAlive, StopStream and IsStreamActive take that same pair of ids
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using BelveNo.DataContracts;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.ServiceProxy
{
    public partial class RecorderAdminProxy : RestProxyBase
    {
        #region Constructor

        /// <summary>
        /// Being internal, this constructor lets only code in this assembly create the proxy; the
        /// 120D passed to the base is interpreted by RestProxyBase.
        /// </summary>
        internal RecorderAdminProxy()
            : base(120D)
        {
        }

        #endregion

        #region Ping

        /// <summary>
        /// The requested version becomes a path segment, so version 3 yields the route "ping/3";
        /// the server's integer answer is returned unchanged.
        /// </summary>
        public async Task<int> Ping(int requestedApiVersion)
        {
            return await GetPostSecure<int>(_RecorderAdminServiceUrl + String.Format("ping/{0}", requestedApiVersion), null);
        }

        #endregion

        #region PC properties

        public async Task<List<string>> GetMacAddresses()
        {
            return await GetPostSecure<List<string>>(_RecorderAdminServiceUrl + "macAddresses", null);
        }

        #endregion

        #region Core Services

        /// <summary>
        /// The port is sent as a query pair in text form, so 9190 becomes the pair ("port", "9190")
        /// next to the server name.
        /// </summary>
        public async Task<ReconnectToCoreServicesResult> ReconnectToCoreServices(string serverName, int port)
        {
            return await GetPostSecure<ReconnectToCoreServicesResult>(_RecorderAdminServiceUrl + "reconnect", CreateQueryString
                (
                    new KeyValuePair<string, string>("serverName", serverName),
                    new KeyValuePair<string, string>("port", port.ToString())
                ));
        }

        public async Task<bool> EnsureConnectedToCoreServices()
        {
            return await GetPostSecure<bool>(_RecorderAdminServiceUrl + "ensureConnected", null);
        }

        /// <summary>
        /// String.Format writes the Guid in its default hyphenated form and the bool as "True" or
        /// "False", so visibleOnly true yields "coreChannels/&lt;guid&gt;/True".
        /// </summary>
        public async Task<List<Channel>> GetCoreChannelsInGroup(Guid channelGroupId, bool visibleOnly)
        {
            return await GetPostSecure<List<Channel>>(_RecorderAdminServiceUrl + String.Format("coreChannels/{0}/{1}", channelGroupId, visibleOnly), null);
        }

        /// <summary>
        /// An enum formatted this way appears by its member name rather than its number, unlike
        /// StartLiveStream, which casts its mode to int first.
        /// </summary>
        public async Task<List<ChannelGroup>> GetAllCoreChannelGroups(ChannelType channelType, bool visibleOnly)
        {
            return await GetPostSecure<List<ChannelGroup>>(_RecorderAdminServiceUrl + String.Format("coreChannelGroups/{0}/{1}", channelType, visibleOnly), null);
        }

        /// <summary>
        /// Only the channel type goes in the path; the display and group names travel as query
        /// pairs, so any spaces in them never become part of the route.
        /// </summary>
        public async Task<Guid> EnsureCoreChannel(ChannelType channelType, string displayName, string channelGroupName)
        {
            return await GetPostSecure<Guid>(_RecorderAdminServiceUrl + String.Format("coreChannel/{0}", channelType), CreateQueryString
                (
                    new KeyValuePair<string, string>("displayName", displayName),
                    new KeyValuePair<string, string>("channelGroupName", channelGroupName)
                ));
        }

        #endregion

        #region Configuration

        /// <summary>
        /// The getters put the key straight into the path, while the setters below send it as a
        /// query pair; any character in the key that has meaning in a URL affects only the getters'
        /// route.
        /// </summary>
        public async Task<int> GetConfigurationIntValue(string key)
        {
            return await GetPostSecure<int>(_RecorderAdminServiceUrl + String.Format("configuration/int/{0}", key), null);
        }

        public async Task<string> GetConfigurationStringValue(string key)
        {
            return await GetPostSecure<string>(_RecorderAdminServiceUrl + String.Format("configuration/string/{0}", key), null);
        }

        public async Task<bool> GetConfigurationBooleanValue(string key)
        {
            return await GetPostSecure<bool>(_RecorderAdminServiceUrl + String.Format("configuration/boolean/{0}", key), null);
        }

        /// <summary>
        /// All three setters route through SetConfigurationValue, differing only in the type
        /// segment "int", "string" or "boolean" appended to the base URL.
        /// </summary>
        public async Task SetConfigurationIntValue(string key, int value)
        {
            await SetConfigurationValue(_RecorderAdminServiceUrl + "configuration/int", key, value);
        }

        public async Task SetConfigurationStringValue(string key, string value)
        {
            await SetConfigurationValue(_RecorderAdminServiceUrl + "configuration/string", key, value);
        }

        public async Task SetConfigurationBooleanValue(string key, bool value)
        {
            await SetConfigurationValue(_RecorderAdminServiceUrl + "configuration/boolean", key, value);
        }

        /// <summary>
        /// The value is turned into text with ToString, so a bool is sent as "True" or "False"; a
        /// null string value throws NullReferenceException here before any request is made. The
        /// object result is awaited only for completion and then dropped.
        /// </summary>
        private async Task SetConfigurationValue<T>(string url, string key, T value)
        {
            await GetPostSecure<Object>(url, CreateQueryString
                (
                    new KeyValuePair<string, string>("key", key),
                    new KeyValuePair<string, string>("value", value.ToString())
                ));
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The local path goes in a query pair rather than the route, so separators such as
        /// backslashes and colons stay out of the path segments.
        /// </summary>
        public async Task<string> ConvertLocalPathToUnc(string localPath)
        {
            return await GetPostSecure<string>(_RecorderAdminServiceUrl + "localPathToUnc", CreateQueryString
                (
                    new KeyValuePair<string, string>("localPath", localPath)
                ));
        }

        #endregion

        #region Cards

        public async Task<List<Card>> GetCards()
        {
            return await GetPostSecure<List<Card>>(_RecorderAdminServiceUrl + "cards", null);
        }

        public async Task<List<Card>> GetInstalledCards()
        {
            return await GetPostSecure<List<Card>>(_RecorderAdminServiceUrl + "cards/installed", null);
        }

        /// <summary>
        /// The flag choosing whether card settings are included is sent as a path segment, for
        /// example "cards/configured/False".
        /// </summary>
        public async Task<List<Card>> GetConfiguredCards(bool includeCardSettings)
        {
            return await GetPostSecure<List<Card>>(_RecorderAdminServiceUrl + String.Format("cards/configured/{0}", includeCardSettings), null);
        }

        /// <summary>
        /// If CardType is a flags enum, a combined value formats as its member names joined by
        /// commas, and that whole text forms the last segment.
        /// </summary>
        public async Task<List<Card>> GetCardsByCardType(CardType cardTypes)
        {
            return await GetPostSecure<List<Card>>(_RecorderAdminServiceUrl + String.Format("cards/byCardType/{0}", cardTypes), null);
        }

        /// <summary>
        /// The whole card list is passed as the body, and the route carries only the
        /// saveCardSettings flag.
        /// </summary>
        public async Task SaveCards(List<Card> cards, bool saveCardSettings)
        {
            await GetPostSecure<object>(_RecorderAdminServiceUrl + String.Format("cards/{0}", saveCardSettings), cards);
        }

        /// <summary>
        /// String.Format with no arguments returns "card/save" unchanged.
        /// </summary>
        public async Task SaveCard(Card card)
        {
            await GetPostSecure<object>(_RecorderAdminServiceUrl + String.Format("card/save"), card);
        }

        public async Task DeleteCards(List<Guid> cardIds)
        {
            await GetPostSecure<object>(_RecorderAdminServiceUrl + "cards/delete", cardIds);
        }

        /// <summary>
        /// This is the only route formatted with the invariant culture, so the duration is written
        /// the same whatever the current culture. The dump folder goes as a query pair, giving for
        /// example "dump/&lt;card&gt;/&lt;service&gt;/600" with a dumpFolder pair.
        /// </summary>
        public async Task<StreamResult<CardDumpStream>> StartTransponderDump(Guid cardId, Guid serviceId, string dumpFolder, int maximumDurationSeconds)
        {
            return await GetPostSecure<StreamResult<CardDumpStream>>(_RecorderAdminServiceUrl + "dump" + String.Format(System.Globalization.CultureInfo.InvariantCulture, "/{0}/{1}/{2}", cardId, serviceId, maximumDurationSeconds),
                CreateQueryString(
                    new KeyValuePair<string, string>("dumpFolder", dumpFolder)
                ));
        }

        /// <summary>
        /// Four values go into the path in the order card, service, duration and skipDecoding, for
        /// example "recording/&lt;card&gt;/&lt;service&gt;/3600/False"; the file path travels as a
        /// query pair.
        /// </summary>
        public async Task<StreamResult<CardRecordingStream>> StartRecording(Guid cardId, Guid serviceId, string filePath, int maximumDurationSeconds, bool skipDecoding)
        {
            return await GetPostSecure<StreamResult<CardRecordingStream>>(_RecorderAdminServiceUrl + String.Format("recording/{0}/{1}/{2}/{3}", cardId, serviceId, maximumDurationSeconds, skipDecoding),
                CreateQueryString(
                    new KeyValuePair<string, string>("filePath", filePath)
                ));
        }

        /// <summary>
        /// All three arguments are query pairs, and the mode is sent as its integer value rather
        /// than its name.
        /// </summary>
        public async Task<StreamResult<CardLiveStream>> StartLiveStream(Guid cardId, Guid serviceId, LiveStreamMode mode)
        {
            return await GetPostSecure<StreamResult<CardLiveStream>>(_RecorderAdminServiceUrl + String.Format("liveStream"),
                CreateQueryString(
                    new KeyValuePair<string, string>("cardId", cardId.ToString()),
                    new KeyValuePair<string, string>("serviceId", serviceId.ToString()),
                    new KeyValuePair<string, string>("mode", ((int)mode).ToString())
                ));
        }

        /// <summary>
        /// Only the card id and stream id are read from cardStream, so a null cardStream throws
        /// NullReferenceException before the call is made.
        /// </summary>
        public async Task<StreamResult<CardLiveStream>> TuneLiveStream(CardLiveStream cardStream, Guid serviceId)
        {
            return await GetPostSecure<StreamResult<CardLiveStream>>(_RecorderAdminServiceUrl + String.Format("liveStream/tune"),
                CreateQueryString(
                    new KeyValuePair<string, string>("cardId", cardStream.CardId.ToString()),
                    new KeyValuePair<string, string>("cardStreamId", cardStream.CardStreamId.ToString()),
                    new KeyValuePair<string, string>("serviceId", serviceId.ToString())
                ));
        }

        /// <summary>
        /// KeepStreamAlive, StopStream and IsStreamActive use identical cardId and cardStreamId
        /// query pairs and differ only in their route and result type.
        /// </summary>
        public async Task<CardError> KeepStreamAlive(Guid cardId, Guid cardStreamId)
        {
            return await GetPostSecure<CardError>(_RecorderAdminServiceUrl + String.Format("streamKeepAlive"),
                CreateQueryString(
                    new KeyValuePair<string, string>("cardId", cardId.ToString()),
                    new KeyValuePair<string, string>("cardStreamId", cardStreamId.ToString())
                ));
        }

        public async Task<CardError> StopStream(Guid cardId, Guid cardStreamId)
        {
            return await GetPostSecure<CardError>(_RecorderAdminServiceUrl + String.Format("stopStream"),
                CreateQueryString(
                    new KeyValuePair<string, string>("cardId", cardId.ToString()),
                    new KeyValuePair<string, string>("cardStreamId", cardStreamId.ToString())
                ));
        }

        public async Task<bool> IsStreamActive(Guid cardId, Guid cardStreamId)
        {
            return await GetPostSecure<bool>(_RecorderAdminServiceUrl + String.Format("streamIsActive"),
                CreateQueryString(
                    new KeyValuePair<string, string>("cardId", cardId.ToString()),
                    new KeyValuePair<string, string>("cardStreamId", cardStreamId.ToString())
                ));
        }

        /// <summary>
        /// Only the card id is sent, so the result covers every active stream on that card.
        /// </summary>
        public async Task<List<CardStream>> GetActiveStreams(Guid cardId)
        {
            return await GetPostSecure<List<CardStream>>(_RecorderAdminServiceUrl + String.Format("streams/active/{0}", cardId), null);
        }

        public async Task<List<Satellite>> GetSatellites(Guid cardId)
        {
            return await GetPostSecure<List<Satellite>>(_RecorderAdminServiceUrl + String.Format("satellites/{0}", cardId), null);
        }

        /// <summary>
        /// The card id goes in the route and the satellite list is the body; any result is awaited
        /// and then dropped.
        /// </summary>
        public async Task SaveSatellites(Guid cardId, IList<Satellite> satellites)
        {
            await GetPostSecure<object>(_RecorderAdminServiceUrl + String.Format("satellites/{0}/save", cardId), satellites);
        }

        public async Task<List<Region>> GetRegions(CardType cardType)
        {
            return await GetPostSecure<List<Region>>(_RecorderAdminServiceUrl + String.Format("regions/{0}", cardType), null);
        }

        /// <summary>
        /// The satellite itself is sent as the body, so the route has no identifier in it.
        /// </summary>
        public async Task<List<ITransponder>> GetSatelliteTransponders(Satellite satellite)
        {
            return await GetPostSecure<List<ITransponder>>(_RecorderAdminServiceUrl + String.Format("satelliteTransponders"), satellite);
        }

        /// <summary>
        /// The card type appears by name and the region id as a number, for example
        /// "transponders/&lt;typeName&gt;/5".
        /// </summary>
        public async Task<List<ITransponder>> GetTransponders(CardType cardType, int regionId)
        {
            return await GetPostSecure<List<ITransponder>>(_RecorderAdminServiceUrl + String.Format("transponders/{0}/{1}", cardType, regionId), null);
        }

        public async Task<List<SatelliteConfig>> GetSatelliteConfigs()
        {
            return await GetPostSecure<List<SatelliteConfig>>(_RecorderAdminServiceUrl + String.Format("satellites/configs"), null);
        }

        public async Task<List<LnbType>> GetLnbTypes()
        {
            return await GetPostSecure<List<LnbType>>(_RecorderAdminServiceUrl + String.Format("satellites/lnbtypes"), null);
        }

        /// <summary>
        /// Completion of the request signals only that scanning has been requested; the CardError
        /// returned is the server's answer for that card.
        /// </summary>
        public async Task<CardError> StartScanning(Guid cardId)
        {
            return await GetPostSecure<CardError>(_RecorderAdminServiceUrl + String.Format("satellites/scan/{0}", cardId), null);
        }

        #endregion
    }
}
