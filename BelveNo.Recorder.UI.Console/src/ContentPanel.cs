using System;
using System.Windows.Forms;

namespace BelveNo.Recorder.UI.Console
{
  /// <summary>
  /// A screen that MainForm shows in its content area; the menu's Save, Apply and Cancel go to the
  /// active one.
  /// </summary>
  public class ContentPanel : UserControl
  {
    public MainForm MainForm
    {
      get { return this.FindForm() as MainForm; }
    }

    public virtual string Title
    {
      get { return String.Empty; }
    }

    public virtual void OnOpened()
    {
    }

    public virtual void OnClosed()
    {
    }

    public virtual void OnSave()
    {
    }

    public virtual void OnApply()
    {
    }

    public virtual void OnCancel()
    {
      ClosePanel();
    }

    public void ClosePanel()
    {
      this.MainForm.CloseContentPanel(this, null);
    }
  }
}
