/*
 * AI controller whose setup only initializes its Agent with the game manager and itself.
 * PatrolWaypoints is a public list of positions.
 */
using System.Collections.Generic;
using Ai.Base;
using Ai.DecisionTreeBased.Jobs.DoNothingJob;
using Ai.DecisionTreeBased.Jobs.HarvestJob;
using Ai.DecisionTreeBased.Jobs.PatrolJob;
using Ai.DecisionTreeBased.Jobs.RunAwayJob;
using Controllers;
using UnityEngine;

namespace Ai
{
    public class DummyAi : BaseAiController
    {
        public List<Vector3> PatrolWaypoints;

        protected override void SettingUpAi(GameManager gameManager)
        {
            Agent.Initialize(gameManager, this);
        }
    }
}
