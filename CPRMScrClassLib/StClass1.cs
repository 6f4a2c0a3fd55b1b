using System;
using Ixtevik.RecordListController;

using Ixtevik.DShow;

using System.IO;

namespace CPRMScrClassLib
{
	/// <summary>
	/// Forwards every call to the single RecordListController it owns. Where that controller takes
	/// out parameters, the ref parameters here carry its results back, and whatever the caller
	/// passed in is overwritten.
	/// </summary>
	public class StClass1: IRecordListController
	{
		private RecordListController listControl = new RecordListController();

		private string strFileName;

		private StreamWriter sw;

		public StClass1()
		{
		}

		#region RecordListController function

		/**
		 * GetRecordInfoList()
		 * Returns the RecordInfoList by Thread Listener.
		 * @return Ixtevik.RecordListController.RecordInfoList/ 
		 */		
		public Ixtevik.RecordListController.RecordInfoList[] GetRecordInfoList(string[] partition,int sort)
		{
			return listControl.GetRecordInfoList(partition,sort);
		}

		/**
		 * PrePareFilePlay()
		 * 
		 * ファイルの再生コントロールを構築する
		 */		
		public int PrePareFilePlay(string fileName,ref IGraphBuilder graphBuilder,ref IPin outputPin)
		{
			// Keeps only the file most recently given to this method. PrepareFilePlayForDubbing
			// does not update it.
			strFileName = fileName;
			return listControl.PrepareFilePlay(fileName,out graphBuilder, out outputPin);
		}

		/**
		 * Dispose()
		 * Release the Resource
		 * @return None
		 */
		public void Dispose(IPin outputPin,object[] addedFilters)
		{
			listControl.Dispose(outputPin,addedFilters);
		}

		/**
		 * GetShareMemAddr()
		 * 
		 * Get the Address of Shared Memory for write Deminer Setting by Out Prams.
		 * @return result Original Return Value
		 */
		public int GetShareMemAddr(ref IntPtr pPlayout, ref IntPtr pDigestData, ref IntPtr pRandomData)
		{
			// The three pointers come back from listControl. Their incoming values are ignored.
			return listControl.GetShareMemAddr(out pPlayout, out pDigestData, out pRandomData);
		}

		/**
		 * GetKeySlotList()
		 * 
		 * Returns KeySlotList that is uses by playing.
		 * @return int Error Code
		 */
		public int GetKeySlotList(out ushort[] pid, out byte[] slot)
		{
			return listControl.GetKeySlotList(out pid ,out slot);
		}

		/**
		 * SetPesPID()
		 * 
		 * Set Pes-MainStream PID number.
		 * return result Error code
		 */
		public int SetPesPID(ushort[] pid,byte[] streamType)
		{
			return listControl.SetPesPID(pid, streamType);
		}

		/**
		 * SetDsmccPID()
		 * 
		 * Set DSMCC-SubStream PID number.
		 * return result Error code
		 */
		public int SetDsmccPID(ushort[] pid)
		{
			return listControl.SetDsmccPID(pid);
		}

		/**
		 * AddPsiSiPID()
		 *  
		 * Add Fixed PID That's include array that have Demux-Class.
		 * Please call after statement make for graph.
		 * @arg
		 *		pid:target PID
		 * @return result Error Code
		 **/
		public int AddPsiSiPID(ushort[] pid, UInt32[] pidType)
		{
			return listControl.AddPsiSiPID(pid,pidType);
		}

		/**
		 * RemovePsiSiPID()
		 *  
		 * Release array for Fixed PID.
		 * @arg
		 *		pid:target PID
		 * @return result Error Code
		 **/
		public int RemovePsiSiPID(ushort[] pid)
		{
			return listControl.RemovePsiSiPID(pid);
		}

		/**
		 * SetPMTPID()
		 * 
		 * Set Program-MapTable number.
		 * @arg
		 *		pid:target number of PID
		 * @return result Error Code
		 **/
		public int SetPMTPID(ushort pid)
		{
			return listControl.SetPMTPID(pid);
		}

