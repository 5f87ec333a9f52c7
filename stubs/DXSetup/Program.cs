// Stand-in for DXSetup.exe, the DirectX installer, which can't run here: it installs nothing,
// says so on the console and in DXSetup.log in the folder it runs in, and exits.
using System;
using System.IO;

namespace DXSetup
{
  static class Program
  {
    static void Main()
    {
      string message = "DXSetup stand-in: the DirectX installer does not run here, nothing was installed.";

      Console.WriteLine(message);
      File.AppendAllText("DXSetup.log", message + Environment.NewLine);
    }
  }
}
