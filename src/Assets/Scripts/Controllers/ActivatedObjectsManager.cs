/*
 * Initializes every active BaseActivatedObject and BaseActivator present in the scene when Init
 * runs; objects created later are not found.
 */
using System.Collections.Generic;
using Ai.SimpleNPC;
using Models;
using UnityEngine;
using Random = System.Random;

namespace Controllers
{
    public class ActivatedObjectsManager : MonoBehaviour
    {
        private List<BaseActivatedObject> _activatedObjectsList;
        private List<BaseActivator> _activatorsList;

        public void Init(GameManager gameManager)
        {
            _activatedObjectsList =
                new List<BaseActivatedObject>(FindObjectsOfType<BaseActivatedObject>());

            _activatorsList =
                new List<BaseActivator>(FindObjectsOfType<BaseActivator>());

            // Activated objects are initialized before any activator.
            foreach (var act in _activatedObjectsList)
            {
                act.Init(gameManager);
            }

            foreach (var activator in _activatorsList)
            {
                activator.Init(gameManager);
            }
        }
    }
}
