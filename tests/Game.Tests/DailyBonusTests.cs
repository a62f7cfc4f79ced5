using System;
using System.Net;
using System.Net.Sockets;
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
    // The daily bonus: the main menu shows the bonus panel when the day counted by the server time from the first start has its bonus.
    public class DailyBonusTests
    {
        // The server time: a web server on this machine whose answers' Date header is the machine's now, at the address
        // in GAME_SERVER_TIME_URL while the test runs.
        private sealed class ServerTime : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            private readonly string _oldUrl = Environment.GetEnvironmentVariable("GAME_SERVER_TIME_URL");

            public ServerTime()
            {
                // Binding port 0 lets the system pick a free port. The listener is stopped again
                // so HttpListener can take that port.
                var port = new TcpListener(IPAddress.Loopback, 0);
                port.Start();
                var url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
                port.Stop();
                _listener.Prefixes.Add(url);
                _listener.Start();
                _listener.BeginGetContext(Answer, null);
                // Set last, once the listener is running, so the game never reads a URL that
                // nobody answers.
                Environment.SetEnvironmentVariable("GAME_SERVER_TIME_URL", url);
            }

            private void Answer(IAsyncResult result)
            {
                // After Close, EndGetContext throws; catching it ends the answering loop.
                try
                {
                    // Each request gets an empty response carrying HttpListener's own Date header.
                    // The listener then waits again, so every start within a test is answered.
                    _listener.EndGetContext(result).Response.Close();
                    _listener.BeginGetContext(Answer, null);
                }
                catch (Exception)
                {
                    // stopped
                }
            }

            public void Dispose()
            {
                // Setting null removes the variable if it was unset before.
                Environment.SetEnvironmentVariable("GAME_SERVER_TIME_URL", _oldUrl);
                _listener.Close();
                // Clears the server time so the next test does not start with this one's.
                NewProcess();
            }
        }

        // Each start of the game is a new process: no server time and no span from the first launch yet.
        private static void NewProcess()
        {
            // GetField returns null if the field is renamed, and SetValue then throws
            // NullReferenceException.
            typeof(ServerTimeManager).GetField("_timeSpanFromFirstLaunch", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            ServerTimeManager.CurrentServerTime = null;
        }

        // A start in the data that a first start some days ago left: its launch time, as that start wrote it, and the days it took.
        private static void StartDaysAfterFirstStart(int days, string takedDays = null)
        {
            // ToString uses the current culture's date format.
            PlayerPrefs.SetString("FirstLaunchTime", DateTime.Now.AddDays(-days).ToString());
            // Without takedDays, the value stored by an earlier start stays.
            if (takedDays != null)
            {
                PlayerPrefs.SetString("TakedDailyBonus", takedDays);
            }
            NewProcess();
            GameStart.ToMainMenu(keepData: true);
        }

        private static UiDailyBonusPanel OpenedPanel()
        {
            return UnityEngine.Object.FindObjectOfType<UiDailyBonusPanel>();
        }

        [Fact]
        public void AStartOnTheDayAfterTheFirstShowsThatDaysBonusWhichPaysOnceAndTheSameDayAgainShowsNothing()
        {
            using (new ServerTime())
            {
                NewProcess();
                GameStart.ToMainMenu();
                Assert.False(string.IsNullOrEmpty(PlayerPrefs.GetString("FirstLaunchTime")));

                StartDaysAfterFirstStart(1);
                var panel = OpenedPanel();
                Assert.NotNull(panel);
                // Day 0's bonus is already past, so day 1's button is the active one.
                Assert.False(panel.BonusPanels[0].GetBonusButton.activeSelf);
                var getBonus = panel.BonusPanels[1].GetBonusButton;
                Assert.True(getBonus.activeSelf);

                UIEventListener.Get(getBonus).onClick(getBonus);
                Assert.Equal(20, GameManager.Instance.DataManager.ShopManager.GameMoney.GetMoneyAmount());
                Assert.False(getBonus.activeSelf);
                Engine.RunFrames(40);
                // A destroyed Unity object equals null only through its overloaded ==, which
                // Assert.Null would not see. The 40 frames let the panel close.
                Assert.True(panel == null);

                // the same day again: taken, nothing more
                NewProcess();
                GameStart.ToMainMenu(keepData: true);
                Assert.Null(OpenedPanel());
                Assert.Equal(20, GameManager.Instance.DataManager.ShopManager.GameMoney.GetMoneyAmount());
            }
        }

        [Fact]
        public void DaysPassedWithoutTakingAreMissedAndAfterTheLastDayNoBonusIsLeft()
        {
            using (new ServerTime())
            {
                NewProcess();
                GameStart.ToMainMenu();

                // With "1" stored, the first bonus counts as taken, day 1 is missed and day 2 is
                // now.
                StartDaysAfterFirstStart(2, "1");
                Assert.Equal(new[] { DailyBonusState.Taked, DailyBonusState.Missed, DailyBonusState.Now, DailyBonusState.Future, DailyBonusState.Future },
                    GameManager.Instance.GiveawayManager.DailyBonusesModels.ConvertAll(bonus => bonus.State));

                // "1" is still stored. Five days on, all five bonuses are past, so no panel opens
                // and the last one is missed.
                StartDaysAfterFirstStart(5);
                Assert.Null(OpenedPanel());
                Assert.Equal(DailyBonusState.Missed, GameManager.Instance.GiveawayManager.DailyBonusesModels[4].State);
            }
        }
    }
}
