using Controllers.World.Technics;
using UI.GameUi;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    // Cars: the start island's pickup (StartGameConfiguration.json spawn data, TransportData.json "pickup" with its
    // "player_pickup" setup, Prefabs/Vehicles/pickup.json) as the level's vehicle spawn places it.
    public class VehicleTests
    {
        [Fact]
        public void GetIntoTheCarDriveUntilTheTankIsEmptyAndGetOut()
        {
            var level = GameStart.ToStartIsland().LevelManager;
            var player = level.Player;
            var car = (SceneCarViewController)level.VehiclesSpawnController.FindNearestToPlayerVehicle(player.CachedTransform.position);
            var panel = ((GamePlayScreenView)player.PlayerUiController.GameScreenView).CarControlPanel;

            Assert.True(car.Use(player));
            Assert.True(car.IsUsing());
            Assert.Same(car.PlayerPlaceInCar.transform, player.CachedTransform.parent);
            Assert.False(car.CanDrive());

            car.EngineController.TurnOn();
            Assert.True(car.CanDrive());
            Assert.Equal(1, car.GasTank.GetFuelAmount());
            var gasArrow = car.DashboardController.GasLevelArrow.transform;
            UIEventListener.Get(panel.AccelButton).onPress(panel.AccelButton, true);
            Engine.RunFrame();
            Assert.Equal(-60f + 120f / 20f, Mathf.DeltaAngle(0f, gasArrow.localEulerAngles.y), 3);

            // the engine burns a cell of the tank at a time; with the tank empty the car cannot drive and rolls to a stop
            for (int i = 0; i < 5000 && car.CanDrive(); i++)
            {
                Engine.RunFrame();
            }
            Assert.False(car.CanDrive());
            Assert.Equal(0, car.GasTank.GetFuelAmount());
            Assert.True(car.GasLevel < 1f);
            Assert.Equal(-60f, Mathf.DeltaAngle(0f, gasArrow.localEulerAngles.y), 3);
            for (int i = 0; i < 100; i++)
            {
                Engine.RunFrame();
            }
            Assert.Equal(0f, car.CarPhysicsController.GetCurrentSpeedInKph());

            UIEventListener.Get(panel.LeaveCarButton).onClick(panel.LeaveCarButton);
            Assert.False(car.IsUsing());
            Assert.Null(player.CachedTransform.parent);
            Assert.False(car.EngineController.IsWorking);
        }
    }
}
