/*
 * Plays a hatchet blow, bare EventBus messages or menu taps against the game's SocialManager, then
 * reads what the game's save left in PlayerPrefs. Saved achievements and ratings are AES strings
 * holding JSON; the helpers decrypt and parse them, and SaveAchievements writes one the same way
 * for the next load. Every check goes through SaveGameTests' save and continue helpers, so the
 * counts checked are those that survive a real save and load.
 */
using System.Linq;
using Controllers;
using Controllers.World;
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
        /// <summary>
        /// Inside this class the name hides UnityEngine.Social and means the game's own
        /// SocialManager.
        /// </summary>
        private static SocialManager Social
        {
            get { return GameManager.Instance.DataManager.NetworkPart.SocialManager; }
        }

        // a new game as from a fresh process: no game data read yet
        private static Controllers.MainManagers.MainGameLogic FirstStart()
        {
            // Both are emptied before the island starts, so nothing an earlier test in this
            // process loaded or counted is carried in.
            ModelsData.Achievements.Clear();
            ModelsData.Ratings.Clear();
            return GameStart.ToStartIsland();
        }

        private static void Mine(string item, int amount)
        {
            EventBus.Instance.Publish(Topic.OnResourceMining, new ResourceMiningMessage(FactoryManager.ItemBasePool.GetItem(item), amount));
            EventBus.Instance.Publish(Topic.RatingUpdate, new RatingChangeMessage("best_miner", amount));
        }

        // A blow of the hatchet in hand at one of the island's trees: the wood it mines
        private static int ChopATree(Controllers.Characters.PlayerControllers.PlayerViewController player)
        {
            var trees = GameManager.Instance.DataManager.MainGameLogic.LevelManager.TerrainResourcesManager.ResourceSpawnZonesAgregator.ResourceRoot;
            // The first producer with a product, so the blow mines something; wood is counted
            // before and after, so wood already held is left out.
            var tree = trees.GetComponentsInChildren<ResourceProducer>().First(producer => producer.Products.Count > 0);
            var inventory = player.GlobalPlayer.InventoryController.PlayerInventory;
            int wood = inventory.GetAmountResourceByName("wood");
            GameStart.InHand(player, "metal_hatchet");
            GameStart.Face(player, tree);
            GameStart.Attack(player);
            return inventory.GetAmountResourceByName("wood") - wood;
        }

        // the achievement "wood_collector" of SocialData.json as the game's save left it: "current_value/is_unlocked"
        private static string SavedWoodCollector()
        {
            var json = new JSONObject(AES.Decrypt(PlayerPrefs.GetString("LOCAL_SAVE_ACHIEVEMENTS"), "<AES_CACHE_KEY>"))["wood_collector"];
            // Example: 104 wood, unlocked, reads "104/True": a whole float prints without decimals
            // and a bool prints as True or False.
            return json["current_value"].n + "/" + json["is_unlocked"].b;
        }

        private static int SavedBestMiner()
        {
            return (int)new JSONObject(AES.Decrypt(PlayerPrefs.GetString("LOCAL_SAVE_RATINGS"), "RATINGS_AES_KEY_PLACEHOLDER"))["best_miner"].n;
        }

        private static void SaveAchievements(string json)
        {
            PlayerPrefs.SetString("LOCAL_SAVE_ACHIEVEMENTS", AES.Encrypt(json, "<AES_CACHE_KEY>"));
            PlayerPrefs.Save();
        }

        [Fact]
        public void WoodMinedInAGameIsSavedWithTheGameAndCountsOnAfterTheNextStart()
        {
            var logic = FirstStart();
            int wood = ChopATree(logic.LevelManager.Player);
            Assert.True(wood > 0);
            SaveGameTests.SaveFromTheInGameOptions();
            Assert.Equal(wood + "/False", SavedWoodCollector());
            Assert.Equal(wood, SavedBestMiner());

            SaveGameTests.ContinueFromTheMainMenu();
            wood += ChopATree(GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player);
            // An unknown rating name must not disturb best_miner, which must still equal the wood
            // mined over both games.
            EventBus.Instance.Publish(Topic.RatingUpdate, new RatingChangeMessage("no_such_rating", 100));
            SaveGameTests.SaveFromTheInGameOptions();
            Assert.Equal(wood + "/False", SavedWoodCollector());
            Assert.Equal(wood, SavedBestMiner());
        }

        [Fact]
        public void OnlyTheAchievementsResourceCountsItUnlocksAtItsFinishValueAndAnUnlockedAchievementCountsNoMore()
        {
            GameStart.ToStartIsland();
            // Stone leaves wood_collector alone; of the wood, the expected 104 means the first 99
            // did not unlock it, the next 5 did and the last 5 were not counted.
            Mine("stone", 50);
            Mine("wood", 99);
            Mine("wood", 5);
            Mine("wood", 5);
            SaveGameTests.SaveFromTheInGameOptions();
            Assert.Equal("104/True", SavedWoodCollector());

            // wood_collector already unlocked at 100, beside an entry named gone; after this save
            // is loaded, 5 more wood must leave it at 100.
            SaveAchievements("{\"wood_collector\":{\"current_value\":100,\"is_unlocked\":true},\"gone\":{\"current_value\":3}}");
            SaveGameTests.ContinueFromTheMainMenu();
            Mine("wood", 5);
            SaveGameTests.SaveFromTheInGameOptions();
            Assert.Equal("100/True", SavedWoodCollector());
        }

        [Fact]
        public void NotSignedInTheAchievementsAndRatingsButtonsOpenNothing()
        {
            var menu = GameStart.ToMainMenu();
            // The platform's local user never signs in, so the manager stays uninitialized; each
            // button's click handler is then called as a tap would call it.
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
