/*
 * Moves an elevator floor by floor between waypoints stacked above a foundation construction.
 * UpdateFloorsData climbs the chain of "elevator_shaft" objects from the foundation, numbers the
 * floors from 0 up to _maxFoorId, links a HouseElevatorFloor to each and gives every floor
 * waypoint to MovingObject. Button presses go through ChangeStateByButton into SetState, which
 * issues a one-floor MoveTo. Each arrival in OnTargetWaypointReached updates the current floor and
 * then either asks for the next step or settles into Stop. Setup runs from Initialize on a fresh
 * build, or on ConstructionRestoreFinished after a load, and OnElevatorShaftChanged rebuilds the
 * floor map.
 */
using System.Collections.Generic;
using System.Linq;
using Controllers.MainManagers.EventBus;
using Models;
using Models.Interactive.Electricity;
using Models.MapConstructions;
using Models.MovementObjects;
using Models.SaveModels.NewSaveSystem;
using UnityEngine;

namespace Controllers.Mechanics.HouseElevator
{
    public class HouseElevatorController : GameObjectIndependentComponent, ISubscriber
    {
        public Dictionary<int, HouseElevatorFloor> Floors;
        public HouseElevatorState State;
        public MovingObject MovingObject;

        /// <summary>
        /// Highest floor id, equal to the number of shafts found above the foundation; it is 0 when
        /// there are none.
        /// </summary>
        private int _maxFoorId;
        private int _currentFloorId;
        /// <summary>
        /// Cached on the first rebuild from the Parent of this object's ConstructionCustomObject,
        /// and reused on every later rebuild.
        /// </summary>
        private ConstructionObject _elevatorFoundation;
        private HouseElevatorFloor _foundationFloor;

        public override void Initialize(TemplateBase template)
        {
            InitializeMainData();
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            // On load, setup waits for the restore event, because floors are read from the
            // restored construction chain.
            EventBus.Instance.Subscribe(Topic.ConstructionRestoreFinished, this);
        }

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            InitializeMainData();
        }

        void InitializeMainData()
        {
            MovingObject.Init(GameManager.Instance.DataManager.MainGameLogic.LevelManager.WayPointController);
            // Every arrival event comes back here, so the floor bookkeeping stays tied to where
            // the object actually stopped.
            MovingObject.OnArriveWayPoint += OnTargetWaypointReached;
            Floors = new Dictionary<int, HouseElevatorFloor>();
            UpdateFloorsData();
            State = HouseElevatorState.Stop;
        }

        //Помощник для инициализации ID.
        int SearchCurrentFloorId()
        {
            // Keeps the floor whose waypoint is nearest by squared distance; an earlier floor wins
            // a tie, and an empty Floors gives 0.
            var minDistance = 10000000f;
            var result = 0;
            var currentPos = transform.position;

            foreach (var floor in Floors)
            {
                var floorPos = floor.Value.WayPoint.CachedTransform.position;
                var distance = (floorPos - currentPos).sqrMagnitude;
                if (distance < minDistance)
                {
                    minDistance = distance;
                    result = floor.Value.FloorId;
                }
            }
            return result;
        }

        //Когда прибываем в новую точку.
        void OnTargetWaypointReached(WayPoint wayPoint)
        {
            //Перекинуть, на какой мы сейчас точке.
            foreach (var floor in Floors)
            {
                // The first floor with a matching waypoint wins; if none matches, _currentFloorId
                // keeps its old value.
                if (floor.Value.WayPoint.Equals(wayPoint))
                {
                    _currentFloorId = floor.Value.FloorId;
                    break;
                }
            }

            //Если мы всю лифте достигли - то выключаем его.
            switch (State)
            {
                case HouseElevatorState.MovingUp:
                    // While moving up, SetState issues the next single-floor MoveTo. With
                    // _maxFoorId 2, arriving at floor 1 moves on to 2, and arriving at 2 switches
                    // to Stopping.
                    SetState(_currentFloorId == _maxFoorId ? HouseElevatorState.Stopping : HouseElevatorState.MovingUp);
                    break;
                case HouseElevatorState.MovingDown:
                    // Floor 0 is the foundation, so a downward run ends there.
                    SetState(_currentFloorId == 0 ? HouseElevatorState.Stopping : HouseElevatorState.MovingDown);
                    break;
                // A called trip and a stopping run both end at the next waypoint reached.
                case HouseElevatorState.MovingToFloor:
                    SetState(HouseElevatorState.Stop);
                    break;
                case HouseElevatorState.Stopping:
                    SetState(HouseElevatorState.Stop);
                    break;
            }
        }

