using Assets.Scripts.Controllers.Characters;
using Assets.Scripts.Controllers.Characters.Behaviours;
using UnityEngine;

namespace Assets.Scripts.Tools.FiniteStateMachine {
	public class BaseStateOfLifeForm : FsmBaseState {
		protected BasicLifeForm Lifeform;
		protected BasicLifeFormBehavior Behavior;

		public override void Initialize() {
			Behavior = Fsm as BasicLifeFormBehavior;
			Lifeform = Behavior.GetLifeform ();
		}
	}
}
