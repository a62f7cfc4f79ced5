/*
 * An AI controller whose setup only initializes its agent with the game manager and itself. It
 * also exposes a list of patrol waypoint positions.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using UnityEngine;

namespace Assets.Scripts.Ai
{
    public class DummyAi : Base.BaseAiController
    {
        public List<Vector3> PatrolWaypoints;
        public DummyAi(): base()
        {
        }
        protected override void SettingUpAi(GameManager gameManager)
        {
            Agent.Initialize(gameManager, this);
        }
    }
}
