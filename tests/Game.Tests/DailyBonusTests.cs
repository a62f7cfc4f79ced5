using System;
using System.Reflection;
using Controllers;
using Controllers.GiveawaySystem;
using Controllers.MainManagers;
using UI.MainMenuControllers;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    // The daily bonus: the GiveawayManager that the game's start creates, and the bonus panel that the menu opens with it.
    public class DailyBonusTests
    {
        private static GiveawayManager Giveaway
        {
            get { return GameManager.Instance.GiveawayManager; }
        }

        // The server time as the next start of the game receives it (each start is a new process: the span from the
        // first launch that ServerTimeManager keeps for the launch starts empty).
        private static void ServerTimeOnNextStart(DateTime? serverTime)
        {
            typeof(ServerTimeManager).GetField("_timeSpanFromFirstLaunch", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            ServerTimeManager.CurrentServerTime = serverTime;
        }

        [Fact]
        public void TodaysBonusIsGivenOnceAndTheNextDaysBonusOnTheNextDay()
        {
            try
            {
                // no server time here: the first day
                GameStart.ToMainMenu();
                Assert.True(Giveaway.DailyBonusAvailable);
                var panel = (UiDailyBonusPanel)UiMenuPanel.ShowPanel("Prefabs/UI/DailyBonusPanel");
                panel.Init();
                var getBonus = panel.BonusPanels[0].GetBonusButton;
                Assert.True(getBonus.activeSelf);
                Assert.False(panel.BonusPanels[1].GetBonusButton.activeSelf);

                UIEventListener.Get(getBonus).onClick(getBonus);
                Assert.Equal(10, GameManager.Instance.DataManager.ShopManager.GameMoney.GetMoneyAmount());
                Assert.False(Giveaway.DailyBonusAvailable);
                Engine.RunFrames(40);
                Assert.True(panel == null);

                // the same day again: taken, nothing more
                GameStart.ToMainMenu(keepData: true);
                Assert.False(Giveaway.DailyBonusAvailable);
                Assert.Equal(DailyBonusState.Taked, Giveaway.DailyBonusesModels[0].State);
                Assert.Equal(DailyBonusState.Future, Giveaway.DailyBonusesModels[1].State);

                // the next day by the server time
                PlayerPrefs.SetString("FirstLaunchTime", new DateTime(2026, 1, 1, 10, 0, 0).ToString());
                ServerTimeOnNextStart(new DateTime(2026, 1, 2, 12, 0, 0));
                GameStart.ToMainMenu(keepData: true);
                Assert.True(Giveaway.DailyBonusAvailable);
                Assert.Equal(DailyBonusState.Taked, Giveaway.DailyBonusesModels[0].State);
                Assert.Equal(DailyBonusState.Now, Giveaway.DailyBonusesModels[1].State);
            }
            finally
            {
                ServerTimeOnNextStart(null);
            }
        }

        [Fact]
        public void DaysPassedWithoutTakingAreMissedAndAfterTheLastDayNoBonusIsLeft()
        {
            try
            {
                GameStart.ToMainMenu();
                PlayerPrefs.SetString("FirstLaunchTime", new DateTime(2026, 1, 1, 10, 0, 0).ToString());
                PlayerPrefs.SetString("TakedDailyBonus", "1");

                ServerTimeOnNextStart(new DateTime(2026, 1, 4, 9, 0, 0));
                GameStart.ToMainMenu(keepData: true);
                Assert.Equal(new[] { DailyBonusState.Taked, DailyBonusState.Missed, DailyBonusState.Now, DailyBonusState.Future, DailyBonusState.Future },
                    Giveaway.DailyBonusesModels.ConvertAll(bonus => bonus.State));

                ServerTimeOnNextStart(new DateTime(2026, 1, 9, 10, 0, 0));
                GameStart.ToMainMenu(keepData: true);
                Assert.False(Giveaway.DailyBonusAvailable);
                Assert.Equal(DailyBonusState.Missed, Giveaway.DailyBonusesModels[4].State);
            }
            finally
            {
                ServerTimeOnNextStart(null);
            }
        }
    }
}
