/*
 * Simple note dialog: SetText fills a title label and a subtitle label, and the close button
 * closes the dialog.
 */
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameDialogs
{
    public class UiNoteDialogView : UiBaseDialogView
    {
        public GameObject CloseWindowButton;
        public UILabel TitleLabel;
        public UILabel SubtitleLabel;

        protected override void OnInitialize()
        {
            UIEventListener.Get(CloseWindowButton).onClick += CloseWindow;
        }

        /// <summary>
        /// Overwrites both labels each call, so it can refill an already open note.
        /// </summary>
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
