using System;
using System.IO;
using Controllers;
using Host;
using UI.MainMenuUi;
using UI.MainMenuUi.MainMenuDialogs;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Starts the game as the host does: the Core scene's root objects, then frames until the main menu is open.
    // keepData starts it again in the data folder of the previous start (its PlayerPrefs and saves).
    public static partial class GameStart
    {
        public static UiMainMenuScreenView ToMainMenu(bool keepData = false)
        {
            Engine.Reset();
            if (!keepData)
            {
                var dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
                Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
            }
            PlayerPrefs.Reload();

            Assert.NotNull(CoreScene.Create());
            for (int frame = 0; frame < 300 && CoreScene.OpenedScreenView() != "UiMainMenuScreenView"; frame++)
            {
                Engine.RunFrame();
            }

            return DisplayManager.Instance.GetCurrentScreenView() as UiMainMenuScreenView;
        }
    }

    public static partial class GameStart
    {
        // A scene loads empty: what a scene would hold is placed from a prefab when it loads (the intro's contents, or
        // a terrain for an island with its way point controller), as it becomes the active scene: before sceneLoaded, as
        // in the engine a scene's objects are there when the game hears that it has loaded.
        public static void PlaceSceneContents()
        {
            UnityEngine.SceneManagement.SceneManager.activeSceneChanged += (old, scene) =>
                UnityEngine.Object.Instantiate(Resources.Load<GameObject>(scene.name == "GameIntroScene" ? "Prefabs/Scenes/GameIntroScene" : "Prefabs/Scenes/IslandTerrain"));
        }

        // A new game from the main menu: New Game, confirm, the intro, then the start island with the player.
        public static Controllers.MainManagers.MainGameLogic ToStartIsland()
        {
            var mainMenu = ToMainMenu();
            PlaceSceneContents();
            mainMenu.MenuButtonsPanel.NewGameButton.GetComponent<UIEventListener>().onClick(mainMenu.MenuButtonsPanel.NewGameButton);
            var confirm = (UiConfirmDialogView)mainMenu.OpenedDialogViews[0];
            UIEventListener.Get(confirm.YesButton).onClick(confirm.YesButton);

            var logic = GameManager.Instance.DataManager.MainGameLogic;
            for (int frame = 0; frame < 8000 && !(logic.StateMachine.CurrentState is Controllers.MainManagers.GameLogicLocalLevelState); frame++)
            {
                Engine.RunFrame();
            }
            Engine.RunFrames(5);
            return logic;
        }
    }

    public class GameStartTests
    {
        [Fact]
        public void TheGameStartsToItsMainMenuWhoseNewGameStartsTheIntroOnceConfirmed()
        {
            var mainMenu = GameStart.ToMainMenu();

            Assert.NotNull(mainMenu);
            var newGameListener = mainMenu.MenuButtonsPanel.NewGameButton.GetComponent<UIEventListener>();
            Assert.NotNull(newGameListener.onClick);

            newGameListener.onClick(mainMenu.MenuButtonsPanel.NewGameButton);

            var confirm = Assert.IsType<UiConfirmDialogView>(Assert.Single(mainMenu.OpenedDialogViews));
            UIEventListener.Get(confirm.YesButton).onClick(confirm.YesButton);
            Engine.RunFrames(3);

            Assert.Equal("GameIntroScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.True(GameManager.Instance != null && DisplayManager.Instance != null);
        }
    
        [Fact]
        public void ANewGameFromTheMainMenuPlaysTheIntroAndBringsThePlayerToTheStartIsland()
        {
            var errors = new System.Collections.Generic.List<string>();
            Application.LogCallback onLog = (text, stack, type) => { if (type == LogType.Error || type == LogType.Exception) errors.Add(text); };
            Application.logMessageReceived += onLog;
            try
            {
                var logic = GameStart.ToStartIsland();

                Assert.Equal("PlayerBigIsland", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                Assert.IsType<Controllers.MainManagers.GameLogicLocalLevelState>(logic.StateMachine.CurrentState);
                Assert.NotNull(logic.LevelManager.Player);
                Assert.IsType<UI.GameUi.GamePlayScreenView>(DisplayManager.Instance.GetCurrentScreenView());
                Assert.Equal(5, logic.GlobalWorldController.PlayerController.InventoryController.PlayerInventory.GetAmountResourceByName("water_bottle"));
                Assert.Empty(errors);
            }
            finally
            {
                Application.logMessageReceived -= onLog;
            }
        }
    }
}
