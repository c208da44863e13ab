using System;
using System.Windows.Forms;
using BelveNo.ServiceAgents;

namespace BelveNo.Recorder.UI.Console.Dialogs
{
  /// <summary>
  /// Asks where the recorder is and connects to it; OK is given only once the server answers.
  /// </summary>
  public class ConnectForm : Form
  {
    private ServerSettings _serverSettings;
    private TextBox _profileNameTextBox = new TextBox() { Width = 200 };
    private TextBox _serverNameTextBox = new TextBox() { Width = 200 };
    private NumericUpDown _portUpDown = new NumericUpDown() { Minimum = 1, Maximum = 65535, Value = 49944 };
    private ComboBox _transportComboBox = new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList, DataSource = Enum.GetValues(typeof(ServiceTransport)) };
    private TextBox _userNameTextBox = new TextBox() { Width = 200 };
    private TextBox _passwordTextBox = new TextBox() { Width = 200, UseSystemPasswordChar = true };
    private CheckBox _savePasswordCheckBox = new CheckBox() { Text = "Save password", AutoSize = true };

    public ConnectForm()
    {
      this.Text = "Connect to Recorder";
      DialogLayout.Build(this, new Control[] { new Label() { Text = "Profile name:" }, _profileNameTextBox,
        new Label() { Text = "Server:" }, _serverNameTextBox, new Label() { Text = "Port:" }, _portUpDown,
        new Label() { Text = "Transport:" }, _transportComboBox, new Label() { Text = "User name:" }, _userNameTextBox,
        new Label() { Text = "Password:" }, _passwordTextBox, null, _savePasswordCheckBox }, _okButton_Click);
      this.Load += delegate { _transportComboBox.SelectedItem = _serverSettings.Transport; };
    }

    public string ProfileName
    {
      get { return _profileNameTextBox.Text.Trim(); }
      set { _profileNameTextBox.Text = value; }
    }

    public ServerSettings ServerSettings
    {
      get { return _serverSettings; }
      set
      {
        _serverSettings = value;
        _serverNameTextBox.Text = value.ServerName ?? Environment.MachineName;
        if (value.Port > 0)
        {
          _portUpDown.Value = value.Port;
        }
        _userNameTextBox.Text = value.UserName;
        _passwordTextBox.Text = value.Password;
      }
    }

    public bool SavePassword
    {
      get { return _savePasswordCheckBox.Checked; }
      set { _savePasswordCheckBox.Checked = value; }
    }

    private void _okButton_Click(object sender, EventArgs e)
    {
      if (_serverNameTextBox.Text.Trim().Length == 0)
      {
        MessageBox.Show(this, "Please enter the name of the recorder's server.", null, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }
      ServerSettings serverSettings = new ServerSettings()
      {
        ServerName = _serverNameTextBox.Text.Trim(),
        Port = (int)_portUpDown.Value,
        Transport = (ServiceTransport)_transportComboBox.SelectedItem,
        UserName = _userNameTextBox.Text.Trim(),
        Password = _passwordTextBox.Text,
        WakeOnLan = _serverSettings.WakeOnLan
      };
      try
      {
        Cursor.Current = Cursors.WaitCursor;
        ServiceChannelFactories.Initialize(serverSettings, true);
      }
      catch (Exception ex)
      {
        Cursor.Current = Cursors.Default;
        MessageBox.Show(this, "Failed to connect to " + serverSettings.ServerName + ":" + serverSettings.Port + Environment.NewLine + Environment.NewLine + ex.Message,
          null, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }
      _serverSettings = serverSettings;
      DialogResult = DialogResult.OK;
      Close();
    }
  }
}
