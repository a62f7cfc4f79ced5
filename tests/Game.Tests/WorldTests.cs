using System.Collections.Generic;
using System.Linq;
using Controllers;
using Controllers.GameScenesManagement;
using Controllers.GlobalMapViewScripts;
using Controllers.MainManagers;
using Controllers.World;
using Controllers.World.Airplanes;
using Controllers.World.Base;
using Controllers.World.RadioTower;
using Controllers.World.Spawn;
using Controllers.World.Temperature;
using Controllers.World.Wheather;
using Models;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.StaticEnviroment;
using Models.SaveModels.SpawnZone;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    // The world's jobs that run without a level's terrain: the level manager the game created loads an empty level (no
    // terrain; a tree's tests add a bare one for the tree to stand on) after the global world and the game screen, as
    // the game does, which builds its object pool, environment and the player, on the global world's game clock;
    // the level's scene objects (sky, radio tower) are placed from their prefabs, since a scene loads empty.
    public class WorldTests
    {
        /// <summary>
        /// This loads an empty level by default; the sky tests pass a level that asks for sky and
        /// weather, together with the sky prefab.
        /// </summary>
        private static LevelManager LoadLevel(string levelContents = "{}", string scenePrefab = null)
        {
            GameStart.ToMainMenu();
            if (scenePrefab != null)
            {
                // The prefab has to be in the scene before LoadLevel runs, since loading the level
                // finds the sky already in place.
                Object.Instantiate(Resources.Load<GameObject>(scenePrefab));
            }
            var logic = GameManager.Instance.DataManager.MainGameLogic;
            // These run in the game's order: world, new player data, game menu, then the level.
            // The level needs the player and the game screen to exist first.
            logic.GlobalWorldController.Initialize();
            logic.GlobalWorldController.PlayerController.SetNewGameData();
            GameManager.Instance.DisplayManager.InitializeGameMenu();
            var level = logic.LevelManager;
            level.LoadLevel(new GameSceneData(new JSONObject("{\"SceneName\":\"TestLevel\",\"LevelContents\":" + levelContents + "}")), null);
            return level;
        }

        private static void FramesAtTimeScale(float scale, int frames)
        {
            // Time.timeScale is static, so the finally block restores it even when an assertion
            // fails and later tests keep their normal frame time.
            Time.timeScale = scale;
            try
            {
                Engine.RunFrames(frames);
            }
            finally
            {
                Time.timeScale = 1f;
            }
        }

        /// <summary>
        /// Without a save model the placer gets the template's tree at (10, 0, 5). With a save
        /// model, its name, position and products come from that model.
        /// </summary>
        private static ResourceProducerWorldPlacer SpawnTree(GameObject zone, ResourcePlacerSaveModel saveModel = null)
        {
            // RootObject makes the tree a child of the zone, which the tests then search and whose
            // parent they check.
            var placer = new ResourceProducerWorldPlacer(saveModel) { RootObject = zone };
            if (saveModel == null)
            {
                placer.ProducerType = "tree";
                placer.Position = new Vector3(10, 0, 5);
                // A placer built without a save model makes its own from the fields just set; the
                // checks on its save read that model.
                placer.InitSaveModel();
            }
            placer.SpawnObject();
            return placer;
        }

        [Fact]
        public void DayAndNightRunOnTheLevelsClockThroughTheShippedCalendar()
        {
            var clock = LoadLevel().WorldEnvironmentController.GameTimeController;
            // The level's controller is the single static clock instance.
            Assert.Same(GameTimeController.Instance, clock);
            int newDays = 0;
            clock.OnNewDayStartAction += () => newDays++;

            // the shipped start: day 1 at 300 of a 1200 s cycle, 06:00; each frame moves the clock by the frame's time
            Engine.RunFrame();
            // At 300 s of a 1200 s cycle the time is 300 / 1200 × 24 = 6 hours.
            Assert.Equal(1, clock.GetCurrentGameDay());
            Assert.Equal(6, clock.Hours);
            // 30 frames of 1/30 s each add 1 s, so the clock reads 301.
            Engine.RunFrames(29);
            Assert.Equal(301f, clock.GetCurrentCycleTime(), 2);

            // at the end of the cycle a new day starts with its month's data
            FramesAtTimeScale(600f, 45);
            Assert.Equal(2, clock.GetCurrentGameDay());
            Assert.Equal(1, newDays);
            Assert.Equal("month-spring", clock.MonthName);
            Assert.Equal(3, clock.MonthDay);
            Assert.Equal(15f, clock.DayTemp);
            Assert.Equal(5f, clock.NightTemp);
            // 1 s into the cycle is 1 / 1200 × 24 = 0.02 hours, so the hour reads 0.
            Assert.InRange(clock.Hours, 0, 1);
        }

        [Fact]
        public void TheCalendarWrapsTheYearAddsTimeSinceLogoutAndFactoryHoursAndKeepsOneClock()
        {
            var clock = LoadLevel().WorldEnvironmentController.GameTimeController;
            // This resets the clock to the shipped start of day 1 at 300 s, whatever the frame
            // above did.
            clock.SetNewGameSettings();

            // a new game starts on the shipped day; the time since logout is added in whole cycles, the year wraps
            Assert.Equal("month-spring", clock.MonthName);
            // Day 1 plus 119 whole cycles reaches 120, which the calendar turns into day 0. The
            // cycle time stays at 300.
            clock.AddRealTimeSeconds(1200 * 119);
            Assert.Equal(0, clock.GetCurrentGameDay());
            Assert.Equal(300f, clock.GetCurrentCycleTime(), 2);
            Assert.Equal(1, clock.MonthDay);

            // factory hours move the clock by a 24th of the cycle each, into the next month
            clock.SetCurrentGameDay(99);
            // 30 hours at 1200 / 24 = 50 s each add 1500 s. 300 + 1500 = 1800, one full cycle
            // past, so the clock reads day 100 at 600 s.
            clock.AddGameHour(30);
            Assert.Equal(100, clock.GetCurrentGameDay());
            Assert.Equal(600f, clock.GetCurrentCycleTime(), 2);
            Assert.Equal("month-winter", clock.MonthName);
            Assert.Equal(11, clock.MonthDay);
            Assert.Equal(-15f, clock.NightTemp);

            // the running clock passes the year's last day to day 0
            clock.SetCurrentGameDay(120);
            // 1199.99 s is within one frame of the cycle's end, so the next frame passes the
            // year's last day.
            clock.SetCurrentCycleTime(1199.99f);
            Engine.RunFrame();
            Assert.Equal(0, clock.GetCurrentGameDay());

            // a second game clock is refused: it takes its game object with it
            var second = new GameObject("SecondClock");
            second.AddComponent<GameTimeController>();
            // The duplicate is destroyed during this frame and not when it is added, so the check
            // follows the frame.
            Engine.RunFrame();
            Assert.True(second == null);
            Assert.Same(clock, GameTimeController.Instance);
        }

        [Fact]
        public void TheTemperatureFollowsTheCalendarBetweenDayAndNightEveryThreeSeconds()
        {
            var clock = LoadLevel().WorldEnvironmentController.GameTimeController;
            clock.SetNewGameSettings();
            // built on the game clock as GlobalWorldController.Initialize builds it, ticked as its Update ticks it
            var temperature = new GameTemperatureController(clock);

            // 06:00 of a spring day: half way between the night's 5 and the day's 15 degrees
            temperature.ManualUpdate(0.1f);
            // 06:00 lies half way from midnight to noon, so (5 + 15) / 2 = 10.
            Assert.Equal(10, temperature.GetCurrentTemperature());

            // at noon it is the day's temperature, but only once its three seconds have passed
            clock.SetCurrentCycleTime(600f);
            temperature.ManualUpdate(1f);
            // After 1 s the temperature is not yet recomputed and still shows the old 10.
            Assert.Equal(10, temperature.GetCurrentTemperature());
            temperature.ManualUpdate(2f);
            // With 1 + 2 = 3 s passed the temperature is recomputed, here to the day's 15.
            Assert.Equal(15, temperature.GetCurrentTemperature());

            // a winter midnight is the winter's night temperature; outside a local level no island temperature is added
            clock.SetCurrentGameDay(100);
            clock.SetCurrentCycleTime(0f);
            // The clock is moved by zero hours after the day is set; the winter night temperature
            // is read after this step.
            clock.AddGameHour(0f);
            temperature.ManualUpdate(3f);
            Assert.Equal(-15, temperature.GetCurrentTemperature());
        }

        [Fact]
        public void ARainEventGathersTheCloudsOfTheLevelsSkyAndStopsAfterItsTime()
        {
            var nature = LoadLevel("{\"SkyboxAndWeather\":true}", "Prefabs/Scenes/Sky").WorldEnvironmentController.NatureEnvironmentController;
            var sky = Object.FindObjectOfType<TOD_Sky>();
            var weather = nature.WeatherManager;

            // the level's weather takes the scene's sky, clears its clouds and keeps its rain hidden
            Assert.Same(sky, nature.SkyTimeChangeController.SkyController);
            Assert.Same(sky, weather.SkyController);
            Assert.Equal(0.1f, sky.Clouds.Coverage);
            Assert.False(weather.RainObject.activeSelf);
            Assert.NotNull(nature.LevelTemperatureController);

            // rain from 06:00: half an hour to gather, two hours of full rain, half an hour to clear (as a new day adds it)
            var rain = new NormalRainWeatherEvent();
            // The arguments are start 0.25 of a day (06:00), then 30 minutes to gather, 120
            // minutes of rain and 30 minutes to clear. ManualUpdate takes the time as a fraction
            // of a day.
            rain.Initialize(0.25f, 30, 120, 30);
            // 0.2 of a day is before 0.25, so the rain has not begun.
            rain.ManualUpdate(0.2f);
            Assert.Equal(WeatherStatus.None, rain.Status);

            // 15 minutes in is half of the 30-minute gathering. Cloud coverage and rain emission
            // are both at half, and brightness is 1 - 0.6 × 0.5 = 0.7.
            rain.ManualUpdate(0.25f + 15 / 1440f);
            Assert.Equal(WeatherStatus.Starting, rain.Status);
            Assert.True(weather.RainObject.activeSelf);
            Assert.True(weather.RainParticleSystem.emission.enabled);
            Assert.Equal(12.5f, weather.RainParticleSystem.emission.rateOverTimeMultiplier, 2);
            Assert.Equal(0.5f, sky.Clouds.Coverage, 2);
            Assert.Equal(1f - 0.6f * 0.5f, sky.Clouds.Brightness, 2);

            // 200 minutes is past 30 + 120 + 30 = 180, so the event has ended and has hidden the
            // rain.
            rain.ManualUpdate(0.25f + 200 / 1440f);
            Assert.Equal(WeatherStatus.Stopped, rain.Status);
            Assert.False(weather.RainObject.activeSelf);
            Assert.False(weather.RainParticleSystem.emission.enabled);
        }

        [Fact]
        public void AMinedTreeLosesItsWoodThenGoesToTheLevelsPoolFromWhichTheNextTreeComes()
        {
            LoadLevel();
            new GameObject("Terrain").AddComponent<Terrain>(); // the ground the placer stands its tree on
            var zone = new GameObject("SpawnZone");
            var placer = SpawnTree(zone);
            var tree = zone.GetComponentInChildren<ResourceProducer>();

            // the shipped tree template: 2..4 wood, 8..12 a blow, placed at the placer's point
            Assert.Equal(new Vector3(10, 0, 5), tree.transform.position);
            var wood = Assert.Single(tree.Products);
            Assert.Equal("wood", wood.Key.Names[0]);
            Assert.InRange(wood.Value, 2, 4);
            Assert.InRange(tree.ProductSize, 8, 12);

            // each blow yields its size or what is left; the tree loses as much
            var first = tree.Produce(wood, 0, 1);
            Assert.Equal(1, first.Amount);
            Assert.Equal(wood.Value - 1, tree.Products[0].Value);
            // The blow size is at least 8, more than the 1..3 wood left, so this blow takes all
            // that remains.
            var last = tree.Produce(tree.Products[0], 0, tree.ProductSize);
            Assert.Equal(wood.Value - 1, last.Amount);

            // an empty tree goes: its placer turns empty and the tree waits hidden in the level's pool
            Assert.Empty(tree.Products);
            Assert.True(placer.IsEmpty);
            Assert.True(placer.GetSaveModel().PlacerEmpty);
            Assert.False(tree.gameObject.activeSelf);
            // SpawnObject on an empty placer leaves the pooled tree hidden.
            placer.SpawnObject();
            Assert.False(tree.gameObject.activeSelf);

            // the next tree placed comes out of the pool, full again
            SpawnTree(zone);
            Assert.True(tree.gameObject.activeSelf);
            Assert.Same(zone.transform, tree.transform.parent);
            Assert.InRange(Assert.Single(tree.Products).Value, 2, 4);
        }

        [Fact]
        public void ASavedTreeKeepsItsWoodAndOnlyAMiningToolHitsIt()
        {
            LoadLevel();
            new GameObject("Terrain").AddComponent<Terrain>(); // the ground the placer stands its tree on
            var zone = new GameObject("SpawnZone");

            // a placer restored from the level's save places its tree with the saved wood; the save keeps only what is left
            var saved = new ResourcePlacerSaveModel { ObjectName = "tree", Position = new Vector3(1, 0, 1), Products = new Dictionary<string, int> { { "wood", 3 } } };
            var placer = SpawnTree(zone, saved);
            var tree = zone.GetComponentInChildren<ResourceProducer>();
            Assert.Equal(3, Assert.Single(tree.Products).Value);
            tree.Produce(tree.Products[0], 0, 1);
            // Removing the object writes what is left into the save: 3 - 1 = 2.
            placer.RemoveObject();
            Assert.Equal(2, placer.GetSaveModel().Products["wood"]);
            Assert.False(tree.gameObject.activeSelf);

            // a blow with what is no tool takes nothing
            SpawnTree(zone, new ResourcePlacerSaveModel { ObjectName = "tree", Products = new Dictionary<string, int> { { "wood", 3 } } });
            // The wood item stands in for a tool, and it is no mining tool.
            tree.Hit(FactoryManager.ItemBasePool.GetItem("wood"), 1f);
            Assert.Equal(3, Assert.Single(tree.Products).Value);
            // The tree's material is wood.
            Assert.Equal(Controllers.World.Base.MaterialType.Wood, tree.GetMaterialType());

            // a producer type without a template places nothing
            var unknown = new ResourceProducerWorldPlacer { RootObject = zone, ProducerType = "no_such_producer" };
            unknown.InitSaveModel();
            unknown.SpawnObject();
            // Only the restored tree from above is in the zone.
            Assert.Single(zone.GetComponentsInChildren<ResourceProducer>());
        }

        // The start island's passing airplane, started by the level
        [Fact]
        public void APassingAirplaneFliesEveryTwoGameDaysAcrossTheLevelWithItsSound()
        {
            GameStart.ToStartIsland();
            var airplane = Object.FindObjectOfType<PassingAirplaneManager>().AirplaneModel;
            var model = airplane.AirplaneModel;
            Assert.False(model.activeSelf);

            // two game days (2400 s) from the level's start pass before it takes off
            FramesAtTimeScale(600f, 119);
            Assert.False(airplane.InFlight);
            // 601 frames at 1/30 s add about 20 s, which reaches the 2400 s.
            Engine.RunFrames(601);
            Assert.True(airplane.InFlight);
            Assert.True(model.activeSelf);
            // The plane takes off just after -3000 on z.
            Assert.InRange(airplane.transform.position.z, -3000f, -2900f);

            // 6000 units at 200 a second: its sound at 35% of the way, then it lands back at its start, hidden
            Engine.RunFrames(330);
            var sound = GameManager.Instance.SoundManager.GetComponents<AudioSource>().Single(source => source.clip != null && source.clip.name == "airplane_pass");
            Assert.True(sound.isPlaying);
            // 930 frames are 31 s in all, more than the 30 s that 6000 / 200 takes.
            Engine.RunFrames(600);
            Assert.False(airplane.InFlight);
            Assert.False(model.activeSelf);
            Assert.Equal(Vector3.zero, airplane.transform.position);
        }

        [Fact]
        public void TheRadioTowerWorksOnlyWithAllItsPartsRepairedAndKeepsThemInItsSave()
        {
            GameStart.ToMainMenu();
            var prefab = Resources.Load<GameObject>("Prefabs/Scenes/RadioTower");
            var tower = Object.Instantiate(prefab);
            var building = tower.GetComponent<PrePlacedBuilding>();
            var controller = tower.GetComponent<RadioTowerController>();

            // a new tower's parts are broken (the shipped radio_tower_base parts): it does not work
            building.Initialize(null);
            Assert.False(controller.WorkState);
            Assert.True(tower.transform.Find("Antenna/Broken").gameObject.activeSelf);
            Assert.False(tower.transform.Find("Antenna/Repaired").gameObject.activeSelf);

            // a save with both parts at their full condition restores a working tower whose lamp blinks each second
            var save = building.GetModel();
            var parts = ((RadioTowerSaveModelComponent)save.GetComponentByType(RadioTowerSaveModelComponent.StringName)).RepairPartState;
            parts["antenna"].CurrentCondition = 100;
            // These values restore both parts as repaired.
            parts["generator"].CurrentCondition = 50;
            var restored = Object.Instantiate(prefab);
            // The save goes through its JSON text, so what is tested is the serialized form.
            restored.GetComponent<PrePlacedBuilding>().SetModel(new PrePlacedBuildingSaveModel(new JSONObject(save.GetSerializedJson().ToString())));
            var restoredController = restored.GetComponent<RadioTowerController>();
            Assert.True(restoredController.WorkState);
            Assert.True(restored.transform.Find("Generator/Repaired").gameObject.activeSelf);
            var lamp = restoredController.LampRenderer.materials[0];
            Engine.RunFrame();
            var first = lamp.color;
            // 30 frames make one second, so the lamp's colour has changed once; one of the two
            // colours is red.
            Engine.RunFrames(30);
            Assert.NotEqual(first, lamp.color);
            Assert.Contains(Color.red, new[] { first, lamp.color });

            // a part missing from the save starts broken, and the tower does not work
            parts.Remove("generator");
            var partial = Object.Instantiate(prefab);
            partial.GetComponent<PrePlacedBuilding>().SetModel(new PrePlacedBuildingSaveModel(new JSONObject(save.GetSerializedJson().ToString())));
            Assert.False(partial.GetComponent<RadioTowerController>().WorkState);
            Assert.True(partial.transform.Find("Antenna/Repaired").gameObject.activeSelf);
            Assert.True(partial.transform.Find("Generator/Broken").gameObject.activeSelf);
        }

        // The start island's radio tower: the HUD's use button on a broken part opens its repair panel, which asks
        // for metal fragments; those dropped from the bag into its slot and its repair button mend the part, and the tower
        // works once both its parts are mended, also after the in-game Save and Continue. No error in the log meanwhile.
        [Fact]
        public void TheRadioTowersPartsAreRepairedThroughTheirPanelWithTheItemsTheyAskFor()
        {
            var player = GameStart.ToStartIsland().LevelManager.Player;
            var controller = Object.FindObjectOfType<RadioTowerController>();
            var tower = controller.gameObject;
            var screen = player.PlayerUiController.GameScreenView;
            var bagInventory = player.GlobalPlayer.InventoryController.PlayerInventory.BagInventory;
            using (var log = new ErrorLog())
            {
                void Repair(string part, int fragments)
                {
                    // The fragments are added to the bag first, so the slot search below finds
                    // exactly one stack of them.
                    Controllers.InventoryData.InventoryController.Add(bagInventory, FactoryManager.ItemHolderFactory.GetItem("metal_fragment", fragments));
                    GameStart.UseFacing(player, tower.transform.Find(part).GetComponent<InteractiveRadioTowerPart>());
                    var panel = screen.PlayerInventoryInteractionPanel.RootForChildPanels.GetComponentInChildren<UI.GameUi.GameInventory.PrePlacedBuildingRepairPartPanel>();
                    Assert.Equal("radio_tower_" + part.ToLower(), panel.Title.text);
                    Assert.Equal(0f, panel.ConditionProgressSprite.fillAmount);
                    Assert.Equal("metal_fragment", panel.RepairResource1.spriteName);
                    Assert.Equal(new[] { true, false, false, false }, new[] { panel.RepairResource1, panel.RepairResource2, panel.RepairResource3, panel.RepairResource4 }
                        .Select(icon => icon.transform.parent.gameObject.activeSelf));
                    var fragmentsSlot = screen.PlayerInventoryInteractionPanel.BagInventorySlotsPanel.InventorySlotViewControllers
                        .Single(slot => slot.ItemHolder.Amount > 0 && slot.ItemHolder.Item.Names[0] == "metal_fragment");
                    // The drop into the panel's input slot opens a move panel, and its OK button
                    // moves the fragments.
                    panel.InputInventoryPanel.InventorySlotViewControllers[0].gameObject.SendMessage("OnDrop", fragmentsSlot.gameObject);
                    // The filter drops list entries that compare equal to null, so only the live
                    // move panel is taken.
                    var move = screen.OpenedPanelViews.OfType<UI.GameUi.GameInventory.MoveToInventoryPanel>().Single(view => view != null);
                    UIEventListener.Get(move.OkButton).onClick(move.OkButton);
                    UIEventListener.Get(panel.RepairButton).onClick(panel.RepairButton);
                    Assert.Equal(1f, panel.ConditionProgressSprite.fillAmount);
                    // Repairing uses up the fragments dropped into the input slot.
                    Assert.Equal(0, panel.InputInventoryPanel.InventorySlotViewControllers[0].ItemHolder.Amount);
                    Assert.True(tower.transform.Find(part + "/Repaired").gameObject.activeSelf);
                    Assert.False(tower.transform.Find(part + "/Broken").gameObject.activeSelf);
                    UIEventListener.Get(screen.PlayerInventoryInteractionPanel.CloseButton).onClick(screen.PlayerInventoryInteractionPanel.CloseButton);
                }

                Repair("Antenna", 10);
                Assert.False(controller.WorkState);
                Repair("Generator", 10);
                Assert.True(controller.WorkState);

                SaveGameTests.SaveFromTheInGameOptions();
                SaveGameTests.ContinueFromTheMainMenu();
                Assert.True(Object.FindObjectOfType<RadioTowerController>().WorkState);
                // The log is read inside the using block, before it is disposed.
                Assert.Empty(log.Errors);
            }
        }

        [Fact]
        public void ANewGameBuildsTheGlobalWorldOnTheCoreScenesMapAndLoadsThePlayersIsland()
        {
            GameStart.ToMainMenu();
            var logic = GameManager.Instance.DataManager.MainGameLogic;
            var world = logic.GlobalWorldController;

            // the world takes the Core scene's map view: the player's marker and each static place of the scenes data, the map hidden
            world.Initialize();
            var map = Object.FindObjectOfType<GlobalMapView>();
            Assert.Same(map, world.GlobalMapView);
            Assert.NotNull(map.MapRoot.GetComponentInChildren<GlobalMapPlayerView>(true));
            var places = map.MapRoot.GetComponentsInChildren<GlobalMapPlaceView>(true).Select(view => view.GetDataModel().PlaceData.SceneName);
            // The names are sorted, so the order in which children are found does not matter.
            Assert.Equal(new[] { "MainIsland", "PlayerBaseIsland", "PlayerBigIsland" }, places.OrderBy(name => name));
            Assert.False(map.MapRoot.activeSelf);
            Assert.Equal("DontDestroyOnLoad", map.gameObject.scene.name);

            // a cleared save is a new game: the player starts on the big island at the shipped position, and the logic waits for its scene
            var saves = logic.SaveLoadManager;
            saves.ClearSaveModel();
            // With the save cleared, the initial save data is that of a new game.
            world.LoadWorldState(saves.GetInitialSavedGameData());
            Assert.Equal("PlayerBigIsland", world.PlayerController.CurrentPlaceOnGlobalMap.PlaceData.SceneName);
            Assert.Equal(new Vector3(0, 1, 0), world.PlayerController.LocalPosition);
            Assert.Equal(1, GameTimeController.Instance.GetCurrentGameDay());
            Assert.IsType<GameLogicWaitForLoadingSceneState>(logic.StateMachine.CurrentState);
            // The scene load has only begun; this test does not wait for it.
            Assert.NotNull(logic.GameScenesManager.LoadingAsyncOperation);
        }
        }

    // The world's jobs in the level that a new game reaches (GameStart.ToStartIsland): travel between the places of the
    // shipped ScenesData.json, mining a tree into the player's inventory and the bag the player leaves on death.
    // The player travels through the map (TravelThroughTheMap); where a test only needs to be on another island, the
    // map's places are reached through the global world's travel manager, as the map's travel dialog calls it, and the
    // player's boat is its global model (the level's boat view holds nothing more for the travel).
    public class WorldLevelTests
    {
        private static void Travel(MainGameLogic logic, Controllers.Map.GlobalBoatController boat, string sceneName, int fuel = 0)
        {
            var world = logic.GlobalWorldController;
            // With the default fuel of 0 the travel takes nothing from the inventory.
            world.GlobalTravelManager.StartTravel(world.GlobalMapPlaceManager.GetMapPlaceBySceneName(sceneName), boat, fuel);
            WaitForTheLevel(logic, sceneName);
        }

        // In the island's boat (the HUD's use button), the in-boat map button opens the map; a tap on the place (the map
        // camera's tap, as its touch delivers it) opens the place's dialog, whose travel button starts the travel.
        private static Controllers.World.Boats.SceneBoatViewController TravelThroughTheMap(MainGameLogic logic, string sceneName)
        {
            var player = logic.LevelManager.Player;
            var boat = (Controllers.World.Boats.SceneBoatViewController)logic.LevelManager.VehiclesSpawnController.FindNearestToPlayerVehicle(new Vector3(-100, 0, -100));
            GameStart.UseFacing(player, boat);
            Assert.True(boat.IsUsing());
            var screen = (UI.GameUi.GamePlayScreenView)player.PlayerUiController.GameScreenView;
            UIEventListener.Get(screen.MapButtons.InBoatMapButton).onClick(screen.MapButtons.InBoatMapButton);
            var map = logic.GlobalWorldController.GlobalMapView;
            var place = map.MapRoot.GetComponentsInChildren<GlobalMapPlaceView>().Single(view => view.GetDataModel().PlaceData.SceneName == sceneName);
            // The place's world position is turned into the screen point the map camera would get
            // from a touch there.
            map.TapController.OnTapAction(map.TapController.Camera.WorldToScreenPoint(place.transform.position));
            var dialog = Assert.IsType<UI.GameUi.GameDialogs.UiMapPlaceInfoDialogView>(Assert.Single(screen.OpenedDialogViews));
            Assert.Equal("isl-" + sceneName, dialog.transform.Find("Title").GetComponent<UILabel>().text);
            var start = dialog.transform.Find("Travel/Start").gameObject;
            // Pressing the travel button starts the travel; the level then loads over the frames
            // that WaitForTheLevel runs.
            UIEventListener.Get(start).onClick(start);
            WaitForTheLevel(logic, sceneName);
            return boat;
        }

        private static void WaitForTheLevel(MainGameLogic logic, string sceneName)
        {
            // The wait state is checked first, so a travel that never started fails here instead
            // of in the frame loop.
            Assert.IsType<GameLogicWaitForLoadingSceneState>(logic.StateMachine.CurrentState);
            // The 100-frame cap makes a level that never loads fail at the scene check below
            // instead of hanging.
            for (int frame = 0; frame < 100 && !(logic.StateMachine.CurrentState is GameLogicLocalLevelState); frame++)
            {
                Engine.RunFrame();
            }
            Assert.Equal(sceneName, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        private static ResourceProducer LevelTree()
        {
            var zone = new GameObject("SpawnZone");
            var placer = new ResourceProducerWorldPlacer { RootObject = zone, ProducerType = "tree", Position = new Vector3(2, 0, 2) };
            placer.InitSaveModel();
            placer.SpawnObject();
            return zone.GetComponentInChildren<ResourceProducer>();
        }

        private static string[] IncomeTexts(Controllers.Characters.PlayerControllers.PlayerViewController player)
        {
            // Inactive labels are included, so a message already hidden still counts.
            return player.PlayerUiController.GameScreenView.ResourceIncomeWidget.GetComponentsInChildren<UILabel>(true).Select(label => label.text).ToArray();
        }

        [Fact]
        public void TheIslandsSpawnZonesPlaceTreesLootDeerWolvesAndFishFromTheirTemplates()
        {
            var level = GameStart.ToStartIsland().LevelManager;
            var terrain = level.TerrainResourcesManager;
            var resources = terrain.ResourceSpawnZonesAgregator.ResourceRoot;
            var lifeForms = terrain.BasicLifeFormsSpawnZonesAgregator.LifeFormRoot;

            // each zone of the island's terrain places its list inside its area: 3 trees, 2 stones, 2 deer, 2 wolves, 2 fish
            var trees = resources.GetComponentsInChildren<ResourceProducer>().Where(producer => producer.ProducerType == ResourceProducerType.Tree).ToArray();
            Assert.Equal(3, trees.Length);
            Assert.All(trees, tree => Assert.InRange(tree.transform.position.x, 100f, 140f));
            Assert.All(trees, tree => Assert.InRange(Assert.Single(tree.Products).Value, 2, 4));
            Assert.Equal(new[] { "stone", "stone" }, resources.GetComponentsInChildren<WorldItem>().Select(item => item.ItemType));
            var deer = lifeForms.GetComponentsInChildren<Controllers.Characters.LifeForm.HerbivoreAnimal>();
            Assert.Equal(2, deer.Length);
            Assert.All(deer, animal => Assert.Equal(80f, animal.CurrentHp));
            var wolves = lifeForms.GetComponentsInChildren<Controllers.Characters.LifeForm.PredatorAnimal>();
            Assert.Equal(2, wolves.Length);
            Assert.All(wolves, animal => Assert.Equal(60f, animal.CurrentHp));
            var fish = lifeForms.GetComponentsInChildren<Controllers.World.Underwater.FishController>();
            Assert.Equal(2, fish.Length);
            Assert.All(fish, one => Assert.InRange(one.transform.position.y, 3f, 4.5f));
        }

        [Fact]
        public void AnIslandsZonesComeBackFromItsSaveWithinTheirCooldownAndAnewAfterIt()
        {
            var logic = GameStart.ToStartIsland();
            var boat = new Controllers.Map.GlobalBoatController(logic.GlobalWorldController);
            var trees = logic.LevelManager.TerrainResourcesManager.ResourceSpawnZonesAgregator.ResourceRoot.GetComponentsInChildren<ResourceProducer>();
            trees[0].Produce(trees[0].Products[0], 0, 100);
            // Each tree is written as "x:wood" and the list is sorted, so the comparison after the
            // reload does not depend on the order in which the trees are found.
            var left = trees.Skip(1).Select(tree => tree.transform.position.x + ":" + tree.Products[0].Value).OrderBy(tree => tree).ToArray();

            // the island's save keeps each zone's placers but the mined-out tree's; back within a day they are as saved
            Travel(logic, boat, "PlayerBaseIsland");
            var save = logic.SaveLoadManager.GetCurrentSaveModel().AllScenesSaveModel.ScenesData["PlayerBigIsland"];
            // Each zone keeps 2 placers; the tree zone had 3 less the mined-out one.
            Assert.Equal(new[] { 2, 2, 2 }, save.ResourceSpawnZoneSaveModels.Select(zone => zone.PlacerSaveModels.Count));
            Assert.Equal(new[] { "fish", "deer", "wolves" }, save.AnimalSpawnZoneSaveModels.Select(zone => zone.ZoneId));
            Travel(logic, boat, "PlayerBigIsland");
            var terrain = logic.LevelManager.TerrainResourcesManager;
            trees = terrain.ResourceSpawnZonesAgregator.ResourceRoot.GetComponentsInChildren<ResourceProducer>();
            Assert.Equal(left, trees.Select(tree => tree.transform.position.x + ":" + tree.Products[0].Value).OrderBy(tree => tree));
            // The count is the 2 deer and 2 wolves; fish are counted separately as FishController
            // (see the partitioning test).
            Assert.Equal(4, terrain.BasicLifeFormsSpawnZonesAgregator.LifeFormRoot.GetComponentsInChildren<Controllers.Characters.LifeForm.BasicLifeForm>().Length);

            // a zone saved longer ago than its cooldown (24 hours) places its list anew
            Travel(logic, boat, "PlayerBaseIsland");
            save = logic.SaveLoadManager.GetCurrentSaveModel().AllScenesSaveModel.ScenesData["PlayerBigIsland"];
            // 25 hours ago is past the 24-hour cooldown, so this zone places its full list again.
            save.ResourceSpawnZoneSaveModels[0].SpawnTime = System.DateTime.Now.AddHours(-25);
            Travel(logic, boat, "PlayerBigIsland");
            Assert.Equal(3, logic.LevelManager.TerrainResourcesManager.ResourceSpawnZonesAgregator.ResourceRoot.GetComponentsInChildren<ResourceProducer>().Count(producer => producer.ProducerType == ResourceProducerType.Tree));
        }

        [Fact]
        public void TheSpacePartitioningTakesAwayWhatIsFarFromThePlayerAndPlacesItAgainWhenThePlayerComesBack()
        {
            var level = GameStart.ToStartIsland().LevelManager;
            var terrain = level.TerrainResourcesManager;
            var resources = terrain.ResourceSpawnZonesAgregator.ResourceRoot;
            var lifeForms = terrain.BasicLifeFormsSpawnZonesAgregator.LifeFormRoot;
            var spaces = terrain.GameSpaceManager;
            Assert.Equal(16, spaces.GetActiveClusters().Count);
            Assert.Equal(3, spaces.GetVisibleTrees().Count);

            // 3000 away every cluster of the 2000-wide island is beyond its 2000 reach: the placed objects go to the pool
            level.Player.CachedTransform.position = new Vector3(3000, 0, 0);
            // 31 frames are just over a second at 1/30 s.
            Engine.RunFrames(31);
            Assert.Empty(spaces.GetActiveClusters());
            Assert.Empty(spaces.GetVisibleTrees());
            Assert.Empty(resources.GetComponentsInChildren<ResourceProducer>());
            Assert.Empty(resources.GetComponentsInChildren<WorldItem>());
            Assert.Empty(lifeForms.GetComponentsInChildren<Controllers.Characters.LifeForm.BasicLifeForm>());

            // half way back only the clusters within reach come back, with what they hold
            level.Player.CachedTransform.position = new Vector3(1500, 0, 0);
            Engine.RunFrames(31);
            Assert.Equal(12, spaces.GetActiveClusters().Count);
            level.Player.CachedTransform.position = Vector3.zero;
            Engine.RunFrames(31);
            Assert.Equal(16, spaces.GetActiveClusters().Count);
            // The 5 producers are 3 trees and 2 stones. The 6 below are 2 deer, 2 wolves and 2
            // fish.
            Assert.Equal(5, resources.GetComponentsInChildren<ResourceProducer>().Length);
            Assert.Equal(2, resources.GetComponentsInChildren<WorldItem>().Length);
            Assert.Equal(6, lifeForms.GetComponentsInChildren<MonoBehaviour>().Count(one => one is Controllers.Characters.LifeForm.BasicLifeForm || one is Controllers.World.Underwater.FishController));
        }

        // The HUD's map button opens the map over the player standing at the spawn point; a tap on a place (the map
        // camera's ray) meets the place, not the player below, and opens its dialog.
        [Fact]
        public void AMapTapOnAPlaceOpensItsDialogWithThePlayerAtTheSpawnPoint()
        {
            var logic = GameStart.ToStartIsland();
            var player = logic.LevelManager.Player;
            Assert.Equal(new Vector3(0, 1, 0), player.CachedTransform.position);
            var screen = (UI.GameUi.GamePlayScreenView)player.PlayerUiController.GameScreenView;
            UIEventListener.Get(screen.MapButtons.MainMapButton).onClick(screen.MapButtons.MainMapButton);
            var map = logic.GlobalWorldController.GlobalMapView;
            var place = map.MapRoot.GetComponentsInChildren<GlobalMapPlaceView>().Single(view => view.GetDataModel().PlaceData.SceneName == "PlayerBaseIsland");
            map.TapController.OnTapAction(map.TapController.Camera.WorldToScreenPoint(place.transform.position));
            var dialog = Assert.IsType<UI.GameUi.GameDialogs.UiMapPlaceInfoDialogView>(Assert.Single(screen.OpenedDialogViews));
            Assert.Equal("isl-PlayerBaseIsland", dialog.transform.Find("Title").GetComponent<UILabel>().text);
        }

        [Fact]
        public void TravelToAnotherIslandAndBackRestoresTheIslandFromItsSave()
        {
            var logic = GameStart.ToStartIsland();
            var bed = FactoryManager.ItemBasePool.GetItem("garden_bed");
            logic.LevelManager.PlayerConstructionsManager.GroundPlacedItemsManager.PlaceGroundPlacedObjectFromTemplate(bed, new Vector3(3, 0, 4), Vector3.zero);
            var boat = new Controllers.Map.GlobalBoatController(logic.GlobalWorldController);

            // the other island loads as a level of its own; the player stands at its after-travel point
            Travel(logic, boat, "PlayerBaseIsland");
            var level = logic.LevelManager;
            Assert.Equal("PlayerBaseIsland", level.SelectedScene.SceneName);
            Assert.Empty(level.PlayerConstructionsManager.GroundPlacedItemsManager.PlacedItems.Keys);
            // On arrival the player stands at the after-travel point, at z = -100.
            Assert.Equal(-100f, level.Player.CachedTransform.position.z, 1);

            // back home the garden bed is there again, from the save made when the player left
            Travel(logic, boat, "PlayerBigIsland");
            var placed = Assert.Single(level.PlayerConstructionsManager.GroundPlacedItemsManager.PlacedItems.Keys);
            Assert.Equal(new Vector3(3, 0, 4), placed.transform.position);
            // After coming home the player is again at the after-travel point, not where they left
            // from.
            Assert.Equal(-100f, level.Player.CachedTransform.position.z, 1);
        }

        [Fact]
        public void TravelTakesItsFuelSavesBothIslandsAndTheTravelModeShowsTheMapBetweenPlaces()
        {
            // The log is created before the game starts, so errors from starting and travelling
            // are both caught.
            var log = new ErrorLog();
            var logic = GameStart.ToStartIsland();
            var world = logic.GlobalWorldController;
            var inventory = world.PlayerController.InventoryController.PlayerInventory;
            inventory.AddItem("gasoline_cell", 20);

            // the fuel (10 for a place without a cost of its own) comes out of the player's gasoline cells; the boat goes along; the island left is saved
            var boat = TravelThroughTheMap(logic, "PlayerBaseIsland").GetGlobalModel();
            // 20 - 10 = 10 cells are left after the first travel, and the way back takes the other
            // 10.
            Assert.Equal(10, inventory.GetAmountResourceByName("gasoline_cell"));
            Assert.Equal("PlayerBaseIsland", boat.CurrentPlaceOnGlobalMap.PlaceData.SceneName);
            var saves = logic.SaveLoadManager.GetCurrentSaveModel();
            Assert.Equal(new[] { "PlayerBigIsland" }, saves.AllScenesSaveModel.ScenesData.Keys);

            // the boat arrived on the other island's water is boarded again for the way back (the map takes a tap a second
            // after the last travel dialog closed)
            GameStart.Wait(1f);
            Assert.Same(boat, TravelThroughTheMap(logic, "PlayerBigIsland").GetGlobalModel());
            // The log is disposed before it is read, and no error is allowed during either travel.
            log.Dispose();
            Assert.Empty(log.Errors);
            Assert.Equal(0, inventory.GetAmountResourceByName("gasoline_cell"));
            Assert.Equal(new[] { "PlayerBaseIsland", "PlayerBigIsland" }, saves.AllScenesSaveModel.ScenesData.Keys.OrderBy(name => name));
            Assert.Equal("PlayerBaseIsland", saves.GlobalWorldSaveModel.PlayerScene);

            // the travel mode: the empty scene between places is no level; the map shows until the player enters a place
            world.ShowTravelMode();
            Engine.RunFrames(3);
            Assert.IsType<GameLogicGlobalMapState>(logic.StateMachine.CurrentState);
            Assert.True(world.GlobalMapView.MapRoot.activeSelf);
            world.EnterToMapObject(world.GlobalMapPlaceManager.GetMapPlaceBySceneName("PlayerBigIsland"));
            // The map hides as soon as a place is entered; the state changes only after a few
            // frames.
            Assert.False(world.GlobalMapView.MapRoot.activeSelf);
            Engine.RunFrames(3);
            Assert.IsType<GameLogicLocalLevelState>(logic.StateMachine.CurrentState);
        }

        [Fact]
        public void ThePlayersHatchetMinesATreeIntoTheInventoryAndOnlyAMiningToolDoes()
        {
            var logic = GameStart.ToStartIsland();
            var player = logic.LevelManager.Player;
            var inventory = player.InventoryController.PlayerInventory;
            var tree = LevelTree();
            int wood = tree.Products[0].Value;

            // a knife in hand is no mining tool: the player's blow leaves the tree its wood and the player is told
            GameStart.InHand(player, "knife");
            // The player faces the tree once; the later hatchet blow is aimed the same way.
            GameStart.Face(player, tree);
            GameStart.Attack(player);
            Assert.Equal(wood, tree.Products[0].Value);
            // The message is shown on the resource income widget and not as a log entry.
            Assert.Contains("wrong_mining_instrument", IncomeTexts(player));

            // a blow of the hatchet mines twice a blow's size (16..24): all of the tree's 2..4 wood goes into the inventory at once
            GameStart.InHand(player, "metal_hatchet");
            GameStart.Attack(player);
            Assert.Equal(wood, inventory.GetAmountResourceByName("wood"));
            Assert.Contains("+" + wood, IncomeTexts(player));
            // The tree is already in the pool, so the hit below goes straight to the tree object.
            Assert.Empty(tree.Products);

            // an empty tree yields nothing more (it went to the level's pool: a rule of the tree, no blow of the player)
            tree.Hit(FactoryManager.ItemBasePool.GetItem("metal_hatchet"), 1f);
            Assert.Equal(wood, inventory.GetAmountResourceByName("wood"));
            Assert.Contains("ui-empty_resource", IncomeTexts(player));
        }

        [Fact]
        public void TheIslandsStoneZonePlacesStoneProducersWhichTheHatchetMinesIntoStone()
        {
            var level = GameStart.ToStartIsland().LevelManager;
            var player = level.Player;
            var inventory = player.InventoryController.PlayerInventory;
            var stones = level.TerrainResourcesManager.ResourceSpawnZonesAgregator.ResourceRoot.GetComponentsInChildren<ResourceProducer>().Where(producer => producer.ProducerType == ResourceProducerType.Stone).ToArray();
            Assert.Equal(2, stones.Length);
            Assert.All(stones, stone => Assert.InRange(stone.transform.position.z, 60f, 100f));
            // The stone may not yield metal_fragment at all. In that case GetValueOrDefault gives
            // 0, matching an inventory without it.
            var products = stones[0].Products.ToDictionary(product => product.Key.Names[0], product => product.Value);
            Assert.InRange(products["stone"], 2, 3);

            // a blow of the hatchet (10..15 a blow) takes all of one product: two blows empty the stone into the inventory
            GameStart.InHand(player, "metal_hatchet");
            GameStart.Face(player, stones[0]);
            GameStart.Attack(player);
            GameStart.Attack(player);
            Assert.Empty(stones[0].Products);
            Assert.Equal(products["stone"], inventory.GetAmountResourceByName("stone"));
            Assert.Equal(products.GetValueOrDefault("metal_fragment"), inventory.GetAmountResourceByName("metal_fragment"));
        }

        [Fact]
        public void ABagLeftOnAnIslandIsThereAgainAfterTravelAwayAndBack()
        {
            var logic = GameStart.ToStartIsland();
            var inventory = logic.LevelManager.Player.InventoryController.PlayerInventory;
            // 10000 damage kills the player; the frame after it leaves the bag.
            logic.LevelManager.Player.MakeDamage(10000f);
            Engine.RunFrame();
            logic.RespawnPlayerAfterDeath();
            var boat = new Controllers.Map.GlobalBoatController(logic.GlobalWorldController);

            // the bag stays on its island: none on the other one, its view again back home, and it still loots
            Travel(logic, boat, "PlayerBaseIsland");
            Assert.Null(Object.FindObjectOfType<BackpackSceneView>());
            Travel(logic, boat, "PlayerBigIsland");
            GameStart.UseFacing(logic.LevelManager.Player, Object.FindObjectOfType<BackpackSceneView>());
            Engine.RunFrame();
            // The bag holds the player's 5 water bottles and no more.
            Assert.Equal(5, inventory.GetAmountResourceByName("water_bottle"));
            Assert.Null(Object.FindObjectOfType<BackpackSceneView>());
        }

        [Fact]
        public void ALevelsLootZoneAwayFromThePlayerFillsItsBoxWhichIsLootedIntoTheInventory()
        {
            var logic = GameStart.ToStartIsland();
            Travel(logic, new Controllers.Map.GlobalBoatController(logic.GlobalWorldController), "PlayerBaseIsland");
            var player = logic.LevelManager.Player;
            var inventory = player.InventoryController.PlayerInventory;
            var zones = Object.FindObjectOfType<Controllers.Loot.LootManager>();

            // the level started its loot zones: the one by the arriving player hides its points; the far one's box gets a new player's default reward
            Assert.False(zones.transform.Find("Near/Point").gameObject.activeSelf);
            var box = zones.transform.Find("Far/Point/Box").GetComponent<LootInventoryBox>();
            int fish = inventory.GetAmountResourceByName("canned_food_fish");
            var arrival = player.CachedTransform.position;
            GameStart.UseFacing(player, box);
            var takeAll = player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel.transform.Find("RightButtons/Second").gameObject;
            UIEventListener.Get(takeAll).onClick(takeAll);
            // The player's 5 bottles plus the box's 1 make 6; the fish goes up by the box's one
            // can.
            Assert.Equal(6, inventory.GetAmountResourceByName("water_bottle"));
            Assert.Equal(fish + 1, inventory.GetAmountResourceByName("canned_food_fish"));

            // the opening is kept by the box's loot point for the level's save; the next spawn, the player away, fills the box anew
            player.CachedTransform.position = arrival;
            var point = zones.transform.Find("Far/Point").GetComponent<Controllers.World.Loot.LootPoint>();
            Assert.True(((Models.SaveModels.NewSaveSystem.StaticEnviroment.LootPointSaveModel)point.GetModel()).Looted);
            zones.SpawnLoot();
            Assert.Equal(1, box.GetInventory().GetAmountResourceByName("water_bottle"));
        }

        [Fact]
        public void ADeadPlayersBagHoldsTheInventoryUntilLootedOrAnHourHasPassed()
        {
            var logic = GameStart.ToStartIsland();
            var player = logic.LevelManager.Player;
            var inventory = player.InventoryController.PlayerInventory;
            var bags = logic.GlobalWorldController.EntityManager.BackpacksManager;

            // on death the inventory goes into a bag left in the level and in the world's save
            player.MakeDamage(10000f);
            Engine.RunFrame();
            Assert.Equal(0, inventory.GetAmountResourceByName("water_bottle"));
            var bag = Object.FindObjectOfType<BackpackSceneView>();
            Assert.NotNull(bag);
            Assert.Single(Assert.Single(logic.GlobalWorldController.GetSaveModel().PlayerBags).SavedItems, item => item.BuildItemHolder().Item.Names[0] == "water_bottle");

            // back on their feet, looting it gives everything back and the bag is gone
            for (int frame = 0; frame < 300 && player.GlobalPlayer.PlayerStatsController.LiveStats.IsDead; frame++)
            {
                Engine.RunFrame();
            }
            GameStart.UseFacing(player, bag);
            Engine.RunFrame();
            Assert.Equal(5, inventory.GetAmountResourceByName("water_bottle"));
            Assert.Empty(bags.PlayerBags);
            Assert.Null(Object.FindObjectOfType<BackpackSceneView>());

            // a bag nobody loots goes after an hour of the world's time
            logic.RespawnPlayerAfterDeath();
            player.MakeDamage(10000f);
            Engine.RunFrame();
            Assert.Single(bags.PlayerBags);
            // At 600 times speed each frame is 20 s. 170 frames are 3400 s, short of an hour; 15
            // more make 3700 s. The finally block restores the scale even if an assertion fails.
            Time.timeScale = 600f;
            try
            {
                Engine.RunFrames(170);
                Assert.Single(bags.PlayerBags);
                Engine.RunFrames(15);
            }
            finally
            {
                Time.timeScale = 1f;
            }
            Assert.Empty(bags.PlayerBags);
            Assert.Null(Object.FindObjectOfType<BackpackSceneView>());
        }
    }
}
