/*
 * Base for HUD widgets. It holds the GameManager and a Root object that Enable and Disable show or
 * hide. Initialize stores the manager before calling the OnInitialize hook, so subclasses can read
 * GameManager there.
 */
using Assets.Scripts.Controllers;
using UnityEngine;

namespace Assets.Scripts.UI.HUD
{
    public class UiBaseWidget : MonoBehaviour
    {
        public GameObject Root;
        protected GameManager GameManager;

        public void Initialize(GameManager gameManager)
        {
            GameManager = gameManager;
            OnInitialize();
        }

        protected virtual void OnInitialize()
        {
        }

        /// <summary>
        /// Only Root is toggled, not this component's GameObject. Subclass Update methods check
        /// Root's state themselves.
        /// </summary>
        public void Enable()
        {
            Root.SetActive(true);
        }

        public void Disable()
        {
            Root.SetActive(false);
        }
    }
}
