/*
 * Tests that drive saving and loading through the game's own click handlers, starting each game
 * with GameStart and advancing it with Engine.RunFrame. A game is saved from the in-game options,
 * then a later start in the same data folder is continued from the main menu. The restored player,
 * inventory and placed objects are then compared with what was set before saving. The save is read
 * straight from PlayerPrefs.json under Application.persistentDataPath, where it sits as a
 * compressed, encrypted string inside a JSON string inside JSON. Other tests cover a lost
 * multiplayer server, a missing or corrupt save, the cloud save with nobody signed in, and
 * converting a legacy save into the inbox.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Controllers;
using Controllers.InventoryData;
using Models;
using Tools.WorkWithFiles;
using UI.GameUi;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class SaveGameTests
    {
        /// <summary>
        /// Read through GameManager.Instance on every access, so after a new start the tests reach
        /// the logic current at that moment, not one held in a local from before.
        /// </summary>
        private static Controllers.MainManagers.MainGameLogic Logic { get { return GameManager.Instance.DataManager.MainGameLogic; } }

        // The in-game options' Save button, opened from the game screen's options button.
        internal static void SaveFromTheInGameOptions()
        {
            // The cast throws InvalidCastException unless the game screen is current. The handlers
            // are called directly with the button as sender, and the options dialog is taken as
            // the last opened dialog view.
            var screen = (GamePlayScreenView)DisplayManager.Instance.GetCurrentScreenView();
            UIEventListener.Get(screen.OptionsButton).onClick(screen.OptionsButton);
            var options = (UI.GameUi.GameDialogs.UiIngameOptionsView)screen.OpenedDialogViews.Last();
            UIEventListener.Get(options.SaveButton).onClick(options.SaveButton);
        }

        // Continue on the main menu of a later start in the same data folder; frames until the player is on a level.
        internal static void ContinueFromTheMainMenu()
        {
            // keepData keeps the persistent data folder, so the PlayerPrefs file from an earlier
            // save is still there for Continue to read.
            var mainMenu = GameStart.ToMainMenu(keepData: true);
            var continueButton = mainMenu.MenuButtonsPanel.ContinueGameButton;
            UIEventListener.Get(continueButton).onClick(continueButton);
            UntilOnALevel();
        }

        // The saved game in the local user's PlayerPrefs as an older game wrote it: 'edit' may change each JSON object of the save.
        internal static void EditTheSave(System.Action<JsonObject> edit)
        {
            // The user record is stored as a JSON string inside PlayerPrefs.json, and the save is
            // a compressed, encrypted string inside that record. Each layer is parsed here and
            // rebuilt in reverse order before writing back.
            var prefsPath = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
            var prefs = JsonNode.Parse(File.ReadAllText(prefsPath));
            var user = JsonNode.Parse(prefs["local_user_data"].GetValue<string>());
            var save = JsonNode.Parse(AES.Decrypt(Tools.StringCompression.Decompress(user["SaveData"].GetValue<string>()), ""));
            // Walks the tree depth-first, calling edit on an object before visiting its field
            // values, so fields that edit adds are visited as well. Arrays are only descended
            // into, and JSON nulls, which arrive as null nodes, are skipped.
            void Edit(JsonNode node)
            {
                IEnumerable<JsonNode> children = Enumerable.Empty<JsonNode>();
                if (node is JsonObject record)
                {
                    edit(record);
                    children = record.Select(field => field.Value);
                }
                else if (node is JsonArray array)
                {
                    children = array;
                }
                // The children are collected into a list before recursing, so the set visited is
                // fixed before any child is edited.
                foreach (var child in children.Where(child => child != null).ToList())
                {
                    Edit(child);
                }
            }
            Edit(save);
            // Compress after Encrypt mirrors Decompress before Decrypt above. The user record goes
            // back as a string, the form it was read in.
            user["SaveData"] = Tools.StringCompression.Compress(AES.Encrypt(save.ToJsonString(), ""));
            prefs["local_user_data"] = user.ToJsonString();
            File.WriteAllText(prefsPath, prefs.ToJsonString());
        }

        // Frames until the player is on a level.
        private static void UntilOnALevel()
        {
            // The state is tested before each frame, so no frame runs if a level is already
            // current. After 8000 frames the loop stops without failing, leaving the caller's
            // assertions to catch a start that never reached a level.
            for (int frame = 0; frame < 8000 && !(Logic.StateMachine.CurrentState is Controllers.MainManagers.GameLogicLocalLevelState); frame++)
            {
                Engine.RunFrame();
            }
        }

        [Fact]
        public void TheInGameSaveButtonWritesTheGameAndContinueOnALaterStartRestoresIt()
        {
            var logic = GameStart.ToStartIsland();
            var player = logic.LevelManager.Player;
            // The position, health, play time, seven wood and a garden bed at (5, 0, 5) are the
            // values checked after the restart below.
            player.CachedTransform.position = new Vector3(12f, 3f, -7f);
            player.GlobalPlayer.PlayerStatsController.LiveStats.Health.CurrentValue = 42f;
            player.GlobalPlayer.PlayerStatsController.TotalSecondsPlayed = 5000;
            logic.GlobalWorldController.PlayerController.InventoryController.PlayerInventory.BagInventory.AddItemsPack(FactoryManager.ItemBasePool.GetItem("wood"), 7);
            logic.LevelManager.PlayerConstructionsManager.GroundPlacedItemsManager.PlaceGroundPlacedObjectFromTemplate(FactoryManager.ItemBasePool.GetItem("garden_bed"), new Vector3(5f, 0f, 5f), Vector3.zero);

            Engine.RunFrame();
            // saved on a device set to Korean, continued on one set to the default culture
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
            // The finally restores the culture even if saving throws, so the rest of this test and
            // later tests keep the default culture.
            try { SaveFromTheInGameOptions(); } finally { CultureInfo.CurrentCulture = culture; }
            var savedPosition = player.CachedTransform.position;

            // The save lies in the local user kept in PlayerPrefs under Application.persistentDataPath, compressed and encrypted.
            var prefs = JsonNode.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json")));
            var saveData = JsonNode.Parse(prefs["local_user_data"].GetValue<string>())["SaveData"].GetValue<string>();
            // The garden bed's item name in the decrypted text shows the placed construction was
            // written into the save.
            Assert.Contains("\"garden_bed\"", AES.Decrypt(Tools.StringCompression.Decompress(saveData), ""));

            ContinueFromTheMainMenu();

            Assert.Equal("PlayerBigIsland", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            var restored = Logic.LevelManager.Player;
            // Physics finds no ground: the restored player falls from the saved spot during the frame that restores it.
            Assert.Equal(new Vector2(savedPosition.x, savedPosition.z), new Vector2(restored.CachedTransform.position.x, restored.CachedTransform.position.z));
            // The y check allows a drop of up to 0.5 below the saved height and nothing above it.
            Assert.InRange(restored.CachedTransform.position.y, savedPosition.y - 0.5f, savedPosition.y);
            // Precision 0 rounds both values to whole numbers, so a restored 42.3 would pass while
            // 42.7 would not.
            Assert.Equal(42f, restored.GlobalPlayer.PlayerStatsController.LiveStats.Health.CurrentValue, 0);
            Assert.Equal(5000, restored.GlobalPlayer.PlayerStatsController.TotalSecondsPlayed);
            var inventory = Logic.GlobalWorldController.PlayerController.InventoryController.PlayerInventory;
            Assert.Equal(7, inventory.GetAmountResourceByName("wood"));
            // Five water bottles is what a fresh world holds, as the corrupt-save test also
            // asserts, so the starting items survive beside the added wood.
            Assert.Equal(5, inventory.GetAmountResourceByName("water_bottle"));
            var placed = Assert.Single(Logic.LevelManager.PlayerConstructionsManager.GroundPlacedItemsManager.PlacedItems.Keys);
            Assert.Equal(new Vector3(5f, 0f, 5f), placed.transform.position);
        }

        // Tapped while the game loads, the loading-pause screen's New Game, once confirmed, starts without the saved progress.
        [Fact]
        public void TheLoadingPauseScreensNewGameStartsWithoutTheSavedProgress()
        {
            var logic = GameStart.ToStartIsland();
            logic.GlobalWorldController.PlayerController.InventoryController.PlayerInventory.BagInventory.AddItemsPack(FactoryManager.ItemBasePool.GetItem("wood"), 7);
            SaveFromTheInGameOptions();

            // After one frame the game is still loading, so the current screen is the
            // loading-pause dialog rather than the main menu.
            GameStart.ToMainMenu(keepData: true, frames: 1);
            var pause = (UI.MainMenuUi.MainMenuDialogs.UiMainLoadingPauseDialogView)DisplayManager.Instance.GetCurrentScreenView();
            // The root is tapped first, as during loading, then New Game, whose confirmation opens
            // as the last dialog view.
            UIEventListener.Get(pause.Root).onClick(pause.Root);
            UIEventListener.Get(pause.NewGameButton).onClick(pause.NewGameButton);
            var confirm = (UI.MainMenuUi.MainMenuDialogs.UiConfirmDialogView)pause.OpenedDialogViews.Last();
            UIEventListener.Get(confirm.YesButton).onClick(confirm.YesButton);
            UntilOnALevel();

            // The seven wood saved above are absent, so the confirmed New Game did not read the
            // save.
            Assert.Equal(0, Logic.GlobalWorldController.PlayerController.InventoryController.PlayerInventory.GetAmountResourceByName("wood"));
        }

        [Fact]
        public void ALostMultiplayerServerLeavesTheGameAsTheInGameExitDoesSavedAndQuit()
        {
            var logic = GameStart.ToStartIsland();
            logic.GlobalWorldController.PlayerController.InventoryController.PlayerInventory.BagInventory.AddItemsPack(FactoryManager.ItemBasePool.GetItem("wood"), 7);
            var quit = false;
            System.Action onQuit = () => quit = true;
            Application.quitting += onQuit;
            GameManager.Instance.MultiplayerManager.MainMultiplayerController.OnServerDisconnected();
            // The handler is removed right after the disconnect, so later quits do not reach this
            // test's local.
            Application.quitting -= onQuit;
            // Quit being raised shows the disconnect took the exit path, and the wood restored
            // below shows that path saved first.
            Assert.True(quit);

            ContinueFromTheMainMenu();
            Assert.Equal(7, Logic.GlobalWorldController.PlayerController.InventoryController.PlayerInventory.GetAmountResourceByName("wood"));
        }

        [Fact]
        public void ContinueWithoutASaveStartsANewWorldAndACorruptSaveStopsTheLoading()
        {
            // No save was written in this test, so Continue has nothing to restore and starts a
            // fresh world.
            ContinueFromTheMainMenu();
            Assert.Equal("PlayerBigIsland", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Equal(5, Logic.GlobalWorldController.PlayerController.InventoryController.PlayerInventory.GetAmountResourceByName("water_bottle"));

            var mainMenu = GameStart.ToMainMenu();
            // Set after the menu is shown, so the Continue click reads this text as the saved
            // game.
            GameManager.Instance.DataManager.NetworkPart.NetworkApi.User.SaveData = "not a save";
            var continueButton = mainMenu.MenuButtonsPanel.ContinueGameButton;
            // The exception reaches the click's caller, and the state check below shows the logic
            // stayed in initialization instead of moving on to a level.
            Assert.Throws<InvalidDataException>(() => UIEventListener.Get(continueButton).onClick(continueButton));
            Assert.IsType<Controllers.MainManagers.GameLogicInitializationState>(Logic.StateMachine.CurrentState);
        }

        [Fact]
        public void TheCloudSaveAnswersNotSignedInAndLeavesTheLocalSaveAsItIs()
        {
            var logic = GameStart.ToStartIsland();
            SaveFromTheInGameOptions();
            var prefsPath = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
            var localSave = File.ReadAllText(prefsPath);
            var stats = logic.LevelManager.Player.GlobalPlayer.PlayerStatsController;
            var startGameTime = stats.StartGameTime;

            new GameObject("CloudSave").AddComponent<CloudSaveController>().Initialize(logic.GameManager);
            var cloud = new GooglePlaySavedGamesController();
            cloud.Initialize(logic.GameManager);
            // Every callback appends to one list, and the load callback adds true for any bundle.
            // The exact list below therefore checks both how many answers came and that nothing
            // was loaded.
            var answers = new List<bool>();
            cloud.SaveGame(new SaveDataBundle("cloud"), answers.Add);
            cloud.SaveGameWithSelection(new SaveDataBundle("cloud"), answers.Add);
            cloud.LoadSavedGame(GooglePlayGames.PlayGamesPlatform.Instance.localUser, bundle => answers.Add(true));
            // OnSaveLoaded is static, so it is cleared to keep this test's handler away from later
            // tests.
            GooglePlaySavedGamesController.OnSaveLoaded = null;

            // Nobody is signed in: no slot is chosen, nothing is opened, read or committed, the play time is not counted off;
            // the save whose file could not be opened answers that it failed.
            Assert.Equal(new[] { false }, answers);
            Assert.Equal(startGameTime, stats.StartGameTime);
            // The whole file is compared as text, so a change to any part of PlayerPrefs fails,
            // not just a change to the save.
            Assert.Equal(localSave, File.ReadAllText(prefsPath));
        }

        [Fact]
        public void ALegacySaveIsConvertedOnceIntoThePlayersInbox()
        {
            var logic = GameStart.ToStartIsland();
            // Each slot has a trailing comma after Amount, which strict JSON rejects. The amounts
            // asserted below show the conversion reads it anyway.
            var legacySave = "{\"Slots\":[{\"ItemName\":\"wood\",\"Amount\":30,},{\"ItemName\":\"fuel_cell\",\"Amount\":2,},"
                + "{\"ItemName\":\"gas_can_medium\",\"Amount\":1,}],\"Constructions\":[{\"BaseItemName\":\"garden_bed\"}]}";
            var legacyUser = new JSONObject();
            // The legacy record keeps its save encrypted under its own key, and the record goes in
            // as a string, the same way the current user record is stored.
            legacyUser.AddField("SaveData", AES.Encrypt(legacySave, "LEGACY_SAVE_KEY_PLACEHOLDER"));
            logic.GameManager.DataManager.NetworkPart.NetworkApi.LocalUserDataLegacy = legacyUser.ToString();

            var dialog = (UI.GameUi.GameDialogs.ConvertLegacySaveDialog.ConvertLegacySaveDialog)DisplayManager.Instance.ShowDialogView("ConvertLegacySaveDialog");
            // This second showing meets a save already converted, which the empty list and the
            // marker checked below bear out.
            var again = (UI.GameUi.GameDialogs.ConvertLegacySaveDialog.ConvertLegacySaveDialog)DisplayManager.Instance.ShowDialogView("ConvertLegacySaveDialog");

            var inbox = logic.GlobalWorldController.PlayerController.InboxController.GetInventory();
            Assert.Equal(30, inbox.GetAmountResourceByName("wood"));
            // No legacy slot is named gasoline_cell, so the 22 is produced by the conversion
            // rather than copied from the save.
            Assert.Equal(22, inbox.GetAmountResourceByName("gasoline_cell"));
            Assert.Equal(1, inbox.GetAmountResourceByName("garden_bed"));
            // Three rows match the three item names asserted above, one of which comes from the
            // Constructions list rather than the slots.
            Assert.Equal(3, dialog.ListViewContainer.childCount);
            Assert.Equal(0, again.ListViewContainer.childCount);
            // The legacy record gains an already-converted marker, which fits the second dialog's
            // empty list.
            Assert.Contains("AlreadyConverted3.0.3", logic.GameManager.DataManager.NetworkPart.NetworkApi.LocalUserDataLegacy);
        }
    }
}
