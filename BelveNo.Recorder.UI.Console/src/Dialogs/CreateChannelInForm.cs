/*
 * Lets the user choose where new channels are created: in a group named after the service
 * provider, in the All Channels group, or in a named group. On Load it fetches the existing groups
 * for the model's service type through the controller and the main form's agent, binds them to an
 * editable combo box, and shows the model's current options. Every radio or combo change calls
 * EnableControls. OK copies the choice back into the model's CreateChannelOptions and marks them
 * defined. ShowDialog(ContentPanel) must be used because it captures the main form that Load
 * needs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using BelveNo.DataContracts;
using BelveNo.Recorder.UI.Process.Services;

namespace BelveNo.Recorder.UI.Console.Dialogs
{
  public partial class CreateChannelInForm : Form
  {
    private ServicesController _controller;
    private ServicesModel _model;
    private List<ChannelGroup> _groups;
    private MainForm _mainForm;

    public CreateChannelInForm(ServicesController controller, ServicesModel model)
    {
      _controller = controller;
      _model = model;

      InitializeComponent();
    }

    public DialogResult ShowDialog(ContentPanel owner)
    {
      _mainForm = owner.MainForm;
      return base.ShowDialog(owner);
    }

    /// <summary>
    /// Any failure while loading groups shows the exception message, then closes the dialog with
    /// Cancel.
    /// </summary>
    private void LinkChannelForm_Load(object sender, EventArgs e)
    {
      try
      {
        Cursor.Current = Cursors.WaitCursor;

        FillTargetGroupNameComboBox();
        UpdateControls();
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

    private void RadioButton_CheckedChanged(object sender, EventArgs e)
    {
      EnableControls();
    }

    private void _targetGroupNameComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      EnableControls();
    }

    private void _targetGroupNameComboBox_TextChanged(object sender, EventArgs e)
    {
      EnableControls();
    }

    private void _okButton_Click(object sender, EventArgs e)
    {
      UpdateModel();
      // IsDefined is set only on OK, so cancelling leaves the options as they were.
      _model.CreateChannelOptions.IsDefined = true;

      DialogResult = DialogResult.OK;
      Close();
    }

    private void FillTargetGroupNameComboBox()
    {
      // The combo box shows GroupName, but the user may also type a name that is not in the list.
      _groups = new List<ChannelGroup>(_controller.GetAllCoreChannelGroups(_mainForm.RecorderTunerAdminAgent, _model.CreateChannelOptions.ServiceType, true));
      _targetGroupNameComboBox.DisplayMember = "GroupName";
      _targetGroupNameComboBox.ValueMember = "ChannelGroupId";
      _targetGroupNameComboBox.DataSource = _groups;
    }

    /// <summary>
    /// If the option matches none of the three cases, the designer's default radio button, service
    /// provider, stays checked.
    /// </summary>
    private void UpdateControls()
    {
      if (_model.CreateChannelOptions.TargetGroupNameOption == TargetGroupNameOption.ServiceProviderName)
      {
        _serviceProviderRadioButton.Checked = true;
      }
      else if (_model.CreateChannelOptions.TargetGroupNameOption == TargetGroupNameOption.AllChannels)
      {
        _allChannelsRadioButton.Checked = true;
      }
      else if (_model.CreateChannelOptions.TargetGroupNameOption == TargetGroupNameOption.NamedGroup)
      {
        _namedGroupRadioButton.Checked = true;
      }
      // Setting Text after binding shows the saved name even when it matches no listed group.
      _targetGroupNameComboBox.Text = _model.CreateChannelOptions.TargetGroupName;
      _targetGroupNameComboBox.Enabled = (_model.CreateChannelOptions.TargetGroupNameOption == TargetGroupNameOption.NamedGroup);
    }

    private void UpdateModel()
    {
      if (_serviceProviderRadioButton.Checked)
      {
        _model.CreateChannelOptions.TargetGroupNameOption = TargetGroupNameOption.ServiceProviderName;
      }
      else if (_allChannelsRadioButton.Checked)
      {
        _model.CreateChannelOptions.TargetGroupNameOption = TargetGroupNameOption.AllChannels;
      }
      else if (_namedGroupRadioButton.Checked)
      {
        _model.CreateChannelOptions.TargetGroupNameOption = TargetGroupNameOption.NamedGroup;
      }
      // The group name is saved whatever option is chosen, so it returns on the next open.
      _model.CreateChannelOptions.TargetGroupName = _targetGroupNameComboBox.Text;
    }

    private void EnableControls()
    {
      _targetGroupNameComboBox.Enabled = _namedGroupRadioButton.Checked;
      // OK is disabled only while "this group" is checked and the name is empty, so a named-group
      // choice always carries some text.
      _okButton.Enabled = (!_namedGroupRadioButton.Checked || (_namedGroupRadioButton.Checked && !String.IsNullOrEmpty(_targetGroupNameComboBox.Text)));
    }
  }
}
