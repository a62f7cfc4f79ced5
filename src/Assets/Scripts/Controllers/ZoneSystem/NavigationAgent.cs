/*
 * Moves a character controller in two modes: waypoint patrol, where it walks the stored node list
 * of a zone path between two waypoints and frees that path when moving on, and target mode (Player
 * or GoBack), where it asks an A* pathfinder for a route and follows the returned nodes. The
 * predator Initialize overload subscribes OnPathFound, which fills AstarPathNodes and starts
 * movement, or switches the predator behaviour to its go-back state when no path is found.
 * MoveOnPath advances one frame of movement, while Update only carries on the smoothed turn.
 * Turning interpolates from FromRotation to ToRotation as RotationTime rises from 0 to 1 at three
 * units per second.
 */
using System.Collections;
using System.Collections.Generic;
using Controllers.Characters;
using Controllers.Characters.Behaviours;
using Controllers.Characters.PlayerControllers;
using UnityEngine;
using Controllers.ZoneSystem.ZoneApi;
using GlobalHelpers;
using Models.Settings;
using Pathfinding;

namespace Controllers.ZoneSystem
{
    public class NavigationAgent : MonoBehaviour
    {
        /// <summary>
        /// Patrol nodes still ahead, front first; set to null when there is no next waypoint or
        /// every node has been reached.
        /// </summary>
        public List<Vector3> CurrentPath = null;
        public float MoveSpeed = 10f;

        private NavigationZoneApi _zone = null;
        private Vector3 _direction = Vector3.zero;

        private Transform _controlledTransform = null;
        private NavigationZoneWaypoint _startWaypoint = null;
        private NavigationZoneWaypoint _endWaypoint = null;
        private CharacterController _characterController = null;

        private AStarAdHocPathfinder _pathFinder = null;
        private PlayerViewController _player = null;
        private PredatorBehaviour _behaviour = null;
        private PredatorAnimal _lifeForm = null;
        private Vector3 _lookAtDir;

        private PathTarget _curPathTarget;

        /// <summary>
        /// Lerp factor for turning; any value of 1 or more means no turn is in progress, so 2 at
        /// initialisation starts with none.
        /// </summary>
        public float RotationTime { get; set; }
        public Quaternion ToRotation { get; set; }
        public Quaternion FromRotation { get; set; }
        public bool NeedMove { get; set; }
        public bool Chase { get; set; }

        /// <summary>
        /// Sets up patrol only: no pathfinder, player or behaviour is set here, so the Player and
        /// GoBack modes need the predator overload. The agent is placed at the zone's spawn
        /// waypoint.
        /// </summary>
        public void Initialize(NavigationZoneApi navZone, Transform transform, CharacterController charController)
        {
            _controlledTransform = transform;
            _zone = navZone;
            _characterController = charController;

            _startWaypoint = _zone.GetSpawnPosition();
            _controlledTransform.position = _startWaypoint.CachedTransform.position;

            RotationTime = 2f;
        }

        /// <summary>
        /// Controls this component's own transform and subscribes OnPathFound, which target mode
        /// relies on.
        /// </summary>
        public void Initialize(PredatorAnimal predator)
        {
            _lifeForm = predator;
            _pathFinder = predator.gameObject.GetComponent<AStarAdHocPathfinder>();
            _player = predator.Player;

            _controlledTransform = transform;
            _zone = predator.Habitat.ZoneApi;
            _characterController = predator.CharController;

            _startWaypoint = _zone.GetSpawnPosition();
            _controlledTransform.position = _startWaypoint.CachedTransform.position;

            RotationTime = 2f;

            _behaviour = (PredatorBehaviour)predator.Behaviour;
            _pathFinder.OnPathFound += OnPathFound;
        }

