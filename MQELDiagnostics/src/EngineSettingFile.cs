using System.Collections.Generic;
using System.Linq;
using Util.Common.Json;

namespace MQELDiagnostics
{
  public class EngineSettingFile
  {
    private List<EngineSetting> engineSettings;

    /// <summary>
    /// The settings as the file holds them, in its order
    /// </summary>
    public List<EngineSetting> EngineSettings
    {
      get { return engineSettings; }
      set
      {
        engineSettings = value;
        Dictionary = value.ToDictionary(s => s.Name);
      }
    }

    /// <summary>
    /// The same settings by name, so a change made here is saved with the list
    /// </summary>
    [JsonIgnore]
    public Dictionary<string, EngineSetting> Dictionary { get; set; }

    /// <summary>
    /// The three shadow settings as one value, equal for files that share all three
    /// </summary>
    [JsonIgnore]
    public string ShadowQuality
    {
      get
      {
        return string.Join(",", Dictionary["ShadowsResolution"].Value, Dictionary["ShadowsQuality"].Value, Dictionary["ShadowsCasterType"].Value);
      }
    }
  }
}
