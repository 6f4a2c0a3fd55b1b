/*
 * Declares entry points into a native firmware updater library; CheckFirmwareVersion in
 * UpdateManager calls them in the order InitUtility, CheckCurVersion, Dispose.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Ixtevik.STVDigitalUpdater
{
	class FWUpdateUtility
	{
		[DllImport("\\Firmware\\SecureFWUpdaterUtility.dll")]
		public static extern bool InitUtility();

		[DllImport("\\Firmware\\SecureFWUpdaterUtility.dll")]
		public static extern bool CheckCurVersion(uint major, uint minor, uint build);
		
		[DllImport("\\Firmware\\SecureFWUpdaterUtility.dll")]
		public static extern void Dispose();
	}
}
