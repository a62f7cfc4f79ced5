/*
 * A placeable bed that opens a sleep dialog, can be carried and can be broken. Using it shows the
 * sleep panel and connects the panel's time-skip callback to the game clock. Hits drain a fixed
 * strength pool set at start and destroy the object when it reaches zero. Grab and Place move it
 * to and from the player's carry point, and Place relies on the parent that the preceding Grab
 * remembered.
 */
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.World.Base;
using Models.Interactive.Interfaces;
using UI;
using UnityEngine;

namespace Models.Interactive
{
    public class BedInteractive : MonoBehaviour, IBaseInteractive, IMoveable
    {
        public float StrengthPoints;

        float _maxHp;
        GameManager _gameManager;
        GameObject _panelPrefab;
        Transform _oldParentTransform;

        void Start()
        {
            _gameManager = FindObjectOfType<GameManager>();
            // Overrides any value set in the inspector, so every bed starts with 250 strength,
            // which also becomes its max HP.
            StrengthPoints = 250;
            _maxHp = StrengthPoints;
        }

        void Update()
        {
        }

        public bool Use(PlayerViewController pvc = null)
        {
            if(_panelPrefab == null)
            {
                _panelPrefab = Resources.Load<GameObject>("Prefabs/UI/SleepInBedPanel");
            }

            var sleepView = (UI.GameUi.GameDialogs.UiSleepOnBedView)_gameManager.DisplayManager.ShowDialogView("SleepInBedPanel");
            // The dialog reports the chosen number of hours, and that number is added directly to
            // the game time controller.
            sleepView.SkipTimeAction = hours => Controllers.World.GameTimeController.Instance.AddGameHour(hours);

            return true;
        }

        public void Hit(ItemHolder item)
        {
            StrengthPoints -= item.Item.BaseProperties.DamagePoints;

            if(StrengthPoints <= 0)
            {
                SelfDestroy();
            }
        }

        public float GetHp()
        {
            return StrengthPoints;
        }

        public float GetMaxHp()
        {
            return _maxHp;
        }

        // IMoveable
        public bool Grab(PlayerViewController player)
        {
            _oldParentTransform = transform.parent;
            transform.parent = player.WorldInteractionController.CarryObjectPoint.transform;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            // Kinematic so that physics stops acting on the bed while it follows the carry point.
            GetComponent<Rigidbody>().isKinematic = true;

            return true;
        }

        public bool Place()
        {
            transform.parent = _oldParentTransform;
            GetComponent<Rigidbody>().isKinematic = false;

            return true;
        }

        void SelfDestroy()
        {
            Destroy(gameObject);
        }
    }
}
