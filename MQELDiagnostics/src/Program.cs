/*
 * Entry point that runs MainWindow in the Windows Forms message loop.
 */
using System;
using System.Windows.Forms;

namespace MQELDiagnostics
{
  static class Program
  {
    [STAThread]
    static void Main()
    {
      Application.Run(new MainWindow());
    }
  }
}
