using System;
using System.Windows.Forms;

namespace BelveNo.Recorder.UI.Console.Dialogs
{
  /// <summary>
  /// Lets the user pick one of the stored connection profiles, to connect with or to edit first.
  /// </summary>
  public class SelectProfileForm : Form
  {
    private ListBox _profilesListBox = new ListBox() { Width = 260, Height = 140, DisplayMember = "Name" };
    private CheckBox _editCheckBox = new CheckBox() { Text = "Edit the profile before connecting", AutoSize = true };

    public SelectProfileForm()
    {
      this.Text = "Select Connection Profile";
      DialogLayout.Build(this, new Control[] { new Label() { Text = "Profile:" }, _profilesListBox, null, _editCheckBox }, _okButton_Click);
      foreach (ConnectionProfile profile in ConnectionProfiles.GetList())
      {
        _profilesListBox.Items.Add(profile);
      }
      _profilesListBox.DoubleClick += _okButton_Click;
    }

    public ConnectionProfile SelectedProfile
    {
      get { return _profilesListBox.SelectedItem as ConnectionProfile; }
    }

    public bool EditSelectedProfile
    {
      get { return _editCheckBox.Checked; }
    }

    public void SetSelectedProfileName(string profileName)
    {
      _profilesListBox.SelectedIndex = (_profilesListBox.Items.Count > 0) ? 0 : -1;
      foreach (ConnectionProfile profile in _profilesListBox.Items)
      {
        if (String.Equals(profile.Name, profileName, StringComparison.CurrentCultureIgnoreCase))
        {
          _profilesListBox.SelectedItem = profile;
        }
      }
    }

    private void _okButton_Click(object sender, EventArgs e)
    {
      if (this.SelectedProfile == null)
      {
        MessageBox.Show(this, "Please select a profile.", null, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }
      DialogResult = DialogResult.OK;
      Close();
    }
  }
}
