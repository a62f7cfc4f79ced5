/*
 * Drives the game from start-up through the main menu and a new game to check three things: the
 * scripted intro scene, the sound manager's playback of sounds by name, and the player's camera
 * and screen effects. Each test starts from a fresh main menu or start island through GameStart,
 * then advances the engine one frame at a time with Engine.RunFrame or RunFrames. It then reads
 * the resulting state off scene objects and components. CaptureLog must subscribe before the
 * action whose log lines a test checks. OpenIntroScene needs the main menu's screen view to be
 * current, so ToMainMenu comes first.
 */
using System.Collections.Generic;
using System.Linq;
using Controllers;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    using ScriptedSceneController = Controllers.ScriptedScenesControllers.ScriptedSceneController;

    // The new game's intro scene and the sounds played by name, through the objects the game creates.
    public class IntroEffectsSoundTests
    {
        /// <summary>
        /// Logged once by the intro's hand-over to the level; the intro test runs frames until it
        /// appears, and both intro tests expect exactly one such line.
        /// </summary>
        private const string NewGameRequested = "Game logic: new game requested";

        /// <summary>
        /// Main event IDs in the order the intro must start them; both intro tests compare what
        /// they recorded against this array.
        /// </summary>
        private static readonly string[] MainEvents =
        {
            "PlayerCameraInsideTerminalEvent", "PlayerCameraOutsideTerminalEvent",
            "PlayerCameraInsideAircraftEvent", "PlayerCameraInsideAircraftDayEvent"
        };

        private static List<string> CaptureLog()
        {
            var log = new List<string>();
            // Plain log messages are stored as they are, and other types get the type as a prefix,
            // so an error "X" is stored as "Error: X". The Error and Exception prefix checks and
            // the exact lines expected for unknown sounds rely on this.
            Application.logMessageReceived += (message, stack, type) => log.Add(type == LogType.Log ? message : type + ": " + message);
            return log;
        }

        // New Game on the main menu: the intro scene loads with its contents.
        private static GameObject OpenIntroScene()
        {
            // The cast throws InvalidCastException unless the current screen view is the main
            // menu's.
            GameStart.NewGame((UI.MainMenuUi.UiMainMenuScreenView)DisplayManager.Instance.GetCurrentScreenView());
            // Gives the scene load at most ten frames; if the intro is still not active, First
            // below throws because no root matches.
            for (int frame = 0; frame < 10 && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "GameIntroScene"; frame++)
            {
                Engine.RunFrame();
            }
            // The "(Clone)" suffix is Unity's name for an instantiated copy, here the intro
            // prefab's root in the active scene.
            return UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects().First(root => root.name == "GameIntroScene(Clone)");
        }

        private static SoundManager Sounds
        {
            get { return GameManager.Instance.SoundManager; }
        }

        [Fact]
        public void ANewGamePlaysTheIntroThroughItsEventsInOrderAndHandsOverToTheLevel()
        {
            GameStart.ToMainMenu();
            var log = CaptureLog();
            var intro = OpenIntroScene();
            var scene = intro.GetComponentInChildren<ScriptedSceneController>();

            var mainEvents = new List<string>();
            // Stops at the hand-over log line, or after 6000 frames so a stalled intro fails on
            // the asserts instead of hanging.
            for (int frame = 0; frame < 6000 && !log.Contains(NewGameRequested); frame++)
            {
                Engine.RunFrame();
                // Between main events CurrentMainEvent can be null, and that is not recorded.
                var current = scene.CurrentMainEvent != null ? scene.CurrentMainEvent.EventId : null;
                // An event is added only when it differs from the last one recorded, so an event
                // lasting hundreds of frames appears once.
                if (current != null && current != mainEvents.LastOrDefault())
                {
                    mainEvents.Add(current);
                }
            }

            Assert.Equal(MainEvents, mainEvents);
            // Assert.Single with a value checks that the line occurs exactly once, so a second
            // hand-over would fail here.
            Assert.Single(log, NewGameRequested);
            Assert.NotNull(GameManager.Instance.DataManager.SaveLoadManager.GameWorldSaveModel);
            Assert.DoesNotContain(log, line => line.StartsWith("Error") || line.StartsWith("Exception"));
            Assert.Equal("OCEAN IS HOME", intro.transform.Find("FullScreenText").GetComponent<UILabel>().text);
            Assert.False(intro.transform.Find("DeparturesBoard/CheckinSign").gameObject.activeSelf);
            // Compared to two decimal places, so Euler angle rounding does not fail the test.
            Assert.Equal(60f, intro.transform.Find("PlayerPlane/Chassis").localEulerAngles.x, 2);
            Assert.True(intro.transform.Find("PlayerCameraInsideAircraftDayEvent").GetComponent<Light>().enabled);
            Assert.False(scene.SkipWidget.SkipButton.activeSelf);
        }

        [Fact]
        public void TheSkipSignShowsThreeSecondsIntoEachMainEventAndSkipsItUpToTheHandOver()
        {
            GameStart.ToMainMenu();
            var log = CaptureLog();
            var intro = OpenIntroScene();
            // One more frame before the first check that the skip sign starts hidden.
            Engine.RunFrame();
            var scene = intro.GetComponentInChildren<ScriptedSceneController>();
            var skip = scene.SkipWidget;
            Assert.False(skip.SkipButton.activeSelf);

            var skipped = new List<string>();
            for (int i = 0; i < MainEvents.Length; i++)
            {
                // Taken when the event starts, right after the previous skip (or at the first
                // event), so the measured wait is the delay before the sign shows.
                var shownAt = Time.time;
                while (!skip.SkipButton.activeSelf)
                {
                    Engine.RunFrame();
                }
                // The sign shows 3 seconds into the event, with 0.1 s of tolerance for frame
                // steps.
                Assert.InRange(Time.time - shownAt, 2.9f, 3.1f);
                skipped.Add(scene.CurrentMainEvent.EventId);
                // Invokes the NGUI click delegate directly, as a tap on the sign would.
                UIEventListener.Get(skip.SkipButton).onClick(skip.SkipButton);
                // The click hides the sign at once, before any frame runs.
                Assert.False(skip.SkipButton.activeSelf);
            }
            Assert.False(intro.transform.Find("PlayerCameraInsideTerminalEvent/Camera").GetComponent<Camera>().enabled);
            // An ID with no matching event is refused with false.
            Assert.False(scene.StartEventById("NoSuchEvent"));
            // Leaves time for the hand-over after the last main event has been skipped.
            Engine.RunFrames(300);

            Assert.Equal(MainEvents, skipped);
            Assert.Single(log, NewGameRequested);
            // The hand-over leads to the start island: its scene replaces the intro's, skip sign included.
            Assert.True(intro == null && skip == null);
        }

        [Fact]
        public void TheMainMenuPlaysItsThemeAndTheGamePlaysEffectsByNameFromThePathsReference()
        {
            GameStart.ToMainMenu();

            // Single also proves that only the theme is playing on the main menu.
            var music = Sounds.GetComponents<AudioSource>().Single(source => source.isPlaying);
            Assert.Equal("main_theme_music", music.clip.name);
            Assert.True(music.loop);

            // The third argument is the volume the source is given, 0.5 as checked below.
            Sounds.PlayGameFx("garage_door", 0f, 0.5f);
            Sounds.PlayAtmosphereFx("airplane_pass");
            // Keyed by clip name, so two playing sources with the same clip would make
            // ToDictionary throw.
            var playing = Sounds.GetComponents<AudioSource>().Where(source => source.isPlaying).ToDictionary(source => source.clip.name);
            Assert.Equal(new[] { "airplane_pass", "garage_door", "main_theme_music" }, playing.Keys.OrderBy(name => name));
            Assert.Equal(0.5f, playing["garage_door"].volume);
            Assert.False(playing["garage_door"].loop);
        }

        [Fact]
        public void AnUnknownSoundIsRefusedAPlayingEffectIsNotRestartedAndOnlyTheNamedMusicStops()
        {
            GameStart.ToMainMenu();
            var log = CaptureLog();
            // Counted first to show that refused sounds add no AudioSource.
            int sources = Sounds.GetComponents<AudioSource>().Length;

            Sounds.PlayGameFx("no_such_sound");
            Sounds.PlayAtmoshere(null, 0f, 1f, true);
            // A null name is printed as nothing, which leaves two spaces between "Sound" and
            // "not".
            Assert.Equal(new[] { "Error: Sound no_such_sound not exist in paths", "Error: Sound  not exist in paths" }, log);
            Assert.Equal(sources, Sounds.GetComponents<AudioSource>().Length);

            Sounds.PlayGameFx("garage_door", 0f, 0.5f);
            var door = Sounds.GetComponents<AudioSource>().Single(source => source.clip != null && source.clip.name == "garage_door");
            // A clip that is already playing is left alone: its volume stays 0.5, not 1.
            Sounds.PlayGameFx("garage_door", 0f, 1f);
            Assert.Equal(0.5f, door.volume);
            // The forced call applies the new volume to the same source even while the clip plays.
            Sounds.PlayGameFxForced("garage_door", 0f, 1f);
            Assert.Equal(1f, door.volume);
            Sounds.StopGameFx("garage_door");
            Assert.False(door.isPlaying);

            var music = Sounds.GetComponents<AudioSource>().Single(source => source.isPlaying);
            // A name that is not the current music stops nothing, even after 30 frames.
            Sounds.StopMusic("exigence", 0.3f);
            Engine.RunFrames(30);
            Assert.True(music.isPlaying);
            Sounds.StopMusic("main_theme_music", 0.3f);
            Engine.RunFrames(30);
            Assert.False(music.isPlaying);
            // After stopping, the source's volume is back at 1.
            Assert.Equal(1f, music.volume);
        }

        // A sniper rifle in the player's hands, loaded, as the quick slot and the reload button put it there.
        private static Controllers.Characters.PlayerControllers.PlayerViewController PlayerWithLoadedSniperRifle()
        {
            // Five sniper rounds go into the inventory, reload is pressed, and 100 frames let the
            // reload finish before the rifle is used.
            var player = GameStart.ToStartIsland().LevelManager.Player;
            var rifle = Models.FactoryManager.ItemHolderFactory.GetItem("sniper_rifle");
            GameStart.InHand(player, rifle);
            player.GlobalPlayer.InventoryController.PlayerInventory.AddItem("ammo_sniper", 5);
            player.InputController.InputPlayerBinder.ReloadButtonClicked(null);
            Engine.RunFrames(100);
            return player;
        }

        [Fact]
        public void AShotKicksTheCameraBackAndAHitOnThePlayerFadesTheDamageEffectInAndOut()
        {
            var player = PlayerWithLoadedSniperRifle();
            var movement = player.PlayerMovementController;
            float aim = movement.RotationVertical;

            // A press followed by a release fires one shot.
            player.InputController.InputPlayerBinder.AttackButtonPressed(null, true);
            player.InputController.InputPlayerBinder.AttackButtonPressed(null, false);
            Engine.RunFrames(5);
            // Kickback starts within 5 frames and is back to zero within 120 more, and the view
            // ends up aimed higher than before the shot.
            Assert.NotEqual(0f, movement.KickbackVertical);
            Engine.RunFrames(120);
            Assert.Equal(0f, movement.KickbackVertical);
            Assert.True(movement.RotationVertical > aim);

            var fade = player.PlayerUiController.GameScreenView.UiScreenEffects.WidgetToFade;
            player.MakeDamage(10f);
            Engine.RunFrames(10);
            // Ten frames after a 10-point hit the effect is part way in (alpha 0.01 to 0.6), and
            // 300 frames later it has faded out fully.
            Assert.InRange(fade.alpha, 0.01f, 0.6f);
            Engine.RunFrames(300);
            Assert.Equal(0f, fade.alpha);
        }

        [Fact]
        public void WalkingShakesTheCameraInALoopAndStandingStillOrSwimmingStopsIt()
        {
            var player = GameStart.ToStartIsland().LevelManager.Player;
            var movement = player.PlayerMovementController;
            var shaking = player.PlayerCameraFxController.MainCameraShaking;
            var log = CaptureLog();

            // The joystick's handler, each frame, as the input does while the stick is held forward.
            for (int frame = 0; frame < 5; frame++)
            {
                // The stick is pushed straight forward (x 0, y 1) on every frame.
                movement.OnPlayerMove(new Vector2(0f, 1f));
                Engine.RunFrame();
            }
            Assert.True(shaking.IsShaking && shaking.Looped);
            // Shake speed is the movement speed times 0.3, checked to three decimal places.
            Assert.Equal(movement.Speed * 0.3f, shaking.ShakeSpeed, 3);
            // One frame with no move call stops the shake.
            Engine.RunFrame();
            Assert.False(shaking.IsShaking);

            movement.OnPlayerMove(new Vector2(0f, 1f));
            Engine.RunFrame();
            // With swim mode on, the same forward move does not start shaking.
            movement.InWaterMode = true;
            movement.OnPlayerMove(new Vector2(0f, 1f));
            Engine.RunFrame();
            Assert.False(shaking.IsShaking);
            Assert.DoesNotContain(log, line => line.StartsWith("Exception"));
        }

        [Fact]
        public void TurningTheCameraCancelsTheKickbackAndAKilledPlayerTakesNoDamageEffect()
        {
            var player = PlayerWithLoadedSniperRifle();
            var movement = player.PlayerMovementController;
            player.InputController.InputPlayerBinder.AttackButtonPressed(null, true);
            player.InputController.InputPlayerBinder.AttackButtonPressed(null, false);
            Engine.RunFrames(5);

            // A horizontal turn of 0.5 zeroes the kickback on the next frame, and it stays zero.
            movement.OnRotation(new Vector2(0.5f, 0f));
            Engine.RunFrame();
            Assert.Equal(0f, movement.KickbackVertical);
            Engine.RunFrames(3);
            Assert.Equal(0f, movement.KickbackVertical);

            var fade = player.PlayerUiController.GameScreenView.UiScreenEffects.WidgetToFade;
            // Cleared first so that any alpha above zero could only come from this hit.
            fade.alpha = 0f;
            // A hit of 1000 kills the player, and no damage effect fades in.
            player.MakeDamage(1000f);
            Engine.RunFrames(10);
            Assert.Equal(0f, fade.alpha);
        }
    }
}
