/*
 * Base class for HUD widgets: it holds the Root object that is shown or hidden and a GameManager
 * reference, and it provides overridable hooks for initialization, enabling, disabling and
 * per-frame updates. Initialize stores GameManager before calling OnInitialize, so subclasses can
 * use it there. Initialized only becomes true afterwards.
 */
namespace Assets.Scripts.UI.GameUi.HUD
{
    using Controllers;
    using UnityEngine;

    public class UiBaseWidget : MonoBehaviour
    {
        public GameObject Root;

        protected GameManager GameManager;

        protected bool Initialized;

        public void Initialize()
        {
            GameManager = GameManager.Instance;
            OnInitialize();
            Initialized = true;
        }

        protected virtual void OnInitialize()
        {
        }

        public void Enable()
        {
            Root.SetActive(true);
            OnWidgetEnable();
        }

        protected virtual void OnWidgetEnable()
        {
            
        }

        /// <summary>
        /// With animated set to true, only OnWidgetDisable runs and Root is left active. The
        /// non-animated path deactivates Root before calling the hook.
        /// </summary>
        public void Disable(bool animated=false)
        {
            if (animated)
            {
                OnWidgetDisable();
            }
            else
            {
                Root.SetActive(false);
                OnWidgetDisable();
            }
        }

        protected virtual void OnWidgetDisable()
        {
            
        }

        public bool IsEnabled()
        {
            return Root.activeSelf;
        }

        /// <summary>
        /// Forwards the frame delta every frame that this component's own GameObject is active.
        /// This is tied to that GameObject and not to Root.
        /// </summary>
        private void Update()
        {
            OnUpdate(Time.deltaTime);
        }

        protected virtual void OnUpdate(float timeDelta)
        {
        }
    }
}
