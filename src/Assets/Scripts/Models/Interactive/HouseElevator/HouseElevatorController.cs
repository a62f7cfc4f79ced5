/*
 * Drives a house elevator's MovingObject between floor waypoints. Floors are built from a stack of
 * construction objects: the foundation is floor 0, and each "elevator_shaft" found on top of the
 * previous object adds the next id. Setup runs on Initialize, or after ConstructionRestoreFinished
 * when the elevator is restored from a save, because floors depend on the construction hierarchy.
 * Buttons step the elevator one floor per leg through SetState, and OnTargetWaypointReached either
 * continues the run or stops it. CallUpToFloor sends the elevator straight to one floor.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.MainManagers.EventBus;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Interactive.Electricity;
using Assets.Scripts.Models.MapConstructions;
using Assets.Scripts.Models.MovementObjects;
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using UnityEngine;

namespace Assets.Scripts.Controllers.Mechanics.HouseElevator
{
    public class HouseElevatorController : GameObjectIndependentComponent, ISubscriber
    {
        public Dictionary<int, HouseElevatorFloor> Floors;
        public HouseElevatorState State;
        public MovingObject MovingObject;

        private int _maxFoorId;
        private int _currentFloorId;
        private ConstructionObject _elevatorFoundation;
        private HouseElevatorFloor _foundationFloor;

        public override void Initialize(TemplateBase template)
        {
            InitializeMainData();
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            // The save model itself is not read; this only defers setup until the constructions
            // have been restored.
            EventBus.Instance.Subscribe(Topic.ConstructionRestoreFinished, this);
        }

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            // Any message delivered here triggers a full rebuild of the floors and resets State to
            // Stop.
            InitializeMainData();
        }

        private void InitializeMainData()
        {
            MovingObject.Init(GameManager.Instance.DataManager.MainGameLogic.LevelManager.WayPointController);
            MovingObject.OnArriveWayPoint += OnTargetWaypointReached;
            Floors = new Dictionary<int, HouseElevatorFloor>();
            UpdateFloorsData();
            State = HouseElevatorState.Stop;
        }

        private int SearchCurrentFloorId()
        {
            // The starting value means a floor whose squared distance is 10,000,000 or more, about
            // 3162 units away, is never picked. With no match, or no floors, the result is 0.
            var previousDistance = 10000000f;
            var currentFloor = 0;
            var position = transform.position;
            foreach (var floor in Floors)
            {
                var distance = (floor.Value.WayPoint.CachedTransform.position - position).sqrMagnitude;
                if (distance < previousDistance)
                {
                    previousDistance = distance;
                    currentFloor = floor.Value.FloorId;
                }
            }
            return currentFloor;
        }

        private void OnTargetWaypointReached(WayPoint wayPoint)
        {
            // The arrived-at floor becomes current before the state decides the next leg.
            foreach (var floor in Floors)
            {
                if (floor.Value.WayPoint.Equals(wayPoint))
                {
                    _currentFloorId = floor.Value.FloorId;
                    break;
                }
            }

            switch (State)
            {
                case HouseElevatorState.MovingUp:
                    // For example, with floors 0..3 and Up pressed at floor 1, the car moves to 2,
                    // then continues to 3; at the top it switches to Stopping and issues no new
                    // move.
                    SetState(_currentFloorId == _maxFoorId ? HouseElevatorState.Stopping : HouseElevatorState.MovingUp);
                    break;
                case HouseElevatorState.MovingDown:
                    SetState(_currentFloorId == 0 ? HouseElevatorState.Stopping : HouseElevatorState.MovingDown);
                    break;
                case HouseElevatorState.MovingToFloor:
                    SetState(HouseElevatorState.Stop);
                    break;
                // Stop pressed mid-run sets Stopping but lets the current leg finish, and the
                // arrival then settles the state on Stop.
                case HouseElevatorState.Stopping:
                    SetState(HouseElevatorState.Stop);
                    break;
            }
        }

        public void CallUpToFloor(HouseElevatorFloor targetFloor)
        {
            // The target floor is recorded as current before the car arrives there.
            _currentFloorId = targetFloor.FloorId;
            State = HouseElevatorState.MovingToFloor;
            MovingObject.MoveTo(targetFloor.WayPoint);
        }

        public void ChangeStateByButton(HouseElevatorButtonType floorWayPoint)
        {
            switch (floorWayPoint)
            {
                case HouseElevatorButtonType.Up:
                    SetState(HouseElevatorState.MovingUp);
                    break;
                case HouseElevatorButtonType.Down:
                    SetState(HouseElevatorState.MovingDown);
                    break;
                case HouseElevatorButtonType.Stop:
                    // Pressing Stop does nothing when the elevator is already stopped or stopping.
                    if (State != HouseElevatorState.Stop && State != HouseElevatorState.Stopping)
                    {
                        SetState(HouseElevatorState.Stopping);
                    }
                    break;
            }
        }

        private void SetState(HouseElevatorState newState)
        {
            int floorId = 0;
            switch (newState)
            {
                case HouseElevatorState.MovingUp:
                    floorId = _currentFloorId + 1;
                    // At the top floor the next id exceeds _maxFoorId, so nothing moves and State
                    // keeps its previous value. The same holds below floor 0 when moving down.
                    if (floorId <= _maxFoorId)
                    {
                        // When the id is in range but missing from Floors, State still changes
                        // even though no move is issued.
                        if (Floors.ContainsKey(floorId))
                        {
                            MovingObject.MoveTo(Floors[floorId].WayPoint);
                        }

                        State = HouseElevatorState.MovingUp;
                    }
                    break;
                case HouseElevatorState.MovingDown:
                    floorId = _currentFloorId - 1;
                    if (floorId >= 0)
                    {
                        if (Floors.ContainsKey(floorId))
                        {
                            MovingObject.MoveTo(Floors[floorId].WayPoint);
                        }

                        State = HouseElevatorState.MovingDown;
                    }
                    break;
                case HouseElevatorState.MovingToFloor:
                case HouseElevatorState.Stop:
                case HouseElevatorState.Stopping:
                    State = newState;
                    break;
            }
        }

        private void UpdateFloorsData()
        {
            Floors.Clear();
            _maxFoorId = 0;

            // The foundation and its floor are resolved once and then cached; later rebuilds reuse
            // them as floor 0.
            if (_elevatorFoundation == null)
            {
                var foundation = gameObject.GetComponent<ConstructionCustomObject>();
                _elevatorFoundation = foundation.Parent;
                _foundationFloor = GetFloor(_elevatorFoundation);
                _foundationFloor.ElevatorController = this;
                _foundationFloor.FloorId = _maxFoorId;
            }
            Floors.Add(_foundationFloor.FloorId, _foundationFloor);

            var prevObject = _elevatorFoundation;
            ConstructionObject shaftObj = null;
            // The loop climbs the stack one object at a time until no "elevator_shaft" is placed
            // on the last one, numbering the floors 1, 2 and so on. Because Floors was cleared and
            // the ids only increase, Add never meets a duplicate key.
            while (true)
            {
                shaftObj = prevObject.GetObjectInPlacerType("elevator_shaft");
                if (shaftObj != null)
                {
                    _maxFoorId++;
                    var floor = GetFloor(shaftObj);
                    floor.ElevatorController = this;
                    floor.FloorId = _maxFoorId;
                    Floors.Add(floor.FloorId, floor);
                    prevObject = shaftObj;
                }
                else
                {
                    break;
                }
            }

            var wayPoints = new List<WayPoint>();
            foreach (var floorsData in Floors)
            {
                wayPoints.Add(floorsData.Value.WayPoint);
            }

            // The MovingObject is limited to the waypoints of the floors just found, and the
            // current floor is re-derived from the elevator's position.
            MovingObject.LinkedWayPoints = wayPoints.ToArray();
            _currentFloorId = SearchCurrentFloorId();
        }

        private HouseElevatorFloor GetFloor(ConstructionObject floorObj)
        {
            var floor = floorObj.GetComponent<HouseElevatorFloor>();
            if (floor == null)
            {
                // Any floor object that lacks a HouseElevatorFloor gets one added, so every entry
                // in Floors has a waypoint holder.
                floor = floorObj.gameObject.AddComponent<HouseElevatorFloor>();
            }

            return floor;
        }

        public void OnElevatorShaftChanged()
        {
            // Rebuilding the floors does not change State.
            UpdateFloorsData();
        }
    }
}
