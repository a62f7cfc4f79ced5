/*
 * Shows loading progress and then fades away. When shown, it picks up the scene manager's current
 * async load, and each frame it copies that load's progress into the bar. When a level finishes
 * loading, Unity's OnLevelWasLoaded calls HideScreen. HideScreen hides the content and the bar at
 * once and fades the background before closing the screen.
 */
using System.Collections;
using Assets.Scripts.UI.UiBaseControllers;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.LoadingUi
{
    public class LoaderScreen : UiBasePanelView {
        public UITexture LoaderBackgroundImage;
        public GameObject LoaderContent;
        public UiProgressBarController LoadingBar;

        private AsyncOperation _loadLevelAsyncOperation;
        /// <summary>
        /// Set while a load is in progress, so that the bar is disabled only once, on the first
        /// frame after the load ends.
        /// </summary>
        private bool _loadingLevel ;

        protected override void OnShow() {
            _loadLevelAsyncOperation = GameManager.DataManager.MainGameLogic.GameScenesManager.LoadingAsyncOperation;
        }

        public void SetProgressBarFillAmount(float fillAmount) {
            LoadingBar.SetFillAmount(fillAmount);
        }

        public void SetProgressBarFillAmount(float fillAmount, string textToShow) {
            LoadingBar.SetFillAmount(fillAmount,textToShow);
        }


        public void HideScreen() {
            StartCoroutine(FadeBackground());
            LoaderContent.SetActive(false);
            LoadingBar.Disable();
        }

        private void OnLevelWasLoaded(int level) {
            HideScreen();
        }

        IEnumerator FadeBackground() {
            yield return new WaitForSeconds(1f);

            float fadeTimeMax = 2f;
            float fadeTime = fadeTimeMax;
            UIWidget rootWidget = Root.GetComponent<UIWidget>();
            // After a one second wait, alpha falls linearly from 1 to 0 over two seconds, e.g. 0.5
            // seconds into the fade it is 0.75.
            while (fadeTime>0f) {
                rootWidget.alpha = fadeTime / fadeTimeMax;
                yield return new WaitForEndOfFrame();
                fadeTime-= Time.deltaTime;
            }
            Close();
        }

        private void Update() {
            CheckIfLoadingLevel();
        }

        private void CheckIfLoadingLevel() {
            if(_loadLevelAsyncOperation!=null && !_loadLevelAsyncOperation.isDone) {
                LoadingBar.SetFillAmount(_loadLevelAsyncOperation.progress);
                _loadingLevel = true;
            } else {
                if(_loadingLevel) {
                    _loadingLevel = false;
                    LoadingBar.Disable();
                }
            }
        }


    }
}
