using System.Collections.Generic;
using System.Linq;
using Assets.resources.Prefabs.UI.Widgets.ChooseWidget;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.Characters.LifeForm;
using Controllers.InventoryData;
using Controllers.Mechanics;
using Controllers.Mechanics.HouseElevator;
using Controllers.Mechanics.Turret;
using Controllers.Target;
using Controllers.World;
using Controllers.World.Spawn;
using Controllers.ZoneSystem.ZoneApi;
using Models;
using Models.Interactive;
using Models.Interactive.Electricity;
using Models.Interactive.Electricity.Base;
using Models.Interactive.Electricity.Base.ControlUnit;
using Models.MovementObjects;
using Models.MovementObjects.Door;
using UI.GameUi.Electricity;
using UI.GameUi.GameInventory;
using UI.GameUi.InteractiveItemDialogs.PasscodeDoor;
using UI.GameUi.Mechanics;
using UI.UiHelpScripts;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    // Doors, moving platforms and the electric network of switches and lamps, on the objects the game builds.
    public class InteractiveTests
    {
        private static void Frames(float seconds)
        {
            // Time.deltaTime is read on each pass, so the number of frames follows the engine's
            // step. At a step of 0.02 s, for example, 1.5 s is about 75 frames.
            for (float t = 0; t < seconds; t += Time.deltaTime)
            {
                Engine.RunFrame();
            }
        }

        // The start island's door: the HUD's use button on its button opens it, and again closes it.
        [Fact]
        public void ADoorOpensAndClosesOnItsButton()
        {
            var player = GameStart.ToStartIsland().LevelManager.Player;
            var door = Object.FindObjectOfType<Door>();
            var leaf = door.DoorLeaves[0];
            var closed = leaf.transform.position;
            var button = door.GetComponentInChildren<InteractiveActivator>();

            GameStart.UseFacing(player, button);
            Frames(1.5f);
            Assert.True(door.ActivatedState);
            // After 1.5 s the leaf has slid 1.5 along x. The second press brings it back to where
            // it started.
            Assert.Equal(closed + new Vector3(1.5f, 0, 0), leaf.transform.position);

            GameStart.UseFacing(player, button);
            Frames(1.5f);
            Assert.False(door.ActivatedState);
            Assert.Equal(closed, leaf.transform.position);
        }

        // The start island's passcode door: the HUD's use button on it opens its keypad, whose keys take clicks.
        [Fact]
        public void APasscodeDoorOpensWithTheRightCodeOnlyAndShowsItsCodeOnceOpen()
        {
            var player = GameStart.ToStartIsland().LevelManager.Player;
            var screen = DisplayManager.Instance.GetCurrentScreenView();
            var door = Object.FindObjectOfType<DoorWithCode>();
            var log = new ErrorLog();

            // a key is clicked as NGUI does: the OnClick message to the key's object
            void Click(DoorWithCodeDialogView view, string key) => view.transform.Find("Keypad/" + key).gameObject.SendMessage("OnClick");
            DoorWithCodeDialogView Enter(string code)
            {
                GameStart.UseFacing(player, door);
                var view = (DoorWithCodeDialogView)screen.OpenedDialogViews.Last();
                foreach (char symbol in code)
                {
                    Click(view, symbol.ToString());
                }
                return view;
            }

            try
            {
                // Five keys are clicked, but the label keeps only four digits, so the fifth key is
                // not taken.
                var wrong = Enter("12435");
                Assert.Equal("1243", wrong.PasscodeUiLabel.text);
                Assert.False(door.IsOpen);
                Assert.Equal(Color.red, wrong.PasscodeUiSprite.color);
                Click(wrong, "Delete");
                Assert.Equal("124", wrong.PasscodeUiLabel.text);
                // The onClick delegate is invoked directly, as NGUI would on a click. Invoking it
                // throws if no handler was set.
                UIEventListener.Get(wrong.CloseButton2).onClick(wrong.CloseButton2);
                Assert.DoesNotContain(wrong, screen.OpenedDialogViews);

                var right = Enter("1234");
                Assert.True(door.IsOpen);
                Assert.Equal(Color.green, right.PasscodeUiSprite.color);
                UIEventListener.Get(right.CloseButton2).onClick(right.CloseButton2);

                // No key is clicked here. Once the door is open, its keypad shows the right code
                // by itself.
                var again = Enter("");
                Assert.Equal("1234", again.PasscodeUiLabel.text);
                Assert.Empty(log.Errors);
            }
            finally
            {
                // Disposed in finally so the log is released even when an assertion throws first.
                log.Dispose();
            }
        }

        // The start island's bunker door: its keypad refuses a wrong code; the right one opens it and its Enter button takes
        // the player to its map place at its respawn position, the start island saved as it was left (a campfire set down
        // there). An in-game Save and Continue bring the player back to that place.
        [Fact]
        public void TheBunkerDoorsCodeOpensItAndItsEnterButtonTakesThePlayerToItsPlace()
        {
            var logic = GameStart.ToStartIsland();
            var player = logic.LevelManager.Player;
            GameStart.InHand(player, "campfire");
            // Aimed 3 ahead and 1 down, at the ground, so the attack sets the campfire down on the
            // start island.
            GameStart.LookAt(player, player.CachedTransform.position + player.CachedTransform.forward * 3f + Vector3.down);
            GameStart.Attack(player);
            var screen = DisplayManager.Instance.GetCurrentScreenView();
            var door = Object.FindObjectOfType<BunkerDoor>();
            DoorWithCodeDialogView Enter(string code)
            {
                GameStart.UseFacing(logic.LevelManager.Player, door);
                var view = (DoorWithCodeDialogView)screen.OpenedDialogViews.Last();
                foreach (char symbol in code)
                {
                    view.transform.Find("Keypad/" + symbol).gameObject.SendMessage("OnClick");
                }
                return view;
            }

            var wrong = Enter("1234");
            Assert.False(door.IsOpen);
            // With the wrong code the Enter button must not leave: after 30 frames the scene is
            // still the start island.
            UIEventListener.Get(wrong.EnterButton).onClick(wrong.EnterButton);
            Engine.RunFrames(30);
            Assert.Equal("PlayerBigIsland", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

            var right = Enter("2580");
            Assert.True(door.IsOpen);
            UIEventListener.Get(right.EnterButton).onClick(right.EnterButton);
            // The scene load spans many frames, and the player is built anew in the new scene. The
            // test waits up to 300 frames for the local level state and a non-null player, then
            // reads the player again from the level manager.
            for (int frame = 0; frame < 300 && !(logic.StateMachine.CurrentState is Controllers.MainManagers.GameLogicLocalLevelState && logic.LevelManager.Player != null); frame++)
            {
                Engine.RunFrame();
            }
            Assert.Equal("MainIsland", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Equal("MainIsland", logic.LevelManager.SelectedScene.SceneName);
            var arrived = logic.LevelManager.Player.CachedTransform.position;
            // Only x and z are compared; the arrival height is left to the ground of the new
            // scene.
            Assert.Equal(new Vector2(0f, 0f), new Vector2(arrived.x, arrived.z));

            SaveGameTests.SaveFromTheInGameOptions();
            SaveGameTests.ContinueFromTheMainMenu();
            Assert.Equal("MainIsland", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            // Assert.Single fails on zero items as well as on several. The start island's saved
            // data must hold exactly the campfire set down before leaving.
            var startIsland = GameManager.Instance.DataManager.SaveLoadManager.GetCurrentSaveModel().AllScenesSaveModel.ScenesData["PlayerBigIsland"];
            Assert.Equal("campfire", Assert.Single(startIsland.GroundItems).TemplateName);
        }

        // The start island's platform: the HUD's use button on its button sets it off along its way points, again stops
        // it, again resumes it.
        [Fact]
        public void AMovingPlatformFollowsItsWayPointsAndItsButtonStopsAndResumesIt()
        {
            var player = GameStart.ToStartIsland().LevelManager.Player;
            var platform = Object.FindObjectOfType<Platform>();
            var start = platform.transform.position;
            Assert.Equal(platform.transform.parent.position, start);
            var button = platform.transform.parent.GetComponentInChildren<InteractiveActivator>();
            var arrived = new List<string>();
            // Subscribed before the first press, so no arrival at a way point is missed.
            platform.GetComponent<MovingObject>().OnArriveWayPoint += point => arrived.Add(point.name);

            GameStart.UseFacing(player, button);
            Frames(0.5f);
            GameStart.UseFacing(player, button);
            var stoppedAt = platform.transform.position;
            Assert.NotEqual(start, stoppedAt);
            Frames(1f);
            Assert.Equal(stoppedAt, platform.transform.position);
            // The platform stopped between its start and its first way point, so no point has been
            // reached yet.
            Assert.Empty(arrived);

            GameStart.UseFacing(player, button);
            Frames(5f);
            Assert.Equal(new[] { "Middle", "End" }, arrived);
            // After Middle and End it rests 2 along z from where it started.
            Assert.Equal(start + new Vector3(0, 0, 2), platform.transform.position);
        }

        private static void Click(GameObject button)
        {
            UIEventListener.Get(button).onClick(button);
        }

        // An item set down on the start island by the level's ground placed items, apart from the others for the player to face it alone.
        private static T Place<T>(string item, Vector3 position) where T : Component
        {
            var ground = GameManager.Instance.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager.GroundPlacedItemsManager;
            return ground.PlaceGroundPlacedObjectFromTemplate(FactoryManager.ItemBasePool.GetItem(item), position, Vector3.zero).GetComponent<T>();
        }

        // The HUD's use button held on the object past its long tap (a second), as NGUI tells its listener.
        private static void HoldUse(PlayerViewController player, Component target)
        {
            GameStart.Face(player, target);
            var use = player.PlayerUiController.GameScreenView.ActionButtons.UseButton.gameObject;
            // Press and release are sent separately with 1.1 s between them, past the one-second
            // long tap. The frame after the release lets the release take effect.
            UIEventListener.Get(use).onPress(use, true);
            Frames(1.1f);
            UIEventListener.Get(use).onPress(use, false);
            Engine.RunFrame();
        }

        // The device's panel that the use button opened in the inventory screen (a long tap where a tap switches the device).
        private static T Open<T>(PlayerViewController player, Component device, bool longTap = false) where T : Component
        {
            if (longTap)
            {
                HoldUse(player, device);
            }
            else
            {
                GameStart.UseFacing(player, device);
            }
            var screen = player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;
            // A device's panel only exists inside the inventory interaction screen, so that screen
            // must be showing first.
            Assert.True(screen.IsShowing);
            return screen.RootForChildPanels.GetComponentInChildren<T>();
        }

        // The panel's chooser (of a control unit, of a switch) stepped to its next entry, which the device is wired to.
        private static void ChooseNext(Component panel)
        {
            Click(panel.GetComponentInChildren<ChooseWidgetController>().NextButton);
        }

        private static void CloseInventoryScreen(PlayerViewController player)
        {
            Click(player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel.CloseButton);
        }

        // On the start island a switch with two lamps: the HUD's use button turns it on and off; the lamps light only while
        // it is on and powered.
        [Fact]
        public void ASwitchLightsItsLampsOnlyWhenItIsOnAndPowered()
        {
            var player = GameStart.ToStartIsland().LevelManager.Player;
            var line = Place<ElectricSwitchComponent>("electric_switch", new Vector3(0, 0, -6));
            var lamps = new[] { Place<ElectricHomeLampInteractive>("home_lamp", new Vector3(4, 0, -6)), Place<ElectricHomeLampInteractive>("home_lamp", new Vector3(8, 0, -6)) };
            foreach (var lamp in lamps)
            {
                lamp.GetComponent<ElectricConsumerComponent>().SetSwitch(line.LineId);
            }
            bool Lit() => lamps.All(l => l.LightObject.gameObject.activeSelf);
            bool Dark() => lamps.All(l => !l.LightObject.gameObject.activeSelf);

            GameStart.UseFacing(player, line);
            Assert.Equal(DeviceActivityState.OnState, line.ActivityState);
            Assert.True(Dark());

            line.PowerOn();
            Assert.True(Lit());
            // The lamp's second material takes the light's colour; the switch's second material
            // turns red once it loses power.
            Assert.Equal(lamps[0].LightObject.color, lamps[0].GetComponentInChildren<MeshRenderer>().materials[1].color);

            GameStart.UseFacing(player, line);
            Assert.True(Dark());
            // Each lamp asks 50: none while the switch is off, 2 × 50 = 100 while it is on and
            // powered.
            Assert.Equal(0f, line.CurrentPowerConsumption);

            GameStart.UseFacing(player, line);
            Assert.True(Lit());
            Assert.Equal(100f, line.CurrentPowerConsumption);
            line.PowerOff();
            Assert.True(Dark());
            Assert.Equal(Color.red, line.GetComponentInChildren<MeshRenderer>().materials[1].color);
        }

        // An rgb lamp's panel, opened by the use button, wires it to the switch and shows a button per colour: the colour
        // picked there is taken while the lamp is lit, and kept while it is dark.
        [Fact]
        public void AnRgbLampTakesItsColourWhenLitAndKeepsItWhileDark()
        {
            var player = GameStart.ToStartIsland().LevelManager.Player;
            var line = Place<ElectricSwitchComponent>("electric_switch", new Vector3(0, 0, -6));
            var lamp = Place<ElectricHomeRgbLampInteractive>("rgb_lamp", new Vector3(4, 0, -6));
            using (var log = new ErrorLog())
            {
                var panel = Open<RgbLampPanel>(player, lamp);
                // The chooser's next entry is the switch placed above, so this step wires the lamp
                // to it.
                ChooseNext(panel);
                line.Switch();
                line.PowerOn();
                Assert.Equal(lamp.Colors[0], lamp.LightObject.color);
                var colours = panel.GetComponentsInChildren<ButtonController>();
                // The panel has one button per colour, in the lamp's own order, so colours[2]
                // picks the third colour.
                Assert.Equal(lamp.Colors, colours.Select(button => button.BackgroundSprite.color));

                Click(colours[2].gameObject);
                // The colour changes over time, so 4.5 s is let pass before reading it.
                Frames(4.5f);
                Assert.Equal(Color.blue, lamp.LightObject.color);

                line.PowerOff();
                Assert.Equal(Color.gray, lamp.LightObject.color);
                Click(colours[1].gameObject);
                Frames(4.5f);
                // A colour picked while the lamp is dark is only shown once power returns; until
                // then the lamp stays gray.
                Assert.Equal(Color.gray, lamp.LightObject.color);
                line.PowerOn();
                Assert.Equal(Color.green, lamp.LightObject.color);
                Assert.Empty(log.Errors);
            }
        }

        // On the start island a control unit, a generator, a fuel tank, a switch and two lamps. The panels that the HUD's use
        // button opens wire them (the switch's by a long tap, as its tap turns it): the generator and the switch to the unit,
        // the lamps to the switch; the unit's long tap shows its dialog. Turned on by the use button, the unit and the switch
        // light the lamps while the generator burns a fuel cell a second, until the fuel runs out or the line is overloaded.
        [Fact]
        public void AGeneratorWithFuelPowersTheLampsThroughItsControlUnitUntilTheFuelRunsOutOrTheLineIsOverloaded()
        {
            var player = GameStart.ToStartIsland().LevelManager.Player;
            var screen = player.PlayerUiController.GameScreenView;
            var pcu = Place<PowerControlUnitInteractive>("pcu", new Vector3(-8, 0, -6));
            var generator = Place<ElectricGeneratorInteractive>("generator", new Vector3(-4, 0, -6));
            var tank = Place<FuelTankInteractive>("fuel_tank", new Vector3(-8, 0, -12));
            var line = Place<ElectricSwitchComponent>("electric_switch", new Vector3(0, 0, -6));
            var lamps = new[] { Place<ElectricHomeLampInteractive>("home_lamp", new Vector3(4, 0, -6)), Place<ElectricHomeLampInteractive>("home_lamp", new Vector3(8, 0, -6)) };
            bool Lit() => lamps.All(l => l.LightObject.gameObject.activeSelf);
            string Shown(Component view, string label) => view.transform.Find(label).GetComponent<UILabel>().text;

            using (var log = new ErrorLog())
            {
                HoldUse(player, pcu);
                var dialog = Assert.IsType<ElectricalControlUnitPanel>(screen.OpenedDialogViews.Last());
                Assert.Equal(pcu.Id, Shown(dialog, "PcuId"));
                Assert.Equal("ui-ecu_state_not_enough_fuel", Shown(dialog, "Status/Label"));
                Assert.Equal(Color.yellow, dialog.transform.Find("Status").GetComponent<UISprite>().color);
                Click(dialog.transform.Find("Close").gameObject);
                Assert.DoesNotContain(dialog, screen.OpenedDialogViews);

                var generatorPanel = Open<GeneratorPanel>(player, generator);
                Assert.Equal("100", Shown(generatorPanel, "Power"));
                ChooseNext(generatorPanel);
                Assert.Equal(pcu.Id, Shown(generatorPanel, "ChooseEcu/Selected"));
                Assert.Equal(pcu.Id, generator.GetParentPcuId());
                CloseInventoryScreen(player);

                ChooseNext(Open<FuelTankPanel>(player, tank));
                Assert.Equal(pcu.Id, tank.GetParentPcuId());
                CloseInventoryScreen(player);

                // A long tap is needed here because the switch's tap turns it. The assertion that
                // follows checks the long tap left it off.
                ChooseNext(Open<ElectricSwitchPanel>(player, line, longTap: true));
                Assert.Equal(pcu.Id, line.GetParentPcuId());
                Assert.Equal(DeviceActivityState.OffState, line.ActivityState);
                CloseInventoryScreen(player);
                foreach (var lamp in lamps)
                {
                    var lampPanel = Open<ElectricConsumerPanel>(player, lamp);
                    Assert.Equal("50", Shown(lampPanel, "Consumption"));
                    ChooseNext(lampPanel);
                    Assert.Equal(line.LineId, lamp.GetComponent<ElectricConsumerComponent>().GetParentSwitchId());
                    CloseInventoryScreen(player);
                }
                Assert.Empty(log.Errors);
            }

            GameStart.UseFacing(player, pcu);
            // With no fuel the unit does not start on the use button and shows yellow, as its
            // dialog did.
            Assert.Equal(DeviceWorkState.Stopped, pcu.WorkState);
            Assert.Equal(Color.yellow, pcu.GetStatusColor());

            // two gasoline cells dropped from the bag onto the slot of the tank's panel, all of the stack moved
            var bag = player.GlobalPlayer.InventoryController.PlayerInventory.BagInventory;
            InventoryController.Add(bag, FactoryManager.ItemHolderFactory.GetItem("gasoline_cell", 2));
            var cells = screen.PlayerInventoryInteractionPanel.BagInventorySlotsPanel.InventorySlotViewControllers
                .Single(slot => slot.ItemHolder.Amount > 0 && slot.ItemHolder.Item.Names[0] == "gasoline_cell");
            Open<FuelTankPanel>(player, tank).transform.Find("Slot").gameObject.SendMessage("OnDrop", cells.gameObject);
            // The drop opens a move panel whose OK button moves the whole stack.
            Click(screen.OpenedPanelViews.OfType<MoveToInventoryPanel>().Single(p => p != null).OkButton);
            CloseInventoryScreen(player);
            GameStart.UseFacing(player, pcu);
            GameStart.UseFacing(player, line);
            Assert.True(Lit());
            Assert.Equal(DeviceWorkState.Working, generator.WorkState);
            // Of the two cells, one is burned as soon as the generator starts, leaving one in the
            // tank.
            Assert.Equal(1, tank.GetFuelCellsAmount());

            GameStart.UseFacing(player, line);
            Assert.False(Lit());
            Assert.Equal(DeviceWorkState.Stopped, generator.WorkState);
            GameStart.UseFacing(player, line);
            Assert.True(Lit());

            // After 2.5 s the tank is empty, yet the lamps stay lit on the cell still burning.
            // After 2 s more that cell is out and everything stops.
            Frames(2.5f);
            Assert.True(Lit());
            Assert.Equal(0, tank.GetFuelCellsAmount());
            Frames(2f);
            Assert.False(Lit());
            Assert.Equal(DeviceWorkState.Stopped, pcu.WorkState);
            Assert.Equal(DeviceWorkState.Stopped, generator.WorkState);
            Assert.Equal(DeviceFuelState.OutOfFuel, pcu.GetPowerData().FuelState);

            // the line switched off and on while the unit has no fuel asks for its lamps again once the unit runs
            GameStart.UseFacing(player, line);
            GameStart.UseFacing(player, line);
            Assert.False(Lit());

            // a third lamp wired to the working line asks 150 of the generator's 100: the unit stops and refuses to start
            tank.SourceGasolineCellSlot.SetItem(FactoryManager.ItemHolderFactory.GetItem("gasoline_cell", 5));
            tank.OnFuelSlotChanged();
            GameStart.UseFacing(player, pcu);
            Assert.True(Lit());
            Assert.Equal(DeviceWorkState.Working, generator.WorkState);
            // Each lamp asks 50, so three lamps ask 150 of the generator's 100. Wiring the third
            // to the working line overloads it, turns the unit's status red, and keeps the unit
            // from starting again.
            ChooseNext(Open<ElectricConsumerPanel>(player, Place<ElectricHomeLampInteractive>("home_lamp", new Vector3(12, 0, -6))));
            CloseInventoryScreen(player);
            Assert.False(Lit());
            Assert.Equal(DeviceWorkState.Stopped, pcu.WorkState);
            Assert.Equal(DevicePowerLoadState.LineOverload, pcu.GetPowerData().LoadState);
            Assert.Equal(Color.red, pcu.GetStatusColor());
            GameStart.UseFacing(player, pcu);
            Assert.Equal(DeviceWorkState.Stopped, pcu.WorkState);
            Assert.False(Lit());
        }

        // On the start island a turret set down near the player waits without ammo and patrols once loaded; a wolf that
        // runs after the player into its zone is listed, and the turret shoots it, spending its ammo.
        [Fact]
        public void ATurretWaitsForAmmoThenListsAWolfRunningIntoItsZoneAndShootsIt()
        {
            var player = GameStart.ToStartIsland().LevelManager.Player;
            var turret = Object.FindObjectOfType<PlayerConstructionsManager>().GroundPlacedItemsManager.PlaceGroundPlacedObjectFromTemplate(
                FactoryManager.ItemBasePool.GetItem("turret"), new Vector3(5, 0, -5), Vector3.zero).GetComponent<TurretController>();
            var lamps = turret.StatusLampRenderer.materials;
            // The second status lamp is yellow while the turret has no ammo. Loading turns it and
            // the third lamp green; the third turns red once a target is listed.
            Assert.Equal(Color.yellow, lamps[1].color);
            // The trigger radius is 20. The wolf is placed at (30, 1, 0), more than 20 from the
            // turret at (5, 0, -5), so it starts outside the zone.
            Assert.Equal(20f, turret.TriggerCollider.radius);

            // the ammo dropped from the bag onto the ammo slot of the turret's panel, opened by the use button; all of the stack moved
            var bag = player.GlobalPlayer.InventoryController.PlayerInventory.BagInventory;
            InventoryController.Add(bag, FactoryManager.ItemHolderFactory.GetItem("ammo_colt", 5));
            var bagSlot = player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel.BagInventorySlotsPanel.InventorySlotViewControllers
                .Single(slot => slot.ItemHolder.Amount > 0 && slot.ItemHolder.Item.Names[0] == "ammo_colt");
            using (var log = new ErrorLog())
            {
                var panel = Open<TurretPanel>(player, turret);
                panel.GetComponentInChildren<InventorySlotViewController>().gameObject.SendMessage("OnDrop", bagSlot.gameObject);
                Click(player.PlayerUiController.GameScreenView.OpenedPanelViews.OfType<MoveToInventoryPanel>().Single(p => p != null).OkButton);
                CloseInventoryScreen(player);
                Assert.Empty(log.Errors);
            }
            Assert.Equal(5, turret.AmmoInventory.GetAmountResourceByName("ammo_colt"));
            Assert.Equal(Color.green, lamps[1].color);
            Assert.Equal(Color.green, lamps[2].color);

            // the wolf as its spawn placer makes and runs it, 30 m from the player and outside the zone
            var habitat = new GameObject("Habitat");
            // The navigation zone is added to the habitat before the spawn zone that the wolf
            // takes as its habitat.
            habitat.AddComponent<NavigationZoneApi>();
            var template = FactoryManager.BasicLifeFormTemplatesPool.GetTemplate(AnimalType.Wolf);
            var wolf = AssetResourcesManager.InstantiateFromReference(template.LifeFormPrefab).GetComponent<PredatorAnimal>();
            wolf.Init(template);
            wolf.Habitat = habitat.AddComponent<BasicLifeFormsSpawnZone>();
            wolf.Habitat.Init(new GameObject("LifeFormRoot"));
            wolf.PlaceIn(new Vector3(30, 1, 0));
            var zone = turret.GetComponentInChildren<TargetFinder>();
            var target = wolf.GetComponent<ImTarget>();
            for (int frame = 0; frame < 600 && !zone.AvailableTargets.Contains(target); frame++)
            {
                Engine.RunFrame();
                // The wolf is advanced by ManualUpdate on every frame, alongside the engine's
                // frame, so it can run after the player.
                wolf.ManualUpdate(Time.deltaTime);
            }
            // the player in the zone is listed too: a humanoid, which the turret does not shoot unless set to
            Assert.Equal(new[] { player.GetComponent<ImTarget>(), target }, zone.AvailableTargets);
            Assert.Equal(Color.red, lamps[2].color);

            // the turret turns to the wolf and shoots: one colt bullet spent, its 35 damage points off the wolf's 60
            for (int frame = 0; frame < 100 && turret.AmmoInventory.GetAmountResourceByName("ammo_colt") == 5; frame++)
            {
                Engine.RunFrame();
                wolf.ManualUpdate(Time.deltaTime);
            }
            Assert.Equal(4, turret.AmmoInventory.GetAmountResourceByName("ammo_colt"));
            // One colt bullet does 35 damage: 60 − 35 = 25.
            Assert.Equal(25f, wolf.CurrentHp);
        }

        // Each ground-placed item taken in hand by a click on its quick slot: its template follows the look, and the attack
        // button sets the item down only on a flat surface within reach, not at the sky nor against the side of the item
        // set down before. The use button then opens its panel (the switch's and the control unit's by a long tap, as their
        // tap turns them on).
        [Fact]
        public void EachGroundPlacedItemIsSetDownFromTheHandOnlyOnFlatGroundAndOpensOnTheUseButton()
        {
            var player = GameStart.ToStartIsland().LevelManager.Player;
            var screen = player.PlayerUiController.GameScreenView;
            var ground = GameManager.Instance.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager.GroundPlacedItemsManager;
            var quickSlots = player.GlobalPlayer.InventoryController.PlayerInventory.QuickSlots;
            var items = new[] { ("oven", "OvenPanel"), ("furnace", "FurnacePanel"), ("fireplace", "FireplacePanel"),
                ("repairbench", "RepairbenchPanel"), ("storage_box", "InventorySlotsPanel"), ("well", "WellPanel"),
                ("tanning_rack", "TanningRackPanel"), ("garden_bed", "GardenBedPanel"), ("home_lamp", "ElectricConsumerPanel"),
                ("rgb_lamp", "RgbLampPanel"), ("electric_switch", "ElectricSwitchPanel"), ("generator", "GeneratorPanel"),
                ("fuel_tank", "FuelTankPanel"), ("pcu", "ElectricalControlUnitPanel"), ("turret", "TurretPanel") };
            Component placed = null;
            using (var log = new ErrorLog())
            {
                for (int i = 0; i < items.Length; i++)
                {
                    var (item, panel) = items[i];
                    GameStart.InHand(player, item);
                    // The first item is aimed ten up and one forward, at the sky. Every later one
                    // is aimed at the collider centre of the item set down before it, against its
                    // side. Neither may place anything, so the count stays at i and the quick slot
                    // keeps its one item.
                    GameStart.LookAt(player, placed == null ? player.CachedTransform.position + new Vector3(0, 10, 1) : placed.GetComponentInChildren<Collider>().bounds.center);
                    GameStart.Attack(player);
                    Assert.Equal(i, ground.PlacedItems.Count);
                    Assert.Equal(1, quickSlots.GetAmountResourceByName(item));

                    // Items go 3 apart along x: the first (i = 0) at -21, the last of the fifteen
                    // (i = 14) at 21. The player stands 1 up and 3 back, facing each spot alone.
                    var at = new Vector3(3f * i - 21f, 0f, -6f);
                    player.CachedTransform.position = at + new Vector3(0, 1, -3);
                    GameStart.LookAt(player, at);
                    GameStart.Attack(player);
                    // PlacedItems pairs each placed component with its template name. Single holds
                    // only because no template appears twice in the list.
                    placed = ground.PlacedItems.Single(pair => pair.Value == item).Key;
                    // Assert.Equal with a precision of 1 rounds both values to one decimal place,
                    // so the item must land within 0.05 of the aimed point, not within a whole
                    // unit.
                    Assert.Equal(0f, Vector3.Distance(placed.transform.position, at), 1);
                    Assert.Equal(0, quickSlots.GetAmountResourceByName(item));

                    if (item == "pcu" || item == "electric_switch")
                    {
                        HoldUse(player, placed);
                    }
                    else
                    {
                        GameStart.UseFacing(player, placed);
                    }
                    // Only the control unit opens a dialog view. Every other item opens its panel
                    // under the inventory screen's child root, so the two are closed differently.
                    Component opened = item == "pcu" ? screen.OpenedDialogViews.Last() : screen.PlayerInventoryInteractionPanel.RootForChildPanels;
                    Assert.Contains(panel, opened.GetComponentsInChildren<MonoBehaviour>().Select(view => view.GetType().Name));
                    if (item == "pcu")
                    {
                        Click(opened.transform.Find("Close").gameObject);
                    }
                    else
                    {
                        CloseInventoryScreen(player);
                    }
                }
                Assert.Empty(log.Errors);
            }
        }

        // On the start island an elevator foundation on a wood foundation, a shaft above it and a cab: the cab's buttons,
        // used by the player in the cab through the HUD's use button, move it a floor up and down; the call button of a
        // floor brings it there.
        [Fact]
        public void AHouseElevatorMovesBetweenFloorsOnItsButtons()
        {
            var level = GameStart.ToStartIsland().LevelManager;
            var player = level.Player;
            var constructions = level.PlayerConstructionsManager.ConstructionManager;
            var ground = constructions.PlaceConstructionObjectFromTemplate(new GameObject("Spot"), FactoryManager.ItemBasePool.GetItem("wood_foundation"));
            // The elevator foundation goes on the wood foundation's third part placer, and the
            // shaft on the elevator foundation's first.
            var foundation = constructions.PlaceConstructionObjectOnSelectedPlacer(ground.PartPlacers[2], FactoryManager.ItemBasePool.GetItem("elevator_foundation"));
            constructions.PlaceConstructionObjectOnSelectedPlacer(foundation.PartPlacers[0], FactoryManager.ItemBasePool.GetItem("elevator_shaft"));
            var cab = foundation.PlaceCustomObject(FactoryManager.ItemBasePool.GetItem("elevator"), foundation.CustomPartsPlacers[0]).GetComponent<HouseElevatorController>();
            var buttons = cab.GetComponentsInChildren<HouseElevatorButtonController>();
            Assert.Equal(2, cab.Floors.Count);

            // the player stands at the point, aims at the object and presses the use button; then the cab's ride
            void Use(Vector3 at, Component target)
            {
                player.CachedTransform.position = at;
                GameStart.LookAt(player, target.GetComponent<Collider>().bounds.center);
                GameStart.PressUse(player);
                // Five seconds are allowed for each ride before the cab's position is read.
                Frames(5f);
            }
            var inCab = new Vector3(0, 1.5f, 0);
            // The first button goes a floor up and the second a floor down. Going up at the top
            // floor (6) and down at the bottom floor (3) leaves the cab where it is, in the Stop
            // state.
            foreach (var (button, floor) in new[] { (buttons[0], 6), (buttons[0], 6), (buttons[1], 3), (buttons[0], 6) })
            {
                Use(cab.transform.position + inCab, button);
                Assert.Equal(new Vector3(0, floor, 0), cab.transform.position);
            }

            // the call button of the ground floor, used by the player before the shaft
            Use(foundation.transform.position + new Vector3(0, 1.5f, -1.5f), foundation);
            Assert.Equal(new Vector3(0, 3, 0), cab.transform.position);
            Assert.Equal(HouseElevatorState.Stop, cab.State);
            Use(cab.transform.position + inCab, buttons[1]);
            Assert.Equal(new Vector3(0, 3, 0), cab.transform.position);
            Assert.Equal(HouseElevatorState.Stop, cab.State);
        }
    }
}
