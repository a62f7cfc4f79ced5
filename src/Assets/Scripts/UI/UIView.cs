/*
 * Base class for NGUI windows: Init stores the GameManager and resets the flags, and Show and Hide
 * switch the Root object on or off for hideable views. Hide destroys a non-hideable view outright,
 * and Hideable stays false unless a subclass sets it.
 */
using Controllers;
using UnityEngine;

namespace UI {
    public class UIView : MonoBehaviour {
        public GameObject Root;

        public bool LockMovement { get; protected set; }

        public bool Hideable { get; protected set; }
        
        public bool IsShowing { get; protected set; }

        protected GameManager GameManager;

        public bool LeftSideSingle { get; protected set; }
        public bool RightSideSingle { get; protected set; }
        public bool CenterSideSingle { get; protected set; }

        public virtual void Init(GameManager gameManager) {
            GameManager = gameManager;
            LockMovement = true;
            IsShowing = true;
            CenterSideSingle = false;
            LeftSideSingle = false;
            RightSideSingle = false;
        }

        public virtual bool Show() {
            // Only a hidden, hideable view is activated, and every other case returns true
            // unchanged. With a side-single flag set, DisplayManager may refuse. For example, a
            // hidden hideable view with LeftSideSingle set and CanShow false returns false and
            // leaves Root inactive.
            if (Hideable && !IsShowing) {
                if (CenterSideSingle || LeftSideSingle || RightSideSingle) {
                    if (!GameManager.DisplayManager.CanShow(this)) {

                        return false;
                    }
                }
                Root.SetActive(true);
                IsShowing = true;
            }
            return true;
        }

        public virtual void Hide() {
            if (Hideable) {
                if (IsShowing) {
                    Root.SetActive(false);
                    IsShowing = false;
                }
            } else {
                Destroy(gameObject);
            }
        }

        private void Update() {
        }
    }
}
