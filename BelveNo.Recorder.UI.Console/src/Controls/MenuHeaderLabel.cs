using System.Windows.Forms;

namespace BelveNo.Recorder.UI.Console.Controls
{
  /// <summary>
  /// The heading of a group of menu items.
  /// </summary>
  public class MenuHeaderLabel : Label
  {
  }
}
