/*
 * Tells the world controller that a boat has left the map when the boat enters this trigger.
 * Colliders without a BoatController are ignored.
 */
using Assets.Scripts.Controllers.World.Boats;
using UnityEngine;

namespace Assets.Scripts.Controllers.World
{
    public class MapBoundsTrigger : MonoBehaviour
    {
        void OnTriggerEnter(Collider other)
        {
            var boat = other.GetComponent<BoatController>();
            if(boat != null)
                GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController.LeaveMapObject(boat.TransportId);
        }
    }
}
