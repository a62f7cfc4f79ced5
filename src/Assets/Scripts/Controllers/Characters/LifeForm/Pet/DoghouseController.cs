using UnityEngine;

namespace Controllers.Characters.LifeForm.Pet
{
    /// <summary>
    /// The doghouse that a dog lives at: the dog appears there and walks around it.
    /// </summary>
    public class DoghouseController : MonoBehaviour
    {
        public Vector3 SpawnPosition
        {
            get { return transform.position; }
        }
    }
}
