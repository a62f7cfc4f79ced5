/*
 * About screen whose back button reopens the main menu panel and destroys this one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.MainMenuControllers
{
    public class UiAboutPanel : UiMenuPanel
    {
        public UiMenuButton BackButton;

        void Start () {
            // Because the wiring runs on Start, the panel works as soon as it is created, with no
            // caller passing parameters.
            Init(null);
        }

        public override void Init(Dictionary<string, object> param = null)
        {
            base.Init(param);
            UIEventListener.Get(BackButton.gameObject).onClick = BackButtonClicked;
        }

        private void BackButtonClicked(GameObject go)
        {
            ShowPanel("MainMenuPanel");
            Hide();
        }
    }
}
