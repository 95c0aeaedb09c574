/*
 * Round-trips a Sample with fields, properties, a nested object, a list and an array holding null
 * and an empty string through CodeBetter.Json's string, stream and file overloads. With the "m_"
 * argument, the private field kept is carried and m_secret is left out; the short overloads carry
 * no private field. Malformed text, and an array aimed at a type that cannot be filled, must raise
 * FormatException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CodeBetter.Json;
using Xunit;

namespace Tests
{
	public class JsonTests
	{
		public class Inner
		{
			public string Name;
			public double Ratio { get; set; }
		}

		public class Sample
		{
			public int Id;
			public string Title { get; set; }
			public Inner Child;
			public List<int> Scores;
			public string[] Tags;
			/// <summary>
			/// Carried by the overloads given "m_"; m_secret, which starts with that prefix, is
			/// not.
			/// </summary>
			private float kept;
			private int m_secret;

			public void SetPrivate(float keptValue, int secret) { kept = keptValue; m_secret = secret; }
			public float GetKept() { return kept; }
			public int GetSecret() { return m_secret; }
		}

		private static Sample MakeSample()
		{
			// The title holds quote, backslash, tab, newline, a control character and a non-ASCII
			// letter, so every escape path is exercised.
			Sample s = new Sample
			{
				Id = -42,
				Title = "Quote \" slash \\ tab \t line \n bell \u0007 é",
				Child = new Inner { Name = "inner", Ratio = 0.1 + 0.2 },
				Scores = new List<int> { 3, 1, 4 },
				Tags = new[] { "a", null, "" }
			};
			s.SetPrivate(1.1f, 99);
			return s;
		}

		[Theory]
		[InlineData("text")]
		[InlineData("stream")]
		[InlineData("file")]
		public void RoundTripsThroughEachOverload(string via)
		{
			Sample input = MakeSample(), output;
			// Made for every variant and removed in the finally block, so no run leaves files
			// behind.
			string dir = Directory.CreateTempSubdirectory("jsontests").FullName;
			try
			{
				if (via == "text")
				{
					string json = Converter.Serialize(input, "m_");
					Assert.Contains("\"kept\":", json);
					Assert.DoesNotContain("m_secret", json);
					output = Converter.Deserialize<Sample>(json, "m_");
				}
				else if (via == "stream")
				{
					MemoryStream stream = new MemoryStream();
					Converter.Serialize(stream, input, "m_");
					// Rewinds the stream, which the write left at its end.
					stream.Position = 0;
					output = Converter.Deserialize<Sample>(stream, "m_");
				}
				else
				{
					string file = Path.Combine(dir, "sample.json");
					Converter.Serialize(file, input, "m_");
					output = Converter.DeserializeFromFile<Sample>(file, "m_");
					// Both the writer and the reader have released the file.
					using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
				}
			}
			finally
			{
				Directory.Delete(dir, true);
			}

			Assert.Equal(input.Id, output.Id);
			Assert.Equal(input.Title, output.Title);
			Assert.Equal(input.Child.Name, output.Child.Name);
			Assert.Equal(input.Child.Ratio, output.Child.Ratio);
			Assert.Equal(input.Scores, output.Scores);
			Assert.Equal(input.Tags, output.Tags);
			Assert.Equal(input.GetKept(), output.GetKept());
			// m_secret comes back as the default 0, not 99.
			Assert.Equal(0, output.GetSecret());
		}

		[Fact]
		public void ShortOverloadsSkipEveryPrivateField()
		{
			Sample output = Converter.Deserialize<Sample>(Converter.Serialize(MakeSample()));
			Assert.Equal(-42, output.Id);
			// kept comes back as 0f here, against 1.1f through the "m_" overloads.
			Assert.Equal(0f, output.GetKept());
			Assert.Equal(0, output.GetSecret());
		}

		/// <summary>
		/// Empty input, an unclosed object, a missing colon, trailing commas, a missing comma, an
		/// unterminated string, a bad escape, a cut-off literal, a leading zero and trailing text.
		/// </summary>
		[Theory]
		[InlineData("")]
		[InlineData("{\"Id\": 1")]
		[InlineData("{\"Id\" 1}")]
		[InlineData("{\"Id\": 1,}")]
		[InlineData("[1, 2,]")]
		[InlineData("[1 2]")]
		[InlineData("\"abc")]
		[InlineData("\"bad \\x escape\"")]
		[InlineData("tru")]
		[InlineData("01")]
		[InlineData("{} x")]
		public void MalformedJsonThrows(string json)
		{
			Assert.Throws<FormatException>(() => Converter.Deserialize<object>(json));
		}

		[Fact]
		public void AnArrayIntoAListTypeThatCannotBeFilledThrows()
		{
			// CollectionBase is abstract, so the array has nowhere to go.
			Assert.Throws<FormatException>(() => Converter.Deserialize<System.Collections.CollectionBase>("[1]"));
		}
	}
}
