/*
 * Checks that StringSearchManager matches only when every word of its query occurs in the text,
 * ignoring case and full or half width, and that an empty, null or separator-only query, or an
 * empty text, matches nothing.
 */
using Ixtevik.StringSearchModule;
using Xunit;

namespace Tests
{
	public class StringSearchManagerTests
	{
		[Fact]
		public void EveryWordMustOccurIgnoringCaseAndWidth()
		{
			Assert.True(new StringSearchManager("ＴＯＫＹＯ").Search("tokyo"));
			Assert.True(new StringSearchManager("天気、Tokyo").Search("TOKYOの天気予報"));
			Assert.False(new StringSearchManager("天気 osaka").Search("TOKYOの天気予報"));
		}

		[Fact]
		public void EmptyInputMatchesNothing()
		{
			Assert.False(new StringSearchManager("").Search("tokyo"));
			Assert.False(new StringSearchManager(null).Search("tokyo"));
			Assert.False(new StringSearchManager("、 ").Search("tokyo"));
			Assert.False(new StringSearchManager("tokyo").Search(""));
		}
	}
}
