/*
 * Base state for life-form machines: Initialize casts the owning machine to the behaviour and
 * caches its life form.
 */
using Controllers.Characters.LifeForm;
using Controllers.Characters.Behaviours;
using UnityEngine;

namespace Tools.FiniteStateMachine {
	public class BaseStateOfLifeForm : FsmBaseState {
		protected BasicLifeForm Lifeform;
		protected BasicLifeFormBehavior Behavior;

		public override void Initialize() {
			Behavior = Fsm as BasicLifeFormBehavior;
			Lifeform = Behavior.GetLifeform ();
		}
	}
}
