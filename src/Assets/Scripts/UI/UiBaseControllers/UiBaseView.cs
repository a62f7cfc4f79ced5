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

        protected UiBaseScreenView CurrentScreen
        {
            get { return GameManager.DisplayManager.GetCurrentScreenView(); }
        }

        public void Initialize()
        {
            Initialize(null);
        }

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

        /// <summary>
        /// Called every frame while the view is open: for the screen by DisplayManager, for panels and dialogs by themselves.
        /// </summary>
        public virtual void OnUpdate(float deltaTime)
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

        /// <summary>
        /// Closes the view at the end of its closing animation (the views have none here: it closes at once).
        /// </summary>
        protected void AnimatedClose()
        {
            Close();
        }

        public virtual void OnClose()
        {
        }
    }
}