        public void UpdatePath(PathTarget target)
        {
            if (target == PathTarget.Player || target == PathTarget.GoBack)
            {
                FindWayToTarget(target);
                return;
            }

            // Frees the segment just walked in both directions, checking the reverse entry first
            // because it may not exist, before the old end becomes the new start.
            if (_endWaypoint != null)
            {
                if (_endWaypoint.Paths.ContainsKey(_startWaypoint))
                {
                    _endWaypoint.Paths[_startWaypoint].IsBusy = false;
                }
                _startWaypoint.Paths[_endWaypoint].IsBusy = false;

                _startWaypoint = _endWaypoint;
            }

            // A null next waypoint ends patrol with CurrentPath null.
            _endWaypoint = _zone.GetNextWaypoint(_startWaypoint);
            if (_endWaypoint == null)
            {
                CurrentPath = null;
                return;
            }

            // Copied so removing reached nodes leaves the zone's stored path intact.
            CurrentPath = new List<Vector3>(_startWaypoint.Paths[_endWaypoint].PathNodes);

            UpdateDirection();
        }

        public void MoveOnPath(PathTarget target)
        {
            _curPathTarget = target;
            if (target == PathTarget.Player || target == PathTarget.GoBack)
            {
                if (NeedMove)
                {
                    if (!IsAtNextAStarPathNode())
                    {
                        var deltaTime = Time.deltaTime;

                        // Turning is advanced here as well as in Update.
                        if (RotationTime < 1f)
                        {
                            _controlledTransform.localRotation = Quaternion.Lerp(FromRotation, ToRotation, RotationTime);
                            RotationTime += deltaTime * 3f;
                        }

                        // Heads straight for the current node at MoveSpeed; on the ground vertical
                        // speed is flattened, while in the air a fixed 9.8 is subtracted each
                        // frame rather than accumulated.
                        _lookAtDir = (TargetWaypointPos - _controlledTransform.position).normalized;
                        var result = _lookAtDir * MoveSpeed;
                        if (_characterController.isGrounded)
                        {
                            result.y = 0.0f;
                        }
                        else
                        {
                            result.y = result.y - 9.8f;
                        }

                        _characterController.Move(result * deltaTime);
                    }
                    else
                    {
                        // While chasing, reaching the node re-aims at the player instead of
                        // consuming path nodes.
                        if (Chase)
                        {
                            FindWayToTarget(PathTarget.Player);
                        }
                        else
                        {
                            // Consumes the reached node; once none are left, GoBack hands control
                            // to the idle state and Player starts a new search through UpdatePath.
                            if (AstarPathNodes.Count > 0)
                            {
                                AstarPathNodes.RemoveAt(0);
                            }
                            if (AstarPathNodes.Count == 0)
                            {
                                NeedMove = false;

                                if (target == PathTarget.GoBack)
                                {
                                    _behaviour.GoTo<PredatorBehaviour.PredatorIdleState>();
                                }
                                else
                                {
                                    UpdatePath(PathTarget.Player);
                                }
                            }
                            else
                            {
                                UpdateTargetAstarNode();
                            }
                        }
                    }
                }

                return;
            }

            // Patrol mode expects CurrentPath to be non-null, so UpdatePath must have produced a
            // path first.
            if (CurrentPath.Count > 0)
            {
                if (IsReachedNextPathPoint())
                {
                    CurrentPath.RemoveAt(0);
                    UpdateDirection();
                }

                MoveCharacter(Time.deltaTime);
            }
            else
            {
                CurrentPath = null;
            }
        }

        /// <summary>
        /// Counts as reached within 2 units, compared as squared distance 4.
        /// </summary>
        private bool IsReachedNextPathPoint()
        {
            var dist = (CurrentPath[0] - _controlledTransform.position).sqrMagnitude;
            return dist < 2f * 2f;
        }

        /// <summary>
        /// If no nodes remain the old direction is kept; the turn restarts from the current
        /// rotation.
        /// </summary>
        private void UpdateDirection()
        {
            if (CurrentPath != null && CurrentPath.Count > 0)
            {
                _direction = (CurrentPath[0] - _controlledTransform.position).normalized;
            }

            FromRotation = transform.localRotation;
            ToRotation = Quaternion.LookRotation(_direction);

            RotationTime = 0;
        }

        private void MoveCharacter(float deltaTime)
        {
            if (_characterController != null)
            {
                _characterController.Move(_direction * MoveSpeed * deltaTime);
            }
        }

