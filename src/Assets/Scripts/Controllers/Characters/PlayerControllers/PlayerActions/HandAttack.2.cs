/*
 * Hand attack action lasting 1.3 that raises OnAttackTime once, when its action time first goes
 * past 1.0.
 */
using System;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerActions
{
	public class HandAttack : BasePlayerAction
	{
		public new Action OnAttackTime;
		float _attackTime;
		bool _attacked;

		public override void Init()
		{
			base.Init();
			_actionTime = 1.3f;
			_attackTime = 1.0f;

			_currentActionTime = 0;
		}

		public override void ManualUpdate(float deltaTime)
		{
			base.ManualUpdate(deltaTime);

			if (!_attacked && _currentActionTime > _attackTime)
			{
				_attacked = true;
				if (OnAttackTime != null)
				{
					OnAttackTime();
				}
			}
			else if (_attacked && _currentActionTime <= _attackTime)
			{
				// Re-arms the trigger once the action time is back at or below 1.0, so a later
				// pass beyond 1.0 fires again.
				_attacked = false;
			}
		}
	}
}
