/*
 * Unity component that holds a link to the player's real PlayerHeadObject.
 */
using UnityEngine;

namespace Controllers.World
{
    public class DummyPlayerHeadObject : MonoBehaviour
    {
        public PlayerHeadObject PlayerRealHead;
    }
}
