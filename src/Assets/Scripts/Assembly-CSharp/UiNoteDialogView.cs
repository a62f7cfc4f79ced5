/*
 * Shows a title and subtitle set through SetText, with a button that closes the dialog.
 */
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.GameDialogs
{
	public class UiNoteDialogView : UiBaseDialogView
	{
		public GameObject CloseWindowButton;

		public UILabel TitleLabel;

		public UILabel SubtitleLabel;

		protected override void OnInitialize()
		{
			base.OnInitialize();
			UIEventListener.Get(CloseWindowButton).onClick += CloseWindow;
		}

		public void SetText(string title, string subtitle)
		{
			TitleLabel.text = title;
			SubtitleLabel.text = subtitle;
		}

		private void CloseWindow(GameObject go)
		{
			Close();
		}
	}
}
