/*
 * Keeps one compiled converter per type, found either by Type or by the name written under
 * "$type". The first request for a type fills both dictionaries together under one lock, so a
 * later lookup by name finds converters built by type. A lookup by name that misses the cache
 * resolves the name with Type.GetType outside the lock, then goes through the by-type path. Write,
 * Read and NewInstance only invoke the three delegates built in the constructor.
 */
using System;
using System.Collections.Generic;

namespace Util.Common.Json {
    /// <summary>
    /// Reads and writes the members of one type through the delegates that
    /// JsonSerializationCompiler builds. Each converter is built once per type and kept.
    /// </summary>
    public class JsonConverter : IJsonConverter {
        private static readonly object sync = new object();
        private static readonly Dictionary<Type, JsonConverter> convertersByType = new Dictionary<Type, JsonConverter>();
        private static readonly Dictionary<string, JsonConverter> convertersByName = new Dictionary<string, JsonConverter>();

        private readonly Func<object> newInstanceFunctor;
        private readonly Func<JsonReader, object, string, bool> readFunctor;
        private readonly Func<JsonWriter, object, bool> writeFunctor;

        /// <summary>
        /// Private, so converters come only from GetConverter and its cache.
        /// </summary>
        private JsonConverter(Type type) {
            // The name written under "$type": full name and assembly, which Type.GetType finds.
            ClassName = type.FullName + ", " + type.Assembly.GetName().Name;
            newInstanceFunctor = JsonSerializationCompiler.BuildNewInstanceFunctor(type);
            readFunctor = JsonSerializationCompiler.BuildReadFunctor(type);
            writeFunctor = JsonSerializationCompiler.BuildWriteFunctor(type);
        }

        public string ClassName { get; private set; }

        public static IJsonConverter GetConverter(Type type) {
            lock (sync) {
                JsonConverter converter;
                // The converter is built while the lock is held, so two threads asking for the
                // same new type build it once.
                if (!convertersByType.TryGetValue(type, out converter)) {
                    converter = new JsonConverter(type);
                    convertersByType.Add(type, converter);
                    // Uses the indexer, not Add, so a second type with the same ClassName replaces
                    // the name entry instead of throwing.
                    convertersByName[converter.ClassName] = converter;
                }
                return converter;
            }
        }

        /// <summary>
        /// Returns null when no type has that name.
        /// </summary>
        public static IJsonConverter GetConverter(string className) {
            lock (sync) {
                JsonConverter converter;
                if (convertersByName.TryGetValue(className, out converter)) {
                    return converter;
                }
            }
            // Type.GetType returns null for a name it can't resolve. The second GetConverter takes
            // the lock again and reuses the converter if another thread cached the type meanwhile.
            Type type = Type.GetType(className);
            return type == null ? null : GetConverter(type);
        }

        public bool Write(JsonWriter writer, object value) {
            return writeFunctor(writer, value);
        }

        public bool Read(JsonReader reader, object value, string memberName) {
            return readFunctor(reader, value, memberName);
        }

        public object NewInstance() {
            return newInstanceFunctor();
        }
    }
}
