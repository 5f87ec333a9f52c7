/*
 * Drives the main diagnostics window through Ui.Run, each test on a fresh copy of the game folder.
 * Tests click buttons and set controls by their names, then check the files left on disk and the
 * message boxes Ui recorded. Ui's timer answers boxes from the Answers queue, or with OK when the
 * queue is empty, so a test that wants Cancel enqueues it before the click that shows the box.
 * Background work is awaited with PumpUntil on a recorded message or a control state. Settings
 * files are parsed with ReadSettings so their named values can be compared.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Ionic.Zip;
using Util.Common.Json;
using Xunit;

namespace MQELDiagnostics.Tests
{
  public class MainWindowTests
  {
    /// <summary>
    /// Relative to the game folder and written with backslashes; the Ui indexer turns them into
    /// forward slashes, so the same string works as a constant and as a real path.
    /// </summary>
    private const string SettingsPath = @"GameData\Config\Game\EngineSettings.json";

    /// <summary>
    /// Every path repair is expected to remove, files and folders alike, which is why the tests
    /// check them through Exists rather than File.Exists. The cancel test expects each of them to
    /// be present, so every entry must exist in the copied game folder.
    /// </summary>
    private static readonly string[] RepairedPaths = { SettingsPath, @"GameData\Bin\Shader_Master", @"LauncherData\Awesomium", "CrashReport", @"LauncherData\pcconfig.md5", @"Tools\RequirementsCheck.json" };

    /// <summary>
    /// Parses a settings file with JsonReader and closes the stream before returning, so the same
    /// test can later delete or rewrite the file.
    /// </summary>
    private static EngineSettingFile ReadSettings(string path)
    {
      using(FileStream stream = File.OpenRead(path))
      {
        return new JsonReader(stream).ReadObject<EngineSettingFile>();
      }
    }

    /// <summary>
    /// True for either a file or a folder, since RepairedPaths mixes both.
    /// </summary>
    private static bool Exists(string path)
    {
      return File.Exists(path) || Directory.Exists(path);
    }

    [Fact]
    public void OpensTitledWithTheVersion()
    {
      Ui.Run(ui =>
      {
        MainWindow window = ui.OpenMainWindow();

        Assert.True(window.Visible);
        // Only the suffix is checked, so any text before the dash may change without breaking this
        // test.
        Assert.EndsWith(" - v" + Application.ProductVersion, window.Text);
      });
    }

    [Fact]
    public void RepairDeletesTheFilesThatResetTheInstall()
    {
      Ui.Run(ui =>
      {
        MainWindow window = ui.OpenMainWindow();
        Ui.Click(window, "buttonRepair");
        // Repair runs in the background and ends with a message box; pumping until that box is
        // recorded also lets the timer answer the earlier confirmation with the default OK.
        ui.PumpUntil(() => ui.Said("Repair completed"));

        Assert.All(RepairedPaths, path => Assert.False(Exists(ui[path]), path));
        // Files outside the list must survive: the game data, the package list (which only force
        // repatch removes) and the level presets that the restore buttons read.
        Assert.True(File.Exists(ui[@"GameData\Data\Levels.pak"]));
        Assert.True(File.Exists(ui[@"LauncherData\InstalledPackages.json"]));
        Assert.True(File.Exists(ui[@"GameData\Config\Game\_LowEngineSettings.json"]));
      });
    }

    [Fact]
    public void ForceRepatchDeletesTheInstalledPackages()
    {
      Ui.Run(ui =>
      {
        MainWindow window = ui.OpenMainWindow();
        Ui.Click(window, "buttonForceRepatch");

        // No pump is needed: the confirmation and the "Finished." box are modal inside the click
        // and are answered by the timer, so both are recorded by the time PerformClick returns.
        Assert.False(File.Exists(ui[@"LauncherData\InstalledPackages.json"]));
        Assert.True(ui.Said("Finished."));
      });
    }

    [Fact]
    public void CancelInTheConfirmationsDeletesNothing()
    {
      Ui.Run(ui =>
      {
        MainWindow window = ui.OpenMainWindow();
        // Answers are dequeued in the order the boxes appear, so each Cancel is queued just before
        // the click whose confirmation it answers.
        ui.Answers.Enqueue(DialogResult.Cancel);
        Ui.Click(window, "buttonRepair");
        ui.Answers.Enqueue(DialogResult.Cancel);
        Ui.Click(window, "buttonForceRepatch");
        ui.PumpUntil(() => true);

        // Exactly the two confirmations; a third box would mean an action went ahead after Cancel.
        Assert.Equal(2, ui.Messages.Count);
        Assert.All(RepairedPaths, path => Assert.True(Exists(ui[path]), path));
        Assert.True(File.Exists(ui[@"LauncherData\InstalledPackages.json"]));
      });
    }

    [Fact]
    public void OpeningShowsTheDisplayModesAndTheSavedSettings()
    {
      Ui.Run(ui =>
      {
        // With the ultra preset gone, its restore button is expected to be disabled while the low
        // and high ones stay enabled.
        File.Delete(ui[@"GameData\Config\Game\_UltraEngineSettings.json"]);
        MainWindow window = ui.OpenMainWindow();
        ComboBox resolution = Ui.Control<ComboBox>(window, "comboBoxResolution");

        // The list must come in exactly this order. The selection and the advanced values below
        // must match the settings file copied from the stubs folder, so changing that file changes
        // these expectations.
        Assert.Equal(new[] { "800 x 600", "1024 x 768", "1280 x 720", "1280 x 1024", "1600 x 900", "1920 x 1080" }, resolution.Items.Cast<string>());
        Assert.Equal("1280 x 720", resolution.SelectedItem);
        Assert.Equal(1, Ui.Control<ComboBox>(window, "comboBoxWindowType").SelectedIndex);
        Assert.Equal(75, Ui.Control<NumericUpDown>(window, "advancedFPSClamping").Value);
        Assert.Equal(1.1m, Ui.Control<NumericUpDown>(window, "advancedGamma").Value);
        Assert.True(Ui.Control<CheckBox>(window, "advancedVSync").Checked);
        Assert.False(Ui.Control<CheckBox>(window, "advancedDistortion").Checked);
        Assert.Equal(2, Ui.Control<ComboBox>(window, "advancedSSAO").SelectedIndex);
        Assert.Equal(1, Ui.Control<ComboBox>(window, "advancedShadowsQuality").SelectedIndex);
        Assert.True(Ui.Control<GroupBox>(window, "groupBoxDisplay").Enabled);
        Assert.True(Ui.Control<Button>(window, "buttonRestoreLow").Enabled);
        Assert.True(Ui.Control<Button>(window, "buttonRestoreHigh").Enabled);
        Assert.False(Ui.Control<Button>(window, "buttonRestoreUltra").Enabled);
      });
    }

    [Fact]
    public void WithoutEngineSettingsTheDisplaySettingsAreDisabled()
    {
      Ui.Run(ui =>
      {
        // Without the settings file the display group is disabled and the resolution falls back to
        // 1920 x 1080, the last entry of the list.
        File.Delete(ui[SettingsPath]);
        MainWindow window = ui.OpenMainWindow();

        Assert.False(Ui.Control<GroupBox>(window, "groupBoxDisplay").Enabled);
        Assert.Equal("1920 x 1080", Ui.Control<ComboBox>(window, "comboBoxResolution").SelectedItem);

        Ui.Click(window, "buttonOK");
        Assert.False(window.Visible);
        // Here the file was missing when the window opened, and OK closes it without creating one.
        // In the next test the file is deleted after opening, and OK writes it.
        Assert.False(File.Exists(ui[SettingsPath]));
      });
    }

    [Fact]
    public void OkSavesTheChosenSettingsAndKeepsTheOldFile()
    {
      Ui.Run(ui =>
      {
        string original = File.ReadAllText(ui[SettingsPath]);
        MainWindow window = ui.OpenMainWindow();
        // Index 5 is "1920 x 1080" in the list; it is saved as ScreenSize "6", one more than the
        // index.
        Ui.Control<ComboBox>(window, "comboBoxResolution").SelectedIndex = 5;
        Ui.Control<ComboBox>(window, "comboBoxWindowType").SelectedIndex = 2;
        Ui.Control<CheckBox>(window, "checkBoxAdvanced").Checked = true;
        Ui.Control<NumericUpDown>(window, "advancedFPSClamping").Value = 100;
        Ui.Control<CheckBox>(window, "advancedVSync").Checked = false;
        // Shadows index 2 is expected to store the high preset's shadow quality, which is compared
        // below against _HighEngineSettings.json.
        Ui.Control<ComboBox>(window, "advancedShadowsQuality").SelectedIndex = 2;
        Ui.Click(window, "buttonOK");

        // OK asks before overwriting; the timer answers OK, so the save goes ahead.
        Assert.True(ui.Said("overwrite your display settings"));
        Assert.False(window.Visible);
        // The previous file is kept byte for byte as .bak, and the new file keeps the same setting
        // names in the same order.
        Assert.Equal(original, File.ReadAllText(ui[SettingsPath + ".bak"]));
        EngineSettingFile saved = ReadSettings(ui[SettingsPath]);
        Assert.Equal(ReadSettings(ui[SettingsPath + ".bak"]).EngineSettings.Select(s => s.Name), saved.EngineSettings.Select(s => s.Name));
        Assert.Equal("6", saved.Dictionary["ScreenSize"].Value);
        Assert.Equal("2", saved.Dictionary["WindowType"].Value);
        Assert.Equal("100", saved.Dictionary["FPSClamping"].Value);
        // An unticked VSync box is stored as "0".
        Assert.Equal("0", saved.Dictionary["VSync"].Value);
        Assert.Equal(ReadSettings(ui[@"GameData\Config\Game\_HighEngineSettings.json"]).ShadowQuality, saved.ShadowQuality);

        // A second window reads back what was saved, so every control should show the changed
        // value.
        MainWindow reopened = ui.OpenMainWindow();
        Assert.Equal("1920 x 1080", Ui.Control<ComboBox>(reopened, "comboBoxResolution").SelectedItem);
        Assert.Equal(2, Ui.Control<ComboBox>(reopened, "comboBoxWindowType").SelectedIndex);
        Assert.Equal(100, Ui.Control<NumericUpDown>(reopened, "advancedFPSClamping").Value);
        Assert.False(Ui.Control<CheckBox>(reopened, "advancedVSync").Checked);
        Assert.Equal(2, Ui.Control<ComboBox>(reopened, "advancedShadowsQuality").SelectedIndex);

        // Repair deletes the file; OK writes it anew
        File.Delete(ui[SettingsPath]);
        Ui.Click(reopened, "buttonOK");
        Assert.Equal("2", ReadSettings(ui[SettingsPath]).Dictionary["WindowType"].Value);
      });
    }

    [Fact]
    public void ClosingAfterAChangeAsksFirst()
    {
      Ui.Run(ui =>
      {
        string original = File.ReadAllText(ui[SettingsPath]);
        MainWindow unchanged = ui.OpenMainWindow();
        // Cancel without any change closes the window at once and shows no box.
        Ui.Click(unchanged, "buttonCancel");
        Assert.False(unchanged.Visible);
        Assert.Empty(ui.Messages);

        MainWindow window = ui.OpenMainWindow();
        Ui.Control<NumericUpDown>(window, "advancedGamma").Value = 1.5m;
        // Cancel after a change asks first; answering Cancel keeps the window open.
        ui.Answers.Enqueue(DialogResult.Cancel);
        Ui.Click(window, "buttonCancel");
        Assert.True(ui.Said("will not be saved"));
        Assert.True(window.Visible);

        // Closing the window directly asks again, giving the second message, and the timer answers
        // it with OK. The file still holds the original text because nothing was saved.
        window.Close();
        Assert.Equal(2, ui.Messages.Count);
        Assert.False(window.Visible);
        Assert.Equal(original, File.ReadAllText(ui[SettingsPath]));
      });
    }

    [Fact]
    public void RestoreReplacesTheSettingsWithTheLevelsFile()
    {
      Ui.Run(ui =>
      {
        MainWindow window = ui.OpenMainWindow();
        // Restoring High copies the high preset's entries in the same order, each marked as an
        // engine setting, except DefaultLevel, which becomes "2".
        Ui.Click(window, "buttonRestoreHigh");

        EngineSettingFile high = ReadSettings(ui[@"GameData\Config\Game\_HighEngineSettings.json"]);
        EngineSettingFile saved = ReadSettings(ui[SettingsPath]);
        Assert.Equal(high.EngineSettings.Select(s => s.Name), saved.EngineSettings.Select(s => s.Name));
        Assert.All(saved.EngineSettings.Where(s => s.Name != "DefaultLevel"), s => Assert.Equal(high.Dictionary[s.Name].Value, s.Value));
        Assert.All(saved.EngineSettings, s => Assert.True(s.IsEngine));
        Assert.Equal("2", saved.Dictionary["DefaultLevel"].Value);
        // The window reloads at once, so FPS clamping 60 and shadows index 2 come from the high
        // preset.
        Assert.Equal(60, Ui.Control<NumericUpDown>(window, "advancedFPSClamping").Value);
        Assert.Equal(2, Ui.Control<ComboBox>(window, "advancedShadowsQuality").SelectedIndex);

        // With the ranking file replaced by one listing a different card, restoring Ultra is
        // expected to write DefaultLevel "0" and show shadows index 3.
        File.WriteAllText(ui[@"GameData\Bin\GPURanking.txt"], "{ \"Cards\": [ { \"Name\": \"Another Card\", \"Config\": 4 } ] }");
        Ui.Click(window, "buttonRestoreUltra");
        Assert.Equal("0", ReadSettings(ui[SettingsPath]).Dictionary["DefaultLevel"].Value);
        Assert.Equal(3, Ui.Control<ComboBox>(window, "advancedShadowsQuality").SelectedIndex);

        // Repair deletes the file; a level's settings take its place
        File.Delete(ui[SettingsPath]);
        Ui.Click(window, "buttonRestoreLow");
        Assert.Equal(ReadSettings(ui[@"GameData\Config\Game\_LowEngineSettings.json"]).ShadowQuality, ReadSettings(ui[SettingsPath]).ShadowQuality);
      });
    }

    [Fact]
    public void ExportZipsTheDebugDataOntoTheDesktop()
    {
      Ui.Run(ui =>
      {
        // The desktop is a folder that does not exist yet inside the scratch game folder, located
        // through XDG_DESKTOP_DIR, so the export writes nowhere else and is deleted along with the
        // game copy.
        string desktop = Path.Combine(ui.Game, "Desktop");
        string marker = "Export test " + Guid.NewGuid();
        Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
        // A unique marker lets the test find its own entries in the exported environment variables
        // and event log.
        Environment.SetEnvironmentVariable("MQEL_EXPORT_TEST", marker);
        // The event source is created only when missing and is reused by later runs.
        if(!EventLog.SourceExists("MQELDiagnosticsTests"))
        {
          EventLog.CreateEventSource("MQELDiagnosticsTests", "Application");
        }
        EventLog.WriteEntry("MQELDiagnosticsTests", marker, EventLogEntryType.Warning);
        MainWindow window = ui.OpenMainWindow();

        // Cancelling the export confirmation must leave the desktop folder uncreated.
        ui.Answers.Enqueue(DialogResult.Cancel);
        Ui.Click(window, "buttonExport");
        ui.PumpUntil(() => true);
        Assert.False(Directory.Exists(desktop));

        Ui.Click(window, "buttonExport");
        ui.PumpUntil(() => ui.Said("File created at"));
        // The archive path is taken from the quoted part of the last message; for example, "File
        // created at '/tmp/g/Desktop/a.zip'" gives /tmp/g/Desktop/a.zip.
        string path = Regex.Match(ui.Messages.Last(), "File created at '(.*)'").Groups[1].Value;
        Assert.Equal(desktop, Path.GetDirectoryName(path));
        using(ZipFile zip = ZipFile.Read(path))
        {
          // Reads one entry as text; the reader is disposed while the zip is still open.
          Func<string, string> text = name =>
          {
            using(StreamReader reader = new StreamReader(zip[name].OpenReader()))
            {
              return reader.ReadToEnd();
            }
          };
          // Each entry checks one part of the export: the system report, the environment, game
          // files copied under GameFiles with forward slashes, the hosts file, the install listing
          // as relative path, tab and size, the event log, and the process list.
          Assert.Contains("Machine name: ", text("DxDiag.txt"));
          Assert.Contains("MQEL_EXPORT_TEST=" + marker, text("EnvironmentVariables.txt"));
          Assert.Equal(File.ReadAllText(ui["Launcher.log"]), text("GameFiles/Launcher.log"));
          Assert.Equal(File.ReadAllText(ui[@"GameData\Logs\Client.log"]), text("GameFiles/GameData/Logs/Client.log"));
          Assert.Equal(File.ReadAllText(ui[SettingsPath]), text("GameFiles/GameData/Config/Game/EngineSettings.json"));
          Assert.Equal(File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("SystemRoot"), "System32/drivers/etc/hosts")), text("hosts"));
          Assert.Contains(Path.Combine("GameData", "Data", "Levels.pak") + "\t" + new FileInfo(ui[@"GameData\Data\Levels.pak"]).Length, text("InstallFolder.txt"));
          Assert.Matches("Warning\tMQELDiagnosticsTests\t" + marker, text("ApplicationEventLog.txt"));
          // A process line is the id, a tab and a name, followed by a tab-indented command line;
          // this test runs under mono, so its command line contains it.
          Assert.Matches(Process.GetCurrentProcess().Id + "\t.*\n\t/.*mono", text("Processes.txt"));
        }

        // A desktop folder that can't be made fails the export, which says so
        Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", ui["Launcher.log"]);
        Ui.Click(window, "buttonExport");
        ui.PumpUntil(() => ui.Said("Export failed"));
        // After the failure the troubleshooting group must be enabled again so another action can
        // be tried.
        Assert.True(Ui.Control<GroupBox>(window, "groupBoxTroubleshooting").Enabled);
      });
    }

    [Fact]
    public void ReinstallDirectXDownloadsAndRunsTheInstaller()
    {
      Ui.Run(ui =>
      {
        // Placed where the stub server serves the installer download from.
        string served = Path.Combine(Environment.GetEnvironmentVariable("STUB_SERVER_FOLDER"), "static.example", "tools", "directx_Jun2010_redist.zip");
        Directory.CreateDirectory(Path.GetDirectoryName(served));
        using(ZipFile zip = new ZipFile())
        {
          // The empty folder name puts DXSetup.exe at the root of the archive.
          zip.AddFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DXSetup.exe"), "");
          zip.Save(served);
        }
        MainWindow window = ui.OpenMainWindow();
        GroupBox troubleshooting = Ui.Control<GroupBox>(window, "groupBoxTroubleshooting");
        ProgressBar progress = Ui.Control<ProgressBar>(window, "progressBarExport");

        Ui.Click(window, "buttonDirectX");
        // The group is disabled while the download and install run, and enabled again when they
        // end.
        Assert.False(troubleshooting.Enabled);
        ui.PumpUntil(() => troubleshooting.Enabled);
        Assert.Empty(ui.Messages);
        Assert.Equal(100, progress.Value);
        Assert.False(progress.Visible);
        // DXSetup.log in Tools shows the installer ran from there; the temporary extraction folder
        // must be gone afterwards.
        Assert.True(File.Exists(Path.Combine(ui.Tools, "DXSetup.log")));
        Assert.False(Directory.Exists(Path.Combine(Path.GetTempPath(), "MightyQuestDiagnostics")));

        // With the archive removed the server answers 404, and that must reach the user as the
        // only message.
        File.Delete(served);
        Ui.Click(window, "buttonDirectX");
        ui.PumpUntil(() => troubleshooting.Enabled);
        Assert.Contains("Download failed: ", ui.Messages.Single());
        Assert.Contains("404", ui.Messages.Single());
      });
    }
  }
}
