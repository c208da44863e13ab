namespace BelveNo.Recorder.UI.Console
{
  public enum MainMenuMode
  {
    Normal,
    SaveCancel,
    SaveApplyCancel
  }
}
