using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows.Forms;

namespace BelveNo.Recorder.UI.Console
{
  internal static class Program
  {
    /// <summary>
    /// Starts the console; one argument names the connection profile to use.
    /// </summary>
    [STAThread]
    private static void Main(string[] args)
    {
      // Mono has no code page 20269 (ISO 6937) of its own; the code pages package supplies it.
      Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      App.ShowSplash();
      MainForm mainForm = new MainForm();
      mainForm.CommandLineArgs = new ReadOnlyCollection<string>(args);
      Application.Run(mainForm);
    }

    /// <summary>
    /// The application's splash screen, shown while the console connects.
    /// </summary>
    public static class App
    {
      private static Form _splashForm;

      public static void ShowSplash()
      {
        if (_splashForm == null)
        {
          _splashForm = new Form()
          {
            FormBorderStyle = FormBorderStyle.None,
            StartPosition = FormStartPosition.CenterScreen,
            ShowInTaskbar = false,
            BackgroundImage = Properties.Resources.SplashScreen,
            ClientSize = Properties.Resources.SplashScreen.Size
          };
          _splashForm.Show();
          _splashForm.Refresh();
        }
      }

      public static void HideSplash()
      {
        if (_splashForm != null)
        {
          _splashForm.Close();
          _splashForm = null;
        }
      }
    }
  }
}
