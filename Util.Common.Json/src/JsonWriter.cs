/*
 * Emits JSON token by token, encoding each piece to UTF-8 and writing it to the stream at once,
 * with no buffering and no flush. Two fields carry the state all writes share: depth, the nesting
 * level that sets indentation, and first, which decides whether the next member or item needs a
 * comma. WriteObject looks up the JsonConverter of the runtime type and lets it write the members.
 * A member is WriteMember followed by one value write. Each WriteBegin must be matched by a
 * WriteEnd, or the commas and indentation go wrong.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;

namespace Util.Common.Json {
    /// <summary>
    /// Writes JSON straight to a stream in the form JsonReader reads back: UTF-8 without a
    /// byte-order mark, numbers in plain decimal notation, dates as "\/Date(ms)\/".
    /// </summary>
    public class JsonWriter {
        private const string INDENT = "  ";
        /// <summary>
        /// Dates are counted in milliseconds from this UTC instant.
        /// </summary>
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly Stream stream;
        private readonly bool indented;
        /// <summary>
        /// Encoding.UTF8.GetBytes never emits the byte-order mark, which only GetPreamble returns.
        /// </summary>
        private Encoding utf8Encoding = Encoding.UTF8;
        /// <summary>
        /// WriteBegin raises it and WriteEnd lowers it; each indented line gets one INDENT per
        /// level.
        /// </summary>
        private int depth = 0;
        // Whether the object or array being written has no member or item yet.
        private bool first = true;

        public JsonWriter(Stream stream) : this(stream, false) {
        }

        public JsonWriter(Stream stream, bool indented) {
            this.stream = stream;
            this.indented = indented;
        }

        /// <summary>
        /// Null writes null. Otherwise it writes an object using the converter for the runtime
        /// type. When that type differs from T, as when WriteObject&lt;Animal&gt; is handed a Dog,
        /// a "$type" member naming the runtime type comes first, before anything the converter
        /// writes.
        /// </summary>
        public void WriteObject<T>(T value) {
            if (value == null) {
                WriteNull();
                return;
            }
            IJsonConverter converter = JsonConverter.GetConverter(value.GetType());
            WriteBeginObject();
            if (value.GetType() != typeof(T)) {
                WriteMember(JsonConstants.TYPE_NAME_KEY);
                WriteString(converter.ClassName);
            }
            converter.Write(this, value);
            WriteEndObject();
        }

        public void WriteBeginObject() {
            WriteBegin(JsonConstants.BEGIN_OBJECT_TOKEN);
        }

        public void WriteEndObject() {
            WriteEnd(JsonConstants.END_OBJECT_TOKEN);
        }

        public void WriteMember(string name) {
            WriteSeparator();
            // Writes the quoted name and a colon, with a space after the colon only when indented.
            // The value written next follows directly, with no separator of its own.
            Write(JsonConstants.STRING_DELIMITER_TOKEN + name + JsonConstants.STRING_DELIMITER_TOKEN + JsonConstants.NAME_SEPARATOR_TOKEN + (indented ? " " : ""));
        }

        public void WriteNull() {
            Write(JsonConstants.NULL_VALUE_TOKEN);
        }

        public void WriteInt32(int value) {
            Write(value.ToString(CultureInfo.InvariantCulture));
        }

        public void WriteUInt32(uint value) {
            Write(value.ToString(CultureInfo.InvariantCulture));
        }

        public void WriteInt64(long value) {
            Write(value.ToString(CultureInfo.InvariantCulture));
        }

        public void WriteUInt64(ulong value) {
            Write(value.ToString(CultureInfo.InvariantCulture));
        }

        public void WriteFloat(float value) {
            // "R" gives the shortest text that parses back to the same value, so 0.1f gives "0.1".
            // For large and small values it switches to exponent form, which ToPlainDecimal
            // undoes.
            Write(ToPlainDecimal(value.ToString("R", CultureInfo.InvariantCulture)));
        }

        public void WriteDouble(double value) {
            Write(ToPlainDecimal(value.ToString("R", CultureInfo.InvariantCulture)));
        }

        public void WriteByte(byte value) {
            Write(value.ToString(CultureInfo.InvariantCulture));
        }

        public void WriteBoolean(bool value) {
            Write(value ? JsonConstants.TRUE_VALUE_TOKEN : JsonConstants.FALSE_VALUE_TOKEN);
        }

        public void WriteDateTime(DateTime value) {
            // Local times are shifted to UTC. Utc and Unspecified values are taken as they are, so
            // an Unspecified value is counted as UTC.
            if (value.Kind == DateTimeKind.Local) {
                value = value.ToUniversalTime();
            }
            // Integer division drops any sub-millisecond part and truncates toward zero. One and a
            // half seconds past the epoch gives 1500, and times before the epoch give negative
            // counts.
            long milliseconds = (value - UnixEpoch).Ticks / TimeSpan.TicksPerMillisecond;
            Write(JsonConstants.DATE_PREFIX + milliseconds.ToString(CultureInfo.InvariantCulture) + JsonConstants.DATE_SUFFIX);
        }

        public void WriteColor(Color value) {
            // Writes four components separated by comma and space, in the order A, R, G, B; alpha
            // 128 with 10, 20, 30 gives "128, 10, 20, 30".
            WriteString(string.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}, {3}", value.A, value.R, value.G, value.B));
        }

        public void WriteEnum<T>(T value) where T : struct {
            // Writes the underlying number, so Shade.Light becomes 5. Convert.ToInt32 throws
            // OverflowException for enum values outside the Int32 range.
            WriteInt32(Convert.ToInt32(value, CultureInfo.InvariantCulture));
        }

        public void WriteString(string value) {
            if (value == null) {
                WriteNull();
                return;
            }
            // The whole escaped string is built before one Write call, so a surrogate pair is
            // encoded to UTF-8 as one character rather than as two lone halves.
            StringBuilder builder = new StringBuilder(value.Length + 2);
            builder.Append(JsonConstants.STRING_DELIMITER_TOKEN);
            foreach (char c in value) {
                switch (c) {
                    case '"':
                        builder.Append("\\\"");
                        break;
                    case '\\':
                        builder.Append("\\\\");
                        break;
                    case '\b':
                        builder.Append("\\b");
                        break;
                    case '\f':
                        builder.Append("\\f");
                        break;
                    case '\n':
                        builder.Append("\\n");
                        break;
                    case '\r':
                        builder.Append("\\r");
                        break;
                    case '\t':
                        builder.Append("\\t");
                        break;
                    default:
                        // Other control characters are escaped; text above ASCII stays as UTF-8
                        // bytes, which ReadString decodes as UTF-8.
                        if (c < ' ') {
                            builder.AppendFormat("\\u{0:x4}", (int)c);
                        } else {
                            builder.Append(c);
                        }
                        break;
                }
            }
            builder.Append(JsonConstants.STRING_DELIMITER_TOKEN);
            Write(builder.ToString());
        }

        public void WriteInt32DictionaryKey(int value) {
            // JSON member names are strings, so integer keys are quoted; -3 becomes "-3".
            Write(JsonConstants.STRING_DELIMITER_TOKEN + value.ToString(CultureInfo.InvariantCulture) + JsonConstants.STRING_DELIMITER_TOKEN);
        }

        public void WriteInt64DictionaryKey(long value) {
            Write(JsonConstants.STRING_DELIMITER_TOKEN + value.ToString(CultureInfo.InvariantCulture) + JsonConstants.STRING_DELIMITER_TOKEN);
        }

        public void WriteEnumDictionaryKey<T>(T value) where T : struct {
            // Unlike WriteEnum, which writes the number, keys use the enum's name, so Shade.Light
            // becomes "Light". A value with no name falls back to its number.
            Write(JsonConstants.STRING_DELIMITER_TOKEN + value.ToString() + JsonConstants.STRING_DELIMITER_TOKEN);
        }

        public void WriteEnumerable<T>(IEnumerable<T> values, Action<JsonWriter, T> itemWriter) {
            // An empty sequence gives [] with no line break inside, because first stays true until
            // WriteEnd.
            WriteBegin(JsonConstants.BEGIN_ARRAY_TOKEN);
            foreach (T item in values) {
                WriteSeparator();
                itemWriter(this, item);
            }
            WriteEnd(JsonConstants.END_ARRAY_TOKEN);
        }

        public void WriteDictionary<K, V>(Dictionary<K, V> dictionary, Action<JsonWriter, K> keyWriter, Action<JsonWriter, V> valueWriter) {
            WriteBeginObject();
            foreach (KeyValuePair<K, V> pair in dictionary) {
                WriteSeparator();
                keyWriter(this, pair.Key);
                // Keys go through keyWriter rather than WriteMember, so a key writer must produce
                // a quoted string, as the DictionaryKey methods and WriteString do.
                Write(JsonConstants.NAME_SEPARATOR_TOKEN + (indented ? " " : ""));
                valueWriter(this, pair.Value);
            }
            WriteEndObject();
        }

        private void WriteBegin(char token) {
            Write(token.ToString());
            depth++;
            // Stays true until the first member or item, so no comma is written before it.
            first = true;
        }

        private void WriteEnd(char token) {
            // Depth drops before the line break, so the closing token lines up with the line that
            // holds the opening one.
            depth--;
            // An empty container stays on one line, as {} or [].
            if (!first) {
                WriteNewLine();
            }
            Write(token.ToString());
            // The finished container counts as a value in its parent, so the parent's next member
            // or item gets a comma.
            first = false;
        }

        /// <summary>
        /// Puts a comma before every member or item but the first, and starts an indented line.
        /// </summary>
        private void WriteSeparator() {
            if (!first) {
                Write(JsonConstants.VALUE_SEPARATOR_TOKEN.ToString());
            }
            first = false;
            // The newline comes after the comma, so commas end lines. Indented, a second member
            // "B" at depth 1 gets "," on the previous line and then a new line with two spaces.
            WriteNewLine();
        }

        private void WriteNewLine() {
            // Compact output gets no whitespace at all.
            if (indented) {
                StringBuilder builder = new StringBuilder(Environment.NewLine);
                for (int i = 0; i < depth; i++) {
                    builder.Append(INDENT);
                }
                Write(builder.ToString());
            }
        }

        /// <summary>
        /// Turns a round-trip number such as "1.5E-05" into "0.000015", since JsonReader reads
        /// no exponent.
        /// </summary>
        private static string ToPlainDecimal(string number) {
            // The input is the invariant "R" text of a float or double; without an E it is already
            // plain.
            int e = number.IndexOfAny(new char[] { 'E', 'e' });
            if (e < 0) {
                return number;
            }
            // int.Parse accepts the sign that R writes, so "+20" reads as 20 and "-06" as -6.
            int exponent = int.Parse(number.Substring(e + 1), CultureInfo.InvariantCulture);
            string mantissa = number.Substring(0, e);
            string sign = "";
            if (mantissa.StartsWith("-")) {
                sign = "-";
                mantissa = mantissa.Substring(1);
            }
            // A mantissa without a point, such as "1" in "1E+20", has its point after its last
            // digit.
            int point = mantissa.IndexOf('.');
            if (point < 0) {
                point = mantissa.Length;
            }
            string digits = mantissa.Replace(".", "");
            // point now marks where the decimal point falls in digits once the exponent is
            // applied.
            point += exponent;
            if (point <= 0) {
                // The point falls at or before the first digit, so zeros are padded after "0.";
                // "-2.5E-06" gives point -5 and "-0.0000025".
                return sign + "0." + new string('0', -point) + digits;
            }
            if (point >= digits.Length) {
                // The point falls at or past the last digit, so zeros are padded and no point is
                // written; "1E+20" gives point 21 and 1 followed by 20 zeros.
                return sign + digits + new string('0', point - digits.Length);
            }
            // The point falls inside the digits; "1.2345E+02" gives point 3 and "123.45".
            return sign + digits.Substring(0, point) + "." + digits.Substring(point);
        }

        private void Write(string text) {
            byte[] bytes = utf8Encoding.GetBytes(text);
            // The caller owns the stream; this class never flushes, seeks or closes it.
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
