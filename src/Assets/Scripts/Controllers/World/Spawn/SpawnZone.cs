/*
 * Base for scene zones that spawn content. Init hides the zone's own mesh, caches the game manager
 * and stores the root that spawned objects are attached to; subclasses override SpawnObjects.
 */
using UnityEngine;

namespace Controllers.World.Spawn
{
	public class SpawnZone : MonoBehaviour
	{
		public GameObject RootObject { get; protected set; }

		public GameManager GameManager { get; protected set; }
		
		public virtual void Init(GameObject rootObject)
		{
			GameManager = GameManager.Instance;
			
			// The mesh only marks out the zone, so it is hidden at runtime when present.
			var rendered = gameObject.GetComponent<MeshRenderer>();
			if (rendered != null)
				rendered.enabled = false;

			RootObject = rootObject;
		}

		protected virtual void SpawnObjects()
		{
		}
	}
}
