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
    // keepData starts it again in the data folder of the previous start (its PlayerPrefs and saves); frames stops it earlier.
    public static partial class GameStart
    {
        public static UiMainMenuScreenView ToMainMenu(bool keepData = false, int frames = 300)
        {
            Engine.Reset();
            // as in a new process, the game-wide event bus has none of an earlier start's subscribers
            typeof(Controllers.MainManagers.EventBus.EventBus).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            // keepData leaves GAME_DATA_PATH as the previous start set it.
            if (!keepData)
            {
                // A fresh folder per start, unique by a 32-hex-digit GUID, so no save or pref
                // carries over between tests.
                var dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
                Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
            }
            // Reloaded after the folder is chosen, so the prefs are those of this start.
            PlayerPrefs.Reload();

            Assert.NotNull(CoreScene.Create());
            // Stops as soon as the main menu is open, and gives up after frames.
            for (int frame = 0; frame < frames && CoreScene.OpenedScreenView() != "UiMainMenuScreenView"; frame++)
            {
                Engine.RunFrame();
            }

            // Null if the menu did not open within frames.
            return DisplayManager.Instance.GetCurrentScreenView() as UiMainMenuScreenView;
        }
    }

    public static partial class GameStart
    {
        // New Game on the main menu, confirmed: the game asks for the intro scene.
        public static void NewGame(UiMainMenuScreenView mainMenu)
        {
            mainMenu.MenuButtonsPanel.NewGameButton.GetComponent<UIEventListener>().onClick(mainMenu.MenuButtonsPanel.NewGameButton);
            // The confirm dialog must be the first one open; otherwise the cast throws.
            var confirm = (UiConfirmDialogView)mainMenu.OpenedDialogViews[0];
            UIEventListener.Get(confirm.YesButton).onClick(confirm.YesButton);
        }

        // A new game from the main menu: New Game, confirm, the intro, then the start island with the player.
        public static Controllers.MainManagers.MainGameLogic ToStartIsland()
        {
            NewGame(ToMainMenu());
            var logic = GameManager.Instance.DataManager.MainGameLogic;
            // Up to 8000 frames for the intro and the island to load, then five more for the level
            // to settle.
            for (int frame = 0; frame < 8000 && !(logic.StateMachine.CurrentState is Controllers.MainManagers.GameLogicLocalLevelState); frame++)
            {
                Engine.RunFrame();
            }
            Engine.RunFrames(5);
            return logic;
        }
    }

    public static partial class GameStart
    {
        // The player put on the ground before the object, facing the middle of its collider; then a frame for the
        // camera to follow.
        public static void Face(Controllers.Characters.PlayerControllers.PlayerViewController player, Component target, float distance = 2f)
        {
            // Throws if the target has no collider on itself or its children.
            var aim = target.GetComponentInChildren<Collider>().bounds.center;
            var away = player.CachedTransform.position - aim;
            away.y = 0f;
            // A player within 0.1 units of the aim has no usable direction and is put behind it
            // along -z. Player at (0, 1, 5) and aim at (0, 0.5, 0): away is (0, 0, 5), so the
            // player goes to (0, 1, 2).
            var position = aim + (away.sqrMagnitude > 0.01f ? away.normalized : Vector3.back) * distance;
            // The height is fixed at 1 whatever the ground.
            position.y = 1f;
            player.CachedTransform.position = position;
            LookAt(player, aim);
        }

        // The player turned to look at a point, as the joystick turns them (the movement's rotation); then a frame.
        public static void LookAt(Controllers.Characters.PlayerControllers.PlayerViewController player, Vector3 aim)
        {
            var movement = player.PlayerMovementController;
            var look = aim - movement.CameraPivot.position;
            // Yaw from the z axis: a look along +z is 0°, along +x is 90°.
            movement.RotationHorizontal = Mathf.Atan2(look.x, look.z) * Mathf.Rad2Deg;
            movement.RotationVertical = Mathf.Atan2(look.y, new Vector2(look.x, look.z).magnitude) * Mathf.Rad2Deg;
            player.CachedTransform.rotation = Quaternion.Euler(0f, movement.RotationHorizontal, 0f);
            // Negated because a positive x rotation in Unity tilts downward, while
            // RotationVertical is positive upward.
            movement.CameraPivot.localRotation = Quaternion.Euler(-movement.RotationVertical, 0f, 0f);
            Engine.RunFrame();
        }

        // An item put in a quick slot and taken in hand by a click on the slot, as NGUI calls its listener.
        public static void InHand(Controllers.Characters.PlayerControllers.PlayerViewController player, Controllers.World.Base.ItemHolder item, int index = 2)
        {
            // Replaces whatever the slot held.
            player.GlobalPlayer.InventoryController.PlayerInventory.QuickSlots.GetInventorySlotAtIndex(index).SetItem(item);
            var slot = player.PlayerUiController.GameScreenView.QuickSlotsPanel.QuickSlots[index].gameObject;
            UIEventListener.Get(slot).onClick(slot);
        }

        public static void InHand(Controllers.Characters.PlayerControllers.PlayerViewController player, string item)
        {
            InHand(player, Models.FactoryManager.ItemHolderFactory.GetItem(item));
        }

        // Frames for the given seconds of game time, run ten (or scale) times faster (Time.timeScale) so that a long wait
        // takes few frames.
        public static void Wait(float seconds, float scale = 10f)
        {
            Time.timeScale = scale;
            try
            {
                // t adds scaled deltaTime, so seconds are game time and the frames are fewer by
                // the scale.
                for (float t = 0; t < seconds; t += Time.deltaTime)
                {
                    Engine.RunFrame();
                }
            }
            finally
            {
                // Restored even if a frame throws, so later tests run at normal speed.
                Time.timeScale = 1f;
            }
        }

        // The HUD's attack button pressed and let go: one blow, frames until the player's action has ended.
        public static void Attack(Controllers.Characters.PlayerControllers.PlayerViewController player)
        {
            var attack = player.PlayerUiController.GameScreenView.ActionButtons.AttackButton.gameObject;
            UIEventListener.Get(attack).onPress(attack, true);
            UIEventListener.Get(attack).onPress(attack, false);
            // At most 300 frames, so a stuck action does not hang the test.
            for (int frame = 0; frame < 300 && player.CurrentPlayerAction != null; frame++)
            {
                Engine.RunFrame();
            }
        }

        // The HUD's use button pressed and let go over frames, as NGUI tells its listener (a button hidden meanwhile
        // hears no release); the use happens on the frame after the release.
        public static void PressUse(Controllers.Characters.PlayerControllers.PlayerViewController player)
        {
            var use = player.PlayerUiController.GameScreenView.ActionButtons.UseButton.gameObject;
            UIEventListener.Get(use).onPress(use, true);
            Engine.RunFrame();
            // A button hidden by the press hears no release, as under NGUI.
            if (use.activeInHierarchy)
            {
                UIEventListener.Get(use).onPress(use, false);
            }
            Engine.RunFrame();
        }

        public static void UseFacing(Controllers.Characters.PlayerControllers.PlayerViewController player, Component target)
        {
            Face(player, target);
            PressUse(player);
        }
    }

    // The errors and exceptions that the game logs while it is listened to.
    internal sealed class ErrorLog : IDisposable
    {
        public readonly System.Collections.Generic.List<string> Errors = new System.Collections.Generic.List<string>();

        public ErrorLog()
        {
            Application.logMessageReceived += OnLog;
        }

        private void OnLog(string text, string stack, LogType type)
        {
            if (type == LogType.Error || type == LogType.Exception)
            {
                Errors.Add(text);
            }
        }

        public void Dispose()
        {
            // The log event is static, so an undisposed log keeps collecting from later tests.
            Application.logMessageReceived -= OnLog;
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
            // Three frames for the intro scene to become active.
            Engine.RunFrames(3);

            Assert.Equal("GameIntroScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.True(GameManager.Instance != null && DisplayManager.Instance != null);
        }
    
        [Fact]
        public void ANewGameFromTheMainMenuPlaysTheIntroAndBringsThePlayerToTheStartIsland()
        {
            using (var log = new ErrorLog())
            {
                var logic = GameStart.ToStartIsland();

                Assert.Equal("PlayerBigIsland", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                Assert.IsType<Controllers.MainManagers.GameLogicLocalLevelState>(logic.StateMachine.CurrentState);
                Assert.NotNull(logic.LevelManager.Player);
                Assert.IsType<UI.GameUi.GamePlayScreenView>(DisplayManager.Instance.GetCurrentScreenView());
                Assert.Equal(5, logic.GlobalWorldController.PlayerController.InventoryController.PlayerInventory.GetAmountResourceByName("water_bottle"));
                Assert.Empty(log.Errors);
            }
        }
    }
}
