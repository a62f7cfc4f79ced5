/*
 * Shows the conversion progress of a startable object: the icon of the item being processed, a
 * fill bar, the remaining time and the skip price. SetStatusData stores the object and fetches its
 * status once. Update polls that status every frame and shows the root only while an item is being
 * processed. The skip button, wired in OnInitialize, calls SkipIteration on the stored object.
 */
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.Models.Interactive.Interfaces;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    using Assets.Scripts.Models.Items;
    using Assets.Scripts.UI.GameUi.HUD;
    using Assets.Scripts.UI.UiHelpScripts;

    public class ItemConvertStatusWidget : UiBaseWidget
    {
        public UISprite InnerResourceIcon;
        public UISprite FullProgressFilledSprite;
        public UILabel FullProgressTimeInfoLabel;
        public GameObject SkipButton;
        public UILabel SkipPriceLabel;

        private IStartable _startableObject;
        private ItemProcessStatus _processStatus;

        protected override void OnInitialize()
        {
            // The click handler is added once at initialization; OnSkipButtonClicked uses the
            // object given to the latest SetStatusData.
            UIEventListener.Get(SkipButton).onClick += OnSkipButtonClicked;
        }

        public void SetStatusData(IStartable startableObject)
        {
            _startableObject = startableObject;
            _processStatus = startableObject.GetWorkStatus();
        }

        void Update()
        {
            // The root is hidden both when no status was set and when nothing is processing;
            // SetActive is called only on a state change.
            if (_processStatus != null)
            {
                if (_processStatus.ItemProcessing != ItemBase.ItemBaseNull)
                {
                    if (!IsEnabled())
                    {
                        Root.SetActive(true);
                    }
                    // The label mirrors SkipPrice each frame; the click handler below does not
                    // read it.
                    SkipPriceLabel.text = _processStatus.SkipPrice.ToString();
                    UpdateInnerItemIconSprite();
                    // CurrentResourceConversionTime is the elapsed part; for example, 45 of 60
                    // fills the bar to 0.75 and the label shows the localized remaining 15.
                    FullProgressFilledSprite.fillAmount = _processStatus.CurrentResourceConversionTime / _processStatus.FullResourceConversionTime;
                    FullProgressTimeInfoLabel.text = GameHelper.GetLocalizedTimeSpan(_processStatus.FullResourceConversionTime - _processStatus.CurrentResourceConversionTime);
                }
                else if (IsEnabled())
                {
                    Root.SetActive(false);
                }
            }
            else if (IsEnabled())
            {
                Root.SetActive(false);
            }
        }

        /// <summary>
        /// Changes the sprite and resizes it to 100 only when the icon was hidden or the processed
        /// item's icon name differs, so unchanged frames do no resizing.
        /// </summary>
        private void UpdateInnerItemIconSprite()
        {
            if (_processStatus.ItemProcessing != ItemBase.ItemBaseNull)
            {
                if (!InnerResourceIcon.enabled)
                {
                    InnerResourceIcon.spriteName = _processStatus.ItemProcessing.BaseProperties.Icon;
                    GameHelper.SetSpriteSizeByHeight(InnerResourceIcon, 100, 100);
                    InnerResourceIcon.enabled = true;
                }
                else if (InnerResourceIcon.spriteName != _processStatus.ItemProcessing.BaseProperties.Icon)
                {
                    InnerResourceIcon.spriteName = _processStatus.ItemProcessing.BaseProperties.Icon;
                    GameHelper.SetSpriteSizeByHeight(InnerResourceIcon, 100, 100);
                }
            }
            else if (InnerResourceIcon.enabled)
            {
                InnerResourceIcon.enabled = false;
            }
        }

        private void OnSkipButtonClicked(GameObject go)
        {
            // Forwards the click to the startable object stored by SetStatusData.
            _startableObject.SkipIteration();
        }
    }
}
