/*
 * Base for menu panels created at runtime. ShowPanel adds a panel under the first UIRoot by
 * reference name and returns its UiMenuPanel component. Init reads optional parameters, and Hide
 * destroys the panel, so each panel that is shown is used once.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using UnityEngine;

namespace Assets.Scripts.UI.MainMenuControllers
{
    public class UiMenuPanel : MonoBehaviour
    {
        protected GameManager GameManager;

        public static void ClearAllPanels()
        {
            foreach (var item in UIRoot.list[0].gameObject.GetComponentsInChildren<UiMenuPanel>())
            {
                Destroy(item.gameObject);
            }
        }

        public static UiMenuPanel ShowPanel(string panelName)
        {
            var panelObject = UIRoot.list[0].gameObject.AddChildFromReference(panelName);
            // Returns null if the created object has no UiMenuPanel component.
            return panelObject.GetComponent<UiMenuPanel>();
        }

        public virtual void Init(Dictionary<string, object> param = null)
        {
            if (param != null)
            {
                if (param.ContainsKey("GameManager"))
                {
                    // Only the "GameManager" key is read; a value of another type becomes null
                    // through the as-cast.
                    GameManager = param["GameManager"] as GameManager;
                }
            }
        }

        public virtual void Hide()
        {
            Destroy(gameObject);
        }
        
    }
}
