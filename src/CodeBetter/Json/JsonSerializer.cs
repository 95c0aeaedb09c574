using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace CodeBetter.Json
{
	/// <summary>
	/// Writes object graphs as JSON through a <see cref="JsonWriter"/>.
	/// </summary>
	public static class JsonSerializer
	{
		/// <summary>
		/// Writes <paramref name="instance"/> as JSON and flushes the writer. Strings, chars, booleans,
		/// numbers and enums (as numbers) are written as values; enumerables as arrays; other objects
		/// as objects of their public fields, public readable properties and private fields whose
		/// name does not start with <paramref name="fieldPrefix"/> (an empty prefix leaves out every
		/// private field).
		/// </summary>
		public static void Serialize(JsonWriter writer, Object instance, string fieldPrefix)
		{
			Write(writer, instance, fieldPrefix ?? String.Empty);
			writer.Flush();
		}

		private static void Write(JsonWriter writer, Object value, string fieldPrefix)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}

			// Enums report the type code of their underlying type, so they are written as numbers.
			switch (Convert.GetTypeCode(value))
			{
				case TypeCode.String:
				case TypeCode.Char:
					writer.WriteString(value.ToString());
					return;
				case TypeCode.Boolean:
					writer.WriteBoolean((bool)value);
					return;
				case TypeCode.SByte:
				case TypeCode.Int16:
				case TypeCode.Int32:
				case TypeCode.Int64:
				case TypeCode.Byte:
				case TypeCode.UInt16:
				case TypeCode.UInt32:
					writer.WriteNumber(Convert.ToInt64(value, CultureInfo.InvariantCulture));
					return;
				case TypeCode.UInt64:
					writer.WriteNumber(Convert.ToUInt64(value, CultureInfo.InvariantCulture));
					return;
				case TypeCode.Single:
					writer.WriteNumber((float)value);
					return;
				case TypeCode.Double:
					writer.WriteNumber((double)value);
					return;
				case TypeCode.Decimal:
					writer.WriteNumber((decimal)value);
					return;
			}

			if (value is IEnumerable)
			{
				writer.WriteStartArray();
				foreach (Object item in (IEnumerable)value)
					Write(writer, item, fieldPrefix);
				writer.WriteEndArray();
			}
			else
			{
				writer.WriteStartObject();
				foreach (MemberInfo member in GetMembers(value.GetType(), fieldPrefix, false))
				{
					writer.WriteName(member.Name);
					FieldInfo field = member as FieldInfo;
					Object memberValue = field != null ? field.GetValue(value) : ((PropertyInfo)member).GetValue(value, null);
					Write(writer, memberValue, fieldPrefix);
				}
				writer.WriteEndObject();
			}
		}

		/// <summary>
		/// Lists the members that map to JSON names: public instance fields, public non-indexed
		/// properties with a public getter (or setter when <paramref name="settable"/>), then
		/// non-public instance fields of the type and its bases whose name does not start with
		/// <paramref name="fieldPrefix"/>, compiler-generated fields excluded. The first member
		/// of a name wins.
		/// </summary>
		internal static List<MemberInfo> GetMembers(Type type, string fieldPrefix, bool settable)
		{
			List<MemberInfo> members = new List<MemberInfo>();
			HashSet<string> names = new HashSet<string>(StringComparer.Ordinal);
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (names.Add(field.Name))
					members.Add(field);
			}
			foreach (PropertyInfo property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				MethodInfo accessor = settable ? property.GetSetMethod() : property.GetGetMethod();
				if (accessor != null && property.GetIndexParameters().Length == 0 && names.Add(property.Name))
					members.Add(property);
			}
			for (Type t = type; t != null; t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.Name.IndexOf('<') < 0 && !field.Name.StartsWith(fieldPrefix, StringComparison.Ordinal) && names.Add(field.Name))
						members.Add(field);
				}
			}
			return members;
		}
	}
}
