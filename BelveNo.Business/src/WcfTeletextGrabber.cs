/*
 * Serves teletext. It fetches a page from a live stream, renders the page's raw content into a PNG
 * of the requested size and returns it. It also starts tuner-side teletext grabbing for a live
 * stream. Rendering reuses the page object and replaces its Content with the image bytes.
 */
using System.IO;
using System.Drawing;
using BelveNo.DataContracts;
using BelveNo.Business.Control.Teletext;
using BelveNo.Common.Logging;
using BelveNo.Business.Control.RecorderTuners;
using TeletextPage = BelveNo.DataContracts.TeletextPage;
using RecorderTuner = BelveNo.Business.Control.RecorderTuners.RecorderTuner;

internal sealed class TeletextPageService : ProcessorBase
{
  public TeletextPage GetTeletextPage(LiveStream liveStream, int pageNumber, int subPageNumber, int teletextImageWidth, int teletextImageHeight, bool transparentMode, bool hiddenMode)
  {
    TeletextPage page = new TeletextPageProvider().GetTeletextPage(liveStream, pageNumber, subPageNumber);
    return RenderTeletextPage(page, teletextImageWidth, teletextImageHeight, transparentMode, hiddenMode);
  }

  public TeletextPage RenderTeletextPage(TeletextPage page, int teletextImageWidth, int teletextImageHeight, bool transparentMode, bool hiddenMode)
  {
    // A null page from the provider is returned as null.
    if (page != null)
    {
      TeletextPageRenderer renderer = new BelveNo.Business.Control.Teletext.TeletextPageRenderer();
      renderer.ImageWidth = teletextImageWidth;
      renderer.ImageHeight = teletextImageHeight;
      renderer.FullscreenMode = true;
      renderer.TransparentMode = transparentMode;
      renderer.HiddenMode = hiddenMode;

      using (Bitmap image = renderer.RenderPage(page.Content, page.PageNumber, page.SubPageNumber))
      using (MemoryStream ms = new MemoryStream(32768))
      {
        // Content held the raw page data that was passed to the renderer. From here on it holds
        // the PNG bytes instead.
        image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
        page.Content = new byte[ms.Length];
        // Save leaves the stream position at its end, so the stream is rewound before ms.Length
        // bytes are copied out.
        ms.Seek(0, SeekOrigin.Begin);
        ms.Read(page.Content, 0, page.Content.Length);
      }
    }

    return page;
  }
} // end of class

internal sealed class TeletextGrabber : ProcessorBase
{
  public void StartTeletextGrabbing(LiveStream liveStream)
  {
    // Start the tuner specific teletext grabbing
    RecorderTuner recorderTuner = RecorderTunerManager.GetRecorderTuner(liveStream.RecorderTunerId);
    // An unknown tuner id is only logged as a warning, and the call returns without an error.
    if (recorderTuner != null)
    {
      recorderTuner.ServiceAgent.StartGrabbingTeletext(liveStream);
    }
    else
    {
      Logger.Warn("Given id is not a known tuner on this machine: {0}", liveStream.RecorderTunerId);
    }
  }
} // end of class
