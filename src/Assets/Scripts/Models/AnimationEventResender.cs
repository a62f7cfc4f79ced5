/*
 * Holds a PlayerViewController reference set from outside and exposes a public OnReloadFinished
 * method.
 */
using Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Models
{
    public class AnimationEventResender : MonoBehaviour
    {
        public PlayerViewController Pvc;

        public void OnReloadFinished()
        {
        }
    }
}
