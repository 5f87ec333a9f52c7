/*
 * Defines the JSON literal tokens as constants, plus a type-name key and the two halves of a date
 * wrapper.
 */
namespace Util.Common.Json
{
    public class JsonConstants
    {
        public const string TYPE_NAME_KEY = "$type";
        public const string TRUE_VALUE_TOKEN = "true";
        public const string FALSE_VALUE_TOKEN = "false";
        public const string NULL_VALUE_TOKEN = "null";
        public const char BEGIN_OBJECT_TOKEN = '{';
        public const char END_OBJECT_TOKEN = '}';
        public const char BEGIN_ARRAY_TOKEN = '[';
        public const char END_ARRAY_TOKEN = ']';
        public const char NAME_SEPARATOR_TOKEN = ':';
        public const char VALUE_SEPARATOR_TOKEN = ',';
        public const char STRING_DELIMITER_TOKEN = '"';
        /// <summary>
        /// After C# unescaping this is "\/Date( and, with DATE_SUFFIX's )\/", it encloses a value
        /// inside one quoted string.
        /// </summary>
        public const string DATE_PREFIX = "\"\\/Date(";
        public const string DATE_SUFFIX = ")\\/\"";
    }
}
