/*
 * Ratings panel whose exit button destroys it.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using UnityEngine;

namespace Assets.Scripts.UI.MainMenuControllers
{
    public class UiRatingsPanel : UiMenuPanel
    {
        public GameObject ExitButton;
        private GameManager _gameManager;

        /// <summary>
        /// Init is overridden without calling base, so a "GameManager" parameter is ignored; there
        /// is no Start, so whoever shows the panel must call Init.
        /// </summary>
        public override void Init(Dictionary<string, object> param = null)
        {
            _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
            UIEventListener.Get(ExitButton).onClick = ExitButtonClicked;
        }

        private void ExitButtonClicked(GameObject go)
        {
            Hide();
        }
    }
}
