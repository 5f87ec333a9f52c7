/*
 * Pairs a card name with an integer Config value.
 */
namespace MQELDiagnostics
{
  public class GPURanking
  {
    public string Name { get; set; }

    public int Config { get; set; }
  }
}
