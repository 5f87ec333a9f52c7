namespace Util.Common.Json
{
    /// <summary>
    /// Interface for registering message types or handling custom conversion.
    /// </summary>
    public interface IJsonConverter
    {
        /// <summary>
        /// The name of the message class or custom class.
        /// </summary>
        string ClassName { get; }

        /// <summary>
        /// Writes the value.
        /// </summary>
        /// <returns><c>true</c> if the value was written; otherwise, <c>false</c>.</returns>
        /// <param name="writer">Writer.</param>
        /// <param name="value">Value.</param>
        bool Write(JsonWriter writer, object value);

        /// <summary>
        /// Reads the type.
        /// </summary>
        /// <returns><c>true</c> if JSON is an expected value; otherwise, <c>false</c>.</returns>
        /// <param name="reader">Reader.</param>
        /// <param name="value">Value.</param>
        /// <param name="memberName">MemberName.</param>
        bool Read(JsonReader reader, object value, string memberName);

        /// <summary>
        /// Creates the new instance.
        /// </summary>
        /// <returns>The new instance.</returns>
        object NewInstance();
    }
}
