/*
 * Declares the contract for listing recordings, building a DirectShow playback graph for a
 * recorded file, and steering that playback by PID, seek position and duration. A caller prepares
 * playback to get a graph builder and output pin, then hands that pin and any filters it added
 * back to Dispose.
 */
using System;
using Ixtevik.RecordListController;

using Ixtevik.DShow;


namespace CPRMScrClassLib
{
	public interface IRecordListController
	{
		Ixtevik.RecordListController.RecordInfoList[] GetRecordInfoList(string[] partition,int sort);

		/// <summary>
		/// The shown implementation overwrites both ref arguments, so their incoming values are
		/// ignored.
		/// </summary>
		int PrePareFilePlay(string fileName,ref IGraphBuilder graphBuilder,ref IPin outputPin);
		void Dispose(IPin outputPin,object[] addedFilters);
		int GetShareMemAddr(ref IntPtr pPlayout, ref IntPtr  pDigestData, ref IntPtr pRandomData);
		int GetKeySlotList(out ushort[] pid, out byte[] slot);
		int SetPesPID(ushort[] pid,byte[] streamType);
		int SetDsmccPID(ushort[] pid);
		int AddPsiSiPID(ushort[] pid, UInt32[] pidType);
		int RemovePsiSiPID(ushort[] pid);
		int SetPMTPID(ushort pid);
		int SetPCRPID(ushort pid);
		System.Int64 GetDuration();
		System.Int64 GetFilePosition();
		int SetFilePosition(System.Int64 pos);
		/// <summary>
		/// requestedFileName and firstFileName are written only when the record list could be read.
		/// </summary>
		double GetTotalSecondsTest(ref string requestedFileName,ref string firstFileName , string filename);
		double GetTotalSeconds(string filename);
		UInt16[] Test();
		int PrepareFilePlayForDubbing(string fileName,ref IGraphBuilder graphBuilder,ref IPin outputPin);
		int GetRecMode(string fileName);
		IntPtr GetEventName(string fileName, ref int length);

	}
}
