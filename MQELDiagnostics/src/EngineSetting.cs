/*
 * Holds one named setting as text, plus an IsEngine flag.
 */
namespace MQELDiagnostics
{
  public class EngineSetting
  {
    public string Name { get; set; }

    public string Value { get; set; }

    public bool IsEngine { get; set; }
  }
}
