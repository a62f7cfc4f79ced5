namespace UI.UiBaseControllers
{
    using System;
    using System.Collections.Generic;
    using Controllers;
    using UnityEngine;

    /// <summary>
    /// Base of every screen, panel and dialog: opened by DisplayManager from its prefab with show parameters.
    /// </summary>
    public class UiBaseView : MonoBehaviour
    {
        public GameObject Root;

        public Action<UiBaseView> OnCloseAction;

        protected GameManager GameManager;
        protected Dictionary<string, object> ShowParams;

        public void Initialize(Dictionary<string, object> showParams)
        {
            GameManager = GameManager.Instance;
            ShowParams = showParams;
            if (Root == null)
            {
                Root = gameObject;
            }

            OnInitialize();
            OnOpen();
        }

        protected virtual void OnInitialize()
        {
        }

        protected virtual void OnOpen()
        {
        }

        public virtual void Close()
        {
            OnClose();

            if (OnCloseAction != null)
            {
                OnCloseAction(this);
            }

            Destroy(gameObject);
        }

        public virtual void OnClose()
        {
        }
    }
}
