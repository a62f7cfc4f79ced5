/*
 * Holds an NPC's parts and lets a subclass set up its behaviour. Initialize fetches the SimpleNpc
 * body and reuses or adds the FieldOfView, AiDecisionTreeAgent and AStarAdHocPathfinder components
 * before calling SettingUpAi, so the subclass finds them all in place. FindPathWithDelay schedules
 * a path request that FindPathWithDelayAction receives.
 */
using System;
using System.Collections;
using Ai.DecisionTreeBased;
using Ai.Pathfinder;
using Ai.SimpleNPC;
using Controllers;
using Models.Items;
using UnityEngine;

namespace Ai.Base
{
    /// <summary>
    /// The brain of an NPC: holds its body (Enemy), senses (FieldOfView), decision agent and path finder.
    /// </summary>
    public abstract class BaseAiController : MonoBehaviour
    {
        public Action<ItemBase, float> OnHit;
        public Action<BaseAiController, Vector3> FindPathWithDelayAction;

        public GameManager GameManager { get; private set; }
        public SimpleNpc Enemy { get; private set; }
        public FieldOfView FieldOfView { get; private set; }
        public AiDecisionTreeAgent Agent { get; private set; }
        public AStarAdHocPathfinder Pathfinder { get; private set; }

        public void Initialize(GameManager gameManager)
        {
            GameManager = gameManager;
            Enemy = GetComponent<SimpleNpc>();
            FieldOfView = GetOrAddComponent<FieldOfView>();
            Agent = GetOrAddComponent<AiDecisionTreeAgent>();
            Pathfinder = GetOrAddComponent<AStarAdHocPathfinder>();
            SettingUpAi(gameManager);
        }

        protected abstract void SettingUpAi(GameManager gameManager);

        public void FindPathWithDelay(float delay)
        {
            // Starting and stopping by name lets a new request cancel one still waiting, so only
            // the last request fires.
            StopCoroutine(nameof(FindPath));
            StartCoroutine(nameof(FindPath), delay);
        }

        public IEnumerator FindPath(float delay)
        {
            if (delay > 0f)
            {
                yield return new WaitForSeconds(delay);
            }

            if (FindPathWithDelayAction != null)
            {
                // Passes Pathfinder.Target as it is when the delay ends, not when the request was
                // made.
                FindPathWithDelayAction(this, Pathfinder.Target);
            }
        }

        public void DrawPath(ArrayList path)
        {
            if (path == null)
            {
                return;
            }

            // Draws green debug lines between consecutive points; the entries must be boxed
            // Vector3, as PostProcessNodeList returns them.
            for (int i = 1; i < path.Count; i++)
            {
                Debug.DrawLine((Vector3) path[i - 1], (Vector3) path[i], Color.green);
            }
        }

        private T GetOrAddComponent<T>() where T : Component
        {
            T component = GetComponent<T>();
            if (component == null)
            {
                component = gameObject.AddComponent<T>();
            }

            return component;
        }
    }
}
