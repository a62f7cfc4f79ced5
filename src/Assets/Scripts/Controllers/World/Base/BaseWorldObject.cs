/*
 * Base component for world objects; it keeps the GameManager passed to Init for subclasses to use.
 */
using UnityEngine;

namespace Controllers.World.Base
{
    public class BaseWorldObject : MonoBehaviour, IInitializable
    {
        protected GameManager GameManager;

        public virtual void Init(GameManager gameManager)
        {
            GameManager = gameManager;
        }
    }
}
