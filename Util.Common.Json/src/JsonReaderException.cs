using System;

namespace Util.Common.Json {
    /// <summary>
    /// Thrown when the JSON being read is malformed; the message tells where.
    /// </summary>
    public class JsonReaderException : Exception {
        public JsonReaderException(string filePath, string message) : base(message) {
        }
    }
}
