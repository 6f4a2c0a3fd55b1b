/*
 * Checks the updater's main window: its title and status text with and without the updater's value
 * in the machine Run key, the Alt+F4 guard on closing, and the version strings ProductManager
 * gives. Key presses reach the form through its protected OnKeyDown by reflection rather than a
 * real keyboard. UpdaterTests shares the Run key path and value name, and creates that key in its
 * constructor.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Ixtevik.STVDigitalUpdater;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
	public class FormSHTests : IDisposable
	{
		/// <summary>
		/// Machine-wide Run key and value name; UpdaterTests uses both to set, read and clear the
		/// startup entry.
		/// </summary>
		internal const string RunKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
		internal const string AppName = "StationTV Digital Updater";

		/// <summary>
		/// Sends the X server what Mono queued for the closed forms, so that no window of the test
		/// host stays on screen under the updater's title, where UpdaterTests looks for it.
		/// </summary>
		public void Dispose()
		{
			Application.DoEvents();
		}

		private static void Press(Form form, Keys keys)
		{
			// OnKeyDown is protected on Control, so it is invoked by reflection on the form,
			// reaching the form's handling as a key press would, without focus.
			typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { new KeyEventArgs(keys) });
		}

		[Fact]
		public void WindowShowsTheAnnouncementOrTheResumeText()
		{
			using (FormSH form = new FormSH())
			{
				form.Show();
				Assert.Equal(AppName, form.Text);
				// With no startup value, the label named state shows the announcement.
				Assert.Equal(MessageManager.UPDATE_ANNOUNCEMENT, form.Controls["state"].Text);
			}

			// A Run value under the updater's name makes a new form show the resume text instead;
			// finally deletes it so later tests start without it.
			UpdaterTests.SetValue(RunKey, AppName, "\"updater\"");
			try
			{
				using (FormSH form = new FormSH())
				{
					Assert.Equal(MessageManager.UPDATE_RESUME, form.Controls["state"].Text);
					// The resume text must not contain the doubled word Ver Ver.
					Assert.DoesNotContain("Ver Ver", form.Controls["state"].Text);
				}
			}
			finally
			{
				using (RegistryKey run = Registry.LocalMachine.OpenSubKey(RunKey, true))
				{
					run.DeleteValue(AppName);
				}
			}
		}

		[Fact]
		public void AltF4BlocksTheNextCloseOnly()
		{
			FormSH form = new FormSH();
			form.Show();
			// Alt+F4 arms a guard, so the following Close is cancelled and the form stays visible.
			Press(form, Keys.F4 | Keys.Alt);
			form.Close();
			Assert.True(form.Visible);

			// After one blocked close, a close with a different key last pressed goes through.
			Press(form, Keys.A);
			form.Close();
			Assert.False(form.Visible);
		}

		[Fact]
		public void VersionsAreJoinedByTheirFormat()
		{
			// AppVersion prints as three parts and DrvVersion as four through their formats; a
			// format of * is rejected with ArgumentException.
			Assert.Equal("2.1.00", ProductManager.AppVersion.ToString());
			Assert.Equal("6.6.29.47", ProductManager.DrvVersion.ToString());
			Assert.Throws<ArgumentException>(() => new VersionFormat("*"));
		}
	}
}
