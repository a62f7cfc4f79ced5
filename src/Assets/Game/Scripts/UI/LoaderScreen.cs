/*
 * Full-screen loading overlay. Show makes it visible with a randomly chosen background, and
 * callers push progress through the bar. When a new scene finishes loading, the content hides at
 * once while the background fades out in a coroutine. IsEnabled stays true until the fade ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI
{
    public class LoaderScreen : MonoBehaviour
    {
        public UITexture LoaderBackground;
        public BoxCollider LoaderBackgroundCollider;
        public GameObject LoaderContent;
        public UILabel PlayerIdText;
        public UiProgressBarController LoadingBar;
        public List<Texture> BackgroundTextures;
 
        /// <summary>
        /// Holds the running fade so that Show can stop it; it is null when no fade is in progress.
        /// </summary>
        private Coroutine _fadeCoroutine;
 
        public bool IsEnabled { get; private set; }

        public void Initialize()
        {
            LoaderBackground.enabled = false;
            LoaderContent.SetActive(false);
            IsEnabled = false;
        }
 
        public void Show()
        {
            LoadingBar.Disable();
 
            if (_fadeCoroutine != null)
            {
                // Stopping mid-fade leaves the alpha partly lowered, so it is reset to 1
                // immediately afterwards.
                StopCoroutine(_fadeCoroutine);
                LoaderBackground.color = new Color(LoaderBackground.color.r, LoaderBackground.color.g, LoaderBackground.color.b, 1.0f);
                _fadeCoroutine = null;
            }
 
            if (BackgroundTextures.Count > 0)
            {
                // The int overload of Random.Range excludes the upper bound, so any index from 0
                // to Count - 1 can be picked; with an empty list the previous texture stays.
                LoaderBackground.mainTexture = BackgroundTextures[UnityEngine.Random.Range(0, BackgroundTextures.Count)];
            }
 
            LoaderBackground.enabled = true;
            LoaderBackgroundCollider.enabled = true;
                       
            LoaderContent.SetActive(true);
            IsEnabled = true;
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
            // A null or empty id clears the label instead of showing the prefix on its own.
            if (!String.IsNullOrEmpty(playerId))
            {
                PlayerIdText.text = "Player Id: " + playerId;
            }
            else
            {
                PlayerIdText.text = String.Empty;
            }
        }
 
        /// <summary>
        /// Unity calls this after a scene loads; the content and the bar disappear at once, while
        /// the background stays for the fade.
        /// </summary>
        private void OnLevelWasLoaded(int level)
        {
            _fadeCoroutine = StartCoroutine(FadeBackground());
            LoaderContent.SetActive(false);
            LoadingBar.Disable();
        }
 
        /// <summary>
        /// Через 1 секунду фэйдит фон загрузки за 2 секунды
        /// </summary>
        private IEnumerator FadeBackground()
        {
            yield return new WaitForSeconds(1.0f);
            const float fadeTimeMax = 2.0f;
            // Alpha is fadeTime / 2, so it falls from 1 toward 0 with frame time; one second into
            // the loop it is about 0.5.
            for (float fadeTime = fadeTimeMax; fadeTime > 0; fadeTime -= Time.deltaTime)
            {
                LoaderBackground.color = new Color(LoaderBackground.color.r, LoaderBackground.color.g, LoaderBackground.color.b, fadeTime / fadeTimeMax);
                yield return new WaitForEndOfFrame();
            }
            LoaderBackground.enabled = false;
            LoaderBackgroundCollider.enabled = false;
            // Alpha goes back to 1 while the background is hidden, so the next Show starts fully
            // opaque.
            LoaderBackground.color = new Color(LoaderBackground.color.r, LoaderBackground.color.g, LoaderBackground.color.b, 1.0f);
            IsEnabled = false;
            _fadeCoroutine = null;
        }
    }
}
