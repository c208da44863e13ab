using System;
using System.Windows.Forms;

namespace BelveNo.Recorder.UI.Console.Dialogs
{
  /// <summary>
  /// Asks for the user name and password of a server reached over HTTP(S).
  /// </summary>
  public class LogonForm : Form
  {
    private TextBox _userNameTextBox = new TextBox() { Width = 200 };
    private TextBox _passwordTextBox = new TextBox() { Width = 200, UseSystemPasswordChar = true };
    private CheckBox _savePasswordCheckBox = new CheckBox() { Text = "Save password", AutoSize = true };

    public LogonForm()
    {
      this.Text = "Log on";
      DialogLayout.Build(this, new Control[] { new Label() { Text = "User name:" }, _userNameTextBox,
        new Label() { Text = "Password:" }, _passwordTextBox, null, _savePasswordCheckBox }, _okButton_Click);
    }

    public string UserName
    {
      get { return _userNameTextBox.Text.Trim(); }
      set { _userNameTextBox.Text = value; }
    }

    public string Password
    {
      get { return _passwordTextBox.Text; }
    }

    public bool SavePassword
    {
      get { return _savePasswordCheckBox.Checked; }
    }

    private void _okButton_Click(object sender, EventArgs e)
    {
      if (this.UserName.Length == 0)
      {
        MessageBox.Show(this, "Please enter a user name.", null, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }
      DialogResult = DialogResult.OK;
      Close();
    }
  }
}
