// Stand-in for NGUI (third-party Unity asset): UICamera, the interface camera's event sender; the game only looks it up.
using UnityEngine;

public class UICamera : MonoBehaviour
{
}
