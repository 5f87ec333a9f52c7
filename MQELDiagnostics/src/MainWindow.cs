/*
 * A settings and troubleshooting dialog for the game's engine settings JSON file, with all paths
 * relative to the working directory. On load it reads the user's file and the four preset files
 * into shared fields and fills the controls; OK writes the controls back into the same object,
 * backs up the old file, then saves. The restore buttons overwrite the user file with a preset,
 * set DefaultLevel from a GPU ranking matched through WMI, then reload. Export and repair run on
 * background workers that disable the groups until they finish, and the DirectX button downloads,
 * extracts and runs an installer through WebClient events on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Ionic.Zip;
using Util.Common.Json;

namespace MQELDiagnostics
{
  public partial class MainWindow : Form
  {
    #region Constants

    /// <summary>
    /// Relative to the working directory, so the tool only finds the file when started from a
    /// folder that sits beside GameData.
    /// </summary>
    private const string EngineSettingsPath = @"..\GameData\Config\Game\EngineSettings.json";

    #endregion

    public MainWindow()
    {
      InitializeComponent();

      // Appends the product version to the title that InitializeComponent already set.
      Text += " - v" + Application.ProductVersion;
    }

    #region Fields

    /// <summary>
    /// The user's current settings, null until a readable EngineSettings.json has been loaded;
    /// buttonOK_Click tests it before saving anything.
    /// </summary>
    private EngineSettingFile settings;
    /// <summary>
    /// The four presets stay null when their _&lt;Level&gt;EngineSettings.json file is missing;
    /// their restore buttons then stay disabled because the designer creates them disabled and only
    /// ReadSettings enables them.
    /// </summary>
    private EngineSettingFile lowSettings;
    private EngineSettingFile mediumSettings;
    private EngineSettingFile highSettings;
    private EngineSettingFile ultraSettings;

    /// <summary>
    /// Set by displaySetting_ValueChanged and read in OnFormClosing; LoadUserSettings clears it at
    /// the end because filling the controls in code also raises the change events.
    /// </summary>
    private bool dirty = false;

    #endregion

    #region Events

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // Loading happens here rather than in the constructor, so the form's handle exists before
      // controls are filled and message boxes can use it as owner.
      LoadUserSettings();
    }

    private void LoadUserSettings()
    {
      string currentResolution;
      // Fills the list and reports the current desktop resolution, which is selected first and is
      // only kept when no settings file overrides it.
      List<String> resolutions = Win32.GetSupportedResolutions(out currentResolution);
      comboBoxResolution.DataSource = resolutions;
      comboBoxResolution.SelectedItem = currentResolution;

      // Windowed is the fallback when no settings file exists.
      comboBoxWindowType.SelectedIndex = 0;

      // Get default settings for each option and check for them existing
      // This can fail for weird setups so stash them away and disable the buttons
      ReadSettings("Low", buttonRestoreLow, out lowSettings);
      // Each preset is read even when the user file is absent, so restoring defaults works on a
      // fresh install.
      ReadSettings("Medium", buttonRestoreMedium, out mediumSettings);
      ReadSettings("High", buttonRestoreHigh, out highSettings);
      ReadSettings("Ultra", buttonRestoreUltra, out ultraSettings);

      if(File.Exists(EngineSettingsPath))
      {
        // Parsing errors and missing keys such as ScreenSize or WindowType are not caught here and
        // propagate out of OnLoad.
        using (FileStream stream = File.OpenRead(EngineSettingsPath))
        {
          int oldHeight = 0;
          int oldWidth = 0;
          JsonReader reader = new JsonReader(stream);
          settings = reader.ReadObject(typeof(EngineSettingFile)) as EngineSettingFile;

          // Set master list to correct width and height
          int resIndex = int.Parse(settings.Dictionary["ScreenSize"].Value) - 1;
          // ScreenSize is a 1-based position in the resolution list: "3" selects index 2. A value
          // past the end gives -1 so the width and height fallback below is tried.
          comboBoxResolution.SelectedIndex = resIndex >= resolutions.Count ? -1 : resIndex;

          // WindowType is stored as the 0-based index of Windowed, Windowed (Fullscreen) or
          // Fullscreen.
          comboBoxWindowType.SelectedIndex = int.Parse(settings.Dictionary["WindowType"].Value);

          if(settings.Dictionary.ContainsKey("WindowHeight") && settings.Dictionary.ContainsKey("WindowWidth"))
          {
            // Both keys must be present; otherwise the sizes stay 0 and the text lookup below
            // finds no "0 x 0" entry.
            oldHeight = int.Parse(settings.Dictionary["WindowHeight"].Value);
            oldWidth = int.Parse(settings.Dictionary["WindowWidth"].Value);
          }

          // Have to do by text if width or height don't match to a list option
          if(comboBoxResolution.SelectedIndex < 0)
          {
            // Must match the list's own text format, e.g. width 1920 and height 1080 give "1920 x
            // 1080".
            String proposedResolutionString = String.Format("{0} x {1}", oldWidth, oldHeight);

            if(resolutions.Contains(proposedResolutionString))
            {
              comboBoxResolution.SelectedIndex = resolutions.IndexOf(proposedResolutionString);
            }
          }

          foreach(EngineSetting engineSetting in settings.EngineSettings)
          {
            // Settings map to controls by name: a setting called VSync maps to advancedVSync.
            // Settings with no such control are skipped, and the cast chain decides how the value
            // is read.
            if(groupBoxAdvanced.Controls.ContainsKey("advanced" + engineSetting.Name))
            {
              CheckBox checkBox = groupBoxAdvanced.Controls["advanced" + engineSetting.Name] as CheckBox;
              if(checkBox != null)
              {
                // Accepts "true" in any case or "1"; every other value unchecks the box.
                checkBox.Checked = engineSetting.Value.ToLower() == "true" || engineSetting.Value == "1";
                continue;
              }

              ComboBox comboBox = groupBoxAdvanced.Controls["advanced" + engineSetting.Name] as ComboBox;
              if(comboBox != null)
              {
                // The stored number is the item index, e.g. "2" in the anti-aliasing combo selects
                // "4X".
                comboBox.SelectedIndex = int.Parse(engineSetting.Value);
                continue;
              }

              NumericUpDown numericUpDown = groupBoxAdvanced.Controls["advanced" + engineSetting.Name] as NumericUpDown;
              if(numericUpDown != null)
              {
                // Parsed with the current culture and must lie between the control's Minimum and
                // Maximum.
                numericUpDown.Value = decimal.Parse(engineSetting.Value);
                continue;
              }
            }
          }

          // Have one combo for all shadows settings
          if(ultraSettings != null && settings.ShadowQuality == ultraSettings.ShadowQuality)
          {
            // Presets are compared from Ultra down and the first match wins; with no match, or
            // missing presets, Low is shown. This overrides any index the loop above gave this
            // combo.
            advancedShadowsQuality.SelectedIndex = 3;
          }
          else if(highSettings != null && settings.ShadowQuality == highSettings.ShadowQuality)
          {
            advancedShadowsQuality.SelectedIndex = 2;
          }
          else if(mediumSettings != null && settings.ShadowQuality == mediumSettings.ShadowQuality)
          {
            advancedShadowsQuality.SelectedIndex = 1;
          }
          else
          {
            advancedShadowsQuality.SelectedIndex = 0;
          }
        }

        // Display settings can only be edited when a user file exists to save into.
        groupBoxDisplay.Enabled = true;
      }
      else
      {
        groupBoxDisplay.Enabled = false;
      }

      // We've loaded.  Reset dirty to false
      dirty = false;
    }

    /// <summary>
    /// Leaves the output null and the button disabled when the preset file is missing.
    /// </summary>
    private void ReadSettings(string config, Button button, out EngineSettingFile settings)
    {
      settings = null;

      // E.g. "High" gives _HighEngineSettings.json in the same folder as the user file.
      string path = string.Format(@"..\GameData\Config\Game\_{0}EngineSettings.json", config);

      if(File.Exists(path))
      {
        button.Enabled = true;

        using(FileStream stream = File.OpenRead(path))
        {
          JsonReader reader = new JsonReader(stream);
          settings = reader.ReadObject<EngineSettingFile>();
        }
      }
    }

    /// <summary>
    /// Replace the current file with the default file for that level
    /// </summary>
    /// <param name="level"></param>
    private void SaveDefaultLevel(string level)
    {
      if(MessageBox.Show(this, string.Format("This will replace your current settings with the default '{0}' settings.  Are you sure?", level), "Overwrite settings", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
      {
        if(File.Exists(EngineSettingsPath))
        {
          // Only one backup is kept; each restore or save overwrites it.
          File.Copy(EngineSettingsPath, @"..\GameData\Config\Game\EngineSettings.json.bak", true);
        }
        // The source always exists here in normal use because the button is only enabled when
        // ReadSettings found this file.
        File.Copy(string.Format(@"..\GameData\Config\Game\_{0}EngineSettings.json", level), EngineSettingsPath, true);

        // Have to set all the old ones back to engine before we write it out
        using(FileStream stream = File.OpenRead(EngineSettingsPath))
        {
          JsonReader reader = new JsonReader(stream);
          settings = reader.ReadObject(typeof(EngineSettingFile)) as EngineSettingFile;

          foreach(EngineSetting engineSetting in settings.EngineSettings)
          {
            // This runs on the object just read from the copied preset, not on the previously
            // loaded settings.
            engineSetting.IsEngine = true;
          }
        }

        // Reset default level based on card
        int cardLevel = 0;

        using(FileStream stream = File.OpenRead(@"..\GameData\Bin\GPURanking.txt"))
        {
          JsonReader jsonReader = new JsonReader(stream);
          GPURankingsFile rankings = jsonReader.ReadObject<GPURankingsFile>();

          // Keys are lowercased so the match below ignores case; two card names differing only in
          // case would make ToDictionary throw.
          Dictionary<string, GPURanking> dictionary = rankings.Cards.ToDictionary(c => c.Name.ToLower());

          SelectQuery query = new SelectQuery("Win32_VideoController");
          ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);

          // Each video adapter reported by WMI is checked and the highest level wins; cards whose
          // full name is not in the list leave the level unchanged.
          foreach(ManagementObject result in searcher.Get())
          {
            string cardName = result["Name"].ToString().ToLower();

            if(dictionary.ContainsKey(cardName))
            {
              // Card level needs to be at least one grade higher, which is two ENG files
              cardLevel = Math.Max(cardLevel, dictionary[cardName].Config - 1);
            }
          }
        }

        // We don't want to mess with game mode overrides - just set to greater card
        // limitations or the game will start everyone in low by default
        settings.Dictionary["DefaultLevel"].Value = cardLevel.ToString();
        // File.Create truncates the existing file before the rewritten settings are written.
        using(FileStream stream = File.Create(EngineSettingsPath))
        {
          JsonWriter writer = new JsonWriter(stream, true);
          writer.WriteObject(settings);
        }

        // Re-load settings
        LoadUserSettings();
      }
    }

    private void buttonRestoreLow_Click(object sender, EventArgs e)
    {
      // The level text must match the middle of the preset file name, as ReadSettings also builds
      // it.
      SaveDefaultLevel("Low");
    }

    private void buttonRestoreMedium_Click(object sender, EventArgs e)
    {
      SaveDefaultLevel("Medium");
    }

    private void buttonRestoreHigh_Click(object sender, EventArgs e)
    {
      SaveDefaultLevel("High");
    }

    private void buttonRestoreUltra_Click(object sender, EventArgs e)
    {
      SaveDefaultLevel("Ultra");
    }

    private void buttonExport_Click(object sender, EventArgs e)
    {
      string warning = "By clicking on OK, you agree to the following data being extracted and compressed to a zip file on your desktop:" + Environment.NewLine +
        "- DxDiag output containing hardware and driver information" + Environment.NewLine +
        "- Windows environment variables" + Environment.NewLine +
        "- The Mighty Quest For Epic Loot log and configuration files" + Environment.NewLine +
        "- Windows hosts file" + Environment.NewLine +
        "- List of the game install folder structure and files" + Environment.NewLine +
        "- Event Viewer application logs" + Environment.NewLine +
        "- List of running processes and their loaded modules";

      // Nothing is collected unless the user confirms.
      if(MessageBox.Show(this, warning, "Confirmation", MessageBoxButtons.OKCancel) == DialogResult.OK)
      {
        // This progress bar is shared by export, repair and the DirectX install.
        progressBarExport.Visible = true;
        progressBarExport.Style = ProgressBarStyle.Marquee;

        // Disabling the groups keeps the user from starting another operation; RunWorkerAsync
        // would throw if the worker were already busy.
        groupBoxDefaults.Enabled = false;
        groupBoxDisplay.Enabled = false;
        groupBoxTroubleshooting.Enabled = false;
        
        backgroundWorkerExport.RunWorkerAsync();
      }
    }

    private void backgroundWorkerExport_DoWork(object sender, DoWorkEventArgs e)
    {
      // Runs on a worker thread and must not touch controls; its return value is the path reported
      // when the worker completes.
      ExportDiagnostics export = new ExportDiagnostics();
      string path = export.CreateExport();

      e.Result = path;
    }

    /// <summary>
    /// Raised on the UI thread; controls are re-enabled before the error check so both outcomes
    /// restore the form.
    /// </summary>
    private void backgroundWorkerExport_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      groupBoxDefaults.Enabled = true;
      groupBoxDisplay.Enabled = true;
      groupBoxTroubleshooting.Enabled = true;
      progressBarExport.Visible = false;

      if(e.Error != null)
      {
        // Returning here matters, because reading e.Result when an error occurred would throw.
        MessageBox.Show(e.Error.Message, "Export failed");
        return;
      }

      MessageBox.Show(string.Format("File created at '{0}'.", e.Result.ToString()), "Export finished");
    }

    private void checkBoxAdvanced_CheckedChanged(object sender, EventArgs e)
    {
      // Hidden controls take no space in the top-down flow panel and the form auto-sizes, so the
      // window grows or shrinks with this group.
      groupBoxAdvanced.Visible = checkBoxAdvanced.Checked;
    }

    private void buttonRepair_Click(object sender, EventArgs e)
    {
      if(MessageBox.Show(this, "This will reset your installation (patched data will NOT be deleted).  Are you sure?", "Repair", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK)
      {
        progressBarExport.Visible = true;
        progressBarExport.Style = ProgressBarStyle.Marquee;

        groupBoxDefaults.Enabled = false;
        groupBoxDisplay.Enabled = false;
        groupBoxTroubleshooting.Enabled = false;

        backgroundWorkerRepair.RunWorkerAsync();
      }
    }

    /// <summary>
    /// Each delete is guarded by an existence check; any other IO failure ends the work and arrives
    /// as e.Error in the completed handler.
    /// </summary>
    private void backgroundWorkerRepair_DoWork(object sender, DoWorkEventArgs e)
    {
      // Delete key files to reset install.  Ignore data folder.
      if(File.Exists(EngineSettingsPath))
      {
        File.Delete(EngineSettingsPath);
      }

      if(Directory.Exists(@"..\GameData\Bin\Shader_Master"))
      {
        Directory.Delete(@"..\GameData\Bin\Shader_Master", true);
      }

      if(Directory.Exists(@"..\LauncherData\Awesomium"))
      {
        Directory.Delete(@"..\LauncherData\Awesomium", true);
      }

      if(Directory.Exists(@"..\CrashReport"))
      {
        Directory.Delete(@"..\CrashReport", true);
      }

      if(File.Exists(@"..\LauncherData\pcconfig.md5"))
      {
        File.Delete(@"..\LauncherData\pcconfig.md5");
      }

      if(File.Exists(@"RequirementsCheck.json"))
      {
        // Unlike the other paths, this one is in the working directory itself, not its parent.
        File.Delete(@"RequirementsCheck.json");
      }
    }

    private void backgroundWorkerRepair_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      groupBoxDefaults.Enabled = true;
      groupBoxDisplay.Enabled = true;
      groupBoxTroubleshooting.Enabled = true;
      progressBarExport.Visible = false;

      if(e.Error != null)
      {
        MessageBox.Show(e.Error.Message, "Repair failed");
        return;
      }

      MessageBox.Show("Repair completed, restart the game and log in.", "Repair finished");
    }

    private void buttonForceRepatch_Click(object sender, EventArgs e)
    {
      // Runs synchronously on the UI thread since it deletes a single file.
      if(MessageBox.Show(this, "This will cause the game to be repatched the next time you log in.  Are you sure?", "Repatch", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK)
      {
        if(File.Exists(@"..\LauncherData\InstalledPackages.json"))
        {
          File.Delete(@"..\LauncherData\InstalledPackages.json");
        }

        MessageBox.Show("Finished.", "Force repatch finished");
      }
    }

    private void buttonCancel_Click(object sender, EventArgs e)
    {
      Close();
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
      // Warn them that they haven't saved (if it's user initiated)
      if(dirty && e.CloseReason == CloseReason.UserClosing && MessageBox.Show(this, "Any display settings you have changed will not be saved.  Are you sure?", "Close confirmation", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
      {
        // Cancelling keeps the dialog open; closes by the system or by code after a save skip the
        // prompt.
        e.Cancel = true;
        return;
      }

      base.OnFormClosing(e);
    }

    private void buttonOK_Click(object sender, EventArgs e)
    {
      // Without a settings file there is nothing to save
      if(settings == null)
      {
        // Closing still goes through OnFormClosing, so unsaved changes are still prompted for.
        Close();
        return;
      }

      if(MessageBox.Show(this, "This will overwrite your display settings with the options selected.  Are you sure?", "Save settings", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
      {
        // Cancel returns to the dialog with the edits intact.
        return;
      }

      // Resolution size and window type
      if(comboBoxResolution.SelectedIndex >= 0)
      {
        // Inverse of the load: list index 4 is stored as "5". With no selection the old ScreenSize
        // is kept.
        settings.Dictionary["ScreenSize"].Value = (comboBoxResolution.SelectedIndex + 1).ToString();
      }

      settings.Dictionary["WindowType"].Value = comboBoxWindowType.SelectedIndex.ToString();

      // Advanced values and shadow settings are written only while the advanced group is shown;
      // otherwise the file's existing values are kept.
      if(checkBoxAdvanced.Checked)
      {
        foreach(EngineSetting engineSetting in settings.EngineSettings)
        {
          if(groupBoxAdvanced.Controls.ContainsKey("advanced" + engineSetting.Name))
          {
            CheckBox checkBox = groupBoxAdvanced.Controls["advanced" + engineSetting.Name] as CheckBox;
            if(checkBox != null)
            {
              // Always written as "1" or "0", even when the file held "true".
              engineSetting.Value = checkBox.Checked ? "1" : "0";
              continue;
            }

            ComboBox comboBox = groupBoxAdvanced.Controls["advanced" + engineSetting.Name] as ComboBox;
            if(comboBox != null)
            {
              engineSetting.Value = comboBox.SelectedIndex.ToString();
              continue;
            }

            NumericUpDown numericUpDown = groupBoxAdvanced.Controls["advanced" + engineSetting.Name] as NumericUpDown;
            if(numericUpDown != null)
            {
              engineSetting.Value = numericUpDown.Value.ToString();
              continue;
            }
          }
        }

        // Have one combo for all shadows settings
        EngineSettingFile fileToSave = null;
        // The default branch covers Low (0) and no selection (-1).
        switch(advancedShadowsQuality.SelectedIndex)
        {
          case 3: // Ultra
            fileToSave = ultraSettings;
            break;
          case 2: // High
            fileToSave = highSettings;
            break;
          case 1: // Medium
            fileToSave = mediumSettings;
            break;
          default:
            fileToSave = lowSettings;
            break;
        }

        // With the chosen preset missing, the three shadow keys keep whatever the loop above
        // wrote; the preset must contain all three keys or the indexer throws.
        if(fileToSave != null)
        {
          settings.Dictionary["ShadowsResolution"].Value = fileToSave.Dictionary["ShadowsResolution"].Value;
          settings.Dictionary["ShadowsQuality"].Value = fileToSave.Dictionary["ShadowsQuality"].Value;
          settings.Dictionary["ShadowsCasterType"].Value = fileToSave.Dictionary["ShadowsCasterType"].Value;
        }
      }

      if(File.Exists(EngineSettingsPath))
      {
        // Same single backup file that SaveDefaultLevel writes.
        File.Copy(EngineSettingsPath, @"..\GameData\Config\Game\EngineSettings.json.bak", true);
      }
      using(FileStream stream = File.Create(EngineSettingsPath))
      {
        JsonWriter writer = new JsonWriter(stream, true);
        writer.WriteObject(settings);
      }

      // Cleared before Close so OnFormClosing does not ask about unsaved changes that were just
      // saved.
      dirty = false;
      Close();
    }

    private void displaySetting_ValueChanged(object sender, EventArgs e)
    {
      // Shared by the resolution combo and every advanced control, as the designer wires them.
      dirty = true;
    }

    private void buttonDirectX_Click(object sender, EventArgs e)
    {
      try
      {
        progressBarExport.Visible = true;
        // Continuous style so the bar can show download percentages; it switches to marquee for
        // extraction.
        progressBarExport.Style = ProgressBarStyle.Continuous;
        progressBarExport.Value = 0;

        // Unlike export and repair, this also locks the advanced settings, since the wait loop
        // below pumps messages and the controls would otherwise respond.
        groupBoxAdvanced.Enabled = false;
        groupBoxDefaults.Enabled = false;
        groupBoxDisplay.Enabled = false;
        groupBoxTroubleshooting.Enabled = false;
        checkBoxAdvanced.Enabled = false;

        using (WebClient client = new WebClient())
        {
          // The temp folder is wiped and recreated so leftovers from an earlier attempt can't be
          // extracted or run.
          string destFolder = Path.Combine(Path.GetTempPath(), "MightyQuestDiagnostics");
          string destFileName = Path.Combine(destFolder, "directx_Jun2010_redist.zip");

          // Clean up old download
          if(Directory.Exists(destFolder))
          {
            Directory.Delete(destFolder, true);
          }

          Directory.CreateDirectory(destFolder);
          
          // Handle progress
          client.DownloadProgressChanged += (o, args) =>
          {
            // WebClient raises this on the UI thread when the download was started there, so the
            // bar can be set directly.
            progressBarExport.Value = args.ProgressPercentage;
          };

          // Handle download file completed - install from where it downloaded        
          client.DownloadFileCompleted += (o, args) =>
          {
            // Extraction and setup run synchronously inside this event on the UI thread, which is
            // why the code pumps messages by hand.
            try
            {
              if(args.Error != null)
              {
                MessageBox.Show(this, args.Error.Message, "Download failed");
              }
              else
              {
                // Extract all files
                progressBarExport.Style = ProgressBarStyle.Marquee;
                // Lets the bar repaint in marquee style before the blocking extraction starts.
                Application.DoEvents();

                using (ZipFile zip = new ZipFile(destFileName))
                {
                  // Overwrites silently because the folder was emptied beforehand and contains
                  // only this download.
                  zip.ExtractAll(destFolder, ExtractExistingFileAction.OverwriteSilently);
                }

                // Run DXSetup.exe
                string[] files = Directory.GetFiles(destFolder, "DXSetup.exe", SearchOption.AllDirectories);
                // The search is recursive and the first match runs; with no match nothing is
                // started and the folder is still deleted.
                if(files.Any())
                {
                  Process p = Process.Start(files.First());

                  // Keep pumping until the process exits
                  while (!p.HasExited)
                  {
                    // Pumping every 100 ms keeps the window painting while waiting for the
                    // installer to exit.
                    Application.DoEvents();
                    Thread.Sleep(100);
                  }
                }
              }

              // Clean up
              Directory.Delete(destFolder, true);
            }
            catch(SystemException ex)
            {
              // A download error is shown above without throwing, so only extraction, process and
              // cleanup failures land here.
              MessageBox.Show(this, ex.Message, "Error");
            }
            finally
            {
              // Restore controls
              progressBarExport.Visible = false;
              // Runs on every path, so the controls come back after success, download errors and
              // exceptions alike.
              groupBoxAdvanced.Enabled = true;
              groupBoxDefaults.Enabled = true;
              groupBoxDisplay.Enabled = true;
              groupBoxTroubleshooting.Enabled = true;
              checkBoxAdvanced.Enabled = true;
            }
          };
          
          // Start downloading
          client.DownloadFileAsync(new Uri(@"https://static.example/tools/directx_Jun2010_redist.zip"), destFileName);
        }
      }
      catch(SystemException ex)
      {
        // Catches only failures in the synchronous setup, such as preparing the folder or starting
        // the download; later errors are handled in the completion event.
        MessageBox.Show(this, ex.Message, "Error");
      }
    }

    #endregion
  }
}
