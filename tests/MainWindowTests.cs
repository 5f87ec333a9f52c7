using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace MQELDiagnostics.Tests
{
  public class MainWindowTests
  {
    [Fact]
    public void RepairDeletesTheFilesThatResetTheInstall()
    {
      Ui.Run(ui =>
      {
        MainWindow window = ui.OpenMainWindow();
        Ui.Click(window, "buttonRepair");
        ui.PumpUntil(() => ui.Said("Repair completed"));

        Assert.False(File.Exists(ui[@"GameData\Config\Game\EngineSettings.json"]));
        Assert.False(Directory.Exists(ui[@"GameData\Bin\Shader_Master"]));
        Assert.True(File.Exists(ui[@"GameData\Data\Levels.pak"]));
      });
    }
  }
}
