/*
 * Builds the player's survival stats and skill stats and updates them over time. Initialize must
 * run first: it stores the character, fills the Stats and UpgradableStats dictionaries, and writes
 * starting survival values. The named fields point at the same objects as the dictionary entries,
 * so a change through either one shows in both. ItemUsed applies a consumable's effects.
 * UpdateMainPlayerStats runs each tick: it drains the timed stats, moves oxygen depending on
 * whether the character is underwater, takes health for empty hunger, thirst or oxygen, and
 * otherwise regenerates low health.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Models.PlayerStats
{
	public class PlayerStatsManager
	{
		/// <summary>
		/// Survival stats keyed by stat name; also holds Sprint, which has no named field.
		/// </summary>
		public Dictionary<string, PlayerStatChanging> Stats; 
		public Dictionary<string, PlayerStatUpgradable> UpgradableStats; 

		public PlayerStatChanging Health;
		public PlayerStatChanging Hunger;
		public PlayerStatChanging Thirst;
		public PlayerStatChanging Energy;
		public PlayerStatChanging Comfort;
		public PlayerStatChanging O2Level;

		public PlayerStatUpgradable Strength;
		public PlayerStatUpgradable Agility;
		public PlayerStatUpgradable Luck;
		public PlayerStatUpgradable Medical;
		public PlayerStatUpgradable Craft;
		public PlayerStatUpgradable Electronics;
		public PlayerStatUpgradable Mechanics;
		public PlayerStatUpgradable Farming;

		/// <summary>
		/// Null until Initialize; UpdateMainPlayerStats reads IsUnderWater and IsDead from it and
		/// calls ProcessDeath on it.
		/// </summary>
		private Character _character;

		public void Initialize(Character character)
		{
			_character = character;

			// The dictionaries must be built before WriteDefaults, which indexes Stats entries by
			// key and would throw on a missing one.
			InitializeStats();
			InitializeUpgradableStats();

			// Only survival stats get starting values here; skill values are written by
			// LoadDefaultSkillsData.
			WriteDefaults();
		}

		private void InitializeStats()
		{
			Stats = new Dictionary<string, PlayerStatChanging>();

			Stats["Hunger"] = new PlayerStatChanging();
			Stats["Hunger"].Initialize("Hunger", "stat-hunger", 0, 3000);
			Stats["Thirst"] = new PlayerStatChanging();
			Stats["Thirst"].Initialize("Thirst", "stat-thirst", 0, 3000);
			Stats["Health"] = new PlayerStatChanging();
			Stats["Health"].Initialize("Health", "stat-health", 0, 100);
			Stats["Energy"] = new PlayerStatChanging();
			Stats["Energy"].Initialize("Energy", "stat-energy", 0, 100);
			Stats["Comfort"] = new PlayerStatChanging();
			Stats["Comfort"].Initialize("Comfort", "stat-comfort", 
				-20, 20);

			Stats["Sprint"] = new PlayerStatChanging();
			Stats["Sprint"].Initialize("Sprint", "stat-sprint", 0, 100);

			Stats["O2Level"] = new PlayerStatChanging();
			Stats["O2Level"].Initialize("O2Level", "stat-o2level", 0, 100);

			
			// These fields alias the dictionary entries rather than copying them.
			Health = Stats["Health"];
			Hunger = Stats["Hunger"];
			Thirst = Stats["Thirst"];
			Energy = Stats["Energy"];
			Comfort = Stats["Comfort"];
			O2Level = Stats["O2Level"];

			// Only these three stats get a base change speed here; the others keep whatever
			// PlayerStatChanging starts with.
			Hunger.BaseChangeSpeed = 0.84f;
			Thirst.BaseChangeSpeed = 0.56f;
			Energy.BaseChangeSpeed = 0.06f;

		}

		private void InitializeUpgradableStats()
		{
			UpgradableStats = new Dictionary<string, PlayerStatUpgradable>();

			// Each skill follows the same steps: create the dictionary entry, alias it to its
			// field, set the range, add five ascending level thresholds, and set the icon key.
			UpgradableStats["Strength"] = new PlayerStatUpgradable();
			Strength = UpgradableStats["Strength"];
			Strength.Initialize("Strength", "stat-strength", 0, 100);
			Strength.AddLevels(new List<float>() { 100, 250, 450, 750, 1200 });
			Strength.StatIcon = "stat-strength";

			UpgradableStats["Agility"] = new PlayerStatUpgradable();
			Agility = UpgradableStats["Agility"];
			Agility.Initialize("Agility", "stat-agility", 0, 50);
			Agility.AddLevels(new List<float>() { 50, 150, 300, 500, 1000 });
			Agility.StatIcon = "stat-agility";

			UpgradableStats["Luck"] = new PlayerStatUpgradable();
			Luck = UpgradableStats["Luck"];
			Luck.Initialize("Luck", "stat-luck", 0, 50);
			Luck.AddLevels(new List<float>() { 50, 150, 300, 500, 1000 });
			Luck.StatIcon = "stat-luck";

			UpgradableStats["Medical"] = new PlayerStatUpgradable();
			Medical = UpgradableStats["Medical"];
			Medical.Initialize("Medical", "stat-medical", 0, 100);
			Medical.AddLevels(new List<float>() { 100, 250, 450, 750, 1200 });
			Medical.StatIcon = "stat-medical";

			UpgradableStats["Craft"] = new PlayerStatUpgradable();
			Craft = UpgradableStats["Craft"];
			Craft.Initialize("Craft", "stat-craft", 0, 100);
			Craft.AddLevels(new List<float>() { 100, 250, 450, 750, 1200 });
			Craft.StatIcon = "stat-craft";

			UpgradableStats["Electronics"] = new PlayerStatUpgradable();
			Electronics = UpgradableStats["Electronics"];
			Electronics.Initialize("Craft", "stat-electronics", 0, 100);
			Electronics.AddLevels(new List<float>() { 100, 250, 450, 750, 1200 });
			Electronics.StatIcon = "stat-electronics";

			UpgradableStats["Mechanics"] = new PlayerStatUpgradable();
			Mechanics = UpgradableStats["Mechanics"];
			Mechanics.Initialize("Craft", "stat-mechanics", 0, 100);
			Mechanics.AddLevels(new List<float>() { 100, 250, 450, 750, 1200 });
			Mechanics.StatIcon = "stat-mechanics";

			UpgradableStats["Farming"] = new PlayerStatUpgradable();
			Farming = UpgradableStats["Farming"];
			Farming.Initialize("Craft", "stat-farming", 0, 100);
			Farming.AddLevels(new List<float>() { 100, 250, 450, 750, 1200 });
			Farming.StatIcon = "stat-farming";

		}

		private void WriteDefaults()
		{
			// Survival stats start at their maximum, and Comfort starts at 0, the middle of its
			// -20 to 20 range.
			Stats["Hunger"].CurrentValue = 3000;
			Stats["Thirst"].CurrentValue = 3000;
			Stats["Health"].CurrentValue = 100;
			Stats["Energy"].CurrentValue = 100;
			Stats["Comfort"].CurrentValue = 0;

			Stats["Sprint"].CurrentValue = 100;
			Stats["O2Level"].CurrentValue = 100;
			
		}

		/// <summary>
		/// Each item effect is passed to UpdateStat on its own stat, so item must not be null and
		/// all five stat keys must exist.
		/// </summary>
		public void ItemUsed(Assets.Scripts.Models.Items.ItemConsumable item)
		{
			Stats["Hunger"].UpdateStat(item.HungerEffect);
			Stats["Thirst"].UpdateStat(item.ThirstEffect);
			Stats["Health"].UpdateStat(item.HealthEffect);
			Stats["Energy"].UpdateStat(item.EnergyEffect);
			Stats["Comfort"].UpdateStat(item.ComfortEffect);

			// Only healing items train Medical; for example, HealthEffect 20 adds 20 × 0.05 = 1
			// point.
			if (item.HealthEffect > 0)
			{
				UpgradableStats["Medical"].AddPoints(item.HealthEffect * 0.05f);
			}
		}

		/// <summary>
		/// Overwrites all eight skill values with fixed numbers; call it after Initialize, because
		/// the dictionary must already exist.
		/// </summary>
		public void LoadDefaultSkillsData()
		{
			UpgradableStats["Strength"].CurrentValue = 12;
			UpgradableStats["Agility"].CurrentValue = 8;
			UpgradableStats["Luck"].CurrentValue = 14;
			UpgradableStats["Medical"].CurrentValue = 5;
			UpgradableStats["Craft"].CurrentValue = 11;
			UpgradableStats["Electronics"].CurrentValue = 3;
			UpgradableStats["Mechanics"].CurrentValue = 7;
			UpgradableStats["Farming"].CurrentValue = 10;
		}

		/// <summary>
		/// Health loss scales with Health.MaxValue per 60 units of deltaTime. With a maximum of
		/// 100, empty hunger costs 10, empty thirst 5 and empty oxygen 400 per 60 units, so empty
		/// oxygen alone ends full health in 15 units.
		/// </summary>
		public void UpdateMainPlayerStats(float deltaTime)
		{
			Energy.UpdateStatTimed(deltaTime);
			Hunger.UpdateStatTimed(deltaTime);
			Thirst.UpdateStatTimed(deltaTime);

			if (_character.IsUnderWater)
			{
				// Oxygen drains 4 per unit, so a full 100 empties in 25 units. A tick can push it
				// below 0, and the next tick snaps it to 0.
				if (O2Level.CurrentValue > 0)
				{
					O2Level.CurrentValue -= deltaTime * 4;
				}
				else
				{
					O2Level.CurrentValue = 0;
				}
			}
			else
			{
				// Oxygen refills 8 per unit, so 0 reaches 100 in 12.5 units. A tick can overshoot
				// 100, and the next tick snaps it back to 100.
				if (O2Level.CurrentValue < 100)
				{
					O2Level.CurrentValue += deltaTime * 8;
				}
				else
				{
					O2Level.CurrentValue = 100;
				}
			}

			// Set when any damage applied this tick, and it blocks regeneration on that tick.
			bool shouldDecreaseHealth = false;
			if (Hunger.CurrentValue <= 0)
			{
				Health.CurrentValue -= deltaTime * Health.MaxValue * 0.1f / 60;
				shouldDecreaseHealth = true;
			}

			if (Thirst.CurrentValue <= 0)
			{
				Health.CurrentValue -= deltaTime * Health.MaxValue * 0.05f / 60;
				shouldDecreaseHealth = true;
			}

			if (O2Level.CurrentValue <= 0)
			{
				Health.CurrentValue -= deltaTime *Health.MaxValue * 4 / 60;
				shouldDecreaseHealth = true;
			}

			// Nothing here raises Health after death, so this branch runs again on each later tick
			// while Health stays at or below zero.
			if (Health.CurrentValue <= 0)
			{
				_character.ProcessDeath();
			}
			else if (!shouldDecreaseHealth && Health.CurrentValue < 50 && !_character.IsDead)
			{
				// The regeneration cap and rate grow with skill progress. For example, Strength
				// and Medical progress of 0.5 give a cap of 5 + 20 = 25 and a rate of 2 + 8 × 0.5
				// = 6 per unit. No clamp follows, so one tick can push Health past the cap.
				float healthRegenMaxValue = Strength.GetProgressToMax() * 10 +
					Medical.GetProgressToMax() * 40;
				if (Health.CurrentValue < healthRegenMaxValue)
				{
					Health.CurrentValue += deltaTime * (2 + 8 * Medical.GetProgressToMax());
				}
			}

		}

	}
}
