/*
 * The attack step widens the NPC's view to 360 degrees while it lasts, picks an attack animation
 * by weapon, and each frame turns the NPC toward the player and holds it in place. It ends when
 * the player dies or moves out of attack range, and then restores the saved view angle.
 */
using Ai.DecisionTreeBased.Base;
using Ai.SimpleNPC;
using UnityEngine;

namespace Ai.DecisionTreeBased.Jobs.AttackPlayerJob
{
	public class AttackPlayerJobAction : JobAction
	{
		private Vector3 _toPlayerDirection;
		private float _savedViewAngle;
		private float _delayTimerAttack;

		public override void OnStart(AiDecisionTreeAgent ai)
		{
			base.OnStart(ai);
			_savedViewAngle = ai.Brain.FieldOfView.ViewAngle;
			ai.Brain.FieldOfView.ViewAngle = 360.0f; // view in all direction

			if (ai.Brain.Enemy.CurrentWeapon == null)
			{
				ai.Brain.Enemy.SwitchAnimationTo(SimpleNpcAnimation.NoWeaponAttack);
			}
			else
			{
				if (ai.Brain.Enemy.CurrentWeapon.Item.Weapon.HandyToolsProperties.Initialized)
				{
					ai.Brain.Enemy.SwitchAnimationTo(SimpleNpcAnimation.MeleeAttack);
				}
				if (ai.Brain.Enemy.CurrentWeapon.Item.Weapon.FireWeaponsProperties.Initialized)
				{
					// With a ranged weapon the NPC first spends 3 seconds turning to face the
					// player, using the Run animation, before it stands and attacks.
					_delayTimerAttack = 3.0f;
					ai.Brain.Enemy.SwitchAnimationTo(SimpleNpcAnimation.Run);
				}
			}
		}

		private bool _rifleAttackEnabled = false;

		public override void Act(AiDecisionTreeAgent ai)
		{
			_toPlayerDirection = ai.Brain.Enemy.Player.CachedTransform.position - ai.Brain.transform.position;
			if (_delayTimerAttack > 0.0f)
			{
				_delayTimerAttack -= Time.deltaTime;
				ai.Brain.Enemy.transform.LookAt(ai.Brain.Enemy.Player.CachedTransform, Vector3.up);
			}
			else
			{
				// Zeroing y keeps the NPC upright when the player stands higher or lower.
				Vector3 attackVector = new Vector3(_toPlayerDirection.x, 0.0f, _toPlayerDirection.z);
				ai.Brain.Enemy.Move(Vector3.zero, false);
				ai.Brain.Enemy.transform.forward = attackVector;
			}
			base.Act(ai);
		}

		public override void OnFinish(AiDecisionTreeAgent ai)
		{
			// The angle is restored before base.OnFinish, which may start the next step or the
			// next job.
			ai.Brain.FieldOfView.ViewAngle = _savedViewAngle;
			base.OnFinish(ai);
		}

		public override bool CheckFinish(AiDecisionTreeAgent ai)
		{
			return ai.Brain.Enemy.Player.GlobalPlayer.PlayerStatsController.LiveStats.IsDead || _toPlayerDirection.sqrMagnitude >= ai.Brain.Enemy.CurrentAttackSqrDistance;
		}
	}
}
