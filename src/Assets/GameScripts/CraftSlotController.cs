/*
 * One row of the crafting list, tied to one item and a batch amount that the plus and minus
 * buttons change. Init fills the texts, subscribes to the craft controller's start and end events
 * to show or hide the progress widgets, and wires the buttons; it must run before the first
 * Update, because UpdateProgress reads _gameManager. Clicked sends the item and amount to the
 * craft controller. Each frame, Update redraws the countdown while the player's current craft item
 * name equals this slot's item name.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.LanguageSystem;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.UI.Craft
{
    public class CraftSlotController : MonoBehaviour
    {
        public UISprite IconSprite;
        public UILabel NameLabel;
        public UILabel DescriptionLabel;
        public List<UILabel> RecipeLabels;
        public UISprite CraftProgressSprite;
        public UILabel CraftProgressLabel;

        public Color PositiveColor;
        public Color NegativeColor;
        public Color PositiveEffectColor;
        public Color NegativeEffectColor;

        public UILabel AmountLabel;
        public GameObject PlusButton;
        public GameObject MinusButton;

        private ItemBase _item;
        private GameManager _gameManager;
        private int _amount;

        public void Init(ItemBase item, GameManager gameManager)
        {
            _gameManager = gameManager;
            _item = item;
            // The batch starts at 1 and the minus button never takes it lower, so recipe totals
            // are never zero.
            _amount = 1;

            AmountLabel.text = _amount.ToString();
            IconSprite.spriteName = _item.IconSprite;
            NameLabel.text = Localization.Get(_item.LocalizedName);
            DescriptionLabel.text = Localization.Get(_item.Description);
            // Recipe labels are filled here and again after every amount change, since needed
            // totals scale with _amount.
            UpdateView();

            CraftProgressSprite.enabled = false;
            CraftProgressLabel.enabled = false;
            _gameManager.Player.MainHud.CraftController.StartCraftAction += StartCraftAction;
            _gameManager.Player.MainHud.CraftController.EndCraftAction += EndCraftAction;
        
            UIEventListener.Get(PlusButton).onClick += OnPlusButtonClick;
            UIEventListener.Get(MinusButton).onClick += OnMinusButtonClick;
        }

        private void OnPlusButtonClick(GameObject go)
        {
            _amount++;
            AmountLabel.text = _amount.ToString();
            UpdateView();
        }

        private void OnMinusButtonClick(GameObject go)
        {
            if (_amount > 1)
            {
                _amount--;
                AmountLabel.text = _amount.ToString();
                UpdateView();
            }
        }

        private void EndCraftAction(ItemBase itemBase, int amount)
        {
            // These events fire for every craft, so only the slot whose item name matches shows or
            // hides its progress widgets.
            if (itemBase.Name == _item.Name)
            {
                CraftProgressSprite.enabled = false;
                CraftProgressLabel.enabled = false;
            }
        }

        void StartCraftAction(ItemBase itemBase, int amount)
        {
            if (itemBase.Name == _item.Name)
            {
                CraftProgressSprite.enabled = true;
                CraftProgressLabel.enabled = true;
            }
        }

        public void Clicked()
        {
            _gameManager.Player.MainHud.CraftController.Craft(_item, _amount);
        }


   
        private void UpdateProgress()
        {
            // An empty or null current craft item means nothing is crafting, and the progress
            // widgets keep their last values.
            if (!string.IsNullOrEmpty(_gameManager.Player.CurrentCraftItem) && _gameManager.Player.CurrentCraftItem == _item.Name)
            {
                TimeSpan currSpan = DateTime.Now - _gameManager.Player.StartCraftTime;
                double ms = currSpan.TotalMilliseconds;
                // Total time covers the whole batch: CraftTime 10 s and amount 3 give 30000 ms, so
                // after 12000 ms normTime is 0.4 and the fill below is 0.6.
                float normTime = (float) ms / (_item.CraftTime * _gameManager.Player.currentCraftItemAmount * 1000);

                // Clamping keeps the fill within 0..1 once the elapsed time passes the total or
                // the start time lies ahead of now.
                if (normTime > 1)
                    normTime = 1;
                else if (normTime < 0)
                    normTime = 0;

                CraftProgressSprite.fillAmount = 1.0f - normTime;

                // Remaining whole seconds for the batch, e.g. 30 - 12 = 18, shown as "18".
                CraftProgressLabel.text = GetTime(_item.CraftTime * _gameManager.Player.currentCraftItemAmount - (int) currSpan.TotalSeconds);
            }
        }

        /// <summary>
        /// Drops leading units that are zero: 3725 gives "01:02:05", 125 gives "02:05", and 45
        /// gives "45".
        /// </summary>
        private string GetTime(int seconds)
        {
            if (seconds / 3600 > 0)
                return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, (seconds / 60) % 60, seconds % 60);
            if ((seconds / 60) % 60 > 0)
                return string.Format("{0:00}:{1:00}", (seconds / 60) % 60, seconds % 60);
            return string.Format("{0:00}", seconds % 60);
        }

        public void UpdateView()
        {
            // Each recipe line reads "name needed (owned)", with needed equal to the per-unit
            // count times _amount; e.g. 2 per unit, amount 3 and 5 owned give "6 (5)" in the
            // negative colors.
            if (_item.Recipe != null && _item.Recipe.Count > 0)
            {
                int i = 0;
                // Labels are filled in recipe order, so RecipeLabels needs at least as many
                // entries as the recipe has.
                foreach (KeyValuePair<ItemBase, int> pair in _item.Recipe)
                {
                    int amount = _gameManager.Player.Inventory.GetAmountResource(pair.Key.GetType());
                    RecipeLabels[i].text = Localization.Get(pair.Key.LocalizedName) + " " + (pair.Value * _amount).ToString() + " (" + amount.ToString() + ")";
                    RecipeLabels[i].color = amount < pair.Value * _amount ? NegativeColor : PositiveColor;
                    RecipeLabels[i].effectColor = amount < pair.Value * _amount ? NegativeEffectColor : PositiveEffectColor;
                    i++;
                }

                // Labels beyond the recipe's entries are blanked so text left from earlier content
                // does not remain.
                for (int j = i; j < RecipeLabels.Count; j ++)
                    RecipeLabels[j].text = String.Empty;
            }
            else
            {
                foreach (var recipeLabel in RecipeLabels)
                {
                    recipeLabel.text = String.Empty;
                }
            }
        }

        void Update()
        {
            UpdateProgress();
        }
    }
}
