/*
 * Picks and holds an auto-aim target from a pool of registered ImTarget components. The owner
 * calls Initialize, then ManualUpdate each frame, and nothing runs until EnableAutoAim. Every
 * _searchTimeout it keeps the living targets that are near the player camera and within SnapAngle
 * of the camera pivot's forward, and takes the nearest of them. It then weighs that target against
 * the current one and drops a target that a raycast finds hidden. CurrentTargetAimData is
 * refreshed every frame while auto-aim is enabled.
 */
using System;
using System.Collections.Generic;
using Controllers.Target;
using UnityEngine;

namespace Controllers.Characters.PlayerControllers
{
    public class PlayerAutoAimController : MonoBehaviour
    {
        /// <summary>
        /// This is compared with a squared distance, so 2500 means a radius of 50 units around the
        /// player camera.
        /// </summary>
        public float AutoAimSqrDistance = 2500f;
        public int SnapAngle = 15;
        public int CancelAimAngle = 10;

        [SerializeField] private float _searchTimeout = 1f;
        private bool _autoAimMode;

        private float _timer;
        private List<ImTarget> _targetsPool;
        private List<ImTarget> _filteredByDistanceTargets = new List<ImTarget>();
        private List<ImTarget> _filteredByAngleTargets = new List<ImTarget>();
        private PlayerViewController _player;
        private bool _initialized = false;

        public bool AutoAimMode
        {
            get { return _autoAimMode; }
            // Turning auto-aim off also clears the target, which needs Initialize to have created
            // CurrentTargetAimData first.
            private set
            {
                _autoAimMode = value;
                if (!_autoAimMode)
                {
                    CurrentTargetAimData.Target = null;
                }
            }
        }

        public AimData CurrentTargetAimData { get; set; }

        /// <summary>
        /// Должен быть вызван обязательно, пока игрок еще не зарегистрирован в главном менеджере!
        /// </summary>
        public void Initialize(PlayerViewController player)
        {
            // The pool is recreated empty and the timer starts full, so the first search comes one
            // timeout after auto-aim is enabled.
            _targetsPool = new List<ImTarget>();
            CurrentTargetAimData = new AimData();
            _player = player;
            _timer = _searchTimeout;
            _initialized = true;
        }

        /// <summary>
        /// The ImTarget may be on the object itself or on a child; without one the call does
        /// nothing. Duplicates are not checked.
        /// </summary>
        public void AddToPool(GameObject go)
        {
            ImTarget imTarget = go.GetComponentInChildren<ImTarget>();

            if (imTarget != null)
            {
                _targetsPool.Add(imTarget);
            }
        }

        /// <summary>
        /// List.Remove drops only the first match, so a target added twice needs two calls to
        /// remove it.
        /// </summary>
        public void RemoveFromPool(GameObject go)
        {
            ImTarget imTarget = go.GetComponentInChildren<ImTarget>();

            if (imTarget != null && _targetsPool.Contains(imTarget))
            {
                _targetsPool.Remove(imTarget);
            }
        }

        /// <summary>
        /// The search runs once the countdown crosses zero. With a timeout of 1 and frames of 0.3,
        /// the timer goes 0.7, 0.4, 0.1, -0.2, so the fourth frame searches and the timer resets to
        /// 1.
        /// </summary>
        public void ManualUpdate(float deltaTime)
        {
            if (_initialized && AutoAimMode)
            {
                if (_timer >= 0f)
                {
                    _timer -= deltaTime;

                    if (_timer <= 0f)
                    {
                        ImTarget newTarget = null;

                        // With an empty pool, the current target is kept unchanged.
                        if (_targetsPool.Count > 0)
                        {
                            SearchNewTarget(ref newTarget);
                            CompareWithCurrentTarget(ref newTarget);

                            //Когда цель скрылась за препятствием, сбрасываем цель
                            if (CurrentTargetAimData.Target != null && !CheckTargetVisability(CurrentTargetAimData.FromPlayerToTargetVector))
                            {
                                CurrentTargetAimData.Reset();
                            }
                        }

                        _timer = _searchTimeout;
                    }
                }

                // This runs on every enabled frame, not only after searches.
                CurrentTargetAimData.Update(_player, this);
            }
        }

