/*
 * Exposes card operations over HTTP with Nancy: the constructor registers PUT, GET and POST routes
 * whose handlers bind the request into a small argument class, call the matching method on the
 * CardService returned by CardService.GetInstance(), and answer with either a status code or an
 * anonymous object holding the result, any out-values and a CardError. Streams are addressed by
 * the cardStreamId route segment. The scan-transponder route skips model binding: it parses the
 * raw body as JSON and picks a concrete transponder class from the property names the object
 * holds, because an interface-typed value cannot be deserialized directly.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using BelveNo.Recorder.Card;
using BelveNo.Recorder.DataContracts;
using Nancy;
using Nancy.ModelBinding;
using Newtonsoft.Json.Linq;

namespace BelveNo.Recorder.CardHost.ServiceImplementation
{
    public class CardHostModule : RestModuleBase
    {
        #region Private classes

        /// <summary>
        /// Request body for /Initialize, with property names as the JSON keys. The constructor
        /// fills both lists, so a body that omits them yields empty lists instead of null.
        /// </summary>
        private class InitializeArgs
        {
            public BelveNo.Recorder.DataContracts.Card card { get; set; }
            public List<CardSetting> settings { get; set; }
            public List<BdaDeviceInfo> allDevices { get; set; }
            public InitializeArgs()
            {
                this.settings = new List<CardSetting>();
                this.allDevices = new List<BdaDeviceInfo>();
            }
        }

        /// <summary>
        /// Holds only the fields of a scan request other than the transponder, which
        /// ParseTransponderJson reads separately. mode is a string that is later converted by
        /// ParseEnum&lt;ScanTransponderMode&gt;.
        /// </summary>
        private class ScanTransponderArgs
        {
            public Satellite satellite { get; set; }
            public string mode { get; set; }
            public int frequencyOffset { get; set; }
        }

        /// <summary>
        /// Shared by the dump, recording and live start routes, and each reads only part of it:
        /// dump ignores skipDecoding and mode, recording ignores mode, and live ignores
        /// maximumDurationSeconds and skipDecoding.
        /// </summary>
        private class StartCardStreamArgs
        {
            public Service service { get; set; }
            public Satellite satellite { get; set; }
            public string path { get; set; }
            public int maximumDurationSeconds { get; set; }
            public bool skipDecoding { get; set; }
            public string mode { get; set; }
        }

        /// <summary>
        /// stream is the client's current live stream object, sent back so TuneLiveStream can act
        /// on it by reference.
        /// </summary>
        private class TuneLiveStreamArgs
        {
            public CardLiveStream stream { get; set; }
            public Service service { get; set; }
            public Satellite satellite { get; set; }
        }

        /// <summary>
        /// epgLanguages starts as an empty list, so an omitted key still passes a non-null list to
        /// StartEpgGrabbingOnIdle.
        /// </summary>
        private class StartEpgGrabbingOnIdleArgs
        {
            public Service service { get; set; }
            public Satellite satellite { get; set; }
            public string epgCountry { get; set; }
            public List<string> epgLanguages { get; set; }
            public StartEpgGrabbingOnIdleArgs()
            {
                this.epgLanguages = new List<string>();
            }
        }

        #endregion

        /// <summary>
        /// Calls CardService.GetInstance() on every access and keeps no reference of its own, so
        /// all handlers act on whatever instance that call returns.
        /// </summary>
        public CardService Service { get { return CardService.GetInstance(); } }

        public CardHostModule()
        {
            this.Put["/Initialize"] = p =>
            {
                var args = this.Bind<InitializeArgs>();
                // useVirtualGraph comes from the query string, not the body, and is converted by
                // ToBoolean with false as its second argument.
                Service.Initialize(args.card, args.settings, args.allDevices, ToBoolean(Request.Query.useVirtualGraph, false));
                return HttpStatusCode.OK;
            };
            this.Put["/Quit"] = p =>
            {
                Service.Quit();
                return HttpStatusCode.OK;
            };

            // Each of these helpers only adds entries to the route tables and runs no card code
            // during construction.
            this.StatusRoutes();

            this.ScanRoutes();

            this.StreamRoutes();

            this.InternalRoutes();
        }

        #region Routes

        private void StatusRoutes()
        {
            Get["/Ping"] = p =>
               {
                   return new
                   {
                       result = Service.Ping()
                   };
               };

            // quality and level are out-values of GetSignalQuality and are returned even when
            // error reports a failure, since no branch checks it.
            Get["/SignalQuality"] = p =>
                {
                    int quality;
                    int level;
                    CardError error = Service.GetSignalQuality(out quality, out level);
                    return new
                    {
                        Quality = quality,
                        Level = level,
                        error = error
                    };
                };

            // p.cardStreamId is the captured route segment as a dynamic value, so the argument
            // conversion for the service call is resolved at run time.
            Put["/Streams/{cardStreamId}/KeepAlive"] = p =>
                {
                    return new
                    {
                        result = Service.KeepStreamAlive(p.cardStreamId)
                    };
                };

            Get["/Streams/{cardStreamId}/Active"] = p =>
                {
                    return new
                    {
                        result = Service.IsStreamActive(p.cardStreamId)
                    };
                }; 

            Get["/Streams/Active"] = p =>
            {
                return new
                {
                    result = Service.GetActiveStreams()
                };
            };
        }

        private void ScanRoutes()
        {
            // StartScan and StopScan read no body and return only the CardError under the key
            // result.
            Post["/StartScan"] = p =>
               {
                   CardError error = Service.StartScanning();
                   return new
                   {
                       result = error
                   };
               };

            Post["/ScanTransponder"] = p =>
                {
                    // The body is read whole as UTF-8 and parsed, and malformed JSON makes
                    // JObject.Parse throw instead of producing BadRequest.
                    JObject requestJObject = null;
                    using (StreamReader reader = new StreamReader(Request.Body, Encoding.UTF8))
                    {
                        requestJObject = JObject.Parse(reader.ReadToEnd());
                    }
                    // Client will send a serialized instance of a class which derives from ITransponder,
                    // but after deserialiozation Transponder will not be instantiated with the right class.
                    // so we have to check manually and perform the right deserialization.
                    var args = requestJObject.ToObject<ScanTransponderArgs>();
                    // A missing transponder key gives null, and a value that is not a JSON object
                    // fails the as-cast in ParseTransponderJson. Both cases end in BadRequest
                    // below.
                    ITransponder transponder = ParseTransponderJson(requestJObject["transponder"]);
                    if (transponder == null)
                    {
                        return HttpStatusCode.BadRequest;
                    }

                    IList<Service> services;
                    int signalQuality;
                    int signalLevel;
                    CardError error = Service.ScanTransponder(args.satellite, transponder,
                        ParseEnum<ScanTransponderMode>(args.mode), args.frequencyOffset,
                        out services, out signalQuality, out signalLevel);
                    // The anonymous property names are the wire format: this route answers with
                    // lowercase level while /SignalQuality uses Level, so renaming either changes
                    // what clients must read.
                    return new
                    {
                        Services = services,
                        Quality = signalQuality,
                        level = signalLevel,
                        error = error
                    };
                };

            Post["/StopScan"] = p =>
               {
                   CardError error = Service.StopScanning();
                   return new
                   {
                       result = error
                   };
               };
        }

        private void StreamRoutes()
        {
            Post["/Streams/TransponderDump/Start"] = p =>
            {
                var args = this.Bind<StartCardStreamArgs>();
                CardDumpStream stream;
                // The stream out-value is returned with the error whatever the outcome; on failure
                // it holds whatever StartTransponderDump assigned.
                CardError error = Service.StartTransponderDump(args.service, args.satellite,
                    args.path, args.maximumDurationSeconds, out stream);
                return new
                {
                    Stream = stream,
                    error = error
                };
            };

            Post["/Streams/Recording/Start"] = p =>
            {
                var args = this.Bind<StartCardStreamArgs>();
                CardRecordingStream stream;
                CardError error = Service.StartRecording(args.service, args.satellite,
                    args.path, args.maximumDurationSeconds, args.skipDecoding,
                    out stream);
                return new
                {
                    Stream = stream,
                    error = error
                };
            };

            Post["/Streams/Live/Start"] = p =>
            {
                var args = this.Bind<StartCardStreamArgs>();
                CardLiveStream stream;
                // Only this start route converts mode, here into LiveStreamMode, and it does not
                // pass maximumDurationSeconds.
                CardError error = Service.StartLiveStream(args.service, args.satellite, ParseEnum<LiveStreamMode>(args.mode),
                    args.path, out stream);
                return new
                {
                    Stream = stream,
                    error = error
                };
            };

            Post["/Streams/Live/Tune"] = p =>
            {
                var args = this.Bind<TuneLiveStreamArgs>();
                var streamProxy = args.stream;
                // streamProxy is passed by ref, so the response carries the object as
                // TuneLiveStream left it, which may be a different instance from the one the
                // client sent.
                CardError error = Service.TuneLiveStream(ref streamProxy, args.service, args.satellite);
                return new
                {
                    Stream = streamProxy,
                    error = error
                };
            };

            // Returns StopStream's result, while the conditional stop routes in InternalRoutes
            // ignore the service call's outcome and answer with a bare OK.
            Put["/Streams/{cardStreamId}/Stop"] = p =>
            {
                return new
                {
                    result = Service.StopStream(p.cardStreamId)
                };
            };
 
            Put["/Epg/AbortGrabbing"] = p =>
            {
                Service.AbortEpgGrabbing();
                return HttpStatusCode.OK;
            };
        }

        private void InternalRoutes()
        {
            // The service call's outcome is not reported, so an OK here does not tell the caller
            // whether a recording was actually stopped.
            Put["/Streams/Recording/{cardStreamId}/StopIfStillRunning"] = p =>
            {
                Service.StopRecordingIfStillRunning(p.cardStreamId);
                return HttpStatusCode.OK;
            };
            Put["/Streams/Live/{cardStreamId}/StopIfNotKeptAlive"] = p =>
            {
                Service.StopLiveStreamIfNotKeptAlive(p.cardStreamId);
                return HttpStatusCode.OK;
            };
            // The body carries service, satellite, EPG country and languages, and the handler
            // returns OK with no result from the grabbing call.
            Post["/Epg/StartGrabbingOnIdle"] = p =>
            {
                var args = this.Bind<StartEpgGrabbingOnIdleArgs>();
                Service.StartEpgGrabbingOnIdle(args.service, args.satellite, args.epgCountry, args.epgLanguages);
                return HttpStatusCode.OK;
            };
            Put["/Streams/{cardStreamId}/Updated"] = p =>
            {
                Service.ActiveStreamUpdated(p.cardStreamId);
                return HttpStatusCode.OK;
            };
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Picks the concrete class by probing marker properties in a fixed order: OrbitalPosition
        /// gives DvbSTransponder, then LPInnerFecRate gives DvbTTransponder, PhysicalChannel gives
        /// AtscTransponder and OuterFecRate gives DvbCTransponder. The first match wins, so an
        /// object holding both OrbitalPosition and OuterFecRate becomes a DvbSTransponder. Keys
        /// match case-sensitively, and a key present with a JSON null still counts as present. An
        /// object with none of the four keys, or a value that is not an object, returns null.
        /// </summary>
        private static ITransponder ParseTransponderJson(dynamic transpObj)
        {
            ITransponder transponder = null;
            JObject jobj = transpObj as JObject;
            if (jobj != null)
            {
                if (jobj["OrbitalPosition"] != null)
                {
                    transponder = jobj.ToObject<DvbSTransponder>();
                }
                else if (jobj["LPInnerFecRate"] != null)
                {
                    transponder = jobj.ToObject<DvbTTransponder>();
                }
                else if (jobj["PhysicalChannel"] != null)
                {
                    transponder = jobj.ToObject<AtscTransponder>();
                }
                else if (jobj["OuterFecRate"] != null)
                {
                    transponder = jobj.ToObject<DvbCTransponder>();
                }
            }
            // A null result is the caller's signal to answer BadRequest.
            return transponder;
        }

        #endregion
    }
}
