/*
 * Checks StClass1 against RecordList.txt files written into partition folders under a fresh
 * temporary current directory, made by the constructor and deleted by Dispose. Each list line
 * holds tab-separated file name, start, end, recording mode and event name. The tests cover
 * listing and sorting, length in seconds, lookup ignoring case, prepared playback with seeking and
 * key slots, and the recording mode and event name as unmanaged text.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using CPRMScrClassLib;
using Ixtevik.DShow;
using Ixtevik.RecordListController;
using Xunit;

// Tests change the current directory and the registry, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public class StClass1Tests : IDisposable
	{
		/// <summary>
		/// Saved before the constructor moves into the temp folder, so Dispose can return here.
		/// </summary>
		private readonly string oldDirectory = Environment.CurrentDirectory;
		private readonly StClass1 records = new StClass1();

		public StClass1Tests()
		{
			// Relative partition names such as C and D resolve under this folder.
			Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
		}

		public void Dispose()
		{
			// Dispose moves back to the saved directory first, then deletes the temp folder with
			// all it holds.
			string folder = Environment.CurrentDirectory;
			Environment.CurrentDirectory = oldDirectory;
			Directory.Delete(folder, true);
		}

		private static void WriteList(string partition, params string[] lines)
		{
			Directory.CreateDirectory(partition);
			File.WriteAllLines(Path.Combine(partition, "RecordList.txt"), lines);
		}

		/// <summary>
		/// Start and end lie 30 minutes 15 seconds apart, so its length is 30 × 60 + 15 = 1815
		/// seconds; recording mode is 2.
		/// </summary>
		private static readonly string News = "news.ts\t2026-12-01 20:00:00\t2026-12-01 20:30:15\t2\tニュース";

		[Fact]
		public void ListsRecordingsByStartTimeAndGivesTheirLength()
		{
			WriteList("C", "drama.ts\t2026-12-02 21:00:00\t2026-12-02 21:54:00\t1\tドラマ", News);
			WriteList("D", "movie.ts\t2026-11-30 19:00:00\t2026-11-30 21:00:00\t1\t映画");

			// Sort 0 merges both partitions oldest first by start time; each file name comes back
			// joined to its partition folder.
			RecordInfoList[] list = records.GetRecordInfoList(new string[] { "C", "D" }, 0);
			Assert.Equal(new string[] { Path.Combine("D", "movie.ts"), Path.Combine("C", "news.ts"), Path.Combine("C", "drama.ts") },
				Array.ConvertAll(list, r => r.FileName));
			list = records.GetRecordInfoList(new string[] { "C" }, 1);
			Assert.Equal(Path.Combine("C", "drama.ts"), list[0].FileName);
			// A partition without RecordList.txt gives null, not an empty array.
			Assert.Null(records.GetRecordInfoList(new string[] { "E" }, 0));

			Assert.Equal(1815, records.GetTotalSeconds(Path.Combine("C", "news.ts")));
			// A file not in the list has 0 total seconds.
			Assert.Equal(0, records.GetTotalSeconds(Path.Combine("C", "none.ts")));
		}

		[Fact]
		public void TotalSecondsTestFindsTheNameIgnoringCase()
		{
			WriteList("C", News);
			string requestedFileName = "", firstFileName = "";
			// A lowercase folder and uppercase name still find the entry; requestedFileName
			// returns the name asked for, firstFileName the name as listed.
			Assert.Equal(1815, records.GetTotalSecondsTest(ref requestedFileName, ref firstFileName, Path.Combine("c", "NEWS.TS")));
			Assert.Equal(Path.Combine("c", "NEWS.TS"), requestedFileName);
			Assert.Equal(Path.Combine("C", "news.ts"), firstFileName);

			// An emptied list makes the same lookup give 0.
			WriteList("C");
			Assert.Equal(0, records.GetTotalSecondsTest(ref requestedFileName, ref firstFileName, Path.Combine("C", "news.ts")));
		}

		[Fact]
		public void PreparedPlaybackSeeksAndGivesKeySlots()
		{
			WriteList("C", News);
			IGraphBuilder graph = null;
			IPin pin = null;
			// Preparing an unlisted file returns non-zero and leaves graph null; PID calls also
			// fail while nothing is prepared.
			Assert.NotEqual(0, records.PrePareFilePlay(Path.Combine("C", "none.ts"), ref graph, ref pin));
			Assert.Null(graph);
			Assert.NotEqual(0, records.SetPesPID(new ushort[] { 0x111 }, new byte[] { 2 }));

			Assert.Equal(0, records.PrePareFilePlay(Path.Combine("C", "news.ts"), ref graph, ref pin));
			Assert.NotNull(pin);
			long duration = records.GetDuration();
			// Duration is in 100 ns ticks: 1815 s × 10,000,000 = 18,150,000,000.
			Assert.Equal(1815 * TimeSpan.TicksPerSecond, duration);
			Assert.Equal(0, records.SetFilePosition(duration / 2));
			// A position past the duration is refused and leaves the earlier position in place.
			Assert.NotEqual(0, records.SetFilePosition(duration + 1));
			Assert.Equal(duration / 2, records.GetFilePosition());

			Assert.Equal(0, records.SetDsmccPID(new ushort[] { 0x140 }));
			Assert.Equal(0, records.SetPesPID(new ushort[] { 0x111, 0x112 }, new byte[] { 2, 15 }));
			ushort[] pids;
			byte[] slots;
			Assert.Equal(0, records.GetKeySlotList(out pids, out slots));
			// Key slots list PES PIDs before DSMCC PIDs, though DSMCC was set first, numbered from
			// 0.
			Assert.Equal(new ushort[] { 0x111, 0x112, 0x140 }, pids);
			Assert.Equal(new byte[] { 0, 1, 2 }, slots);

			// Dispose ends the prepared playback, so duration reads 0 and seeking fails again.
			records.Dispose(pin, new object[0]);
			Assert.Equal(0, records.GetDuration());
			Assert.NotEqual(0, records.SetFilePosition(0));
		}

		[Fact]
		public void RecModeAndEventName()
		{
			WriteList("C", News);
			Assert.Equal(2, records.GetRecMode(Path.Combine("C", "news.ts")));
			int length = 0;
			IntPtr name = records.GetEventName(Path.Combine("C", "news.ts"), ref length);
			// length counts bytes of UTF-16 text, so halving it gives the character count.
			Assert.Equal("ニュース", Marshal.PtrToStringUni(name, length / 2));

			Assert.Equal(-1, records.GetRecMode(Path.Combine("C", "none.ts")));
			// For an unlisted file the pointer is zero and length is reset to 0.
			Assert.Equal(IntPtr.Zero, records.GetEventName(Path.Combine("C", "none.ts"), ref length));
			Assert.Equal(0, length);
		}
	}
}
