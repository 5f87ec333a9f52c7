/*
 * Gathers diagnostic material into one zip on the desktop: a DxDiag text report, sorted
 * environment variables, every .log file under the install folder plus everything under
 * GameData/Config, the hosts file, a recursive listing of the install folder with file sizes, the
 * Application event log, and the running processes with their loaded modules. CreateExport is the
 * one public method. Each private Get method builds one text entry in memory and returns it. The
 * install folder is taken as the parent of the current working directory, so the program must be
 * started from a folder one level below the install root.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Ionic.Zip;

namespace MQELDiagnostics
{
  /// <summary>
  /// Collects the debug data listed in MainWindow's export confirmation into a zip on the desktop
  /// </summary>
  public class ExportDiagnostics
  {
    /// <summary>
    /// Creates the zip and returns its path
    /// </summary>
    public string CreateExport()
    {
      // Resolved against the current working directory, not the executable's folder.
      string installFolder = Path.GetFullPath("..");
      string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
      // The local time, to the second, goes into the name, so exports made at least a second apart
      // get distinct paths.
      string path = Path.Combine(desktop, string.Format("MQELDiagnostics_{0:yyyyMMdd_HHmmss}.zip", DateTime.Now));

      // Creates the desktop folder if it is missing, so Save has a parent directory; does nothing
      // when the folder exists.
      Directory.CreateDirectory(desktop);

      using(ZipFile zip = new ZipFile())
      {
        zip.AddEntry("DxDiag.txt", GetDxDiag());
        zip.AddEntry("EnvironmentVariables.txt", GetEnvironmentVariables());

        string configFolder = Path.Combine(installFolder, "GameData", "Config");
        // Distinct drops paths that both searches find, such as a .log file inside
        // GameData/Config, so each file is added once.
        foreach(string file in Directory.GetFiles(installFolder, "*.log", SearchOption.AllDirectories).Concat(Directory.GetFiles(configFolder, "*", SearchOption.AllDirectories)).Distinct())
        {
          // Keeps the file's folder relative to the install root, so a file in GameData\Config
          // lands in GameFiles\GameData\Config. A file at the root gets an empty relative part and
          // lands directly in GameFiles.
          string folderInZip = Path.Combine("GameFiles", Path.GetDirectoryName(file).Substring(installFolder.Length).TrimStart(Path.DirectorySeparatorChar));
          zip.AddFile(file, folderInZip);
        }

        // Built from the SystemRoot variable, so this reads the Windows hosts file.
        string hosts = Path.Combine(Environment.GetEnvironmentVariable("SystemRoot"), "System32", "drivers", "etc", "hosts");
        zip.AddEntry("hosts", File.ReadAllBytes(hosts));

        zip.AddEntry("InstallFolder.txt", GetFolderListing(installFolder));
        zip.AddEntry("ApplicationEventLog.txt", GetApplicationEventLog());
        zip.AddEntry("Processes.txt", GetProcesses());

        zip.Save(path);
      }

      return path;
    }

    private string GetDxDiag()
    {
      // GetTempFileName creates an empty file and dxdiag /t writes the text report into it. The
      // finally block deletes it even when starting dxdiag or reading the file throws.
      string file = Path.GetTempFileName();

      try
      {
        ProcessStartInfo startInfo = new ProcessStartInfo("dxdiag", string.Format("/t \"{0}\"", file));
        startInfo.UseShellExecute = false;
        startInfo.CreateNoWindow = true;

        using(Process process = Process.Start(startInfo))
        {
          // dxdiag writes the report before it exits, so the file is read only after WaitForExit.
          process.WaitForExit();
        }

        return File.ReadAllText(file);
      }
      finally
      {
        File.Delete(file);
      }
    }

    private string GetEnvironmentVariables()
    {
      StringBuilder builder = new StringBuilder();

      // Ordered by variable name, one line per variable.
      foreach(DictionaryEntry variable in Environment.GetEnvironmentVariables().Cast<DictionaryEntry>().OrderBy(v => v.Key))
      {
        builder.AppendLine(string.Format("{0}={1}", variable.Key, variable.Value));
      }

      return builder.ToString();
    }

    private string GetFolderListing(string folder)
    {
      StringBuilder builder = new StringBuilder();

      // Recursive, ordered by full path.
      foreach(string entry in Directory.GetFileSystemEntries(folder, "*", SearchOption.AllDirectories).OrderBy(e => e))
      {
        // Paths are made relative to the listed folder. Directories are marked <DIR> and files get
        // their length in bytes, tab separated.
        string name = entry.Substring(folder.Length).TrimStart(Path.DirectorySeparatorChar);
        if(Directory.Exists(entry))
        {
          builder.AppendLine(string.Format("{0}\t<DIR>", name));
        }
        else
        {
          builder.AppendLine(string.Format("{0}\t{1}", name, new FileInfo(entry).Length));
        }
      }

      return builder.ToString();
    }

    private string GetApplicationEventLog()
    {
      StringBuilder builder = new StringBuilder();

      using(EventLog log = new EventLog("Application"))
      {
        foreach(EventLogEntry entry in log.Entries)
        {
          // One tab-separated line per entry, in log order. A message with line breaks spans
          // several lines of the output.
          builder.AppendLine(string.Format("{0}\t{1}\t{2}\t{3}", entry.TimeGenerated, entry.EntryType, entry.Source, entry.Message));
        }
      }

      return builder.ToString();
    }

    private string GetProcesses()
    {
      StringBuilder builder = new StringBuilder();

      foreach(Process process in Process.GetProcesses())
      {
        try
        {
          // The id and name line is appended before the modules are read, so it stays in the
          // output when reading the module list throws. Module lines appended before the failure
          // also stay.
          builder.AppendLine(string.Format("{0}\t{1}", process.Id, process.ProcessName));

          foreach(ProcessModule module in process.Modules)
          {
            builder.AppendLine("\t" + module.FileName);
          }
        }
        catch(SystemException)
        {
          // Some processes don't let their modules be read; they are listed without them
        }
      }

      return builder.ToString();
    }
  }
}
