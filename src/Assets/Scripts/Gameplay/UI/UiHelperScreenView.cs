/*
 * Paged help window that cycles through a fixed set of topic keys and shows an image and a
 * localized description for each one. Init wires the buttons, records the icon's starting height,
 * fills in the first topic and freezes player movement. Prev and Next change the shared index and
 * redraw. Closing the window gives movement back only if this window was the one that locked it.
 */
using System;
using System.Collections.Generic;
using Controllers;
using UnityEngine;

namespace UI.Menu
{
	public class UiHelperScreenView : UIView
	{
		public GameObject CloseWindowButton;
	    public GameObject PrevButton;
	    public GameObject NextButton;

	    public UISprite IconSprite;
	    public UILabel DescriptionLabel;

	    private List<string> _helpersList;
	    private int _helperIndex;
	    /// <summary>
	    /// True only when this window set the movement lock itself; if the player was already
	    /// locked when it opened, closing leaves that lock in place.
	    /// </summary>
	    private bool _playerLock;

	    /// <summary>
	    /// Captured before the first refresh so every topic image is scaled to this same reference
	    /// height instead of to the previous sprite's size.
	    /// </summary>
	    private int _startImageHeight;

	    public override void Init(GameManager gameManager)
	    {
	        base.Init(gameManager);

	        UIEventListener.Get(CloseWindowButton).onClick += CloseWindow;
            UIEventListener.Get(PrevButton).onClick += PrevButtonClicked;
            UIEventListener.Get(NextButton).onClick += NextButtonClicked;

            // save icon image height
            _startImageHeight = IconSprite.height;

            // create helpers list
	        _helpersList = new List<string>
	                       {
	                           "base_resources",
	                           "resource_mining",
	                           "weapon_craft",
	                           "cloth",
	                           "player_stats",
	                           "inventory",
	                           "well",
	                           "campfire",
	                           "furnace",
	                           "ore",
	                           "building_construction"
	                       };
	        // Each key builds two lookups: "help_image_" + key gives the sprite name and
	        // "help_description_" + key gives the localization entry.
	        _helperIndex = 0;
            
            // fill helper info
	        RefreshHelperInfo();

            // lock player
            if (!gameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerMovementController.Locked)
            {
                GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerMovementController.Locked = true;
                _playerLock = true;
            }
	    }

        #region click_handlers

        private void PrevButtonClicked(GameObject go)
        {
            _helperIndex--;
            // Wraps around: with the eleven topics, going back from index 0 lands on index 10.
            if (_helperIndex < 0)
            {
                _helperIndex = _helpersList.Count - 1;
            }
            RefreshHelperInfo();
        }

        private void NextButtonClicked(GameObject go)
        {
            _helperIndex++;
            // Wraps forward: Next from index 10 returns to index 0.
            if (_helperIndex >= _helpersList.Count)
            {
                _helperIndex = 0;
            }
            RefreshHelperInfo();
        }

        #endregion

        /// <summary>
        /// Sets the sprite and the text for the current index, then resizes the sprite to the saved
        /// height so images with different native sizes fill the same slot.
        /// </summary>
        private void RefreshHelperInfo()
        {
            // set sprite
            IconSprite.spriteName = "help_image_" + _helpersList[_helperIndex];
            // set description
            DescriptionLabel.text = Localization.Get("help_description_" + _helpersList[_helperIndex]);

            // compensate sprite scaling
            GameHelper.SetSpriteSizeByHeight(IconSprite, _startImageHeight);
        }

        private void CloseWindow(GameObject go)
        {
            if (_playerLock)
            {
                GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerMovementController.Locked = false;
            }

            Destroy(gameObject);
        }

	}

}
