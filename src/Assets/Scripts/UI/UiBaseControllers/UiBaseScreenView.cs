/*
 * A screen view that tracks its screen mode with a one-step history and owns the lists of its open
 * panels and dialogs. Close shuts every listed dialog, then every listed panel, then the screen
 * itself.
 */
namespace UI.UiBaseControllers
{
    using System.Collections.Generic;
    using UI.UiHelpScripts.Tooltips;
    using UnityEngine;

    /// <summary>
    /// The one opened screen: holds the roots where its panels and dialogs are opened and the lists of them.
    /// </summary>
    public class UiBaseScreenView : UiBaseViewHideable
    {
        public GameObject PanelsRoot;
        public GameObject DialogsRoot;
        public GameObject TooltipsRoot;

        public List<UiBasePanelView> OpenedPanelViews = new List<UiBasePanelView>();
        public List<UiBaseView> OpenedDialogViews = new List<UiBaseView>();

        protected string ScreenMode;

        public string PreviousScreenMode { get; protected set; }

        // Set by the screen modes that keep the player from moving.
        public bool LockMovement { get; protected set; }

        public virtual void SetScreenMode(string screenModeName)
        {
            // Only one step is remembered. After A, B, C the previous mode is B; switching back
            // goes to B and makes C previous, so calling it twice toggles between B and C.
            PreviousScreenMode = ScreenMode;
            ScreenMode = screenModeName;
        }

        public virtual void SetScreenModeIfItsNotEqualsCurrent(string screenModeName)
        {
            // Skipping an unchanged mode keeps PreviousScreenMode from being overwritten with the
            // current mode.
            if (ScreenMode != screenModeName)
            {
                SetScreenMode(screenModeName);
            }
        }

        public void SwitchToPreviousScreenMode()
        {
            SetScreenMode(PreviousScreenMode);
        }

        public virtual UIbaseTooltip ShowTooltip(UiTooltipType tooltipType, object dataModel, Dictionary<string, object> showParams)
        {
            // Returns no tooltip unless a subclass overrides this.
            return null;
        }

        public override void Close()
        {
            // The loop runs over a copy, so it still works if a view's Close changes the list;
            // destroyed entries compare equal to null and are skipped.
            foreach (var dialog in OpenedDialogViews.ToArray())
            {
                if (dialog != null)
                {
                    dialog.Close();
                }
            }

            // Panels are closed after dialogs, and the screen itself only after both.
            foreach (var panel in OpenedPanelViews.ToArray())
            {
                if (panel != null)
                {
                    panel.Close();
                }
            }

            base.Close();
        }
    }
}
