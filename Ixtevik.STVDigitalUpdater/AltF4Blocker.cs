/*
 * Cancels a form close that comes right after Alt+F4. It remembers whether the last KeyDown on the
 * form or the listed controls was F4 with Alt held, and cancels the form's Closing event when it
 * was. Each Closing clears the flag, so only that one close is blocked.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace Ixtevik.STVDigitalUpdater
{
	/// <summary>
	/// AltF4Blocker の概要の説明です。
	/// </summary>
	internal class AltF4Blocker
	{
		private bool isAltF4Down = false;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public AltF4Blocker(Form form, Control[] controls)
		{
			if(form == null) {
				return;
			}

			form.KeyDown += new KeyEventHandler(FilterKeyEvent);
			form.Closing += new CancelEventHandler(BlockEvent);

			if(controls != null) {
				for(int i = 0; i < controls.Length; ++i) {
					// The child controls get the handler too, because a focused control, not the
					// form, receives KeyDown unless KeyPreview is set.
					controls[i].KeyDown += new KeyEventHandler(FilterKeyEvent);
				}
			}
		}

		/// <summary>
		/// フィルターハンドラ
		/// </summary>
		private void FilterKeyEvent(object sender, KeyEventArgs e)
		{
			// Alt-F4を押したら、Blockフラッグを立てる
			if(e.KeyCode == Keys.F4 && e.Alt == true) {
				isAltF4Down = true;
			} else {
				isAltF4Down = false;
			}
		}

		/// <summary>
		/// ブロッキングハンドラ
		/// </summary>
		private void BlockEvent(object sender, CancelEventArgs e)
		{
			// ブロックフラッグが立っていたら、閉じるのをブロックする
			if(isAltF4Down) {
				e.Cancel = true;
			}
			// 今回のイベントに対するフラッグのクリアだけはやっとく
			isAltF4Down = false;
		}
	}
}
