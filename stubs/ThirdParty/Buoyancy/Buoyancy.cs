// Stand-in for Buoyancy (community Unity script that pushes a floating body up out of water): with
// no physics world there is no body to push, so its update does nothing.
using UnityEngine;

public class Buoyancy : MonoBehaviour
{
    public void ManualUpdate()
    {
    }
}
