/*
 * Deactivates every listed camera object, then activates one chosen at random.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Controllers
{
    public class BackgroundCameraSelector : MonoBehaviour
    {
        public List<GameObject> Cameras;
        
        public void Initialize(GameManager gameManager)
        {
            foreach (var camera in Cameras)
            {
                camera.SetActive(false);
            }

            // Random.Range with int bounds excludes the upper bound, so the index runs from 0 to
            // Count - 1. The list must not be empty.
            var index = Random.Range(0, Cameras.Count);
            var activeCamera = Cameras[index];
            activeCamera.SetActive(true);
        }
    }
}
