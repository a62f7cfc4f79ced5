using Controllers;
using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.EventBus.Messages;
using Controllers.MainManagers.ModelsManager;
using Models;
using Tools.WorkWithFiles;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Achievements and ratings of the game's SocialManager, fed by the EventBus messages the game publishes
    // (ResourceProducer sends OnResourceMining and RatingUpdate "best_miner" for each mined item pack).
    public class AchievementsTests
    {
        private static SocialManager Social
        {
            get { return GameManager.Instance.DataManager.NetworkPart.SocialManager; }
        }

        // a start as from a fresh process: no game data read yet
        private static void FirstStart()
        {
            ModelsData.Achievements.Clear();
            ModelsData.Ratings.Clear();
            GameStart.ToMainMenu();
        }

        private static void Mine(string item, int amount)
        {
            EventBus.Instance.Publish(Topic.OnResourceMining, new ResourceMiningMessage(FactoryManager.ItemBasePool.GetItem(item), amount));
            EventBus.Instance.Publish(Topic.RatingUpdate, new RatingChangeMessage("best_miner", amount));
        }

        // the achievement "wood_collector" of SocialData.json as the controller saves it: "current_value/is_unlocked"
        private static string SavedWoodCollector()
        {
            Social.AchievementsController.SaveLocalAchievements();
            var json = new JSONObject(AES.Decrypt(PlayerPrefs.GetString("LOCAL_SAVE_ACHIEVEMENTS"), "<AES_CACHE_KEY>"))["wood_collector"];
            return json["current_value"].n + "/" + json["is_unlocked"].b;
        }

        private static int SavedBestMiner()
        {
            Social.RatingsController.SaveLocalRatings();
            return (int)new JSONObject(AES.Decrypt(PlayerPrefs.GetString("LOCAL_SAVE_RATINGS"), "RATINGS_AES_KEY_PLACEHOLDER"))["best_miner"].n;
        }

        private static void SaveAchievements(string json)
        {
            PlayerPrefs.SetString("LOCAL_SAVE_ACHIEVEMENTS", AES.Encrypt(json, "<AES_CACHE_KEY>"));
            PlayerPrefs.Save();
        }

        [Fact]
        public void MinedWoodProgressesTheAchievementWhichIsRestoredOnTheNextStartAndUnlocksAtItsFinishValue()
        {
            FirstStart();
            Mine("wood", 60);
            Assert.Equal("60/False", SavedWoodCollector());

            GameStart.ToMainMenu(keepData: true);
            Assert.Equal("60/False", SavedWoodCollector());
            Mine("wood", 40);
            Assert.Equal("100/True", SavedWoodCollector());
        }

        [Fact]
        public void OnlyTheAchievementsResourceCountsAndAnUnlockedAchievementCountsNoMore()
        {
            GameStart.ToMainMenu();
            Mine("stone", 50);
            Mine("wood", 99);
            Mine("wood", 5);
            Mine("wood", 5);
            Assert.Equal("104/True", SavedWoodCollector());

            SaveAchievements("{\"wood_collector\":{\"current_value\":100,\"is_unlocked\":true},\"gone\":{\"current_value\":3}}");
            GameStart.ToMainMenu(keepData: true);
            Mine("wood", 5);
            Assert.Equal("100/True", SavedWoodCollector());
        }

        [Fact]
        public void MinedAmountsAddToTheRatingWhichIsSavedLocallyAndRestoredOnTheNextStart()
        {
            FirstStart();
            Mine("wood", 7);
            Assert.Equal(7, SavedBestMiner());

            GameStart.ToMainMenu(keepData: true);
            Mine("stone", 3);
            EventBus.Instance.Publish(Topic.RatingUpdate, new RatingChangeMessage("no_such_rating", 100));
            Assert.Equal(10, SavedBestMiner());
        }

        [Fact]
        public void NotSignedInTheAchievementsAndRatingsButtonsOpenNothing()
        {
            var menu = GameStart.ToMainMenu();
            Assert.False(Social.IsInitialized);

            foreach (var button in new[] { menu.MenuButtonsPanel.AchievementsButton, menu.MenuButtonsPanel.RatingsButton })
            {
                UIEventListener.Get(button).onClick(button);
            }

            Assert.Empty(menu.OpenedDialogViews);
            Assert.Empty(menu.OpenedPanelViews);
            Assert.True(menu.MenuButtonsPanel.IsShowing);
        }
    }
}
