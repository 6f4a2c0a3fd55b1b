/*
 * Holds the target versions of the driver, application, application extension and firmware as
 * shared static fields. The static constructor seeds them with built-in values, then lets
 * version.txt in the executable's directory replace them line by line. Each line is split on '='
 * and '.', so the first word picks the field and the remaining words are its parts. AppExVersion
 * is never read from the file.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;

namespace Ixtevik.STVDigitalUpdater
{
	class ProductManager
	{
		public static ProductVersion DrvVersion;
		public static ProductVersion AppVersion;
		public static ProductVersion AppExVersion;
		public static ProductVersion FwVersion;
		
		/// <summary>
		/// Built-in target versions apply unless version.txt beside the executable overrides them.
		/// </summary>
		static ProductManager()
		{
			DrvVersion = new ProductVersion(6,6,29,47, new VersionFormat("*-*-*-*"));
			AppVersion = new ProductVersion(2,1,0,0,  new VersionFormat("*-*-d2"));
			AppExVersion = new ProductVersion(2,1,5,0,  new VersionFormat("*-*-*"));
			FwVersion = new ProductVersion(1,4,6,0, new VersionFormat("*-*-*"));
			GetVersionFromFile();
		}
		private static void GetVersionFromFile() {
			string path = Environment.GetCommandLineArgs()[0];
			FileInfo fi = new FileInfo( path );
			StreamReader sr;
			try {
				// The directory comes from the first command-line argument, which is this
				// executable's path.
				sr = File.OpenText( fi.DirectoryName + "\\version.txt");
				if(sr == null)
				{
					return;
				}
			}catch(System.IO.FileNotFoundException)
			{
				// A missing file leaves the built-in versions in place.
				return;
			}
			
			try {
				string str = "";
				while((str = sr.ReadLine()) != null)
				{
					string[] words = str.Split('=', '.');

					// A short or non-numeric line is skipped and the field keeps its earlier
					// value, because the conversion throws before the assignment; "Driver=6.6.29"
					// fails at words[4].
					try {
						// Lines whose first word matches no case are ignored.
						switch(words[0]){
						case "Application":
							AppVersion = new ProductVersion(Convert.ToUInt32(words[1]), Convert.ToUInt32(words[2]), Convert.ToUInt32(words[3]), 0, new VersionFormat("*-*-d2"));
							break;
						case "Driver":
							DrvVersion = new ProductVersion(Convert.ToUInt32(words[1]), Convert.ToUInt32(words[2]), Convert.ToUInt32(words[3]), Convert.ToUInt32(words[4]), new VersionFormat("*-*-*-*"));
							break;
						case "Firmware":
							// Firmware parts are read as hexadecimal, so "1.a.6" gives 1, 10, 6.
							FwVersion = new ProductVersion(Convert.ToUInt32(words[1],16), Convert.ToUInt32(words[2], 16), Convert.ToUInt32(words[3], 16), 0, new VersionFormat("*-*-*"));
							break;
						}
					}
					catch(IndexOutOfRangeException){
					}
					catch(FormatException){
					}
				}
			}
			finally {
				sr.Close();
			}
		}
	}
}
