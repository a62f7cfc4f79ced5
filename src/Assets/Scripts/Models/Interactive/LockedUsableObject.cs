/*
 * Shows the player a localized message when they use a locked object. An empty key falls back to
 * "ui-dont_have_skills_to_use".
 */
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Models.Interactive
{
    public class LockedUsableObject : MonoBehaviour
    {
        [SerializeField] string _lockCauseLocalazeText;

        public void OnPlayerUseObject()
        {
            var pvc = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;

            // When there is no current player, nothing is shown.
            if (pvc != null)
            {
                pvc.PlayerUiController.ShowLogText(Localization.Get(!string.IsNullOrEmpty(_lockCauseLocalazeText) ? _lockCauseLocalazeText : "ui-dont_have_skills_to_use"));
            }
        }
    }
}
