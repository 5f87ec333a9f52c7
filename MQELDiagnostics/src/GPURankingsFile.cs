/*
 * Wraps a list of GPURanking entries under the member Cards.
 */
using System.Collections.Generic;

namespace MQELDiagnostics
{
  public class GPURankingsFile
  {
    public List<GPURanking> Cards { get; set; }
  }
}
