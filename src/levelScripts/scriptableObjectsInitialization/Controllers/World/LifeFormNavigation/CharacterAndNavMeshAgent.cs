/*
 * Moves a character with a CharacterController toward a target point each frame. When the
 * character stands on a nav mesh inside the current box, it steers with a NavMeshAgent's desired
 * velocity; otherwise it heads in a straight line. The agent never moves the transform itself:
 * ManualUpdate drives the controller and then copies the character's position back into the agent.
 * Initialize must run first, and SetCurrentNavMeshBox before MoveToPoint, since MoveToPoint reads
 * the box bounds. Arrival and stuck detection raise OnTargetReached, while resuming, speed and
 * water changes raise OnMovingStateChanged with stay, walk or swim.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using ThirdParty.NavMeshComponents;
using Controllers.World.Water;

namespace Controllers.World.LifeFormNavigation
{
    public class CharacterAndNavMeshAgent : MonoBehaviour
    {
        #region Public variables

        /// <summary>
        /// Invoked with false when the target comes within stopping distance, and with true when
        /// the stuck check stops the character.
        /// </summary>
        public Action<bool> OnTargetReached;

        public CharacterController CharacterController;
        public NavMeshAgent NavMeshAgent;
        public Action<string> OnMovingStateChanged;

        #endregion

        #region Private and protected variables

        /// <summary>
        /// Set in Initialize and null until then, so Initialize must run before anything moves or
        /// measures the character.
        /// </summary>
        public Transform CachedTransform { get; protected set; }
        public float Speed
        {
            get { return _currentSpeed; }
            set
            {
                _currentSpeed = value;
                UpdateMovingState();
            }
        }
        /// <summary>
        /// Setting false restarts the two-second stuck window and reports the moving state. Setting
        /// true clears the path only when the agent is enabled and on a nav mesh, because ResetPath
        /// is not valid otherwise.
        /// </summary>
        public bool IsStopped
        {
            get { return _isStopped; }
            set
            {
                _isStopped = value;
                if (_isStopped == false)
                {
                    _stuckTimer = 2.0f;
                    UpdateMovingState();
                }
                else
                {
                    if (NavMeshAgent.enabled)
                    {
                        if (NavMeshAgent.isOnNavMesh)
                            NavMeshAgent.ResetPath();
                    }
                }
            }
        }
        /// <summary>
        /// Stored squared so it compares directly with SqrDistanceToTarget; for example, 0.5 is
        /// stored as 0.25.
        /// </summary>
        public float StoppingDisance { set { _sqrStoppingDisnace = value * value; } }
        public Vector3 CurrentTarget { get; set; }
        /// <summary>
        /// Refreshed only by the throttled arrival check, so it can lag the real distance by up to
        /// a second.
        /// </summary>
        public float SqrDistanceToTarget { get; protected set; }
        public bool KeepRotation { get; set; }
        private INavMeshBox _navMeshBox;
        /// <summary>
        /// Counts down to the next arrival check; ApplyMoving resets it to 1 second beyond 15 units
        /// from the target and 0.1 seconds within.
        /// </summary>
        private float _updateTimer = 0.0f;
        /// <summary>
        /// Counts down to the next stuck check, which runs every 2 seconds while moving.
        /// </summary>
        private float _stuckTimer = 0.0f;
        private bool _isStopped = false;
        private float _currentSpeed = 0.0f;
        private Vector3 _lastPosition;
        /// <summary>
        /// True only while the agent is enabled through EnableNavMeshAgent; ApplyMoving uses it to
        /// choose agent steering over a straight line.
        /// </summary>
        private bool _useNavMesh;
        private Vector3 _currentTargetOnNavMesh;
        private float _sqrStoppingDisnace;
        /// <summary>
        /// -1 has every bit set, so before SetCurrentNavMeshBox, sampling accepts all areas.
        /// </summary>
        private int _navMeshAreaMask = -1;
        private Water.WaterVolumeController _currentWaterVolumeController;

        #endregion

        #region Public methods

        public void Initialize()
        {
            // Turning off updatePosition and updateRotation leaves the agent only planning;
            // ApplyMoving moves through the CharacterController and writes nextPosition back.
            NavMeshAgent.stoppingDistance = 0f;
            NavMeshAgent.speed = 1f;
            NavMeshAgent.updateUpAxis = false;
            NavMeshAgent.updatePosition = false;
            NavMeshAgent.updateRotation = false;
            DisableNavMeshAgent();
            CachedTransform = transform;
        }

        public void ManualUpdate(float delta) {
            ApplyMoving(delta);
        }

        public void SetCurrentNavMeshBox(INavMeshBox navMesh, string areaName)
        {
            _navMeshBox = navMesh;
            // One bit for the named area; for example, area index 3 gives 1 << 3 = 8.
            _navMeshAreaMask = 1 << NavMesh.GetAreaFromName(areaName);
            NavMeshAgent.areaMask = _navMeshAreaMask;
            // Disabling the agent makes the next MoveToPoint re-check placement against the new
            // box and mask.
            DisableNavMeshAgent();
        }

        public void PlaceAt(Vector3 position) {
            CachedTransform.position = position;
            // Lets the next stuck check measure progress from the new spot rather than the old
            // one.
            _lastPosition = position;
        }

        public void MoveToPoint(Vector3 position)
        {
            // A new target restarts the two-second stuck window; repeating the same point does
            // not.
            if (CurrentTarget != position)
            {
                CurrentTarget = position;
                _stuckTimer = 2f;
            }


            if (IsStopped == false)
            {
                // Agent steering is tried only while the character is inside the current box;
                // otherwise it walks straight at the target.
                if (_navMeshBox.GetBounds().Contains(CachedTransform.position))
                {
                    Vector3 newPosition;
                    // Snaps the target to the nav mesh within 1 unit; a target farther from the
                    // mesh turns the agent off and leaves straight-line movement.
                    if (GetPointOnNavMesh(position, out newPosition, 1f))
                    {
                        if (EnableAgentIfPossible())
                        {
                            // A path is requested only when the snapped target changed, or when
                            // the agent has no path and none is pending, so repeated calls with
                            // the same point don't re-plan every frame.
                            if (_currentTargetOnNavMesh != newPosition || (NavMeshAgent.hasPath == false && NavMeshAgent.pathPending == false))
                            {
                                // The agent may have just been enabled without binding to the
                                // mesh, and SetDestination needs it on the mesh, so straight-line
                                // movement is kept instead.
                                if (NavMeshAgent.isOnNavMesh == false)
                                {
                                    DisableNavMeshAgent();
                                    return;
                                }
                                _currentTargetOnNavMesh = newPosition;
                                NavMeshAgent.SetDestination(newPosition);
                            }
                        }
                    }
                    else
                    {
                        DisableNavMeshAgent();
                    }
                }
                else
                {
                    DisableNavMeshAgent();
                }
            }
        }
        public bool GetPointOnNavMesh(Vector3 fromPosition, out Vector3 foundedPositoin, float radius = 1f)
        {
            NavMeshHit navMeshHit;
            // On success the out value is the nearest mesh point; on failure it is the input
            // unchanged.
            if (NavMesh.SamplePosition(fromPosition, out navMeshHit, radius, _navMeshAreaMask)) {
                foundedPositoin = navMeshHit.position;
                return true;
            }

            foundedPositoin = fromPosition;
            return false;
        }

        public bool IsOnNavMesh(Vector3 position, float radius = 0.1f)
        {
            NavMeshHit navMeshHit;
            return NavMesh.SamplePosition(position, out navMeshHit, radius, _navMeshAreaMask);
        }

        public bool EnableAgentIfPossible()
        {
            Vector3 onNavMeshPosition;
            var result = false;
            // The agent is enabled only when the nearest mesh point within 1 unit lies within
            // about 0.03 units horizontally (squared 0.001), with height ignored.
            if (GetPointOnNavMesh(CachedTransform.position, out onNavMeshPosition))
            {
                var direction = CachedTransform.position - onNavMeshPosition;
                direction.y = 0f;
                if (direction.sqrMagnitude < 0.001f)
                {
                    EnableNavMeshAgent();
                    result = true;
                }
            }

            return result;
        }

        public void OnInWaterState(Water.WaterVolumeController currentVolumeController) {
            _currentWaterVolumeController = currentVolumeController;
            UpdateMovingState();
        }

        public void OnLeftWaterState()
        {
            _currentWaterVolumeController = null;
            UpdateMovingState();
        }

        public bool IsInWater()
        {
            return _currentWaterVolumeController != null;
        }
        #endregion

        #region Private and protected method

        private void CheckSpeedAndChangeState()
        {
            // Measured in 3D, including height, unlike the flattened movement vector.
            SqrDistanceToTarget = (CurrentTarget - CachedTransform.position).sqrMagnitude;
            if (SqrDistanceToTarget <= _sqrStoppingDisnace)
            {
                IsStopped = true;
                if (OnTargetReached != null)
                {
                    OnTargetReached(false);
                }
            }
            else
            {
                // With the agent in use, it is dropped if it left the mesh or if the target is no
                // longer on the mesh within the agent radius. Without it, MoveToPoint is retried
                // so the agent can come back once the character reaches the mesh.
                if (_useNavMesh)
                {
                    if (NavMeshAgent.isOnNavMesh == false || IsOnNavMesh(_currentTargetOnNavMesh, NavMeshAgent.radius) == false)
                    {
                        DisableNavMeshAgent();
                    }
                }
                else
                {
                    MoveToPoint(CurrentTarget);
                }
                return;
            }
        }

        private bool CheckForStuck()
        {
            float sqrDist = (_lastPosition - CachedTransform.position).sqrMagnitude;
            // Stuck means moving at most 1 unit (squared 1) over the 2-second window; the
            // reference point only advances when the check passes.
            if (sqrDist <= 1f)
            {
                return true;
            }

            _lastPosition = CachedTransform.position;
            return false;
        }

        private void UpdateMovingState()
        {
            if (OnMovingStateChanged != null)
            {
                // Reports stay while stopped; otherwise swim inside a water volume and walk
                // outside.
                string state = "stay";
                if (IsStopped == false)
                {
                    state = _currentWaterVolumeController == null ? "walk" : "swim";
                }
                OnMovingStateChanged(state);
            }
        }
        private void ApplyMoving(float delta)
        {
            if (IsStopped == false)
            {
                _updateTimer -= delta;
                if (_updateTimer <= 0)
                {
                    CheckSpeedAndChangeState();
                    // For example, 20 units away gives 400 > 225, so the next check is in 1
                    // second; at 10 units, 100 gives 0.1 seconds.
                    _updateTimer = SqrDistanceToTarget > (15f * 15f) ? 1f : 0.1f;
                }

                _stuckTimer -= delta;
                if (_stuckTimer <= 0)
                {
                    _stuckTimer = 2f;
                    // A stuck character stops, reports true and skips movement for this frame.
                    bool stuck = CheckForStuck();
                    if (stuck == true)
                    {
                        IsStopped = true;
                        if (OnTargetReached != null)
                        {
                            OnTargetReached(true);
                        }
                        return;
                    }
                }

                float distanceThisFrame = _currentSpeed * delta;
                Vector3 vectorToMove;
                // Agent velocity is used only for a complete path that is not pending; a partial
                // path falls back to heading straight at the target.
                if (_useNavMesh && IsPathValid())
                {
                    vectorToMove = NavMeshAgent.desiredVelocity;
                }
                else
                {
                    vectorToMove = (CurrentTarget - CachedTransform.position).normalized;
                }

                // Flattened so rotation and the step stay horizontal; the fall is added separately
                // below.
                vectorToMove.y = 0f;
                // The rotation step in radians equals the distance moved this frame, so faster
                // characters also turn faster.
                LookAt(vectorToMove, distanceThisFrame);
                vectorToMove *= distanceThisFrame;

                // Off the ground and out of water, the character drops 9.8 times delta per frame,
                // a constant fall speed rather than acceleration.
                if (CharacterController.isGrounded == false && _currentWaterVolumeController == null)
                {
                    vectorToMove.y = -9.8f * delta;
                }

                CharacterController.Move(vectorToMove);

                if (_useNavMesh)
                {
                    // Keeps the agent's simulated position in step with the controller, since
                    // updatePosition is off.
                    NavMeshAgent.nextPosition = CachedTransform.position;
                }
            }
            else
            {
                // While stopped with KeepRotation set, the character keeps turning toward the
                // target at 2 radians per second.
                if (KeepRotation)
                {
                    var dir = (CurrentTarget - CachedTransform.position);
                    dir.y = 0f;
                    LookAt(dir, 2 * delta);
                }

                if (CharacterController.isGrounded == false && _currentWaterVolumeController == null)
                {
                    CharacterController.Move(Vector3.down * 9.8f * delta);
                }

                NavMeshAgent.velocity = Vector3.zero;
            }
        }

        private void EnableNavMeshAgent()
        {
            if (NavMeshAgent.enabled == false)
            {
                NavMeshAgent.enabled = true;
            }
            _useNavMesh = true;
        }

        private void DisableNavMeshAgent()
        {
            if (NavMeshAgent.enabled == true)
            {
                NavMeshAgent.enabled = false;
            }
            _useNavMesh = false;
        }

        private bool IsPathValid()
        {
            // A path still being computed counts as invalid, so ApplyMoving heads straight at the
            // target until it is ready.
            if (NavMeshAgent.pathPending)
            {
                return false;
            }

            return NavMeshAgent.hasPath && NavMeshAgent.pathStatus == NavMeshPathStatus.PathComplete;
        }

        private void LookAt(Vector3 vectorToMove, float step)
        {

            Vector3 newDir = Vector3.RotateTowards(CachedTransform.forward, vectorToMove, step, 0.0f);
            CachedTransform.rotation = Quaternion.LookRotation(newDir);

        }
        #endregion
    }
}
