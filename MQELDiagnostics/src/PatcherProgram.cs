/*
 * Entry point that runs a Patcher form on a single-threaded apartment.
 */
using System;
using System.Windows.Forms;

namespace MQELDiagnostics
{
  static class PatcherProgram
  {
    [STAThread]
    static void Main()
    {
      Application.Run(new Patcher());
    }
  }
}
