using System;

namespace Util.Common.Json {
    /// <summary>
    /// Marker with no data: the property is neither written nor read.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class JsonIgnoreAttribute : Attribute {
    }
}
