using System;
using System.Collections.Generic;
using Controllers;
using Controllers.Multiplayer;
using Controllers.World.Base;
using Models;
using Models.MultiplayerWorld;
using Multiplayer;
using Multiplayer.JsonMessages;
using UI.MainMenuUi;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MultiplayerTests
    {
        // Records what the Google Play multiplayer controller passes on to its update listener.
        private class UpdateRecorder : MPUpdateListener
        {
            public readonly List<string> Received = new List<string>();

            public void SetupMultiplayerGame() { Received.Add("setup"); }

            public void UpdateReceived(string senderId, float posX, float posY, float posZ, float rotX, float rotY, float rotZ)
            {
                Received.Add("U " + senderId + " " + posX + " " + posY + " " + posZ + " " + rotY);
            }

            public void AnimationUpdateReceived(string senderId, int animationType) { Received.Add("A " + senderId + " " + animationType); }

            public void ActionUpdateReceived(string senderId, int actionType, int targetObjectId) { Received.Add("D " + senderId); }

            public void HostInfoReceived(string senderId) { Received.Add("H " + senderId); }
        }

        private static byte[] Message(char type, params float[] values)
        {
            var bytes = new List<byte> { 1, (byte)type };
            foreach (var value in values)
            {
                bytes.AddRange(BitConverter.GetBytes(value));
            }
            return bytes.ToArray();
        }

        [Fact]
        public void TheGameMakesItsMultiplayerManagersHostingKeepsSavingGooglePlayMakesNoRoomAndALostServerLeadsToTheMenu()
        {
            var mainMenu = GameStart.ToMainMenu();
            var multiplayer = GameManager.Instance.MultiplayerManager.MainMultiplayerController;

            Assert.True(multiplayer.IsInitialized);
            Assert.NotNull(GameManager.Instance.DataManager.JsonMessagesManager);
            Assert.Equal(MultiplayerControllerState.Default, multiplayer.MpState);
            Assert.False(multiplayer.IsOnline());
            Assert.True(multiplayer.IsCanSaveGame());

            multiplayer.GPlayMpController.StartFriendsInvitation();
            Assert.False(multiplayer.GPlayMpController.LocalMpGameWasStarted);

            multiplayer.StartServer();
            Assert.Equal(MultiplayerControllerState.Host, multiplayer.MpState);
            Assert.True(multiplayer.IsOnline());
            Assert.True(multiplayer.IsCanSaveGame());

            multiplayer.OnServerDisconnected();
            var menuAgain = DisplayManager.Instance.GetCurrentScreenView();
            Assert.IsType<UiMainMenuScreenView>(menuAgain);
            Assert.NotSame(mainMenu, menuAgain);
        }

        [Fact]
        public void RealTimeMessagesAreReadOnlyFromKnownOtherPlayersAndInTheirExactLength()
        {
            GameStart.ToMainMenu();
            var googlePlay = GameManager.Instance.MultiplayerManager.MainMultiplayerController.GPlayMpController;
            var recorder = new UpdateRecorder();
            googlePlay.UpdateListener = recorder;
            googlePlay.MyParticipantId = "me";
            googlePlay.GPlayNameToCommon["p2"] = "Bob";

            googlePlay.OnRealTimeMessageReceived(false, "me", Message('U', 1, 2, 3, 0, 90, 0));
            googlePlay.OnRealTimeMessageReceived(false, "stranger", Message('U', 1, 2, 3, 0, 90, 0));
            googlePlay.OnRealTimeMessageReceived(false, "p2", Message('U', 1, 2, 3));
            googlePlay.OnRealTimeMessageReceived(false, "p2", new byte[] { 1 });
            Assert.Empty(recorder.Received);

            googlePlay.OnRealTimeMessageReceived(false, "p2", Message('U', 1, 2, 3, 0, 90, 0));
            var animation = new List<byte> { 1, (byte)'A' };
            animation.AddRange(BitConverter.GetBytes(7));
            googlePlay.OnRealTimeMessageReceived(false, "p2", animation.ToArray());
            googlePlay.OnRealTimeMessageReceived(true, "p2", new byte[] { 1, (byte)'H' });

            Assert.Equal(new[] { "U Bob 1 2 3 90", "A Bob 7", "H Bob" }, recorder.Received);
        }

        [Fact]
        public void TheWorldInformationMessagesAreWrittenAsTheJmClassesReadThem()
        {
            GameStart.ToMainMenu();
            var wood = new GameObject("wood").AddComponent<WorldItem>();
            wood.Init(FactoryManager.ItemHolderFactory.CreateItemHolder(FactoryManager.ItemBasePool.GetItem("wood"), 3));
            wood.transform.position = new Vector3(4f, 1f, -2f);
            WorldObjectsPool.WorldItemsPool.Clear();
            WorldObjectsPool.WorldItemsPool[12] = wood;

            var json = FactoryManager.JsonMessageFactory.BuildMessage("JM_CreateWorldItem",
                new List<WorldItem>(WorldObjectsPool.WorldItemsPool.Values), null);
            var message = JsonUtility.FromJson<JM_CreateWorldItem>(json);

            Assert.Equal("JM_CreateWorldItem", message.MessageType);
            Assert.Equal(-1, message.CurrentFreeId);
            var item = Assert.Single(message.Items);
            Assert.Equal(("wood", 12, 3, 100), (item.ItemId, item.GlobalItemId, item.ItemAmount, item.Durability));
            Assert.Equal((4f, 1f, -2f), (item.PosX, item.PosY, item.PosZ));

            var animals = JsonUtility.FromJson<JM_CreateAnimals>(FactoryManager.JsonMessageFactory.BuildMessage("JM_CreateAnimals", null, 5));
            Assert.Equal(("JM_CreateAnimals", 5), (animals.MessageType, animals.CurrentFreeId));
            Assert.Empty(animals.Animals);
            Assert.Null(FactoryManager.JsonMessageFactory.BuildMessage("JM_Unknown", null, null));
            WorldObjectsPool.WorldItemsPool.Clear();
        }
    }
}