		/**
		 * SetPCRPID()
		 * Set PCR number.
		 * @arg
		 *		pid:target number of PID
		 * @return result Error Code
		 **/
		public int SetPCRPID(ushort pid)
		{
			return listControl.SetPCRPID(pid);
		}

		/**
		 * GetDuration()
		 * 表示用総再生時間を取得する
		 **/
		public System.Int64 GetDuration()
		{
			return listControl.GetDuration();
		}

		/**
		 * SetFilePosition()
		 * 再生開始時間のセット　（ファイルの指定位置までシークさせる）
		 **/
		public int SetFilePosition(System.Int64 pos)
		{
			return listControl.SetFilePosition(pos);
		}

		/**
		 * GetTotalSecondsTest()
		 * 総再生時間を取得する（秒単位）
		 * 　引数はファイルパス
		 **/
		public double GetTotalSecondsTest(ref string requestedFileName , ref string firstFileName , string filename)
		{
			Ixtevik.RecordListController.RecordInfoList[] lists = null;

			string[] partition = new string[1];

			// Only partition "C" is listed, with sort order 0.
			partition[0]="C";

			lists = listControl.GetRecordInfoList(partition,0);

			if(lists != null)
			{

				// requestedFileName is assigned only when a list came back, and firstFileName only
				// when the list holds a recording. Otherwise the caller's strings stay as they were.
				requestedFileName = filename;
				if(lists.Length > 0)
				{
					firstFileName = lists[0].FileName;
				}

			for(int i=0;i<lists.Length;i++)
			{

				// The match ignores case, and the first matching entry wins.
				if(String.Compare(filename,lists[i].FileName,true) == 0)
				{

					// The length is the gap between the recorded start and end times. For example,
					// 20:00:00 to 20:30:15 gives 1815 seconds. An end time before the start time
					// gives a negative value.
					return (lists[i].Endtime - lists[i].Starttime).TotalSeconds;

				}

			}
				// A missing file and a null list both return 0, so 0 cannot tell "not found" apart
				// from a zero-length recording.
				return 0;

			}else{

				return 0;

			}

		}


		/**
		 * GetTotalSeconds()
		 * 総再生時間を取得する（秒単位）
		 * 　引数はファイルパス
		 **/
		public double GetTotalSeconds(string filename)
		{
			Ixtevik.RecordListController.RecordInfoList fileData = null;

			// Asks for a single record by name rather than scanning a partition, so it is not
			// limited to "C".
			fileData = listControl.GetRecordInfo(filename);

			if(fileData != null)
			{

				return (fileData.Endtime - fileData.Starttime).TotalSeconds;

			}else{

				// With no record, 0 is returned, the same as for a zero-length recording.
				return 0;

			}

		}

		public UInt16[] Test()
		{

			// Always returns 0, 1, 2, whatever state the object is in.
			UInt16[] u= new ushort[3];
			u[0] = 0;
			u[1] = 1;
			u[2] = 2;

			return u;

		}

		/**
		 * GetFilePosition()
		 * 現在再生している位置を取得
		 **/
		public System.Int64 GetFilePosition()
		{
			return listControl.GetFilePosition();
		}

		/**
		 * PrepareFilePlayForDubbing()
		 * アフレコ用のファイル再生コントロールを構築する
		 * @return Error Code
		 */
		public int PrepareFilePlayForDubbing(string fileName,ref IGraphBuilder graphBuilder,ref IPin outputPin)
		{
			return listControl.PrepareFilePlayForDubbing(fileName, out graphBuilder, out outputPin);
		}

		/**
		 * GetRecMode()
		 * @return Rec Mode
		 */
		public int GetRecMode(string fileName)
		{
			return listControl.GetRecMode(fileName);
		}

		/**
		 * GetEventName()
		 * @arg length
		 * @return EventNameのポインタ
		 */
		public IntPtr GetEventName(string fileName, ref int length)
		{
			// length is filled in by listControl and gives the size of the data behind the
			// returned pointer.
			return listControl.GetEventName(fileName, out length);
		}

		#endregion



	}
}
