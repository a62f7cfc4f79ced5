using Assets.Scripts.Controllers;
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.Models.Interactive
{
    public class BedInteractive : MonoBehaviour, IDestructibleThing, IBaseInteractive, IMoveable
    {
        public float StrengthPoints;

        float _maxHp;
        GameManager _gameManager;
        GameObject _panelPrefab;
        Transform _oldParentTransform;

        void Start()
        {
            _gameManager = FindObjectOfType<GameManager>();
            StrengthPoints = 250;
            _maxHp = StrengthPoints;
        }

        void Update()
        {
        }

        public bool Use()
        {
            if(_panelPrefab == null)
            {
                _panelPrefab = Resources.Load<GameObject>("Prefabs/UI/SleepInBedPanel");
            }

            UIView uiView = _gameManager.DisplayManager.ShowView(_panelPrefab, null);
            uiView.Init(_gameManager);

            return true;
        }

        public void Hit(ItemHolder item)
        {
            StrengthPoints -= item.Item.DamagePoints;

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
            transform.parent = player.DropObjectSpawnPlace.transform;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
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
