/*
 * When the player uses the object, it shows a localized notification saying why it is locked, and
 * falls back to a default text key when none is set.
 */
using Controllers;
using UnityEngine;

namespace Models.Interactive
{
    public class LockedUsableObject : MonoBehaviour
    {
        [SerializeField] private string _lockCauseLocalazeText;

        public void OnPlayerUseObject()
        {
            var player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            
            if (player != null)
            {
                player.PlayerUiController.ShowNotification(
                    Localization.Get(!string.IsNullOrEmpty(_lockCauseLocalazeText) ? _lockCauseLocalazeText : "ui-dont_have_skills_to_use"), 3);
            }
        }
    }
}
