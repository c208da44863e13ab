/*
 * Handles live-stream side operations: removing a stream from the streaming server, and fetching
 * teletext pages or teletext status through the recorder tuner serving a live stream. The teletext
 * classes look the tuner up by the stream's RecorderTunerId. An unknown tuner is logged as a
 * warning and gives null or false.
 */
using System;
using BelveNo.Business.Control.RecorderTuners;
using BelveNo.Common.Logging;
using BelveNo.DataContracts;
using BelveNo.StreamingServer.ServiceAgents;

internal sealed class StreamStopper : ProcessorBase
{
    public void StopStream(string rtspUrl)
    {
        // The stream is removed only when this registration call returns true; otherwise an error
        // is logged and nothing else happens.
        if (StreamingServerHost.Instance.RegisterApplication(StringLookup.Get(-2013741592)))
        {
            try
            {
                using (StreamingServiceAgent streamingService = new StreamingServiceAgent())
                {
                    // Remove leading rtsp://host:port/ from URL.
                    string streamName = rtspUrl.Substring(rtspUrl.LastIndexOf('/') + 1);
                    streamingService.RemoveStream(streamName);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so the caller cannot tell whether the
                // stream was removed.
                Logger.Error(StringLookup.Get(-2013741432) + ex.Message);
            }
        }
        else
        {
            Logger.Error(StringLookup.Get(-2013741353));
        }
    }
}

internal sealed class TeletextPageProvider : ProcessorBase
{
    public TeletextPage GetTeletextPage(LiveStream liveStream, int pageNr, int subPageNr)
    {
        int subPageCount;

        var recorderTuner = RecorderTunerManager.GetRecorderTuner(liveStream.RecorderTunerId);
        if (recorderTuner != null)
        {
            byte[] pageContent = recorderTuner.ServiceAgent.GetTeletextPageBytes(liveStream, pageNr, subPageNr, out subPageCount);
            // A null or empty page gives null, just as an unknown tuner does.
            if (pageContent != null && pageContent.Length > 0)
            {
                TeletextPage page = new TeletextPage();
                page.SubPageCount = subPageCount;
                page.Content = pageContent;
                // Runs only after SubPageCount and Content are set, on the page about to be
                // returned.
                BelveNo.Business.Control.Teletext.TeletextPageDecoder.SetColorButtonPageNumbers(page);
                return page;
            }
        }
        else
        {
            Logger.Warn("Cannot retrieve teletext page, unknown recorder tuner: {0}", liveStream.RecorderTunerId);
        }
        return null;
    }
}

internal sealed class TeletextAvailabilityChecker : ProcessorBase
{
    public bool HasTeletext(LiveStream liveStream)
    {
        bool hasTeletext = false;

        var recorderTuner = RecorderTunerManager.GetRecorderTuner(liveStream.RecorderTunerId);
        if (recorderTuner != null)
        {
            hasTeletext = recorderTuner.ServiceAgent.HasTeletext(liveStream);
        }
        else
        {
            Logger.Warn("Cannot check for teletext, unknown recorder tuner: {0}", liveStream.RecorderTunerId);
        }

        return hasTeletext;
    }
}

internal sealed class TeletextGrabChecker : ProcessorBase
{
    public bool IsGrabbingTeletext(LiveStream liveStream)
    {
        bool isGrabbing = false;

        var recorderTuner = RecorderTunerManager.GetRecorderTuner(liveStream.RecorderTunerId);
        if (recorderTuner != null)
        {
            isGrabbing = recorderTuner.ServiceAgent.IsGrabbingTeletext(liveStream);
        }
        else
        {
            Logger.Warn("Cannot check for teletext, unknown recorder tuner: {0}", liveStream.RecorderTunerId);
        }

        return isGrabbing;
    }
}
