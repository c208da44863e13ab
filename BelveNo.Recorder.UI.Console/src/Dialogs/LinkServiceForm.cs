using System;
using System.Windows.Forms;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.UI.Process.LinkedChannels;

namespace BelveNo.Recorder.UI.Console.Dialogs
{
  /// <summary>
  /// Picks the service (by provider) to link to the selected core channel; the choice is left in
  /// the model's ServiceToLink.
  /// </summary>
  public class LinkServiceForm : Form
  {
    private ContentPanel _owner;
    private ChannelsController _controller;
    private ChannelsModel _model;
    private ComboBox _providerComboBox = new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList, Width = 300 };
    private ListBox _servicesListBox = new ListBox() { Width = 300, Height = 240, DisplayMember = "DisplayName" };

    public LinkServiceForm(ContentPanel owner, ChannelsController controller, ChannelsModel model)
    {
      _owner = owner;
      _controller = controller;
      _model = model;
      this.Text = "Link Service to " + model.SelectedCoreChannelName;
      DialogLayout.Build(this, new Control[] { new Label() { Text = "Provider:" }, _providerComboBox,
        new Label() { Text = "Service:" }, _servicesListBox }, _okButton_Click);
      this.Load += LinkServiceForm_Load;
      _providerComboBox.SelectedIndexChanged += _providerComboBox_SelectedIndexChanged;
      _servicesListBox.DoubleClick += _okButton_Click;
    }

    private void LinkServiceForm_Load(object sender, EventArgs e)
    {
      try
      {
        Cursor.Current = Cursors.WaitCursor;
        _model.ServiceToLink = null;
        _controller.LoadAllServiceProviders(_owner.MainForm.RecorderTunerAdminAgent, _model.SelectedServiceType, false);
        _providerComboBox.DataSource = _model.ServiceProviders;
        int index = _model.ServiceProviders.IndexOf(_model.SelectedServiceProvider);
        _providerComboBox.SelectedIndex = (index >= 0) ? index : (_model.ServiceProviders.Count > 0 ? 0 : -1);
      }
      catch (Exception ex)
      {
        MessageBox.Show(this, ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
        DialogResult = DialogResult.Cancel;
        Close();
      }
      finally
      {
        Cursor.Current = Cursors.Default;
      }
    }

    private void _providerComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      try
      {
        _model.SelectedServiceProvider = _providerComboBox.SelectedItem as string;
        _controller.EnsureServices(_owner.MainForm.RecorderTunerAdminAgent, _model.SelectedServiceProvider, _model.SelectedServiceType);
        _servicesListBox.DataSource = _model.Services;
        // The service named as the core channel is offered first.
        _servicesListBox.SelectedIndex = _model.Services.FindIndex(s => String.Equals(s.DisplayName, _model.SelectedCoreChannelName, StringComparison.CurrentCultureIgnoreCase));
      }
      catch (Exception ex)
      {
        MessageBox.Show(this, ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    private void _okButton_Click(object sender, EventArgs e)
    {
      Service service = _servicesListBox.SelectedItem as Service;
      if (service == null)
      {
        MessageBox.Show(this, "Please select the service to link.", null, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }
      _model.ServiceToLink = service;
      DialogResult = DialogResult.OK;
      Close();
    }
  }
}
