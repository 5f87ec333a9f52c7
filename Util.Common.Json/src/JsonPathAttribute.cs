/*
 * Declares an attribute holding a path and a settings key, with no declared usage restriction.
 */
namespace Util.Common.Json
{
    using System;

    public class JsonPathAttribute : Attribute
    {
        public string Path { get; set; }

        public string ConfigSettingsKey { get; set; }
    }
}
