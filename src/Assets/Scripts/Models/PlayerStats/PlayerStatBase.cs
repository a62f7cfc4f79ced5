/*
 * Holds one stat's name, localization key, icon key and its minimum, maximum and current values.
 * Initialize sets only the names and the range.
 */
using UnityEngine;

namespace Models.PlayerStats
{
	public class PlayerStatBase
	{
		public string StatName;
		public string StatNameLocalized;
		public string StatIcon;

		public float MinValue;
		public float MaxValue;
		public float CurrentValue;

		public void Initialize(string statName, string localizationName, float minValue, float maxValue)
		{
			StatName = statName;
			StatNameLocalized = localizationName;
			MinValue = minValue;
			MaxValue = maxValue;
		}
	}
}
