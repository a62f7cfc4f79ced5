using Controllers;
using Controllers.InventoryData;
using Controllers.World.Boats;
using Controllers.World.Technics;
using Controllers.World.Technics.TransportCustomization;
using Models;
using UI.GameUi;
using UI.GameUi.GameInventory;
using UI.GameUi.InteractiveItemDialogs;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    // Cars: the start island's pickup (StartGameConfiguration.json spawn data, TransportData.json "pickup" with its
    // "player_pickup" setup, Prefabs/Vehicles/pickup.json) as the level's vehicle spawn places it; its engine starts
    // when the player gets in.
    public class VehicleTests
    {
        /// <summary>
        /// Each call starts a fresh start island and returns the vehicle nearest the player's
        /// spawn, which on that island is the pickup.
        /// </summary>
        private static SceneCarViewController TheIslandCar()
        {
            var level = GameStart.ToStartIsland().LevelManager;
            return (SceneCarViewController)level.VehiclesSpawnController.FindNearestToPlayerVehicle(level.Player.CachedTransform.position);
        }

        private static Inventory Bag
        {
            get { return GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController.PlayerController.InventoryController.PlayerInventory.BagInventory; }
        }

        [Fact]
        public void GetIntoTheCarDriveUntilTheTankIsEmptyAndGetOut()
        {
            var level = GameStart.ToStartIsland().LevelManager;
            var player = level.Player;
            var car = (SceneCarViewController)level.VehiclesSpawnController.FindNearestToPlayerVehicle(player.CachedTransform.position);
            var panel = ((GamePlayScreenView)player.PlayerUiController.GameScreenView).CarControlPanel;

            // Getting in parents the player to the seat and starts the engine; the asserts below
            // check both.
            GameStart.UseFacing(player, car);
            Assert.True(car.IsUsing());
            Assert.Same(car.PlayerPlaceInCar.transform, player.CachedTransform.parent);
            Assert.True(car.CanDrive());
            // The pickup is spawned with a single cell in its tank, which is all the fuel this
            // test burns.
            Assert.Equal(1, car.GasTank.GetFuelAmount());
            var gasArrow = car.DashboardController.GasLevelArrow.transform;
            var start = car.transform.position;
            var heading = car.transform.eulerAngles.y;
            // The press is never released, so the throttle stays held for the rest of the test.
            UIEventListener.Get(panel.AccelButton).onPress(panel.AccelButton, true);
            Engine.RunFrame();
            // The arrow sweeps 120 degrees from its empty mark at -60 in 20 steps, so one cell
            // puts it at -60 + 6 = -54.
            Assert.Equal(-60f + 120f / 20f, Mathf.DeltaAngle(0f, gasArrow.localEulerAngles.y), 3);

            // the throttle drives it along its forward, the right turn button turns it right as it goes
            GameStart.Wait(1f);
            // Only the distance along the car's own forward counts, so the test does not depend on
            // which way the car was spawned.
            Assert.True(Vector3.Dot(car.transform.position - start, car.transform.forward) > 2f);
            // Before the turn button is pressed the heading must not have drifted.
            Assert.Equal(heading, car.transform.eulerAngles.y, 3);
            UIEventListener.Get(panel.RightTurnButton).onPress(panel.RightTurnButton, true);
            GameStart.Wait(0.5f);
            // The turn button is released here, so the full-throttle check below runs with the car
            // going straight.
            UIEventListener.Get(panel.RightTurnButton).onPress(panel.RightTurnButton, false);
            Assert.True(Mathf.DeltaAngle(heading, car.transform.eulerAngles.y) > 10f);
            // the brake held while it stood parked is off: at full throttle it reaches its top speed
            GameStart.Wait(1f);
            // This holds only if the parking brake is released; a held brake would keep the speed
            // below this value.
            Assert.Equal(20f / 40f, car.CarPhysicsController.GetCurrentSpeedInKph(), 3);

            // the engine burns a cell of the tank at a time; with the tank empty the car cannot drive and rolls to a stop,
            // where it stays with the throttle held
            for (int i = 0; i < 5000 && car.CanDrive(); i++)
            {
                Engine.RunFrame();
            }
            Assert.False(car.CanDrive());
            Assert.Equal(0, car.GasTank.GetFuelAmount());
            // The gauge level drops below full once the cell is burnt; the arrow is back at its
            // empty mark of -60.
            Assert.True(car.GasLevel < 1f);
            Assert.Equal(-60f, Mathf.DeltaAngle(0f, gasArrow.localEulerAngles.y), 3);
            // With no fuel the car needs frames to roll out; 100 frames are enough for it to stop.
            for (int i = 0; i < 100; i++)
            {
                Engine.RunFrame();
            }
            Assert.Equal(0f, car.CarPhysicsController.GetCurrentSpeedInKph());
            var stopped = car.transform.position;
            // The throttle is still held, so a car that moved during this second would show that
            // an empty tank still drives it.
            GameStart.Wait(1f);
            Assert.Equal(stopped, car.transform.position);

            // Leaving the car unparents the player and stops the engine.
            UIEventListener.Get(panel.LeaveCarButton).onClick(panel.LeaveCarButton);
            Assert.False(car.IsUsing());
            Assert.Null(player.CachedTransform.parent);
            Assert.False(car.EngineController.IsWorking);
        }
    
        // NGUI sends OnDrop to the slot under the finger with the dragged slot's object.
        private static void Drop(ItemHolderSlotViewController dragged, ItemHolderSlotViewController target)
        {
            // The message goes to the target slot with the dragged slot's object, so swapping the
            // arguments moves the item the other way.
            target.gameObject.SendMessage("OnDrop", dragged.gameObject);
        }

        // The car hood's condition panel on the inventory screen: its slots are the parts of the car's global model
        [Fact]
        public void RefuelFromTheBagAndAMissingPartKeepsTheEngineOffWhileAMissingWheelLeavesItsViewEmpty()
        {
            var car = TheIslandCar();
            var model = car.GetGlobalModel();
            // The scene car shares its tank and chassis objects with its global model, so slot
            // changes made in the hood panel reach the model.
            Assert.Same(model.GasTank, car.GasTank);
            Assert.Same(model.Chassis, car.Chassis);
            var player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            var screen = (GamePlayScreenView)player.PlayerUiController.GameScreenView;
            var bag = screen.PlayerInventoryInteractionPanel.BagInventorySlotsPanel.InventorySlotViewControllers;
            // the player walks to the car's front for its hood, to its door side (exit point) to get in, the inventory screen closed
            CarConditionPanel OpenHood()
            {
                // The player is placed 2 units in front of the hood along the car's forward, so
                // that the use action picks the hood and not the car.
                player.CachedTransform.position = car.HoodController.transform.position + car.transform.forward * 2f;
                GameStart.UseFacing(player, car.HoodController);
                return screen.PlayerInventoryInteractionPanel.RootForChildPanels.GetComponentInChildren<CarConditionPanel>();
            }
            void GetIn()
            {
                // The inventory screen is closed first; getting in from the exit point needs the
                // plain game screen.
                UIEventListener.Get(screen.PlayerInventoryInteractionPanel.CloseButton).onClick(screen.PlayerInventoryInteractionPanel.CloseButton);
                player.CachedTransform.position = car.ExitPoint.transform.position;
                GameStart.UseFacing(player, car);
                Assert.True(car.IsUsing());
            }
            var hood = OpenHood();

            // Three gasoline cells are put in bag slot 5, the slot that bag[5] shows.
            Bag.SetAt(FactoryManager.ItemHolderFactory.GetItem("gasoline_cell", 3), 5);
            Drop(bag[5], hood.GasolineWidget.ItemSlotView);
            Assert.Equal(5, car.GasTank.GetFuelAmount());

            // without its spark plugs the engine does not start when the player gets in
            Drop(hood.SparkPlugsWidget.ItemSlotView, bag[6]);
            GetIn();
            Assert.False(car.CanDrive());
            // The player must leave the car before the hood can be opened again.
            UIEventListener.Get(screen.CarControlPanel.LeaveCarButton).onClick(screen.CarControlPanel.LeaveCarButton);
            hood = OpenHood();
            Drop(bag[6], hood.SparkPlugsWidget.ItemSlotView);

            // the wheel's view follows its slot: no wheel, no wheel object and no wheel collider
            var wheelView = car.GetComponent<CarChassisSceneView>().WheelFrontRightView;
            Assert.NotNull(wheelView.WheelGameObject);
            Drop(hood.RightFrontWheelWidget.ItemSlotView, bag[7]);
            // The wheel's view updates only on the next frame after its slot is emptied.
            Engine.RunFrame();
            // Unity's overloaded == counts a destroyed object as null while the reference is still
            // set, so Assert.Null would not pass here.
            Assert.True(wheelView.WheelGameObject == null);
            Assert.False(wheelView.WheelCollider.enabled);
            Drop(bag[7], hood.RightFrontWheelWidget.ItemSlotView);
            // Putting the wheel back turns its collider on again without waiting for a frame.
            Assert.True(wheelView.WheelCollider.enabled);
            GetIn();
            Assert.True(car.CanDrive());

            // a wrecked body stops the car
            car.BodyController.Condition = 0;
            Assert.False(car.CanDrive());
        }
    
        // The trunk opens the storage panel on its inventory; the car's tank, parts and trunk are kept in its model on the
        // global map, which the game's save holds
        [Fact]
        public void TheTrunkTakesItemsAndTheCarsTankAndPartsAreSavedAndRestoredWithTheGame()
        {
            var car = TheIslandCar();
            GameStart.UseFacing(GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player, car.TrunkController);
            var panel = ((GamePlayScreenView)DisplayManager.Instance.GetCurrentScreenView()).PlayerInventoryInteractionPanel;
            Assert.True(panel.IsShowing);
            Bag.SetAt(FactoryManager.ItemHolderFactory.GetItem("wood", 4), 5);
            // The wood is moved straight between the inventory slots, not through the panel's
            // views; the panel only has to be open.
            InventoryController.SwapOrStackSlots(Bag.GetInventorySlotAtIndex(5), car.TrunkController.GetInventory().GetInventorySlotAtIndex(0));
            Assert.Equal(4, car.TrunkController.GetInventory().GetAmountResourceByName("wood"));

            car.GasTank.FuelSlot.RemoveItems(1);
            // The rear-left wheel is moved out into the bag, so the save must hold an empty wheel
            // slot.
            InventoryController.SwapOrStackSlots(car.Chassis.WheelRearLeft.TechPartSlot, Bag.GetInventorySlotAtIndex(6));
            // One frame lets the removed wheel reach the car's scene view before the save.
            Engine.RunFrame();
            SaveGameTests.SaveFromTheInGameOptions();
            SaveGameTests.ContinueFromTheMainMenu();

            // Continuing spawns new scene objects, so the car is looked up again; it is the
            // vehicle nearest the origin.
            var restored = (SceneCarViewController)GameManager.Instance.DataManager.MainGameLogic.LevelManager.VehiclesSpawnController.FindNearestToPlayerVehicle(Vector3.zero);
            Assert.NotSame(car, restored);
            Assert.Equal(1, restored.GasTank.GetFuelAmount());
            // An empty slot holds ItemHolderNull, so this checks that the wheel came back missing.
            Assert.False(restored.Chassis.WheelRearLeft.TechPartSlot.PlacedItem != Controllers.World.Base.ItemHolder.ItemHolderNull);
            Assert.True(restored.Chassis.WheelFrontLeft.IsWorking());
            Assert.Equal(4, restored.TrunkController.GetInventory().GetAmountResourceByName("wood"));
        }

        // The start island's boat (StartGameConfiguration.json "island_boat", TransportData.json "boat", Prefabs/Vehicles/boat.json)
        // lies in the island's ocean (IslandTerrain.json). Forces move nothing on the stand-in: the test reads what the boat's
        // controller makes of the boat panel's turn axis.
        [Fact]
        public void GetIntoTheBoatOnTheWaterSteerItGetOutAndItsEngineIsSavedAndRestoredWithTheGame()
        {
            var level = GameStart.ToStartIsland().LevelManager;
            var player = level.Player;
            // The island boat is the vehicle nearest (-100, 0, -100), out on the island's water.
            var boat = (SceneBoatViewController)level.VehiclesSpawnController.FindNearestToPlayerVehicle(new Vector3(-100, 0, -100));
            var panel = ((GamePlayScreenView)player.PlayerUiController.GameScreenView).BoatControlPanel;
            Assert.Same(boat.GetGlobalModel().BoatEngine, boat.BoatEngine);

            // on land the boat is pushed towards the water, not boarded
            boat.transform.position = Vector3.zero;
            // Two frames pass after each move before the boat is used at its new place.
            Engine.RunFrames(2);
            GameStart.UseFacing(player, boat);
            // On land the use action pushes the boat towards the water instead of boarding it.
            Assert.False(boat.IsUsing());
            boat.transform.position = new Vector3(-100, 0, -100);
            Engine.RunFrames(2);

            GameStart.UseFacing(player, boat);
            Assert.True(boat.IsUsing());
            Assert.Same(boat.PlayerPlaceInBoat.transform, player.CachedTransform.parent);
            Assert.True(boat.BoatEngine.IsWorking);
            Assert.True(panel.IsShowing);
            // The slider is set to its full right value and stays there for the 30 frames below.
            panel.TurnAxis.Slider.value = 1f;
            Engine.RunFrames(30);
            // The controller's steering reaches 0.3 with the axis at full.
            Assert.Equal(0.3f, boat._steeringValue, 2);
            Assert.True(boat._stabilizationPower > 0f);
            // The engine loses condition while it runs, so the saved value checked below is not
            // its starting one.
            Assert.True(boat.BoatEngine.EngineCondition < 80f);

            UIEventListener.Get(panel.LeaveBoatButton).onClick(panel.LeaveBoatButton);
            Assert.False(boat.IsUsing());
            Assert.Null(player.CachedTransform.parent);
            Assert.False(boat.BoatEngine.IsWorking);

            // The condition is read after leaving, so the value the save holds is fixed before
            // saving.
            var condition = boat.BoatEngine.EngineCondition;
            SaveGameTests.SaveFromTheInGameOptions();
            SaveGameTests.ContinueFromTheMainMenu();
            var restored = (SceneBoatViewController)GameManager.Instance.DataManager.MainGameLogic.LevelManager.VehiclesSpawnController.FindNearestToPlayerVehicle(new Vector3(-100, 0, -100));
            Assert.NotSame(boat, restored);
            // Only compared to 3 decimal places, as the value goes through the save.
            Assert.Equal(condition, restored.BoatEngine.EngineCondition, 3);
        }
    }
}
