/*
 * Holds the Japanese status texts that FormSH writes into its status label as the update moves
 * through its steps. Most are compile-time constants; two are static fields set in the static
 * constructor. The texts spell out the product name and versions literally, so a version change
 * means editing the strings themselves.
 */
namespace Ixtevik.STVDigitalUpdater
{
	/// <summary>
	/// StationTV Digital メッセージ管理の概要の説明です。
	/// </summary>
	internal class MessageManager
	{
		private const string APP_NAME = "StationTV Digital";
		private const string APP_VERSION = "Ver P2.1";
		private const string APP_PREV_VERSION = "Ver P2.0";

		public const string UPDATE_ANNOUNCEMENT = "”本アプリケーションは、StationTV Digital Ver P2.0から、Ver P2.1へのアップデートを行います。アップデート後は、以前のバージョンに戻すことはできません。”\n\n上記にご同意いただける場合は、「スタート」を押してください。\n(アップデート終了後、再起動が必要です。起動しているほかのアプリケーションを終了してください。)";
		public const string APP_CLOSING = "StationTV Digital を終了しています。";
		public const string APP_UNINSTALLING = "古いアプリケーションをアンインストールしています。";
		public const string APP_UPDATING = "アプリケーションをインストールしています。";
		public const string EXTENSION_INSTALLING = "アプリケーションを追加インストールしています。";
		public const string DRIVER_UPDATING = "ドライバをインストールしています。";
		public const string FIRMWARE_UPDATING = "ファームウェアをアップデートしています。";
		/// <summary>
		/// Used only when the firmware tool exits non-zero; other failures show UPDATE_ABORTED.
		/// </summary>
		public const string FIRMWARE_UPDATE_FAILED = "アップデートに失敗しました。";
		public const string REBOOT_MESSAGE = "アップデートを完了するには、本機の再起動が必要です。\n再起動を行わずに StationTV Digital を起動すると、本機が正常動作しなくなりますので、必ず再起動を行ってください。";
		/// <summary>
		/// This is the shared failure text; FormSH appends the exception message after two newlines
		/// when a step throws.
		/// </summary>
		public const string UPDATE_ABORTED = "システム状態が不正です。\nアップデートを中止します。";
		public const string UPDATE_COMPLETED = "アップデートが完了しました。";

		/// <summary>
		/// Unlike the constants, these are static fields filled by the static constructor, which
		/// runs before the class is first used.
		/// </summary>
		public static string UPDATE_START;
		public static string UPDATE_RESUME;

		/// <summary>
		/// MessageManager
		/// </summary>
		static MessageManager()
		{
			MessageManager.UPDATE_START = "StationTV Digital Ver P2.1 のアップデートを開始します。\nアップデート終了後、再起動がかかります。\n起動しているほかのアプリケーションを終了し、スタートボタンを押してください。";
			MessageManager.UPDATE_RESUME = "StationTV Digital Ver P2.1 のアップデートの続きが必要です。\nアップデート終了後、再起動がかかります。\n起動しているほかのアプリケーションを終了し、スタートボタンを押してください。";
		}
	}
}
