/*
 * Forwards Use to the IBaseInteractive component on MainBaseInteractive, so this object can be
 * used in its place.
 */
using Controllers.Characters.PlayerControllers;
using Models.Interactive.Interfaces;
using UnityEngine;

namespace Controllers
{
    public class BaseInteractiveReference : MonoBehaviour, IBaseInteractive
    {
        public GameObject MainBaseInteractive;
        private IBaseInteractive _mainInteractiveObject;

        private void Start()
        {
            // Looked up once in Start. Before that, or when the target has no such component, Use
            // returns false.
            _mainInteractiveObject = MainBaseInteractive.GetComponent<IBaseInteractive>();
        }

        public bool Use(PlayerViewController pvc = null)
        {
            return _mainInteractiveObject != null && _mainInteractiveObject.Use(pvc);
        }
    }
}
