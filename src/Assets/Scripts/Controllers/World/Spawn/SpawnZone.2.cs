/*
 * Base spawn zone that stores the shared root and the GameManager, hides its own MeshRenderer on
 * Init, and spawns nothing by default.
 */
using UnityEngine;

using Assets.Scripts.Controllers;

namespace Assets.Scripts.Controllers.World.Spawn
{
    public class SpawnZone : MonoBehaviour
    {
        public GameObject RootObject { get; protected set; }
        public GameManager GameManager { get; protected set; }

        public virtual void Init(GameObject rootObject)
        {
            GameManager = GameManager.Instance;
            // Init requires a MeshRenderer on the object; without one, GetComponent returns null
            // and this line throws.
            gameObject.GetComponent<MeshRenderer>().enabled = false;
            RootObject = rootObject;
        }

        protected virtual void SpawnObjects()
        {

        }
    }
}