        private void Update()
        {
            if (RotationTime < 1f)
            {
                _controlledTransform.localRotation = Quaternion.Lerp(FromRotation, ToRotation, RotationTime);
                RotationTime += Time.deltaTime * 3f;
            }
        }

        public Vector3 MoveDirection { get; set; }

        public ArrayList AstarPathNodes {get; set; }


        public Vector3 TargetWaypointPos { get; set; }
        public Vector3 TargetPathEndWaypointPos { get; set; }
        /// <summary>
        /// The search result comes back through OnPathFound.
        /// </summary>
        protected void FindWayToTarget(PathTarget target)
        {
            if (target == PathTarget.GoBack)
            {
                // Returns to the nearest waypoint; clearing _endWaypoint stops the next patrol
                // UpdatePath from freeing a segment that was never taken.
                _startWaypoint = _zone.GetNearestWaypoint(_controlledTransform);
                _endWaypoint = null;

                TargetPathEndWaypointPos = _startWaypoint.CachedTransform.position;

                _pathFinder.Target = TargetPathEndWaypointPos;
                _pathFinder.Start = _controlledTransform.position;
                _pathFinder.FindPathToTarget();
            }
            else
            {
                // Within 5 units (squared 25) no path is searched: the agent moves straight at the
                // player's current position with chasing on.
                if (_lifeForm.SqrDistanceToPlayer <= 25f)
                {
                    Chase = true;
                    TargetPathEndWaypointPos = _player.CachedTransform.position;
                    TargetWaypointPos = TargetPathEndWaypointPos;
                    NeedMove = true;
                    MoveDirection = (TargetWaypointPos - _controlledTransform.position).normalized;

                    FromRotation = transform.localRotation;
                    ToRotation = Quaternion.LookRotation(MoveDirection);

                    RotationTime = 0;
                }
                else
                {
                    Chase = false;
                    // While the player drives, the target is the grandparent of the player object,
                    // grounded to terrain height, and only when its name contains "pickup";
                    // otherwise the previous target position is reused.
                    if (_player.WorldInteractionController.CarController != null)
                    {
                        var car = _player.gameObject.transform.parent.parent;
                        if (car.name.ToLower().Contains("pickup"))
                        {
                            var t = car.transform.position;
                            t.y = Terrain.activeTerrain.SampleHeight(t);
                            TargetPathEndWaypointPos = t;
                        }
                    }
                    else
                    {
                        TargetPathEndWaypointPos = _player.CachedTransform.position;
                    }

                    _pathFinder.Target = TargetPathEndWaypointPos;
                    _pathFinder.Start = _controlledTransform.position;
                    _pathFinder.FindPathToTarget();
                }
            }
        }

        /// <summary>
        /// Expects at least one node in AstarPathNodes and aims at the first, restarting the turn
        /// toward it.
        /// </summary>
        public void UpdateTargetAstarNode()
        {
            TargetWaypointPos = (Vector3)AstarPathNodes[0];

            MoveDirection = (TargetWaypointPos - _controlledTransform.position).normalized;

            FromRotation = transform.localRotation;
            ToRotation = Quaternion.LookRotation(MoveDirection);

            RotationTime = 0;
        }

        /// <summary>
        /// Counts as reached within about 3.16 units, squared distance 10.
        /// </summary>
        private bool IsAtNextAStarPathNode()
        {
            return (_controlledTransform.position - TargetWaypointPos).sqrMagnitude < 10f;
        }

        /// <summary>
        /// On success the pathfinder's node chain becomes the node list and movement starts at its
        /// first node; on failure the predator switches to its go-back state.
        /// </summary>
        private void OnPathFound(bool found)
        {
            if (found)
            {
                _pathFinder.Reset();
                AstarPathNodes = _pathFinder.PostProcessNodeList(_pathFinder.FirstNode);
                UpdateTargetAstarNode();
                NeedMove = true;
            }
            else
            {
                _behaviour.GoTo<PredatorBehaviour.PredatorGoBackState>();
            }
        }
    }
}
