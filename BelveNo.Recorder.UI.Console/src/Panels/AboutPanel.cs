using System.Reflection;
using System.Windows.Forms;

namespace BelveNo.Recorder.UI.Console.Panels
{
  public class AboutPanel : ContentPanel
  {
    public AboutPanel()
    {
      FlowLayoutPanel flow = new FlowLayoutPanel() { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(8) };
      flow.Controls.Add(new PictureBox() { Image = Properties.Resources.AboutLogo, SizeMode = PictureBoxSizeMode.AutoSize });
      flow.Controls.Add(new Label() { Text = "BELVENO Recorder Console", AutoSize = true, Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold) });
      flow.Controls.Add(new Label() { Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version, AutoSize = true });
      this.Controls.Add(flow);
    }

    public override string Title
    {
      get { return "About BELVENO"; }
    }
  }
}
