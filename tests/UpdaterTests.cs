/*
 * Runs the built updater as a separate Mono process in a temporary folder and checks, from the
 * lines it prints, which steps run and in what order. Each output line names a step's program with
 * its arguments, and the window is driven by xdotool key presses sent to the updater's title.
 * Other tests call UpdateManager's registry checks and startup entry directly. The constructor and
 * Dispose clear the machine registry keys the updater reads and writes; Dispose also kills a
 * running updater and deletes its folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Ixtevik.STVDigitalUpdater;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
	public class UpdaterTests : IDisposable
	{
		private const string AppKey = @"SOFTWARE\Ixtevik\StationTVDigital";
		private const string DDR2Key = @"SOFTWARE\Ulead Systems\Ulead DVD DiskRecorder\2.1.5\installer";
		/// <summary>
		/// A folder of its own per test instance, so runs share no copied or written files.
		/// </summary>
		private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		/// <summary>
		/// Filled from the process's output-reading thread, so every read and write takes its lock.
		/// </summary>
		private readonly List<string> output = new List<string>();
		private Process updater;

		public UpdaterTests()
		{
			// The README's registry entries, if written on this machine, would be read as the viewer's.
			Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Ixtevik", false);
			// Makes sure the Run key exists, since RunValue and Dispose open it and would get null
			// otherwise.
			Registry.LocalMachine.CreateSubKey(FormSHTests.RunKey).Close();
		}

		public void Dispose()
		{
			if (updater != null && !updater.HasExited)
				updater.Kill();
			if (Directory.Exists(folder))
				Directory.Delete(folder, true);
			Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Ixtevik", false);
			Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Ulead Systems", false);
			using (RegistryKey run = Registry.LocalMachine.OpenSubKey(FormSHTests.RunKey, true))
			{
				// The false argument lets each deletion pass when the value is absent.
				run.DeleteValue(FormSHTests.AppName, false);
				run.DeleteValue("StationTV Digital", false);
			}
		}

		internal static void SetValue(string key, string name, string value)
		{
			using (RegistryKey k = Registry.LocalMachine.CreateSubKey(key))
			{
				k.SetValue(name, value);
			}
		}

		private static string RunValue(string name)
		{
			// GetValue gives null when the value is absent, which the assertions rely on.
			using (RegistryKey run = Registry.LocalMachine.OpenSubKey(FormSHTests.RunKey))
			{
				return (string)run.GetValue(name);
			}
		}

		private static void Copy(string from, string to)
		{
			// Recreates the directory tree first, then copies each file to the same relative path,
			// overwriting any file already there.
			foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
				Directory.CreateDirectory(to + dir.Substring(from.Length));
			foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
				File.Copy(file, to + file.Substring(from.Length), true);
		}

		private static void Xdotool(string arguments)
		{
			// Waits for xdotool to finish so its key press has been sent before the test goes on.
			using (Process xdotool = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false }))
			{
				xdotool.WaitForExit();
			}
		}

		/// <summary>
		/// Lays the built updater and the media stand-ins in a folder of its own, with the installed
		/// viewer's closer in its StationTVDigital folder, starts it and presses スタート.
		/// </summary>
		private void StartAndPressStart()
		{
			string root = AppDomain.CurrentDomain.BaseDirectory;
			// Walks up from the test output folder to the one holding Ixtevik.sln, the root of the
			// source tree.
			while (!File.Exists(Path.Combine(root, "Ixtevik.sln")))
				root = Path.GetDirectoryName(root);
			// Build output is copied first, then the media files; files already at a copied path
			// are overwritten, others a test wrote beforehand stay.
			Copy(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'), folder);
			Copy(Path.Combine(root, "stubs", "STVDigitalUpdater", "media"), folder);
			// AppPath points the updater at the viewer folder inside the copy, where the closer
			// sits.
			SetValue(AppKey, "AppPath", Path.Combine(folder, "StationTVDigital"));

			ProcessStartInfo info = new ProcessStartInfo("mono", "STVDigitalUpdater.exe") { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardOutput = true };
			// MONO_IOMAP=all lets Mono resolve paths whatever their case or separators.
			info.EnvironmentVariables["MONO_IOMAP"] = "all";
			updater = Process.Start(info);
			// Each line is stored as it arrives; null only signals end of stream.
			updater.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (output) output.Add(e.Data); };
			updater.BeginOutputReadLine();
			// CI once lost this key: it is pressed again while the closer, the first step, has not run.
			do
				Xdotool("search --sync --onlyvisible --name \"" + FormSHTests.AppName + "\" windowfocus --sync key space");
			while (WaitForLine("StationTVDigital/").Length == 0 && !updater.HasExited);
		}

		private string[] WaitForExit()
		{
			// Gives the updater 30 s; on timeout the output gathered so far becomes the failure
			// message.
			Assert.True(updater.WaitForExit(30000), string.Join("\n", output));
			// The wait without timeout also waits for asynchronous output reading to finish, so no
			// late line is missed.
			updater.WaitForExit();
			return output.ToArray();
		}

		private string[] WaitForLine(string start)
		{
			// Polls every 100 ms up to 300 times, about 30 s, stopping early on exit; all lines
			// read so far are returned whether or not the line came.
			for (int i = 0; i < 300 && !updater.HasExited; i++)
			{
				lock (output)
				{
					if (output.Exists(line => line.StartsWith(start)))
						break;
				}
				Thread.Sleep(100);
			}
			lock (output)
			{
				return output.ToArray();
			}
		}

		[Fact]
		public void UpdateRunsEveryStepThenReboots()
		{
			// A viewer Version value must exist, or the updater stops after the closer, as the
			// abort test shows.
			SetValue(AppKey, "Version", "2.0.00");
			StartAndPressStart();
			string[] lines = WaitForLine("DiscBurningExtension/setup.exe");
			// Five lines: closer, application, driver, firmware updater with its target version,
			// then the disc burning extension.
			Assert.Equal(5, lines.Length);
			Assert.Equal("StationTVDigital/StationTVDigitalCloser.exe", lines[0].Trim());
			Assert.StartsWith("App/setup.exe /s ", lines[1]);
			Assert.StartsWith("Driver/setup.exe /s ", lines[2]);
			Assert.Equal("Firmware/FWUpdater.exe /v 1.4.6", lines[3]);
			Assert.StartsWith("DiscBurningExtension/setup.exe /s ", lines[4]);
			// By this point the updater has cleared its own startup entry.
			Assert.Null(RunValue(FormSHTests.AppName));

			// The pause lets the final dialog appear; Tab and space then choose the reboot,
			// printed as the sixth line.
			Thread.Sleep(1000);
			Xdotool("key Tab space");
			Assert.Equal("ExitWindowsEx 2", WaitForExit()[5]);
		}

		[Fact]
		public void UpdateWithoutTheViewersVersionAborts()
		{
			StartAndPressStart();
			// Without a Version value, only the closer runs before the updater exits.
			Assert.Equal(new string[] { "StationTVDigital/StationTVDigitalCloser.exe" }, Array.ConvertAll(WaitForExit(), line => line.Trim()));
		}

		[Fact]
		public void CurrentFirmwareIsNotUpdated()
		{
			SetValue(AppKey, "Version", "2.0.00");
			Directory.CreateDirectory(Path.Combine(folder, "Firmware"));
			// version.txt gives 1.a.6 and the installed firmware.txt 1.10.6; the updater treats
			// them as the same version, skipping the firmware step and leaving four lines.
			File.WriteAllText(Path.Combine(folder, "version.txt"), "Firmware=1.a.6\n");
			File.WriteAllText(Path.Combine(folder, "Firmware", "firmware.txt"), "1.10.6\n");
			StartAndPressStart();
			string[] lines = WaitForLine("DiscBurningExtension/setup.exe");
			Assert.Equal(4, lines.Length);
			Assert.DoesNotContain(lines, line => line.StartsWith("Firmware/"));
		}

		[Fact]
		public void VersionsAreCheckedAgainstTheRegistry()
		{
			// With no registry values both checks fail; matching versions pass; an older viewer or
			// DDR2 version fails again.
			Assert.False(UpdateManager.CheckSoftwareVersion(ProductManager.AppVersion));
			Assert.False(UpdateManager.CheckDDR2Version(ProductManager.AppExVersion));
			SetValue(AppKey, "Version", "2.1.00");
			SetValue(DDR2Key, "ProductVersion", "2.1.5");
			Assert.True(UpdateManager.CheckSoftwareVersion(ProductManager.AppVersion));
			Assert.True(UpdateManager.CheckDDR2Version(ProductManager.AppExVersion));
			SetValue(AppKey, "Version", "2.0.00");
			SetValue(DDR2Key, "ProductVersion", "2.1.4");
			Assert.False(UpdateManager.CheckSoftwareVersion(ProductManager.AppVersion));
			Assert.False(UpdateManager.CheckDDR2Version(ProductManager.AppExVersion));
		}

		[Fact]
		public void StartUpEntryReplacesTheOlderOneAndIsCleared()
		{
			SetValue(FormSHTests.RunKey, "StationTV Digital", "old.exe");
			// Setting the updater's entry removes the older StationTV Digital value and stores the
			// path wrapped in quotes.
			UpdateManager.SetStartUp(FormSHTests.AppName, "/media/STVDigitalUpdater.exe");
			Assert.Null(RunValue("StationTV Digital"));
			Assert.Equal("\"/media/STVDigitalUpdater.exe\"", RunValue(FormSHTests.AppName));
			UpdateManager.ClearStartUp(FormSHTests.AppName);
			Assert.Null(RunValue(FormSHTests.AppName));
		}
	}
}
