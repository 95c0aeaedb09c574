using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Reflection;

using CodeBetter.Json.Helpers;

namespace CodeBetter.Json
{
	/// <summary>
	/// Builds objects from the JSON tokens of a <see cref="JsonReader"/>.
	/// </summary>
	public static class JsonDeserializer
	{
		/// <summary>
		/// Reads one JSON value, which must be all of the input, as a <typeparamref name="T"/>.
		/// Object members are matched by name (case-sensitive) to public fields, settable public
		/// properties and private fields whose name does not start with <paramref name="fieldPrefix"/>;
		/// the values of other names are read and skipped. Targets of type <see cref="Object"/> get a
		/// string, double, bool, List&lt;object&gt; or, for a JSON object, a plain object.
		/// </summary>
		/// <exception cref="FormatException">The text is malformed or does not fit the type.</exception>
		public static T Deserialize<T>(JsonReader reader, string fieldPrefix)
		{
			reader.Read();
			Object value = ReadValue(reader, typeof(T), fieldPrefix ?? String.Empty);
			if (reader.Read() != JsonToken.EndOfInput)
				throw reader.Error("Unexpected " + reader.Token + " after the end of the value");
			return (T)value;
		}

		/// <summary>Reads the value that starts at the reader's current token.</summary>
		private static Object ReadValue(JsonReader reader, Type type, string fieldPrefix)
		{
			switch (reader.Token)
			{
				case JsonToken.Null:
					if (type.IsValueType)
						break;
					return null;
				case JsonToken.True:
				case JsonToken.False:
					if (type == typeof(bool) || type == typeof(Object))
						return reader.Token == JsonToken.True;
					break;
				case JsonToken.String:
					string text = reader.Value;
					if (type == typeof(string) || type == typeof(Object))
						return text;
					if (type == typeof(char) && text.Length == 1)
						return text[0];
					break;
				case JsonToken.Number:
					if (type == typeof(Object))
						return Double.Parse(reader.Value, NumberStyles.Float, CultureInfo.InvariantCulture);
					if (type.IsEnum)
						return Enum.ToObject(type, ToNumber(reader, Enum.GetUnderlyingType(type)));
					if (IsNumeric(type))
						return ToNumber(reader, type);
					break;
				case JsonToken.StartArray:
					if (type == typeof(Object))
						type = typeof(List<Object>);
					if (typeof(IEnumerable).IsAssignableFrom(type) && type != typeof(string))
						return ReadArray(reader, type, fieldPrefix);
					break;
				case JsonToken.StartObject:
					if (!type.IsPrimitive && !type.IsEnum && !type.IsArray && type != typeof(string) && type != typeof(decimal))
						return ReadObject(reader, type, fieldPrefix);
					break;
			}
			throw reader.Error("Cannot read " + reader.Token + " as " + type);
		}

		private static bool IsNumeric(Type type)
		{
			return (type.IsPrimitive && type != typeof(bool) && type != typeof(char) && type != typeof(IntPtr) && type != typeof(UIntPtr))
				|| type == typeof(decimal);
		}

		/// <summary>Converts a number token to a numeric type; integer types reject fractions.</summary>
		private static Object ToNumber(JsonReader reader, Type type)
		{
			if (type == typeof(double) || type == typeof(float))
				return Convert.ChangeType(reader.Value, type, CultureInfo.InvariantCulture);
			decimal value;
			if (!Decimal.TryParse(reader.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value)
				|| (type != typeof(decimal) && value != Decimal.Truncate(value)))
				throw reader.Error("Cannot read number " + reader.Value + " as " + type);
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		private static Object ReadArray(JsonReader reader, Type type, string fieldPrefix)
		{
			Type itemType = ListHelper.GetListItemType(type);
			Type listType = type.IsInterface ? typeof(List<>).MakeGenericType(itemType) : type;
			if (!type.IsAssignableFrom(listType) || !typeof(IList).IsAssignableFrom(listType))
				throw reader.Error("Cannot read an array as " + type);
			bool isReadOnly;
			IList container = ListHelper.CreateContainer(listType, itemType, out isReadOnly);
			if (reader.Read() != JsonToken.EndArray)
			{
				while (true)
				{
					container.Add(ReadValue(reader, itemType, fieldPrefix));
					if (reader.Read() == JsonToken.EndArray)
						break;
					if (reader.Token != JsonToken.ElementSeparator)
						throw reader.Error("',' or ']' expected");
					reader.Read();
				}
			}
			if (type.IsArray)
				return ListHelper.ToArray((List<Object>)container, itemType);
			if (isReadOnly)
				return Activator.CreateInstance(typeof(ReadOnlyCollection<>).MakeGenericType(itemType), container);
			if (!type.IsInstanceOfType(container))
				throw reader.Error("Cannot read an array as " + type);
			return container;
		}

		private static Object ReadObject(JsonReader reader, Type type, string fieldPrefix)
		{
			// An object-typed target gets a plain object, which has no members, so every value is skipped.
			if (type.IsAbstract)
				throw reader.Error("Cannot read an object as " + type);
			Object instance = Activator.CreateInstance(type, true);
			Dictionary<string, MemberInfo> members = new Dictionary<string, MemberInfo>(StringComparer.Ordinal);
			foreach (MemberInfo member in JsonSerializer.GetMembers(type, fieldPrefix, true))
				members[member.Name] = member;

			if (reader.Read() == JsonToken.EndObject)
				return instance;
			while (true)
			{
				if (reader.Token != JsonToken.String)
					throw reader.Error("Member name expected");
				string name = reader.Value;
				if (reader.Read() != JsonToken.PairSeparator)
					throw reader.Error("':' expected");
				reader.Read();

				MemberInfo member;
				if (!members.TryGetValue(name, out member))
					ReadValue(reader, typeof(Object), fieldPrefix);
				else if (member is FieldInfo)
					((FieldInfo)member).SetValue(instance, ReadValue(reader, ((FieldInfo)member).FieldType, fieldPrefix));
				else
					((PropertyInfo)member).SetValue(instance, ReadValue(reader, ((PropertyInfo)member).PropertyType, fieldPrefix), null);

				if (reader.Read() == JsonToken.EndObject)
					return instance;
				if (reader.Token != JsonToken.ElementSeparator)
					throw reader.Error("',' or '}' expected");
				reader.Read();
			}
		}
	}
}
