using System;
using System.IO;
using System.Text;

namespace CodeBetter.Json
{
	/// <summary>
	/// The kinds of token a <see cref="JsonReader"/> reads.
	/// </summary>
	public enum JsonToken
	{
		None,
		StartObject,
		EndObject,
		StartArray,
		EndArray,
		ElementSeparator,
		PairSeparator,
		String,
		Number,
		True,
		False,
		Null,
		EndOfInput
	}

	/// <summary>
	/// Splits JSON text into tokens. Malformed text throws a <see cref="FormatException"/> that
	/// gives the line and column. The reader owns its input: Dispose closes the stream or
	/// text reader it was made on.
	/// </summary>
	public class JsonReader : IDisposable
	{
		private readonly TextReader _reader;
		private int _line = 1;
		private int _column;

		/// <summary>Reads UTF-8 (or BOM-marked) text from <paramref name="input"/>, which Dispose closes.</summary>
		public JsonReader(Stream input)
			: this(new StreamReader(input, Encoding.UTF8, true))
		{
		}

		/// <summary>Reads text from <paramref name="input"/>, which Dispose closes.</summary>
		public JsonReader(TextReader input)
		{
			_reader = input;
		}

		/// <summary>The current token.</summary>
		public JsonToken Token { get; private set; }

		/// <summary>The unescaped text of a <see cref="JsonToken.String"/> or the literal text of a
		/// <see cref="JsonToken.Number"/>; otherwise null.</summary>
		public string Value { get; private set; }

		/// <summary>Advances to the next token and returns it; <see cref="JsonToken.EndOfInput"/> at the end.</summary>
		public JsonToken Read()
		{
			while (IsWhitespace(_reader.Peek()))
				Next();
			Value = null;
			int c = Next();
			switch (c)
			{
				case -1: Token = JsonToken.EndOfInput; break;
				case JsonTokens.StartObjectLiteralCharacter: Token = JsonToken.StartObject; break;
				case JsonTokens.EndObjectLiteralCharacter: Token = JsonToken.EndObject; break;
				case JsonTokens.StartArrayCharacter: Token = JsonToken.StartArray; break;
				case JsonTokens.EndArrayCharacter: Token = JsonToken.EndArray; break;
				case JsonTokens.ElementSeparator: Token = JsonToken.ElementSeparator; break;
				case JsonTokens.PairSeparator: Token = JsonToken.PairSeparator; break;
				case JsonTokens.StringDelimiter:
					Value = ReadString();
					Token = JsonToken.String;
					break;
				default:
					if (c == '-' || IsDigit(c))
					{
						Value = ReadNumber(c);
						Token = JsonToken.Number;
					}
					else if (Char.IsLetter((char)c))
						Token = ReadLiteral(c);
					else
						throw Error("Unexpected character '" + (char)c + "'");
					break;
			}
			return Token;
		}

		public void Dispose()
		{
			_reader.Dispose();
		}

		/// <summary>Makes an exception for malformed text at the current position.</summary>
		internal FormatException Error(string message)
		{
			return new FormatException("Invalid JSON: " + message + " at line " + _line + ", column " + _column + ".");
		}

		private int Next()
		{
			int c = _reader.Read();
			if (c == '\n')
			{
				_line++;
				_column = 0;
			}
			else if (c != -1)
				_column++;
			return c;
		}

		private string ReadString()
		{
			StringBuilder sb = new StringBuilder();
			while (true)
			{
				int c = Next();
				if (c == -1)
					throw Error("Unterminated string");
				if (c == JsonTokens.StringDelimiter)
					return sb.ToString();
				if (c < ' ')
					throw Error("Unescaped control character in string");
				if (c != '\\')
				{
					sb.Append((char)c);
					continue;
				}
				c = Next();
				switch (c)
				{
					case '"': case '\\': case '/': sb.Append((char)c); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'u':
						int code = 0;
						for (int i = 0; i < 4; i++)
						{
							int h = Next();
							int digit = IsDigit(h) ? h - '0' : (h >= 'a' && h <= 'f') ? h - 'a' + 10 : (h >= 'A' && h <= 'F') ? h - 'A' + 10 : -1;
							if (digit < 0)
								throw Error("Invalid \\u escape in string");
							code = code * 16 + digit;
						}
						sb.Append((char)code);
						break;
					default:
						throw Error(c == -1 ? "Unterminated string" : "Invalid escape '\\" + (char)c + "' in string");
				}
			}
		}

		private string ReadNumber(int first)
		{
			StringBuilder sb = new StringBuilder();
			int c = first;
			if (c == '-')
			{
				sb.Append('-');
				c = Next();
				if (!IsDigit(c))
					throw Error("Digit expected after '-'");
			}
			sb.Append((char)c);
			if (c == '0')
			{
				if (IsDigit(_reader.Peek()))
					throw Error("Leading zero in number");
			}
			else
			{
				while (IsDigit(_reader.Peek()))
					sb.Append((char)Next());
			}
			if (_reader.Peek() == '.')
			{
				sb.Append((char)Next());
				ReadDigits(sb);
			}
			if (_reader.Peek() == 'e' || _reader.Peek() == 'E')
			{
				sb.Append((char)Next());
				if (_reader.Peek() == '+' || _reader.Peek() == '-')
					sb.Append((char)Next());
				ReadDigits(sb);
			}
			return sb.ToString();
		}

		private void ReadDigits(StringBuilder sb)
		{
			if (!IsDigit(_reader.Peek()))
				throw Error("Digit expected in number");
			while (IsDigit(_reader.Peek()))
				sb.Append((char)Next());
		}

		private JsonToken ReadLiteral(int first)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append((char)first);
			while (_reader.Peek() != -1 && Char.IsLetterOrDigit((char)_reader.Peek()))
				sb.Append((char)Next());
			switch (sb.ToString())
			{
				case "true": return JsonToken.True;
				case "false": return JsonToken.False;
				case "null": return JsonToken.Null;
				default: throw Error("Unknown literal '" + sb + "'");
			}
		}

		private static bool IsDigit(int c)
		{
			return c >= '0' && c <= '9';
		}

		private static bool IsWhitespace(int c)
		{
			return c == ' ' || c == '\t' || c == '\n' || c == '\r';
		}
	}
}
