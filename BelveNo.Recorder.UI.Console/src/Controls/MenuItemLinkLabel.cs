using System.Windows.Forms;

namespace BelveNo.Recorder.UI.Console.Controls
{
  /// <summary>
  /// One entry of the main menu.
  /// </summary>
  public class MenuItemLinkLabel : LinkLabel
  {
  }
}
