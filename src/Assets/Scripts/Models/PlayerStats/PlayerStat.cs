/*
 * Tracks one upgradable player stat as a value that moves through consecutive point bands read
 * from JSON. Initialize turns the "levels" thresholds into StatLevel bands and takes the top
 * threshold as MaxValue. AddPoints clamps the value, finds its band and raises NewLevelWasReached
 * when the band changes. The progress methods report fractions of the current band or of the full
 * range.
 */
using Tools.WorkWithFiles;
using System;
using System.Collections.Generic;

namespace Models.PlayerStats
{
  public class StatLevel
  {
    public int LevelId;
    public float MinPointsValue;
    public float MaxPointsValue;
    public float PointsCount;

    public bool IsValueInLevel(float pointsValue)
    {
      // Bands are open below and closed above: for (10, 20], 10 is out and 20 is in.
      if (pointsValue > MinPointsValue && pointsValue <= MaxPointsValue)
      {
        return true;
      }
      else
      {
        return false;
      }
    }
  }

  public class PlayerStatUpgradable
  {
    public string StatName;
    public string StatNameLocalized;
    public string StatIcon;

    public float MinValue;
    public float MaxValue;
    public float DefaultValue;

    public float CurrentValue;
    public StatLevel CurrentLevel;
    public List<StatLevel> LevelsData;

    public Action<PlayerStatUpgradable> NewLevelWasReached;

    public void Initialize(JSONObject statJson)
    {
      StatName = statJson["name"].str;
      StatNameLocalized = statJson["localized_name"].str;
      StatIcon = statJson["icon"].str;
      MinValue = statJson["min_value"].n;
      DefaultValue = statJson["default_value"].n;

      LevelsData = new List<StatLevel>();

      var pointsStages = MyJsonHelper.GetListFloatField(statJson, "levels");
      var prevValue = MinValue;

      // With min_value 0, thresholds [10, 20, 50] give the bands (0, 10], (10, 20] and (20, 50]
      // and a MaxValue of 50. An empty list leaves CurrentLevel null and MaxValue unchanged.
      for (int i = 0; i < pointsStages.Count; i++)
      {
        var newLevel = new StatLevel();
        newLevel.LevelId = i;
        newLevel.MinPointsValue = prevValue;
        newLevel.MaxPointsValue = pointsStages[i];
        newLevel.PointsCount = newLevel.MaxPointsValue - newLevel.MinPointsValue;
        LevelsData.Add(newLevel);

        prevValue = pointsStages[i];

        if (i == 0)
        {
          CurrentLevel = newLevel;
        }

        MaxValue = pointsStages[i];
      }

      // CurrentLevel is the first band whatever DefaultValue is; only AddPoints recomputes it.
      CurrentValue = DefaultValue;
    }

    public void AddPoints(float points)
    {
      CurrentValue += points;

      // Only the top is clamped. Negative points can take the value to MinValue or below, where no
      // band matches and CurrentLevel stays as it was.
      if (CurrentValue > MaxValue)
      {
        CurrentValue = MaxValue;
      }

      // Определить уровень
      foreach (var level in LevelsData)
      {
        if (level.IsValueInLevel(CurrentValue) && CurrentLevel != level)
        {
          CurrentLevel = level;
          SendNewLevelEvent();
          // The event fires at most once per call, even if the value jumps across several bands.
          break;
        }
      }
    }

    public float GetProgressToNextLevel()
    {
      // In band (10, 20] with a value of 15: (15 - 10) / 10 = 0.5.
      return (CurrentValue - CurrentLevel.MinPointsValue) / CurrentLevel.PointsCount;
    }

    public float GetProgressToMax()
    {
      return (CurrentValue - MinValue) / (MaxValue - MinValue);
    }

    private void SendNewLevelEvent()
    {
      if (NewLevelWasReached != null)
      {
        NewLevelWasReached(this);
      }
    }
  }
}
