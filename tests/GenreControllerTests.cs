/*
 * Checks GenreCodeController's lookup of genre names by tuner source, first-level code and
 * second-level code, both full names and shortened OSD names. Each test starts from a controller
 * whose initializeGenreCode returned S_OK, so the default names exist. Added names must show only
 * for the sources that share their table, and names or codes out of range must be refused without
 * changing the defaults.
 */
using Ixtevik.GenreController;
using Xunit;

namespace Tests
{
	public class GenreControllerTests
	{
		private static GenreCodeController Initialized()
		{
			GenreCodeController genre = new GenreCodeController();
			// Asserting S_OK here stops a test at once if initialization fails, before any lookup.
			Assert.Equal(GenreCodeController.S_OK, genre.initializeGenreCode());
			return genre;
		}

		[Fact]
		public void DefaultNamesAfterInitialize()
		{
			GenreCodeController genre = Initialized();
			Assert.Equal("ドキュメンタリー／教養", genre.getProgramGenre1(TUNER_SOURCE.BS, 8));
			// The OSD name is a shortened form of the full name; the expected strings fix its
			// exact shape, dot marks included.
			Assert.Equal("ド･･教･･", genre.getOSDProgramGenre1(TUNER_SOURCE.BS, 8));
			Assert.Equal("特集・ドキュメント", genre.getProgramGenre2(TUNER_SOURCE.GROUND, 0, 2));
			Assert.Equal("特･･ド･･", genre.getOSDProgramGenre2(TUNER_SOURCE.GROUND, 0, 2));
		}

		[Fact]
		public void AddedNameIsStoredForOneSourceWithItsOsdName()
		{
			GenreCodeController genre = Initialized();
			// A name added for CS1 reads back for CS2 as well, so the two CS sources share one
			// table, while GROUND and BS stay empty.
			Assert.Equal(GenreCodeController.S_OK, genre.addProgramGenre1(TUNER_SOURCE.CS1, 12, "ショッピング"));
			Assert.Equal(GenreCodeController.S_OK, genre.addProgramGenre2(TUNER_SOURCE.GROUND, 12, 3, "通販"));

			Assert.Equal("ショッピング", genre.getProgramGenre1(TUNER_SOURCE.CS2, 12));
			// The OSD name of an added name is derived from it; a short second-level name below
			// comes back unchanged as its OSD name.
			Assert.Equal("ショッ･･", genre.getOSDProgramGenre1(TUNER_SOURCE.CS2, 12));
			// Unset codes below 16 read as an empty string, not null.
			Assert.Equal("", genre.getProgramGenre1(TUNER_SOURCE.GROUND, 12));
			Assert.Equal("", genre.getProgramGenre1(TUNER_SOURCE.BS, 12));

			Assert.Equal("通販", genre.getProgramGenre2(TUNER_SOURCE.GROUND, 12, 3));
			Assert.Equal("通販", genre.getOSDProgramGenre2(TUNER_SOURCE.GROUND, 12, 3));
			Assert.Equal("", genre.getProgramGenre2(TUNER_SOURCE.CS1, 12, 3));
		}

		[Fact]
		public void OversizedNameOrCodeIsRefused()
		{
			GenreCodeController genre = Initialized();
			string name21 = new string('あ', 21);
			// A 21-character name or a code of 16 is refused with S_FALSE, and the default names
			// in those slots stay as they were.
			Assert.Equal(GenreCodeController.S_FALSE, genre.addProgramGenre1(TUNER_SOURCE.BS, 1, name21));
			Assert.Equal(GenreCodeController.S_FALSE, genre.addProgramGenre1(TUNER_SOURCE.BS, 16, "映画"));
			Assert.Equal(GenreCodeController.S_FALSE, genre.addProgramGenre2(TUNER_SOURCE.BS, 1, 1, name21));
			Assert.Equal(GenreCodeController.S_FALSE, genre.addProgramGenre2(TUNER_SOURCE.BS, 1, 16, "映画"));
			Assert.Equal("スポーツ", genre.getProgramGenre1(TUNER_SOURCE.BS, 1));
			Assert.Equal("野球", genre.getProgramGenre2(TUNER_SOURCE.BS, 1, 1));

			// Codes of 16 lie outside the table and read as null at either level, unlike unset
			// slots, which read as empty.
			Assert.Null(genre.getProgramGenre1(TUNER_SOURCE.BS, 16));
			Assert.Null(genre.getOSDProgramGenre1(TUNER_SOURCE.BS, 16));
			Assert.Null(genre.getProgramGenre2(TUNER_SOURCE.BS, 16, 0));
			Assert.Null(genre.getOSDProgramGenre2(TUNER_SOURCE.BS, 0, 16));
		}
	}
}
