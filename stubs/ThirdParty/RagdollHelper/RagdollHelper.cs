// Stand-in for RagdollHelper (community Unity script for blending a character between ragdoll and
// animation): it keeps whether the character is ragdolled; there is no physics to switch.
using UnityEngine;

public class RagdollHelper : MonoBehaviour
{
    public bool ragdolled;
}
