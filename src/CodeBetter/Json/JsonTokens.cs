/*
 * Defines the single-character delimiters of JSON syntax as named constants: object and array
 * brackets, string quote, and separators.
 */
namespace CodeBetter.Json
{
	public abstract class JsonTokens
	{
		public const char StartObjectLiteralCharacter = '{';
		public const char EndObjectLiteralCharacter = '}';
		public const char StartArrayCharacter = '[';
		public const char EndArrayCharacter = ']';
		public const char StringDelimiter = '"';
		public const char ElementSeparator = ',';
		public const char PairSeparator = ':';
	}
}
