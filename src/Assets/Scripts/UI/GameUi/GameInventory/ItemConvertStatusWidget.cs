/*
 * Shows the conversion progress of a startable object: the item being processed, a progress bar,
 * the remaining time, and a skip button with its price. SetStatusData stores the object, which the
 * skip button acts on, and its work status, which Update reads every frame to show or hide the
 * root and fill in the values.
 */
using Models.Interactive.Interfaces;
using UI.GameUi.HUD;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    public class ItemConvertStatusWidget : UiBaseWidget
    {
        public UISprite InnerResourceIcon;
        public UISprite FullProgressFilledSprite;
        public UILabel FullProgressTimeInfoLabel;
        public GameObject SkipButton;
        public UILabel SkipPriceLabel;

        private IStartable _startableObject;
        private Models.Interactive.ItemProcessStatus _processStatus;

        protected override void OnInitialize()
        {
            // The handler calls into the object passed to SetStatusData, so SetStatusData has to
            // run before the skip button is pressed.
            UIEventListener.Get(SkipButton).onClick += OnSkipButtonClicked;
        }

        public void SetStatusData(IStartable startableObject)
        {
            _startableObject = startableObject;
            _processStatus = startableObject.GetWorkStatus();
        }

        void Update()
        {
            // With no status yet, or no item being processed, the whole widget stays hidden.
            if (_processStatus != null)
            {
                if (_processStatus.MainItemProcessing != Models.Items.ItemBase.ItemBaseNull)
                {
                    if (!IsEnabled())
                        Root.SetActive(true);
                    SkipPriceLabel.text = _processStatus.SkipPrice.ToString();
                    UpdateInnerItemIconSprite();
                    // For example, 30 of 120 seconds done gives a fill of 0.25, and the label
                    // shows the remaining 90 seconds as a localized span.
                    FullProgressFilledSprite.fillAmount = _processStatus.CurrentResourceConversionTime / _processStatus.FullResourceConversionTime;
                    FullProgressTimeInfoLabel.text = GameHelper.GetLocalizedTimeSpan(_processStatus.FullResourceConversionTime - _processStatus.CurrentResourceConversionTime);
                }
                else
                {
                    if (IsEnabled())
                        Root.SetActive(false);
                }
            }
            else
            {
                if (IsEnabled())
                    Root.SetActive(false);
            }
        }

        /// <summary>
        /// The icon's enabled flag doubles as a marker that a sprite has been assigned. The sprite
        /// is set and resized only on first show or when the processed item's sprite name differs,
        /// not on every frame.
        /// </summary>
        private void UpdateInnerItemIconSprite()
        {
            if (_processStatus.MainItemProcessing != Models.Items.ItemBase.ItemBaseNull)
            {
                if (!InnerResourceIcon.enabled)
                {
                    GameHelper.SetSprite(InnerResourceIcon, _processStatus.MainItemProcessing.BaseProperties.Icon);
                    GameHelper.SetSpriteSizeByHeight(InnerResourceIcon, 100, 100);
                    InnerResourceIcon.enabled = true;
                }
                else if (InnerResourceIcon.spriteName != GameHelper.GetSpriteName(_processStatus.MainItemProcessing.BaseProperties.Icon))
                {
                    GameHelper.SetSprite(InnerResourceIcon, _processStatus.MainItemProcessing.BaseProperties.Icon);
                    GameHelper.SetSpriteSizeByHeight(InnerResourceIcon, 100, 100);
                }
            }
            else
            {
                if (InnerResourceIcon.enabled)
                    InnerResourceIcon.enabled = false;
            }
        }

        private void OnSkipButtonClicked(GameObject go)
        {
            _startableObject.SkipIteration();
        }
    }
}
