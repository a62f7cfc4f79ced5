/*
 * Menu panel that holds the invite, accept-invite, random-match and back button objects and adds
 * no behaviour beyond UiMenuPanel.
 */
using UI.MainMenuControllers;
using UnityEngine;
using UnityEngine.UI;

namespace Multiplayer
{
    public class UiMultiplayerMenu : UiMenuPanel
    {
        public GameObject InviteFriendButton;
        public GameObject AcceptInviteButton;
        public GameObject RandomMatchButton;

        public GameObject BackButton;
    }
}
