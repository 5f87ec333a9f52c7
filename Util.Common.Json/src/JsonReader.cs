/*
 * Parses JSON from a stream through a one-byte lookahead, currentByte, which every reader method
 * inspects and moves forward; bytes come in from the stream one chunk at a time. Callers drive the
 * parse by calling typed readers in the order the JSON is laid out, and pass delegates for list
 * items, dictionary keys and values. Objects are built by converters, looked up either from the
 * requested type or from a leading "$type" member. Members a converter does not handle are skipped
 * with a logged warning. Errors throw JsonReaderException, with the stream's name and the current
 * line and column prepended.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using log4net;

namespace Util.Common.Json
{
    /// <summary>
    /// Each instance owns its read position, chunk and string buffer, and all of them change on
    /// every read. Nothing in this class closes the stream.
    /// </summary>
    public class JsonReader
    {
        /// <summary>
        /// 重复读取的间隔区
        /// </summary>
        private const int CHUNK_SIZE = 1024;
        /// <summary>
        /// Templates passed to FormatMessage; {0} and {1} are filled from its parameters.
        /// </summary>
        private const string EXPECTED_STRING_ERROR = "Expected string: [{0}]";
        private const string EXPECTED_CHAR_ERROR = "Expected character: [{0}]";
        private const string UNEXPECTED_CHAR_ERROR = "Unexpected character: [{0}]";
        private const string EXPECTED_BOOL_ERROR = "Expected [true] or [false]";
        private const string READ_STRING_ERROR = "Unrecognized escape sequence found in string: [{0}]";
        private const string UNHANDLED_MEMBER_WARNING = "Unhandled member [{0}] in class [{1}] while deserializing a json.";
        private const string CANNOT_GET_OBJECT_CONVERTER_ERROR = "Cannot get object converter [{0}].";
        private const string CANNOT_CAST_OBJECT = "Cannot cast object [{0}] to [{1}]";
        private const string MAX_JSON_STRING_ERROR = "Max json string exceeded.";
        private const string INVALID_COLOR_STRING = "Invalid color string found.";
        /// <summary>
        /// Starting size of stringBuffer, and also the step by which it grows.
        /// </summary>
        private const int INITIAL_BUFFER_SIZE = 40960;

        private static ILog logger = LogManager.GetLogger(typeof(JsonReader));
        /// <summary>
        /// ReadDateTime adds milliseconds to this instant, so the DateTime values it returns have
        /// DateTimeKind.Utc.
        /// </summary>
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly Stream stream;
        /// <summary>
        /// UTF-8 decodes ReadString's bytes and ASCII decodes ReadUnescapedString's bytes; the
        /// ASCII encoding turns bytes above 0x7F into '?'.
        /// </summary>
        private Encoding utf8Encoding = Encoding.UTF8;
        private Encoding asciiEncoding = Encoding.ASCII;
        /// <summary>
        /// Shared by both string readers, and each call writes it from index 0 again; the string is
        /// decoded before the next read reuses the buffer.
        /// </summary>
        private byte[] stringBuffer = new byte[INITIAL_BUFFER_SIZE];

        /// <summary>
        /// Holds the byte under the cursor, and holds 0 once the stream is exhausted; every loop in
        /// this class treats 0 as the end.
        /// </summary>
        private byte currentByte;
        private byte[] chunk = new byte[CHUNK_SIZE]; //指向对象的字节数组
        private int chunkPos = CHUNK_SIZE; //指向当前要读取的chunk的位置

        /// <summary>
        /// Number of valid bytes from the last stream read, which can be fewer than CHUNK_SIZE.
        /// </summary>
        private int chunkSize;

        /// <summary>
        /// Advance adds one per byte, so the first byte, read in the constructor, is column 1.
        /// Lines are counted only where SkipWhiteSpace passes a newline.
        /// </summary>
        private int currentCol = 0;
        private int currentLine = 1;

        /// <summary>
        /// The first Advance loads the lookahead, so every reader can look at currentByte before
        /// consuming it. An empty stream leaves it at 0.
        /// </summary>
        public JsonReader(Stream stream) {
            this.stream = stream;
            Advance();
        }
        
        /// <summary>
        /// Accumulates decimal digits until a byte that is neither a digit nor '-', and leaves that
        /// byte current. For "-42," the value goes 4, then 42, stops at ',' and returns -42. A '-'
        /// anywhere negates the result, with no input gives 0, and overflow wraps under the default
        /// unchecked arithmetic.
        /// </summary>
        public int ReadInt32() {
            SkipWhiteSpace();
            int sign = 1;
            int digit;
            int value = 0;
            bool more = true;

            while (currentByte != 0) {
                switch (currentByte) {
                    case (byte)'0':
                    case (byte)'1':
                    case (byte)'2':
                    case (byte)'3':
                    case (byte)'4':
                    case (byte)'5':
                    case (byte)'6':
                    case (byte)'7':
                    case (byte)'8':
                    case (byte)'9':
                        digit = currentByte - (byte)'0';
                        value = value * 10 + digit;
                        break;
                    case (byte)'-':
                        sign = -1;
                        break;
                    default:
                        more = false;
                        break;
                }
                if (!more) {
                    break;
                }
                Advance();
            }

            return value * sign;
        }

        /// <summary>
        /// Dictionary keys arrive quoted, so "\"7\"" yields 7. Expect skips whitespace on both
        /// sides of the number.
        /// </summary>
        public int ReadInt32DictionaryKey() {
            Expect('"');
            int value = this.ReadInt32();
            Expect('"');
            return value;
        }

        /// <summary>
        /// Reinterprets the 32 bits. Because ReadInt32 wraps, "3000000000" becomes -1294967296
        /// there and comes back as 3000000000 here, while "-1" gives uint.MaxValue.
        /// </summary>
        public uint ReadUInt32() {
            return (uint)ReadInt32();
        }

        /// <summary>
        /// Works like ReadInt32 with a long accumulator, except that a '-' after at least one digit
        /// ends the number. For "1400000000000-0500" it returns 1400000000000 and leaves '-'
        /// current for ReadDateTime.
        /// </summary>
        public long ReadInt64() {
            SkipWhiteSpace();
            int sign = 1;
            int digit;
            long value = 0;
            bool more = true;
            bool afterDigits = false;

            while (currentByte != 0) {
                switch (currentByte) {
                    case (byte)'0':
                    case (byte)'1':
                    case (byte)'2':
                    case (byte)'3':
                    case (byte)'4':
                    case (byte)'5':
                    case (byte)'6':
                    case (byte)'7':
                    case (byte)'8':
                    case (byte)'9':
                        digit = currentByte - (byte)'0';
                        value = value * 10 + digit;
                        afterDigits = true;
                        break;
                    case (byte)'-':
                        // A '-' after the digits ends the number, as the sign of a date's offset
                        if (afterDigits) {
                            more = false;
                        } else {
                            sign = -1;
                        }
                        break;
                    default:
                        more = false;
                        break;
                }
                if (!more) {
                    break;
                }
                Advance();
            }

            return value * sign;
        }

        /// <summary>
        /// Reads a quoted long key the same way as ReadInt32DictionaryKey.
        /// </summary>
        public long ReadInt64DictionaryKey() {
            Expect('"');
            long value = this.ReadInt64();
            Expect('"');
            return value;
        }

        /// <summary>
        /// Reinterprets the 64 bits of ReadInt64's result, and wraps the same way.
        /// </summary>
        public ulong ReadUInt64() {
            return (ulong)ReadInt64();
        }

        /// <summary>
        /// Builds the integer part and the fraction digits separately in doubles, with the divisor
        /// growing by ten for each fraction digit. For "-3.25" it gets 3, then 25 over 100, giving
        /// -3.25. An exponent is not read: 'e' ends the number and stays current.
        /// </summary>
        public float ReadFloat() {
            SkipWhiteSpace();
            float sign = 1;
            int digit;
            double value = 0;
            double decimalValue = 0;
            double decimalDivisor = 1;
            bool more = true;
            bool afterDecimal = false;

            while (currentByte != 0) {
                switch (currentByte) {
                    case (byte)'0':
                    case (byte)'1':
                    case (byte)'2':
                    case (byte)'3':
                    case (byte)'4':
                    case (byte)'5':
                    case (byte)'6':
                    case (byte)'7':
                    case (byte)'8':
                    case (byte)'9':
                        digit = currentByte - (byte)'0';
                        if (afterDecimal) {
                            decimalValue = (decimalValue * 10) + digit;
                            decimalDivisor *= 10;
                        } else {
                            value = value * 10 + digit;
                        }
                        break;
                    case (byte)'-':
                        sign = -1;
                        break;
                    case (byte)'.':
                        afterDecimal = true;
                        break;
                    default:
                        more = false;
                        break;
                }
                if (!more) {
                    break;
                }
                Advance();
            }
            // Each part is narrowed to float before the sum and the sign are applied.
            return ((float)value + (float)(decimalValue / decimalDivisor)) * sign;
        }

        /// <summary>
        /// Uses the same digit loop as ReadFloat but stays in double throughout; "1e5" returns 1
        /// and leaves 'e' current.
        /// </summary>
        public double ReadDouble() {
            SkipWhiteSpace();
            double sign = 1;
            int digit;
            double value = 0;
            double decimalValue = 0;
            double decimalDivisor = 1;
            bool more = true;
            bool afterDecimal = false;

            while (currentByte != 0) {
                switch (currentByte) {
                    case (byte)'0':
                    case (byte)'1':
                    case (byte)'2':
                    case (byte)'3':
                    case (byte)'4':
                    case (byte)'5':
                    case (byte)'6':
                    case (byte)'7':
                    case (byte)'8':
                    case (byte)'9':
                        digit = currentByte - (byte)'0';
                        if (afterDecimal) {
                            decimalValue = (decimalValue * 10) + digit;
                            decimalDivisor *= 10;
                        } else {
                            value = value * 10 + digit;
                        }
                        break;
                    case (byte)'-':
                        sign = -1;
                        break;
                    case (byte)'.':
                        afterDecimal = true;
                        break;
                    default:
                        more = false;
                        break;
                }
                if (!more) {
                    break;
                }
                Advance();
            }
            return (value + decimalValue / decimalDivisor) * sign;
        }

        /// <summary>
        /// A JSON null gives an empty array rather than null, because ReadList returns an empty
        /// list for it.
        /// </summary>
        public T[] ReadArray<T>(Func<JsonReader, T> itemReader) {
            return ReadList<T>(itemReader).ToArray();
        }

        /// <summary>
        /// Both "null" and "[]" give an empty list. itemReader must consume exactly one element,
        /// leaving the cursor before the next ',' or ']'.
        /// </summary>
        public List<T> ReadList<T>(Func<JsonReader, T> itemReader) {
            List<T> result = new List<T>();

            if(Accept("null")) {
                return result;
            }
            Expect('[');
            if (Accept(']')) {
                return result;
            }
            // The first item is read outside the loop, so every later item must be preceded by a
            // comma.
            T item = itemReader(this);
            result.Add(item);
            while (Accept(',')) {
                item = itemReader(this);
                result.Add(item);
            }
            Expect(']');
            return result;
        }

        /// <summary>
        /// Accept skips leading whitespace. Because "true" and "false" differ at their first byte,
        /// a failed "true" consumes nothing before "false" is tried.
        /// </summary>
        public bool ReadBoolean() {
            if (Accept("true")) {
                return true;
            } else if (Accept("false")) {
                return false;
            } else {
                throw new JsonReaderException(GetFilepath(), FormatMessage(EXPECTED_BOOL_ERROR));
            }
        }

        /// <summary>
        /// Reads a quoted "\/Date(ms±hhmm)\/" value. For "\/Date(1000+0130)\/" the digits of 0130
        /// give 0 + 3600000 + 3×600000 + 0 = 5400000 ms, and the result is the epoch plus 5401000
        /// ms, in UTC.
        /// </summary>
        public DateTime ReadDateTime() {
            bool offsetFound = false;
            long result = 0;
            int direction = 1;
            int offset = 0;
            // Milliseconds in ten hours, one hour, ten minutes and one minute, one per digit of
            // the hhmm offset.
            int[] multipliers = new int[] { 36000000, 3600000, 600000, 60000 };

            Expect("\"\\/Date(");
            // ReadInt64 stops at the first byte that is not a digit, or at a '-' after the digits,
            // so that '-' is seen below as the offset sign.
            result = ReadInt64();
            

            // With no sign here, the offset stays 0 and the next bytes must be the closing ")\/".
            switch (currentByte) {
                case (byte)'-':
                    offsetFound = true;
                    direction = -1;
                    Advance();
                    break;
                case (byte)'+':
                    offsetFound = true;
                    direction = 1;
                    Advance();
                    break;
            }

            if (offsetFound) {
                // Exactly four offset digits are required; any other byte among them throws.
                for (int i = 0; i < 4; i++) {
                    switch (currentByte) {
                        case (byte)'0':
                        case (byte)'1':
                        case (byte)'2':
                        case (byte)'3':
                        case (byte)'4':
                        case (byte)'5':
                        case (byte)'6':
                        case (byte)'7':
                        case (byte)'8':
                        case (byte)'9':
                            offset += (currentByte - (byte)'0') * multipliers[i];
                            break;
                        default:
                            throw new JsonReaderException(GetFilepath(), FormatMessage(UNEXPECTED_CHAR_ERROR, currentByte));
                    }

                    Advance();
                }
            }

            Expect(")\\/\"");

            // The offset is added with its sign, so "+0130" makes the result 90 minutes later than
            // the bare millisecond count.
            return UnixEpoch.AddTicks((result + offset * direction) * TimeSpan.TicksPerMillisecond);
        }

        /// <summary>
        /// Enums are written as numbers. Unboxing the boxed int to T succeeds only when the enum's
        /// underlying type is int.
        /// </summary>
        public T ReadEnum<T>() where T : struct {
            return (T)(object)this.ReadInt32();
        }

        /// <summary>
        /// Enum keys are written as quoted names, or as numeric strings, which Enum.Parse also
        /// accepts; an unknown name makes Enum.Parse throw.
        /// </summary>
        public T ReadEnumDictionaryKey<T>()
            where T : struct
        {
            string value = this.ReadUnescapedString();
            return (T)Enum.Parse(typeof(T), value);
        }

        /// <summary>
        /// Unlike ReadList, a null here throws at Expect('{'). keyReader must consume the key,
        /// quotes included. A duplicate key makes Dictionary.Add throw.
        /// </summary>
        public Dictionary<K, V> ReadDictionary<K, V>(Func<JsonReader, K> keyReader, Func<JsonReader, V> valueReader) {
            Expect('{');
            Dictionary<K, V> result = new Dictionary<K, V>();
            if(Accept('}')) {
                return result;
            }
            do {
                K key = keyReader(this);
                Expect(':');
                V value = valueReader(this);
                result.Add(key, value);
            } while (Accept(','));
            Expect('}');
            return result;
        }

        /// <summary>
        /// Returns null for a JSON null, and a fresh instance from the type's converter for "{}".
        /// Otherwise each member's value goes to converter.Read, which reads the value and reports
        /// whether it handled the member.
        /// </summary>
        public object ReadObject(Type type) {
            IJsonConverter converter = null;
            object obj = null;

            if(Accept("null")) {
                return null;
            }

            Expect('{');

            if(Accept('}')) {
                return GetConverter(type).NewInstance();
            }

            string memberName = ReadUnescapedString();
            Expect(':');
            // "$type" is recognised only as the first member. The converter named there builds the
            // instance, and it may differ from the one for the requested type.
            if (memberName == "$type") {
                string typeName = ReadUnescapedString();
                converter = GetConverter(typeName);
                obj = converter.NewInstance();
            } else {
                converter = GetConverter(type);
                obj = converter.NewInstance();
                // Accept consumes a null value, so that member keeps whatever NewInstance gave it.
                if (!Accept("null")) {
                    // Converter.Read returning false means the member was not handled. The value
                    // is then skipped up to the next ',' or the closing '}', so the loop below can
                    // continue.
                    if (!converter.Read(this, obj, memberName)) {
                        logger.Warn(FormatMessage(UNHANDLED_MEMBER_WARNING, memberName, type.Name));
                        SkipUntilOr(',', '}');
                    }
                }
            }

            // Members after the first all go through this loop. Warnings name type.Name, the
            // requested type, even when "$type" chose another class.
            while(Accept(',')) {
                memberName = ReadUnescapedString();
                Expect(':');
                if (!Accept("null")) {
                    if (!converter.Read(this, obj, memberName)) {
                        logger.Warn(FormatMessage(UNHANDLED_MEMBER_WARNING, memberName, type.Name));
                        SkipUntilOr(',', '}');
                    }
                }
            }

            // Throws when a member value is followed by anything other than ',' or '}'.
            Expect('}');
            return obj;
        }

        /// <summary>
        /// A JSON null stays null. A non-null object that is not a T, for example one built from a
        /// "$type" naming an unrelated class, throws instead of giving null.
        /// </summary>
        public T ReadObject<T>() where T : class {
            object obj = this.ReadObject(typeof(T));
            T result = obj as T;

            if (result == null && obj != null) {
                throw new JsonReaderException(GetFilepath(), FormatMessage(CANNOT_CAST_OBJECT, obj.GetType(), typeof(T)));
            }

            return result;
        }

        /// <summary>
        /// Turns a missing converter into a JsonReaderException that carries the reader's location.
        /// </summary>
        private IJsonConverter GetConverter(string className) {
            IJsonConverter converter = JsonConverter.GetConverter(className);

            if (converter == null) {
                throw new JsonReaderException(GetFilepath(), FormatMessage(CANNOT_GET_OBJECT_CONVERTER_ERROR, className));
            }

            return converter;
        }

        private IJsonConverter GetConverter(Type type) {
            IJsonConverter converter = JsonConverter.GetConverter(type);

            if (converter == null) {
                throw new JsonReaderException(GetFilepath(), FormatMessage(CANNOT_GET_OBJECT_CONVERTER_ERROR, type.Name));
            }

            return converter;
        }

        /// <summary>
        /// Keeps the low 8 bits of ReadInt32's result, so "300" (0x12C) gives 44 (0x2C).
        /// </summary>
        public byte ReadByte() {
            return (byte)ReadInt32();
        }

        /// <summary>
        /// Gathers raw bytes, with escapes decoded, and then decodes them as UTF-8, so multibyte
        /// UTF-8 in the input passes through unchanged. The loop ends at an unescaped '"' or at the
        /// end of the stream, and the final Advance steps past the closing quote.
        /// </summary>
        public string ReadString() {
            Expect('"');

            byte b = 0x0;
            int index = 0;
            while (currentByte != 0 && currentByte != '"') {
                if (currentByte == '\\') {
                    Advance();
                    switch (currentByte) {
                        case (byte)'"':
                        case (byte)'\\':
                        case (byte)'/':
                            b = currentByte;
                            break;
                        case (byte)'b':
                            b = (byte)'\b';
                            break;
                        case (byte)'f':
                            b = (byte)'\f';
                            break;
                        case (byte)'n':
                            b = (byte)'\n';
                            break;
                        case (byte)'r':
                            b = (byte)'\r';
                            break;
                        case (byte)'t':
                            b = (byte)'\t';
                            break;
                        case (byte)'u':
                            char c = ReadUnicodeChar();
                            // Above 0x7F the character takes two UTF-8 bytes: the first goes in
                            // here, the second below
                            if (c >= 0x80) {
                                stringBuffer[index++] = (byte)(0xC0 | (c >> 6));
                                c = (char)(0x80 | (c & 0x3F));
                            }
                            b = (byte)c;
                            break;
                        default:
                            throw new JsonReaderException(GetFilepath(), FormatMessage(READ_STRING_ERROR, (char)currentByte));
                    }
                } else {
                    b = currentByte;
                }
                // The buffer grows in steps of INITIAL_BUFFER_SIZE and stays at its largest size
                // for later strings on this reader. It keeps a byte free for the next escape.
                if (index + 1 >= stringBuffer.Length) {
                    byte[] temp = new byte[stringBuffer.Length + INITIAL_BUFFER_SIZE];
                    Array.Copy(stringBuffer, 0, temp, 0, stringBuffer.Length);
                    stringBuffer = temp;
                }
                stringBuffer[index++] = b;
                Advance();
            }
            Advance();
            return utf8Encoding.GetString(stringBuffer, 0, index);
        }

        /// <summary>
        /// Expects a quoted string of four byte values in alpha, red, green, blue order, such as
        /// "255, 10, 20, 30". Commas and spaces both separate values, and empty entries are
        /// dropped, so "255,10 20,30" parses too.
        /// </summary>
        public Color ReadColor() {
            SkipWhiteSpace();
            string colorString = ReadUnescapedString();
            string[] splits = colorString.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);

            // Anything other than four parts, or any part outside 0 to 255, throws the same error.
            if (splits.Length != 4) {
                throw new JsonReaderException(GetFilepath(), INVALID_COLOR_STRING);
            }
            byte A;
            if (!byte.TryParse(splits[0], out A)) {
                throw new JsonReaderException(GetFilepath(), INVALID_COLOR_STRING);
            }
            byte R;
            if (!byte.TryParse(splits[1], out R)) {
                throw new JsonReaderException(GetFilepath(), INVALID_COLOR_STRING);
            }
            byte G;
            if (!byte.TryParse(splits[2], out G)) {
                throw new JsonReaderException(GetFilepath(), INVALID_COLOR_STRING);
            }
            byte B;
            if (!byte.TryParse(splits[3], out B)) {
                throw new JsonReaderException(GetFilepath(), INVALID_COLOR_STRING);
            }

            return Color.FromArgb(A, R, G, B); //argb
        }

        /// <summary>
        /// Copies raw bytes up to the next '"' with no escape handling, so a backslash is kept as
        /// is. Used for member names, "$type", colours and enum keys. Unlike ReadString, reaching
        /// the end of the stream throws.
        /// </summary>
        public string ReadUnescapedString() {
            SkipWhiteSpace();

            int index = 0;
            Expect('"');
            while (currentByte != '"') {
                if (currentByte == 0) {
                    throw new JsonReaderException(GetFilepath(), FormatMessage(EXPECTED_CHAR_ERROR, '"'));
                }
                // Grows only when the buffer is exactly full, since one byte is written per step.
                if (index == stringBuffer.Length) {
                    byte[] temp = new byte[stringBuffer.Length + INITIAL_BUFFER_SIZE];
                    Array.Copy(stringBuffer, 0, temp, 0, stringBuffer.Length);
                    stringBuffer = temp;
                }
                stringBuffer[index++] = currentByte;
                Advance();
            }
            Advance();
            return asciiEncoding.GetString(stringBuffer, 0, index);
        }

        /// <summary>
        /// Called while currentByte is the 'u'. It advances first on each of its four steps,
        /// leaving the last hex digit current for ReadString's Advance. Hex digits in either case
        /// are accepted, so "00e9" gives 0xE9.
        /// </summary>
        private char ReadUnicodeChar() {
            int result = 0;
            int multiplier = 0;

            for (int i = 0; i < 4; i++) {
                Advance();
                if (currentByte >= (byte)'0' && currentByte <= (byte)'9') {
                    multiplier = currentByte - (byte)'0';
                } else if (currentByte >= (byte)'a' && currentByte <= (byte)'f') {
                    multiplier = currentByte - (byte)'a' + 0xa;
                } else if (currentByte >= (byte)'A' && currentByte <= (byte)'F') {
                    multiplier = currentByte - (byte)'A' + 0xa;
                } else {
                    throw new JsonReaderException(GetFilepath(), FormatMessage(UNEXPECTED_CHAR_ERROR, currentByte));
                }
                result = result * 0x10 + multiplier;
            }

            //truncate to ascii character for now
            if (result >= 0x100) {
                return '.';
            }
            return (char)result;
        }
        //如果匹配accept的字符，则继续移动指针
        private bool Accept(char c) {
            SkipWhiteSpace();

            // The end of the stream never matches. Whitespace was skipped even if this check
            // fails.
            if (currentByte != 0 && currentByte == c) {
                Advance();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Bytes matched before a mismatch stay consumed. Callers here only try a string where the
        /// alternatives differ at their first byte.
        /// </summary>
        private bool Accept(string str) {
            SkipWhiteSpace();

            foreach (char c in str) {
                if (currentByte == 0 || currentByte != c) {
                    return false;
                }
                Advance();
            }

            return true;
        }

        /// <summary>
        /// Skips leading whitespace, then throws with the current location if c is not next.
        /// </summary>
        private void Expect(char c) {
            if (!Accept(c)) {
                throw new JsonReaderException(GetFilepath(), FormatMessage(EXPECTED_CHAR_ERROR, c));
            }
        }

        private void Expect(string str) {
            if (!Accept(str)) {
                throw new JsonReaderException(GetFilepath(), FormatMessage(EXPECTED_STRING_ERROR, str));
            }
        }

        /// <summary>
        /// Skips spaces, tabs, CR and LF; only LF moves the line counter.
        /// </summary>
        private void SkipWhiteSpace() {
            bool more = true;
            while (currentByte != 0 && more) {
                switch (currentByte) {
                    case (byte)'\n':
                        currentLine++;
                        Advance();
                        // Set after Advance because Advance already counted the byte following the
                        // newline.
                        currentCol = 1;
                        break;
                    case (byte)' ':
                    case (byte)'\t':
                    case (byte)'\r':
                        Advance();
                        break;
                    default:
                        more = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Lets converters skip one member value. Arrays and objects are skipped past their
        /// matching close bracket; anything else is skipped up to the next ',' or '}', which stays
        /// current. Returns false once the stream is exhausted; skipByDesign suppresses the
        /// warning.
        /// </summary>
        public bool SkipProperty(string className, string memberName, bool skipByDesign) {
            SkipWhiteSpace();
            switch (currentByte) {
                case (byte)'[':
                    Advance();
                    SkipUntil(']');
                    Advance();
                    break;
                case (byte)'{':
                    Advance();
                    SkipUntil('}');
                    Advance();
                    break;
                default:
                    SkipUntilOr(',', '}');
                    break;
            }

            if (!skipByDesign) {
                logger.Warn(FormatMessage(UNHANDLED_MEMBER_WARNING, memberName, className));
            }

            return currentByte != 0;
        }

        /// <summary>
        /// Stops on either end character and leaves it current, without consuming it. Brackets are
        /// skipped through recursive SkipUntil calls, so for [1,{"a":2}],"b" the ',' inside the
        /// brackets is passed over and the skip stops at the ',' after ']'.
        /// </summary>
        private bool SkipUntilOr(char endChar1, char endChar2) {
            SkipWhiteSpace();
            while (currentByte != 0 && currentByte != endChar1 && currentByte != endChar2) {
                switch (currentByte) {
                    case (byte)'[':
                        Advance();
                        SkipUntil(']');
                        Advance();
                        break;
                    case (byte)'{':
                        Advance();
                        SkipUntil('}');
                        Advance();
                        break;
                    default:
                        Advance();
                        // Whitespace after each skipped byte is skipped too, which keeps the line
                        // count up to date.
                        SkipWhiteSpace();
                        break;
                }
            }
            return currentByte != 0;
        }

        /// <summary>
        /// '\0' as the second end character adds nothing, since the loop already stops at the end
        /// of the stream.
        /// </summary>
        private bool SkipUntil(char endChar) {
            return SkipUntilOr(endChar, '\0');
        }

        /// <summary>
        /// A short read still counts as data. Only a read of zero bytes marks the end, by setting
        /// chunkPos to -1.
        /// </summary>
        private void NextChunk() {
            chunkSize = stream.Read(chunk, 0, CHUNK_SIZE);
            chunkPos = chunkSize == 0 ? -1 : 0;
        }

        /// <summary>
        /// After the end, chunkPos -1 is below chunkSize 0, so the stream is not read again and
        /// currentByte stays 0.
        /// </summary>
        private void Advance() {
            if (chunkPos >= chunkSize) {
                NextChunk();
            }

            if (chunkPos != -1) {
                currentByte = chunk[chunkPos];
                currentCol++;
                chunkPos++;
            } else {
                currentByte = 0;
            }
        }

        /// <summary>
        /// Gives the file name for a FileStream and the stream's type name otherwise, such as
        /// "MemoryStream".
        /// </summary>
        private string GetFilepath() {
            if (stream is FileStream) {
                return ((FileStream)stream).Name;
            }
            return stream.GetType().Name;
        }

        /// <summary>
        /// Produces text such as "data.json(3,14) Expected character: [:]", where the line and
        /// column are those of the current byte.
        /// </summary>
        private string FormatMessage(string messageTemplate, params object[] parameters) {
            string location = string.Format("{0}({1},{2}) ", GetFilepath(), currentLine, currentCol);
            return location + string.Format(messageTemplate, parameters);
        }
    }
}
