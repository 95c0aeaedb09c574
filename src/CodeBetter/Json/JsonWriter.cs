using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace CodeBetter.Json
{
	/// <summary>
	/// Writes JSON text: objects, arrays, strings, numbers (invariant culture), true, false and null.
	/// Element and pair separators are inserted automatically.
	/// </summary>
	/// <remarks>
	/// A writer made on a <see cref="Stream"/> or a <see cref="TextWriter"/> flushes it on
	/// <see cref="Dispose"/> but leaves it open; a writer made on a file path creates the file
	/// and closes it on <see cref="Dispose"/>.
	/// </remarks>
	public class JsonWriter : IDisposable
	{
		private static readonly Encoding Utf8NoBom = new UTF8Encoding(false);

		private readonly TextWriter _writer;
		private readonly bool _ownsWriter;
		private bool _needSeparator;
		private bool _disposed;

		/// <summary>Writes UTF-8 text to <paramref name="output"/>, which stays open after Dispose.</summary>
		public JsonWriter(Stream output)
			: this(new StreamWriter(output, Utf8NoBom, 1024, true), true)
		{
		}

		/// <summary>Creates (or overwrites) the file and writes UTF-8 text to it; Dispose closes it.</summary>
		public JsonWriter(string filePath)
			: this(new StreamWriter(filePath, false, Utf8NoBom), true)
		{
		}

		/// <summary>Writes to <paramref name="output"/>, which stays open after Dispose.</summary>
		public JsonWriter(TextWriter output)
			: this(output, false)
		{
		}

		private JsonWriter(TextWriter writer, bool ownsWriter)
		{
			_writer = writer;
			_ownsWriter = ownsWriter;
		}

		public void WriteStartObject()
		{
			BeginValue();
			_writer.Write(JsonTokens.StartObjectLiteralCharacter);
			_needSeparator = false;
		}

		public void WriteEndObject()
		{
			_writer.Write(JsonTokens.EndObjectLiteralCharacter);
			_needSeparator = true;
		}

		public void WriteStartArray()
		{
			BeginValue();
			_writer.Write(JsonTokens.StartArrayCharacter);
			_needSeparator = false;
		}

		public void WriteEndArray()
		{
			_writer.Write(JsonTokens.EndArrayCharacter);
			_needSeparator = true;
		}

		/// <summary>Writes the name of an object member and the pair separator; its value follows.</summary>
		public void WriteName(string name)
		{
			BeginValue();
			WriteQuoted(name);
			_writer.Write(JsonTokens.PairSeparator);
			_needSeparator = false;
		}

		public void WriteString(string value)
		{
			if (value == null)
			{
				WriteNull();
				return;
			}
			BeginValue();
			WriteQuoted(value);
			_needSeparator = true;
		}

		public void WriteNumber(long value)
		{
			WriteRaw(value.ToString(CultureInfo.InvariantCulture));
		}

		public void WriteNumber(ulong value)
		{
			WriteRaw(value.ToString(CultureInfo.InvariantCulture));
		}

		public void WriteNumber(decimal value)
		{
			WriteRaw(value.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>Writes a round-trippable number.</summary>
		public void WriteNumber(double value)
		{
			WriteRaw(value.ToString("R", CultureInfo.InvariantCulture));
		}

		/// <summary>Writes a round-trippable number.</summary>
		public void WriteNumber(float value)
		{
			WriteRaw(value.ToString("G9", CultureInfo.InvariantCulture));
		}

		public void WriteBoolean(bool value)
		{
			WriteRaw(value ? "true" : "false");
		}

		public void WriteNull()
		{
			WriteRaw("null");
		}

		/// <summary>Passes all buffered text on to the underlying writer or stream.</summary>
		public void Flush()
		{
			_writer.Flush();
		}

		public void Dispose()
		{
			if (_disposed)
				return;
			_disposed = true;
			if (_ownsWriter)
				_writer.Dispose();
			else
				_writer.Flush();
		}

		private void BeginValue()
		{
			if (_needSeparator)
				_writer.Write(JsonTokens.ElementSeparator);
		}

		private void WriteRaw(string text)
		{
			BeginValue();
			_writer.Write(text);
			_needSeparator = true;
		}

		private void WriteQuoted(string value)
		{
			_writer.Write(JsonTokens.StringDelimiter);
			foreach (char c in value)
			{
				switch (c)
				{
					case '"': _writer.Write("\\\""); break;
					case '\\': _writer.Write("\\\\"); break;
					case '\b': _writer.Write("\\b"); break;
					case '\f': _writer.Write("\\f"); break;
					case '\n': _writer.Write("\\n"); break;
					case '\r': _writer.Write("\\r"); break;
					case '\t': _writer.Write("\\t"); break;
					default:
						if (c < ' ')
							_writer.Write("\\u" + ((int)c).ToString("x4", CultureInfo.InvariantCulture));
						else
							_writer.Write(c);
						break;
				}
			}
			_writer.Write(JsonTokens.StringDelimiter);
		}
	}
}