        public void CallUpToFloor(HouseElevatorFloor targetFloor)
        {
            // The id is set before arrival; the arrival handler sets it again from the waypoint it
            // actually reaches.
            _currentFloorId = targetFloor.FloorId; //Корректируем ID.
            // Set directly, not through SetState, so no floor-range check applies.
            State = HouseElevatorState.MovingToFloor; //Переходим в режим вызова на этаж.
            MovingObject.MoveTo(targetFloor.WayPoint); //Едеим на этаж, где вызвали лифт.
        }

        /// <summary>
        /// The parameter is a button type despite its name. Up and Down can be refused by SetState
        /// at the ends of the shaft.
        /// </summary>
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
                    // A repeated Stop press has no effect.
                    if (State == HouseElevatorState.Stop ||
                        State == HouseElevatorState.Stopping)
                    {
                        return;
                    }
                    // Only the state changes here; the move in progress carries on, and its
                    // arrival turns Stopping into Stop.
                    SetState(HouseElevatorState.Stopping);
                    break;
            }
        }

        void SetState(HouseElevatorState newState)
        {
            //Мы можем в данный момент с каждой точки перейти на ту, что до или после?
            var targetFloorId = 0;

            // Up and Down change State only when the neighbouring id is in range. At top floor 2
            // with _maxFoorId 2, Up gives target 3 and nothing happens. An in-range id with no
            // dictionary entry still changes State but sends no MoveTo.
            switch (newState)
            {
                    case HouseElevatorState.MovingUp:
                        targetFloorId = _currentFloorId + 1;
                        if (targetFloorId <= _maxFoorId)
                        {
                            if (Floors.ContainsKey(targetFloorId))
                            {
                                MovingObject.MoveTo(Floors[targetFloorId].WayPoint);
                            }
                            State = HouseElevatorState.MovingUp;
                        }
                        break;
                        
                    case HouseElevatorState.MovingDown:
                        targetFloorId = _currentFloorId - 1;
                        if (targetFloorId >= 0)
                        {
                            if (Floors.ContainsKey(targetFloorId))
                            {
                                MovingObject.MoveTo(Floors[targetFloorId].WayPoint);
                            }
                            State = HouseElevatorState.MovingDown;
                        }
                        break;
                    case HouseElevatorState.MovingToFloor:
                        State = newState;
                        break;
                    case HouseElevatorState.Stop:
                    case HouseElevatorState.Stopping:
                        State = newState;
                        break;
            }
        }

        void UpdateFloorsData()
        {
            // The map is rebuilt from scratch on each call, and ids restart at 0.
            Floors.Clear();
            _maxFoorId = 0;
            // The foundation floor is looked up and numbered only once; later rebuilds reuse it as
            // id 0.
            if (_elevatorFoundation == null)
            {
                var foundationComponent = gameObject.GetComponent<ConstructionCustomObject>();
                _elevatorFoundation = foundationComponent.Parent;

                _foundationFloor = GetFloor(_elevatorFoundation);
                _foundationFloor.ElevatorController = this;
                _foundationFloor.FloorId = _maxFoorId;
            }
            Floors.Add(_foundationFloor.FloorId, _foundationFloor);
            
            var currentObject = _elevatorFoundation;
            ConstructionObject nextObject = null;

            // Each shaft placed on the current object becomes the next floor. A foundation with
            // two stacked shafts gives ids 0, 1 and 2, with _maxFoorId 2.
            while (true)
            {
                nextObject = currentObject.GetObjectInPlacerType("elevator_shaft");
                if (nextObject != null)
                {
                    _maxFoorId++;
                    var floor = GetFloor(nextObject);
                    floor.ElevatorController = this;
                    floor.FloorId = _maxFoorId;
                    Floors.Add(floor.FloorId, floor);
                    currentObject = nextObject;
                }
                else
                {
                    break;
                }
            }

            var wayPointsList = new List<WayPoint>();
            
            foreach (var floor in Floors)
            {
                wayPointsList.Add(floor.Value.WayPoint);
            }

            // MovingObject receives every floor waypoint so it can travel between them.
            MovingObject.LinkedWayPoints = wayPointsList.ToArray();
            // After a rebuild, the current floor is worked out again from the elevator's own
            // position.
            _currentFloorId = SearchCurrentFloorId();

        }

        /// <summary>
        /// Reuses an existing floor component, or adds one to the construction's game object.
        /// </summary>
        HouseElevatorFloor GetFloor(ConstructionObject floorObj)
        {
            var floor = floorObj.GetComponent<HouseElevatorFloor>();
            if (floor == null)
            {
                floor = floorObj.gameObject.AddComponent<HouseElevatorFloor>();
            }
            return floor;
        }

        public void OnElevatorShaftChanged()
        {
            UpdateFloorsData();
        }

        void OnDestroy()
        {
            EventBus.Instance.Unsubscribe(Topic.ConstructionRestoreFinished, this);
        }
    }
}
