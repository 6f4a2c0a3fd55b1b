/*
 * Runs one library chosen by the first argument on the other arguments and prints what it returns,
 * exiting 0 after a check and 1 after printing usage when the argument is missing or unknown.
 */
using System;
using CPRMScrClassLib;
using Ixtevik.GenreController;
using Ixtevik.RecordListController;
using Ixtevik.SC2K;
using Ixtevik.StringSearchModule;

namespace Example
{
	/// <summary>
	/// Example.exe LIBRARY INPUT... : runs one library on the input and prints the result.
	/// </summary>
	class Program
	{
		static int Main(string[] args)
		{
			// An empty argument list switches on the empty string, which matches no case, so
			// control reaches the usage line.
			switch (args.Length > 0 ? args[0] : "")
			{
				case "genre":
					GenreCodeController genre = new GenreCodeController();
					// The controller is initialized before any lookup, as the tests do before
					// reading default names.
					genre.initializeGenreCode();
					byte l1 = byte.Parse(args[1]), l2 = byte.Parse(args[2]);
					// One row per tuner source lets the same two codes be compared across sources;
					// L1 and L2 parse as bytes, so values above 255 throw.
					foreach (TUNER_SOURCE source in Enum.GetValues(typeof(TUNER_SOURCE)))
					{
						Console.WriteLine("{0}\t{1}\t{2}\t{3}\t{4}", source,
							genre.getProgramGenre1(source, l1), genre.getProgramGenre2(source, l1, l2),
							genre.getOSDProgramGenre1(source, l1), genre.getOSDProgramGenre2(source, l1, l2));
					}
					return 0;
				case "records":
					StClass1 records = new StClass1();
					// Sort 0 asks for oldest first; a null result, given when the folder has no
					// RecordList.txt, becomes an empty array so nothing prints.
					foreach (RecordInfoList record in records.GetRecordInfoList(new string[] { args[1] }, 0) ?? new RecordInfoList[0])
					{
						Console.WriteLine("{0}\t{1}", record.FileName, records.GetTotalSeconds(record.FileName));
					}
					return 0;
				case "sc2k":
					// Encodes and then decodes the same text, so a working round trip prints the
					// original text on the second line.
					string encoded = SC2000.EncodeWithBiosKey(args[1], StringType.Unicode);
					Console.WriteLine(encoded);
					Console.WriteLine(SC2000.DecodeWithBiosKey(encoded, StringType.Unicode));
					return 0;
				case "search":
					Console.WriteLine(new StringSearchManager(args[1]).Search(args[2]));
					return 0;
			}
			Console.Error.WriteLine("usage: Example.exe genre L1 L2 | records PARTITION | sc2k TEXT | search \"FREE WORDS\" \"TEXT\"");
			return 1;
		}
	}
}
