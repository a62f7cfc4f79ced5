/*
 * Groups the icon, title, level label, progress label and progress sprite of one upgradable stat.
 * Initialize just delegates to UpdateView.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameWidgets
{
    public class UpgradableStatView : MonoBehaviour
    {
        public UISprite StatIcon;
        public UILabel StatTitle;
        public UILabel StatLevelInfo;
        public UILabel StatProgressInfo;
        public UISprite StatProgressSprite;

        public void Initialize()
        {
            UpdateView();
        }

		public void UpdateView()
		{
		}
    }
}
