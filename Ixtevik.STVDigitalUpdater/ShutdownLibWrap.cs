/*
 * Restarts or shuts down Windows through P/Invoke. DoExitWindows first enables the shutdown
 * privilege in this process's token and then calls ExitWindowsEx with the caller's flags.
 * SetShutdownPrivilege opens the token, looks up the LUID for SeShutdownPrivilege and enables it
 * with AdjustTokenPrivileges, throwing if any call returns false. DoExitWindows turns such an
 * exception into a false result without calling ExitWindowsEx. The two structs mirror the native
 * token layout for a single privilege.
 */
using System;
using System.Runtime.InteropServices;

namespace Ixtevik.STVDigitalUpdater
{
	/// <summary>
	/// ExitWindows の概要の説明です。
	/// </summary>
	internal class ShutdownLibWrap
	{
		/// <summary>
		/// A LUID is two 32-bit halves, so it fits in one long; Pack=4 keeps the native 12-byte
		/// size instead of padding to 16.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack=4)]
		public struct LUID_AND_ATTRIBUTES 
		{
			public long Luid;
			public int Attributes;
		}

		/// <summary>
		/// Pack=4 puts the entry at offset 4, right after PrivilegeCount, as in native
		/// TOKEN_PRIVILEGES; there is room for only one entry, matching PrivilegeCount = 1.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack=4)]
		public struct TOKEN_PRIVILEGES
		{
			public int PrivilegeCount;
			public LUID_AND_ATTRIBUTES Privileges;
		}

		/// <summary>
		/// These are bit flags for ExitWindowsEx and can be combined, for example Reboot | Force =
		/// 0x06; Logoff is simply no bits set.
		/// </summary>
		public const int Shutdown = 0x00000001;
		public const int Reboot = 0x00000002;
		public const int Force = 0x00000004;
		public const int Poweroff = 0x00000008;
		public const int ForceIfHung = 0x00000010;
		public const int Logoff = 0x00000000;

		[DllImport("user32.dll", SetLastError=true)]
		private static extern bool ExitWindowsEx(int flag, int reserved);

		[DllImport("advapi32.dll", SetLastError=true)]
		private static extern bool OpenProcessToken(
			IntPtr ProcessHandle,
			int DesiredAccess,
			ref IntPtr TokenHandle
			);
		
		[DllImport("advapi32.dll", SetLastError=true)]
		private static extern bool LookupPrivilegeValue(
			string lpSystemName,
			string lpName,
			ref long lpLuid
			);

		[DllImport("advapi32.dll", SetLastError=true)]
		private static extern bool AdjustTokenPrivileges(
			IntPtr TokenHandle,
			bool DisableAllPrivileges,
			ref TOKEN_PRIVILEGES NewState,
			Int32 BufferLength,
			IntPtr PreviousState,
			IntPtr ReturnLength
			);

		/// <summary>
		/// シャットダウン
		/// </summary>
		public static bool DoExitWindows(int flag)
		{
			// シャットダウン権限を有効にする
			try {
				SetShutdownPrivilege();
			} catch(Exception) {
				return false;
			}
			// シャットダウン実行
			// True means the request was accepted; Windows carries out the shutdown after the call
			// returns.
			return ExitWindowsEx(flag, 0);
		}
		
		/// <summary>
		/// シャットダウン権限をセット
		/// </summary>
		private static void SetShutdownPrivilege()
		{
			// プロセスハンドルを取得
			IntPtr p_handle = System.Diagnostics.Process.GetCurrentProcess().Handle;
			IntPtr t_handle = IntPtr.Zero;
			// プロセス権限要求 (TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY)
			bool ret = OpenProcessToken(p_handle, 0x0020 | 0x0008, ref t_handle);
			if(ret == false) {
				throw (new Exception("OpenProcessToken"));
			}

			// シャットダウン特権のLUID
			long s_luid = 0;
			// A null system name looks up the privilege on the local machine.
			ret = LookupPrivilegeValue(null, "SeShutdownPrivilege", ref s_luid);
			if(ret == false) {
				throw (new Exception("LookupPrivilegeValue"));
			}
			
			// シャットダウン特権を有効にする
			TOKEN_PRIVILEGES priv = new TOKEN_PRIVILEGES();
			priv.PrivilegeCount = 1;
			priv.Privileges = new LUID_AND_ATTRIBUTES();
			priv.Privileges.Luid = s_luid;
			priv.Privileges.Attributes = 0x00000002; // SE_PRIVILEGE_ENABLED
			// A BufferLength of 0 with a null PreviousState means the earlier privilege state is
			// not returned.
			ret = AdjustTokenPrivileges(t_handle, false, ref priv, 0, IntPtr.Zero, IntPtr.Zero);
			if(ret == false) {
				throw (new Exception("AdjustTokenPrivileges"));
			}
		}
	}
}
