using System;
using EPiServer.ServiceLocation;
using Newtonsoft.Json;

namespace DorbeLor.Core.CustomProperties.EnumSelector
{
    /// <summary>
    /// Class describing custom json converter SelectedEnumCollection
    /// </summary>
    [ServiceConfiguration(typeof(JsonConverter))]
    public class SelectedEnumStringConverter : JsonConverter
    {
        /// <summary>
        /// Writes the json.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="value">The value.</param>
        /// <param name="serializer">The serializer.</param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Writes the collection as its string form, the same text SaveData stores.
            writer.WriteValue(value.ToString());
        }

        /// <summary>
        /// Reads the json.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="existingValue">The existing value.</param>
        /// <param name="serializer">The serializer.</param>
        /// <returns></returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Parses the string the reader holds, the form WriteJson writes, into the collection type
            // asked for; a JSON null gives null.
            if (reader.TokenType == JsonToken.Null) return null;
            return objectType.GetMethod("Parse").Invoke(null, new object[] { reader.Value.ToString() });
        }

        /// <summary>
        /// Determines whether this instance can convert the specified object type.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <returns>
        /// 	<c>true</c> if this instance can convert the specified object type; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanConvert(Type objectType)
        {
            // Matched by type name prefix, so any type whose name starts with
            // "SelectedEnumCollection" is handled, whatever its namespace or type argument.
            return objectType.Name.StartsWith("SelectedEnumCollection");
        }
    }
}
