// Stand-in for the recorder's playback engine (a DirectShow graph over the recording device's
// descrambler), which these machines lack. It reads the record list of a partition folder and
// keeps the playback state and PIDs that CPRMScrClassLib hands it; nothing is played.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using Ixtevik.DShow;

namespace Ixtevik.RecordListController
{
	/// <summary>
	/// One line of a partition's RecordList.txt.
	/// </summary>
	public class RecordInfoList
	{
		public string FileName;
		public DateTime Starttime;
		public DateTime Endtime;
		public int RecMode;
		public string EventName;
	}

	public class RecordListController
	{
		private class Graph : IGraphBuilder, IPin
		{
		}

		private const string ListName = "RecordList.txt";
		private const string TimeFormat = "yyyy-MM-dd HH:mm:ss";
		private const int ShareMemSize = 256;

		private RecordInfoList playing;
		private long position;
		private ushort[] pesPids = new ushort[0], dsmccPids = new ushort[0];
		private IntPtr playout, digestData, randomData;

		/// <summary>
		/// The recordings of every partition folder given, by start time: oldest first for sort 0,
		/// newest first otherwise; null when no partition has a list.
		/// </summary>
		public RecordInfoList[] GetRecordInfoList(string[] partition, int sort)
		{
			List<RecordInfoList> records = null;
			foreach (string folder in partition)
			{
				string list = Path.Combine(folder, ListName);
				if (!File.Exists(list))
					continue;
				if (records == null)
					records = new List<RecordInfoList>();
				foreach (string line in File.ReadAllLines(list))
				{
					string[] f = line.Split('\t');
					if (f.Length < 5)
						continue;
					RecordInfoList record = new RecordInfoList();
					record.FileName = Path.Combine(folder, f[0]);
					record.Starttime = DateTime.ParseExact(f[1], TimeFormat, CultureInfo.InvariantCulture);
					record.Endtime = DateTime.ParseExact(f[2], TimeFormat, CultureInfo.InvariantCulture);
					record.RecMode = int.Parse(f[3]);
					record.EventName = f[4];
					records.Add(record);
				}
			}
			if (records == null)
				return null;
			records.Sort((a, b) => sort == 0 ? a.Starttime.CompareTo(b.Starttime) : b.Starttime.CompareTo(a.Starttime));
			return records.ToArray();
		}

		public RecordInfoList GetRecordInfo(string fileName)
		{
			RecordInfoList[] records = GetRecordInfoList(new string[] { Path.GetDirectoryName(fileName) }, 0);
			if (records == null)
				return null;
			return Array.Find(records, r => String.Compare(r.FileName, fileName, true) == 0);
		}

		public int GetRecMode(string fileName)
		{
			RecordInfoList record = GetRecordInfo(fileName);
			return record == null ? -1 : record.RecMode;
		}

		/// <summary>
		/// The event name as unmanaged UTF-16 text; length is its size in bytes.
		/// </summary>
		public IntPtr GetEventName(string fileName, out int length)
		{
			RecordInfoList record = GetRecordInfo(fileName);
			length = record == null ? 0 : record.EventName.Length * 2;
			return record == null ? IntPtr.Zero : Marshal.StringToHGlobalUni(record.EventName);
		}

		public int PrepareFilePlay(string fileName, out IGraphBuilder graphBuilder, out IPin outputPin)
		{
			Dispose(null, null);
			playing = GetRecordInfo(fileName);
			Graph graph = playing == null ? null : new Graph();
			graphBuilder = graph;
			outputPin = graph;
			return playing == null ? 1 : 0;
		}

		public int PrepareFilePlayForDubbing(string fileName, out IGraphBuilder graphBuilder, out IPin outputPin)
		{
			return PrepareFilePlay(fileName, out graphBuilder, out outputPin);
		}

		public void Dispose(IPin outputPin, object[] addedFilters)
		{
			playing = null;
			position = 0;
			pesPids = dsmccPids = new ushort[0];
		}

		/// <summary>
		/// The prepared recording's length in 100 ns units.
		/// </summary>
		public long GetDuration()
		{
			return playing == null ? 0 : (playing.Endtime - playing.Starttime).Ticks;
		}

		public int SetFilePosition(long pos)
		{
			if (playing == null || pos < 0 || pos > GetDuration())
				return 1;
			position = pos;
			return 0;
		}

		public long GetFilePosition()
		{
			return position;
		}

		public int SetPesPID(ushort[] pid, byte[] streamType)
		{
			if (playing == null)
				return 1;
			pesPids = pid;
			return 0;
		}

		public int SetDsmccPID(ushort[] pid)
		{
			if (playing == null)
				return 1;
			dsmccPids = pid;
			return 0;
		}

		public int AddPsiSiPID(ushort[] pid, uint[] pidType)
		{
			return playing == null ? 1 : 0;
		}

		public int RemovePsiSiPID(ushort[] pid)
		{
			return playing == null ? 1 : 0;
		}

		public int SetPMTPID(ushort pid)
		{
			return playing == null ? 1 : 0;
		}

		public int SetPCRPID(ushort pid)
		{
			return playing == null ? 1 : 0;
		}

		/// <summary>
		/// The PES and DSMCC PIDs set, in that order, each with its key slot 0, 1, 2 ...
		/// </summary>
		public int GetKeySlotList(out ushort[] pid, out byte[] slot)
		{
			pid = new ushort[pesPids.Length + dsmccPids.Length];
			pesPids.CopyTo(pid, 0);
			dsmccPids.CopyTo(pid, pesPids.Length);
			slot = new byte[pid.Length];
			for (int i = 0; i < slot.Length; i++)
				slot[i] = (byte)i;
			return 0;
		}

		public int GetShareMemAddr(out IntPtr pPlayout, out IntPtr pDigestData, out IntPtr pRandomData)
		{
			if (playout == IntPtr.Zero)
			{
				playout = Marshal.AllocHGlobal(ShareMemSize);
				digestData = Marshal.AllocHGlobal(ShareMemSize);
				randomData = Marshal.AllocHGlobal(ShareMemSize);
			}
			pPlayout = playout;
			pDigestData = digestData;
			pRandomData = randomData;
			return 0;
		}
	}
}
