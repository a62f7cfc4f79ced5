using System;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.UiHelpScripts
{
    /// <summary>
    /// The "skip" sign shown over a scripted scene: while the current event of the scene may be skipped
    /// its button is shown, and a click on it tells the scene to skip that event.
    /// </summary>
    public class SkipSceneSignController : UiBasePanelView
    {
        public GameObject SkipButton;

        public Action OnSkipClicked;

        protected override void OnInitialize()
        {
            UIEventListener.Get(SkipButton).onClick += SkipButtonClicked;
        }

        public void EnableSkipButton()
        {
            SkipButton.SetActive(true);
        }

        public void DisableSkipButton()
        {
            SkipButton.SetActive(false);
        }

        private void SkipButtonClicked(GameObject go)
        {
            if (OnSkipClicked != null)
            {
                OnSkipClicked();
            }
        }
    }
}
