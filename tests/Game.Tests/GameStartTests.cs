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
    public static class GameStart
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
    }
}
