/*
 * Holds a version string with the response-file name and product GUID used by
 * UninstallStationTVDigital.
 */
using System.Windows.Forms;
using Microsoft.Win32;

namespace Ixtevik.STVDigitalUpdater
{
	class VersionID
	{
		public string version;
		public string iss;
		public string guid;

		public VersionID(){}
		public VersionID(string version, string iss, string guid)
		{
			this.version = version;
			this.iss = iss;
			this.guid = guid;
		}
	}
}
