/*
 * A predator life form whose worry rises when the player is within pursuit range or hits it. It
 * provides the steps its behaviour uses to chase the player, face the player and damage the
 * player.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.Characters.Behaviours;
using Assets.Scripts.Models;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Controllers.Characters.LifeForm
{
	public class PredatorAnimal : BasicLifeForm
	{
		public float DistanceToPursue = 1000;

		/// <summary>
		/// This is a squared distance, so DistanceToPursue works as a squared threshold: 1000 means
		/// pursuit within about 31.6 units.
		/// </summary>
		public override void UpdateSqrDistanceToPlayer()
		{
			SqrDistanceToPlayer = (CachedTransform.position - _player.CachedTransform.position).sqrMagnitude;
		}

		public override void Init(AnimalTemplate animalTemplate)
		{
			base.Init(animalTemplate);
			Behaviour = new PredatorBehaviour(this);
			AnimationStates = new List<string>()
			{
				"Idle",
				"Walk",
				"Run",
				"Attack",
				"Death"
			};
		}

		/// <summary>
		/// A hit adds four times the worry a herbivore gets. A killing hit instead tells the
		/// behaviour that the animal is dead.
		/// </summary>
		protected override void OnHit(float damage)
		{
			if (CurrentHp > 0)
			{
				CurrentWorry += 16.0f;
			}
			else
			{
				((PredatorBehaviour) Behaviour).OnAnimalDead();
			}
		}

		public void DamagePlayer()
		{
			if (_player != null)
			{
				_player.MakeDamage(AnimalTemplate.AttackPoints);
			}
		}

		public bool PlayerIsAlive()
		{
			return _player != null && !_player.PlayerStatsController.LiveStats.IsDead && !_player.WorldInteractionController.IsPlayerInsideTransport();
		}

		public void MoveToPlayer()
		{
			NavMeshAgent.SetDestination(_player.CachedTransform.position);
		}

		/// <summary>
		/// Starts a one-second rotation tween toward the player's heading. Returns whether the
		/// current yaw is already within 15 degrees of that heading.
		/// </summary>
		public bool LookAtPlayer()
		{
			var finishAngle = Quaternion.FromToRotation(Vector3.forward, _player.CachedTransform.position - CachedTransform.position).eulerAngles.y;
			CachedTransform.DOLocalRotate(new Vector3(CachedTransform.localRotation.x, finishAngle, CachedTransform.localRotation.z), 1, RotateMode.Fast);
			return Mathf.Abs(CachedTransform.localRotation.eulerAngles.y - finishAngle) < 15;
		}

		/// <summary>
		/// Worry drops straight to zero when the player is missing, dead or inside transport.
		/// </summary>
		public void UpdateWorryLevel(float delta)
		{
			if (!PlayerIsAlive())
			{
				CurrentWorry = 0;
			}
			else
			{
				if (SqrDistanceToPlayer <= DistanceToPursue)
				{
					if (CurrentWorry < MaxWorry)
					{
						CurrentWorry += delta;
					}
				} else if (CurrentWorry > 0)
				{
					CurrentWorry -= delta;
				}
			}
		}
	}
}
