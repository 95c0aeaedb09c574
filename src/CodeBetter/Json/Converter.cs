using System;
using System.IO;
using System.Globalization;

namespace CodeBetter.Json

{
	/// <summary>
	/// This class encodes and decodes JSON strings.
	/// Spec. details, see http://www.json.org/
	/// </summary>
	public class Converter
	{
		/// <summary>
		/// Serializes the specified object into JSON and writes it to the specified stream.
		/// </summary>
		/// <param name="output">The <see cref="Stream"/> to serialize to.</param>
		/// <param name="instance">An object instance.</param>
		public static void Serialize(Stream output, Object instance)
		{
			// All overloads without a prefix pass String.Empty and end in the prefixed versions,
			// so behaviour changes belong there.
			Serialize(output, instance, String.Empty);
		}

		/// <summary>
		/// Serializes the specified object into JSON and writes it to the specified stream.
		/// </summary>
		/// <param name="output">The <see cref="Stream"/> to serialize to.</param>
		/// <param name="instance">An object instance.</param>
		/// <param name="fieldPrefix">Serialization ignores any private fields with the specified prefix.</param>
		public static void Serialize(Stream output, Object instance, string fieldPrefix)
		{
			// The writer is disposed when serialization ends, even if it throws. Whether the
			// caller's stream is closed with it depends on JsonWriter.
			using (JsonWriter w = new JsonWriter(output))
			{
				JsonSerializer.Serialize(w, instance, fieldPrefix);
			}
		}

		/// <summary>
		/// Serializes the specified object into JSON and writes it to the specified file.
		/// </summary>
		/// <param name="file">The file to serialize to.</param>
		/// <param name="instance">An object instance.</param>
		public static void Serialize(string file, Object instance)
		{
			Serialize(file, instance, string.Empty);
		}

		/// <summary>
		/// Serializes the specified object into JSON and writes it to the specified file.
		/// </summary>
		/// <param name="file">The file to serialize to.</param>
		/// <param name="instance">An object instance.</param>
		/// <param name="fieldPrefix">Serialization ignores any private fields with the specified prefix.</param>
		public static void Serialize(string file, Object instance, string fieldPrefix)
		{
			// The writer opens the file itself from the path, so disposing it here is the only
			// release of that file.
			using (JsonWriter w = new JsonWriter(file))
			{
				JsonSerializer.Serialize(w, instance, fieldPrefix);
			}
		}

		/// <summary>
		/// Serializes the specified object into a string containing the JSON representation.
		/// </summary>
		/// <param name="instance">An object instance.</param>
		/// <returns>Returns a JSON string representation of the object instance.</returns>
		public static String Serialize(Object instance)
		{
			return Serialize(instance, string.Empty);
		}

		/// <summary>
		/// Serializes the specified object into a string containing the JSON representation.
		/// </summary>
		/// <param name="instance">An object instance.</param>
		/// <param name="fieldPrefix">Serialization ignores any private fields with the specified prefix.</param>
		/// <returns>Returns a JSON string representation of the object instance.</returns>
		public static String Serialize(Object instance, string fieldPrefix)
		{
			// The invariant culture is the format provider for anything formatted through this
			// writer. This keeps such output the same whatever the machine's culture is.
			using (StringWriter output = new StringWriter(CultureInfo.InvariantCulture))
			{
				using (JsonWriter w = new JsonWriter(output))
				{
					JsonSerializer.Serialize(w, instance, fieldPrefix);
					// The text is taken before JsonWriter is disposed. This relies on Serialize
					// having passed all of its output to the StringWriter by the time it returns.
					return output.ToString();
				}
			}
		}

		/// <summary>
		/// Deserializes a JSON data string to an instance of the specified type.
		/// </summary>
		/// <typeparam name="T">The type to serialize to.</typeparam>
		/// <param name="input">A stream containing the JSON data to deserialize.</param>
		/// <returns>A deserialized object of the specified <see cref="Type"/>.</returns>
		public static T Deserialize<T>(Stream input)
		{
			return Deserialize<T>(input, String.Empty);
		}

		/// <summary>
		/// Deserializes a JSON data string to an instance of the specified type.
		/// </summary>
		/// <typeparam name="T">The type to serialize to.</typeparam>
		/// <param name="input">A stream containing the JSON data to deserialize.</param>
		/// <param name="fieldPrefix">Deserialization ignores any private fields with the specified prefix.</param>
		/// <returns>A deserialized object of the specified <see cref="Type"/>.</returns>
		public static T Deserialize<T>(Stream input, string fieldPrefix)
		{
			// Only the reader is disposed here. Whether the caller's stream is closed depends on
			// JsonReader.
			using (JsonReader r = new JsonReader(input))
			{
				return JsonDeserializer.Deserialize<T>(r, fieldPrefix);
			}
		}

		/// <summary>
		/// Deserializes a JSON string read from a file, to an instance of the specified type.
		/// </summary>
		/// <typeparam name="T">The type to serialize to.</typeparam>
		/// <param name="file">The file to read the JSON data from.</param>
		/// <returns>A deserialized object of the specified <see cref="Type"/>.</returns>
		public static T DeserializeFromFile<T>(string file)
		{
			return DeserializeFromFile<T>(file, string.Empty);
		}

		/// <summary>
		/// Deserializes a JSON string read from a file, to an instance of the specified type.
		/// </summary>
		/// <typeparam name="T">The type to serialize to.</typeparam>
		/// <param name="file">The file to read the JSON data from.</param>
		/// <param name="fieldPrefix">Deserialization ignores any private fields with the specified prefix.</param>
		/// <returns>A deserialized object of the specified <see cref="Type"/>.</returns>
		public static T DeserializeFromFile<T>(string file, string fieldPrefix)
		{
			// FileMode.Open throws FileNotFoundException for a missing file. The FileStream is
			// owned only by the reader, so the file is released only if JsonReader disposes the
			// stream it wraps.
			using (JsonReader r = new JsonReader(new FileStream(file, FileMode.Open, FileAccess.Read)))
			{
				return JsonDeserializer.Deserialize<T>(r, fieldPrefix);
			}
		}

		/// <summary>
		/// Deserializes a JSON data string to an instance of the specified type.
		/// </summary>
		/// <typeparam name="T">The type to serialize to.</typeparam>
		/// <param name="json">A string containing the JSON data to deserialize.</param>
		/// <returns>A deserialized object of the specified <see cref="Type"/>.</returns>
		public static T Deserialize<T>(string json)
		{
			return Deserialize<T>(json, string.Empty);
		}

		/// <summary>
		/// Deserializes a JSON data string to an instance of the specified type.
		/// </summary>
		/// <typeparam name="T">The type to serialize to.</typeparam>
		/// <param name="json">A string containing the JSON data to deserialize.</param>
		/// <param name="fieldPrefix">Deserialization ignores any private fields with the specified prefix.</param>
		/// <returns>A deserialized object of the specified <see cref="Type"/>.</returns>
		public static T Deserialize<T>(string json, string fieldPrefix)
		{
			// StringReader throws ArgumentNullException when json is null.
			using (StringReader strReader = new StringReader(json))
			{
				using (JsonReader r = new JsonReader(strReader))
				{
					return JsonDeserializer.Deserialize<T>(r, fieldPrefix);
				}
			}
		}
	}

}
