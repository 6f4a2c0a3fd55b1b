/*
 * Static helpers that stop, uninstall, install and check the StationTV Digital application, its
 * driver, its firmware and a disc burning extension. Installers are found under the folder of the
 * running executable, in its App, Driver and Firmware subfolders, and each one is started as a
 * separate process that is handed back to the caller. Version checks read registry values or a
 * driver file's version resource and compare them with a ProductVersion. The Run-key helpers open
 * HKLM for writing and fall back to HKCU only when that open throws. CheckFirmwareVersion changes
 * the process's current directory and then restores it.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace Ixtevik.STVDigitalUpdater
{
	class UpdateManager
	{
		/// <summary>
		/// Reads AppPath from HKLM and starts the closer program in that folder. A missing key
		/// leaves Key null, so GetValue throws, the exception is caught and the method returns
		/// null; it also returns null when the closer file is not on disk.
		/// </summary>
		public static Process CloseStationTVDigital()
		{
			string AppKey;
			string AppPathValue;
			string app_path;


			AppKey = @"SOFTWARE\Ixtevik\StationTVDigital";
			AppPathValue = "AppPath";
			app_path = "";


			try
			{
				RegistryKey Key = Registry.LocalMachine.OpenSubKey(AppKey);
				app_path = (string)Key.GetValue(AppPathValue);
				Key.Close();
			}
			catch
			{
				return null;
			}

			// A backslash is added here, so AppPath is expected to have no trailing separator; for
			// example "C:\STV" becomes "C:\STV\StationTVDigitalCloser.exe".
			string app_closer_path = app_path + "\\StationTVDigitalCloser.exe";
			if(File.Exists(app_closer_path) == true)
			{
				ProcessStartInfo info = new ProcessStartInfo( app_closer_path );
				return Process.Start( info );
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Force-terminates each running process named StationTVDigital and does not wait for any
		/// of them to exit.
		/// </summary>
		public static void KillStationTVDigital()
		{
			Process[] processes = Process.GetProcessesByName("StationTVDigital");
			if(processes == null)
			{
				return;
			}
			for(int i = 0; i < processes.Length; i++)
			{
				if(processes[i] != null)
				{
					processes[i].Kill();
				}
			}
		}

		public static Process UpdateStationTVDigital()
		{
			// Element 0 of the command line is the running executable, so for "D:\Upd\Updater.exe"
			// this builds "D:\Upd\App\setup.exe".
			string path = Environment.GetCommandLineArgs()[0];
			FileInfo fi = new FileInfo( path );
			string current_dir = fi.DirectoryName;
			string setup_dir = current_dir + "\\App";
			string setup = setup_dir + "\\setup.exe";
			ProcessStartInfo info = new ProcessStartInfo(setup);
			// /s runs setup silently and /f2 sends its log to C:\WINDOWS\Temp\setup.log, the same
			// log path every installer here uses.
			info.Arguments = "/s";
			info.Arguments += " /f2\"C:\\WINDOWS\\Temp\\setup.log\"";
			return Process.Start( info );
		}

		/// <summary>
		/// Works like UpdateStationTVDigital, but runs the setup in the Driver subfolder.
		/// </summary>
		public static Process UpdateDriver()
		{
			string path = Environment.GetCommandLineArgs()[0];
			FileInfo fi = new FileInfo( path );
			string current_dir = fi.DirectoryName;
			string setup_dir = current_dir + "\\Driver";
			string setup = setup_dir + "\\setup.exe";
			ProcessStartInfo info = new ProcessStartInfo(setup);
			info.Arguments = "/s";
			info.Arguments += " /f2\"C:\\WINDOWS\\Temp\\setup.log\"";
			return Process.Start( info );
		}

		public static Process UpdateFirmware(bool useLoader)
		{
			string path = Environment.GetCommandLineArgs()[0];
			FileInfo fi = new FileInfo( path );
			string current_dir = fi.DirectoryName;
			string setup_dir = current_dir + "\\Firmware";
			string setup = setup_dir + "\\FWUpdater.exe";
			ProcessStartInfo info = new ProcessStartInfo(setup);
			// With useLoader the updater gets /r; otherwise it starts with no arguments.
			if(useLoader == true)
			{
				info.Arguments = "/r";
			}
			return Process.Start( info );
		}

		public static Process UpdateFirmware(ProductVersion version)
		{
			string path = Environment.GetCommandLineArgs()[0];
			FileInfo fi = new FileInfo( path );
			string current_dir = fi.DirectoryName;
			string setup_dir = current_dir + "\\Firmware";
			string setup = setup_dir + "\\FWUpdater.exe";
			ProcessStartInfo info = new ProcessStartInfo(setup);
			// Passes the target version as the string form of version after /v.
			info.Arguments = "/v " + version.ToString();
			return Process.Start( info );
		}

		/// <summary>
		/// Runs the cached setup.exe under CommonApplicationData\InstallShield Installation
		/// Information\&lt;guid&gt; with a silent uninstall. The response file named by version.iss
		/// is taken from the App folder and passed with /f1. Returns null, without starting
		/// anything, if that cached setup is missing.
		/// </summary>
		public static Process UninstallStationTVDigital(VersionID version)
		{
			string installshield_info = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			installshield_info += "\\InstallShield Installation Information\\" + version.guid;
			string setup = installshield_info + "\\setup.exe";
			if(File.Exists(setup) == false)
			{
				return null;
			}

			string path = Environment.GetCommandLineArgs()[0];
			FileInfo fi = new FileInfo( path );
			string current_dir = fi.DirectoryName;
			string script_dir = current_dir + "\\App";
			ProcessStartInfo info = new ProcessStartInfo(setup);
			info.Arguments = "/uninst /s";
			string scriptfile = script_dir + "\\" + version.iss;
			info.Arguments += " /f1\"" + scriptfile + "\"";
			info.Arguments += " /f2\"C:\\WINDOWS\\Temp\\setup.log\"";
			return Process.Start( info );
		}

		/// <summary>
		/// The product folder is fixed by GUID. Only the folder's existence is checked, so a
		/// missing setup.exe makes Process.Start throw; that exception, like any other here, is
		/// caught and turned into null.
		/// </summary>
		public static Process UninstallDDR2()
		{
			try
			{
				string installshield_info = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
				installshield_info += "\\InstallShield Installation Information\\{4A0D84F8-6C3F-4EC8-A213-CA23FE6815C3}";
				if( Directory.Exists(installshield_info) == false)
				{
					return null;
				}

				string setup = installshield_info + "\\setup.exe";

				string path = Environment.GetCommandLineArgs()[0];
				FileInfo fi = new FileInfo( path );
				string current_dir = fi.DirectoryName;
				string script_dir = current_dir + "\\App\\DiscBurningExtension";
				ProcessStartInfo info = new ProcessStartInfo(setup);
				info.Arguments = "/u /s";
				string scriptfile = script_dir + "\\be_uninstall.iss";
				info.Arguments += " /f1\"" + scriptfile + "\"";
				info.Arguments += " /f2\"C:\\WINDOWS\\Temp\\setup.log\"";
				return Process.Start( info );
			}
			catch(Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Installs the disc burning extension silently from App\DiscBurningExtension.
		/// </summary>
		public static Process InstallDDR2()
		{
			string path = Environment.GetCommandLineArgs()[0];
			FileInfo fi = new FileInfo( path );
			string current_dir = fi.DirectoryName;
			string setup_dir = current_dir + "\\App\\DiscBurningExtension";
			string setup = setup_dir + "\\setup.exe";
			ProcessStartInfo info = new ProcessStartInfo(setup);
			info.Arguments = "/s";
			info.Arguments += " /f2\"C:\\WINDOWS\\Temp\\setup.log\"";
			return Process.Start( info );
		}

		/// <summary>
		/// Returns true when HKLM holds a Version value for the application. A missing key makes
		/// Key null and GetValue throws NullReferenceException, which is caught as false; other
		/// exceptions, such as a failed string cast on a value that is not a string, reach the
		/// caller.
		/// </summary>
		public static bool ExistSoftware()
		{
			string AppKey;
			string VersionValue;
			string app_version;

			AppKey = @"SOFTWARE\Ixtevik\StationTVDigital";
			VersionValue = "Version";
			app_version = "";

			try
			{
				RegistryKey Key = Registry.LocalMachine.OpenSubKey(AppKey);
				app_version = (string)Key.GetValue(VersionValue);
				Key.Close();
			}
			catch(NullReferenceException)
			{
				return false;
			}

			if(app_version == null)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// The registry Version string must equal appVersion.ToString() character for character, so
		/// no numeric comparison takes place. A missing key or value yields false.
		/// </summary>
		public static bool CheckSoftwareVersion(ProductVersion appVersion)
		{
			string AppKey;
			string VersionValue;
			string app_version;

			AppKey = @"SOFTWARE\Ixtevik\StationTVDigital";
			VersionValue = "Version";
			app_version = "";

			try
			{
				RegistryKey Key = Registry.LocalMachine.OpenSubKey(AppKey);
				app_version = (string)Key.GetValue(VersionValue);
				Key.Close();
			}
			catch(NullReferenceException)
			{
				return false;
			}

			if(app_version == null)
			{
				return false;
			}

			if(app_version == appVersion.ToString())
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Uses the same pattern as CheckSoftwareVersion, but reads ProductVersion from the disc
		/// recorder's installer key under its fixed 2.1.5 path.
		/// </summary>
		public static bool CheckDDR2Version(ProductVersion appVersion)
		{
			string AppKey;
			string VersionValue;
			string ddr2_version;

			AppKey = @"SOFTWARE\Ulead Systems\Ulead DVD DiskRecorder\2.1.5\installer";
			VersionValue = "ProductVersion";
			ddr2_version = "";

			try
			{
				RegistryKey Key = Registry.LocalMachine.OpenSubKey(AppKey);
				ddr2_version = (string)Key.GetValue(VersionValue);
				Key.Close();
			}
			catch(NullReferenceException)
			{
				return false;
			}

			if(ddr2_version == null)
			{
				return false;
			}

			if(ddr2_version == appVersion.ToString())
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public static bool CheckDriverVersion(ProductVersion version)
		{
			string driver_path = Environment.GetFolderPath(Environment.SpecialFolder.System);
			driver_path += "\\drivers\\pxdtvpci.sys";
			if(File.Exists(driver_path))
			{
				FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(driver_path);
				
				if(fvi.FileMajorPart != version.Major)
				{
					return false;
				}
				if(fvi.FileMinorPart != version.Minor)
				{
					return false;
				}
				if(fvi.FileBuildPart != version.Build)
				{
					return false;
				}
				if(fvi.FilePrivatePart != version.Private)
				{
					return false;
				}
				return true;
			}
			return false;
		}

		public static bool CheckFirmwareVersion(ProductVersion version)
		{
			string path = Environment.GetCommandLineArgs()[0];
			FileInfo fi = new FileInfo( path );
			string current_dir = fi.DirectoryName;
			// The native calls run with Firmware as the current directory. The original directory
			// is restored only if none of the calls throws.
			Directory.SetCurrentDirectory( current_dir + "\\Firmware");
			FWUpdateUtility.InitUtility();
			// Only Major, Minor and Build go to the native check, so Private plays no part here.
			bool Ret = FWUpdateUtility.CheckCurVersion(version.Major, version.Minor, version.Build);
			FWUpdateUtility.Dispose();
			Directory.SetCurrentDirectory(current_dir);
			return Ret;
		}

		/// <summary>
		/// Reports whether appName has a value in the Run key. HKLM is opened writable; only if
		/// that open throws is HKCU tried. If HKLM opens but returns null, the result is false
		/// without trying HKCU.
		/// </summary>
		public static bool IsResumed(string appName)
		{
			if (appName == null)
			{
				return false;
			}

			string keyStr = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";
			RegistryKey regRun = null;
			try
			{
				regRun  = Registry.LocalMachine.OpenSubKey(keyStr, true);
				if (regRun == null)
				{
					return false;	
				}
			}
			catch
			{
				regRun = Registry.CurrentUser.OpenSubKey(keyStr, true);
				if (regRun == null)
				{
					return false;	
				}
			}
			
			if (regRun.GetValue(appName) != null)
			{
				regRun.Close();
				return true;
			}

			regRun.Close();
			return false;
		}

		/// <summary>
		/// Picks the Run key the same way as IsResumed.
		/// </summary>
		public static void SetStartUp(string appName, string appPath)
		{
			if (appName == null || appPath == null)
			{
				return;
			}

			string keyStr = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";
			RegistryKey regRun = null;
			try
			{
				regRun  = Registry.LocalMachine.OpenSubKey(keyStr, true);
				if (regRun == null)
				{
					return ;
				}
			}
			catch
			{
				regRun = Registry.CurrentUser.OpenSubKey(keyStr, true);
				if (regRun == null)
				{
					return ;
				}
			}

			// The fixed "StationTV Digital" entry is removed before appName is written, so an
			// entry under that name is replaced. If appName is itself that name, it is deleted and
			// then written again.
			if (regRun.GetValue("StationTV Digital") != null)
			{
				regRun.DeleteValue("StationTV Digital");
			}
			// The path is stored in quotes, so for example C:\Program Files\STV.exe is saved as
			// "C:\Program Files\STV.exe" including the quotes.
			regRun.SetValue(appName, "\"" + appPath + "\"" );
			regRun.Close();
		}

		/// <summary>
		/// Removes appName from the Run key, chosen as in IsResumed, when the value is present.
		/// </summary>
		public static void ClearStartUp(string appName)
		{
			if (appName == null)
			{
				return;
			}

			string keyStr = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";
			RegistryKey regRun = null;
			try
			{
				regRun  = Registry.LocalMachine.OpenSubKey(keyStr, true);
				if (regRun == null)
				{
					return ;
				}
			}
			catch
			{
				regRun = Registry.CurrentUser.OpenSubKey(keyStr, true);
				if (regRun == null)
				{
					return ;
				}
			}

			if (regRun.GetValue(appName) != null)
			{
				regRun.DeleteValue(appName);
			}
			regRun.Close();
		}

		/// <summary>
		/// Copies each file in App\Overwrite whose name exactly matches an entry of overwriteFiles
		/// into destDir, replacing any existing copy. For example, with {"a.dll"} and Overwrite
		/// holding a.dll and b.dll, only a.dll is copied. Any exception stops the loop silently,
		/// and files copied before it stay in place.
		/// </summary>
		public static void OverwriteFiles(string[] overwriteFiles, string destDir)
		{
			string path = Environment.GetCommandLineArgs()[0];
			FileInfo fi = new FileInfo( path );
			string current_dir = fi.DirectoryName;
			string srcDir = current_dir + "\\App\\Overwrite";

			if(overwriteFiles == null)
			{
				return;
			}
			if(destDir == null || !Directory.Exists(destDir))
			{
				return;
			}

			try
			{
				string[] srcOverwriteFilesPath = Directory.GetFiles(srcDir);
				if(srcOverwriteFilesPath == null)
				{
					return;
				}

				foreach(string srcPath in srcOverwriteFilesPath)
				{
					fi = new FileInfo(srcPath);
					foreach(string overwriteFileName in overwriteFiles)
					{
						if(fi.Name == overwriteFileName)
						{
							// destDir is joined without a separator, so it must end with a
							// backslash.
							File.Copy(srcPath, destDir+overwriteFileName, true);
							// Once a source file has matched, the rest of the name list is
							// skipped.
							break;
						}
					}
				}
			}
			catch{}
		}
	}
}