        /// <summary>
        /// Filters by distance, then by angle, then picks the nearest. Example: A is at squared
        /// distance 400 and 20 degrees, B at 900 and 5 degrees, C at 3000. C fails the distance
        /// test, A fails the angle test, and B wins. If nothing passes, newTarget stays as it was
        /// passed in. Both scratch lists are emptied at the end.
        /// </summary>
        private void SearchNewTarget(ref ImTarget newTarget)
        {
            float minSqrDist = 9999999f;

            for (int i = 0; i < _targetsPool.Count; i++)
            {
                ImTarget target = _targetsPool[i];
                if (target.IsAlive())
                {
                    float sqrDist = (target.CachedTransform.position - _player.PlayerCameraFxController.PlayerCamera.transform.position).sqrMagnitude;

                    if (sqrDist < AutoAimSqrDistance)
                    {
                        minSqrDist = sqrDist;
                        _filteredByDistanceTargets.Add(target);
                    }
                }
            }

            //Если нашли таких в радиусе досягаемости аимассиста, то идем дальше
            if (_filteredByDistanceTargets.Count > 0)
            {
                for (int i = 0; i < _filteredByDistanceTargets.Count; i++)
                {
                    ImTarget target = _filteredByDistanceTargets[i];
                    var angle = GetAngleBetweenPlayerEyesDirectionAndTarget(target);

                    if (angle <= SnapAngle)
                    {
                        _filteredByAngleTargets.Add(target);
                    }
                }

                //Если таких целей нет - выходим
                if (_filteredByAngleTargets.Count > 0)
                {
                    minSqrDist = 9999999f;
                    for (int i = 0; i < _filteredByAngleTargets.Count; i++)
                    {
                        ImTarget target = _filteredByAngleTargets[i];
                        float sqrDist = (target.CachedTransform.position - _player.PlayerCameraFxController.PlayerCamera.transform.position).sqrMagnitude;

                        if (sqrDist < minSqrDist)
                        {
                            minSqrDist = sqrDist;
                            newTarget = target;
                        }
                    }
                }
            }

            //Чистим все списки-фильтры
            _filteredByDistanceTargets.Clear();
            _filteredByAngleTargets.Clear();
        }

        //Сравниваем новую цель и старую, если уже была цель, с враганом под прицелом
        private void CompareWithCurrentTarget(ref ImTarget newTarget)
        {
            // When both targets exist, a current target still within SnapAngle is replaced only by
            // one nearer the crosshair; otherwise the new one is taken. A current target at 12
            // degrees and a new one at 8 switches, a new one at 14 keeps the current target, and a
            // current target at 20 always switches. The current angle is the aim data's value from
            // its last Update.
            if (CurrentTargetAimData.Target != null)
            {
                if (newTarget != null)
                {
                    var currentAngle = CurrentTargetAimData.AngleToTarget;

                    //Если в данный момент цель уже стабильно взята на прицел..
                    if (currentAngle <= SnapAngle)
                    {
                        var diffAngle = GetAngleBetweenPlayerEyesDirectionAndTarget(newTarget);

                        //.. то смотрим на разницу углов и если нужно, переключаем цель
                        if (currentAngle > diffAngle)
                        {
                            CurrentTargetAimData.Target = newTarget;
                        }
                    }
                    else
                    {
                        CurrentTargetAimData.Target = newTarget;
                    }
                }
                else
                {
                    //Если в прошлой цели вообще сменился угол, то удаляемся
                    var currentAngle = GetAngleBetweenPlayerEyesDirectionAndTarget(CurrentTargetAimData.Target);
                    // With no candidate, the current target is dropped once it leaves SnapAngle.
                    if (currentAngle > SnapAngle)
                    {
                        CurrentTargetAimData.Target = null;
                    }
                }
            }
            else
            {
                // This may assign null. The immediate Update fills the aim vector that the
                // visibility check right after it reads.
                CurrentTargetAimData.Target = newTarget;
                CurrentTargetAimData.Update(_player, this);
            }
        }

        /// <summary>
        /// Vector3.Angle is unsigned, from 0 to 180 degrees, so offsets to either side count the
        /// same.
        /// </summary>
        public float GetAngleBetweenPlayerEyesDirectionAndTarget(ImTarget target)
        {
            var diffVector = target.CachedTransform.position - _player.PlayerMovementController.CameraPivot.position;
            var angle = Vector3.Angle(_player.PlayerMovementController.CameraPivot.forward, diffVector);

            return angle;
        }

        /// <summary>
        /// Casts an unbounded ray from the camera pivot. It returns true only if the first collider
        /// hit has ImTarget on its own GameObject, and any ImTarget counts, not just the current
        /// one. A miss counts as hidden.
        /// </summary>
        private bool CheckTargetVisability(Vector3 toTargetDirection)
        {
            RaycastHit hit;
            if (Physics.Raycast(new Ray(_player.PlayerMovementController.CameraPivot.position, toTargetDirection), out hit))
            {
                var imTarget = hit.collider.gameObject.GetComponent<ImTarget>();

                return (imTarget != null);
            }

            return false;
        }

        public void EnableAutoAim()
        {
            AutoAimMode = true;
        }

        public void DisableAutoAim()
        {
            AutoAimMode = false;
        }
    }
}
