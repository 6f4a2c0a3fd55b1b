/*
 * Runs a one-shot update in a single borderless window. Main exits if another copy is already
 * running, the constructor picks the resume or announcement text, and Start runs ExecuteUpdate on
 * the UI thread. ExecuteUpdate closes the running application, then updates the software, driver,
 * firmware and extension only where their version checks fail. Each step starts a process through
 * UpdateManager and polls it with Sleep and DoEvents so the window keeps repainting. A failed step
 * calls AbortUpdate, which shows a message and closes the form; success turns the close button
 * into a reboot button.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using System.IO;

namespace Ixtevik.STVDigitalUpdater
{
	/// <summary>
	/// FormSHLabelUpdater の概要の説明です。
	/// </summary>
	public class FormSH : System.Windows.Forms.Form
	{
		// プロダクト
		private const string appName = "StationTV Digital Updater";
		// GUI
		private System.Windows.Forms.Label state;
		private System.Windows.Forms.Button start;
		private System.Windows.Forms.Button close;

		private AltF4Blocker blocker = null;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public FormSH()
		{
			// This must run first, because the blocker and the label text below use the controls
			// it creates.
			InitializeComponent();
			// Alt-F4ブロッカーの初期化
			this.blocker = new AltF4Blocker(this, new Control[]{start, close});

			// リブート中にスタートしていたらリジュームインフォメーション
			if(UpdateManager.IsResumed(appName)) {
				this.state.Text = MessageManager.UPDATE_RESUME;
			}
				// それ以外の場合、スタートインフォメーション
			else {
				this.state.Text = MessageManager.UPDATE_ANNOUNCEMENT;
			}
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// スタートアップ。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormSH));
			this.state = new System.Windows.Forms.Label();
			this.start = new System.Windows.Forms.Button();
			this.close = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// state
			//
			this.state.BackColor = System.Drawing.SystemColors.HighlightText;
			this.state.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.state.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.state.Location = new System.Drawing.Point(256, 136);
			this.state.Name = "state";
			this.state.Size = new System.Drawing.Size(328, 120);
			this.state.TabIndex = 1;
			this.state.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// start
			//
			this.start.Location = new System.Drawing.Point(336, 264);
			this.start.Name = "start";
			this.start.TabIndex = 4;
			this.start.Text = "スタート";
			this.start.Click += new System.EventHandler(this.start_Click);
			//
			// close
			//
			this.close.Location = new System.Drawing.Point(416, 264);
			this.close.Name = "close";
			this.close.TabIndex = 5;
			this.close.Text = "終了";
			this.close.Click += new System.EventHandler(this.close_Click);
			//
			// FormSH
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(600, 300);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
							  this.close,
							  this.state,
							  this.start});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormSH";
			this.Text = appName;
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// エントリーポイント。
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// 2重起動を防止
			if(Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1) {
				// The count includes the current process, so a count above one means another copy
				// with this executable name is already running.
				return;
			}
			FormSH main = new FormSH();
			Application.Run(main);
		}

		/// <summary>
		/// Ⅰアップデート実行
		/// </summary>
		private int ExecuteUpdate()
		{
			state.Text = MessageManager.APP_CLOSING;
			state.Update();
			// Close stays disabled for the whole sequence and is enabled again only on success; on
			// failure, AbortUpdate closes the form itself.
			close.Enabled = false;

			try {
				// Ⅰ－１（StationTV Digital 終了）
				Process p1 = UpdateManager.CloseStationTVDigital();
				// The post-decrement test first passes when the counter has fallen to -1, on the
				// 102nd 100 ms pass (about 10.2 s). The loop then kills the process and leaves
				// without waiting for it to exit.
				int countInTheTimesOut = 100; // 10s
				while(!p1.HasExited) {
					Thread.Sleep(100);
					Application.DoEvents();
					if(countInTheTimesOut-- < 0) {
						UpdateManager.KillStationTVDigital();
						break;
					}
				}
				// This check runs after the close and before any installer starts; if it returns
				// false, the whole run ends.
				if(!UpdateManager.ExistSoftware()) {
					this.AbortUpdate(MessageManager.UPDATE_ABORTED);
					return -1;
				}
				// Ⅰ－２（ソフトウェア更新）
				if(!UpdateManager.CheckSoftwareVersion(ProductManager.AppVersion)) {
					state.Text = MessageManager.APP_UPDATING;
					state.Update();
					Thread.Sleep(1000);
					Process p2 = UpdateManager.UpdateStationTVDigital();
					// This wait has no timeout, so the UI thread keeps pumping messages until the
					// installer exits. Unlike the driver, firmware and extension steps, this step
					// does not inspect an exit code.
					while(!p2.HasExited) {
						Thread.Sleep(100);
						Application.DoEvents();
					}
				}
				// Ⅰ－３（ドライバ更新）
				if(!UpdateManager.CheckDriverVersion(ProductManager.DrvVersion)) {
					state.Text = MessageManager.DRIVER_UPDATING;
					state.Update();
					Thread.Sleep(1000);
					Process p3 = UpdateManager.UpdateDriver();
					while(!p3.HasExited) {
						Thread.Sleep(100);
						Application.DoEvents();
					}
					// 終了コードによる判別
					if(p3.ExitCode != 0) {
						this.AbortUpdate(MessageManager.UPDATE_ABORTED);
						return -1;
					}
				}

				// Ⅱ ファームウェア更新はリジュームによる特殊シーケンスを仕込んだので、先に実めしとく
				string path = Environment.GetCommandLineArgs()[0];
				// Element 0 of the command-line arguments is the program path, so the Firmware
				// folder is looked for beside the executable; without that folder, the whole
				// firmware step is skipped.
				FileInfo fi = new FileInfo(path);
				string firmwareDir = fi.DirectoryName + @"\Firmware";
				if(Directory.Exists(firmwareDir)) {
					// ファームウェアバージョンチェック
					// Upgrade
					if(!UpdateManager.CheckFirmwareVersion(ProductManager.FwVersion)) {
                        path = Environment.GetCommandLineArgs()[0];
						// SetStartUp and the constructor's IsResumed check both use appName. The
						// registration is cleared again on a firmware failure, after this block
						// and in AbortUpdate.
						UpdateManager.SetStartUp(appName, path);
						state.Text = MessageManager.FIRMWARE_UPDATING;
						state.Update();
						Thread.Sleep(1000);
						Process p8 = UpdateManager.UpdateFirmware(ProductManager.FwVersion);
						while(!p8.HasExited) {
							Thread.Sleep(100);
							Application.DoEvents();
						}
						// 終了コードによる判別
						if(p8.ExitCode != 0) {
							UpdateManager.ClearStartUp(appName);
							this.AbortUpdate(MessageManager.FIRMWARE_UPDATE_FAILED);
							return -1;
						}
					}
					// This is reached whether the firmware was flashed or was already current, so
					// a normal pass leaves no startup registration behind.
					UpdateManager.ClearStartUp(appName);
				}

				// Common Region
				state.Text = MessageManager.EXTENSION_INSTALLING;
				// This text is shown even when the extension check passes and nothing gets
				// installed.
				state.Update();
				// Ⅰ－５（DDR2うんぬん拡張インストール）
				if(!UpdateManager.CheckDDR2Version(ProductManager.AppExVersion)) {
					Thread.Sleep(1000);
					Process p5 = UpdateManager.InstallDDR2();
					while(!p5.HasExited) {
						Thread.Sleep(100);
						Application.DoEvents();
					}
					// 終了コードによる判別
					if(p5.ExitCode != 0) {
						this.AbortUpdate(MessageManager.UPDATE_ABORTED);
						return -1;
					}
				}

				// リブート
				close.Text = "再起動";
				// close_Click recognises the reboot state only by the caption set just above, so
				// changing that text also means changing its StartsWith test.
				state.Text = MessageManager.REBOOT_MESSAGE;
				state.Update();
				close.Enabled = true;
			} catch(Exception e) {
				// どこかで失敗したら、中断
				this.AbortUpdate(MessageManager.UPDATE_ABORTED + "\n\n" + e.Message);
				// An exception from any step ends the run, with its message shown two lines below
				// UPDATE_ABORTED.
				return -1;
			}
			// start_Click ignores the 0 or -1 result.
			return 0;
		}

		/// <summary>
		/// ハンドラ「スタートボタン click」
		/// </summary>
		private void start_Click(object sender, System.EventArgs e)
		{
			// Start is disabled before the run and never enabled again, so it works only once per
			// window.
			start.Enabled = false;
			this.ExecuteUpdate();
		}

		/// <summary>
		/// アップデート中断
		/// </summary>
		private void AbortUpdate(string message)
		{
			state.Text = (message != null) ? message : "";
			state.Update();
			UpdateManager.ClearStartUp(appName);
			// This blocks the UI thread for 3 s so the message can be read before the form closes.
			Thread.Sleep(3000);
			this.Close();
		}

		/// <summary>
		/// ハンドラ「終了ボタン click」
		/// </summary>
		private void close_Click(object sender, System.EventArgs e)
		{
			if(close.Text.StartsWith("再起動")) {
				// The result of DoExitWindows is ignored, so the form closes whether or not the
				// reboot request was accepted.
				ShutdownLibWrap.DoExitWindows(ShutdownLibWrap.Reboot);
			}
			this.Close();
		}
	}
}
