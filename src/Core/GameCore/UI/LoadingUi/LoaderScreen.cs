/*
 * Loading screen that takes the scene-load AsyncOperation from the scenes manager on show, copies
 * its progress to the bar each frame, and disables the bar once it finishes. When a level loads,
 * OnLevelWasLoaded hides the content and the bar immediately and starts a fade of the root widget,
 * which closes the panel at the end. Callers can also set the fill amount, a bar text and a player
 * id.
 */
using System.Collections;
using UI.UiBaseControllers;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.LoadingUi
{
    public class LoaderScreen : UiBasePanelView
    {
        public UITexture LoaderBackgroundImage;
        public GameObject LoaderContent;
        public UILabel PlayerIdText;
        public UiProgressBarController LoadingBar;


        private AsyncOperation _loadLevelAsyncOperation;
        /// <summary>
        /// Set while an unfinished operation is seen, so the bar is disabled once when loading ends
        /// rather than every frame.
        /// </summary>
        private bool _loadingLevel = false;

        protected override void OnShow()
        {
            _loadLevelAsyncOperation = GameManager.DataManager.MainGameLogic.GameScenesManager.LoadingAsyncOperation;
        }

        public void SetProgressBarFillAmount(float fillAmount)
        {
            LoadingBar.SetFillAmount(fillAmount);
        }

        public void SetProgressBarFillAmount(float fillAmount, string textToShow)
        {
            LoadingBar.SetFillAmount(fillAmount, textToShow);
        }

        public void ShowPlayerId(string playerId)
        {
            // A null or empty id clears the label.
            if (!string.IsNullOrEmpty(playerId))
            {
                PlayerIdText.text = "Player Id: " + playerId;
            }
            else
            {
                PlayerIdText.text = string.Empty;
            }
        }

        public void HideScreen()
        {
            // The fade changes only the root widget's alpha, so the content and bar are hidden
            // immediately while the background fades.
            StartCoroutine(FadeBackground());

            LoaderContent.SetActive(false);
            LoadingBar.Disable();
        }

        private void OnLevelWasLoaded(int level)
        {
            HideScreen();
        }

        private IEnumerator FadeBackground()
        {
            // Waits one second, then fades alpha from 1 to 0 over two seconds. For example, 0.5 s
            // into the fade, alpha is 1.5 / 2 = 0.75.
            yield return new WaitForSeconds(1f);
            float fadeTimeMax = 2.0f;
            float fadeTime = fadeTimeMax;
            UIWidget rootWidget = Root.GetComponent<UIWidget>();

            while (fadeTime > 0)
            {
                rootWidget.alpha = fadeTime/fadeTimeMax;
                yield return new WaitForEndOfFrame();
                // Subtracts each frame's deltaTime, so the fade time follows real frame durations.
                fadeTime -= Time.deltaTime;
            }

            // Closes the panel once alpha reaches 0.
            Close();
        }

        private void Update()
        {
            CheckIfLoadingLevel();
        }

        private void CheckIfLoadingLevel()
        {
            // Only a stored operation that has not finished updates the bar.
            if (_loadLevelAsyncOperation != null && !_loadLevelAsyncOperation.isDone)
            {
                LoadingBar.SetFillAmount(_loadLevelAsyncOperation.progress);
                _loadingLevel = true;
            }
            else if (_loadingLevel)
            {
                _loadingLevel = false;
                LoadingBar.Disable();
            }
        }
    }
}
