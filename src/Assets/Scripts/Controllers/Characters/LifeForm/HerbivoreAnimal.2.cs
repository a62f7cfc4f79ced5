/*
 * A herbivore life form whose worry rises when it is hit or when the player is near, and falls
 * otherwise; it can also flee straight away from the player.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.Characters.Behaviours;
using Assets.Scripts.Models;

namespace Assets.Scripts.Controllers.Characters.LifeForm
{
	public class HerbivoreAnimal : BasicLifeForm
	{
		public float DistanceToFear = 500;

		public override void Init(AnimalTemplate animalTemplate)
		{
			base.Init(animalTemplate);
			Behaviour = new HerbivoreFormBehaviour(this);
			AnimationStates = new List<string>()
			{
				"Idle",
				"Walk",
				"Run",
				"Death"
			};
		}

		protected override void OnHit(float damage)
		{
			if (CurrentHp > 0)
			{
				CurrentWorry += 4.0f;
			}
			else
			{
				((HerbivoreFormBehaviour) Behaviour).OnAnimalDead();
			}
		}

		/// <summary>
		/// Flees along the direction from the player to the animal, for the square root of
		/// DistanceToFear (about 22.4 units for 500). If no navmesh point lies within 50 of that
		/// spot, a point inside the habitat is used instead.
		/// </summary>
		public void AvoidPlayer()
		{
			var dir = CachedTransform.position - _player.CachedTransform.position;
			var destPoint = UnityEngine.Vector3.zero;
			if (!Habitat.GetPointOnNavMesh(CachedTransform.position + dir.normalized*(float) Math.Sqrt(DistanceToFear), out destPoint, 50))
			{
				destPoint = Habitat.GetPointInside();
			}
			NavMeshAgent.SetDestination(destPoint);
		}

		public void UpdateWorryLevel(float delta)
		{
			if (SqrDistanceToPlayer <= DistanceToFear)
			{
				if (CurrentWorry < MaxWorry)
				{
					CurrentWorry  += delta;
				}
			} else if (CurrentWorry > 0)
			{
				CurrentWorry -= delta;
			}
		}
	}
}
