using System;

namespace Util.Common.Json {
    /// <summary>
    /// Names the JSON member that the property is written and read under.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class JsonPropertyAttribute : Attribute {
        public string PropertyName { get; set; }
    }
}
