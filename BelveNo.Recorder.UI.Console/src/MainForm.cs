/*
 * Hosts the console's navigation menu and a content area, and links them to the recorder admin
 * service. On load it restores the saved window bounds, picks a connection profile and initializes
 * the service channels, then checks that the core services respond. The profile comes from the
 * single command-line argument, a profile selection dialog or a connect dialog. Each menu link
 * closes every open content panel and opens a new one. Save, Apply and Cancel go to whichever
 * panel is visible. The connection profile, the title strings and the lazily built agent are
 * shared by the connection and panel methods.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using BelveNo.Recorder.ServiceAgents;
using BelveNo.ServiceAgents;
using BelveNo.Recorder.UI.Console.Controls;
using BelveNo.Recorder.UI.Console.Dialogs;
using BelveNo.Recorder.UI.Console.Panels;
using BelveNo.Recorder.ServiceContracts;

namespace BelveNo.Recorder.UI.Console
{
  public partial class MainForm : Form
  {
    /// <summary>
    /// Set by ConnectToRecorderAdminService or ConnectWithForm. Whenever a connection succeeds it
    /// is non-null, which RefreshFormTitle and the last-used-profile update rely on.
    /// </summary>
    private ConnectionProfile _connectionProfile = null;

    /// <summary>
    /// The designer title plus the version, fixed once in MainForm_Load. _formTitle adds the "
    /// [profile]" suffix, and panel titles are appended to _formTitle.
    /// </summary>
    private string _baseFormTitle = null;
    private string _formTitle = null;

    private RecorderAdminServiceAgent _recorderAdminAgent = null;

    /// <summary>
    /// Built on first access after each ClearServiceAgents, so callers after a reconnect get a new
    /// agent rather than the disposed one.
    /// </summary>
    public IRecorderAdminService RecorderTunerAdminAgent
    {
      get
      {
        if (_recorderAdminAgent == null)
        {
          _recorderAdminAgent = new RecorderAdminServiceAgent();
        }
        return _recorderAdminAgent;
      }
    }

    public void ClearServiceAgents()
    {
      // Nulling after Dispose lets the RecorderTunerAdminAgent getter create a fresh agent; it
      // runs before channel factories are re-initialized and when the form closes.
      if (_recorderAdminAgent != null)
      {
        _recorderAdminAgent.Dispose();
        _recorderAdminAgent = null;
      }
    }

    /// <summary>
    /// Must be assigned before the form loads: MainForm_Load reads Count, and a null value would
    /// throw into its catch block and close the form.
    /// </summary>
    public ReadOnlyCollection<string> CommandLineArgs
    {
      get;
      set;
    }

    /// <summary>
    /// Lives as long as the form; neither reconnecting nor closing panels clears it.
    /// </summary>
    private Dictionary<string, object> _session = new Dictionary<string, object>();
    public Dictionary<string, object> Session
    {
      get { return _session; }
    }

    public MainForm()
    {
      InitializeComponent();
    }

    private void MainForm_Load(object sender, EventArgs e)
    {
      try
      {
        // Set window position and size.
        if (Properties.Settings.Default.ConsoleWindowPosition != Point.Empty ||
            Properties.Settings.Default.ConsoleWindowSize != Size.Empty)
        {
          // Saved bounds are used only if the top-left corner is at least 50 px inside the primary
          // screen and the size is smaller than it. For example, on a 1920x1080 screen a saved X
          // of 1900 fails 1900 < 1870, so the designer default position is kept.
          Point location = Properties.Settings.Default.ConsoleWindowPosition;
          Size size = Properties.Settings.Default.ConsoleWindowSize;
          if (location.X < (Screen.PrimaryScreen.Bounds.Width - 50) &&
              location.Y < (Screen.PrimaryScreen.Bounds.Height - 50) &&
              size.Height < Screen.PrimaryScreen.Bounds.Size.Height &&
              size.Width < Screen.PrimaryScreen.Bounds.Size.Width)
          {
            this.Location = location;
            this.Size = size;
          }
        }

        // Shows the navigation menu and hides the Save/Apply/Cancel actions until a panel asks for
        // another mode.
        this.SetMenuMode(MainMenuMode.Normal);

        _baseFormTitle = this.Text + " 2.2.1";
        _formTitle = _baseFormTitle;
        this.Text = _baseFormTitle;
        _connectionProfile = null;

        // With exactly one command-line argument it is taken as a profile name; otherwise null
        // lets the method use the last used profile or a dialog. A failed or cancelled connection
        // closes the form.
        if (!this.ConnectToRecorderAdminService(
          this.CommandLineArgs.Count == 1 ? this.CommandLineArgs[0] : null, false))
        {
          Close();
        }
        else
        {
          // Initialized channels do not prove the core services are reachable; failing this check
          // only warns, and the console stays open.
          if (!RecorderTunerAdminAgent.EnsureConnectedToCoreServices())
          {
            Program.App.HideSplash();
            MessageBox.Show(this,
              "Failed to connect to the BELVENO Scheduler service!" +
              Environment.NewLine + Environment.NewLine + "Please check the settings.",
              "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
          }
        }
      }
      catch (Exception ex)
      {
        // Any exception during load is shown and closes the form. The splash is hidden first so it
        // is gone before the message box appears, and hidden again in finally for every path.
        Program.App.HideSplash();
        MessageBox.Show(this, ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
        Close();
      }
      finally
      {
        Program.App.HideSplash();
      }
    }

    protected override void OnShown(EventArgs e)
    {
      // Setting TopMost on and then off brings the window to the front once without leaving it
      // always on top.
      base.OnShown(e);
      this.TopMost = true;
      this.TopMost = false;
    }

    private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
    {
      // Bounds are saved only for a visible window in the normal state, so minimized or maximized
      // bounds are never stored and restored.
      if (this.Visible && this.WindowState == FormWindowState.Normal)
      {
        Properties.Settings.Default.ConsoleWindowPosition = this.Location;
        Properties.Settings.Default.ConsoleWindowSize = this.Size;
        Properties.Settings.Default.Save();
      }

      this.ClearServiceAgents();
    }

    /// <summary>
    /// Returns true when the channel factories initialize with a profile or when the user confirms
    /// the connect dialog. When reconnect is true the name argument is ignored, the splash is not
    /// shown or hidden around dialogs, and the current profile's name preselects the dialog. With
    /// zero stored profiles and no current profile, the connect dialog is shown.
    /// </summary>
    public bool ConnectToRecorderAdminService(string currentProfileName, bool reconnect)
    {
      bool connected = false;
      bool cancelling = false;

      // Also acts as "connect directly with the profile's settings". It becomes false when the
      // user chooses to edit the selected profile, which sends them to ConnectForm instead.
      bool splashScreenVisible = !reconnect;
      bool skipSelectProfileForm = false;

      IList<ConnectionProfile> profiles = ConnectionProfiles.GetList();

      if (!reconnect && !string.IsNullOrEmpty(currentProfileName))
      {
        _connectionProfile = this.FindConnectionProfileByName(profiles, currentProfileName);
        skipSelectProfileForm = (_connectionProfile != null);
      }

      // This name only preselects an entry in the selection dialog; it does not choose the profile
      // by itself.
      if (_connectionProfile != null)
      {
        currentProfileName = _connectionProfile.Name;
      }
      else
      {
        currentProfileName = Properties.Settings.Default.LastUsedConnectionProfile;
      }

      // A single stored profile is used without asking, even when a different name was passed.
      if (profiles.Count == 1)
      {
        _connectionProfile = profiles[0];
      }
      else if (profiles.Count > 1 && !skipSelectProfileForm)
      {
        if (!reconnect)
        {
          Program.App.HideSplash();
        }
        SelectProfileForm selectProfileForm = new SelectProfileForm();
        selectProfileForm.SetSelectedProfileName(currentProfileName);
        if (selectProfileForm.ShowDialog(this) == DialogResult.OK)
        {
          _connectionProfile = selectProfileForm.SelectedProfile;
          if (_connectionProfile != null)
          {
            splashScreenVisible = !selectProfileForm.EditSelectedProfile;
            if (splashScreenVisible && !reconnect)
            {
              Program.App.ShowSplash();
            }
          }
        }
        else
        {
          // Cancelling the selection skips all connection work, and the method returns false.
          connected = false;
          cancelling = true;
        }
      }

      if (!cancelling)
      {
        if (splashScreenVisible && _connectionProfile != null)
        {
          bool savePassword = false;

          // For SOAP over HTTP or HTTPS without a stored password, a logon dialog asks for
          // credentials. If that dialog is cancelled, the settings stay as they were and the
          // connection is still attempted.
          if (_connectionProfile.ServerSettings.Transport == ServiceTransport.HttpSoap ||
              _connectionProfile.ServerSettings.Transport == ServiceTransport.HttpsSoap)
          {
            if (String.IsNullOrEmpty(_connectionProfile.ServerSettings.Password))
            {
              using (LogonForm logonForm = new LogonForm())
              {
                logonForm.UserName = _connectionProfile.ServerSettings.UserName;
                Program.App.HideSplash();
                if (DialogResult.OK == logonForm.ShowDialog(this))
                {
                  _connectionProfile.ServerSettings.UserName = logonForm.UserName;
                  _connectionProfile.ServerSettings.Password = logonForm.Password;
                  _connectionProfile.SavePassword = logonForm.SavePassword;
                  savePassword = _connectionProfile.SavePassword;
                }
              }
            }
          }

          try
          {
            Cursor.Current = Cursors.WaitCursor;
            // Compared after Initialize, so the profile list is saved only when a password is to
            // be kept or a wake-on-LAN value changed.
            string savedMacAddresses = _connectionProfile.ServerSettings.WakeOnLan.MacAddresses;
            string savedIpAddress = _connectionProfile.ServerSettings.WakeOnLan.IPAddress;
            // Disposes the old agent before the factories are re-initialized, so the next agent
            // access uses the new settings.
            this.ClearServiceAgents();
            // If initialization fails, the user gets ConnectForm prefilled with this profile to
            // correct the settings.
            if (!ServiceChannelFactories.Initialize(_connectionProfile.ServerSettings, false))
            {
              Program.App.HideSplash();
              connected = this.ConnectWithForm();
            }
            else
            {
              if (savePassword ||
                  !String.Equals(savedMacAddresses, _connectionProfile.ServerSettings.WakeOnLan.MacAddresses) ||
                  !String.Equals(savedIpAddress, _connectionProfile.ServerSettings.WakeOnLan.IPAddress))
              {
                ConnectionProfiles.Save();
              }

              this.RefreshFormTitle();

              connected = true;
            }
          }
          finally
          {
            Cursor.Current = Cursors.Default;
          }
        }
        else
        {
          if (!reconnect)
          {
            Program.App.HideSplash();
          }
          connected = this.ConnectWithForm();
        }
      }

      // _connectionProfile is non-null here whenever connected is true: it was set in the direct
      // branch or created by ConnectWithForm.
      if (connected && Properties.Settings.Default.LastUsedConnectionProfile != _connectionProfile.Name)
      {
        Properties.Settings.Default.LastUsedConnectionProfile = _connectionProfile.Name;
        Properties.Settings.Default.Save();
      }

      return connected;
    }

    private ConnectionProfile FindConnectionProfileByName(IList<ConnectionProfile> profiles,
                                                          string currentProfileName)
    {
      foreach (ConnectionProfile profile in profiles)
      {
        // Uses a current-culture, case-insensitive comparison, and the first match wins, so "home"
        // finds a profile named "Home".
        if (profile.Name.Equals(currentProfileName, StringComparison.CurrentCultureIgnoreCase))
        {
          return profile;
        }
      }
      return null;
    }

    private bool ConnectWithForm()
    {
      // The dialog is prefilled from the current profile, or from empty settings when there is
      // none.
      ConnectForm connectForm = new ConnectForm();
      if (_connectionProfile == null)
      {
        connectForm.ServerSettings = new ServerSettings();
      }
      else
      {
        connectForm.ProfileName = _connectionProfile.Name;
        connectForm.ServerSettings = _connectionProfile.ServerSettings;
      }
      if (connectForm.ShowDialog(this) == DialogResult.OK)
      {
        this.ClearServiceAgents();
        // Confirming always replaces _connectionProfile with a new object. Only a named profile
        // joins the stored list; an unnamed one lasts for this session.
        _connectionProfile = new ConnectionProfile();
        _connectionProfile.ServerSettings = connectForm.ServerSettings;
        _connectionProfile.SavePassword = connectForm.SavePassword;
        if (!String.IsNullOrEmpty(connectForm.ProfileName))
        {
          _connectionProfile.Name = connectForm.ProfileName;
          ConnectionProfiles.Add(_connectionProfile);
        }

        RefreshFormTitle();

        return true;
      }

      return false;
    }

    /// <summary>
    /// The title shows the profile name, or the server name when there is none, e.g. "BELVENO
    /// Recorder Console 2.2.1 [Home]".
    /// </summary>
    private void RefreshFormTitle()
    {
      string profileName = _connectionProfile.Name;
      if (String.IsNullOrEmpty(profileName))
      {
        profileName = _connectionProfile.ServerSettings.ServerName;
      }
      _formTitle = _baseFormTitle + " [" + profileName + "]";
      this.Text = _formTitle;
    }

    public void SetMenuMode(MainMenuMode mode)
    {
      // The navigation menu and the actions panel are never visible together, and Apply appears
      // only in SaveApplyCancel. For example, SaveCancel hides the menu, shows the actions panel
      // and hides Apply.
      _menuFlowLayoutPanel.Visible = (mode == MainMenuMode.Normal);
      _saveCancelFlowLayoutPanel.Visible = (mode == MainMenuMode.SaveCancel ||
                                            mode == MainMenuMode.SaveApplyCancel);
      _applyMenuItemLinkLabel.Visible = (mode == MainMenuMode.SaveApplyCancel);
    }

    public ContentPanel ActiveContentPanel
    {
      get
      {
        // Returns the first visible child, normally the last opened panel because OpenContentPanel
        // hides the rest. The foreach casts every child to ContentPanel, so any other control type
        // in the container throws.
        foreach (ContentPanel panel in _contentContainer.Controls)
        {
          if (panel.Visible)
          {
            return panel;
          }
        }
        return null;
      }
    }

    public void OpenContentPanel(ContentPanel contentPanel)
    {
      // First hide all other content panels.
      foreach (Control control in _contentContainer.Controls)
      {
        control.Visible = false;
      }

      // Earlier panels are hidden, not removed, so CloseContentPanel can show one of them again as
      // activatePanel.
      contentPanel.Dock = DockStyle.Fill;
      _contentContainer.Controls.Add(contentPanel);
      this.Text = _formTitle + " - " + contentPanel.Title;
      // Called after the panel is added and the title is set, so the panel is part of the form
      // when OnOpened runs.
      contentPanel.OnOpened();
    }

    public void CloseContentPanel(ContentPanel contentPanel, ContentPanel activatePanel)
    {
      // The title falls back to the base form title unless a panel is reactivated, which then
      // supplies its own title.
      this.Text = _formTitle;
      if (activatePanel != null)
      {
        this.Text = _formTitle + " - " + activatePanel.Title;
        activatePanel.Visible = true;
      }
      CloseAndRemovePanel(contentPanel);
    }

    public void CloseAllContentPanels()
    {
      // Always takes index 0 because each removal shifts the collection. Controls that are not
      // content panels are disposed without an OnClosed call.
      while (_contentContainer.Controls.Count > 0)
      {
        Control control = _contentContainer.Controls[0];
        ContentPanel contentPanel = control as ContentPanel;
        if (contentPanel != null)
        {
          CloseAndRemovePanel(contentPanel);
        }
        else
        {
          _contentContainer.Controls.RemoveAt(0);
          control.Dispose();
        }
      }
    }

    private void CloseAndRemovePanel(ContentPanel contentPanel)
    {
      // Hidden before OnClosed, so ActiveContentPanel no longer returns this panel while OnClosed
      // runs.
      contentPanel.Visible = false;
      contentPanel.OnClosed();
      _contentContainer.Controls.Remove(contentPanel);
      contentPanel.Dispose();
    }

    #region Menu event handlers

    private void _saveMenuItemLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // Save, Apply and Cancel are forwarded to the visible panel; with no panel open a click does
      // nothing.
      ContentPanel activePanel = this.ActiveContentPanel;
      if (activePanel != null)
      {
        activePanel.OnSave();
      }
    }

    private void _applyMenuItemLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      ContentPanel activePanel = this.ActiveContentPanel;
      if (activePanel != null)
      {
        activePanel.OnApply();
      }
    }

    private void _cancelMenuItemLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      ContentPanel activePanel = this.ActiveContentPanel;
      if (activePanel != null)
      {
        activePanel.OnCancel();
      }
    }

    private void _satelliteLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      this.CloseAllContentPanels();
      OpenContentPanel(new CardSatellitesPanel());
    }

    private void _cardsLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // Each navigation link closes and disposes every open panel and opens a new instance, so
      // panel state is not kept between visits.
      this.CloseAllContentPanels();
      OpenContentPanel(new CardsPanel());
    }

    private void _satellitesLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      this.CloseAllContentPanels();
      OpenContentPanel(new CardSatellitesPanel());
    }

    private void _channelsLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      this.CloseAllContentPanels();
      OpenContentPanel(new ServicesPanel());
    }

    private void _linkedChannelsLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      this.CloseAllContentPanels();
      OpenContentPanel(new ChannelsPanel());
    }

    private void _scanMenuItemLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      this.CloseAllContentPanels();
      OpenContentPanel(new ScanPanel());
    }

    private void _cardMappingMenuItemLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      this.CloseAllContentPanels();
      OpenContentPanel(new CardMappingPanel());
    }

    private void _statusLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      this.CloseAllContentPanels();
      // Like the other links, a new StatusPanel is created on each click rather than reusing an
      // earlier one.
      OpenContentPanel(new StatusPanel());
    }

    private void _settingsMenuItemLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      this.CloseAllContentPanels();
      OpenContentPanel(new SettingsPanel());
    }

    private void _aboutLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // About is shown as a content panel in the same area, not as a separate dialog.
      this.CloseAllContentPanels();
      OpenContentPanel(new Panels.AboutPanel());
    }

    #endregion

  }
}
