/*
 * Tests the patcher form, which is expected to compare the served MD5 with the installed tool,
 * unpack a served archive into Tools when they differ, and then start the tool. Install copies the
 * built binaries into a fresh game folder's Tools and writes the MD5 and the archive that the stub
 * server hands out. RunPatcher runs the form until it closes and returns the status text it last
 * showed. ToolProcesses finds running copies of the tool by command line, so tests can wait for
 * them and kill them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace MQELDiagnostics.Tests
{
  public class PatcherTests
  {
    /// <summary>
    /// Shared by every test; each Install rewrites both served files here.
    /// </summary>
    private static readonly string Served = Path.Combine(Environment.GetEnvironmentVariable("STUB_SERVER_FOLDER"), "updates.example", "mqel", "mightyquest", "Tools");
    private static readonly string Build = AppDomain.CurrentDomain.BaseDirectory;

    /// <summary>
    /// Puts the tool's build in the Tools folder and serves the given MD5 and update archive entries
    /// </summary>
    private static string Install(Ui ui, string servedMd5, params Tuple<string, byte[]>[] update)
    {
      // Copies every built DLL, the executable and Win32_VideoController.txt, so the tool in Tools
      // can start by itself.
      foreach(string file in Directory.GetFiles(Build, "*.dll").Concat(new[] { "MQELDiagnostics.exe", "Win32_VideoController.txt" }))
      {
        File.Copy(Path.Combine(Build, file), Path.Combine(ui.Tools, Path.GetFileName(file)));
      }
      Directory.CreateDirectory(Served);
      File.WriteAllText(Path.Combine(Served, "MQELDiagnostics.md5"), servedMd5);
      using(ZipArchive zip = new ZipArchive(File.Create(Path.Combine(Served, "MQELDiagnostics.zip")), ZipArchiveMode.Create))
      {
        foreach(Tuple<string, byte[]> entry in update)
        {
          using(Stream stream = zip.CreateEntry(entry.Item1).Open())
          {
            stream.Write(entry.Item2, 0, entry.Item2.Length);
          }
        }
      }
      return Path.Combine(ui.Tools, "MQELDiagnostics.exe");
    }

    private static string RunPatcher()
    {
      string status = null;
      Patcher patcher = new Patcher();
      TextBox textBox = Ui.Control<TextBox>(patcher, "textBoxStatus");
      // The text is captured while the form is still closing, before Application.Run returns.
      patcher.FormClosing += (s, e) => status = textBox.Text;
      Application.Run(patcher);
      return status;
    }

    /// <summary>
    /// The processes running the tool; under Mono their name is the runtime's, so they are found by command line
    /// </summary>
    private static Process[] ToolProcesses()
    {
      // Keeps the numeric /proc entries whose NUL-separated command line has an argument ending in
      // MQELDiagnostics.exe. A process that exits between listing and reading raises IOException
      // and is skipped.
      return Directory.GetDirectories("/proc").Select(Path.GetFileName).Where(pid => pid.All(char.IsDigit)).Where(pid =>
      {
        try
        {
          return File.ReadAllText("/proc/" + pid + "/cmdline").Contains("MQELDiagnostics.exe\0");
        }
        catch(IOException)
        {
          return false;
        }
      }).Select(pid => Process.GetProcessById(int.Parse(pid))).ToArray();
    }

    [Fact]
    public void WaitsForTheToolThenStartsItWhenThereIsNoUpdate()
    {
      Ui.Run(ui =>
      {
        // The empty MD5 is replaced at once by the installed exe's hash as lowercase hex, so the
        // patcher finds no update.
        string exe = Install(ui, "");
        using(MD5 md5 = MD5.Create())
        {
          File.WriteAllText(Path.Combine(Served, "MQELDiagnostics.md5"), string.Concat(md5.ComputeHash(File.ReadAllBytes(exe)).Select(b => b.ToString("x2"))));
        }
        // A process is named after its executable, which under Mono is the runtime: run this one through a copy named as on Windows
        string runtime = Path.Combine(ui.Game, "MQELDiagnostics");
        File.Copy(Process.GetCurrentProcess().MainModule.FileName, runtime);
        // The tool is started under the renamed runtime so that the lookup by process name finds
        // exactly this one.
        Process running = Process.Start(new ProcessStartInfo(runtime, "MQELDiagnostics.exe") { UseShellExecute = false });
        Assert.Equal(running.Id, Process.GetProcessesByName("MQELDiagnostics").Single().Id);
        Stopwatch watch = Stopwatch.StartNew();
        // Kills the running tool after three seconds; the elapsed-time check below shows the
        // patcher waited for that exit.
        ThreadPool.QueueUserWorkItem(state =>
        {
          Thread.Sleep(3000);
          running.Kill();
        });

        string status = RunPatcher();

        Assert.True(watch.Elapsed.TotalSeconds >= 3);
        Assert.Contains("No update found, starting tool...", status);
        // The tool the patcher starts is found by command line and killed so it does not outlive
        // the test.
        ui.PumpUntil(() => ToolProcesses().Length == 1);
        ToolProcesses().Single().Kill();
      });
    }

    [Fact]
    public void DownloadsTheUpdateKeepsTheReplacedFilesAndStartsTheNewTool()
    {
      Ui.Run(ui =>
      {
        byte[] newTool = File.ReadAllBytes(Path.Combine(Build, "DXSetup.exe"));
        // A served MD5 that differs from the installed exe triggers the update. The archive
        // replaces the exe and adds Notes.txt holding byte 50, the character '2'.
        string exe = Install(ui, "0123456789abcdef0123456789abcdef", Tuple.Create("MQELDiagnostics.exe", newTool), Tuple.Create("Notes.txt", new byte[] { 50 }));
        byte[] oldTool = File.ReadAllBytes(exe);
        // An earlier backup must be overwritten with the current exe, not kept.
        File.WriteAllText(exe + ".patcher", "An earlier update's backup");

        string status = RunPatcher();

        Assert.Contains("Launching...", status);
        Assert.Equal(newTool, File.ReadAllBytes(exe));
        Assert.Equal(oldTool, File.ReadAllBytes(exe + ".patcher"));
        Assert.Equal("2", File.ReadAllText(Path.Combine(ui.Tools, "Notes.txt")));
        // The downloaded archive is removed after unpacking.
        Assert.False(File.Exists(Path.Combine(ui.Tools, "MQELDiagnostics.zip")));
        // The new tool here is the DXSetup stand-in, which leaves a log behind when it runs
        ui.PumpUntil(() => File.Exists(Path.Combine(ui.Tools, "DXSetup.log")));
      });
    }

    [Fact]
    public void AnEntryOutsideTheFolderStopsTheUpdateAndPutsTheFilesBack()
    {
      Ui.Run(ui =>
      {
        // An entry that climbs out of Tools must stop the update: the exe is restored, no backup
        // remains, nothing is written outside, and no tool is started.
        string exe = Install(ui, "0123456789abcdef0123456789abcdef", Tuple.Create("MQELDiagnostics.exe", new byte[] { 1 }), Tuple.Create("../Outside.txt", new byte[] { 2 }));
        byte[] oldTool = File.ReadAllBytes(exe);

        string status = RunPatcher();

        Assert.Contains("Something went wrong: ", status);
        Assert.Equal(oldTool, File.ReadAllBytes(exe));
        Assert.False(File.Exists(exe + ".patcher"));
        Assert.False(File.Exists(Path.Combine(ui.Game, "Outside.txt")));
        Assert.Empty(ToolProcesses());
      });
    }
  }
}
